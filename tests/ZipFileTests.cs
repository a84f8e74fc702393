/*
 * Checks the zip reader on archives built by TestCdr: reading must list entries in file order,
 * pair every local header with its central record and inflate the preview, and copying must write
 * only the first entry plus a matching central record.
 */
using System;
using System.IO;
using System.Linq;
using PrinoVex.Zip;
using Xunit;

public class ZipFileTests
{
    private static string Write(byte[] content)
    {
        string path = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cdr-tests")).FullName, Path.GetRandomFileName());
        File.WriteAllBytes(path, content);
        return path;
    }

    [Fact]
    public void ReadingKeepsEveryEntryWithBothItsHeadersAndGivesThePreviewsContents()
    {
        // The zero padding makes the compressed and original sizes differ, so getting these exact
        // bytes back shows the entry was inflated.
        byte[] thumbnail = TestCdr.Thumbnail(40, 30, 3000);
        ZipFile zip = new ZipFile(Write(TestCdr.Zip(thumbnail, true, true)));
        zip.Read();

        Assert.Equal(new[] { "content/riffData.cdr", "content/data.xml", "previews/thumbnail.png" }, zip.FileEntries.Keys.Cast<string>());
        Assert.All(zip.FileEntries.Values.Cast<ZipFileEntry>(), entry => Assert.True(entry.Header != null && entry.CentralHeader != null, entry.FileName));
        Assert.Equal(thumbnail, zip.GetFileContents("previews/thumbnail.png"));
        // Only the preview's data is read, so another entry has no contents to give.
        Assert.Null(zip.GetFileContents("content/data.xml"));
    }

    [Fact]
    public void CopyingTheFirstEntryWritesItWholeAndACentralRecordThatMatchesIt()
    {
        byte[] source = TestCdr.Zip(null, false, true);
        string copy = Write(new byte[0]);

        new ZipFile(Write(source)).ReadAndWrite(copy);

        // Read from the first local header: name length at 26, extra length at 28, and size at 18,
        // which equals the data length for a stored entry.
        int nameLength = BitConverter.ToInt16(source, 26);
        int localLength = 30 + nameLength + BitConverter.ToInt16(source, 28) + BitConverter.ToInt32(source, 18);
        // Version made by repeats version needed, and bytes 4 to 27 are copied. Then 16 zero bytes
        // set the extra and comment lengths, disk, attributes and offset to zero, so the source's
        // extra field and comment are left out.
        byte[] central = new byte[] { 0x50, 0x4b, 1, 2 }.Concat(source.Skip(4).Take(2)).Concat(source.Skip(4).Take(24))
            .Concat(new byte[16]).Concat(source.Skip(30).Take(nameLength)).ToArray();
        Assert.Equal(source.Take(localLength).Concat(central), File.ReadAllBytes(copy));
    }
}
