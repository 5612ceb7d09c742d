/*
 * A report area's design surface. It keeps its RVObject children both in the objects list and in
 * Controls, and paints itself through an off-screen bitmap with an optional grid and a red
 * selection rectangle. Editing methods act on objects whose selected flag is set. They change
 * pixel fields, call updateCM, then call refresh, which refreshes the report and repaints this
 * panel. copyObjects is static, so a copy made in one area can be pasted into another. export
 * writes the objects in list order.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using System.IO;

namespace SELTANIA.RReportVB
{
	public class RVArea:Panel
	{
		 /// <summary>
		 /// A clipboard shared by every RVArea. copySelected stores the live objects, not copies,
		 /// and pasteSelected clones them when pasting. Edits made to an original after copying
		 /// therefore show up in later pastes.
		 /// </summary>
		 public static SELTANIA.RReport.Vector copyObjects=new SELTANIA.RReport.Vector();
		
		public RVReport report;
		public RVAreaPanel areaPanel;
		/// <summary>
		/// Back buffer for OnPaint. It is replaced whenever the panel size no longer matches it.
		/// </summary>
		private Image bufImage=null;
		/// <summary>
		/// Kept in step with Controls by addObject, the send-front/back methods and delSelected.
		/// Index 0 is the frontmost object, matching the WinForms rule that Controls[0] is on top.
		/// </summary>
		internal SELTANIA.RReport.Vector objects=new SELTANIA.RReport.Vector();
		public bool menuPopupShowing=false;
		public SELTANIA.RReport.RArea runtimeArea=new SELTANIA.RReport.RArea();
		/// <summary>
		/// While true, OnPaint draws the rectangle spanned by the start and end points, and
		/// selectRectangle uses the same points.
		/// </summary>
		internal bool dragging=false;
		internal int startXDragging=0,startYDragging=0,endXDragging=0,endYDragging=0;
		/// <summary>
		/// Recomputed on each paint and left at 1 when the grid is off. alignToGrid uses the value
		/// from the last paint.
		/// </summary>
		private int gridPixels=1;
		
		public RVArea()
		{
			BackColor=Color.White;
			MouseDown+=new MouseEventHandler(mouseDown);
			MouseEnter+=new EventHandler(mouseEntered);
			MouseLeave+=new EventHandler(mouseExited);
		}
		
		/// <summary>
		/// Swaps the corners so a drag in any direction works: start (50,80) and end (10,20) give x
		/// 10..50 and y 20..80. An object is selected when its top-left corner falls inside, bounds
		/// included. Objects already selected stay selected, and nothing is repainted here.
		/// </summary>
		public void selectRectangle() {
			int x=startXDragging,x2=endXDragging,y=startYDragging,y2=endYDragging;
			int i;
			RVObject viobj;
			if(x>x2) {x2=startXDragging;x=endXDragging;}
			if(y>y2) {y2=startYDragging;y=endYDragging;}
			
			for(i=objects.size()-1;i>=0;i--) {
				viobj=((RVObject)objects.elementAt(i));
				if((viobj.xpixels>=x && viobj.xpixels<=x2) 
					&& (viobj.ypixels>=y)
					&& (viobj.ypixels<=y2)) viobj.selected=true;
			}
		}
		
		/// <summary>
		/// Left empty because OnPaint fills the whole buffer, so erasing first would only add
		/// flicker.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			// don't paint the background
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g1,g2;
			Region region1;
			// The bitmap is made at the current size, or thrown away and remade when the size has
			// changed.
			if(bufImage==null) {
				bufImage=new Bitmap(this.Size.Width, this.Size.Height);
			} else {
				if(this.Size.Height!=bufImage.Height || this.Size.Width!=bufImage.Width) { bufImage.Dispose(); bufImage=null; }
			} 
			if(bufImage==null) bufImage=new Bitmap(this.Size.Width, this.Size.Height);
			g1=Graphics.FromImage(bufImage);
			g2=e.Graphics;
			// The buffer graphics get the same clip as the screen, so only the invalidated part is
			// redrawn into the bitmap.
			region1 = g2.Clip;
			g1.Clip=region1;
			
			using(SolidBrush background=new SolidBrush(runtimeArea.getBackground()))
				g1.FillRectangle(background,new Rectangle(0,0,this.Size.Width, this.Size.Height));
			gridPixels=1;
			if(report.settingsForm.getGrid()>0) {
				//draw the grid
				gridPixels=Math.Max(1,(int)(report.settingsForm.getGrid()*report.getPropResolution()));
				int incx=gridPixels,x=incx,y=incx,incy=incx;
				for(x=incx;x<this.Size.Width;x+=incx) {
					g1.DrawLine(Pens.LightGray,x,0,
						x,this.Size.Height);
				}
				for(y=incy;y<this.Size.Height;y+=incy) {
					g1.DrawLine(Pens.LightGray,0,y,
						this.Size.Width,y);
				}
			}
			//The normal painting		
			this.BackColor=runtimeArea.getBackground();
			RectangleF rectF=region1.GetBounds(g1);
			// Paint handlers run by the base class draw into the buffer, using the clip region's
			// bounds as the clip rectangle.
			PaintEventArgs pea=new PaintEventArgs(g1,new Rectangle((int)rectF.X,(int)rectF.Y,(int)rectF.Width,(int)rectF.Height));
			base.OnPaint(pea);
			
			//Paint the rectangle when selecting objects
			if(dragging) {
				// The corners are normalised so the rectangle width and height are never negative.
				int x1=startXDragging,x2=endXDragging,y1=startYDragging,y2=endYDragging;
				if(x1>x2) {
					x2=startXDragging;
					x1=endXDragging;
				}
				if(y1>y2) {
					y2=startYDragging;
					y1=endYDragging;
				}
				g1.DrawRectangle(Pens.Red,new Rectangle(x1,y1,x2-x1,y2-y1));
			} 
			
			// The whole bitmap is copied to the screen in one step.
			g2.DrawImage(bufImage,0,0);
			g1.Dispose();
			region1.Dispose();
		}
		/// <summary>
		/// Sets the back-reference, applies the stored size when positive, and appends the object
		/// to both lists, which puts it at the back of the stacking order.
		/// </summary>
		public void addObject(RVObject rv) {
			rv.area=this;
			if(rv.robject.height>0) rv.setPropHeight(rv.robject.height);
			if(rv.robject.width>0) rv.setPropWidth(rv.robject.width);
			objects.addElement(rv);
			this.Controls.Add(rv);
		}
		
		/// <summary>
		/// Each selected object is moved to the end of both lists, sending it behind the others,
		/// and is deselected. Looping backward means the objects moved to the end are not visited
		/// again.
		/// </summary>
		public void sendBackSelected() {
			int i;
			for(i=objects.size()-1;i>=0;i--) {
				RVObject rv=((RVObject)objects.elementAt(i));
				if(rv.selected) {
					objects.RemoveAt(i);
					this.Controls.Remove(rv);
					objects.addElement(rv);
					this.Controls.Add(rv);
 					rv.selected=false;
				}
			}
			this.refresh();
		}
		
		/// <summary>
		/// The object is inserted at the head of objects. Controls is rebuilt by removing the
		/// object, listing it first followed by the remaining controls, and adding them all back in
		/// that order.
		/// </summary>
		public void sendFrontSelected() {
			int i;
			for(i=objects.size()-1;i>=0;i--) {
				RVObject rv=((RVObject)objects.elementAt(i));
				if(rv.selected) {
					objects.RemoveAt(i);
					objects.Insert(0,rv);
					
					Control[] ctrl=new Control[this.Controls.Count];
					this.Controls.Remove(rv);
					ctrl[0]=rv;
					for(int j=1;j<ctrl.GetLength(0);j++) {
						ctrl[j]=this.Controls[j-1];
					}
					for(int j=0;j<ctrl.GetLength(0);j++) {
						this.Controls.Add(ctrl[j]);
					}
					
					rv.selected=false;
				}
			}
			this.refresh();
		}
		
		public void delSelected() {
			int i;
			// Looping backward keeps the indices not yet visited valid after each RemoveAt.
			for(i=objects.size()-1;i>=0;i--) {
				RVObject rv=((RVObject)objects.elementAt(i));
				if(rv.selected) {
					objects.RemoveAt(i);
					this.Controls.Remove(rv);
				}
			}
			this.refresh();
		}
		
		/// <summary>
		/// Pass null to count every selected object.
		/// </summary>
		public int getSelectedCount(RVObject exclude) {
			int i,count=0;
			for(i=objects.size()-1;i>=0;i--) {
				RVObject rv=((RVObject)objects.elementAt(i));
				if(rv.selected && exclude!=rv) count++;
			}
			return count;
		}
		
		/// <summary>
		/// The first pass finds the smallest or largest width or height among the selected objects,
		/// with -999 meaning not yet set. The second pass applies it to all of them. Widths 30, 50
		/// and 40 with WIDER all become 50. An unknown string leaves sizes as they are but still
		/// calls updateCM and refresh.
		/// </summary>
		public void alignSizeSelected(string align) {
			//align is "NARROWER","WIDER","HIGHER","SHORTER"
			double sizewpixels=-999,sizehpixels=-999;
			int i;
			for(i=objects.size()-1;i>=0;i--) {
				RVObject rv=((RVObject)objects.elementAt(i));
				if(rv.selected) {
					if(align.CompareTo("NARROWER")==0) {
						if(sizewpixels==-999) sizewpixels=rv.wpixels;
						if(sizewpixels > rv.wpixels) sizewpixels=rv.wpixels;
					}
					if(align.CompareTo("WIDER")==0) {
						if(sizewpixels==-999) sizewpixels=rv.wpixels;
						if(sizewpixels < rv.wpixels) sizewpixels=rv.wpixels;
					}
					if(align.CompareTo("HIGHER")==0) {
						if(sizehpixels==-999) sizehpixels=rv.hpixels;
						if(sizehpixels < rv.hpixels) sizehpixels=rv.hpixels;
					}
					if(align.CompareTo("SHORTER")==0) {
						if(sizehpixels==-999) sizehpixels=rv.hpixels;
						if(sizehpixels > rv.hpixels) sizehpixels=rv.hpixels;
					}
				}				
			}
			for(i=objects.size()-1;i>=0;i--) {
				RVObject rv=((RVObject)objects.elementAt(i));
				if(rv.selected) {
					if(align.CompareTo("WIDER")==0) rv.wpixels=sizewpixels;
					if(align.CompareTo("NARROWER")==0) rv.wpixels=sizewpixels;
					if(align.CompareTo("HIGHER")==0) rv.hpixels=sizehpixels;
					if(align.CompareTo("SHORTER")==0) rv.hpixels=sizehpixels;
					rv.updateCM();
				}				
			}
			refresh();
		}
		
		/// <summary>
		/// LEFT and TOP use the smallest edge. RIGHT and BOTTOM use the largest far edge and then
		/// subtract each object's own size. With RIGHT, objects at x10 w20 and x40 w5 have edges 30
		/// and 45, so the first moves to x25.
		/// </summary>
		public void alignSelected(string align) {
			//align is "LEFT","RIGHT","TOP","BOTTOM"
			double xpixels=-999;
			double ypixels=-999;
			int i;
			for(i=objects.size()-1;i>=0;i--) {
				RVObject rv=((RVObject)objects.elementAt(i));
				if(rv.selected) {
					if(align.CompareTo("LEFT")==0) {
						if(xpixels==-999) xpixels=rv.xpixels;
						if(xpixels > rv.xpixels) xpixels=rv.xpixels;
					}
					if(align.CompareTo("RIGHT")==0) {
						if(xpixels==-999) xpixels=rv.xpixels+rv.wpixels;
						if(xpixels < rv.xpixels+rv.wpixels) xpixels=rv.xpixels+rv.wpixels;
					}
					if(align.CompareTo("TOP")==0) {
						if(ypixels==-999) ypixels=rv.ypixels;
						if(ypixels > rv.ypixels) ypixels=rv.ypixels;
					}
					if(align.CompareTo("BOTTOM")==0) {
						if(ypixels==-999) ypixels=rv.ypixels+rv.hpixels;
						if(ypixels < rv.ypixels+rv.hpixels) ypixels=rv.ypixels+rv.hpixels;
					}
				}				
			}
			for(i=objects.size()-1;i>=0;i--) {
				RVObject rv=((RVObject)objects.elementAt(i));
				if(rv.selected) {
					if(align.CompareTo("LEFT")==0) rv.xpixels=xpixels;
					if(align.CompareTo("RIGHT")==0) rv.xpixels=xpixels-rv.wpixels;
					if(align.CompareTo("TOP")==0) rv.ypixels=ypixels;
					if(align.CompareTo("BOTTOM")==0) rv.ypixels=ypixels-rv.hpixels;
					rv.updateCM();
				}				
			}
			refresh();
		}
		
		public void pasteSelected() {
			// Clears the current selection so that only the pasted clones end up selected.
			deSelect();
			for(int i=copyObjects.size()-1;i>=0;i--) {
				RVObject rv=(RVObject)copyObjects.elementAt(i);
				RVObject rv2=(RVObject)rv.clone();
				rv2.selected=true;
				addObject(rv2);
				// The offset is 0.1 in getPropX/setPropX units. Clones always come from the stored
				// originals, so repeated pastes land in the same place.
				rv2.setPropX(rv2.getPropX()+0.1);
				rv2.setPropY(rv2.getPropY()+0.1);
			}
			refresh();
		}
		
		public void copySelected() {
			// The clipboard is emptied even when nothing is selected.
			copyObjects.removeAllElements();
			for(int i=objects.size()-1;i>=0;i--) {
				RVObject rv=((RVObject)objects.elementAt(i));
				if(rv.selected) {
					rv.updateCM();
					copyObjects.addElement(rv);
				}
			}
		}
		public void refresh() {
			report.refresh();
			Refresh();
		}
		
		public void deSelect() {
			// Repaints only if some selection was actually cleared.
			bool refresh=false;
			for(int i=objects.size()-1;i>=0;i--) {
				RVObject rv=((RVObject)objects.elementAt(i));
				if(rv.selected) {
					rv.selected=false;
					refresh=true;
				}
			}
			if(refresh) this.refresh();
		}
		/// <summary>
		/// Does not repaint; the caller must refresh.
		/// </summary>
		public void alignSelectedToGrid() {
			for(int i=objects.size()-1;i>=0;i--) {
				RVObject rv=((RVObject)objects.elementAt(i));
				if(rv.selected) {
					rv.xpixels=alignToGrid(rv.xpixels);
					rv.ypixels=alignToGrid(rv.ypixels);
					rv.updateCM();
				}
			}
		}
		public void moveSelected(int incX,int incY) {
			bool changed=false;
			for(int i=objects.size()-1;i>=0;i--) {
				RVObject rv=((RVObject)objects.elementAt(i));
				if(rv.selected) {
					rv.xpixels+=incX;
					rv.ypixels+=incY;
					// Only the top-left corner is clamped: x to 0..report width and y to 0..panel
					// height, so an object may still reach past the edge. At x=3, moving by -5
					// gives -2, which becomes 0.
					if(rv.xpixels<0) rv.xpixels=0;
					if(rv.ypixels<0) rv.ypixels=0;
					if(rv.ypixels>this.Size.Height) rv.ypixels=this.Size.Height;
					if(rv.xpixels>report.getReportWidthPixels()) rv.xpixels=report.getReportWidthPixels();
					changed=true;
					rv.updateCM();
				}
			}
			if(changed) this.refresh();
		}
		
		public void resizeSelected(bool resizeIncx,bool resizeIncy,int incx,int incy) {
			bool changed=false;
			for(int i=objects.size()-1;i>=0;i--) {
				RVObject rv=((RVObject)objects.elementAt(i));
				if(rv.selected) {
					if(resizeIncx) {
						rv.wpixels+=incx;
						// Width and height never go below 5 pixels.
						if(rv.wpixels<5) rv.wpixels=5;
					}
					if(resizeIncy) {
						rv.hpixels+=incy;
						if(rv.hpixels<5) rv.hpixels=5;
					}
					rv.updateCM();
					changed=true;
				}
			}
			if(changed) refresh();
		}
		
		private double alignToGrid(double c) {
			if(!report.settingsForm.getAlignToGrid()) return c;
			double parte=Math.Floor(c/gridPixels);
			// Rounds down to a multiple of the grid: with gridPixels 20, 47 becomes floor(2.35)*20
			// = 40. With the grid off, gridPixels is 1 and the value is just floored.
			return (int)(parte*gridPixels);
		}
		
		protected override void OnKeyUp(KeyEventArgs e) {
		
			if(e.KeyCode==Keys.ShiftKey) {
				report.shiftPressed=false;
			}
		}
		
		/// <summary>
		/// Shift state is kept on the report. The cut, copy, delete and paste keys act on the
		/// report's selected area, which may differ from this panel. Modifiers must be exactly
		/// Control, so Ctrl+Shift+C does not match.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e) {
			if(e.KeyCode==Keys.ShiftKey) {
				report.shiftPressed=true;
			}
			if(e.KeyCode==Keys.X && e.Modifiers==Keys.Control) {
				if(report.selectedArea!=null) report.selectedArea.area.copySelected();
				if(report.selectedArea!=null) report.selectedArea.area.delSelected();
			}
			if(e.KeyCode==Keys.Delete ) {
				if(report.selectedArea!=null) report.selectedArea.area.delSelected();
			}
			if(e.KeyCode==Keys.C && e.Modifiers==Keys.Control) {
				if(report.selectedArea!=null) report.selectedArea.area.copySelected();
			}
			if(e.KeyCode==Keys.V && e.Modifiers==Keys.Control) {
				if(report.selectedArea!=null) report.selectedArea.area.pasteSelected();
			}
		}
		/// <summary>
		/// Selects this area and takes focus so key events arrive here. When a placing tool is
		/// active, the class named by the tool's UserData is created at the grid-aligned click
		/// point. Page breaks are refused in the back, header, footer, page footer and page header
		/// areas. After a placement the tool returns to normal mode. Errors, such as an unknown
		/// type name, are only written to the console.
		/// </summary>
		private void mouseDown(object sender,MouseEventArgs e) {
			report.setSelectedArea(areaPanel);
			this.Focus();
			try {
				if(report.currentTool!=null) {
					if(report.currentTool!=report.normalMode) {
						string cltype="SELTANIA.RReportVB."+report.currentTool.UserData;
						RVObject rv=(RVObject)Activator.CreateInstance(Type.GetType(cltype));
						rv.xpixels=alignToGrid(e.X);
						rv.ypixels=alignToGrid(e.Y);
						
						bool allowed=true;
						if(rv is RVPageBreak && report.getbackArea().area==this) allowed=false;
						if(rv is RVPageBreak && report.gethdrArea().area==this) allowed=false;
						if(rv is RVPageBreak && report.getfooterArea().area==this) allowed=false;
						if(rv is RVPageBreak && report.getfooterPageArea().area==this) allowed=false;
						if(rv is RVPageBreak && report.gethdrPageArea().area==this) allowed=false;
						if(!allowed) {
							MessageBox.Show("The object is not allowed in this area","Warning",MessageBoxButtons.YesNo,MessageBoxIcon.Information);
						}else {
							addObject(rv);
							report.currentTool.SetSelected(false);
							report.normalMode.SetSelected(true);
							report.currentTool=report.normalMode;
							this.Cursor=Cursors.Default;
							refresh();
						}
					}
				}
			}catch(Exception ex) {
				Console.WriteLine("Error: "+ex.Message);
			}
		}
		/// <summary>
		/// Shows a cross cursor while a placing tool is active.
		/// </summary>
		private void mouseEntered(object sender,EventArgs e) {
			if(report.currentTool!=null) {
				if(report.currentTool!=report.normalMode) {
					this.Cursor=Cursors.Cross;
				}
			}
		}
		private void mouseExited(object sender,EventArgs e) {
			this.Cursor=Cursors.Default;
		}
		
		/// <summary>
		/// For each object this writes two lines holding the runtime type names, then the object's
		/// own export, then an end marker. Any error is logged with the area Name and rethrown.
		/// </summary>
		public void export(StreamWriter o) {
			//now the objects
			try {
				for(int i=0;i<objects.size();i++) {
					RVObject obj=(RVObject)objects.elementAt(i);
					o.WriteLine("RVOBJECT="+obj.GetType().Name);
					o.WriteLine("ROBJECT ="+obj.robject.GetType().Name);
					obj.export(o);
					o.WriteLine("--- END OBJECT ---");
				}
			}catch(Exception e) {
				Console.WriteLine("Error exporting area "+this.Name+": "+e.Message);
				throw;
			}
		}
	}
}
