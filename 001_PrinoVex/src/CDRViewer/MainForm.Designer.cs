namespace CDRViewer
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.folderTreeView = new System.Windows.Forms.TreeView();
            this.toolPanel = new System.Windows.Forms.Panel();
            this.scanButton = new System.Windows.Forms.Button();
            this.exportButton = new System.Windows.Forms.Button();
            this.stopButton = new System.Windows.Forms.Button();
            this.headerChkBox = new System.Windows.Forms.CheckBox();
            this.filesGridView = new System.Windows.Forms.DataGridView();
            this.previewPictureBox = new System.Windows.Forms.PictureBox();
            this.statusLabel = new System.Windows.Forms.Label();
            this.scanBGWorker = new System.ComponentModel.BackgroundWorker();
            this.toolPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.filesGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.previewPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // folderTreeView
            // 
            this.folderTreeView.CheckBoxes = true;
            this.folderTreeView.Dock = System.Windows.Forms.DockStyle.Left;
            this.folderTreeView.Name = "folderTreeView";
            this.folderTreeView.Size = new System.Drawing.Size(220, 476);
            this.folderTreeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.folderTreeView_BeforeExpand);
            this.folderTreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.folderTreeView_AfterCheck);
            // 
            // toolPanel
            // 
            this.toolPanel.Controls.Add(this.scanButton);
            this.toolPanel.Controls.Add(this.exportButton);
            this.toolPanel.Controls.Add(this.stopButton);
            this.toolPanel.Controls.Add(this.headerChkBox);
            this.toolPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolPanel.Name = "toolPanel";
            this.toolPanel.Size = new System.Drawing.Size(560, 34);
            // 
            // scanButton
            // 
            this.scanButton.Location = new System.Drawing.Point(6, 5);
            this.scanButton.Name = "scanButton";
            this.scanButton.Size = new System.Drawing.Size(75, 24);
            this.scanButton.Text = "Scan";
            this.scanButton.Click += new System.EventHandler(this.scanButton_Click);
            // 
            // exportButton
            // 
            this.exportButton.Location = new System.Drawing.Point(87, 5);
            this.exportButton.Name = "exportButton";
            this.exportButton.Size = new System.Drawing.Size(75, 24);
            this.exportButton.Text = "Export";
            this.exportButton.Click += new System.EventHandler(this.exportButton_Click);
            // 
            // stopButton
            // 
            this.stopButton.Location = new System.Drawing.Point(168, 5);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new System.Drawing.Size(75, 24);
            this.stopButton.Text = "Stop";
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            // 
            // headerChkBox
            // 
            this.headerChkBox.Location = new System.Drawing.Point(260, 7);
            this.headerChkBox.Name = "headerChkBox";
            this.headerChkBox.Size = new System.Drawing.Size(100, 20);
            this.headerChkBox.Text = "Select all";
            this.headerChkBox.CheckedChanged += new System.EventHandler(this.headerChkBox_CheckedChanged);
            // 
            // filesGridView
            // 
            this.filesGridView.AllowUserToAddRows = false;
            this.filesGridView.AllowUserToDeleteRows = false;
            this.filesGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.filesGridView.Name = "filesGridView";
            this.filesGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.filesGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.filesGridView_CellClick);
            this.filesGridView.CurrentCellDirtyStateChanged += new System.EventHandler(this.filesGridView_CurrentCellDirtyStateChanged);
            // 
            // previewPictureBox
            // 
            this.previewPictureBox.Dock = System.Windows.Forms.DockStyle.Right;
            this.previewPictureBox.Name = "previewPictureBox";
            this.previewPictureBox.Size = new System.Drawing.Size(220, 476);
            this.previewPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // statusLabel
            // 
            this.statusLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(1000, 24);
            // 
            // scanBGWorker
            // 
            this.scanBGWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.scanBGWorker_DoWork);
            this.scanBGWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.scanBGWorker_RunWorkerCompleted);
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(1000, 500);
            this.Controls.Add(this.filesGridView);
            this.Controls.Add(this.toolPanel);
            this.Controls.Add(this.previewPictureBox);
            this.Controls.Add(this.folderTreeView);
            this.Controls.Add(this.statusLabel);
            this.Name = "MainForm";
            this.toolPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.filesGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.previewPictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TreeView folderTreeView;
        private System.Windows.Forms.Panel toolPanel;
        internal System.Windows.Forms.Button scanButton;
        private System.Windows.Forms.Button exportButton;
        private System.Windows.Forms.Button stopButton;
        internal System.Windows.Forms.CheckBox headerChkBox;
        internal System.Windows.Forms.DataGridView filesGridView;
        internal System.Windows.Forms.PictureBox previewPictureBox;
        private System.Windows.Forms.Label statusLabel;
        private System.ComponentModel.BackgroundWorker scanBGWorker;
    }
}
