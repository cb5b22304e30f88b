/*
 * Shows a small window whose Pick button raises an external event. Revit later runs
 * PickEventHandler.Execute, which prompts for picks in the host model or in its links, fills the
 * static PIDS and closes the window. ActiveDocument, uidoc and ClassN must be set before the form
 * is built. The handler reads the form's state only through PickLinked, and each window creates
 * its own ExternalEvent in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace ObbeBex.VALRALIN.VALRALINHelp
{
    /// <summary>
    /// Pick elements in the model, of the document or of a link, into PIDS. Picking runs in an
    /// external event, as Revit allows no pick from a modeless window.
    /// </summary>
    public class PSelect : System.Windows.Forms.Form
    {
        private System.Windows.Forms.RadioButton Host;
        private System.Windows.Forms.RadioButton Linked;
        private System.Windows.Forms.Button Pick;
        public static Document ActiveDocument { get; set; }
        public static string ClassN { get; set; }
        public static UIDocument uidoc { get; set; }
        public static List<Element> PIDS { get; set; } = new List<Element>();
        public ExternalEvent External { get; set; }
        public PSelect()
        {
            InitializeComponent();
            Form caller = System.Windows.Forms.Application.OpenForms[ClassN];
            if (caller != null) { StartPosition = FormStartPosition.Manual; Location = caller.Location; }
            PIDS = new List<Element>();
            External = ExternalEvent.Create(new PickEventHandler(this));
        }
        /// <summary>
        /// Host is checked by default, so picking starts in the document itself.
        /// </summary>
        public bool PickLinked => Linked.Checked;
        private void Pick_Click(object sender, EventArgs e)
        {
            // Raise only queues the request, and Execute runs later, so PIDS is still empty when
            // this returns.
            External.Raise();
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PSelect));
            this.Host = new System.Windows.Forms.RadioButton();
            this.Linked = new System.Windows.Forms.RadioButton();
            this.Pick = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.Host.Checked = true;
            this.Host.Location = new System.Drawing.Point(10, 10);
            this.Host.Name = "Host";
            this.Host.Size = new System.Drawing.Size(80, 20);
            this.Host.Text = "Document";
            this.Linked.Location = new System.Drawing.Point(95, 10);
            this.Linked.Name = "Linked";
            this.Linked.Size = new System.Drawing.Size(70, 20);
            this.Linked.Text = "Links";
            this.Pick.Location = new System.Drawing.Point(170, 8);
            this.Pick.Name = "Pick";
            this.Pick.Size = new System.Drawing.Size(60, 23);
            this.Pick.Text = "Pick";
            this.Pick.Click += new System.EventHandler(this.Pick_Click);
            this.ClientSize = new System.Drawing.Size(240, 40);
            this.Controls.Add(this.Host);
            this.Controls.Add(this.Linked);
            this.Controls.Add(this.Pick);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "PSelect";
            this.Text = "Pick Select";
            this.ResumeLayout(false);
        }
    }

    public class PickEventHandler : IExternalEventHandler
    {
        private readonly PSelect Form;
        public PickEventHandler(PSelect form)
        {
            Form = form;
        }
        /// <summary>
        /// Picks until Finish; Esc keeps nothing. The window closes either way, which hands PIDS
        /// to its caller.
        /// </summary>
        public void Execute(UIApplication app)
        {
            try
            {
                if (Form.PickLinked)
                {
                    foreach (Reference r in PSelect.uidoc.Selection.PickObjects(ObjectType.LinkedElement, "Pick Linked Elements then Press Finish"))
                    {
                        // r.ElementId is the link instance in the host; its link document resolves
                        // r.LinkedElementId, the element inside that link.
                        Document ld = (PSelect.ActiveDocument.GetElement(r.ElementId) as RevitLinkInstance).GetLinkDocument();
                        PSelect.PIDS.Add(ld.GetElement(r.LinkedElementId));
                    }
                }
                else
                {
                    PSelect.PIDS.AddRange(PSelect.uidoc.Selection.PickObjects(ObjectType.Element, "Pick Elements then Press Finish").Select(r => PSelect.ActiveDocument.GetElement(r)));
                }
            }
            catch (Exception)
            {
                // PickObjects throws when the user presses Esc, and any exception also lands here;
                // clearing drops elements already added midway through the linked loop.
                PSelect.PIDS.Clear();
            }
            Form.Close();
        }
        public string GetName()
        {
            return "PickSelection";
        }
    }
}
