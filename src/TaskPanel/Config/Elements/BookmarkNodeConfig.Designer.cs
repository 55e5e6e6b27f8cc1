namespace AMP.TaskPanel.Config.Elements
{
    partial class BookmarkNodeConfig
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
            this.label1 = new System.Windows.Forms.Label();
            this.defaultTextBox = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(351, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Custom Bookmark Stylecode:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // defaultTextBox
            // 
            this.defaultTextBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.defaultTextBox.Location = new System.Drawing.Point(3, 16);
            this.defaultTextBox.Name = "defaultTextBox";
            this.defaultTextBox.Size = new System.Drawing.Size(351, 20);
            this.defaultTextBox.TabIndex = 3;
            this.defaultTextBox.TextChanged += new System.EventHandler(this.defaultTextBox_TextChanged);
            // 
            // BookmarkNodeConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.defaultTextBox);
            this.Controls.Add(this.label1);
            this.Name = "BookmarkNodeConfig";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(357, 129);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox defaultTextBox;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
