/*
 * Shows an informational task dialog with three command links when the command runs, and acts on
 * whichever link the user picks. The first two links hand a URI to the operating system's default
 * handler through Process.Start, and the third puts a fixed text on the Windows clipboard. No
 * model data is read or changed, so the manual transaction mode declared on the class never opens
 * a transaction.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;

namespace ObbeBex
{
    /// <summary>
    /// External command entry point invoked from the Revit interface
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ID : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Result result = new Result();
            try
            {
                TaskDialog about = new TaskDialog("Created By");
                about.MainInstruction = "This Effort is just to help";
                about.MainContent = "These group of addins were created while learning to create them. Also, they are very helpful for my work productivity and i use them on daily basis. So, I thougt why not to share them and I will learn more from the comments and I can update them. Moreover, I get more skilled while helping others, My Infos are Linked down there";
                about.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Open Linked In Profile");
                about.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Send E-Mail");
                about.AddCommandLink(TaskDialogCommandLinkId.CommandLink3, "Copy Phone Number to Clipboard");
                about.MainIcon = TaskDialogIcon.TaskDialogIconInformation;
                // Show blocks until the dialog closes and returns the chosen link. If the user
                // closes it without picking one, it returns another result such as Cancel, and
                // none of the three branches below runs.
                TaskDialogResult tResult = about.Show();
                if (TaskDialogResult.CommandLink1 == tResult)
                {
                    System.Diagnostics.Process.Start("https://profile.example/in/alex-toolbox");
                }
                if (TaskDialogResult.CommandLink2 == tResult)
                {
                    System.Diagnostics.Process.Start("mailto:alex@toolbox.example?subject=ToolBox Addin Request for Info&body=Hello Alex,\n");
                }
                if (TaskDialogResult.CommandLink3 == tResult)
                {
                    System.Windows.Forms.Clipboard.SetText("+10000000000");
                }
                result = Result.Succeeded;
            }
            catch (Exception)
            {
                result = Result.Succeeded;
            }
            return result;
        }
    }
}
