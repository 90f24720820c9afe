using Gssoft.Gscad.Colors;
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.EditorInput;
using Gssoft.Gscad.Geometry;
using System.Collections.Generic;
using System.Reflection;

namespace PL.Symeza
{
	/// <summary>
	/// This class contains helpers for working with AutoCAD block references.
	/// </summary>
	[Obfuscation(Feature = "renaming", ApplyToMembers = true)]
	public class BlockUtilities
	{
        /// <summary>
        /// Get all exist autocad dynamic blocks by its name
        /// </summary>
        /// <param name="BlkName">name of the dynamic block</param>
        /// <param name="db">database to search</param>
        public static ObjectIdCollection GetDynamicBlocksByName(string BlkName, Database db = null)
        {
            // When db is null, the choice of database is left to BlockHelper.
            return BlockHelper.GetDynamicBlockReferenceIds(BlkName, db);
        }

		/// <summary>
		/// Get all exist autocad dynamic blocks by its name
		/// </summary>
		/// <param name="BlkName">name of the dynamic block</param>
		/// <param name="trans">transaction to read the block definitions with</param>
		/// <param name="db">database to search</param>
		public static ObjectIdCollection GetDynamicBlocksByName(string BlkName, Transaction trans, Database db = null)
		{
			// Use this overload inside an existing transaction, so that the block definitions are
			// read with the caller's transaction.
			return BlockHelper.CollectDynamicBlockReferenceIds(BlkName, trans, db);
		}

		/// <summary>
		/// TableId is the id of a symbol table. The record is looked up by Name within that table.
		/// </summary>
		public static ObjectId GetNonErasedTableRecordId(ObjectId TableId, string Name)
		{
			return BlockHelper.FindBlockRecordId(TableId, Name);
		}

        /// <summary>
        /// Inserts a single block reference into the drawing.
        /// </summary>
        /// <param name="db">A <see cref="Database"/> object to insert the block reference into.</param>
        /// <param name="blkName">The name of the block to insert.</param>
        /// <param name="insPt">The insertion point.</param>
        /// <param name="rotRad">The rotation to use. 0 for none</param>
        /// <param name="scale">The scale to use. 1 for none.</param>
        /// <returns>An <see cref="ObjectId"/> of the new block reference.</returns>
        public static ObjectId InsertBlock(Database db, string blkName, Point3d insPt, double rotRad,
                                    Scale3d scale, Matrix3d ucs, List<string> listTags = null, List<string> listValues = null)
        {
            return BlockHelper.InsertBlockReference( db,  blkName,  insPt, 
                                    rotRad,  scale,  ucs,  listTags , listValues );
        }
    }
}
