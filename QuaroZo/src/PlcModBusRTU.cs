namespace QuaroZo
{
    /// <summary>
    /// ModBus的RTU协议的串口连接对象
    /// </summary>
    public class PlcModBusRTU
    {
        /// <summary>
        /// 串口名称
        /// </summary>
        public string PortName { get; set; }

        /// <summary>
        /// 波特率
        /// </summary>
        public int BaudRate { get; set; }

        /// <summary>
        /// 数据位
        /// </summary>
        public int DataBits { get; set; }

        /// <summary>
        /// 停止位
        /// </summary>
        public int StopBits { get; set; }

        /// <summary>
        /// 校验位
        /// </summary>
        public int Parity { get; set; }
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
