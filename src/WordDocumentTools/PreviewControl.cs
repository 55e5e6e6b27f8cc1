using System.IO;

namespace AMP.WordDocumentTools
{
    /// <summary>
    /// The template preview: where the compiled stylesheet is written, and whether saving the
    /// document should remind the user to save it too.
    /// </summary>
    public class PreviewControl
    {
        private bool m_dontAskForXsltSave;

        public string getStyleSheetFilename()
        {
            return Path.Combine(WordTools.GetPreviewDir(), "Preview.xsl");
        }

        public bool DontAskForXsltSave()
        {
            return m_dontAskForXsltSave;
        }
    }
}
