using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;

namespace ObbeBex.CR.LinkEID_F
{
    /// <summary>
    /// Copies the id of a picked linked element, in the linked document, to the clipboard.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class LinkEID : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;
            try
            {
                var re = uiDoc.Selection.PickObject(ObjectType.LinkedElement, "Select Linked Element to get it's ID");
                string id = re.LinkedElementId.IntegerValue.ToString();
                System.Windows.Forms.Clipboard.SetText(id);
                TaskDialog.Show("Element ID", "Element ID " + id + " is copied to clipboard");
            }
            catch (Exception)
            {
                // Esc at the pick ends the command with nothing copied.
            }
            return Result.Succeeded;
        }
    }
}
