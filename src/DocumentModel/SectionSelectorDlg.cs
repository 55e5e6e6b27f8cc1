using System;
using System.Windows.Forms;

using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.DocumentModel
{
    /// <summary>
    /// Modal picker around the cached SectionSelector of an id; OK keeps the ticked codes.
    /// </summary>
    public class SectionSelectorDlg : Form
    {
        private SectionSelector selector_;

        public SectionSelectorDlg(string id, SectionSelector selector)
        {
            selector_ = selector;
            Text = "Select section codes";
            Size = new System.Drawing.Size(450, 400);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 35;
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            AcceptButton = okButton;
            CancelButton = cancelButton;

            Controls.Add(buttons);
        }

        /// <summary>
        /// Clears the ticks and offers the codes under parentFilter (a subsection's coded parent),
        /// or all codes; selectedCode ("" for none) is ticked.
        /// </summary>
        public void reset(WordTools.SECTIONTYPES sectionType, string parentFilter, string selectedCode)
        {
            // The selector is shared by the dialogs of one id, so each reset takes it in (docked last).
            Controls.Add(selector_);
            selector_.BringToFront();
            selector_.fill(sectionType == WordTools.SECTIONTYPES.SUBSECTION ? parentFilter : null);
            selector_.select(selectedCode);
        }
    }
}
