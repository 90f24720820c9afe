// Stand-in for the CAD host's .NET API (Gssoft.Gscad.Colors), written from the library's calls;
// a real plug-in build uses the host's own assemblies instead.
namespace Gssoft.Gscad.Colors
{
    public sealed class Color
    {
        private System.Drawing.Color colorValue;

        public System.Drawing.Color ColorValue => colorValue;

        public static Color FromColor(System.Drawing.Color color)
        {
            return new Color { colorValue = color };
        }
    }
}
