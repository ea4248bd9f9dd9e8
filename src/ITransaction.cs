/*
 * Transaction contract; DbTransaction returns zero on success.
 */
using System;

namespace Solvinor.Data.Pervasive
{
	public interface ITransaction
	{
		Int32 Commit();

		Int32 Rollback();
 	}
}
