// Stand-in for the CAD host's .NET API (Gssoft.Gscad.Windows), written from the library's calls;
// a real plug-in build uses the host's own assemblies instead.
using System.Windows.Forms;

namespace Gssoft.Gscad.Windows
{
    /// <summary>
    /// The host's colour dialog, handed on to Windows Forms' ColorDialog.
    /// </summary>
    public class ColorDialog
    {
        public Colors.Color Color { get; set; }

        public DialogResult ShowDialog()
        {
            using (System.Windows.Forms.ColorDialog dialog = new System.Windows.Forms.ColorDialog())
            {
                dialog.Color = Color.ColorValue;
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    Color = Colors.Color.FromColor(dialog.Color);
                }
                return result;
            }
        }
    }
}
