using System;
using System.Data;

namespace GConvert
{
	/// <summary>
	/// Edits the text styles that Convert applies to ftrect text: for each style, by its height,
	/// the scale and offset of its box, and its new height and font.
	/// </summary>
	public class FormFontConvert : FormTableConvert
	{
		// The styles that ConvertFile converts, by NN, and the height each is found by.
		private static readonly string[] astrStyle = { "23", "00", "01", "02", "03", "21" };
		private static readonly double[] afStyleHeight = { 1.7, 1.1, 1.8, 0.9, 2.3, 1.4 };

		public FormFontConvert(FormMain frmMain1) : base(frmMain1, frmMain1.dsConvert1.FontConvert)
		{
			this.Name = "FormFontConvert";
			this.Text = "Font Conversion";
			AddMissingStyles();
			// The grid edits the six styles; it neither adds nor deletes one.
			DataView dvStyles = new DataView(frmMain.dsConvert1.FontConvert);
			dvStyles.AllowNew = false;
			dvStyles.AllowDelete = false;
			this.dataGrid1.DataSource = dvStyles;
		}

		/// <summary>
		/// A style with no row yet gets one that changes nothing but the font: scale 1, offset 0,
		/// its own height, and font NN.
		/// </summary>
		private void AddMissingStyles()
		{
			dsConvert.FontConvertDataTable table = frmMain.dsConvert1.FontConvert;
			for(int i = 0; i < astrStyle.Length; i++)
			{
				if(Style(astrStyle[i]) != null)
					continue;
				dsConvert.FontConvertRow row = table.NewFontConvertRow();
				row.NN = astrStyle[i];
				row.ScaleX = 1;
				row.ScaleY = 1;
				row.OffsetX = 0;
				row.OffsetY = 0;
				row.Height = afStyleHeight[i];
				row.Font = Convert.ToInt32(astrStyle[i]);
				table.Rows.Add(row);
			}
			table.AcceptChanges();
		}

		private dsConvert.FontConvertRow Style(string strNN)
		{
			foreach(dsConvert.FontConvertRow row in frmMain.dsConvert1.FontConvert.Rows)
				if(row.NN == strNN)
					return row;
			return null;
		}

		// ACNW1, height 1.7
		public double Scale23X { get { return Style("23").ScaleX; } }
		public double Scale23Y { get { return Style("23").ScaleY; } }
		public double Offset23X { get { return Style("23").OffsetX; } }
		public double Offset23Y { get { return Style("23").OffsetY; } }
		public double Height23 { get { return Style("23").Height; } }
		public int Font23 { get { return Style("23").Font; } }
		// Status1, height 1.10
		public double Scale00X { get { return Style("00").ScaleX; } }
		public double Scale00Y { get { return Style("00").ScaleY; } }
		public double Offset00X { get { return Style("00").OffsetX; } }
		public double Offset00Y { get { return Style("00").OffsetY; } }
		public double Height00 { get { return Style("00").Height; } }
		public int Font00 { get { return Style("00").Font; } }
		// Critical1, height 1.8
		public double Scale01X { get { return Style("01").ScaleX; } }
		public double Scale01Y { get { return Style("01").ScaleY; } }
		public double Offset01X { get { return Style("01").OffsetX; } }
		public double Offset01Y { get { return Style("01").OffsetY; } }
		public double Height01 { get { return Style("01").Height; } }
		public int Font01 { get { return Style("01").Font; } }
		// Terse1, height 0.9
		public double Scale02X { get { return Style("02").ScaleX; } }
		public double Scale02Y { get { return Style("02").ScaleY; } }
		public double Offset02X { get { return Style("02").OffsetX; } }
		public double Offset02Y { get { return Style("02").OffsetY; } }
		public double Height02 { get { return Style("02").Height; } }
		public int Font02 { get { return Style("02").Font; } }
		// Critical2, height 2.3
		public double Scale03X { get { return Style("03").ScaleX; } }
		public double Scale03Y { get { return Style("03").ScaleY; } }
		public double Offset03X { get { return Style("03").OffsetX; } }
		public double Offset03Y { get { return Style("03").OffsetY; } }
		public double Height03 { get { return Style("03").Height; } }
		public int Font03 { get { return Style("03").Font; } }
		// Status2, height 1.4
		public double Scale21X { get { return Style("21").ScaleX; } }
		public double Scale21Y { get { return Style("21").ScaleY; } }
		public double Offset21X { get { return Style("21").OffsetX; } }
		public double Offset21Y { get { return Style("21").OffsetY; } }
		public double Height21 { get { return Style("21").Height; } }
		public int Font21 { get { return Style("21").Font; } }
	}
}
