/*
 * Builds a tree once, in the constructor: one expanded root per document in ElementsByDocument,
 * titled by the document, with "Family : Type" children sorted by family name and then by type
 * name. ElementsByDocument must be set before the form is created.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace ObbeBex.VALRALIN.VALRALINHelp
{
    /// <summary>
    /// Preview of the selection: each document's element types, by family and type name.
    /// </summary>
    public class PreviewForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.TreeView treeView1;
        public static Dictionary<Document, List<ElementType>> ElementsByDocument { get; set; }
        public PreviewForm()
        {
            InitializeComponent();
            foreach (var item in ElementsByDocument)
            {
                TreeNode node = treeView1.Nodes.Add(item.Key.Title);
                foreach (ElementType t in item.Value.OrderBy(x => x.FamilyName).ThenBy(x => x.Name))
                {
                    node.Nodes.Add(t.FamilyName + " : " + t.Name);
                }
            }
            treeView1.ExpandAll();
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreviewForm));
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Name = "treeView1";
            this.ClientSize = new System.Drawing.Size(300, 300);
            this.Controls.Add(this.treeView1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PreviewForm";
            this.Text = "Preview";
            this.ResumeLayout(false);
        }
    }
}
