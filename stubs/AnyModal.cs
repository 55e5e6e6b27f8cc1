// Stand-in for the AnyModal library: settings (ConfigurationManager.ConfigReader) and two small forms
// (Controls.ProgressForm, Controls.TopMostOkMessageBox).
// Settings live in an XML file <Settings><Setting Name="key">value</Setting>...</Settings> whose path is the
// environment variable AMP_SETTINGS, else settings.xml in the user's AMP profile folder.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace AnyModal
{
    public static class ConfigurationManager
    {
        public static class ConfigReader
        {
            private static readonly object s_lock = new object();

            private static string SettingsPath()
            {
                string path = Environment.GetEnvironmentVariable("AMP_SETTINGS");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AMP"), "settings.xml");
                }
                return path;
            }

            private static XDocument Load()
            {
                string path = SettingsPath();
                return File.Exists(path) ? XDocument.Load(path) : new XDocument(new XElement("Settings"));
            }

            private static XElement Find(XDocument doc, string key)
            {
                return doc.Root.Elements("Setting").FirstOrDefault(s => (string)s.Attribute("Name") == key);
            }

            private static void Save(XDocument doc)
            {
                string path = SettingsPath();
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                doc.Save(path);
            }

            public static string GetValue(string key, string defaultValue)
            {
                lock (s_lock)
                {
                    XElement setting = Find(Load(), key);
                    return setting == null ? defaultValue : setting.Value;
                }
            }

            public static void SetValue(string key, string value)
            {
                lock (s_lock)
                {
                    XDocument doc = Load();
                    XElement setting = Find(doc, key);
                    if (setting == null)
                    {
                        setting = new XElement("Setting", new XAttribute("Name", key));
                        doc.Root.Add(setting);
                    }
                    setting.Value = value;
                    Save(doc);
                }
            }

            public static void Reset(string key)
            {
                lock (s_lock)
                {
                    XDocument doc = Load();
                    XElement setting = Find(doc, key);
                    if (setting != null)
                    {
                        setting.Remove();
                        Save(doc);
                    }
                }
            }
        }
    }
}

namespace AnyModal.Controls
{
    public class ProgressForm : Form
    {
        private ProgressBar m_bar = new ProgressBar();

        public ProgressForm(string message, int min, int max)
        {
            Text = message;
            Label label = new Label();
            label.Text = message;
            label.Dock = DockStyle.Top;
            m_bar.Minimum = min;
            m_bar.Maximum = max;
            m_bar.Step = 1;
            m_bar.Dock = DockStyle.Bottom;
            Controls.Add(label);
            Controls.Add(m_bar);
            ClientSize = new System.Drawing.Size(360, 60);
        }

        public void incProgress()
        {
            m_bar.PerformStep();
            Refresh();
        }
    }

    public static class TopMostOkMessageBox
    {
        public static void Show(string caption, string text, bool topMost)
        {
            using (Form owner = new Form())
            {
                owner.TopMost = topMost;
                MessageBox.Show(owner, text, caption, MessageBoxButtons.OK);
            }
        }
    }
}
