using System;
using System.Drawing;

namespace SELTANIA.RReport {

    /// <summary>
    /// The RPicture object is used for showing images in RRproject. It stores an object of the type RImageFile
    /// The fields x, y width and height define the place where it is shown in cms `from the template, these values are converted
    /// to pixels before printing in order to make it independant from the printer used.
    /// </summary>
    public class RPicture : RObject {
        /// <summary>
        /// This field stores the html address of the image in the external directory, it is used when printing in DHTML
        /// </summary>
        public string ImageHTMLAddress = "";
        public RImageFile currentImage = new RImageFile("");
        public bool scale = false;

        public RPicture() { constant = true; }

        public override void importLine(String key, String val) {
            base.importLine(key, val);
            if (key.CompareTo("VALUE") == 0) {
                currentImage.setName(val);
                if (!currentImage.getLoaded()) currentImage.loadImage();
                // A failed load leaves the previous default value in place.
                if (currentImage.getLoaded()) setdefaultValue(currentImage);
            }
            if (key.CompareTo("HTMLI") == 0)
                ImageHTMLAddress = val;
            if (key.CompareTo("SCALE") == 0)
                scale=val.CompareTo("1")==0;

        }

        public override void print(Graphics g, double px, double py, Object Value) {
            //it reads the bitmap and prints it to the screen
            if (Value == null) Value = defaultValue;
            if (Value != null) {
                // Any Value that is neither an RImageFile nor an Image draws nothing.
                if (Value is RImageFile) Value = ((RImageFile)Value).getImage();
                if (Value is Image) {
                    Image im=(Image)Value;
                    if (!scale){
                        // Without scaling, the box only ever grows to fit the image and never
                        // shrinks back, so a large image widens this object for every later print
                        // too.
                        if (widthpixel<im.Width) widthpixel=im.Width;
                        if (heightpixel<im.Height) heightpixel=im.Height;
                    }
					if (scale){
                            // Stretches the whole source image to fill the widthpixel by
                            // heightpixel box, ignoring its aspect ratio.
                            g.DrawImage(im,new Rectangle((int)px,(int)py,widthpixel,heightpixel),new Rectangle(0,0,im.Width, im.Height),GraphicsUnit.Pixel);
						}else g.DrawImage((Image)Value, (int)px, (int)py);
                    
                }
            }
        }



    }
}
