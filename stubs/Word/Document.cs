// Stand-in for Word's object model (Microsoft.Office.Interop.Word): documents, their stories, sections,
// variables and events; its file format is described in WordML.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Builds a document from a WordML file, filling the main story, the header and footer stories
    /// and the document variables. The stories are kept in a table keyed by story type, and Save
    /// writes them all back once the before-save event allows it. Control IDs come from one counter
    /// shared by every document, and the Raise methods fire the document's control and XML events.
    /// </summary>
    public delegate void DocumentEvents2_ContentControlBeforeContentUpdateEventHandler(ContentControl ContentControl, ref string Content);
    public delegate void DocumentEvents2_ContentControlOnExitEventHandler(ContentControl ContentControl, ref bool Cancel);
    public delegate void DocumentEvents2_ContentControlOnEnterEventHandler(ContentControl ContentControl);
    public delegate void DocumentEvents2_ContentControlBeforeDeleteEventHandler(ContentControl OldContentControl, bool InUndoRedo);
    public delegate void DocumentEvents2_XMLBeforeDeleteEventHandler(Range DeletedRange, XMLNode OldXMLNode, bool InUndoRedo);

    public partial class Document
    {
        private static int s_nextId = 1000;
        private readonly Application m_app;
        private readonly Story m_main;
        private readonly Dictionary<WdStoryType, Story> m_stories = new Dictionary<WdStoryType, Story>();
        private readonly Window m_window;
        private readonly Variables m_variables = new Variables();
        private string m_path;

        public event DocumentEvents2_ContentControlBeforeContentUpdateEventHandler ContentControlBeforeContentUpdate;
        public event DocumentEvents2_ContentControlOnExitEventHandler ContentControlOnExit;
        public event DocumentEvents2_ContentControlOnEnterEventHandler ContentControlOnEnter;
        public event DocumentEvents2_ContentControlBeforeDeleteEventHandler ContentControlBeforeDelete;
        public event DocumentEvents2_XMLBeforeDeleteEventHandler XMLBeforeDelete;
        internal event EventHandler Closed;

        internal Document(Application app, string path)
        {
            m_app = app;
            m_main = new Story(this, WdStoryType.wdMainTextStory);
            m_stories[WdStoryType.wdMainTextStory] = m_main;
            m_path = path;
            if (path != null)
            {
                XElement root = XDocument.Load(path, LoadOptions.PreserveWhitespace).Root;
                foreach (XElement e in root.Descendants())
                {
                    string n = e.Name.LocalName;
                    if (n == "body" || n == "hdr")
                    {
                        XAttribute type = e.Attributes().FirstOrDefault(delegate(XAttribute a) { return a.Name.LocalName == "type"; });
                        Story story = n == "body" ? m_main : GetStory((WdStoryType)Enum.Parse(typeof(WdStoryType), type.Value));
                        story.NewRange(0, 0).Insert(WordML.Read(this, e.Elements()));
                    }
                    else if (n == "docVar")
                    {
                        string name = (string)e.Attributes().First(delegate(XAttribute a) { return a.Name.LocalName == "name"; });
                        string val = (string)e.Attributes().First(delegate(XAttribute a) { return a.Name.LocalName == "val"; });
                        object value = val;
                        m_variables.Add(name, ref value);
                    }
                }
            }
            m_window = new Window(this);
        }

        internal Story GetStory(WdStoryType type)
        {
            Story story;
            if (!m_stories.TryGetValue(type, out story))
            {
                story = new Story(this, type);
                m_stories[type] = story;
            }
            return story;
        }

        // A control ID unused in this document: the wanted one if free, else a new number.
        internal string NewId(string wanted, ICollection<string> taken)
        {
            HashSet<string> used = new HashSet<string>();
            foreach (Story s in m_stories.Values)
            {
                foreach (ContentControl cc in s.Inside<ContentControl>(0, s.Length))
                {
                    used.Add(cc.ID);
                }
            }
            int n;
            if (!string.IsNullOrEmpty(wanted) && !used.Contains(wanted) && (taken == null || !taken.Contains(wanted)))
            {
                if (int.TryParse(wanted, out n) && n >= s_nextId)
                {
                    s_nextId = n + 1;
                }
                return wanted;
            }
            return Convert.ToString(s_nextId++);
        }

        public Application Application
        {
            get { return m_app; }
        }

        public string FullName
        {
            get { return m_path ?? Name; }
        }

        public string Name
        {
            // An unsaved document is named "Document" here, whereas Word numbers new documents as
            // Document1, Document2 and so on.
            get { return m_path != null ? Path.GetFileName(m_path) : "Document"; }
        }

        public Window ActiveWindow
        {
            get { return m_window; }
        }

        public Range Content
        {
            get { return m_main.NewRange(0, m_main.Length); }
        }

        public Range Range(ref object Start, ref object End)
        {
            return m_main.NewRange(Start is int ? (int)Start : 0, End is int ? (int)End : m_main.Length);
        }

        public ContentControls ContentControls
        {
            get { return new ContentControls(this, m_main.Inside<ContentControl>(0, m_main.Length)); }
        }

        public XMLNodes XMLNodes
        {
            get { return Content.XMLNodes; }
        }

        // No schema is validated here, so no node is in violation.
        public XMLNodes XMLSchemaViolations
        {
            get { return new XMLNodes(new List<XMLNode>(), null); }
        }

        public Sections Sections
        {
            get { return new Sections(this); }
        }

        // The main story and every header or footer story that has text.
        public StoryRanges StoryRanges
        {
            get
            {
                List<Range> list = new List<Range>();
                foreach (Story s in m_stories.Values)
                {
                    if (s == m_main || s.Length > 0)
                    {
                        list.Add(s.NewRange(0, s.Length));
                    }
                }
                return new StoryRanges(list);
            }
        }

        public Variables Variables
        {
            get { return m_variables; }
        }

        public bool FormsDesign { get; private set; }

        public void ToggleFormsDesign()
        {
            FormsDesign = !FormsDesign;
        }

        public void Save()
        {
            // For a document that has never been saved, Word shows its Save As dialog, while this
            // stub throws instead.
            if (m_path == null)
            {
                throw new COMException("The document has no file name; use SaveAs.");
            }
            bool saveAsUI = false;
            bool cancel = false;
            m_app.RaiseDocumentBeforeSave(this, ref saveAsUI, ref cancel);
            if (cancel)
            {
                return;
            }
            StringBuilder sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<w:document xmlns:w=\"" + WordML.W + "\">\n<w:body>");
            sb.Append(m_main.ToXml(0, m_main.Length, BookmarksIn(m_main))).Append("</w:body>\n");
            foreach (Story s in m_stories.Values)
            {
                if (s != m_main && s.Length > 0)
                {
                    sb.Append("<w:hdr w:type=\"").Append(s.Type).Append("\">").Append(s.ToXml(0, s.Length, BookmarksIn(s))).Append("</w:hdr>\n");
                }
            }
            sb.Append("<w:docVars>");
            foreach (Variable v in m_variables)
            {
                sb.Append("<w:docVar w:name=\"").Append(WordML.Esc(v.Name)).Append("\" w:val=\"").Append(WordML.Esc(v.Value)).Append("\"/>");
            }
            sb.Append("</w:docVars>\n</w:document>\n");
            File.WriteAllText(m_path, sb.ToString());
        }

        private List<Bookmark> BookmarksIn(Story story)
        {
            return m_bookmarks.Where(delegate(Bookmark b) { return b.Place.m_story == story; }).ToList();
        }

        public void SaveAs(ref object FileName)
        {
            m_path = Path.GetFullPath((string)FileName);
            Save();
        }

        public void Close()
        {
            bool cancel = false;
            m_app.RaiseDocumentBeforeClose(this, ref cancel);
            if (!cancel)
            {
                m_app.Documents.Remove(this);
                if (Closed != null)
                {
                    Closed(this, EventArgs.Empty);
                }
            }
        }

        internal void RaiseBeforeDelete(List<Span> spans, Range range)
        {
            foreach (Span s in spans)
            {
                if (s.Owner is ContentControl && ContentControlBeforeDelete != null)
                {
                    // InUndoRedo is always passed as false here, whereas Word passes true when the
                    // deletion comes from undo or redo.
                    ContentControlBeforeDelete((ContentControl)s.Owner, false);
                }
                if (s.Owner is XMLNode && XMLBeforeDelete != null)
                {
                    XMLBeforeDelete(range, (XMLNode)s.Owner, false);
                }
            }
        }

        internal bool RaiseOnExit(ContentControl cc)
        {
            bool cancel = false;
            if (ContentControlOnExit != null)
            {
                ContentControlOnExit(cc, ref cancel);
            }
            return cancel;
        }

        internal void RaiseOnEnter(ContentControl cc)
        {
            if (ContentControlOnEnter != null)
            {
                ContentControlOnEnter(cc);
            }
        }
    }

    public partial class Sections
    {
        private readonly Document m_doc;

        internal Sections(Document doc)
        {
            m_doc = doc;
        }

        // A document here has one section.
        public int Count
        {
            get { return 1; }
        }

        public Section this[int Index]
        {
            get
            {
                if (Index != 1)
                {
                    throw new COMException("The requested member of the collection does not exist.");
                }
                return new Section(m_doc);
            }
        }
    }

    public partial class Section
    {
        private readonly Document m_doc;

        internal Section(Document doc)
        {
            m_doc = doc;
        }

        public HeadersFooters Headers
        {
            get { return new HeadersFooters(m_doc, true); }
        }

        public HeadersFooters Footers
        {
            get { return new HeadersFooters(m_doc, false); }
        }

        public Range Range
        {
            get { return m_doc.Content; }
        }
    }

    public partial class HeadersFooters
    {
        private readonly Document m_doc;
        private readonly bool m_headers;

        internal HeadersFooters(Document doc, bool headers)
        {
            m_doc = doc;
            m_headers = headers;
        }

        public HeaderFooter this[WdHeaderFooterIndex Index]
        {
            get
            {
                WdStoryType t;
                if (Index == WdHeaderFooterIndex.wdHeaderFooterFirstPage)
                {
                    t = m_headers ? WdStoryType.wdFirstPageHeaderStory : WdStoryType.wdFirstPageFooterStory;
                }
                else if (Index == WdHeaderFooterIndex.wdHeaderFooterEvenPages)
                {
                    t = m_headers ? WdStoryType.wdEvenPagesHeaderStory : WdStoryType.wdEvenPagesFooterStory;
                }
                else
                {
                    t = m_headers ? WdStoryType.wdPrimaryHeaderStory : WdStoryType.wdPrimaryFooterStory;
                }
                return new HeaderFooter(m_doc.GetStory(t));
            }
        }
    }

    public partial class HeaderFooter
    {
        private readonly Story m_story;

        internal HeaderFooter(Story story)
        {
            m_story = story;
        }

        public Range Range
        {
            get { return m_story.NewRange(0, m_story.Length); }
        }
    }

    public partial class StoryRanges : IEnumerable
    {
        private readonly List<Range> m_items;

        internal StoryRanges(List<Range> items)
        {
            m_items = items;
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_items.GetEnumerator();
        }
    }

    public partial class Variables : IEnumerable
    {
        private readonly List<Variable> m_items = new List<Variable>();

        public int Count
        {
            get { return m_items.Count; }
        }

        // By name or by 1-based number; a missing variable throws, as in Word.
        public Variable this[object Index]
        {
            get
            {
                Variable v = Index is int ? ((int)Index >= 1 && (int)Index <= m_items.Count ? m_items[(int)Index - 1] : null) : Find(Convert.ToString(Index));
                if (v == null)
                {
                    throw new COMException("The requested member of the collection does not exist.");
                }
                return v;
            }
        }

        private Variable Find(string name)
        {
            return m_items.FirstOrDefault(delegate(Variable v) { return v.Name == name; });
        }

        // Adds the variable, or sets it when it exists.
        public Variable Add(string Name, ref object Value)
        {
            Variable v = Find(Name);
            if (v == null)
            {
                v = new Variable(this, Name);
                m_items.Add(v);
            }
            v.Value = Convert.ToString(Value);
            return v;
        }

        internal void Remove(Variable v)
        {
            m_items.Remove(v);
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Variable>(m_items).GetEnumerator();
        }
    }

    public partial class Variable
    {
        private readonly Variables m_owner;

        internal Variable(Variables owner, string name)
        {
            m_owner = owner;
            Name = name;
        }

        public string Name { get; private set; }

        public string Value { get; set; }

        public void Delete()
        {
            m_owner.Remove(this);
        }
    }
}
