/*
 * Marks a page break and draws nothing; the page treats one as the end of the page.
 */
using System.Drawing;

namespace SELTANIA.RReport {
 public class RPageBreak: RObject {
	 public RPageBreak() {
     constant = true;
    }

    override public void print(Graphics g,double px,double py,object Value) {
    }
 }
}
