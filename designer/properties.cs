/*
 * Provides a property-editor window that finds, by reflection, every public method of the object
 * passed to setObject whose name starts with "getProp", and builds one row per property. Each row
 * is a dotted caption plus an editor chosen by the getter's return type: a text box, a Yes/No or
 * list combo, or a font, file or colour field. The components and methodsREAD vectors run in
 * parallel, and index i pairs an editor with its getter. loadComponent copies a getter's value
 * into its editor. saveComponent writes the editor back through the "setProp" method with the same
 * suffix and parameter type. Edits are saved when a text box loses focus, when a combo's selection
 * changes, or when a custom field reports RFieldChanged. Refresh lets the edited object update
 * itself and then reloads every editor.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SELTANIA.RReport;

namespace SELTANIA.RReportVB
{
    internal class propertiesForm : Form, RFieldListener
    {
        /// <summary>
        /// Auto-scrolling container that fills the form above the buttons; fieldsArea inside it is
        /// sized to the total row height, so scroll bars appear when the rows do not fit.
        /// </summary>
        private Panel scrollPane;
        private Panel buttonPanel;
        private Button btnClose;
        private Panel fieldsArea;
        /// <summary>
        /// Runtime type of currentobject, used to look up the setProp and getList methods by name.
        /// </summary>
        private Type currentClass;
        internal object currentobject;
        /// <summary>
        /// Editor controls in row order; the entry at index i is edited through the getter at the
        /// same index in methodsREAD.
        /// </summary>
        private Vector components;
        private Vector methodsREAD;
        private Button btnApply;
        /// <summary>
        /// Each row pairs a property name, meaning the text after "getProp", with the decimal
        /// string of an area-type bit mask in which that row is hidden. setObject parses the mask
        /// and hides the row when it shares a bit with the edited area's type. The masks built with
        /// ~ hide a property for every type except the listed ones, so Group_by shows only when the
        /// area type's bits all lie within AREA_GROUP_DETAIL. Objects that are not areas get type 0
        /// and see every row.
        /// </summary>
        private string[,] invisibleProperties = {
            { "Group_by", "" + ~RArea.AREA_GROUP_DETAIL },
            { "Group_footer", "" + ~RArea.AREA_GROUP_DETAIL },
            { "Group_header", "" + ~RArea.AREA_GROUP_DETAIL },
            { "Group_page_header", "" + ~RArea.AREA_GROUP_DETAIL },
            { "Header_area", "" + ~(RArea.AREA_GROUP_DETAIL | RArea.AREA_DETAIL) },
            { "New_Page", "" + (RArea.AREA_PAGE_HEADER | RArea.AREA_PAGE_FOOTER | RArea.AREA_BACKGROUND) },
            { "Test_Repetitions", "" + (RArea.AREA_PAGE_HEADER | RArea.AREA_PAGE_FOOTER | RArea.AREA_GROUP_HEADER | RArea.AREA_GROUP_FOOTER | RArea.AREA_BACKGROUND) },
            { "DB_list_tables", "" + (RArea.AREA_GROUP_HEADER | RArea.AREA_GROUP_FOOTER | RArea.AREA_BACKGROUND) },
            { "DB_sel_table", "" + (RArea.AREA_GROUP_HEADER | RArea.AREA_GROUP_FOOTER | RArea.AREA_BACKGROUND) },
            { "DB_super_area", "" + ~(RArea.AREA_GROUP_DETAIL | RArea.AREA_DETAIL) },
            { "DB_link_to", "" + ~(RArea.AREA_GROUP_DETAIL | RArea.AREA_DETAIL) },
            { "DB_link_from", "" + ~(RArea.AREA_GROUP_DETAIL | RArea.AREA_DETAIL) }
        };

        /// <summary>
        /// The form is topmost and has no control box, so it is dismissed only through Close. Close
        /// hides it, which lets the same instance be refilled by later setObject calls.
        /// </summary>
        public propertiesForm()
        {
            scrollPane = new Panel();
            buttonPanel = new Panel();
            btnClose = new Button();
            fieldsArea = new Panel();
            components = new Vector();
            methodsREAD = new Vector();
            btnApply = new Button();
            ControlBox = false;
            TopMost = true;
            // Only the height matters here, because the Bottom dock stretches the panel to the
            // form's width.
            buttonPanel.Size = new Size(10, 40);
            btnClose.Click += new EventHandler(btnClose_actionPerformed);
            btnClose.Size = new Size(70, 25);
            btnClose.Location = new Point(90, 5);
            btnClose.Text = "Close";
            scrollPane.BorderStyle = BorderStyle.Fixed3D;
            scrollPane.AutoScroll = true;
            Text = "Properties";
            btnApply.Click += new EventHandler(btnApply_actionPerformed);
            btnApply.Text = "Refresh";
            btnApply.Size = new Size(70, 25);
            btnApply.Location = new Point(10, 5);
            buttonPanel.Controls.Add(btnApply);
            buttonPanel.Controls.Add(btnClose);
            fieldsArea.Location = new Point(0, 0);
            scrollPane.Controls.Add(fieldsArea);
            scrollPane.Dock = DockStyle.Fill;
            // buttonPanel is added after scrollPane, so its Bottom dock is laid out first and the
            // Fill dock gets the remaining space above it.
            Controls.Add(scrollPane);
            buttonPanel.Dock = DockStyle.Bottom;
            Controls.Add(buttonPanel);
            Location = new Point(100, 100);
            Size = new Size(300, 400);
            BackColor = Color.LightGray;
            scrollPane.BackColor = Color.LightGray;
        }

        /// <summary>
        /// Copies the current value of a getter into an editor. It chooses a branch by control type
        /// and by the upper-cased name of the getter's return type. Any type name containing "INT",
        /// such as INT32, counts as an integer. Every branch invokes the getter on currentobject
        /// and catches all exceptions to the console, so a failing getter or a null value that is
        /// dereferenced leaves the control as it was.
        /// </summary>
        private void loadComponent(object component, MethodInfo method)
        {
            string typeName = method.ReturnType.Name.ToUpper();
            if (component is TextBox)
            {
                TextBox textfield = (TextBox)component;
                try
                {
                    object value = method.Invoke(currentobject, null);
                    if (value is double)
                    {
                        double number = (double)value;
                        // Rounds to three decimals, for example 2.34567 × 1000 = 2345.67, rounded
                        // to 2346, divided back to 2.346. Math.Round's default rounds exact halves
                        // to the even neighbour. The invariant format always writes '.' as the
                        // decimal separator, whatever the current culture.
                        number = Math.Round(number * 1000d);
                        value = number / 1000d;
                        textfield.Text = ((double)value).ToString(NumberFormatInfo.InvariantInfo);
                    }
                    else
                    {
                        textfield.Text = value.ToString();
                    }
                    // Reading the Name property also retitles the window with the object's name.
                    if (method.Name.CompareTo("getPropName") == 0)
                    {
                        Text = "Properties of " + value;
                    }
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Error reading " + method.Name + ": " + exception.Message);
                }
            }
            if (component is RLargeTextField)
            {
                RLargeTextField largetextfield = (RLargeTextField)component;
                try
                {
                    object value = method.Invoke(currentobject, null);
                    largetextfield.setText(value.ToString());
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Error reading " + method.Name + ": " + exception.Message);
                }
            }
            if (component is ComboBox && typeName.CompareTo("BOOLEAN") == 0)
            {
                ComboBox choice = (ComboBox)component;
                try
                {
                    object value = method.Invoke(currentobject, null);
                    // Index 0 is "Yes" and index 1 is "No", matching the order in which setObject
                    // fills Boolean combos.
                    if ((bool)value)
                    {
                        choice.SelectedIndex = 0;
                    }
                    else
                    {
                        choice.SelectedIndex = 1;
                    }
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Error reading " + method.Name + ": " + exception.Message);
                }
            }
            if (component is ComboBox && typeName.IndexOf("INT") >= 0)
            {
                ComboBox choice = (ComboBox)component;
                try
                {
                    object value = method.Invoke(currentobject, null);
                    int index = (int)value;
                    // For integer properties the value is used as a position in the list; a value
                    // outside the list leaves the current selection unchanged.
                    if (index >= 0 && index < choice.Items.Count)
                    {
                        choice.SelectedIndex = index;
                    }
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Error reading " + method.Name + ": " + exception.Message);
                }
            }
            if (component is ComboBox && typeName.CompareTo("STRING") == 0)
            {
                ComboBox choice = (ComboBox)component;
                try
                {
                    object value = method.Invoke(currentobject, null);
                    choice.SelectedItem = (string)value;
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Error reading " + method.Name + ": " + exception.Message);
                }
            }
            if (component is RFontField)
            {
                RFontField fontfield = (RFontField)component;
                try
                {
                    object value = method.Invoke(currentobject, null);
                    fontfield.setMyFont((Font)value);
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Error reading " + method.Name + ": " + exception.Message);
                }
            }
            if (component is RFileField)
            {
                RFileField filefield = (RFileField)component;
                try
                {
                    object value = method.Invoke(currentobject, null);
                    // A null value leaves the field unchanged. An RImageFile is shown by its URL
                    // location, and a FileInfo by its full path.
                    if (value != null)
                    {
                        if (value is RImageFile)
                        {
                            filefield.setFile(((RImageFile)value).getUrlLocation());
                        }
                        if (value is FileInfo)
                        {
                            filefield.setFile(((FileInfo)value).FullName);
                        }
                    }
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Error reading " + method.Name + ": " + exception.Message);
                }
            }
            if (component is RColorField)
            {
                RColorField colorfield = (RColorField)component;
                try
                {
                    object value = method.Invoke(currentobject, null);
                    colorfield.setColor((Color)value);
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Error reading " + method.Name + ": " + exception.Message);
                }
            }
        }

        /// <summary>
        /// Finds the editor by reference in components and saves it with the getter at the same
        /// index. A control that was never registered is ignored.
        /// </summary>
        private void saveComponent(object component)
        {
            for (int index = 0; index < components.size(); index++)
            {
                if (components[index] == component)
                {
                    saveComponent(component, (MethodInfo)methodsREAD[index]);
                    return;
                }
            }
        }

        /// <summary>
        /// Writes an editor's value back through the setter. The setter is the getter name with its
        /// 7-character "getProp" prefix replaced by "setProp", taking one parameter of the getter's
        /// return type, so getPropX returning Int32 maps to setPropX(Int32). GetMethod returns null
        /// when no such setter exists. The Invoke on that null then throws inside the branch's try
        /// and is logged, so properties without a setter are not written.
        /// </summary>
        private void saveComponent(object component, MethodInfo method)
        {
            string typeName = method.ReturnType.Name.ToUpper();
            MethodInfo setter = null;
            Type[] parameterTypes = new Type[1];
            parameterTypes[0] = method.ReturnType;
            try
            {
                setter = currentClass.GetMethod("setProp" + method.Name.Substring(7), parameterTypes);
            }
            catch (Exception exception)
            {
                Console.WriteLine("Error setting property: " + exception.Message);
                return;
            }
            // setObject creates text boxes only for String, integer and Double getters, so exactly
            // one of the three conversions below fills args[0].
            if (component is TextBox)
            {
                TextBox textfield = (TextBox)component;
                object[] args = new object[1];
                if (typeName.ToUpper().CompareTo("STRING") == 0)
                {
                    args[0] = textfield.Text;
                }
                try
                {
                    // Convert.ToInt32 turns "12" into 12. Text such as "abc" throws a
                    // FormatException, which is logged, and the method returns without calling the
                    // setter, leaving the object's old value.
                    if (typeName.ToUpper().IndexOf("INT") >= 0)
                    {
                        args[0] = Convert.ToInt32(textfield.Text);
                    }
                    if (typeName.ToUpper().CompareTo("DOUBLE") == 0)
                    {
                        args[0] = Util.ToDouble(textfield.Text);
                    }
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Error converting " + textfield.Text + ": " + exception.Message);
                    return;
                }
                try
                {
                    setter.Invoke(currentobject, args);
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Error writing " + method.Name + ": " + exception.Message);
                }
            }
            if (component is RLargeTextField)
            {
                RLargeTextField largetextfield = (RLargeTextField)component;
                object[] args = new object[1];
                if (typeName.ToUpper().CompareTo("STRING") == 0)
                {
                    args[0] = largetextfield.getText();
                }
                try
                {
                    setter.Invoke(currentobject, args);
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Error writing " + method.Name + ": " + exception.Message);
                }
            }
            if (component is ComboBox && typeName.ToUpper().CompareTo("BOOLEAN") == 0)
            {
                ComboBox choice = (ComboBox)component;
                object[] args = new object[1];
                // Any index other than 0, including -1 when nothing is selected, is written as
                // false.
                if (choice.SelectedIndex == 0)
                {
                    args[0] = true;
                }
                else
                {
                    args[0] = false;
                }
                try
                {
                    setter.Invoke(currentobject, args);
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Error writing " + method.Name + ": " + exception.Message);
                }
            }
            if (component is ComboBox && typeName.ToUpper().IndexOf("INT") >= 0)
            {
                ComboBox choice = (ComboBox)component;
                object[] args = new object[1];
                // The selected position is stored as the integer value, so -1 is written when the
                // combo has no selection.
                args[0] = choice.SelectedIndex;
                try
                {
                    setter.Invoke(currentobject, args);
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Error writing " + method.Name + ": " + exception.Message);
                }
            }
            if (component is ComboBox && typeName.ToUpper().CompareTo("STRING") == 0)
            {
                ComboBox choice = (ComboBox)component;
                object[] args = new object[1];
                // For string-valued lists the item text itself is stored; this is null when
                // nothing is selected.
                args[0] = choice.SelectedItem;
                try
                {
                    setter.Invoke(currentobject, args);
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Error writing " + method.Name + ": " + exception.Message);
                }
            }
            if (component is RFontField)
            {
                RFontField fontfield = (RFontField)component;
                object[] args = new object[1];
                args[0] = fontfield.getMyFont();
                try
                {
                    setter.Invoke(currentobject, args);
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Error writing " + method.Name + ": " + exception.Message);
                }
            }
            if (component is RFileField)
            {
                RFileField filefield = (RFileField)component;
                object[] args = new object[1];
                // An empty path writes null, clearing the property. Otherwise the setter's
                // parameter type decides whether an RImageFile or a FileInfo is built from the
                // path.
                args[0] = null;
                if (filefield.getFile().Length > 0)
                {
                    if (typeName.ToUpper().CompareTo("RIMAGEFILE") == 0)
                    {
                        args[0] = new RImageFile(filefield.getFile());
                    }
                    else
                    {
                        args[0] = new FileInfo(filefield.getFile());
                    }
                }
                try
                {
                    setter.Invoke(currentobject, args);
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Error writing " + method.Name + ": " + exception.Message);
                }
            }
            if (component is RColorField)
            {
                RColorField colorfield = (RColorField)component;
                object[] args = new object[1];
                args[0] = colorfield.getColor();
                try
                {
                    setter.Invoke(currentobject, args);
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Error writing " + method.Name + ": " + exception.Message);
                }
            }
            // For these two properties the editor is read back right after writing, so it shows
            // whatever value the object holds once the setter has run.
            if (method.Name.CompareTo("getPropDB_Active") == 0)
            {
                loadComponent(component, method);
            }
            if (method.Name.CompareTo("getPropPDF_file") == 0)
            {
                loadComponent(component, method);
            }
        }

        /// <summary>
        /// Rebuilds the window for a new object. It reads the area type (0 for non-areas), discards
        /// the previous editors, and collects the visible getProp methods in name order. It then
        /// lays out one 21-pixel row per property, registering each editor with its getter and
        /// loading its value at once.
        /// </summary>
        public void setObject(object obj)
        {
            Type objectClass = obj.GetType();
            currentClass = objectClass;
            currentobject = obj;
            Vector sortedMethods = new Vector();
            int hiddenAreas = 0;
            int areaType = 0;
            if (obj is RVAreaPanel)
            {
                RVAreaPanel areaPanel = (RVAreaPanel)obj;
                areaType = areaPanel.area.runtimeArea.getAreaType();
            }
            Text = "Properties";
            // The controls are copied out before Clear empties the collection; disposing them
            // afterwards releases their window handles and event hooks.
            Control[] removed = new Control[fieldsArea.Controls.Count];
            fieldsArea.Controls.CopyTo(removed, 0);
            fieldsArea.Controls.Clear();
            foreach (Control c in removed) c.Dispose();
            // Both parallel vectors are cleared together so their indexes stay aligned.
            components.Clear();
            methodsREAD.Clear();
            int top = 0;
            int fieldWidth = 130;
            int fieldHeight = 20;
            MethodInfo[] methods = objectClass.GetMethods();
            for (int methodIndex = 0; methodIndex < methods.Length; methodIndex++)
            {
                string methodName = methods[methodIndex].Name;
                if (methodName.IndexOf("getProp") == 0)
                {
                    string propName = methodName.Substring(7);
                    // Reset per property, so a name missing from invisibleProperties has mask 0
                    // and is never hidden.
                    hiddenAreas = 0;
                    for (int row = 0; row < invisibleProperties.GetLength(0); row++)
                    {
                        if (invisibleProperties[row, 0].CompareTo(propName) != 0)
                        {
                            continue;
                        }
                        hiddenAreas = Convert.ToInt32(invisibleProperties[row, 1]);
                        break;
                    }

                    if ((hiddenAreas & areaType) == 0)
                    {
                        // Insertion sort by property name using culture-sensitive CompareTo. The
                        // new method goes before the first entry whose name sorts after it, and
                        // position -1 marks that it was inserted. For example, inserting Font into
                        // [Color, Width] skips Color, stops at Width and gives [Color, Font,
                        // Width]. Equal names land after the existing ones, and when no entry
                        // sorts later the method is appended.
                        int position = 0;
                        for (position = 0; position < sortedMethods.size(); position++)
                        {
                            MethodInfo sortedMethod = (MethodInfo)sortedMethods[position];
                            string sortedName = sortedMethod.Name.Substring(7);
                            if (propName.CompareTo(sortedName) >= 0)
                            {
                                continue;
                            }
                            sortedMethods.Insert(position, methods[methodIndex]);
                            position = -1;
                            break;
                        }

                        if (position != -1)
                        {
                            sortedMethods.addElement(methods[methodIndex]);
                        }
                    }
                }
            }

            for (int methodIndex = 0; methodIndex < sortedMethods.size(); methodIndex++)
            {
                MethodInfo getter = (MethodInfo)sortedMethods[methodIndex];
                string methodName = getter.Name;
                if (methodName.IndexOf("getProp") != 0)
                {
                    continue;
                }
                string propName = methodName.Substring(7);
                // Only the first two underscores become spaces, so "DB_Con_Provider" is captioned
                // "DB Con Provider"; a third underscore would remain.
                string caption = propName;
                int underscore = caption.IndexOf("_");
                if (underscore >= 0)
                {
                    caption = caption.Substring(0, underscore) + " " + caption.Substring(underscore + 1);
                }
                underscore = caption.IndexOf("_");
                if (underscore >= 0)
                {
                    caption = caption.Substring(0, underscore) + " " + caption.Substring(underscore + 1);
                }
                // The database field selector and field list are left out for an RVObject that
                // reports it is not database-aware.
                bool skip = false;
                if (propName.CompareTo("DB_sel_field") == 0)
                {
                    if (obj is RVObject)
                    {
                        if (!((RVObject)obj).getDBAware())
                        {
                            skip = true;
                        }
                    }
                }
                if (propName.CompareTo("DB_list_fields") == 0)
                {
                    if (obj is RVObject)
                    {
                        if (!((RVObject)obj).getDBAware())
                        {
                            skip = true;
                        }
                    }
                }
                if (skip)
                {
                    continue;
                }
                Label label = new Label();
                // The caption is padded with a space and 30 dots, and dots are dropped one at a
                // time until the label's preferred width fits the 130-pixel column. This gives a
                // dotted leader up to the editor column.
                string dots = " ..............................";
                label.Text = caption + dots;
                label.Location = new Point(5, top);
                while (label.PreferredWidth > fieldWidth)
                {
                    dots = dots.Substring(0, dots.Length - 1);
                    label.Text = caption + dots;
                }
                label.Size = new Size(fieldWidth, fieldHeight);
                // AutoSize is turned off after sizing so the label keeps the fixed column width.
                label.AutoSize = false;
                fieldsArea.Controls.Add(label);
                string[] list = null;
                string typeName = getter.ReturnType.Name;
                // Integer and string properties may offer a choice list through a parameterless
                // getList<PropName> method returning string[]. When that method is missing, or
                // invoking or casting it fails, list stays null and a plain text field is used
                // instead.
                if (typeName.ToUpper().IndexOf("INT") >= 0 || typeName.ToUpper().CompareTo("STRING") == 0)
                {
                    MethodInfo listMethod = null;
                    Type[] parameterTypes = new Type[0];
                    object[] args = new object[0];
                    try
                    {
                        listMethod = currentClass.GetMethod("getList" + propName, parameterTypes);
                        if (listMethod != null)
                        {
                            list = (string[])listMethod.Invoke(obj, args);
                        }
                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine(exception.Message);
                        list = null;
                    }
                }
                if (list != null)
                {
                    ComboBox choice = new ComboBox();
                    choice.Location = new Point(5 + fieldWidth, top);
                    choice.Size = new Size(fieldWidth, fieldHeight);
                    choice.Name = propName;
                    // The change handler is attached before loadComponent sets the selection.
                    // Because the combo is registered by then, that initial selection raises
                    // combochanged and is written back through the setter.
                    choice.SelectedIndexChanged += new EventHandler(combochanged);
                    fieldsArea.Controls.Add(choice);
                    for (int item = 0; item < list.Length; item++)
                    {
                        choice.Items.Add(list[item]);
                    }

                    components.addElement(choice);
                    methodsREAD.addElement(getter);
                    loadComponent(choice, getter);
                }
                if (list == null && (typeName.ToUpper().CompareTo("STRING") == 0 || typeName.ToUpper().IndexOf("INT") >= 0 || typeName.ToUpper().CompareTo("DOUBLE") == 0))
                {
                    Control field = null;
                    // The table selector gets a large text field that reports changes through
                    // RFieldChanged; every other field is a TextBox that saves only when it loses
                    // focus.
                    if (methodName.IndexOf("getPropDB_sel_table") == 0)
                    {
                        RLargeTextField largetextfield = new RLargeTextField(150);
                        largetextfield.listener = this;
                        largetextfield.Name = propName;
                        field = largetextfield;
                    }
                    else
                    {
                        TextBox textfield = new TextBox();
                        textfield.LostFocus += new EventHandler(lostfocus);
                        textfield.Name = propName;
                        // Group header and footer values are shown but cannot be edited here.
                        if (propName.CompareTo("Group_header") == 0)
                        {
                            textfield.Enabled = false;
                        }
                        if (propName.CompareTo("Group_footer") == 0)
                        {
                            textfield.Enabled = false;
                        }
                        field = textfield;
                    }
                    field.Location = new Point(5 + fieldWidth, top);
                    field.Size = new Size(fieldWidth, fieldHeight);
                    fieldsArea.Controls.Add(field);
                    components.addElement(field);
                    methodsREAD.addElement(getter);
                    loadComponent(field, getter);
                }
                // Boolean properties always get a two-item Yes/No combo; index 0 means true.
                if (typeName.ToUpper().CompareTo("BOOLEAN") == 0)
                {
                    ComboBox choice = new ComboBox();
                    choice.Location = new Point(5 + fieldWidth, top);
                    choice.Size = new Size(fieldWidth, fieldHeight);
                    choice.Name = propName;
                    choice.SelectedIndexChanged += new EventHandler(combochanged);
                    fieldsArea.Controls.Add(choice);
                    choice.Items.Add("Yes");
                    choice.Items.Add("No");
                    components.addElement(choice);
                    methodsREAD.addElement(getter);
                    loadComponent(choice, getter);
                }
                if (typeName.ToUpper().CompareTo("FONT") == 0)
                {
                    RFontField fontfield = new RFontField();
                    fontfield.Location = new Point(5 + fieldWidth, top);
                    fontfield.Size = new Size(fieldWidth, fieldHeight);
                    fontfield.Name = propName;
                    fontfield.listener = this;
                    fieldsArea.Controls.Add(fontfield);
                    components.addElement(fontfield);
                    methodsREAD.addElement(getter);
                    loadComponent(fontfield, getter);
                }
                // Both image files and plain files use the same file field; saveComponent rebuilds
                // the right type from the getter's return type.
                if (typeName.ToUpper().CompareTo("RIMAGEFILE") == 0 || typeName.ToUpper().CompareTo("FILEINFO") == 0)
                {
                    RFileField filefield = new RFileField(true, 150);
                    filefield.Location = new Point(5 + fieldWidth, top);
                    filefield.Size = new Size(fieldWidth, fieldHeight);
                    filefield.Name = propName;
                    filefield.listener = this;
                    fieldsArea.Controls.Add(filefield);
                    components.addElement(filefield);
                    methodsREAD.addElement(getter);
                    loadComponent(filefield, getter);
                }
                if (typeName.ToUpper().CompareTo("COLOR") == 0)
                {
                    RColorField colorfield = new RColorField();
                    colorfield.Location = new Point(5 + fieldWidth, top);
                    colorfield.Size = new Size(fieldWidth, fieldHeight);
                    colorfield.Name = propName;
                    colorfield.listener = this;
                    fieldsArea.Controls.Add(colorfield);
                    components.addElement(colorfield);
                    methodsREAD.addElement(getter);
                    loadComponent(colorfield, getter);
                }
                // Each row advances 21 pixels: the 20-pixel field plus a 1-pixel gap. A getter of
                // any type not handled above still gets its caption row but no editor.
                top = top + fieldHeight + 1;
            }

            // fieldsArea's height equals all rows together, which lets scrollPane scroll when they
            // exceed the visible area.
            fieldsArea.Size = new Size(Size.Width, top);
        }

        private void btnClose_actionPerformed(object sender, EventArgs e)
        {
            // Hiding keeps the form and its editors alive for later reuse.
            Hide();
        }

        /// <summary>
        /// Lets the edited report, area or object update itself, then re-reads every getter so
        /// values the object changed are shown.
        /// </summary>
        private void btnApply_actionPerformed(object sender, EventArgs e)
        {
            if (currentobject is RVReport)
            {
                ((RVReport)currentobject).resizeReport();
            }
            if (currentobject is RVAreaPanel)
            {
                ((RVAreaPanel)currentobject).area.refresh();
            }
            if (currentobject is RVObject)
            {
                ((RVObject)currentobject).area.refresh();
            }
            reloadComponents();
        }

        /// <summary>
        /// Saves the changed combo, then re-reads the property that depends on it. A new table list
        /// refreshes the selected table, a new field list refreshes the selected field, and a new
        /// provider refreshes the connection class.
        /// </summary>
        private void combochanged(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            saveComponent(sender);
            if (control.Name.CompareTo("DB_list_tables") == 0)
            {
                reloadComponent("DB_sel_table");
            }
            if (control.Name.CompareTo("DB_list_fields") == 0)
            {
                reloadComponent("DB_sel_field");
            }
            if (control.Name.CompareTo("DB_Con_Provider") == 0)
            {
                reloadComponent("DB_Con_Class");
            }
        }

        /// <summary>
        /// Re-reads every editor by its property name; nothing is written.
        /// </summary>
        private void reloadComponents()
        {
            for (int index = 0; index < components.size(); index++)
            {
                Control component = (Control)components[index];
                reloadComponent(component.Name);
            }
        }

        /// <summary>
        /// Reloads the first editor whose Name matches the property name; an unknown name does
        /// nothing.
        /// </summary>
        private void reloadComponent(string name)
        {
            for (int index = 0; index < components.size(); index++)
            {
                Control component = (Control)components[index];
                if (component.Name.CompareTo(name) == 0)
                {
                    loadComponent(component, (MethodInfo)methodsREAD[index]);
                    return;
                }
            }
        }

        /// <summary>
        /// Text boxes commit only when focus leaves them; typing alone does not change the object.
        /// </summary>
        private void lostfocus(object sender, EventArgs e)
        {
            saveComponent(sender);
        }

        /// <summary>
        /// Callback from the font, file, colour and large text fields that have this form as their
        /// listener. Source is the field itself, and the name argument is not used.
        /// </summary>
        public void RFieldChanged(object Source, string name)
        {
            saveComponent(Source);
        }
    }
}
