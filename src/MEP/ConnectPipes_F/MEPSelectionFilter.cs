/*
 * Makes a pick accept only elements whose category name is exactly "Pipes", and rejects every
 * reference passed to AllowReference.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace ObbeBex.MEP.ConnectPipes_F
{
    public class MEPSelectionFilter : ISelectionFilter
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
