using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace GConvert.Tests
{
	/// <summary>
	/// A folder of its own for each test, holding the settings file, and the current folder
	/// while the test runs, as FormMain reads and writes there.
	/// </summary>
	public class Folder : IDisposable
	{
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "gconvert-" + Guid.NewGuid().ToString("N"));
		private readonly string oldDir = Environment.CurrentDirectory;

		public Folder(string settings)
		{
			Directory.CreateDirectory(Dir);
			File.WriteAllText(Path.Combine(Dir, "PathConvert1745.xml"), "<dsConvert>" + settings + "</dsConvert>");
			Environment.CurrentDirectory = Dir;
		}

		public string Write(string file, params string[] lines)
		{
			string path = Path.Combine(Dir, file);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllLines(path, lines);
			return path;
		}

		public string[] Read(string file)
		{
			return File.ReadAllLines(Path.Combine(Dir, file));
		}

		public void Dispose()
		{
			Environment.CurrentDirectory = oldDir;
			Directory.Delete(Dir, true);
		}
	}

	/// <summary>
	/// Reaches the forms' own controls and handlers, as a user's clicks do.
	/// </summary>
	public static class Ui
	{
		private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		public static T Get<T>(object form, string field)
		{
			return (T)form.GetType().GetField(field, Any).GetValue(form);
		}

		public static object Call(object form, string method, params object[] args)
		{
			return form.GetType().GetMethod(method, Any).Invoke(form, args);
		}

		public static void Click(Control control)
		{
			typeof(Control).GetMethod("OnClick", Any).Invoke(control, new object[] { EventArgs.Empty });
		}

		public static void Click(Form form, string control)
		{
			Click(form.Controls.Find(control, true)[0]);
		}
	}
}
