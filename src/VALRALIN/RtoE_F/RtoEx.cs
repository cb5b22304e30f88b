/*
 * Shows a modeless Revit window that lists every schedule view in the active document and writes
 * the body of each checked schedule to its own Excel workbook in a chosen folder. Revit runs
 * Execute on an instance built with the parameterless constructor. That instance either opens a
 * second instance built from the command data or focuses one already open. The folder button
 * stores the path in Dir and enables Export, and Export passes each checked schedule to Exporter,
 * which copies cell text through EPPlus.
 */
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using System.Drawing;

namespace ObbeBex.VALRALIN.RtoE_F
{
    [Transaction(TransactionMode.Manual)]
    public class RtoEx : System.Windows.Forms.Form, IExternalCommand
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.CheckedListBox checkedListBox1;
        private System.Windows.Forms.Button button3;

        public UIApplication app { get; set; }
        public UIDocument uidoc { get; set; }
        public Document doc { get; set; }
        public string Dir { get; set; }
        public RtoEx()
        {
            InitializeComponent();
        }
        public RtoEx(ExternalCommandData commandData)
        {
            InitializeComponent();
            this.Width = 300;
            this.Height = 300;
            StartPosition = FormStartPosition.Manual;
            CenterToScreen();
            app = commandData.Application;
            uidoc = app.ActiveUIDocument;
            doc = uidoc.Document;
            FilteredElementCollector fec = new FilteredElementCollector(doc);
            // View elements that are not types and whose ViewType is Schedule are cast to
            // ViewSchedule. The list shows each one by its Name, while CheckedItems yields the
            // ViewSchedule objects themselves.
            List<ViewSchedule> viewSchedules = fec.OfClass(typeof(Autodesk.Revit.DB.View))
                .WhereElementIsNotElementType()
                .ToElements()
                .Cast<Autodesk.Revit.DB.View>()
                .Where(x => x.ViewType == ViewType.Schedule)
                .Cast<ViewSchedule>()
                .ToList();
            checkedListBox1.DataSource = viewSchedules;
            checkedListBox1.DisplayMember = "Name";
        }
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The command instance comes from the parameterless constructor, whose
            // InitializeComponent sets Name to "RtoEx". This lookup therefore finds an already
            // open window of this form and focuses it instead of opening a second one.
            if (System.Windows.Forms.Application.OpenForms[this.Name] == null)
            {
                RtoEx form = new RtoEx(commandData);
                form.Show();
            }
            else
            {
                System.Windows.Forms.Application.OpenForms[this.Name].Focus();
            }
            return Result.Succeeded;
        }
        private void button2_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Dir stays null until a folder is picked, and Directory.Exists returns false for null
            // or for a folder removed since, so in those cases Export does nothing.
            if (Directory.Exists(Dir))
            {
                foreach (ViewSchedule selecteditem in checkedListBox1.CheckedItems)
                {
                    Exporter(selecteditem, Dir);
                }
            }
        }
        public void Exporter(ViewSchedule VS, string dpath)
        {
            // Only the Body section is read, so the title held in the Header section is not
            // exported.
            TableSectionData tsd = VS.GetTableData().GetSectionData(SectionType.Body);
            int nRows = tsd.NumberOfRows;
            int nCols = tsd.NumberOfColumns;
            ExcelPackage package = new ExcelPackage();
            ExcelWorksheet ws = package.Workbook.Worksheets.Add("TBL");
            for (int i = 0; i < nCols; i++)
            {
                for (int r = 0; r < nRows; r++)
                {
                    // EPPlus indexes cells from 1, so body cell (r, i) goes to (r + 1, i + 1). A
                    // body of 3 rows and 2 columns fills A1:B3.
                    ws.Cells[r + 1, i + 1].Value = VS.GetCellText(SectionType.Body, r, i);
                }
            }
            // The name is built from the document title and the schedule name, giving one workbook
            // per checked schedule in the chosen folder.
            FileInfo excelFile = new FileInfo(Path.Combine(dpath, "TBL-" + doc.Title + "-" + VS.Name + ".xlsx"));
            package.SaveAs(excelFile);
        }

        private void button3_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog MyDialog = new FolderBrowserDialog())
            {
                // Export is enabled only after a non-blank path is chosen, and cancelling keeps
                // the previous Dir and button state.
                if (MyDialog.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(MyDialog.SelectedPath))
                {
                    button1.Enabled = true;
                    Dir = MyDialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RtoEx));
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.button3 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button1.Enabled = false;
            this.button1.Location = new System.Drawing.Point(3, 212);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(97, 23);
            this.button1.TabIndex = 6;
            this.button1.Text = "Export";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.Location = new System.Drawing.Point(226, 212);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 7;
            this.button2.Text = "Close";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // checkedListBox1
            // 
            this.checkedListBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkedListBox1.FormattingEnabled = true;
            this.checkedListBox1.HorizontalScrollbar = true;
            this.checkedListBox1.Location = new System.Drawing.Point(3, 32);
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.ScrollAlwaysVisible = true;
            this.checkedListBox1.Size = new System.Drawing.Size(298, 169);
            this.checkedListBox1.Sorted = true;
            this.checkedListBox1.TabIndex = 8;
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(3, 3);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(111, 23);
            this.button3.TabIndex = 9;
            this.button3.Text = "Select Directory";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // RtoEx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(306, 238);
            this.ControlBox = false;
            this.Controls.Add(this.button3);
            this.Controls.Add(this.checkedListBox1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "RtoEx";
            this.Text = "Schedule To Excel";
            this.ResumeLayout(false);

        }

        #endregion
    }

}
