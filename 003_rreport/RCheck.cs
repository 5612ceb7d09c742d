/*
 * Draws one of two images according to the truth of a record value, handing the chosen picture to
 * the picture element's print, which draws it and may enlarge the frame.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace SELTANIA.RReport
{
	public class RCheck:RPicture
	{
        /// <summary>
        /// Parallel to paValue: slot 0 holds the false image and slot 1 the true image.
        /// </summary>
        private System.String[] paKeys = new System.String[] { "0", "1" };
        private System.Object[] paValue = new System.Object[2];
        public System.String imageHTMLTrue = "";
        public System.String imageHTMLFalse = "";
		
		public RCheck():base()
		{
			// Only the true image is loaded here; slot 0 stays empty, so a false value draws
			// nothing until a false image is set.
			this.constant = false;
			RImageFile check = new RImageFile("true.jpg");
			check.loadImage();
			paValue[1] = check;
			imageHTMLTrue = "com/lanviren/images/true.jpg";
			imageHTMLFalse = "";
		}
		
		public RCheck(RImageFile TrueImage, RImageFile FalseImage):base()
		{
			System.String[] keys = new System.String[2];
			keys[0] = "0";
			keys[1] = "1";
			System.Object[] values = new System.Object[2];
			values[0] = FalseImage;
			values[1] = TrueImage;
			paKeys = keys;
			paValue = values;
			this.constant = false;
		}
		
		public override void  print(System.Drawing.Graphics g, double px, double py, System.Object Val)
		{
			
			// Starts true, so a value of a type not tested below keeps the true image; strings
			// count as true for 1 or TRUE in any case, integers only for exactly 1.
			System.Boolean value_Renamed = true;
			if (Val == null)
				Val = getdefaultValue();
			if (Val is System.String)
				value_Renamed = ((System.String) Val).CompareTo("1") == 0 || ((System.String) Val).ToUpper().CompareTo("TRUE") == 0;
			if (Val is System.Int16 || Val is System.Int64)
				value_Renamed = (System.Convert.ToInt64(Val) == 1);
			if (Val is System.Boolean)
				value_Renamed = (System.Boolean) Val;
			if (Val is System.Int32)
				value_Renamed = ((System.Int32) Val == 1);
			
			if (value_Renamed)
			{
				// An image is drawn only when its slot is filled and reports itself loaded.
				if (paValue[1] != null && ((RImageFile) paValue[1]).getLoaded())
					base.print(g, px, py, ((RImageFile) paValue[1]).getImage());
			}
			else if (paValue[0] != null && ((RImageFile) paValue[0]).getLoaded())
				base.print(g, px, py, ((RImageFile) paValue[0]).getImage());
		}
		
		//Accessors
		
		public void  setTrueImage(RImageFile f)
		{
			paValue[1] = f;
		}
		
		public void  setFalseImage(RImageFile f)
		{
			paValue[0] = f;
		}
		
		public RImageFile getTrueImage()
		{
			return (RImageFile) paValue[1];
		}
		
		public RImageFile getFalseImage()
		{
			return (RImageFile) paValue[0];
		}
		
		public override void  importLine(System.String key, System.String val)
		{		
			System.String command, parameter;
			
			command = key;
			parameter = val;
			
			if (command.CompareTo("HTMLTRUE") == 0)
				imageHTMLTrue = parameter;
			if (command.CompareTo("HTMLFALS") == 0)
				imageHTMLFalse = parameter;
			
			
			if (command.CompareTo("IMAGETRUE") == 0 && parameter.Length > 0)
				setTrueImage(new RImageFile(parameter));
			if (command.CompareTo("IMAGEFALS") == 0 && parameter.Length > 0)
				setFalseImage(new RImageFile(parameter));
			
			// VALUE is read here as 1 or anything else and is not passed on; every other key,
			// including those handled above, also goes to the base class.
			if (command.CompareTo("VALUE") == 0)
			{
				if (parameter.CompareTo("1") == 0)
					setdefaultValue(true);
				else
					setdefaultValue(false);
			}
			else
				base.importLine(key, val);
		}
	}
}
