/*
 * Drives two parameter windows against a copied duct model. ASH writes a chosen text parameter
 * into each picked element's ASHRAE table entry, and Num numbers picked elements in pick order
 * from a start value.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using ObbeBex.MEP.ASH_F;
using ObbeBex.VALRALIN.Num_F;
using Xunit;

namespace ObbeBex.Tests
{
    public class ParameterWindowTests
    {
        /// <summary>
        /// Reads the ASHRAETableName string stored on the element's entity of the schema with this
        /// GUID.
        /// </summary>
        static string Table(Document doc, int id) =>
            doc.GetElement(new ElementId(id)).GetEntity(Schema.Lookup(new Guid("3f1d2c4b-8e5a-4b6c-9d7e-1a2b3c4d5e6f"))).Get<string>("ASHRAETableName");

        [Fact]
        public void ChangeAshrae_WritesTextParameterIntoAshraeTable()
        {
            var app = Run.Open("ducts.xml", "401,402,403,404,405");
            Run.Command(new ASH(), app);
            var form = Run.Window<ASH>();
            Run.Control<ComboBox>(form, "PT").SelectedItem = "Ashrae Code";
            Run.Click(form, "Apply_Click");
            var doc = app.ActiveUIDocument.Document;
            Assert.Equal("CD3-9", Table(doc, 401));
            Assert.Equal("SD5-1", Table(doc, 402));
            // 403 keeps its earlier value, so not every picked element is rewritten.
            Assert.Equal("old", Table(doc, 403));
            // 405 had no entry of the table's schema yet.
            Assert.Equal("SD5-1", Table(doc, 405));
        }

        [Fact]
        public void Count_NumbersPickedElementsPassingOverThoseWithoutParameter()
        {
            // Each answer is one pick, in this order. With Start 5, 401 gets 5; 404 has no Mark
            // and takes no number, so 402 gets 6.
            var app = Run.Open("ducts.xml", "401", "404", "402");
            Run.Command(new Num(), app);
            var form = Run.Window<Num>();
            Run.Control<ComboBox>(form, "PT").SelectedItem = "Mark";
            Run.Control<NumericUpDown>(form, "Start").Value = 5;
            Run.Click(form, "Count_Click");
            var doc = app.ActiveUIDocument.Document;
            Assert.Equal("5", doc.GetElement(new ElementId(401)).LookupParameter("Mark").AsString());
            Assert.Equal("6", doc.GetElement(new ElementId(402)).LookupParameter("Mark").AsString());
            Assert.Null(doc.GetElement(new ElementId(404)).LookupParameter("Mark"));
        }
    }
}
