namespace AMP.TaskPanel.Config.Elements
{
    partial class MultiFilter
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox2 = new AMP.Controls.ExpandableGroupBox();
            this.downButton = new System.Windows.Forms.Button();
            this.filterList = new System.Windows.Forms.ListBox();
            this.removeButton = new System.Windows.Forms.Button();
            this.dmLabel = new System.Windows.Forms.Label();
            this.filterTypeCheckbox = new System.Windows.Forms.CheckBox();
            this.upButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.BorderColor = System.Drawing.Color.Black;
            this.groupBox2.Controls.Add(this.filterList);
            this.groupBox2.Controls.Add(this.panel1);
            this.groupBox2.Controls.Add(this.dmLabel);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(3, 8, 13, 3);
            this.groupBox2.ShowAddRemove = false;
            this.groupBox2.Size = new System.Drawing.Size(525, 119);
            this.groupBox2.TabIndex = 36;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "   Filter";
            this.groupBox2.Enter += new System.EventHandler(this.groupBox2_Enter);
            this.groupBox2.SizeChanged += new System.EventHandler(this.groupBox2_SizeChanged);
            // 
            // downButton
            // 
            this.downButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.downButton.Image = AMP.Properties.Resources.arrow_down;
            this.downButton.Location = new System.Drawing.Point(160, 0);
            this.downButton.Name = "downButton";
            this.downButton.Size = new System.Drawing.Size(20, 21);
            this.downButton.TabIndex = 24;
            this.downButton.UseVisualStyleBackColor = true;
            this.downButton.Click += new System.EventHandler(this.downButton_Click);
            // 
            // filterList
            // 
            this.filterList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.filterList.FormattingEnabled = true;
            this.filterList.Location = new System.Drawing.Point(3, 42);
            this.filterList.Name = "filterList";
            this.filterList.Size = new System.Drawing.Size(509, 43);
            this.filterList.TabIndex = 21;
            this.filterList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.filterList_MouseDoubleClick);
            this.filterList.MouseHover += new System.EventHandler(this.filterList_MouseHover);
            this.filterList.SelectedIndexChanged += new System.EventHandler(this.filterList_SelectedIndexChanged);
            this.filterList.DoubleClick += new System.EventHandler(this.filterList_DoubleClick);
            this.filterList.MouseMove += new System.Windows.Forms.MouseEventHandler(this.filterList_MouseMove);
            this.filterList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.filterList_KeyDown);
            // 
            // removeButton
            // 
            this.removeButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.removeButton.Location = new System.Drawing.Point(120, 0);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(20, 21);
            this.removeButton.TabIndex = 22;
            this.removeButton.Text = "-";
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += new System.EventHandler(this.button1_Click);
            // 
            // dmLabel
            // 
            this.dmLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dmLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.dmLabel.Location = new System.Drawing.Point(3, 93);
            this.dmLabel.Name = "dmLabel";
            this.dmLabel.Size = new System.Drawing.Size(509, 23);
            this.dmLabel.TabIndex = 19;
            this.dmLabel.Text = "No DocumentModel selected";
            // 
            // filterTypeCheckbox
            // 
            this.filterTypeCheckbox.AutoSize = true;
            this.filterTypeCheckbox.Dock = System.Windows.Forms.DockStyle.Left;
            this.filterTypeCheckbox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.filterTypeCheckbox.Location = new System.Drawing.Point(0, 0);
            this.filterTypeCheckbox.Name = "filterTypeCheckbox";
            this.filterTypeCheckbox.Size = new System.Drawing.Size(100, 21);
            this.filterTypeCheckbox.TabIndex = 6;
            this.filterTypeCheckbox.Text = "Filters are code.";
            this.filterTypeCheckbox.UseVisualStyleBackColor = true;
            this.filterTypeCheckbox.CheckedChanged += new System.EventHandler(this.filterTypeCheckbox_CheckedChanged);
            // 
            // upButton
            // 
            this.upButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.upButton.Image = AMP.Properties.Resources.arrow_up;
            this.upButton.Location = new System.Drawing.Point(140, 0);
            this.upButton.Name = "upButton";
            this.upButton.Size = new System.Drawing.Size(20, 21);
            this.upButton.TabIndex = 23;
            this.upButton.UseVisualStyleBackColor = true;
            this.upButton.Click += new System.EventHandler(this.upButton_Click);
            // 
            // addButton
            // 
            this.addButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.addButton.Location = new System.Drawing.Point(100, 0);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(20, 21);
            this.addButton.TabIndex = 17;
            this.addButton.Text = "+";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.downButton);
            this.panel1.Controls.Add(this.upButton);
            this.panel1.Controls.Add(this.removeButton);
            this.panel1.Controls.Add(this.addButton);
            this.panel1.Controls.Add(this.filterTypeCheckbox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(3, 21);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(509, 21);
            this.panel1.TabIndex = 25;
            // 
            // MultiFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.groupBox2);
            this.Name = "MultiFilter";
            this.Size = new System.Drawing.Size(525, 359);
            this.groupBox2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private AMP.Controls.ExpandableGroupBox groupBox2;
        private System.Windows.Forms.Label dmLabel;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.CheckBox filterTypeCheckbox;
        private System.Windows.Forms.ListBox filterList;
        private System.Windows.Forms.Button removeButton;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button upButton;
        private System.Windows.Forms.Button downButton;
        private System.Windows.Forms.Panel panel1;
    }
}
