using SqlSugar;
namespace QuaroZo
{
    /// <summary>
    /// Gateway-wide system settings stored as a table row. A new instance starts with every int at
    /// 0 and every bool false. So SendDataType selects MQTT, SendDataWay selects timed-interval
    /// push, and RefreshRate, StoreCycle, TransferPeriod, EventLogCycle, HistoryCycle and SaveDays
    /// are all zero, with no feature switched on. The cycle fields carry no unit here, so check
    /// their readers before changing values. OrgCode, DeviceMark and DeviceVersion are limited to
    /// 20 characters.
    /// </summary>
    public class SysInfo
    {

        /// <summary>
        /// Identity primary key filled in by the database on insert; leave it unset when adding a
        /// row.
        /// </summary>
        [SugarColumn(IsIdentity = true, IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>
        /// 系统名称
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(200)")]
        public string SysName { get; set; }
        /// <summary>
        /// 组织编码
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(20)")]
        public string OrgCode { get; set; }

        /// <summary>
        /// 组织名称名称
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string OrgName { get; set; }

        /// <summary>
        /// Socket传输实时数据端口
        /// </summary>
        [SugarColumn(ColumnDataType = "int")]
        public int SocketPort { get; set; }
        /// <summary>
        ///是否自动连接PLC
        /// </summary>
        [SugarColumn(ColumnDataType = "bool")]
        public bool AutoLink { get; set; }
        /// <summary>
        ///是否推送实时数据到云端平台
        /// </summary>
        [SugarColumn(ColumnDataType = "bool")]
        public bool IsPush { get; set; }


        /// <summary>
        ///数据刷新速率
        /// </summary>
        [SugarColumn(ColumnDataType = "int")]
        public int RefreshRate { get; set; }


        /// <summary>
        ///是否本地存储
        /// </summary>
        [SugarColumn(ColumnDataType = "bool")]
        public bool IsLocalStore { get; set; }
        /// <summary>
        ///存储周期
        /// </summary>
        [SugarColumn(ColumnDataType = "int")]
        public int StoreCycle { get; set; }
        /// <summary>
        ///上传周期
        /// </summary>
        [SugarColumn(ColumnDataType = "int")]
        public int TransferPeriod { get; set; }
        /// <summary>
        ///是否存储报警数据
        /// </summary>
        [SugarColumn(ColumnDataType = "bool")]
        public bool IsEventLog { get; set; }
        /// <summary>
        /// 是否保存报警数据到Sql数据库
        /// </summary>
        [SugarColumn(ColumnDataType = "bool")]
        public bool IsEventStore { get; set; }
        /// <summary>
        ///事件周期
        /// </summary>
        [SugarColumn(ColumnDataType = "int")]
        public int EventLogCycle { get; set; }


        /// <summary>
        ///是否存储历史数据
        /// </summary>
        [SugarColumn(ColumnDataType = "bool")]
        public bool IsHistoryData { get; set; }
        /// <summary>
        ///历史数据存储间隔
        /// </summary>
        [SugarColumn(ColumnDataType = "int")]
        public int HistoryCycle { get; set; }


        /// <summary>
        /// 是否启用Redis
        /// </summary>
        [SugarColumn(ColumnDataType = "bool")]
        public bool EnableRedis { get; set; }

        /// <summary>
        /// Redis连接字符串
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(200)")]
        public string RedisConnectionString { get; set; }


        /// <summary>
        /// 数据在数据集中时间最长保存多少天
        /// </summary>
        [SugarColumn(ColumnDataType = "int")]
        public int SaveDays { get; set; }

        /// <summary>
        /// 推送到云端平台的数据方式:0--mqtt   1--http  
        /// </summary>
        [SugarColumn(ColumnDataType = "int")]
        public int SendDataType { get; set; }

        /// <summary>
        /// 推送云端数据：0 定时间隔推送     1：IOT平台实时推送   
        /// </summary>
        [SugarColumn(ColumnDataType = "int")]
        public int SendDataWay { get; set; }

        /// <summary>
        /// 分表字段配置
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(200)")]
        public string OrderByField { get; set; }

        /// <summary>
        /// 设备ID
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(20)")]
        public string DeviceMark { get; set; }


        /// <summary>
        /// 设备版本
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(20)")]
        public string DeviceVersion { get; set; }
    }


}
