/*
 * Round-trips schedules between the model and Excel workbooks read with EPPlus. RtoExR is driven
 * through task-dialog answers: CommandLink1 exports the active schedule and CommandLink2 reads the
 * edited workbook back. RtoEx is driven through its checked list, and RtoE through timed clicks.
 * Workbooks land in the user's Documents folder unless a form's Dir is set, and a static current
 * schedule carries over between runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ObbeBex.VALRALIN.RtoE_F;
using OfficeOpenXml;
using Xunit;

namespace ObbeBex.Tests
{
    public class ScheduleTests
    {
        /// <summary>
        /// Personal is the user's Documents folder, where RtoExR and RtoE write their workbooks.
        /// </summary>
        static string Documents => Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        static string Mark(UIApplication app, int id) => app.ActiveUIDocument.Document.GetElement(new ElementId(id)).LookupParameter("Mark").AsString();


        [Fact]
        public void ToRevit_ExportsScheduleThenAppliesEditedText()
        {
            var app = Run.Open("sched.xml", "CommandLink1");
            Run.Command(new RtoExR(), app);
            var file = new FileInfo(Path.Combine(Documents, "SCH-Schedules-Pipe Schedule.xlsx"));
            using (var package = new ExcelPackage(file))
            {
                // Row 1 holds the headers; row 2 is element 701 (A10) and row 3 is element 702, as
                // the later asserts show.
                var ws = package.Workbook.Worksheets[1];
                Assert.Equal(new[] { "Mark", "Length", "Type Mark" }, new[] { ws.Cells[1, 1].Text, ws.Cells[1, 2].Text, ws.Cells[1, 3].Text });
                Assert.Equal(new[] { "A10", "3048 mm", "PT" }, new[] { ws.Cells[2, 1].Text, ws.Cells[2, 2].Text, ws.Cells[2, 3].Text });
                Assert.Equal("A9", ws.Cells[4, 1].Text);
                ws.Cells[3, 1].Value = "B2";
                // The type's Type Mark, edited in the first of its three rows only.
                ws.Cells[2, 3].Value = "PX";
                // 702's Length is edited too, but the read-back leaves it at 1524 mm, which is 5
                // ft.
                ws.Cells[3, 2].Value = "1 mm";
                package.Save();
            }
            // The workbook is saved before this second run, which takes CommandLink2 to read the
            // edits back.
            Run.Answer("CommandLink2");
            Assert.Equal(Result.Succeeded, Run.Command(new RtoExR(), app));
            Assert.Equal("B2", Mark(app, 702));
            Assert.Equal("A10", Mark(app, 701));
            Assert.Equal(1524, Run.Length(app.ActiveUIDocument.Document, 702), 6);
            Assert.Equal("PX", app.ActiveUIDocument.Document.GetElement(new ElementId(720)).LookupParameter("Type Mark").AsString());
        }

        [Fact]
        public void ToRevit_WarnsWithoutScheduleOrExport()
        {
            // The static schedule may still hold one from an earlier test, so it is cleared to
            // reach the missing-export warning.
            RtoExR.CurrentSchedule = null;
            var app = Run.Open("sched.xml", "CommandLink2");
            Assert.Contains("Data Not Found Try Extract Data First", Run.Logged(() => Run.Command(new RtoExR(), app)));
            // View 100 is not a schedule, so the export branch refuses it.
            app.ActiveUIDocument.ActiveView = (Autodesk.Revit.DB.View)app.ActiveUIDocument.Document.GetElement(new ElementId(100));
            Run.Answer("CommandLink1");
            Assert.Contains("Must Open Schedule as Active View First", Run.Logged(() => Run.Command(new RtoExR(), app)));
        }

        [Fact]
        public void ToExcel_WritesBodyOfEachCheckedSchedule()
        {
            var app = Run.Open("sched.xml");
            Run.Command(new RtoEx(), app);
            var form = Run.Window<RtoEx>();
            var list = Run.Control<CheckedListBox>(form, "checkedListBox1");
            Assert.Equal(2, list.Items.Count);
            list.SetItemChecked(0, true);
            // Pointing Dir at the test folder keeps this export out of Documents.
            form.Dir = Run.Dir;
            Run.Click(form, "button1_Click");
            using (var package = new ExcelPackage(new FileInfo(Path.Combine(Run.Dir, "TBL-Schedules-Pipe Schedule.xlsx"))))
            {
                var ws = package.Workbook.Worksheets[1];
                Assert.Equal("Mark", ws.Cells[1, 1].Text);
                Assert.Equal("1524 mm", ws.Cells[3, 2].Text);
            }
            Assert.False(File.Exists(Path.Combine(Run.Dir, "TBL-Schedules-Empty Schedule.xlsx")));
        }

        [Fact]
        public void RtoE_GetsTableAndDataThenWritesEditsBack()
        {
            var app = Run.Open("sched.xml");
            // The window runs its own message loop, so the clicks come from a timer on it.
            string length = null;
            // Unlike Run.Click, this skips Idle, since the window's own loop already pumps
            // messages.
            void Click(RtoE f, string handler) => f.GetType().GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(f, new object[] { null, EventArgs.Empty });
            var steps = new Action<RtoE>[]
            {
                f => Click(f, "Tbl_Click"),
                f => Click(f, "GetD_Click"),
                // The table again after the data: Data To Excel still writes every element.
                f => Click(f, "Tbl_Click"),
                f => Click(f, "TEX_Click"),
                f =>
                {
                    var file = new FileInfo(Path.Combine(Documents, "SCH-Schedules-Pipe Schedule.xlsx"));
                    // Reads row 2's Length before editing, then sets 701's Mark and the type's
                    // Type Mark and saves before TR_Click reads them back.
                    using (var package = new ExcelPackage(file)) { length = package.Workbook.Worksheets[1].Cells[2, 2].Text; package.Workbook.Worksheets[1].Cells[2, 1].Value = "C1"; package.Workbook.Worksheets[1].Cells[2, 3].Value = "PY"; package.Save(); }
                    Click(f, "TR_Click");
                },
                f => Click(f, "button2_Click"),
            };
            int step = 0;
            var timer = new Timer { Interval = 20 };
            // Each tick runs the next step once the window is open; before it opens,
            // FirstOrDefault gives null and the tick does nothing.
            timer.Tick += (s, e) => { var f = Application.OpenForms.OfType<RtoE>().FirstOrDefault(); if (f != null && step < steps.Length) steps[step++](f); };
            timer.Start();
            // Command returns only after the window's loop ends, so the timer must start before it
            // and stop after it.
            Assert.Equal(Result.Succeeded, Run.Command(new RtoE(), app));
            timer.Stop();
            Assert.Equal("C1", Mark(app, 701));
            // Every column was read, though the untyped 704 has neither parameter.
            Assert.Equal("3048 mm", length);
            Assert.Equal("PY", app.ActiveUIDocument.Document.GetElement(new ElementId(720)).LookupParameter("Type Mark").AsString());
            // The table workbook is looked for in Documents, not in Run.Dir.
            Assert.True(File.Exists(Path.Combine(Documents, "TBL-Schedules-Pipe Schedule.xlsx")));
        }

        [Fact]
        public void CreatedBy_CopiesPhoneNumberAndEndsCleanlyOnLinks()
        {
            var app = Run.Open("sched.xml", "CommandLink3");
            // Clearing first means stale clipboard text cannot pass the check.
            Clipboard.Clear();
            Assert.Equal(Result.Succeeded, Run.Command(new ID(), app));
            Assert.Equal("+10000000000", Clipboard.GetText());
            // The links branch, CommandLink1, must also end with Succeeded.
            Run.Answer("CommandLink1");
            Assert.Equal(Result.Succeeded, Run.Command(new ID(), app));
        }
    }
}
