/*
 * Lists the instance categories of the active document and of each loaded link as check-box
 * entries, remembering which document and category each entry stands for. The caller sets
 * CurrentDocument, ClassN and IDS before creating the form, because the constructor reads all
 * three. Pressing OK turns the checked entries into PIDS and closes the window, so the caller
 * reads PIDS after the window is gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace ObbeBex.VALRALIN.VALRALINHelp
{
    /// <summary>
    /// Select with filter: the elements of the checked categories, of the document or its loaded
    /// links, go to PIDS; with "Filter Selected" only those among the caller's IDS.
    /// </summary>
    public class FSelect : System.Windows.Forms.Form
    {
        private System.Windows.Forms.CheckedListBox checkedListBox1;
        private System.Windows.Forms.RadioButton SelectAll;
        private System.Windows.Forms.RadioButton FilterSel;
        private System.Windows.Forms.Button OK;
        public static Document CurrentDocument { get; set; }
        public static string ClassN { get; set; }
        public static List<Element> IDS { get; set; }
        public static List<Element> PIDS { get; set; } = new List<Element>();
        // Each list entry names a category and, for a link, the linked document's title.
        private Dictionary<string, Tuple<Document, string>> Entries = new Dictionary<string, Tuple<Document, string>>();
        public FSelect()
        {
            InitializeComponent();
            // Opens over the window that called it.
            Form caller = System.Windows.Forms.Application.OpenForms[ClassN];
            if (caller != null) { StartPosition = FormStartPosition.Manual; Location = caller.Location; }
            // PIDS is static and outlives earlier windows, so it is emptied here; a window closed
            // without OK then leaves an empty list rather than an earlier result.
            PIDS = new List<Element>();
            List<Document> docs = new List<Document> { CurrentDocument };
            // GetLinkDocument gives null for a link that is not loaded, and such links are
            // dropped; Distinct lists a model placed several times only once.
            docs.AddRange(new FilteredElementCollector(CurrentDocument).OfClass(typeof(RevitLinkInstance)).Cast<RevitLinkInstance>().Select(x => x.GetLinkDocument()).Where(x => x != null).Distinct());
            foreach (Document d in docs)
            {
                foreach (string cat in new FilteredElementCollector(d).WhereElementIsNotElementType().Where(x => x.Category != null).Select(x => x.Category.Name).Distinct().OrderBy(x => x))
                {
                    // Host categories keep their plain name, while link categories carry the
                    // link's title, e.g. "Walls" in a link titled "Site" becomes "Walls [Site]".
                    string key = d == CurrentDocument ? cat : cat + " [" + d.Title + "]";
                    Entries[key] = Tuple.Create(d, cat);
                    checkedListBox1.Items.Add(key);
                }
            }
            // Filter Selected is offered only when the caller passed a non-empty IDS, so OK_Click
            // never filters a null list.
            FilterSel.Enabled = IDS != null && IDS.Count > 0;
        }
        private void OK_Click(object sender, EventArgs e)
        {
            List<Tuple<Document, string>> chosen = checkedListBox1.CheckedItems.Cast<string>().Select(x => Entries[x]).ToList();
            IEnumerable<Element> source = FilterSel.Checked ? IDS : chosen.Select(x => x.Item1).Distinct().SelectMany(d => new FilteredElementCollector(d).WhereElementIsNotElementType());
            // An element is kept only when its document title and category name match a checked
            // entry. For example, with "Doors [Site]" and "Walls" checked, a door of Site is kept
            // and a wall of Site is dropped.
            PIDS = source.Where(x => x.Category != null && chosen.Any(c => c.Item1.Title == x.Document.Title && c.Item2 == x.Category.Name)).ToList();
            Close();
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FSelect));
            this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.SelectAll = new System.Windows.Forms.RadioButton();
            this.FilterSel = new System.Windows.Forms.RadioButton();
            this.OK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.checkedListBox1.CheckOnClick = true;
            this.checkedListBox1.Location = new System.Drawing.Point(10, 10);
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.Size = new System.Drawing.Size(260, 184);
            this.SelectAll.Checked = true;
            this.SelectAll.Location = new System.Drawing.Point(10, 200);
            this.SelectAll.Name = "SelectAll";
            this.SelectAll.Size = new System.Drawing.Size(80, 20);
            this.SelectAll.Text = "Select";
            this.FilterSel.Location = new System.Drawing.Point(95, 200);
            this.FilterSel.Name = "FilterSel";
            this.FilterSel.Size = new System.Drawing.Size(110, 20);
            this.FilterSel.Text = "Filter Selected";
            this.OK.Location = new System.Drawing.Point(210, 198);
            this.OK.Name = "OK";
            this.OK.Size = new System.Drawing.Size(60, 23);
            this.OK.Text = "OK";
            this.OK.Click += new System.EventHandler(this.OK_Click);
            this.ClientSize = new System.Drawing.Size(280, 230);
            this.Controls.Add(this.checkedListBox1);
            this.Controls.Add(this.SelectAll);
            this.Controls.Add(this.FilterSel);
            this.Controls.Add(this.OK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FSelect";
            this.Text = "Filter Select";
            this.ResumeLayout(false);
        }
    }
}
