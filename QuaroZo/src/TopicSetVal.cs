namespace QuaroZo
{
    /// <summary>
    /// topic设置控制
    /// </summary>
    public class TopicSetVal
    {
        /// <summary>
        /// code代码
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 写入值
        /// </summary>
        public string val { get; set; }
    }
}
