/*
 * Draws a chart element. print keeps a cached bitmap, and may rebuild it by loading dataFile
 * through the ChartLoader, applying parameters from a string[,] value, building the chart and
 * painting it offscreen. The bitmap is then drawn at px, py. The cache is reused only for constant
 * elements or at design time, and only while its size matches the field.
 */
namespace SELTANIA.RReport {
	using SELTANIA.RChart;
  using System;
  using System.Drawing;

	public class RGraph : RObject {
	 public SELTANIA.RChart.Chart chart;
	 public bool designTime=false;
   public string defaultParams="PARAMNAME=VALUE";
   public string dataFile="";
   
   public SELTANIA.RChart.ChartLoader loader=new SELTANIA.RChart.ChartLoader();

   /// <summary>
   /// Last rendered chart; getImage also returns it.
   /// </summary>
   private System.Drawing.Image chartImage=null;  

		public RGraph() {
		}

  override internal System.Drawing.Image getImage() {
   return chartImage;
  }


  override public void print(Graphics g,double px,double py,object Value) {

   // A size mismatch drops the cache, which forces a rebuild.
   if (chartImage!=null) 
    if (chartImage.Width!=widthpixel || chartImage.Height!=heightpixel) chartImage=null;  
   
   bool refresh=false;
   if (chart==null || chartImage==null || (!constant && !designTime) ) {
    if (chartImage!=null) chartImage.Dispose();
    chartImage= new System.Drawing.Bitmap( widthpixel,heightpixel);
    refresh=true;
  
    string url="file://"+dataFile;
    if (dataFile.Length>0) loader.loadFromFile(url,true);
    
    // Only arrays with two columns are read. Each name/value row becomes an SQL parameter, and
    // all-upper-case names also become chart parameters. For example, "REGION" sets both, while
    // "region" sets only the SQL one.
    if (Value is string[,]) {
     string[,] pairs = (string[,]) Value;
     for (int i=0;i<pairs.GetLength(0);i++)
      if (pairs.GetLength(1)==2) {
       loader.setSQLParameter(pairs[i,0],pairs[i,1]);
       if (pairs[i,0].CompareTo(pairs[i,0].ToUpper())==0) loader.setParameter(pairs[i,0],pairs[i,1]);
      };
    };
    
    chart=loader.build(false,false);
    refresh=true;
   };
   
   if (refresh) {    
    chart.setSize(widthpixel,heightpixel);
    System.Drawing.Graphics offScreen = System.Drawing.Graphics.FromImage (chartImage);
    chart.paint(offScreen);
    offScreen.Dispose();
   };
   
   
   g.DrawImage(chartImage,(int) px,(int) py);
  }

  override public void importLine(string key,string val) {
   base.importLine(key,val);

   if (key.CompareTo("DATAFILE")==0)  dataFile=val;
   // PARAMS becomes the default value that print receives; PARAMD is only stored in defaultParams.
   if (key.CompareTo("PARAMS")==0)  setdefaultValue(val);
   if (key.CompareTo("PARAMD")==0)  defaultParams=val;
  }
 
 }
}
