/*
 * Turns report objects into absolutely positioned HTML DIV elements, appending the markup to one
 * output string that callers read with getOutput. print picks a writer by the object's runtime
 * type. Each writer turns the report's bottom-up y into a CSS top as pageOffset + (pageHeight -
 * y). Images for checkboxes, barcodes and graphs are saved into imagesDirectory and referenced
 * through imagesHTMLPrefix. newPage empties the buffer, so the output must be collected before
 * each call. In single-file mode newPage also moves pageOffset down one page height, so later
 * pages are placed below earlier ones.
 */
using System;
using System.Drawing;

namespace SELTANIA.RReport
{
  public class DHTMLLayer{
        /// <summary>
        /// Markup for the current page; every writer appends to it and newPage discards it.
        /// </summary>
        private String output = "";
        /// <summary>
        /// Carriage return plus line feed, written after most elements.
        /// </summary>
        private String crlf = "" +(char) 13 + (char)(10);
        
     /// <summary>
     /// Vertical shift added to every CSS top. It grows by pageHeight on each newPage(false), so in
     /// one document the third page starts at 2 * pageHeight.
     /// </summary>
     private int pageOffset = 0;
     internal String imagesDirectory = "";
     internal String imagesHTMLPrefix = "";
     internal String imagesFormat = "JPG";
     /// <summary>
     /// Incremented once per print call. It is written into each DIV id and into the image file
     /// names that printImage produces.
     /// </summary>
     private int elementCounter = 0;
     /// <summary>
     /// Used to flip y: on a page 842 high, an object at y=700 gets top 142 (plus pageOffset).
     /// </summary>
     private int pageHeight = 0;
     
     
     /// <summary>
     /// w is not stored; only the height takes part in positioning.
     /// </summary>
     public DHTMLLayer(int w, int h) {
        pageHeight = h;
        pageOffset = 0;
     }
     
     /// <summary>
     /// Clears the buffer without touching pageOffset, so the next page is again laid out from top
     /// 0.
     /// </summary>
     public void newPage(){
        output = "";
     }
     
     public void newPage(bool multipleFiles) {
     // With multiple files each page starts at top 0. Otherwise the offset builds up so that all
     // pages stack in one HTML document.
     if( !multipleFiles ) pageOffset += pageHeight;
     output = "";
     }
     
     
     public String getOutput() {return output;}
     
     
        /// <summary>
        /// The first matching type test wins and returns. Objects of any other type write nothing
        /// but still advance elementCounter. Barcodes and graphs ignore Value and render their own
        /// image.
        /// </summary>
        public void print(RObject o, double x, double y, object Value){
        
          elementCounter++;
          
          if(o is RLine){
              printLine( (RLine)o, x , y, Value);
              return;
          }
          
          if(o is RRectangle){
              printRectangle( (RRectangle)o, x , y, Value);
              return;
          }
          
          if(o is RField){
              printField( (RField)o, x, y, Value);
              return;
          }
          
          if(o is RCombo){
              printCombo((RCombo)o, x , y, Value);
              return;
          }
          
          if(o is RBarcoding){
              printImage( ((RBarcoding)o).getImage(), o, x, y, o.heightpixel);
              return;
          }
          
          if(o is RGraph){
              printImage( ((RGraph)o).getImage(), o, x , y, o.heightpixel);
              return;
          }
          
          if(o is RCheck){
              printCheck( (RCheck)o, x, y, Value);
              return;
          }
          
          if(o is RPicture){
              printPicture((RPicture)o, x, y, Value);
              return;
          }
          
            
      }
        
      /// <summary>
      /// A null value counts as checked, and a value that is not a bool writes nothing. The chosen
      /// true or false image is saved as a GIF under a fixed name in imagesDirectory on every call,
      /// so all checkboxes in the same state point at that one file.
      /// </summary>
      protected void printCheck(RCheck RCh, double px, double py, object Value) {
          
              if( Value == null ) Value = true;
              
              if( Value is bool ){
                  
                  bool b = (bool)Value;
                  
                  // The DIV opens here and closes after the optional link and image. A state whose
                  // image is not set still yields an empty positioned DIV.
                  this.output = this.output + "<DIV ID=\"Element" + elementCounter +"\" STYLE=\"position:absolute; " +
                    "width:" + RCh.widthpixel +"px; height:" + RCh.heightpixel + "px; "+
                         "left:" + px+"px; " +
                         "top:" + (pageOffset+(pageHeight-py))+"px; " +
                         "margin:0px 0px 0px 0px; " +
                         "padding:0px 0px 0px 0px; " +
                         "color:#000000; " +
                         "font-family:Dialog; " +
                         "font-size:1px; " +
                         "font-weight:bold; " +
                         "font-style:normal; " +
                         "text-align:CENTER; "+
                         "vertical-align:TOP; " +
                         "border-style:solid; " +
                         "border-width:0px 0px 0px 0px; " +
                         "border-color:#000000; " +"\">" + crlf;
                   
                  // The link wraps the image; the matching </a> is written below under the same
                  // test.
                  if( RCh.DHTMLLink.Length > 0 ) output = output + "<a href=\""+RCh.DHTMLLink + "\">";
                  
                  if( b == true && RCh.getTrueImage() != null){
                      RCh.getTrueImage().getImage().Save( ( this.imagesDirectory + "SELTANIATrue.gif"), 
                                            System.Drawing.Imaging.ImageFormat.Gif);
                      
                      this.output = this.output + "<IMG src=\"" + this.getImageHTMLUrl(imagesHTMLPrefix, "SELTANIATrue.gif") + "\" border=0></IMG>" + crlf;
                  }                           
                  
                  if( b == false && RCh.getFalseImage() != null ){
                      RCh.getFalseImage().getImage().Save( (this.imagesDirectory + "SELTANIAFalse.gif"), 
                                            System.Drawing.Imaging.ImageFormat.Gif);
                      
                      this.output = this.output + "<IMG src=\"" + this.getImageHTMLUrl(imagesHTMLPrefix, "SELTANIAFalse.gif")+"\" border=0></IMG>" + crlf;
                  }
                  
                   if( RCh.DHTMLLink.Length > 0 ) output = output + "</a>";
                  
                  this.output = this.output + "</DIV>" + crlf;              
              
              }
          
      }
      
    	/// <summary>
    	/// Draws a box as a DIV with a one-pixel border in the object's color. When fill is set a
    	/// background-color is added to the style, otherwise none is written. Value is not used.
    	/// </summary>
    	protected void printRectangle(RRectangle RRec, double px, double py, object Value) {
        	
        		
        		String fillText = "";
        		if( RRec.fill ) fillText = "background-color:" + RRec.fontColortoHTML(RRec.fillColor)+";";
        		
        		
        		this.output = this.output + "<DIV ID=\"Element" + elementCounter +"\" STYLE=\"position:absolute; " +
        		     "width:" + RRec.widthpixel +"px; height:" + RRec.heightpixel + "px; "+
        		     "left:" + px+"px; " +
        		     "top:" + (pageOffset+(pageHeight-py))+"px; " +
        		     "margin:0px 0px 0px 0px; " +
        		     "padding:0px 0px 0px 0px; " +
        		     "color:" + RRec.fontColortoHTML(RRec.color) + "; " +
        		     "font-family:Dialog; " +
        		     "font-size:1px; " +
        		     "font-weight:bold; " +
        		     "font-style:normal; " +
        		     "text-align:CENTER; "+
        		     "vertical-align:TOP; " +
        		     "border-style:solid; " +
        		     "border-width:1px 1px 1px 1px; " +
        		     "border-color:" + RRec.fontColortoHTML(RRec.color) + ";" +fillText+" "+"\">" + crlf;
        		     
          	this.output = this.output + "</DIV>" + crlf;
          	
		}
		
		/// <summary>
		/// A line is a DIV that shows only one border edge. A horizontal line uses the top border
		/// across widthpixel; the other branch uses the right border down heightpixel. The markup
		/// always uses a fixed 1px border.
		/// </summary>
		protected void printLine(RLine Line, double px, double py, object Value) {
          
              // Any direction other than HORIZONTAL takes the vertical branch.
              if(Line.lineDirection == RLine.HORIZONTAL){
                  this.output = this.output + "<DIV ID=\"Element" + elementCounter +"\" STYLE=\"position:absolute; " +
                    "width:" + Line.widthpixel+ "px; height:1px; "+
                         "left:" + px+"px; " +
                         "top:" + (pageOffset+(pageHeight-py))+"px; " +
                         "margin:0px 0px 0px 0px; " +
                         "padding:0px 0px 0px 0px; " +
                         "color:" + Line.fontColortoHTML(Line.color) + "; " +
                         "font-family:Dialog; " +
                         "font-size:1px; " +
                         "font-weight:bold; " +
                         "font-style:normal; " +
                         "text-align:CENTER; "+
                         "vertical-align:TOP; " +
                         "border-style:solid; " +
                         "border-width:1px 0px 0px 0px; " +
                         "border-color:" + Line.fontColortoHTML(Line.color) + "; "+"\"></DIV>" + crlf;
              } else {
                this.output = this.output + "<DIV ID=\"Element" + elementCounter +"\" STYLE=\"position:absolute; " +
                    "width:1px; height:" + Line.heightpixel + "px; "+
                         "left:" + px+"px; " +
                         "top:" + (pageOffset+(pageHeight-py))+"px; " +
                         "margin:0px 0px 0px 0px; " +
                         "padding:0px 0px 0px 0px; " +
                         "color:" + Line.fontColortoHTML(Line.color) + "; " +
                         "font-family:Dialog; " +
                         "font-size:1px; " +
                         "font-weight:bold; " +
                         "font-style:normal; " +
                         "text-align:CENTER; "+
                         "vertical-align:TOP; " +
                         "border-style:solid; " +
                         "border-width:0px 1px 0px 0px; " +
                         "border-color:" + Line.fontColortoHTML(Line.color) + "; "+"\"></DIV>" + crlf;
              }
      }
      
      /// <summary>
      /// Writes one DIV per entry in lines, each moved down by i * lineFeedSize. With py=500 and
      /// lineFeedSize=12, the third line (i=2) gets top pageOffset + pageHeight - 476. A null lines
      /// array writes nothing.
      /// </summary>
      protected void printField(RField RFi, double px, double py, object Value) {
      
                if (RFi.lines == null) return;
                for(int i=0; i < RFi.lines.GetLength(0); i++){
                
                		String PrnString = RFi.lines[i];
                		// Alignment is RIGHT unless the object says ALIGN_CENTER or ALIGN_LEFT.
                		String ALIGN="RIGHT";
                		if(RFi.Align==RObject.ALIGN_CENTER) ALIGN="CENTER";
                		if(RFi.Align==RObject.ALIGN_LEFT) ALIGN="LEFT";
                		String bold = "normal"; if(RFi.FontType.Bold) bold="bold";
				String italic = "normal"; if(RFi.FontType.Italic) italic="italic";
                		
                		this.output = this.output + "<DIV ID=\"Element" + elementCounter +"\" STYLE=\"position:absolute; " +
                    "width:" + RFi.widthpixel + "px; height:" + RFi.heightpixel + "px; "+
                         "left:" + px+"px; " +
                         "top:" + (pageOffset+(pageHeight-(py-i*RFi.lineFeedSize)))+"px; " +
                         "margin:0px 0px 0px 0px; " +
                         "padding:0px 0px 0px 0px; " +
                         "color:" + RFi.fontColortoHTML(RFi.FontColor) + "; " +
                         "font-family:" + RFi.FontType.FontFamily.Name + "; " +
                         "font-size:" + RFi.FontType.Size+ "px; " +
                         "font-weight:" + bold + "; " +
                         "font-style:" + italic + "; " +
                         "text-align:" + ALIGN + "; "+
                         "vertical-align:TOP; " +
                         "border-style:solid; " +
                         "border-width:0px 0px 0px 0px; " +
                         "border-color:#000000;\">";
                        
                	if( RFi.DHTMLLink.Length > 0 ) output = output + "<a href=\""+RFi.DHTMLLink + "\">";
                    	// Encoding stops characters such as < and & in the data from being read as
                    	// markup.
                    	output += System.Net.WebUtility.HtmlEncode(PrnString);
                	if( RFi.DHTMLLink.Length > 0 ) output += "</a>";
                	
                	output = output + "</DIV>" + crlf;
                }
        }
        /// <summary>
        /// Turns Value into a display entry. A null value falls back to the default value, and
        /// numbers become strings. The string must match a key exactly, and the Values entry at
        /// that index is drawn as text or as an image. An unmatched key, a value that is not a
        /// string or a null entry gives no output.
        /// </summary>
        protected void printCombo(RCombo RCo, double px, double py, Object Value) {
          int i;
          String SelectedKey = "";
          if(Value==null) Value = RCo.getdefaultValue();
          if(Value==null)return;
          // An int 5 becomes "5", which must equal a key exactly; CompareTo is used with no
          // trimming.
          if(Value is int) Value = "" + ((int)Value);
          if(Value is long) Value = "" + ((long)Value);
          // A double is formatted with the current culture, so a key must be written the way that
          // culture prints the number.
          if(Value is double) Value = "" + ((double)Value);
          if(!(Value is String)) return;
          SelectedKey = (String)Value;
          // After the loop, i holds the first matching index, or the Keys length when nothing
          // matched.
          for(i=0; i < RCo.Keys.GetLength(0); i++){
                if(SelectedKey.CompareTo(RCo.Keys[i])==0) break;
          }
          if(i >= RCo.Keys.GetLength(0)) return;
          // Values may be shorter than Keys; a key with no value at its index writes nothing.
          if(i >= RCo.Values.GetLength(0)) return;
          if(RCo.Values[i]==null) return;
          try {
          if(RCo.Values[i] is String){
                String ComboString = (String)RCo.Values[i];
                String ALIGN="RIGHT";
                if(RCo.Align == RObject.ALIGN_CENTER) ALIGN="CENTER";
                if(RCo.Align == RObject.ALIGN_LEFT) ALIGN="LEFT";
                String bold = "normal"; if(RCo.FontType.Bold) bold="bold";
                String italic = "normal"; if(RCo.FontType.Italic) italic="italic";
                
                this.output = this.output + "<DIV ID=\"Element" + elementCounter +"\" STYLE=\"position:absolute; " +
                    "width:" + RCo.widthpixel + "px; height:" + RCo.heightpixel + "px; "+
                         "left:" + px+"px; " +
                         "top:" + (pageOffset+(pageHeight-py))+"px; " +
                         "margin:0px 0px 0px 0px; " +
                         "padding:0px 0px 0px 0px; " +
                         "color:" + RCo.fontColortoHTML(RCo.FontColor) + "; " +
                         "font-family:" + RCo.FontType.FontFamily.Name + "; " +
                         "font-size:" + RCo.FontType.Size+ "px; " +
                         "font-weight:" + bold + "; " +
                         "font-style:" + italic + "; " +
                         "text-align:" + ALIGN + "; "+
                         "vertical-align:TOP; " +
                         "border-style:solid; " +
                         "border-width:0px 0px 0px 0px; " +
                         "border-color:#000000;\">";
                         
                if( RCo.DHTMLLink.Length > 0 ) output = output + "<a href=\""+RCo.DHTMLLink + "\">";
                output += ComboString;
                if( RCo.DHTMLLink.Length > 0 ) output += "</a>";
                
                output = output + "</DIV>" + crlf;
          }
          // Image entries use the image's own URL location directly, without imagesHTMLPrefix.
          if(RCo.Values[i] is RImageFile){
                RImageFile Image = (RImageFile)RCo.Values[i];
    
                this.output = this.output + "<DIV ID=\"Element" + elementCounter +"\" STYLE=\"position:absolute; " +
                    "width:" + RCo.widthpixel +"px; height:" + RCo.heightpixel + "px; "+
                         "left:" + px+"px; " +
                         "top:" + (pageOffset+(pageHeight-py))+"px; " +
                         "margin:0px 0px 0px 0px; " +
                         "padding:0px 0px 0px 0px; " +
                         "color:#000000; " +
                         "font-family:Dialog; " +
                         "font-size:1px; " +
                         "font-weight:bold; " +
                         "font-style:normal; " +
                         "text-align:CENTER; "+
                         "vertical-align:TOP; " +
                         "border-style:solid; " +
                         "border-width:0px 0px 0px 0px; " +
                         "border-color:#000000; " +"\">" + crlf;
                   
                  if( RCo.DHTMLLink.Length > 0 ) output = output + "<a href=\""+RCo.DHTMLLink + "\">";
                  this.output = this.output + "<IMG src=\"" + Image.getUrlLocation() + "\" border=0></IMG>" + crlf;
                  
                   if( RCo.DHTMLLink.Length > 0 ) output = output + "</a>";
                  
                  this.output = this.output + "</DIV>" + crlf;
          
          }
          } catch (Exception e){ Console.Write("Error adding HTML Combo "+e.Message); }
        }
        
        /// <summary>
        /// Pictures are not copied: the IMG points at ImageHTMLAddress, with the prefix added
        /// unless the address is already absolute. When scale is set, the tag carries the object's
        /// WIDTH and HEIGHT. The tooltip becomes the alt text.
        /// </summary>
        protected void printPicture(RPicture RPic, double px, double py, Object Value) {
          
               this.output = this.output + "<DIV ID=\"Element" + elementCounter +"\" STYLE=\"position:absolute; " +
                    "width:" + RPic.widthpixel +"px; height:" + RPic.heightpixel + "px; "+
                         "left:" + px+"px; " +
                         "top:" + (pageOffset+(pageHeight-py))+"px; " +
                         "margin:0px 0px 0px 0px; " +
                         "padding:0px 0px 0px 0px; " +
                         "color:#000000; " +
                         "font-family:Dialog; " +
                         "font-size:1px; " +
                         "font-weight:bold; " +
                         "font-style:normal; " +
                         "text-align:CENTER; "+
                         "vertical-align:TOP; " +
                         "border-style:solid; " +
                         "border-width:0px 0px 0px 0px; " +
                         "border-color:#000000; " +"\">" + crlf;
                   
                  if( RPic.DHTMLLink.Length > 0 ) output = output + "<a href=\""+RPic.DHTMLLink + "\">";
                  
                  String scale="";
                  
                  if( RPic.scale ){ scale = " WIDTH= "+ RPic.widthpixel + " HEIGHT="+RPic.heightpixel+" "; }	
                  
                  this.output = this.output + "<IMG src=\"" + this.getImageHTMLUrl(imagesHTMLPrefix,RPic.ImageHTMLAddress) + "\" "+scale+
                                  "border=0 alt=\""+RPic.tooltip+"\"></IMG>" + crlf;
                  
                   if( RPic.DHTMLLink.Length > 0 ) output = output + "</a>";
                  
                  this.output = this.output + "</DIV>" + crlf;              
          }
          
      /// <summary>
      /// Saves the image through the object's createFile as name + counter + format in
      /// imagesDirectory, so a graph named chart printed as element 7 becomes chart7.JPG. It is
      /// then referenced through the prefix. The IMG size attributes come from the image itself,
      /// not from the object's box.
      /// </summary>
      private void printImage( System.Drawing.Image image, RObject obj, double px, double py, int height) {
          String resultImageFileName = obj.name + elementCounter + "." + imagesFormat;
          obj.createFile(image, imagesDirectory + resultImageFileName, imagesFormat);
       
         
         this.output = this.output + "<DIV ID=\"Element" + elementCounter +"\" STYLE=\"position:absolute; " +
                    "width:" + obj.widthpixel + "px; height:" + obj.heightpixel + "px; "+
                         "left:" + px+"px; " +
                         "top:" + (pageOffset+(pageHeight-py))+"px; " +
                         "margin:0px 0px 0px 0px; " +
                         "padding:0px 0px 0px 0px; " +
                         "color:#000000; " +
                         "font-family:Dialog; " +
                         "font-size:1px; " +
                         "font-weight:bold; " +
                         "font-style:normal; " +
                         "text-align:CENTER; "+
                         "vertical-align:TOP; " +
                         "border-style:solid; " +
                         "border-width:0px 0px 0px 0px; " +
                         "border-color:#000000; " +"\">" + crlf;


  if( obj.DHTMLLink.Length > 0 ) output = output + "<a href=\""+obj.DHTMLLink + "\">";

         this.output = this.output + "<IMG src=\"" + this.getImageHTMLUrl(imagesHTMLPrefix, resultImageFileName) + "\" "+
                                  "border=0 height=" + image.Height + " width=" + image.Width +
                                  " alt=\""+obj.tooltip+"\" ></IMG>"+ crlf;
  if( obj.DHTMLLink.Length > 0 ) output = output + "</a>";
        
         this.output = this.output + "</DIV>" + crlf;
             
      }
      
      private String getImageHTMLUrl(String prefix, String file){
      
          if( file.ToUpper().StartsWith("HTTP://") ) return file;
          if( file.ToUpper().StartsWith("HTTPS://") ) return file;
          if( file.ToUpper().StartsWith("/") ) return file;
          if( file.ToUpper().StartsWith("\\") ) return file;
      
          return prefix+file;
      }
      
  }
}
