/*
 * Sizes a fire sprinkler pipe network from one picked pipe. The user picks a pipe with one unused
 * connector and chooses a hazard class, and the pipes and fittings in the reached sections get a
 * diameter from that class's table. FFNode builds a tree of MEP sections by walking out from the
 * picked pipe's section, through tees or, where a section has no tee, through reducers, with
 * sprinkler ends as leaves. Numerate stores on each node the number of sprinkler ends beneath it.
 * Execute groups nodes by that number, maps each number to a diameter and writes the diameters in
 * one transaction.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using System.Linq;
using System.Collections.Generic;
using static System.Net.Mime.MediaTypeNames;
using GeometryObject = Autodesk.Revit.DB.GeometryObject;
using Autodesk.Revit.ApplicationServices;
using Options = Autodesk.Revit.DB.Options;
using Autodesk.Revit.DB.Structure;
using System.Data;
using System.Windows.Forms;

namespace ObbeBex.MEP.FF_F
{
    [TransactionAttribute(TransactionMode.Manual)]
    public class FF : IExternalCommand
    {
        /// <summary>
        /// Every path that returns gives Succeeded. The model is left unchanged when the picked
        /// pipe lacks exactly one unused connector, when the dialog is cancelled, or when no
        /// section holds the pipe.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            UIDocument rvt_uidoc = commandData.Application.ActiveUIDocument;
            Autodesk.Revit.DB.Document doc = rvt_uidoc.Document;
            Result res = Result.Succeeded;
            Reference r1 = rvt_uidoc.Selection.PickObject(ObjectType.Element, new PipeSelectionFilter(), "Please Select First Pipe with one side disconnected");
            Element el = doc.GetElement(r1.ElementId);
            // Only a pipe with exactly one unused connector is processed; any other count skips
            // all work.
            if ((el as MEPCurve).ConnectorManager.UnusedConnectors.Size == 1)
            {
                Dictionary<int, int> dict = new Dictionary<int, int>();

                // Each table maps a sprinkler count to a nominal diameter in millimetres. A count
                // takes the first entry, in enumeration order, whose key is at least that count,
                // which is why the keys are listed in ascending order.
                Dictionary<int, int> dictLight = new Dictionary<int, int>()
                {
                    { 2, 25 },
                    { 3, 32 },
                    { 5, 40 },
                    { 10, 50 },
                    { 30, 65 },
                    { 60, 80 },
                    { 100, 100 }
                };
                Dictionary<int, int> dictOrdinaryClose = new Dictionary<int, int>()
                {
                    { 2, 25 },
                    { 3, 32 },
                    { 5, 40 },
                    { 10, 50 },
                    { 20, 65 },
                    { 40, 80 },
                    { 100, 100 },
                    { 160, 125 },
                    { 275, 150 }
                };

                Dictionary<int, int> dictOrdinaryWide = new Dictionary<int, int>()
                {
                    { 2, 25 },
                    { 3, 32 },
                    { 5, 40 },
                    { 10, 50 },
                    { 15, 65 },
                    { 30, 80 },
                    { 100, 100 },
                    { 160, 125 },
                    { 275, 150 }
                };

                Dictionary<int, int> dictExtra = new Dictionary<int, int>()
                {
                    { 1, 25 },
                    { 2, 32 },
                    { 5, 40 },
                    { 8, 50 },
                    { 15, 65 },
                    { 27, 80 },
                    { 55, 100 },
                    { 90, 125 },
                    { 150, 150 }
                };

                TaskDialog dialog = new TaskDialog("Select Hazard")
                {
                    MainInstruction = "Select Hazard for Sizing",
                    MainIcon = TaskDialogIcon.TaskDialogIconInformation
                };

                dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Light Hazard");
                dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Ordinary Hazard Dist<=3.7m");
                dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink3, "Ordinary Hazard Dist>3.7m");
                dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink4, "Extra Hazard");

                TaskDialogResult result = dialog.Show();

                if (result == TaskDialogResult.CommandLink1)
                {
                    dict = dictLight;
                }

                if (result == TaskDialogResult.CommandLink2)
                {
                    dict = dictOrdinaryClose;
                }

                if (result == TaskDialogResult.CommandLink3)
                {
                    dict = dictOrdinaryWide;
                }

                if (result == TaskDialogResult.CommandLink4)
                {
                    dict = dictExtra;
                }

                if (result != TaskDialogResult.Cancel)
                {
                    // Every section of the picked pipe's system is gathered up front, because
                    // FFNode looks up a neighbour's section in this list.
                    List<MEPSection> secL = new List<MEPSection>();
                    MEPSystem pipe_mep = (el as MEPCurve).MEPSystem;
                    for (int i = 0; i < pipe_mep.SectionsCount; i++)
                        secL.Add(pipe_mep.GetSectionByIndex(i));

                    // Candidate diameters come only from the picked pipe's segment, and the same
                    // list serves every pipe and fitting that is resized.
                    var sizes = (el as Pipe).PipeSegment.GetSizes().ToList();

                    // Ids are compared as integers to find the section holding the picked pipe,
                    // and this section becomes the root of the tree.
                    MEPSection mepSec = secL.Where(x => x.GetElementIds().Select(z => z.IntegerValue).Contains(el.Id.IntegerValue)).FirstOrDefault();

                    if (mepSec != null)
                    {
                        FFNode nod = new FFNode(secL, mepSec, el);
                        List<FFNode> ffNodes = new List<FFNode>();
                        Numerate(nod, ffNodes);

                        // Nodes are grouped by their count and taken in ascending order, and each
                        // group yields the sections of its nodes. A leaf that is not a sprinkler
                        // keeps count 0 and so takes the table's first entry.
                        var groups = ffNodes.GroupBy(x => x.Counter).Select(x => new { numb = x.Key, pars = x.Select(y => y.Parent) }).OrderBy(x => x.numb);

                        using (Transaction t = new Transaction(doc, "Fire Size"))
                        {
                            t.Start();
                            foreach (var item in groups)
                            {
                                // Example with the Light table: a count of 4 first meets key 5 and
                                // gets 40 mm, and a count of 0 gets 25 mm. A count of 150 exceeds
                                // every key and falls back to the last value, 100 mm.
                                int sched = dict.Where(x => x.Key >= item.numb).Count() == 0 ?
                                    dict.Last().Value : dict.Where(x => x.Key >= item.numb).First().Value;

                                // Dividing by 304.8 turns millimetres into feet, Revit's internal
                                // length unit, and the segment size with the closest nominal
                                // diameter wins. For example, 40 mm is about 0.131 ft.
                                double size = sizes.OrderBy(x => Math.Abs(x.NominalDiameter - (sched / 304.8))).FirstOrDefault().NominalDiameter;

                                foreach (MEPSection mepS in item.pars)
                                {
                                    foreach (Element elm in mepS.GetElementIds().Select(x => doc.GetElement(x)).ToList())
                                    {
                                        // An exception on one element is caught and ignored, so
                                        // the loop moves on to the next element.
                                        try
                                        {
                                            if (elm.Category.Name == "Pipes")
                                            {
                                                elm.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM).Set(size);
                                            }

                                            if (elm.Category.Name == "Pipe Fittings")
                                            {
                                                // A fitting is sized through its connectors, and
                                                // each connector's radius is set to half the chosen
                                                // diameter.
                                                GetConn(elm).ForEach(x => { x.Radius = size / 2; });
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }

                                    }
                                }
                            }
                            t.Commit();
                            res = Result.Succeeded;
                        }

                    }

                }

            }


            return res;
        }

        /// <summary>
        /// Walks the tree depth first, storing Numers on each node that has children and adding
        /// nodes to fflist. Leaves keep the Counter they were given at construction. The recursive
        /// call adds a child with children a second time, so its section appears twice in the same
        /// group and gets the same size both times.
        /// </summary>
        public void Numerate(FFNode ff, List<FFNode> fflist)
        {
            ff.Counter = Numers(ff);
            fflist.Add(ff);
            foreach (FFNode fF in ff.ChildNodes)
            {
                fflist.Add(fF);
                if (fF.ChildNodes.Count != 0)
                {
                    fF.Counter = Numers(fF);
                    Numerate(fF, fflist);
                }
            }
        }

        /// <summary>
        /// Counts the sprinkler ends below a node. A child with no children adds its own count, 1
        /// for a sprinkler and 0 for an open end, and a child with children adds its own total.
        /// For example, two sprinkler ends plus a branch serving three ends gives 5.
        /// </summary>
        public int Numers(FFNode ff)
        {
            int q = 0;
            foreach (FFNode fF in ff.ChildNodes)
            {
                // The total is computed again rather than read from Counter, because Numerate
                // calls this on a node before it sets the Counter of that node's children.
                if (fF.ChildNodes.Count != 0)
                {
                    q = q + Numers(fF);
                }
                else
                {
                    q = q + fF.Counter;
                }
            }
            return q;
        }

        /// <summary>
        /// Reads connectors from a pipe or other MEPCurve, and otherwise from a family instance's
        /// MEP model. A cast that fails leaves a null that throws and is caught, and an element
        /// matching neither case yields an empty list.
        /// </summary>
        public List<Connector> GetConn(Element el)
        {
            List<Connector> cons = new List<Connector>();
            try
            {
                cons = (el as MEPCurve).ConnectorManager.Connectors.Cast<Connector>().ToList();
            }
            catch (Exception)
            {

                try
                {
                    cons = (el as FamilyInstance).MEPModel.ConnectorManager.Connectors.Cast<Connector>().ToList();
                }
                catch (Exception)
                {

                }
            }
            return cons;

        }

    }

    /// <summary>
    /// Stands for one MEP section in the tree built from the picked pipe. The constructor recurses,
    /// so building the root builds the whole subtree.
    /// </summary>
    public class FFNode
    {

        /// <summary>
        /// Set to 1 for a sprinkler leaf; it stays 0 for any other leaf, and Numerate sets it for
        /// nodes with children.
        /// </summary>
        public int Counter { get; set; }
        public MEPSection Parent { get; set; }
        /// <summary>
        /// Holds the sections reached past this section's tee or reducer; an empty list makes this
        /// node a leaf.
        /// </summary>
        public List<FFNode> ChildNodes { get; set; }

        public FFNode()
        {
            ChildNodes = new List<FFNode>();
        }

        /// <summary>
        /// el is the element the walk came from: the picked pipe for the root, or the tee or
        /// reducer of the parent section for a child. It is excluded both when choosing this
        /// section's branching element and when following neighbours.
        /// </summary>
        public FFNode(List<MEPSection> secs, MEPSection par, Element el)
        {
            ChildNodes = new List<FFNode>();
            Parent = par;
            List<ElementId> elsid = Parent.GetElementIds().ToList();
            List<Element> els = elsid.Select(x => el.Document.GetElement(x)).ToList();


            //1st Case finding Tee

            List<Element> sprt = els.Where(x => GetConn(x).Count > 2).ToList();

            // An element with more than two connectors, such as a tee, marks a branch, and only
            // the first such element other than el is followed.
            if (sprt.Count > 0)
            {
                Element Tee = sprt.Where(x => x.Id.IntegerValue != el.Id.IntegerValue).FirstOrDefault();
                if (Tee != null)
                {
                    // Only neighbours outside this section, other than the element the walk came
                    // from, are followed, so the walk does not step back into this section or
                    // the parent one.
                    List<Element> nextes = GetConn(Tee).Select(x => NexEl(x)).Where(x => x != null).Where(x => !elsid.Select(y => y.IntegerValue).Contains(x.Id.IntegerValue) && x.Id.IntegerValue != el.Id.IntegerValue).ToList();

                    foreach (Element el2 in nextes)
                    {

                        // The neighbour's own section becomes the candidate child.
                        MEPSection mepS = secs.Where(x => x.GetElementIds().Select(z => z.IntegerValue).Contains(el2.Id.IntegerValue)).FirstOrDefault();

                        // An element with a single connector ends the section. If it is a
                        // sprinkler, the child is a leaf with count 1; if it is some other
                        // one-connector element, no child is added. If the section has no such
                        // end, the child is built by recursion and explores further.
                        Element elem = mepS.GetElementIds().Select(x => Tee.Document.GetElement(x)).Where(x => GetConn(x).Count == 1).FirstOrDefault();

                        if (elem != null)
                        {
                            if (elem.Category.Name == "Sprinklers")
                            {
                                FFNode child = new FFNode(secs, mepS, Tee);
                                child.Counter = 1;
                                ChildNodes.Add(child);
                            }

                        }
                        else
                        {
                            FFNode child = new FFNode(secs, mepS, Tee);
                            ChildNodes.Add(child);
                        }


                    }

                }

            }
            else
            {
                // With no tee, a reducer is searched for instead: an element whose connectors do
                // not all share one radius. The walk past it follows the same rules as the tee
                // case above.
                Element Reds = els.Where(x => GetConn(x).Select(z => z.Radius).Distinct().Count() != 1).FirstOrDefault();

                if (Reds != null)
                {
                    List<Element> nextes = GetConn(Reds).Select(x => NexEl(x)).Where(x => x != null).Where(x => !elsid.Select(y => y.IntegerValue).Contains(x.Id.IntegerValue) && x.Id.IntegerValue != el.Id.IntegerValue).ToList();

                    foreach (Element el2 in nextes)
                    {

                        MEPSection mepS = secs.Where(x => x.GetElementIds().Select(z => z.IntegerValue).Contains(el2.Id.IntegerValue)).FirstOrDefault();

                        Element elem = mepS.GetElementIds().Select(x => Reds.Document.GetElement(x)).Where(x => GetConn(x).Count == 1).FirstOrDefault();

                        if (elem != null)
                        {
                            if (elem.Category.Name == "Sprinklers")
                            {
                                FFNode child = new FFNode(secs, mepS, Reds);
                                child.Counter = 1;
                                ChildNodes.Add(child);
                            }

                        }
                        else
                        {
                            FFNode child = new FFNode(secs, mepS, Reds);
                            ChildNodes.Add(child);
                        }


                    }
                }
            }
        }

        /// <summary>
        /// Works the same way as the command's GetConn and returns an empty list for an element
        /// whose connectors cannot be reached.
        /// </summary>
        public List<Connector> GetConn(Element el)
        {
            List<Connector> cons = new List<Connector>();
            try
            {
                cons = (el as MEPCurve).ConnectorManager.Connectors.Cast<Connector>().ToList();
            }
            catch (Exception)
            {

                try
                {
                    cons = (el as FamilyInstance).MEPModel.ConnectorManager.Connectors.Cast<Connector>().ToList();
                }
                catch (Exception)
                {

                }
            }
            return cons;

        }

        /// <summary>
        /// Returns the element joined to this connector, skipping the connector's own element and
        /// any connection that is not round. If several qualify, the last one seen is kept, and
        /// null means nothing qualifies.
        /// </summary>
        public Element NexEl(Connector con)
        {
            Element nextEl = null;
            foreach (Connector connected in con.AllRefs)
            {
                if (connected.Owner != con.Owner && connected.Shape == ConnectorProfileType.Round)
                {
                    nextEl = connected.Owner;
                }
            }
            return nextEl;
        }
    }

    /// <summary>
    /// Limits PickObject to elements whose category name is Pipes.
    /// </summary>
    public class PipeSelectionFilter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            if (elem.Category.Name == "Pipes")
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
