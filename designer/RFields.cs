/*
 * Property editors that show a value in a text box beside a small "..." button. Clicking the
 * button calls the subclass's edit(), which opens a modal dialog and returns true only when the
 * user accepted a value; only then does changed() call the listener with the control's Name.
 * Editable text boxes also report a change each time they lose the focus. The font and colour
 * fields make their text read-only and keep the real value in a field of their own, so the text is
 * only a description of it. Setter methods change the value without notifying the listener.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SELTANIA.RReportVB
{
    /// <summary>
    /// Property editor: a text and a button that opens the editor of the value.
    /// Calls listener.RFieldChanged when the value changes.
    /// </summary>
    internal abstract class RButtonField : Panel
    {
        /// <summary>
        /// May stay null; changed() then reports nothing. The owner sets it after construction.
        /// </summary>
        internal RFieldListener listener;
        protected TextBox text = new TextBox();
        private Button button = new Button();

        /// <summary>
        /// The panel is `width` wide and 20 high; the 22-pixel button leaves width - 22 for the
        /// text.
        /// </summary>
        protected RButtonField(int width)
        {
            Size = new Size(width, 20);
            button.Text = "...";
            button.Font = new Font(button.Font.FontFamily, 7f);
            button.Width = 22;
            button.Dock = DockStyle.Right;
            button.Click += new EventHandler(button_actionPerformed);
            text.Dock = DockStyle.Fill;
            text.LostFocus += new EventHandler(lostfocus);
            // The text is added before the button, so the Right-docked button is laid out first
            // and the Fill text gets only the space that is left.
            Controls.Add(text);
            Controls.Add(button);
        }

        /// <summary>
        /// Must update the shown value and return true when the user accepted it; false means
        /// nothing changed and no notification is sent.
        /// </summary>
        protected abstract bool edit();

        // a typed value counts when the text loses the focus; read-only texts change through edit()
        private void lostfocus(object sender, EventArgs e)
        {
            if (!text.ReadOnly)
            {
                changed();
            }
        }

        protected void changed()
        {
            if (listener != null)
            {
                // Passing Name lets one listener tell apart the many fields it watches.
                listener.RFieldChanged(this, Name);
            }
        }

        private void button_actionPerformed(object sender, EventArgs e)
        {
            if (edit())
            {
                changed();
            }
        }
    }

    /// <summary>
    /// Large text, such as an SQL statement, edited in the SQLEditForm
    /// </summary>
    internal class RLargeTextField : RButtonField
    {
        public RLargeTextField(int width) : base(width)
        {
        }

        protected override bool edit()
        {
            SQLEditForm editor = new SQLEditForm();
            editor.setText(text.Text);
            editor.ShowDialog();
            // The flag is read after the modal dialog has closed; on cancel the old text stays as
            // it was.
            if (editor.cancelled)
            {
                return false;
            }
            text.Text = editor.getText();
            return true;
        }

        public void setText(string s)
        {
            text.Text = s;
        }

        public string getText()
        {
            return text.Text;
        }
    }

    /// <summary>
    /// Font chosen in the font dialog
    /// </summary>
    internal class RFontField : RButtonField
    {
        /// <summary>
        /// Null until setMyFont is called; the text box only describes the font and is never parsed
        /// back.
        /// </summary>
        private Font font;

        public RFontField() : base(130)
        {
            // Read-only, so lostfocus never reports it; the font changes only through the dialog
            // or setMyFont.
            text.ReadOnly = true;
        }

        protected override bool edit()
        {
            FontDialog dialog = new FontDialog();
            // With no font yet, the dialog opens on its own default.
            if (font != null)
            {
                dialog.Font = font;
            }
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            setMyFont(dialog.Font);
            return true;
        }

        public void setMyFont(Font f)
        {
            font = f;
            // A 10-point bold Arial, for example, shows as "Arial 10 Bold"; null shows an empty
            // text.
            text.Text = f == null ? "" : f.Name + " " + f.SizeInPoints + " " + f.Style;
        }

        public Font getMyFont()
        {
            return font;
        }
    }

    /// <summary>
    /// File chosen in the file dialog
    /// </summary>
    internal class RFileField : RButtonField
    {
        /// <summary>
        /// True opens an OpenFileDialog, false a SaveFileDialog.
        /// </summary>
        private bool open;

        public RFileField(bool open, int width) : base(width)
        {
            this.open = open;
        }

        protected override bool edit()
        {
            FileDialog dialog = open ? (FileDialog)new OpenFileDialog() : new SaveFileDialog();
            // Starts the dialog on the path already typed, which may be empty.
            dialog.FileName = text.Text;
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            text.Text = dialog.FileName;
            return true;
        }

        public void setFile(string f)
        {
            text.Text = f;
        }

        public string getFile()
        {
            return text.Text;
        }
    }

    /// <summary>
    /// Colour chosen in the colour dialog
    /// </summary>
    internal class RColorField : RButtonField
    {
        /// <summary>
        /// Color.Empty until setColor is called.
        /// </summary>
        private Color color;

        public RColorField() : base(130)
        {
            text.ReadOnly = true;
        }

        protected override bool edit()
        {
            ColorDialog dialog = new ColorDialog();
            dialog.Color = color;
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            setColor(dialog.Color);
            return true;
        }

        public void setColor(Color c)
        {
            color = c;
            text.BackColor = c;
            // The text background shows the colour itself. Named colours show their name, such as
            // "Red"; others show R,G,B, such as "12,34,56", with alpha left out.
            text.Text = c.IsNamedColor ? c.Name : c.R + "," + c.G + "," + c.B;
        }

        public Color getColor()
        {
            return color;
        }
    }
}
