using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using SELTANIA.RReport;

namespace SELTANIA.RReportVB
{
	/// <summary>
	/// Control de Visualización 
	/// </summary>
    [Description("RReport Graph Component"), ToolboxBitmap(typeof(RVReport), "SELTANIA.RReport.Designer.Graph.bmp")]
    public class RVGraph : RVObject
    {
        private RGraph rObjectField;
        private FileInfo fDataFile = null;
        /// <summary>
        /// While this is true, the next paint discards the cached chart so it is rebuilt. It starts
        /// true, so the first paint always rebuilds.
        /// </summary>
        private bool rebuild = true;
		
		// Constructor 
		public RVGraph()
		{
			rObjectField=new RGraph();
			rObjectField.name=robject.name;
			// These sizes are replaced from wpixels and hpixels by the first updateCM.
			rObjectField.width=10;
			rObjectField.height=10;
			robject=rObjectField;
			drawBorder=false;
			drawName=false;
		}
		/// <summary>
		/// Redefino evento OnPaintBackground
		/// </summary>
		/// <param name="pevent"></param>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}
		/// <summary>
		/// Redefino evento OnPaint
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{	
			   Graphics g=e.Graphics;
			   g.Clear(this.BackColor);
				// The flag clears after one paint. Later paints reuse the chart until Rebuild is
				// set again or the data file changes.
				if (rebuild)
					rObjectField.chart = null;
				rebuild = false;
			   updateCM();
			   // designTime is on only for this one print call.
			   rObjectField.designTime=true;
			   rObjectField.convertToPixels(area.report.getPropResolution());
			   // Default parameters are split into pairs on ";" and "=", as in "a=1;b=2".
			   rObjectField.print(g,0,0, Util.stringToArray2D(rObjectField.defaultParams,";","="));
			   rObjectField.designTime=false;
			   base.OnPaint(e);
		}
		/// <summary>
		/// Genera la información necesaria para poder ser recreado el objeto
		/// </summary>
		/// <param name="o">Stream de exportación</param>
		override public void export(StreamWriter o)
		{
			base.export(o);

			try
			{
			 updateCM();
			 o.WriteLine("DATAFILE="+rObjectField.dataFile);
			 o.WriteLine("PARAMD  ="+getPropParam_default());
			 o.WriteLine("PARAMS  ="+getPropParameters());
			}
			catch (Exception e)
			{
				Console.WriteLine("Error exporting RVGraph "+robject.name+" "+e.Message);
				throw;
			}			
		}
		internal override void cloneFields(RVObject copy)
		{
			base.cloneFields (copy);
			RVGraph l=(RVGraph)copy;
			l.rObjectField.dataFile=rObjectField.dataFile;			
			l.rObjectField.defaultParams=rObjectField.defaultParams;
		}
		/// <summary>
		/// Obtiene la propiedad del archivo de datos del grafico
		/// </summary>
		public FileInfo getPropData_File()
		{
			// Built lazily from the stored path and then cached. setPropData_File replaces the
			// cache.
			if (fDataFile == null)
				fDataFile = new FileInfo(rObjectField.dataFile);

			return fDataFile;
		}
		/// <summary>
		/// Fija el archivo de datos XML del grafico
		/// </summary>
		public void setPropData_File(FileInfo s)
		{
			string newFile=s.FullName;
			// A different path drops the chart, so the next paint reloads it. Choosing the same
			// path again keeps the chart.
			if (rObjectField.dataFile.CompareTo(newFile)!=0)
				rObjectField.chart=null;
			rObjectField.dataFile=newFile;
			fDataFile=s;
		}
		/// <summary>
		/// Obtiene la propiedad Parameters_default
		/// </summary>
		public string getPropParam_default()
		{
			return rObjectField.defaultParams;
		}
		/// <summary>
		/// Fija la propiedad Parameters_default
		/// </summary>
		public void setPropParam_default(string s)
		{
			rObjectField.defaultParams=s;
		}
		/// <summary>
		/// Obtiene la propiedad Parameters
		/// </summary>
	    public string getPropParameters()
		{
		   string s=(string)robject.getdefaultValue();
		   // A null value is shown and exported as an empty string.
		   if (s==null)
			 s="";
		   return s;
		}
		/// <summary>
		/// Fija la propiedad Parameters
		/// </summary>
	    public void setPropParameters(string t)
		{
			robject.setdefaultValue(t);
		}
		/// <summary>
		/// Obtiene la propiedad del rebuild del grafico
		/// </summary>
		public bool getPropRebuild()
		{
			return rebuild;
		}
		/// <summary>
		/// Fija la propiedad del rebuild del grafico
		/// </summary>
		public void setPropRebuild(bool b)
		{
			rebuild=b;
		}
    }
}
