namespace QuaroZo
{
    /// <summary>
    /// 通过topic修改PLC的值
    /// </summary>
    public class TopicSetControl
    {
        /// <summary>
        /// plc站号
        /// </summary>
        public string PlcCode { get; set; }
        /// <summary>
        /// 通道地址
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// 通道数据类型
        /// </summary>
        public string DataType { get; set; }
        /// <summary>
        /// 写入值
        /// </summary>
        public string Val { get; set; }
    }
}
