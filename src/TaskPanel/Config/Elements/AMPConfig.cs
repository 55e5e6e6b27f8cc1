/*
 * Mirrors the settings stored on the main document's AMP element in a panel of checkboxes and
 * radio buttons, and writes each change the user makes back to that element. Either
 * updateFromControl or updateFromNode reads the attributes into the widgets and stores the element
 * in ctrl_ or node_. The CheckedChanged handlers later write to whichever of the two
 * WordTools.useContentControls selects, so the matching update method must run first.
 */
using System;
using Word = Microsoft.Office.Interop.Word;
using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.TaskPanel.Config.Elements
{
    public partial class AMPConfig : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Element the handlers write to when content controls are off; null until updateFromNode
        /// finds one.
        /// </summary>
        private Word.XMLNode node_ = null;
        /// <summary>
        /// Element the handlers write to when content controls are on; updateFromNode resets it to
        /// null.
        /// </summary>
        private Word.ContentControl ctrl_ = null;

        /// <summary>
        /// Setting Checked from code raises CheckedChanged, so this flag makes the handlers skip
        /// writing back values that were just read from the document.
        /// </summary>
        private bool loading_ = false;

        public AMPConfig()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Reads from the control returned by WordTools.GetMainDocumentAmpControl rather than from
        /// the ctrl argument.
        /// </summary>
        public void updateFromControl(Word.ContentControl ctrl)
        {
            loading_ = true;

            ctrl_ = WordTools.GetMainDocumentAmpControl();
            // With no AMP control found, the panel and each direct child are disabled and no
            // attribute is read.
            if (ctrl_ == null)
            {
                Enabled = false;
                foreach (System.Windows.Forms.Control c in Controls) c.Enabled = false;
                return;
            }
            else
            {
                Enabled = true;
                foreach (System.Windows.Forms.Control c in Controls) c.Enabled = true;
            }

            // Convert.ToString(false) passes "False" as the default argument; Convert.ToBoolean
            // parses "True" or "False" case-insensitively and throws FormatException on any other
            // text.
            hideSectionsWithEmptyBody.Checked = Convert.ToBoolean(WordTools.GetAttribute(ctrl_, WordTools.ATTR_HIDEBODY, Convert.ToString(false)));
            hideSectionsWithEmptyTitle.Checked = Convert.ToBoolean(WordTools.GetAttribute(ctrl_, WordTools.ATTR_HIDETITLE, Convert.ToString(false)));

            // Any stored value other than the grouping or template constant, such as the CDA
            // constant, checks cdaRadio.
            string sectionOrderValue = WordTools.GetAttribute(ctrl_, WordTools.ATTR_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_TEMPLATE);
            if (sectionOrderValue == WordTools.VAL_SECTIONORDER_GROUPING)
                groupingRadio.Checked = true;
            else if (sectionOrderValue == WordTools.VAL_SECTIONORDER_TEMPLATE) 
                wordTemplateRadio.Checked = true; 
            else
                cdaRadio.Checked = true;

            // The default here is "True", so the plain linebreak option is selected unless the
            // attribute parses to false.
            bool useLinebreak = Convert.ToBoolean(WordTools.GetAttribute(ctrl_, WordTools.ATTR_PARA_AS_LINEBREAK, Convert.ToString(true))); 
            if (useLinebreak)
                linebreakRadio.Checked = true;
            else
                paraLinebreakRadio.Checked = true;

            showCDABookmarkBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(ctrl_, WordTools.ATTR_SHOWCDABOOKMARKS, Convert.ToString(false)));
            
            // Cleared only on this path; the early return above leaves the flag set.
            loading_ = false;
        }

        /// <summary>
        /// Same reading steps as updateFromControl, but against the XML node returned by
        /// WordTools.GetMainDocumentAmpNode.
        /// </summary>
        public void updateFromNode(Word.XMLNode node)
        {
            loading_ = true;

            ctrl_ = null;
            node_ = WordTools.GetMainDocumentAmpNode();
            if (node_ == null)
            {
                Enabled = false;
                foreach (System.Windows.Forms.Control c in Controls) c.Enabled = false;
                return;
            }
            else
            {
                Enabled = true;
                foreach (System.Windows.Forms.Control c in Controls) c.Enabled = true;
            }

            hideSectionsWithEmptyBody.Checked = Convert.ToBoolean(WordTools.GetAttribute(node_, WordTools.ATTR_HIDEBODY, Convert.ToString(false)));
            hideSectionsWithEmptyTitle.Checked = Convert.ToBoolean(WordTools.GetAttribute(node_, WordTools.ATTR_HIDETITLE, Convert.ToString(false)));

            string sectionOrderValue = WordTools.GetAttribute(node_, WordTools.ATTR_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_TEMPLATE);
            if (sectionOrderValue == WordTools.VAL_SECTIONORDER_GROUPING)
                groupingRadio.Checked = true;
            else if (sectionOrderValue == WordTools.VAL_SECTIONORDER_TEMPLATE)
                wordTemplateRadio.Checked = true; 
            else
                cdaRadio.Checked = true;

            bool useLinebreak = Convert.ToBoolean(WordTools.GetAttribute(node_, WordTools.ATTR_PARA_AS_LINEBREAK, Convert.ToString(true))); 
            if (useLinebreak)
                linebreakRadio.Checked = true;
            else
                paraLinebreakRadio.Checked = true;

            showCDABookmarkBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(node_, WordTools.ATTR_SHOWCDABOOKMARKS, Convert.ToString(false)));
 
            loading_ = false;
        }

        /// <summary>
        /// Stores the checkbox state as the string "True" or "False", which the update methods turn
        /// back into a bool with Convert.ToBoolean.
        /// </summary>
        private void hideSectionsWithEmptyTitle_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_) return;

            // The flag picks the target element, so it has to match the update method that filled
            // ctrl_ or node_.
            if (WordTools.useContentControls)
                WordTools.SetAttribute(ctrl_, WordTools.ATTR_HIDETITLE, Convert.ToString(hideSectionsWithEmptyTitle.Checked));
            else
                WordTools.SetAttribute(node_, WordTools.ATTR_HIDETITLE, Convert.ToString(hideSectionsWithEmptyTitle.Checked));
        }

        private void hideSectionsWithEmptyBody_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_) return;

            if (WordTools.useContentControls)
                WordTools.SetAttribute(ctrl_, WordTools.ATTR_HIDEBODY, Convert.ToString(hideSectionsWithEmptyBody.Checked));
            else
                WordTools.SetAttribute(node_, WordTools.ATTR_HIDEBODY, Convert.ToString(hideSectionsWithEmptyBody.Checked));
        }

        private void showCDABookmarkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_) return;

            if (WordTools.useContentControls)
                WordTools.SetAttribute(ctrl_, WordTools.ATTR_SHOWCDABOOKMARKS, Convert.ToString(showCDABookmarkBox.Checked));
            else
                WordTools.SetAttribute(node_, WordTools.ATTR_SHOWCDABOOKMARKS, Convert.ToString(showCDABookmarkBox.Checked));
        }

        /// <summary>
        /// All three ordering radios share this handler, so it runs for the radio being unchecked
        /// and again for the one being checked. Each call writes the value of whichever radio is
        /// checked at that moment, so the attribute ends up holding the new choice.
        /// </summary>
        private void sectionOrdering_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_) return;

            if (cdaRadio.Checked)
            {
                if (WordTools.useContentControls)
                    WordTools.SetAttribute(ctrl_, WordTools.ATTR_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_CDA);
                else
                    WordTools.SetAttribute(node_, WordTools.ATTR_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_CDA);
            }
            else if (groupingRadio.Checked)
            {
                if (WordTools.useContentControls)
                    WordTools.SetAttribute(ctrl_, WordTools.ATTR_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_GROUPING);
                else
                    WordTools.SetAttribute(node_, WordTools.ATTR_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_GROUPING);
            }
            else if (wordTemplateRadio.Checked)
            {
                if (WordTools.useContentControls)
                    WordTools.SetAttribute(ctrl_, WordTools.ATTR_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_TEMPLATE);
                else
                    WordTools.SetAttribute(node_, WordTools.ATTR_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_TEMPLATE);
            }
        }

        /// <summary>
        /// Both linebreak radios share this handler, and only linebreakRadio.Checked is written:
        /// "True" means linebreak, "False" means paragraph. This matches how the update methods
        /// read the attribute back.
        /// </summary>
        private void linebreakRadio_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_) return;

            if (WordTools.useContentControls)
                WordTools.SetAttribute(ctrl_, WordTools.ATTR_PARA_AS_LINEBREAK, Convert.ToString(linebreakRadio.Checked));
            else
                WordTools.SetAttribute(node_, WordTools.ATTR_PARA_AS_LINEBREAK, Convert.ToString(linebreakRadio.Checked));
        }
    }
}
