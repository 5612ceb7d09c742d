using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using SELTANIA.RReport;

namespace SELTANIA.RReportVB
{
	/// <summary>
	/// Control de Visualización 
	/// </summary>
    [Description("RReport CheckBox Component"), ToolboxBitmap(typeof(RVReport), "SELTANIA.RReport.Designer.Check.bmp")]
    public class RVCheck : RVObject
    {
        /// <summary>
        /// Checkbox control. Its checked state is the object's default value.
        /// </summary>
        private RCheck rObjectField;

        // Constructor 
        public RVCheck()
        {
            rObjectField = new RCheck();
            rObjectField.name = robject.name;
            robject = rObjectField;
            // New checkboxes start checked.
            robject.setdefaultValue(true);
            // Fixed 20x20-pixel initial size.
            wpixels = 20;
            hpixels = 20;			
            drawBorder = true;
            drawName = false;
            DBAware = true;
        }
		/// <summary>
		/// Genera la información necesaria para poder ser recreado el objeto
		/// </summary>
		/// <param name="o">Stream de exportación</param>
		override public void export(StreamWriter o)
		{
			base.export(o);

			try
			{
   			 updateCM();
			 string v="";
			 // Written as "1" or "0".
			 if (getPropValue()==true)
				v="1";
			 else
				v="0";
			 o.WriteLine("VALUE   ="+v);
			 o.WriteLine("HTMLTRUE="+rObjectField.imageHTMLTrue);
			 o.WriteLine("HTMLFALS="+rObjectField.imageHTMLFalse);
			 // Image paths are written only for images that are set.
			 if (rObjectField.getTrueImage()!=null)
				o.WriteLine("IMAGTRUE="+rObjectField.getTrueImage().getUrlLocation());
			 if(rObjectField.getFalseImage()!=null)
				o.WriteLine("IMAGFALS="+rObjectField.getFalseImage().getUrlLocation());			
			}
			catch (Exception e)
			{
				Console.WriteLine("Error exporting RVCheck "+robject.name+" "+e.Message);
				throw;
			}					
		}
		internal override void cloneFields(RVObject copy)
		{
			base.cloneFields (copy);
			RVCheck c=(RVCheck)copy;			
			// Copies the value, the HTML image names and the image objects to the copy.
			c.rObjectField.setdefaultValue(rObjectField.getdefaultValue());
			c.rObjectField.imageHTMLTrue=rObjectField.imageHTMLTrue;
			c.rObjectField.imageHTMLFalse=rObjectField.imageHTMLFalse;			
			c.rObjectField.setFalseImage(rObjectField.getFalseImage());
			c.rObjectField.setTrueImage(rObjectField.getTrueImage());
		}
		/// <summary>
		/// Redefino evento OnPaintBackground
		/// </summary>
		/// <param name="pevent"></param>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}
		/// <summary>
		/// Redefino evento OnPaint
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{	
			   Graphics g=e.Graphics;
			   g.Clear(this.BackColor);
			   updateCM();
 			   rObjectField.convertToPixels(area.report.getPropResolution());
			   // Previews using the current default value as the checked state.
			   rObjectField.print(g,0,0,robject.getdefaultValue());			  
               base.OnPaint(e);
		}
		/// <summary>
		/// Obtiene la propiedad Value
		/// </summary>
	    public bool getPropValue()
		{
		   object o=robject.getdefaultValue();
		   // A missing or non-bool value reads as unchecked.
		   if (o is bool)
			  return (bool)o;
		   return false;
		}
		/// <summary>
		/// Fija la propiedad Value
		/// </summary>
	    public void setPropValue(bool b)
		{
			robject.setdefaultValue(b);
		}
		/// <summary>
		/// Obtiene la propiedad HTML_Image_True
		/// </summary>
		public string getPropHTML_Image_True()
		{
			return rObjectField.imageHTMLTrue;
		}
		/// <summary>
		/// Fija la propiedad HTML_Image_True
		/// </summary>
		public void setPropHTML_Image_True(string t)
		{
		   rObjectField.imageHTMLTrue=t;
		}
		/// <summary>
		/// Obtiene la propiedad HTML_Image_False
		/// </summary>
		public string getPropHTML_Image_False()
		{
		   return rObjectField.imageHTMLFalse;
		}
		/// <summary>
		/// Fija la propiedad HTML_Image_False
		/// </summary>
		public void setPropHTML_Image_False(string t)
		{
		   rObjectField.imageHTMLFalse=t;
		}
		/// <summary>
		/// Obtiene la propiedad Image_False
		/// </summary>
		public RImageFile getPropImage_False()
		{
			return rObjectField.getFalseImage();
		}
		/// <summary>
		/// Obtiene la propiedad Image_True
		/// </summary>
		public RImageFile getPropImage_True()
		{
			return rObjectField.getTrueImage();
		}
		/// <summary>
		/// Fija la propiedad Image_False
		/// </summary>
		public void setPropImage_False(RImageFile i)
		{
			if (i==null)
			   rObjectField.setFalseImage(null);
		    else
			{
			 // The image is loaded before it is assigned, so painting can use it.
			 if(!i.getLoaded()) i.loadImage();
			 rObjectField.setFalseImage(i);
			}
		}
		/// <summary>
		/// Fija la propiedad Image_True
		/// </summary>
		public void setPropImage_True(RImageFile i)
		{
		   if (i==null)
			   rObjectField.setTrueImage(null);
			else
			{
              if(!i.getLoaded()) i.loadImage();
			  rObjectField.setTrueImage(i);
			}
		}
	}
}
