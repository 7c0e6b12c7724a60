/*
 * Defines the editable configuration objects for three kinds of acquisition channel: CAN, Modbus
 * RTU over a serial port, and Modbus TCP. Each object is shaped for display in a property grid.
 * All three classes share the same basic-information group (type, code, field code, name) and the
 * same data group, and differ in their connection group. The component-model attributes decide
 * which properties the grid shows, under which label and group, and which are read-only. Each
 * nested converter class supplies the fixed dropdown choices for one property.
 */
using System.ComponentModel;


namespace QuaroZo
{
    /// <summary>
    /// 设备通道配置（CAN通讯）
    /// </summary>
    public class PlcCanDto
    {
        /// <summary>
        /// Hidden from the grid, so this key cannot be edited there and is only set from code.
        /// </summary>
        [Browsable(false)]
        public int Id { get; set; }
        /// <summary>
        /// Shown but read-only in the grid, so the channel type has to be filled in by whatever
        /// code builds the object. The numeric prefixes on the category names keep the groups in
        /// basic, connection, data order when the grid sorts categories by name.
        /// </summary>
        [Browsable(true), Category("1、基本信息"), DisplayName("通道类型"), ReadOnly(true), DefaultValue(true), Description("")]
        public string PlcType { get; set; }
        /// <summary>
        /// Backed by a field initialised to an empty string, so a newly built object returns ""
        /// here rather than null.
        /// </summary>
        [Browsable(true), Category("1、基本信息"), DisplayName("通道编码"), ReadOnly(false), DefaultValue(false), Description("对应设备采集信息存储的表名称，不允许修改")]
        public string PlcCode { get { return plccode; } set { plccode = value; } }
        private string plccode = "";
        /// <summary>
        /// Per its description, every column of the channel's table starts with this prefix, so the
        /// value ties the object to existing table columns.
        /// </summary>
        [Browsable(true), Category("1、基本信息"), DisplayName("字段编码"), ReadOnly(false), DefaultValue(false), Description("对应设备采集信息存储的表中的字段名，例如如果字段编码是D01F,这个表的字段名全部是D01F开头,不允许修改")]
        public string FieldCode { get; set; }
        [Browsable(true), Category("1、基本信息"), DisplayName("通道名称"), ReadOnly(false), DefaultValue(false), Description("")]
        public string PlcName { get; set; }

        /// <summary>
        /// The stored string is one of the names listed by DevTypeItem; because that list is
        /// exclusive, the grid offers no free text for this property.
        /// </summary>
        [Browsable(true), Category("2、连接信息"), DisplayName("设备类型"), ReadOnly(false), DefaultValue(false), Description("")]
        [TypeConverter(typeof(DevTypeItem))]
        public string DevType { get; set; }
        /// <summary>
        /// DevIndexItem limits the grid choice to the integers 0 to 4, and its Int32Converter base
        /// converts between the grid's text and the int.
        /// </summary>
        [Browsable(true), Category("2、连接信息"), DisplayName("索引号"), ReadOnly(false), DefaultValue(false), Description("")]
        [TypeConverter(typeof(DevIndexItem))]
        public int DevIndex { get; set; }
        /// <summary>
        /// Reuses DevIndexItem, so the CAN route index offers the same 0 to 4 range as the device
        /// index.
        /// </summary>
        [Browsable(true), Category("2、连接信息"), DisplayName("第几路Can"), ReadOnly(false), DefaultValue(false), Description("")]
        [TypeConverter(typeof(DevIndexItem))]
        public int CanIndex { get; set; }
        /// <summary>
        /// Stored as display text with its unit, for example "250Kbps" or "33.33Kbps", rather than
        /// as a number.
        /// </summary>
        [Browsable(true), Category("2、连接信息"), DisplayName("波特率(Kbps)"), ReadOnly(false), DefaultValue(false), Description("")]
        [TypeConverter(typeof(BaudRateItem))]
        public string BaudRate { get; set; }
        /// <summary>
        /// New objects start with "00000000" here and "FFFFFFFF" for the mask; both are free text
        /// in the grid, with no converter checking their form.
        /// </summary>
        [Browsable(true), Category("2、连接信息"), DisplayName("验收码"), ReadOnly(false), DefaultValue(false), Description("")]
        public string CheckCode { get { return checkcode; } set { checkcode = value; } }
        private string checkcode = "00000000";
        [Browsable(true), Category("2、连接信息"), DisplayName("屏蔽码"), ReadOnly(false), DefaultValue(false), Description("")]
        public string MaskCode { get { return maskcode; } set { maskcode = value; } }
        private string maskcode = "FFFFFFFF";
        /// <summary>
        /// Choices come from FilteringWayItem: double filtering or single filtering.
        /// </summary>
        [Browsable(true), Category("2、连接信息"), DisplayName("滤波方式"), ReadOnly(false), DefaultValue(false), Description("")]
        [TypeConverter(typeof(FilteringWayItem))]
        public string FilteringWay { get; set; }
        /// <summary>
        /// Choices come from RunModeItem: normal or listen-only.
        /// </summary>
        [Browsable(true), Category("2、连接信息"), DisplayName("工作模式"), ReadOnly(false), DefaultValue(false), Description("")]
        [TypeConverter(typeof(RunModeItem))]
        public string RunMode { get; set; }
        /// <summary>
        /// Not browsable, so PlcInfo and PlcTag never appear in the grid even though they carry
        /// category and label attributes; they remain ordinary settable properties for code.
        /// </summary>
        [Browsable(false), Category("2、连接信息"), DisplayName("PLC信息"), ReadOnly(false), DefaultValue(false), Description("")]
        public string PlcInfo { get; set; }
        [Browsable(false), Category("2、连接信息"), DisplayName("PLC标签"), ReadOnly(false), DefaultValue(false), Description("")]
        public string PlcTag { get; set; }

        /// <summary>
        /// The typeof reference resolves to this class's own nested PlcDataFormatItem, which offers
        /// four orderings of the letters ABCD.
        /// </summary>
        [Browsable(true), Category("3、数据信息"), DisplayName("数据格式"), ReadOnly(false), DefaultValue(false), Description("")]
        [TypeConverter(typeof(PlcDataFormatItem))]
        public string DataFormat { get; set; }
        /// <summary>
        /// A plain bool, which the grid shows as a True/False choice; per its description, true
        /// means numbering starts at 0 and false means it starts at 1.
        /// </summary>
        [Browsable(true), Category("3、数据信息"), DisplayName("是否从0开始"), ReadOnly(false), DefaultValue(false), Description("true表示从0开始；false表示从1开始")]
        public bool StartWithZero { get; set; }
        /// <summary>
        /// The stored value is whichever label the user picks from DataSourcesItem, either the
        /// real-time entry or the simulated entry.
        /// </summary>
        [Browsable(true), Category("3、数据信息"), DisplayName("数据来源"), ReadOnly(false), DefaultValue(false), Description("1表示模拟数据；0或空表示实时采集")]
        [TypeConverter(typeof(DataSourcesItem))]
        public string DataSources { get; set; }

        /// <summary>
        /// Explicit public parameterless constructor; initial values come only from the field
        /// initialisers above, and the other strings start as null.
        /// </summary>
        public PlcCanDto() { }
        /// <summary>
        /// Every converter in this file follows one pattern. Returning true from
        /// GetStandardValuesSupported makes the grid show a dropdown, GetStandardValues supplies
        /// its entries, and returning true from GetStandardValuesExclusive limits the property to
        /// those entries.
        /// </summary>
        public class PlcDataFormatItem : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // A new collection is built on every call, so an edit to this array shows up the
                // next time the dropdown opens.
                return new StandardValuesCollection(new string[] { "ABCD", "BADC", "CDAB", "DCBA" });
            }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }
        }
        /// <summary>
        /// Two entries: real-time collection first, simulated generation second.
        /// </summary>
        public class DataSourcesItem : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new StandardValuesCollection(new string[] { "实时采集", "模拟生成" });
            }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }
        }
        #region 下拉
        /// <summary>
        /// Lists the device type names a CAN channel can be set to; the chosen name is stored
        /// exactly as written here.
        /// </summary>
        public class DevTypeItem : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // Nineteen entries; a new device type becomes selectable once its name is appended
                // to this array.
                return new StandardValuesCollection(new string[] { "VCI_PCI5121", "VCI_PCI9810", "VCI_USBCAN1", "VCI_USBCAN2", "VCI_PCI9820","VCI_PCI5110",
                "VCI_CANLITE","VCI_ISA9620","VCI_ISA5420","VCI_PC104CAN","VCI_DNP9810","VCI_PCI9840","VCI_PC104CAN2","VCI_PCI9820I","VCI_PEC_9920","VCI_PCIE_9221","VCI_CANDTU",
                    "VCI_USBCAN_E_U","VCI_USBCAN_2E_U"});
            }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }
        }
        /// <summary>
        /// Derives from Int32Converter rather than StringConverter because the properties using it
        /// are ints; the standard values are ints, so a picked entry goes back to the property as
        /// an int.
        /// </summary>
        public class DevIndexItem : Int32Converter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // Five choices, 0 through 4; code can still assign other values, but the grid only
                // lets these be picked.
                return new StandardValuesCollection(new int[] { 0, 1, 2, 3, 4 });
            }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }
        }
        /// <summary>
        /// Seventeen rate strings, each carrying a Kbps suffix.
        /// </summary>
        public class BaudRateItem : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // The three fractional rates come after 1000Kbps, so the list is not in ascending
                // order.
                return new StandardValuesCollection(new string[] { "10Kbps", "20Kbps", "40Kbps", "50Kbps","80Kbps",
            "100Kbps","125Kbps","200Kbps","250Kbps","400Kbps","500Kbps","666Kbps","800Kbps","1000Kbps","33.33Kbps","66.66Kbps","83.33Kbps"});
            }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }
        }
        /// <summary>
        /// Two entries: double filtering, then single filtering.
        /// </summary>
        public class FilteringWayItem : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new StandardValuesCollection(new string[] { "双滤波", "单滤波" });
            }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }
        }
        /// <summary>
        /// Two entries: normal and listen-only.
        /// </summary>
        public class RunModeItem : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new StandardValuesCollection(new string[] { "正常", "只听" });
            }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }
        }
        #endregion
    }
    /// <summary>
    /// 设备通道配置（ModBus通讯RTU）
    /// </summary>
    public class PlcModBusRTUDto
    {
        /// <summary>
        /// Same hidden key as in the CAN class; the basic and data groups below repeat the CAN
        /// class property for property.
        /// </summary>
        [Browsable(false)]
        public int Id { get; set; }
        [Browsable(true), Category("1、基本信息"), DisplayName("通道类型"), ReadOnly(true), DefaultValue(true), Description("")]
        public string PlcType { get; set; }
        [Browsable(true), Category("1、基本信息"), DisplayName("通道编码"), ReadOnly(false), DefaultValue(false), Description("对应设备采集信息存储的表名称，不允许修改")]
        public string PlcCode { get { return plccode; } set { plccode = value; } }
        private string plccode = "";
        [Browsable(true), Category("1、基本信息"), DisplayName("字段编码"), ReadOnly(false), DefaultValue(false), Description("对应设备采集信息存储的表中的字段名，例如如果字段编码是D01F,这个表的字段名全部是D01F开头,不允许修改")]
        public string FieldCode { get; set; }
        [Browsable(true), Category("1、基本信息"), DisplayName("通道名称"), ReadOnly(false), DefaultValue(false), Description("")]
        public string PlcName { get; set; }

        /// <summary>
        /// PortNameItem fills this dropdown with the serial ports present on the machine when the
        /// grid asks for values.
        /// </summary>
        [Browsable(true), Category("2、连接信息"), DisplayName("COM口"), ReadOnly(false), DefaultValue(false), Description("")]
        [TypeConverter(typeof(PortNameItem))]
        public string PortName { get; set; }
        /// <summary>
        /// An int with no converter, so any number can be typed, unlike the CAN class's fixed Kbps
        /// strings.
        /// </summary>
        [Browsable(true), Category("2、连接信息"), DisplayName("波特率"), ReadOnly(false), DefaultValue(false), Description("")]
        public int BaudRate { get; set; }
        /// <summary>
        /// Free int entry; no range is enforced here.
        /// </summary>
        [Browsable(true), Category("2、连接信息"), DisplayName("数据位"), ReadOnly(false), DefaultValue(false), Description("")]
        public int DataBits { get; set; }
        /// <summary>
        /// Held as a plain int, not as the serial-port StopBits enum.
        /// </summary>
        [Browsable(true), Category("2、连接信息"), DisplayName("停止位"), ReadOnly(false), DefaultValue(false), Description("")]
        public int StopBits { get; set; }
        /// <summary>
        /// Stored as one of the three Chinese labels from ParityItem: none, odd or even.
        /// </summary>
        [Browsable(true), Category("2、连接信息"), DisplayName("奇偶"), ReadOnly(false), DefaultValue(false), Description("")]
        [TypeConverter(typeof(ParityItem))]
        public string Parity { get; set; }
        /// <summary>
        /// Station number entered as a free int.
        /// </summary>
        [Browsable(true), Category("2、连接信息"), DisplayName("站号"), ReadOnly(false), DefaultValue(false), Description("")]
        public int StationNum { get; set; }
        [Browsable(false), Category("2、连接信息"), DisplayName("PLC信息"), ReadOnly(false), DefaultValue(false), Description("")]
        public string PlcInfo { get; set; }
        [Browsable(false), Category("2、连接信息"), DisplayName("PLC标签"), ReadOnly(false), DefaultValue(false), Description("")]
        public string PlcTag { get; set; }

        /// <summary>
        /// Resolves to PlcModBusRTUDto.PlcDataFormatItem, a separate copy of the same four-entry
        /// list.
        /// </summary>
        [Browsable(true), Category("3、数据信息"), DisplayName("数据格式"), ReadOnly(false), DefaultValue(false), Description("")]
        [TypeConverter(typeof(PlcDataFormatItem))]
        public string DataFormat { get; set; }
        [Browsable(true), Category("3、数据信息"), DisplayName("是否从0开始"), ReadOnly(false), DefaultValue(false), Description("true表示从0开始；false表示从1开始")]
        public bool StartWithZero { get; set; }
        /// <summary>
        /// Resolves to this class's own DataSourcesItem, with the same two labels as the CAN class.
        /// </summary>
        [Browsable(true), Category("3、数据信息"), DisplayName("数据来源"), ReadOnly(false), DefaultValue(false), Description("1表示模拟数据；0或空表示实时采集")]
        [TypeConverter(typeof(DataSourcesItem))]
        public string DataSources { get; set; }

        /// <summary>
        /// Public parameterless constructor; only PlcCode has an initialiser, so the other strings
        /// start as null.
        /// </summary>
        public PlcModBusRTUDto() { }
        /// <summary>
        /// Duplicates the CAN class's converter; changing this copy does not change the list shown
        /// for the other classes.
        /// </summary>
        public class PlcDataFormatItem : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new StandardValuesCollection(new string[] { "ABCD", "BADC", "CDAB", "DCBA" });
            }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }
        }
        public class DataSourcesItem : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new StandardValuesCollection(new string[] { "实时采集", "模拟生成" });
            }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }
        }
        /// <summary>
        /// SerialPort.GetPortNames is called each time the grid asks for values, so a newly
        /// attached port appears without a restart.
        /// </summary>
        public class PortNameItem : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // Because the list is exclusive, a saved port name that is not currently present
                // cannot be chosen again from the dropdown.
                return new StandardValuesCollection(System.IO.Ports.SerialPort.GetPortNames());
            }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }
        }
        /// <summary>
        /// Three parity labels; the stored value is the Chinese text itself.
        /// </summary>
        public class ParityItem : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new StandardValuesCollection(new string[] { "无", "奇", "偶" });
            }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }
        }
    }
    /// <summary>
    /// 设备通道配置（ModBus通讯TCP）
    /// </summary>
    public class PlcModBusTCPDto
    {
        /// <summary>
        /// Key hidden from the grid, as in the other two classes.
        /// </summary>
        [Browsable(false)]
        public int Id { get; set; }
        [Browsable(true), Category("1、基本信息"), DisplayName("通道类型"), ReadOnly(true), DefaultValue(true), Description("")]
        public string PlcType { get; set; }
        [Browsable(true), Category("1、基本信息"), DisplayName("通道编码"), ReadOnly(false), DefaultValue(false), Description("对应设备采集信息存储的表名称，不允许修改")]
        public string PlcCode { get { return plccode; } set { plccode = value; } }
        private string plccode = "";
        [Browsable(true), Category("1、基本信息"), DisplayName("字段编码"), ReadOnly(false), DefaultValue(false), Description("对应设备采集信息存储的表中的字段名，例如如果字段编码是D01F,这个表的字段名全部是D01F开头,不允许修改")]
        public string FieldCode { get; set; }
        [Browsable(true), Category("1、基本信息"), DisplayName("通道名称"), ReadOnly(false), DefaultValue(false), Description("")]
        public string PlcName { get; set; }

        /// <summary>
        /// Address held as free text; nothing here checks that it is a valid IP.
        /// </summary>
        [Browsable(true), Category("2、连接信息"), DisplayName("设备地址"), ReadOnly(false), DefaultValue(false), Description("")]
        public string IP { get; set; }
        /// <summary>
        /// Port number as a free int; no range is enforced here.
        /// </summary>
        [Browsable(true), Category("2、连接信息"), DisplayName("设备端口"), ReadOnly(false), DefaultValue(false), Description("")]
        public int Port { get; set; }
        /// <summary>
        /// Station number as a free int, matching the RTU class.
        /// </summary>
        [Browsable(true), Category("2、连接信息"), DisplayName("站号"), ReadOnly(false), DefaultValue(false), Description("")]
        public int StationNum { get; set; }

        /// <summary>
        /// This class has no PlcInfo or PlcTag; its data group uses its own nested
        /// PlcDataFormatItem and DataSourcesItem, which hold the same entries as the other classes'
        /// copies.
        /// </summary>
        [Browsable(true), Category("3、数据信息"), DisplayName("数据格式"), ReadOnly(false), DefaultValue(false), Description("")]
        [TypeConverter(typeof(PlcDataFormatItem))]
        public string DataFormat { get; set; }
        [Browsable(true), Category("3、数据信息"), DisplayName("是否从0开始"), ReadOnly(false), DefaultValue(false), Description("true表示从0开始；false表示从1开始")]
        public bool StartWithZero { get; set; }
        [Browsable(true), Category("3、数据信息"), DisplayName("数据来源"), ReadOnly(false), DefaultValue(false), Description("1表示模拟数据；0或空表示实时采集")]
        [TypeConverter(typeof(DataSourcesItem))]
        public string DataSources { get; set; }

        /// <summary>
        /// Public parameterless constructor; PlcCode starts as "" from its initialiser, and the
        /// other strings start as null.
        /// </summary>
        public PlcModBusTCPDto() { }
        public class PlcDataFormatItem : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new StandardValuesCollection(new string[] { "ABCD", "BADC", "CDAB", "DCBA" });
            }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }
        }
        /// <summary>
        /// Same two data-source labels as in the other classes; each copy has to be edited
        /// separately to keep them in step.
        /// </summary>
        public class DataSourcesItem : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new StandardValuesCollection(new string[] { "实时采集", "模拟生成" });
            }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }
        }
    }
}
