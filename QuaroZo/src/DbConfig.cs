/*
 * Holds one database connection record as a SqlSugar entity. It has persisted columns for the
 * name, database type, enable flag, address, port, database, credentials, timeout and storage
 * settings, and two ignored members that carry runtime state. Unlike the per-type config classes,
 * its only grid attributes are Category and DisplayName, and its address and credential defaults
 * are empty strings. IsCheckTable and dbcontext are excluded from mapping, so they exist only on
 * the in-memory instance.
 */
using SqlSugar;
using System;
using System.ComponentModel;

namespace QuaroZo
{
    public class DbConfig
    {
        /// <summary>
        /// Marked as the identity primary key, so the database assigns the value on insert and
        /// SqlSugar matches rows by it on update and delete.
        /// </summary>
        [SugarColumn(IsIdentity = true, IsPrimaryKey = true)]
        [DisplayName("主键ID")]
        public int Id { get; set; }


        private string linkname;
        [Category("连接信息")]
        [DisplayName("连接名称")]
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string LinkName
        {
            get { return linkname; }
            set { linkname = value; }
        }

        /// <summary>
        /// Defaults to "SQLServer", so an instance stays typed as SQL Server until a caller sets
        /// another type.
        /// </summary>
        private string dbtype = "SQLServer";
        [Category("连接信息")]
        [DisplayName("数据库类型")]
        [SugarColumn(ColumnDataType = "varchar(20)")]
        public string DbType
        {
            get { return dbtype; }
            set { dbtype = value; }
        }

        private bool isuse = true;
        [Category("连接信息")]
        [DisplayName("是否启用")]
        [SugarColumn(ColumnDataType = "bool")]
        public bool IsUse
        {
            get { return isuse; }
            set { isuse = value; }
        }

        /// <summary>
        /// Address, port, database name, user and password start as empty strings rather than null,
        /// so on a fresh instance they read as "" until something assigns them.
        /// </summary>
        private string linkip = "";
        [Category("数据库信息")]
        [DisplayName("IP地址")]
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string LinkIP
        {
            get { return linkip; }
            set { linkip = value; }
        }

        private string linkport = "";
        [Category("数据库信息")]
        [DisplayName("端口号")]
        [SugarColumn(ColumnDataType = "varchar(20)")]
        public string LinkPort
        {
            get { return linkport; }
            set { linkport = value; }
        }

        private string databasename = "";
        [Category("数据库信息")]
        [DisplayName("数据库名称")]
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string DataBaseName
        {
            get { return databasename; }
            set { databasename = value; }
        }

        private string loginname = "";
        [Category("数据库信息")]
        [DisplayName("用户名")]
        [SugarColumn(ColumnDataType = "varchar(20)")]
        public string LoginName
        {
            get { return loginname; }
            set { loginname = value; }
        }

        private string password = "";
        [Category("数据库信息")]
        [DisplayName("登录密码")]
        [SugarColumn(ColumnDataType = "varchar(20)")]
        public string PassWord
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// Timeout starts at 2 and StoreCycle at 1. Both are plain ints with no range check, so
        /// zero or negative values are kept as given.
        /// </summary>
        private int timeout = 2;
        [Category("数据库信息")]
        [DisplayName("连接超时")]
        [SugarColumn(ColumnDataType = "int")]
        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        private int storecycle = 1;
        [Category("数据库信息")]
        [DisplayName("储存周期")]
        [SugarColumn(ColumnDataType = "int")]
        public int StoreCycle
        {
            get { return storecycle; }
            set { storecycle = value; }
        }

        /// <summary>
        /// This has no default, so it stays null until set. The per-type classes limit it to "all"
        /// or "once" through StoreWayItem.
        /// </summary>
        private string storeway;
        [Category("数据库信息")]
        [DisplayName("储存方式")]
        [SugarColumn(ColumnDataType = "varchar(10)")]
        public string StoreWay
        {
            get { return storeway; }
            set { storeway = value; }
        }

        /// <summary>
        /// Stamped with the clock time when the instance is constructed. None of the setters here
        /// refresh it, so code that edits other fields must set it to keep it current.
        /// </summary>
        private DateTime lastedittime = DateTime.Now;
        [Category("修改信息")]
        [DisplayName("最后修改时间")]
        [SugarColumn(ColumnDataType = "datetime")]
        public DateTime LastEditTime
        {
            get { return lastedittime; }
            set { lastedittime = value; }
        }

        //------------数据库绑定字段-----------------
        private bool ischecktable = false;
        /// <summary>
        /// IsIgnore keeps this flag out of table creation, inserts and selects, so every new or
        /// loaded instance starts with false.
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public bool IsCheckTable
        {
            get { return ischecktable; }
            set { ischecktable = value; }
        }
        /// <summary>
        /// This runtime-only SqlSugarScope is not mapped to a column, so it is null on a loaded
        /// instance until code assigns one.
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public SqlSugarScope dbcontext { get; set; }

        /// <summary>
        /// The explicit parameterless constructor lets field initializers supply every default and
        /// lets SqlSugar create instances when it reads rows.
        /// </summary>
        public DbConfig()
        {
        }

    }
}
