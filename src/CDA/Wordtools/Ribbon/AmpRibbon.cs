/*
 * Builds the AMP ribbon tab with three pane toggles and the library and group drop-downs, and
 * keeps them in step with the add-in. The constructor subscribes to two add-in events.
 * UIUpdateRequest refreshes the toggles through UpdateRibbon, and RibbonLibUpdateRequest refills
 * the library names through UpdateLibNames. A toggle click adds or removes the matching pane in
 * ThisAddIn and then refreshes the ribbon, while drop-down changes ask the add-in to update its
 * Library panel. Globals.ThisAddIn must be set before the ribbon is constructed.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using AMP.TaskPanel.Templates;
using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.CDA.Wordtools.Ribbon
{
    /// <summary>
    /// The AMP ribbon: toggles for the three panes and the library and group the Library pane shows
    /// </summary>
    public class AmpRibbon : OfficeRibbon
    {
        private RibbonTab tab1;
        private RibbonGroup panesGroup;
        private RibbonToggleButton configButton;
        private RibbonToggleButton libraryButton;
        private RibbonToggleButton errorButton;
        private RibbonGroup libraryGroup;
        private RibbonDropDown libDropDown;
        private RibbonDropDown groupDropDown;

        /// <summary>
        /// Created on the UI thread: UpdateRibbon calls from other threads are sent through it
        /// </summary>
        private Control invoker_ = new Control();

        public AmpRibbon()
        {
            // Reading Handle creates the window handle now, on the constructing thread. Without a
            // handle, InvokeRequired would return false from any thread, and UpdateRibbon could
            // not marshal calls back here.
            IntPtr handle = invoker_.Handle;
            InitializeComponent();

            // Both subscriptions go through Globals.ThisAddIn, so it must already be set when the
            // ribbon is constructed.
            Globals.ThisAddIn.UIUpdateRequest += new ThisAddIn.UIUpdateRequestEventHandler(ThisAddIn_UIUpdateRequest);
            Globals.ThisAddIn.RibbonLibUpdateRequest += new ThisAddIn.RibbonLibUpdateRequestEventHandler(ThisAddIn_RibbonLibUpdateRequest);
            // The first fill selects the first library and its first group, because nothing is
            // chosen yet.
            UpdateLibNames();
        }

        private void InitializeComponent()
        {
            this.tab1 = new RibbonTab();
            this.panesGroup = new RibbonGroup();
            this.configButton = new RibbonToggleButton();
            this.libraryButton = new RibbonToggleButton();
            this.errorButton = new RibbonToggleButton();
            this.libraryGroup = new RibbonGroup();
            this.libDropDown = new RibbonDropDown();
            this.groupDropDown = new RibbonDropDown();

            this.configButton.Label = "Configuration";
            this.configButton.Click += new EventHandler<RibbonControlEventArgs>(this.configButton_Click);
            this.libraryButton.Label = "Library";
            this.libraryButton.Click += new EventHandler<RibbonControlEventArgs>(this.libraryButton_Click);
            this.errorButton.Label = "Quality checker";
            this.errorButton.Click += new EventHandler<RibbonControlEventArgs>(this.errorButton_Click);
            this.panesGroup.Label = "Panes";
            this.panesGroup.Items.Add(this.configButton);
            this.panesGroup.Items.Add(this.libraryButton);
            this.panesGroup.Items.Add(this.errorButton);

            this.libDropDown.Label = "Library";
            this.libDropDown.SelectionChanged += new EventHandler<RibbonControlEventArgs>(this.libDropDown_SelectionChanged);
            this.groupDropDown.Label = "Group";
            this.groupDropDown.SelectionChanged += new EventHandler<RibbonControlEventArgs>(this.groupDropDown_SelectionChanged);
            this.libraryGroup.Label = "Template library";
            this.libraryGroup.Items.Add(this.libDropDown);
            this.libraryGroup.Items.Add(this.groupDropDown);

            this.tab1.Label = "AMP";
            this.tab1.Groups.Add(this.panesGroup);
            this.tab1.Groups.Add(this.libraryGroup);
            this.Tabs.Add(this.tab1);
        }

        /// <summary>
        /// name of the library chosen in the ribbon, or null
        /// </summary>
        public string selectedLibName()
        {
            // When nothing is selected, null is returned instead of a label.
            return libDropDown.SelectedItem == null ? null : libDropDown.SelectedItem.Label;
        }

        /// <summary>
        /// name of the group chosen in the ribbon, or null
        /// </summary>
        public string selectedGroupName()
        {
            return groupDropDown.SelectedItem == null ? null : groupDropDown.SelectedItem.Label;
        }

        /// <summary>
        /// Sets the toggles from the panes and the error count; the library choosers are enabled while
        /// the cursor is inside an element. Callable from any thread.
        /// </summary>
        public void UpdateRibbon()
        {
            // A call from another thread is queued onto the UI thread and returns immediately, so
            // the update happens later and the caller does not wait.
            if (invoker_.InvokeRequired)
            {
                invoker_.BeginInvoke(new MethodInvoker(UpdateRibbon));
                return;
            }

            ThisAddIn addIn = Globals.ThisAddIn;
            // Without an active document, the pane toggles are disabled.
            bool hasDoc = WordTools.GetActiveDocument() != null;
            configButton.Enabled = hasDoc;
            libraryButton.Enabled = hasDoc;
            configButton.Checked = addIn.HasConfigurationTaskPane();
            libraryButton.Checked = addIn.HasLibraryTaskPane();
            errorButton.Checked = addIn.HasErrorCheckerTaskPane();
            // The quality checker can always be closed, but can be opened only with a document and
            // at least one error. For example, with 0 errors and the pane closed, the button is
            // disabled.
            errorButton.Enabled = hasDoc && (errorButton.Checked || addIn.ErrorCount() > 0);
            // The label carries the current count, for example "Quality checker (3)".
            errorButton.Label = "Quality checker (" + addIn.ErrorCount() + ")";

            // The cursor counts as inside an element when either the selected content control root
            // or the selected XML node root is set.
            bool inElement = ThisAddIn.rootParentSelectedControl_ != null || ThisAddIn.rootParentOfSelectedNode_ != null;
            libDropDown.Enabled = hasDoc && inElement;
            groupDropDown.Enabled = hasDoc && inElement;
        }

        /// <summary>
        /// Disables every control (no document left)
        /// </summary>
        public void DisableRibbon()
        {
            // Only Enabled is cleared; Checked states and labels keep their values. This call is
            // not marshalled, so it belongs on the UI thread.
            configButton.Enabled = false;
            libraryButton.Enabled = false;
            errorButton.Enabled = false;
            libDropDown.Enabled = false;
            groupDropDown.Enabled = false;
        }

        private void configButton_Click(object sender, RibbonControlEventArgs e)
        {
            // By the time Click runs, Checked already holds the new state, so true means the user
            // has just switched the pane on.
            if (configButton.Checked)
            {
                Globals.ThisAddIn.AddConfigurationTaskPane();
            }
            else
            {
                Globals.ThisAddIn.RemoveConfigurationTaskPane();
            }
            // UpdateRibbon sets Checked again from whether the pane exists.
            UpdateRibbon();
        }

        private void libraryButton_Click(object sender, RibbonControlEventArgs e)
        {
            if (libraryButton.Checked)
            {
                Globals.ThisAddIn.AddLibraryTaskPane();
            }
            else
            {
                Globals.ThisAddIn.RemoveLibraryTaskPane();
            }
            UpdateRibbon();
        }

        private void errorButton_Click(object sender, RibbonControlEventArgs e)
        {
            if (errorButton.Checked)
            {
                Globals.ThisAddIn.AddErrorCheckerTaskPane();
                // The checker runs right after the pane opens, so the pane and the count in the
                // label are current.
                Globals.ThisAddIn.runErrorChecker();
            }
            else
            {
                Globals.ThisAddIn.RemoveErrorPanelTaskPane();
            }
            UpdateRibbon();
        }

        private void libDropDown_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            // A new library refills the groups with no remembered group, so its first group gets
            // selected.
            UpdateGroupNames(null);
            Globals.ThisAddIn.UpdateLibraryPanel();
        }

        private void groupDropDown_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.UpdateLibraryPanel();
        }

        /// <summary>
        /// Refills the library chooser from the collection, keeping the chosen library and group
        /// </summary>
        private void UpdateLibNames()
        {
            // The current names are read before Clear so they can be restored by name after the
            // refill. An item is chosen when nothing is selected yet, and a later item with the
            // remembered name replaces that choice. For example, with libraries A, B and C and B
            // remembered, A is chosen first and then B.
            string libName = selectedLibName();
            string groupName = selectedGroupName();
            libDropDown.Items.Clear();
            foreach (TemplateLibrary lib in ThisAddIn.TemplateLibraryCollection.getLibCollection().Values)
            {
                RibbonDropDownItem item = new RibbonDropDownItem();
                item.Label = lib.LibName;
                libDropDown.Items.Add(item);
                if (lib.LibName == libName || libDropDown.SelectedItem == null)
                {
                    libDropDown.SelectedItem = item;
                }
            }
            UpdateGroupNames(groupName);
        }

        /// <summary>
        /// Refills the group chooser with the groups of the chosen library
        /// </summary>
        private void UpdateGroupNames(string groupName)
        {
            groupDropDown.Items.Clear();
            TemplateLibrary lib;
            // When no library is chosen, or its name is not in the collection, the group list
            // stays empty.
            if (selectedLibName() == null || !ThisAddIn.TemplateLibraryCollection.getLibCollection().TryGetValue(selectedLibName(), out lib))
            {
                return;
            }
            foreach (TemplateLibraryGroup group in lib.Groups.Values)
            {
                RibbonDropDownItem item = new RibbonDropDownItem();
                item.Label = group.GroupName;
                groupDropDown.Items.Add(item);
                // Same choice rule as for libraries: the first group is chosen, unless the
                // remembered name matches a later one.
                if (group.GroupName == groupName || groupDropDown.SelectedItem == null)
                {
                    groupDropDown.SelectedItem = item;
                }
            }
        }

        private void ThisAddIn_UIUpdateRequest(object sender, EventArgs e)
        {
            UpdateRibbon();
        }

        private void ThisAddIn_RibbonLibUpdateRequest(object sender, EventArgs e)
        {
            UpdateLibNames();
        }
    }
}
