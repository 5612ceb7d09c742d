using System;
using System.Drawing.Imaging;
using System.IO;
using com.lowagie.text;
using com.lowagie.text.pdf;
using java.util;
using java.awt;

namespace SELTANIA.RReport
{
    /// <summary>
    /// This class makes possible to print a table layout on a PDF Document
    /// using iText Framework.
    /// </summary>
    public class PDFLayer
    {
        private com.lowagie.text.Document PDFDocument;
        private com.lowagie.text.pdf.PdfContentByte contentByte = null;
        /// <summary>
        /// A relative path, resolved against the current working directory.
        /// </summary>
        public static String fontsDirectory = @".\fonts\";
        public static String tmpFilesDir = Directory.GetCurrentDirectory();
        private System.Random rnd = new System.Random();

        //PUBLIC methods 

        public PDFLayer(String file, int w, int h, String title)
        {
            try
            {
                //Create the root
                PDFDocument = new com.lowagie.text.Document(new
                    com.lowagie.text.Rectangle(w, h), 0, 0, 0, 0);

                com.lowagie.text.pdf.PdfWriter writer = null;
                writer = com.lowagie.text.pdf.PdfWriter.getInstance(PDFDocument, new
                    java.io.FileOutputStream(file));

                PDFDocument.addAuthor("RReport");
                PDFDocument.addSubject(title);
                PDFDocument.open();
                contentByte = writer.getDirectContent();

            }
            catch (System.Exception e)
            {
                Console.WriteLine("Error creating PDF : " + e.Message);
                // The error is logged and then rethrown to the caller.
                throw;
            }
        }
        public PDFLayer()
        {
            // No writer is attached here and contentByte stays null. Printing lines, rectangles,
            // fields and combos therefore needs the file constructor.
            PDFDocument = new com.lowagie.text.Document(new
                    com.lowagie.text.Rectangle(500, 500), 0, 0, 0, 0);
        }

        public void newPage()
        {
            PDFDocument.newPage();
        }

        public void close()
        {
            try
            {
                // Closing writes out the rest of the file. An error here is only logged, not
                // rethrown.
                PDFDocument.close();
            }
            catch (System.Exception e)
            {
                Console.WriteLine("Error Closing PDF " + e.Message);
            }
        }

        /// <summary>
        /// This method makes the start of the print process. 
        /// The print has already the 2-dimension position of the RObject .
        ///
        /// </summary>
        /// <param name="o"> RObject which has to be printed. </param>
        /// <param name="x"> Horizontal position in pixels where RObject has to be printed. </param>
        /// <param name="y">  Vertical position in pixels where RObject has to be printed. </param>
        /// <param name="Value">  Value to be printed on the RObject </param>
        public void print(RObject o, double x, double y, Object Value)
        {
            // Each type goes to its own printer. Barcodes and graphs draw their own image and
            // ignore Value; other types print nothing.
            if (o is RLine) printLine((RLine)o, x, y, Value); else
            if (o is RRectangle) printRectangle((RRectangle)o, x, y, Value); else
            if (o is RField) printField((RField)o, x, y, Value); else
            if (o is RCheck) printCheck((RCheck)o, x, y, Value); else
            if (o is RCombo) printCombo((RCombo)o, x, y, Value); else
            if (o is RBarcoding) printImage(((RBarcoding)o).getImage(), x, y, o.heightpixel); else
            if (o is RGraph) printImage(((RGraph)o).getImage(), x, y, o.heightpixel); else
            if (o is RPicture) printPicture((RPicture)o, x, y, Value);
        }

        internal Color convertColor(System.Drawing.Color c)
        {
            // Packs the color as 0xRRGGBB and drops alpha. R=255, G=128, B=0 gives 16744448.
            Color jc = new Color((c.R * 256 * 256) + (c.G * 256) + c.B);
            return jc;
        }

        /// <summary>
        /// This method prints a rectangle. 
        /// 
        /// </summary>
        /// <param name="RRec"> RRectangle which has to be printed. </param>
        /// <param name="px"> Horizontal position in pixels where RRectangle has to be printed. </param>
        /// <param name="py"> Vertical position in pixels where RRectangle has to be printed. </param>
        /// <param name="Value"> Value to be printed  on the RRectangle. </param>
        protected void printRectangle(RRectangle RRec, double px, double py, Object Value)
        {
            contentByte.setLineWidth(1);

            // Color.Equals also compares the known-color identity. Only a fill of Color.White
            // itself is skipped; a white built from RGB values is still filled.
            if (!RRec.fillColor.Equals(System.Drawing.Color.White))
            {
                //draw fill color
                contentByte.setColorFill(convertColor(RRec.fillColor));
                // Shapes are traced from the top-left corner (px, py) downward, since PDF y grows
                // upward.
                contentByte.moveTo((int)px, (int)py);
                contentByte.lineTo((int)px, (int)py - RRec.heightpixel);
                contentByte.lineTo((int)px + RRec.widthpixel, (int)py - RRec.heightpixel);
                contentByte.lineTo((int)px + RRec.widthpixel, (int)py);
                contentByte.lineTo((int)px, (int)py);
                contentByte.fillStroke();
            }

            // contentByte keeps its dash pattern between calls, so it is reset to solid before
            // each shape.
            contentByte.setLineDash(0);
            // Without a Style no border is drawn, only the fill.
            if (RRec.Style != null)
            {
                // Dashes are 4 on and 4 off, dots 2 on and 2 off, both starting at phase 0.
                if (RRec.Style.getType() == RLineStyle.LINE_DASHED)
                    contentByte.setLineDash(4, 4, 0);
                if (RRec.Style.getType() == RLineStyle.LINE_DOTS)
                    contentByte.setLineDash(2, 2, 0);

                if (RRec.Style != null) contentByte.setColorStroke(convertColor(RRec.Style.getColor()));
                else contentByte.setColorStroke(convertColor(System.Drawing.Color.Black));

                contentByte.moveTo((int)px, (int)py);
                contentByte.lineTo((int)px, (int)py - RRec.heightpixel);
                contentByte.lineTo((int)px + RRec.widthpixel, (int)py - RRec.heightpixel);
                contentByte.lineTo((int)px + RRec.widthpixel, (int)py);
                contentByte.lineTo((int)px, (int)py);
                contentByte.stroke();
            }
        }

        /// <summary>
        /// This method prints an Drawing.Image (Net) on the PDFDocument. 
        /// It converts it to an iText Image.
        /// 
        /// </summary>
        /// <param name="image">  Drawing.image to be converted and printed. </param>
        /// <param name="px"> Horizontal position in pixels where Image has to be printed. </param>
        /// <param name="py"> Vertical position in pixels where Image has to be printed. </param>
        /// <param name="height"> Image heigth. </param>
        protected void printImage(System.Drawing.Image image, double px, double py, int height)
        {
            com.lowagie.text.Image jim = null;
            try
            {
                jim = convertToJavaImage(image);
                if (jim != null)
                {

                    // setAbsolutePosition takes the lower-left corner and PDF y grows upward. py
                    // is the top edge, so the image is moved down by its height.
                    jim.setAbsolutePosition((int)px, (int)py - height);
                    PDFDocument.add(jim);
                }
            }
            catch (System.Exception e)
            {
                Console.WriteLine("Error adding image: " + e.Message);
            }
        }

        protected com.lowagie.text.Image convertToJavaImage(System.Drawing.Image im)
        {
            String tmpFile = tmpFilesDir + "\\tmpImage" + rnd.Next() + ".png";
            im.Save(tmpFile, ImageFormat.Png);

            // The image is encoded as PNG in memory. The capacity is only a starting size, and the
            // stream grows as needed.
            System.IO.MemoryStream ms = new MemoryStream(500000); // Stored Image
            im.Save(ms, ImageFormat.Png);
            com.lowagie.text.Image res = null;
            // Create a byte array to read data from the MemoryStream
            try
            {
                byte[] fileOut = ms.ToArray();
                // Java bytes are signed, so each byte is reinterpreted as sbyte with its bits
                // kept: 200 becomes -56.
                sbyte[] javaFileOut = new sbyte[fileOut.GetLength(0)];
                // Copy .NET byte[] to Java byte[]
                for (int i = 0; i < fileOut.GetLength(0); i++)
                    javaFileOut[i] = (sbyte)fileOut[i];

                // Load Image with Java
                res = com.lowagie.text.Image.getInstance(javaFileOut);
            }
            catch (System.Exception e)
            {
                Console.WriteLine("Error loading java image " + e.Message);
            }
            try
            {
                File.Delete(tmpFile);
            }
            catch (System.Exception e)
            {
                Console.WriteLine("Error deleting tmp image file " + e.Message);
            }
            // Null when iText cannot read the image. Callers skip a null image.
            return res;
        }

        /// <summary>
        /// This method prints an RPicture according its own specification.
        /// 
        /// </summary>
        /// <param name="RPic">  picture to be printed. </param>
        /// <param name="px"> Horizontal position in pixels where Picture has to be printed. </param>
        /// <param name="py"> Vertical position in pixels where Picture has to be printed. </param>
        /// <param name="Value"> Value to be printed. </param>
        protected void printPicture(RPicture RPic, double px, double py, Object Value)
        {
            com.lowagie.text.Image jim = null;
            try
            {
                // Only an RImageFile or a System.Drawing.Image value draws anything.
                if (Value is RImageFile)
                {
                    RImageFile rim = (RImageFile)Value;
                    jim = convertToJavaImage(((RImageFile)Value).getImage());
                }
                if (Value is System.Drawing.Image)
                {
                    System.Drawing.Image def = (System.Drawing.Image)Value;
                    if (def == null) Console.WriteLine("Image could not be loaded.");
                    jim = convertToJavaImage(def);
                }


                if (jim != null)
                {
                    // scaleToFit keeps the aspect ratio within the box. The image's bottom is
                    // still placed at the box's bottom edge.
                    if (RPic.scale) jim.scaleToFit(RPic.widthpixel, RPic.heightpixel);
                    jim.setAbsolutePosition((int)px, (int)py - RPic.heightpixel);
                    PDFDocument.add(jim);
                }
            }
            catch (System.Exception e)
            {
                Console.WriteLine("Error adding PDF Picture: " + e.Message);
            }
        }


        /// <summary>
        /// This method prints a line according to line direction.
        /// 
        /// </summary>
        /// <param name="RLi">  RLine to be printed. </param>
        /// <param name="px"> Horizontal position in pixels where RLine has to be printed. </param>
        /// <param name="py"> Vertical position in pixels where RLine has to be printed. </param>
        /// <param name="Value"> Value to be printed. </param>
        protected void printLine(RLine RLi, double px, double py, Object Value)
        {
            // HORIZONTAL and VERTICAL zero one extent. Any other direction draws a diagonal from
            // the top-left to the bottom-right corner.
            int h = RLi.heightpixel, w = RLi.widthpixel;
            if (RLi.lineDirection == RLine.HORIZONTAL) h = 0;
            if (RLi.lineDirection == RLine.VERTICAL) w = 0;
            contentByte.setLineDash(0);
            if (RLi.Style != null)
            {
                if (RLi.Style.getType() == RLineStyle.LINE_DASHED)
                    contentByte.setLineDash(4, 4, 0);
                if (RLi.Style.getType() == RLineStyle.LINE_DOTS)
                    contentByte.setLineDash(2, 2, 0);
            }
            // Without a Style the line is solid black.
            if (RLi.Style != null) contentByte.setColorStroke(convertColor(RLi.Style.Color));
            else contentByte.setColorStroke(java.awt.Color.black);

            contentByte.setLineWidth(1);
            contentByte.moveTo((int)px, (int)py);
            contentByte.lineTo((int)(px + w), (int)(py - h));
            contentByte.stroke();
        }

        /// <summary>
        /// This method printh a RField .
        /// 
        /// </summary>
        /// <param name="RFi"> RField to be printed. </param>
        /// <param name="px"> Horizontal position in pixels where RField has to be printed. </param>
        /// <param name="py"> Vertical position in pixels where RField has to be printed. </param>
        /// <param name="Value">  Value to be printed. </param>
        protected void printField(RField RFi, double px, double py, Object Value)
        {
            try
            {
                if (RFi.lines == null) return;
                for (int k = 0; k < RFi.lines.GetLength(0); k++)
                {
                    String lnn = RFi.lines[k];
                    com.lowagie.text.pdf.BaseFont font = getFont(RFi.FontType);
                    // py moves down one line feed before each line, so the first baseline sits
                    // lineFeedSize below the top edge.
                    py = py - RFi.lineFeedSize;
                    // Rotated text is drawn into a template of the field's size at baseline 0,
                    // then placed with a transform. Only 90, 180 and 270 place it; other positive
                    // angles draw nothing.
                    if (RFi.rotation > 0)
                    {
                        //The font is rotated, lets create a template and rotate it
                        com.lowagie.text.pdf.PdfTemplate tp = contentByte.createTemplate(
                            RFi.widthpixel, RFi.heightpixel);

                        tp.beginText();
                        tp.setColorStroke(convertColor(RFi.FontColor));
                        tp.setColorFill(convertColor(RFi.FontColor));
                        // The size is cast to int, so a 10.5 point font draws at 10.
                        tp.setFontAndSize(font, (int)RFi.FontType.Size);
                        if (RFi.Align == RObject.ALIGN_RIGHT)
                            tp.showTextAligned(com.lowagie.text.pdf.PdfContentByte.
                                ALIGN_RIGHT, lnn, RFi.widthpixel, 0, 0);
                        if (RFi.Align == RObject.ALIGN_CENTER)
                            tp.showTextAligned(com.lowagie.text.pdf.PdfContentByte.
                                ALIGN_CENTER, lnn, RFi.widthpixel / 2, 0, 0);
                        if (RFi.Align == RObject.ALIGN_LEFT)
                            tp.showTextAligned(com.lowagie.text.pdf.PdfContentByte.
                                    ALIGN_LEFT, lnn, 0, 0, 0);

                        tp.endText();

                        if (RFi.rotation == 270)
                            contentByte.addTemplate(tp, 0, 1, -1, 0, (int)px + RFi.heightpixel, (int)py);
                        if (RFi.rotation == 180)
                            contentByte.addTemplate(tp, -1, 0, 0, -1, (int)px + RFi.widthpixel, (int)py);
                        if (RFi.rotation == 90)
                            contentByte.addTemplate(tp, 0, -1, 1, 0, (int)px + RFi.heightpixel, (int)py);
                    }
                    else
                    {
                        //No rotation
                        contentByte.beginText();
                        contentByte.setColorStroke(convertColor(RFi.FontColor));
                        contentByte.setColorFill(convertColor(RFi.FontColor));
                        contentByte.setFontAndSize(font, (int)RFi.FontType.Size);
                        // An Align value other than the three below draws no text.
                        if (RFi.Align == RObject.ALIGN_RIGHT)
                            contentByte.showTextAligned(com.lowagie.text.pdf.PdfContentByte.
                                ALIGN_RIGHT, lnn, (int)px + RFi.widthpixel, (int)py, 0);
                        if (RFi.Align == RObject.ALIGN_CENTER)
                            contentByte.showTextAligned(com.lowagie.text.pdf.PdfContentByte.
                                ALIGN_CENTER, lnn, (int)px + RFi.widthpixel / 2, (int)py, 0);
                        if (RFi.Align == RObject.ALIGN_LEFT)
                            contentByte.showTextAligned(com.lowagie.text.pdf.PdfContentByte.
                                    ALIGN_LEFT, lnn, (int)px, (int)py, 0);

                        contentByte.endText();
                    }
                }
            }
            catch (System.Exception e)
            {
                // An error is logged, and the remaining lines of this field are not drawn.
                Console.WriteLine("Error adding PDF Field " + e.Message);
            }
        }

        /// <summary>
        /// This method printh a RCheck .
        /// 
        /// </summary>
        /// <param name="RCh">  RCheck to be printed. </param>
        /// <param name="px"> Horizontal position in pixels where RCheck has to be printed. </param>
        /// <param name="py">  Vertical position in pixels where RCheck has to be printed. </param>
        /// <param name="Value">  Boolean flag. </param>
        protected void printCheck(RCheck RCh, double px, double py, Object Value)
        {
            // A missing value counts as true, and a non-boolean value prints nothing.
            if (Value == null) Value = true;
            if (Value is bool)
            {
                com.lowagie.text.Image jim = null;
                bool flag = (bool)Value;
                try
                {
                    if ((flag) && (RCh.getTrueImage() != null))
                    {

                        // An image that is not loaded is not drawn.
                        if (RCh.getTrueImage().getLoaded())
                            jim = convertToJavaImage(RCh.getTrueImage().getImage());

                    }
                    if ((!flag) && (RCh.getFalseImage() != null))
                    {
                        if (RCh.getFalseImage().getLoaded())
                            jim = convertToJavaImage(RCh.getFalseImage().getImage());
                    }



                    if (jim != null)
                    {
                        jim.setAbsolutePosition((int)px, (int)py - RCh.heightpixel);
                        PDFDocument.add(jim);
                    }

                }
                catch (System.Exception e)
                {
                    Console.WriteLine("Error adding PDF check: " + e.Message);
                }
            }
        }

        /// <summary>
        /// This method printh a RCombo .
        /// 
        /// </summary>
        /// <param name="RCo">  RCombo to be printed. </param>
        /// <param name="px"> Horizontal position in pixels where RCombo has to be printed. </param>
        /// <param name="py"> Vertical position in pixels where RCombo has to be printed. </param>
        /// <param name="Value">  value to be compared with combo keys. </param>
        protected void printCombo(RCombo RCo, double px, double py, Object Value)
        {
            int i;
            int kwidth = 0;
            // A missing value falls back to the default. Without a default nothing is printed.
            if (Value == null) Value = RCo.getdefaultValue();
            if (Value == null) return;
            // Numbers are turned into text so they can match the keys. Convert.ToString uses the
            // current culture, so keys for doubles must be written the same way.
            if (Value is int) Value = Convert.ToString((int)Value);
            if (Value is long) Value = Convert.ToString((long)Value);
            if (Value is double) Value = Convert.ToString((double)Value);
            if (!(Value is String)) return;
            String theKey = (String)Value;

            kwidth = 0;
            // Keys and Values are parallel arrays. CompareTo is culture-sensitive, and only
            // equality is used here.
            for (i = 0; i < RCo.Keys.GetLength(0); i++) if (theKey.CompareTo(RCo.Keys[i]) == 0) break;
            if (i >= RCo.Keys.GetLength(0)) return; //Not Found
            if (i >= RCo.Values.GetLength(0)) return; //Not Found
            // A null entry prints nothing.
            if (RCo.Values[i] == null)
            {
            }
            else
                try
                {
                    if (RCo.Values[i] is String)
                    {
                        String theValue = (String)RCo.Values[i];
                        com.lowagie.text.pdf.BaseFont font = getFont(RCo.FontType);
                        // getWidth returns thousandths of the font size, so width*size/1000 gives
                        // points: 500 at size 12 is 6. Integer division truncates.
                        int vwidth = font.getWidth(theValue) * (int)RCo.FontType.Size / 1000;

                        if (RCo.printKey)
                        {
                            //Print The Key 
                            com.lowagie.text.pdf.BaseFont kfont = getFont(RCo.KeyFontType);
                            kwidth = kfont.getWidth(theKey) * (int)RCo.KeyFontType.Size / 1000;
                            contentByte.beginText();
                            contentByte.setColorStroke(convertColor(RCo.KeyFontColor));
                            contentByte.setColorFill(convertColor(RCo.KeyFontColor));
                            contentByte.setFontAndSize(kfont, (int)RCo.KeyFontType.Size);
                            if (RCo.Align == RObject.ALIGN_RIGHT)
                                contentByte.showTextAligned(com.lowagie.text.pdf.PdfContentByte.
                                    ALIGN_RIGHT, theKey, (int)px + RCo.widthpixel - vwidth,
                                            (int)py - RCo.heightpixel, 0);
                            if (RCo.Align == RObject.ALIGN_LEFT)
                                contentByte.showTextAligned(com.lowagie.text.pdf.PdfContentByte.
                                    ALIGN_LEFT, theKey, (int)px, (int)py - RCo.heightpixel, 0);
                            contentByte.endText();
                        }

                        //The font
                        contentByte.beginText();
                        contentByte.setColorStroke(convertColor(RCo.FontColor));
                        contentByte.setColorFill(convertColor(RCo.FontColor));
                        contentByte.setFontAndSize(font, (int)RCo.FontType.Size);
                        if (RCo.Align == RObject.ALIGN_RIGHT)
                            contentByte.showTextAligned(com.lowagie.text.pdf.PdfContentByte.
                                ALIGN_RIGHT, theValue, (int)px + RCo.widthpixel,
                                (int)py - RCo.heightpixel, 0);

                        if (RCo.Align == RObject.ALIGN_CENTER)
                            contentByte.showTextAligned(com.lowagie.text.pdf.PdfContentByte.
                                ALIGN_CENTER, theValue, (int)px + RCo.widthpixel / 2,
                                (int)py - RCo.heightpixel, 0);

                        if (RCo.Align == RObject.ALIGN_LEFT)
                            contentByte.showTextAligned(com.lowagie.text.pdf.PdfContentByte.
                                ALIGN_LEFT, theValue, (int)px + kwidth, (int)py - RCo.heightpixel, 0);

                        contentByte.endText();

                    }

                    if ((RCo.Values[i] is RImageFile) || (RCo.Values[i] is System.Drawing.Image) || (RCo.Values[i] is java.awt.Image))
                    {
                        //The image
                        com.lowagie.text.Image jim = null;
                        if (RCo.Values[i] is RImageFile) jim = convertToJavaImage(((RImageFile)RCo.Values[i]).getImage());
                        if (RCo.Values[i] is System.Drawing.Image) jim = convertToJavaImage((System.Drawing.Image)RCo.Values[i]);

                        // In the image case the key is printed only with left alignment, and the
                        // image is placed after it.
                        if (RCo.printKey)
                        {
                            //Print The Key 
                            com.lowagie.text.pdf.BaseFont kfont = getFont(RCo.KeyFontType);
                            kwidth = kfont.getWidth(theKey) * (int)RCo.KeyFontType.Size / 1000;
                            contentByte.beginText();
                            contentByte.setColorStroke(convertColor(RCo.KeyFontColor));
                            contentByte.setColorFill(convertColor(RCo.KeyFontColor));
                            contentByte.setFontAndSize(kfont, (int)RCo.KeyFontType.Size);
                            if (RCo.Align == RObject.ALIGN_LEFT)
                                contentByte.showTextAligned(com.lowagie.text.pdf.PdfContentByte.
                                    ALIGN_LEFT, theKey, (int)px, (int)py - RCo.heightpixel, 0);
                            contentByte.endText();
                        }

                        if (jim != null)
                        {
                            jim.setAbsolutePosition((int)px + kwidth, (int)py - RCo.heightpixel);
                            PDFDocument.add(jim);
                        }
                    }

                }
                catch (System.Exception e)
                {
                    Console.WriteLine("Error adding PDF Combo " + e.Message);
                }
        }

        /// <summary>
        /// Internal use method, returns the com.lowagie.text.pdf.BaseFont of a System.Drawing.Font.
        /// 
        /// </summary>
        /// <param name="f"> The RReport font to be converted. </param>
        /// <returns> The com.lowagie.text.pdf.BaseFont (iText) </returns>
        private com.lowagie.text.pdf.BaseFont getFont(System.Drawing.Font f)
        {
            String fnt = BaseFont.COURIER;
            int size = 10;
            bool base14 = false;

            if (f != null)
            {
                size = (int)f.Size;
                String fname = f.Name;
                // Names match by substring and a later match wins, so Times New Roman gets Times.
                // Within a family, italic overrides bold, and both together pick the combined
                // face.
                if (fname.ToLower().IndexOf("courier") >= 0)
                {
                    fnt = BaseFont.COURIER;
                    if (f.Bold) fnt = BaseFont.COURIER_BOLD;
                    if (f.Italic) fnt = BaseFont.COURIER_OBLIQUE;
                    if (f.Bold && f.Italic) fnt = BaseFont.COURIER_BOLDOBLIQUE;
                    base14 = true;
                }

                if (fname.ToLower().IndexOf("helvetica") >= 0)
                {
                    fnt = BaseFont.HELVETICA;
                    if (f.Bold) fnt = BaseFont.HELVETICA_BOLD;
                    if (f.Italic) fnt = BaseFont.HELVETICA_OBLIQUE;
                    if (f.Bold && f.Italic) fnt = BaseFont.HELVETICA_BOLDOBLIQUE;
                    base14 = true;
                }
                if (fname.ToLower().IndexOf("roman") >= 0)
                {
                    fnt = BaseFont.TIMES_ROMAN;
                    if (f.Bold) fnt = BaseFont.TIMES_BOLD;
                    if (f.Italic) fnt = BaseFont.TIMES_ITALIC;
                    if (f.Bold && f.Italic) fnt = BaseFont.TIMES_BOLDITALIC;
                    base14 = true;
                }
                if (fname.ToLower().IndexOf("symbol") >= 0)
                {
                    fnt = BaseFont.SYMBOL;
                    base14 = true;
                }
                if (fname.ToLower().IndexOf("zapfdingbats") >= 0)
                {
                    fnt = BaseFont.ZAPFDINGBATS;
                    base14 = true;
                }

                if (base14)
                {
                    try
                    {
                        // Base 14 fonts are standard in PDF readers and are not embedded. CP1252
                        // limits text to that code page.
                        return BaseFont.createFont(fnt, BaseFont.CP1252, false);
                    }
                    catch (System.Exception e)
                    {
                        System.Console.WriteLine("Error loading font: " + e.Message);
                        return null;
                    }
                }
                else
                {
                    //Try to manage a true type font
                    com.lowagie.text.pdf.BaseFont bf2 = null;
                    // Only these exact names, in any case, are looked up as TrueType files. Any
                    // other name gets Times.
                    if ((fname.ToLower().Equals("arial")) || (fname.ToLower().Equals("century"))
                        || (fname.ToLower().Equals("garamond")) || (fname.ToLower().Equals("impact"))
                        || (fname.ToLower().Equals("tahoma")) || (fname.ToLower().Equals("verdana")))

                    {
                        try
                        {
                            // The path is fontsDirectory plus the name as given: bold Arial loads
                            // .\fonts\Arialbold.ttf. Italic overrides bold, so bold italic loads
                            // the italic file. TrueType fonts are embedded.
                            String tmpF = fontsDirectory + fname + ".ttf";
                            if (f.Bold) tmpF = fontsDirectory + fname + "bold.ttf";
                            if (f.Italic) tmpF = fontsDirectory + fname + "italic.ttf";

                            bf2 = BaseFont.createFont(tmpF, BaseFont.CP1252, true);
                            return bf2;
                        }
                        catch (System.Exception e)
                        {
                            Console.WriteLine("Error loading TTF Font: " + e.Message);
                            Console.WriteLine(" Loading Times by default.");
                            // If the file cannot be loaded, Times with the same style is used
                            // instead.
                            fnt = BaseFont.TIMES_ROMAN;
                            if (f.Bold) fnt = BaseFont.TIMES_BOLD;
                            if (f.Italic) fnt = BaseFont.TIMES_ITALIC;
                            if (f.Bold && f.Italic) fnt = BaseFont.TIMES_BOLDITALIC;
                            try
                            {
                                return BaseFont.createFont(fnt, BaseFont.CP1252, false);
                            }
                            catch (System.Exception e2)
                            {
                                Console.WriteLine("Error loading Default Times: " + e2.Message);
                                return null;
                            }
                        }
                    }
                    else
                    {
                        fnt = BaseFont.TIMES_ROMAN;
                        if (f.Bold) fnt = BaseFont.TIMES_BOLD;
                        if (f.Italic) fnt = BaseFont.TIMES_ITALIC;
                        if (f.Bold && f.Italic) fnt = BaseFont.TIMES_BOLDITALIC;
                        try
                        {
                            return BaseFont.createFont(fnt, BaseFont.CP1252, false);
                        }
                        catch (System.Exception e2)
                        {
                            Console.WriteLine("Error loading Default Times: " + e2.Message);
                            return null;
                        }
                    }
                }
            }
            else return null;
        }
    }
}
