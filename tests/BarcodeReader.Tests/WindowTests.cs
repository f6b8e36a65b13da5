/*
 * Opens the scanner's secondary windows: settings, department and agent choice, inventory and
 * documents. It fills their controls through reflection on the UI thread, then checks what the
 * main form and the program's files keep. Most tests close the app and start it again to prove
 * that choices survive a restart. Some then try the window again with an empty department to see
 * it refused.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BarcodeReader;
using Xunit;

namespace BarcodeReader.Tests
{
    public class WindowTests : ScannerTest
    {
        [Fact]
        public void SettingsAreUsedAtOnceAndReadBackWithTheLanguage()
        {
            // Only the Russian caption of buttonConnect is translated, and it shows after restart
            // once Russian is chosen.
            File.WriteAllText(Folder + "translate.xml", "<trans><translate><keyname>7. Check connection</keyname><runame>7. Проверить связь</runame></translate></trans>");
            var app = new ScannerApp();
            app.Click("button3");
            var settings = app.WaitFor<SettingsWND>();
            // All fields are set and saved in one call on the UI thread, so the save sees every
            // value.
            app.Run(() =>
            {
                ScannerApp.Get<TextBox>(settings, "textBoxIpAdress").Text = Address;
                ScannerApp.Get<TextBox>(settings, "textBoxRowMask").Text = "Barcode;Amount";
                ScannerApp.Get<TextBox>(settings, "textBoxRowSeparator").Text = "|";
                ScannerApp.Get<TextBox>(settings, "textBoxNote").Text = "shop 5";
                ScannerApp.Get<ComboBox>(settings, "comboBoxLeng").SelectedItem = "Russian";
                ScannerApp.Get<Button>(settings, "buttonSave").PerformClick();
            });
            Assert.False(app.IsOpen<SettingsWND>());
            // The new address works without a restart, so Save applies the settings to the running
            // form.
            app.Click("buttonConnect");
            Assert.Equal("Device connected to server!", app.Answer());
            app.Close();

            app = new ScannerApp();
            // After a restart the main form's fields are filled again from what Save wrote.
            Assert.Equal(Address, ScannerApp.Get<string>(app.Form, "IpAdress"));
            Assert.Equal("Barcode;Amount", ScannerApp.Get<string>(app.Form, "RowMask"));
            Assert.Equal("|", ScannerApp.Get<string>(app.Form, "RowSeparator"));
            Assert.Equal("shop 5", ScannerApp.Get<string>(app.Form, "Note"));
            Assert.Equal("7. Проверить связь", app.Read(() => ScannerApp.Get<Button>(app.Form, "buttonConnect").Text));
            // The D6 key on the main form opens the settings window too. The handler is called
            // directly with a null sender.
            app.Run(() => app.Form.GetType().GetMethod("StartFormWND_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(app.Form, new object[] { null, new KeyEventArgs(Keys.D6) }));
            settings = app.WaitFor<SettingsWND>();
            Assert.Equal(Address, app.Read(() => ScannerApp.Get<TextBox>(settings, "textBoxIpAdress").Text));
            // Closing without Save must close the window and leave the settings as they were.
            app.Run(() => settings.Close());
            Assert.False(app.IsOpen<SettingsWND>());
            app.Close();
        }

        [Fact]
        public void ChosenDepartmentAndAgentAreKeptAfterClose()
        {
            ScannerApp.Settings(Address);
            var app = new ScannerApp();
            // The lists must be loaded before the department window has items to choose.
            LoadData(app);
            app.Click("button5");
            var window = app.WaitFor<DepartmentWND>();
            app.Run(() =>
            {
                ScannerApp.Get<ComboBox>(window, "comboBoxDepartment").SelectedIndex = 1;
                ScannerApp.Get<ComboBox>(window, "comboBoxAgent").SelectedIndex = 0;
                ScannerApp.Get<Button>(window, "buttonOK").PerformClick();
            });
            Assert.False(app.IsOpen<DepartmentWND>());
            Assert.Equal(new Guid(ScannerApp.Department2), app.Read(() => ScannerApp.Get<Guid>(app.Form, "DepartmentId")));
            Assert.Equal(new Guid(ScannerApp.AgentA1), ScannerApp.Get<Guid>(app.Form, "AgentID"));
            app.Close();

            app = new ScannerApp();
            Assert.Equal(new Guid(ScannerApp.Department2), ScannerApp.Get<Guid>(app.Form, "DepartmentId"));
            Assert.Equal(new Guid(ScannerApp.AgentA1), ScannerApp.Get<Guid>(app.Form, "AgentID"));
            app.Close();
        }

        [Fact]
        public void InventoryCountsScannedProductsIntoResult()
        {
            // The mask sets the fields of each Result.txt row and their order; the separator ends
            // each row.
            ScannerApp.Settings(Address, "Department;Barcode;Amount", "|");
            MainFunction.SaveUserSetings("DepartmentId", ScannerApp.Department1);
            var app = new ScannerApp();
            LoadData(app);
            app.Click("button2");
            var window = app.WaitFor<InventoryWND>();
            app.Enter(window, "textBoxBarcode", "4750000000011");
            app.Enter(window, "textBoxAmount", "3");
            // An unknown barcode is refused before any amount is asked for.
            app.Enter(window, "textBoxBarcode", "123");
            Assert.Equal("Product not found", app.Answer());
            app.Enter(window, "textBoxBarcode", "4750000000059");
            // An empty amount is refused and the scanned barcode stays pending, so the next amount
            // completes that row.
            app.Enter(window, "textBoxAmount", "");
            Assert.Equal("Please enter amount", app.Answer());
            app.Enter(window, "textBoxAmount", "2");
            Assert.Equal(2, app.Read(() => ScannerApp.Get<DataTable>(app.Form, "TblProducts").Rows.Count));
            // Rows are appended in scan order, each field joined by ';' and each row ended by '|'.
            Assert.Equal("01;4750000000011;3|01;4750000000059;2|", File.ReadAllText(Folder + "Result.txt"));
            app.Run(() => window.Close());
            Assert.False(app.IsOpen<InventoryWND>());
            app.Close();

            // The empty GUID counts as no department, so the inventory window never opens.
            MainFunction.SaveUserSetings("DepartmentId", Guid.Empty.ToString());
            app = new ScannerApp();
            app.Click("button2");
            Assert.Equal("Please select department", app.Answer());
            Assert.False(app.IsOpen<InventoryWND>());
            app.Close();
        }

        [Fact]
        public void DocumentIsSavedAsWdFileInData()
        {
            ScannerApp.Settings(Address);
            MainFunction.SaveUserSetings("DepartmentId", ScannerApp.Department1);
            MainFunction.SaveUserSetings("AgentID", ScannerApp.AgentA1);
            var app = new ScannerApp();
            LoadData(app);
            app.Click("button6");
            var window = app.WaitFor<DocumentsWND>();
            app.Enter(window, "textBoxBarcode", "4750000000011");
            app.Enter(window, "textBoxAmount", "3");
            app.Enter(window, "textBoxBarcode", "4750000000042");
            app.Enter(window, "textBoxAmount", "2");
            // Saving without a number is refused, and no file is written to Data.
            app.Run(() => ScannerApp.Get<Button>(window, "buttonSave").PerformClick());
            Assert.Equal("Please enter document number", app.Answer());
            Assert.False(Directory.Exists(Folder + "Data") && Directory.GetFiles(Folder + "Data").Length > 0);
            app.Run(() =>
            {
                ScannerApp.Get<TextBox>(window, "textBoxNumber").Text = "WB-7";
                ScannerApp.Get<ComboBox>(window, "comboBoxType").SelectedIndex = 0;
                ScannerApp.Get<ComboBox>(window, "comboBoxClient").SelectedIndex = 0;
                ScannerApp.Get<ComboBox>(window, "comboBoxSubClient").SelectedIndex = 0;
                ScannerApp.Get<Button>(window, "buttonSave").PerformClick();
            });
            Assert.False(app.IsOpen<DocumentsWND>());
            // The header line holds the number, the ids of the chosen type, client and subclient,
            // the department and agent ids, "A1" and the save time. Each product line holds
            // productid, barcode, amount and price. Every line ends with "\r\n", which leaves an
            // empty last element after the split.
            string[] lines = File.ReadAllText(Folder + "Data/WB-7.wd").Split(new[] { "\r\n" }, StringSplitOptions.None);
            Assert.StartsWith("WB-7;e1447f55-c78c-422d-882f-7824ffedfabb;9c21e731-446e-4b0e-9009-2d08fbc7f80a;89ca203d-0932-41cc-8eff-83eaafb3bc8d;"
                + ScannerApp.Department1 + ";" + ScannerApp.AgentA1 + ";A1;" + DateTime.Now.ToString("yyyy-MM-dd "), lines[0]);
            Assert.Equal(new[] { "P-1001;4750000000011;3;0.89", "P-1004;4750000000042;2;2.95", "" }, new[] { lines[1], lines[2], lines[3] });
            app.Close();

            // With no department the documents window is refused before it opens.
            MainFunction.SaveUserSetings("DepartmentId", Guid.Empty.ToString());
            app = new ScannerApp();
            app.Click("button6");
            Assert.Equal("You can not create document! Before, please select department", app.Answer());
            Assert.False(app.IsOpen<DocumentsWND>());
            app.Close();
        }
    }
}
