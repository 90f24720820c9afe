using Gssoft.Gscad.DatabaseServices;
using System.Reflection;

namespace PL.Symeza
{
    /// <summary>
    /// This class provides layer helpers.
    /// </summary>
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class LayersHelper
    {
        /// <summary>
		/// Create layer and return ObjectID if not exist already, or if problem happends return ObjectId.Null
		/// </summary>
        /// <param name="layerName"></param>
		public static ObjectId createLayer(string layerName)
        {
            return LayerHelpers.CreateLayer(layerName);
        }
       
        /// <summary>
        /// dbobjectType is a DXF start name such as "LINE". Both it and layerName are matched
        /// through a selection filter.
        /// </summary>
        public static ObjectIdCollection getEntitiesOnLayer(string layerName, string dbobjectType)
        {
            return LayerHelpers.GetEntityIdsOnLayer(layerName,dbobjectType);
        }
        public static ObjectId getLayerIDbyName(string layerName)
        {
            return LayerHelpers.FindLayerId(layerName);
        }
    }
}
