using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BarcodeReader;
using Xunit;

namespace BarcodeReader.Tests
{
    public class MainWindowTests : ScannerTest
    {
        [Fact]
        public void StartTranslatesButtonsThroughTranslateXml()
        {
            // translate.xml holds only the upload caption. With Latvian chosen, button1 shows its
            // lvname, while button2 keeps its key text because no row covers it.
            File.WriteAllText(Folder + "translate.xml", "<trans><translate><keyname>3. Upload data</keyname><lvname>3. Datu augšupielāde</lvname></translate></trans>");
            MainFunction.SaveUserSetings("CurrentLeng", "Latvian");

            var app = new ScannerApp();
            Assert.Equal("3. Datu augšupielāde", app.Read(() => ScannerApp.Get<Button>(app.Form, "button1").Text));
            Assert.Equal("1. Make inventory", app.Read(() => ScannerApp.Get<Button>(app.Form, "button2").Text));
            app.Close();
            // After Close the file also holds a row for the caption that had no translation.
            Assert.Contains("<keyname>1. Make inventory</keyname>", File.ReadAllText(Folder + "translate.xml"));
        }

        [Fact]
        public void CheckConnectionShowsOnlineThenOffline()
        {
            ScannerApp.Settings(Address);
            var app = new ScannerApp();
            Func<string> status = () => app.Read(() => ScannerApp.Get<Label>(app.Form, "labelStatus").Text);

            app.Click("buttonConnect");
            Assert.Equal("Device connected to server!", app.Answer());
            Assert.Equal("ONLINE", status());

            // Stopping closes the listener, so the second check gets no answer at all.
            Server.Stop();
            app.Click("buttonConnect");
            Assert.Equal("Connection not found!", app.Answer());
            Assert.Equal("OFFLINE", status());
            app.Close();
        }

        [Fact]
        public void LoadDataFillsFilesAndTablesAndNeedsDepartmentForProducts()
        {
            ScannerApp.Settings(Address);
            var app = new ScannerApp();
            // Six boxes come from one LoadData click. Without a saved DepartmentId the second one
            // refuses the products and no produts.txt is written.
            Assert.Equal("Products are not loaded !!! Please select department", LoadData(app)[1]);
            Assert.False(File.Exists(Folder + "produts.txt"));
            app.Close();

            MainFunction.SaveUserSetings("DepartmentId", ScannerApp.Department1);
            app = new ScannerApp();
            Assert.Equal("Load products complete successfully", LoadData(app)[1]);
            foreach (string file in new[] { "department.xml", "Clients.xml", "SubClients.xml", "Agents.xml", "DocumentTypes.xml" })
                Assert.True(File.Exists(Folder + file), file);
            Assert.Equal(6 * 324, new FileInfo(Folder + "produts.txt").Length);
            Func<string, int> rows = table => app.Read(() => ScannerApp.Get<DataTable>(app.Form, table).Rows.Count);
            Assert.Equal(2, rows("TblDepartmentList"));
            Assert.Equal(2, rows("TblClientsList"));
            Assert.Equal(3, rows("TblSubClientsList"));
            Assert.Equal(2, rows("TblAgentList"));
            Assert.Equal(2, rows("TblDocumentTypesList"));
            app.Close();
        }

        [Fact]
        public void UploadSendsResultAndDocumentsAndKeepsBackUps()
        {
            ScannerApp.Settings(Address);
            string result = string.Concat(Enumerable.Range(0, 60).Select(i => "01;47500000000" + (i % 90 + 10) + ";" + i + ">>>|"));
            Assert.True(result.Length > 1200);
            File.WriteAllText(Folder + "Result.txt", result);
            Directory.CreateDirectory(Folder + "Data");
            File.WriteAllText(Folder + "Data/WB-1.wd", "WB-1;;;;;;;2026-12-11 10:00\r\nP-1001;4750000000011;3;0.89\r\n");

            var app = new ScannerApp();
            app.Click("button1");
            // The first click uploads Result.txt only; the document waits for the next click.
            Assert.Equal("Upload data complete successfully", app.Answer());
            Assert.Equal("Delete Result.txt file ?", app.Answer());
            Assert.Equal(result, File.ReadAllText(Directory.GetFiles(ServerFolder, "inv_*").Single()));
            // Result.txt is moved into BackUp after "Delete Result.txt file ?" is answered OK.
            Assert.Single(Directory.GetFiles(Folder + "BackUp", "Result*.txt"));
            Assert.False(File.Exists(Folder + "Result.txt"));

            app.Click("button1");
            // The second click finds no Result.txt and sends the .wd file from Data, then moves it
            // to BackUp.
            Assert.Equal("Upload document successfully. Document WB-1", app.Answer());
            Assert.Equal("WB-1;;;;;;;2026-12-11 10:00\r\nP-1001;4750000000011;3;0.89\r\n", File.ReadAllText(Directory.GetFiles(ServerFolder, "wd_*").Single()));
            Assert.True(File.Exists(Folder + "BackUp/WB-1.wd"));
            Assert.False(File.Exists(Folder + "Data/WB-1.wd"));

            app.Click("button1");
            Assert.Equal(Folder + "Result.txt file does not exist", app.Answer());

            // last pieces of exactly 1200 (inventory) and 1000 (document) characters, end mark included
            string exact = string.Concat(Enumerable.Range(65, 57).Select(i => "01;4750000000011;" + i + "|"));
            string document = "WB-2;;;;;;;2026-12-11 10:00\r\n" + string.Concat(Enumerable.Range(10, 28).Concat(Enumerable.Range(100, 3)).Select(i => "P-1001;4750000000011;" + i + ";0.89\r\n"));
            Assert.Equal(1200 - 38, exact.Length);
            Assert.Equal(1000 - 38, document.Length);
            File.WriteAllText(Folder + "Result.txt", exact);
            File.WriteAllText(Folder + "Data/WB-2.wd", document);
            Thread.Sleep(1000); // the backup of Result.txt is named by the second
            app.Click("button1");
            Assert.Equal("Upload data complete successfully", app.Answer());
            Assert.Equal("Delete Result.txt file ?", app.Answer());
            app.Click("button1");
            Assert.Equal("Upload document successfully. Document WB-2", app.Answer());
            // Each finished upload gets a new numbered file, so the earlier files remain; Contains
            // looks at all of them.
            Assert.Contains(exact, Directory.GetFiles(ServerFolder).Select(File.ReadAllText));
            Assert.Contains(document, Directory.GetFiles(ServerFolder).Select(File.ReadAllText));
            app.Close();
        }

        [Fact]
        public void UploadStopsAndKeepsTheFilesWhenTheServerRefusesThem()
        {
            ScannerApp.Settings(Address);
            Server.Stop();
            File.WriteAllText(Folder + "Result.txt", string.Concat(Enumerable.Repeat("01;4750000000011;3|", 70)));
            Directory.CreateDirectory(Folder + "Data");
            File.WriteAllText(Folder + "Data/WB-1.wd", "WB-1;;;;;;;2026-12-11 10:00\r\nP-1001;4750000000011;3;0.89\r\n");
            File.WriteAllText(Folder + "Data/WB-2.wd", "WB-2;;;;;;;2026-12-11 10:00\r\n" + string.Concat(Enumerable.Repeat("P-1001;4750000000011;3;0.89\r\n", 40)));
            using (var refusing = new HttpListener())
            {
                refusing.Prefixes.Add("http://" + Address + "/");
                refusing.Start();
                byte[] busy = Encoding.UTF8.GetBytes("Database is busy");
                new Thread(() =>
                {
                    // Every request gets "Database is busy" with status 200. Disposing the
                    // listener makes GetContext throw, which ends the thread.
                    try { while (true) using (HttpListenerResponse response = refusing.GetContext().Response) response.OutputStream.Write(busy, 0, busy.Length); }
                    catch (Exception) { } // closed
                }) { IsBackground = true }.Start();

                var app = new ScannerApp();
                app.Click("button1");
                // The refusal text is shown as it came, and no further box follows.
                Assert.Equal("Database is busy", app.Answer());
                app.Close();
            }
            // Neither the result nor either document is moved or deleted after a refusal.
            Assert.True(File.Exists(Folder + "Result.txt"));
            Assert.Equal(2, Directory.GetFiles(Folder + "Data").Length);
        }

        [Fact]
        public void GetProductByBarcodeSearchesProductsOfTheServer()
        {
            new WebClient().DownloadFile("http://" + Address + "/Warehouse_ExternalDeviceWorker.Start/products.xml?dep=" + ScannerApp.Department1, Folder + "produts.txt");
            var products = new DataTable();
            foreach (string column in new[] { "productid", "barcode", "productname", "DateOfCreation" })
                products.Columns.Add(column, typeof(string));
            products.Columns.Add("productprice", typeof(decimal));
            products.Columns.Add("Lefts", typeof(decimal));
            // A fresh row of a table with the expected columns goes in each time, and the filled
            // row or null comes back.
            Func<string, DataRow> find = barcode => MainFunction.GetProductByBarcode(products.NewRow(), barcode);

            DataRow first = find("4750000000011");
            Assert.Equal("P-1001", first["productid"]);
            Assert.Equal("Piens 2%", first["productname"]);
            Assert.Equal(0.89m, first["productprice"]);
            Assert.Equal(120m, first["Lefts"]);
            Assert.Equal("Maize rudzu", find("4750000000035")["productname"]);
            Assert.Equal("Сыр голландский", find("4750000000059")["productname"]);
            // A barcode between two stored ones and a non-numeric barcode both give null.
            Assert.Null(find("4750000000036"));
            Assert.Null(find("12x"));

            // a department that has no products: the header row alone
            new WebClient().DownloadFile("http://" + Address + "/Warehouse_ExternalDeviceWorker.Start/products.xml?dep=" + Guid.NewGuid(), Folder + "produts.txt");
            Assert.Null(find("4750000000011"));
        }
    }
}
