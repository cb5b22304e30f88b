using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;

namespace ObbeBex.CR.TPL_F
{
    /// <summary>
    /// Sums the lengths of picked edges or curve elements until Esc, then shows the total in mm.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class TPL : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;
            Document doc = uiDoc.Document;
            double sum = 0;
            // Picking repeats until Esc, which throws from PickObject and ends the loop; the
            // running total is shown in the prompt of the next pick.
            while (true)
            {
                try
                {
                    var re = uiDoc.Selection.PickObject(ObjectType.Edge, "Total = " + Math.Round(sum * 304.8, 1) + " mm, Select Edge or Curve to add then Press (Esc) if Finished");
                    sum += GetLength(doc, re);
                }
                catch (Exception)
                {
                    break;
                }
            }
            TaskDialog.Show("Measure", "Total Length = " + Math.Round(sum * 304.8, 1) + " mm");
            return Result.Succeeded;
        }
        /// <summary>
        /// Length of the picked edge, or of the element's curve when the pick holds no edge.
        /// </summary>
        public double GetLength(Document doc, Reference re)
        {
            Element el = doc.GetElement(re);
            if (el.GetGeometryObjectFromReference(re) is Edge edge)
            {
                return edge.ApproximateLength;
            }
            return ((LocationCurve)el.Location).Curve.Length;
        }
    }
}
