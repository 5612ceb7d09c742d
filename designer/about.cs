/*
 * Builds a fixed-size about dialog. The constructor first calls Init, which places the text labels
 * inside a sunken bordered panel and puts the OK button below it. The constructor then sizes and
 * centres the form, wires the button, and removes the title-bar control box. The OK handler only
 * sets DialogResult; when the form is shown with ShowDialog, that closes it and returns OK to the
 * caller.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SELTANIA.RReportVB
{
    internal class about : Form
    {
        private Panel panel = new Panel();
        private Label titleLabel = new Label();
        private Label rightsLabel = new Label();
        private Label copyrightLabel = new Label();
        private Button btnOK = new Button();
        private Label webLabel = new Label();
        private Label emailLabel = new Label();

        public about()
        {
            Init();
            Size = new Size(330, 240);
            btnOK.Click += new EventHandler(btnOK_actionPerformed);
            StartPosition = FormStartPosition.CenterScreen;
            // With the control box gone, the title bar has no close button, so OK is the on-screen
            // way to dismiss the dialog.
            ControlBox = false;
        }

        private void Init()
        {
            // Layout is suspended while the child controls are configured and added, so it is not
            // recalculated after each individual change.
            SuspendLayout();
            panel.BorderStyle = BorderStyle.Fixed3D;
            panel.Size = new Size(308, 155);
            panel.Location = new Point(7, 10);
            titleLabel.Font = new Font(new FontFamily("Arial"), 14f, FontStyle.Bold);
            titleLabel.ForeColor = Color.FromArgb(255, 0, 110, 190);
            titleLabel.Text = "RReport Visual Builder 1.0 for .NET";
            titleLabel.Size = new Size(294, 40);
            titleLabel.Location = new Point(9, 3);
            rightsLabel.Font = new Font(new FontFamily("Arial"), 12f);
            rightsLabel.ForeColor = Color.FromArgb(255, 0, 110, 190);
            rightsLabel.Text = "All rights reserved. ";
            rightsLabel.Size = new Size(294, 25);
            rightsLabel.Location = new Point(11, 70);
            copyrightLabel.Size = new Size(294, 25);
            copyrightLabel.Location = new Point(10, 50);
            copyrightLabel.Text = "Copyright (c) 2003. SELTANIA Components";
            copyrightLabel.Font = new Font(new FontFamily("Arial"), 12f);
            copyrightLabel.ForeColor = Color.FromArgb(255, 0, 110, 190);
            Text = "About RReport Visual Builder for .NET";
            btnOK.Text = "OK";
            btnOK.Size = new Size(70, 27);
            btnOK.Location = new Point(125, 172);
            webLabel.Size = new Size(294, 17);
            webLabel.Location = new Point(11, 99);
            webLabel.Text = "web: http://www.builder.example";
            webLabel.Font = new Font(new FontFamily("Arial"), 10f);
            webLabel.ForeColor = Color.Black;
            emailLabel.Font = new Font(new FontFamily("Arial"), 10f);
            emailLabel.Text = "email: info@builder.example";
            emailLabel.Size = new Size(294, 17);
            emailLabel.Location = new Point(12, 121);
            emailLabel.ForeColor = Color.Black;
            // The labels go into the bordered panel, so their locations are relative to it. The OK
            // button is added to the form itself, at y 172, just below the panel's bottom edge at
            // 10 + 155.
            Controls.Add(panel);
            panel.Controls.Add(titleLabel);
            panel.Controls.Add(rightsLabel);
            panel.Controls.Add(copyrightLabel);
            Controls.Add(btnOK);
            panel.Controls.Add(emailLabel);
            panel.Controls.Add(webLabel);
            // Passing false resumes layout without forcing an immediate layout pass.
            ResumeLayout(false);
        }

        public void btnOK_actionPerformed(object sender, EventArgs e)
        {
            // Setting DialogResult on a form shown modally closes it; no explicit Close call is
            // needed.
            DialogResult = DialogResult.OK;
        }
    }
}
