/*
 * Edits the section-level formatting settings of a Word document by copying them between this
 * control's check boxes and text boxes and the attributes of one element. That element is a
 * content control when WordTools.useContentControls is set and an XML node otherwise, and nearly
 * every method branches on that flag. A caller passes the element and the currently selected
 * element to updateFromControl or updateFromNode. These bind the element in ctrl_ or node_, set
 * SectionType, highlight the matching group, read the attributes into the widgets and call
 * updateButtons to set add or remove mode and enabled states. While a refresh runs, loading_ is
 * true, and most change handlers return early so that values set by the refresh are not written
 * back. The title, body and enumeration format children are inserted from library snippets at
 * computed ranges or removed, and updateButtons then reads them again.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Core;
using Microsoft.Office.Interop;
using System.Runtime.InteropServices.ComTypes;
using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.TaskPanel.Config.Elements
{
    public partial class SectionConfig : UserControl
    {
        /// <summary>
        /// True while widgets are being filled from the document. Handlers that test it return
        /// early, so Checked and Text assignments made by a refresh do not write attributes. It
        /// starts true so that events raised while InitializeComponent runs are ignored.
        /// </summary>
        private bool loading_ = true;

        /// <summary>
        /// When true, updateFromControl rescans nested controls to decide whether the
        /// sub-sections-as-paragraph and same-line boxes are enabled. filter1_FiltersChanged clears
        /// it to skip that scan for one refresh, and updateFromControl sets it back to true at its
        /// end.
        /// </summary>
        private bool doEnableCheck = true;

        /// <summary>
        /// Collapses all three groups and wires the add/remove buttons inside the title and body
        /// groups to toggle handlers, plus the filter's change event. ctrl_ and node_ are still
        /// null here, so nothing reads the document until updateFromControl or updateFromNode is
        /// called.
        /// </summary>
        public SectionConfig()
        {
            InitializeComponent();
            loading_ = false;


            // SECTION is set before any element is bound because, for that type,
            // UpdateTableConfigVisibility only shows the table config and never looks at ctrl_ or
            // node_.
            SectionType = WordTools.SECTIONTYPES.SECTION;

            titleGroup.setExpanded(false);
            bodyGroup.setExpanded(false);
            extraElementGroup.setExpanded(false);

            // These buttons toggle: each handler removes its child element if one exists and
            // otherwise inserts one.
            titleGroup.addRemoveButton.Click += new EventHandler(insertTitleButton_Click);
            bodyGroup.addRemoveButton.Click += new EventHandler(insertBodyButton_Click);

            filter1.FiltersChanged += new MultiFilter.FiltersChangedEventHandler(filter1_FiltersChanged);
            doEnableCheck = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Setting Handled throws away each typed character for whichever control raises this
        /// event.
        /// </summary>
        private void comboBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Group formatting is enabled only when the main document element's section ordering
        /// equals the grouping value and the filter holds at least one filter. The control then
        /// refreshes without the enable scan, and finally the filter updates the text in the
        /// section nodes.
        /// </summary>
        private void filter1_FiltersChanged(object sender, EventArgs e)
        {
            if (WordTools.useContentControls)
            {
                ContentControl amp = WordTools.GetMainDocumentAmpControl();
                // VAL_SECTIONORDER_TEMPLATE is passed as the fallback, so a document without the
                // ordering attribute counts as template ordering and leaves group formatting
                // disabled.
                string ordering = WordTools.GetAttribute(amp, WordTools.ATTR_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_TEMPLATE);

                groupFormating.Enabled = ordering == WordTools.VAL_SECTIONORDER_GROUPING && filter1.hasFilters();
            }
            else
            {
                Microsoft.Office.Interop.Word.XMLNode amp = WordTools.GetMainDocumentAmpNode();
                string ordering = WordTools.GetAttribute(amp, WordTools.ATTR_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_TEMPLATE);

                groupFormating.Enabled = ordering == WordTools.VAL_SECTIONORDER_GROUPING && filter1.hasFilters();
            }
            // This skips the recursive child scan in the content-control refresh called next.
            // updateFromControl sets the flag back to true when it finishes.
            this.doEnableCheck = false;
            if (WordTools.useContentControls) updateFromControl();
            else updateFromNode();
            filter1.updateTextInSectionNodes();
        }

        private XMLNode node_;
        /// <summary>
        /// The XML node edited in node mode. It is null until updateFromNode is called.
        /// </summary>
        public XMLNode Node
        {
            get { return node_; }
        }


        private ContentControl ctrl_;
        /// <summary>
        /// The content control edited in content-control mode. updateFromNode sets it to null,
        /// while updateFromControl does not clear node_.
        /// </summary>
        public ContentControl ContentControl
        {
            get { return ctrl_; }
        }

        /// <summary>
        /// Entry point for content-control mode. When WordTools.IsConnected reports a connection,
        /// the written-form cache is loaded for the configured customer before any widget reads.
        /// selectedCtrl must be non-null because its Tag is read to pick the group to highlight.
        /// </summary>
        public void updateFromControl(ContentControl ctrl, ContentControl selectedCtrl, WordTools.SECTIONTYPES sectionType)
        {
            if (WordTools.IsConnected())
            {
                AMP.DocumentModel.WrittenFormCache.loadData("LOCAL", AnyModalCds.ServerAccess.ServerAccessConfigDialog.getSingleton().Customer);
            }

            ctrl_ = ctrl;
            SectionType = sectionType;

            titleGroup.setHighlight(selectedCtrl.Tag == WordTools.ELEM_TITLE_FORMAT);
            bodyGroup.setHighlight(selectedCtrl.Tag == WordTools.ELEM_BODY_FORMAT);
            // This is a substring test, unlike the exact comparisons around it, so any tag that
            // contains ELEM_SECTION's text highlights the filter.
            filter1.SetHighlight(selectedCtrl.Tag.Contains(WordTools.ELEM_SECTION));
            extraElementGroup.setHighlight(selectedCtrl.Tag == WordTools.ELEM_ENUMERATIONFORMAT);

            updateFromControl();
        }

        /// <summary>
        /// Entry point for node mode; it mirrors updateFromControl but compares BaseName instead of
        /// Tag. It also clears ctrl_, so the ContentControl property returns null afterwards.
        /// </summary>
        public void updateFromNode(XMLNode node, XMLNode selectedNode, WordTools.SECTIONTYPES sectionType)
        {
            if (WordTools.IsConnected())
            {
                AMP.DocumentModel.WrittenFormCache.loadData("LOCAL", AnyModalCds.ServerAccess.ServerAccessConfigDialog.getSingleton().Customer);
            }

            node_ = node;
            ctrl_ = null;
            SectionType = sectionType;


            titleGroup.setHighlight(selectedNode.BaseName == WordTools.ELEM_TITLE_FORMAT);
            bodyGroup.setHighlight(selectedNode.BaseName == WordTools.ELEM_BODY_FORMAT);
            filter1.SetHighlight(selectedNode.BaseName.Contains(WordTools.ELEM_SECTION));
            extraElementGroup.setHighlight(selectedNode.BaseName == WordTools.ELEM_ENUMERATIONFORMAT);

            updateFromNode();
        }

        /// <summary>
        /// Reads the title, body and enumeration children and sets each group's add or remove mode
        /// and enabled states. It raises loading_ for its own run and clears it at the end. A
        /// caller that set loading_ itself therefore runs the rest of its body with loading_
        /// already false.
        /// </summary>
        private void updateButtons()
        {
            loading_ = true;

            int tableCount = 0;
            // Counts only tables that are not wholly inside the element's range. Any such table
            // disables paragraph mode for sub-sections.
            Range sectionRange = WordTools.useContentControls ? ctrl_.Range : node_.Range;
            foreach (Microsoft.Office.Interop.Word.Table tbl in sectionRange.Tables)
            {
                if (!tbl.Range.InRange(sectionRange)) tableCount++;
            }
            bool hasTable = (tableCount > 0);
            // Example: one table that crosses the element's boundary makes tableCount 1, so
            // sub-sections cannot be switched to paragraph mode.
            subSectionAsParagraphBox.Enabled =  !hasTable;

            object title_ = null;
            if (WordTools.useContentControls) title_ = WordTools.GetChild(ctrl_, WordTools.ELEM_TITLE_FORMAT);
            else title_ = WordTools.GetChild(node_, WordTools.ELEM_TITLE_FORMAT);
            // Continual numbering is locked whenever hasPlainTextList finds custom numbering on
            // the main element or local plain-text settings on this element.
            continualNumberBox.Enabled = !this.hasPlainTextList();
            if (title_ == null)
            {
                // With no title child, the group shows its add button and the default text is
                // cleared. Both conditional boxes are unchecked and disabled, and none of this is
                // written because loading_ is true.
                titleGroup.setAddMode(true);
                defaultSectionBox.Text = "";
                defaultSectionBox.Enabled = false;
                preTitleConditionaBox.Checked = false;
                preTitleConditionaBox.Enabled = false;
                postTitleConditionaBox.Checked = false;
                postTitleConditionaBox.Enabled = false;
            }
            else if (WordTools.useContentControls)
            {
                titleGroup.setAddMode(false);
                defaultSectionBox.Enabled = true;
                defaultSectionBox.Text = WordTools.GetAttribute((ContentControl)title_, WordTools.ATTR_DEFAULT_TEXT, "");
                // Flags are stored as text. The fallback Convert.ToString(false) gives "False", so
                // a missing attribute reads as unchecked. Convert.ToBoolean accepts "True" or
                // "False" in any case.
                preTitleConditionaBox.Checked = Convert.ToBoolean(WordTools.GetAttribute((ContentControl)title_, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(false)));
                // The conditional boxes are enabled only while the default text is empty after
                // trimming. For example, "  " keeps them enabled, while any visible text disables
                // them. Their stored Checked value is loaded either way.
                preTitleConditionaBox.Enabled = defaultSectionBox.Text.Trim().Length == 0;
                postTitleConditionaBox.Checked = Convert.ToBoolean(WordTools.GetAttribute((ContentControl)title_, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(false)));
                postTitleConditionaBox.Enabled = defaultSectionBox.Text.Trim().Length == 0;
            }
            else
            {
                titleGroup.setAddMode(false);
                defaultSectionBox.Enabled = true;
                defaultSectionBox.Text = WordTools.GetAttribute((XMLNode)title_, WordTools.ATTR_DEFAULT_TEXT, "");
                preTitleConditionaBox.Checked = Convert.ToBoolean(WordTools.GetAttribute((XMLNode)title_, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(false)));
                preTitleConditionaBox.Enabled = defaultSectionBox.Text.Trim().Length == 0;
                postTitleConditionaBox.Checked = Convert.ToBoolean(WordTools.GetAttribute((XMLNode)title_, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(false)));
                postTitleConditionaBox.Enabled = defaultSectionBox.Text.Trim().Length == 0;
            }

            object body_ = null;
            if (WordTools.useContentControls) body_ = WordTools.GetChild(ctrl_, WordTools.ELEM_BODY_FORMAT);
            else body_ = WordTools.GetChild(node_, WordTools.ELEM_BODY_FORMAT);
            if (body_ == null)
            {
                bodyGroup.setAddMode(true);
                defaultBodyBox.Text = "";
                defaultBodyBox.Enabled = false;
                postBodyConditionaBox.Checked = false;
                postBodyConditionaBox.Enabled = false;
                preBodyConditionaBox.Checked = false;
                preBodyConditionaBox.Enabled = false;
            }
            else if (WordTools.useContentControls)
            {
                bodyGroup.setAddMode(false);
                defaultBodyBox.Enabled = true;
                // Same reading as for the title, applied to the body-format child, which is looked
                // up by ELEM_BODY_FORMAT.
                defaultBodyBox.Text = WordTools.GetAttribute((ContentControl)body_, WordTools.ATTR_DEFAULT_TEXT, "");
                postBodyConditionaBox.Checked = Convert.ToBoolean(WordTools.GetAttribute((ContentControl)body_, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(false)));
                postBodyConditionaBox.Enabled = defaultBodyBox.Text.Trim().Length == 0;
                preBodyConditionaBox.Checked = Convert.ToBoolean(WordTools.GetAttribute((ContentControl)body_, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(false)));
                preBodyConditionaBox.Enabled = defaultBodyBox.Text.Trim().Length == 0;
            }
            else
            {
                bodyGroup.setAddMode(false);
                defaultBodyBox.Enabled = true;
                defaultBodyBox.Text = WordTools.GetAttribute((XMLNode)body_, WordTools.ATTR_DEFAULT_TEXT, "");
                postBodyConditionaBox.Checked = Convert.ToBoolean(WordTools.GetAttribute((XMLNode)body_, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(false)));
                postBodyConditionaBox.Enabled = defaultBodyBox.Text.Trim().Length == 0;
                preBodyConditionaBox.Checked = Convert.ToBoolean(WordTools.GetAttribute((XMLNode)body_, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(false)));
                preBodyConditionaBox.Enabled = defaultBodyBox.Text.Trim().Length == 0;
            }

            if (WordTools.useContentControls)
            {
                ContentControl enumFormat = WordTools.GetChild(ctrl_, WordTools.ELEM_ENUMERATIONFORMAT);
                // The box mirrors whether the enumeration-format child exists. Because loading_ is
                // set, enumerationBox_CheckedChanged does not insert or remove anything in
                // response.
                enumerationBox.Checked = enumFormat != null;
            }
            else
            {
                XMLNode enumFormat = WordTools.GetChild(node_, WordTools.ELEM_ENUMERATIONFORMAT);
                enumerationBox.Checked = enumFormat != null;
            }

            loading_ = false;
        }

        /// <summary>
        /// Full refresh in node mode. The filter and the table config read the node first, then
        /// five flag attributes are loaded, group-formatting availability is worked out again, and
        /// updateButtons runs. Unlike updateFromControl, it has no scan of nested sections.
        /// </summary>
        private void updateFromNode()
        {
            loading_ = true;
            filter1.updateFromNode(node_, SectionType);
            tableConfig1.updateFromNode(node_, SectionType);
            
            groupFormating.Checked = Convert.ToBoolean(WordTools.GetAttribute(node_, WordTools.ATTR_GROUP_FORMATING, "False"));
            subSectionAsParagraphBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(node_, WordTools.ATTR_CHILDSECTION_PARA, "False"));

            normalizeParaIndentBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(node_, WordTools.ATTR_NORMALIZEPARAINDENT, "False"));
            subSameLineBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(node_, WordTools.ATTR_SUBSECTIONSAMELINE, "False"));

            // Continual numbering falls back to "True", unlike the other flags, so an element
            // without the attribute shows the box checked.
            continualNumberBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(node_, WordTools.ATTR_CONTINUAL_NUMBERING, "True"));

            XMLNode amp = WordTools.GetMainDocumentAmpNode();
            string ordering = WordTools.GetAttribute(amp, WordTools.ATTR_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_TEMPLATE);
            groupFormating.Enabled = ordering == WordTools.VAL_SECTIONORDER_GROUPING && filter1.hasFilters();

            updateButtons();
            updateDMLabel();

            loading_ = false;
        }

        /// <summary>
        /// Full refresh in content-control mode. It matches updateFromNode and adds, when
        /// doEnableCheck is set, a scan that sets the enabled states of the paragraph and same-line
        /// boxes.
        /// </summary>
        private void updateFromControl()
        {
            loading_ = true;
            filter1.updateFromControl(ctrl_, SectionType);
            tableConfig1.updateFromControl(ctrl_, SectionType);

            groupFormating.Checked = Convert.ToBoolean(WordTools.GetAttribute(ctrl_, WordTools.ATTR_GROUP_FORMATING, "False"));
            subSectionAsParagraphBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(ctrl_, WordTools.ATTR_CHILDSECTION_PARA, "False"));

            normalizeParaIndentBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(ctrl_, WordTools.ATTR_NORMALIZEPARAINDENT, "False"));
            subSameLineBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(ctrl_, WordTools.ATTR_SUBSECTIONSAMELINE, "False"));

            continualNumberBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(ctrl_, WordTools.ATTR_CONTINUAL_NUMBERING, "True"));

            ContentControl amp = WordTools.GetMainDocumentAmpControl();
            string ordering = WordTools.GetAttribute(amp, WordTools.ATTR_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_TEMPLATE);
            groupFormating.Enabled = ordering == WordTools.VAL_SECTIONORDER_GROUPING && filter1.hasFilters();
            updateButtons();
            updateDMLabel();

            // This repeats updateButtons' count of tables that are not wholly inside ctrl_'s
            // range. Here hasTable only feeds the same-line decision below.
            int tableCount = 0;
            foreach (Microsoft.Office.Interop.Word.Table tbl in ctrl_.Range.Tables)
            {
                if (!tbl.Range.InRange(ctrl_.Range)) tableCount++;
            }
            bool hasTable = (tableCount > 0);

            // The scan overrides the Enabled value that updateButtons gave
            // subSectionAsParagraphBox. Any exception inside it is caught and ignored, which
            // leaves the boxes as they were before the exception.
            if (doEnableCheck)
            {
                try
                {
                    bool parentHas = parentHasSubSectionAsParagraph();
                    // The box is enabled only when no nested child blocks paragraph mode and no
                    // enclosing section or sub-section already has it switched on.
                    if (WordTools.useContentControls) subSectionAsParagraphBox.Enabled = canDoChildSectionAsParagraphs(ctrl_, true) && (!parentHas);
                    else subSectionAsParagraphBox.Enabled = canDoChildSectionAsParagraphs(node_, true) && (!parentHas);

                    // Example: box checked, no ancestor with the flag and tableCount 0 gives an
                    // enabled same-line box. If any condition fails, the box is disabled and
                    // unchecked. Because updateButtons has already cleared loading_, unchecking it
                    // runs subSameLineBox_CheckedChanged and stores False on the element.
                    if (subSectionAsParagraphBox.Checked && (!parentHas) && (!hasTable))
                    {
                        subSameLineBox.Enabled = true;
                    }
                    else
                    {
                        subSameLineBox.Enabled = false;
                        subSameLineBox.Checked = false;
                    }
                    object titleNode = null;
                    // The variable titleNode holds the body-format child. When paragraph mode is
                    // on and no body format exists, the same-line option is forced off.
                    if (WordTools.useContentControls) titleNode = WordTools.GetChild(ctrl_, WordTools.ELEM_BODY_FORMAT);
                    else titleNode = WordTools.GetChild(node_, WordTools.ELEM_BODY_FORMAT);
                    if (subSectionAsParagraphBox.Checked && titleNode == null)
                    {
                        subSameLineBox.Enabled = false;
                        subSameLineBox.Checked = false;
                    }
                }
                catch (Exception) { };
            }
            // This also restores doEnableCheck, so a skip requested by filter1_FiltersChanged
            // lasts for this one refresh only.
            loading_ = false;
            doEnableCheck = true;
        }

        public void updateDMLabel()
        {
            // The label is kept by the filter control, so this only forwards the call.
            filter1.updateDMLabel();
        }

        /// <summary>
        /// Each text change is written to the title-format child's default-text attribute. If there
        /// is no title child, a message box appears for every change instead.
        /// </summary>
        private void defaultSectionBox_TextChanged(object sender, EventArgs e)
        {
            if (loading_) return;

            if (WordTools.useContentControls)
            {
                ContentControl title_ = WordTools.GetChild(ctrl_, WordTools.ELEM_TITLE_FORMAT);
                if (title_ == null)
                {
                    System.Windows.Forms.MessageBox.Show("No title found");
                }
                else
                {
                    WordTools.SetAttribute(title_, WordTools.ATTR_DEFAULT_TEXT, defaultSectionBox.Text);
                }
            }
            else
            {
                XMLNode title_ = WordTools.GetChild(node_, WordTools.ELEM_TITLE_FORMAT);
                if (title_ == null)
                {
                    System.Windows.Forms.MessageBox.Show("No title found");
                }
                else
                {
                    WordTools.SetAttribute(title_, WordTools.ATTR_DEFAULT_TEXT, defaultSectionBox.Text);
                }
            }


            // These lines enable or disable the conditional boxes without unchecking them, so
            // their stored flags remain on the element while the default text is non-empty.
            preTitleConditionaBox.Enabled = defaultSectionBox.Text.Trim().Length == 0;
            postTitleConditionaBox.Enabled = defaultSectionBox.Text.Trim().Length == 0;
        }

        /// <summary>
        /// Same behaviour as defaultSectionBox_TextChanged, but for the body-format child.
        /// </summary>
        private void defaultBodyBox_TextChanged(object sender, EventArgs e)
        {
            if (loading_) return;

            if (WordTools.useContentControls)
            {
                ContentControl body_ = WordTools.GetChild(ctrl_, WordTools.ELEM_BODY_FORMAT);
                if (body_ == null)
                {
                    System.Windows.Forms.MessageBox.Show("No body found");
                }
                else
                {
                    WordTools.SetAttribute(body_, WordTools.ATTR_DEFAULT_TEXT, defaultBodyBox.Text);
                }

            }
            else
            {
                XMLNode body_ = WordTools.GetChild(node_, WordTools.ELEM_BODY_FORMAT);
                if (body_ == null)
                {
                    System.Windows.Forms.MessageBox.Show("No body found");
                }
                else
                {
                    WordTools.SetAttribute(body_, WordTools.ATTR_DEFAULT_TEXT, defaultBodyBox.Text);
                }
            }

            preBodyConditionaBox.Enabled = defaultBodyBox.Text.Trim().Length == 0;
            postBodyConditionaBox.Enabled = defaultBodyBox.Text.Trim().Length == 0;
        }

        /// <summary>
        /// Removes the title-format child if there is one. Otherwise it inserts the title snippet's
        /// WordML from the library at the very start of the element and selects the new title.
        /// Removal uses RemoveChild by tag for content controls and node_.RemoveChild for nodes.
        /// </summary>
        private void insertTitleButton_Click(object sender, EventArgs e)
        {
            if (WordTools.useContentControls)
            {
                ContentControl title_ = WordTools.GetChild(ctrl_, WordTools.ELEM_TITLE_FORMAT);
                if (title_ != null) WordTools.RemoveChild(ctrl_, title_.Tag);
                else
                {
                    string wordml = WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_SNIPPETS, WordTools.ELEM_TITLE_FORMAT).WordML;
                    Range range = ctrl_.Range;
                    // Collapsing the range to its start places the new title before all other
                    // content of the element.
                    range.End = range.Start;
                    range.Select();
                    // This call is given only the snippet and no range, so the range selected just
                    // before decides where it lands.
                    WordTools.InsertXML(wordml, false);

                    defaultSectionBox.Text = "";
                    defaultSectionBox.Enabled = true;

                    object missing = System.Type.Missing;
                    // The title child is looked up again after insertion and selected, which puts
                    // the user in it. If the insertion produced no title child, this dereferences
                    // null.
                    WordTools.GetChild(ctrl_, WordTools.ELEM_TITLE_FORMAT).Range.Select();
                }
            }
            else
            {
                XMLNode title_ = WordTools.GetChild(node_, WordTools.ELEM_TITLE_FORMAT);
                if (title_ != null) node_.RemoveChild(title_);
                else
                {
                    string wordml = WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_SNIPPETS, WordTools.ELEM_TITLE_FORMAT).WordML;
                    Range range = node_.Range;
                    range.End = range.Start;

                    range.Select();
                    WordTools.InsertXML(wordml, false);

                    defaultSectionBox.Text = "";
                    defaultSectionBox.Enabled = true;

                    object missing = System.Type.Missing;
                    WordTools.GetChild(node_, WordTools.ELEM_TITLE_FORMAT).Range.Select();
                }
            }

            updateButtons();
            // Returns keyboard focus from the task panel to the document window.
            WordTools.WordApp.ActiveWindow.SetFocus();
        }

        /// <summary>
        /// Toggles the body-format child the same way as insertTitleButton_Click. A new body goes
        /// right after the title when one exists and otherwise at the element's start, so the body
        /// always follows any title. The content-control branch returns early and the code after it
        /// handles nodes.
        /// </summary>
        private void insertBodyButton_Click(object sender, EventArgs e)
        {
            if (WordTools.useContentControls)
            {
                ContentControl body_ = WordTools.GetChild(ctrl_, WordTools.ELEM_BODY_FORMAT);
                if (body_ != null) WordTools.RemoveChild(ctrl_, body_.Tag);
                else
                {
                    string wordml = WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_SNIPPETS, WordTools.ELEM_BODY_FORMAT).WordML;

                    ContentControl title_ = WordTools.GetChild(ctrl_, WordTools.ELEM_TITLE_FORMAT);
                    if (title_ == null)
                    {
                        Range range = ctrl_.Range;
                        range.End = range.Start;
                        range.Select();

                    }
                    else
                    {
                        Range range = title_.Range;
                        object unit = WdUnits.wdCharacter;
                        object count = 1;
                        // The end is moved one character past the title's closing boundary and
                        // then the range is collapsed there. Example: a title range of 10–25
                        // becomes 10–26 and then the empty range 26–26, just outside the title.
                        range.MoveEnd(ref unit, ref count);
                        range.Start = range.End;
                        range.Select();
                    }

                    WordTools.InsertXML(wordml, false);

                    object missing = System.Type.Missing;
                    WordTools.GetChild(ctrl_, WordTools.ELEM_BODY_FORMAT).Range.Select();
                }

                updateButtons();
                WordTools.WordApp.ActiveWindow.SetFocus();
                return;
            }

            XMLNode body_2 = WordTools.GetChild(node_, WordTools.ELEM_BODY_FORMAT);
            if (body_2 != null) node_.RemoveChild(body_2);
            else
            {
                string wordml = WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_SNIPPETS, WordTools.ELEM_BODY_FORMAT).WordML;

                XMLNode title_2 = WordTools.GetChild(node_, WordTools.ELEM_TITLE_FORMAT);
                if (title_2 == null)
                {

                    Range range2 = node_.Range;
                    range2.End = range2.Start;
                    range2.Select();
                }
                else
                {

                    Range range2 = title_2.Range;
                    object unit = WdUnits.wdCharacter;
                    object count = 1;
                    range2.MoveEnd(ref unit, ref count);
                    range2.Start = range2.End;
                    range2.Select();
                }

                WordTools.InsertXML(wordml, false);

                object missing2 = System.Type.Missing;
                WordTools.GetChild(node_, WordTools.ELEM_BODY_FORMAT).Range.Select();
            }

            updateButtons();
            WordTools.WordApp.ActiveWindow.SetFocus();
        }

        /// <summary>
        /// Returns true when the main AMP element has the custom-numbering flag or this element has
        /// the local plain-text settings flag. Both true cases return early, so the final return
        /// always yields false.
        /// </summary>
        private bool hasPlainTextList()
        {
            bool custom = false;
            if (WordTools.useContentControls)
            {
                //customNumbering
                ContentControl ampCtrl = WordTools.getAMPControl();
                custom = Convert.ToBoolean(WordTools.GetAttribute(ampCtrl, WordTools.ATTR_CUSTOM_NUMBERING, Convert.ToString(false)));
                if (custom)
                {
                    return true;
                }
                custom = Convert.ToBoolean(WordTools.GetAttribute(ctrl_, WordTools.ATTR_LOCAL_PLAINTEXT_SETTINGS, Convert.ToString(false)));
                if (custom)
                {
                    return true;
                }
            }
            else
            {
                XMLNode ampCtrl = WordTools.getAMPNode();
                custom = Convert.ToBoolean(WordTools.GetAttribute(ampCtrl, WordTools.ATTR_CUSTOM_NUMBERING, Convert.ToString(false)));
                if (custom)
                {
                    return true;
                }
                custom = Convert.ToBoolean(WordTools.GetAttribute(node_, WordTools.ATTR_LOCAL_PLAINTEXT_SETTINGS, Convert.ToString(false)));
                if (custom)
                {
                    return true;
                }
            }

            return custom;
        }

        /// <summary>
        /// Looks up the nearest ancestor named baseName and returns true only when that ancestor
        /// has a table-format child whose table type differs from the Word table type. A missing
        /// ancestor, a missing child or a missing type attribute (which falls back to the Word
        /// type) all yield false.
        /// </summary>
        private bool hasParentCustomTableAttr(string baseName)
        {
            if (WordTools.useContentControls)
            {
                bool activated = false;
                ContentControl parent = WordTools.FindParentControl(ctrl_, baseName);
                if(parent != null){
                    ContentControl child = WordTools.GetChild(parent, WordTools.ELEM_TABLEFORMAT);
                    if (child != null)
                    {
                        string tableType = WordTools.GetAttribute(child, WordTools.ATTR_TABLETYPE, WordTools.VAL_TABLEFORMATTYPE_WORD);
                        activated = (tableType != WordTools.VAL_TABLEFORMATTYPE_WORD);

                    }
                }
                return activated;
            }
            else
            {
                bool activated = false;
                XMLNode parent = WordTools.FindParent(node_, baseName);
                if (parent != null)
                {
                    XMLNode child = WordTools.GetChild(parent, WordTools.ELEM_TABLEFORMAT);
                    if (child != null)
                    {
                        string tableType = WordTools.GetAttribute(child, WordTools.ATTR_TABLETYPE, WordTools.VAL_TABLEFORMATTYPE_WORD);
                        activated = (tableType !=  WordTools.VAL_TABLEFORMATTYPE_WORD);

                    }
                }
                return activated; 
            }
        }


        /// <summary>
        /// A section always shows the table config. A sub-section hides it when its enclosing
        /// section has a non-Word table type. A sub-sub-section hides it when either its section or
        /// its sub-section does, and the sub-section is only checked if the section is not. Any
        /// other type leaves Visible unchanged.
        /// </summary>
        private void UpdateTableConfigVisibility()
        {
            if (sectionType_ == WordTools.SECTIONTYPES.SECTION)
            {
                tableConfig1.Visible = true;
            }
            else if (sectionType_ == WordTools.SECTIONTYPES.SUBSECTION)
            {
                bool activated = hasParentCustomTableAttr(WordTools.ELEM_SECTION);
                tableConfig1.Visible = !activated;
            }
            else if (sectionType_ == WordTools.SECTIONTYPES.SUBSUBSECTION)
            {
                bool activated = hasParentCustomTableAttr(WordTools.ELEM_SECTION);
                if (!activated)
                {
                    activated = hasParentCustomTableAttr(WordTools.ELEM_SUBSECTION);
                }
                tableConfig1.Visible = !activated;
            }
        }


        /// <summary>
        /// Walks the ancestors from the immediate parent up to the root and only looks at section
        /// and sub-section ancestors. It returns true at the first one whose
        /// child-section-paragraph flag is True. Example: a sub-section with False inside a section
        /// with True is passed over, and the loop stops at the section and returns true.
        /// </summary>
        private bool parentHasSubSectionAsParagraph()
        {
            if (WordTools.useContentControls)
            {
                Microsoft.Office.Interop.Word.ContentControl parentCtrl = ctrl_.ParentContentControl;
                bool parentActivated = false;
                for (; parentCtrl != null; parentCtrl = parentCtrl.ParentContentControl)
                {
                    if (parentCtrl.Tag == WordTools.ELEM_SECTION || parentCtrl.Tag == WordTools.ELEM_SUBSECTION)
                    {
                        parentActivated = Convert.ToBoolean(WordTools.GetAttribute(parentCtrl, WordTools.ATTR_CHILDSECTION_PARA, "False"));
                        if (parentActivated)
                        {
                            break;
                        }
                    }
                }
                return parentActivated;
            }
            else
            {
                XMLNode parentCtrl = node_.ParentNode;
                bool parentActivated = false;
                for (; parentCtrl != null; parentCtrl = parentCtrl.ParentNode)
                {
                    if (parentCtrl.BaseName == WordTools.ELEM_SECTION || parentCtrl.BaseName == WordTools.ELEM_SUBSECTION)
                    {
                        parentActivated = Convert.ToBoolean(WordTools.GetAttribute(parentCtrl, WordTools.ATTR_CHILDSECTION_PARA, "False"));
                        if (parentActivated)
                        {
                            break;
                        }
                    }
                }
                return parentActivated;
            }
        }

        /// <summary>
        /// Range.ContentControls lists every control nested in the range, so the parent ID test
        /// keeps only direct children. Each direct sub-section or sub-sub-section gets the flag,
        /// and the recursion into every direct child, including non-section controls, carries it to
        /// all depths.
        /// </summary>
        private void setChildSectionAsParagraph(Microsoft.Office.Interop.Word.ContentControl secNode, bool flag)
        {
            foreach (Microsoft.Office.Interop.Word.ContentControl cCtrl in secNode.Range.ContentControls)
            {
                if (cCtrl.ParentContentControl.ID == secNode.ID)
                {
                    if (cCtrl.Tag == WordTools.ELEM_SUBSECTION || cCtrl.Tag == WordTools.ELEM_SUBSUBSECTION)
                    {
                        WordTools.SetAttribute(cCtrl, WordTools.ATTR_CHILDSECTION_PARA, Convert.ToString(flag));
                    }
                    setChildSectionAsParagraph(cCtrl, flag);
                }
            }
        }

        /// <summary>
        /// ChildNodes already yields only direct children, so no parent test is needed. The
        /// recursion gives the flag to every nested sub-section and sub-sub-section.
        /// </summary>
        private void setChildSectionAsParagraph(Microsoft.Office.Interop.Word.XMLNode secNode, bool flag)
        {
            foreach (Microsoft.Office.Interop.Word.XMLNode cNode in secNode.ChildNodes)
            {
                if (cNode.BaseName == WordTools.ELEM_SUBSECTION || cNode.BaseName == WordTools.ELEM_SUBSUBSECTION)
                {
                    WordTools.SetAttribute(cNode, WordTools.ATTR_CHILDSECTION_PARA, Convert.ToString(flag));
                }

                setChildSectionAsParagraph(cNode, flag);
            }
        }


        /// <summary>
        /// Decides whether sub-sections can be laid out as paragraphs. At the top level (firstOne
        /// true), table-format and enumeration-format children are allowed. Any such child one
        /// level deeper or more returns false, and so does any direct or nested sub-section whose
        /// XML contains a table. Example: a section with its own table format passes, but a
        /// sub-section containing an enumeration format fails.
        /// </summary>
        private bool canDoChildSectionAsParagraphs(Microsoft.Office.Interop.Word.ContentControl secNode, bool firstOne)
        {
            foreach (Microsoft.Office.Interop.Word.ContentControl cCtrl in secNode.Range.ContentControls)
            {
                if (cCtrl.ParentContentControl.ID == secNode.ID)
                {
                    if (!firstOne)
                    {
                        if (cCtrl.Tag == WordTools.ELEM_TABLEFORMAT)
                        {
                            return false;
                        }
                        else if (cCtrl.Tag == WordTools.ELEM_ENUMERATIONFORMAT)
                        {
                            return false;
                        }
                    }

                    // DoEvents handles queued window messages during this potentially long COM
                    // scan, which also lets other queued UI events run before the scan finishes.
                    System.Windows.Forms.Application.DoEvents();
                    if(cCtrl.Tag == WordTools.ELEM_SUBSECTION || cCtrl.Tag == WordTools.ELEM_SUBSUBSECTION)
                    {
                        string wordXml = cCtrl.Range != null ? cCtrl.Range.WordOpenXML : null;
                        // "<w:tbl>" is the WordprocessingML table element. This is a plain
                        // substring test on the range's Open XML, so a table anywhere inside the
                        // sub-section, at any depth, blocks paragraph mode.
                        if (wordXml != null && wordXml.Contains("<w:tbl>"))
                        {
                            return false;
                        }
                    }

                    if (!canDoChildSectionAsParagraphs(cCtrl, false))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Applies the same rules to XML nodes. It reads WordOpenXML directly from each node and
        /// does not call DoEvents.
        /// </summary>
        private bool canDoChildSectionAsParagraphs(Microsoft.Office.Interop.Word.XMLNode secNode, bool firstOne)
        {
            foreach (Microsoft.Office.Interop.Word.XMLNode cNode in secNode.ChildNodes)
            {
                if (!firstOne)
                {
                    if (cNode.BaseName == WordTools.ELEM_TABLEFORMAT)
                    {
                        return false;
                    }
                    else if (cNode.BaseName == WordTools.ELEM_ENUMERATIONFORMAT)
                    {
                        return false;
                    }
                }

                if (cNode.BaseName == WordTools.ELEM_SUBSECTION || cNode.BaseName == WordTools.ELEM_SUBSUBSECTION)
                {
                    string wordXml = cNode.WordOpenXML;
                    if (wordXml.Contains("<w:tbl>"))
                    {
                        return false;
                    }
                }

                if (!canDoChildSectionAsParagraphs(cNode, false))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Backing field for SectionType.
        /// </summary>
        private WordTools.SECTIONTYPES sectionType_;
        public WordTools.SECTIONTYPES SectionType
        {
            get { return sectionType_; }
            // Sets the group captions and shows the sub-sections-as-paragraph box only for
            // sections and sub-sections; any other value is treated as a sub-sub-section. For sub
            // types, UpdateTableConfigVisibility reads ctrl_ or node_, so the element must be
            // bound first, as updateFromControl and updateFromNode do.
            set
            {
                sectionType_ = value;
                if (sectionType_ == WordTools.SECTIONTYPES.SECTION)
                {
                    titleGroup.Text = "Title (Section)";
                    bodyGroup.Text = "Body (Section)";
                    filter1.Text = "Filter (Section)";
                    subSectionAsParagraphBox.Visible = true;
                }
                else if (sectionType_ == WordTools.SECTIONTYPES.SUBSECTION)
                {
                    titleGroup.Text = "Title (Sub-Section)";
                    bodyGroup.Text = "Body (Sub-Section)";
                    filter1.Text = "Filter (Sub-Section)";
                    subSectionAsParagraphBox.Visible = true;
                }
                else
                {
                    titleGroup.Text = "Title (Sub-Sub-Section)";
                    bodyGroup.Text = "Body (Sub-Sub-Section)";
                    filter1.Text = "Filter (Sub-Sub-Section)";
                    subSectionAsParagraphBox.Visible = false;
                }

                UpdateTableConfigVisibility();
            }
        }

        /// <summary>
        /// A missing title child skips the write silently, unlike the default-text handler, which
        /// shows a message.
        /// </summary>
        private void preTitleConditionaBox_CheckedChanged(object sender, EventArgs e)
        {
            if (WordTools.useContentControls)
            {
                if (loading_) return;

                ContentControl title_ = WordTools.GetChild(ctrl_, WordTools.ELEM_TITLE_FORMAT);
                if (title_ != null)
                {
                    WordTools.SetAttribute(title_, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(preTitleConditionaBox.Checked));
                }
            }
            else
            {
                if (loading_) return;

                XMLNode title_ = WordTools.GetChild(node_, WordTools.ELEM_TITLE_FORMAT);
                if (title_ != null)
                {
                    WordTools.SetAttribute(title_, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(preTitleConditionaBox.Checked));
                }
            }
        }

        /// <summary>
        /// Post-title and pre-body conditionals cannot both be on: checking this box unchecks
        /// pre-body. Because loading_ is false, that runs preBodyConditionaBox_CheckedChanged,
        /// which stores False on the body. Unchecking this box leaves pre-body untouched.
        /// </summary>
        private void postTitleConditionaBox_CheckedChanged(object sender, EventArgs e)
        {
            if (WordTools.useContentControls)
            {
                if (loading_) return;

                ContentControl title_ = WordTools.GetChild(ctrl_, WordTools.ELEM_TITLE_FORMAT);
                if (title_ != null)
                {
                    WordTools.SetAttribute(title_, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(postTitleConditionaBox.Checked));
                }
                if (postTitleConditionaBox.Checked) preBodyConditionaBox.Checked = false;
            }
            else
            {
                if (loading_) return;

                XMLNode title_ = WordTools.GetChild(node_, WordTools.ELEM_TITLE_FORMAT);
                if (title_ != null)
                {
                    WordTools.SetAttribute(title_, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(postTitleConditionaBox.Checked));
                }
                if (postTitleConditionaBox.Checked) preBodyConditionaBox.Checked = false;
            }
        }

        /// <summary>
        /// This is the other side of the rule enforced in postTitleConditionaBox_CheckedChanged.
        /// Example: with post-title on, checking pre-body stores True on the body, and post-title
        /// is then unchecked and stored False.
        /// </summary>
        private void preBodyConditionaBox_CheckedChanged(object sender, EventArgs e)
        {
            if (WordTools.useContentControls)
            {
                if (loading_) return;

                ContentControl body = WordTools.GetChild(ctrl_, WordTools.ELEM_BODY_FORMAT);
                if (body != null)
                {
                    WordTools.SetAttribute(body, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(preBodyConditionaBox.Checked));
                }
                if (preBodyConditionaBox.Checked) postTitleConditionaBox.Checked = false;
            }
            else
            {
                if (loading_) return;

                XMLNode body = WordTools.GetChild(node_, WordTools.ELEM_BODY_FORMAT);
                if (body != null)
                {
                    WordTools.SetAttribute(body, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(preBodyConditionaBox.Checked));
                }
                if (preBodyConditionaBox.Checked) postTitleConditionaBox.Checked = false;
            }
        }

        /// <summary>
        /// Post-body has no pairing rule; it only stores its own flag on the body-format child.
        /// </summary>
        private void postBodyConditionaBox_CheckedChanged(object sender, EventArgs e)
        {
            if (WordTools.useContentControls)
            {
                if (loading_) return;

                ContentControl body = WordTools.GetChild(ctrl_, WordTools.ELEM_BODY_FORMAT);
                if (body != null)
                {
                    WordTools.SetAttribute(body, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(postBodyConditionaBox.Checked));
                }
            }
            else
            {
                if (loading_) return;

                XMLNode body = WordTools.GetChild(node_, WordTools.ELEM_BODY_FORMAT);
                if (body != null)
                {
                    WordTools.SetAttribute(body, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(postBodyConditionaBox.Checked));
                }
            }
        }

        /// <summary>
        /// A bookmark-format child goes after the body when present, otherwise after the title,
        /// otherwise at the element's start.
        /// </summary>
        private void bookmarkBox_CheckedChanged(object sender, EventArgs e)
        {
            AddRemoveNode(WordTools.ELEM_BOOKMARKFORMAT, new string[] { WordTools.ELEM_BODY_FORMAT, WordTools.ELEM_TITLE_FORMAT });
        }

        /// <summary>
        /// Search order is bookmark, body, title. Example: with no bookmark but a body present, the
        /// enumeration format is inserted right after the body.
        /// </summary>
        private void enumerationBox_CheckedChanged(object sender, EventArgs e)
        {
            AddRemoveNode(WordTools.ELEM_ENUMERATIONFORMAT, new string[] { WordTools.ELEM_BOOKMARKFORMAT, WordTools.ELEM_BODY_FORMAT, WordTools.ELEM_TITLE_FORMAT });
        }

        /// <summary>
        /// Toggles the child named element: it is removed if present, and otherwise the library
        /// snippet is inserted at the range from GetInsertPosition. updateButtons then sets
        /// enumerationBox.Checked again while loading_ is true, so that assignment does not come
        /// back here.
        /// </summary>
        private void AddRemoveNode(string element, string[] searchElements)
        {
            if (WordTools.useContentControls)
            {
                if (loading_) return;
                ContentControl node = WordTools.GetChild(ctrl_, element);
                if (node != null)
                {
                    WordTools.RemoveChild(ctrl_, node.Tag);
                }
                else
                {
                    Range insertRange = GetInsertPosition(searchElements);

                    // GetInsertPosition has already moved one character past the found element, out
                    // of it; moving back would put the new element inside the found one, or before
                    // the section when nothing was found.
                    insertRange.Select();

                    object missing = System.Type.Missing;

                    string wordML = WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_SNIPPETS, element).WordML;
                    WordTools.InsertXML(insertRange, wordML);
                }
                updateButtons();
            }
            else
            {
                if (loading_) return;
                XMLNode node = WordTools.GetChild(node_, element);
                if (node != null)
                {
                    node_.RemoveChild(node);
                }
                else
                {
                    Range insertRange = GetInsertPosition(searchElements);
                    insertRange.Select();
                    object missing = System.Type.Missing;
                    string wordML = WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_SNIPPETS, element).WordML;
                    WordTools.InsertXML(insertRange, wordML);
                }
                updateButtons();
            }
        }

        /// <summary>
        /// Returns an empty range one character past the end of the first child found in
        /// searchElements order. If none exists, it returns an empty range at the start of the
        /// element. Example: a found child spanning 40–60 gives 61–61.
        /// </summary>
        private Range GetInsertPosition(string[] searchElements)
        {
            if (WordTools.useContentControls)
            {
                object unit = WdUnits.wdCharacter;
                object count = 1;
                foreach (string elem in searchElements)
                {
                    ContentControl elemCtrl = WordTools.GetChild(ctrl_, elem);
                    if (elemCtrl != null)
                    {
                        Range retVal = elemCtrl.Range;

                        retVal.MoveEnd(ref unit, ref count);
                        retVal.Start = retVal.End;

                        return retVal;
                    }
                }

                Range back = ctrl_.Range;
                back.End = back.Start;
                return back;
            }

            object unit2 = WdUnits.wdCharacter;
            object count2 = 1;
            foreach (string elem2 in searchElements)
            {
                XMLNode elemNode = WordTools.GetChild(node_, elem2);
                if (elemNode != null)
                {
                    Range retVal2 = elemNode.Range;

                    retVal2.MoveEnd(ref unit2, ref count2);
                    retVal2.Start = retVal2.End;

                    return retVal2;
                }
            }
            Range back2 = node_.Range;
            back2.End = back2.Start;
            return back2;
        }

        private void expandableGroupBox1_Enter(object sender, EventArgs e)
        {

        }


        private void groupBox_SizeChanged(object sender, EventArgs e)
        {
        }

        private void groupFormating_CheckedChanged(object sender, EventArgs e)
        {
            if (WordTools.useContentControls)
            {
                // The flag is written as "True" or "False" on the bound element.
                WordTools.SetAttribute(ctrl_, WordTools.ATTR_GROUP_FORMATING, Convert.ToString(groupFormating.Checked));
            }
            else
            {
                WordTools.SetAttribute(node_, WordTools.ATTR_GROUP_FORMATING, Convert.ToString(groupFormating.Checked));
            }
        }

        private void continualNumberBox_CheckedChanged(object sender, EventArgs e)
        {
            // Stored on the element itself as text, read back by the refresh with "True" as its
            // default.
            if (loading_) return;
            if (WordTools.useContentControls)
            {
                WordTools.SetAttribute(ctrl_, WordTools.ATTR_CONTINUAL_NUMBERING, Convert.ToString(continualNumberBox.Checked));
            }
            else
            {
                WordTools.SetAttribute(node_, WordTools.ATTR_CONTINUAL_NUMBERING, Convert.ToString(continualNumberBox.Checked));
            }
        }

        private void filter1_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// updateButtons runs first. The flag is then stored on this element and passed down to
        /// every nested sub-section and sub-sub-section. Checking it enables the same-line box.
        /// Unchecking it also unchecks that box, which runs subSameLineBox_CheckedChanged and
        /// stores False.
        /// </summary>
        private void subSectionAsParagraphBox_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_) return;
            updateButtons();
            if (WordTools.useContentControls)
            {
                WordTools.SetAttribute(ctrl_, WordTools.ATTR_CHILDSECTION_PARA, Convert.ToString(subSectionAsParagraphBox.Checked));
                setChildSectionAsParagraph(ctrl_, subSectionAsParagraphBox.Checked);
                if (subSectionAsParagraphBox.Checked)
                {
                    subSameLineBox.Enabled = true;
                }
                else
                {
                    subSameLineBox.Checked = false;
                    subSameLineBox.Enabled = false;
                }
            }
            else
            {
                WordTools.SetAttribute(node_, WordTools.ATTR_CHILDSECTION_PARA, Convert.ToString(subSectionAsParagraphBox.Checked));
                setChildSectionAsParagraph(node_, subSectionAsParagraphBox.Checked);
                if (subSectionAsParagraphBox.Checked)
                {
                    subSameLineBox.Enabled = true;
                }
                else
                {
                    subSameLineBox.Checked = false;
                    subSameLineBox.Enabled = false;
                }
            }
            // Once the paragraph setting has changed on the whole subtree, the add-in's error
            // checker is run.
            Globals.ThisAddIn.runErrorChecker();
        }

        private void subSameLineBox_CheckedChanged(object sender, EventArgs e)
        {
            // Unlike the paragraph flag, this setting is stored only on this element and is not
            // passed to children.
            if (loading_) return;
            if (WordTools.useContentControls)
            {
                WordTools.SetAttribute(ctrl_, WordTools.ATTR_SUBSECTIONSAMELINE, Convert.ToString(subSameLineBox.Checked));
            }
            else
            {
                WordTools.SetAttribute(node_, WordTools.ATTR_SUBSECTIONSAMELINE, Convert.ToString(subSameLineBox.Checked));
            }
        }

        private void normalizeParaIndentBox_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_) return;
            if (WordTools.useContentControls)
            {
                WordTools.SetAttribute(ctrl_, WordTools.ATTR_NORMALIZEPARAINDENT, Convert.ToString(normalizeParaIndentBox.Checked));
            }
            else
            {
                WordTools.SetAttribute(node_, WordTools.ATTR_NORMALIZEPARAINDENT, Convert.ToString(normalizeParaIndentBox.Checked));
            }
        }

        /// <summary>
        /// Opens the advanced dialog modally on the same element. ShowDialog blocks until it
        /// closes, and the form is then disposed. updateButtons runs afterwards so that attributes
        /// the dialog may have changed, such as those hasPlainTextList reads, are shown.
        /// </summary>
        private void plainTextButton_Click(object sender, EventArgs e)
        {
            SectionAdvanced form = new SectionAdvanced();
            if (WordTools.useContentControls)
            {
                form.updateFromControl(ctrl_);
            }
            else
            {
                form.updateFromNode(node_);
            }
            form.ShowDialog();
            form.Dispose();
            updateButtons();
        }

        private void tableConfig1_Load(object sender, EventArgs e)
        {
            
        }
    }
}
