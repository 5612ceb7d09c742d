/*
 * Renders a report as the control's output. It loads the template named by reportFile, prepares
 * and ends the report, then writes either the report's HTML or, when format is "PDF" in any letter
 * case, exports the report to pdfFile and writes a link to that file. A template that fails to
 * load produces only an error text.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SELTANIA.RReport
{
	public class ReportWebControl : WebControl
	{
		public ReportWebControl()
		{
		}

		private string m_repFile="";
		[System.ComponentModel.Category("Data"), 
			System.ComponentModel.Description("Report template file")] 
			public string reportFile 
		{
			get 
			{ return m_repFile; }
			set 
			{ m_repFile=value; }
		}

		private string m_format="HTML";
		[System.ComponentModel.Category("Data"), 
			System.ComponentModel.Description("Format")] 
			public string format 
		{
			get 
			{ return m_format; }
			set 
			{ m_format=value; }
		}
		
		private string m_pdfFile="report.pdf";
		[System.ComponentModel.Category("Data"), 
			System.ComponentModel.Description("PDF File")] 
			public string pdfFile 
		{
			get 
			{ return m_pdfFile; }
			set 
			{ m_pdfFile=value; }
		}

		protected override void Render(HtmlTextWriter writer)
		{
			Report report=new Report();
			if (!report.importReport(m_repFile))
			{
				writer.Write("Error loading "+m_repFile);
			} 
			else 
			{

				// DHTML is switched on only for HTML output; printing is disabled for both
				// formats.
				if (format.ToUpper().CompareTo("PDF")!=0)
					report.setDHTMLActive(true);
				report.disablePrinting(true);
				report.prepare();
				report.endReport();

				if (format.ToUpper().CompareTo("PDF")==0)
				{
					report.exportPDF(m_pdfFile);
					// The link uses pdfFile exactly as given, as both the href and the visible
					// text.
					writer.Write("<a href=\""+m_pdfFile+"\">"+m_pdfFile+" </a>");
				} 
				else 
				{
					string html=report.getHTML();
					writer.Write(html);
				}
			}
		}

	}
}
