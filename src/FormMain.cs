/*
 * Main window of a converter for .g text files: the user picks a base folder, scans it into a
 * folder tree, lists the .g files of a chosen folder and converts either the selected files or
 * every file under a top-level "usr" folder. ConvertFile reads a file line by line and writes a
 * new one. It remaps colour numbers through the colour dialog, replaces height and font settings,
 * resizes ftrect text boxes from the font dialog's values and rewrites paths inside userdata
 * strings from the path-conversion rows. The path rows live in dsConvert1, loaded from an XML file
 * at start and saved on Exit along with the base folder in the registry; Convert All first copies
 * them into dsConvertFileLoc with the system's path separator. Each conversion appends to a log
 * file in the start-up folder.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.IO;
using Microsoft.Win32;

namespace GConvert
{
	/// <summary>
	/// Summary description for FormMain.
	/// </summary>
	public class FormMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.TextBox txtBaseDir;
		private System.Windows.Forms.Button btnConvert;
		private System.Windows.Forms.ListBox lbFiles;
		private System.Windows.Forms.Button btnScan;
		private System.Windows.Forms.StatusBar sBar;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuFile;
		private System.Windows.Forms.MenuItem mnuFileScan;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem mnuFileExit;
		private System.Windows.Forms.MenuItem mnuConfig;
		private System.Windows.Forms.MenuItem mnuConfigFontConvert;
		private System.Windows.Forms.MenuItem mnuConfigColourConvert;
		private System.Windows.Forms.MenuItem mnuConfigPathConvert;
		private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Button btnConvertAll;
		private System.Windows.Forms.ImageList imageList1;

		private string m_LogFile;			// The path of the file that will be logged to

		private FormColorConvert frmColourConvert = null;		// Colour conversion dialog
		private FormFontConvert  frmFontConvert = null;		// Font conversion dialog
		private FormGColors		 frmGColors = null;			// G Colours
		private FormPathConvert  frmPathConvert = null;

		public dsConvert dsConvert1 = null;			// The dataset for the doConvert structure. (Path conversions)
		/// <summary>
		/// Filled only by btnConvertAll_Click; ConvertFile reads it when placing output in a new
		/// location, so it must be built before that path is taken.
		/// </summary>
		private dsConvert dsConvertFileLoc = null;	// The dataset for the doConvert structure. (Path conversions)


		public FormMain()
		{
			// The controls must exist before LoadAll, which writes the saved base path into
			// txtBaseDir.
			InitializeComponent();

			// instance dataset
			dsConvert1 = new dsConvert();
      
			// dsConvert1 is created first because LoadAll reads the saved rows into it.
			LoadAll();
			frmFontConvert = new FormFontConvert(this);
			frmGColors = new FormGColors();
			frmColourConvert = new FormColorConvert( frmGColors, this );
			frmPathConvert = new FormPathConvert(this);
			// Fixed once at start, so later changes to the current directory don't move the log.
			m_LogFile = Directory.GetCurrentDirectory() + "\\GConvert.log";
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormMain));
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnConvertAll = new System.Windows.Forms.Button();
			this.btnScan = new System.Windows.Forms.Button();
			this.btnConvert = new System.Windows.Forms.Button();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.txtBaseDir = new System.Windows.Forms.TextBox();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.lbFiles = new System.Windows.Forms.ListBox();
			this.sBar = new System.Windows.Forms.StatusBar();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuFile = new System.Windows.Forms.MenuItem();
			this.mnuFileScan = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mnuFileExit = new System.Windows.Forms.MenuItem();
			this.mnuConfig = new System.Windows.Forms.MenuItem();
			this.mnuConfigFontConvert = new System.Windows.Forms.MenuItem();
			this.mnuConfigColourConvert = new System.Windows.Forms.MenuItem();
			this.mnuConfigPathConvert = new System.Windows.Forms.MenuItem();
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnConvertAll);
			this.panel1.Controls.Add(this.btnScan);
			this.panel1.Controls.Add(this.btnConvert);
			this.panel1.Controls.Add(this.btnBrowse);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.txtBaseDir);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(616, 32);
			this.panel1.TabIndex = 0;
			// 
			// btnConvertAll
			// 
			this.btnConvertAll.Location = new System.Drawing.Point(536, 8);
			this.btnConvertAll.Name = "btnConvertAll";
			this.btnConvertAll.Size = new System.Drawing.Size(72, 22);
			this.btnConvertAll.TabIndex = 5;
			this.btnConvertAll.Text = "Convert All";
			this.btnConvertAll.Click += new System.EventHandler(this.btnConvertAll_Click);
			// 
			// btnScan
			// 
			this.btnScan.Location = new System.Drawing.Point(416, 8);
			this.btnScan.Name = "btnScan";
			this.btnScan.Size = new System.Drawing.Size(48, 22);
			this.btnScan.TabIndex = 4;
			this.btnScan.Text = "Scan";
			this.btnScan.Click += new System.EventHandler(this.btnScan_Click);
			// 
			// btnConvert
			// 
			this.btnConvert.Location = new System.Drawing.Point(464, 8);
			this.btnConvert.Name = "btnConvert";
			this.btnConvert.Size = new System.Drawing.Size(72, 22);
			this.btnConvert.TabIndex = 3;
			this.btnConvert.Text = "Convert";
			this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(392, 8);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(24, 22);
			this.btnBrowse.TabIndex = 2;
			this.btnBrowse.Text = "...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Base Dir:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtBaseDir
			// 
			this.txtBaseDir.Location = new System.Drawing.Point(68, 8);
			this.txtBaseDir.Name = "txtBaseDir";
			this.txtBaseDir.Size = new System.Drawing.Size(324, 20);
			this.txtBaseDir.TabIndex = 0;
			this.txtBaseDir.Text = @"C:\DCS\g_files";
			// 
			// lbFiles
			// 
			this.lbFiles.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbFiles.DisplayMember = "Name";
			this.lbFiles.IntegralHeight = false;
			this.lbFiles.Location = new System.Drawing.Point(203, 32);
			this.lbFiles.MultiColumn = true;
			this.lbFiles.Name = "lbFiles";
			this.lbFiles.Size = new System.Drawing.Size(413, 392);
			this.lbFiles.TabIndex = 1;
			this.lbFiles.SelectedIndexChanged += new System.EventHandler(this.lbFiles_SelectedIndexChanged);
			// 
			// sBar
			// 
			this.sBar.Location = new System.Drawing.Point(0, 424);
			this.sBar.Name = "sBar";
			this.sBar.Size = new System.Drawing.Size(616, 22);
			this.sBar.TabIndex = 2;
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuFile,
																					  this.mnuConfig});
			// 
			// mnuFile
			// 
			this.mnuFile.Index = 0;
			this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuFileScan,
																					this.menuItem1,
																					this.mnuFileExit});
			this.mnuFile.Text = "&File";
			// 
			// mnuFileScan
			// 
			this.mnuFileScan.Index = 0;
			this.mnuFileScan.Text = "&Scan";
			this.mnuFileScan.Click += new System.EventHandler(this.mnuFileScan_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.Text = "-";
			// 
			// mnuFileExit
			// 
			this.mnuFileExit.Index = 2;
			this.mnuFileExit.Text = "E&xit";
			this.mnuFileExit.Click += new System.EventHandler(this.mnuFileExit_Click);
			// 
			// mnuConfig
			// 
			this.mnuConfig.Index = 1;
			this.mnuConfig.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuConfigFontConvert,
																					  this.mnuConfigColourConvert,
																					  this.mnuConfigPathConvert});
			this.mnuConfig.Text = "&Config";
			// 
			// mnuConfigFontConvert
			// 
			this.mnuConfigFontConvert.Index = 0;
			this.mnuConfigFontConvert.Text = "&Font Conversion...";
			this.mnuConfigFontConvert.Click += new System.EventHandler(this.mnuConfigFontConvert_Click);
			// 
			// mnuConfigColourConvert
			// 
			this.mnuConfigColourConvert.Index = 1;
			this.mnuConfigColourConvert.Text = "&Colour Conversion...";
			this.mnuConfigColourConvert.Click += new System.EventHandler(this.mnuConfigColourConvert_Click);
			// 
			// mnuConfigPathConvert
			// 
			this.mnuConfigPathConvert.Index = 2;
			this.mnuConfigPathConvert.Text = "&Path Conversion...";
			this.mnuConfigPathConvert.Click += new System.EventHandler(this.mnuConfigPathConvert_Click);
			// 
			// treeView1
			// 
			this.treeView1.Dock = System.Windows.Forms.DockStyle.Left;
			this.treeView1.ImageList = this.imageList1;
			this.treeView1.Location = new System.Drawing.Point(0, 32);
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(200, 392);
			this.treeView1.TabIndex = 3;
			this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(200, 32);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 392);
			this.splitter1.TabIndex = 4;
			this.splitter1.TabStop = false;
			// 
			// FormMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(616, 446);
			this.Controls.Add(this.lbFiles);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.treeView1);
			this.Controls.Add(this.sBar);
			this.Controls.Add(this.panel1);
			this.Menu = this.mainMenu1;
			this.Name = "FormMain";
			this.Text = "G File Converter";
			this.Load += new System.EventHandler(this.FormMain_Load);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Height lines are consumed and held until the next ftrect; the value needs a decimal
		/// point, so a line like "height 2" falls to the integer pattern and is copied unchanged.
		/// </summary>
		static Regex rgxHeightProperty = new Regex(@"^\s*height (-?\d+\.\d+)$");
		/// <summary>
		/// Groups: 1 is the indent, 2 the attribute name, 3 an unsigned integer value; negative
		/// values don't match.
		/// </summary>
		static Regex rgxSimpleIntProperty = new Regex(@"^(\s*)(\w+) (\d+)$");
		/// <summary>
		/// Group 1 keeps everything up to the opening quote so the line can be rebuilt around the
		/// converted string in group 2.
		/// </summary>
		static Regex rgxUserdata = new Regex(@"^(\s*\. userdata )""(.+)""$");
		/// <summary>
		/// Four coordinates of at most three integer digits each, then the quoted text in group 6;
		/// a coordinate such as 1000.0, or one without a decimal point, makes the line pass through
		/// unchanged.
		/// </summary>
		static Regex rgxText = new Regex(@"^(\s*)ftrect (-?\d{1,3}\.\d{0,6}) (-?\d{1,3}\.\d{0,6}) (-?\d{1,3}\.\d{0,6}) (-?\d{1,3}\.\d{0,6})\s+""(.*)""$");

		static Regex rgxFVPath = new Regex(@"(/opt/[\w\d/_]+)(\.fdf)?");
		static Regex rgxFilePath = new Regex(@"(/opt/[\w\d/_]+)");
		/// <summary>
		/// Matches a path under /opt/, an optional $-prefixed part and an optional .fdf; group 3 is
		/// empty when the extension is absent.
		/// </summary>
		static Regex rgxFileSubPath = new Regex(@"(/opt/[\w\d/_]+)(\$[\w\d_]+)?(\.fdf)?");

		[STAThread]
		static void Main() 
		{
			Application.Run(new FormMain());
		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			// Opens the dialog at the current base folder and leaves the text unchanged on cancel.
			folderBrowserDialog1.SelectedPath = txtBaseDir.Text;
			if(folderBrowserDialog1.ShowDialog() == DialogResult.OK)
				txtBaseDir.Text = folderBrowserDialog1.SelectedPath;
		}

		private void btnScan_Click(object sender, System.EventArgs e)
		{
			if(!Directory.Exists(txtBaseDir.Text))
			{
				MessageBox.Show("Dir not found", "Error");
				return;
			}
			// Both views are cleared so a rescan doesn't leave entries from the previous folder.
			lbFiles.Items.Clear();
			treeView1.Nodes.Clear();
			// Scan directory
			DirectoryInfo di = new DirectoryInfo(txtBaseDir.Text);
			// A null parent makes the base folder's subfolders the top-level nodes; the base
			// folder itself gets no node, so its own .g files can't be listed.
			AddDirectoriesToTree(di, null);
		}

		/// <summary>
		/// Builds the tree depth-first; each node's Tag holds its DirectoryInfo, which the
		/// selection and Convert All handlers read back. Image 1 is shown normally and image 2 when
		/// selected.
		/// </summary>
		void AddDirectoriesToTree(DirectoryInfo dir, TreeNode treeNode) 
		{
			TreeNode subTree;

			DirectoryInfo[] subs = dir.GetDirectories();
			foreach(DirectoryInfo subdir in subs) 
			{
				subTree = new TreeNode(subdir.Name, 1, 2);
				subTree.Tag = subdir;
				if (treeNode == null)
					treeView1.Nodes.Add(subTree);
				else
					treeNode.Nodes.Add(subTree);
				AddDirectoriesToTree(subdir, subTree);
			}
		}

		private void lbFiles_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Only a single selection is echoed; with several selected the status text stays as it
			// was.
			if(lbFiles.SelectedItems.Count == 1) 
			{
				FileInfo fi = (FileInfo)lbFiles.SelectedItem;
				sBar.Text = fi.FullName;
			}
		}


		private void btnConvertSettings_Click(object sender, System.EventArgs e)
		{
			frmFontConvert.ShowDialog();
		}

		private void btnConvert_Click(object sender, System.EventArgs e)
		{
			// Each selected file gets a numbered copy beside it, so the source file is not
			// overwritten.
			for(int nFile = 0; nFile < lbFiles.SelectedItems.Count; nFile++) 
			{
				FileInfo fi = (FileInfo)lbFiles.SelectedItems[nFile];
				sBar.Text = "Converting " + fi.Name;
				FileInfo dest = ConvertFile(fi, false);
				sBar.Text = "Finished " + fi.Name + " as " + dest.Name;
			}
		}

		/// <summary>
		/// Converts one file and returns the written file, or null when no path rule places it.
		/// With bPutInNewLocation the output path comes from the first dsConvertFileLoc row, in
		/// Order, whose Old text is found in the full path after its first character; otherwise it
		/// is a numbered sibling of the input.
		/// </summary>
		private FileInfo ConvertFile(FileInfo fi, bool bPutInNewLocation)
		{
			if(!fi.Exists)
				throw new FileNotFoundException("File not found", fi.FullName);
			int nFileCopyCount=1;
			FileInfo fiOut = null;
			int nLineCount = 0;
			int nOutLines=0;
			if(bPutInNewLocation) 
			{
				// Get new location/path
				string strFile = fi.FullName;
				int nIndex = -1;
				// Rows are visited by Order so earlier rules win when several could match.
				DataView sortedView = new DataView(dsConvertFileLoc.PathConvert, "", "Order", DataViewRowState.CurrentRows);
				foreach(DataRowView rowView in sortedView) 
				{
					dsConvert.PathConvertRow row = (dsConvert.PathConvertRow)rowView.Row;
					// Look for "/opt/G"
					nIndex = strFile.IndexOf(row.Old);
					if(nIndex > 0) 
					{
						string strNew = strFile.Substring(0, nIndex) + row.New + strFile.Substring(nIndex+row.Old.Length);
						fiOut = new FileInfo(strNew);
						break;
					}
				}
			}
			else 
			{
				// nFileCopyCount is incremented to find an unused filename
				do 
				{
					// For "panel.g" this tries "panel.1.g", then "panel.2.g" and so on until a
					// name is free.
					string strFileOut = fi.DirectoryName + @"\" + fi.Name.Substring(0, fi.Name.Length-fi.Extension.Length) + "." + nFileCopyCount.ToString() + fi.Extension;
					fiOut = new FileInfo(strFileOut);
					nFileCopyCount++;
				} while(fiOut.Exists);
			}
			// No rule matched, so nothing is written or logged for this file.
			if(fiOut == null)
				return null;

			// The log is opened in append mode for each file, so earlier entries are kept.
			StreamWriter swLog = new StreamWriter(m_LogFile, true);
			swLog.WriteLine(DateTime.Now.ToString("d-MMM-y hh:mm:ss") + " - Creating file \"" + fiOut.FullName + "\" from \"" + fi.FullName + "\"");

			StreamReader sr;
			try 
			{
				// If the input can't be opened, the log is closed before the error propagates; the
				// header line for this file is already written.
				sr = new StreamReader(fi.FullName);
			} 
			catch 
			{
				swLog.Close();
				throw;
			}
			StreamWriter sw;
			try 
			{
				sw = new StreamWriter(fiOut.FullName, false);
			} 
			catch 
			{
				// A first failure to open the output is taken to mean its folder is missing. Any
				// other failure throws again here, after the input and the log are closed.
				try 
				{
					Directory.CreateDirectory(fiOut.DirectoryName);
					sw = new StreamWriter(fiOut.FullName, false);
				} 
				catch 
				{
					sr.Close();
					swLog.Close();
					throw;
				}
			}

			// From here the finally block closes input, output and log whatever happens while
			// reading.
			try 
			{
				// Current values track the last height and font seen in the input; Last values
				// track what has been written, so a height or font line is emitted only when it
				// changes. A font of -1 means none seen or written yet.
				double fCurrentHeight = 0;
				double fLastHeight = 0;
				int nCurrentFont = -1;
				int nLastFont = -1;

				string strLine;
				while((strLine = sr.ReadLine()) != null ) 
				{
					nLineCount++;
					try 
					{
						Match mh;
						mh = rgxHeightProperty.Match(strLine);
						if(mh.Success) 
						{
							// Height lines are not copied; the value is written later, and only in
							// front of an ftrect.
							fCurrentHeight = Convert.ToDouble(mh.Groups[1].Value);
							continue;
						}
						mh = rgxSimpleIntProperty.Match(strLine);
						if(mh.Success) 
						{
							string strAttr = mh.Groups[2].Value;
							int Value = Convert.ToInt32(mh.Groups[3].Value);
							switch(strAttr) 
							{
								case "ecolor":
								case "fcolor":
								case "tcolor":
									// Colour numbers are mapped by the colour dialog, keyed by the
									// attribute name.
									Value = frmColourConvert.NewGColor(strAttr, Value);
									sw.WriteLine(mh.Groups[1].Value + strAttr + " " + Value.ToString());
									nOutLines++;
									break;
								case "font":
									// Process it later when the *next* ftrect is read
									nCurrentFont = Value;
									break;
								// Any other integer attribute is copied unchanged.
								default:
									sw.WriteLine(strLine);
									nOutLines++;
									break;
							}
							continue;
						}

						mh = rgxText.Match(strLine);
						if(mh.Success) 
						{
							double x0 = Convert.ToDouble(mh.Groups[2].Value);
							double y0 = Convert.ToDouble(mh.Groups[3].Value);
							double x1 = Convert.ToDouble(mh.Groups[4].Value);
							double y1 = Convert.ToDouble(mh.Groups[5].Value);
							// Box size; ys is y0 minus y1, and y1 is rebuilt below the same way,
							// so the vertical direction of the box is kept.
							double xs = x1 - x0;
							double ys = y0 - y1;
							double xo = 0;
							double yo = 0;
							double fNewHeight;
							int nNewFont;
							// The held height picks one of six font profiles, each compared within
							// 0.00001 of its value; any other height keeps the box as it is.
							string strText = mh.Groups[6].Value;

							// Do appropriate conversion for this string
							if(fCurrentHeight > 1.69999 && fCurrentHeight < 1.70001) 
							{	
								// ACNW1 1.7
								xs *= frmFontConvert.Scale23X;
								ys *= frmFontConvert.Scale23Y;
								xo = frmFontConvert.Offset23X;
								yo = frmFontConvert.Offset23Y;
								fNewHeight = frmFontConvert.Height23;
								nNewFont = frmFontConvert.Font23;
							} 
							else if(fCurrentHeight > 1.09999 && fCurrentHeight < 1.10001) 
							{
								// Status1 1.10
								xs *= frmFontConvert.Scale00X;
								ys *= frmFontConvert.Scale00Y;
								xo = frmFontConvert.Offset00X;
								yo = frmFontConvert.Offset00Y;
								fNewHeight = frmFontConvert.Height00;
								nNewFont = frmFontConvert.Font00;
							}
							else if(fCurrentHeight > 1.79999 && fCurrentHeight < 1.80001) 
							{
								// Critical1 1.8
								xs *= frmFontConvert.Scale01X;
								ys *= frmFontConvert.Scale01Y;
								xo = frmFontConvert.Offset01X;
								yo = frmFontConvert.Offset01Y;
								fNewHeight = frmFontConvert.Height01;
								nNewFont = frmFontConvert.Font01;
							}
							else if(fCurrentHeight > 0.89999 && fCurrentHeight < 0.90001) 
							{
								// Terse1 0.9
								xs *= frmFontConvert.Scale02X;
								ys *= frmFontConvert.Scale02Y;
								xo = frmFontConvert.Offset02X;
								yo = frmFontConvert.Offset02Y;
								fNewHeight = frmFontConvert.Height02;
								nNewFont = frmFontConvert.Font02;
							} 
							else if(fCurrentHeight > 2.29999 && fCurrentHeight < 2.30001) 
							{
								// critical2 2.3
								xs *= frmFontConvert.Scale03X;
								ys *= frmFontConvert.Scale03Y;
								xo = frmFontConvert.Offset03X;
								yo = frmFontConvert.Offset03Y;
								fNewHeight = frmFontConvert.Height03;
								nNewFont = frmFontConvert.Font03;
							} 
							else if(fCurrentHeight > 1.39999 && fCurrentHeight < 1.40001) 
							{ 
								// Status2 
								xs *= frmFontConvert.Scale21X;
								ys *= frmFontConvert.Scale21Y;
								xo = frmFontConvert.Offset21X;
								yo = frmFontConvert.Offset21Y;
								fNewHeight = frmFontConvert.Height21;
								nNewFont = frmFontConvert.Font21;
							} 
							else 
							{
								// Do command ourselves, don't change anything
								if(fCurrentHeight != fLastHeight) 
								{
									// Unknown height: the pending height and font are written
									// unchanged only if they differ from the last ones written,
									// then the original ftrect line follows.
									sw.WriteLine(mh.Groups[1].Value + "height " + fCurrentHeight.ToString("0.######"));
									fLastHeight = fCurrentHeight;
									nOutLines++;
								}

								if(nCurrentFont != nLastFont) 
								{
									sw.WriteLine(mh.Groups[1].Value + "font " + nCurrentFont.ToString());
									nLastFont = nCurrentFont;
									nOutLines++;
								}
	
								sw.WriteLine(strLine);
								nOutLines++;
								continue;
							}
							if(fLastHeight != fNewHeight) 
							{
								// Insert a "height" command in the file before this ftrect command
								sw.WriteLine(mh.Groups[1].Value + "height " + fNewHeight.ToString("0.######"));
								nOutLines++;
								fLastHeight = fNewHeight;
							}
							if(nLastFont != nNewFont) 
							{
								// Insert a "font" command in the file before this ftrect command
								sw.WriteLine(mh.Groups[1].Value + "font " + nNewFont.ToString());
								nOutLines++;
								nLastFont = nNewFont;
							}
										
							// Worked example: ftrect 10.0 20.0 30.0 15.0 gives xs 20 and ys 5;
							// with scales 0.5 and offsets 1 and 2 the box becomes 11 22 21 19.5,
							// so the offset moves the first corner and the scaled size fixes the
							// second.
							x0 += xo;
							y0 += yo;
							x1 = x0 + xs;
							y1 = y0 - ys;
							// Modify !
							String strLineOut = mh.Groups[1].Value
								+ "ftrect " 
								+ x0.ToString("0.####") + " " 
								+ y0.ToString("0.####") + " "
								+ x1.ToString("0.####") + " "  
								+ y1.ToString("0.####") + "  \"" + strText + "\"";
							// The "0.####" format drops trailing zeros, so 22.0 is written as 22.
							sw.WriteLine(strLineOut);
							nOutLines++;
							continue;
						}

						mh = rgxUserdata.Match(strLine);
						if(mh.Success) 
						{
							// Convert colours in Userdata fields (also Fox vars)
							string s2 = mh.Groups[2].Value;
							// Uses dsConvert1's rows as saved, with forward slashes, not the
							// separator-converted copy used for file locations.
							DataView pathView = new DataView(dsConvert1.PathConvert, "", "Order", DataViewRowState.CurrentRows);
							foreach(DataRowView rowView in pathView) 
							{
								dsConvert.PathConvertRow row = (dsConvert.PathConvertRow)rowView.Row;
								int index;
								int nSearchFrom = 0;
								// The loop replaces each occurrence of the old text once, searching
								// on from after the text just written, so a New that holds Old is
								// not replaced again. As in the path lookup, a match at index 0 is
								// ignored.
								do 
								{
									// Look for some path names and replace
									index = s2.IndexOf(row.Old, nSearchFrom);
									if(index > 0) 
									{
										s2 = s2.Substring(0, index) + row.New + s2.Substring(index+row.Old.Length);
										nSearchFrom = index + row.New.Length;
										// After a replacement, a path found from the rewritten
										// spot gets ".fdf" appended when it has none; the insert
										// point is index plus the match length, which is the
										// path's end when the match starts at index.
										Match mPath = rgxFileSubPath.Match(s2, index);
										if(mPath.Success) 
										{
											// This continue goes to the while test, skipping the
											// insert for paths that already end in .fdf.
											if((mPath.Groups.Count == 4) && (mPath.Groups[3].Value != ""))
												continue;
											string s3 = s2.Substring(0, index+mPath.Groups[0].Value.Length);
											string s4 = s2.Substring(index+mPath.Groups[0].Value.Length);
											s2 = s3 + ".fdf" + s4;
										}
									}
								} while(index > 0);
							}

							// The string is parsed into FoxVars; the text written back is this
							// object's ToString result.
							CUserdata cu = new CUserdata(s2);
							for(int i=0; i < cu.FoxVars.Length; i++) 
							{
								switch(cu.FoxVars[i].attr) 
								{
									case "ECOLOR":
									case "FCOLOR":
									case "TCOLOR": 
									{
										string [] vals = cu.FoxVars[i].entries;
										if(vals != null) 
										{
											// Colour values sit in every fourth entry from index
											// 3, that is 3, 7, 11 and so on; the other entries are
											// left as they are.
											for(int j=3; j < vals.Length; j+=4) 
											{
												int icolor = Convert.ToInt32(vals[j]);
												// Attribute names are upper case here, so they are
												// lowered to match the keys used for plain colour
												// lines.
												icolor = frmColourConvert.NewGColor(cu.FoxVars[i].attr.ToLower(), icolor);
												vals[j] = icolor.ToString();
											}
											cu.FoxVars[i].entries = vals;
										}
									}
										break;
									default:
										break;

								}
							}
							sw.WriteLine(mh.Groups[1].Value + "\"" + cu.ToString() + "\"");
							nOutLines++;
							continue;
						}
					}
					catch(Exception e) 
					{
						// A failing line is logged with its 1-based number and then copied through
						// unchanged below, so one bad line doesn't stop the file.
						swLog.WriteLine("   Error (Line " + nLineCount + "):" + e.Message);
					}

					// Copy Unrecognised lines through unaltered
					sw.WriteLine(strLine);
					nOutLines++;
				}
			} 
			finally 
			{
				sr.Close();
				sw.Close();
				// The line count is logged even when reading stopped on an error.
				swLog.WriteLine("Processed " + nLineCount + " lines.");
				swLog.Flush();
				swLog.Close();
			}
			return fiOut;
		}

		private void mnuFileExit_Click(object sender, System.EventArgs e)
		{
			// Saves the path rows and base folder before closing the window.
			SaveAll();
			Close();
		}

		private void mnuConfigFontConvert_Click(object sender, System.EventArgs e)
		{
			frmFontConvert.ShowDialog();
		}

		private void mnuConfigColourConvert_Click(object sender, System.EventArgs e)
		{
			frmColourConvert.ShowDialog();
		}

		private void mnuConfigPathConvert_Click(object sender, System.EventArgs e)
		{
			frmPathConvert.ShowDialog();
		}

		private void mnuFileScan_Click(object sender, System.EventArgs e)
		{
			btnScan_Click(sender, e);
		}

		private void treeView1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Ignores selections raised by expanding or collapsing; any other change lists the .g
			// files of the chosen folder.
			if(e.Action == TreeViewAction.Collapse || e.Action == TreeViewAction.Expand) 
			{
				return;
			}

			DirectoryInfo di;
			try 
			{
				di = (DirectoryInfo)e.Node.Tag;
			}
			catch 
			{
				return;
			}
			// Only .g files directly in that folder are listed, not those in its subfolders.
			FileInfo [] files = di.GetFiles(@"*.g");
			lbFiles.Items.Clear();
			foreach(FileInfo fi1 in files)
				lbFiles.Items.Add(fi1);
		
		}

		private void btnConvertAll_Click(object sender, System.EventArgs e)
		{
			/* 
			 * Copy global dataset, converting path seperators from / to the system's own
			 */
			dsConvertFileLoc = new dsConvert();
			// Each rule is copied with / turned into the system separator so it can be matched
			// against full file paths.
			foreach(dsConvert.PathConvertRow r2 in dsConvert1.PathConvert.Rows) 
			{
				dsConvert.PathConvertRow row = dsConvertFileLoc.PathConvert.NewPathConvertRow();
				row.Old = r2.Old.Replace('/', Path.DirectorySeparatorChar);
				row.New = r2.New.Replace('/', Path.DirectorySeparatorChar);
				row.Order = r2.Order;
				dsConvertFileLoc.PathConvert.Rows.Add(row);
			}
			foreach(TreeNode root1 in treeView1.Nodes) 
			{
				// Only the first top-level folder named exactly "usr" is converted; if there is
				// none, nothing happens and the status bar is unchanged.
				if(root1.Text == "usr") 
				{
					// Enter recursive conversion routine for each node
					ConvertRecursive(root1);
					sBar.Text = "Finished";
					// Repaints at once so the final status shows before the handler returns.
					this.Update();
					break;
				}
			}

		}

		/// <summary>
		/// Converts a folder's .g files before descending into its child nodes; each goes to the
		/// path its rules give, and a file that no rule matches is skipped.
		/// </summary>
		private void ConvertRecursive(TreeNode tn)
		{
			DirectoryInfo di;
			try 
			{
				di = (DirectoryInfo)tn.Tag;
			}
			catch 
			{
				return;
			}
			FileInfo [] files = di.GetFiles(@"*.g");
			foreach(FileInfo fi1 in files) 
			{
				sBar.Text = "Converting " + fi1.Name;
				// Repaints the status bar inside the loop so the current file name is visible
				// during a long run.
				sBar.Update();
				ConvertFile(fi1, true);
			}
			foreach(TreeNode tnchild1 in tn.Nodes) 
			{
				ConvertRecursive(tnchild1);
			}
		}

		private void FormMain_Load(object sender, System.EventArgs e)
		{
		}

		public void SaveAll()
		{
			/* Write configuration to disk */
			dsConvert1.WriteXml(Directory.GetCurrentDirectory() + @"\PathConvert1745.xml", XmlWriteMode.IgnoreSchema);
			// The base path is saved under this key, which is created when missing.
			RegistryKey rk = Registry.CurrentUser.CreateSubKey(@"SOLRONOR\DCS\GConvert");
			// Without a key nothing goes to the registry; the XML file has already been written.
			if(rk == null)
				return;
			rk.SetValue("BasePath", txtBaseDir.Text);
			rk.Close();
		}

		public void LoadAll()
		{
			/* Read configuration from disk */
			try 
			{ 
				// Reads rows into the dataset created in the constructor; a missing or unreadable
				// file is reported and start-up continues.
				dsConvert1.ReadXml(Directory.GetCurrentDirectory() + @"\PathConvert1745.xml", XmlReadMode.IgnoreSchema);
			}
			catch(Exception e) 
			{
				MessageBox.Show("Could not open configuration file \"" + Directory.GetCurrentDirectory() + @"\PathConvert1745.xml"":" + e.Message);
			}
			RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"SOLRONOR\DCS\GConvert", false);
			// With no saved key the designer's default base folder stays.
			if(rk == null)
				return;
			txtBaseDir.Text = (string)rk.GetValue("BasePath");
			rk.Close();
		}
	}
}
