/*
 * Prints the entry chosen by a record value from a list of keys and matching entries, each entry
 * being text or an image. The value is turned into a string and looked up in Keys, and the entry
 * at the same index in Values is drawn, optionally after the key itself in its own font. Printing
 * can enlarge widthpixel and heightpixel to fit what was drawn.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
namespace SELTANIA.RReport
{
	public class RCombo:RObject
	{
		/// <summary>
		/// Parallel to Keys: Values[i] is printed when the value equals Keys[i]; entries may be
		/// strings, images or RImageFile objects.
		/// </summary>
		public System.Object[] Values;
		public System.String[] Keys;
		public System.Drawing.Font FontType = new System.Drawing.Font(new System.Drawing.FontFamily("Arial"), 10);
		public System.Drawing.Color FontColor = System.Drawing.Color.Black;
		public System.Drawing.Font KeyFontType = new System.Drawing.Font(new System.Drawing.FontFamily("Arial"), 10);
		public System.Drawing.Color KeyFontColor = System.Drawing.Color.Black;
		public bool printKey = false;
		public int Align = RObject.ALIGN_LEFT;
		public System.String lastPrintedValue = null;
		
		public RCombo():base()
		{
			constant = false;
		}
		
		public RCombo(System.String[] pKeys, System.Object[] pValues):base()
		{
			Keys = pKeys;
			Values = pValues;
			constant = false;
		}
		
		public override void  print(System.Drawing.Graphics g, double px, double py, System.Object Value)
		{
			int i;
			int vgap = 0;
			int hgap = 0;
			System.String key;
			int height, width;
			int value_Renamed = 0; int value2 = 0;
			
			if (Value == null)
				Value = defaultValue;
			
			if (Value == null)
				return ;
			
			// Booleans become 1 or 0 and numbers their string form so they can match keys; any
			// other non-string type prints nothing.
			if (Value is System.Boolean)
			{
				if ((System.Boolean) Value)
					Value = "1";
				else
					Value = "0";
			}
			
			if (Value is System.Int32)
			{
				Value = System.Convert.ToString((System.Int32) Value);
			}
			
			if (Value is System.Int64)
			{
				Value = System.Convert.ToString((System.Int64) Value);
			}
			
			if (Value is System.Double)
			{
				Value = System.Convert.ToString((System.Double) Value);
			}
			
			if (!(Value is System.String))
			{
				return ;
			}
			
			key = (System.String) Value;
			hgap = 0;
			vgap = 0;
			
			// With the key printed, hgap is the width of the key plus a space and shifts the entry
			// right; vgap is its height.
			if (printKey)
			{
				hgap = (int) (g.MeasureString((System.String) Value + " ", KeyFontType).Width);
				vgap = (int) (g.MeasureString((System.String) Value + " ", KeyFontType).Height);
			}
			
			// <hgap> defines the margin between key and data
			for (i = 0; i < Keys.GetLength(0); i++)
			{
				if (key.CompareTo(Keys[i]) == 0)
				{
					break;
				}
			}			
			// No matching key, no entry at that index, or a null entry prints nothing.
			if (i >= Keys.GetLength(0))
				return ;
			if (i >= Values.GetLength(0))
				return ;
			
			if (Values[i] == null)
				return ;
			
			if (Values[i] is System.String)
			{
				System.String enlineTexto = (System.String) Values[i];
				height = (int) (g.MeasureString(enlineTexto, KeyFontType).Height);
				width = (int) (g.MeasureString(enlineTexto, FontType).Width) + hgap;
				// Height is measured with the key font and width with the entry font plus hgap. A
				// small frame grows to fit; otherwise spare height is halved into value2 and spare
				// width places the text. Example: frame 100 and text 60 give 20 centred, 36 for
				// ALIGN_RIGHT and 4 for ALIGN_LEFT.
				if (heightpixel < height)
					heightpixel = height;
				else
					value2 = (heightpixel - height) / 2;
				if (widthpixel < width)
					widthpixel = width;
				else
				{
					value_Renamed = (widthpixel - width) / 2;
					if (Align == RObject.ALIGN_RIGHT)
						value_Renamed = widthpixel - width - 4;
					if (Align == RObject.ALIGN_LEFT)
						value_Renamed = 4;
				}
				
				if (heightpixel < vgap)
					heightpixel = vgap;
				
				if (printKey)
					g.DrawString(key, KeyFontType, new System.Drawing.SolidBrush(KeyFontColor),
						(float) ((int) px + value_Renamed), (float) ((int) py - value2));
				g.DrawString(enlineTexto, FontType, new System.Drawing.SolidBrush(FontColor),
							(float) ((int) px + hgap + value_Renamed), (float) ((int) py - value2));
			}
			
			//**************** Image ***********************
			if (Values[i] is System.Drawing.Image || Values[i] is RImageFile)
			{
				System.Drawing.Image enlineImagen = null;
				if (Values[i] is RImageFile)
				{
					enlineImagen = ((RImageFile) Values[i]).getImage();
				}
				else
				{
					enlineImagen = (System.Drawing.Image) Values[i];
				}
				
				// Images are drawn at the top left after the key gap with no alignment, and the
				// frame only grows to fit them.
				if (printKey)
					g.DrawString(key, KeyFontType, new System.Drawing.SolidBrush(KeyFontColor), (float) ((int) px), (float) (int) py);
				
				if (widthpixel < enlineImagen.Width + hgap)
					widthpixel = enlineImagen.Width + hgap;
				if (heightpixel < enlineImagen.Height)
					heightpixel = enlineImagen.Height;
				
				if (heightpixel < vgap)
					heightpixel = vgap;
				
				g.DrawImage(enlineImagen, (int) px + hgap, (int) py);
			}
		}
		
		public override void  importLine(System.String key, System.String val)
		{
			
			base.importLine(key, val);
			
			System.String command, parameter;
			
			command = key;
			parameter = val;
			
			if (command.CompareTo("FCOLOR") == 0)
				FontColor = convertColor(parameter);
			if (command.CompareTo("FONT") == 0)
				FontType = convertFont(parameter);
			if (command.CompareTo("KFCOLOR") == 0)
				KeyFontColor = convertColor(parameter);
			if (command.CompareTo("KFONT") == 0)
				KeyFontType = convertFont(parameter);
			
			// ALIGN takes the numeric value of the alignment constants; KEY is on only for the
			// parameter 1.
			if (command.CompareTo("ALIGN") == 0)
				Align = System.Convert.ToInt32(parameter);
			if (command.CompareTo("KEY") == 0)
				printKey = (parameter.CompareTo("1") == 0);
			
			// VALUES and KEYS are converted by convertList and must line up by position.
			if (command.CompareTo("VALUES") == 0)
			{
				Values = convertList(parameter);
			}
			
			if (command.CompareTo("VALUE") == 0)
				setdefaultValue(parameter);
			
			if (command.CompareTo("KEYS") == 0)
				Keys = convertList(parameter);
		}
	}
}
