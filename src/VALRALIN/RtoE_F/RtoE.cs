/*
 * Exports the active schedule to Excel workbooks in the user's Documents folder, and copies edited
 * text back into the model. Execute greys out the ToolBox ribbon panels and runs the window on its
 * own message loop until it closes. Get Table writes the schedule's cells as shown. Get Revit Data
 * keeps, for each element and column, the Parameter in Arrp and its text in ExportData. Data To
 * Excel writes that text, and Data To Revit reads the file back and sets changed text through the
 * kept Parameters, so both need Get Revit Data first.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.IO;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OfficeOpenXml;
using Application = Autodesk.Revit.ApplicationServices.Application;
using View = Autodesk.Revit.DB.View;
namespace ObbeBex.VALRALIN.RtoE_F
{
    [TransactionAttribute(TransactionMode.Manual)]
    public class RtoE : Form, IExternalCommand
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button TEX;
        private System.Windows.Forms.Button GetD;
        private System.Windows.Forms.Button TR;
        private System.Windows.Forms.Button Tbl;

        public UIApplication app { get; set; }
        public UIDocument uidoc { get; set; }
        /// <summary>
        /// Static so the handlers and GetP use the document set by the command-data constructor.
        /// </summary>
        public static Document doc { get; set; }

        /// <summary>
        /// Set to Succeeded by the Close button and after a committed Data To Revit.
        /// </summary>
        public Result res { get; set; }
        public ViewSchedule VS { get; set; }

        /// <summary>
        /// Arrp, ExportData and SheetData are indexed [element row, column]. Row i names the same
        /// element in all three and in sheet row i + 2, so rows re-sorted in Excel would be written
        /// to the wrong elements.
        /// </summary>
        public Parameter[,] Arrp { get; set; }
        public string[,] ExportData { get; set; }
        public string[,] SheetData { get; set; }
        public string[] Head { get; set; }
        /// <summary>
        /// C and R are the column and element counts from GetD_Click, used as loop bounds by
        /// TEX_Click and TR_Click.
        /// </summary>
        public int C { get; set; }
        public int R { get; set; }

        /// <summary>
        /// Builds only the controls; every button but Close stays disabled and no document is read.
        /// </summary>
        public RtoE()
        {
            InitializeComponent();
        }

        public RtoE(ExternalCommandData commandData)
        {
            InitializeComponent();
            app = commandData.Application;
            uidoc = app.ActiveUIDocument;
            doc = uidoc.Document;
            View vi = doc.ActiveView;


            try
            {
                // Get Table and Get Revit Data are enabled only when the active view is a
                // schedule.
                if (vi is ViewSchedule)
                {
                    GetD.Enabled = true;
                    Tbl.Enabled = true;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Application.Run blocks until the window closes, so the ToolBox panels stay greyed out
        /// for as long as it is open.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // open here
            commandData.Application.GetRibbonPanels("ToolBox").ForEach(x => { x.Enabled = false; });
            ApplicationContext context = new ApplicationContext(new RtoE(commandData));
            System.Windows.Forms.Application.Run(context);
            context.ExitThread();
            commandData.Application.GetRibbonPanels("ToolBox").ForEach(x => { x.Enabled = true; });

            return res;
        }

        private void Tbl_Click(object sender, EventArgs e)
        {
            try
            {
                View Vi = doc.ActiveView;
                VS = Vi as ViewSchedule;
                TableSectionData TSD = VS.GetTableData()
                    .GetSectionData(SectionType.Body);

                // The body section's row 0 holds the column headings, so headings and values go to
                // the sheet in one pass. The table's size is kept apart from the element count
                // that GetD leaves for Data To Excel and Data To Revit.
                int C = TSD.NumberOfColumns;
                int R = TSD.NumberOfRows;

                ExcelPackage pack = new ExcelPackage();
                ExcelWorksheet SW = pack.Workbook.Worksheets.Add("TBL");

                for (int i = 0; i < R; i++)
                {
                    for (int j = 0; j < C; j++)
                    {
                        SW.Cells[i + 1, j + 1].Value = TSD.GetCellText(i, j);
                    }
                }
                // An existing file of the same name is deleted first. A failed delete or save, as
                // when Excel holds the file open, shows the close-file warning.
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                string filePath = folder + "/TBL-" + doc.Title + "-" + VS.Name + ".xlsx";
                FileInfo excelFile = new FileInfo(filePath);
                try
                {
                    if (excelFile.Exists)
                    {
                        excelFile.Delete();
                    }

                    pack.SaveAs(excelFile);
                    Process.Start(new ProcessStartInfo(filePath));
                }
                catch (Exception)
                {
                    TaskDialog.Show("Warning", "Please Close the File");
                }
            }
            catch (Exception w)
            {
                TaskDialog.Show("Warning", w.Message);
            }
        }

        /// <summary>
        /// Fills Head, Arrp and ExportData and sets C and R. Any failure shows its message and
        /// leaves Data To Excel and Data To Revit as they were.
        /// </summary>
        private void GetD_Click(object sender, EventArgs e)
        {

            try
            {
                View Vi = doc.ActiveView;
                VS = Vi as ViewSchedule;
                TableSectionData TSD = VS.GetTableData()
                    .GetSectionData(SectionType.Body);

                C = TSD.NumberOfColumns;
                List<Parameter> P = new List<Parameter>();
                // Rows come from a collector on the schedule view, not from the table, so each
                // sheet row is one element even where the schedule groups or totals rows. Element
                // types and link instances are excluded.
                List<Element> EL = new FilteredElementCollector(doc, doc.ActiveView.Id)
                    .WhereElementIsNotElementType()
                    .ToElements().ToList()
                    .Where(x => !(x is RevitLinkInstance)).ToList();
                R = EL.Count;

                Arrp = new Parameter[EL.Count, C];
                ExportData = new string[EL.Count, C];
                Head = new string[C];

                for (int j = 0; j < C; j++)
                {
                    Head[j] = TSD.GetCellText(0, j);
                    int ii = 0;
                    // The parameter id is looked up once per column and then read from each
                    // element.
                    ElementId pe = FindColumnParamId(TSD, j);

                    foreach (Element el in EL)
                    {
                        Parameter P1 = GetP(pe, el);

                        Arrp[ii, j] = P1;

                        ExportData[ii, j] = GetVal(P1);
                        ii++;
                    }

                }
                // Enabled only after the arrays are filled, since TEX_Click and TR_Click index
                // them directly.
                TEX.Enabled = true;
                TR.Enabled = true;
            }
            catch (Exception w)
            {
                TaskDialog.Show("Warning", w.Message);
            }

        }

        private void TEX_Click(object sender, EventArgs e)
        {
            ExcelPackage pack = new ExcelPackage();
            ExcelWorksheet SW = pack.Workbook.Worksheets.Add("SCH");
            for (int i = 0; i < R; i++)
            {
                for (int j = 0; j < C; j++)
                {
                    // EPPlus cells are 1-based and row 1 holds the headings, so element row i goes
                    // to sheet row i + 2.
                    SW.Cells[i + 2, j + 1].Value = ExportData[i, j];
                }
            }
            for (int ii = 0; ii < C; ii++)
            {
                SW.Cells[1, ii + 1].Value = Head[ii];
            }
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // TR_Click rebuilds this same path from doc.Title and VS.Name, so the edited workbook
            // must keep its name and folder.
            string filePath = folder + "/SCH-" + doc.Title + "-" + VS.Name + ".xlsx";
            FileInfo excelFile = new FileInfo(filePath);
            try
            {
                if (excelFile.Exists)
                {
                    excelFile.Delete();
                }

                pack.SaveAs(excelFile);
                Process.Start(new ProcessStartInfo(filePath));
            }
            catch (Exception)
            {
                TaskDialog.Show("Warning", "Please Close the File");
            }
        }

        /// <summary>
        /// Needs GetD_Click to have run in this window and the exported file on disk. Only rows 2
        /// to R + 1 and columns 1 to C are read, so added rows or columns are ignored.
        /// </summary>
        private void TR_Click(object sender, EventArgs e)
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string filePath = folder + "/SCH-" + doc.Title + "-" + VS.Name + ".xlsx";
            FileInfo excelFile = new FileInfo(filePath);
            if (excelFile.Exists)
            {
                try
                {
                    ExcelPackage package = new ExcelPackage(excelFile);
                    ExcelWorksheet worksheet = package.Workbook.Worksheets[1];
                    SheetData = new string[R, C];
                    for (int i = 0; i < R; i++)
                    {
                        for (int j = 0; j < C; j++)
                        {

                            // Text gives each cell as Excel shows it, so numbers come back
                            // formatted; only text parameters use these values below.
                            SheetData[i, j] = worksheet.Cells[i + 2, j + 1].Text;
                        }
                    }
                    // All writes share one transaction with a single commit. An exception before
                    // the commit leaves it uncommitted, so the disposed transaction rolls back and
                    // the close-file warning shows, whatever the cause.
                    using (Transaction t1 = new Transaction(doc, "Copy to Revit"))
                    {
                        t1.Start();
                        for (int i = 0; i < R; i++)
                        {
                            for (int j = 0; j < C; j++)
                            {
                                if (Arrp[i, j] != null)
                                {
                                    // Only text parameters are written back, and only cells
                                    // edited since the export, so an unedited row does not undo
                                    // an edit of a type's parameter in another row. Numeric and
                                    // id parameters keep their values even if edited in the
                                    // sheet. A failed Set, such as on a read-only parameter, is
                                    // skipped so the other cells still go in.
                                    if (Arrp[i, j].StorageType == StorageType.String && SheetData[i, j] != (ExportData[i, j] ?? ""))
                                    {
                                        try
                                        {
                                            Arrp[i, j].Set(SheetData[i, j]);
                                        }
                                        catch (Exception) { }
                                    }
                                }
                            }
                        }
                        t1.Commit();
                        res = Result.Succeeded;
                    }
                }
                catch (Exception)
                {
                    TaskDialog.Show("Warning", "Please Close the File");
                }
            }
            else
            {
                TaskDialog.Show("Warning", "File Not Found Try Extract Data Firsty");
            }

        }

        /// <summary>
        /// Closing the form ends the message loop started in Execute.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            res = Result.Succeeded;
            Close();
        }

        /// <summary>
        /// Negative ids are built-in parameters; other ids name a parameter element. Each branch
        /// looks on the instance first and falls back to the element's type, if it has one.
        /// </summary>
        public Parameter GetP(ElementId pe, Element el)
        {
            // get shared or project parameters values from schedule
            if (pe != null)
            {
                if (pe.IntegerValue < 0)
                {
                    Parameter P1 = el.get_Parameter((BuiltInParameter)pe.IntegerValue);
                    if (P1 == null)
                    {
                        P1 = doc.GetElement(el.GetTypeId())
                            ?.get_Parameter((BuiltInParameter)pe.IntegerValue);
                        return P1;
                    }
                    else return P1;

                }
                else
                {
                    if (doc.GetElement(pe) is SharedParameterElement)
                    {
                        // get shared parameter GUID
                        SharedParameterElement SPB = doc.GetElement(pe) as SharedParameterElement;
                        Guid guid = SPB.GuidValue;

                        if (el.LookupParameter(SPB.GetDefinition().Name) == null)
                        {
                            // When the instance has no parameter of that name, the type's
                            // parameter with the GUID is returned, or null if the element has no
                            // type.
                            return doc.GetElement(el.GetTypeId())?.get_Parameter(guid);
                        }
                        else
                        {
                            return el.get_Parameter(guid);
                        }
                    }
                    else
                    {
                        Definition defi1 = (doc.GetElement(pe)
                              as ParameterElement).GetDefinition();
                        Parameter P1 = el.get_Parameter(defi1);
                        if (P1 == null)
                        {
                            P1 = doc.GetElement(el.GetTypeId())
                                ?.get_Parameter(defi1);
                            return P1;
                        }
                        else return P1;

                    }
                }
            }
            else return null;
        }

        /// <summary>
        /// Returns the parameter id behind column j, searching down from row 1 past cells whose id
        /// is -1, the invalid id. For a column whose row 1 cell is -1 and row 2 holds an id, the
        /// second pass of the loop returns the row 2 id. If reading a row throws, null is returned,
        /// and GetP and GetVal turn that into empty cells.
        /// </summary>
        public ElementId FindColumnParamId(TableSectionData t1, int j)
        {
            ElementId E1 = t1.GetCellParamId(1, j);
            for (int i = 0; i < t1.NumberOfRows; i++)
            {
                if (E1.IntegerValue == -1)
                {
                    try
                    {
                        E1 = t1.GetCellParamId(1 + i, j);
                        if (E1.IntegerValue != -1) { break; }
                    }
                    catch (Exception)
                    {
                        E1 = null;
                        break;
                    }
                }
            }
            return E1;
        }

        /// <summary>
        /// Text parameters give their string. Other kinds, and empty text, fall back to
        /// AsValueString, the value as Revit displays it with units. A missing parameter gives an
        /// empty cell.
        /// </summary>
        public string GetVal(Parameter P)
        {
            if (P != null)
            {
                if (!string.IsNullOrEmpty(P.AsString()))
                {
                    return P.AsString();
                }
                else
                {
                    return P.AsValueString();
                }

            }
            else
            {
                return "";
            }
        }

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RtoE));
            this.button2 = new System.Windows.Forms.Button();
            this.TEX = new System.Windows.Forms.Button();
            this.GetD = new System.Windows.Forms.Button();
            this.TR = new System.Windows.Forms.Button();
            this.Tbl = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(12, 138);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(95, 23);
            this.button2.TabIndex = 3;
            this.button2.Text = "Close";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // TEX
            // 
            this.TEX.Enabled = false;
            this.TEX.Location = new System.Drawing.Point(12, 78);
            this.TEX.Name = "TEX";
            this.TEX.Size = new System.Drawing.Size(97, 23);
            this.TEX.TabIndex = 4;
            this.TEX.Text = "Data To Excel";
            this.TEX.UseVisualStyleBackColor = true;
            this.TEX.Click += new System.EventHandler(this.TEX_Click);
            // 
            // GetD
            // 
            this.GetD.Enabled = false;
            this.GetD.Location = new System.Drawing.Point(12, 48);
            this.GetD.Name = "GetD";
            this.GetD.Size = new System.Drawing.Size(97, 23);
            this.GetD.TabIndex = 5;
            this.GetD.Text = "Get Revit Data";
            this.GetD.UseVisualStyleBackColor = true;
            this.GetD.Click += new System.EventHandler(this.GetD_Click);
            // 
            // TR
            // 
            this.TR.Enabled = false;
            this.TR.Location = new System.Drawing.Point(12, 108);
            this.TR.Name = "TR";
            this.TR.Size = new System.Drawing.Size(95, 23);
            this.TR.TabIndex = 6;
            this.TR.Text = "Data To Revit";
            this.TR.UseVisualStyleBackColor = true;
            this.TR.Click += new System.EventHandler(this.TR_Click);
            // 
            // Tbl
            // 
            this.Tbl.Enabled = false;
            this.Tbl.Location = new System.Drawing.Point(12, 12);
            this.Tbl.Name = "Tbl";
            this.Tbl.Size = new System.Drawing.Size(97, 23);
            this.Tbl.TabIndex = 5;
            this.Tbl.Text = "Get Table";
            this.Tbl.UseVisualStyleBackColor = true;
            this.Tbl.Click += new System.EventHandler(this.Tbl_Click);
            // 
            // RtoE
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(121, 169);
            this.ControlBox = false;
            this.Controls.Add(this.TR);
            this.Controls.Add(this.Tbl);
            this.Controls.Add(this.GetD);
            this.Controls.Add(this.TEX);
            this.Controls.Add(this.button2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "RtoE";
            this.Text = "Revit to Excel";
            this.ResumeLayout(false);
        }



        #endregion
    }
}
