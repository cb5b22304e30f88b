using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ObbeBex.MEP.ConnectTo_F;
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
            Assert.True(Run.End(doc, 31, 1).IsAlmostEqualTo(new XYZ(18, 0, 10)));
            Assert.True(Run.Conn(doc, 30, 1).IsConnectedTo(Run.Conn(doc, 31, 0)));
        }
    }
}
