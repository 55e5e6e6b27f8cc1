// Stand-in for the VSTO ribbon (Microsoft.Office.Tools.Ribbon: OfficeRibbon, RibbonTab, RibbonGroup and the
// controls the add-in's ribbon uses). The ribbon's tabs are shown in one plain window of buttons and lists; it
// appears when the first tab is added and closes when the ribbon is disposed.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;

namespace Microsoft.Office.Tools.Ribbon
{
    /// <summary>
    /// Carries no data in this stub; the VSTO class tells a handler which ribbon control raised the
    /// event through its Control property.
    /// </summary>
    public class RibbonControlEventArgs : EventArgs
    {
    }

    // A list that tells its owner about each change, so the window follows the ribbon's collections.
    public class RibbonList<T> : Collection<T>
    {
        private Action m_changed;

        internal RibbonList(Action changed)
        {
            m_changed = changed;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            m_changed();
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            m_changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            m_changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            m_changed();
        }
    }

    public class OfficeRibbon : Component
    {
        private Form m_window = new Form();
        private FlowLayoutPanel m_panel = new FlowLayoutPanel();
        private RibbonList<RibbonTab> m_tabs;

        public OfficeRibbon()
        {
            m_window.Text = "Ribbon";
            m_window.AutoSize = true;
            m_panel.AutoSize = true;
            m_window.Controls.Add(m_panel);
            m_tabs = new RibbonList<RibbonTab>(TabsChanged);
        }

        public RibbonList<RibbonTab> Tabs
        {
            get { return m_tabs; }
        }

        private void TabsChanged()
        {
            m_panel.Controls.Clear();
            foreach (RibbonTab tab in m_tabs)
            {
                m_panel.Controls.Add(tab.Control);
            }
            m_window.Show();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_window.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public class RibbonComponent
    {
        internal Control m_control;

        internal RibbonComponent(Control control)
        {
            m_control = control;
        }

        internal Control Control
        {
            get { return m_control; }
        }

        public virtual string Label
        {
            get { return m_control.Text; }
            set { m_control.Text = value; }
        }

        public bool Enabled
        {
            get { return m_control.Enabled; }
            set { m_control.Enabled = value; }
        }
    }

    public class RibbonTab : RibbonComponent
    {
        private RibbonList<RibbonGroup> m_groups;

        /// <summary>
        /// A tab is a bare flow panel here, so its Label becomes the panel's Text, which a panel
        /// does not draw; in Office the label is shown as the tab's caption.
        /// </summary>
        public RibbonTab()
            : base(new FlowLayoutPanel())
        {
            m_control.AutoSize = true;
            ((FlowLayoutPanel)m_control).WrapContents = false;
            m_groups = new RibbonList<RibbonGroup>(GroupsChanged);
        }

        public RibbonList<RibbonGroup> Groups
        {
            get { return m_groups; }
        }

        private void GroupsChanged()
        {
            m_control.Controls.Clear();
            foreach (RibbonGroup group in m_groups)
            {
                m_control.Controls.Add(group.Control);
            }
        }
    }

    public class RibbonGroup : RibbonComponent
    {
        private FlowLayoutPanel m_items = new FlowLayoutPanel();
        private RibbonList<RibbonComponent> m_list;

        public RibbonGroup()
            : base(new GroupBox())
        {
            m_items.WrapContents = false;
            m_items.Location = new System.Drawing.Point(3, 16);
            m_items.Layout += delegate { Fit(); };
            m_control.Controls.Add(m_items);
            m_list = new RibbonList<RibbonComponent>(ItemsChanged);
        }

        // The group is sized to its controls, side by side.
        private void Fit()
        {
            System.Drawing.Size size = new System.Drawing.Size(0, 0);
            foreach (Control c in m_items.Controls)
            {
                size.Width += c.PreferredSize.Width + c.Margin.Horizontal;
                size.Height = Math.Max(size.Height, c.PreferredSize.Height + c.Margin.Vertical);
            }
            m_items.Size = size;
            m_control.Size = new System.Drawing.Size(m_items.Right + 3, m_items.Bottom + 3);
        }

        public RibbonList<RibbonComponent> Items
        {
            get { return m_list; }
        }

        private void ItemsChanged()
        {
            m_items.Controls.Clear();
            foreach (RibbonComponent item in m_list)
            {
                m_items.Controls.Add(item.Control);
            }
        }
    }

    // A toggle button: a check box drawn as a button. A click by the user (the box changing while the ribbon's
    // code is not setting it) raises Click.
    public class RibbonToggleButton : RibbonComponent
    {
        private bool m_setting;

        public event EventHandler<RibbonControlEventArgs> Click;

        public RibbonToggleButton()
            : base(new CheckBox())
        {
            CheckBox box = (CheckBox)m_control;
            box.Appearance = Appearance.Button;
            box.AutoSize = true;
            box.CheckedChanged += new EventHandler(box_CheckedChanged);
        }

        public bool Checked
        {
            get { return ((CheckBox)m_control).Checked; }
            set
            {
                m_setting = true;
                ((CheckBox)m_control).Checked = value;
                m_setting = false;
            }
        }

        private void box_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_setting && Click != null)
            {
                Click(this, new RibbonControlEventArgs());
            }
        }
    }

    public class RibbonDropDownItem
    {
        public string Label { get; set; }

        public override string ToString()
        {
            return Label;
        }
    }

    // A drop-down list: a label and a combo box. A choice by the user raises SelectionChanged.
    public class RibbonDropDown : RibbonComponent
    {
        private Label m_label = new Label();
        private ComboBox m_box = new ComboBox();
        private RibbonList<RibbonDropDownItem> m_list;
        private bool m_setting;

        public event EventHandler<RibbonControlEventArgs> SelectionChanged;

        public RibbonDropDown()
            : base(new FlowLayoutPanel())
        {
            m_control.AutoSize = true;
            m_label.AutoSize = true;
            m_box.DropDownStyle = ComboBoxStyle.DropDownList;
            m_box.SelectedIndexChanged += new EventHandler(m_box_SelectedIndexChanged);
            m_control.Controls.Add(m_label);
            m_control.Controls.Add(m_box);
            m_list = new RibbonList<RibbonDropDownItem>(ItemsChanged);
        }

        public override string Label
        {
            get { return m_label.Text; }
            set { m_label.Text = value; m_box.Name = value; }
        }

        public RibbonList<RibbonDropDownItem> Items
        {
            get { return m_list; }
        }

        public RibbonDropDownItem SelectedItem
        {
            get { return (RibbonDropDownItem)m_box.SelectedItem; }
            set
            {
                m_setting = true;
                m_box.SelectedItem = value;
                m_setting = false;
            }
        }

        // The selected item stays selected while it is in the list.
        private void ItemsChanged()
        {
            m_setting = true;
            object selected = m_box.SelectedItem;
            m_box.Items.Clear();
            foreach (RibbonDropDownItem item in m_list)
            {
                m_box.Items.Add(item);
            }
            if (selected != null && m_box.Items.Contains(selected))
            {
                m_box.SelectedItem = selected;
            }
            m_setting = false;
        }

        private void m_box_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_setting && SelectionChanged != null)
            {
                SelectionChanged(this, new RibbonControlEventArgs());
            }
        }
    }
}
