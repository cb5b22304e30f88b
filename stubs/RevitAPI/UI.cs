// Stand-in for Revit: the UI side (commands, documents, picks, task dialogs, external events, ribbon)
// and StandIn, through which a host loads a model and plays the person at Revit's screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace Autodesk.Revit
{
    /// <summary>What Revit's screen would show and what its user answers: answers are used in
    /// order; when they run out a pick is cancelled (Esc) and a task dialog returns Cancel.</summary>
    public static class StandIn
    {
        public static Queue<string> Answers { get; } = new Queue<string>();
        public static Action<string> Log { get; set; } = Console.WriteLine;
        static bool answering;
        internal static string Next() => Answers.Count > 0 ? Answers.Dequeue().Trim() : null;

        /// <summary>Answers each message box that opens with the next answer ("Yes", "No", "OK"...).</summary>
        public static void AnswerMessageBoxes()
        {
            if (answering) return;
            answering = true;
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (var f in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                {
                    string a = Next() ?? "Cancel";
                    Log("MessageBox [" + f.Text + "] -> " + a);
                    f.DialogResult = (System.Windows.Forms.DialogResult)Enum.Parse(typeof(System.Windows.Forms.DialogResult), a);
                }
            };
            timer.Start();
        }

        /// <summary>Opens a model file and makes the application with it as the active document.</summary>
        public static UI.UIApplication Open(string modelPath) => new UI.UIApplication(Document.Open(modelPath));
    }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual, ReadOnly }
    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; }
    }
}

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public class ExternalCommandData
    {
        public UIApplication Application { get; }
        public ExternalCommandData(UIApplication application) { Application = application; }
    }

    public class UIApplication
    {
        internal static UIApplication Current;
        readonly List<RibbonPanel> panels = new List<RibbonPanel>();
        public UIDocument ActiveUIDocument { get; }
        public ApplicationServices.Application Application => ApplicationServices.Application.Instance;
        internal UIApplication(Document doc) { ActiveUIDocument = new UIDocument(doc); Current = this; }
        /// <summary>
        /// This list is never filled, because panels made through UIControlledApplication go to
        /// that class's own list, so this stub always returns an empty list. Revit returns the
        /// panels the add-in created on that tab.
        /// </summary>
        public List<RibbonPanel> GetRibbonPanels(string tabName) => panels.Where(p => p.Tab == tabName).ToList();
    }

    public class UIDocument
    {
        public Document Document { get; }
        public Selection.Selection Selection { get; }
        internal UIDocument(Document doc) { Document = doc; Selection = new Selection.Selection(doc); }
        public View ActiveView
        {
            get => Document.ActiveView;
            set { Document.ActiveView = value; StandIn.Log("Active view: " + value.Name); }
        }
        /// <summary>
        /// This stub switches the view at once. Revit only queues the change and makes it after the
        /// command returns.
        /// </summary>
        public void RequestViewChange(View view) => ActiveView = view;
        /// <summary>
        /// Only the active view is returned here, while Revit returns every open view.
        /// </summary>
        public IList<UIView> GetOpenUIViews() => new List<UIView> { new UIView(Document.ActiveView.Id) };
    }

    public class UIView
    {
        public ElementId ViewId { get; }
        internal UIView(ElementId id) { ViewId = id; }
        /// <summary>
        /// This stub only logs the corners and leaves the view as it is. Revit zooms and pans the
        /// view.
        /// </summary>
        public void ZoomAndCenterRectangle(XYZ viewCorner1, XYZ viewCorner2) => StandIn.Log("Zoom: " + viewCorner1 + " to " + viewCorner2);
    }

    public enum TaskDialogResult { None = 0, Ok = 1, Cancel = 2, Retry = 4, Yes = 6, No = 7, Close = 8, CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }
    public enum TaskDialogCommandLinkId { CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }
    public enum TaskDialogIcon { TaskDialogIconNone, TaskDialogIconWarning, TaskDialogIconError, TaskDialogIconInformation, TaskDialogIconShield }

    public class TaskDialog
    {
        readonly string title;
        readonly List<(TaskDialogCommandLinkId id, string text)> links = new List<(TaskDialogCommandLinkId, string)>();
        public TaskDialog(string title) { this.title = title; }
        public string MainInstruction { get; set; }
        public string MainContent { get; set; }
        public TaskDialogIcon MainIcon { get; set; }
        public void AddCommandLink(TaskDialogCommandLinkId id, string mainContent) => links.Add((id, mainContent));
        /// <summary>Shows the dialog; the next answer chooses a command link, else Cancel.</summary>
        public TaskDialogResult Show()
        {
            StandIn.Log("TaskDialog [" + title + "] " + MainInstruction + (string.IsNullOrEmpty(MainContent) ? "" : " | " + MainContent));
            foreach (var l in links) StandIn.Log("  " + l.id + ": " + l.text);
            string a = StandIn.Next();
            var chosen = links.FirstOrDefault(l => l.id.ToString() == a);
            var r = chosen.text == null ? TaskDialogResult.Cancel : (TaskDialogResult)chosen.id;
            StandIn.Log("  -> " + r);
            return r;
        }
        public static TaskDialogResult Show(string title, string mainInstruction)
        {
            StandIn.Log("TaskDialog [" + title + "] " + mainInstruction);
            return TaskDialogResult.Close;
        }
    }

    public enum ExternalEventRequest { Accepted, Pending, Denied, TimedOut }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    /// <summary>Raise runs the handler on the Windows Forms loop, as Revit does when idle.</summary>
    public class ExternalEvent : IDisposable
    {
        readonly IExternalEventHandler handler;
        ExternalEvent(IExternalEventHandler h) { handler = h; }
        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler);
        bool disposed;
        /// <summary>
        /// Each call here posts the handler again and returns Accepted. Revit returns Pending while
        /// an earlier raise has not yet run, and then runs the handler once.
        /// </summary>
        public ExternalEventRequest Raise()
        {
            if (disposed) return ExternalEventRequest.Denied;
            var ctx = SynchronizationContext.Current ?? new System.Windows.Forms.WindowsFormsSynchronizationContext();
            ctx.Post(_ => handler.Execute(UIApplication.Current), null);
            return ExternalEventRequest.Accepted;
        }
        public void Dispose() => disposed = true;
    }

    public enum ContextualHelpType { Url, ContextId, ChmFile }
    public class ContextualHelp
    {
        /// <summary>
        /// The type and path are dropped in this stub, while Revit keeps them as the item's F1
        /// help.
        /// </summary>
        public ContextualHelp(ContextualHelpType type, string path) { }
    }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name) { Name = name; }
        public string Name { get; }
        public string ToolTip { get; set; }
    }

    public class ButtonData : RibbonItemData
    {
        public ButtonData(string name, string text) : base(name) { Text = text; }
        public string Text { get; set; }
        public System.Windows.Media.ImageSource LargeImage { get; set; }
        /// <summary>
        /// This does nothing here. In Revit it attaches the help that F1 opens over the button.
        /// </summary>
        public void SetContextualHelp(ContextualHelp help) { }
    }

    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text) { AssemblyName = assemblyName; ClassName = className; }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
    }

    public class RibbonItem { public string Name { get; internal set; } public bool Enabled { get; set; } = true; }

    public class RibbonPanel
    {
        internal string Tab;
        internal readonly List<RibbonItemData> Items = new List<RibbonItemData>();
        public string Name { get; internal set; }
        public bool Enabled { get; set; } = true;
        /// <summary>
        /// A plain RibbonItem is returned here. Revit returns a PushButton for a PushButtonData, so
        /// a cast that works in Revit fails in this stub.
        /// </summary>
        public RibbonItem AddItem(RibbonItemData item) { Items.Add(item); return new RibbonItem { Name = item.Name }; }
        /// <summary>
        /// No separator is recorded in this stub, while Revit adds one to the panel.
        /// </summary>
        public void AddSeparator() { }
    }

    public class UIControlledApplication
    {
        readonly List<RibbonPanel> panels = new List<RibbonPanel>();
        readonly List<string> tabs = new List<string>();
        /// <summary>
        /// This event is never raised in this stub. Revit raises it when the application closes.
        /// </summary>
        public event EventHandler<Events.ApplicationClosingEventArgs> ApplicationClosing;
        public void CreateRibbonTab(string tabName)
        {
            if (tabs.Contains(tabName)) throw new ArgumentException("A tab with this name exists already.");
            tabs.Add(tabName);
        }
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (panels.Any(p => p.Tab == tabName && p.Name == panelName)) throw new ArgumentException("A panel with this name exists already.");
            var p = new RibbonPanel { Tab = tabName, Name = panelName };
            panels.Add(p);
            return p;
        }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class ApplicationClosingEventArgs : EventArgs { }
}

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Nothing, Element, PointOnElement, Edge, Face, LinkedElement, Subelement }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    /// <summary>Picks take the next answers. An element answer is "id" or "id @ x y z" (the
    /// clicked point); a face or edge "id face n" / "id edge n"; a linked element "link id
    /// elementId"; a box pick or multiple pick "id,id,...". "Esc" cancels.</summary>
    public class Selection
    {
        readonly Document doc;
        ICollection<ElementId> selected = new List<ElementId>();
        internal Selection(Document d) { doc = d; }

        public ICollection<ElementId> GetElementIds() => selected.ToList();
        public void SetElementIds(ICollection<ElementId> ids)
        {
            selected = ids.ToList();
            StandIn.Log("Selection: " + string.Join(", ", selected));
        }

        public Reference PickObject(ObjectType objectType) => PickObject(objectType, null, "");
        public Reference PickObject(ObjectType objectType, string statusPrompt) => PickObject(objectType, null, statusPrompt);
        public Reference PickObject(ObjectType objectType, ISelectionFilter filter) => PickObject(objectType, filter, "");
        public Reference PickObject(ObjectType objectType, ISelectionFilter filter, string statusPrompt)
        {
            StandIn.Log("Pick: " + statusPrompt);
            while (true)
            {
                var r = Parse(Answer(), objectType);
                if (r != null && Allowed(r, filter)) { StandIn.Log("  picked " + r.ElementId + (r.LinkedElementId.IntegerValue > 0 ? " / " + r.LinkedElementId : "")); return r; }
            }
        }

        public IList<Reference> PickObjects(ObjectType objectType) => PickObjects(objectType, null, "");
        public IList<Reference> PickObjects(ObjectType objectType, string statusPrompt) => PickObjects(objectType, null, statusPrompt);
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter filter) => PickObjects(objectType, filter, "");
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter filter, string statusPrompt)
        {
            StandIn.Log("Pick several: " + statusPrompt);
            return Answer().Split(',').Select(a => Parse(a.Trim(), objectType)).Where(r => r != null && Allowed(r, filter)).ToList();
        }

        public IList<Element> PickElementsByRectangle() => PickElementsByRectangle(null, "");
        public IList<Element> PickElementsByRectangle(string statusPrompt) => PickElementsByRectangle(null, statusPrompt);
        public IList<Element> PickElementsByRectangle(ISelectionFilter filter) => PickElementsByRectangle(filter, "");
        public IList<Element> PickElementsByRectangle(ISelectionFilter filter, string statusPrompt)
        {
            StandIn.Log("Box pick: " + statusPrompt);
            return Answer().Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(a => doc.GetElement(new ElementId(int.Parse(a)))).Where(e => e != null && (filter == null || filter.AllowElement(e))).ToList();
        }

        static string Answer()
        {
            string a = StandIn.Next();
            if (a == null || a.Equals("Esc", StringComparison.OrdinalIgnoreCase)) throw new Exceptions.OperationCanceledException("The user aborted the pick operation.");
            return a;
        }

        Reference Parse(string a, ObjectType type)
        {
            var at = a.Split('@');
            var w = at[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var r = new Reference();
            if (w[0] == "link")
            {
                r.ElementId = new ElementId(int.Parse(w[1]));
                r.LinkedElementId = new ElementId(int.Parse(w[2]));
            }
            else r.ElementId = new ElementId(int.Parse(w[0]));
            if (doc.GetElement(r.ElementId) == null) return null;
            if (w.Length == 3 && w[0] != "link")
            {
                r.ElementReferenceType = w[1] == "edge" ? ElementReferenceType.REFERENCE_TYPE_LINEAR : ElementReferenceType.REFERENCE_TYPE_SURFACE;
                r.GeometryIndex = int.Parse(w[2]);
            }
            if (type == ObjectType.Edge && r.ElementReferenceType != ElementReferenceType.REFERENCE_TYPE_LINEAR) return null;
            if (type == ObjectType.Face && r.ElementReferenceType != ElementReferenceType.REFERENCE_TYPE_SURFACE) return null;
            if (type == ObjectType.LinkedElement && r.LinkedElementId.IntegerValue < 0) return null;
            if (at.Length > 1) r.GlobalPoint = Num.Pts(at[1])[0];
            else
            {
                // Without an "@" point, the clicked point is taken as the centre of the element's
                // bounding box, or as the origin when the element has none. In Revit it is the
                // point the user clicked.
                var b = doc.GetElement(r.ElementId).get_BoundingBox(null);
                r.GlobalPoint = b == null ? new XYZ() : (b.Min + b.Max) / 2;
            }
            return r;
        }

        bool Allowed(Reference r, ISelectionFilter filter)
        {
            if (filter == null) return true;
            var e = doc.GetElement(r.ElementId);
            return r.ElementReferenceType == ElementReferenceType.REFERENCE_TYPE_NONE && r.LinkedElementId.IntegerValue < 0
                ? filter.AllowElement(e) : filter.AllowElement(e) || filter.AllowReference(r, r.GlobalPoint);
        }
    }
}

namespace Autodesk.Revit.Exceptions
{
    /// <summary>
    /// This stub derives from System.OperationCanceledException, so a catch of that type takes it
    /// here. Revit's class derives from its own ApplicationException, so that catch does not take
    /// it in Revit.
    /// </summary>
    public class OperationCanceledException : System.OperationCanceledException
    {
        public OperationCanceledException(string message) : base(message) { }
    }
}
