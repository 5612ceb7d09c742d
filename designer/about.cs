using System;
using System.Drawing;
using System.Windows.Forms;

namespace SELTANIA.RReportVB
{
    internal class about : Form
    {
        private Panel Panel1 = new Panel();
        private Label Label1 = new Label();
        private Label Label2 = new Label();
        private Label Label3 = new Label();
        private Button Button1 = new Button();
        private Label Label4 = new Label();
        private Label Label5 = new Label();

        public about()
        {
            Init();
            Size = new Size(330, 240);
            Button1.Click += new EventHandler(buttonCLicked);
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
        }

        private void Init()
        {
            SuspendLayout();
            Panel1.BorderStyle = BorderStyle.Fixed3D;
            Panel1.Size = new Size(308, 155);
            Panel1.Location = new Point(7, 10);
            Label1.Font = new Font(new FontFamily("Arial"), 14f, FontStyle.Bold);
            Label1.ForeColor = Color.FromArgb(255, 0, 110, 190);
            Label1.Text = "RReport Visual Builder 1.0 for .NET";
            Label1.Size = new Size(294, 40);
            Label1.Location = new Point(9, 3);
            Label2.Font = new Font(new FontFamily("Arial"), 12f);
            Label2.ForeColor = Color.FromArgb(255, 0, 110, 190);
            Label2.Text = "All rights reserved. ";
            Label2.Size = new Size(294, 25);
            Label2.Location = new Point(11, 70);
            Label3.Size = new Size(294, 25);
            Label3.Location = new Point(10, 50);
            Label3.Text = "Copyright (c) 2003. SELTANIA Components";
            Label3.Font = new Font(new FontFamily("Arial"), 12f);
            Label3.ForeColor = Color.FromArgb(255, 0, 110, 190);
            Text = "About RReport Visual Builder for .NET";
            Button1.Text = "OK";
            Button1.Size = new Size(70, 27);
            Button1.Location = new Point(125, 172);
            Label4.Size = new Size(294, 17);
            Label4.Location = new Point(11, 99);
            Label4.Text = "web: http://www.builder.example";
            Label4.Font = new Font(new FontFamily("Arial"), 10f);
            Label4.ForeColor = Color.Black;
            Label5.Font = new Font(new FontFamily("Arial"), 10f);
            Label5.Text = "email: info@builder.example";
            Label5.Size = new Size(294, 17);
            Label5.Location = new Point(12, 121);
            Label5.ForeColor = Color.Black;
            Controls.Add(Panel1);
            Panel1.Controls.Add(Label1);
            Panel1.Controls.Add(Label2);
            Panel1.Controls.Add(Label3);
            Controls.Add(Button1);
            Panel1.Controls.Add(Label5);
            Panel1.Controls.Add(Label4);
            ResumeLayout(false);
        }

        public void buttonCLicked(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
    }
}
