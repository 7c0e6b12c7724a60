using System;

namespace QuaroZo
{
    /// <summary>
    /// 测点事件监测任务
    /// </summary>
    public class PlcPointEventTask
    {
        /// <summary>
        /// 事件ID
        /// </summary>
        public int EvntID { get; set; }
        /// <summary>
        /// 测点TAG
        /// </summary>
        public string PtTag { get; set; }

        /// <summary>
        /// 相加测点事件类型
        /// </summary>
        public string PtTagEvntClass { get; set; }

        /// <summary>
        /// 测点对象
        /// </summary>
        public PlcPoint currentPt { get; set; }
        /// <summary>
        /// 事件对象
        /// </summary>
        public PlcPointEvent currentEvnt { get; set; }

        /// <summary>
        /// 任务创建时间
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        ///  是否已经跑过事件
        /// </summary>
        public bool IsRun { get; set; }
        /// <summary>
        /// 是否是持续性异常事件
        /// </summary>
        public bool IsEventLoop { get; set; }
    }
}
