namespace QuaroZo
{
    /// <summary>
    /// Summary of one PLC. Nothing here keeps PointNomal plus PointWarn equal to PointTotal.
    /// Whoever fills the counts must keep them consistent.
    /// </summary>
    public class PlcDto
    {
        /// <summary>
        /// 项目编码
        /// </summary>
        public string OrgCode { get; set; }
        /// <summary>
        /// PLC编码
        /// </summary>
        public string PlcCode { get; set; }
        /// <summary>
        /// PLC名称
        /// </summary>
        public string PlcName { get; set; }

        /// <summary>
        /// PLC状态
        /// </summary>
        public int States { get; set; }

        /// <summary>
        /// 监控点数
        /// </summary>
        public int PointTotal { get; set; }
        /// <summary>
        /// 正常点数
        /// </summary>
        public int PointNomal { get; set; }
        /// <summary>
        /// 非正常点数
        /// </summary>
        public int PointWarn { get; set; }
    }
}
