/*
 * Declares an empty Panel subclass that adds nothing to the base Panel.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using SELTANIA.RReport;

namespace SELTANIA.RReportVB
{
	public class RVPositionPanel: Panel
	{
		public RVPositionPanel():base()
		{
			
		}
	}
}
