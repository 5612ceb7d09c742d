/*
 * Base for printable report items: it holds position and size in unit coordinates and in pixels, a
 * default and a runtime value, and display flags. It also offers shared helpers that turn text
 * settings into colours, fonts and number lists, and turn fonts and colours into HTML fragments.
 * Settings arrive as key/value pairs through importLine, which subclasses can extend.
 * convertToPixels then fills the pixel fields from the unit fields at a given resolution, and
 * renderers such as the PDF layer read those pixel fields.
 */
namespace SELTANIA.RReport
{
	using System;
    using System.Drawing;
	using System.Drawing.Imaging;

	public class RObject 
	{
		/// <summary>
		/// Alignment codes compared against subclasses' Align values; the PDF layer draws no text
		/// for any other value.
		/// </summary>
		static public int ALIGN_RIGHT = 0;
		static public int ALIGN_LEFT = 1;
		static public int ALIGN_CENTER = 2;		

		internal RArea area;
		public double x = 0;
		public double y = 0;
		public double width = 0;
		public double height = 0;
		
		internal int xpixel = 0;
		internal int ypixel = 0;
		internal int widthpixel = 0;
		internal int heightpixel = 0;

		public string DHTMLLink = "";

		public bool selectable = true;
		public bool constant = false;
		public string name = "";
		public string fieldName = "";

		internal int resolution = 0;
		
		protected object defaultValue = null;
		protected object runtimeValue = null;	
		public bool visible = true;
		public string tooltip = "";
		public bool triggerAction = false;
	
		public bool isConstant()
		{
			return constant;
		}

		public void setConstant(bool b)
		{
			constant = b;
		}

		public bool isVisible()
		{
			return visible;
		}

		public void setVisible(bool b)
		{
			visible = b;
		}

		public bool getActivateAction()
		{
			return triggerAction;
		}

		public void setActivateAction(bool b)
		{
			triggerAction = b;
		}
	
		public virtual void print(System.Drawing.Graphics g, double px, double py, Object Value)
		{
		}
		
		internal virtual System.Drawing.Image getImage()
		{
			return null;
		}
		
		/// <summary>
		/// Bold wins over italic, so a bold italic font yields only the STRONG wrapper.
		/// </summary>
		internal string fontValuetoHTML(System.Drawing.Font f, string v)
		{
			if (f.Bold) return "<STRONG>" + v + "</STRONG>";
			if (f.Italic) return "<EM>" + v + "</EM>";
			return v;
		}

		/// <summary>
		/// Each test is strictly greater and the last one passed wins: 12 gives "2", 14 gives "3",
		/// 31 gives "7", and anything up to 10 gives "1".
		/// </summary>
		internal string fontSizetoHTML(System.Drawing.Font f)
		{
			string s = "1";
			if (f.Size > 10) s = "2";
			if (f.Size > 12) s = "3";
			if (f.Size > 16) s = "4";
			if (f.Size > 20) s = "5";
			if (f.Size > 22) s = "6";
			if (f.Size > 30) s = "7";
			return s; 
		}
		
		internal string fontColortoHTML(System.Drawing.Color fc)
		{
			// Keeps only the RGB bits and pads to six hex digits, so FromArgb(255, 0, 0, 15) gives
			// "f", which is padded to "#00000F".
			string val = System.Convert.ToString(fc.ToArgb() & 0xFFFFFF, 0x10);
			if (val.Length > 6) val = val.Substring(val.Length-6);
			val = "#" + val.PadLeft(6, '0').ToUpper();

			// The listed named colours return fixed strings, which can differ from the computed
			// hex (Orange gives #FF8000, not #FFA500). Color equality also compares the name, so
			// an equal RGB made by FromArgb falls through to the computed value.
			if (fc == System.Drawing.Color.Green) return "#008000";
			if (fc == System.Drawing.Color.Blue) return "#0000FF";
			if (fc == System.Drawing.Color.Yellow) return "#FFFF00";
			if (fc == System.Drawing.Color.Red) return "#FF0000";
			if (fc == System.Drawing.Color.Gray) return "#808080";
			if (fc == System.Drawing.Color.LightGray) return "#C0C0C0";
			if (fc == System.Drawing.Color.Magenta) return "#FF00FF";
			if (fc == System.Drawing.Color.Orange) return "#FF8000";
			if (fc == System.Drawing.Color.Pink) return "#FFC0CB";
			if (fc == System.Drawing.Color.Cyan) return "#00FFFF";
			if (fc == System.Drawing.Color.White) return "#FFFFFF";
			if (fc == System.Drawing.Color.Black) return "#000000";

			return val;
		}

		public virtual void convertToPixels(int r)
		{
			resolution = r;
			// Floor drops the fraction: x 2.567 at resolution 100 gives xpixel 256.
			xpixel = (int)System.Math.Floor(x * resolution); 	
			ypixel = (int)System.Math.Floor(y * resolution);
			widthpixel = (int)System.Math.Floor(width * resolution);
			heightpixel = (int)System.Math.Floor(height * resolution);
		}
	
		public void convertToCM(int r)
		{
			resolution = r;
			// Dividing the integer pixels back loses the floored fraction: width 1.234 at 100
			// becomes 123 pixels and returns as 1.23.
			x = (double)xpixel / resolution;
			y = (double)ypixel / resolution;
			height = (double)heightpixel / resolution;
			width = (double)widthpixel / resolution;
		}

		public void setdefaultValue(Object Value)
		{
			defaultValue = Value;
		}

		public Object getdefaultValue()
		{
			return defaultValue;
		}

		public virtual void setruntimeValue(Object Value)
		{
			runtimeValue = Value;
		}

		public Object getruntimeValue()
		{
			return runtimeValue;
		}

        internal static Color convertColor(string c)
		{
			// Name matching is case-insensitive, and an empty string gives black. c must not be
			// null, since ToUpper runs before the try.
			int alfa = 255;
			bool found = false;
			Color col = Color.Black;
			
			if (c.ToUpper().CompareTo("RED") == 0)  {col = Color.Red;   found = true; }
			if (c.ToUpper().CompareTo("BLACK") == 0)  {col = Color.Black;   found = true; }
			if (c.ToUpper().CompareTo("BLUE") == 0)  {col = Color.Blue;  found = true; }
			if (c.ToUpper().CompareTo("CYAN") == 0)  {col = Color.Cyan;  found = true; }
			if (c.ToUpper().CompareTo("DARKGRAY") == 0) {col = Color.DarkGray; found = true; }
			if (c.ToUpper().CompareTo("GRAY") == 0)  {col = Color.Gray;  found = true; }
			if (c.ToUpper().CompareTo("GREEN") == 0)  {col = Color.Green;  found = true; }
			if (c.ToUpper().CompareTo("LIGHTGRAY") == 0) {col = Color.LightGray;  found = true; }
			if (c.ToUpper().CompareTo("MAGENTA") == 0) {col = Color.Magenta;  found = true; }
			if (c.ToUpper().CompareTo("ORANGE") == 0)  {col = Color.Orange;  found = true; }
			if (c.ToUpper().CompareTo("PINK") == 0)  {col = Color.Pink;  found = true; }
			if (c.ToUpper().CompareTo("WHITE") == 0)  {col = Color.White;  found = true; }
			if (c.ToUpper().CompareTo("YELLOW") == 0) {col = Color.Yellow;  found = true; }
			if (c.ToUpper().CompareTo("") == 0)  {col = Color.Black;  found = true; }

			try
			{
				int color = 0;
		
				// Any other text is read as hex RGB. Only the low 24 bits are kept and alpha is
				// forced to 255, so "FF8000" gives (255, 128, 0) and "80FF0000" gives opaque red.
				// Text that is not hex is logged and gives black.
				if (found) color = col.ToArgb() & 0xffffff;
				else color = Convert.ToInt32(c, 16);

				return Color.FromArgb(alfa, (color & 0xff0000) >> 16, (color & 0xff00) >> 8, (color & 0xff));
			}
			catch (System.Exception e)
			{
				System.Console.WriteLine("Error converting color " + c + " " + e.Message);
				return Color.Black;
			}
		}

		internal static System.Drawing.Font convertFont(string f) 
		{
			// Expects "family|STYLE|size", e.g. "Arial|BOLD|12"; fewer than three parts gives
			// null. Only an exact uppercase BOLD or ITALIC sets a style, and anything else is
			// regular. A failure while building the font is logged and gives Arial 10.
			string[] s = convertList(f);
			if (s == null) return null;
			if (s.GetLength(0) < 3) return null;
			try
			{
				FontStyle fstyle = 0;
				if (s[1].CompareTo("BOLD")  == 0) fstyle |= FontStyle.Bold;
				if (s[1].CompareTo("ITALIC")== 0) fstyle |= FontStyle.Italic;
				System.Drawing.Font myFont;

				if (s[0].Equals("SansSerif")) s[0] = "Arial"; 

				myFont = new System.Drawing.Font(new System.Drawing.FontFamily(s[0]), (float) Util.ToDouble(s[2]), fstyle); 
				return myFont;
			}
			catch(System.Exception e)
			{
				System.Console.WriteLine("Error converting font " + f + " "+ e.Message);
				return new System.Drawing.Font("Arial", 10);
			}
		}

		public static double[] convertDoubleList(string items)
		{
			string[] ss = convertList(items);
			if (ss == null) return new double[0];
			double[] vals = new double[ss.GetLength(0)];
			for (int i=0; i<vals.GetLength(0); i++)
				vals[i] = System.Convert.ToDouble(ss[i]);          
			return vals;
		}

		public static string[] convertList(string items)
		{
			// Splits on "|": "a||b" gives ["a", "", "b"], a trailing "|" adds no empty last item,
			// "|" alone gives [""], and "" gives null. The scratch array has 500 slots.
			string[] s = new String[500]; 
			int count = 0;

			for (int index = items.IndexOf("|"); index >= 0; index = items.IndexOf("|"))
			{
				s[count] = items.Substring(0, index);
				count++;
				items = items.Substring(index + 1);
			}
		
			if (!items.Equals("")) 
			{
				s[count] = items;
				count++;
			}

			if (count == 0)
				return null;

			string[] r = new string[count];
			for (int i=0; i< count; i++) 
				r[i] = s[i];

			return r;
		}

		public virtual void importLine(string key, string val)
		{
		    // Keys match case-sensitively and unknown keys are ignored. The flag keys are true
		    // only for the exact value "1".
		    if (key.CompareTo("FNAME") == 0) fieldName = val; 
		    if (key.CompareTo("NAME") == 0) name = val; 
		    if (key.CompareTo("HEIGHT") == 0) height = Util.ToDouble(val); 
		    if (key.CompareTo("WIDTH") == 0)  width = Util.ToDouble(val); 
		    if (key.CompareTo("X") == 0) x = Util.ToDouble(val); 
		    if (key.CompareTo("Y") == 0) y = Util.ToDouble(val); 
		    if (key.CompareTo("CONSTANT") == 0) setConstant((val.CompareTo("1") == 0));
		    if (key.CompareTo("TOOLTIP") == 0) tooltip = val;
		    if (key.CompareTo("ACTION") == 0) triggerAction = (val.CompareTo("1") == 0); 
		    if (key.CompareTo("VISIBLE") == 0) visible = (val.CompareTo("1") == 0); 
		    if (key.CompareTo("SELECTAB") == 0) selectable = (val.CompareTo("1") == 0); 
		    if (key.CompareTo("HTMLLINK") == 0) DHTMLLink = val ; 
		}

		public void createFile(System.Drawing.Image im, string file, string format)
		{
			// Format names match case-insensitively; any format other than JPG, JPEG, GIF or PNG
			// writes no file.
			if (format.ToUpper().CompareTo("JPG") == 0  || format.ToUpper().CompareTo("JPEG") == 0)
				im.Save(file, ImageFormat.Jpeg);
			
			if (format.ToUpper().CompareTo("GIF") == 0)
				im.Save(file,  ImageFormat.Gif);

			if (format.ToUpper().CompareTo("PNG") == 0)
				im.Save(file,  ImageFormat.Png);
		}
	}
}
