// Stand-in for the Pervasive.Data.SqlClient provider's data reader: it passes each call to the
// Microsoft.Data.Sqlite reader and gives the schema table in the provider's layout.
using System;
using System.Data;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace Pervasive.Data.SqlClient
{
	/// <summary>
	/// Forward-only reader over the rows of a statement.
	/// </summary>
	public class PsqlDataReader : IDataReader
	{
		////////////////////////////////////////////////////////
		// static fields (private or protected)

		// a declared type: its first word, then n or p, and s, of "(n)" or "(p,s)"
		private static Regex _typePattern = new Regex(@"^\s*(\w+)[^(]*(?:\(\s*(\d+)\s*(?:,\s*(\d+)\s*)?\))?");

		////////////////////////////////////////////////////////
		// instance fields

		// sqlite reader
		private SqliteDataReader _reader;

		// connection the reader's statement runs on
		private SqliteConnection _connection;

		////////////////////////////////////////////////////////
		// constructors/finalizers

		internal PsqlDataReader(SqliteDataReader reader, SqliteConnection connection)
		{
			_reader = reader;
			_connection = connection;
		}

		////////////////////////////////////////////////////////
		// instance methods (public)

		/// <summary>
		/// Columns 0 to 12 stand as SQLite gives them, then 13 AllowDBNull and 14 ProviderType;
		/// ColumnSize, NumericPrecision and NumericScale come from the declared type.
		/// </summary>
		public DataTable GetSchemaTable()
		{
			// take sqlite's first thirteen columns, then AllowDBNull and ProviderType
			DataTable sqliteTable = _reader.GetSchemaTable();
			DataTable table = new DataTable("SchemaTable");
			for (int i = 0; i <= 12; i++)
			{
				table.Columns.Add(sqliteTable.Columns[i].ColumnName, sqliteTable.Columns[i].DataType);
			}
			table.Columns.Add("AllowDBNull", typeof(bool));
			table.Columns.Add("ProviderType", typeof(int));

			foreach (DataRow sqliteRow in sqliteTable.Rows)
			{
				// copy sqlite's values
				DataRow row = table.NewRow();
				for (int i = 0; i <= 12; i++)
				{
					row[i] = sqliteRow[i];
				}
				row[13] = sqliteRow["AllowDBNull"];

				// map the declared type to its provider code
				Match match = _typePattern.Match(GetDeclaredType(sqliteRow));
				string typeName = match.Groups[1].Value.ToUpperInvariant();
				row[14] = GetProviderType(typeName);

				// the size of a CHAR(n) or VARCHAR(n)
				if ((typeName == "CHAR" || typeName == "VARCHAR") && match.Groups[2].Success)
				{
					row[2] = Int32.Parse(match.Groups[2].Value);
				}

				// the precision and scale of a (p,s), else 0
				row[3] = (short)0;
				row[4] = (short)0;
				if (match.Groups[3].Success)
				{
					row[3] = Int16.Parse(match.Groups[2].Value);
					row[4] = Int16.Parse(match.Groups[3].Value);
				}
				table.Rows.Add(row);
			}
			return table;
		}

		public int Depth
		{
			get
			{
				return _reader.Depth;
			}
		}

		public bool IsClosed
		{
			get
			{
				return _reader.IsClosed;
			}
		}

		public int RecordsAffected
		{
			get
			{
				return _reader.RecordsAffected;
			}
		}

		public int FieldCount
		{
			get
			{
				return _reader.FieldCount;
			}
		}

		public Object this[int i]
		{
			get
			{
				return _reader[i];
			}
		}

		public Object this[string name]
		{
			get
			{
				return _reader[name];
			}
		}

		public void Close()
		{
			_reader.Close();
		}

		public bool NextResult()
		{
			return _reader.NextResult();
		}

		public bool Read()
		{
			return _reader.Read();
		}

		public void Dispose()
		{
			_reader.Dispose();
		}

		public bool GetBoolean(int i)
		{
			return _reader.GetBoolean(i);
		}

		public byte GetByte(int i)
		{
			return _reader.GetByte(i);
		}

		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferOffset, int length)
		{
			return _reader.GetBytes(i, fieldOffset, buffer, bufferOffset, length);
		}

		public char GetChar(int i)
		{
			return _reader.GetChar(i);
		}

		public long GetChars(int i, long fieldOffset, char[] buffer, int bufferOffset, int length)
		{
			return _reader.GetChars(i, fieldOffset, buffer, bufferOffset, length);
		}

		public IDataReader GetData(int i)
		{
			return _reader.GetData(i);
		}

		public string GetDataTypeName(int i)
		{
			return _reader.GetDataTypeName(i);
		}

		public DateTime GetDateTime(int i)
		{
			return _reader.GetDateTime(i);
		}

		public decimal GetDecimal(int i)
		{
			return _reader.GetDecimal(i);
		}

		public double GetDouble(int i)
		{
			return _reader.GetDouble(i);
		}

		public Type GetFieldType(int i)
		{
			return _reader.GetFieldType(i);
		}

		public float GetFloat(int i)
		{
			return _reader.GetFloat(i);
		}

		public Guid GetGuid(int i)
		{
			return _reader.GetGuid(i);
		}

		public short GetInt16(int i)
		{
			return _reader.GetInt16(i);
		}

		public int GetInt32(int i)
		{
			return _reader.GetInt32(i);
		}

		public long GetInt64(int i)
		{
			return _reader.GetInt64(i);
		}

		public string GetName(int i)
		{
			return _reader.GetName(i);
		}

		public int GetOrdinal(string name)
		{
			return _reader.GetOrdinal(name);
		}

		public string GetString(int i)
		{
			return _reader.GetString(i);
		}

		public Object GetValue(int i)
		{
			return _reader.GetValue(i);
		}

		public int GetValues(Object[] values)
		{
			return _reader.GetValues(values);
		}

		public bool IsDBNull(int i)
		{
			return _reader.IsDBNull(i);
		}

		////////////////////////////////////////////////////////
		// instance methods (private)

		/// <summary>
		/// The type declared in the base table keeps its "(n)", which SQLite's schema drops.
		/// </summary>
		private string GetDeclaredType(DataRow sqliteRow)
		{
			// look the column up in its base table
			if (sqliteRow["BaseTableName"] is string && sqliteRow["BaseColumnName"] is string)
			{
				using (SqliteCommand command = _connection.CreateCommand())
				{
					command.CommandText = "SELECT type FROM pragma_table_info($table) WHERE name = $column";
					command.Parameters.AddWithValue("$table", sqliteRow["BaseTableName"]);
					command.Parameters.AddWithValue("$column", sqliteRow["BaseColumnName"]);
					string declaredType = command.ExecuteScalar() as string;
					if (declaredType != null)
					{
						return declaredType;
					}
				}
			}

			// else the type sqlite names
			return sqliteRow["DataTypeName"] as string ?? "";
		}

		private static int GetProviderType(string typeName)
		{
			switch (typeName)
			{
				case "BIT":
				case "BOOLEAN":
					return (int)PsqlDbType.Bit;
				case "CHAR":
					return (int)PsqlDbType.Char;
				case "FLOAT":
				case "REAL":
					return (int)PsqlDbType.Float;
				case "DOUBLE":
					return (int)PsqlDbType.Double;
				case "LONGVARCHAR":
				case "TEXT":
					return (int)PsqlDbType.LongVarChar;
				case "TINYINT":
					return (int)PsqlDbType.TinyInt;
				case "SMALLINT":
					return (int)PsqlDbType.SmallInt;
				case "INTEGER":
				case "INT":
					return (int)PsqlDbType.Integer;
				case "DATE":
					return (int)PsqlDbType.Date;
				case "TIME":
					return (int)PsqlDbType.Time;
				case "VARCHAR":
					return (int)PsqlDbType.VarChar;
				default:
					return 0;
			}
		}
	}
}
