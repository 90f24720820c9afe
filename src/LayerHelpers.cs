/*
 * Finds, creates and selects layers in the host CAD working database. FindLayerId walks every
 * layer record and compares names exactly. CreateLayer calls it first and opens a write path only
 * when it finds no exact match. GetEntityIdsOnLayer queries the active document's editor with a
 * selection filter instead of the database. Failures inside the lookup and creation transactions
 * end in ObjectId.Null.
 */
using System;
using System.Windows.Forms;
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.ApplicationServices.Core;
using Gssoft.Gscad.EditorInput;
using Gssoft.Gscad.Geometry;
using Gssoft.Gscad.Colors;

using Gssoft.Gscad.Runtime;

internal sealed class LayerHelpers
{

    /// <summary>
    /// Returns ObjectId.Null when no record's name matches, or when anything in the transaction
    /// throws. In that case the exception is dropped after Abort.
    /// </summary>
    public static ObjectId FindLayerId(string layerName)
	{
		ObjectId result = ObjectId.Null;
		Database workingDatabase = HostApplicationServices.WorkingDatabase;
		Transaction transaction = workingDatabase.TransactionManager.StartTransaction();
		try
		{
			// The layer table and its records are opened in the same transaction.
			LayerTable layerTable = (LayerTable)transaction.GetObject(workingDatabase.LayerTableId, OpenMode.ForRead, false);
			using (SymbolTableEnumerator enumerator = layerTable.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ObjectId current = enumerator.Current;
					LayerTableRecord layerTableRecord = (LayerTableRecord)transaction.GetObject(current, OpenMode.ForRead, false);
					// String == is ordinal and case-sensitive, so a layer whose name differs only
					// in casing is not found here.
					if (layerTableRecord.Name == layerName)
					{
						result = layerTableRecord.ObjectId;
						break;
					}
				}
			}
			// Committing ends the read-only pass normally, and the finally block disposes the
			// transaction on both the success and failure paths.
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

    public static ObjectId CreateLayer(string layerName)
    {
        ObjectId result;
        // This is read before the try, so with no active document the method throws instead of
        // returning Null. The editor is used only for error output.
        Editor editor = Gssoft.Gscad.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
        ObjectId layerIDbyName = LayerHelpers.FindLayerId(layerName);
        // An exact match is returned without opening a write transaction.
        if (layerIDbyName != ObjectId.Null)
        {
            return layerIDbyName;
        }
        try
        {
            Database workingDatabase = HostApplicationServices.WorkingDatabase;
            using (Transaction transaction = workingDatabase.TransactionManager.StartTransaction())
            {
                ObjectId layerId = ObjectId.Null;
                using (LayerTable layerTable = (LayerTable)transaction.GetObject(workingDatabase.LayerTableId, OpenMode.ForRead, false, true))
                {
                    using (LinetypeTable linetypeTable = (LinetypeTable)transaction.GetObject(workingDatabase.LinetypeTableId, OpenMode.ForWrite, false, true))
                    {
                        using (LayerTableRecord layerTableRecord = new LayerTableRecord())
                        {
                            layerTableRecord.Name = layerName;
                            // The table matches names ignoring case, unlike the lookup above, and
                            // the layer may also have been added since. Then that layer is returned.
                            if (!layerTable.Has(layerTableRecord.Name))
                            {
                                // The table was opened ForRead, so it must be upgraded before Add
                                // can modify it.
                                layerTable.UpgradeOpen();
                                layerTable.Add(layerTableRecord);
                                // This registers the new record with the transaction so Commit
                                // persists it. Its ObjectId is valid only after Add.
                                transaction.AddNewlyCreatedDBObject(layerTableRecord, true);
                                layerId = layerTableRecord.ObjectId;
                            }
                            else
                                layerId = layerTable[layerTableRecord.Name];
                            transaction.Commit();
                        }
                    }
                }
                result = layerId;
            }
        }
        catch (System.Exception ex)
        {
            // A failure whose message is exactly eDuplicateRecordName is not printed. Every
            // failure still returns ObjectId.Null.
            if (ex.Message != "eDuplicateRecordName")
            {
                editor.WriteMessage("\nBłąd w createLayer: " + ex.Message);
            }
            return ObjectId.Null;
        }
        return result;
    }

    public static ObjectIdCollection GetEntityIdsOnLayer(string layerName, string dxfType)
    {
        Editor editor = Gssoft.Gscad.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

        // An entity must match both the DXF type name and the layer name to be selected.
        TypedValue[] filList = new TypedValue[2] { new TypedValue((int)DxfCode.Start, dxfType), new TypedValue((int)DxfCode.LayerName, layerName) };
        SelectionFilter filter = new SelectionFilter(filList);
        // SelectAll searches the whole drawing without asking the user to pick.
        PromptSelectionResult selRes = editor.SelectAll(filter);
       
        // Any status other than OK gives an empty collection rather than null.
        if (selRes.Status != PromptStatus.OK)
        { 
            return new ObjectIdCollection(); 
        }
        return new ObjectIdCollection(selRes.Value.GetObjectIds());
    }

}
