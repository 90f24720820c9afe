using System;
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.Runtime;

internal sealed class ObjectHelper
{
	/// <summary>
	/// Returns the object opened for read, even if it is erased, or null if opening fails. The
	/// object comes back after its transaction has ended.
	/// </summary>
	public static DBObject GetObjectSafe(ObjectId objectId)
	{
		Transaction transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
		DBObject result = null;
		try
		{
			result = transaction.GetObject(objectId, OpenMode.ForRead, true, true);
			transaction.Commit();
		}
		catch (System.Exception)
		{
			transaction.Abort();
		}
		finally
		{
			transaction.Dispose();
		}
		return result;
	}
}
