/*
 * Shows a small dialog that asks for one parameter value; the caller reads the internal cancelled
 * and result fields once the form is hidden. OK copies the text box into result and clears
 * cancelled. Skip sets cancelled and leaves result unchanged. Both buttons hide the form instead
 * of closing it, so both fields can still be read afterwards.
 */
using System; 
using System.Drawing; 
using System.Windows.Forms; 

public class ParamInput : Form { 

  private Label label = new Label();
  private TextBox textField = new TextBox();
  private Button btnOK = new Button(); 
  private Button btnSkip = new Button(); 
  /// <summary>
  /// Starts true, so closing the window without pressing either button reads as cancelled.
  /// </summary>
  internal bool cancelled = true; 
  internal String result = ""; 

  public ParamInput( String paramName ){ 

    // Layout is suspended while the four controls are sized and placed, and resumed only after all
    // of them have been added.
    this.SuspendLayout(); 

    label.Text     = "Please enter a value for parameter "+paramName+":"; 
    label.Location = new Point(5, 34);
    label.Name ="label"; 
    label.Size = new Size(312, 17);
    label.TabIndex = 4;

    textField.Location = new Point(5, 59);
    textField.Name = "text"; 
    textField.Size = new Size(311, 21);
    textField.TabIndex = 1;

    btnOK.Location = new Point(70, 92);
    btnOK.Name="btnOK"; 
    btnOK.Text="OK";
    btnOK.Size = new Size(75, 27);
    btnOK.TabIndex = 2;
    btnOK.Click += new EventHandler(btnOK_actionPerformed);

    btnSkip.Location = new Point(161, 92);
    btnSkip.Name="btnSkip"; 
    btnSkip.Text="Skip";
    btnSkip.Size = new Size(75, 27);
    btnSkip.TabIndex = 3;
    btnSkip.Click += new EventHandler(btnSkip_actionPerformed);
    
    ClientSize = new Size(330, 135);
    Controls.AddRange(new Control[] {label,
                  textField,
                  btnOK,
                  btnSkip}); 
    ResumeLayout(false); 
    Text = "Input Dialog"; 
    StartPosition = FormStartPosition.CenterScreen; 
  } 

  private void btnOK_actionPerformed(System.Object sender,System.EventArgs e) { 
    cancelled = false; 
    result = textField.Text; 
    this.Hide(); 
  }

  private void btnSkip_actionPerformed(System.Object sender,System.EventArgs e) { 
    cancelled = true; 
    this.Hide(); 
  }
} 
