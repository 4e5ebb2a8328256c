// Stand-in for the MSUtil library (not served by any registry): reads sheets through ExcelDataReader.
using System;
using System.Collections.Generic;
using System.IO;
using ExcelDataReader;

namespace MSUtil
{
    public static class ExcelFile
    {
        /// <summary>
        /// The whole sheet <paramref name="sheetNo"/> (1 = first) of an .xlsx or .xls file as an
        /// array indexed from 1 in both dimensions: numbers as double, dates as DateTime, text as
        /// string, empty cells null. Returns null when the file has no such sheet.
        /// </summary>
        public static object[,] ReadCompleteSheet(string fileName, int sheetNo)
        {
            using (var stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = ExcelReaderFactory.CreateReader(stream))
            {
                for (int n = 1; n < sheetNo; n++)
                    if (!reader.NextResult()) return null;

                var rows = new List<object[]>();
                int cols = 0;
                while (reader.Read())
                {
                    var values = new object[reader.FieldCount];
                    for (int c = 0; c < values.Length; c++)
                        values[c] = reader.GetValue(c);
                    rows.Add(values);
                    cols = Math.Max(cols, values.Length);
                }
                var data = (object[,])Array.CreateInstance(typeof(object), new[] { rows.Count, cols }, new[] { 1, 1 });
                for (int r = 0; r < rows.Count; r++)
                    for (int c = 0; c < rows[r].Length; c++)
                        data[r + 1, c + 1] = rows[r][c];
                return data;
            }
        }
    }
}
