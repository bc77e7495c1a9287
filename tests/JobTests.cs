/*
 * Runs scanning and conversion through FormMain's controls against files written into a temporary
 * Folder, then checks the files that were written. ScanAndSelect is the shared setup: it shows the
 * form, scans the folder and walks the tree by slash-separated names. It selects each node on the
 * way, as a user's clicks would. Each test builds its settings from XML fragments naming the path,
 * colour and font rules it needs.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace GConvert.Tests
{
	public class JobTests
	{
		private static FormMain ScanAndSelect(Folder folder, string path)
		{
			FormMain main = new FormMain();
			main.Show();
			Ui.Get<TextBox>(main, "txtBaseDir").Text = folder.Dir;
			Ui.Click(main, "btnScan");
			TreeView tree = Ui.Get<TreeView>(main, "treeView1");
			TreeNodeCollection nodes = tree.Nodes;
			foreach(string name in path.Split('/'))
			{
				// Single throws if a name is missing or appears twice, so a scan that lists a
				// folder twice fails here.
				tree.SelectedNode = nodes.Cast<TreeNode>().Single(n => n.Text == name);
				nodes = tree.SelectedNode.Nodes;
			}
			return main;
		}

		[Fact]
		public void ScanTwiceListsEachFolderOnceAndBrowseShowsTheFiles()
		{
			using(Folder folder = new Folder(""))
			{
				folder.Write("usr/disp/a.g", "");
				folder.Write("usr/disp/notes.txt", "");
				folder.Write("other/b.g", "");
				FormMain main = ScanAndSelect(folder, "usr");
				Ui.Click(main, "btnScan");
				TreeView tree = Ui.Get<TreeView>(main, "treeView1");
				Assert.Equal(new[] { "other", "usr" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(s => s));

				// Under usr the only node is disp, and only a.g is expected in the list, not
				// notes.txt.
				tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "usr").Nodes[0];
				ListBox files = Ui.Get<ListBox>(main, "lbFiles");
				Assert.Equal(new[] { "a.g" }, files.Items.Cast<object>().Select(files.GetItemText));
				files.SelectedIndex = 0;
				Assert.Equal(Path.Combine(folder.Dir, "usr/disp/a.g"), Ui.Get<StatusBar>(main, "sBar").Text);
			}
		}

		[Fact]
		public void ConvertWritesNumberedCopiesWithTextColoursAndUserdataConverted()
		{
			using(Folder folder = new Folder(
				"<PathConvert><Old>/usr/disp</Old><New>/opt/usr/disp</New><Order>1</Order></PathConvert>" +
				"<ColourConvert><Param>ecolor</Param><Old>5</Old><New>48</New></ColourConvert>" +
				"<FontConvert><NN>00</NN><ScaleX>2</ScaleX><ScaleY>1</ScaleY><OffsetX>1</OffsetX><OffsetY>0</OffsetY><Height>1.5</Height><Font>7</Font></FontConvert>"))
			{
				folder.Write("disp/a.g",
					"height 1.1",
					"font 3",
					"ftrect 10.0 20.0 14.0 18.0  \"Hi\"",
					"ecolor 5",
					". userdata \"FOX_VAR=1^attr=PATH^conv=/usr/disp/pic^FOX_VAR=2^ attr=ECOLOR^entries=0,0,0,5,1,1,1,6^END_FOXV=1\"");
				FormMain main = ScanAndSelect(folder, "disp");
				Ui.Get<ListBox>(main, "lbFiles").SelectedIndex = 0;
				// Converting twice writes a.1.g and then a.2.g beside the source instead of
				// replacing a copy.
				Ui.Click(main, "btnConvert");
				Ui.Click(main, "btnConvert");

				// Height 1.1 matches style 00, so height and font take its 1.5 and 7. The x values
				// come from scale 2 and offset 1: 10 gives 11 and 14 gives 19, while y stays the
				// same with scale 1 and offset 0. In userdata, the PATH conv gets the path rule
				// and ".fdf", ecolor entry 5 becomes 48 while 6 stays, and the space before attr
				// is dropped.
				Assert.Equal(new[] {
					"height 1.5",
					"font 7",
					"ftrect 11 20 19 18  \"Hi\"",
					"ecolor 48",
					". userdata \"FOX_VAR=1^attr=PATH^conv=/opt/usr/disp/pic.fdf^FOX_VAR=2^attr=ECOLOR^entries=0,0,0,48,1,1,1,6^END_FOXV=1\"" },
					folder.Read("disp/a.1.g"));
				Assert.Equal(folder.Read("disp/a.1.g"), folder.Read("disp/a.2.g"));
				Assert.Contains("a.2.g\" from", File.ReadAllText(Path.Combine(folder.Dir, "GConvert.log")));
			}
		}

		[Fact]
		public void ConvertAllPlacesEachFileByTheFirstMatchingRuleInOrder()
		{
			using(Folder folder = new Folder(
				"<PathConvert><Old>/usr/</Old><New>/second/</New><Order>2</Order></PathConvert>" +
				"<PathConvert><Old>/usr/a/</Old><New>/first/</New><Order>1</Order></PathConvert>"))
			{
				folder.Write("usr/a/x.g", "ecolor 1");
				folder.Write("usr/b/y.g", "ecolor 2");
				FormMain main = ScanAndSelect(folder, "usr");
				Ui.Click(main, "btnConvertAll");

				Assert.Equal(new[] { "ecolor 1" }, folder.Read("first/x.g"));
				Assert.Equal(new[] { "ecolor 2" }, folder.Read("second/b/y.g"));
				Assert.False(Directory.Exists(Path.Combine(folder.Dir, "second/a")));
			}
		}

		[Fact]
		public void ExitSavesTheRulesAndTheBaseFolderForTheNextStart()
		{
			// The saved base folder is kept under this registry key, cleared before and after so
			// the check sees only this run's save.
			Registry.CurrentUser.DeleteSubKeyTree(@"SOLRONOR\DCS\GConvert", false);
			try
			{
				using(Folder folder = new Folder("<PathConvert><Old>/a</Old><New>/b</New><Order>1</Order></PathConvert>"))
				{
					FormMain main = new FormMain();
					Ui.Get<TextBox>(main, "txtBaseDir").Text = folder.Dir;
					// With the settings file gone, the rules the next FormMain reads can only come
					// from the save made on Exit.
					File.Delete(Path.Combine(folder.Dir, "PathConvert1745.xml"));
					Ui.Get<MenuItem>(main, "mnuFileExit").PerformClick();

					FormMain next = new FormMain();
					Assert.Equal(folder.Dir, Ui.Get<TextBox>(next, "txtBaseDir").Text);
					Assert.Equal("/b", ((dsConvert.PathConvertRow)next.dsConvert1.PathConvert.Rows[0]).New);
				}
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(@"SOLRONOR\DCS\GConvert", false);
			}
		}
	}
}
