/*
 * A small modeless Windows Forms dialog that is also the Revit command that opens it. Execute
 * shows a single instance, or focuses the open one, found through the form name that
 * InitializeComponent sets. The Split and Move buttons copy the pipe type, the pipe and spool
 * lengths and the Modify box into static properties of SplitC or MoveC, then raise an external
 * event. That event's handler runs the command inside Revit's API context. PSelectionFilter limits
 * MoveC's pick to pipes.
 */
using System;
using System.Drawing;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using OfficeOpenXml;
using Autodesk.Revit.DB.Mechanical;

namespace ObbeBex.MEP.Split_F
{
    [Transaction(TransactionMode.Manual)]
    public class SplitByFormmini : System.Windows.Forms.Form, IExternalCommand
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button Split;
        private System.Windows.Forms.ComboBox PT;
        private System.Windows.Forms.TextBox TBSMAX;
        private System.Windows.Forms.Label label8;
        /// <summary>
        /// new hides the inherited Form.Close and Control.Move behind these buttons, so Close_Click
        /// closes the form through base.Close.
        /// </summary>
        private new System.Windows.Forms.Button Close;
        private new System.Windows.Forms.Button Move;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox TBPMAX;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox Modify;
        private System.Windows.Forms.GroupBox groupBox1;

        public UIApplication app { get; set; }
        public UIDocument uidoc { get; set; }
        public Document doc { get; set; }
        public Result r { get; set; }
        public ExternalEvent External1 { get; set; }
        public ExternalEvent External2 { get; set; }

        public SplitByFormmini()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The external events are created here because this constructor runs inside Execute, where
        /// Revit permits ExternalEvent.Create.
        /// </summary>
        public SplitByFormmini(ExternalCommandData commandData)
        {
            InitializeComponent();

            this.Width = 290;
            this.Height = 180;

            this.StartPosition = FormStartPosition.Manual;
            this.CenterToScreen();

            app = commandData.Application;
            uidoc = app.ActiveUIDocument;
            doc = uidoc.Document;

            External1 = ExternalEvent.Create(new SplitExternalHandler());
            External2 = ExternalEvent.Create(new MoveExternalHandler());

            // This first entry is the exact text that MoveC.Operation treats as matching every
            // pipe type.
            PT.Items.Add("All Pipe Types");
            foreach (Element e in new FilteredElementCollector(doc).OfClass(typeof(PipeType)).ToElements().ToList())
            {
                PT.Items.Add(e.Name);
            }
            PT.SelectedIndex = 0;

            // Defaults in millimetres; MaxLength of 4 keeps each box to four characters.
            TBSMAX.Text = "300";
            TBPMAX.Text = "6000";
            TBSMAX.KeyPress += new KeyPressEventHandler(textboxNumeric_KeyPress);
            TBPMAX.KeyPress += new KeyPressEventHandler(textboxNumeric_KeyPress);
        }

        /// <summary>
        /// Revit calls this on an instance built with the parameterless constructor.
        /// InitializeComponent gives that instance its Name, so OpenForms finds a dialog that is
        /// already shown.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (System.Windows.Forms.Application.OpenForms[this.Name] == null)
            {
                SplitByFormmini cmd = new SplitByFormmini(commandData);
                cmd.Show();
            }
            else
                System.Windows.Forms.Application.OpenForms[this.Name].Focus();

            return Result.Succeeded;
        }

        private void Close_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// The values are stored as raw text and parsed only when the handler runs MoveC, so they
        /// must be set before Raise. The window stays open and regains focus for further picks.
        /// </summary>
        public void Move_Click(object sender, EventArgs e)
        {
            MoveC.PipeTypeFilter = PT.SelectedItem as string;
            MoveC.MaxPipeLength = TBPMAX.Text;
            MoveC.MaxSpoolLength = TBSMAX.Text;
            MoveC.Modify = Modify.Checked;
            // Raise only queues the request; Revit runs MoveExternalHandler once it is idle, after
            // this click handler returns.
            External2.Raise();
            this.TopLevel = true;
            this.Focus();
        }

        private void Split_Click(object sender, EventArgs e)
        {           
            SplitC.PipeTypeFilter = PT.SelectedItem as string;
            SplitC.MaxPipeLength = TBPMAX.Text;
            SplitC.MaxSpoolLength = TBSMAX.Text;
            SplitC.Modify = Modify.Checked;
            External1.Raise();
            TopLevel = true;
            Focus();
        }
        
        /// <summary>
        /// Discards every key that is neither a digit nor backspace (character 8).
        /// </summary>
        private void textboxNumeric_KeyPress(object sender, KeyPressEventArgs e)
        {            
            e.Handled = !(char.IsDigit(e.KeyChar)) && e.KeyChar != 8;
        }

        /// <summary>
        /// The two external events are released along with the form's components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                External1?.Dispose();
                External2?.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplitByFormmini));
            this.Split = new System.Windows.Forms.Button();
            this.PT = new System.Windows.Forms.ComboBox();
            this.TBSMAX = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.Close = new System.Windows.Forms.Button();
            this.Move = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.TBPMAX = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.Modify = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Split
            // 
            this.Split.Location = new System.Drawing.Point(165, 94);
            this.Split.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Split.Name = "Split";
            this.Split.Size = new System.Drawing.Size(94, 19);
            this.Split.TabIndex = 16;
            this.Split.Text = "Split";
            this.Split.UseVisualStyleBackColor = true;
            this.Split.Click += new System.EventHandler(this.Split_Click);
            // 
            // PT
            // 
            this.PT.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PT.Location = new System.Drawing.Point(85, 7);
            this.PT.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.PT.Name = "PT";
            this.PT.Size = new System.Drawing.Size(175, 21);
            this.PT.TabIndex = 7;
            // 
            // TBSMAX
            // 
            this.TBSMAX.Location = new System.Drawing.Point(85, 65);
            this.TBSMAX.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.TBSMAX.MaxLength = 4;
            this.TBSMAX.Name = "TBSMAX";
            this.TBSMAX.Size = new System.Drawing.Size(175, 20);
            this.TBSMAX.TabIndex = 12;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(10, 65);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(69, 13);
            this.label8.TabIndex = 6;
            this.label8.Text = "Spool Length";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Close
            // 
            this.Close.Location = new System.Drawing.Point(165, 118);
            this.Close.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Close.Name = "Close";
            this.Close.Size = new System.Drawing.Size(94, 19);
            this.Close.TabIndex = 16;
            this.Close.Text = "Close";
            this.Close.UseVisualStyleBackColor = true;
            this.Close.Click += new System.EventHandler(this.Close_Click);
            // 
            // Move
            // 
            this.Move.Location = new System.Drawing.Point(70, 19);
            this.Move.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Move.Name = "Move";
            this.Move.Size = new System.Drawing.Size(64, 19);
            this.Move.TabIndex = 15;
            this.Move.Text = "Move";
            this.Move.UseVisualStyleBackColor = true;
            this.Move.Click += new System.EventHandler(this.Move_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(10, 7);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "PipeTypes";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // TBPMAX
            // 
            this.TBPMAX.Location = new System.Drawing.Point(85, 35);
            this.TBPMAX.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.TBPMAX.MaxLength = 4;
            this.TBPMAX.Name = "TBPMAX";
            this.TBPMAX.Size = new System.Drawing.Size(175, 20);
            this.TBPMAX.TabIndex = 10;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(10, 35);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(63, 13);
            this.label5.TabIndex = 4;
            this.label5.Text = "Pipe Length";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Modify
            // 
            this.Modify.AutoSize = true;
            this.Modify.Location = new System.Drawing.Point(5, 19);
            this.Modify.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Modify.Name = "Modify";
            this.Modify.Size = new System.Drawing.Size(58, 17);
            this.Modify.TabIndex = 25;
            this.Modify.Text = "Modify";
            this.Modify.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.Modify);
            this.groupBox1.Controls.Add(this.Move);
            this.groupBox1.Location = new System.Drawing.Point(10, 90);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox1.Size = new System.Drawing.Size(141, 46);
            this.groupBox1.TabIndex = 26;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Move";
            // 
            // SplitByFormmini
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(274, 142);
            this.ControlBox = false;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.Close);
            this.Controls.Add(this.Split);
            this.Controls.Add(this.PT);
            this.Controls.Add(this.TBSMAX);
            this.Controls.Add(this.TBPMAX);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.MaximizeBox = false;
            this.Name = "SplitByFormmini";
            this.Text = "SPLITTER";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
    
    /// <summary>
    /// Used by MoveC's pick. The null-conditional makes elements without a category fail, and
    /// because every reference is rejected only whole elements can be picked.
    /// </summary>
    public class PSelectionFilter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            if (elem.Category?.Name == "Pipes")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }

    public class SplitExternalHandler : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            // The parameterless constructor is enough here, since Execute(UIApplication) builds
            // its own fully set instance.
            SplitC cmd = new SplitC();
            cmd.Execute(app);
        }

        /// <summary>
        /// Both handlers return this same name.
        /// </summary>
        public String GetName()
        {
            return "CopyParameterOperation";
        }
    }
    
    public class MoveExternalHandler : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            MoveC cmd = new MoveC();
            cmd.Execute(app);
        }

        public String GetName()
        {
            return "CopyParameterOperation";
        }
    }
}
