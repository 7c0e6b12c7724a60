using System.ComponentModel;

namespace QuaroZo
{
    /// <summary>
    /// Windows  MQTT协议通用数据节点
    /// </summary>
    public class PlcMQTTDto
    {

        /// <summary>
        /// Id stays out of the property grid, so only code sets it. Category names carry a number
        /// prefix because the grid sorts categories alphabetically, and the prefix keeps 基本信息,
        /// 连接信息, 用户信息 and 数据信息 in that order.
        /// </summary>
        [Browsable(false)] //此属性在属性列表中不可见
        public int Id { get; set; }
        /// <summary>
        /// 通道类型
        /// </summary>
        [Browsable(true)] //此属性在属性列表中可见
        [CategoryAttribute("1、基本信息")]  //把属性放在指定的目录之下
        [DisplayName("通道类型")]    //更改显示名称
        [ReadOnly(true)]     //表示是否是只读，如果是能编辑，反之则只读 
        [DefaultValue(true)]   //默认值
        [Description("")]    //描叙
        public string PlcType { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        [Browsable(true)] //此属性在属性列表中可见
        [CategoryAttribute("1、基本信息")]  //把属性放在指定的目录之下
        [DisplayName("通道编码")]    //更改显示名称
        [ReadOnly(false)]     //表示是否是只读，如果是能编辑，反之则只读 
        [DefaultValue(false)]   //默认值
        [Description("对应设备采集信息存储的表名称，不允许修改")]    //描叙
        public string PlcCode { get {
                // Returns the backing field, which starts as an empty string, so a new object
                // reports "" rather than null.
                return plccode;
            } set
            {
                // Stored as given with no check, so assigning null makes the getter return null
                // afterwards.
                plccode = value;
            } }

        /// <summary>
        /// 名称
        /// </summary>
        [Browsable(true)] //此属性在属性列表中可见
        [CategoryAttribute("1、基本信息")]  //把属性放在指定的目录之下
        [DisplayName("字段编码")]    //更改显示名称
        [ReadOnly(false)]     //表示是否是只读，如果是能编辑，反之则只读 
        [DefaultValue(false)]   //默认值
        [Description("对应设备采集信息存储的表中的字段名，例如如果字段编码是D01F,这个表的字段名全部是D01F开头,不允许修改")]    //描叙
        public string FieldCode { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [Browsable(true)] //此属性在属性列表中可见
        [CategoryAttribute("1、基本信息")]  //把属性放在指定的目录之下
        [DisplayName("通道名称")]    //更改显示名称
        [ReadOnly(false)]     //表示是否是只读，如果是能编辑，反之则只读 
        [DefaultValue(false)]   //默认值
        [Description("")]    //描叙
        public string PlcName { get; set; }



        /// <summary>
        /// 设备IP
        /// </summary>
        [Browsable(true)] //此属性在属性列表中可见
        [CategoryAttribute("2、连接信息")]  //把属性放在指定的目录之下
        [DisplayName("设备地址")]    //更改显示名称
        [ReadOnly(false)]     //表示是否是只读，如果是能编辑，反之则只读 
        [DefaultValue(false)]   //默认值
        [Description("")]    //描叙
        public string IP { get; set; }
        /// <summary>
        /// 设备端口
        /// </summary>
        [Browsable(true)] //此属性在属性列表中可见
        [CategoryAttribute("2、连接信息")]  //把属性放在指定的目录之下
        [DisplayName("设备端口")]    //更改显示名称
        [ReadOnly(false)]     //表示是否是只读，如果是能编辑，反之则只读 
        [DefaultValue(false)]   //默认值
        [Description("")]    //描叙
        public int Port { get; set; }
        /// <summary>
        /// 登录名
        /// </summary>
        [Browsable(true)] //此属性在属性列表中可见
        [CategoryAttribute("3、用户信息")]  //把属性放在指定的目录之下
        [DisplayName("用户名")]    //更改显示名称
        [ReadOnly(false)]     //表示是否是只读，如果是能编辑，反之则只读 
        [DefaultValue(false)]   //默认值
        [Description("")]    //描叙
        public string UserName { get; set; }
        /// <summary>
        /// 连接密码
        /// </summary>
        [Browsable(true)] //此属性在属性列表中可见
        [CategoryAttribute("3、用户信息")]  //把属性放在指定的目录之下
        [DisplayName("密码")]    //更改显示名称
        [ReadOnly(false)]     //表示是否是只读，如果是能编辑，反之则只读 
        [DefaultValue(false)]   //默认值
        [Description("")]    //描叙
        public string PassWord { get; set; }
        /// <summary>
        /// 数据TAG
        /// </summary>
        [Browsable(true)] //此属性在属性列表中可见
        [CategoryAttribute("4、数据信息")]  //把属性放在指定的目录之下
        [DisplayName("订阅主题")]    //更改显示名称
        [ReadOnly(false)]     //表示是否是只读，如果是能编辑，反之则只读 
        [DefaultValue(false)]   //默认值
        [Description("多个用逗号分开")]    //描叙
        public string SubTopic { get; set; }
        /// <summary>
        /// 数据TAG
        /// </summary>
        [Browsable(true)] //此属性在属性列表中可见
        [CategoryAttribute("4、数据信息")]  //把属性放在指定的目录之下
        [DisplayName("反控主题")]    //更改显示名称
        [ReadOnly(false)]     //表示是否是只读，如果是能编辑，反之则只读 
        [DefaultValue(false)]   //默认值
        [Description("写入的Topic")]    //描叙
        public string ControlTopic { get; set; }

        /// <summary>
        /// 数据格式
        /// </summary>
        [Browsable(true)] //此属性在属性列表中可见
        [CategoryAttribute("4、数据信息")]  //把属性放在指定的目录之下
        [DisplayName("数据格式")]    //更改显示名称
        [ReadOnly(true)]     //表示是否是只读，如果是能编辑，反之则只读 
        [DefaultValue(false)]   //默认值
        [Description("")]    //描叙
        [TypeConverter(typeof(PlcDataFormatItem))]  //下拉选项
        public string DataFormat { get; set; }
        /// <summary>
        /// 数据来源
        /// </summary>
        [Browsable(true)] //此属性在属性列表中可见
        [CategoryAttribute("4、数据信息")]  //把属性放在指定的目录之下
        [DisplayName("数据来源")]    //更改显示名称
        [ReadOnly(false)]     //表示是否是只读，如果是能编辑，反之则只读 
        [DefaultValue(false)]   //默认值
        [Description("1表示模拟数据；0或空表示实时采集")]    //描叙
        [TypeConverter(typeof(DataSourcesItem))]  //下拉选项
        public string DataSources { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        private string plccode = "";

        /// <summary>
        ///     数据格式的集合
        /// </summary>
        public class PlcDataFormatItem : StringConverter
        {
            /// <summary>
            /// Returning true makes the grid show a drop-down for any property that uses this
            /// converter.
            /// </summary>
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // DataFormat holds one of these four strings exactly as written, so code reading
                // it must match this spelling and case.
                return new StandardValuesCollection(new[] { "ABCD", "BADC", "CDAB", "DCBA" });
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                // Exclusive, so the grid accepts only listed values and no typed text. DataFormat
                // is also ReadOnly in this class, so the grid shows the value but cannot change
                // it.
                return true;
            }
        }
        /// <summary>
        /// Drop-down for DataSources. The chosen label text itself is what gets stored in the
        /// property.
        /// </summary>
        public class DataSourcesItem : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // The grid writes one of these two labels into DataSources.
                return new StandardValuesCollection(new[] { "实时采集", "模拟生成" });
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                // Exclusive, so no other text can be typed into the grid.
                return true;
            }
        }
    }
}
