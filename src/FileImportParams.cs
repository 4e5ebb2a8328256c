using System.Collections.Generic;

namespace LiDaSt
{
    /// <summary>
    /// Parameters of one import: the target table, the source file and the mapping of the file's
    /// columns to table columns. Read and written as XML by <see cref="FileImport"/>.
    /// </summary>
    public class FileImportParams
    {
        public string TableName { get; set; }
        public string FileName { get; set; }
        public List<ColumnInfo> Columns { get; set; } = new List<ColumnInfo>();
        /// <summary>
        /// Separators of a text file; null splits on white space.
        /// </summary>
        public char[] Separators { get; set; }
        /// <summary>
        /// 1-based rows; 0 means no title row, DataEndRow 0 no limit.
        /// </summary>
        public int TitleRow { get; set; }
        public int DataStartRow { get; set; }
        public int DataEndRow { get; set; }
        /// <summary>
        /// 0 means one commit at the end.
        /// </summary>
        public int CommitAfterRows { get; set; }
        /// <summary>
        /// Exact date format of text cells; null lets the current culture parse them.
        /// </summary>
        public string DateFormat { get; set; }
        public bool AutoCreateColumns { get; set; }
    }

    /// <summary>
    /// Maps the file column titled ColumnName to the table column TableColumnName.
    /// </summary>
    public class ColumnInfo
    {
        public string ColumnName { get; set; }
        public string TableColumnName { get; set; }
        public ColumnType ColumnType { get; set; }
        /// <summary>
        /// 1-based column in the file; 0 until the title row has located it.
        /// </summary>
        public int ColumnNo { get; set; }
    }
}
