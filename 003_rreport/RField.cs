/*
 * Lays out and draws a text report field. importLine reads the field's settings, such as font,
 * colour, format, rotation, alignment and the wrap, expand and compress flags. tostring turns the
 * value into text, and printInternal splits that text into lines that fit widthpixel, optionally
 * drawing them and resizing heightpixel. print runs printInternal with painting on.
 * calculateRequiredHeight runs the same layout without painting, between pixel and cm conversions,
 * and reads the resulting height. The last layout stays in lines, and its line height stays in
 * lineFeedSize.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SELTANIA.RReport {
 public class RField:RObject {

  /// <summary>
  /// Scope codes held in totalFunctionsScope, which is set from the TOTALFUN key.
  /// </summary>
  public static int TOTAL_DEFAULT=0;
  public static int TOTAL_REPORT=1;
  public static int TOTAL_PAGE=2;
  public static int TOTAL_GROUP=3;

  public Font FontType =new System.Drawing.Font( new FontFamily("Arial") ,10);
  public Color FontColor = Color.Black;
  public bool Expand=false;
  public int totalFunctionsScope = TOTAL_DEFAULT;
  public int rotation=0;
  public bool evaluateExpression =true;
  public bool Compress=false;
  public int Align =ALIGN_LEFT;
  public string format="";
  public string dateFormat="";
  public bool multiLine=true;
  public int maxChars=0;

  /// <summary>
  /// Pixel height of one text line, measured in printInternal.
  /// </summary>
  internal int lineFeedSize=0;
  /// <summary>
  /// Lines produced by the last printInternal call; set to null at the start of each call.
  /// </summary>
  internal System.String[] lines;

/// <summary>
/// Keys only match by exact CompareTo equality, and flag keys are true only for the value "1". A
/// numeric key with non-numeric text makes Convert.ToInt32 throw.
/// </summary>
override public void importLine(string key,string val) {
 base.importLine(key,val);

  if (key.CompareTo("FCOLOR")==0) FontColor =convertColor(val);
  if (key.CompareTo("FONT")==0) FontType = convertFont(val);

  if (key.CompareTo("VALUE")==0) setdefaultValue(val);
  if (key.CompareTo("FORMAT")==0) format=val;
  if (key.CompareTo("EVAL")==0) evaluateExpression=val.CompareTo("1")==0;

  if (key.CompareTo("ROTATE")==0) {
   rotation = Convert.ToInt32(val);
   // Codes 1, 2 and 3 map to 90, 180 and 270 degrees; any other number, such as 45, is kept as
   // given.
   if (rotation==1) rotation =90;
   if (rotation==2) rotation =180;
   if (rotation==3) rotation =270;
  }

  if (key.CompareTo("ALIGN")==0)  Align= Convert.ToInt32(val);
  if (key.CompareTo("MULTILIN")==0)  multiLine=val.CompareTo("1")==0;
  if (key.CompareTo("EXPAND")==0)  Expand=val.CompareTo("1")==0;

  if (key.CompareTo("COMPRESS")==0)  Compress=val.CompareTo("1")==0;

  if (key.CompareTo("MAXCHAR")==0)  maxChars= Convert.ToInt32(val);

  if (key.CompareTo("TOTALFUN")==0)  totalFunctionsScope= Convert.ToInt32(val);
 }

/// <summary>
/// A null value falls back to defaultValue, and then to "". Each branch replaces Value with a
/// string, so the later type checks fail. For example, the value 5 with format "{0:000}" gives
/// "005".
/// </summary>
protected object tostring(object Value) {
 if (Value == null) Value= defaultValue;
 if (Value ==null) return "";

 if (Value is int)
  if (format.CompareTo("")==0)  Value= ((int) Value).ToString();
  else Value= String.Format(format,(int) Value);

 if (Value is long)
  if (format.CompareTo("")==0)  Value= ((long) Value).ToString();
  else Value= String.Format(format,(long) Value);

 if (Value is System.DateTime) {
  // The chosen format is stored in dateFormat, so later calls reuse it even if format changes.
  if (dateFormat.Length==0)  dateFormat = format;
  if (dateFormat.CompareTo("")==0)  dateFormat = "dd-MMM-yyyy";
  Value= ((System.DateTime) Value).ToString(dateFormat);
 }

 if (Value is double)
  if (format.CompareTo("")==0)  Value= ((double) Value).ToString();
  else Value= String.Format(format,(double) Value);

 if (Value is bool) Value=((bool) Value).ToString();
 
 // Any other type falls back to its own ToString.
 if (!(Value is string)) Value=((object) Value).ToString();
 return (string) Value;
}



override public void print(Graphics g,double px,double py,object Value) {
 printInternal(g,px,py,Value,true);
}

/** Calculate the required height for the field if using dynamic height 
    @param g The graphic object
    @param px horizontal coordinate
    @param py vertical coordinate
    @param Value The field value
    @return The calculated required height
*/
internal double calculateRequiredHeight(Graphics g,double px,double py,object Value) {
 // The design height is restored afterwards, so measuring does not resize the field.
 double saveHeight=height;
 double requiredHeight=0;

 // Layout works in pixels, so coordinates are converted first and converted back before height is
 // read.
 convertToPixels(resolution);
 printInternal(g,px,py,Value,false);
 convertToCM(resolution);

 requiredHeight=height;
 height = saveHeight;

 return requiredHeight;
}

/// <summary>
/// Returns how many leading characters of s fit in widthpixel. The search starts at widthpixel
/// divided by the width of "X" (at least 2) and grows the prefix until it is too wide, then returns
/// one less. For example, at 100 px with "X" 10 px wide, it tests from 10 characters up.
/// </summary>
int calculateCharsPerLine(Graphics g,string s) {
 int i=0;
 int sizeW=0;

 if (g.MeasureString(s,FontType).Width<=widthpixel) return s.Length;

 sizeW=(int) (widthpixel/g.MeasureString("X",FontType).Width);
 if (sizeW<2) sizeW=2;

 for (i=sizeW;i<s.Length;i++) {
  if (g.MeasureString(s.Substring(0,i),FontType).Width>widthpixel) {
   return i-1;
  };   
 };

 return s.Length;
}

/// <summary>
/// Each loop pass cuts one line from t. A line ends just after a newline found within sizeW
/// characters, or at sizeW characters backed up to the last space. The line is then placed,
/// optionally drawn, and the height is checked.
/// </summary>
protected void printInternal(Graphics g,double px,double py,object Value,bool paint) {
 int drawHeight;
 int idx;
 int xOffset=0;
 string lin="";
 int nlines=0;
 int sizeW=0;

 Vector resultLines=new Vector();
 
 lines=null;
 Value=tostring(Value);    
 if (Value is string) {

  lin= (string) Value;
  lin="";

  string t=(string) Value;

  // Every carriage return is removed, so only "\n" splits lines.
  int idxR=t.IndexOf("\r");
  while (idxR>=0) {
   t = t.Substring(0,idxR) + t.Substring(idxR+1);
   idxR=t.IndexOf("\r");
  };

  // "XgyT" has both ascenders and descenders, so its height covers a full line.
  drawHeight =(int) g.MeasureString("XgyT",FontType).Height;
  lineFeedSize=drawHeight;
  sizeW =calculateCharsPerLine(g,t);
  idx =(int) g.MeasureString(t,FontType).Width;
    
  // sizeW 0 means the whole text fits, so only newlines split it.
  if (widthpixel >= idx) sizeW=0;
    
  bool jumpLine=false;
  int topPos=sizeW;
  if (t.IndexOf("\n")>=0) 
   if (t.IndexOf("\n")<=sizeW || sizeW==0) {
    jumpLine=true;
    topPos=t.IndexOf("\n") + 1;
   };

  // A width above the text length stops the first pass wrapping by width; sizeW is recomputed
  // after each cut.
  if (!multiLine) sizeW=t.Length +1;

  while (true) {

   if ((t.Length>sizeW && sizeW>0) || jumpLine) {
    lin=t.Substring(0,topPos);
   
    if (jumpLine) { 
     t=t.Substring(lin.Length);
     // The cut line keeps its trailing newline.
     if (lin.Length>0) lin=lin.Substring(0);
    } else  {
     // The line breaks after the last space, which stays on it. For example, "hello world f"
     // becomes "hello world ". With no space after index 0, the cut is hard.
     if (lin.LastIndexOf(" ")>0) lin = lin.Substring(0, lin.LastIndexOf(" ") + 1);
     t=t.Substring(lin.Length);
    };

    sizeW =calculateCharsPerLine(g,t);
    jumpLine=false;
    topPos=sizeW;
    if (t.IndexOf("\n")>=0) 
     if (t.IndexOf("\n")<=sizeW || sizeW==0) {
      topPos=t.IndexOf("\n") + 1;
      jumpLine=true;
     };
   } else {
    lin=t;
    t="";
   };

   idx=(int) g.MeasureString( lin ,FontType).Width;
   if(widthpixel >=idx) {
    xOffset= (widthpixel - idx)/2;
    if (Align==ALIGN_RIGHT) xOffset= widthpixel - idx -4;
    if (Align==ALIGN_LEFT) xOffset= 4;
   } else {
    xOffset = 4;
   };
   
   nlines++;

   resultLines.addElement(lin);

   if (paint) 
    if (rotation==0) {
     using (SolidBrush brush=new SolidBrush(FontColor))
      g.DrawString( lin,FontType,brush,
                     (float)((int)px + xOffset),(float)(int)(py +drawHeight*(nlines-1)) );
    } else {
      // Rotated lines are passed one line lower than unrotated ones, at nlines rather than
      // nlines-1.
      rotateText(g,lin,(int)px+xOffset,(int)(py +drawHeight*(nlines)),0);    
    };
   
   if (t.CompareTo("")==0) break;
                
   if (!Expand && heightpixel < drawHeight*(nlines+1)) {
    break;
   };

   // With Expand, the height grows to hold one more line.
   if (heightpixel < drawHeight*(nlines+1)) heightpixel= drawHeight*(nlines+1);
  };

  // Compress shrinks the height to the used lines plus one spare line. For example, 2 lines at 15
  // px in a height of 100 gives 45.
  if (Compress && heightpixel > drawHeight*(nlines+1)) heightpixel = drawHeight*(nlines+1);

  lines=new string[resultLines.size()];
  for (int i=0;i<resultLines.size();i++)
   lines[i]= (string) resultLines.elementAt(i);
 } 
}

private void rotateText(Graphics g,string lin,int x,int y,int fontHeight) {
}
}
}
