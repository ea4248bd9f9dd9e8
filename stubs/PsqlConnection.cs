// Stand-in for the Pervasive.Data.SqlClient provider's connection and transaction: it opens a
// SQLite file through Microsoft.Data.Sqlite, so no database server is needed.
using System;
using Microsoft.Data.Sqlite;

namespace Pervasive.Data.SqlClient
{
	/// <summary>
	/// Connection to a SQLite file; the connection string is SQLite's ("Data Source=file").
	/// </summary>
	public class PsqlConnection : IDisposable
	{
		////////////////////////////////////////////////////////
		// instance fields

		// sqlite connection
		private SqliteConnection _connection;

		////////////////////////////////////////////////////////
		// constructors/finalizers

		public PsqlConnection()
		{
			// create the sqlite connection
			_connection = new SqliteConnection();
		}

		////////////////////////////////////////////////////////
		// instance methods (public)

		public string ConnectionString
		{
			get
			{
				return _connection.ConnectionString;
			}
			set
			{
				_connection.ConnectionString = value;
			}
		}

		public void Open()
		{
			try
			{
				// open the sqlite file
				_connection.Open();
			}
			catch (SqliteException e)
			{
				// hand on sqlite's error as the provider's
				throw new PsqlException(e);
			}
		}

		public void Close()
		{
			// close the sqlite file
			_connection.Close();
		}

		public PsqlTransaction BeginTransaction()
		{
			// begin a sqlite transaction, which the commands made on this connection join
			return new PsqlTransaction(_connection.BeginTransaction());
		}

		public void Dispose()
		{
			// dispose the sqlite connection
			_connection.Dispose();
		}

		////////////////////////////////////////////////////////
		// properties (internal)

		internal SqliteConnection SqliteConnection
		{
			get
			{
				return _connection;
			}
		}
	}

	/// <summary>
	/// Transaction pending on a connection until Commit or Rollback.
	/// </summary>
	public class PsqlTransaction
	{
		////////////////////////////////////////////////////////
		// instance fields

		// sqlite transaction
		private SqliteTransaction _transaction;

		////////////////////////////////////////////////////////
		// constructors/finalizers

		internal PsqlTransaction(SqliteTransaction transaction)
		{
			_transaction = transaction;
		}

		////////////////////////////////////////////////////////
		// instance methods (public)

		public void Commit()
		{
			// commit the sqlite transaction
			_transaction.Commit();
		}

		public void Rollback()
		{
			// roll back the sqlite transaction
			_transaction.Rollback();
		}
	}
}
