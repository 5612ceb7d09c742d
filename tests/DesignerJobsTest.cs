/*
 * Drives the report designer end to end to check its jobs: saving and reopening through the
 * recent-files menu, reporting save and open failures, area rules, check images, grid placement
 * and editing, and the properties window. Each test builds a fresh designer with start. It acts
 * through menu handlers named as strings and private members read and written with get and set,
 * and disposes the designer at the end. Dialog answers are started as tasks before the action that
 * opens the dialog, and their bool results are asserted after that action returns. Two private
 * helpers read the area names in order and scan a bitmap for a colour.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using SELTANIA.RReportVB;
using Xunit;
using static SELTANIA.RReport.Tests.Designer;

namespace SELTANIA.RReport.Tests
{
    public class DesignerJobsTest
    {
        /// <summary>
        /// Reads the private areas vector by reflection and returns each area panel's name in the
        /// order the vector holds them, so tests can compare the whole layout order at once.
        /// </summary>
        static string[] areaNames(RVReport r)
        {
            RReport.Vector areas = (RReport.Vector)get(r, "areas");
            string[] names = new string[areas.size()];
            // Every element is cast to RVAreaPanel; any other kind in the vector would throw
            // InvalidCastException.
            for (int i = 0; i < names.Length; i++) names[i] = ((RVAreaPanel)areas.elementAt(i)).getPropName();
            return names;
        }

        /// <summary>
        /// Sets report, area and object properties, saves through Save As, then starts a new report
        /// and reopens the saved file from the first recent-files entry, checking that each
        /// property came back.
        /// </summary>
        [Fact]
        public void SavedReportReopensFromTheRecentFilesMenuAsItWas()
        {
            RVReport r = start();
            r.setPropMargin_Left(1.5);
            r.setPropOrientation(1);
            // Toggles the background area off; after reopening, the menu item is unchecked and no
            // area is named Background, so this choice is saved with the report too.
            menu(r, "itemBackground_actionPerformed");
            RVAreaPanel detail = area(r, "Detail");
            detail.setPropBackground(Color.Yellow);
            detail.setPropTest_Repetitions(4);
            RVField f = (RVField)place(r, detail, "RVField", 40, 20);
            f.setPropValue("=[a] & \"b\"");
            f.setPropFont(new Font(FontFamily.GenericSerif, 12, FontStyle.Bold));
            f.setPropFont_Color(Color.Red);
            f.setPropAlign(2);
            f.setPropExpand(true);
            RVRectangle q = (RVRectangle)place(r, area(r, "Footer"), "RVRectangle", 10, 10);
            q.setPropFill(true);
            // The name has no extension; the asserts show that saving adds .rep to it.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // Started before the Save menu call so that it can type the name into the Save As
            // dialog that the call opens.
            Task<bool> saved = typeInto("Save As", file);
            menu(r, "itemSave_actionPerformed");
            Assert.True(saved.Result);
            Assert.True(File.Exists(file + ".rep"));
            // The file is deleted and Save is run again with no dialog answered; the file
            // reappearing shows that the second Save reuses the current file name without asking.
            File.Delete(file + ".rep");
            menu(r, "itemSave_actionPerformed");
            Assert.True(File.Exists(file + ".rep"));
            // The new... dialog confirms dropping the current report; Return accepts it, so Detail
            // has no controls afterwards.
            Task<bool> sure = answer("new...", "Return");
            menu(r, "itemNew_actionPerformed");
            Assert.True(sure.Result);
            Assert.Equal(0, area(r, "Detail").area.Controls.Count);
            // Entry 0 of lastFilesItem is taken as the file just saved.
            RMenuItem recent = (RMenuItem)((MenuItem[])get(r, "lastFilesItem"))[0];
            // The private handler is invoked with the recent-files item as sender, the same
            // arguments a click on that item would pass.
            typeof(RVReport).GetMethod("itemFile_actionPerformed", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(r, new object[] { recent, EventArgs.Empty });

            Assert.Equal(1.5, r.getPropMargin_Left());
            Assert.Equal(1, r.getPropOrientation());
            Assert.False(((MenuItem)get(r, "itemBackground")).Checked);
            Assert.DoesNotContain("Background", areaNames(r));
            detail = area(r, "Detail");
            // Colours are compared through ToArgb because Color equality also compares names, and
            // a reloaded colour need not be the named Yellow.
            Assert.Equal(Color.Yellow.ToArgb(), detail.getPropBackground().ToArgb());
            Assert.Equal(4, detail.getPropTest_Repetitions());
            RVField g = (RVField)detail.area.Controls[0];
            Assert.Equal("=[a] & \"b\"", g.getPropValue());
            Assert.Equal(12, g.getPropFont().Size);
            Assert.True(g.getPropFont().Bold);
            Assert.Equal(Color.Red.ToArgb(), g.getPropFont_Color().ToArgb());
            Assert.Equal(2, g.getPropAlign());
            Assert.True(g.getPropExpand());
            // X is compared to three decimal places, so small rounding from saving and reloading
            // does not fail the test.
            Assert.Equal(f.getPropX(), g.getPropX(), 3);
            Assert.True(((RVRectangle)area(r, "Footer").area.Controls[0]).getPropFill());
            r.Dispose();
        }

        /// <summary>
        /// A save to a path taken by a directory and an open of a file whose object line names
        /// RVNoSuch must each show an error dialog and leave currentFileName empty.
        /// </summary>
        [Fact]
        public void SaveAndOpenFailuresAreToldAndLeaveNoCurrentFile()
        {
            RVReport r = start();
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // A directory named like the target file makes writing the report to that path fail.
            Directory.CreateDirectory(file + ".rep");
            Task<bool> named = typeInto("Save As", file);
            Task<bool> told = answer("Save report", "Return");
            menu(r, "itemSave_actionPerformed");
            Assert.True(named.Result && told.Result);
            Assert.Equal("", get(r, "currentFileName"));
            string bad = Path.GetTempFileName();
            // Smallest report text that reaches object loading: a header, its end marker, an area
            // and one object of kind RVNoSuch.
            File.WriteAllLines(bad, new[] { "REPORT", "--- END REPORT HEADER---", "AREA", "RVOBJECT=RVNoSuch" });
            Task<bool> chosen = typeInto("Open", bad);
            told = answer("Open report", "Return");
            menu(r, "itemOpen_actionPerformed");
            Assert.True(chosen.Result && told.Result);
            Assert.Equal("", get(r, "currentFileName"));
            r.Dispose();
        }
            /// <summary>
            /// Checks the area order as areas are inserted, a group is added and deleted, and the
            /// page header and report footer are switched off and on.
            /// </summary>
            [Fact]
        public void AreasAreInsertedGroupedHiddenAndDeletedByTheirRules()
        {
            RVReport r = start();
            // With Header selected, New Area adds "Detail 1", which the next assert finds after
            // Page Header and ahead of Detail.
            r.setSelectedArea(area(r, "Header"));
            menu(r, "itemNewArea_actionPerformed");
            Assert.Equal(new[] { "Header", "Page Header", "Detail 1", "Detail", "Footer", "Page Footer", "Background" }, areaNames(r));
            // With no area selected, Group puts the three group areas at positions 2 to 4
            // (ArraySegment offset 2, count 3), right after Header and Page Header.
            r.setSelectedArea(null);
            menu(r, "itemGroup_actionPerformed");
            Assert.Equal(new[] { "Group 2 header", "Group 2 detail", "Group 2 footer" }, new ArraySegment<string>(areaNames(r), 2, 3));
            menu(r, "itemDeleteArea_actionPerformed");
            r.setSelectedArea(area(r, "Group 2 header"));
            // Deleting a group header is refused through a Delete... message; the header stays.
            Task<bool> refused = answer("Delete...", "Return");
            menu(r, "itemDeleteArea_actionPerformed");
            Assert.True(refused.Result);
            Assert.Contains("Group 2 header", areaNames(r));
            // Deleting the group detail, once confirmed, removes the header and footer as well,
            // giving back the list from before the group was added.
            r.setSelectedArea(area(r, "Group 2 detail"));
            Task<bool> sure = answer("Delete...", "Return");
            menu(r, "itemDeleteArea_actionPerformed");
            Assert.True(sure.Result);
            Assert.Equal(new[] { "Header", "Page Header", "Detail 1", "Detail", "Footer", "Page Footer", "Background" }, areaNames(r));
            // These two items switch off Page Header and the report Footer, as the next assert
            // shows.
            menu(r, "itemHeaderPage_actionPerformed");
            menu(r, "itemFooterReport_actionPerformed");
            Assert.Equal(new[] { "Header", "Detail 1", "Detail", "Page Footer", "Background" }, areaNames(r));
            // With Page Footer selected the new area is "Detail 3", placed just before Page
            // Footer.
            r.setSelectedArea(area(r, "Page Footer"));
            menu(r, "itemNewArea_actionPerformed");
            Assert.Equal(new[] { "Header", "Detail 1", "Detail", "Detail 3", "Page Footer", "Background" }, areaNames(r));
            // The same menu item switches the Footer area back on.
            menu(r, "itemFooterReport_actionPerformed");
            Assert.Contains("Footer", areaNames(r));
            r.Dispose();
        }

        /// <summary>
        /// Returns true as soon as any pixel has exactly the ARGB value of color; it reads every
        /// pixel with GetPixel, so the cost grows with the image area.
        /// </summary>
        static bool shows(Bitmap page, Color color)
        {
            for (int x = 0; x < page.Width; x++)
                for (int y = 0; y < page.Height; y++)
                    if (page.GetPixel(x, y).ToArgb() == color.ToArgb()) return true;
            return false;
        }

        /// <summary>
        /// Two checks that share a red true image and a blue false image must survive repeated
        /// saves unchanged and show both colours on the page image, in the PDF and, with data, only
        /// the false image.
        /// </summary>
        [Fact]
        public void CheckImagesStayThroughSavesAndShowInThePageAndThePdf()
        {
            // GetTempFileName creates an empty file, and adding .png gives a separate new path for
            // each image.
            string[] images = { Path.GetTempFileName() + ".png", Path.GetTempFileName() + ".png" };
            Color[] colors = { Color.Red, Color.Blue };
            for (int i = 0; i < 2; i++)
            {
                Bitmap b = new Bitmap(10, 10);
                // Image 0 is filled red and is used for true; image 1 is filled blue and is used
                // for false.
                Graphics.FromImage(b).Clear(colors[i]);
                b.Save(images[i]);
            }
            RVReport r = start();
            string[] names = new string[2];
            foreach (bool value in new[] { true, false })
            {
                // The true check goes at x 10 and the false one at x 200, so they do not overlap;
                // their names are kept at index 0 and 1 to serve as data column names later.
                RVCheck c = (RVCheck)place(r, area(r, "Detail"), "RVCheck", value ? 10 : 200, 5);
                names[value ? 0 : 1] = c.getPropName();
                c.setPropValue(value);
                c.setPropImage_True(new RImageFile(images[0]));
                c.setPropImage_False(new RImageFile(images[1]));
                c.setPropHTML_Image_False("1");
            }
            string file = Path.GetTempFileName();
            // The first export is the reference; two further import/export cycles must give the
            // same text, so loading and saving changes nothing.
            r.exportFile(file);
            string saved = File.ReadAllText(file);
            for (int i = 0; i < 2; i++)
            {
                r.importFile(file);
                r.exportFile(file);
            }
            Assert.Equal(saved, File.ReadAllText(file));
            r.Dispose();

            // The designer's file is loaded by the engine's Report to check printed output.
            Report report = new Report();
            Assert.True(report.importReport(file));
            report.disablePrinting(true);
            string pages = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // Page images are written as the prefix plus the page number and .PNG, so page 1 is
            // read back as pages + "1.PNG".
            report.setImageFile(pages, "PNG");
            Reports.run(report);
            string pdf = Path.GetTempFileName();
            report.exportPDF(pdf);
            // Both the page image and the PDF page rendered at 72 dots per inch must show red from
            // the true check and blue from the false one.
            foreach (Bitmap page in new[] { new Bitmap(pages + "1.PNG"), Reports.pdfPage(pdf, 72) })
                Assert.True(shows(page, Color.Red) && shows(page, Color.Blue));

            // values of a data source: numbers other than 1 are unchecked
            report = new Report();
            Assert.True(report.importReport(file));
            report.disablePrinting(true);
            report.setImageFile(pages + "d", "PNG");
            // Both values are 0 but typed short and long, so the rule is checked for two numeric
            // types; only the blue false image may then appear.
            report.getAreaByName("Detail").setDataSource(new RArraySource(names, new object[,] { { (short)0, 0L } }));
            Reports.run(report);
            Bitmap data = new Bitmap(pages + "d1.PNG");
            Assert.True(shows(data, Color.Blue) && !shows(data, Color.Red));
        }

        /// <summary>
        /// Calls RVObject's private mouse handler named by handler, with o as sender and a single
        /// left-button event at (x, y).
        /// </summary>
        static void mouse(RVObject o, string handler, int x, int y)
        {
            typeof(RVObject).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, new object[] { o, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        /// <summary>
        /// Covers grid snapping, dragging, multi-selection alignment and sizing, copy, paste and
        /// cut, corner resizing, and painting with a very fine grid.
        /// </summary>
        [Fact]
        public void ObjectsArePlacedOnTheGridSelectedMovedAlignedResizedAndCopied()
        {
            RVReport r = start();
            // Settings are changed on the private settings form, then resizeReport is called
            // before any object is placed.
            object settings = get(r, "settingsForm");
            set(settings, "grid", 0.5);
            set(settings, "alignToGrid", true);
            r.resizeReport();
            RVAreaPanel detail = area(r, "Detail");
            // Dropped at x 23, the field lands at 19 pixels, so the 0.5 grid pulled it onto a grid
            // line.
            RVObject a = place(r, detail, "RVField", 23, 13);
            Assert.Equal(19.0, get(a, "xpixels"));
            RVObject b = place(r, detail, "RVLine", 100, 60);
            Assert.IsType<RVLine>(b);
            // A 20-pixel drag would give 19 + 20 = 39 pixels; it lands at 38, again a multiple of
            // 19, so moves snap to the grid too.
            mouse(a, "mouseDown", 5, 5);
            mouse(a, "mouseMoved", 25, 5);
            mouse(a, "mouseUp", 25, 5);
            Assert.Equal(38.0, get(a, "xpixels"));
            // Shift held while pressing on b adds it to the selection with a, so the alignment
            // items that follow act on both.
            r.shiftPressed = true;
            mouse(b, "mouseDown", 5, 5);
            r.shiftPressed = false;
            menu(r, "itemLeft_actionPerformed");
            Assert.Equal(a.getPropX(), b.getPropX(), 3);
            // b is given another width so that right alignment must actually move it rather than
            // already matching.
            b.setPropWidth(4);
            menu(r, "itemRight_actionPerformed");
            Assert.Equal(a.getPropX() + a.getPropWidth(), b.getPropX() + b.getPropWidth(), 3);
            b.setPropHeight(2);
            menu(r, "itemBottom_actionPerformed");
            Assert.Equal(a.getPropY() + a.getPropHeight(), b.getPropY() + b.getPropHeight(), 3);
            // After Narrower both objects have the same width.
            menu(r, "itemNarrower_actionPerformed");
            Assert.Equal(a.getPropWidth(), b.getPropWidth(), 3);
            ((RVField)a).setPropMax_Chars(5);
            ((RVField)a).setPropEvaluate(false);
            // Copy and paste of the two selected objects gives four controls; the pasted field
            // must keep Max_Chars and Evaluate, set just before copying.
            menu(r, "itemCopy_actionPerformed");
            menu(r, "itempaste_actionPerformed");
            Assert.Equal(4, detail.area.Controls.Count);
            RVField pasted = detail.area.Controls.OfType<RVField>().First(c => c != a);
            Assert.Equal(5, pasted.getPropMax_Chars());
            Assert.False(pasted.getPropEvaluate());
            // Cut takes the two pasted objects away, leaving the originals.
            menu(r, "itemCut_actionPerformed");
            Assert.Equal(2, detail.area.Controls.Count);

            // a drag from the bottom right corner resizes both ways
            double width = a.getPropWidth(), height = a.getPropHeight();
            // The field's current size in pixels, used to aim at its bottom-right corner.
            int w = (int)(double)get(a, "wpixels"), h = (int)(double)get(a, "hpixels");
            // A plain click first, so a alone is selected.
            mouse(a, "mouseDown", 5, 5);
            mouse(a, "mouseUp", 5, 5);
            // The pointer moves to 2 pixels inside the corner before pressing, so the press falls
            // on the resize corner, and the drag then goes 20 pixels out in both directions.
            mouse(a, "mouseMoved", w - 2, h - 2);
            mouse(a, "mouseDown", w - 2, h - 2);
            mouse(a, "mouseMoved", w + 18, h + 18);
            mouse(a, "mouseUp", w + 18, h + 18);
            Assert.True(a.getPropWidth() > width && a.getPropHeight() > height);

            // a grid finer than a pixel still paints
            set(settings, "grid", 0.001);
            // Painting runs on a pool thread so Wait can give up after 30 seconds if it does not
            // finish, instead of blocking the test.
            Task painted = Task.Run(() => typeof(Control).GetMethod("OnPaint", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(detail.area, new object[] { new PaintEventArgs(Graphics.FromImage(new Bitmap(200, 100)), new Rectangle(0, 0, 200, 100)) }));
            Assert.True(painted.Wait(30000));
            r.Dispose();
        }

        /// <summary>
        /// Edits made through the properties window must reach a field, an area and the report:
        /// text editors commit on lost focus, combo boxes on SelectedIndex, and font and colour
        /// editors through RFieldChanged.
        /// </summary>
        [Fact]
        public void PropertiesWindowChangesReachTheReportAreasAndObjects()
        {
            RVReport r = start();
            RVField f = (RVField)place(r, area(r, "Detail"), "RVField", 10, 10);
            // propertiesF is a static field, so a single properties window is shared by every
            // object.
            object window = typeof(RVObject).GetField("propertiesF", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Type form = window.GetType();
            // Loads o into the window with setObject, then returns the direct child of fieldsArea
            // named after the property; [0] throws if no editor has that name.
            Func<object, string, Control> editor = (o, name) =>
            {
                form.GetMethod("setObject").Invoke(window, new[] { o });
                return ((Panel)get(window, "fieldsArea")).Controls.Find(name, false)[0];
            };
            // Text editors commit only when focus leaves, so the tests invoke lostfocus after
            // setting Text.
            Action<Control> lostFocus = c => form.GetMethod("lostfocus", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { c, EventArgs.Empty });

            Control value = editor(f, "Value");
            value.Text = "Hello";
            lostFocus(value);
            Assert.Equal("Hello", f.getPropValue());
            ((ComboBox)editor(f, "Align")).SelectedIndex = 2;
            Assert.Equal(2, f.getPropAlign());
            ((ComboBox)editor(f, "Expand")).SelectedIndex = 0;
            Assert.True(f.getPropExpand());
            Control font = editor(f, "Font");
            font.GetType().GetMethod("setMyFont").Invoke(font, new object[] { new Font(FontFamily.GenericMonospace, 14) });
            // Font and colour editors are committed by calling RFieldChanged with the editor and
            // the property name.
            form.GetMethod("RFieldChanged").Invoke(window, new object[] { font, "Font" });
            Assert.Equal(14, f.getPropFont().Size);
            Control color = editor(f, "Font_Color");
            color.GetType().GetMethod("setColor").Invoke(color, new object[] { Color.Green });
            form.GetMethod("RFieldChanged").Invoke(window, new object[] { color, "Font_Color" });
            Assert.Equal(Color.Green.ToArgb(), f.getPropFont_Color().ToArgb());

            Control repetitions = editor(area(r, "Detail"), "Test_Repetitions");
            repetitions.Text = "7";
            lostFocus(repetitions);
            Assert.Equal(7, area(r, "Detail").getPropTest_Repetitions());
            // Text that is not a number is not taken; the area keeps 7.
            repetitions.Text = "seven";
            lostFocus(repetitions);
            Assert.Equal(7, area(r, "Detail").getPropTest_Repetitions());
            // The report itself is loaded into the window to edit a page margin.
            Control margin = editor(r, "Margin_Top");
            margin.Text = "3.5";
            lostFocus(margin);
            Assert.Equal(3.5, r.getPropMargin_Top());
            r.Dispose();
        }
    }
}
