// Stands in for the Jet OLE DB provider (Microsoft.Jet.OLEDB.4.0) behind System.Data.OleDb:
// the members ddbbGestor calls, handing the SQL on to SQLite through Mono.Data.Sqlite. Mono's
// own OleDb classes throw; these, compiled into the program, take precedence (warning CS0436).
using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection
    {
        internal SqliteConnection connection;

        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            DataSource = builder["Data Source"].ToString().Replace('\\', '/');
            // As with Jet, a missing database file fails to open instead of being created.
            connection = new SqliteConnection("Data Source=" + DataSource + ";FailIfMissing=True");
        }

        public string DataSource { get; private set; }

        public void Open()
        {
            try
            {
                connection.Open();
            }
            catch (SqliteException e)
            {
                throw new OleDbException(e);
            }
        }

        public void Close()
        {
            connection.Close();
        }

        public OleDbTransaction BeginTransaction()
        {
            return new OleDbTransaction(connection.BeginTransaction());
        }
    }

    public sealed class OleDbTransaction
    {
        internal SqliteTransaction transaction;
        bool isDone;

        internal OleDbTransaction(SqliteTransaction transaction)
        {
            this.transaction = transaction;
        }

        public void Commit()
        {
            transaction.Commit();
            isDone = true;
        }

        // A Rollback after Commit (or a second one) is left without effect.
        public void Rollback()
        {
            if (!isDone)
            {
                transaction.Rollback();
                isDone = true;
            }
        }
    }

    public sealed class OleDbException : DbException
    {
        // E_FAIL, the code Jet gave for its engine errors (a missing table among them).
        internal OleDbException(SqliteException e) : base(e.Message, -2147467259)
        {
        }
    }

    public sealed class OleDbParameterCollection
    {
        SqliteParameterCollection parameters;

        internal OleDbParameterCollection(SqliteParameterCollection parameters)
        {
            this.parameters = parameters;
        }

        // Jet binds the ? markers in the order the parameters are added, whatever their names.
        public void AddWithValue(string parameterName, object value)
        {
            parameters.Add(new SqliteParameter { Value = value });
        }
    }

    public sealed class OleDbCommand
    {
        SqliteCommand command;

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            // Jet SQL that SQLite rejects: "DELETE * FROM", IsNull(x), and Last(col), the value of
            // the newest row, which for the growing keys it is asked of is their maximum.
            string sql = Regex.Replace(cmdText, @"DELETE\s+\*\s+FROM", "DELETE FROM", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bIsNull\(([^()]*)\)", "(($1) IS NULL)", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bLast\(", "MAX(", RegexOptions.IgnoreCase);
            command = new SqliteCommand(sql, connection.connection);
            Connection = connection;
            Parameters = new OleDbParameterCollection(command.Parameters);
        }

        public OleDbConnection Connection { get; private set; }

        public OleDbParameterCollection Parameters { get; private set; }

        public OleDbTransaction Transaction
        {
            set { command.Transaction = value.transaction; }
        }

        public OleDbDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            try
            {
                using (SqliteDataReader reader = command.ExecuteReader(behavior))
                {
                    return new OleDbDataReader(reader, behavior);
                }
            }
            catch (SqliteException e)
            {
                throw new OleDbException(e);
            }
        }

        public int ExecuteNonQuery()
        {
            try
            {
                return command.ExecuteNonQuery();
            }
            catch (SqliteException e)
            {
                throw new OleDbException(e);
            }
        }

        public void Cancel()
        {
            command.Cancel();
        }
    }

    /// <summary>
    /// Reads all rows when the command runs, so no SQLite statement stays open: a write from
    /// another connection while this reader is in use does not lock, and closing the connection
    /// before the reader does no harm.
    /// </summary>
    public sealed class OleDbDataReader
    {
        internal List<string> names = new List<string>();
        internal List<Type> types = new List<Type>();
        internal List<object[]> rows = new List<object[]>();
        DataTable schemaTable;
        int row = -1;

        internal OleDbDataReader(SqliteDataReader reader, CommandBehavior behavior)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                names.Add(reader.GetName(i));
                types.Add(jetType(reader.GetFieldType(i)));
            }
            if (behavior == CommandBehavior.SchemaOnly)
            {
                schemaTable = reader.GetSchemaTable();
                return;
            }
            while (reader.Read())
            {
                object[] values = new object[reader.FieldCount];
                for (int i = 0; i < values.Length; i++)
                {
                    Type type = jetType(reader.GetFieldType(i));
                    // Integers come back as Jet's Int32 (Count(*) too); a fraction written into
                    // an integer column is rounded, as Jet did when storing it.
                    if (reader.IsDBNull(i) || !(type == typeof(int) || type == typeof(short) || type == typeof(byte)))
                    {
                        values[i] = reader.GetValue(i);
                    }
                    else
                    {
                        values[i] = Convert.ChangeType(reader.GetDouble(i), type);
                    }
                }
                rows.Add(values);
            }
        }

        static Type jetType(Type type)
        {
            return type == typeof(long) ? typeof(int) : type;
        }

        public bool HasRows
        {
            get { return rows.Count > 0; }
        }

        public bool Read()
        {
            row++;
            return row < rows.Count;
        }

        // As with Jet, a value is only given as the type its column holds.
        public object GetValue(int ordinal) { return rows[row][ordinal]; }
        public int GetInt32(int ordinal) { return (int)rows[row][ordinal]; }
        public short GetInt16(int ordinal) { return (short)rows[row][ordinal]; }
        public double GetDouble(int ordinal) { return (double)rows[row][ordinal]; }
        public string GetString(int ordinal) { return (string)rows[row][ordinal]; }
        public bool GetBoolean(int ordinal) { return (bool)rows[row][ordinal]; }

        public DataTable GetSchemaTable()
        {
            return schemaTable;
        }

        public void Close()
        {
        }
    }

    public sealed class OleDbDataAdapter
    {
        OleDbCommand selectCommand;

        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            this.selectCommand = selectCommand;
        }

        public int Fill(DataSet dataSet, string srcTable)
        {
            OleDbDataReader reader = selectCommand.ExecuteReader();
            DataTable table = dataSet.Tables.Contains(srcTable) ? dataSet.Tables[srcTable] : dataSet.Tables.Add(srcTable);
            for (int i = 0; i < reader.names.Count; i++)
            {
                if (!table.Columns.Contains(reader.names[i]))
                {
                    table.Columns.Add(reader.names[i], reader.types[i]);
                }
            }
            foreach (object[] values in reader.rows)
            {
                DataRow dataRow = table.NewRow();
                for (int i = 0; i < values.Length; i++)
                {
                    dataRow[reader.names[i]] = values[i];
                }
                table.Rows.Add(dataRow);
            }
            return reader.rows.Count;
        }
    }
}
