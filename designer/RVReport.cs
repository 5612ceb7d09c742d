/*
 * Runs the desktop report designer, a WinForms window that edits a SELTANIA.RReport Report as a
 * vertical stack of RVAreaPanel bands and saves, loads, previews, prints and exports it. The areas
 * list holds every band, and its order is both the on-screen order and the order printed to the
 * file. Five special bands (report header, page header, report footer, page footer and background)
 * are also kept in their own fields and shown or hidden by checked menu items, with updateAreas
 * restoring their fixed positions. Editing changes panel and report properties; getRuntimeReport
 * then rebuilds the library report's areas, data sources and links from the panels before
 * printReport runs it. importFile and exportFile read and write a line format of eight-character
 * keys, an equals sign and a value, in report, area and object sections, while Main shows a splash
 * window on a second thread that the constructor closes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.Data;

using SELTANIA.RReport;

namespace SELTANIA.RReportVB{
/// <summary>
/// Main designer window, also registered with the report as its object listener so the library can
/// call back into it.
/// </summary>
public class RVReport : Form, RObjectListener{

//*******************************************************
// For preview window
//*******************************************************
public static String wDir="";
/// <summary>
/// Set to this window by the constructor and static so other designer classes can reach it; wDir
/// above is the process directory with a trailing separator, where preview exports and help files
/// are placed.
/// </summary>
public static System.Windows.Forms.Form mainWindow=null;
/// <summary>
/// Custom preview window, created only when the Custom preview menu item is checked; printReport
/// creates it before the run and shows it after endReport.
/// </summary>
RReportWindow      Win;

//***********************************************
// Report areas
//***********************************************
Panel              scrollArea = new Panel();
/// <summary>
/// Holds the band panels as child controls inside the scrolling panel; updateAreas refills it in
/// list order and resizeReport sets its size to the stacked band heights.
/// </summary>
Panel              reportArea = new  Panel();


/// <summary>
/// The five special bands. Each stays in its field while hidden, so toggling its menu item puts the
/// same panel, with its content, back into areas. newReport and importFile replace them.
/// </summary>
RVAreaPanel hdrArea;
RVAreaPanel footerArea;
RVAreaPanel hdrPageArea;
RVAreaPanel footerPageArea;
RVAreaPanel backArea;

/// <summary>
/// Library report being edited. newReport and importFile replace it, and getRuntimeReport fills and
/// returns this same object rather than a separate one.
/// </summary>
Report              report = null;
/// <summary>
/// Report title, saved as NAME and handed to the runtime report through setTitle.
/// </summary>
String              name = "Untitled";
/// <summary>
/// Directory of the current report, which also seeds the file dialogs; the file name below is bare,
/// and when empty Save falls through to Save As.
/// </summary>
String              currentDirName = Directory.GetCurrentDirectory();
String              currentFileName = "";
/// <summary>
/// Command created on the open connection by setPropDB_Active; stays null while no database is open
/// and is cleared again when the database closes.
/// </summary>
System.Data.IDbCommand dbCommand = null;

/// <summary>
/// Number used in the default names of inserted detail and group bands, then advanced; saved as
/// ACOUNTER so names stay unique after reloading.
/// </summary>
int                 areaNameCounter=1;
/// <summary>
/// Cleared before each ordering, align and resize command from the Objects menu.
/// </summary>
public  bool         shiftPressed = false;

/// <summary>
/// Band last selected by the user, or null. Object menu commands act on it, and hiding or deleting
/// a band clears it when that band was selected.
/// </summary>
internal RVAreaPanel     selectedArea = null;
/// <summary>
/// Toolbar button of the active tool; normalMode when no object tool is chosen, and
/// toolbar_actionPerformed keeps this and the buttons' selected state in step.
/// </summary>
internal RToolBarButton  currentTool = null;

//****************************
// Settings
//****************************
internal RSettings        settingsForm;

//***************************
// DBAccess
//***************************
bool DBAccess=false;

// Report areas
Vector      areas = new Vector();

// Window components

      ToolBar	toolbar = new ToolBar();
      /// <summary>
      /// Image order matters: the constructor adds eight fixed images at indices 0 to 7, and
      /// loadRObjects appends object images after them.
      /// </summary>
      ImageList toolbarImages = new ImageList();
internal RToolBarButton normalMode    = new RToolBarButton();
      RToolBarButton btnSave       = new RToolBarButton();
      RToolBarButton btnOpen       = new RToolBarButton();
      RToolBarButton btnNew        = new RToolBarButton();
      RToolBarButton btnPdf        = new RToolBarButton();
      RToolBarButton btnHTML       = new RToolBarButton();
      RToolBarButton btnPreview    = new RToolBarButton();
      RToolBarButton btnPrint      = new RToolBarButton();

      MainMenu menuBar = new MainMenu();
      MenuItem MenuFile = new MenuItem();
      MenuItem MenuHelp = new MenuItem();
      MenuItem itemAbout= new MenuItem();
      MenuItem itemNew= new MenuItem();
      MenuItem itemOpen= new MenuItem();
      MenuItem itemSave= new MenuItem();
      MenuItem itemSaveAs= new MenuItem();
      /// <summary>
      /// Recent-report menu items, at most five; createLastFilesMenu removes and rebuilds them each
      /// time the list changes.
      /// </summary>
      MenuItem [] lastFilesItem= new MenuItem[5];
      MenuItem itemQuit= new MenuItem();

      MenuItem menuAreas = new MenuItem();
      MenuItem itemNewArea = new MenuItem();
      MenuItem itemDeleteArea = new MenuItem();
      MenuItem menuHeader = new MenuItem();
      MenuItem MenuFooter = new MenuItem();
      MenuItem itemHeaderReport = new MenuItem();
      MenuItem itemHeaderPage = new MenuItem();
      MenuItem itemFooterReport = new MenuItem();
      MenuItem itemFooterPage = new MenuItem();
      MenuItem itemBackground = new MenuItem();
	MenuItem itemReportProperties = new MenuItem();
      /// <summary>
      /// Rulers along the top and left edges; their scale is the static Rule.pixelsCM, which the
      /// constructor and setPropResolution keep equal to the report resolution.
      /// </summary>
      Rule columnRule = new Rule(Rule.HORIZONTAL);
      Rule rowRule = new Rule(Rule.VERTICAL);

	MenuItem menuObjects = new MenuItem();
	MenuItem itemCopy = new MenuItem();
	MenuItem itemCut = new MenuItem();
	MenuItem itempaste = new MenuItem();
	MenuItem menuAdministration = new MenuItem();
      MenuItem menuPreview = new MenuItem();
      MenuItem itemPreviewCustom = new MenuItem();
      MenuItem itemPreviewSystem = new MenuItem();
      MenuItem itemBrowser = new MenuItem();
      MenuItem itemHelpVB = new MenuItem();
      MenuItem itemHelpRReport = new MenuItem();

      MenuItem itemFront = new MenuItem();
      MenuItem itemBack = new MenuItem();
      MenuItem menuAlign = new MenuItem();
      MenuItem itemTop = new MenuItem();
      MenuItem itemBottom = new MenuItem();
      MenuItem itemLeft = new MenuItem();
      MenuItem itemRight = new MenuItem();
      MenuItem menuResize = new MenuItem();
      MenuItem itemWider = new MenuItem();
      MenuItem itemNarrower = new MenuItem();
      MenuItem itemShorter = new MenuItem();
      MenuItem itemHigher = new MenuItem();
      MenuItem itemGroup = new MenuItem();


/// <summary>
/// Builds menus and toolbar and creates an empty report. The order of steps matters: settingsForm
/// must exist before the working directory and recent-files menu read it, and newReport(false) must
/// run before the listener, ruler scale and band sizes read report. After layout it waits a second,
/// closes the splash window, shows itself and asks for the licence prompt, ending the process if
/// the answer is No.
/// </summary>
public RVReport() {

  this.SuspendLayout();

  // Confirmation on closing is handled in Form_Closing, which also closes the database and saves
  // settings.
  this.Closing += new System.ComponentModel.CancelEventHandler(this.Form_Closing);
  this.scrollArea.AutoScroll = true;

  this.normalMode.ToolTipText= "Normal mode";
  this.normalMode.UserData= "NORMAL";
  this.btnSave.ToolTipText= "Save report";
  this.btnOpen.ToolTipText= "Open report";
  this.btnNew.ToolTipText= "New report";
  this.btnPdf.ToolTipText= "Export to PDF";
  this.btnHTML.ToolTipText= "Export to HTML";
  this.btnPreview.ToolTipText= "Preview report";
  this.btnPrint.ToolTipText= "Print report";
  this.MenuFile.Text= "File";
  this.MenuHelp.Text= "Help";
  this.itemAbout.Text= "about...";
  this.itemAbout.Click+=new System.EventHandler(this.itemAbout_actionPerformed);
  this.itemNew.Text= "New";
  this.itemNew.Click+=new System.EventHandler(this.itemNew_actionPerformed);
  this.itemOpen.Text= "Open";
  this.itemOpen.Click+=new System.EventHandler(this.itemOpen_actionPerformed);
  this.itemSave.Text= "Save";
  this.itemSave.Click+=new System.EventHandler(this.itemSave_actionPerformed);
  this.itemSaveAs.Text= "Save as ...";
  this.itemSaveAs.Click+=new System.EventHandler(this.itemSaveAs_actionPerformed);
  this.itemQuit.Text= "Quit";
  this.itemQuit.Click+=new System.EventHandler(this.itemQuit_actionPerformed);


  this.Menu= this.menuBar;
  this.Text= "RReport Visual Builder for .NET";


  this.menuAreas.Text= "Areas";
  this.itemNewArea.Text= "Insert";
  this.itemNewArea.Click+=new System.EventHandler(this.itemNewArea_actionPerformed);
  this.itemDeleteArea.Text= "Delete";
  this.itemDeleteArea.Click+=new System.EventHandler(this.itemDeleteArea_actionPerformed);
  this.itemBackground.Text= "Background";
  this.itemBackground.Click+=new System.EventHandler(this.itemBackground_actionPerformed);
  this.menuHeader.Text= "Header";
  this.MenuFooter.Text= "Footer";
  this.itemHeaderReport.Text= "Report";
  this.itemHeaderReport.Click+=new System.EventHandler(this.itemHeaderReport_actionPerformed);
  this.itemHeaderPage.Text= "Page";
  this.itemHeaderPage.Click+=new System.EventHandler(this.itemHeaderPage_actionPerformed);
  this.itemFooterReport.Text= "Report";
  this.itemFooterReport.Click+=new System.EventHandler(this.itemFooterReport_actionPerformed);
  this.itemFooterPage.Text= "Page";
  this.itemFooterPage.Click+=new System.EventHandler(this.itemFooterPage_actionPerformed);

  this.itemReportProperties.Text= "Properties";
  this.itemReportProperties.Click+=new System.EventHandler(this.itemReportProperties_actionPerformed);

  this.menuObjects.Text= "Objects";
  this.itemCopy.Text= "copy CRTL + C";
  this.itemCopy.Click+=new System.EventHandler(this.itemCopy_actionPerformed);
  this.itemCut.Text= "cut   CRTL + X";
  this.itemCut.Click+=new System.EventHandler(this.itemCut_actionPerformed);
  this.itempaste.Text= "paste CRTL + V";
  this.itempaste.Click+=new System.EventHandler(this.itempaste_actionPerformed);
  this.menuAdministration.Text= "Administration";

  this.menuPreview.Text= "Preview window";
  this.itemPreviewCustom.Text= "Custom";
  this.itemPreviewCustom.Click+=new System.EventHandler(this.itemPreviewCustom_actionPerformed);
  this.itemPreviewCustom.Checked= false;
  this.itemPreviewSystem.Text= "System";
  this.itemPreviewSystem.Click+=new System.EventHandler(this.itemPreviewSystem_actionPerformed);
  this.itemPreviewSystem.Checked= true;

  this.itemBrowser.Text= "Settings";
  this.itemBrowser.Click+=new System.EventHandler(this.itemBrowser_actionPerformed);

  this.itemHelpVB.Text= "Visual Builder";
  this.itemHelpVB.Click+=new System.EventHandler(this.itemHelpVB_actionPerformed);
  this.itemHelpRReport.Text= "RReport";
  this.itemHelpRReport.Click+=new System.EventHandler(this.itemHelpRReport_actionPerformed);

  this.itemFront.Text= "bring to Front";
  this.itemFront.Click+=new System.EventHandler(this.itemFront_actionPerformed);
  this.itemBack.Text= "send to back";
  this.itemBack.Click+=new System.EventHandler(this.itemBack_actionPerformed);
  this.menuAlign.Text= "Align";
  this.itemTop.Text= "top";
  this.itemTop.Click+=new System.EventHandler(this.itemTop_actionPerformed);
  this.itemBottom.Text= "bottom";
  this.itemBottom.Click+=new System.EventHandler(this.itemBottom_actionPerformed);
  this.itemLeft.Text= "left";
  this.itemLeft.Click+=new System.EventHandler(this.itemLeft_actionPerformed);
  this.itemRight.Text= "right";
  this.itemRight.Click+=new System.EventHandler(this.itemRight_actionPerformed);
  this.menuResize.Text= "resize";
  this.itemWider.Text= "wider";
  this.itemWider.Click+=new System.EventHandler(this.itemWider_actionPerformed);
  this.itemNarrower.Text= "narrower";
  this.itemNarrower.Click+=new System.EventHandler(this.itemNarrower_actionPerformed);
  this.itemShorter.Text= "shorter";
  this.itemShorter.Click+=new System.EventHandler(this.itemShorter_actionPerformed);
  this.itemHigher.Text= "higher";
  this.itemHigher.Click+=new System.EventHandler(this.itemHigher_actionPerformed);
  this.itemGroup.Text= "Insert group";
  this.itemGroup.Click+=new System.EventHandler(this.itemGroup_actionPerformed);

  this.itemHeaderReport.Checked=true;
  this.itemHeaderPage.Checked=true;
  this.itemFooterReport.Checked=true;
  this.itemFooterPage.Checked=true;
  this.itemBackground.Checked=true;
  this.settingsForm = new RSettings();


	// A saved working directory from settings overrides the process directory, and the result is
	// written back to settings either way so both agree.
	if (this.settingsForm.workingDirectory.Length>0)
           this.currentDirName = this.settingsForm.workingDirectory;
	this.settingsForm.workingDirectory = this.currentDirName;
  // wDir uses the process directory, not the working directory chosen above.
  wDir = Directory.GetCurrentDirectory()+ Path.DirectorySeparatorChar;

  // Non-interactive, so no confirmation dialog appears during start-up.
  this.newReport(false);

  report.setObjectListener(this);
    mainWindow = this;

	// Rulers draw with the resolution of the report just created.
	Rule.pixelsCM = report.getResolution();

	this.Size = new System.Drawing.Size (800, 600);
    this.StartPosition = FormStartPosition.CenterScreen;

   toolbar.ShowToolTips= true;
   normalMode.ToolTipText= "cursor";
   // Toolbar images and the window icon come from the embedded resource set named Images in this
   // assembly.
   System.Resources.ResourceManager res =  new System.Resources.ResourceManager("Images", System.Reflection.Assembly.GetExecutingAssembly());

   this.toolbar.ButtonSize = new System.Drawing.Size (24,24);
   this.toolbar.ImageList = toolbarImages;
   this.toolbarImages.Images.Add((System.Drawing.Image)res.GetObject("open.gif"));
   this.toolbarImages.Images.Add((System.Drawing.Image)res.GetObject("new.gif"));
   this.toolbarImages.Images.Add((System.Drawing.Image)res.GetObject("pdf.gif"));
   this.toolbarImages.Images.Add((System.Drawing.Image)res.GetObject("html.gif"));
   this.toolbarImages.Images.Add((System.Drawing.Image)res.GetObject("Save.gif"));
   this.toolbarImages.Images.Add((System.Drawing.Image)res.GetObject("Preview.gif"));
   this.toolbarImages.Images.Add((System.Drawing.Image)res.GetObject("printer.gif"));
   this.toolbarImages.Images.Add((System.Drawing.Image)res.GetObject("cursor.gif"));

   this.btnOpen.ImageIndex = 0;
   this.btnNew.ImageIndex = 1;
   this.btnPdf.ImageIndex = 2;
   this.btnHTML.ImageIndex = 3;
   this.btnSave.ImageIndex = 4;
   this.btnPreview.ImageIndex = 5;
   this.btnPrint.ImageIndex = 6;
   // Each index matches the order in which the images were added above.
   this.normalMode.ImageIndex = 7;

   this.toolbar.Name= "Tools";
   this.toolbar.ButtonClick+=new ToolBarButtonClickEventHandler(this.toolbar_actionPerformed);

   System.Drawing.Image myImage= (System.Drawing.Image)res.GetObject("RReportVB.gif");
   Icon=Icon.FromHandle(((Bitmap)myImage).GetHicon());

   mainWindow.Location= new Point(100,100);
   // The cursor tool starts selected, matching currentTool.
   this.currentTool = this.normalMode;
   this.normalMode.SetSelected(true);

   this.toolbar.Dock = DockStyle.Top;
   this.toolbar.Appearance = ToolBarAppearance.Flat;
   this.toolbar.Divider = true;

   this.rowRule.Dock =DockStyle.Left;
   this.columnRule.Dock =DockStyle.Top;

   this.scrollArea.Dock = System.Windows.Forms.DockStyle.Fill;

   // Buttons are added in display order; the separator is a plain ToolBarButton, so the
   // tool-selection loop, which only handles RToolBarButton, skips it.
   this.toolbar.Buttons.Add(this.btnNew);
   this.toolbar.Buttons.Add(this.btnOpen);
   this.toolbar.Buttons.Add(this.btnSave);
   this.toolbar.Buttons.Add(this.btnPreview);
   this.toolbar.Buttons.Add(this.btnPrint);
   this.toolbar.Buttons.Add(this.btnPdf);
   this.toolbar.Buttons.Add(this.btnHTML);
   ToolBarButton b= new ToolBarButton();
   b.Style = ToolBarButtonStyle.Separator;
   this.toolbar.Buttons.Add(b);
   this.toolbar.Buttons.Add(this.normalMode);


   // Must follow the eight fixed images so object images receive indices from 8 upward.
   this.loadRObjects();

   this.scrollArea.AutoScroll= true;

   this.scrollArea.Controls.Add(this.reportArea);


   this.menuBar.MenuItems.Add(MenuFile);
   this.menuBar.MenuItems.Add(menuObjects);
   this.menuBar.MenuItems.Add(menuAreas);
   this.menuBar.MenuItems.Add(menuAdministration);
   this.menuBar.MenuItems.Add(MenuHelp);
   this.MenuHelp.MenuItems.Add(itemAbout);
   this.MenuHelp.MenuItems.Add(itemHelpVB);
   this.MenuHelp.MenuItems.Add(itemHelpRReport);

   this.MenuFile.MenuItems.Add(itemNew);
   this.MenuFile.MenuItems.Add(itemOpen);
   this.MenuFile.MenuItems.Add(itemSave);
   this.MenuFile.MenuItems.Add(itemSaveAs);
   this.MenuFile.MenuItems.Add(itemReportProperties);
   this.MenuFile.MenuItems.Add(itemQuit);

   this.menuAreas.MenuItems.Add(this.itemNewArea);
   this.menuAreas.MenuItems.Add(this.itemDeleteArea);
   this.menuAreas.MenuItems.Add(this.itemBackground);
   this.menuAreas.MenuItems.Add(this.itemGroup);
   this.menuAreas.MenuItems.Add(this.menuHeader);
   this.menuAreas.MenuItems.Add(this.MenuFooter);
   this.menuHeader.MenuItems.Add(this.itemHeaderReport);
   this.menuHeader.MenuItems.Add(this.itemHeaderPage);
   this.MenuFooter.MenuItems.Add(this.itemFooterReport);
   this.MenuFooter.MenuItems.Add(this.itemFooterPage);

   this.menuObjects.MenuItems.Add(this.itemCopy);
   this.menuObjects.MenuItems.Add(this.itemCut);
   this.menuObjects.MenuItems.Add(this.itempaste);
   this.menuObjects.MenuItems.Add(this.itemFront);
   this.menuObjects.MenuItems.Add(this.itemBack);
   this.menuObjects.MenuItems.Add(this.menuAlign);
   this.menuObjects.MenuItems.Add(this.menuResize);

   this.menuAdministration.MenuItems.Add(this.itemBrowser);
   this.menuAdministration.MenuItems.Add(this.menuPreview);
   this.menuPreview.MenuItems.Add(this.itemPreviewCustom);
   this.menuPreview.MenuItems.Add(this.itemPreviewSystem);
   this.menuAlign.MenuItems.Add(this.itemTop);
   this.menuAlign.MenuItems.Add(this.itemBottom);
   this.menuAlign.MenuItems.Add(this.itemLeft);
   this.menuAlign.MenuItems.Add(this.itemRight);
   this.menuResize.MenuItems.Add(this.itemWider);
   this.menuResize.MenuItems.Add(this.itemNarrower);
   this.menuResize.MenuItems.Add(this.itemShorter);
   this.menuResize.MenuItems.Add(this.itemHigher);


   this.Controls.Add(scrollArea);
   this.Controls.Add(this.columnRule);
   this.Controls.Add(this.rowRule);
   this.Controls.Add(this.toolbar);
   // Recent-file items are appended after Quit at the end of the File menu.
   this.createLastFilesMenu();
  this.ResumeLayout(false);
  // Blocks the UI thread for one second while the splash is still on screen.
  System.Threading.Thread.Sleep(1000);
  // The splash belongs to its own thread, so Close goes through Invoke when its handle exists;
  // otherwise it is closed directly.
  if (RVReport.splash.IsHandleCreated) RVReport.splash.Invoke(new MethodInvoker(RVReport.splash.Close)); else RVReport.splash.Close();
	WindowState = System.Windows.Forms.FormWindowState.Normal;
	this.Show();
	this.Activate();

	// isEvaluationVersion returns true, so this prompt appears on every start.
	if (isEvaluationVersion())
      {
           if (System.Windows.Forms.MessageBox.Show("You are running an evaluation version. Please read license in enclosed readme.txt file. Select YES if you agree.", "Evaluation version Warning" ,System.Windows.Forms.MessageBoxButtons.YesNo,System.Windows.Forms.MessageBoxIcon.Question)==System.Windows.Forms.DialogResult.No){
  		      System.Environment.Exit(0);
        }
      }

}

/// <summary>
/// Moves a path to the top of the recent list. Removing it first avoids duplicates, and trimming
/// index 5 before inserting keeps at most six entries, of which the menu shows five. Example: with
/// A to F stored and new path G, F is dropped and the list becomes G, A, B, C, D, E.
/// </summary>
void addLastReport(String file){
  this.settingsForm.lastReports.Remove(file);
  if (this.settingsForm.lastReports.size()>5) this.settingsForm.lastReports.RemoveAt(5);
  this.settingsForm.lastReports.Insert(0,file);
  this.createLastFilesMenu();
}

/// <summary>
/// Removes the previous recent items, then adds one per entry for the first five. UserData holds
/// the path after a FILE prefix, which itemFile_actionPerformed strips. Paths of 20 or more
/// characters show as "... " plus their last 20 characters, so a 30-character path shows characters
/// 10 to 29.
/// </summary>
void createLastFilesMenu(){
int i;

   for(i=0;i<lastFilesItem.GetLength(0);i++){
      if (lastFilesItem[i]!=null){
          this.MenuFile.MenuItems.Remove(lastFilesItem[i]);
          lastFilesItem[i]=null;
      }
   }

   for(i=0;i<5 && i<this.settingsForm.lastReports.size();i++){
      String temp = (String)this.settingsForm.lastReports.elementAt(i);
      RMenuItem item = new RMenuItem();
      item.UserData= "FILE"+temp;
      if (temp.Length<20) item.Text=temp;
      else item.Text = "... "+temp.Substring(temp.Length-20);
      item.Click+=new System.EventHandler(this.itemFile_actionPerformed);
      this.MenuFile.MenuItems.Add(item);
      lastFilesItem[i]=item;
   }
}

/// <summary>
/// Adds one toolbar tool per .txt file in the RObjects folder under the current directory; nothing
/// happens when the folder is missing.
/// </summary>
void loadRObjects(){
String dirName = "RObjects";
   if (Directory.Exists(dirName)){
     String [] content = Directory.GetFiles(dirName);
     int i;
      for(i=0;i<content.GetLength(0);i++){
        try{
           if (content[i].IndexOf(".txt")>0){
              // The name drops the four-character extension, then the first nine characters (the
              // folder name and separator): RObjects\Box.txt becomes Box, which is also stored as
              // the button's UserData.
              String objectName = content[i].Substring(0,content[i].Length-4);
              objectName = objectName.Substring(9);
              StreamReader mybuf = new StreamReader(content[i]);
              // The file's first line becomes the tooltip; an empty file gives an empty tooltip.
              String line = mybuf.ReadLine();
              if (line==null) line="";
              mybuf.Close();
              RToolBarButton myButton = new RToolBarButton();
              try{
                 System.Resources.ResourceManager res = new System.Resources.ResourceManager("Images", System.Reflection.Assembly.GetExecutingAssembly());
                 this.toolbarImages.Images.Add((System.Drawing.Image)res.GetObject(objectName+".gif"));
                 // The index is the file's position in the folder listing plus the eight fixed
                 // images. A missing image only logs, and the button is still added with no image.
                 myButton.ImageIndex = i+8;
              }catch(Exception ei){Console.WriteLine("Error loading "+objectName+".gif :"+ei.Message);}
              myButton.Text="";
              myButton.ToolTipText=line;
              myButton.UserData=objectName;
              this.toolbar.Buttons.Add(myButton);
           }
        }catch(Exception e){Console.WriteLine("Error loading RObjects: "+e.Message);}
      }
  }
}


/*
 * Return the printable width of the report in pixels
 */

public int getReportWidthPixels(){
// Page width in pixels minus both margins converted with the resolution. Example: a 588-pixel
// page, margins 1 and 1, resolution 28 gives 588 - 2 * 28 = 532.
double w = report.getPageWidthPixels();
int resolution = report.getResolution();
   return (int)(w-((report.marginLeft+report.marginRight)*resolution));
}

public String [] getAreaNames(bool includeReportHeader){
  return this.getAreaNames(includeReportHeader,false);
}

/// <summary>
/// Lists band names for selection lists. Page footer, report footer and background never appear;
/// the page header only with includePageHeader and the report header only with includeReportHeader.
/// Slot 0 is an empty string standing for none, so three matching bands give a four-element array.
/// </summary>
public String [] getAreaNames(bool includeReportHeader, bool includePageHeader){
String [] areaNames = new String[100];
int k=0;
int i;

  for(i=0;i<this.areas.size();i++){
     RVAreaPanel rp = (RVAreaPanel)this.areas.elementAt(i);
     if ((rp !=this.hdrPageArea || includePageHeader) && rp!=this.footerPageArea && rp!=this.footerArea && rp!=backArea){
        if (includeReportHeader || rp!=this.hdrArea){
          areaNames[k++] = rp.getPropName();
        }
     }
  }

  // Copies the k matches one place to the right so index 0 can hold the empty entry.
  String [] finalNames = new String [k+1];
  finalNames[0]="";
  for(i=0;i<k;i++){
    finalNames[i+1]=areaNames[i];
  }

  return finalNames;
}

public RVAreaPanel gethdrArea(){
  return this.hdrArea;
}

public RVAreaPanel getfooterArea(){
  return this.footerArea;
}

public RVAreaPanel gethdrPageArea(){
  return this.hdrPageArea;
}

public RVAreaPanel getfooterPageArea(){
  return this.footerPageArea;
}

public RVAreaPanel getbackArea(){
  return this.backArea;
}

/// <summary>
/// h is multiplied by the resolution for the pixel height: 1.5 at resolution 28 gives 42 pixels.
/// The stored width uses integer division, so 532 / 28 gives 19. The panel is not added to areas
/// here.
/// </summary>
private RVAreaPanel createNewArea(double h){
RVAreaPanel pan = new RVAreaPanel();
int w = this.getReportWidthPixels();
int hp = (int)(h*this.report.getResolution());
      pan.area.report=this;
      pan.Size=new Size(w,hp);
      pan.setPropHeight(h);
      pan.setPropWidth(this.getReportWidthPixels()/this.report.getResolution());

      return pan;
}

/*
 * Add th given area
 */
public void addArea(RVAreaPanel rap, RVAreaPanel before){
    // Uses a height of 3.
    this.addArea(rap,before,3);
}

/*
 * Add th given area
 */
public void addArea(RVAreaPanel rap, RVAreaPanel before, int height){

   // Links the panel's area back to this designer and sizes it from height times resolution, then
   // appends it when before is null or inserts it just ahead of before. If before is not in the
   // list the panel is not added.
   rap.area.report =this;
   rap.setPropHeight(height);
   rap.Size=new Size(this.getReportWidthPixels(),height*this.report.getResolution());
   if (before ==null) this.areas.addElement(rap);
   else{
     int i;
     for(i=0;i<areas.size();i++){
         if (areas.elementAt(i)==before){
            this.areas.Insert(i,rap);
            return;
         }
     }
   }
}

public void refresh(){
    this.Refresh();
}

/// <summary>
/// Lays bands out top to bottom at their own heights and the full printable width, then sizes the
/// left ruler and reportArea to the total. Example: bands 42, 84 and 42 pixels high land at y = 0,
/// 42 and 126, with a total of 168.
/// </summary>
public void resizeReport(){
int cur=0;
int i;

     for(i=0;i<this.areas.size();i++){
        Panel c = (Panel)this.areas.elementAt(i);
        int width= c.Size.Width;
        int height= c.Size.Height;
        c.Size = new Size(this.getReportWidthPixels(),height);
        c.Location=new Point(0,cur);
        ((RVAreaPanel)c).area.Refresh();
        cur+=height;
     }
     rowRule.setHeight(cur);
     columnRule.setWidth(this.getReportWidthPixels());
     this.reportArea.Size=new Size(this.getReportWidthPixels(),cur);

     reportArea.Refresh();
     this.Invalidate();
}

/// <summary>
/// Shows a save or open dialog starting in initDir, or in the process directory when it is empty.
/// Returns null on cancel or an empty name. FilterIndex 2 preselects the All files entry, and
/// RestoreDirectory puts the process directory back after the dialog.
/// </summary>
FileInfo getFileName(String t, String initDir, String initFile, bool save){
  if (save){
     SaveFileDialog fileChooser = new SaveFileDialog();
     if (initDir.Length>0)
        fileChooser.InitialDirectory=initDir;
     else
        fileChooser.InitialDirectory= Directory.GetCurrentDirectory();
     fileChooser.Filter= "txt files (*.txt)|*.txt|All files (*.*)|*.*" ;
     fileChooser.FilterIndex= 2 ;
     fileChooser.RestoreDirectory=true;
     if (fileChooser.ShowDialog()==DialogResult.OK){
          if (fileChooser.FileName.Length>0){
            FileInfo selectedFile = new FileInfo(fileChooser.FileName);
            return selectedFile;
          }
     }
  }else{
     OpenFileDialog fileChooser = new OpenFileDialog();
     if (initDir.Length>0)
        fileChooser.InitialDirectory=initDir;
     else
       fileChooser.InitialDirectory= Directory.GetCurrentDirectory();
     fileChooser.Filter="txt files (*.txt)|*.txt|All files (*.*)|*.*";
     fileChooser.FilterIndex= 2 ;
     fileChooser.RestoreDirectory=true;
     if (fileChooser.ShowDialog()==DialogResult.OK){
        if (fileChooser.FileName.Length>0){
           FileInfo selectedFile = new FileInfo(fileChooser.FileName);
           return selectedFile;
        }
     }
  }
  return null;
}


/// <summary>
/// Answering No cancels the close; Yes closes the database and saves settings, including the recent
/// list and working directory.
/// </summary>
void Form_Closing(Object sender, System.ComponentModel.CancelEventArgs e){
     if (System.Windows.Forms.MessageBox.Show("Do you want to exit?","Exit...",System.Windows.Forms.MessageBoxButtons.YesNo,System.Windows.Forms.MessageBoxIcon.Question)==System.Windows.Forms.DialogResult.No){
        e.Cancel = true;
      }
      else{
        this.closeDB();
        this.settingsForm.saveSettings();
      }
}

/// <summary>
/// Same confirmation and clean-up as closing the window, followed by Application.Exit.
/// </summary>
void itemQuit_actionPerformed (Object sender, EventArgs e){
     if (System.Windows.Forms.MessageBox.Show("Do you want to exit?","Exit...",System.Windows.Forms.MessageBoxButtons.YesNo,System.Windows.Forms.MessageBoxIcon.Question)==System.Windows.Forms.DialogResult.No)
        return;
     this.closeDB();
     this.settingsForm.saveSettings();
     System.Windows.Forms.Application.Exit();
}

void itemSave_actionPerformed (Object sender, EventArgs e){
  // A report not yet saved has no file name, so Save behaves as Save As.
  if (this.currentFileName.Length==0){
        this.itemSaveAs_actionPerformed(null,null);
  }else
        this.exportFile(Path.Combine(this.currentDirName, this.currentFileName));
}

/// <summary>
/// Appends .rep when the name contains no .rep anywhere, ignoring case: sales becomes sales.rep,
/// while SALES.REP is kept. File name, directory and recent list change only after a successful
/// write, so a failed save keeps the previous name.
/// </summary>
void itemSaveAs_actionPerformed (Object sender, EventArgs e){
  FileInfo file = this.getFileName("Select File",this.currentDirName,this.currentFileName,true);
  if (file!=null){
     String f = file.FullName;
     String n = file.Name;
     if (n.ToLower().IndexOf(".rep")<0){
        f=f+".rep";
        n= n+ ".rep";
     }
     this.Cursor = Cursors.WaitCursor;
     bool saved = this.exportFile(f);
     this.Cursor = Cursors.Default;
     if (!saved) return;
     this.currentFileName=n;
     this.currentDirName=file.DirectoryName;
     this.addLastReport(f);
     this.settingsForm.workingDirectory = this.currentDirName;
  }
}

/// <summary>
/// Closes the database before importFile replaces the report. On failure the file name is cleared
/// so Save asks for a new one, while the directory is still remembered.
/// </summary>
void itemOpen_actionPerformed (Object sender, EventArgs e){
   FileInfo file =this.getFileName("Select File to be loaded",currentDirName,currentFileName,false);
   if (file!=null){
     if(file.Exists){
        this.Cursor = Cursors.Default;
        this.closeDB();
        bool loaded = this.importFile(file.FullName);
        this.currentFileName=loaded ? file.Name : "";
        this.currentDirName=file.DirectoryName;
        if (loaded) this.addLastReport(file.FullName);
        this.settingsForm.workingDirectory = this.currentDirName;
        this.Cursor = Cursors.Default;
        // Re-applies the loaded page size through setDefaultPageSize, then lays the bands out
        // again.
        this.setPropWidth(this.report.mPageWidthCM);
        this.setPropHeight(this.report.mPageHeightCM);
        this.resizeReport();
     }
   }

}

/// <summary>
/// Makes the list match the five check marks, then rebuilds reportArea's children in list order and
/// relays out. Report header goes first, page header after it (or first), report footer just before
/// the last element when the page footer is present, and page footer and background at the end.
/// From [Detail] with all checked this gives Header, Page Header, Detail, Footer, Page Footer,
/// Background.
/// </summary>
public void updateAreas(){

   // Positions are set only when a band is inserted; bands already present keep their place.
   if (this.itemHeaderReport.Checked && !areas.Contains(hdrArea)) areas.Insert(0,hdrArea);
   if (!this.itemHeaderReport.Checked && areas.Contains(hdrArea)) areas.Remove(hdrArea);
   if (this.itemHeaderPage.Checked && !areas.Contains(hdrPageArea)) {
      int index=1;
      if (!this.itemHeaderReport.Checked) index =0;
      areas.Insert(index,hdrPageArea);
   }
   if (!this.itemHeaderPage.Checked && areas.Contains(hdrPageArea)) areas.Remove(hdrPageArea);
   if (this.itemFooterReport.Checked && !areas.Contains(footerArea)){
      if (areas.Contains(footerPageArea))
         areas.Insert(areas.size()-1,footerArea);
      else
         areas.addElement(footerArea);
   }
   if (!this.itemFooterReport.Checked && this.areas.Contains(footerArea)) this.areas.Remove(footerArea);
   if (this.itemFooterPage.Checked && !areas.Contains(footerPageArea)) this.areas.addElement(footerPageArea);
   if (!this.itemFooterPage.Checked && this.areas.Contains(footerPageArea)) this.areas.Remove(footerPageArea);
   if (!this.itemBackground.Checked && this.areas.Contains(backArea)) this.areas.Remove(backArea);
   if (this.itemBackground.Checked && !this.areas.Contains(backArea)) this.areas.addElement(backArea);

   scrollArea.Focus();
   this.SuspendLayout();
   // Children are cleared and re-added so their order follows areas.
   this.reportArea.Controls.Clear();
   int i;
   for(i=0;i<this.areas.size();i++){
      reportArea.Controls.Add((RVAreaPanel)this.areas.elementAt(i));
   }
   this.ResumeLayout();
   this.resizeReport();
}

/*
 * Create a new, empty, report
 */
void itemNew_actionPerformed (Object sender, EventArgs e){
  // Resets the file name and naming counter, then lets newReport ask for confirmation.
  this.currentFileName="";
  this.areaNameCounter=1;
  this.Cursor = Cursors.WaitCursor;
  this.newReport(true);
  this.Cursor = Cursors.Default;
}

/*
 * Whether this is an evaluation version
 */
bool isEvaluationVersion(){
    return true;
}

/*
 * Close db connection
 */
private String closeDB(){
      // Returns an empty string on success or when there is no report, otherwise the error
      // message, which setPropDB_Active shows to the user.
      if (this.report!=null){
         try{
             this.report.closeDB();
         } catch(System.Exception sqle){
            Console.WriteLine("Error: " + sqle.Message);
            return sqle.Message;
         }
      }
      return "";
}

/*
 * Return the database command object
 */
internal System.Data.IDbCommand getDBCommand(){
   return this.dbCommand;
}

/*
 * Create a new report, close database connection if open,
 * prompt before in case the user decides to cancel the opperation.
 */
private void newReport(bool interactive){
// Defaults to a 21 by 29.7 centimetre page (A4) with the OLEDB provider, no frame and the database
// off. The special bands are 1.5 high, Detail 4 and Background 10. Only Detail is added directly;
// updateAreas adds the other five because all their check marks are set.
RVAreaPanel mainArea;
  if (interactive){
     if (System.Windows.Forms.MessageBox.Show("Do you want to create a new report?","new...",System.Windows.Forms.MessageBoxButtons.YesNo,System.Windows.Forms.MessageBoxIcon.Question)==System.Windows.Forms.DialogResult.No){
       return;
     }
  }
  // Any open connection of the previous report is closed before it is replaced.
  this.closeDB();
  report = new Report();
  report.setDBConProvider("OLEDB");
  // The new report needs this designer as its listener, as the constructor's report does.
  report.setObjectListener(this);
  setPropHeight(29.7);
  setPropWidth(21);

  this.setPropFrame(false);
  this.setPropDB_Active(false);
  // Old bands are dropped before the new special-band fields are assigned.
  areas.removeAllElements();

  hdrArea = this.createNewArea(1.5);
  hdrArea.setPropName("Header");
  hdrArea.area.runtimeArea.setAreaType(RArea.AREA_REPORT_HEADER);
  hdrPageArea = this.createNewArea(1.5);
  hdrPageArea.setPropName("Page Header");
  hdrPageArea.area.runtimeArea.setAreaType(RArea.AREA_PAGE_HEADER);
  footerArea = this.createNewArea(1.5);
  footerArea.setPropName("Footer");
  footerArea.area.runtimeArea.setAreaType(RArea.AREA_REPORT_FOOTER);
  footerPageArea = this.createNewArea(1.5);
  footerPageArea.setPropName("Page Footer");
  footerPageArea.area.runtimeArea.setAreaType(RArea.AREA_PAGE_FOOTER);
  mainArea = this.createNewArea(4);
  mainArea.setPropName("Detail");
  mainArea.area.runtimeArea.setAreaType(RArea.AREA_DETAIL);
  backArea=this.createNewArea(10);
  backArea.setPropName("Background");
  backArea.area.runtimeArea.setAreaType(RArea.AREA_BACKGROUND);

  this.itemFooterPage.Checked=true;
  this.itemFooterReport.Checked=true;
  this.itemHeaderReport.Checked=true;
  this.itemHeaderPage.Checked=true;
  this.itemBackground.Checked=true;

  this.addArea(mainArea,null);
  this.updateAreas();
}

void itemAbout_actionPerformed (Object sender, EventArgs e){
  about dlg = new about();
  dlg.TopMost=true;
  dlg.ShowDialog();
}

/*
 * Select an area
 */
public void setSelectedArea(RVAreaPanel a){
// When the selection moves to another band, objects selected in the old one are deselected; then
// every band except a loses its selected look. Passing null clears the selection.
int i;
   if (this.selectedArea!=null){
     if (this.selectedArea!=a)
      this.selectedArea.area.deSelect();
   }
   this.selectedArea=a;
   for(i=0;i<this.areas.size();i++){
      RVAreaPanel rp = (RVAreaPanel)this.areas.elementAt(i);
      if (rp!=a){
         rp.setSelected(false);
      }
   }
}

/*
 * Change references to an area.
 */
internal void changeReferences(RVAreaPanel a, String n){
// Renames links to band a in every other band: super area, header area and group header and footer
// names equal to a's current name become n. Must run before a itself is renamed, since the old
// name is read from a. A null or empty n does nothing.
String oldName;
int i;
RVAreaPanel rp;
  if (n==null) return;
  if (n.Length==0) return;
  oldName = a.getPropName();
  for(i=0;i<this.areas.size();i++){
     rp = (RVAreaPanel)this.areas.elementAt(i);
     if (rp!=a){
         if (rp.getPropDB_super_area().CompareTo(oldName)==0) rp.setPropDB_super_area(n);
         if (rp.getPropHeader_area().CompareTo(oldName)==0) rp.setPropHeader_area(n);
         if (rp.getPropGroup_header().CompareTo(oldName)==0) rp.setPropGroup_header(n);
         if (rp.getPropGroup_footer().CompareTo(oldName)==0) rp.setPropGroup_footer(n);
     }
  }
}

/*
 * Find group detail area with the given footer or header name
 */
public RVAreaPanel findGroupDetailArea(String headerOrFooter){
// Returns the first band whose group footer or header name equals the argument; null or empty
// input gives null.
int i;
   if (headerOrFooter==null) return null;
   if (headerOrFooter.Length==0) return null;
   for(i=0;i<this.areas.size();i++){
      RVAreaPanel rp = (RVAreaPanel)this.areas.elementAt(i);
      if (rp.getPropGroup_footer().CompareTo(headerOrFooter)==0) return rp;
      if (rp.getPropGroup_header().CompareTo(headerOrFooter)==0) return rp;
   }
   return null;
}

/*
 * Find area with the given name
 */
public RVAreaPanel findArea(String n){
// Returns the first band whose name compares equal to n; null or empty input gives null.
int i;
   if (n==null) return null;
   if (n.Length==0) return null;

   for(i=0;i<this.areas.size();i++){
      RVAreaPanel rp = (RVAreaPanel)this.areas.elementAt(i);
      if (rp.getPropName().CompareTo(n)==0) return rp;
   }
   return null;
}

void itemReportProperties_actionPerformed (Object sender, EventArgs e){
   // Points the shared properties window at the report and shows it if hidden.
   RVObject.propertiesF.setObject(this);
   if (!RVObject.propertiesF.Visible)
       RVObject.propertiesF.Show();
}

void itemNewArea_actionPerformed (Object sender, EventArgs e){

   // Picks the band to insert before. With no selection or a header selected, the first band after
   // the headers is used; with a footer or background selected, the new band goes before the
   // report footer, else the page footer, else at the end. Otherwise it goes just before the
   // selected band. Example: Header, Page Header, Detail, Footer with nothing selected puts the
   // new band before Detail.
   RVAreaPanel lastPan = selectedArea;
   int i;


   if (lastPan==hdrArea || lastPan==hdrPageArea || lastPan ==null){
       for(i=0;i<areas.size();i++){
           RVAreaPanel rvap = (RVAreaPanel)areas.elementAt(i);
           if (rvap!=hdrArea && rvap!=hdrPageArea) {
              lastPan = rvap;
              break;
           }
       }
   }
   if (lastPan==footerArea || lastPan==footerPageArea || lastPan==backArea){
        lastPan=footerArea;
        if (!areas.Contains(lastPan)) lastPan=footerPageArea;
        if (!areas.Contains(lastPan)) lastPan=null;
   }
   RVAreaPanel pan = new RVAreaPanel();
   pan.setPropName("Detail "+areaNameCounter);
   areaNameCounter++;
   pan.area.report=this;
   pan.area.runtimeArea.setAreaType(RArea.AREA_DETAIL);
   // New detail bands are 5 high and take the current counter in their name.
   pan.setPropHeight(5);
   pan.Size=new Size(this.getReportWidthPixels(),5*this.report.getResolution());
   this.addArea(pan,lastPan);
   this.updateAreas();
}

/// <summary>
/// Group headers and footers cannot be removed alone. A special band is only hidden by clearing its
/// check mark, so its content survives; a group detail band also removes the header and footer
/// named in it. Errors are logged to the console.
/// </summary>
void itemDeleteArea_actionPerformed (Object sender, EventArgs e){
   try{

   if (this.selectedArea==null) return;
   if (this.selectedArea.area.runtimeArea.getAreaType()==RArea.AREA_GROUP_HEADER || this.selectedArea.area.runtimeArea.getAreaType()==RArea.AREA_GROUP_FOOTER){
      System.Windows.Forms.MessageBox.Show("Please select the detail area for deleting the group","Delete...",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information);
      return;
   }
   if (System.Windows.Forms.MessageBox.Show("Do you want to delete "+this.selectedArea.getPropName()+" ?","Delete...",System.Windows.Forms.MessageBoxButtons.YesNo,System.Windows.Forms.MessageBoxIcon.Question)==System.Windows.Forms.DialogResult.No){
      return;
   }
   bool special=false;
   if (this.selectedArea ==this.hdrArea){
      this.itemHeaderReport.Checked=false;
      special = true;
   }
   if (this.selectedArea ==this.hdrPageArea){
      this.itemHeaderPage.Checked=false;
      special = true;
   }
   if (this.selectedArea ==this.footerArea){
      this.itemFooterReport.Checked=false;
      special = true;
   }
   if (this.selectedArea ==this.footerPageArea){
      this.itemFooterPage.Checked=false;
      special = true;
   }
   if (this.selectedArea ==this.backArea){
      this.itemBackground.Checked=false;
      special = true;
   }
   if (!special){
       // Header and footer are found by the names stored in the detail band, so renamed links must
       // already be updated.
       if (this.selectedArea.area.runtimeArea.getAreaType()==RArea.AREA_GROUP_DETAIL){
          RVAreaPanel Footer = this.findArea(this.selectedArea.getPropGroup_footer());
          RVAreaPanel Header = this.findArea(this.selectedArea.getPropGroup_header());
          if (Footer!=null) areas.Remove(Footer);
          if (Header!=null) areas.Remove(Header);
       }
       areas.Remove(this.selectedArea);
   }
   // The selection is cleared before updateAreas, since the selected band may no longer be listed.
   this.selectedArea=null;
   this.updateAreas();
   }catch(System.Exception ex){System.Console.WriteLine("Error deleting area: "+ex.Message);}


}

/// <summary>
/// Flips the check mark, drops the selection if the band now hidden held it, and lets updateAreas
/// add or remove the band; the four handlers below do the same for the other special bands.
/// </summary>
void itemBackground_actionPerformed (Object sender, EventArgs e){
   this.itemBackground.Checked=!this.itemBackground.Checked;
   if (!this.itemBackground.Checked){
     if (this.selectedArea==this.backArea) this.selectedArea=null;
   }
   updateAreas();
}

void itemHeaderReport_actionPerformed (Object sender, EventArgs e){
   this.itemHeaderReport.Checked=!this.itemHeaderReport.Checked;
   if (!this.itemHeaderReport.Checked){
     if (this.selectedArea==this.hdrArea) this.selectedArea=null;
   }
   updateAreas();
}

void itemFooterPage_actionPerformed (Object sender, EventArgs e){
   this.itemFooterPage.Checked=!this.itemFooterPage.Checked;
   if (!this.itemFooterPage.Checked){
     if (this.selectedArea==this.footerPageArea) this.selectedArea=null;
   }
   updateAreas();
}

void itemHeaderPage_actionPerformed (Object sender, EventArgs e){
   this.itemHeaderPage.Checked=!this.itemHeaderPage.Checked;
   if (!this.itemHeaderPage.Checked){
     if (this.selectedArea==this.hdrPageArea) this.selectedArea=null;
   }
   updateAreas();
}

void itemFooterReport_actionPerformed (Object sender, EventArgs e){
   this.itemFooterReport.Checked=!this.itemFooterReport.Checked;
   if (!this.itemFooterReport.Checked){
     if (this.selectedArea==this.footerArea) this.selectedArea=null;
   }
   updateAreas();
}

/// <summary>
/// Fixed buttons run their commands; the printReport flags are preview, print, PDF and HTML. Any
/// other button is an RToolBarButton tool: clicking a selected tool returns to normalMode,
/// otherwise it becomes selected, and every other tool is unselected so one remains selected.
/// </summary>
protected void toolbar_actionPerformed (Object sender, ToolBarButtonClickEventArgs e){
RToolBarButton rt;
int i;

   if (e.Button == btnNew){
      this.itemNew_actionPerformed(null,null);
   }
   else if (e.Button == btnOpen){
      this.itemOpen_actionPerformed(null,null);
   }
   else if (e.Button == btnPdf){
      this.printReport(false,false,true,false);
   }
   else if (e.Button == btnHTML){
      this.printReport(false,false,false,true);
   }
   else if (e.Button == btnSave){
      this.itemSave_actionPerformed(null,null);
   }
   else if (e.Button == btnPreview){
      this.printReport(true,false,false,false);
   }
   else if (e.Button == btnPrint){
      this.printReport(false, true,false,false);
   }else{
       rt = (RToolBarButton)e.Button;
          if (rt.GetSelected()){
             rt = normalMode;
             normalMode.SetSelected(true);
          }
          else rt.SetSelected(true);
          this.currentTool=rt;
          for(i=0;i<this.toolbar.Buttons.Count;i++){
            if (this.toolbar.Buttons[i] is RToolBarButton){
              RToolBarButton tb= (RToolBarButton)this.toolbar.Buttons[i];
              if (rt!=tb) tb.SetSelected(false);
            }
          }
   }
}

/*
 * Print or export the report
 */
private void printReport(bool preview, bool print, bool exportPDF, bool exportToHTML){
  // Fills the library report through getRuntimeReport and runs it once for the chosen output. A
  // null result means the database could not be opened.
  this.Cursor = Cursors.WaitCursor;
  Report myreport = this.getRuntimeReport();
  if (myreport==null) return;
  myreport.printingCancelled = false;
  String myPDFFile= wDir+ "report.pdf";
  bool closePDFFile=false;

  // A PDF file set in the report properties is cleared for the run and put back after exportPDF,
  // and its presence also triggers the PDF export after a preview or print.
  if (myreport.getPDFFile()!=null){
       if (myreport.getPDFFile().Length>0){
          myPDFFile=myreport.getPDFFile();
          myreport.setPDFFile("");
          closePDFFile=true;
       }
  }
  // Printing is turned off for PDF and HTML runs, and the previous setting is restored after
  // endReport.
  bool printingDisabled = myreport.isPrintingDisabled();
  if (!preview && !print) myreport.disablePrinting(true);

  if (preview && this.itemPreviewCustom.Checked){
    Win = new RReportWindow(myreport);
  }
  if (exportToHTML) myreport.setDHTMLActive(true);
  // Preview settings go to report, the same object as myreport.
  report.useSystemPreviewWindow = this.itemPreviewSystem.Checked;
  report.setPreview(preview);
  report.prepare();
  // Prints only top-level bands: group headers and footers, special bands and bands linked to a
  // super area are skipped. Each prints Test_Repetitions times, or once when that is zero, so a
  // value of 3 calls printArea three times.
  for(int i=0;i<this.areas.size();i++){
     RVAreaPanel rvap = (RVAreaPanel)areas.elementAt(i);
     if (rvap.area.runtimeArea.getAreaType()!=RArea.AREA_GROUP_HEADER && rvap.area.runtimeArea.getAreaType()!=RArea.AREA_GROUP_FOOTER && rvap!=hdrArea && rvap!=hdrPageArea && rvap!=footerPageArea && rvap!=footerArea && rvap!=backArea && rvap.area.runtimeArea.getLinkedArea()==null){
       int rep=1;
       if (rvap.getPropTest_Repetitions()>0) rep=rvap.getPropTest_Repetitions();
       for(int j=0;j<rep;j++)
          myreport.printArea(rvap.area.runtimeArea);
     }
  }
  myreport.endReport();
  myreport.disablePrinting(printingDisabled);
  this.Cursor = Cursors.Default;
  if (preview && this.itemPreviewCustom.Checked){
     Win.ShowNow();
  }
  if (exportToHTML){
     // HTML goes to report.html in wDir and can be opened in the browser configured in settings.
     exportHTML(myreport,wDir+"report.html");
     if (System.Windows.Forms.MessageBox.Show("File created: "+wDir+"report.html. Do you want to open it?","Export HTML",System.Windows.Forms.MessageBoxButtons.YesNo,System.Windows.Forms.MessageBoxIcon.Hand)==System.Windows.Forms.DialogResult.Yes){
                try{
                  if (this.checkBrowser()) System.Diagnostics.Process.Start(this.settingsForm.browser, wDir+"report.html");
		         }catch(System.Exception ee){Console.WriteLine(ee.Message);}
     }
  }
  // Export errors are shown and end the method; on success the user may open the file with the
  // configured browser.
  if (exportPDF || closePDFFile){
       try{
          myreport.exportPDF(myPDFFile);
       }catch(Exception e){
           Console.WriteLine(e.Message);
          System.Windows.Forms.MessageBox.Show("Error exporting to PDF: "+e.Message,"PDF Layer",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Hand);
          return;
       }
       if (closePDFFile) myreport.setPDFFile(myPDFFile);
       if (exportPDF){
           if (System.Windows.Forms.MessageBox.Show("File created: "+myPDFFile+". Do you want to open it?","Export PDF",System.Windows.Forms.MessageBoxButtons.YesNo,System.Windows.Forms.MessageBoxIcon.Question)==System.Windows.Forms.DialogResult.Yes){
                try{
                  if (this.checkBrowser()) System.Diagnostics.Process.Start(this.settingsForm.browser, myPDFFile);
		         } catch(System.Exception ee){Console.WriteLine(ee.Message);}
	       }
       }
  }
}

/// <summary>
/// Writes the HTML collected during the report run; write errors only reach the console.
/// </summary>
private void exportHTML(Report rep, String fileName){
   String myHTML =rep.getHTML();
   try{
      StreamWriter mybuf = new StreamWriter(fileName);
      mybuf.Write(myHTML);
      mybuf.Close();
   } catch(Exception e){
            Console.WriteLine(e.Message);
   }
}

public bool getPropDB_Active(){
  return this.DBAccess;
}

/// <summary>
/// Turning on with an empty connection string does nothing. Turning off closes the connection and
/// clears the flag and command only when closing succeeds. Turning on opens the database and
/// creates the shared command.
/// </summary>
public void setPropDB_Active (bool b) {
int i;
  if (b)
     if (report.getDBString().Length==0) return;
  if (DBAccess && !b){
        String err= closeDB();
        if (err.Length==0) { System.Windows.Forms.MessageBox.Show("Database closed","Close",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Question);DBAccess=false;this.dbCommand=null;}else System.Windows.Forms.MessageBox.Show("Error closing database: "+err,"Close",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Question);
  }
  if (!this.DBAccess & b){
     if (report.getDBString().Length==0)
        System.Windows.Forms.MessageBox.Show("Enter ODBC or ADO connection string","Open database",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Question);
     else{
        Cursor = Cursors.WaitCursor;
        if (report.openDB()){
           DBAccess=true;
           System.Windows.Forms.MessageBox.Show("Database successfully opened","Open database",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Question);
           if (report.getDBCon()!=null){
              this.dbCommand= report.getDBCon().CreateCommand();
           }
           // For OLEDB connections, user table names are loaded into the list that RVAreaPanel
           // offers, with an empty first entry for none.
           if (report.getDBCon() is System.Data.OleDb.OleDbConnection){
              try{
                System.Data.OleDb.OleDbConnection oleDBcon = (System.Data.OleDb.OleDbConnection)report.getDBCon();
                System.Data.DataTable mytable = oleDBcon.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables,new object[] {null, null, null, "TABLE"});
                Vector tables = new Vector();
                System.Data.DataRowCollection dataRows = mytable.Rows;
                for (i=0;i<dataRows.Count;i++)
                {
                        System.Data.DataRow row = dataRows[i];
                        System.String tableName = (System.String)row["TABLE_NAME"];
                        tables.addElement(tableName);
                }
                String[] l = new String[tables.size()+1];
                l[0]="";
                for(i=0;i<tables.size();i++)
                      l[i+1]=(String)tables.elementAt(i);
                RVAreaPanel.setListOfTables(l);
                for(i=0;i<areas.size();i++){
                     RVAreaPanel rp =(RVAreaPanel)areas.elementAt(i);
                     // Each band's selected table is set again after the table list changes.
                     rp.setPropDB_sel_table(rp.getPropDB_sel_table());

                }
             }catch(System.Exception e){Console.WriteLine("Error: "+e.Message);}
           }
           Cursor = Cursors.Default;
        }
        else{
            Cursor = Cursors.Default;
            System.Windows.Forms.MessageBox.Show("Couldn't open database","Open database",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Question);
        }
     }

  }
}

public String getPropHTML_Images_Format(){
    return this.report.exportImagesFormat;
}

public String[] getListHTML_Images_Format(){
   // Choices offered for the HTML image format property.
   String [] res = {"JPG","GIF","PNG"};
   return res;
}

public void setPropHTML_Images_Format(String s){
    this.report.exportImagesFormat=s;
}

public String getPropDate_Format(){
    return  this.report.getDateFormat();
}

public void setPropDate_Format(String s){
     this.report.setDateFormat(s);
}

public String getPropPDF_ttf_fonts(){
    return this.report.pdfFontsDirectory;
}

public void setPropPDF_ttf_fonts(String s){
    this.report.pdfFontsDirectory=s;
}

public String getPropDB_Con_String(){
   return this.report.getDBString();
}

public void setPropDB_Con_String(String s){
    // Changing the connection string clears DBAccess, so the database has to be activated again.
    this.DBAccess=false;
    this.report.setDBString(s);
}

public String getPropDB_Con_Provider(){
   return this.report.getDBConProvider();
}

public void setPropDB_Con_Provider(String s){
    // Fills in the matching connection class for known providers; OTHER and any unknown name keep
    // the current class.
    this.report.setDBConProvider(s);
    if (s.Equals("OLEDB")) this.setPropDB_Con_Class("System.Data.OleDb.OleDbConnection");
    if (s.Equals("ODBC")) this.setPropDB_Con_Class("System.Data.Odbc.OdbcConnection");
    if (s.Equals("SQL Server")) this.setPropDB_Con_Class("System.Data.SqlClient.SqlConnection");
    if (s.Equals("ORACLE")) this.setPropDB_Con_Class("System.Data.OracleClient.OracleConnection");

}

public String getPropDB_Con_Assembly(){
   return this.report.getDBConAssembly();
}

public void setPropDB_Con_Assembly(String s){
    this.report.setDBConAssembly(s);
}

public String getPropDB_Con_Class(){
   return this.report.getDBConClass();
}

public void setPropDB_Con_Class(String s){
    this.report.setDBConClass(s);
}

public String [] getListDB_Con_Provider(){
   String[] res = {"OLEDB","ODBC","SQL Server","ORACLE","OTHER"};
   return res;
}

/// <summary>
/// A non-empty name is accepted only if the PDFLayer class can be created; Type.GetType with no
/// assembly name searches this assembly and mscorlib. An empty name clears the setting.
/// </summary>
public void setPropPDF_file(String f){
   if (f.Length>0){
        try{
          System.Activator.CreateInstance(Type.GetType("SELTANIA.RReport.PDFLayer"));
        }catch(Exception e){
             System.Console.WriteLine(e.Message);
             System.Windows.Forms.MessageBox.Show("Could not load the PDF library. Is it installed?","Load PDF Library...",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information);
             return;
        }
   }
   report.setPDFFile(f);
}

public String getPropPDF_file(){
   // A missing file name is reported as an empty string.
   String str = this.report.getPDFFile();
   if (str==null) return "";
   return str;
}

public Color getPropBackground(){
    return this.report.getPageBackground();
}

public void setPropBackground (Color c){
 this.report.setPageBackground(c);
}

public bool getPropFrame() {
     return this.report.getPageFrameStyle()!=null;
}

public void setPropFrame (bool b) {
  if (this.report.getPageFrameStyle()!=null && !b) report.setPageFrameStyle(null);
  if (this.report.getPageFrameStyle()==null && b) {
       report.setPageFrameStyle(new RLineStyle(1,Color.Black,RLineStyle.LINE_NORMAL));
  }
}

public Color getPropFrame_Color(){
    if (this.report.getPageFrameStyle()!=null) return this.report.getPageFrameStyle().getColor();
    return Color.White;
}

public void setPropFrame_Color (Color c){
    if (this.report.getPageFrameStyle()!=null) this.report.getPageFrameStyle().setColor(c);
}

/// <summary>
/// The property is the library line type minus one and setting adds one back, so property 2 stores
/// type 3. Without a frame it reports LINE_NORMAL minus one.
/// </summary>
public int getPropFrame_Style(){
    if (this.report.getPageFrameStyle()!=null) return this.report.getPageFrameStyle().getType()-1;
    return RLineStyle.LINE_NORMAL-1;
}

public void setPropFrame_Style (int c){
    if (this.report.getPageFrameStyle()!=null) this.report.getPageFrameStyle().setType(c+1);
}

public String [] getListFrame_Style(){
   String[] res = {"NORMAL","DASHED","DOTS"};
   return res;
}

public double getPropFrame_Width(){
    // Without a frame the width reads as 0 and setting it has no effect.
    if (this.report.getPageFrameStyle()!=null) return this.report.getPageFrameStyle().getWidth();
    return 0;
}

public void setPropFrame_Width (double d){
    // Cast to int, so 1.7 is stored as 1.
    if (this.report.getPageFrameStyle()!=null) this.report.getPageFrameStyle().setWidth((int)d);
}

public double getPropWidth(){
    return this.report.mPageWidthCM;
}

public double getPropHeight(){
    return this.report.mPageHeightCM;
}

public double getPropMargin_Top(){
    return this.report.marginTop;
}

public void setPropPrinter_Dialog (bool b){
    this.report.showPrintDialog=b;
}

public bool getPropPrinter_Dialog (){
    return this.report.showPrintDialog;
}

/// <summary>
/// Updates the rulers' scale as well, but does not resize existing bands.
/// </summary>
public void setPropResolution(int r){
 this.report.setResolution(r);
Rule.pixelsCM =r;
this.columnRule.Refresh();
this.rowRule.Refresh();
}

public int getPropResolution(){
 return this.report.getResolution();
}

public double getPropFrame_V_margin(){
    return this.report.getPageFrameVerticalMargin();
}

public double getPropFrame_H_margin(){
    return this.report.getPageFrameHorizontalMargin();
}

public double getPropMargin_Bottom(){
    return this.report.marginBottom;
}

public double getPropMargin_Left(){
    return this.report.marginLeft;
}

public double getPropMargin_Right(){
    return this.report.marginRight;
}

public void setPropMargin_Top (double m){
    this.report.marginTop=m;
}

public void setPropMargin_Bottom (double m){
    this.report.marginBottom=m;
}

public void setPropFrame_V_margin (double m){
    this.report.setPageFrameVerticalMargin(m);
}

public void setPropFrame_H_margin (double m){
    this.report.setPageFrameHorizontalMargin(m);
}

public void setPropMargin_Left (double m){
    this.report.marginLeft=m;
}

public void setPropMargin_Right (double m){
    this.report.marginRight=m;
}

/// <summary>
/// Keeps the other dimension; both setters go through setDefaultPageSize.
/// </summary>
public void setPropWidth (double w){
    this.report.setDefaultPageSize(w,this.report.mPageHeightCM);
}

public void setPropHeight (double h){
   this.report.setDefaultPageSize(this.report.mPageWidthCM,h);
}

public String getPropName(){
    return this.name;
}

public void setPropName (String n){
    this.name=n;
}

public int getPropOrientation(){
    return this.report.getOrientation();
}

public void setPropOrientation (int o){
    this.report.setOrientation(o);
}

public bool getPropDHTML_active(){
    return this.report.getDHTMLActive();
}

public void setPropDHTML_active (bool b){
     this.report.setDHTMLActive(b);
}

public bool getPropDisable_printing(){
    return this.report.isPrintingDisabled();
}

public void setPropDisable_printing (bool b){
     this.report.disablePrinting(b);
}

public String[] getListOrientation(){
String [] res ={"Vertical","Horizontal"};
return res;
}

/*
 * Load a file in the given format
 */

public bool importFile(String f){
  // Starts from a new Report with its database settings blank and all bands removed, so nothing
  // from the previous report carries over.
  this.report = new Report(28);
  this.report.setDBString("");
  this.report.setDBConProvider("");
  this.report.setDBConClass("");
  this.report.setObjectListener(this);
  this.setPropDB_Active(false);
  this.areas.removeAllElements();
  String line="";
  String par="";
  String val="";
  RVAreaPanel newArea=null;
  RVObject newRVObject=null;
  StreamReader mybuf=null;
  bool loaded=true;

  try{

      mybuf = new StreamReader(f);
      // The old selection is cleared because its band is about to be replaced.
      if (this.selectedArea!=null) this.selectedArea.area.deSelect();
      this.selectedArea =null;
      // First section holds report settings up to the first line starting with ---. The key is the
      // first eight characters, trimmed, and the value starts after the equals sign at index 8:
      // WIDTH   =21 gives par WIDTH and val 21.
      while((line = mybuf.ReadLine())!=null){
         par=line;
         if (par.Length>8) par = par.Substring(0,8).Trim();
         if (line.Length>8) val = line.Substring(9).Trim();
         // Saved files write the DB lines before DBSOURCE, so the connection string is already set
         // when this opens the database.
         if (par.CompareTo("DBSOURCE")==0 && val.CompareTo("1")==0) this.setPropDB_Active(true);
         if (par.CompareTo("NAME")==0) this.name=val;

         if (par.CompareTo("ACOUNTER")==0) this.areaNameCounter=System.Convert.ToInt32(val);

         // Every line, including those handled above, is also passed to the library report.
         report.importLine(par,val);
         if (line.IndexOf("---")==0) break;
      }
      // Second section: AREA starts a band, RVOBJECT an object in the current band, and the END
      // markers close them. Lines reach the band only until its first object, and the object until
      // its END OBJECT, so a band's own settings must precede its objects.
      bool inArea=false;
      bool inObject=false;

      while ((line = mybuf.ReadLine())!=null){
             par=line;
             // Lines of eight characters or fewer, such as a bare AREA, keep the whole line as the
             // key.
             if (par.Length>8) par = par.Substring(0,8).Trim();
             if (line.Length>8) val = line.Substring(9).Trim();
             if (par.CompareTo("AREA")==0){
                newArea = new RVAreaPanel();
                newArea.area.report =this;
                // Every band starts 1.5 high and at full printable width before its own settings
                // are read.
                newArea.Size = new Size(this.getReportWidthPixels(),(int)(1.5*report.getResolution()));
                newArea.setPropHeight(1.5);
                newArea.setPropWidth(this.getReportWidthPixels()/this.report.getResolution());

                bool special=false;
                // Special bands are recognised by keywords in the value, stored in their fields
                // with their check mark, and placed later by updateAreas. Other bands are appended
                // in file order.
                if (val.IndexOf("HEADER")>=0){
                   hdrArea = newArea;
                   this.itemHeaderReport.Checked = val.IndexOf("VISIBLE")>=0;
                   special = true;
                }
                if (val.IndexOf("HPAGE")>=0){
                   hdrPageArea = newArea;
                   this.itemHeaderPage.Checked = val.IndexOf("VISIBLE")>=0;
                   special = true;
                }
                if (val.IndexOf("FOOTER")>=0){
                   footerArea = newArea;
                   this.itemFooterReport.Checked= val.IndexOf("VISIBLE")>=0;
                   special = true;
                }
                if (val.IndexOf("FPAGE")>=0){
                   footerPageArea = newArea;
                   this.itemFooterPage.Checked = val.IndexOf("VISIBLE")>=0;
                   special = true;
                }
                if (val.IndexOf("BACK")>=0){
                   backArea = newArea;
                   this.itemBackground.Checked = val.IndexOf("VISIBLE")>=0;
                   special = true;
                }
                if (!special) this.addArea(newArea,null);
                inArea=true;
             }
             if (line.CompareTo("--- END AREA ---")==0) inArea=false;
             if (inArea) newArea.importLine(par,val);
             if (par.CompareTo("RVOBJECT")==0){
                  // Keep only the class name, without its namespace
                  if (val.LastIndexOf(".")>0) val = val.Substring(val.LastIndexOf(".")+1);
                  // The class must be a non-abstract RVObject type in this namespace; otherwise
                  // the thrown error ends the load and it counts as failed.
                  Type objectType = Type.GetType("SELTANIA.RReportVB."+val);
                  if (objectType==null || objectType.IsAbstract || !typeof(RVObject).IsAssignableFrom(objectType))
                     throw new TypeLoadException("Unknown report object type: "+val);
                  newRVObject=(RVObject)System.Activator.CreateInstance(objectType);
                   newArea.area.addObject(newRVObject);
                   inObject=true;
                   inArea=false;
             }
             if (line.CompareTo("--- END OBJECT ---")==0) inObject=false;
             // The RVOBJECT line itself is the first line the new object receives.
             if (inObject) newRVObject.importLine(par,val);

      }

      mybuf.Close();
  }catch(Exception e){
    Console.WriteLine("Error importing file "+e.Message+" ("+par+"="+val+")");
    if (mybuf!=null) mybuf.Close();
    System.Windows.Forms.MessageBox.Show("Error loading "+f+": "+e.Message,"Open report",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Hand);
    loaded=false;
  }
  this.updateAreas();
  return loaded;
}

/*
 * Saves the report to the given file
 */
public bool exportFile(String f){
// Writes report settings as eight-character space-padded keys, an equals sign and the value,
// ending with a line starting ---, where importFile's first loop stops.
int i;
  StreamWriter rep=null;
  // Export report properties
  try{
  rep = new StreamWriter(f);

  rep.WriteLine("REPORT");
  rep.WriteLine("NAME    ="+this.name);
  rep.WriteLine("ACOUNTER="+this.areaNameCounter);
  // Orientation is written only when horizontal; without the line the report keeps its default.
  if (this.report.getOrientation()==Report.ORIENTATION_HORIZONTAL) rep.WriteLine("ORIENTAT=HORIZONTAL");
  rep.WriteLine("WIDTH   ="+Util.ToString(this.report.mPageWidthCM));
  rep.WriteLine("HEIGHT  ="+Util.ToString(this.report.mPageHeightCM));
  rep.WriteLine("LEFT    ="+this.report.marginLeft);
  rep.WriteLine("TOP     ="+this.report.marginTop);
  rep.WriteLine("TTFFONTS="+this.report.pdfFontsDirectory);

  rep.WriteLine("BOTTOM  ="+this.report.marginBottom);
 rep.WriteLine("RIGHT   ="+this.report.marginRight);
  rep.WriteLine("FRAMEMAR="+this.report.getPageFrameVerticalMargin());
  rep.WriteLine("FRAMEHMA="+this.report.getPageFrameHorizontalMargin());
  rep.WriteLine("BCOLOR  ="+RVObject.colorTostring(this.report.getPageBackground()));
  rep.WriteLine("IMFORMAT="+this.report.exportImagesFormat);
  rep.WriteLine("EXPORTDI="+this.report.exportDirectory);
  rep.WriteLine("PDFFILE ="+this.getPropPDF_file());
  rep.WriteLine("RESOLUTI="+this.getPropResolution());
  if (getPropPrinter_Dialog()) rep.WriteLine("PRDIALOG=1"); else rep.WriteLine("PRDIALOG=0");
  if (report.getDHTMLActive()) rep.WriteLine("DHTML   =1"); else rep.WriteLine("DHTML   =0");
  if (report.isPrintingDisabled()) rep.WriteLine("DISABLE =1"); else rep.WriteLine("DISABLE =0");
  rep.WriteLine("DATEF   ="+this.report.getDateFormat());
  rep.WriteLine("DB      ="+this.report.getDBString());
  rep.WriteLine("DBPROV  ="+this.report.getDBConProvider());
  rep.WriteLine("DBASSEM ="+this.report.getDBConAssembly());
  rep.WriteLine("DBCLASS ="+this.report.getDBConClass());
  // Written after the DB lines so import has the connection string before it opens the database.
  if (DBAccess) rep.WriteLine("DBSOURCE=1"); else rep.WriteLine("DBSOURCE=0");
  if (this.report.getPageFrameStyle()==null) rep.WriteLine("FRAME   =0"); else{
       rep.WriteLine("FRAME   =1");
       rep.WriteLine("FRCOLOR ="+RVObject.colorTostring(this.report.getPageFrameStyle().getColor()));
       rep.WriteLine("FRSTYLE ="+this.report.getPageFrameStyle().getType());
       rep.WriteLine("FRWIDTH ="+this.report.getPageFrameStyle().getWidth());
  }

  rep.WriteLine("--- END REPORT HEADER---");
  // Now, export areas
  if (this.itemHeaderReport.Checked) rep.WriteLine ("AREA    =HEADER VISIBLE"); else rep.WriteLine ("AREA    =HEADER HIDDEN");
  this.hdrArea.export(rep);
  rep.WriteLine("--- END AREA ---");
  if (this.itemHeaderPage.Checked) rep.WriteLine ("AREA    =HPAGE VISIBLE"); else rep.WriteLine ("AREA    =HPAGE HIDDEN");
  this.hdrPageArea.export(rep);
  rep.WriteLine("--- END AREA ---");
  if (this.itemBackground.Checked) rep.WriteLine ("AREA    =BACK VISIBLE"); else rep.WriteLine ("AREA    =BACK HIDDEN");
  this.backArea.export(rep);
  rep.WriteLine("--- END AREA ---");

  for(i=0;i<this.areas.size();i++){
     RVAreaPanel rp = (RVAreaPanel)areas.elementAt(i);
     if (rp !=this.hdrArea && rp !=this.hdrPageArea && rp != this.footerPageArea && rp!=this.footerArea && rp!=this.backArea){
        // Ordinary bands get a bare AREA line, which import treats as a non-special band.
        rep.WriteLine ("AREA");
        rp.export(rep);
        rep.WriteLine("--- END AREA ---");
     }
  }
  if (this.itemFooterPage.Checked) rep.WriteLine ("AREA    =FPAGE VISIBLE"); else rep.WriteLine ("AREA    =FPAGE HIDDEN");
  this.footerPageArea.export(rep);
  rep.WriteLine("--- END AREA ---");
  if (this.itemFooterReport.Checked) rep.WriteLine ("AREA    =FOOTER VISIBLE"); else rep.WriteLine ("AREA    =FOOTER HIDDEN");
  this.footerArea.export(rep);
  rep.WriteLine("--- END AREA ---");

  rep.Close();
  }catch(Exception e){
           Console.WriteLine("Error exporting report: "+e.Message);
           if (rep!=null) try{ rep.Close(); }catch(Exception){}
           System.Windows.Forms.MessageBox.Show("Error saving "+f+": "+e.Message,"Save report",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Hand);
           return false;
  }
  return true;
}

/// <summary>
/// The two preview choices stay opposite: clicking either flips it and sets the other to the
/// reverse.
/// </summary>
private void itemPreviewCustom_actionPerformed (Object sender, EventArgs e){
  itemPreviewCustom.Checked=!itemPreviewCustom.Checked;
  itemPreviewSystem.Checked=!itemPreviewCustom.Checked;
}

private void itemPreviewSystem_actionPerformed (Object sender, EventArgs e){
  itemPreviewSystem.Checked=!itemPreviewSystem.Checked;
  itemPreviewCustom.Checked=!itemPreviewSystem.Checked;
}

/*
 * CTRL+V     paste selected objects (or a single one)
 */
void itempaste_actionPerformed (Object sender, EventArgs e){
   if (this.selectedArea!=null){
      this.selectedArea.area.pasteSelected();
   }
}

/*
 * CTRL+C     Copy selected objects to a buffer
 */
void itemCopy_actionPerformed (Object sender, EventArgs e){
   if (this.selectedArea!=null){
      this.selectedArea.area.copySelected();
   }
}

/*
 * CTRL+X     Delete selected objects and copy them to a buffer
 */
void itemCut_actionPerformed (Object sender, EventArgs e){
   // Cut is copy followed by deleting the selection.
   if (this.selectedArea!=null){
      this.selectedArea.area.copySelected();
      this.selectedArea.area.delSelected();
   }
}

/*
 * Return the runtime report to be used to export the report
 */
public Report getRuntimeReport(){
// Rebuilds the library report in place from the panels on each call. Header, footer and background
// slots and the area list are cleared, the database is reopened when active, and each band's
// runtime area has its data source and items reset before being filled again. Returns null if the
// database cannot be opened.
int i,k;
Report rep = this.report;
  rep.setPageHeader(null);
  rep.setReportHeader(null);
  rep.setPageFooter(null);
  rep.setReportFooter(null);
  rep.setPageBackgroundArea(null);
  rep.removeAllAreas();
  rep.setDBString (this.report.getDBString());
  rep.setDHTMLActive(this.report.getDHTMLActive());
  rep.disablePrinting(this.report.isPrintingDisabled());
  rep.setPDFFile(this.report.getPDFFile());
  if (this.DBAccess){
     if (!rep.openDB()){
         System.Windows.Forms.MessageBox.Show("Error openning database","Open database",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
         return null;
     }
  }

  if (this.itemHeaderPage.Checked) rep.setPageHeader(this.hdrPageArea.area.runtimeArea);
  if (this.itemHeaderReport.Checked) rep.setReportHeader(this.hdrArea.area.runtimeArea);
  if (itemBackground.Checked) rep.setPageBackgroundArea(this.backArea.area.runtimeArea);

  for(i=0;i<this.areas.size();i++){
    RVAreaPanel rp = (RVAreaPanel)this.areas.elementAt(i);
    RArea ra = rp.area.runtimeArea;
    ra.setDataSource(null);
    ra.items.removeAllElements();
    // A user RSource class named by full type name is created first; a database table set on the
    // band then replaces it.
    if (rp.getPropRSource().Length>0){
       try{
             Type sourceType = Type.GetType(rp.getPropRSource());
             if (sourceType==null || sourceType.IsAbstract || !typeof(SELTANIA.RReport.RSource).IsAssignableFrom(sourceType))
                throw new TypeLoadException("Not an RSource class: "+rp.getPropRSource());
             Object o = System.Activator.CreateInstance(sourceType);
             if (o is SELTANIA.RReport.RSource)  ra.setDataSource((SELTANIA.RReport.RSource)o);
       } catch(Exception es){
          System.Console.WriteLine("Error loading user defined RSource class: "+es.Message);
       }
    }

   if (rp.getPropDB_sel_table().Length>0 && (rep.getDBCon()!=null)) {
       try{
          ra.setDataSource(new RDatabaseSource(rp.getPropDB_sel_table(),rep.getDBCon(),rep.getDBString()));
          ((RDatabaseSource)ra.getDataSource()).promptForParameters=true;
       }catch(Exception sqle){Console.WriteLine("Statement Error: "+sqle.Message);}
   }
   // Link fields apply only when the band has a data source.
   if (rp.getPropDB_link_from().Length>0  && ra.getDataSource()!=null){
      ra.getDataSource().setFromFields(RObject.convertList(rp.getPropDB_link_from()));
   }
   if (rp.getPropDB_link_to().Length>0 && ra.getDataSource()!=null){
      ra.getDataSource().setToFields(RObject.convertList(rp.getPropDB_link_to()));
   }
   // The super band is found by runtime name among all bands. Its data source is read as it stands
   // now, so a super band earlier in the list passes the source built in this pass.
   if (rp.getPropDB_super_area().Length>0){
        RArea supArea=null;
        for(k=0;k<areas.size();k++){
           if (((RVAreaPanel)areas.elementAt(k)).area.runtimeArea.getName().CompareTo(rp.getPropDB_super_area())==0){
              supArea = ((RVAreaPanel)areas.elementAt(k)).area.runtimeArea;
              break;
           }
        }
        if (supArea!=null){
           if (ra.getDataSource()!=null) ra.getDataSource().setLinkSource(supArea.getDataSource());
           ra.setLinkedArea(supArea);
        }
   }
   // Header area and group header and footer links are resolved by runtime name in the same way;
   // names with no matching band are left unset.
   if (rp.getPropHeader_area().Length>0){
        RArea supArea=null;
        for(k=0;k<areas.size();k++){
           if (((RVAreaPanel)areas.elementAt(k)).area.runtimeArea.getName().CompareTo(rp.getPropHeader_area())==0){
              supArea = ((RVAreaPanel)areas.elementAt(k)).area.runtimeArea;
              break;
           }
        }
        if (supArea!=null){
           ra.setHeaderArea(supArea);
        }
   }
   if (rp.getPropGroup_by().Length>0){
        ra.setGroupByFields(RObject.convertList(rp.getPropGroup_by()));
   }
   if (rp.getPropGroup_header().Length>0){
        RArea supArea=null;
        for(k=0;k<areas.size();k++){
           if (((RVAreaPanel)areas.elementAt(k)).area.runtimeArea.getName().CompareTo(rp.getPropGroup_header())==0){
              supArea = ((RVAreaPanel)areas.elementAt(k)).area.runtimeArea;
              break;
           }
        }
        if (supArea!=null){
           ra.setGroupHeaderArea(supArea);
        }
   }
   if (rp.getPropGroup_footer().Length>0){
        RArea supArea=null;
        for(k=0;k<areas.size();k++){
           if (((RVAreaPanel)areas.elementAt(k)).area.runtimeArea.getName().CompareTo(rp.getPropGroup_footer())==0){
              supArea = ((RVAreaPanel)areas.elementAt(k)).area.runtimeArea;
              break;
           }
        }
        if (supArea!=null){
           ra.setGroupFooterArea(supArea);
        }
   }

   // Objects get their centimetre values refreshed before their library objects are added; page
   // breaks use the one-argument add.
   for(k=0;k<rp.area.objects.size();k++){
      RVObject rvo = (RVObject)rp.area.objects.elementAt(k);
      rvo.updateCM();
      RObject ro = rvo.robject;
      if (ro!=null){
            if (ro is RPageBreak) ra.add(ro); else ra.add(ro,false);
      }
   }

   // Special bands are not added to the area list; they are attached as headers, footers and
   // background instead.
   if (rp!=hdrArea && rp!=hdrPageArea && rp!=footerPageArea && rp!=footerArea && rp!=backArea){
      rep.addArea(ra);
   }
  }
  rep.setTitle(this.name);
  // Footers are attached after the loop, once their items have been rebuilt.
  if (this.itemFooterReport.Checked) rep.setReportFooter(this.footerArea.area.runtimeArea);
  if (this.itemFooterPage.Checked) rep.setPageFooter(this.footerPageArea.area.runtimeArea);
return rep;
}

/// <summary>
/// Returns true when a browser is configured in settings, otherwise tells the user where to set
/// one.
/// </summary>
private bool checkBrowser(){
    if (this.settingsForm.browser!=null)
           if(this.settingsForm.browser.Length>0) return true;
    System.Windows.Forms.MessageBox.Show("Please define browser to be used: administration->settings","Warning",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information);
    return false;
}

void itemBrowser_actionPerformed (Object sender, EventArgs e){
  // Opens the settings window on top, then lays the bands out again.
  this.settingsForm.TopMost=true;
  this.settingsForm.myShow();
  this.resizeReport();
}

void itemHelpRReport_actionPerformed (Object sender, EventArgs e){
  try{
     // Help pages are opened from wDir in the configured browser; launch errors are shown to the
     // user.
     if (this.checkBrowser()) System.Diagnostics.Process.Start(this.settingsForm.browser, wDir+"RReportNET_Help.html");
  }catch(Exception ei){
      System.Windows.Forms.MessageBox.Show(""+ei.Message,"Error openning help file",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
  }
}

void itemHelpVB_actionPerformed (Object sender, EventArgs e){
  try{
     if (this.checkBrowser()) System.Diagnostics.Process.Start(this.settingsForm.browser, wDir+"RReportNETVB_Help.html");
  }catch(Exception ei){
      System.Windows.Forms.MessageBox.Show(""+ei.Message,"Error openning help file",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
  }
}

void itemFront_actionPerformed (Object sender, EventArgs e){
   // Acts only when a band is selected; the align and resize handlers below follow the same
   // pattern with their own keyword.
   if (this.selectedArea!=null){
      this.shiftPressed=false;
      this.selectedArea.area.sendFrontSelected();
   }
}
void itemBack_actionPerformed (Object sender, EventArgs e){
   if (this.selectedArea!=null){
      this.shiftPressed=false;
      this.selectedArea.area.sendBackSelected();
   }
}

void itemTop_actionPerformed (Object sender, EventArgs e){
   if (this.selectedArea!=null){
      this.shiftPressed=false;
      this.selectedArea.area.alignSelected("TOP");
   }
}

void itemBottom_actionPerformed (Object sender, EventArgs e){
   if (this.selectedArea!=null){
      this.shiftPressed=false;
      this.selectedArea.area.alignSelected("BOTTOM");
   }
}

void itemLeft_actionPerformed (Object sender, EventArgs e){
   if (this.selectedArea!=null){
      this.shiftPressed=false;
      this.selectedArea.area.alignSelected("LEFT");
   }
}

void itemRight_actionPerformed (Object sender, EventArgs e){
   if (this.selectedArea!=null){
      this.shiftPressed=false;
      this.selectedArea.area.alignSelected("RIGHT");
   }
}

void itemWider_actionPerformed (Object sender, EventArgs e){
   if (this.selectedArea!=null){
      this.shiftPressed=false;
      this.selectedArea.area.alignSizeSelected("WIDER");
   }
}

void itemNarrower_actionPerformed (Object sender, EventArgs e){
   if (this.selectedArea!=null){
      this.shiftPressed=false;
      this.selectedArea.area.alignSizeSelected("NARROWER");
   }
}

void itemShorter_actionPerformed (Object sender, EventArgs e){
   if (this.selectedArea!=null){
      this.shiftPressed=false;
      this.selectedArea.area.alignSizeSelected("SHORTER");
   }
}

void itemHigher_actionPerformed (Object sender, EventArgs e){
   if (this.selectedArea!=null){
      this.shiftPressed=false;
      this.selectedArea.area.alignSizeSelected("HIGHER");
   }
}

void itemFile_actionPerformed (Object sender, System.EventArgs e){
RMenuItem item = (RMenuItem)sender;
// Strips the FILE prefix from UserData to get the path. On failure the file name is cleared, as
// with Open.
String fileName = item.UserData.Substring(4);
FileInfo file=null;
   bool loaded = this.importFile(fileName);
   if (loaded) this.addLastReport(fileName);
   file = new FileInfo(fileName);
   this.currentFileName=loaded ? file.Name : "";
   this.currentDirName=file.DirectoryName;
}

/// <summary>
/// Required by RObjectListener; the designer ignores clicks on preview objects.
/// </summary>
public void objectClicked (SELTANIA.RReport.RPage p, SELTANIA.RReport.RObjectInstance o){
}

/// <summary>
/// Chooses the insertion point the same way as inserting a band, then creates a group detail with
/// its header and footer. The detail stores their runtime names so delete and getRuntimeReport can
/// find them. All three go before the same band, giving header (2 high), detail (3), footer (2),
/// and share one counter value, such as Group 4 header.
/// </summary>
void itemGroup_actionPerformed (Object sender, EventArgs e){

 RVAreaPanel lastPan = selectedArea;
   int i;
   if (lastPan==hdrArea || lastPan==hdrPageArea || lastPan ==null){
       for(i=0;i<areas.size();i++){
           RVAreaPanel rvap = (RVAreaPanel)areas.elementAt(i);
           if (rvap!=hdrArea && rvap!=hdrPageArea) {
              lastPan = rvap;
              break;
           }
       }
   }
   if (lastPan==footerArea || lastPan==footerPageArea || lastPan==backArea){
        lastPan=footerArea;
        if (!areas.Contains(lastPan)) lastPan=footerPageArea;
        if (!areas.Contains(lastPan)) lastPan=null;
   }
   RVAreaPanel pan = new RVAreaPanel();
   pan.setPropName("Group "+areaNameCounter+" detail");
   pan.area.runtimeArea.setAreaType(RArea.AREA_GROUP_DETAIL);
   pan.area.report=this;
   RVAreaPanel panHeader = new RVAreaPanel();
   panHeader.setPropName("Group "+areaNameCounter+" header");
   panHeader.area.runtimeArea.setAreaType(RArea.AREA_GROUP_HEADER);
   panHeader.area.report=this;
   RVAreaPanel panFooter = new RVAreaPanel();
   panFooter.area.runtimeArea.setAreaType(RArea.AREA_GROUP_FOOTER);
   panFooter.setPropName("Group "+areaNameCounter+" footer");
   panFooter.area.report=this;
   pan.setPropGroup_footer(panFooter.area.runtimeArea.getName());
   pan.setPropGroup_header(panHeader.area.runtimeArea.getName());
   areaNameCounter++;
   this.addArea(panHeader,lastPan,2);
   this.addArea(pan,lastPan,3);
   this.addArea(panFooter,lastPan,2);
   this.updateAreas();
}

/// <summary>
/// Runs the splash as a modal dialog on its own thread until the constructor closes it.
/// </summary>
public static void splashThread(){
  splash.ShowDialog();
}


/// <summary>
/// Windows Forms needs a single-threaded apartment on the UI thread. The splash thread starts
/// before the window is built, and start-up errors are printed to the console.
/// </summary>
[STAThread]
public static void Main(String[] args){
    try{
  System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(splashThread));
  t.Start();

  RVReport  myapp = new RVReport();
  System.Windows.Forms.Application.Run(myapp);
  }catch(Exception e){System.Console.WriteLine(e.Message);}
}

/// <summary>
/// Created with the class's static state, so it exists before Main starts the splash thread.
/// </summary>
static Splash splash = new Splash();

}// end of class

}// de namespace
