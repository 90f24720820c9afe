// Stand-in for the CAD host's .NET API (Gssoft.Gscad.ApplicationServices and its Core), written
// from the library's calls; a real plug-in build uses the host's own assemblies instead.
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.EditorInput;

namespace Gssoft.Gscad.ApplicationServices
{
    public class Document
    {
        internal Document(Database database)
        {
            Database = database;
            Editor = new Editor(database);
        }

        public Database Database { get; }
        public Editor Editor { get; }
    }

    public class DocumentCollection
    {
        private Document activeDocument;

        /// <summary>
        /// The one document here, opened on first use over a blank drawing.
        /// </summary>
        public Document MdiActiveDocument => activeDocument ?? (activeDocument = new Document(new Database(true, false)));
    }
}

namespace Gssoft.Gscad.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
    }
}
