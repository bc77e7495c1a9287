using System;
using System.Drawing;
using System.Windows.Forms;

namespace GConvert
{
	/// <summary>
	/// The palette of the G colours 0..63, an 8 x 8 grid of swatches. Clicking a swatch picks
	/// its colour and closes with OK; closing without a pick is Cancel.
	/// </summary>
	public class FormGColors : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel[] pnlaColor = new System.Windows.Forms.Panel[64];
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.Container components = null;

		private Color m_SelectedColor;
		private int m_SelectedGColor;

		public Color SelectedColor
		{
			get { return m_SelectedColor; }
		}

		public int SelectedGColor
		{
			get { return m_SelectedGColor; }
		}

		public FormGColors()
		{
			InitializeComponent();

			for(int x = 0; x < 8; x++)
			{
				for(int y = 0; y < 8; y++)
				{
					// id runs row-major, as in FormColorConvert: x is the grid row and y the column.
					int id = x * 8 + y;
					this.pnlaColor[id] = new System.Windows.Forms.Panel();
					this.pnlaColor[id].BackColor = ColorFromG(id);
					this.pnlaColor[id].BorderStyle = BorderStyle.FixedSingle;
					this.pnlaColor[id].Location = new System.Drawing.Point(8 + 36 * y, 8 + 36 * x);
					this.pnlaColor[id].Name = "pnlColor" + Convert.ToString(id);
					this.pnlaColor[id].Size = new System.Drawing.Size(32, 32);
					this.pnlaColor[id].Tag = id;
					this.pnlaColor[id].Click += new System.EventHandler(this.pnlColor_Click);
					this.Controls.Add(this.pnlaColor[id]);
				}
			}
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
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnCancel);
			this.panel1.Dock = DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 296);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(296, 32);
			this.panel1.TabIndex = 0;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(110, 4);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 0;
			this.btnCancel.Text = "Cancel";
			// 
			// FormGColors
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(296, 328);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormGColors";
			this.Text = "G Colours";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The palette is the 4 x 4 x 4 RGB cube: nGColor = 16r + 4g + b, each channel at 0, 85,
		/// 170 or 255. Outside 0..63 it throws, so a typed number out of range is not taken.
		/// </summary>
		public Color ColorFromG(int nGColor)
		{
			if(nGColor < 0 || nGColor > 63)
				throw new ArgumentOutOfRangeException("nGColor", nGColor, "G colours run from 0 to 63");
			return Color.FromArgb(85 * (nGColor / 16), 85 * (nGColor / 4 % 4), 85 * (nGColor % 4));
		}

		private void pnlColor_Click(object sender, System.EventArgs e)
		{
			m_SelectedGColor = (int)((Panel)sender).Tag;
			m_SelectedColor = ColorFromG(m_SelectedGColor);
			// Setting the result closes the modal dialog.
			this.DialogResult = DialogResult.OK;
		}
	}
}
