/*
 * Imports rows from a CSV or Excel file into a database through a DBDataWriter, driven by a
 * FileImportParams object that is either set directly or loaded from XML by ReadParamsFromXML, and
 * that WriteParamsToXML can save back. Import picks a nested reader by file extension and walks
 * the file line by line with a 1-based counter. On the title row it maps header names to column
 * numbers; each later data row has its cells converted by column type in AddValue and handed to
 * the writer, with commits in batches. An optional ImportConsistencyChecker can warn about, skip
 * or abort rows, and problems are collected in Messages rather than thrown. The GetValue helpers
 * let a checker read cells by header name once the title row has set the column numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Data.OleDb;

using MSUtil;


namespace LiDaSt
{
    public class FileImport 
    {
        /// <summary>
        /// Optional per-row checker; when null every data row goes straight to the writer. Import
        /// calls Reset on it at the start of each run.
        /// </summary>
        private ImportConsistencyChecker _checker = null;

        public FileImport(ImportConsistencyChecker checker = null)
        {
            _checker = checker;
        }

        /// <summary>
        /// Import initialises and commits the writer but never closes it, so this is where its
        /// resources are released after the last import.
        /// </summary>
        public void Close()
        {
            if (DBDataWriter != null)
                DBDataWriter.Close();
        }

        // ImportParameters
        //
        public FileImportParams Params { get; set; }

        // DataWriter
        //
        public DBDataWriter DBDataWriter { get; set; }



        /// <summary>
        /// Accepts a letter followed only by letters, digits or underscores, so "Order_2" passes
        /// while "2nd" or "my col" fail; both validators share it, and IsMatch throws
        /// ArgumentNullException for a null name.
        /// </summary>
        private static Regex _reSQLName = new Regex(@"^[A-Za-z][A-Za-z0-9_]*$");

        /// <summary>
        /// Checks for invalid property names that could lead to sql injection.
        /// </summary>
        private bool ValidateTableName(string tablename)
        {
            return _reSQLName.IsMatch(tablename);
        }


        /// <summary>
        /// Checks for invalid property names that could lead to sql injection.
        /// </summary>
        private bool ValidateColumnName(string columnname)
        {
            return _reSQLName.IsMatch(columnname);
        }




        /// <summary>
        /// Reads conversion table XML file.
        /// </summary>
        /// <param name="path">file name (with path) of conversion table file</param>
        /// <returns>true, if successful</returns>
        public bool ReadParamsFromXML(string path)
        {
            bool ok = false;

            FileStream fs = null;
            TextReader tr = null;
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(FileImportParams));
                fs = new FileStream(path, FileMode.Open);
                tr = new StreamReader(fs);
                // Params is assigned before the names are checked, so after a rejected name it
                // still holds the loaded values while the method returns false.
                Params = (FileImportParams)xs.Deserialize(tr);

                // validate table name and column names
                //
                if (!ValidateTableName(Params.TableName))
                    throw new ArgumentException("Illegal table name", Params.TableName);

                // Only TableColumnName is checked here; columns created later from a title row are
                // checked by Import when they are added.
                foreach (ColumnInfo ci in Params.Columns)
                    if (!ValidateColumnName(ci.TableColumnName))
                        throw new ArgumentException("Illegal column name", ci.TableColumnName);
                ok = true;
            }
            catch (Exception exc)
            {
                // Any failure, including a rejected name, ends here: outside testing it is
                // reported and false is returned, while with IsTesting set HandleException
                // rethrows instead.
                HandleException(exc, "Error reading params.");
            }
            finally
            {
                // Closing the StreamReader also closes the FileStream it wraps, so the stream is
                // closed directly only when the reader was never created.
                if (tr != null)
                    tr.Close();
                else if (fs != null)
                    fs.Close();
            }
            return ok;

        }


        /// <param name="path">file name (with path) of conversion table file</param>
        /// <returns>true, if successful</returns>
        public bool WriteParamsToXML(string path)
        {
            bool ok = false;
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(FileImportParams));

                var settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = "  ";
                settings.Encoding = new UnicodeEncoding(false, false);
                settings.OmitXmlDeclaration = true;
                // The XML is built in memory with two-space indentation and no declaration, then
                // written in one step, creating or overwriting the file at path.
                StringBuilder sb = new StringBuilder();
                using (var xw = XmlWriter.Create(sb, settings))
                {
                    xs.Serialize(xw, Params);
                }
                string xmlstr = sb.ToString();
                File.WriteAllText(path, xmlstr);

                ok = true;
            }
            catch (Exception exc)
            {
                // Same error route as reading: false when not testing, rethrown when IsTesting is
                // set.
                HandleException(exc, "Error writing params.");
            }
            return ok;
        }


        private bool IsExcelFile(string fileName)
        {
            // GetExtension keeps the leading dot, so "Data.XLSX" gives ".xlsx" and counts as
            // Excel; every other extension, including none, is read as CSV.
            string s = System.IO.Path.GetExtension(fileName).ToLower();
            return s == ".xls" || s == ".xlsx";
        }


        /// <summary>
        /// Import file
        /// </summary>
        /// <returns>true, if successful</returns>
        public bool Import()
        {
            bool result;
            bool ok;
            int lines;
            int linesToCommit;
            FileReader fr;

            // A missing file is reported straight to the user and not through Messages, which then
            // keeps the entries of the previous run.
            if (!File.Exists(Params.FileName))
            {
                Utility.ShowError(String.Format("File not found: {0}", Params.FileName));
                return false;
            }
            result = false;
            ok = true;
            lines = 0;
            linesToCommit = 0;
            // The counters and DataRows restart at zero on every call, but ColumnNo values set by
            // an earlier title row stay in Params.
            DataRows = 0;

            Debug.Assert(DBDataWriter != null);
            // The writer is initialised with this instance before any row reaches it, so
            // DBDataWriter must be set before Import is called.
            DBDataWriter.Init(this);

            Messages.Clear();

            fr = null;
            if (IsExcelFile(Params.FileName))
                fr = new ExcelFileReader();
            else
            {
                fr = new CSVFileReader
                {
                    Separators = Params.Separators
                };
            }
            fr.FileName = Params.FileName;

            if (_checker != null)
                _checker.Reset();
            try
            {
                bool fatalError = false;
                // When Open returns false no line is read, but the commit steps after the loop
                // still run.
                if (fr.Open())
                {
                    while (true)
                    {
                        // lines counts every physical line, including empty ones that are skipped,
                        // so TitleRow, DataStartRow, DataEndRow and the row numbers in messages
                        // all refer to file lines starting at 1.
                        ++lines;
                        // DataEndRow 0 means no limit; with DataEndRow 10 the loop stops when
                        // lines reaches 11, before that line is read.
                        if (Params.DataEndRow != 0 && lines > Params.DataEndRow)
                        {
                            break;
                        }
                        object[] values = fr.ReadLine();
                        // null marks the end of the file for both readers, while a zero-length
                        // array is an empty CSV line.
                        if (values == null)
                        {
                            break;
                        }
                        if (values.Length == 0)
                            continue;

                        // A TitleRow of 0 never matches because lines starts at 1; then no header
                        // mapping happens and every column keeps the ColumnNo it already has. The
                        // title row itself and lines before DataStartRow are never treated as
                        // data.
                        if (lines == Params.TitleRow)
                        {
                            // read column names from title row:
                            // Find column info for each column and set column number,
                            // if no such column info exists, we create a new column info
                            // and add it to the list of parameters.
                            //
                            for (int nCol = 0; nCol < values.Length; ++nCol)
                            {
                                // null header cells are skipped, so their file column stays
                                // unmapped.
                                if (values[nCol] == null)
                                    continue;

                                // Header text is matched against ColumnName exactly and
                                // case-sensitively.
                                ColumnInfo ci = Params.Columns.Find(
                                    ((ColumnInfo c) => c.ColumnName == values[nCol].ToString()));
                                if (ci != null)
                                {
                                    // ColumnNo is 1-based. A column already mapped to another
                                    // position makes the header ambiguous: a header "Id" in file
                                    // columns 2 and 5 sets ColumnNo 2 first and throws at column
                                    // 5, also when the column was auto-created at 2; the exception
                                    // is caught by the handler below and ends the import.
                                    if (ci.ColumnNo != 0 && ci.ColumnNo != nCol + 1)
                                        throw new ArgumentException("Ambiguous column definition", values[nCol].ToString());
                                    ci.ColumnNo = nCol + 1;
                                }
                                else if (Params.AutoCreateColumns)
                                {
                                    // Auto-created columns use the header text as table column
                                    // name, so it is validated like names from XML, and they are
                                    // always typed String.
                                    if (!ValidateColumnName(values[nCol].ToString()))
                                        throw new ArgumentException("Illegal column name", values[nCol].ToString());
                                    Params.Columns.Add(
                                        new ColumnInfo()
                                        {
                                            ColumnNo = nCol + 1,
                                            ColumnName = values[nCol].ToString(),
                                            TableColumnName = values[nCol].ToString(),
                                            ColumnType = ColumnType.String
                                        });
                                }
                            }
                            // Each configured column that no header matched is reported as a
                            // warning; a column with ColumnNo 0 is left out of every data row.
                            foreach (ColumnInfo ci in Params.Columns)
                                if (ci.ColumnNo == 0)
                                    Warning(String.Format("Column '{0}' not found in file.", ci.ColumnName));
                        }
                        else if (lines >= Params.DataStartRow)
                        {
                            // process data row:
                            // go through all columns and write values to database columns
                            //
                            if (_checker != null)
                            {
                                // The checker sees the raw row before any conversion. FatalError
                                // stops reading and also skips the commit of rows pending below;
                                // Error drops only this row before it is started in the writer;
                                // Warning is logged and the row is still written.
                                string msg = string.Empty;
                                var r = _checker.CheckRow(this, values, ref msg);
                                if (r == ImportConsistencyChecker.CheckRowResult.FatalError)
                                {
                                    Error(String.Format("Fatal error in row {0}: {1}. Import aborted.", lines, msg));
                                    fatalError = true;
                                    ok = false;
                                    break;
                                }
                                else if (r == ImportConsistencyChecker.CheckRowResult.Error)
                                {
                                    Error(String.Format("Error in row {0}: {1}. Line ignored.", lines, msg));
                                    ok = false;
                                    continue;
                                }
                                else if (r == ImportConsistencyChecker.CheckRowResult.Warning)
                                {
                                    Warning(String.Format("Warning in row {0}: {1}", lines, msg));
                                }
                            }

                            // rowFailed collects conversion failures across all columns, so one
                            // bad cell fails the whole row while the other columns still get a
                            // value or a null.
                            bool rowFailed = false;
                            DBDataWriter.StartRow();
                            foreach (ColumnInfo ci in Params.Columns)
                            {
                                // Only columns with a non-zero ColumnType and a mapped ColumnNo
                                // take part; all others get nothing, not even a null.
                                if (ci.ColumnType != 0 && ci.ColumnNo != 0)
                                {
                                    bool added = false;
                                    // A short line, for example three fields when ColumnNo is 5,
                                    // gives a null instead of an error.
                                    if (ci.ColumnNo <= values.Length)
                                    {
                                        object value = values[ci.ColumnNo - 1];

                                        // null and the empty string both become a database null;
                                        // they are not converted and never fail a row.
                                        if (value != null && !(value is string && (string)value == ""))
                                        {
                                            added = AddValue(ci, values[ci.ColumnNo - 1]);
                                            if (!added)
                                            {
                                                Error(String.Format("line {0}, column {1}: Value '{2}' could not be converted. column: '{3}'; expected type: '{4}'",
                                                        lines, ci.ColumnNo, values[ci.ColumnNo - 1], ci.ColumnName, ci.ColumnType));
                                                rowFailed = true;
                                            }
                                        }
                                    }
                                    // Any cell that was not added, whether missing, empty or not
                                    // convertible, is written as null.
                                    if (!added)
                                        DBDataWriter.AddValueNull();
                                }
                            }
                            // EndRow is told whether any cell failed; only a row without failures
                            // counts toward DataRows and the commit batch.
                            DBDataWriter.EndRow(rowFailed);
                            if (!rowFailed)
                            {
                                ++DataRows;

                                ++linesToCommit;
                                // With CommitAfterRows 100, Commit runs after every 100th
                                // successfully written row; 0 leaves all commits to the end.
                                if (Params.CommitAfterRows != 0 &&
                                    linesToCommit >= Params.CommitAfterRows)
                                {
                                    // A failed commit is logged, fails the import and reading
                                    // goes on; the counter is reset anyway, so those rows are not
                                    // committed again.
                                    try
                                    {
                                        if (!DBDataWriter.Commit())
                                        {
                                            Error(String.Format("committing line {0}", lines));
                                            ok = false;
                                        }
                                    }
                                    catch (System.Exception exc)
                                    {
                                        Error(String.Format("Error committing line {0}: {1}",
                                            lines, exc.Message));
                                        ok = false;
                                    }
                                    linesToCommit = 0;
                                }
                            }
                            else
                                ok = false;
                        }
                    }
                }


                // After a fatal checker error the rows pending since the last commit are not
                // committed here.
                if (!fatalError)
                {
                    if (linesToCommit > 0)
                        if (!DBDataWriter.Commit())
                        {
                            Error("Commit.");
                            ok = false;
                        }
                }


                // FinalCommit runs even after a fatal error and receives ok, so the writer learns
                // whether anything failed during the run.
                if (!DBDataWriter.FinalCommit(ok))
                {
                    Error("Final Commit.");
                    ok = false;
                }
                // True only if no checker, conversion or commit error was recorded; warnings do
                // not change it.
                result = ok;

            }
            catch (Exception exc)
            {
                // An exception, such as an ambiguous or illegal header, skips the remaining
                // commits and leaves result false.
                HandleException(exc, "Error reading file");
            }
            finally
            {
                // The reader is closed on every path, including after an exception.
                if (fr != null)
                    fr.Close();
            }


            return result;
        }


        /// <summary>
        /// Removes one pair of double quotes only when the text starts and ends with one: "abc" in
        /// quotes becomes abc, ""x"" becomes "x", and a lone quote character stays as it is.
        /// </summary>
        private string StripQuotationMarks(string s)
        {
            if (s.Length >= 2 && s[0] == '\"' && s[s.Length - 1] == '\"')
                s = s.Substring(1, s.Length - 2);
            return s;
        }



        /// <summary>
        /// Converts one non-null, non-empty cell to the column's type and passes it to the writer;
        /// false means the conversion failed or the writer's AddValue returned false, and the
        /// caller then writes a null.
        /// </summary>
        private bool AddValue(ColumnInfo ci, object value)
        {
            Debug.Assert(value != null);

            bool targetTypeOk = false;
            switch (ci.ColumnType)
            {
            // Ignore reports success without writing anything, so the caller adds no null either
            // and the row gets no value for this column.
            case ColumnType.Ignore:
                targetTypeOk = true;
                break;
            case ColumnType.Int:
                {
                    int? n = null;
                    if (value is int)
                        n = (int) value;
                    else
                    {
                        // Quotes and spaces are trimmed from both ends, so " 42 " in quotes parses
                        // as 42. A double such as 3.0 turns into "3" and parses, while 3.5 fails
                        // the row; parsing uses the current culture.
                        string s = value.ToString().Trim( new char[]{'\"', ' '});
                        
                        int i;
                        if (Int32.TryParse(s, out i))
                            n = i;
                    }
                    if (n != null)
                        targetTypeOk = DBDataWriter.AddValue((int)n);
                }
                break;
            case ColumnType.Float:
                {
                    double? d = null;
                    if (value is double)
                        d = (double)value;
                    else
                    {
                        string s = value.ToString().Trim(new char[] { '\"', ' ' });
                        // A leading separator gets a zero in front, so ".5" becomes "0.5" and ",5"
                        // becomes "0,5"; whether either parses depends on the current culture used
                        // by Double.TryParse.
                        if (s.Length >= 1 && (s[0] == '.' || s[0] == ','))
                            s = s.Insert(0, "0");
                        double d1;
                        if (Double.TryParse(s, out d1))
                            d = d1;
                    }
                    if (d != null)
                        targetTypeOk = DBDataWriter.AddValue((double)d);
                }
                break;
            case ColumnType.Date:
                {
                    DateTime? dt = null;
                    if (value is DateTime)
                        dt = (DateTime)value;
                    else
                    {
                        DateTime dt1 = default(DateTime);
                        string s = value.ToString();
                        bool ok = false;
                        // Without DateFormat the text is parsed loosely in the current culture;
                        // with it, only that exact pattern is accepted, read with the invariant
                        // culture.
                        if (Params.DateFormat == null && DateTime.TryParse(s, out dt1))
                            ok = true;
                        else if (Params.DateFormat != null && DateTime.TryParseExact(s, Params.DateFormat,
                                    System.Globalization.CultureInfo.InvariantCulture,
                                    System.Globalization.DateTimeStyles.None,
                                    out dt1))
                            ok = true;

                        if (ok)
                            dt = dt1;
                    }
                    if (dt != null)
                        targetTypeOk = DBDataWriter.AddValue((DateTime)dt);
                }
                break;
            case ColumnType.String:
                {
                    // Strings need no conversion, so apart from the writer's own result nothing
                    // can fail here.
                    string s = StripQuotationMarks( value.ToString());
                    targetTypeOk = DBDataWriter.AddValue(s);
                }
                break;
            default:
                // Any ColumnType not handled above asserts in debug builds and returns false,
                // which fails the row.
                Debug.Assert(false);
                break;
            }

            return targetTypeOk;

        }



        /// <summary>
        /// Outside testing the exception goes to the shared handler and the calling method returns
        /// false; with IsTesting set it is rethrown so a test sees it.
        /// </summary>
        private void HandleException(Exception exc, string msg)
        {
            if (!IsTesting)
                Utility.HandleException(exc, msg);
            else
                throw exc;
        }


        /// <summary>
        /// Warnings and errors are only collected; nothing in this class displays them.
        /// </summary>
        private void Warning(string msg)
        {
            Messages.Add(
                new Message
                {
                    Severity = Logger.Severity.WARNING,
                    Text = msg
                });
        }


        private void Error(string msg)
        {
            Messages.Add(
                new Message
                {
                    Severity = Logger.Severity.ERROR,
                    Text = msg
                });
        }


        /// <summary>
        /// Switches HandleException from reporting errors to rethrowing them.
        /// </summary>
        public bool IsTesting { get; set; }


        private List<Message> _messages = null;
        /// <summary>
        /// Created on first access and cleared by each Import that finds its file.
        /// </summary>
        public List<Message> Messages {
            get
            {
                if (_messages == null)
                    _messages = new List<Message>();
                return _messages;
            }
        }


        #region access values read from file


        /// <summary>
        /// Both readers are used the same way: set FileName, call Open, call ReadLine until it
        /// returns null, then Close. ReadLine gives one entry per column, which may be null, or an
        /// empty array for an empty line.
        /// </summary>
        private abstract class FileReader
        {
            public string FileName { get; set; }

            public abstract bool Open();
            public abstract void Close();
            public abstract object[] ReadLine();
        }


        private class ExcelFileReader : FileReader
        {
            /// <summary>
            /// _data holds the whole sheet once Open has run; _line is the next row index, starting
            /// at 1 since the array is read from index 1 in both dimensions.
            /// </summary>
            private object[,] _data = null;
            private int _line = 1;


            public override bool Open()
            {
                // Reads only the first sheet, all at once; a null result makes Open fail.
                _data = ExcelFile.ReadCompleteSheet(FileName, 1);

                return _data != null;
            }


            /// <summary>
            /// Nothing to release, since the sheet is held in memory.
            /// </summary>
            public override void Close()
            {
            }


            /// <summary>
            /// Returns rows until the index passes the row count; each row has the sheet's full
            /// width.
            /// </summary>
            public override object[] ReadLine()
            {
                if (_line > _data.GetLength(0))
                    return null;

                int ncols = _data.GetLength(1);
                object[] values = new object[ncols];
                for (int nCol = 0; nCol < ncols; ++nCol)
                {
                    values[nCol] = _data[_line, nCol + 1];
                }
                ++_line;
                return values;
            }
        }


        private class CSVFileReader : FileReader
        {
            private StreamReader _sr = null;

            public char[] Separators { get; set; }


            public override bool Open()
            {
                // The StreamReader constructor throws if the file cannot be opened, so this either
                // returns true or throws; text is read as UTF-8 unless a byte order mark says
                // otherwise.
                _sr = new StreamReader(FileName);
                return true;
            }

            public override void Close()
            {
                if (_sr != null)
                    _sr.Dispose();
            }

            public override object[] ReadLine()
            {
                string s = _sr.ReadLine();
                if (s == null)
                    return null;

                // An empty line gives a zero-length array, which Import skips while still counting
                // the line.
                if (s == "")
                    return new string[0];

                // Splits at every separator character with no quote handling, so fields keep their
                // quotes for AddValue to strip, and adjacent separators give empty strings that
                // become nulls.
                return s.Split(Separators);
            }
        }


        /// <summary>
        /// One collected log entry; ToString gives for example "WARNING: Column 'x' not found in
        /// file.".
        /// </summary>
        public class Message
        {
            public Logger.Severity Severity { get; set; }

            public string Text { get; set; }

            public override string ToString()
            {
                return String.Format("{0}: {1}", Severity, Text);
            }
        }


        #endregion


        /// <summary>
        /// Rows written without a failed cell in the latest Import; rows dropped by the checker are
        /// not counted.
        /// </summary>
        public int DataRows { get; set; }



        /// <summary>
        /// returns value by selecting name of column in import file
        /// </summary>
        /// <param name="columnName">name of column in import file</param>
        public object GetValue(object[] values, string columnName) {
            object value = null;

            // Looks up by header name, not table column name, and returns null when the column is
            // unknown, unmapped because no title row matched it, or beyond the end of this row.
            ColumnInfo ci = Params.Columns.Find(c => c.ColumnName == columnName);
            if (ci != null && ci.ColumnNo != 0 && ci.ColumnNo <= values.Length) {
                value = values[ci.ColumnNo - 1];
            }
            return value;
        }


        public DateTime? GetValueAsDateTime(object[] values, string columnName) {
            object value = GetValue(values, columnName);
            // Returns a value only if the reader already produced a DateTime; text is not parsed,
            // so CSV cells always give null.
            if (value is DateTime)
                return (DateTime)value;

            return null;
        }


        public string GetValueAsString(object[] values, string columnName) {
            object value = GetValue(values, columnName);
            // Cells of other types, such as int or double values, give null rather than their
            // text.
            if (value is string)
                return (string)value;

            return null;
        }


        public int? GetValueAsInt(object[] values, string columnName) {
            object value = GetValue(values, columnName);
            // Doubles are rounded by Convert.ToInt32 to the nearest integer, ties to even (2.5
            // gives 2, 3.5 gives 4), and one outside the int range throws OverflowException;
            // strings are parsed in the current culture and give null if that fails.
            int? rv = null;
            if (value is int)
                rv = (int)value;
            else if (value is double)
                rv = Convert.ToInt32(value);
            else if ((value is string) && int.TryParse((string)value, out int i))
                rv = i;

            return rv;
        }
    }
}
