/*
 * Edits one device record in a property grid and saves it together with its points. The
 * constructor takes the record Id and, for a new record, its type. For an edit, Load rebuilds a
 * type-specific DTO from the cached record plus its PlcInfo JSON; for a new record it fills a DTO
 * with defaults, then shows it in the grid. Save reads the grid object back, checks required
 * fields, copies matching properties onto the shared thisplc entity, rebuilds PlcInfo and PlcTag,
 * picks MainId, and writes in one transaction before refreshing BaseDataLib.ListPlc and raising
 * MyEvent. Enum-backed fields appear as names in the grid and are stored as numeric strings.
 */
using QuaviRix;
using static QuaviRix.BaseEnum;
using static QuaviRix.CanDataLib;
using QuaroZo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace DataGateWay
{
    public partial class PlcAdd : Form
    {
        /// <summary>
        /// Raised after a successful save, just before the form closes. It is invoked without a
        /// null check, so whoever opens the form must subscribe to it before the user can press
        /// save.
        /// </summary>
        public event Action MyEvent;

        /// <summary>
        /// Device type chosen by the caller. It only drives the defaults and titles of a new
        /// record, because an edit takes its type from the cached entity.
        /// </summary>
        string PlcType = "";
        /// <summary>
        /// Id of the record to edit; any value of zero or below opens the form for a new record.
        /// </summary>
        int ID = 0;

        /// <summary>
        /// Entity shared by Load and Save. For an edit, Load replaces it with the cached record;
        /// for a new record, Load stamps type and state onto this fresh instance. Save then
        /// overwrites its properties from the grid object before writing it.
        /// </summary>
        PlcList thisplc = new PlcList();
        /// <summary>
        /// _PlcType may be left null for an edit, because Load then reads the type from the stored
        /// record.
        /// </summary>
        public PlcAdd(int Id,string _PlcType = null)
        {
            InitializeComponent();
            PlcType = _PlcType;
            ID = Id;
        }

        /// <summary>
        /// Builds the grid object in two phases: first a JSON image of the record, then a type
        /// switch that turns that image into the matching DTO.
        /// </summary>
        private void PlcAdd_Load(object sender, EventArgs e)
        {
            string jsonstr = "";

            if (ID > 0)
            {
                // The record comes from the in-memory BaseDataLib.ListPlc, not from the database,
                // so the grid shows the cached values.
                thisplc = BaseDataLib.ListPlc.Find(x => x.Id == ID);
                jsonstr = JsonConvert.SerializeObject(thisplc);

                if (!string.IsNullOrEmpty(thisplc.PlcInfo))
                {
                    JObject j2 = JObject.Parse(thisplc.PlcInfo);
                    JObject jnew = JObject.Parse(jsonstr);
                    jnew.Merge(j2);
                    jsonstr = jnew.ToString();
                }
            }
            else
            {
                // A new record takes its type from the constructor argument and starts in state 0;
                // both switches below and in btnSave_Click branch on this PlcType.
                thisplc.PlcType = PlcType;
                thisplc.States = 0;
            }

            // Every case pairs one DTO type with one PropertyAttribute helper and follows the same
            // pattern. An edit deserializes the merged JSON and turns stored numbers back into
            // enum names; a new record gets defaults. Any other type leaves the grid with no
            // selected object.
            switch (thisplc.PlcType)
            {
                case ("pSpace6.Net"):
                    PlcpSpaceNetDto pSpaceNetDto = new PlcpSpaceNetDto();
                    PropertyAttribute<PlcpSpaceNetDto> plcpSpaceNetAttribute = new PropertyAttribute<PlcpSpaceNetDto>();
                    if (ID > 0)
                    {
                        // SetReadOnly is called with true for PlcCode and FieldCode when editing,
                        // and with false for a new record.
                        plcpSpaceNetAttribute.SetReadOnly("PlcCode", true);
                        plcpSpaceNetAttribute.SetReadOnly("FieldCode", true);
                        pSpaceNetDto = JsonConvert.DeserializeObject<PlcpSpaceNetDto>(jsonstr);
                        // DataSources is stored as a numeric string; int.Parse plus Enum.GetName
                        // turns it into the member name the grid shows. Save reverses this with
                        // Enum.Format and the "d" format.
                        pSpaceNetDto.DataSources = Enum.GetName(typeof(DataSource), int.Parse(thisplc.DataSources ));
                        propertyGrid1.SelectedObject = pSpaceNetDto;
                        this.Text = thisplc.PlcType + "设备修改";
                    }
                    else
                    {
                        plcpSpaceNetAttribute.SetReadOnly("PlcCode", false);
                        plcpSpaceNetAttribute.SetReadOnly("FieldCode", false);

                        pSpaceNetDto.PlcType = PlcType;
                        // A new pSpace record starts with a local host, a default login, the ABCD
                        // data format and DataSources set to the 实时采集 member.
                        pSpaceNetDto.DataSources = DataSource.实时采集.ToString();
                        pSpaceNetDto.IP = "localhost";
                        pSpaceNetDto.LoginName = "admin";
                        pSpaceNetDto.PassWord = "admin888";
                        pSpaceNetDto.DataFormat = "ABCD";
                        propertyGrid1.SelectedObject = pSpaceNetDto;
                        this.Text = "新增" + PlcType + "设备";

                    }

                    break;
                case ("ModBus-TCP"):
                    PlcModBusTCPDto ModBusTCPDto = new PlcModBusTCPDto();
                    PropertyAttribute<PlcModBusTCPDto> ModBusTCPAttribute = new PropertyAttribute<PlcModBusTCPDto>();
                    if (ID > 0)
                    {
                        ModBusTCPAttribute.SetReadOnly("PlcCode", true);
                        ModBusTCPAttribute.SetReadOnly("FieldCode", true);
                        ModBusTCPDto = JsonConvert.DeserializeObject<PlcModBusTCPDto>(jsonstr);
                        ModBusTCPDto.DataSources = Enum.GetName(typeof(DataSource), int.Parse(thisplc.DataSources));
                        propertyGrid1.SelectedObject = ModBusTCPDto;
                        this.Text = thisplc.PlcType + "设备修改";
                    }
                    else
                    {
                        ModBusTCPAttribute.SetReadOnly("PlcCode", false);
                        ModBusTCPAttribute.SetReadOnly("FieldCode", false);
                        ModBusTCPDto.PlcType = PlcType;
                        ModBusTCPDto.DataSources = DataSource.实时采集.ToString();
                        ModBusTCPDto.IP = "127.0.0.1";
                        ModBusTCPDto.DataFormat = "ABCD";
                        // ModBus-TCP defaults are the loopback IP, port 502 and station 1.
                        ModBusTCPDto.Port = 502;
                        ModBusTCPDto.StationNum = 1;
                        propertyGrid1.SelectedObject = ModBusTCPDto;
                        this.Text = "新增" + PlcType + "设备";
                    }

                    break;

                case ("ModBus-RTU"):
                    PlcModBusRTUDto ModBusRTUDto = new PlcModBusRTUDto();
                    PropertyAttribute<PlcModBusRTUDto> ModBusRTUAttribute = new PropertyAttribute<PlcModBusRTUDto>();
                    if (ID > 0)
                    {
                        ModBusRTUAttribute.SetReadOnly("PlcCode", true);
                        ModBusRTUAttribute.SetReadOnly("FieldCode", true);
                        ModBusRTUDto = JsonConvert.DeserializeObject<PlcModBusRTUDto>(jsonstr);
                        ModBusRTUDto.DataSources = Enum.GetName(typeof(DataSource), int.Parse(thisplc.DataSources));
                        propertyGrid1.SelectedObject = ModBusRTUDto;
                        this.Text = thisplc.PlcType + "设备修改";
                    }
                    else
                    {
                        ModBusRTUAttribute.SetReadOnly("PlcCode", false);
                        ModBusRTUAttribute.SetReadOnly("FieldCode", false);
                        ModBusRTUDto.PlcType = PlcType;
                        ModBusRTUDto.DataSources = DataSource.实时采集.ToString();
                        ModBusRTUDto.DataFormat = "ABCD";
                        // RTU defaults to 9600 baud, 8 data bits and the 无 parity member. PortName
                        // is not set here, and Save refuses the record while it is empty.
                        ModBusRTUDto.BaudRate = 9600;
                        ModBusRTUDto.DataBits = 8;
                        ModBusRTUDto.Parity = DataParity.无.ToString();
                        propertyGrid1.SelectedObject = ModBusRTUDto;
                        this.Text = "新增" + PlcType + "设备";
                    }

                    break;
                case ("Can"):

                    PlcCanDto canDto = new PlcCanDto();
                    PropertyAttribute<PlcCanDto> canAttribute = new PropertyAttribute<PlcCanDto>();
                    if (ID > 0)
                    {
                        canAttribute.SetReadOnly("PlcCode", true);
                        canAttribute.SetReadOnly("FieldCode", true);
                        canDto = JsonConvert.DeserializeObject<PlcCanDto>(jsonstr);
                        canDto.DataSources = Enum.GetName(typeof(DataSource), int.Parse(thisplc.DataSources));
                        // Besides DataSources, the Can record keeps DevType, FilteringWay and
                        // RunMode as numeric strings inside PlcInfo, so each one is converted back
                        // to its enum name the same way.
                        canDto.DevType = Enum.GetName(typeof(DataDevType), int.Parse(canDto.DevType));
                        canDto.FilteringWay = Enum.GetName(typeof(DeviceFilteringWay), int.Parse(canDto.FilteringWay));
                        canDto.RunMode = Enum.GetName(typeof(DeviceRunMode), int.Parse(canDto.RunMode));
                        propertyGrid1.SelectedObject = canDto;
                        this.Text = thisplc.PlcType + "设备修改";
                    }
                    else
                    {
                        canAttribute.SetReadOnly("PlcCode", false);
                        canAttribute.SetReadOnly("FieldCode", false);
                        canDto.PlcType = PlcType;
                        canDto.DataSources = DataSource.实时采集.ToString();
                        canDto.DataFormat = "ABCD";
                        canDto.DevType = DataDevType.VCI_USBCAN2.ToString();
                        // For Can, BaudRate is a text value such as 500Kbps, unlike the integer
                        // baud rate used by ModBus-RTU.
                        canDto.BaudRate = "500Kbps";
                        canDto.DevIndex = 0;
                        canDto.CanIndex = 0;
                        canDto.FilteringWay = DeviceFilteringWay.单滤波.ToString();
                        canDto.RunMode = DeviceRunMode.正常.ToString();
                        propertyGrid1.SelectedObject = canDto;
                        this.Text = "新增" + PlcType + "设备";

                    }

                    break;
                case ("MQTT"):
                    PlcMQTTDto mQTTDto = new PlcMQTTDto();
                    PropertyAttribute<PlcMQTTDto> mQTTAttribute = new PropertyAttribute<PlcMQTTDto>();
                    if (ID > 0)
                    {
                        mQTTAttribute.SetReadOnly("PlcCode", true);
                        mQTTAttribute.SetReadOnly("FieldCode", true);
                        mQTTDto = JsonConvert.DeserializeObject<PlcMQTTDto>(jsonstr);
                        mQTTDto.DataSources = Enum.GetName(typeof(DataSource), int.Parse(thisplc.DataSources));
                        propertyGrid1.SelectedObject = mQTTDto;
                        this.Text = thisplc.PlcType + "设备修改";
                    }
                    else
                    {
                        mQTTAttribute.SetReadOnly("PlcCode", false);
                        mQTTAttribute.SetReadOnly("FieldCode", false);
                        mQTTDto.PlcType = PlcType;
                        mQTTDto.IP = "127.0.0.1";
                        // MQTT defaults to a broker on the loopback address at port 1883.
                        mQTTDto.Port = 1883;
                        mQTTDto.DataFormat = "ABCD";
                        mQTTDto.DataSources = DataSource.实时采集.ToString();
                        propertyGrid1.SelectedObject = mQTTDto;
                        this.Text = "新增" + PlcType + "设备";
                    }

                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// 对象属性赋值
        /// </summary>
        private PlcList DtoToEntity(PlcList entity, object TDto)
        {
            // Copies every public property of TDto onto the entity property with the same name,
            // compared case-sensitively. TDto properties with no match are ignored, and entity
            // properties with no match keep their values.
            PropertyInfo[] props = entity.GetType().GetProperties();
            PropertyInfo[] props1 = TDto.GetType().GetProperties();

            for (int i = 0; i < props1.Length; i++)
            {
                for (int j = 0; j < props.Length; j++)
                {
                    // The first name match wins and break ends the inner search. SetValue receives
                    // the DTO value unchanged, so each matched pair must have assignable types.
                    if (props1[i].Name == props[j].Name)
                    {
                        object value1 = props1[i].GetValue(TDto);
                        props[j].SetValue(entity, value1);
                        break;
                    }
                }
            }

            // Returns the same instance it was given, so the assignments in btnSave_Click keep
            // thisplc pointing at the entity that was just filled.
            return entity;
        }


        /// <summary>
        /// Saves in three stages: validate and convert in memory, write to the database in one
        /// transaction, then update the cache and notify. Every validation return leaves the form
        /// open with the grid as it was.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // The grid object is round-tripped through JSON so that each switch can read it as its
            // concrete DTO type. The checks and conversions below act on these fresh copies, not
            // on the grid object.
            string jsonstr = JsonConvert.SerializeObject(propertyGrid1.SelectedObject);
            // The code before this save, which the copy below overwrites on thisplc.
            string oldPlcCode = thisplc.PlcCode;
            // This first pass checks only PlcCode, so a missing code is reported before any of the
            // type-specific required fields checked in the second pass.
            switch (thisplc.PlcType)
            {
                case ("pSpace6.Net"):
                    var dto1 = JsonConvert.DeserializeObject<PlcpSpaceNetDto>(jsonstr);
                    if (string.IsNullOrEmpty(dto1.PlcCode))
                    {
                        MessageBox.Show("设备编码不能为空！");
                        return;
                    }
                    break;
                case ("ModBus-TCP"):
                    var dto2 = JsonConvert.DeserializeObject<PlcModBusTCPDto>(jsonstr);
                    if (string.IsNullOrEmpty(dto2.PlcCode))
                    {
                        MessageBox.Show("设备编码不能为空！");
                        return;
                    }
                    break;
                case ("ModBus-RTU"):
                    var dto3 = JsonConvert.DeserializeObject<PlcModBusRTUDto>(jsonstr);
                    if (string.IsNullOrEmpty(dto3.PlcCode))
                    {
                        MessageBox.Show("设备编码不能为空！");
                        return;
                    }
                    break;
                case ("Can"):
                    var dto4 = JsonConvert.DeserializeObject<PlcCanDto>(jsonstr);
                    if (string.IsNullOrEmpty(dto4.PlcCode))
                    {
                        MessageBox.Show("设备编码不能为空！");
                        return;
                    }
                    break;
                case ("MQTT"):
                    var dto5 = JsonConvert.DeserializeObject<PlcMQTTDto>(jsonstr);
                    if (string.IsNullOrEmpty(dto5.PlcCode))
                    {
                        MessageBox.Show("设备编码不能为空！");
                        return;
                    }
                    break;
            }
            switch (thisplc.PlcType)
            {
                case ("pSpace6.Net"):

                    var dto = JsonConvert.DeserializeObject<PlcpSpaceNetDto>(jsonstr);
                    // A missing FieldCode is stored as an empty string rather than null.
                    if (string.IsNullOrEmpty(dto.FieldCode))
                    {
                        dto.FieldCode = "";
                    }
                    //必填项
                    if (string.IsNullOrEmpty(dto.PlcName))
                    {
                        MessageBox.Show("设备名称不能为空！");
                        return;
                    }
                    if (string.IsNullOrEmpty(dto.LoginName))
                    {
                        MessageBox.Show("用户名不能为空！");
                        return;
                    }
                    if (string.IsNullOrEmpty(dto.PassWord))
                    {
                        MessageBox.Show("密码不能为空！");
                        return;
                    }
                    // Turns the grid's enum name back into its numeric string. For example, the
                    // name of the member whose value is 1 becomes "1", which is the form Load
                    // parses with int.Parse.
                    dto.DataSources = Enum.Format(typeof(DataSource), Enum.Parse(typeof(DataSource), dto.DataSources), "d");
                    // Shared columns are copied first. PlcInfo and PlcTag are assigned after this,
                    // so they win over any DTO properties with the same names.
                    thisplc = DtoToEntity(thisplc, dto);

                    // Only the connection fields go into PlcInfo; Load merges them back in when
                    // the record is edited again.
                    thisplc.PlcInfo = JsonConvert.SerializeObject(new PlcpSpaceNet()
                    {
                        IP = dto.IP,
                        Port = dto.Port,
                        LoginName = dto.LoginName,
                        PassWord = dto.PassWord
                    });
                    // PlcTag identifies the endpoint, and the MainId lookup below groups records
                    // by it. For pSpace the tag is just the IP.
                    thisplc.PlcTag = dto.IP;
                    break;
                case ("ModBus-TCP"):
                    var dtos = JsonConvert.DeserializeObject<PlcModBusTCPDto>(jsonstr);
                    if (string.IsNullOrEmpty(dtos.FieldCode))
                    {
                        dtos.FieldCode = "";
                    }
                    //必填项
                    if (string.IsNullOrEmpty(dtos.PlcName))
                    {
                        MessageBox.Show("设备名称不能为空！");
                        return;
                    }
                    if (string.IsNullOrEmpty(dtos.IP))
                    {
                        MessageBox.Show("地址不能为空！");
                        return;
                    }
                    if (dtos.Port <= 0)
                    {
                        MessageBox.Show("端口填写错误！");
                        return;
                    }
                    dtos.DataSources = Enum.Format(typeof(DataSource), Enum.Parse(typeof(DataSource), dtos.DataSources), "d");
                    thisplc = DtoToEntity(thisplc, dtos);
                    thisplc.PlcInfo = JsonConvert.SerializeObject(new PlcModBusTCP()
                    {
                        IP = dtos.IP,
                        Port = dtos.Port,
                        StationNum = dtos.StationNum,
                        StartWithZero = dtos.StartWithZero,

                    });
                    thisplc.PlcTag = dtos.IP + ":" + dtos.Port + " ＞ " + dtos.StationNum;
                    break;
                case ("ModBus-RTU"):
                    var dtor = JsonConvert.DeserializeObject<PlcModBusRTUDto>(jsonstr);
                    if (string.IsNullOrEmpty(dtor.FieldCode))
                    {
                        dtor.FieldCode = "";
                    }
                    //必填项
                    if (string.IsNullOrEmpty(dtor.PlcName))
                    {
                        MessageBox.Show("设备名称不能为空！");
                        return;
                    }
                    if (string.IsNullOrEmpty(dtor.PortName))
                    {
                        MessageBox.Show("COM口不能为空！");
                        return;
                    }
                    dtor.DataSources = Enum.Format(typeof(DataSource), Enum.Parse(typeof(DataSource), dtor.DataSources), "d");
                    // Parity is converted the same way as DataSources; int.Parse below then turns
                    // the numeric string into the integer that PlcModBusRTU takes.
                    dtor.Parity = Enum.Format(typeof(DataParity), Enum.Parse(typeof(DataParity), dtor.Parity), "d");
                    thisplc = DtoToEntity(thisplc, dtor);
                    thisplc.PlcInfo = JsonConvert.SerializeObject(new PlcModBusRTU()
                    {
                        PortName = dtor.PortName,
                        BaudRate = dtor.BaudRate,
                        DataBits = dtor.DataBits,
                        StopBits = dtor.StopBits,
                        Parity = int.Parse(dtor.Parity),
                        StationNum = dtor.StationNum,
                        StartWithZero= dtor.StartWithZero,

                    });
                    // For example, port COM1 at 9600 baud gives the tag COM1:9600.
                    thisplc.PlcTag = dtor.PortName + ":" + dtor.BaudRate;
                    break;
                case ("Can"):
                    var dtoc = JsonConvert.DeserializeObject<PlcCanDto>(jsonstr);
                    if (string.IsNullOrEmpty(dtoc.FieldCode))
                    {
                        dtoc.FieldCode = "";
                    }
                    //必填项
                    if (string.IsNullOrEmpty(dtoc.PlcName))
                    {
                        MessageBox.Show("设备名称不能为空！");
                        return;
                    }
                    if (string.IsNullOrEmpty(dtoc.DevType))
                    {
                        MessageBox.Show("设备类型不能为空！");
                        return;
                    }
                    // The enum name is kept before conversion, so the tag shows a readable device
                    // type such as VCI_USBCAN2:500Kbps while PlcInfo stores the number.
                    string devtype = dtoc.DevType;

                    dtoc.DataSources = Enum.Format(typeof(DataSource), Enum.Parse(typeof(DataSource), dtoc.DataSources), "d");
                    // DevType, FilteringWay and RunMode are converted from names to numbers,
                    // mirroring the reverse conversion in Load.
                    dtoc.DevType = Enum.Format(typeof(DataDevType), Enum.Parse(typeof(DataDevType), dtoc.DevType), "d");
                    dtoc.FilteringWay = Enum.Format(typeof(DeviceFilteringWay), Enum.Parse(typeof(DeviceFilteringWay), dtoc.FilteringWay), "d");
                    dtoc.RunMode = Enum.Format(typeof(DeviceRunMode), Enum.Parse(typeof(DeviceRunMode), dtoc.RunMode), "d");



                    thisplc = DtoToEntity(thisplc, dtoc);
                    thisplc.PlcInfo = JsonConvert.SerializeObject(new PlcCan()
                    {
                        DevType = dtoc.DevType,
                        DevIndex = dtoc.DevIndex,
                        CanIndex = dtoc.CanIndex,
                        BaudRate = dtoc.BaudRate,
                        CheckCode = dtoc.CheckCode,
                        MaskCode = dtoc.MaskCode,
                        FilteringWay = dtoc.FilteringWay,
                        RunMode = dtoc.RunMode,
                    });
                    thisplc.PlcTag = devtype + ":" + dtoc.BaudRate;
                    break;
                case ("MQTT"):
                    var dtom = JsonConvert.DeserializeObject<PlcMQTTDto>(jsonstr);
                    if (string.IsNullOrEmpty(dtom.FieldCode))
                    {
                        dtom.FieldCode = "";
                    }
                    //必填项
                    if (string.IsNullOrEmpty(dtom.PlcName))
                    {
                        MessageBox.Show("设备名称不能为空！");
                        return;
                    }
                    if (string.IsNullOrEmpty(dtom.IP))
                    {
                        MessageBox.Show("地址不能为空！");
                        return;
                    }
                    if (dtom.Port <= 0)
                    {
                        MessageBox.Show("端口填写错误！");
                        return;
                    }
                    dtom.DataSources = Enum.Format(typeof(DataSource), Enum.Parse(typeof(DataSource), dtom.DataSources), "d");
                    thisplc = DtoToEntity(thisplc, dtom);
                    thisplc.PlcInfo = JsonConvert.SerializeObject(new PlcMQTT()
                    {
                        IP = dtom.IP,
                        Port = dtom.Port,
                        UserName = dtom.UserName,
                        PassWord = dtom.PassWord,
                        SubTopic = dtom.SubTopic,
                        ControlTopic = dtom.ControlTopic
                    });
                    thisplc.PlcTag = dtom.IP + ":" + dtom.Port;
                    break;
                default:
                    
                    break;
            }



            // The point rename, the device update and the insert commit together at CommitTran,
            // or are rolled back together when one of them throws.
            BaseDataLib.syscontext.Ado.BeginTran();
            try
            {
                // An Id above zero means the row already exists, so its points, optional table
                // name, MainId and row are updated; otherwise a new row is inserted.
                if (thisplc.Id > 0)
                {
                    //全部点位同时修改
                    BaseDataLib.syscontext.Updateable(BaseDataLib.syscontext.Queryable<PlcPoint>().Where(a => a.DevId == thisplc.Id).ToList()).ReSetValue(x =>
                    {
                        x.DevCode = thisplc.PlcCode;
                        x.DevNames = thisplc.PlcName;
                    }).ExecuteCommand();
                    // The rename uses oldPlcCode, captured before DtoToEntity ran. A table named
                    // after the old code is renamed only if it exists, so devices without such a
                    // table still save.
                    if (oldPlcCode != thisplc.PlcCode)
                    {
                        if (BaseDataLib.syscontext.DbMaintenance.IsAnyTable(oldPlcCode, true))
                        {
                            BaseDataLib.syscontext.DbMaintenance.RenameTable(oldPlcCode, thisplc.PlcCode);
                        }
                    }

                    //修改设备
                    var ListPlcc = BaseDataLib.ListPlc.Where(t => t.PlcTag == thisplc.PlcTag && t.Id == t.MainId && t.Id != thisplc.Id).ToList();
                    // Records with the same PlcTag share a main record. The first cached record
                    // with that tag that is its own main (Id equals MainId), other than this one,
                    // becomes MainId. With no such record, this record becomes its own main.
                    if (ListPlcc.Count > 0)
                    {
                        thisplc.MainId = ListPlcc[0].Id;
                    }
                    else
                    {
                        //没有重复数据
                        thisplc.MainId = thisplc.Id;
                    }
                    BaseDataLib.syscontext.Updateable(thisplc).ExecuteCommand();
                }
                else
                {
                    //新增
                    PlcList newplc = BaseDataLib.syscontext.Insertable(thisplc).ExecuteReturnEntity();
                    // On insert, the main-record lookup queries the database instead of the cache.
                    var ListPlcc = BaseDataLib.syscontext.Queryable<PlcList>().Where(t => t.PlcTag == thisplc.PlcTag && t.Id == t.MainId).ToList();
                    if (ListPlcc.Count > 0)
                    {
                        thisplc.MainId = ListPlcc[0].Id;
                    }
                    else
                    {
                        //没有重复数据
                        thisplc.MainId = newplc.Id;
                    }
                    BaseDataLib.syscontext.Updateable(newplc).ExecuteCommand();

                    thisplc = newplc;
                    // A new record gets the next IndexID after the cached count, so the sort below
                    // places it last.
                    thisplc.IndexID = BaseDataLib.ListPlc.Count+1;

                }
                BaseDataLib.syscontext.Ado.CommitTran();
            }
            catch
            {
                // Rolls back and rethrows, so the cache refresh below and MyEvent are skipped and
                // the form stays open.
                BaseDataLib.syscontext.Ado.RollbackTran();
                throw;
            }
            // The cache is changed only after commit. The old entry with this Id is removed, the
            // saved entity is added, and the list is re-sorted by IndexID so an edited record
            // keeps its place.
            BaseDataLib.ListPlc = BaseDataLib.ListPlc.FindAll(x => x.Id != thisplc.Id);
            BaseDataLib.ListPlc.Add(thisplc);
            BaseDataLib.ListPlc = BaseDataLib.ListPlc.OrderBy(x => x.IndexID).ToList();

            MessageBox.Show("保存成功！");
            // Raised after the cache is refreshed, so a handler that reads BaseDataLib.ListPlc
            // sees the saved record.
            MyEvent.Invoke();
            this.Close();
        }

        /// <summary>
        /// Cancel closes without saving. The grid edits only the DTO, and thisplc is changed only
        /// in btnSave_Click.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
