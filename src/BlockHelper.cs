using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Gssoft.Gscad.ApplicationServices;
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.Geometry;
using Core = Gssoft.Gscad.ApplicationServices.Core;

/// <summary>
/// Block lookup, dynamic block reference search and insertion with attributes.
/// </summary>
internal sealed class BlockHelper
{
	public static ObjectIdCollection GetDynamicBlockReferenceIds(string blockName, Database database)
	{
		ObjectIdCollection result = new ObjectIdCollection();
		if (database == null)
		{
			database = Core.Application.DocumentManager.MdiActiveDocument.Database;
		}
		using (Transaction transaction = database.TransactionManager.StartTransaction())
		{
			result = CollectDynamicBlockReferenceIds(blockName, transaction, database);
			transaction.Commit();
		}
		return result;
	}

	/// <summary>
	/// Dynamic block references sit on anonymous block records, so references are collected from
	/// those records as well as from the named record. The search stops at the first matching name,
	/// which is case-sensitive. It returns an empty collection when no dynamic block matches.
	/// </summary>
	public static ObjectIdCollection CollectDynamicBlockReferenceIds(string blockName, Transaction transaction, Database database)
	{
		ObjectIdCollection result = new ObjectIdCollection();
		if (database == null)
		{
			database = Core.Application.DocumentManager.MdiActiveDocument.Database;
		}
		using SymbolTableEnumerator enumerator = (transaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable).GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (!(transaction.GetObject(enumerator.Current, OpenMode.ForRead) is BlockTableRecord blockTableRecord) || !blockTableRecord.IsDynamicBlock || !blockTableRecord.Name.Equals(blockName))
			{
				continue;
			}
			ObjectIdCollection blockReferenceIds = blockTableRecord.GetBlockReferenceIds(true, false);
			ObjectIdCollection anonymousBlockIds = blockTableRecord.GetAnonymousBlockIds();
			foreach (ObjectId anonymousBlockId in anonymousBlockIds)
			{
				foreach (ObjectId blockReferenceId in ((BlockTableRecord)transaction.GetObject(anonymousBlockId, OpenMode.ForRead)).GetBlockReferenceIds(true, false))
				{
					result.Add(blockReferenceId);
				}
			}
			foreach (ObjectId referenceId in blockReferenceIds)
			{
				result.Add(referenceId);
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Has() can still return an erased record. In that case the table is scanned for a live record
	/// with the same name, ignoring case. Returns ObjectId.Null if the name is absent.
	/// </summary>
	public static ObjectId FindBlockRecordId(ObjectId tableId, string name)
	{
		ObjectId recordId = ObjectId.Null;
		using (Transaction transaction = tableId.Database.TransactionManager.StartTransaction())
		{
			SymbolTable symbolTable = (SymbolTable)transaction.GetObject(tableId, OpenMode.ForRead);
			if (symbolTable.Has(name))
			{
				recordId = symbolTable[name];
				if (recordId.IsErased)
				{
					foreach (ObjectId item in symbolTable)
					{
						if (!item.IsErased && string.Compare(((SymbolTableRecord)transaction.GetObject(item, OpenMode.ForRead)).Name, name, ignoreCase: true) == 0)
						{
							return item;
						}
					}
				}
			}
			return recordId;
		}
	}

	public static ObjectId InsertBlockReference(Database database, string blockName, Point3d position, double rotation, Scale3d scale, Matrix3d transform, List<string> tags, List<string> values)
	{
		ObjectId referenceId = ObjectId.Null;
		using (Transaction transaction = database.TransactionManager.StartTransaction())
		{
			BlockTable blockTable = transaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
			ObjectId blockId = FindBlockRecordId(blockTable.Id, blockName);
			if (blockId.IsNull)
			{
				// A missing block definition is loaded from "<blockName>.dwg" in the add-in's own
				// folder.
				string blockFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + blockName + ".dwg";
				if (!string.IsNullOrEmpty(blockFilePath))
				{
					blockTable.UpgradeOpen();
					using (Database sourceDatabase = new Database(false, true))
					{
						sourceDatabase.ReadDwgFile(blockFilePath, FileShare.Read, true, null);
						database.Insert(blockName, sourceDatabase, false);
					}
					// The lookup is repeated so that blockId points to the definition just
					// inserted.
					blockId = FindBlockRecordId(blockTable.Id, blockName);
				}
				else
				{
					return referenceId;
				}
			}
			BlockTableRecord currentSpace = (BlockTableRecord)transaction.GetObject(database.CurrentSpaceId, OpenMode.ForWrite);
			currentSpace.UpgradeOpen();
			BlockReference blockReference = new BlockReference(position, blockId)
			{
				ScaleFactors = scale,
				Rotation = rotation
			};
			blockReference.TransformBy(transform);
			referenceId = currentSpace.AppendEntity(blockReference);
			transaction.AddNewlyCreatedDBObject(blockReference, true);
			BlockTableRecord blockDefinition = transaction.GetObject(blockId, OpenMode.ForRead) as BlockTableRecord;
			if (blockDefinition.HasAttributeDefinitions)
			{
				foreach (ObjectId item in blockDefinition)
				{
					AttributeDefinition attributeDefinition = transaction.GetObject(item, OpenMode.ForRead) as AttributeDefinition;
					if (attributeDefinition != null)
					{
						AttributeReference attributeReference = new AttributeReference();
						// The attribute is positioned using the reference's final block transform,
						// so this must come after TransformBy.
						attributeReference.SetAttributeFromBlock(attributeDefinition, blockReference.BlockTransform);
						blockReference.AttributeCollection.AppendAttribute(attributeReference);
						transaction.AddNewlyCreatedDBObject(attributeReference, true);
						// Tags and values are matched by index. Tags that are not listed keep the
						// definition's default text.
						if (tags == null || !tags.Contains(attributeDefinition.Tag))
						{
							continue;
						}
						int index = tags.IndexOf(attributeDefinition.Tag);
						if (index >= 0)
						{
							attributeReference.TextString = values[index];
							attributeReference.AdjustAlignment(database);
						}
					}
				}
			}
			transaction.Commit();
			return referenceId;
		}
	}
}
