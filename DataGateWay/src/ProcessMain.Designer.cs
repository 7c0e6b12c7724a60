namespace DataGateWay
{
    partial class ProcessMain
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProcessMain));
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.ProcCode = new System.Windows.Forms.ColumnHeader();
            this.ProcName = new System.Windows.Forms.ColumnHeader();
            this.ProcDescribe = new System.Windows.Forms.ColumnHeader();
            this.IsEnable = new System.Windows.Forms.ColumnHeader();
            this.IsLock = new System.Windows.Forms.ColumnHeader();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.TsmAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.TsmEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.TsmDel = new System.Windows.Forms.ToolStripMenuItem();
            this.TsmProcess = new System.Windows.Forms.ToolStripMenuItem();
            this.TsmEnableO = new System.Windows.Forms.ToolStripMenuItem();
            this.TsmEnableF = new System.Windows.Forms.ToolStripMenuItem();
            this.TsmLockO = new System.Windows.Forms.ToolStripMenuItem();
            this.TsmLockF = new System.Windows.Forms.ToolStripMenuItem();
            this.TsmRestart = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.button1 = new System.Windows.Forms.Button();
            this.contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader4,
            this.ProcCode,
            this.ProcName,
            this.ProcDescribe,
            this.IsEnable,
            this.IsLock});
            this.listView1.ContextMenuStrip = this.contextMenu;
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.listView1.FullRowSelect = true;
            this.listView1.GridLines = true;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(615, 429);
            this.listView1.SmallImageList = this.imageList1;
            this.listView1.TabIndex = 1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "";
            this.columnHeader4.Width = 35;
            // 
            // ProcCode
            // 
            this.ProcCode.Text = "进程编号";
            this.ProcCode.Width = 90;
            // 
            // ProcName
            // 
            this.ProcName.Text = "进程名称";
            this.ProcName.Width = 100;
            // 
            // ProcDescribe
            // 
            this.ProcDescribe.Text = "程序描述";
            this.ProcDescribe.Width = 220;
            // 
            // IsEnable
            // 
            this.IsEnable.Text = "是否启用";
            this.IsEnable.Width = 80;
            // 
            // IsLock
            // 
            this.IsLock.Text = "是否锁定";
            this.IsLock.Width = 80;
            // 
            // contextMenu
            // 
            this.contextMenu.ImageScalingSize = new System.Drawing.Size(26, 26);
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TsmAdd,
            this.TsmEdit,
            this.TsmDel,
            this.TsmProcess});
            this.contextMenu.Name = "contextMenuStripTree";
            this.contextMenu.Size = new System.Drawing.Size(191, 154);
            this.contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenu_Opening);
            // 
            // TsmAdd
            // 
            this.TsmAdd.Image = global::DataGateWay.Properties.Resources.T1;
            this.TsmAdd.Name = "TsmAdd";
            this.TsmAdd.Size = new System.Drawing.Size(190, 32);
            this.TsmAdd.Text = "添加进程";
            this.TsmAdd.Click += new System.EventHandler(this.TsmAdd_Click);
            // 
            // TsmEdit
            // 
            this.TsmEdit.Image = global::DataGateWay.Properties.Resources.T4;
            this.TsmEdit.Name = "TsmEdit";
            this.TsmEdit.Size = new System.Drawing.Size(190, 32);
            this.TsmEdit.Text = "编辑进程";
            this.TsmEdit.Click += new System.EventHandler(this.TsmEdit_Click);
            // 
            // TsmDel
            // 
            this.TsmDel.Image = global::DataGateWay.Properties.Resources.T3;
            this.TsmDel.Name = "TsmDel";
            this.TsmDel.Size = new System.Drawing.Size(190, 32);
            this.TsmDel.Text = "删除进程";
            this.TsmDel.Click += new System.EventHandler(this.TsmDel_Click);
            // 
            // TsmProcess
            // 
            this.TsmProcess.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TsmEnableO,
            this.TsmEnableF,
            this.TsmLockO,
            this.TsmLockF,
            this.TsmRestart});
            this.TsmProcess.Image = global::DataGateWay.Properties.Resources.T13;
            this.TsmProcess.Name = "TsmProcess";
            this.TsmProcess.Size = new System.Drawing.Size(190, 32);
            this.TsmProcess.Text = "进程管理";
            // 
            // TsmEnableO
            // 
            this.TsmEnableO.Name = "TsmEnableO";
            this.TsmEnableO.Size = new System.Drawing.Size(180, 22);
            this.TsmEnableO.Text = "开启进程";
            this.TsmEnableO.Click += new System.EventHandler(this.TsmEnableO_Click);
            // 
            // TsmEnableF
            // 
            this.TsmEnableF.Name = "TsmEnableF";
            this.TsmEnableF.Size = new System.Drawing.Size(180, 22);
            this.TsmEnableF.Text = "关闭进程";
            this.TsmEnableF.Click += new System.EventHandler(this.TsmEnableF_Click);
            // 
            // TsmLockO
            // 
            this.TsmLockO.Name = "TsmLockO";
            this.TsmLockO.Size = new System.Drawing.Size(180, 22);
            this.TsmLockO.Text = "锁定进程";
            this.TsmLockO.Click += new System.EventHandler(this.TsmLockO_Click);
            // 
            // TsmLockF
            // 
            this.TsmLockF.Name = "TsmLockF";
            this.TsmLockF.Size = new System.Drawing.Size(180, 22);
            this.TsmLockF.Text = "解锁进程";
            this.TsmLockF.Click += new System.EventHandler(this.TsmLockF_Click);
            // 
            // TsmRestart
            // 
            this.TsmRestart.Name = "TsmRestart";
            this.TsmRestart.Size = new System.Drawing.Size(180, 22);
            this.TsmRestart.Text = "重启进程";
            this.TsmRestart.Click += new System.EventHandler(this.TsmRestart_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "P1.png");
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(401, 295);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // ProcessMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(615, 429);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.button1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ProcessMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "进程管理";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ProcessMain_FormClosed);
            this.Load += new System.EventHandler(this.ProcessMain_Load);
            this.contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader ProcName;
        private System.Windows.Forms.ColumnHeader ProcDescribe;
        private System.Windows.Forms.ColumnHeader IsEnable;
        private System.Windows.Forms.ColumnHeader IsLock;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem TsmAdd;
        private System.Windows.Forms.ToolStripMenuItem TsmEdit;
        private System.Windows.Forms.ToolStripMenuItem TsmDel;
        private System.Windows.Forms.ToolStripMenuItem TsmProcess;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ToolStripMenuItem TsmEnableO;
        private System.Windows.Forms.ToolStripMenuItem TsmLockO;
        private System.Windows.Forms.ToolStripMenuItem TsmEnableF;
        private System.Windows.Forms.ToolStripMenuItem TsmLockF;
        private System.Windows.Forms.ToolStripMenuItem TsmRestart;
        private System.Windows.Forms.ColumnHeader ProcCode;
    }
}
