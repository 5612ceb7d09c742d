using System;
using System.IO;
using System.Drawing;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing.Printing;
using SELTANIA.RReport.Exp;

namespace SELTANIA.RReport
{
	/// <summary>
	/// Reporting component
	/// </summary>

	public class Report
	{
		private RLineStyle frameStyle = null;

		private RPicture mPageBackgroundImage = null;

		private IDbConnection dbCon = null;

		public PrintDialog printDialog = null;

		private RArea pageHeader;

		private RArea pageFooter;

		private RArea reportHeader;

		private RArea reportFooter;


		private Vector areas = new Vector();

		private Vector Pages = new Vector();

		private RPreview PreviewCanvas = null;

		/// <summary>
		/// createRReport overwrites this. With the default resolution, A4 becomes 21*39 = 819 by
		/// 29.7*39 = 1158 pixels.
		/// </summary>
		private int mPageWidth = 876;

		private int mPageHeight = 1169;

		internal static double CmDPI = 2.54; //centimeters per inch

		/// <summary>
		/// 100 / 2.54 = 39.37, truncated to 39 pixels per centimetre, which is about 100 dots per
		/// inch.
		/// </summary>
		private int mResolution = (int)(100 / CmDPI);

		private bool bDHTML = true;

		protected bool bPreview; //preview or print mode

		private RArea lastPrintedArea = null;

		private int lastPrinterAreaColumn = 1;

		public static int POSITION_NEXT = 0;

		public static int POSITION_UNDER = 1;

		public static int POSITION_RIGHT = 2;

		public static int ORIENTATION_VERTICAL = 0;

		public static int ORIENTATION_HORIZONTAL = 1;

		private int Orientation = ORIENTATION_VERTICAL;

		private double pageFrameVerticalMargin = 0;

		private double pageFrameHorizontalMargin = 0;

		private int currentPageNumber = 0;

		private int pageSubCounter = 0;
		
		private int showPages = 1;

		private int maxPages = 0;

		private double currentScale = 1.0;

		private double currentSeveralPagesScale = 1.0;

		/// <summary>
		/// Indexed by page number, and slot 0 is never used. Page numbers of 10000 or more fall
		/// outside the array. When HTMLPages is false, the whole document accumulates in slot 1.
		/// </summary>
		private string[] sHTML = new string[10000];

		private string repTitle = "Untitled Report";

		private bool HTMLPages = false;

		protected bool firstCreateObjects = false;

		private RPage currentPage;
		
		public PrintDocument printDocument = null;

		private double currentX;

		private double currentY;

		private double currentMaxY;

		public bool printingCancelled = false;

		public double marginLeft = 2.0;
		public double marginRight = 2.0;
		public double marginBottom = 2.0;
		public double marginTop = 2.0;
		public double mPageWidthCM = 21.0;
		
		private int pageIndex = 0;

		public double mPageHeightCM = 29.7;

		private PDFLayer pdfLayer;

		private DHTMLLayer DHtmlLayer;

		private string imageFile="";
		
		private string imageFormat="";

		private string PDFFile = "";

		private string dateFormat = "dd MMM yyyy";

		private Evaluator evaluator = new Evaluator();

		private Image pageImage1 = null;

		private Graphics pageGraphics1 = null;

		private RPage page1 = null;

		private Image pageImage2 = null;

		private Graphics pageGraphics2 = null;

		public bool discardPagesInmediatelly = false;
		public int tipDelay = 300;
		public bool activateTips = true;
		public bool activateActions = true;
		public bool debug = false;

		private RObjectListener objlistener = null;

		public Font tipFont = new Font(new FontFamily("Arial"), 10);
		public Color tipColor = Color.Black;
		public Color tipBorder = Color.Gray;
		public Color tipBack = Color.Yellow;
		public string exportDirectory = "";
		public string imagesHTMLPrefix = "";
		public string exportImagesFormat = "PNG";

		public bool useSystemPreviewWindow = false;

		public string pdfFontsDirectory = ".\\fonts\\";

		private int dNumber = 0;

		private bool reportStarted = false;

		public RObjectInstance selectedObject = null;

		public bool showPrintDialog = true;

		private long areaRepetitionId=0;

		/// <summary>
		/// Creates a new report
		/// </summary>

		public Report()
		{
			createRReport(0);
		}

		/// <summary>
		/// Create a new report
		/// </summary>
		/// <param name="reso">Reporting resolution, use 0 for default resolution</param>

		public Report(int reso)
		{
			createRReport(reso);
		}

		/// <summary>
		/// Sets this object to be the Report listener for 
		/// tips on RObjectInstances.
		/// </summary>
		/// <param name="l">Object listener for tips</param>

		public void setObjectListener(RObjectListener l)
		{
			objlistener=l;
		}

		/// <summary>
		/// Returns the database connection-string
		/// </summary>
		/// <returns>database connection-string</returns>

		public string getDBString()
		{
			return dbString;
		}

		/// <summary>
		/// Sets the database connection-string
		/// </summary>
		/// <param name="s">a database connection-string</param>

		public void setDBString(string s)
		{
			dbString = s;
		}

		/// <summary>
		/// gets the connection provider for database connections
		/// </summary>
		/// <returns>database providers type</returns>

		public string getDBConProvider()
		{
			return dbConProvider;
		}
	
		/// <summary>
		/// Sets the provider for database connections
		/// </summary>
		/// <param name="s">database providers type (oledb,odbc,...)</param>

		public void setDBConProvider(string s)
		{
			dbConProvider = s;
		}

		/// <summary>
		/// Sets the given database connection assembly DLL
		/// </summary>
		/// <param name="s">connection assembly DLL path</param>

		public void setDBConAssembly(string s)
		{
			dbConAssembly = s;
		}

		/// <summary>
		/// Gets the database connection assembly DLL
		/// </summary>
		/// <returns>connection assembly DLL path</returns>

		public string getDBConAssembly()
		{
			return dbConAssembly;
		}

		/// <summary>
		/// Gets the database connection class name
		/// </summary>
		/// <returns>database connection class</returns>

		public string getDBConClass()
		{
			return dbConClass;
		}

		/// <summary>
		/// Sets the database connection class
		/// </summary>
		/// <param name="s">database connection class</param>

		public void setDBConClass(string s)
		{
			dbConClass = s;
		}

		private string dbString = "";
		
		private string dbConProvider = "";

		private string dbConClass = "";
	
		private string dbConAssembly = "";

		/// <summary>
		/// Disable printing of the report
		/// </summary>
		/// <param name="b">disable report printing if true, false in any other case</param>

		public void disablePrinting(bool b)
		{
			disabledPrinting = b;
		}

		/// <summary>
		/// Assert if the report printing was disabled
		/// </summary>
		/// <returns>true if report printing disabled, false in any other case</returns>

		public bool isPrintingDisabled()
		{
			return disabledPrinting;
		}

		protected bool disabledPrinting = false;

		/// <summary>
		/// Returns the given PDF file name
		/// </summary>
		/// <returns>PDF file name</returns>

		public string getPDFFile()
		{
			return PDFFile;
		}

		/// <summary>
		/// Sets the PDF file name
		/// </summary>
		/// <param name="f">given file name</param>

		public void setPDFFile(string f)
		{
			PDFFile = f;
		}

		/// <summary>
		/// Sets the image file name base
		/// </summary>
		/// <param name="f">given file name</param>
		/// <param name="imageF">image format (PNG,JPG,GIF)</param>

		public void setImageFile(string f,string imageF)
		{
			imageFile=f;
			imageFormat=imageF;
		}

		private RArea mPageBackgroundArea = null;

		private Color mPageBackground=Color.White;
		
		/// <summary>
		/// Gets the page frame vertical margin
		/// </summary>
		/// <returns>page frame vertical margin</returns>

		public double getPageFrameVerticalMargin()
		{
			return pageFrameVerticalMargin;
		}

		/// <summary>
		/// Sets the page frame vertical margin
		/// </summary>
		/// <param name="d">given page frame vertical margin</param>

		public void setPageFrameVerticalMargin(double d)
		{
			pageFrameVerticalMargin = d;
		}

		/// <summary>
		/// Gets the page frame horizontal margin
		/// </summary>
		/// <returns>page frame horizontal margin</returns>

		public double getPageFrameHorizontalMargin()
		{
			return pageFrameHorizontalMargin;
		}

		/// <summary>
		/// Sets the page frame horizontal margin
		/// </summary>
		/// <param name="d">given page frame horizontal margin</param>

		public void setPageFrameHorizontalMargin(double d)
		{
			pageFrameHorizontalMargin = d;
		}
	
		private bool d()
		{
			return true;
		}

		/// <summary>
		/// Remove all areas for this report
		/// </summary>

		public void removeAllAreas()
		{
			areas.removeAllElements();
		}

		/// <summary>
		/// Removes the area at the given index
		/// </summary>
		/// <param name="i">the index to remove report area</param>

		public void removeAreaAt(int i)
		{
			areas.RemoveAt(i);
		}

		/// <summary>
		/// Gets the date format for printing nodes
		/// </summary>
		/// <returns>The date format</returns>

		public string getDateFormat()
		{
			return dateFormat;
		}

		/// <summary>
		/// Sets the date format for printing node
		/// </summary>
		/// <param name="s">Date format</param>

		public void setDateFormat(string s)
		{
			this.dateFormat=s;
		}

		/// <summary>
		/// Returns the corresponding group detail area
		/// for the given group footer or header area
		/// </summary>
		/// <param name="footerOrHeader">Group footer or header to find the corresponding detail area</param>
		/// <returns>The detail area, or null if none is found</returns>

		public RArea getGroupDetail(RArea footerOrHeader)
		{
			for (int i=0; i < areas.size(); i++ )
			{
				RAreaProp px = (RAreaProp)areas.elementAt(i);

				// Returns the first listed area that uses the given area as its group footer or
				// group header.
				if (px.area.getGroupFooterArea() == footerOrHeader) return (RArea) px.area; 
				if (px.area.getGroupHeaderArea() == footerOrHeader) return (RArea) px.area;
			}

			return null;
		}

		/// <summary>
		/// Returns the area with the given name
		/// </summary>
		/// <param name="name">Name of the area</param>
		/// <returns>The area, or null if none is found</returns>

		public RArea getAreaByName(string name)
		{

			for (int i=0; i < areas.size(); i++ )
			{
				RAreaProp px = (RAreaProp)areas.elementAt(i);

				// Listed areas are searched first, then the page footer, report footer, page
				// header, report header and background. The first name match wins.
				if ( px.area.getName().CompareTo(name)==0) return (RArea) px.area; 
			}
			if (pageFooter != null && pageFooter.getName().CompareTo(name) == 0) return pageFooter;
			if (reportFooter != null && reportFooter.getName().CompareTo(name) == 0) return reportFooter;
			if (pageHeader != null && pageHeader.getName().CompareTo(name) == 0) return pageHeader;
			if (reportHeader != null && reportHeader.getName().CompareTo(name) == 0) return reportHeader;
			if (mPageBackgroundArea != null && mPageBackgroundArea.getName().CompareTo(name) == 0) return mPageBackgroundArea;

			return null;
		}

		/// <summary>
		/// Gets the report page width in pixels
		/// </summary>
		/// <returns>page width in pixels</returns>

		public int getPageWidthPixels()
		{
			return mPageWidth;
		}
	
		/// <summary>
		/// Returns the area located at the given position
		/// </summary>
		/// <param name="i">The position to return the RArea</param>
		/// <returns>The area or null in any other case</returns>

		public RArea getAreaAt(int i)
		{
			return ((RAreaProp) areas.elementAt(i)).area;
		}

		/// <summary>
		/// Returns the number of areas
		/// </summary>
		/// <returns>number of areas</returns>

		public int getAreaCount()
		{
			return areas.size();
		}

		/// <summary>
		/// Returns the report database connection
		/// </summary>
		/// <returns>The database connection</returns>

		public IDbConnection getDBCon()
		{
			return dbCon;
		}

		/// <summary>
		/// Sets the database connection with the given connection
		/// NOTE : This method also sets the database string as
		/// dbCon.ConnectionString
		/// </summary>
		/// <param name="c">the IDbConnection object to use</param>

		public void setDBCon(IDbConnection c)
		{
			dbCon=c;
			// c must not be null.
			setDBString(c.ConnectionString);
		}

		/// <summary>
		/// Closes the report database connection, if opened
		/// </summary>

		public void closeDB(){
			try{
				// If Close throws, dbCon keeps its reference.
				if (dbCon!=null) dbCon.Close();
				dbCon=null;
			}catch(Exception e){
				Console.WriteLine(e.Message);
			}
		}

		/// <summary>
		/// Open the report database connection accordingly to 
		/// setDBString(), setDBConProvider(), setDBConClass()
		/// and setDBConAssembly() values
		/// </summary>
		/// <returns>True if connection has been made, false in any other case</returns>

		public bool openDB(){
			try{
				
				if (dbCon!=null){
					if (dbCon.State==ConnectionState.Open){
						Console.WriteLine("Connection already open");
						return true;
					}
				}

				// An empty connection string returns true without opening anything.
				if (dbString!=null){
					if (dbString.Length>0){

						Console.WriteLine("Provider= "+dbConProvider);
						Console.WriteLine("Class= "+dbConClass);

						// A known provider name overrides any class given through DBCLASS.
						if (dbConProvider.Equals("OLEDB")) dbConClass="System.Data.OleDb.OleDbConnection";
						if (dbConProvider.Equals("ODBC")) dbConClass="System.Data.Odbc.OdbcConnection";
						if (dbConProvider.Equals("SQL Server")) dbConClass="System.Data.SqlClient.SqlConnection";
						if (dbConProvider.Equals("ORACLE")) dbConClass="System.Data.OracleClient.OracleConnection";

						if (dbConClass == null) dbConClass="";
						if (dbConClass.Length == 0) dbConClass="System.Data.OleDb.OleDbConnection";

						Assembly cDriver=null;
						if (dbConAssembly.Length > 0){
							if (dbConAssembly.ToUpper().IndexOf(".DLL") > 0)
								cDriver=Assembly.LoadFrom(dbConAssembly);
							else
								cDriver=Assembly.LoadFrom(dbConAssembly);
						}else{
							// With no assembly given, this OleDb connection only serves to locate
							// its assembly. It is replaced by the instance created below.
							dbCon=new System.Data.OleDb.OleDbConnection();
							cDriver=dbCon.GetType().Assembly;
						}

						// The lookup ignores case and throws when the class is missing, which
						// makes openDB return false.
						Type cType=cDriver.GetType(dbConClass,true,true);

						dbCon=(IDbConnection)  Activator.CreateInstance(cType);

						dbCon.ConnectionString=dbString;

						dbCon.Open();
															
					}
				}
				return true;
			}catch(Exception e){
				Console.WriteLine("Open DB: "+e.Message);
				return false;
			}
		}

		/// <summary>
		/// Loads the given report file
		/// </summary>
		/// <param name="f">Report file to load</param>
		/// <returns>True all the report file was readed correctly, 
		/// false in any other case</returns>

		public bool importReport(string f){

			string line="";
			string key="";
			string val="";

			RArea area=null;
			RObject cur=null;

			try{
				StreamReader sr = new StreamReader(f);

				while ( (line=sr.ReadLine()) != null ){
					key=line;
					// The key is the first eight characters, trimmed, and the value starts after
					// column nine. This is why long keys appear cut short, as in "RESOLUTI" or
					// "ORIENTAT".
					if (key.Length>8) key=key.Substring(0,8).Trim();
					if (line.Length>8) val=line.Substring(9).Trim();

					importLine(key,val);
								
					// The connection opens as soon as DBSOURCE=1 is read. DB, DBPROV, DBCLASS and
					// DBASSEM must therefore come earlier, and later TABLE lines depend on this
					// connection.
					if (key.CompareTo("DBSOURCE")==0 && val.CompareTo("1")==0){
						openDB();
					}
					// The settings section ends at the first line starting with "---". Everything
					// after it describes areas and objects.
					if (line.IndexOf("---")==0) break;
				}
				bool createArea=false;
				bool createObject=false;

				while ( (line=sr.ReadLine()) != null ){
					
					key=line;
					if (key.Length>8) key=key.Substring(0,8).Trim();
					if (line.Length>8) val=line.Substring(9).Trim();

					if (key.CompareTo("AREA")==0){
						area=new RArea();

						bool linked=false;

						// Flags are found by substring. A flagged area without VISIBLE is still
						// created and receives its lines, but it is neither installed nor added to
						// the area list.
						if (val.IndexOf("HEADER") >= 0){
							if (val.IndexOf("VISIBLE") >= 0)
								setReportHeader(area);
							linked=true;
						}
						if (val.IndexOf("HPAGE") >= 0){
							if (val.IndexOf("VISIBLE") >= 0)
								setPageHeader(area);
							linked=true;
						}
						if (val.IndexOf("FOOTER") >= 0){
							if (val.IndexOf("VISIBLE") >= 0)
								setReportFooter(area);
							linked=true;
						}
						if (val.IndexOf("FPAGE") >= 0){
							// An FPAGE area that is not visible also removes the default page
							// footer built by createRReport.
							if (val.IndexOf("VISIBLE") >= 0)
								setPageFooter(area);
							else
								setPageFooter(null);

							linked=true;
						}
						if (val.IndexOf("BACK") >= 0){
							if (val.IndexOf("VISIBLE") >= 0)
								setPageBackgroundArea(area);
							linked=true;
						}
						// Only unflagged areas join the list used by getAreaByName, layout, grids
						// and linking.
						if (!linked) addArea(area);

						createArea=true;
					}

					if (key.CompareTo("ROBJECT")==0){
						// The class name is resolved inside the SELTANIA.RReport namespace. An
						// unknown name makes CreateInstance throw, which ends the import with
						// false.
						cur=(RObject)(System.Activator.CreateInstance(Type.GetType("SELTANIA.RReport."+val)));
						createObject=true;
						// Area keys are applied only until the first object starts, so an area's
						// properties must precede its objects in the file.
						createArea=false;
					}

					if (line.CompareTo("--- END AREA ---")==0){
						createArea=false;
					}

					if (line.CompareTo("--- END OBJECT ---")==0){
						if (cur!=null){
							// Page breaks are added with the one-argument overload; every other
							// object uses the two-argument one.
							if (cur is RPageBreak)
								area.add(cur);
							else
								area.add(cur,false);
						}
						createObject=false;
					}

					// The END AREA line was already handled above, so it is not passed to the
					// area.
					if (createArea){
						area.importLine(key,val);

						if (key.CompareTo("TABLE")==0 
							&& val.Length>0
							&& getDBCon()!=null){
							try{
								area.setDataSource(new RDatabaseSource(val,getDBCon(),dbString));
							}catch(Exception eDB){
								Console.WriteLine("Statement Error: "+eDB.Message);
							}
						}
						
						// The link source must appear earlier in the file, and TABLE or RSOURCEN
						// must precede LINKAREA, or the data sources are not chained. An area
						// cannot link to itself.
						if (key.CompareTo("LINKAREA")==0 && val.Length > 0){
							RArea linkSource = getAreaByName(val);
							if (linkSource == null && reportHeader != null ){
								if (reportHeader.getName().CompareTo(val)==0) linkSource = reportHeader;
							}
							if (linkSource != null && area != linkSource ){
								if (area.getDataSource()!=null) area.getDataSource().setLinkSource(linkSource.getDataSource());
								area.setLinkedArea(linkSource);
							}
						}
						
						if (key.CompareTo("RSOURCEN")==0 && val.Length>0){
							try{
								object src=(object)System.Activator.CreateInstance(Type.GetType(val));
								if (src is RSource)
									area.setDataSource((RSource)src);
							}catch(Exception eDB){
								Console.WriteLine("Error loading user defined RSource class: "+eDB.Message);
							}
						}
						if (key.CompareTo("HDRAREA")==0 && val.Length>0){
							RArea headerArea=getAreaByName(val);
							// The report header is never used as a repeated header.
							if (headerArea != null && headerArea != reportHeader )
								area.setHeaderArea(headerArea);
						}
						if (key.CompareTo("GROUPHDR")==0 && val.Length>0){
							RArea headerArea=getAreaByName(val);
							if (headerArea != null && headerArea != reportHeader )
								area.setGroupHeaderArea(headerArea);
						}
					
						if (key.CompareTo("GROUPFOO")==0 && val.Length>0)
							area.groupFooterAreaName = val;
						// The footer is attached to the first listed area whose GROUPFOO named it.
						// That area must come earlier, and this area's NAME line must precede
						// ATYPE.
						if (key.CompareTo("ATYPE")==0 && val.Trim().CompareTo(""+RArea.AREA_GROUP_FOOTER)==0){
							RArea fartArea=null;
							for (int ir=0; ir < areas.size(); ir++ ){
								RAreaProp px = (RAreaProp)areas.elementAt(ir);
								if (px.area.groupFooterAreaName.CompareTo(area.getName()) == 0 ){
									fartArea = px.area;
									break;
								}
							}	
							if (fartArea!=null) fartArea.setGroupFooterArea(area);	
						}
						if (key.CompareTo("GROUPBY")==0 && val.Length > 0){
							area.setGroupByFields(RObject.convertList(val));
						}
						// Like LINKTO, this is ignored unless the data source was set earlier in
						// the same area.
						if (key.CompareTo("LINKFROM")==0 && val.Length>0 && area.getDataSource()!=null){
							area.getDataSource().setFromFields(RObject.convertList(val));
						}
						if (key.CompareTo("LINKTO")==0 && val.Length>0 && area.getDataSource()!=null){
							area.getDataSource().setToFields(RObject.convertList(val));
						}
					}
					if (createObject && cur!=null){
						cur.importLine(key,val);
					}
				}
				sr.Close();
			}catch(Exception e){
				// Any failure in either section aborts the whole import. The last key and value
				// read identify the failing line.
				Console.WriteLine("Error importing file "+e.Message+" ("+key+"="+val+")");
				return false;
			}
			return true;
		}

		private void createRReport(int reso){
			PreviewCanvas = new RPreview(this);

			// Zero or a negative value selects the default of 39 pixels per cm.
			mResolution=reso;
			if (mResolution <= 0){ mResolution=(int)(100/RReport.Report.CmDPI); }

			setDefaultPageSize( 21, 29.7 );

			RArea defaultPageFooter = new RArea();

            defaultPageFooter.width = 16.429;
			defaultPageFooter.height = 0.767;

			RField fieldDefaultPageFooter = new RField();

			fieldDefaultPageFooter.name = "TextPageNumber";
			fieldDefaultPageFooter.setConstant(false);
			fieldDefaultPageFooter.x = 0.238;
			fieldDefaultPageFooter.y = 0.185;
			fieldDefaultPageFooter.width = 3;
			fieldDefaultPageFooter.height = 0.423;
			fieldDefaultPageFooter.Align = RObject.ALIGN_LEFT;
			fieldDefaultPageFooter.FontColor = Color.Black;
			fieldDefaultPageFooter.FontType = new Font(new FontFamily("Arial"), 8);
						
			defaultPageFooter.add(fieldDefaultPageFooter);

			// "[Page]" is replaced by the page counter when the page footer prints. This default
			// footer stays until setPageFooter or an FPAGE area replaces it.
			fieldDefaultPageFooter.setdefaultValue("[Page]");
			
			setPageFooter(defaultPageFooter);

		}

		/// <summary>
		/// Sends the given key and value report setting
		/// to the REPORT object. Use this method with extreme caution
		/// </summary>
		/// <param name="key">setting key</param>
		/// <param name="val">setting value</param>

		public void importLine(string key,string val){

			if (key.CompareTo("NAME")==0) setTitle(val);

			if (key.CompareTo("PDFFILE")==0) setPDFFile(val);
			if (key.CompareTo("DB")==0) {
				// DB, DBPROV and DBCLASS values set in code before the import take precedence over
				// the file. DBASSEM always overwrites.
				if (getDBString().Trim().Length == 0) setDBString(val);
			}
			if (key.CompareTo("DBPROV")==0){
				if (getDBConProvider().Trim().Length == 0) setDBConProvider(val);
			}
			if (key.CompareTo("DBCLASS")==0){
				if (getDBConClass().Trim().Length == 0) setDBConClass(val);
			}
			if (key.CompareTo("DBASSEM")==0) setDBConAssembly(val);

			if (key.CompareTo("IMFORMAT")==0) exportImagesFormat=val;
			if (key.CompareTo("EXPORTDI")==0) exportDirectory=val;
			// Pixel sizes are recomputed at once, so WIDTH and HEIGHT give the same result whether
			// they come before or after this key.
			if (key.CompareTo("RESOLUTI")==0){
				mResolution=Convert.ToInt32(val);
				setDefaultPageSize( mPageWidthCM, mPageHeightCM );
			}
			if (key.CompareTo("PRDIALOG")==0){
				showPrintDialog=(val.CompareTo("1") == 0);
			}
			if (key.CompareTo("TTFFONTS")==0){
				pdfFontsDirectory=val;
			}
			if (key.CompareTo("DHTML")==0)
				setDHTMLActive(val.CompareTo("1") == 0);
			if (key.CompareTo("DISABLE")==0)
				disablePrinting(val.CompareTo("1") == 0);
			if (key.CompareTo("HEIGHT")==0)
				setDefaultPageSize( mPageWidthCM, Util.ToDouble(val) );
			if (key.CompareTo("LEFT")==0)
				marginLeft=Util.ToDouble(val);
			if (key.CompareTo("RIGHT")==0)
				marginRight=Util.ToDouble(val);
			if (key.CompareTo("BOTTOM")==0)
				marginBottom=Util.ToDouble(val);
			if (key.CompareTo("FRAMEMAR")==0)
				setPageFrameVerticalMargin(Util.ToDouble(val));
			if (key.CompareTo("FRAMEHMA")==0)
				setPageFrameHorizontalMargin(Util.ToDouble(val));
			if (key.CompareTo("DATEF")==0)
				dateFormat=val;

			if (key.CompareTo("TOP")==0)
				marginTop=Util.ToDouble(val);
			if (key.CompareTo("WIDTH")==0)
				setDefaultPageSize( Util.ToDouble(val), mPageHeightCM );
			
			if (key.CompareTo("ORIENTAT")==0 && val.CompareTo("HORIZONTAL")==0)
				Orientation=ORIENTATION_HORIZONTAL;

			if (key.CompareTo("FRAME")==0 && val.CompareTo("1")==0)
				setPageFrameStyle(new RLineStyle(1,Color.Black,RLineStyle.LINE_NORMAL));
			if (key.CompareTo("FRCOLOR")==0  && getPageFrameStyle()!=null)
				getPageFrameStyle().setColor(RObject.convertColor(val));
			if (key.CompareTo("FRSTYLE")==0 && getPageFrameStyle()!=null)
				getPageFrameStyle().setType(Convert.ToInt32(val));
			if (key.CompareTo("FRWIDTH")==0 && getPageFrameStyle()!=null)
				getPageFrameStyle().setWidth((int) Util.ToDouble(val));

			if (key.CompareTo("BCOLOR")==0)
				mPageBackground=RObject.convertColor(val);
		}

		private void saveToImageFile(string fi,Image pageImage)
		{
			// The format is matched case-insensitively; any other format writes no file.
			if (this.imageFormat.ToUpper().CompareTo("GIF")==0) 
				pageImage.Save(fi,System.Drawing.Imaging.ImageFormat.Gif);
			if (this.imageFormat.ToUpper().CompareTo("JPG")==0) 
				pageImage.Save(fi,System.Drawing.Imaging.ImageFormat.Jpeg);
			if (this.imageFormat.ToUpper().CompareTo("PNG")==0) 
				pageImage.Save(fi,System.Drawing.Imaging.ImageFormat.Png);				
		}

		/// <summary>
		/// Sets the given page background image
		/// </summary>
		/// <param name="p">Picture object for page background</param>

		public void setPageBackgroundImage(RPicture p){
			mPageBackgroundImage=p;
		}

		/// <summary>
		/// Gets the report page background Image
		/// </summary>
		/// <returns>Page background Image object</returns>

		public RPicture getPageBackgroundImage(){
			return mPageBackgroundImage;
		}

		/// <summary>
		/// Sets the background color of the report
		/// </summary>
		/// <param name="c">The background color of the report</param>

		public void setPageBackground(Color c){
			mPageBackground=c;
		}

		/// <summary>
		/// Gets the report page background
		/// </summary>
		/// <returns>The report background color</returns>

		public Color getPageBackground(){
			return mPageBackground;
		}

		/// <summary>
		/// Sets the given RArea as the page background
		/// </summary>
		/// <param name="a">An RArea object to use as a page background</param>

		public void setPageBackgroundArea(RArea a){
			mPageBackgroundArea=a;
			if (a!=null)
				mPageBackgroundArea.setAreaType(RArea.AREA_BACKGROUND);
		}

		/// <summary>
		/// Returns the RArea used as a page background
		/// </summary>
		/// <returns>An RArea object used as a page background</returns>

		public RArea getPageBackgroundArea(){
			return mPageBackgroundArea;
		}

		/// <summary>
		/// Sets the given frame style for page frame
		/// </summary>
		/// <param name="fStyle">An RLineStyle object</param>

		public void setPageFrameStyle(RLineStyle fStyle){
			frameStyle=fStyle;
		}

		/// <summary>
		/// Returns the page frame style
		/// </summary>
		/// <returns>An RLineStyle object specifying the page frame style</returns>

		public RLineStyle getPageFrameStyle(){
			return frameStyle;
		}

		/// <summary>
		/// Sets DHTML mode of report
		/// </summary>
		/// <param name="activate">If true, then the report will also use DHTML text objects</param>
		
		public void setDHTMLActive(bool activate){
			bDHTML=activate;
		}

		/// <summary>
		/// Returns DHTML mode state
		/// </summary>
		/// <returns>True if the report is using DHTML for text objects</returns>

		public bool getDHTMLActive(){
			return bDHTML;
		}

		/// <summary>
		/// Sets the report title
		/// </summary>
		/// <param name="t">Report title</param>

		public void setTitle(string t){
			repTitle=t;
		}

		/// <summary>
		/// Returns the report title
		/// </summary>
		/// <returns>Report title as string</returns>

		public string getTitle(){
			return repTitle;
		}

		/// <summary>
		/// Returns the scale of all the pages on the preview canvas
		/// </summary>
		/// <returns>The scale of all the pages on the preview canvas</returns>

		public double getScalePages()
		{
			return currentSeveralPagesScale;
		}

		/// <summary>
		/// Set the default report page size (usually A4 letter) in Cm.
		/// </summary>
		/// <param name="w">Width of page in centimeters</param>
		/// <param name="h">Height of page in centimeters</param>

		public void setDefaultPageSize(double w,double h){
			mPageWidthCM=w;
			mPageHeightCM=h;

			// Pixel sizes are truncated; for example, 29.7 cm at 39 pixels per cm gives 1158.3,
			// stored as 1158. Every change of resolution or page size goes through here to keep
			// centimetres and pixels in step.
			mPageWidth=(int)(mPageWidthCM*mResolution);
			mPageHeight=(int)(mPageHeightCM*mResolution);
		}

		/// <summary>
		/// Gets the report resolution in points
		/// </summary>
		/// <returns>Report resolution in points</returns>

		public int getResolution(){
			return mResolution;
		}

		/// <summary>
		/// Sets a new resolution for this report
		/// </summary>
		/// <param name="r">Resolution in points</param>

		public void setResolution(int r){
			mResolution=r;
			setDefaultPageSize(mPageWidthCM,mPageHeightCM);
		}

		/// <summary>
		/// Gets the report orientation (ORIENTATION_VERTICAL or ORIENTATION_HORIZONTAL)
		/// </summary>
		/// <returns>The report orientation</returns>

		public int getOrientation(){
			return Orientation;
		}

		/// <summary>
		/// Sets the report orientation (ORIENTATION_VERTICAL or ORIENTATION_HORIZONTAL)
		/// </summary>
		/// <param name="o">The orientation to set</param>

		public void setOrientation(int o){
			// Repeating the current orientation does nothing, so the dimensions are never swapped
			// twice.
			if (o == Orientation) return;
			Orientation=o;
			int t=mPageWidth;
			mPageWidth=mPageHeight;
			mPageHeight=t;
			double dt=mPageWidthCM;
			mPageWidthCM=mPageHeightCM;
			mPageHeightCM=dt;
		}
		
		/// <summary>
		/// Gets the current report page
		/// </summary>
		/// <returns>Current report page</returns>

		public int getPageNumber()
		{
			return currentPageNumber;
		}

		/// <summary>
		/// Gets the max number of pages for this report
		/// </summary>
		/// <returns>the report max pages</returns>

		public int getMaxPages()
		{
			return maxPages;
		}

		/// <summary>
		/// Sets the current report page
		/// </summary>
		/// <param name="p">Page number to show (between 1 and getMaxPages())</param>
		/// <returns>True if the page number has been set,
		/// false if the specified page number was invalid</returns>

		public bool setPageNumber(int p)
		{
			// Only pages retained in Pages can be shown.
			if (p >= 1 && p <= maxPages){
				currentPageNumber=p;
				updatePage();
				updateCanvas();
				return true;
			}else
				return false;
		}
		
		/// <summary>
		/// Adds the given area to this report
		/// </summary>
		/// <param name="a">The area to add</param>
		
		public void addArea(RArea a)
		{
			areas.addElement(new RAreaProp(a));
		}

		/// <summary>
		/// Sets how many pages to show in the report preview
		/// </summary>
		/// <param name="p">Number of pages</param>

		public void setShowPages(int p)
		{
			showPages=p;
			updateCanvas();
		}

		/// <summary>
		/// Returns how many pages will be shown in the
		/// report preview
		/// </summary>
		/// <returns>Number of pages to show</returns>

		public int getShowPages()
		{
			return showPages;
		}

		/// <summary>
		/// Draws the given RArea background into the current page
		/// </summary>
		/// <param name="a">Area whose background is drawn</param>

		private void drawAreaBackground(RArea a)
		{
			Color sc=a.getBackground();

			RPicture scPic = a.getBackgroundImage();

			RObjectInstance obin;

			// No fill is drawn when it would match the page colour. The fill is inset by one third
			// of each area margin; for example, marginLeft 0.6 gives an inset of 0.2.
			if (!sc.Equals(mPageBackground)){
				RRectangle ras = new RRectangle();
			
				ras.x=a.x+a.marginLeft/3;
				ras.y=a.y+a.marginTop/3;
				ras.width=((a.width) - a.marginLeft/3 - a.marginRight/3);
				ras.height=((a.height) - a.marginTop/3 - a.marginBottom/3);
				ras.Style=null;
				ras.fillColor=sc;
				ras.fill=true;
				ras.selectable=false;
				
				obin=new RObjectInstance(ras.x,ras.y,ras,null,areaRepetitionId);
				currentPage.addObjectInstance(obin,false,pageGraphics1);
			}
			if (scPic!=null){
				obin=new RObjectInstance((currentX+scPic.x + a.marginLeft),(currentY+scPic.y + a.marginTop),scPic,null,areaRepetitionId);
				currentPage.addObjectInstance(obin,false,pageGraphics1);
			}
		}

		private void drawGridInternal(RAreaProp p)
		{
			// topY is 0 for areas not printed on the current page, and pageBreak resets it. Grids
			// and frames therefore span only the repetitions on this page.
			if (p.topY != 0)
			{
				if (p.area.getGrid() != null)
				{
					double[] vGrid = p.area.getGrid();

					for (int i=0; i < vGrid.GetLength(0); i++)
					{
						RLine lis = new RLine();
						lis.selectable=false;
						lis.lineDirection=RLine.VERTICAL;
						lis.x=(vGrid[i]+p.area.marginLeft);
						lis.y=(p.area.marginTop);
						lis.width=0;
						// Vertical lines run from the area's first repetition on the page to the
						// bottom of its last.
						lis.height=(p.bottomY-p.topY-p.area.marginTop);
						lis.Style=p.area.getGridStyle();
						
						RObjectInstance obin=new RObjectInstance((lis.x+p.x),(lis.y+p.topY),lis,null,areaRepetitionId);
						currentPage.addObjectInstance(obin,false,pageGraphics1);
					}
				}
				if (p.area.getFrameType() == RArea.FRAME_PAGE)
				{
					RRectangle f = new RRectangle();
					f.x=(p.area.marginLeft/3);
					f.y=(p.area.marginTop/3);
					f.selectable=false;
					f.width=((p.area.width) - p.area.marginLeft/3 - p.area.marginRight/3);
					f.height=((p.bottomY-p.topY) - p.area.marginTop/3 - p.area.marginBottom/3);
					f.Style=(p.area.getFrameStyle());
					
					RObjectInstance obin=new RObjectInstance((f.x+p.x),(f.y+p.topY),f,null,areaRepetitionId);
					currentPage.addObjectInstance(obin,false,pageGraphics1);
				}
				// Only the left, right and bottom sides are drawn. The bottom line sits bottomY -
				// topY - marginBottom/3 below the first repetition.
				if (p.area.getFrameType() == RArea.FRAME_PAGE_NO_TOP)
				{
					RLine l = new RLine();
					l.x=(p.area.marginLeft/3);
					l.y=(p.area.marginTop/3);
					l.selectable=false;
					l.width=(0);
					l.height=((p.bottomY-p.topY) - p.area.marginTop/3 - p.area.marginBottom/3);
					l.Style=(p.area.getFrameStyle());

					RObjectInstance obin=new RObjectInstance((l.x+p.x),(l.y+p.topY),l,null,areaRepetitionId);
					currentPage.addObjectInstance(obin,false,pageGraphics1);

					RLine l2 = new RLine();
					l2.x=(p.area.marginLeft/3 + p.area.width - p.area.marginLeft/3 - p.area.marginRight/3);
					l2.y=(p.area.marginTop/3);
					l2.width=(0);
					l2.selectable=false;
					l2.height=((p.bottomY-p.topY) - p.area.marginTop/3 - p.area.marginBottom/3);
					l2.Style=(p.area.getFrameStyle());
					
					RObjectInstance object2=new RObjectInstance((l2.x+p.x),(l2.y+p.topY),l2,null,areaRepetitionId);
					currentPage.addObjectInstance(object2,false,pageGraphics1);

					RLine l3 = new RLine();
					l3.x=(p.area.marginLeft/3);
					l3.selectable=false;
					l3.y=(p.bottomY-p.topY + p.area.marginTop/3 - p.area.marginTop/3 - p.area.marginBottom/3);
					l3.width=(p.area.width - p.area.marginLeft/3 - p.area.marginRight/3);
					l3.height=(0);
					l3.Style=(p.area.getFrameStyle());

					RObjectInstance object3=new RObjectInstance((l3.x+p.x),(l3.y+p.topY),l3,null,areaRepetitionId);
					currentPage.addObjectInstance(object3,false,pageGraphics1);
				}
			}
		}

		private void drawGrid()
		{
			for (int i=0; i < areas.size(); i++ )
			{
				RAreaProp p=(RAreaProp)areas[i];
				drawGridInternal(p);
			}
		}

		/// <summary>
		/// Draws the background on the current page
		/// </summary>

		private void drawBackground()
		{
			// Any non-positive margin turns off both the background area and the background image.
			if (marginTop <= 0)return;
			if (marginBottom <= 0) return;
			if (marginLeft <= 0) return;
			if (marginRight <= 0) return;

			if (mPageBackgroundArea != null)
			{
				currentX=marginLeft;
				currentY=marginTop;
				currentMaxY=marginTop;
				mPageBackgroundArea.x=marginLeft/3;
				mPageBackgroundArea.y=marginTop/3;
				// For A4 with 2 cm margins: x = 0.667 and width = 21 - 1.333 = 19.667.
				mPageBackgroundArea.width=mPageWidthCM - (marginLeft/3 + marginRight/3);
				mPageBackgroundArea.height=mPageHeightCM - (marginTop/3 + marginBottom/3);
				
				if (debug) Console.WriteLine("Printing background : "+mPageBackgroundArea.getName());

				printAreaInternal(mPageBackgroundArea);

				// printAreaInternal moved the cursor, so it is restored to let content start at
				// the top margin.
				currentX=marginLeft;
				currentY=marginTop;
				currentMaxY=marginTop;
			}

			if (mPageBackgroundImage != null)
			{
				RObjectInstance binstance=new RObjectInstance(mPageBackgroundImage.x,mPageBackgroundImage.y,mPageBackgroundImage,null,areaRepetitionId);

				currentPage.addObjectInstance(binstance,false,pageGraphics1);
			}
		}

		private void drawPageFrame()
		{
			if (marginTop <= 0) return;
			if (marginBottom <= 0) return;
			if (marginLeft <= 0) return;
			if (marginRight <= 0) return;
			if (frameStyle == null) return;

			RRectangle f = new RRectangle();
			f.selectable=false;
			f.x=marginLeft/3;
			// A non-zero frame margin replaces the one-third-of-margin inset on both sides. For
			// example, 1 cm on A4 gives a 19 cm wide frame.
			if (pageFrameHorizontalMargin != 0 )
				f.x=pageFrameHorizontalMargin;
			f.y=marginTop/3;
			if (pageFrameVerticalMargin != 0 )
				f.y=pageFrameVerticalMargin;
			f.width=mPageWidthCM - (marginLeft/3 + marginRight/3);
			if (pageFrameHorizontalMargin != 0 )
				f.width=mPageWidthCM - pageFrameHorizontalMargin*2;
			f.height=mPageHeightCM - (marginTop/3 + marginBottom/3);
			if (pageFrameVerticalMargin != 0 )
				f.height=mPageHeightCM - pageFrameVerticalMargin*2;
			
			f.Style=frameStyle;

			RObjectInstance obin=new RObjectInstance(f.x,f.y,f,null,areaRepetitionId);
			currentPage.addObjectInstance(obin,false,pageGraphics1);
		}

		private void pageBreak(bool reportBreak){
			
			if (reportBreak == false && pageFooter != null){
				currentX=marginLeft;
				// The footer is pushed to the page bottom, for example 29.7 - 2 - 0.767 = 26.933.
				// If content already reaches lower, the footer goes 0.2 below it.
				double footerY=mPageHeightCM-marginBottom-pageFooter.height;
				
				if (footerY > currentMaxY) 
					currentMaxY=footerY;
				else
					currentMaxY+=0.2;

				if (debug) {
					Console.WriteLine("Page break, page footer : "+pageFooter.getName());
					Console.WriteLine("Y = "+currentMaxY);
				}
				printArea(pageFooter);
			}

			// Grids and frame must be drawn before the page is replaced, because they read this
			// page's topY and bottomY and use currentPage.
			drawGrid();
			drawPageFrame();

			try{
				if (pdfLayer != null) pdfLayer.newPage();
			}catch(Exception ix){
				Console.WriteLine("Error creating new PDF page: " +ix.Message);
			}

			if (imageFile != null){
				if (imageFile.Length>0){
					saveToImageFile(imageFile+currentPageNumber+"."+imageFormat,pageImage1);
				}
			}
			
			if (DHtmlLayer != null)
			{
				if (HTMLPages){
					sHTML[currentPageNumber]=sHTML[currentPageNumber]+DHtmlLayer.getOutput();
				}else{
					sHTML[1]=sHTML[1]+DHtmlLayer.getOutput();
				}
				DHtmlLayer.newPage(HTMLPages);
			}

			// A report break restarts the counter used for [Page]; newPage then raises it to 1.
			if (reportBreak) pageSubCounter=0;
			currentPage=newPage(bPreview,false);
			
			page1 = currentPage;

			drawBackground();

			currentX=marginLeft;
			currentY=marginTop;
			currentMaxY=marginTop;

			for (int i=0; i < areas.size(); i++){
				RAreaProp pz = (RAreaProp)areas.elementAt(i);
				pz.bottomY=0;
				pz.topY=0;
			}

			// newPage has already advanced currentPageNumber, so this starts the new page's HTML.
			sHTML[currentPageNumber]=startHTMLPage();
			
			// A report break prints neither page footer nor page header. The new report header
			// prints the page header itself.
			if (reportBreak == false)
			{
				if (pageHeader != null)
				{
					printArea(pageHeader);
					if (debug) Console.WriteLine("Page break, header: "+pageHeader.getName());
				}
			}
		}

		private string startHTMLPage()
		{
			string strHTML="<html>"+newLine();

			strHTML+="<head>"+newLine();
			strHTML+="<meta name=\"GENERATOR\" Content=\"RReport\">"+newLine();
			strHTML+="<title>"+repTitle+"</title>"+newLine();
			strHTML+="</head>"+newLine();
			strHTML+="<BODY topmargin=0 leftmargin=0 BGCOLOR=\"#ffffff\">"+newLine();

			return strHTML;
		}

		private string endHTMLPage()
		{
			string strHTML="</body>"+newLine();
			strHTML+="</html>"+newLine();

			return strHTML;
		}

		
		private void getRSourceData(RArea a, RSource source){
			
			if (source != null)
			{
				for (int i=0; i < a.items.size(); i++ )
				{
					RObject rsoObj=(RObject)a.items[i];
					string srcField=rsoObj.fieldName;

					// The source field is fieldName, or the object's name when fieldName is empty.
					// Constant objects are never overwritten.
					if (srcField.Length == 0) srcField=rsoObj.name;

					if (!rsoObj.isConstant())
						rsoObj.setruntimeValue(source.rsource_getData(srcField));
				}
			}
		}

		/// <summary>
		/// Prints the given Area using the RSource of the area
		/// </summary>
		/// <param name="a">Area to print</param>

		private void printAreaSource(RArea a){

			// The first record always counts as a group change, so its group header prints.
			bool detectedChange=true;
			bool first=true;

			object[] previousField=new object[a.getGroupByFields().GetLength(0)];

			RSource source = a.getDataSource();

			if (source == null) return;

			if(source.rsource_start()){
				
				if (debug) Console.Write("Starting data source for : "+a.getName());

				while(source.rsource_nextRecord()){

					if (debug) Console.WriteLine("Got record : "+a.getName());

					getRSourceData(a,source);

					for (int i=0; (i < a.getGroupByFields().GetLength(0)); i++ ){
						object o=source.rsource_getData(a.getGroupByFields()[i]);
						if (o!=null){
							// Null followed by null is no change. Any other difference in a
							// group-by field starts a new group.
							if (!o.Equals(previousField[i])) detectedChange=true;
						}
						if (o==null && previousField[i] != null) detectedChange=true;
						previousField[i]=o;
					}

					if (detectedChange){

						// The previous group's footer closes before the new group's header prints.
						// Nothing is closed before the first record.
						if (!first && a.getGroupFooterArea()!=null)
							printArea(a.getGroupFooterArea());
						a.resetInstances();

						if (a.getGroupHeaderArea()!=null){
							getRSourceData(a.getGroupHeaderArea(),source);
							printArea(a.getGroupHeaderArea());
						}
					}

					if (debug) Console.WriteLine("Printing : "+a.getName());
						
					printAreaInternal(a);

					first=false;
					detectedChange=false;

					// This is loaded after every record, so the footer shows the values of the
					// group's last record.
					if (a.getGroupFooterArea()!=null)
						getRSourceData(a.getGroupFooterArea(),source);

				}
				
				{
					// This closes the last group. When the source returned no records, no footer
					// prints.
					if (!first && a.getGroupFooterArea()!=null)
						printArea(a.getGroupFooterArea());
				}

				source.rsource_end();
			}
		}

		public void printArea(RArea a){
			if (debug) Console.WriteLine("printArea method : "+a.getName());
			if (printingCancelled) return;

			if (a.getDataSource()!=null)
				printAreaSource(a);
			else
				printAreaInternal(a);
		}

		public string getHTML()
		{
			return sHTML[1];
		}

		public void setHTMLPages(bool b)
		{
			HTMLPages=b;
		}

		public string getHTMLPage(int p)
		{
			if (p <= maxPages && p > 0)
				return sHTML[p];
			else
				return "";
		}

		private void resetReportInstances()
		{
			for (int i=0; i < areas.size(); i++ ) 
				((RAreaProp)(areas.elementAt(i))).area.resetReportInstances();
		}

		private void resetPageInstances()
		{
			for (int i=0; i < areas.size(); i++ ) 
				((RAreaProp)(areas.elementAt(i))).area.resetPageInstances();
		}

		private void printAreaInternal(RArea a){

			if (a.newPage){
				// A newPage area breaks before every repetition except the first. Headers and
				// footers never do.
				if (a.repetition > 0){
					if (a != this.pageHeader && a != this.pageFooter && a != this.reportHeader && a != this.reportFooter){
						if (debug) Console.WriteLine("Page break");
						this.pageBreak(false);
					}
				}
			}
						
			if (debug) Console.WriteLine("Printing area : "+a.getName());
		
			double xColumnGrowOffset = 0;
			double forceY=-1;

			if ( a != lastPrintedArea ) 
				lastPrinterAreaColumn=1;
			else{
				lastPrinterAreaColumn++;
				// Consecutive prints of the same area fill columns left to right on one row,
				// reusing its y. For example, A4 with 2 cm margins and 3 columns gives 17/3 =
				// 5.667 cm per column, so column 3 is shifted by 11.333.
				if (lastPrinterAreaColumn > a.columns)
						lastPrinterAreaColumn = 1;
				else
					forceY = a.y;

				xColumnGrowOffset = ((mPageWidthCM - (marginLeft + marginRight)) / a.columns);
				xColumnGrowOffset *= (lastPrinterAreaColumn - 1);
			}

			a.repetition++;
			areaRepetitionId++;

			// layoutHeight keeps the designed height. printAreaContents may grow a.height, so each
			// repetition starts again from the design value.
			if (a.layoutHeight == -1 )
				a.layoutHeight = a.height;
			else
				a.height=a.layoutHeight;

			if (a == this.reportHeader){
				// A second print of the report header starts a new report. Repetition counts
				// reset, the old report is closed, and a page break without footer or header
				// follows.
				if (reportStarted){
					for (int i=0; i < areas.size(); i++ ) ((RAreaProp)areas.elementAt(i)).area.repetition = 0;

					if (debug) Console.WriteLine("End report, page break");

					endReportInternal();
					pageBreak(true);

				}
				reportStarted=true;
			}

			if (a.getListener() != null){
				a.getListener().beforePrintingArea(a);
			}
				
			int areaPosition = a.AreaPosition;

			if (!( a == reportFooter || a == pageFooter) ){
				// d() always returns true. Once more than 60 areas have printed, every area other
				// than the report and page footers is skipped. Only prepare in preview mode resets
				// dNumber.
				if (d() && dNumber > 60) return;
			}

			dNumber++;

			// UNDER with a reference that has not printed since this area did places the area
			// directly below its own previous repetition.
			if ((a.Reference != null) && (areaPosition == POSITION_UNDER) && (a.NewReference) == false){
				currentY = a.y + a.height;
				currentX = a.x;
			}

			// If the reference has printed since, the area goes below it, offset by the tabs, and
			// the flag is cleared.
			if ((a.Reference != null) && (areaPosition == POSITION_UNDER) && (a.NewReference) == true  ){
				currentY = a.Reference.y + a.Reference.height + a.verticalTab;
				currentX = a.Reference.x + a.horizontalTab;
				a.NewReference = false;
			}


			if ((a.Reference == null) || (areaPosition == POSITION_NEXT) ){
				currentY = currentMaxY + a.verticalTab;
				currentX = marginLeft + a.horizontalTab;
			}

			// RIGHT places the area to the right of the reference, aligned with its top.
			if ((a.Reference != null) && (areaPosition == POSITION_RIGHT) ){
				currentX= a.Reference.x + a.Reference.width + a.horizontalTab;
				currentY= a.Reference.y + a.verticalTab;
			}
			
			currentX+=xColumnGrowOffset;

			if (debug) Console.WriteLine("Area "+a.getName()+" position is "+currentX+" , "+currentY);

			if ( forceY > -1) 
			{
				currentY = forceY;
			}

			double addToMaxY = 0;

			if (pageFooter != null)
				addToMaxY = pageFooter.height;

			// Expanding multi-line fields may need more than the design height; the larger of the
			// two decides the break.
			double requiredHeight = calculateRequiredHeight(a);

			if (a.height > requiredHeight)
				requiredHeight = a.height;

			// The page footer's height is reserved. For example, on A4 with a bottom margin of 2
			// and a 0.767 footer, an area at y = 26 needing 1 cm crosses 26.933 and moves to the
			// next page. The page footer and the background never cause a break.
			if ((a != this.pageFooter && a != this.mPageBackgroundArea) && (currentY + requiredHeight >= mPageHeightCM - marginBottom - addToMaxY))
			{
				if (debug)
				{
					Console.WriteLine("Current Y ="+currentY);
					Console.WriteLine("Area h ="+a.height+ " required height "+ requiredHeight);
					Console.WriteLine("Page footer position ="+(mPageHeightCM-marginBottom-addToMaxY));
				}

				pageBreak(false);
				currentY = currentMaxY + a.verticalTab;

				// The area's header area repeats at the top of the new page.
				if (a.getHeaderArea()!=null)
				{
					if (debug) Console.WriteLine("Print header area for : "+a.getName()+" "+a.getHeaderArea().getName());
					printArea(a.getHeaderArea());

					currentY = this.currentMaxY + a.verticalTab;
					currentX = this.marginLeft + a.horizontalTab;
				}
			}

			// The position must be stored before drawing, because the background and the frame use
			// a.x and a.y.
			a.x = currentX;
			a.y = currentY;

			drawAreaBackground(a);


			// The instance must exist before the contents print, since they add their objects to
			// a.getInstance().
			a.addInstance(new RAreaInstance(areaRepetitionId));
			
			printAreaContents(a);

			if (this.currentMaxY < a.y + a.height)
				this.currentMaxY = a.y + a.height;

			if (a.getFrameType() == RArea.FRAME_AREA)
			{
				RRectangle area = new RRectangle();
				area.selectable=false;
				area.x=a.x+a.marginLeft/3;
				area.y=a.y+a.marginTop/3;
				area.width=((a.width) - a.marginLeft/3 - a.marginRight/3);
				area.height=((a.height) - a.marginTop/3 - a.marginBottom/3);
				area.Style=a.getFrameStyle();

				RObjectInstance obin=new RObjectInstance(area.x,area.y,area,null,areaRepetitionId);
				currentPage.addObjectInstance(obin,false,pageGraphics1);
			}

			for (int i=0; i < areas.size(); i++ ){
				RAreaProp p=(RAreaProp)areas.elementAt(i);
				
				// Areas placed relative to this one are flagged, so they print below or beside
				// this repetition.
				if (p.area.Reference == a){
					p.area.NewReference = true;
				}

				if (p.area == a){
					if (p.topY == 0){
						p.x = a.x;
						p.topY = a.y;
					}else{
					
						// From the second repetition on the same page, an optional horizontal grid
						// line separates repetitions.
						if (p.area.getHorizontalGrid())
						{
							RLine l = new RLine();
							l.selectable=false;
							l.x=(p.area.marginLeft/3);
							l.y=(0);
							l.width=(a.width - p.area.marginLeft/3 - a.marginRight/3);
							l.height=(0);
							l.Style=(p.area.getGridStyle());

							RObjectInstance obin=new RObjectInstance(l.x+a.x,l.y+a.y,l,null,areaRepetitionId);
							currentPage.addObjectInstance(obin,false,pageGraphics1);
						}
					
					}
					p.bottomY = a.y + a.height;
				}
			}
		
			if (a == reportHeader){
				if (pageHeader != null){
					if (debug) Console.WriteLine("Print header area after report header: "+pageHeader.getName());
					printArea(pageHeader);
				}
			}

			// The footer itself never triggers this break, because pageBreak would print it again.
			if (currentPage.finishPage && a != pageFooter ){
				pageBreak(false);
			}

			for (int i=0; i < areas.size(); i++ ){
				RAreaProp p=(RAreaProp)areas.elementAt(i);
				// Nested areas print after each repetition of their master area, recursively.
				if (p.area.getLinkedArea() == a ){
					if (debug) Console.WriteLine("Printing nested area: "+p.area.getName());
					printArea(p.area);
				}
			}

			// This is set after the nested areas, so the next call sees this area as the last one
			// for the column logic.
			lastPrintedArea = a;
		}

		private string newLine(){
			char nl=(char)10;
			char nlr=(char)13;
			// CR followed by LF.
			return ""+nlr+nl;
		}

		private void endReportInternal()
		{
			if (reportFooter != null) printArea(reportFooter);

			if (pageFooter != null)
			{
				currentX = this.marginLeft;
				// The final page footer is placed at the page bottom regardless of how far content
				// reaches.
				currentMaxY = this.mPageHeightCM - this.marginBottom - pageFooter.height;

				printArea(pageFooter);
			}

			resetReportInstances();
			drawGrid();
			drawPageFrame();
		}

		/// <summary>
		/// Prints the current report
		/// </summary>

		public void endReport(){
			if (printingCancelled) return;

			// Footers must print before the delayed items, since they can add the last page and so
			// change the [Pages] total.
			endReportInternal();

			printDelayedItems();

			if (bPreview && !useSystemPreviewWindow)
			{
				currentPageNumber=1;
				updatePage();
			}

			if (pdfLayer != null) pdfLayer.close();
			
			if (imageFile != null){
				if (imageFile.Length>0){
					saveToImageFile(imageFile+currentPageNumber+"."+imageFormat,pageImage1);
				}
			}

			
			string endPage="";
			if ( DHtmlLayer != null){
				endPage = DHtmlLayer.getOutput();
			}
			if (HTMLPages){
				sHTML[maxPages]=sHTML[maxPages]+endPage+endHTMLPage();
			}else{
				sHTML[1]=sHTML[1]+endPage+endHTMLPage();
			}

			if (!disabledPrinting && !bPreview){
				printNow();
			}

			// Data sources are finalized only after all output is done.
			for (int i=0; i<areas.size(); i++){
				RAreaProp lp = (RAreaProp)areas.elementAt(i);
				if (lp.area.getDataSource() != null) lp.area.getDataSource().rsource_finalize();
			}
		}

		private string replaceStr(string S,string a,string b){
			string s=S;
			int p = s.IndexOf(a);
	
			// a must be non-empty and b must not contain a, or this loop never ends. The search
			// restarts from the beginning after each replacement.
			while (p >= 0 ){
				s=s.Substring(0,p)+b+s.Substring(p+a.Length);
				p = s.IndexOf(a);
			}

			return s;
		}

		/// <summary>
		/// Prints the contents of the current area
		/// </summary>
		/// <param name="a">Area to print</param>

		private void printAreaContents(RArea a){

			double mdX = currentX,mdY = currentY;
			
			bool containTotal=false;

			for (int i=0; i < a.items.size(); i++ ){
				RObject o=(RObject)a.items[i];

				o.area = a;

				containTotal=false;

				object val = o.getruntimeValue();
				
				// The runtime value wins, and the default value is the fallback.
				if (val == null) val=o.getdefaultValue();

				if (o.isConstant())
				{
					if (val != null ){
						// replace some constants (if any)
						if (dateFormat != null){
							if (dateFormat.Length >0){
								if (val is string ){
									string newVal2="";
									newVal2=System.DateTime.Now.ToString(dateFormat);
									string newVal=((string)val);
									newVal=replaceStr(newVal,"[Date]",newVal2);
									val=newVal;
								}
							}
						}
					}
				}
			
				// Replace [Page] and detect [Pages] meta tags 
				// only for pageFooter or pageHeader
			
				if (a == this.pageHeader || a == this.pageFooter){
					if (val != null){
						if (val is string ){
							string newVal=((string)val);
							// [Page] counts pages within the current report, not across the whole
							// run.
							newVal=replaceStr(newVal,"[Page]",""+pageSubCounter);
							
							// [Pages] is not known yet. The instance is marked so
							// printDelayedItems can fill it in at the end.
							if (newVal.IndexOf("[Pages]") >= 0){
								containTotal=true;
							}

							val=newVal;
						}
					}
				}

				if (o is RField){
					RField rf=(RField)o;
					if(rf.evaluateExpression){
						if (val!=null){
							if (val is string){
								// Only strings starting with "=" are treated as expressions.
								if (((string)val).IndexOf("=")==0){
									evaluator.totalFunctionsScope=rf.totalFunctionsScope;

									val=evaluator.evaluate(((string)val),this,a);
								}
							}
						}
					}
				}

				if (o is RGraph){
					RGraph rg=(RGraph)o;
					if (val!=null){
						if (val is string){
							// The string is split with ";" and "=" separators. Each value in
							// column 1 is then evaluated as "=" plus the value, so literal text
							// must be valid expression syntax.
							string[,] sArray=Util.stringToArray2D((string)val,";","=");
							if (sArray != null){
								for (int j=0;j < sArray.GetLength(0); j++){
									if (sArray.GetLength(1)==2)
										sArray[j,1]=evaluator.evaluate("="+sArray[j,1],this,a).ToString();
								}
							}
							val=sArray;
						}
					}
				}
				

				RObjectInstance obj=new RObjectInstance((currentX + o.x + a.marginLeft),(currentY+o.y + a.marginTop),o,val,areaRepetitionId);
				currentPage.addObjectInstance(obj,containTotal,pageGraphics1);
				a.getInstance().addObjectInstance(obj);
				
				// The page reports how far the last object reached, and this is used to grow the
				// area.
				if (currentPage.currentX > mdX){
					mdX=currentPage.currentX;
				}
				if (currentPage.currentY > mdY){
					mdY=currentPage.currentY;
				}
			}

			// Areas only grow here. The height returns to its design value on the next print; the
			// width does not.
			if (a.width < mdX - currentX + a.marginRight) a.width=mdX - currentX + a.marginRight;
			if (a.height < mdY - currentY + a.marginBottom) a.height=mdY - currentY + a.marginBottom;
		}

		private double calculateRequiredHeight(RArea a)
		{
			double result=0;

			for (int i=0; i < a.items.size(); i++ )
			{
				RObject o = (RObject)a.items[i];

				o.area = a;

				if (o is RField)
				{
					RField rf = (RField)o;
					if (rf.Expand && rf.multiLine && rf.isVisible())
					{
						object val=o.getruntimeValue();

						if (val == null)
							val=o.getdefaultValue();

						o.resolution=mResolution;

						double increase = rf.calculateRequiredHeight(pageGraphics1,(double) o.x*mResolution,(double)o.y*mResolution,val);
						

						// The result is the lowest field bottom relative to the area top, and it
						// is 0 when no field expands.
						if (o.y+increase > result) result = o.y+increase;
					}
				}
			}

			return result;
		}

		private void updateCanvasSize()
		{
			
		}

		private void updateCanvas()
		{
			updateCanvasSize();

			PreviewCanvas.pages=showPages;

			if (showPages == 1){
				page1.printAtX=0;
				page1.printAtY=0;
			}

			PreviewCanvas.refreshImages();

			createInternalImages();
		}
		
		/// <summary>
		/// Sets the current report scale
		/// </summary>
		/// <param name="s">A number between 0.25 and 2</param>
		/// <returns>True if the scale was changed, false in any other case</returns>

		public bool setScale(double s)
		{
			if (s >= 0.25 && s <= 2){
				currentScale=s;
				updateCanvas();
				return true;
			}else
				return false;
		}

		/// <summary>
		/// Returns the current report scale
		/// </summary>
		/// <returns>Current report scale</returns>

		public double getScale()
		{
			return currentScale;
		}

		/// <summary>
		/// Exports the current report to a PDF file
		/// </summary>
		/// <param name="f">PDF file name to write</param>

		public void exportPDF(string f)
		{
			PDFLayer pdf;
			try
			{
				pdf=new PDFLayer(f,mPageWidth,mPageHeight,getTitle());
				PDFLayer.fontsDirectory=pdfFontsDirectory;
			}catch(Exception e)
			{
				Console.WriteLine("Error creating PDF Document: "+e.Message);
				// Creation errors are reported and rethrown, and no pages are written.
				throw e;
			}

			
			RPage p;
			// This needs retained pages and exports the first maxPages of them in order.
			for (int i=0; i<maxPages; i++)
			{
				pdf.newPage();
				p=(RPage) Pages.elementAt(i);
				p.exportPDF(pageGraphics1,pdf);
			}

			pdf.close();
		}

		/// <summary>
		/// Prints all the delayed items
		/// that are "pending" of the total number of pages
		/// </summary>

		private void printDelayedItems(){
			for(int i=1;i<=maxPages;i++){
				// Pages that were not retained are skipped, so their [Pages] value is never filled
				// in.
				if (Pages.size()>=i){
					RPage rpage1 = (RPage)Pages.elementAt(i-1);
					if (rpage1.getDelayedItem() != null){
						string t=(string)(rpage1.getDelayedItem().mValue);
						rpage1.getDelayedItem().mValue=(object) replaceStr(t,"[Pages]",""+maxPages);
						rpage1.printDelayedItem(pageGraphics1);
					}
					rpage1=null;
				}
				if (bDHTML) sHTML[i]=replaceStr(sHTML[i],"[Pages]",""+maxPages);
			}
		}

		/// <summary>
		/// Prepare the report to be printed.
		/// The report will execute all the
		/// methods on this class
		/// </summary>
		/// <returns>True if the report could be prepared
		/// to print, false in any other case</returns>

		public bool prepare()
		{
			// The print document is set up only when it may be used: when printing is enabled or
			// in preview mode.
			if (!disabledPrinting || bPreview)
			{
				printDocument=new PrintDocument();


				printDocument.DocumentName=getTitle();
				printDocument.PrintPage+=new PrintPageEventHandler(this.pd_PrintPage);
				printDocument.BeginPrint+=new PrintEventHandler(this.pd_BeginPrint);
				printDocument.EndPrint+=new PrintEventHandler(this.pd_EndPrint);
				pageIndex=0;
				if (getOrientation()==ORIENTATION_HORIZONTAL) printDocument.DefaultPageSettings.Landscape=true;

				bool paperSizeSelected=false;

				for (int i=0; i<printDocument.PrinterSettings.PaperSizes.Count; i++){
					PaperSize ps = printDocument.PrinterSettings.PaperSizes[i];
					Console.WriteLine("paper size= "+ps.PaperName+" "+ps.Width+" , "+ps.Height);
					// Exact centimetre values are required. For example, 21 x 29.7 selects A4,
					// while 21 x 29.8 falls back to a custom size.
					if (mPageWidthCM == 21 && mPageHeightCM==29.7 && ps.Kind == PaperKind.A4 ) paperSizeSelected=true;
					if (mPageWidthCM == 29.7 && mPageHeightCM==42 && ps.Kind == PaperKind.A3 ) paperSizeSelected=true;
					if (mPageWidthCM == 42 && mPageHeightCM==59.4 && ps.Kind == PaperKind.A2 ) paperSizeSelected=true;
					if (mPageWidthCM == 21.59 && mPageHeightCM==27.94 && ps.Kind == PaperKind.Letter ) paperSizeSelected=true;
					if (mPageWidthCM == 21.59 && mPageHeightCM==33.02 && ps.Kind == PaperKind.Folio ) paperSizeSelected=true;
					if (mPageWidthCM == 21.59 && mPageHeightCM==35.56 && ps.Kind == PaperKind.Legal ) paperSizeSelected=true;
					if (mPageWidthCM == 18.415 && mPageHeightCM==26.67 && ps.Kind == PaperKind.Executive ) paperSizeSelected=true;

					if (paperSizeSelected){
						printDocument.DefaultPageSettings.PaperSize=ps;
						Console.WriteLine("Selected paper size= "+ps.PaperName+" "+ps.Width+" , "+ps.Height);
						break;
					}
				}
				if (!paperSizeSelected){
					Console.WriteLine("Selecting custom size");
					// PaperSize uses hundredths of an inch: 21 cm / 2.54 * 100 = 826.
					PaperSize psCustom = new PaperSize("Custom",(int)((mPageWidthCM/RReport.Report.CmDPI)*100),(int)((mPageHeightCM/RReport.Report.CmDPI)*100));
					printDocument.DefaultPageSettings.PaperSize = psCustom;
				}

				// Margins use the same unit, so a 2 cm margin becomes 78.
				printDocument.DefaultPageSettings.Margins=new Margins((int)((marginLeft/RReport.Report.CmDPI)*100),(int)((marginRight/RReport.Report.CmDPI)*100),(int)((marginTop/RReport.Report.CmDPI)*100),(int)((marginBottom/RReport.Report.CmDPI)*100));
			}

			// All counters restart, so each prepare call begins again at page 1.
			areaRepetitionId=0;

			Pages.removeAllElements();

			reportStarted=false;
			printingCancelled=false;
			currentPageNumber=0;
			pageSubCounter=0;
			currentScale=1.0;
			currentSeveralPagesScale=1.0;
			maxPages=0;

			if (bPreview){
				if (d()){
					dNumber=0;
				}
			}

			sHTML[1]=startHTMLPage();

			DHtmlLayer=null;
			if (bDHTML)
			{
				DHtmlLayer=new DHTMLLayer(mPageWidth,mPageHeight);
				DHtmlLayer.imagesDirectory=exportDirectory;
				DHtmlLayer.imagesFormat=exportImagesFormat;
				DHtmlLayer.imagesHTMLPrefix=imagesHTMLPrefix;
			}

			pdfLayer=null;
			if (PDFFile != null)
			{
				if (PDFFile.Length>0){
					try{
						pdfLayer=new PDFLayer(PDFFile,mPageWidth,mPageHeight,getTitle());

						PDFLayer.fontsDirectory=pdfFontsDirectory;

					}catch(Exception e)
					{
						pdfLayer=null;
						Console.WriteLine("Error creating PDF Document: "+e.Message);
					}
				}
			}

			updateCanvasSize();

			resetReportInstances();

			currentPage=newPage(bPreview,true);
			page1=currentPage;

			if (currentPage == null)
			{
				printingCancelled=true;
				return false;
			}

			drawBackground();


			currentMaxY=marginTop;
			currentX=marginLeft;
			currentY=marginTop;
			
			// The report header prints the page header after itself, so only one of the two calls
			// is needed.
			if (reportHeader != null){
				printArea(reportHeader);
			}else{
				if (pageHeader != null)
				{
					printArea(pageHeader);
				}
			}

			return true;
		}

		/// <summary>
		/// Sets the specified area as the page header
		/// </summary>
		/// <param name="area">Area for the page header</param>

		public void setPageHeader(RArea area){		
			pageHeader = area;
			if (area != null)
				area.setAreaType(RArea.AREA_PAGE_HEADER);
		}

		/// <summary>
		/// Sets the specified area as the page footer
		/// </summary>
		/// <param name="area">Area for the page footer</param>

		public void setPageFooter(RArea area){
			pageFooter = area;
			if (area != null)
				area.setAreaType(RArea.AREA_PAGE_FOOTER);
		}

		/// <summary>
		/// Sets the specified area as the report header
		/// </summary>
		/// <param name="area">Area for the report header</param>

		public void setReportHeader(RArea area){
			reportHeader = area;
			if (area != null)
				area.setAreaType(RArea.AREA_REPORT_HEADER);
		}

		/// <summary>
		/// Sets the specified area as the report footer
		/// </summary>
		/// <param name="area">Area for the report footer</param>

		public void setReportFooter(RArea area){
			reportFooter = area;
			if (area != null)
				area.setAreaType(RArea.AREA_REPORT_FOOTER);
		}

		/// <summary>
		/// Returns the current page header
		/// </summary>
		/// <returns>Page header</returns>

		public RArea getPageHeader(){
			return pageHeader;
		}

		/// <summary>
		/// Returns the current page footer
		/// </summary>
		/// <returns>Page footer</returns>

		public RArea getPageFooter(){
			return pageFooter;
		}

		/// <summary>
		/// Returns the current report header
		/// </summary>
		/// <returns>Report header</returns>

		public RArea getReportHeader(){
			return reportHeader;
		}

		/// <summary>
		/// Returns the current report footer
		/// </summary>
		/// <returns>Report footer</returns>

		public RArea getReportFooter(){
			return reportFooter;
		}

		/// <summary>
		/// Tracks each area on the current page: x and topY of its first repetition and bottomY of
		/// its last. A topY of 0 means the area has not printed on this page.
		/// </summary>
		private class RAreaProp
		{
			public double topY, bottomY, x;

			public RArea area;

			public RAreaProp(RArea a){
				area=a;
			}
		}

		private class RPreview
		{
			public RPage lastPage1=null;
			public RPage lastPage2=null;
			
			private Report report;
			public int pages=1;

			public RPreview(Report rep){
				report=rep;
			}
			public void refreshImages(){
				lastPage1=null;
				lastPage2=null;
			}
		}

		public bool printPreview()
		{
			printNow();
			return true;
		}

		private void pd_BeginPrint(object sender, PrintEventArgs ev)
		{
			pageIndex = 0;
		}

		private void pd_EndPrint(object sender, PrintEventArgs ev)
		{

		}

		private void pd_PrintPage(object sender, PrintPageEventArgs ev)
		{
			// A print request beyond the retained pages ends the job.
			if (!(Pages.size() > pageIndex))
			{
				System.Console.WriteLine("Page "+pageIndex+" not found");
				ev.HasMorePages = false;
				return;
			}

			RPage p=(RPage)Pages.elementAt(pageIndex);
			p.rePrint(ev.Graphics);

			// The job stops after the last retained page.
			if (pageIndex >= Pages.size()-1)
			{
				ev.HasMorePages = false;
				return;
			}

			ev.HasMorePages = true;
			++pageIndex;
		}

		private void printNow()
		{
			try{
				if (showPrintDialog){
					if (printDialog==null){
						printDialog = new PrintDialog();
						printDialog.AllowPrintToFile=true;
						printDialog.AllowSelection=true;
					}
					printDialog.Document = printDocument;
					// Cancelling the dialog cancels the report; later printArea and endReport
					// calls then do nothing.
					if (printDialog.ShowDialog() != DialogResult.OK) this.printingCancelled=true;
					if (this.printingCancelled) return;
				}

				pageIndex=0;
				printDocument.Print();
			}catch(Exception wxe)
			{
				Console.Write("Error when printing: "+wxe.Message);
			}
		}

		private void createInternalImages()
		{
			PreviewCanvas.lastPage1=null;
			PreviewCanvas.lastPage2=null;

			pageImage1=null;
			pageImage2=null;

			pageImage1=new Bitmap(mPageWidth,mPageHeight);
			
			// The second image is needed only when more than one page is shown.
			if (showPages > 1)
				pageImage2=new Bitmap(mPageWidth,mPageHeight);

			pageGraphics1 = Graphics.FromImage((Image)pageImage1);
			if (pageImage2 != null)
				pageGraphics2 = Graphics.FromImage((Image)pageImage2);
		}

		protected RPage newPage(bool preview,bool firstPage)
		{
			// Both counters advance. pageSubCounter restarts for each report; currentPageNumber
			// and maxPages do not.
			currentPageNumber++;
			pageSubCounter++;

			maxPages++;

			resetPageInstances();

			if (pageImage1 == null){
				pageImage1=new Bitmap(mPageWidth,mPageHeight);
				pageGraphics1 = Graphics.FromImage(pageImage1);
			}

			RPage p;
			p=new RPage(mPageWidth,mPageHeight,mResolution,pdfLayer,DHtmlLayer);

			pageGraphics1.FillRectangle(new SolidBrush(Color.White), new Rectangle(0,0,mPageWidth,mPageHeight));
			pageGraphics1.FillRectangle(new SolidBrush(Color.White), new Rectangle(0,0,mPageWidth,mPageHeight));

			// With discardPagesInmediatelly set, pages cannot be previewed, printed, exported to
			// PDF or given their [Pages] total.
			if (!discardPagesInmediatelly)
				Pages.addElement(p);

			return p;
		}

		private void updatePage()
		{
			// Page numbers start at 1, while Pages starts at index 0.
			if (currentPageNumber > 0)
				page1 = (RPage) Pages.elementAt(currentPageNumber - 1);
		}

		public void setPreview(bool b)
		{
			bPreview=b;
		}
	}
}
