/*
 * Runs the report engine on report text built with the Reports helpers and checks the output
 * through PDF text, page images and HTML. The cases cover expressions and a user function, a
 * PDFFILE line, HTML colours and image addresses, combo printing, groups, linked array sources and
 * a source class named in the file. The test class serves as the user-function provider itself.
 * runSales and runToText bundle the import, run and read steps, while top and the frame search
 * locate pixels on rendered pages. OwnSource is a two-row source that the last test names by its
 * assembly-qualified type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SELTANIA.RReport.Exp;
using Xunit;
using static SELTANIA.RReport.Tests.Reports;

namespace SELTANIA.RReport.Tests
{
    public class EngineTest : IUserFunctions
    {
        public object executeFunction(string functionName, object[] parameters)
        {
            if (functionName == "TWICE") return Convert.ToDouble(parameters[0]) * 2;
            return null;
        }

        /// <summary>
        /// Builds a sales report with a header title, detail rows of name, amount and TWICE of
        /// amount, and a footer of totals, then runs it on the given rows. The footer's [nosuch]
        /// names no field, and the expected "Total 7.5" shows it adds no text.
        /// </summary>
        static Report runSales(object[,] rows)
        {
            string rep = write(
                area("HEADER VISIBLE", "Header", RArea.AREA_REPORT_HEADER, field("title", "=\"Sales of \" & TRIM(\" fruit \")", 0)),
                area("", "Detail", RArea.AREA_DETAIL, field("name", "", 0, false), field("amount", "", 6, false), field("twice", "=TWICE([amount])", 12)),
                area("FOOTER VISIBLE", "Footer", RArea.AREA_REPORT_FOOTER, field("total", "=\"Total \" & SUM(\"Detail.amount\") & [nosuch]", 0),
                    field("stats", "=COUNT(\"Detail.amount\") & \" \" & MAX(\"Detail.amount\") & \" \" & MIN(\"Detail.amount\") & \" \" & AVG(\"Detail.amount\")", 5),
                    field("last", "=\"Last \" & [Detail.name]", 11)));
            Report report = new Report();
            Assert.True(report.importReport(rep));
            report.disablePrinting(true);
            // Column names match the detail fields name and amount, which are filled from each
            // row.
            report.getAreaByName("Detail").setDataSource(new RArraySource(new[] { "name", "amount" }, rows));
            run(report);
            return report;
        }

        [Fact]
        public void ArrayRowsExpressionsAndUserFunctionsReachThePdf()
        {
            // userFunctions is static, so every Evaluator after this line resolves TWICE through
            // this instance.
            Evaluator.userFunctions = this;
            Report report = runSales(new object[,] { { "Apples", 3.0 }, { "Pears", 4.5 } });
            string pdf = Path.GetTempFileName();
            report.exportPDF(pdf);
            report.exportPDF(pdf); // a second export to the same file replaces the first
            string text = pdfText(pdf);
            Assert.Contains("Sales of fruit", text);
            // Apples has amount 3, so twice prints 6.
            Assert.Matches(@"Apples\s+3\s+6", text);
            Assert.Matches(@"Pears\s+4.5\s+9", text);
            // For amounts 3 and 4.5: sum 7.5, count 2, max 4.5, min 3, avg 7.5 / 2 = 3.75; Last
            // takes the name of the final row, Pears.
            Assert.Matches(@"Total 7.5\s+2 4.5 3 3.75\s+Last Pears", text);
        }

        [Fact]
        public void ReportFileWithPdfFileWritesThePdfWhileItRuns()
        {
            string pdf = Path.GetTempFileName();
            Report report = new Report();
            // The PDFFILE line in the report header makes run write the PDF, with no exportPDF
            // call.
            Assert.True(report.importReport(write(new[] { line("PDFFILE", pdf) }, area("", "Detail", RArea.AREA_DETAIL, field("row", "Written row", 0)))));
            report.disablePrinting(true);
            run(report);
            Assert.Contains("Written row", pdfText(pdf));
        }

        [Fact]
        public void HtmlHasTheRowsOfTheArray()
        {
            // A single row of 2, so the total reads "Total 2".
            string html = runSales(new object[,] { { "Plums", 2.0 } }).getHTML();
            Assert.Contains("Plums", html);
            Assert.Contains("Total 2", html);
        }

        [Fact]
        public void HtmlHasSixDigitColoursAndLeavesAbsoluteImageAddresses()
        {
            // An image with an absolute HTML address; the assert checks that the images/ prefix is
            // not put in front of it.
            string[] picture = { line("ROBJECT", "RPicture"), line("NAME", "logo"), line("X", 8), line("Y", 0), line("WIDTH", 2), line("HEIGHT", 1), line("HTMLI", "https://example.org/logo.png") };
            // FCOLOR 00008B must come out as the same six digits; Pink, set in code after import,
            // must come out as FFC0CB, its RGB value.
            List<string> blue = new List<string>(field("blue", "Dark blue", 0)) { line("FCOLOR", "00008B") };
            Report report = new Report();
            Assert.True(report.importReport(write(area("", "Detail", RArea.AREA_DETAIL, blue.ToArray(), field("pink", "Pink", 12), picture))));
            ((RField)report.getAreaByName("Detail").getItemByName("pink")).FontColor = System.Drawing.Color.Pink;
            report.disablePrinting(true);
            report.setDHTMLActive(true);
            report.imagesHTMLPrefix = "images/";
            run(report);
            Assert.Contains("color:#00008B;", report.getHTML());
            Assert.Contains("color:#FFC0CB;", report.getHTML());
            Assert.Contains("src=\"https://example.org/logo.png\"", report.getHTML());
        }
            /// <summary>
            /// Uses prepare, printArea on one named area and endReport in place of run, then
            /// returns the text of the exported PDF.
            /// </summary>
            static string runToText(string rep, Action<Report> fill, string printed)
        {
            Report report = new Report();
            Assert.True(report.importReport(rep));
            report.disablePrinting(true);
            fill(report);
            report.prepare();
            report.printArea(report.getAreaByName(printed));
            report.endReport();
            string pdf = Path.GetTempFileName();
            report.exportPDF(pdf);
            return pdfText(pdf);
        }

        // the top row of the pixels of `color` (or any dark pixel) in the columns left of `right`
        static int top(System.Drawing.Bitmap page, System.Drawing.Color? color, int right)
        {
            // Scans rows from the top and returns the first matching row, or -1 when no pixel
            // matches.
            for (int y = 0; y < page.Height; y++)
                for (int x = 0; x < right; x++)
                {
                    System.Drawing.Color c = page.GetPixel(x, y);
                    if (color == null ? c.GetBrightness() < 0.5 : c.ToArgb() == color.Value.ToArgb()) return y;
                }
            return -1;
        }

        /// <summary>
        /// A combo with KEY 1 prints its key and value inside a rectangle drawn at the same place,
        /// and a combo whose value is an image prints that image inside the box in the PDF.
        /// </summary>
        [Fact]
        public void CombosPrintKeyValueAndImageInsideTheirBoxOnThePageAndInThePdf()
        {
            string image = Path.GetTempFileName() + ".png";
            System.Drawing.Bitmap red = new System.Drawing.Bitmap(20, 20);
            System.Drawing.Graphics.FromImage(red).Clear(System.Drawing.Color.Red);
            red.Save(image);
            string[] code = { line("ROBJECT", "RCombo"), line("NAME", "code"), line("X", 0), line("Y", 1), line("WIDTH", 6), line("HEIGHT", 2), line("CONSTANT", 1),
                line("KEY", 1), line("ALIGN", RObject.ALIGN_LEFT), line("KEYS", "10|20"), line("VALUES", "Ten|Twenty"), line("VALUE", "10") };
            string[] box = { line("ROBJECT", "RRectangle"), line("NAME", "box"), line("X", 0), line("Y", 1), line("WIDTH", 6), line("HEIGHT", 2) };
            string[] flag = { line("ROBJECT", "RCombo"), line("NAME", "flag"), line("X", 12), line("Y", 1), line("WIDTH", 2), line("HEIGHT", 2), line("CONSTANT", 1),
                line("KEYS", "1"), line("VALUES", "x"), line("VALUE", "1") };
            Report report = new Report();
            Assert.True(report.importReport(write(area("", "Detail", RArea.AREA_DETAIL, box, code, flag))));
            ((RCombo)report.getAreaByName("Detail").getItemByName("flag")).Values = new object[] { new RImageFile(image) };
            report.disablePrinting(true);
            string pages = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            report.setImageFile(pages, "PNG");
            run(report);
            string pdf = Path.GetTempFileName();
            report.exportPDF(pdf);

            Assert.Matches(@"10\s*Ten", pdfText(pdf));
            System.Drawing.Bitmap page = new System.Drawing.Bitmap(pages + "1.PNG");
            // the box's top and bottom lines; the key and value below the top, the image between them in the PDF, at 72 dots per inch as on the page
            int[] frame = Enumerable.Range(0, page.Height).Where(y => Enumerable.Range(0, page.Width / 3).Count(x => page.GetPixel(x, y).GetBrightness() < 0.5) > page.Width / 6).ToArray();
            // The first dark pixel in the left half is on the box's top line, so nothing prints
            // above it.
            Assert.Equal(frame[0], top(page, null, page.Width / 2));
            // The red image's top row in the PDF page falls between the box's top and bottom
            // lines.
            Assert.InRange(top(pdfPage(pdf, 72), System.Drawing.Color.Red, page.Width), frame[0], frame[frame.Length - 1]);
        }

        [Fact]
        public void GroupsOnAnArrayGetAHeaderAndATotalEach()
        {
            // an amount without a default value stays missing where its row has none
            List<string> detail = area("", "GD", RArea.AREA_GROUP_DETAIL, field("name", "", 1, false), field("amount", "", 7, false).Where(l => !l.StartsWith("VALUE")).ToArray());
            // Links GD to its group header GH and footer GF and groups its rows by country.
            detail.InsertRange(2, new[] { line("GROUPHDR", "GH"), line("GROUPFOO", "GF"), line("GROUPBY", "country") });
            string rep = write(area("", "GH", RArea.AREA_GROUP_HEADER, field("country", "", 0, false)), detail,
                area("", "GF", RArea.AREA_GROUP_FOOTER, field("sum", "=\"Sum \" & SUM(\"GD.amount\") & \" avg \" & AVG(\"GD.amount\") & \" min \" & MIN(\"GD.amount\")", 1)));
            string text = runToText(rep, r => r.getAreaByName("GD").setDataSource(new RArraySource(new[] { "country", "name", "amount" },
                new object[,] { { "Spain", "Ana", 1.0 }, { "Spain", "Luis", 2.0 }, { "France", "Rosa", null }, { "France", "Marc", 5.0 }, { "France", "Lea", 3.0 } })), "GD");
            // Spain: 1 + 2 = 3, avg 1.5, min 1; France: Rosa's missing amount prints nothing and
            // is left out, so sum 8, avg 8 / 2 = 4, min 3.
            Assert.Matches(@"Spain\s+Ana\s+1\s+Luis\s+2\s+Sum 3 avg 1.5 min 1\s+France\s+Rosa\s+Marc\s+5\s+Lea\s+3\s+Sum 8 avg 4 min 3", text);
        }

        /// <summary>
        /// Orders are linked from customer id to custid; printing only Customers must print each
        /// customer's orders after it, in source order: Ann (1) pen, ink, then Bob (2) cup.
        /// </summary>
        [Fact]
        public void LinkedArraySourcePrintsTheRowsOfEachMasterRow()
        {
            string rep = write(area("", "Customers", RArea.AREA_DETAIL, field("name", "", 0, false)),
                area("", "Orders", RArea.AREA_DETAIL, field("item", "", 2, false)));
            string text = runToText(rep, r =>
            {
                RArraySource customers = new RArraySource(new[] { "id", "name" }, new object[,] { { 1, "Ann" }, { 2, "Bob" } });
                RArraySource orders = new RArraySource(new[] { "custid", "item" }, new object[,] { { 2, "cup" }, { 1, "pen" }, { 1, "ink" } });
                orders.setLinkSource(customers);
                orders.setFromFields(new[] { "id" });
                orders.setToFields(new[] { "custid" });
                r.getAreaByName("Customers").setDataSource(customers);
                r.getAreaByName("Orders").setDataSource(orders);
                r.getAreaByName("Orders").setLinkedArea(r.getAreaByName("Customers"));
            }, "Customers");
            Assert.Matches(@"Ann\s+pen\s+ink\s+Bob\s+cup", text);
        }

        [Fact]
        public void AreaIsFilledFromTheSourceClassItsFileNames()
        {
            List<string> detail = area("", "Detail", RArea.AREA_DETAIL, field("who", "", 0, false));
            // The RSOURCEN line gives the source class by assembly-qualified name, put at index 1
            // of the area's lines.
            detail.Insert(1, line("RSOURCEN", typeof(OwnSource).AssemblyQualifiedName));
            Assert.Matches(@"Ann\s+Bob", runToText(write(detail), r => { }, "Detail"));
        }
    }

    /// <summary>
    /// A fixed two-row source: row starts at -1, rsource_nextRecord moves forward before testing,
    /// so two calls give rows 0 and 1 and the third returns false; only field "who" has data, and
    /// the link and parameter members do nothing.
    /// </summary>
    public class OwnSource : RSource
    {
        int row = -1;
        string[] names = { "Ann", "Bob" };
        public object rsource_getData(string f) { return f == "who" ? names[row] : null; }
        public bool rsource_nextRecord() { return ++row < names.Length; }
        public bool rsource_start() { row = -1; return true; }
        public void rsource_end() { }
        public RSource getLinkSource() { return null; }
        public void setLinkSource(RSource l) { }
        public string[] getFromFields() { return null; }
        public string[] getToFields() { return null; }
        public void setFromFields(string[] s) { }
        public void setToFields(string[] s) { }
        public void setParameter(string param, string value) { }
        public void rsource_finalize() { }
    }
}
