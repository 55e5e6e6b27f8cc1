/*
 * Gives a Word task pane three buttons, each inserting a different element template (condition,
 * custom property or XPath) at the active window's selection. Each handler fetches the template's
 * WordML through WordTools, passes the selection range through wrapInLineBreaks, inserts into the
 * range that call returns and gives focus back to Word. The update methods store a node or content
 * control while loading_ is raised, and the handlers do nothing while it is set.
 */
using System;
using System.Windows.Forms;
using Word = Microsoft.Office.Interop.Word;
using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.TaskPanel.Config.Elements
{
    public class ConditionBlockConfig : UserControl
    {
        /// <summary>
        /// checked "loading_" flag in each event handler to min response during
        /// edit/save cycle
        /// </summary>
        private Word.XMLNode node_;

        private Word.ContentControl ctrl_;
        /// <summary>
        /// Set only for the duration of updateFromNode and updateFromControl; each click handler
        /// returns at once while it is true.
        /// </summary>
        private bool loading_;

        public ConditionBlockConfig()
        {
            InitializeComponent();
        }

        public void updateFromNode(Word.XMLNode node)
        {
            loading_ = true;
            node_ = node;
            loading_ = false;
        }

        public void updateFromControl(Word.ContentControl ctrl)
        {
            loading_ = true;
            ctrl_ = ctrl;
            loading_ = false;
        }

        private void addCondition_Click(object sender, EventArgs e)
        {
            if (loading_) return;

            // All three handlers use the same library and generic group; only the element constant
            // differs.
            string xml = WordTools.GetTemplate(
                WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_GENERIC,
                WordTools.ELEM_CONDITIONAL).WordML;
            object missing = Type.Missing;
            Word.Range rng = WordTools.GetActiveWindow().Selection.Range;
            // The XML goes into the range returned here rather than the raw selection, so the
            // template sits where wrapInLineBreaks places it.
            rng = WordTools.wrapInLineBreaks(rng);
            WordTools.InsertXML(rng, xml);
            // Hands keyboard focus back to the document window after the button click, so the user
            // can keep typing there.
            WordTools.WordApp.ActiveWindow.SetFocus();
        }

        private void addADT_Click(object sender, EventArgs e)
        {
            if (loading_) return;

            string xml = WordTools.GetTemplate(
                WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_GENERIC,
                WordTools.ELEM_CUSTOMPROPERTY).WordML;
            object missing = Type.Missing;
            Word.Range rng = WordTools.GetActiveWindow().Selection.Range;
            rng = WordTools.wrapInLineBreaks(rng);
            WordTools.InsertXML(rng, xml);
            WordTools.WordApp.ActiveWindow.SetFocus();
        }

        private void addXPath_Click(object sender, EventArgs e)
        {
            if (loading_) return;

            string xml = WordTools.GetTemplate(
                WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_GENERIC,
                WordTools.ELEM_XPATH).WordML;
            object missing = Type.Missing;
            Word.Range rng = WordTools.GetActiveWindow().Selection.Range;
            rng = WordTools.wrapInLineBreaks(rng);
            WordTools.InsertXML(rng, xml);
            WordTools.WordApp.ActiveWindow.SetFocus();
        }

        #region Code to support the Windows Designer

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit dispose, not from the
            // finalizer path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.addCondition = new System.Windows.Forms.Button();
            this.addADT = new System.Windows.Forms.Button();
            this.addXPath = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // addCondition
            // 
            this.addCondition.Dock = System.Windows.Forms.DockStyle.Top;
            this.addCondition.Location = new System.Drawing.Point(20, 20);
            this.addCondition.Name = "addCondition";
            this.addCondition.Size = new System.Drawing.Size(242, 23);
            this.addCondition.TabIndex = 2;
            this.addCondition.Text = "Add Condition";
            this.addCondition.UseVisualStyleBackColor = true;
            this.addCondition.Click += new System.EventHandler(this.addCondition_Click);
            // 
            // addADT
            // 
            this.addADT.Dock = System.Windows.Forms.DockStyle.Top;
            this.addADT.Location = new System.Drawing.Point(20, 43);
            this.addADT.Name = "addADT";
            this.addADT.Size = new System.Drawing.Size(242, 23);
            this.addADT.TabIndex = 3;
            this.addADT.Text = "Add Custom Property";
            this.addADT.UseVisualStyleBackColor = true;
            this.addADT.Click += new System.EventHandler(this.addADT_Click);
            // 
            // addXPath
            // 
            this.addXPath.Dock = System.Windows.Forms.DockStyle.Top;
            this.addXPath.Location = new System.Drawing.Point(20, 66);
            this.addXPath.Name = "addXPath";
            this.addXPath.Size = new System.Drawing.Size(242, 23);
            this.addXPath.TabIndex = 4;
            this.addXPath.Text = "Add XPath";
            this.addXPath.UseVisualStyleBackColor = true;
            this.addXPath.Click += new System.EventHandler(this.addXPath_Click);
            // 
            // ConditionBlockConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.addXPath);
            this.Controls.Add(this.addADT);
            this.Controls.Add(this.addCondition);
            this.Name = "ConditionBlockConfig";
            this.Padding = new System.Windows.Forms.Padding(20);
            this.Size = new System.Drawing.Size(282, 159);
            this.ResumeLayout(false);

        }



        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button addCondition;
        private System.Windows.Forms.Button addADT;
        private System.Windows.Forms.Button addXPath;

        
    }
}
