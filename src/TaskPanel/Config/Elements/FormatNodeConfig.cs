/*
 * Edits the default-text attribute of the format child under a Word content control or XML node,
 * through one text box. One of the two update methods must be called first to bind the target and
 * fill the box. Edits then flow through the TextChanged handler, which writes the trimmed text to
 * the format child picked by the WordTools.useContentControls flag, not by which update method ran
 * last.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.TaskPanel.Config.Elements
{
    public class FormatNodeConfig : UserControl
    {
        private Microsoft.Office.Interop.Word.XMLNode node_;
        private ContentControl ctrl_;
        /// <summary>
        /// True while an update method fills the text box, so the TextChanged handler does not
        /// write the loaded text back into the document.
        /// </summary>
        private bool loading_ = false;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox defaultTextBox;
        private System.Windows.Forms.ToolTip toolTip1;

        #region Init

        public FormatNodeConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds a content control and shows its format child's default text, or an empty box when
        /// it has no format child.
        /// </summary>
        public void updateFromControl(ContentControl ctrl)
        {
            loading_ = true;

            ctrl_ = ctrl;

            ContentControl child = WordTools.GetChild(ctrl_, WordTools.ELEM_FORMAT);
            if (child != null)
            {
                defaultTextBox.Text = WordTools.GetAttribute(child, WordTools.ATTR_DEFAULT_TEXT, "");
            } else
            {
                defaultTextBox.Text = "";
            }

            loading_ = false;
        }
        public void updateFromNode(XMLNode node)
        {
            loading_ = true;

            node_ = node;
            // Only the XML node stays bound.
            ctrl_ = null;

            XMLNode child = WordTools.GetChild(node_, WordTools.ELEM_FORMAT);
            if (child != null)
            {
                defaultTextBox.Text = WordTools.GetAttribute(child, WordTools.ATTR_DEFAULT_TEXT, "");
            }
            else
            {
                defaultTextBox.Text = "";
            }

            loading_ = false;
        }
        #endregion
        #region Event

        private void defaultTextBox_TextChanged(object sender, EventArgs e)
        {
            if (loading_) return;

            if (WordTools.useContentControls)
            {
                ContentControl child = WordTools.GetChild(ctrl_, WordTools.ELEM_FORMAT);
                if (child != null)
                {
                    // Leading and trailing spaces are dropped before storing, so "  Name " is
                    // saved as "Name".
                    WordTools.SetAttribute(child, WordTools.ATTR_DEFAULT_TEXT, defaultTextBox.Text.Trim());
                }
                else if (defaultTextBox.Text.Trim().Length > 0)
                {
                    // With no format child the text has nowhere to go, so it is cleared; that
                    // clear raises this handler again, where the empty text matches neither branch
                    // and it stops.
                    defaultTextBox.Text = "";
                }
            }
            else
            {
                XMLNode child = WordTools.GetChild(node_, WordTools.ELEM_FORMAT);
                if (child != null)
                {
                    WordTools.SetAttribute(child, WordTools.ATTR_DEFAULT_TEXT, defaultTextBox.Text.Trim());
                }
                else if (defaultTextBox.Text.Trim().Length > 0)
                {
                    defaultTextBox.Text = "";
                }
            }
            #endregion

        }

        /// <summary>
        /// The container holds the tool tip, so disposing it releases that too.
        /// </summary>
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
            this.label1.Text = "Default Text:";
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
            // FormatNodeConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.defaultTextBox);
            this.Controls.Add(this.label1);
            this.Name = "FormatNodeConfig";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(357, 129);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
