/*
 * Lists .cdr files from a folder into a DataTable, tracks the files and folders the user ticks,
 * and runs one BackgroundWorker that either previews a single file or processes a list of files
 * through Manager. A preview unpacks the file as a zip archive into
 * CommonMessageClass.TempFolderPath and copies previews\thumbnail.png into a uniquely named
 * temporary PNG. ReadCDR starts the worker with an object[] of {path or list, flag}. DoWork
 * reports progress codes 0 to 3, which ProgressChanged turns into events and entries in
 * m_StatusDictionary. RunWorkerCompleted shows the image, writes CSV reports after a batch, and
 * clears CommonMessageClass.IsReadingData so that another run can start.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CDRViewer.Model;
using CDRViewer.Classes;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using SevenZip;
using System.Runtime.InteropServices;
using PrinoVex.Zip.SysZipUtils;
using PrinoVex.Zip;
using SysFramework.Tools;
using System.Threading;

namespace CDRViewer.Presenter
{
    /// <summary>
    /// Holds the presenter state for MainForm. Much of the shared run state, such as IsReadingData,
    /// StopExport, the temp and destination paths and the logger, lives in static
    /// CommonMessageClass members.
    /// </summary>
    internal class MainFormPresenter
    {
        /// <summary>
        /// Folder paths ticked in the tree; CheckSelectedFolders keeps it free of duplicates.
        /// </summary>
        internal List<string> m_SelctedFolderList;
        /// <summary>
        /// CDR file paths ticked in the grid; SelectCDRFiles keeps it free of duplicates. DoWork
        /// uses it as the batch list when no list is passed in.
        /// </summary>
        internal List<string> m_SelctedCDRFilesList;
        /// <summary>
        /// Maps each processed file path to its last reported status. ReadCDR replaces it at the
        /// start of every run, and RunWorkerCompleted writes it to StatusReport_*.csv.
        /// </summary>
        internal Dictionary<string, string> m_StatusDictionary;
        /// <summary>
        /// Grid source with five columns in a fixed order (tick, name, size in KB, creation date,
        /// full path). GetCDRFileInfo fills the columns by index, so that order must not change.
        /// </summary>
        internal DataTable m_SrcFilesDT;
        /// <summary>
        /// Recreated by DoWork on every run. RunWorkerCompleted reads its m_CDRFileNames map for
        /// the rename report.
        /// </summary>
        internal Manager m_ObjManager;
        /// <summary>
        /// Count of GetCDRFileInfo calls in flight. It is raised by Interlocked.Increment in
        /// GetCDRFiles and lowered in GetCDRFileInfo's finally block; GetCDRFiles blocks while it
        /// is at or above THREAD_POOL_LIMIT.
        /// </summary>
        public int ThreadCounter;
        /// <summary>
        /// Number of rows added to m_SrcFilesDT. It is incremented under m_LockObject and is not
        /// reset by GetCDRFiles.
        /// </summary>
        public int FileCount;
        private int m_Percent;
        private BackgroundWorker m_PreviewBGWorker;

        /// <summary>
        /// Guards writes to m_SrcFilesDT and FileCount, since DataTable is not safe for concurrent
        /// writes.
        /// </summary>
        private object m_LockObject;
        /// <summary>
        /// Held while ThreadCounter is decremented and the wait event is signalled.
        /// </summary>
        private object m_Lock;
        private MainForm m_ObjMainForm;

        internal event ExportReportDelegate eveExportReportDelegate;
        internal event OnDemoExpire eveOnDemoExpire;
        internal event OnDriveFull eveOnDriveFull;
        public event OnProcess eveOnProcess;
        public event OnDisplayImage eveOndisplayImage;
        public event OnUpdateSysGridView eveOnUpdateSysGridview;
        internal delegate void ExportReportDelegate(string p_FilePath, string Status);
        internal delegate void OnDemoExpire();
        internal delegate void OnDriveFull();
        public delegate void OnProcess(object flag);
        public delegate void OnDisplayImage(string tmpImagepath);
        public delegate void OnUpdateSysGridView(int p_Marker);
        public delegate void InvokePercentage(long percent);

        /// <summary>
        /// Gate for GetCDRFiles' throttle. It is reset when the limit is hit and set again after
        /// each file finishes, so the waiting loop can re-check ThreadCounter.
        /// </summary>
        private ManualResetEvent eveManualResetEvent = new ManualResetEvent(false);
        public delegate void InvokeGridView(object ThreadData);
        public int THREAD_POOL_LIMIT { get; set; }
        public bool m_Flag { get; set; }
        public int PrgressPercent
        {
            get { return m_Percent; }
            set { m_Percent = value; }
        }
      
      
        /// <summary>
        /// Wires the worker's three handlers, allows progress reports and cancellation, sets the
        /// throttle limit to 5 and defines the grid columns.
        /// </summary>
        public MainFormPresenter(MainForm p_objMainForm)
        {
            this.m_SelctedFolderList = new List<string>();
            this.m_SelctedCDRFilesList = new List<string>();
            this.m_StatusDictionary = new Dictionary<string, string>();
            this.m_SrcFilesDT = new DataTable();
            this.m_ObjManager = null;
            this.ThreadCounter = 0;
            this.FileCount = 0;
            this.m_Percent = 0;
            this.m_PreviewBGWorker = new BackgroundWorker();  
            this.m_LockObject = new Object();
            this.m_Lock = new Object();
            this.m_ObjMainForm= null;

            this.m_ObjMainForm = p_objMainForm;
            this.m_PreviewBGWorker.DoWork += new DoWorkEventHandler(this.m_BgWorker_DoWork);
            this.m_PreviewBGWorker.ProgressChanged += new ProgressChangedEventHandler(this.m_BgWorker_ProgressChanged);
            this.m_PreviewBGWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.m_BgWorker_RunWorkerCompleted);
            this.m_PreviewBGWorker.WorkerReportsProgress = true;
            this.m_PreviewBGWorker.WorkerSupportsCancellation = true;

            this.THREAD_POOL_LIMIT = 5;
            this.m_SrcFilesDT.Columns.Add(new DataColumn(" ", typeof(bool)));
            this.m_SrcFilesDT.Columns.Add("CDR File Name", typeof(string));
            this.m_SrcFilesDT.Columns.Add("Size (KB)", typeof(Int64));
            this.m_SrcFilesDT.Columns.Add("Date", typeof(DateTime));
            this.m_SrcFilesDT.Columns.Add("CDR File Path", typeof(string));
        }
        /// <summary>
        /// Runs after DoWork; e.Result is the object[] {temp image path, batch flag} that DoWork's
        /// finally block always sets. It resets the stored image size, hands the temp PNG to
        /// eveOndisplayImage and clears IsReadingData. After a batch it also writes the rename and
        /// status CSVs and shows a stopped or completed alert, depending on StopExport.
        /// </summary>
        private void m_BgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            string tmpImagepath = null;
            bool flag = false;
            try
            {
                tmpImagepath = (string)((object[])e.Result)[0];
                flag = (bool)((object[])e.Result)[1];
                System.Windows.Forms.Application.DoEvents();
                CommonMessageClass.OriginalImg_Width = 0;
                CommonMessageClass.OriginalImg_Height = 0;
                // The finally block deletes this file once the handler returns, so a subscriber
                // must finish reading it, or copy it, before returning.
                if (this.eveOndisplayImage != null) this.eveOndisplayImage(tmpImagepath);

                // Cleared before the report files are written, so ReadCDR accepts a new run from
                // this point on.
                CommonMessageClass.IsReadingData = false;
                if (flag)
                {
                    // The rename report is written only when Manager recorded at least one
                    // source-to-new-name entry during the batch.
                    if (m_ObjManager.m_CDRFileNames.Keys.Count > 0)
                    {
                        // The timestamp uses dashes instead of colons and slashes, which cannot
                        // appear in Windows file names. Each report gets its own file per run.
                        string reportFilePath = CommonMessageClass.DestinationPath + "\\ChangeFileName_" + DateTime.Now.ToString("dd-MM-yyyy HH-mm-ss") + ".csv";
                        System.IO.FileStream outputPath = new System.IO.FileStream(reportFilePath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                        System.IO.StreamWriter sw = new System.IO.StreamWriter(outputPath);
                        sw.WriteLine("Source CDR File, Changed File Name");
                        foreach (var item in m_ObjManager.m_CDRFileNames.Keys)
                        {
                            string srcFilePath = item;
                            try
                            {
                                StringBuilder _strBuilder = new StringBuilder();
                                _strBuilder.Append(srcFilePath + "," + m_ObjManager.m_CDRFileNames[srcFilePath]);
                                sw.WriteLine(_strBuilder);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        sw.Close();
                    }
                    // Each status row is "path,status," with a trailing comma. The status comes
                    // from ProgressChanged: "In-progress", "Done" or "Cancel", or null when no
                    // eveExportReportDelegate subscriber was attached.
                    string tmpReportFilePath = CommonMessageClass.DestinationPath + "\\StatusReport_" + DateTime.Now.ToString("dd-MM-yyyy HH-mm-ss") + ".csv";
                    System.IO.FileStream tmpOutputPath = new System.IO.FileStream(tmpReportFilePath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                    System.IO.StreamWriter tmpsw = new System.IO.StreamWriter(tmpOutputPath);
                    tmpsw.WriteLine("CDR File Path,Status");

                    foreach (var item in m_StatusDictionary.Keys)
                    {
                        string srcFilePath = item;
                        try
                        {
                            StringBuilder _strBuilder = new StringBuilder();
                            _strBuilder.Append(srcFilePath + ",");
                            _strBuilder.Append(m_StatusDictionary[srcFilePath] + ",");
                            tmpsw.WriteLine(_strBuilder);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    tmpsw.Close();

                    if (CommonMessageClass.StopExport)
                    {
                        SysUtil.ShowAlert(CommonMessageClass.CompanyName, CommonMessageClass.ProductName, "Exporting is stopped.", Choice.OK, IconType.Info);
                    }
                    else
                    {
                        SysUtil.ShowAlert(CommonMessageClass.CompanyName, CommonMessageClass.ProductName, "Exporting is completed.", Choice.OK, IconType.Info);
                    }
                }

                if (this.eveOnProcess != null) this.eveOnProcess(false);
                System.Windows.Forms.Application.DoEvents();
            }
            catch (Exception p_Exception)
            {
                CommonMessageClass.ObjLogger.LogError("MainFormPresenter", "m_BgWorker_RunWorkerCompleted() ", p_Exception);
            }
            finally
            {
                try
                {                   
                    // eveOnProcess(false) is raised here too, so the busy state is cleared even
                    // when the try block failed before reaching the earlier call.
                    this.eveOnProcess(false);

                    // Removes the temporary thumbnail written by DoWork. File.Exists returns false
                    // for a null path, so a run that never built the path skips the delete.
                    if (File.Exists(tmpImagepath))
                    {
                        File.Delete(tmpImagepath);
                    }
                }
                catch (Exception)
                {

                }
            }
        }


        /// <summary>
        /// Resets the busy flag and image size and signals eveOnProcess(false), but it neither
        /// displays an image nor writes reports.
        /// </summary>
        private void m_BgWorker_RunWorkerCompleted111(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (this.eveOnProcess != null) this.eveOnProcess(false);
                System.Windows.Forms.Application.DoEvents();
                CommonMessageClass.OriginalImg_Width = 0;
                CommonMessageClass.OriginalImg_Height = 0;
                CommonMessageClass.IsReadingData = false;
                System.Windows.Forms.Application.DoEvents();
            }
            catch (Exception p_Exception)
            {
                CommonMessageClass.ObjLogger.LogError("MainFormPresenter", "m_BgWorker_RunWorkerCompleted() ", p_Exception);
            }
        }

        /// <summary>
        /// Adds p_Path when it is ticked and removes it when it is unticked. The Contains checks
        /// make repeated ticks or unticks of the same path have no further effect.
        /// </summary>
        internal void SelectCDRFiles(bool p_Selected, string p_Path)
        {
            try
            {
                if (p_Selected)
                {
                    if (!this.m_SelctedCDRFilesList.Contains(p_Path))
                        this.m_SelctedCDRFilesList.Add(p_Path);
                }
                else
                {
                    if (this.m_SelctedCDRFilesList.Contains(p_Path))
                        this.m_SelctedCDRFilesList.Remove(p_Path);
                }
            }
            catch (Exception p_Exception)
            {
                CommonMessageClass.ObjLogger.LogError("MainFormPresenter", "SelectCDRFiles() ", p_Exception);
            }
        }

        /// <summary>
        /// Turns DoWork's progress codes into UI events: 0 starts a preview, 1 marks a file in
        /// progress, 2 marks it completed and 3 marks it cancelled or failed. For example,
        /// ReportProgress(2, "a.cdr") raises the export event with "Completed" and stores "Done"
        /// for "a.cdr".
        /// </summary>
        private void m_BgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // UserState is the file path for codes 1 to 3; code 0 is reported without one.
                string p_FilePath = (string)e.UserState;
                string status = null;
                switch (e.ProgressPercentage.ToString())
                {
                    case "0":
                        if (this.eveOnProcess != null) this.eveOnProcess(true);
                        break;
                    case "1":
                        if (this.eveExportReportDelegate != null)
                        {
                            status = "In-progress";
                            this.eveExportReportDelegate(p_FilePath, status);
                        }
                        break;
                    case "2":
                        if (this.eveExportReportDelegate != null)
                        {
                            status = "Completed";
                            this.eveExportReportDelegate(p_FilePath, status);
                            // The dictionary, and so the status CSV, records "Done" while the UI
                            // event above receives "Completed".
                            status = "Done";
                        }
                        break;
                    case "3":
                        if (this.eveExportReportDelegate != null)
                        {
                            status = "Cancel";
                            this.eveExportReportDelegate(p_FilePath, status);
                        }
                        break;
                }

                // Code 0 carries no path, so only codes 1 to 3 update the status map, adding or
                // overwriting the entry for that path.
                if (e.ProgressPercentage != 0)
                {
                    if (this.m_StatusDictionary.Keys.Contains(p_FilePath))
                    {
                        this.m_StatusDictionary[p_FilePath] = status;
                    }
                    else
                    {
                        this.m_StatusDictionary.Add(p_FilePath, status);
                    }
                }
            }
            catch (Exception p_Exception)
            {
                CommonMessageClass.ObjLogger.LogError("MainFormPresenter", "m_BgWorker_ProgressChanged() ", p_Exception);
            }
        }

        private void SetProgressBarValue(int p_Percent)
        {
            try
            {
            }
            catch (Exception)
            {
                //Do nothing
            }
        }


        /// <summary>
        /// Reads e.Argument as {path or List&lt;string&gt;, flag}. When the flag is false it
        /// previews the single path. When it is true it runs every listed file through
        /// Manager.CallReader, reporting code 1 before and 2 or 3 after each file, and then builds
        /// a thumbnail from the last file handled. Exceptions are logged and never escape, and the
        /// finally block always sets e.Result for RunWorkerCompleted.
        /// </summary>
        private void m_BgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string tmpImagepath = null;
            string filePath = null;
            SevenZipExtractor tempZipExtractor = null;
            MemoryStream memoryStream = null;
            Byte[] bytes = null;
            bool isBatchProcessing = false;
            List<string> tmpThreadingList = null;
            try
            {
                isBatchProcessing = (bool)((object[])e.Argument)[1];
                // In single-file mode index 0 is a string. A List<string> here is used as the
                // batch list.
                if (((object[])e.Argument)[0] is List<string>)
                {
                    tmpThreadingList = (List<string>)((object[])e.Argument)[0];
                }
                if (false == isBatchProcessing)
                {
                    m_PreviewBGWorker.ReportProgress(0);
                    if (((object[])e.Argument)[0] != null)
                        filePath = CommonMessageClass.SelectedImagePath = (string)((object[])e.Argument)[0];
                }
                // A new Manager is created for each run. Removing the handler before adding it
                // keeps eveDiskFull from calling m_ObjManager_eveDiskFull twice on that instance.
                this.m_ObjManager = new Manager();
                this.m_ObjManager.eveDiskFull -= new Manager.DiskFull(this.m_ObjManager_eveDiskFull);
                this.m_ObjManager.eveDiskFull += new Manager.DiskFull(this.m_ObjManager_eveDiskFull);

                if (isBatchProcessing)
                {
                    System.Threading.Thread.Sleep(3000);
                    // When no list was passed, the batch uses the paths currently ticked in the
                    // grid.
                    if (tmpThreadingList == null)
                        tmpThreadingList = this.m_SelctedCDRFilesList;
                    foreach (string file in tmpThreadingList)
                    {
                        try
                        {
                            // Once StopExport is set, every remaining file is reported as
                            // cancelled (code 3) without being read, so it still gets a row in the
                            // status report.
                            if (CommonMessageClass.StopExport)
                            {
                                m_PreviewBGWorker.ReportProgress(3, file);
                                continue;
                            }
                            m_PreviewBGWorker.ReportProgress(1, file);
                            filePath = CommonMessageClass.SelectedImagePath = file;

                            if (this.m_ObjManager.CallReader(file))
                                m_PreviewBGWorker.ReportProgress(2, file);
                            else
                                m_PreviewBGWorker.ReportProgress(3, file);
                            // Counted for every file that reached CallReader, whether it succeeded
                            // or not.
                            CommonMessageClass.DemoExportCount += 1;
                        }
                        catch (Exception _Exception)
                        {
                            CommonMessageClass.ObjLogger.LogError("MainFormPresenter", "startExport::foreach ::", _Exception);
                        }
                    }
                }
                 // A GUID name keeps each run's thumbnail apart from any earlier file still in the
                 // temp folder.
                 tmpImagepath = CommonMessageClass.TempFolderPath + "\\" + Guid.NewGuid() + ".png";

                    try
                    {
                        tempZipExtractor = new SevenZipExtractor(filePath, InArchiveFormat.Zip);
                        memoryStream = new MemoryStream();
                        tempZipExtractor.IsContainFolderPath = true;
                        try
                        {
                            // First attempt: extract the archive and copy previews\thumbnail.png
                            // into the stream. If the stream cannot be decoded as an image, the
                            // throw sends control to the retry below.
                            UnZipWithSysZipUtil(filePath, CommonMessageClass.TempFolderPath, memoryStream);
                            if (IsImageValid(memoryStream) == false)
                            {
                                throw new Exception();
                            }
                        }
                        catch (Exception)
                        {
                            // Retry with a fresh stream. Its result is used without checking it,
                            // so an archive with no thumbnail leads to an empty PNG file being
                            // written.
                            memoryStream = new MemoryStream();
                            UnZipWithSysZipUtil(filePath, CommonMessageClass.TempFolderPath, memoryStream);                            
                        }
                        bytes = memoryStream.ToArray();
                        // UnZipWithSysZipUtil only recreates the temp folder when it already
                        // exists, so it is created here if needed before writing.
                        if (!Directory.Exists(CommonMessageClass.TempFolderPath))
                            Directory.CreateDirectory(CommonMessageClass.TempFolderPath);
                        File.WriteAllBytes(tmpImagepath, bytes);
                    }
                    catch (Exception _Exception)
                    {
                        CommonMessageClass.ObjLogger.LogError("MainFormPresenter", "m_BgWorker_DoWork():: sZIP ::  ", _Exception);
                    }
            }
            catch (Exception _Exception)
            {
                CommonMessageClass.ObjLogger.LogError("MainFormPresenter", "m_BgWorker_DoWork() ", _Exception);
            }
            finally
            {
                try
                {
                    // Set in finally so RunWorkerCompleted can always unpack the pair, even when
                    // reading or extraction failed; the path is set even if no file was written to
                    // it.
                    e.Result = new object[] { tmpImagepath, isBatchProcessing };
                    GC.Collect();
                    try
                    {
                        tempZipExtractor = null;
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        memoryStream.Close();
                    }
                    catch(Exception)
                    {
                    }
                    try
                    {
                        memoryStream = null;
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        bytes = null;
                    }
                    catch (Exception)
                    {
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Decodes the stream as a Bitmap and returns whether its Palette is non-null. Any failure
        /// to decode, including an empty stream, returns false.
        /// </summary>
        public bool IsImageValid(MemoryStream imagePath)
        {
            try
            {
                using (Bitmap tempBitMap = (Bitmap)Bitmap.FromStream(imagePath))
                {
                    if (tempBitMap.Palette != null)
                        return true;
                    else
                        return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Clears the temp folder (deleting it recursively, then recreating it) if it exists,
        /// decompresses SourcePath into the destination, then copies previews\thumbnail.png from
        /// the temp folder into f_MemoryStream. When that entry is absent, the stream is left as it
        /// was.
        /// </summary>
        private void UnZipWithSysZipUtil(string SourcePath, string f_strFullyQualifiedDestination, MemoryStream f_MemoryStream)
        {
            if (Directory.Exists(CommonMessageClass.TempFolderPath))
            {
                Directory.Delete(CommonMessageClass.TempFolderPath, true);
                Directory.CreateDirectory(CommonMessageClass.TempFolderPath);
            }            
            SysZipUtility.Decompress(SourcePath, f_strFullyQualifiedDestination);
            if (File.Exists(CommonMessageClass.TempFolderPath + "\\previews\\thumbnail.png"))
            {
                using (FileStream objfilestream = new FileStream(CommonMessageClass.TempFolderPath + "\\previews\\thumbnail.png", System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    objfilestream.CopyTo(f_MemoryStream);
                }
            }
        }

        /// <summary>
        /// Forwards Manager's disk-full signal to the form's eveOnDriveFull subscriber.
        /// </summary>
        private void m_ObjManager_eveDiskFull()
        {
            this.eveOnDriveFull();
        }

        /// <summary>
        /// Builds a Bitmap from a raw buffer. It reads 16-bit values at byte positions 18 and 22 as
        /// width and height, and the value at position 10 as the offset of the pixel bytes. Each
        /// pixel is 4 bytes in blue, green, red, alpha order, and rows run from the bottom up.
        /// </summary>
        Bitmap GetBitmap(byte[] buf)
        {
            short width = BitConverter.ToInt16(buf, 18);
            short height = BitConverter.ToInt16(buf, 22);

            Bitmap ret = new Bitmap(width, height);

            // For example, width 2 and height 3 give 2 * 3 * 4 = 24 expected pixel bytes after the
            // offset. The Debug.Assert checks this only in debug builds.
            int expectedBytes = width * height * 4;

            int offset = BitConverter.ToInt16(buf, 10);

            System.Diagnostics.Debug.Assert(expectedBytes == buf.Length - offset);

            int bytePos = offset;

            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    // Row i of the buffer goes to y = height - i - 1, so the first stored row
                    // becomes the bottom row of the image.
                    ret.SetPixel(j, height - i - 1, Color.FromArgb(buf[bytePos + 3], buf[bytePos + 2], buf[bytePos + 1], buf[bytePos]));
                    bytePos = bytePos + 4;
                }
            }
            return ret;
        }

        /// <summary>
        /// Decodes imageBytes with Image.FromStream and re-encodes the image into imageFormat. It
        /// then copies the result through a 16 KB buffer into a second stream and returns that
        /// stream's bytes. Decoding errors are not caught here and reach the caller.
        /// </summary>
        public byte[] ConvertImageBytes(byte[] imageBytes, System.Drawing.Imaging.ImageFormat imageFormat)
        {
            byte[] imageBuffer = new byte[0];

            MemoryStream fs = new MemoryStream();
            using (MemoryStream ms = new MemoryStream())
            {
                using (Image image = Image.FromStream(new MemoryStream(imageBytes)))
                    image.Save(fs, imageFormat);
                fs.Position = 0;

                byte[] buffer = new byte[16 * 1024];
                int readBytes = 0;
                while ((readBytes = fs.Read(buffer, 0, buffer.Length)) > 0)
                    ms.Write(buffer, 0, readBytes);

                imageBuffer = ms.ToArray();
                fs.Close();
                ms.Close();
            }
            return imageBuffer;
        }

        private void zipPercentDone(long percentDone)
        {
            try
            {
                
            }
            catch (Exception)
            {
            }
        }

        private void onZipFileReading(ZipFileEntry fileEntry)
        {

        }

        private void onZipFileCorruption()
        {

        }

        private void onZipCompetion()
        {
            try
            {
             
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds a row for every file in p_FolderPath whose lower-cased name ends in ".cdr"
        /// (subfolders are not searched). Each file is counted in ThreadCounter first, and the loop
        /// waits while the count is at or above THREAD_POOL_LIMIT. The grid is told to refresh with
        /// marker 0 at the start and with marker 1 once.
        /// </summary>
        internal void GetCDRFiles(string p_FolderPath, ref BackgroundWorker p_Obj)
        {
            try
            {
                // Starts open, so a wait left over from an earlier scan does not block this one.
                eveManualResetEvent.Set();

                if (Directory.Exists(p_FolderPath))
                {
                    this.m_Flag = false;
                    eveOnUpdateSysGridview(0);
                    foreach (string filePath in Directory.GetFiles(p_FolderPath))
                    {
                        try
                        {
                            if (filePath.ToLower().EndsWith(".cdr") || filePath.ToLower().EndsWith(".CDR"))
                            {
                                // Interlocked.Increment returns the new count. With the limit of
                                // 5, reaching 5 resets the gate and loops on WaitOne until
                                // GetCDRFileInfo lowers the counter and sets the gate again.
                                if (Interlocked.Increment(ref this.ThreadCounter) >= THREAD_POOL_LIMIT)
                                {
                                    eveManualResetEvent.Reset();

                                    while (!(ThreadCounter < THREAD_POOL_LIMIT))
                                        eveManualResetEvent.WaitOne();
                                }

                                GetCDRFileInfo(filePath);
                                // Marker 1 is raised only the first time FileCount is a multiple
                                // of 30 after a row is added, for example after the 30th file;
                                // m_Flag then stays true for the rest of this scan.
                                if (this.FileCount % 30 == 0 && !this.m_Flag)
                                {
                                    this.m_Flag = true;
                                    eveOnUpdateSysGridview(1);
                                }
                            }
                        }
                        catch (Exception p_Exception)
                        {
                            CommonMessageClass.ObjLogger.LogError("MainFormPresenter", "GetCDRFiles() ::foreach:: ", p_Exception);
                        }
                    }
                }
            }
            catch (Exception p_Exception)
            {
                CommonMessageClass.ObjLogger.LogError("MainFormPresenter", "GetCDRFiles() ", p_Exception);
            }
        }

        /// <summary>
        /// Reads the size and creation time of one file and appends a grid row under m_LockObject.
        /// The finally block always releases the throttle slot taken in GetCDRFiles, even when
        /// reading the file fails.
        /// </summary>
        private void GetCDRFileInfo(object p_ThreadData)
        {
            Int64 size = -1;
            DateTime date = DateTime.MinValue;
            string file_Path = null;
            FileInfo objFileInfo = null;
            DataRow tempRow = null;
            try
            {
                file_Path = (string)p_ThreadData;
                objFileInfo = new FileInfo(file_Path);
                //Get the file size in KB
                if (1 > objFileInfo.Length / 1024)
                    size = 1;
                else
                    size = objFileInfo.Length / 1024;
                //Get the date file is created
                date = objFileInfo.CreationTime;

                // The size is rounded down to whole KB with a floor of 1. For example, 500 bytes
                // gives 500 / 1024 = 0 and so 1, while 3000 bytes gives 2.
                lock (this.m_LockObject)
                {
                    tempRow = this.m_SrcFilesDT.NewRow();
                    // New rows start ticked or unticked to match the form's header checkbox.
                    if (this.m_ObjMainForm.headerChkBox.Checked) tempRow[0] = true; else tempRow[0] = false;
                    tempRow[1] = Path.GetFileName(file_Path);
                    tempRow[2] = size;
                    tempRow[3] = date;
                    tempRow[4] = file_Path;
                    this.m_SrcFilesDT.Rows.Add(tempRow);
                    size = -1;
                    file_Path = null;
                    date = DateTime.MinValue;
                    tempRow = null;
                    this.FileCount++;
                }
            }
            catch (Exception p_Exception)
            {
                CommonMessageClass.ObjLogger.LogError("MainFormPresenter", "GetCDRFileInfo() ", p_Exception);
            }
            finally
            {
                try
                {
                    lock (this.m_Lock)
                    {
                        // Decrementing and then setting the gate wakes GetCDRFiles, which
                        // re-checks ThreadCounter against the limit.
                        Interlocked.Decrement(ref ThreadCounter);
                        eveManualResetEvent.Set();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Starts a single-file run. When p_IsRecovered is false, a missing file shows an alert and
        /// nothing starts. p_IsRecovered is passed as the second argument element, which DoWork
        /// reads as its batch flag.
        /// </summary>
        internal void ReadCDR(string p_Path,bool p_IsRecovered)
        {
            try
            {
                if (!p_IsRecovered && !File.Exists(p_Path))
                {
                    SysUtil.ShowAlert(CommonMessageClass.CompanyName, CommonMessageClass.ProductName, "File not found." + Environment.NewLine + Environment.NewLine + p_Path, Choice.OK, IconType.Error);

                    return;
                }
                // IsReadingData stays true until RunWorkerCompleted clears it, so a call made
                // while the worker is busy is ignored rather than calling RunWorkerAsync again,
                // which would throw.
                if (!CommonMessageClass.IsReadingData)
                {
                    this.m_StatusDictionary = new Dictionary<string, string>();
                    CommonMessageClass.IsReadingData = true;
                    this.m_PreviewBGWorker.RunWorkerAsync(new object[]{ 
                        p_Path,
                        p_IsRecovered
                    });
                }
            }
            catch (Exception p_Exception)
            {
                CommonMessageClass.ObjLogger.LogError("MainFormPresenter", "ReadCDR() ", p_Exception);
            }
        }

        /// <summary>
        /// Starts a run over the given list with no file-existence check. When p_IsRecovered is
        /// true, DoWork processes the list as a batch and writes the reports afterwards.
        /// </summary>
        internal void ReadCDR(bool p_IsRecovered, List<string> p_Path)
        {
            try
            {
                if (!CommonMessageClass.IsReadingData)
                {
                    this.m_StatusDictionary = new Dictionary<string, string>();
                    CommonMessageClass.IsReadingData = true;
                    this.m_PreviewBGWorker.RunWorkerAsync(new object[]{ 
                        p_Path,
                        p_IsRecovered
                    });
                }
            }
            catch (Exception p_Exception)
            {
                CommonMessageClass.ObjLogger.LogError("MainFormPresenter", "ReadCDR() ", p_Exception);
            }
        }

        public ZipFile.OnCompletion onCompletion { get; set; }

        public ZipFile.OnFileCorrupt onZipCorrupt { get; set; }

        /// <summary>
        /// Adds or removes a tree folder path by its checked state, with Contains checks keeping
        /// the list free of duplicates.
        /// </summary>
        internal void CheckSelectedFolders(string p_NodePath, bool p_IsChecked)
        {
            try
            {
                if (p_IsChecked)
                {
                    if (!this.m_SelctedFolderList.Contains(p_NodePath))
                        this.m_SelctedFolderList.Add(p_NodePath);
                }
                else
                {
                    if (this.m_SelctedFolderList.Contains(p_NodePath))
                        this.m_SelctedFolderList.Remove(p_NodePath);
                }
            }
            catch (Exception p_Exception)
            {
                CommonMessageClass.ObjLogger.LogError("MainFormPresenter", "CheckSelectedFolders ", p_Exception);
            }
        }
    }
}
