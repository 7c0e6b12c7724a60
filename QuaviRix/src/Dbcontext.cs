/*
 * Builds SqlSugar database clients, either from a ready connection string or from a DbConfig
 * record whose database type selects the connection string format. Every builder turns on
 * IsAutoCloseConnection. The two builders that return SqlSugarScope also change a column type of
 * datetime2(7) to datetime on MySQL and to TIMESTAMP on Oracle when SqlSugar maps entities.
 */
using QuaroZo;
using SqlSugar;
using System;

namespace QuaviRix
{
    public class Dbcontext
    {

        /// <summary>
        /// 获取Context
        /// </summary>
        /// <param name="ConnectionString"></param>
        /// <param name="dbType"></param>
        /// <returns></returns>
        public SqlSugarClient GetClient(string ConnectionString, DbType dbType)
        {
            // Unlike the other two builders, this one returns a SqlSugarClient and adds no column
            // type rewriting or key settings.
            SqlSugarClient db = new SqlSugarClient(new ConnectionConfig
            {
                ConnectionString = ConnectionString,
                DbType = dbType,
                IsAutoCloseConnection = true
            });

            return db;
        }
        /// <summary>
        /// InitKeyType.Attribute makes SqlSugar read primary key and identity information from
        /// attributes on the entity classes.
        /// </summary>
        public SqlSugarScope GetbyCon(string ConnectionString, DbType dbType)
        {

            SqlSugarScope db = new SqlSugarScope(new ConnectionConfig()
            {
                ConnectionString = ConnectionString,
                DbType = dbType,
                IsAutoCloseConnection = true,//开启自动释放模式和EF原理一样我就不多解释了  
                InitKeyType = InitKeyType.Attribute,
                ConfigureExternalServices = new ConfigureExternalServices()
                {
                    EntityService = (c, p) =>
                    {
                        // Runs for each mapped property; only a type of exactly "datetime2(7)" is
                        // replaced, and other databases keep it unchanged.
                        if (dbType == DbType.MySql && p.DataType == "datetime2(7)")
                        {
                            p.DataType = "datetime";
                        }
                        if (dbType == DbType.Oracle && p.DataType == "datetime2(7)")
                        {
                            p.DataType = "TIMESTAMP";
                        }
                    }
                }
            });
            return db;
          
        }
        /// <summary>
        /// db.DbType is matched as exact, case-sensitive text. An unlisted value leaves the
        /// connection string empty and the type as SqlServer.
        /// </summary>
        public SqlSugarScope GetDbcontext(DbConfig db)
        {
            string str = "";
            DbType dbType = DbType.SqlServer;
            switch (db.DbType)
            {
                case "SqlServer":
                    // SQL Server takes host and port joined by a comma, so LinkPort 1433 gives
                    // "Data Source=<LinkIP>,1433".
                    str = "Data Source=" + db.LinkIP + ","+ db.LinkPort + ";Initial Catalog="+ db.DataBaseName + ";User ID="+ db.LoginName + ";Password="+ db.PassWord + ";MultipleActiveResultSets=true";
                    break;
                case "Oracle":
                    str = "Data Source=" + db.LinkIP + ":" + db.LinkPort + "/" + db.DataBaseName + ";User Id=" + db.LoginName  + ";Password=" + db.PassWord + ";pooling=true";
                    dbType = DbType.Oracle;
                    break;
                case "MySql":
                    str = "server=" + db.LinkIP + ";port=" + db.LinkPort + ";uid=" + db.LoginName + ";pwd=" + db.PassWord + ";database=" + db.DataBaseName + ";";
                    dbType = DbType.MySql;
                    break;
                case "TDengine":
                    str = "Host=" + db.LinkIP + ";Port="+ db.LinkPort + ";Username="+ db.LoginName + ";Password="+ db.PassWord + ";Database="+ db.DataBaseName;
                    dbType = DbType.TDengine;
                    break;
                case "SqLite":
                    // For SQLite, LinkIP alone is used as the data source, and the port, login and
                    // database name are ignored.
                    str = "Data Source=" + db.LinkIP;
                    dbType = DbType.Sqlite;
                    break;

            }
            // Unlike GetbyCon, this builder sets no InitKeyType.
            SqlSugarScope Db = new SqlSugarScope(
                new ConnectionConfig()
                {
                    ConnectionString = str,
                    DbType = dbType,//设置数据库类型
                    IsAutoCloseConnection = true,//开启自动释放模式和EF原理一样我就不多解释了  
                    ConfigureExternalServices = new ConfigureExternalServices()
                    {
                        EntityService = (c, p) =>
                        {
                                if (dbType == DbType.MySql && p.DataType == "datetime2(7)")
                                {
                                    p.DataType = "datetime";
                                }
                                if (dbType == DbType.Oracle && p.DataType == "datetime2(7)")
                                {
                                    p.DataType = "TIMESTAMP";
                                }
                         }
                    }
                }
          );
            return Db;
        }
       
    }
}
