using System;
using Solvinor.Data.Pervasive;

namespace Example
{
	/// <summary>
	/// Does a dbExpress-style caller's part: writes rows to a table in a SQLite file through the
	/// library's interfaces and reads them back.
	/// </summary>
	public class Program
	{
		////////////////////////////////////////////////////////
		// static methods (public)

		public static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.Error.WriteLine("usage: Example <database file>");
				return 1;
			}

			// open the database file
			IConnection connection = new DbConnection();
			connection.ConnectionString = "Data Source=" + args[0];
			connection.Open();

			// make the table anew
			ICommand command = connection.GetCommandObject();
			command.QueryString = "DROP TABLE IF EXISTS example";
			command.ExecuteNonQuery();
			command.QueryString = "CREATE TABLE example (id INTEGER NOT NULL, name VARCHAR(30), day DATE, amount DOUBLE)";
			command.ExecuteNonQuery();

			// two rows in a transaction that is committed: one by provider codes, one by dbx types
			command.QueryString = "INSERT INTO example (id, name, day, amount) VALUES (:id, :name, :day, :amount)";
			ITransaction transaction = connection.BeginTransaction();
			command.SetParameterValue("id", 23, 4, 1);
			command.SetParameterValue("name", 28, 30, "committed by provider codes");
			command.SetParameterValue("day", 25, 0, new DateTime(1900, 1, 1, 12, 0, 0));
			command.SetParameterValue("amount", 10, 8, 1.5);
			command.ExecuteNonQuery();
			command.ClearParameters();
			command.SetParameterValue("id", (UInt16)fldType.fldINT32, (UInt16)0, 4, 2);
			command.SetParameterValue("name", (UInt16)fldType.fldZSTRING, (UInt16)0, 30, "committed by dbx types");
			command.SetParameterValue("day", (UInt16)fldType.fldDATE, (UInt16)0, 0, new DateTime(2026, 12, 13));
			command.SetParameterValue("amount", (UInt16)fldType.fldFLOAT, (UInt16)0, 8, 2.25);
			command.ExecuteNonQuery();
			transaction.Commit();

			// a third row in a transaction that is rolled back
			transaction = connection.BeginTransaction();
			command.ClearParameters();
			command.SetParameterValue("id", 23, 4, 3);
			command.SetParameterValue("name", 28, 30, "rolled back");
			command.SetParameterValue("day", 25, 0, null);
			command.SetParameterValue("amount", 10, 8, null);
			command.ExecuteNonQuery();
			transaction.Rollback();

			// read the table back
			command.ClearParameters();
			command.QueryString = "SELECT id, name, day, amount FROM example ORDER BY id";
			IRecordReader reader = command.ExecuteReader();

			// each column's metadata
			UInt16[] types = new UInt16[reader.FieldCount];
			for (int col = 0; col < reader.FieldCount; col++)
			{
				UInt16 subType = 0;
				reader.GetDbxFieldType(col, ref types[col], ref subType);
				Console.WriteLine("column " + reader.GetName(col) + ": dbx type " + types[col] + ", subtype " + subType
					+ ", length " + reader.ColumnLength(col) + ", nullable " + reader.IsNullable(col));
			}

			// each row's values, read by dbx type
			while (reader.ReadNext())
			{
				string line = "row:";
				for (int col = 0; col < reader.FieldCount; col++)
				{
					if (reader.IsNull(col))
					{
						line += " NULL";
					}
					else if (types[col] == (UInt16)fldType.fldINT32)
					{
						line += " " + reader.GetInt32(col);
					}
					else if (types[col] == (UInt16)fldType.fldDATE)
					{
						line += " " + reader.GetDate(col);
					}
					else if (types[col] == (UInt16)fldType.fldFLOAT)
					{
						line += " " + reader.GetDouble(col);
					}
					else
					{
						line += " '" + reader.GetString(col) + "'";
					}
				}
				Console.WriteLine(line);
			}
			reader.Close();

			// the provider's errors, if any, then close
			Console.WriteLine("last error: '" + connection.GetLastError() + "'");
			connection.Close();
			return 0;
		}
	}
}
