using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace SELTANIA.RReport.Tests
{
    public class DesignerTest
    {
        internal static string xdotool(string args)
        {
            Process p = Process.Start(new ProcessStartInfo("timeout", "60 xdotool " + args) { UseShellExecute = false, RedirectStandardOutput = true });
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output.Trim();
        }

        [Fact]
        public void StartShowsTheEvaluationPromptThenTheMainWindow()
        {
            string dir = Path.GetDirectoryName(typeof(SELTANIA.RReportVB.RVReport).Assembly.Location);
            Process vb = Process.Start(new ProcessStartInfo("mono", "SELTANIA.RReportVB.exe") { WorkingDirectory = dir, UseShellExecute = false });
            try
            {
                string prompt = xdotool("search --sync --onlyvisible --name \"Evaluation version Warning\"");
                Assert.NotEqual("", prompt);
                xdotool("key --window " + prompt + " Return");
                string main = xdotool("search --sync --onlyvisible --name \"RReport Visual Builder for .NET\"");
                Assert.NotEqual("", main);
                Assert.False(vb.HasExited);
            }
            finally
            {
                if (!vb.HasExited) vb.Kill();
            }
        }
    }
}
