/*
 * Exercises the BOQForm extraction flow and its View grid: elements are chosen by id, parameter
 * columns are added, removed and reordered in BOQForm's static ElementTable, then the grid is
 * sorted, summed, grouped, exported to an Excel workbook and used to select elements. The big test
 * runs these steps as one sequence, so each assertion depends on the state earlier clicks left,
 * including the static table and the current sort columns.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using ObbeBex.VALRALIN.Extr_F;
using View = ObbeBex.VALRALIN.Extr_F.View;
using ObbeBex.VALRALIN.VALRALINHelp;
using OfficeOpenXml;
using Xunit;

namespace ObbeBex.Tests
{
    public class ExtractDataTests
    {
        /// <summary>
        /// The owner and kind radios are set before PType is read, since the chosen kind decides
        /// which parameters it lists; First throws on an unknown name.
        /// </summary>
        static void AddColumn(BOQForm form, string kind, string name, string owner = "IP")
        {
            Run.Control<RadioButton>(form, owner).Checked = true;
            Run.Control<RadioButton>(form, kind).Checked = true;
            var types = Run.Control<ComboBox>(form, "PType");
            types.SelectedItem = types.Items.Cast<ObbeBex.VALRALIN.Extr_F.DataEx>().First(x => x.SetName == name);
            Run.Click(form, "Add_Click");
        }

        static string[] Column(View view, int column)
        {
            var grid = Run.Control<DataGridView>(view, "dataGridView1");
            // FormattedValue is the text the grid shows, so lengths compare with their units and
            // sums in the current culture's format.
            return grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[column].FormattedValue.ToString()).ToArray();
        }

        /// <summary>A left click on a column heading, which opens the column's menu.</summary>
        static void Heading(View view, int column) =>
            view.GetType().GetMethod("DataGridView_ColumnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(view, new object[] { null, new DataGridViewCellMouseEventArgs(column, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)) });

        [Fact]
        public void ExtractData_LoadsColumnsThenSortsSumsGroupsExportsAndSelects()
        {
            var app = Run.Open("sched.xml");
            StandIn.AnswerMessageBoxes();
            Run.Command(new BOQForm(), app);
            var form = Run.Window<BOQForm>();
            Assert.NotNull(form.Icon);
            Run.Click(form, "button9_Click");
            var byId = Run.Window<IdSelectionForm>();
            Run.Control<TextBox>(byId, "textBox1").Text = "701;702;703";
            Run.Click(byId, "OK_Click");
            // One row per chosen id, before any column is added.
            Assert.Equal(3, BOQForm.ElementTable.Rows.Count);
            Run.Click(form, "Loader_Click");
            // User Defined chosen first lists its parameters; a type's one goes into each row of
            // an element of that type. The column is then removed.
            AddColumn(form, "UserD", "Type Mark", "TP");
            // Column 1 holds Parameter objects, not text; each element's type gives PT.
            Assert.All(BOQForm.ElementTable.Rows.Cast<DataRow>(), r => Assert.Equal("PT", ((Parameter)r[1]).AsString()));
            Run.Control<ListBox>(form, "ParList").SelectedIndex = 0;
            Run.Click(form, "Remove_Click");
            AddColumn(form, "BuiltIn", "Length");
            AddColumn(form, "UserD", "Mark");
            // Mark moves up before Length.
            Run.Control<ListBox>(form, "ParList").SelectedIndex = 1;
            Run.Click(form, "Up_Click");
            // Columns are named by parameter id; the header check below shows 160 is Mark's.
            Assert.Equal("160", BOQForm.ElementTable.Columns[1].ColumnName);

            Run.Click(form, "button5_Click");
            var view = Run.Window<View>();
            Assert.Equal("Mark", Run.Control<DataGridView>(view, "dataGridView1").Columns[1].HeaderText);
            Heading(view, 1);
            Run.Click(view, "ascendingToolStripMenuItem_Click");
            // A9, A9, A10 shows the text is ordered by its number: compared character by
            // character, A10 would come first.
            Assert.Equal(new[] { "A9", "A9", "A10" }, Column(view, 1));
            Heading(view, 2);
            Run.Click(view, "descendingToolStripMenuItem_Click");
            // Length descending inside equal Marks: the two A9 rows give 6096.5 then 1524, and
            // A10's 3048 stays last.
            Assert.Equal(new[] { "6096.5 mm", "1524 mm", "3048 mm" }, Column(view, 2));
            // Mark taken off and sorted again comes after Length.
            Heading(view, 1);
            Run.Click(view, "ascendingToolStripMenuItem_Click");
            Heading(view, 1);
            Run.Click(view, "ascendingToolStripMenuItem_Click");
            // Length now leads the sort, so all three lengths run in descending order whatever
            // their Mark.
            Assert.Equal(new[] { "6096.5 mm", "3048 mm", "1524 mm" }, Column(view, 2));
            Heading(view, 2);
            // Marks Length as the column to sum once rows are grouped.
            Run.Click(view, "calculateSumToolStripMenuItem_Click");
            // Grouped by the sorted columns, Mark and Length: each row is its own group.
            Run.Control<CheckBox>(view, "checkBox1").Checked = true;
            // Column 3 is the row count for each group.
            Assert.Equal(new[] { "1", "1", "1" }, Column(view, 3));
            // Length no longer sorted: grouped by Mark alone, Length summed.
            Run.Control<CheckBox>(view, "checkBox1").Checked = false;
            Heading(view, 2);
            Run.Click(view, "descendingToolStripMenuItem_Click");
            // On a machine whose decimal mark is a comma the shown lengths are still read right,
            // and the sum is shown in that machine's way.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try { Run.Control<CheckBox>(view, "checkBox1").Checked = true; }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
            Assert.Equal(new[] { "A9", "A10" }, Column(view, 1));
            // A9's 6096.5 + 1524 = 7620.5, written 7620,5 under de-DE, from two rows; A10 stays
            // 3048 from one.
            Assert.Equal(new[] { "7620,5", "3048" }, Column(view, 2));
            Assert.Equal(new[] { "2", "1" }, Column(view, 3));

            Run.Answer("OK");
            Run.Click(view, "TEx_Click");
            // The export is read back from the Personal folder under this fixed name.
            string book = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "BOQ#Schedules#.xlsx");
            using (var package = new ExcelPackage(new FileInfo(book)))
            {
                var ws = package.Workbook.Worksheets[1];
                Assert.Equal(new[] { "Mark", "Length", "Counter" }, new[] { ws.Cells[1, 1].Text, ws.Cells[1, 2].Text, ws.Cells[1, 3].Text });
                // Row 1 holds the headings and row 2 the first group, with the grid's text carried
                // over, comma included.
                Assert.Equal(new[] { "A9", "7620,5", "2" }, new[] { ws.Cells[2, 1].Text, ws.Cells[2, 2].Text, ws.Cells[2, 3].Text });
            }
            Run.Control<DataGridView>(view, "dataGridView1").Rows[0].Cells[1].Selected = true;
            Run.Click(view, "button1_Click");
            // Selecting a cell in the grouped A9 row selects every element of that group, 702 and
            // 703.
            Assert.Equal(new[] { 702, 703 }, app.ActiveUIDocument.Selection.GetElementIds().Select(x => x.IntegerValue).OrderBy(x => x));
        }

        [Fact]
        public void TypeParameters_PassOverElementWithoutType()
        {
            var app = Run.Open("sched.xml");
            Run.Command(new BOQForm(), app);
            var form = Run.Window<BOQForm>();
            Run.Click(form, "button9_Click");
            var byId = Run.Window<IdSelectionForm>();
            Run.Control<TextBox>(byId, "textBox1").Text = "701;704";
            Run.Click(byId, "OK_Click");
            Run.Click(form, "Loader_Click");
            AddColumn(form, "UserD", "Type Mark", "TP");
            // Rows.Find looks up the table's primary key, here "701@Schedules"; 701 gets PT
            // although 704 is also listed.
            Assert.Equal("PT", ((Parameter)BOQForm.ElementTable.Rows.Find("701@Schedules")[1]).AsString());
        }
    }
}
