/*
 * Round-trips the active schedule's values through an Excel workbook so they can be edited there
 * and written back to the model. The first task dialog choice finds each body column's parameter
 * with FindColumnParamId, resolves it on every non-type element in the active view with GetP, and
 * formats it with GetVal. It then saves the grid to the Personal folder and opens it. Parameters,
 * exported text and grid size are kept in static properties. The second choice reads the workbook
 * back at that size and writes changed text parameters in one transaction, so it works only after
 * an export in the same session, against the schedule exported last.
 */
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using ObbeBex.VALRALIN.VALRALINHelp;
using Autodesk.Revit.Attributes;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ObbeBex.VALRALIN.RtoE_F
{
    [Transaction(TransactionMode.Manual)]
    public class RtoExR : IExternalCommand
    {
        /// <summary>
        /// These statics carry the exported schedule, its size, the cell-to-parameter map and the
        /// exported values from an export run to a later apply run. Exporting another schedule
        /// replaces them.
        /// </summary>
        public static ViewSchedule CurrentSchedule { get; set; }
        public static int ColumnCount { get; set; }
        public static int RowCount { get; set; }
        public static Parameter[,] Arrp { get; set; }
        public static string[,] ExportData { get; set; }

        // Main Method for Execution
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Document doc = commandData.Application.ActiveUIDocument.Document;
            Result result = Result.Succeeded;

            // Task Dialog Initialization
            TaskDialog td = new TaskDialog("Excel To Revit")
            {
                MainInstruction = "Apply Excel Changes to Revit Schedule after Saving Excel File",
                MainContent = "For Each Schedule it Must be exported at least one time then changes can occur in excel until another schedule is exported",
                MainIcon = TaskDialogIcon.TaskDialogIconInformation,
            };
            td.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Export Excel, File Must be Closed");
            td.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Apply Changes after Saving Excel");
            TaskDialogResult tdResult = td.Show();

            // Export Schedule
            if (tdResult == TaskDialogResult.CommandLink1)
            {
                try
                {
                    // The as cast yields null when the active view is not a schedule. The next
                    // line then throws, and the outermost catch shows the active-view warning.
                    CurrentSchedule = doc.ActiveView as ViewSchedule;
                    TableSectionData t1 = CurrentSchedule.GetTableData().GetSectionData(SectionType.Body);
                    ColumnCount = t1.NumberOfColumns;
                    // Rows come from the elements the active view's collector returns, minus link
                    // instances, and not from the schedule's body rows. Row k of Arrp, ExportData
                    // and the worksheet is the k-th element of this list.
                    FilteredElementCollector fec2 = new FilteredElementCollector(doc, doc.ActiveView.Id);
                    List<Element> ers = fec2.WhereElementIsNotElementType().ToElements().ToList().Where(x => !(x is RevitLinkInstance)).ToList();
                    RowCount = ers.Count;
                    Arrp = new Parameter[ers.Count, ColumnCount];
                    try
                    {
                        string[,] Data = new string[ers.Count, ColumnCount];
                        string[] Header = new string[ColumnCount];
                        for (int j = 0; j < ColumnCount; j++)
                        {
                            // Body row 0 holds the column headings, which become worksheet row 1.
                            Header[j] = t1.GetCellText(0, j);
                            int k = 0;
                            // The id is looked up once per column and reused for every element.
                            var paramId = FindColumnParamId(t1, j);
                            foreach (Element el in ers)
                            {
                                Parameter p = GetP(doc, paramId, el);
                                Arrp[k, j] = p;
                                // Data and Arrp share indexes, so the apply step can pair each
                                // read-back cell with the parameter it came from.
                                Data[k, j] = GetVal(p);
                                k += 1;
                            }
                        }
                        ExportData = Data;
                        ExcelPackage package = new ExcelPackage();
                        ExcelWorksheet ws = package.Workbook.Worksheets.Add("SCH");
                        for (int k = 0; k < RowCount; k++)
                        {
                            for (int l = 0; l < ColumnCount; l++)
                            {
                                // Element k goes to worksheet row k + 2, below the heading row.
                                // For example, the first element's third column lands in C2.
                                ws.Cells[k + 2, l + 1].Value = Data[k, l];
                            }
                        }
                        for (int k = 0; k < ColumnCount; k++)
                        {
                            ws.Cells[1, k + 1].Value = Header[k];
                        }
                        // The apply step rebuilds this same path from the document title and
                        // CurrentSchedule.Name, so renaming either in between makes it report the
                        // file as missing.
                        string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SCH-" + doc.Title + "-" + CurrentSchedule.Name + ".xlsx");
                        FileInfo excelFile = new FileInfo(filePath);
                        // Any exception while deleting, saving or opening the file is reported
                        // with the same close-the-file warning.
                        try
                        {
                            // Deleting a workbook still open in Excel throws and lands in the
                            // catch below. By then the statics already describe this export.
                            if (excelFile.Exists)
                            {
                                excelFile.Delete();
                            }
                            package.SaveAs(excelFile);
                            ProcessStartInfo startInfo = new ProcessStartInfo(filePath);
                            Process.Start(startInfo);
                        }
                        catch (Exception)
                        {
                            TaskDialog.Show("Warning", "Please Close the File");
                            result = Result.Failed;
                        }
                        
                    }
                    catch (Exception)
                    {
                        TaskDialog.Show("Warning", "Error Extracting Data");
                        result = Result.Failed;
                    }
                }
                catch (Exception)
                {
                    TaskDialog.Show("Warning", "Must Open Schedule as Active View First");
                    result = Result.Failed;
                }
            }


            if (tdResult == TaskDialogResult.CommandLink2)
            {
                try
                {
                    // With no export in this session CurrentSchedule is null, so this line throws
                    // and the outer catch reports missing data.
                    string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SCH-" + doc.Title + "-" + CurrentSchedule.Name + ".xlsx");
                    FileInfo excelFile = new FileInfo(filePath);
                    if (excelFile.Exists)
                    {
                        try
                        {
                            ExcelPackage package = new ExcelPackage(excelFile);
                            ExcelWorksheet worksheet = package.Workbook.Worksheets[1];
                            // The grid uses the size recorded at export, so rows or columns added
                            // in Excel are ignored. Reading starts at row 2 to skip the headings,
                            // and Text gives the displayed cell text, empty for a blank cell.
                            string[,] Data = new string[RowCount, ColumnCount];
                            for (int k = 0; k < RowCount; k++)
                            {
                                for (int l = 0; l < ColumnCount; l++)
                                {
                                    Data[k, l] = worksheet.Cells[k + 2, l + 1].Text;
                                }
                            }
                            // All writes share one transaction, committed once after every cell
                            // has been visited.
                            using (Transaction t = new Transaction(doc, "Copy to Revit"))
                            {
                                t.Start();
                                for (int k = 0; k < RowCount; k++)
                                {
                                    for (int l = 0; l < ColumnCount; l++)
                                    {
                                        // Only parameters that store text are written, and only
                                        // cells edited since the export, so an unedited row does
                                        // not undo an edit of a type's parameter in another row.
                                        // An emptied cell sets an empty string.
                                        if (Arrp[k, l] != null)
                                        {
                                            if (Arrp[k, l].StorageType == StorageType.String && Data[k, l] != (ExportData[k, l] ?? ""))
                                            {
                                                // A Set that throws is swallowed so one failing cell
                                                // does not stop the remaining cells from being
                                                // written.
                                                try
                                                {
                                                    Arrp[k, l].Set(Data[k, l]);
                                                }
                                                catch (Exception)
                                                {
                                                }

                                            }
                                        }

                                    }
                                }
                                t.Commit();
                                result = Result.Succeeded;
                            }

                        }
                        catch (Exception)
                        {
                            // Any exception from opening the package through Commit lands here,
                            // not only one from a locked file.
                            TaskDialog.Show("Warning", "Please Close the File");
                            result = Result.Failed;
                        }
                    }
                    else
                    {
                        TaskDialog.Show("Warning", "File Not Found Try Extract Data First");
                        result = Result.Failed;
                    }

                }
                catch (Exception)
                {
                    TaskDialog.Show("Warning", "Data Not Found Try Extract Data First");
                    result = Result.Failed;
                }
            }

            return result;
        }
        /// <summary>
        /// Returns the element's own parameter for the column id, or the same parameter on the
        /// element's type when the element lacks it. A null id, or an element with neither, gives
        /// null.
        /// </summary>
        public Parameter GetP(Document doc, ElementId pe, Element el)
        {
            if (pe != null)
            {
                // A negative id is a built-in parameter and is converted straight to the
                // BuiltInParameter enum. The element is tried first, then its type via GetTypeId,
                // and ?. gives null when no type element is found.
                if (pe.IntegerValue < 0)
                {
                    Parameter P1 = el.get_Parameter((BuiltInParameter)pe.IntegerValue);
                    if (P1 == null)
                    {
                        P1 = doc.GetElement(el.GetTypeId())?.get_Parameter((BuiltInParameter)pe.IntegerValue);
                        return P1;
                    }
                    else
                    {
                        return P1;
                    }
                }
                else
                {
                    // A positive id names a parameter element. Shared ones are matched by GUID,
                    // others by the definition of their ParameterElement.
                    if (!(doc.GetElement(pe) is SharedParameterElement))
                    {
                        Definition d = (doc.GetElement(pe) as ParameterElement).GetDefinition();
                        Parameter q = el.get_Parameter(d);
                        if (q == null)
                        {
                            q = doc.GetElement(el.GetTypeId())?.get_Parameter(d);
                            return q;
                        }
                        else
                        {
                            return q;
                        }
                    }
                    else
                    {
                        SharedParameterElement d = doc.GetElement(pe) as SharedParameterElement;
                        Guid g = d.GuidValue;
                        // Presence on the instance is tested by the definition's name, while the
                        // value is then fetched by GUID from the instance or its type.
                        if (el.LookupParameter(d.GetDefinition().Name) == null)
                        {
                            return doc.GetElement(el.GetTypeId())?.get_Parameter(g);
                        }
                        else
                        {
                            return el.get_Parameter(g);
                        }
                    }
                }
            }
            else
            {
                return null;
            }
        }
        public ElementId FindColumnParamId(TableSectionData t1, int j)
        {
            // The search starts at body row 1, the first row under the headings. While the id is
            // -1 (InvalidElementId) it walks rows 1, 2, 3 and on until a cell carries a parameter
            // id; if rows 1 and 2 give -1 and row 3 has an id, row 3's id is returned. A throw
            // during the walk makes the method return null, which GetP turns into null parameters
            // and GetVal into empty text. A throw from this first call is not caught here and
            // reaches the export's data-extraction warning.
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
        public string GetVal(Parameter P)
        {
            // Stored text is returned as is. When it is null or empty, the formatted display
            // string from AsValueString is used instead, which can itself be null and is later
            // treated as empty by the ?? in the apply step. A missing parameter gives empty text.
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

    }

}
