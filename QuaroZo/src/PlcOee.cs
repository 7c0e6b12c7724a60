using System;

namespace QuaroZo
{
    /// <summary>
    /// 设备运行Oee
    /// </summary>
    public class PlcOee
    {
        /// <summary>
        /// Id
        /// </summary>
        [SqlSugar.SugarColumn(IsIdentity = true, IsPrimaryKey = true)]
        public int Id { get; set; }
        /// <summary>
        /// 设备Tag
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string PlcCode { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string PlcName { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "datetime")]
        public DateTime TimeStart { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "datetime",IsNullable =true)]
        public DateTime TimeEnd { get; set; }
        /// <summary>
        /// 时间差
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "int", IsNullable = true)]
        public int TimeTotal { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(500)", IsNullable = true)]
        public string Remarks { get; set; }

        /// <summary>
        /// 机构编码
        /// </summary>
        [SqlSugar.SugarColumn(IsIgnore = true)]
        public string OrgCode { get; set; }

    }
}
