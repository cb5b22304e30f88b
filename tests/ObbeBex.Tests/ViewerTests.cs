/*
 * Drives the ViewSelect viewer and its helper windows against cr.xml, a host titled Coordination
 * with a linked model titled Link. Selections are kept in the static ViewSelect.IDS as element and
 * document pairs, so the same id in host and link counts twice. Later buttons load the selection's
 * bounding boxes, zoom, set 3D section boxes, list ids per document, preview, and select in the
 * host.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using ObbeBex.VALRALIN.ElSelection_F;
using ObbeBex.VALRALIN.VALRALINHelp;
using Xunit;

namespace ObbeBex.Tests
{
    public class ViewerTests
    {
        /// <summary>
        /// Opens the id window through the given button, picks the document and enters ids
        /// separated by semicolons.
        /// </summary>
        static void ById(Form caller, string button, string document, string ids)
        {
            Run.Click(caller, button);
            var form = Run.Window<IdSelectionForm>();
            Run.Control<ComboBox>(form, "comboBox1").SelectedItem = document;
            Run.Control<TextBox>(form, "textBox1").Text = ids;
            Run.Click(form, "OK_Click");
        }

        [Fact]
        public void Viewer_SelectsThroughEachWindowThenLoadsZoomsAndViewsIn3D()
        {
            var app = Run.Open("cr.xml");
            var doc = app.ActiveUIDocument.Document;
            Run.Command(new ViewSelect(), app);
            var viewer = Run.Window<ViewSelect>();
            // Filter select: the host's walls.
            Run.Click(viewer, "button11_Click");
            var filter = Run.Window<FSelect>();
            var cats = Run.Control<CheckedListBox>(filter, "checkedListBox1");
            cats.SetItemChecked(cats.Items.IndexOf("Walls"), true);
            Run.Click(filter, "OK_Click");
            // The viewer must be usable again after the filter window's OK.
            Assert.True(viewer.Enabled);
            // By id in the link: 999 names nothing there and 510 a type; both are passed over.
            ById(viewer, "button9_Click", "Link", "501;999;510;130");
            // Picked in the host: the pipe 130, whose id the link's wall shares.
            Run.Answer("130");
            Run.Click(viewer, "button8_Click_1");
            Run.Click(Run.Window<PSelect>(), "Pick_Click");
            // There are four so far: wall 120 from the filter, 501 and 130 from the link, and the
            // host's 130.
            Assert.Equal(4, ViewSelect.IDS.Count);
            // Removing the host's 130 keeps the link's.
            Run.Control<RadioButton>(viewer, "RemSel").Checked = true;
            ById(viewer, "button9_Click", "Coordination", "130");
            Assert.Equal(new[] { "120Coordination", "130Link", "501Link" }, ViewSelect.IDS.Select(x => x.Id + x.Document.Title).OrderBy(x => x));
            // The counter shows the three that remain.
            Assert.Equal(3, Run.Control<NumericUpDown>(viewer, "numericUpDown1").Value);

            Run.Click(viewer, "button7_Click");
            // PMin and PMax bound the boxes of all selected elements together.
            Assert.True(ViewSelect.PMin.IsAlmostEqualTo(new XYZ(0, 0, 0)));
            Assert.True(ViewSelect.PMax.IsAlmostEqualTo(new XYZ(110, 6, 10)));
            Run.Control<ComboBox>(viewer, "comboBox3").SelectedItem = "3D";
            Run.Click(viewer, "button10_Click");
            string log = Run.Logged(() => Run.Click(viewer, "button2_Click"));
            Assert.Contains("Zoom: (0, 0, 0) to (110, 6, 10)", log);
            Run.Click(viewer, "button4_Click");
            Assert.True(((View3D)doc.ActiveView).GetSectionBox().Max.IsAlmostEqualTo(new XYZ(110, 6, 10)));
            Run.Control<ComboBox>(viewer, "comboBox3").SelectedItem = "New 3D";
            Run.Click(viewer, "button4_Click");
            // New 3D makes a fresh view instead of reusing view 110.
            Assert.NotEqual(110, doc.ActiveView.Id.IntegerValue);
            Assert.True(((View3D)doc.ActiveView).GetSectionBox().Min.IsAlmostEqualTo(new XYZ(0, 0, 0)));

            Run.Click(viewer, "button6_Click");
            // There is one id list per document: the host's 120, and the link's 501;130 in the
            // order they were added.
            Assert.Equal(new[] { "120", "501;130" }, Application.OpenForms.OfType<IdListForm>().Select(f => Run.Control<TextBox>(f, "textBox1").Text).OrderBy(x => x));
            Run.Click(viewer, "button5_Click");
            var preview = Run.Control<TreeView>(Run.Window<PreviewForm>(), "treeView1");
            Assert.Equal("Basic Wall : Generic 200", preview.Nodes[1].Nodes[0].Text);
            Run.Window<PreviewForm>().Close();
            Run.Click(viewer, "button12_Click");
            // Only host elements are selected in the host, so just 120.
            Assert.Equal(new[] { 120 }, app.ActiveUIDocument.Selection.GetElementIds().Select(x => x.IntegerValue));
        }

        [Fact]
        public void Load_PassesOverElementWithoutBox()
        {
            var app = Run.Open("cr.xml");
            Run.Command(new ViewSelect(), app);
            var viewer = Run.Window<ViewSelect>();
            ById(viewer, "button9_Click", "Coordination", "120;150");
            Run.Click(viewer, "button7_Click");
            // PMax is 120's own corner, so 150, having no box, added nothing.
            Assert.True(ViewSelect.PMax.IsAlmostEqualTo(new XYZ(4, 4, 10)));
        }

        [Fact]
        public void FilterSelected_KeepsOnlyCheckedCategoriesOfCurrentSelection()
        {
            var app = Run.Open("cr.xml");
            var doc = app.ActiveUIDocument.Document;
            // The window reads its document and starting selection from these statics, so they are
            // set before it is built.
            FSelect.CurrentDocument = doc;
            FSelect.IDS = new[] { 120, 130 }.Select(i => doc.GetElement(new ElementId(i))).ToList();
            var filter = new FSelect();
            var cats = Run.Control<CheckedListBox>(filter, "checkedListBox1");
            // Categories from the link appear too, tagged [Link].
            Assert.Contains("Walls [Link]", cats.Items.Cast<string>());
            cats.SetItemChecked(cats.Items.IndexOf("Pipes"), true);
            Run.Control<RadioButton>(filter, "FilterSel").Checked = true;
            Run.Click(filter, "OK_Click");
            // FilterSel narrows the current selection of 120 and 130 to the checked Pipes, leaving
            // 130.
            Assert.Equal(new[] { 130 }, FSelect.PIDS.Select(x => x.Id.IntegerValue));
        }
    }
}
