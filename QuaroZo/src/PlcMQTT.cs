namespace QuaroZo
{
    /// <summary>
    /// Mqtt连接信息
    /// </summary>
    public class PlcMQTT
    {

        /// <summary>
        /// IP地址
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// 端口号
        /// </summary>
        public int Port { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string PassWord { get; set; }

        /// <summary>
        /// 订阅的topic
        /// </summary>
        public string SubTopic { get; set; }
        /// <summary>
        /// 控制数据TOPIC
        /// </summary>
        public string ControlTopic { get; set; }
        
    }
}
