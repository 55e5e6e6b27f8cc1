/*
 * Shows and edits one optional element of a Word document as a collapsible group box with an
 * add/remove button, a default-text box and a conditional check box. Callers bind it with
 * UpdateFromNode or UpdateFromControl, which store the parent, the element name, an optional
 * enforced parent and an ordering list. UpdateUI then reads the document, and every later method
 * finds the element again from that stored state instead of keeping a reference to it. In each
 * method, WordTools.useContentControls decides whether the document is walked as content controls
 * or as XML nodes, and both branches follow the same steps. The add/remove button inserts or
 * removes the element, creating the enforced parent first if needed, and the two editors write
 * their values back as attributes on the element, while the loading_ flag stops them writing back
 * while the UI is being filled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Tools;
using Microsoft.Office.Interop.Word;
using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.Controls
{
    public partial class AddRemoveElementConfig : UserControl
    {
        #region Real Member Variables

        //--------------------------------------------------
        //
        //  Member Variables For Main Control
        //
        //--------------------------------------------------

        private XMLNode node_;
        /// <summary>
        /// Set only by UpdateFromControl, and UpdateFromNode resets it to null; it is the search
        /// root whenever WordTools.useContentControls is true.
        /// </summary>
        private ContentControl ctrl_;
        /// <summary>
        /// Name of an intermediate element that must hold element_; when null, element_ is looked
        /// up directly under the bound parent, and when set but absent, adding element_ first
        /// inserts this parent from its snippet.
        /// </summary>
        private string enforcedParent_;
        /// <summary>
        /// Names of elements that come before the enforced parent; a missing enforced parent is
        /// inserted just after the last-listed one that exists.
        /// </summary>
        private string[] parentOrder_;
        private string element_;

        //--------------------------------------------------
        //
        //  Member Variables For Implementing Custom Event: ButtonStateChanged
        //
        //--------------------------------------------------

        // An event that clients can use to be notified whenever the
        // element changes.
        public event ButtonStateChangedEventHandler ButtonStateChanged;

        // Invoke the ButtonStateChanged event; called whenever a button is pressed.
        public void OnButtonStateChanged(object sender, System.EventArgs e)
        {
            // With no subscribers the event field is null, so it is only invoked when at least one
            // handler is attached.
            if (ButtonStateChanged != null)
            {
                ButtonStateChanged(sender, e);
            }
        }

        /// <summary>
        /// Starts true so the TextChanged and CheckedChanged handlers ignore changes made while the
        /// controls are first filled; each UpdateFrom call raises it around UpdateUI and clears it
        /// afterwards.
        /// </summary>
        private bool loading_ = true;
        /// <summary>
        /// Names of sibling elements whose font is copied onto a newly added element; the first one
        /// present, in array order, is used.
        /// </summary>
        string[] siblingsForFormatCheck;
        #endregion

        public AddRemoveElementConfig()
        {
            InitializeComponent();
            // Empty rather than null so the Length test in addRemoveButton_Click works when
            // FormatingSiblings is never set; that test needs a non-null array.
            siblingsForFormatCheck = new string[0];

            this.groupBox3.SizeChanged += new EventHandler(this.groupBox3_SizeChanged);
            // addRemoveButton belongs to the ExpandableGroupBox; its clicks toggle the element in
            // the document.
            this.groupBox3.addRemoveButton.Click += new EventHandler(this.addRemoveButton_Click);
        }

        /// <summary>
        /// Determines whether the section is expanded or not
        /// </summary>
        /// <returns>Is It Expanded</returns>
        public bool getExpand()
        {
            // The expanded state lives in the group box; this control keeps no copy of it.
            return this.groupBox3.getExpanded();
        }

        /// <summary>
        /// Set the section to show or hide the contents of the section
        /// </summary>
        /// <param name="flag"></param>
        public void setExpand(bool flag)
        {
            this.groupBox3.setExpanded(flag);
        }

        /// <summary>
        /// Highlights the section or not for the AMP Navigator
        /// </summary>
        /// <param name="flag">Highlight It</param>
        public void setHighlight(bool flag)
        {
            this.groupBox3.setHighlight(flag);
        }

        /// <summary>
        /// Write-only; the array is read only when the add button inserts an element.
        /// </summary>
        public string[] FormatingSiblings
        {
            set { siblingsForFormatCheck = value; }
        }

        /// <summary>
        /// True when the group box is in add mode, which UpdateUI sets exactly when the element is
        /// not found in the document.
        /// </summary>
        public bool AddEnabled
        {
            get { return groupBox3.getAddMode(); }
        }
        /// <summary>
        /// Binds the control for XML-node navigation and refreshes without raising
        /// ButtonStateChanged; loading_ stays true during UpdateUI so filling the editors writes
        /// nothing back to the node.
        /// </summary>
        public void UpdateFromNode(XMLNode node, string element, string enforcedParent, string[] parentOrder)
        {
            loading_ = true;
            node_ = node;
            ctrl_ = null;
            enforcedParent_ = enforcedParent;
            parentOrder_ = parentOrder;
            element_ = element;
            UpdateUI(false);
            loading_ = false;
        }
        /// <summary>
        /// Content-control counterpart of UpdateFromNode; node_ keeps its earlier value, and
        /// UpdateUI picks its branch from WordTools.useContentControls, not from which method was
        /// called.
        /// </summary>
        public void UpdateFromControl(ContentControl ctrl, string element, string enforcedParent, string[] parentOrder)
        {
            loading_ = true;
            ctrl_ = ctrl;
            enforcedParent_ = enforcedParent;
            parentOrder_ = parentOrder;
            element_ = element;
            UpdateUI(false);
            loading_ = false;
        }

        /// <summary>
        /// Exposes the text box itself, so callers can read or change it or hook its events.
        /// </summary>
        public TextBox DefaultBox
        {
            get { return defaultText; }
        }
        /// <summary>
        /// Reads the element again from the document: if it is missing the box switches to add mode
        /// and both editors are cleared and disabled, otherwise they show its default-text and
        /// pre-conditional attributes. sendEvent decides whether ButtonStateChanged is raised; the
        /// click handler passes true, the UpdateFrom methods pass false.
        /// </summary>
        public void UpdateUI(bool sendEvent)
        {
            // Lets pending window messages run before the document is read.
            System.Windows.Forms.Application.DoEvents();
            if (WordTools.useContentControls)
            {
                ContentControl enforcedP = null;
                ContentControl child = null;
                // With an enforced parent the element is looked for only inside it; if that parent
                // is missing the element counts as missing, even when an element of that name sits
                // directly under ctrl_.
                if (enforcedParent_ != null)
                {
                    enforcedP = WordTools.GetChild(ctrl_, enforcedParent_);
                    if (enforcedP != null)
                    {
                        child = WordTools.GetChild(enforcedP, element_);
                    }
                }
                else
                {
                    child = WordTools.GetChild(ctrl_, element_);
                }

                if (child == null)
                {
                    groupBox3.setAddMode(true);
                    defaultText.Enabled = false;
                    // When loading_ is false this still raises defaultText_TextChanged, but that
                    // handler finds no element and writes nothing.
                    defaultText.Text = "";
                    conditionalCheck.Enabled = false;
                    conditionalCheck.Checked = false;
                    if (sendEvent)
                    {
                        OnButtonStateChanged(this, EventArgs.Empty);
                    }
                    return;
                }
                else
                {
                    groupBox3.setAddMode(false);
                    defaultText.Enabled = true;
                    string def = WordTools.GetAttribute(child, WordTools.ATTR_DEFAULT_TEXT, "");
                    // Skipping an equal value avoids a TextChanged event; when called from the
                    // click handler loading_ is false, so a real change here runs
                    // defaultText_TextChanged, which writes the value just read back onto the
                    // element.
                    if (def != defaultText.Text)
                    {
                        defaultText.Text = def;
                    }
                    // The attribute defaults to "False"; a stored value that Convert.ToBoolean
                    // cannot parse throws FormatException.
                    conditionalCheck.Checked = Convert.ToBoolean(WordTools.GetAttribute(child, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(false)));
                    // The check box is usable only when the default text is blank after trimming,
                    // e.g. "   " enables it and "None" disables it, though its checked state is
                    // still shown.
                    conditionalCheck.Enabled = (defaultText.Text.Trim().Length == 0);

                    if (sendEvent)
                    {
                        OnButtonStateChanged(this, EventArgs.Empty);
                    }
                    return;
                }
            }
            else
            {
                // Same lookup and control updates as the content-control branch, with node_ as
                // root and XMLNode results.
                XMLNode enforcedP = null;
                XMLNode child = null;
                if (enforcedParent_ != null)
                {
                    enforcedP = WordTools.GetChild(node_, enforcedParent_);
                    if (enforcedP != null)
                    {
                        child = WordTools.GetChild(enforcedP, element_);
                    }
                }
                else
                {
                    child = WordTools.GetChild(node_, element_);
                }

                if (child == null)
                {
                    groupBox3.setAddMode(true);
                    defaultText.Enabled = false;
                    defaultText.Text = "";
                    conditionalCheck.Enabled = false;
                    conditionalCheck.Checked = false;
                    if (sendEvent)
                    {
                        OnButtonStateChanged(this, EventArgs.Empty);
                    }
                    return;
                }
                else
                {
                    groupBox3.setAddMode(false);
                    defaultText.Enabled = true;
                    string def = WordTools.GetAttribute(child, WordTools.ATTR_DEFAULT_TEXT, "");
                    if (def != defaultText.Text)
                    {
                        defaultText.Text = def;
                    }
                    conditionalCheck.Checked = Convert.ToBoolean(WordTools.GetAttribute(child, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(false)));
                    conditionalCheck.Enabled = (defaultText.Text.Trim().Length == 0);

                    if (sendEvent)
                    {
                        OnButtonStateChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public string Title
        {
            get { return groupBox3.Text; }
            set { groupBox3.Text = value; }
        }

        /// <summary>
        /// Toggles the element: if it exists under the effective parent it is removed, otherwise it
        /// is inserted from the snippet library, with the enforced parent created first when
        /// missing. It ends with UpdateUI(true), which refreshes the editors and raises
        /// ButtonStateChanged.
        /// </summary>
        private void addRemoveButton_Click(object sender, EventArgs e)
        {
            if (WordTools.useContentControls) //if content controls...
            {
                // Without an enforced parent the bound control itself is the parent; with one,
                // enforcedP is replaced by that child and becomes null if it is absent.
                ContentControl enforcedP = ctrl_;
                ContentControl child = null;

                if (enforcedParent_ != null)
                {
                    enforcedP = WordTools.GetChild(ctrl_, enforcedParent_);
                    if (enforcedP != null)
                    {
                        child = WordTools.GetChild(enforcedP, element_);
                    }
                }
                // Repeats the lookup made just above; when enforcedParent_ is null this is the
                // only lookup, under ctrl_ itself.
                if (enforcedP != null)
                {
                    child = WordTools.GetChild(enforcedP, element_);
                }

                if (child != null)
                {
                    // The content-control child is removed through WordTools by its Tag, while the
                    // XML branch removes the node object directly.
                    WordTools.RemoveChild(enforcedP, child.Tag);
                }
                else
                {
                    // Reached when the enforced parent is missing; it is inserted first so the
                    // element has a place to go.
                    if (enforcedP == null)
                    {
                        ContentControl order = null;
                        if (parentOrder_ != null)
                        {
                            // Walks parentOrder_ backwards so the enforced parent lands after the
                            // last-listed sibling that exists, e.g. for {"a","b","c"} with only a
                            // and b present, order is b; if none exists, order ends null.
                            for (int i = parentOrder_.Length - 1; i >= 0; i--)
                            {
                                order = WordTools.GetChild(ctrl_, parentOrder_[i]);
                                if (order != null)
                                {
                                    break;
                                }
                            }
                        }

                        Range insertPoint = null;
                        if (order == null)
                        {
                            // No ordering sibling found, so the insertion point is the end of the
                            // bound control, collapsed to zero width at its End.
                            insertPoint = ctrl_.Range;
                            insertPoint.Start = insertPoint.End;
                        }
                        else
                        {
                            insertPoint = order.Range;
                            // Extends the sibling's range one character past its end and then
                            // collapses to that point, so the snippet goes one character beyond
                            // the sibling's range.
                            object unit = WdUnits.wdCharacter;
                            object n = 1;
                            insertPoint.MoveEnd(ref unit, ref n);
                            insertPoint.Start = insertPoint.End;
                        }

                        // Inserts the enforced parent's WordML snippet and then looks it up again
                        // so enforcedP refers to the newly inserted control.
                        String withUI = WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_SNIPPETS, enforcedParent_).WordML;
                        WordTools.InsertXML(insertPoint, withUI);
                        enforcedP = WordTools.GetChild(ctrl_, enforcedParent_);
                    }

                    // If the selection is in the parent itself, the element is inserted at the
                    // cursor. Otherwise it is appended at the end of the parent.
                    if (WordTools.GetActiveWindow().Selection.ParentContentControl != null && WordTools.GetActiveWindow().Selection.ParentContentControl.ID == enforcedP.ID)
                    {

                        if (WordTools.GetActiveWindow().Selection.ParentContentControl.Range.Text == null && WordTools.GetActiveWindow().Selection.Tables.Count > 0 )   
                        {
                            //if table selected
                            //there is a bug with tables where if the selection starts at the start of the first cell and ends at the end of the page 
                            //or at the end of the last cell and then an insert is performed it will fail 
                            //the following adds a space at the start of the empty first cell solving that problem
                            WordTools.GetActiveWindow().Selection.ParentContentControl.Range.Text = " ";
                        }
                        // Inserted at the current selection, that is, where the cursor sits inside
                        // the parent.
                        String withUI3 = WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_SNIPPETS, element_).WordML;
                        WordTools.InsertXML(WordTools.GetActiveWindow().Selection.Range, withUI3);
                    }
                    else
                    {
                        String withUI2 = WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_SNIPPETS, element_).WordML;
                        Range insertPoint = enforcedP.Range;
                        insertPoint.Start = insertPoint.End;
                        WordTools.InsertXML(insertPoint, withUI2);
                    }
                    // Copies font formatting onto the new element from the first listed sibling
                    // that exists under the parent; with no match the new element keeps the
                    // snippet's font.
                    if (siblingsForFormatCheck.Length != 0 && enforcedP != null)
                    {
                        ContentControl cc = WordTools.GetChild(enforcedP, element_);
                        ContentControl matchCC = null;
                        for (int i = 0; i < siblingsForFormatCheck.Length; i++)
                        {
                            matchCC = WordTools.GetChild(enforcedP, siblingsForFormatCheck[i]);
                            if (matchCC != null)
                            {
                                break;
                            }
                        }
                        if (matchCC != null)
                        {
                            // Assigning the Font object applies the sibling's character formatting
                            // across the whole range of the new element.
                            cc.Range.Font = matchCC.Range.Font;
                        }
                    }
                    // Gives keyboard focus back to the document window after the button click.
                    WordTools.WordApp.ActiveWindow.SetFocus();
                }

                // Refreshes from the document just changed; since loading_ is false here, values
                // it sets on the editors also run their change handlers.
                UpdateUI(true);
            }
            else  //if XML bindings...
            { 
                // XML-binding branch: the same steps as above, with node_ as root and XMLNode
                // lookups.
                XMLNode enforcedP = node_;
                XMLNode child = null;

                if (enforcedParent_ != null)
                {
                    enforcedP = WordTools.GetChild(node_, enforcedParent_);
                    if (enforcedP != null)
                    {
                        child = WordTools.GetChild(enforcedP, element_);
                    }
                }
                if (enforcedP != null)
                {
                    child = WordTools.GetChild(enforcedP, element_);
                }

                if (child != null)
                {
                    // Removes the node object directly from its parent, unlike the content-control
                    // branch, which goes through WordTools by tag.
                    enforcedP.RemoveChild(child);
                }
                else
                {
                    if (enforcedP == null)
                    {
                        XMLNode order = null;
                        if (parentOrder_ != null)
                        {
                            for (int i = parentOrder_.Length - 1; i >= 0; i--)
                            {
                                order = WordTools.GetChild(node_, parentOrder_[i]);
                                if (order != null)
                                {
                                    break;
                                }
                            }
                        }

                        Range insertPoint = null;
                        if (order == null)
                        {
                            insertPoint = node_.Range;
                            insertPoint.Start = insertPoint.End;
                        }
                        else
                        {
                            insertPoint = order.Range;
                            object unit = WdUnits.wdCharacter;
                            object n = 1;
                            insertPoint.MoveEnd(ref unit, ref n);
                            insertPoint.Start = insertPoint.End;
                        }

                        String withUI = WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_SNIPPETS, enforcedParent_).WordML;
                        WordTools.InsertXML(insertPoint, withUI);
                        enforcedP = WordTools.GetChild(node_, enforcedParent_);
                    }

                    // Only the parent node itself (the node starting where it starts) counts as
                    // being inside the parent.
                    if (WordTools.GetActiveWindow().Selection.XMLParentNode != null && WordTools.GetActiveWindow().Selection.XMLParentNode.Range.Start == enforcedP.Range.Start)
                    {

                        if (WordTools.GetActiveWindow().Selection.XMLParentNode.Range.Text == null && WordTools.GetActiveWindow().Selection.Tables.Count > 0) 
                        {
                            //if table selected
                            //there is a bug with tables where if the selection starts at the start of the first cell and ends at the end of the page 
                            //or at the end of the last cell and then an insert is performed it will fail 
                            //the following adds a space at the start of the empty first cell solving that problem
                            WordTools.GetActiveWindow().Selection.XMLParentNode.Range.Text = " ";  
                        }
                        String withUI3 = WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_SNIPPETS, element_).WordML;
                        WordTools.InsertXML(WordTools.GetActiveWindow().Selection.Range, withUI3);
                    }
                    else
                    {
                        String withUI2 = WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_SNIPPETS, element_).WordML;
                        Range insertPoint = enforcedP.Range;
                        insertPoint.Start = insertPoint.End;
                        WordTools.InsertXML(insertPoint, withUI2);
                    }
                    // Same font copy as in the content-control branch, using the first existing
                    // XML sibling.
                    if (siblingsForFormatCheck.Length != 0 && enforcedP != null)
                    {
                        XMLNode node = WordTools.GetChild(enforcedP, element_);
                        XMLNode matchNode = null;
                        for (int i = 0; i < siblingsForFormatCheck.Length; i++)
                        {
                            matchNode = WordTools.GetChild(enforcedP, siblingsForFormatCheck[i]);
                            if (matchNode != null)
                            {
                                break;
                            }
                        }
                        if (matchNode != null)
                        {
                            node.Range.Font = matchNode.Range.Font;
                        }
                    }
                    WordTools.WordApp.ActiveWindow.SetFocus();
                }

                UpdateUI(true);
            }
        }

        /// <summary>
        /// Writes the text box value to the element's default-text attribute on every text change,
        /// finding the element each time with the same lookup as UpdateUI. Ignored while loading_
        /// is set, and does nothing when the element is missing.
        /// </summary>
        private void defaultText_TextChanged(object sender, EventArgs e)
        {
            if (loading_)
            {
                return;
            }
            if (WordTools.useContentControls) //if content controls
            { 
                ContentControl enforcedP = null;
                ContentControl child = null;
                if (enforcedParent_ != null)
                {
                    enforcedP = WordTools.GetChild(ctrl_, enforcedParent_);
                    if (enforcedP != null)
                    {
                        child = WordTools.GetChild(enforcedP, element_);
                    }
                }
                else
                {
                    child = WordTools.GetChild(ctrl_, element_);
                }

                if (child != null)
                {
                    WordTools.SetAttribute(child, WordTools.ATTR_DEFAULT_TEXT, defaultText.Text);
                }
            }
            else  //if XML bindings
            { 
                XMLNode enforcedP = null;
                XMLNode child = null;
                if (enforcedParent_ != null)
                {
                    enforcedP = WordTools.GetChild(node_, enforcedParent_);
                    if (enforcedP != null)
                    {
                        child = WordTools.GetChild(enforcedP, element_);
                    }
                }
                else
                {
                    child = WordTools.GetChild(node_, element_);
                }

                if (child != null)
                {
                    WordTools.SetAttribute(child, WordTools.ATTR_DEFAULT_TEXT, defaultText.Text);
                }
            }
        }

        /// <summary>
        /// Stores the check box state as the pre-conditional attribute, written as "True" or
        /// "False" by Convert.ToString, the form UpdateUI parses back.
        /// </summary>
        private void conditionalCheck_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_)
            {
                return;
            }
            if (WordTools.useContentControls)
            { 
                ContentControl child = null;
                if (enforcedParent_ != null)
                {
                    ContentControl enforcedP = WordTools.GetChild(ctrl_, enforcedParent_);
                    if (enforcedP != null)
                    {
                        child = WordTools.GetChild(enforcedP, element_);
                    }
                }
                else
                {
                    child = WordTools.GetChild(ctrl_, element_);
                }

                if (child != null)
                {
                    WordTools.SetAttribute(child, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(conditionalCheck.Checked));
                }
            }
            else
            { 
                XMLNode child = null;
                if (enforcedParent_ != null)
                {
                    XMLNode enforcedP = WordTools.GetChild(node_, enforcedParent_);
                    if (enforcedP != null)
                    {
                        child = WordTools.GetChild(enforcedP, element_);
                    }
                }
                else
                {
                    child = WordTools.GetChild(node_, element_);
                }

                if (child != null)
                {
                    WordTools.SetAttribute(child, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(conditionalCheck.Checked));
                }
            }
        }

        /// <summary>
        /// Keeps this control 5 pixels taller than the group box so expanding or collapsing resizes
        /// it in its host, e.g. the designer's 71-pixel box gives 76. Skipped in design mode so the
        /// designer's size is kept.
        /// </summary>
        private void groupBox3_SizeChanged(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {

                this.Height = groupBox3.Height + 5;
            }
        }

        //--------------------------------------------------
        //
        //  Declarations For Implementing Custom Event: ButtonStateChanged
        //
        //--------------------------------------------------

        // A delegate type for hooking up event change notifications.
        public delegate void ButtonStateChangedEventHandler(object sender, EventArgs e);
    }
}
