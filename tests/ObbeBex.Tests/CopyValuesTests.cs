/*
 * Drives the CopyP and Trans forms and the ParCopy helper over a host model and its link, then
 * reads the written values back from both documents and from the link's file on disk. Forms are
 * found with Run.Window, filled through named controls, and their handlers fired with Run.Click;
 * replies to prompts are set ahead with Run.Answer. The long test depends on this order: ids are
 * gathered, then loaded, and each Copy_Click uses the options set just before it, with earlier
 * pending entries carried along.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ObbeBex.VALRALIN.CopyP_F;
using ObbeBex.VALRALIN.Trans_F;
using ObbeBex.VALRALIN.VALRALINHelp;
using Xunit;

namespace ObbeBex.Tests
{
    public class CopyValuesTests
    {
        /// <summary>
        /// The link instance is element 750 of the host; the link's values are checked in the
        /// document it returns.
        /// </summary>
        static Document Link(UIApplication app) =>
            ((RevitLinkInstance)app.ActiveUIDocument.Document.GetElement(new ElementId(750))).GetLinkDocument();

        /// <summary>
        /// Picks the combo entry whose SetName equals name; First throws when none does, so a wrong
        /// parameter name fails the test at once.
        /// </summary>
        static void Choose(ComboBox box, string name) => box.SelectedItem = box.Items.Cast<object>().First(x => ((ObbeBex.VALRALIN.CopyP_F.DataEx)x).SetName == name);

        [Fact]
        public void CopyValues_TypedValueAndParameterToParameterInHostAndLink()
        {
            var app = Run.Open("params.xml");
            StandIn.AnswerMessageBoxes();
            Run.Command(new CopyP(), app);
            var form = Run.Window<CopyP>();
            // Each pass gathers ids from one document: 701 and 702 from the host, then 801 and 802
            // from the link.
            foreach (var (document, ids) in new[] { ("Params", "701;702"), ("PLink", "801;802") })
            {
                Run.Click(form, "button5_Click");
                var byId = Run.Window<IdSelectionForm>();
                Run.Control<ComboBox>(byId, "comboBox1").SelectedItem = document;
                Run.Control<TextBox>(byId, "textBox1").Text = ids;
                Run.Click(byId, "OK_Click");
            }
            // Four ids: two from the host plus two from the link.
            Assert.Equal(4, CopyP.IDS.Count);
            Run.Click(form, "Load_Click");
            // Meanwhile 802 is deleted from the link's central model; the copy passes over it.
            string central = Path.Combine(Run.Dir, "plink.xml");
            // The regex drops 802's line from the link's file after Load_Click, so the copy meets
            // a listed element that no longer exists.
            File.WriteAllText(central, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(central), "  <Element id=\"802\".*\n", ""));
            // A typed value into Mark, kept for later ("No").
            Run.Control<TextBox>(form, "textBox1").Text = "X";
            Run.Control<RadioButton>(form, "IP1").Checked = true;
            Run.Control<RadioButton>(form, "UserD1").Checked = true;
            Choose(Run.Control<ComboBox>(form, "PType1"), "Mark");
            Run.Answer("No");
            Run.Click(form, "Copy_Click");
            // Nothing has been written yet: 701's Mark still holds M1.
            Assert.Equal("M1", app.ActiveUIDocument.Document.GetElement(new ElementId(701)).LookupParameter("Mark").AsString());
            // Then the instances' Comments into their type's Type Mark, and both applied ("Yes").
            Run.Control<TextBox>(form, "textBox1").Text = "";
            Run.Control<RadioButton>(form, "IP").Checked = true;
            Run.Control<RadioButton>(form, "BuiltIn").Checked = true;
            Choose(Run.Control<ComboBox>(form, "PType"), "Comments");
            Run.Control<RadioButton>(form, "TP1").Checked = true;
            Run.Control<RadioButton>(form, "UserD1").Checked = true;
            Choose(Run.Control<ComboBox>(form, "PType1"), "Type Mark");
            Run.Answer("Yes");
            // After "Yes" the pending X and this Comments entry are applied together.
            Run.Click(form, "Copy_Click");
            var doc = app.ActiveUIDocument.Document;
            Assert.Equal("X", doc.GetElement(new ElementId(702)).LookupParameter("Mark").AsString());
            // 701 and 702 are both of type 720; the type ends with C2, 702's Comments, not 701's
            // C1.
            Assert.Equal("C2", doc.GetElement(new ElementId(720)).LookupParameter("Type Mark").AsString());
            var link = Link(app);
            Assert.Equal("X", link.GetElement(new ElementId(801)).LookupParameter("Mark").AsString());
            Assert.Equal("LC", link.GetElement(new ElementId(810)).LookupParameter("Type Mark").AsString());
            // Finding X in plink.xml shows the link's change was written to its file, not only to
            // the open link document.
            Assert.Contains("value=\"X\"", File.ReadAllText(Path.Combine(Run.Dir, "plink.xml")));
            // The user edits a Comments; then the type's Type Mark into both instances' Tag ("Yes")
            // applies that alone, not the entries applied before.
            using (var t = new Transaction(doc, "edit"))
            {
                t.Start();
                // C9 differs from the C2 already in Type Mark, so a reapplied Comments entry would
                // show.
                doc.GetElement(new ElementId(702)).LookupParameter("Comments").Set("C9");
                t.Commit();
            }
            Run.Control<RadioButton>(form, "TP").Checked = true;
            Run.Control<RadioButton>(form, "UserD").Checked = true;
            Choose(Run.Control<ComboBox>(form, "PType"), "Type Mark");
            Run.Control<RadioButton>(form, "IP1").Checked = true;
            Run.Control<RadioButton>(form, "Shared1").Checked = true;
            Choose(Run.Control<ComboBox>(form, "PType1"), "Tag");
            Run.Answer("Yes");
            Run.Click(form, "Copy_Click");
            // Type Mark is still C2, not C9, so the earlier Comments entry was not run again.
            Assert.Equal("C2", doc.GetElement(new ElementId(720)).LookupParameter("Type Mark").AsString());
            Assert.Equal("C2", doc.GetElement(new ElementId(701)).LookupParameter("Tag").AsString());
            // Both instances' Tag take C2, their type's Type Mark.
            Assert.Equal("C2", doc.GetElement(new ElementId(702)).LookupParameter("Tag").AsString());
        }

        [Fact]
        public void CopyValues_WarnsWhenLinkCannotBeWritten()
        {
            var app = Run.Open("params.xml");
            StandIn.AnswerMessageBoxes();
            Run.Command(new CopyP(), app);
            var form = Run.Window<CopyP>();
            Run.Click(form, "button5_Click");
            Run.Control<ComboBox>(Run.Window<IdSelectionForm>(), "comboBox1").SelectedItem = "PLink";
            Run.Control<TextBox>(Run.Window<IdSelectionForm>(), "textBox1").Text = "801";
            Run.Click(Run.Window<IdSelectionForm>(), "OK_Click");
            Run.Click(form, "Load_Click");
            Run.Control<TextBox>(form, "textBox1").Text = "X";
            Run.Control<RadioButton>(form, "IP1").Checked = true;
            Run.Control<RadioButton>(form, "UserD1").Checked = true;
            Choose(Run.Control<ComboBox>(form, "PType1"), "Mark");
            // The link's central model is gone, so neither route can open it.
            File.Delete(Path.Combine(Run.Dir, "plink.xml"));
            Run.Answer("Yes");
            // The warning is read from the log captured while Copy_Click runs.
            Assert.Contains("TaskDialog [Warning]", Run.Logged(() => Run.Click(form, "Copy_Click")));
        }

        [Fact]
        public void TypeParameters_PassOverElementWithoutType()
        {
            var app = Run.Open("params.xml");
            Run.Command(new CopyP(), app);
            var form = Run.Window<CopyP>();
            Run.Click(form, "button5_Click");
            Run.Control<TextBox>(Run.Window<IdSelectionForm>(), "textBox1").Text = "701;703";
            Run.Click(Run.Window<IdSelectionForm>(), "OK_Click");
            Run.Click(form, "Load_Click");
            Run.Control<RadioButton>(form, "TP").Checked = true;
            Run.Control<RadioButton>(form, "UserD").Checked = true;
            // No assertion follows: the test passes as long as choosing Type Mark with 701 and 703
            // loaded throws nothing.
            Choose(Run.Control<ComboBox>(form, "PType"), "Type Mark");
        }

        [Fact]
        public void PartoPar_MatchesSameElementItsTypeOrItsInstances()
        {
            var app = Run.Open("params.xml");
            var doc = app.ActiveUIDocument.Document;
            // Looks the element up afresh on each call, so every assert reads the current value.
            Parameter P(int id, string name) => doc.GetElement(new ElementId(id)).LookupParameter(name);
            using (var t = new Transaction(doc, "test"))
            {
                // PartoPar writes parameters, so all three calls run inside one open transaction
                // committed at the end.
                t.Start();
                var copy = new ParCopy();
                // Same element: 701's Comments into its Mark.
                copy.PartoPar(new List<Parameter> { P(701, "Comments") }, new List<Parameter> { P(701, "Mark"), P(702, "Mark") });
                Assert.Equal("C1", P(701, "Mark").AsString());
                // 702's Mark is in the target list too, yet keeps M2: only the source's own
                // element is written.
                Assert.Equal("M2", P(702, "Mark").AsString());
                // The target is of the source's type: the type's Type Mark into its instances' Tag.
                copy.PartoPar(new List<Parameter> { P(720, "Type Mark") }, new List<Parameter> { P(701, "Tag"), P(702, "Tag") });
                Assert.Equal("PT", P(701, "Tag").AsString());
                Assert.Equal("PT", P(702, "Tag").AsString());
                // The target is the source's type: 702's Comments into its type's Type Tag.
                copy.PartoPar(new List<Parameter> { P(702, "Comments") }, new List<Parameter> { P(720, "Type Tag") });
                // 720 takes C2 from 702, whose type it is.
                Assert.Equal("C2", P(720, "Type Tag").AsString());
                t.Commit();
            }
        }

        [Fact]
        public void TransferParameters_BindsSharedOnesInLinkAndSkipsOthers()
        {
            var app = Run.Open("params.xml");
            Run.Command(new Trans(), app);
            var form = Run.Window<Trans>();
            // The item text must match one of the combo's entries exactly, or nothing is selected.
            Run.Control<ComboBox>(form, "Target").SelectedItem = "PLink.xml : 1 : location";
            var pars = Run.Control<CheckedListBox>(form, "Pars");
            pars.SetItemChecked(pars.Items.IndexOf("Tag"), true);
            // Missing is checked alongside Tag; the asserts below show Tag bound and Missing
            // absent from the file.
            pars.SetItemChecked(pars.Items.IndexOf("Missing"), true);
            Run.Click(form, "Transfer_Click");
            var link = Link(app);
            // The shared parameter is looked up by GUID on 801 in the linked document.
            Assert.NotNull(link.GetElement(new ElementId(801)).get_Parameter(new System.Guid("a1b2c3d4-0000-4000-8000-000000000001")));
            string central = File.ReadAllText(Path.Combine(Run.Dir, "plink.xml"));
            // The binding reaches the link's file as an instance binding in PG_IDENTITY_DATA,
            // while Missing leaves no trace there.
            Assert.Contains("<Binding name=\"Tag\" kind=\"Instance\" group=\"PG_IDENTITY_DATA\"", central);
            Assert.DoesNotContain("Missing", central);
        }
    }
}
