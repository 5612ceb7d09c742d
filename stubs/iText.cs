// Replacement for iText for J# (com.lowagie.text, com.lowagie.text.pdf) and the J# classes
// java.io.FileOutputStream, java.awt.Color and java.awt.Image, with only the members that
// PDFLayer calls. The work is handed on to iTextSharp.LGPLv2.Core.
using System;
using System.IO;

namespace java.io
{
    public class FileOutputStream : FileStream
    {
        public FileOutputStream(string file) : base(file, FileMode.Create) { }
    }
}

namespace java.awt
{
    public class Color
    {
        public static readonly Color black = new Color(0);
        internal readonly iTextSharp.text.BaseColor color;

        public Color(int rgb)
        {
            color = new iTextSharp.text.BaseColor((rgb >> 16) & 0xff, (rgb >> 8) & 0xff, rgb & 0xff);
        }
    }

    /// <summary>
    /// This stub has no members, unlike java.awt.Image, which carries image data and methods such
    /// as getWidth.
    /// </summary>
    public class Image
    {
    }
}

namespace com.lowagie.text
{
    public class Rectangle : iTextSharp.text.Rectangle
    {
        public Rectangle(float width, float height) : base(width, height) { }
    }

    public class Document
    {
        internal readonly iTextSharp.text.Document document;
        // the writer's output, closed with the document as iText for J# does
        internal Stream stream;

        public Document(Rectangle pageSize, float marginLeft, float marginRight, float marginTop, float marginBottom)
        {
            document = new iTextSharp.text.Document(pageSize, marginLeft, marginRight, marginTop, marginBottom);
        }

        public void addAuthor(string author) { document.AddAuthor(author); }
        public void addSubject(string subject) { document.AddSubject(subject); }
        public void open() { document.Open(); }
        public void newPage() { document.NewPage(); }
        public void close() { document.Close(); stream?.Close(); }
        /// <summary>
        /// This returns nothing in the stub, whereas iText's Document.add returns a boolean.
        /// </summary>
        public void add(Image image) { document.Add(image.image); }
    }

    public class Image
    {
        internal readonly iTextSharp.text.Image image;

        private Image(iTextSharp.text.Image image) { this.image = image; }

        public static Image getInstance(sbyte[] data)
        {
            return new Image(iTextSharp.text.Image.GetInstance((byte[])(Array)data));
        }

        public void setAbsolutePosition(float x, float y) { image.SetAbsolutePosition(x, y); }
        public void scaleToFit(float width, float height) { image.ScaleToFit(width, height); }
    }
}

namespace com.lowagie.text.pdf
{
    public class PdfWriter
    {
        private readonly iTextSharp.text.pdf.PdfWriter writer;

        private PdfWriter(iTextSharp.text.pdf.PdfWriter writer) { this.writer = writer; }

        public static PdfWriter getInstance(Document document, Stream os)
        {
            document.stream = os;
            return new PdfWriter(iTextSharp.text.pdf.PdfWriter.GetInstance(document.document, os));
        }

        /// <summary>
        /// Each call wraps the direct content in a new object, so two calls give different objects
        /// here. iText instead returns the same PdfContentByte instance every time.
        /// </summary>
        public PdfContentByte getDirectContent() { return new PdfContentByte(writer.DirectContent); }
    }

    public class BaseFont
    {
        public const string COURIER = iTextSharp.text.pdf.BaseFont.COURIER;
        public const string COURIER_BOLD = iTextSharp.text.pdf.BaseFont.COURIER_BOLD;
        public const string COURIER_OBLIQUE = iTextSharp.text.pdf.BaseFont.COURIER_OBLIQUE;
        public const string COURIER_BOLDOBLIQUE = iTextSharp.text.pdf.BaseFont.COURIER_BOLDOBLIQUE;
        public const string HELVETICA = iTextSharp.text.pdf.BaseFont.HELVETICA;
        public const string HELVETICA_BOLD = iTextSharp.text.pdf.BaseFont.HELVETICA_BOLD;
        public const string HELVETICA_OBLIQUE = iTextSharp.text.pdf.BaseFont.HELVETICA_OBLIQUE;
        public const string HELVETICA_BOLDOBLIQUE = iTextSharp.text.pdf.BaseFont.HELVETICA_BOLDOBLIQUE;
        public const string TIMES_ROMAN = iTextSharp.text.pdf.BaseFont.TIMES_ROMAN;
        public const string TIMES_BOLD = iTextSharp.text.pdf.BaseFont.TIMES_BOLD;
        public const string TIMES_ITALIC = iTextSharp.text.pdf.BaseFont.TIMES_ITALIC;
        public const string TIMES_BOLDITALIC = iTextSharp.text.pdf.BaseFont.TIMES_BOLDITALIC;
        public const string SYMBOL = iTextSharp.text.pdf.BaseFont.SYMBOL;
        public const string ZAPFDINGBATS = iTextSharp.text.pdf.BaseFont.ZAPFDINGBATS;
        public const string CP1252 = iTextSharp.text.pdf.BaseFont.CP1252;

        internal readonly iTextSharp.text.pdf.BaseFont font;

        private BaseFont(iTextSharp.text.pdf.BaseFont font) { this.font = font; }

        public static BaseFont createFont(string name, string encoding, bool embedded)
        {
            return new BaseFont(iTextSharp.text.pdf.BaseFont.CreateFont(name, encoding, embedded));
        }

        public int getWidth(string text) { return font.GetWidth(text); }
    }

    public class PdfContentByte
    {
        public const int ALIGN_LEFT = iTextSharp.text.pdf.PdfContentByte.ALIGN_LEFT;
        public const int ALIGN_CENTER = iTextSharp.text.pdf.PdfContentByte.ALIGN_CENTER;
        public const int ALIGN_RIGHT = iTextSharp.text.pdf.PdfContentByte.ALIGN_RIGHT;

        internal readonly iTextSharp.text.pdf.PdfContentByte content;

        internal PdfContentByte(iTextSharp.text.pdf.PdfContentByte content) { this.content = content; }

        public void setLineWidth(float width) { content.SetLineWidth(width); }
        public void setLineDash(float phase) { content.SetLineDash(phase); }
        public void setLineDash(float on, float off, float phase) { content.SetLineDash(on, off, phase); }
        public void setColorFill(java.awt.Color c) { content.SetColorFill(c.color); }
        public void setColorStroke(java.awt.Color c) { content.SetColorStroke(c.color); }
        public void moveTo(float x, float y) { content.MoveTo(x, y); }
        public void lineTo(float x, float y) { content.LineTo(x, y); }
        public void stroke() { content.Stroke(); }
        public void fillStroke() { content.FillStroke(); }
        public void beginText() { content.BeginText(); }
        public void endText() { content.EndText(); }
        public void setFontAndSize(BaseFont f, float size) { content.SetFontAndSize(f.font, size); }
        public void showTextAligned(int align, string text, float x, float y, float rotation) { content.ShowTextAligned(align, text, x, y, rotation); }

        public PdfTemplate createTemplate(float width, float height) { return new PdfTemplate(content.CreateTemplate(width, height)); }

        public void addTemplate(PdfTemplate template, float a, float b, float c, float d, float e, float f)
        {
            content.AddTemplate((iTextSharp.text.pdf.PdfTemplate)template.content, a, b, c, d, e, f);
        }
    }

    public class PdfTemplate : PdfContentByte
    {
        internal PdfTemplate(iTextSharp.text.pdf.PdfTemplate template) : base(template) { }
    }
}
