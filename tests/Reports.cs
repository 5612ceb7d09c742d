/*
 * Builds .rep report definitions as key=value lines, writes them to temporary files, and reads
 * rendered PDFs back through external tools. Arrays from field nest into area lists, which write
 * wraps in a report and returns as a file path. run(Report) drives a loaded report through its
 * Detail area.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SELTANIA.RReport.Tests
{
    // Writes .rep files in the engine's format and reads what the outputs hold.
    internal static class Reports
    {
        internal static string line(string key, object val)
        {
            // Keys are padded to eight characters, so line("X", 3) gives "X       =3".
            return key.PadRight(8) + "=" + val;
        }

        internal static List<string> area(string kind, string name, int type, params string[][] objects)
        {
            List<string> l = new List<string> { kind.Length == 0 ? "AREA" : line("AREA", kind), line("NAME", name), line("HEIGHT", 1), line("WIDTH", 17), line("ATYPE", type) };
            // Each object's lines are closed by their own end-object marker.
            foreach (string[] o in objects) { l.AddRange(o); l.Add("--- END OBJECT ---"); }
            return l;
        }

        internal static string[] field(string name, string value, double x, bool constant = true)
        {
            return new[] { line("ROBJECT", "RField"), line("NAME", name), line("X", x), line("Y", 0), line("WIDTH", 6), line("HEIGHT", 0.6), line("CONSTANT", constant ? 1 : 0), line("FONT", "Helvetica|PLAIN|10"), line("VALUE", value) };
        }

        internal static string write(params List<string>[] areas)
        {
            return write(new string[0], areas);
        }

        internal static string write(string[] header, params List<string>[] areas)
        {
            List<string> l = new List<string> { "REPORT", line("NAME", "Test") };
            l.AddRange(header);
            // The caller's header lines precede the header terminator, and a hidden header area
            // always comes before the given areas.
            l.AddRange(new[] { "--- END REPORT HEADER---", line("AREA", "HEADER HIDDEN"), "--- END AREA ---" });
            foreach (List<string> a in areas) { l.AddRange(a); l.Add("--- END AREA ---"); }
            // The name holds a 32-hex-digit GUID, so each call writes a new file, and nothing here
            // deletes it.
            string file = Path.Combine(Path.GetTempPath(), "rreport-" + Guid.NewGuid().ToString("N") + ".rep");
            File.WriteAllLines(file, l);
            return file;
        }

        internal static string run(string program, string args)
        {
            Process p = Process.Start(new ProcessStartInfo(program, args) { UseShellExecute = false, RedirectStandardOutput = true });
            // Output is read to the end before waiting, so a child that fills the pipe cannot
            // block both processes.
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }

        // runs the report with its area Detail
        internal static void run(Report report)
        {
            report.prepare();
            report.printArea(report.getAreaByName("Detail"));
            report.endReport();
        }

        // the PDF's first page as an image of `dpi` dots per inch
        internal static Bitmap pdfPage(string pdf, int dpi)
        {
            // With -singlefile, pdftoppm renders only the first page and writes it to the PDF path
            // plus .png, which the bitmap then opens.
            run("pdftoppm", "-png -r " + dpi + " -singlefile " + pdf + " " + pdf);
            return new Bitmap(pdf + ".png");
        }

        internal static string pdfText(string pdf)
        {
            return run("pdftotext", "-layout \"" + pdf + "\" -");
        }
    }
}
