/*
 * Describes a SQLite connection that can be edited in a property grid and stored through SqlSugar.
 * SQLite needs only a file location, so the class has no port, database name, user or password
 * members. LinkIP holds the file path that its description asks for. Grid visibility matches
 * MySqlConfig: Id, StoreCycle and StoreWay are hidden, and DbType is read-only in the grid.
 */
using SqlSugar;
using System;
using System.ComponentModel;

namespace QuaroZo
{
    public class SqLiteConfig
    {

        /// <summary>
        /// Hidden from the grid, and it has no SugarColumn key attribute here.
        /// </summary>
        [Browsable(false)]
        public int Id { get; set; }

        /// <summary>
        /// The default link name is editable in the grid.
        /// </summary>
        private string linkname = "SqLite数据连接";
        [Browsable(true)]
        [Category("连接信息")]
        [DisplayName("连接名称")]
        [ReadOnly(false)]
        [DefaultValue(false)]
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string LinkName
        {
            get { return linkname; }
            set { linkname = value; }
        }

        /// <summary>
        /// ReadOnly(true) fixes "SqLite" in the grid, though code can still assign another value.
        /// </summary>
        private string dbtype = "SqLite";
        [Browsable(true)]
        [Category("连接信息")]
        [DisplayName("数据库类型")]
        [ReadOnly(true)]
        [DefaultValue(true)]
        [SugarColumn(ColumnDataType = "varchar(20)")]
        public string DbType
        {
            get { return dbtype; }
            set { dbtype = value; }
        }

        private bool isuse = true;
        [Browsable(true)]
        [Category("连接信息")]
        [DisplayName("是否启用")]
        [ReadOnly(false)]
        [DefaultValue(false)]
        [SugarColumn(ColumnDataType = "bool")]
        public bool IsUse
        {
            get { return isuse; }
            set { isuse = value; }
        }


        /// <summary>
        /// Despite the name, this holds the database file path. It starts empty, and its column is
        /// declared varchar(50).
        /// </summary>
        private string linkip = "";
        [Browsable(true)]
        [Category("数据库信息")]
        [DisplayName("数据库地址")]
        [Description("数据库文件的路径")]
        [ReadOnly(false)]
        [DefaultValue(false)]
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string LinkIP
        {
            get { return linkip; }
            set { linkip = value; }
        }

      

        /// <summary>
        /// The timeout is in seconds by its description and starts at 2, the same as the other
        /// config types.
        /// </summary>
        private int timeout = 2;
        [Browsable(true)]
        [Category("数据库信息")]
        [DisplayName("连接超时")]
        [Description("连接数据超时的时间，单位是秒。")]
        [ReadOnly(false)]
        [DefaultValue(false)]
        [SugarColumn(ColumnDataType = "int")]
        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        /// <summary>
        /// Starts at 5, higher than the 1 or 2 used by the other types. It is hidden, so only code
        /// changes it.
        /// </summary>
        private int storecycle = 5;
        [Browsable(false)]
        [Category("数据库信息")]
        [DisplayName("储存周期")]
        [Description("数据库储存的周期，单位是秒。")]
        [ReadOnly(false)]
        [DefaultValue(false)]
        [SugarColumn(ColumnDataType = "int")]
        public int StoreCycle
        {
            get { return storecycle; }
            set { storecycle = value; }
        }


        /// <summary>
        /// It is limited to "all" or "once" by StoreWayItem, but it is hidden, so it stays null
        /// unless set in code.
        /// </summary>
        private string storeway;
        [Browsable(false)]
        [Category("数据库信息")]
        [DisplayName("储存方式")]
        [Description("和储存周期组合使用，如5秒周期内，存一次还是全部存。")]
        [SugarColumn(ColumnDataType = "varchar(10)")]
        [TypeConverter(typeof(StoreWayItem))]
        public string StoreWay
        {
            get { return storeway; }
            set { storeway = value; }
        }

        /// <summary>
        /// Stamped with the clock time when the object is created. It is visible and editable in
        /// the grid.
        /// </summary>
        private DateTime lastedittime = DateTime.Now;
        [Browsable(true)]
        [Category("修改信息")]
        [DisplayName("最后修改时间")]
        [SugarColumn(ColumnDataType = "datetime")]
        public DateTime LastEditTime
        {
            get { return lastedittime; }
            set { lastedittime = value; }
        }

    }
}
