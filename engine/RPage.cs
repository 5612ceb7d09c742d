namespace SELTANIA.RReport {
  using System;
  using System.Drawing;

 
  // RPage is used to store information about report pages
  public class RPage {
    private Vector ObjectsInstances=new Vector();
    internal bool finishPage=false;

    internal int printAtX;
    internal int printAtY;
    internal double printScale;
    
    internal double currentX=0;
    internal double currentY=0;
    
    internal double mWidth=0;
    internal double mHeight=0;

    // delayed item is an element printed at the begining of the area but depends on the area's height
    private RObjectInstance itemDelayed=null;
    
    private int mResolution;
    private PDFLayer mPdfLayer;
    private DHTMLLayer mDHtmlLayer;

    internal RPage(int w,int h,int resolution,PDFLayer pdfLayer,DHTMLLayer DHtmlLayer) {
     mResolution = resolution;
     mPdfLayer= pdfLayer;
     mDHtmlLayer= DHtmlLayer;
     mWidth=w;
     mHeight=h;
    }
    
    // return the object present at the specified location (cm)
    public RObjectInstance findObjectAt(double x,double y) {
     // Scans from the last added object back, so where objects overlap the most recently printed
     // one is returned. Edges count as inside.
     for (int i=ObjectsInstances.size()-1;i>=0;i--) {
      RObjectInstance ob = (RObjectInstance) ObjectsInstances.elementAt(i);
      if (ob.getRObject().selectable && ob.visible) {
      if (ob.mX<=x && ob.mX+ob.mWidth>=x
      && ob.mY<=y && ob.mY+ob.mHeight>=y) return ob;
     };
    };
    
    return null;
   }
    
   // return the objects present printed in the page
   public Vector getRObjectInstances() {return ObjectsInstances;}

   // return the objects present printed in the page for an specific area instance
   public Vector getRObjectInstancesByArea(long areaRepetitionId) {
      // Builds a new Vector in page order; changing it leaves the page untouched.
      Vector main=new Vector();
      for (int i=0;i<ObjectsInstances.size();i++)
       if (((RObjectInstance) ObjectsInstances.elementAt(i)).getAreaRepetitionId()== areaRepetitionId) 
        main.addElement(ObjectsInstances.elementAt(i));
      return main;
   }

   // return the first element located in current group that has the specified name
   public RObjectInstance getRObjectInstancesByName(long areaRepetitionId,String name) {
    Vector vect = getRObjectInstancesByArea(areaRepetitionId);
    
    // CompareTo on strings is culture-sensitive.
    for (int i=0;i<vect.size();i++)
     if (((RObjectInstance) vect.elementAt(i)).mRepObject.name.CompareTo(name)==0) 
      return ((RObjectInstance) vect.elementAt(i));
    
    return null;
   }


   internal void ElementPrint(Graphics g,RObjectInstance Ele,bool noexport) {
    Ele.print(g,noexport,mResolution,mPdfLayer,mHeight,mDHtmlLayer);
   }

   // print the item specified for the delayed print
   internal void printDelayedItem(Graphics g) {
    // A delayed item must have been set first, since addObjectInstance dereferences it; it is then
    // stored and printed like any other object.
    addObjectInstance(itemDelayed,false,g);
   }
   
   // return the item specified for the delayed print
   internal RObjectInstance getDelayedItem() {
    return itemDelayed;
   }

   internal void addObjectInstance(RObjectInstance item,bool delayed,Graphics PageGraphics) {
    // A delayed item is only held, neither stored nor printed, but it still moves the current
    // position to its bottom-right corner.
    if (delayed) {
     itemDelayed = item;
     currentX = item.mX + item.mWidth;
     currentY = item.mY + item.mHeight;
    } else {
     ObjectsInstances.addElement(item);
     // Reset on every add, so finishPage stays true only while the last object added is a page
     // break.
     finishPage = false;
     if (item.mRepObject is RPageBreak) finishPage=true; 
     else ElementPrint(PageGraphics,item, false);
     currentX = item.mX + item.mWidth;
     currentY = item.mY + item.mHeight;
    };
   }
   
   // redraw the objects instances
   internal void rePrint(Graphics g) {
    // Passes noexport as true; the export methods below pass false.
    for (int i=0;i<ObjectsInstances.size();i++)
     ElementPrint(g, (RObjectInstance) ObjectsInstances[i], true);
   }
   
   internal void exportPDF(Graphics g,PDFLayer PdfLayer) {
    for (int i=0;i<ObjectsInstances.size();i++) {
     // Replaces the page's layer for later prints too; with no objects the old layer is kept.
     mPdfLayer =PdfLayer;
     ElementPrint(g, (RObjectInstance) ObjectsInstances[i], false);
    };
   }

   internal void exportHtml(Graphics g,DHTMLLayer htmlLayer) {
    for (int i=0;i<ObjectsInstances.size();i++) {
     mDHtmlLayer =htmlLayer;
     ElementPrint(g, (RObjectInstance) ObjectsInstances[i], false);
    };
   }
 }
}
