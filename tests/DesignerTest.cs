using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace SELTANIA.RReport.Tests
{
    public class DesignerTest
    {
        // runs xdotool; a search is run again when a window that closes meanwhile made it fail
        internal static string xdotool(string args)
        {
            string output = "";
            // Only a search is repeated, while it finds nothing, for up to 60 seconds; timeout
            // also cuts each run at 60 seconds, so one call can take close to two minutes.
            for (Stopwatch time = Stopwatch.StartNew(); output.Length == 0 && time.Elapsed.TotalSeconds < 60; )
            {
                Process p = Process.Start(new ProcessStartInfo("timeout", "60 xdotool " + args) { UseShellExecute = false, RedirectStandardOutput = true });
                output = p.StandardOutput.ReadToEnd().Trim();
                p.WaitForExit();
                // Other commands run once, whatever their output.
                if (!args.StartsWith("search")) break;
            }
            return output;
        }

        [Fact]
        public void StartShowsTheEvaluationPromptThenTheMainWindowOrEndsOnNo()
        {
            string dir = Path.GetDirectoryName(typeof(SELTANIA.RReportVB.RVReport).Assembly.Location);
            // The builder runs under mono from its own directory.
            Process vb = Process.Start(new ProcessStartInfo("mono", "SELTANIA.RReportVB.exe") { WorkingDirectory = dir, UseShellExecute = false });
            try
            {
                string prompt = xdotool("search --sync --onlyvisible --name \"Evaluation version Warning\"");
                Assert.NotEqual("", prompt);
                xdotool("key --window " + prompt + " Return");
                string main = xdotool("search --sync --onlyvisible --name \"RReport Visual Builder for .NET\"");
                Assert.NotEqual("", main);
                // Return on the prompt must leave the program running.
                Assert.False(vb.HasExited);
            }
            finally
            {
                // Killed so no builder is left running for the second start.
                if (!vb.HasExited) vb.Kill();
            }
            // No to the agreement ends the program, with no question after it
            vb = Process.Start(new ProcessStartInfo("mono", "SELTANIA.RReportVB.exe") { WorkingDirectory = dir, UseShellExecute = false });
            try
            {
                // The n key answers No.
                xdotool("key --window " + xdotool("search --sync --onlyvisible --name \"Evaluation version Warning\"") + " n");
                Assert.True(vb.WaitForExit(30000));
            }
            finally
            {
                if (!vb.HasExited) vb.Kill();
            }
        }
    }
}
