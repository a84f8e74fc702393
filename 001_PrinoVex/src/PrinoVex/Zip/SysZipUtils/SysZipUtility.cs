namespace PrinoVex.Zip.SysZipUtils
{
    public static class SysZipUtility
    {
        /// <summary>
        /// Extracts every entry of the archive under the destination folder, keeping the entries'
        /// folders.
        /// </summary>
        public static void Decompress(string sourcePath, string destinationFolder)
        {
            System.IO.Compression.ZipFile.ExtractToDirectory(sourcePath, destinationFolder);
        }
    }
}
