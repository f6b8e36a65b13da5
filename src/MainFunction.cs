/*
 * Static helpers for a barcode reader: they build file paths in the executable's folder, read and
 * write whole text files as ASCII, keep key/value user settings in an XML file, translate
 * interface keys through an XML table, and look up products by barcode in a fixed-width file.
 * Translation state is shared through the static Trans, TblTranslate and CurrentLeng fields.
 * GreateTranslateTable must run exactly once before GetTranslate: it adds the columns and the
 * primary key that Rows.Find needs, and adding the columns a second time would throw. CurrentLeng
 * comes from the "CurrentLeng" user setting.
 */
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.IO;
using System.Reflection;

namespace BarcodeReader
{
    class MainFunction
    {
        #region GreateTranslateTable
        /// <summary>
        /// Owns TblTranslate. Its name "trans" becomes the root element when ReadXml and WriteXml
        /// use the translation file.
        /// </summary>
        static DataSet Trans = new DataSet();
        static DataTable TblTranslate = new DataTable();
        /// <summary>
        /// Compared as a string with the names of the Lenguage values, such as "Russian". Any other
        /// value, including "", makes GetTranslate return the key unchanged.
        /// </summary>
        public static string CurrentLeng = "";
        public static void GreateTranslateTable()
        {
            Trans.DataSetName = "trans";

            TblTranslate.TableName = "translate";
            TblTranslate.Columns.Add("keyname", Type.GetType("System.String"));
            TblTranslate.Columns.Add("lvname", Type.GetType("System.String"));
            TblTranslate.Columns.Add("runame", Type.GetType("System.String"));

            // The key column is the primary key, so Rows.Find in GetTranslate can look rows up by
            // it.
            TblTranslate.PrimaryKey = new DataColumn[] { TblTranslate.Columns["keyname"] };
            Trans.Tables.Add(TblTranslate);
            TblTranslate.Rows.Clear();

            CurrentLeng = MainFunction.GetUserSetings("CurrentLeng");

            string NameFile = MainFunction.GetFileNameTranslateTable();
            // A missing or zero-length file leaves the table empty. The length check keeps ReadXml
            // from parsing an empty document.
            if (File.Exists(NameFile))
            {
                FileStream fs_read = File.OpenRead(NameFile);
                if (fs_read.Length > 0)
                {
                    // IgnoreSchema loads only the "translate" rows whose elements match the three
                    // columns defined above.
                    Trans.ReadXml(NameFile, XmlReadMode.IgnoreSchema);
                }
                fs_read.Dispose();
            }
            
        }
        #endregion
        /// <summary>
        /// Returns the text for the current language, and falls back to KeyName when that text is
        /// empty or the language is English or unknown. A key that is not in the table gets a new
        /// row with empty translations, and the whole table is saved. Translation files therefore
        /// collect every key the interface asks for. Later calls with the same key find that row
        /// and do not write again.
        /// </summary>
        public static string GetTranslate(string KeyName)
        {
            if (!String.IsNullOrEmpty(KeyName) && TblTranslate != null)
            {
                DataRow r = TblTranslate.Rows.Find(KeyName);
                if (r != null)
                {
                    // Example: with CurrentLeng "Russian" and an empty runame, none of the returns
                    // here fire, and KeyName comes back from the final return.
                    if (CurrentLeng == Lenguage.Latvian.ToString() && !String.IsNullOrEmpty(r["lvname"].ToString()))
                        return r["lvname"].ToString();
                    if (CurrentLeng == Lenguage.Russian.ToString() && !String.IsNullOrEmpty(r["runame"].ToString()))
                        return r["runame"].ToString();
                    if (CurrentLeng == Lenguage.English.ToString())
                        return KeyName;
                }
                else
                {
                    // Если не найден - добавляем строку
                    DataRow NewRow;
                    NewRow = TblTranslate.NewRow();
                    NewRow["keyname"] = KeyName;
                    TblTranslate.Rows.Add(NewRow);
                    Trans.WriteXml(MainFunction.GetFileNameTranslateTable());
                }
            }
            return KeyName;
        }
        /// <summary>
        /// Получить путь к приложению
        /// </summary>
        public static string GetApplicationPath()
        {
            // CodeBase is a URI. LocalPath turns it into a file-system path, and the folder part
            // gets a trailing separator so callers can append a file name directly.
            string FileName = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
            FileName = FileName + System.IO.Path.DirectorySeparatorChar;
            FileName = FileName.Replace("file:\\", "");
            return FileName;
        }
        /// <summary>
        /// Получить настройки из файла
        /// </summary>
        public static void GetSettings(ref String IpAdress, ref String RowMask, ref String RowSeparator, ref String Note)
        {
            string StringFile = FileToString(GetApplicationPath() + "settings.txt");
            if (!String.IsNullOrEmpty(StringFile))
            {
                IpAdress = ""; RowMask = ""; RowSeparator = ""; 
                while ((StringFile.Contains("IpAdress=") || StringFile.Contains("Row mask=") || StringFile.Contains("Note=")) ||
                    StringFile.Contains("Row separator="))
                {
                    string StringLine = "";
                    // The text is cut at the first newline only while one of the three other keys
                    // is still ahead. Otherwise the rest of the text is treated as one line.
                    if (StringFile.Contains(Environment.NewLine) && (StringFile.Contains("IpAdress=") || StringFile.Contains("Row mask=") || StringFile.Contains("Note=")))
                        StringLine = StringFile.Substring(0, StringFile.IndexOf(Environment.NewLine));
                    else
                        StringLine = StringFile;
                    
                    if(StringLine.Contains("IpAdress="))
                        IpAdress = StringLine.Replace("IpAdress=", "");
                    if (StringLine.Contains("Row mask="))
                        RowMask = StringLine.Replace("Row mask=", "");
                    if (StringLine.Contains("Note="))
                        Note = StringLine.Replace("Note=", "");
                    if (StringLine.Contains("Row separator="))
                        RowSeparator = StringLine.Replace("Row separator=", "");

                    // Drops the handled line and its newline, or all remaining text. The loop
                    // stops once no key marker is left.
                    StringFile = StringFile.Remove(0, StringFile.Contains(Environment.NewLine) ? StringFile.IndexOf(Environment.NewLine) + Environment.NewLine.Length : StringFile.Length);
                }
            }
        }
        /// <summary>
        /// Replaces the file with Data. ASCII encoding turns any character above 127 into '?'.
        /// </summary>
        public static void StringToFile(string Data, string FileName)
        {
            string FilePath = FileName;
            FileInfo info = new FileInfo(FilePath);

            if (info.Exists)
                info.Delete();

            FileStream streamWrite = new FileStream(FilePath, FileMode.CreateNew);
            streamWrite.Seek(0, SeekOrigin.Begin);                       
            Byte[] info2 = Encoding.ASCII.GetBytes(Data);
            streamWrite.Write(info2, 0, info2.Length);
            streamWrite.Flush(); streamWrite.Close();    
        }
        /// <summary>
        /// Поиск информации о товаре по штрих-коду
        /// </summary>
        public static DataRow GetProductByBarcode(DataRow r, String Barcode)
        {
            Int64 lBarcode = 0;
            try
            {
                lBarcode = Convert.ToInt64(Barcode);
            }
            catch
            {
                return null;
            }

            #region  Поиск
            String FileName = MainFunction.GetFileNameProductsTable();
            if (!File.Exists(FileName))
            {
                return null;
            }
            
            int fileRowSize = 320;int ClassRowSize = 160;
            long MinPosition = 0;long MaxPosition = 0;long FindPosition = 0;
            string RowFileString = "";string BarcodeFile = "";
           
            FileStream fs = new FileStream(FileName, FileMode.Open);
            long fileSizeByte = fs.Length;
            // Number of records. Example: three records take 3*320 + 2*4 = 968 bytes, and
            // (968+4)/324 = 3, with indexes 0 to 2.
            MaxPosition = (fileSizeByte + 4) / (fileRowSize + 4);

            FindPosition = MaxPosition / 2;
            // MaxPosition of 0 or 1 means the file is empty or holds only the header.
            if (FindPosition == MinPosition) { fs.Close(); return null; } // no rows after the header row
            while (true)
            {
                // Начало строки
                fs.Seek(FindPosition * (fileRowSize + 4) - 30, SeekOrigin.Begin);
                byte[] fileByteBuffer = new byte[fileRowSize + 60];
                fs.Read(fileByteBuffer, 0, fileRowSize + 60);
                RowFileString = Encoding.Unicode.GetString(fileByteBuffer, 0, fileByteBuffer.Length);
                RowFileString = RowFileString.Substring(RowFileString.IndexOf("\r\n") + 2, ClassRowSize);

                // Field layout in characters: 0-49 id, 50-69 barcode, 70-119 name, 120-129 price,
                // 130-159 Lefts. Barcodes are compared as numbers, so leading zeros and padding do
                // not matter.
                BarcodeFile = RowFileString.Substring(50, 20).Trim();
                if (lBarcode == Convert.ToInt64(BarcodeFile))
                {
                    fs.Close(); 
                    r["productid"] = RowFileString.Substring(0, 50).Trim();
                    r["productname"] = RowFileString.Substring(70, 50).Trim();
                    r["productprice"] = RowFileString.Substring(120, 10).Trim();
                    r["Lefts"] = RowFileString.Substring(130, 30).Trim();
                    // The file's creation time is formatted as hours:minutes
                    // day.month.two-digit-year.
                    r["DateOfCreation"] = File.GetCreationTime(MainFunction.GetFileNameProductsTable()).ToString("HH:mm dd.MM.yy");
                    return r;
                }
                else
                {
                    if (lBarcode < Convert.ToInt64(BarcodeFile))
                    {
                        MaxPosition = FindPosition;
                        FindPosition = MinPosition + (MaxPosition - MinPosition) / 2;
                    }
                    else
                    {
                        MinPosition = FindPosition;
                        FindPosition += (MaxPosition - FindPosition) / 2;
                    }

                    // The search stops when the range can no longer shrink. Example with
                    // MaxPosition 3: FindPosition is 1. If the target is larger, Min becomes 1 and
                    // Find becomes 2. If it is still larger, Min becomes 2 and Find stays 2, so
                    // the method returns null. The header at index 0 is never compared.
                    if ((MinPosition == FindPosition) || (FindPosition == MaxPosition))
                    {
                        fs.Close();
                        return null;
                    }
                }
            }

            #endregion
        }
        public static string GetFileNameProductsTable()
        {
            return MainFunction.GetApplicationPath() + "produts.txt";
        }
        public static string GetFileNameClientsTable()
        {
            return MainFunction.GetApplicationPath() + "Clients.xml";
        }
        public static string GetFileNameSubClientsTable()
        {
            return MainFunction.GetApplicationPath() + "SubClients.xml";
        }
        public static string GetFileNameDepartmentTable()
        {
            return MainFunction.GetApplicationPath() + "department.xml";
        }
        public static string GetFileNameTranslateTable()
        {
            return MainFunction.GetApplicationPath() + "translate.xml";
        }
        public static string GetFileNameAgentsTable()
        {
            return MainFunction.GetApplicationPath() + "Agents.xml";
        }
        public static string GetFileDocumentTypesTable()
        {
            return MainFunction.GetApplicationPath() + "DocumentTypes.xml";
        }
        public static string GetFileUserSettings()
        {
            return MainFunction.GetApplicationPath() + "UserSettings.txt";
        }
        /// <summary>
        /// Appends Data as ASCII and creates the file when it does not exist.
        /// </summary>
        public static void StringToFileAppend(string Data, string FileName)
        {
            string FilePath = FileName;
            FileInfo info = new FileInfo(FilePath);

            FileStream streamWrite;
            if (info.Exists)
                streamWrite = new FileStream(FilePath, FileMode.Append);
            else
                streamWrite = new FileStream(FilePath, FileMode.CreateNew);

            streamWrite.Seek(streamWrite.Length, SeekOrigin.Begin);
            Byte[] info2 = Encoding.ASCII.GetBytes(Data);
            streamWrite.Write(info2, 0, info2.Length);
            streamWrite.Flush(); streamWrite.Close();
        }
        /// <summary>
        /// Returns null for a missing file, otherwise the whole content decoded as ASCII, with
        /// bytes above 127 becoming '?'.
        /// </summary>
        public static string FileToString(string FileName)
        {
            string FilePath = FileName;
            FileInfo info = new FileInfo(FilePath);

            if (!info.Exists)
            {
                return null;
            }
            FileStream streamRead = new FileStream(FilePath, FileMode.Open);
            streamRead.Seek(0, SeekOrigin.Begin);
            Byte[] info2 = new Byte[streamRead.Length];
            streamRead.Read(info2, 0, Convert.ToInt32(streamRead.Length));
            string data = Encoding.ASCII.GetString(info2, 0, info2.Length);
            streamRead.Close();

            return data;
        }
        /// <summary>
        /// Returns the Value of the first row whose keyname equals KeyName. It returns "" when the
        /// file is missing or empty or the key is absent. The table and dataset names match the XML
        /// that SaveUserSetings writes.
        /// </summary>
        public static string GetUserSetings(string KeyName)
        {
            string UserSetting = "";

            DataSet set = new DataSet();
            DataTable table = new DataTable();
            set.DataSetName = "data";
            table.TableName = "usersettings";
            table.Columns.Add("keyname", Type.GetType("System.String"));
            table.Columns.Add("Value", Type.GetType("System.String"));
            set.Tables.Add(table);
            table.Rows.Clear();

            if (File.Exists(MainFunction.GetFileUserSettings()))
            {
                FileStream fs_read = File.OpenRead(MainFunction.GetFileUserSettings());
                if (fs_read.Length > 0)
                {
                    set.ReadXml(MainFunction.GetFileUserSettings(), XmlReadMode.IgnoreSchema); 
                }
                fs_read.Dispose();

                if (table.Rows.Count > 0)
                {
                    // Single quotes are doubled for the Select filter, so a key like O'Neil
                    // becomes 'O''Neil'. A null key is searched as "".
                    DataRow[] rows = table.Select("keyname = '" + (KeyName ?? "").Replace("'", "''") + "'");
                    if (rows != null && rows.Length > 0)
                        return rows[0]["Value"].ToString();
                }
            }

            return UserSetting;
        }
        /// <summary>
        /// Read-modify-write of the whole settings file. It loads the existing rows into the same
        /// schema, updates the first row with a matching key or adds a new one, then rewrites the
        /// file. Every path, including a missing or empty file, ends with exactly one row for
        /// KeyName holding Value.
        /// </summary>
        public static void SaveUserSetings(string KeyName, string Value)
        {
            
            DataSet set = new DataSet();
            DataTable table = new DataTable();
            set.DataSetName = "data";
            table.TableName = "usersettings";
            table.Columns.Add("keyname", Type.GetType("System.String"));
            table.Columns.Add("Value", Type.GetType("System.String"));
            set.Tables.Add(table);
            table.Rows.Clear();

            if (File.Exists(MainFunction.GetFileUserSettings()))
            {
                FileStream fs_read = File.OpenRead(MainFunction.GetFileUserSettings());
                if (fs_read.Length > 0)
                {
                    set.ReadXml(MainFunction.GetFileUserSettings(), XmlReadMode.IgnoreSchema);
                }
                fs_read.Dispose(); 
                
                if (table.Rows.Count > 0)
                {
                    DataRow[] rows = table.Select("keyname = '" + (KeyName ?? "").Replace("'", "''") + "'");
                    if (rows != null && rows.Length > 0)
                    {
                        rows[0]["Value"] = Value;
                    }
                    else
                    {
                        DataRow Newrow = table.NewRow();
                        Newrow["keyname"] = KeyName; Newrow["Value"] = Value;
                        table.Rows.Add(Newrow);
                    }
                }
                else
                {
                    DataRow Newrow = table.NewRow();
                    Newrow["keyname"] = KeyName; Newrow["Value"] = Value;
                    table.Rows.Add(Newrow);
                }

                // GetXml writes rows without a schema, which GetUserSetings reads back with
                // IgnoreSchema.
                MainFunction.StringToFile(set.GetXml(), MainFunction.GetFileUserSettings());
            }
            else
            {
                DataRow Newrow = table.NewRow();
                Newrow["keyname"] = KeyName; Newrow["Value"] = Value;
                table.Rows.Add(Newrow);
                MainFunction.StringToFile(set.GetXml(), MainFunction.GetFileUserSettings());
            }
        }
        /// <summary>
        /// These value names are the strings that CurrentLeng is compared with in GetTranslate.
        /// </summary>
        public enum Lenguage{Latvian, Russian, English};
        
    }
}
