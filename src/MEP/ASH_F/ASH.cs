/*
 * A modeless window lists the text parameter names found on the model's duct fittings and duct
 * accessories, and on their types, and finds the ASHRAE table schema those elements carry. The
 * schema, its table field and the chosen name go into static members of AshraeParameterCommand.
 * Apply raises an external event whose handler builds a new AshraeParameterCommand and runs it, so
 * the command reads whatever the form stored last. Execute only opens the window, or focuses one
 * that is already open.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using ObbeBex.VALRALIN.Num_F;

namespace ObbeBex.MEP.ASH_F
{
    /// <summary>
    /// Chooses the text parameter whose value becomes the ASHRAE table of the picked duct
    /// fittings and accessories; Apply runs AshraeParameterCommand through an external event.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ASH : System.Windows.Forms.Form, IExternalCommand
    {
        private System.Windows.Forms.ComboBox PT;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button Apply;
        /// <summary>
        /// This field hides Form.Close, so Close_Click closes the window through base.Close. With
        /// ControlBox off, the window has no title-bar close button either.
        /// </summary>
        private new System.Windows.Forms.Button Close;
        public UIApplication app { get; set; }
        public UIDocument uidoc { get; set; }
        public Document doc { get; set; }
        public ExternalEvent External { get; set; }
        public ASH()
        {
            InitializeComponent();
        }
        public ASH(ExternalCommandData commandData)
        {
            InitializeComponent();
            this.StartPosition = FormStartPosition.Manual;
            this.CenterToScreen();
            app = commandData.Application;
            uidoc = app.ActiveUIDocument;
            doc = uidoc.Document;
            External = ExternalEvent.Create(new AshraeEventHandler());
            // Elements are kept by the text of their category name, so elements with no category,
            // or of any other category, are left out.
            var fittings = new FilteredElementCollector(doc).WhereElementIsNotElementType().Where(x => x.Category != null && (x.Category.Name == "Duct Fittings" || x.Category.Name == "Duct Accessories")).ToList();
            // Text parameters of the fittings and accessories, and of their types.
            var pars = fittings.SelectMany(x => x.Parameters.Cast<Parameter>().Concat(doc.GetElement(x.GetTypeId())?.Parameters.Cast<Parameter>() ?? Enumerable.Empty<Parameter>()))
                .Where(x => x.StorageType == StorageType.String).Select(x => x.Definition.Name).Distinct().OrderBy(x => x);
            PT.Items.AddRange(pars.ToArray());
            // The ASHRAE table schema that the fittings carry, and its table name field.
            Schema schema = fittings.SelectMany(x => x.GetEntitySchemaGuids()).Distinct().Select(x => Schema.Lookup(x)).FirstOrDefault(x => x != null && x.SchemaName.Contains("ASHRAE"));
            // Both statics are replaced each time the window opens. When no ASHRAE schema is
            // found, schema and field are both null.
            AshraeParameterCommand.schema = schema;
            AshraeParameterCommand.field = schema?.ListFields().FirstOrDefault(x => x.FieldName.Contains("Table"));
        }
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Name is "ASH" from InitializeComponent, so a second click focuses the open window
            // instead of opening another.
            if (System.Windows.Forms.Application.OpenForms[this.Name] == null)
            {
                ASH cmd = new ASH(commandData);
                cmd.Show();
            }
            else
                System.Windows.Forms.Application.OpenForms[this.Name].Focus();
            return Result.Succeeded;
        }
        private void Apply_Click(object sender, EventArgs e)
        {
            // With nothing chosen the click does nothing. Otherwise the name must be stored before
            // Raise, because the handler reads it later.
            if (PT.SelectedIndex > -1)
            {
                AshraeParameterCommand.ParName = PT.SelectedItem as string;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ASH));
            this.PT = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.Apply = new System.Windows.Forms.Button();
            this.Close = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 10);
            this.label1.Name = "label1";
            this.label1.Text = "Text Parameter";
            this.PT.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PT.Location = new System.Drawing.Point(100, 7);
            this.PT.Name = "PT";
            this.PT.Size = new System.Drawing.Size(170, 21);
            this.Apply.Location = new System.Drawing.Point(100, 36);
            this.Apply.Name = "Apply";
            this.Apply.Size = new System.Drawing.Size(80, 23);
            this.Apply.Text = "Apply";
            this.Apply.Click += new System.EventHandler(this.Apply_Click);
            this.Close.Location = new System.Drawing.Point(190, 36);
            this.Close.Name = "Close";
            this.Close.Size = new System.Drawing.Size(80, 23);
            this.Close.Text = "Close";
            this.Close.Click += new System.EventHandler(this.Close_Click);
            this.ClientSize = new System.Drawing.Size(280, 68);
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.PT);
            this.Controls.Add(this.Apply);
            this.Controls.Add(this.Close);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "ASH";
            this.Text = "Change Ashrae";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
    public class AshraeEventHandler : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            AshraeParameterCommand cmd = new AshraeParameterCommand();
            cmd.Execute(app);
        }
        public String GetName()
        {
            return "AshraeParameterOperation";
        }
    }
}
