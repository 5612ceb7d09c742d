using System;
using System.Drawing;

namespace SELTANIA.RReport {
    /// <summary>
    /// The combo is used as a list of key and values, where when printing the combo, you input a key, it is looked up in the RR Project key's
    /// list, and if it is found it is printed the related value. This allows changing options among a list of possible values easily
    /// </summary>
    public class RCombo : RObject {
        public Object[] Values;
        public String[] Keys;

        //it holds the font type of the value and the key of the combo
        public System.Drawing.Font FontType = new Font(new FontFamily("Arial"),10f);
        public Color FontColor = Color.Black;
        public Font KeyFontType = new Font(new FontFamily("Arial"), 10f);
        public Color KeyFontColor = Color.Black;
        public bool printKey=false; //indicates whether to print the key together with the value
        public int Align = ALIGN_LEFT;  //key Justification
        public string lastPrintedValue=null;  //last key printed
        public RCombo() { constant = false; }
        public RCombo(String[] pKeys, Object[] pValues) {
            Keys = pKeys;
            Values = pValues;
            constant = false;
        }
        /// <summary>
        /// Prints the value whose position in Values matches the position of Value in Keys. A
        /// non-string Value is first turned into its key text, and only a string key can match.
        /// </summary>
        public override void print(Graphics g, double px, double py, Object Value) {
            int i;
            int keyWidth=0;     //the width of the key
            int keyHeight=0;    // height of the key
            if (Value==null) Value=defaultValue; 
            if (Value == null) return;
            // A boolean looks up the key "1" for true and "0" for false, so a two-key combo can
            // show a value for each state.
            if (Value is bool)
            {
                if ((bool)Value) Value = "1";
                else Value = "0";
            }
            if (Value is int) Value = Convert.ToString((int)Value);
            if (Value is long)  Value = Convert.ToString((long)Value);
            if (Value is double)  Value = Convert.ToString((double)Value);
            // Any other type, such as DateTime, prints nothing.
            if (Value is String == false) return;

            string selectedKey = (string)Value;

            //calculates the also the width of the key
            keyWidth = 0;
            keyHeight = 0;
            if (printKey) {
                // The trailing space is measured so the value, drawn keyWidth to the right, leaves
                // a gap after the key.
                keyWidth = (int)(g.MeasureString((String)Value + " ", KeyFontType)).Width;
                keyHeight = (int)g.MeasureString((String)Value + " ", KeyFontType).Height;
            }
            // Linear search in which the first equal key wins, so with duplicate keys the later
            // ones are never reached.
            for (i = 0; i < Keys.GetLength(0) && !selectedKey.CompareTo(Keys[i]).Equals(0); i++) ;
            if (i >= Keys.GetLength(0)) return;
            // A key with no value at its position prints nothing, as does a null value.
            if (i >= Values.GetLength(0)) return;
            if (Values[i] == null) return;
            if (Values[i] is String)
            {
                String valueText = (String)Values[i];
                SizeF size0 = g.MeasureString(valueText, FontType);
                int height0=(int) size0.Height;
                int width0 = (int)size0.Width + keyWidth;
                int vspace = 0;
                // The box grows to fit the text and never shrinks; when there is spare height the
                // text is centred vertically.
                if (heightpixel < height0) heightpixel = height0;
                else vspace = (heightpixel - height0) / 2;
                int hspace = 0;
                // Spare width is centred by default. Right alignment leaves a 4 px margin and left
                // alignment starts 4 px in. With widthpixel 100 and width0 60: centre 20, right
                // 36, left 4.
                if (widthpixel < width0) widthpixel = width0;
                else {
                    hspace=(widthpixel - width0)/2;
                    if (Align==ALIGN_RIGHT)
                        hspace = widthpixel - width0-4;
                    if (Align == ALIGN_LEFT)
                        hspace = 4;
                }
                if (heightpixel < keyHeight) heightpixel = keyHeight;
                if (printKey)
                {
                    using (SolidBrush keyBrush = new SolidBrush(KeyFontColor))
                        g.DrawString(selectedKey, KeyFontType, keyBrush, (int)px + hspace, (int)py+vspace);
                }
                using (SolidBrush brush = new SolidBrush(FontColor))
                    g.DrawString(valueText, FontType, brush, (int)px +  keyWidth+hspace, (int)py + vspace);
            }
        
            // An image is drawn at the top-left corner, to the right of the key, with no alignment
            // or centring.
            if (Values[i] is Image || Values[i] is RImageFile) {
                Image im = null;
                if (Values[i] is RImageFile){ 
                    im=((RImageFile)Values[i]).getImage();
                    
                }else{
                    im = (Image)Values[i];
                }

                if (printKey)
                {
                    using (SolidBrush keyBrush = new SolidBrush(KeyFontColor))
                        g.DrawString(selectedKey, KeyFontType, keyBrush, (int)px, (int)py);
                }


                if (widthpixel < im.Width + keyWidth) widthpixel = im.Width + keyWidth;
                if (heightpixel < im.Height) heightpixel = im.Height;
                if (heightpixel < keyHeight) heightpixel = keyHeight;
                g.DrawImage(im, (int)px + keyWidth, (int)py);
            }
        }
        public override void importLine(String key, String val) {
            base.importLine(key, val);
            if (key.CompareTo("FCOLOR") == 0) FontColor = (convertColor(val));
            if (key.CompareTo("FONT") == 0) FontType = (convertFont(val));
            if (key.CompareTo("KFCOLOR") == 0) KeyFontColor = (convertColor(val));
            if (key.CompareTo("KFONT") == 0) KeyFontType = (convertFont(val));
            if (key.CompareTo("ALIGN") == 0) Align = Convert.ToInt32(val);
            if (key.CompareTo("KEY") == 0) printKey= (val.CompareTo("1")==0);
            if (key.CompareTo("VALUES") == 0) Values = (convertList(val));
            if (key.CompareTo("VALUE") == 0) setdefaultValue(val);
            if (key.CompareTo("KEYS") == 0) Keys = (convertList(val));
        }
    }
}
