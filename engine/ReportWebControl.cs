/*
 * Builds a report when the control renders: it loads the template named in reportFile, prepares
 * it, prints the detail areas, ends the report, and writes the result into the page. If format is
 * PDF, compared without case, it exports a PDF file and writes a link to it; any other value
 * writes the report's HTML.
 */
using System.ComponentModel;
using System.Web;
using System.Web.UI;

namespace SELTANIA.RReport{
	public class ReportWebControl:System.Web.UI.WebControls.WebControl  {
		private string m_repFile="";
		private string m_format="HTML";
		private string m_pdfFile="report.pdf";

		[Category("Data")]
		[Description("Report template file")]
		public string reportFile{
			get{ return m_repFile;}
			set{m_repFile=value;}
		}

		[Category("Data")]
		[Description("Format")]
		public string format{
			get{ return m_format;}
			set{m_format=value;}
		}

		[Category("Data")]
		[Description("PDF File")]
		public string pdfFile{
			get{ return m_pdfFile;}
			set{m_pdfFile=value;}
		}
		
		protected override void Render(HtmlTextWriter writer){
			
			Report rep=new Report();
			bool ok=rep.importReport(m_repFile);
			if(!ok) writer.Write("Error loading "+m_repFile);
			else{
			    if(format.ToUpper().CompareTo("PDF")!=0) rep.setDHTMLActive(true);
				rep.disablePrinting(true);
				rep.prepare();
				for(int i=0;i<rep.getAreaCount();i++){
					RArea a=rep.getAreaAt(i);
					// Only detail and group detail areas with no linked area are printed by this
					// loop.
					if((a.getAreaType()==RArea.AREA_DETAIL || a.getAreaType()==RArea.AREA_GROUP_DETAIL) && a.getLinkedArea()==null) rep.printArea(a);
				}
				rep.endReport();
				if(format.ToUpper().CompareTo("PDF")==0){
					rep.exportPDF(m_pdfFile);
					writer.Write("<a href=\""+m_pdfFile+"\">"+m_pdfFile+" </a>");
				}else{
					writer.Write(rep.getHTML());
				}
			}
		}
	}
}
