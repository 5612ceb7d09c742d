/*
 * Builds paged report output from a design of areas and objects, then shows it in a preview,
 * prints it or exports it. A design is loaded with importReport, and its connection is opened
 * through openDB. A run starts with prepare, continues with printArea calls for body areas, and
 * ends with endReport. printAreaInternal places each area on the current page in centimetres and
 * calls pageBreak when the next area would reach the page footer; it also recurses into group,
 * header and linked areas. Each printed object becomes an instance on an RPage kept in Pages.
 * Those pages are later replayed for the RPreview canvas, PrintDocument callbacks and PDF or HTML
 * export, and [Pages] placeholders are filled only once the last page exists.
 */
using System.Data;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Reflection;
using System.Resources;
using System.IO;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System;
using SELTANIA.RReport.Exp;
namespace SELTANIA.RReport {
	/// <summary>
	/// Panel that hosts the preview: ViewArea holds the RPreview canvas, and AutoScroll lets a page
	/// larger than the control scroll.
	/// </summary>
	public class Report : Panel {
		public PrintDialog printDialog;

		RLineStyle frameStyle=null;
		RPicture mPageBackgroundImage=null;
		/// <summary>
		/// Connection used by TABLE data sources; openDB creates it from dbString and the provider
		/// settings unless it is already open.
		/// </summary>
		IDbConnection dbCon=null;
		Evaluator evaluator = new Evaluator();
		
		RArea pageHeader;
		RArea pageFooter;
		RArea reportHeader;
		RArea reportFooter;
		/// <summary>
		/// When true, newPage doesn't add pages to Pages, so preview navigation, pd_PrintPage,
		/// exportPDF and exportHTML have no stored pages to replay.
		/// </summary>
		public bool discardPagesInmediatelly=false;
		public int tipDelay = 300; //ms
		public bool activateTips=true;
		public bool activateActions=true;
		public bool debug=false;
		
		
		/// <summary>
		/// Preview mode: endReport shows the first page instead of sending the job to the printer,
		/// and prepare resets dNumber only in this mode.
		/// </summary>
		protected bool bPreview = false;
		
		RObjectListener objlistener=null;
		RPage currentPage;
		public PrintDocument printDocument;
		public Font tipFont=new Font(new FontFamily("Arial"), 10.0f);
		public Color tipColor=Color.Black;
		public Color tipBorder=Color.Gray;
		public Color tipBack=Color.Yellow;
		/// <summary>
		/// Any non-zero value makes RPreview.OnPaint draw the tooltip of selectedObject at
		/// cursorX/cursorY.
		/// </summary>
		long showingTipTime=0;
		int cursorX=0;
		int cursorY=0;
		
		/// <summary>
		/// Layout cursor in centimetres from the page's top-left corner. currentX/currentY mark
		/// where the next area starts, and currentMaxY is the lowest bottom edge reached on the
		/// page so far.
		/// </summary>
		double currentX;
		double currentY;
		double currentMaxY;
		PDFLayer pdfLayer = null;
		DHTMLLayer DHtmlLayer = null;
		
		public string exportDirectory="";
		public string imagesHTMLPrefix="";
		public string exportImagesFormat="PNG";
		public bool useSystemPreviewWindow=false;
		/// <summary>
		/// Centimetres per inch: dividing centimetres by it gives inches, e.g. 21 / 2.54 ≈ 8.27.
		/// </summary>
		internal static double CmDPI = 2.54;
		
		public string pdfFontsDirectory=".\\fonts\\";

		/// <summary>
		/// Counts areas passed to printAreaInternal since prepare last reset it; the limit check
		/// there reads it.
		/// </summary>
		int dNumber=0;
		
		protected bool disabledPrinting=false;

		RArea mPageBackgroundArea=null;

		Color mPageBackground=Color.White;
		string dbString="";
		string dbConProvider="";
		string dbConClass="";
		string dbConAssembly="";
		
		bool reportStarted=false;
		
		public Cursor actionCursor=Cursors.Hand;	
		public RObjectInstance selectedObject=null;
		public bool showPrintDialog=true;
		
		/// <summary>
		/// Body areas in the order added, each wrapped in RAreaProp. Headers, footers and the
		/// background area are held in their own fields instead.
		/// </summary>
		Vector areas=new Vector();
		/// <summary>
		/// Every RPage made by newPage, in page order; the index is the page number minus one.
		/// </summary>
		Vector Pages=new Vector();
		RPreview PreviewCanvas=null;
		Panel ViewArea=new Panel();
		bool bDHTML=true;
		
		/// <summary>
		/// Drive multi-column areas: consecutive prints of the same area step through a.columns
		/// columns before wrapping back to the first column on a new row.
		/// </summary>
		RArea lastPrintedArea=null;
		int lastPrinterAreaColumn=1;

		/// <summary>
		/// Values for RArea.AreaPosition. NEXT places an area below everything printed so far.
		/// UNDER places it below its Reference, or below its own previous print. RIGHT places it to
		/// the right of the Reference's top edge.
		/// </summary>
		public static int POSITION_NEXT=0;
		public static int POSITION_UNDER=1;
		public static int POSITION_RIGHT=2;
		
		public static int ORIENTATION_VERTICAL=0;
		public static int ORIENTATION_HORIZONTAL=1;
		
		int Orientation=ORIENTATION_VERTICAL;
		
		double pageFrameVerticalMargin=0;
		double pageFrameHorizontalMargin=0;
		

		
		int currentPageNumber=0;
		/// <summary>
		/// Number shown for [Page]. It grows with currentPageNumber but returns to zero at each
		/// report break, while currentPageNumber and maxPages keep counting across the whole run.
		/// </summary>
		int pageSubCounter=0;
		int showPages=1;
		int maxPages=0;
		double currentScale=1.0;
		double currentSeveralPagesScale=1.0;
		
		/// <summary>
		/// HTML output indexed by page number from 1. When HTMLPages is false, slot 1 collects the
		/// whole report as one document.
		/// </summary>
		string[] sHTML=new string[10000];
		string repTitle="Untitled Report";
		bool HTMLPages=false;

		protected bool firstCreateObjects=false;
		
		public bool printingCancelled=false;
		public double marginLeft = 2.0; //cm
		public double marginRight = 2.0; //cm
		public double marginBottom = 2; //cm
		public double marginTop = 2; //cm
		public double mPageWidthCM = 21.0; //cm
		int pageIndex = 0;
		public double mPageHeightCM = 29.7; //cm
		/// <summary>
		/// Pixels per centimetre, since setDefaultPageSize multiplies centimetre sizes by it; the
		/// default (int)(100 / 2.54) truncates 39.37 to 39.
		/// </summary>
		int mResolution = (int)(100.0 / CmDPI); //pixels per inch
		
		/// <summary>
		/// The constructor overwrites these through setDefaultPageSize, e.g. 21 cm × 39 = 819 and
		/// 29.7 cm × 39 = 1158.
		/// </summary>
		int mPageWidth = 876; //in pixels
		int mPageHeight = 1169; //in pixels
		
		string imageFile="";
		string imageFormat="";
		string PDFFile="";
		string dateFormat="dd MMM yyyy";

		/// <summary>
		/// Bitmap and Graphics that pages are measured and drawn on. page1 is the page shown first
		/// in the preview; page2 is its neighbour when two pages are shown.
		/// </summary>
		Image pageImage1 = null;
		Graphics pageGraphics1= null;
		RPage page1=null;
		
		Image pageImage2 = null;
		Graphics pageGraphics2= null;
		RPage page2=null;

		/// <summary>
		/// Incremented for each area print and stamped on every object instance created during it,
		/// so all instances from one print share an id; prepare resets it.
		/// </summary>
		long areaRepetitionId=0;		

public Report() : base() {
	createRReport(0);
}

/// <summary>
/// A reso of zero or less falls back to the default resolution in createRReport.
/// </summary>
public Report(int reso) : base() {
	createRReport(reso);
}

public void setObjectListener(RObjectListener l) {
	objlistener=l;
}

public string getDBString() {
	return dbString;
}

public void setDBString(string s) {
	dbString=s;
}

public string getDBConProvider() {
	return dbConProvider;
}

public void setDBConProvider(string s) {
	dbConProvider=s;
}

public void setDBConAssembly(string s) {
	dbConAssembly=s;
}

public string getDBConAssembly() {
	return dbConAssembly;
}

public string getDBConClass() {
	return dbConClass;
}

public void setDBConClass(string s) {
	dbConClass=s;
}

public void disablePrinting(bool b) {
	disabledPrinting=b;
}

public bool isPrintingDisabled() {
	return disabledPrinting;
}

public string getPDFFile() {
	return PDFFile;
}

public void setPDFFile(string f) {
	PDFFile=f;
}

public void setImageFile(string f, string imageF) {
	imageFile=f;
	imageFormat=imageF;
}

public double getPageFrameVerticalMargin() {
	return pageFrameVerticalMargin;
}

public void setPageFrameVerticalMargin(double d) {
	pageFrameVerticalMargin=d;
}

public double getPageFrameHorizontalMargin() {
	return pageFrameHorizontalMargin;
}

public void setPageFrameHorizontalMargin(double d) {
	pageFrameHorizontalMargin=d;
}

/// <summary>
/// Always returns true; printAreaInternal and prepare test it.
/// </summary>
bool d() {
		return true;
}

public void removeAllAreas() {
	areas.removeAllElements();
}

public void removeAreaAt(int i) {
	areas.RemoveAt(i);
}


public string getDateFormat() {
	return dateFormat;
}

public void setDateFormat(string s) {
	dateFormat=s;
}

/// <summary>
/// Linear search over body areas for the one that uses the given area as its group footer or group
/// header; returns the first match or null.
/// </summary>
public RArea getGroupDetail(RArea footerOrHeader) {

	int i=0;
	while (i<areas.size()) {
		RAreaProp ap=(RAreaProp) areas.elementAt(i);
		if (ap.area.getGroupFooterArea()==footerOrHeader) return ap.area;
		if (ap.area.getGroupHeaderArea()==footerOrHeader) return ap.area;
		
		i++;
	}
	return null;
}

/// <summary>
/// Body areas are searched first, in insertion order, then the page footer, report footer, page
/// header, report header and background. A body area therefore wins over a special area with the
/// same name; null comes back when nothing matches.
/// </summary>
public RArea getAreaByName(string name) {

	int i=0;
	while (i<areas.size()) {
		RAreaProp ap=(RAreaProp) areas.elementAt(i);
		if (ap.area.getName().CompareTo(name)==0) return ap.area;
		i++;
	}
	
	if (pageFooter!=null)
	if (pageFooter.getName().CompareTo(name)==0) return pageFooter;

	if (reportFooter!=null)
	if (reportFooter.getName().CompareTo(name)==0) return reportFooter;


	if (pageHeader!=null)
	if (pageHeader.getName().CompareTo(name)==0) return pageHeader;
	
	if (reportHeader!=null)
	if (reportHeader.getName().CompareTo(name)==0) return reportHeader;

	if (mPageBackgroundArea!=null)
	if (mPageBackgroundArea.getName().CompareTo(name)==0) return mPageBackgroundArea;
	
	return null;
}

public int getPageWidthPixels() {
	return mPageWidth;
}

public RArea getAreaAt(int i) {
	return ((RAreaProp) areas.elementAt(i)).area;
}

public int getAreaCount() {
	return areas.size();
}

public IDbConnection getDBCon() {
	return dbCon;
}

/// <summary>
/// Also copies the connection string, so openDB can rebuild a connection from dbString once this
/// one is closed.
/// </summary>
public void setDBCon(IDbConnection c) {
	dbCon=c;
	setDBString(c.ConnectionString);
}

/// <summary>
/// Close and clearing happen in one try block, so a failing Close is logged and dbCon stays set.
/// </summary>
public void closeDB() {
	try {
		if (dbCon!=null) dbCon.Close();
		dbCon=null;
	} catch (Exception e) {
		Console.WriteLine(e.Message);
	}
}

/// <summary>
/// Returns true at once if the connection is open, and also returns true without connecting when
/// dbString is empty. Otherwise the provider name picks the connection class, the type is loaded
/// from dbConAssembly or from the assembly holding OleDbConnection, and an instance is created and
/// opened. Any exception is logged and gives false.
/// </summary>
public bool openDB() {
	try {
	
	if (dbCon != null) {
	if (dbCon.State == ConnectionState.Open) {
		Console.WriteLine("Connection already open");
	return true;
	}
	}
	
	Assembly importAssembly = null;
	if (dbString != null)   {
	if (dbString.Length > 0)
   	{
		Console.WriteLine("Provider= "+dbConProvider);
		Console.WriteLine("Class= "+dbConClass);
					
		// A known provider name overrides any class set with setDBConClass; with an unknown
		// provider, the set class is kept, and OleDb is used only when no class is set at all.
		if (dbConProvider.Equals("OLEDB")) dbConClass="System.Data.OleDb.OleDbConnection";
		if (dbConProvider.Equals("ODBC")) dbConClass="System.Data.Odbc.OdbcConnection";
		if (dbConProvider.Equals("SQL Server")) dbConClass="System.Data.SqlClient.SqlConnection";
		if (dbConProvider.Equals("ORACLE")) dbConClass="System.Data.OracleClient.OracleConnection";
		if (dbConClass==null) dbConClass="";
		if (dbConClass.Length==0)
			dbConClass="System.Data.OleDb.OleDbConnection";
					
		importAssembly=null;
		if (dbConAssembly.Length>0) {
				if (dbConAssembly.ToUpper().IndexOf(".DLL")>0)
				importAssembly=Assembly.LoadFrom(dbConAssembly);
				else 
				importAssembly=Assembly.LoadFrom(dbConAssembly);
		}
		else {
				importAssembly=typeof(OleDbConnection).Assembly;
			}

		 // throwOnError and ignoreCase are both true, so a class name missing from the assembly
		 // throws and openDB returns false.
		 Type dbConType = importAssembly.GetType(dbConClass, true, true);
      	dbCon = (IDbConnection) Activator.CreateInstance(dbConType);
		dbCon.ConnectionString = dbString;
		
		dbCon.Open();
   	}
	}
	return true;
	} catch (Exception e) {
		Console.WriteLine("Open DB: "+e.Message);
		return false;
	}
}


/// <summary>
/// Reads a design file line by line. Each line holds an eight-character key, which is trimmed, and
/// a value starting at index 9. The first loop passes report-level settings to importLine until a
/// line starts with '---'. The second loop builds areas and objects, so an area must appear before
/// another area names it in LINKAREA, HDRAREA or GROUPHDR. Any exception returns false and logs the
/// last key and value.
/// </summary>
public bool importReport(string f) {

	string line="";
	string key="";
	string val="";
	RArea a=null;
	RObject obj=null;
	
	try {
		StreamReader filereader = new StreamReader(f);

			while ((line = filereader.ReadLine()) != null) {
			
			key=line;
			// For example, 'WIDTH    21' gives the key 'WIDTH' and the value '21'.
			if (key.Length>8) key=key.Substring(0,8).Trim();
			if (line.Length>8) val=line.Substring(9).Trim();
			importLine(key,val);
			// DBSOURCE=1 opens the connection as soon as it is read, so the DB, DBPROV, DBCLASS
			// and DBASSEM lines must come before it.
			if (key.CompareTo("DBSOURCE")==0 && val.CompareTo("1")==0) {
					openDB();
			}
			
			if (line.IndexOf("---")==0) break;
								
			}

bool blockActive=false;
bool objectActive=false;

		while ((line = filereader.ReadLine()) != null) {
		key=line;
		if (key.Length>8) key=key.Substring(0,8).Trim();
		if (line.Length>8) val=line.Substring(9).Trim();
		// The value carries flags. With VISIBLE also present, HEADER, HPAGE, FOOTER, FPAGE and
		// BACK make the new area the report header, page header, report footer, page footer or
		// background. A flagged area stays out of the body list even when it isn't visible, yet it
		// still receives the following lines. FPAGE without VISIBLE also removes the default page
		// footer.
		if (key.CompareTo("AREA")==0) {
			a=new RArea();
			bool headerType=false;
						
			if (val.IndexOf("HEADER")>=0) {
				if (val.IndexOf("VISIBLE")>=0) 
					setReportHeader(a);
				headerType=true;
			}
			
			if (val.IndexOf("HPAGE")>=0) {
				if (val.IndexOf("VISIBLE")>=0) 
					setPageHeader(a);
				headerType=true;
			}

			if (val.IndexOf("FOOTER")>=0) {
				if (val.IndexOf("VISIBLE")>=0) 
					setReportFooter(a);
				
				headerType=true;
			}

			if (val.IndexOf("FPAGE")>=0) {
				if (val.IndexOf("VISIBLE")>=0) 
					setPageFooter(a);
				else
					setPageFooter(null);
					
				headerType=true;
			}

			if (val.IndexOf("BACK")>=0) {
				if (val.IndexOf("VISIBLE")>=0) 
					setPageBackgroundArea(a);
				
				headerType=true;
			}
			
			if (!headerType) addArea(a);
			blockActive=true;
		}
		
		if (key.CompareTo("ROBJECT")==0) {
			// The value names a class in this file's namespace that has a parameterless
			// constructor; an unknown name leaves Type.GetType null, so CreateInstance throws and
			// the import ends.
			obj=(RObject) Activator.CreateInstance(Type.GetType("SELTANIA.RReport."+val));
			objectActive=true;
			// Area lines stop reaching the area from here until the next AREA line, so an area's
			// own properties must come before its objects.
			blockActive=false;
		}
		
		if (line.CompareTo("--- END AREA ---")==0) {
			blockActive=false;						
		}
		
		if (line.CompareTo("--- END OBJECT ---")==0) {
			if (obj!=null) {
			if (obj is RPageBreak) a.add(obj);
			else a.add(obj, false);
			}
			objectActive=false;						
		}	

		if (blockActive) {
		a.importLine(key,val);
 		// Needs a connection opened in the header section. A statement error is only logged,
 		// leaving the area without this source.
 		if (key.CompareTo("TABLE")==0 && val.Length>0 && getDBCon()!=null) {
					try {
				a.setDataSource(new RDatabaseSource(val, getDBCon(), dbString));
					} catch (Exception e) {
						Console.WriteLine("Statement Error: "+e.Message);
					}
 		}
 
 		// Makes this area a detail of the named master: its source is linked to the master's
 		// source, and printAreaInternal prints it after each print of the master. An area can't
 		// link to itself, and TABLE must come first or there is no source to link.
 		if (key.CompareTo("LINKAREA")==0 && val.Length>0) {
			RArea link=getAreaByName(val);
			if (link==null && reportHeader!=null) 
				if (reportHeader.getName().CompareTo(val)==0) link=reportHeader;
			
			if (link!=null && a!=link) {
					if (a.getDataSource()!=null)
						a.getDataSource().setLinkSource(link.getDataSource());
					a.setLinkedArea(link);
				}		
 		}
         
 		// Loads a user source class by its type name. An instance that isn't an RSource is
 		// ignored, and load errors are logged without ending the import.
 		if (key.CompareTo("RSOURCEN")==0 && val.Length>0) {
			try {
			Object o=Activator.CreateInstance(Type.GetType(val));
			if (o is RSource) a.setDataSource((RSource) o);
			} 
			 catch (Exception e) {
				Console.WriteLine("Error loading user defined RSource class: "+e.Message);
			}
		}

 		// Sets the area that is printed again at the top of a page when this area's overflow
 		// causes a page break. The report header is never accepted, since printing it again closes
 		// the report in printAreaInternal.
 		if (key.CompareTo("HDRAREA")==0 && val.Length>0) {
				RArea headerArea=getAreaByName(val);
				if (headerArea!=null)
				if (headerArea!=reportHeader)
					a.setHeaderArea(headerArea);
		}

 		if (key.CompareTo("GROUPHDR")==0 && val.Length>0) {
				RArea headerArea=getAreaByName(val);
				if (headerArea!=null)
				if (headerArea!=reportHeader)
					a.setGroupHeaderArea(headerArea);
		}
		
 		// Only the name is stored here. The footer is attached when that footer area's own ATYPE
 		// line marks it as a group footer, so the footer must be defined after its detail area and
 		// its name must be set before its ATYPE line.
 		if (key.CompareTo("GROUPFOO")==0 && val.Length>0) {
			a.groupFooterAreaName=val;
		}
		
		if (key.CompareTo("ATYPE")==0 && 
			val.Trim().CompareTo(""+RArea.AREA_GROUP_FOOTER)==0) {
			RArea groupDetail=null;
			int cont=0;
			while (cont<areas.size()) {
				RAreaProp ap=(RAreaProp) areas.elementAt(cont);
				if (ap.area.groupFooterAreaName.CompareTo(a.getName())==0) {
					groupDetail=ap.area; 
					break;
				}
				cont++;
			}
			if (groupDetail!=null)
			groupDetail.setGroupFooterArea(a);
		}
	
		if (key.CompareTo("GROUPBY")==0 && val.Length>0) {
			a.setGroupByFields(RObject.convertList(val));
		}

		if (key.CompareTo("LINKFROM")==0 && val.Length>0 && a.getDataSource() != null) {
			a.getDataSource().setFromFields(RObject.convertList(val)); 
		}

		if (key.CompareTo("LINKTO")==0 && val.Length>0 && a.getDataSource() != null) {
			a.getDataSource().setToFields(RObject.convertList(val));
		}				
		}

 		// Lines inside an object block reach the object before END OBJECT adds it to the area.
 		if (objectActive && obj != null) 
			obj.importLine(key,val);
	}

	filereader.Close(); 
	} catch (Exception e) {
		Console.WriteLine("Error importing file "+e.Message+" (" +key +"="+val+")");
		return false;
	}
	return true;
	}

/// <summary>
/// Builds the preview controls, sets the resolution and an A4 page, and installs a default page
/// footer holding a page-number field whose '[Page]' text is replaced while printing.
/// </summary>
void createRReport(int reso) {

	PreviewCanvas = new RPreview(this);
	PreviewCanvas.BackColor=ViewArea.BackColor;
	mResolution = reso;
	
	if (mResolution <= 0) mResolution = (int) (100.0 / CmDPI);
	
	setDefaultPageSize(21,29.7); //cm

	ViewArea.BackColor=Color.LightGray;
	ViewArea.Controls.Add(PreviewCanvas);
	AutoScroll=true;
	Controls.Add(ViewArea);
	RArea footer=new RArea();
	footer.width=16.429;
	footer.height=0.767;
	RField pageNumberField=new RField();
	pageNumberField.name="TextPageNumber";
	pageNumberField.setConstant(false);
	pageNumberField.x=0.238;
	pageNumberField.y=0.185;
	pageNumberField.width=3.0;
	pageNumberField.height=0.423;
	pageNumberField.Align=RObject.ALIGN_LEFT;
	pageNumberField.FontColor=Color.Black;
	pageNumberField.FontType=new Font(new FontFamily("Arial"), 8.0f);
	footer.add(pageNumberField);
	pageNumberField.setdefaultValue("[Page]");
	setPageFooter(footer);
}

/// <summary>
/// Applies one report-level key; unknown keys are ignored. DB, DBPROV and DBCLASS are taken only
/// when no value is set yet, so settings made in code before importReport win over the file.
/// RESOLUTI, HEIGHT and WIDTH recompute the pixel page size. FRCOLOR, FRSTYLE and FRWIDTH act only
/// after FRAME=1 has created a frame style.
/// </summary>
public void importLine(string key, string val) {

	if (key.CompareTo("NAME")==0) setTitle(val);
	if (key.CompareTo("PDFFILE")==0) setPDFFile(val);
    if (key.CompareTo("DB")==0) {
		if (getDBString().Trim().Length==0) setDBString(val);
	}
 	if (key.CompareTo("DBPROV")==0) {
		if (getDBConProvider().Trim().Length==0) setDBConProvider(val);
	}
 	if (key.CompareTo("DBCLASS")==0) {
		if (getDBConClass().Trim().Length==0) setDBConClass(val);
	}
 	if (key.CompareTo("DBASSEM")==0) setDBConAssembly(val);
 	if (key.CompareTo("IMFORMAT")==0) {
		exportImagesFormat=val;
	}
   	if (key.CompareTo("EXPORTDI")==0) {
 		exportDirectory=val;
    }
    if (key.CompareTo("RESOLUTI")==0) {
	// A non-numeric value throws here, which stops importReport.
	mResolution=Convert.ToInt32(val);
	setDefaultPageSize(mPageWidthCM, mPageHeightCM);
	}
	if (key.CompareTo("PRDIALOG")==0) {
		showPrintDialog=val.CompareTo("1")==0;
	}
	if (key.CompareTo("TTFFONTS")==0) pdfFontsDirectory=val;
			
	if (key.CompareTo("DHTML")==0) setDHTMLActive(val.CompareTo("1")==0);

	if (key.CompareTo("DISABLE")==0) disablePrinting(val.CompareTo("1")==0);

	if (key.CompareTo("HEIGHT")==0) setDefaultPageSize(mPageWidthCM, Util.ToDouble(val));
	if (key.CompareTo("LEFT")==0) marginLeft=Util.ToDouble(val);
	if (key.CompareTo("RIGHT")==0) marginRight=Util.ToDouble(val);
	if (key.CompareTo("BOTTOM")==0) marginBottom=Util.ToDouble(val);
	if (key.CompareTo("FRAMEMAR")==0) setPageFrameVerticalMargin(Util.ToDouble(val));
	if (key.CompareTo("FRAMEHMA")==0) setPageFrameHorizontalMargin(Util.ToDouble(val));
	if (key.CompareTo("DATEF")==0) dateFormat=val;
	if (key.CompareTo("TOP")==0) marginTop=Util.ToDouble(val);
	if (key.CompareTo("WIDTH")==0) setDefaultPageSize(Util.ToDouble(val), mPageHeightCM);
	// Only switches the flag, without swapping the page dimensions as setOrientation does, so
	// WIDTH and HEIGHT from the file are kept as given.
	if (key.CompareTo("ORIENTAT")==0 && val.CompareTo("HORIZONTAL")==0) Orientation=ORIENTATION_HORIZONTAL;
	if (key.CompareTo("FRAME")==0 && val.CompareTo("1")==0) setPageFrameStyle(new RLineStyle(1, Color.Black, RLineStyle.LINE_NORMAL));
	if (key.CompareTo("FRCOLOR")==0&& getPageFrameStyle()!=null) getPageFrameStyle().setColor(RObject.convertColor(val));
	if (key.CompareTo("FRSTYLE")==0 && getPageFrameStyle()!=null) getPageFrameStyle().setType(Convert.ToInt32(val));
	if (key.CompareTo("FRWIDTH")==0 && getPageFrameStyle()!=null) getPageFrameStyle().setWidth((int) Util.ToDouble(val));
	if (key.CompareTo("BCOLOR")==0) mPageBackground=RObject.convertColor(val);
}



/// <summary>
/// Only GIF, JPG and PNG, in any letter case, are written; any other format saves nothing.
/// </summary>
void saveToImageFile(string fi, Image pageImage) {
	if (imageFormat.ToUpper().CompareTo("GIF")==0) pageImage.Save(fi, ImageFormat.Gif);
	if (imageFormat.ToUpper().CompareTo("JPG")==0) pageImage.Save(fi, ImageFormat.Jpeg);
	if (imageFormat.ToUpper().CompareTo("PNG")==0) pageImage.Save(fi, ImageFormat.Png);
}

public void setPageBackgroundImage(RPicture p) {
	mPageBackgroundImage=p;
}

public RPicture getPageBackgroundImage() {
	return mPageBackgroundImage;
}

public void setPageBackground(Color c) {
	mPageBackground=c;
}

public Color getPageBackground() {
	return mPageBackground;
}

public void setPageBackgroundArea(RArea a) {
	mPageBackgroundArea=a;
	
	if (a!=null) mPageBackgroundArea.setAreaType(RArea.AREA_BACKGROUND);
}

public RArea getPageBackgroundArea() {
	return mPageBackgroundArea;
}

public void setPageFrameStyle(RLineStyle fStyle) {
	frameStyle=fStyle;
}

public RLineStyle getPageFrameStyle() {
	return frameStyle;
}

public void setDHTMLActive(bool activate) {
	bDHTML=activate;
}

public bool getDHTMLActive() {
	return bDHTML;
}

public void setTitle(string t) {
	repTitle=t;
}

public string getTitle() {
	return repTitle;
}

public double getScalePages() {
	return currentSeveralPagesScale;
}

/// <summary>
/// Takes centimetres; pixel sizes are truncated, e.g. 29.7 × 39 = 1158.3 becomes 1158. Call it
/// again after mResolution changes, as setResolution and importLine do.
/// </summary>
public void setDefaultPageSize(double w, double h) {
	mPageWidthCM=w;
	mPageHeightCM=h;
	mPageWidth = (int) (mPageWidthCM * mResolution);
   	mPageHeight = (int) (mPageHeightCM * mResolution);
}

public int getResolution() {
	return mResolution;
}

public void setResolution(int r) {
	mResolution=r;
	setDefaultPageSize(mPageWidthCM, mPageHeightCM);
}	
  
public int getOrientation() {
  return Orientation;
}
  
/// <summary>
/// Swaps width and height, in both centimetres and pixels, only when the orientation really
/// changes, so repeating the same value doesn't swap back. For example, 21 × 29.7 becomes 29.7 ×
/// 21.
/// </summary>
public void setOrientation(int o) {
	if (o==Orientation) return;
	Orientation = o; 
  	int save=mPageWidth;    	
	mPageWidth=mPageHeight;
    mPageHeight=save;
	double save2=mPageWidthCM;
   	mPageWidthCM=mPageHeightCM;
    mPageHeightCM=save2; 
 }
 
 public int getPageNumber() {
	 return currentPageNumber;
 }
 
 public int getMaxPages() {
	 return maxPages;
 }
 
 /// <summary>
 /// Accepts 1 to maxPages and shows that stored page in the preview; anything else returns false
 /// and changes nothing.
 /// </summary>
 public bool setPageNumber(int p) {
	 if (p<1 || p>maxPages) return false;
	 
	currentPageNumber=p;
	updatePage();
	updateCanvas();
	return true;
 }
     
     
/// <summary>
/// Per-page tracking for a body area. x and topY record where its first print on the current page
/// started, and bottomY where its last print ended. pageBreak zeroes them, so a topY of 0 means the
/// area hasn't printed on this page yet.
/// </summary>
class RAreaProp {
	public double topY,bottomY,x;
	public RArea area;
	
	public RAreaProp(RArea a) {
			area=a;
	}
}

/// <summary>
/// Canvas that draws page1, and page2 when pages is above 1, from the report's bitmaps with a drop
/// shadow, and then the hover tooltip.
/// </summary>
class RPreview : Panel {
	public RPage lastPage1;
	public RPage lastPage2;
	Report report;
	public int pages=1;
	Image tmpImage=null;

	public RPreview(Report rep) {
		report=rep;
	}

	/// <summary>
	/// Forgets the cached pages so the next paint renders the page bitmaps again.
	/// </summary>
	public void refreshImages() {
		lastPage1=null;
		lastPage2=null;
	}

	/// <summary>
	/// Left empty because OnPaint covers the whole control from tmpImage, so nothing needs erasing
	/// first.
	/// </summary>
	protected override void OnPaintBackground(PaintEventArgs pevent) {
	}

	/// <summary>
	/// Composes everything into tmpImage, which is recreated when the control's size changes, and
	/// copies it to the screen with one DrawImage. A page bitmap is rendered again from its RPage
	/// only when that page differs from the last one drawn, so repaints for tooltips reuse it.
	/// </summary>
	protected override void OnPaint(PaintEventArgs e) {
		base.OnPaint(e);
		Graphics g=e.Graphics;

		bool createImage=false;
		if (tmpImage==null) createImage=true;
		else {
			if (tmpImage.Width!=Width) createImage=true;
			if (tmpImage.Height!=Height) createImage=true;
		}
		if (createImage) tmpImage=new Bitmap(Width, Height);

		Graphics tmpGraphics=Graphics.FromImage(tmpImage);
		tmpGraphics.Clear(Color.LightGray);
		if (report.page1==null || report.pageImage1==null) { g.DrawImage(tmpImage, 0, 0); return; }

		// The single-page zoom applies only when one page is shown; two-page mode uses the fitted
		// scale from updateCanvas.
		double scale=report.currentSeveralPagesScale;
		if (report.showPages==1) scale=report.currentScale;

		if (report.page1!=lastPage1) {
			report.pageGraphics1.FillRectangle(new SolidBrush(Color.White), new Rectangle(0,0,report.pageImage1.Width-1,report.pageImage1.Height-1));
			report.page1.rePrint(report.pageGraphics1);
			lastPage1=report.page1;
		}
		int w1=(int) (report.pageImage1.Width*scale);
		int h1=(int) (report.pageImage1.Height*scale);
		// Shadow offset by 4 pixels, then a black border 2 pixels larger than the scaled page,
		// then the page itself drawn 1 pixel inside the border.
		tmpGraphics.FillRectangle(new SolidBrush(Color.DarkGray), new Rectangle(report.page1.printAtX+4, report.page1.printAtY+4, w1, h1));
		tmpGraphics.FillRectangle(new SolidBrush(Color.Black), new Rectangle(report.page1.printAtX, report.page1.printAtY, w1+2, h1+2));
		tmpGraphics.DrawImage(report.pageImage1, report.page1.printAtX+1, report.page1.printAtY+1, w1, h1);

		if (pages>1 && report.page2!=null) {
			if (report.page2!=lastPage2) {
				report.pageGraphics2.FillRectangle(new SolidBrush(Color.White), new Rectangle(0,0,report.pageImage2.Width,report.pageImage2.Height));
				report.page2.rePrint(report.pageGraphics2);
				lastPage2=report.page2;
			}
			int w2=(int) (report.pageImage2.Width*scale);
			int h2=(int) (report.pageImage2.Height*scale);
			tmpGraphics.FillRectangle(new SolidBrush(Color.DarkGray), new Rectangle(report.page2.printAtX+4, report.page2.printAtY+4, w2, h2));
			tmpGraphics.FillRectangle(new SolidBrush(Color.Black), new Rectangle(report.page2.printAtX, report.page2.printAtY, w2+2, h2+2));
			tmpGraphics.DrawImage(report.pageImage2, report.page2.printAtX+1, report.page2.printAtY+1, w2, h2);
		}

		g.DrawImage(tmpImage, 0, 0);

		// The tooltip splits on the two characters backslash and n, so a typed 'Total\nTax' gives
		// the lines 'Total' and 'Tax'; the lines array holds ten entries. The widest measured line
		// sets the box width, and the box starts 20 pixels below the cursor.
		if (report.showingTipTime!=0 && report.selectedObject!=null) {
			string tip=report.selectedObject.tooltip;
			if (tip!=null && tip.Length>0) {
				string[] lines=new string[10];
				int count=0;
				int pos=tip.IndexOf("\\n");
				while (pos>=0) {
					lines[count++]=tip.Substring(0, pos);
					tip=tip.Substring(pos+2);
					pos=tip.IndexOf("\\n");
				}
				if (tip.Length>0) lines[count++]=tip;

				int maxWidth=0;
				for (int i=0; i<count; i++) {
					if (g.MeasureString(lines[i], report.tipFont).Width>maxWidth)
						maxWidth=(int) g.MeasureString(lines[i], report.tipFont).Width;
				}
				int lineHeight=(int) g.MeasureString(tip, report.tipFont).Height;

				Rectangle box=new Rectangle(report.cursorX, report.cursorY+20, maxWidth+6, lineHeight*count+4);
				g.FillRectangle(new SolidBrush(report.tipBack), box);
				g.DrawRectangle(new Pen(report.tipBorder), box);
				for (int i=0; i<count; i++)
					g.DrawString(lines[i], report.tipFont, new SolidBrush(report.tipColor), (float) (report.cursorX+3), (float) (report.cursorY+20+(i+1)*lineHeight));
			}
		}
	}
}

/// <summary>
/// Wraps the area in RAreaProp so printing can track how far it extends on each page.
/// </summary>
public void addArea(RArea a) {
	areas.addElement(new RAreaProp(a));
}

/// <summary>
/// Repaints at once; updateCanvas lays out either one page or two.
/// </summary>
public void setShowPages(int p) {
	showPages=p;
	updateCanvas();
}

public int getShowPages() {
	return showPages;
}

/// <summary>
/// Paints an area's colour only when it differs from the page background, as a rectangle inset by a
/// third of each margin. For example, marginLeft 0.3 gives a 0.1 cm inset. The background image is
/// placed at the cursor, which printAreaInternal has just moved to the area's position, plus the
/// area margins.
/// </summary>
void drawAreaBackground(RArea a) {
	
	Color c=a.getBackground();
	RPicture image=a.getBackgroundImage();
	
	if (!c.Equals(mPageBackground)) {
		RRectangle r=new RRectangle();
		r.x=a.x+a.marginLeft/3.0;
		r.y=a.y+a.marginTop/3.0;
		r.width=a.width-a.marginLeft/3.0-a.marginRight/3.0;
		r.height=a.height-a.marginTop/3.0-a.marginBottom/3.0;
		r.Style=null;
		r.fillColor=c;
		r.fill=true;
		r.selectable=false;
		
		RObjectInstance obin=new RObjectInstance(r.x, r.y, r, null, areaRepetitionId);
		currentPage.addObjectInstance(obin, false, pageGraphics1);
	}
	if (image!=null) {
		RObjectInstance obin=new RObjectInstance(currentX+image.x + a.marginLeft, currentY+image.y + a.marginTop, image, null, areaRepetitionId);
		currentPage.addObjectInstance(obin, false, pageGraphics1);
	}
}

/// <summary>
/// Draws an area's vertical grid lines and its page-spanning frame across everything the area
/// printed on this page, using the extent recorded in RAreaProp.
/// </summary>
void drawGridInternal(RAreaProp p) {
	
	// topY stays 0 until the area prints on this page, so areas that didn't print get no grid or
	// frame.
	if (p.topY!=0) {
	if (p.area.getGrid()!=null) {
		double[] g=p.area.getGrid();
		int i=0;
		while (i<g.GetLength(0)) {
		RLine l=new RLine();
		l.selectable=false;
		l.lineDirection=RLine.VERTICAL;
		l.x=g[i]+p.area.marginLeft;
		l.y=p.area.marginTop;
		l.width=0;
		// Each line runs from the area's top margin on its first print down to the bottom of its
		// last print on the page.
		l.height=p.bottomY-p.topY-p.area.marginTop;
		l.Style=p.area.getGridStyle();
		RObjectInstance obin=new RObjectInstance(l.x+p.x, l.y+p.topY, l, null, areaRepetitionId);
		currentPage.addObjectInstance(obin, false, pageGraphics1);
		i=i+1;
		}
	}
	
		
	// FRAME_PAGE draws one rectangle around all prints of the area on this page, inset by a third
	// of each margin.
	if (p.area.getFrameType()==RArea.FRAME_PAGE) {
		RRectangle r=new RRectangle();
		r.x=p.area.marginLeft/3.0;
		r.y=p.area.marginTop/3.0;
		r.selectable=false;
		r.width=p.area.width-p.area.marginLeft/3.0-p.area.marginRight/3.0;
		r.height=p.bottomY-p.topY-p.area.marginTop/3.0-p.area.marginBottom/3.0;
		r.Style=p.area.getFrameStyle();		
		RObjectInstance obin=new RObjectInstance(r.x+p.x, r.y+p.topY, r, null, areaRepetitionId);
		currentPage.addObjectInstance(obin, false, pageGraphics1);
	}
	
	// FRAME_PAGE_NO_TOP draws only the left, right and bottom sides, so the frame stays open at
	// the top.
	if (p.area.getFrameType()==RArea.FRAME_PAGE_NO_TOP) {
		RLine lineleft=new RLine();
		lineleft.x=p.area.marginLeft/3.0;
		lineleft.y=p.area.marginTop/3.0;
		lineleft.selectable=false;
		lineleft.width=0;
		lineleft.height=p.bottomY-p.topY-p.area.marginTop/3.0-p.area.marginBottom/3.0;
		lineleft.Style=p.area.getFrameStyle();
		RObjectInstance l1in=new RObjectInstance(lineleft.x+p.x, lineleft.y+p.topY, lineleft, null, areaRepetitionId);
		currentPage.addObjectInstance(l1in, false, pageGraphics1);

		RLine lineright=new RLine();
		lineright.x=p.area.marginLeft/3.0+p.area.width-p.area.marginLeft/3.0-p.area.marginRight/3.0;
		lineright.y=p.area.marginTop/3.0;
		lineright.width=0;
		lineright.selectable=false;
		lineright.height=p.bottomY-p.topY-p.area.marginTop/3.0-p.area.marginBottom/3.0;
		lineright.Style=p.area.getFrameStyle();
		RObjectInstance l2in=new RObjectInstance(lineright.x+p.x, lineright.y+p.topY, lineright, null, areaRepetitionId);
		currentPage.addObjectInstance(l2in, false, pageGraphics1);

		RLine linebottom=new RLine();
		linebottom.x=p.area.marginLeft/3.0;
linebottom.selectable=false;
		// This reduces to bottomY - topY - marginBottom/3, so the bottom edge sits a third of the
		// bottom margin above the end of the last print.
		linebottom.y=p.bottomY-p.topY+p.area.marginTop/3.0-p.area.marginTop/3.0-p.area.marginBottom/3.0;
		linebottom.width=p.area.width-p.area.marginLeft/3.0-p.area.marginRight/3.0;
		linebottom.height=0;
		linebottom.Style=p.area.getFrameStyle();
		RObjectInstance l3in=new RObjectInstance(linebottom.x+p.x, linebottom.y+p.topY, linebottom, null, areaRepetitionId);
		currentPage.addObjectInstance(l3in, false, pageGraphics1);
	}
	}
}


/// <summary>
/// Runs when a page is finished, so grids and frames cover everything each area printed on it.
/// </summary>
void drawGrid() {
		int i;
		for (i=0; i<areas.size(); i++) {
			RAreaProp ap=(RAreaProp) areas[i];
			drawGridInternal(ap);
		}
}

/// <summary>
/// Runs at the start of every page, and draws nothing unless all four margins are positive. The
/// background area is stretched to the page minus a third of each margin and printed through
/// printAreaInternal. The cursor is then reset, so the background doesn't push body content down.
/// </summary>
void drawBackground() {
	if (marginTop<=0) return;
	if (marginBottom<=0) return;
	if (marginLeft<=0) return;
	if (marginRight<=0) return;
	
	if (mPageBackgroundArea!=null) {
		currentX=marginLeft;
		currentY=marginTop;
		currentMaxY=marginTop;
		mPageBackgroundArea.x = marginLeft/3.0;
		mPageBackgroundArea.y = marginTop/3.0;
		mPageBackgroundArea.width = mPageWidthCM - (marginLeft/3.0+marginRight/3.0);
		mPageBackgroundArea.height = mPageHeightCM - (marginTop/3.0+marginBottom/3.0);
		if (debug) Console.WriteLine("Printing background : "+mPageBackgroundArea.getName());
		printAreaInternal(mPageBackgroundArea);
		currentX=marginLeft;
		currentY=marginTop;
		currentMaxY=marginTop;
	}

	if (mPageBackgroundImage!=null) {
		
		RObjectInstance obin=new RObjectInstance(mPageBackgroundImage.x, mPageBackgroundImage.y, mPageBackgroundImage, null, areaRepetitionId);
		currentPage.addObjectInstance(obin, false, pageGraphics1);
	}
}



/// <summary>
/// Needs positive margins and a frame style. Frame margins, when non-zero, replace the
/// third-of-margin inset; e.g. a horizontal frame margin of 1 on a 21 cm page gives x = 1 and width
/// = 19.
/// </summary>
void drawPageFrame() {
	if (marginTop<=0) return;
	if (marginBottom<=0) return;
	if (marginLeft<=0) return;
	if (marginRight<=0) return;

if (frameStyle==null) return;

RRectangle r=new RRectangle();
r.selectable=false;
r.x=marginLeft/3.0;
if (pageFrameHorizontalMargin!=0) r.x=pageFrameHorizontalMargin;
r.y=marginTop/3.0;
if (pageFrameVerticalMargin!=0) r.y=pageFrameVerticalMargin;
r.width=mPageWidthCM-(marginLeft/3.0+marginRight/3.0);
if (pageFrameHorizontalMargin!=0) r.width=mPageWidthCM-pageFrameHorizontalMargin*2.0;
r.height=mPageHeightCM-(marginTop/3.0+marginBottom/3.0);
if (pageFrameVerticalMargin!=0) r.height=mPageHeightCM-pageFrameVerticalMargin*2.0;
r.Style=frameStyle;		

RObjectInstance obin=new RObjectInstance(r.x, r.y, r, null, areaRepetitionId);
currentPage.addObjectInstance(obin, false, pageGraphics1);
}

/// <summary>
/// Finishes the current page and starts the next one. It places the page footer, draws grids and
/// the frame, and flushes PDF, image and HTML output for the finished page. It then creates the
/// page, draws its background, resets the cursor and per-page area tracking, and prints the page
/// header. A report break skips both the footer and the header, because endReportInternal and the
/// new report header handle them.
/// </summary>
void pageBreak(bool reportBreak) {
	

	if (reportBreak || pageFooter==null) {} else {
		currentX=marginLeft;
		// The footer goes at the bottom of the page, e.g. 29.7 - 2 - 0.767 = 26.933 cm for the
		// default footer. If content already reached lower, it goes 0.2 cm below the lowest
		// content.
		double m=mPageHeightCM-this.marginBottom-pageFooter.height;
		if (m>currentMaxY) currentMaxY=m;
		else currentMaxY=currentMaxY+0.2;

		if (debug) {
			Console.WriteLine("Page break, page footer : "+pageFooter.getName());
			Console.WriteLine("Y = "+currentMaxY);
		}

		printArea(pageFooter);
	}
	drawGrid();
	drawPageFrame();
	try {
		if (pdfLayer!=null) pdfLayer.newPage();
	} catch (Exception e) {
		Console.WriteLine("Error creating new PDF page: "+e.Message);
	}

	// The finished page is saved under its own number before newPage increments it: imageFile
	// 'out' with format PNG gives out1.PNG, out2.PNG and so on.
	if (imageFile!=null)
		if (imageFile.Length>0) saveToImageFile(imageFile+currentPageNumber+"."+imageFormat, pageImage1);
	if (DHtmlLayer!=null) {
		if (HTMLPages) sHTML[currentPageNumber]+=DHtmlLayer.getOutput();
		else sHTML[1]+=DHtmlLayer.getOutput();
		DHtmlLayer.newPage(HTMLPages);
	}
	// Restarts [Page] numbering for a new report; newPage then makes it 1.
	if (reportBreak) pageSubCounter=0;
	
	currentPage=newPage(bPreview, false);
	page1=currentPage;
	drawBackground();
	currentX=marginLeft; currentY=marginTop; currentMaxY=marginTop;

	// Zeroing topY/bottomY starts grid and frame tracking afresh for the new page.
	int i=0;
	while (i<areas.size()) {
	 	RAreaProp ap=(RAreaProp) areas.elementAt(i);
 		ap.bottomY=0; ap.topY=0;
		i++;
		}

	sHTML[currentPageNumber]=startHTMLPage();

	// After a report break, printAreaInternal prints the page header right after the new report
	// header instead.
	if (!reportBreak) {
		if (pageHeader!=null) {
			printArea(pageHeader);
			if (debug) Console.WriteLine("Page break, header: "+pageHeader.getName());
		}
	}
}

string startHTMLPage() {
	string ret="<html>"+newLine();
	ret+="<head>"+newLine();
	ret+="<meta name=\"GENERATOR\" Content=\"RReport\">"+newLine();
	ret+="<title>"+repTitle+"</title>"+newLine();
	ret+="</head>"+newLine();
	ret+="<BODY topmargin=0 leftmargin=0 BGCOLOR=\"#ffffff\">"+newLine();
	return ret;
}

string endHTMLPage() {
	string ret="</body>"+newLine();
	ret+="</html>"+newLine();
	return ret;
}

/// <summary>
/// Copies the current record into each non-constant object of the area. The object's fieldName
/// selects the column, falling back to its name when fieldName is empty.
/// </summary>
void getRSourceData(RArea a, RSource source) {
	if (source!=null) {
	int cont=0;
	while (cont<a.items.size()) {
		RObject robject=(RObject) a.items[cont];
		string f=robject.fieldName;
		if (f.CompareTo("")==0) f=robject.name;
		if (!robject.isConstant()) 
			robject.setruntimeValue(source.rsource_getData(f));

		cont++;
	}
	}
	
}

/// <summary>
/// Prints the area once per record of its data source, wrapped in group headers and footers. A
/// group starts on the first record, and again whenever any group-by value differs from the
/// previous record. Then the old group's footer is printed, the area's instances are reset, and the
/// group header is filled from the current record and printed.
/// </summary>
void printAreaSource(RArea a) {

	bool printValues=true;
	bool startArea=true;
	var oldValues=new object[a.getGroupByFields().GetLength(0)];
	RSource source=a.getDataSource();
	if (source==null) return;

	if (source.rsource_start()) {
		if (debug) Console.Write("Starting data source for : "+a.getName());
		while (source.rsource_nextRecord()) {
			if (debug) Console.WriteLine("Got record : "+a.getName());
			getRSourceData(a, source);	
				
			// Values are compared with Equals against the previous record. A change from non-null
			// to null also counts as a change, but two nulls in a row do not.
			for (int cont=0;cont<a.getGroupByFields().GetLength(0); cont++) {
			 var res=source.rsource_getData(a.getGroupByFields()[cont]);
			if (res!=null) {
				if (!res.Equals(oldValues[cont]))
					printValues=true;
				} 
			if (res==null && oldValues[cont]!=null) printValues=true;
			oldValues[cont]=res;
			
			}
			if (printValues)
			{
			if (!startArea) 
				if (a.getGroupFooterArea()!=null) 
					printArea(a.getGroupFooterArea());
			a.resetInstances();
			if (a.getGroupHeaderArea()!=null) {
				getRSourceData(a.getGroupHeaderArea(), source);
				printArea(a.getGroupHeaderArea());
			}
			}
			if (debug) Console.WriteLine("Printing : "+a.getName());
			printAreaInternal(a);
			startArea=false;
			printValues=false;
			// The footer is loaded from the record just printed. So when the next record starts a
			// new group, the footer printed at the top of the loop still shows the last record of
			// the old group.
			if (a.getGroupFooterArea()!=null) 
				getRSourceData(a.getGroupFooterArea(), source);
		}
		// The last group's footer is printed after the records run out; an empty source prints
		// neither a group header nor a group footer.
		if (!startArea) 
			if (a.getGroupFooterArea()!=null) 
				printArea(a.getGroupFooterArea());
		source.rsource_end();
	}
}

/// <summary>
/// Entry point for printing one area: areas with a data source print once per record through
/// printAreaSource, others print once. Does nothing after the print dialog was cancelled.
/// </summary>
public void printArea(RArea a) {
	if (debug) Console.WriteLine("printArea method : "+a.getName());
	if (printingCancelled) return;
	if (a.getDataSource()!=null) printAreaSource(a);
	else printAreaInternal(a);
}

public String getHTML() {
	return sHTML[1];
}

public void setHTMLPages(bool b) {
	HTMLPages=b;
}

/// <summary>
/// Returns an empty string outside 1 to maxPages. Slots are filled per page only when HTMLPages was
/// set before the run.
/// </summary>
public string getHTMLPage(int p) {
	if (p>maxPages || p<=0) return "";
	return sHTML[p];
}

void resetReportInstances() {
	for (int i=0; i<areas.size(); i++) 
		((RAreaProp) areas.elementAt(i)).area.resetReportInstances();
}

void resetPageInstances() {
	for (int i=0; i<areas.size(); i++) 
		((RAreaProp) areas.elementAt(i)).area.resetPageInstances();
}

/// <summary>
/// Places one print of an area. It positions the area, breaks the page if the area wouldn't fit
/// above the page footer, and lays out its objects, frame and grid rows. It then prints the page
/// header after the report header, breaks the page if the page asked to finish, and recurses into
/// areas linked to this one.
/// </summary>
void printAreaInternal(RArea a) {

if (a.newPage) {
	if (a.repetition>0) {
		// && binds tighter than ||, so the report footer always qualifies; apart from that, the
		// page header, page footer and report header never break the page here. The first print of
		// an area never breaks either.
		if (a!=pageHeader && a!=pageFooter && a!=reportHeader || a==reportFooter) {
			if (debug) Console.WriteLine("Page break");
			pageBreak(false);		
		}
	}
}
if (debug) Console.WriteLine("Printing area : "+a.getName());
double offsetX=0;
double saveY=-1;

// A different area resets to column 1. Repeating the same area moves to the next column on the
// same row until the columns run out.
if (a!=lastPrintedArea) lastPrinterAreaColumn=1;
else {
	lastPrinterAreaColumn++;
	if (lastPrinterAreaColumn>a.columns) lastPrinterAreaColumn=1;
	else saveY=a.y;
	// Column width is the printable width divided by columns; e.g. (21 - 2 - 2) / 2 = 8.5, so the
	// second column is shifted 8.5 cm.
	offsetX=(mPageWidthCM-(marginLeft + marginRight))/a.columns;
	offsetX*=(lastPrinterAreaColumn-1);
}

a.repetition++;
areaRepetitionId++;

// The designed height is saved on the first print and restored on later ones, because
// printAreaContents can grow a.height to fit the content.
if (a.layoutHeight==-1) a.layoutHeight=a.height; else a.height=a.layoutHeight;

	// Printing the report header a second time closes the previous report. Repetitions are reset,
	// footers are printed, and a page break without footer or header starts the new report.
	if (a==reportHeader) {
		if (reportStarted) { 
			for (int j=0; j<areas.size(); j++) ((RAreaProp) areas.elementAt(j)).area.repetition=0;
			if (debug) Console.WriteLine("End report, page break");
			endReportInternal();		
			pageBreak(true);
		}
		reportStarted=true;
	}

if (a.getListener()!=null) a.getListener().beforePrintingArea(a);

int pos=a.AreaPosition;
if (a!=reportFooter && a!=pageFooter) {
	// d() always returns true, so once dNumber passes 60, every area except the report and page
	// footers returns here without output. This happens after the repetition count and the
	// listener call. dNumber counts footers too, and only prepare resets it, in preview mode.
	if (d() && dNumber>60) return;
}
dNumber++;
	// A repeated UNDER area with no new reference print stacks below its own previous print.
	if (a.Reference!=null && pos==POSITION_UNDER && !a.NewReference) {
		currentY=a.y+a.height;
		currentX=a.x;
	}
	
	// After its Reference has printed again, an UNDER area restarts just below it, shifted by the
	// area's tabs.
	if (a.Reference!=null && pos==POSITION_UNDER && a.NewReference ) {
		currentY=a.Reference.y+a.Reference.height+a.verticalTab;
		currentX=a.Reference.x+a.horizontalTab;
		a.NewReference=false;
	}

	if (a.Reference==null || pos==POSITION_NEXT) {
		currentY=currentMaxY+a.verticalTab;
		currentX=marginLeft+a.horizontalTab;
	}

	if (a.Reference!=null && pos==POSITION_RIGHT) {
		currentX=a.Reference.x+a.Reference.width+a.horizontalTab;
		currentY=a.Reference.y+a.verticalTab;
	}

	currentX+=offsetX;
	if (debug) Console.WriteLine("Area "+a.getName()+" position is "+currentX+" , "+currentY);

// Later columns of a multi-column row reuse the row's y instead of the flow position.
if (saveY>-1) {
	currentY=saveY;
}

double footerHeight=0;
if (pageFooter!=null) footerHeight=pageFooter.height;
// Expandable multi-line fields may need more than the designed height; the larger of the two
// decides whether the area fits.
double calculatedHeight=calculateRequiredHeight(a);
if (a.height > calculatedHeight) calculatedHeight=a.height;

// The area must end above the top of the page footer. For example, with currentY 25 and a height
// of 2, 27 ≥ 26.933 breaks the page.
if (a!=pageFooter && a!=mPageBackgroundArea)
 if (currentY+calculatedHeight >= mPageHeightCM-marginBottom-footerHeight) {
	 if (debug) {
	 Console.WriteLine("Current Y ="+currentY);
	 Console.WriteLine("Area h ="+a.height+" required height "+calculatedHeight);
Console.WriteLine("Page footer position ="+(mPageHeightCM-marginBottom-footerHeight));
	 }
	pageBreak(false);
	// After the break, the area restarts below the new page's header, and below its own header
	// area when one is set.
	currentY=currentMaxY+a.verticalTab;
	
	if (a.getHeaderArea()!=null) {
		if (debug) Console.WriteLine("Print header area for : "+a.getName() + " "+a.getHeaderArea().getName());
 		printArea(a.getHeaderArea());
		currentY=currentMaxY+a.verticalTab;
		currentX=marginLeft+a.horizontalTab;


	}
}

a.x=currentX;
a.y=currentY;

drawAreaBackground(a);
a.addInstance(new RAreaInstance(areaRepetitionId));
		printAreaContents(a);
		// The flow position advances to this print's bottom, which may have grown in
		// printAreaContents.
		if (currentMaxY<a.y+a.height) currentMaxY=a.y+a.height;

		if (a.getFrameType()==RArea.FRAME_AREA) {
			RRectangle r=new RRectangle();
			r.selectable=false;
			r.x=a.x+a.marginLeft/3.0;
			r.y=a.y+a.marginTop/3.0;
			r.width=a.width-a.marginLeft/3.0-a.marginRight/3.0;
			r.height=a.height-a.marginTop/3.0-a.marginBottom/3.0;
			r.Style=a.getFrameStyle();		
			RObjectInstance obin=new RObjectInstance(r.x, r.y, r, null, areaRepetitionId);
			currentPage.addObjectInstance(obin, false, pageGraphics1);
		}
		
		// Flags the areas positioned relative to this one so they restart from it, and extends
		// this area's page extent for grid drawing.
		int i=0;
		while (i<areas.size()) {
			RAreaProp ap=(RAreaProp) areas[i];
			if (ap.area.Reference==a) {
				ap.area.NewReference=true;
			}
		
		if (ap.area==a) {
			if (ap.topY==0) {
				ap.x=a.x;
				ap.topY=a.y;
			} else {
				// Each print after the first on a page starts with a horizontal grid line at its
				// top edge, separating it from the previous print.
				if (a.getHorizontalGrid()) {
							RLine l=new RLine();
							l.selectable=false;
							l.x=ap.area.marginLeft/3.0;
							l.y=0;
							l.width=a.width-ap.area.marginLeft/3.0-a.marginRight/3.0;
							l.height=0;
							l.Style=ap.area.getGridStyle();		
							RObjectInstance obin=new RObjectInstance(l.x+a.x, l.y+a.y, l, null, areaRepetitionId);
							currentPage.addObjectInstance(obin, false, pageGraphics1);

				}
			}
			ap.bottomY=a.y+a.height;
		}
		i++;
		
		}

	if (a==reportHeader) 
		if (pageHeader!=null) {
			if (debug) Console.WriteLine("Print header area after report header: "+pageHeader.getName());
  			printArea(pageHeader);
  		}

	// A page that reports finishPage, e.g. after a page-break object, starts a new page; the page
	// footer is excluded, since it is printed during a break.
	if (currentPage.finishPage && a!=pageFooter) {
		pageBreak(false);
	}

	// Areas linked to this one, as masters of details, print after each of its prints, so a detail
	// source is read again for every master row.
	i=0;
	while (i<areas.size()) {
		RAreaProp ap=(RAreaProp) areas.elementAt(i);
		if (ap.area.getLinkedArea()==a) {
		
			if (debug) Console.WriteLine("Printing nested area: "+ap.area.getName());
			printArea(ap.area);
		}
		i++;
	}
	lastPrintedArea=a;
}

/// <summary>
/// Rescans from the start after each replacement, so a must not be empty and b must not contain a,
/// or the loop never ends.
/// </summary>
string replaceStr(string S, string a, string b) {
	string str=S;
	while (true) {
	int pos1=str.IndexOf(a);
	if (pos1<0) break;
	str=str.Substring(0, pos1)+b+str.Substring(pos1+a.Length);
	}
	return str;
}

string newLine() {
  char c = '\n';
  char c1='\r';
  return ""+c1+c;
}

/// <summary>
/// Closes a report. It prints the report footer where the flow has reached, pins the page footer to
/// the bottom of the page, clears report-level instances, and draws the grids and frame of the last
/// page. It is also used when a second report header starts a new report.
/// </summary>
void endReportInternal() {
	if (reportFooter!=null) printArea(reportFooter);
	
	if (pageFooter != null)  {
		currentX = marginLeft;
		// Always at the page bottom, e.g. 26.933 cm for the default footer, however far content
		// reached.
		currentMaxY = mPageHeightCM-marginBottom-pageFooter.height;
		printArea(pageFooter);
	}
	
	resetReportInstances();
	drawGrid();
	drawPageFrame();
}

/// <summary>
/// Finishes the run. It closes the report, fills [Pages] placeholders, then closes the PDF, saves
/// the last page image and closes the HTML. Then it prints, or shows the preview, and finalizes
/// every area's data source.
/// </summary>
public void endReport() {
	if (printingCancelled) return;
	
	endReportInternal();
	// Must come after the last page exists, since [Pages] is filled with the final maxPages.
	printDelayedItems();
	
	if (bPreview && !useSystemPreviewWindow) {
		currentPageNumber=1;
		updatePage();
	}
	if (pdfLayer!=null) pdfLayer.close();
		
	if (imageFile!=null)
		if (imageFile.Length>0) saveToImageFile(imageFile+currentPageNumber+"."+imageFormat, pageImage1);
	
	string l="";
	if (DHtmlLayer!=null) l=DHtmlLayer.getOutput();
	if (HTMLPages) sHTML[maxPages]+=l+endHTMLPage();
	else sHTML[1]+=l+endHTMLPage();
	
	
	// Sending the job happens only when printing isn't disabled and this isn't a preview.
	if (!disabledPrinting && !bPreview) printNow();

int i=0;
while (i<areas.size()) {
	RAreaProp ap=(RAreaProp) areas.elementAt(i); 
	if (ap.area.getDataSource()!=null)
		ap.area.getDataSource().rsource_finalize(); 
	i++;
}
	
	// The system preview dialog replays the stored pages through printDocument, so prepare must
	// have created it.
	if (useSystemPreviewWindow && bPreview) {
		PrintPreviewDialog d = new PrintPreviewDialog();
		d.Size = new Size(Screen.PrimaryScreen.WorkingArea.Width,Screen.PrimaryScreen.WorkingArea.Height); 
		d.Document = printDocument;
		d.ShowDialog();
	}
}


/// <summary>
/// Lays out every object of the area at the cursor. Each value comes from the runtime value or else
/// the default value, and has its placeholders or expressions resolved. The area then grows to
/// cover everything placed.
/// </summary>
void printAreaContents(RArea a) { 
double maxx=currentX;
double maxy=currentY;
	object value=null;
	bool needPages=false;
	for (int cont=0; cont<a.items.size(); cont++) {
	
		RObject robject=(RObject) a.items[cont];
		robject.area=a;
		needPages=false;
		value=robject.getruntimeValue();
		if (value==null) value=robject.getdefaultValue();
		

		// [Date] is replaced with today's date in dateFormat, but only in constant string objects.
		if (robject.isConstant()) {
				if (value!=null) {
					if (dateFormat!=null) {
					if (dateFormat.Length>0) {
					if (value is string) {
						string vals="";

						vals=DateTime.Now.ToString(dateFormat);
						string vs=(string) value;
						vs=replaceStr(vs, "[Date]", vals); value=vs;
					}}}
				}
			}
			
			// [Page] is replaced only inside the page header and footer. A [Pages] there marks the
			// instance as delayed, because the total is known only at endReport.
			if (a==pageHeader || a==pageFooter) {
			   	if (value!=null) {
				if (value is string) {
				string vs=(string) value;
				vs=replaceStr(vs, "[Page]", ""+pageSubCounter);
				if (vs.IndexOf("[Pages]")>=0) needPages=true;
			   	value=vs;
				}
				}
			}


			if (robject is RField) {
				RField f=(RField) robject;
				// Only string values starting with '=' are evaluated, using the field's totals
				// scope.
				if (f.evaluateExpression) {
			   	if (value!=null) {
				if (value is string) {
				if (((string) value).IndexOf("=")==0) {
					evaluator.totalFunctionsScope=f.totalFunctionsScope;
					value=evaluator.evaluate((string) value, this, a);
				}
				}
				}
				}
			}
			
			// A graph's string value is split with ';' and '=' as separators; when each row has
			// two parts, the second is evaluated as an expression.
			if (robject is RGraph) {
			   	if (value!=null) {
				if (value is string) {
				string[,] pairs=Util.stringToArray2D((string) value, ";", "=");
				if (pairs!=null) {
				for (int c1=0; c1<pairs.GetLength(0); c1++) {
					if (pairs.GetLength(1)==2)
					pairs[c1,1]=evaluator.evaluate("="+pairs[c1,1], this, a).ToString();
				}
				}
				value=pairs;
				}
				}
			}
			
		
// Object positions are relative to the area's inner corner: cursor plus object offset plus the
// area margins.
RObjectInstance obin=new RObjectInstance(currentX+robject.x+a.marginLeft, currentY+robject.y+a.marginTop, robject, value, areaRepetitionId);
currentPage.addObjectInstance(obin, needPages, pageGraphics1);
a.getInstance().addObjectInstance(obin);		
// Placing an instance can move the page's own cursor; the farthest point reached grows the area.
if (currentPage.currentX> maxx) maxx=currentPage.currentX;
if (currentPage.currentY> maxy) maxy=currentPage.currentY;
		}
// For example, an area at currentY 5 whose content reached y 8.2 with marginBottom 0.3 grows to at
// least 3.5 cm high.
if (a.width<maxx-currentX + a.marginRight) a.width=maxx-currentX + a.marginRight;
if (a.height<maxy-currentY + a.marginBottom) a.height=maxy-currentY + a.marginBottom;
}

/// <summary>
/// Only visible fields that both expand and wrap over several lines are measured. Positions are
/// passed in pixels (cm × mResolution), and the largest y plus returned height is the result; 0
/// means no such field.
/// </summary>
double calculateRequiredHeight(RArea a) { 
double maxy=0;
	object value=null;
	for (int cont=0; cont<a.items.size(); cont++) {
	
		RObject robject=(RObject) a.items[cont];robject.area=a;
		if (robject is RField) {
			RField f=(RField) robject;
			if (f.Expand && f.multiLine && f.isVisible()) {
				value=robject.getruntimeValue();
				if (value==null) value=robject.getdefaultValue();

robject.resolution=mResolution;
double newH=f.calculateRequiredHeight(pageGraphics1, robject.x*mResolution, robject.y*mResolution, value);
			if (robject.y+newH > maxy) maxy=robject.y+newH;
			}
		}
	}
return maxy;
}

/// <summary>
/// Centres the scaled page when it is smaller than the control minus 10 pixels. Otherwise the page
/// goes at the edge and ViewArea grows to the page size, so the panel scrolls.
/// </summary>
void updateCanvasSize() {

	int canHeight = (int)(mPageHeight * currentScale);
	int canWidth = (int)(mPageWidth * currentScale);
	
	int initialY,initialX;
	
	int maxHeight=Height-10;
	int maxWidth=Width-10;
	if (canHeight < maxHeight) initialY = (Height- canHeight)  / 2 ;
	else {
		initialY=0;
		maxHeight=canHeight;
	}
	
	if (canWidth<maxWidth) initialX = (Width- canWidth)  / 2 ;
	else {
		initialX=0;
		maxWidth=canWidth;
	}
	
ViewArea.Size = new Size(maxWidth , maxHeight);
  
	PreviewCanvas.Size = new Size(canWidth+4 , canHeight+4);
	PreviewCanvas.Location = new Point(initialX, initialY);
	}
	
/// <summary>
/// Lays out the preview for one or two pages, recreates the page bitmaps and repaints.
/// </summary>
void updateCanvas() {
updateCanvasSize();
// Calculate scales
double scale1,scale2,scale;
int printAtX,printAtY,pagewidth,pageheight;
if (showPages!=1) {
	ViewArea.Size = new Size(Size.Width , Size.Height);
	PreviewCanvas.Location = new Point(0, 0);
	PreviewCanvas.Size = new Size(Size.Width, Size.Height);
}
PreviewCanvas.pages=showPages;

if (showPages==1) {
	page1.printAtX=0;
	page1.printAtY=0;
}

// Fits two pages side by side. For example, a 1000 × 800 control with 819 × 1158 pages takes scale
// ≈ min(500/819, 800/1158) ≈ 0.61, giving pages about 500 × 706 with printAtY about 47.
if (showPages==2) {
	
	printAtX=0; printAtY=0; pagewidth=0; pageheight=0;
	pagewidth = (int) (Size.Width/2-1.5*printAtX);
	pageheight = Size.Height-printAtY;
	scale1 = ((double)pagewidth / mPageWidth);
	scale2 = ((double)pageheight / mPageHeight);

	if (scale1 < scale2) scale=scale1;
	else scale = scale2;

	pageheight = (int) (mPageHeight * scale);
	pagewidth = (int) (mPageWidth * scale);

	// Calculate print at X and Y for pages
	printAtX = (Size.Width - 2*pagewidth)/3;
	printAtY = (Size.Height - pageheight)/2;
	currentSeveralPagesScale=scale;
	page1.printAtX=printAtX;
	page1.printAtY=printAtY;
	page1.printScale=scale;

	// Without a following page only page1 is drawn.
	if (currentPageNumber+1>maxPages) page2=null;
	else {
	PreviewCanvas.pages=2;
	
	page2=(RPage) Pages.elementAt(currentPageNumber);
	page2.printAtX=printAtX+printAtX+pagewidth;
	page2.printAtY=printAtY;
	page2.printScale=scale;}
}

// Refresh screen
PreviewCanvas.refreshImages();
// Bitmaps are recreated every time, so a change in page count or size reaches the preview.
createInternalImages();
PreviewCanvas.Refresh();
}

public bool setScale(double s) {
	// Zoom is limited to 25%–200%; out-of-range values are refused and leave the view unchanged.
	if (s<0.25 || s>2.0) return false;
	currentScale=s;
	updateCanvas();
	return true;
}

public double getScale() {
	return currentScale;
}


/// <summary>
/// Writes a PDF afresh from the stored pages, so it works only after a run that kept them. A
/// failure creating the document is logged and rethrown.
/// </summary>
public void exportPDF(string f) {
	PDFLayer p;
	
	try {
	p=new PDFLayer(f,mPageWidth, mPageHeight, getTitle());
	PDFLayer.fontsDirectory=pdfFontsDirectory;
} catch (Exception e) {
		Console.WriteLine("Error creating PDF Document: "+e.Message);
		throw e;
	}
    	
    	for (int f1=0; f1<maxPages; f1++) {
    		p.newPage();
    		RPage page=(RPage) Pages.elementAt(f1);
    		page.exportPDF(pageGraphics1, p);
    	}
	p.close();
}

/// <summary>
/// Renders the stored pages as HTML: one string per page when HTMLPages is set, otherwise a single
/// string holding every page.
/// </summary>
public string[] exportHTML() {
	DHTMLLayer p;
	
	try {
	p=new DHTMLLayer(mPageWidth, mPageHeight);
	p.imagesDirectory=exportDirectory;
	p.imagesFormat=exportImagesFormat;
	p.imagesHTMLPrefix=imagesHTMLPrefix;
	
	
} catch (Exception e) {
		Console.WriteLine("Error creating HTML Document: "+e.Message);
		throw e;
	}
   	string[] ret=new string[maxPages];
   	if (!HTMLPages) ret=new String[1];

    for (int f1=0; f1<maxPages; f1++) {
	    	// Output is flushed when the next page starts, so page f1-1 is closed here and the
	    	// last page after the loop.
	    	if (f1>0) {
	    		if (HTMLPages) {
	    			ret[f1-1]+=p.getOutput();
	    			ret[f1-1]+=endHTMLPage();
	    		}
	    		else ret[0]+=p.getOutput();
	    		
    		p.newPage(HTMLPages);
    	}
    		
    		if (HTMLPages) ret[f1]=startHTMLPage();
    		RPage page=(RPage) Pages.elementAt(f1);
    		page.exportHtml(pageGraphics1, p);
    	}
    	if (HTMLPages) ret[maxPages-1]+=p.getOutput()+endHTMLPage(); 
    	else ret[0]+=p.getOutput()+endHTMLPage();
				
	return ret;
}

/// <summary>
/// Replaces [Pages] in each page's delayed item with the final page count and draws it; the delayed
/// value must be a string.
/// </summary>
void printDelayedItems() {
	for (int f1=1; f1<=maxPages; f1++) {
		if (Pages.size()>=f1) {
			RPage page=(RPage) Pages.elementAt(f1-1);
			if (page.getDelayedItem()!=null) {
				string val=(string) page.getDelayedItem().mValue;
				page.getDelayedItem().mValue=replaceStr(val, "[Pages]", ""+maxPages);
    			page.printDelayedItem(pageGraphics1);
			}
			page=null;
		}
	}
}

/// <summary>
/// Resets pageIndex so each print job starts at the first stored page.
/// </summary>
void pd_BeginPrint(Object sender, PrintEventArgs ev) 
 {
	pageIndex=0;
 }
 
void pd_EndPrint(Object sender, PrintEventArgs ev) 
 {
 }
 
/// <summary>
/// Replays one stored page per callback and asks for more until the last stored page has been sent.
/// </summary>
void pd_PrintPage(System.Object sender, System.Drawing.Printing.PrintPageEventArgs ev) 
 {
 if (Pages.size()<=pageIndex) {
	 Console.WriteLine("Page "+pageIndex+" not found");
	 ev.HasMorePages=false;
	 return;
 }
 RPage p=(RPage) Pages.elementAt(pageIndex);
 p.rePrint(ev.Graphics);
 
 if (pageIndex>=Pages.size()-1) {ev.HasMorePages=false; return;}
 else {
 	ev.HasMorePages=true;
 	pageIndex++;
 }
 
}

public bool printPreview() {
	printNow();
	return true;
}

/// <summary>
/// Shows the print dialog when enabled; cancelling sets printingCancelled, which also stops later
/// printArea and endReport calls. Errors are logged, not thrown.
/// </summary>
void printNow() {
	
	try {
	if (showPrintDialog) {
		if (printDialog==null) {
		printDialog=new PrintDialog();
		printDialog.AllowPrintToFile=true;
		printDialog.AllowSelection=true;
		}
		printDialog.Document=printDocument;
		if (printDialog.ShowDialog() != DialogResult.OK) printingCancelled=true;
				
		if (printingCancelled) return;
	}
	
	pageIndex=0;
	printDocument.Print();
	} catch (Exception e) {
		Console.Write("Error when printing: "+e.Message);
	}
}

/// <summary>
/// Allocates the preview bitmaps at full page size; the second one only when more than one page is
/// shown.
/// </summary>
void createInternalImages() {
	PreviewCanvas.lastPage1=null;
	PreviewCanvas.lastPage2=null;
	
	pageImage1=null;
	pageImage2=null;
	pageImage1 = new Bitmap(mPageWidth, mPageHeight);
	if (showPages>1) pageImage2 = new Bitmap(mPageWidth, mPageHeight);
	
	pageGraphics1 = Graphics.FromImage(pageImage1);
	if (pageImage2!=null) pageGraphics2 = Graphics.FromImage(pageImage2);
}

/// <summary>
/// Advances all three page counters, clears per-page instances and creates the RPage that receives
/// later object instances.
/// </summary>
protected RPage newPage(bool preview, bool firstPage) {
	// New page
	
	currentPageNumber++;
	pageSubCounter++;
	maxPages++;
	resetPageInstances();
	if (pageImage1==null) {
		pageImage1=new Bitmap(mPageWidth, mPageHeight);
		pageGraphics1 = Graphics.FromImage(pageImage1);
	}

	RPage p=new RPage(mPageWidth,mPageHeight,mResolution, pdfLayer, DHtmlLayer);

	// pageGraphics1 is shared by every page, so it is wiped white for each new one; stored pages
	// are redrawn later through rePrint.
	pageGraphics1.FillRectangle(new SolidBrush(Color.White), new Rectangle(0,0,mPageWidth,mPageHeight));

	if (!discardPagesInmediatelly) Pages.addElement(p);
	return p;
}

/// <summary>
/// Points the preview's first page at the stored page for currentPageNumber.
/// </summary>
void updatePage() {
		if (currentPageNumber>0) {
		page1=(RPage) Pages.elementAt(currentPageNumber-1);
		}
		
}

public void setPreview(bool b) {
	bPreview=b;
}

/// <summary>
/// Starts a run. It sets up the print document, clears all run state and output layers, creates
/// page one, and prints the report header, which brings the page header with it, or else just the
/// page header. Returns false only when no first page exists.
/// </summary>
public bool prepare() {
 	if (!disabledPrinting || bPreview) {
	printDocument=new PrintDocument();
	printDocument.DocumentName=getTitle();
	printDocument.PrintPage+=new PrintPageEventHandler(pd_PrintPage);	
	printDocument.BeginPrint+=new PrintEventHandler(pd_BeginPrint);
	printDocument.EndPrint+=new PrintEventHandler(pd_EndPrint);
	pageIndex=0;
	
	if (getOrientation()==ORIENTATION_HORIZONTAL)
	printDocument.DefaultPageSettings.Landscape=true;
	
	bool paperSizeSelected=false;
	// Only the exact portrait sizes in centimetres of A4, A3, A2, Letter, Folio, Legal and
	// Executive match a printer paper kind; the first match is used.
	for (int i=0; i<printDocument.PrinterSettings.PaperSizes.Count; i++) {
		PaperSize pS=printDocument.PrinterSettings.PaperSizes[i];
		Console.WriteLine("paper size= "+pS.PaperName+" "+pS.Width+" , "+pS.Height);
		// A4
		if (mPageWidthCM == 21 && mPageHeightCM == 29.7 && pS.Kind==PaperKind.A4) paperSizeSelected=true;
		if (mPageWidthCM == 29.7 && mPageHeightCM == 42 && pS.Kind==PaperKind.A3) paperSizeSelected=true;
		if (mPageWidthCM == 42 && mPageHeightCM == 59.4 && pS.Kind==PaperKind.A2) paperSizeSelected=true;
		if (mPageWidthCM == 21.59 && mPageHeightCM == 27.94 && pS.Kind==PaperKind.Letter) paperSizeSelected=true;
		if (mPageWidthCM == 21.59 && mPageHeightCM == 33.02 && pS.Kind==PaperKind.Folio) paperSizeSelected=true;
		if (mPageWidthCM == 21.59 && mPageHeightCM == 35.56 && pS.Kind==PaperKind.Legal) paperSizeSelected=true;
		if (mPageWidthCM == 18.415 && mPageHeightCM == 26.67 && pS.Kind==PaperKind.Executive) paperSizeSelected=true;
		if (paperSizeSelected) {
			printDocument.DefaultPageSettings.PaperSize=pS;
			Console.WriteLine("Selected paper size= "+pS.PaperName+" "+pS.Width+" , "+pS.Height);
		    break;
		}
	}
	
	if (!paperSizeSelected) {
		Console.WriteLine("Selecting custom size");
		// Paper sizes are in hundredths of an inch, e.g. 20 cm gives (20 / 2.54) × 100 = 787.
		PaperSize pS=new PaperSize("Custom", (int) ((mPageWidthCM/CmDPI)*100), (int) ((mPageHeightCM/CmDPI)*100));
		printDocument.DefaultPageSettings.PaperSize=pS;
	}
	
	// Margins use the same unit, so 2 cm becomes 78.
	printDocument.DefaultPageSettings.Margins=new Margins((int) ((marginLeft/CmDPI)*100), (int) ((marginRight/CmDPI)*100), (int) ((marginTop/CmDPI)*100), (int) ((marginBottom/CmDPI)*100));
	}
	
	
	areaRepetitionId=0;
	Pages.removeAllElements();
	reportStarted=false;
	printingCancelled=false;
	currentPageNumber=0;
	pageSubCounter=0;
	currentScale=1.0;
	currentSeveralPagesScale=1.0;
	maxPages=0;	
	
	// In preview, the area counter is reset and a warning message box is shown before every run.
	if (bPreview) {
	if (d()) {
		dNumber=0;
		MessageBox.Show("RReport Evaluation version. Click OK to continue", "Evaluation version Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		};
	}

	sHTML[1]=startHTMLPage();
	
	// The HTML and PDF layers are rebuilt for each run; a PDF creation error is logged and the run
	// continues without PDF output.
	DHtmlLayer=null;
	if (bDHTML) {
		DHtmlLayer=new DHTMLLayer(mPageWidth, mPageHeight);
		DHtmlLayer.imagesDirectory=exportDirectory;
		DHtmlLayer.imagesFormat=exportImagesFormat;
		DHtmlLayer.imagesHTMLPrefix=imagesHTMLPrefix;
	}
	
	pdfLayer=null;
	if (PDFFile!=null) {
		if (PDFFile.Length>0) {
			try {
			pdfLayer = new PDFLayer(PDFFile,mPageWidth, mPageHeight, getTitle());
			PDFLayer.fontsDirectory=pdfFontsDirectory;
			} catch (Exception e) {
				pdfLayer=null;
				Console.WriteLine("Error creating PDF Document: "+e.Message);
			}
		}
	}
	updateCanvasSize();
	resetReportInstances();


	// Draw first page and stablish scales
	currentPage=newPage(bPreview, true);
	page1=currentPage;

	if (currentPage==null) {
		printingCancelled=true;
		return false;
	}
	
	drawBackground();
	currentMaxY=marginTop;
  	currentX=marginLeft;
  	currentY=marginTop;

	if (reportHeader!=null)
		printArea(reportHeader); //will call pageHeader
	else if (pageHeader!=null)
		printArea(pageHeader);
	return true;
}

/// <summary>
/// Each setter also sets the area's type, which marks its role for the area itself.
/// </summary>
public void setPageHeader(RArea area) {
	pageHeader=area;
	if (area!=null) area.setAreaType(RArea.AREA_PAGE_HEADER);
}

public void setPageFooter(RArea area) {
	pageFooter=area;
	
	if (area!=null) area.setAreaType(RArea.AREA_PAGE_FOOTER);
}

public void setReportHeader(RArea area) {
	reportHeader=area;
	if (area!=null) area.setAreaType(RArea.AREA_REPORT_HEADER);
}

public void setReportFooter(RArea area) {
	reportFooter=area;
	if (area!=null) area.setAreaType(RArea.AREA_REPORT_FOOTER);
}

public RArea getPageHeader() {
	return pageHeader;
}

public RArea getPageFooter() {
	return pageFooter;
}

public RArea getReportHeader() {
	return reportHeader;
}

public RArea getReportFooter() {
	return reportFooter;
}

/// <summary>
/// Fires objectClicked only when a listener is set and the selected object has its action enabled.
/// </summary>
public void mousePressed(MouseEventArgs e) {
	if (objlistener!=null) {
		if (selectedObject!=null)
			if (selectedObject.mRepObject.getActivateAction()) objlistener.objectClicked(currentPage, selectedObject);
	}
}

public void mouseMoved(MouseEventArgs e) {
}
}
}
