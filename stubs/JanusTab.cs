// Stand-in for the Janus tab control (Janus.Windows.UI.Tab) on WinForms' TabControl/TabPage.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI.Tab
{
    public class TabEventArgs : EventArgs
    {
    }

    public delegate void TabEventHandler(object sender, TabEventArgs e);

    public class UITabPage : TabPage
    {
    }

    public class UITabPageCollection
    {
        private TabControl m_owner;

        internal UITabPageCollection(TabControl owner)
        {
            m_owner = owner;
        }

        public void AddRange(UITabPage[] pages)
        {
            foreach (UITabPage page in pages)
            {
                // The designer code adds each page to Controls first, which already makes it a tab.
                if (!m_owner.TabPages.Contains(page))
                {
                    m_owner.TabPages.Add(page);
                }
            }
        }
    }

    public class UITab : TabControl, ISupportInitialize
    {
        private bool m_showTabs = true;
        private UITabPageCollection m_tabPages;

        public event TabEventHandler SelectedTabChanged;

        public UITab()
        {
            m_tabPages = new UITabPageCollection(this);
        }

        public new UITabPageCollection TabPages
        {
            get { return m_tabPages; }
        }

        // Without the tab strip the pages take the whole control.
        public bool ShowTabs
        {
            get { return m_showTabs; }
            set
            {
                m_showTabs = value;
                PerformLayout();
            }
        }

        public override Rectangle DisplayRectangle
        {
            get { return m_showTabs ? base.DisplayRectangle : ClientRectangle; }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (SelectedTabChanged != null)
            {
                SelectedTabChanged(this, new TabEventArgs());
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
