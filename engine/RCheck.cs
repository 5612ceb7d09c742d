/*
 * Prints one of two images, chosen by reading the printed value as true or false. Slot 1 of
 * paValue holds the true image and slot 0 the false image, and the chosen image is passed to the
 * RPicture print, which draws it. importLine loads either image from a file name.
 */
using System;
using System.Drawing;

namespace SELTANIA.RReport {

    /// <summary>
    /// The Check object allows to print a picture depending on a stored value, the object stores two pictures, one to print when the object is in memory is true and
    /// the an alternative one to print when it is false.
    /// This object is generally used for printing specific pictures in check boxes.
    /// </summary>
    public class RCheck : RPicture {

        String[] paKeys = { "0", "1" };
        /// <summary>
        /// Index 1 holds the true image and index 0 the false image.
        /// </summary>
        Object[] paValue = new Object[2];
        public string imageHTMLTrue = "";
        public string imageHTMLFalse = "";

        /// <summary>
        /// Only the true image is loaded, so a false value prints nothing.
        /// </summary>
        public RCheck() {
            constant = false;
            RImageFile trueImage = new RImageFile("true.jpg");
            trueImage.loadImage();
            paValue[1] = trueImage;
            imageHTMLTrue = "com/lanviren/images/true.jpg";
            imageHTMLFalse = "";
        }


        public RCheck(RImageFile TrueImage, RImageFile FalseImage) {
            constant = false;
            String[] pKeys = { "0", "1" };
            Object[] pValue = {FalseImage, TrueImage };
            paKeys = pKeys;
            paValue = pValue;
        }
        public override void print(Graphics g, double px, double py, Object Val) {
            // Starts as true, so a value of any other type prints the true image, for example a
            // double 2.0, or null with no default value.
            bool val=true;
            if (Val == null) Val = getdefaultValue();
            // "1" or "true" in any letter case counts as true, so "yes" counts as false.
            if (Val is string) val = ((string)Val).CompareTo("1") == 0 || ((string)Val).ToUpper().CompareTo("TRUE") == 0;
            // Only exactly 1 counts as true, so 2 counts as false.
            if (Val is short || Val is long) val = (Convert.ToInt64(Val) == 1);
            if (Val is bool) val = (bool)Val;
            if (Val is int) val = ((int)Val == 1);
            if (val)
            {
                // An image is drawn only when it is set and loaded; otherwise nothing is printed.
                if (paValue[1] != null)
                    if (((RImageFile)paValue[1]).getLoaded())
                        base.print(g, px, py, ((RImageFile)paValue[1]).getImage());
            }
            else
            {        
            if (paValue[0] != null)
                if (((RImageFile)paValue[0]).getLoaded())
                    base.print(g, px, py, ((RImageFile)paValue[0]).getImage());
            }
        }
        public void setTrueImage(RImageFile f) {
            paValue[1] = f;
        }

        public void setFalseImage(RImageFile f) {
            paValue[0] = f;
        }

        public RImageFile getTrueImage() {
            return (RImageFile)paValue[1];
        }

        public RImageFile getFalseImage() {
            return (RImageFile)paValue[0];
        }
        public override void importLine(String key, String val) {
            if (key.CompareTo("HTMLTRUE") == 0) imageHTMLTrue = val;
            if (key.CompareTo("HTMLFALS") == 0) imageHTMLFalse = val;
            if (key.CompareTo("IMAGTRUE") == 0) {
                if (val.Length > 0) { setTrueImage(new RImageFile(val)); getTrueImage().loadImage(); }
            }
            if (key.CompareTo("IMAGFALS") == 0) {
                if (val.Length > 0) { setFalseImage(new RImageFile(val)); getFalseImage().loadImage(); }
            }
            // VALUE sets a bool default here and is the only key kept from the base class, so the
            // RPicture handling of VALUE never runs for this object.
            if (key.CompareTo("VALUE") == 0) {
                if (val.CompareTo("1") == 0) setdefaultValue(true);
                else setdefaultValue(false);
            } else
                base.importLine(key, val);
        }
    }
}
