/*
 * Checks the report's output paths: the custom preview window's paging, zoom and two-page view,
 * the system print preview, and a Report control that paints before it is prepared and runs again
 * after a cancelled print. Designer HTML export followed by printing is also checked. Dialogs are
 * answered through tasks started before the call that opens them. Printing is detected by a new
 * file appearing in the PDF folder under the user profile.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using SELTANIA.RReportVB;
using Xunit;
using static SELTANIA.RReport.Tests.Designer;
using static SELTANIA.RReport.Tests.Reports;

namespace SELTANIA.RReport.Tests
{
    public class OutputTest
    {
        const BindingFlags any = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// Builds a report whose detail prints one field filled from n rows "Row 0" to "Row n-1",
        /// with the preview flag given.
        /// </summary>
        static Report rows(int n, bool preview)
        {
            Report report = new Report();
            report.importReport(write(area("", "Detail", RArea.AREA_DETAIL, field("row", "", 0, false))));
            string[,] data = new string[n, 1];
            for (int i = 0; i < n; i++) data[i, 0] = "Row " + i;
            report.getAreaByName("Detail").setDataSource(new RArraySource(new[] { "row" }, data));
            report.setPreview(preview);
            return report;
        }

        [Fact]
        public void CustomPreviewWindowPagesZoomsAndShowsTwoPages()
        {
            // 50 rows give at least three pages, as asserted below.
            Report report = rows(50, true);
            RReportWindow win = new RReportWindow(report);
            Task<bool> warning = answer("Evaluation version Warning", "Return");
            run(report);
            Assert.True(warning.Result);
            Label page = (Label)typeof(RReportWindow).GetField("txtPage", any).GetValue(win);
            Action<string> click = h => typeof(RReportWindow).GetMethod(h, any).Invoke(win, new object[] { null, EventArgs.Empty });
            string[] pages = new string[2];
            // Runs once the window is shown: from the first page two Up clicks reach page 3 and
            // Down returns to 2, then one zoom step sets the scale to 1.25 before two pages and
            // Exit.
            win.Shown += (s, e) =>
            {
                click("itemUp_actionPerformed");
                click("itemUp_actionPerformed");
                pages[0] = page.Text;
                click("itemDown_actionPerformed");
                pages[1] = page.Text;
                click("itemZoomup_actionPerformed");
                click("itemTwopages_actionPerformed");
                click("itemExit_actionPerformed");
            };
            // A second form is shown so that its Enabled state can be checked after the preview
            // ends.
            Form main = new Form();
            main.Show();
            // the preview is modal: Exit must end it, and give the other windows their input back
            win.ShowNow();
            Assert.Equal(new[] { "3/" + report.getMaxPages(), "2/" + report.getMaxPages() }, pages);
            Assert.True(report.getMaxPages() >= 3);
            Assert.Equal(1.25, report.getScale());
            Assert.Equal(2, report.getShowPages());
            Assert.False(win.Visible);
            Assert.True(main.Enabled);
            main.Close();
        }

        [Fact]
        public void SystemPreviewShowsThePrintPreview()
        {
            Report report = rows(3, true);
            report.useSystemPreviewWindow = true;
            Task<bool> warning = answer("Evaluation version Warning", "Return");
            // Runs beside run, which blocks while the preview is open: it waits for a visible
            // window named Close, clicks 5 pixels inside it, and reports whether one was found.
            Task<bool> shown = Task.Run(() =>
            {
                string close = DesignerTest.xdotool("search --sync --onlyvisible --name \"^Close$\"").Split('\n')[0];
                DesignerTest.xdotool("mousemove --window " + close + " 5 5 click 1");
                return close.Length > 0;
            });
            run(report);
            Assert.True(warning.Result);
            Assert.True(shown.Result);
        }

        [Fact]
        public void ControlPaintsBeforeAReportIsPreparedAndRunsAgainAfterACancelledPrint()
        {
            // Exceptions thrown on the UI thread during painting go to ThreadException, so the
            // handler records them; Refresh and DoEvents make the control paint before any report
            // is prepared.
            Exception error = null;
            ThreadExceptionEventHandler caught = (s, e) => error = e.Exception;
            Application.ThreadException += caught;
            Report report = rows(2, false);
            Form form = new Form();
            form.Controls.Add(report);
            form.Show();
            form.Refresh();
            Application.DoEvents();
            Application.ThreadException -= caught;
            Assert.Null(error);

            // Escape cancels the print dialog; with printing then disabled, a second run must
            // still produce the rows.
            Task<bool> cancel = answer("Print", "Escape");
            run(report);
            Assert.True(cancel.Result);
            report.disablePrinting(true);
            run(report);
            string pdf = Path.GetTempFileName();
            report.exportPDF(pdf);
            Assert.Contains("Row 1", pdfText(pdf));
            form.Close();
        }

        /// <summary>
        /// Lists the files in the PDF folder under the user profile, or none when it does not
        /// exist.
        /// </summary>
        static string[] printed()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            return Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0];
        }

        [Fact]
        public void DesignerExportsHtmlThenStillPrintsToThePrinter()
        {
            RVReport r = start();
            RVField f = (RVField)place(r, area(r, "Detail"), "RVField", 5, 5);
            f.setPropValue("Printed row");
            f.setPropWidth(6);
            f.setPropConstant(true);
            area(r, "Detail").setPropTest_Repetitions(3);
            MethodInfo printReport = typeof(RVReport).GetMethod("printReport", any);
            // report.html is deleted first, so the later read proves the export wrote it anew.
            string html = Path.Combine(Directory.GetCurrentDirectory(), "report.html");
            File.Delete(html);
            Task<bool> open = answer("Export HTML", "Return");
            Task<bool> noBrowser = answer("Warning", "Return");
            // This call exports HTML, answering the Export HTML dialog and then a Warning; the
            // second call opens the Print dialog.
            printReport.Invoke(r, new object[] { false, false, false, true });
            Assert.True(open.Result && noBrowser.Result);
            Assert.Contains("Printed row", File.ReadAllText(html));
            string[] before = printed();
            Task<bool> dialog = answer("Print", "Return");
            printReport.Invoke(r, new object[] { false, true, false, false });
            Assert.True(dialog.Result);
            string pdf = null;
            // Polls up to 60 times, 500 ms apart (about 30 seconds), for a file that was not in
            // the folder before printing.
            for (int i = 0; i < 60 && pdf == null; i++, Thread.Sleep(500))
                pdf = printed().Except(before).FirstOrDefault();
            Assert.NotNull(pdf);
            // Waits a further second before reading, giving the new file time to be fully written.
            Thread.Sleep(1000);
            Assert.Contains("Printed row", pdfText(pdf));
            r.Dispose();
        }
    }
}
