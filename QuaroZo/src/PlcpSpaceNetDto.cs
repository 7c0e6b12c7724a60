using System.ComponentModel;

namespace QuaroZo
{
    /// <summary>
    /// Property-grid model for one channel. The number prefix on each category keeps the grid's
    /// alphabetical category sort in the order 基本信息, 连接信息, 数据信息.
    /// </summary>
    public class PlcpSpaceNetDto
    {
        /// <summary>
        /// Hidden from the grid, so only code sets Id.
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
        public string PlcCode
        {
            get
            {
                // The backing field starts as an empty string, so a new object returns "" rather
                // than null.
                return plccode;
            }
            set
            {
                // No check on set, so null or any text is stored unchanged.
                plccode = value;
            }
        }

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
        [DisplayName("服务地址")]    //更改显示名称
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
        [CategoryAttribute("2、连接信息")]  //把属性放在指定的目录之下
        [DisplayName("用户名")]    //更改显示名称
        [ReadOnly(false)]     //表示是否是只读，如果是能编辑，反之则只读 
        [DefaultValue(false)]   //默认值
        public string LoginName { get; set; }
        /// <summary>
        /// 连接密码
        /// </summary>
        [Browsable(true)] //此属性在属性列表中可见
        [CategoryAttribute("2、连接信息")]  //把属性放在指定的目录之下
        [DisplayName("密码")]    //更改显示名称
        [ReadOnly(false)]     //表示是否是只读，如果是能编辑，反之则只读 
        [DefaultValue(false)]   //默认值
        public string PassWord { get; set; }
        /// <summary>
        /// 数据格式
        /// </summary>
        [Browsable(true)] //此属性在属性列表中可见
        [CategoryAttribute("3、数据信息")]  //把属性放在指定的目录之下
        [DisplayName("数据格式")]    //更改显示名称
        [ReadOnly(false)]     //表示是否是只读，如果是能编辑，反之则只读 
        [DefaultValue(false)]   //默认值
        [Description("")]    //描叙
        [TypeConverter(typeof(PlcDataFormatItem))]  //下拉选项
        public string DataFormat { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        [Browsable(true)] //此属性在属性列表中可见
        [CategoryAttribute("3、数据信息")]  //把属性放在指定的目录之下
        [DisplayName("是否从0开始")]    //更改显示名称
        [ReadOnly(false)]     //表示是否是只读，如果是能编辑，反之则只读 
        [DefaultValue(false)]   //默认值
        [Description("true表示从0开始；false表示从1开始")]    //描叙
        public bool StartWithZero { get; set; }

        /// <summary>
        /// 数据来源
        /// </summary>
        [Browsable(true)] //此属性在属性列表中可见
        [CategoryAttribute("3、数据信息")]  //把属性放在指定的目录之下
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
            /// This is a separate nested copy of the converter. DataFormat here resolves to this
            /// class, not to the one in PlcMQTTDto, so changing one list leaves the other
            /// unchanged.
            /// </summary>
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // DataFormat stores one of these four strings exactly as written.
                return new StandardValuesCollection(new[] { "ABCD", "BADC", "CDAB", "DCBA" });
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                // Exclusive, so only listed values are accepted. DataFormat is editable here,
                // unlike DataFormat in PlcMQTTDto.
                return true;
            }
        }
        /// <summary>
        /// This is also a separate nested copy. Its labels are what the grid writes into
        /// DataSources.
        /// </summary>
        public class DataSourcesItem : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new StandardValuesCollection(new[] { "实时采集", "模拟生成" });
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                // Exclusive, so only the two labels can be picked.
                return true;
            }
        }
    }
}
