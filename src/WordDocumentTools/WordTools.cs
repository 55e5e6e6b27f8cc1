/*
 * Reads and writes the add-in's markup in the active Word document in one of two modes: content
 * controls when useContentControls is set, Word XML nodes otherwise. For controls, attributes are
 * kept as an attribute string in the placeholder text, parsed by ReadAttributeSet and written back
 * by WriteAttributeSet; for XML nodes they are real node attributes. Filters are one attribute,
 * split and joined on FILTER_DELIMITER, and the tree helpers find children, ancestors and the
 * ROOT_TAG root. buildXmlFromControls walks the control tree from the main-story root into an
 * XmlDocument. Document lookups start from GetActiveDocument, which yields null when no document
 * is open.
 */
using System;
using System.IO;
using System.Xml;

using AMP.CDA.Wordtools.Ribbon;
using AMP.TaskPanel.Templates;
using Word = Microsoft.Office.Interop.Word;

namespace AMP.WordDocumentTools
{
    /// <summary>
    /// Helpers on the active Word document: element and attribute names, attributes of content
    /// controls and XML nodes, tree navigation, filters, variables and inserting WordML.
    /// </summary>
    public static partial class WordTools
    {
        public enum SECTIONTYPES { SECTION, SUBSECTION, SUBSUBSECTION }

        /// <summary>
        /// Namespace of the schema attached by AddSchema and of every element that
        /// buildXmlFromControls creates.
        /// </summary>
        private const string AMP_NAMESPACE = "http://www.welrevan.com/AMP.xsd";
        /// <summary>
        /// Tag of the root content control and base name of the root XML node, searched by
        /// FindAmpControl and FindAmpNode; AddSchema also uses it as the schema alias.
        /// </summary>
        private const string ROOT_TAG = "AMP";
        /// <summary>
        /// Attribute that buildXmlFromControls adds to each element to carry the control's ID. It
        /// is written after the copied attributes, so it wins over a CtrlID stored in the
        /// placeholder text.
        /// </summary>
        private const string ATTR_CTRLID = "CtrlID";

        public const string ELEM_SECTION = "Section";
        public const string ELEM_SUBSECTION = "SubSection";
        public const string ELEM_SUBSUBSECTION = "SubSubSection";
        public const string ELEM_TITLE_FORMAT = "TitleFormat";
        public const string ELEM_BODY_FORMAT = "BodyFormat";
        public const string ELEM_BOOKMARKFORMAT = "BookmarkFormat";
        public const string ELEM_ENUMERATIONFORMAT = "EnumerationFormat";
        public const string ELEM_TABLEFORMAT = "TableFormat";
        public const string ELEM_FORMAT = "Format";
        public const string ELEM_NAME = "Name";
        public const string ELEM_ADDRESS = "Address";
        public const string ELEM_PREFIX_FORMAT = "PrefixFormat";
        public const string ELEM_FNAME_FORMAT = "FirstNameFormat";
        public const string ELEM_MNAME_FORMAT = "MiddleNameFormat";
        public const string ELEM_LNAME_FORMAT = "LastNameFormat";
        public const string ELEM_SUFFIX_FORMAT = "SuffixFormat";
        public const string ELEM_ADDRLINE1_FORMAT = "AddressLine1Format";
        public const string ELEM_ADDRLINE2_FORMAT = "AddressLine2Format";
        public const string ELEM_CITY_FORMAT = "CityFormat";
        public const string ELEM_STATE_FORMAT = "StateFormat";
        public const string ELEM_ZIP_FORMAT = "ZipFormat";
        public const string ELEM_CONDITIONAL = "Conditional";
        public const string ELEM_CUSTOMPROPERTY = "CustomProperty";
        public const string ELEM_XPATH = "XPath";

        /// <summary>
        /// Attribute names for GetAttribute and SetAttribute: the key inside a control's attribute
        /// set or the base name of an XML node attribute, so each must be a valid XML name for the
        /// placeholder form to parse.
        /// </summary>
        public const string ATTR_HIDEBODY = "HideBody";
        public const string ATTR_HIDETITLE = "HideTitle";
        public const string ATTR_SECTION_ORDERING = "SectionOrdering";
        public const string ATTR_PARA_AS_LINEBREAK = "ParaAsLineBreak";
        public const string ATTR_SHOWCDABOOKMARKS = "ShowCdaBookmarks";
        public const string ATTR_DEFAULT_TEXT = "DefaultText";
        public const string ATTR_PRE_CONDITIONAL = "PreConditional";
        public const string ATTR_POST_CONDITIONAL = "PostConditional";
        public const string ATTR_FILTER = "Filter";
        public const string ATTR_FILTER_IS_CODE = "FilterIsCode";
        public const string ATTR_GROUP_FORMATING = "GroupFormating";
        public const string ATTR_CHILDSECTION_PARA = "ChildSectionPara";
        public const string ATTR_NORMALIZEPARAINDENT = "NormalizeParaIndent";
        public const string ATTR_SUBSECTIONSAMELINE = "SubSectionSameLine";
        public const string ATTR_CONTINUAL_NUMBERING = "ContinualNumbering";
        public const string ATTR_CUSTOM_NUMBERING = "CustomNumbering";
        public const string ATTR_LOCAL_PLAINTEXT_SETTINGS = "LocalPlainTextSettings";
        public const string ATTR_TABLETYPE = "TableType";
        public const string ATTR_TABLECONFIG = "TableConfig";
        public const string ATTR_STYLECODE = "StyleCode";
        public const string ATTR_XPATH = "XPath";
        public const string ATTR_CUSTOM_NUMBERING_SUFFIX = "CustomNumberingSuffix";
        public const string ATTR_CUSTOM_NUMBERING2_SUFFIX = "CustomNumbering2Suffix";
        public const string ATTR_CUSTOM_NUMBERING3_SUFFIX = "CustomNumbering3Suffix";
        public const string ATTR_CUSTOM_NUMBERING_AS_BULLET = "CustomNumberingAsBullet";
        public const string ATTR_CUSTOM_NUMBERING_AS_BULLET2 = "CustomNumberingAsBullet2";
        public const string ATTR_CUSTOM_NUMBERING_AS_BULLET3 = "CustomNumberingAsBullet3";
        public const string ATTR_CUSTOM_NUMBERING_AS_BULLET_SUFFIX = "CustomNumberingAsBulletSuffix";
        public const string ATTR_CUSTOM_NUMBERING_AS_BULLET2_SUFFIX = "CustomNumberingAsBullet2Suffix";
        public const string ATTR_CUSTOM_NUMBERING_AS_BULLET3_SUFFIX = "CustomNumberingAsBullet3Suffix";
        public const string ATTR_FONTNAMELIST = "FontNameList";
        public const string ATTR_FONTSIZELIST = "FontSizeList";
        public const string ATTR_FONTNAMETABLE = "FontNameTable";
        public const string ATTR_FONTSIZETABLE = "FontSizeTable";
        public const string ATTR_TEXT_LIST_TYPE = "TextListType";
        public const string ATTR_TEXT_LIST_TYPE2 = "TextListType2";
        public const string ATTR_TEXT_LIST_TYPE3 = "TextListType3";
        public const string ATTR_LIST_INDENT_QTY = "ListIndentQty";
        public const string ATTR_LIST_INDENT_QTY2 = "ListIndentQty2";
        public const string ATTR_LIST_INDENT_QTY3 = "ListIndentQty3";
        public const string ATTR_LIST_INDENT_SPACES = "ListIndentSpaces";
        public const string ATTR_LIST_INDENT_SPACES2 = "ListIndentSpaces2";
        public const string ATTR_LIST_INDENT_SPACES3 = "ListIndentSpaces3";
        public const string ATTR_PARA_PARA_SPACING = "ParaParaSpacing";
        public const string ATTR_PARA_LIST_SPACING = "ParaListSpacing";
        public const string ATTR_PARA_TABLE_SPACING = "ParaTableSpacing";
        public const string ATTR_LIST_PARA_SPACING = "ListParaSpacing";
        public const string ATTR_LIST_LIST_SPACING = "ListListSpacing";
        public const string ATTR_LIST_TABLE_SPACING = "ListTableSpacing";
        public const string ATTR_TABLE_PARA_SPACING = "TableParaSpacing";
        public const string ATTR_TABLE_LIST_SPACING = "TableListSpacing";
        public const string ATTR_TABLE_TABLE_SPACING = "TableTableSpacing";
        public const string ATTR_ITEM_SPACING = "ItemSpacing";

        public const string VAL_SECTIONORDER_TEMPLATE = "Template";
        public const string VAL_SECTIONORDER_GROUPING = "Grouping";
        public const string VAL_SECTIONORDER_CDA = "CDA";

        public const string VAL_TABLEFORMATTYPE_WORD = "Word";
        public const string VAL_TABLEFORMATTYPE_BORDERLESS = "Borderless";
        public const string VAL_TABLEFORMATTYPE_SPACE = "Space";
        public const string VAL_TABLEFORMATTYPE_FANCY = "Fancy";
        public const string VAL_TABLEFORMATTYPE_127 = "Plain127";
        public const string VAL_TABLEFORMATTYPE_WORD_DISP = "Word table";
        public const string VAL_TABLEFORMATTYPE_BORDERLESS_DISP = "Borderless table";
        public const string VAL_TABLEFORMATTYPE_SPACE_DISP = "Columns separated by spaces";
        public const string VAL_TABLEFORMATTYPE_FANCY_DISP = "Fancy table";
        public const string VAL_TABLEFORMATTYPE_127_DISP = "Plain text table (127 characters)";

        public const string WELREVAN_LIB = "WelreVan";
        public const string WELREVAN_LIB_SNIPPETS = "Snippets";
        public const string WELREVAN_LIB_GENERIC = "Generic";
        public const string WELREVAN_LIB_NUMBERING = "Numbering";

        public const string WORDVAR_DM_DISPNAME = "mm_dmDisplayName";

        /// <summary>
        /// Separator of the names in the Filter attribute; SetFilter joins with it and SplitFilter
        /// splits on it, so a name that contains it comes back as two names.
        /// </summary>
        public const char FILTER_DELIMITER = '|';

        public static string[] FONTS = { "Consolas", "Courier New", "Lucida Console" };
        public static string[] FONTSIZES = { "8", "9", "10", "11", "12", "14", "16" };
        public static string[] TEXT_LIST_FORMATS = { "1, 2, 3", "a, b, c", "A, B, C", "i, ii, iii", "I, II, III" };

        /// <summary>
        /// Chooses the storage mode: true works on content controls, false on Word XML nodes;
        /// HasAmpNode, IsRootNodeIsAmpNode and InsertXML branch on it.
        /// </summary>
        public static bool useContentControls = true;
        /// <summary>
        /// Read once when the class is first used, from the LibDevMode configuration value with
        /// "False" as default; text that Convert.ToBoolean cannot parse makes the type initializer
        /// throw.
        /// </summary>
        public static bool isLibDevMode = Convert.ToBoolean(
            AnyModal.ConfigurationManager.ConfigReader.GetValue("LibDevMode", Convert.ToString(false)));

        public static AmpRibbon Ribbon;

        /// <summary>
        /// Looked up afresh on each get, so it follows Globals.ThisAddIn without caching.
        /// </summary>
        public static Word.Application WordApp
        {
            get { return Globals.ThisAddIn.Application; }
        }

        /// <summary>
        /// The active document, or null when none is open (Word throws then). Also called from
        /// the error checker's thread.
        /// </summary>
        public static Word.Document GetActiveDocument()
        {
            try
            {
                // Globals.ThisAddIn is checked before WordApp, which dereferences it, and an empty
                // Documents collection returns null without relying on ActiveDocument to throw.
                if (Globals.ThisAddIn == null || WordApp.Documents.Count == 0) return null;
                return WordApp.ActiveDocument;
            }
            catch (Exception)
            {
                // Any other exception from Word also becomes null, so callers only need to test
                // for null.
                return null;
            }
        }

        public static Word.Window GetActiveWindow()
        {
            return WordApp.ActiveWindow;
        }

        #region attributes

        /// <summary>
        /// All attributes of a control live in its placeholder text as one set, written like the
        /// attributes of an XML start tag: Filter="a|b" HideBody="False".
        /// </summary>
        private static XmlElement ReadAttributeSet(Word.ContentControl ctrl)
        {
            XmlDocument doc = new XmlDocument();
            string text = ctrl.PlaceholderText == null ? null : ctrl.PlaceholderText.Value;
            try
            {
                // Wrapping the text in a dummy element lets the XML parser split and unescape the
                // attributes: Filter="a|b" HideBody="False" becomes <a Filter="a|b"
                // HideBody="False"/>. A null placeholder concatenates as nothing, giving "<a />"
                // and an empty set.
                doc.LoadXml("<a " + text + "/>");
            }
            catch (XmlException)
            {
                // Word's own prompt text or a lone space: no attributes yet.
                doc.LoadXml("<a/>");
            }
            // Each call parses afresh, so changes to the returned element reach Word only through
            // WriteAttributeSet.
            return doc.DocumentElement;
        }

        private static string WriteAttributeSet(XmlElement set)
        {
            // OuterXml escapes quotes and ampersands in values, and the next ReadAttributeSet
            // unescapes them. Example: <a HideBody="False" /> has length 22, Substring(2, 18) is '
            // HideBody="False" ' and Trim leaves HideBody="False"; an empty set gives <a />, whose
            // one middle character trims to "".
            string xml = set.OuterXml;
            // OuterXml is <a .../> ; the set is what lies between the element name and "/>".
            return xml.Substring(2, xml.Length - 4).Trim();
        }

        public static string GetAttribute(Word.ContentControl ctrl, string name, string defaultValue)
        {
            // A null control or a set without the name gives the default; an attribute that is
            // present but empty returns "", not the default.
            if (ctrl == null) return defaultValue;
            XmlElement set = ReadAttributeSet(ctrl);
            return set.HasAttribute(name) ? set.GetAttribute(name) : defaultValue;
        }

        public static void SetAttribute(Word.ContentControl ctrl, string name, string value)
        {
            if (ctrl == null) return;
            XmlElement set = ReadAttributeSet(ctrl);
            // An equal value returns before writing, so an unchanged attribute makes no edit to
            // the document. Otherwise the whole set is rewritten, which replaces placeholder text
            // that did not parse as attributes with the new set alone.
            if (set.HasAttribute(name) && set.GetAttribute(name) == value) return;
            set.SetAttribute(name, value);
            ctrl.PlaceholderText.Value = WriteAttributeSet(set);
        }

        private static Word.XMLNode FindAttribute(Word.XMLNode node, string name)
        {
            // Linear scan by BaseName, the name without prefix; the first match wins.
            foreach (Word.XMLNode atr in node.Attributes)
            {
                if (atr.BaseName == name) return atr;
            }
            return null;
        }

        public static string GetAttribute(Word.XMLNode node, string name, string defaultValue)
        {
            if (node == null) return defaultValue;
            Word.XMLNode atr = FindAttribute(node, name);
            // A missing node or attribute gives the default; the value is the attribute node's
            // Text.
            return atr == null ? defaultValue : atr.Text;
        }

        public static void SetAttribute(Word.XMLNode node, string name, string value)
        {
            if (node == null) return;
            Word.XMLNode atr = FindAttribute(node, name);
            // A missing attribute is added empty, with an empty namespace and the range argument
            // omitted, then filled below; for an empty value the new attribute already matches and
            // is not written again.
            if (atr == null)
            {
                object missing = Type.Missing;
                atr = node.Attributes.Add(name, "", ref missing);
            }
            if (atr.Text != value) atr.Text = value;
        }

        #endregion

        #region tree

        public static Word.ContentControl GetChild(Word.ContentControl ctrl, string tag)
        {
            // Only a direct child counts: its parent must have ctrl's ID, so a grandchild with the
            // same tag is passed over, and ctrl itself never matches because it is not its own
            // parent. The first such child in the range's order is returned.
            if (ctrl == null) return null;
            foreach (Word.ContentControl c in ctrl.Range.ContentControls)
            {
                // Range.ContentControls lists nested controls at every depth.
                if (c.Tag == tag && c.ParentContentControl != null && c.ParentContentControl.ID == ctrl.ID)
                {
                    return c;
                }
            }
            return null;
        }

        public static Word.XMLNode GetChild(Word.XMLNode node, string baseName)
        {
            // ChildNodes holds only direct children; the first with the base name is returned,
            // null if none.
            if (node == null) return null;
            foreach (Word.XMLNode n in node.ChildNodes)
            {
                if (n.BaseName == baseName) return n;
            }
            return null;
        }

        public static void RemoveChild(Word.ContentControl parent, string tag)
        {
            // Delete(true) removes the child together with its contents; a missing child or parent
            // leaves the document unchanged.
            Word.ContentControl child = GetChild(parent, tag);
            if (child != null) child.Delete(true);
        }

        public static Word.ContentControl FindParentControl(Word.ContentControl ctrl, string tag)
        {
            // The search begins at the parent, so ctrl itself is never returned even when its own
            // tag matches; above the outermost control it ends with null.
            Word.ContentControl p = ctrl == null ? null : ctrl.ParentContentControl;
            while (p != null && p.Tag != tag) p = p.ParentContentControl;
            return p;
        }

        public static Word.XMLNode FindParent(Word.XMLNode node, string baseName)
        {
            // Same walk over ParentNode: ancestors only, closest first, null when none has the
            // base name.
            Word.XMLNode p = node == null ? null : node.ParentNode;
            while (p != null && p.BaseName != baseName) p = p.ParentNode;
            return p;
        }

        /// <summary>
        /// Climbs to the outermost control; a control with no parent is its own root, and null
        /// stays null.
        /// </summary>
        public static Word.ContentControl FindRootContentParent(Word.ContentControl ctrl)
        {
            while (ctrl != null && ctrl.ParentContentControl != null) ctrl = ctrl.ParentContentControl;
            return ctrl;
        }

        public static Word.XMLNode FindRootParent(Word.XMLNode node)
        {
            while (node != null && node.ParentNode != null) node = node.ParentNode;
            // The topmost node, the node itself when it has no parent, or null for null.
            return node;
        }

        private static Word.ContentControl FindAmpControl(Word.ContentControls ctrls)
        {
            // Returns the first control tagged ROOT_TAG in the collection's order, even one nested
            // inside another control; IsRootNodeIsAmpNode tells whether it is outermost.
            foreach (Word.ContentControl c in ctrls)
            {
                if (c.Tag == ROOT_TAG) return c;
            }
            return null;
        }

        private static Word.XMLNode FindAmpNode(Word.XMLNodes nodes)
        {
            // First node in the collection's order whose base name is ROOT_TAG, nested or not.
            foreach (Word.XMLNode n in nodes)
            {
                if (n.BaseName == ROOT_TAG) return n;
            }
            return null;
        }

        /// <summary>The AMP root in the main text story.</summary>
        public static Word.ContentControl GetMainDocumentAmpControl()
        {
            Word.Document doc = GetActiveDocument();
            // Searches only the controls in doc.Content, the main text story.
            return doc == null ? null : FindAmpControl(doc.Content.ContentControls);
        }

        public static Word.XMLNode GetMainDocumentAmpNode()
        {
            Word.Document doc = GetActiveDocument();
            return doc == null ? null : FindAmpNode(doc.Content.XMLNodes);
        }

        /// <summary>The AMP root anywhere in the active document.</summary>
        public static Word.ContentControl getAMPControl()
        {
            Word.Document doc = GetActiveDocument();
            return doc == null ? null : FindAmpControl(doc.ContentControls);
        }

        public static Word.XMLNode getAMPNode()
        {
            Word.Document doc = GetActiveDocument();
            return doc == null ? null : FindAmpNode(doc.XMLNodes);
        }

        public static bool HasAmpNode()
        {
            // Asks only the mode that useContentControls selects; a root held in the other mode's
            // markup is not seen.
            return useContentControls ? getAMPControl() != null : getAMPNode() != null;
        }

        public static bool IsRootNodeIsAmpNode()
        {
            if (useContentControls)
            {
                Word.ContentControl amp = getAMPControl();
                // True only when a root exists and has no parent; with no document or no root the
                // answer is false.
                return amp != null && amp.ParentContentControl == null;
            }
            Word.XMLNode node = getAMPNode();
            return node != null && node.ParentNode == null;
        }

        public static Word.ContentControl findContentControl(string ctrlID)
        {
            // Linear search comparing ID strings; null with no document or no match.
            Word.Document doc = GetActiveDocument();
            if (doc == null) return null;
            foreach (Word.ContentControl c in doc.ContentControls)
            {
                if (c.ID == ctrlID) return c;
            }
            return null;
        }

        #endregion

        #region filters

        private static string[] SplitFilter(string filter)
        {
            // "".Split gives [""], so there is always at least one entry.
            string[] names = filter.Split(FILTER_DELIMITER);
            // Entries are trimmed but empty ones are kept: " a | b|" gives ["a", "b", ""].
            for (int i = 0; i < names.Length; i++) names[i] = names[i].Trim();
            return names;
        }

        public static string[] GetFilter(Word.XMLNode node, bool isCode)
        {
            // The Filter attribute defaults to "", so a node without one yields [""].
            return SplitFilter(GetAttribute(node, ATTR_FILTER, ""));
        }

        public static string[] GetFilter(Word.ContentControl ctrl, bool isCode, bool forEditing)
        {
            return SplitFilter(GetAttribute(ctrl, ATTR_FILTER, ""));
        }

        public static void SetFilter(Word.ContentControl ctrl, bool isCode, string[] names)
        {
            // Joins with the delimiter, so ["a", "b"] is stored as a|b and SplitFilter returns it;
            // an empty array is stored as "" and read back as [""].
            SetAttribute(ctrl, ATTR_FILTER, string.Join(FILTER_DELIMITER.ToString(), names));
        }

        public static void SetFilter(Word.XMLNode node, bool isCode, string[] names)
        {
            SetAttribute(node, ATTR_FILTER, string.Join(FILTER_DELIMITER.ToString(), names));
        }

        #endregion

        #region document

        private static Word.Variable FindVariable(Word.Document doc, string name)
        {
            // Linear scan by exact name; null when none matches.
            foreach (Word.Variable v in doc.Variables)
            {
                if (v.Name == name) return v;
            }
            return null;
        }

        public static string GetVariable(string name, string defaultValue)
        {
            Word.Document doc = GetActiveDocument();
            Word.Variable v = doc == null ? null : FindVariable(doc, name);
            // Returns the default when there is no document or no variable of that name.
            return v == null ? defaultValue : v.Value;
        }

        public static void SetVariable(string name, string value)
        {
            Word.Document doc = GetActiveDocument();
            // An existing variable is overwritten; otherwise a new one is added, with the value
            // boxed for the COM ref parameter.
            Word.Variable v = FindVariable(doc, name);
            if (v != null)
            {
                v.Value = value;
            }
            else
            {
                object val = value;
                doc.Variables.Add(name, ref val);
            }
        }

        /// <summary>
        /// Copies each control's attribute set into a document variable named after its ID.
        /// </summary>
        public static void placeHolder2Var()
        {
            foreach (Word.ContentControl c in GetActiveDocument().ContentControls)
            {
                // Repeated runs overwrite the same variables through SetVariable; controls without
                // placeholder text get no variable.
                if (c.PlaceholderText != null) SetVariable(c.ID, c.PlaceholderText.Value);
            }
        }

        public static void clearAllContentControlTitles()
        {
            Word.Document doc = GetActiveDocument();
            if (doc == null) return;
            foreach (Word.ContentControl c in doc.ContentControls)
            {
                // Titles that are already empty are not assigned, so no needless edit is made per
                // control.
                if (!string.IsNullOrEmpty(c.Title)) c.Title = "";
            }
        }

        public static Word.XMLNodes GetStoryXml()
        {
            return GetActiveDocument().XMLNodes;
        }

        #endregion

        #region WordML

        public static TemplateLibraryGroupEntry GetTemplate(string lib, string group, string entry)
        {
            // Indexes the library collection by library, then group, then entry name.
            return ThisAddIn.TemplateLibraryCollection.getLibCollection()[lib].Groups[group].GroupEntries[entry];
        }

        /// <summary>Inserts at the range; a range that is not collapsed is replaced.</summary>
        public static void InsertXML(Word.Range range, string wordML)
        {
            object missing = Type.Missing;
            // Type.Missing omits the optional transform argument, so the WordML is inserted as
            // given.
            range.InsertXML(wordML, ref missing);
        }

        public static void InsertXML(string wordML, bool setFocus)
        {
            // convertXmlNodes defaults to true.
            InsertXML(wordML, setFocus, true);
        }

        /// <summary>
        /// Inserts at the selection. setFocus gives the document window the focus afterwards;
        /// convertXmlNodes turns XML tags in the inserted text into content controls.
        /// </summary>
        public static void InsertXML(string wordML, bool setFocus, bool convertXmlNodes)
        {
            InsertXML(GetActiveWindow().Selection.Range, wordML);
            // The count covers every XML node in the document, not only the inserted ones, and the
            // hand-off to ThisAddIn.upgradeAMP2 happens only in content-control mode.
            if (convertXmlNodes && useContentControls && GetActiveDocument().XMLNodes.Count > 0)
            {
                ThisAddIn.upgradeAMP2();
            }
            // Focus is set last, after any conversion.
            if (setFocus) GetActiveWindow().SetFocus();
        }

        /// <summary>True when there is no character (start or end of the story) or it is a break.</summary>
        private static bool IsBreak(string character)
        {
            return string.IsNullOrEmpty(character) || character == "\r" || character == "\n";
        }

        /// <summary>
        /// Puts a line break before and after the start of the range where none is, and returns
        /// the collapsed range between them.
        /// </summary>
        public static Word.Range wrapInLineBreaks(Word.Range range)
        {
            Word.Range r = range.Duplicate;
            // Works on a duplicate collapsed to the start, so the caller's range object is not
            // moved by the collapse.
            r.End = r.Start;
            object unit = Word.WdUnits.wdCharacter;
            object count = -1;
            Word.Range before = r.Duplicate;
            // Widens before one character at a time toward the story start. A step that adds no
            // visible text is repeated; the loop stops once a character is covered, or when
            // MoveStart returns 0 at the story start, where Text is empty and IsBreak counts that
            // as a break.
            while (before.MoveStart(ref unit, ref count) != 0 && before.Text == "") { }
            if (!IsBreak(before.Text))
            {
                r.InsertBefore("\n");
                // InsertBefore widens r over the new break, so Start = End collapses it just after
                // the break. Example: with the point between c and d in abcdef, c is not a break,
                // so the text becomes abc, break, point, def.
                r.Start = r.End;
            }
            // count is passed by ref as an object, so it is set again, to +1, for the forward
            // scan.
            count = 1;
            Word.Range after = r.Duplicate;
            // Same scan forward: one visible character after the point, or end of story.
            while (after.MoveEnd(ref unit, ref count) != 0 && after.Text == "") { }
            if (!IsBreak(after.Text))
            {
                r.InsertAfter("\n");
                // InsertAfter widens r over the new break, so End = Start collapses it before that
                // break; the example ends as abc, break, point, break, def.
                r.End = r.Start;
            }
            return r;
        }

        public static string getSelectionXML()
        {
            // WordOpenXML gives the selection as a flat Office Open XML package string.
            return GetActiveWindow().Selection.Range.WordOpenXML;
        }

        #endregion

        #region schema

        /// <summary>
        /// One element per content control, nested as the controls are, with the control's
        /// attributes and its ID as CtrlID.
        /// </summary>
        public static XmlDocument buildXmlFromControls()
        {
            XmlDocument xml = new XmlDocument();
            Word.ContentControl root = GetMainDocumentAmpControl();
            // With no root in the main story the document stays empty, with no document element.
            if (root != null) AddControlElement(xml, xml, root);
            return xml;
        }

        private static void AddControlElement(XmlDocument xml, XmlNode parent, Word.ContentControl ctrl)
        {
            // The element is named by the control's tag in AMP_NAMESPACE; a tag that is not a
            // valid XML name makes CreateElement throw.
            XmlElement e = xml.CreateElement(ctrl.Tag, AMP_NAMESPACE);
            foreach (XmlAttribute a in ReadAttributeSet(ctrl).Attributes)
            {
                // Attributes are copied without a namespace, so they stay unqualified on the
                // namespaced element.
                e.SetAttribute(a.Name, a.Value);
            }
            e.SetAttribute(ATTR_CTRLID, ctrl.ID);
            parent.AppendChild(e);
            // Children are found by scanning every nested control and keeping those whose parent
            // is ctrl, in the range's order. Recursion then builds each child's subtree, so the
            // XML nesting mirrors the controls.
            foreach (Word.ContentControl c in ctrl.Range.ContentControls)
            {
                if (c.ParentContentControl != null && c.ParentContentControl.ID == ctrl.ID)
                {
                    AddControlElement(xml, e, c);
                }
            }
        }

        public static string GetAmpDataDir()
        {
            // CodeBase, not Location: the host may run a shadow copy of AMP.dll.
            string dll = new Uri(typeof(WordTools).Assembly.CodeBase).LocalPath;
            // LocalPath turns the file URI into a file system path; Data is the folder beside the
            // DLL.
            return Path.Combine(Path.GetDirectoryName(dll), "Data");
        }

        public static void AddSchema()
        {
            object ns = AMP_NAMESPACE;
            object alias = ROOT_TAG;
            object file = Path.Combine(GetAmpDataDir(), "AMP.xsd");
            // Registers the schema with ROOT_TAG as alias; the final false is the
            // InstallForAllUsers argument.
            GetActiveDocument().XMLSchemaReferences.Add(ref ns, ref alias, ref file, false);
        }

        /// <summary>XML-node mode: the nodes Word reports as breaking the attached schema.</summary>
        public static Word.XMLNodes GetSchemaValidationErrors()
        {
            Word.Document doc = GetActiveDocument();
            return doc == null ? null : doc.XMLSchemaViolations;
        }

        #endregion

        #region environment

        public static bool IsConnected()
        {
            // Connected means the shared server-access dialog currently holds a server access
            // object.
            return AnyModalCds.ServerAccess.ServerAccessConfigDialog.getSingleton().getServerAccess() != null;
        }

        /// <summary>The preview folder under the user's AMP folder, created if missing.</summary>
        public static string GetPreviewDir()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AMP", "Preview");
            // CreateDirectory does nothing when the folder exists, so each call creates any
            // missing folder on the path under the roaming application data folder.
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static PreviewControl previewControl_;

        public static PreviewControl GetPreviewControl()
        {
            // One shared PreviewControl, created on the first call and reused after.
            if (previewControl_ == null) previewControl_ = new PreviewControl();
            return previewControl_;
        }

        #endregion
    }
}
