// Stand-in for the Pervasive.Data.SqlClient provider's errors: the messages that SQLite gives.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;

namespace Pervasive.Data.SqlClient
{
	/// <summary>
	/// The errors of a failed provider call.
	/// </summary>
	public class PsqlErrorCollection : IEnumerable
	{
		////////////////////////////////////////////////////////
		// instance fields

		// errors in the order they were given
		private List<PsqlError> _errors = new List<PsqlError>();

		////////////////////////////////////////////////////////
		// instance methods (public)

		public IEnumerator GetEnumerator()
		{
			return _errors.GetEnumerator();
		}

		////////////////////////////////////////////////////////
		// instance methods (internal)

		internal void Add(PsqlError error)
		{
			_errors.Add(error);
		}
	}

	/// <summary>
	/// Thrown by a failed provider call, with its errors.
	/// </summary>
	public class PsqlException : Exception
	{
		////////////////////////////////////////////////////////
		// instance fields

		// errors of the failed call
		private PsqlErrorCollection _errors = new PsqlErrorCollection();

		////////////////////////////////////////////////////////
		// constructors/finalizers

		internal PsqlException(SqliteException e) : base(e.Message, e)
		{
			// sqlite's one error
			_errors.Add(new PsqlError(e.Message));
		}

		////////////////////////////////////////////////////////
		// properties (public)

		public PsqlErrorCollection Errors
		{
			get
			{
				return _errors;
			}
		}
	}

	/// <summary>
	/// One error of a failed provider call.
	/// </summary>
	public class PsqlError
	{
		////////////////////////////////////////////////////////
		// instance fields

		// error text
		private string _message;

		////////////////////////////////////////////////////////
		// constructors/finalizers

		internal PsqlError(string message)
		{
			_message = message;
		}

		////////////////////////////////////////////////////////
		// properties (public)

		public string Message
		{
			get
			{
				return _message;
			}
		}
	}
}
