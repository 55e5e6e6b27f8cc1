// Stand-in for Word's object model (Microsoft.Office.Interop.Word): Range and Font.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Word
{
    public partial class Range
    {
        internal readonly Story m_story;
        internal int m_start;
        internal int m_end;

        internal Range(Story story, int start, int end)
        {
            m_story = story;
            m_start = Clamp(start);
            m_end = Math.Max(m_start, Clamp(end));
        }

        private int Clamp(int p)
        {
            return Math.Max(0, Math.Min(p, m_story.Length));
        }

        public int Start
        {
            get { return m_start; }
            set
            {
                m_start = Clamp(value);
                m_end = Math.Max(m_start, m_end);
            }
        }

        public int End
        {
            get { return m_end; }
            set
            {
                m_end = Clamp(value);
                m_start = Math.Min(m_start, m_end);
            }
        }

        public string Text
        {
            get { return m_story.GetText(m_start, m_end); }
            set { Put(value ?? "", null); }
        }

        public Document Document
        {
            get { return m_story.Doc; }
        }

        public WdStoryType StoryType
        {
            get { return m_story.Type; }
        }

        public Range Duplicate
        {
            get { return m_story.NewRange(m_start, m_end); }
        }

        // Formatting is not kept: a range's font is a plain value.
        public Font Font
        {
            get { return new Font(); }
            // Assignments are dropped here, unlike Word, where setting a range's Font applies that
            // formatting to the range.
            set { }
        }

        public ContentControls ContentControls
        {
            get { return new ContentControls(m_story.Doc, m_story.Inside<ContentControl>(m_start, m_end)); }
        }

        public XMLNodes XMLNodes
        {
            get { return new XMLNodes(m_story.Inside<XMLNode>(m_start, m_end), null); }
        }

        public ContentControl ParentContentControl
        {
            get { return m_story.Around<ContentControl>(m_start, m_end); }
        }

        public XMLNode XMLParentNode
        {
            get { return m_story.Around<XMLNode>(m_start, m_end); }
        }

        // Tables that overlap the range or hold the cursor.
        public Tables Tables
        {
            get
            {
                List<Table> list = new List<Table>();
                foreach (Span s in m_story.Spans())
                {
                    Table t = s.Owner as Table;
                    if (t != null && s.Open < Math.Max(m_end, m_start + 1) && m_start <= s.Close)
                    {
                        list.Add(t);
                    }
                }
                return new Tables(list);
            }
        }

        public Fields Fields
        {
            get { return new Fields(m_story.Inside<Field>(m_start, m_end)); }
        }

        public string WordOpenXML
        {
            // Word returns a Flat OPC package (pkg:package) here, while this stub returns a bare
            // w:document holding only the range's body content.
            get { return "<w:document xmlns:w=\"" + WordML.W + "\"><w:body>" + m_story.ToXml(m_start, m_end) + "</w:body></w:document>"; }
        }

        /// <summary>
        /// Unit is ignored: the start moves by Count characters (1 when Count is missing), clamped
        /// to the story, unlike Word, which moves by the given unit such as words or paragraphs.
        /// </summary>
        public int MoveStart(ref object Unit, ref object Count)
        {
            int old = m_start;
            Start = m_start + Number(Count, 1);
            return m_start - old;
        }

        public int MoveEnd(ref object Unit, ref object Count)
        {
            int old = m_end;
            End = m_end + Number(Count, 1);
            return m_end - old;
        }

        private static int Number(object o, int def)
        {
            return o == null || o == Type.Missing ? def : Convert.ToInt32(o);
        }

        public void Collapse(ref object Direction)
        {
            if (Direction is WdCollapseDirection && (WdCollapseDirection)Direction == WdCollapseDirection.wdCollapseEnd)
            {
                m_start = m_end;
            }
            else
            {
                m_end = m_start;
            }
        }

        /// <summary>
        /// Unit is ignored here too: a collapsed range deletes Count characters, and a negative
        /// count deletes before it, whereas Word deletes by the given unit.
        /// </summary>
        public int Delete(ref object Unit, ref object Count)
        {
            int n = m_end - m_start;
            if (n > 0)
            {
                m_story.Remove(m_start, m_end);
                return n;
            }
            n = Number(Count, 1);
            int from = Math.Max(0, n < 0 ? m_start + n : m_start);
            int to = Math.Min(m_story.Length, n < 0 ? m_start : m_start + n);
            m_story.Remove(from, to);
            return to - from;
        }

        public bool InRange(Range Range)
        {
            return Range.m_story == m_story && m_start >= Range.m_start && m_end <= Range.m_end;
        }

        public void Select()
        {
            m_story.Doc.ActiveWindow.MoveTo(this);
        }

        public void WholeStory()
        {
            m_start = 0;
            m_end = m_story.Length;
        }

        public void InsertBefore(string Text)
        {
            int s = m_start;
            int e = m_end;
            m_story.Insert(s, Text, new List<Span>(new Span[Text.Length]));
            m_start = s;
            m_end = e + Text.Length;
        }

        public void InsertAfter(string Text)
        {
            int s = m_start;
            int e = m_end;
            m_story.Insert(e, Text, new List<Span>(new Span[Text.Length]));
            m_start = s;
            m_end = e + Text.Length;
        }

        /// <summary>
        /// Transform is ignored, unlike Word, which applies the given XSL transform before
        /// inserting.
        /// </summary>
        public void InsertXML(string XML, ref object Transform)
        {
            Insert(WordML.Read(m_story.Doc, XML));
        }

        internal void Insert(WordML ml)
        {
            foreach (Span s in ml.Marks)
            {
                if (s != null)
                {
                    s.Story = m_story;
                }
            }
            // Whole paragraphs put at the end of a paragraph start a new one after it.
            string text = ml.Text.ToString();
            int shift = 0;
            if (text.EndsWith("\r") && ml.Marks[text.Length - 1] == null && m_story.AtParagraphEnd(m_start, m_end))
            {
                text = "\r" + text.Substring(0, text.Length - 1);
                ml.Marks.RemoveAt(text.Length - 1);
                ml.Marks.Insert(0, null);
                shift = 1;
            }
            Put(text, ml.Marks);
            ml.PlaceBookmarks(m_story, m_start + shift);
        }

        public void InsertXML(string XML)
        {
            object transform = Type.Missing;
            InsertXML(XML, ref transform);
        }

        // Cut keeps the WordML on the application's clipboard.
        public void Cut()
        {
            m_story.Doc.Application.m_clipboard = WordOpenXML;
            m_story.Remove(m_start, m_end);
        }

        // Replaces the range's content; the range then spans what was put in.
        private void Put(string text, List<Span> marks)
        {
            m_story.Remove(m_start, m_end);
            int s = m_start;
            m_story.Insert(s, text, marks ?? new List<Span>(new Span[text.Length]));
            m_start = s;
            m_end = s + text.Length;
        }
    }

    public partial class Font
    {
        public int Hidden { get; set; }
    }
}
