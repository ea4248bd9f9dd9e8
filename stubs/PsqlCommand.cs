// Stand-in for the Pervasive.Data.SqlClient provider's command and parameters: it runs the
// statement through Microsoft.Data.Sqlite on the command's connection.
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Microsoft.Data.Sqlite;

namespace Pervasive.Data.SqlClient
{
	/// <summary>
	/// Provider type codes, each named after the SQL type it stands for.
	/// </summary>
	public enum PsqlDbType
	{
		Bit = 2,
		Char = 3,
		Float = 5,
		Double = 10,
		LongVarChar = 15,
		TinyInt = 18,
		SmallInt = 21,
		Integer = 23,
		Date = 25,
		Time = 26,
		VarChar = 28
	}

	/// <summary>
	/// Statement with "?" markers, bound in order to the parameters added.
	/// </summary>
	public class PsqlCommand
	{
		////////////////////////////////////////////////////////
		// instance fields

		// connection the command runs on
		private PsqlConnection _connection;

		// statement text
		private string _commandText;

		// kind of statement text
		private CommandType _commandType = CommandType.Text;

		// parameters in marker order
		private PsqlParameterCollection _parameters = new PsqlParameterCollection();

		// rows fetched at a time, kept as set
		private int _rowSetSize;

		////////////////////////////////////////////////////////
		// instance methods (public)

		public PsqlConnection Connection
		{
			get
			{
				return _connection;
			}
			set
			{
				_connection = value;
			}
		}

		public string CommandText
		{
			get
			{
				return _commandText;
			}
			set
			{
				_commandText = value;
			}
		}

		public CommandType CommandType
		{
			get
			{
				return _commandType;
			}
			set
			{
				_commandType = value;
			}
		}

		public PsqlParameterCollection Parameters
		{
			get
			{
				return _parameters;
			}
		}

		public int RowSetSize
		{
			get
			{
				return _rowSetSize;
			}
			set
			{
				_rowSetSize = value;
			}
		}

		public PsqlDataReader ExecuteReader()
		{
			// run the statement and wrap its reader
			SqliteCommand command = CreateSqliteCommand();
			return new PsqlDataReader(command.ExecuteReader(), _connection.SqliteConnection);
		}

		/// <summary>
		/// Returns the rows changed.
		/// </summary>
		public int ExecuteNonQuery()
		{
			// run the statement
			using (SqliteCommand command = CreateSqliteCommand())
			{
				return command.ExecuteNonQuery();
			}
		}

		////////////////////////////////////////////////////////
		// instance methods (private)

		private SqliteCommand CreateSqliteCommand()
		{
			// made now, the command joins the transaction pending on the connection, if any
			SqliteCommand command = _connection.SqliteConnection.CreateCommand();
			command.CommandType = _commandType;

			// number the markers, since sqlite binds parameters by name only
			StringBuilder text = new StringBuilder();
			int marker = 0;
			foreach (char c in _commandText)
			{
				text.Append(c);
				if (c == '?')
				{
					marker++;
					text.Append(marker);
				}
			}
			command.CommandText = text.ToString();

			// bind the n-th parameter added to the n-th marker, a null value as NULL
			for (int i = 0; i < _parameters.Count; i++)
			{
				Object oValue = _parameters[i].Value;
				command.Parameters.AddWithValue("?" + (i + 1), oValue == null ? DBNull.Value : oValue);
			}
			return command;
		}
	}

	/// <summary>
	/// Parameters of a command, in the order they were added.
	/// </summary>
	public class PsqlParameterCollection
	{
		////////////////////////////////////////////////////////
		// instance fields

		// parameters in marker order
		private List<PsqlParameter> _parameters = new List<PsqlParameter>();

		////////////////////////////////////////////////////////
		// instance methods (public)

		/// <summary>
		/// Binding goes by order and SQLite takes the value's own type, so name, type and length
		/// are not kept.
		/// </summary>
		public PsqlParameter Add(string parameterName, PsqlDbType type, int size)
		{
			// add the parameter after the others
			PsqlParameter param = new PsqlParameter();
			_parameters.Add(param);
			return param;
		}

		public void Clear()
		{
			_parameters.Clear();
		}

		////////////////////////////////////////////////////////
		// properties (internal)

		internal int Count
		{
			get
			{
				return _parameters.Count;
			}
		}

		internal PsqlParameter this[int index]
		{
			get
			{
				return _parameters[index];
			}
		}
	}

	/// <summary>
	/// Value bound to one marker.
	/// </summary>
	public class PsqlParameter
	{
		////////////////////////////////////////////////////////
		// instance fields

		// value to bind
		private Object _value;

		////////////////////////////////////////////////////////
		// properties (public)

		public Object Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}
	}
}
