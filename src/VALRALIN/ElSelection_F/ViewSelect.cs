/*
 * A Revit external command opens one modeless WinForms window that collects a working set of
 * elements in the static IDS list, then works on that set. Three picker forms (FSelect, PSelect,
 * IdSelectionForm) are given the document and this form's Name through static properties. While a
 * picker is open this form is disabled. When the user closes the picker, its PIDS list is added to
 * IDS or removed from it. The read-only counter enables or disables the action buttons. Load
 * computes a combined extent into the static PMin, PMax and BoundingBox, which Zoom and the
 * external event created with SectionBoxEventHandler can then use.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObbeBex.VALRALIN.VALRALINHelp;
using ComboBox = System.Windows.Forms.ComboBox;
using Form = System.Windows.Forms.Form;
using Point = System.Drawing.Point;
using View = Autodesk.Revit.DB.View;

namespace ObbeBex.VALRALIN.ElSelection_F {
	/// <summary>
	/// With manual mode Revit opens no transaction for this command, so any model change made later
	/// must open its own.
	/// </summary>
	[Transaction(TransactionMode.Manual)]
	public class ViewSelect : Form, IExternalCommand {
		private IContainer components;
		private ComboBox comboBox1;
		private Button button2;
		private Button button3;
		private Button button4;
		private GroupBox groupBox2;
		private Button button6;
		private NumericUpDown numericUpDown1;
		private Button button1;
		private ComboBox comboBox3;
		private Label label4;
		private Label label3;
		private Button button10;
		private Button button11;
		private Button button12;
		private Button button8;
		private Button button9;
		private Button button5;
		private RadioButton AddSel;
		private RadioButton RemSel;
		private Button button7;
		private GroupBox groupBox1;

		public UIApplication app { get; set; }
		public UIDocument uidoc { get; set; }
		public Document doc { get; set; }
		public ExternalEvent External { get; set; }
		public Result LastResult { get; set; }
		public static XYZ PMax { get; set; }
		public static XYZ PMin { get; set; }
		public static BoundingBoxXYZ BoundingBox { get; set; }
		public static List<Element> IDS { get; set; } = null;
		public static ElementId ViewFamilyTypeId { get; set; }

		/// <summary>
		/// Revit creates the command object through this constructor, so Execute runs on an
		/// instance whose app, uidoc, doc and External are still null; only Name is set, by
		/// InitializeComponent.
		/// </summary>
		public ViewSelect() {
			InitializeComponent();
		}

		/// <summary>
		/// The command data fills the Revit handles and resets every static value, so a new window
		/// starts with an empty IDS.
		/// </summary>
		public ViewSelect(ExternalCommandData commandData) {
			InitializeComponent();
			Width = 401;
			Height = 252;
			StartPosition = FormStartPosition.Manual;
			CenterToScreen();
			app = commandData.Application;
			uidoc = app.ActiveUIDocument;
			doc = uidoc.Document;
			// The external event is created once per window and raised by View in 3D, because
			// Revit API work has to run in Revit's own context and not from a WinForms click.
			External = ExternalEvent.Create(new SectionBoxEventHandler());
			IDS = new List<Element>();
			PMax = new XYZ();
			PMin = new XYZ();
			BoundingBox = new BoundingBoxXYZ();
			// The document needs at least one ViewFamilyType of the three-dimensional family;
			// otherwise FirstOrDefault returns null and reading Id throws.
			ViewFamilyTypeId = (from x in new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>() where x.ViewFamily == ViewFamily.ThreeDimensional select x).FirstOrDefault().Id;
			// Later code compares these entries as exact strings, and the chosen text is handed to
			// ThreeDSB.Val, so wording changes must be made in both places.
			_ = comboBox3.Items.Add("Please Select View Type");
			_ = comboBox3.Items.Add("Floor Plan");
			_ = comboBox3.Items.Add("Ceiling Plan");
			_ = comboBox3.Items.Add("Section");
			_ = comboBox3.Items.Add("3D");
			_ = comboBox3.Items.Add("New 3D");
			// Setting the index fires comboBox3_SelectedIndexChanged; the placeholder text matches
			// no branch, so the view list gets no data source.
			comboBox3.SelectedIndex = 0;
		}

		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {
			// Name is "ViewSelect" from InitializeComponent, so this lookup finds an already open
			// window and stops a second one from opening.
			if (Application.OpenForms[Name] == null) {
				var myForm = new ViewSelect(commandData);
				// Show keeps the window modeless, so Execute returns Succeeded at once while the
				// window stays open.
				myForm.Show();
			}
			else { Application.OpenForms[Name].Focus(); }
			return Result.Succeeded;

		}

		#region Command_Select_Buttons

		#region Tool_Buttons


		private void button3_Click(object sender, System.EventArgs e) {
			Close();
		}

		private void button4_Click(object sender, System.EventArgs e) {
			ThreeDSB.Val = comboBox3.SelectedItem as string;
			// Raise only queues the handler, which Revit runs later, after this click handler has
			// returned.
			External.Raise();
			TopLevel = true;
			Focus();
		}

		/// <summary>
		/// This handler and RemSel_CheckedChanged keep exactly one option checked. Setting the
		/// other button to the value it already has raises no further event, so the two handlers
		/// stop after one step.
		/// </summary>
		private void AddSel_CheckedChanged(object sender, System.EventArgs e) {
			if (AddSel.Checked == true) {
				RemSel.Checked = false;
			}
			else { RemSel.Checked = true; }
		}

		private void RemSel_CheckedChanged(object sender, System.EventArgs e) {
			if (RemSel.Checked == true) {
				AddSel.Checked = false;
			}
			else { AddSel.Checked = true; }
		}

		#endregion

		#region Picking_Buttons
		/// <summary>
		/// The picker receives the current IDS list object, and this window stays disabled until
		/// Select_FormClosed runs.
		/// </summary>
		private void button11_Click(object sender, System.EventArgs e) {
			FSelect.CurrentDocument = doc;
			FSelect.ClassN = Name;
			FSelect.IDS = IDS;
			var myForm = new FSelect();
			Enabled = false;
			myForm.FormClosed += new FormClosedEventHandler(Select_FormClosed);
			myForm.Show();
		}

		private void button8_Click_1(object sender, System.EventArgs e) {
			PSelect.ActiveDocument = doc;
			PSelect.ClassN = Name;
			PSelect.uidoc = uidoc;
			var myForm = new PSelect();
			Enabled = false;
			myForm.FormClosed += new FormClosedEventHandler(PSelect_FormClosedps);
			myForm.Show();
		}

		private void button9_Click(object sender, System.EventArgs e) {
			IdSelectionForm.ActiveDocument = doc;
			IdSelectionForm.ClassN = Name;
			IdSelectionForm.uidoc = uidoc;
			var myForm = new IdSelectionForm();
			Enabled = false;
			myForm.FormClosed += new FormClosedEventHandler(PSelect_FormClosedid);
			myForm.Show();
		}

		/// <summary>
		/// Only a close by the user re-enables the window and applies the picker's PIDS; a close
		/// for any other reason leaves the window disabled.
		/// </summary>
		private void Select_FormClosed(object sender, FormClosedEventArgs e) {
			if (e.CloseReason == CloseReason.UserClosing) {
				Focus();
				Enabled = true;
				TopLevel = true;
				if (AddSel.Checked == true) {
					PFilt(FSelect.PIDS);
				}
				if (RemSel.Checked == true) {
					TFilt(FSelect.PIDS);
				}
			}
		}

		private void PSelect_FormClosedid(object sender, FormClosedEventArgs e) {
			if (e.CloseReason == CloseReason.UserClosing) {
				Focus();
				Enabled = true;
				TopLevel = true;
				if (AddSel.Checked == true) {
					PFilt(IdSelectionForm.PIDS);
				}
				if (RemSel.Checked == true) {
					TFilt(IdSelectionForm.PIDS);
				}
			}
		}

		private void PSelect_FormClosedps(object sender, FormClosedEventArgs e) {
			if (e.CloseReason == CloseReason.UserClosing) {
				Focus();
				Enabled = true;
				TopLevel = true;
				if (AddSel.Checked == true) {
					PFilt(PSelect.PIDS);
				}
				if (RemSel.Checked == true) {
					TFilt(PSelect.PIDS);
				}
			}
		}
		#endregion

		/// <summary>
		/// Example: IDS holds A and B and pids holds B and C; AddRange gives A, B, B, C, and
		/// Distinct leaves A, B, C, so the counter shows 3. The counter's Maximum is 1,000,000, and
		/// setting a larger value throws. Clearing pids stops the picker's static list from being
		/// applied a second time.
		/// </summary>
		public void PFilt(List<Element> pids) {
			if (pids.Count > 0) {

				IDS.AddRange(pids);
				// AddRange has already grown the existing IDS list. The ElementComparer then drops
				// duplicates, and IDS is replaced with a new list.
				IDS = IDS.Distinct(new ElementComparer()).ToList();
				numericUpDown1.Value = IDS.Count;
				pids.Clear();
			}
		}

		/// <summary>
		/// Elements are matched by their integer id joined to their document title, for example
		/// "123Model". An element with the same id in a different document is therefore kept.
		/// </summary>
		public void TFilt(List<Element> pids) {
			if (pids.Count > 0) {
				var rem = pids.Select(x => x.Id.IntegerValue.ToString() + x.Document.Title).ToList();
				IDS.RemoveAll(x => rem.Contains(x.Id.IntegerValue.ToString() + x.Document.Title));
				numericUpDown1.Value = IDS.Count;
				pids.Clear();
			}
		}

		/// <summary>
		/// A count below 1 disables the view and output controls and empties IDS. The else branch
		/// turns on only Preview, Load, Show ID and Select; the view controls open only after Load.
		/// </summary>
		private void numericUpDown1_ValueChanged(object sender, System.EventArgs e) {
			if (numericUpDown1.Value < 1m) {
				comboBox1.Enabled = false;
				comboBox3.Enabled = false;
				button4.Enabled = false;
				button2.Enabled = false;
				button10.Enabled = false;
				button7.Enabled = false;
				button5.Enabled = false;
				button6.Enabled = false;
				button12.Enabled = false;
				IDS.Clear();
			}
			else {

				button5.Enabled = true;
				button7.Enabled = true;
				button6.Enabled = true;
				button12.Enabled = true;
			}
		}

		/// <summary>
		/// Load freezes the set: picking, the Add and Remove options, and Clear are all disabled
		/// before the extent is computed.
		/// </summary>
		private void button7_Click(object sender, System.EventArgs e) {
			if (IDS.Count > 0) {
				comboBox3.Enabled = true;
				button7.Enabled = false;
				button11.Enabled = false;
				button8.Enabled = false;
				button9.Enabled = false;
				AddSel.Enabled = false;
				RemSel.Enabled = false;
				button1.Enabled = false;
				GetBBX();
			}
		}

		/// <summary>
		/// Setting the value to 0 fires numericUpDown1_ValueChanged if the count was not already 0,
		/// and that handler clears IDS again and disables the same controls.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e) {
			button6.Enabled = false;
			comboBox1.Enabled = false;
			comboBox3.Enabled = false;
			button4.Enabled = false;
			button2.Enabled = false;
			button10.Enabled = false;
			IDS.Clear();
			numericUpDown1.Value = 0;
		}
		#endregion

		/// <summary>
		/// Host elements use their box in the active view. Linked elements are found through the
		/// first link instance whose name contains the element's document title, read again from
		/// that link document by id, and their two corners are mapped with the link's total
		/// transform. Example: boxes (0,0,0)-(2,2,2) and (1,-1,0)-(3,1,1) give PMin (0,-1,0) and
		/// PMax (3,2,2). If no element yields a box, Min on the empty list throws.
		/// </summary>
		public void GetBBX() {
			var mn = new List<XYZ>();
			var mx = new List<XYZ>();
			foreach (var el in IDS) {
				if (el.Document.Title == doc.Title) {
					var Bbx = el.get_BoundingBox(doc.ActiveView);
					// An element with no box in the active view adds nothing to the extent.
					if (Bbx != null) {
						mn.Add(Bbx.Min);
						mx.Add(Bbx.Max);
					}
				}
				else {
					var collector = new FilteredElementCollector(doc);

					var link = (from x in collector.OfClass(typeof(RevitLinkInstance)).WhereElementIsNotElementType().ToElements().Cast<RevitLinkInstance>().ToList() where x.Name.Contains(el.Document.Title) select x).FirstOrDefault();
					if (link != null) {
						var l = link.GetLinkDocument().GetElement(el.Id);
						var transform = link.GetTotalTransform();
						var l2 = l.get_BoundingBox(doc.ActiveView);
						if (l2 != null) {
							mn.Add(transform.OfPoint(l2.Min));
							mx.Add(transform.OfPoint(l2.Max));
						}
					}
				}
			}
			var x1 = mn.Select(x => x.X).Min();
			var y1 = mn.Select(x => x.Y).Min();
			var z1 = mn.Select(x => x.Z).Min();
			var x2 = mx.Select(x => x.X).Max();
			var y2 = mx.Select(x => x.Y).Max();
			var z2 = mx.Select(x => x.Z).Max();
			PMin = new XYZ(x1, y1, z1);
			PMax = new XYZ(x2, y2, z2);
			BoundingBox.Min = PMin;
			BoundingBox.Max = PMax;
		}

		private void comboBox3_SelectedIndexChanged(object sender, System.EventArgs e) {
			button2.Enabled = false;
			button4.Enabled = false;
			button10.Enabled = false;
			comboBox1.Enabled = false;
			var views = new List<View>();
			// The view list is rebuilt on every change; an element that throws while being read is
			// skipped.
			foreach (Element el in new FilteredElementCollector(doc).OfClass(typeof(View)).WhereElementIsNotElementType().ToElements().ToList()) {
				try {
					var V = el as View;
					if (V.IsTemplate == false) {
						views.Add(V);
					}
				}
				catch (System.Exception) { }
			}
			// Views are sorted by name, and each branch below filters this list by the ViewType
			// that matches the chosen text.
			views = views.OrderBy(x => x.Name).ToList();
			if ((comboBox3.SelectedItem as string) == "Floor Plan") {
				comboBox1.DataSource = views.Where(x => x.ViewType == ViewType.FloorPlan).ToList();
				comboBox1.Enabled = true;
			}
			else if ((comboBox3.SelectedItem as string) == "Ceiling Plan") {
				comboBox1.DataSource = views.Where(x => x.ViewType == ViewType.CeilingPlan).ToList();
				comboBox1.Enabled = true;
			}
			else if ((comboBox3.SelectedItem as string) == "Section") {
				comboBox1.DataSource = views.Where(x => x.ViewType == ViewType.Section).ToList();
				comboBox1.Enabled = true;
			}
			else if ((comboBox3.SelectedItem as string) == "3D") {
				comboBox1.DataSource = views.Where(x => x.ViewType == ViewType.ThreeD).ToList();
				comboBox1.Enabled = true;
			}
			else if ((comboBox3.SelectedItem as string) == "New 3D") {
				comboBox1.DataSource = null;
				comboBox1.Enabled = false;
				button4.Enabled = true;
				button2.Enabled = false;
			}
			// The list shows each View's Name, while SelectedItem stays the View object that
			// button10_Click opens.
			comboBox1.DisplayMember = "Name";

		}

		private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e) {
			button2.Enabled = false;
			button4.Enabled = false;
			button10.Enabled = false;
			// Open is enabled only when the chosen view is not already the active view.
			if (doc.ActiveView.Name != (comboBox1.SelectedItem as View)?.Name) {
				if ((comboBox1.SelectedItem as View)?.Name == "New 3D") {
					button10.Enabled = false;
				}
				else { button10.Enabled = true; }
			}
		}

		private void button10_Click(object sender, System.EventArgs e) {
			button2.Enabled = false;
			button4.Enabled = false;
			if (comboBox1.SelectedIndex > -1) {
				var view = comboBox1.SelectedItem as View;
				uidoc.RequestViewChange(view);
				// Button states are set from the active view's type after the switch, and View in
				// 3D is offered only for a 3D view.
				uidoc.ActiveView = view;
				if (doc.ActiveView.ViewType == ViewType.FloorPlan) {
					button2.Enabled = true;
				}
				else if (doc.ActiveView.ViewType == ViewType.CeilingPlan) {
					button2.Enabled = true;
				}
				else if (doc.ActiveView.ViewType == ViewType.Section) {
					button2.Enabled = true;
				}
				else if (doc.ActiveView.ViewType == ViewType.ThreeD) {
					button2.Enabled = true;
					button4.Enabled = true;
				}
				Focus();
			}
		}

		private void button2_Click(object sender, System.EventArgs e) {
			// The extent is recomputed because get_BoundingBox depends on the active view, which
			// Open may have changed since Load.
			GetBBX();
			foreach (var uiView in uidoc.GetOpenUIViews().ToList()) {
				// Only the open UI view that shows the active view is zoomed to the PMin–PMax
				// rectangle.
				if (uiView.ViewId == doc.ActiveView.Id) {
					uiView.ZoomAndCenterRectangle(PMin, PMax);
				}
			}
			Focus();
		}

		private void button6_Click(object sender, System.EventArgs e) {
			if (IDS.Count > 0) {
				var groups = from x in IDS group x by x.Document.Title;
				// One IdListForm opens for each document title, listing that document's ids joined
				// by ";", for example "101;205;307".
				foreach (var item in (from x in groups select x.Key).Distinct().ToList()) {
					var cl = (from x in groups where x.Key == item select x).First();
					var Ids = (from x in cl select x.Id.IntegerValue).ToList();
					var group = string.Join(";", Ids);
					var frm = new IdListForm(item, group);
					frm.Show();
				}
			}
		}

		private void button12_Click(object sender, System.EventArgs e) {
			// Only elements from the host document can be selected here, so linked elements are
			// dropped before the window closes.
			var Ids = (from x in IDS where x.Document.Title == doc.Title select x.Id).ToList();
			uidoc.Selection.SetElementIds(Ids);
			Close();
		}

		private void button5_Click(object sender, System.EventArgs e) {
			var dic = new Dictionary<Document, List<ElementType>>();
			foreach (var item in IDS.GroupBy(x => x.Document)) {
				// Type ids of -1 are left out, and only ids that resolve to an ElementType in that
				// element's own document are kept. GroupBy gives each document once, so dic.Add
				// never meets a duplicate key.
				var el = (from x in (from x in item select x.GetTypeId().IntegerValue).Distinct().Where(x => x != -1)
						  where item.Key.GetElement(new ElementId(x)) as ElementType != null select item.Key.GetElement(new ElementId(x)) as ElementType).ToList();
				dic.Add(item.Key, el);
			}
			PreviewForm.ElementsByDocument = dic;
			var myForm = new PreviewForm();
			Enabled = false;
			myForm.FormClosed += new FormClosedEventHandler(Prev_FormClosed);
			myForm.Show();
		}
		private void Prev_FormClosed(object sender, FormClosedEventArgs e) {
			if (e.CloseReason == CloseReason.UserClosing) {
				Focus();
				Enabled = true;
				TopLevel = true;
			}
		}
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// ControlBox is false, so Close and Select are the only ways to close the window. The
		/// counter is read-only and changes only through code.
		/// </summary>
		private void InitializeComponent() {
			var resources = new ComponentResourceManager(typeof(ViewSelect));
			comboBox1 = new ComboBox();
			button2 = new Button();
			button3 = new Button();
			button4 = new Button();
			groupBox2 = new GroupBox();
			button10 = new Button();
			label4 = new Label();
			label3 = new Label();
			comboBox3 = new ComboBox();
			button12 = new Button();
			button6 = new Button();
			numericUpDown1 = new NumericUpDown();
			button1 = new Button();
			button8 = new Button();
			button11 = new Button();
			button9 = new Button();
			button5 = new Button();
			AddSel = new RadioButton();
			RemSel = new RadioButton();
			button7 = new Button();
			groupBox1 = new GroupBox();
			groupBox2.SuspendLayout();
			((ISupportInitialize)numericUpDown1).BeginInit();
			groupBox1.SuspendLayout();
			SuspendLayout();
			// 
			// comboBox1
			// 
			comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBox1.Enabled = false;
			comboBox1.FormattingEnabled = true;
			comboBox1.Location = new Point(50, 47);
			comboBox1.Name = "comboBox1";
			comboBox1.Size = new Size(243, 21);
			comboBox1.TabIndex = 0;
			comboBox1.SelectedIndexChanged += new System.EventHandler(comboBox1_SelectedIndexChanged);
			// 
			// button2
			// 
			button2.Enabled = false;
			button2.Location = new Point(50, 77);
			button2.Name = "button2";
			button2.Size = new Size(70, 23);
			button2.TabIndex = 2;
			button2.Text = "Zoom";
			button2.UseVisualStyleBackColor = true;
			button2.Click += new System.EventHandler(button2_Click);
			// 
			// button3
			// 
			button3.Location = new Point(299, 77);
			button3.Name = "button3";
			button3.Size = new Size(60, 24);
			button3.TabIndex = 3;
			button3.Text = "Close";
			button3.UseVisualStyleBackColor = true;
			button3.Click += new System.EventHandler(button3_Click);
			// 
			// button4
			// 
			button4.Enabled = false;
			button4.Location = new Point(218, 77);
			button4.Name = "button4";
			button4.Size = new Size(75, 23);
			button4.TabIndex = 4;
			button4.Text = "View in 3D";
			button4.UseVisualStyleBackColor = true;
			button4.Click += new System.EventHandler(button4_Click);
			// 
			// groupBox2
			// 
			groupBox2.BackColor = SystemColors.Menu;
			groupBox2.Controls.Add(button10);
			groupBox2.Controls.Add(label4);
			groupBox2.Controls.Add(label3);
			groupBox2.Controls.Add(button3);
			groupBox2.Controls.Add(comboBox3);
			groupBox2.Controls.Add(comboBox1);
			groupBox2.Controls.Add(button4);
			groupBox2.Controls.Add(button2);
			groupBox2.Location = new Point(8, 96);
			groupBox2.Name = "groupBox2";
			groupBox2.Size = new Size(365, 110);
			groupBox2.TabIndex = 10;
			groupBox2.TabStop = false;
			groupBox2.Text = "View";
			// 
			// button10
			// 
			button10.Enabled = false;
			button10.Location = new Point(299, 16);
			button10.Name = "button10";
			button10.Size = new Size(60, 52);
			button10.TabIndex = 15;
			button10.Text = "Open";
			button10.UseVisualStyleBackColor = true;
			button10.Click += new System.EventHandler(button10_Click);
			// 
			// label4
			// 
			label4.AutoSize = true;
			label4.Location = new Point(6, 19);
			label4.Name = "label4";
			label4.Size = new Size(35, 13);
			label4.TabIndex = 14;
			label4.Text = "Type:";
			// 
			// label3
			// 
			label3.AutoSize = true;
			label3.Location = new Point(6, 50);
			label3.Name = "label3";
			label3.Size = new Size(38, 13);
			label3.TabIndex = 13;
			label3.Text = "Views:";
			// 
			// comboBox3
			// 
			comboBox3.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBox3.Enabled = false;
			comboBox3.FormattingEnabled = true;
			comboBox3.Location = new Point(50, 16);
			comboBox3.Name = "comboBox3";
			comboBox3.Size = new Size(243, 21);
			comboBox3.TabIndex = 0;
			comboBox3.SelectedIndexChanged += new System.EventHandler(comboBox3_SelectedIndexChanged);
			// 
			// button12
			// 
			button12.Enabled = false;
			button12.Location = new Point(282, 70);
			button12.Name = "button12";
			button12.Size = new Size(87, 23);
			button12.TabIndex = 16;
			button12.Text = "Select";
			button12.UseVisualStyleBackColor = true;
			button12.Click += new System.EventHandler(button12_Click);
			// 
			// button6
			// 
			button6.Enabled = false;
			button6.Location = new Point(189, 70);
			button6.Name = "button6";
			button6.Size = new Size(87, 23);
			button6.TabIndex = 11;
			button6.Text = "Show ID";
			button6.UseVisualStyleBackColor = true;
			button6.Click += new System.EventHandler(button6_Click);
			// 
			// numericUpDown1
			// 
			numericUpDown1.Enabled = false;
			numericUpDown1.Location = new Point(8, 12);
			numericUpDown1.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
			numericUpDown1.Name = "numericUpDown1";
			numericUpDown1.ReadOnly = true;
			numericUpDown1.Size = new Size(71, 20);
			numericUpDown1.TabIndex = 12;
			numericUpDown1.TextAlign = HorizontalAlignment.Center;
			numericUpDown1.ThousandsSeparator = true;
			numericUpDown1.ValueChanged += new System.EventHandler(numericUpDown1_ValueChanged);
			// 
			// button1
			// 
			button1.Location = new Point(8, 39);
			button1.Name = "button1";
			button1.Size = new Size(71, 23);
			button1.TabIndex = 1;
			button1.Text = "Clear";
			button1.UseVisualStyleBackColor = true;
			button1.Click += new System.EventHandler(button1_Click);
			// 
			// button8
			// 
			button8.BackColor = SystemColors.ControlLight;
			button8.Location = new Point(99, 13);
			button8.Name = "button8";
			button8.Size = new Size(87, 23);
			button8.TabIndex = 16;
			button8.Text = "Pick Select";
			button8.UseVisualStyleBackColor = false;
			button8.Click += new System.EventHandler(button8_Click_1);
			// 
			// button11
			// 
			button11.BackColor = SystemColors.ControlLight;
			button11.Location = new Point(6, 13);
			button11.Name = "button11";
			button11.Size = new Size(87, 23);
			button11.TabIndex = 15;
			button11.Text = "Filter Select";
			button11.UseVisualStyleBackColor = false;
			button11.Click += new System.EventHandler(button11_Click);
			// 
			// button9
			// 
			button9.BackColor = SystemColors.ControlLight;
			button9.Location = new Point(192, 13);
			button9.Name = "button9";
			button9.Size = new Size(87, 23);
			button9.TabIndex = 17;
			button9.Text = "ID Select";
			button9.UseVisualStyleBackColor = false;
			button9.Click += new System.EventHandler(button9_Click);
			// 
			// button5
			// 
			button5.Enabled = false;
			button5.Location = new Point(96, 70);
			button5.Name = "button5";
			button5.Size = new Size(87, 23);
			button5.TabIndex = 63;
			button5.Text = "Preview";
			button5.UseVisualStyleBackColor = true;
			button5.Click += new System.EventHandler(button5_Click);
			// 
			// AddSel
			// 
			AddSel.AutoSize = true;
			AddSel.Checked = true;
			AddSel.Location = new Point(68, 38);
			AddSel.Margin = new Padding(3, 2, 3, 2);
			AddSel.Name = "AddSel";
			AddSel.Size = new Size(44, 17);
			AddSel.TabIndex = 64;
			AddSel.TabStop = true;
			AddSel.Text = "Add";
			AddSel.UseVisualStyleBackColor = true;
			AddSel.CheckedChanged += new System.EventHandler(AddSel_CheckedChanged);
			// 
			// RemSel
			// 
			RemSel.AutoSize = true;
			RemSel.Location = new Point(165, 38);
			RemSel.Margin = new Padding(3, 2, 3, 2);
			RemSel.Name = "RemSel";
			RemSel.Size = new Size(64, 17);
			RemSel.TabIndex = 65;
			RemSel.Text = "Remove";
			RemSel.UseVisualStyleBackColor = true;
			RemSel.CheckedChanged += new System.EventHandler(RemSel_CheckedChanged);
			// 
			// button7
			// 
			button7.Enabled = false;
			button7.Location = new Point(8, 70);
			button7.Name = "button7";
			button7.Size = new Size(71, 23);
			button7.TabIndex = 66;
			button7.Text = "Load";
			button7.UseVisualStyleBackColor = true;
			button7.Click += new System.EventHandler(button7_Click);
			// 
			// groupBox1
			// 
			groupBox1.Controls.Add(button11);
			groupBox1.Controls.Add(button8);
			groupBox1.Controls.Add(AddSel);
			groupBox1.Controls.Add(button9);
			groupBox1.Controls.Add(RemSel);
			groupBox1.Location = new Point(90, 4);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new Size(283, 60);
			groupBox1.TabIndex = 67;
			groupBox1.TabStop = false;
			// 
			// ViewSelect
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(385, 214);
			ControlBox = false;
			Controls.Add(button12);
			Controls.Add(groupBox1);
			Controls.Add(button7);
			Controls.Add(button5);
			Controls.Add(button6);
			Controls.Add(numericUpDown1);
			Controls.Add(groupBox2);
			Controls.Add(button1);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Icon = (Icon)resources.GetObject("$this.Icon");
			KeyPreview = true;
			MaximizeBox = false;
			Name = "ViewSelect";
			Text = "Element View";
			groupBox2.ResumeLayout(false);
			groupBox2.PerformLayout();
			((ISupportInitialize)numericUpDown1).EndInit();
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			ResumeLayout(false);
		}
	}
}
