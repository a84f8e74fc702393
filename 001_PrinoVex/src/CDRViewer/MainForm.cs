/*
 * Lets the user tick folders in a drive tree that loads on demand, scan them on a BackgroundWorker
 * into the presenter's DataTable, tick rows to choose files, preview one by clicking it, and
 * export the chosen files' previews to a folder. The grid is bound to that table. The table's
 * column and row events keep the presenter's selection list in step with the ticks, whether they
 * come from a cell, from "Select all" or from the scan. Presenter events that can touch controls
 * from another thread go through Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CDRViewer.Classes;
using CDRViewer.Presenter;
using SysFramework.Tools;
using TORTEZA.FileSystemUIComponent.Classes;

namespace CDRViewer
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Holds the file table, the ticked-folder list and the selected-file list that the
        /// handlers here read; the form itself only clears them, before a scan.
        /// </summary>
        internal MainFormPresenter m_ObjPresenter;

        public MainForm()
        {
            InitializeComponent();
            this.Text = Settings.GetSettingValue("ProductName") + " " + Settings.GetSettingValue("Version");
            // Sets the shared temp folder path to a CDRViewer folder under the user's temp
            // directory; nothing here creates it.
            CommonMessageClass.TempFolderPath = Path.Combine(Path.GetTempPath(), "CDRViewer");

            this.m_ObjPresenter = new MainFormPresenter(this);
            this.m_ObjPresenter.eveOnUpdateSysGridview += new MainFormPresenter.OnUpdateSysGridView(this.m_ObjPresenter_eveOnUpdateSysGridview);
            this.m_ObjPresenter.eveOnProcess += new MainFormPresenter.OnProcess(this.m_ObjPresenter_eveOnProcess);
            this.m_ObjPresenter.eveOndisplayImage += new MainFormPresenter.OnDisplayImage(this.m_ObjPresenter_eveOndisplayImage);
            this.m_ObjPresenter.eveExportReportDelegate += new MainFormPresenter.ExportReportDelegate(this.m_ObjPresenter_eveExportReportDelegate);
            this.m_ObjPresenter.eveOnDriveFull += new MainFormPresenter.OnDriveFull(this.m_ObjPresenter_eveOnDriveFull);
            // Hooking the table rather than the grid means ticks set in code, by Select all or by
            // the scan, update the selection as well as ticks clicked in a cell.
            this.m_ObjPresenter.m_SrcFilesDT.ColumnChanged += new DataColumnChangeEventHandler(this.m_SrcFilesDT_ColumnChanged);
            this.m_ObjPresenter.m_SrcFilesDT.RowChanged += new DataRowChangeEventHandler(this.m_SrcFilesDT_RowChanged);
            this.filesGridView.DataSource = this.m_ObjPresenter.m_SrcFilesDT;

            foreach (string drive in Directory.GetLogicalDrives())
                this.folderTreeView.Nodes.Add(CreateFolderNode(drive));
        }

        /// <summary>
        /// A node that knows its folder's full path, with an empty child so that it can be
        /// expanded before its sub-folders are loaded.
        /// </summary>
        private static TreeNode CreateFolderNode(string p_FolderPath)
        {
            // Trailing separators are trimmed so a path ending in one still gives its last name,
            // e.g. "/home/docs/" gives "docs"; a root such as "/" trims to empty, and the full
            // path is shown instead.
            string name = Path.GetFileName(p_FolderPath.TrimEnd(Path.DirectorySeparatorChar));
            TreeNode node = new TreeNode(name.Length == 0 ? p_FolderPath : name);
            node.Tag = p_FolderPath;
            // The placeholder child has no Tag, which is how BeforeExpand tells it apart from a
            // loaded folder node.
            node.Nodes.Add(new TreeNode());
            return node;
        }

        private void folderTreeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // Loads only once: a lone real sub-folder has a Tag, and an already loaded node has a
            // different child count.
            if (e.Node.Nodes.Count != 1 || e.Node.Nodes[0].Tag != null)
                return;
            // The placeholder goes first, so if listing fails, e.g. without read access, the node
            // stays empty and later expands do not retry.
            e.Node.Nodes.Clear();
            try
            {
                foreach (string folder in Directory.GetDirectories((string)e.Node.Tag))
                    e.Node.Nodes.Add(CreateFolderNode(folder));
            }
            catch (Exception p_Exception)
            {
                CommonMessageClass.ObjLogger.LogError("MainForm", "folderTreeView_BeforeExpand() ", p_Exception);
            }
        }

        private void folderTreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // The node's Tag gives the folder path handed to the presenter with its new tick
            // state.
            this.m_ObjPresenter.CheckSelectedFolders((string)e.Node.Tag, e.Node.Checked);
        }

        private void scanButton_Click(object sender, EventArgs e)
        {
            // A click during a running scan is ignored, since RunWorkerAsync throws on a busy
            // worker.
            if (this.scanBGWorker.IsBusy)
                return;
            this.m_ObjPresenter.m_SrcFilesDT.Rows.Clear();
            this.m_ObjPresenter.m_SelctedCDRFilesList.Clear();
            // The worker gets a copy of the folder list, so ticking folders mid-scan does not
            // change the list it loops over.
            this.scanBGWorker.RunWorkerAsync(new List<string>(this.m_ObjPresenter.m_SelctedFolderList));
        }

        private void scanBGWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = this.scanBGWorker;
            foreach (string folder in (List<string>)e.Argument)
                this.m_ObjPresenter.GetCDRFiles(folder, ref worker);
        }

        private void scanBGWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Setting DataSource to null and back makes the grid rebind and show every row the
            // worker added.
            this.filesGridView.DataSource = null;
            this.filesGridView.DataSource = this.m_ObjPresenter.m_SrcFilesDT;
        }

        private void m_ObjPresenter_eveOnUpdateSysGridview(int p_Marker)
        {
            this.Invoke((MethodInvoker)delegate
            {
                // Marker 1 binds the grid to the table; any other value unbinds it. Invoke runs
                // this on the window's thread and waits for it.
                this.filesGridView.DataSource = (p_Marker == 1) ? this.m_ObjPresenter.m_SrcFilesDT : null;
            });
        }

        private void headerChkBox_CheckedChanged(object sender, EventArgs e)
        {
            // Ends a pending cell edit first, so its value is written before the loop sets every
            // row.
            this.filesGridView.EndEdit();
            // Each assignment raises ColumnChanged, which moves that row's file in or out of the
            // selection.
            foreach (DataRow row in this.m_ObjPresenter.m_SrcFilesDT.Rows)
                row[0] = this.headerChkBox.Checked;
        }

        private void filesGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // A check box click only marks the cell dirty; committing at once pushes the value
            // into the table, and so into the selection, without leaving the cell.
            if (this.filesGridView.IsCurrentCellDirty)
                this.filesGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// A row's check box, ticked by the user or by "Select all", puts its file in or out of
        /// the selection.
        /// </summary>
        private void m_SrcFilesDT_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            // Column 0 is the tick and column 4 the file path. Detached rows, not yet in the
            // table, are skipped; RowChanged handles them once added.
            if (e.Column.Ordinal == 0 && e.Row.RowState != DataRowState.Detached)
                this.m_ObjPresenter.SelectCDRFiles((bool)e.ProposedValue, (string)e.Row[4]);
        }

        /// <summary>
        /// A row that the scan adds already ticked is selected.
        /// </summary>
        private void m_SrcFilesDT_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            // A row ticked while still detached raised no handled ColumnChanged, so it is selected
            // here.
            if (e.Action == DataRowAction.Add && (bool)e.Row[0])
                this.m_ObjPresenter.SelectCDRFiles(true, (string)e.Row[4]);
        }

        private void filesGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex -1 is the header, and column 0 is the tick, so clicking either previews
            // nothing.
            if (e.RowIndex >= 0 && e.ColumnIndex > 0)
                this.m_ObjPresenter.ReadCDR((string)this.filesGridView.Rows[e.RowIndex].Cells[4].Value, false);
        }

        /// <summary>
        /// The presenter deletes the image file right after this returns, so it is read wholly
        /// into memory.
        /// </summary>
        private void m_ObjPresenter_eveOndisplayImage(string tmpImagepath)
        {
            try
            {
                // Reading the bytes first leaves no handle on the file, and the new Bitmap copy
                // stays valid after the stream is disposed.
                using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(tmpImagepath)))
                using (Image image = Image.FromStream(stream))
                {
                    this.previewPictureBox.Image = new Bitmap(image);
                }
            }
            catch (Exception)
            {
                // An unreadable image clears the preview instead of leaving the previous file's.
                this.previewPictureBox.Image = null;
            }
        }

        private void exportButton_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                CommonMessageClass.DestinationPath = dialog.SelectedPath;
            }
            // Reset so that a Stop from an earlier export does not cancel this one.
            CommonMessageClass.StopExport = false;
            this.m_ObjPresenter_eveOnProcess(true);
            // The selection is copied, so ticking rows during the export does not change the
            // batch.
            this.m_ObjPresenter.ReadCDR(true, new List<string>(this.m_ObjPresenter.m_SelctedCDRFilesList));
        }

        private void stopButton_Click(object sender, EventArgs e)
        {
            CommonMessageClass.StopExport = true;
        }

        private void m_ObjPresenter_eveExportReportDelegate(string p_FilePath, string Status)
        {
            this.statusLabel.Text = p_FilePath + " : " + Status;
        }

        private void m_ObjPresenter_eveOnProcess(object flag)
        {
            // The flag arrives boxed; true disables Scan and Export and shows the wait cursor,
            // false restores both.
            bool isBusy = (bool)flag;
            this.scanButton.Enabled = !isBusy;
            this.exportButton.Enabled = !isBusy;
            this.Cursor = isBusy ? Cursors.WaitCursor : Cursors.Default;
        }

        /// <summary>
        /// Raised on the export's worker thread; the alert is shown on the window's thread.
        /// </summary>
        private void m_ObjPresenter_eveOnDriveFull()
        {
            this.Invoke((MethodInvoker)delegate
            {
                SysUtil.ShowAlert(CommonMessageClass.CompanyName, CommonMessageClass.ProductName, "The destination disk is full.", Choice.OK, IconType.Error);
            });
        }
    }
}
