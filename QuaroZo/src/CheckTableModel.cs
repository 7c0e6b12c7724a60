/*
 * Groups a table name, a template and a dictionary of values for a check, and has no logic of its
 * own.
 */
using System;
using System.Collections.Generic;

namespace QuaroZo
{
    /// <summary>
    /// 用于检查的实体
    /// </summary>
    public class CheckTableModel
    {
        public string TableName
        {
            set;get;
        }
        public string TableTemplate
        {
            set; get;
        }

        /// <summary>
        /// data has no initializer, so it stays null until a caller assigns a dictionary.
        /// </summary>
        public Dictionary<string, Object> data
        {
            set;get;
        }
    }
}
