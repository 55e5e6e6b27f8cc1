// Stand-in for Word's schema library references (Microsoft.Office.Interop.Word.Document.XMLSchemaReferences):
// the schemas attached to a document, by namespace. Nothing validates against them here.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Word
{
    public partial class Document
    {
        private XMLSchemaReferences m_schemaReferences;

        public XMLSchemaReferences XMLSchemaReferences
        {
            get
            {
                if (m_schemaReferences == null)
                {
                    m_schemaReferences = new XMLSchemaReferences();
                }
                return m_schemaReferences;
            }
        }
    }

    public partial class XMLSchemaReferences
    {
        private readonly Dictionary<string, string> m_fileByNamespace = new Dictionary<string, string>();

        public void Add(ref object NamespaceURI, ref object Alias, ref object FileName, bool InstallForAllUsers)
        {
            m_fileByNamespace[(string)NamespaceURI] = (string)FileName;
        }
    }
}
