using System;
using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.DocumentModel
{
    /// <summary>
    /// The Document Model attached to the active document. It is kept in a document variable beside
    /// WORDVAR_DM_DISPNAME: the allowed code paths separated by white space, each one the section,
    /// subsection and subsubsection codes joined by FILTER_DELIMITER.
    /// </summary>
    public static class DMTools
    {
        private const string WORDVAR_DM = "mm_documentModel";

        public static bool HasDocumentModel()
        {
            return WordTools.GetVariable(WORDVAR_DM, "").Trim().Length > 0;
        }

        /// <summary>
        /// True when no model is attached or the model lists the combination; null codes leave
        /// out the lower levels.
        /// </summary>
        public static bool isAllowedInDM(string sectionCode, string subSectionCode, string subSubSectionCode)
        {
            if (!HasDocumentModel())
            {
                return true;
            }
            string path = sectionCode;
            if (subSectionCode != null)
            {
                path += WordTools.FILTER_DELIMITER + subSectionCode;
                if (subSubSectionCode != null)
                {
                    path += WordTools.FILTER_DELIMITER + subSubSectionCode;
                }
            }
            foreach (string allowed in WordTools.GetVariable(WORDVAR_DM, "").Split())
            {
                if (string.Equals(allowed, path, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
