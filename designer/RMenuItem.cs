using System.Windows.Forms;

namespace SELTANIA.RReportVB
{
    /// <summary>
    /// Menu item that carries a value, such as the file of a recent report
    /// </summary>
    public class RMenuItem : MenuItem
    {
        /// <summary>
        /// Empty by default, so readers never see null unless it is set so.
        /// </summary>
        public string UserData = "";
    }
}
