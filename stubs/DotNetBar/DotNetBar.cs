// Stand-in for the toolbar library (namespace DevComponents.DotNetBar), which no registry serves
// here: only the members this project calls, on Windows Forms' own tool strip.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class Bar : ToolStrip
    {
        public void RecalcLayout()
        {
            PerformLayout();
        }
    }

    public class ButtonItem : ToolStripButton
    {
    }
}
