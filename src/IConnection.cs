/*
 * Connection contract: open with ConnectionString, then create commands and transactions on it.
 */
using System;

namespace Solvinor.Data.Pervasive
{
	public interface IConnection
	{
		string ConnectionString
		{
			get;
			set;
		}

		Int32 Open();

		Int32 Close();

		ICommand GetCommandObject();
	
		ITransaction BeginTransaction();

		string GetLastError();
	}
}
