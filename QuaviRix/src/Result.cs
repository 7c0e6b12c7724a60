namespace QuaviRix
{
    /// <summary>
    /// 操作结果
    /// </summary>
    public class Result
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        public string msg { get; set; }

        /// <summary>
        /// 状态码：200成功，400找不到对象，404执行失败
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 数据（JSON文本）
        /// </summary>
        public string data { get; set; }

        /// <summary>
        /// 流Id
        /// </summary>
        public string Id { get; set; }
    }
}
