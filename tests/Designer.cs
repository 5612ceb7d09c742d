using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using SELTANIA.RReportVB;

namespace SELTANIA.RReport.Tests
{
    // Drives the Visual Builder in this process as a user does: menu handlers, clicks and dialog answers.
    internal static class Designer
    {
        /// <summary>
        /// Wide enough to reach the private handlers and fields of the designer.
        /// </summary>
        const BindingFlags any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        // answers the next window titled `title` (a message box or dialog) by pressing `key`; true once answered
        internal static Task<bool> answer(string title, string key)
        {
            // Runs on a pool thread because the window shows only while the calling thread is
            // blocked in the call that opens it; start it before that call.
            return Task.Run(() =>
            {
                // ^ and $ make the whole title match; only the first window found is used.
                string w = DesignerTest.xdotool("search --sync --onlyvisible --name \"^" + title + "$\"").Split('\n')[0];
                if (w.Length > 0) DesignerTest.xdotool("key --window " + w + " " + key);
                // False when no such window appeared within the time xdotool retries a search.
                return w.Length > 0;
            });
        }

        // types `text`, then `keys`, into the next window titled `title`, such as a file dialog
        internal static Task<bool> typeInto(string title, string text, string keys = "Return")
        {
            return Task.Run(() =>
            {
                string w = DesignerTest.xdotool("search --sync --onlyvisible --name \"^" + title + "$\"").Split('\n')[0];
                // Typing goes to the focused window, so focus comes first; the 20 ms delay paces
                // each keystroke.
                if (w.Length > 0) DesignerTest.xdotool("windowfocus --sync " + w + " type --delay 20 \"" + text + "\"");
                if (w.Length > 0) DesignerTest.xdotool("key --window " + w + " " + keys);
                return w.Length > 0;
            });
        }

        internal static RVReport start()
        {
            // The warning is expected while the constructor runs; this answer is not waited on.
            answer("Evaluation version Warning", "Return");
            return new RVReport();
        }

        internal static void menu(RVReport r, string handler)
        {
            // Handlers get a null sender.
            typeof(RVReport).GetMethod(handler, any).Invoke(r, new object[] { null, EventArgs.Empty });
        }

        internal static object get(object o, string field)
        {
            return o.GetType().GetField(field, any).GetValue(o);
        }

        internal static void set(object o, string field, object value)
        {
            o.GetType().GetField(field, any).SetValue(o, value);
        }

        internal static RVAreaPanel area(RVReport r, string name)
        {
            return r.findArea(name);
        }

        // selects the tool of the toolbar named `tool` and clicks the area at x, y
        internal static RVObject place(RVReport r, RVAreaPanel p, string tool, int x, int y)
        {
            ToolBar toolbar = (ToolBar)get(r, "toolbar");
            foreach (ToolBarButton b in toolbar.Buttons)
                if (b is RToolBarButton && ((RToolBarButton)b).UserData == tool)
                    typeof(RVReport).GetMethod("toolbar_actionPerformed", any).Invoke(r, new object[] { toolbar, new ToolBarButtonClickEventArgs(b) });
            // The click on the area places an object of the tool chosen above.
            typeof(RVArea).GetMethod("mouseDown", any).Invoke(p.area, new object[] { p.area, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
            RReport.Vector objects = (RReport.Vector)get(p.area, "objects");
            // The newest object is the last in the area's list.
            return (RVObject)objects.elementAt(objects.size() - 1);
        }
    }
}
