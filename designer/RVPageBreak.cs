using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Windows.Forms;
using SELTANIA.RReport;

namespace SELTANIA.RReportVB {
	/// <summary>
	/// Current object page break in the report
	/// </summary>

	public class RVPageBreak : RVObject {
		new private RPageBreak rObjectField;
		
		/// <summary>
		/// Shared by all page breaks and loaded on the first paint.
		/// </summary>
		static RImageFile im = new RImageFile("RVPageBreak.gif");

		public RVPageBreak() : base() 
		{
			rObjectField = new RPageBreak();
			// The name generated for the base object is copied before robject is replaced, so the
			// page break keeps it.
			rObjectField.name = robject.name;
			robject = rObjectField;
			// The icon is drawn at a fixed 20 by 20 pixels.
			wpixels = 20;
			hpixels = 20;
			this.drawBorder=false;
			this.drawName = false;
		}

	///********************** P A I N T C O M P O N E N T **********************************

///<summary>
///Background painting is skipped
///</summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}

///<summary>
///Paints the page break icon
///</summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(this.BackColor);
			
			if(im.getLoaded() == false) im.loadImage();
			Image _image = im.getImage();
		
			if(_image!=null)g.DrawImage(_image,0,0);
			base.OnPaint(e);
		}
	}
}
