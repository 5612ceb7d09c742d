using System;
using System.Drawing;

namespace SELTANIA.RReport {

    /// <summary>
    /// This object allows printing barcodes, it uses the Rbarcode1D object.
    /// It can print 1 dimensional barcodes and is fully customizable.
    /// </summary>
    public class RBarcoding : RObject {
        public SELTANIA.RBarcode.Rbarcode1D barcode;
        Image barcodeImage=null;
        Boolean paint = false;

        public RBarcoding() {
            barcode=new SELTANIA.RBarcode.Rbarcode1D();
            barcode.Xsize=1;
            barcode.Nsize=2;
            barcode.BartopMargin=20;
            barcode.BarleftMargin=20;
            barcode.BarCheckCharacter=true;
            barcode.Code="123";
        }
        internal override System.Drawing.Image getImage() {
            return barcodeImage;
        }
        public override void print(System.Drawing.Graphics g, double px, double py, object Value) {
            
            //The image is written only when we update the barcode, we have a variable that detect the paint
            //This decreases the amount of memory used, preventing a lot of images in memory from appearing
            
            if (Value != null) setruntimeValue(Value);
            if (barcodeImage != null && (barcodeImage.Width != widthpixel || barcodeImage.Height != heightpixel)) { barcodeImage.Dispose(); barcodeImage = null; }
            if (barcodeImage == null) {
                barcodeImage = new Bitmap(widthpixel, heightpixel);
                paint = true;
            }
           if (paint) {
               barcode.setSize(widthpixel, heightpixel);
                Graphics gb;
                gb = Graphics.FromImage(barcodeImage);
                using (SolidBrush back = new SolidBrush(barcode.BarBackColor))
                    gb.FillRectangle(back, 0, 0, widthpixel, heightpixel);
                barcode.paintBarcode(gb);
                gb.Dispose();
                paint = false;
            }
            g.DrawImage(barcodeImage, (int)px, (int)py);

        }
        public override void setruntimeValue(object Value) {
            runtimeValue = Value;
            string aux = "";
            if (Value is string)
                aux = (string)Value;
            if (Value is int)
                aux = ""+(int)Value;
            if (Value is double)
                aux = "" + (double)Value;
            if (aux.Length == 0 && Value != null)
                aux = Value.ToString();

                //print Aux to the barcode buffer
                if (barcode.Code.CompareTo(aux) != 0) paint = true;
                barcode.Code = aux;
        }
        public override void importLine(String key, String val) {
            try {
                //Barcodes are special objects, they are stored as a collection of key and value pairs
                base.importLine(key, val);
                string k = key;
                string value = val;
                if (k.CompareTo("CODETYPE") == 0)
                    barcode.BarType = (SELTANIA.RBarcode.Rbarcode1D.tbarType)Convert.ToInt32(value);
                if (k.CompareTo("NSIZE") == 0)
                    barcode.Nsize = Convert.ToInt32(value);
                if (k.CompareTo("SUP_CODE") == 0)
                    barcode.BarSupplement = value;
                if (k.CompareTo("SUP_SEPA") == 0)
                    barcode.BarSupSeparation = Convert.ToInt32(value);
                if (k.CompareTo("SUP_HEIG") == 0)
                    barcode.BarSupHeight = Convert.ToInt32(value);
                if (k.CompareTo("SUPPLEME") == 0) {
                    if (value.CompareTo("2") == 0)
                        barcode.BarUPCEANSupplement2 = barcode.BarSupplement;
                    if (value.CompareTo("5") == 0)
                        barcode.BarUPCEANSupplement5 = barcode.BarSupplement;
                }
                if (k.CompareTo("POSTNETT") == 0)
                    barcode.BarPostnetHeightTallBar = Convert.ToInt32(value);
                if (k.CompareTo("POSTNETS") == 0)
                    barcode.BarPostnetHeightShortBar = Convert.ToInt32(value);
                if (k.CompareTo("XSIZE") == 0)
                    barcode.Xsize = Convert.ToInt32(value);
                if (k.CompareTo("ISIZE") == 0)
                    barcode.Isize = Convert.ToInt32(value);
                if (k.CompareTo("LEFTMARG") == 0)
                    barcode.BarleftMargin = Convert.ToInt32(value);
                if (k.CompareTo("TOPMARGI") == 0)
                    barcode.BartopMargin = Convert.ToInt32(value);
                if (k.CompareTo("BARCOLOR") == 0)
                    barcode.BarForeColor = convertColor(value);
                if (k.CompareTo("FONTC") == 0)
                    barcode.BarFontColor = convertColor(value);
                if (k.CompareTo("BACKC") == 0)
                    barcode.BarBackColor = convertColor(value);
                if (k.CompareTo("TEXTTOP") == 0)
                    barcode.BarTextOnTop = value.CompareTo("Y") == 0;
                if (k.CompareTo("GUARDBAR") == 0)
                    barcode.BarguardBars = (value.CompareTo("Y") == 0);
                if (k.CompareTo("UPCES") == 0) {
                    if (value.CompareTo("0") == 0)
                        barcode.BarUPCESytem = SELTANIA.RBarcode.Rbarcode1D.tUPCESystem.tUPCE_0;
                    if (value.CompareTo("1") == 0)
                        barcode.BarUPCESytem = SELTANIA.RBarcode.Rbarcode1D.tUPCESystem.tUPCE_1;
                }
                if (k.CompareTo("CODABARS") == 0) {
                    if (value.Length > 0)
                        barcode.BarCODABARStartChar = value.Substring(0, 1);
                }
                if (k.CompareTo("CODABARP") == 0) {
                    if (value.Length > 0)
                        barcode.BarCODABARStopChar = value.Substring(0, 1);
                }
                if (k.CompareTo("TEXTFONT") == 0)
                    barcode.BarFont = convertFont(value);
                if (k.CompareTo("HSIZE") == 0)
                    barcode.Hsize = Convert.ToInt32(value);
                if (k.CompareTo("BARCODE") == 0)
                    barcode.Code = value;
                if (k.CompareTo("CHECKC") == 0)
                    barcode.BarCheckCharacter = ((value.CompareTo("Y") == 0));
                if (k.CompareTo("CODE128S") == 0) {
                    if (value == "A")
                        barcode.BarCode128Set = SELTANIA.RBarcode.Rbarcode1D.tCode128Type.setA;
                    if (value == "B")
                        barcode.BarCode128Set = SELTANIA.RBarcode.Rbarcode1D.tCode128Type.setB;
                    if (value == "C")
                        barcode.BarCode128Set = SELTANIA.RBarcode.Rbarcode1D.tCode128Type.setC;
                }

                if (k.CompareTo("BARHEIGH") == 0)
                    barcode.BarHeight = Convert.ToInt32(value);
            } catch (Exception e) {
                Console.WriteLine (e.Message);
            }

        }

    }
}
