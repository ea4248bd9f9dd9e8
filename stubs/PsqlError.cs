// Stand-in for the Pervasive.Data.SqlClient provider's errors: the messages that SQLite gives.
using System;
using System.Collections;
using System.Collections.Generic;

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
