/*
 * Describes one band of a report layout: its kind, size, margins, frame and grid styles, group
 * links, data source and the report objects placed in it. Objects added with add enlarge width and
 * height to enclose them, and importLine sets properties from key/value pairs. Each rendered
 * occurrence is registered through addInstance. It becomes the current instance and is filed into
 * the group, page and report lists according to the area type. Each of those lists has its own
 * reset method.
 */
using System;
using System.Drawing;
using System.Data.Odbc;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace SELTANIA.RReport
{
	public class RArea {
		     		       
			/// <summary>
			/// The area kinds are distinct powers of two, but this class only ever compares
			/// areaType with ==.
			/// </summary>
			public static int AREA_PAGE_FOOTER    = 1;
			public static int AREA_PAGE_HEADER    = 2;
			public static int AREA_GROUP_FOOTER  = 4;
			public static int AREA_GROUP_HEADER  = 8;
			public static int AREA_REPORT_FOOTER = 16;
			public static int AREA_REPORT_HEADER = 32;	    		
			public static int AREA_GROUP_DETAIL  = 64;
			public static int AREA_DETAIL		  = 128;
			public static int AREA_BACKGROUND	  = 256;

			/// <summary>
			/// Values taken by frameType.
			/// </summary>
			public static int FRAME_NONE = 0;
			public static int FRAME_PAGE = 1;
			public static int FRAME_AREA = 2;
			public static int FRAME_PAGE_NO_TOP = 3;

			private double[] gridXs = null;
			private int frameType=FRAME_NONE;

			private RLineStyle frameStyle = new RLineStyle(1, Color.Black,RLineStyle.LINE_NORMAL);
			private RLineStyle gridStyle = new RLineStyle(1, Color.Black,RLineStyle.LINE_NORMAL);
			    		
			public int testRepetitions = 1; 
			public int columns=1;

			public double marginLeft=0, marginRight=0, marginBottom=0, marginTop=0;
			public double verticalTab = 0, horizontalTab=0;

			internal string[] groupBy= new string[0];
			internal RArea groupHeaderArea = null;
			internal RArea groupFooterArea = null;
			internal String groupFooterAreaName = "";
			public RArea Reference = null;
			public bool NewReference = true;
			public int AreaPosition = Report.POSITION_NEXT;

			private String name = "";

			public bool newPage = false;
			internal int repetition=0;
			private RArea linkedArea = null;
			private RArea headerArea = null;
			private System.Drawing.Color mBackground=System.Drawing.Color.White;
			private RPicture mBackgroundImage = null;
			
			
			public double HTMLResolution;
			
			public double x=0;
			public double y=0;
			public double width = 0;
			public double height = 0;
			
			public double layoutHeight = -1;
			
			public Vector items = new Vector();
			
			private bool frame= false;
			
			/// <summary>
			/// New areas are detail areas until setAreaType or an ATYPE line changes that.
			/// </summary>
			internal int areaType = AREA_DETAIL;
			private RSource DataSource;
			
			private RAreaInstance currentInstance=null;
			private Vector groupInstances = new Vector();
		    private Vector pageInstances = new Vector();
		    private Vector reportInstances = new Vector();
			private bool HorizontalGrid=false;
			private RAreaListener listener=null;

			                
			public RArea()
			{		
			}

			public int getAreaType(){
			   return areaType;
			}
			
			public void setAreaType(int b){
			   areaType = b;
			}
			
			public RAreaInstance getInstance(){
			  return currentInstance;
			}
			
			/// <summary>
			/// Every instance becomes the current one. Detail instances go to the page list and
			/// group detail ones to the group list. Any type except background, report
			/// header/footer and page header/footer also goes to the report list, so a detail
			/// instance sits in both the page list and the report list.
			/// </summary>
			internal void addInstance(RAreaInstance i){
			  this.currentInstance = i;
			  if( areaType == AREA_GROUP_DETAIL ) this.groupInstances.addElement(i);
			  if( areaType == AREA_DETAIL ) this.pageInstances.addElement(i);
			  if( !(areaType == AREA_BACKGROUND || areaType == AREA_REPORT_HEADER || 
			      areaType == AREA_REPORT_FOOTER || areaType == AREA_PAGE_FOOTER ||
			      areaType == AREA_PAGE_HEADER) ) this.reportInstances.addElement(i);
			}
			
			public Vector getGroupOfInstances(){ return groupInstances;}
		   public Vector getPageInstances(){ return pageInstances;}
		   public Vector getReportInstances(){ return reportInstances;}
			
			/// <summary>
			/// Clears only the group list; the page and report lists have their own reset methods.
			/// </summary>
			public void resetInstances(){
			    groupInstances.removeAllElements();
		       
			}
			
			public void resetPageInstances(){
			    pageInstances.removeAllElements();
			}
			
			public void resetReportInstances(){
			    reportInstances.removeAllElements();
			}
			
			public void setListener(RAreaListener l){ listener = l;}

			public RAreaListener getListener(){ return listener;}
			public void setName(String n){name=n;}

			public String getName(){return name;}
			public void setGroupByFields(String[] n){groupBy=n;}

			public String[] getGroupByFields(){return groupBy;}
			public void setLinkedArea(RArea a){linkedArea=a;}

			public RArea getLinkedArea(){return linkedArea;}
			public void setHeaderArea(RArea a){headerArea=a;}

			public RArea getHeaderArea(){return headerArea;}
			public void setGroupHeaderArea(RArea a){groupHeaderArea=a;}
			 			

			public RArea getGroupHeaderArea(){return groupHeaderArea;}
			public void setGroupFooterArea(RArea a){groupFooterArea=a;}
			 				

			public RArea getGroupFooterArea(){return groupFooterArea;}

			/// <summary>
			/// Each key is checked on its own against exact upper-case names, and unknown keys are
			/// ignored. Keys parsed with Convert.ToInt32 throw on a value that is not an integer.
			/// NEWPAGE is true for any value except "0". HGRID changes only on exactly "1" or "0".
			/// A blank GRID value clears the grid.
			/// </summary>
			public void importLine(String key, String val)
			{
				if (key.CompareTo("NAME")==0) setName(val);
				if (key.CompareTo("HEIGHT")==0) height = Util.ToDouble(val);
				if (key.CompareTo("WIDTH")==0) width = Util.ToDouble(val);
				if (key.CompareTo("NEWPAGE")==0) newPage = !(val.CompareTo("0")==0);
				if (key.CompareTo("TESTING")==0) testRepetitions = System.Convert.ToInt32(val);
				if (key.CompareTo("COLUMNS")==0) columns = System.Convert.ToInt32(val);
				if (key.CompareTo("FRTYPE")==0) setFrameType( System.Convert.ToInt32(val));
				if (key.CompareTo("FRCOLOR")==0) getFrameStyle().setColor(RObject.convertColor(val));
				if (key.CompareTo("FRSTYLE")==0) getFrameStyle().setType( System.Convert.ToInt32(val));
				// FRWIDTH is read as a double and cast to int, dropping any fraction. GRWIDTH goes
				// through Convert.ToInt32 and needs an integer string.
				if (key.CompareTo("FRWIDTH")==0) getFrameStyle().setWidth( (int)Util.ToDouble(val));

				if (key.CompareTo("HGRID")==0 && val.CompareTo("1")==0) setHorizontalGrid(true);
				if (key.CompareTo("HGRID")==0 && val.CompareTo("0")==0) setHorizontalGrid(false);

				if (key.CompareTo("ATYPE")==0) areaType = System.Convert.ToInt32(val);
				if (key.CompareTo("GRID")==0 && val.Trim().Length>0) setGrid(RObject.convertDoubleList(val));
				if (key.CompareTo("GRID")==0 && val.Trim().Length==0) setGrid(null);
				if (key.CompareTo("GRCOLOR")==0) getGridStyle().setColor(RObject.convertColor(val));
				if (key.CompareTo("GRSTYLE")==0) getGridStyle().setType(System.Convert.ToInt32(val));
				if (key.CompareTo("GRWIDTH")==0) getGridStyle().setWidth(System.Convert.ToInt32(val));
				if (key.CompareTo("BCOLOR")==0) setBackground(RObject.convertColor(val));
				
			}

			public System.Drawing.Color getBackground()
			{
				return mBackground;
			}

			public RPicture getBackgroundImage()
			{
				return mBackgroundImage;
			}

			public void setBackground(System.Drawing.Color c)
			{
				mBackground=c;
			}

			public void setBackgroundImage(RPicture i)
			{
				mBackgroundImage = i;
			}

			
			/// <summary>
			/// Turning the frame on chooses FRAME_AREA only when no frame type is set; an explicit
			/// type is kept. Turning it off leaves frameType unchanged.
			/// </summary>
			public void setFrame(bool b)
			{	frame = b;
				if (b)
				{
					if (frameType == FRAME_NONE) frameType=FRAME_AREA;
				}
			}
			public void setDataSource(RSource s)
			{
				DataSource=s;
			}

			public RSource getDataSource()
			{
				return DataSource;
			}
			
			private String newLine(){
			  char c = (char)(10);
			  char c1 = (char)(13);
			  return "" + c1 + c;
			}

			public bool getHorizontalGrid(){return HorizontalGrid;}
			public void setHorizontalGrid(bool b){HorizontalGrid=b;}

			public void setFrameType(int fType)
			{
				frameType = fType;
			}

			public void setFrameStyle(RLineStyle fStyle)
			{
				frameStyle = fStyle;
			}

			public void setGridStyle(RLineStyle gStyle)
			{
				gridStyle = gStyle;
			}

			public void setGrid(double[] colSeps)
			{
				gridXs = colSeps;
			}

			public int getFrameType()
			{
				return frameType;
			}

			public RLineStyle getFrameStyle()
			{
				return frameStyle;
			}

			public RLineStyle getGridStyle()
			{
				return gridStyle;
			}

			public double[] getGrid()
			{
				return gridXs;
			}

			public void add(RObject obj){add(obj,true);}

			/// <summary>
			/// width and height only grow, to cover obj.x+obj.width and obj.y+obj.height, and never
			/// shrink. With end=false the object goes to the front of items.
			/// </summary>
			public void add(RObject obj, bool end)
			{
				if (obj.x+obj.width>width) width=obj.x+obj.width;
				if (obj.y+obj.height>height) height=obj.y+obj.height;		

				if (end) items.addElement(obj);
				else items.Insert(0,obj);
			}
			
			/// <summary>
			/// Linear search; returns the first item whose name matches exactly, or null.
			/// </summary>
			public RObject getItemByName(String name){
			      
			      for( int i = 0; i < items.size(); i++){
			          
			          RObject ret = (RObject)items[i];
			          
			          if( ret.name.CompareTo(name) == 0 ){
			              return ret;
			          }
			      }
			      
			      return null;
			}
			
			/// <summary>
			/// Sets the runtime value only on the first object with that name; returns false when
			/// no object matches.
			/// </summary>
			public bool setObjectValue(String name, Object Value){
			    
			      for( int i = 0; i < items.size(); i++){
			          
			          RObject ret = (RObject)items[i];
			          
			          if( ret.name.CompareTo(name) == 0 ){
			              ret.setruntimeValue(Value);
			              return true;
			          }
			      }
			      
			      return false;
			}			
			
	}
}
