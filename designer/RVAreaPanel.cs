/*
 * Hosts one report area in the designer: a name button on top, a drag strip at the bottom, and a
 * page in the middle that holds the RVArea canvas. Mouse events from the strip and from the canvas
 * go to the same handlers, which branch on the sender. The strip resizes the panel and the runtime
 * area's height. The canvas either moves dragged objects or draws a rubber-band selection
 * rectangle. The getProp/setProp/getList methods either forward to area.runtimeArea or keep table,
 * link and group settings in fields, and importLine/export read and write them as KEY=value lines.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using SELTANIA.RReport;

namespace SELTANIA.RReportVB 
{
	public class RVAreaPanel : Panel
	{
		
		/// <summary>
		/// Captured in the constructor before any highlight, so setSelected(false) can restore the
		/// button's original colour.
		/// </summary>
		private Color deselectedButtonColor;
		private Panel page=new Panel();
		internal Button btnName=new Button();
		private Panel dragPanel=new Panel();
		/// <summary>
		/// Set by a press on the drag strip and cleared by any mouse-up. resizingY is the press
		/// position in strip coordinates.
		/// </summary>
		private bool resizing=false;
		private int resizingY=0;
		/// <summary>
		/// Static, so every area panel shares one table list, replaced as a whole by
		/// setListOfTables.
		/// </summary>
		private static String[] listOfTables=new String[0];  
		private String SQLTable="";
		/// <summary>
		/// Starts with a single empty entry. setPropDB_sel_table treats a length of 1 or less as
		/// "fields not loaded yet" and queries again even if the SQL is unchanged.
		/// </summary>
		private String[] listOfFields=new String[]{""};  
		private String superArea="";
		private String headerArea="";
		private String linkFrom="";
		private String linkTo="";
		private String groupBy="";
		private String groupHeaderArea="";
		private String groupFooterArea="";
		private String rsourceName="";
		/// <summary>
		/// True from a press on the canvas until mouse-up or leaving the canvas; mouseMoved uses it
		/// to draw the selection rectangle.
		/// </summary>
		private bool mouseButtonIsPressed=false;  
		private static Cursor defCursor=Cursors.Default;

		public RVArea area=new RVArea();  

		public RVAreaPanel()
		{
			this.ForeColor=Color.LightGray;


			deselectedButtonColor=btnName.BackColor;   


			// The 20 pixel button height is the same 20 that setPropHeight adds and mouseMoved
			// subtracts when converting between panel pixels and report units.
			btnName.Size=new Size(115,20);
			btnName.Font=new Font(btnName.Font.FontFamily,8f);
			btnName.ForeColor=Color.Black;
			btnName.Text="";
			btnName.Dock=DockStyle.Top;



			dragPanel.Size=new Size(14,8);
			dragPanel.Dock=DockStyle.Bottom;
			dragPanel.BorderStyle=BorderStyle.Fixed3D;
			// The strip and the canvas share these handlers, and each handler tells them apart by
			// comparing sender.
			dragPanel.MouseMove+=new MouseEventHandler(mouseMoved);
			dragPanel.MouseEnter+=new EventHandler(mouseEntered);
			dragPanel.MouseLeave+=new EventHandler(mouseExited);
			dragPanel.MouseDown+=new MouseEventHandler(mousePressed);  
			dragPanel.MouseUp+=new MouseEventHandler(mouseUp);  


			area.MouseMove +=new MouseEventHandler(mouseMoved);  
			area.MouseEnter +=new EventHandler(mouseEntered);
			area.MouseLeave +=new EventHandler(mouseExited);
			area.MouseDown +=new MouseEventHandler(mousePressed);  
			area.MouseUp +=new MouseEventHandler(mouseUp);  
			

			// The Fill page is added before the Top and Bottom controls, so it takes only the
			// space they leave.
			page.Dock=DockStyle.Fill;
			this.Controls.Add(page);
			
			this.Controls.Add(btnName);
			this.Controls.Add(dragPanel);
			btnName.Click +=new EventHandler(btn_actionPerformed);  

			// do not allow white space around report area
			area.runtimeArea.marginBottom=0;
			area.runtimeArea.marginLeft=0;
			area.runtimeArea.marginRight=0;
			area.runtimeArea.marginTop=0;
			
			// Back reference so the canvas can reach its panel.
			area.areaPanel=this;
			area.Dock=DockStyle.Fill;
			page.Controls.Add(area);

		}

		/// <summary>
		/// Leaving the canvas ends any press and clears the static object-drag state, so an object
		/// drag does not resume when the pointer comes back.
		/// </summary>
		private void mouseExited(Object sender, EventArgs e)
		{

			if (sender==dragPanel)
				dragPanel.Cursor=defCursor;   

			if (sender==area)
			{
				mouseButtonIsPressed=false;
				RVObject.dragging=false; 
				RVObject.draggedObject=null; 
				
			}

		}

		private void mouseMoved(Object sender, MouseEventArgs e)
		{
			if (sender==area)
			{
				if (RVObject.dragging&&RVObject.draggedObject!=null)
				{
					// Pointer offset from the dragged object's stored pixel position. For example,
					// a pointer at (120,40) over an object at (100,30) moves the selection by
					// (20,10).
					int diffX=(int)(e.X-RVObject.draggedObject.xpixels);
					int diffY=(int)(e.Y-RVObject.draggedObject.ypixels);

					area.moveSelected(diffX,diffY);
				}
			}

			if (sender==dragPanel)
			{
				// Moves over the strip do nothing unless the press started on it.
				if (!resizing) return;
				
				int newY=e.Y;
				// e.Y is relative to the strip, which moves down as the panel grows. If the press
				// was at Y=3 and the pointer is now at 10, the panel grows by 7, and afterwards
				// the pointer is back at 3 within the strip, so each step applies only the new
				// movement.
				int diff=newY-resizingY;

				int newHeight=this.Size.Height+diff;
				// Clamp so the panel never gets shorter than the button plus the strip (20+8=28
				// pixels).
				if (newHeight<btnName.Size.Height+dragPanel.Size.Height)
					newHeight=btnName.Size.Height+dragPanel.Size.Height;

				// no white space around areas
				area.runtimeArea.height=(double)(newHeight-20)/(double)area.report.getPropResolution();  
				// The height set just above is in report units: (newHeight-20)/resolution. A 120
				// pixel panel at resolution 100 gives 1.0.
				area.runtimeArea.layoutHeight=area.runtimeArea.height;
				this.Size=new Size(this.Size.Width,newHeight);
				// The report re-lays out its areas after this panel's size changes.
				area.report.resizeReport();

			}

			// Rubber-band selection. The first move while pressed records the start point, and
			// every move updates the end point and repaints.
			if (sender==area && mouseButtonIsPressed)
			{
				if (!area.dragging)
				{
					area.dragging=true;
					area.startXDragging=e.X;
					area.startYDragging=e.Y;
				}

				if (area.dragging)
				{
					area.endXDragging=e.X;
					area.endYDragging=e.Y;

					area.Refresh();
				}

			}

		}


		private void mousePressed(Object sender, MouseEventArgs e)
		{
			if (sender==dragPanel)
			{
				resizing=true;
				resizingY=e.Y;
			}

			if (sender==area)
			{
				// A press on empty canvas first clears the current selection.
				area.deSelect(); 
				mouseButtonIsPressed=true; 
			}

		}

		private void mouseUp(Object sender, MouseEventArgs e)
		{
			// Cleared for any sender, so releasing anywhere ends a strip resize.
			resizing=false;

			if (sender==area)
			{
				mouseButtonIsPressed=false;
				RVObject.dragging=false; 
				RVObject.draggedObject=null; 
				
				// Finishes the rubber band: it stores the final corner, ends the drag, then asks
				// the canvas to select what the rectangle covers.
				if (area.dragging)
				{
					area.endXDragging=e.X;
					area.endYDragging=e.Y;
					area.dragging=false;
					area.selectRectangle();	
					area.Refresh();
				}

			}

		}

		private void mouseEntered(Object sender, EventArgs e)
		{
			if (sender==dragPanel)
				dragPanel.Cursor=Cursors.SizeNS;
		}



		public String getPropName()
		{
			return area.runtimeArea.getName();
		}
		
		/// <summary>
		/// When a different name replaces an existing non-empty one, the report updates references
		/// to this area before the rename, while the old name is still in place. A first naming
		/// skips that step.
		/// </summary>
		public void setPropName(String n)
		{
			if ((area.runtimeArea.getName()!=null)&&(area.runtimeArea.getName().Length>0))
				if (area.runtimeArea.getName().CompareTo(n)!=0)
					// rename sub areas that refer to this area
					area.report.changeReferences(this,n);
					
			area.runtimeArea.setName(n);
			btnName.Text=n;
		}

		/// <summary>
		/// Group header and footer areas offer the field list of their detail area, found by this
		/// area's name. If no detail area is found, they fall back to their own list.
		/// </summary>
		internal String[] getListOfFields()
		{
			// same as the detail area if this is a header or footer area
			if (area.runtimeArea.getAreaType()==RArea.AREA_GROUP_FOOTER || area.runtimeArea.getAreaType()==RArea.AREA_GROUP_HEADER)
			{
				RVAreaPanel detailRVA=area.report.findGroupDetailArea(getPropName());
				if (detailRVA!=null)
					return detailRVA.getListOfFields();
			}

			return listOfFields;
		}


		/// <summary>
		/// Always reports index 0. Choosing a table goes through the setter below.
		/// </summary>
		public int getPropDB_list_tables()
		{
			return 0;
		} 

		/// <summary>
		/// Turns the chosen table into "SELECT * FROM name" and loads its fields. An empty name is
		/// ignored, and an index outside the shared list throws.
		/// </summary>
		public void setPropDB_list_tables(int i)
		{
			if (listOfTables[i].Length>0)
				setPropDB_sel_table("SELECT * FROM "+listOfTables[i]);
		}

		public String[] getListDB_list_tables()
		{
			return listOfTables;
		} 

		public static void setListOfTables(String[] t)
		{
			listOfTables=t;
		}



		public String getPropDB_sel_table()
		{
			return SQLTable;
		}



		/// <summary>
		/// Reloads the field list only when the SQL changes or no fields are loaded yet. SQLTable
		/// is updated at the end in every case, even when the query fails or is skipped.
		/// </summary>
		public void setPropDB_sel_table(String n)
		{	
			if ((SQLTable.CompareTo(n)!=0)||(listOfFields.GetLength(0)<=1))
			{
				if (n.Trim().Length>0)
					if (area.report.getDBCommand() != null)
					{
						try
						{
							IDbCommand cmd = area.report.getDBCommand();

							// The connection is opened here if needed. CloseConnection makes
							// rs.Close() close it again.
							if (cmd.Connection.State!=ConnectionState.Open)
								cmd.Connection.Open();  
							
							// SQL containing "[%" anywhere after its first character is not run,
							// so the field list keeps its previous contents.
							if (cmd!=null && n.IndexOf("[%")<=0)
							{

								cmd.CommandText=n;
								IDataReader rs=cmd.ExecuteReader(CommandBehavior.CloseConnection);

								DataTable dt=rs.GetSchemaTable();
								DataRowCollection rows=dt.Rows;

								// One extra slot keeps entry 0 empty. A query with columns a, b
								// and c gives {"", "a", "b", "c"}.
								listOfFields=new String[rows.Count+1];

								listOfFields[0]="";
								int nr=1;
								foreach (DataRow row in rows)
								{
									listOfFields[nr]=(String)row["ColumnName"];  
									nr++;
								}

								rs.Close();
							}
						}
						catch (Exception ex) 
						{
							// Failures are only written to the console and the designer carries
							// on.
							Console.WriteLine("Error reading list of fields of "+n+" : "+ex.Message);
						}
					}
					
			}
			SQLTable=n;
		}

		public String getPropDB_super_area()
		{
			return superArea;
		}

		public String getPropGroup_header()
		{
			return groupHeaderArea;
		}

		public String getPropGroup_footer()
		{
			return groupFooterArea;
		}

		public String[] getListDB_super_area()
		{
			return area.report.getAreaNames(true,true);
		}

		public String[] getListHeader_area()    
		{
			return area.report.getAreaNames(false);
		}


        public String getPropHeader_area()
        {
            return headerArea;
        }

        public void setPropHeader_area(String s)    
        {
            headerArea=s;
        }

		public void setPropDB_super_area(String n)
		{ 
			superArea=n;
		} 

		public void setPropGroup_footer(String n)
		{
			groupFooterArea=n;
		}

        public void setPropGroup_header(String n)
        {
            groupHeaderArea=n;
        }

		public void setPropDB_link_from(String n)
		{ 
			linkFrom=n;
		} 

		public void setPropDB_link_to(String n)
		{ 
			linkTo=n;
		} 

		public String getPropDB_link_from()
		{
			return linkFrom;
		}

		public void setPropGroup_by(String n)
		{ 
			groupBy=n;
		} 

		public String getPropDB_link_to()
		{
			return linkTo;
		}

		public String getPropGroup_by()
		{
			return groupBy;
		}

		public double getPropHeight()
		{
			return area.runtimeArea.height;
		}

		public double getPropWidth()
		{
			return area.runtimeArea.width;
		}


		public String getPropRSource()
		{
			return rsourceName;
		}

		public void setPropRSource(String s)
		{
			rsourceName=s;
		}


		/// <summary>
		/// The inverse of the mouse conversion: panel height is 20 + h × resolution, so h = 1.0 at
		/// resolution 100 gives 120 pixels. It also sets layoutHeight and re-lays out the report.
		/// </summary>
		public void setPropHeight(double h)
		{
			this.Size=new Size(this.Size.Width,20+(int)(h*area.report.getPropResolution()));  
			area.runtimeArea.height=h;
			area.runtimeArea.layoutHeight=h;
			area.report.resizeReport();
		}

		/// <summary>
		/// Changes only the runtime width, not the panel size.
		/// </summary>
		public void setPropWidth(double w)
		{
			area.runtimeArea.width=w;
		}

		/// <summary>
		/// Each line goes to the runtime area first. Keys this panel also tracks are then applied
		/// through the setters, so NAME renames references, TABLE queries the field list and HEIGHT
		/// resizes the panel. Keys are compared case-sensitively and without padding.
		/// </summary>
		public void importLine(String key, String val)
		{       
			area.runtimeArea.importLine(key,val);
			if (key.CompareTo("NAME")==0)
				setPropName(val);

			if (key.CompareTo("TABLE")==0)
				setPropDB_sel_table(val);

			if (key.CompareTo("HEIGHT")==0)
				setPropHeight(Util.ToDouble(val));

			if (key.CompareTo("WIDTH")==0)
				setPropWidth(Util.ToDouble(val));

			if (key.CompareTo("LINKAREA")==0)
				setPropDB_super_area(val);

			if (key.CompareTo("HDRAREA")==0)
			{
				setPropHeader_area(val);
			}

			if (key.CompareTo("LINKTO")==0)
				setPropDB_link_to(val);

			if (key.CompareTo("LINKFROM")==0)
				setPropDB_link_from(val);

			if (key.CompareTo("RSOURCEN")==0)
				setPropRSource(val);

			if (key.CompareTo("GROUPBY")==0)
				setPropGroup_by(val);

			if (key.CompareTo("GROUPHDR")==0)
				setPropGroup_header(val);


			if (key.CompareTo("GROUPFOO")==0)
				setPropGroup_footer(val);

		}

		/// <summary>
		/// Clicking the name button marks this area as selected in the report, highlights it and
		/// loads it into the shared properties window, showing that window on top if it is hidden.
		/// </summary>
		public void btn_actionPerformed(Object sender, EventArgs e)
		{
			area.report.setSelectedArea(this);
			setSelected(true);     
			RVObject.propertiesF.setObject(this);  
			if (!RVObject.propertiesF.Visible)
			{
				RVObject.propertiesF.Show();  
				RVObject.propertiesF.TopMost=true;  
			}
		}

		public void setSelected(bool b)
		{
			if (b)
				btnName.BackColor=Color.LightGray;   
			else
				btnName.BackColor=deselectedButtonColor;
		}

		/// <summary>
		/// Writes this area's settings as KEY=value lines, with keys padded to eight characters,
		/// then hands the writer to the canvas. Any exception is logged and rethrown to the caller.
		/// </summary>
		public void export(StreamWriter o)
		{
			try
			{
				o.WriteLine("NAME    ="+getPropName()); 
				o.WriteLine("HEIGHT  ="+Util.ToString(getPropHeight()));

				o.WriteLine("TESTING ="+getPropTest_Repetitions()); 
				o.WriteLine("COLUMNS ="+getPropColumns()); 

				o.WriteLine("WIDTH   ="+Util.ToString(getPropWidth()));
				if (getPropNew_Page())
					o.WriteLine("NEWPAGE =1");
				else
					o.WriteLine("NEWPAGE =0");

				o.WriteLine("GROUPBY ="+getPropGroup_by()); 
				o.WriteLine("ATYPE   ="+area.runtimeArea.getAreaType()); 

				String tableName=getPropDB_sel_table();
				// Line breaks in the SQL become spaces so the TABLE value stays on one line.
				tableName=tableName.Replace('\n',' ');  
				tableName=tableName.Replace('\r',' ');  


				o.WriteLine("TABLE   ="+tableName); 
				o.WriteLine("LINKAREA="+getPropDB_super_area()); 
                o.WriteLine("HDRAREA ="+getPropHeader_area()); 
				o.WriteLine("GROUPHDR="+getPropGroup_header()); 
				o.WriteLine("GROUPFOO="+getPropGroup_footer()); 
				o.WriteLine("GROUPBY ="+getPropGroup_by()); 
				o.WriteLine("LINKTO  ="+getPropDB_link_to()); 
				o.WriteLine("LINKFROM="+getPropDB_link_from()); 
				o.WriteLine("FRTYPE  ="+area.runtimeArea.getFrameType());  
				o.WriteLine("FRCOLOR ="+RVObject.colorTostring(area.runtimeArea.getFrameStyle().getColor()));  
				o.WriteLine("FRSTYLE ="+area.runtimeArea.getFrameStyle().getType()); 
				o.WriteLine("FRWIDTH ="+Util.ToString((double)area.runtimeArea.getFrameStyle().getWidth())); 

				// RSOURCEN is written only when non-empty.
				if (getPropRSource().Length>0)
					o.WriteLine("RSOURCEN="+getPropRSource());

               
				double[] grid=area.runtimeArea.getGrid();
				// Grid lines are written only when a grid exists. setPropGrid stores null for a
				// blank grid, so a blank grid is omitted.
				if (grid!=null)
				{
					String gridNrsArray="";
					// Values are joined with '|', so {1.5, 3} becomes "1.5|3".
					for (int i=0;i<grid.GetLength(0);i++)
					{
						if (i>0)
							gridNrsArray+="|";
						gridNrsArray+=grid[i];
					}

					o.WriteLine("GRID    ="+gridNrsArray);
					o.WriteLine("GRCOLOR ="+RVObject.colorTostring(area.runtimeArea.getGridStyle().getColor()));  
					o.WriteLine("GRSTYLE ="+area.runtimeArea.getGridStyle().getType()); 
                    o.WriteLine("GRWIDTH ="+area.runtimeArea.getGridStyle().getWidth()); 
				}

				// The horizontal-grid flag is written as 1 or 0.
				String hGridS="0";
				if (area.runtimeArea.getHorizontalGrid())
					hGridS="1";

				o.WriteLine("HGRID   ="+hGridS);  
				o.WriteLine("BCOLOR  ="+RVObject.colorTostring(area.runtimeArea.getBackground()));  


				area.export(o);			
			}
			catch (Exception ex)
			{
				Console.WriteLine("Error: "+ex.Message);
				throw;
			}
		}


    //frame
    public int getPropFrame()
    {
        return area.runtimeArea.getFrameType();  
    }

    /// <summary>
    /// Names offered for the frame property. setPropFrame passes the chosen int straight to the
    /// runtime area.
    /// </summary>
    public String[] getListFrame()
    {
        String[] s={"NONE","PAGE","AREA"};
        return s;
    }

    public void setPropFrame(int i)
    {
        area.runtimeArea.setFrameType(i);
    }

    public Color getPropFrame_Color()
    {
        return area.runtimeArea.getFrameStyle().getColor();
    }

    public void setPropNew_Page(bool b)
    {
        area.runtimeArea.newPage=b;
    }

    public bool getPropNew_Page()
    {
        return area.runtimeArea.newPage;
    }
    
    public void setPropTest_Repetitions(int r)
    {
        area.runtimeArea.testRepetitions=r;
    }

    public int getPropTest_Repetitions()
    {
        return area.runtimeArea.testRepetitions;
    }
    
    public void setPropColumns(int r)
    {
        area.runtimeArea.columns=r;
    }

    public int getPropColumns()
    {
        return area.runtimeArea.columns;
    }

    
    public void setPropFrame_Color(Color c)
    {
        area.runtimeArea.getFrameStyle().setColor(c);
    } 

    /// <summary>
    /// The stored style type is one-based and the list index is zero-based, so list entry 0
    /// (NORMAL) is type 1. The setter adds the 1 back.
    /// </summary>
    public int getPropFrame_Style()
    {
        return area.runtimeArea.getFrameStyle().getType()-1;
    } 

    public void setPropFrame_Style(int c)
    {
        area.runtimeArea.getFrameStyle().setType(c+1);
    } 

    public String[] getListFrame_Style()
    {
        String[] s={"NORMAL","DASHED","DOTS"};
        return s;
    }

    public double getPropFrame_Width()
    {
        return area.runtimeArea.getFrameStyle().getWidth();
    }

    public void setPropFrame_Width(double d)
    {
        // Stored as an int, so a width of 1.7 becomes 1.
        area.runtimeArea.getFrameStyle().setWidth((int)d);
    }
  
  
    public bool getPropHorizontal_Grid()
    {
        return area.runtimeArea.getHorizontalGrid();
    }

    public void setPropHorizontal_Grid(bool b)
    {
        area.runtimeArea.setHorizontalGrid(b);
    }
    
    /// <summary>
    /// Same "|"-joined format as the GRID export line, and empty when there is no grid.
    /// </summary>
    public String getPropGrid()
    {
        String gridNrsArray="";
        double[] grid=area.runtimeArea.getGrid();
        if (grid!=null)
        {
            for (int i=0;i<grid.GetLength(0);i++)
            {
                if (i>0)
                    gridNrsArray+="|";
                gridNrsArray+=grid[i];
            }
            return gridNrsArray;
        }
        else 
            return "";
    } 
    
    /// <summary>
    /// A blank or whitespace string removes the grid. Anything else is parsed by
    /// RObject.convertDoubleList.
    /// </summary>
    public void setPropGrid(String s)
    {
        if (s.Trim().Length==0)
            area.runtimeArea.setGrid(null);
        else
            area.runtimeArea.setGrid(RObject.convertDoubleList(s));
    } 
    
    public Color getPropGrid_Color()
    {
        return area.runtimeArea.getGridStyle().getColor();
    }

    public void setPropGrid_Color(Color c)
    {
        area.runtimeArea.getGridStyle().setColor(c);
    } 

    public int getPropGrid_Style()
    {
        // Same one-based to zero-based offset as the frame style.
        return area.runtimeArea.getGridStyle().getType()-1;
    } 

    public void setPropGrid_Style(int c)
    {
        area.runtimeArea.getGridStyle().setType(c+1);
    } 

    public String[] getListGrid_Style()
    {
        String[] s={"NORMAL","DASHED","DOTS"};
        return s;
    }

    public double getPropGrid_Width()
    {
        return area.runtimeArea.getGridStyle().getWidth();
    }

    public void setPropGrid_Width(double d)
    {
        // Truncated to an int, as with the frame width.
        area.runtimeArea.getGridStyle().setWidth((int)d);
    }
  

    public Color getPropBackground()
    {
        return area.runtimeArea.getBackground();
    }

    public void setPropBackground(Color c)
    {
        area.runtimeArea.setBackground(c);
    } 

  }
 
}
