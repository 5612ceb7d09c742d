/*
 * Displays a splash window whose client area is sized to the splash.png image from the assembly's
 * Images resources and painted only by drawing that image at the origin.
 */
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;
namespace SELTANIA.RReportVB
{
	/// <summary>
	/// Summary description for Splash.
	/// </summary>
	public class Splash : Form
	{
        private Image splashIm;
        public Splash()
        {
            System.Resources.ResourceManager m = 
                new System.Resources.ResourceManager("Images", GetType().Assembly);
            splashIm = (Image)m.GetObject("splash.png");

           
          
            ControlBox = false;            
           
                      
            // Matching ClientSize to the image lets the image drawn at 0,0 fill the client area
            // exactly.
            ClientSize = new System.Drawing.Size(splashIm.Width, splashIm.Height);
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
               
            
        }
        /// <summary>
        /// Left empty so no background is erased before OnPaint draws the image.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            
            // Don't paint background image, only OnPaint().
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            if (splashIm != null)
            {
                // Draw the background image.
                e.Graphics.DrawImage(splashIm, 0, 0);
            }
        }
  
	}
}
