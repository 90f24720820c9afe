/*
 * Public entry points for storing one double per database object as extended data. Each forwards
 * to XDataHelper, either within a caller's transaction or by ObjectId alone. regAppName exposes
 * XDataHelper.XDataAppName, a static setting, so changing it affects every later read, write and
 * strip.
 */
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.Runtime;
using Gssoft.Gscad.Geometry;
using Gssoft.Gscad.Colors;
using System.Reflection;



/// <summary>
/// This namespace provides helper objects.
/// </summary>
namespace PL.Symeza
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class XDataHelpers
    {
        public static double GetValueForObject(DBObject obj)
        {
            return XDataHelper.GetXDataValue(obj);
        }

        /// <summary>
        /// This overload works inside the caller's transaction. The overload below takes only an
        /// ObjectId.
        /// </summary>
        public static void SetValueOnObject(Transaction tr, DBObject obj, double value)
        {
            XDataHelper.SetXDataValue(tr, obj, value);
        }

        public static void SetValueOnObject(ObjectId oid, double value)
        {
            XDataHelper.SetXDataValueById(oid, value);
        }

        public static void StripXData(Transaction tr, DBObject obj)
        {
            XDataHelper.RemoveXData(tr, obj);
        }

		public static string regAppName
		{
			get => XDataHelper.XDataAppName;
			set => XDataHelper.XDataAppName = value;
		}
    }
}
