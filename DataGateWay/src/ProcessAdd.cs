/*
 * Edits one ProcessList record in a PropertyGrid and saves it with SqlSugar, inserting when the Id
 * is 0 and updating otherwise. The grid edits thisprocess in place, so saving only validates and
 * writes it, then raises MyEvent(1) so the caller can refresh.
 */
using QuaviRix;
using QuaroZo;
using System;
using System.Windows.Forms;

namespace DataGateWay
{
    public partial class ProcessAdd : Form
    {
        /// <summary>
        /// 保存成功后通知进程列表刷新，参数1表示数据已修改
        /// </summary>
        public event Action<int> MyEvent;

        int ID = 0;

        /// <summary>
        /// Path and description start as empty strings, so a new record begins with empty text for
        /// them rather than null.
        /// </summary>
        ProcessList thisprocess = new ProcessList() { ProcPath = "", ProcDescribe = "" };
        /// <summary>
        /// Id为0时新增进程，否则修改该进程
        /// </summary>
        public ProcessAdd(int Id)
        {
            InitializeComponent();
            ID = Id;
        }

        private void ProcessAdd_Load(object sender, EventArgs e)
        {
            if (ID > 0)
            {
                // In edit mode the grid is bound to the record read from the database instead of
                // the blank default.
                thisprocess = BaseDataLib.syscontext.Queryable<ProcessList>().Where(x => x.Id == ID).First();
                this.Text = "进程修改";
            }
            else
            {
                this.Text = "新增进程";
            }
            propertyGrid1.SelectedObject = thisprocess;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Code and name are both required; if either is empty the save stops before any
            // database write.
            if (string.IsNullOrEmpty(thisprocess.ProcCode))
            {
                MessageBox.Show("进程编号不能为空！");
                return;
            }
            if (string.IsNullOrEmpty(thisprocess.ProcName))
            {
                MessageBox.Show("进程名称不能为空！");
                return;
            }
            // 主键不随表格修改
            thisprocess.Id = ID;
            if (ID > 0)
            {
                BaseDataLib.syscontext.Updateable(thisprocess).ExecuteCommand();
            }
            else
            {
                BaseDataLib.syscontext.Insertable(thisprocess).ExecuteCommand();
            }
            MessageBox.Show("保存成功！");
            // Raised only after a successful write; cancelling through button2 closes the form
            // without it.
            MyEvent?.Invoke(1);
            this.Close();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
