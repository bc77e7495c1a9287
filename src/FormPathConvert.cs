using System;

namespace GConvert
{
	/// <summary>
	/// Edits the path rules (Old, New, Order) that Convert and Convert All apply.
	/// </summary>
	public class FormPathConvert : FormTableConvert
	{
		public FormPathConvert(FormMain frmMain1) : base(frmMain1, frmMain1.dsConvert1.PathConvert)
		{
			this.Name = "FormPathConvert";
			this.Text = "Path Conversion";
			this.dataGrid1.DataSource = frmMain.dsConvert1.PathConvert;
		}
	}
}
