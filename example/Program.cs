/*
 * Drives the library's helpers against the in-memory host drawing and prints what each call gave.
 * It asks for a count, creates a layer, and defines a MARKER block with two attribute definitions.
 * It then inserts that many references with NUMBER set, reads their attributes back and stores a
 * real value as extended data on the first reference. Finally it ticks a long-operation manager
 * once per reference and converts one colour to HSL and to a hex string.
 */
using System;
using System.Collections.Generic;
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.Geometry;
using PL.Symeza;

/// <summary>
/// The library's example: what a plug-in's command would do with it in the CAD host (here the
/// stand-in of stubs/Gssoft.Gscad), printing what each call gave.
/// </summary>
internal static class Program
{
    private static void Main()
    {
        int count = AcadPrompts.GetIntegerValue("How many blocks to insert?", 3);
        Console.WriteLine($"\nGetIntegerValue: {count}");

        ObjectId layerId = LayersHelper.createLayer("EXAMPLE");
        Console.WriteLine($"createLayer(\"EXAMPLE\"): found again by name: {LayersHelper.getLayerIDbyName("EXAMPLE") == layerId}");

        Database db = HostApplicationServices.WorkingDatabase;
        using (Transaction transaction = db.TransactionManager.StartTransaction())
        {
            BlockTableRecord marker = new BlockTableRecord { Name = "MARKER" };
            ((BlockTable)transaction.GetObject(db.BlockTableId, OpenMode.ForWrite)).Add(marker);
            // The record must already be in the block table here, because AppendEntity reaches the
            // drawing through the record's Database, which Add sets.
            marker.AppendEntity(new AttributeDefinition { Tag = "NUMBER", TextString = "0", Position = new Point3d(0, 1, 0) });
            marker.AppendEntity(new AttributeDefinition { Tag = "NOTE", TextString = "none" });
            transaction.Commit();
        }
        List<ObjectId> references = new List<ObjectId>();
        // A count of zero or less inserts nothing, which is why later steps guard against an empty
        // list.
        for (int i = 1; i <= count; i++)
        {
            // References sit 10 units apart along X, so i = 3 gives (30, 0, 0); only NUMBER is
            // given a value, set to i.
            references.Add(BlockUtilities.InsertBlock(db, "MARKER", new Point3d(10 * i, 0, 0), 0.0, new Scale3d(1.0), Matrix3d.Identity,
                new List<string> { "NUMBER" }, new List<string> { i.ToString() }));
        }
        foreach (ObjectId id in references)
        {
            BlockReference reference = (BlockReference)DatabaseAccess.GetObject(id);
            List<string> attributes = new List<string>();
            foreach (ObjectId attributeId in reference.AttributeCollection)
            {
                AttributeReference attribute = (AttributeReference)DatabaseAccess.GetObject(attributeId);
                attributes.Add($"{attribute.Tag}={attribute.TextString}");
            }
            Console.WriteLine($"InsertBlock: MARKER at ({reference.Position.X}, {reference.Position.Y}), {string.Join(", ", attributes)}");
        }

        // references[0] would throw on an empty list.
        if (references.Count > 0)
        {
            XDataHelpers.SetValueOnObject(references[0], 42.5);
            Console.WriteLine($"SetValueOnObject 42.5, GetValueForObject: {XDataHelpers.GetValueForObject(DatabaseAccess.GetObject(references[0]))}");
        }

        using (LongOperationManager manager = new LongOperationManager("Visiting the references"))
        {
            // Math.Max keeps the total at least 1, so a count of 0 still gives a total of 1.
            manager.SetTotalOperations(Math.Max(references.Count, 1));
            int done = 0;
            foreach (ObjectId id in references)
            {
                // A false Tick ends the loop, so done counts only the ticks made before
                // cancelling.
                if (!manager.Tick())
                {
                    break;
                }
                done++;
            }
            Console.WriteLine($"LongOperationManager: {done} of {references.Count} ticks, cancelled: {manager.cancelled}");
        }

        System.Drawing.Color orange = System.Drawing.Color.FromArgb(255, 128, 0);
        ColorHelpers.ColortoHSL(orange, out double hue, out double saturation, out double luminance);
        Console.WriteLine($"ColortoHSL(255, 128, 0): hue {hue}, saturation {saturation}, luminance {luminance}");
        Console.WriteLine($"ColorToRGBHexString(255, 128, 0): {ColorHelpers.ColorToRGBHexString(orange)}");
    }
}
