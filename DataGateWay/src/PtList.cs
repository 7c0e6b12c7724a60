/*
 * Shows the writable PLC points (PtReadonly not "Read") for one device, or for every device when
 * DevId is 0, and opens SetPt to add or edit them. InitPoint queries the points and fills one row
 * per point with tag, name, address range, data type, access and group. The SetPt dialogs are
 * wired to InitPoint so the grid reloads after they save. Editing looks the point up again in the
 * database by the tag in the focused row.
 */
using QuaviRix;
using QuaroZo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DataGateWay
{
    public partial class PtList : Form
    {
        /// <summary>
        /// 设备id
        /// </summary>
        int DevId = 0;
        /// <summary>
        /// 加载采集点位列表
        /// </summary>
        public PtList(int _id)
        {
            InitializeComponent();
            // 0 means InitPoint applies no device filter. The same value is passed to SetPt for
            // new points.
            DevId = _id;
        }

        private void PtList_Load(object sender, EventArgs e)
        {
            InitPoint(0);
        }
        /// <summary>
        /// 初始化设备点位
        /// </summary>
        private void InitPoint(int index)
        {
            listView1.Items.Clear();
            // The access filter and ordering run in the query, while the device filter runs in
            // memory afterwards. Ordering by DevId keeps each device's points together when all
            // devices are listed.
            List<PlcPoint> tempplcpoint = BaseDataLib.syscontext.Queryable<PlcPoint>().Where(x => x.PtReadonly != "Read").OrderBy(x => x.DevId).ToList();
            if (DevId != 0)
            {
                tempplcpoint = tempplcpoint.FindAll(x => x.DevId == DevId);
            }
            if (tempplcpoint.Count > 0)
            {
                for (int i = 0; i < tempplcpoint.Count; i++)
                {
                    ListViewItem v = new ListViewItem();
                    v.ImageIndex = 0;
                    // The sequence number is the row's position in the filtered list, starting at
                    // 1, not the point's Id.
                    v.Text = (i + 1).ToString();
                    v.SubItems.Add(tempplcpoint[i].PtTag);
                    v.SubItems.Add(tempplcpoint[i].PtName);
                    // The device type is taken from the cached BaseDataLib.ListPlc, not queried
                    // per row.
                    PlcList pl = BaseDataLib.ListPlc.Find(x => x.Id == tempplcpoint[i].DevId);

                    // If the device is not in BaseDataLib.ListPlc, the three range cells are left
                    // empty, so data type, access and group stay under their own headers.
                    if (pl != null)
                    {
                        // "Can" devices show a bit range; all other types show an address range.
                        // The length is inclusive: start 10 and end 13 give 13 - 10 + 1 = 4.
                        if (pl.PlcType == "Can")
                        {
                            int stb = tempplcpoint[i].BitStart;
                            v.SubItems.Add(stb.ToString());
                            int eb = tempplcpoint[i].BitEnd;
                            v.SubItems.Add(eb.ToString());
                            v.SubItems.Add((eb - stb + 1).ToString());
                        }
                        else
                        {
                            int stb = tempplcpoint[i].AddressStart;
                            v.SubItems.Add(stb.ToString());
                            int eb = tempplcpoint[i].AddressEnd;
                            v.SubItems.Add(eb.ToString());
                            v.SubItems.Add((eb - stb + 1).ToString());
                        }
                    }
                    else
                    {
                        v.SubItems.Add("");
                        v.SubItems.Add("");
                        v.SubItems.Add("");
                    }

                    v.SubItems.Add(tempplcpoint[i].PtDataType);
                    v.SubItems.Add(tempplcpoint[i].PtReadonly);
                    v.SubItems.Add(tempplcpoint[i].PtGroup);
                    listView1.Items.Add(v);
                }
            }
        }
        #region 设备点位

        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            // Double-click reuses the edit handler, so it runs the same selection and access
            // checks.
            TsmEditpt_Click(sender, e);
        }

        private void TsmAddpt_Click(object sender, EventArgs e)
        {
            // New points are opened with Id 0, fixed "Write" access and the "PlcPoint" kind.
            SetPt st = new SetPt(0, DevId, "Write", "PlcPoint");
            st.MyEvent += InitPoint;
            st.ShowDialog();
        }
        /// <summary>
        /// 编辑菜单
        /// </summary>
        private void TsmEditpt_Click(object sender, EventArgs e)
        {
            if (listView1.FocusedItem == null)
            {
                MessageBox.Show("请选择需要操作的行！");
                return;
            }
            // The tag cell (SubItems[1]) is the lookup key, so the first point in the database
            // with that tag is the one edited.
            PlcPoint p = BaseDataLib.syscontext.Queryable<PlcPoint>().Where(x => x.PtTag == listView1.FocusedItem.SubItems[1].Text).First();
            if (p == null)
            {
                MessageBox.Show("当前点位获取错误！");
                return;
            }
            // Only points whose access is exactly "Write" may be edited here, even though the grid
            // lists every point not marked "Read".
            if (p.PtReadonly != "Write")
            {
                MessageBox.Show("当前模块只能编辑只写的点位！");
                return;
            }
            SetPt sp = new SetPt(p.Id, DevId, "Write", "PlcPoint");
            sp.MyEvent += InitPoint;
            sp.ShowDialog();
        }
        #endregion
    }
}
