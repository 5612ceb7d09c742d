/*
 * Designer control for a report line. It swaps the base robject for an RLine model and keeps the
 * name the base constructor gave it, so robject and rObjectField refer to the same object. It
 * exposes the line's colour, style, width and direction as getProp/setProp pairs, with list
 * methods naming the style and direction choices. Painting and export both call updateCM first.
 * Painting then converts the model to pixels at the report's resolution and lets RLine draw
 * itself.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using SELTANIA.RReport;

namespace SELTANIA.RReportVB {
	/// <summary>
	/// Current object line in the report
	/// </summary>

	public class RVLine : RVObject {
		/// <summary>
		/// Typed view of the same object later stored in robject, so line members are reachable
		/// without casts.
		/// </summary>
		new private RLine rObjectField;
		
		public RVLine() : base() 
		{
			rObjectField = new RLine();
            // Copied before the swap so the name set by the base constructor survives.
            rObjectField.name = robject.name;
			robject = rObjectField;
			this.drawBorder=false;
			this.drawName = false;
		}

		public override void export(StreamWriter o){
			base.export(o);
			// Exceptions are logged to the console and swallowed, so a failure here leaves the
			// line's keys partly written while the caller carries on.
			try {
				this.updateCM();
				o.WriteLine("COLOR   =" + RVObject.colorTostring(this.getPropColor()));
				// Writes the stored one-based type, not getPropStyle's index: DASHED (index 1) is
				// written as 2.
				o.WriteLine("STYLE   =" + rObjectField.Style.getType());
				o.WriteLine("SWIDTH  =" + Util.ToString(this.getPropLine_Width()));
				o.WriteLine("DIR     =" + this.getPropDirection());
			} catch (System.Exception e) {
				System.Console.WriteLine(e.Message);
			}
		}

		internal override void cloneFields(RVObject copy)
		{
			base.cloneFields(copy);
			// Throws InvalidCastException unless copy is an RVLine.
			RVLine c = (RVLine) copy;
			// A new RLineStyle is built so the copy and the source do not share one style object.
			c.rObjectField.Style = new RLineStyle(rObjectField.Style.getWidth(),rObjectField.Style.getColor(),rObjectField.Style.getType());
			c.rObjectField.color = this.rObjectField.color;
			c.rObjectField.lineDirection = this.rObjectField.lineDirection;
		}

	///********************** P A I N T C O M P O N E N T **********************

		///<summary>
		///Background painting is skipped
		///</summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}

		///<summary>
		///Paints the line
		///</summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			g.Clear(this.BackColor);
			updateCM();

			rObjectField.convertToPixels(this.area.report.getPropResolution());
			rObjectField.print(g,0, 0, null);

			base.OnPaint(e);
		}

		///********************** G E T  AND  S E T  P R O P **********************

		public Color getPropColor()    {
    		return rObjectField.Style.getColor();
  		}
		
  		public void setPropColor(Color c){
			rObjectField.Style.setColor(c);
			// Colour is kept both in the style and in RLine.color; cloneFields copies both.
			this.rObjectField.color = c;
  		}
		public int getPropStyle()
		{
			// Converts the one-based stored type to a zero-based index into getListStyle: stored 1
			// gives 0 (NORMAL), stored 3 gives 2 (DOTS).
			return rObjectField.Style.getType() - 1;
		}

		public void setPropStyle(int c)
		{
			// The inverse of getPropStyle: index 0 is stored as type 1.
			rObjectField.Style.setType(c + 1);
		}

		public string[] getListStyle(){
			string[] c = {"NORMAL", "DASHED", "DOTS"};
			return(c);
		}

  		public int getPropLine_Width(){
    		return rObjectField.Style.getWidth();
  		}
  		public void setPropLine_Width(int d){
			rObjectField.Style.setWidth(d);
  		}
 
  		public int getPropDirection(){
			// Unlike style, direction is stored and exported with no offset.
			return rObjectField.lineDirection;
  		}
  		public void setPropDirection(int c){
    		rObjectField.lineDirection = c;
  		}
		
		public string[] getListDirection(){
			string[] c = {"USER_DEFINED", "HORIZONTAL", "VERTICAL", "USER_DEFINED2"};
			return(c);
		}
		}
}
