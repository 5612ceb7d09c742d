using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace SELTANIA.RReport {
    /// <summary>
    /// Base of every report item. Geometry is kept in cm and turned into pixels only around each
    /// print by convertToPixels and convertToCM.
    /// </summary>
    public class RObject {
        /// <summary>
        /// This is the name used to store the object, it is also the name used to load the value from the database
        /// </summary>
	public  string DHTMLLink="";
	public  bool selectable=true;
	public  string name="";
        public  string fieldName="";
        internal RArea area=null;
	internal  int resolution=0;       // this value indicates how many pixels has a cm
        /// <summary>
        /// This is the x position of the object relative to the area, in cm, it is converted to pixels when loading the report
        /// </summary>
	public  double x=0;
        /// <summary>
        /// This is the y position of the object relative to the area, in cm, it is converted to pixels when loading the report
        /// </summary>
	public  double y=0;
        /// <summary>
        /// This is the width of the object relative to the area, in cm, it is converted to pixels when loading the report
        /// </summary>
	public  double width=0;
        /// <summary>
        /// This is the height of the object relative to the area, in cm, it is converted to pixels when loading the report
        /// </summary>
	public  double height=0;
        /// <summary>
        /// Valid only after convertToPixels. convertToCM reads them back.
        /// </summary>
        internal int xpixel=0;
        internal int ypixel=0;
        internal int widthpixel=0;
        internal int heightpixel=0;
        /// <summary>
        /// If this object can change its value in run time, an example could be a combo fixed with values fixed or or an image.
        /// if this is not changeable, it prints the first value, the object change quickly.
        /// </summary>
	public  bool constant=false;
	public  bool visible=true;
	public  string tooltip="";
	public  bool triggerAction=false;
	protected  object defaultValue;
	protected  object runtimeValue;

        public bool isConstant(){
		return constant;
	}
	
	public void setConstant(bool b){
		constant=b;
	}
	public bool isVisible(){
		return visible;
	}
	
	public void setVisible(bool b){
		visible=b;
	}
	
	public bool getActivateAction(){
		return triggerAction;
	}
	
	public void setActivateAction(bool b){
		triggerAction=b;
	}

        /// <summary>
        /// Alignment codes stored in objects such as RField.Align.
        /// </summary>
        public static int ALIGN_RIGHT=0;
        public static int ALIGN_LEFT=1;
        public static int ALIGN_CENTER=2;

        /// <summary>
        /// This method is to be redefined for each object that extends this class
        /// </summary>
        public virtual void print(Graphics g, double px, double py,Object Value){}
        internal virtual Image getImage(){return null;}

        /// <summary>
        /// Bold is checked first, so a bold italic font gets only STRONG.
        /// </summary>
        internal string fontValuetoHTML(Font f,string v) {
            if (f.Bold)
                return "<STRONG>"+v+"</STRONG>";
            if (f.Italic)
                return "<EM>" + v + "</EM>";
            return v;
        }

        /// <summary>
        /// Maps point size to HTML font sizes 1-7. Each bound is exclusive, so 10 pt gives 1, 11 pt
        /// gives 2, 14 pt gives 3 and 31 pt gives 7.
        /// </summary>
        internal string fontSizetoHTML(Font f) {
            String size = "1";
            if (f.Size > 10)
                size = "2";
            if (f.Size > 12)
                size = "3";
            if (f.Size > 16)
                size = "4";
            if (f.Size > 20)
                size = "5";
            if (f.Size > 22)
                size = "6";
            if (f.Size > 30)
                size = "7";
            return size;
        }
        /// <summary>
        /// Drops alpha and pads to six hex digits. For example, FromArgb(255,10,20,30) gives
        /// "#0A141E".
        /// </summary>
        internal string fontColortoHTML(Color fc) {
            String c =Convert.ToString( fc.ToArgb() & 0xFFFFFF,16);
            if (c.Length > 6)
                c = c.Substring(c.Length - 6);
            c = c.PadLeft(6, '0');
            c = "#"+c.ToUpper();
            // Color.Equals also compares the color name. Only the named colors match here; a
            // FromArgb color with the same components keeps the computed value. Orange and
            // LightGray map to fixed codes that differ from their component values.
            if (fc.Equals(Color.Green))
                return "#008000";
            if (fc.Equals(Color.Blue))
                return "#0000FF";
            if (fc.Equals(Color.Yellow))
                return "#FFFF00";
            if (fc.Equals(Color.Red))
                return "#FF0000";
            if (fc.Equals(Color.Gray))
                return "#808080";
            if (fc.Equals(Color.LightGray))
                return "#C0C0C0";
            if (fc.Equals(Color.Magenta))
                return "#FF00FF";
            if (fc.Equals(Color.Orange))
                return "#FF8000";
            if (fc.Equals(Color.Pink))
                return "#FFC0CB";
            if (fc.Equals(Color.Cyan))
                return "#00FFFF";
            if (fc.Equals(Color.White))
                return "#FFFFFF";
            if (fc.Equals(Color.Black))
                return "#000000";
            return c;
 
        }
        
        /// <summary>
        /// converts the object dimensions and positions to pixels, defined in a resolution in pixels per cm, from cms in the designer
        /// </summary>
        public virtual void convertToPixels(int r){
            // Truncates toward zero. At the default 39 px/cm, x=1.25 cm gives 48.75, which becomes
            // 48.
            resolution=r;
            xpixel=(int) Math.Floor((x*resolution));
            ypixel=(int) Math.Floor((y*resolution));
            widthpixel=(int) Math.Floor((width*resolution));
            heightpixel=(int) Math.Floor((height*resolution));
        
        }
        
        /// <summary>
        /// Rebuilds cm from the floored pixels, so values can drift. For example, 48 px at 39 px/cm
        /// gives about 1.2308 cm, not 1.25 cm.
        /// </summary>
        public void convertToCM( int r){
            resolution=r;
            x=(double)xpixel/(double)resolution;
            y=(double)ypixel/(double)resolution;
            height=(double)heightpixel/(double)resolution;
            width=(double)widthpixel/(double)resolution;
        }
        
        /// <summary>
        /// Set the default value, that is the value the object will show reding information from a table
        /// </summary>
        public void setdefaultValue(Object Value){
		defaultValue=Value;
		
	}
        
        /// <summary>
        /// Gets the default value
        /// </summary>
	public Object getdefaultValue(){
		return defaultValue;
	}
	
        /// <summary>
        /// Sets the run time value, this value is set generally prior to every print, in most cases it is equal to the default value
        /// </summary>
	public virtual void setruntimeValue(Object Value){
		runtimeValue=Value;
	}
	
        /// <summary>
        /// Gets the run time value
        /// </summary>
	public Object getruntimeValue(){
		return runtimeValue;
	}

	/// <summary>
	/// Accepts a color name compared case-insensitively, or a hex RRGGBB string. Alpha is always
	/// 255. A parse failure is logged and returns black.
	/// </summary>
	internal static Color convertColor(string c){
		int Alpha= 255;
		bool predefinedColor=false;
		Color predefined=Color.Black;
		if (c.ToUpper().CompareTo("RED")==0) {
			predefined=Color.Red;
			predefinedColor=true;
		}
		if (c.ToUpper().CompareTo("BLACK")==0) {
			predefined=Color.Black;
			predefinedColor=true;
		}
		
		if (c.ToUpper().CompareTo("BLUE")==0) {
			predefined=Color.Blue;
			predefinedColor=true;
		}
		if (c.ToUpper().CompareTo("CYAN")==0) {
			predefined=Color.Cyan;
			predefinedColor=true;
		}
		if (c.ToUpper().CompareTo("DARKGRAY")==0) {
			predefined=Color.DarkGray;
			predefinedColor=true;
		}
		if (c.ToUpper().CompareTo("GRAY")==0) {
			predefined=Color.Gray;
			predefinedColor=true;
		}
		if (c.ToUpper().CompareTo("GREEN")==0) {
			predefined=Color.Green;
			predefinedColor=true;
		}
		if (c.ToUpper().CompareTo("LIGHTGRAY")==0) {
			predefined=Color.LightGray;
			predefinedColor=true;
		}
		
		if (c.ToUpper().CompareTo("MAGENTA")==0) {
			predefined=Color.Magenta;
			predefinedColor=true;
		}
		
		if (c.ToUpper().CompareTo("ORANGE")==0) {
			predefined=Color.Orange;
			predefinedColor=true;
		}
		
		if (c.ToUpper().CompareTo("PINK")==0) {
			predefined=Color.Pink;
			predefinedColor=true;
		}
		
		if (c.ToUpper().CompareTo("WHITE")==0) {
			predefined=Color.White;
			predefinedColor=true;
		}
		
		if (c.ToUpper().CompareTo("YELLOW")==0) {
			predefined=Color.Yellow;
			predefinedColor=true;
		}
		
		// An empty string counts as black.
		if (c.ToUpper().CompareTo("")==0) {
			predefined=Color.Black;
			predefinedColor=true;
		}
		try {

            int v = 0;
			if ( predefinedColor) v=predefined.ToArgb() & 0xFFFFFF;
			else v = Convert.ToInt32(c, 16);
			

			// Only the low 24 bits are used, so any leading alpha digits in the hex text are
			// discarded.
			return Color.FromArgb(Alpha, (v&0xFF0000)>>16,(v&0xFF00)>>8,(v&0xFF));
        
		} catch (Exception e) {
			System.Console.WriteLine("Error converting color " + c +  " " + e.Message);
			return Color.Black;
		}
	}
	
	/// <summary>
	/// Expects "family|style|size". Fewer than three items returns null. A failure while building
	/// the font returns Arial 10.
	/// </summary>
	internal static Font convertFont(string f){
		String[] elements=convertList(f);
		FontStyle fs;
		Font ft;
		
		if (elements==null ) return null;
		if (elements.GetLength(0) <3) return null;
		

		try {
			fs=FontStyle.Regular ;
			// Only an exact "BOLD" or "ITALIC" is recognised; the two cannot be combined.
			if (elements[1].CompareTo("BOLD")==0) fs|=FontStyle.Bold;
			if (elements[1].CompareTo("ITALIC")==0) fs|=FontStyle.Italic;
			if (elements[0].Equals("SansSerif")) elements[0]="Arial";
			ft=new Font(new FontFamily(elements[0]),(float) Util.ToDouble(elements[2]),fs);		
			return ft;
		} catch (Exception e) {
			System.Console.WriteLine("Error converting font "+ f + " "+ e.Message);
			return new Font("Arial",10f);
		}
	}
	
	public static double[] convertDoubleList(string items){
		String[] l=convertList(items);
		double[] d=new double[l.GetLength(0)];
		
		for (int i=0;i<d.GetLength(0);i++){
			d[i]=Convert.ToDouble(l[i]);
		}
		return d;
	}
	
	/// <summary>
	/// Splits on '|'. Empty inner items are kept and a trailing empty item is dropped. For example,
	/// "a||b|" gives ["a","","b"]. Items are collected in a 500-slot buffer.
	/// </summary>
	public static String[] convertList(String items){
        String[] l = new String[500];
        int i = 0;
        int s;
        for (s = items.IndexOf("|");
        s >= 0; s = items.IndexOf("|")) {
            l[i++] = items.Substring(0, s);
            items = items.Substring(s + 1);
        } if (items.CompareTo("") != 0)
            l[i++] = items;
        // Empty input, or input made only of no items, gives null rather than an empty array.
        if (i == 0) return null;
        String[] d = new String[i];
        for (int j = 0; j < i; j++) {
            d[j] = l[j];
        }
        return d;

    }

    /// <summary>
    /// This method is used when reading an RR Project file from disk. To load an object definition an item is defined by each line.
    /// Each line is the definition of a part of the item.
    /// The FileBuffer class is used to read items from disk, it puts every line in the value field and it returns true
    /// When the last element has been read, it will return false, indicating so the parser that the object is completely read.
    /// Every object extends this method in order to import its specific part following the calsiscal flow:
    /// Key Value
    ///   int If the key is found it applies the conversion to the object, once it is called the base class will see that the key is not found
    ///   int On the other hand, if it is not found this class will process the key and value pairs to apply the conversion to the object
    /// </summary>
	public virtual void importLine(String key,String val){
		// Keys are compared exactly and case-sensitively. Unknown keys are ignored, so subclasses
		// call this first and then test their own keys. Flags are true only for the value "1".
		if (key.CompareTo("FNAME")==0) fieldName=val;

		if (key.CompareTo("NAME")==0) {
			name=val;
		}
		if (key.CompareTo("HEIGHT")==0) height=Util.ToDouble(val);
		if (key.CompareTo("WIDTH")==0) width=Util.ToDouble(val);
		if (key.CompareTo("X")==0) x=Util.ToDouble(val);
		if (key.CompareTo("Y")==0) y=Util.ToDouble(val);
		if (key.CompareTo("CONSTANT")==0) setConstant(val.CompareTo("1")==0);
		if (key.CompareTo("TOOLTIP")==0) tooltip=val;
		if (key.CompareTo("ACTION")==0) triggerAction=val.CompareTo("1")==0;
		if (key.CompareTo("VISIBLE")==0) visible=val.CompareTo("1")==0;
		if (key.CompareTo("SELECTAB")==0) selectable=val.CompareTo("1")==0;
		if (key.CompareTo("HTMLLINK")==0) DHTMLLink=val;


	}
	
        /// <summary>
        /// This method takes an Image and saves it in a file, it is used to create image files used for the DHTML format
        /// </summary>
    public void createFile(Image im, String file, String format) {

        // The format is matched case-insensitively. Any other format writes no file.
        if (format.ToUpper().CompareTo("JPG") == 0 || format.ToUpper().CompareTo("JPEG") == 0) im.Save(file, ImageFormat.Jpeg);
        if (format.ToUpper().CompareTo("GIF") == 0) im.Save(file, ImageFormat.Gif);
        if (format.ToUpper().CompareTo("PNG") == 0) im.Save(file, ImageFormat.Png);


    }
    }
}
