// Stand-in for Word's object model (Microsoft.Office.Interop.Word): reads and writes its WordML, a flat
// subset of WordprocessingML. w:p ends a paragraph ('\r'), w:r/w:t hold text (w:tab, w:br), w:sdt is a
// content control (w:sdtPr: w:alias = Title, w:tag, w:id, w:placeholder/w:docPart w:val = placeholder
// text; w:sdtContent), w:tbl/w:tr/w:tc and w:fldSimple are kept as spans, any element of another
// namespace is an XML node with its attributes. Other w: elements are containers; *Pr elements are skipped.
// A document file: <w:document> holding <w:body>, one <w:hdr w:type="(WdStoryType)"> per header or footer
// story with text, and <w:docVars> with <w:docVar w:name=".." w:val=".."/> per variable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Word
{
    internal sealed partial class WordML
    {
        public const string W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        public readonly StringBuilder Text = new StringBuilder();
        public readonly List<Span> Marks = new List<Span>();
        private readonly Document m_doc;
        private readonly HashSet<string> m_ids = new HashSet<string>();

        private WordML(Document doc)
        {
            m_doc = doc;
        }

        public static WordML Read(Document doc, string xml)
        {
            xml = xml.Trim();
            if (xml.StartsWith("<?xml"))
            {
                xml = xml.Substring(xml.IndexOf("?>") + 2);
            }
            NameTable names = new NameTable();
            XmlNamespaceManager nsm = new XmlNamespaceManager(names);
            nsm.AddNamespace("w", W);
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.DtdProcessing = DtdProcessing.Ignore;
            List<XElement> elements = new List<XElement>();
            using (XmlReader reader = XmlReader.Create(new StringReader(xml), settings, new XmlParserContext(names, nsm, null, XmlSpace.Preserve)))
            {
                reader.MoveToContent();
                while (!reader.EOF)
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        elements.Add((XElement)XNode.ReadFrom(reader));
                    }
                    else
                    {
                        reader.Read();
                    }
                }
            }
            return Read(doc, elements);
        }

        public static WordML Read(Document doc, IEnumerable<XElement> elements)
        {
            WordML ml = new WordML(doc);
            foreach (XElement e in elements)
            {
                ml.Walk(e);
            }
            return ml;
        }

        private static bool IsWord(string ns)
        {
            return ns.StartsWith("http://schemas.openxmlformats.org/") || ns.StartsWith("http://schemas.microsoft.com/") || ns.StartsWith("urn:schemas-microsoft-com:");
        }

        private static XElement Child(XElement e, string name)
        {
            return e == null ? null : e.Elements().FirstOrDefault(delegate(XElement c) { return c.Name.LocalName == name; });
        }

        private static string Val(XElement e)
        {
            XAttribute a = e == null ? null : e.Attributes().FirstOrDefault(delegate(XAttribute x) { return x.Name.LocalName == "val"; });
            return a == null ? null : a.Value;
        }

        private void Add(string text, Span span)
        {
            Text.Append(text);
            for (int i = 0; i < text.Length; i++)
            {
                Marks.Add(span);
            }
        }

        private void Children(XElement e)
        {
            foreach (XElement c in e.Elements())
            {
                Walk(c);
            }
        }

        private void Walk(XElement e)
        {
            string n = e.Name.LocalName;
            Span span = new Span();
            if (IsWord(e.Name.NamespaceName))
            {
                switch (n)
                {
                    case "t":
                        Add(e.Value, null);
                        return;
                    case "tab":
                        Add("\t", null);
                        return;
                    case "br":
                    case "cr":
                        // Both break elements become '\n' in the story text, whereas Word's
                        // Range.Text shows a manual line break as character 11 and a page break as
                        // character 12.
                        Add("\n", null);
                        return;
                    case "p":
                        Children(e);
                        Add("\r", null);
                        return;
                    case "sdt":
                        XElement pr = Child(e, "sdtPr");
                        string id = m_doc.NewId(Val(Child(pr, "id")), m_ids);
                        m_ids.Add(id);
                        ContentControl cc = new ContentControl(span, id);
                        cc.Tag = Val(Child(pr, "tag")) ?? "";
                        cc.Title = Val(Child(pr, "alias")) ?? "";
                        cc.PlaceholderText.Value = Val(Child(Child(pr, "placeholder"), "docPart")) ?? "";
                        Add("\u0002", span);
                        XElement content = Child(e, "sdtContent");
                        if (content != null)
                        {
                            Children(content);
                        }
                        End(span);
                        return;
                    case "bookmarkStart":
                    case "bookmarkEnd":
                        ReadBookmark(e);
                        return;
                    case "tbl":
                    case "tr":
                    case "tc":
                    case "fldSimple":
                        span.Name = n;
                        if (n == "tbl")
                        {
                            new Table(span);
                        }
                        if (n == "fldSimple")
                        {
                            new Field(span);
                        }
                        foreach (XAttribute a in e.Attributes().Where(delegate(XAttribute x) { return !x.IsNamespaceDeclaration; }))
                        {
                            span.Attrs.Add(new KeyValuePair<string, string>((a.Name.NamespaceName == "" ? "" : "w:") + a.Name.LocalName, a.Value));
                        }
                        break;
                    default:
                        // Property elements (names ending in Pr) are not read, so paragraph, run
                        // and table formatting in inserted XML is dropped, unlike Word's
                        // InsertXML, which applies it.
                        if (!n.EndsWith("Pr") && n != "tblGrid" && n != "hdr" && n != "docVars")
                        {
                            Children(e);
                        }
                        return;
                }
            }
            else
            {
                XMLNode node = new XMLNode(span, n, e.Name.NamespaceName, e.GetPrefixOfNamespace(e.Name.Namespace) ?? "ns0");
                foreach (XAttribute a in e.Attributes().Where(delegate(XAttribute x) { return !x.IsNamespaceDeclaration; }))
                {
                    node.m_attrs.Add(new XMLNode(node, a.Name.LocalName, a.Value));
                }
            }
            Add("\u0002", span);
            Children(e);
            if (span.Owner is XMLNode)
            {
                End(span);
            }
            else
            {
                Add("\u0003", span);
            }
        }

        // A block-level control or XML element (its content ends with a paragraph) ends before its last
        // paragraph mark, as in Word: its Range leaves the mark out, and the mark goes with it.
        private void End(Span span)
        {
            int last = Text.Length - 1;
            if (Text[last] == '\r' && Marks[last] == null)
            {
                Text.Insert(last, "\u0003");
                Marks.Insert(last, span);
            }
            else
            {
                Add("\u0003", span);
            }
        }

        private sealed class Item
        {
            public Span Span;
            public List<object> Items = new List<object>();
        }

        // The WordML of [start, end) of a story: the content of w:body, with the given bookmarks.
        public static string Write(StringBuilder text, List<Span> marks, int start, int end, List<Bookmark> bookmarks)
        {
            Stack<Item> stack = new Stack<Item>();
            stack.Push(new Item());
            for (int i = start; i < end; i++)
            {
                Span s = marks[i];
                Item cur = stack.Peek();
                WriteBookmarks(cur.Items, bookmarks, i);
                if (s == null)
                {
                    StringBuilder last = cur.Items.Count > 0 ? cur.Items[cur.Items.Count - 1] as StringBuilder : null;
                    if (last == null)
                    {
                        last = new StringBuilder();
                        cur.Items.Add(last);
                    }
                    last.Append(text[i]);
                }
                else if (s.Open >= start && s.Close < end)
                {
                    if (i == s.Open)
                    {
                        Item item = new Item();
                        item.Span = s;
                        cur.Items.Add(item);
                        stack.Push(item);
                    }
                    else
                    {
                        stack.Pop();
                    }
                }
            }
            WriteBookmarks(stack.Peek().Items, bookmarks, end);
            while (stack.Count > 1)
            {
                stack.Pop();
            }
            StringBuilder o = new StringBuilder();
            Emit(o, stack.Peek().Items);
            return o.ToString();
        }

        private static void Emit(StringBuilder o, List<object> items)
        {
            StringBuilder para = new StringBuilder();
            foreach (object it in items)
            {
                Item node = it as Item;
                if (node != null)
                {
                    EmitNode(para, node);
                    continue;
                }
                if (it is string)
                {
                    para.Append(it);
                    continue;
                }
                string[] lines = it.ToString().Split('\r');
                for (int k = 0; k < lines.Length; k++)
                {
                    Runs(para, lines[k]);
                    if (k < lines.Length - 1)
                    {
                        o.Append("<w:p>").Append(para).Append("</w:p>");
                        para.Length = 0;
                    }
                }
            }
            o.Append(para);
        }

        private static void Runs(StringBuilder o, string s)
        {
            if (s.Length == 0)
            {
                return;
            }
            // Runs are written without w:rPr, so no character formatting comes out, unlike Word's
            // WordOpenXML, which carries it.
            o.Append("<w:r>");
            int from = 0;
            for (int i = 0; i <= s.Length; i++)
            {
                if (i == s.Length || s[i] == '\t' || s[i] == '\n')
                {
                    if (i > from)
                    {
                        o.Append("<w:t xml:space=\"preserve\">").Append(Esc(s.Substring(from, i - from))).Append("</w:t>");
                    }
                    if (i < s.Length)
                    {
                        o.Append(s[i] == '\t' ? "<w:tab/>" : "<w:br/>");
                    }
                    from = i + 1;
                }
            }
            o.Append("</w:r>");
        }

        private static void EmitNode(StringBuilder o, Item node)
        {
            ContentControl cc = node.Span.Owner as ContentControl;
            XMLNode x = node.Span.Owner as XMLNode;
            string close;
            if (cc != null)
            {
                // Only alias, tag, id and placeholder go into w:sdtPr, while Word also writes
                // other settings of the control, such as locking, where they are set.
                o.Append("<w:sdt><w:sdtPr>");
                if (!string.IsNullOrEmpty(cc.Title))
                {
                    o.Append("<w:alias w:val=\"").Append(Esc(cc.Title)).Append("\"/>");
                }
                if (!string.IsNullOrEmpty(cc.Tag))
                {
                    o.Append("<w:tag w:val=\"").Append(Esc(cc.Tag)).Append("\"/>");
                }
                o.Append("<w:id w:val=\"").Append(Esc(cc.ID)).Append("\"/>");
                if (!string.IsNullOrEmpty(cc.PlaceholderText.Value))
                {
                    o.Append("<w:placeholder><w:docPart w:val=\"").Append(Esc(cc.PlaceholderText.Value)).Append("\"/></w:placeholder>");
                }
                o.Append("</w:sdtPr><w:sdtContent>");
                close = "</w:sdtContent></w:sdt>";
            }
            else if (x != null)
            {
                string name = x.m_ns == "" ? x.BaseName : x.m_prefix + ":" + x.BaseName;
                o.Append("<").Append(name);
                if (x.m_ns != "")
                {
                    o.Append(" xmlns:").Append(x.m_prefix).Append("=\"").Append(Esc(x.m_ns)).Append("\"");
                }
                foreach (XMLNode a in x.m_attrs)
                {
                    o.Append(" ").Append(a.BaseName).Append("=\"").Append(Esc(a.Text)).Append("\"");
                }
                o.Append(">");
                close = "</" + name + ">";
            }
            else
            {
                o.Append("<w:").Append(node.Span.Name);
                foreach (KeyValuePair<string, string> a in node.Span.Attrs)
                {
                    o.Append(" ").Append(a.Key).Append("=\"").Append(Esc(a.Value)).Append("\"");
                }
                o.Append(">");
                close = "</w:" + node.Span.Name + ">";
            }
            Emit(o, node.Items);
            o.Append(close);
        }

        public static string Esc(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s ?? "")
            {
                switch (c)
                {
                    case '&': sb.Append("&amp;"); break;
                    case '<': sb.Append("&lt;"); break;
                    case '>': sb.Append("&gt;"); break;
                    case '"': sb.Append("&quot;"); break;
                    case '\r': sb.Append("&#xD;"); break;
                    case '\n': sb.Append("&#xA;"); break;
                    case '\t': sb.Append("&#x9;"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }
    }
}
