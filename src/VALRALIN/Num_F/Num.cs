/*
 * A modeless window lists the writable text parameter names of the document's non-type elements,
 * plus a start number from 0 to 1,000,000 (default 1). Count stores both in static members of
 * NumerateCommand and raises an external event. The event's handler builds a NumerateCommand and
 * runs it, which makes a new instance bound to the active UIDocument and sets the static doc.
 * Picking then writes increasing numbers into the chosen parameter until Esc.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace ObbeBex.VALRALIN.Num_F
{
    /// <summary>
    /// Chooses a text parameter and a start number; Count runs NumerateCommand through an
    /// external event.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class Num : System.Windows.Forms.Form, IExternalCommand
    {
        private System.Windows.Forms.ComboBox PT;
        private System.Windows.Forms.NumericUpDown Start;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button Count;
        private new System.Windows.Forms.Button Close;
        public UIApplication app { get; set; }
        public UIDocument uidoc { get; set; }
        public Document doc { get; set; }
        public ExternalEvent External { get; set; }
        public Num()
        {
            InitializeComponent();
        }
        public Num(ExternalCommandData commandData)
        {
            InitializeComponent();
            this.StartPosition = FormStartPosition.Manual;
            this.CenterToScreen();
            app = commandData.Application;
            uidoc = app.ActiveUIDocument;
            doc = uidoc.Document;
            External = ExternalEvent.Create(new NumerateEventHandler());
            // Only instance parameters are read here, not those of types; names are merged so each
            // appears once, sorted.
            var pars = new FilteredElementCollector(doc).WhereElementIsNotElementType().SelectMany(x => x.Parameters.Cast<Parameter>())
                .Where(x => x.StorageType == StorageType.String && !x.IsReadOnly).Select(x => x.Definition.Name).Distinct().OrderBy(x => x);
            PT.Items.AddRange(pars.ToArray());
        }
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Only one window opens at a time: the lookup uses the Name "Num" set in
            // InitializeComponent.
            if (System.Windows.Forms.Application.OpenForms[this.Name] == null)
            {
                Num cmd = new Num(commandData);
                cmd.Show();
            }
            else
                System.Windows.Forms.Application.OpenForms[this.Name].Focus();
            return Result.Succeeded;
        }
        private void Count_Click(object sender, EventArgs e)
        {
            if (PT.SelectedIndex > -1)
            {
                NumerateCommand.ParName = PT.SelectedItem as string;
                // Start.Value stays within 0 to 1,000,000, so it fits an int.
                NumerateCommand.Start = (int)Start.Value;
                External.Raise();
                TopLevel = true;
                Focus();
            }
        }
        private void Close_Click(object sender, EventArgs e)
        {
            base.Close();
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Num));
            this.PT = new System.Windows.Forms.ComboBox();
            this.Start = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.Count = new System.Windows.Forms.Button();
            this.Close = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.Start)).BeginInit();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 10);
            this.label1.Name = "label1";
            this.label1.Text = "Text Parameter";
            this.PT.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PT.Location = new System.Drawing.Point(100, 7);
            this.PT.Name = "PT";
            this.PT.Size = new System.Drawing.Size(170, 21);
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 38);
            this.label2.Name = "label2";
            this.label2.Text = "Start Number";
            this.Start.Location = new System.Drawing.Point(100, 36);
            this.Start.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.Start.Name = "Start";
            this.Start.Size = new System.Drawing.Size(170, 20);
            this.Start.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.Count.Location = new System.Drawing.Point(100, 64);
            this.Count.Name = "Count";
            this.Count.Size = new System.Drawing.Size(80, 23);
            this.Count.Text = "Count";
            this.Count.Click += new System.EventHandler(this.Count_Click);
            this.Close.Location = new System.Drawing.Point(190, 64);
            this.Close.Name = "Close";
            this.Close.Size = new System.Drawing.Size(80, 23);
            this.Close.Text = "Close";
            this.Close.Click += new System.EventHandler(this.Close_Click);
            this.ClientSize = new System.Drawing.Size(280, 96);
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.PT);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.Start);
            this.Controls.Add(this.Count);
            this.Controls.Add(this.Close);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Num";
            this.Text = "Count";
            ((System.ComponentModel.ISupportInitialize)(this.Start)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
    public class NumerateEventHandler : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            NumerateCommand cmd = new NumerateCommand();
            cmd.Execute(app);
        }
        public String GetName()
        {
            return "NumerateOperation";
        }
    }
    /// <summary>
    /// Writes a running number into the text parameter ParName of each picked element, one
    /// transaction a pick, until Esc; an element without that parameter is left as it is.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class NumerateCommand : IExternalCommand
    {
        public UIApplication app { get; set; }
        public UIDocument uidoc { get; set; }
        /// <summary>
        /// These members are static, so the document set by the constructor below is shared by
        /// every instance, as are ParName and Start set from the form.
        /// </summary>
        public static Document doc { get; set; }
        public static string ParName { get; set; }
        public static int Start { get; set; }
        public NumerateCommand()
        {
        }
        public NumerateCommand(UIApplication uiapp)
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
            // A fresh instance is needed because the one the handler or Revit creates with no
            // arguments has no uidoc.
            NumerateCommand cmd = new NumerateCommand(uiapp);
            return cmd.Operation();
        }
        public Result Operation()
        {
            // Counting restarts at Start on every run; later picks do not change the stored Start.
            int number = Start;
            while (true)
            {
                try
                {
                    var re = uidoc.Selection.PickObject(ObjectType.Element, "Select Element to set " + ParName + " = " + number + " then Press (Esc) if Finished");
                    Parameter p = doc.GetElement(re).LookupParameter(ParName);
                    // Elements lacking the parameter are skipped without using up a number. From
                    // Start 5, picking A, then B without the parameter, then C gives A "5" and C
                    // "6".
                    if (p != null && p.StorageType == StorageType.String)
                    {
                        // There is one transaction per pick, so each number is its own undo step
                        // and earlier numbers stay if a later pick ends the run.
                        using (Transaction t = new Transaction(doc, "Count"))
                        {
                            t.Start();
                            p.Set(number.ToString());
                            t.Commit();
                        }
                        number++;
                    }
                }
                catch (Exception)
                {
                    // Any exception, whether Esc at the pick or a failed write, ends the run with
                    // Succeeded.
                    break;
                }
            }
            return Result.Succeeded;
        }
    }
}
