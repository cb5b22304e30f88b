/*
 * Copies the reference level and level offset of one picked duct, pipe, conduit or cable tray onto
 * further curves that the user picks one at a time. The source values are read once, before the
 * loop, so every target receives the same level and offset. Each target gets its own transaction,
 * which is committed on success or rolled back after a warning. Pressing Esc at a target pick ends
 * the loop.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace ObbeBex.MEP.MatchCurve_F
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class MatchCurve : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uidoc = commandData.Application.ActiveUIDocument;
            Document doc = uidoc.Document;
            Result r = Result.Succeeded;
            try
            {
                var re1 = uidoc.Selection.PickObject(ObjectType.Element, new CurveSelectionFilter(), "Select Curve to Aquire Level & Offset From");

                // The cast throws if the picked element is not an MEPCurve, and the outer catch
                // then ends the command with nothing changed.
                MEPCurve mp1 = (MEPCurve)doc.GetElement(re1.ElementId);
                var level = mp1.ReferenceLevel;
                double offset = mp1.LevelOffset;

                while (true)
                {
                    try
                    {
                        // Because each pick takes a single element, each target is changed and
                        // committed before the next prompt appears.
                        var re = uidoc.Selection.PickObject(ObjectType.Element, new CurveSelectionFilter(), "Select Curve(s) to Change Level & Offset then Press (Esc) if Finished");

                        MEPCurve mp = (MEPCurve)doc.GetElement(re.ElementId);

                        using (Transaction t = new Transaction(doc, "Match Curve"))
                        {
                            t.Start();
                            try
                            {
                                // If the level or offset cannot be applied the error is shown
                                // and this curve's change is rolled back.
                                mp.ReferenceLevel = level;
                                mp.LevelOffset = offset;
                                r = Result.Succeeded;
                            }
                            catch (Exception w)
                            {
                                TaskDialog.Show("Warning", w.Message);
                                r = Result.Failed;
                            }
                            // r is reset to Succeeded when the loop ends, so Failed here only
                            // chooses rollback over commit and never reaches the caller.
                            if (r == Result.Failed) t.RollBack(); else t.Commit();
                        }
                    }
                    catch (Exception)
                    {
                        r = Result.Succeeded;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                r = Result.Succeeded;
            }
            return r;
        }

        public class CurveSelectionFilter : ISelectionFilter
        {

            public bool AllowElement(Element elem)
            {
                // Matching is done on the category's name text. A null category fails all four
                // comparisons, so the element is rejected.
                if (elem.Category?.Name == "Ducts" || elem.Category?.Name == "Pipes" || elem.Category?.Name == "Conduits" || elem.Category?.Name == "Cable Trays")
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
}
