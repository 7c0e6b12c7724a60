/*
 * Pairs a target table name with the rows to store, each row a dictionary of string keys to
 * values.
 */
using System.Collections.Generic;

namespace QuaroZo
{
    public class StoreData
    {
        /// <summary>
        /// 需要存储的表的名称
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 需要存储的数据
        /// </summary>
        public List<Dictionary<string, object>> val { get; set; }
    }
}
