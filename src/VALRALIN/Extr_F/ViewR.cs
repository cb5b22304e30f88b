/*
 * Shows BOQForm.ElementTable, whose cells hold Revit Parameter objects, in a modal grid with its
 * first column hidden and headers taken from View.Items. Left-clicking a header opens a menu that
 * toggles an ascending (1) or descending (2) sort key in BOQForm.SItems, or a sum column in
 * BOQForm.SumItems. Sorter then rebuilds ElementTable in that order. The grouping checkbox binds a
 * separate table with one row per distinct combination of sort-key values, plus a Counter column
 * and per-column sums or shared values. Export writes the grid's displayed text to an .xlsx file,
 * and Select sets the Revit selection from element IDs parsed from the rows' unid text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using OfficeOpenXml;
using ObbeBex.VALRALIN.CopyP_F;

namespace ObbeBex.VALRALIN.Extr_F
{
    public class Viewr : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private DataGridView dataGridView1;

        /// <summary>
        /// Grid index of the last left-clicked header, read later by the menu handlers. Grid column
        /// i maps to View.Items[i - 1] because column 0 is the hidden unid column.
        /// </summary>
        public int CI { get; set; }

        public Viewr()
        {
            Application.EnableVisualStyles();

            this.InitializeComponent();
            StartPosition = FormStartPosition.Manual;
            this.CenterToScreen();
            // The handlers are attached before the DataSource is set, so ColumnAdded fires for
            // every column that binding generates and each one gets its header text and sort mode.
            dataGridView1.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(dataGridView_ColumnClick);
            dataGridView1.CellFormatting += new DataGridViewCellFormattingEventHandler(dataGridView_CellFormatting);
            dataGridView1.ColumnAdded += new DataGridViewColumnEventHandler(dataGridView_ColumnAdding);
            dataGridView1.DataSource = BOQForm.ElementTable;
            // ShowDialog blocks until the form closes, so this Sorter call runs only afterwards.
            // It leaves BOQForm.ElementTable in the final sort order.
            this.ShowDialog();
            Sorter();
        }

        /// <summary>
        /// Columns are made NotSortable, so a header click only opens the menu and sorting is done
        /// by Sorter alone. Columns past View.Items.Count keep their own name; in the grouped table
        /// "Counter" sits at index View.Items.Count + 1 and stays "Counter".
        /// </summary>
        private void dataGridView_ColumnAdding(object sender, DataGridViewColumnEventArgs e)
        {
            e.Column.SortMode = DataGridViewColumnSortMode.NotSortable;
            if (!checkBox1.Checked)
            {
                if (e.Column.Index != 0 && e.Column.Index <= View.Items.Count)
                    e.Column.HeaderText = View.Items[e.Column.Index - 1].SetName;
                if (e.Column.Index == 0)
                    e.Column.Visible = false;
            }
            else
            {
                if (e.Column.Index != 0 && e.Column.Index <= View.Items.Count)
                    e.Column.HeaderText = View.Items[e.Column.Index - 1].SetName;
                if (e.Column.Index == 0)
                    e.Column.Visible = false;
            }
        }

        /// <summary>
        /// Cells holding a Parameter show its string value, or its formatted value when the string
        /// is empty. Strings in the grouped table are not Parameters and pass through unchanged.
        /// </summary>
        private void dataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var v = dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value as Parameter;
            if (v != null && e.ColumnIndex != 0)
                e.Value = string.IsNullOrEmpty(v.AsString()) ? v.AsValueString() : v.AsString();
        }

        private void dataGridView_ColumnClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // The menu is offered only on the ungrouped view. Its check marks are set from the
            // current SItems and SumItems entries for the clicked column.
            if (e.Button == MouseButtons.Left && !checkBox1.Checked)
            {
                menu.Show(Cursor.Position);
                CI = e.ColumnIndex;
                ascendingToolStripMenuItem.Checked = BOQForm.SItems.Where(x => x.Value == 1).Select(x => x.Key).Contains(View.Items[CI - 1].ID);
                descendingToolStripMenuItem.Checked = BOQForm.SItems.Where(x => x.Value == 2).Select(x => x.Key).Contains(View.Items[CI - 1].ID);
                calculateSumToolStripMenuItem.Checked = BOQForm.SumItems.Contains(View.Items[CI - 1].ID);
            }
        }

        private void ascendingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            menu.Hide();
            // Removing first and re-adding only when the item was unchecked makes each click a
            // toggle. Clicking an already checked direction clears the sort on this column. The
            // keys are rebuilt so that a key added now comes after every remaining key.
            BOQForm.SItems.Remove(dataGridView1.Columns[CI].Name);
            BOQForm.SItems = BOQForm.SItems.ToDictionary(x => x.Key, x => x.Value);
            if (!ascendingToolStripMenuItem.Checked)
                BOQForm.SItems.Add(dataGridView1.Columns[CI].Name, 1);
            Sorter();
        }

        /// <summary>
        /// Works like the ascending handler with direction 2. Choosing descending on a column
        /// sorted ascending replaces its entry and moves that column to the end of the key order.
        /// </summary>
        private void descendingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            menu.Hide();
            BOQForm.SItems.Remove(dataGridView1.Columns[CI].Name);
            BOQForm.SItems = BOQForm.SItems.ToDictionary(x => x.Key, x => x.Value);
            if (!descendingToolStripMenuItem.Checked)
                BOQForm.SItems.Add(dataGridView1.Columns[CI].Name, 2);
            Sorter();
        }

        private void calculateSumToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only columns whose storage kind is Double can be toggled as sums. The choice is read
            // only when the grouped table is built, so it causes no re-sort here.
            if (View.Items[CI - 1].StorageKind == StorageType.Double)
            {
                menu.Hide();
                BOQForm.SumItems.Remove(dataGridView1.Columns[CI].Name);
                if (!calculateSumToolStripMenuItem.Checked)
                    BOQForm.SumItems.Add(dataGridView1.Columns[CI].Name);
            }
        }

        public void Sorter()
        {
            // The first SItems entry is the primary sort key and later ones break ties. The grid
            // is unbound while BOQForm.ElementTable is replaced, then rebound so its columns are regenerated
            // and renamed.
            if (BOQForm.SItems.Count > 0)
            {
                dataGridView1.DataSource = null;

                // Only the first key's direction decides between orderby and orderby descending;
                // the two branches are otherwise identical.
                if (BOQForm.SItems.Values.ToList()[0] == 1)
                {
                    var ordered = from r in BOQForm.ElementTable.AsEnumerable()
                                  orderby GetVal(r.Field<Parameter>(BOQForm.SItems.Keys.ToList()[0]))
                                  select r;
                    for (int i = 1; i < BOQForm.SItems.Count; i++)
                    {
                        // The lambdas run later, when CopyToDataTable enumerates them. Capturing i
                        // itself would give them its final value, SItems.Count, and indexing with
                        // it would throw.
                        int thisI = i;
                        if (BOQForm.SItems.Values.ToList()[thisI] == 1)
                        {
                            // Keys compare as GetVal strings, so a value of 9 becomes "0000000009"
                            // and sorts before 10, "0000000010".
                            ordered = ordered.ThenBy(r => GetVal(r.Field<Parameter>(BOQForm.SItems.Keys.ToList()[thisI])));
                        }
                        if (BOQForm.SItems.Values.ToList()[thisI] == 2)
                        {
                            ordered = ordered.ThenByDescending(r => GetVal(r.Field<Parameter>(BOQForm.SItems.Keys.ToList()[thisI])));
                        }
                    }
                    // CopyToDataTable throws on an empty source, so a table with no rows is kept
                    // as it is.
                    BOQForm.ElementTable = BOQForm.ElementTable.Rows.Count == 0 ? BOQForm.ElementTable : ordered.CopyToDataTable();
                }
                if (BOQForm.SItems.Values.ToList()[0] == 2)
                {
                    var ordered = from r in BOQForm.ElementTable.AsEnumerable()
                                  orderby GetVal(r.Field<Parameter>(BOQForm.SItems.Keys.ToList()[0])) descending
                                  select r;
                    for (int i = 1; i < BOQForm.SItems.Count; i++)
                    {
                        int thisI = i;
                        if (BOQForm.SItems.Values.ToList()[thisI] == 1)
                        {
                            ordered = ordered.ThenBy(r => GetVal(r.Field<Parameter>(BOQForm.SItems.Keys.ToList()[thisI])));
                        }
                        if (BOQForm.SItems.Values.ToList()[thisI] == 2)
                        {
                            ordered = ordered.ThenByDescending(r => GetVal(r.Field<Parameter>(BOQForm.SItems.Keys.ToList()[thisI])));
                        }
                    }
                    BOQForm.ElementTable = BOQForm.ElementTable.Rows.Count == 0 ? BOQForm.ElementTable : ordered.CopyToDataTable();
                }

                dataGridView1.DataSource = BOQForm.ElementTable;
            }
            else
            {
                // With no sort keys the rows go back to plain string order of "unid". A table with
                // no rows is kept as it is.
                dataGridView1.DataSource = null;
                BOQForm.ElementTable = BOQForm.ElementTable.Rows.Count == 0 ? BOQForm.ElementTable : (from r in BOQForm.ElementTable.AsEnumerable()
                              orderby r.Field<string>("unid")
                              select r).CopyToDataTable();
                dataGridView1.DataSource = BOQForm.ElementTable;
            }
        }

        private void TEx_Click(object sender, EventArgs e)
        {
            string saveFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var dtitle = string.Join("", BOQForm.Document.Title.Split(Path.GetInvalidFileNameChars()));
            var viewName = string.Join("", BOQForm.Document.ActiveView.Name.Split(Path.GetInvalidFileNameChars()));
            // For example, with a document title "Tower" and a view "Level 1", this gives
            // Documents\TBL-Tower-Level 1.xlsx.
            var excelPath = Path.Combine(saveFolderPath, $"TBL-{dtitle}-{viewName}.xlsx");
            FileInfo fi = new FileInfo(excelPath);

            try
            {
                using (var package = new ExcelPackage())
                {
                    var ws = package.Workbook.Worksheets.Add("BOQ");
                    // Starting at 1 skips the hidden unid column, and grid column i lands in sheet
                    // column i. Row 1 holds the headers and data starts at row 2. FormattedValue
                    // exports the text shown in the grid rather than the Parameter object.
                    for (int i = 1; i < dataGridView1.Columns.Count; i++)
                    {
                        ws.Cells[1, i].Value = dataGridView1.Columns[i].HeaderText;
                        for (int j = 0; j < dataGridView1.Rows.Count; j++)
                        {
                            ws.Cells[j + 2, i].Value = dataGridView1.Rows[j].Cells[i].FormattedValue;
                        }
                    }
                    // Deleting the old file throws while another program holds it open. Any
                    // exception in this block, including that one, ends at the message below.
                    if (fi.Exists)
                        fi.Delete();
                    package.SaveAs(fi);
                    // Opens the saved workbook with whatever program the shell associates with
                    // .xlsx.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(excelPath));
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Please Close The File");
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Turns a parameter into a number for group sums; for example "-3.2 kN" becomes -3.2.
        /// </summary>
        public double GetD(Parameter p)
        {
            try
            {
                // This reads the leading number of the formatted value, so "12.5 m²" gives 12.5
                // whatever the machine's culture. A null parameter, or text with no leading digit,
                // gives 0.
                return double.Parse(new string(p.AsValueString().Split(' ').First().TakeWhile(x => Char.IsDigit(x) || x == '.' || x == '-').ToArray()), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Gives the display text with the same rule as CellFormatting. A null parameter throws
        /// inside the try and returns "".
        /// </summary>
        public string GetV(Parameter P)
        {
            try
            {
                return string.IsNullOrEmpty(P.AsString()) ? P.AsValueString() : P.AsString();
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Builds a sort and group key by left-padding each digit run that doesn't follow a digit
        /// or a dot to 10 characters. For example, "Level 2" becomes "Level 0000000002" and "3.25"
        /// becomes "0000000003.25".
        /// </summary>
        public string GetVal(Parameter P)
        {
            try
            {
                // Digit runs longer than 10, and fraction digits after a dot, stay as they are. A
                // null parameter gives an empty key.
                return Regex.Replace(string.IsNullOrEmpty(P.AsString()) ? P.AsValueString() : P.AsString(), "(?<![.0-9])[0-9]+", match => match.Value.PadLeft(10, '0'));
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Joins the row's GetVal keys for the given columns with ';', so values "A" and 2 give
        /// "A;0000000002". With no sort keys the result is "", and every row falls into one group.
        /// </summary>
        public string GetValGr(DataRow r, List<string> sitems)
        {
            var listS = new List<string>();
            foreach (var item in sitems)
            {
                var val = GetVal(r.Field<Parameter>(item));
                listS.Add(val);
            }
            return string.Join(";", listS);
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox1.Checked)
            {
                dataGridView1.DataSource = null;

                // Rows are grouped by the current sort columns, and each group becomes one row of
                // a new table. BOQForm.ElementTable itself is left unchanged.
                var grouped = from x in BOQForm.ElementTable.AsEnumerable()
                              group x by GetValGr(x, BOQForm.SItems.Keys.ToList());

                // The unid column is unique and the primary key. Each group stores its members'
                // unids joined with ';'.
                DataTable groupdt = new DataTable();
                DataColumn groupunid = new DataColumn();
                groupunid.DataType = typeof(string);
                groupunid.ColumnName = "unid";
                groupunid.ReadOnly = true;
                groupunid.Unique = true;
                groupdt.Columns.Add(groupunid);
                groupdt.PrimaryKey = new DataColumn[] { groupdt.Columns[0] };
                // One string column per View.Items entry, named by its ID, so the grouped table
                // has no Parameter cells.
                foreach (var item in View.Items)
                {
                    DataColumn group = new DataColumn();
                    group.DataType = typeof(string);
                    group.ColumnName = item.ID;
                    groupdt.Columns.Add(group);
                }
                DataColumn groupcount = new DataColumn();
                groupcount.DataType = typeof(int);
                groupcount.ColumnName = "Counter";
                groupdt.Columns.Add(groupcount);
                // The table is bound before it is filled; the Refresh calls repaint the grid as
                // each row and value is set.
                dataGridView1.DataSource = groupdt;

                foreach (var g in grouped)
                {
                    var addrow = groupdt.NewRow();
                    addrow["unid"] = string.Join(";", from x in g select x.Field<string>("unid"));
                    addrow["Counter"] = g.Count();
                    groupdt.Rows.Add(addrow);
                    dataGridView1.Refresh();
                    foreach (var sitem in View.Items)
                    {
                        // Sort columns hold equal keys within a group, so the first row's value
                        // stands for the whole group.
                        if (BOQForm.SItems.Keys.Contains(sitem.ID))
                        {
                            addrow[sitem.ID] = GetV(g.First().Field<Parameter>(sitem.ID));
                        }
                        else if (BOQForm.SumItems.Contains(sitem.ID))
                        {
                            // Sums the leading numbers of the non-null parameters; a group where
                            // all of them are null shows "".
                            var sumval = g.Where(x => x.Field<Parameter>(sitem.ID) != null).Select(x => GetD(x.Field<Parameter>(sitem.ID)));
                            if (sumval.Count() > 0)
                            {
                                addrow[sitem.ID] = sumval.Sum();
                            }
                            else
                            {
                                addrow[sitem.ID] = "";
                            }
                        }
                        else
                        {
                            // Other columns show a value only when every member has the same text.
                            // For example, "Wall", "Wall", "Wall" shows "Wall", while "Wall",
                            // "Door" shows "". A null parameter counts as the text "".
                            var distinctitems = g.Select(x => GetV(x.Field<Parameter>(sitem.ID))).Distinct();
                            if (distinctitems.Count() == 1)
                            {
                                addrow[sitem.ID] = distinctitems.First();
                            }
                            else
                            {
                                addrow[sitem.ID] = "";
                            }
                        }
                        dataGridView1.Refresh();
                    }
                }
            }
            else
            {
                // Unchecking rebinds the sorted element table; the grouped table is dropped.
                dataGridView1.DataSource = BOQForm.ElementTable;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Each selected cell maps to a row of whichever table is bound, so several cells in
            // one row yield that row more than once.
            var temp = dataGridView1.SelectedCells.Cast<DataGridViewCell>().ToList().Select(x => (dataGridView1.DataSource as DataTable).Rows[x.RowIndex]);
            if (temp.Count() > 0)
            {
                if (checkBox1.Checked)
                {
                    var ids = new List<int>();
                    foreach (var item in temp)
                    {
                        var splunid = item.Field<string>("unid").Split(';');
                        foreach (var item1 in splunid.ToList())
                        {
                            // Only unid entries that contain the current document's title are
                            // used. The element ID is the text before the first '@', so "123@…"
                            // gives 123; entries that don't parse as int are skipped.
                            if (item1.Contains(BOQForm.Document.Title))
                            {
                                var getEleID = item1.Split('@').FirstOrDefault();
                                if (!string.IsNullOrEmpty(getEleID))
                                {
                                    int i = 0;
                                    if (int.TryParse(getEleID, out i))
                                    {
                                        ids.Add(i);
                                    }
                                }
                            }
                        }
                    }
                    var elids = ids.Select(x => new ElementId(x)).ToList();
                    // Replaces the current Revit selection with the collected elements.
                    BOQForm.uidoc.Selection.SetElementIds(elids);
                }
                else
                {
                    var ids = new List<int>();
                    foreach (var item in temp)
                    {
                        // The ungrouped table holds a single unid per row, so no ';' split is
                        // needed here.
                        var getEleID = item.Field<string>("unid");
                        if (getEleID.Contains(BOQForm.Document.Title))
                        {
                            var getEleIDC = getEleID.Split('@').FirstOrDefault();
                            if (!string.IsNullOrEmpty(getEleIDC))
                            {
                                int j = 0;
                                if (int.TryParse(getEleIDC, out j))
                                {
                                    ids.Add(j);
                                }
                            }
                        }
                    }
                    var elids = ids.Select(x => new ElementId(x)).ToList();
                    BOQForm.uidoc.Selection.SetElementIds(elids);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. With ControlBox off, the window closes only through the Close button,
        /// whose DialogResult of Cancel also ends ShowDialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Viewr));
            this.dataGridView1 = new DataGridView();
            this.button2 = new Button();
            this.menu = new ContextMenuStrip(this.components);
            this.SortBy = new ToolStripMenuItem();
            this.ascendingToolStripMenuItem = new ToolStripMenuItem();
            this.descendingToolStripMenuItem = new ToolStripMenuItem();
            this.calculateSumToolStripMenuItem = new ToolStripMenuItem();
            this.TEx = new Button();
            this.splitter1 = new Splitter();
            this.checkBox1 = new CheckBox();
            this.button1 = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.menu.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Margin = new Padding(3, 2, 3, 2);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowHeadersWidth = 51;
            this.dataGridView1.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridView1.RowTemplate.Height = 26;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.dataGridView1.Size = new Size(776, 591);
            this.dataGridView1.TabIndex = 58;
            // 
            // button2
            // 
            this.button2.Anchor = (AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left));
            this.button2.DialogResult = DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(12, 598);
            this.button2.Name = "button2";
            this.button2.Size = new Size(75, 23);
            this.button2.TabIndex = 60;
            this.button2.Text = "Close";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // menu
            // 
            this.menu.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menu.Items.AddRange(new ToolStripItem[] {
            this.SortBy,
            this.calculateSumToolStripMenuItem});
            this.menu.Name = "menu";
            this.menu.Size = new Size(151, 48);
            // 
            // SortBy
            // 
            this.SortBy.DropDownItems.AddRange(new ToolStripItem[] {
            this.ascendingToolStripMenuItem,
            this.descendingToolStripMenuItem});
            this.SortBy.Name = "SortBy";
            this.SortBy.Size = new Size(150, 22);
            this.SortBy.Text = "Sort By";
            // 
            // ascendingToolStripMenuItem
            // 
            this.ascendingToolStripMenuItem.Name = "ascendingToolStripMenuItem";
            this.ascendingToolStripMenuItem.Size = new Size(136, 22);
            this.ascendingToolStripMenuItem.Text = "Ascending";
            this.ascendingToolStripMenuItem.Click += new EventHandler(this.ascendingToolStripMenuItem_Click);
            // 
            // descendingToolStripMenuItem
            // 
            this.descendingToolStripMenuItem.Name = "descendingToolStripMenuItem";
            this.descendingToolStripMenuItem.Size = new Size(136, 22);
            this.descendingToolStripMenuItem.Text = "Descending";
            this.descendingToolStripMenuItem.Click += new EventHandler(this.descendingToolStripMenuItem_Click);
            // 
            // calculateSumToolStripMenuItem
            // 
            this.calculateSumToolStripMenuItem.Name = "calculateSumToolStripMenuItem";
            this.calculateSumToolStripMenuItem.Size = new Size(150, 22);
            this.calculateSumToolStripMenuItem.Text = "Calculate Sum";
            this.calculateSumToolStripMenuItem.Click += new EventHandler(this.calculateSumToolStripMenuItem_Click);
            // 
            // TEx
            // 
            this.TEx.Anchor = (AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left));
            this.TEx.Location = new System.Drawing.Point(176, 598);
            this.TEx.Name = "TEx";
            this.TEx.Size = new Size(75, 23);
            this.TEx.TabIndex = 59;
            this.TEx.Text = "Export";
            this.TEx.UseVisualStyleBackColor = true;
            this.TEx.Click += new EventHandler(this.TEx_Click);
            // 
            // splitter1
            // 
            this.splitter1.Dock = DockStyle.Bottom;
            this.splitter1.Location = new System.Drawing.Point(0, 591);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new Size(776, 37);
            this.splitter1.TabIndex = 66;
            this.splitter1.TabStop = false;
            // 
            // checkBox1
            // 
            this.checkBox1.Anchor = (AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left));
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(257, 602);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new Size(148, 17);
            this.checkBox1.TabIndex = 67;
            this.checkBox1.Text = "Group By Sorted Columns";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new EventHandler(this.checkBox1_CheckedChanged);
            // 
            // button1
            // 
            this.button1.Anchor = (AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left));
            this.button1.Location = new System.Drawing.Point(93, 598);
            this.button1.Name = "button1";
            this.button1.Size = new Size(75, 23);
            this.button1.TabIndex = 68;
            this.button1.Text = "Select";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // View
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(776, 628);
            this.ControlBox = false;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.TEx);
            this.Controls.Add(this.splitter1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new Padding(3, 2, 3, 2);
            this.MaximizeBox = false;
            this.Name = "View";
            this.Text = "Viewer";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.menu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Button button2;
        private ContextMenuStrip menu;
        private ToolStripMenuItem SortBy;
        private ToolStripMenuItem ascendingToolStripMenuItem;
        private ToolStripMenuItem descendingToolStripMenuItem;
        private Button TEx;
        private Splitter splitter1;
        /// <summary>
        /// Its state switches the grid between the element table and the grouped table, and the
        /// header menu opens only while it is unchecked.
        /// </summary>
        private CheckBox checkBox1;
        private ToolStripMenuItem calculateSumToolStripMenuItem;
        private Button button1;
    }
}
