/*
 * Holds a line's type code, width and colour, with getters and setters. RLine and RRectangle read
 * it, and the type is compared against the LINE_ codes.
 */
namespace SELTANIA.RReport {
  using System.Drawing;

 public class RLineStyle {
  public static int LINE_NORMAL=1;
  public static int LINE_DASHED=2;
  public static int LINE_DOTS=3;

  internal int lineType;
  internal int Width;
  internal Color Color;

   public RLineStyle(int width,Color c,int t) {
    lineType=t;
    Width=width;
    Color=c;
   }
   
   public int getType() {return lineType;}
   public void setType(int t) {lineType=t;}
   
   public Color getColor() { return Color;}
   public void setColor(Color c) {Color=c;}
   
   public int getWidth() {return Width;}
   public void setWidth(int f) {Width=f;}
 }
}
