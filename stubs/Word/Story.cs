// Stand-in for Word's object model (Microsoft.Office.Interop.Word): the text of one story.
// Each content control, XML node, table part or field is a pair of marker characters in the text;
// ranges are positions between characters and move when text is edited before them.
using System;
using System.Collections.Generic;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    internal sealed class Span
    {
        public Story Story;
        public int Open;
        public int Close;
        public object Owner;
        public string Name;
        public List<KeyValuePair<string, string>> Attrs = new List<KeyValuePair<string, string>>();

        public bool Contains(int start, int end)
        {
            return Open < start && end <= Close;
        }
    }

    internal sealed class Story
    {
        public readonly Document Doc;
        public readonly WdStoryType Type;
        public readonly object Lock = new object();
        private readonly StringBuilder m_text = new StringBuilder();
        private readonly List<Span> m_marks = new List<Span>();
        private List<Span> m_spans = new List<Span>();
        private readonly List<WeakReference> m_ranges = new List<WeakReference>();

        public Story(Document doc, WdStoryType type)
        {
            Doc = doc;
            Type = type;
        }

        public int Length
        {
            get { return m_text.Length; }
        }

        public Range NewRange(int start, int end)
        {
            Range r = new Range(this, start, end);
            lock (Lock)
            {
                m_ranges.Add(new WeakReference(r));
            }
            return r;
        }

        public string GetText(int start, int end)
        {
            StringBuilder sb = new StringBuilder();
            lock (Lock)
            {
                for (int i = Math.Max(start, 0); i < end && i < m_text.Length; i++)
                {
                    if (m_marks[i] == null)
                    {
                        sb.Append(m_text[i]);
                    }
                }
            }
            return sb.ToString();
        }

        // Spans of the given owner type lying wholly inside [start, end), in document order.
        public List<T> Inside<T>(int start, int end) where T : class
        {
            List<T> list = new List<T>();
            lock (Lock)
            {
                foreach (Span s in m_spans)
                {
                    if (s.Open >= start && s.Close < end && s.Owner is T)
                    {
                        list.Add((T)s.Owner);
                    }
                }
            }
            return list;
        }

        // The innermost span of the given owner type whose content holds [start, end).
        public T Around<T>(int start, int end) where T : class
        {
            T found = null;
            lock (Lock)
            {
                foreach (Span s in m_spans)
                {
                    if (s.Contains(start, end) && s.Owner is T)
                    {
                        found = (T)s.Owner;
                    }
                }
            }
            return found;
        }

        public List<Span> Spans()
        {
            lock (Lock)
            {
                return new List<Span>(m_spans);
            }
        }

        // True when the character at p is c, not a marker.
        public bool PlainAt(int p, char c)
        {
            lock (Lock)
            {
                return p >= 0 && p < m_text.Length && m_marks[p] == null && m_text[p] == c;
            }
        }

        // The nearest character of text before p, or from p on, past markers; '\0' at the story's end.
        private char Nearest(int p, bool before)
        {
            for (int i = before ? p - 1 : p; i >= 0 && i < m_text.Length; i += before ? -1 : 1)
            {
                if (m_marks[i] == null)
                {
                    return m_text[i];
                }
            }
            return '\0';
        }

        // True when [start, end) ends a paragraph that has text before it.
        public bool AtParagraphEnd(int start, int end)
        {
            lock (Lock)
            {
                char before = Nearest(start, true);
                return Nearest(end, false) == '\r' && before != '\0' && before != '\r';
            }
        }

        // The span with its markers; one that fills whole paragraphs also takes a paragraph mark along:
        // its own after it, else the one before it (it ends its parent's last paragraph).
        public int[] Extent(Span s)
        {
            lock (Lock)
            {
                int start = s.Open;
                int end = s.Close + 1;
                if ("\0\r".IndexOf(Nearest(start, true)) >= 0 && "\0\r".IndexOf(Nearest(end, false)) >= 0)
                {
                    if (PlainAt(end, '\r'))
                    {
                        end++;
                    }
                    else if (PlainAt(start - 1, '\r'))
                    {
                        start--;
                    }
                }
                return new int[] { start, end };
            }
        }

        // Inserts text with its markers (null for plain characters) at pos.
        public void Insert(int pos, string text, List<Span> marks)
        {
            int len = text.Length;
            lock (Lock)
            {
                pos = Math.Max(0, Math.Min(pos, m_text.Length));
                m_text.Insert(pos, text);
                m_marks.InsertRange(pos, marks);
                foreach (Range r in LiveRanges())
                {
                    int s = r.m_start >= pos ? r.m_start + len : r.m_start;
                    int e = r.m_end > pos ? r.m_end + len : r.m_end;
                    r.m_start = s;
                    r.m_end = Math.Max(s, e);
                }
                Reindex();
            }
        }

        // Removes [start, end). A span wholly inside goes with its content; a span with only one
        // marker inside loses both markers and keeps its content.
        public void Remove(int start, int end)
        {
            if (end <= start)
            {
                return;
            }
            List<Span> gone = new List<Span>();
            lock (Lock)
            {
                foreach (Span s in m_spans)
                {
                    bool o = s.Open >= start && s.Open < end;
                    bool c = s.Close >= start && s.Close < end;
                    if (o || c)
                    {
                        gone.Add(s);
                    }
                }
            }
            Doc.RaiseBeforeDelete(gone, NewRange(start, end));
            lock (Lock)
            {
                start = Math.Max(0, start);
                end = Math.Min(end, m_text.Length);
                List<int> removed = new List<int>();
                for (int i = 0; i < m_text.Length; i++)
                {
                    if ((i >= start && i < end) || (m_marks[i] != null && gone.Contains(m_marks[i])))
                    {
                        removed.Add(i);
                    }
                }
                for (int k = removed.Count - 1; k >= 0; k--)
                {
                    m_text.Remove(removed[k], 1);
                    m_marks.RemoveAt(removed[k]);
                }
                foreach (Range r in LiveRanges())
                {
                    r.m_start = Shift(r.m_start, removed);
                    r.m_end = Shift(r.m_end, removed);
                }
                foreach (Span s in gone)
                {
                    s.Story = null;
                }
                Reindex();
            }
        }

        private static int Shift(int p, List<int> removed)
        {
            int n = 0;
            while (n < removed.Count && removed[n] < p)
            {
                n++;
            }
            return p - n;
        }

        // Puts a new span around [start, end).
        public void Wrap(Span span, int start, int end)
        {
            span.Story = this;
            Insert(end, "\u0003", new List<Span> { span });
            Insert(start, "\u0002", new List<Span> { span });
        }

        private List<Range> LiveRanges()
        {
            List<Range> list = new List<Range>();
            m_ranges.RemoveAll(delegate(WeakReference w) { return !w.IsAlive; });
            foreach (WeakReference w in m_ranges)
            {
                Range r = w.Target as Range;
                if (r != null)
                {
                    list.Add(r);
                }
            }
            return list;
        }

        private void Reindex()
        {
            List<Span> spans = new List<Span>();
            HashSet<Span> seen = new HashSet<Span>();
            for (int i = 0; i < m_marks.Count; i++)
            {
                Span s = m_marks[i];
                if (s == null)
                {
                    continue;
                }
                if (seen.Add(s))
                {
                    s.Open = i;
                    spans.Add(s);
                }
                else
                {
                    s.Close = i;
                }
            }
            m_spans = spans;
        }

        // The WordML of [start, end): spans wholly inside are written with their content.
        public string ToXml(int start, int end, List<Bookmark> bookmarks = null)
        {
            lock (Lock)
            {
                return WordML.Write(m_text, m_marks, Math.Max(start, 0), Math.Min(end, m_text.Length), bookmarks);
            }
        }
    }
}
