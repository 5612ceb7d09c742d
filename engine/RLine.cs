/*
 * Draws a line element. print picks the endpoints from the element's pixel box and lineDirection.
 * drawLineWithStyle draws a solid line directly or splits it into dash or dot segments. Each
 * stroke goes through drawSimpleLine, which thickens wide lines with extra offset strokes.
 * importLine sets the colour, style type, width and direction.
 */
namespace SELTANIA.RReport {

using System;
using System.Drawing;
using System.Drawing.Drawing2D;

 public class RLine: RObject {
  /// <summary>
  /// Direction codes: USERDEFINED runs from top-left to bottom-right and USERDEFINED2 from
  /// bottom-left to top-right. HORIZONTAL and VERTICAL zero the box's height or width.
  /// </summary>
  public static int USERDEFINED=0;
  public static int USERDEFINED2=3;
  public static int HORIZONTAL=1;
  public static int VERTICAL=2;

  public RLineStyle Style = new RLineStyle(1,Color.Black,RLineStyle.LINE_NORMAL);
  public Color color = Color.Black;
  public int lineDirection=0;
  
   public RLine() {
    constant=true;
   }

   internal void drawSimpleLine(Graphics g,int x1, int y1, int x2, int y2) {
            // Compositing is set to SourceOver for drawing and restored on both branches.
            CompositingMode saveComposite = g.CompositingMode;
            g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;

            int width = 1;
        
            // The pen takes the colour field and Style's width, and is dashed or dotted according
            // to the style type.
            Pen pen = new Pen(color,(float) Style.Width);
            if (Style.getType() == RLineStyle.LINE_DASHED) 
             pen.DashStyle=DashStyle.Dash;
            else if (Style.getType() == RLineStyle.LINE_DOTS) 
             pen.DashStyle=DashStyle.Dot;
        
            width = Style.getWidth();
   
            // Set stroke width
            if (width < 1) width = 1;
        
            g.DrawLine( pen,x1,y1,x2,y2);
            
            if (width==1) g.CompositingMode = saveComposite;
            else {
             if (width > 1) {
              //create the line as a polygon   
              int addw = 0;
              int addh = 0;
              int ysize=System.Math.Abs(y2-y1);
              int xsize=System.Math.Abs(x2-x1);
              // cosine compares the line with the horizontal. Lines within 60 degrees of it
              // (cosine above 0.5) get extra strokes shifted in y; steeper lines get them shifted
              // in x. A horizontal line shifts in y and a vertical one in x.
              double l=Math.Sqrt(ysize*ysize + xsize*xsize);
              double cosine=xsize/l;
              addh = 1;
              addw = 0;
              if (cosine > Math.Cos(3.1415/3)) {
               addh = 0;
               addw = 1;
              }
              if (cosine > Math.Cos(3.1415/6)) {
               addh = 0;
               addw = 1;
              }
            
              int dir=1;
              int cont=0;
              
              // Extra strokes alternate sides. For width 4, the offsets are +1, -1, +2.
              for (int i = 2; i <= width; i++) {
               if (dir==1) cont++;
               g.DrawLine( pen,x1+dir*addh*cont,y1+dir*addw*cont,x2+dir*addh*cont,y2+dir*addw*cont);
               dir=dir*(-1);
              }
             }
             g.CompositingMode = saveComposite;  
            }    
            pen.Dispose();
   }
   
   /** function to superimpose lines with patterns */
   internal void drawLineWithStyle( Graphics g,int x1, int y1, int x2, int y2) {
     // Solid lines need no segmenting.
     if (Style.getType() == RLineStyle.LINE_NORMAL ) { 
      drawSimpleLine(g,x1,y1,x2,y2);
      return;
     };
      
     // Dashes are 10 px drawn and 10 px blank; dots are 1 px drawn and 5 px blank.
     int iPixLength =10;
     int iPixWhite = 10;
     
     if (Style.getType() == RLineStyle.LINE_DOTS ) { 
      iPixLength =1;
      iPixWhite = 5;
     };
     
     int ysize=System.Math.Abs(y2-y1);
     int xsize=System.Math.Abs(x2-x1);
     double l=Math.Sqrt(ysize*ysize + xsize*xsize);
     double cosine=xsize/l;
     double sine=ysize/l;
     
     int dirx=1;
     int diry=1;
     if (x2<x1) dirx=-1;
     if (y2<y1) diry=-1;
     
     int x4=0,y4=0,x3=0,y3=0;
     int cont=0;
     
     for (;;) {
      // The segment runs from distance cont to cont+iPixLength along the line, projected with
      // cosine and sine and signed by direction. Its end is clipped to the endpoint, and the loop
      // ends once a start passes it. For example, a 25 px dashed horizontal line gives 0-10 and
      // 20-25, then stops at 40.
      y4 = (int) (sine*(cont+iPixLength))*diry;
      x4 = (int) (cosine*(cont+iPixLength))*dirx;
      y3 = (int) (sine*cont)*diry;
      x3 = (int) (cosine*cont)*dirx;
               
      if (xsize< Math.Abs(x3)) {
       // end while, line drawn  
       return;
      };
         
      if (ysize< Math.Abs(y3)) {
       // end while, line drawn  
       return;
      };
      if (xsize< Math.Abs(x4)) x4=xsize*dirx;
      if (ysize< Math.Abs(y4)) y4=ysize*diry;
      drawSimpleLine( g,x1+x3,y1+y3,x1+x4,y1+y4);
      cont=cont+ iPixLength+iPixWhite;
     };
  }
    
    
   override public void print(Graphics g,double px,double py,object Value) {
  
    // Works from the pixel box, so convertToPixels must have run first.
    int h =  heightpixel;
    int w =  widthpixel;
   
    if (lineDirection== HORIZONTAL) h = 0;
    if (lineDirection== VERTICAL) w = 0;
    
    // USERDEFINED2 starts at the box's bottom-left and rises to the top-right.
    if (lineDirection==USERDEFINED2) drawLineWithStyle( g,(int) px,(int) py + h, (int) px + w, (int)py  );
    else drawLineWithStyle( g,(int) px,(int) py, (int) px + w,(int) py + h  );
   }
   
   override public void importLine(string key,string val) {
    base.importLine(key,val);
    // Colour is stored in both Style and color; the pen uses color.
    if (key.CompareTo("COLOR")==0) {
     Style.setColor( convertColor(val)); 
     color=convertColor(val); 
    };
    if (key.CompareTo("STYLE")==0)  Style.setType( Convert.ToInt32(val));
    if (key.CompareTo("SWIDTH")==0) Style.setWidth( Convert.ToInt32(val)); 
    if (key.CompareTo("DIR")==0) lineDirection = Convert.ToInt32(val);
   }

 }
}
