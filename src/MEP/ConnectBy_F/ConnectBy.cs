/*
 * Joins two picked MEP elements with a new pipe, duct, cable tray or conduit whose type and level
 * come from a third picked element. Execute repeats rounds of three picks until a pick, or the
 * setup before the transaction, throws; pressing Esc is the usual way out. GetNearConn turns each
 * of the first two picks into the connector closest to the click point, and MEPSelectionFilter
 * limits all three picks to MEP categories. In each round the second element is shifted sideways
 * so its connector lines up with the first. One transaction then moves it, builds a segment of the
 * third element's category and wires the segment in.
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

namespace ObbeBex.MEP.ConnectBy_F
{
    /// <summary>
    /// Manual mode is what lets Execute start and commit its own Transaction, one per round of
    /// picks.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ConnectPipes : IExternalCommand
    {
        /// <summary>
        /// Result starts as Succeeded and is only ever set to Succeeded, so Revit sees success on
        /// every path, including Esc.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;
            Document doc = uiDoc.Document;
            Result result = Result.Succeeded;
            try
            {
                // The counter is never incremented, so only the break in the catch below ends the
                // loop. Any exception from PickObject (Esc raises one) or from reading connector
                // data ends the command. Errors inside the transaction only show a warning and
                // start a new round.
                for (int i = 0; i < 1;)
                {
                    try
                    {
                        // The click point stored in each Reference later decides which connector
                        // is used, so the user must click near the end to be joined.
                        var sel1 = uiDoc.Selection.PickObject(ObjectType.Element, new MEPSelectionFilter(), "Please Select First Element, Click nearest to Connector");
                        var sel2 = uiDoc.Selection.PickObject(ObjectType.Element, new MEPSelectionFilter(), "Please Select Second Element, Click nearest to Connector");
                        // The third pick supplies only its category, type and level; it is neither
                        // moved nor connected.
                        var sel3 = uiDoc.Selection.PickObject(ObjectType.Element, new MEPSelectionFilter(), "Please Third Element, Curve Type Element then Press (Esc) if Finished");
                        // A pick with no usable connector gives null here, and the Origin read
                        // below then throws, which ends the loop.
                        var conn1 = GetNearConn(doc, sel1);
                        var conn2 = GetNearConn(doc, sel2);
                        var id = sel2.ElementId;
                        var element = doc.GetElement(sel3.ElementId);
                        var type = element.GetTypeId();
                        var level = element.LevelId;
                        XYZ p1 = conn1.Origin;
                        XYZ p2 = conn2.Origin;
                        // BasisZ is a unit vector along the connector's facing direction, so the
                        // dot product below is the length of the gap along that direction.
                        XYZ normalisedBasisZ = conn2.CoordinateSystem.BasisZ;
                        XYZ newloc = p1 - p2;
                        // Removing the along-axis part of the gap leaves only the sideways part.
                        // Example: BasisZ (1,0,0), p1 (10,2,0), p2 (0,0,0) gives newloc (10,2,0),
                        // an along-axis part of (10,0,0) and a sideways move of (0,2,0). conn2
                        // ends at (0,2,0), in line with p1 along X.
                        XYZ zBasisNewLoc = normalisedBasisZ.DotProduct(newloc) * normalisedBasisZ;
                        XYZ xyBasisNewLoc = newloc - zBasisNewLoc;
                        using (Transaction tran = new Transaction(doc, "Connect By"))
                        {
                            try
                            {
                                // The third element's category name chooses the builder. For any
                                // other category nothing is done and the loop asks for new picks.
                                if (element.Category.Name == "Pipes")
                                {
                                    tran.Start();
                                    // The move comes first so that the new segment is created
                                    // against the second element's shifted connector.
                                    ElementTransformUtils.MoveElement(doc, id, xyBasisNewLoc);
                                    // Pipes and ducts take their level from the third element's
                                    // Reference Level parameter. If there is none, FirstOrDefault
                                    // gives null and this line throws into the warning handler,
                                    // and the uncommitted transaction is rolled back when the
                                    // using block disposes it.
                                    var lvl = element.GetParameters("Reference Level").FirstOrDefault().AsElementId();
                                    // Creating from two connectors attaches the new pipe at both
                                    // ends, so no ConnectTo calls follow.
                                    Pipe.Create(doc, type, lvl, conn1, conn2);
                                    tran.Commit();
                                    result = Result.Succeeded;
                                }
                                else if (element.Category.Name == "Ducts")
                                {
                                    tran.Start();
                                    ElementTransformUtils.MoveElement(doc, id, xyBasisNewLoc);
                                    var lvl = element.GetParameters("Reference Level").FirstOrDefault().AsElementId();
                                    // Duct.Create with connectors attaches both ends the same way
                                    // as the pipe branch.
                                    Duct.Create(doc, type, lvl, conn1, conn2);
                                    tran.Commit();
                                    result = Result.Succeeded;
                                }
                                else if (element.Category.Name == "Cable Trays")
                                {
                                    tran.Start();
                                    ElementTransformUtils.MoveElement(doc, id, xyBasisNewLoc);
                                    // Cable trays and conduits are built from points, so the far
                                    // endpoint is p2 carried by the same vector the element was
                                    // moved by.
                                    XYZ p2nLoc = Transform.CreateTranslation(xyBasisNewLoc).OfPoint(p2);
                                    // The level here comes from the third element's LevelId, not
                                    // from a parameter.
                                    var cbl =CableTray.Create(doc, type,p1,p2nLoc, level);
                                    // Width and height are copied from the first connector, so the
                                    // tray takes the first element's size.
                                    cbl.LookupParameter("Width").Set(conn1.Width);
                                    cbl.LookupParameter("Height").Set(conn1.Height);
                                    // A tray built from points is not attached to anything, so its
                                    // two connectors are paired up by hand below.
                                    var conn = cbl.ConnectorManager.Connectors.Cast<Connector>().ToList();
                                    foreach (var item in conn)
                                    {
                                        // Each end joins the nearer original connector, the
                                        // second one at its place after the move.
                                        if (item.Origin.DistanceTo(p1) < item.Origin.DistanceTo(p2nLoc))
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

                                else if (element.Category.Name == "Conduits")
                                {
                                    tran.Start();
                                    ElementTransformUtils.MoveElement(doc, id, xyBasisNewLoc);
                                    XYZ p2nLoc = Transform.CreateTranslation(xyBasisNewLoc).OfPoint(p2);
                                    // Instead of a size parameter, each end connector of the new
                                    // conduit gets conn1's radius, so both ends take the first
                                    // element's size.
                                    var cnd =Conduit.Create(doc, type,p1, p2nLoc, level);
                                    var conn = cnd.ConnectorManager.Connectors.Cast<Connector>().ToList();
                                    foreach (var item in conn)
                                    {
                                        if (item.Origin.DistanceTo(p1) < item.Origin.DistanceTo(p2nLoc))
                                        {
                                            item.ConnectTo(conn1);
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
                                // The message is shown and the loop carries on with a new set of
                                // picks.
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
                // Errors that escape the loop still report success to Revit.
                result = Result.Succeeded;
            }
            return result;
        }
        /// <summary>
        /// Returns the connector on the picked element nearest the click point. It first treats the
        /// element as a family instance and reads connectors through MEPModel. If that cast or a
        /// null MEPModel throws, it retries the element as an MEPCurve, and it gives null when both
        /// fail.
        /// </summary>
        public Connector GetNearConn(Document doc, Reference obj)
        {
            var pnt = obj.GlobalPoint;
            var elem = doc.GetElement(obj.ElementId);
            try
            {
                var conns = ((FamilyInstance)elem).MEPModel.ConnectorManager.Connectors.Cast<Connector>().ToList();
                // Distances are rounded to two decimals before comparing, so near-equal distances
                // tie and the first connector in collection order wins; for example, 1.231 and
                // 1.229 both become 1.23.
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
                    // An element with no connectors also lands here, because Min throws on an
                    // empty list.
                    return null;
                }
            }
        }
    }
    /// <summary>
    /// Accepts a pick only when the element's category display name exactly matches one of these 19
    /// MEP category names.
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
            // Every reference passed to this method is rejected.
            return false;
        }
    }
}
