/*
 * Answers Revit's conflict prompt when a cloud model is opened, choosing from a static flag that
 * every instance shares.
 */
using Autodesk.Revit.DB;

namespace ObbeBex.VALRALIN
{
    public class CallBack : IOpenFromCloudCallback
    {
        #region Properties
        public static bool Res { get; set; }
        #endregion Properties

        #region Methods
        public OpenConflictResult OnOpenConflict(OpenConflictScenario scenario)
        {
            // True discards local edits and opens the latest cloud version; false keeps the local
            // changes.
            if (Res)
            {
                return OpenConflictResult.DiscardLocalChangesAndOpenLatestVersion;
            }
            else
            {
                return OpenConflictResult.KeepLocalChanges;
            }
        }
        #endregion Methods

    }

}
