/*
 * Splits picked pipes that exceed a length limit into pieces joined by union fittings, then shifts
 * the unions along the run. Operation filters the picked pipes by type name and length and passes
 * each long one to CutCurves. CutCurves breaks the pipe, adds a union at the break, and recurses
 * while the pieces are still too long. MoveUNM then walks the chain of pipes and unions that AllEl
 * collects and moves the items along the direction that GetSplitDirection returns. All changes in
 * one run share one transaction, and limits are compared in millimetres, taken as 304.8 times
 * Revit's internal feet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using MessageBox = System.Windows.Forms.MessageBox;

namespace ObbeBex.MEP.Split_F
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class SplitC : IExternalCommand
    {
        /// <summary>
        /// MaxPipeLength, MaxSpoolLength and PipeTypeFilter are read on every run, so they must be
        /// set before Execute is called; Double.Parse throws on null or non-numeric text and the
        /// whole run then returns Failed.
        /// </summary>
        public static bool Modify { get; set; }
        public static string PipeTypeFilter { get; set; }
        public static string MaxPipeLength { get; set; }
        public static string MaxSpoolLength { get; set; }
        public UIApplication app { get; set; }
        public UIDocument uidoc { get; set; }
        /// <summary>
        /// doc is static and is overwritten by every SplitC(UIApplication) call, while uidoc
        /// belongs to each instance. Operation needs both, so it works only on an instance built
        /// with the UIApplication constructor.
        /// </summary>
        public static Document doc { get; set; }
        public Result CommandResult { get; set; }
        public SplitC() { }
        public SplitC(UIApplication uiapp)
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
            SplitC cmd = new SplitC(uiapp);

            return cmd.Operation();
        }
        public Result Operation()
        {
            try
            {
                // The transaction starts before the pick, so cancelling the pick throws out of the
                // using block without reaching Commit, and the run returns Failed.
                using (Transaction t = new Transaction(doc, "Split"))
                {
                    t.Start();
                    var pipes = uidoc.Selection.PickElementsByRectangle(new PSelectionFilter(), "Please Select Pipes to Split").ToList();
                    foreach (var pipe in pipes)
                    {
                        var typeId = pipe.GetTypeId();

                        string ptype = (doc.GetElement(typeId) as ElementType).Name;

                        double len = 304.8 * (pipe.Location as LocationCurve).Curve.Length;

                        // The limits are parsed inside the loop, so an empty selection never
                        // parses them and still returns Succeeded.
                        double pmax = Double.Parse(MaxPipeLength);
                        double smax = Double.Parse(MaxSpoolLength);

                        // The type name must equal PipeTypeFilter exactly unless the filter is the
                        // literal All Pipe Types. A pipe no longer than pmax is left whole.
                        if (PipeTypeFilter == "All Pipe Types" || PipeTypeFilter == ptype)
                        {
                            if (len > pmax)
                            {
                                try
                                {
                                    CutCurves(doc, pipe, pmax, smax);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                    t.Commit();
                    CommandResult = Result.Succeeded;
                }
            }
            catch (Exception)
            {
                CommandResult = Result.Failed;
            }
            return CommandResult;
        }

        //Cut Element
        public static void CutCurves(Document doc, Element el, double pipe, double spool)
        {
            var cur = (el.Location as LocationCurve).Curve;
            double l = Math.Round(304.8 * cur.Length, 1);
            XYZ end1 = cur.GetEndPoint(0);
            XYZ v = cur.GetEndPoint(1) - end1;
            if (l > pipe)
            {
                //Create New MEPCurve
                XYZ np = Transform.CreateTranslation(v * (pipe / l)).OfPoint(end1);
                var id = Autodesk.Revit.DB.Plumbing.PlumbingUtils.BreakCurve(doc, el.Id, np);
                Element nel = doc.GetElement(id);

                //Create Union To Join Spool
                int unionId = 0;

                // The union is placed where a connector of the original piece and a connector of
                // the new piece share an origin, which is the break point.
                foreach (var c0 in GetConn(el))
                {
                    foreach (var c1 in GetConn(nel))
                    {
                        if (c0.Origin.IsAlmostEqualTo(c1.Origin))
                        {
                            try
                            {
                                // unionId stays 0 if no union could be created, and then no further
                                // splitting or moving happens for this pipe.
                                unionId = doc.Create.NewUnionFitting(c0, c1).Id.IntegerValue;
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }

                //Move Union Into Position
                if (unionId > 0)
                {
                    double l0 = 304.8 * (el.Location as LocationCurve).Curve.Length;
                    double l1 = 304.8 * (nel.Location as LocationCurve).Curve.Length;

                    // l0 + l1 is the original length. For example, 15000 mm with pipe = 6000 and
                    // spool = 5000 exceeds 11000, so el is passed to CutCurves again. That call
                    // breaks el further only if el alone is still longer than pipe.
                    if (l0 + l1 > pipe + spool)
                    {
                        CutCurves(doc, el, pipe, spool);
                    }

                    // MoveUNM runs once for each level of recursion, each time on the chain
                    // freshly collected from el.
                    MoveUNM(doc, AllEl(new List<Element>() { el }), pipe, spool);
                }
            }
        }

        public static string Parttype(Element el)
        {
            // Throws if el is not a family instance with a mechanical fitting model. Callers check
            // the Pipe Fittings category first and rely on && to skip this call otherwise.
            return ((el as FamilyInstance).MEPModel as MechanicalFitting).PartType.ToString();
        }

        public static XYZ GetSplitDirection(Element el)
        {
            XYZ v0 = (el.Location as LocationCurve).Curve.GetEndPoint(0);
            XYZ v1 = (el.Location as LocationCurve).Curve.GetEndPoint(1);

            XYZ vc = new XYZ();

            foreach (Connector c in GetConn(el))
            {
                foreach (Connector c2 in c.AllRefs)
                {
                    // vc becomes the endpoint of this pipe that lies nearest a connected union. If
                    // there are unions at both ends, the last one found wins.
                    if (c2.Owner.Id != c.Owner.Id && c2.Shape == ConnectorProfileType.Round && c2.Owner.Category.Name == "Pipe Fittings" && Parttype(c2.Owner) == "Union")
                    {
                        if (c2.Origin.DistanceTo(v1) < c2.Origin.DistanceTo(v0))
                        {
                            vc = v1;
                        }
                        else
                        {
                            vc = v0;
                        }
                    }
                }
            }

            XYZ v = new XYZ();

            // The reference comparison works because vc is assigned the v1 object itself. If no
            // union is found, vc stays at the origin, so v is v1 and the result points from v1
            // toward the origin.
            if ((object)vc == (object)v1)
            {
                v = v0;
            }
            else
            {
                v = v1;
            }
            return (vc - v).Normalize();
        }

        public static void MoveUNM(Document doc, List<Element> els, double pipe, double spool)
        {
            // Pipes and other items keep their order from els, and itms[index] is treated as the
            // item paired with pipes[index].
            var pipes = els.Where(e => e.Category.Name == "Pipes").ToList();
            var itms = els.Where(e => e.Category.Name != "Pipes").ToList();

            XYZ v = GetSplitDirection(pipes[0]);

            foreach (Element pip in pipes)
            {
                double l = (pip.Location as LocationCurve).Curve.Length;
                double loc = Math.Round(304.8 * l, 1);

                // This is the offset in feet that would bring the pipe to spool length. For
                // example, spool = 5000 mm and l = 3 ft give 16.404 - 3 = 13.404 ft along v.
                double offset = (spool / 304.8) - l;

                XYZ voff = v * offset;
                int index = pipes.IndexOf(pip);
                if (index < pipes.Count - 1)
                {
                    ElementTransformUtils.MoveElement(doc, itms[index].Id, voff);
                }
                else
                {
                    List<Element> lst = new List<Element>();
                    lst.AddRange(els);
                    lst.Remove(lst.Last());
                    lst.Remove(lst.First());
                    ElementTransformUtils.MoveElements(doc, lst.Select(u => u.Id).ToList(), voff.Negate());
                }
            }

            foreach (Element pip in pipes)
            {
                double l = (pip.Location as LocationCurve).Curve.Length;
                double loc = Math.Round(304.8 * l, 1);

                double offset = (pipe / 304.8) - l;

                XYZ voff = v * offset;

                int index = pipes.IndexOf(pip);
                if (index < pipes.Count - 1)
                {
                    // In this second pass, lengths are read again after the first pass's moves.
                    // Only items whose pipe is still longer than pipe mm are moved, by the offset
                    // that would bring that pipe to pipe length.
                    if (loc > pipe)
                    {
                        ElementTransformUtils.MoveElement(doc, itms[index].Id, voff);
                    }
                }
            }
        }
        public static List<Element> GetNeighbourElements(Element el)
        {
            List<Element> li = new List<Element>();
            foreach (Connector c in GetConn(el))
            {
                foreach (Connector c2 in c.AllRefs)
                {
                    // Only round connectors of other elements count. Of those, union fittings and
                    // pipes are kept, and anything else connected is ignored.
                    if (c2.Owner.Id != c.Owner.Id && c2.Shape == ConnectorProfileType.Round)
                    {
                        if (c2.Owner.Category.Name == "Pipe Fittings" && Parttype(c2.Owner) == "Union")
                        {
                            li.Add(c2.Owner);
                        }
                        if (c2.Owner.Category.Name == "Pipes")
                        {
                            li.Add(c2.Owner);
                        }
                    }

                }
            }

            return li;
        }
        /// <summary>
        /// Adds the neighbours of the last element to els and recurses until the last element has a
        /// single neighbour and is not the seed. For example, [P1] gains union U1, then gains P2
        /// through U1. If P2 has only U1 as a neighbour, [P1, U1, P2] is returned. If the stopping
        /// element is not a pipe, it is removed first.
        /// </summary>
        public static List<Element> AllEl(List<Element> els)
        {
            foreach (var v in GetNeighbourElements(els.Last()))
            {
                if (!els.Select(e => e.Id).ToList().Contains(v.Id))
                {
                    els.Add(v);
                }
            }
            if (els.Last().Category.Name == "Pipes" && GetNeighbourElements(els.Last()).Count == 1 && els.Last().Id != els.First().Id)
            {
                return els;
            }
            else if (els.Last().Category.Name != "Pipes" && GetNeighbourElements(els.Last()).Count == 1 && els.Last().Id != els.First().Id)
            {
                els.Remove(els.Last());
                return els;
            }
            else
            {
                return AllEl(els);
            }
        }

        public static List<Connector> GetConn(Element el)
        {
            List<Connector> con = new List<Connector>();
            try
            {
                // An element that is not an MEPCurve gives null here, and the resulting
                // NullReferenceException sends it to the family-instance branch. If that branch
                // also fails, the empty list is returned.
                con = (el as MEPCurve).ConnectorManager.Connectors.Cast<Connector>().ToList();
            }
            catch (Exception)
            {
                try
                {
                    con = (el as FamilyInstance).MEPModel.ConnectorManager.Connectors.Cast<Connector>().ToList();
                }
                catch (Exception)
                {
                }
            }

            return con;
        }
    }
}
