using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;

namespace ObbeBex.CR.RotateSB_F
{
    /// <summary>
    /// Turns the section box of the active 3D view about the vertical axis through its centre so
    /// that its side faces the direction of the picked face.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class RotateSB : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;
            Document doc = uiDoc.Document;
            View3D view = doc.ActiveView as View3D;
            if (view == null || !view.IsSectionBoxActive)
            {
                TaskDialog.Show("Rotate SB", "Open 3D View with Section Box as Active View First");
                return Result.Cancelled;
            }
            try
            {
                var re = uiDoc.Selection.PickObject(ObjectType.Face, "Select the face of required direction");
                XYZ normal = (doc.GetElement(re).GetGeometryObjectFromReference(re) as PlanarFace).FaceNormal;
                BoundingBoxXYZ box = view.GetSectionBox();
                XYZ center = box.Transform.OfPoint((box.Min + box.Max) / 2);
                XYZ side = box.Transform.BasisX;
                // Only the plan directions count, the box turns about the vertical axis.
                double angle = Math.Atan2(normal.Y, normal.X) - Math.Atan2(side.Y, side.X);
                box.Transform = Transform.CreateRotationAtPoint(XYZ.BasisZ, angle, center).Multiply(box.Transform);
                using (Transaction t = new Transaction(doc, "Rotate Section Box"))
                {
                    t.Start();
                    view.SetSectionBox(box);
                    t.Commit();
                }
            }
            catch (Exception)
            {
                // Esc at the pick leaves the section box as it was.
            }
            return Result.Succeeded;
        }
    }
}
