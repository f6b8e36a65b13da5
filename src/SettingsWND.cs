/*
 * Edits the connection and export settings. The static ff fills the text boxes from ref strings
 * and copies them back only when the dialog ends with OK. Save writes the four values as key=value
 * lines to settings.txt, stores the chosen language through MainFunction, and sets DialogResult to
 * OK, which closes the form. The language list is built on Load from the names of the
 * MainFunction.Lenguage enum.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BarcodeReader
{
	public class SettingsWND : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.Label labelIpAdress;
		private System.Windows.Forms.TextBox textBoxIpAdress;
		private System.Windows.Forms.Label labelRowMask;
		private System.Windows.Forms.TextBox textBoxRowMask;
		private System.Windows.Forms.Label labelRowSeparator;
		private System.Windows.Forms.TextBox textBoxRowSeparator;
		private System.Windows.Forms.Label labelNote;
		private System.Windows.Forms.TextBox textBoxNote;
		private System.Windows.Forms.Label labelLeng;
		private System.Windows.Forms.ComboBox comboBoxLeng;
		private System.Windows.Forms.Button buttonSave;

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.labelIpAdress = new System.Windows.Forms.Label();
			this.textBoxIpAdress = new System.Windows.Forms.TextBox();
			this.labelRowMask = new System.Windows.Forms.Label();
			this.textBoxRowMask = new System.Windows.Forms.TextBox();
			this.labelRowSeparator = new System.Windows.Forms.Label();
			this.textBoxRowSeparator = new System.Windows.Forms.TextBox();
			this.labelNote = new System.Windows.Forms.Label();
			this.textBoxNote = new System.Windows.Forms.TextBox();
			this.labelLeng = new System.Windows.Forms.Label();
			this.comboBoxLeng = new System.Windows.Forms.ComboBox();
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
			// labelIpAdress
			// 
			this.labelIpAdress.Location = new System.Drawing.Point(8, 8);
			this.labelIpAdress.Name = "labelIpAdress";
			this.labelIpAdress.Size = new System.Drawing.Size(224, 16);
			this.labelIpAdress.Text = "Server IP address";
			// 
			// textBoxIpAdress
			// 
			this.textBoxIpAdress.Location = new System.Drawing.Point(8, 25);
			this.textBoxIpAdress.Name = "textBoxIpAdress";
			this.textBoxIpAdress.Size = new System.Drawing.Size(224, 21);
			this.textBoxIpAdress.TabIndex = 1;
			// 
			// labelRowMask
			// 
			this.labelRowMask.Location = new System.Drawing.Point(8, 51);
			this.labelRowMask.Name = "labelRowMask";
			this.labelRowMask.Size = new System.Drawing.Size(224, 16);
			this.labelRowMask.Text = "Row mask";
			// 
			// textBoxRowMask
			// 
			this.textBoxRowMask.Location = new System.Drawing.Point(8, 68);
			this.textBoxRowMask.Name = "textBoxRowMask";
			this.textBoxRowMask.Size = new System.Drawing.Size(224, 21);
			this.textBoxRowMask.TabIndex = 2;
			// 
			// labelRowSeparator
			// 
			this.labelRowSeparator.Location = new System.Drawing.Point(8, 94);
			this.labelRowSeparator.Name = "labelRowSeparator";
			this.labelRowSeparator.Size = new System.Drawing.Size(224, 16);
			this.labelRowSeparator.Text = "Row separator";
			// 
			// textBoxRowSeparator
			// 
			this.textBoxRowSeparator.Location = new System.Drawing.Point(8, 111);
			this.textBoxRowSeparator.Name = "textBoxRowSeparator";
			this.textBoxRowSeparator.Size = new System.Drawing.Size(224, 21);
			this.textBoxRowSeparator.TabIndex = 3;
			// 
			// labelNote
			// 
			this.labelNote.Location = new System.Drawing.Point(8, 137);
			this.labelNote.Name = "labelNote";
			this.labelNote.Size = new System.Drawing.Size(224, 16);
			this.labelNote.Text = "Note";
			// 
			// textBoxNote
			// 
			this.textBoxNote.Location = new System.Drawing.Point(8, 154);
			this.textBoxNote.Name = "textBoxNote";
			this.textBoxNote.Size = new System.Drawing.Size(224, 21);
			this.textBoxNote.TabIndex = 4;
			// 
			// labelLeng
			// 
			this.labelLeng.Location = new System.Drawing.Point(8, 180);
			this.labelLeng.Name = "labelLeng";
			this.labelLeng.Size = new System.Drawing.Size(224, 16);
			this.labelLeng.Text = "Language";
			// 
			// comboBoxLeng
			// 
			this.comboBoxLeng.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLeng.Location = new System.Drawing.Point(8, 197);
			this.comboBoxLeng.Name = "comboBoxLeng";
			this.comboBoxLeng.Size = new System.Drawing.Size(224, 22);
			this.comboBoxLeng.TabIndex = 5;
			// 
			// buttonSave
			// 
			this.buttonSave.Location = new System.Drawing.Point(25, 232);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(197, 24);
			this.buttonSave.TabIndex = 6;
			this.buttonSave.Text = "Save";
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// SettingsWND
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Controls.Add(this.labelIpAdress);
			this.Controls.Add(this.textBoxIpAdress);
			this.Controls.Add(this.labelRowMask);
			this.Controls.Add(this.textBoxRowMask);
			this.Controls.Add(this.labelRowSeparator);
			this.Controls.Add(this.textBoxRowSeparator);
			this.Controls.Add(this.labelNote);
			this.Controls.Add(this.textBoxNote);
			this.Controls.Add(this.labelLeng);
			this.Controls.Add(this.comboBoxLeng);
			this.Controls.Add(this.buttonSave);
			this.Menu = this.mainMenu1;
			this.Name = "SettingsWND";
			this.Text = "Settings";
			this.Load += new System.EventHandler(this.SettingsWND_Load);
			this.ResumeLayout(false);
		}

		public SettingsWND()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Closing from the menu does not give OK, so the ref values stay unchanged and nothing is
		/// written.
		/// </summary>
		public static void ff(ref string IpAdress, ref string RowMask, ref string RowSeparator, ref string Note)
		{
			SettingsWND wnd = new SettingsWND();
			wnd.textBoxIpAdress.Text = IpAdress;
			wnd.textBoxRowMask.Text = RowMask;
			wnd.textBoxRowSeparator.Text = RowSeparator;
			wnd.textBoxNote.Text = Note;

			if (wnd.ShowDialog() == DialogResult.OK)
			{
				IpAdress = wnd.textBoxIpAdress.Text;
				RowMask = wnd.textBoxRowMask.Text;
				RowSeparator = wnd.textBoxRowSeparator.Text;
				Note = wnd.textBoxNote.Text;
			}
			wnd.Dispose();
		}

		private void SettingsWND_Load(object sender, System.EventArgs e)
		{
			this.Text = MainFunction.GetTranslate(this.Text);
			labelIpAdress.Text = MainFunction.GetTranslate(labelIpAdress.Text);
			labelRowMask.Text = MainFunction.GetTranslate(labelRowMask.Text);
			labelRowSeparator.Text = MainFunction.GetTranslate(labelRowSeparator.Text);
			labelNote.Text = MainFunction.GetTranslate(labelNote.Text);
			labelLeng.Text = MainFunction.GetTranslate(labelLeng.Text);
			buttonSave.Text = MainFunction.GetTranslate(buttonSave.Text);
			menuItem1.Text = MainFunction.GetTranslate(menuItem1.Text);

			//LANGUAGE
			comboBoxLeng.Items.AddRange(Enum.GetNames(typeof(MainFunction.Lenguage)));
			// With no stored language the English enum name is preselected.
			comboBoxLeng.SelectedItem = MainFunction.CurrentLeng != "" ? MainFunction.CurrentLeng : MainFunction.Lenguage.English.ToString();
		}

		private void buttonSave_Click(object sender, System.EventArgs e)
		{
			// Lines are written as key=value, e.g. Row mask=Department;Barcode;Amount, with no
			// newline after the Note line; the language goes to user settings instead.
			MainFunction.StringToFile("IpAdress=" + textBoxIpAdress.Text + Environment.NewLine +
				"Row mask=" + textBoxRowMask.Text + Environment.NewLine +
				"Row separator=" + textBoxRowSeparator.Text + Environment.NewLine +
				"Note=" + textBoxNote.Text, MainFunction.GetApplicationPath() + "settings.txt");

			// SelectedItem is null when no language is selected, in which case the stored language
			// is left as it was.
			if (comboBoxLeng.SelectedItem != null)
			{
				MainFunction.CurrentLeng = comboBoxLeng.SelectedItem.ToString();
				MainFunction.SaveUserSetings("CurrentLeng", MainFunction.CurrentLeng);
			}

			// Setting DialogResult closes the dialog and lets ff copy the text box values back to
			// the caller.
			this.DialogResult = DialogResult.OK;
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
