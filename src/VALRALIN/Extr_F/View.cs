/*
 * Shows a table of Revit parameter values in a grid and lets the user sort it by several columns,
 * collapse it into groups, export it to Excel and select the listed elements in the model. The
 * static SourceTable, Items, SItems and SumItems must be set before the form is built, since the
 * constructor binds SourceTable and the column handler reads Items. SItems holds the chosen sort
 * columns in priority order, and SumItems names the columns summed in grouped mode. Sorting
 * rewrites SourceTable, and grouping builds a separate string table from it, so groups follow the
 * current sort order.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ObbeBex.VALRALIN.VALRALINHelp;

namespace ObbeBex.VALRALIN.Extr_F
{
    public partial class View : System.Windows.Forms.Form
    {
        /// <summary>
        /// Cells hold Revit Parameter objects, read through GetV, GetVal and GetD, and a "unid"
        /// text column carries each row's id@title, which button1_Click parses.
        /// </summary>
        public static DataTable SourceTable { get; set; }
        /// <summary>
        /// Column descriptions in grid order: grid column n takes its header from Items[n - 1], and
        /// each ID names the matching table column.
        /// </summary>
        public static List<DataEx> Items { get; set; }
        /// <summary>
        /// Sort columns by name, with 1 for ascending or 2 for descending; insertion order sets
        /// priority, so the first key is the primary sort.
        /// </summary>
        public static Dictionary<string, int> SItems { get; set; }
        /// <summary>
        /// Names of the columns whose Double values are summed per group when grouping is on.
        /// </summary>
        public static List<string> SumItems { get; set; }
        /// <summary>
        /// Grid column last clicked; the menu handlers act on this column.
        /// </summary>
        public int ColumnIndex { get; set; }
        public View()
        {
            Application.EnableVisualStyles();
            InitializeComponent();
            StartPosition = FormStartPosition.Manual;
            CenterToScreen();
            dataGridView1.ColumnHeaderMouseClick += DataGridView_ColumnClick;
            dataGridView1.CellFormatting += DataGridView_CellFormatting;
            dataGridView1.ColumnAdded += DataGridView_ColumnAdding;
            // Binding last lets ColumnAdded fire for each column with the handlers already
            // attached, so headers are set and column 0 is hidden from the start.
            dataGridView1.DataSource = SourceTable;
        }

        private void DataGridView_ColumnAdding(object sender, DataGridViewColumnEventArgs e)
        {
            // Sorting goes through the context menu and Sorter, not the grid's own header sort,
            // which also keeps grid rows in the same order as the bound table rows that
            // button1_Click indexes.
            e.Column.SortMode = DataGridViewColumnSortMode.NotSortable;
            if (!checkBox1.Checked)
            {
                // Column n gets the SetName of Items[n - 1]; columns past Items.Count, such as
                // Counter in the grouped table (index Items.Count + 1), keep their own name.
                if (e.Column.Index != 0 && e.Column.Index <= Items.Count)
                {
                    e.Column.HeaderText = Items[e.Column.Index - 1].SetName;
                }
                if (e.Column.Index == 0)
                {
                    // Index 0 is never shown; in the grouped table it is the joined unid column.
                    e.Column.Visible = false;
                }
            }
            else
            {
                if (e.Column.Index != 0 && e.Column.Index <= Items.Count)
                {
                    e.Column.HeaderText = Items[e.Column.Index - 1].SetName;
                }
                if (e.Column.Index == 0)
                {
                    e.Column.Visible = false;
                }
            }
        }

        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var v = dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value as Parameter;
            // Only Parameter cells are reformatted, so the strings of the grouped table display as
            // stored; text parameters show AsString, and the others fall back to AsValueString.
            if ((v != null) && (e.ColumnIndex != 0))
            {
                e.Value = string.IsNullOrEmpty(v.AsString()) ? v.AsValueString() : v.AsString();
            }
        }

        private void DataGridView_ColumnClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Ignored in grouped mode, where the cells no longer hold Parameter values.
            if (e.Button == MouseButtons.Left && !checkBox1.Checked)
            {
                menu.Show(System.Windows.Forms.Cursor.Position);
                ColumnIndex = e.ColumnIndex;
                // The ticks show the column's current state: Ascending if its ID is in SItems with
                // 1, Descending if with 2, and Calculate Sum if it is in SumItems.
                ascendingToolStripMenuItem.Checked = SItems.Where(x => x.Value == 1).Select(x => x.Key).Contains(Items[ColumnIndex - 1].ID);
                descendingToolStripMenuItem.Checked = SItems.Where(x => x.Value == 2).Select(x => x.Key).Contains(Items[ColumnIndex - 1].ID);
                calculateSumToolStripMenuItem.Checked = SumItems.Contains(Items[ColumnIndex - 1].ID);
            }
        }


        private void ascendingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            menu.Hide();
            // Clicking a ticked Ascending only removes the key; clicking it unticked makes the
            // column ascending, replacing any descending entry, and makes it the lowest-priority
            // key.
            SItems.Remove(dataGridView1.Columns[ColumnIndex].Name);
            // Rebuilt so that a key added now comes after every remaining key.
            SItems = SItems.ToDictionary(x => x.Key, x => x.Value);
            if (!ascendingToolStripMenuItem.Checked)
            {
                SItems.Add(dataGridView1.Columns[ColumnIndex].Name, 1);
            }
            Sorter();
        }

        private void descendingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            menu.Hide();
            // Same toggle as the ascending handler, using the value 2.
            SItems.Remove(dataGridView1.Columns[ColumnIndex].Name);
            SItems = SItems.ToDictionary(x => x.Key, x => x.Value);
            if (!descendingToolStripMenuItem.Checked)
            {
                SItems.Add(dataGridView1.Columns[ColumnIndex].Name, 2);
            }
            Sorter();
        }

        private void calculateSumToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only Double-stored columns can be summed; for other columns SumItems stays
            // unchanged. The toggle shows the next time grouping is built.
            if (Items[ColumnIndex - 1].StorageKind == StorageType.Double)
            {
                menu.Hide();
                SumItems.Remove(dataGridView1.Columns[ColumnIndex].Name);
                if (!calculateSumToolStripMenuItem.Checked)
                {
                    SumItems.Add(dataGridView1.Columns[ColumnIndex].Name);
                }
            }
        }

        public void Sorter()
        {
            if (SItems.Count > 0)
            {
                // Unbinding first and rebinding afterwards makes the grid rebuild its columns from
                // the new table, so ColumnAdded reapplies the headers.
                dataGridView1.DataSource = null;
                // The first entry gives the primary order. For example, SItems {A:1, B:2} orders
                // rows by GetVal of A ascending, then by B descending.
                if (SItems.Values.ToList()[0] == 1)
                {
                    var d = SourceTable.AsEnumerable().OrderBy(r => GetVal(r.Field<Parameter>(SItems.Keys.ToList()[0])));
                    for (int i = 1; i < SItems.Count; i++)
                    {
                        // The copy is needed because the ThenBy lambdas run later, inside
                        // CopyToDataTable; capturing i would make each of them read its final
                        // value, SItems.Count.
                        int thisI = i;
                        if (SItems.Values.ToList()[thisI] == 1)
                        {
                            d = d.ThenBy(r => GetVal(r.Field<Parameter>(SItems.Keys.ToList()[thisI])));
                        }
                        if (SItems.Values.ToList()[thisI] == 2)
                        {
                            d = d.ThenByDescending(r => GetVal(r.Field<Parameter>(SItems.Keys.ToList()[thisI])));

                        }
                    }
                    // CopyToDataTable throws on an empty sequence, so a table with no rows is kept
                    // as it is; otherwise SourceTable is replaced by a sorted copy.
                    SourceTable = SourceTable.Rows.Count == 0 ? SourceTable : d.CopyToDataTable();
                }
                if (SItems.Values.ToList()[0] == 2)
                {
                    var d = SourceTable.AsEnumerable().OrderByDescending(r => GetVal(r.Field<Parameter>(SItems.Keys.ToList()[0])));
                    for (int i = 1; i < SItems.Count; i++)
                    {
                        int thisI = i;
                        if (SItems.Values.ToList()[thisI] == 1)
                        {
                            d = d.ThenBy(r => GetVal(r.Field<Parameter>(SItems.Keys.ToList()[thisI])));
                        }
                        if (SItems.Values.ToList()[thisI] == 2)
                        {
                            d = d.ThenByDescending(r => GetVal(r.Field<Parameter>(SItems.Keys.ToList()[thisI])));

                        }
                    }
                    SourceTable = SourceTable.Rows.Count == 0 ? SourceTable : d.CopyToDataTable();
                }
                dataGridView1.DataSource = SourceTable;
            }
            else
            {
                dataGridView1.DataSource = null;
                // With no sort keys, rows fall back to the text order of unid. A table with no rows
                // is kept as it is.
                SourceTable = SourceTable.Rows.Count == 0 ? SourceTable : SourceTable.AsEnumerable().OrderBy(r => r.Field<string>("unid")).CopyToDataTable();
                dataGridView1.DataSource = SourceTable;
            }
        }

        private void TEx_Click(object sender, EventArgs e)
        {
            var e1 = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/BOQ#" + BOQForm.Document.Title + "#.xlsx";
            FileInfo newFile = new FileInfo(e1);
            try
            {
                using (ExcelPackage package = new ExcelPackage())
                {
                    ExcelWorksheet worksheet = package.Workbook.Worksheets.Add("BOQ");
                    // Starts at 1 to skip hidden column 0, so grid column j lands in sheet column
                    // j; row 1 holds the headers and data starts at row 2.
                    for (int j = 1; j < dataGridView1.Columns.Count; j++)
                    {
                        worksheet.Cells[1, j].Value = dataGridView1.Columns[j].HeaderText;
                        for (int i = 0; i < dataGridView1.Rows.Count; i++)
                        {
                            // FormattedValue gives the text that CellFormatting produces, so
                            // Parameters are exported as displayed rather than as objects.
                            // Rows.Count has no placeholder row, because adding rows is off.
                            worksheet.Cells[i + 2, j].Value = dataGridView1.Rows[i].Cells[j].FormattedValue;
                        }
                    }
                    if (newFile.Exists)
                    {
                        newFile.Delete();
                    }
                    package.SaveAs(newFile);
                    // Opens the saved workbook with the program associated with .xlsx files.
                    Process.Start(new ProcessStartInfo(e1));
                }
            }
            catch (Exception)
            {
                // Any failure ends here with this message, for example when the old file is open
                // elsewhere and cannot be deleted.
                System.Windows.Forms.MessageBox.Show("Please Close The File");
            }

        }

        private void button2_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Reads the leading number of the display string: the first space-separated token, cut at
        /// the first character that is neither a digit, a dot nor a minus. "12.50 m²" gives 12.5,
        /// whatever the machine's culture. Unparsable text or a null parameter gives 0.
        /// </summary>
        public double GetD(Parameter p)
        {
            try
            {
                return double.Parse(new string(p.AsValueString().Split(' ').First().TakeWhile(x => char.IsDigit(x) || x == '.' || x == '-').ToArray()), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public string GetV(Parameter P)
        {
            try
            {
                // AsString first, else AsValueString; a null parameter throws and yields an empty
                // string.
                return string.IsNullOrEmpty(P.AsString()) ? P.AsValueString() : P.AsString();
            }
            catch (Exception)
            {
                return "";
            }
        }
        /// <summary>
        /// Sort key: every digit run is left-padded to 10 digits so text order follows numeric
        /// order. For example, "Level 2" becomes "Level 0000000002" and sorts before "Level
        /// 0000000010". Runs longer than 10 digits, and fraction digits after a dot, stay as they
        /// are, so 2.10 sorts before 2.5. A null parameter gives "".
        /// </summary>
        public string GetVal(Parameter P)
        {
            try
            {
                var val = string.IsNullOrEmpty(P.AsString()) ? P.AsValueString() : P.AsString();
                string pattern = @"(?<![.0-9])[0-9]+";
                string input = val;
                string paddedValue = System.Text.RegularExpressions.Regex.Replace(input, pattern, match => match.Value.PadLeft(10, '0'));
                return paddedValue;
            }
            catch (Exception)
            {
                return "";
            }
        }

        public string GetValGr(DataRow r, List<string> sitems)
        {

            // Builds the group key by joining GetVal of each key column with ';'. For example,
            // keys A and B with values Wall and 3 give "Wall;0000000003". With no keys, every row
            // gets "" and all rows form one group.
            List<string> Values = new List<string>();
            foreach (var item in sitems)
            {
                var val = GetVal(r.Field<Parameter>(item));
                Values.Add(val);
            }
            var output = string.Join(";", Values);
            return output;
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox1.Checked)
            {
                dataGridView1.DataSource = null;
                // GroupBy keeps the order in which keys first appear, so groups follow the current
                // sort of SourceTable.
                var s = SourceTable.AsEnumerable().GroupBy(x => GetValGr(x, SItems.Keys.ToList()));
                DataTable groupdt = new DataTable();
                DataColumn dc = new DataColumn();
                dc.DataType = typeof(string);
                dc.ColumnName = "unid";
                dc.ReadOnly = true;
                dc.Unique = true;
                groupdt.Columns.Add(dc);
                // unid is the primary key and holds the joined unids of the group, which
                // button1_Click splits back into elements.
                groupdt.PrimaryKey = new DataColumn[] { groupdt.Columns[0] };
                foreach (var dt1 in Items)
                {
                    DataColumn dc1 = new DataColumn();
                    dc1.DataType = typeof(string);
                    dc1.ColumnName = dt1.ID;
                    groupdt.Columns.Add(dc1);
                }
                DataColumn dc2 = new DataColumn();
                dc2.DataType = typeof(int);
                dc2.ColumnName = "Counter";
                groupdt.Columns.Add(dc2);
                // Bound before filling, so each added row and value shows as the loop runs.
                // Counter, past Items.Count, keeps its name as header.
                dataGridView1.DataSource = groupdt;
                foreach (var ss in s)
                {
                    var r1 = groupdt.NewRow();
                    var unids = ss.Select(x => x.Field<string>("unid"));
                    r1["unid"] = string.Join(";", unids);
                    r1["Counter"] = ss.Count();
                    groupdt.Rows.Add(r1);
                    dataGridView1.Refresh();
                    foreach (var sitem in Items)
                    {
                        // Sort columns show the first row's text, since the whole group shares
                        // their padded key; this takes precedence over summing when a column is
                        // both sorted and summed.
                        if (SItems.Keys.Contains(sitem.ID))
                        {
                            var s1 = ss.First();
                            r1[sitem.ID] = GetV(s1.Field<Parameter>(sitem.ID));
                        }

                        else if (SumItems.Contains(sitem.ID))
                        {
                            // Sums GetD over the rows that have a Parameter in this column, and
                            // the string column stores the sum as text. For example, "12.50 m²"
                            // and "3 m²" give 15.5. With no Parameters the cell stays blank.
                            var sumval = ss.Where(x => x.Field<Parameter>(sitem.ID) != null).Select(x => GetD(x.Field<Parameter>(sitem.ID)));
                            if (sumval.Count() > 0)
                            {
                                r1[sitem.ID] = sumval.Sum();
                            }
                            else
                            {
                                r1[sitem.ID] = "";
                            }

                        }
                        else
                        {
                            // Other columns show a value only when every row of the group displays
                            // the same text; otherwise they stay blank.
                            var distinctitems = ss.Select(x => GetV(x.Field<Parameter>(sitem.ID))).Distinct();
                            if (distinctitems.Count() == 1)
                            {
                                r1[sitem.ID] = distinctitems.First();
                            }
                            else
                            {
                                r1[sitem.ID] = "";
                            }
                        }
                        dataGridView1.Refresh();
                    }
                }
            }
            else
            {
                // Rebinding re-adds the columns, so ColumnAdded restores the headers and hides
                // column 0 again.
                dataGridView1.DataSource = SourceTable;
            }

        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Each selected cell maps to the row at its index in the bound table, which is either
            // SourceTable or the grouped table; several cells in one row yield that row more than
            // once.
            var r = dataGridView1.SelectedCells.Cast<DataGridViewCell>().ToList().Select(x => (dataGridView1.DataSource as DataTable).Rows[x.RowIndex]);
            if (r.Count() > 0)
            {

                // In grouped mode, unid lists id@title entries joined by ';', and each entry is
                // handled like an ungrouped unid.
                if (checkBox1.Checked)
                {
                    List<int> ints = new List<int>();
                    foreach (var item in r)
                    {
                        foreach (var item1 in item.Field<string>("unid").Split(';').ToList())
                        {
                            // Only entries whose text contains the current document's title are
                            // kept; the integer before the first '@' becomes an ElementId, and
                            // entries that do not parse are skipped.
                            if (item1.Contains(BOQForm.Document.Title))
                            {
                                var firstSegment = item1.Split('@').FirstOrDefault();
                                if (!string.IsNullOrEmpty(firstSegment))
                                {
                                    int leftValue = 0;
                                    if (int.TryParse(firstSegment, out leftValue))
                                    {
                                        ints.Add(leftValue);
                                    }
                                }
                            }

                        }
                    }
                    var ids = ints.Select(x => new ElementId(x)).ToList();
                    // Replaces the selection of BOQForm.uidoc with the collected ids.
                    BOQForm.uidoc.Selection.SetElementIds(ids);
                }
                else
                {
                    List<int> ints = new List<int>();
                    foreach (var item in r)
                    {
                        var cc = item.Field<string>("unid");
                        // Same filter and parsing as in grouped mode, applied to the single
                        // id@title of each row.
                        if (cc.Contains(BOQForm.Document.Title))
                        {

                            var firstSegment = cc.Split('@').FirstOrDefault();

                            if (!string.IsNullOrEmpty(firstSegment))
                            {
                                int leftValue = 0;
                                if (int.TryParse(firstSegment, out leftValue))
                                {
                                    ints.Add(leftValue);
                                }
                            }
                        }
                    }
                    var ids = ints.Select(x => new ElementId(x)).ToList();
                    BOQForm.uidoc.Selection.SetElementIds(ids);
                }
            }

        }
    }
}
