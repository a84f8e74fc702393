/*
 * Drives the main window through Ui.Run and Ui.WaitUntil. The tests scan a folder, tick rows and
 * Select all, preview a file, convert an image and export to a full disk. Scan leaves the
 * presenter's table filled and the grid bound to it, and the tick tests start from that state.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using CDRViewer.Classes;
using Xunit;

public class MainFormTests : WindowTest
{
    private string[] m_CdrFiles;

    /// <summary>
    /// Two CDR files and one other file in the source folder, scanned through the Scan button.
    /// </summary>
    private DataTable Scan(bool selectAll)
    {
        // Two CDR files, one without a preview and with an upper-case extension, sit beside a text
        // file that the scan must skip.
        m_CdrFiles = new[] { WriteCdr("a.cdr", TestCdr.Zip(TestCdr.Thumbnail(40, 30, 3000), false)), WriteCdr("b.CDR", TestCdr.Zip(null, false)) };
        File.WriteAllText(Path.Combine(m_SourceFolder, "notes.txt"), "not a drawing");
        DataTable table = m_Form.m_ObjPresenter.m_SrcFilesDT;
        Ui.Run(() =>
        {
            m_Form.m_ObjPresenter.CheckSelectedFolders(m_SourceFolder, true);
            // Select all is set before the click, so the scan adds rows already ticked.
            m_Form.headerChkBox.Checked = selectAll;
            m_Form.scanButton.PerformClick();
        });
        // Waits until both rows are in the table and the grid, rebound after the scan, shows them.
        Ui.WaitUntil(() => table.Rows.Count == 2 && m_Form.filesGridView.DataSource == table && m_Form.filesGridView.Rows.Count == 2);
        return table;
    }

    [Fact]
    public void ScanListsTheCdrFilesTickedWhenSelectAllWasTicked()
    {
        DataTable table = Scan(true);

        var rows = table.Rows.Cast<DataRow>().OrderBy(row => (string)row[1]).ToList();
        Assert.Equal(new[] { "a.cdr", "b.CDR" }, rows.Select(row => (string)row[1]));
        // Sizes are in kilobytes: a.cdr's length divided by 1024, and 1 for the small b.CDR.
        Assert.Equal(new[] { new FileInfo(m_CdrFiles[0]).Length / 1024, 1L }, rows.Select(row => (long)row[2]));
        Assert.Equal(m_CdrFiles, rows.Select(row => (string)row[4]));
        Assert.All(rows, row => Assert.True((bool)row[0]));
        Assert.Equal(m_CdrFiles, m_Form.m_ObjPresenter.m_SelctedCDRFilesList.OrderBy(path => path));
    }

    [Fact]
    public void TickingRowsMovesTheirFilesInAndOutOfTheSelection()
    {
        Scan(false);
        Assert.Empty(m_Form.m_ObjPresenter.m_SelctedCDRFilesList);

        string ticked = Ui.Run(() =>
        {
            // A cell value set from code still reaches the table and the selection list.
            m_Form.filesGridView.Rows[1].Cells[0].Value = true;
            return (string)m_Form.filesGridView.Rows[1].Cells[4].Value;
        });
        Assert.Equal(new[] { ticked }, m_Form.m_ObjPresenter.m_SelctedCDRFilesList);

        Ui.Run(() => m_Form.headerChkBox.Checked = true);
        Assert.Equal(2, m_Form.m_ObjPresenter.m_SelctedCDRFilesList.Count);

        Ui.Run(() => m_Form.headerChkBox.Checked = false);
        Assert.Empty(m_Form.m_ObjPresenter.m_SelctedCDRFilesList);
    }

    [Fact]
    public void APreviewShowsTheThumbnailInTheWindow()
    {
        string path = WriteCdr("logo.cdr", TestCdr.Zip(TestCdr.Thumbnail(48, 36, 3000), true));

        Ui.Run(() => m_Form.m_ObjPresenter.ReadCDR(path, false));

        // Waits for the image and for the reading flag to clear, so no read is still running when
        // the test ends.
        Ui.WaitUntil(() => m_Form.previewPictureBox.Image != null && !CommonMessageClass.IsReadingData);
        Assert.Equal(new System.Drawing.Size(48, 36), Ui.Run(() => m_Form.previewPictureBox.Image.Size));
    }

    [Fact]
    public void ConvertingAnImageGivesItInTheAskedFormat()
    {
        byte[] bitmap = m_Form.m_ObjPresenter.ConvertImageBytes(TestCdr.Thumbnail(40, 30, 0), ImageFormat.Bmp);

        // Every BMP file begins with the bytes "BM".
        Assert.Equal("BM", Encoding.ASCII.GetString(bitmap, 0, 2));
        using (Image image = Image.FromStream(new MemoryStream(bitmap)))
            Assert.Equal(new Size(40, 30), image.Size);
    }

    [Fact]
    public void ExportingIntoAFullDiskAlertsThroughTheWindow()
    {
        string path = WriteCdr("large.cdr", TestCdr.Zip(TestCdr.Thumbnail(40, 30, 200000), false));
        // A 64 KB tmpfs mounted over the export folder cannot hold the 200000-byte thumbnail, so
        // the write fails as a full disk; this needs Linux and the right to mount.
        Process.Start("mount", "-t tmpfs -o size=64k tmpfs " + m_ExportFolder).WaitForExit();
        try
        {
            string alert;
            var statuses = Export(m_ExportFolder, false, out alert, path);
            Ui.WaitUntil(() => !CommonMessageClass.IsReadingData);

            Assert.Contains("disk is full", alert);
            Assert.Equal("large.cdr Cancel", statuses.Last());
        }
        finally
        {
            // Unmounted even when an assertion fails, which leaves the folder as it was.
            Process.Start("umount", m_ExportFolder).WaitForExit();
        }
    }
}
