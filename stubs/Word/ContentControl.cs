// Stand-in for Word's object model (Microsoft.Office.Interop.Word): content controls, XML nodes,
// tables and fields, each a span of its story's text (see Story.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    public partial class ContentControl
    {
        /// <summary>
        /// Content controls, XML element nodes, tables and fields are each a span of a story's
        /// text, so every range, parent, child list and deletion is worked out from the span's open
        /// and close positions. XML attributes are instead kept in a list on their element.
        /// </summary>
        internal readonly Span m_span;
        private readonly string m_id;
        private readonly BuildingBlock m_placeholder = new BuildingBlock();

        internal ContentControl(Span span, string id)
        {
            m_span = span;
            span.Owner = this;
            m_id = id;
            Tag = "";
            Title = "";
            BuildingBlockCategory = "";
            m_placeholder.Value = "";
        }

        internal Story Story
        {
            get
            {
                if (m_span.Story == null)
                {
                    throw new COMException("The object has been deleted.");
                }
                return m_span.Story;
            }
        }

        public string Tag { get; set; }

        public string Title { get; set; }

        public string ID
        {
            get { return m_id; }
        }

        public string BuildingBlockCategory { get; set; }

        /// <summary>
        /// Every control reports rich text in this stub, whereas Word reports the control's own
        /// type.
        /// </summary>
        public WdContentControlType Type
        {
            get { return WdContentControlType.wdContentControlRichText; }
        }

        public BuildingBlock PlaceholderText
        {
            get { return m_placeholder; }
        }

        public bool ShowingPlaceholderText
        {
            get { return Story != null && m_span.Close == m_span.Open + 1; }
        }

        public Range Range
        {
            get { return Story.NewRange(m_span.Open + 1, m_span.Close); }
        }

        public ContentControl ParentContentControl
        {
            get { return Story.Around<ContentControl>(m_span.Open, m_span.Close + 1); }
        }

        public void Delete(bool DeleteContents = false)
        {
            int[] extent = Story.Extent(m_span);
            Story.Remove(extent[0], DeleteContents ? extent[1] : m_span.Open + 1);
        }

        public void Cut()
        {
            int[] extent = Story.Extent(m_span);
            Story.NewRange(extent[0], extent[1]).Cut();
        }
    }

    public partial class BuildingBlock
    {
        public string Value { get; set; }
    }

    public partial class ContentControls : IEnumerable
    {
        private readonly Document m_doc;
        private readonly List<ContentControl> m_items;

        internal ContentControls(Document doc, List<ContentControl> items)
        {
            m_doc = doc;
            m_items = items;
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        // Puts a new control around the range (the selection when Range is missing); around paragraphs it is
        // block-level and ends before the last paragraph mark.
        public ContentControl Add(WdContentControlType Type, ref object Range)
        {
            // The Type argument is ignored, so a rich-text control is always made, whereas Word
            // makes the kind of control asked for.
            Range r = Range as Range ?? m_doc.ActiveWindow.Selection.Range;
            ContentControl cc = new ContentControl(new Span(), m_doc.NewId(null, null));
            r.m_story.Wrap(cc.m_span, r.Start, r.End > r.Start && r.m_story.PlainAt(r.End - 1, '\r') ? r.End - 1 : r.End);
            return cc;
        }

        public IEnumerator GetEnumerator()
        {
            return m_items.GetEnumerator();
        }
    }

    public partial class XMLNode
    {
        internal readonly Span m_span;
        internal readonly string m_ns;
        internal readonly string m_prefix;
        internal readonly List<XMLNode> m_attrs = new List<XMLNode>();
        private readonly XMLNode m_owner;
        private readonly string m_baseName;
        private string m_value;

        internal XMLNode(Span span, string baseName, string ns, string prefix)
        {
            m_span = span;
            span.Owner = this;
            m_baseName = baseName;
            m_ns = ns;
            m_prefix = prefix;
        }

        // An attribute of an element node.
        internal XMLNode(XMLNode owner, string baseName, string value)
        {
            m_owner = owner;
            m_baseName = baseName;
            m_value = value;
        }

        private Story Story
        {
            get
            {
                if (m_span == null || m_span.Story == null)
                {
                    throw new COMException("The object has been deleted.");
                }
                return m_span.Story;
            }
        }

        public string BaseName
        {
            get { return m_baseName; }
        }

        public string Text
        {
            get { return m_owner != null ? m_value : Range.Text; }
            set
            {
                if (m_owner != null)
                {
                    m_value = value;
                }
                else
                {
                    Range.Text = value;
                }
            }
        }

        public Range Range
        {
            get { return m_owner != null ? m_owner.Range : Story.NewRange(m_span.Open + 1, m_span.Close); }
        }

        public XMLNode ParentNode
        {
            get { return m_owner ?? Story.Around<XMLNode>(m_span.Open, m_span.Close + 1); }
        }

        public XMLNodes ChildNodes
        {
            get
            {
                List<XMLNode> list = m_owner != null ? new List<XMLNode>() : Story.Inside<XMLNode>(m_span.Open + 1, m_span.Close);
                list.RemoveAll(delegate(XMLNode n) { return n.ParentNode != this; });
                return new XMLNodes(list, null);
            }
        }

        public XMLNodes Attributes
        {
            get { return new XMLNodes(m_attrs, this); }
        }

        public string WordOpenXML
        {
            get { return Story.NewRange(m_span.Open, m_span.Close + 1).WordOpenXML; }
        }

        public void RemoveChild(XMLNode ChildElement)
        {
            ChildElement.Delete();
        }

        public void Delete()
        {
            if (m_owner != null)
            {
                m_owner.m_attrs.Remove(this);
            }
            else
            {
                int[] extent = Story.Extent(m_span);
                Story.Remove(extent[0], extent[1]);
            }
        }

        // No schema is validated here (see Document.XMLSchemaViolations).
        public string get_ValidationErrorText(bool Advanced)
        {
            return "";
        }
    }

    public partial class XMLNodes : IEnumerable
    {
        private readonly List<XMLNode> m_items;
        private readonly XMLNode m_owner;

        internal XMLNodes(List<XMLNode> items, XMLNode owner)
        {
            m_items = items;
            m_owner = owner;
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public XMLNode this[int Index]
        {
            get { return m_items[Index - 1]; }
        }

        // On an element's Attributes: adds an attribute; otherwise puts a new element around Range.
        public XMLNode Add(string Name, string Namespace, ref object Range)
        {
            if (m_owner != null)
            {
                XMLNode a = new XMLNode(m_owner, Name, "");
                m_items.Add(a);
                return a;
            }
            Range r = (Range)Range;
            XMLNode node = new XMLNode(new Span(), Name, Namespace ?? "", "ns0");
            r.m_story.Wrap(node.m_span, r.Start, r.End);
            return node;
        }

        public IEnumerator GetEnumerator()
        {
            return new List<XMLNode>(m_items).GetEnumerator();
        }
    }

    public partial class Table
    {
        private readonly Span m_span;

        internal Table(Span span)
        {
            m_span = span;
            span.Owner = this;
        }

        public Range Range
        {
            get { return m_span.Story.NewRange(m_span.Open + 1, m_span.Close); }
        }
    }

    public partial class Tables : IEnumerable
    {
        private readonly List<Table> m_items;

        internal Tables(List<Table> items)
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

    public partial class Field
    {
        private readonly Span m_span;

        internal Field(Span span)
        {
            m_span = span;
            span.Owner = this;
        }

        // Keeps the field's result as plain text.
        public void Unlink()
        {
            m_span.Story.Remove(m_span.Open, m_span.Open + 1);
        }
    }

    public partial class Fields
    {
        private readonly List<Field> m_items;

        internal Fields(List<Field> items)
        {
            m_items = items;
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public Field this[int Index]
        {
            get { return m_items[Index - 1]; }
        }
    }
}
