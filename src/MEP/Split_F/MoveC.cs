/*
 * Adjusts a straight run of pipes joined end to end by union fittings, starting from a pipe the
 * user picks. Operation walks the run with AllEl, which follows GetNeighbourElements from element
 * to element. MoveUNM then shifts the unions along the run by offsets computed from the spool and
 * maximum pipe lengths. With Modify set, DelUNM removes unions beside spool-length pieces and
 * CutCurves breaks the last pipe at the maximum length. The lengths and the type filter arrive
 * through static properties that the form sets before it raises the event that runs the command,
 * and all edits share one transaction. Entered lengths are millimetres, compared with Revit's
 * internal feet through the factor 304.8.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;

namespace ObbeBex.MEP.Split_F
{
    [Transaction(TransactionMode.Manual)]
    public class MoveC : IExternalCommand
    {
        /// <summary>
        /// Set by the form before the event is raised; when true, Operation also deletes unions and
        /// cuts the last pipe.
        /// </summary>
        public static bool Modify { get; set; }
        /// <summary>
        /// Either the literal "All Pipe Types" or a pipe type name; it is compared with the type
        /// name of the picked pipe.
        /// </summary>
        public static string PipeTypeFilter { get; set; }
        /// <summary>
        /// Millimetre text parsed with double.Parse in Operation; text that does not parse sends
        /// Operation to its outer catch, which returns Failed without a message.
        /// </summary>
        public static string MaxPipeLength { get; set; }
        public static string MaxSpoolLength { get; set; }
        public UIApplication app { get; set; }
        public UIDocument uidoc { get; set; }
        /// <summary>
        /// Static, so the static helpers and every instance share the document of the most recently
        /// constructed command.
        /// </summary>
        public static Document doc { get; set; }
        public Result CommandResult { get; set; }

        /// <summary>
        /// Leaves uidoc unset; the external event handler uses it only to reach
        /// Execute(UIApplication), which builds a fully set instance.
        /// </summary>
        public MoveC() { }
        public MoveC(UIApplication uiapp)
        {
            app = uiapp;
            uidoc = app.ActiveUIDocument;
            doc = uidoc.Document;
        }
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Execute(commandData.Application);            
        }
        public Result Execute(UIApplication uiapp)
        {
            MoveC cmd = new MoveC(uiapp);
            return cmd.Operation();
        }
        
        public Result Operation()
        {
            try
            {
                // The pick and all edits share this transaction. An exception that reaches the
                // outer catch leaves it uncommitted, so disposing it discards the changes.
                using (Transaction t = new Transaction(doc, "MoveSplit"))
                {
                    t.Start();
                    // PSelectionFilter allows only elements in the Pipes category; cancelling the
                    // pick throws and ends in the outer catch with Failed.
                    Reference r = uidoc.Selection.PickObject(ObjectType.Element, new PSelectionFilter(), "Pick First Pipe to move splits");
                    Element el = doc.GetElement(r.ElementId);
                    // A pipe at an end of a run touches exactly one union or pipe. Any other count
                    // means the pick lies inside the run or is unconnected, so the transaction is
                    // committed with nothing changed.
                    if (GetNeighbourElements(el).Count != 1)
                    { 
                        TaskDialog.Show("Warning", "Select First Pipe of Splitted Pipes Sequence");
                        t.Commit();
                    }
                    else
                    {
                        // For a plain run the list is ordered outward from the picked pipe,
                        // alternating pipe, union, pipe, union, pipe.
                        List<Element> run = AllEl(new List<Element> { el });
                        ElementId typeId = el.GetTypeId();
                        string pt1 = (doc.GetElement(typeId) as ElementType).Name;
                        double pipemax = double.Parse(MaxPipeLength);
                        double spoolmax = double.Parse(MaxSpoolLength);
                        // When the type does not match, nothing is edited, yet the transaction
                        // still commits and the result is Succeeded.
                        if (PipeTypeFilter == "All Pipe Types" || PipeTypeFilter == pt1)
                        {
                            // An error from the edits is shown and everything changed before it
                            // is rolled back.
                            try
                            {
                                MoveUNM(doc, run, pipemax, spoolmax);
                                if (Modify)
                                {
                                    DelUNM(doc, run, spoolmax);
                                    // The run is walked again because DelUNM removed unions, so run
                                    // still holds deleted elements.
                                    List<Element> newRun = AllEl(new List<Element> { el });
                                    // Only the last pipe reached by the new walk is cut; Last
                                    // throws if the walk holds no pipe.
                                    Element last = newRun.Where(ex => (ex.Category.Name == "Pipes")).Last();
                                    CutCurves(doc, last, pipemax, spoolmax);
                                }
                            }
                            catch (Exception w)
                            {
                                TaskDialog.Show("Warning", w.Message);
                                t.RollBack();
                                return this.CommandResult = Result.Failed;
                            }
                        }
                        this.CommandResult = Result.Succeeded;
                        t.Commit();
                    }
                }
            }
            catch(Exception)
            {
                this.CommandResult = Result.Failed;
            }
            
            return CommandResult;
        }

        /// <summary>
        /// Deletes each non-pipe element of els that touches a piece whose Length parameter,
        /// rounded to whole millimetres, equals spool; with spool 300, a neighbour of 299.6 mm
        /// rounds to 300 and matches. The ids are collected first and deleted afterwards, so every
        /// check still sees the connections as they stood before any deletion.
        /// </summary>
        public static void DelUNM(Document doc, List<Element> els, double spool)
        {
            List<Element> uni = els.Where(e => e.Category.Name != "Pipes").ToList();
            List<int> intList = new List<int>();
            foreach(Element x in uni)
            {
                if (GetNeighbourElements(x).Any(p => Math.Round(p.LookupParameter("Length").AsDouble() * 304.8) == spool)) intList.Add(x.Id.IntegerValue);
            }
            foreach(int i in intList)
            {
                doc.Delete(new ElementId(i));
            }
        }

        /// <summary>
        /// Breaks el when its length, in millimetres rounded to one decimal, exceeds pipe. The
        /// break point lies pipe/elength of the way from end 0, so a 15000 mm pipe with pipe 6000
        /// breaks at 0.4 of its length, 6000 mm from end 0. A union joins the two pieces at their
        /// shared connector; if one was created and the pieces together exceed pipe + spool, the
        /// method calls itself again on el.
        /// </summary>
        public static void CutCurves(Document doc, Element el, double pipe, double spool)
        {
            double elength = Math.Round((el.Location as LocationCurve).Curve.Length * 304.8, 1);
            XYZ start0 = (el.Location as LocationCurve).Curve.GetEndPoint(0);
            XYZ pvector = (el.Location as LocationCurve).Curve.GetEndPoint(1) - start0;
            if (elength > pipe)
            {
                XYZ move = Transform.CreateTranslation(pvector * (pipe / elength)).OfPoint(start0);                
                ElementId elid2 = PlumbingUtils.BreakCurve(doc, el.Id, move);
                Element el1 = doc.GetElement(elid2);
                int temp = 0;
                foreach (Connector co1 in GetConn(el))
                {
                    foreach (Connector co2 in GetConn(el1))
                    {
                        if (co1.Origin.IsAlmostEqualTo(co2.Origin))
                        {
                            try
                            {
                                // A failed union is ignored; temp stays 0 when no union is
                                // created, and then no further cut is tried.
                                temp = doc.Create.NewUnionFitting(co1, co2).Id.IntegerValue;
                            }
                            catch (Exception) { }
                            
                        }
                    }
                }
                if(temp > 0)
                {
                    double l1 = (el.Location as LocationCurve).Curve.Length * 304.8;
                    double l2 = (el1.Location as LocationCurve).Curve.Length * 304.8;
                    if ((l1 + l2) > pipe + spool)
                    {
                        CutCurves(doc, el, pipe, spool);
                    }
                }
            }
        }

        /// <summary>
        /// Throws when el is not a FamilyInstance with a MechanicalFitting model, so callers test
        /// for the Pipe Fittings category first.
        /// </summary>
        public static string Parttype(Element el)
        {
            return (((el as FamilyInstance).MEPModel as MechanicalFitting)).PartType.ToString();                  
        }

        /// <summary>
        /// Returns the unit vector along el from the end farther from a connected union toward the
        /// nearer end; if several unions are connected, the last one found decides.
        /// </summary>
        public static XYZ GetSplitDirection(Element el)
        {
            XYZ start0 = (el.Location as LocationCurve).Curve.GetEndPoint(0);
            XYZ pvector = (el.Location as LocationCurve).Curve.GetEndPoint(1);
            XYZ mainS = new XYZ();
            foreach (Connector co1 in GetConn(el))
            {
                foreach (Connector co2 in co1.AllRefs)
                {
                    if (co2.Owner.Id != co1.Owner.Id && co2.Shape == ConnectorProfileType.Round && co2.Owner.Category.Name == "Pipe Fittings" && Parttype(co2.Owner) == "Union")
                    {
                        if (co2.Origin.DistanceTo(pvector) < co2.Origin.DistanceTo(start0))
                        {
                            mainS = pvector;
                            
                        }
                        else
                        {
                            mainS = start0;                            
                        }
                    }
                }
            }
            XYZ subS = new XYZ();
            if (mainS == pvector) subS = start0;
            else subS = pvector;
            return (mainS - subS).Normalize();
        }

        /// <summary>
        /// Relies on run order, so unions[i] is the union after pipes[i]. The first pass moves each
        /// union along direction by spool minus the current length of the pipe before it, in feet:
        /// a 6000 mm pipe with spool 300 gives (300 - 6000) / 304.8 ≈ -18.70 ft, which is 5700 mm
        /// back toward the start. For the last pipe the same kind of offset is negated and applied
        /// to every element except the first and last of els.
        /// </summary>
        public static void MoveUNM(Document doc, List<Element> els, double pipe, double spool)
        {
            List<Element> pipes = els.Where(e => e.Category.Name == "Pipes").ToList();
            List<Element> unions = els.Where(e => e.Category.Name != "Pipes").ToList();

            XYZ direction = GetSplitDirection(pipes[0]);

            foreach (Element el in pipes)
            {
                double pvalue = (el.Location as LocationCurve).Curve.Length;
                double length = spool / 304.8 - (pvalue);
                XYZ value = direction * length;
                int pindex = pipes.IndexOf(el);
                if (pindex < pipes.Count - 1)
                {
                    ElementTransformUtils.MoveElement(doc, unions[pindex].Id, value);
                }
                else
                {
                    List<Element> removed = new List<Element>();
                    removed.AddRange(els);
                    removed.Remove(removed.Last());
                    removed.Remove(removed.First());
                    ElementTransformUtils.MoveElements(doc, removed.Select(u => u.Id).ToList(), value.Negate());
                }                
            }
            
            // Lengths are read again after the first pass. Each pipe except the last that is still
            // longer than pipe has its union moved by pipe minus its length; 6300 mm with pipe
            // 6000 moves it 300 mm back.
            foreach (Element el in pipes)
            {
                double pvalue = (el.Location as LocationCurve).Curve.Length;
                double elength = Math.Round(pvalue * 304.8, 1);
                double length = pipe / 304.8 - (pvalue);
                XYZ value = direction * length ;
                int pindex = pipes.IndexOf(el);
                if (pindex < pipes.Count - 1 && elength > pipe)
                {
                    ElementTransformUtils.MoveElement(doc, unions[pindex].Id, value);
                }
            }

            
        }

        /// <summary>
        /// Collects the union fittings and pipes joined to el through round connectors, skipping
        /// el's own connectors. An element reached through several connectors appears once per
        /// connection. Other fittings are not listed, so the Count checks treat them as the end of
        /// a run.
        /// </summary>
        public static List<Element> GetNeighbourElements(Element el)
        {
            List<Element> value = new List<Element>();
            foreach (Connector connector in GetConn(el))
            {
                foreach (Connector co in connector.AllRefs)
                {
                    if (co.Owner.Id != connector.Owner.Id && co.Shape == ConnectorProfileType.Round)
                    {
                        if (co.Owner.Category.Name == "Pipe Fittings" && Parttype(co.Owner) == "Union")
                        {
                            value.Add(co.Owner);
                        }
                        if(co.Owner.Category.Name == "Pipes")
                        {
                            value.Add(co.Owner);
                        }
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Appends, in order, the neighbours of the last element that are not yet in els. It stops
        /// when the last element is a pipe other than the first with a single neighbour, or drops a
        /// trailing union that has a single neighbour and stops; otherwise it recurses. els is
        /// changed in place and returned.
        /// </summary>
        public static List<Element> AllEl(List<Element> els)
        {
            List<Element> newElements = GetNeighbourElements(els.Last());
            foreach (Element el in newElements)
            {
                if (!els.Select(e => e.Id).ToList().Contains(el.Id))
                {
                    els.Add(el);
                }              
                            
            }
            if (els.Last().Category.Name == "Pipes" && GetNeighbourElements(els.Last()).Count == 1 && els.Last().Id != els.First().Id)
            {
                return els;
            }
            if (els.Last().Category.Name != "Pipes" && GetNeighbourElements(els.Last()).Count == 1 && els.Last().Id != els.First().Id)
            {
                els.Remove(els.Last());
                return els;  
            }
            return AllEl(els);
        }

        /// <summary>
        /// Reads the connectors of an MEP curve such as a pipe, or of a family instance with an MEP
        /// model; for any other element both failed casts are caught and an empty list is returned.
        /// </summary>
        public static List<Connector> GetConn(Element el)
        {
            List<Connector> connectload = new List<Connector>();
            try
            {
                connectload = ((el as MEPCurve).ConnectorManager.Connectors as
                    ConnectorSet).Cast<Connector>().ToList();
            }
            catch (Exception)
            {
                try
                {
                    connectload = ((el as FamilyInstance).MEPModel.ConnectorManager.Connectors as ConnectorSet).Cast<Connector>().ToList();
                }
                catch (Exception) { }
            }
            return connectload;
        }
    }           
}
