/*
 * Draws report objects into a PDF through the com.lowagie iText API. The file constructor opens a
 * document whose page is w by h with no margins and keeps the writer's direct content for drawing.
 * print then picks a drawing routine from the object's runtime type, and close ends the document.
 * Positions arrive as (px, py) for an object's top-left corner in PDF space, where y grows upward,
 * so each routine places lines, baselines and image corners by subtracting heights or line feeds
 * from py. Bitmaps are re-encoded as PNG for iText, and System.Drawing fonts are mapped to
 * built-in or TrueType base fonts.
 */
namespace SELTANIA.RReport
{
    using System;
    using System.IO;
    using com.lowagie.text;
    using com.lowagie.text.pdf;

    public class PDFLayer
    {
        private Document PDFDocument;
        private PdfContentByte contentByte = null;

        /// <summary>
        /// Both fields are static, so every instance shares them. tmpFilesDir is read from the
        /// working directory once, when the type is first initialised, and later directory changes
        /// don't move it.
        /// </summary>
        public static string fontsDirectory = ".\\fonts\\";
        public static string tmpFilesDir = Directory.GetCurrentDirectory();
        /// <summary>
        /// Per-instance generator for the random part of temporary image file names.
        /// </summary>
        private Random rnd = new Random();

        public PDFLayer(string file, int w, int h, string title)
        {
            try
            {
                // Zero margins on every side, so object coordinates map directly onto the page.
                PDFDocument = new Document(new com.lowagie.text.Rectangle(w, h), 0.0f, 0.0f, 0.0f, 0.0f);
                PdfWriter pdfWriter = PdfWriter.getInstance(PDFDocument, new java.io.FileOutputStream(file));
                PDFDocument.addAuthor("RReport");
                PDFDocument.addSubject(title);
                // The document must be open before the direct content is taken and before anything
                // is added. Any failure here is logged and rethrown to the caller.
                PDFDocument.open();

                contentByte = pdfWriter.getDirectContent();
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error creating PDF : " + e.Message);
                throw;
            }
        }
        public PDFLayer() 
        {
            // Builds a 500 by 500 document with no writer and no file attached, leaving
            // contentByte null.
            PDFDocument = new Document(new com.lowagie.text.Rectangle(500, 500), 0.0f, 0.0f, 0.0f, 0.0f);
        }
        
        public void newPage() 
        {
            PDFDocument.newPage();
        }

        public void close()
        {
            try
            {
                // Errors while closing are logged and not rethrown.
                PDFDocument.close();
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error Closing PDF " + e.Message);
            }
        }
        
        public void print(RObject o, double x, double y, object Value)
        {
            // Types are tested in this order and the first match wins; an object of none of these
            // types prints nothing. Barcodes and graphs ignore Value and draw their own rendered
            // image using heightpixel.
            if (o is RLine) printLine((RLine)o, x, y, Value);
            else if (o is RRectangle) printRectangle((RRectangle)o, x, y, Value);
            else if (o is RField) printField((RField)o, x, y, Value);
            else if (o is RCheck) printCheck((RCheck)o, x, y, Value);
            else if (o is RCombo) printCombo((RCombo)o, x, y, Value);
            else if (o is RBarcoding) printImage(((RBarcoding)o).getImage(), x, y, o.heightpixel);
            else if (o is RGraph) printImage(((RGraph)o).getImage(), x, y, o.heightpixel);
            else if (o is RPicture) printPicture((RPicture)o, x, y, Value);
        }

        internal java.awt.Color convertColor(System.Drawing.Color c) 
        {
            // Packs RGB into one int and drops alpha: (16, 32, 48) gives 1056816, that is
            // 0x102030.
            return new java.awt.Color((c.R * 256 * 256 + c.G * 256 + c.B));
        } 

        protected void printRectangle(RRectangle RRec, double px, double py, object Value)
        {
            contentByte.setLineWidth(1);

            // A white fill means no fill. The path starts at the top-left corner (px, py), goes
            // down heightpixel, right widthpixel, back up and closes, so the box hangs below py.
            if (!RRec.fillColor.Equals(System.Drawing.Color.White))
            {
                contentByte.setColorFill(convertColor(RRec.fillColor));
                contentByte.moveTo((int)px, (int)py);
                contentByte.lineTo((int)px, (int)py - RRec.heightpixel);
                contentByte.lineTo((int)px + RRec.widthpixel, (int)py - RRec.heightpixel);
                contentByte.lineTo((int)px + RRec.widthpixel, (int)py);
                contentByte.lineTo((int)px, (int)py);
                contentByte.fillStroke();
            }
            
            // Resets any dashing left by an earlier object to a solid line before the outline is
            // drawn.
            contentByte.setLineDash(0);
            
            // With no style, no outline is drawn. Dashed uses 4 on and 4 off, and dotted uses 2 on
            // and 2 off.
            if (RRec.Style != null)
            {
                if (RRec.Style.getType() == RLineStyle.LINE_DASHED) contentByte.setLineDash(4, 4, 0);
                if (RRec.Style.getType() == RLineStyle.LINE_DOTS) contentByte.setLineDash(2, 2, 0);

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

        protected void printImage(System.Drawing.Image image, double px, double py, int height)
        {
            com.lowagie.text.Image im = null;
            try
            {
                im = convertToJavaImage(image);
                if (im != null)
                {
                    // iText places an image by its lower-left corner, so subtracting height puts
                    // the top edge at py.
                    im.setAbsolutePosition((int)px, (int)py - height);
                    PDFDocument.add(im);
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error adding image: " + e.Message);
            }
        }

        protected com.lowagie.text.Image convertToJavaImage(System.Drawing.Image im)
        {
            String path = Path.Combine(PDFLayer.tmpFilesDir, "tmpImage" + rnd.Next() + ".png");
            // A PNG copy is also written to a randomly named file in tmpFilesDir and deleted at
            // the end; a failed delete is only logged.
            im.Save(path, System.Drawing.Imaging.ImageFormat.Png);


            // The bitmap is encoded to PNG in memory, and the stream grows past its initial
            // capacity when needed.
            MemoryStream s = new MemoryStream(500000);
            im.Save(s, System.Drawing.Imaging.ImageFormat.Png);
            
            com.lowagie.text.Image im2 = null;
            
            try
            {
                byte[] byts = s.ToArray();
                sbyte[] sbyts = new sbyte[byts.GetLength(0)];

                // The iText call takes signed bytes, so each byte is cast unchecked: 200 becomes
                // -56 and the bit pattern is unchanged.
                for (int i = 0; i < byts.GetLength(0); i++) sbyts[i] = (sbyte)byts[i];
                im2 = com.lowagie.text.Image.getInstance(sbyts);
            }
            catch (Exception e)
            {
                // A decode failure is logged and null is returned, which callers treat as nothing
                // to draw.
                System.Console.WriteLine("Error loading java image " + e.Message);
            }

            try
            {
                File.Delete(path);
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error deleting tmp image file " + e.Message);
            }

            return im2;
        }

        protected void printPicture(RPicture RPic, double px, double py, object Value)
        {
            com.lowagie.text.Image im = null;
            
            try
            {
                // Value may be an RImageFile or a System.Drawing.Image; any other type, including
                // null, adds nothing.
                if (Value is RImageFile)
                {
                    im = convertToJavaImage(((RImageFile)Value).getImage());
                }

                if (Value is System.Drawing.Image)
                {
                    System.Drawing.Image image = (System.Drawing.Image)Value;
                    if (image == null) System.Console.WriteLine("Image could not be loaded.");
                    im = convertToJavaImage(image);
                }
                
                if (im != null)
                {
                    // scaleToFit keeps the aspect ratio while fitting the image inside widthpixel
                    // by heightpixel. Without scale, the image keeps its own size.
                    if (RPic.scale) im.scaleToFit(RPic.widthpixel, RPic.heightpixel);
                    im.setAbsolutePosition((int)px, (int)py - RPic.heightpixel);
                    PDFDocument.add(im);
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error adding PDF Picture: " + e.Message);
            }
        }
        
        protected void printLine(RLine RLi, double px, double py, object Value)
        {
            int height = RLi.heightpixel;
            int width = RLi.widthpixel;

            // A horizontal line ignores height and a vertical one ignores width. Any other
            // direction draws a diagonal: width 100 and height 20 end at (px + 100, py - 20).
            if (RLi.lineDirection == RLine.HORIZONTAL) height = 0;
            if (RLi.lineDirection == RLine.VERTICAL) width = 0;
            
            contentByte.setLineDash(0);
            if (RLi.Style != null)
            {
                if (RLi.Style.getType() == RLineStyle.LINE_DASHED) contentByte.setLineDash(4, 4, 0);
                if (RLi.Style.getType() == RLineStyle.LINE_DOTS) contentByte.setLineDash(2, 2, 0);
            }

            // Without a style the line is solid black.
            if (RLi.Style != null) contentByte.setColorStroke(convertColor(RLi.Style.Color));
            else contentByte.setColorStroke(java.awt.Color.black);

            contentByte.setLineWidth(1);

            contentByte.moveTo((int)px, (int)py);
            contentByte.lineTo((int)(px + width), (int)(py - height));
            contentByte.stroke();
        }

        protected void printField( RField RFi, double px, double py, object Value)
        {
            try
            {
                // The text comes from RFi.lines, not from Value; a null array prints nothing.
                if (RFi.lines == null) return;

                for (int index = 0; index < RFi.lines.GetLength(0); index++)
                {
                    string s = RFi.lines[index];
                    BaseFont f = getFont(RFi.FontType);

                    // The baseline moves down before each line, so with py 700 and lineFeedSize
                    // 12, three lines sit at 688, 676 and 664.
                    py -= RFi.lineFeedSize;

                    // Rotated text is set into a widthpixel by heightpixel template at baseline 0
                    // and then placed with a matrix. Only 90, 180 and 270 place the template on
                    // the page.
                    if (RFi.rotation > 0)
                    {
                        PdfTemplate template = contentByte.createTemplate(RFi.widthpixel, RFi.heightpixel);
                        template.beginText();

                        template.setColorStroke(convertColor(RFi.FontColor));
                        template.setColorFill(convertColor(RFi.FontColor));
                        // The font size is truncated to a whole number, so 10.5 is set as 10. An
                        // Align value outside the three codes shows no text.
                        template.setFontAndSize(f, (int)RFi.FontType.Size);
                        if (RFi.Align == RObject.ALIGN_RIGHT) template.showTextAligned(PdfContentByte.ALIGN_RIGHT, s, RFi.widthpixel, 0, 0);
                        if (RFi.Align == RObject.ALIGN_CENTER) template.showTextAligned(PdfContentByte.ALIGN_CENTER, s, RFi.widthpixel / 2, 0, 0);
                        if (RFi.Align == RObject.ALIGN_LEFT) template.showTextAligned(PdfContentByte.ALIGN_LEFT, s, 0, 0, 0);
                        template.endText();

                        // The matrix maps (x, y) to (a*x + c*y + e, b*x + d*y + f). At 270 the
                        // text runs upward from (px + heightpixel, py), at 90 it runs downward,
                        // and at 180 it is upside down and runs left from px + widthpixel.
                        if (RFi.rotation == 270) contentByte.addTemplate(template, 0, 1, -1, 0, ((int)px + RFi.heightpixel), (int)py);
                        if (RFi.rotation == 180) contentByte.addTemplate(template, -1, 0, 0, -1, ((int)px + RFi.widthpixel), (int)py);
                        if (RFi.rotation == 90) contentByte.addTemplate(template, 0, -1, 1, 0, ((int)px + RFi.heightpixel), (int)py);
                    }
                    else
                    {       
                        contentByte.beginText();
                        contentByte.setColorStroke(convertColor(RFi.FontColor));
                        contentByte.setColorFill(convertColor(RFi.FontColor));

                        contentByte.setFontAndSize(f, (int)RFi.FontType.Size);
                        // Right alignment anchors at the right edge px + widthpixel, centre at the
                        // midpoint, and left at px.
                        if (RFi.Align == RObject.ALIGN_RIGHT) contentByte.showTextAligned(PdfContentByte.ALIGN_RIGHT, s, ((int)px + RFi.widthpixel), (int)py, 0);
                        if (RFi.Align == RObject.ALIGN_CENTER) contentByte.showTextAligned(PdfContentByte.ALIGN_CENTER, s, ((int)px + RFi.widthpixel / 2), (int)py, 0);
                        if (RFi.Align == RObject.ALIGN_LEFT) contentByte.showTextAligned(PdfContentByte.ALIGN_LEFT, s, (int)px, (int)py, 0);
                        contentByte.endText();
                    }
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error adding PDF Field " + e.Message);
            }
        }

        protected void printCheck(RCheck RCh, double px, double py, object Value)
        {
            // A null Value counts as checked. A non-bool Value prints nothing, and so does a state
            // whose image is missing or not loaded.
            if (Value == null) Value = true;
            if (Value is bool)
            {
                bool b = (bool)Value;
                com.lowagie.text.Image im = null;
                try
                {
                    if (b && RCh.getTrueImage() != null && RCh.getTrueImage().getLoaded())
                    {
                        im = convertToJavaImage(RCh.getTrueImage().getImage());
                    }

                    if (!b && RCh.getFalseImage() != null && RCh.getFalseImage().getLoaded())
                    {
                        im = convertToJavaImage(RCh.getFalseImage().getImage());
                    }

                    if (im != null)
                    {
                        im.setAbsolutePosition((int)px, (int)py - RCh.heightpixel);
                        PDFDocument.add(im);
                    }
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("Error adding PDF check: " + e.Message);
                }
            }
        }

        protected void printCombo(RCombo RCo, double px, double py, object Value)
        {
            int colonWidth = 0;
            int valueWidth = 0;

            // A null Value falls back to the default value. int, long and double are turned into
            // strings so they can be matched against Keys, and any other non-string type prints
            // nothing.
            if (Value == null) Value = RCo.getdefaultValue();

            if (Value == null) return;
            if (Value is int) Value = Convert.ToString((int)Value);
            if (Value is long) Value = Convert.ToString((long)Value);
            if (Value is double) Value = Convert.ToString((double)Value);
            if (!(Value is string)) return;

            string val = (string)Value;

            colonWidth = 0;
            int j = 0;
            // Finds the first key equal to the value. No match, no entry at that index in Values,
            // or a null entry prints nothing.
            for (; j < RCo.Keys.GetLength(0); j++)
                if (val.CompareTo(RCo.Keys[j]) == 0) 
                    break;
            if (j >= RCo.Keys.GetLength(0)) return;
            if (j >= RCo.Values.GetLength(0)) return;
            if (RCo.Values[j] == null) return;
            
            try
            {
                if (RCo.Values[j] is string)
                {
                    // Print string 

                    string s = (string)RCo.Values[j];
                    BaseFont f = getFont(RCo.FontType);
                    // getWidth returns thousandths of the text size, so in integer arithmetic a
                    // width of 2500 at size 10 gives 25 points.
                    valueWidth = f.getWidth(s) * (int)RCo.FontType.Size / 1000;

                    // The key is drawn before the value on the same baseline, the box's bottom
                    // edge py - heightpixel. Right alignment ends the key where the value begins.
                    // Left alignment starts the key at px and pushes the value right by
                    // colonWidth. With centre alignment only the value is drawn.
                    if (RCo.printKey)
                    {
                        BaseFont f1 = getFont(RCo.KeyFontType);
                        colonWidth = f1.getWidth(val) * (int)RCo.KeyFontType.Size / 1000;
                        contentByte.beginText();
                        contentByte.setColorStroke(convertColor(RCo.KeyFontColor));
                        contentByte.setColorFill(convertColor(RCo.KeyFontColor));
                        contentByte.setFontAndSize(f1, (int)RCo.KeyFontType.Size);
                        if (RCo.Align == RObject.ALIGN_RIGHT) contentByte.showTextAligned(PdfContentByte.ALIGN_RIGHT, val, ((int)px + RCo.widthpixel - valueWidth), ((int)py - RCo.heightpixel), 0);
                        if (RCo.Align == RObject.ALIGN_LEFT) contentByte.showTextAligned(PdfContentByte.ALIGN_LEFT, val, (int)px, ((int)py - RCo.heightpixel), 0);
                        contentByte.endText();
                    }
  
                    contentByte.beginText();
                    contentByte.setColorStroke(convertColor(RCo.FontColor));
                    contentByte.setColorFill(convertColor(RCo.FontColor));
                    contentByte.setFontAndSize(f, (int)RCo.FontType.Size);
                    if (RCo.Align == RObject.ALIGN_RIGHT) contentByte.showTextAligned(PdfContentByte.ALIGN_RIGHT, s, ((int)px + RCo.widthpixel), ((int)py - RCo.heightpixel), 0);
                    if (RCo.Align == RObject.ALIGN_CENTER) contentByte.showTextAligned(PdfContentByte.ALIGN_CENTER, s, ((int)px + RCo.widthpixel / 2), ((int)py - RCo.heightpixel), 0);
                    if (RCo.Align == RObject.ALIGN_LEFT) contentByte.showTextAligned(PdfContentByte.ALIGN_LEFT, s, ((int)px + colonWidth), ((int)py - RCo.heightpixel), 0);
                    contentByte.endText();
                }
                else if (RCo.Values[j] is RImageFile || RCo.Values[j] is System.Drawing.Image || RCo.Values[j] is java.awt.Image)
                {
                    com.lowagie.text.Image im = null;

                    // RImageFile and System.Drawing.Image values are re-encoded into iText images.
                    if (RCo.Values[j] is RImageFile)
                    {
                        im = convertToJavaImage(((RImageFile)RCo.Values[j]).getImage());
                    }

                    if (RCo.Values[j] is System.Drawing.Image)
                    {
                        im = convertToJavaImage((System.Drawing.Image)RCo.Values[j]);
                    }

                    // Here the key is drawn only for left alignment, and the image is then shifted
                    // right by the key's width.
                    if (RCo.printKey)
                    {
                        BaseFont f1 = getFont(RCo.KeyFontType);
                        colonWidth = f1.getWidth(val) * (int)RCo.KeyFontType.Size / 1000;
                        contentByte.beginText();
                        contentByte.setColorStroke(convertColor(RCo.KeyFontColor));
                        contentByte.setColorFill(convertColor(RCo.KeyFontColor));
                        contentByte.setFontAndSize(f1, (int)RCo.KeyFontType.Size);
                        if (RCo.Align == RObject.ALIGN_LEFT) contentByte.showTextAligned(PdfContentByte.ALIGN_LEFT, val, (int)px, ((int)py - RCo.heightpixel), 0);
                        contentByte.endText();
                    }

                    if (im != null)
                    {
                        im.setAbsolutePosition((int)px + colonWidth, (int)py - RCo.heightpixel);
                        PDFDocument.add(im);
                    }
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error adding PDF Combo " + e.Message);
            }
        }

        /// <summary>
        /// Maps a System.Drawing font to an iText base font by a case-insensitive search of its
        /// name; a null font gives null.
        /// </summary>
        private BaseFont getFont(System.Drawing.Font f)
        {
            string font = BaseFont.TIMES_ROMAN;
            
            int size = 10;
            bool found = false;

            if (f != null)
            {
                size = (int)f.Size;
                string fName = f.Name;

                // The name checks run in sequence, so a later match overrides an earlier one.
                // Within each family, bold plus italic picks the combined variant because that
                // assignment comes last.
                if (fName.ToLower().IndexOf("courier") >= 0)
                {
                    font = BaseFont.COURIER;
                    if (f.Bold) font = BaseFont.COURIER_BOLD;
                    if (f.Italic) font = BaseFont.COURIER_OBLIQUE;
                    if (f.Bold && f.Italic) font = BaseFont.COURIER_BOLDOBLIQUE;
                    found = true;
                }

                if (fName.ToLower().IndexOf("helvetica") >= 0)
                {
                    font = BaseFont.HELVETICA;
                    if (f.Bold) font = BaseFont.HELVETICA_BOLD;
                    if (f.Italic) font = BaseFont.HELVETICA_OBLIQUE;
                    if (f.Bold && f.Italic) font = BaseFont.HELVETICA_BOLDOBLIQUE;
                    found = true;
                }

                if (fName.ToLower().IndexOf("roman") >= 0)
                {
                    font = BaseFont.TIMES_ROMAN;
                    if (f.Bold) font = BaseFont.TIMES_BOLD;
                    if (f.Italic) font = BaseFont.TIMES_ITALIC;
                    if (f.Bold && f.Italic) font = BaseFont.TIMES_BOLDITALIC;
                    found = true;
                }

                if (fName.ToLower().IndexOf("symbol") >= 0)
                {
                    font = BaseFont.SYMBOL;
                    found = true;
                }

                if (fName.ToLower().IndexOf("zapfdingbats") >= 0)
                {
                    font = BaseFont.ZAPFDINGBATS;
                    found = true;
                }

                // Built-in fonts are created with the CP1252 encoding and are not embedded.
                if (found)
                {
                    try
                    {
                        return BaseFont.createFont(font, BaseFont.CP1252, false);
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine("Error loading font: " + e.Message);
                        return null;
                    }
                }
                else
                {
                    BaseFont bf = null;

                    // These six names, matched case-insensitively, are loaded from TrueType files
                    // in fontsDirectory and embedded. The path keeps the name's original case, so
                    // bold Arial reads .\fonts\Arialbold.ttf, and italic replaces bold when both
                    // are set.
                    if (fName.ToLower().Equals("arial") || fName.ToLower().Equals("century") || fName.ToLower().Equals("garamond") || fName.ToLower().Equals("impact") || fName.ToLower().Equals("tahoma") || fName.ToLower().Equals("verdana"))
                    {
                        try
                        {
                            String fileName = fontsDirectory + fName + ".ttf";
                            if (f.Bold) fileName = fontsDirectory + fName + "bold.ttf";
                            if (f.Italic) fileName = fontsDirectory + fName + "italic.ttf";

                            bf = BaseFont.createFont(fileName, BaseFont.CP1252, true);
                            return bf;
                        }
                        catch (Exception e)
                        {
                            // A missing or unreadable TTF file is logged and replaced by the
                            // matching Times variant.
                            System.Console.WriteLine("Error loading TTF Font: " + e.Message);
                            System.Console.WriteLine(" Loading Times by default.");

                            font = BaseFont.TIMES_ROMAN;
                            if (f.Bold) font = BaseFont.TIMES_BOLD;
                            if (f.Italic) font = BaseFont.TIMES_ITALIC;
                            if (f.Bold && f.Italic) font = BaseFont.TIMES_BOLDITALIC;
                            try
                            {
                                return BaseFont.createFont(font, BaseFont.CP1252, false);
                            }
                            catch (Exception ex)
                            {
                                System.Console.WriteLine("Error loading Default Times: " + ex.Message);
                                return null;
                            }
                        }
                    }
                    else
                    {
                        // Any other family name falls back to a Times variant.
                        font = BaseFont.TIMES_ROMAN;
                        if (f.Bold) font = BaseFont.TIMES_BOLD;
                        if (f.Italic) font = BaseFont.TIMES_ITALIC;
                        if (f.Bold && f.Italic) font = BaseFont.TIMES_BOLDITALIC;
                        try
                        {
                            return BaseFont.createFont(font, BaseFont.CP1252, false);
                        }
                        catch (Exception e)
                        {
                            System.Console.WriteLine("Error loading Default Times: " + e.Message);
                            return null;
                        }
                    }
                }
            }

            // Reached only when f is null.
            return null;
        }
    }
}
