using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;

namespace ObbeBex.CR.OrientV_F
{
    /// <summary>
    /// Turns the active 3D view to look at the picked face along its normal.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class OrientV : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;
            Document doc = uiDoc.Document;
            View3D view = doc.ActiveView as View3D;
            if (view == null)
            {
                TaskDialog.Show("Orient View", "Open 3D View as Active View First");
                return Result.Cancelled;
            }
            try
            {
                var re = uiDoc.Selection.PickObject(ObjectType.Face, "Select the face of required direction of orientation");
                PlanarFace face = doc.GetElement(re).GetGeometryObjectFromReference(re) as PlanarFace;
                XYZ normal = face.FaceNormal;
                // The eye keeps its distance from the face; up is the vertical, or north when the
                // face itself is horizontal.
                XYZ eye = face.Origin + normal * face.Origin.DistanceTo(view.GetOrientation().EyePosition);
                XYZ up = Math.Abs(normal.Z) > 0.99 ? XYZ.BasisY : (XYZ.BasisZ - normal * normal.Z).Normalize();
                using (Transaction t = new Transaction(doc, "Orient View"))
                {
                    t.Start();
                    view.SetOrientation(new ViewOrientation3D(eye, up, normal.Negate()));
                    t.Commit();
                }
            }
            catch (Exception)
            {
                // Esc at the pick leaves the view as it was.
            }
            return Result.Succeeded;
        }
    }
}
