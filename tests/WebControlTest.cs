using System.IO;
using System.Reflection;
using System.Web.UI;
using Xunit;

namespace SELTANIA.RReport.Tests
{
    public class WebControlTest
    {
        static readonly string web = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(WebControlTest).Assembly.Location), "../../../../web"));

        static string render(string file, string format, string pdf = "report.pdf")
        {
            ReportWebControl control = new ReportWebControl { reportFile = file, format = format, pdfFile = pdf };
            StringWriter output = new StringWriter();
            typeof(ReportWebControl).GetMethod("Render", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new HtmlTextWriter(output) });
            return output.ToString();
        }

        [Fact]
        public void RendersTheReportFileAsHtml()
        {
            string html = render(Path.Combine(web, "report.rep"), "HTML");
            Assert.Contains("<title>Monthly report</title>", html);
            Assert.Contains(">Served by ReportWebControl</DIV>", html);
        }

        [Fact]
        public void RendersALinkToThePdfItWrites()
        {
            string pdf = Path.GetTempFileName();
            Assert.Equal("<a href=\"" + pdf + "\">" + pdf + " </a>", render(Path.Combine(web, "report.rep"), "PDF", pdf));
            Assert.Contains("Served by ReportWebControl", Reports.pdfText(pdf));
        }

        [Fact]
        public void SaysWhenTheReportFileCannotBeLoaded()
        {
            Assert.Equal("Error loading nosuch.rep", render("nosuch.rep", "HTML"));
        }
    }
}
