using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CDRViewer;
using Xunit;

// The program keeps its state in static fields, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One window thread for all tests, as the program has: its message loop runs the presenter's
/// worker events and the modal alerts.
/// </summary>
static class Ui
{
    private static readonly Control s_Host;

    static Ui()
    {
        ManualResetEvent ready = new ManualResetEvent(false);
        Control host = null;
        Thread thread = new Thread(() =>
        {
            host = new Control();
            host.CreateControl();
            ready.Set();
            Application.Run();
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.IsBackground = true;
        thread.Start();
        ready.WaitOne();
        s_Host = host;
    }

    public static T Run<T>(Func<T> function)
    {
        return (T)s_Host.Invoke(function);
    }

    public static void Run(Action action)
    {
        s_Host.Invoke(action);
    }

    public static MainForm OpenWindow()
    {
        return Run(() => { MainForm form = new MainForm(); form.Show(); return form; });
    }

    public static void WaitUntil(Func<bool> condition)
    {
        for (int i = 0; i < 300 && !Run(condition); i++)
            Thread.Sleep(100);
        Assert.True(Run(condition), "timed out");
    }

    /// <summary>
    /// Waits for the modal alert, closes it and returns its text.
    /// </summary>
    public static string CloseAlert()
    {
        Form alert = null;
        WaitUntil(() => (alert = Application.OpenForms.Cast<Form>().FirstOrDefault(form => !(form is MainForm))) != null);
        return Run(() =>
        {
            string text = string.Join(" ", alert.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(field => field.FieldType == typeof(string)).Select(field => field.GetValue(alert)));
            alert.Close();
            return text;
        });
    }
}

static class TestCdr
{
    /// <summary>
    /// A PNG of the given size followed by zero bytes, which image readers pass over and which
    /// make the entry shrink when deflated.
    /// </summary>
    public static byte[] Thumbnail(int width, int height, int padding)
    {
        using (Bitmap bitmap = new Bitmap(width, height))
        using (MemoryStream stream = new MemoryStream())
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
                graphics.Clear(Color.SteelBlue);
            bitmap.Save(stream, ImageFormat.Png);
            stream.Write(new byte[padding], 0, padding);
            return stream.ToArray();
        }
    }

    /// <summary>
    /// A CDR file: a zip holding content/riffData.cdr and, when given, previews/thumbnail.png,
    /// all stored or all deflated. With extras, content/data.xml comes before the thumbnail,
    /// every header has a 9-byte extra field and every central record a comment.
    /// </summary>
    public static byte[] Zip(byte[] thumbnail, bool deflated, bool extras = false)
    {
        byte[] extra = extras ? new byte[] { 0x55, 0x54, 5, 0, 1, 0x21, 0x43, 0x65, 0x87 } : new byte[0];
        byte[] comment = Encoding.ASCII.GetBytes(extras ? "a comment" : "");
        List<KeyValuePair<string, byte[]>> entries = new List<KeyValuePair<string, byte[]>>();
        entries.Add(new KeyValuePair<string, byte[]>("content/riffData.cdr", Encoding.ASCII.GetBytes("RIFF drawing content")));
        if (extras)
            entries.Add(new KeyValuePair<string, byte[]>("content/data.xml", Encoding.ASCII.GetBytes("<data>drawing data</data>")));
        if (thumbnail != null)
            entries.Add(new KeyValuePair<string, byte[]>("previews/thumbnail.png", thumbnail));
        MemoryStream zip = new MemoryStream();
        MemoryStream central = new MemoryStream();
        BinaryWriter local = new BinaryWriter(zip), directory = new BinaryWriter(central);
        foreach (KeyValuePair<string, byte[]> entry in entries)
        {
            byte[] name = Encoding.ASCII.GetBytes(entry.Key);
            byte[] data = deflated ? Deflate(entry.Value) : entry.Value;
            short method = (short)(deflated ? 8 : 0);
            int offset = (int)zip.Position;
            local.Write(0x04034b50); local.Write((short)20); local.Write((short)0); local.Write(method);
            local.Write((short)0); local.Write((short)0x5021); local.Write(Crc32(entry.Value));
            local.Write(data.Length); local.Write(entry.Value.Length); local.Write((short)name.Length); local.Write((short)extra.Length);
            local.Write(name); local.Write(extra); local.Write(data);
            directory.Write(0x02014b50); directory.Write((short)20); directory.Write((short)20); directory.Write((short)0); directory.Write(method);
            directory.Write((short)0); directory.Write((short)0x5021); directory.Write(Crc32(entry.Value));
            directory.Write(data.Length); directory.Write(entry.Value.Length); directory.Write((short)name.Length);
            directory.Write((short)extra.Length); directory.Write((short)comment.Length); directory.Write(0); directory.Write(0); directory.Write(offset);
            directory.Write(name); directory.Write(extra); directory.Write(comment);
        }
        int directoryOffset = (int)zip.Position;
        central.WriteTo(zip);
        local.Write(0x06054b50); local.Write(0); local.Write((short)entries.Count); local.Write((short)entries.Count);
        local.Write((int)central.Length); local.Write(directoryOffset); local.Write((short)0);
        return zip.ToArray();
    }

    private static byte[] Deflate(byte[] data)
    {
        MemoryStream stream = new MemoryStream();
        using (DeflateStream deflate = new DeflateStream(stream, CompressionMode.Compress, true))
            deflate.Write(data, 0, data.Length);
        return stream.ToArray();
    }

    private static uint Crc32(byte[] data)
    {
        uint crc = 0xFFFFFFFF;
        foreach (byte b in data)
        {
            crc ^= b;
            for (int bit = 0; bit < 8; bit++)
                crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1)));
        }
        return ~crc;
    }
}

/// <summary>
/// Each test gets a new window, a folder of its own for its CDR files and one for the export.
/// </summary>
public abstract class WindowTest : IDisposable
{
    internal readonly MainForm m_Form = Ui.OpenWindow();
    protected readonly string m_SourceFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cdr-tests", Guid.NewGuid().ToString(), "source")).FullName;
    protected readonly string m_ExportFolder;

    protected WindowTest()
    {
        m_ExportFolder = Directory.CreateDirectory(Path.Combine(m_SourceFolder, "..", "export")).FullName;
    }

    protected string WriteCdr(string fileName, byte[] content)
    {
        string path = Path.Combine(m_SourceFolder, fileName);
        File.WriteAllBytes(path, content);
        return path;
    }

    /// <summary>
    /// Exports the files as the Export button does, into the given folder, and returns each
    /// status the window was told, as "file.cdr Status", and the closing alert's text.
    /// </summary>
    internal List<string> Export(string destination, bool stop, out string alert, params string[] files)
    {
        List<string> statuses = new List<string>();
        Ui.Run(() =>
        {
            CDRViewer.Classes.CommonMessageClass.DestinationPath = destination;
            CDRViewer.Classes.CommonMessageClass.StopExport = stop;
            m_Form.m_ObjPresenter.eveExportReportDelegate += (path, status) => statuses.Add(Path.GetFileName(path) + " " + status);
            m_Form.m_ObjPresenter.ReadCDR(true, files.ToList());
        });
        alert = Ui.CloseAlert();
        return statuses;
    }

    public void Dispose()
    {
        CDRViewer.Classes.CommonMessageClass.StopExport = false;
        Ui.Run(() => m_Form.Close());
    }
}
