/*
 * Parses a ZIP archive by walking its local file headers and then its central directory, and
 * collects the entries in FileEntries keyed by file name. Read drives this. readLocalHeaderFiles
 * loads data only for entries whose names contain "preview". If unexpected bytes follow the local
 * headers, skipCorruptPortion scans ahead for the central directory, and readCorruptFiles then
 * re-reads each entry from the offset and sizes its central header gives. The static
 * global.DataFlag, which readZipFileEntry sets when it rescans, stops the header walk.
 * ReadAndWrite copies the first local entry of the archive into a new file and appends a central
 * header for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using CDRViewer.Classes;

namespace PrinoVex.Zip
{
    /// <summary>
    /// One instance serves one archive path. FirstTime only goes from true to false and IsCorrupted
    /// only from false to true, so a second Read on the same instance starts with the state the
    /// first one left.
    /// </summary>
    public class ZipFile
    {
        /// <summary>
        /// Keyed by entry name. ListDictionary keeps insertion order, its Add throws on a duplicate
        /// key and its indexer returns null for an absent key; the readers below rely on all three.
        /// </summary>
        public ListDictionary FileEntries;
        public string FileName;
        public ZipFile.OnFileRead FileRead;
        /// <summary>
        /// Called with the share of the file passed so far, from 0 to 100.
        /// </summary>
        public ZipFile.OnPercentCompleted PercentDone;
        /// <summary>
        /// Raised once by Read, just before skipCorruptPortion starts scanning.
        /// </summary>
        public ZipFile.OnFileCorrupt FileCorrupt;
        public ZipFile.OnCompletion Completed;
      
        public bool IsCorrupted;
       
        /// <summary>
        /// Lets the split marker count only when it is the very first record read.
        /// </summary>
        private bool FirstTime;

        /// <summary>
        /// The native inflate routine. The destination length is passed by reference so the native
        /// side can report it, and every caller treats any return value other than 0 as failure.
        /// </summary>
        [DllImport("PrinoVexZipLib.dll", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern int uncompress(byte[] dest, ref int destLen, byte[] source, int sourceLen);

        public ZipFile(string fileName)
        {
            this.FirstTime = true;
            this.FileName = fileName;
            this.FileEntries = new ListDictionary();
        }

        /// <summary>
        /// Returns an entry's uncompressed bytes, inflating the stored FileData on demand. It
        /// returns null for an unknown name, for an entry with no local header or when inflation
        /// fails.
        /// </summary>
        public byte[] GetFileContents(string fileName)
        {
            ZipFileEntry entry = this.FileEntries[fileName] as ZipFileEntry;
            if ((entry != null) && (entry.Header != null))
            {
                // Data already at full size comes back as it is. This covers stored entries and
                // entries that initZipData has already inflated. Null data is also returned as it
                // is.
                if ((entry.FileData == null) || (entry.FileData.Length == entry.Header.UncompressedSize))
                {
                    return entry.FileData;
                }
                byte[] destination = null;
                int source = 0;
                int destinationLen = 0;
                if (entry.Header != null)
                {
                    destination = new byte[entry.Header.UncompressedSize];
                    source = entry.Header.CompressedSize;
                    destinationLen = entry.Header.UncompressedSize;
                }
                else
                {
                    destination = new byte[entry.CentralHeader.UncompressedSize];
                    destinationLen = entry.CentralHeader.UncompressedSize;
                    source = entry.CentralHeader.CompressedSize;
                }
                // The compressed length is clamped to the bytes actually held. For example, with
                // CompressedSize 420 and 400 bytes loaded, only 400 bytes are passed; a negative
                // size becomes 0.
                int available = (entry.FileData != null) ? entry.FileData.Length : 0;
                if (source > available)
                {
                    source = available;
                }
                if (source < 0)
                {
                    source = 0;
                }
                if (destinationLen > destination.Length)
                {
                    destinationLen = destination.Length;
                }
                if (uncompress(destination, ref destinationLen, entry.FileData, source) != 0)
                {
                    return null;
                }
                return destination;
            }
            return null;
        }

        /// <summary>
        /// Reads local headers, then finds and reads the central directory, then raises Completed.
        /// Any exception is rethrown after both streams are closed.
        /// </summary>
        public void Read()
        {
            FileStream zipFile = null;
            BinaryReader zipFileReader = null;
            long filePosition = 0L;
            ArrayList centralHeaderArr = null;
            // DataFlag is static and shared, so it must be cleared before every read or an earlier
            // rescan would stop this walk at once.
            global.DataFlag = false;
            try
            {
                // This FileStream constructor opens for read and write access, so the archive file
                // must be writable.
                zipFile = new FileStream(this.FileName, FileMode.Open);
                // The null reader is fine here because readZipFileEntry builds its own reader on
                // the stream for each record.
                readLocalHeaderFiles(zipFile, zipFileReader);
                if (zipFile.Position < zipFile.Length)
                {
                    zipFileReader = new BinaryReader(zipFile);
                    int foundSign = zipFileReader.ReadInt32();
                    // A signature other than a central header after the local headers marks the
                    // file as corrupt. This holds only when no rescan has set DataFlag.
                    if ((foundSign != ZIP_CONSTANT.ZIP_CENTRAL_HEADER) && (!global.DataFlag))
                    {
                        if (this.FileCorrupt != null)
                        {
                            this.FileCorrupt();
                        }
                        skipCorruptPortion(zipFile, zipFileReader, ref filePosition, ref foundSign);
                    }
                    else if (foundSign == ZIP_CONSTANT.ZIP_CENTRAL_HEADER)
                    {
                        // Steps back over the four signature bytes so readCentralHeader can read
                        // them again.
                        zipFile.Seek(-4L, SeekOrigin.Current);
                    }
                    centralHeaderArr = new ArrayList();
                    readFromCentralDirectory(zipFile, zipFileReader, centralHeaderArr);
                    if (this.IsCorrupted)
                    {
                        // In a corrupt archive the local headers may be unreliable, so each entry
                        // is reloaded from its central-header offset.
                        readCorruptFiles(zipFile, filePosition, centralHeaderArr, zipFileReader);
                    }
                    // Completed is raised only when bytes remained after the local-header walk.
                    if (this.Completed != null)
                    {
                        this.Completed();
                    }
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                if (zipFileReader != null)
                {
                    zipFileReader.Close();
                }
                if (zipFile != null)
                {
                    zipFile.Close();
                }
            }
        }

        /// <summary>
        /// Reads consecutive central headers and merges each one into FileEntries, adding an entry
        /// if none has that name. Every header read goes into the list for readCorruptFiles, and
        /// progress is reported after each one. It returns the last entry it handled.
        /// </summary>
        private ZipFileEntry readFromCentralDirectory(FileStream zipFile, BinaryReader zipFileReader, ArrayList centralHeader)
        {
            ZipFileEntry entry = null;
            // 46 bytes is the fixed part of a central header: a 4-byte signature, eleven 2-byte
            // fields and four 4-byte fields.
            while ((zipFile.Position + 46L) <= zipFile.Length)
            {
                ZipCentralHeader header = this.readCentralHeader(zipFile, zipFileReader);
                if (header != null)
                {
                    if (header.FileName != null)
                    {
                        entry = this.FileEntries[header.FileName] as ZipFileEntry;
                        if (entry != null)
                        {
                            entry.CentralHeader = header;
                        }
                    }

                    // readCentralHeader leaves FileName null, so here the name bytes after the
                    // fixed fields are read, and the extra field and comment are skipped to reach
                    // the next record.
                    if ((header.FileName == null) || (entry == null))
                    {
                        entry = new ZipFileEntry();
                        entry.CentralHeader = header;
                        this.initZipFileName(entry, entry.CentralHeader.FileNameLength, zipFileReader);
                        zipFile.Position += header.ExtraFieldLength + header.FileCommentLength;
                        header.FileName = entry.FileName;
                        entry.CentralHeader.FileName = entry.FileName;
                        // The ratio is the percentage of space saved. With CompressedSize 250 and
                        // UncompressedSize 1000 it gives (1 - 0.25) * 100 = 75.
                        entry.CompressRatio = (1f - ((float)entry.CentralHeader.CompressedSize / entry.CentralHeader.UncompressedSize)) * 100f;
                        if (this.FileEntries[entry.FileName] == null)
                        {
                            this.FileEntries.Add(entry.FileName, entry);
                        }
                        else
                        {
                            // A name already loaded from a local header keeps that entry and data,
                            // and only its central header is replaced.
                            entry = this.FileEntries[header.FileName] as ZipFileEntry;
                            entry.CentralHeader = header;
                        }
                    }
                    centralHeader.Add(header);
                }
                else
                {
                    // A non-matching signature, such as the end-of-directory record, ends the loop
                    // with those four bytes already consumed.
                    break;
                }

                // Progress is the stream position as a share of the length. At 750 of 1000 bytes,
                // 1 - 250/1000 = 0.75 reports 75.
                float percent = 1f - ((float)(zipFile.Length - zipFile.Position) / zipFile.Length);
                long percentDone = (long)(percent * 100f);

                if ((this.PercentDone != null) && (percentDone <= 100L))
                {
                    this.PercentDone(percentDone);
                }
            }
            return entry;
        }

        /// <summary>
        /// Scans forward one byte at a time until a central header signature is read or fewer than
        /// five bytes remain. It marks the archive corrupt and records where the match starts.
        /// </summary>
        private void skipCorruptPortion(FileStream zipFile, BinaryReader zipFileReader, ref long filePosition, ref int signature)
        {
            this.IsCorrupted = true;
            while (((zipFile.Position + 4L) < zipFile.Length) && (signature != ZIP_CONSTANT.ZIP_CENTRAL_HEADER))
            {
                // Each pass reads four bytes and then steps back three, for a net advance of one
                // byte. After reading bytes 100 to 103, the next read covers 101 to 104.
                zipFile.Seek(-3L, SeekOrigin.Current);
                signature = zipFileReader.ReadInt32();
                float percent = 1f - ((float)(zipFile.Length - zipFile.Position) / zipFile.Length);
                long percentDone = (long)(percent * 100f);

                if ((this.PercentDone != null) && (percentDone <= 100L))
                {
                    this.PercentDone(percentDone);
                }
            }
            filePosition = zipFile.Position;
            // After a match the signature ends at the current position, so its start is four bytes
            // earlier.
            filePosition -= 4L;
            if (((zipFile.Position + 4L) < zipFile.Length) && (signature == ZIP_CONSTANT.ZIP_CENTRAL_HEADER))
            {
                // Rewinds onto the signature so readFromCentralDirectory sees it as the start of a
                // header.
                zipFile.Seek(-4L, SeekOrigin.Current);
            }
        }

        /// <summary>
        /// Adds each local entry to FileEntries until readZipFileEntry returns null or a rescan has
        /// set DataFlag.
        /// </summary>
        private void readLocalHeaderFiles(FileStream zipFile, BinaryReader zipFileReader)
        {
            ZipFileEntry zipFileEntry = null;
            while (zipFile.Position < zipFile.Length)
            {
                try
                {
                    zipFileEntry = this.readZipFileEntry(zipFile, zipFileReader);
                    if ((zipFileEntry != null) && (!global.DataFlag))
                    {
                        // A duplicate name makes Add throw. The catch below drops that entry, and
                        // the walk goes on from wherever the stream now is.
                        this.FileEntries.Add(zipFileEntry.FileName, zipFileEntry);
                    }
                    else
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                }
            }

            return;
        }

        /// <summary>
        /// Reloads each entry at the local-header offset its central header names, and replaces or
        /// adds it under the central header's name. Headers whose offset holds no local signature
        /// are left as they were.
        /// </summary>
        private void readCorruptFiles(FileStream zipFile, long filePosition, ArrayList centralHeaderArr, BinaryReader zipFileReader)
        {
            for (int i = 0; i < centralHeaderArr.Count; i++)
            {
                ZipCentralHeader centHeader = centralHeaderArr[i] as ZipCentralHeader;
                zipFile.Seek(centHeader.OffSetLocalHeader, SeekOrigin.Begin);
                ZipFileEntry entry = this.readZipFileEntry(zipFile, centHeader.Crc, centHeader.CompressedSize, centHeader.UncompressedSize);
                if (entry != null)
                {
                    this.FileEntries[centHeader.FileName] = entry;
                }
            }
        }

        /// <summary>
        /// Reads one central header. It returns null when the first four bytes are not the central
        /// signature, and those bytes stay consumed. FileName is left for the caller to fill.
        /// </summary>
        private ZipCentralHeader readCentralHeader(FileStream zipFile, BinaryReader zipFileReader)
        {
            ZipCentralHeader header = null;

            int signature = zipFileReader.ReadInt32();

            if (signature == ZIP_CONSTANT.ZIP_CENTRAL_HEADER) // 50 4B 01 02
            {
                header = new ZipCentralHeader();
                header.Signature = signature;
                header.VersionMade = zipFileReader.ReadInt16();
                header.VersionExtract = zipFileReader.ReadInt16();
                header.GenPurposeBitFlag = zipFileReader.ReadInt16();
                header.CompressionMethod = zipFileReader.ReadInt16();
                header.LastModFileTime = zipFileReader.ReadInt16();
                header.LastModFileDate = zipFileReader.ReadInt16();
                header.Crc = zipFileReader.ReadInt32();
                header.CompressedSize = zipFileReader.ReadInt32();
                header.UncompressedSize = zipFileReader.ReadInt32();
                header.FileNameLength = zipFileReader.ReadInt16();
                header.ExtraFieldLength = zipFileReader.ReadInt16();
                header.FileCommentLength = zipFileReader.ReadInt16();
                header.StartDiskNumber = zipFileReader.ReadInt16();
                header.InternalFileAttribute = zipFileReader.ReadInt16();
                header.ExternalFileAttribute = zipFileReader.ReadInt32();
                header.OffSetLocalHeader = zipFileReader.ReadInt32();
                return header;
            }
            return null;
        }

        /// <summary>
        /// Reads the record at the current position. A local header, or the split marker followed
        /// by one at the start of the file, yields an entry. Any other signature starts the rescan
        /// branch, which always returns null.
        /// </summary>
        private ZipFileEntry readZipFileEntry(FileStream zipFile, BinaryReader zipFileReader)
        {
            ZipFileEntry entry = null;
            // The parameter is replaced by a fresh reader on the same stream, so callers may pass
            // null.
            zipFileReader = new BinaryReader(zipFile);
            uint signature = zipFileReader.ReadUInt32();
            if (this.FirstTime&& (signature == ZIP_CONSTANT.ZIP_SPLIT_HEADER))
            {
                this.FirstTime = false;
                int nextSignature = zipFileReader.ReadInt32();
                if (nextSignature == ZIP_CONSTANT.ZIP_LOCAL_HEADER)
                {
                    entry = new ZipFileEntry();
                    this.initZipLocalHeader(entry, zipFileReader);
                    this.initZipFileName(entry, entry.Header.FileNameLength, zipFileReader);
                    // The split-marker case loads the data whatever the entry's name.
                    entry.CompressRatio = (1f - ((float)entry.Header.CompressedSize / entry.Header.UncompressedSize)) * 100f;
                    if (entry.Header.CompressedSize > 0)
                    {
                        this.initZipData(entry, zipFileReader);
                    }
                    return entry;
                }
            }
            if (signature == ZIP_CONSTANT.ZIP_LOCAL_HEADER)
            {
                this.FirstTime = false;
                entry = new ZipFileEntry();
                this.initZipLocalHeader(entry, zipFileReader);
                this.initZipFileName(entry, entry.Header.FileNameLength, zipFileReader);
                entry.CompressRatio = (1f - ((float)entry.Header.CompressedSize / entry.Header.UncompressedSize)) * 100f;
               
                // Only names containing "preview" in any letter case have their data loaded. Other
                // entries are skipped by moving past their extra field and compressed bytes.
                if (entry.FileName.ToLower().Contains("preview"))
                {
                    if (entry.Header.CompressedSize > 0)
                    {
                        this.initZipData(entry, zipFileReader);
                    }
                }
                else
                {
                    zipFile.Position += entry.Header.ExtraFieldLength + entry.Header.CompressedSize;
                }
                return entry;
            }
            else
            {
                // The rescan rewinds to offset 0 and sets DataFlag, which ends
                // readLocalHeaderFiles. It then slides through the file looking for the first
                // local header whose name contains "preview".
                BinaryReader reader = null;
                zipFile.Position = 0;
                global.DataFlag = true;
                entry = new ZipFileEntry();
                reader = new BinaryReader(zipFile);
                uint nextSignature = reader.ReadUInt32();
                while (zipFile.Position < zipFile.Length)
                {
                    // On a local header that doesn't match, the scan does not step back, so the
                    // next read starts right after the file name.
                    if (nextSignature == ZIP_CONSTANT.ZIP_LOCAL_HEADER)
                    {
                        entry = new ZipFileEntry();
                        this.initZipLocalHeader(entry, zipFileReader);
                        this.initZipFileName(entry, entry.Header.FileNameLength, zipFileReader);
                        entry.CompressRatio = (1f - ((float)entry.Header.CompressedSize / entry.Header.UncompressedSize)) * 100f;
                        
                        if (entry.FileName.ToLower().Contains("preview"))
                        {
                            if (entry.Header.CompressedSize > 0)
                            {
                                this.initZipData(entry, zipFileReader);
                            }
                            if (!FileEntries.Contains(entry.FileName))
                            {
                                try
                                {
                                    using (MemoryStream ms = new MemoryStream(entry.FileData))
                                    {
                                        using (BinaryReader br = new BinaryReader(ms))
                                        {
                                            // The first four data bytes, read as a little-endian
                                            // int, are compared with PNG_MARKER. If they don't
                                            // match, the first five bytes are dropped before the
                                            // entry is stored.
                                            if ((CommonMessageClass.PNG_MARKER == br.ReadInt32()))
                                            {
                                                // remain same
                                            }
                                            else
                                            {
                                                List<byte> lst = new List<byte>(entry.FileData);
                                                for (int i = 0; i < 5; i++)
                                                    lst.RemoveAt(0);
                                                entry.FileData = lst.ToArray();
                                            }
                                            File.WriteAllBytes("C:\\tmpfile", entry.FileData);
                                        }
                                    }

                                }
                                catch (Exception)
                                {

                                }

                                // The entry is added even when the check above failed. For
                                // example, null FileData makes the MemoryStream constructor throw,
                                // and that is swallowed.
                                FileEntries.Add(entry.FileName, entry);
                                entry = null;
                            }
                            // The scan stops at the first matching preview entry, whether or not
                            // it was newly added.
                            break;
                        }
                    }
                    else
                    {
                        // After a mismatch the position steps back three bytes, so the next
                        // four-byte read is one byte further on.
                        zipFile.Position -= 3;
                    }
                    try
                    {
                        // The scan ends once fewer than four bytes remain to be read.
                        if (!((zipFile.Position + 3L) < zipFile.Length)) break;
                        nextSignature = reader.ReadUInt32();
                    }
                    catch (Exception)
                    {
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Like readZipFileEntry, but the central directory supplies the CRC and the compressed and
        /// uncompressed sizes, which replace the local header's values. Data is loaded whatever the
        /// name.
        /// </summary>
        private ZipFileEntry readZipFileEntry(FileStream zipFile, int Crc, int CompressedSize, int UncompressedSize)
        {
            ZipFileEntry entry = null;
            BinaryReader zipFileReader = new BinaryReader(zipFile);
            int signature = zipFileReader.ReadInt32();
            if (signature == ZIP_CONSTANT.ZIP_LOCAL_HEADER)
            {
                entry = new ZipFileEntry();
                this.initZipLocalHeader(entry, zipFileReader);
                this.initZipFileName(entry, entry.Header.FileNameLength, zipFileReader);
                entry.Header.Crc = Crc;
                entry.Header.CompressedSize = CompressedSize;
                entry.Header.UncompressedSize = UncompressedSize;
                entry.CompressRatio = (1f - ((float)entry.Header.CompressedSize / entry.Header.UncompressedSize)) * 100f;
                if (entry.Header.CompressedSize > 0)
                {
                    this.initZipData(entry, zipFileReader);
                }
                return entry;
            }
            return null;
        }
        
        /// <summary>
        /// Skips the extra field, then fills FileData with inflated bytes or with the raw stored
        /// bytes. Either way the stream ends up past this entry's data.
        /// </summary>
        private void initZipData(ZipFileEntry zipEntry, BinaryReader zipFileReader)
        {
            if (zipEntry.Header.ExtraFieldLength > 0)
            {
                zipFileReader.ReadBytes(zipEntry.Header.ExtraFieldLength);
            }

            try
            {
                // Inflation is chosen when the entry grows on expansion or uses method 8. For
                // example, 500 of 2000 bytes is inflated, while a method 0 entry of 500 of 500
                // bytes is copied as it is.
                if ((zipEntry.Header.UncompressedSize > zipEntry.Header.CompressedSize) || (zipEntry.Header.CompressionMethod == 8))
                {
                    byte[] destination = new byte[zipEntry.Header.UncompressedSize];
                    byte[] source = zipFileReader.ReadBytes(zipEntry.Header.CompressedSize);
                    // UncompressedSize is passed by reference, so the header holds whatever the
                    // native call reports. On failure FileData stays null even though the
                    // compressed bytes were consumed.
                    if (uncompress(destination, ref zipEntry.Header.UncompressedSize, source, source.Length) == 0)
                    {
                        zipEntry.FileData = destination;
                    }
                }
                else
                {
                    zipEntry.FileData = zipFileReader.ReadBytes(zipEntry.Header.CompressedSize);
                }
            }

            catch (OutOfMemoryException)
            {
                // A buffer too large to allocate marks the entry and moves the stream past the
                // compressed data.
                zipEntry.FileTooLarge = true;
                zipFileReader.BaseStream.Position += zipEntry.Header.CompressedSize;
            }

        }

        private void initZipFileName(ZipFileEntry zipEntry, int fileLength, BinaryReader zipFileReader)
        {
            byte[] fileName = zipFileReader.ReadBytes(fileLength);
            // Names are decoded as UTF-8 whatever the general-purpose flag says.
            zipEntry.FileName = Encoding.UTF8.GetString(fileName);
        }

        /// <summary>
        /// Reads the 26 bytes that follow a local signature the caller has already consumed, which
        /// is why the signature is set from the constant. Sizes of 2 GB or more come out negative
        /// because the fields are signed.
        /// </summary>
        private void initZipLocalHeader(ZipFileEntry zipEntry, BinaryReader zipFileReader)
        {
            ZipLocalHeader header = new ZipLocalHeader();
            header.Signature = ZIP_CONSTANT.ZIP_LOCAL_HEADER;
            header.Version = zipFileReader.ReadInt16();
            header.GenPurposeFlag = zipFileReader.ReadInt16();
            header.CompressionMethod = zipFileReader.ReadInt16();
            header.LastModFileTime = zipFileReader.ReadInt16();
            header.LastModFileDate = zipFileReader.ReadInt16();
            header.Crc = zipFileReader.ReadInt32();
            header.CompressedSize = zipFileReader.ReadInt32();
            header.UncompressedSize = zipFileReader.ReadInt32();
            header.FileNameLength = zipFileReader.ReadInt16();
            header.ExtraFieldLength = zipFileReader.ReadInt16();
            zipEntry.Header = header;
        }

        #region Delegates

        public delegate void OnCompletion();

        public delegate void OnFileCorrupt();

        public delegate void OnFileRead(ZipFileEntry fileEntry);

        /// <summary>
        /// Receives the progress value computed in readFromCentralDirectory and skipCorruptPortion.
        /// </summary>
        public delegate void OnPercentCompleted(long percentDone);

        #endregion

        #region Zip File Writing
        internal void WriteToZipFile(string fileName)
        {
          
            this.ReadAndWrite(fileName);
        }

        /// <summary>
        /// Copies the first local entry of the source (header, name, extra field and compressed
        /// data) into destFileName, and then writes one central header for it. The source must
        /// begin with a local header, because a null entry makes readAndWriteCentralHeader throw.
        /// </summary>
        public void ReadAndWrite(string destFileName)
        {
            FileStream zipFile = null;
            BinaryWriter zipWriter = null;
            BinaryReader zipFileReader = null;
            ZipFileEntry zipEntry = null;
            try
            {
                zipFile = new FileStream(this.FileName, FileMode.Open);
                // FileMode.Create replaces any existing destination file.
                zipWriter = new BinaryWriter(new FileStream(destFileName, FileMode.Create));
                zipEntry= this.readLocalHeaderFilesAndWrite(zipFile, zipFileReader, zipWriter);
                readAndWriteCentralHeader(zipWriter, zipEntry);
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                if (zipWriter != null)
                {
                    // Closing the base stream releases the destination file. The writer itself is
                    // not flushed separately.
                    zipWriter.BaseStream.Close();
                }
                if (zipFile != null)
                {
                    zipFile.Close();
                }
            }
        }

        /// <summary>
        /// Builds a central header from the copied local header. The local-header offset is 0
        /// because that entry is the first thing written to the destination.
        /// </summary>
        private void readAndWriteCentralHeader(BinaryWriter zipWriter, ZipFileEntry fileEntry)
        {
            zipWriter.Write(ZIP_CONSTANT.ZIP_CENTRAL_HEADER); //Central Header Signature
            // The local header's version fills both the made-by and the needed-to-extract fields.
            zipWriter.Write(fileEntry.Header.Version);//Version made by
            zipWriter.Write(fileEntry.Header.Version);//version needed to extract
            zipWriter.Write(fileEntry.Header.GenPurposeFlag);//General Purpose Flag
            zipWriter.Write(fileEntry.Header.CompressionMethod);//Compression Method
            zipWriter.Write(fileEntry.Header.LastModFileTime);//Last mod Time
            zipWriter.Write(fileEntry.Header.LastModFileDate);//Last mod Date
            zipWriter.Write(fileEntry.Header.Crc);//CRC-32
            zipWriter.Write(fileEntry.Header.CompressedSize);//Compressed Size
            zipWriter.Write(fileEntry.Header.UncompressedSize);//Uncompressed Size
            zipWriter.Write(fileEntry.Header.FileNameLength);//Filename Length
            zipWriter.Write((short)0);//Extra Field Length
            zipWriter.Write((short)0);//File comment length
            zipWriter.Write((short)0);// Disk No for file start
            zipWriter.Write((short)0);//Internal filw attribute
            zipWriter.Write(0);//External file atrribute
            zipWriter.Write(0);//Local header Offset
            // The name is written by encoding FileName as UTF-8 again, not by copying the original
            // bytes.
            zipWriter.Write(Encoding.UTF8.GetBytes(fileEntry.FileName));//file_name
        }

        private ZipFileEntry readLocalHeaderFilesAndWrite(FileStream zipFile, BinaryReader zipFileReader, BinaryWriter zipWriter)
        {
            return this.readZipFileEntryAndWrite(zipFile, zipFileReader,zipWriter);
        }

        private ZipFileEntry  readZipFileEntryAndWrite(FileStream zipFile, BinaryReader zipFileReader, BinaryWriter zipWriter)
        {
            ZipFileEntry entry = null;
            int compressSize = 0;
            zipFileReader = new BinaryReader(zipFile);
            int signature = zipFileReader.ReadInt32();
            if (signature == ZIP_CONSTANT.ZIP_LOCAL_HEADER)
            {
                int fileLength = 0;
                entry = new ZipFileEntry();
                this.initZipLocalHeaderAndWrite(entry, zipFileReader,zipWriter,out compressSize,out fileLength);              
                this.initZipFileNameAndWrite(entry, fileLength, zipFileReader, zipWriter);               
                // The extra field is copied byte for byte, so the data that follows lines up with
                // the copied header.
                zipWriter.Write(zipFileReader.ReadBytes(entry.Header.ExtraFieldLength));
                this.initZipDataAndWrite(entry, zipFileReader, zipWriter, compressSize);
                return entry;
            }
            return null;
        }

        private ZipFileEntry readZipFileEntryAndWrite(FileStream zipFile, int Crc, int CompressedSize, int UncompressedSize)
        {
            ZipFileEntry entry = null;        
            BinaryReader zipFileReader = new BinaryReader(zipFile);
            int signature = zipFileReader.ReadInt32();
            if (signature == ZIP_CONSTANT.ZIP_LOCAL_HEADER)
            {
                entry = new ZipFileEntry();
                this.initZipLocalHeader(entry, zipFileReader);
                this.initZipFileName(entry, entry.Header.FileNameLength, zipFileReader);

                entry.Header.Crc = Crc;
                entry.Header.CompressedSize = CompressedSize;
                entry.Header.UncompressedSize = UncompressedSize;

                entry.CompressRatio = (1f - ((float)entry.Header.CompressedSize / entry.Header.UncompressedSize)) * 100f;
                if (entry.Header.CompressedSize > 0)
                {
                    this.initZipData(entry, zipFileReader);
                }

                return entry;
            }
            return null;
        }


        /// <summary>
        /// Copies compressSize bytes in chunks of at most 1 MB. For 2,500,000 bytes the chunks are
        /// 1,048,576, then 1,048,576, then 402,848. A size of 0 or less copies nothing.
        /// </summary>
        private void initZipDataAndWrite(ZipFileEntry zipEntry, BinaryReader zipFileReader,BinaryWriter zipWriter,int compressSize)
        {

            try
            {
                int noBytes = 0;
               
                int noBytesPerStep = 1048576; //1MB
                if (noBytesPerStep > compressSize)
                    noBytesPerStep = compressSize;

                while (noBytes < compressSize)
                {
                    byte[] fileData = zipFileReader.ReadBytes(noBytesPerStep);
                    zipWriter.Write(fileData);
                    noBytes = noBytes + noBytesPerStep;
                    // The last chunk is shrunk so the total ends exactly at compressSize.
                    if ((noBytes + noBytesPerStep) > compressSize)
                        noBytesPerStep = compressSize - noBytes;
                }
            }

            catch (OutOfMemoryException)
            {
                zipEntry.FileTooLarge = true;
                zipFileReader.BaseStream.Position += zipEntry.Header.CompressedSize;
            }

        }

        private void initZipFileNameAndWrite(ZipFileEntry zipEntry, int fileLength, BinaryReader zipFileReader,BinaryWriter zipWriter)
        {
            // Uses the header's name length; the fileLength argument holds the same value.
            byte[] fileName = zipFileReader.ReadBytes(zipEntry.Header.FileNameLength);
            zipEntry.FileName = Encoding.UTF8.GetString(fileName);
            zipWriter.Write(fileName);
        }

        private void initZipLocalHeaderAndWrite(ZipFileEntry zipEntry, BinaryReader zipFileReader, BinaryWriter zipWriter,out int compressSize,out int filenamelength)
        {
            ZipLocalHeader header = new ZipLocalHeader();
            header.Signature = ZIP_CONSTANT.ZIP_LOCAL_HEADER;
            header.Version = zipFileReader.ReadInt16();
            header.GenPurposeFlag = zipFileReader.ReadInt16();
            header.CompressionMethod = zipFileReader.ReadInt16();
            header.LastModFileTime = zipFileReader.ReadInt16();
            header.LastModFileDate = zipFileReader.ReadInt16();
            header.Crc = zipFileReader.ReadInt32();
            header.CompressedSize = zipFileReader.ReadInt32();
            header.UncompressedSize = zipFileReader.ReadInt32();
            header.FileNameLength = zipFileReader.ReadInt16();
            header.ExtraFieldLength = zipFileReader.ReadInt16();
            zipEntry.Header = header;

            compressSize = header.CompressedSize;
            filenamelength = header.FileNameLength;

            // The fields are written back in the order and widths they were read, so the copied
            // local header matches the source's bytes.
            zipWriter.Write(header.Signature);
            zipWriter.Write(header.Version);
            zipWriter.Write(header.GenPurposeFlag);
            zipWriter.Write(header.CompressionMethod);
            zipWriter.Write(header.LastModFileTime);
            zipWriter.Write(header.LastModFileDate);
            zipWriter.Write(header.Crc);
            zipWriter.Write(header.CompressedSize);
            zipWriter.Write(header.UncompressedSize);
            zipWriter.Write(header.FileNameLength);
            zipWriter.Write(header.ExtraFieldLength);
        }
        #endregion
        }
    
}
