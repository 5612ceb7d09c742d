using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using SELTANIA.RBarcode;
using SELTANIA.RReport;
using static SELTANIA.RBarcode.Rbarcode1D;

namespace SELTANIA.RReportVB
{
	/// <summary>
	/// Control de Visualización 
	/// </summary>
    [Description("RReport Barcode Component"), ToolboxBitmap(typeof(RVReport), "SELTANIA.RReport.Designer.Barcode.bmp")]
    public class RVBarcoding : RVObject
    {
        private RBarcoding rObjectField;
		/// <summary>
		/// The array index is the integer cast to tbarType in setPropType. The two empty entries
		/// hold their positions so that EAN128 stays at index 18.
		/// </summary>
		private string[] barTypes = {"BAR39", "BAR39EXT", "INTERLEAVED25", "CODE11", "CODABAR", 
										"MSI","UPCA", "IND25", "MAT25", "CODE93", "EAN13", "EAN8","UPCE", "CODE128",
										"CODE93EXT","POSTNET", "","","EAN128"};	

		// Constructor 
		public RVBarcoding()
		{
			rObjectField=new RBarcoding();
			// The name is taken from the base object before robject is replaced by the barcode
			// object.
			rObjectField.name=robject.name;
			rObjectField.width=6;
			rObjectField.height=3;
			// From here on the base class works on the barcode object.
			robject=rObjectField;
			// The barcode draws itself, so the generic border and name are turned off.
			drawBorder=false;
			drawName=false;
			DBAware=true;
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
			   // The background is skipped in OnPaintBackground, and OnPaint clears it here before
			   // drawing.
			   Graphics g=e.Graphics;			   
 			   g.Clear(this.BackColor);
			   updateCM();			   
 			   // Converts the barcode's sizes to pixels at the report's resolution before
 			   // printing.
 			   rObjectField.convertToPixels(area.report.getPropResolution());
			   // Printed with no data value, so the preview shows the stored Code.
			   rObjectField.print(g,0,0,null);			  
               base.OnPaint(e);
		}
		/// <summary>
		/// Genera la información necesaria para poder ser recreado el objeto
		/// </summary>
		/// <param name="o">Stream de exportación</param>
		override public void export(StreamWriter o)
		{
			// Base object lines come first, then the barcode keys.
			base.export(o);

			try
			{
			    updateCM();
				// The type is written as its integer value, which is also its index in barTypes.
				o.WriteLine("CODETYPE="+(int)rObjectField.barcode.BarType);
				o.WriteLine("NSIZE   ="+rObjectField.barcode.Nsize);
				o.WriteLine("XSIZE   ="+rObjectField.barcode.Xsize);
				o.WriteLine("ISIZE   ="+rObjectField.barcode.Isize);
				o.WriteLine("HSIZE   ="+rObjectField.barcode.Hsize);
				o.WriteLine("SUP_SEPA="+rObjectField.barcode.BarSupSeparation);
				o.WriteLine("SUP_HEIG="+rObjectField.barcode.BarSupHeight);
				// The 2-digit supplement wins over the 5-digit one. SUPPLEME is written only for
				// those two; otherwise the plain supplement goes under SUP_CODE.
				if (rObjectField.barcode.BarUPCEANSupplement2.Length>0)
				{
					o.WriteLine("SUP_CODE="+rObjectField.barcode.BarUPCEANSupplement2);
					o.WriteLine("SUPPLEME=2");
				}
				else if (rObjectField.barcode.BarUPCEANSupplement5.Length>0)
				{
					o.WriteLine("SUP_CODE="+rObjectField.barcode.BarUPCEANSupplement5);
					o.WriteLine("SUPPLEME=5");
				}
				else	
   					o.WriteLine("SUP_CODE="+rObjectField.barcode.BarSupplement);
				o.WriteLine("POSTNETT="+rObjectField.barcode.BarPostnetHeightTallBar);
				o.WriteLine("POSTNETS="+rObjectField.barcode.BarPostnetHeightShortBar);				
				o.WriteLine("LEFTMARG="+rObjectField.barcode.BarleftMargin);
				o.WriteLine("TOPMARGI="+rObjectField.barcode.BartopMargin);
				o.WriteLine("BARCOLOR="+RVObject.colorTostring(rObjectField.barcode.BarForeColor));
				o.WriteLine("FONTC   ="+RVObject.colorTostring(rObjectField.barcode.BarFontColor));
   			    o.WriteLine("BACKC   ="+RVObject.colorTostring(rObjectField.barcode.BarBackColor));
				if (rObjectField.barcode.BarTextOnTop)
					o.WriteLine("TEXTTOP =Y");
				else
					o.WriteLine("TEXTTOP =N");
				if (rObjectField.barcode.BarguardBars)
					o.WriteLine("GUARDBAR=Y");
				else
					o.WriteLine("GUARDBAR=N");
				// Written as "0" or "1".
				o.WriteLine("UPCES   ="+getPropUPCE_Sytem());
				o.WriteLine("CODABARP="+rObjectField.barcode.BarCODABARStopChar);
				o.WriteLine("CODABARS="+rObjectField.barcode.BarCODABARStartChar);
				o.WriteLine("TEXTFONT="+RVObject.fontTostring(rObjectField.barcode.BarFont));
				o.WriteLine("BARCODE ="+rObjectField.barcode.Code);
				if (rObjectField.barcode.BarCheckCharacter)
					o.WriteLine("CHECKC  =Y");
				else
					o.WriteLine("CHECKC  =N");
				// Written as the letter "A", "B" or "C".
				o.WriteLine("CODE128S="+getPropCode128_Set());
				o.WriteLine("BARHEIGH="+rObjectField.barcode.BarHeight);						
			}
			catch (Exception e)
			{
				Console.WriteLine("Error exporting RVbarcode "+robject.name+" "+e.Message);
				throw;
			}
		}
		internal override void cloneFields(RVObject copy)
		{
			base.cloneFields (copy);
			RVBarcoding b=(RVBarcoding)copy;			
		}
		/// <summary>
		/// Obtiene la propiedad Code
		/// </summary>
		public string getPropCode()
		{
			return rObjectField.barcode.Code;		
		}
		/// <summary>
		/// 	Fija la propiedad Code
		/// </summary>
		public void setPropCode(string s)
		{
			rObjectField.barcode.Code=s;
		}
		/// <summary>
		/// Obtiene la propiedad Text_Font
		/// </summary>
		public Font getPropText_Font()
		{
			return rObjectField.barcode.BarFont;
		}
		/// <summary>
		/// Fija la propiedad Text_Font
		/// </summary>
		public void setPropText_Font(Font f)
		{
			rObjectField.barcode.BarFont=f;
		}
		/// <summary>
		/// Obtiene la propiedad Text_Color
		/// </summary>
		public Color getPropText_Color()
		{
			return rObjectField.barcode.BarFontColor;
		}
		/// <summary>
		/// Fija la propiedad Text_Color
		/// </summary>
		public void setPropText_Color(Color c)
		{
			rObjectField.barcode.BarFontColor=c;
		}
		/// <summary>
		/// Obtiene la propiedad Bar_Color
		/// </summary>
		public Color getPropBar_Color()
		{
			return rObjectField.barcode.BarForeColor;
		}
		/// <summary>
		/// Fija la propiedad Bar_Color
		/// </summary>
		public void setPropBar_Color(Color c)
		{
			rObjectField.barcode.BarForeColor=c;
		}
		/// <summary>
		/// Obtiene la propiedad Background_Color
		/// </summary>
		public Color getPropBackground_Color()
		{
			return rObjectField.barcode.BarBackColor;
		}
		/// <summary>
		/// Fija la propiedad Background_Color
		/// </summary>
		public void setPropBackground_Color(Color c)
		{
			rObjectField.barcode.BarBackColor=c;
		}
		/// <summary>
		/// Obtiene la propiedad Barcode_x
		/// </summary>
		public int getPropBarcode_X()
		{
			return rObjectField.barcode.Xsize;
		}
		/// <summary>
		/// Obtiene la propiedad Barcode_I
		/// </summary>
		public int getPropBarcode_I()
		{
			return rObjectField.barcode.Isize;
		}
		/// <summary>
		/// Obtiene la propiedad Barcode_N
		/// </summary>
		public int getPropBarcode_N()
		{
			return rObjectField.barcode.Nsize;
		}
		/// <summary>
		/// Obtiene la propiedad Barcode_H
		/// </summary>
		public double getPropBarcode_H()
		{
			return rObjectField.barcode.Hsize;
		}
		/// <summary>
		/// Fija la propiedad Barcode_X
		/// </summary>
		public void setPropBarcode_X(int v)
		{
			rObjectField.barcode.Xsize=v;
		}
		public void setPropBarcode_I(int v)
		{
			rObjectField.barcode.Isize=v;
		}
		public void setPropBarcode_N(int v)
		{
			rObjectField.barcode.Nsize=v;
		}
		public void setPropBarcode_H(int v)
		{
			rObjectField.barcode.Hsize=v;
		}
		/// <summary>
		/// Obtiene los posibles valores de Type
		/// </summary>
	    public string[] getListType()
		{
			return barTypes;
		}
		/// <summary>
		/// Fija la propiedad Type
		/// </summary>
	    public void setPropType(int t)
		{
			// t is the index of the chosen entry in barTypes.
			rObjectField.barcode.BarType=(tbarType)t;
		}
		/// <summary>
		/// Obtiene la propiedad Type
		/// </summary>
	    public int getPropType()
		{
			return (int)rObjectField.barcode.BarType;
		}
		/// <summary>
		/// Fija la propiedad Check_Character
		/// </summary>
	    public void setPropCheck_Character(bool t)
		{
			rObjectField.barcode.BarCheckCharacter=t;
		}
		/// <summary>
		/// Obtiene la propiedad Check_Character
		/// </summary>
	    public bool getPropCheck_Character()
		{
			return rObjectField.barcode.BarCheckCharacter;
		}
		/// <summary>
		/// Fija la propiedad Left_Margin 
		/// </summary>
		public void setPropLeft_Margin(int t)
		{
			rObjectField.barcode.BarleftMargin=t;
		}
		/// <summary>
		/// Obtiene la propiedad Left_Margin 
		/// </summary>
	    public int  getPropLeft_Margin()
		{
			return rObjectField.barcode.BarleftMargin;
		}
		/// <summary>
		/// Fija la propiedad Top_Margin 
		/// </summary>
		public void setPropTop_Margin(int t)
		{
			rObjectField.barcode.BartopMargin=t;
         }
		/// <summary>
		/// Obtiene la propiedad Top_Margin 
		/// </summary>
	    public int getPropTop_Margin()
		{
			return rObjectField.barcode.BartopMargin;
		}

		/// <summary>
		/// Obtiene la propiedad Postnet_Height_Tall 
		/// </summary>
	    public int  getPropPostnet_Height_Tall()
		{
			return rObjectField.barcode.BarPostnetHeightTallBar;
		}
		/// <summary>
		/// Fija la propiedad Postnet_Height_Tall
		/// </summary>
		public void setPropPostnet_Height_Tall(int d)
		{
			rObjectField.barcode.BarPostnetHeightTallBar=d;
			
		}
		/// <summary>
		/// Obtiene la propiedad Postnet_Short_Tall 
		/// </summary>
	    public int  getPropPostnet_Short_Tall()
		{
			return rObjectField.barcode.BarPostnetHeightShortBar;
		}
		/// <summary>
		/// Fija la propiedad Postnet_Short_Tall
		/// </summary>
		public void setPropPostnet_Short_Tall(int d)
		{
			rObjectField.barcode.BarPostnetHeightShortBar=d;
			
		}
		/// <summary>
		/// Obtiene la propiedad Suplement
		/// </summary>
	    public string getPropSuplement()
		{
			return rObjectField.barcode.BarSupplement;
		}
		/// <summary>
		/// Fija la propiedad Suplement
		/// </summary>
	    public void setPropSuplement(string s)
		{
			rObjectField.barcode.BarSupplement=s;
		}
		/// <summary>
		/// Obtiene la propiedad EAN_Guard_Bars
		/// </summary>
	    public bool getPropEAN_Guard_Bars()
		{
			return rObjectField.barcode.BarguardBars;
		}
		/// <summary>
		/// Fija la propiedad EAN_Guard_Bars
		/// </summary>
	    public void setPropEAN_Guard_Bars(bool b)
		{
			rObjectField.barcode.BarguardBars=b;
		}
		/// <summary>
		/// Obtiene la propiedad Bar_Height
		/// </summary>
	    public int getPropBar_Height()
		{
			return rObjectField.barcode.BarHeight;
		}
		/// <summary>
		/// Fija la propiedad Bar_Height
		/// </summary>
	    public void setPropBar_Height(int d)
		{
			rObjectField.barcode.BarHeight=d;
		}
		/// <summary>
		/// Obtiene la propiedad UPCE_Sytem
		/// </summary>
	    public string getPropUPCE_Sytem()
		{
			// Any system other than tUPCE_0 is reported as "1".
			if (rObjectField.barcode.BarUPCESytem==tUPCESystem.tUPCE_0)
				return "0";
			else
   				return "1";
		}
		/// <summary>
		///  Fija la propiedad UPCE_Sytem
		/// </summary>
	    public void setPropUPCE_Sytem(string s)
		{
            // Strings other than "0" and "1" leave the system unchanged.
            if (s.CompareTo("0") == 0)
				rObjectField.barcode.BarUPCESytem=tUPCESystem.tUPCE_0;
			if (s.CompareTo("1")==0)
				rObjectField.barcode.BarUPCESytem=tUPCESystem.tUPCE_1;
		}
		/// <summary>
		/// Obtiene la propiedad CODABAR_Start_Char
		/// </summary>
	    public string getPropCODABAR_Start_Char()
		{
			return ""+rObjectField.barcode.BarCODABARStartChar;
		}
		/// <summary>
		/// Fija la propiedad CODABAR_Start_Char
		/// </summary>
	    public void setPropCODABAR_Start_Char(string s)
		{
			// Only the first character is kept. An empty string leaves the value unchanged.
			if (s.Length>0)
			  rObjectField.barcode.BarCODABARStartChar=""+s[0];
		}
		/// <summary>
		/// Obtiene la propiedad CODABAR_Stop_Char
		/// </summary>
	    public string getPropCODABAR_Stop_Char()
		{
			return ""+rObjectField.barcode.BarCODABARStopChar;
		}
		/// <summary>
		/// Fija la propiedad CODABAR_Stop_Char
		/// </summary>
	    public void setPropCODABAR_Stop_Char(string s)
		{
			// Only the first character is kept. An empty string leaves the value unchanged.
			if (s.Length>0)
			   rObjectField.barcode.BarCODABARStopChar=""+s[0];
		}
		/// <summary>
		/// Obtiene la propiedad UPCEAN_Supplement2
		/// </summary>
	    public string getPropUPCEAN_Supplement2()
		{
			return rObjectField.barcode.BarUPCEANSupplement2;
		}
		/// <summary>
		///  Fija la propiedad UPCEAN_Supplement2
		/// </summary>
	    public void setPropUPCEAN_Supplement2(string b)
		{			
			rObjectField.barcode.BarUPCEANSupplement2=b;
		}
		/// <summary>
		/// Obtiene la propiedad UPCEAN_Supplement5
		/// </summary>
	    public string getPropUPCEAN_Supplement5()
		{ return rObjectField.barcode.BarUPCEANSupplement5;
		}
		/// <summary>
		///  Fija la propiedad UPCEAN_Supplement5
		/// </summary>
	    public void setPropUPCEAN_Supplement5(string b)
		{			
			rObjectField.barcode.BarUPCEANSupplement5=b;
		}
		/// <summary>
		/// Obtiene la propiedad Code128_Set
		/// </summary>
	    public string getPropCode128_Set()
		{
			// Any set other than A or B is reported as "C".
			if (rObjectField.barcode.BarCode128Set==tCode128Type.setA)			
				return "A";
			else if (rObjectField.barcode.BarCode128Set==tCode128Type.setB)					
				return "B";
			else
   				return "C";
		}
		/// <summary>
		/// Fija la propiedad Code128_Set
		/// </summary>
	    public void setPropCode128_Set(string s)
		{
		    // Case-sensitive. Any other string leaves the set unchanged.
		    if(s=="A")
				rObjectField.barcode.BarCode128Set=tCode128Type.setA;
			if(s=="B")
				rObjectField.barcode.BarCode128Set=tCode128Type.setB;
			if(s=="C")
				rObjectField.barcode.BarCode128Set=tCode128Type.setC;
			
		}
		/// <summary>
		/// Obtiene la propiedad Sup_Separation
		/// </summary>
		public int getPropSup_Separation()
		{
			return rObjectField.barcode.BarSupSeparation;
		}
		/// <summary>
		/// Fija la propiedad Sup_Separation
		/// </summary>
		public void setPropSup_Separation(int d)
		{
			rObjectField.barcode.BarSupSeparation=d;
		}
		/// <summary>
		/// Obtiene la propiedad Sup_Height
		/// </summary>
		public int getPropSup_Height()
		{
			return rObjectField.barcode.BarSupHeight;
		}
		/// <summary>
		/// Fija la propiedad Sup_Height
		/// </summary>
		public void setPropSup_Height(int d)
		{
			rObjectField.barcode.BarSupHeight=d;
		}
    }
}
