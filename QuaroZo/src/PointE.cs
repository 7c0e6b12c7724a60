namespace QuaroZo
{
    /// <summary>
    /// 控制数据实体
    /// </summary>
    public class PointE
    {
        /// <summary>
        /// 采集点标签
        /// </summary>
        public string PtTag { get; set; }
        /// <summary>
        /// 采集数据值
        /// </summary>
        public string val { get; set; }
    }
}
