/*
 * Lists the gateway's collection channels from BaseDataLib.ListPlc and opens modal dialogs from a
 * context menu to add or edit channels, write points and manage processes. Each row keeps its
 * channel Id in Tag, and the edit and point handlers cast it back to int. The add, edit and
 * process dialogs call InitPlc through MyEvent, so the list is rebuilt after they save.
 */
using QuaviRix;
using QuaroZo;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DataGateWay
{
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            InitPlc();
        }
        /// <summary>
        /// 加载采集通道列表，行的Tag为通道Id
        /// </summary>
        private void InitPlc()
        {
            // Clearing first lets every dialog call this again without duplicating rows.
            listView1.Items.Clear();
            for (int i = 0; i < BaseDataLib.ListPlc.Count; i++)
            {
                PlcList plc = BaseDataLib.ListPlc[i];
                ListViewItem v = new ListViewItem();
                // The first column is a 1-based running number, not the Id; for example, the third
                // channel shows "3".
                v.Text = (i + 1).ToString();
                v.SubItems.Add(plc.PlcCode);
                v.SubItems.Add(plc.PlcName);
                v.SubItems.Add(plc.PlcType);
                v.SubItems.Add(plc.PlcTag);
                // Stored as a boxed int because TsmEdit_Click and TsmPoint_Click unbox it with
                // (int), so it must stay an int.
                v.Tag = plc.Id;
                listView1.Items.Add(v);
            }
        }
        /// <summary>
        /// 没有选中行时只能添加通道、查看全部写入点位和管理进程
        /// </summary>
        private void contextMenu_Opening(object sender, CancelEventArgs e)
        {
            TsmEdit.Visible = listView1.FocusedItem != null;
        }
        /// <summary>
        /// 添加通道：菜单项的文字即通道类型
        /// </summary>
        private void TsmAddType_Click(object sender, EventArgs e)
        {
            // One handler serves all five type items. The item's text, such as "ModBus-TCP", is
            // passed as the channel type, and Id 0 makes PlcAdd create a new channel.
            PlcAdd p = new PlcAdd(0, ((ToolStripMenuItem)sender).Text);
            p.MyEvent += InitPlc;
            p.ShowDialog();
        }

        private void TsmEdit_Click(object sender, EventArgs e)
        {
            if (listView1.FocusedItem == null)
            {
                MessageBox.Show("请选择需要操作的行！");
                return;
            }
            PlcAdd p = new PlcAdd((int)listView1.FocusedItem.Tag);
            p.MyEvent += InitPlc;
            p.ShowDialog();
        }
        /// <summary>
        /// 写入点位：选中通道的，没有选中行时为全部通道的
        /// </summary>
        private void TsmPoint_Click(object sender, EventArgs e)
        {
            PtList p = new PtList(listView1.FocusedItem == null ? 0 : (int)listView1.FocusedItem.Tag);
            p.ShowDialog();
        }

        private void TsmProcess_Click(object sender, EventArgs e)
        {
            ProcessMain p = new ProcessMain();
            p.MyEvent += InitPlc;
            p.ShowDialog();
        }
    }
}
