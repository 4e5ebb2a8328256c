using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using LiDaSt.Data;

namespace LiDaSt
{
    /// <summary>
    /// Receives the rows of a <see cref="FileImport"/>: StartRow, one value (or NULL) for each
    /// column that the file holds and that is not ignored, in Params.Columns order, then EndRow.
    /// </summary>
    public abstract class DBDataWriter
    {
        protected FileImportParams Params { get; private set; }

        public virtual void Init(FileImport fi)
        {
            Params = fi.Params;
        }

        public abstract void StartRow();
        public abstract bool AddValue(int value);
        public abstract bool AddValue(double value);
        public abstract bool AddValue(DateTime value);
        public abstract bool AddValue(string value);
        public abstract void AddValueNull();
        /// <summary>
        /// Ends the row; a failed row is dropped.
        /// </summary>
        public abstract void EndRow(bool failed);
        public abstract bool Commit();
        /// <summary>
        /// Commits what is pending, or rolls it back when <paramref name="ok"/> is false.
        /// </summary>
        public abstract bool FinalCommit(bool ok);
        public abstract void Close();
    }

    /// <summary>
    /// Inserts the rows into Params.TableName through the connection of a
    /// <see cref="LiDaStContext"/>, inside a transaction that lasts until the next commit.
    /// </summary>
    public class MySQLDataWriter : DBDataWriter
    {
        private readonly DbConnection _connection;
        private DbTransaction _transaction = null;
        private List<ColumnInfo> _columns = null;
        private readonly List<object> _values = new List<object>();

        public MySQLDataWriter(LiDaStContext context)
        {
            _connection = context.Database.Connection;
        }

        public override void Init(FileImport fi)
        {
            base.Init(fi);
            if (_connection.State != ConnectionState.Open)
                _connection.Open();
        }

        public override void StartRow()
        {
            // The title row has located the columns by now.
            _columns = Params.Columns.Where(ci => ci.ColumnType != ColumnType.Ignore && ci.ColumnNo != 0).ToList();
            _values.Clear();
        }

        public override bool AddValue(int value) => Add(value);
        public override bool AddValue(double value) => Add(value);
        public override bool AddValue(DateTime value) => Add(value);
        public override bool AddValue(string value) => Add(value);
        public override void AddValueNull() => Add(DBNull.Value);

        /// <summary>
        /// Commits or rolls back the open transaction, if any.
        /// </summary>
        private bool EndTransaction(bool commit)
        {
            if (_transaction != null)
            {
                if (commit) _transaction.Commit();
                else _transaction.Rollback();
                _transaction.Dispose();
                _transaction = null;
            }
            return true;
        }

        private bool Add(object value)
        {
            _values.Add(value);
            return _values.Count <= _columns.Count;
        }

        public override void EndRow(bool failed)
        {
            if (failed) return;
            if (_transaction == null)
                _transaction = _connection.BeginTransaction();
            using (DbCommand cmd = _connection.CreateCommand())
            {
                cmd.Transaction = _transaction;
                cmd.CommandText = string.Format("INSERT INTO `{0}` ({1}) VALUES ({2})", Params.TableName,
                    string.Join(", ", _columns.Select(ci => "`" + ci.TableColumnName + "`")),
                    string.Join(", ", _columns.Select((ci, i) => "@p" + i)));
                for (int i = 0; i < _values.Count; i++)
                {
                    DbParameter p = cmd.CreateParameter();
                    p.ParameterName = "@p" + i;
                    p.Value = _values[i];
                    cmd.Parameters.Add(p);
                }
                cmd.ExecuteNonQuery();
            }
        }

        public override bool Commit() => EndTransaction(true);

        public override bool FinalCommit(bool ok) => EndTransaction(ok);

        public override void Close()
        {
            EndTransaction(false);
            _connection.Close();
        }
    }
}
