// Stand-in for the CAD host's .NET API (Gssoft.Gscad.GraphicsInterface), written from the
// library's calls; a real plug-in build uses the host's own assemblies instead.
namespace Gssoft.Gscad.GraphicsInterface
{
    /// <summary>
    /// The base of everything the host can draw; DBObject derives from it.
    /// </summary>
    public abstract class Drawable
    {
    }
}
