using System;
using System.Collections.Generic;
using System.IO;
using CDRViewer.Classes;
using PrinoVex.Zip;

namespace CDRViewer.Model
{
    /// <summary>
    /// Exports the preview image stored inside a CDR file into CommonMessageClass.DestinationPath.
    /// </summary>
    internal class Manager
    {
        internal delegate void DiskFull();
        internal event DiskFull eveDiskFull;

        /// <summary>
        /// Source CDR path to the file name its export took, only for the files whose own name
        /// was already taken in the destination.
        /// </summary>
        internal Dictionary<string, string> m_CDRFileNames = new Dictionary<string, string>();

        private const int ERROR_DISK_FULL = unchecked((int)0x80070070);
        private const int ERROR_HANDLE_DISK_FULL = unchecked((int)0x80070027);

        /// <summary>
        /// Writes the first preview entry that has data as "name.png", or "name(n).png" when that
        /// name is taken. Returns false when there is no preview, or it cannot be read or written.
        /// </summary>
        internal bool CallReader(string p_FilePath)
        {
            try
            {
                ZipFile zipFile = new ZipFile(p_FilePath);
                zipFile.Read();
                byte[] previewData = null;
                foreach (ZipFileEntry entry in zipFile.FileEntries.Values)
                {
                    if (entry.FileName.ToLower().Contains("preview") && entry.FileData != null && entry.FileData.Length > 0)
                    {
                        previewData = entry.FileData;
                        break;
                    }
                }
                if (previewData == null)
                    return false;

                string name = Path.GetFileNameWithoutExtension(p_FilePath);
                string fileName = name + ".png";
                for (int i = 1; File.Exists(Path.Combine(CommonMessageClass.DestinationPath, fileName)); i++)
                    fileName = name + "(" + i + ").png";
                File.WriteAllBytes(Path.Combine(CommonMessageClass.DestinationPath, fileName), previewData);
                if (fileName != name + ".png")
                    this.m_CDRFileNames[p_FilePath] = fileName;
                return true;
            }
            catch (IOException p_Exception) when (p_Exception.HResult == ERROR_DISK_FULL || p_Exception.HResult == ERROR_HANDLE_DISK_FULL)
            {
                CommonMessageClass.ObjLogger.LogError("Manager", "CallReader() ", p_Exception);
                if (this.eveDiskFull != null) this.eveDiskFull();
                return false;
            }
            catch (Exception p_Exception)
            {
                CommonMessageClass.ObjLogger.LogError("Manager", "CallReader() ", p_Exception);
                return false;
            }
        }
    }
}
