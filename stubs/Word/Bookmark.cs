// Stand-in for Word's object model (Microsoft.Office.Interop.Word): bookmarks, read from the WordML's
// w:bookmarkStart/w:bookmarkEnd pairs (matched by w:id) and written on saving; a bookmark's range moves
// when text is edited.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Word
{
    public partial class Bookmark
    {
        /// <summary>
        /// Bookmarks are kept as ranges in a list on the document. They are read from a story's
        /// WordML by pairing start and end marks that share an id, and written back as numbered
        /// marks. A range's bookmarks are found by position.
        /// </summary>
        private readonly Range m_range;

        internal Bookmark(string name, Range range)
        {
            Name = name;
            m_range = range;
        }

        public string Name { get; private set; }

        public Range Range
        {
            get { return m_range.Duplicate; }
        }

        public void Delete()
        {
            m_range.m_story.Doc.m_bookmarks.Remove(this);
        }

        internal Range Place
        {
            get { return m_range; }
        }
    }

    public partial class Bookmarks : IEnumerable
    {
        private readonly List<Bookmark> m_items;

        internal Bookmarks(List<Bookmark> items)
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

    public partial class Document
    {
        internal readonly List<Bookmark> m_bookmarks = new List<Bookmark>();
    }

    public partial class Range
    {
        // The bookmarks lying within the range, in the order they start.
        public Bookmarks Bookmarks
        {
            get
            {
                return new Bookmarks(m_story.Doc.m_bookmarks.Where(delegate(Bookmark b) { return b.Place.InRange(this); })
                    .OrderBy(delegate(Bookmark b) { return b.Place.Start; }).ToList());
            }
        }
    }

    internal sealed partial class WordML
    {
        private readonly Dictionary<string, KeyValuePair<string, int>> m_bookmarkStarts = new Dictionary<string, KeyValuePair<string, int>>();
        private readonly List<KeyValuePair<string, int[]>> m_bookmarks = new List<KeyValuePair<string, int[]>>();

        private void ReadBookmark(XElement e)
        {
            string id = (string)e.Attributes().First(delegate(XAttribute a) { return a.Name.LocalName == "id"; });
            if (e.Name.LocalName == "bookmarkStart")
            {
                string name = (string)e.Attributes().First(delegate(XAttribute a) { return a.Name.LocalName == "name"; });
                m_bookmarkStarts[id] = new KeyValuePair<string, int>(name, Text.Length);
            }
            else if (m_bookmarkStarts.ContainsKey(id))
            {
                m_bookmarks.Add(new KeyValuePair<string, int[]>(m_bookmarkStarts[id].Key, new int[] { m_bookmarkStarts[id].Value, Text.Length }));
            }
        }

        // w:bookmarkStart and w:bookmarkEnd (as text, numbered in the list) of the bookmarks starting or ending at i.
        private static void WriteBookmarks(List<object> items, List<Bookmark> bookmarks, int i)
        {
            for (int k = 0; bookmarks != null && k < bookmarks.Count; k++)
            {
                if (bookmarks[k].Place.Start == i)
                {
                    items.Add("<w:bookmarkStart w:id=\"" + k + "\" w:name=\"" + Esc(bookmarks[k].Name) + "\"/>");
                }
                if (bookmarks[k].Place.End == i)
                {
                    items.Add("<w:bookmarkEnd w:id=\"" + k + "\"/>");
                }
            }
        }

        // Puts the bookmarks read into the story, the WordML's text having gone in at offset.
        internal void PlaceBookmarks(Story story, int offset)
        {
            foreach (KeyValuePair<string, int[]> b in m_bookmarks)
            {
                story.Doc.m_bookmarks.Add(new Bookmark(b.Key, story.NewRange(offset + b.Value[0], offset + b.Value[1])));
            }
        }
    }
}
