/*
 * Maps one row of a SqlSugar table that lists processes: a code, name, path, description and sort
 * order, plus three bool flags. The Id is an identity key assigned by the database.
 */
using SqlSugar;

namespace QuaroZo
{
    /// <summary>
    /// ProcOrder is only a stored int, and ordering by it is left to the query, since nothing here
    /// sorts. ProcPath is limited to 50 characters by its column type.
    /// </summary>
    public class ProcessList
    {
        /// <summary>
        /// 主键
        /// </summary>
        [SugarColumn(IsIdentity =true,IsPrimaryKey =true)]
        public int Id { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string ProcCode { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string ProcName { get; set; }
        /// <summary>
        /// 路径
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string ProcPath { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(200)")]
        public string ProcDescribe { get; set; }


        /// <summary>
        /// 排序
        /// </summary>
        [SugarColumn(ColumnDataType = "int")]
        public int ProcOrder { get; set; }


        /// <summary>
        /// 是否使能
        /// </summary>
        [SugarColumn(ColumnDataType = "bool")]
        public bool IsEnable { get; set; }

        /// <summary>
        /// 锁定
        /// </summary>
        [SugarColumn(ColumnDataType = "bool")]
        public bool IsLock { get; set; }

        /// <summary>
        /// A third bool flag column, mapped the same way as IsEnable and IsLock.
        /// </summary>
        [SugarColumn(ColumnDataType = "bool")]
        public bool IsOutside { get; set; }
    }
}
