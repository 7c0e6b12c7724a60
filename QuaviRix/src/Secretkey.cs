namespace QuaviRix
{
    /// <summary>
    /// 授权信息，各字段为RSA加密文本
    /// </summary>
    public class Secretkey
    {
        /// <summary>
        /// 机器码
        /// </summary>
        public string MachineCode { get; set; }

        /// <summary>
        /// 有效日期
        /// </summary>
        public string EffectiveDate { get; set; }
    }
}
