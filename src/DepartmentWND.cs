/*
 * Shows a modal dialog where the user picks a department and an agent from two lists filled from
 * data tables, and passes the chosen ids back through ref parameters. The static ff builds the
 * form, fills both combo boxes and preselects the entries whose ids match the incoming values. The
 * row arrays are kept so a combo index can be mapped back to its row. On Load, the visible texts
 * are passed through MainFunction.GetTranslate.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;

namespace BarcodeReader
{
	public class DepartmentWND : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.Label labelDepartment;
		private System.Windows.Forms.ComboBox comboBoxDepartment;
		private System.Windows.Forms.Label labelAgent;
		private System.Windows.Forms.ComboBox comboBoxAgent;
		private System.Windows.Forms.Button buttonOK;

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.labelDepartment = new System.Windows.Forms.Label();
			this.comboBoxDepartment = new System.Windows.Forms.ComboBox();
			this.labelAgent = new System.Windows.Forms.Label();
			this.comboBoxAgent = new System.Windows.Forms.ComboBox();
			this.buttonOK = new System.Windows.Forms.Button();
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
			// labelDepartment
			// 
			this.labelDepartment.Location = new System.Drawing.Point(8, 8);
			this.labelDepartment.Name = "labelDepartment";
			this.labelDepartment.Size = new System.Drawing.Size(224, 16);
			this.labelDepartment.Text = "Department";
			// 
			// comboBoxDepartment
			// 
			this.comboBoxDepartment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDepartment.Location = new System.Drawing.Point(8, 25);
			this.comboBoxDepartment.Name = "comboBoxDepartment";
			this.comboBoxDepartment.Size = new System.Drawing.Size(224, 22);
			this.comboBoxDepartment.TabIndex = 1;
			// 
			// labelAgent
			// 
			this.labelAgent.Location = new System.Drawing.Point(8, 55);
			this.labelAgent.Name = "labelAgent";
			this.labelAgent.Size = new System.Drawing.Size(224, 16);
			this.labelAgent.Text = "Agent";
			// 
			// comboBoxAgent
			// 
			this.comboBoxAgent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxAgent.Location = new System.Drawing.Point(8, 72);
			this.comboBoxAgent.Name = "comboBoxAgent";
			this.comboBoxAgent.Size = new System.Drawing.Size(224, 22);
			this.comboBoxAgent.TabIndex = 2;
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(25, 110);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(197, 24);
			this.buttonOK.TabIndex = 3;
			this.buttonOK.Text = "OK";
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			// 
			// DepartmentWND
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Controls.Add(this.labelDepartment);
			this.Controls.Add(this.comboBoxDepartment);
			this.Controls.Add(this.labelAgent);
			this.Controls.Add(this.comboBoxAgent);
			this.Controls.Add(this.buttonOK);
			this.Menu = this.mainMenu1;
			this.Name = "DepartmentWND";
			this.Text = "Work settings";
			this.Load += new System.EventHandler(this.DepartmentWND_Load);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Rows in the same order as the combo items, so item index N maps to row N; the ids are
		/// read from these after the dialog closes.
		/// </summary>
		DataRow[] DepartmentRows;
		DataRow[] AgentRows;

		public DepartmentWND()
		{
			InitializeComponent();
		}

		/// <summary>
		/// TblDocumentTypesList and IpAdress are not read here. The ref ids are replaced only when
		/// the dialog returns OK and a combo entry is selected; otherwise they keep the caller's
		/// values.
		/// </summary>
		public static void ff(Form Owner, DataTable TblDepartmentList, DataTable TblAgentList, DataTable TblDocumentTypesList, ref Guid DepartmentId, ref Guid AgentID, string IpAdress)
		{
			DepartmentWND wnd = new DepartmentWND();
			wnd.DepartmentRows = TblDepartmentList.Select();
			// Agents are sorted by SortAgentCode with no filter, while departments keep the
			// table's own row order.
			wnd.AgentRows = TblAgentList.Select("", "SortAgentCode");

			foreach (DataRow r in wnd.DepartmentRows)
			{
				wnd.comboBoxDepartment.Items.Add(r["departmentname"].ToString());
				// Ids are compared as strings ignoring case, so a stored Guid in upper case still
				// matches the lower-case text of Guid.ToString(). If no row matches, the combo
				// stays unselected; if several match, the last one wins.
				if (String.Compare(r["departmentid"].ToString(), DepartmentId.ToString(), true) == 0)
					wnd.comboBoxDepartment.SelectedIndex = wnd.comboBoxDepartment.Items.Count - 1;
			}
			foreach (DataRow r in wnd.AgentRows)
			{
				wnd.comboBoxAgent.Items.Add(r["AgentName"].ToString() + " " + r["AgentLastName"].ToString());
				if (String.Compare(r["AgentID"].ToString(), AgentID.ToString(), true) == 0)
					wnd.comboBoxAgent.SelectedIndex = wnd.comboBoxAgent.Items.Count - 1;
			}

			// Only the OK button carries DialogResult.OK; closing through the menu leaves both ids
			// unchanged.
			if (wnd.ShowDialog(Owner) == DialogResult.OK)
			{
				if (wnd.comboBoxDepartment.SelectedIndex >= 0)
					DepartmentId = new Guid(wnd.DepartmentRows[wnd.comboBoxDepartment.SelectedIndex]["departmentid"].ToString());
				if (wnd.comboBoxAgent.SelectedIndex >= 0)
					AgentID = new Guid(wnd.AgentRows[wnd.comboBoxAgent.SelectedIndex]["AgentID"].ToString());
			}
			wnd.Dispose();
		}

		private void DepartmentWND_Load(object sender, System.EventArgs e)
		{
			this.Text = MainFunction.GetTranslate(this.Text);
			labelDepartment.Text = MainFunction.GetTranslate(labelDepartment.Text);
			labelAgent.Text = MainFunction.GetTranslate(labelAgent.Text);
			buttonOK.Text = MainFunction.GetTranslate(buttonOK.Text);
			menuItem1.Text = MainFunction.GetTranslate(menuItem1.Text);
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
