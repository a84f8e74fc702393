// Stand-in for the 7-Zip extractor library that CDR Recovery was built against: only the members
// the program calls. It opens nothing; the program extracts through its own SysZipUtility.
using System.IO;

namespace SevenZip
{
    public enum InArchiveFormat
    {
        Zip
    }

    public class SevenZipExtractor
    {
        public bool IsContainFolderPath { get; set; }

        /// <summary>
        /// Throws for an archive that does not exist, as the program's preview step expects.
        /// </summary>
        public SevenZipExtractor(string archiveFullName, InArchiveFormat format)
        {
            if (!File.Exists(archiveFullName))
                throw new FileNotFoundException("The archive does not exist.", archiveFullName);
        }
    }
}
