/*
 * Describes a scheduled write task as a SqlSugar table entity: the tag in PtTag is to receive the
 * value in PtVal at a given time. The date and time sit in separate varchar columns, with
 * ExecuteDate the only nullable one, so any code that needs a DateTime must combine and parse the
 * two strings itself. The properties marked IsIgnore (IsSingle, ExecuteFullDate, timeSpan,
 * IsExecute) are not mapped to columns. They hold only in-memory working state and are not saved
 * with the row.
 */
using System;

namespace QuaroZo
{
    /// <summary>
    /// Id is an identity primary key, so the database assigns it on insert and callers set it only
    /// when updating an existing row.
    /// </summary>
    public class AutoTask
    {

        /// <summary>
        ///  主键
        /// </summary>
        [SqlSugar.SugarColumn(IsIdentity = true, IsPrimaryKey = true)]
        public int Id { get; set; }
        /// <summary>
        /// 任务名称
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(500)")]
        public string TaskName { get; set; }
        /// <summary>
        /// 测点TAG
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string PtTag { get; set; }
        /// <summary>
        /// 设定值
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string PtVal { get; set; }

        /// <summary>
        /// 执行日期
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)", IsNullable = true)]
        public string ExecuteDate { get; set; }
        /// <summary>
        /// 执行时间
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)")]
        public string ExecuteTime { get; set; }
        /// <summary>
        /// 任务状态 true开启多次 false单次任务或任务已经失效
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "bool")]
        public bool States { get; set; }

        /// <summary>
        /// 是否单次任务：如果设定的执行日期是当天，就单次任务；如果没有设定日期就是多次任务
        /// </summary>
        [SqlSugar.SugarColumn(IsIgnore = true)]
        public bool IsSingle { get; set; }

        /// <summary>
        /// 执行的完整日期,执行时间=ExecuteDate+ExecuteTime
        /// </summary>
        [SqlSugar.SugarColumn(IsIgnore = true)]
        public DateTime ExecuteFullDate { get; set; }

        /// <summary>
        ///  执行的完整时间
        /// </summary>
        [SqlSugar.SugarColumn(IsIgnore = true)]
        public TimeSpan timeSpan { get; set; }
        /// <summary>
        /// 是否执行
        /// </summary>
        [SqlSugar.SugarColumn(IsIgnore = true)]
        public bool IsExecute { get; set; }

    }
}
