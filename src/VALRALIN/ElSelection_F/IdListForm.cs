/*
 * A fixed-size window shows a caller's title and a read-only, scrollable text of ids; Copy puts
 * the whole text on the clipboard.
 */
using System;
using System.Windows.Forms;

namespace ObbeBex.VALRALIN.ElSelection_F
{
    /// <summary>
    /// Shows the ids of one document's elements, as "101;205;307", to copy.
    /// </summary>
    public class IdListForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button button1;
        /// <summary>
        /// The ids text is shown as given; nothing is split or checked.
        /// </summary>
        public IdListForm(string title, string ids)
        {
            InitializeComponent();
            Text = title;
            textBox1.Text = ids;
        }
        private void button1_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(textBox1.Text);
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IdListForm));
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.textBox1.Location = new System.Drawing.Point(10, 10);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox1.Size = new System.Drawing.Size(260, 80);
            this.button1.Location = new System.Drawing.Point(195, 96);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.Text = "Copy";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            this.ClientSize = new System.Drawing.Size(280, 128);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "IdListForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
