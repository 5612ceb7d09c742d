// Replacement for SELTANIA.RBarcode, a separate barcode product that cannot be had here, with the
// members that RBarcoding and RVBarcoding use. The symbols are encoded by ZXing.Net; CODE11, IND25,
// MAT25 and POSTNET, which it lacks, are drawn as a plain stand-in: a frame with the code as text.
using System;
using System.Drawing;
using ZXing.OneD;

namespace SELTANIA.RBarcode
{
    public class Rbarcode1D
    {
        public enum tbarType { BAR39 = 0, BAR39EXT, INTERLEAVED25, CODE11, CODABAR, MSI, UPCA, IND25, MAT25, CODE93, EAN13, EAN8, UPCE, CODE128, CODE93EXT, POSTNET, EAN128 = 18 }
        public enum tUPCESystem { tUPCE_0, tUPCE_1 }
        public enum tCode128Type { setA, setB, setC }

        public string Code = "";
        public tbarType BarType = tbarType.BAR39;
        public int Xsize = 1, Nsize = 2, Isize = 1, Hsize = 0;
        public int BartopMargin, BarleftMargin, BarHeight;
        public bool BarCheckCharacter, BarTextOnTop, BarguardBars = true;
        public Color BarForeColor = Color.Black, BarFontColor = Color.Black, BarBackColor = Color.White;
        public Font BarFont = new Font(FontFamily.GenericSansSerif, 8);
        public string BarSupplement = "", BarUPCEANSupplement2 = "", BarUPCEANSupplement5 = "";
        public int BarSupSeparation = 10, BarSupHeight = 0;
        public int BarPostnetHeightTallBar = 10, BarPostnetHeightShortBar = 5;
        public tUPCESystem BarUPCESytem = tUPCESystem.tUPCE_0;
        public string BarCODABARStartChar = "A", BarCODABARStopChar = "B";
        public tCode128Type BarCode128Set = tCode128Type.setB;
        private int width, height;

        public void setSize(int w, int h) { width = w; height = h; }

        private bool[] encode()
        {
            switch (BarType)
            {
                case tbarType.BAR39: case tbarType.BAR39EXT: return new Code39Writer().encode(Code);
                case tbarType.INTERLEAVED25: return new ITFWriter().encode(Code);
                case tbarType.CODABAR: return new CodaBarWriter().encode(BarCODABARStartChar + Code + BarCODABARStopChar);
                case tbarType.MSI: return new MSIWriter().encode(Code);
                case tbarType.UPCA: return new EAN13Writer().encode("0" + Code);
                case tbarType.UPCE: return new UPCEWriter().encode(Code.Length == 6 ? (BarUPCESytem == tUPCESystem.tUPCE_0 ? "0" : "1") + Code : Code);
                case tbarType.EAN13: return new EAN13Writer().encode(Code);
                case tbarType.EAN8: return new EAN8Writer().encode(Code);
                case tbarType.CODE93: case tbarType.CODE93EXT: return new Code93Writer().encode(Code);
                case tbarType.CODE128: return new Code128Writer().encode(Code);
                case tbarType.EAN128: return new Code128Writer().encode("\u00f1" + Code);
            }
            return null;
        }

        public void paintBarcode(Graphics g)
        {
            bool[] modules = null;
            try { modules = encode(); }
            catch (Exception e) { Console.WriteLine("Barcode " + BarType + " " + Code + ": " + e.Message); }
            int textHeight = (int)BarFont.GetHeight(g) + 2;
            int barHeight = BarHeight > 0 ? BarHeight : height - BartopMargin - textHeight;
            int barsTop = BarTextOnTop ? BartopMargin + textHeight : BartopMargin;
            int barsWidth = modules == null ? width - 2 * BarleftMargin : modules.Length * Xsize;
            if (modules == null)
                g.DrawRectangle(new Pen(BarForeColor), BarleftMargin, barsTop, barsWidth, barHeight);
            else
            {
                Brush bars = new SolidBrush(BarForeColor);
                for (int i = 0; i < modules.Length; i++)
                    if (modules[i]) g.FillRectangle(bars, BarleftMargin + i * Xsize, barsTop, Xsize, barHeight);
            }
            StringFormat centre = new StringFormat();
            centre.Alignment = StringAlignment.Center;
            int textTop = BarTextOnTop ? BartopMargin : barsTop + barHeight;
            if (modules == null) textTop = barsTop + (barHeight - textHeight) / 2;
            g.DrawString(Code, BarFont, new SolidBrush(BarFontColor), new RectangleF(BarleftMargin, textTop, barsWidth, textHeight), centre);
        }
    }
}
