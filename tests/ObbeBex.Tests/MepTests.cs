/*
 * Runs the MEP and structural commands on small models and checks geometry, connections and sizes
 * afterwards. Each Run.Open lists the scripted picks in order: an entry such as "30 @ 9.9 0 10"
 * pairs an element id with a point, a comma list picks several elements, and CommandLink entries
 * answer a task dialog's choice. Ends and connectors are read through Run.End and Run.Conn by
 * element id and index.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using ObbeBex.MEP.ConnectTo_F;
using ObbeBex.MEP.DisconnectFrom_F;
using ObbeBex.MEP.FF_F;
using ObbeBex.MEP.Fliper_F;
using ObbeBex.MEP.MatchCurve_F;
using ObbeBex.STR.JoinIntersect_F;
using Xunit;

namespace ObbeBex.Tests
{
    public class MepTests
    {
        [Fact]
        public void ConnectTo_MovesSecondOntoFirstAndConnects()
        {
            var app = Run.Open("pipes.xml", "30 @ 9.9 0 10", "31 @ 12.1 0.5 10");
            Assert.Equal(Result.Succeeded, Run.Command(new ConnectTo(), app));
            var doc = app.ActiveUIDocument.Document;
            Assert.True(Run.End(doc, 31, 0).IsAlmostEqualTo(new XYZ(10, 0, 10)));
            // Both ends of 31 lie on the line y = 0, z = 10, so it now runs on 30's axis.
            Assert.True(Run.End(doc, 31, 1).IsAlmostEqualTo(new XYZ(18, 0, 10)));
            // Connector 1 of 30 and connector 0 of 31, the ends that now meet, must be joined.
            Assert.True(Run.Conn(doc, 30, 1).IsConnectedTo(Run.Conn(doc, 31, 0)));
        }

        [Fact]
        public void ConnectTo_SkipsConnectedPairAndRefusedPick()
        {
            // 70 is a light fixture, which the filter refuses: the pick goes on to 81.
            var app = Run.Open("mep.xml", "80 @ 9.9 30 0", "70", "81 @ 10.1 30 0");
            Assert.Equal(Result.Succeeded, Run.Command(new ConnectTo(), app));
            // The command still succeeds, with its second pick taken from 81, the entry after the
            // refused 70.
            Assert.True(Run.End(app.ActiveUIDocument.Document, 81, 1).IsAlmostEqualTo(new XYZ(20, 30, 0)));
        }

        [Fact]
        public void DisconnectFrom_DisconnectsJoinedPairOnly()
        {
            var app = Run.Open("mep.xml", "80 @ 9.9 30 0", "81 @ 10.1 30 0", "41 @ 9.9 5 0", "42 @ 15 6 0");
            Assert.Equal(Result.Succeeded, Run.Command(new DisconnectFrom(), app));
            var doc = app.ActiveUIDocument.Document;
            Assert.False(Run.Conn(doc, 80, 1).IsConnected);
            // Both connectors of the 80–81 pair are free afterwards.
            Assert.False(Run.Conn(doc, 81, 0).IsConnected);
        }

        [Fact]
        public void ConnectBy_AlignsSecondAndJoinsWithThirdsType()
        {
            var app = Run.Open("mep.xml", "41 @ 9.9 5 0", "42 @ 15.1 6 0", "41");
            Run.Command(new ObbeBex.MEP.ConnectBy_F.ConnectPipes(), app);
            var doc = app.ActiveUIDocument.Document;
            // 42's end is moved to (15, 5, 0), onto 41's line y = 5.
            Assert.True(Run.End(doc, 42, 0).IsAlmostEqualTo(new XYZ(15, 5, 0)));
            // Single takes the one pipe whose first connector is joined to 41's end, and fails if
            // there are none or several.
            var pipe = new FilteredElementCollector(doc).OfClass(typeof(Pipe)).Cast<Pipe>().Single(p => Run.Conn(doc, 41, 1).IsConnectedTo(p.ConnectorManager.Connectors.Cast<Connector>().First()));
            Assert.Equal(20, pipe.GetTypeId().IntegerValue);
            Assert.True(pipe.ConnectorManager.Connectors.Cast<Connector>().Last().IsConnectedTo(Run.Conn(doc, 42, 0)));
            // Type 20 comes from the third pick; the new pipe's 5 ft fills the gap it spans.
            Assert.Equal(5, pipe.LookupParameter("Length").AsDouble(), 6);
        }

        [Fact]
        public void ConnectBy_CableTrayTakesFirstConnectorsSize()
        {
            var app = Run.Open("mep.xml", "51 @ 9.9 10 0", "52 @ 12.1 13 0", "51");
            Run.Command(new ObbeBex.MEP.ConnectBy_F.ConnectPipes(), app);
            var doc = app.ActiveUIDocument.Document;
            // The test takes the one tray with an id above 100 as the tray the command created.
            var tray = new FilteredElementCollector(doc).OfClass(typeof(CableTray)).Cast<CableTray>().Single(t => t.Id.IntegerValue > 100);
            Assert.Equal(1, tray.LookupParameter("Width").AsDouble(), 6);
            Assert.Equal(0.5, tray.LookupParameter("Height").AsDouble(), 6);
            Assert.True(Run.Conn(doc, 51, 1).IsConnectedTo(tray.ConnectorManager.Connectors.Cast<Connector>().First()));
            // 52's end is moved to (12, 10, 0), onto 51's line y = 10.
            Assert.True(Run.End(doc, 52, 0).IsAlmostEqualTo(new XYZ(12, 10, 0)));
            Assert.True(Run.Conn(doc, 52, 0).IsConnectedTo(tray.ConnectorManager.Connectors.Cast<Connector>().Last()));
        }

        [Fact]
        public void ConnectPipes_UsesSecondPipesTypeAndLevel()
        {
            var app = Run.Open("mep.xml", "41 @ 9.9 5 0", "42 @ 15.1 6 0");
            Assert.Equal(Result.Succeeded, Run.Command(new ObbeBex.MEP.ConnectPipes_F.ConnectPipes(), app));
            var doc = app.ActiveUIDocument.Document;
            // The test relies on the created pipe being the collector's last.
            var pipe = (Pipe)new FilteredElementCollector(doc).OfClass(typeof(Pipe)).Last();
            Assert.Equal(21, pipe.GetTypeId().IntegerValue);
            // Type 21 and level 2 come from the second pipe, 42.
            Assert.Equal(2, pipe.LookupParameter("Reference Level").AsElementId().IntegerValue);
            Assert.True(pipe.ConnectorManager.Connectors.Cast<Connector>().Last().IsConnectedTo(Run.Conn(doc, 42, 0)));
        }

        [Fact]
        public void MatchCurve_CopiesLevelAndOffset()
        {
            var app = Run.Open("mep.xml", "60", "61");
            Assert.Equal(Result.Succeeded, Run.Command(new MatchCurve(), app));
            var pipe = (MEPCurve)app.ActiveUIDocument.Document.GetElement(new ElementId(61));
            Assert.Equal(2, pipe.ReferenceLevel.Id.IntegerValue);
            Assert.Equal(1.5, pipe.LevelOffset, 6);
            // 61 takes level 2 and offset 1.5 from 60; an end at Z 11.5 with offset 1.5 places
            // that level at 10.
            Assert.Equal(11.5, Run.End(app.ActiveUIDocument.Document, 61, 0).Z, 6);
        }

        [Fact]
        public void Fliper_FlipsThenUndoesOnlyFlippable()
        {
            var app = Run.Open("mep.xml", "CommandLink1", "70,71");
            Run.Command(new Fliper(), app);
            var doc = app.ActiveUIDocument.Document;
            Assert.True(((FamilyInstance)doc.GetElement(new ElementId(70))).IsWorkPlaneFlipped);
            // 70 flips while 71, picked with it, does not.
            Assert.False(((FamilyInstance)doc.GetElement(new ElementId(71))).IsWorkPlaneFlipped);
            // The second run answers CommandLink2 and picks 70, which flips back.
            Run.Answer("CommandLink2", "70");
            Run.Command(new Fliper(), app);
            Assert.False(((FamilyInstance)doc.GetElement(new ElementId(70))).IsWorkPlaneFlipped);
        }

        [Fact]
        public void JoinIntersect_JoinsMeetingPairThinnerFloorFirst()
        {
            var app = Run.Open("mep.xml", "90,91,92");
            Run.Command(new JoinIntersect(), app);
            var doc = app.ActiveUIDocument.Document;
            Element f90 = doc.GetElement(new ElementId(90)), f91 = doc.GetElement(new ElementId(91)), w92 = doc.GetElement(new ElementId(92));
            Assert.True(JoinGeometryUtils.AreElementsJoined(doc, f90, f91));
            Assert.False(JoinGeometryUtils.AreElementsJoined(doc, f90, w92));
            doc.SaveAs(Run.Dir + "/out.xml");
            // The saved join lists 91 before 90, the order the test expects from the floors.
            Assert.Contains("<Join a=\"91\" b=\"90\" />", System.IO.File.ReadAllText(Run.Dir + "/out.xml"));
        }

        [Fact]
        public void FireSizing_SizesSectionsBySprinklersServed()
        {
            var app = Run.Open("fire.xml", "201 @ 0 0 9", "CommandLink2");
            Assert.Equal(Result.Succeeded, Run.Command(new FF(), app));
            var doc = app.ActiveUIDocument.Document;
            Assert.Equal(0.10499, ((Pipe)doc.GetElement(new ElementId(201))).Diameter, 5);
            Assert.Equal(0.08202, ((Pipe)doc.GetElement(new ElementId(203))).Diameter, 5);
            Assert.Equal(0.08202, ((Pipe)doc.GetElement(new ElementId(205))).Diameter, 5);
            // Diameters are in feet: 0.10499 ft is 32 mm and 0.08202 ft is 25 mm. Connector 0 of
            // 211 carries half of 201's diameter.
            Assert.Equal(0.10499 / 2, Run.Conn(doc, 211, 0).Radius, 5);
            // A tee straight on the tee is not walked back into the riser's section: two
            // sprinklers in the extra hazard table are 32 mm.
            app = Run.Open("fire.xml", "301 @ 0 20 9", "CommandLink4");
            Assert.Equal(Result.Succeeded, Run.Command(new FF(), app));
            Assert.Equal(0.10499, ((Pipe)app.ActiveUIDocument.Document.GetElement(new ElementId(301))).Diameter, 5);
            // Likewise a reducer straight on the riser's reducer: one sprinkler is 25 mm.
            app = Run.Open("fire.xml", "401 @ 0 40 9", "CommandLink4");
            Assert.Equal(Result.Succeeded, Run.Command(new FF(), app));
            Assert.Equal(0.08202, ((Pipe)app.ActiveUIDocument.Document.GetElement(new ElementId(401))).Diameter, 5);
        }

        [Fact]
        public void FireSizing_PipeWithoutOpenEndChangesNothing()
        {
            var app = Run.Open("fire.xml", "203", "CommandLink2");
            Assert.Equal(Result.Succeeded, Run.Command(new FF(), app));
            // 0.21325 ft is 65 mm; 203 keeps that size when picked without a point.
            Assert.Equal(0.21325, ((Pipe)app.ActiveUIDocument.Document.GetElement(new ElementId(203))).Diameter, 5);
        }
    }
}
