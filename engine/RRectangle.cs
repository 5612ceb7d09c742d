/*
 * Draws a rectangle element: an optional fill in fillColor, then an outline in Style's colour,
 * both one pixel short in width and height. convertToPixels recomputes heightpixel from the
 * absolute bottom edge.
 */
namespace SELTANIA.RReport {
 using System;
 using System.Drawing;
 public class RRectangle: RObject {
  public RLineStyle Style = new RLineStyle(1,Color.Black,RLineStyle.LINE_NORMAL);
  public Color color = Color.Black;

  public Color fillColor = Color.White;
  public bool fill =false;
 
  public RRectangle() {
    constant=true;
  }
   
  override public void print(Graphics g,double px,double py,object Value) {  
    if (fill) {
     using (SolidBrush brush = new SolidBrush(fillColor))
      g.FillRectangle( brush, new Rectangle((int) px,(int)py,widthpixel-1,heightpixel -1));
    };
    
    if (Style==null) return;    
    // The outline uses only Style's colour, with the Pen default 1-pixel width.
    using (Pen pen = new Pen(Style.Color))
     g.DrawRectangle( pen, new Rectangle((int) px,(int)py,widthpixel-1,heightpixel -1));
   }


   override public void importLine(string key,string val) {
    base.importLine(key,val);

    if (key.CompareTo("FCOLOR")==0) fillColor = convertColor(val);
    if (key.CompareTo("COLOR")==0) {
      color = convertColor(val);
      Style.setColor( convertColor(val));
    };
    if (key.CompareTo("FILL")==0)  fill = val.CompareTo("1") ==0;
    if (key.CompareTo("STYLE")==0)  Style.setType( Convert.ToInt32(val));
    if (key.CompareTo("SWIDTH")==0)  Style.setWidth( (int) Util.ToDouble(val));
   }


   override public void convertToPixels(int r) {
    base.convertToPixels(r);
    // The bottom edge is computed as floor of (y+height)*resolution, which ties it to the absolute
    // bottom rather than to a rounded height alone.
    heightpixel=(int) Math.Floor((y + height)*resolution)- ypixel;
   }
  }
}
