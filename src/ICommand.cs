/*
 * Command contract: set QueryString and parameters, then run it as a reader or a non-query.
 */
using System;
using System.Data.SqlClient;

namespace Solvinor.Data.Pervasive
{
	public interface ICommand
	{

		////////////////////////////////////////////////////////
		// propery accessors

		string QueryString
		{
			get;
			set;
		}

		////////////////////////////////////////////////////////
		// instance methods

		// DbCommand Interface

		void ClearParameters();

		void SetParameterValue(string paramName, Int32 psqlType, Int32 len, Object oValue);

		/// <summary>
		/// Takes a dbx type and subtype pair, which GetPsqlType turns into a provider code.
		/// </summary>
		void SetParameterValue(String paramName, System.UInt16 dbxType, System.UInt16 dbxSubType, Int32 len, Object oValue);

		Int32 GetPsqlType(System.UInt16 type, System.UInt16 subtype);

		IRecordReader ExecuteReader();

		Int32 ExecuteNonQuery();

		Int32 RowSetSize
		{
			get;
			set;
		}
	}
}
