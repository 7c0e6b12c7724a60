/*
 * SqlSugar entity holding only a write timestamp, mapped to a datetime2(7) column.
 */
using SqlSugar;
using System;

namespace QuaroZo
{
    public class PlcData
    {

        /// <summary>
        /// 记录写入时间
        /// </summary>
        [SugarColumn(ColumnDataType = "datetime2(7)")]
        public DateTime OccurDate { get; set; }

    }
}
