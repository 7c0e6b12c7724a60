using System.Collections.Generic;

namespace QuaroZo
{
    /// <summary>
    /// 数据发送对象
    /// </summary>
    public class SendData
    {
        /// <summary>
        /// 数据发送代码
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 数据发送对象
        /// </summary>
        public Dictionary<string, object> val { get; set; }
    }
}
