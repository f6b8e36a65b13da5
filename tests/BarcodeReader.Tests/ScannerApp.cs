using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BarcodeReader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BarcodeReader.Tests
{
    // Starts the program as Program.Main does, on a UI thread of its own, and drives its windows
    // the way a user does: buttons clicked, fields filled, message boxes answered.
    public sealed class ScannerApp
    {
        public const string Department1 = "2b560f76-7d07-4544-a184-6f7276ccfb87";
        public const string Department2 = "2a35dfe9-8500-470b-b30e-62e73b7be4f9";
        public const string AgentA1 = "ebed13d9-4d64-43a2-95a5-5c04c5365e27";
        public static readonly string Folder = MainFunction.GetApplicationPath();
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static readonly List<ScannerApp> Running = new List<ScannerApp>();
        public readonly StartFormWND Form;
        readonly Thread UiThread;

        public ScannerApp()
        {
            // a new process starts with empty translation tables
            typeof(MainFunction).GetField("Trans", Any).SetValue(null, new DataSet());
            typeof(MainFunction).GetField("TblTranslate", Any).SetValue(null, new DataTable());
            // This runs the program's entry point with no arguments, so it only works while Main
            // takes no parameters. Windows Forms needs an STA thread. Being a background thread, a
            // hung UI thread cannot keep the test process alive.
            UiThread = new Thread(() => typeof(StartFormWND).Assembly.EntryPoint.Invoke(null, null)) { IsBackground = true };
            UiThread.SetApartmentState(ApartmentState.STA);
            UiThread.Start();
            // This waits up to 200 × 100 ms = 20 s. Invoke below needs the window handle to exist.
            for (int i = 0; i < 200 && (Form == null || !Form.IsHandleCreated); i++, Thread.Sleep(100))
                Form = Application.OpenForms.OfType<StartFormWND>().FirstOrDefault();
            Assert.NotNull(Form);
            Form.Invoke((MethodInvoker)delegate { }); // its Load has run
            // Dispose closes the windows of every app still listed here when a test fails halfway.
            Running.Add(this);
        }

        public static T Get<T>(object owner, string name)
        {
            // This reads a field, not a property, including private ones. An unknown name throws
            // NullReferenceException, and a field of another type throws InvalidCastException.
            return (T)owner.GetType().GetField(name, Any).GetValue(owner);
        }

        // Runs on the UI thread without waiting: what it does may open a modal window.
        public void Run(Action action)
        {
            Form.BeginInvoke(action);
        }

        public T Read<T>(Func<T> read)
        {
            // This blocks until the UI thread has run it. It still works while a modal window is
            // open, because that window's loop also handles invokes.
            return (T)Form.Invoke(read);
        }

        public void Click(string button)
        {
            Run(() => Get<Button>(Form, button).PerformClick());
        }

        public Form WaitFor(Func<Form, bool> match)
        {
            // This polls for up to 300 × 100 ms = 30 s before giving up.
            for (int i = 0; i < 300; i++, Thread.Sleep(100))
            {
                // !InvokeRequired keeps only windows of this app's UI thread, so windows left by
                // another ScannerApp are ignored.
                Form found = Read(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => !f.InvokeRequired && f.Visible && match(f)));
                if (found != null) return found;
            }
            throw new TimeoutException("no such window; open: " + Read(() => string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " " + f.Text + " " + f.Visible))));
        }

        public T WaitFor<T>() where T : Form
        {
            return (T)WaitFor(f => f is T);
        }

        // Answers the next message box with its button of that text and returns its message.
        public string Answer(string button = "OK")
        {
            // The box is matched by type name and its text is read from the field msgbox_text.
            Form box = WaitFor(f => f.GetType().Name == "MessageBoxForm");
            string text = Get<string>(box, "msgbox_text");
            Run(() => box.Controls.OfType<Button>().First(b => b.Text == button).PerformClick());
            // Without this, the next step could run before the click that closed the box has
            // finished.
            Idle();
            return text;
        }

        // Waits until the UI thread runs the message loop of its topmost window: what a click
        // goes on to do after a window closed is then done.
        public void Idle()
        {
            // The check assumes one RunLoop frame for each running window loop. After 100 × 50 ms
            // = 5 s it returns without failing.
            for (int i = 0; i < 100 && !Read(() => new StackTrace().GetFrames().Count(f => f.GetMethod().Name == "RunLoop")
                == Application.OpenForms.Cast<Form>().Count(f => !f.InvokeRequired && f.Visible)); i++)
                Thread.Sleep(50);
        }

        public List<string> AnswerAll(int count)
        {
            // Every box is answered with OK. If fewer than count boxes appear, WaitFor throws
            // after 30 s.
            return Enumerable.Range(0, count).Select(i => Answer()).ToList();
        }

        public bool IsOpen<T>() where T : Form
        {
            // Idle comes first, so a window that the last action is closing counts as closed.
            Idle();
            return Read(() => Application.OpenForms.OfType<T>().Any(f => !f.InvokeRequired));
        }

        // Enter pressed in a window's text box
        public void Enter(Form window, string textBox, string text)
        {
            Run(() =>
            {
                // The text is set before the handler runs because the handler reads it. The
                // handler is given a null sender.
                Get<TextBox>(window, textBox).Text = text;
                window.GetType().GetMethod(textBox + "_KeyDown", Any).Invoke(window, new object[] { null, new KeyEventArgs(Keys.Enter) });
            });
        }

        // 0. Close
        public void Close()
        {
            Run(() => Get<MenuItem>(Form, "menuItem1").PerformClick());
            // Main returns only after the main window has closed. This allows 20 s.
            Assert.True(UiThread.Join(20000));
            Running.Remove(this);
        }

        public static void Settings(string ipAdress, string rowMask = "", string rowSeparator = "")
        {
            // Empty mask and separator are written as empty values.
            File.WriteAllText(Folder + "settings.txt", "IpAdress=" + ipAdress + Environment.NewLine + "Row mask=" + rowMask +
                Environment.NewLine + "Row separator=" + rowSeparator + Environment.NewLine + "Note=test");
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick an unused port. The listener is stopped so the test
            // server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    // Each test starts with the program's folder clean and a warehouse server stand-in of its own.
    public abstract class ScannerTest : IDisposable
    {
        protected readonly string Folder = ScannerApp.Folder;
        /// <summary>
        /// Each test gets its own folder, so the files the server saves can be counted per test.
        /// </summary>
        protected readonly string ServerFolder = Path.Combine(Path.GetTempPath(), "warehouse-" + Guid.NewGuid());
        protected readonly int Port = ScannerApp.FreePort();
        protected readonly WarehouseServer.Server Server;
        protected string Address { get { return "127.0.0.1:" + Port; } }

        protected ScannerTest()
        {
            // This clears what an earlier run left behind. Server is still null here, so nothing
            // is stopped.
            Dispose();
            Directory.CreateDirectory(ServerFolder);
            Server = new WarehouseServer.Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "warehouse.xml"), ServerFolder);
            Server.Start(Port);
        }

        public void Dispose()
        {
            foreach (ScannerApp app in ScannerApp.Running.Where(a => a.Form.IsHandleCreated)) // left open by a failed test
                app.Run(() => Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired).Reverse().ToList().ForEach(f => f.Close()));
            ScannerApp.Running.Clear();
            if (Server != null) Server.Stop();
            foreach (string file in new[] { "settings.txt", "UserSettings.txt", "translate.xml", "produts.txt", "Result.txt", "department.xml",
                "Clients.xml", "SubClients.xml", "Agents.xml", "DocumentTypes.xml" })
                File.Delete(Folder + file);
            foreach (string folder in new[] { Folder + "Data", Folder + "BackUp", ServerFolder })
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        // 4. Load data from database; a department chosen beforehand also loads its products
        protected static List<string> LoadData(ScannerApp app)
        {
            app.Click("button4");
            // Loading shows six message boxes. Entry 1 is the message about products.
            return app.AnswerAll(6);
        }
    }
}
