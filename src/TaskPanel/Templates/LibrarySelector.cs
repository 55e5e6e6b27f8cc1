/*
 * Two drop-down lists in which choosing a library refills the group list from that library's
 * Groups and selects its first group. The chosen names are resolved back to objects by lookup in
 * ThisAddIn.TemplateLibraryCollection on every read. m_loading silences both SelectedIndexChanged
 * handlers while the code changes lists or selection itself, and SelectItems raises
 * GroupSelectionChanged once when it is done. The lists stay empty until UpdateLibNames is called.
 */
using System;
using System.Windows.Forms;

using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.TaskPanel.Templates
{
    /// <summary>
    /// Library and group choosers over ThisAddIn.TemplateLibraryCollection. With EditableOnly,
    /// only libraries that Library.CanUpdate allows editing are offered.
    /// </summary>
    public class LibrarySelector : UserControl
    {
        public delegate void GroupSelectionChangedEventHandler(object sender, EventArgs e);

        public event GroupSelectionChangedEventHandler GroupSelectionChanged;

        private Label libLabel;
        private Label groupLabel;
        private ComboBox libCombo;
        private ComboBox groupCombo;

        /// <summary>
        /// Read only in UpdateLibNames, so a change takes effect at the next refill.
        /// </summary>
        public bool EditableOnly = false;
        /// <summary>
        /// Set while lists are cleared or selected in code; SelectItems resets it.
        /// </summary>
        private bool m_loading = false;

        public LibrarySelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Refills the library names. The current library and group stay selected when they still exist.
        /// </summary>
        public void UpdateLibNames()
        {
            // Captured before Clear, which drops the selection.
            string lib = libCombo.SelectedItem as string;
            string group = groupCombo.SelectedItem as string;
            // Without this, Clear would run libCombo_SelectedIndexChanged, which calls SelectItems
            // re-entrantly.
            m_loading = true;
            libCombo.Items.Clear();
            foreach (TemplateLibrary tl in ThisAddIn.TemplateLibraryCollection.getLibCollection().Values)
            {
                // A library is offered when editability is not asked for, or in lib dev mode, or
                // when it is local and not named WordTools.WELREVAN_LIB.
                if (!EditableOnly || WordTools.isLibDevMode || (tl.IsLocal && tl.LibName != WordTools.WELREVAN_LIB))
                {
                    libCombo.Items.Add(tl.LibName);
                }
            }
            SelectItems(lib, group);
        }

        /// <summary>
        /// Unknown or null names select the first library or group instead.
        /// </summary>
        public void SelectItems(string libName, string groupName)
        {
            m_loading = true;
            int i = libName == null ? -1 : libCombo.Items.IndexOf(libName);
            // A missing name gives -1, which becomes 0 when the list has items: a name not among
            // three libraries selects the first. An empty list keeps -1, so nothing is selected.
            libCombo.SelectedIndex = i < 0 && libCombo.Items.Count > 0 ? 0 : i;
            // fillGroups reads the library just selected, so it must follow that selection.
            fillGroups();
            i = groupName == null ? -1 : groupCombo.Items.IndexOf(groupName);
            groupCombo.SelectedIndex = i < 0 && groupCombo.Items.Count > 0 ? 0 : i;
            m_loading = false;
            // Raised even if nothing changed, so listeners such as the dialog's OK check always
            // recompute.
            OnGroupSelectionChanged();
        }

        public TemplateLibrary getCurrentTemplateLibrary()
        {
            string lib = libCombo.SelectedItem as string;
            // The selected name may have left the collection since the last refill; the answer is
            // then null.
            if (lib == null || !ThisAddIn.TemplateLibraryCollection.getLibCollection().ContainsKey(lib))
            {
                return null;
            }
            return ThisAddIn.TemplateLibraryCollection.getLibCollection()[lib];
        }

        public TemplateLibraryGroup getCurrentTemplateLibraryGroup()
        {
            TemplateLibrary tl = getCurrentTemplateLibrary();
            string group = groupCombo.SelectedItem as string;
            // Null when no library or group is selected or the group no longer exists in it.
            if (tl == null || group == null || !tl.Groups.ContainsKey(group))
            {
                return null;
            }
            return tl.Groups[group];
        }

        private void fillGroups()
        {
            // Cleared even when no library resolves, so groups of a previous library do not
            // linger.
            groupCombo.Items.Clear();
            TemplateLibrary tl = getCurrentTemplateLibrary();
            if (tl != null)
            {
                foreach (string name in tl.Groups.Keys)
                {
                    groupCombo.Items.Add(name);
                }
            }
        }

        private void OnGroupSelectionChanged()
        {
            if (GroupSelectionChanged != null)
            {
                GroupSelectionChanged(this, EventArgs.Empty);
            }
        }

        private void libCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_loading)
            {
                // A user's library choice passes a null group, so the new library's first group is
                // selected.
                SelectItems(libCombo.SelectedItem as string, null);
            }
        }

        private void groupCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_loading)
            {
                OnGroupSelectionChanged();
            }
        }

        private void InitializeComponent()
        {
            this.libLabel = new Label();
            this.groupLabel = new Label();
            this.libCombo = new ComboBox();
            this.groupCombo = new ComboBox();
            this.SuspendLayout();
            this.libLabel.Location = new System.Drawing.Point(3, 3);
            this.libLabel.Size = new System.Drawing.Size(180, 16);
            this.libLabel.Text = "Library";
            this.libCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.libCombo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.libCombo.Location = new System.Drawing.Point(3, 20);
            this.libCombo.Name = "libCombo";
            this.libCombo.Size = new System.Drawing.Size(184, 21);
            this.libCombo.SelectedIndexChanged += new EventHandler(this.libCombo_SelectedIndexChanged);
            this.groupLabel.Location = new System.Drawing.Point(3, 48);
            this.groupLabel.Size = new System.Drawing.Size(180, 16);
            this.groupLabel.Text = "Group";
            this.groupCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.groupCombo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupCombo.Location = new System.Drawing.Point(3, 65);
            this.groupCombo.Name = "groupCombo";
            this.groupCombo.Size = new System.Drawing.Size(184, 21);
            this.groupCombo.SelectedIndexChanged += new EventHandler(this.groupCombo_SelectedIndexChanged);
            this.Controls.Add(this.libLabel);
            this.Controls.Add(this.libCombo);
            this.Controls.Add(this.groupLabel);
            this.Controls.Add(this.groupCombo);
            this.Name = "LibrarySelector";
            this.Size = new System.Drawing.Size(190, 94);
            this.ResumeLayout(false);
        }
    }
}
