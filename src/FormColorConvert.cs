/*
 * Edits three 64-entry colour remapping tables, ecolor, fcolor and tcolor, each on its own tab,
 * where entry i holds the new colour index that old index i becomes. The constructor seeds the
 * tables from the ColourConvert rows of frmMain.dsConvert1, using the identity mapping where no
 * row exists. It then builds an 8x8 grid of cells on each tab, and each cell shows the old swatch,
 * an arrow, the new swatch and a text box. Typing in a text box, or picking a colour through the
 * frmGColors dialog, updates both the swatch and the matching table. On OK the tables are written
 * back into rows, with missing rows added, and then frmMain.SaveAll is called.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace GConvert {
public class FormColorConvert : Form {
        private TabControl tabControl1;
        private TabPage tabEColor;
        private TabPage tabTColor;
        private TabPage tabFColor;
        private Panel panel1;
        private Button btnOK;
        private Button btnCancel;
        /// <summary>
        /// Each table is indexed by old colour index (0–63) and holds the new index.
        /// LoadFromDataSource fills it, and txtColour_TextChanged keeps it in step with the text
        /// boxes.
        /// </summary>
        protected int[] NewEColor = new int[64];
        protected int[] NewFColor = new int[64];
        protected int[] NewTColor = new int[64];

        /// <summary>
        /// Per-cell controls for the three tabs, all indexed by the same cell id (row * 8 +
        /// column), so slot id in every array belongs to the same colour.
        /// </summary>
        private GroupBox[] gbaEColor = new GroupBox [64];
        private Panel[] pnlaEOld = new Panel [64];
        private Label[] lblaEGreaterThan = new Label [64];
        private Panel[] pnlaENew = new Panel [64];
        private TextBox[] txtaENew = new TextBox [64];
        private GroupBox[] gbaFColor = new GroupBox [64];
        private Panel[] pnlaFOld = new Panel[64];
        private Label[] lblaFGreaterThan = new Label[64];
        private Panel[] pnlaFNew = new Panel[64];
        private TextBox[] txtaFNew = new TextBox[64];
        private GroupBox[] gbaTColor = new GroupBox[64];
        private Panel[] pnlaTOld = new Panel[64];
        private Label[] lblaTGreaterThan = new Label[64];
        private Panel[] pnlaTNew = new Panel[64];
        private TextBox[] txtaTNew = new TextBox[64];

     /// <summary>
     /// Supplies ColorFromG for drawing swatches and is reused as the modal picker dialog for every
     /// new-colour click.
     /// </summary>
     private FormGColors frmGColors = null;
     private FormMain frmMain = null;
     private System.ComponentModel.Container components = null;

    /// <summary>
    /// The order matters: frmMain must be set before LoadFromDataSource reads its data set, and
    /// frmGColors must be set before the loop calls ColorFromG.
    /// </summary>
    public FormColorConvert (FormGColors frmGColors, FormMain frmMain1)
    {
        InitializeComponent();
        frmMain = frmMain1;
        LoadFromDataSource();
        this.frmGColors = frmGColors;

        // x is the grid row and y the column. For example, x=2 and y=3 give id 19 and a group box
        // at (8+92*3, 8+52*2) = (284, 112).
        for ( int x = 0 ; x < 8 ; x++ )  {
            for ( int y = 0 ; y < 8 ; y++ )  {
                int id = x * 8 + y;
                this.gbaEColor[id] = new System.Windows.Forms.GroupBox();
                this.pnlaEOld[id] = new System.Windows.Forms.Panel();
                this.lblaEGreaterThan[id] = new System.Windows.Forms.Label();
                this.pnlaENew[id] = new System.Windows.Forms.Panel();
                this.txtaENew[id] = new System.Windows.Forms.TextBox();
                this.gbaFColor[id] = new System.Windows.Forms.GroupBox();
                this.pnlaFOld[id] = new System.Windows.Forms.Panel();
                this.lblaFGreaterThan[id] = new System.Windows.Forms.Label();
                this.pnlaFNew[id] = new System.Windows.Forms.Panel();
                this.txtaFNew[id] = new System.Windows.Forms.TextBox();
                this.gbaTColor[id] = new System.Windows.Forms.GroupBox();
                this.pnlaTOld[id] = new System.Windows.Forms.Panel();
                this.lblaTGreaterThan[id] = new System.Windows.Forms.Label();
                this.pnlaTNew[id] = new System.Windows.Forms.Panel();
                this.txtaTNew[id] = new System.Windows.Forms.TextBox();

				// 
				// gbEColor[id]
				// 
				this.gbaEColor[id].Controls.Add(this.pnlaEOld[id]);
				this.gbaEColor[id].Controls.Add(this.txtaENew[id]);
				this.gbaEColor[id].Controls.Add(this.pnlaENew[id]);
				this.gbaEColor[id].Controls.Add(this.lblaEGreaterThan[id]);
				// The 92 px column pitch and 52 px row pitch leave a 4 px gap around each 88x48
				// box, so the eight columns end at 8+92*7+88 = 740, inside the 744 px tab page.
				this.gbaEColor[id].Location = new System.Drawing.Point(8 + 92 * y, 8 + 52 * x);
				// The three tabs reuse the same control names; each tab page is a separate parent,
				// so the names do not collide within one container.
				this.gbaEColor[id].Name = "gbColor" + Convert.ToString(id);
				this.gbaEColor[id].Size = new System.Drawing.Size(88, 48);
				this.gbaEColor[id].TabIndex = 6 + id;
				this.gbaEColor[id].TabStop = false;
				this.gbaEColor[id].Text = "Color" + id.ToString();
                //
                // gbFColor[id]
                //
				this.gbaFColor[id].Controls.Add(this.pnlaFOld[id]);
				this.gbaFColor[id].Controls.Add(this.txtaFNew[id]);
				this.gbaFColor[id].Controls.Add(this.pnlaFNew[id]);
				this.gbaFColor[id].Controls.Add(this.lblaFGreaterThan[id]);
				this.gbaFColor[id].Location = new System.Drawing.Point(8 + 92 * y, 8 + 52 * x);
				this.gbaFColor[id].Name = "gbColor" + Convert.ToString(id);
				this.gbaFColor[id].Size = new System.Drawing.Size(88, 48);
				this.gbaFColor[id].TabIndex = 6 + id;
				this.gbaFColor[id].TabStop = false;
				this.gbaFColor[id].Text = "Color" + id.ToString(); 
				//
				// gbTColor[id]
				//
				this.gbaTColor[id].Controls.Add(this.pnlaTOld[id]);
				this.gbaTColor[id].Controls.Add(this.txtaTNew[id]);
				this.gbaTColor[id].Controls.Add(this.pnlaTNew[id]);
				this.gbaTColor[id].Controls.Add(this.lblaTGreaterThan[id]);
				this.gbaTColor[id].Location = new System.Drawing.Point(8 + 92 * y, 8 + 52 * x);
				this.gbaTColor[id].Name = "gbColor" + Convert.ToString(id);
				this.gbaTColor[id].Size = new System.Drawing.Size(88, 48);
				this.gbaTColor[id].TabIndex = 6 + id;
				this.gbaTColor[id].TabStop = false;
				this.gbaTColor[id].Text = "Color" + id.ToString(); 


                //
                // tabTColor Controls.Add
                //
                this.tabEColor.Controls.Add(this.gbaEColor[id]);
                this.tabFColor.Controls.Add(this.gbaFColor[id]);
                this.tabTColor.Controls.Add(this.gbaTColor[id]);
                // 
                // pnlTOld[id]
                // 
                this.pnlaEOld[id].Location = new System.Drawing.Point(2, 16);
                this.pnlaFOld[id].Location = new System.Drawing.Point(2, 16);
                this.pnlaTOld[id].Location = new System.Drawing.Point(2, 16);
                this.pnlaEOld[id].Name = "pnlOld" + Convert.ToString(id);
                this.pnlaFOld[id].Name = "pnlOld" + Convert.ToString(id);
                this.pnlaTOld[id].Name = "pnlOld" + Convert.ToString(id);
                this.pnlaEOld[id].Size = new System.Drawing.Size(22, 24);
                this.pnlaFOld[id].Size = new System.Drawing.Size(22, 24);
                this.pnlaTOld[id].Size = new System.Drawing.Size(22, 24);
                this.pnlaEOld[id].TabIndex = 2;
                this.pnlaFOld[id].TabIndex = 2;
                this.pnlaTOld[id].TabIndex = 2;
                // Tag carries the cell id so the shared event handlers can cast it back with (int)
                // and reach the matching array slot.
                this.pnlaEOld[id].Tag = id;
                this.pnlaFOld[id].Tag = id;
                this.pnlaTOld[id].Tag = id;

                // The old swatch always shows colour id itself and is never repainted after this.
                this.pnlaEOld[id].BackColor = this.frmGColors.ColorFromG(id);
                this.pnlaFOld[id].BackColor = this.frmGColors.ColorFromG(id);
                this.pnlaTOld[id].BackColor = this.frmGColors.ColorFromG(id);


                // 
                // lblGreaterThan[id]
                // 
                this.lblaEGreaterThan[id].Location = new System.Drawing.Point(20, 16);
                this.lblaEGreaterThan[id].Name = "lblGreaterThan" + Convert.ToString(id);
                this.lblaEGreaterThan[id].Size = new System.Drawing.Size(16, 24);
                this.lblaEGreaterThan[id].TabIndex = 5;
                this.lblaEGreaterThan[id].Text = ">";
                this.lblaEGreaterThan[id].TextAlign = ContentAlignment.MiddleCenter;
                // 
                // lblGreaterThan[id]
                // 
                this.lblaFGreaterThan[id].Location = new System.Drawing.Point(20, 16);
                this.lblaFGreaterThan[id].Name = "lblGreaterThan" + Convert.ToString(id);
                this.lblaFGreaterThan[id].Size = new System.Drawing.Size(16, 24);
                this.lblaFGreaterThan[id].TabIndex = 5;
                this.lblaFGreaterThan[id].Text = ">";
                this.lblaFGreaterThan[id].TextAlign = ContentAlignment.MiddleCenter;
                // 
                // lblGreaterThan[id]
                // 
                this.lblaTGreaterThan[id].Location = new System.Drawing.Point(20, 16);
                this.lblaTGreaterThan[id].Name = "lblGreaterThan" + Convert.ToString(id);
                this.lblaTGreaterThan[id].Size = new System.Drawing.Size(16, 24);
                this.lblaTGreaterThan[id].TabIndex = 5;
                this.lblaTGreaterThan[id].Text = ">";
                this.lblaTGreaterThan[id].TextAlign = ContentAlignment.MiddleCenter;



                //
                // pnlENew[id]
                //
                this.pnlaENew[id].Location = new System.Drawing.Point(32, 16);
                this.pnlaENew[id].Name = "pnlNew" + Convert.ToString(id);
                this.pnlaENew[id].Size = new System.Drawing.Size(22, 24);
                this.pnlaENew[id].TabIndex = 6;
                this.pnlaENew[id].Tag = id;
                // All three tabs share one click handler, which picks the table by the text of the
                // tab that owns the panel.
                this.pnlaENew[id].Click += new System.EventHandler(this.pnlNew_Click);
                // 
                // pnlNew[id]
                // 
                this.pnlaFNew[id].Location = new System.Drawing.Point(32, 16);
                this.pnlaFNew[id].Name = "pnlNew" + Convert.ToString(id);
                this.pnlaFNew[id].Size = new System.Drawing.Size(22, 24);
                this.pnlaFNew[id].TabIndex = 6;
                this.pnlaFNew[id].Tag = id;
                this.pnlaFNew[id].Click += new System.EventHandler(this.pnlNew_Click);
                // 
                // pnlNew[id]
                // 
                this.pnlaTNew[id].Location = new System.Drawing.Point(32, 16);
                this.pnlaTNew[id].Name = "pnlNew" + Convert.ToString(id);
                this.pnlaTNew[id].Size = new System.Drawing.Size(22, 24);
                this.pnlaTNew[id].TabIndex = 6;
                this.pnlaTNew[id].Tag = id;
                this.pnlaTNew[id].Click += new System.EventHandler(this.pnlNew_Click);
                //
                // txtENew[id]
                //
                this.txtaENew[id].Location = new System.Drawing.Point(56, 16);
                this.txtaENew[id].Name = "txtNew" + Convert.ToString(id);
                this.txtaENew[id].Size = new System.Drawing.Size(28, 20);
                this.txtaENew[id].TabIndex = 7;
                // TextChanged is wired before UpdateDisplay fills the boxes, so the initial fill
                // runs the handler and writes the same values back into the tables.
                this.txtaENew[id].TextChanged += new System.EventHandler(this.txtColour_TextChanged);
                this.txtaENew[id].Tag = id;
                // 
                // txtNew[id]
                // 
                this.txtaFNew[id].Location = new System.Drawing.Point(56, 16);
                this.txtaFNew[id].Name = "txtNew" + Convert.ToString(id);
                this.txtaFNew[id].Size = new System.Drawing.Size(28, 20);
                this.txtaFNew[id].TabIndex = 7;
                this.txtaFNew[id].TextChanged += new System.EventHandler(this.txtColour_TextChanged);
                this.txtaFNew[id].Tag = id;
                // 
                // txtNew[id]
                // 
                this.txtaTNew[id].Location = new System.Drawing.Point(56, 16);
                this.txtaTNew[id].Name = "txtNew" + Convert.ToString(id);
                this.txtaTNew[id].Size = new System.Drawing.Size(28, 20);
                this.txtaTNew[id].TabIndex = 7;
                this.txtaTNew[id].TextChanged += new System.EventHandler(this.txtColour_TextChanged);
                this.txtaTNew[id].Tag = id;
            }
        }

        UpdateDisplay();
    }

    /// <summary>
    /// Pushes all three tables to the screen. Each Text assignment that changes a box fires
    /// txtColour_TextChanged, which parses the value back into the table and repaints the swatch
    /// again.
    /// </summary>
    private void UpdateDisplay()
    {
        for(int i = 0; i<64; i++){
            this.pnlaENew[i].BackColor = frmGColors.ColorFromG(NewEColor[i]);
            this.pnlaFNew[i].BackColor = frmGColors.ColorFromG(NewFColor[i]);
            this.pnlaTNew[i].BackColor = frmGColors.ColorFromG(NewTColor[i]);

            this.txtaENew[i].Text = NewEColor[i].ToString();
            this.txtaFNew[i].Text = NewFColor[i].ToString();
            this.txtaTNew[i].Text = NewTColor[i].ToString();

        }
    }


        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tab pages' Text values "fcolor", "ecolor" and "tcolor" are the keys the switch
        /// statements match. Renaming a tab stops its edits from reaching any table. fcolor is
        /// added first, so it is the tab selected at index 0.
        /// </summary>
        private void InitializeComponent() {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabFColor = new System.Windows.Forms.TabPage();
            this.tabEColor = new System.Windows.Forms.TabPage();
            this.tabTColor = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();

            this.tabControl1.Controls.Add(this.tabFColor);
            this.tabControl1.Controls.Add(this.tabEColor);
            this.tabControl1.Controls.Add(this.tabTColor);
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(752, 462);
            this.tabControl1.TabIndex = 0;
            // 
            // tabFColor
            // 
            this.tabFColor.Location = new System.Drawing.Point(4, 22);
            this.tabFColor.Name = "tabFColor";
            this.tabFColor.Size = new System.Drawing.Size(744, 436);
            this.tabFColor.TabIndex = 0;
            this.tabFColor.Text = "fcolor";
            // 
            // tabEColor
            // 
            this.tabEColor.Location = new System.Drawing.Point(4, 22);
            this.tabEColor.Name = "tabEColor";
            this.tabEColor.Size = new System.Drawing.Size(744, 436);
            this.tabEColor.TabIndex = 1;
            this.tabEColor.Text = "ecolor";
            // 
            // tabTColor
            // 
            this.tabTColor.Location = new System.Drawing.Point(4, 22);
            this.tabTColor.Name = "tabTColor";
            this.tabTColor.Size = new System.Drawing.Size(744, 436);
            this.tabTColor.TabIndex = 2;
            this.tabTColor.Text = "tcolor";


            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 462);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(752, 32);
            this.panel1.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(176, 4);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(432, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // FormColorConvert
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(752, 494);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.panel1);
            this.Name = "FormColorConvert";
            this.Text = "Colour Conversion";
            this.Load += new System.EventHandler(this.FormColorConvert_Load);
            this.tabControl1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }


        /// <summary>
        /// Walks from a cell control to its group box and then to the tab page. A sender with any
        /// other parent chain makes a cast throw InvalidCastException.
        /// </summary>
        private string GetTabPageName(object sender)
        {
            GroupBox gb = (GroupBox)((System.Windows.Forms.Control) sender).Parent;
             TabPage tp = (TabPage)gb.Parent;
             return tp.Text;
        }

        /// <summary>
        /// Cancelling the picker changes nothing. On OK, writing the picked index into the cell's
        /// text box fires txtColour_TextChanged, and that handler is what stores the value in the
        /// table.
        /// </summary>
        private void pnlNew_Click(object sender, EventArgs e)
        {
            Panel pnl = (Panel) sender;
            if(frmGColors.ShowDialog() == DialogResult.OK)
            {
                pnl.BackColor = frmGColors.SelectedColor;
                switch(GetTabPageName(pnl))
                {
                    case "ecolor":this.txtaENew[(int)pnl.Tag].Text = frmGColors.SelectedGColor.ToString(); break;
                    case "fcolor" : this.txtaFNew[(int)pnl.Tag].Text = frmGColors.SelectedGColor.ToString(); break;
                    case "tcolor" : this.txtaTNew[(int)pnl.Tag].Text = frmGColors.SelectedGColor.ToString(); break;
                }
            }
        }

        /// <summary>
        /// Starts every table at the identity (entry i = i), then overrides entries from the data
        /// set. For example, a row with Param "FColor", Old 5 and New 12 sets NewFColor[5] = 12
        /// after ToLower. Rows whose Param matches no table are ignored, and when two rows share a
        /// Param and Old the later one wins.
        /// </summary>
        private void LoadFromDataSource() {
            int i;

            for (i=0; i < 64; i++) {
                this.NewEColor[i] = i;
                this.NewFColor[i] = i;
                this.NewTColor[i] = i;
            }

            foreach (dsConvert.ColourConvertRow drDest in frmMain.dsConvert1.ColourConvert.Rows) {
                 // Rows with Old outside 0–63 are skipped so they cannot index past the 64-entry
                 // arrays.
                 if((drDest.Old < 0) || (drDest.Old > 63))
                 {
                     continue;
                 } 
             
                switch(drDest.Param.ToLower()){
                    case "ecolor" : this.NewEColor[drDest.Old] = drDest.New; break;
                    case "fcolor" : this.NewFColor[drDest.Old] = drDest.New; break;
                    case "tcolor" : this.NewTColor[drDest.Old] = drDest.New; break;
                 }
             }
        }


    /// <summary>
    /// Updates every in-range row from the tables and marks which (table, old index) pairs it saw,
    /// then appends a row for each unmarked pair. Afterwards all 192 pairs have at least one row.
    /// For example, a data set holding only an ecolor row for Old 3 gets that row updated and 191
    /// new rows appended.
    /// </summary>
    private void SaveToDataSource()
    {
        bool[] bEColor = new bool[64];
        bool[] bFColor = new bool[64];
        bool[] bTColor = new bool[64];
        int i;
 
        for(i=0; i<64; i++){
            bEColor[i] = false;
            bFColor[i] = false;
            bTColor[i] = false;
        }


 
 

         foreach(dsConvert.ColourConvertRow drDest in frmMain.dsConvert1.ColourConvert.Rows)
         {
             if((drDest.Old < 0) || (drDest.Old > 63))
             {
                 continue;
             } 
 

            // Param is compared in lower case here, so a row stored as "ECOLOR" is updated and
            // counted rather than duplicated. Rows added below are always written in lower case.
            switch(drDest.Param.ToLower()){
                case "ecolor" : drDest.New = this.NewEColor[drDest.Old]; bEColor[drDest.Old]=true; break;
                case "fcolor" : drDest.New = this.NewFColor[drDest.Old]; bFColor[drDest.Old]=true; break;
                case "tcolor" : drDest.New = this.NewTColor[drDest.Old]; bTColor[drDest.Old]=true; break;
            }
         }


        // A pair that already has several rows is marked once, and each of those rows receives the
        // same value.
        for(i=0; i<64; i++){
            if(bEColor[i] == false){
                dsConvert.ColourConvertRow ColourRow;
                ColourRow = frmMain.dsConvert1.ColourConvert.NewColourConvertRow();
                ColourRow.Param = "ecolor";
                ColourRow.Old = i;
                ColourRow.New = this.NewEColor[i];
                frmMain.dsConvert1.ColourConvert.Rows.Add(ColourRow);

            }
            if(bFColor[i] == false){
                dsConvert.ColourConvertRow ColourRow;
                ColourRow = frmMain.dsConvert1.ColourConvert.NewColourConvertRow();
                ColourRow.Param = "fcolor";
                ColourRow.Old = i;
                ColourRow.New = this.NewFColor[i];
                frmMain.dsConvert1.ColourConvert.Rows.Add(ColourRow);

            }
            if(bTColor[i] == false){
                dsConvert.ColourConvertRow ColourRow;
                ColourRow = frmMain.dsConvert1.ColourConvert.NewColourConvertRow();
                ColourRow.Param = "tcolor";
                ColourRow.Old = i;
                ColourRow.New = this.NewTColor[i];
                frmMain.dsConvert1.ColourConvert.Rows.Add(ColourRow);

            }
        }
 


    }

    /// <summary>
    /// Runs again when the form is shown, reloading the tables from the data set and refreshing
    /// every cell, so the on-screen values match the rows at that moment.
    /// </summary>
    private void FormColorConvert_Load(object sender, EventArgs e)
    {
        LoadFromDataSource();
        UpdateDisplay();
    }

    /// <summary>
    /// btnOK's DialogResult closes the dialog after this handler returns. The rows are updated
    /// before SaveAll, so SaveAll sees the edited mapping.
    /// </summary>
    private void btnOK_Click(object sender, EventArgs e)
    {
        SaveToDataSource();
        frmMain.SaveAll();
    }

    /// <summary>
    /// Text that Convert.ToInt32 cannot parse, including an empty box, throws, and the empty catch
    /// discards it, leaving the swatch and table at their last good value. Typing "1" and then "12"
    /// updates the cell twice. ColorFromG runs before the table is assigned, so if it throws the
    /// table entry stays unchanged.
    /// </summary>
    private void txtColour_TextChanged(object sender, EventArgs e)
    {
        TextBox txt = (TextBox)sender;
        try {
            int iNewGcolour = Convert.ToInt32(txt.Text);
            int id = (int)txt.Tag;
            switch(GetTabPageName(sender))
            {
                case "ecolor":this.pnlaENew[id].BackColor = frmGColors.ColorFromG(iNewGcolour); NewEColor[id] = iNewGcolour; break;
                case "fcolor" : this.pnlaFNew[id].BackColor = frmGColors.ColorFromG(iNewGcolour); NewFColor[id] = iNewGcolour; break;
                case "tcolor" : this.pnlaTNew[id].BackColor = frmGColors.ColorFromG(iNewGcolour); NewTColor[id] = iNewGcolour; break;
            }
        }
        catch {
        }

    }
    /// <summary>
    /// Looks up the new index for an old one in the named table. The name must match exactly,
    /// because this lookup is case-sensitive unlike the loading code. An unknown name returns -1,
    /// and nOldGColor outside 0–63 throws IndexOutOfRangeException.
    /// </summary>
    public int NewGColor(string scProperty, int nOldGColor){
        switch(scProperty){
            case "ecolor" : return NewEColor[nOldGColor];
            case "fcolor" : return NewFColor[nOldGColor];
            case "tcolor" : return NewTColor[nOldGColor];
        }
        return -1;          
    }
 }

}
