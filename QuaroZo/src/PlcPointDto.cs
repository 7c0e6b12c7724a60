using SqlSugar;

namespace QuaroZo
{
    /// <summary>
    /// One monitored point: its address and bit range in the PLC, plus its latest reading.
    /// PtRealVal, PtDateTime and States are IsIgnore, so they are never stored and a loaded row
    /// starts with null, null and 0. The start and end fields are plain ints, and nothing checks
    /// that the start is not after the end.
    /// </summary>
    public class PlcPointDto
    {
        public int Id { get; set; }

        /// <summary>
        /// 变量名称
        /// </summary>
        public string PtName { get; set; }
        /// <summary>
        /// 变量编码
        /// </summary>
        public string PtTag { get; set; }
        /// <summary>
        /// 分组
        /// </summary>
        public string PtGroup { get; set; }
        /// <summary>
        /// 数据类型
        /// </summary>
        public string PtDataType { get; set; }

        /// <summary>
        /// 起始地址
        /// </summary>
        [SugarColumn(ColumnDataType = "int")]
        public int AddressStart { get; set; }
        /// <summary>
        /// 结束地址
        /// </summary>
        [SugarColumn(ColumnDataType = "int")]
        public int AddressEnd { get; set; }
        /// <summary>
        /// 位起始
        /// </summary>
        [SugarColumn(ColumnDataType = "int")]
        public int BitStart { get; set; }
        /// <summary>
        /// 位结束
        /// </summary>
        [SugarColumn(ColumnDataType = "int")]
        public int BitEnd { get; set; }

        /// <summary>
        /// 设备Id
        /// </summary>
        [SugarColumn(ColumnDataType = "int")]
        public int DevId { get; set; }
        /// <summary>
        /// 设备编码
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string DevCode { get; set; }
        /// <summary>
        /// 关联设备
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string DevNames { get; set; }

        /// <summary>
        /// 读写属性
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(20)")]
        public string PtReadonly { get; set; }

        /// <summary>
        /// 实时数据
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string PtRealVal { get; set; }

        /// <summary>
        /// 实时时间
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string PtDateTime { get; set; }

        /// <summary>
        /// 状态显示
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public int States { get; set; }
    }
}
