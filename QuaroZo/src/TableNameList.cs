/*
 * Records a table name and its creation time as a SqlSugar row. The properties wrap private
 * fields, so a new instance starts with an empty name and the current local time.
 */
using System;
using System.ComponentModel;
using SqlSugar;

namespace QuaroZo
{
    /// <summary>
    /// 表名称
    /// </summary>
    public class TableNameList
    {
        [SugarColumn(IsIdentity = true, IsPrimaryKey = true)]
        [DisplayName("主键ID")]
        public int Id { get; set; }


        /// <summary>
        /// Starts as an empty string rather than null, so TableName returns null only if null is
        /// assigned.
        /// </summary>
        private string tablename = "";
        /// <summary>
        /// Set to DateTime.Now when the object is constructed, so a row inserted without setting
        /// CreatTime gets that moment instead of DateTime.MinValue.
        /// </summary>
        private DateTime creattime = DateTime.Now;

        /// <summary>
        /// 表名称
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string TableName
        {
            get
            {
                return tablename;
            }
            set
            {
                tablename = value;
            }
        }



        /// <summary>
        /// 创建时间
        /// </summary>
        [DisplayName("创建时间")]
        [SugarColumn(ColumnDataType = "datetime")]
        public DateTime CreatTime
        {
            get
            {
                return creattime;
            }
            set
            {
                creattime = value;
            }
        }
    }

}
