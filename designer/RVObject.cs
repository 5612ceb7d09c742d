/*
 * Each instance is a designer panel for one report object. It keeps its geometry twice: as pixel
 * fields (xpixels, ypixels, wpixels, hpixels) used for painting and mouse work, and on an RObject
 * in report units. The setProp* setters and updateCM convert between the two through the report's
 * resolution. The mouse handlers share static drag state with every other instance: mouseDown arms
 * a drag or a resize, mouseMoved starts the drag past a small threshold and asks the owning area
 * to move or resize all selected objects, and mouseUp snaps to the grid and refreshes the
 * properties form. importLine and export read and write the object as KEY=value lines.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SELTANIA.RReport;

namespace SELTANIA.RReportVB {

  // base class for composite RReport objects

  public class RVObject : Panel {

    /// <summary>
    /// These flags are static, so they are shared by every instance: only one drag can be in
    /// progress across all objects.
    /// </summary>
    public static bool dragging = false;
    public static bool startDragging = false;
    /// <summary>
    /// Assigned in mouseDown whenever a drag is armed.
    /// </summary>
    public static RVObject draggedObject = null; // used to set the dragging object in dragging.

    /// <summary>
    /// A single properties form is shared by every object; setObject switches which object it
    /// edits.
    /// </summary>
    internal static propertiesForm propertiesF = new propertiesForm();

    /// <summary>
    /// Shared by all subclasses, because it is static in the base class.
    /// </summary>
    private static int nextnumber = 1; // number to assign in window name (unique name)
    private static Cursor defCursor= Cursors.Default;

    /// <summary>
    /// Set by the hover logic in mouseMoved and passed to area.resizeSelected; each is true when
    /// its axis is being resized.
    /// </summary>
    private bool resizeIncx;   // used for resizing on an axis (standard view 16 pixels form the edge not
    private bool resizeIncy;   // to confuse with a resize lower right


    public RVArea area;


    /// <summary>
    /// The pixel geometry below is what OnPaint applies to Location and Size. The defaults give a
    /// 50 by 20 pixel box at the origin.
    /// </summary>
    internal bool selected=false;
    /// <summary>
    /// Set while the pointer hovers in a resize zone; the next mouseDown turns it into an actual
    /// resize.
    /// </summary>
    private bool startResizing=true;
    internal bool resizing=true;
    internal double wpixels=50d;
    internal double hpixels=20d;
    internal double xpixels=0d;
    internal double ypixels=0d;

    /// <summary>
    /// Side length in pixels of the corner handles and depth of the edge zone that starts a resize;
    /// also the x offset of the drawn name.
    /// </summary>
    internal int selectRec=4;

    internal SELTANIA.RReport.RObject robject=new SELTANIA.RReport.RObject();

    internal bool DBAware=false;

    /// <summary>
    /// Press point in this panel's coordinates, used for the drag threshold and the move offsets.
    /// </summary>
    internal int startDragx=0;
    internal int startDragy=0;
    /// <summary>
    /// Last pointer position recorded for resizing; each resize step is measured from here.
    /// </summary>
    internal int resizex=0;
    internal int resizey=0;

    internal bool drawBorder=true;
    internal bool drawName=true;

    // now for the menu

    private ContextMenu popup=new ContextMenu();
    private MenuItem editMenu=new MenuItem();
    private MenuItem copyMenu=new MenuItem();
    private MenuItem cutMenu=new MenuItem();
    private MenuItem pasteMenu=new MenuItem();
    private MenuItem sendBackMenu=new MenuItem();
    private MenuItem sendFrontMenu=new MenuItem();
    private MenuItem alignMenu=new MenuItem();
    private MenuItem resizeMenu=new MenuItem();
    private MenuItem alignLeftMenu=new MenuItem();
    private MenuItem alignRightMenu=new MenuItem();
    private MenuItem alignTopMenu=new MenuItem();
    private MenuItem alignBottomMenu=new MenuItem();
    private MenuItem resizeHigherMenu=new MenuItem();
    private MenuItem resizeNarrowMenu=new MenuItem();
    private MenuItem resizeWidthMenu=new MenuItem();
    private MenuItem resizeShortMenu=new MenuItem();


    /// <summary>
    /// Builds the context menu, routes every item to menu_actionPerformed, hooks the mouse handlers
    /// and gives the object a numbered default name.
    /// </summary>
    public RVObject() {
    editMenu.Text="properties";
    copyMenu.Text="copy (CRLT-C)";
    cutMenu.Text="cut (CRLT-X)";
    pasteMenu.Text="paste (CRLT-V)";
    sendBackMenu.Text="send to Back";
    sendFrontMenu.Text="bring to Front";
    alignMenu.Text="align";
    resizeMenu.Text="resize";
    alignLeftMenu.Text="left";
    alignRightMenu.Text="right";
    alignTopMenu.Text="top";
    alignBottomMenu.Text="bottom";
    resizeHigherMenu.Text="tallest";
    resizeNarrowMenu.Text="narrowest";
    resizeWidthMenu.Text="widest";
    resizeShortMenu.Text="shortest";

    // set the defaults
    BackColor=Color.White;

    MouseDown+=new MouseEventHandler(this.mouseDown);
    MouseUp+=new MouseEventHandler(this.mouseUp);
    MouseMove+=new MouseEventHandler(this.mouseMoved);
    MouseLeave+=new EventHandler(this.mouseExit);

    Location=new Point(0, 0);
    Size=new Size(10, 10);


    popup.MenuItems.Add(editMenu);
    popup.MenuItems.Add(copyMenu);
    popup.MenuItems.Add(cutMenu);
    popup.MenuItems.Add(pasteMenu);
    popup.MenuItems.Add(sendFrontMenu);
    popup.MenuItems.Add(sendBackMenu);
    popup.MenuItems.Add(alignMenu);
    popup.MenuItems.Add(resizeMenu);

    ContextMenu=popup;
    alignMenu.MenuItems.Add(alignLeftMenu);
    alignMenu.MenuItems.Add(alignRightMenu);
    alignMenu.MenuItems.Add(alignTopMenu);
    alignMenu.MenuItems.Add(alignBottomMenu);
    resizeMenu.MenuItems.Add(resizeHigherMenu);
    resizeMenu.MenuItems.Add(resizeNarrowMenu);
    resizeMenu.MenuItems.Add(resizeWidthMenu);
    resizeMenu.MenuItems.Add(resizeShortMenu);

    alignLeftMenu.Click+=new EventHandler(this.menu_actionPerformed);
    alignRightMenu.Click+=new EventHandler(this.menu_actionPerformed);
    alignTopMenu.Click+=new EventHandler(this.menu_actionPerformed);
    alignBottomMenu.Click+=new EventHandler(this.menu_actionPerformed);
    resizeHigherMenu.Click+=new EventHandler(this.menu_actionPerformed);
    resizeNarrowMenu.Click+=new EventHandler(this.menu_actionPerformed);
    resizeWidthMenu.Click+=new EventHandler(this.menu_actionPerformed);
    resizeShortMenu.Click+=new EventHandler(this.menu_actionPerformed);
    editMenu.Click+=new EventHandler(this.menu_actionPerformed);
    cutMenu.Click+=new EventHandler(this.menu_actionPerformed);
    copyMenu.Click+=new EventHandler(this.menu_actionPerformed);
    pasteMenu.Click+=new EventHandler(this.menu_actionPerformed);
    sendBackMenu.Click+=new EventHandler(this.menu_actionPerformed);
    sendFrontMenu.Click+=new EventHandler(this.menu_actionPerformed);
    String s=this.GetType().Name;
    if (s.IndexOf("SELTANIA.RReportVB.")==0) s=s.Substring(24,s.Length); // chop into just the object name
    // The name is the type name plus the shared counter, so the third object created of any
    // subclass gets the suffix 3.
    robject.name=s+nextnumber;
    nextnumber++;

    }



    public bool getDBAware() {
    return DBAware;
    }

    public String getPropName() {

      return robject.name;
    }
    public double getPropX() {
      return robject.x;
    }
    public double getPropY() {
      return robject.y;
    }
    public double getPropWidth() {
      return robject.width;
    }
    public double getPropHeight() {
      return robject.height;
    }
 //---------------------------------------------


    public void setPropName(string n) {
      robject.name=n;
      // When the name begins with this type's name, the rest is parsed as a number. For
      // "RVField12" on an RVField, number is 12 and the counter becomes 13 unless it is already
      // higher. A non-numeric suffix is caught and gives 0, which leaves the counter unchanged.
      if (n.IndexOf(GetType().Name)==0) {
        int number=0;
        try {
          number=System.Convert.ToInt32(n.Substring(GetType().Name.Length));
        } catch (Exception e) {number=0; System.Console.WriteLine(e.Message);}

        if (number>=nextnumber) nextnumber=number+1; // make the next bigger than any already named
      }
    }

    public bool getPropConstant() {
    if (robject==null) return false;
    return robject.isConstant();

    }

    public void setPropConstant(bool b) {
      if (robject==null) return;
      robject.setConstant(b);
    }

    //------------------------------------------

    public void setPropX(double p) {
      // Pixels are resolution times report units; with resolution 40, p=2.5 gives xpixels 100.
      // area and area.report must already be set, or the call throws NullReferenceException.
      if (robject!=null) robject.x=p;
      xpixels=area.report.getPropResolution()*p;

    }

    public void setPropY(double p) {
      if (robject!=null) robject.y=p;
      ypixels=area.report.getPropResolution()*p;

    }

    public void setPropWidth(double p) {
      if (robject!=null) robject.width=p;
      wpixels=area.report.getPropResolution()*p;

    }

    public void setPropHeight(double p) {
      if (robject!=null) robject.height=p;
      hpixels=area.report.getPropResolution()*p;

    }

    /// <summary>
    /// Inverse of the setters: with resolution 40, wpixels 100 gives width 2.5. Dragging and
    /// resizing change only the pixel fields, so this must run before the report-unit values are
    /// shown or exported.
    /// </summary>
    public void updateCM() { // called to force the robjects cm co-ords into line
      robject.x=xpixels/area.report.getPropResolution();
      robject.y=ypixels/area.report.getPropResolution();
      robject.width=wpixels/area.report.getPropResolution();
      robject.height=hpixels/area.report.getPropResolution();
    }



 protected override void OnPaintBackground(PaintEventArgs pevent) { // overload so we don't clear the display
 } // OnPaintBackground


    /// <summary>
    /// Each paint copies the pixel fields, truncated to int, into Location and Size. Changing those
    /// fields and repainting is therefore how an object moves or resizes.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e) {
    base.OnPaint(e);
    Graphics g=e.Graphics;
    int w;
    int h;
    int x =(int)xpixels;
    int y =(int)ypixels;
    w=(int) wpixels;
    h=(int) hpixels;


    Location=new Point(x, y);
    Size=new Size(w, h);

    // The rectangle ends at w-1 and h-1 so the right and bottom edges fall inside the control.
    if (drawBorder)
    using (Pen border = new Pen(Color.DarkGray))
    g.DrawRectangle(border, new Rectangle(0, 0, (w-1), (h-1)));

    if (drawName)
     using (FontFamily family = new System.Drawing.FontFamily("Arial"))
     using (Font nameFont = new Font(family, 11))
     g.DrawString(robject.name, nameFont, Brushes.Black, selectRec, 2);
    
    // Each handle is a selectRec-sized square flush with one corner.
    if (selected) {  // draw the 4 boxes
      int sel=selectRec;
      g.FillRectangle( Brushes.Black,      new Rectangle(0, 0, sel, sel));
      g.FillRectangle( Brushes.Black,      new Rectangle((w-sel), 0, sel, sel));
      g.FillRectangle( Brushes.Black,      new Rectangle(0, (h-sel), sel, sel));
      g.FillRectangle( Brushes.Black,      new Rectangle(w-sel, h-sel, sel, sel));
    } // if selected
    } //onPaint



    /// <summary>
    /// Repaints the whole area, not only this panel, so the other selected objects are redrawn too.
    /// </summary>
    private void refresh() {
      area.refresh();
    }

    /// <summary>
    /// Leaving the panel cancels any drag or resize. dragging is static, so this also ends a drag
    /// started from another object.
    /// </summary>
    private void mouseExit(Object sender, EventArgs e) {
      resizing=false;
      dragging=false;
      Cursor=defCursor;
    } // mouseExit

    private void mouseMoved(Object sender, MouseEventArgs e) {
      int x=e.X;
      int y=e.Y;
      startResizing=false;
      int incx;
      int incy;

      // A pressed object becomes a real drag only after the pointer moves more than 2 pixels on
      // either axis; for example, moving 3 pixels right gives incx 3.
      if (startDragging) {  // user has pressed down on a box when it was not active
      incx=e.X-startDragx;
      incy=e.Y-startDragy;
        if (incx>2 || incx<-2 || incy>2 || incy<-2) { // change from the mousedown position
        dragging=true;
        startDragging=false;
        startResizing=false;
        resizing=false;
        } //threshold
      } //startDragging

      if (dragging && !resizing) {
      // set the location of the current object
        selected=true;
        // The offset of the pointer from its press point within this panel is passed to the area,
        // which moves every selected object.
        incx=e.X-startDragx;
        incy=e.Y-startDragy;
        area.moveSelected(incx, incy);
      }
      // The delta is taken since the last recorded position, which is updated only on the axes
      // being resized. With resizex 48 and e.X 52 the width grows by 4, and resizex becomes 52.
      if (!dragging && resizing) {
      // resize the object

      area.resizeSelected(resizeIncx, resizeIncy, (e.X-resizex), (e.Y-resizey));
      if (resizeIncx) resizex=e.X;
      if (resizeIncy) resizey=e.Y;

      } // resizing


      // The hover test uses the last selectRec pixels along the right and bottom edges. With
      // wpixels 50 and selectRec 4, x must exceed 46. It also records the start point for a
      // possible resize.
      if ((!resizing && selected) && !dragging) { // object is selected but not in a drag or resize operation
      resizex=x;
      resizey=y;
      resizeIncx=true;
      resizeIncy=true;
        if (x>(wpixels-selectRec) && y>(hpixels-selectRec)) { // in the bottom right of the box
        Cursor=Cursors.SizeWE;
        startResizing=true;
        } // size in both x and y
        else if (x>(wpixels-selectRec)) {    // set to the width
        Cursor=Cursors.SizeWE;
        startResizing=true;
        resizeIncy=false;
        }
        else if (y>(hpixels-selectRec)) {  // set to the height
        Cursor=Cursors.SizeNS;
        startResizing=true;
        resizeIncx=false;
        }
        // Outside every resize zone, the default cursor is restored.
        if (!startResizing && Cursor!=defCursor) Cursor=defCursor;

      } // not resizing

    } //mouse moved



    private void mouseDown(Object sender, MouseEventArgs e) {
    bool wasSelected;
    // Right clicks fall through to the context menu without changing the selection.
    if (e.Button!=MouseButtons.Left) return; // only left button events
    // clicked but not dragged
    area.Focus();
    area.report.setSelectedArea(area.areaPanel);

    // A double click opens the properties form instead of changing the selection.
    if (e.Clicks>1) {
      viewProps();

    } else {  // single click

    // The state is captured before deSelect runs, so a single click toggles this object's
    // selection.
    wasSelected=selected;

    // Unless shift is held, the area drops its other selected objects, so a plain click leaves
    // this object as the only selection.
    if (!area.report.shiftPressed) area.deSelect(); // get rid of everything except what's being pressed
    selected=!wasSelected;
    if (!area.menuPopupShowing) {

      // A press made while hovering in a resize zone starts a resize and forces the object
      // selected.
      if (startResizing) resizing=true;
      if (resizing) selected=true;

      if (propertiesF.Visible && propertiesF.currentobject!=this) { // add this to the list of things to change props
        updateCM();
        propertiesF.setObject(this);
      }
    } // popup not showing
    // if the point is greater than the select rec size
    if ((e.X<(wpixels-selectRec) && e.Y<(hpixels-selectRec)) && !dragging) { // this not near a resize line
      // set start drag variables
      startDragging=true;
      // A press outside the resize zones only arms a drag; mouseMoved starts it once the pointer
      // passes the threshold.
      startDragx=e.X;
      startDragy=e.Y;
      draggedObject=this;
    }

    area.menuPopupShowing=false; // assume menu switched off
    refresh();
    } // single click
    } //mouse down



    /// <summary>
    /// Refreshes the report-unit values before handing this object to the shared properties form,
    /// and shows the form if it is hidden.
    /// </summary>
    public  void viewProps() {
      area.report.shiftPressed=false;
      updateCM();
      propertiesF.setObject(this);
      if (!propertiesF.Visible) propertiesF.Show();
    }


    /// <summary>
    /// Only a drag snaps to the grid; a resize keeps its exact size. An open properties form is
    /// re-pointed at this object so it shows the new geometry.
    /// </summary>
    private void mouseUp(Object sender, MouseEventArgs e) {
    if (e.Button!=MouseButtons.Left) return;
      if (dragging || resizing) {

      if (dragging) area.alignSelectedToGrid(); // align this last one with the other selected
      area.refresh(); // draw the objects

      if (propertiesF.Visible) {
        updateCM(); // update the centimeters to reflect the screen size
        propertiesF.setObject(this); // set to this object, as it has been updated

      }


      } //dragging
    // The static flags are cleared on every left-button release, even when no drag took place.
    dragging=false;
    startDragging=false;

    if (resizing) {
      Cursor=defCursor;
      resizing=false;
    }

    } //mouse up


    /// <summary>
    /// Each action clears the shift state. Cut, copy and send-to-back or front also force this
    /// object selected, so the object under the menu is included in the area's selected-set
    /// operation.
    /// </summary>
    private void menu_actionPerformed(Object sender, EventArgs e) { // menu selection performed
      if (sender==cutMenu) {
        area.report.shiftPressed=false;
        selected=true; // ensure selected
        area.copySelected();
        area.delSelected();

      } //cut

      if (sender==copyMenu) {
        area.report.shiftPressed=false;
        selected=true; // ensure selected
        area.copySelected();
      }



      if (sender==sendBackMenu) {
        area.report.shiftPressed=false;
        selected=true; // ensure selected
        area.sendBackSelected();
      }

      if (sender==sendFrontMenu) {
        area.report.shiftPressed=false;
        selected=true; // ensure selected
        area.sendFrontSelected();
      }


      // Paste does not touch the selection.
      if (sender==pasteMenu) {
        area.report.shiftPressed=false;
        area.pasteSelected();
      }


      // Align and size actions pass keyword strings to the area, which applies them to the current
      // selection.
      if (sender==alignLeftMenu) {
        area.report.shiftPressed=false;
        area.alignSelected("LEFT");
      }
      if (sender==alignRightMenu) {
      area.report.shiftPressed=false;
      area.alignSelected("RIGHT");
      }

      if (sender==alignTopMenu) {
        area.report.shiftPressed=false;
        area.alignSelected("TOP");
      }
      if (sender==alignBottomMenu) {
        area.report.shiftPressed=false;
        area.alignSelected("BOTTOM");
      }
      if (sender==resizeWidthMenu) {
        area.report.shiftPressed=false;
        area.alignSizeSelected("WIDER");
      }

      if (sender==resizeShortMenu) {
        area.report.shiftPressed=false;
        area.alignSizeSelected("SHORTER");
      }
      if (sender==resizeHigherMenu) {
        area.report.shiftPressed=false;
        area.alignSizeSelected("HIGHER");
      }
      if (sender==resizeNarrowMenu) {
        area.report.shiftPressed=false;
        area.alignSizeSelected("NARROWER");
      }
      if (sender==editMenu) {
      viewProps();

      }
      
    } //menu

    /// <summary>
    /// Copies the report-unit geometry, not the pixel fields, so the copy's pixels keep their
    /// defaults until its setters or import run. Subclasses override this to copy their own fields.
    /// </summary>
    internal virtual void cloneFields(RVObject copy) {

    copy.robject.x=robject.x;
    copy.robject.y=robject.y;
    copy.robject.width=robject.width;
    copy.robject.height=robject.height;
    copy.robject.setConstant(robject.isConstant());
    // The copy takes the same name, which raises the counter only when the name's suffix is at or
    // above it.
    copy.setPropName(getPropName());
    copy.robject.fieldName=robject.fieldName;
    
    }


    public Object clone() {

      try {
          // Needs a parameterless constructor. That constructor gives the copy a fresh numbered
          // name and advances the counter before cloneFields overwrites the name.
          Object copy=Activator.CreateInstance(this.GetType());

          cloneFields((RVObject) copy);


          return copy;
      } catch (Exception e) {
        System.Console.WriteLine("Error cloning: "+e.Message);
      }
      return null;

    } // clone

//---------import and export-------------------

    public void importLine(String key, String val) {
      // Every key reaches robject first. Name, size and position keys then go through the setters
      // so the pixel fields follow, which requires area to be set.
      if (robject!=null) robject.importLine(key, val);
      if (key.CompareTo("NAME")==0) this.setPropName(val);
      if (key.CompareTo("HEIGHT")==0) setPropHeight(Util.ToDouble(val));
      if (key.CompareTo("WIDTH")==0) setPropWidth(Util.ToDouble(val));
      if (key.CompareTo("X")==0) setPropX(Util.ToDouble(val));
      if (key.CompareTo("Y")==0) setPropY(Util.ToDouble(val));


    } //import line

/// <summary>
/// Keys are padded to eight characters before '=' and flags are written as "1" or "0". Any write
/// error is logged and rethrown.
/// </summary>
public virtual void export(System.IO.StreamWriter  o) {
try {
updateCM(); // update the stored cm co-ords to reflect those on the screen
o.WriteLine("NAME    ="+getPropName());
o.WriteLine("FNAME   ="+robject.fieldName);
o.WriteLine("HEIGHT  ="+Util.ToString(getPropHeight()));
o.WriteLine("WIDTH   ="+Util.ToString(getPropWidth()));
o.WriteLine("X       ="+Util.ToString(getPropX()));
o.WriteLine("Y       ="+Util.ToString(getPropY()));
String sb;
if (robject.isConstant()) sb="1"; else sb="0";
o.WriteLine("CONSTANT="+sb);
sb="";
if (robject.isVisible()) sb="1"; else sb="0";
o.WriteLine("VISIBLE ="+sb);

sb="";
if (robject.selectable) sb="1"; else sb="0";
o.WriteLine("SELECTAB="+sb);

sb="";
if (robject.getActivateAction()) sb="1"; else sb="0";
o.WriteLine("ACTION  ="+sb);

o.WriteLine("TOOLTIP ="+robject.tooltip);
o.WriteLine("HTMLLINK="+robject.DHTMLLink);

}catch (Exception e) { System.Console.WriteLine("Error exporting object "+robject.name+" "+e.Message); throw;}

} //export

//-----util

public static String fontTostring(Font f) {
  // Only one style is kept: later checks override earlier ones, so a bold italic font is written
  // as ITALIC. The result has the form name|style|size.
  String s=f.Name;
  String s2=""+Util.ToString(f.Size);
  String style="PLAIN";
  if (f.Bold) style="BOLD";
  if (f.Italic) style="ITALIC";
  if (f.Underline) style="UNDERLINE";
  if (f.Strikeout) style="STRIKEOUT";
  return s+"|"+style+"|"+s2;
}


  /// <summary>
  /// Packs red, green and blue into one integer and writes it as hex without padding, ignoring
  /// alpha. R=0, G=16, B=255 gives 4351, written "0x10ff".
  /// </summary>
  public static String colorTostring(Color c) {
  int r=c.R;
  int g=c.G;
  int b=c.B;
  int n=(r*256*256)+(g*256)+b;
  String s="0x"+System.Convert.ToString(n, 16);
  return s;
  }


// database selection--for now the only databased attributes are the ones which generate data output
// ie: field and button

  // get property db_sel_field uses db_input_off/on
  public string getPropDB_sel_field() {return robject.fieldName;}

  public void setPropDB_sel_field(String n) {robject.fieldName=n;}

  /// <summary>
  /// Always reports index 0.
  /// </summary>
  public int getPropDB_list_fields() { return 0;}


  public String[] getListDB_list_fields() {
    return area.areaPanel.getListOfFields();
  }

  /// <summary>
  /// An empty entry leaves fieldName unchanged. An index outside the list throws
  /// IndexOutOfRangeException.
  /// </summary>
  public void setPropDB_list_fields(int n) { // select this field, get others based on list
    String[] s=area.areaPanel.getListOfFields();
    if (s[n].Length>0) robject.fieldName=s[n];
  }

  /// <summary>
  /// These accessors return false or "" and ignore writes when robject is null.
  /// </summary>
  public bool getPropVisible() {
    if (robject==null) return false;
    return robject.isVisible();
  }

  public void setPropVisible(bool b) {
    if (robject==null) return;
    robject.setVisible(b);
  }


  public bool getPropSelectable() {
    if (robject==null) return false;
    return robject.selectable;
  }

  public void setPropSelectable(bool b) {
    if (robject==null) return;
    robject.selectable=b;
  }

  public bool getPropActivate_Action() {
    if (robject==null) return false;
    return robject.getActivateAction();
  }

  public void setPropActivate_Action(bool b) {
    if (robject==null) return;
    robject.setActivateAction(b);
  }

  public String getPropDHTML_link() {
  if (robject==null) return "";
  return robject.DHTMLLink;
  }

  public void setPropDHTML_link(String s) {
  if (robject==null) return;
  robject.DHTMLLink=s;
  }

}// RVObject
}
