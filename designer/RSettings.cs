/*
 * Settings dialog that also stores its values in a file. The constructor builds the controls and
 * then loads the file, which fills only the public fields. myShow copies the fields into the
 * controls, shows the dialog modally, and only on OK copies the controls back and rewrites the
 * file. The file holds KEY=value lines, with one REPORT line for each recent report, in list
 * order. The fields are public, so other code can change workingDirectory, browser or lastReports
 * and then call saveSettings.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SELTANIA.RReport;

namespace SELTANIA.RReportVB
{
    /// <summary>
    /// Settings dialog: working directory, browser, grid and the last reports, kept in a file
    /// </summary>
    internal class RSettings : Form
    {
        public string workingDirectory = "";
        public string browser = "";
        public Vector lastReports = new Vector();
        private double grid = 0;
        private bool alignToGrid = false;
        /// <summary>
        /// Resolved once, from the current directory at the moment the dialog is constructed; later
        /// changes to the current directory do not move the file.
        /// </summary>
        private string settingsFile = Path.Combine(Directory.GetCurrentDirectory(), "RReportVB.ini");
        private TextBox txtDirectory = new TextBox();
        private TextBox txtBrowser = new TextBox();
        private TextBox txtGrid = new TextBox();
        private CheckBox chkAlign = new CheckBox();
        private Button btnOK = new Button();
        private Button btnCancel = new Button();

        public RSettings()
        {
            SuspendLayout();
            Text = "Settings";
            ClientSize = new Size(360, 170);
            StartPosition = FormStartPosition.CenterScreen;
            // Labels sit at x 10 and text boxes at x 130, on rows 30 pixels apart; the check box
            // uses the same x, 30 pixels below the last row.
            addField("Working directory", txtDirectory, 10);
            addField("Browser", txtBrowser, 40);
            addField("Grid (cm)", txtGrid, 70);
            chkAlign.Text = "Align to grid";
            chkAlign.Location = new Point(130, 100);
            btnOK.Text = "OK";
            // A button with a DialogResult closes the modal dialog with that result, and
            // AcceptButton and CancelButton map Enter and Escape to the two buttons.
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(100, 135);
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(190, 135);
            Controls.Add(chkAlign);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ResumeLayout(false);
            // Runs after the controls exist, but only sets fields; myShow puts the values into the
            // controls each time the dialog is shown.
            loadSettings();
        }

        private void addField(string caption, TextBox field, int top)
        {
            Label label = new Label();
            label.Text = caption;
            label.Location = new Point(10, top + 3);
            label.Size = new Size(115, 20);
            field.Location = new Point(130, top);
            field.Size = new Size(220, 20);
            Controls.Add(label);
            Controls.Add(field);
        }

        public double getGrid()
        {
            return grid;
        }

        public bool getAlignToGrid()
        {
            return alignToGrid;
        }

        public void myShow()
        {
            txtDirectory.Text = workingDirectory;
            txtBrowser.Text = browser;
            txtGrid.Text = Util.ToString(grid);
            chkAlign.Checked = alignToGrid;
            if (ShowDialog() != DialogResult.OK)
            {
                // On cancel every field keeps its value and the file is not written.
                return;
            }
            workingDirectory = txtDirectory.Text;
            browser = txtBrowser.Text;
            try
            {
                // A grid text that fails to convert keeps the previous grid value. The other
                // values are still taken and saved.
                grid = Util.ToDouble(txtGrid.Text);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error converting " + txtGrid.Text + ": " + e.Message);
                MessageBox.Show("Error converting " + txtGrid.Text + ": " + e.Message, "Settings", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            alignToGrid = chkAlign.Checked;
            saveSettings();
        }

        private void loadSettings()
        {
            if (!File.Exists(settingsFile))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(settingsFile))
            {
                // The split is at the first "=", so values may contain "=": "BROWSER=a=b" gives
                // the key BROWSER and the value "a=b". Lines with no "=" are skipped.
                int eq = line.IndexOf("=");
                if (eq < 0)
                {
                    continue;
                }
                string key = line.Substring(0, eq);
                string val = line.Substring(eq + 1);
                // Keys are compared exactly, with no trimming or case folding. Unknown keys are
                // ignored, and a repeated single-valued key keeps its last value.
                if (key == "WDIR") workingDirectory = val;
                if (key == "BROWSER") browser = val;
                if (key == "GRID") grid = Util.ToDouble(val);
                // Only the exact text "1" turns alignment on.
                if (key == "ALIGN") alignToGrid = val == "1";
                // REPORT lines append in file order. loadSettings runs only from the constructor,
                // so the list is not filled twice.
                if (key == "REPORT") lastReports.addElement(val);
            }
        }

        public void saveSettings()
        {
            try
            {
                // StreamWriter replaces the whole file, so every line is written again on each
                // save.
                StreamWriter o = new StreamWriter(settingsFile);
                o.WriteLine("WDIR=" + workingDirectory);
                o.WriteLine("BROWSER=" + browser);
                o.WriteLine("GRID=" + Util.ToString(grid));
                o.WriteLine("ALIGN=" + (alignToGrid ? "1" : "0"));
                for (int i = 0; i < lastReports.size(); i++)
                {
                    // One REPORT line per list element, in order, so loadSettings rebuilds the
                    // same list.
                    o.WriteLine("REPORT=" + lastReports.elementAt(i));
                }
                o.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("Error saving settings: " + e.Message);
                MessageBox.Show("Error saving settings: " + e.Message, "Settings", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
    }
}
