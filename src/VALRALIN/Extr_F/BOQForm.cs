/*
 * A read-only Revit external command that opens one modeless window for building a table of
 * elements against chosen parameters. The user first gathers elements into IDS through three
 * selector forms, each in add or remove mode. The counter shows how many there are and rebuilds
 * one ElementTable row per element. Load Data then fixes the selection and enables parameter
 * choice: radio buttons fill the combo, and Add, Remove, Up and Down keep ParList and the table's
 * columns in step. View lends the table and two summary collections to another form and takes them
 * back when it closes, with all shared state held in static properties.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObbeBex.VALRALIN.VALRALINHelp;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System;

namespace ObbeBex.VALRALIN.Extr_F
{
    [TransactionAttribute(TransactionMode.ReadOnly)]

    public partial class BOQForm : System.Windows.Forms.Form, IExternalCommand
    {

        public UIApplication app { get; set; }
        /// <summary>
        /// Static, so the child selector forms and later instances see the same values; each
        /// command run's constructor replaces them.
        /// </summary>
        public static UIDocument uidoc { get; set; }
        public static Document Document { get; set; }
        public static DataTable ElementTable { get; set; }
        /// <summary>
        /// SItems and SumItems are only handed to the View form and taken back from it here.
        /// </summary>
        public static Dictionary<string, int> SItems { get; set; }
        public static List<string> SumItems { get; set; }

        public static List<Element> IDS { get; set; }
        public static List<ElementId> SelectedIds { get; set; }

        public BOQForm()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Starts every session with fresh static collections, so nothing from an earlier window
        /// carries over. The table starts with a single unique, read-only string key column,
        /// "unid"; parameter columns added later sit after it at ordinal 1 and up.
        /// </summary>
        public BOQForm(ExternalCommandData commandData)
        {
            InitializeComponent();
            Width = 468;
            Height = 299;
            this.StartPosition = FormStartPosition.Manual;
            this.CenterToScreen();
            app = commandData.Application; uidoc = app.ActiveUIDocument;  Document = uidoc.Document;
            SelectedIds = new List<ElementId>();
            IDS = new List<Element>();
            SItems = new Dictionary<string, int>();
            SumItems = new List<string>();
            ElementTable = new DataTable();
            DataColumn unidColumn = new DataColumn();
            unidColumn.DataType = typeof(string); unidColumn.ColumnName = "unid"; unidColumn.ReadOnly = true; unidColumn.Unique = true;
            ElementTable.Columns.Add(unidColumn);
            ElementTable.PrimaryKey = new DataColumn[] { ElementTable.Columns[0] };
        }

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {

            // Revit runs Execute on an instance made with the parameterless constructor, whose
            // Name comes from InitializeComponent, so at most one BOQ window is open and a repeat
            // command only focuses it.
            if (System.Windows.Forms.Application.OpenForms[this.Name] == null)
            {
                BOQForm f = new BOQForm(commandData);
                f.Show();
            }
            else { System.Windows.Forms.Application.OpenForms[this.Name].Focus(); }
            return Result.Succeeded;
        }

        private void Close_Click(object sender, EventArgs e)
        {
            // The button field named Close hides Form.Close, so the base call is needed to close
            // the window.
            base.Close();
        }

        private void button3_Click(object sender, EventArgs e)
        {
            // Setting the value to 0 from a nonzero count fires ValueChanged, which clears the
            // table rows; if the count was already 0 no event fires.
            IDS.Clear();
            numericUpDown1.Value = 0;
        }

        private void AddSel_CheckedChanged(object sender, EventArgs e)
        {
            // Setting the other button fires its handler, which finds the values already
            // consistent and stops, so the pair settles after one round.
            if (AddSel.Checked == true) { RemSel.Checked = false; }
            else { RemSel.Checked = true; }
        }

        private void RemSel_CheckedChanged(object sender, EventArgs e)
        {
            if (RemSel.Checked == true) { AddSel.Checked = false; }
            else { AddSel.Checked = true; }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // The selector reads its inputs from static properties, so they must be set before it
            // is built; FSelect is handed the IDS list itself.
            FSelect.CurrentDocument = BOQForm.Document;FSelect.ClassN = this.Name;FSelect.IDS = IDS;
            FSelect f = new FSelect();
            // This form stays disabled while the selector is open and is re-enabled from the
            // FormClosed handler.
            this.Enabled = false;
            f.FormClosed += new FormClosedEventHandler(Select_FormClosed);
            f.Show();
        }

        private void button9_Click(object sender, EventArgs e)
        {
            IdSelectionForm.ActiveDocument = BOQForm.Document; IdSelectionForm.ClassN = this.Name; IdSelectionForm.uidoc = BOQForm.uidoc;
            IdSelectionForm f = new IdSelectionForm();
            this.Enabled = false;
            f.FormClosed += new FormClosedEventHandler(PSelect_FormClosedid);
            f.Show();
        }

        private void button4_Click(object sender, EventArgs e)
        {
            PSelect.ActiveDocument = BOQForm.Document;PSelect.ClassN = this.Name;PSelect.uidoc = BOQForm.uidoc;
            PSelect f = new PSelect();
            this.Enabled = false;
            f.FormClosed += new FormClosedEventHandler(PSelect_FormClosedps);
            f.Show();
        }

        private void Select_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Only a user close re-enables this form and applies the picked elements.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                this.Focus();
                this.Enabled = true;
                this.TopLevel = true;
                // AddSel and RemSel are kept exclusive, so exactly one of the two calls runs.
                if (AddSel.Checked == true) { PFilt(FSelect.PIDS); }
                if (RemSel.Checked == true) { TFilt(FSelect.PIDS); }
            }
        }

        private void PSelect_FormClosedid(object sender, FormClosedEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                this.Focus();
                this.Enabled = true;
                this.TopLevel = true;
                if (AddSel.Checked == true) { PFilt(IdSelectionForm.PIDS); }
                if (RemSel.Checked == true) { TFilt(IdSelectionForm.PIDS); }
            }
        }

        private void PSelect_FormClosedps(object sender, FormClosedEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                this.Focus();
                this.Enabled = true;
                this.TopLevel = true;
                if (AddSel.Checked == true) { PFilt(PSelect.PIDS); }
                if (RemSel.Checked == true) { TFilt(PSelect.PIDS); }
            }
        }

        public void PFilt(List<Element> pids)
        {
            if (pids.Count > 0)
            {
                IDS.AddRange(pids);
                // Distinct returns a new list, so IDS is replaced rather than changed in place.
                // For example, 3 elements plus 2 picks of which one is already present gives 4.
                IDS = IDS.Distinct(new ElementEqualityComparer()).ToList();
                // Assigning the count fires ValueChanged only if the count changed, which rebuilds
                // the rows.
                numericUpDown1.Value= IDS.Count;
                // Emptying the selector's list keeps a later close from applying the same picks
                // again.
                pids.Clear();
            }
        }

        public void TFilt(List<Element> pids)
        {
            if (pids.Count > 0)
            {
                // Elements match on integer id followed directly by document title, e.g. id 12 in
                // "A" gives "12A", so the same id in two documents stays distinct.
                List<string> rem = pids.Select(x => x.Id.IntegerValue.ToString() + x.Document.Title).ToList();
                IDS.RemoveAll(x => rem.Contains(x.Id.IntegerValue.ToString() + x.Document.Title));
                numericUpDown1.Value = IDS.Count;
                pids.Clear();
            }
        }

        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            // The counter is read-only and disabled, so only code changes it. A count below 1
            // disables Load Data and Preview and empties IDS and the table rows.
            if (numericUpDown1.Value < 1) {Loader.Enabled = false;button6.Enabled = false; IDS.Clear();ElementTable.Clear(); }
            else { Loader.Enabled = true;button6.Enabled = true;
                // Rows are rebuilt in IDS order, one per element, with only the key filled; Load
                // Data disables every control that changes IDS, so the rows are fixed before any
                // parameter column is added.
                ElementTable.Clear();foreach (Element x in IDS) { DataRow dr = ElementTable.NewRow(); dr["unid"] = x.Id.ToString() + "@" + x.Document.Title; ElementTable.Rows.Add(dr); }
            }
        }

        private void Loader_Click(object sender, EventArgs e)
        {
            if (IDS.Count > 0)
            {
                // This is a one-way switch: no handler here re-enables the selection controls, so
                // the element set is fixed for the rest of this window's life.
                AddSel.Enabled = false;RemSel.Enabled = false;button2.Enabled = false;button3.Enabled = false;
                button4.Enabled = false;button9.Enabled = false;
                Loader.Enabled = false;
                IP.Enabled = true;TP.Enabled = true;
                UserD.Enabled = true;Shared.Enabled = true;BuiltIn.Enabled = true;
                Add.Enabled = true;Remove.Enabled = true;Up.Enabled = true;Down.Enabled = true;
            }
        }

        private void IP_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking the partner fires its own handler as well, so PTypeFill can run twice for
            // one click; each run rebuilds the whole list.
            if (IP.Checked == true) { TP.Checked = false; }
            PTypeFill();
        }

        private void TP_CheckedChanged(object sender, EventArgs e)
        {
            if (TP.Checked == true) { IP.Checked = false; }
            PTypeFill();
        }

        private void Shared_CheckedChanged(object sender, EventArgs e)
        {
            if (Shared.Checked == true){BuiltIn.Checked = false;UserD.Checked = false;}
            PTypeFill();
        }

        private void BuiltIn_CheckedChanged(object sender, EventArgs e)
        {
            if (BuiltIn.Checked == true) { Shared.Checked = false; UserD.Checked = false; }
            PTypeFill();
        }

        private void UserD_CheckedChanged(object sender, EventArgs e)
        {
            if (UserD.Checked == true) { BuiltIn.Checked = false; Shared.Checked = false; }
            PTypeFill();
        }

        private void PTypeFill()
        {
            // PTypeFill leaves the combo untouched until one scope and one parameter kind are both
            // chosen.
            if(IP.Checked==true || TP.Checked == true) 
            {
                if(BuiltIn.Checked == true || UserD.Checked == true || Shared.Checked == true)
                {
                    // Instance mode reads each element's own parameters; type mode reads the
                    // parameters of its type element, and an element without one adds none.
                    // Built-in means a definition whose BuiltInParameter is not INVALID;
                    // user-defined is every other parameter.
                    var par = IDS.Select(x => IP.Checked == true? x.Parameters.Cast<Parameter>() : 
                    x.Document.GetElement(x.GetTypeId())?.Parameters.Cast<Parameter>() ?? Enumerable.Empty<Parameter>()).SelectMany(x => x).Where(x=>x.StorageType != StorageType.None && 
                    (Shared.Checked == true? x.IsShared : 
                    BuiltIn.Checked == true? (x.Definition as InternalDefinition).BuiltInParameter != BuiltInParameter.INVALID : 
                    (x.Definition as InternalDefinition).BuiltInParameter == BuiltInParameter.INVALID))
                    .GroupBy(x=>new {SetName = x.Definition.Name,ST = x.StorageType})
                    .Where(x=>x.Count() >0)
                    .Where(x => x.Key.ST != StorageType.None)
                    .Select(x => new {SetName=x.Key.SetName ,x.Key.ST,ID = x.First().IsShared? x.First().GUID.ToString(): x.First().Id.IntegerValue.ToString(),NParameterL = x.ToList()
                    }).Select(x=> new DataEx { SetName = x.SetName, StorageKind= x.ST, ID = x.ID, NParameterL = x.NParameterL});



                    // Groups are keyed by name and storage type, so one name stored two ways gives
                    // two entries. The ID is the GUID for shared parameters and the parameter id
                    // otherwise.
                    PType.DataSource = par.OrderBy(x => x.SetName).ToList();
                    PType.DisplayMember = "SetName";
                }
             }
        }


        private void Add_Click(object sender, EventArgs e)
        {
            // The ID is both the duplicate check and the column name. DataTable column names must
            // be unique, so the check stops a second add of the same entry from throwing.
            if (PType.SelectedIndex > -1)
            {
                DataEx p = PType.SelectedItem as DataEx;
                var ids = ParList.Items.Cast<DataEx>().Select(x => x.ID).ToList();
                if (!ids.Contains(p.ID))
                {
                    ParList.Items.Add(PType.SelectedItem);
                    ParList.ClearSelected();
                    ParList.DisplayMember = "SetName";
                    DataColumn column = new DataColumn();
                    // Cells hold the Parameter object itself; rows with no matching parameter stay
                    // DBNull.
                    column.DataType = typeof(Parameter); column.ColumnName = p.ID;
                    ElementTable.Columns.Add(column);
                    var unids = ElementTable.AsEnumerable().Select(x => x.Field<string>("unid")).ToList();
                    foreach (Parameter o in p.NParameterL)
                    {
                        // A parameter goes into its owner's row, a type's parameter into the row
                        // of each listed element of that type in its document. Keys are built the
                        // same way as in numericUpDown1_ValueChanged. The list index equals the
                        // row index because the list was read from the table in row order.
                        foreach (Element el in IDS.Where(x => x.Document.Title == o.Element.Document.Title && (x.Id.IntegerValue == o.Element.Id.IntegerValue || x.GetTypeId().IntegerValue == o.Element.Id.IntegerValue)))
                        {
                            int rowIndex = unids.IndexOf(el.Id.IntegerValue.ToString() + "@" + el.Document.Title);
                            ElementTable.Rows[rowIndex][p.ID] = o;
                        }
                    }
                }
            }
        }

        private void Remove_Click(object sender, EventArgs e)
        {
            // The item is read before ClearSelected, which would leave SelectedItem null.
            DataEx p = ParList.SelectedItem as DataEx;
            if (ParList.Items.Count > 0 && ParList.SelectedIndex > -1)
            {
                int a = ParList.SelectedIndex;
                ParList.ClearSelected();
                ParList.Items.RemoveAt(a);
                // Removing the column by name drops every stored value for that parameter.
                ElementTable.Columns.Remove(p.ID);
            }
        }

        private void Up_Click(object sender, EventArgs e)
        {
            DataEx p = ParList.SelectedItem as DataEx;
            if (ParList.Items.Count > 0 && ParList.SelectedIndex > -1)
            {
                int a = ParList.SelectedIndex;
                ParList.ClearSelected();
                if (a > 0)
                {
                    ParList.Items.RemoveAt(a);
                    ParList.Items.Insert(a - 1, p);
                    ParList.SelectedIndex = a - 1;
                    int o = 1;
                    // Ordinals start at 1 so "unid" stays first and the columns follow list order.
                    // For example, moving C up in [A,B,C] gives [A,C,B] with A=1, C=2, B=3.
                    foreach (DataEx q in ParList.Items) { ElementTable.Columns[q.ID].SetOrdinal(o); o++; }
                }
            }
        }

        private void Down_Click(object sender, EventArgs e)
        {
            if (ParList.Items.Count > 0 && ParList.SelectedIndex > -1)
            {
                int a = ParList.SelectedIndex;
                var p = ParList.SelectedItem;
                ParList.ClearSelected();
                // The last item has nowhere to go, so nothing moves when it is selected.
                if (a < ParList.Items.Count - 1)
                {
                    ParList.Items.RemoveAt(a);
                    ParList.Items.Insert(a + 1, p);
                    ParList.SelectedIndex = a + 1;
                    int o = 1;
                    foreach (DataEx q in ParList.Items) { ElementTable.Columns[q.ID].SetOrdinal(o); o++; }
                }
            }
        }

        private void button6_Click(object sender, EventArgs e)
        {

            Dictionary<Document, List<ElementType>> elestype = new Dictionary<Document, List<ElementType>>();
            foreach (var ele in IDS.GroupBy(x => x.Document))
            {
                // For each document the distinct type ids of its elements are resolved to
                // ElementType objects, skipping -1, the value of an element with no type, and
                // anything that does not resolve.
                var t = ele.Select(x => x.GetTypeId().IntegerValue)
                    .Where(x => x != -1).Distinct().Select(x => ele.Key.GetElement(new ElementId(x)) as ElementType).Where(x => x != null).ToList();
                elestype.Add(ele.Key, t);
            }

            // The preview reads its input from this static property, which must be set before it
            // is built.
            PreviewForm.ElementsByDocument = elestype;
            PreviewForm f = new PreviewForm();
            this.Enabled = false;
            f.FormClosed += new FormClosedEventHandler(Prev_FormClosed);
            f.Show();
        }

        private void Prev_FormClosed(object sender, FormClosedEventArgs e)
        {
            
            // The preview returns no data, so closing it only restores this form.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                this.Focus();
                this.Enabled = true;
                this.TopLevel = true;

            }
        }

        private void button5_Click(object sender, EventArgs e)
        {
            if (ParList.Items.Count > 0)
            {
                // The item list is copied with ToList, while the table and the two collections are
                // passed as they are.
                View.Items =ParList.Items.Cast<DataEx>().ToList();
                View.SourceTable = ElementTable;
                View.SItems = SItems;
                View.SumItems = SumItems;
                View f= new View();
                this.Enabled = false;
                f.FormClosed += new FormClosedEventHandler(View_FormClosed);
                f.Show();
                // The location is set after Show so the view opens over this window.
                f.Location = this.Location;

            }
        }

        private void View_FormClosed(object sender, FormClosedEventArgs e)
        {

            if (e.CloseReason == CloseReason.UserClosing)
            {
                this.Focus();
                this.Enabled = true;
                this.TopLevel = true;
                // The View form may have replaced the table or collections, so this form takes
                // back whatever it holds.
                BOQForm.ElementTable = View.SourceTable;
                BOQForm.SItems = View.SItems;
                BOQForm.SumItems = View.SumItems;

            }
        }
    }
}
