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
    [Description("RReport Combo Values Component"), ToolboxBitmap(typeof(RVReport), "SELTANIA.RReport.Designer.Combo.bmp")]
    public class RVCombo : RVObject
    {
        /// <summary>
        /// Typed view of robject. The constructor points both at the same RCombo, so setters
        /// through either one reach a single object.
        /// </summary>
        private RCombo rObjectField;

        /// <summary>
        /// Constructor 
        /// </summary>
        public RVCombo()
        {
            // The base constructor already gave robject a unique generated name. It is copied onto
            // the RCombo before robject is replaced, so the name survives the swap.
            rObjectField = new RCombo();
            rObjectField.name = robject.name;
            robject = rObjectField;
            // The default value matches Keys[0]. Keys and Values are filled as parallel arrays of
            // equal length.
            robject.setdefaultValue("Key1");
            rObjectField.Values = new object[2];
            rObjectField.Values[0] = "Value1";
            rObjectField.Values[1] = "Value2";
            rObjectField.Keys = new string[2];
            rObjectField.Keys[0] = "Key1";
            rObjectField.Keys[1] = "Key2";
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
			 o.WriteLine("FCOLOR  ="+RVObject.colorTostring(getPropFont_Color()));
			 o.WriteLine("FONT    ="+RVObject.fontTostring(getPropFont()));
			 o.WriteLine("KFCOLOR ="+RVObject.colorTostring(getPropKey_Color()));
			 o.WriteLine("KFONT   ="+RVObject.fontTostring(getPropKey_Font()));
			 o.WriteLine("ALIGN   ="+getPropAlign());
  			 // Keys and values each go out on one line, pipe-joined, in array order.
  			 o.WriteLine("KEYS    ="+getPropKeys_List());
			 o.WriteLine("VALUES  ="+getPropValues_List());
			 o.WriteLine("VALUE   ="+(string)robject.getdefaultValue());			
			 // Booleans are written as "1" or "0", as in the base export.
			 string v="";
			 if (getPropPrint_Key()==true)
				v="1";
			 else
				v="0";
			 o.WriteLine("KEY     ="+v);
			}
			catch(Exception e)
			{
				// Logged with the object name, then rethrown so the caller sees the failure.
				Console.WriteLine("Error exporting RVCombo "+robject.name+" "+e.Message);
				throw;
			}			
		}
		/// <summary>
		/// Copies the combo settings onto the instance made by clone. copy must be an RVCombo or
		/// the cast throws.
		/// </summary>
		internal override void cloneFields(RVObject copy)
		{
			base.cloneFields (copy);
			RVCombo l=(RVCombo)copy;
			l.rObjectField.FontColor=rObjectField.FontColor;
			l.rObjectField.FontType=rObjectField.FontType;
			l.rObjectField.KeyFontColor=rObjectField.KeyFontColor;
			l.rObjectField.KeyFontType=rObjectField.KeyFontType;
			l.rObjectField.Align=rObjectField.Align;
			l.rObjectField.setdefaultValue(rObjectField.getdefaultValue());
			l.rObjectField.printKey=rObjectField.printKey;
			// The arrays are assigned by reference, so original and copy share them until a setter
			// gives one side a new list.
			l.rObjectField.Values=rObjectField.Values;
			l.rObjectField.Keys=rObjectField.Keys;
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
			String tval=getPropValue();
			// An empty value falls back to the object name, so the control still shows text in the
			// designer.
			if (tval.Length==0)
			   tval=getPropName();
			// Centimetres are refreshed from the pixel fields first, so the RObject geometry
			// matches the control before it is converted back to pixels for printing.
			updateCM();
 		 	rObjectField.convertToPixels(area.report.getPropResolution());
			rObjectField.print(g,0,-2,tval);			  
			base.OnPaint(e);
		}
		/// <summary>
		/// Obtiene la propiedad Value
		/// </summary>
	    public string getPropValue()
		{
			return (string)robject.getdefaultValue();
		}
		/// <summary>
		/// Fija la propiedad Value
		/// </summary>
	    public void setPropValue(string t)
		{
			robject.setdefaultValue(t);
		}
		/// <summary>
		/// Obtiene la propiedad Print_Key
		/// </summary>
		public bool getPropPrint_Key()
		{
			return rObjectField.printKey;
		}
		/// <summary>
		/// Fija la propiedad Print_Key
		/// </summary>
		public void setPropPrint_Key(bool b)
		{
			rObjectField.printKey=b;
		}
		/// <summary>
		/// Fija la propiedad Align
		/// </summary>
        public void setPropAlign(int c)
        {					
			rObjectField.Align=c;
		}
		/// <summary>
		/// Obtiene la propiedad Align
		/// </summary>
		public int getPropAlign()
		{
			return rObjectField.Align;
		}
		/// <summary>
		/// Obtiene los posibles valores de Align
		/// </summary>
        public string[] getListAlign()
        {
			string[] sl ={"RIGHT", "LEFT", "CENTER"};
			return sl;
		}
		/// <summary>
		/// Obtiene la propiedad Font
		/// </summary>
		public Font getPropFont()
		{
			return rObjectField.FontType;
		}
		/// <summary>
		/// Obtiene la propiedad Font_Color
		/// </summary>
		public Color getPropFont_Color()
		{
			return rObjectField.FontColor;
		}
		/// <summary>
		/// Fija la propiedad Font
		/// </summary>
		public void setPropFont(Font f)
		{
			rObjectField.FontType=f;
		}
		/// <summary>
		/// Fija la propiedad Font_Color
		/// </summary>
		public void setPropFont_Color(Color c)
		{
			rObjectField.FontColor=c;
		}
		/// <summary>
		/// Obtiene la propiedad Key_Font
		/// </summary>
		public Font getPropKey_Font()
		{
			return rObjectField.KeyFontType;
		}
		/// <summary>
		/// Obtiene la propiedad Key_Color
		/// </summary>
		public Color getPropKey_Color()
		{
			return rObjectField.KeyFontColor;
		}
		/// <summary>
		/// Fija la propiedad Key_Font
		/// </summary>
		public void setPropKey_Font(Font f)
		{
			rObjectField.KeyFontType=f;
		}
		/// <summary>
		/// Fija la propiedad Key_Color
		/// </summary>
		public void setPropKey_Color(Color c)
		{
			rObjectField.KeyFontColor=c;
		}
		/// <summary>
		/// Obtiene la propiedad Keys_List
		/// </summary>
	    public string getPropKeys_List()
		{
			string s="";
			// Joins without a leading or trailing separator: {"Key1","Key2"} gives "Key1|Key2",
			// and an empty array gives "".
			for(int k=0;k<rObjectField.Keys.GetLength(0);k++)
			{
                if (k > 0) s = s + "|";
				s=s+rObjectField.Keys[k];
			}
			return s;
		}
		/// <summary>
		/// Obtiene la propiedad Values_List
		/// </summary>
	    public string getPropValues_List()
		{
			string s="";
			for(int k=0;k<rObjectField.Values.GetLength(0);k++)
			{
                if (k > 0) s = s + "|";
				// Each entry is cast to string, so a non-string value throws here.
				s=s+(string)rObjectField.Values[k];
			}
			return s;
		}
		/// <summary>
		/// Fija la propiedad Keys_List
		/// </summary>
	    public void setPropKeys_List(string s)
		{
			rObjectField.Keys=RObject.convertList(s);
		}
		/// <summary>
		/// Fija la propiedad Values_List
		/// </summary>
	    public void setPropValues_List(string s)
		{
			// Values is object[], so the parsed strings are copied into a fresh array rather than
			// assigned directly.
			string[]l=RObject.convertList(s);
			rObjectField.Values=new object[l.GetLength(0)];
			for(int k=0;k<l.GetLength(0);k++)
				rObjectField.Values[k]=l[k];
		}


    }
}
