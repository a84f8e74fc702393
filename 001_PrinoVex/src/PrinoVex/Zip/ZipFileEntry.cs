/*
 * Plain data holders for a parsed ZIP member: the local header and central-directory header fields
 * in their on-disk order and widths, and the ZipFileEntry that ties a name to either header and
 * its loaded bytes.
 */
using System;

namespace PrinoVex.Zip
{
    public class ZipLocalHeader
    {
        public int Signature;
        public short Version;
        public short GenPurposeFlag;
        public short CompressionMethod;
        public short LastModFileTime;
        public short LastModFileDate;
        public int Crc;
        public int CompressedSize;
        public int UncompressedSize;
        public short FileNameLength;
        public short ExtraFieldLength;
    }
    public class ZipCentralHeader
    {
        public int Signature;
        public short VersionMade;
        public short VersionExtract;
        public short GenPurposeBitFlag;
        public short CompressionMethod;
        public short LastModFileTime;
        public short LastModFileDate;
        public int Crc;
        public int CompressedSize;
        public int UncompressedSize;
        public short FileNameLength;
        public short ExtraFieldLength;
        public short FileCommentLength;
        public short StartDiskNumber;
        public short InternalFileAttribute;
        public int ExternalFileAttribute;
        public int OffSetLocalHeader;
        public string FileName;
    }
    public class ZipFileEntry
    {
        public string FileName;
        /// <summary>
        /// The percentage of space saved, computed from whichever header set it.
        /// </summary>
        public float CompressRatio ;
        /// <summary>
        /// May hold compressed or already-inflated bytes. GetFileContents tells them apart by
        /// comparing the length with UncompressedSize.
        /// </summary>
        public byte[] FileData;
        public ZipLocalHeader Header;
        public ZipCentralHeader CentralHeader;
        /// <summary>
        /// Set when the entry's data buffer could not be allocated.
        /// </summary>
        public bool FileTooLarge;
        public long FilePosition;
    }
}
