/*
 * Wraps a one-dimensional barcode generator as a report element. The constructor gives the
 * generator starting settings, importLine copies keyed settings onto it, setruntimeValue gives it
 * the code for the current record, and print renders it. Rendering goes through a cached bitmap
 * the size of the element's frame. The paint flag marks when that bitmap must be redrawn, which
 * happens when a new bitmap is made or the code changes. Each print call then copies the cached
 * bitmap onto the page.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

using SELTANIA.RBarcode;

namespace SELTANIA.RReport
{
	public class RBarcoding:RObject
	{
		/// <summary>
		/// Generator that holds the barcode settings and draws the bars; imported keys are written
		/// straight into it.
		/// </summary>
		public Rbarcode1D barcode;
		// Fields
		
		private System.Drawing.Image barcodeImage = null;
		
		/// <summary>
		/// Set when the cached bitmap must be redrawn before its next copy to the page; cleared
		/// once painting finishes.
		/// </summary>
		private bool paint = false;
		
		
		public RBarcoding():base()
		{
			// These settings apply until importLine overrides them; the code 123 prints if no
			// runtime value or BARCODE key is ever given.
			barcode = new Rbarcode1D();
			barcode.Xsize = 1;
			barcode.Nsize = 2;
			barcode.BartopMargin = 20;
			barcode.BarleftMargin = 20;
			barcode.BarCheckCharacter = true;
			barcode.Code = "123";
		}
		
		internal override System.Drawing.Image getImage()
		{
			return barcodeImage;
		}

        
        public override void print(System.Drawing.Graphics g, double px, double py, System.Object Value)
        {
            
            // A cached bitmap whose size no longer matches widthpixel by heightpixel is released,
            // so the next step builds one of the current frame size.
            if (barcodeImage != null)
                if (barcodeImage.Width != widthpixel || barcodeImage.Height != heightpixel)
                {
                    barcodeImage.Dispose();
                    barcodeImage = null;
                }
            
            if (barcodeImage == null)
            {
                barcodeImage = new System.Drawing.Bitmap(widthpixel, heightpixel);
                paint = true;
            }
            
            if (paint)
            {
                // The generator is given the bitmap size before drawing, and the whole bitmap is
                // first filled with the barcode background colour so no earlier image shows
                // through.
                barcode.setSize(widthpixel, heightpixel);
                
                System.Drawing.Graphics barcodeGraph = Graphics.FromImage(barcodeImage);
                
                using (System.Drawing.SolidBrush back = new System.Drawing.SolidBrush(barcode.BarBackColor))
                    barcodeGraph.FillRectangle(back, 0, 0, widthpixel, heightpixel);
                
                barcode.paintBarcode(barcodeGraph);
                barcodeGraph.Dispose();
                paint = false;
            }
            
            // The position is truncated to whole pixels, and the bitmap is drawn at its own size
            // with no scaling.
            g.DrawImage(barcodeImage, (int) px, (int) py);  
        }
        
        
        public override void  setruntimeValue(System.Object Value)
        {
            this.runtimeValue = Value;
            // Strings are used as they are, Int32 and Double go through ToString, and any other
            // non-null type through its own ToString; null leaves the code empty.
            System.String newcode = "";
            
            if (Value is System.String)
                newcode = (System.String) Value;
            if (Value is System.Int32)
                newcode = ""+((System.Int32) Value).ToString();
            if (Value is System.Double)
                newcode = "" + ((System.Double)Value).ToString();
            if (newcode.Length == 0 && Value != null)
                newcode = Value.ToString();
            
            // Only a different code marks the bitmap for redrawing, so records with the same code
            // reuse the cached image.
            if (barcode.Code.CompareTo(newcode) != 0)
                paint = true;
            
            barcode.Code = newcode;
        }
		
		public override void  importLine(System.String key, System.String val)
		{
			try
			{
				// The base class handles its keys first; each key is then compared as a whole
				// string with the barcode keys below, and one that matches none is ignored.
				base.importLine(key, val);
				
				System.String command, parameter;
				
				command = key;
				parameter = val;
				
				//Barcode code
				
				if (command.CompareTo("CODETYPE") == 0)
					barcode.BarType = (Rbarcode1D.tbarType) System.Convert.ToInt32(parameter);
				
				if (command.CompareTo("NSIZE") == 0)
					barcode.Nsize = System.Convert.ToInt32(parameter);
				
				//Supplementary data
				
				if (command.CompareTo("SUP_CODE") == 0)
					barcode.BarSupplement = parameter;
				
				if (command.CompareTo("SUP_SEPA") == 0)
					barcode.BarSupSeparation = System.Convert.ToInt32(parameter);
				
				if (command.CompareTo("SUP_HEIG") == 0)
					barcode.BarSupHeight = System.Convert.ToInt32(parameter);
				
				// Copies the supplement text already set, so SUP_CODE must be imported before
				// SUPPLEME; parameters other than 2 or 5 change nothing.
				if (command.CompareTo("SUPPLEME") == 0)
				{
					if (parameter.CompareTo("2") == 0)
						barcode.BarUPCEANSupplement2 = barcode.BarSupplement;
					if (parameter.CompareTo("5") == 0)
						barcode.BarUPCEANSupplement5 = barcode.BarSupplement;
				}
				
				//Postnett
				
				if (command.CompareTo("POSTNETT") == 0)
					barcode.BarPostnetHeightTallBar = System.Convert.ToInt32(parameter);
				
				if (command.CompareTo("POSTNETS") == 0)
					barcode.BarPostnetHeightShortBar = System.Convert.ToInt32(parameter);
				
				//UPC-E
				
				if (command.CompareTo("UPCES") == 0)
				{
					if (parameter.CompareTo("0") == 0)
						barcode.BarUPCESytem = Rbarcode1D.tUPCESystem.Normal;
					if (parameter.CompareTo("1") == 0)
						barcode.BarUPCESytem = Rbarcode1D.tUPCESystem.Reduced;
				}
				
				//Bar size
				
				if (command.CompareTo("XSIZE") == 0)
					barcode.Xsize = System.Convert.ToInt32(parameter);
				
				if (command.CompareTo("ISIZE") == 0)
					barcode.Isize = System.Convert.ToInt32(parameter);
				
				//Bar height

				if (command.CompareTo("BARHEIGH") == 0)
					barcode.BarHeight = System.Convert.ToInt32(parameter);

				//Margins
				
				if (command.CompareTo("LEFTMARG") == 0)
					barcode.BarleftMargin = System.Convert.ToInt32(parameter);
				
				if (command.CompareTo("TOPMARGI") == 0)
					barcode.BartopMargin = System.Convert.ToInt32(parameter);
				

				//Colors
				
				if (command.CompareTo("BARCOLOR") == 0)
					barcode.BarForeColor = convertColor(parameter);
				if (command.CompareTo("FONTC") == 0)
					barcode.BarFontColor = convertColor(parameter);
				if (command.CompareTo("BACKC") == 0)
					barcode.BarBackColor = convertColor(parameter);
				
				//Text position
				
				if (command.CompareTo("TEXTTOP") == 0)
					barcode.BarTextOnTop = (parameter.CompareTo("Y") == 0);
				
				// Yes/no keys are true only for the exact parameter Y; any other text, lower-case
				// y included, gives false.
				if (command.CompareTo("GUARDBAR") == 0)
					barcode.BarguardBars = (parameter.CompareTo("Y") == 0);
				
				//CODABAR stop start
				if (command.CompareTo("CODABARS") == 0 && parameter.Length > 0)
					barcode.BarCODABARStartChar = parameter.Substring(0, 1);
				
				// As with CODABARS, only the first character is kept and an empty parameter is
				// skipped.
				if (command.CompareTo("CODABARP") == 0 && parameter.Length > 0)
					barcode.BarCODABARStopChar = parameter.Substring(0, 1);
				
				//Font
				
				if (command.CompareTo("TEXTFONT") == 0)
					barcode.BarFont = RObject.convertFont(parameter);
				
				//Other Options
				
				if (command.CompareTo("HSIZE") == 0)
					barcode.Hsize = (System.Int32) System.Convert.ToInt32(parameter);
				
				if (command.CompareTo("BARCODE") == 0)
					barcode.Code = parameter;
				
				if (command.CompareTo("CHECKC") == 0)
					barcode.BarCheckCharacter = (parameter.CompareTo("Y") == 0);
				
				
				if (command.CompareTo("CODE128S") == 0)
				{
					if (parameter.Equals("A"))
						barcode.BarCode128Set = Rbarcode1D.tCode128Type.A;
					if (parameter.Equals("B"))
						barcode.BarCode128Set = Rbarcode1D.tCode128Type.B;
					if (parameter.Equals("C"))
						barcode.BarCode128Set = Rbarcode1D.tCode128Type.C;
				}
			}
			catch (System.Exception e)
			{
                // A parameter that is not a valid integer throws; the message goes to the console
                // and that setting keeps its previous value.
                System.Console.WriteLine(e.Message);
			}
		}
	}
}
