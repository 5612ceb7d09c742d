using System;

using System.Windows.Forms;

public class ParamInput : Form
{
	private Label label1 = new Label();
	private TextBox textField1 = new TextBox();
	private Button button1 = new Button();
	private Button button2 = new Button();
		
	internal bool cancelled = true;
	internal string result = "";

  public ParamInput(string paramName)
  {
    this.SuspendLayout();

    label1.Text = "Please enter a value for parameter " + paramName + ":";
	label1.Location = new System.Drawing.Point(5, 34);
	label1.Name = "label";
	label1.Size = new System.Drawing.Size(312, 17);
	label1.TabIndex = 4;

	textField1.Location = new System.Drawing.Point(5, 59);
	textField1.Name = "text";
	textField1.Size = new System.Drawing.Size(311, 21);
	textField1.TabIndex = 1;

	button1.Location = new System.Drawing.Point(70, 92);
	button1.Name = "button1";
	button1.Text = "OK";
	button1.Size = new System.Drawing.Size(75, 27);
	button1.TabIndex = 2;
	button1.Click += new EventHandler(this.button1_actionPerformed);

	button2.Location = new System.Drawing.Point(161, 92);
	button2.Name = "button2";
	button2.Text = "Skip";
	button2.Size = new System.Drawing.Size(75, 27);
	button2.TabIndex = 3;
	button2.Click += new EventHandler(this.button2_actionPerformed);


    ClientSize = new System.Drawing.Size(330, 135);
	Controls.AddRange(new System.Windows.Forms.Control[] {label1, textField1, button1, button2});
    ResumeLayout(false);

    Text = "Input Dialog";
	this.StartPosition = FormStartPosition.CenterScreen;
  }

  void button1_actionPerformed(Object sender, EventArgs e)   {
	this.cancelled=false;
    this.result= textField1.Text; 
    this.DialogResult = DialogResult.OK;
  }	
  
  void button2_actionPerformed(Object sender, EventArgs e)	{
	this.cancelled=true;
	this.DialogResult = DialogResult.Cancel;
  }
}
