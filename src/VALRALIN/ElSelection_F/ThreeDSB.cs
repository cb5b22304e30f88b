using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ObbeBex.VALRALIN.ElSelection_F
{
    /// <summary>
    /// Puts ViewSelect's bounding box as section box on a new isometric 3D view ("New 3D"), which
    /// then becomes active, or on the active 3D view ("3D").
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ThreeDSB : IExternalCommand
    {
        public static string Val { get; set; }
        public UIApplication app { get; set; }
        public UIDocument uidoc { get; set; }
        public static Document doc { get; set; }
        public Result r { get; set; }
        public ThreeDSB() { }
        public ThreeDSB(UIApplication uiapp)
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
            ThreeDSB cmd = new ThreeDSB(uiapp);
            return cmd.Operation();
        }
        public Result Operation()
        {
            View3D view = null;
            using (Transaction t = new Transaction(doc, "3D Section Box"))
            {
                t.Start();
                if (Val == "New 3D")
                {
                    view = View3D.CreateIsometric(doc, ViewSelect.ViewFamilyTypeId);
                    view.SetSectionBox(ViewSelect.BoundingBox);
                }
                else if (Val == "3D" && doc.ActiveView is View3D)
                {
                    (doc.ActiveView as View3D).SetSectionBox(ViewSelect.BoundingBox);
                }
                t.Commit();
                r = Result.Succeeded;
            }
            // The active view can only change once the transaction is closed.
            if (view != null)
            {
                uidoc.ActiveView = view;
            }
            return r;
        }
    }
}
