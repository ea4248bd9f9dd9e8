using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Pervasive.Data.SqlClient;

namespace Solvinor.Data.Pervasive
{
	/// <summary>
	/// ProgID. 
	/// Description: Class that encapsulates Pervasive specific IDBCommand implementation.
	/// </summary>
	[ProgId("TS.Data.Dbx.Command")]
	[Guid("F5EAEA24-2E8D-49ad-AC86-057A46F5B2AE")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class DbCommand: ICommand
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

		// pervasive db command
		private PsqlCommand _command = null;

		// query string
		private string _queryString;

		////////////////////////////////////////////////////////
		// constructors/finalizers

		public DbCommand(PsqlConnection conn)
		{

			// create the pervasive command object
			_command = new PsqlCommand();
			// The command always runs on the connection it was created from; the connection must
			// be open before ExecuteReader or ExecuteNonQuery is called.
			_command.Connection = conn;
		}

		////////////////////////////////////////////////////////
		// instance methods (public)

		public string QueryString
		{
			get
			{
				return _queryString;
			}
			set
			{
				_queryString = value;
			}
		}

		public void ClearParameters()
		{
			_command.Parameters.Clear();
		}

		/// <summary>
		/// psqlType is cast straight to PsqlDbType with no range check, so the caller must pass a
		/// valid provider type code.
		/// </summary>
		public void SetParameterValue(string paramName, int psqlType, int len, Object oValue)
		{

			// set the parameter
			PsqlParameter param = _command.Parameters.Add(paramName, (PsqlDbType)psqlType, len);
			// Parameters are bound by position once the named markers become "?", so they must be
			// added in the same order their markers appear in the query text.
			param.Value = oValue;
		}

		/// <summary>
		/// Unmapped dbx type pairs convert to provider type 0, so the parameter is still added with
		/// that type.
		/// </summary>
		public void SetParameterValue(string paramName, UInt16 dbxType, UInt16 dbxSubType, int len, Object oValue)
		{

			// convert the types
			int psqlType = GetPsqlType(dbxType, dbxSubType);

			// set the parameter
			SetParameterValue(paramName, psqlType, len, oValue);
		}

		public int GetPsqlType(UInt16 type, UInt16 subtype)
		{
			return FieldTypeConverter.GetPsqlFieldType(type, subtype);
		}

		/// <summary>
		/// CommandText is reset from QueryString on every execute, so a changed QueryString takes
		/// effect on the next call.
		/// </summary>
		public IRecordReader ExecuteReader()
		{

			// set the query string
			_command.CommandText = _queryString;
			_command.CommandType = CommandType.Text;

			// This must run after CommandText is set, because it rewrites CommandText in place.
			ConvertParametersInCommandText();

			// create and return the record reader
			DbRecordReader reader = new DbRecordReader(_command.ExecuteReader());
			return reader;
		}

		/// <summary>
		/// Returns the row count reported by the provider for the statement.
		/// </summary>
		public int ExecuteNonQuery()
		{

			// set the query string
			_command.CommandText = _queryString;
			_command.CommandType = CommandType.Text;

			ConvertParametersInCommandText();

			return _command.ExecuteNonQuery();
		}

		/// <summary>
		/// Passed straight through to the provider command with no validation.
		/// </summary>
		public int RowSetSize
		{
			get
			{
				return _command.RowSetSize;
			}

			set
			{
				_command.RowSetSize = value;
			}
		}

		////////////////////////////////////////////////////////
		// instance methods (protected)

		////////////////////////////////////////////////////////
		// instance methods (private)

		private void ConvertParametersInCommandText()
		{
			// convert paramter markers
			if (_command.CommandText != null
				&& _command.CommandText.Length > 0
				&& _command.CommandText.IndexOf(':') > 0)
			{
				// Each ":name" marker becomes "?", so "WHERE id = :id AND x = :x" becomes "WHERE
				// id = ? AND x = ?". A colon at index 0 is not checked by the guard above; string
				// literals are matched whole and kept as they are.
				Regex oRegEx = new Regex(@"'[^']*'|:\w+");
				_command.CommandText = oRegEx.Replace(_command.CommandText, delegate(Match m)
				{
					// a literal stays, a marker becomes "?"
					return m.Value.StartsWith("'") ? m.Value : "?";
				});
			}
		}

		////////////////////////////////////////////////////////
		// properties (public)

		////////////////////////////////////////////////////////
		// properties (protected)

		////////////////////////////////////////////////////////
		// properties (private)

	}
}
