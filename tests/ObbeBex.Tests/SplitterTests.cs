/*
 * Splits pipes into pieces no longer than a set length, joined by unions, and then moves the
 * unions along a chain. Each test opens split.xml, picks pipes through scripted answers and
 * chooses a pipe type. It then reads the result through the static SplitC.doc.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using ObbeBex.MEP.Split_F;
using Xunit;

namespace ObbeBex.Tests
{
    public class SplitterTests
    {
        static SplitByFormmini Open(string[] answers, string type)
        {
            var app = Run.Open("split.xml", answers);
            Run.Command(new SplitByFormmini(), app);
            var form = Run.Window<SplitByFormmini>();
            Run.Control<ComboBox>(form, "PT").SelectedItem = type;
            return form;
        }

        /// <summary>
        /// Returns the pipes that start on the line y (within 1e-6 ft), ordered left to right by
        /// start X, as lengths in whole millimetres.
        /// </summary>
        static double[] Pieces(Document doc, double y) => new FilteredElementCollector(doc).OfClass(typeof(Pipe))
            .Where(p => Math.Abs(((LocationCurve)p.Location).Curve.GetEndPoint(0).Y - y) < 1e-6)
            .OrderBy(p => ((LocationCurve)p.Location).Curve.GetEndPoint(0).X).Select(p => Math.Round(Run.Length(doc, p.Id.IntegerValue))).ToArray();

        [Fact]
        public void Split_BreaksPipeOfChosenTypeIntoPiecesJoinedByUnions()
        {
            var form = Open(new[] { "301,302" }, "Standard");
            Assert.NotNull(form.Icon);
            // The maximum piece length defaults to 6000 mm.
            Assert.Equal("6000", Run.Control<TextBox>(form, "TBPMAX").Text);
            Run.Click(form, "Split_Click");
            var doc = SplitC.doc;
            // The 15000 mm run becomes three pieces with the 3000 mm remainder first, while the
            // 7000 mm pipe at y=10 stays whole.
            Assert.Equal(new double[] { 3000, 6000, 6000 }, Pieces(doc, 0));
            Assert.Equal(new double[] { 7000 }, Pieces(doc, 10));
            var unions = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
            // Three pieces need two unions, and each union is connected at every connector.
            Assert.Equal(2, unions.Count);
            Assert.All(unions, u => Assert.All(u.MEPModel.ConnectorManager.Connectors.Cast<Connector>(), c => Assert.True(c.IsConnected)));
        }

        [Fact]
        public void Move_MovesUnionsFromFirstPipeOfChain()
        {
            var form = Open(new[] { "301" }, "All Pipe Types");
            Run.Click(form, "Split_Click");
            var doc = SplitC.doc;
            var first = new FilteredElementCollector(doc).OfClass(typeof(Pipe)).First(p => ((LocationCurve)p.Location).Curve.GetEndPoint(0).IsAlmostEqualTo(new XYZ()));
            Run.Answer(first.Id.ToString());
            Run.Click(form, "Move_Click");
            // Moving from the first piece puts the 3000 mm remainder last.
            Assert.Equal(new double[] { 6000, 6000, 3000 }, Pieces(doc, 0));
        }

        [Fact]
        public void Move_WarnsWhenPipeIsNotFirstOfChain()
        {
            var form = Open(new[] { "301" }, "All Pipe Types");
            Run.Click(form, "Split_Click");
            var doc = SplitC.doc;
            // The middle piece starts 3000 mm along, where the first one ends.
            var middle = new FilteredElementCollector(doc).OfClass(typeof(Pipe)).First(p => Math.Round(((LocationCurve)p.Location).Curve.GetEndPoint(0).X * 304.8) == 3000);
            Run.Answer(middle.Id.ToString());
            string log = Run.Logged(() => Run.Click(form, "Move_Click"));
            Assert.Contains("Select First Pipe of Splitted Pipes Sequence", log);
            // After the warning the pieces are unchanged.
            Assert.Equal(new double[] { 3000, 6000, 6000 }, Pieces(doc, 0));
        }
    }
}
