/*
 * Designer control for a report picture. It swaps the base robject for an RPicture model and
 * exposes the image, the HTML address and the scale-to-fit flag as properties. setPropImage loads
 * the image if needed and stores it as the model's default value. It also fills an empty HTML
 * address from the image's URL location. Painting shows the name overlay only while no default
 * value is set. Export writes VALUE only for a loaded image, and on failure it logs and rethrows.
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
	/// Current object Picture in the report
	/// </summary>

	public class RVPicture : RVObject {
		new private RPicture rObjectField;
		public RVPicture() : base() 
		{
			rObjectField = new RPicture();
			rObjectField.name = robject.name;
			robject = rObjectField;
			this.drawBorder=true;
			this.drawName = false;
		}

		public override void export(StreamWriter o){
			base.export(o);
			try {
				this.updateCM();
				// An unloaded image writes no VALUE key, but HTMLI and SCALE are still written.
				if(rObjectField.currentImage.getLoaded())
					o.WriteLine("VALUE   =" + rObjectField.currentImage.getUrlLocation());
				o.WriteLine("HTMLI   =" + rObjectField.ImageHTMLAddress);
				// The scale flag is written as 1 or 0.
				if(rObjectField.scale) o.WriteLine("SCALE   =1");
				else o.WriteLine("SCALE   =0");
			} catch (System.Exception e) {
				System.Console.WriteLine("Error exporting RVPicture " + robject.name + " " + e.Message);
				// Rethrows after logging so the caller sees the failure, unlike the line and
				// rectangle exports.
				throw;
			}
		}

		internal override void cloneFields(RVObject copy)
		{
			base.cloneFields(copy);
			RVPicture c = (RVPicture) copy;
			c.rObjectField.setdefaultValue(this.rObjectField.getdefaultValue());
			// The copy gets its own RImageFile object, given the source's name and image through
			// setImage.
			c.rObjectField.currentImage = new RImageFile("");
			c.rObjectField.currentImage.setImage(this.rObjectField.currentImage.getName(), this.rObjectField.currentImage.getImage());
			c.rObjectField.ImageHTMLAddress = this.rObjectField.ImageHTMLAddress;
			c.rObjectField.scale = this.rObjectField.scale;
		}

///********************** P A I N T C O M P O N E N T **********************************

		///<summary>
		///Background painting is skipped
		///</summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}

		///<summary>
		///Paints the picture
		///</summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			g.Clear(this.BackColor);
			
			// Reset on every paint. The name appears only while the model has no default value,
			// such as before setPropImage has stored a loaded image.
			drawName=false;
			if(rObjectField.getdefaultValue() == null) drawName = true;//for edition
			updateCM();

		
			rObjectField.convertToPixels(this.area.report.getPropResolution());
			rObjectField.print( g, 0, 0, null);
			base.OnPaint(e);
		}

		///********************** G E T  AND  S E T  P R O P **********************
	
		public RImageFile getPropImage(){
			return rObjectField.currentImage;
		}

		public void setPropImage(RImageFile i){
			// Loading is tried only once here. If the image is still unloaded, it is stored but
			// the default value and HTML address stay unchanged.
			if(i.getLoaded() == false) i.loadImage();
			rObjectField.currentImage = i;
			if(rObjectField.currentImage.getLoaded())		
	    	{
	      		// robject is the same object as rObjectField, so this sets the picture's default
	      		// value.
	      		robject.setdefaultValue((Image)rObjectField.currentImage.getImage());
				// Fills the HTML address only when it is empty, so an address already entered is
				// kept.
				if(getPropHTML_image().Length == 0) setPropHTML_image(i.getUrlLocation());
			}
		}
  
		public String getPropHTML_image(){
	    	return rObjectField.ImageHTMLAddress;
		}
  		public void setPropHTML_image(String s){
	    	rObjectField.ImageHTMLAddress = s;
		}
 
	
		public bool getPropScale_to_fit(){
			return rObjectField.scale;
		}
		public void setPropScale_to_fit(bool s){
	    	rObjectField.scale = s;
		}
	}
}
