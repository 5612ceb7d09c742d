using System.Windows.Forms;

namespace SELTANIA.RReportVB
{
    /// <summary>
    /// Toolbar button that carries the name of its tool and shows whether it is selected
    /// </summary>
    public class RToolBarButton : ToolBarButton
    {
        /// <summary>
        /// Class name, without namespace, of the RVObject this tool creates (see RVArea.mouseDown).
        /// </summary>
        public string UserData = "";

        /// <summary>
        /// Selection is the toolbar's Pushed state, with no separate flag.
        /// </summary>
        public void SetSelected(bool b)
        {
            Pushed = b;
        }

        public bool GetSelected()
        {
            return Pushed;
        }
    }
}
