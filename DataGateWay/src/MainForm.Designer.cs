namespace DataGateWay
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.PlcCode = new System.Windows.Forms.ColumnHeader();
            this.PlcName = new System.Windows.Forms.ColumnHeader();
            this.PlcType = new System.Windows.Forms.ColumnHeader();
            this.PlcTag = new System.Windows.Forms.ColumnHeader();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.TsmAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.TsmAddpSpace = new System.Windows.Forms.ToolStripMenuItem();
            this.TsmAddTcp = new System.Windows.Forms.ToolStripMenuItem();
            this.TsmAddRtu = new System.Windows.Forms.ToolStripMenuItem();
            this.TsmAddCan = new System.Windows.Forms.ToolStripMenuItem();
            this.TsmAddMqtt = new System.Windows.Forms.ToolStripMenuItem();
            this.TsmEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.TsmPoint = new System.Windows.Forms.ToolStripMenuItem();
            this.TsmProcess = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.PlcCode,
            this.PlcName,
            this.PlcType,
            this.PlcTag});
            this.listView1.ContextMenuStrip = this.contextMenu;
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.listView1.FullRowSelect = true;
            this.listView1.GridLines = true;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(708, 461);
            this.listView1.TabIndex = 1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "序号";
            this.columnHeader1.Width = 50;
            // 
            // PlcCode
            // 
            this.PlcCode.Text = "通道编码";
            this.PlcCode.Width = 100;
            // 
            // PlcName
            // 
            this.PlcName.Text = "通道名称";
            this.PlcName.Width = 160;
            // 
            // PlcType
            // 
            this.PlcType.Text = "通道类型";
            this.PlcType.Width = 100;
            // 
            // PlcTag
            // 
            this.PlcTag.Text = "通道标签";
            this.PlcTag.Width = 280;
            // 
            // contextMenu
            // 
            this.contextMenu.ImageScalingSize = new System.Drawing.Size(26, 26);
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TsmAdd,
            this.TsmEdit,
            this.TsmPoint,
            this.TsmProcess});
            this.contextMenu.Name = "contextMenu";
            this.contextMenu.Size = new System.Drawing.Size(159, 132);
            this.contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenu_Opening);
            // 
            // TsmAdd
            // 
            this.TsmAdd.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TsmAddpSpace,
            this.TsmAddTcp,
            this.TsmAddRtu,
            this.TsmAddCan,
            this.TsmAddMqtt});
            this.TsmAdd.Image = global::DataGateWay.Properties.Resources.T1;
            this.TsmAdd.Name = "TsmAdd";
            this.TsmAdd.Size = new System.Drawing.Size(158, 32);
            this.TsmAdd.Text = "添加通道";
            // 
            // TsmAddpSpace
            // 
            this.TsmAddpSpace.Name = "TsmAddpSpace";
            this.TsmAddpSpace.Size = new System.Drawing.Size(180, 22);
            this.TsmAddpSpace.Text = "pSpace6.Net";
            this.TsmAddpSpace.Click += new System.EventHandler(this.TsmAddType_Click);
            // 
            // TsmAddTcp
            // 
            this.TsmAddTcp.Name = "TsmAddTcp";
            this.TsmAddTcp.Size = new System.Drawing.Size(180, 22);
            this.TsmAddTcp.Text = "ModBus-TCP";
            this.TsmAddTcp.Click += new System.EventHandler(this.TsmAddType_Click);
            // 
            // TsmAddRtu
            // 
            this.TsmAddRtu.Name = "TsmAddRtu";
            this.TsmAddRtu.Size = new System.Drawing.Size(180, 22);
            this.TsmAddRtu.Text = "ModBus-RTU";
            this.TsmAddRtu.Click += new System.EventHandler(this.TsmAddType_Click);
            // 
            // TsmAddCan
            // 
            this.TsmAddCan.Name = "TsmAddCan";
            this.TsmAddCan.Size = new System.Drawing.Size(180, 22);
            this.TsmAddCan.Text = "Can";
            this.TsmAddCan.Click += new System.EventHandler(this.TsmAddType_Click);
            // 
            // TsmAddMqtt
            // 
            this.TsmAddMqtt.Name = "TsmAddMqtt";
            this.TsmAddMqtt.Size = new System.Drawing.Size(180, 22);
            this.TsmAddMqtt.Text = "MQTT";
            this.TsmAddMqtt.Click += new System.EventHandler(this.TsmAddType_Click);
            // 
            // TsmEdit
            // 
            this.TsmEdit.Image = global::DataGateWay.Properties.Resources.T4;
            this.TsmEdit.Name = "TsmEdit";
            this.TsmEdit.Size = new System.Drawing.Size(158, 32);
            this.TsmEdit.Text = "编辑通道";
            this.TsmEdit.Click += new System.EventHandler(this.TsmEdit_Click);
            // 
            // TsmPoint
            // 
            this.TsmPoint.Name = "TsmPoint";
            this.TsmPoint.Size = new System.Drawing.Size(158, 32);
            this.TsmPoint.Text = "写入点位";
            this.TsmPoint.Click += new System.EventHandler(this.TsmPoint_Click);
            // 
            // TsmProcess
            // 
            this.TsmProcess.Image = global::DataGateWay.Properties.Resources.T13;
            this.TsmProcess.Name = "TsmProcess";
            this.TsmProcess.Size = new System.Drawing.Size(158, 32);
            this.TsmProcess.Text = "进程管理";
            this.TsmProcess.Click += new System.EventHandler(this.TsmProcess_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(708, 461);
            this.Controls.Add(this.listView1);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "数据网关";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader PlcCode;
        private System.Windows.Forms.ColumnHeader PlcName;
        private System.Windows.Forms.ColumnHeader PlcType;
        private System.Windows.Forms.ColumnHeader PlcTag;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem TsmAdd;
        private System.Windows.Forms.ToolStripMenuItem TsmAddpSpace;
        private System.Windows.Forms.ToolStripMenuItem TsmAddTcp;
        private System.Windows.Forms.ToolStripMenuItem TsmAddRtu;
        private System.Windows.Forms.ToolStripMenuItem TsmAddCan;
        private System.Windows.Forms.ToolStripMenuItem TsmAddMqtt;
        private System.Windows.Forms.ToolStripMenuItem TsmEdit;
        private System.Windows.Forms.ToolStripMenuItem TsmPoint;
        private System.Windows.Forms.ToolStripMenuItem TsmProcess;
    }
}
