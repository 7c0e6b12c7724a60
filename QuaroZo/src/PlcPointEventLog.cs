using System;

namespace QuaroZo
{
    /// <summary>
    /// 实时测点触发生成日志
    /// </summary>
    public class PlcPointEventLog
    {
        /// <summary>
        /// Id
        /// </summary>
        [SqlSugar.SugarColumn(IsIdentity = true, IsPrimaryKey = true)]
        public int Id { get; set; }


        /// <summary>
        ///  设备Code
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)")]
        public string DevCode { get; set; }

        /// <summary>
        /// 设备Name,关联好中文名称
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string DevNames { get; set; }
        /// <summary>
        /// 事件对应的测点Tag
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string PtTag { get; set; }
        /// <summary>
        /// 事件对应的测点名称
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string PtName { get; set; }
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
        /// 事件触发时间
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "DateTime")]
        public DateTime EvntTime { get; set; }


        /// <summary>
        /// 事件值
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string EvntVal { get; set; }

        /// <summary>
        /// 计算比较值1
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)", IsNullable = true)]
        public string Val1 { get; set; }

        /// <summary>
        /// 计算比较值2
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)", IsNullable = true)]
        public string Val2 { get; set; }

        /// <summary>
        /// 事件连接的其他测点的赋值集合
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(500)", IsNullable = true)]
        public string ConnectionVal { get; set; }

        /// <summary>
        /// E事件正常时间是否关联其他需要执行的事情
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)", IsNullable = true)]
        public string RunEvnt { get; set; }

        /// <summary>
        /// 事件描述
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(500)", IsNullable = true)]
        public string Description { get; set; }
        /// <summary>
        /// 机构编码
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string OrgCode { get; set; }

        /// <summary>
        /// 是否是正常事件的结束
        /// </summary>
        [SqlSugar.SugarColumn]
        public bool IsRun { get; set; }

        /// <summary>
        /// 是设备正常事件
        /// </summary>
        [SqlSugar.SugarColumn(IsNullable = true)]
        public bool IsNormal { get; set; }
        /// <summary>
        /// 备用字段
        /// </summary>
        [SqlSugar.SugarColumn(IsIgnore = true)]
        public string SpareField { get; set; }

    }
}
