/*
 * Maps one row of a SqlSugar user table: login name, password, display name, type, sex, and an
 * IsMark flag with its own separate password.
 */
using SqlSugar;

namespace QuaroZo
{
    /// <summary>
    /// Id is an identity key assigned on insert. Password and MarkPassWord are plain varchar(50)
    /// columns, so any assigned string is stored unchanged up to that width. UserType and UserSex
    /// are free text, not enums, so any value that fits the column is accepted.
    /// </summary>
    public class User
    {
        /// <summary>
        /// 主键
        /// </summary>
        [SugarColumn(IsIdentity = true, IsPrimaryKey = true)]
        public int Id { get; set; }
        /// <summary>
        /// 工号，用户登录
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string LoginName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string Password { get; set; }
        /// <summary>
        /// 用户姓名
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string UserName { get; set; }



        /// <summary>
        /// 用户类型
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string UserType { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(20)")]
        public string UserSex { get; set; }




        /// <summary>
        /// 标记为标记考勤员
        /// </summary>
        [SugarColumn(ColumnDataType = "bool")]
        public bool IsMark { get; set; }

        /// <summary>
        /// 标记密码
        /// </summary>
        [SugarColumn(ColumnDataType = "varchar(50)")]
        public string MarkPassWord { get; set; }


    }
}
