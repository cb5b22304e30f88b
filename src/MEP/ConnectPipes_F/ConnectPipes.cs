/*
 * Joins two picked pipes with a new segment of the second pipe's type, after sliding the second
 * pipe sideways so its end lines up with the first. GetNearConn turns each pick into the connector
 * nearest the click point. The MEPSelectionFilter in this namespace limits both picks to the Pipes
 * category. Execute runs a single round of two picks, and its one transaction moves the second
 * element, builds the segment by that element's category and commits.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Linq;
namespace ObbeBex.MEP.ConnectPipes_F
{
    [Transaction(TransactionMode.Manual)]
    public class ConnectPipes : IExternalCommand
    {
        /// <summary>
        /// Result stays Cancelled unless a branch commits. Esc during a pick breaks out and returns
        /// Cancelled, while anything reaching the outer handler returns Succeeded.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;
            Document doc = uiDoc.Document;
            Result result = Result.Cancelled;
            try
            {
                // The body runs once, so each run of the command joins at most one pair.
                for (int i = 0; i < 1; i++)
                {
                    try
                    {
                        var sel1 = uiDoc.Selection.PickObject(ObjectType.Element, new MEPSelectionFilter(), "Please Select First Element, Click nearest to Connector");
                        var sel2 = uiDoc.Selection.PickObject(ObjectType.Element, new MEPSelectionFilter(), "Please Select Second Element, Click nearest to Connector then Press (Esc) if Finished");
                        // A pick with no usable connector gives null, and the Origin read below
                        // throws into the catch that ends the command.
                        var conn1 = GetNearConn(doc, sel1);
                        var conn2 = GetNearConn(doc, sel2);
                        var id = sel2.ElementId;
                        XYZ p1 = conn1.Origin;
                        XYZ p2 = conn2.Origin;
                        XYZ normalisedBasisZ = conn2.CoordinateSystem.BasisZ;
                        XYZ newloc = p1 - p2;
                        // The gap minus its part along conn2's facing direction is a purely
                        // sideways move. Example: facing (0,0,1), p1 (3,1,8), p2 (0,0,0) gives
                        // newloc (3,1,8), an along-axis part of (0,0,8) and a move of (3,1,0),
                        // which puts conn2 at (3,1,0), straight below p1.
                        XYZ zBasisNewLoc = normalisedBasisZ.DotProduct(newloc) * normalisedBasisZ;
                        XYZ xyBasisNewLoc = newloc - zBasisNewLoc;
                        using (Transaction tran = new Transaction(doc, "Connect By"))
                        {
                            try
                            {
                                // Category, type and level all come from the second picked
                                // element, which is read again from the document each time.
                                if (doc.GetElement(sel2.ElementId).Category.Name == "Pipes")
                                {
                                    tran.Start();
                                    // Moving first means the new segment is created against the
                                    // shifted second connector.
                                    ElementTransformUtils.MoveElement(doc, id, xyBasisNewLoc);
                                    // If Reference Level is missing, FirstOrDefault gives null and
                                    // the call throws into the warning handler. The using block
                                    // then disposes the uncommitted transaction, which rolls back
                                    // the move.
                                    var level = doc.GetElement(sel2.ElementId).GetParameters("Reference Level").FirstOrDefault().AsElementId();
                                    // Creating from connectors attaches the new pipe at both ends.
                                    Pipe.Create(doc, doc.GetElement(sel2.ElementId).GetTypeId(), level, conn1, conn2);
                                    tran.Commit();
                                    result = Result.Succeeded;
                                }
                                else if (doc.GetElement(sel2.ElementId).Category.Name == "Ducts")
                                {
                                    tran.Start();
                                    ElementTransformUtils.MoveElement(doc, id, xyBasisNewLoc);
                                    var level = doc.GetElement(sel2.ElementId).GetParameters("Reference Level").FirstOrDefault().AsElementId();
                                    Duct.Create(doc, doc.GetElement(sel2.ElementId).GetTypeId(), level, conn1, conn2);
                                    tran.Commit();
                                    result = Result.Succeeded;
                                }
                                else if (doc.GetElement(sel2.ElementId).Category.Name == "Cable Trays")
                                {
                                    tran.Start();
                                    ElementTransformUtils.MoveElement(doc, id, xyBasisNewLoc);
                                    // Point-based creation needs the far end at p2 carried by the
                                    // same move vector.
                                    XYZ p2nLoc = Transform.CreateTranslation(xyBasisNewLoc).OfPoint(p2);
                                    var ctype = doc.GetElement(sel2.ElementId).GetTypeId();
                                    var lvlid = doc.GetElement(sel2.ElementId).LevelId;
                                    var cbl = CableTray.Create(doc, ctype, p1, p2nLoc, lvlid);
                                    // Tray width and height are copied from the first connector.
                                    cbl.LookupParameter("Width").Set(conn1.Width);
                                    cbl.LookupParameter("Height").Set(conn1.Height);
                                    var conn = cbl.ConnectorManager.Connectors.Cast<Connector>().ToList();
                                    foreach (var item in conn)
                                    {
                                        // Each new end joins the original connector it is nearer
                                        // to, measured against p1 and against p2 as it was before
                                        // the move.
                                        if (item.Origin.DistanceTo(p1) < item.Origin.DistanceTo(p2))
                                        {
                                            item.ConnectTo(conn1);
                                        }
                                        else
                                        {
                                            item.ConnectTo(conn2);
                                        }
                                    }
                                    tran.Commit();
                                    result = Result.Succeeded;
                                }
                                else if (doc.GetElement(sel2.ElementId).Category.Name == "Conduits")
                                {
                                    tran.Start();
                                    ElementTransformUtils.MoveElement(doc, id, xyBasisNewLoc);
                                    XYZ p2nLoc = Transform.CreateTranslation(xyBasisNewLoc).OfPoint(p2);
                                    var ctype = doc.GetElement(sel2.ElementId).GetTypeId();
                                    var lvlid = doc.GetElement(sel2.ElementId).LevelId;
                                    var cnd = Conduit.Create(doc, ctype, p1, p2nLoc, lvlid);
                                    var conn = cnd.ConnectorManager.Connectors.Cast<Connector>().ToList();
                                    foreach (var item in conn)
                                    {
                                        if (item.Origin.DistanceTo(p1) < item.Origin.DistanceTo(p2))
                                        {
                                            item.ConnectTo(conn1);
                                            // Both ends of the new conduit take the first
                                            // connector's radius.
                                            item.Radius = conn1.Radius;
										}
                                        else
                                        {
                                            item.ConnectTo(conn2);
                                            item.Radius = conn1.Radius;
                                        }
                                    }
                                    tran.Commit();
                                    result = Result.Succeeded;
                                }
                            }
                            catch (Exception w)
                            {
                                // After the message is shown, the single pass ends and the current
                                // result is returned.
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
        /// Returns the connector of the picked element nearest the click point. It reads the
        /// element as a family instance through MEPModel first and, if that throws, as an MEPCurve.
        /// It gives null when both fail, including when there are no connectors.
        /// </summary>
        public Connector GetNearConn(Document doc, Reference obj)
        {
            var pnt = obj.GlobalPoint;
            var elem = doc.GetElement(obj.ElementId);
            try
            {
                var conns = ((FamilyInstance)elem).MEPModel.ConnectorManager.Connectors.Cast<Connector>().ToList();
                // Rounding to two decimals makes near-equal distances tie, so 1.231 and 1.229 both
                // count as 1.23 and the first match in collection order is returned.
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
                    return null;
                }
            }
        }
    }
}
