/*
 * Public color-picking and color-conversion entry points, each forwarding its arguments unchanged
 * to ColorMath. No method here adds checks or state.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Gssoft.Gscad.Colors;
using Gssoft.Gscad.EditorInput;

namespace PL.Symeza
{
	[Obfuscation(Feature = "renaming", ApplyToMembers = true)]
	public class ColorHelpers
	{
        /// <summary>
        /// Unqualified Color resolves to Gssoft.Gscad.Colors.Color through the using directives, so
        /// this picker works with CAD colors. The methods below use System.Drawing.Color.
        /// </summary>
        public static Color AskForAcadColor(Color defValue)
		{
			return ColorMath.PickAcadColor(defValue);
		}
        public static System.Drawing.Color AskForColor(System.Drawing.Color defValue)
        {
            return ColorMath.PickColor(defValue);
        }

        public static System.Drawing.Color ColorFromHSL(double Hue, double Saturation, double Luminance)
        {
            return ColorMath.ColorFromHsl(Hue, Saturation, Luminance);
        }

        public static System.Drawing.Color ColorFromRGBHexString(string hexColor)
        {
            return ColorMath.FromRgbHexString(hexColor);
        }

        /// <summary>
        /// The three components come back through out parameters rather than a return value.
        /// </summary>
        public static void ColortoHSL(System.Drawing.Color color, out double Hue, out double Saturation, out double Luminance)
        {
            ColorMath.ColorToHsl(color, out Hue, out Saturation, out Luminance);
        }

        public static string ColorToRGBHexString(System.Drawing.Color color)
        {
            return ColorMath.ToRgbHexString(color);
        }
        /// <summary>
        /// A call of the form (Color, Color, int) binds to this overload.
        /// </summary>
        public static IEnumerable<System.Drawing.Color> CreateRGBGradient(System.Drawing.Color start, System.Drawing.Color end, int steps)
        {
            return ColorMath.InterpolateRgb(start, end, steps);
        }

        /// <summary>
        /// A call that starts with an int binds here instead. The params array accepts any number
        /// of stop colors.
        /// </summary>
        public static System.Drawing.Color[] CreateRGBGradient(int size, params System.Drawing.Color[] colors)
        {
            return ColorMath.CreateRgbGradient(size, colors);
        }

        public static System.Drawing.Color[] CreateSaturatedGradientHSL(int size, System.Drawing.Color color, double start)
        {
            return ColorMath.CreateHslGradient(size, color, start);
        }
    }
}
