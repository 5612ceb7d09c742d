/*
 * Builds one HTML string of absolutely positioned DIV elements, one for each report object passed
 * to print, which dispatches on the object's type to a type-specific writer. Every writer appends
 * to the shared output buffer and converts the report's bottom-up y coordinate to a CSS top value
 * through pageHeight and pageOffset. Barcodes, graphs and check boxes are written to image files
 * in imagesDirectory, and their IMG tags refer to them through imagesHTMLPrefix. Callers read the
 * markup with getOutput before calling newPage, which clears the buffer and, for single-file
 * output, moves later pages below the earlier ones.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace SELTANIA.RReport
{
	public class DHTMLLayer
	{
		/// <summary>
		/// Markup accumulated for the current page; every print call appends to it, and each
		/// newPage overload replaces it with an empty string.
		/// </summary>
		private string output = "";
		private string crlf = "\r\n";
		/// <summary>
		/// Vertical shift added to every top value, so that pages written into one HTML document
		/// stack downward instead of overlapping.
		/// </summary>
		private int pageOffset=0;
		/// <summary>
		/// Concatenated directly in front of generated file names, so it needs to end with a path
		/// separator unless empty.
		/// </summary>
		internal string imagesDirectory="";
		/// <summary>
		/// Prepended by getImageHTMLUrl to relative image names in IMG src attributes.
		/// </summary>
		internal string imagesHTMLPrefix="";
		/// <summary>
		/// Passed to createFile and also used as the file extension of generated images.
		/// </summary>
		internal string imagesFormat="JPG";

		/// <summary>
		/// Incremented once per print call and never reset, so DIV IDs and generated image names
		/// stay distinct across pages.
		/// </summary>
		private int elementCounter=0;
		private int pageHeight=0;
	
		public DHTMLLayer(int w, int h)
		{
			// The page height flips y: with h = 800 an object at y = 700 gets top = 800 - 700 =
			// 100 px.
			pageHeight=h;
			pageOffset=0;
		}

		/// <summary>
		/// Clears the buffer without moving pageOffset, so the next page reuses the same
		/// coordinates.
		/// </summary>
		public void newPage()
		{
			output="";
		}

		public void newPage(bool multipleFiles)
		{
			// With a single output file each page is pushed down by one page height; with h = 800
			// the third page starts at top 1600.
			if (!multipleFiles) pageOffset=pageOffset+pageHeight;
			output="";	
		}

		/// <summary>
		/// Returns the markup of the current page only; it must be read before newPage clears it.
		/// </summary>
		public string getOutput()
		{
			return output;
		}
		public void print(RObject o, double x, double y, Object Value)
		{
           	      // The counter advances even when no branch below matches the object, in which
           	      // case nothing is written.
           	      elementCounter=elementCounter+1;
			      if (o is RLine)
			      printLine((RLine) o, x, y,Value );
			      else if (o is RRectangle)
			      printRectangle((RRectangle) o, x, y,Value );
			      else if (o is RField)
			      printField((RField)o, x, y,Value );
			      else if (o is  RCombo)
			      printCombo((RCombo) o, x, y,Value );
			      else if (o is  RBarcoding)
			      printImage( ((RBarcoding)o).getImage() ,o,x,y, o.heightpixel );
			      else if (o is  RGraph)
			      printImage( ((RGraph)o).getImage(),o, x,y, o.heightpixel );
			      else if (o is  RCheck)
			      printCheck( (RCheck)o, x,y, Value);
			      else if (o is  RPicture)
			      printPicture( (RPicture)o, x,y, Value);
		}

		protected void printCheck(RCheck RCh,double px, double py, object Value)
		{
		    // A missing value is treated as checked; a non-bool value writes nothing at all.
		    if (Value==null) Value=true; //Force a value
             if (Value is bool)
             {
		    bool Val=(bool) Value;
		    output=output+"<DIV ID=\"Element"+elementCounter+
				"\" STYLE=\"position:absolute; width:"+
				RCh.widthpixel+"px; height:"+
				RCh.heightpixel+"px; left:"+
				px+"px; top:"+
				(pageOffset+(pageHeight-(py)))+
				"px; margin:0px 0px 0px 0px; padding:0px 0px 0px 0px; color:#000000; font-family:Dialog;"+
			" font-size:1px; font-weight:bold; font-style:normal; text-align:CENTER; vertical-align:TOP;"+
			" border-style:solid; border-width:0px 0px 0px 0px; border-color:#000000; \">"+crlf;

		    // The anchor wraps the whole image, so the entire check box becomes a link.
		    if (RCh.DHTMLLink.Length>0) output=output+ "<a href=\""+RCh.DHTMLLink+"\">";

		    if (Val && RCh.getTrueImage()!=null)
		    {
                        // The true image is always saved under one fixed name, so all check boxes
                        // share the same file and each save overwrites it.
                        RCh.getTrueImage().getImage().Save(imagesDirectory+"SELTANIATrue.gif",ImageFormat.Gif);
                        output=output+ "<IMG src=\""+getImageHTMLUrl(imagesHTMLPrefix,"SELTANIATrue.gif")+"\" border=0></IMG>"+crlf;
		    }

		    if (!Val && RCh.getFalseImage()!=null)
		    {
                        RCh.getFalseImage().getImage().Save(imagesDirectory+"SELTANIAFalse.gif",ImageFormat.Gif);
                        output=output+ "<IMG src=\""+getImageHTMLUrl(imagesHTMLPrefix,"SELTANIAFalse.gif")+"\" border=0></IMG>"+crlf;
		    }

		    if (RCh.DHTMLLink.Length>0) output=output+"</a>";
		    output=output+"</DIV>"+crlf;
             } 
		}



		protected void printRectangle(RRectangle RRec, double px, double py, Object Value)
		{
		    string BColor="";
		    // The background color is only added for filled rectangles; the 1 px border in the
		    // line color is drawn either way.
		    if (RRec.fill) BColor="background-color:"+RRec.fontColortoHTML(RRec.fillColor)+";";

		    output=output+"<DIV ID=\"Element"+elementCounter+
				"\" STYLE=\"position:absolute; width:"+
				RRec.widthpixel+"px; height:"+
				RRec.heightpixel+"px; left:"+
				px+"px; top:"+
				(pageOffset+(pageHeight-(py)))+
				"px; margin:0px 0px 0px 0px; padding:0px 0px 0px 0px; color:"+RRec.fontColortoHTML(RRec.color) +
				"; font-family:Dialog;"+
			" font-size:1px; font-weight:bold; font-style:normal; text-align:CENTER; vertical-align:TOP;"+
			" border-style:solid; border-width:1px 1px 1px 1px; border-color:"+RRec.fontColortoHTML(RRec.color)+";"+ BColor+ " \">"+crlf;
		    output=output+"</DIV>"+crlf; 

		}

		protected void printLine(RLine Line, double px, double py, Object Value)
		{
			// A horizontal line is a 1 px high DIV showing only its top border; any other
			// direction gives a 1 px wide DIV showing only its right border.
			if ( Line.lineDirection == RLine.HORIZONTAL)
			{
			output=output+"<DIV ID=\"Element"+elementCounter+
				"\" STYLE=\"position:absolute; width:"+
				Line.widthpixel+"px; height:1px; left:"+
				px+"px; top:"+
				(pageOffset+(pageHeight-(py)))+
				"px; margin:0px 0px 0px 0px; padding:0px 0px 0px 0px; color:"+Line.fontColortoHTML(Line.color) +
				"; font-family:Dialog;"+
			" font-size:1px; font-weight:bold; font-style:normal; text-align:CENTER; vertical-align:TOP;"+
			" border-style:solid; border-width:1px 0px 0px 0px; border-color:"+Line.fontColortoHTML(Line.color)+"; "+ " \"></DIV>"+crlf; 
			} else {
			output=output+"<DIV ID=\"Element"+elementCounter+
				"\" STYLE=\"position:absolute; width:1px; height:"+
				Line.heightpixel+"px; left:"+
				px+"px; top:"+
				(pageOffset+(pageHeight-(py)))+
				"px; margin:0px 0px 0px 0px; padding:0px 0px 0px 0px; color:"+Line.fontColortoHTML(Line.color) +
				"; font-family:Dialog;"+
			" font-size:1px; font-weight:bold; font-style:normal; text-align:CENTER; vertical-align:TOP;"+
			" border-style:solid; border-width:0px 1px 0px 0px; border-color:"+Line.fontColortoHTML(Line.color)+"; "+ " \"></DIV>"+crlf; 
			}

		}

		protected void printField(RField RFi, double px, double py, Object Value)
		{
			String Align;

			//DRAW TEXT FIELD
			if (RFi.lines==null) return;

			for (int l=0;l<RFi.lines.GetLength(0);l++)
			{
			  String text= RFi.lines[l] ;
			  // Right alignment is the fallback whenever Align is neither center nor left.
			  Align="RIGHT";
			  if (RFi.Align==RObject.ALIGN_CENTER) Align="CENTER";
			  if (RFi.Align==RObject.ALIGN_LEFT) Align="LEFT";
		
			  string Bold="normal";
			  if (RFi.FontType.Bold) Bold="bold";
			  string Italic="normal"; if (RFi.FontType.Italic) Italic="italic";
			  output=output+"<DIV ID=\"Element"+elementCounter+
				"\" STYLE=\"position:absolute; width:"+
				RFi.widthpixel+"px; height:"+
				RFi.heightpixel+"px; left:"+
				px+"px; top:"+
				(pageOffset+(pageHeight-(py-l*RFi.lineFeedSize)))+
				"px; margin:0px 0px 0px 0px; padding:0px 0px 0px 0px; color:"+RFi.fontColortoHTML(RFi.FontColor) +
				"; font-family:"+RFi.FontType.FontFamily+"; font-size:"+RFi.FontType.Size+"px; font-weight:"+Bold+
				"; font-style:"+Italic+"; text-align:"+Align+"; vertical-align:TOP;"+
				" border-style:solid; border-width:0px 0px 0px 0px; border-color:#000000;\">";
			   if (RFi.DHTMLLink.Length>0) output=output+ "<a href=\""+RFi.DHTMLLink+"\">";
			   // The line text is HTML-encoded, so characters such as < and & appear literally.
			   output=output+System.Net.WebUtility.HtmlEncode(text);
			   if (RFi.DHTMLLink.Length>0) output=output+"</a>";
 			   output=output+"</DIV>"+crlf;

			}

		}

		protected void printCombo(RCombo RCo, double px, double py, Object Value)
		{
		    String Align;

		    // A missing value falls back to the combo's default, and the element is skipped if
		    // that is also null.
		    if (Value==null) Value=RCo.getdefaultValue();
		    if (Value==null) return;
             // Numeric values are turned into strings with ToString so they can be matched against
             // the string keys.
             if (Value is int) Value=Value.ToString();
             if (Value is long) Value=Value.ToString();
             if (Value is double) Value=Value.ToString();
             if (!( Value is string)) return;

		    int i;
		    string s=(string) Value;
		    // Linear search for the first key equal to the value; i stops at the match, or at the
		    // key count when there is none.
		    for (i=0;i<RCo.Keys.GetLength(0);i++)
			   if (s.CompareTo(RCo.Keys[i])==0) break ;
		    // No matching key, or no value at the matching index, means nothing is drawn.
		    if (i>=RCo.Keys.GetLength(0)) return;
		    if (i>=RCo.Values.GetLength(0)) return;

		    if (RCo.Values[i]==null) return;
		    try
		    {
		        // A string value is written as styled text, and an RImageFile value as an image
		        // that uses its own URL location instead of imagesHTMLPrefix.
		        if (RCo.Values[i] is string )
		        {
			    string text=(string)RCo.Values[i];
			    //Draw text;
			    Align="RIGHT";
		   	    if (RCo.Align==RObject.ALIGN_CENTER) Align="CENTER";
			    if (RCo.Align==RObject.ALIGN_LEFT) Align="LEFT";
		
			    string Bold="normal";
			    if (RCo.FontType.Bold) Bold="bold";
			    string Italic="normal"; if (RCo.FontType.Italic) Italic="italic";

			    output=output+"<DIV ID=\"Element"+elementCounter+
				"\" STYLE=\"position:absolute; width:"+
				RCo.widthpixel+"px; height:"+
				RCo.heightpixel+"px; left:"+
				px+"px; top:"+(pageOffset+(pageHeight-(py)))+
				"px; margin:0px 0px 0px 0px; padding:0px 0px 0px 0px; color:"+RCo.fontColortoHTML(RCo.FontColor) +
				"; font-family:"+RCo.FontType.FontFamily+"; font-size:"+RCo.FontType.Size+"px; font-weight:"+Bold+
				"; font-style:"+Italic+"; text-align:"+Align+"; vertical-align:TOP;"+
				" border-style:solid; border-width:0px 0px 0px 0px; border-color:#000000;\">";

			   if (RCo.DHTMLLink.Length>0) output=output+ "<a href=\""+RCo.DHTMLLink+"\">";
			   output=output+text;
			   if (RCo.DHTMLLink.Length>0)  output=output+"</a>";
 			   output=output+"</DIV>"+crlf;
			}		

		        if (RCo.Values[i] is RImageFile )
		        {
                        RImageFile Pic=(RImageFile) RCo.Values[i];

			    output=output+"<DIV ID=\"Element"+elementCounter+
				"\" STYLE=\"position:absolute; width:"+
				RCo.widthpixel+"px; height:"+
				RCo.heightpixel+"px; left:"+
				px+"px; top:"+
				(pageOffset+(pageHeight-(py)))+
				"px; margin:0px 0px 0px 0px; padding:0px 0px 0px 0px; color:#000000; font-family:Dialog;"+
			" font-size:1px; font-weight:bold; font-style:normal; text-align:CENTER; vertical-align:TOP;"+
			" border-style:solid; border-width:0px 0px 0px 0px; border-color:#000000; \">"+crlf;

		    if (RCo.DHTMLLink.Length>0) output=output+ "<a href=\""+RCo.DHTMLLink+"\">";

                    output=output+ "<IMG src=\""+((RImageFile)RCo.Values[i]).getUrlLocation()+"\" border=0></IMG>"+crlf;

		    if (RCo.DHTMLLink.Length>0) output=output+"</a>";
		    output=output+"</DIV>"+crlf;

		        }




		    }
		    catch (Exception e){ Console.Write("Error adding HTML Combo " + e.Message);}


		}

		protected void printPicture(RPicture RPic, double px, double py, Object Value)
		{

		    output=output+"<DIV ID=\"Element"+elementCounter+
				"\" STYLE=\"position:absolute; width:"+
				RPic.widthpixel+"px; height:"+
				RPic.heightpixel+"px; left:"+
				px+"px; top:"+
				(pageOffset+(pageHeight-(py)))+
				"px; margin:0px 0px 0px 0px; padding:0px 0px 0px 0px; color:#000000; font-family:Dialog;"+
			" font-size:1px; font-weight:bold; font-style:normal; text-align:CENTER; vertical-align:TOP;"+
			" border-style:solid; border-width:0px 0px 0px 0px; border-color:#000000; \">"+crlf;
		    if (RPic.DHTMLLink.Length>0) output=output+ "<a href=\""+RPic.DHTMLLink+"\">";
		      string Scale="";
		      // With scale set, the IMG gets the object's pixel size, and the browser stretches
		      // the picture to fit the box.
		      if (RPic.scale) Scale=" WIDTH= "+RPic.widthpixel+" HEIGHT="+RPic.heightpixel+" ";
		      output=output+ "<IMG src=\""+getImageHTMLUrl(imagesHTMLPrefix,RPic.ImageHTMLAddress)+"\" "+Scale+ "border=0 alt=\""+RPic.tooltip+"\"></IMG>"+crlf;

		    if (RPic.DHTMLLink.Length>0) output=output+"</a>";
		    output=output+"</DIV>"+crlf;

		}

        private void printImage(Image image, RObject obj, double px, double py, int height)
	    {
             // The file name joins the object name, the counter and the format, for example object
             // "chart" as element 7 in JPG gives "chart7.JPG".
             string file=obj.name+elementCounter+"."+imagesFormat;
             // The image file is created before the tag that refers to it is appended.
             obj.createFile(image,imagesDirectory+file,imagesFormat);

		    output=output+"<DIV ID=\"Element"+elementCounter+
				"\" STYLE=\"position:absolute; width:"+
				obj.widthpixel+"px; height:"+
				obj.heightpixel+"px; left:"+
				px+"px; top:"+
				(pageOffset+(pageHeight-(py)))+
				"px; margin:0px 0px 0px 0px; padding:0px 0px 0px 0px; color:#000000; font-family:Dialog;"+
			" font-size:1px; font-weight:bold; font-style:normal; text-align:CENTER; vertical-align:TOP;"+
			" border-style:solid; border-width:0px 0px 0px 0px; border-color:#000000; \">"+crlf;
		    if (obj.DHTMLLink.Length>0) output=output+ "<a href=\""+obj.DHTMLLink+"\">";
            // The IMG uses the bitmap's own pixel size rather than the object's box size.
            output=output+ "<IMG src=\""+getImageHTMLUrl(imagesHTMLPrefix,file)+"\" border=0 height="+image.Height+" width="+image.Width+" alt=\""+obj.tooltip+"\" ></IMG>"+crlf;

		    if (obj.DHTMLLink.Length>0) output=output+"</a>";
		    output=output+"</DIV>"+crlf;
        }




	private string getImageHTMLUrl(string prefix,string file)
	{
	     // Absolute http/https URLs and paths starting with / or \ are returned unchanged;
	     // anything else gets the prefix, so "logo.gif" with prefix "img/" becomes "img/logo.gif".
	     if (file.ToUpper().StartsWith("HTTP://") || file.ToUpper().StartsWith("HTTPS://"))  return file;
	     else if (file.ToUpper().StartsWith("/"))  return file;
	     else if (file.ToUpper().StartsWith("\\")) return file;
            else return prefix+file;
	}





	}
}
