using System;
using System.Data;
using System.Windows.Forms;

namespace GConvert
{
	/// <summary>
	/// A dialog that edits one table of the rules in a grid: OK saves the rules, Cancel drops
	/// what was edited since they were read or last saved.
	/// </summary>
	public class FormTableConvert : System.Windows.Forms.Form
	{
		protected System.Windows.Forms.DataGrid dataGrid1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.Container components = null;

		protected FormMain frmMain = null;
		private DataTable table = null;

		public FormTableConvert(FormMain frmMain1, DataTable table1)
		{
			InitializeComponent();
			frmMain = frmMain1;
			table = table1;
			// The rules as read are what Cancel goes back to.
			table.AcceptChanges();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.dataGrid1 = new System.Windows.Forms.DataGrid();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// dataGrid1
			// 
			this.dataGrid1.CaptionVisible = false;
			this.dataGrid1.DataMember = "";
			this.dataGrid1.Dock = DockStyle.Fill;
			this.dataGrid1.Location = new System.Drawing.Point(0, 0);
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.Size = new System.Drawing.Size(520, 288);
			this.dataGrid1.TabIndex = 0;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnOK);
			this.panel1.Controls.Add(this.btnCancel);
			this.panel1.Dock = DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 288);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(520, 32);
			this.panel1.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(152, 4);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(296, 4);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// FormTableConvert
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(520, 320);
			this.Controls.Add(this.dataGrid1);
			this.Controls.Add(this.panel1);
			this.Name = "FormTableConvert";
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// btnOK has DialogResult OK, so the form closes after the edit in the grid is ended, the
		/// rules are saved and the edits are accepted, so that a later Cancel keeps them.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			this.BindingContext[this.dataGrid1.DataSource].EndCurrentEdit();
			frmMain.SaveAll();
			table.AcceptChanges();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.BindingContext[this.dataGrid1.DataSource].CancelCurrentEdit();
			table.RejectChanges();
		}
	}
}
