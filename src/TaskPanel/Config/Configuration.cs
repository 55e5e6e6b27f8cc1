/*
 * Chooses which editor the Configuration pane shows for the cursor position, given either a
 * content control or an XML node; both entry methods follow the same order. First comes the
 * bookmark-format element (content controls only), then a format element or an element with a
 * format child. Next are name and address parts found walking upward, conditions on the selected
 * item itself, and then the nearest enclosing section. Anything else gets the general AMP editor.
 * Each editor is created by show on first use and kept afterwards, and exceptions are reported
 * instead of thrown to the caller.
 */
using System;
using System.Windows.Forms;
using AMP.TaskPanel.Config.Elements;
using Word = Microsoft.Office.Interop.Word;
using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.TaskPanel.Config
{
    /// <summary>
    /// The Configuration pane: shows the editor of the element under the cursor. Each editor is made once
    /// and reused.
    /// </summary>
    public class Configuration : UserControl
    {
        /// <summary>
        /// Each editor stays null until show first creates it.
        /// </summary>
        private AMPConfig ampConfig_;
        private SectionConfig sectionConfig_;
        private AddressConfig addressConfig_;
        private FormatNodeConfig formatConfig_;
        private BookmarkNodeConfig bookmarkConfig_;
        private ConditionBlockConfig conditionConfig_;

        public Configuration()
        {
        }

        /// <summary>
        /// shows the editor for the selected content control (null: outside any element)
        /// </summary>
        /// <param name="rootParent">topmost control above the selection</param>
        /// <param name="selected">control under the cursor</param>
        public void newControlSelected(Word.ContentControl rootParent, Word.ContentControl selected)
        {
            try
            {
                // A null selection is treated as the tag "AMP". The format check and the upward
                // walk then do nothing, and the general editor is shown.
                string t = selected == null ? "AMP" : selected.Tag;
                if (t == WordTools.ELEM_BOOKMARKFORMAT)
                {
                    show(ref bookmarkConfig_).updateFromControl(selected);
                    return;
                }
                // A format element is edited through its parent, while an element holding a format
                // child is edited itself. The "AMP" test keeps GetChild from running on a null
                // selection.
                if (t == WordTools.ELEM_FORMAT || (t != "AMP" && WordTools.GetChild(selected, WordTools.ELEM_FORMAT) != null))
                {
                    show(ref formatConfig_).updateFromControl(t == WordTools.ELEM_FORMAT ? selected.ParentContentControl : selected);
                    return;
                }
                // The walk goes upward from the selected control. A name or address element opens
                // the address editor with its parent. Other address parts continue upward, so a
                // city format inside an address reaches that address.
                for (Word.ContentControl c = selected; c != null; c = c.ParentContentControl)
                {
                    if (isAddressTag(c.Tag))
                    {
                        if (c.Tag == WordTools.ELEM_NAME || c.Tag == WordTools.ELEM_ADDRESS)
                        {
                            show(ref addressConfig_).updateFromControl(c.ParentContentControl, selected);
                            return;
                        }
                        continue;
                    }
                    // Condition tags and "AMP" are checked only on the selected control itself,
                    // never on its ancestors.
                    if (c == selected && isConditionTag(t))
                    {
                        show(ref conditionConfig_).updateFromControl(selected);
                        return;
                    }
                    // A selected control tagged "AMP" stops the walk, so the general editor is
                    // shown even inside a section.
                    if (c == selected && t == "AMP")
                    {
                        break;
                    }
                    // The first section level met on the way up wins. For example, a subsection
                    // inside a section gets the SUBSECTION editor.
                    if (sectionType(c.Tag) != null)
                    {
                        show(ref sectionConfig_).updateFromControl(c, selected, sectionType(c.Tag).Value);
                        return;
                    }
                }
                show(ref ampConfig_).updateFromControl(selected);
            }
            catch (Exception ex)
            {
                AnyModalCds.ErrorReporting.ErrorUtil.ReportException(ex);
            }
        }

        /// <summary>
        /// shows the editor for the selected XML node (null: outside any element)
        /// </summary>
        /// <param name="rootParent">topmost node above the selection</param>
        /// <param name="selected">node under the cursor</param>
        public void newNodeSelected(Word.XMLNode rootParent, Word.XMLNode selected)
        {
            try
            {
                // Same order as newControlSelected, using BaseName and ParentNode, but with no
                // bookmark-format check.
                string t = selected == null ? "AMP" : selected.BaseName;
                if (t == WordTools.ELEM_FORMAT || (t != "AMP" && WordTools.GetChild(selected, WordTools.ELEM_FORMAT) != null))
                {
                    show(ref formatConfig_).updateFromNode(t == WordTools.ELEM_FORMAT ? selected.ParentNode : selected);
                    return;
                }
                for (Word.XMLNode n = selected; n != null; n = n.ParentNode)
                {
                    if (isAddressTag(n.BaseName))
                    {
                        if (n.BaseName == WordTools.ELEM_NAME || n.BaseName == WordTools.ELEM_ADDRESS)
                        {
                            show(ref addressConfig_).updateFromNode(n.ParentNode, selected);
                            return;
                        }
                        continue;
                    }
                    if (n == selected && isConditionTag(t))
                    {
                        show(ref conditionConfig_).updateFromNode(selected);
                        return;
                    }
                    if (n == selected && t == "AMP")
                    {
                        break;
                    }
                    if (sectionType(n.BaseName) != null)
                    {
                        show(ref sectionConfig_).updateFromNode(n, selected, sectionType(n.BaseName).Value);
                        return;
                    }
                }
                show(ref ampConfig_).updateFromNode(selected);
            }
            catch (Exception ex)
            {
                AnyModalCds.ErrorReporting.ErrorUtil.ReportException(ex);
            }
        }

        /// <summary>
        /// makes the editor (once) and shows it alone
        /// </summary>
        private T show<T>(ref T panel) where T : Control, new()
        {
            // The editor is created and docked only once. Afterwards every child is hidden except
            // this one, so exactly one editor is visible.
            if (panel == null)
            {
                panel = new T();
                panel.Dock = DockStyle.Fill;
                Controls.Add(panel);
            }
            foreach (Control c in Controls)
            {
                c.Visible = c == panel;
            }
            return panel;
        }

        /// <summary>
        /// Name and address elements plus their format parts; the walk passes upward over the
        /// parts.
        /// </summary>
        private static bool isAddressTag(string t)
        {
            return t == WordTools.ELEM_NAME || t == WordTools.ELEM_ADDRESS || t == WordTools.ELEM_PREFIX_FORMAT
                || t == WordTools.ELEM_FNAME_FORMAT || t == WordTools.ELEM_MNAME_FORMAT || t == WordTools.ELEM_LNAME_FORMAT
                || t == WordTools.ELEM_SUFFIX_FORMAT || t == WordTools.ELEM_ADDRLINE1_FORMAT || t == WordTools.ELEM_ADDRLINE2_FORMAT
                || t == WordTools.ELEM_CITY_FORMAT || t == WordTools.ELEM_STATE_FORMAT || t == WordTools.ELEM_ZIP_FORMAT;
        }

        private static bool isConditionTag(string t)
        {
            return t == WordTools.ELEM_CONDITIONAL || t == WordTools.ELEM_XPATH || t == WordTools.ELEM_CUSTOMPROPERTY;
        }

        /// <summary>
        /// Maps a tag to its section level, or to null for any other tag.
        /// </summary>
        private static WordTools.SECTIONTYPES? sectionType(string t)
        {
            if (t == WordTools.ELEM_SECTION)
                return WordTools.SECTIONTYPES.SECTION;
            if (t == WordTools.ELEM_SUBSECTION)
                return WordTools.SECTIONTYPES.SUBSECTION;
            if (t == WordTools.ELEM_SUBSUBSECTION)
                return WordTools.SECTIONTYPES.SUBSUBSECTION;
            return null;
        }
    }
}
