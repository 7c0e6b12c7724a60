/*
 * Describes one row of a SqlSugar-mapped table that logs a value written to a collection point.
 * The row holds the point's tag, name, group and address, the text value sent, when it was
 * written, whether the write succeeded, and an optional message.
 */
using System;
using SqlSugar;

namespace QuaroZo
{
    /// <summary>
    /// The id is an identity key that the database fills on insert, so new rows can leave it at
    /// zero. The written value is kept as text, so numeric values are stored as strings. The
    /// message column is limited to 500 characters.
    /// </summary>
    public class PlcWriteLog
    {
        /// <summary>
        /// 主键
        /// </summary>
        [SugarColumn(IsIdentity = true, IsPrimaryKey = true)]
        public int id { get; set; }
        /// <summary>
        /// 采集点标签
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string PtTag { get; set; }
        /// <summary>
        /// 采集点名称
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string PtName { get; set; }
        /// <summary>
        /// 采集点分组
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string PtGroup { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        [SugarColumn(ColumnDataType = "int", IsNullable = true)]
        public int Address { get; set; }

        /// <summary>
        /// 写入值
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string val { get; set; }


        /// <summary>
        /// 创建时间
        /// </summary>
        [SugarColumn(ColumnDataType = "datetime")]
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        [SugarColumn(ColumnDataType = "bool")]
        public bool Success { get; set; }
        /// <summary>
        /// 消息
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(500)", IsNullable = true)]
        public string msg { get; set; }

    }
}
