namespace QuaroZo
{
    /// <summary>
    /// 实时测点触发
    /// </summary>
    public class PlcPointEvent
    {
        /// <summary>
        /// Id
        /// </summary>
        [SqlSugar.SugarColumn(IsIdentity = true, IsPrimaryKey = true)]
        public int Id { get; set; }
        /// <summary>
        /// 测点ID
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "int")]
        public int PtID { get; set; }
        /// <summary>
        /// 事件类别
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)")]
        public string EvntClass { get; set; }
        /// <summary>
        /// 事件名称
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)")]
        public string EvntName { get; set; }


        /// <summary>
        /// 事件持续时间，可以为0
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "int")]
        public int EvntPeriod { get; set; }

        /// <summary>
        /// 事件延迟时间
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "int")]
        public int EvntDelayTime { get; set; }

        /// <summary>
        /// E事件正常时间是否关联其他需要执行的事情
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)",IsNullable =true)]
        public string RunEvnt { get; set; }

        /// <summary>
        /// 事件触发时连接的需要操作的测点用“，”分开
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(5000)", IsNullable = true)]
        public string ConnectionPoint { get; set; }
        /// <summary>
        /// 事件描述
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(500)", IsNullable = true)]
        public string EvntDescription { get; set; }
        /// <summary>
        /// 操作符
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)", IsNullable = true)]
        public string Operator1 { get; set; }

        /// <summary>
        /// 判断阈值
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)", IsNullable = true)]
        public string Val1 { get; set; }

        /// <summary>
        /// 条件判断符 and or
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)", IsNullable = true)]
        public string andOr { get; set; }

        /// <summary>
        /// 操作符
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)", IsNullable = true)]
        public string Operator2 { get; set; }
        
        /// <summary>
        /// 判断阈值
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)", IsNullable = true)]
        public string Val2 { get; set; }

        /// <summary>
        /// 测点排序
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "int", IsNullable = true)]
        public int Orderby { get; set; }


        /// <summary>
        /// 是否是设备正常状态的结束事件：写人后关闭该轮次的正常状态
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "bool", IsNullable = true)]
        public bool IsNormal { get; set; }


        /// <summary>
        /// 备用字段
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)", IsNullable = true)]
        public string SpareField { get; set; }

        /// <summary>
        /// 是否是循环生成设备正常状态事件
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "bool")]
        public bool IsEventLoop { get; set; }

    }
}
