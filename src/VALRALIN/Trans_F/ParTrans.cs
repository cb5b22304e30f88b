/*
 * Adds shared-parameter bindings to either the active Revit document or a linked model, based on
 * the static LinkName and SelectedParameters that must be set beforehand. Execute builds a fresh
 * instance from the UIApplication, which sets the static doc, and then Operation picks the target
 * document. For a link, Operation creates a new local copy of the link's central model in the
 * user's Personal folder, or falls back to opening its cloud model. BindParameters runs inside a
 * transaction and reports through the shared r property, which decides whether that transaction
 * commits. The edited copy is then synchronized with central and closed, and the link is reloaded
 * in the host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.IO;

namespace ObbeBex.VALRALIN.Trans_F
{
    [TransactionAttribute(TransactionMode.Manual)]
    public class ParTrans : IExternalCommand
    {
        public UIApplication app { get; set; }
        public UIDocument uidoc { get; set; }
        /// <summary>
        /// Static, so each new ParTrans(uiapp) overwrites it for every instance; Operation and
        /// ReloadLink both read it as the host document.
        /// </summary>
        public static Document doc { get; set; }
        public Result r { get; set; }
        /// <summary>
        /// Read by Operation; the value "Current Document" selects the host itself, and any other
        /// value is matched against link instance names.
        /// </summary>
        public static string LinkName { get; set; }
        /// <summary>
        /// Iterated by BindParameters; each entry is looked up by name in the shared parameter
        /// file.
        /// </summary>
        public static List<SPData> SelectedParameters {  get; set; }

        public ParTrans()
        {
        }
        public ParTrans(UIApplication uiapp)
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
            // Execute works on a new instance rather than this, so app and uidoc are set on that
            // instance, while doc is shared through the static property.
            ParTrans command = new ParTrans(uiapp);
            return command.Operation();
        }
        public Result Operation()
        {
            Document doc2 = null;
            FilteredElementCollector lk = new FilteredElementCollector(doc);
            List<RevitLinkInstance> links = lk.OfClass(typeof(RevitLinkInstance)).WhereElementIsNotElementType().ToElements().Cast<RevitLinkInstance>().ToList();
            string lname = LinkName;
            if (lname == "Current Document")
            {
                doc2 = doc;
                using (Transaction trans = new Transaction(doc2, "Copy Parameters"))
                {
                    trans.Start();
                    BindParameters(doc2);
                    // If BindParameters set r to Failed, the transaction is disposed without a
                    // commit, so its changes are rolled back.
                    if (r == Result.Succeeded) trans.Commit();
                }
            }
            else
            {
                // Takes the first link instance whose Name equals LinkName; its link document
                // supplies the central or cloud path.
                doc2 = links.Where(x => x.Name == lname).FirstOrDefault().GetLinkDocument();
                // For a link titled Arch, this gives the Personal folder plus "/XArch.rvt"; an
                // existing file there is deleted first so CreateNewLocal can write a fresh copy.
                string fullp = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/X" + doc2.Title + ".rvt";
                if (File.Exists(fullp))
                {
                    File.Delete(fullp);
                }
                OpenOptions op = new OpenOptions();
                CallBack cb = new CallBack();
                // Opens all worksets, and the relinquish options set below release worksets and
                // checked-out elements on sync, saving the local file before and after.
                WorksetConfiguration wc = new WorksetConfiguration(WorksetConfigurationOption.OpenAllWorksets);
                TransactWithCentralOptions tco = new TransactWithCentralOptions();
                RelinquishOptions rel = new RelinquishOptions(false);
                SynchronizeWithCentralOptions swc = new SynchronizeWithCentralOptions();
                op.SetOpenWorksetsConfiguration(wc);
                rel.StandardWorksets = true;
                rel.ViewWorksets = true;
                rel.FamilyWorksets = true;
                rel.UserWorksets = true;
                rel.CheckedOutElements = true;
                swc.SetRelinquishOptions(rel);
                swc.SaveLocalBefore = true;
                swc.SaveLocalAfter = true;

                try
                {
                    //FOR WORKSHARING
                    ModelPath MCloudPath = doc2.GetWorksharingCentralModelPath();
                    ModelPath cloudPath2 = ModelPathUtils.ConvertUserVisiblePathToModelPath(fullp);
                    // Copies the central model to fullp; that new local file is what gets opened
                    // and edited.
                    WorksharingUtils.CreateNewLocal(MCloudPath, cloudPath2);
                    Document doc3 = doc2.Application.OpenDocumentFile(cloudPath2, op);
                    using (Transaction trans = new Transaction(doc3, "Copy Parameters"))
                    {
                        trans.Start();
                        BindParameters(doc3);
                        if (r == Result.Succeeded) trans.Commit();
                    }
                    // The sync runs whether or not the transaction committed, and Close(true)
                    // saves the local file.
                    doc3.SynchronizeWithCentral(tco, swc);
                    doc3.Close(true);
                    //Seçilen linki reloadlama 
                    ReloadLink(lname);
                }
                catch (Exception)
                {
                    // Any exception in the worksharing path leads here, where the cloud model is
                    // opened with CallBack deciding open conflicts.
                    try
                    {
                        // Run Maybe Cloud Borwser
                        ModelPath cloudMPath = doc2.GetCloudModelPath();
                        Document doc3 = doc2.Application.OpenDocumentFile(cloudMPath, op, cb);
                        using (Transaction trans = new Transaction(doc3, "Copy Parameters"))
                        {
                            trans.Start();
                            BindParameters(doc3);
                            if (r == Result.Succeeded) trans.Commit();
                        }
                        doc3.SynchronizeWithCentral(tco, swc);
                        doc3.Close(true);
                        //Seçilen linki reloadlama 
                        ReloadLink(lname);
                    }
                    catch (Exception)
                    {
                        r = Result.Failed;
                    }
                    // Runs whether the cloud attempt succeeded or failed.
                    ReloadLink(lname);
                }
            }
            return r;
        }
        public void BindParameters(Document lnkdoc)
        {
            try
            {
                // With no shared parameter file configured, nothing is bound, but r still becomes
                // Succeeded.
                if ((lnkdoc.Application.OpenSharedParameterFile() != null))
                {
                    DefinitionGroups groups = lnkdoc.Application.OpenSharedParameterFile().Groups;

                    foreach (var item in SelectedParameters)
                    {
                        Definition def = null;

                        Binding binding = null;
                        // Groups are searched in order and the first one holding a definition with
                        // that name wins; a name found in no group is skipped.
                        foreach (var group in groups)
                        {
                            if (group.Definitions.Select(x => x.Name).Contains(item.Name))
                            {
                                def = group.Definitions[item.Name];
                                break;
                            }
                        }
                        if (def != null)
                        {
                            // The binding kind follows item.Bind: an InstanceBinding becomes a new
                            // instance binding on the same categories, and anything else is cast
                            // to TypeBinding.
                            if ((item.Bind as InstanceBinding) != null)
                            {
                                InstanceBinding instBinding = (item.Bind as InstanceBinding);
                                binding = lnkdoc.Application.Create.NewInstanceBinding(instBinding.Categories);
                            }
                            else
                            {
                                TypeBinding typeBinding = (item.Bind as TypeBinding);
                                binding = lnkdoc.Application.Create.NewTypeBinding(typeBinding.Categories);
                            }
                            // The definition comes from the target application's shared parameter
                            // file, while the parameter group comes from the entry's own Defi.
                            lnkdoc.ParameterBindings.Insert(def, binding, item.Defi.ParameterGroup);

                        }
                    }
                }
                r = Result.Succeeded;
            }
            catch (Exception)
            {
                // Any exception leaves r as Failed, and the caller then leaves the transaction it
                // opened uncommitted.
                r = Result.Failed;
            }
        }

        /// <summary>
        /// Finds the host's link instance by name in the static doc and reloads its RevitLinkType
        /// so the changes synced to central appear in the host; does nothing if no name matches.
        /// </summary>
        public void ReloadLink(string linkname)
        {
            // Seçilen Linki reloadlama
            FilteredElementCollector lks = new FilteredElementCollector(doc);
            RevitLinkInstance lk2 = lks.OfClass(typeof(RevitLinkInstance)).WhereElementIsNotElementType().ToElements().ToList().Cast<RevitLinkInstance>().ToList().Where(x => x.Name == linkname).FirstOrDefault();
            if (lk2 != null)
            {
                (doc.GetElement(lk2.GetTypeId()) as RevitLinkType).Reload();
            }
        }
    }
    /// <summary>
    /// Answers cloud open conflicts: the static Res picks KeepLocalChanges when true and Abort
    /// otherwise.
    /// </summary>
    public class CallBack : IOpenFromCloudCallback
    {
        public static bool Res { get; set; }
        public OpenConflictResult OnOpenConflict(OpenConflictScenario scenario)
        {
            OpenConflictResult result;
            if (Res)
            {
                result = OpenConflictResult.KeepLocalChanges;

            }
            else
            {
                result = OpenConflictResult.Abort;
            }
            return result;
        }
    }
    /// <summary>
    /// One selected parameter: Name is the lookup key, Defi supplies the ParameterGroup, and Bind
    /// supplies the binding kind and categories.
    /// </summary>
    public class SPData
    {
        public string Name { get; set; }
        public Definition Defi { get; set; } 
        public Binding Bind { get; set; }
    }
}
