/*
 * Holds one library's groups keyed by group name and converts it to and from XML. ToXml and
 * FromXml mirror each other over the TemplateLibrary, Group and Entry elements, with each entry's
 * WordML stored as element text. ImportFromFile decides local or shared: a shared library keeps
 * its file name, a local one gets none. ExportToFile writes the library as a whole document, while
 * ToXml alone lets a caller nest it inside another document.
 */
using System.Collections.Generic;
using System.Xml;

namespace AMP.TaskPanel.Templates
{
    /// <summary>
    /// A library of groups of WordML snippets. A library file is
    /// &lt;TemplateLibrary Name=".."&gt;&lt;Group Name=".."&gt;&lt;Entry Name=".."&gt;WordML as text&lt;/Entry&gt;..
    /// A local library lives in the user's profile; a shared one is used in place from FileName.
    /// </summary>
    public class TemplateLibrary
    {
        private string m_libName;
        private bool m_isLocal;
        private string m_fileName;
        /// <summary>
        /// Group names are unique; a later group with the same name replaces the earlier one.
        /// </summary>
        private Dictionary<string, TemplateLibraryGroup> m_groups = new Dictionary<string, TemplateLibraryGroup>();

        public TemplateLibrary(string libName, bool isLocal, string fileName)
        {
            m_libName = libName;
            m_isLocal = isLocal;
            // Null for a library built as local by ImportFromFile or FromXml.
            m_fileName = fileName;
        }

        public string LibName
        {
            get { return m_libName; }
        }

        public bool IsLocal
        {
            get { return m_isLocal; }
        }

        /// <summary>
        /// The file a shared library is read from and, in lib dev mode, written back to.
        /// </summary>
        public string FileName
        {
            get { return m_fileName; }
        }

        /// <summary>
        /// The live dictionary, so callers add and remove groups through it directly.
        /// </summary>
        public Dictionary<string, TemplateLibraryGroup> Groups
        {
            get { return m_groups; }
        }

        public void ExportToFile(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(ToXml(doc));
            // Saving overwrites any existing file of that name.
            doc.Save(fileName);
        }

        public static TemplateLibrary ImportFromFile(string fileName, bool useAsShared)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            // With useAsShared false the library is local with no file name; with true it is
            // shared and remembers fileName.
            return FromXml(doc.DocumentElement, !useAsShared, useAsShared ? fileName : null);
        }

        internal XmlElement ToXml(XmlDocument doc)
        {
            XmlElement lib = doc.CreateElement("TemplateLibrary");
            lib.SetAttribute("Name", m_libName);
            foreach (TemplateLibraryGroup g in m_groups.Values)
            {
                XmlElement group = doc.CreateElement("Group");
                group.SetAttribute("Name", g.GroupName);
                foreach (TemplateLibraryGroupEntry e in g.GroupEntries.Values)
                {
                    XmlElement entry = doc.CreateElement("Entry");
                    entry.SetAttribute("Name", e.EntryName);
                    // InnerText escapes the markup, so the WordML is stored as text rather than as
                    // child elements; FromXml reads it back the same way.
                    entry.InnerText = e.WordML;
                    group.AppendChild(entry);
                }
                lib.AppendChild(group);
            }
            return lib;
        }

        internal static TemplateLibrary FromXml(XmlElement lib, bool isLocal, string fileName)
        {
            TemplateLibrary tl = new TemplateLibrary(lib.GetAttribute("Name"), isLocal, fileName);
            // Only direct children named Group are read, and within them only direct Entry
            // children; anything else is ignored.
            foreach (XmlElement group in lib.SelectNodes("Group"))
            {
                TemplateLibraryGroup tlg = new TemplateLibraryGroup(group.GetAttribute("Name"));
                foreach (XmlElement entry in group.SelectNodes("Entry"))
                {
                    tlg.AddEntry(new TemplateLibraryGroupEntry(entry.GetAttribute("Name"), entry.InnerText));
                }
                // A repeated group name keeps the last group read, dropping the earlier one's
                // entries; repeated entry names within a group keep the last too, through
                // AddEntry.
                tl.Groups[tlg.GroupName] = tlg;
            }
            return tl;
        }
    }
}
