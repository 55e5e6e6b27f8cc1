/*
 * Lets the user view and edit the stylecode attribute of one Word content control.
 * updateFromControl loads the attribute into the text box, and every later edit writes the trimmed
 * text to the attribute and the untrimmed text into the control's range.
 */
using System;
using System.Windows.Forms;

using Microsoft.Office.Interop.Word;

using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.TaskPanel.Config.Elements
{
    public partial class BookmarkNodeConfig : UserControl
    {
        public BookmarkNodeConfig()
        {
            InitializeComponent();
        }

        private ContentControl ctrl_;
        bool loading_;
        public void updateFromControl(ContentControl ctrl)
        {
            // The flag makes the TextChanged handler return while the loaded value is assigned, so
            // loading never writes back. Until this method runs, ctrl_ is unset and edits have no
            // control to write to.
            loading_ = true;
            ctrl_ = ctrl;
            defaultTextBox.Text = WordTools.GetAttribute(ctrl_, WordTools.ATTR_STYLECODE, "");

            loading_ = false;
        }

        private void defaultTextBox_TextChanged(object sender, EventArgs e)
        {
            if (loading_)
            {
                return;
            }
            WordTools.SetAttribute(ctrl_, WordTools.ATTR_STYLECODE, defaultTextBox.Text.Trim());
            ctrl_.Range.Text = defaultTextBox.Text;
        }
    }
}
