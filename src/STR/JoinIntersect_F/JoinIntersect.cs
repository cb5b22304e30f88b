/*
 * Lets the user drag a selection rectangle over walls, floors, ceilings, columns, foundations and
 * framing, then joins the geometry of every selected pair whose enlarged bounding boxes overlap
 * and that is not already joined. The SelectionFilter class limits what the rectangle picks by
 * category name. Execute runs all joins inside one transaction and then reports how many
 * succeeded. Floor pairs are ordered by their Thickness parameter before joining, while any other
 * pair is joined in index order.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;

namespace ObbeBex.STR.JoinIntersect_F
{
    /// <summary>
    /// External command entry point invoked from the Revit interface
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class JoinIntersect : IExternalCommand
    {
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            UIDocument uidoc = commandData.Application.ActiveUIDocument;
            Autodesk.Revit.DB.Document doc = uidoc.Document;
            Autodesk.Revit.UI.Result result = new Autodesk.Revit.UI.Result();
            try
            {
                SelectionFilter filter = new SelectionFilter();
                // PickElementsByRectangle returns only elements for which
                // SelectionFilter.AllowElement returned true, so the loops below see just the
                // listed categories.
                IList<Element> selected = uidoc.Selection.PickElementsByRectangle(filter, "Please Select All Elements required for Join");
                int joinCount = 0;
                // All joins share a single transaction, so they are committed together and undone
                // as one step.
                using (Autodesk.Revit.DB.Transaction t = new Autodesk.Revit.DB.Transaction(doc, "Join"))
                {
                    t.Start();
                    for (int i = 0; i < selected.Count; i++)
                    {
                        // Both bounding-box corners are widened by 0.01 internal feet so that
                        // elements that only touch still pass the intersect filter.
                        // get_BoundingBox can return null for an element with no box in the active
                        // view; such an element is passed over.
                        if (selected[i].get_BoundingBox(doc.ActiveView) == null) continue;
                        XYZ min = selected[i].get_BoundingBox(doc.ActiveView).Min - new XYZ(0.01, 0.01, 0.01);
                        XYZ max = selected[i].get_BoundingBox(doc.ActiveView).Max + new XYZ(0.01, 0.01, 0.01);
                        BoundingBoxIntersectsFilter boxFilter = new BoundingBoxIntersectsFilter(new Outline(min, max));
                        // Only indices f greater than i are joined, so each unordered pair is
                        // tried once; with three elements the pairs are (0,1), (0,2) and (1,2).
                        // The box filter is built from element i and tested against element f.
                        for (int f = 0; f < selected.Count; f++)
                        {
                            if (f > i && !JoinGeometryUtils.AreElementsJoined(doc, selected[i], selected[f])
                                && boxFilter.PassesFilter(selected[f]))
                            {
                                try
                                {
                                    if (selected[i].Category.Name == "Floors" && (selected[f].Category.Name == "Floors"))
                                    {
                                        var thick1 = selected[i].LookupParameter("Thickness").AsDouble();
                                        var thick2 = selected[f].LookupParameter("Thickness").AsDouble();
                                        // The thinner floor is passed first. With thick1 0.8 and
                                        // thick2 0.5 the call is JoinGeometry(f, i), and with
                                        // thick1 0.5 and thick2 0.8 it is JoinGeometry(i, f).
                                        // Equal thicknesses also take the else branch, with i
                                        // first.
                                        if (thick1 > thick2)
                                        {
                                            JoinGeometryUtils.JoinGeometry(doc, selected[f], selected[i]);
                                            joinCount = joinCount + 1;
                                        }
                                        else
                                        {
                                            JoinGeometryUtils.JoinGeometry(doc, selected[i], selected[f]);
                                            joinCount = joinCount + 1;
                                        }
                                    }
                                    else
                                    {
                                        // Pairs that are not both floors are joined with the
                                        // lower-index element passed first.
                                        JoinGeometryUtils.JoinGeometry(doc, selected[i], selected[f]);
                                        joinCount = joinCount + 1;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                    t.Commit();
                    // joinCount counts only the joins that did not throw.
                    result = Autodesk.Revit.UI.Result.Succeeded; TaskDialog.Show("Joints", string.Format("Number of Joints Done is {0}", joinCount));
                }
            }
            catch (Exception)
            {
                result = Autodesk.Revit.UI.Result.Succeeded;
            }
            return result;
        }
    }
    public class SelectionFilter : ISelectionFilter
    {
        /// <summary>
        /// Accepts an element only when its category name matches one of seven fixed names; the
        /// string comparison is exact and case sensitive, so any other text is rejected.
        /// </summary>
        public bool AllowElement(Element elem)
        {
            bool ST = false;
            if (elem.Category.Name == "Walls" || elem.Category.Name == "Floors" || elem.Category.Name == "Ceilings" || elem.Category.Name == "Columns" || elem.Category.Name == "Structural Columns" || elem.Category.Name == "Structural Foundations" || elem.Category.Name == "Structural Framing")
            {
                ST = true;
            }
            return ST;
        }
        /// <summary>
        /// Returning false here rejects every sub-element reference, so picking works on whole
        /// elements only.
        /// </summary>
        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }
}
