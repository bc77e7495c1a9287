/*
 * Builds the conversion rules as a typed DataSet written by hand, with three tables. Each table is
 * a DataTable subclass that adds its columns in its constructor and makes its rows as the matching
 * typed row class through GetRowType and NewRowFromBuilder. The properties on the set and on the
 * rows only cast what the untyped Tables and column indexers return. So the table names and column
 * names must match the strings used here exactly.
 */
using System;
using System.Data;

namespace GConvert
{
	/// <summary>
	/// The conversion rules, kept in PathConvert1745.xml: the path rules (PathConvert), the
	/// colour table (ColourConvert) and the text styles (FontConvert).
	/// </summary>
	public class dsConvert : DataSet
	{
		public dsConvert()
		{
			this.DataSetName = "dsConvert";
			// Tables are looked up later by name, not by position, so the name each table passes
			// to its base constructor is what the properties below depend on.
			this.Tables.Add(new PathConvertDataTable());
			this.Tables.Add(new ColourConvertDataTable());
			this.Tables.Add(new FontConvertDataTable());
		}

		public PathConvertDataTable PathConvert
		{
			// The Tables indexer gives null for a name it lacks, and casting null gives null, so a
			// renamed table shows up as a NullReferenceException at the caller.
			get { return (PathConvertDataTable)this.Tables["PathConvert"]; }
		}

		public ColourConvertDataTable ColourConvert
		{
			get { return (ColourConvertDataTable)this.Tables["ColourConvert"]; }
		}

		public FontConvertDataTable FontConvert
		{
			get { return (FontConvertDataTable)this.Tables["FontConvert"]; }
		}

		public class PathConvertDataTable : DataTable
		{
			public PathConvertDataTable() : base("PathConvert")
			{
				this.Columns.Add("Old", typeof(string));
				this.Columns.Add("New", typeof(string));
				// Only Order has a default: a rule added without an Order reads back as 0, and the
				// path rule test checks this after a save and reload. Old and New hold DBNull
				// until they are set.
				this.Columns.Add("Order", typeof(int)).DefaultValue = 0;
			}

			public PathConvertRow NewPathConvertRow()
			{
				// NewRow builds its row through NewRowFromBuilder below, so this cast holds; the
				// row stays detached until it is added to Rows.
				return (PathConvertRow)this.NewRow();
			}

			/// <summary>
			/// GetRowType and NewRowFromBuilder must name the same row class, or NewRow's result
			/// fails the cast in NewPathConvertRow.
			/// </summary>
			protected override Type GetRowType()
			{
				return typeof(PathConvertRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new PathConvertRow(builder);
			}
		}

		public class PathConvertRow : DataRow
		{
			internal PathConvertRow(DataRowBuilder builder) : base(builder)
			{
			}

			public string Old
			{
				// A DBNull value makes this cast throw InvalidCastException, so read Old only from
				// a row where it was set or loaded.
				get { return (string)this["Old"]; }
				set { this["Old"] = value; }
			}

			public string New
			{
				get { return (string)this["New"]; }
				set { this["New"] = value; }
			}

			public int Order
			{
				get { return (int)this["Order"]; }
				set { this["Order"] = value; }
			}
		}

		public class ColourConvertDataTable : DataTable
		{
			public ColourConvertDataTable() : base("ColourConvert")
			{
				// A row maps the value Old of the file parameter named by Param to New; in the
				// tests, "ecolor 5" becomes "ecolor 48" by the row ecolor, 5, 48.
				this.Columns.Add("Param", typeof(string));
				this.Columns.Add("Old", typeof(int));
				this.Columns.Add("New", typeof(int));
			}

			public ColourConvertRow NewColourConvertRow()
			{
				return (ColourConvertRow)this.NewRow();
			}

			protected override Type GetRowType()
			{
				return typeof(ColourConvertRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new ColourConvertRow(builder);
			}
		}

		public class ColourConvertRow : DataRow
		{
			internal ColourConvertRow(DataRowBuilder builder) : base(builder)
			{
			}

			public string Param
			{
				get { return (string)this["Param"]; }
				set { this["Param"] = value; }
			}

			public int Old
			{
				// Old and New have no default, so reading either from a new row that has not set
				// them throws.
				get { return (int)this["Old"]; }
				set { this["Old"] = value; }
			}

			public int New
			{
				get { return (int)this["New"]; }
				set { this["New"] = value; }
			}
		}

		/// <summary>
		/// A row a text style: NN names the style ("23", "00", "01", "02", "03", "21").
		/// </summary>
		public class FontConvertDataTable : DataTable
		{
			public FontConvertDataTable() : base("FontConvert")
			{
				// NN is a string so that "00" keeps its leading zero, while Font is an int, so a
				// default row for style "00" gets font 0.
				this.Columns.Add("NN", typeof(string));
				this.Columns.Add("ScaleX", typeof(double));
				this.Columns.Add("ScaleY", typeof(double));
				this.Columns.Add("OffsetX", typeof(double));
				this.Columns.Add("OffsetY", typeof(double));
				// Height is the height written for the style; with Height 1.5 for style 00,
				// "height 1.1" in a file becomes "height 1.5".
				this.Columns.Add("Height", typeof(double));
				this.Columns.Add("Font", typeof(int));
			}

			public FontConvertRow NewFontConvertRow()
			{
				return (FontConvertRow)this.NewRow();
			}

			protected override Type GetRowType()
			{
				return typeof(FontConvertRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new FontConvertRow(builder);
			}
		}

		public class FontConvertRow : DataRow
		{
			internal FontConvertRow(DataRowBuilder builder) : base(builder)
			{
			}

			public string NN
			{
				get { return (string)this["NN"]; }
				set { this["NN"] = value; }
			}

			public double ScaleX
			{
				get { return (double)this["ScaleX"]; }
				set { this["ScaleX"] = value; }
			}

			public double ScaleY
			{
				get { return (double)this["ScaleY"]; }
				set { this["ScaleY"] = value; }
			}

			public double OffsetX
			{
				get { return (double)this["OffsetX"]; }
				set { this["OffsetX"] = value; }
			}

			public double OffsetY
			{
				get { return (double)this["OffsetY"]; }
				set { this["OffsetY"] = value; }
			}

			public double Height
			{
				get { return (double)this["Height"]; }
				set { this["Height"] = value; }
			}

			public int Font
			{
				get { return (int)this["Font"]; }
				set { this["Font"] = value; }
			}
		}
	}
}
