/*
 * Runs the coordination commands against a loaded model and checks what they leave behind: the
 * logged totals of the measuring command, the clipboard text holding a linked element's id, and
 * the section box or orientation of the active 3D view. Each test builds its own app with Run.Open
 * and then drives one command through Run.Command.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ObbeBex.CR.LinkEID_F;
using ObbeBex.CR.OrientV_F;
using ObbeBex.CR.RotateSB_F;
using ObbeBex.CR.TPL_F;
using Xunit;

namespace ObbeBex.Tests
{
    public class CoordinationTests
    {

        [Fact]
        public void Measure_SumsPickedEdgesAndCurvesUntilEsc()
        {
            var app = Run.Open("cr.xml", "120 edge 0", "130 edge 0");
            string log = Run.Logged(() => Run.Command(new TPL(), app));
            // 1524 mm is exactly 5 ft and 4572 mm exactly 15 ft, so the model's lengths, in feet,
            // are shown in millimetres in the log.
            Assert.Contains("Total = 1524 mm", log);
            Assert.Contains("Total Length = 4572 mm", log);
        }

        [Fact]
        public void ElementId_CopiesLinkedElementsId()
        {
            var app = Run.Open("cr.xml", "link 140 501");
            // The clipboard belongs to the whole machine, so it is cleared first; the 501 read
            // back can then only come from this command.
            Clipboard.Clear();
            Run.Command(new LinkEID(), app);
            Assert.Equal("501", Clipboard.GetText());
        }

        [Fact]
        public void RotateSB_TurnsSectionBoxToFaceAboutItsCentre()
        {
            var app = Run.Open("cr.xml", "120 face 0");
            Run.Command(new RotateSB(), app);
            var box = ((View3D)app.ActiveUIDocument.Document.ActiveView).GetSectionBox();
            // Sqrt(0.5) components make a unit X axis turned -45° about Z; the second check maps
            // the box centre through the transform into model coordinates and expects (5, 5, 5).
            Assert.True(box.Transform.BasisX.IsAlmostEqualTo(new XYZ(Math.Sqrt(0.5), -Math.Sqrt(0.5), 0)));
            Assert.True(box.Transform.OfPoint((box.Min + box.Max) / 2).IsAlmostEqualTo(new XYZ(5, 5, 5)));
        }

        [Fact]
        public void RotateSB_RefusesViewWithoutSectionBox()
        {
            var app = Run.Open("cr.xml", "120 face 0");
            // Element 100 is made the active view, and the command must then cancel with exactly
            // one entry in StandIn.Answers.
            app.ActiveUIDocument.ActiveView = (Autodesk.Revit.DB.View)app.ActiveUIDocument.Document.GetElement(new ElementId(100));
            Assert.Equal(Result.Cancelled, Run.Command(new RotateSB(), app));
            Assert.Single(StandIn.Answers);
        }

        [Fact]
        public void OrientView_LooksAtFaceAlongItsNormal()
        {
            var app = Run.Open("cr.xml", "120 face 0");
            Run.Command(new OrientV(), app);
            var o = ((View3D)app.ActiveUIDocument.Document.ActiveView).GetOrientation();
            // Forward is the horizontal unit vector (-1, 1, 0)/√2 and up is plain Z, so the view
            // looks level at the face.
            Assert.True(o.ForwardDirection.IsAlmostEqualTo(new XYZ(-Math.Sqrt(0.5), Math.Sqrt(0.5), 0)));
            Assert.True(o.UpDirection.IsAlmostEqualTo(XYZ.BasisZ));
        }
    }
}
