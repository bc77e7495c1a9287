/*
 * Drives the rule dialogs through FormMain as a user would, each test inside its own Folder so
 * that FormMain reads and writes the settings file there. A second FormMain built in the same
 * folder then shows what was saved. Private fields are reached with Ui.Get and buttons and
 * swatches are pressed with Ui.Click.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace GConvert.Tests
{
	public class DialogTests
	{
		[Fact]
		public void StartReadsTheRulesFromTheSettingsFile()
		{
			using(new Folder("<PathConvert><Old>/usr</Old><New>/opt/usr</New><Order>3</Order></PathConvert>"))
			{
				FormMain main = new FormMain();
				Assert.Equal("G File Converter", main.Text);
				dsConvert.PathConvertRow rule = (dsConvert.PathConvertRow)main.dsConvert1.PathConvert.Rows[0];
				Assert.Equal("/usr", rule.Old);
				Assert.Equal(3, rule.Order);
				Assert.Equal(3, Ui.Get<ImageList>(main, "imageList1").Images.Count);
			}
		}

		[Fact]
		public void ColourPickedOrTypedIsSavedAndComesBack()
		{
			using(new Folder(""))
			{
				FormMain main = new FormMain();
				FormColorConvert colours = Ui.Get<FormColorConvert>(main, "frmColourConvert");
				FormGColors palette = Ui.Get<FormGColors>(main, "frmGColors");
				// Entry 5 of the ecolor column; it is read back below as NewGColor("ecolor", 5).
				Ui.Get<TextBox[]>(colours, "txtaENew")[5].Text = "48";
				// 64 is outside 0..63, so ColorFromG throws and entry 6 is expected to read back
				// as 6, its own value.
				Ui.Get<TextBox[]>(colours, "txtaENew")[6].Text = "64";	// out of the palette: not taken

				// Picking from the palette: a swatch is clicked once the modal palette runs.
				Timer pick = new Timer();
				pick.Interval = 100;
				pick.Tick += delegate { pick.Stop(); Ui.Click(palette.Controls["pnlColor12"]); };
				pick.Start();
				Panel fNew7 = Ui.Get<Panel[]>(colours, "pnlaFNew")[7];
				Ui.Click(fNew7);
				Assert.Equal(palette.ColorFromG(12), fNew7.BackColor);
				// 12 = 16*0 + 4*3 + 0, so red 0, green 3*85 = 255, blue 0.
				Assert.Equal(Color.FromArgb(0, 255, 0), palette.ColorFromG(12));

				Ui.Click(colours, "btnOK");
				FormColorConvert again = Ui.Get<FormColorConvert>(new FormMain(), "frmColourConvert");
				Assert.Equal(48, again.NewGColor("ecolor", 5));
				Assert.Equal(6, again.NewGColor("ecolor", 6));
				Assert.Equal(12, again.NewGColor("fcolor", 7));
			}
		}

		[Fact]
		public void FontSettingsStartAsTheStyleItselfAndOkSavesThem()
		{
			using(new Folder(""))
			{
				FormMain main = new FormMain();
				FormFontConvert fonts = Ui.Get<FormFontConvert>(main, "frmFontConvert");
				Assert.Equal(1, fonts.Scale02X);
				Assert.Equal(0.9, fonts.Height02);
				Assert.Equal(21, fonts.Font21);

				DataGrid grid = Ui.Get<DataGrid>(fonts, "dataGrid1");
				// Row 1 is style 00 because the rows are added in astrStyle order, "23" first, and
				// column 1 is ScaleX, after NN.
				grid[1, 1] = 2.5;	// ScaleX of style 00
				Ui.Click(fonts, "btnOK");
				grid[1, 1] = 7.0;
				// Cancel rejects only the 7.0 made after OK accepted 2.5.
				Ui.Click(fonts, "btnCancel");
				Assert.Equal(2.5, fonts.Scale00X);

				FormFontConvert again = Ui.Get<FormFontConvert>(new FormMain(), "frmFontConvert");
				Assert.Equal(2.5, again.Scale00X);
				Assert.Equal(0, again.Font00);
			}
		}

		[Fact]
		public void PathRuleSavedWithOkComesBackAndCancelDropsAnEdit()
		{
			using(new Folder("<PathConvert><Old>/usr</Old><New>/opt/usr</New><Order>1</Order></PathConvert>"))
			{
				FormMain main = new FormMain();
				FormPathConvert paths = Ui.Get<FormPathConvert>(main, "frmPathConvert");
				// The rule is added to the table directly, not through the grid; OK still saves
				// it.
				dsConvert.PathConvertRow rule = main.dsConvert1.PathConvert.NewPathConvertRow();
				rule.Old = "/usr/disp";
				rule.New = "/opt/disp";
				main.dsConvert1.PathConvert.Rows.Add(rule);
				Ui.Click(paths, "btnOK");
				rule.New = "/elsewhere";
				Ui.Click(paths, "btnCancel");
				Assert.Equal("/opt/disp", rule.New);
				Assert.Equal(2, main.dsConvert1.PathConvert.Rows.Count);

				dsConvert again = new FormMain().dsConvert1;
				Assert.Equal(2, again.PathConvert.Rows.Count);
				Assert.Equal("/opt/disp", ((dsConvert.PathConvertRow)again.PathConvert.Rows[1]).New);
				// Order was never set, so the reloaded rule has the column's DefaultValue 0.
				Assert.Equal(0, ((dsConvert.PathConvertRow)again.PathConvert.Rows[1]).Order);
			}
		}
	}
}
