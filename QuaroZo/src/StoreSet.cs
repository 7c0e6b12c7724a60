using System.ComponentModel;
using SqlSugar;
namespace QuaroZo
{
    /// <summary>
    /// 存储设置实体
    /// </summary>
    public class StoreSet
    {
        /// <summary>
        /// 主键
        /// </summary>
        [Browsable(false)]
        [SugarColumn(IsPrimaryKey = true)]
        [DisplayName("主键ID")]
        [ReadOnly(true)]
        [DefaultValue(true)]
        public string Id { get; set; }


        /// <summary>
        /// MQTT服务器IP
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(50)")]
        [Category("1、MQTT服务器信息")]
        [DisplayName("IP地址")]
        [Description("请输入数据采集网管的IP")]
        public string MqttIP { get; set; }
        /// <summary>
        /// 服务器端口号
        /// </summary>
        [SugarColumn(ColumnDataType = "int")]
        [Category("1、MQTT服务器信息")]
        [DisplayName("端口号")]
        [Description("数据采集网管的MQTT服务器端口")]
        public int Mqttport { get; set; }
        /// <summary>
        /// 是否开启实时数据存储
        /// </summary>
        [SugarColumn(ColumnDataType = "bool")]
        [Category("2、功能开启设置")]
        [DisplayName("开启实时数据存储")]
        [Description("")]
        public bool IsOpenRealTimeData { get; set; }

        /// <summary>
        /// 是否开启日志数据存储
        /// </summary>
        [SugarColumn(ColumnDataType = "bool")]
        [Category("2、功能开启设置")]
        [DisplayName("开启日志数据存储")]
        [Description("")]
        public bool IsOpenTestData { get; set; }


        /// <summary>
        /// 是否锁定界面
        /// </summary>
        [SugarColumn(ColumnDataType = "bool")]
        [Browsable(false)]
        [Category("2、功能开启设置")]
        [DisplayName("是否锁定界面")]
        public bool Islock { get; set; }
    }
}
