/*
 * A modeless window offers the current document and the name of each Revit link instance as
 * targets, along with checks for the document's bound parameters. Transfer stores the chosen
 * target name and the matching entries in static members of ParTrans. It then raises an external
 * event whose handler makes a ParTrans and runs it with the UIApplication. The check box sets the
 * static CallBack.Res, which stays as set until changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ObbeBex.VALRALIN.Trans_F
{
    /// <summary>
    /// Chooses the target document and the document's bound parameters to transfer; Transfer runs
    /// ParTrans through an external event.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class Trans : System.Windows.Forms.Form, IExternalCommand
    {
        private System.Windows.Forms.ComboBox Target;
        private System.Windows.Forms.CheckedListBox Pars;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button Transfer;
        private new System.Windows.Forms.Button Close;
        public UIApplication app { get; set; }
        public UIDocument uidoc { get; set; }
        public Document doc { get; set; }
        public ExternalEvent External { get; set; }
        /// <summary>
        /// Holds each binding-map entry's name, definition and binding, in the same order as the
        /// Pars items.
        /// </summary>
        public List<SPData> Bound { get; set; }
        public Trans()
        {
            InitializeComponent();
        }
        public Trans(ExternalCommandData commandData)
        {
            InitializeComponent();
            this.StartPosition = FormStartPosition.Manual;
            this.CenterToScreen();
            app = commandData.Application;
            uidoc = app.ActiveUIDocument;
            doc = uidoc.Document;
            External = ExternalEvent.Create(new TransferEventHandler());
            Target.Items.Add("Current Document");
            foreach (RevitLinkInstance lk in new FilteredElementCollector(doc).OfClass(typeof(RevitLinkInstance)).Cast<RevitLinkInstance>())
            {
                Target.Items.Add(lk.Name);
            }
            // Index 0 is always "Current Document", so a target is selected from the start.
            Target.SelectedIndex = 0;
            Bound = new List<SPData>();
            DefinitionBindingMapIterator it = doc.ParameterBindings.ForwardIterator();
            while (it.MoveNext())
            {
                Bound.Add(new SPData { Name = it.Key.Name, Defi = it.Key, Bind = it.Current as Autodesk.Revit.DB.Binding });
                Pars.Items.Add(it.Key.Name);
            }
        }
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (System.Windows.Forms.Application.OpenForms[this.Name] == null)
            {
                Trans cmd = new Trans(commandData);
                cmd.Show();
            }
            else
                System.Windows.Forms.Application.OpenForms[this.Name].Focus();
            return Result.Succeeded;
        }
        private void Transfer_Click(object sender, EventArgs e)
        {
            // LinkName is either the text "Current Document" or a link instance's name as listed.
            ParTrans.LinkName = Target.SelectedItem as string;
            // Entries are matched by name, so one checked name takes every entry of that name.
            // With nothing checked, the list is empty and the event is still raised.
            ParTrans.SelectedParameters = Bound.Where(x => Pars.CheckedItems.Contains(x.Name)).ToList();
            External.Raise();
            TopLevel = true;
            Focus();
        }
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox1.Checked)
            {
                // The static flag follows the check box on each change and is not reset when the
                // window closes.
                CallBack.Res = true;
            }
            else { CallBack.Res = false; }
        }
        private void Close_Click(object sender, EventArgs e)
        {
            base.Close();
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Trans));
            this.Target = new System.Windows.Forms.ComboBox();
            this.Pars = new System.Windows.Forms.CheckedListBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.Transfer = new System.Windows.Forms.Button();
            this.Close = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.Target.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Target.Location = new System.Drawing.Point(10, 10);
            this.Target.Name = "Target";
            this.Target.Size = new System.Drawing.Size(260, 21);
            this.Pars.CheckOnClick = true;
            this.Pars.Location = new System.Drawing.Point(10, 38);
            this.Pars.Name = "Pars";
            this.Pars.Size = new System.Drawing.Size(260, 124);
            this.checkBox1.Location = new System.Drawing.Point(10, 168);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(15, 14);
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            this.label3.Location = new System.Drawing.Point(28, 166);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(242, 30);
            this.label3.Text = "For Cloud Models (Check to Keep Local Changes, Uncheck to Abort)";
            this.Transfer.Location = new System.Drawing.Point(100, 200);
            this.Transfer.Name = "Transfer";
            this.Transfer.Size = new System.Drawing.Size(80, 23);
            this.Transfer.Text = "Transfer";
            this.Transfer.Click += new System.EventHandler(this.Transfer_Click);
            this.Close.Location = new System.Drawing.Point(190, 200);
            this.Close.Name = "Close";
            this.Close.Size = new System.Drawing.Size(80, 23);
            this.Close.Text = "Close";
            this.Close.Click += new System.EventHandler(this.Close_Click);
            this.ClientSize = new System.Drawing.Size(280, 232);
            this.ControlBox = false;
            this.Controls.Add(this.Target);
            this.Controls.Add(this.Pars);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.Transfer);
            this.Controls.Add(this.Close);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Trans";
            this.Text = "Transfer Parameters";
            this.ResumeLayout(false);
        }
    }
    public class TransferEventHandler : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            ParTrans cmd = new ParTrans();
            cmd.Execute(app);
        }
        public String GetName()
        {
            return "TransferParameterOperation";
        }
    }
}
