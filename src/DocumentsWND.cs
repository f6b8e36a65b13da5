/*
 * Lets the user build a document by scanning barcodes and entering amounts, then writes it as a
 * semicolon-separated text file named after the document number. The static ff fills the type and
 * client lists and shows the form; picking a client refills the subclient list with that client's
 * rows. Each barcode Enter looks up a product through InventoryWND.FindProduct, and each amount
 * Enter adds it through InventoryWND.AddAmount and appends the row to Lines. Save checks the
 * input, formats a header line plus one line per row and writes them under the Data folder.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Collections.Generic;

namespace BarcodeReader
{
	public class DocumentsWND : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.Label labelNumber;
		private System.Windows.Forms.TextBox textBoxNumber;
		private System.Windows.Forms.Label labelType;
		private System.Windows.Forms.ComboBox comboBoxType;
		private System.Windows.Forms.Label labelClient;
		private System.Windows.Forms.ComboBox comboBoxClient;
		private System.Windows.Forms.Label labelSubClient;
		private System.Windows.Forms.ComboBox comboBoxSubClient;
		private System.Windows.Forms.Label labelBarcode;
		private System.Windows.Forms.TextBox textBoxBarcode;
		private System.Windows.Forms.Label labelProductName;
		private System.Windows.Forms.Label labelAmount;
		private System.Windows.Forms.TextBox textBoxAmount;
		private System.Windows.Forms.ListView listViewLines;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.ColumnHeader columnHeaderAmount;
		private System.Windows.Forms.Button buttonSave;

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.labelNumber = new System.Windows.Forms.Label();
			this.textBoxNumber = new System.Windows.Forms.TextBox();
			this.labelType = new System.Windows.Forms.Label();
			this.comboBoxType = new System.Windows.Forms.ComboBox();
			this.labelClient = new System.Windows.Forms.Label();
			this.comboBoxClient = new System.Windows.Forms.ComboBox();
			this.labelSubClient = new System.Windows.Forms.Label();
			this.comboBoxSubClient = new System.Windows.Forms.ComboBox();
			this.labelBarcode = new System.Windows.Forms.Label();
			this.textBoxBarcode = new System.Windows.Forms.TextBox();
			this.labelProductName = new System.Windows.Forms.Label();
			this.labelAmount = new System.Windows.Forms.Label();
			this.textBoxAmount = new System.Windows.Forms.TextBox();
			this.listViewLines = new System.Windows.Forms.ListView();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderAmount = new System.Windows.Forms.ColumnHeader();
			this.buttonSave = new System.Windows.Forms.Button();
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
			// labelNumber
			// 
			this.labelNumber.Location = new System.Drawing.Point(4, 6);
			this.labelNumber.Name = "labelNumber";
			this.labelNumber.Size = new System.Drawing.Size(70, 18);
			this.labelNumber.Text = "Number";
			// 
			// textBoxNumber
			// 
			this.textBoxNumber.Location = new System.Drawing.Point(76, 4);
			this.textBoxNumber.Name = "textBoxNumber";
			this.textBoxNumber.Size = new System.Drawing.Size(160, 21);
			this.textBoxNumber.TabIndex = 1;
			// 
			// labelType
			// 
			this.labelType.Location = new System.Drawing.Point(4, 30);
			this.labelType.Name = "labelType";
			this.labelType.Size = new System.Drawing.Size(70, 18);
			this.labelType.Text = "Type";
			// 
			// comboBoxType
			// 
			this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxType.Location = new System.Drawing.Point(76, 28);
			this.comboBoxType.Name = "comboBoxType";
			this.comboBoxType.Size = new System.Drawing.Size(160, 22);
			this.comboBoxType.TabIndex = 2;
			// 
			// labelClient
			// 
			this.labelClient.Location = new System.Drawing.Point(4, 54);
			this.labelClient.Name = "labelClient";
			this.labelClient.Size = new System.Drawing.Size(70, 18);
			this.labelClient.Text = "Client";
			// 
			// comboBoxClient
			// 
			this.comboBoxClient.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxClient.Location = new System.Drawing.Point(76, 52);
			this.comboBoxClient.Name = "comboBoxClient";
			this.comboBoxClient.Size = new System.Drawing.Size(160, 22);
			this.comboBoxClient.TabIndex = 3;
			this.comboBoxClient.SelectedIndexChanged += new System.EventHandler(this.comboBoxClient_SelectedIndexChanged);
			// 
			// labelSubClient
			// 
			this.labelSubClient.Location = new System.Drawing.Point(4, 78);
			this.labelSubClient.Name = "labelSubClient";
			this.labelSubClient.Size = new System.Drawing.Size(70, 18);
			this.labelSubClient.Text = "Subclient";
			// 
			// comboBoxSubClient
			// 
			this.comboBoxSubClient.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSubClient.Location = new System.Drawing.Point(76, 76);
			this.comboBoxSubClient.Name = "comboBoxSubClient";
			this.comboBoxSubClient.Size = new System.Drawing.Size(160, 22);
			this.comboBoxSubClient.TabIndex = 4;
			// 
			// labelBarcode
			// 
			this.labelBarcode.Location = new System.Drawing.Point(4, 104);
			this.labelBarcode.Name = "labelBarcode";
			this.labelBarcode.Size = new System.Drawing.Size(70, 18);
			this.labelBarcode.Text = "Barcode";
			// 
			// textBoxBarcode
			// 
			this.textBoxBarcode.Location = new System.Drawing.Point(76, 102);
			this.textBoxBarcode.Name = "textBoxBarcode";
			this.textBoxBarcode.Size = new System.Drawing.Size(160, 21);
			this.textBoxBarcode.TabIndex = 5;
			this.textBoxBarcode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxBarcode_KeyDown);
			// 
			// labelProductName
			// 
			this.labelProductName.Location = new System.Drawing.Point(4, 126);
			this.labelProductName.Name = "labelProductName";
			this.labelProductName.Size = new System.Drawing.Size(232, 16);
			this.labelProductName.Text = "";
			// 
			// labelAmount
			// 
			this.labelAmount.Location = new System.Drawing.Point(4, 146);
			this.labelAmount.Name = "labelAmount";
			this.labelAmount.Size = new System.Drawing.Size(70, 18);
			this.labelAmount.Text = "Amount";
			// 
			// textBoxAmount
			// 
			this.textBoxAmount.Location = new System.Drawing.Point(76, 144);
			this.textBoxAmount.Name = "textBoxAmount";
			this.textBoxAmount.Size = new System.Drawing.Size(160, 21);
			this.textBoxAmount.TabIndex = 6;
			this.textBoxAmount.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxAmount_KeyDown);
			// 
			// listViewLines
			// 
			this.listViewLines.Columns.Add(this.columnHeaderName);
			this.listViewLines.Columns.Add(this.columnHeaderAmount);
			this.listViewLines.FullRowSelect = true;
			this.listViewLines.Location = new System.Drawing.Point(4, 170);
			this.listViewLines.Name = "listViewLines";
			this.listViewLines.Size = new System.Drawing.Size(232, 90);
			this.listViewLines.TabIndex = 7;
			this.listViewLines.View = System.Windows.Forms.View.Details;
			// 
			// columnHeaderName
			// 
			this.columnHeaderName.Text = "Product";
			this.columnHeaderName.Width = 168;
			// 
			// columnHeaderAmount
			// 
			this.columnHeaderAmount.Text = "Amount";
			this.columnHeaderAmount.Width = 60;
			// 
			// buttonSave
			// 
			this.buttonSave.Location = new System.Drawing.Point(25, 266);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(197, 24);
			this.buttonSave.TabIndex = 8;
			this.buttonSave.Text = "Save";
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// DocumentsWND
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Controls.Add(this.labelNumber);
			this.Controls.Add(this.textBoxNumber);
			this.Controls.Add(this.labelType);
			this.Controls.Add(this.comboBoxType);
			this.Controls.Add(this.labelClient);
			this.Controls.Add(this.comboBoxClient);
			this.Controls.Add(this.labelSubClient);
			this.Controls.Add(this.comboBoxSubClient);
			this.Controls.Add(this.labelBarcode);
			this.Controls.Add(this.textBoxBarcode);
			this.Controls.Add(this.labelProductName);
			this.Controls.Add(this.labelAmount);
			this.Controls.Add(this.textBoxAmount);
			this.Controls.Add(this.listViewLines);
			this.Controls.Add(this.buttonSave);
			this.Menu = this.mainMenu1;
			this.Name = "DocumentsWND";
			this.Text = "Document";
			this.Load += new System.EventHandler(this.DocumentsWND_Load);
			this.ResumeLayout(false);
		}

		DataTable TblProducts;
		DataTable TblSubClientsList;
		DataRow[] DocumentTypeRows;
		DataRow[] ClientRows;
		/// <summary>
		/// Starts empty so it is never null; Save indexes it only when a subclient is selected.
		/// </summary>
		DataRow[] SubClientRows = new DataRow[0];
		/// <summary>
		/// Rows accepted by AddAmount, in entry order; Save writes one line per row.
		/// </summary>
		List<DataRow> Lines = new List<DataRow>();
		/// <summary>
		/// Product found by the last barcode Enter. It is reset to null after its amount is added,
		/// which makes the amount box ignore Enter until the next successful scan.
		/// </summary>
		DataRow ProductRow = null;
		Guid DepartmentId;
		Guid AgentID;
		string AgentCode = "";

		public DocumentsWND()
		{
			InitializeComponent();
		}

		/// <summary>
		/// DepartmentId is only copied into the form and never written back. The dialog result is
		/// not read, so the written file is the only output.
		/// </summary>
		public static void ff(DataTable TblProducts, DataTable TblClientsList, DataTable TblSubClientsList, DataTable TblDocumentTypesList, ref Guid DepartmentId, Guid AgentID, string AgentCode)
		{
			DocumentsWND wnd = new DocumentsWND();
			wnd.TblProducts = TblProducts;
			wnd.TblSubClientsList = TblSubClientsList;
			wnd.DepartmentId = DepartmentId;
			wnd.AgentID = AgentID;
			wnd.AgentCode = AgentCode;

			wnd.DocumentTypeRows = TblDocumentTypesList.Select();
			foreach (DataRow r in wnd.DocumentTypeRows)
				wnd.comboBoxType.Items.Add(r["DtName"].ToString());
			// Clients are sorted by SortClientCode, and ClientRows keeps that order so a combo
			// index maps back to its row.
			wnd.ClientRows = TblClientsList.Select("", "SortClientCode");
			foreach (DataRow r in wnd.ClientRows)
				wnd.comboBoxClient.Items.Add(r["ClientName"].ToString());

			wnd.ShowDialog();
			wnd.Dispose();
		}

		private void DocumentsWND_Load(object sender, System.EventArgs e)
		{
			this.Text = MainFunction.GetTranslate(this.Text);
			labelNumber.Text = MainFunction.GetTranslate(labelNumber.Text);
			labelType.Text = MainFunction.GetTranslate(labelType.Text);
			labelClient.Text = MainFunction.GetTranslate(labelClient.Text);
			labelSubClient.Text = MainFunction.GetTranslate(labelSubClient.Text);
			labelBarcode.Text = MainFunction.GetTranslate(labelBarcode.Text);
			labelAmount.Text = MainFunction.GetTranslate(labelAmount.Text);
			columnHeaderName.Text = MainFunction.GetTranslate(columnHeaderName.Text);
			columnHeaderAmount.Text = MainFunction.GetTranslate(columnHeaderAmount.Text);
			buttonSave.Text = MainFunction.GetTranslate(buttonSave.Text);
			menuItem1.Text = MainFunction.GetTranslate(menuItem1.Text);
		}

		private void comboBoxClient_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			comboBoxSubClient.Items.Clear();
			// The ClientID is quoted for DataTable filter syntax by doubling any single quote,
			// e.g. O'Neil becomes 'O''Neil'. Matching subclients come back sorted by
			// SortSubClientCode, and any earlier subclient choice is lost with the cleared items.
			SubClientRows = TblSubClientsList.Select("ClientID = '" + ClientRows[comboBoxClient.SelectedIndex]["ClientID"].ToString().Replace("'", "''") + "'", "SortSubClientCode");
			foreach (DataRow r in SubClientRows)
				comboBoxSubClient.Items.Add(r["SubClientName"].ToString());
		}

		private void textBoxBarcode_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode != Keys.Enter) return;

			// FindProduct shows its own warning and clears the barcode box when nothing is found,
			// so only the found case is handled here.
			ProductRow = InventoryWND.FindProduct(TblProducts, textBoxBarcode);
			if (ProductRow != null)
			{
				labelProductName.Text = ProductRow["productname"].ToString();
				textBoxAmount.Focus();
			}
		}

		private void textBoxAmount_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode != Keys.Enter || ProductRow == null) return;

			// On a non-numeric amount AddAmount warns and returns false, leaving ProductRow set so
			// the user can retype the amount.
			if (!InventoryWND.AddAmount(TblProducts, ProductRow, textBoxAmount, listViewLines)) return;
			Lines.Add(ProductRow);

			ProductRow = null;
			textBoxBarcode.Text = ""; textBoxAmount.Text = ""; labelProductName.Text = "";
			textBoxBarcode.Focus();
		}

		private void buttonSave_Click(object sender, System.EventArgs e)
		{
			string Number = textBoxNumber.Text.Trim();
			string Error = "";
			// Checks run in order and only the first failure is shown; document type and subclient
			// are optional.
			if (Number == "") Error = "Please enter document number";
			else if (comboBoxClient.SelectedIndex < 0) Error = "Please select client";
			else if (Lines.Count == 0) Error = "Document has no lines";
			if (Error != "")
			{
				MessageBox.Show(MainFunction.GetTranslate(Error), MainFunction.GetTranslate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				return;
			}

			// Header fields in order: number, type id or empty, client id, subclient id or empty,
			// department id, agent id, agent code, and local time as yyyy-MM-dd HH:mm, ended with
			// CRLF.
			string Data = Number + ";" +
				(comboBoxType.SelectedIndex >= 0 ? DocumentTypeRows[comboBoxType.SelectedIndex]["dtid"].ToString() : "") + ";" +
				ClientRows[comboBoxClient.SelectedIndex]["ClientID"].ToString() + ";" +
				(comboBoxSubClient.SelectedIndex >= 0 ? SubClientRows[comboBoxSubClient.SelectedIndex]["SubClientId"].ToString() : "") + ";" +
				DepartmentId.ToString() + ";" + AgentID.ToString() + ";" + AgentCode + ";" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "\r\n";
			foreach (DataRow r in Lines)
				Data += r["productid"].ToString() + ";" + r["barcode"].ToString() + ";" + r["amount"].ToString() + ";" + r["productprice"].ToString() + "\r\n";

			string FolderDocument = MainFunction.GetApplicationPath() + "Data";
			if (!Directory.Exists(FolderDocument))
				Directory.CreateDirectory(FolderDocument);
			// The file is named after the trimmed number plus .wd, so saving again with the same
			// number uses the same file path.
			MainFunction.StringToFile(Data, FolderDocument + Path.DirectorySeparatorChar + Number + ".wd");

			// Setting DialogResult on a modal form closes it and returns control to ff.
			this.DialogResult = DialogResult.OK;
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
