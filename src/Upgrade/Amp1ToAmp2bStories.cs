using System;
using System.Collections;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Word;
using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.Upgrade
{
    partial class Amp1ToAmp2b
    {
        /* The AMP 1 format, as this upgrade reads it (all its markers are here):
         * - Document settings are document variables named "AMP_...": AMP_HideTitle, AMP_HideBody and
         *   AMP_ParaAsLinebreak hold booleans ("1", "true", "yes"); AMP_DateFormat holds one of the date
         *   samples convertDateFormat knows (it goes to the AMP control's DateFormat). A document with
         *   any "AMP_" variable is an AMP 1 document; the upgrade deletes them all.
         * - Each element is a bookmark whose range begins with its start tag in hidden text:
         *   <AMP>, <Section>, <SubSection>, <SubSubSection>, <Title>, <Body>; a section tag of any
         *   level may carry filter="A#B" (names joined by '#') and list="list number 2" (a list style
         *   of the built-in library's numbering group). These bookmarks go; those without such a tag are the user's own.
         * - Fields are unlinked to their results, and all hidden text is shown.
         */
        private const string AMP1_VAR_PREFIX = "AMP_";
        private const string AMP1_NAMESPACE = "http://www.welrevan.com/AMP.xsd";
        private static readonly Regex amp1Tag = new Regex("^<(\\w+)((?:\\s+\\w+=\"[^\"]*\")*)\\s*>");
        private static readonly Regex amp1Attr = new Regex("(\\w+)=\"([^\"]*)\"");

        public static bool isAMP1(Document d)
        {
            foreach (Variable v in d.Variables)
            {
                if (v.Name.StartsWith(AMP1_VAR_PREFIX))
                    return true;
            }
            return false;
        }

        private static string amp1ElementName(string amp1Name)
        {
            switch (amp1Name)
            {
                case "AMP": return "AMP";
                case "Section": return WordTools.ELEM_SECTION;
                case "SubSection": return WordTools.ELEM_SUBSECTION;
                case "SubSubSection": return WordTools.ELEM_SUBSUBSECTION;
                case "Title": return WordTools.ELEM_TITLE_FORMAT;
                case "Body": return WordTools.ELEM_BODY_FORMAT;
            }
            return null;
        }

        /** Turns the AMP 1 bookmarks of one story into content controls. */
        private bool upgradeStoryRange(Microsoft.Office.Interop.Word.Range storyRange)
        {
            RemoveFields(storyRange);

            // An AMP 1 bookmark may begin with the break that ends the line before it; that break
            // and a closing one stay outside the element. Outer elements come first, so each one
            // is tagged before the elements inside it.
            ArrayList marks = new ArrayList();
            ArrayList amp1Bookmarks = new ArrayList();
            progressDlg.bmProgress.Maximum = storyRange.Bookmarks.Count;
            progressDlg.bmProgress.Value = 0;
            foreach (Bookmark bm in storyRange.Bookmarks)
            {
                progressDlg.bmLabel.Text = bm.Name;
                progressDlg.bmProgress.Value += 1;
                progressDlg.Update();
                Microsoft.Office.Interop.Word.Range r = bm.Range.Duplicate;
                if (r.Start == r.End)
                    continue;
                r = adjustForFirstLineBreak(r);
                if (EndsWithLineBreak(r))
                {
                    object units = WdUnits.wdCharacter;
                    object num = -1;
                    r.MoveEnd(ref units, ref num);
                }
                Match m = amp1Tag.Match(r.Text);
                if (m.Success && amp1ElementName(m.Groups[1].Value) != null)
                {
                    marks.Add(r);
                    amp1Bookmarks.Add(bm);
                }
            }
            foreach (Bookmark bm in amp1Bookmarks)
                bm.Delete();
            marks.Sort(new RangeOrder());
            progressDlg.secProgress.Maximum = marks.Count;
            progressDlg.secProgress.Value = 0;

            ArrayList nodes = new ArrayList();
            ArrayList tagLengths = new ArrayList();
            ArrayList listStyles = new ArrayList();
            foreach (Microsoft.Office.Interop.Word.Range r in marks)
            {
                Match m = amp1Tag.Match(r.Text);
                string name = amp1ElementName(m.Groups[1].Value);
                object range = r;
                XMLNode node = storyRange.XMLNodes.Add(name, AMP1_NAMESPACE, ref range);
                string listStyle = "list number 1";
                foreach (Match a in amp1Attr.Matches(m.Groups[2].Value))
                {
                    if (a.Groups[1].Value == "filter")
                        WordTools.SetAttribute(node, WordTools.ATTR_FILTER, a.Groups[2].Value.Replace('#', WordTools.FILTER_DELIMITER));
                    else if (a.Groups[1].Value == "list")
                        listStyle = a.Groups[2].Value;
                }
                if (name.Contains(WordTools.ELEM_SECTION))
                    listStyles.Add(listStyle);
                nodes.Add(node);
                tagLengths.Add(m.Length);
            }

            // The start tags go from the last element back to the first, so no deletion moves a
            // tag still to be deleted.
            for (int i = nodes.Count - 1; i >= 0; i--)
            {
                XMLNode node = (XMLNode)nodes[i];
                progressDlg.secLabel.Text = node.BaseName;
                progressDlg.secProgress.Value += 1;
                progressDlg.Update();
                System.Windows.Forms.Application.DoEvents();
                Microsoft.Office.Interop.Word.Range tag = node.Range.Duplicate;
                tag.End = tag.Start + (int)tagLengths[i];
                tag.Text = "";
            }
            RemoveHiddenCharacters(storyRange);

            // A tag put at the very start of the story lies before the range's start.
            storyRange.WholeStory();
            if (!ThisAddIn.upgradeAMP2(storyRange))
                return false;

            // The sections' controls come in document order, as their list styles were collected.
            Hashtable sectionEnums = new Hashtable();
            foreach (ContentControl cc in storyRange.ContentControls)
            {
                if (cc.Tag.Contains(WordTools.ELEM_SECTION) && sectionEnums.Count < listStyles.Count)
                    sectionEnums[cc] = listStyles[sectionEnums.Count];
            }
            progressDlg.secPostProcess.Maximum = storyRange.ContentControls.Count + sectionEnums.Count;
            progressDlg.secPostProcess.Value = 0;
            RepairSectionTagFormat(storyRange);
            UpdateSectionFormatTagText(storyRange);
            AddSectionAndBodyEnumeration(storyRange, sectionEnums);
            return true;
        }

        /** Orders ranges by start, and the longer first where two start together. */
        private class RangeOrder : IComparer
        {
            public int Compare(object x, object y)
            {
                Microsoft.Office.Interop.Word.Range a = (Microsoft.Office.Interop.Word.Range)x;
                Microsoft.Office.Interop.Word.Range b = (Microsoft.Office.Interop.Word.Range)y;
                return a.Start != b.Start ? a.Start.CompareTo(b.Start) : b.End.CompareTo(a.End);
            }
        }

        /** Moves the AMP 1 document settings onto the AMP control. */
        private void ConvertGlobalSettings()
        {
            ContentControl amp = WordTools.GetMainDocumentAmpControl();
            foreach (Variable v in doc.Variables)
            {
                if (v.Name == "AMP_HideTitle")
                    WordTools.SetAttribute(amp, WordTools.ATTR_HIDETITLE, Convert.ToString(getVariableValueAsBoolean(v)));
                else if (v.Name == "AMP_HideBody")
                    WordTools.SetAttribute(amp, WordTools.ATTR_HIDEBODY, Convert.ToString(getVariableValueAsBoolean(v)));
                else if (v.Name == "AMP_ParaAsLinebreak")
                    WordTools.SetAttribute(amp, WordTools.ATTR_PARA_AS_LINEBREAK, Convert.ToString(getVariableValueAsBoolean(v)));
                else if (v.Name == "AMP_DateFormat")
                    WordTools.SetAttribute(amp, "DateFormat", convertDateFormat(v.Value));
            }
        }

        /** Deletes the AMP 1 variables, so the document no longer reads as AMP 1. */
        private void RemoveVariables()
        {
            ArrayList amp1Variables = new ArrayList();
            foreach (Variable v in doc.Variables)
            {
                if (v.Name.StartsWith(AMP1_VAR_PREFIX))
                    amp1Variables.Add(v);
            }
            foreach (Variable v in amp1Variables)
                v.Delete();
        }
    }
}
