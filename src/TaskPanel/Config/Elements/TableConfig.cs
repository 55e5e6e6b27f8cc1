/*
 * Edits one table-format child element under a Word document element, which is either a content
 * control (ctrl_) or an XML node (node_), with WordTools.useContentControls choosing the branch in
 * every method. updateFromNode or updateFromControl must be called first to set the target; both
 * then call updateButtons, which rereads the document into the combo and grid with loading_ raised
 * so the handlers do not write back. The add/remove button inserts or deletes the child from a
 * template snippet. The combo writes the table type attribute. The grid holds one row per column,
 * with width, alignment and padding. The rows are saved as a single config attribute of the form
 * "w;a;p#w;a;p", and updateTableConfig parses that attribute back into the grid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.Office.Interop.Word;

using AnyModalCds.ErrorReporting;
using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.TaskPanel.Config.Elements
{
    public partial class TableConfig : UserControl
    {
        /// <summary>
        /// Creates a new panel for configuring the table layout.
        /// </summary>
        public TableConfig()
        {
            InitializeComponent();
            // The panel starts collapsed, and the group box's own add/remove button is wired here
            // because the designer does not create it.
            expandableGroupBox1.setExpanded(false);
            expandableGroupBox1.addRemoveButton.Click += new EventHandler(addRemoveButton_Click);

            // The combo holds display strings only; updateButtons and
            // formatCombo_SelectedIndexChanged translate between these and the stored attribute
            // values.
            formatCombo.Items.Add(WordTools.VAL_TABLEFORMATTYPE_WORD_DISP);
            formatCombo.Items.Add(WordTools.VAL_TABLEFORMATTYPE_BORDERLESS_DISP);
            formatCombo.Items.Add(WordTools.VAL_TABLEFORMATTYPE_SPACE_DISP);
            formatCombo.Items.Add(WordTools.VAL_TABLEFORMATTYPE_FANCY_DISP);
            formatCombo.Items.Add(WordTools.VAL_TABLEFORMATTYPE_127_DISP);
        }

        /// <summary>
        /// Toggles the table-format child. When the click inserted it, the combo is reset to the
        /// Word display item, and the new element's range takes the font of the body-format sibling
        /// if one exists. When the click removed it, GetChild returns null and nothing more
        /// happens.
        /// </summary>
        private void addRemoveButton_Click(object sender, EventArgs e)
        {
            if (WordTools.useContentControls)
            {
                // New elements go just after the first of these siblings that exists, searched in
                // this order, or at the start of the parent if none exist.
                AddRemoveNode(WordTools.ELEM_TABLEFORMAT, new string[] { WordTools.ELEM_ENUMERATIONFORMAT,
                                                              WordTools.ELEM_BOOKMARKFORMAT,
                                                              WordTools.ELEM_BODY_FORMAT,
                                                              WordTools.ELEM_TITLE_FORMAT});

                ContentControl f = WordTools.GetChild(ctrl_, WordTools.ELEM_TABLEFORMAT);
                if (f != null)
                {
                    // Setting the item may raise SelectedIndexChanged, which writes the Word type
                    // attribute onto the new element.
                    formatCombo.SelectedItem = WordTools.VAL_TABLEFORMATTYPE_WORD_DISP;

                    ContentControl bodyFont = WordTools.GetChild(ctrl_, WordTools.ELEM_BODY_FORMAT);
                    if (bodyFont != null)
                    {
                        f.Range.Font = bodyFont.Range.Font;
                    }
                }
            }
            else
            {
                AddRemoveNode(WordTools.ELEM_TABLEFORMAT, new string[] { WordTools.ELEM_ENUMERATIONFORMAT,
                                                              WordTools.ELEM_BOOKMARKFORMAT,
                                                              WordTools.ELEM_BODY_FORMAT,
                                                              WordTools.ELEM_TITLE_FORMAT});

                XMLNode f = WordTools.GetChild(node_, WordTools.ELEM_TABLEFORMAT);
                if (f != null)
                {
                    formatCombo.SelectedItem = WordTools.VAL_TABLEFORMATTYPE_WORD_DISP;

                    XMLNode bodyFont = WordTools.GetChild(node_, WordTools.ELEM_BODY_FORMAT);
                    if (bodyFont != null)
                    {
                        f.Range.Font = bodyFont.Range.Font;
                    }
                }
            }
        }

        /// <summary>
        /// Brings the whole panel in line with the document. It holds loading_ true so the
        /// selection and grid changes made here do not trigger writes, then clears it at the end.
        /// </summary>
        public void updateButtons()
        {
            if (WordTools.useContentControls)
            {
                loading_ = true;

                ContentControl f = WordTools.GetChild(ctrl_, WordTools.ELEM_TABLEFORMAT);

                // With no table-format child, the group box shows its add button; otherwise it
                // shows remove.
                expandableGroupBox1.setAddMode(f == null);

                if (f == null)
                {
                    formatCombo.Enabled = false;
                    dataGridView1.Enabled = false;
                    addButton.Enabled = false;
                    removeButton.Enabled = false;
                    formatCombo.SelectedItem = WordTools.VAL_TABLEFORMATTYPE_WORD_DISP;
                    dataGridView1.Rows.Clear();
                }
                else
                {
                    // A missing attribute reads as the Word type. A value matching none of the
                    // branches below leaves the combo and grid as they were, but still enables
                    // them.
                    string tableType = WordTools.GetAttribute(f, WordTools.ATTR_TABLETYPE, WordTools.VAL_TABLEFORMATTYPE_WORD);
                    if (tableType == WordTools.VAL_TABLEFORMATTYPE_WORD)
                    {
                        formatCombo.SelectedItem = WordTools.VAL_TABLEFORMATTYPE_WORD_DISP;
                        dataGridView1.Rows.Clear();
                    }
                    else if (tableType == WordTools.VAL_TABLEFORMATTYPE_FANCY)
                    {
                        formatCombo.SelectedItem = WordTools.VAL_TABLEFORMATTYPE_FANCY_DISP;
                        updateTableConfig();
                    }
                    else if (tableType == WordTools.VAL_TABLEFORMATTYPE_127)
                    {
                        formatCombo.SelectedItem = WordTools.VAL_TABLEFORMATTYPE_127_DISP;
                        updateTableConfig();
                    }
                    else if (tableType == WordTools.VAL_TABLEFORMATTYPE_SPACE)
                    {
                        formatCombo.SelectedItem = WordTools.VAL_TABLEFORMATTYPE_SPACE_DISP;
                        updateTableConfig();
                    }
                    else if (tableType == WordTools.VAL_TABLEFORMATTYPE_BORDERLESS)
                    {
                        formatCombo.SelectedItem = WordTools.VAL_TABLEFORMATTYPE_BORDERLESS_DISP;
                        updateTableConfig();
                    }

                    formatCombo.Enabled = true;

                    // The built-in Word type uses no custom columns, so the grid and its buttons
                    // are disabled. Other types allow editing, and remove is enabled only with
                    // more than one row. For example, 3 rows enable remove and 1 row disables it,
                    // so at least one column is kept.
                    if (tableType == WordTools.VAL_TABLEFORMATTYPE_WORD)
                    {
                        dataGridView1.Enabled = false;
                        addButton.Enabled = false;
                        removeButton.Enabled = false;
                    }
                    else
                    {
                        dataGridView1.Enabled = true;
                        addButton.Enabled = true;
                        removeButton.Enabled = dataGridView1.Rows.Count > 1;
                    }
                }

                loading_ = false;
            }
            else
            {
                loading_ = true;

                XMLNode f = WordTools.GetChild(node_, WordTools.ELEM_TABLEFORMAT);

                expandableGroupBox1.setAddMode(f == null);

                if (f == null)
                {
                    formatCombo.Enabled = false;
                    dataGridView1.Enabled = false;
                    addButton.Enabled = false;
                    removeButton.Enabled = false;
                    formatCombo.SelectedItem = WordTools.VAL_TABLEFORMATTYPE_WORD_DISP;
                    dataGridView1.Rows.Clear();
                }
                else
                {
                    string tableType = WordTools.GetAttribute(f, WordTools.ATTR_TABLETYPE, WordTools.VAL_TABLEFORMATTYPE_WORD);
                    if (tableType == WordTools.VAL_TABLEFORMATTYPE_WORD)
                    {
                        formatCombo.SelectedItem = WordTools.VAL_TABLEFORMATTYPE_WORD_DISP;
                        dataGridView1.Rows.Clear();
                    }
                    else if (tableType == WordTools.VAL_TABLEFORMATTYPE_FANCY)
                    {
                        formatCombo.SelectedItem = WordTools.VAL_TABLEFORMATTYPE_FANCY_DISP;
                        updateTableConfig();
                    }
                    else if (tableType == WordTools.VAL_TABLEFORMATTYPE_127)
                    {
                        formatCombo.SelectedItem = WordTools.VAL_TABLEFORMATTYPE_127_DISP;
                        updateTableConfig();
                    }
                    else if (tableType == WordTools.VAL_TABLEFORMATTYPE_SPACE)
                    {
                        formatCombo.SelectedItem = WordTools.VAL_TABLEFORMATTYPE_SPACE_DISP;
                        updateTableConfig();
                    }
                    else if (tableType == WordTools.VAL_TABLEFORMATTYPE_BORDERLESS)
                    {
                        formatCombo.SelectedItem = WordTools.VAL_TABLEFORMATTYPE_BORDERLESS_DISP;
                        updateTableConfig();
                    }

                    formatCombo.Enabled = true;

                    if (tableType == WordTools.VAL_TABLEFORMATTYPE_WORD)
                    {
                        dataGridView1.Enabled = false;
                        addButton.Enabled = false;
                        removeButton.Enabled = false;
                    }
                    else
                    {
                        dataGridView1.Enabled = true;
                        addButton.Enabled = true;
                        removeButton.Enabled = dataGridView1.Rows.Count > 1;
                    }
                }
                loading_ = false;
            }
        }

        /// <summary>
        /// Retargets the panel at an XML node; used when content controls are off.
        /// </summary>
        public void updateFromNode(XMLNode node, WordTools.SECTIONTYPES sectionType)
        {
            node_ = node;
            sectionType_ = sectionType;
            updateButtons();
        }

        /// <summary>
        /// Retargets the panel at a content control; used when content controls are on.
        /// </summary>
        public void updateFromControl(ContentControl ctrl, WordTools.SECTIONTYPES sectionType)
        {
            ctrl_ = ctrl;
            sectionType_ = sectionType;

            updateButtons();
        }

        /// <summary>
        /// Removes the named child if present, otherwise inserts it from the template snippet with
        /// that name, then refreshes the panel. It does nothing while loading_ is true, which
        /// includes the time before the first updateFrom call, since the field starts true.
        /// </summary>
        private void AddRemoveNode(string element, string[] searchElements)
        {
            if (loading_)
            {
                return;
            }

            if (WordTools.useContentControls)
            {
                ContentControl f = WordTools.GetChild(ctrl_, element);
                if (f != null)
                {
                    // Content-control children are removed through the parent by their tag, while
                    // XML nodes are removed directly.
                    WordTools.RemoveChild(ctrl_, f.Tag);
                }
                else
                {
                    // Insertion works on the selection, so the computed position is selected first
                    // and the snippet's WordML is inserted there.
                    Range selection = GetInsertPosition(searchElements);

                    selection.Select();
                    object m = System.Type.Missing;
                    string s = WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_SNIPPETS, element).WordML;
                    WordTools.InsertXML(selection, s); 
                }

                updateButtons();
            }
            else
            {
                XMLNode f = WordTools.GetChild(node_, element);
                if (f != null)
                {
                    node_.RemoveChild(f);
                }
                else
                {
                    Range selection = GetInsertPosition(searchElements);
                    selection.Select();
                    object m = System.Type.Missing;
                    string s = WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_SNIPPETS, element).WordML;
                    WordTools.InsertXML(selection, s);
                }

                updateButtons();
            }
        }

        /// <summary>
        /// Returns an empty range at the insert point. For the first search element found, in array
        /// order, the point is one character past that element's end. For example, a range ending
        /// at 25 is extended to 26, and its start is moved to 26, which gives the empty range
        /// 26–26. If no element is found, the range is collapsed to the start of the parent
        /// element.
        /// </summary>
        private Range GetInsertPosition(string[] searchElements)
        {
            object myUnit = WdUnits.wdCharacter;
            object myCount = 1;

            foreach( string element in searchElements )
            {
                if (WordTools.useContentControls)
                {
                    ContentControl f = WordTools.GetChild(ctrl_, element);

                    if (f != null)
                    {
                        Range newPosition = f.Range;
                        newPosition.MoveEnd(ref myUnit, ref myCount);

                        newPosition.Start = newPosition.End;

                        return newPosition;
                    }
                }
                else
                {
                    XMLNode f = WordTools.GetChild(node_, element);
                    if (f != null)
                    {
                        Range newPosition = f.Range;
                        newPosition.MoveEnd(ref myUnit, ref myCount);

                        newPosition.Start = newPosition.End;

                        return newPosition;
                    }
                }
            }

            // Collapsing End onto Start makes the range a bare insertion point at the parent's
            // start.
            Range nodeStart = WordTools.useContentControls ? ctrl_.Range : node_.Range;
            nodeStart.End = nodeStart.Start;

            return nodeStart;
        }

        private void expandableGroupBox1_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the control the same size as the group box, so expanding or collapsing the box
            // resizes the whole panel.
            this.Size = expandableGroupBox1.Size;
        }

        /// <summary>
        /// Maps the selected display string to its stored value; anything unmatched, including the
        /// Word item or no selection, becomes the Word type. The value is written to the
        /// table-format child if one exists. The panel is refreshed in either case.
        /// </summary>
        private void formatCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (WordTools.useContentControls)
            {
                ContentControl f = WordTools.GetChild(ctrl_, WordTools.ELEM_TABLEFORMAT);
                if (f != null)
                {
                    string ffItem = (string)formatCombo.SelectedItem;
                    string tableType = WordTools.VAL_TABLEFORMATTYPE_WORD;
                    if (ffItem == WordTools.VAL_TABLEFORMATTYPE_SPACE_DISP)
                    {
                        tableType = WordTools.VAL_TABLEFORMATTYPE_SPACE;
                    }
                    else if (ffItem == WordTools.VAL_TABLEFORMATTYPE_FANCY_DISP)
                    {
                        tableType = WordTools.VAL_TABLEFORMATTYPE_FANCY;
                    }
                    else if (ffItem == WordTools.VAL_TABLEFORMATTYPE_127_DISP)
                    {
                        tableType = WordTools.VAL_TABLEFORMATTYPE_127;
                    }
                    else if (ffItem == WordTools.VAL_TABLEFORMATTYPE_BORDERLESS_DISP)
                    {
                        tableType = WordTools.VAL_TABLEFORMATTYPE_BORDERLESS;
                    }

                    WordTools.SetAttribute(f, WordTools.ATTR_TABLETYPE, tableType);

                    // Switching to a custom type with an empty grid adds one default column (20,
                    // L, 1) through addButton_Click, which also saves the config attribute. This
                    // is skipped while loading, so that refreshes do not edit the document.
                    if (tableType != WordTools.VAL_TABLEFORMATTYPE_WORD && dataGridView1.Rows.Count == 0 && !loading_)
                    {
                        addButton_Click(sender, EventArgs.Empty);
                    }
                } 
                updateButtons();
            }
            else
            {
                XMLNode f = WordTools.GetChild(node_, WordTools.ELEM_TABLEFORMAT);
                if (f != null)
                {
                    string ffItem = (string)formatCombo.SelectedItem;
                    string tableType = WordTools.VAL_TABLEFORMATTYPE_WORD;
                    if (ffItem == WordTools.VAL_TABLEFORMATTYPE_SPACE_DISP)
                    {
                        tableType = WordTools.VAL_TABLEFORMATTYPE_SPACE;
                    }
                    else if (ffItem == WordTools.VAL_TABLEFORMATTYPE_FANCY_DISP)
                    {
                        tableType = WordTools.VAL_TABLEFORMATTYPE_FANCY;
                    }
                    else if (ffItem == WordTools.VAL_TABLEFORMATTYPE_127_DISP)
                    {
                        tableType = WordTools.VAL_TABLEFORMATTYPE_127;
                    }
                    else if (ffItem == WordTools.VAL_TABLEFORMATTYPE_BORDERLESS_DISP)
                    {
                        tableType = WordTools.VAL_TABLEFORMATTYPE_BORDERLESS;
                    }

                    WordTools.SetAttribute(f, WordTools.ATTR_TABLETYPE, tableType);

                    if (tableType != WordTools.VAL_TABLEFORMATTYPE_WORD && dataGridView1.Rows.Count == 0 && !loading_)
                    {
                        addButton_Click(sender, EventArgs.Empty);
                    }
                }

                updateButtons();
            }
        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Rebuilds the grid from the config attribute. '#' separates columns and ';' separates
        /// width, alignment and padding. For example, "20;L;1#30;R;2" gives two rows, (20, L, 1)
        /// and (30, R, 2).
        /// </summary>
        private void updateTableConfig()
        {

            if (WordTools.useContentControls)
            {
                ContentControl f = WordTools.GetChild(ctrl_, WordTools.ELEM_TABLEFORMAT);
                if (f != null)
                {
                    try
                    {
                        dataGridView1.Rows.Clear();

                        // An empty or whitespace-only attribute leaves the grid with no rows.
                        string cols = WordTools.GetAttribute(f, WordTools.ATTR_TABLECONFIG, "");
                        if (cols.Trim().Length > 0)
                        {
                            string[] colList = cols.Split('#');

                            foreach (string colLine in colList)
                            {
                                string[] colConfig = colLine.Split(';');
                                // The # cell gets a placeholder 0 that tableChanged(false)
                                // replaces with 1-based numbers. A segment with fewer than three
                                // fields, such as the empty one after a trailing '#', throws here;
                                // the catch reports it and keeps the rows added so far.
                                dataGridView1.Rows.Add(new object[] {0,
                                        colConfig[0],
                                        colConfig[1],
                                        colConfig[2] });
                            }
                        }
                    }
                    catch (Exception xc)
                    {
                        Console.WriteLine(xc.StackTrace);
                        ErrorUtil.ReportException(xc);
                    }
                }
                // Renumbers the rows without writing back, since the attribute was just read.
                tableChanged(false);
            }
            else
            {
                XMLNode f = WordTools.GetChild(node_, WordTools.ELEM_TABLEFORMAT);
                if (f != null)
                {
                    try
                    {
                        dataGridView1.Rows.Clear();

                        string cols = WordTools.GetAttribute(f, WordTools.ATTR_TABLECONFIG, "");
                        if (cols.Trim().Length > 0)
                        {
                            string[] colList = cols.Split('#');

                            foreach (string colLine in colList)
                            {
                                string[] colConfig = colLine.Split(';');
                                dataGridView1.Rows.Add(new object[] {0,
                                        colConfig[0],
                                        colConfig[1],
                                        colConfig[2] });
                            }
                        }
                    }
                    catch (Exception xc)
                    {
                        Console.WriteLine(xc.StackTrace);
                        ErrorUtil.ReportException(xc);
                    }
                }
                tableChanged(false);
            }
        }

        /// <summary>
        /// Adds a default column: width 20, left aligned, padding 1. The number given is a
        /// placeholder, because tableChanged renumbers all rows and then saves the attribute.
        /// </summary>
        private void addButton_Click(object sender, EventArgs e)
        {
            if (dataGridView1.SelectedRows.Count > 0)
            {
                int i = dataGridView1.SelectedRows[0].Index;
                // The new row goes before the selected row. For example, with row #2 (index 1)
                // selected, the new row takes index 1 and becomes #2, and the old #2 and #3 shift
                // to #3 and #4.
                dataGridView1.Rows.Insert(dataGridView1.SelectedRows[0].Index, new object[] { 
                    dataGridView1.Rows.Count + 1,
                    20,
                    "L",
                    1 });

                // Index i now holds the new row. With MultiSelect off, this moves the selection
                // onto it.
                dataGridView1.Rows[i].Selected = true;
                
            }
            else
            {
                // With nothing selected, the column is appended at the end.
                dataGridView1.Rows.Add(new object[] { 
                    dataGridView1.Rows.Count + 1,
                    20,
                    "L",
                    1 });
            }

            tableChanged(true);
            removeButton.Enabled = dataGridView1.Rows.Count > 1;
        }

        /// <summary>
        /// Deletes the selected column, but never the last remaining one. This matches
        /// updateButtons, which disables the button at one row.
        /// </summary>
        private void removeButton_Click(object sender, EventArgs e)
        {
            if (dataGridView1.Rows.Count > 1 && dataGridView1.SelectedRows.Count > 0)
            {
                dataGridView1.Rows.Remove(dataGridView1.SelectedRows[0]);
                tableChanged(true);
                removeButton.Enabled = dataGridView1.Rows.Count > 1;
            }
        }

        /// <summary>
        /// Serializes every row as width;align;pad joined by '#', which is the inverse of
        /// updateTableConfig. For example, rows (20, L, 1) and (30, R, 2) give "20;L;1#30;R;2". An
        /// empty grid writes "". Null cells become empty fields through Convert.ToString. Any
        /// exception is swallowed, so a failed write leaves the attribute unchanged.
        /// </summary>
        private void updateConfigAttribute()
        {
            try
            {
                if (WordTools.useContentControls)
                {
                    ContentControl f = WordTools.GetChild(ctrl_, WordTools.ELEM_TABLEFORMAT);
                    if (f != null)
                    {
                        string vals = "";

                        for (int i = 0; i < dataGridView1.RowCount; i++)
                        {
                            string width = Convert.ToString(dataGridView1.Rows[i].Cells[1].Value);
                            string align = Convert.ToString(dataGridView1.Rows[i].Cells[2].Value);
                            string pad = Convert.ToString(dataGridView1.Rows[i].Cells[3].Value);

                            // The separator goes before every row except the first, so there is no
                            // leading or trailing '#'.
                            if (i > 0)
                            {
                                vals += "#";
                            }

                            vals += width + ";" + align + ";" + pad;
                        }

                        WordTools.SetAttribute(f, WordTools.ATTR_TABLECONFIG, vals);
                    }
                }
                else
                {
                    XMLNode f = WordTools.GetChild(node_, WordTools.ELEM_TABLEFORMAT);
                    if (f != null)
                    {
                        string vals = "";

                        for (int i = 0; i < dataGridView1.RowCount; i++ )
                        {
                            string width = Convert.ToString(dataGridView1.Rows[i].Cells[1].Value);
                            string align = Convert.ToString(dataGridView1.Rows[i].Cells[2].Value);
                            string pad = Convert.ToString(dataGridView1.Rows[i].Cells[3].Value);

                            if (i > 0)
                            {
                                vals += "#";
                            }

                            vals += width + ";" + align + ";" + pad;
                        }

                        WordTools.SetAttribute(f, WordTools.ATTR_TABLECONFIG, vals);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rewrites the # column as 1, 2, 3… in grid order and, if asked, saves the attribute.
        /// Setting these cell values raises CellValueChanged, which also saves when loading_ is
        /// false.
        /// </summary>
        private void tableChanged(bool updateAttr)
        {
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                dataGridView1.Rows[i].Cells[0].Value = i+1;
            }

            if (updateAttr)
            {
                updateConfigAttribute();
            }
        }

        private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Every committed cell edit rewrites the whole config attribute; values set while loading
        /// write nothing.
        /// </summary>
        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (loading_)
            {
                return;
            }
            updateConfigAttribute();
        }

        private void dataGridView1_MouseLeave(object sender, EventArgs e)
        {
            // Commits any edit in progress when the pointer leaves the grid. The committed value
            // raises CellValueChanged, so the change reaches the document without Enter or a focus
            // change.
            dataGridView1.EndEdit();
        }

        private void formatCombo_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Swallowing typed characters means the combo can change only by picking an item.
            // Typed text would match no display string and would be saved as the Word type.
            e.Handled = true;
        }
    }
}
