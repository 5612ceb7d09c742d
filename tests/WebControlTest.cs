/*
 * Tests ReportWebControl by calling its non-public Render through reflection into a string, with
 * the process's current directory switched to the web folder for the call and restored afterwards.
 * The checks cover HTML rows, a PDF link plus the PDF's extracted text, and the message for a
 * missing report file.
 */
using System.IO;
using System.Reflection;
using System.Web.UI;
using Xunit;

namespace SELTANIA.RReport.Tests
{
    public class WebControlTest
    {
        /// <summary>
        /// Four levels up from the test assembly's folder, then into web.
        /// </summary>
        static readonly string web = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(WebControlTest).Assembly.Location), "../../../../web"));

        static string render(string file, string format, string pdf = "report.pdf")
        {
            ReportWebControl control = new ReportWebControl { reportFile = file, format = format, pdfFile = pdf };
            StringWriter output = new StringWriter();
            // the host runs in the pages' folder, which holds the report's database
            string start = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(web);
            try
            {
                typeof(ReportWebControl).GetMethod("Render", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new HtmlTextWriter(output) });
            }
            finally
            {
                // The current directory is process-wide, so restoring it in finally keeps a failed
                // render from leaking it into later tests, which run one at a time because
                // parallelization is disabled for the assembly.
                Directory.SetCurrentDirectory(start);
            }
            return output.ToString();
        }

        [Fact]
        public void RendersTheReportFileAndItsRowsAsHtml()
        {
            string html = render(Path.Combine(web, "report.rep"), "HTML");
            Assert.Contains("<title>Monthly report</title>", html);
            Assert.Contains(">Served by ReportWebControl</DIV>", html);
            foreach (string row in new[] { ">January</DIV>", ">950.5</DIV>", ">March</DIV>" })
                Assert.Contains(row, html);
        }

        [Fact]
        public void RendersALinkToThePdfItWritesWithTheRows()
        {
            string pdf = Path.GetTempFileName();
            Assert.Equal("<a href=\"" + pdf + "\">" + pdf + " </a>", render(Path.Combine(web, "report.rep"), "PDF", pdf));
            string text = Reports.pdfText(pdf);
            Assert.Contains("Served by ReportWebControl", text);
            // The \s+ accepts whatever spacing pdftotext's layout mode puts between month and
            // amount.
            Assert.Matches(@"January\s+1200\s+February\s+950.5\s+March\s+1310", text);
        }

        [Fact]
        public void SaysWhenTheReportFileCannotBeLoaded()
        {
            Assert.Equal("Error loading nosuch.rep", render("nosuch.rep", "HTML"));
        }
    }
}
