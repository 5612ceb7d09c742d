/*
 * Lays out and draws a text value inside a fixed box. The value is turned into a string using the
 * format settings, split into pieces that fit the pixel width, preferring breaks at newlines and
 * spaces, and drawn one line height apart with left, right or centred alignment.
 * calculateRequiredHeight runs the same layout without drawing, so the caller learns the height
 * once Expand or Compress has changed heightpixel. The pieces of the last layout are kept in
 * lines.
 */
using System;
using System.Drawing;

namespace SELTANIA.RReport
{
/// <summary>
/// Field Class
/// </summary>
	public class RField:RObject {
		/// <summary>
		/// Scope codes for totalFunctionsScope, which is read from the TOTALFUN key as a number.
		/// </summary>
		public static int TOTAL_DEFAULT=0;
		public static int TOTAL_REPORT=1;
		public static int TOTAL_PAGE=2;
		public static int TOTAL_GROUP=3;
public    Font FontType=new Font(new FontFamily("Arial"),10);
public    Color  FontColor=Color.Black;
public    bool multiLine=true;
public    bool Expand=false;
public int totalFunctionsScope=TOTAL_DEFAULT;
public int rotation=0;
public    int maxChars=0;
public	  bool evaluateExpression=true;
public    bool Compress=false;
public 	  int Align=RObject.ALIGN_LEFT;
public string format="";
public string dateFormat="";
internal int lineFeedSize=0;
internal string []lines=null;

public RField(){}

public override void importLine(string key, string val){
	base.importLine(key,val);
    if (key.CompareTo("FCOLOR")==0) this.FontColor=convertColor(val);
    if (key.CompareTo("FONT")==0) this.FontType=convertFont(val);
    if (key.CompareTo("VALUE")==0) this.setdefaultValue(val);
    if (key.CompareTo("FORMAT")==0) this.format=val;
    if (key.CompareTo("EVAL")==0) this.evaluateExpression=val.CompareTo("1")==0;
    // Codes 1, 2 and 3 become 90, 180 and 270 degrees; any other number is kept as given.
    if (key.CompareTo("ROTATE")==0){ rotation=Convert.ToInt32(val);
                                     if (rotation==1) rotation=90;
                                     if (rotation==2) rotation=180;
                                     if (rotation==3) rotation=270;
                                    }
	if (key.CompareTo("ALIGN")==0) this.Align=Convert.ToInt32(val);
	if (key.CompareTo("MULTILIN")==0) this.multiLine=(val.CompareTo("1")==0);
	if (key.CompareTo("EXPAND")==0) this.Expand=(val.CompareTo("1")==0);
	if (key.CompareTo("COMPRESS")==0) this.Compress=(val.CompareTo("1")==0);
	if (key.CompareTo("MAXCHAR")==0) this.maxChars=Convert.ToInt32(val);
	if (key.CompareTo("TOTALFUN")==0) this.totalFunctionsScope=Convert.ToInt32(val);
}

/// <summary>
/// Example: the double 1234.5 with format {0:N2} gives 1,234.50 in a culture with comma grouping.
/// With no format, int, long and double use plain ToString.
/// </summary>
protected object tostring(object Value){
	if (Value==null) Value=defaultValue;
	if (Value==null) return "";

	if (Value is int){
		if (format.CompareTo("")==0) Value= ((int)Value).ToString();
		else Value=String.Format(format, (int)Value);
	}
	if (Value is long){
		if (format.CompareTo("")==0) Value = ((long)Value).ToString();
		else Value=String.Format(format, (long)Value);
	}
	if (Value is DateTime){
		// The date pattern falls back to format and then to dd-MMM-yyyy, and the fallback stays in
		// dateFormat for later values.
		if (dateFormat.Length == 0) dateFormat = format;
		if (dateFormat.CompareTo("") == 0) dateFormat = "dd-MMM-yyyy";
		Value = ((DateTime)Value).ToString(dateFormat);
	}
	if (Value is double){
		if (format.CompareTo("")==0) Value = ((double)Value).ToString();
		else Value=String.Format(format, (double)Value);
	}
	if (Value is bool){
		Value = ((bool)Value).ToString();
	}
	if (!(Value is String)){
		Value=Value.ToString();
	}

	return (string)Value;
}

public override void print(Graphics g, double px, double py, object Value){ printInternal(g,px,py,Value,true);}

/// <summary>
/// Runs the layout in pixels without drawing and reads height after converting back. It restores
/// the original height before returning the measured one.
/// </summary>
internal double calculateRequiredHeight(Graphics g, double px, double py, object Value){
	double oht=this.height;
	double cht=0;
	this.convertToPixels(resolution);
	printInternal(g, px,py,Value,false);
	this.convertToCM(resolution);
	cht=this.height;
	this.height=oht;
	return cht;
}

		/// <summary>
		/// Returns how many leading characters fit in widthpixel. Starting from the width divided
		/// by the width of X, with a minimum of 2, the prefix grows until it is wider than the
		/// field. Example: a 100-pixel field and a 10-pixel X start the search at 10 characters.
		/// </summary>
		private int calculateCharsPerLine(Graphics g, string s){
			SizeF t;
			t=g.MeasureString(s,FontType);
			if (t.Width<= widthpixel) return s.Length;
			int res = (int)(widthpixel / g.MeasureString("X", FontType).Width);
			if (res<2) res=2;
			for (int i=res; i<s.Length; i++){
				t=g.MeasureString(s.Substring(0,i), FontType);
				if (t.Width>widthpixel) return i-1;
			}
			return s.Length;
		}

protected void printInternal(Graphics g, double px, double py, object Value, bool paint){
	int height, width; 
	int tx=0;
	string rem, restval; int lpp=0;
	int linesCount=0;
	Vector printLines=new Vector();
	lines=null;

	Value=tostring(Value);
	if (Value is string){
		restval = (string)Value;
		int t;
		// ------------- remove carriage returns
		t=restval.IndexOf("\r");
		while (t>=0){
			restval=restval.Substring(0, t)+restval.Substring(t+1);
			t=restval.IndexOf("\r");
		}
		// -----------------------
		height = (int)g.MeasureString("XgyT",FontType).Height;
		lineFeedSize=height;
		lpp = calculateCharsPerLine(g, restval);		
		width = (int)g.MeasureString(restval,FontType).Width;
		// if the text fits in the field, do not split it.
		if (widthpixel>=width) lpp=0;
		
		// do not process lines if the length is less than lpp.
		bool ext=false;
		int len=lpp;
		// A newline within the first lpp characters, or anywhere when the text is not cut by
		// width, ends the first piece there; the piece keeps its newline.
		if (restval.IndexOf("\n")>=0){
			if (restval.IndexOf("\n")>lpp && lpp!=0){
			}else{
				ext=true;
				len=restval.IndexOf("\n")+1;
			}
		}
		// For single-line fields the first piece is not cut by width.
		if (!multiLine) lpp=restval.Length+1;

		while (true){
			if ((restval.Length>lpp && lpp>0) || ext){
				// check for the last carriage return character in the line
				rem=restval.Substring(0,len);
				if (ext){ 
					restval=restval.Substring(rem.Length);
					if (rem.Length>0) rem=rem.Substring(0);
				}else{
					// else, read the lpp characters of the line
					// and check that it is not cutting a word
					// simple check for split words:
					if (rem.LastIndexOf(" ")>0)
						rem=rem.Substring(0,rem.LastIndexOf(" ")+1);
					restval=restval.Substring(rem.Length);
				}
				lpp = calculateCharsPerLine(g, restval);		
				// check if there is a carriage return in the remaining text
				ext=false;
				len=lpp;
				if (restval.IndexOf("\n")>=0){
					if (restval.IndexOf("\n")>lpp && lpp!=0){
					}else{
						len=restval.IndexOf("\n")+1;
						ext=true;
					}
				}
			}else{
				rem=restval;
				restval="";
			}
			width = (int) g.MeasureString(rem, FontType).Width;
			if (widthpixel>=width){
				// Text is centred by default. Left and right alignment keep a 4-pixel margin, and
				// text wider than the field starts at the left margin.
				tx= (widthpixel-width)/2;
				if (Align==RObject.ALIGN_RIGHT) tx = widthpixel - width - 4;
				if (Align==RObject.ALIGN_LEFT) tx = 4;
			}else{
				tx=4;
			}
			linesCount++;
			printLines.addElement(rem);
			if (paint){
				if (rotation==0)
					using (SolidBrush brush=new SolidBrush(FontColor))
						g.DrawString(rem, FontType, brush, (int)px+tx, (int)py+height*(linesCount-1));
				else
					rotateText(g, rem, (int)px+tx, (int)py+height*(linesCount), 0);
			}
			if (restval.CompareTo("")==0) break;
			// Stops once another line would not fit in heightpixel, unless Expand is set, in which
			// case the box grows. Example: 15-pixel lines in a 40-pixel box stop after two lines,
			// since the check then needs 45.
			if (!Expand && heightpixel < height*(1+linesCount)) break;
			if (heightpixel<height*(1+linesCount)) heightpixel=height*(1+linesCount);       
		} // end while
		if (Compress && heightpixel>height*(1+linesCount)) heightpixel=height*(1+linesCount);	// compress the height if size is too big

		lines=new string[printLines.size()];
		for (int lc=0; lc<printLines.size(); lc++){
			lines[lc]=(string)printLines.elementAt(lc);
		}
	}
}
	private void rotateText(Graphics g, string lin, int x, int y, int fontHeight){
	}
}
}
