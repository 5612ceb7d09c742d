using System;
using System.Windows.Forms;
using System.Data;

namespace SELTANIA.RReport
{
	/// <summary>
	/// A report object created from a report definition file. It can be launched to print on the printer,
	/// show a preview or generate a PDF file.
	/// </summary>
	public class Report
	{
		/// <summary>
		/// Centimetres per inch. Sizes are centimetres times mResolution, so mResolution counts
		/// pixels per centimetre.
		/// </summary>
		internal static double CmDPI = 2.54; //1"=2.54cm
		public static int POSITION_NEXT=0;
		public static int POSITION_UNDER=1;
		public static int POSITION_RIGHT=2;
		public static int ORIENTATION_VERTICAL=0;
		public static int ORIENTATION_HORIZONTAL=1;

		Exp.Evaluator evaluator=new Exp.Evaluator();

		public System.Windows.Forms.PrintDialog printDialog;
		public System.Drawing.Printing.PrintDocument printDocument;
		private Vector areas=new Vector();
		private RLineStyle frameStyle=null;
		private Vector Pages=new Vector();
		public bool discardPagesInmediatelly=false;
		

		protected bool bPreview=false;
		private RArea lastPrintedArea=null;//allow CR style printing
		private int lastPrinterAreaColumn = 1;
		private int Orientation=ORIENTATION_VERTICAL;
		private double pageFrameVerticalMargin=0;//separate the frame from the page limits
		private double pageFrameHorizontalMargin=0;
		
		private int currentPageNumber=0;
		private int pageSubCounter=0;//without considering "reportBreak" boolean
		private double currentScale=1.0;
		private double currentSeveralPagesScale=1.0;//allow show more than one page in the preview. This is the scale for that...
		private int showPages=1;//number of pages to show at a time
		private int maxPages=0;
		private int dNumber=0;

		private double currentX;
		private double currentY;
		private double currentMaxY;

		private Report.RPreview PreviewCanvas=null;
		/// <summary>
		/// Indexed by page number from 1. With HTMLPages off, all output collects in entry 1.
		/// </summary>
		private string[] sHTML=new string[10000];//to hold the output of DHTML layer...
		private bool bDHTML=true;
		
		private string repTitle="Untitled Report";

		private RArea pageHeader;
		private RArea pageFooter;
		private RArea reportHeader;
		private RArea reportFooter;
		private RPage currentPage=null;
		private RPage page1=null;
		private RPicture mPageBackgroundImage;
		private RArea mPageBackgroundArea=null;
		private System.Drawing.Color mPageBackground=System.Drawing.Color.White;

		private IDbConnection dbCon;
		private string dbString="";
		private string dbConProvider="";
		private string dbConClass="";
		private string dbConAssembly="";
		
		private bool HTMLPages=false;
		protected bool firstCreateObjects=false;

		public bool printingCancelled=false;
		protected bool disabledPrinting=false;
		private bool reportStarted=false;

		private RObjectListener objlistener=null; //support the IDE for object selection in the print preview
		public RObjectInstance selectedObject=null;

		//margins
		public double marginLeft=2.0;
		public double marginRight=2.0;
		public double marginBottom=2.0;
		public double marginTop=2.0;
		//default page size is A4
		public double mPageWidthCM=21.0;
		public bool showPrintDialog=true;
		private int pageIndex=0;
		public double mPageHeightCM=29.7;
		/// <summary>
		/// 100 per inch is (int)(100/2.54) = 39 pixels per centimetre.
		/// </summary>
		private int mResolution=(int)(100d/CmDPI);//default resolution is 100dpi
		//calculated values
		private int mPageWidth=876;
		/// <summary>
		/// createRReport replaces this through setDefaultPageSize: at 39 per centimetre, A4 becomes
		/// 819 by 1158 pixels.
		/// </summary>
		private int mPageHeight=(int)(29.7/CmDPI * 100);

		//phisical extra destinations for the output
		private string imageFile="";
		private string imageFormat="";
		private string PDFFile="";
		public string pdfFontsDirectory=".\\fonts\\";
		private string dateFormat="dd MMM yyyy";
		
		//only for backwards compatibility
		private System.Drawing.Image pageImage1=null;
		private System.Drawing.Graphics pageGraphics1=null;
		private System.Drawing.Image pageImage2=null;
		private System.Drawing.Graphics pageGraphics2=null;
		private PDFLayer pdfLayer;
		
		public int tipDelay=300;
		public bool activateTips=true;
		public bool activateActions=true;

		//Area repetition ids
		private long areaRepetitionId=0;
		public bool debug=false;

		private DHTMLLayer DHtmlLayer;
		public System.Drawing.Font tipFont=new System.Drawing.Font(new System.Drawing.FontFamily("Arial"),(float)10);
		public System.Drawing.Color tipColor=System.Drawing.Color.Black;
		public System.Drawing.Color tipBorder=System.Drawing.Color.Gray;
		public System.Drawing.Color tipBack=System.Drawing.Color.Yellow;
		
		//output of images directory
		public string exportDirectory="";
		public string imagesHTMLPrefix="";
		public string exportImagesFormat="PNG";
		public bool useSystemPreviewWindow=false;
		
		/// <summary>
		/// Creates a report.
		/// </summary>
		public Report()
		{
			createRReport(0);
		}

		/// <summary>
		/// Create a report with a custom resolution (default resolution is 100per inch)
		/// </summary>
		/// <param name="reso"></param>
		public Report(int reso)
		{
			createRReport(reso);
		}


		/// <summary>
		/// An interface to allow preview print dialogs get the object actually printing
		/// </summary>
		/// <param name="l"></param>
		public void setObjectListener(RObjectListener l)
		{
			objlistener=l;
		}
		/// <summary>
		/// Gets the connection string used to create the database connection object.
		/// </summary>
		/// <returns></returns>
		public string getDBString()
		{
			return dbString;
		}

		/// <summary>
		/// Sets the connection string used to create the database connection object.
		/// </summary>
		/// <returns></returns>
		public void setDBString(string s)
		{
			dbString=s;
		}
		/// <summary>
		/// Gets the database provider
		/// </summary>
		/// <returns></returns>
		public string getDBConProvider()
		{
			return dbConProvider;
		}

		/// <summary>
		/// Set the db provider for the db connection
		/// </summary>
		/// <returns></returns>
		public void setDBConProvider(string s)
		{
			dbConProvider=s;
		}

		/// <summary>
		/// Set database assembly, the assembly for the db connection
		/// To use in case that you are using your own database connection class
		/// </summary>
		/// <returns></returns>
		public void setDBConAssembly(string s)
		{
			dbConAssembly=s;
		}
		/// <summary>
		/// Get the database assembly
		/// To use in case that you are using your own database connection class
		/// </summary>
		/// <returns></returns>
		public string getDBConAssembly()
		{
			return dbConAssembly;
		}
		/// <summary>
		/// Gets the database class
		/// </summary>
		/// <returns></returns>
		public string getDBConClass()
		{
			return dbConClass;
		}
		/// <summary>
		/// Sets the DB class
		///	To use in case that you are using your own database connection class
		/// </summary>
		/// <returns></returns>
		public void setDBConClass(string s)
		{
			dbConClass=s;
		}
		/// <summary>
		/// Disable printing, only for Web preview, also enabled when javascript if off
		/// and preview is set...
		/// </summary>
		/// <param name="b"></param>
		public void disablePrinting(bool b) 
		{
			disabledPrinting=b;
		}
		/// <summary>
		/// Get printing disabled, only for web preview
		/// </summary>
		/// <returns></returns>
		public bool isPrintingDisabled() 
		{
			return disabledPrinting;
		}
		
		/// <summary>
		/// Gets the file name of the PDF file being generated.
		/// </summary>
		/// <returns></returns>
		public string getPDFFile()
		{
			return PDFFile;
		}

		/// <summary>
		/// Sets the name of the PDF file...
		/// </summary>
		/// <param name="f"></param>
		public void setPDFFile(string f)
		{
			PDFFile=f;
		}

		/// <summary>
		/// Sets the name of the image file for the pages of the report, with the format: FileName or FileName
		/// and Image format
		/// </summary>
		/// <param name="f"></param>
		public void setImageFile(string f, string imageF)
		{
			imageFile=f;
			imageFormat=imageF;
		}

		/// <summary>
		/// Gets the vertical margin for the page frame.
		/// </summary>
		/// <returns></returns>
		public double getPageFrameVerticalMargin()
			{
				return this.pageFrameVerticalMargin;
			}

		/// <summary>
		/// Sets the vertical margin for the page frame.
		/// </summary>
		/// <returns></returns>
		public void setPageFrameVerticalMargin(double d)
			{
				this.pageFrameVerticalMargin=d;
			}

		/// <summary>
		/// Gets the horizontal margin for the page frame.
		/// </summary>
		/// <returns></returns>
		public double getPageFrameHorizontalMargin()
			{
				return this.pageFrameHorizontalMargin;
			}

		/// <summary>
		/// Sets the horizontal margin for the page frame.
		/// </summary>
		/// <returns></returns>
		public void setPageFrameHorizontalMargin(double d)
			{
				this.pageFrameHorizontalMargin=d;
			}

		private bool isEvaluationVersion() 
		{
			return true;
		}

		/// <summary>
		/// Clears the currently defined area list.
		/// </summary>
		public void removeAllAreas() 
		{
			areas.removeAllElements();
		}

		/// <summary>
		/// Removes the area at the given index.
		/// </summary>
		/// <param name="i"></param>
		public void removeAreaAt(int i) 
		{
			areas.RemoveAt(i);
		}

		/// <summary>
		/// Gets the string format used to format the current date when it is printed.
		/// </summary>
		/// <returns></returns>
		public string getDateFormat() 
		{
			return dateFormat;
		}
		
		/// <summary>
		/// Sets the DateTime format used to print the current date. It can be used to change the
		/// order for the fields.
		/// </summary>
		/// <param name="s"></param>
		public void setDateFormat(string s) 
		{
			dateFormat=s;
		}

		/// <summary>
		/// Gets the Detail area for a group header or a group footer area.
		/// </summary>
		/// <param name="footerOrHeader"></param>
		/// <returns></returns>
		public RArea getGroupDetail(RArea footerOrHeader)
		{
			// Returns the first detail area whose group header or footer is the given area, or
			// null.
			for (int i=0;i<areas.size();i++) 
			{
				RAreaProp row=((RAreaProp)areas.elementAt(i));
				if (row.area.getGroupFooterArea()==footerOrHeader) return row.area;
				if (row.area.getGroupHeaderArea()==footerOrHeader) return row.area;
			}
			return null;
		}

		/// <summary>
		/// Gets an area by its name. Returns null if it was not found.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public RArea getAreaByName(string name)
		{
			// Detail areas are searched first, then the page footer, report footer, page header,
			// report header and background area.
			for (int i=0;i<areas.size();i++) 
			{
				RAreaProp row=((RAreaProp)areas.elementAt(i));
				if (row.area.getName().CompareTo(name)==0) return row.area;
			}
			if (pageFooter!=null && pageFooter.getName().CompareTo(name)==0) return pageFooter;
			if (reportFooter!=null && reportFooter.getName().CompareTo(name)==0) return reportFooter;
			if (pageHeader!=null && pageHeader.getName().CompareTo(name)==0) return pageHeader;
			if (reportHeader!=null && reportHeader.getName().CompareTo(name)==0) return reportHeader;
			if (mPageBackgroundArea!=null && mPageBackgroundArea.getName().CompareTo(name)==0) return mPageBackgroundArea;
			return null;
		}
		
		/// <summary>
		/// Get the page width in pixels.
		/// </summary>
		/// <returns></returns>
		public int getPageWidthPixels()
		{
			return mPageWidth;
		}

		/// <summary>
		/// Gets an area by its index value.
		/// </summary>
		/// <param name="i"></param>
		/// <returns></returns>
		public RArea getAreaAt(int i) 
		{
			return ((RAreaProp)areas.elementAt(i)).area;
		}
		/// <summary>
		/// Gets the number of areas contained in this report.
		/// </summary>
		/// <returns></returns>
		public int getAreaCount()
		{
			return areas.size();
		}

		/// <summary>
		/// Get the open database connection.
		/// </summary>
		/// <returns></returns>
		public IDbConnection getDBCon() 
		{
			return dbCon;
		}

		/// <summary>
		/// Sets the database connection to be used to merge data.
		/// </summary>
		/// <param name="c"></param>
		public void setDBCon(IDbConnection c) 
		{
			dbCon=c;
			// c must not be null; its connection string replaces dbString.
			setDBString(c.ConnectionString);
		}

		/// <summary>
		/// Closes a database connection opened by the report.
		/// </summary>
		public void closeDB()
		{
			try 
			{
				// dbCon is cleared only when Close does not throw.
				if (dbCon!=null) dbCon.Close();
				dbCon=null;
			}
			catch (Exception e) 
			{
				Console.WriteLine(e.Message);	
			}
		}
		/// <summary>
		/// Open a DB connection using the db string.
		/// It is useful to call this method when report is designed in the IDE
		/// to preview data.
		/// </summary>
		/// <returns></returns>
		public bool openDB() 
		{
			try 
			{
				if (dbCon!=null && dbCon.State==System.Data.ConnectionState.Open) 
				{
					Console.WriteLine("Connection already open");
					return true;
				}
				if (dbString!=null && dbString.Length>0) 
				{
					Console.WriteLine("Provider= "+dbConProvider);
					Console.WriteLine("Class= "+dbConClass);
					// A known provider name picks the class and overrides DBCLASS. With neither
					// set, OleDb is used.
					if (dbConProvider.Equals("OLEDB")) dbConClass="System.Data.OleDb.OleDbConnection";
					if (dbConProvider.Equals("ODBC")) dbConClass="System.Data.Odbc.OdbcConnection";
					if (dbConProvider.Equals("SQL Server")) dbConClass="System.Data.SqlClient.SqlConnection";
					if (dbConProvider.Equals("ORACLE")) dbConClass="System.Data.OracleClient.OracleConnection";

					if (dbConClass==null) dbConClass="";

					if (dbConClass.Length==0) dbConClass="System.Data.OleDb.OleDbConnection";

					System.Reflection.Assembly ass=null;

					// Without an assembly, the class is looked up in OleDbConnection's assembly.
					// The lookup ignores case and throws for an unknown class, which ends as a
					// false return.
					if (dbConAssembly.Length>0) 
					{
						if (dbConAssembly.ToUpper().IndexOf(".DLL")>0) ass=System.Reflection.Assembly.LoadFrom(dbConAssembly);
						else ass=System.Reflection.Assembly.LoadFrom(dbConAssembly);
					}
					else 
					{
						dbCon=new System.Data.OleDb.OleDbConnection();
						ass=dbCon.GetType().Assembly;
					}
					System.Type t=ass.GetType(dbConClass, true, true);
					dbCon=(IDbConnection)Activator.CreateInstance(t); 
					dbCon.ConnectionString=dbString;
					dbCon.Open();
				}
				// Also true when no connection string is set and nothing was opened.
				return true;
			}
			catch (Exception e) 
			{
				Console.WriteLine("Open DB: " + e.Message);	
				return false;
			}
		}

		/// <summary>
		/// Import a report from a text file (RReport definition files). It allows the import of XML report files
		/// too.
		/// </summary>
		/// <param name="f"></param>
		/// <returns></returns>
		public bool importReport(string f) 
		{
			// Each line has an eight-character key, trimmed, and a value from the tenth character
			// on. Header lines go to importLine up to a line starting with "---"; the rest
			// describe areas and objects. Names resolve against what has been read so far, so
			// areas named by LINKAREA, HDRAREA or GROUPHDR must come earlier. TABLE needs an open
			// connection from DBSOURCE 1 in the header. LINKFROM and LINKTO need a data source set
			// before them. Any exception ends the import with false.
			string line="", key="", val="";
			RArea a=null;
			RObject o=null;
			try 
			{
				System.IO.StreamReader inp=new System.IO.StreamReader(f);
				while ((line=inp.ReadLine())!=null) 
				{
					key=line;
					if (key.Length>8) key=key.Substring(0,8).Trim();
					if (line.Length>8) val=line.Substring(9).Trim();
					this.importLine(key,val);
					if (key.CompareTo("DBSOURCE")==0 && val.CompareTo("1")==0) 
					{
						openDB();	
					}
					if (line.IndexOf("---")==0) break;
				}
				//import the areas...
				bool inAREA=false, inOBJECT=false;
				while ((line=inp.ReadLine())!=null) 
				{
					key=line;
					if (key.Length>8) key=key.Substring(0,8).Trim();
					if (line.Length>8) val=line.Substring(9).Trim();
					
					if (key.CompareTo("AREA")==0) 
					{
						a=new RArea();
						bool shouldAdd=false;
						// Matched as substrings of the value. Special areas are attached only when
						// VISIBLE also appears, and never enter the detail list.
						if (val.IndexOf("HEADER")>=0)
						{
							if (val.IndexOf("VISIBLE")>=0) setReportHeader(a);
							shouldAdd=true;
						}
						if (val.IndexOf("HPAGE")>=0) 
						{
							if (val.IndexOf("VISIBLE")>=0) setPageHeader(a);
							shouldAdd=true;
						}
						if (val.IndexOf("FOOTER")>=0)
						{
							if (val.IndexOf("VISIBLE")>=0) setReportFooter(a);
							shouldAdd=true;
						}
						if (val.IndexOf("FPAGE")>=0) 
						{
							// FPAGE without VISIBLE removes the default page footer made by the
							// constructor.
							if (val.IndexOf("VISIBLE")>=0) setPageFooter(a); else setPageFooter(null);
							shouldAdd=true;
						}
						if (val.IndexOf("BACK")>=0) 
						{
							if (val.IndexOf("VISIBLE")>=0) setPageBackgroundArea(a);
							shouldAdd=true;
						}
						if (!shouldAdd) addArea(a);//always and areas to the list of areas...
						inAREA=true;
					}
					if (key.CompareTo("ROBJECT")==0) 
					{
						//Dynamically creates the object...
						System.Type t=System.Type.GetType("SELTANIA.RReport."+val);
						o=(RObject) Activator.CreateInstance(t);
						inOBJECT=true;
						inAREA=false;
					}
					if (line.CompareTo("--- END AREA ---")==0) inAREA=false;
					// The object goes into the area read last.
					if (line.CompareTo("--- END OBJECT ---")==0) 
					{
						if (o!=null) 
						{
							if (o is RPageBreak) a.add(o);
							else a.add(o,false);
						}
						inOBJECT=false;
					}
					if (inAREA) 
					{
						a.importLine(key,val);

						if (key.CompareTo("TABLE")==0 && val.Length>0 && getDBCon()!=null) 
						{
							try 
							{
								a.setDataSource(new RDatabaseSource(val, getDBCon(), dbString));
							} 
							catch (Exception e) 
							{
								Console.WriteLine("Statement Error: "+e.Message);	
							}
						}
						if (key.CompareTo("LINKAREA")==0 && val.Length>0) 
						{
							RArea linked=getAreaByName(val);
							if (linked==null && reportHeader!=null && reportHeader.getName().CompareTo(val)==0) linked=reportHeader;
							if (linked!=null && !a.Equals(linked)) 
							{
								if (a.getDataSource()!=null) a.getDataSource().setLinkSource(linked.getDataSource());
								a.setLinkedArea(linked);
							}
						}
						if (key.CompareTo("RSOURCEN")==0 && val.Length>0) 
						{
							try 
							{
								//Dynamically creates the object...
								object o1=Activator.CreateInstance(System.Type.GetType(val));
							
								if (o1 is RSource) a.setDataSource((RSource)o1);
							}
							catch (Exception e) 
							{
								Console.WriteLine("Error loading user defined RSource class: " + e.Message);
							}
						}
						if (key.CompareTo("HDRAREA")==0 && val.Length>0) 
						{
							//find the right area to link...
							RArea header=getAreaByName(val);
							if (header!=null && !header.Equals(reportHeader)) a.setHeaderArea(header);
						}
						if (key.CompareTo("GROUPHDR")==0 && val.Length>0) 
						{
							//find the right area to link...
							RArea ghd=getAreaByName(val);
							if (ghd!=null && !ghd.Equals(reportHeader)) a.setGroupHeaderArea(ghd);
						}
						if (key.CompareTo("GROUPFOO")==0 && val.Length>0) 
						{
							// Resolved when the footer area's ATYPE line arrives. The footer's
							// NAME line must precede its ATYPE line, and the detail area naming it
							// must come earlier in the file.
							a.groupFooterAreaName=val;//store the name to solve it later...
						}
						if (key.CompareTo("ATYPE")==0 && val.Trim().CompareTo(""+RArea.AREA_GROUP_FOOTER)==0) 
						{
							//it is a group footer...
							RArea header=null;
							
							
							for (int e=0;e<areas.size();e++) 
							{
								RAreaProp ap=(RAreaProp) areas.elementAt(e);
								if (ap.area.groupFooterAreaName.CompareTo(a.getName())==0) 
								{
									header=ap.area;
									break;
								}
							}
							if (header!=null) header.setGroupFooterArea(a);
						}
						if (key.CompareTo("GROUPBY")==0 && val.Length>0)
						{
							a.setGroupByFields(RObject.convertList(val));
						}
						if (key.CompareTo("LINKFROM")==0 && val.Length>0 && a.getDataSource()!=null) 
						{
							a.getDataSource().setFromFields(RObject.convertList(val));
						}
						if (key.CompareTo("LINKTO")==0 && val.Length>0 && a.getDataSource()!=null) 
						{
							a.getDataSource().setToFields(RObject.convertList(val));
						}
					}
					if (inOBJECT && o!=null) 
					{
						o.importLine(key,val);
					}
				}
				inp.Close();
			}
			catch (Exception e) 
			{
				Console.WriteLine("Error importing file "+e.Message+" ("+key+"="+val+")");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Replaces all occurrences of a text in a string.
		/// </summary>
		private string replaceStr(string S, string Item, string Field)
		{
			// The search restarts from the start each time, so Item must not be empty and Field
			// must not contain Item, or the loop never ends.
			string result=S;
			int pos=result.IndexOf(Item);
			while (pos>=0) 
			{
				result=result.Substring(0,pos) + Field + result.Substring(pos + Item.Length);
				pos=result.IndexOf(Item);
			}
			return result;
		}
		/// <summary>
		/// Constructor, create and initialice the report
		/// </summary>
		/// <param name="reso">Report resolution in dpi</param>
		private void createRReport(int reso)
		{
			PreviewCanvas=new Report.RPreview(this);
			mResolution=reso;
			// Zero or negative means the default of 39 pixels per centimetre.
			if (mResolution<=0) mResolution=(int)(100/CmDPI);
			setDefaultPageSize(21.000,29.700);//A4
			//By default create a PAGE FOOTER with the [Page] value
			RArea a=new RArea();
			a.width=16.429;
			a.height=0.767;
			RField f=new RField();
			f.name="TextPageNumber";
			f.setConstant(false);
			f.x=0.238;
			f.y=0.185;
			f.width=3.000;
			f.height=0.423;
			f.Align=RObject.ALIGN_LEFT;
			f.FontColor=System.Drawing.Color.Black;
			f.FontType=new System.Drawing.Font(new System.Drawing.FontFamily("Arial"),(float)8);
			a.add(f);
			//we recognize [Page] [Date] as special values...
			f.setdefaultValue("[Page]");
			setPageFooter(a);	
		}
		/// <summary>
		/// Popuules a variable using the line of a report file (var = val)
		/// </summary>
		/// <param name="key"></param>
		/// <param name="val"></param>
		public void importLine(string key, string val)
		{
			if (key.CompareTo("NAME")==0) setTitle(val);
			if (key.CompareTo("PDFFILE")==0) setPDFFile(val);
			// DB, DBPROV and DBCLASS apply only when still empty, so values set in code before the
			// import win.
			if (key.CompareTo("DB")==0 && getDBString().Trim().Length==0) setDBString(val);
			if (key.CompareTo("DBPROV")==0 && getDBConProvider().Trim().Length==0) setDBConProvider(val);
			if (key.CompareTo("DBCLASS")==0 && getDBConClass().Trim().Length==0) setDBConClass(val);
			if (key.CompareTo("DBASSEM")==0) setDBConAssembly(val);
			if (key.CompareTo("IMFORMAT")==0) exportImagesFormat=val;
			if (key.CompareTo("EXPORTDI")==0) exportDirectory=val;
			// The page pixel size depends on the resolution, so it is recomputed.
			if (key.CompareTo("RESOLUTI")==0) 
			{
				mResolution=Convert.ToInt32(val);
				setDefaultPageSize(mPageWidthCM,mPageHeightCM);
			}
			if (key.CompareTo("PRDIALOG")==0) showPrintDialog=(val.CompareTo("1")==0);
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
			if (key.CompareTo("WIDTH")==0) setDefaultPageSize(Util.ToDouble(val),mPageHeightCM);

			// Sets Orientation without swapping width and height, unlike setOrientation. The
			// file's WIDTH and HEIGHT are used as given.
			if (key.CompareTo("ORIENTAT")==0 && val.CompareTo("HORIZONTAL")==0)
					Orientation=Report.ORIENTATION_HORIZONTAL;
			if (key.CompareTo("FRAME")==0 && val.CompareTo("1")==0)
				setPageFrameStyle(new RLineStyle(1,System.Drawing.Color.Black,RLineStyle.LINE_NORMAL));
			// Frame colour, style and width take effect only after a FRAME 1 line has created the
			// style.
			if (key.CompareTo("FRCOLOR")==0 && getPageFrameStyle()!=null)
				getPageFrameStyle().setColor(RObject.convertColor(val));
			if (key.CompareTo("FRSTYLE")==0 && getPageFrameStyle()!=null)
			getPageFrameStyle().setType(Convert.ToInt32(val));
			if (key.CompareTo("FRWIDTH")==0 && getPageFrameStyle()!=null)
			getPageFrameStyle().setWidth((int)Util.ToDouble(val));

			if (key.CompareTo("BCOLOR")==0) 
			{
				mPageBackground=RObject.convertColor(val);
			}
		}
		/// <summary>
		/// Save the current image to the destination file.
		/// </summary>
		/// <param name="fi"></param>
		/// <param name="pageImage"></param>
		private void saveToImageFile(string fi, System.Drawing.Image pageImage)
		{
			// Other formats write nothing, and "JPEG" is not recognised here.
			if (imageFormat.ToUpper().CompareTo("GIF")==0) 
				pageImage.Save(fi,System.Drawing.Imaging.ImageFormat.Gif);
			if (imageFormat.ToUpper().CompareTo("JPG")==0)
				pageImage.Save(fi,System.Drawing.Imaging.ImageFormat.Jpeg);
			if (imageFormat.ToUpper().CompareTo("PNG")==0)
				pageImage.Save(fi,System.Drawing.Imaging.ImageFormat.Png);
		}

		/// <summary>
		/// Sets the image to use for the page background.
		/// </summary>
		/// <param name="p"></param>
		public void setPageBackgroundImage(RPicture p)
		{
			mPageBackgroundImage=p;
		}
		/// <summary>
		/// Gets the page background image of the report.
		/// </summary>
		/// <returns></returns>
		public RPicture getPageBackgroundImage()
		{
			return mPageBackgroundImage;
		}

		/// <summary>
		/// Sets the background for the page of the report.
		/// </summary>
		/// <param name="c"></param>
		public void setPageBackground(System.Drawing.Color c)
		{
			mPageBackground=c;
		}
		/// <summary>
		/// Gets the background for the page.
		/// </summary>
		/// <returns></returns>
		public System.Drawing.Color getPageBackground()
		{
			return mPageBackground;
		}

		/// <summary>
		/// Sets a background area to draw over the page.
		/// </summary>
		/// <param name="a"></param>
		public void setPageBackgroundArea(RArea a)
		{
			mPageBackgroundArea=a;
			if (a!=null) mPageBackgroundArea.setAreaType(RArea.AREA_BACKGROUND);
		}

		/// <summary>
		/// Gets the page background area.
		/// </summary>
		/// <returns></returns>
		public RArea getPageBackgroundArea()
		{
			return mPageBackgroundArea;
		}

		/// <summary>
		/// Sets the frame page style.
		/// </summary>
		/// <param name="fStyle"></param>

		public void setPageFrameStyle(RLineStyle fStyle)
		{
			frameStyle=fStyle;
		}

		/// <summary>
		/// Gets the page frame style.
		/// </summary>
		/// <returns></returns>
		public RLineStyle getPageFrameStyle()
		{
			return frameStyle;
		}

		/// <summary>
		/// Enable or disables DHTML output from the report. 
		/// </summary>
		/// <param name="activate"></param>
		public void setDHTMLActive(bool activate)
		{
			bDHTML=activate;
		}

		/// <summary>
		/// Returns true if the DHTML output was enabled.
		/// </summary>
		/// <returns></returns>
		public bool getDHTMLActive()
		{
			return bDHTML;
		}

		/// <summary>
		/// Sets the title of the report.
		/// </summary>
		/// <param name="t"></param>
		public void setTitle(string t)
		{
			repTitle=t;
		}
		/// <summary>
		/// Gets the title of the report.
		/// </summary>
		/// <returns></returns>
		public string getTitle()
		{
			return repTitle;
		}
		/// <summary>
		/// Gets the scale when showing several pages in the preview.
		/// </summary>
		/// <returns></returns>
		public double getScalePages()
		{
			return currentSeveralPagesScale;
		}
		/// <summary>
		/// Sets the default page size.
		/// </summary>
		/// <param name="w"></param>
		/// <param name="h"></param>
		public void setDefaultPageSize(double w, double h)
		{
			mPageWidthCM=w;
			mPageHeightCM=h;
			mPageWidth=(int) (mPageWidthCM * mResolution);
			mPageHeight=(int) (mPageHeightCM * mResolution);
		}

		/// <summary>
		/// Get the resolution in dpi
		/// </summary>
		/// <returns></returns>
		public int getResolution()
		{
			return mResolution;
		}
		/// <summary>
		/// Set the resolution in dpi
		/// </summary>
		/// <param name="r"></param>
		public void setResolution(int r)
		{
			mResolution=r;
			setDefaultPageSize(mPageWidthCM,mPageHeightCM);
		}
		/// <summary>
		/// Gets the page orientation.
		/// </summary>
		/// <returns></returns>
		public int getOrientation()
		{
			return this.Orientation;
		}

		/// <summary>
		/// Sets the page orientation.
		/// </summary>
		/// <param name="o"></param>

		public void setOrientation(int o)
		{
			// Swaps width and height in both units. Setting the current orientation again changes
			// nothing.
			if (o==this.Orientation) return;

			this.Orientation=o;

			int w=mPageWidth;
			mPageWidth=mPageHeight;
			mPageHeight=w;
			
			double w2=mPageWidthCM;
			mPageWidthCM=mPageHeightCM;
			mPageHeightCM=w2;
		}

		/// <summary>
		/// Gets the number of the current page displayed on the preview.
		/// </summary>
		/// <returns></returns>
		public int getPageNumber()
		{
			return currentPageNumber;
		}

		/// <summary>
		/// Gets the number of pages of the report.
		/// </summary>
		/// <returns></returns>
		public int getMaxPages()
		{
			return maxPages;
		}

		/// <summary>
		/// When a preview is being displayed on the screen, the page to show...
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public bool setPageNumber(int p)
		{
			// Pages are numbered from 1.
			if (p>=1 && p<=maxPages) 
			{
				currentPageNumber=p;
				updatePage();
				updateCanvas();
				return true;
			}
			else return false;
		}

		/// <summary>
		/// Adds an area to the list of areas defined as detail (repeatable).
		/// </summary>
		/// <param name="a"></param>
		public void addArea(RArea a)
		{
			// Detail areas keep the order added. Name lookups, group footer matching and
			// linked-area printing walk this list in that order.
			areas.addElement(new RAreaProp(a));
		}

		/// <summary>
		/// When previewing, sets the number of pages to preview at a time. Default is 1.
		/// </summary>
		/// <param name="p"></param>
		public void setShowPages(int p)
		{
			showPages=p;
			updateCanvas();
		}

		/// <summary>
		/// Gets the number of pages that are being shown at a time.
		/// </summary>
		/// <returns></returns>
		public int getShowPages()
		{
			return showPages;
		}

		private void drawAreaBackground(RArea a)
		{
			System.Drawing.Color back=a.getBackground();

			RPicture backImage=a.getBackgroundImage();
			// The fill rectangle is added only when the area background differs from the page
			// background. It is inset by a third of each margin.
			if (!back.Equals(mPageBackground)) 
			{
				RRectangle r=new RRectangle();
				r.x=a.x + a.marginLeft/3;
				r.y=a.y + a.marginTop/3;
				r.width=a.width - a.marginLeft/3 - a.marginRight/3;
				r.height=a.height - a.marginTop/3 - a.marginBottom/3;
				r.Style=null;
				r.fillColor=back;
				r.fill=true;
				r.selectable=false;
				RObjectInstance oi=new RObjectInstance(r.x,r.y,r,null, areaRepetitionId);
				currentPage.addObjectInstance(oi,false,pageGraphics1);
			}

			if (backImage!=null) 
			{
				// The image is placed from the cursor, not from a.x and a.y.
				RObjectInstance oi=new RObjectInstance(currentX + backImage.x + a.marginLeft,currentY + backImage.y + a.marginTop,backImage,null, areaRepetitionId);
				currentPage.addObjectInstance(oi,false,pageGraphics1);
			}
		}
		private void drawGridInternal(RAreaProp p)
		{
			//The size of the area we are printing is calculated after printAreaContents, so
			//here the height of the area is already set...
			if (p.topY!=0) //avoid drawing the grid if we are not printing the area...
			{
				if (p.area.getGrid()!=null)
				{
					double[] gr=p.area.getGrid();
					for (int i=0;i<gr.GetLength(0);i++) 
					{
						RLine line=new RLine();
						line.selectable=false;
						line.lineDirection=RLine.VERTICAL;
						line.x=gr[i] + p.area.marginLeft;
						line.y=p.area.marginTop;
						line.width=0;
						line.height=p.bottomY - p.topY - p.area.marginTop;

						line.Style=p.area.getGridStyle();
						RObjectInstance oi=new RObjectInstance(line.x + p.x, line.y + p.topY, line,null,areaRepetitionId);
						currentPage.addObjectInstance(oi,false,pageGraphics1);
					}
				}
				// The page frame is one rectangle around all repetitions on the page, inset by a
				// third of the margins.
				if (p.area.getFrameType()==RArea.FRAME_PAGE) 
				{
					RRectangle r=new RRectangle();
					r.x=p.area.marginLeft/3;
					r.y=p.area.marginTop/3;
					r.selectable=false;
					r.width=p.area.width - p.area.marginLeft/3 - p.area.marginRight/3;
					r.height=p.bottomY- p.topY - p.area.marginTop/3 - p.area.marginBottom/3;
					r.Style=p.area.getFrameStyle();
					RObjectInstance oi=new RObjectInstance(r.x + p.x, r.y + p.topY, r,null, areaRepetitionId);
					currentPage.addObjectInstance(oi,false,pageGraphics1);
				}
				if (p.area.getFrameType()==RArea.FRAME_PAGE_NO_TOP) 
				{
					// Left

					RLine lineLeft=new RLine();
					lineLeft.x=p.area.marginLeft/3;
					lineLeft.y=p.area.marginTop/3;
					lineLeft.selectable=false;
					lineLeft.width=0;
					lineLeft.height=p.bottomY - p.topY - p.area.marginTop/3 - p.area.marginBottom/3;
					lineLeft.Style=p.area.getFrameStyle();
					RObjectInstance oiLeft=new RObjectInstance(lineLeft.x + p.x, lineLeft.y + p.topY, lineLeft, null, areaRepetitionId);
					currentPage.addObjectInstance(oiLeft,false,pageGraphics1);

					// Right

					RLine lineRight=new RLine();
					lineRight.x=p.area.marginLeft/3 + p.area.width - p.area.marginLeft/3 - p.area.marginRight/3;
					lineRight.y=p.area.marginTop/3 ;
					lineRight.width=0;
					lineRight.selectable=false;
					lineRight.height=p.bottomY - p.topY - p.area.marginTop/3 - p.area.marginBottom/3;
					lineRight.Style=p.area.getFrameStyle();
					RObjectInstance oiRight=new RObjectInstance(lineRight.x + p.x, lineRight.y + p.topY, lineRight, null, areaRepetitionId);
					currentPage.addObjectInstance(oiRight,false,pageGraphics1);

					// Bottom

					RLine lineBottom=new RLine();
					lineBottom.x=p.area.marginLeft/3;
					lineBottom.selectable=false;
					lineBottom.y=p.bottomY - p.topY + p.area.marginTop/3 - p.area.marginTop/3 - p.area.marginBottom/3;
					lineBottom.width=p.area.width - p.area.marginLeft/3 - p.area.marginRight/3;
					lineBottom.height=0;
					lineBottom.Style=p.area.getFrameStyle();
					RObjectInstance oiBottom=new RObjectInstance(lineBottom.x + p.x, lineBottom.y + p.topY, lineBottom, null, areaRepetitionId);
					currentPage.addObjectInstance(oiBottom,false,pageGraphics1);
				}
			}
		}
		private void drawGrid()
		{
			for (int i=0;i<areas.size();i++) 
			{
				RAreaProp p=(RAreaProp) areas[i];
				drawGridInternal(p);
			}
		}

		private void drawBackground()
		{
			// The page background, like the page frame, is drawn only when all four margins are
			// positive.
			if (marginTop<=0) return;
			if (marginBottom<=0) return;
			if (marginLeft<=0) return;
			if (marginRight<=0) return;
			if (mPageBackgroundArea!=null) 
			{
				currentX=marginLeft;
				currentY=marginTop;
				currentMaxY=marginTop;
				// Covers the page less a third of each margin: A4 with 2 cm margins gives x 0.667
				// and width 19.667.
				mPageBackgroundArea.x=marginLeft/3;
				mPageBackgroundArea.y=marginTop/3;
				mPageBackgroundArea.width=mPageWidthCM - (marginLeft/3 + marginRight/3);
				mPageBackgroundArea.height=mPageHeightCM - (marginTop/3 + marginBottom/3);
				if (debug) Console.WriteLine("Printing background : "+mPageBackgroundArea.getName());
				printAreaInternal(mPageBackgroundArea);
				// The cursor is reset afterwards so the background does not push page content
				// down.
				currentX=marginLeft;
				currentY=marginTop;
				currentMaxY=marginTop;
			}
			
			
			if (mPageBackgroundImage!=null) 
			{
				RObjectInstance oi=new RObjectInstance(mPageBackgroundImage.x,mPageBackgroundImage.y,mPageBackgroundImage,null, areaRepetitionId);
				currentPage.addObjectInstance(oi,false,pageGraphics1);
			}
		}
		private void drawPageFrame()
		{
			if (marginTop<=0) return;
			if (marginBottom<=0) return;
			if (marginLeft<=0) return;
			if (marginRight<=0) return;
			if (frameStyle==null) return;

			RRectangle r=new RRectangle();
			r.selectable=false;
			r.x=marginLeft/3;
			// A non-zero frame margin replaces the third-of-margin inset on both sides: 1 cm on A4
			// gives x 1 and width 19.
			if (pageFrameHorizontalMargin!=0) r.x=pageFrameHorizontalMargin;
			r.y=marginTop/3;
			if (pageFrameVerticalMargin!=0) r.y=pageFrameVerticalMargin;
			r.width=mPageWidthCM - (marginLeft/3 + marginRight/3);
			if (pageFrameHorizontalMargin!=0) r.width=mPageWidthCM - (pageFrameHorizontalMargin*2);
			r.height=mPageHeightCM - (marginTop/3 + marginBottom/3);
			if (pageFrameVerticalMargin!=0) r.height=mPageHeightCM - (pageFrameVerticalMargin*2);
			r.Style=frameStyle;
			RObjectInstance oi=new RObjectInstance(r.x,r.y,r,null, areaRepetitionId);
			currentPage.addObjectInstance(oi,false,pageGraphics1);

		}

		/// <summary>
		/// Starts a new page. Shows the page header, if any.
		/// </summary>
		/// <param name="reportBreak"></param>

		private void pageBreak(bool reportBreak)
		{
			// Runs in this order: footer of the finished page, its grid and frame, PDF and image
			// output, DHTML flush, then the new page with background, cursor reset and header.
			// reportBreak skips the footer and header, because endReportInternal already printed
			// the footer, and restarts [Page] numbering.
			if (!reportBreak) //print page footer
			{
				if (pageFooter!=null) 
				{
					//Adjust y position for the page footer
					currentX=marginLeft;
					// The footer sits at the page bottom unless content already reaches lower;
					// then it goes 0.2 cm below the content. A4 height 29.7, bottom margin 2 and
					// footer 0.767 give 26.933.
					double footerY=mPageHeightCM-marginBottom-pageFooter.height;
					if (footerY>currentMaxY) currentMaxY=footerY;
					else currentMaxY=currentMaxY + 0.2;
					if (debug) 
					{
						Console.WriteLine("Page break, page footer : "+pageFooter.getName());
						Console.WriteLine("Y = "+currentMaxY);
					}
					printArea(pageFooter);
				}
			}
			drawGrid();
			drawPageFrame();
			
			try 
			{
					if (pdfLayer!=null) pdfLayer.newPage();
			}
			catch (Exception e) 
			{
				Console.WriteLine("Error creating new PDF page: " + e.Message);	
			}

			// Each page image is saved as the file name plus page number and format, as
			// report3.png for page 3.
			if (imageFile!=null && imageFile.Length>0) saveToImageFile(imageFile + currentPageNumber + "." + imageFormat, pageImage1);

			//DHTML LAYER...
			if (DHtmlLayer!=null) 
			{
				if (HTMLPages) 
				{
					sHTML[currentPageNumber]=sHTML[currentPageNumber] + DHtmlLayer.getOutput();
				}
				else {
					sHTML[1]=sHTML[1] + DHtmlLayer.getOutput();
				}
				//OK, now also discard this page
				DHtmlLayer.newPage(HTMLPages);
			}
			
			if (reportBreak) pageSubCounter=0;
			
			currentPage=newPage(bPreview,false);
			page1=currentPage;
			drawBackground();
			currentX=marginLeft;
			currentY=marginTop;
			currentMaxY=marginTop;
			
			for (int i=0;i<areas.size();i++) 
			{
				RAreaProp p=(RAreaProp) areas[i];
				// Cleared so drawGrid on the next page covers only areas printed there.
				p.bottomY=0;
				p.topY=0;
			}
			sHTML[currentPageNumber]=startHTMLPage();
			if (!reportBreak && pageHeader!=null)
			{
				printArea(pageHeader);
				if (debug) Console.WriteLine("Page break, header: "+pageHeader.getName());
			}
		}

		private string startHTMLPage() 
		{
			string retVal="<html>" + newLine();
			retVal=retVal+"<head>" + newLine();
			retVal=retVal+"<meta name=\"GENERATOR\" Content=\"RReport\">" + newLine();
			retVal=retVal+"<title>"+repTitle+"</title>"+newLine();
			retVal=retVal+"</head>" + newLine();
			retVal=retVal+"<BODY topmargin=0 leftmargin=0 BGCOLOR=\"#ffffff\">" + newLine();
			return retVal;
		}
		private string endHTMLPage()
		{
			string retVal="</body>" + newLine();
			retVal=retVal+"</html>" + newLine();
			return retVal;

		}
		//Start writing "AREA" rows while printing 
		//called by printAreaInternal
		private void getRSourceData(RArea a, RSource source)
		{
			// Values are looked up by fieldName, or by name when that is empty; constant objects
			// keep their values.
			if (source!=null)
			{
				for (int j=0;j<a.items.size();j++) 
				{
					RObject field=(RObject)a.items[j];
					string v=field.fieldName;
					if (v.Length==0) v=field.name;
					if (!field.isConstant()) field.setruntimeValue(source.rsource_getData(v));
				}
			}
		}
		private void printAreaSource(RArea a)
		{
			
			// A change in any group-by value, null included, opens a new group. The first record
			// always opens one.
			bool firstGroup=true;
			bool firstPage=true;

			object [] groupValues=new object[a.getGroupByFields().Length];
			
			RSource source=a.getDataSource();
			
			if (source==null) return;
			if (source.rsource_start()) 
			{
				if (debug) Console.Write("Starting data source for : "+a.getName());
				
				while (source.rsource_nextRecord()) 
				{
					if (debug) Console.WriteLine("Got record : "+a.getName());
					getRSourceData(a,source);
					//Check for breaks...
					for (int g=0;g<a.getGroupByFields().Length;g++) 
					{
						object val=source.rsource_getData((a.getGroupByFields())[g]);
						if (val!=null && !val.Equals(groupValues[g])) firstGroup=true;
						if (val==null && groupValues[g]!=null) firstGroup=true;
						groupValues[g]=val;
					}
					
					//in first iteration all groups are considered first...
					if (firstGroup) 
					{
						//print group footer if this is not the first group...
						if (!firstPage && a.getGroupFooterArea()!=null) printArea(a.getGroupFooterArea());
						
						//make sure we start at the top of area...
						a.resetInstances();
						
						//print group header if any...
						if (a.getGroupHeaderArea()!=null) 
						{
							getRSourceData(a.getGroupHeaderArea(),source);
							printArea(a.getGroupHeaderArea());
						}
						
					}
					if (debug) Console.WriteLine("Printing : "+a.getName());
					this.printAreaInternal(a);
					firstPage=false;
					firstGroup=false;
					
					
					//get the data for the next iteration... only the FIRST time
					//so we can check if we must close a group...
					if (a.getGroupFooterArea()!=null) getRSourceData(a.getGroupFooterArea(),source);
				}
				
				//print the last group footer if any...
				if (!firstPage && a.getGroupFooterArea()!=null) printArea(a.getGroupFooterArea());
				source.rsource_end();
			}
		}


		/// <summary>
		/// Prints an area on the page. Shows all areas with the same name on consecutive positions.
		/// </summary>
		/// <param name="a"></param>
		public void printArea(RArea a) 
		{
			if (debug) Console.WriteLine("printArea method : "+a.getName());
			// Once printing is cancelled every printArea does nothing until prepare resets the
			// flag.
			if (printingCancelled) return;
			if (a.getDataSource()!=null) printAreaSource(a);
			else printAreaInternal(a);	
		}

		/// <summary>
		/// Get the generated HTML (if DHTML is active).
		/// </summary>
		/// <returns></returns>
		public string getHTML()
		{
			return sHTML[1];
		}

		/// <summary>
		/// Sets the output to create one HTML page per report page
		/// </summary>
		/// <param name="b"></param>
		public void setHTMLPages(bool b)
		{
			HTMLPages=b;
		}

		/// <summary>
		/// Get the HTML representation of the page given.
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public string getHTMLPage(int p)
		{
			if (p<=maxPages && p>0) return sHTML[p];
			return "";
		}
		
		/// <summary>
		/// Resets all object instances of the areas, so they can start from
		/// the beginning of the area
		/// </summary>
			
		private void resetReportInstances()
		{
			for (int i=0;i<areas.size();i++) ((RAreaProp) areas.elementAt(i)).area.resetReportInstances();
		}

		/// <summary>
		/// Resets all object instances of the areas, so they can start from
		/// the begining of the area
		/// </summary>
		private void resetPageInstances()
		{
			for (int i=0;i<areas.size();i++) ((RAreaProp) areas.elementAt(i)).area.resetPageInstances();
		}



		/// <summary>
		/// The other printArea method is actually a protection method we don't want this one to be external...
		/// </summary>
		/// <param name="a"></param>
		private void printAreaInternal(RArea a) 
		{
			// With newPage set, each repetition after the first starts a page; the four header and
			// footer areas are never broken this way.
			if (a.newPage && a.repetition>0 && !a.Equals(pageHeader) 
				&& !a.Equals(pageFooter) && !a.Equals(reportHeader) && !a.Equals(reportFooter)) 
			{
				if (debug) Console.WriteLine("Page break");
				pageBreak(false);
			}
			if (debug) Console.WriteLine("Printing area : "+a.getName());
			double new_offset=0;
			double forceY=-1;
			// Consecutive prints of one area fill its columns left to right at the same Y, then
			// start a new row. Each column is the printable width divided by columns: A4 with 2 cm
			// margins and 2 columns shifts column 2 by 8.5 cm.
			if (!a.Equals(lastPrintedArea)) lastPrinterAreaColumn=1;
			else 
			{
				lastPrinterAreaColumn++;
				if (lastPrinterAreaColumn>a.columns) lastPrinterAreaColumn=1;
				else forceY=a.y;
				new_offset=(mPageWidthCM-(marginLeft + marginRight))/ a.columns;
				new_offset=new_offset * (lastPrinterAreaColumn-1);
			}
			
			a.repetition++;
			areaRepetitionId++;
			
			// The first print stores the designed height; later prints restore it, because
			// printing may have grown a.height.
			if (a.layoutHeight==-1) a.layoutHeight=a.height;
			else a.height=a.layoutHeight;
			// Meeting the report header again means another report follows in the same output.
			// Repetition counts reset, footers close the previous report and page numbering
			// restarts.
			if (a.Equals(reportHeader)) 
			{
				//IS THIS THE REAL REPORT HEADER?...
				if (reportStarted) 
				{
					
					for (int j=0;j<areas.size();j++) ((RAreaProp)areas.elementAt(j)).area.repetition=0;
					if (debug) Console.WriteLine("End report, page break");
					this.endReportInternal();
					this.pageBreak(true);
				}
				reportStarted=true;
			}
			if (a.getListener()!=null) 
			{
				a.getListener().beforePrintingArea(a);
			}
			int position=a.AreaPosition;
			// isEvaluationVersion always returns true. Once dNumber passes 60, only the report and
			// page footers still print; prepare resets dNumber only for previews.
			if (!a.Equals(reportFooter) && !a.Equals(pageFooter) && isEvaluationVersion() && dNumber>60) return;
			dNumber++;

			// UNDER continues below the area's own last repetition until its reference prints
			// again, then restarts below the reference. NEXT, or no reference, goes below the
			// lowest printed point. RIGHT sits beside the reference at its top.
			if (a.Reference!=null && position==POSITION_UNDER && !a.NewReference) 
			{
				//keep the same Y as the previous area
				currentY=a.y + a.height;
				currentX=a.x;
			}
			if (a.Reference!=null && position==POSITION_UNDER && a.NewReference) 
			{
				//we are starting again, add the height...
				//keep the bottom position Y
				currentY=a.Reference.y + a.Reference.height + a.verticalTab;
				currentX=a.Reference.x +a.horizontalTab;
				a.NewReference=false;
			}

			if (a.Reference==null || position==POSITION_NEXT) 
			{
				currentY=currentMaxY + a.verticalTab;
				currentX=marginLeft + a.horizontalTab;
			}
			
			if (a.Reference!=null && position==POSITION_RIGHT) 
			{
				currentX=a.Reference.x+ a.Reference.width + a.horizontalTab;
				currentY=a.Reference.y + a.verticalTab;
			}

			
			currentX=currentX + new_offset;

			if (debug) 
			{
				Console.WriteLine("Area "+a.getName()+" position is "+currentX+" , "+currentY);
			}
			if (forceY>-1) currentY=forceY;
			double h=0;
			if (pageFooter!=null) h=pageFooter.height;
			// The area needs the larger of its designed height and what its expandable fields
			// need. If that would cross the top of the page footer, a page break comes first. The
			// page footer and background are never moved this way.
			double height=calculateRequiredHeight(a);

			if (a.height>height) height=a.height;
			if (!a.Equals(pageFooter) && !a.Equals(mPageBackgroundArea) && currentY+height>=mPageHeightCM-marginBottom - h)
			{
				if (debug) 
				{
					Console.WriteLine("Current Y ="+currentY);
					Console.WriteLine("Area h =" + a.height+" required height "+height);
					Console.WriteLine("Page footer position =" + (mPageHeightCM-marginBottom - h));
				}
				pageBreak(false);
				currentY=currentMaxY + a.verticalTab;
				//print repeating header...
				//Add it to the current page!...
				if (a.getHeaderArea()!=null) 
				{
					if (debug) Console.WriteLine("Print header area for : "+a.getName()+" "+a.getHeaderArea().getName());
					// The repeating header goes on the new page before the area.
					printArea(a.getHeaderArea());
					currentY=currentMaxY + a.verticalTab;
					currentX=marginLeft + a.horizontalTab;
				} 
			}
			a.x=currentX;
			a.y=currentY;
			drawAreaBackground(a);
			a.addInstance(new RAreaInstance(areaRepetitionId));
			printAreaContents(a);

			if (currentMaxY<a.y + a.height) currentMaxY=a.y + a.height;

			if(a.getFrameType()==RArea.FRAME_AREA) 
			{
				RRectangle r=new RRectangle();
				r.selectable=false;
				r.x=a.x+a.marginLeft/3;
				r.y=a.y+a.marginTop/3;
				r.width=a.width-a.marginLeft/3-a.marginRight/3;
				r.height=a.height-a.marginTop/3-a.marginBottom/3;
				r.Style=a.getFrameStyle();
				RObjectInstance oi=new RObjectInstance(r.x,r.y,r,null, areaRepetitionId);
				currentPage.addObjectInstance(oi,false,pageGraphics1);
			}
			
			//check for grid and linked areas...
			for (int i=0;i<areas.size();i++) 
			{
				RAreaProp row=(RAreaProp) areas[i];
				// Areas positioned against this one restart from it on their next print.
				if (row.area.Reference!=null && row.area.Reference.Equals(a)) row.area.NewReference=true;
				if (row.area.Equals(a)) 
				{	
					if (row.topY==0) //start printing!!
					{
						row.x=a.x;
						row.topY=a.y;
					}
					else 
					{
						// Horizontal grid lines separate repetitions, so none is drawn above the
						// first one on a page.
						if (row.area.getHorizontalGrid()) 
						{
							RLine line=new RLine();
							line.selectable=false;
							line.x=row.area.marginLeft/3;
							line.y=0;
							line.width=a.width - row.area.marginLeft/3 - a.marginRight/3;
							line.height=0;
							line.Style=row.area.getGridStyle();
							RObjectInstance oi=new RObjectInstance(line.x + a.x, line.y + a.y, line,null, areaRepetitionId);
							currentPage.addObjectInstance(oi,false,pageGraphics1);
						}
					}
					row.bottomY=a.y+a.height;
				}
			}
			
			// Putting the page header right after the report header places it on the first page
			// below the report header.
			if (a.Equals(reportHeader) && pageHeader!=null) 
			{
				if (debug) Console.WriteLine("Print header area after report header: "+pageHeader.getName());
				printArea(pageHeader);
			}
			//Force a full page break if the area contains a page break in the last column...
			//(feature provided for RReport 1.0.8, for Invoice generation...)
			if (currentPage.finishPage && !a.Equals(pageFooter)) 
			{
				// An area that marked the page finished forces the break right after it.
				pageBreak(false);

			}
			//print the linked areas inmediatelly
			for (int i=0;i<areas.size();i++) 
			{
				// Linked areas print right after each print of their master, recursively through
				// printArea.
				RAreaProp p=(RAreaProp) areas.elementAt(i);
				if (p.area.getLinkedArea()!=null && p.area.getLinkedArea().Equals(a)) 
				{
					if (debug) Console.WriteLine("Printing nested area: "+p.area.getName());
					printArea(p.area);
				}
			}
			lastPrintedArea=a;
		}

		private string newLine() 
		{
			char nl=(char)10;
			char cr=(char)13;
			// CR followed by LF.
			return ""+cr+nl;
		}
		private void endReportInternal() 
		{
			if (reportFooter!=null) 
			{

					printArea(reportFooter);
			}
			if (pageFooter!=null) 
			{
				currentX=marginLeft;
				// The last page footer is pinned to the page bottom, whatever is above it.
				currentMaxY=mPageHeightCM-marginBottom-pageFooter.height;
				printArea(pageFooter);
			}
			
			resetReportInstances();		
			drawGrid();
			drawPageFrame();
		}

		/// <summary>
		/// Finixhes all the actions to be done when a report is completed, closing all the streams
		/// and printing de output. Do not call this method when using the report in a preview.
		/// </summary>
		public void endReport() 
		{
			if (printingCancelled) return;
			endReportInternal();
			
			// [Pages] can be filled only now that the page count is known.
			printDelayedItems();
			if (bPreview && !useSystemPreviewWindow) 
			{
				currentPageNumber=1;
				this.updatePage();
			}

			//Create the PDF even if output is the printer.
			if (pdfLayer!=null) pdfLayer.close();//for printing EXCEL and PDF simultaneously...
			if (imageFile!=null && imageFile.Length>0) 
			{
				saveToImageFile(imageFile + currentPageNumber + "." + imageFormat, pageImage1);
			}
			//End DHTML SUPPORT
			//See if there is something left in the DHTML layers
			string e="";

			if (DHtmlLayer!=null) e=DHtmlLayer.getOutput();
			// With HTMLPages, the closing tags go on the last page; otherwise on the single
			// collected page.
			if (HTMLPages)
				sHTML[maxPages]=sHTML[maxPages]+e + endHTMLPage();
			else
				sHTML[1]=sHTML[1] + e + endHTMLPage();

			// Sent to the printer only when printing is not disabled and no preview is shown.
			if (disabledPrinting==false && bPreview==false) printNow();
			
			for (int j=0;j<areas.size();j++) 
			{
				RAreaProp p=(RAreaProp) areas.elementAt(j);
				if (p.area.getDataSource()!=null) p.area.getDataSource().rsource_finalize();
			}
		}

		/// <summary>
		/// Adds the objects of an area to the current page, replacing the special values.
		/// </summary>
		/// <param name="a"></param>
		private void printAreaContents(RArea a)
		{
			RObject o;
			RObjectInstance oi;
			double maxX=currentX;
			double maxY=currentY;
			object val;
			bool delayed=false;
			for (int i=0;i<a.items.size();i++) 
			{
				o=(RObject)a.items[i];
				o.area=a;
				delayed=false;
				val=o.getruntimeValue();
				if (val==null) val=o.getdefaultValue();
				//replace the current date
				if (o.isConstant() && val!=null && dateFormat!=null && dateFormat.Length>0 && val is string) 
				{
					string today=System.DateTime.Now.ToString(dateFormat);
					val=replaceStr((string)val,"[Date]",today);
				}
				//replace the page number in page headers and footers
				if (a.Equals(pageHeader) || a.Equals(pageFooter)) 
				{
					if (val!=null && val is string) 
					{
						// [Page] counts pages since the last report break. [Pages] holds the item
						// back until printDelayedItems knows the total.
						string s=replaceStr((string)val,"[Page]",""+pageSubCounter);
						//the number of pages is only known at the end of the report
						if (s.IndexOf("[Pages]")>=0) delayed=true;
						val=s;
					}
				}
				if (o is RField) 
				{
					RField field=(RField)o;
					// Strings starting with "=" are expressions, evaluated with the field's own
					// total scope.
					if (field.evaluateExpression && val!=null && val is string && ((string)val).IndexOf("=")==0) 
					{
						evaluator.totalFunctionsScope=field.totalFunctionsScope;
						val=evaluator.evaluate((string)val,this,a);
					}
				}
				if (o is RGraph) 
				{
					if (val!=null && val is string) 
					{
						// A graph value is "label=expression" pairs separated by ";". Each
						// expression is evaluated and stored back as text.
						string[,] data=Util.stringToArray2D((string)val,";","=");
						if (data!=null) 
						{
							for (int p=0;p<data.GetLength(0);p++) 
							{
								if (data.GetLength(1)==2) data[p,1]=evaluator.evaluate("="+data[p,1],this,a).ToString();
							}
						}
						val=data;
					}
				}
				oi=new RObjectInstance(currentX + o.x + a.marginLeft,currentY + o.y + a.marginTop,o,val,areaRepetitionId);
				currentPage.addObjectInstance(oi,delayed,pageGraphics1);
				a.getInstance().addObjectInstance(oi);
				if (currentPage.currentX>maxX) maxX=currentPage.currentX;
				if (currentPage.currentY>maxY) maxY=currentPage.currentY;
			}
			// The area grows to cover its objects plus the right and bottom margins. Objects
			// reaching 12 cm right of the area's start, with marginRight 0.5, make it at least
			// 12.5 wide.
			if (a.width<maxX - currentX + a.marginRight) a.width=maxX - currentX + a.marginRight;
			if (a.height<maxY - currentY + a.marginBottom) a.height=maxY - currentY + a.marginBottom;
		}

		/// <summary>
		/// Calculates the height needed by the expandable multiline fields of the area.
		/// </summary>
		/// <param name="a"></param>
		/// <returns></returns>
		private double calculateRequiredHeight(RArea a)
		{
			// Returns centimetres: the lowest bottom among visible fields that are both Expand and
			// multiLine. Other objects do not count, so 0 means none applies.
			double required=0;
			for (int i=0;i<a.items.size();i++) 
			{
				RObject o=(RObject)a.items[i];
				o.area=a;
				if (o is RField) 
				{
					RField field=(RField)o;
					if (field.Expand && field.multiLine && field.isVisible()) 
					{
						object val=o.getruntimeValue();
						if (val==null) val=o.getdefaultValue();
						// The field's convertToPixels uses this resolution, so it must be set
						// first.
						o.resolution=mResolution;
						double h=field.calculateRequiredHeight(pageGraphics1,o.x * mResolution,o.y * mResolution,val);
						if (o.y + h>required) required=o.y + h;
					}
				}
			}
			return required;
		}

		private void updateCanvasSize()
		{
		}

		private void updateCanvas()
		{
			updateCanvasSize();
			PreviewCanvas.pages=showPages;
			if (showPages==1) 
			{
				page1.printAtX=0;
				page1.printAtY=0;
			}
			PreviewCanvas.refreshImages();
			createInternalImages();
		}

		/// <summary>
		/// Sets the scale of the preview (between 0.25 and 2).
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public bool setScale(double s)
		{
			if (s>=0.25 && s<=2) 
			{
				currentScale=s;
				updateCanvas();
				return true;
			}
			else return false;
		}

		/// <summary>
		/// Gets the scale of the preview.
		/// </summary>
		/// <returns></returns>
		public double getScale()
		{
			return currentScale;
		}

		/// <summary>
		/// Exports the generated pages to a PDF file.
		/// </summary>
		/// <param name="f"></param>
		public void exportPDF(string f)
		{
			PDFLayer pdf;
			try 
			{
				// Re-renders the stored pages, so discardPagesInmediatelly must be off. A creation
				// error is logged and rethrown.
				pdf=new PDFLayer(f,mPageWidth,mPageHeight,getTitle());
				PDFLayer.fontsDirectory=pdfFontsDirectory;
			}
			catch (Exception e) 
			{
				Console.WriteLine("Error creating PDF Document: "+e.Message);
				throw e;
			}
			for (int i=0;i<maxPages;i++) 
			{
				pdf.newPage();
				RPage page=(RPage)Pages.elementAt(i);
				page.exportPDF(pageGraphics1,pdf);
			}
			pdf.close();
		}

		/// <summary>
		/// Prints the items that need the total number of pages.
		/// </summary>
		private void printDelayedItems()
		{
			// Only each page's single delayed item is updated. [Pages] is also replaced in every
			// HTML page.
			for (int i=1;i<=maxPages;i++) 
			{
				if (Pages.size()>=i) 
				{
					RPage page=(RPage)Pages.elementAt(i-1);
					if (page.getDelayedItem()!=null) 
					{
						string v=(string)page.getDelayedItem().mValue;
						page.getDelayedItem().mValue=replaceStr(v,"[Pages]",""+maxPages);
						page.printDelayedItem(pageGraphics1);
					}
				}
				if (bDHTML) sHTML[i]=replaceStr(sHTML[i],"[Pages]",""+maxPages);
			}
		}

		private void pd_BeginPrint(object sender, System.Drawing.Printing.PrintEventArgs ev)
		{
			pageIndex=0;
		}

		private void pd_EndPrint(object sender, System.Drawing.Printing.PrintEventArgs ev)
		{
		}

		/// <summary>
		/// One stored page per callback; HasMorePages stays true until the last one.
		/// </summary>
		private void pd_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs ev)
		{
			if (Pages.size()<=pageIndex) 
			{
				Console.WriteLine("Page "+pageIndex+" not found");
				ev.HasMorePages=false;
			}
			else 
			{
				RPage page=(RPage)Pages.elementAt(pageIndex);
				page.rePrint(ev.Graphics);
				if (pageIndex>=Pages.size()-1) ev.HasMorePages=false;
				else 
				{
					ev.HasMorePages=true;
					pageIndex++;
				}
			}
		}

		/// <summary>
		/// Sends the report to the printer.
		/// </summary>
		/// <returns></returns>
		public bool printPreview()
		{
			printNow();
			return true;
		}

		private void printNow()
		{
			try 
			{
				if (showPrintDialog) 
				{
					if (printDialog==null) 
					{
						printDialog=new System.Windows.Forms.PrintDialog();
						printDialog.AllowPrintToFile=true;
						printDialog.AllowSelection=true;
					}
					printDialog.Document=printDocument;
					// A cancelled dialog also sets printingCancelled, which stops further area
					// printing. Errors are logged, not thrown.
					if (printDialog.ShowDialog()!=System.Windows.Forms.DialogResult.OK) printingCancelled=true;
					if (printingCancelled) return;
				}
				pageIndex=0;
				printDocument.Print();
			}
			catch (Exception e) 
			{
				Console.Write("Error when printing: "+e.Message);
			}
		}

		private void createInternalImages()
		{
			PreviewCanvas.lastPage1=null;
			PreviewCanvas.lastPage2=null;
			pageImage1=null;
			pageImage2=null;
			pageImage1=new System.Drawing.Bitmap(mPageWidth,mPageHeight);
			// The second bitmap exists only when more than one page is shown.
			if (showPages>1) pageImage2=new System.Drawing.Bitmap(mPageWidth,mPageHeight);
			pageGraphics1=System.Drawing.Graphics.FromImage(pageImage1);
			if (pageImage2!=null) pageGraphics2=System.Drawing.Graphics.FromImage(pageImage2);
		}

		/// <summary>
		/// Creates a new page and adds it to the list of pages.
		/// </summary>
		/// <param name="preview"></param>
		/// <param name="firstPage"></param>
		/// <returns></returns>
		protected RPage newPage(bool preview, bool firstPage)
		{
			// The shared bitmap is cleared to white for each page. With discardPagesInmediatelly
			// set, pages are not kept, so page navigation, exportPDF and printing find nothing in
			// Pages.
			currentPageNumber++;
			pageSubCounter++;
			maxPages++;
			resetPageInstances();
			if (pageImage1==null) 
			{
				pageImage1=new System.Drawing.Bitmap(mPageWidth,mPageHeight);
				pageGraphics1=System.Drawing.Graphics.FromImage(pageImage1);
			}
			RPage page=new RPage(mPageWidth,mPageHeight,mResolution,pdfLayer,DHtmlLayer);
			using (System.Drawing.SolidBrush white=new System.Drawing.SolidBrush(System.Drawing.Color.White)) 
			{
				pageGraphics1.FillRectangle(white,new System.Drawing.Rectangle(0,0,mPageWidth,mPageHeight));
			}
			if (!discardPagesInmediatelly) Pages.addElement(page);
			return page;
		}

		private void updatePage()
		{
			// currentPageNumber counts from 1; Pages is indexed from 0.
			if (currentPageNumber>0) page1=(RPage)Pages.elementAt(currentPageNumber-1);
		}


		/// <summary>
		/// Prepares the report to receive objects, create output streams, fonts and everything
		/// needed.
		/// </summary>
		public bool prepare()
		{
			// The print document exists only when printing is enabled or a preview is shown.
			if (disabledPrinting==false || bPreview) 
			{
				printDocument = new System.Drawing.Printing.PrintDocument();
				printDocument.DocumentName=getTitle();
				printDocument.PrintPage+=new System.Drawing.Printing.PrintPageEventHandler(this.pd_PrintPage);
				printDocument.BeginPrint+=new System.Drawing.Printing.PrintEventHandler(this.pd_BeginPrint);
				printDocument.EndPrint+=new System.Drawing.Printing.PrintEventHandler(this.pd_EndPrint);

				// Set some variables needed later.
				pageIndex = 0;

				if (getOrientation()==ORIENTATION_HORIZONTAL) printDocument.DefaultPageSettings.Landscape=true;
				bool found=false;
				for (int i = 0; i < printDocument.PrinterSettings.PaperSizes.Count; i++)
				{
					System.Drawing.Printing.PaperSize ps = printDocument.PrinterSettings.PaperSizes[i];
					System.Console.WriteLine("paper size= " + ps.PaperName + " " + ps.Width + " , " + ps.Height);
					//A4 size
					if (mPageWidthCM==21.0 && mPageHeightCM==29.7 && ps.Kind == System.Drawing.Printing.PaperKind.A4) found=true;
					if (mPageWidthCM==29.7 && mPageHeightCM==42.0 && ps.Kind == System.Drawing.Printing.PaperKind.A3) found=true;
					if (mPageWidthCM==42.0 && mPageHeightCM==59.4 && ps.Kind == System.Drawing.Printing.PaperKind.A2) found=true;
					if (mPageWidthCM==21.59 && mPageHeightCM==27.94 && ps.Kind == System.Drawing.Printing.PaperKind.Letter) found=true;
					if (mPageWidthCM==21.59 && mPageHeightCM==33.02 && ps.Kind == System.Drawing.Printing.PaperKind.Folio) found=true;
					if (mPageWidthCM==21.59 && mPageHeightCM==35.56 && ps.Kind == System.Drawing.Printing.PaperKind.Legal) found=true;
					if (mPageWidthCM==18.415 && mPageHeightCM==26.67 && ps.Kind == System.Drawing.Printing.PaperKind.Executive) found=true;
					if (found) 
					{
						printDocument.DefaultPageSettings.PaperSize=ps;
						Console.WriteLine("Selected paper size= " + ps.PaperName + " " + ps.Width + " , " + ps.Height);
						break;
					}
				}
				if (!found) 
				{
					Console.WriteLine("Selecting custom size");
					System.Drawing.Printing.PaperSize pd=new System.Drawing.Printing.PaperSize("Custom",(int)((mPageWidthCM/2.54) * 100),(int)((mPageHeightCM/2.54) * 100) );

					printDocument.DefaultPageSettings.PaperSize=pd;
				}
				
				// Margins are also in hundredths of an inch: 2 cm gives 78.
				printDocument.DefaultPageSettings.Margins=new System.Drawing.Printing.Margins(
					(int)((marginLeft/2.54)*100),
					(int)((marginRight/2.54)*100),
					(int)((marginTop/2.54)*100),
					(int)((marginBottom/2.54)*100));
				
			}

			// State from an earlier run is cleared, so the same Report can be prepared again.
			areaRepetitionId=0;

			Pages.removeAllElements();

			reportStarted=false;
			printingCancelled=false;
			currentPageNumber=0;
			pageSubCounter=0;
			currentScale=1;
			currentSeveralPagesScale=1;
			maxPages=0;

			
			string[] s=new string[4];
			
			s[0]= "You are running an evaluation version of RReport.";
			s[1]= "";
			s[2]= "Please, send an e-mail to registration@reportvendor.example";
			s[3]= "for registration.";

			if (bPreview && isEvaluationVersion()) dNumber=0;
				
			 
			sHTML[1]=startHTMLPage();
			DHtmlLayer=null;
			if (bDHTML) 
			{
				DHtmlLayer=new SELTANIA.RReport.DHTMLLayer(mPageWidth, mPageHeight);
				DHtmlLayer.imagesDirectory=exportDirectory;
				DHtmlLayer.imagesFormat=exportImagesFormat;
				DHtmlLayer.imagesHTMLPrefix=imagesHTMLPrefix;
			}
			pdfLayer=null;
			// A PDF that cannot be created is logged, and the report goes on without PDF output.
			if (PDFFile!=null && PDFFile.Length>0) 
			{
				try 
				{
					pdfLayer=new SELTANIA.RReport.PDFLayer(PDFFile,mPageWidth, mPageHeight, getTitle());
					PDFLayer.fontsDirectory=pdfFontsDirectory;
				}
				catch (Exception e) 
				{
					pdfLayer=null;
					Console.WriteLine("Error creating PDF Document: "+e.Message);
				}
			}
			
			updateCanvasSize();
			resetReportInstances();
			// The first page exists before any area prints. The report header prints the page
			// header itself right after.
			currentPage=newPage(bPreview,true);
			page1=currentPage;
			if (currentPage==null) 
			{
				printingCancelled=true;
				return false;
			}
			drawBackground();


			currentMaxY=marginTop;
			currentX=marginLeft;
			currentY=marginTop;

			if (reportHeader!=null) printArea(reportHeader);
			else 
			{
				if (pageHeader!=null) printArea(pageHeader);
			}

			return true;
		}

		/// <summary>
		/// Sets the page header area, printed at the beginning of every page.
		/// </summary>
		/// <param name="area"></param>
		public void setPageHeader(RArea area)
		{
			pageHeader=area;
			if (area!=null) area.setAreaType(RArea.AREA_PAGE_HEADER);
		}

		/// <summary>
		/// Sets the page footer area, printed at the end of the page.
		/// </summary>
		/// <param name="area"></param>
		public void setPageFooter(RArea area)
		{
			pageFooter=area;
			if (area!=null) area.setAreaType(RArea.AREA_PAGE_FOOTER);
		}
		/// <summary>
		/// Sets the report header area. The report header area is printed at the beginning of the report,
		/// or after each page break defined by the page footer area or by the report footer area.
		/// </summary>
		/// <param name="area"></param>
		public void setReportHeader(RArea area)
		{
			reportHeader=area;
			if (area!=null) area.setAreaType(RArea.AREA_REPORT_HEADER);
		}
		/// <summary>
		/// Sets the report footer. Printed at the end of the report.
		/// </summary>
		/// <param name="area"></param>
		public void setReportFooter(RArea area)
		{
			reportFooter=area;
			if (area!=null) area.setAreaType(RArea.AREA_REPORT_FOOTER);
		}
		/// <summary>
		/// Gets the page header of the report.
		/// </summary>
		/// <returns></returns>
		public RArea getPageHeader()
		{
			return pageHeader;
		}
		/// <summary>
		/// Gets the page footer of the report.
		/// </summary>
		/// <returns></returns>
		public RArea getPageFooter()
		{
			return pageFooter;
		}
		/// <summary>
		/// Gets the report header of the report.
		/// </summary>
		/// <returns></returns>
		public RArea getReportHeader()
		{
			return reportHeader;
		}
		/// <summary>
		/// Gets the report footer of the report.
		/// </summary>
		/// <returns></returns>
		public RArea getReportFooter()
		{
			return reportFooter;
		}
		
		/// <summary>
		/// Sets a ReportPreview, to show it automatically when creating the report or showing
		/// the preview.
		/// </summary>
		/// <param name="b"></param>

		public void setPreview(bool b)
		{
			bPreview=b;
		}

		private class RPreview
		{
			public RPage lastPage1=null;
			public RPage lastPage2=null;
			private Report report;
			public int pages=1;//for now

			public RPreview(Report rep)
			{
				report=rep;
			}
			public void refreshImages()
			{
				lastPage1=null;
				lastPage2=null;
			}
		}


		/// <summary>
		/// Per-page extent of a detail area: x and topY of its first repetition on the page,
		/// bottomY of its last. topY 0 means it has not printed on this page yet.
		/// </summary>
		private class RAreaProp
		{
			public double topY=0;
			public double bottomY=0;
			public double x=0;
			public RArea area;
			public RAreaProp(RArea a)
			{
				area=a;
			}
		}
	}
}
