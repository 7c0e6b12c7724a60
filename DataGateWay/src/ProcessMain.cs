/*
 * Lists process records from the database in a single-select grid and lets the operator add, edit,
 * delete, enable or stop, lock or unlock and restart them from a context menu. InitProcess reloads
 * both the `list` field and the grid rows, ordered by ProcOrder. Each menu handler reads the
 * process code from the focused row, finds the matching record in `list`, writes the change
 * through BaseDataLib.syscontext and reloads. Because the handlers search `list` rather than the
 * database, `list` must match the rows on screen. Once any change has been written, IsReload is
 * set, and closing the form raises MyEvent so the owner can refresh its own view.
 */
using QuaviRix;
using QuaroZo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace DataGateWay
{
    public partial class ProcessMain : Form
    {
        public ProcessMain()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 重新初始化表格
        /// </summary>
        public event Action MyEvent;

        /// <summary>
        /// Set only by a reload that follows a change (way &gt; 0) and never cleared, so one
        /// successful change is enough to make closing raise MyEvent.
        /// </summary>
        bool IsReload = false;
        /// <summary>
        /// Snapshot of the last query. Grid rows are built from it in the same order, and every
        /// handler searches it by ProcCode.
        /// </summary>
        List<ProcessList> list = new List<ProcessList>();

        private void ProcessMain_Load(object sender, EventArgs e)
        {
            // Passes 0 so the first fill does not mark the form as changed.
            InitProcess(0);
        }
        /// <summary>
        /// 初始化进程页面
        /// </summary>
        /// <param name="way">大于0时关闭窗体需通知刷新</param>
        private void InitProcess(int way)
        {
            try
            {
                listView1.Items.Clear();
                // Repainting is suspended while rows are added. The finally block always calls
                // EndUpdate, even when the query throws, so the control is not left frozen.
                listView1.BeginUpdate();
                list = BaseDataLib.syscontext.Queryable<ProcessList>().OrderBy(x => x.ProcOrder).ToList();
                for (int i = 0; i < list.Count; i++)
                {
                    ListViewItem v = new ListViewItem();
                    // No Text is set, so the first cell stays empty and shows only image 0 under
                    // the blank 35-pixel column. The process code therefore lands in SubItems[1],
                    // which contextMenu_Opening and every handler read.
                    v.ImageIndex = 0;
                    v.SubItems.Add(list[i].ProcCode);
                    v.SubItems.Add(list[i].ProcName);
                    v.SubItems.Add(list[i].ProcDescribe);
                    // The flags are shown as text labels only. contextMenu_Opening reads the flags
                    // from `list`, not from these cells.
                    string strenable = "停止";
                    if (list[i].IsEnable)
                    {
                        strenable = "启用";
                    }
                    v.SubItems.Add(strenable);
                    string strlock = "否";
                    if (list[i].IsLock)
                    {
                        strlock = "是";
                    }
                    v.SubItems.Add(strlock);
                    listView1.Items.Add(v);
                }
                // Reached only when the load succeeded; a query exception jumps to catch, so a
                // failed reload does not set IsReload.
                if (way > 0)
                {
                    IsReload = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                listView1.EndUpdate();
            }
        }
        /// <summary>
        /// 判断右键菜单是否开启
        /// </summary>
        private void contextMenu_Opening(object sender, CancelEventArgs e)
        {
            ListViewItem l = listView1.FocusedItem;
            // With no focused row, or a row whose code cell is empty, only the add item stays
            // visible.
            if (l == null || l.SubItems[1].Text == "")
            {
                TsmEdit.Visible = false;
                TsmDel.Visible = false;
                TsmProcess.Visible = false;
            }
            else
            {
                TsmEdit.Visible = true;
                TsmDel.Visible = true;
                TsmProcess.Visible = true;
                string ProcCode = l.SubItems[1].Text;
                // A code that is no longer in `list` hides the whole process-management submenu
                // but keeps edit and delete.
                ProcessList model = list.Find(x => x.ProcCode == ProcCode);

                if (model == null)
                {
                    TsmProcess.Visible = false;
                }
                else
                {
                    // Only the action opposite to the current state is offered: an enabled process
                    // shows the stop item and a stopped one shows the start item; lock works the
                    // same way. The restart item is never hidden here.
                    if (model.IsEnable)
                    {
                        TsmEnableF.Visible = true;
                        TsmEnableO.Visible = false;
                    }
                    else
                    {
                        TsmEnableF.Visible = false;
                        TsmEnableO.Visible = true;
                    }
                    if (model.IsLock)
                    {
                        TsmLockF.Visible = true;
                        TsmLockO.Visible = false;
                    }
                    else
                    {
                        TsmLockF.Visible = false;
                        TsmLockO.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// 开启进程
        /// </summary>
        private void TsmEnableO_Click(object sender, EventArgs e)
        {
            try
            {
                // The code cell identifies the record, and an empty code shows the selection
                // prompt instead of writing anything.
                string ProcCode = listView1.FocusedItem.SubItems[1].Text;
                if (!(ProcCode.Length > 0))
                {
                    MessageBox.Show("请先选择进程！");
                    return;
                }
                ProcessList pr = list.Find(x => x.ProcCode == ProcCode);
                if (pr != null)
                {
                    // `pr` is the object held in `list`, so the flag is changed on the cached
                    // record before the update is written. InitProcess(1) then replaces `list`
                    // with fresh rows and sets IsReload.
                    pr.IsEnable = true;
                    BaseDataLib.syscontext.Updateable<ProcessList>(pr).ExecuteCommand();
                    InitProcess(1);
                    MessageBox.Show("开启成功！");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 进程关闭
        /// </summary>
        private void TsmEnableF_Click(object sender, EventArgs e)
        {
            try
            {
                string ProcCode = listView1.FocusedItem.SubItems[1].Text;
                if (!(ProcCode.Length > 0))
                {
                    MessageBox.Show("请先选择进程！");
                    return;
                }
                ProcessList pr = list.Find(x => x.ProcCode == ProcCode);
                if (pr != null)
                {
                    // Same steps as the start handler, but clears IsEnable.
                    pr.IsEnable = false;
                    BaseDataLib.syscontext.Updateable<ProcessList>(pr).ExecuteCommand();
                    InitProcess(1);
                    MessageBox.Show("关闭成功！");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 重新启动进程
        /// </summary>
        private void TsmRestart_Click(object sender, EventArgs e)
        {
            try
            {
                string ProcCode = listView1.FocusedItem.SubItems[1].Text;
                if (!(ProcCode.Length > 0))
                {
                    MessageBox.Show("请先选择进程！");
                    return;
                }
                ProcessList pr = list.Find(x => x.ProcCode == ProcCode);
                if (pr != null)
                {
                    // Stops by process name, then starts by name and path and shows the `msg` of
                    // the start result. Nothing is written and no reload happens, so IsReload is
                    // not affected.
                    BaseCommLib.StopProcess(pr.ProcName);
                    MessageBox.Show(BaseCommLib.StartProcess(pr.ProcName, pr.ProcPath).msg);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 锁定进程
        /// </summary>
        private void TsmLockO_Click(object sender, EventArgs e)
        {
            try
            {
                string ProcCode = listView1.FocusedItem.SubItems[1].Text;
                if (!(ProcCode.Length > 0))
                {
                    MessageBox.Show("请先选择进程！");
                    return;
                }
                ProcessList pr = list.Find(x => x.ProcCode == ProcCode);
                if (pr != null)
                {
                    // Same pattern as the enable handlers, applied to IsLock.
                    pr.IsLock = true;
                    BaseDataLib.syscontext.Updateable<ProcessList>(pr).ExecuteCommand();
                    InitProcess(1);
                    MessageBox.Show("锁定成功！");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 解锁进程
        /// </summary>
        private void TsmLockF_Click(object sender, EventArgs e)
        {
            try
            {
                string ProcCode = listView1.FocusedItem.SubItems[1].Text;
                if (!(ProcCode.Length > 0))
                {
                    MessageBox.Show("请先选择进程！");
                    return;
                }
                ProcessList pr = list.Find(x => x.ProcCode == ProcCode);
                if (pr != null)
                {
                    // Clears IsLock, then reloads and marks the form as changed.
                    pr.IsLock = false;
                    BaseDataLib.syscontext.Updateable<ProcessList>(pr).ExecuteCommand();
                    InitProcess(1);
                    MessageBox.Show("解锁成功！");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 增加进程
        /// </summary>
        private void TsmAdd_Click(object sender, EventArgs e)
        {
            // Id 0 asks the dialog for a new record, while edit passes the record's Id.
            // Subscribing InitProcess means the dialog's MyEvent carries an int, which becomes
            // `way` and decides whether this form is marked changed.
            ProcessAdd pr = new ProcessAdd(0);
            pr.MyEvent += InitProcess;
            pr.ShowDialog();
        }
        /// <summary>
        /// 编辑进程
        /// </summary>
        private void TsmEdit_Click(object sender, EventArgs e)
        {
            try
            {
                string ProcCode = listView1.FocusedItem.SubItems[1].Text;
                if (!(ProcCode.Length > 0))
                {
                    MessageBox.Show("请先选择进程！");
                    return;
                }
                ProcessList pr = list.Find(x => x.ProcCode == ProcCode);
                if (pr != null)
                {
                    ProcessAdd p = new ProcessAdd(pr.Id);
                    p.MyEvent += InitProcess;
                    p.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 删除进程
        /// </summary>
        private void TsmDel_Click(object sender, EventArgs e)
        {
            try
            {
                string ProcCode = listView1.FocusedItem.SubItems[1].Text;
                if (!(ProcCode.Length > 0))
                {
                    MessageBox.Show("请先选择进程！");
                    return;
                }
                ProcessList pr = list.Find(x => x.ProcCode == ProcCode);
                if (pr != null)
                {
                    // Deletes the record found in `list`, then reloads so the row disappears.
                    BaseDataLib.syscontext.Deleteable<ProcessList>(pr).ExecuteCommand();
                    InitProcess(1);
                    MessageBox.Show("删除成功！");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void ProcessMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // MyEvent is raised only after a change; a form that was only viewed closes silently.
            if (IsReload)
            {
                MyEvent();
            }
        }


    }
}
