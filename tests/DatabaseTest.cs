/*
 * Reports on SQLite through ODBC. shop() creates a fresh database in a new temporary file, so each
 * test has its own data, and returns its connection string. The tests cover the engine running a
 * report file with its connection lines, a query parameter and linked rows. They also cover a
 * database source linked to an in-memory master, the designer's failure message, and a
 * designer-built report with groups. While the code under test blocks in modal dialogs, background
 * tasks answer them.
 */
using System;
using System.Data.Odbc;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using SELTANIA.RReportVB;
using Xunit;
using static SELTANIA.RReport.Tests.Designer;
using static SELTANIA.RReport.Tests.Reports;

namespace SELTANIA.RReport.Tests
{
    // Reports on a real database: SQLite through its ODBC driver.
    public class DatabaseTest
    {
        static string shop()
        {
            // GetTempFileName creates an empty file, which SQLite uses as a new database.
            string connection = "Driver=SQLite3;Database=" + Path.GetTempFileName();
            using (OdbcConnection c = new OdbcConnection(connection))
            {
                c.Open();
                new OdbcCommand("CREATE TABLE customers(id INTEGER, name TEXT, country TEXT); CREATE TABLE orders(custid INTEGER, item TEXT, amount REAL);" +
                    "INSERT INTO customers VALUES (1,'Ann','ES'),(2,'Bob','FR'),(3,'Cid','ES'),(4,'Dee','N''Z');" +
                    "INSERT INTO orders VALUES (1,'pen',2.5),(1,'ink',4),(3,'cup',7),(2,'mug',1);", c).ExecuteNonQuery();
            }
            return connection;
        }

        [Fact]
        public void EngineRunsAReportFileOnItsConnectionWithParameterAndLinkedRows()
        {
            // [%country] is filled from the value given to setParameter before prepare.
            string customers = line("TABLE", "SELECT * FROM customers WHERE country='[%country]' ORDER BY id");
            // Links each Orders row to the current Customers row through orders.custid =
            // customers.id.
            string[] link = { line("TABLE", "orders"), line("LINKAREA", "Customers"), line("LINKFROM", "id"), line("LINKTO", "custid") };
            var master = area("", "Customers", RArea.AREA_DETAIL, field("name", "", 0, false));
            master.Insert(2, customers);
            var detail = area("", "Orders", RArea.AREA_DETAIL, field("item", "", 2, false));
            detail.InsertRange(2, link);
            string rep = write(new[] { line("DB", shop()), line("DBPROV", "ODBC"), line("DBSOURCE", 1) }, master, detail);
            Report report = new Report();
            Assert.True(report.importReport(rep));
            report.disablePrinting(true);
            report.getAreaByName("Customers").getDataSource().setParameter("country", "ES");
            report.prepare();
            report.printArea(report.getAreaByName("Customers"));
            report.endReport();
            string pdf = Path.GetTempFileName();
            report.exportPDF(pdf);
            // Only the ES customers print, in id order: Ann with her pen and ink, then Cid with
            // his cup. Bob and Dee do not appear.
            Assert.Matches(@"^\s*Ann\s+pen\s+ink\s+Cid\s+cup\s+1\s*$", pdfText(pdf));

            // a value with a quote, and a connection class named by the file
            rep = write(new[] { line("DB", shop()), line("DBCLASS", "System.Data.Odbc.OdbcConnection"), line("DBSOURCE", 1) }, master, detail);
            report = new Report();
            Assert.True(report.importReport(rep));
            Assert.IsType<OdbcConnection>(report.getDBCon());
            report.disablePrinting(true);
            report.getAreaByName("Customers").getDataSource().setParameter("country", "N'Z");
            report.prepare();
            report.printArea(report.getAreaByName("Customers"));
            report.endReport();
            report.exportPDF(pdf);
            // Finding Dee alone shows that the quote in the value does not break the query.
            Assert.Matches(@"^\s*Dee\s+1\s*$", pdfText(pdf));
        }

        [Fact]
        public void DetailQueryTakesTheMasterValueOfEachType()
        {
            // The master values are a decimal, null, a date and a double. 1.0m finds customer 1's
            // pen and ink, 3.0 finds the cup, and null and the date find no orders.
            RArraySource master = new RArraySource(new[] { "id" }, new object[,] { { 1.0m }, { null }, { DateTime.Today }, { 3.0 } });
            // The connection is passed unopened, with its connection string given apart.
            RDatabaseSource orders = new RDatabaseSource("orders", new OdbcConnection(), shop());
            orders.setLinkSource(master);
            orders.setFromFields(new[] { "id" });
            orders.setToFields(new[] { "custid" });
            string items = "";
            master.rsource_start();
            while (master.rsource_nextRecord())
            {
                // rsource_start succeeds for each master record, even those that match no order.
                Assert.True(orders.rsource_start());
                while (orders.rsource_nextRecord()) items += orders.rsource_getData("item") + " ";
                orders.rsource_end();
            }
            Assert.Equal("pen ink cup ", items);
        }

        [Fact]
        public void WrongConnectionStringGivesTheMessageAndNoConnection()
        {
            RVReport r = start();
            r.setPropDB_Con_Provider("ODBC");
            r.setPropDB_Con_String("Driver=NoSuchDriver;Database=/nowhere");
            // Started before the action, so the task waits for the message box that the failed
            // open shows and closes it with Return.
            Task<bool> message = answer("Open database", "Return");
            r.setPropDB_Active(true);
            Assert.True(message.Result);
            // After the failure the connection stays inactive.
            Assert.False(r.getPropDB_Active());
            r.Dispose();
        }

        [Fact]
        public void DesignerReportAsksTheParameterAndPrintsEachCustomersOrdersAndGroupTotal()
        {
            RVReport r = start();
            r.setPropDB_Con_Provider("ODBC");
            r.setPropDB_Con_String(shop());
            // A successful open also shows an "Open database" message that must be answered.
            Task<bool> opened = answer("Open database", "Return");
            r.setPropDB_Active(true);
            Assert.True(opened.Result && r.getPropDB_Active());
            RVAreaPanel customers = area(r, "Detail");
            customers.setPropDB_sel_table("SELECT * FROM customers WHERE country='[%country]' ORDER BY id");
            ((RVField)place(r, customers, "RVField", 5, 5)).setPropName("name");
            r.setSelectedArea(area(r, "Footer"));
            // After this handler runs with Footer selected, the areas "Group 1 detail" and "Group
            // 1 footer" exist.
            menu(r, "itemGroup_actionPerformed");
            RVAreaPanel orders = area(r, "Group 1 detail");
            orders.setPropDB_sel_table("orders");
            orders.setPropDB_super_area("Detail");
            orders.setPropDB_link_from("id");
            orders.setPropDB_link_to("custid");
            // Grouping the orders by custid gives each customer a group footer with its own total.
            orders.setPropGroup_by("custid");
            ((RVField)place(r, orders, "RVField", 60, 5)).setPropName("item");
            ((RVField)place(r, orders, "RVField", 200, 5)).setPropName("amount");
            RVField total = (RVField)place(r, area(r, "Group 1 footer"), "RVField", 200, 5);
            // Prints "Total " and the sum of amount for the group: 2.5 + 4 = 6.5 for Ann and 7 for
            // Cid.
            total.setPropValue("=\"Total \" & SUM(\"amount\")");
            total.setPropConstant(true);
            total.setPropWidth(5);

            string pdf = Path.Combine(Directory.GetCurrentDirectory(), "report.pdf");
            // Deleted first, so the assertion reads only this run's output.
            File.Delete(pdf);
            // Answers the prompt for [%country] with ES.
            Task<bool> parameter = typeInto("Input Dialog", "ES", "Tab space");
            Task<bool> open = answer("Export PDF", "Tab Return");
            typeof(RVReport).GetMethod("printReport", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(r, new object[] { false, false, true, false });
            Assert.True(parameter.Result && open.Result);
            Assert.Matches(@"Ann\s+pen\s+2.5\s+ink\s+4\s+Total 6.5\s+Cid\s+cup\s+7\s+Total 7\s", pdfText(pdf));
            r.Dispose();
        }
    }
}
