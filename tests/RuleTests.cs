/*
 * Tests conversion rules through the private ConvertFile, called by reflection with false as its
 * second argument, and the CUserdata and CFoxVar parsers on their own.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace GConvert.Tests
{
	public class RuleTests
	{
		[Fact]
		public void EachStyleIsFoundByItsHeightAndOtherHeightsAreCopiedThrough()
		{
			using(Folder folder = new Folder(""))
			{
				// One line per style height, plus 1.2, which matches no style; each ftrect's text
				// is its height so its output line can be found again.
				string[] heights = { "1.7", "1.1", "1.8", "0.9", "2.3", "1.4", "1.2" };
				string source = folder.Write("a.g", new[] { "font 9" }.Concat(heights.SelectMany(h => new[] {
					"height " + h, "ftrect 0.0 0.0 1.0 1.0  \"" + h + "\"" })).ToArray());
				Ui.Call(new FormMain(), "ConvertFile", new FileInfo(source), false);

				// The default font settings change only the font, to the style's NN.
				string[] output = folder.Read("a.1.g");
				// For each label, the font in force is the last "font" line written before the
				// line with that label.
				int[] fonts = heights.Select(h => Array.FindIndex(output, l => l.EndsWith("\"" + h + "\"")))
					.Select(i => int.Parse(output.Take(i).Last(l => l.StartsWith("font ")).Substring(5))).ToArray();
				// With default settings, each style's font is its NN as a number, and the
				// unmatched 1.2 keeps the file's font 9.
				Assert.Equal(new[] { 23, 0, 1, 2, 3, 21, 9 }, fonts);
				Assert.Contains("height 1.2", output);
			}
		}

		[Fact]
		public void UserdataSplitsIntoFoxVarGroupsAndJoinsBackWithoutLeadingSpaces()
		{
			// FOX_VAR groups run up to END_FOXV, which keeps the rest of the text; "a=b" stays
			// whole as one entry.
			string text = "FOX_VAR=1^ attr=ECOLOR^entries=a=b,1^FOX_VAR=2^conv=x^END_FOXV=1^rest";
			CUserdata groups = new CUserdata(text);
			Assert.Equal(2, groups.FoxVars.Length);
			Assert.Equal("ECOLOR", groups.FoxVars[0].attr);
			Assert.Equal(new[] { "a=b", "1" }, groups.FoxVars[0].entries);
			Assert.Equal("x", groups.FoxVars[1].conv);
			Assert.Equal("END_FOXV=1^rest", groups.EndFoxVar);
			Assert.Equal(text.Replace("^ attr", "^attr"), groups.ToString());

			CUserdata plain = new CUserdata("ftype=Rectangle^fname=r_frame");
			Assert.True(plain.BaseUserData);
			// Text with no FOX_VAR is base userdata and is written back with a trailing "^".
			Assert.Equal("ftype=Rectangle^fname=r_frame^", plain.ToString());

			Assert.Throws<ApplicationException>(() => new CUserdata("fname=r_frame"));
			Assert.Throws<ApplicationException>(() => new CFoxVar("FOX_VAR=1^novalue"));
		}

		[Fact]
		public void ALineThatFailsToParseIsLoggedAndCopiedThrough()
		{
			using(Folder folder = new Folder(""))
			{
				string source = folder.Write("a.g", "ecolor 1", ". userdata \"fname=r_frame\"");
				Ui.Call(new FormMain(), "ConvertFile", new FileInfo(source), false);

				Assert.Equal(File.ReadAllLines(source), folder.Read("a.1.g"));
				string log = File.ReadAllText(Path.Combine(folder.Dir, "GConvert.log"));
				Assert.Contains("Error (Line 2):Syntax error in UserData", log);
				Assert.Contains("Processed 2 lines.", log);
			}
		}
	}
}
