using System;

namespace QuaroZo
{
    /// <summary>
    /// Test table with an identity key, device code and name, and write time. OccurDate uses
    /// datetime2(7) to keep 100 ns precision.
    /// </summary>
    public class PlcTest
    {

        /// <summary>
        /// 表的主键
        /// </summary>
        [SqlSugar.SugarColumn(IsIdentity = true, IsPrimaryKey = true)]
        public int Id { get; set; }


        /// <summary>
        /// Getter & Setter for the PlcCode.
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string PlcCode { get; set; }

        /// <summary>
        /// Getter & Setter for the PlcName.
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string PlcName { get; set; }


        /// <summary>
        /// 记录写入时间
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "datetime2(7)")]
        public DateTime OccurDate { get; set; }

    }
}
