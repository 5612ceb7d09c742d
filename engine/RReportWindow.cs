/*
 * Shows a Report in a screen-sized modal preview window. A toolbar on top holds print, zoom,
 * one-page and two-page view, optional HTML export and exit, and a status bar at the bottom
 * handles paging. Each button handler changes state on the shared Report and then repaints. The
 * page and zoom labels are then rewritten from the Report's getters. ShowNow opens the window
 * modally, and the first activation resets the view to one page.
 */
namespace SELTANIA.RReport
{
	using System;
	using System.Windows.Forms;
	using System.Resources;
	using System.Drawing;
	using System.IO;
	using System.Reflection;

	public class RReportWindow : Form
	{
		private Report rep;
		private Panel StatusBar = new Panel();
		private Panel toolbar = new Panel();

		private Label txtPage = new Label();
		private Button btnOnePage = new Button();
		private Button btnTwoPages = new Button();
		private Button btnPrint = new Button();
		private Button btnHTML = new Button();
		private Button btnUp = new Button();
		private Button btnDown = new Button();
		private Button btnExit = new Button();
		private Button btnZoomUp = new Button();
		private Button btnZoomDown = new Button();
		private Label txtZoom = new Label();

		/// <summary>
		/// Makes the one-page reset in eventActivated run only on the first activation, not each
		/// time the window regains focus.
		/// </summary>
		private bool bActivated = false;

		public RReportWindow(Report Rep)
		{
			SuspendLayout();
			Text = Rep.getTitle();

			Activated += new EventHandler(eventActivated);

			// Entire window initialization.
			Size = new System.Drawing.Size(Screen.PrimaryScreen.WorkingArea.Width, Screen.PrimaryScreen.WorkingArea.Height);
			// Screen width minus taskbar.
			BackColor = Rep.BackColor;

			rep = Rep;
			rep.setPreview(true);

			// STATUSBAR Panel initialization.
			StatusBar.Size = new System.Drawing.Size(100, 25);
			toolbar.Size = new System.Drawing.Size(100, 35);
			StatusBar.BackColor = Color.LightGray;
			toolbar.BackColor = Color.LightGray;
			// This runs after the window copied Rep.BackColor, so the window keeps the report's
			// first colour while the report turns gray.
			rep.BackColor = Color.LightGray;

			// Toolbar controls sit at fixed pixel positions from left to right in the 35-pixel
			// toolbar. The two 16-pixel zoom buttons are stacked beside the zoom label.
			btnPrint.Location = new Point(5, 2);
			btnPrint.Size = new Size(30, 30);
			btnPrint.Click += new EventHandler(itemPrint_actionPerformed);

			txtZoom.BackColor=Color.White;
			txtZoom.Location = new Point(40, 9);
			txtZoom.Size = new Size(40, 18);
			txtZoom.BorderStyle = BorderStyle.FixedSingle;

			btnZoomDown.Location = new Point(87, 17);
			btnZoomDown.Size = new Size(16, 16);
			btnZoomDown.Click += new EventHandler(itemZoomdown_actionPerformed);

			btnZoomUp.Location = new Point(87, 1);
			btnZoomUp.Size = new Size(16, 16);
			btnZoomUp.Click += new EventHandler(itemZoomup_actionPerformed);

			btnOnePage.Location = new Point(107, 2);
			btnOnePage.Size = new Size(30, 30);
			btnOnePage.Click += new EventHandler(itemOnepages_actionPerformed);

			btnTwoPages.Location = new Point(141, 2);
			btnTwoPages.Size = new Size(30, 30);
			btnTwoPages.Click += new EventHandler(itemTwopages_actionPerformed);

			// Without HTML export, the exit button moves left into the place the HTML button would
			// take.
			if (rep.getDHTMLActive()) 
			{
				btnHTML.Location=new Point(175, 2);
				btnHTML.Size = new Size(30, 30);
				btnHTML.Click += new EventHandler(itemHTML_actionPerformed);

				btnExit.Location = new Point(309, 2);
				btnExit.Size = new Size(30, 30);
			}
			else
			{
				btnExit.Location = new Point(175, 2);
				btnExit.Size = new Size(30, 30);
			}
			btnExit.Click += new EventHandler(itemExit_actionPerformed);

			// STATUSBAR Field initialization.
			txtPage.Location = new Point(5, 2);
			txtPage.Size = new Size(50, 17);
			txtPage.BackColor=Color.White;

			txtPage.BorderStyle = BorderStyle.FixedSingle;

			// Down goes to the previous page and shows the left arrow; Up goes to the next page
			// and shows the right arrow.
			btnDown.Location = new Point(57, 2);
			btnDown.Size = new Size(18, 17);
			btnDown.Click += new EventHandler(itemDown_actionPerformed);

			btnUp.Location = new Point(75, 2);
			btnUp.Size = new Size(18, 17);
			btnUp.Click += new EventHandler(itemUp_actionPerformed);
			

			// Setting window and buttons icons.
			ResourceManager r = new ResourceManager("Images",Assembly.GetExecutingAssembly());
			// All images come from the Images resource embedded in this assembly; the one-page
			// image also serves as the window icon.
			Image iconImage = (Image)r.GetObject("onep.gif");
			Icon = System.Drawing.Icon.FromHandle(((Bitmap)iconImage).GetHicon());
			btnOnePage.Image  = (Image)r.GetObject("onep.gif");
			btnTwoPages.Image = (Image)r.GetObject("twop.gif");
			btnPrint.Image = (Image)r.GetObject("print.gif");
			btnHTML.Image = (Image)r.GetObject("html.gif");
			btnUp.Image    = (Image)r.GetObject("right.gif");
			btnDown.Image  = (Image)r.GetObject("left.gif");
			btnExit.Image  = (Image)r.GetObject("exit.gif");
			btnZoomUp.Image  = (Image)r.GetObject("up.gif");
			btnZoomDown.Image  = (Image)r.GetObject("down.gif");

			// TOOLBAR
			toolbar.Controls.Add(btnPrint);
			toolbar.Controls.Add(txtZoom);
			toolbar.Controls.Add(btnZoomUp);
			toolbar.Controls.Add(btnZoomDown);
			toolbar.Controls.Add(btnOnePage);
			toolbar.Controls.Add(btnTwoPages);

			if (rep.getDHTMLActive()) toolbar.Controls.Add(btnHTML);
			toolbar.Controls.Add(btnExit);

			// STATUSBAR
			StatusBar.BorderStyle = BorderStyle.Fixed3D;
			StatusBar.Controls.Add(txtPage);
			StatusBar.Controls.Add(btnDown);
			StatusBar.Controls.Add(btnUp);

			// Update panel values
			updateZoomText();

			// REPORT
			StatusBar.Dock = DockStyle.Bottom;
			toolbar.Dock = DockStyle.Top;
			Rep.Dock = DockStyle.Fill;
			
			// The report is added first, so it is docked last and fills only the space the top and
			// bottom panels leave.
			Controls.Add(Rep);
			Controls.Add(StatusBar);
			Controls.Add(toolbar);

			ResumeLayout(true);
		}

		private void updatePageNumber()
		{
			// Shows, for example, 3/12 for page 3 of 12.
			txtPage.Text = rep.getPageNumber()+"/"+rep.getMaxPages();
		}

		/// <summary>
		/// Resets the view to one page and blocks until the window closes.
		/// </summary>
		public void ShowNow()
		{
 			refreshPageNumber();
			rep.setShowPages(1);
			ShowDialog();
		}

		private void eventActivated(Object sender, EventArgs e)
		{
			if (bActivated == false)
			{
				rep.setShowPages(1);
				updateZoomText();
				bActivated=true;
			}
		}

		private void refreshPageNumber()
		{
			// Display page status.
			updatePageNumber();
		}

		/// <summary>
		/// Moves forward only while below the last page; itemDown_actionPerformed mirrors this and
		/// stops at page 1.
		/// </summary>
		private void itemUp_actionPerformed(Object sender,EventArgs e)
		{
			if (rep.getPageNumber() < rep.getMaxPages()) 
			{
				rep.setPageNumber(rep.getPageNumber() + 1);
				updatePageNumber();
				Refresh();
			}
		}

		private void itemDown_actionPerformed(Object sender,EventArgs e)
		{
			if (rep.getPageNumber() > 1) 
			{
				rep.setPageNumber(rep.getPageNumber() - 1);
				updatePageNumber();
				Refresh();
			}
		}

		/// <summary>
		/// Changing the page mode changes which scale the zoom label shows, so the label is
		/// rewritten.
		/// </summary>
		private void itemOnepages_actionPerformed(Object sender,EventArgs e)
		{
			rep.setShowPages(1);
			updateZoomText();
			Refresh();
		}

		private void itemTwopages_actionPerformed(Object sender,EventArgs e)
		{
			rep.setShowPages(2);
			updateZoomText();
			Refresh();
		}

		private void itemFourpages_actionPerformed(Object sender,EventArgs e)
		{
			rep.setShowPages(4);
			updateZoomText();
			Refresh();
		}

		private void itemZoomup_actionPerformed(Object sender,EventArgs e)
		{
			increaseZoom();
			Refresh();
		}

		private void itemZoomdown_actionPerformed(Object sender,EventArgs e)
		{
			decreaseZoom();
			Refresh();
		}

		/// <summary>
		/// The HTML is built before the save dialog opens, even if the user then cancels; write
		/// errors are only logged.
		/// </summary>
		private void itemHTML_actionPerformed(Object sender,EventArgs e)
		{
			String s = rep.getHTML();
			SaveFileDialog sf = new SaveFileDialog();
			sf.InitialDirectory = Directory.GetCurrentDirectory();
			if (sf.ShowDialog() == DialogResult.OK)
			{
				if (sf.FileName.Length > 0)
				{
					try
					{
						StreamWriter writer = new StreamWriter(sf.FileName);
						writer.Write(s);
						writer.Close();
					}	
					catch (Exception err)
					{
						Console.WriteLine("Error saving HTML: "+err.Message);
					}
				}
			}
		}

		private void itemExit_actionPerformed(Object sender,EventArgs e)
		{
			// Setting DialogResult on a modal form closes it, and ShowDialog returns OK.
			DialogResult = DialogResult.OK;
		}

		private void itemPrint_actionPerformed(Object sender,EventArgs e)
		{
			printPreview();
		}

		private void printPreview()
		{
			rep.printPreview();
		}

		/// <summary>
		/// In one-page mode the label shows getScale, otherwise getScalePages; a scale of 1.25
		/// shows 125 %.
		/// </summary>
		private void updateZoomText()
		{
			if (rep.getShowPages()==1)
				txtZoom.Text = (int)(rep.getScale()*100)+" %";
			else 
				txtZoom.Text = (int)(rep.getScalePages()*100)+" %";
		}

		/// <summary>
		/// Steps by 0.25 while the scale is below 2, so from 1.0 the highest value reached is 2.0.
		/// decreaseZoom mirrors this and stops at 0.5.
		/// </summary>
		private void increaseZoom()
		{
			if (rep.getScale() < 2) 
			{
				rep.setScale(rep.getScale() + 0.25);
				updateZoomText();
				Refresh();
			}
		}

		private void decreaseZoom()
		{
			if (rep.getScale() > 0.5) 
			{
				rep.setScale(rep.getScale() - 0.25);
				updateZoomText();
				Refresh();
			}
		}
	}
}
