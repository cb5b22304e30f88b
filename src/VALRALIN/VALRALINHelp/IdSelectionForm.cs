/*
 * Lists the active document and its loaded links in a drop-down, with a box for typed element ids.
 * Pressing OK looks up each id in the chosen document, appends the model elements found to the
 * static PIDS and closes the window. ActiveDocument and ClassN must be set before construction;
 * the constructor empties PIDS, and the caller reads it after the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ObbeBex.VALRALIN.VALRALINHelp
{
    /// <summary>
    /// Select elements by id, of the document or of a link; ids are typed as the Viewer's id list
    /// writes them ("101;205;307"). As in Filter Select, an id that names no model element (none,
    /// a type, a view or a level) is passed over, and a model linked twice is listed once.
    /// </summary>
    public class IdSelectionForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button OK;
        public static Document ActiveDocument { get; set; }
        public static string ClassN { get; set; }
        public static UIDocument uidoc { get; set; }
        public static List<Element> PIDS { get; set; } = new List<Element>();
        private List<Document> Docs;
        public IdSelectionForm()
        {
            InitializeComponent();
            Form caller = System.Windows.Forms.Application.OpenForms[ClassN];
            if (caller != null) { StartPosition = FormStartPosition.Manual; Location = caller.Location; }
            PIDS = new List<Element>();
            Docs = new List<Document> { ActiveDocument };
            Docs.AddRange(new FilteredElementCollector(ActiveDocument).OfClass(typeof(RevitLinkInstance)).Cast<RevitLinkInstance>().Select(x => x.GetLinkDocument()).Where(x => x != null).Distinct());
            // The titles are in the same order as Docs, so SelectedIndex indexes Docs directly in
            // OK_Click.
            comboBox1.DataSource = Docs.Select(x => x.Title).ToList();
        }
        private void OK_Click(object sender, EventArgs e)
        {
            Document d = Docs[comboBox1.SelectedIndex];
            // "101;205, 307\r\n9" gives 101, 205, 307 and 9; RemoveEmptyEntries drops the gaps
            // left by doubled separators.
            foreach (string s in textBox1.Text.Split(new char[] { ';', ',', ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Text that is not an integer, such as "12a", gives null and is skipped. An id
                // typed twice is added twice.
                Element el = int.TryParse(s, out int i) ? d.GetElement(new ElementId(i)) : null;
                if (el != null && !(el is ElementType) && el.Category != null)
                {
                    PIDS.Add(el);
                }
            }
            Close();
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IdSelectionForm));
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.OK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.Location = new System.Drawing.Point(10, 10);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(260, 21);
            this.textBox1.Location = new System.Drawing.Point(10, 40);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(260, 60);
            this.OK.Location = new System.Drawing.Point(210, 106);
            this.OK.Name = "OK";
            this.OK.Size = new System.Drawing.Size(60, 23);
            this.OK.Text = "OK";
            this.OK.Click += new System.EventHandler(this.OK_Click);
            this.ClientSize = new System.Drawing.Size(280, 138);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.OK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "IdSelectionForm";
            this.Text = "Select Elements with Id";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
