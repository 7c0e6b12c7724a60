/*
 * Edits one PlcPoint through a PlcPointDto shown in a PropertyGrid, copying values between the two
 * with JSON round-trips. On load an existing point is serialized into the dto. On save the dto is
 * validated and given the channel code and name from BaseDataLib.ListPlc and the stored read/write
 * value. It is then merged back into the entity, which is inserted or updated.
 */
using QuaviRix;
using QuaroZo;
using Newtonsoft.Json;
using System;
using System.Windows.Forms;

namespace DataGateWay
{
    public partial class SetPt : Form
    {
        /// <summary>
        /// 保存成功后通知点位列表刷新，参数为点位Id
        /// </summary>
        public event Action<int> MyEvent;

        int ID = 0;
        int DevId = 0;
        /// <summary>
        /// Written into the dto on every save, so it replaces whatever the grid holds for this
        /// property with the value passed to the constructor.
        /// </summary>
        string PtReadonly = "";

        PlcPointDto thisdto = new PlcPointDto();

        /// <summary>
        /// 新点位未填的文本字段存为空串
        /// </summary>
        PlcPoint point = new PlcPoint()
        {
            PtGroup = "", PtGroupTwo = "", PtDataType = "", Remarks = "", FormulaJX = "", RemarksJX = "", FormulaFK = "", RemarksFK = "", CreateCondition = "",
            SimulateMinVal = "", SimulateMaxVal = "", FixedVal = "", SimulateFormula = "", SimulateRegister = "", PtTagAlias = "", ExternalKey = "", ExternalVal = ""
        };
        /// <summary>
        /// Id为0时新增点位，否则修改该点位；devId为默认的所属通道，ptReadonly为保存的读写属性
        /// </summary>
        public SetPt(int Id, int devId, string ptReadonly, string entity)
        {
            InitializeComponent();
            ID = Id;
            DevId = devId;
            PtReadonly = ptReadonly;
        }

        private void SetPt_Load(object sender, EventArgs e)
        {
            if (ID > 0)
            {
                point = BaseDataLib.syscontext.Queryable<PlcPoint>().Where(x => x.Id == ID).First();
                // Serializing the entity and reading it back as the dto copies every property
                // whose JSON name matches.
                thisdto = JsonConvert.DeserializeObject<PlcPointDto>(JsonConvert.SerializeObject(point));
                this.Text = "点位修改";
            }
            else
            {
                thisdto.DevId = DevId;
                this.Text = "新增点位";
            }
            propertyGrid1.SelectedObject = thisdto;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(thisdto.PtTag))
            {
                MessageBox.Show("点位标签不能为空！");
                return;
            }
            if (string.IsNullOrEmpty(thisdto.PtName))
            {
                MessageBox.Show("点位名称不能为空！");
                return;
            }
            // The channel is looked up in the in-memory BaseDataLib.ListPlc, not in the database;
            // an unknown DevId stops the save.
            PlcList plc = BaseDataLib.ListPlc.Find(x => x.Id == thisdto.DevId);
            if (plc == null)
            {
                MessageBox.Show("找不到所属通道！");
                return;
            }
            thisdto.Id = ID;
            thisdto.DevCode = plc.PlcCode;
            thisdto.DevNames = plc.PlcName;
            thisdto.PtReadonly = PtReadonly;
            // Null dto properties are skipped, so they keep the entity's current value: the loaded
            // one when editing, or the empty-string default for a new point.
            JsonConvert.PopulateObject(JsonConvert.SerializeObject(thisdto, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), point);
            if (ID > 0)
            {
                BaseDataLib.syscontext.Updateable(point).ExecuteCommand();
            }
            else
            {
                BaseDataLib.syscontext.Insertable(point).ExecuteCommand();
            }
            MessageBox.Show("保存成功！");
            MyEvent?.Invoke(point.Id);
            this.Close();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
