/*
 * Shows a fixed-size dialog with one multiline text box and OK and Cancel buttons. Callers fill
 * the box with setText, show the form, then read getText and the public cancelled flag. Each
 * button handler sets cancelled and DialogResult, which closes the form when it was opened with
 * ShowDialog.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
namespace SELTANIA.RReportVB
{
    class SQLEditForm : Form
    {
        Button btnCancel = new Button();

        Button btnOK = new Button();

        TextBox sqltext = new TextBox();

        /// <summary>
        /// Starts false, so closing the window by any other means leaves it reading as not
        /// cancelled.
        /// </summary>
        public bool cancelled = false;

        public SQLEditForm()
        {
            // Layout is suspended while the controls are set up and added; ResumeLayout(false) at
            // the end resumes it without forcing an immediate layout pass.
            SuspendLayout();
            Text = "Text editor ...";
           
            Size = new System.Drawing.Size(350, 320);
            StartPosition = FormStartPosition.CenterScreen;
            
            
            btnCancel.Text = "Cancel";
            btnOK.Text = "OK";
            
            btnOK.Size = new Size(75, 27);
            btnCancel.Size = new Size(75, 27);
            
            btnOK.Location = new Point(80, 240);
            btnCancel.Location = new Point(195, 240);

            
            sqltext.Multiline = true;
            sqltext.Size = new Size(320, 220);
            sqltext.Location = new Point(15, 10);

            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            Controls.Add(sqltext);

            btnOK.Click += new System.EventHandler(btnOK_actionPerformed);
            btnCancel.Click += new System.EventHandler(btnCancel_actionPerformed);
            
            ResumeLayout(false);
        }

        private void btnOK_actionPerformed(System.Object sender, System.EventArgs e)
        {
            cancelled = false;
            DialogResult = DialogResult.OK;
        }
      

        private void btnCancel_actionPerformed(System.Object sender, System.EventArgs e)
        {
            cancelled = true;
            DialogResult = DialogResult.Cancel;
        }


        public void setText(string s)
        {
            sqltext.Text = s;
        }

        public string getText()
        {
            return sqltext.Text;
        }
    }
}
