/*
 * Records stock counts: each scanned barcode is looked up and its details shown, and once an
 * amount is entered the row is added to the product table and list and a formatted line is
 * appended to Result.txt. FindProduct and AddAmount are internal static helpers that DocumentsWND
 * also calls; they take the controls as parameters so either form can use them. A barcode Enter
 * sets ProductRow, and an amount Enter consumes it and resets the form for the next scan.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;

namespace BarcodeReader
{
	public class InventoryWND : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.Label labelBarcode;
		private System.Windows.Forms.TextBox textBoxBarcode;
		private System.Windows.Forms.Label labelProductName;
		private System.Windows.Forms.Label labelPrice;
		private System.Windows.Forms.Label labelLefts;
		private System.Windows.Forms.Label labelDate;
		private System.Windows.Forms.Label labelAmount;
		private System.Windows.Forms.TextBox textBoxAmount;
		private System.Windows.Forms.ListView listViewProducts;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.ColumnHeader columnHeaderAmount;

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.labelBarcode = new System.Windows.Forms.Label();
			this.textBoxBarcode = new System.Windows.Forms.TextBox();
			this.labelProductName = new System.Windows.Forms.Label();
			this.labelPrice = new System.Windows.Forms.Label();
			this.labelLefts = new System.Windows.Forms.Label();
			this.labelDate = new System.Windows.Forms.Label();
			this.labelAmount = new System.Windows.Forms.Label();
			this.textBoxAmount = new System.Windows.Forms.TextBox();
			this.listViewProducts = new System.Windows.Forms.ListView();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderAmount = new System.Windows.Forms.ColumnHeader();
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
			// labelBarcode
			// 
			this.labelBarcode.Location = new System.Drawing.Point(8, 8);
			this.labelBarcode.Name = "labelBarcode";
			this.labelBarcode.Size = new System.Drawing.Size(70, 20);
			this.labelBarcode.Text = "Barcode";
			// 
			// textBoxBarcode
			// 
			this.textBoxBarcode.Location = new System.Drawing.Point(80, 6);
			this.textBoxBarcode.Name = "textBoxBarcode";
			this.textBoxBarcode.Size = new System.Drawing.Size(152, 21);
			this.textBoxBarcode.TabIndex = 1;
			this.textBoxBarcode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxBarcode_KeyDown);
			// 
			// labelProductName
			// 
			this.labelProductName.Location = new System.Drawing.Point(8, 32);
			this.labelProductName.Name = "labelProductName";
			this.labelProductName.Size = new System.Drawing.Size(224, 30);
			this.labelProductName.Text = "";
			// 
			// labelPrice
			// 
			this.labelPrice.Location = new System.Drawing.Point(8, 64);
			this.labelPrice.Name = "labelPrice";
			this.labelPrice.Size = new System.Drawing.Size(110, 16);
			this.labelPrice.Text = "";
			// 
			// labelLefts
			// 
			this.labelLefts.Location = new System.Drawing.Point(122, 64);
			this.labelLefts.Name = "labelLefts";
			this.labelLefts.Size = new System.Drawing.Size(110, 16);
			this.labelLefts.Text = "";
			// 
			// labelDate
			// 
			this.labelDate.Location = new System.Drawing.Point(8, 82);
			this.labelDate.Name = "labelDate";
			this.labelDate.Size = new System.Drawing.Size(224, 16);
			this.labelDate.Text = "";
			// 
			// labelAmount
			// 
			this.labelAmount.Location = new System.Drawing.Point(8, 104);
			this.labelAmount.Name = "labelAmount";
			this.labelAmount.Size = new System.Drawing.Size(70, 20);
			this.labelAmount.Text = "Amount";
			// 
			// textBoxAmount
			// 
			this.textBoxAmount.Location = new System.Drawing.Point(80, 102);
			this.textBoxAmount.Name = "textBoxAmount";
			this.textBoxAmount.Size = new System.Drawing.Size(152, 21);
			this.textBoxAmount.TabIndex = 2;
			this.textBoxAmount.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxAmount_KeyDown);
			// 
			// listViewProducts
			// 
			this.listViewProducts.Columns.Add(this.columnHeaderName);
			this.listViewProducts.Columns.Add(this.columnHeaderAmount);
			this.listViewProducts.FullRowSelect = true;
			this.listViewProducts.Location = new System.Drawing.Point(8, 130);
			this.listViewProducts.Name = "listViewProducts";
			this.listViewProducts.Size = new System.Drawing.Size(224, 156);
			this.listViewProducts.TabIndex = 3;
			this.listViewProducts.View = System.Windows.Forms.View.Details;
			// 
			// columnHeaderName
			// 
			this.columnHeaderName.Text = "Product";
			this.columnHeaderName.Width = 160;
			// 
			// columnHeaderAmount
			// 
			this.columnHeaderAmount.Text = "Amount";
			this.columnHeaderAmount.Width = 60;
			// 
			// InventoryWND
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Controls.Add(this.labelBarcode);
			this.Controls.Add(this.textBoxBarcode);
			this.Controls.Add(this.labelProductName);
			this.Controls.Add(this.labelPrice);
			this.Controls.Add(this.labelLefts);
			this.Controls.Add(this.labelDate);
			this.Controls.Add(this.labelAmount);
			this.Controls.Add(this.textBoxAmount);
			this.Controls.Add(this.listViewProducts);
			this.Menu = this.mainMenu1;
			this.Name = "InventoryWND";
			this.Text = "Inventory";
			this.Load += new System.EventHandler(this.InventoryWND_Load);
			this.ResumeLayout(false);
		}

		DataTable TblProducts;
		DataRow ProductRow = null;
		/// <summary>
		/// Template for each output line; the words Department, Barcode and Amount in it are
		/// replaced with values.
		/// </summary>
		string RowMask = "";
		/// <summary>
		/// Appended after each filled template, so the lines in Result.txt are split only by this
		/// text.
		/// </summary>
		string RowSeparator = "";
		string DepartmentCode = "";

		public InventoryWND()
		{
			InitializeComponent();
		}

		/// <summary>
		/// DepartmentId is not stored. The form works on the same DataTable object the caller
		/// holds, so rows added here are visible to the caller.
		/// </summary>
		public static void ff(ref DataTable TblProducts, string RowMask, string RowSeparator, string DepartmentCode, Guid DepartmentId)
		{
			InventoryWND wnd = new InventoryWND();
			wnd.TblProducts = TblProducts;
			wnd.RowMask = RowMask;
			wnd.RowSeparator = RowSeparator;
			wnd.DepartmentCode = DepartmentCode;
			wnd.ShowDialog();
			wnd.Dispose();
		}

		private void InventoryWND_Load(object sender, System.EventArgs e)
		{
			this.Text = MainFunction.GetTranslate(this.Text);
			labelBarcode.Text = MainFunction.GetTranslate(labelBarcode.Text);
			labelAmount.Text = MainFunction.GetTranslate(labelAmount.Text);
			columnHeaderName.Text = MainFunction.GetTranslate(columnHeaderName.Text);
			columnHeaderAmount.Text = MainFunction.GetTranslate(columnHeaderAmount.Text);
			menuItem1.Text = MainFunction.GetTranslate(menuItem1.Text);
		}

		/// <summary>
		/// Поиск товара по штрих-коду из поля; не найден - сообщение, поле готово к следующему
		/// </summary>
		internal static DataRow FindProduct(DataTable TblProducts, TextBox textBoxBarcode)
		{
			// GetProductByBarcode gets a fresh row built from the table's schema plus the trimmed
			// barcode; a null result means not found. The row is not in the table until AddAmount
			// adds it.
			DataRow r = MainFunction.GetProductByBarcode(TblProducts.NewRow(), textBoxBarcode.Text.Trim());
			if (r != null)
			{
				// The trimmed scanned text is stored in the row so later output uses exactly what
				// was scanned.
				r["barcode"] = textBoxBarcode.Text.Trim();
			}
			else
			{
				MessageBox.Show(MainFunction.GetTranslate("Product not found"), MainFunction.GetTranslate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				textBoxBarcode.Text = "";
				textBoxBarcode.Focus();
			}
			return r;
		}

		/// <summary>
		/// Количество из поля: товар с количеством в таблицу и в список; не число - сообщение
		/// </summary>
		internal static bool AddAmount(DataTable TblProducts, DataRow ProductRow, TextBox textBoxAmount, ListView listView)
		{
			try
			{
				// Convert.ToDecimal parses with the current culture, so the decimal separator
				// depends on device settings; any parse failure, empty text included, lands in the
				// catch.
				ProductRow["amount"] = Convert.ToDecimal(textBoxAmount.Text.Trim());
			}
			catch
			{
				MessageBox.Show(MainFunction.GetTranslate("Please enter amount"), MainFunction.GetTranslate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				textBoxAmount.Focus();
				return false;
			}

			// Rows.Add throws if this row object is already in a table, and callers clear
			// ProductRow after success so a second Enter cannot add it again.
			TblProducts.Rows.Add(ProductRow);
			// The list shows the amount as typed, not the parsed decimal.
			listView.Items.Add(new ListViewItem(new string[] { ProductRow["productname"].ToString(), textBoxAmount.Text.Trim() }));
			return true;
		}

		private void textBoxBarcode_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode != Keys.Enter) return;

			ProductRow = FindProduct(TblProducts, textBoxBarcode);
			if (ProductRow != null)
			{
				labelProductName.Text = ProductRow["productname"].ToString();
				labelPrice.Text = MainFunction.GetTranslate("Price") + ": " + ProductRow["productprice"].ToString();
				labelLefts.Text = MainFunction.GetTranslate("Lefts") + ": " + ProductRow["Lefts"].ToString();
				labelDate.Text = ProductRow["DateOfCreation"].ToString();
				textBoxAmount.Focus();
			}
		}

		private void textBoxAmount_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode != Keys.Enter || ProductRow == null) return;

			// Read before AddAmount so the raw trimmed text goes into the output line.
			string Amount = textBoxAmount.Text.Trim();
			if (!AddAmount(TblProducts, ProductRow, textBoxAmount, listViewProducts)) return;
			// Replacements run in order, so text brought in by one can be changed by a later one.
			// With mask Department;Barcode;Amount, code D1, barcode 123 and amount 5 the line is
			// D1;123;5, but a department code containing the word Amount would itself be replaced
			// by 5.
			MainFunction.StringToFileAppend(RowMask.Replace("Department", DepartmentCode).Replace("Barcode", ProductRow["barcode"].ToString()).Replace("Amount", Amount) + RowSeparator, MainFunction.GetApplicationPath() + "Result.txt");

			ProductRow = null;
			textBoxBarcode.Text = ""; textBoxAmount.Text = "";
			labelProductName.Text = ""; labelPrice.Text = ""; labelLefts.Text = ""; labelDate.Text = "";
			textBoxBarcode.Focus();
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
