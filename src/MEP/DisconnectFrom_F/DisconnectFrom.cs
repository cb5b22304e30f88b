/*
 * Breaks the link between the connectors nearest the click points on two picked MEP elements, one
 * pair per round, until a pick throws. Nothing is moved. GetNearConn finds each connector, and
 * MEPSelectionFilter limits picks to 19 MEP categories. A transaction is opened only when the two
 * connectors are actually connected to each other.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Linq;

namespace ObbeBex.MEP.DisconnectFrom_F
{
    [Transaction(TransactionMode.Manual)]
    public class DisconnectFrom : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;
            Document doc = uiDoc.Document;
            // Result is only ever Succeeded, so Esc and caught errors alike report success.
            Result result = Result.Succeeded;
            try
            {
                // The counter never advances, so the loop ends only through the break below, which
                // a cancelled pick triggers.
                for (int i = 0; i < 1;)
                {
                    try
                    {
                        var sel1 = uiDoc.Selection.PickObject(ObjectType.Element, new MEPSelectionFilter(), "Please Select First Element, Click nearest to Connector");
                        var sel2 = uiDoc.Selection.PickObject(ObjectType.Element, new MEPSelectionFilter(), "Please Select Second Element, Click nearest to Connector then Press (Esc) if Finished");
                        // A null first connector is first used inside the transaction's try, so it
                        // produces a warning and the loop continues instead of ending.
                        var conn1 = GetNearConn(doc, sel1);
                        var conn2 = GetNearConn(doc, sel2);
                        using (Transaction tran = new Transaction(doc, "Disconnect From"))
                        {
                            try
                            {
                                // Pairs that are not connected to each other are skipped without
                                // any message.
                                if (conn1.IsConnectedTo(conn2))
                                {
                                    tran.Start();
                                    // Only the link is removed; both elements stay where they are.
                                    conn1.DisconnectFrom(conn2);
                                    tran.Commit();
                                    result = Result.Succeeded;
                                }
                            }
                            catch (Exception w)
                            {
                                // The message is shown and the loop asks for the next pair.
                                TaskDialog.Show("Warning", w.Message);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {
                result = Result.Succeeded;
            }
            return result;
        }
        /// <summary>
        /// Returns the connector of the picked element nearest the click point: through MEPModel
        /// for family instances, else as an MEPCurve, else null.
        /// </summary>
        public Connector GetNearConn(Document doc, Reference obj)
        {
            var pnt = obj.GlobalPoint;
            var elem = doc.GetElement(obj.ElementId);
            try
            {
                var conns = ((FamilyInstance)elem).MEPModel.ConnectorManager.Connectors.Cast<Connector>().ToList();
                // Two-decimal rounding makes near-equal distances tie, so 1.231 and 1.229 both
                // count as 1.23 and the first connector in collection order wins.
                var minp = conns.Min(z => Math.Round(pnt.DistanceTo(z.Origin), 2));
                return conns.Where(y => Math.Round(pnt.DistanceTo(y.Origin), 2) == minp).FirstOrDefault();
            }
            catch (Exception)
            {
                try
                {
                    var conns = ((MEPCurve)elem).ConnectorManager.Connectors.Cast<Connector>().ToList();
                    var minp = conns.Min(z => Math.Round(pnt.DistanceTo(z.Origin), 2));
                    return conns.Where(y => Math.Round(pnt.DistanceTo(y.Origin), 2) == minp).FirstOrDefault();
                }
                catch (Exception)
                {
                    // An element with no connectors also ends here, because Min throws on an empty
                    // list.
                    return null;
                }
            }
        }
    }
    /// <summary>
    /// Accepts a pick only when the element's category display name exactly matches one of these 19
    /// names; AllowReference rejects everything.
    /// </summary>
    public class MEPSelectionFilter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            if (elem.Category.Name == "Ducts"
                            || elem.Category.Name == "Pipes"
                            || elem.Category.Name == "Cable Trays"
                            || elem.Category.Name == "Conduits"
                            || elem.Category.Name == "Duct Fittings"
                            || elem.Category.Name == "Pipe Fittings"
                            || elem.Category.Name == "Cable Tray Fittings"
                            || elem.Category.Name == "Conduit Fittings"
                            || elem.Category.Name == "Duct Accessories"
                            || elem.Category.Name == "Pipe Accessories"
                            || elem.Category.Name == "Flex Ducts"
                            || elem.Category.Name == "Flex Pipes"
                            || elem.Category.Name == "Sprinklers"
                            || elem.Category.Name == "Air Terminals"
                            || elem.Category.Name == "Mechanical Equipment"
                            || elem.Category.Name == "Plumbing Fixtures"
                            || elem.Category.Name == "Electrical Fixtures"
                            || elem.Category.Name == "Electrical Equipment"
                            || elem.Category.Name == "Data Devices")
            {
                return true;
            }
            return false;
        }
        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }
}
