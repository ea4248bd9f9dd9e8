/*
 * Forward-only reader contract: ReadNext moves to the next row, the typed getters read columns by
 * zero-based ordinal, and the remaining methods describe the columns.
 */
using System;

namespace Solvinor.Data.Pervasive
{
	public interface IRecordReader
	{

		bool ReadNext();

		void Close();

		bool IsClosed
		{
			get;
		}

		int RecordsAffected
		{
			get;
		}

		bool GetBoolean(Int32 col);

		byte GetByte(Int32 col);

		Int64 GetBytes(Int32 i, Int64 fieldOffset, Byte[] buffer, Int32 bufferOffset, Int32 length);

		/// <summary>
		/// In DbRecordReader this returns 0 for a null column, otherwise the column's byte length.
		/// </summary>
		Int64 GetNumBytes(Int32 col);

		char GetChar(Int32 col);

		Int64 GetChars(int i, long fieldOffset, char[] buffer, int bufferOffset, int length);

		/// <summary>
		/// DbRecordReader returns the date as an OLE Automation double.
		/// </summary>
		double GetDate(Int32 col);

		float GetFloat(Int32 col);

		Int32 GetInt16(Int32 col);

		Int32 GetInt32(Int32 col);

		Int64 GetInt64(Int32 col);

		double GetDouble(Int32 col);

		string GetString(Int32 col);

		Int32 FieldCount
		{
			get;
		}

		string GetName(Int32 col);

		Int32 GetOrdinal(String name);

		Int32 GetFieldType(Int32 col);

		void GetDbxFieldType(Int32 col, ref System.UInt16 type, ref System.UInt16 subType);

		Int32 ColumnLength(Int32 col);

		Int16 ColumnPrecision(Int32 col);

		Int16 ColumnScale(Int32 col);

		bool IsNull(Int32 col);

		bool IsNullable(Int32 col);

		bool IsReadOnly(Int32 col);

	}
}
