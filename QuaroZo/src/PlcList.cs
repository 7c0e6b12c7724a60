namespace QuaroZo
{
    /// <summary>
    /// 设备列表
    /// </summary>
    public class PlcList
    {
        /// <summary>
        /// Id
        /// </summary>
        [SqlSugar.SugarColumn(IsIdentity = true, IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string PlcCode { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string FieldCode { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string PlcName { get; set; }


        /// <summary>
        /// 通道类型
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)")]
        public string PlcType { get; set; }

        /// <summary>
        /// 设备IP地址等信息
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(500)")]
        public string PlcInfo { get; set; }

        /// <summary>
        /// 数据TAG
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(100)")]
        public string PlcTag { get; set; }

        /// <summary>
        /// 测点配置ID
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "int")]
        public int MainId { get; set; }

        /// <summary>
        /// 数据格式
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)")]
        public string DataFormat { get; set; }

        /// <summary>
        /// 数据来源
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)")]
        public string DataSources { get; set; }

        /// <summary>
        /// 新旧采集方式
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "int")]
        public int AddWay { get; set; } //1原来的方式 0新的方式
        /// <summary>
        /// 状态码
        /// </summary>
        [SqlSugar.SugarColumn(IsIgnore = true)]
        public int States { get; set; }

        /// <summary>
        /// 标号
        /// </summary>
        [SqlSugar.SugarColumn(IsIgnore = true)]
        public int IndexID { get; set; }

        /// <summary>
        /// 重试次数
        /// </summary>
        [SqlSugar.SugarColumn(IsIgnore = true)]
        public int RetryLink { get; set; }

        /// <summary>
        /// 重联次数
        /// </summary>
        [SqlSugar.SugarColumn(IsIgnore = true)]
        public int ReconnectNum { get; set; }

        //驱动对象
        [SqlSugar.SugarColumn(IsIgnore = true)]
        public  HslCommunication.Core.IReadWriteNet readWriteNet { get; set; }
        //驱动对象
        [SqlSugar.SugarColumn(IsIgnore = true)]
        public object PlcClient { get; set; }
    }
}
