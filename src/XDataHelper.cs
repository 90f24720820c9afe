using System;
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.Runtime;

/// <summary>
/// Stores a single real number in entity extended data under one registered application name.
/// </summary>
internal sealed class XDataHelper
{
	public static string XDataAppName;

	static XDataHelper()
	{
		XDataAppName = "SUNPATH_BUILDING";
	}

	/// <summary>
	/// Returns the first real value (code 1040) that follows this application's name (code 1001).
	/// It returns 0 when there is no extended data or no matching entry.
	/// </summary>
	public static double GetXDataValue(Gssoft.Gscad.DatabaseServices.DBObject dbObject)
	{
		double result = 0.0;
		ResultBuffer xData = dbObject.XData;
		if (xData != null)
		{
			bool appFound = false;
			foreach (TypedValue item in xData)
			{
				TypedValue current = item;
				if (current.TypeCode == 1001 && current.Value.ToString() == XDataAppName)
				{
					appFound = true;
				}
				else if (appFound && current.TypeCode == 1040)
				{
					result = (double)current.Value;
					break;
				}
			}
			((DisposableWrapper)xData).Dispose();
		}
		return result;
	}

	public static void SetXDataValue(Transaction transaction, Gssoft.Gscad.DatabaseServices.DBObject dbObject, double value)
	{
		// Extended data for an application name that is not registered is rejected, so the name is
		// registered first.
		EnsureRegApp(transaction, dbObject);
		ResultBuffer resultBuffer = new ResultBuffer(new TypedValue[2]
		{
			new TypedValue(1001, XDataAppName),
			new TypedValue(1040, value)
		});
		// This replaces the extended data for this application with the name and one value. The
		// object must already be open for write.
		dbObject.XData = resultBuffer;
		((DisposableWrapper)resultBuffer).Dispose();
	}

	/// <summary>
	/// Opens the registered application table for write only when the name is missing.
	/// </summary>
	private static void EnsureRegApp(Transaction transaction, Gssoft.Gscad.DatabaseServices.DBObject dbObject)
	{
		Gssoft.Gscad.DatabaseServices.Database database = dbObject.Database;
		RegAppTable regTable = transaction.GetObject(database.RegAppTableId, OpenMode.ForRead) as RegAppTable;
		if (!((SymbolTable)regTable).Has(XDataAppName))
		{
			((Gssoft.Gscad.DatabaseServices.DBObject)regTable).UpgradeOpen();
			RegAppTableRecord regAppTableRecord = new RegAppTableRecord
			{
				Name = XDataAppName
			};
			((SymbolTable)regTable).Add((SymbolTableRecord)(object)regAppTableRecord);
			transaction.AddNewlyCreatedDBObject((Gssoft.Gscad.DatabaseServices.DBObject)(object)regAppTableRecord, true);
		}
	}

	public static void RemoveXData(Transaction transaction, Gssoft.Gscad.DatabaseServices.DBObject dbObject)
	{
		EnsureRegApp(transaction, dbObject);
		ResultBuffer xData = null;
		ResultBuffer appData = null;
		if (!dbObject.IsErased && dbObject is Gssoft.Gscad.DatabaseServices.Entity && (xData = dbObject.XData) != null && (appData = dbObject.GetXDataForApplication(XDataAppName)) != null)
		{
			((Gssoft.Gscad.DatabaseServices.DBObject)dbObject).UpgradeOpen();
			// A buffer that holds only the application name removes that application's data from
			// the object.
			ResultBuffer resultBuffer = new ResultBuffer(new TypedValue(1001, XDataAppName));
			dbObject.XData = resultBuffer;
			((DisposableWrapper)resultBuffer).Dispose();
		}
		xData?.Dispose();
		appData?.Dispose();
	}

	public static void SetXDataValueById(ObjectId objectId, double value)
	{
		using Transaction transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
		SetXDataValue(transaction, transaction.GetObject(objectId, OpenMode.ForWrite), value);
		transaction.Commit();
	}
}
