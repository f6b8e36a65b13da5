/*
 * Start window of the client. It builds an in-memory DataSet with tables for products, inventory,
 * departments, clients, subclients, agents and document types, and fills the lookup tables from
 * local XML files on load. It refreshes them by downloading XML over HTTP from the configured
 * server. The numbered buttons, the Close menu item and digit keys 0 to 7 all lead to the same
 * handlers. The chosen department and agent GUIDs are restored from user settings on load, handed
 * by ref to other windows, and saved when the form closes. Uploads send Result.txt and the .wd
 * files in the Data folder to the server in Base64 chunks that share one session key, then copy
 * them to BackUp, and a one-minute timer shows whether the server answers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Data;
using System.Net;

namespace BarcodeReader
{
	/// <summary>
	/// The form holds the shared tables and the current selection for the whole run, so the other
	/// windows receive them as arguments rather than owning their own copies.
	/// </summary>
	public class StartFormWND : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.Button button5;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button6;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button buttonConnect;
		private System.Windows.Forms.Label labelStatus;
		/// <summary>
		/// The timer is enabled in InitializeComponent with a 60000 ms interval, so it ticks once a
		/// minute from construction. A Windows Forms timer ticks on the UI thread, so each status
		/// request holds the window until it returns or fails.
		/// </summary>
		private System.Windows.Forms.Timer timerStatus;
		/// <summary>
		/// Releases only the designer container. The DataSet and tables are not part of it and are
		/// disposed in StartFormWND_Closing instead.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls. Each numbered caption matches the digit key that
		/// StartFormWND_KeyDown maps to the same handler. StartFormWND_Load later swaps the
		/// captions for translations, so changing a caption here also changes the text that is
		/// looked up for translation.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.button2 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.labelStatus = new System.Windows.Forms.Label();
			this.buttonConnect = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.button6 = new System.Windows.Forms.Button();
			this.button5 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.button4 = new System.Windows.Forms.Button();
			this.timerStatus = new System.Windows.Forms.Timer();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "0. Close";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(25, 22);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(197, 24);
			this.button2.TabIndex = 1;
			this.button2.Text = "1. Make inventory";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button3
			// 
			this.button3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.button3.Location = new System.Drawing.Point(25, 173);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(197, 24);
			this.button3.TabIndex = 6;
			this.button3.Text = "6. Settings";
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.labelStatus);
			this.panel1.Controls.Add(this.buttonConnect);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.button6);
			this.panel1.Controls.Add(this.button5);
			this.panel1.Controls.Add(this.button1);
			this.panel1.Controls.Add(this.button4);
			this.panel1.Controls.Add(this.button2);
			this.panel1.Controls.Add(this.button3);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(240, 294);
			// 
			// labelStatus
			// 
			this.labelStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.labelStatus.Location = new System.Drawing.Point(138, 277);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(100, 15);
			this.labelStatus.Text = "STATUS";
			this.labelStatus.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.labelStatus.Visible = false;
			// 
			// buttonConnect
			// 
			this.buttonConnect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonConnect.Location = new System.Drawing.Point(25, 203);
			this.buttonConnect.Name = "buttonConnect";
			this.buttonConnect.Size = new System.Drawing.Size(197, 24);
			this.buttonConnect.TabIndex = 7;
			this.buttonConnect.Text = "7. Check connection";
			this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(58, 251);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(123, 25);
			this.label1.Text = "ЖЖЖ hdhdh āāāĀĀĀ";
			this.label1.Visible = false;
			// 
			// button6
			// 
			this.button6.Location = new System.Drawing.Point(25, 53);
			this.button6.Name = "button6";
			this.button6.Size = new System.Drawing.Size(197, 24);
			this.button6.TabIndex = 2;
			this.button6.Text = "2. Make documents";
			this.button6.Click += new System.EventHandler(this.button6_Click);
			// 
			// button5
			// 
			this.button5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.button5.Location = new System.Drawing.Point(25, 143);
			this.button5.Name = "button5";
			this.button5.Size = new System.Drawing.Size(197, 24);
			this.button5.TabIndex = 5;
			this.button5.Text = "5. Select work settings";
			this.button5.Click += new System.EventHandler(this.button5_Click);
			// 
			// button1
			// 
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.button1.Location = new System.Drawing.Point(25, 83);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(197, 24);
			this.button1.TabIndex = 3;
			this.button1.Text = "3. Upload data";
			this.button1.Click += new System.EventHandler(this.button1_Click_1);
			// 
			// button4
			// 
			this.button4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.button4.Location = new System.Drawing.Point(25, 113);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(197, 24);
			this.button4.TabIndex = 4;
			this.button4.Text = "4. Load data from database";
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// timerStatus
			// 
			this.timerStatus.Enabled = true;
			this.timerStatus.Interval = 60000;
			this.timerStatus.Tick += new System.EventHandler(this.timerStatus_Tick);
			// 
			// StartFormWND
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Controls.Add(this.panel1);
			this.KeyPreview = true;
			this.Location = new System.Drawing.Point(0, 0);
			this.Menu = this.mainMenu1;
			this.Name = "StartFormWND";
			this.Text = "Contoso Scanner";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.StartFormWND_Load);
			this.Closed += new System.EventHandler(this.StartFormWND_Closed);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.StartFormWND_Closing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.StartFormWND_KeyDown);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		/// <summary>
		/// Nothing in InitializeComponent adds a component to this container, so it stays null and
		/// Dispose skips it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Owns the seven tables once StartFormWND_Load adds them. ReadXml on this set puts each
		/// XML element into the table whose TableName matches it, so the table names set in Load
		/// decide where file data ends up.
		/// </summary>
		public System.Data.DataSet DataSet1 = new System.Data.DataSet();
		/// <summary>
		/// Products for the selected department. The table is passed by ref to InventoryWND.ff and
		/// as a plain argument to DocumentsWND.ff, and its price, amount and Lefts columns are
		/// Decimal.
		/// </summary>
		public System.Data.DataTable TblProducts = new System.Data.DataTable();
		/// <summary>
		/// Inventory rows with departmentid, barcode and amount columns. In this form it is only
		/// cleared and disposed on closing.
		/// </summary>
		public System.Data.DataTable TblInventoryList = new System.Data.DataTable();
		/// <summary>
		/// Maps department ids to names and codes. ShowInventory searches it by DepartmentId to
		/// find the code.
		/// </summary>
		public System.Data.DataTable TblDepartmentList = new System.Data.DataTable();
		public System.Data.DataTable TblClientsList = new System.Data.DataTable();
		public System.Data.DataTable TblSubClientsList = new System.Data.DataTable();
		public System.Data.DataTable TblAgentList = new System.Data.DataTable();
		public System.Data.DataTable TblDocumentTypesList = new System.Data.DataTable();
		private string IpAdress = "";
		/// <summary>
		/// Row layout text from the settings. This form only checks whether it contains epartment,
		/// which decides whether inventory needs a department code.
		/// </summary>
		private string RowMask = "";
		private string RowSeparator = "";
        /// <summary>
        /// Sent URL-escaped as the note parameter with every upload chunk.
        /// </summary>
        private string Note = "";
        /// <summary>
        /// Selected department. The default Guid() value means none is selected, which blocks
        /// department-filtered inventory, the product download and document creation.
        /// </summary>
        Guid DepartmentId = new Guid();
        /// <summary>
        /// Selected agent. The default value leaves AgentCode empty when documents are opened.
        /// </summary>
        Guid AgentID = new Guid();


		public StartFormWND()
		{
			InitializeComponent();
		}

		private void button1_Click(object sender, System.EventArgs e) // Exit
		{
			this.Close();		
		}

		/// <summary>
		/// Button 1 follows the same path as key 1.
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e) // FindProductWND
		{
            ShowInventory();
		}

		/// <summary>
		/// Opens inventory through InventoryWND.ff. When the row mask mentions a department, it
		/// first requires a selected department and resolves that department's code from
		/// TblDepartmentList.
		/// </summary>
		private void ShowInventory()
		{
            // Contains is case-sensitive. Leaving out the first letter makes both Department and
            // department match, while DEPARTMENT does not.
            bool useFilterWithDeparentCode = RowMask.Contains("epartment");

            if (useFilterWithDeparentCode == true)
            {
                string departmentCode = "";

                // If no department is chosen, inventory is not opened and a translated warning is
                // shown instead.
                if (this.DepartmentId != new Guid())
                {
                    DataRow[] departmentLines = TblDepartmentList.Select("DepartmentId = '" + DepartmentId.ToString() + "'");
                    if (departmentLines != null && departmentLines.Length > 0)
                    {
                        // Takes the code from the first matching row whose departmentcode is not
                        // null. If no row matches, the code stays empty but inventory still opens.
                        foreach (DataRow departmentrow in departmentLines)
                        {
                            if (departmentrow["departmentcode"] != null)
                            {
                                departmentCode = departmentrow["departmentcode"].ToString();
                                break;
                            }
                        }
                    }

                    // Passes the products table by ref, together with the mask, separator,
                    // resolved code and department id.
                    InventoryWND.ff(ref TblProducts, RowMask, RowSeparator, departmentCode, this.DepartmentId);
                }
                else
                {
                    MessageBox.Show(MainFunction.GetTranslate("Please select department"), MainFunction.GetTranslate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
            }
            else
            {
                // With no department in the mask, the code is empty and DepartmentId is passed
                // whatever its value.
                InventoryWND.ff(ref TblProducts, RowMask, RowSeparator, "", this.DepartmentId);
            }
		}

		/// <summary>
		/// Menu item 0 closes the form, which raises Closing and then Closed, where the selection
		/// is saved.
		/// </summary>
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// KeyPreview is set, so digit keys reach this handler even while a button has focus. Each
		/// digit calls the handler of its numbered button and returns, and all other keys are
		/// ignored. The handlers receive a null EventArgs, so none of them may read e.
		/// </summary>
		private void StartFormWND_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.D1) // Make inventory
			{
				ShowInventory();
				return;
			}

			if (e.KeyCode == Keys.D2) // Make documents
			{
				button6_Click(button6, null);
				return;
			}

			if (e.KeyCode == Keys.D3) // Upload result
			{
				button1_Click_1(button1, null);
				return;
			}

			if (e.KeyCode == Keys.D4) // Load data from database
			{
				button4_Click(button4, null);
				return;
			}

			if (e.KeyCode == Keys.D5) // Select work settings
			{
				button5_Click(button5, null);
				return;
			}

			if (e.KeyCode == Keys.D7) //Check connection
			{
				buttonConnect_Click(button5, null);
				return;
			}

			if (e.KeyCode == Keys.D6) // Settings
			{
				button3_Click(button3, null);
				return;
			}

			if (e.KeyCode == Keys.D0) // Exit
			{
				this.Close();
				return;
			}
		}

		/// <summary>
		/// The order matters here. The translation table must exist before any GetTranslate call,
		/// and the table columns must exist and be added to DataSet1 before the files are read.
		/// ReadXml with IgnoreSchema fills only tables and columns that already exist and drops
		/// everything else.
		/// </summary>
		private void StartFormWND_Load(object sender, System.EventArgs e)
		{
			//FAST TRANSLATE
			MainFunction.GreateTranslateTable();
			// Each caption is replaced by its translation, using the designer text as the key.
			label1.Text = MainFunction.GetTranslate(label1.Text);
			button1.Text = MainFunction.GetTranslate(button1.Text);
			button2.Text = MainFunction.GetTranslate(button2.Text);
			button3.Text = MainFunction.GetTranslate(button3.Text);
			button4.Text = MainFunction.GetTranslate(button4.Text);
			button5.Text = MainFunction.GetTranslate(button5.Text);
			button6.Text = MainFunction.GetTranslate(button6.Text);
			buttonConnect.Text = MainFunction.GetTranslate(buttonConnect.Text);
			menuItem1.Text = MainFunction.GetTranslate(menuItem1.Text);

			//DATA SET
			DataSet1.DataSetName = "data";
			// These names must equal the element names in the XML files, because ReadXml uses them
			// to choose the target table.
			TblProducts.TableName = "products";
			TblInventoryList.TableName = "inventorylist";
			TblDepartmentList.TableName = "departmentlist";
			TblClientsList.TableName = "clients";
			TblSubClientsList.TableName = "subclients";
			TblAgentList.TableName = "agents";
			TblDocumentTypesList.TableName = "documenttypes";

			// All identifiers are stored as strings, including GUIDs, so filters such as the one
			// in ShowInventory compare against Guid.ToString text.
			TblProducts.Columns.Add("productid", System.Type.GetType("System.String"));
			TblProducts.Columns.Add("barcode", System.Type.GetType("System.String"));
			TblProducts.Columns.Add("productname", System.Type.GetType("System.String"));
			TblProducts.Columns.Add("productprice", System.Type.GetType("System.Decimal"));
			TblProducts.Columns.Add("amount", System.Type.GetType("System.Decimal"));
			TblProducts.Columns.Add("Lefts", System.Type.GetType("System.Decimal"));
			TblProducts.Columns.Add("DateOfCreation", System.Type.GetType("System.String"));
			DataSet1.Tables.Add(TblProducts);

			TblInventoryList.Columns.Add("departmentid", System.Type.GetType("System.String"));
			TblInventoryList.Columns.Add("barcode", System.Type.GetType("System.String"));
			TblInventoryList.Columns.Add("amount", System.Type.GetType("System.Decimal"));
			DataSet1.Tables.Add(TblInventoryList);

			TblDepartmentList.Columns.Add("departmentid", System.Type.GetType("System.String"));
			TblDepartmentList.Columns.Add("departmentname", System.Type.GetType("System.String"));
			TblDepartmentList.Columns.Add("departmentcode", System.Type.GetType("System.String"));
			DataSet1.Tables.Add(TblDepartmentList);

			TblClientsList.Columns.Add("ClientID", System.Type.GetType("System.String"));
			TblClientsList.Columns.Add("ClientCode", System.Type.GetType("System.String"));
			TblClientsList.Columns.Add("SortClientCode", System.Type.GetType("System.String"));
			TblClientsList.Columns.Add("ClientName", System.Type.GetType("System.String"));
			TblClientsList.Columns.Add("ClientVATNum", System.Type.GetType("System.String"));
			DataSet1.Tables.Add(TblClientsList);

			TblSubClientsList.Columns.Add("SubClientId", System.Type.GetType("System.String"));
			TblSubClientsList.Columns.Add("SubClientCode", System.Type.GetType("System.String"));
			TblSubClientsList.Columns.Add("SortSubClientCode", System.Type.GetType("System.String"));
			TblSubClientsList.Columns.Add("SubClientName", System.Type.GetType("System.String"));
			TblSubClientsList.Columns.Add("ClientID", System.Type.GetType("System.String"));
			DataSet1.Tables.Add(TblSubClientsList);

			TblAgentList.Columns.Add("AgentID", System.Type.GetType("System.String"));
			TblAgentList.Columns.Add("AgentCode", System.Type.GetType("System.String"));
			TblAgentList.Columns.Add("SortAgentCode", System.Type.GetType("System.String"));
			TblAgentList.Columns.Add("AgentName", System.Type.GetType("System.String"));
			TblAgentList.Columns.Add("AgentLastName", System.Type.GetType("System.String"));
			DataSet1.Tables.Add(TblAgentList);

			TblDocumentTypesList.Columns.Add("dtid", System.Type.GetType("System.String"));
			TblDocumentTypesList.Columns.Add("DtCode", System.Type.GetType("System.String"));
			TblDocumentTypesList.Columns.Add("DtName", System.Type.GetType("System.String"));
			DataSet1.Tables.Add(TblDocumentTypesList);

			//LOAD FROM FILES
			TblProducts.Rows.Clear();

			// Each table is cleared before its file is read, because ReadXml adds rows to what is
			// already there. Products are cleared above but not loaded from a file at start-up.
			TblDocumentTypesList.Rows.Clear();
			LoadTableFromFile(MainFunction.GetFileDocumentTypesTable());

			TblAgentList.Rows.Clear();
			LoadTableFromFile(MainFunction.GetFileNameAgentsTable());

			TblClientsList.Rows.Clear();
			LoadTableFromFile(MainFunction.GetFileNameClientsTable());

			TblSubClientsList.Rows.Clear();
			LoadTableFromFile(MainFunction.GetFileNameSubClientsTable());

			TblDepartmentList.Rows.Clear();
			LoadTableFromFile(MainFunction.GetFileNameDepartmentTable());

			//SETTINGS
			MainFunction.GetSettings(ref IpAdress, ref RowMask, ref RowSeparator, ref Note);

			//DEPARTMENT ID
			string UserSetingsDepartmentID = MainFunction.GetUserSetings("DepartmentId");
			// An empty setting keeps the default Guid, which means nothing is selected. Text that
			// is not in GUID format makes new Guid throw here, and Load has no catch around it.
			if(UserSetingsDepartmentID != "") DepartmentId = new Guid(UserSetingsDepartmentID);

			//AGENT ID
			string UserSetingsAgentID = MainFunction.GetUserSetings("AgentID");
			// The same rule applies to the agent: an empty value leaves AgentID unset.
			if(UserSetingsAgentID != "") AgentID = new Guid(UserSetingsAgentID);
		}

		/// <summary>
		/// Reads one XML file into DataSet1. A missing file is skipped silently. A zero-length file
		/// is opened and closed without being parsed, so an empty download leaves its table empty
		/// instead of raising an XML error. Any exception is shown in a message box and the cursor
		/// is reset.
		/// </summary>
		private void LoadTableFromFile(string FileName)
		{
			if(File.Exists(FileName))
			{
				Cursor.Current = Cursors.WaitCursor;
				Cursor.Show();
					
				try
				{
					// The stream is opened only to read Length. ReadXml then opens the file again
					// by its name.
					FileStream sr = File.OpenRead(FileName);

					if(sr.Length > 0) 
					{
						DataSet1.ReadXml(FileName, System.Data.XmlReadMode.IgnoreSchema );
					}
						
					sr.Dispose();
				}
				catch(Exception e)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(e.Message);
				}

				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// SettingsWND.ff gets the host, mask, separator and note by ref. Any value it assigns is
		/// used by the next request or inventory call from this form.
		/// </summary>
		private void button3_Click(object sender, System.EventArgs e) // Settings
		{
            SettingsWND.ff(ref IpAdress, ref RowMask, ref RowSeparator, ref Note);
		}

		/// <summary>
		/// Downloads, in order, departments, products (only when a department is chosen), clients,
		/// subclients, agents and document types. Each section has its own try, so a failure shows
		/// its message and the next section still runs. Each response is copied in 102400-byte (100
		/// KiB) reads into a local file before it is parsed.
		/// </summary>
		private void button4_Click(object sender, System.EventArgs e) // Load data from devise
		{
			Cursor.Current = Cursors.WaitCursor;
			Cursor.Show();

			//DEPARTMENT FILE
			try 
			{
                TblDepartmentList.Rows.Clear();
                
                // A non-success HTTP status makes GetResponse throw a WebException, which lands in
                // this section's catch with the table already cleared.
                HttpWebRequest HttppWebReq = (HttpWebRequest)WebRequest.Create("http://" + IpAdress + "/Warehouse_ExternalDeviceWorker.Start/department.xml");
                HttpWebResponse HttppWebResponse = (HttpWebResponse)HttppWebReq.GetResponse();
                Stream response = HttppWebResponse.GetResponseStream();

                // The old file is deleted first because FileMode.CreateNew throws when the file
                // already exists.
                if (File.Exists(MainFunction.GetApplicationPath() + "department.xml")) File.Delete(MainFunction.GetApplicationPath() + "department.xml");
                FileStream TempFile = new FileStream(MainFunction.GetApplicationPath() + "department.xml", FileMode.CreateNew);
                byte[] buffer = new byte[102400];
                int c;
                // Read returns the number of bytes read, up to 102400, and 0 at the end of the
                // stream, which ends the loop. Writing c bytes rather than the full buffer keeps a
                // short last read from adding leftover bytes.
                while ((c = response.Read(buffer, 0, 102400)) > 0)
                {
                    TempFile.Write(buffer, 0, c);
                }
                response.Dispose();
                TempFile.Flush();
                TempFile.Close();

                TblDepartmentList.Rows.Clear();
                // Departments are read straight into TblDepartmentList rather than through
                // DataSet1 like the other tables.
                TblDepartmentList.ReadXml(MainFunction.GetApplicationPath() + "department.xml");

                Cursor.Current = Cursors.Default;
                MessageBox.Show(MainFunction.GetTranslate("Load department complete successfully"), MainFunction.GetTranslate("Message"), MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
			}
			catch (Exception z)
			{
				Cursor.Current = Cursors.Default;
				MessageBox.Show(z.Message);
			}

			//Products
			if (this.DepartmentId != new Guid())
			{
				Cursor.Current = Cursors.WaitCursor;
				Cursor.Show();

				try
				{
					TblProducts.Rows.Clear();
					// The department GUID goes in the dep query parameter, so the server is asked
					// only for that department's products. The response is stored at the products
					// file path given by MainFunction.
					HttpWebRequest HttppWebReqProducts = (HttpWebRequest)WebRequest.Create("http://" + IpAdress + "/Warehouse_ExternalDeviceWorker.Start/products.xml?dep=" + this.DepartmentId.ToString());
					HttpWebResponse HttppWebResponseProducts = (HttpWebResponse)HttppWebReqProducts.GetResponse();
					Stream responseProducts = HttppWebResponseProducts.GetResponseStream();

					if (File.Exists(MainFunction.GetFileNameProductsTable())) File.Delete(MainFunction.GetFileNameProductsTable());
					FileStream TempFileProducts = new FileStream(MainFunction.GetFileNameProductsTable(), FileMode.CreateNew);
					byte[] bufferProducts = new byte[102400];
					int cProducts;
					while ((cProducts = responseProducts.Read(bufferProducts, 0, 102400)) > 0)
					{
						TempFileProducts.Write(bufferProducts, 0, cProducts);
					}
					responseProducts.Dispose();
					TempFileProducts.Flush();
					TempFileProducts.Close();

					MessageBox.Show(MainFunction.GetTranslate("Load products complete successfully"), MainFunction.GetTranslate("Message"), MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
				}
				catch (Exception z)
				{
					MessageBox.Show(z.Message);
					Cursor.Current = Cursors.Default;
				}
			}
			else
			{
				// Without a department the product step is skipped, and the sections after it
				// still run.
				MessageBox.Show(MainFunction.GetTranslate("Products are not loaded !!! Please select department"), MainFunction.GetTranslate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}

			//Clients
			Cursor.Current = Cursors.WaitCursor;
			Cursor.Show();

			try
			{
				TblProducts.Rows.Clear();
                HttpWebRequest HttppWebReq1 = (HttpWebRequest)WebRequest.Create("http://" + IpAdress + "/Warehouse_ExternalDeviceWorker.Start/Clients.xml");
                HttpWebResponse HttppWebResponse1 = (HttpWebResponse)HttppWebReq1.GetResponse();
                Stream response1 = HttppWebResponse1.GetResponseStream();
				
                if (File.Exists(MainFunction.GetFileNameClientsTable())) File.Delete(MainFunction.GetFileNameClientsTable());
                FileStream TempFile1 = new FileStream(MainFunction.GetFileNameClientsTable(), FileMode.CreateNew);
                byte[] buffer1 = new byte[102400];
                int c1;
                while ((c1 = response1.Read(buffer1, 0, 102400)) > 0)
                {
                    TempFile1.Write(buffer1, 0, c1);
                }
                response1.Dispose();
                TempFile1.Flush();
                TempFile1.Close();
				
				//Reload table
				TblClientsList.Rows.Clear();
				// Clients are reread through DataSet1, so the element name routes the rows into
				// TblClientsList just as at start-up.
				DataSet1.ReadXml(MainFunction.GetFileNameClientsTable(), System.Data.XmlReadMode.IgnoreSchema );

				Cursor.Current = Cursors.Default;
				MessageBox.Show(MainFunction.GetTranslate("Load clients complete successfully"), MainFunction.GetTranslate("Message"), MessageBoxButtons.OK, MessageBoxIcon.Information , MessageBoxDefaultButton.Button1);						
			}
			catch(Exception z)
			{
				MessageBox.Show(z.Message);
				Cursor.Current = Cursors.Default;
			}

			//SubClients
			Cursor.Current = Cursors.WaitCursor;
			Cursor.Show();

			try
			{
				TblSubClientsList.Rows.Clear();
                HttpWebRequest HttppWebReq2 = (HttpWebRequest)WebRequest.Create("http://" + IpAdress + "/Warehouse_ExternalDeviceWorker.Start/SubClients.xml");
                HttpWebResponse HttppWebResponse2 = (HttpWebResponse)HttppWebReq2.GetResponse();
                Stream response2 = HttppWebResponse2.GetResponseStream();
				
                if (File.Exists(MainFunction.GetFileNameSubClientsTable())) File.Delete(MainFunction.GetFileNameSubClientsTable());
                FileStream TempFile2 = new FileStream(MainFunction.GetFileNameSubClientsTable(), FileMode.CreateNew);
                byte[] buffer2 = new byte[102400];
                int c2;
                while ((c2 = response2.Read(buffer2, 0, 102400)) > 0)
                {
                    TempFile2.Write(buffer2, 0, c2);
                }
                response2.Dispose();
                TempFile2.Flush();
                TempFile2.Close();
				
				//Reload table
				TblSubClientsList.Rows.Clear();
				// Subclients follow the same steps: clear, download to their file, reread through
				// DataSet1.
				DataSet1.ReadXml(MainFunction.GetFileNameSubClientsTable(), System.Data.XmlReadMode.IgnoreSchema );

				Cursor.Current = Cursors.Default;
				MessageBox.Show(MainFunction.GetTranslate("Load subclients complete successfully"), MainFunction.GetTranslate("Message"), MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);						
			}
			catch(Exception z)
			{
				MessageBox.Show(z.Message);
				Cursor.Current = Cursors.Default;
			}

			//Agents
			Cursor.Current = Cursors.WaitCursor;
			Cursor.Show();

			try
			{
				TblAgentList.Rows.Clear();
                HttpWebRequest HttppWebReq3 = (HttpWebRequest)WebRequest.Create("http://" + IpAdress + "/Warehouse_ExternalDeviceWorker.Start/Agents.xml");
                HttpWebResponse HttppWebResponse3 = (HttpWebResponse)HttppWebReq3.GetResponse();
                Stream response3 = HttppWebResponse3.GetResponseStream();
				
                if (File.Exists(MainFunction.GetFileNameAgentsTable())) File.Delete(MainFunction.GetFileNameAgentsTable());
                FileStream TempFile3 = new FileStream(MainFunction.GetFileNameAgentsTable(), FileMode.CreateNew);
                byte[] buffer3 = new byte[102400];
                int c3;
                while ((c3 = response3.Read(buffer3, 0, 102400)) > 0)
                {
                    TempFile3.Write(buffer3, 0, c3);
                }
                response3.Dispose();
                TempFile3.Flush();
                TempFile3.Close();
				
				//Reload table
				TblAgentList.Rows.Clear();
				// Agents are refreshed the same way, so a newly downloaded list replaces the one
				// DepartmentWND.ff and button6_Click search.
				DataSet1.ReadXml(MainFunction.GetFileNameAgentsTable(), System.Data.XmlReadMode.IgnoreSchema );

				Cursor.Current = Cursors.Default;
				MessageBox.Show(MainFunction.GetTranslate("Load agent complete successfully"), MainFunction.GetTranslate("Message"), MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);						
			}
			catch(Exception z)
			{
				MessageBox.Show(z.Message);
				Cursor.Current = Cursors.Default;
			}

			//Document types
			Cursor.Current = Cursors.WaitCursor;
			Cursor.Show();

			try
			{
				TblDocumentTypesList.Rows.Clear();
                HttpWebRequest HttppWebReq4 = (HttpWebRequest)WebRequest.Create("http://" + IpAdress + "/Warehouse_ExternalDeviceWorker.Start/DocumentTypes.xml");
                HttpWebResponse HttppWebResponse4 = (HttpWebResponse)HttppWebReq4.GetResponse();
                Stream response4 = HttppWebResponse4.GetResponseStream();
				
                if (File.Exists(MainFunction.GetFileDocumentTypesTable())) File.Delete(MainFunction.GetFileDocumentTypesTable());
                FileStream TempFile4 = new FileStream(MainFunction.GetFileDocumentTypesTable(), FileMode.CreateNew);
                byte[] buffer4 = new byte[102400];
                int c4;
                while ((c4 = response4.Read(buffer4, 0, 102400)) > 0)
                {
                    TempFile4.Write(buffer4, 0, c4);
                }
                response4.Dispose();
                TempFile4.Flush();
                TempFile4.Close();

				//Reload table
				TblDocumentTypesList.Rows.Clear();
				// Document types are reread last, from the path that StartFormWND_Load also reads
				// at start-up.
				DataSet1.ReadXml(MainFunction.GetFileDocumentTypesTable(), System.Data.XmlReadMode.IgnoreSchema );

				Cursor.Current = Cursors.Default;
				MessageBox.Show(MainFunction.GetTranslate("Load document types complete successfully"), MainFunction.GetTranslate("Message"), MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);						
			}
			catch(Exception z)
			{
				MessageBox.Show(z.Message);
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Runs before Closed. It empties and disposes the products and inventory tables and the
		/// DataSet. The two GUID fields are untouched, so StartFormWND_Closed can still save them.
		/// </summary>
		private void StartFormWND_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			TblProducts.Rows.Clear();
			TblInventoryList.Rows.Clear();

			DataSet1.Dispose();
			TblInventoryList.Dispose();
			TblProducts.Dispose();
		}

		/// <summary>
		/// Uploads Result.txt and then each .wd file in the Data folder. Every request carries the
		/// note, one session key and one Base64 chunk of UTF-8 text. Any exception ends the whole
		/// run and is shown in a message box.
		/// </summary>
		private void button1_Click_1(object sender, System.EventArgs e) // Check and Upload data
		{
			try
			{
				bool SendData = false;
                // A single key is created per click, so every chunk of Result.txt and of every .wd
                // file from this click carries the same key value.
                Guid GiudThisSession = PocketGuid.NewGuid();
				string FileName = "";
				FileName = MainFunction.GetApplicationPath() + "Result.txt";

				string FolderDocument = MainFunction.GetApplicationPath() + "Data";
				DirectoryInfo DirInfo = new DirectoryInfo(FolderDocument);
				// Data is created when it is missing, so GetFiles can list it. An empty folder
				// gives an empty array, and the .wd loop is skipped.
				if(!Directory.Exists(FolderDocument)) 
					Directory.CreateDirectory(FolderDocument);
				FileInfo[] ContentWayDil = DirInfo.GetFiles("*.wd");
				
				if(File.Exists(FileName))
				{
					string ResultFileText = MainFunction.FileToString(FileName);
					
					// A fixed marker string is appended, so it always travels at the end of the
					// last chunk.
					ResultFileText += "|6AB4EE2B-D647-4595-BC74-BC838D52245C|";

					// Chunks are counted in characters before encoding. Worked example: 2500
					// characters are sent as 1200 expecting ok, 1200 expecting ok, then the last
					// 100 expecting allok. 1200 ASCII characters become 1600 Base64 characters in
					// the URL.
					int Long = 1200;
					while(ResultFileText.Length > 0)
					{
						// Because the test is <=, a remainder of exactly 1200 characters is sent
						// as the final request.
						if(ResultFileText.Length <= Long)
						{
							HttpWebRequest www = (HttpWebRequest)WebRequest.Create("http://" + IpAdress + "/Warehouse_ExternalDeviceWorker.Start/inv.xml?note=" + Uri.EscapeDataString(Note) + "&key=" + GiudThisSession.ToString() + "&inv=" + Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(ResultFileText))));
							HttpWebResponse WebResp = (HttpWebResponse)www.GetResponse();
							StreamReader objStreamReader = new StreamReader(WebResp.GetResponseStream());
							String strOutput = objStreamReader.ReadToEnd();
							WebResp.Close();
							
							// Only allok completes the upload. Any other reply is shown as a
							// warning and the loop stops, leaving the rest unsent.
							if(strOutput == "allok") 
							{
								ResultFileText = ResultFileText.Remove(0, ResultFileText.Length);
								MessageBox.Show(MainFunction.GetTranslate("Upload data complete successfully"), MainFunction.GetTranslate("Message"),MessageBoxButtons.OK, MessageBoxIcon.Information , MessageBoxDefaultButton.Button1);

								//Copy file to BackUp after complete
								string BackUpFolder = MainFunction.GetApplicationPath() + "BackUp";
								if(!Directory.Exists(BackUpFolder)) 
									Directory.CreateDirectory(BackUpFolder);

								string CurrentFileName = MainFunction.GetApplicationPath() + "Result.txt";
								// The backup name adds month, day, hour, minute and second to
								// Result, so uploads made at different seconds do not overwrite
								// each other.
								string NewFileName = BackUpFolder + Path.DirectorySeparatorChar + "Result" + DateTime.Now.ToString("MM_dd_HH-mm-ss") + ".txt";
								File.Copy(CurrentFileName,NewFileName);
								System.Threading.Thread.Sleep(600);

								//Delete file
								if (MessageBox.Show(MainFunction.GetTranslate("Delete Result.txt file ?"), MainFunction.GetTranslate("Delete file"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
								{
									// The file is deleted only after the user confirms. Cancel is
									// the default button, so pressing Enter keeps it.
									File.Delete(FileName);
								}

								// This return also skips the .wd uploads. Those are sent only on a
								// click where Result.txt is absent or its upload did not end with
								// allok.
								return;
							}
							else
							{
								MessageBox.Show(strOutput, MainFunction.GetTranslate("Message inventory"), MessageBoxButtons.OK, MessageBoxIcon.Warning , MessageBoxDefaultButton.Button1);
								break;
							}
						}
						else
						{
							// A middle chunk is exactly Long characters and must get ok. Only then
							// does Remove drop the part already sent.
							HttpWebRequest www = (HttpWebRequest)WebRequest.Create("http://" + IpAdress + "/Warehouse_ExternalDeviceWorker.Start/inv.xml?note=" + Uri.EscapeDataString(Note) + "&key=" + GiudThisSession.ToString() + "&inv=" + Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(ResultFileText.Substring(0, Long)))));
							HttpWebResponse WebResp = (HttpWebResponse)www.GetResponse();
							StreamReader objStreamReader = new StreamReader(WebResp.GetResponseStream());
							String strOutput = objStreamReader.ReadToEnd();
							objStreamReader.Close();
							WebResp.Close();
							
							if(strOutput == "ok") 
							{
								ResultFileText = ResultFileText.Remove(0, Long);
							}
							else
							{
								MessageBox.Show(strOutput, MainFunction.GetTranslate("Message inventory"), MessageBoxButtons.OK, MessageBoxIcon.Warning , MessageBoxDefaultButton.Button1);
								break;
							}
						}

					}
					
					// Set after the loop whether or not every chunk was accepted, which only
					// suppresses the missing-file message.
					SendData = true;
				}

				if (ContentWayDil != null)
				{
					if (ContentWayDil.Length > 0)
					{
						foreach (FileInfo myFile in ContentWayDil)
						{
							string DataFile = MainFunction.FileToString(myFile.FullName);

							DataFile += "|6AB4EE2B-D647-4595-BC74-BC838D52245C|";

							// Uses a strict < test with 1000. Worked example: 2000 characters go
							// as two 1000-character chunks that each need ok. DataFile is then
							// empty, the loop ends with result ok, and the file counts as sent.
							// With 2001 characters, a third 1-character request follows and may
							// answer ok or allok.
							int length2 = 1000;
							string result = "";
							while(DataFile.Length > 0)
							{
								if(DataFile.Length < length2)
								{
									HttpWebRequest www = (HttpWebRequest)WebRequest.Create("http://" + IpAdress + "/Warehouse_ExternalDeviceWorker.Start/wd.xml?note=" + Uri.EscapeDataString(Note) + "&key=" + GiudThisSession.ToString() + "&wd=" + Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(DataFile))));
									HttpWebResponse WebResp = (HttpWebResponse)www.GetResponse();
									StreamReader objStreamReader = new StreamReader(WebResp.GetResponseStream());
									result = objStreamReader.ReadToEnd();
									WebResp.Close();
						
									if(result == "ok" || result == "allok") 
									{
										DataFile = "";
									}
									else break;
								}
								else
								{
									HttpWebRequest www = (HttpWebRequest)WebRequest.Create("http://" + IpAdress + "/Warehouse_ExternalDeviceWorker.Start/wd.xml?note=" + Uri.EscapeDataString(Note) + "&key=" + GiudThisSession.ToString() + "&wd=" + Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(DataFile.Substring(0, length2)))));
									HttpWebResponse WebResp = (HttpWebResponse)www.GetResponse();
									StreamReader objStreamReader = new StreamReader(WebResp.GetResponseStream());
									result = objStreamReader.ReadToEnd();
									objStreamReader.Close();
									WebResp.Close();

									if(result == "ok") 
									{
										DataFile = DataFile.Remove(0, length2);
									}
									else break;
								}
							}

							// Success is judged by the last reply only. After a rejected chunk,
							// result holds that reply, so the file stays in Data for the next
							// attempt.
							if(result == "allok" || result == "ok") 
							{
								DataFile = DataFile.Remove(0, DataFile.Length);
								MessageBox.Show(MainFunction.GetTranslate("Upload document successfully. Document ") + myFile.Name.Replace(".wd", ""), MainFunction.GetTranslate("Message"), MessageBoxButtons.OK, MessageBoxIcon.Information , MessageBoxDefaultButton.Button1);

								//Move to BackUp
								string BackUpFolder = MainFunction.GetApplicationPath() + "BackUp";
								if(!Directory.Exists(BackUpFolder)) 
									Directory.CreateDirectory(BackUpFolder);
								// The file is copied to BackUp under its own name and then removed
								// from Data. File.Copy without overwrite throws if BackUp already
								// has that name, which ends the run in the outer catch before the
								// delete.
								File.Copy(myFile.FullName, BackUpFolder + Path.DirectorySeparatorChar + myFile.Name);

								//Delete File After complete
								File.Delete(myFile.FullName);

								//Delete Old Reserv Documents
								DirectoryInfo DirInfoBackUp = new DirectoryInfo(BackUpFolder);
								FileInfo[] ContentBackUpWayDil = DirInfoBackUp.GetFiles("*.wd");
								foreach (FileInfo Ff in ContentBackUpWayDil)
								{
									// Backup .wd files whose last write time is more than five
									// days ago are deleted after each successful document.
									if(Ff.LastWriteTime.AddDays(5) < DateTime.Now) File.Delete(Ff.FullName);
								}
							}
						}

						// Set whenever Data held any .wd file, even if none was accepted.
						SendData = true;
					}
				}

				// Shown only when Result.txt is missing and Data holds no .wd file.
				if(!SendData) MessageBox.Show(FileName + MainFunction.GetTranslate(" file does not exist"));
			}
			catch(Exception ex)
			{
                MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// DepartmentWND.ff gets this form, the department, agent and document type tables, the
		/// host, and both GUIDs by ref. Whatever it assigns becomes the selection used by
		/// inventory, downloads and documents, and the one saved on close.
		/// </summary>
		private void button5_Click(object sender, System.EventArgs e)
		{
			DepartmentWND.ff(this, TblDepartmentList, TblAgentList, TblDocumentTypesList, ref this.DepartmentId, ref this.AgentID, this.IpAdress);
		}

		private void StartFormWND_Closed(object sender, System.EventArgs e)
		{
			// The GUIDs are saved as text, and StartFormWND_Load parses that text back. An unset
			// selection is saved in the same way.
			MainFunction.SaveUserSetings("DepartmentId", this.DepartmentId.ToString());
			MainFunction.SaveUserSetings("AgentID", this.AgentID.ToString());
		}

		/// <summary>
		/// Opens documents only when a department is chosen. It resolves the agent's code from
		/// TblAgentList first.
		/// </summary>
		private void button6_Click(object sender, System.EventArgs e)
		{
            if (DepartmentId != new Guid())
            {
                try
                {
                    string AgentCode = "";
                    if (AgentID != new Guid())
                    {
                        DataRow[] AgentRows = TblAgentList.Select("AgentID = '" + AgentID.ToString() + "'");
                        if (AgentRows != null && AgentRows.Length > 0)
                        {
                            // Takes AgentCode from the first matching row. With no agent set or no
                            // match, an empty code is passed.
                            AgentCode = AgentRows[0]["AgentCode"].ToString();
                        }
                    }

                    // DepartmentId is passed by ref, so DocumentsWND.ff can change the department
                    // this form keeps and later saves.
                    DocumentsWND.ff(TblProducts, TblClientsList, TblSubClientsList, TblDocumentTypesList, ref DepartmentId, AgentID, AgentCode);
                }
                catch (Exception eb)
                {
                    MessageBox.Show(eb.Message);
                }
            }
            else
            {
                MessageBox.Show(MainFunction.GetTranslate("You can not create document! Before, please select department"), MainFunction.GetTranslate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
		}

		/// <summary>
		/// Runs the same request as the timer, but on demand, with a wait cursor and a message box.
		/// The label turns green ONLINE only when the body is exactly ok. Any exception, including
		/// a non-success HTTP status that GetResponse raises as a WebException, turns it red
		/// OFFLINE.
		/// </summary>
		private void buttonConnect_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			Cursor.Show();

			try 
			{
				HttpWebRequest HttppWebReq = (HttpWebRequest)WebRequest.Create("http://" + IpAdress + "/Warehouse_ExternalDeviceWorker.Start/connection.xml");
				HttpWebResponse HttppWebResponse = (HttpWebResponse)HttppWebReq.GetResponse();

				StreamReader objStreamReader = new StreamReader(HttppWebResponse.GetResponseStream());
				string strOutput = objStreamReader.ReadToEnd();

				labelStatus.Visible = true;

				if(strOutput == "ok")
				{
					labelStatus.Text = MainFunction.GetTranslate("ONLINE");
					labelStatus.ForeColor = Color.Green;
				}
				
				HttppWebResponse.Close();

				Cursor.Current = Cursors.Default;
                MessageBox.Show(MainFunction.GetTranslate("Device connected to server!"), MainFunction.GetTranslate("Message"), MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
			}
			catch
			{
				Cursor.Current = Cursors.Default;

				labelStatus.Visible = true;
				labelStatus.Text = MainFunction.GetTranslate("OFFLINE");
				labelStatus.ForeColor = Color.Red;

                MessageBox.Show(MainFunction.GetTranslate("Connection not found!"), MainFunction.GetTranslate("Message"), MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// The same check as the button, but silent. It only updates labelStatus, which stays
		/// hidden until the first check has run.
		/// </summary>
		private void timerStatus_Tick(object sender, System.EventArgs e)
		{
			try
			{
				HttpWebRequest HttppWebReq = (HttpWebRequest)WebRequest.Create("http://" + IpAdress + "/Warehouse_ExternalDeviceWorker.Start/connection.xml");
				HttpWebResponse HttppWebResponse = (HttpWebResponse)HttppWebReq.GetResponse();

				StreamReader objStreamReader = new StreamReader(HttppWebResponse.GetResponseStream());
				string strOutput = objStreamReader.ReadToEnd();

				labelStatus.Visible = true;

				if(strOutput == "ok")
				{
					labelStatus.Text = MainFunction.GetTranslate("ONLINE");
					labelStatus.ForeColor = Color.Green;
				}
				
				HttppWebResponse.Close();
			}
			catch
			{
				labelStatus.Visible = true;
				labelStatus.Text = MainFunction.GetTranslate("OFFLINE");
				labelStatus.ForeColor = Color.Red;
			}
		}

		/// <summary>
		/// Replaces every table reference with a new empty DataTable and resets both GUIDs to the
		/// default value, which means nothing is selected. The new tables have no name or columns
		/// and are not in DataSet1, so ReadXml on DataSet1 no longer fills the tables this form's
		/// fields point to.
		/// </summary>
		public void ClearTables()
		{
			TblProducts = new DataTable();
			TblInventoryList = new DataTable();
			TblDepartmentList = new DataTable();
			TblClientsList = new DataTable();
			TblSubClientsList = new DataTable();
			TblAgentList = new DataTable();
			TblDocumentTypesList = new DataTable();

			this.DepartmentId = new Guid();
			this.AgentID = new Guid();
		}

	}
}
