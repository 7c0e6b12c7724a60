/*
 * Describes a SQL Server connection that can be edited in a property grid and stored through
 * SqlSugar. It uses the same member set and attribute pattern as MySqlConfig: Id, StoreCycle and
 * StoreWay are hidden, DbType is read-only in the grid, and the remaining members are grouped by
 * Category. Defaults point at the local server with the sa login, while the database name and
 * password start null.
 */
using SqlSugar;
using System;
using System.ComponentModel;

namespace QuaroZo
{
    public class SqlServerConfig
    {
        /// <summary>
        /// Hidden from the grid so users cannot edit the key, and it has no SugarColumn key
        /// attribute.
        /// </summary>
        [Browsable(false)]
        public int Id { get; set; }

        /// <summary>
        /// The default name is shown in the grid and is editable.
        /// </summary>
        private string linkname = "SqlServer数据连接";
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
        /// ReadOnly(true) locks the type in the grid only. The public setter still takes any value
        /// from code.
        /// </summary>
        private string dbtype = "SqlServer";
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
        /// "." refers to the local default SQL Server instance in connection settings.
        /// </summary>
        private string linkip = ".";
        [Browsable(true)]
        [Category("数据库信息")]
        [DisplayName("IP地址")]
        [Description("可以是IP地址，也可以是网址")]
        [ReadOnly(false)]
        [DefaultValue(false)]
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string LinkIP
        {
            get { return linkip; }
            set { linkip = value; }
        }

        /// <summary>
        /// Stored as a string like the other configs' ports, so any text is accepted without a
        /// numeric check.
        /// </summary>
        private string linkport = "80";
        [Browsable(true)]
        [Category("数据库信息")]
        [DisplayName("端口号")]
        [ReadOnly(false)]
        [DefaultValue(false)]
        [SugarColumn(ColumnDataType = "varchar(20)")]
        public string LinkPort
        {
            get { return linkport; }
            set { linkport = value; }
        }

        /// <summary>
        /// Has no initializer, so the database name is null until a user or code sets it.
        /// </summary>
        private string databasename;
        [Browsable(true)]
        [Category("数据库信息")]
        [DisplayName("数据库名称")]
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string DataBaseName
        {
            get { return databasename; }
            set { databasename = value; }
        }

        /// <summary>
        /// "sa" is SQL Server's built-in administrator login. The password that follows starts
        /// null.
        /// </summary>
        private string loginname = "sa";
        [Browsable(true)]
        [Category("数据库信息")]
        [DisplayName("用户名")]
        [ReadOnly(false)]
        [DefaultValue(false)]
        [SugarColumn(ColumnDataType = "varchar(20)")]
        public string LoginName
        {
            get { return loginname; }
            set { loginname = value; }
        }

        private string password;
        [Browsable(true)]
        [Category("数据库信息")]
        [DisplayName("登录密码")]
        [ReadOnly(false)]
        [DefaultValue(false)]
        [SugarColumn(ColumnDataType = "varchar(20)")]
        public string PassWord
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// Its description gives the unit as seconds. The default is 2, with no range check.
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
        /// Defaults to 1, matching DbConfig. It is hidden from the grid, so it changes only from
        /// code.
        /// </summary>
        private int storecycle = 1;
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
        /// StoreWayItem limits grid input to "all" or "once", but the member is hidden, so it stays
        /// null unless code sets it.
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
        /// Captured when the object is created and editable in the grid. Nothing in this class
        /// refreshes it.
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
