/*
 * Enums shared across the application, each member carrying a Description attribute with its
 * Chinese display label; BaseDataLib imports them with using static.
 */
namespace QuaviRix
{
    public class BaseEnum
    {
        /// <summary>
        /// 弹窗颜色
        /// </summary>
        public enum MsgIco
        {
            [System.ComponentModel.Description("成功")]
            success,
            [System.ComponentModel.Description("错误")]
            wrong,
            [System.ComponentModel.Description("警告")]
            warn,
            /// <summary>
            /// Has the same Description as warn, so a lookup by label cannot tell the two apart.
            /// </summary>
            [System.ComponentModel.Description("警告")]
            pointout,
            [System.ComponentModel.Description("新闻")]
            news

        }

        /// <summary>
        /// 弹窗按钮样式
        /// </summary>
        public enum MsgButtons
        {
            [System.ComponentModel.Description("确认")]
            ok,
            [System.ComponentModel.Description("确认取消")]
            YesNo

        }

        /// <summary>
        /// 数据源
        /// </summary>
        public enum DataSource
        {
            /// <summary>
            /// These members are named by their own Chinese labels, so the name and the Description
            /// match.
            /// </summary>
            [System.ComponentModel.Description("实时采集")]
            实时采集,
            [System.ComponentModel.Description("模拟生成")]
            模拟生成
        }

        /// <summary>
        /// 数据库类型
        /// </summary>
        public enum DataBaseType
        {
            [System.ComponentModel.Description("SqlServer")]
            SqlServer,
            [System.ComponentModel.Description("Oracle")]
            Oracle,
            [System.ComponentModel.Description("MySql")]
            MySql,
            [System.ComponentModel.Description("SqLite")]
            SqLite
        }
        
        /// <summary>
        /// The explicit values 0, 1 and 2 fix what each parity member yields when cast to int.
        /// </summary>
        public enum DataParity
        {
            [System.ComponentModel.Description("无")]
            无 = 0,
            [System.ComponentModel.Description("奇")]
            奇 = 1,
            [System.ComponentModel.Description("偶")]
            偶 = 2
        }
    }
}
