/*
 * Checks the drawing helpers against the host's database API: layers, dynamic block references,
 * table-record lookup, block insertion with attributes, object access and extended data. Append
 * and Define build the test data, each in its own committed transaction. Some tests work on the
 * shared active drawing; others use a fresh Database, which keeps their block names apart. Tests
 * that change the static XData application name restore it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.Geometry;
using Xunit;
using HostException = Gssoft.Gscad.Runtime.Exception;

namespace PL.Symeza.Tests
{
    public class DrawingTests
    {
        // Adds entity to the current space of db (the active drawing when null).
        internal static ObjectId Append(Entity entity, Database db = null)
        {
            // A null db falls back to the working database, so callers without one add to the
            // active drawing.
            db = db ?? HostApplicationServices.WorkingDatabase;
            using (Transaction transaction = db.TransactionManager.StartTransaction())
            {
                // The current space is opened for write because AppendEntity changes it, and the
                // commit keeps the entity and its id.
                ObjectId id = ((BlockTableRecord)transaction.GetObject(db.CurrentSpaceId, OpenMode.ForWrite)).AppendEntity(entity);
                transaction.Commit();
                return id;
            }
        }

        private static BlockTableRecord Define(Database db, string name, params Entity[] entities)
        {
            using (Transaction transaction = db.TransactionManager.StartTransaction())
            {
                // The new record is added to the block table and filled in the same transaction,
                // and only the record is returned.
                BlockTableRecord record = new BlockTableRecord { Name = name };
                ((BlockTable)transaction.GetObject(db.BlockTableId, OpenMode.ForWrite)).Add(record);
                Array.ForEach(entities, entity => record.AppendEntity(entity));
                transaction.Commit();
                return record;
            }
        }

        [Fact]
        public void Layers_AreMadeFound_AndListTheirEntitiesOfOneType()
        {
            ObjectId layerId = LayersHelper.createLayer("Walls");
            Assert.False(layerId.IsNull);
            Assert.Equal(layerId, LayersHelper.getLayerIDbyName("Walls"));
            ObjectId wall = Append(new Polyline { Layer = "Walls" });
            Append(new DBText { Layer = "Walls" });
            Append(new Polyline());
            // Only the polyline on Walls is listed. The text shares its layer but not the type
            // name LWPOLYLINE, and the other polyline is not on Walls.
            Assert.Equal(new[] { wall }, LayersHelper.getEntitiesOnLayer("Walls", "LWPOLYLINE"));
        }

        [Fact]
        public void Layers_ExistingIsReused_CaseIsExact_BadNameIsReported_NoMatchIsEmpty()
        {
            ObjectId layerId = LayersHelper.createLayer("Roof");
            // Creating an existing layer returns its id again, and the table scan below confirms
            // that no second Roof record was added.
            Assert.Equal(layerId, LayersHelper.createLayer("Roof"));
            LayerTable layers = (LayerTable)DatabaseAccess.GetObject(HostApplicationServices.WorkingDatabase.LayerTableId);
            List<ObjectId> ids = new List<ObjectId>();
            foreach (ObjectId id in layers)
            {
                ids.Add(id);
            }
            Assert.Single(ids, id => ((LayerTableRecord)DatabaseAccess.GetObject(id)).Name == "Roof");
            // getLayerIDbyName compares names exactly, so ROOF finds nothing. Yet
            // createLayer("ROOF") hands back Roof's id, matching the existing name without regard
            // to case.
            Assert.True(LayersHelper.getLayerIDbyName("ROOF").IsNull);
            Assert.Equal(layerId, LayersHelper.createLayer("ROOF"));
            ObjectId bad = ObjectId.Null;
            // A name containing < is refused: the error text is written to the command line and
            // ObjectId.Null comes back instead of an exception.
            Assert.Contains("Błąd w createLayer", CommandLine.Output(() => bad = LayersHelper.createLayer("a<b")));
            Assert.True(bad.IsNull);
            // Roof has no entities, so the list is empty.
            Assert.Empty(LayersHelper.getEntitiesOnLayer("Roof", "LWPOLYLINE"));
        }

        [Fact]
        public void DynamicBlocks_GiveReferencesOfTheBlockAndItsAnonymousBlocks()
        {
            Database db = new Database(true, false);
            BlockTableRecord door = Define(db, "Door");
            // Door is marked dynamic, and Door_1 is registered as one of its anonymous blocks.
            door.IsDynamicBlock = true;
            BlockTableRecord variant = Define(db, "Door_1");
            door.GetAnonymousBlockIds().Add(variant.ObjectId);
            ObjectId plain = Append(new BlockReference(new Point3d(0, 0, 0), door.ObjectId), db);
            ObjectId varied = Append(new BlockReference(new Point3d(5, 0, 0), variant.ObjectId), db);
            Append(new BlockReference(new Point3d(0, 5, 0), Define(db, "Window").ObjectId), db);
            // References to the anonymous variant come before those to the block itself, and the
            // Window reference is left out.
            Assert.Equal(new[] { varied, plain }, BlockUtilities.GetDynamicBlocksByName("Door", db));
            using (Transaction transaction = db.TransactionManager.StartTransaction())
            {
                // The transaction overload gives the same two references. Names match exactly, and
                // a block not marked dynamic gives none.
                Assert.Equal(2, BlockUtilities.GetDynamicBlocksByName("Door", transaction, db).Count);
                Assert.Empty(BlockUtilities.GetDynamicBlocksByName("DOOR", transaction, db));
                Assert.Empty(BlockUtilities.GetDynamicBlocksByName("Window", transaction, db));
            }
        }

        [Fact]
        public void NonErasedTableRecord_IsTheLiveOne_OrNull()
        {
            Database db = new Database(true, false);
            // An erased Gate and a live GATE differ only in case. The lookup ignores case, skips
            // the erased record and finds GATE.
            Define(db, "Gate").Erase();
            BlockTableRecord live = Define(db, "GATE");
            Assert.Equal(live.ObjectId, BlockUtilities.GetNonErasedTableRecordId(db.BlockTableId, "Gate"));
            // A name with no record gives ObjectId.Null.
            Assert.True(BlockUtilities.GetNonErasedTableRecordId(db.BlockTableId, "Fence").IsNull);
        }

        [Fact]
        public void InsertBlock_PlacesAReferenceAndFillsItsAttributesByTag()
        {
            Database db = new Database(true, false);
            Define(db, "Label",
                new AttributeDefinition { Tag = "NO", TextString = "?", Position = new Point3d(1, 0, 0) },
                new AttributeDefinition { Tag = "NAME", TextString = "none" });
            // A row-major matrix whose only effect is a move of 5 along Z.
            Matrix3d lift = new Matrix3d(new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 5, 0, 0, 0, 1 });
            // Worked example: the attribute at (1,0,0) is scaled by 2 to (2,0,0), turned a quarter
            // turn to (0,2,0), moved by the insertion point to (10,2,0) and lifted to (10,2,5).
            ObjectId id = BlockUtilities.InsertBlock(db, "Label", new Point3d(10, 0, 0), Math.PI / 2, new Scale3d(2), lift,
                new List<string> { "NO" }, new List<string> { "7" });
            BlockReference reference = (BlockReference)DatabaseAccess.GetObject(id);
            Assert.Equal((10.0, 0.0, 5.0), (reference.Position.X, reference.Position.Y, reference.Position.Z));
            List<AttributeReference> attributes = new List<AttributeReference>();
            foreach (ObjectId attributeId in reference.AttributeCollection)
            {
                attributes.Add((AttributeReference)DatabaseAccess.GetObject(attributeId));
            }
            // Attributes are filled by tag: NO takes the given 7, while NAME is not listed and
            // keeps its default. The order follows the definitions.
            Assert.Equal(new[] { "NO=7", "NAME=none" }, attributes.Select(attribute => attribute.Tag + "=" + attribute.TextString));
            Point3d position = attributes[0].Position;
            // Rounding to nine places absorbs the floating-point remainder of the quarter turn.
            Assert.Equal((10.0, 2.0, 5.0), (Math.Round(position.X, 9), Math.Round(position.Y, 9), position.Z));
        }

        [Fact]
        public void InsertBlock_LoadsAMissingDefinitionFromItsDrawingBesideTheLibrary()
        {
            Database db = new Database(true, false);
            // The drawing is looked for beside the library's assembly under the block's name. The
            // file is left empty, and the test checks only that a definition named Bench exists
            // afterwards.
            string file = Path.Combine(Path.GetDirectoryName(typeof(BlockUtilities).Assembly.Location), "Bench.dwg");
            File.WriteAllText(file, "");
            try
            {
                ObjectId id = BlockUtilities.InsertBlock(db, "Bench", new Point3d(0, 0, 0), 0, new Scale3d(1), Matrix3d.Identity);
                ObjectId block = ((BlockReference)DatabaseAccess.GetObject(id)).BlockTableRecord;
                Assert.Equal("Bench", ((BlockTableRecord)DatabaseAccess.GetObject(block)).Name);
            }
            finally
            {
                // The file is deleted in finally so it does not remain beside the library after
                // the test.
                File.Delete(file);
            }
            // With neither a definition nor a file, the call throws the host's FileNotFound error.
            HostException missing = Assert.Throws<HostException>(() =>
                BlockUtilities.InsertBlock(db, "Missing", new Point3d(0, 0, 0), 0, new Scale3d(1), Matrix3d.Identity));
            Assert.Equal("eFileNotFound", missing.Message);
        }

        [Fact]
        public void GetObject_OpensErasedObjects_AndGivesNullForNone()
        {
            DBText text = new DBText();
            ObjectId id = Append(text);
            text.Erase();
            // An erased object still opens, and it is the same instance that was appended.
            Assert.Same(text, DatabaseAccess.GetObject(id));
            // ObjectId.Null gives null rather than an exception.
            Assert.Null(DatabaseAccess.GetObject(ObjectId.Null));
        }

        [Fact]
        public void XData_ValueReadsBackUnderTheApplicationName()
        {
            ObjectId id = Append(new Polyline());
            // The value is written under the current application name and read back from the
            // reopened object.
            XDataHelpers.SetValueOnObject(id, 3.5);
            Assert.Equal(3.5, XDataHelpers.GetValueForObject(DatabaseAccess.GetObject(id)));
        }

        [Fact]
        public void XData_RegistersItsName_StripLeavesOtherApplications_NameCanBeSwitched()
        {
            Database db = HostApplicationServices.WorkingDatabase;
            string name = XDataHelpers.regAppName;
            try
            {
                // regAppName is static, so it is switched here and restored in finally; other
                // tests keep the usual name.
                XDataHelpers.regAppName = "PL_SYMEZA_TEST";
                using (Transaction transaction = db.TransactionManager.StartTransaction())
                {
                    Polyline polyline = (Polyline)transaction.GetObject(Append(new Polyline()), OpenMode.ForWrite);
                    // An object with no data for the application reads as 0.0.
                    Assert.Equal(0.0, XDataHelpers.GetValueForObject(polyline));
                    XDataHelpers.SetValueOnObject(transaction, polyline, 2.25);
                    // Setting a value registers the application name in the drawing's RegApp
                    // table.
                    Assert.True(((RegAppTable)transaction.GetObject(db.RegAppTableId, OpenMode.ForRead)).Has("PL_SYMEZA_TEST"));
                    Assert.Equal(2.25, XDataHelpers.GetValueForObject(polyline));
                    // Data under ACAD is added so the test can show that stripping leaves other
                    // applications' entries alone.
                    polyline.XData = new ResultBuffer(new TypedValue(1001, "ACAD"), new TypedValue(1000, "kept"));
                    XDataHelpers.StripXData(transaction, polyline);
                    Assert.Equal(0.0, XDataHelpers.GetValueForObject(polyline));
                    // After stripping, no data remains under the test name, while ACAD's entry
                    // stays.
                    Assert.Null(polyline.GetXDataForApplication("PL_SYMEZA_TEST"));
                    Assert.NotNull(polyline.GetXDataForApplication("ACAD"));
                    transaction.Commit();
                }
            }
            finally
            {
                XDataHelpers.regAppName = name;
            }
        }
    }
}
