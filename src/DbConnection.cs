using System;

using System.Runtime.InteropServices;
using System.Data.SqlClient;
using Pervasive.Data.SqlClient;
using System.Text;

namespace Solvinor.Data.Pervasive
{
	/// <summary>
	/// ProgID. 
	/// Description: Class that encapsulates Pervasive specific IDBConnection implementation.
	/// </summary>
	[ProgId("TS.Data.Dbx.Connection")]
	[Guid("A28A775C-BAEB-4e80-B643-E569B804724A")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class DbConnection : IConnection, IDisposable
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

		// db connection string
		private string _connectionString;

		// pervasive db connection
		private PsqlConnection _connection;

		// provider errors of the last failed Open
		private PsqlErrorCollection _errors = new PsqlErrorCollection();

		////////////////////////////////////////////////////////
		// constructors/finalizers

		public DbConnection()
		{

			// create the pervasive connection
			_connection = new PsqlConnection();
		}

		////////////////////////////////////////////////////////
		// instance methods (public)

		public string ConnectionString
		{
			get
			{
				return _connectionString;
			}
			set
			{
				_connectionString = value;
			}
		}

		/// <summary>
		/// The connection string is copied to the provider on each Open, so changes made after
		/// opening apply only on the next Open.
		/// </summary>
		public int Open()
		{

			try
			{
				// open the connection
				_connection.ConnectionString = _connectionString;
				_connection.Open();

			}
			catch (Exception e)
			{
				// keep the provider errors for GetLastError
				if (e is PsqlException)
				{
					_errors = ((PsqlException)e).Errors;
				}

				// Rethrowing with throw (e) resets the stack trace; failures still reach the
				// caller as exceptions rather than a nonzero return.
				throw (e);
			}

			// return zero on success since dbx doesn't
			// use exceptions for error handling
			return 0;
		}


		/// <summary>
		/// Always returns 0; provider errors propagate as exceptions.
		/// </summary>
		public int Close()
		{

			// close the connection
			_connection.Close();
			return 0;
		}

		public ICommand GetCommandObject()
		{

			// create a Command object
			DbCommand command = new DbCommand(_connection);

			// return the object
			return command;
		}

		/// <summary>
		/// Each call starts a new provider transaction on this connection, which must already be
		/// open.
		/// </summary>
		public ITransaction BeginTransaction()
		{

			// create a transaction obect
			DbTransaction trans = new DbTransaction(_connection);

			// return the object
			return trans;
		}

		public string GetLastError()
		{
			StringBuilder sb = new StringBuilder();
			// The errors are those of the last failed Open; each message is followed by two
			// newlines.
			foreach(PsqlError err in _errors)
			{
				sb.Append(err.Message + System.Environment.NewLine + System.Environment.NewLine);
			}

			return sb.ToString();
		}

		////////////////////////////////////////////////////////
		// instance methods (protected)

		////////////////////////////////////////////////////////
		// instance methods (private)

		public void Dispose()
		{
			// Disposes the provider connection; the object is not usable afterwards.
			_connection.Dispose();
		}
		////////////////////////////////////////////////////////
		// properties (public)

		////////////////////////////////////////////////////////
		// properties (protected)

		////////////////////////////////////////////////////////
		// properties (private)

	}
}
