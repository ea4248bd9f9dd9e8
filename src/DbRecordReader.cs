using System;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using Pervasive.Data.SqlClient;
using System.Data;

namespace Solvinor.Data.Pervasive
{
	/// <summary>
	/// ProgID. 
	/// Description: Class that encapsulates a DBX ResultSet.
	/// </summary>
	[ProgId("TS.Data.Dbx.RecordReader")]
	[Guid("A188EFAD-CBAD-485b-B9DD-8AAF8A11BE48")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class DbRecordReader : IRecordReader
	{
		////////////////////////////////////////////////////////
		// nested classes

		////////////////////////////////////////////////////////
		// types, enums, and constants

		////////////////////////////////////////////////////////
		// static fields (private or protected)

		////////////////////////////////////////////////////////
		// static fields (public)

		////////////////////////////////////////////////////////
		// static methods (public)

		////////////////////////////////////////////////////////
		// instance fields

		// underlying data reader
		private IDataReader _reader;
		/// <summary>
		/// Cached on first metadata access and never refreshed, so it reflects only the first
		/// result set of the reader.
		/// </summary>
		private System.Data.DataTable _metaDataTable = null;

		////////////////////////////////////////////////////////
		// constructors/finalizers

		public DbRecordReader(IDataReader reader)
		{
			// underlying data reader
			_reader = reader;
		}

		////////////////////////////////////////////////////////
		// instance methods (public)

		public int RecordsAffected
		{
			get
			{
				return _reader.RecordsAffected;
			}
		}

		public bool ReadNext()
		{
			// advance the cursor in the underlying data reader
			return _reader.Read();
		}

		public void Close()
		{
			// close the reader
			_reader.Close();
		}

		public bool IsClosed
		{
			get
			{
				return _reader.IsClosed;
			}
		}

		public bool GetBoolean(int col)
		{

			// get the value from the underlying data reader
			return _reader.GetBoolean(col);
		}

		public byte GetByte(int col)
		{

			// get the value from the underlying data reader
			return _reader.GetByte(col);
		}

		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferOffset, int length)
		{

			// get the value from the underlying data reader
			return _reader.GetBytes(i, fieldOffset, buffer, bufferOffset, length);
		}

		/// <summary>
		/// Returns 0 for NULL columns instead of letting GetBytes throw. A null buffer makes
		/// GetBytes return the total field length.
		/// </summary>
		public long GetNumBytes(int col)
		{

			Object oValue = _reader.GetValue(col);
			if (oValue == null || oValue == DBNull.Value)
				return 0;

			// get the value from the underlying data reader
			return _reader.GetBytes(col, 0, null, 0, 0);
		}

		public char GetChar(int col)
		{

			// get the value from the underlying data reader
			return _reader.GetChar(col);
		}

		public long GetChars(int i, long fieldOffset, char[] buffer, int bufferOffset, int length)
		{

			// get the value from the underlying data reader
			return _reader.GetChars(i, fieldOffset, buffer, bufferOffset, length);
		}

		public double GetDate(int col)
		{

			// get the value from the underlying data reader
			DateTime retDate = _reader.GetDateTime(col);
			// Converts to an OLE Automation date, a double counting days since 30 December 1899;
			// noon on 1 January 1900 is 2.5.
			return retDate.ToOADate();
		}

		public float GetFloat(int col)
		{

			// get the value from the underlying data reader
			return _reader.GetFloat(col);
		}

		public int GetInt16(int col)
		{

			// get the value from the underlying data reader
			return _reader.GetInt16(col);
		}

		public Int32 GetInt32(int col)
		{

			// get the value from the underlying data reader
			return _reader.GetInt32(col);
		}

		public Int64 GetInt64(int col)
		{

			// get the value from the underlying data reader
			return _reader.GetInt64(col);
		}

		public double GetDouble(int col)
		{

			// get the value from the underlying data reader
			return _reader.GetDouble(col);
		}

		public String GetString(int col)
		{

			// get the value from the underlying data reader
			return _reader.GetString(col);
		}

		public Object GetValue(int col)
		{

			// get the value from the underlying data reader
			return _reader.GetValue(col);
		}

		////////////////////////////////////////////////////////
		// meta data accessor methods

		public int FieldCount
		{
			get
			{
				return _reader.FieldCount;
			}
		}

		public string GetName(int col)
		{
			return _reader.GetName(col);
		}

		public int GetOrdinal(string name)
		{
			return _reader.GetOrdinal(name);
		}

		/// <summary>
		/// Index 14 is the provider type column of the schema table; the cast throws if that cell
		/// is not a boxed int.
		/// </summary>
		public int GetFieldType(int col)
		{
			// in order to maintain a compatible interface with dbexpress, we will
			// grab the metadata from the reader and store it locally
			return (int)GetMetaDataTable().Rows[col][14]; // provider type column
		}

		/// <summary>
		/// This duplicates FieldTypeConverter.GetDbxFieldType, so the two mappings must be kept in
		/// step.
		/// </summary>
		public void GetDbxFieldType(int col, ref UInt16 type, ref UInt16 subType)
		{
			// convert from pervasive metadata type to dbExpress type
			// in order to maintain a compatible interface with dbexpress, we will
			// grab the metadata from the reader and store it locally
			type = (ushort)fldType.fldUNKNOWN;
			subType = (ushort)fldType.fldUNKNOWN;

			// Any code not listed below leaves both type and subType as fldUNKNOWN (0).
			int psqlType = GetFieldType(col);
			switch (psqlType)
			{
				case 2:
					type = (ushort)fldType.fldBOOL;
					break;
				case 3:
					type = (ushort)fldType.fldZSTRING;
					subType = (ushort)fldSubType.fldstFIXED;
					break;
				case 5:
				case 10:
					type = (ushort)fldType.fldFLOAT;
					break;
				case 15:
					type = (ushort)fldType.fldBLOB;
					subType = (ushort)fldSubType.fldstMEMO;
					break;
				case 18:
				case 21:
					type = (ushort)fldType.fldINT16;
					break;
				case 23:
					type = (ushort)fldType.fldINT32;
					break;
				case 25:
					type = (ushort)fldType.fldDATE;
					break;
				case 26:
					type = (ushort)fldType.fldTIME;
					break;
				case 28:
					type = (ushort)fldType.fldZSTRING;
					break;
				default:
					break;
			}
			return;
		}

		public int ColumnLength(int col)
		{
			// in order to maintain a compatible interface with dbexpress, we will
			// grab the metadata from the reader and store it locally
			return (int)GetMetaDataTable().Rows[col][2] ; // column size
		}

		public Int16 ColumnPrecision(int col)
		{
			// in order to maintain a compatible interface with dbexpress, we will
			// grab the metadata from the reader and store it locally
			return (short)GetMetaDataTable().Rows[col][3]; // numeric precision column
		}

		public Int16 ColumnScale(int col)
		{
			// in order to maintain a compatible interface with dbexpress, we will
			// grab the metadata from the reader and store it locally
			return (short)GetMetaDataTable().Rows[col][4]; // numeric scale column
		}

		public bool IsNull(int col)
		{
			return _reader.IsDBNull(col);
		}

		public bool IsNullable(int col)
		{
			// in order to maintain a compatible interface with dbexpress, we will
			// grab the metadata from the reader and store it locally
			return (bool)GetMetaDataTable().Rows[col][13]; // allow null column
		}

		/// <summary>
		/// Always reports writable, whatever the column metadata says.
		/// </summary>
		public bool IsReadOnly(int col)
		{
			return false;
		}

		/// <summary>
		/// The schema is fetched lazily once per reader.
		/// </summary>
		protected System.Data.DataTable GetMetaDataTable()
		{
			if(_metaDataTable == null)
			{
				_metaDataTable = _reader.GetSchemaTable();
			}
			return _metaDataTable;
		}

		public System.Data.DataTable GetSchema()
		{
			return GetMetaDataTable();
		}
	}
}
