// Stand-in for Word's object model (Microsoft.Office.Interop.Word): the application, its documents,
// windows, the selection, the events and enums the add-in uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Keeps the open documents and which one is active, gives the active document's window and
    /// selection, and raises the application events through internal Raise methods that the
    /// documents and windows call. Opening or adding a document makes it the active one. Removing
    /// the active document makes the last remaining document active, or leaves none.
    /// </summary>
    public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler(Document Doc, ref bool Cancel);
    public delegate void ApplicationEvents4_DocumentBeforeSaveEventHandler(Document Doc, ref bool SaveAsUI, ref bool Cancel);
    public delegate void ApplicationEvents4_XMLValidationErrorEventHandler(XMLNode XMLNode);
    public delegate void ApplicationEvents4_XMLSelectionChangeEventHandler(Selection Sel, XMLNode OldXMLNode, XMLNode NewXMLNode, ref int Reason);
    public delegate void ApplicationEvents4_WindowSelectionChangeEventHandler(Selection Sel);
    public delegate void ApplicationEvents4_DocumentOpenEventHandler(Document Doc);
    public delegate void ApplicationEvents4_NewDocumentEventHandler(Document Doc);

    /// <summary>
    /// These members are numbered from zero here, unlike Word, where wdCollapseStart is 1 and
    /// wdCollapseEnd is 0, so an integer cast to this enum does not match Word's meaning.
    /// </summary>
    public enum WdCollapseDirection
    {
        wdCollapseStart,
        wdCollapseEnd
    }

    public enum WdContentControlType
    {
        wdContentControlRichText
    }

    public enum WdHeaderFooterIndex
    {
        wdHeaderFooterPrimary,
        wdHeaderFooterFirstPage,
        wdHeaderFooterEvenPages
    }

    /// <summary>
    /// Numbered from zero here, whereas in Word wdMainTextStory is 1, so only the names, not the
    /// numbers, agree with Word.
    /// </summary>
    public enum WdStoryType
    {
        wdMainTextStory,
        wdPrimaryHeaderStory,
        wdFirstPageHeaderStory,
        wdEvenPagesHeaderStory,
        wdPrimaryFooterStory,
        wdFirstPageFooterStory,
        wdEvenPagesFooterStory
    }

    public enum WdUnits
    {
        wdCharacter
    }

    public partial class Application
    {
        private readonly Documents m_documents;
        internal Document m_active;
        internal string m_clipboard;

        public event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
        public event ApplicationEvents4_DocumentBeforeSaveEventHandler DocumentBeforeSave;
        public event ApplicationEvents4_XMLValidationErrorEventHandler XMLValidationError;
        public event ApplicationEvents4_XMLSelectionChangeEventHandler XMLSelectionChange;
        public event ApplicationEvents4_WindowSelectionChangeEventHandler WindowSelectionChange;
        public event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
        public event ApplicationEvents4_NewDocumentEventHandler NewDocument;

        public Application()
        {
            m_documents = new Documents(this);
        }

        public Documents Documents
        {
            get { return m_documents; }
        }

        // Throws when no document is open, as Word does.
        public Document ActiveDocument
        {
            get
            {
                Document doc = m_active;
                if (doc == null)
                {
                    throw new COMException("This command is not available because no document is open.");
                }
                return doc;
            }
        }

        public Window ActiveWindow
        {
            get { return ActiveDocument.ActiveWindow; }
        }

        public Selection Selection
        {
            get { return ActiveWindow.Selection; }
        }

        internal void RaiseDocumentBeforeClose(Document doc, ref bool cancel)
        {
            if (DocumentBeforeClose != null)
            {
                DocumentBeforeClose(doc, ref cancel);
            }
        }

        internal void RaiseDocumentBeforeSave(Document doc, ref bool saveAsUI, ref bool cancel)
        {
            if (DocumentBeforeSave != null)
            {
                DocumentBeforeSave(doc, ref saveAsUI, ref cancel);
            }
        }

        internal void RaiseSelectionChange(Selection sel, XMLNode oldNode, XMLNode newNode)
        {
            if (WindowSelectionChange != null)
            {
                WindowSelectionChange(sel);
            }
            if (oldNode != newNode && XMLSelectionChange != null)
            {
                int reason = 0;
                XMLSelectionChange(sel, oldNode, newNode, ref reason);
            }
        }

        internal void RaiseOpened(Document doc, bool isNew)
        {
            if (isNew && NewDocument != null)
            {
                NewDocument(doc);
            }
            if (!isNew && DocumentOpen != null)
            {
                DocumentOpen(doc);
            }
        }
    }

    public partial class Documents : IEnumerable
    {
        private readonly Application m_app;
        private readonly List<Document> m_items = new List<Document>();

        internal Documents(Application app)
        {
            m_app = app;
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public Document Add()
        {
            return Opened(new Document(m_app, null), true);
        }

        public Document Open(ref object FileName)
        {
            return Opened(new Document(m_app, System.IO.Path.GetFullPath((string)FileName)), false);
        }

        private Document Opened(Document doc, bool isNew)
        {
            m_items.Add(doc);
            m_app.m_active = doc;
            m_app.RaiseOpened(doc, isNew);
            return doc;
        }

        internal void Remove(Document doc)
        {
            m_items.Remove(doc);
            if (m_app.m_active == doc)
            {
                m_app.m_active = m_items.Count > 0 ? m_items[m_items.Count - 1] : null;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Document>(m_items).GetEnumerator();
        }
    }

    public partial class Window
    {
        private readonly Document m_doc;
        private readonly Selection m_selection;
        private readonly View m_view = new View();

        internal Window(Document doc)
        {
            m_doc = doc;
            m_selection = new Selection(doc.Content);
            m_selection.m_range.End = 0;
        }

        public Document Document
        {
            get { return m_doc; }
        }

        public Selection Selection
        {
            get { return m_selection; }
        }

        public View View
        {
            get { return m_view; }
        }

        public void SetFocus()
        {
        }

        // Moves the selection: leaving and entering content controls raises the document's
        // OnExit/OnEnter (an OnExit handler may cancel), then the application's selection events.
        internal void MoveTo(Range target)
        {
            Range dest = target.Duplicate;
            Range old = m_selection.m_range;
            List<ContentControl> oldChain = Chain(old);
            List<ContentControl> newChain = Chain(dest);
            XMLNode oldNode = old.XMLParentNode;
            foreach (ContentControl cc in oldChain)
            {
                if (!newChain.Contains(cc) && m_doc.RaiseOnExit(cc))
                {
                    return;
                }
            }
            m_selection.m_range = dest;
            newChain.Reverse();
            foreach (ContentControl cc in newChain)
            {
                if (!oldChain.Contains(cc))
                {
                    m_doc.RaiseOnEnter(cc);
                }
            }
            m_doc.Application.RaiseSelectionChange(m_selection, oldNode, m_selection.m_range.XMLParentNode);
        }

        private static List<ContentControl> Chain(Range r)
        {
            List<ContentControl> list = new List<ContentControl>();
            for (ContentControl cc = r.ParentContentControl; cc != null; cc = cc.ParentContentControl)
            {
                list.Add(cc);
            }
            return list;
        }
    }

    public partial class View
    {
        public bool ShowHiddenText { get; set; }

        public bool ShowAll { get; set; }
    }

    public partial class Selection
    {
        internal Range m_range;

        internal Selection(Range range)
        {
            m_range = range;
        }

        public Range Range
        {
            get { return m_range.Duplicate; }
        }

        public int Start
        {
            get { return m_range.Start; }
        }

        public int End
        {
            get { return m_range.End; }
        }

        public string Text
        {
            get { return m_range.Text; }
        }

        public ContentControl ParentContentControl
        {
            get { return m_range.ParentContentControl; }
        }

        public XMLNode XMLParentNode
        {
            get { return m_range.XMLParentNode; }
        }

        public Tables Tables
        {
            get { return m_range.Tables; }
        }

        public string WordOpenXML
        {
            get { return m_range.WordOpenXML; }
        }

        public void SetRange(int Start, int End)
        {
            Range r = m_range.Duplicate;
            r.Start = Start;
            r.End = End;
            r.Select();
        }

        // Typing replaces the selection and leaves the cursor after the text.
        public void TypeText(string Text)
        {
            m_range.Text = Text;
            m_range.Start = m_range.End;
        }

        public void InsertXML(string XML, ref object Transform)
        {
            m_range.InsertXML(XML, ref Transform);
        }
    }
}
