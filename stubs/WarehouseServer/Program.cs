// Stand-in for the warehouse server "Warehouse_ExternalDeviceWorker" that Contoso Scanner talks to.
// The real server can't be had here: this small console program answers the same calls on
// http://127.0.0.1:PORT/Warehouse_ExternalDeviceWorker.Start/ from the data in warehouse.xml beside it,
// and saves each inventory and document that the scanner uploads as a file in its own folder.
// Usage: mono WarehouseServer.exe PORT
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace WarehouseServer
{
    public class Server
    {
        const string EndMark = "|6AB4EE2B-D647-4595-BC74-BC838D52245C|";
        const string Root = "/Warehouse_ExternalDeviceWorker.Start/";
        static readonly Dictionary<string, string> Tables = new Dictionary<string, string>
        {
            { "department.xml", "departmentlist" }, { "Agents.xml", "agents" }, { "Clients.xml", "clients" },
            { "SubClients.xml", "subclients" }, { "DocumentTypes.xml", "documenttypes" }
        };

        readonly XElement Data;
        readonly string OutputFolder;
        readonly Dictionary<string, string> Uploads = new Dictionary<string, string>();
        int SavedCount;
        HttpListener Listener;

        public Server(string dataFile, string outputFolder)
        {
            Data = XElement.Load(dataFile);
            OutputFolder = outputFolder;
        }

        public void Start(int port)
        {
            Listener = new HttpListener();
            Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            Listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            Listener.Close();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = Listener.GetContext(); }
                catch (Exception) { return; } // stopped
                byte[] answer;
                try { answer = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString); }
                catch (FormatException e) { answer = Encoding.UTF8.GetBytes(e.Message); } // a piece that isn't base64
                if (answer == null)
                    context.Response.StatusCode = 404;
                else
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        // the query as a web server decodes it: '+' is a space, "%2B" a '+'
        byte[] Answer(string path, NameValueCollection query)
        {
            if (!path.StartsWith(Root)) return null;
            string call = path.Substring(Root.Length);

            if (call == "connection.xml") return Encoding.UTF8.GetBytes("ok");
            if (Tables.ContainsKey(call))
                return Encoding.UTF8.GetBytes(new XElement("data", Data.Elements(Tables[call])).ToString());
            if (call == "products.xml" && query["dep"] != null) return Products(query["dep"]);
            if (call == "inv.xml" && query["inv"] != null && query["key"] != null) return Upload("inv", query["key"], query["inv"]);
            if (call == "wd.xml" && query["wd"] != null && query["key"] != null) return Upload("wd", query["key"], query["wd"]);
            return null;
        }

        // The products of one department as the scanner searches them: UTF-16LE rows of 160 characters
        // (productid 50, barcode 20, productname 50, productprice 10, Lefts 30) ended by "\r\n",
        // sorted by barcode, after a header row.
        byte[] Products(string departmentId)
        {
            var text = new StringBuilder(Row("productid", "barcode", "productname", "productprice", "Lefts"));
            foreach (XElement p in Data.Elements("products")
                .Where(p => string.Equals((string)p.Element("departmentid"), departmentId, StringComparison.OrdinalIgnoreCase))
                .OrderBy(p => long.Parse((string)p.Element("barcode"))))
                text.Append(Row((string)p.Element("productid"), (string)p.Element("barcode"), (string)p.Element("productname"),
                    (string)p.Element("productprice"), (string)p.Element("Lefts")));
            return Encoding.Unicode.GetBytes(text.ToString());
        }

        static string Row(string productId, string barcode, string name, string price, string lefts)
        {
            return Field(productId, 50) + Field(barcode, 20) + Field(name, 50) + Field(price, 10) + Field(lefts, 30) + "\r\n";
        }

        static string Field(string value, int width)
        {
            return value.PadRight(width).Substring(0, width);
        }

        // One piece of an inventory (inv) or document (wd); the pieces of one key are joined until the end mark.
        byte[] Upload(string kind, string key, string piece)
        {
            string text;
            Uploads.TryGetValue(kind + key, out text);
            text += Encoding.UTF8.GetString(Convert.FromBase64String(piece));
            if (!text.EndsWith(EndMark))
            {
                Uploads[kind + key] = text;
                return Encoding.UTF8.GetBytes("ok");
            }
            Uploads.Remove(kind + key);
            text = text.Substring(0, text.Length - EndMark.Length);
            string file = Path.Combine(OutputFolder, kind + "_" + key + "_" + (++SavedCount) + ".txt");
            File.WriteAllText(file, text);
            Console.WriteLine(file + ":" + Environment.NewLine + text);
            return Encoding.UTF8.GetBytes("allok");
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            new Server(Path.Combine(folder, "warehouse.xml"), folder).Start(port);
            Console.WriteLine("Warehouse server stand-in on http://127.0.0.1:" + port + "/Warehouse_ExternalDeviceWorker.Start/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
