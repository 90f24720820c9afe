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
	public static double GetXDataValue(DBObject dbObject)
	{
		double result = 0.0;
		ResultBuffer xData = dbObject.XData;
		if (xData != null)
		{
			bool appFound = false;
			foreach (TypedValue current in xData)
			{
				if (current.TypeCode == (int)DxfCode.ExtendedDataRegAppName && current.Value.ToString() == XDataAppName)
				{
					appFound = true;
				}
				else if (appFound && current.TypeCode == (int)DxfCode.ExtendedDataReal)
				{
					result = (double)current.Value;
					break;
				}
			}
			xData.Dispose();
		}
		return result;
	}

	public static void SetXDataValue(Transaction transaction, DBObject dbObject, double value)
	{
		// Extended data for an application name that is not registered is rejected, so the name is
		// registered first.
		EnsureRegApp(transaction, dbObject);
		ResultBuffer resultBuffer = new ResultBuffer(new TypedValue[2]
		{
			new TypedValue((int)DxfCode.ExtendedDataRegAppName, XDataAppName),
			new TypedValue((int)DxfCode.ExtendedDataReal, value)
		});
		// This replaces the extended data for this application with the name and one value. The
		// object must already be open for write.
		dbObject.XData = resultBuffer;
		resultBuffer.Dispose();
	}

	/// <summary>
	/// Opens the registered application table for write only when the name is missing.
	/// </summary>
	private static void EnsureRegApp(Transaction transaction, DBObject dbObject)
	{
		Database database = dbObject.Database;
		RegAppTable regTable = transaction.GetObject(database.RegAppTableId, OpenMode.ForRead) as RegAppTable;
		if (!regTable.Has(XDataAppName))
		{
			regTable.UpgradeOpen();
			RegAppTableRecord regAppTableRecord = new RegAppTableRecord
			{
				Name = XDataAppName
			};
			regTable.Add(regAppTableRecord);
			transaction.AddNewlyCreatedDBObject(regAppTableRecord, true);
		}
	}

	public static void RemoveXData(Transaction transaction, DBObject dbObject)
	{
		EnsureRegApp(transaction, dbObject);
		ResultBuffer xData = null;
		ResultBuffer appData = null;
		if (!dbObject.IsErased && dbObject is Entity && (xData = dbObject.XData) != null && (appData = dbObject.GetXDataForApplication(XDataAppName)) != null)
		{
			dbObject.UpgradeOpen();
			// A buffer that holds only the application name removes that application's data from
			// the object.
			ResultBuffer resultBuffer = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, XDataAppName));
			dbObject.XData = resultBuffer;
			resultBuffer.Dispose();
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
