namespace ObbeBex.VALRALIN.Extr_F
{
    partial class BOQForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BOQForm));
            this.Close = new System.Windows.Forms.Button();
            this.PType = new System.Windows.Forms.ComboBox();
            this.IP = new System.Windows.Forms.RadioButton();
            this.TP = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.Remove = new System.Windows.Forms.Button();
            this.Add = new System.Windows.Forms.Button();
            this.Up = new System.Windows.Forms.Button();
            this.Down = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.UserD = new System.Windows.Forms.RadioButton();
            this.Shared = new System.Windows.Forms.RadioButton();
            this.BuiltIn = new System.Windows.Forms.RadioButton();
            this.Loader = new System.Windows.Forms.Button();
            this.ParList = new System.Windows.Forms.ListBox();
            this.button3 = new System.Windows.Forms.Button();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.button2 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button9 = new System.Windows.Forms.Button();
            this.button6 = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.AddSel = new System.Windows.Forms.RadioButton();
            this.RemSel = new System.Windows.Forms.RadioButton();
            this.button5 = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // Close
            // 
            this.Close.Location = new System.Drawing.Point(175, 228);
            this.Close.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Close.Name = "Close";
            this.Close.Size = new System.Drawing.Size(64, 23);
            this.Close.TabIndex = 4;
            this.Close.Text = "Close";
            this.Close.UseVisualStyleBackColor = true;
            this.Close.Click += new System.EventHandler(this.Close_Click);
            // 
            // PType
            // 
            this.PType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PType.FormattingEnabled = true;
            this.PType.Location = new System.Drawing.Point(6, 78);
            this.PType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.PType.Name = "PType";
            this.PType.Size = new System.Drawing.Size(233, 21);
            this.PType.TabIndex = 8;
            // 
            // IP
            // 
            this.IP.AutoSize = true;
            this.IP.Enabled = false;
            this.IP.Location = new System.Drawing.Point(5, 8);
            this.IP.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.IP.Name = "IP";
            this.IP.Size = new System.Drawing.Size(67, 17);
            this.IP.TabIndex = 9;
            this.IP.Text = "Instance";
            this.IP.UseVisualStyleBackColor = true;
            this.IP.CheckedChanged += new System.EventHandler(this.IP_CheckedChanged);
            // 
            // TP
            // 
            this.TP.AutoSize = true;
            this.TP.Enabled = false;
            this.TP.Location = new System.Drawing.Point(78, 8);
            this.TP.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.TP.Name = "TP";
            this.TP.Size = new System.Drawing.Size(49, 17);
            this.TP.TabIndex = 9;
            this.TP.Text = "Type";
            this.TP.UseVisualStyleBackColor = true;
            this.TP.CheckedChanged += new System.EventHandler(this.TP_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.IP);
            this.groupBox1.Controls.Add(this.TP);
            this.groupBox1.Location = new System.Drawing.Point(6, 103);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox1.Size = new System.Drawing.Size(142, 30);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            // 
            // Remove
            // 
            this.Remove.Enabled = false;
            this.Remove.Location = new System.Drawing.Point(175, 137);
            this.Remove.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Remove.Name = "Remove";
            this.Remove.Size = new System.Drawing.Size(64, 23);
            this.Remove.TabIndex = 16;
            this.Remove.Text = "Remove";
            this.Remove.UseVisualStyleBackColor = true;
            this.Remove.Click += new System.EventHandler(this.Remove_Click);
            // 
            // Add
            // 
            this.Add.Enabled = false;
            this.Add.Location = new System.Drawing.Point(175, 110);
            this.Add.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Add.Name = "Add";
            this.Add.Size = new System.Drawing.Size(64, 23);
            this.Add.TabIndex = 17;
            this.Add.Text = "Add";
            this.Add.UseVisualStyleBackColor = true;
            this.Add.Click += new System.EventHandler(this.Add_Click);
            // 
            // Up
            // 
            this.Up.Enabled = false;
            this.Up.Location = new System.Drawing.Point(175, 165);
            this.Up.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Up.Name = "Up";
            this.Up.Size = new System.Drawing.Size(64, 23);
            this.Up.TabIndex = 18;
            this.Up.Text = "Up";
            this.Up.UseVisualStyleBackColor = true;
            this.Up.Click += new System.EventHandler(this.Up_Click);
            // 
            // Down
            // 
            this.Down.Enabled = false;
            this.Down.Location = new System.Drawing.Point(175, 193);
            this.Down.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Down.Name = "Down";
            this.Down.Size = new System.Drawing.Size(64, 23);
            this.Down.TabIndex = 19;
            this.Down.Text = "Down";
            this.Down.UseVisualStyleBackColor = true;
            this.Down.Click += new System.EventHandler(this.Down_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.UserD);
            this.groupBox2.Controls.Add(this.Shared);
            this.groupBox2.Controls.Add(this.BuiltIn);
            this.groupBox2.Location = new System.Drawing.Point(7, 138);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox2.Size = new System.Drawing.Size(141, 86);
            this.groupBox2.TabIndex = 11;
            this.groupBox2.TabStop = false;
            // 
            // UserD
            // 
            this.UserD.AutoSize = true;
            this.UserD.Enabled = false;
            this.UserD.Location = new System.Drawing.Point(4, 59);
            this.UserD.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.UserD.Name = "UserD";
            this.UserD.Size = new System.Drawing.Size(87, 17);
            this.UserD.TabIndex = 10;
            this.UserD.Text = "User Defined";
            this.UserD.UseVisualStyleBackColor = true;
            this.UserD.CheckedChanged += new System.EventHandler(this.UserD_CheckedChanged);
            // 
            // Shared
            // 
            this.Shared.AutoSize = true;
            this.Shared.Enabled = false;
            this.Shared.Location = new System.Drawing.Point(3, 17);
            this.Shared.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Shared.Name = "Shared";
            this.Shared.Size = new System.Drawing.Size(59, 17);
            this.Shared.TabIndex = 9;
            this.Shared.Text = "Shared";
            this.Shared.UseVisualStyleBackColor = true;
            this.Shared.CheckedChanged += new System.EventHandler(this.Shared_CheckedChanged);
            // 
            // BuiltIn
            // 
            this.BuiltIn.AutoSize = true;
            this.BuiltIn.Enabled = false;
            this.BuiltIn.Location = new System.Drawing.Point(4, 38);
            this.BuiltIn.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.BuiltIn.Name = "BuiltIn";
            this.BuiltIn.Size = new System.Drawing.Size(58, 17);
            this.BuiltIn.TabIndex = 9;
            this.BuiltIn.Text = "Built In";
            this.BuiltIn.UseVisualStyleBackColor = true;
            this.BuiltIn.CheckedChanged += new System.EventHandler(this.BuiltIn_CheckedChanged);
            // 
            // Loader
            // 
            this.Loader.Location = new System.Drawing.Point(360, 43);
            this.Loader.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Loader.Name = "Loader";
            this.Loader.Size = new System.Drawing.Size(82, 23);
            this.Loader.TabIndex = 30;
            this.Loader.Text = "Load Data";
            this.Loader.UseVisualStyleBackColor = true;
            this.Loader.Click += new System.EventHandler(this.Loader_Click);
            // 
            // ParList
            // 
            this.ParList.FormattingEnabled = true;
            this.ParList.HorizontalScrollbar = true;
            this.ParList.Location = new System.Drawing.Point(245, 77);
            this.ParList.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.ParList.Name = "ParList";
            this.ParList.ScrollAlwaysVisible = true;
            this.ParList.Size = new System.Drawing.Size(197, 173);
            this.ParList.TabIndex = 57;
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(7, 43);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(71, 23);
            this.button3.TabIndex = 62;
            this.button3.Text = "Clear";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Enabled = false;
            this.numericUpDown1.Location = new System.Drawing.Point(7, 18);
            this.numericUpDown1.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.ReadOnly = true;
            this.numericUpDown1.Size = new System.Drawing.Size(71, 20);
            this.numericUpDown1.TabIndex = 61;
            this.numericUpDown1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericUpDown1.ThousandsSeparator = true;
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(6, 13);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(82, 23);
            this.button2.TabIndex = 60;
            this.button2.Text = "Filter Select";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(91, 13);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(82, 23);
            this.button4.TabIndex = 63;
            this.button4.Text = "Pick Select";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button9
            // 
            this.button9.BackColor = System.Drawing.SystemColors.ControlLight;
            this.button9.Location = new System.Drawing.Point(176, 13);
            this.button9.Name = "button9";
            this.button9.Size = new System.Drawing.Size(87, 23);
            this.button9.TabIndex = 64;
            this.button9.Text = "ID Select";
            this.button9.UseVisualStyleBackColor = false;
            this.button9.Click += new System.EventHandler(this.button9_Click);
            // 
            // button6
            // 
            this.button6.Enabled = false;
            this.button6.Location = new System.Drawing.Point(360, 15);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(82, 23);
            this.button6.TabIndex = 65;
            this.button6.Text = "Preview";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Click += new System.EventHandler(this.button6_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.AddSel);
            this.groupBox3.Controls.Add(this.button2);
            this.groupBox3.Controls.Add(this.RemSel);
            this.groupBox3.Controls.Add(this.button4);
            this.groupBox3.Controls.Add(this.button9);
            this.groupBox3.Location = new System.Drawing.Point(82, 2);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(272, 70);
            this.groupBox3.TabIndex = 67;
            this.groupBox3.TabStop = false;
            // 
            // AddSel
            // 
            this.AddSel.AutoSize = true;
            this.AddSel.Checked = true;
            this.AddSel.Location = new System.Drawing.Point(42, 44);
            this.AddSel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.AddSel.Name = "AddSel";
            this.AddSel.Size = new System.Drawing.Size(44, 17);
            this.AddSel.TabIndex = 10;
            this.AddSel.TabStop = true;
            this.AddSel.Text = "Add";
            this.AddSel.UseVisualStyleBackColor = true;
            this.AddSel.CheckedChanged += new System.EventHandler(this.AddSel_CheckedChanged);
            // 
            // RemSel
            // 
            this.RemSel.AutoSize = true;
            this.RemSel.Location = new System.Drawing.Point(149, 44);
            this.RemSel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.RemSel.Name = "RemSel";
            this.RemSel.Size = new System.Drawing.Size(64, 17);
            this.RemSel.TabIndex = 11;
            this.RemSel.Text = "Remove";
            this.RemSel.UseVisualStyleBackColor = true;
            this.RemSel.CheckedChanged += new System.EventHandler(this.RemSel_CheckedChanged);
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(7, 230);
            this.button5.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(141, 23);
            this.button5.TabIndex = 68;
            this.button5.Text = "View";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // BOQForm
            // 
            this.MaximizeBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.ControlBox = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(452, 261);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.button6);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.ParList);
            this.Controls.Add(this.Close);
            this.Controls.Add(this.Loader);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.Down);
            this.Controls.Add(this.Up);
            this.Controls.Add(this.Add);
            this.Controls.Add(this.Remove);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.PType);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "BOQForm";
            this.Text = "BOQ";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button Close;
        private System.Windows.Forms.ComboBox PType;
        private System.Windows.Forms.RadioButton IP;
        private System.Windows.Forms.RadioButton TP;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button Remove;
        private System.Windows.Forms.Button Add;
        private System.Windows.Forms.Button Up;
        private System.Windows.Forms.Button Down;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton Shared;
        private System.Windows.Forms.RadioButton BuiltIn;
        private System.Windows.Forms.ListBox ParList;
        private System.Windows.Forms.RadioButton UserD;
        private System.Windows.Forms.Button Loader;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button9;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.RadioButton AddSel;
        private System.Windows.Forms.RadioButton RemSel;
    }
}
