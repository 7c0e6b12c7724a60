// Stand-in for the SqlSugar ORM, which no registry serves here. Only the members this tree calls,
// written from those callers; the work is done through ADO.NET: SQLite by Mono.Data.Sqlite,
// MySQL by MySqlConnector. SqlServer, Oracle and TDengine have no server here and throw
// NotSupportedException when a command runs.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;

namespace SqlSugar
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SugarColumn : Attribute
    {
        public bool IsIdentity { get; set; }
        public bool IsPrimaryKey { get; set; }
        public string ColumnDataType { get; set; }
        public bool IsNullable { get; set; }
        public bool IsIgnore { get; set; }
    }

    public enum DbType { MySql, SqlServer, Sqlite, Oracle, TDengine }

    public enum InitKeyType { Attribute }

    public class ConnectionConfig
    {
        public string ConnectionString { get; set; }
        public DbType DbType { get; set; }
        /// <summary>
        /// Nothing in this stub reads IsAutoCloseConnection. Outside a transaction, every command
        /// opens its own connection and disposes it straight after. In SqlSugar, false keeps the
        /// connection open between commands until it is closed.
        /// </summary>
        public bool IsAutoCloseConnection { get; set; }
        public InitKeyType InitKeyType { get; set; }
        public ConfigureExternalServices ConfigureExternalServices { get; set; }
    }

    public class ConfigureExternalServices
    {
        /// <summary>Called with each stored column's property and column info when the entity is mapped.</summary>
        public Action<PropertyInfo, EntityColumnInfo> EntityService { get; set; }
    }

    public class EntityColumnInfo
    {
        public string DataType { get; set; }
        internal PropertyInfo Property;
        internal bool IsPrimarykey, IsIdentity, IsNullable;
    }

    public class DbColumnInfo
    {
        public string DbColumnName { get; set; }
        public string DataType { get; set; }
        public int Length { get; set; }
        public bool IsNullable { get; set; }
    }

    public class MappingTableList
    {
        internal readonly Dictionary<string, string> Tables = new Dictionary<string, string>();

        public void Add(string entityName, string dbTableName)
        {
            Tables[entityName] = dbTableName;
        }
    }

    /// <summary>
    /// This scope is just the one shared client for every thread. While a transaction is open,
    /// commands from any thread join it, because the transaction is held on the client. SqlSugar's
    /// SqlSugarScope gives each thread or async flow a context of its own.
    /// </summary>
    public class SqlSugarScope : SqlSugarClient
    {
        public SqlSugarScope(ConnectionConfig config) : base(config) { }
    }

    public class SqlSugarClient
    {
        internal readonly ConnectionConfig Config;
        readonly object sync = new object();
        DbConnection tranConnection;
        DbTransaction transaction;

        public SqlSugarClient(ConnectionConfig config)
        {
            Config = config;
            Ado = new AdoProvider(this);
            CodeFirst = new CodeFirstProvider(this);
            DbMaintenance = new DbMaintenanceProvider(this);
        }

        public AdoProvider Ado { get; }
        public CodeFirstProvider CodeFirst { get; }
        public DbMaintenanceProvider DbMaintenance { get; }
        public MappingTableList MappingTables { get; } = new MappingTableList();

        public SugarQueryable<T> Queryable<T>() where T : class, new()
        {
            return new SugarQueryable<T>(this);
        }

        public SugarInsertable<T> Insertable<T>(T entity) where T : class, new()
        {
            return new SugarInsertable<T>(this, entity);
        }

        public SugarUpdateable<T> Updateable<T>(T entity) where T : class, new()
        {
            return new SugarUpdateable<T>(this, new List<T> { entity });
        }

        public SugarUpdateable<T> Updateable<T>(List<T> entities) where T : class, new()
        {
            return new SugarUpdateable<T>(this, entities);
        }

        public SugarDeleteable<T> Deleteable<T>(T entity) where T : class, new()
        {
            return new SugarDeleteable<T>(this, entity);
        }

        internal bool IsSqlite => Config.DbType == DbType.Sqlite;

        DbConnection CreateConnection()
        {
            DbConnection connection;
            switch (Config.DbType)
            {
                case DbType.Sqlite:
                    connection = new Mono.Data.Sqlite.SqliteConnection(Config.ConnectionString);
                    break;
                case DbType.MySql:
                    connection = new MySqlConnector.MySqlConnection(Config.ConnectionString);
                    break;
                default:
                    throw new NotSupportedException("DbType." + Config.DbType + " is not supported: no " + Config.DbType + " server runs on this machine.");
            }
            connection.Open();
            return connection;
        }

        /// <summary>Runs work on the transaction's connection, or on a connection of its own.</summary>
        internal TResult Run<TResult>(Func<Func<string, object[], DbCommand>, TResult> work)
        {
            lock (sync)
            {
                // Taking the lock for the whole call makes commands from all threads run one at a
                // time. A transaction opened by one thread also blocks no other thread between
                // calls, so their commands run inside it.
                DbConnection connection = tranConnection ?? CreateConnection();
                try
                {
                    return work((sql, values) =>
                    {
                        DbCommand command = connection.CreateCommand();
                        command.Transaction = transaction;
                        command.CommandText = sql;
                        for (int i = 0; i < values.Length; i++)
                        {
                            DbParameter parameter = command.CreateParameter();
                            parameter.ParameterName = "@p" + i;
                            object value = values[i];
                            parameter.Value = value == null ? DBNull.Value : value.GetType().IsEnum ? Convert.ToInt32(value) : value;
                            command.Parameters.Add(parameter);
                        }
                        return command;
                    });
                }
                finally
                {
                    if (connection != tranConnection)
                    {
                        connection.Dispose();
                    }
                }
            }
        }

        internal int Execute(string sql, params object[] values)
        {
            return Run(command => command(sql, values).ExecuteNonQuery());
        }

        internal List<T> Query<T>(string sql, params object[] values) where T : new()
        {
            return Run(command =>
            {
                var list = new List<T>();
                using (DbDataReader reader = command(sql, values).ExecuteReader())
                {
                    var properties = Enumerable.Range(0, reader.FieldCount)
                        .Select(i => typeof(T).GetProperty(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase))
                        .ToArray();
                    while (reader.Read())
                    {
                        T item = new T();
                        for (int i = 0; i < properties.Length; i++)
                        {
                            if (properties[i] != null && properties[i].CanWrite)
                            {
                                properties[i].SetValue(item, ChangeType(reader.GetValue(i), properties[i].PropertyType));
                            }
                        }
                        list.Add(item);
                    }
                }
                return list;
            });
        }

        internal void BeginTran()
        {
            lock (sync)
            {
                tranConnection = CreateConnection();
                transaction = tranConnection.BeginTransaction();
            }
        }

        /// <summary>Commits, or rolls back, the open transaction and releases its connection.</summary>
        internal void EndTran(bool commit)
        {
            lock (sync)
            {
                if (commit)
                {
                    transaction.Commit();
                }
                else
                {
                    transaction.Rollback();
                }
                tranConnection.Dispose();
                transaction = null;
                tranConnection = null;
            }
        }

        static object ChangeType(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value is DBNull)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }
            if (target.IsInstanceOfType(value))
            {
                return value;
            }
            if (target.IsEnum)
            {
                return Enum.ToObject(target, Convert.ToInt32(value, CultureInfo.InvariantCulture));
            }
            if (target == typeof(bool) && value is string text)
            {
                return text == "1" || bool.TryParse(text, out bool flag) && flag;
            }
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        internal string Quote(string name)
        {
            return "`" + name.Replace("`", "``") + "`";
        }

        internal string TableName(Type type)
        {
            return MappingTables.Tables.TryGetValue(type.Name, out string table) ? table : type.Name;
        }

        /// <summary>The stored columns of an entity: public read-write properties not marked IsIgnore.</summary>
        internal List<EntityColumnInfo> Columns(Type type)
        {
            var columns = new List<EntityColumnInfo>();
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var attribute = property.GetCustomAttribute<SugarColumn>();
                if (!property.CanRead || !property.CanWrite || attribute != null && attribute.IsIgnore)
                {
                    continue;
                }
                var column = new EntityColumnInfo
                {
                    Property = property,
                    DataType = attribute?.ColumnDataType ?? DefaultDataType(property.PropertyType),
                    IsPrimarykey = attribute != null && attribute.IsPrimaryKey,
                    IsIdentity = attribute != null && attribute.IsIdentity,
                    IsNullable = attribute != null && attribute.IsNullable
                };
                Config.ConfigureExternalServices?.EntityService?.Invoke(property, column);
                columns.Add(column);
            }
            return columns;
        }

        static string DefaultDataType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(int) || type.IsEnum) return "int";
            if (type == typeof(long)) return "bigint";
            if (type == typeof(bool)) return "bool";
            if (type == typeof(DateTime)) return "datetime";
            if (type == typeof(double) || type == typeof(float)) return "double";
            if (type == typeof(decimal)) return "decimal(18,4)";
            return "varchar(255)";
        }
    }

    public class AdoProvider
    {
        readonly SqlSugarClient client;

        internal AdoProvider(SqlSugarClient client)
        {
            this.client = client;
        }

        /// <summary>Each result column goes into the property of the same name, ignored ones included.</summary>
        public List<T> SqlQuery<T>(string sql) where T : new()
        {
            return client.Query<T>(sql);
        }

        public void BeginTran()
        {
            client.BeginTran();
        }

        public void CommitTran()
        {
            client.EndTran(true);
        }

        public void RollbackTran()
        {
            client.EndTran(false);
        }
    }

    public class CodeFirstProvider
    {
        readonly SqlSugarClient client;

        internal CodeFirstProvider(SqlSugarClient client)
        {
            this.client = client;
        }

        /// <summary>Creates each entity's table when it is missing.</summary>
        public void InitTables(params Type[] entityTypes)
        {
            foreach (Type type in entityTypes)
            {
                string table = client.TableName(type);
                // A table that already exists is skipped, so entity properties added later get no
                // column here. SqlSugar's InitTables also adds the missing columns to existing
                // tables.
                if (client.DbMaintenance.IsAnyTable(table, false))
                {
                    continue;
                }
                var definitions = new List<string>();
                var keys = new List<string>();
                foreach (EntityColumnInfo column in client.Columns(type))
                {
                    string name = client.Quote(column.Property.Name);
                    if (column.IsIdentity && client.IsSqlite)
                    {
                        definitions.Add(name + " INTEGER PRIMARY KEY AUTOINCREMENT");
                        continue;
                    }
                    definitions.Add(name + " " + column.DataType + (column.IsNullable && !column.IsPrimarykey ? " NULL" : " NOT NULL") + (column.IsIdentity ? " AUTO_INCREMENT" : ""));
                    if (column.IsPrimarykey)
                    {
                        keys.Add(name);
                    }
                }
                if (keys.Count > 0)
                {
                    definitions.Add("PRIMARY KEY (" + string.Join(",", keys) + ")");
                }
                client.Execute("CREATE TABLE " + client.Quote(table) + " (" + string.Join(", ", definitions) + ")");
            }
        }
    }

    public class DbMaintenanceProvider
    {
        readonly SqlSugarClient client;

        internal DbMaintenanceProvider(SqlSugarClient client)
        {
            this.client = client;
        }

        /// <summary>
        /// isCache is ignored, and every call queries the catalogue. SqlSugar can answer from a
        /// cached table list when it is true, so a table created elsewhere may show up here sooner
        /// than there.
        /// </summary>
        public bool IsAnyTable(string tableName, bool isCache = true)
        {
            string sql = client.IsSqlite
                ? "select count(1) from sqlite_master where type='table' and lower(name)=lower(@p0)"
                : "select count(1) from information_schema.tables where table_schema=database() and table_name=@p0";
            return client.Run(command => Convert.ToInt64(command(sql, new object[] { tableName }).ExecuteScalar())) > 0;
        }

        public bool IsAnyColumn(string tableName, string columnName, bool isCache = true)
        {
            string sql = client.IsSqlite
                ? "select count(1) from pragma_table_info(@p0) where lower(name)=lower(@p1)"
                : "select count(1) from information_schema.columns where table_schema=database() and table_name=@p0 and column_name=@p1";
            return client.Run(command => Convert.ToInt64(command(sql, new object[] { tableName, columnName }).ExecuteScalar())) > 0;
        }

        public bool RenameTable(string oldTableName, string newTableName)
        {
            client.Execute("ALTER TABLE " + client.Quote(oldTableName) + " RENAME TO " + client.Quote(newTableName));
            return true;
        }

        public bool AddColumn(string tableName, DbColumnInfo column)
        {
            string type = column.DataType + (column.Length > 0 && !column.DataType.Contains("(") ? "(" + column.Length + ")" : "");
            client.Execute("ALTER TABLE " + client.Quote(tableName) + " ADD " + client.Quote(column.DbColumnName) + " " + type + (column.IsNullable ? " NULL" : " NOT NULL"));
            return true;
        }

        /// <summary>SQLite cannot change the default of an existing column, so there it changes nothing and returns false.</summary>
        public bool AddDefaultValue(string tableName, string columnName, string defaultValue)
        {
            if (client.IsSqlite)
            {
                return false;
            }
            client.Execute("ALTER TABLE " + client.Quote(tableName) + " ALTER COLUMN " + client.Quote(columnName) + " SET DEFAULT @p0", defaultValue);
            return true;
        }
    }

    public class SugarQueryable<T> where T : class, new()
    {
        readonly SqlSugarClient client;
        readonly List<Func<T, bool>> filters = new List<Func<T, bool>>();
        readonly List<Func<T, object>> orders = new List<Func<T, object>>();

        internal SugarQueryable(SqlSugarClient client)
        {
            this.client = client;
        }

        /// <summary>Predicates read live values, so the rows are read first and filtered in memory.</summary>
        public SugarQueryable<T> Where(Expression<Func<T, bool>> expression)
        {
            filters.Add(expression.Compile());
            return this;
        }

        /// <summary>A second OrderBy orders within the first.</summary>
        public SugarQueryable<T> OrderBy(Expression<Func<T, object>> expression)
        {
            orders.Add(expression.Compile());
            return this;
        }

        public List<T> ToList()
        {
            // The whole table is read with no where or order by clause. SqlSugar turns the Where
            // and OrderBy expressions into SQL, so the database filters and sorts there, and a
            // predicate it cannot translate fails there but works here.
            IEnumerable<T> rows = client.Query<T>("select * from " + client.Quote(client.TableName(typeof(T))));
            foreach (var filter in filters)
            {
                rows = rows.Where(filter);
            }
            if (orders.Count > 0)
            {
                IOrderedEnumerable<T> ordered = rows.OrderBy(orders[0]);
                foreach (var order in orders.Skip(1))
                {
                    ordered = ordered.ThenBy(order);
                }
                rows = ordered;
            }
            return rows.ToList();
        }

        /// <summary>null when nothing matches.</summary>
        public T First()
        {
            return ToList().FirstOrDefault();
        }
    }

    public class SugarInsertable<T> where T : class, new()
    {
        readonly SqlSugarClient client;
        readonly T entity;

        internal SugarInsertable(SqlSugarClient client, T entity)
        {
            this.client = client;
            this.entity = entity;
        }

        public int ExecuteCommand()
        {
            return Insert(false);
        }

        /// <summary>Returns the inserted object itself, its identity set.</summary>
        public T ExecuteReturnEntity()
        {
            Insert(true);
            return entity;
        }

        int Insert(bool setIdentity)
        {
            var columns = client.Columns(typeof(T));
            var stored = columns.Where(c => !c.IsIdentity).ToList();
            string sql = "insert into " + client.Quote(client.TableName(typeof(T))) + " (" + string.Join(",", stored.Select(c => client.Quote(c.Property.Name)))
                + ") values (" + string.Join(",", stored.Select((c, i) => "@p" + i)) + ")";
            EntityColumnInfo identity = columns.FirstOrDefault(c => c.IsIdentity);
            return client.Run(command =>
            {
                int count = command(sql, stored.Select(c => c.Property.GetValue(entity)).ToArray()).ExecuteNonQuery();
                if (setIdentity && identity != null)
                {
                    object id = command(client.IsSqlite ? "select last_insert_rowid()" : "select LAST_INSERT_ID()", new object[0]).ExecuteScalar();
                    identity.Property.SetValue(entity, Convert.ChangeType(id, identity.Property.PropertyType, CultureInfo.InvariantCulture));
                }
                return count;
            });
        }
    }

    public class SugarUpdateable<T> where T : class, new()
    {
        readonly SqlSugarClient client;
        readonly List<T> entities;

        internal SugarUpdateable(SqlSugarClient client, List<T> entities)
        {
            this.client = client;
            this.entities = entities;
        }

        public SugarUpdateable<T> ReSetValue(Action<T> setValue)
        {
            entities.ForEach(setValue);
            return this;
        }

        /// <summary>Writes every stored column, by primary key.</summary>
        public int ExecuteCommand()
        {
            var columns = client.Columns(typeof(T));
            var keys = columns.Where(c => c.IsPrimarykey).ToList();
            var values = columns.Where(c => !c.IsPrimarykey && !c.IsIdentity).ToList();
            string sql = "update " + client.Quote(client.TableName(typeof(T))) + " set " + string.Join(",", values.Select((c, i) => client.Quote(c.Property.Name) + "=@p" + i))
                + " where " + string.Join(" and ", keys.Select((c, i) => client.Quote(c.Property.Name) + "=@p" + (values.Count + i)));
            return client.Run(command => entities.Sum(entity => command(sql, values.Concat(keys).Select(c => c.Property.GetValue(entity)).ToArray()).ExecuteNonQuery()));
        }

        /// <summary>
        /// The update runs to completion on the calling thread before the task is returned, so the
        /// task is always already finished. SqlSugar runs the command asynchronously.
        /// </summary>
        public Task<int> ExecuteCommandAsync()
        {
            return Task.FromResult(ExecuteCommand());
        }
    }

    public class SugarDeleteable<T> where T : class, new()
    {
        readonly SqlSugarClient client;
        readonly T entity;

        internal SugarDeleteable(SqlSugarClient client, T entity)
        {
            this.client = client;
            this.entity = entity;
        }

        /// <summary>Deletes the row with the entity's primary key.</summary>
        public int ExecuteCommand()
        {
            var keys = client.Columns(typeof(T)).Where(c => c.IsPrimarykey).ToList();
            string sql = "delete from " + client.Quote(client.TableName(typeof(T))) + " where " + string.Join(" and ", keys.Select((c, i) => client.Quote(c.Property.Name) + "=@p" + i));
            return client.Execute(sql, keys.Select(c => c.Property.GetValue(entity)).ToArray());
        }
    }
}
