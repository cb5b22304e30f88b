/*
 * Revit external event handler that, when raised, creates a new ThreeDSB and passes it the
 * UIApplication to execute.
 */
using Autodesk.Revit.UI;
using System.Windows.Forms;
using OfficeOpenXml;

using autodesk = Autodesk.Revit.DB;

namespace ObbeBex.VALRALIN.ElSelection_F
{
    #region Overrides
    // External event for 3Dsection box

    public class SectionBoxEventHandler : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            ThreeDSB d = new ThreeDSB();
            d.Execute(app);
        }

        /// <summary>
        /// Name Revit reports for this external event.
        /// </summary>
        public string GetName() { return "Create3DSectionBox"; }
    }

    #endregion
}
