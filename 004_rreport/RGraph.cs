/*
 * Draws a chart as a report object. The chart is built from a definition file with parameters
 * taken from the printed value, painted into a bitmap of the object's pixel size, and the bitmap
 * is drawn at the print position. The bitmap is reused between prints. It is rebuilt when missing,
 * when its size no longer matches, and on every print of a non-constant object outside design
 * time.
 */
using System;
using System.Drawing;
using SELTANIA.RChart;

namespace SELTANIA.RReport
{
	public class RGraph : RObject {
		//  --------------------
		public SELTANIA.RChart.Chart chart;
		public bool designTime=false;
		public string defaultParams="PARAMNAME=VALUE";
		public string dataFile="";
		public SELTANIA.RChart.ChartLoader loader=new SELTANIA.RChart.ChartLoader();

		// ------------------
	private Image chartImage=null;

	public RGraph(){}

	internal override System.Drawing.Image getImage(){
		return chartImage;
	}

	public override void print(Graphics g, double px, double py, object Value){
	    if (chartImage!=null){
	    	// A cached image of another size is dropped so that it gets rebuilt.
	    	if (chartImage.Width!=widthpixel || chartImage.Height!=heightpixel) chartImage=null;
	    }
		bool rebuild=false;
		if (chart==null || chartImage==null || (constant==false && designTime==false)){
			// create image and render chart on it.
			if (chartImage!=null) chartImage.Dispose();
			chartImage= new Bitmap(widthpixel,heightpixel);
			rebuild=true;
			string file="file://"+dataFile;
			if (dataFile.Length>0) loader.loadFromFile(file, true);
			// Only a two-column string array is read, as name/value pairs. Each pair sets a query
			// parameter, and names written entirely in upper case also set a chart parameter.
			if (Value is string [,]){
				for (int t=0; t<((string[,])Value).GetLength(0); t++){
					if (((string[,])Value).GetLength(1)==2) {
						loader.setSQLParameter (((string[,])Value)[t,0], ((string[,])Value)[t,1] );
						// upper case parameters are also set as chart parameters
						if (((string[,])Value)[t,0].CompareTo(((string[,])Value)[t,0].ToUpper())==0)
							loader.setParameter (((string[,])Value)[t,0], ((string[,])Value)[t,1] );
					}
				}
			}
			chart=loader.build(false,false);
			rebuild=true;
		}
		if (rebuild){
			chart.setSize(widthpixel,heightpixel);
			Graphics cg=Graphics.FromImage(chartImage);
			chart.paint(cg);
			cg.Dispose();
		}
		g.DrawImage(chartImage,(int)px, (int)py);
		// ------------------------------------
	}
	
	
	/// <summary>
	/// DATAFILE names the chart definition, PARAMS sets the default value and PARAMD the default
	/// parameter text.
	/// </summary>
	public override void importLine(string key, string val){
		base.importLine(key, val);
		if (key.CompareTo("DATAFILE")==0) dataFile=val;
		if (key.CompareTo("PARAMS")==0) this.setdefaultValue(val);
		if (key.CompareTo("PARAMD")==0) this.defaultParams=val;
	}
	}
}
