using System.Reflection;
using Gssoft.Gscad.DatabaseServices;

namespace PL.Symeza
{
	/// <summary>
	/// helpers for some generic database actions.
	/// </summary>
	[Obfuscation(Feature = "renaming", ApplyToMembers = true)]
	public class DatabaseAccess
	{
        /// <summary>
        /// This opens the object by id through ObjectHelper.GetObjectSafe.
        /// </summary>
        public static DBObject GetObject(ObjectId ID)
		{
			return ObjectHelper.GetObjectSafe(ID);
		}
    }
}
