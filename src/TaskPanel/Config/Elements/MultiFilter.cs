/*
 * Edits the ordered list of filters on one section element, which is stored either on a Word XML
 * node or on a content control, as WordTools.useContentControls decides. Two index-aligned lists
 * hold the state: filterList.Items shows display strings, and editDataList keeps the stored values
 * that are written back. Filters are either codes picked in a SectionSelectorDlg or free-text
 * names edited in place through a text box laid over the list item. Every add, remove, move or
 * edit ends in filtersChanged, which writes the values back, rewrites the summary text in child
 * format elements, runs the add-in error checker and raises FiltersChanged. While updateFromNode
 * or updateFromControl refill the lists, loading_ blocks all write-back.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Windows;

using Microsoft.Office.Interop.Word;
using AMP.DocumentModel;
using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.TaskPanel.Config.Elements
{
    public partial class MultiFilter : UserControl
    {
        public MultiFilter()
        {
            InitializeComponent();
            // The field initializer sets loading_ to true, and it is cleared here once the
            // designer controls exist. The two update methods set it again while they fill the
            // lists.
            loading_ = false;

            // add extra controls
            this.editBox = new TextBox();
            // The in-place editor starts hidden with zero size and is added as a child of
            // filterList, so CreateEditBox can place it with list-relative item rectangles.
            this.editBox.Location = new System.Drawing.Point(0, 0);
            this.editBox.Size = new System.Drawing.Size(0, 0);
            this.editBox.Hide();
            filterList.Controls.AddRange(new System.Windows.Forms.Control[] { this.editBox });
            this.editBox.Text = "";
            this.editBox.BackColor = System.Drawing.Color.Cornsilk;
            this.editBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;

            // KeyPress blocks the delimiter, KeyUp commits on Return or cancels on Escape, and
            // LostFocus hides the box. Any hide fires VisibleChanged, which is the single point
            // where an edit is committed.
            this.editBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.editBox_KeyPress);
            this.editBox.KeyUp += new KeyEventHandler(this.editBox_KeyUp);
            this.editBox.VisibleChanged += new EventHandler(this.editBox_VisibleChanged);
            this.editBox.LostFocus += new System.EventHandler(this.FocusOver);
        }

        public bool hasFilters()
        {
            return filterList.Items.Count > 0;
        }

        public void SetHighlight(bool flag)
        {
            groupBox2.setHighlight(flag);
        }

        /// <summary>
        /// The control's Text is the group box caption, so setting Text relabels the box and not
        /// the UserControl itself.
        /// </summary>
        public override string Text
        {
            get { return groupBox2.Text; }
            set { groupBox2.Text = value; }
        }

        private void editBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // not allow | in  filter names
            if (e.KeyChar == WordTools.FILTER_DELIMITER)
            {
                // Setting Handled discards the keystroke, so the delimiter character never reaches
                // the text box through typing.
                e.Handled = true;
            }
        }

        public event FiltersChangedEventHandler FiltersChanged;
        public delegate void FiltersChangedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Only filtersChanged raises this, after the new values have been written back, and never
        /// while loading_ is set.
        /// </summary>
        protected virtual void OnFiltersChanged(EventArgs e)
        {
            if (FiltersChanged != null)
            {
                FiltersChanged(this, e);
            }
        }

        private bool loading_ = true;
        /// <summary>
        /// Holds the stored filter values. Entry i is the code or name that filterList.Items[i]
        /// displays, so every insert, remove or move must change both lists at the same index.
        /// </summary>
        private ArrayList editDataList = new ArrayList();
        /// <summary>
        /// Set when Return opens the editor from the list. The KeyUp of that same Return then
        /// reaches editBox and is skipped, so the editor does not close at once.
        /// </summary>
        bool ignoreRet;

        /// <summary>
        /// Only one of node_ and ctrl_ is used, chosen by WordTools.useContentControls. The caller
        /// must use the update method that matches that setting.
        /// </summary>
        public void updateFromNode(XMLNode node, WordTools.SECTIONTYPES sectionType)
        {
            node_ = node;
            sectionType_ = sectionType;
            updateFromNode();
        }

        public void updateFromControl(ContentControl control, WordTools.SECTIONTYPES sectionType)
        {
            ctrl_ = control;
            sectionType_ = sectionType;
            updateFromControl();
        }


        public void updateDMLabel()
        {
            // The label falls back to the given text when the document variable holding the
            // model's display name is not set.
            dmLabel.Text = WordTools.GetVariable(WordTools.WORDVAR_DM_DISPNAME, "No Document Model Selected");
        }

        private void updateFromNode()
        {
            loading_ = true;

            // The checkbox is set first because GetFilter and getDisplayName both depend on it.
            // Assigning Checked fires CheckedChanged, which returns at once while loading_ is set.
            // Convert.ToBoolean accepts "True" or "False" in any case and throws FormatException
            // on other text.
            filterTypeCheckbox.Checked = System.Convert.ToBoolean(WordTools.GetAttribute(node_, WordTools.ATTR_FILTER_IS_CODE, "False"));

            string[] filters = WordTools.GetFilter(node_, filterTypeCheckbox.Checked);
            filterList.Items.Clear();
            editDataList.Clear();
            // Blank entries are skipped and stored values are trimmed, so the filters "A", " ", "B
            // " load as two items, "A" and "B".
            foreach (string filterName in filters)
            {
                if (filterName.Trim().Length > 0)
                {
                    filterList.Items.Add(getDisplayName( filterName).Trim());
                    editDataList.Add(filterName.Trim());
                }
            }
            updateDMLabel();
        
            updateButtons();

            loading_ = false;
        }

        /// <summary>
        /// Follows the same steps as updateFromNode, but reads the attribute and filters from the
        /// content control.
        /// </summary>
        private void updateFromControl()
        {
            loading_ = true;

            filterTypeCheckbox.Checked = System.Convert.ToBoolean(WordTools.GetAttribute(ctrl_, WordTools.ATTR_FILTER_IS_CODE, "False"));

            string[] filters = WordTools.GetFilter(ctrl_, filterTypeCheckbox.Checked, true);
            filterList.Items.Clear();
            editDataList.Clear();
            foreach (string filterName in filters)
            {
                if (filterName.Trim().Length > 0)
                {
                    string title = getDisplayName(filterName.Trim());
                    filterList.Items.Add(title);
                    editDataList.Add(filterName.Trim());
                }
            }
            updateDMLabel();
        
           
            updateButtons();

            loading_ = false;
        }

        private void updateButtons()
        {
            // Worked example with three items: selecting index 0 enables down only, index 2
            // enables up only, and index 1 enables both. With one item, or with no selection,
            // neither move button is enabled.
            if (editDataList.Count == 0 || filterList.SelectedIndex == -1)
            {
                removeButton.Enabled = false;

                upButton.Enabled = false;
                downButton.Enabled = false;
            }
            else
            {
                removeButton.Enabled = true;

                if (editDataList.Count == 1)
                {
                    upButton.Enabled = false;
                    downButton.Enabled = false;
                }
                else
                {
                    upButton.Enabled = filterList.SelectedIndex != 0;
                    downButton.Enabled = (filterList.SelectedIndex != filterList.Items.Count - 1);
                }
            }
        }

        private void filtersChanged()
        {
            updateCodeDefaultLable();

            updateButtons();

            // Button states are refreshed even while loading, but nothing is written back until
            // loading_ is cleared.
            if (loading_)
            {
                return;
            }

            // The ArrayList is copied to a string array in order, because the stored order is the
            // order SetFilter receives.
            string[] filterNames = new string[editDataList.Count];
            for (int i = 0; i < filterNames.Length; i++)
            {
                filterNames[i] = editDataList[i].ToString();
            }

            if (WordTools.useContentControls)
                WordTools.SetFilter(ctrl_, filterTypeCheckbox.Checked, filterNames);
            else
                WordTools.SetFilter(node_, filterTypeCheckbox.Checked, filterNames);

            // The summary text is rebuilt after SetFilter and before the error checker, so the
            // checker sees both the stored filters and the rewritten format text.
            updateTextInSectionNodes();
            Globals.ThisAddIn.runErrorChecker();

            OnFiltersChanged(EventArgs.Empty);
        }

        private XMLNode node_;
        private ContentControl ctrl_;
        private WordTools.SECTIONTYPES sectionType_;

        // allows codes to be selected from a tree view
        private SectionSelectorDlg secSelDlg;
        /// <summary>
        /// Created once, together with secSelDlg, on the first code browse and then reused, so the
        /// dialog and its selection outlive a single call.
        /// </summary>
        private SectionSelector secSel;

        private void browseButton_Click(object sender, EventArgs e)
        {
            browse("", true, false);
        }

        /// <summary>
        /// Returns the selected codes after OK in code mode, which may be empty, "" when the dialog
        /// is cancelled, and null in name mode. With insert set, the codes are split on whitespace
        /// and appended in order. For example, "A1 B2" with three existing items lands at indices 3
        /// and 4 in both lists.
        /// </summary>
        private string browse(string selectedCode, bool insert, bool singleSelect)
        {
            // Starting at the current count makes new entries append to the end of both lists.
            int newIndex = filterList.Items.Count;

            if (filterTypeCheckbox.Checked)
            {
                if (secSelDlg == null)
                {
                    secSel = WrittenFormCache.getSectionSelection("LOCAL");
                    secSelDlg = new SectionSelectorDlg("LOCAL", secSel);
                }

                // For a subsection whose parent is in code mode, the parent's first filter is
                // passed to the dialog. An empty first filter is passed as null.
                string parentFilter = null;
                if (sectionType_ == WordTools.SECTIONTYPES.SUBSECTION)
                {
                    // for subsections look at parent filters
                    if (WordTools.useContentControls)
                    {
                        ContentControl parent = ctrl_.ParentContentControl;
                        bool parentTypeIsCode = Convert.ToBoolean(WordTools.GetAttribute(parent, WordTools.ATTR_FILTER_IS_CODE, System.Convert.ToString(false)));
                        if (parentTypeIsCode)
                        {
                            parentFilter = WordTools.GetFilter(parent, parentTypeIsCode, false)[0];
                            if (parentFilter == "")
                            {
                                parentFilter = null;
                            }
                        }
                    }
                    else {
                        XMLNode parent = node_.ParentNode;
                        bool parentTypeIsCode = Convert.ToBoolean(WordTools.GetAttribute(parent, WordTools.ATTR_FILTER_IS_CODE, System.Convert.ToString(false)));
                        if (parentTypeIsCode)
                        {
                            parentFilter = WordTools.GetFilter(parent, parentTypeIsCode)[0];
                            if(parentFilter == "")
                            {
                                parentFilter = null;
                            }
                        }
                    }
                }
                //sets single select
                secSel.SingleSelect = singleSelect;
                //shows filtering
                secSelDlg.reset(sectionType_, parentFilter, selectedCode);
                // line for selecting the filter
                if (secSelDlg.ShowDialog() == DialogResult.OK)
                {
                    // add the codes
                    string codes = secSel.getSelectedCodes();
                    if (insert && codes.Trim().Length > 0)
                    {
                        string[] list = codes.Split(null);
                        foreach (string codeVal in list)
                        {
                            editDataList.Insert(newIndex, codeVal);
                            filterList.Items.Insert(newIndex++, getDisplayName(codeVal).Trim());
                        }
                        filtersChanged();
                    }
                    updateDMLabel();
                    // return codes that were selected
                    return codes;
                }
                else {
                    return "";
                }
            }
            else
            {
                // In name mode a placeholder "Title" is appended, selected and opened in the
                // in-place editor at once, so the user renames it on the spot. filtersChanged
                // stores the placeholder before any rename.
                filterList.Items.Insert(newIndex, getDisplayName("Title"));
                editDataList.Insert(newIndex, "Title");

                filterList.SelectedIndex = newIndex;

                CreateEditBox(filterList);

                filtersChanged();
                updateDMLabel();

                return null;
            }
        }


        /// <summary>
        /// Writes the new mode to the element's attribute first. Switching to code mode looks up
        /// each stored name as a code and keeps the name when the lookup returns "". Switching back
        /// leaves the stored values as they are. Display strings are then rebuilt for the new mode.
        /// </summary>
        private void filterTypeCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_)
            {
                return;
            }
            if(WordTools.useContentControls)
                WordTools.SetAttribute(ctrl_, WordTools.ATTR_FILTER_IS_CODE, System.Convert.ToString(filterTypeCheckbox.Checked));
            else
                WordTools.SetAttribute(node_, WordTools.ATTR_FILTER_IS_CODE, System.Convert.ToString(filterTypeCheckbox.Checked));

            updateCodeDefaultLable();

            // This pass runs before the name-to-code conversion, but filtersChanged below rebuilds
            // the text again from the converted values.
            updateTextInSectionNodes();

            // need to update the underlying Section name values
            if (filterTypeCheckbox.Checked)
            {
                // need to convert them from names to codes
                for (int i = 0; i < editDataList.Count; i++)
                {
                    string filter = (string)editDataList[i];
                    string lookupCode = WrittenFormCache.getCodes("LOCAL", filter, true);
                    if (lookupCode != "")
                        editDataList[i] = lookupCode;
                }
            }

            for (int i = 0; i < filterList.Items.Count; i++)
            {
                filterList.Items[i] = getDisplayName((string)editDataList[i]).Trim();
            }

            filtersChanged();

            Globals.ThisAddIn.runErrorChecker();
        }

        public void updateCodeDefaultLable()
        {
        }

        /// <summary>
        /// Also refreshes the model label before rewriting the format text.
        /// </summary>
        public void updateTextInSectionNodes()
        {
            // update the text inside the title and body format nodes
            dmLabel.Text = WordTools.GetVariable(WordTools.WORDVAR_DM_DISPNAME, "No Document Model Selected");

            string forQuery = "";
            // Joins the filters with "; ". Names "Intro" and "Scope" give "Title of Intro; Scope"
            // and "Content of Intro; Scope". In code mode each code is replaced by its structured
            // title, and an empty list gives "[No Filter]".
            if (editDataList.Count == 0)
            {
                forQuery = "[No Filter]";
            }
            else
            {
                if (filterTypeCheckbox.Checked)
                {
                    for (int i = 0; i < editDataList.Count; i++)
                    {
                        if (i > 0)
                        {
                            forQuery += "; ";
                        }
                        forQuery += WrittenFormCache.getStructuredTitle("LOCAL", editDataList[i].ToString()); 
                    }
                }
                else
                {
                    for (int i = 0; i < editDataList.Count; i++)
                    {
                        if (i > 0)
                        {
                            forQuery += "; ";
                        }
                        forQuery += editDataList[i].ToString();
                    }
                }
            }
            if (WordTools.useContentControls)
            {
                ContentControl titleFormat = WordTools.GetChild(ctrl_, WordTools.ELEM_TITLE_FORMAT);

                ContentControl bodyFormat = WordTools.GetChild(ctrl_, WordTools.ELEM_BODY_FORMAT);
                // Each format child is written only if it exists, and the method returns when
                // neither exists.
                if (titleFormat == null && bodyFormat == null)
                {
                    return;
                }
                if (titleFormat != null)
                {
                    titleFormat.Range.Text = "Title of " + forQuery;
                }
                if (bodyFormat != null)
                {
                    bodyFormat.Range.Text = "Content of " + forQuery;
                }
            }
            else
            {
                XMLNode titleFormat = WordTools.GetChild(node_, WordTools.ELEM_TITLE_FORMAT);

                XMLNode bodyFormat = WordTools.GetChild(node_, WordTools.ELEM_BODY_FORMAT);
                if (titleFormat == null && bodyFormat == null)
                {
                    return;
                }
                if (titleFormat != null)
                {
                    titleFormat.Text = "Title of " + forQuery;
                }
                if (bodyFormat != null)
                {
                    bodyFormat.Text = "Content of " + forQuery;
                }
            }
        }


        /// <summary>
        /// In code mode the selector opens in single-select mode, preset to the current code. The
        /// entry is replaced only when a non-empty code comes back, so cancelling keeps it. In name
        /// mode the in-place editor opens. In both modes filtersChanged runs.
        /// </summary>
        private void filterList_DoubleClick(object sender, EventArgs e)
        {
            if (filterList.SelectedIndex == -1)
            {
                return;
            }
            if (filterTypeCheckbox.Checked)
            {
                String selCode = editDataList[filterList.SelectedIndex].ToString();
                string newFilter = browse(selCode, false, true);

                if (newFilter != null && newFilter.Trim().Length > 0)
                {
                    editDataList[filterList.SelectedIndex] = newFilter.Trim();
                    filterList.Items[filterList.SelectedIndex] = getDisplayName(newFilter).Trim();
                }
            }
            else
            {
                CreateEditBox(sender);
            }
            filtersChanged();
        }

        private System.Windows.Forms.TextBox editBox;
        /// <summary>
        /// The index under edit, captured when the editor opens. The commit writes to this index
        /// even if the list selection has changed since.
        /// </summary>
        private int itemSelected;
        /// <summary>
        /// The editor's inset from the item rectangle. At 0 the box covers the item exactly.
        /// </summary>
        private int delta = 0;
        
        /// <summary>
        /// F2 and Return both open the editor on the selected item. Delete removes it and keeps a
        /// selection where possible.
        /// </summary>
        private void filterList_KeyDown(object sender, KeyEventArgs e)
        {
            if (filterList.SelectedIndices.Count == 0)
            {
                return;
            }

            if (e.KeyData == Keys.F2)
            {
                CreateEditBox(sender);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Return)
            {
                CreateEditBox(sender);
                e.Handled = true;
                ignoreRet = true;
            }
            else if (e.KeyCode == Keys.Delete)
            {
                // After a delete, the item that took the removed one's place is selected, or the
                // previous item if the last one went. Deleting index 2 of three selects index 1,
                // and deleting the only item leaves nothing selected.
                int deleteIndex = filterList.SelectedIndex;
                editDataList.RemoveAt(filterList.SelectedIndex);
                filterList.Items.RemoveAt(filterList.SelectedIndex);
                if (deleteIndex < filterList.Items.Count)
                {
                    filterList.SelectedIndex = deleteIndex;
                }
                else
                {
                    deleteIndex--;
                    if (deleteIndex >= 0)
                    {
                        filterList.SelectedIndex = deleteIndex;
                    }
                }
                filtersChanged();
            }
        }

        /// <summary>
        /// Becoming visible does nothing. Becoming hidden commits the edit, whether the hide came
        /// from Return, Escape or lost focus.
        /// </summary>
        private void editBox_VisibleChanged(object sender, EventArgs e)
        {
            if (!editBox.Visible)
            {
                // update list box with edit box contents
                updateFromEditBox();
                // send notification
                filtersChanged();
            }
        }

        /// <summary>
        /// Covers the selected item with the editor. The editor shows the stored value from
        /// editDataList and not the display string, and all of its text is selected so typing
        /// replaces it.
        /// </summary>
        void CreateEditBox(object sender)
        {
            filterList = (ListBox)sender;
            itemSelected = filterList.SelectedIndex;
            if (itemSelected == -1)
            {
                return;
            }
            System.Drawing.Rectangle itemLocation = filterList.GetItemRectangle(itemSelected);

            String filterName = (String)editDataList[itemSelected];

            this.editBox.Location = new System.Drawing.Point(itemLocation.X+delta, itemLocation.Y+delta);
            this.editBox.Size = new System.Drawing.Size(itemLocation.Width, itemLocation.Height-delta);
            this.editBox.Show();
            filterList.Controls.AddRange(new System.Windows.Forms.Control[] { this.editBox });
            this.editBox.Text = filterName.Trim();
            this.editBox.Focus();
            this.editBox.SelectAll();
        }

        void FocusOver(object sender, EventArgs e)
        {
            // Losing focus commits whatever was typed, blank included, by hiding; once hidden, nothing.
            this.editBox.Hide();
            // If the box was visible, hiding it has already committed the edit and called
            // filtersChanged through VisibleChanged, so this call writes the same values again.
            filtersChanged();
        }

        private void updateFromEditBox()
        {

            // The untrimmed text is stored, while the display string is trimmed.
            editDataList[itemSelected] = this.editBox.Text;
            filterList.Items[itemSelected] = getDisplayName(this.editBox.Text).Trim();
            this.editBox.Hide();
           
            // remove if blank
            if (this.editBox.Text.Trim().Length == 0)
            {
                editDataList.RemoveAt(itemSelected);
                filterList.Items.RemoveAt(itemSelected);
            }
        }

        private void editBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (ignoreRet)
            {
                ignoreRet = false;
                return;
            }
            // Return only hides the box. The commit happens in editBox_VisibleChanged.
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Return)
            {
                editBox.Hide();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape restores the stored value before hiding, so the commit writes back the
                // unchanged value.
                editBox.Text = editDataList[itemSelected].ToString();
                editBox.Hide();
            }
            // Runs on every key release, including plain typing. editDataList changes only at
            // commit, so until then this rewrites the existing values.
            filtersChanged();
        }







        /// <summary>
        /// Removes the selected filter from both lists and picks the next selection with the same
        /// rule as the Delete key.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // ignore if no items selected
            if (filterList.SelectedIndex != -1)
            {
                int newIndex = filterList.SelectedIndex;
                editDataList.RemoveAt(filterList.SelectedIndex);
                filterList.Items.RemoveAt(filterList.SelectedIndex);
                if (newIndex < filterList.Items.Count)
                {
                    filterList.SelectedIndex = newIndex;
                }
                else
                {
                    newIndex--;
                    if (newIndex >= 0)
                    {
                        filterList.SelectedIndex = newIndex;
                    }
                }

                filtersChanged();
            }
            updateDMLabel();
        }

        private void filterList_MouseHover(object sender, EventArgs e)
        {
        }

        private void filterList_MouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// In code mode a code such as "X1" is shown as "X1 : " followed by its title from the
        /// cache. In name mode the stored name is shown unchanged.
        /// </summary>
        private string getDisplayName(string filter)
        {
            if (filterTypeCheckbox.Checked)
            {
                return filter + " : " + WrittenFormCache.getDisplayCodeTitle("LOCAL", filter, false);
            }
            else
            {
                return filter;
            }
        }

        /*
         * Handle enabling editing buttons when a selection is made
         * */
        private void filterList_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateButtons();
        }

        /*
         * Adds a code if the list is empty
         */
        private void filterList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double-click on an empty list does what the "+" button does.
            if (filterList.Items.Count == 0)
            {
                browseButton_Click(addButton, EventArgs.Empty);
            }
        }

        /*
         * Translates a selected item up one index.
         */
        private void upButton_Click(object sender, EventArgs e)
        {
            //Get selected item index
            int Index = filterList.SelectedIndex;
            //Get item
            object currItem = filterList.SelectedItem;
            //Remove from list
            filterList.Items.RemoveAt(Index);
            //Reinsert at 1 above previous index
            filterList.Items.Insert(Index - 1, currItem);
                        
            //Update the codelist as well
            object currCode = editDataList[Index];
            // updateButtons enables the up button only when an item other than the first is
            // selected, so Index - 1 stays a valid position. Both lists move the item in step.
            editDataList.RemoveAt(Index);
            editDataList.Insert(Index-1,currCode);

            //Reselect moved item
            filterList.SelectedIndex = Index - 1;
            filtersChanged();
            updateDMLabel();
            filterList.SelectedIndex = Index - 1;
           
        }
        
        /*
         * Translates selected item down one index.
         */
        private void downButton_Click(object sender, EventArgs e)
        {
            //Get selected item index
            int Index = filterList.SelectedIndex;
            //Get item
            object currItem = filterList.SelectedItem;
            //Remove from list
            filterList.Items.RemoveAt(Index);
            //Reinsert at 1 below previous index
            filterList.Items.Insert(Index + 1, currItem);
            
            //Update Codelist as well
            object currCode = editDataList[Index];
            // updateButtons enables the down button only when an item other than the last is
            // selected, so Index + 1 stays a valid position in both lists.
            editDataList.RemoveAt(Index);
            editDataList.Insert(Index+1, currCode);

            //Reselect moved item
            filterList.SelectedIndex = Index + 1;
            filtersChanged();
            updateDMLabel();
            filterList.SelectedIndex = Index + 1;
        }

        private void groupBox2_Enter(object sender, EventArgs e)
        {

        }

        // UI on resize and move fix
        private void groupBox2_SizeChanged(object sender, EventArgs e)
        {
            // Sets the UserControl's size to the group box's size, so the surrounding layout
            // follows the box when it is resized.
            this.Size = groupBox2.Size;
        }
    }
}
