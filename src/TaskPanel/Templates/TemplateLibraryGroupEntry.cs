/*
 * An immutable name and WordML pair, set once by the constructor; TemplateLibraryGroup.AddEntry
 * keys it by EntryName and TemplateLibrary.ToXml writes both out.
 */
namespace AMP.TaskPanel.Templates
{
    /// <summary>
    /// One named WordML snippet of a library group.
    /// </summary>
    public class TemplateLibraryGroupEntry
    {
        private string m_entryName;
        private string m_wordML;

        public TemplateLibraryGroupEntry(string entryName, string wordML)
        {
            m_entryName = entryName;
            m_wordML = wordML;
        }

        public string EntryName
        {
            get { return m_entryName; }
        }

        public string WordML
        {
            get { return m_wordML; }
        }
    }
}
