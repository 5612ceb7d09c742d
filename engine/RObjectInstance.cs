/*
 * Records one placement of a report object on a page: its position in cm, its value and its area
 * id. It also keeps per-instance copies of tooltip, visibility, font and colours. The constructor
 * snapshots these from the shared RObject. print writes them back before drawing, since one object
 * serves many instances. print then converts to pixels, draws, optionally exports to PDF and
 * DHTML, converts back to cm and records the printed size.
 */
namespace SELTANIA.RReport {

 using System;
 using System.Drawing;

  // RObjectInstance is used to store information about visual objects printed
  public class RObjectInstance {
   /// <summary>
   /// Position in cm; print multiplies it by resolution to get pixels.
   /// </summary>
   internal double mX;
   internal double mY;
   internal double mWidth;
   internal double mHeight;
   internal RObject mRepObject;
   internal object mValue;
   internal string tooltip="";
   
   public bool visible=true;
 
   internal Font FontType;
   internal Color FontColor;
   internal Color FillColor;
  
   // id of the area instance
   private long areaId;

   /// <summary>
   /// Which attributes are snapshotted depends on the object's type.
   /// </summary>
   internal RObjectInstance(double x,double y,RObject RepObject,object Value,long area) {
    areaId=area;
    mX=x;
    mY=y;
    mRepObject=RepObject;
    mValue=Value;
    tooltip = RepObject.tooltip;
    visible = RepObject.visible;
    if (RepObject is RCombo) {
     FontType = ((RCombo) RepObject).FontType;
     FontColor = ((RCombo) RepObject).FontColor;
    };
    if (RepObject is RField) {
     FontType = ((RField) RepObject).FontType;
     FontColor= ((RField) RepObject).FontColor;
    };
    if (RepObject is RRectangle) {
     FillColor = ((RRectangle) RepObject).fillColor;
    };
   }
    
   internal void print(Graphics g,bool noexport,int resolution,
                        PDFLayer pdfLayer,double pageHeight,DHTMLLayer DHtmlLayer)
   {
    // Invisible instances draw nothing and keep their previous size.
    if (!visible) return;
    
    
    double origHeight=0;
    mRepObject.tooltip=tooltip;
    // propagate element specific instance atributtes
    if (mRepObject is RCombo) {
     ((RCombo) mRepObject).FontType = FontType;
     ((RCombo) mRepObject).FontColor = FontColor;
    };
    if (mRepObject is RField) {
     ((RField) mRepObject).FontType = FontType;
     ((RField) mRepObject).FontColor= FontColor;
    };
    if (mRepObject is RRectangle) {
     ((RRectangle) mRepObject).fillColor= FillColor;
    };
    
    // Printing can change height, for example when a field expands. The original is restored at
    // the end so the next instance starts from the design height.
    origHeight=mRepObject.height;
    
    mRepObject.convertToPixels(resolution);
    mRepObject.print(g, mX * resolution ,mY * resolution, mValue);
    
    // When noexport is true the export layers are skipped.
    if (!noexport) {
     if (pdfLayer!=null) 
      pdfLayer.print(mRepObject,System.Math.Floor(mX * resolution ),
                         pageHeight - System.Math.Floor(mY * resolution), mValue);
     if (DHtmlLayer!=null) 
      DHtmlLayer.print(mRepObject,System.Math.Floor(mX * resolution ),
                         pageHeight - System.Math.Floor(mY * resolution), mValue);
    };
    
    mRepObject.convertToCM(resolution);
    // The printed size is kept for hit testing and for the page's current position.
    mWidth=mRepObject.width;
    mHeight=mRepObject.height;
    mRepObject.height=origHeight;
   }
   
   public object getValue() {return mValue;}
   public RObject getRObject() { return mRepObject;}

   // full area repetition identifier of the area instance
   public long getAreaRepetitionId() {return areaId;}
   
   // base area (without repetition identifier) of the area instance
   public RArea getArea() {return mRepObject.area;}
   
   }
}
