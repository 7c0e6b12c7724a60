namespace QuaroZo
{
    /// <summary>
    /// One row per list column, holding its header text, code, width and sort position. Id is a
    /// database-generated identity.
    /// </summary>
    public class ListColums
    {

        /// <summary>
        /// Id
        /// </summary>
        [SqlSugar.SugarColumn(IsIdentity = true, IsPrimaryKey = true)]
        public int Id { get; set; }
        /// <summary>
        /// Getter & Setter for the ColumsName.
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)")]
        public string ColumsName { get; set; }
        /// <summary>
        /// Getter & Setter for the ColumsCode.
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)")]
        public string ColumsCode { get; set; }

        /// <summary>
        /// Getter & Setter for the ColumsWidth.
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)")]
        public int ColumsWidth { get; set; }
        /// <summary>
        /// Getter & Setter for the ColumsSort.
        /// </summary>
        [SqlSugar.SugarColumn(ColumnDataType = "varchar(20)")]
        public int ColumsSort { get; set; }



    }
}
