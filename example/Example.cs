/*
 * Makes itself the evaluator's user-function handler, loads the report file named by the first
 * argument, and binds the Sales area to an in-memory three-column array built from the remaining
 * arguments. It then prepares, prints and ends the report, then writes the PDF and HTML.
 */
using System;
using System.Globalization;
using System.IO;
using SELTANIA.RReport;
using SELTANIA.RReport.Exp;

// Runs report.rep, made by the Visual Builder, on rows given as arguments ("country,name,amount")
// and writes OUT.pdf, OUT.html and the page images OUT1.png, OUT2.png ...
class Example : IUserFunctions
{
    public object executeFunction(string functionName, object[] parameters)
    {
        // 21 percent of the first parameter, rounded to cents, so 100 gives 21. Any other name
        // gives null.
        if (functionName == "VAT") return Math.Round(Convert.ToDouble(parameters[0]) * 0.21, 2);
        return null;
    }

    [STAThread]
    static void Main(string[] args)
    {
        // Data rows begin at the third argument. Two arguments give an empty 0x3 array, and fewer
        // throw.
        object[,] rows = new object[args.Length - 2, 3];
        for (int i = 2; i < args.Length; i++)
        {
            string[] row = args[i].Split(',');
            rows[i - 2, 0] = row[0];
            rows[i - 2, 1] = row[1];
            // Invariant culture means the amount always uses a dot as the decimal point, so
            // "12.50" parses as 12.5 whatever the machine's locale is.
            rows[i - 2, 2] = double.Parse(row[2], CultureInfo.InvariantCulture);
        }
        Evaluator.userFunctions = new Example();
        Report report = new Report();
        // If the import fails, the method returns before any output is written.
        if (!report.importReport(args[0])) return;
        RArea sales = report.getAreaByName("Sales");
        sales.setDataSource(new RArraySource(new[] { "country", "name", "amount" }, rows));
        report.disablePrinting(true);
        report.setImageFile(args[1], "PNG");
        report.prepare();
        report.printArea(sales);
        report.endReport();
        report.exportPDF(args[1] + ".pdf");
        File.WriteAllText(args[1] + ".html", report.getHTML());
    }
}
