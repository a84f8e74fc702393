/*
 * Declares the shell32 SHGetFileInfo import and the SHFILEINFO structure it fills with a file's
 * icon handle, icon index, attributes, display name and type name.
 */
using System.Runtime.InteropServices;

namespace PrinoVex.Zip
{
    class Win32
    {
        [DllImport("shell32.dll")]
        public static extern System.IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);
    }

    /// <summary>
    /// The shell32 SHFILEINFO structure that SHGetFileInfo fills.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct SHFILEINFO
    {
        public System.IntPtr hIcon;
        public int iIcon;
        public uint dwAttributes;
        /// <summary>
        /// The fixed sizes must match the native structure: 260 characters for the display name and
        /// 80 for the type name.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDisplayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }
}
