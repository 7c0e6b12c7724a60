/*
 * Defines a measuring point of a device as a SqlSugar entity. It keeps where the point sits in the
 * device's address space, which device owns it, how raw values are converted each way, and how
 * values are simulated. Address, bit and array ranges are stored as int start/end pairs; for M0.0,
 * AddressStart and BitStart are both 0, and for Word[0~149], MsgStart is 0 and MsgEnd is 149.
 * List, from System.Collections.Generic, is needed only for the EventList property.
 */
using System.Collections.Generic;

namespace QuaroZo
{
    /// <summary>
    /// Only PtGroupTwo and Remarks are marked IsNullable among the mapped columns. The simulation
    /// bounds, fixed value and formulas are varchar, so code using them has to parse the text.
    /// CreateWay holds the codes 1 to 4 listed in its comment. FormulaJX pairs with DecPoint and
    /// FormulaFK with SecPoint. The IsIgnore members (PtVal, PtRealVal, PtDateTime, States,
    /// IndexID, EventList) are not persisted and are lost when the point is reloaded. EventList has
    /// no initializer, so it is null until it is assigned.
    /// </summary>
    public class PlcPoint
    {
        /// <summary>
        /// Id
        /// </summary>
        [SqlSugar.SugarColumn(IsIdentity = true, IsPrimaryKey = true)]
        public int Id { get; set; }
        /// <summary>
        /// 测点名称
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string PtName { get; set; }
        /// <summary>
        /// 测点数据Tag
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string PtTag { get; set; }

        /// <summary>
        /// 测点分组
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string PtGroup { get; set; }

        /// <summary>
        /// 楼层
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)",IsNullable =true)]
        public string PtGroupTwo { get; set; }

        /// <summary>
        /// 数据类型
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)")]
        public string PtDataType { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(200)", IsNullable = true)]
        public string Remarks { get; set; }

        /// <summary>
        /// 地址起始位置；M0.0中的数字0
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "int")]
        public int AddressStart { get; set; }

        /// <summary>
        /// 地址结束位置
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "int")]
        public int AddressEnd { get; set; }

        /// <summary>
        /// 位起始位置：M0.0中的数字0
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "int")]
        public int BitStart { get; set; }

        /// <summary>
        /// 位结束位置
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "int")]
        public int BitEnd { get; set; }

        /// <summary>
        /// 数组起始位置:Word[0~149]这种类型中的数字0
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "int")]
        public int MsgStart { get; set; }
        /// <summary>
        ///数组结束位置 Word[0~149]这种类型中的数字149
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "int")]
        public int MsgEnd { get; set; }

        /// <summary>
        /// 所属设备的ID
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "int")]
        public int DevId { get; set; }
        /// <summary>
        ///  所属设备的CODE
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string DevCode { get; set; }

        /// <summary>
        /// 所属设备的NAME ，保存了中文的
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string DevNames { get; set; }

        /// <summary>
        /// 测点状态：只读或可读可写
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)")]
        public string PtReadonly { get; set; }

        /// <summary>
        /// 计算公式
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(200)")]
        public string FormulaJX { get; set; }
        /// <summary>
        /// 保留小数点
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "int")]
        public int DecPoint { get; set; }

        /// <summary>
        /// 计算公式备注
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(500)")]
        public string RemarksJX { get; set; }
        /// <summary>
        /// 反解公式
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(200)")]
        public string FormulaFK { get; set; }
        /// <summary>
        /// 保留小数点
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "int")]
        public int SecPoint { get; set; }

        /// <summary>
        /// 反解公式备注
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(500)")]
        public string RemarksFK { get; set; }

        /// <summary>
        /// 模拟开关默认False
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "bool")]
        public bool SimulateSwitch { get; set; }

        /// <summary>
        /// 仿真生成条件
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(500)")]
        public string CreateCondition { get; set; }
        /// <summary>
        /// 仿真生成值的最小值
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string SimulateMinVal { get; set; }
        /// <summary>
        /// 仿真生成值的最大值
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string SimulateMaxVal { get; set; }
        /// <summary>
        /// 1:固定值；2：随机数；3：公式模拟；4：建议模拟
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "int")]
        public int CreateWay { get; set; }
        /// <summary>
        /// 固定值模拟的值
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string FixedVal { get; set; }


        /// <summary>
        /// 是否是持续性发生
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "bool")]
        public bool IsCirculate { get; set; }
        /// <summary>
        ///模拟公式
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(500)")]
        public string SimulateFormula { get; set; }
        /// <summary>
        /// 点（传感器）报警状态 M100.1  M100.2
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string SimulateRegister { get; set; }


        /// <summary>
        /// TAG别名，TAG别名不能重复
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(50)")]
        public string PtTagAlias { get; set; }

        /// <summary>
        /// 外部Key
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(100)")]
        public string ExternalKey { get; set; }

        /// <summary>
        /// 外部值
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(100)")]
        public string ExternalVal { get; set; }

        /// <summary>
        /// 测点实时数值
        /// </summary>
        [SqlSugar.SugarColumn(IsIgnore = true)]
        public string PtVal { get; set; }

        /// <summary>
        /// 实时原始值
        /// </summary>
        [SqlSugar.SugarColumn(IsIgnore = true)]
        public string PtRealVal { get; set; }

        /// <summary>
        /// 测点数值对应的时间
        /// </summary>
        [SqlSugar.SugarColumn(IsIgnore = true)]
        public string PtDateTime { get; set; }

        /// <summary>
        /// 状态码
        /// </summary>
        [SqlSugar.SugarColumn(IsIgnore = true)]
        public int States { get; set; }
        /// <summary>
        /// 标号
        /// </summary>
        [SqlSugar.SugarColumn(IsIgnore = true)]
        public int IndexID { get; set; }

        /// <summary>
        /// 事件集合
        /// </summary>
        [SqlSugar.SugarColumn(IsIgnore =true)]
        public List<PlcPointEvent>  EventList { get; set; }
    }
}
