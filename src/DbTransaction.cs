using System;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using Pervasive.Data.SqlClient;

namespace Solvinor.Data.Pervasive
{
	/// <summary>
	/// ProgID. 
	/// Description: Implementation class that wraps a Pervasive transaction object.
	/// </summary>
	[ProgId("TS.Data.Dbx.Transaction")]
	[Guid("75C648B4-0F00-4571-8AA5-A916A53ACCEE")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class DbTransaction: ITransaction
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

		// pervasive transaction object
		private PsqlTransaction _transaction;

		////////////////////////////////////////////////////////
		// constructors/finalizers

		public DbTransaction(PsqlConnection conn) 
		{
			// set transaction object reference
			_transaction = conn.BeginTransaction();
		}

		////////////////////////////////////////////////////////
		// instance methods (public)

		public int Commit()
		{

			// The caller decides commit or rollback; after either one, this object should not be
			// reused.
			_transaction.Commit();

			// return zero on success since dbx doesn't
			// use exceptions for error handling
			return 0;
		}

		public int Rollback()
		{

			_transaction.Rollback();

			// return zero on success since dbx doesn't
			// use exceptions for error handling
			return 0;
		}

		////////////////////////////////////////////////////////
		// instance methods (protected)

		////////////////////////////////////////////////////////
		// instance methods (private)

		////////////////////////////////////////////////////////
		// properties (public)

		////////////////////////////////////////////////////////
		// properties (protected)

		////////////////////////////////////////////////////////
		// properties (private)

	}
}
