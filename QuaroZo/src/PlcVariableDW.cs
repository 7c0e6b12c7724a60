using System;
using SqlSugar;

namespace QuaroZo
{
    /// <summary>
    /// Plc数据变量（原始数据区）
    /// </summary>
    public class PlcVariableDW
    {
        /// <summary>
        /// 主键
        /// </summary>
        [SugarColumn(IsIdentity = true, IsPrimaryKey = true)]
        public int Id { get; set; }
        /// <summary>
        /// 设备编码
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string SbCode { get; set; }
        /// <summary>
        /// 变量编码
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string VarCode { get; set; }
        /// <summary>
        /// 变量名称
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string VarName { get; set; }
        /// <summary>
        /// 读取值
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string VarVal { get; set; }
        /// <summary>
        /// 最后修改时间
        /// </summary>
        [SugarColumn(ColumnDataType = "datetime")]
        public DateTime LastEditTime { get; set; }
    }

}
