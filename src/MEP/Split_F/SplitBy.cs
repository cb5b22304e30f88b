/*
 * Cuts a straight pipe into pieces of a set length, joins each cut with a union fitting, then
 * moves the unions along the run to adjust piece lengths. CutCurves breaks the pipe and places the
 * union, recursing while length remains, then passes the chain gathered by AllEl to MoveUNM. AllEl
 * and the direction and neighbour helpers walk connectors through GetConn, and treat only pipes
 * and union fittings as links in the chain. Lengths are read from the Length parameter in feet and
 * multiplied by 304.8, so pipe and spool are compared as millimetres.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI;

namespace ObbeBex.MEP.Split_F
{
    class SplitBy
    {
        /// <summary>
        /// el must be a pipe with a line location; pipe is the piece length to cut off and spool
        /// the length MoveUNM works toward, both in millimetres.
        /// </summary>
        public static void CutCurves(Document doc, Element el, double pipe, double spool)
        {
            // Rounding to 0.1 mm means a pipe of 1000.04 mm with pipe 1000 gives 1000.0 and is not
            // cut.
            double MCL = Math.Round(el.LookupParameter("Length").AsDouble() * 304.8, 1);
            var p0 = (el.Location as LocationCurve).Curve.GetEndPoint(0);
            var p1 = (el.Location as LocationCurve).Curve.GetEndPoint(1) - p0;

            if (MCL > pipe)
            {
                // Scaling the start-to-end vector by pipe / MCL puts the break pipe millimetres
                // from the start: for a 3000 mm pipe and pipe 1000, np lies one third of the way
                // along.
                var trans = Transform.CreateTranslation(p1 * (pipe / MCL));
                var np = trans.OfPoint(p0);

                // BreakCurve returns the id of the new piece, and el keeps the other part, so
                // later steps use both ids.
                var U1Id = PlumbingUtils.BreakCurve(doc, el.Id, np);
                Element U1 = doc.GetElement(U1Id);
                int id = 0;

                foreach (Connector CoA in GetConn(el))
                {
                    foreach (Connector CoB in GetConn(U1))
                    {
                        // The two pieces' connectors meet at the break point, and a union is
                        // placed there. If it fails, id stays 0 and this run is neither split
                        // further nor moved.
                        if (CoA.Origin.IsAlmostEqualTo(CoB.Origin))
                        {
                            try
                            {
                                id = doc.Create.NewUnionFitting(CoA, CoB).Id.IntegerValue;
                            }
                            catch (Exception) { }
                        }
                    }
                }

                if (id > 0)
                {
                    var CLA = el.LookupParameter("Length").AsDouble() * 304.8;
                    var CLB = U1.LookupParameter("Length").AsDouble() * 304.8;
                    // CLA + CLB is the length before this cut, so another cut is made on el while
                    // it exceeds one piece plus a spool.
                    if (CLA + CLB > pipe + spool)
                    {
                        CutCurves(doc, el, pipe, spool);
                    }
                    // This runs after the recursive call returns, so each level moves the unions
                    // of the chain that starts at el.
                    MoveUNM(doc, AllEl(new List<Element>() { el }), pipe, spool);
                }
            }

        }
        /// <summary>
        /// A failed cast gives null and the member access throws, so control falls through to the
        /// fitting case. An element with neither kind of connector manager yields an empty list.
        /// </summary>
        public static List<Connector> GetConn(Element el)
        {
            var conL = new List<Connector>();
            try
            {
                foreach (Connector con in (el as MEPCurve).ConnectorManager.Connectors)
                {
                    conL.Add(con);
                }
            }
            catch (Exception)
            {
                try
                {
                    foreach (Connector con in (el as FamilyInstance).MEPModel.ConnectorManager.Connectors)
                    {
                        conL.Add(con);
                    }
                }
                catch (Exception) { }
            }
            return conL;
        }
        // -----------------------

        public static string Parttype(Element el)
        {
            // Throws for anything that is not a family instance with a mechanical fitting model,
            // which is why callers test the category first.
            return ((el as FamilyInstance).MEPModel as MechanicalFitting).PartType.ToString();
        }
        // -----------------------


        // -----------------------
        public static XYZ GetSplitDirection(Element el)
        {
            // Finds the end of el nearest an attached union and returns the unit vector from the
            // other end toward it. If unions sit at both ends, the last one found decides. A pipe
            // from (0,0,0) to (10,0,0) with its union at x = 10 gives (1,0,0).
            var p0 = (el.Location as LocationCurve).Curve.GetEndPoint(0);
            var p1 = (el.Location as LocationCurve).Curve.GetEndPoint(1);
            var xyn = new XYZ();
            foreach (Connector cm in GetConn(el))
            {
                foreach (Connector ch in cm.AllRefs)
                {
                    if (ch.Owner.Id != cm.Owner.Id && ch.Shape == ConnectorProfileType.Round)
                    {

                        // The category test comes first so that Parttype, which throws on pipes,
                        // is reached only for fittings.
                        if (ch.Owner.Category.Name == "Pipe Fittings" &&
                            Parttype(ch.Owner) == "Union")
                        {
                            if (ch.Origin.DistanceTo(p1) <
                                ch.Origin.DistanceTo(p0))
                            {
                                xyn = p1;
                            }
                            else
                            {
                                xyn = p0;
                            }
                        }
                    }
                }
            }
            var q1 = new XYZ();
            if (xyn == p1)
            {
                q1 = p0;
            }
            else
            {
                q1 = p1;
            }
            return (xyn - q1).Normalize();
        }
        // -----------------------

        public static List<Element> GetNeighbourElements(Element el)
        {
            // Other fitting types are left out, so a walk through AllEl stops at any fitting that
            // is not a union.
            var nex = new List<Element>();
            foreach (Connector cm in GetConn(el))
            {
                foreach (Connector ch in cm.AllRefs)
                {
                    if (ch.Owner.Id != cm.Owner.Id && ch.Shape == ConnectorProfileType.Round)
                    {
                        if (ch.Owner.Category.Name == "Pipe Fittings" && Parttype(ch.Owner) == "Union")
                        {
                            nex.Add(ch.Owner);
                        }
                        if (ch.Owner.Category.Name == "Pipes")
                        {
                            nex.Add(ch.Owner);
                        }
                    }
                }
            }
            return nex;
        }
        // -----------------------

        public static List<Element> AllEl(List<Element> els)
        {
            // Walks the chain from the last element, appending neighbours not yet listed. It stops
            // on a pipe with one neighbour, or on a union with one neighbour, which is then
            // dropped so the list ends on a pipe, or when no new neighbour is found.
            int count = els.Count;
            // Only the last element's neighbours are scanned. Starting from [A], where A's only
            // neighbour is union U, U is added; U adds pipe B; if B's only neighbour is U, [A, U,
            // B] is returned.
            foreach (Element el in GetNeighbourElements(els.Last()))
            {
                if (!els.Select(e => e.Id).ToList().Contains(el.Id))
                {
                    els.Add(el);
                }
            }
            if (els.Count == count)
            {
                return els;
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
        // ------------------------

        public static void MoveUNM(Document doc, List<Element> els, double pipe, double spool)
        {
            // With the alternating list from AllEl, fi[i] is the union between pl[i] and pl[i +
            // 1].
            List<Element> pl = els.Where(e => e.Category.Name == "Pipes").ToList();
            List<Element> fi = els.Where(e => e.Category.Name != "Pipes").ToList();
            XYZ v = GetSplitDirection(pl[0]);

            foreach (Element el in pl)
            {
                double CL = el.LookupParameter("Length").AsDouble();
                double MCL = Math.Round(CL * 304.8, 1);
                // This is the move that makes the piece spool long. A 3000 mm piece with spool
                // 1000 gives (1000 - 3000) / 304.8 ≈ -6.56 ft along v.
                double offset = spool / 304.8 - CL;
                XYZ voff = v * offset;


                int i = pl.IndexOf(el);
                // Each piece but the last moves its following union. For the last piece, every
                // element except the chain's two ends is moved the opposite way by that piece's
                // offset.
                if (i < pl.Count - 1)
                {
                    ElementTransformUtils.MoveElement(doc, fi[i].Id, voff);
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
            foreach (Element el in pl)
            {
                double CL = el.LookupParameter("Length").AsDouble();
                double MCL = Math.Round(CL * 304.8, 1);
                // The second pass aims at the piece length instead of the spool length, and moves
                // only unions after pieces still longer than pipe.
                double offset = pipe / 304.8 - CL;
                XYZ voff = v * offset;

                int i = pl.IndexOf(el);
                if (i < pl.Count - 1 && MCL > pipe)
                {
                    ElementTransformUtils.MoveElement(doc, fi[i].Id, voff);
                }
            }


        }
        // ------------

        public static void DelUNM(Document doc, List<Element> els, double spool)
        {
            // Each non-pipe is deleted when a neighbour's length, rounded to whole millimetres,
            // equals spool; a 999.6 mm piece matches spool 1000.
            List<Element> fi = els.Where(e => e.Category.Name != "Pipes").ToList();
            List<int> fi2 = new List<int>();
            foreach (Element fb in fi)
            {
                if (GetNeighbourElements(fb).Any(p => Math.Round(p.LookupParameter("Length").AsDouble() * 304.8) == spool))
                {
                    fi2.Add(fb.Id.IntegerValue);
                }
            }
            // Ids are gathered before any delete, so removing one fitting does not change
            // neighbour lookups for the others.
            foreach (int id in fi2)
            {
                doc.Delete(new ElementId(id));
            }
        }

        /// <summary>
        /// Lets a pick accept pipe elements and never a sub-element reference.
        /// </summary>
        public class PSelectionFilter : ISelectionFilter
        {
            public bool AllowElement(Element elem)
            {
                if (elem.Category.Name == "Pipes")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            public bool AllowReference(Reference reference, XYZ position)
            {
                return false;
            }
        }
    }
}
