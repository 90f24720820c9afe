using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.EditorInput;
using Gssoft.Gscad.Geometry;
using Gssoft.Gscad.Runtime;
using System;
using System.Reflection;

namespace PL.Symeza
{
	/// <summary>
	/// This class contains helper methods to request integers, double precision floting
	/// point input and polyline selections using the AutoCAD <see cref="Gssoft.Gscad.EditorInput.Editor"/>.
	/// </summary>
	[Obfuscation(Feature = "renaming", ApplyToMembers = true)]
	public class AcadPrompts
	{
        /// <summary>
        /// Prompts the user for a <see cref="System.Double"/> value.
        /// </summary>
        /// <param name="prompt">A <see cref="System.String"/> object for the prompt. Example: "Enter a slope: "</param>
        /// <param name="defValue">A <see cref="System.Double"/> object for the default value.</param>
        /// <returns>A <see cref="System.Double"/> object from the user.</returns>
        public static double GetDoubleValue(string prompt, double defValue)
		{
			// The value returned is whatever PromptDouble yields, including its handling of a
			// cancelled prompt.
			return PromptHelper.PromptDouble(prompt, defValue);
		}
        /// <summary>
        /// Prompts the user for a <see cref="System.Int32"/> value.
        /// </summary>
        /// <param name="prompt">A <see cref="System.String"/> object for the prompt. Example: "Enter a slope: "</param>
        /// <param name="defValue">A <see cref="System.Int32"/> object for the default value.</param>
        /// <returns>A <see cref="System.Int32"/> object from the user.</returns>
        public static int GetIntegerValue(string prompt, int defValue)
		{
			// The value returned is whatever PromptInt yields. defValue is passed through
			// unchanged.
			return PromptHelper.PromptInt(prompt, defValue);

		}
        /// <summary>
        /// Zaznacz polilinie
        /// </summary>
        public static ObjectId[] SelectPolylines(string prompt)
        {
            // This selects lightweight polylines only.
            return PromptHelper.SelectLwPolylines(prompt);
        }

    }
}
