/*
 * Snaps a second picked MEP element onto a first and joins their nearest connectors, then asks for
 * new pairs until a pick is cancelled. GetNearConn picks the connector closest to each click
 * point, and MEPSelectionFilter limits picks to 19 MEP categories. Each round moves the whole
 * second element by the gap between the two connectors so that they coincide. It then links them
 * in one transaction.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Linq;

namespace ObbeBex.MEP.ConnectTo_F
{
    [Transaction(TransactionMode.Manual)]
    public class ConnectTo : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;
            Document doc = uiDoc.Document;
            // Result is only ever Succeeded, so every path reports success, including Esc.
            Result result = Result.Succeeded;
            try
            {
                // The counter never advances, so only the break in the catch below ends the loop.
                // Esc or any throw before the transaction, such as a null connector, triggers it.
                for (int i = 0; i < 1;)
                {
                    try
                    {
                        var sel1 = uiDoc.Selection.PickObject(ObjectType.Element, new MEPSelectionFilter(), "Please Select First Element, Click nearest to Connector");
                        var sel2 = uiDoc.Selection.PickObject(ObjectType.Element, new MEPSelectionFilter(), "Please Select Second Element, Click nearest to Connector then Press (Esc) if Finished");
                        var conn1 = GetNearConn(doc, sel1);
                        var conn2 = GetNearConn(doc, sel2);
                        var id = sel2.ElementId;
                        // The full gap is used, not just its sideways part: conn1 at (5,0,0) and
                        // conn2 at (4,0,0) give (1,0,0), which lands conn2 exactly on conn1.
                        var newloc = conn1.Origin - conn2.Origin;
                        using (Transaction tran = new Transaction(doc, "Connect To"))
                        {
                            try
                            {
                                // A pair that is already connected is left alone, and no
                                // transaction is started.
                                if (conn1.IsConnectedTo(conn2) == false)
                                {
                                    tran.Start();
                                    ElementTransformUtils.MoveElement(doc, id, newloc);
                                    // Connecting after the move means the two connectors sit at
                                    // the same point when they are linked.
                                    conn1.ConnectTo(conn2);
                                    tran.Commit();
                                    result = Result.Succeeded;
                                }
                            }
                            catch (Exception w)
                            {
                                // The error is shown and the loop asks for the next pair. The
                                // uncommitted transaction is rolled back when it is disposed,
                                // which undoes the move.
                                TaskDialog.Show("Warning", w.Message);
                            }
                        }
                    }
                    catch
                    { break; }
                }
            }
            catch
            {
                result = Result.Succeeded;
            }
            return result;
        }
        /// <summary>
        /// Returns the connector nearest the click point: as a family instance via MEPModel first,
        /// then as an MEPCurve if that throws, and null if both fail.
        /// </summary>
        public Connector GetNearConn(Document doc, Reference obj)
        {
            var pnt = obj.GlobalPoint;
            var elem = doc.GetElement(obj.ElementId);
            try
            {
                var conns = ((FamilyInstance)elem).MEPModel.ConnectorManager.Connectors.Cast<Connector>().ToList();
                // Distances are rounded to two decimals, so a tie such as 1.231 against 1.229
                // (both 1.23) goes to the first connector in collection order.
                var minp = conns.Min(z => Math.Round(pnt.DistanceTo(z.Origin), 2));
                return conns.Where(y => Math.Round(pnt.DistanceTo(y.Origin), 2) == minp).FirstOrDefault();
            }
            catch
            {
                try
                {
                    var conns = ((MEPCurve)elem).ConnectorManager.Connectors.Cast<Connector>().ToList();
                    var minp = conns.Min(z => Math.Round(pnt.DistanceTo(z.Origin), 2));
                    return conns.Where(y => Math.Round(pnt.DistanceTo(y.Origin), 2) == minp).FirstOrDefault();
                }
                catch
                {
                    // Elements without connectors also end here, because Min throws on an empty
                    // list.
                    return null;
                }
            }
        }
    }
    /// <summary>
    /// Accepts a pick only when the element's category display name exactly matches one of these 19
    /// MEP category names; every reference passed to AllowReference is rejected.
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
