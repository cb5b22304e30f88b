/*
 * Sets or clears the work-plane flip on family instances that the user picks by rectangle, and
 * repeats the pick until the user cancels one. A task dialog fixes the mode once for the whole
 * run: the first command link sets the flip and the second clears it. Each rectangle pick is
 * applied and committed in its own transaction, so earlier picks stay changed when a later pick is
 * cancelled. MEPSelectionFilter limits picking to family instances whose work plane can be
 * flipped.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Linq;

namespace ObbeBex.MEP.Fliper_F
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class Fliper : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uidoc = commandData.Application.ActiveUIDocument;
            Document doc = uidoc.Document;
            Result r = Result.Succeeded;
            try
            {
                TaskDialog sel = new TaskDialog("Selection for Flipper");
                sel.MainIcon = TaskDialogIcon.TaskDialogIconInformation;
                sel.MainInstruction = "Select What to Flip";
                sel.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Flip");
                sel.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Undo-Flip");

                // Closing the dialog without a choice cancels the command.
                TaskDialogResult res = sel.Show();
                if (res == TaskDialogResult.Cancel) return Result.Cancelled;

                // The loop has no exit condition of its own. It ends only when the pick or the
                // transaction throws, which includes pressing Esc during the rectangle pick, and
                // that path still reports Succeeded.
                while (true)
                {
                    try
                    {
                        var re = uidoc.Selection.PickElementsByRectangle(new MEPSelectionFilter(), "Plaese Select All Elements to Flip/Unflip then Press (Esc) if Finished").ToList();

                        using (Transaction t = new Transaction(doc, "Flipper)"))
                        {
                            t.Start();

                            if (res == TaskDialogResult.CommandLink1)
                            {
                                // A failure on one instance is swallowed, so the remaining picked
                                // elements are still set and the transaction still commits.
                                foreach (var fi in re)
                                {
                                    try
                                    {
                                        (fi as FamilyInstance).IsWorkPlaneFlipped = true;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }

                            if (res == TaskDialogResult.CommandLink2)
                            {
                                foreach (var fi in re)
                                {
                                    try
                                    {
                                        (fi as FamilyInstance).IsWorkPlaneFlipped = false;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                            t.Commit();
                            r = Result.Succeeded;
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
    }

    public class MEPSelectionFilter : ISelectionFilter
    {
        /// <summary>
        /// Accepts only family instances that report CanFlipWorkPlane, so the setter in Execute
        /// normally receives only elements that allow the flip. Everything else, including elements
        /// that are not family instances, is rejected.
        /// </summary>
        public bool AllowElement(Element elem)
        {
            if (!(elem is FamilyInstance))
            {
                return false;
            }
            else
            {
                if ((elem as FamilyInstance).CanFlipWorkPlane)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returning false rejects every sub-element reference, so only whole elements can be
        /// picked.
        /// </summary>
        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }
}
