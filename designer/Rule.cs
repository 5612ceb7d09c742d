/*
 * Panel that draws a centimetre scale beside the report, with a tick and a number for each
 * centimetre. The owner sets the length in pixels through setWidth or setHeight, and either call
 * repaints. The orientation decides whether ticks run along x or along y.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SELTANIA.RReportVB
{
    /// <summary>
    /// Ruler beside the report, with a mark and a number for each cm
    /// </summary>
    public class Rule : Panel
    {
        public const int HORIZONTAL = 0;
        public const int VERTICAL = 1;
        /// <summary>
        /// Static, so it is shared by every ruler; a change shows on each ruler's next paint.
        /// </summary>
        public static int pixelsCM = 28;
        private int orientation;
        private int length;

        public Rule(int orientation)
        {
            this.orientation = orientation;
            Size = new Size(20, 20);
            BackColor = Color.White;
            Font = new Font(FontFamily.GenericSansSerif, 7f);
        }

        public void setWidth(int w)
        {
            length = w;
            Refresh();
        }

        public void setHeight(int h)
        {
            length = h;
            Refresh();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Ticks fall at 0, 28, 56 and so on, up to the length inclusive. A length of 100 draws
            // 0 to 3, the last at 84. The pixelsCM > 0 test stops the loop when the scale is zero.
            for (int cm = 0; cm * pixelsCM <= length && pixelsCM > 0; cm++)
            {
                int p = cm * pixelsCM;
                if (orientation == HORIZONTAL)
                {
                    // The tick covers the inner 8 pixels of the 20-pixel strip, and the number
                    // sits at the outer edge, just past the tick.
                    g.DrawLine(Pens.Black, p, 12, p, 20);
                    g.DrawString("" + cm, Font, Brushes.Black, p + 1, 0);
                }
                else
                {
                    g.DrawLine(Pens.Black, 12, p, 20, p);
                    g.DrawString("" + cm, Font, Brushes.Black, 0, p + 1);
                }
            }
        }
    }
}
