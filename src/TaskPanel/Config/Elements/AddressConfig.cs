/*
 * Provides a panel with two tabs, Name and Address, for editing the name and address parts of a
 * Word document element. The element can be a legacy XML node or a content control, and
 * WordTools.useContentControls picks which. updateFromNode or updateFromControl stores the
 * container in node_ or ctrl_. It then loads the ten field groups and three check boxes from that
 * container, highlights the group for the selected child, and switches to the matching tab. After
 * that, edits in the groups' default-text boxes and button-state changes call updateUI, which
 * refreshes which options are enabled. Check-box changes write attributes back to the stored
 * container unless loading_ is set.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using WordTools = AMP.WordDocumentTools.WordTools;
 

namespace AMP.TaskPanel.Config.Elements
{
    public partial class AddressConfig : UserControl
    {
        /// <summary>
        /// The container being edited in XML-node mode. updateFromNode sets it, and updateUI and
        /// the check-box handlers read it whenever WordTools.useContentControls is false.
        /// </summary>
        Microsoft.Office.Interop.Word.XMLNode node_ = null;
        /// <summary>
        /// The container being edited in content-control mode. updateFromControl sets it, and
        /// updateUI and the check-box handlers read it whenever WordTools.useContentControls is
        /// true.
        /// </summary>
        Microsoft.Office.Interop.Word.ContentControl ctrl_ = null;
        /// <summary>
        /// True while an update method is filling the UI from the document. The three
        /// CheckedChanged handlers check it so that setting Checked during loading does not write
        /// the same values straight back as attributes.
        /// </summary>
        bool loading_ = false;

        /// <summary>
        /// Builds the designer layout, then wires each field group, collapses it and tells it about
        /// its sibling format elements. This runs once per instance, before any container is
        /// loaded.
        /// </summary>
        public AddressConfig()
        {
            // This must run first, because every statement below dereferences the group controls
            // that it creates.
            InitializeComponent();

            // Sync changes
            firstConfig.DefaultBox.TextChanged += new EventHandler(DefaultBox_TextChanged);
            // Any of the ten default-text boxes triggers the same refresh. Typing a default into a
            // name field can change whether the name check boxes are enabled.
            middleConfig.DefaultBox.TextChanged += new EventHandler(DefaultBox_TextChanged);
            lastConfig.DefaultBox.TextChanged += new EventHandler(DefaultBox_TextChanged);
            suffixConfig.DefaultBox.TextChanged += new EventHandler(DefaultBox_TextChanged);
            prefixConfig.DefaultBox.TextChanged += new EventHandler(DefaultBox_TextChanged);
            line1Config.DefaultBox.TextChanged += new EventHandler(DefaultBox_TextChanged);
            line2Config.DefaultBox.TextChanged += new EventHandler(DefaultBox_TextChanged);
            cityConfig.DefaultBox.TextChanged += new EventHandler(DefaultBox_TextChanged);
            stateConfig.DefaultBox.TextChanged += new EventHandler(DefaultBox_TextChanged);
            zipConfig.DefaultBox.TextChanged += new EventHandler(DefaultBox_TextChanged);
            
            // Collapses every group so that both tabs start compact. The user expands a group to
            // see its options.
            firstConfig.setExpand(false);
            middleConfig.setExpand(false);
            lastConfig.setExpand(false);
            suffixConfig.setExpand(false);
            prefixConfig.setExpand(false);
            line1Config.setExpand(false);
            line2Config.setExpand(false);
            cityConfig.setExpand(false);
            stateConfig.setExpand(false);
            zipConfig.setExpand(false);

            // Each group gets the format element names of the other nine fields and never its own.
            // Name groups list the remaining name fields first and then the five address fields.
            firstConfig.FormatingSiblings = new string[] { WordTools.ELEM_MNAME_FORMAT, WordTools.ELEM_LNAME_FORMAT, WordTools.ELEM_SUFFIX_FORMAT, WordTools.ELEM_PREFIX_FORMAT, WordTools.ELEM_ADDRLINE1_FORMAT, WordTools.ELEM_ADDRLINE2_FORMAT, WordTools.ELEM_CITY_FORMAT, WordTools.ELEM_ZIP_FORMAT, WordTools.ELEM_STATE_FORMAT };
            middleConfig.FormatingSiblings = new string[] { WordTools.ELEM_FNAME_FORMAT, WordTools.ELEM_LNAME_FORMAT, WordTools.ELEM_SUFFIX_FORMAT, WordTools.ELEM_PREFIX_FORMAT, WordTools.ELEM_ADDRLINE1_FORMAT, WordTools.ELEM_ADDRLINE2_FORMAT, WordTools.ELEM_CITY_FORMAT, WordTools.ELEM_ZIP_FORMAT, WordTools.ELEM_STATE_FORMAT };
            lastConfig.FormatingSiblings = new string[] { WordTools.ELEM_FNAME_FORMAT, WordTools.ELEM_MNAME_FORMAT, WordTools.ELEM_SUFFIX_FORMAT, WordTools.ELEM_PREFIX_FORMAT, WordTools.ELEM_ADDRLINE1_FORMAT, WordTools.ELEM_ADDRLINE2_FORMAT, WordTools.ELEM_CITY_FORMAT, WordTools.ELEM_ZIP_FORMAT, WordTools.ELEM_STATE_FORMAT };
            suffixConfig.FormatingSiblings = new string[] { WordTools.ELEM_FNAME_FORMAT, WordTools.ELEM_MNAME_FORMAT, WordTools.ELEM_LNAME_FORMAT, WordTools.ELEM_PREFIX_FORMAT, WordTools.ELEM_ADDRLINE1_FORMAT, WordTools.ELEM_ADDRLINE2_FORMAT, WordTools.ELEM_CITY_FORMAT, WordTools.ELEM_ZIP_FORMAT, WordTools.ELEM_STATE_FORMAT };
            prefixConfig.FormatingSiblings = new string[] { WordTools.ELEM_FNAME_FORMAT, WordTools.ELEM_MNAME_FORMAT, WordTools.ELEM_LNAME_FORMAT, WordTools.ELEM_SUFFIX_FORMAT, WordTools.ELEM_ADDRLINE1_FORMAT, WordTools.ELEM_ADDRLINE2_FORMAT, WordTools.ELEM_CITY_FORMAT, WordTools.ELEM_ZIP_FORMAT, WordTools.ELEM_STATE_FORMAT };
            // Address groups list the remaining address fields first and then the five name
            // fields. Ten fields minus the group's own leaves nine entries in each array.
            line1Config.FormatingSiblings = new string[] { WordTools.ELEM_ADDRLINE2_FORMAT, WordTools.ELEM_CITY_FORMAT, WordTools.ELEM_ZIP_FORMAT, WordTools.ELEM_STATE_FORMAT, WordTools.ELEM_FNAME_FORMAT, WordTools.ELEM_MNAME_FORMAT, WordTools.ELEM_LNAME_FORMAT, WordTools.ELEM_SUFFIX_FORMAT, WordTools.ELEM_PREFIX_FORMAT };
            line2Config.FormatingSiblings = new string[] { WordTools.ELEM_ADDRLINE1_FORMAT, WordTools.ELEM_CITY_FORMAT, WordTools.ELEM_ZIP_FORMAT, WordTools.ELEM_STATE_FORMAT, WordTools.ELEM_FNAME_FORMAT, WordTools.ELEM_MNAME_FORMAT, WordTools.ELEM_LNAME_FORMAT, WordTools.ELEM_SUFFIX_FORMAT, WordTools.ELEM_PREFIX_FORMAT };
            cityConfig.FormatingSiblings = new string[] { WordTools.ELEM_ADDRLINE1_FORMAT, WordTools.ELEM_ADDRLINE2_FORMAT, WordTools.ELEM_ZIP_FORMAT, WordTools.ELEM_STATE_FORMAT, WordTools.ELEM_FNAME_FORMAT, WordTools.ELEM_MNAME_FORMAT, WordTools.ELEM_LNAME_FORMAT, WordTools.ELEM_SUFFIX_FORMAT, WordTools.ELEM_PREFIX_FORMAT };
            zipConfig.FormatingSiblings = new string[] { WordTools.ELEM_ADDRLINE1_FORMAT, WordTools.ELEM_ADDRLINE2_FORMAT, WordTools.ELEM_CITY_FORMAT, WordTools.ELEM_STATE_FORMAT, WordTools.ELEM_FNAME_FORMAT, WordTools.ELEM_MNAME_FORMAT, WordTools.ELEM_LNAME_FORMAT, WordTools.ELEM_SUFFIX_FORMAT, WordTools.ELEM_PREFIX_FORMAT };
            stateConfig.FormatingSiblings = new string[] { WordTools.ELEM_ADDRLINE1_FORMAT, WordTools.ELEM_ADDRLINE2_FORMAT, WordTools.ELEM_CITY_FORMAT, WordTools.ELEM_ZIP_FORMAT, WordTools.ELEM_FNAME_FORMAT, WordTools.ELEM_MNAME_FORMAT, WordTools.ELEM_LNAME_FORMAT, WordTools.ELEM_SUFFIX_FORMAT, WordTools.ELEM_PREFIX_FORMAT };
        }

        /// <summary>
        /// Typing in any group's default box re-evaluates enablement. For example, entering text in
        /// First disables the pre-name and post-name check boxes.
        /// </summary>
        private void DefaultBox_TextChanged(object sender, EventArgs e)
        {
            updateUI();
        }

        /// <summary>
        /// Runs after updateFromNode or updateFromControl subscribes it to the groups'
        /// ButtonStateChanged events, so it is not connected in the constructor.
        /// </summary>
        private void config_ButtonStateChanged(object sender, EventArgs e)
        {
            updateUI();
        }

        /// <summary>
        /// Loads the panel from an XML-node container. node is the parent that holds the name and
        /// address children, and selectedNode is the element the user selected, compared by
        /// BaseName. Call this, not updateFromControl, when WordTools.useContentControls is false,
        /// because updateUI and the handlers then read node_.
        /// </summary>
        public void updateFromNode(Microsoft.Office.Interop.Word.XMLNode node, Microsoft.Office.Interop.Word.XMLNode selectedNode)
        {
            // Set before any Checked assignment below, so the CheckedChanged handlers return early
            // instead of writing attributes during the load.
            loading_ = true;

            // Overlay
            node_ = node;

            // UI elements
            firstConfig.setHighlight(selectedNode.BaseName == WordTools.ELEM_FNAME_FORMAT);
            // Highlights the group whose format element name equals the selected node's BaseName.
            // If the selection is the name or address container itself, no group matches and none
            // is highlighted.
            middleConfig.setHighlight(selectedNode.BaseName == WordTools.ELEM_MNAME_FORMAT);
            lastConfig.setHighlight(selectedNode.BaseName == WordTools.ELEM_LNAME_FORMAT);
            suffixConfig.setHighlight(selectedNode.BaseName == WordTools.ELEM_SUFFIX_FORMAT);
            prefixConfig.setHighlight(selectedNode.BaseName == WordTools.ELEM_PREFIX_FORMAT);
            line1Config.setHighlight(selectedNode.BaseName == WordTools.ELEM_ADDRLINE1_FORMAT);
            line2Config.setHighlight(selectedNode.BaseName == WordTools.ELEM_ADDRLINE2_FORMAT);
            cityConfig.setHighlight(selectedNode.BaseName == WordTools.ELEM_CITY_FORMAT);
            stateConfig.setHighlight(selectedNode.BaseName == WordTools.ELEM_STATE_FORMAT);
            zipConfig.setHighlight(selectedNode.BaseName == WordTools.ELEM_ZIP_FORMAT);

            // Select the right tab
            if (selectedNode.BaseName == WordTools.ELEM_ADDRLINE1_FORMAT |
                selectedNode.BaseName == WordTools.ELEM_ADDRLINE2_FORMAT |
                selectedNode.BaseName == WordTools.ELEM_CITY_FORMAT |
                selectedNode.BaseName == WordTools.ELEM_STATE_FORMAT |
                selectedNode.BaseName == WordTools.ELEM_ZIP_FORMAT |
                selectedNode.BaseName == WordTools.ELEM_ADDRESS)
                uiTab1.SelectedIndex = 1;
            else
                uiTab1.SelectedIndex = 0;

            // Update check boxes
            Microsoft.Office.Interop.Word.XMLNode nameNode = WordTools.GetChild(node_, WordTools.ELEM_NAME);
            // The stored attribute text is parsed with Convert.ToBoolean, and "False" is the
            // fallback when the attribute is absent. For example, a missing attribute gives
            // unchecked, and "True" or "true" gives checked.
            if (nameNode != null)
            {
                // If the attribute holds text other than a boolean word, Convert.ToBoolean throws
                // a FormatException.
                preNameConditionalBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(nameNode, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(false)));
                postNameConditionalBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(nameNode, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(false)));
            }
            // When there is no name child, the boxes keep their previous Checked state but are
            // disabled. The updateUI call near the end of this method sets Enabled again from the
            // default-text rule, so that rule decides the final state.
            preNameConditionalBox.Enabled = nameNode != null;
            postNameConditionalBox.Enabled = nameNode != null;
            
            // The post-address flag works the same way as the name flags, but it is read from the
            // address child and only the post-conditional attribute is read.
            Microsoft.Office.Interop.Word.XMLNode addressNode = WordTools.GetChild(node_, WordTools.ELEM_ADDRESS);
            if (addressNode != null)
                postAddressConditionalBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(addressNode, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(false)));
            postAddressConditionalBox.Enabled = addressNode != null;

            // Config UI elements
            firstConfig.UpdateFromNode(node_, WordTools.ELEM_FNAME_FORMAT, WordTools.ELEM_NAME, null);
            // Loads each name group from the name child of node_. The last argument is null,
            // unlike the address groups.
            middleConfig.UpdateFromNode(node_, WordTools.ELEM_MNAME_FORMAT, WordTools.ELEM_NAME, null);
            lastConfig.UpdateFromNode(node_, WordTools.ELEM_LNAME_FORMAT, WordTools.ELEM_NAME, null);
            suffixConfig.UpdateFromNode(node_, WordTools.ELEM_SUFFIX_FORMAT, WordTools.ELEM_NAME, null);
            prefixConfig.UpdateFromNode(node_, WordTools.ELEM_PREFIX_FORMAT, WordTools.ELEM_NAME, null);
            // Address groups read from the address child and also receive an array holding the
            // name element name.
            line1Config.UpdateFromNode(node_, WordTools.ELEM_ADDRLINE1_FORMAT, WordTools.ELEM_ADDRESS, new string[] { WordTools.ELEM_NAME });
            line2Config.UpdateFromNode(node_, WordTools.ELEM_ADDRLINE2_FORMAT, WordTools.ELEM_ADDRESS, new string[] { WordTools.ELEM_NAME });
            cityConfig.UpdateFromNode(node_, WordTools.ELEM_CITY_FORMAT, WordTools.ELEM_ADDRESS, new string[] { WordTools.ELEM_NAME });
            zipConfig.UpdateFromNode(node_, WordTools.ELEM_ZIP_FORMAT, WordTools.ELEM_ADDRESS, new string[] { WordTools.ELEM_NAME });
            stateConfig.UpdateFromNode(node_, WordTools.ELEM_STATE_FORMAT, WordTools.ELEM_ADDRESS, new string[] { WordTools.ELEM_NAME });

            // Sync State Changes
            firstConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            // Routes button-state changes from every group to updateUI. This is done after the
            // groups are loaded, so their loading does not go through this handler.
            middleConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            lastConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            suffixConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            prefixConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            line1Config.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            line2Config.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            cityConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            zipConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            stateConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);

            // Recomputes enablement from the freshly loaded default texts. It runs while loading_
            // is still true, so the Enabled changes it makes cannot reach the attribute writers.
            updateUI();
            updateTabPageHeight();

            // From here on, check-box clicks by the user write through to the document.
            loading_ = false;
        }

        /// <summary>
        /// The content-control counterpart of updateFromNode, doing the same steps. Matches use the
        /// selected control's Tag instead of BaseName, and the container is stored in ctrl_. Call
        /// this when WordTools.useContentControls is true.
        /// </summary>
        public void updateFromControl(Microsoft.Office.Interop.Word.ContentControl ctrl, Microsoft.Office.Interop.Word.ContentControl selectedCtrl)
        {
            // As in updateFromNode, this suppresses the CheckedChanged write-back while the boxes
            // are set.
            loading_ = true;

            // Overlay
            ctrl_ = ctrl;

            // UI elements
            firstConfig.setHighlight(selectedCtrl.Tag == WordTools.ELEM_FNAME_FORMAT);
            // The highlighting compares the selected control's Tag with each format element name.
            middleConfig.setHighlight(selectedCtrl.Tag == WordTools.ELEM_MNAME_FORMAT);
            lastConfig.setHighlight(selectedCtrl.Tag == WordTools.ELEM_LNAME_FORMAT);
            suffixConfig.setHighlight(selectedCtrl.Tag == WordTools.ELEM_SUFFIX_FORMAT);
            prefixConfig.setHighlight(selectedCtrl.Tag == WordTools.ELEM_PREFIX_FORMAT);
            line1Config.setHighlight(selectedCtrl.Tag == WordTools.ELEM_ADDRLINE1_FORMAT);
            line2Config.setHighlight(selectedCtrl.Tag == WordTools.ELEM_ADDRLINE2_FORMAT);
            cityConfig.setHighlight(selectedCtrl.Tag == WordTools.ELEM_CITY_FORMAT);
            stateConfig.setHighlight(selectedCtrl.Tag == WordTools.ELEM_STATE_FORMAT);
            zipConfig.setHighlight(selectedCtrl.Tag == WordTools.ELEM_ZIP_FORMAT);

            // Select the right tab
            if (selectedCtrl.Tag == WordTools.ELEM_ADDRLINE1_FORMAT |
                selectedCtrl.Tag == WordTools.ELEM_ADDRLINE2_FORMAT |
                selectedCtrl.Tag == WordTools.ELEM_CITY_FORMAT |
                selectedCtrl.Tag == WordTools.ELEM_STATE_FORMAT |
                selectedCtrl.Tag == WordTools.ELEM_ZIP_FORMAT |
                selectedCtrl.Tag == WordTools.ELEM_ADDRESS)
                uiTab1.SelectedIndex = 1;
            else
                uiTab1.SelectedIndex = 0;

            // Update check boxes
            Microsoft.Office.Interop.Word.ContentControl nameContainer = WordTools.GetChild(ctrl_, WordTools.ELEM_NAME);
            // The name child is looked up among the controls under ctrl_. The same "False"
            // fallback and Convert.ToBoolean parsing apply here.
            if (nameContainer != null)
            {
                preNameConditionalBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(nameContainer, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(false)));
                postNameConditionalBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(nameContainer, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(false)));
            }
            // These Enabled values are replaced when updateUI runs near the end of this method.
            preNameConditionalBox.Enabled = nameContainer != null;
            postNameConditionalBox.Enabled = nameContainer != null;

            Microsoft.Office.Interop.Word.ContentControl addressContainer = WordTools.GetChild(ctrl_, WordTools.ELEM_ADDRESS);
            // Reads the post-address flag from the address child, and only if that child exists.
            if (addressContainer != null)
                postAddressConditionalBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(addressContainer, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(false)));
            postAddressConditionalBox.Enabled = addressContainer != null;

            // Config UI elements
            firstConfig.UpdateFromControl(ctrl_, WordTools.ELEM_FNAME_FORMAT, WordTools.ELEM_NAME, null);
            // Same group loading as the XML path, using ctrl_ as the root.
            middleConfig.UpdateFromControl(ctrl_, WordTools.ELEM_MNAME_FORMAT, WordTools.ELEM_NAME, null);
            lastConfig.UpdateFromControl(ctrl_, WordTools.ELEM_LNAME_FORMAT, WordTools.ELEM_NAME, null);
            suffixConfig.UpdateFromControl(ctrl_, WordTools.ELEM_SUFFIX_FORMAT, WordTools.ELEM_NAME, null);
            prefixConfig.UpdateFromControl(ctrl_, WordTools.ELEM_PREFIX_FORMAT, WordTools.ELEM_NAME, null);
            line1Config.UpdateFromControl(ctrl_, WordTools.ELEM_ADDRLINE1_FORMAT, WordTools.ELEM_ADDRESS, new string[] { WordTools.ELEM_NAME });
            line2Config.UpdateFromControl(ctrl_, WordTools.ELEM_ADDRLINE2_FORMAT, WordTools.ELEM_ADDRESS, new string[] { WordTools.ELEM_NAME });
            cityConfig.UpdateFromControl(ctrl_, WordTools.ELEM_CITY_FORMAT, WordTools.ELEM_ADDRESS, new string[] { WordTools.ELEM_NAME });
            zipConfig.UpdateFromControl(ctrl_, WordTools.ELEM_ZIP_FORMAT, WordTools.ELEM_ADDRESS, new string[] { WordTools.ELEM_NAME });
            stateConfig.UpdateFromControl(ctrl_, WordTools.ELEM_STATE_FORMAT, WordTools.ELEM_ADDRESS, new string[] { WordTools.ELEM_NAME });

            // Sync State Changes
            firstConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            // Connects button-state changes to the refresh, as in updateFromNode.
            middleConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            lastConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            suffixConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            prefixConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            line1Config.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            line2Config.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            cityConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            zipConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            stateConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);

            // Refreshes enablement while loading_ still blocks write-back.
            updateUI();
            updateTabPageHeight();

            // Re-enables write-back for clicks by the user.
            loading_ = false;
        }

        /// <summary>
        /// Refreshes which options can be used, based on the current default texts and on whether
        /// an address container exists. It reads node_ or ctrl_ according to
        /// WordTools.useContentControls, so the matching update method must have stored a container
        /// first.
        /// </summary>
        private void updateUI()
        {
            // Find elements
            if (!WordTools.useContentControls)
            {
                Microsoft.Office.Interop.Word.XMLNode nameNode = WordTools.GetChild(node_, WordTools.ELEM_NAME);
            }
            else
            {
                Microsoft.Office.Interop.Word.ContentControl nameContainer = WordTools.GetChild(ctrl_, WordTools.ELEM_NAME);
            }

            // Disable radio buttons dependent on other controls
            bool nameDefaultEnabled = (firstConfig.DefaultBox.Text.Trim().Length > 0 ||
                                       middleConfig.DefaultBox.Text.Trim().Length > 0 ||
                                       lastConfig.DefaultBox.Text.Trim().Length > 0 ||
                                       suffixConfig.DefaultBox.Text.Trim().Length > 0 ||
                                       prefixConfig.DefaultBox.Text.Trim().Length > 0);

            // When a name default is present, the pre-name and post-name check boxes are disabled.
            // When all five name defaults are blank, they are enabled.
            if (nameDefaultEnabled)
            {
                firstConfig.UpdateUI(false);
                middleConfig.UpdateUI(false);
                lastConfig.UpdateUI(false);
                suffixConfig.UpdateUI(false);
                prefixConfig.UpdateUI(false);
                preNameConditionalBox.Enabled = false;
                postNameConditionalBox.Enabled = false;
            }
            else
            {
                firstConfig.UpdateUI(false);
                middleConfig.UpdateUI(false);
                lastConfig.UpdateUI(false);
                suffixConfig.UpdateUI(false);
                prefixConfig.UpdateUI(false);
                preNameConditionalBox.Enabled = true;
                postNameConditionalBox.Enabled = true;
            }

            // Determine default setting state
            bool addressDefaultEnabled;
            // The post-address box is usable only when the stored container has an address child.
            // It does not depend on the address default texts.
            if (WordTools.useContentControls)
                addressDefaultEnabled = WordTools.GetChild(ctrl_, WordTools.ELEM_ADDRESS) != null;
            else
                addressDefaultEnabled = WordTools.GetChild(node_, WordTools.ELEM_ADDRESS) != null;

            line1Config.UpdateUI(false);
            line2Config.UpdateUI(false);
            cityConfig.UpdateUI(false);
            suffixConfig.UpdateUI(false);
            stateConfig.UpdateUI(false);
            zipConfig.UpdateUI(false);
            // This overrides the Enabled value set during loading, applying the same rule again.
            postAddressConditionalBox.Enabled = addressDefaultEnabled;

        }

        /// <summary>
        /// Writes the pre-name flag to the name child of the current container. It stores the text
        /// Convert.ToString gives for a bool, "True" or "False", which is the same format
        /// updateFromNode and updateFromControl parse back.
        /// </summary>
        private void preNameConditionalBox_CheckedChanged(object sender, EventArgs e)
        {
            // Skips the write while an update method is setting Checked from the document.
            if (loading_)
                return;

            // Picks the container kind from the same global flag that updateUI uses. ctrl_ or
            // node_ must have been loaded for that mode.
            if (WordTools.useContentControls)
            {
                Microsoft.Office.Interop.Word.ContentControl nameContainer = WordTools.GetChild(ctrl_, WordTools.ELEM_NAME);
                // If the container has no name child, nothing is written and the click changes
                // only the check box.
                if (nameContainer != null)
                    WordTools.SetAttribute(nameContainer, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(preNameConditionalBox.Checked));
            }
            else
            {
                Microsoft.Office.Interop.Word.XMLNode nameNode = WordTools.GetChild(node_, WordTools.ELEM_NAME);
                if (nameNode != null)
                    WordTools.SetAttribute(nameNode, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(preNameConditionalBox.Checked));
            }
        }

        /// <summary>
        /// Same as the pre-name handler, but writes the post-conditional attribute of the name
        /// child.
        /// </summary>
        private void postNameConditionalBox_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_)
                return;

            if (WordTools.useContentControls)
            {
                Microsoft.Office.Interop.Word.ContentControl nameContainer = WordTools.GetChild(ctrl_, WordTools.ELEM_NAME);
                if (nameContainer != null)
                    WordTools.SetAttribute(nameContainer, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(postNameConditionalBox.Checked));
            }
            else
            {
                Microsoft.Office.Interop.Word.XMLNode nameNode = WordTools.GetChild(node_, WordTools.ELEM_NAME);
                if (nameNode != null)
                    WordTools.SetAttribute(nameNode, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(postNameConditionalBox.Checked));
            }
        }

        /// <summary>
        /// Same pattern for the post-conditional attribute of the address child. Nothing is written
        /// when there is no address child.
        /// </summary>
        private void postAddressConditionalBox_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_)
                return;

            if (WordTools.useContentControls)
            {
                Microsoft.Office.Interop.Word.ContentControl addressContainer = WordTools.GetChild(ctrl_, WordTools.ELEM_ADDRESS);
                if (addressContainer != null)
                    WordTools.SetAttribute(addressContainer, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(postAddressConditionalBox.Checked));
            }
            else
            {
                Microsoft.Office.Interop.Word.XMLNode addressNode = WordTools.GetChild(node_, WordTools.ELEM_ADDRESS);
                if (addressNode != null)
                    WordTools.SetAttribute(addressNode, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(postAddressConditionalBox.Checked));
            }
        }

        private void updateTabPageHeight()
        {
        }

        /// <summary>
        /// The designer attaches this to the SizeChanged event of every name and address group.
        /// </summary>
        private void group_SizeChanged(object sender, EventArgs e)
        {
            updateTabPageHeight();
        }

        /// <summary>
        /// Runs when the user or updateFromNode/updateFromControl switches between the Name and
        /// Address tabs.
        /// </summary>
        private void uiTab1_SelectedTabChanged(object sender, Janus.Windows.UI.Tab.TabEventArgs e)
        {
            updateTabPageHeight();
        }

        /// <summary>
        /// Sets this control's Height to the tab control's height whenever the tab control resizes.
        /// The designer docks the tab control to fill this control.
        /// </summary>
        private void uiTab1_SizeChanged(object sender, EventArgs e)
        {
            this.Height = uiTab1.Height;
        }

        private void prefixConfig_Load(object sender, EventArgs e)
        {
        }

    }
}
