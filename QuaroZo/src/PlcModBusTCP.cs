namespace QuaroZo
{
    /// <summary>
    /// ModBus的TCP协议的连接对象
    /// </summary>
    public class PlcModBusTCP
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
        /// 站号
        /// </summary>
        public int StationNum { get; set; }

        /// <summary>
        /// 地址位是否从0开始
        /// </summary>
        public bool StartWithZero { get; set; }
    }
}
