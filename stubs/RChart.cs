// Plain stand-in for SELTANIA.RChart, a separate charting product that cannot be had here.
// ChartLoader reads NAME=VALUE lines from its data file and takes parameters; build() gives a
// Chart that draws the title (TITLE) and one bar per value of its series (VALUES, separated
// by "|"). "[name]" in a value is replaced by the SQL parameter of that name.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;

namespace SELTANIA.RChart
{
    public class ChartLoader
    {
        private readonly Dictionary<string, string> parameters = new Dictionary<string, string>();
        private readonly Dictionary<string, string> sqlParameters = new Dictionary<string, string>();

        public void loadFromFile(string url, bool clear)
        {
            if (clear) { parameters.Clear(); sqlParameters.Clear(); }
            string file = url.StartsWith("file://") ? url.Substring(7) : url;
            foreach (string line in File.ReadAllLines(file))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) parameters[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }

        public void setParameter(string name, string value) { parameters[name] = value; }

        public void setSQLParameter(string name, string value) { sqlParameters[name] = value; }

        private string get(string name)
        {
            string value;
            if (!parameters.TryGetValue(name, out value)) return "";
            foreach (KeyValuePair<string, string> p in sqlParameters) value = value.Replace("[" + p.Key + "]", p.Value);
            return value;
        }

        public Chart build(bool a, bool b)
        {
            List<double> values = new List<double>();
            foreach (string v in get("VALUES").Split('|'))
            {
                double d;
                if (double.TryParse(v.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) values.Add(d);
            }
            return new Chart(get("TITLE"), values.ToArray());
        }
    }

    public class Chart
    {
        private readonly string title;
        private readonly double[] values;
        private int width, height;

        internal Chart(string title, double[] values) { this.title = title; this.values = values; }

        public void setSize(int w, int h) { width = w; height = h; }

        public void paint(Graphics g)
        {
            g.FillRectangle(Brushes.White, 0, 0, width, height);
            g.DrawRectangle(Pens.Black, 0, 0, width - 1, height - 1);
            Font font = new Font(FontFamily.GenericSansSerif, 8);
            g.DrawString(title, font, Brushes.Black, 2, 2);
            int top = (int)font.GetHeight(g) + 4;
            double max = 0;
            foreach (double v in values) max = Math.Max(max, v);
            if (values.Length == 0 || max <= 0 || height - top < 2) return;
            int slot = (width - 4) / values.Length;
            for (int i = 0; i < values.Length; i++)
            {
                int h = (int)((height - top - 2) * Math.Max(values[i], 0) / max);
                g.FillRectangle(Brushes.SteelBlue, 2 + i * slot + slot / 8, height - 2 - h, Math.Max(slot * 3 / 4, 1), h);
            }
        }
    }
}
