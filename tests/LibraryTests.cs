using System;
using System.IO;
using Xunit;

namespace Solvinor.Data.Pervasive.Tests
{
	/// <summary>
	/// Each job of the library, as a caller runs it, on a SQLite file in a temp folder.
	/// </summary>
	public class LibraryTests : IDisposable
	{
		////////////////////////////////////////////////////////
		// instance fields

		// temp folder of the test's database
		private string _folder;

		// connection to the test's database
		private DbConnection _connection;

		////////////////////////////////////////////////////////
		// constructors/finalizers

		public LibraryTests()
		{
			// make the folder and point a connection at a file in it
			_folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(_folder);
			_connection = new DbConnection();
			_connection.ConnectionString = "Data Source=" + Path.Combine(_folder, "test.db");
		}

		public void Dispose()
		{
			_connection.Dispose();
			Directory.Delete(_folder, true);
		}

		////////////////////////////////////////////////////////
		// connect

		[Fact]
		public void OpenAndCloseReturnZero()
		{
			Assert.Equal(0, _connection.Open());
			Assert.Equal(0, _connection.Close());
		}

		[Fact]
		public void OpenInAMissingFolderThrowsAndLeavesItsErrorForGetLastError()
		{
			Assert.Equal("", _connection.GetLastError());

			// a file in a folder that does not exist
			_connection.ConnectionString = "Data Source=" + Path.Combine(_folder, "none", "test.db");
			Exception e = Assert.ThrowsAny<Exception>(delegate { _connection.Open(); });
			Assert.Contains("unable to open database file", e.Message);
			Assert.Equal(e.Message + Environment.NewLine + Environment.NewLine, _connection.GetLastError());
		}

		////////////////////////////////////////////////////////
		// run statements

		[Fact]
		public void ExecuteNonQueryBindsMarkersInOrderAndRunsAgainAfterClearParameters()
		{
			_connection.Open();
			ICommand command = _connection.GetCommandObject();
			command.QueryString = "CREATE TABLE item (id INTEGER NOT NULL, name VARCHAR(20))";
			command.ExecuteNonQuery();

			// one row through each overload
			command.QueryString = "INSERT INTO item (name, id) VALUES (:name, :id)";
			command.SetParameterValue("name", (UInt16)fldType.fldZSTRING, (UInt16)0, 20, "one");
			command.SetParameterValue("id", 23, 4, 1);
			Assert.Equal(1, command.ExecuteNonQuery());
			command.ClearParameters();
			command.SetParameterValue("name", 28, 20, null);
			command.SetParameterValue("id", 23, 4, 2);
			Assert.Equal(1, command.ExecuteNonQuery());

			// the rows changed
			command.ClearParameters();
			command.QueryString = "UPDATE item SET id = id + 10";
			Assert.Equal(2, command.ExecuteNonQuery());

			// a colon in a string literal is no marker
			command.QueryString = "UPDATE item SET name = name || ' at 12:00' WHERE id = :id";
			command.SetParameterValue("id", 23, 4, 11);
			Assert.Equal(1, command.ExecuteNonQuery());
			command.ClearParameters();

			// each value went to its own marker
			command.QueryString = "SELECT id, name FROM item ORDER BY id";
			IRecordReader reader = command.ExecuteReader();
			Assert.True(reader.ReadNext());
			Assert.Equal(11, reader.GetInt32(0));
			Assert.Equal("one at 12:00", reader.GetString(1));
			Assert.True(reader.ReadNext());
			Assert.Equal(12, reader.GetInt32(0));
			Assert.True(reader.IsNull(1));
			reader.Close();
		}

		////////////////////////////////////////////////////////
		// read rows

		[Fact]
		public void ReaderGetsEachTypeOverTheRows()
		{
			IRecordReader reader = ReadItems();

			// the first row
			Assert.True(reader.ReadNext());
			Assert.Equal(1, reader.GetInt32(0));
			Assert.Equal("one", reader.GetString(1));
			Assert.Equal(-3, reader.GetInt16(3));
			Assert.Equal(5000000000L, reader.GetInt64(5));
			Assert.Equal(1.25, reader.GetDouble(6));
			Assert.Equal(0.5f, reader.GetFloat(7));
			Assert.True(reader.GetBoolean(8));
			Assert.Equal(2.5, reader.GetDate(9));
			Assert.Equal(3, reader.GetNumBytes(13));
			byte[] buffer = new byte[3];
			Assert.Equal(3, reader.GetBytes(13, 0, buffer, 0, 3));
			Assert.Equal(new byte[] { 1, 2, 3 }, buffer);
			Assert.False(reader.IsNull(13));

			// the second row, of NULLs
			Assert.True(reader.ReadNext());
			Assert.Equal(2, reader.GetInt32(0));
			Assert.True(reader.IsNull(13));
			Assert.Equal(0, reader.GetNumBytes(13));
			Assert.False(reader.ReadNext());

			reader.Close();
			Assert.True(reader.IsClosed);
		}

		////////////////////////////////////////////////////////
		// column metadata

		[Fact]
		public void ReaderGivesTheColumnsMetadata()
		{
			DbRecordReader reader = (DbRecordReader)ReadItems();
			UInt16 type = 0;
			UInt16 subType = 0;

			// names and ordinals
			Assert.Equal(14, reader.FieldCount);
			Assert.Equal("name", reader.GetName(1));
			Assert.Equal(12, reader.GetOrdinal("price"));

			// provider codes of the declared types
			int[] codes = { 23, 28, 3, 21, 18, 0, 10, 5, 2, 25, 26, 15, 0, 0 };
			for (int col = 0; col < codes.Length; col++)
			{
				Assert.Equal(codes[col], reader.GetFieldType(col));

				// the reader's dbx types agree with the converter's
				UInt16 expectedType = 0;
				UInt16 expectedSubType = 0;
				FieldTypeConverter.GetDbxFieldType(codes[col], ref expectedType, ref expectedSubType);
				reader.GetDbxFieldType(col, ref type, ref subType);
				Assert.Equal(expectedType, type);
				Assert.Equal(expectedSubType, subType);
			}

			// size, precision, scale and nullability
			Assert.Equal(20, reader.ColumnLength(1));
			Assert.Equal(5, reader.ColumnLength(2));
			Assert.Equal(10, reader.ColumnPrecision(12));
			Assert.Equal(2, reader.ColumnScale(12));
			Assert.Equal(0, reader.ColumnPrecision(1));
			Assert.False(reader.IsNullable(0));
			Assert.True(reader.IsNullable(1));
			Assert.Equal(14, reader.GetSchema().Rows.Count);
			reader.Close();
		}

		////////////////////////////////////////////////////////
		// transactions

		[Fact]
		public void CommittedRowStaysAndRolledBackRowIsGone()
		{
			_connection.Open();
			ICommand command = _connection.GetCommandObject();
			command.QueryString = "CREATE TABLE item (id INTEGER NOT NULL)";
			command.ExecuteNonQuery();
			command.QueryString = "INSERT INTO item (id) VALUES (:id)";

			// one row in a committed transaction
			ITransaction transaction = _connection.BeginTransaction();
			command.SetParameterValue("id", 23, 4, 1);
			command.ExecuteNonQuery();
			Assert.Equal(0, transaction.Commit());

			// one row in a rolled-back transaction
			transaction = _connection.BeginTransaction();
			command.ClearParameters();
			command.SetParameterValue("id", 23, 4, 2);
			command.ExecuteNonQuery();
			Assert.Equal(0, transaction.Rollback());

			// only the committed row is there
			command.ClearParameters();
			command.QueryString = "SELECT id FROM item";
			IRecordReader reader = command.ExecuteReader();
			Assert.True(reader.ReadNext());
			Assert.Equal(1, reader.GetInt32(0));
			Assert.False(reader.ReadNext());
			reader.Close();
		}

		////////////////////////////////////////////////////////
		// type mapping

		[Fact]
		public void TypesMapBothWays()
		{
			UInt16 type = 0;
			UInt16 subType = 0;

			// provider codes to dbx types
			FieldTypeConverter.GetDbxFieldType(3, ref type, ref subType);
			Assert.Equal((UInt16)fldType.fldZSTRING, type);
			Assert.Equal((UInt16)fldSubType.fldstFIXED, subType);
			FieldTypeConverter.GetDbxFieldType(15, ref type, ref subType);
			Assert.Equal((UInt16)fldType.fldBLOB, type);
			Assert.Equal((UInt16)fldSubType.fldstMEMO, subType);
			FieldTypeConverter.GetDbxFieldType(99, ref type, ref subType);
			Assert.Equal(0, type);
			Assert.Equal(0, subType);

			// dbx types back to provider codes, 5 and 18 coming back as 10 and 21
			ICommand command = _connection.GetCommandObject();
			Assert.Equal(3, command.GetPsqlType((UInt16)fldType.fldZSTRING, (UInt16)fldSubType.fldstFIXED));
			Assert.Equal(28, command.GetPsqlType((UInt16)fldType.fldZSTRING, 0));
			Assert.Equal(15, command.GetPsqlType((UInt16)fldType.fldBLOB, (UInt16)fldSubType.fldstMEMO));
			Assert.Equal(0, command.GetPsqlType((UInt16)fldType.fldBLOB, 0));
			Assert.Equal(0, command.GetPsqlType((UInt16)fldType.fldBCD, 0));
			FieldTypeConverter.GetDbxFieldType(5, ref type, ref subType);
			Assert.Equal(10, FieldTypeConverter.GetPsqlFieldType(type, subType));
			FieldTypeConverter.GetDbxFieldType(18, ref type, ref subType);
			Assert.Equal(21, FieldTypeConverter.GetPsqlFieldType(type, subType));
		}

		////////////////////////////////////////////////////////
		// helpers

		/// <summary>
		/// Opens the connection, makes a table of each declared type with a row of values and a
		/// row of NULLs, and reads it back.
		/// </summary>
		private IRecordReader ReadItems()
		{
			_connection.Open();
			ICommand command = _connection.GetCommandObject();
			command.QueryString = "CREATE TABLE item (id INTEGER NOT NULL, name VARCHAR(20), code CHAR(5),"
				+ " small SMALLINT, tiny TINYINT, big BIGINT, amount DOUBLE, ratio REAL, flag BIT, day DATE,"
				+ " clock TIME, memo TEXT, price DECIMAL(10,2), data BLOB)";
			command.ExecuteNonQuery();
			command.QueryString = "INSERT INTO item VALUES (1, 'one', 'A', -3, 7, 5000000000, 1.25, 0.5, 1, :day,"
				+ " NULL, 'memo', 9.99, x'010203'), (2, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL,"
				+ " NULL, NULL, NULL, NULL)";
			command.SetParameterValue("day", 25, 0, new DateTime(1900, 1, 1, 12, 0, 0));
			command.ExecuteNonQuery();
			command.ClearParameters();
			command.QueryString = "SELECT * FROM item ORDER BY id";
			return command.ExecuteReader();
		}
	}
}
