using System.Collections.Generic;

namespace AMP.TaskPanel.Templates
{
    /// <summary>
    /// A named group of library entries, keyed by entry name.
    /// </summary>
    public class TemplateLibraryGroup
    {
        private string m_groupName;
        private Dictionary<string, TemplateLibraryGroupEntry> m_groupEntries = new Dictionary<string, TemplateLibraryGroupEntry>();

        public TemplateLibraryGroup(string groupName)
        {
            m_groupName = groupName;
        }

        public string GroupName
        {
            get { return m_groupName; }
        }

        public Dictionary<string, TemplateLibraryGroupEntry> GroupEntries
        {
            get { return m_groupEntries; }
        }

        /// <summary>
        /// An entry with the same name is replaced.
        /// </summary>
        public void AddEntry(TemplateLibraryGroupEntry entry)
        {
            m_groupEntries[entry.EntryName] = entry;
        }
    }
}
