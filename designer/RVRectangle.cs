/*
 * Designer control for a report rectangle. It swaps the base robject for an RRectangle model and
 * keeps the base-generated name. It exposes the fill flag, fill colour, border colour, line style
 * and width as getProp/setProp pairs. The style property is a zero-based index into getListStyle,
 * while the stored type is one-based. Painting runs updateCM, converts to pixels at the report's
 * resolution and has RRectangle draw itself at the origin. Export appends the fill and border keys
 * after the base output and swallows exceptions.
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
	/// Current object rectangle in the report
	/// </summary>

	public class RVRectangle : RVObject {
		/// <summary>
		/// Typed view of the object also held in robject after construction.
		/// </summary>
		new private RRectangle rObjectField;
		
		public RVRectangle() : base() 
		{
			rObjectField = new RRectangle();
         	// Copied before the swap so the base constructor's name is kept.
         	rObjectField.name = robject.name;
			robject = rObjectField;
			this.drawBorder=false;
			this.drawName = false;
		}

		public override void export(StreamWriter o){
			base.export(o);
			try {
				this.updateCM();
				// FCOLOR comes from fillColor, while COLOR comes from the line style's colour; the
				// two are set independently.
				o.WriteLine("FCOLOR  =" + RVObject.colorTostring(this.getPropFill_Color()));
				o.WriteLine("COLOR   =" + RVObject.colorTostring(this.getPropColor()));
				// Writes the stored one-based type, so NORMAL is written as 1.
				o.WriteLine("STYLE   =" + rObjectField.Style.getType());
				o.WriteLine("SWIDTH  =" + Util.ToString(this.getPropLine_Width()));
				String b = "";
				// The fill flag is exported as 1 or 0.
				if(this.getPropFill()) b = "1"; else b = "0";
				o.WriteLine("FILL    =" + b);
			} catch (System.Exception e) {
				// Errors are only logged, so output may stop partway through these keys.
				System.Console.WriteLine(e.Message);
			}
		}

		internal override void cloneFields(RVObject copy)
		{
			base.cloneFields(copy);
			// Throws InvalidCastException unless copy is an RVRectangle.
			RVRectangle c = (RVRectangle) copy;
			c.rObjectField.fill = this.rObjectField.fill;
			c.rObjectField.fillColor = this.rObjectField.fillColor;
			c.rObjectField.color = this.rObjectField.color;
			// A fresh RLineStyle keeps the copy's border style separate from the source's.
			c.rObjectField.Style = new RLineStyle(rObjectField.Style.getWidth(),rObjectField.Style.getColor(),rObjectField.Style.getType());
		}
	///********************** P A I N T C O M P O N E N T **********************************

		///<summary>
		///Background painting is skipped
		///</summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}

		///<summary>
		///Paints the rectangle
		///</summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			g.Clear(this.BackColor);
			updateCM();

			// Needs the control to belong to an area of a report when painted, since the
			// resolution is read through area.report.
			rObjectField.convertToPixels(this.area.report.getPropResolution());
			rObjectField.print( g,0, 0, null);

			base.OnPaint(e);
		}

		///********************** G E T  AND  S E T  P R O P **********************

		public Color getPropFill_Color()    {
    		return rObjectField.fillColor;
  		}
		
  		public void setPropFill_Color(Color c){
			// Changes only the fill colour; the border colour in the style is untouched.
			rObjectField.fillColor = c;
  		}
		
		public Color getPropColor()    {
    		return rObjectField.Style.getColor();
  		}
		
  		public void setPropColor(Color c){
			rObjectField.Style.setColor(c);
			// Keeps RRectangle.color in step with the style colour; both are copied in
			// cloneFields.
			this.rObjectField.color = c;
  		}
		public int getPropStyle()
		{
			// Example: stored type 2 (DASHED) gives index 1.
			return rObjectField.Style.getType() - 1;
		}

		public void setPropStyle(int c)
		{
			// Index 0 (NORMAL) is stored as type 1.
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
 
  		public bool getPropFill(){
    		return rObjectField.fill;
  		}
  		public void setPropFill(bool b){
    		rObjectField.fill = b;
  		}
	}
}
