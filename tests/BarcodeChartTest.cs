/*
 * End-to-end tests of barcode and chart objects. The first builds a report in the designer, writes
 * it to a file, and runs that file in the engine on three records. It then decodes every barcode
 * on the exported PDF page with ZXing. The second writes a report file holding a graph object
 * whose data file takes its values from record fields. It renders the pages to PNG and measures
 * the SteelBlue bars.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using SELTANIA.RReportVB;
using Xunit;
using ZXing;
using static SELTANIA.RReport.Tests.Designer;

namespace SELTANIA.RReport.Tests
{
    public class BarcodeChartTest
    {
        [Fact]
        public void DesignerBarcodesRunByTheEngineDecodeToTheirRecordsCodes()
        {
            RVReport r = start();
            RVAreaPanel detail = area(r, "Detail");
            RVBarcoding ean = (RVBarcoding)place(r, area(r, "Header"), "RVBarcoding", 10, 5);
            // 10 and 13 are the positions of EAN13 and CODE128 in Rbarcode1D.tbarType; the 12
            // digits get the check digit 7 added, giving the expected 5901234123457.
            ean.setPropType(10);
            ean.setPropCode("590123412345");
            ean.setPropBar_Height(30);
            RVBarcoding code = (RVBarcoding)place(r, detail, "RVBarcoding", 10, 5);
            // The name "sku" makes each detail barcode take its code from that field of the
            // current record.
            code.setPropName("sku");
            code.setPropType(13);
            code.setPropWidth(10);
            string file = Path.GetTempFileName();
            r.exportFile(file);
            r.Dispose();

            Report report = new Report();
            Assert.True(report.importReport(file));
            report.disablePrinting(true);
            // The long 6789012 must come out as the text "6789012". With the single header
            // barcode, this gives four symbols in all.
            report.getAreaByName("Detail").setDataSource(new RArraySource(new[] { "sku" }, new object[,] { { "AB-12" }, { "CD-345" }, { 6789012L } }));
            Reports.run(report);
            // the pages are drawn again for the PDF: each barcode keeps its record's code
            string pdf = Path.GetTempFileName();
            report.exportPDF(pdf);
            BarcodeReader reader = new BarcodeReader();
            reader.Options.TryHarder = true;
            // Sorting makes the comparison independent of where each symbol lies on the page.
            string[] found = reader.DecodeMultiple(Reports.pdfPage(pdf, 216)).Select(x => x.BarcodeFormat + " " + x.Text).OrderBy(x => x).ToArray();
            Assert.Equal(new[] { "CODE_128 6789012", "CODE_128 AB-12", "CODE_128 CD-345", "EAN_13 5901234123457" }, found);
        }
            [Fact]
        public void ChartsDrawOneBarPerValueOfTheirRecord()
        {
            string data = Path.GetTempFileName();
            // [a] and [b] are replaced by the chart's parameters of those names, so each chart's
            // bars come from its own record.
            File.WriteAllLines(data, new[] { "TITLE=Sales", "VALUES=[a]|[b]" });
            string[] graph = { Reports.line("ROBJECT", "RGraph"), Reports.line("NAME", "chart"), Reports.line("X", 0), Reports.line("Y", 0), Reports.line("WIDTH", 4),
                Reports.line("HEIGHT", 3), Reports.line("CONSTANT", 0), Reports.line("DATAFILE", data), Reports.line("PARAMS", "note=;a=[x];;b=[y]") };
            Report report = new Report();
            Assert.True(report.importReport(Reports.write(Reports.area("", "Detail", RArea.AREA_DETAIL, graph, Reports.field("x", "", 5, false), Reports.field("y", "", 8, false)))));
            report.disablePrinting(true);
            report.getAreaByName("Detail").setDataSource(new RArraySource(new[] { "x", "y" }, new object[,] { { 1, 4 }, { 3, 2 } }));
            string pages = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            report.setImageFile(pages, "PNG");
            Reports.run(report);

            // the bars: runs of SteelBlue in each column, grouped by chart (their bottom line) and by bar (their height)
            Bitmap page = new Bitmap(pages + "1.PNG");
            var runs = new System.Collections.Generic.List<int[]>();
            for (int x = 0; x < page.Width; x++)
                for (int y = 0, top = -1; y <= page.Height; y++)
                {
                    bool blue = y < page.Height && page.GetPixel(x, y).ToArgb() == Color.SteelBlue.ToArgb();
                    if (blue && top < 0) top = y;
                    if (!blue && top >= 0) { runs.Add(new[] { x, y, y - top }); top = -1; }
                }
            // Bars of one chart share a baseline, so grouping by it separates the charts, ordered
            // top to bottom as the records print. Within a chart, grouping by height and ordering
            // by leftmost column gives the bars from left to right.
            double[][] bars = runs.GroupBy(b => b[1]).OrderBy(c => c.Key)
                .Select(c => c.GroupBy(b => b[2]).OrderBy(h => h.Min(b => b[0])).Select(h => (double)h.Key).ToArray()).ToArray();
            Assert.Equal(2, bars.Length);
            // Record (1, 4) gives bars of height ratio 4 and record (3, 2) gives 1.5. The ranges
            // allow for pixel rounding.
            Assert.InRange(bars[0][1] / bars[0][0], 3.8, 4.2);
            Assert.InRange(bars[1][0] / bars[1][1], 1.4, 1.6);
        }
    }
}
