/*
 * Small modal form that asks the user for the value of one named parameter. OK stores the text box
 * contents in result and clears cancelled; Skip, or closing the window any other way, leaves
 * cancelled true and result empty. Setting DialogResult in either handler closes the dialog when
 * it is shown with ShowDialog.
 */
using System;

using System.Windows.Forms;

public class ParamInput : Form
{
	private Label label = new Label();
	private TextBox textField = new TextBox();
	private Button btnOK = new Button();
	private Button btnSkip = new Button();
		
	/// <summary>
	/// Defaults to true so that closing the window without pressing a button counts as a cancel.
	/// </summary>
	internal bool cancelled = true;
	internal string result = "";

  public ParamInput(string paramName)
  {
    // Layout is suspended while the controls are configured and is resumed after they have been
    // added.
    this.SuspendLayout();

    label.Text = "Please enter a value for parameter " + paramName + ":";
	label.Location = new System.Drawing.Point(5, 34);
	label.Name = "label";
	label.Size = new System.Drawing.Size(312, 17);
	label.TabIndex = 4;

	textField.Location = new System.Drawing.Point(5, 59);
	textField.Name = "text";
	textField.Size = new System.Drawing.Size(311, 21);
	// The lowest TabIndex gives the text box the first place in the tab order, ahead of OK and
	// Skip.
	textField.TabIndex = 1;

	btnOK.Location = new System.Drawing.Point(70, 92);
	btnOK.Name = "btnOK";
	btnOK.Text = "OK";
	btnOK.Size = new System.Drawing.Size(75, 27);
	btnOK.TabIndex = 2;
	btnOK.Click += new EventHandler(this.btnOK_actionPerformed);

	btnSkip.Location = new System.Drawing.Point(161, 92);
	btnSkip.Name = "btnSkip";
	btnSkip.Text = "Skip";
	btnSkip.Size = new System.Drawing.Size(75, 27);
	btnSkip.TabIndex = 3;
	btnSkip.Click += new EventHandler(this.btnSkip_actionPerformed);


    ClientSize = new System.Drawing.Size(330, 135);
	Controls.AddRange(new System.Windows.Forms.Control[] {label, textField, btnOK, btnSkip});
    ResumeLayout(false);

    Text = "Input Dialog";
	this.StartPosition = FormStartPosition.CenterScreen;
  }

  void btnOK_actionPerformed(Object sender, EventArgs e)   {
	this.cancelled=false;
    // The text is stored before DialogResult is set, since setting it closes the modal dialog.
    this.result= textField.Text; 
    this.DialogResult = DialogResult.OK;
  }	
  
  void btnSkip_actionPerformed(Object sender, EventArgs e)	{
	// result is not touched here, so it keeps its previous value, which is an empty string unless
	// OK was pressed earlier.
	this.cancelled=true;
	this.DialogResult = DialogResult.Cancel;
  }
}
