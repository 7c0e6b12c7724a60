/*
 * SqlSugar entity storing a variable's code, name and value together with the time of its last
 * edit. VarVal is varchar(50), so every value is kept as text and must be parsed by whatever reads
 * it.
 */
using System;

namespace QuaroZo
{
    /// <summary>
    /// Id is an identity primary key, so inserts leave its value to the database.
    /// </summary>
    public class PlcVariable
    {
        /// <summary>
        /// 测点报警Id
        /// </summary>
        [SqlSugar.SugarColumn(IsIdentity = true, IsPrimaryKey = true)]
        public int Id { get; set; }
        /// <summary>
        /// 测点Tag
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string VarCode { get; set; }
        /// <summary>
        /// 测点名称
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string VarName { get; set; }
        /// <summary>
        /// 值
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string VarVal { get; set; }


        /// <summary>
        /// 测点最后属性编辑时间
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "datetime")]
        public DateTime LastEditTime { get; set; }
    }
}
