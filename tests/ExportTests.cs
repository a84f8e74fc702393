/*
 * Exports CDR files through the window with the base class's Export helper, which returns each
 * status line and the closing alert. The tests then check the written images, the statuses and the
 * CSV reports. Each written preview is compared byte for byte with the thumbnail that was packed,
 * whether it was stored, deflated, damaged or renamed.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class ExportTests : WindowTest
{
    [Fact]
    public void ExportWritesEachPreviewWithItsExactBytesAndAStatusReport()
    {
        // One preview is stored and one deflated, so both ways of packing are read back.
        byte[] storedThumbnail = TestCdr.Thumbnail(40, 30, 3000), deflatedThumbnail = TestCdr.Thumbnail(64, 48, 3000);
        string stored = WriteCdr("stored.cdr", TestCdr.Zip(storedThumbnail, false));
        string deflated = WriteCdr("deflated.cdr", TestCdr.Zip(deflatedThumbnail, true));
        // Random bytes after the image make its deflated data larger than the image itself.
        byte[] noise = new byte[3000];
        new Random(1).NextBytes(noise);
        byte[] grownThumbnail = TestCdr.Thumbnail(40, 30, 0).Concat(noise).ToArray();
        string grown = WriteCdr("grown.cdr", TestCdr.Zip(grownThumbnail, true));

        string alert;
        // False lets the export run; true, as in the last test, stops it before the first file.
        var statuses = Export(m_ExportFolder, false, out alert, stored, deflated, grown);

        Assert.Contains("Exporting is completed.", alert);
        // Each file reports In-progress, then Completed, in the order given.
        Assert.Equal(new[] { "stored.cdr In-progress", "stored.cdr Completed", "deflated.cdr In-progress", "deflated.cdr Completed", "grown.cdr In-progress", "grown.cdr Completed" }, statuses);
        Assert.Equal(storedThumbnail, File.ReadAllBytes(Path.Combine(m_ExportFolder, "stored.png")));
        Assert.Equal(deflatedThumbnail, File.ReadAllBytes(Path.Combine(m_ExportFolder, "deflated.png")));
        Assert.Equal(grownThumbnail, File.ReadAllBytes(Path.Combine(m_ExportFolder, "grown.png")));
        string[] report = File.ReadAllLines(Directory.GetFiles(m_ExportFolder, "StatusReport_*.csv").Single());
        // The status report has a header line, then one "path,Done," line for each exported file.
        Assert.Equal(new[] { "CDR File Path,Status", stored + ",Done,", deflated + ",Done,", grown + ",Done," }, report);
        // No name was taken, so no rename report is written.
        Assert.Empty(Directory.GetFiles(m_ExportFolder, "ChangeFileName_*.csv"));
    }

    [Fact]
    public void DamagedFilesStillGiveTheirPreviewAndAFileWithoutOneIsCancelled()
    {
        byte[] thumbnail = TestCdr.Thumbnail(40, 30, 3000);
        byte[] zip = TestCdr.Zip(thumbnail, true);
        // Seven junk bytes before the archive, or an archive missing its last 60 bytes, still give
        // the preview.
        string garbageFirst = WriteCdr("garbage.cdr", new byte[] { 1, 2, 3, 4, 5, 6, 7 }.Concat(zip).ToArray());
        string cutOff = WriteCdr("cut.cdr", zip.Take(zip.Length - 60).ToArray());
        // An archive with no preview entry ends in Cancel and writes no image.
        string noPreview = WriteCdr("nopreview.cdr", TestCdr.Zip(null, false));

        string alert;
        var statuses = Export(m_ExportFolder, false, out alert, garbageFirst, cutOff, noPreview);

        // In-progress lines are dropped so only each file's outcome is compared.
        Assert.Equal(new[] { "garbage.cdr Completed", "cut.cdr Completed", "nopreview.cdr Cancel" }, statuses.Where(status => !status.EndsWith("In-progress")));
        Assert.Equal(thumbnail, File.ReadAllBytes(Path.Combine(m_ExportFolder, "garbage.png")));
        Assert.Equal(thumbnail, File.ReadAllBytes(Path.Combine(m_ExportFolder, "cut.png")));
        Assert.False(File.Exists(Path.Combine(m_ExportFolder, "nopreview.png")));
    }

    [Fact]
    public void ATakenNameMakesTheExportTakeTheNextNumberAndItIsReported()
    {
        byte[] thumbnail = TestCdr.Thumbnail(40, 30, 3000);
        string logo = WriteCdr("logo.cdr", TestCdr.Zip(thumbnail, false));
        // An existing logo.png in the destination is kept, and the export takes logo(1).png.
        File.WriteAllText(Path.Combine(m_ExportFolder, "logo.png"), "an earlier export");

        string alert;
        Export(m_ExportFolder, false, out alert, logo);

        Assert.Equal("an earlier export", File.ReadAllText(Path.Combine(m_ExportFolder, "logo.png")));
        Assert.Equal(thumbnail, File.ReadAllBytes(Path.Combine(m_ExportFolder, "logo(1).png")));
        string[] report = File.ReadAllLines(Directory.GetFiles(m_ExportFolder, "ChangeFileName_*.csv").Single());
        // The rename report's second line, after its header, pairs the source path with the name
        // used.
        Assert.Equal(logo + ",logo(1).png", report[1]);
    }

    [Fact]
    public void StopBeforeTheBatchCancelsEveryFileAndWritesNoImage()
    {
        string first = WriteCdr("first.cdr", TestCdr.Zip(TestCdr.Thumbnail(40, 30, 0), false));
        string second = WriteCdr("second.cdr", TestCdr.Zip(TestCdr.Thumbnail(40, 30, 0), false));

        string alert;
        // Stop is set before the batch, so every file is cancelled and the alert says stopped.
        var statuses = Export(m_ExportFolder, true, out alert, first, second);

        Assert.Contains("Exporting is stopped.", alert);
        Assert.Equal(new[] { "first.cdr Cancel", "second.cdr Cancel" }, statuses);
        Assert.Empty(Directory.GetFiles(m_ExportFolder, "*.png"));
    }
}
