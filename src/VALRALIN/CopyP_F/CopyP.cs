/*
 * Builds a modeless Revit form that gathers a set of elements, then lets the user pick a target
 * parameter and either a source parameter or a typed value to copy into it. Elements are added or
 * removed through three selector forms that return their picks in static lists, which PFilt and
 * TFilt merge into the static IDS set. Once Load locks that set, the source and target drop-downs
 * are filled from those elements' parameters, and the target list is narrowed to storage types the
 * source can feed. Copy_Click queues each request in three index-aligned static lists and raises
 * an external event, whose handler Revit runs later.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObbeBex.VALRALIN.VALRALINHelp;

namespace ObbeBex.VALRALIN.CopyP_F
{

    [TransactionAttribute(TransactionMode.Manual)]
    public class CopyP : System.Windows.Forms.Form, IExternalCommand
    {
        /// <summary>
        /// Text typed in the value box, kept in step by textBox1_TextChanged. It is queued by
        /// Copy_Click when no source parameter is chosen.
        /// </summary>
        public static string Val { get; set; }
        public UIApplication UiApplication { get; set; }
        public UIDocument uidoc { get; set; }
        /// <summary>
        /// The static members below are shared by every instance, and the command constructor
        /// resets them, so opening the command starts a fresh selection and an empty queue.
        /// </summary>
        public static Document ActiveDocument { get; set; }
        public ExternalEvent External { get; set; }
        /// <summary>
        /// Working element set. PFilt replaces it with a new deduplicated list, so other forms get
        /// the current list only by being handed it again before each use.
        /// </summary>
        public static List<Element> IDS { get; set; }
        /// <summary>
        /// SourceData, TargetData and Vals grow together, one item each per queued copy, so index i
        /// in all three describes the same request. SourceData holds null when a typed value is
        /// used, and Vals holds null when a source parameter is used.
        /// </summary>
        public static List<DataEx> SourceData { get; set; }
        public static List<DataEx> TargetData { get; set; }
        public static List<string> Vals { get; set; }
        /// <summary>
        /// Revit builds the command object through this constructor. InitializeComponent sets Name
        /// to "CopyP", which Execute uses to look up an open window.
        /// </summary>
        public CopyP()
        {
            InitializeComponent();
        }

        public CopyP(ExternalCommandData commandData)
        {
            InitializeComponent();
            // StartPosition is set to Manual before CenterToScreen so the explicit centring
            // applies.
            Width = 483; Height = 366;
            StartPosition = FormStartPosition.Manual;
            CenterToScreen();
            UiApplication = commandData.Application;
            uidoc = UiApplication.ActiveUIDocument;
            ActiveDocument = uidoc.Document;
            // ExternalEvent.Create is called here, while Execute is running inside a Revit API
            // context, because Revit only allows creating external events from such a context.
            External = ExternalEvent.Create(new CopyParameterEventHandler());
            TargetData = new List<DataEx>();
            SourceData = new List<DataEx>();
            Vals = new List<string>();
            IDS = new List<Element>();
        }
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Only one window is kept: if a form named CopyP is already open, it is focused
            // instead of opening a second one. Show is modeless, so Execute returns Succeeded at
            // once while the form stays open.
            if (System.Windows.Forms.Application.OpenForms[Name]==null)
            {
                CopyP form = new CopyP(commandData);
                form.Show();
            }
            else { System.Windows.Forms.Application.OpenForms[Name].Focus(); }


            return Result.Succeeded;
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void Copy_Click(object sender, EventArgs e)
        {
            // A target is required. The source is the selected PType item if there is one,
            // otherwise the typed value. A typed value leaves PType empty, because
            // textBox1_TextChanged resets its list.
            if (PType1.SelectedIndex > -1)
            {
                TargetData.Add(PType1.SelectedItem as DataEx);
                if (PType.SelectedIndex > -1)
                {
                    SourceData.Add(PType.SelectedItem as DataEx);
                    Vals.Add(null);
                }
                else
                {
                    SourceData.Add(null);
                    Vals.Add(Val);
                }

                // Answering No only queues the entry. The next Yes applies everything queued since
                // the last one.
                if (MessageBox.Show("To Apply Changes now Press (Yes)\nTo add another parameter and do all later Press (No)", "Copy Parameters", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    Enabled = false;
                    // Raise only queues the request. The handler runs after this click returns,
                    // when Revit calls it, so the form is re-enabled before the queued entries are
                    // applied.
                    External.Raise();
                    Enabled = true;
                    this.TopLevel = true;
                    Focus();
                }
            }
        }

        private void button3_Click(object sender, EventArgs e)
        {

            // Setting the counter to 0 also triggers numericUpDown1_ValueChanged, which disables
            // Load and Preview. If the counter was already 0, no event fires, so the list is
            // cleared here too.
            IDS.Clear();
            numericUpDown1.Value = 0;
        }

        private void AddSel_CheckedChanged(object sender, EventArgs e)
        {
            // Each handler sets the partner to the opposite state, so exactly one of Add and
            // Remove stays checked. That decides whether a selector's result is merged or removed.
            if (AddSel.Checked) { RemSel.Checked = false; } else { RemSel.Checked = true; }
        }

        private void RemSel_CheckedChanged(object sender, EventArgs e)
        {
            if (RemSel.Checked) { AddSel.Checked = false; } else { AddSel.Checked = true; }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // The selector reads its inputs from static members, so they must be assigned before
            // it is constructed. This form is disabled until the selector closes.
            FSelect.CurrentDocument = ActiveDocument;
            FSelect.ClassN = Name;
            FSelect.IDS = IDS;
            FSelect se = new FSelect();
            Enabled = false;
            se.FormClosed += Select_FormClosed;
            se.Show();
        }

        private void button5_Click(object sender, EventArgs e)
        {
            IdSelectionForm.ActiveDocument = ActiveDocument;
            IdSelectionForm.ClassN = Name;
            IdSelectionForm.uidoc = uidoc;
            IdSelectionForm se = new IdSelectionForm();
            Enabled = false;
            se.FormClosed += PSelect_FormClosedid;
            se.Show();
        }

        private void button4_Click(object sender, EventArgs e)
        {
            PSelect.ActiveDocument = ActiveDocument;
            PSelect.ClassN = Name;
            PSelect.uidoc = uidoc;
            PSelect se = new PSelect();
            Enabled = false;
            se.FormClosed += PSelect_FormClosedps;
            se.Show();
        }

        /// <summary>
        /// Only a close the user starts re-enables this form and applies the picks. On any other
        /// close reason, the picks are ignored and this form stays disabled.
        /// </summary>
        private void Select_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                Focus();
                Enabled = true;
                this.TopLevel = true;
                if (AddSel.Checked)
                {
                    PFilt(FSelect.PIDS);
                }
                if (RemSel.Checked)
                {
                    TFilt(FSelect.PIDS);
                }
            }
        }
        private void PSelect_FormClosedid(object sender, FormClosedEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                Focus();
                Enabled = true;
                this.TopLevel = true;
                if (AddSel.Checked)
                {
                    PFilt(IdSelectionForm.PIDS);
                }
                if (RemSel.Checked)
                {
                    TFilt(IdSelectionForm.PIDS);
                }
            }
        }
        private void PSelect_FormClosedps(object sender, FormClosedEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                Focus();
                Enabled = true;
                this.TopLevel = true;
                if (AddSel.Checked)
                {
                    PFilt(PSelect.PIDS);
                }
                if (RemSel.Checked)
                {
                    TFilt(PSelect.PIDS);
                }
            }
        }

        /// <summary>
        /// Appends the picks, deduplicates with ElementIdentityComparer, and shows the new count.
        /// Clearing pids empties the selector's static result list, so stale picks are not applied
        /// twice. Empty input changes nothing.
        /// </summary>
        public void PFilt(List<Element> pids)
        {
            if (pids.Count > 0)
            {
                IDS.AddRange(pids);
                IDS = IDS.Distinct(new ElementIdentityComparer()).ToList();
                numericUpDown1.Value = IDS.Count;
                pids.Clear();
            }
        }
        /// <summary>
        /// Matches elements by element id text followed by document title. For example, id 1234 in
        /// a document titled Tower gives the key "1234Tower". Every IDS entry with a key in the
        /// removal set is dropped, so the same id in another document is kept.
        /// </summary>
        public void TFilt(List<Element> pids)
        {
            if (pids.Count > 0)
            {
                List<string> rem = pids.Select(x => x.Id.IntegerValue.ToString() + x.Document.Title).ToList();
                IDS.RemoveAll(x => rem.Contains(x.Id.IntegerValue.ToString() + x.Document.Title));
                numericUpDown1.Value = IDS.Count;
                pids.Clear();
            }
        }

        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            // The counter is read-only and disabled, so only code changes it. A count below 1
            // disables Load and Preview and empties the set.
            if (numericUpDown1.Value < 1)
            {
                Load.Enabled = false;
                button6.Enabled = false;
                IDS.Clear();
            }
            else
            {
                Load.Enabled = true;
                button6.Enabled = true;
            }
        }

        private void Load_Click(object sender, EventArgs e)
        {
            // Freezes the selection controls so IDS cannot change after the parameter lists are
            // built, and unlocks the source choices and value box.
            if (IDS.Count > 0)
            {
                AddSel.Enabled = false;
                RemSel.Enabled = false;
                button1.Enabled = false;
                button3.Enabled = false;
                button4.Enabled = false;
                button5.Enabled = false;
                Load.Enabled = false;
                textBox1.Enabled = true;
                IP.Enabled = true;
                TP.Enabled = true;
                Shared.Enabled = true;
                BuiltIn.Enabled = true;
                UserD.Enabled = true;
                Load.Enabled = false;
            }
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            // Any edit resets every radio and both drop-downs, so lists built from a previous
            // source choice never survive. Non-empty text disables the source parameter choices,
            // because the typed value replaces a source parameter.
            Val = textBox1.Text;
            IP.Checked = false;
            TP.Checked = false;
            BuiltIn.Checked = false;
            UserD.Checked = false;
            Shared.Checked = false;
            IP1.Checked = false;
            TP1.Checked = false;
            BuiltIn1.Checked = false;
            UserD1.Checked = false;
            Shared1.Checked = false;
            PType1.DataSource = new List<string>();
            PType.DataSource = new List<string>();
            if (!string.IsNullOrEmpty(textBox1.Text))
            {
                IP.Enabled = false;
                TP.Enabled = false;
                BuiltIn.Enabled = false;
                UserD.Enabled = false;
                Shared.Enabled = false;
                IP1.Enabled = true;
                TP1.Enabled = true;
                BuiltIn1.Enabled = true;
                UserD1.Enabled = true;
                Shared1.Enabled = true;
            }
            else
            {
                IP.Enabled = true;
                TP.Enabled = true;
                BuiltIn.Enabled = true;
                UserD.Enabled = true;
                Shared.Enabled = true;
                IP1.Enabled = false;
                TP1.Enabled = false;
                BuiltIn1.Enabled = false;
                UserD1.Enabled = false;
                Shared1.Enabled = false;
            }
        }

        private void IP_CheckedChanged(object sender, EventArgs e)
        {
            // Instance and Type exclude each other. Choosing a source kind also clears any typed
            // value. The list is refreshed on both check and uncheck, and PTypeFill does nothing
            // until one choice is made from each row.
            if (IP.Checked)
            {
                TP.Checked = false;
                textBox1.Text = "";
            }
            PTypeFill();
        }

        private void TP_CheckedChanged(object sender, EventArgs e)
        {
            if (TP.Checked)
            {
                IP.Checked = false;
                textBox1.Text = "";
            }
            PTypeFill();
        }

        private void Shared_CheckedChanged(object sender, EventArgs e)
        {
            if (Shared.Checked)
            {
                BuiltIn.Checked = false;
                UserD.Checked = false;
                textBox1.Text = "";
            }
            PTypeFill();
        }

        private void BuiltIn_CheckedChanged(object sender, EventArgs e)
        {
            if (BuiltIn.Checked)
            {
                Shared.Checked = false;
                UserD.Checked = false;
                textBox1.Text = "";
            }
            PTypeFill();
        }

        private void UserD_CheckedChanged(object sender, EventArgs e)
        {
            if (UserD.Checked)
            {
                BuiltIn.Checked = false;
                Shared.Checked = false;
                textBox1.Text = "";
            }
            PTypeFill();
        }

        private void IP1_CheckedChanged(object sender, EventArgs e)
        {
            // The target-side radios mirror the source-side ones but leave the typed value alone,
            // since a target is needed in both modes.
            if (IP1.Checked)
            {
                TP1.Checked = false;
            }
            PTypeFill1();
        }

        private void TP1_CheckedChanged(object sender, EventArgs e)
        {
            if (TP1.Checked)
            {
                IP1.Checked = false;
            }
            PTypeFill1();
        }

        private void Shared1_CheckedChanged(object sender, EventArgs e)
        {
            if (Shared1.Checked)
            {
                BuiltIn1.Checked = false;
                UserD1.Checked = false;
            }
            PTypeFill1();
        }

        private void BuiltIn1_CheckedChanged(object sender, EventArgs e)
        {
            if (BuiltIn1.Checked)
            {
                Shared1.Checked = false;
                UserD1.Checked = false;
            }
            PTypeFill1();
        }

        private void UserD1_CheckedChanged(object sender, EventArgs e)
        {
            if (UserD1.Checked)
            {
                BuiltIn1.Checked = false;
                Shared1.Checked = false;
            }
            PTypeFill1();
        }

        /// <summary>
        /// The list needs both an Instance/Type choice and a Shared/Built In/User Def choice. Type
        /// parameters are read from each element's type, and an element without one adds none.
        /// </summary>
        private void PTypeFill()
        {
            // Example: two selected walls that both expose a string Comments instance parameter
            // give one entry whose NParameterL holds both parameters. The same name with two
            // storage types gives two separate entries. ID is the GUID for shared parameters and
            // the parameter id number otherwise.
            if (IP.Checked || TP.Checked)
            {
                if (BuiltIn.Checked || UserD.Checked || Shared.Checked)
                {
                    var V = IDS.SelectMany(x => IP.Checked ? x.Parameters.Cast<Parameter>() : x.Document.GetElement(x.GetTypeId())?.Parameters.
                    Cast<Parameter>() ?? Enumerable.Empty<Parameter>()).
                   Where(x => x.StorageType != StorageType.None).Where(y => Shared.Checked ? y.IsShared :
                   BuiltIn.Checked ? (y.Definition as InternalDefinition).BuiltInParameter != BuiltInParameter.INVALID :
                   (y.Definition as InternalDefinition).BuiltInParameter == BuiltInParameter.INVALID).
                   GroupBy(x => new { SetName = x.Definition.Name, ST = x.StorageType }).
                   Where(x => x.Count() > 0).Where(x => x.Key.ST != StorageType.None).Select(x => new DataEx()
                   {
                       SetName = x.Key.SetName,
                       StorageKind = x.Key.ST,
                       ID = x.First().IsShared ? x.First().GUID.ToString() : x.First().Id.IntegerValue.ToString(),
                       NParameterL = x.ToList()
                   });
                    PType.DataSource = V.OrderBy(x => x.SetName).ToList();
                    PType.DisplayMember = "SetName";
                }
            }
        }

        private void PType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing a source unlocks the target choices and rebuilds the target list, so it
            // matches the new source's storage type.
            if (PType.SelectedIndex > -1)
            {
                IP1.Enabled = true;
                Shared1.Enabled = true;
                BuiltIn1.Enabled = true;
                UserD1.Enabled = true;
                TP1.Enabled = true;
                PTypeFill1();
            }
        }

        private void PTypeFill1()
        {

            StorageType st;
            if (PType.SelectedIndex > -1)
            {
                DataEx a = PType.SelectedItem as DataEx;
                // The target storage type accepted besides String: ElementId or None sources map
                // to String, and with no source (typed value) only String is used. For example, a
                // Double source keeps Double and String targets, and an ElementId source keeps
                // String targets only.
                st = a.StorageKind == StorageType.ElementId || a.StorageKind == StorageType.None ? StorageType.String : a.StorageKind;

            }
            else { st = StorageType.String; }

            if (IP1.Checked || TP1.Checked)
            {
                if (BuiltIn1.Checked || UserD1.Checked || Shared1.Checked)
                {
                    var V = IDS.SelectMany(x => IP1.Checked ? x.Parameters.Cast<Parameter>() : x.Document.GetElement(x.GetTypeId())?.Parameters.
                    Cast<Parameter>() ?? Enumerable.Empty<Parameter>()).
                   Where(x => x.StorageType != StorageType.None).Where(y => Shared1.Checked ? y.IsShared :
                   BuiltIn1.Checked ? (y.Definition as InternalDefinition).BuiltInParameter != BuiltInParameter.INVALID :
                   (y.Definition as InternalDefinition).BuiltInParameter == BuiltInParameter.INVALID).
                   GroupBy(x => new { SetName = x.Definition.Name, ST = x.StorageType }).
                   Where(x => x.Count() > 0).Where(x => x.Key.ST != StorageType.None).Select(x => new DataEx()
                   {
                       SetName = x.Key.SetName,
                       StorageKind = x.Key.ST,
                       ID = x.First().IsShared ? x.First().GUID.ToString() : x.First().Id.IntegerValue.ToString(),
                       NParameterL = x.ToList()
                   });
                    PType1.DataSource = V.Where(x => x.StorageKind == StorageType.String || x.StorageKind == st).OrderBy(x => x.SetName).ToList();
                    PType1.DisplayMember = "SetName";
                }
            }
        }

        private void PType1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Copy becomes available once a target is chosen.
            if (PType1.SelectedIndex > -1)
            {
                Copy.Enabled = true;
            }
        }

        private void button6_Click(object sender, EventArgs e)
        {
            // Builds the distinct element types of the selection, grouped by document, for
            // PreviewForm. A type id whose IntegerValue is -1 means the element has no type and is
            // skipped, as are ids that do not resolve to an ElementType.
            Dictionary<Document, List<ElementType>> elestype = new Dictionary<Document, List<ElementType>>();
            foreach (var item in IDS.GroupBy(x => x.Document))
            {
                List<ElementType> types = item.Select(x => x.GetTypeId().IntegerValue)
                    .Where(x => x != -1).Distinct().Select(x => item.Key.GetElement(new ElementId(x)) as ElementType).Where(x => x != null).ToList();
                elestype.Add(item.Key, types);
            }
            // PreviewForm reads its input from a static property, so it is assigned before the
            // form is constructed.
            PreviewForm.ElementsByDocument = elestype;
            PreviewForm preview = new PreviewForm();
            Enabled = false;
            preview.FormClosed += Prev_FormClosed;
            preview.Show();
        }
        private void Prev_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                Focus();
                Enabled = true;
                this.TopLevel = true;
            }
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // Stores the checkbox state in the static CallBack.Res flag. The form labels describe
            // the box as discarding local changes for cloud models when checked.
            if (checkBox1.Checked)
            {
                CallBack.Res = true;
            }
            else { CallBack.Res = false; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: Copy, Load, Preview, the value box and every parameter radio start
        /// disabled, and Add starts checked. With ControlBox off, the Close button is the only way
        /// to close the form.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CopyP));
            button2 = new System.Windows.Forms.Button();
            Copy = new System.Windows.Forms.Button();
            PType = new System.Windows.Forms.ComboBox();
            label4 = new System.Windows.Forms.Label();
            TP = new System.Windows.Forms.RadioButton();
            IP = new System.Windows.Forms.RadioButton();
            groupBox1 = new System.Windows.Forms.GroupBox();
            BuiltIn = new System.Windows.Forms.RadioButton();
            Shared = new System.Windows.Forms.RadioButton();
            UserD = new System.Windows.Forms.RadioButton();
            groupBox2 = new System.Windows.Forms.GroupBox();
            groupBox3 = new System.Windows.Forms.GroupBox();
            UserD1 = new System.Windows.Forms.RadioButton();
            Shared1 = new System.Windows.Forms.RadioButton();
            BuiltIn1 = new System.Windows.Forms.RadioButton();
            groupBox4 = new System.Windows.Forms.GroupBox();
            IP1 = new System.Windows.Forms.RadioButton();
            TP1 = new System.Windows.Forms.RadioButton();
            label2 = new System.Windows.Forms.Label();
            PType1 = new System.Windows.Forms.ComboBox();
            Load = new System.Windows.Forms.Button();
            textBox1 = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            groupBox5 = new System.Windows.Forms.GroupBox();
            groupBox6 = new System.Windows.Forms.GroupBox();
            button1 = new System.Windows.Forms.Button();
            numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            button3 = new System.Windows.Forms.Button();
            button4 = new System.Windows.Forms.Button();
            button5 = new System.Windows.Forms.Button();
            button6 = new System.Windows.Forms.Button();
            groupBox7 = new System.Windows.Forms.GroupBox();
            AddSel = new System.Windows.Forms.RadioButton();
            RemSel = new System.Windows.Forms.RadioButton();
            label6 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            checkBox1 = new System.Windows.Forms.CheckBox();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox3.SuspendLayout();
            groupBox4.SuspendLayout();
            groupBox5.SuspendLayout();
            groupBox6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDown1).BeginInit();
            groupBox7.SuspendLayout();
            SuspendLayout();
            // 
            // button2
            // 
            button2.Location = new System.Drawing.Point(383, 295);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(75, 23);
            button2.TabIndex = 3;
            button2.Text = "Close";
            button2.UseVisualStyleBackColor = true;
            button2.Click += new EventHandler(button2_Click);
            // 
            // Copy
            // 
            Copy.Enabled = false;
            Copy.Location = new System.Drawing.Point(11, 292);
            Copy.Name = "Copy";
            Copy.Size = new System.Drawing.Size(75, 23);
            Copy.TabIndex = 23;
            Copy.Text = "Set Values";
            Copy.UseVisualStyleBackColor = true;
            Copy.Click += new EventHandler(Copy_Click);
            // 
            // PType
            // 
            PType.DropDownStyle = ComboBoxStyle.DropDownList;
            PType.FormattingEnabled = true;
            PType.Location = new System.Drawing.Point(123, 86);
            PType.Name = "PType";
            PType.Size = new System.Drawing.Size(330, 21);
            PType.TabIndex = 6;
            PType.SelectedIndexChanged += new EventHandler(PType_SelectedIndexChanged);
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label4.Location = new System.Drawing.Point(7, 89);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(104, 16);
            label4.TabIndex = 12;
            label4.Text = "Parameter Name";
            // 
            // TP
            // 
            TP.AutoSize = true;
            TP.Enabled = false;
            TP.Location = new System.Drawing.Point(78, 12);
            TP.Margin = new Padding(3, 2, 3, 2);
            TP.Name = "TP";
            TP.Size = new System.Drawing.Size(49, 17);
            TP.TabIndex = 9;
            TP.Text = "Type";
            TP.UseVisualStyleBackColor = true;
            TP.CheckedChanged += new EventHandler(TP_CheckedChanged);
            // 
            // IP
            // 
            IP.AutoSize = true;
            IP.Enabled = false;
            IP.Location = new System.Drawing.Point(5, 12);
            IP.Margin = new Padding(3, 2, 3, 2);
            IP.Name = "IP";
            IP.Size = new System.Drawing.Size(67, 17);
            IP.TabIndex = 9;
            IP.Text = "Instance";
            IP.UseVisualStyleBackColor = true;
            IP.CheckedChanged += new EventHandler(IP_CheckedChanged);
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(IP);
            groupBox1.Controls.Add(TP);
            groupBox1.Location = new System.Drawing.Point(36, 46);
            groupBox1.Margin = new Padding(3, 2, 3, 2);
            groupBox1.Name = "groupBox1";
            groupBox1.Padding = new Padding(3, 2, 3, 2);
            groupBox1.Size = new System.Drawing.Size(136, 35);
            groupBox1.TabIndex = 30;
            groupBox1.TabStop = false;
            // 
            // BuiltIn
            // 
            BuiltIn.AutoSize = true;
            BuiltIn.Enabled = false;
            BuiltIn.Location = new System.Drawing.Point(82, 12);
            BuiltIn.Margin = new Padding(3, 2, 3, 2);
            BuiltIn.Name = "BuiltIn";
            BuiltIn.Size = new System.Drawing.Size(58, 17);
            BuiltIn.TabIndex = 9;
            BuiltIn.Text = "Built In";
            BuiltIn.UseVisualStyleBackColor = true;
            BuiltIn.CheckedChanged += new EventHandler(BuiltIn_CheckedChanged);
            // 
            // Shared
            // 
            Shared.AutoSize = true;
            Shared.Enabled = false;
            Shared.Location = new System.Drawing.Point(3, 12);
            Shared.Margin = new Padding(3, 2, 3, 2);
            Shared.Name = "Shared";
            Shared.Size = new System.Drawing.Size(59, 17);
            Shared.TabIndex = 9;
            Shared.Text = "Shared";
            Shared.UseVisualStyleBackColor = true;
            Shared.CheckedChanged += new EventHandler(Shared_CheckedChanged);
            // 
            // UserD
            // 
            UserD.AutoSize = true;
            UserD.Enabled = false;
            UserD.Location = new System.Drawing.Point(166, 12);
            UserD.Margin = new Padding(3, 2, 3, 2);
            UserD.Name = "UserD";
            UserD.Size = new System.Drawing.Size(67, 17);
            UserD.TabIndex = 10;
            UserD.Text = "User Def";
            UserD.UseVisualStyleBackColor = true;
            UserD.CheckedChanged += new EventHandler(UserD_CheckedChanged);
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(UserD);
            groupBox2.Controls.Add(Shared);
            groupBox2.Controls.Add(BuiltIn);
            groupBox2.Location = new System.Drawing.Point(178, 46);
            groupBox2.Margin = new Padding(3, 2, 3, 2);
            groupBox2.Name = "groupBox2";
            groupBox2.Padding = new Padding(3, 2, 3, 2);
            groupBox2.Size = new System.Drawing.Size(241, 35);
            groupBox2.TabIndex = 31;
            groupBox2.TabStop = false;
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(UserD1);
            groupBox3.Controls.Add(Shared1);
            groupBox3.Controls.Add(BuiltIn1);
            groupBox3.Location = new System.Drawing.Point(178, 18);
            groupBox3.Margin = new Padding(3, 2, 3, 2);
            groupBox3.Name = "groupBox3";
            groupBox3.Padding = new Padding(3, 2, 3, 2);
            groupBox3.Size = new System.Drawing.Size(244, 35);
            groupBox3.TabIndex = 35;
            groupBox3.TabStop = false;
            // 
            // UserD1
            // 
            UserD1.AutoSize = true;
            UserD1.Enabled = false;
            UserD1.Location = new System.Drawing.Point(169, 12);
            UserD1.Margin = new Padding(3, 2, 3, 2);
            UserD1.Name = "UserD1";
            UserD1.Size = new System.Drawing.Size(67, 17);
            UserD1.TabIndex = 10;
            UserD1.Text = "User Def";
            UserD1.UseVisualStyleBackColor = true;
            UserD1.CheckedChanged += new EventHandler(UserD1_CheckedChanged);
            // 
            // Shared1
            // 
            Shared1.AutoSize = true;
            Shared1.Enabled = false;
            Shared1.Location = new System.Drawing.Point(3, 12);
            Shared1.Margin = new Padding(3, 2, 3, 2);
            Shared1.Name = "Shared1";
            Shared1.Size = new System.Drawing.Size(59, 17);
            Shared1.TabIndex = 9;
            Shared1.Text = "Shared";
            Shared1.UseVisualStyleBackColor = true;
            Shared1.CheckedChanged += new EventHandler(Shared1_CheckedChanged);
            // 
            // BuiltIn1
            // 
            BuiltIn1.AutoSize = true;
            BuiltIn1.Enabled = false;
            BuiltIn1.Location = new System.Drawing.Point(85, 12);
            BuiltIn1.Margin = new Padding(3, 2, 3, 2);
            BuiltIn1.Name = "BuiltIn1";
            BuiltIn1.Size = new System.Drawing.Size(58, 17);
            BuiltIn1.TabIndex = 9;
            BuiltIn1.Text = "Built In";
            BuiltIn1.UseVisualStyleBackColor = true;
            BuiltIn1.CheckedChanged += new EventHandler(BuiltIn1_CheckedChanged);
            // 
            // groupBox4
            // 
            groupBox4.Controls.Add(IP1);
            groupBox4.Controls.Add(TP1);
            groupBox4.Location = new System.Drawing.Point(36, 18);
            groupBox4.Margin = new Padding(3, 2, 3, 2);
            groupBox4.Name = "groupBox4";
            groupBox4.Padding = new Padding(3, 2, 3, 2);
            groupBox4.Size = new System.Drawing.Size(136, 35);
            groupBox4.TabIndex = 34;
            groupBox4.TabStop = false;
            // 
            // IP1
            // 
            IP1.AutoSize = true;
            IP1.Enabled = false;
            IP1.Location = new System.Drawing.Point(5, 12);
            IP1.Margin = new Padding(3, 2, 3, 2);
            IP1.Name = "IP1";
            IP1.Size = new System.Drawing.Size(67, 17);
            IP1.TabIndex = 9;
            IP1.Text = "Instance";
            IP1.UseVisualStyleBackColor = true;
            IP1.CheckedChanged += new EventHandler(IP1_CheckedChanged);
            // 
            // TP1
            // 
            TP1.AutoSize = true;
            TP1.Enabled = false;
            TP1.Location = new System.Drawing.Point(78, 12);
            TP1.Margin = new Padding(3, 2, 3, 2);
            TP1.Name = "TP1";
            TP1.Size = new System.Drawing.Size(49, 17);
            TP1.TabIndex = 9;
            TP1.Text = "Type";
            TP1.UseVisualStyleBackColor = true;
            TP1.CheckedChanged += new EventHandler(TP1_CheckedChanged);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label2.Location = new System.Drawing.Point(15, 59);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(104, 16);
            label2.TabIndex = 33;
            label2.Text = "Parameter Name";
            // 
            // PType1
            // 
            PType1.DropDownStyle = ComboBoxStyle.DropDownList;
            PType1.FormattingEnabled = true;
            PType1.Location = new System.Drawing.Point(125, 58);
            PType1.Name = "PType1";
            PType1.Size = new System.Drawing.Size(328, 21);
            PType1.TabIndex = 32;
            PType1.SelectedIndexChanged += new EventHandler(PType1_SelectedIndexChanged);
            // 
            // Load
            // 
            Load.Enabled = false;
            Load.Location = new System.Drawing.Point(376, 38);
            Load.Name = "Load";
            Load.Size = new System.Drawing.Size(82, 23);
            Load.TabIndex = 53;
            Load.Text = "Load Data";
            Load.UseVisualStyleBackColor = true;
            Load.Click += new EventHandler(Load_Click);
            // 
            // textBox1
            // 
            textBox1.Enabled = false;
            textBox1.Location = new System.Drawing.Point(148, 24);
            textBox1.Name = "textBox1";
            textBox1.Size = new System.Drawing.Size(305, 20);
            textBox1.TabIndex = 54;
            textBox1.TextChanged += new EventHandler(textBox1_TextChanged);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.Location = new System.Drawing.Point(7, 24);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(126, 16);
            label1.TabIndex = 55;
            label1.Text = "Set Parameter Value";
            // 
            // groupBox5
            // 
            groupBox5.Controls.Add(groupBox4);
            groupBox5.Controls.Add(PType1);
            groupBox5.Controls.Add(label2);
            groupBox5.Controls.Add(groupBox3);
            groupBox5.Location = new System.Drawing.Point(5, 194);
            groupBox5.Name = "groupBox5";
            groupBox5.Size = new System.Drawing.Size(462, 92);
            groupBox5.TabIndex = 11;
            groupBox5.TabStop = false;
            groupBox5.Text = "Copy To";
            // 
            // groupBox6
            // 
            groupBox6.Controls.Add(PType);
            groupBox6.Controls.Add(label4);
            groupBox6.Controls.Add(groupBox1);
            groupBox6.Controls.Add(groupBox2);
            groupBox6.Controls.Add(label1);
            groupBox6.Controls.Add(textBox1);
            groupBox6.Location = new System.Drawing.Point(5, 72);
            groupBox6.Name = "groupBox6";
            groupBox6.Size = new System.Drawing.Size(462, 120);
            groupBox6.TabIndex = 56;
            groupBox6.TabStop = false;
            groupBox6.Text = "Copy From";
            // 
            // button1
            // 
            button1.Location = new System.Drawing.Point(9, 12);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(82, 23);
            button1.TabIndex = 57;
            button1.Text = "Filter Select";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(button1_Click);
            // 
            // numericUpDown1
            // 
            numericUpDown1.Enabled = false;
            numericUpDown1.Location = new System.Drawing.Point(16, 12);
            numericUpDown1.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            numericUpDown1.Name = "numericUpDown1";
            numericUpDown1.ReadOnly = true;
            numericUpDown1.Size = new System.Drawing.Size(71, 20);
            numericUpDown1.TabIndex = 58;
            numericUpDown1.TextAlign = HorizontalAlignment.Center;
            numericUpDown1.ThousandsSeparator = true;
            numericUpDown1.ValueChanged += new EventHandler(numericUpDown1_ValueChanged);
            // 
            // button3
            // 
            button3.Location = new System.Drawing.Point(16, 38);
            button3.Name = "button3";
            button3.Size = new System.Drawing.Size(71, 23);
            button3.TabIndex = 59;
            button3.Text = "Clear";
            button3.UseVisualStyleBackColor = true;
            button3.Click += new EventHandler(button3_Click);
            // 
            // button4
            // 
            button4.Location = new System.Drawing.Point(97, 12);
            button4.Name = "button4";
            button4.Size = new System.Drawing.Size(82, 23);
            button4.TabIndex = 60;
            button4.Text = "Pick Select";
            button4.UseVisualStyleBackColor = true;
            button4.Click += new EventHandler(button4_Click);
            // 
            // button5
            // 
            button5.Location = new System.Drawing.Point(185, 12);
            button5.Name = "button5";
            button5.Size = new System.Drawing.Size(82, 23);
            button5.TabIndex = 61;
            button5.Text = "ID Select";
            button5.UseVisualStyleBackColor = true;
            button5.Click += new EventHandler(button5_Click);
            // 
            // button6
            // 
            button6.Enabled = false;
            button6.Location = new System.Drawing.Point(376, 12);
            button6.Name = "button6";
            button6.Size = new System.Drawing.Size(82, 23);
            button6.TabIndex = 62;
            button6.Text = "Preview";
            button6.UseVisualStyleBackColor = true;
            button6.Click += new EventHandler(button6_Click);
            // 
            // groupBox7
            // 
            groupBox7.Controls.Add(AddSel);
            groupBox7.Controls.Add(RemSel);
            groupBox7.Controls.Add(button1);
            groupBox7.Controls.Add(button4);
            groupBox7.Controls.Add(button5);
            groupBox7.Location = new System.Drawing.Point(93, 4);
            groupBox7.Name = "groupBox7";
            groupBox7.Size = new System.Drawing.Size(277, 62);
            groupBox7.TabIndex = 68;
            groupBox7.TabStop = false;
            // 
            // AddSel
            // 
            AddSel.AutoSize = true;
            AddSel.Checked = true;
            AddSel.Location = new System.Drawing.Point(59, 40);
            AddSel.Margin = new Padding(3, 2, 3, 2);
            AddSel.Name = "AddSel";
            AddSel.Size = new System.Drawing.Size(44, 17);
            AddSel.TabIndex = 62;
            AddSel.TabStop = true;
            AddSel.Text = "Add";
            AddSel.UseVisualStyleBackColor = true;
            AddSel.CheckedChanged += new EventHandler(AddSel_CheckedChanged);
            // 
            // RemSel
            // 
            RemSel.AutoSize = true;
            RemSel.Location = new System.Drawing.Point(166, 40);
            RemSel.Margin = new Padding(3, 2, 3, 2);
            RemSel.Name = "RemSel";
            RemSel.Size = new System.Drawing.Size(64, 17);
            RemSel.TabIndex = 63;
            RemSel.Text = "Remove";
            RemSel.UseVisualStyleBackColor = true;
            RemSel.CheckedChanged += new EventHandler(RemSel_CheckedChanged);
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(114, 306);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(162, 13);
            label6.TabIndex = 78;
            label6.Text = "Uncheck to keep Local Changes)";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(114, 293);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(252, 13);
            label3.TabIndex = 77;
            label3.Text = "For Cloud Models (Check to Discard Local Changes,";
            // 
            // checkBox1
            // 
            checkBox1.AutoSize = true;
            checkBox1.Location = new System.Drawing.Point(98, 295);
            checkBox1.Name = "checkBox1";
            checkBox1.Size = new System.Drawing.Size(15, 14);
            checkBox1.TabIndex = 76;
            checkBox1.UseVisualStyleBackColor = true;
            checkBox1.CheckedChanged += new EventHandler(checkBox1_CheckedChanged);
            // 
            // CopyP
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(467, 328);
            ControlBox = false;
            Controls.Add(label6);
            Controls.Add(label3);
            Controls.Add(checkBox1);
            Controls.Add(groupBox7);
            Controls.Add(button6);
            Controls.Add(button3);
            Controls.Add(numericUpDown1);
            Controls.Add(groupBox6);
            Controls.Add(groupBox5);
            Controls.Add(Load);
            Controls.Add(Copy);
            Controls.Add(button2);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            Name = "CopyP";
            Text = "Copy Parameters";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            groupBox5.ResumeLayout(false);
            groupBox5.PerformLayout();
            groupBox6.ResumeLayout(false);
            groupBox6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDown1).EndInit();
            groupBox7.ResumeLayout(false);
            groupBox7.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button Copy;
        private System.Windows.Forms.ComboBox PType;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RadioButton TP;
        private System.Windows.Forms.RadioButton IP;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton BuiltIn;
        private System.Windows.Forms.RadioButton Shared;
        private System.Windows.Forms.RadioButton UserD;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.RadioButton UserD1;
        private System.Windows.Forms.RadioButton Shared1;
        private System.Windows.Forms.RadioButton BuiltIn1;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.RadioButton IP1;
        private System.Windows.Forms.RadioButton TP1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox PType1;
        /// <summary>
        /// The new modifier hides the inherited Form.Load event, so Load in this class always means
        /// the Load Data button.
        /// </summary>
        private new System.Windows.Forms.Button Load;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.RadioButton AddSel;
        private System.Windows.Forms.RadioButton RemSel;
    }
}
