// Stand-in for the VSTO custom task panes (Microsoft.Office.Tools.CustomTaskPaneCollection/CustomTaskPane) and
// Microsoft.Office.Core.MsoCTPDockPosition. A visible pane shows its control in a plain window titled with the
// pane's title; the user closing that window hides the pane.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Office.Core
{
    public enum MsoCTPDockPosition
    {
        msoCTPDockPositionRight = 2,
        msoCTPDockPositionBottom = 3
    }
}

namespace Microsoft.Office.Tools
{
    public class CustomTaskPaneCollection : IEnumerable<CustomTaskPane>, IDisposable
    {
        private List<CustomTaskPane> m_panes = new List<CustomTaskPane>();
        private Microsoft.Office.Interop.Word.Application m_app;

        public CustomTaskPaneCollection(Microsoft.VisualStudio.Tools.Applications.Runtime.IHostItemProvider hostItemProvider,
            IServiceProvider serviceProvider, string primaryCookie, object container, string identifier)
        {
            m_app = ((AddIn)container).m_hostApplication as Microsoft.Office.Interop.Word.Application;
        }

        // The pane belongs to the active document's window.
        public CustomTaskPane Add(UserControl control, string title)
        {
            CustomTaskPane pane = new CustomTaskPane(control, title, m_app != null && m_app.Documents.Count > 0 ? m_app.ActiveDocument : null);
            m_panes.Add(pane);
            return pane;
        }

        public bool Remove(CustomTaskPane customTaskPane)
        {
            customTaskPane.Close();
            return m_panes.Remove(customTaskPane);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void Dispose()
        {
            foreach (CustomTaskPane pane in m_panes.ToArray())
            {
                Remove(pane);
            }
        }

        public IEnumerator<CustomTaskPane> GetEnumerator()
        {
            return m_panes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class CustomTaskPane
    {
        private Form m_form;
        private bool m_closing;
        private bool m_visible;

        public event EventHandler VisibleChanged;

        internal CustomTaskPane(UserControl control, string title, Microsoft.Office.Interop.Word.Document document)
        {
            // Closing the document closes its window with the pane.
            if (document != null)
            {
                document.Closed += delegate { Visible = false; };
            }
            m_form = new Form();
            m_form.Text = title;
            // Shaped as Word's default pane, docked at the right: narrow and tall.
            m_form.Size = new System.Drawing.Size(300, 600);
            control.Dock = DockStyle.Fill;
            m_form.Controls.Add(control);
            m_form.FormClosing += new FormClosingEventHandler(m_form_FormClosing);
        }

        public string Title
        {
            get { return m_form.Text; }
        }

        public Microsoft.Office.Core.MsoCTPDockPosition DockPosition { get; set; }

        public int Width
        {
            get { return m_form.Width; }
            set { m_form.Width = value; }
        }

        public int Height
        {
            get { return m_form.Height; }
            set { m_form.Height = value; }
        }

        public bool Visible
        {
            get { return m_visible; }
            set
            {
                if (value == m_visible)
                {
                    return;
                }
                m_visible = value;
                if (value)
                {
                    // Office shows a pane without taking the keyboard focus; a window shown disabled takes none.
                    m_form.Enabled = false;
                    m_form.Show();
                    m_form.Enabled = true;
                }
                else
                {
                    m_form.Hide();
                }
                if (VisibleChanged != null)
                {
                    VisibleChanged(this, EventArgs.Empty);
                }
            }
        }

        internal void Close()
        {
            m_closing = true;
            m_visible = false;
            m_form.Close();
            m_form.Dispose();
        }

        private void m_form_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only the user closes the window this way; the pane is hidden, not removed.
            if (!m_closing)
            {
                e.Cancel = true;
                Visible = false;
            }
        }
    }
}
