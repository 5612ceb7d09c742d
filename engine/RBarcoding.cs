/*
 * Draws a one-dimensional barcode from an Rbarcode1D settings object, keeping the result in a
 * cached bitmap the size of the object in pixels. setruntimeValue turns the printed value into the
 * barcode text and sets a flag only when that text changes. print rebuilds the bitmap when the
 * pixel size changes and repaints it only when the flag is set, then draws the cached bitmap.
 * importLine copies the stored key and value pairs of the project file onto the barcode settings.
 */
using System;
using System.Drawing;

namespace SELTANIA.RReport {

    /// <summary>
    /// This object allows printing barcodes, it uses the Rbarcode1D object.
    /// It can print 1 dimensional barcodes and is fully customizable.
    /// </summary>
    public class RBarcoding : RObject {
        /// <summary>
        /// The barcode settings and text. The constructor gives them defaults, and importLine and
        /// setruntimeValue change them afterwards.
        /// </summary>
        public SELTANIA.RBarcode.Rbarcode1D barcode;
        /// <summary>
        /// Stays null until the first print. After that it always has the current widthpixel by
        /// heightpixel size, so getImage returns null before any print.
        /// </summary>
        Image barcodeImage=null;
        /// <summary>
        /// True when the cached bitmap no longer matches the barcode text; print clears it after
        /// repainting.
        /// </summary>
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
            // If widthpixel or heightpixel changed since the last print, for instance after
            // convertToPixels with another resolution, the old bitmap is disposed and dropped so a
            // new one is made at the new size.
            if (barcodeImage != null && (barcodeImage.Width != widthpixel || barcodeImage.Height != heightpixel)) { barcodeImage.Dispose(); barcodeImage = null; }
            if (barcodeImage == null) {
                // A new bitmap is blank, so it must be painted; widthpixel and heightpixel must
                // both be positive here, as Bitmap rejects a zero size.
                barcodeImage = new Bitmap(widthpixel, heightpixel);
                paint = true;
            }
           if (paint) {
               // The barcode is laid out for the bitmap's size before drawing, so the bars fit the
               // area.
               barcode.setSize(widthpixel, heightpixel);
                Graphics gb = Graphics.FromImage(barcodeImage);
                // The bitmap is first filled with BarBackColor so the parts the bars do not cover
                // show the background colour.
                using (SolidBrush back = new SolidBrush(barcode.BarBackColor))
                    gb.FillRectangle(back, 0, 0, widthpixel, heightpixel);
                barcode.paintBarcode(gb);
                gb.Dispose();
                // Later prints with the same text and size just draw the cached bitmap again.
                paint = false;
            }
            g.DrawImage(barcodeImage, (int)px, (int)py);

        }
        /// <summary>
        /// A string is used as it is, an int or double goes through string concatenation, and any
        /// other non-null value through ToString. For example, 42 becomes "42", and a double is
        /// formatted with the current culture, so 3.5 may become "3,5".
        /// </summary>
        public override void setruntimeValue(object Value) {
            runtimeValue = Value;
            string code = "";
            if (Value is string)
                code = (string)Value;
            if (Value is int)
                code = ""+(int)Value;
            if (Value is double)
                code = "" + (double)Value;
            if (code.Length == 0 && Value != null)
                code = Value.ToString();

                //print the code to the barcode buffer
                if (barcode.Code.CompareTo(code) != 0) paint = true;
                // A repaint is flagged only when the new text differs from the current Code; the
                // same text keeps the cached bitmap.
                barcode.Code = code;
        }
        public override void importLine(String key, String val) {
            // Each key is tested against every branch. A value that fails to convert throws, which
            // stops the rest of this line, but settings made from earlier lines stay as they are.
            try {
                //Barcodes are special objects, they are stored as a collection of key and value pairs
                base.importLine(key, val);
                if (key.CompareTo("CODETYPE") == 0)
                    barcode.BarType = (SELTANIA.RBarcode.Rbarcode1D.tbarType)Convert.ToInt32(val);
                if (key.CompareTo("NSIZE") == 0)
                    barcode.Nsize = Convert.ToInt32(val);
                if (key.CompareTo("SUP_CODE") == 0)
                    barcode.BarSupplement = val;
                if (key.CompareTo("SUP_SEPA") == 0)
                    barcode.BarSupSeparation = Convert.ToInt32(val);
                if (key.CompareTo("SUP_HEIG") == 0)
                    barcode.BarSupHeight = Convert.ToInt32(val);
                // Copies the BarSupplement text already read, so SUP_CODE must be imported before
                // SUPPLEME for the right supplement to be used; values other than "2" or "5" do
                // nothing.
                if (key.CompareTo("SUPPLEME") == 0) {
                    if (val.CompareTo("2") == 0)
                        barcode.BarUPCEANSupplement2 = barcode.BarSupplement;
                    if (val.CompareTo("5") == 0)
                        barcode.BarUPCEANSupplement5 = barcode.BarSupplement;
                }
                if (key.CompareTo("POSTNETT") == 0)
                    barcode.BarPostnetHeightTallBar = Convert.ToInt32(val);
                if (key.CompareTo("POSTNETS") == 0)
                    barcode.BarPostnetHeightShortBar = Convert.ToInt32(val);
                if (key.CompareTo("XSIZE") == 0)
                    barcode.Xsize = Convert.ToInt32(val);
                if (key.CompareTo("ISIZE") == 0)
                    barcode.Isize = Convert.ToInt32(val);
                if (key.CompareTo("LEFTMARG") == 0)
                    barcode.BarleftMargin = Convert.ToInt32(val);
                if (key.CompareTo("TOPMARGI") == 0)
                    barcode.BartopMargin = Convert.ToInt32(val);
                if (key.CompareTo("BARCOLOR") == 0)
                    barcode.BarForeColor = convertColor(val);
                if (key.CompareTo("FONTC") == 0)
                    barcode.BarFontColor = convertColor(val);
                if (key.CompareTo("BACKC") == 0)
                    barcode.BarBackColor = convertColor(val);
                if (key.CompareTo("TEXTTOP") == 0)
                    barcode.BarTextOnTop = val.CompareTo("Y") == 0;
                if (key.CompareTo("GUARDBAR") == 0)
                    barcode.BarguardBars = (val.CompareTo("Y") == 0);
                if (key.CompareTo("UPCES") == 0) {
                    // Only "0" and "1" select a system; any other value leaves it unchanged.
                    if (val.CompareTo("0") == 0)
                        barcode.BarUPCESytem = SELTANIA.RBarcode.Rbarcode1D.tUPCESystem.tUPCE_0;
                    if (val.CompareTo("1") == 0)
                        barcode.BarUPCESytem = SELTANIA.RBarcode.Rbarcode1D.tUPCESystem.tUPCE_1;
                }
                if (key.CompareTo("CODABARS") == 0) {
                    // Only the first character is kept, and an empty value is ignored.
                    if (val.Length > 0)
                        barcode.BarCODABARStartChar = val.Substring(0, 1);
                }
                if (key.CompareTo("CODABARP") == 0) {
                    if (val.Length > 0)
                        barcode.BarCODABARStopChar = val.Substring(0, 1);
                }
                if (key.CompareTo("TEXTFONT") == 0)
                    barcode.BarFont = convertFont(val);
                if (key.CompareTo("HSIZE") == 0)
                    barcode.Hsize = Convert.ToInt32(val);
                // Sets the text directly, without setting the repaint flag.
                if (key.CompareTo("BARCODE") == 0)
                    barcode.Code = val;
                if (key.CompareTo("CHECKC") == 0)
                    barcode.BarCheckCharacter = ((val.CompareTo("Y") == 0));
                if (key.CompareTo("CODE128S") == 0) {
                    // The set letter must match exactly and in upper case, or the set stays
                    // unchanged.
                    if (val == "A")
                        barcode.BarCode128Set = SELTANIA.RBarcode.Rbarcode1D.tCode128Type.setA;
                    if (val == "B")
                        barcode.BarCode128Set = SELTANIA.RBarcode.Rbarcode1D.tCode128Type.setB;
                    if (val == "C")
                        barcode.BarCode128Set = SELTANIA.RBarcode.Rbarcode1D.tCode128Type.setC;
                }

                if (key.CompareTo("BARHEIGH") == 0)
                    barcode.BarHeight = Convert.ToInt32(val);
            } catch (Exception e) {
                // Failures are only written to the console and the object keeps its previous
                // settings.
                Console.WriteLine (e.Message);
            }

        }

    }
}
