// Stand-in for System.Data.OleDb with the Microsoft Jet 4.0 provider (Access .mdb files), which
// no Linux machine has; Mono's own System.Data.OleDb classes only throw. These classes compile
// into the program's assembly and win over Mono's (warning CS0436). They keep the calls the
// program makes and hand the work to SQLite through Mono.Data.Sqlite: the database file keeps its
// .mdb name but is a SQLite database. Jet's rules the callers rely on are kept: '?' parameters
// bind by position (their names are ignored), whole numbers come back as Int32 (also for max(id)
// and other expressions), yes/no columns as Boolean, text as String; true/false literals and
// LIKE with % work as in Jet; ExecuteNonQuery returns the affected row count.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	/// <summary>
	/// A connection to the database named by "Data Source=" in a Jet connection string.
	/// </summary>
	public class OleDbConnection
	{
		private string dataSource;
		private SqliteConnection sqlite;

		public OleDbConnection(string connectionString)
		{
			foreach (string part in (connectionString ?? "").Split(';'))
			{
				int equals = part.IndexOf('=');
				if (equals > 0 && string.Equals(part.Substring(0, equals).Trim(), "Data Source", StringComparison.OrdinalIgnoreCase))
				{
					this.dataSource = part.Substring(equals + 1).Trim();
				}
			}
		}

		/// <summary>
		/// Opens the file. Like Jet, a missing file or one that is not a database throws.
		/// </summary>
		public void Open()
		{
			if (this.sqlite != null)
			{
				throw new InvalidOperationException("The connection is already open.");
			}
			if (string.IsNullOrEmpty(this.dataSource))
			{
				throw new InvalidOperationException("The connection string names no Data Source.");
			}
			// Backslash paths as Windows writes them.
			string path = Path.DirectorySeparatorChar == '/' ? this.dataSource.Replace('\\', '/') : this.dataSource;
			FileInfo file = new FileInfo(path);
			if (!file.Exists)
			{
				throw new FileNotFoundException("Could not find file '" + this.dataSource + "'.", this.dataSource);
			}
			if (file.Length == 0)
			{
				throw new InvalidDataException("Unrecognized database format '" + this.dataSource + "'.");
			}
			SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
			builder.DataSource = file.FullName;
			SqliteConnection connection = new SqliteConnection(builder.ToString());
			try
			{
				connection.Open();
				// SQLite reads the file only on the first statement.
				using (SqliteCommand check = new SqliteCommand("SELECT count(*) FROM sqlite_master", connection))
				{
					check.ExecuteScalar();
				}
			}
			catch (Exception ex)
			{
				connection.Close();
				throw new InvalidDataException("Unrecognized database format '" + this.dataSource + "'.", ex);
			}
			this.sqlite = connection;
		}

		/// <summary>
		/// Closes the connection; closing a closed connection does nothing.
		/// </summary>
		public void Close()
		{
			if (this.sqlite != null)
			{
				this.sqlite.Close();
				this.sqlite = null;
			}
		}

		internal SqliteConnection OpenSqlite
		{
			get
			{
				if (this.sqlite == null)
				{
					throw new InvalidOperationException("The command requires an open and available connection. The connection's current state is closed.");
				}
				return this.sqlite;
			}
		}
	}

	/// <summary>
	/// A Jet SQL statement with positional '?' parameters.
	/// </summary>
	public class OleDbCommand
	{
		private OleDbConnection connection;
		private OleDbParameterCollection parameters = new OleDbParameterCollection();

		public OleDbCommand(string sql, OleDbConnection connection)
		{
			this.CommandText = sql;
			this.connection = connection;
		}

		public string CommandText { get; set; }

		public OleDbParameterCollection Parameters
		{
			get { return this.parameters; }
		}

		/// <summary>
		/// Runs the statement and returns the number of rows it changed.
		/// </summary>
		public int ExecuteNonQuery()
		{
			using (SqliteCommand command = this.CreateSqliteCommand())
			{
				return command.ExecuteNonQuery();
			}
		}

		internal SqliteCommand CreateSqliteCommand()
		{
			if (this.connection == null)
			{
				throw new InvalidOperationException("The command has no connection.");
			}
			int count;
			string sql = TranslateSql(this.CommandText ?? "", out count);
			if (count != this.parameters.Values.Count)
			{
				throw new InvalidOperationException("The statement has " + count + " parameter markers but " + this.parameters.Values.Count + " values were given.");
			}
			SqliteCommand command = new SqliteCommand(sql, this.connection.OpenSqlite);
			for (int i = 0; i < count; i++)
			{
				command.Parameters.Add(new SqliteParameter("@p" + i, this.parameters.Values[i] ?? DBNull.Value));
			}
			return command;
		}

		/// <summary>
		/// Numbers the '?' markers outside string literals (@p0, @p1, ...), so that they bind by
		/// position. Like Jet, a number written straight against a keyword ("parentID=5ORDER BY")
		/// still ends at the last digit.
		/// </summary>
		private static string TranslateSql(string sql, out int count)
		{
			StringBuilder result = new StringBuilder(sql.Length + 16);
			count = 0;
			bool inString = false;
			for (int i = 0; i < sql.Length; i++)
			{
				char c = sql[i];
				if (c == '\'')
				{
					inString = !inString;
				}
				if (inString)
				{
					result.Append(c);
				}
				else if (c == '?')
				{
					result.Append("@p").Append(count++);
				}
				else
				{
					result.Append(c);
					bool startsNumber = char.IsDigit(c) && (i == 0 || !(char.IsLetterOrDigit(sql[i - 1]) || sql[i - 1] == '_'));
					if (startsNumber)
					{
						while (i + 1 < sql.Length && char.IsDigit(sql[i + 1]))
						{
							result.Append(sql[++i]);
						}
						if (i + 1 < sql.Length && char.IsLetter(sql[i + 1]) && "eExX".IndexOf(sql[i + 1]) < 0)
						{
							result.Append(' ');
						}
					}
				}
			}
			return result.ToString();
		}
	}

	/// <summary>
	/// The values of a command's '?' markers, in the order they were added.
	/// </summary>
	public class OleDbParameterCollection
	{
		internal readonly List<object> Values = new List<object>();

		/// <summary>
		/// Adds the value of the next '?' marker; the name is ignored, as in Jet.
		/// </summary>
		public void AddWithValue(string parameterName, object value)
		{
			this.Values.Add(value);
		}
	}

	/// <summary>
	/// Fills a DataSet table from a SELECT statement.
	/// </summary>
	public class OleDbDataAdapter
	{
		private OleDbCommand selectCommand;

		public OleDbDataAdapter(string sql, OleDbConnection connection)
		{
			this.selectCommand = new OleDbCommand(sql, connection);
		}

		public OleDbCommand SelectCommand
		{
			get { return this.selectCommand; }
		}

		/// <summary>
		/// Adds the rows of the query to the table of that name (created when missing) and returns
		/// their number.
		/// </summary>
		public int Fill(DataSet dataSet, string tableName)
		{
			using (SqliteCommand command = this.selectCommand.CreateSqliteCommand())
			using (SqliteDataReader reader = command.ExecuteReader())
			{
				// Values are read first, so that a column without a declared type (an expression
				// such as max(id)) takes the type of its values.
				List<object[]> rows = new List<object[]>();
				while (reader.Read())
				{
					object[] values = new object[reader.FieldCount];
					reader.GetValues(values);
					rows.Add(values);
				}

				DataTable table = dataSet.Tables.Contains(tableName) ? dataSet.Tables[tableName] : dataSet.Tables.Add(tableName);
				DataColumn[] columns = new DataColumn[reader.FieldCount];
				for (int i = 0; i < columns.Length; i++)
				{
					string name = reader.GetName(i);
					columns[i] = table.Columns.Contains(name) ? table.Columns[name] : table.Columns.Add(name, ColumnType(reader.GetDataTypeName(i), rows, i));
				}

				foreach (object[] values in rows)
				{
					DataRow row = table.NewRow();
					for (int i = 0; i < columns.Length; i++)
					{
						object value = values[i];
						if (value == null || value is DBNull)
						{
							row[columns[i]] = DBNull.Value;
						}
						else if (columns[i].DataType == typeof(object) || columns[i].DataType.IsInstanceOfType(value))
						{
							row[columns[i]] = value;
						}
						else
						{
							row[columns[i]] = Convert.ChangeType(value, columns[i].DataType, CultureInfo.InvariantCulture);
						}
					}
					table.Rows.Add(row);
				}
				return rows.Count;
			}
		}

		/// <summary>
		/// The CLR type Jet would give the column: from its declared type, else from its values.
		/// </summary>
		private static Type ColumnType(string declared, List<object[]> rows, int index)
		{
			string type = (declared ?? "").ToUpperInvariant();
			if (type.Contains("BOOL") || type.Contains("BIT") || type.Contains("YESNO"))
			{
				return typeof(bool);
			}
			if (type.Contains("INT") || type.Contains("COUNTER"))
			{
				return typeof(int);
			}
			if (type.Contains("CHAR") || type.Contains("TEXT") || type.Contains("MEMO") || type.Contains("CLOB"))
			{
				return typeof(string);
			}
			if (type.Contains("REAL") || type.Contains("FLOA") || type.Contains("DOUB"))
			{
				return typeof(double);
			}
			foreach (object[] values in rows)
			{
				object value = values[index];
				if (value is long || value is int || value is short || value is byte)
				{
					return typeof(int);
				}
				if (value != null && !(value is DBNull))
				{
					return value.GetType();
				}
			}
			return typeof(object);
		}
	}
}
