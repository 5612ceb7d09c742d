/*
 * Draws an image element, taken from the record value or else from the default image loaded for
 * the VALUE key, either at natural size or stretched to the element's frame.
 */
using System;
using System.Drawing;
namespace SELTANIA.RReport
{
	public class RPicture:RObject
	{
		public System.String ImageHTMLAddress = "";
		public RImageFile currentImage = new RImageFile("");
		public bool scale = false;
		
		public RPicture():base()
		{
			constant = true;
		}

		
		public override void  importLine(System.String key, System.String val)
		{
			base.importLine(key, val);
			System.String command, parameter;
			
			command = key;
			parameter = val;
			if (command.CompareTo("VALUE") == 0)
			{
				// The one currentImage object is renamed and reused; the default is set only when
				// loading succeeds, so a file that fails to load leaves the previous default.
				currentImage.setName(parameter);
				if (!currentImage.getLoaded())
					currentImage.loadImage();
				if (currentImage.getLoaded())
					setdefaultValue(currentImage);
			}
			if (command.CompareTo("HTMLI") == 0)
				ImageHTMLAddress = parameter;
			if (command.CompareTo("SCALE") == 0)
				scale = (parameter.CompareTo("1") == 0);
		}
		
		public override void  print(System.Drawing.Graphics g, double px, double py, System.Object Value)
		{
			if (Value == null)
			{
				Value = defaultValue;
			}
			
			if (Value != null && Value is RImageFile)
				Value = ((RImageFile) Value).getImage();
			
			if (Value is System.Drawing.Image)
			{
                Image Im =(Image)Value;
				// Unscaled, the frame grows to the image size but never shrinks; scaled, the whole
				// image is stretched into widthpixel by heightpixel.
				if (!scale)
				{
					if (widthpixel < Im.Width)
						widthpixel = Im.Width;
					if (heightpixel < Im.Height)
						heightpixel = Im.Height;
				}

              if (scale) 
                    g.DrawImage(Im, 
                        new System.Drawing.Rectangle((int)px, (int)py, widthpixel, heightpixel), 
                        new System.Drawing.Rectangle(0, 0, Im.Width, Im.Height), System.Drawing.GraphicsUnit.Pixel);//Scale image
                else 
                    g.DrawImage(Im, (int)px, (int)py);
			}
		}
	}
}
