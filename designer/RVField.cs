using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using SELTANIA.RReport;
using SELTANIA.RReport.Exp;

namespace SELTANIA.RReportVB
{
	/// <summary>
	/// Control de Visualización 
	/// </summary>
    [Description("RReport Field Component"), ToolboxBitmap(typeof(RVReport), "SELTANIA.RReport.Designer.Field.bmp")]
    public class RVField : RVObject
    {
        /// <summary>
        /// Typed view of robject. The constructor points both at the same RField.
        /// </summary>
        private RField rObjectField;

        /// <summary>
        /// Constructor 
        /// </summary>
        public RVField()
        {
            // The generated name is copied to the RField before robject is replaced, so the name
            // survives the swap.
            rObjectField = new RField();
            rObjectField.name = robject.name;
            robject = rObjectField;
            // The initial value is the generated name, so a new field shows its name until a value
            // is set.
            robject.setdefaultValue(getPropName());
            drawBorder = false;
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
			 o.WriteLine("FORMAT  ="+getPropFormat());
			 o.WriteLine("VALUE   ="+getPropValue());
			 o.WriteLine("ALIGN   ="+getPropAlign());
			 o.WriteLine("MAXCHAR ="+getPropMax_Chars());
			 o.WriteLine("TOTALFUN="+getPropEvaluate_totals());
			 // Booleans are written as "1" or "0", as in the base export.
			 string v="";
			 if (getPropMultiLine()==true)
				v="1";
			 else
				v="0";
			 o.WriteLine("MULTILIN="+v);
			 if (getPropExpand()==true)
				v="1";
			 else
				v="0";
			 o.WriteLine("EXPAND  ="+v);
			 if (getPropCompress()==true)
				v="1";
			 else
				v="0";
			 o.WriteLine("COMPRESS="+v);
			 if (getPropEvaluate()==true)
				v="1";
			 else
				v="0";
			 o.WriteLine("EVAL    ="+v);
   			}
			catch (Exception e)
			{
				// Logged with the object name, then rethrown so the caller sees the failure.
				Console.WriteLine("Error exporting RVField "+robject.name+" "+e.Message);
				throw;
			}			
		}
		/// <summary>
		/// copy must be an RVField or the cast throws. Every RField setting shown here, rotation
		/// included, is carried over.
		/// </summary>
		internal override void cloneFields(RVObject copy)
		{
			base.cloneFields (copy);
			RVField f=(RVField)copy;
			f.rObjectField.FontColor=rObjectField.FontColor;
			f.rObjectField.FontType=rObjectField.FontType;
			f.rObjectField.Align=rObjectField.Align;
			f.rObjectField.format=rObjectField.format;			
			f.rObjectField.setdefaultValue(rObjectField.getdefaultValue());
			f.rObjectField.Expand=rObjectField.Expand;
			f.rObjectField.Compress=rObjectField.Compress;
			f.rObjectField.multiLine=rObjectField.multiLine;
			f.rObjectField.rotation=rObjectField.rotation;
			f.rObjectField.totalFunctionsScope=rObjectField.totalFunctionsScope;
			f.rObjectField.maxChars=rObjectField.maxChars;
			f.rObjectField.evaluateExpression=rObjectField.evaluateExpression;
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
			// matches the control before it is converted back to pixels.
			updateCM();	
 			rObjectField.convertToPixels(area.report.getPropResolution());
			rObjectField.print(g,0,-2,tval);			  
			base.OnPaint(e);
		}
		/// <summary>
		/// Obtiene la propiedad Format
		/// </summary>
	    public string getPropFormat()
		{
			return rObjectField.format;
		}
		/// <summary>
		/// Fija la propiedad Format
		/// </summary>
	    public void setPropFormat(string t)
		{
			rObjectField.format=t;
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
			// Text is checked only when Evaluate is on and the first non-blank character is "=".
			// Anything else is stored unchanged.
			if (getPropEvaluate())
			{
			   if (t.Trim().IndexOf("=")==0) // solo se evalua expresion cuando comienza con el caracter =
			   {
				  // When the check fails, the error is shown and the previous value is kept.
				  if (!evaluator.check(t))
				   {
					   // The message is read straight after check, from the same shared evaluator.
					   MessageBox.Show(evaluator.getErrorMessage(),"Expression Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
					   return;
				   }
			   }
			}
			robject.setdefaultValue(t);
		}
		/// <summary>
		/// Obtiene la propiedad Max_Chars
		/// </summary>
	    public int getPropMax_Chars()
		{
			return rObjectField.maxChars;
		}
		/// <summary>
		/// Fija la propiedad Max_Chars
		/// </summary>
	    public void setPropMax_Chars(int t)
		{
			 rObjectField.maxChars=t;
		}
		/// <summary>
		/// Obtiene la propiedad Expand
		/// </summary>
		public bool getPropExpand()
		{
			return rObjectField.Expand;
		}
		/// <summary>
		/// Obtiene la propiedad Compress
		/// </summary>
		public bool getPropCompress()
		{
			return rObjectField.Compress;
		}
		/// <summary>
		/// Obtiene la propiedad Evaluate
		/// </summary>
		public bool getPropEvaluate()
		{
			return rObjectField.evaluateExpression;
		}
		/// <summary>
		/// Obtiene la propiedad totalFunctionsScope
		/// </summary>
		public int getPropEvaluate_totals()
		{
			return rObjectField.totalFunctionsScope;
		}
		/// <summary>
		/// Obtiene la propiedad MultiLine
		/// </summary>
		public bool getPropMultiLine()
		{
			return rObjectField.multiLine;
		}		
		/// <summary>
		/// Fija la propiedad Expand
		/// </summary>
		public void setPropExpand(bool b)
		{
			rObjectField.Expand=b;
		}		
		/// <summary>
		/// Fija la propiedad Evaluate
		/// </summary>
		public void setPropEvaluate(bool b)
		{
			rObjectField.evaluateExpression=b;
		}
		/// <summary>
		/// Fija la propiedad Evaluate_totals
		/// </summary>
		public void setPropEvaluate_totals(int b)
		{
			rObjectField.totalFunctionsScope=b;
		}
		/// <summary>
		/// Obtiene los posibles valores de Evaluate_totals
		/// </summary>
        public string[] getListEvaluate_totals()
        {
			string[] sl ={"Default", "Report", "Page","Group"};
			return sl;
		}
		/// <summary>
		/// Fija la propiedad Compress
		/// </summary>
		public void setPropCompress(bool b)
		{
			rObjectField.Compress=b;
		}
		/// <summary>
		/// Fija la propiedad MultiLine
		/// </summary>
		public void setPropMultiLine(bool b)
		{
			rObjectField.multiLine=b;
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
		/// Obtiene los posibles valores de Rotation
		/// </summary>
        public string[] getListRotation()
        {
			string[] sl ={"0", "90", "180","270"};
			return sl;
		}

		/// <summary>
		/// One evaluator is shared by every RVField. Here it is used only to check expressions as
		/// they are entered.
		/// </summary>
		static Evaluator evaluator=new Evaluator();
    }
}
