using System.Runtime.InteropServices;

namespace PrinoVex.Zip
{
    class Win32
    {
        /// <summary>
        /// cbSizeFileInfo must be the marshalled size of SHFILEINFO, e.g. Marshal.SizeOf of the
        /// struct.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern System.IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);
    }
}
