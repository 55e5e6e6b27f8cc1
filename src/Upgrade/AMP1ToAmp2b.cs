/*
 * Upgrades an AMP 1.x Word document to the newer format, driven by upgrade(). After the user
 * confirms, upgrade() resets a progress dialog, saves the window's hidden-text and show-all flags
 * and turns both on, adds the schema, and hands each non-blank story range to upgradeStoryRange.
 * It then runs ConvertGlobalSettings and RemoveVariables and restores the view flags. The helpers
 * work on content controls: they put line breaks around section tags, write labels into title and
 * body format controls, insert numbering snippets, unlink fields and unhide text. The errors
 * counter, the saved view flags and the progress dialog are shared across these steps, and
 * RestoreHiddenOptions depends on SaveHiddenOptionsAndTurnHiddenOn having run first.
 */
using System;
using System.Data;
using System.Windows.Forms;
using AMP.DocumentModel;
using Microsoft.Office.Interop.Word;
using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.Upgrade
{
    partial class Amp1ToAmp2b
    {
        /// <summary>
        /// Type.Missing is the placeholder passed to Word interop calls for optional arguments that
        /// are left out.
        /// </summary>
        public static object missing_ = System.Type.Missing;

        /// <summary>
        /// Reset at the start of each upgrade() call, then incremented for each story that throws
        /// and each enumeration snippet that cannot be inserted.
        /// </summary>
        private int errors;
        public int Errors { get { return errors; } }

        private Document doc;
        /// <summary>
        /// oldHidden and oldAll hold the view flags as they were before the upgrade; they only have
        /// meaning once SaveHiddenOptionsAndTurnHiddenOn has run.
        /// </summary>
        private bool oldHidden;
        private bool oldAll;

        private ProgressDlg progressDlg = new ProgressDlg();
        private ErrorCheckerWaitDlg checkWait = new ErrorCheckerWaitDlg();

        public Amp1ToAmp2b(Document amp1Doc)
        {
            this.doc = amp1Doc;
        }

        /** Upgrades an AMP 1.x document to 2.0 */
        public bool upgrade()
        {
            // Resetting the count before the prompt means Errors reads 0 when the user declines.
            errors = 0;
            if (MessageBox.Show("Do you want to upgrade the document to latest format of AMP?", "Old Template Version detected", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                return false;

            System.Windows.Forms.Application.DoEvents();
            int errorCount = 0;
            System.Windows.Forms.Application.DoEvents();

            if (errorCount > 0)
            {
                System.Windows.Forms.Application.DoEvents();
                if (MessageBox.Show("The AMP1 Template contains broken bookmarks (hidden bookmarks, interleaced bookmarks and/or bookmarks with same start/stop position). Therefore the upgrade will probably show some errors. You can still try to upgrade and than fix the problems by hand\n\n Do you still want to upgrade?", "Old Template Version detected", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                    return false;
            }

            // The story bar gets one step per story range; the guard inside the loop keeps Value
            // from passing Maximum, which a ProgressBar would reject with an exception.
            progressDlg.storyProgress.Maximum = doc.StoryRanges.Count;
            progressDlg.storyProgress.Value = 0;
            progressDlg.bmProgress.Value = 0;
            progressDlg.secProgress.Value = 0;
            progressDlg.secPostProcess.Value = 0;
            progressDlg.storyLabel.Text = "";
            progressDlg.bmLabel.Text = "";
            progressDlg.secLabel.Text = "";
            progressDlg.postLabel.Text = "";
            progressDlg.Show();

            SaveHiddenOptionsAndTurnHiddenOn();
            WordTools.AddSchema();

            foreach (Microsoft.Office.Interop.Word.Range r in doc.StoryRanges)
            {
                progressDlg.storyLabel.Text = r.StoryType.ToString();
                if (progressDlg.storyProgress.Value < progressDlg.storyProgress.Maximum)
                    progressDlg.storyProgress.Value += 1;
                progressDlg.Update();
                System.Windows.Forms.Application.DoEvents();
                try
                {
                    // Stories with fewer than two characters after trimming are skipped, so a
                    // header that holds only "\r" (trimmed length 0) is never processed.
                    if (r.Text.Trim().Length > 1)
                    {
                        // A false result ends the whole upgrade, but changes already made to
                        // earlier stories stay in the document.
                        if (!upgradeStoryRange(r))
                        {
                            progressDlg.Close();
                            RestoreHiddenOptions();
                            return false;
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception in one story is counted; OK moves on to the next story and
                    // Cancel stops the upgrade with the view flags restored.
                    errors++;
                    if (MessageBox.Show(e.Message, "Conversion Error", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                    {
                        progressDlg.Close();
                        RestoreHiddenOptions();
                        return false;
                    }
                }
            }
            // The bar is filled at the end even if some stories were skipped.
            progressDlg.storyProgress.Value = progressDlg.storyProgress.Maximum;
            ConvertGlobalSettings();
            RemoveVariables();
            // The view options are restored from the values saved before the loop, as they are
            // when the upgrade stops early.
            RestoreHiddenOptions();
            progressDlg.Close();

            return true;
        }

        /** If the range starts with a line break, the line break is cut off. This is
         *  necessary, because otherwise the first line break also finishes the prev.
         *  headline.
         */
        private Microsoft.Office.Interop.Word.Range adjustForFirstLineBreak(
            Microsoft.Office.Interop.Word.Range r)
        {
            // MoveEnd then MoveStart by one character shifts the range one place to the right
            // without changing its length, so 10..15 with text "\rabcd" becomes 11..16. An empty
            // range would fail on the Text[0] check.
            if (StartsWithLineBreak(r))
            {
                object units = Microsoft.Office.Interop.Word.WdUnits.wdCharacter;
                object num = 1;
                r.MoveEnd(ref units, ref num);
                r.MoveStart(ref units, ref num);
            }
            return r;
        }

        private void RepairSectionTagFormat(Microsoft.Office.Interop.Word.Range storyRange)
        {
            // Each tag name gets its own full pass over every content control in the story.
            RepairSectionTagFormat(storyRange, WordTools.ELEM_SUBSUBSECTION);
            RepairSectionTagFormat(storyRange, WordTools.ELEM_SECTION);
            RepairSectionTagFormat(storyRange, WordTools.ELEM_SUBSECTION);
        }

        private void RepairSectionTagFormat(Microsoft.Office.Interop.Word.Range storyRange, string elementName)
        {
            foreach (Microsoft.Office.Interop.Word.ContentControl cc in storyRange.ContentControls)
            {
                if (cc.Tag == elementName)
                {
                    // Moves happen on a duplicate so the control's own range is left alone. For a
                    // control spanning 100..120, r becomes 99..121 for the check before. If
                    // nothing was inserted, the -2 move then leaves 99..119 for the check after.
                    // If a break was inserted, InsertBefore widens r to include it, so 99..122
                    // becomes 99..120.
                    Microsoft.Office.Interop.Word.Range r = cc.Range.Duplicate;
                    {
                        object char_ = Microsoft.Office.Interop.Word.WdUnits.wdCharacter;
                        object num = -1;
                        r.MoveStart(ref char_, ref num);
                        num = 1;
                        r.MoveEnd(ref char_, ref num);
                        InsertCrBeforeIfNeeded(r);
                        num = -2;
                        r.MoveEnd(ref char_, ref num);
                        InsertCrAfterIfNeeded(r);
                    }
                }
            }
        }

        private bool StartsWithLineBreak(Microsoft.Office.Interop.Word.Range r1)
        {
            // Only the first character is tested; both the paragraph mark '\r' and '\n' count as a
            // break.
            return (r1.Text[0] == '\r' || r1.Text[0] == '\n');
        }

        private bool EndsWithLineBreak(Microsoft.Office.Interop.Word.Range r1)
        {
            return (r1.Text[r1.Text.Length - 1] == '\r' ||
                    r1.Text[r1.Text.Length - 1] == '\n');
        }

        private void InsertCrBeforeIfNeeded(Microsoft.Office.Interop.Word.Range r1)
        {
            // r2 starts one character earlier, so the break is skipped when either the range's
            // first character or the one before it is already a break.
            Microsoft.Office.Interop.Word.Range r2 = r1.Duplicate;
            object units = Microsoft.Office.Interop.Word.WdUnits.wdCharacter;
            object num = -1;
            r2.MoveStart(ref units, ref num);

            if (!StartsWithLineBreak(r1) && !StartsWithLineBreak(r2))
            {
                // InsertBefore widens r1 to include the new character, which the caller's later
                // MoveEnd counts on.
                r1.InsertBefore("\n");
            }
        }

        private void InsertCrAfterIfNeeded(Microsoft.Office.Interop.Word.Range r1)
        {
            Microsoft.Office.Interop.Word.Range r2 = r1.Duplicate;
            object units = Microsoft.Office.Interop.Word.WdUnits.wdCharacter;
            object num = +1;
            r2.MoveEnd(ref units, ref num);

            // The check looks one character past the range as well, so no break is added when one
            // already follows it.
            if (!EndsWithLineBreak(r1) && !EndsWithLineBreak(r2))
            {
                r1.InsertAfter("\n");
            }

        }

        /// <summary>
        /// For each title or body format control, reads the filter settings from its parent control
        /// and overwrites the control's text with a readable label. With no filter the label is
        /// "[No Filter]". A body format with plain filters "A" and "B" gets "Content of A; B". The
        /// post-process bar advances once per content control visited, whatever its tag.
        /// </summary>
        private void UpdateSectionFormatTagText(Microsoft.Office.Interop.Word.Range storyRange)
        {
            foreach (Microsoft.Office.Interop.Word.ContentControl cc in storyRange.ContentControls)
            {
                if (progressDlg.secPostProcess.Value < progressDlg.secPostProcess.Maximum)
                    progressDlg.secPostProcess.Value += 1;
                progressDlg.Update();
                progressDlg.secLabel.Text = cc.Tag;

            if (cc.Tag == WordTools.ELEM_TITLE_FORMAT || cc.Tag == WordTools.ELEM_BODY_FORMAT)
                {
                    // When the attribute is missing, the default "False" makes this false; a
                    // stored value that is neither true nor false text makes Convert.ToBoolean
                    // throw FormatException.
                    bool isCodeFilter = System.Convert.ToBoolean(WordTools.GetAttribute(
                        cc.ParentContentControl, WordTools.ATTR_FILTER_IS_CODE, false.ToString()));
                    string[] filternames = WordTools.GetFilter(cc.ParentContentControl, isCodeFilter, false);
                    string t = "";
                    // An empty first name counts as no filter even if later names are present.
                    if (filternames.Length == 0 || filternames[0] == "")
                    {
                        t = "[No Filter]";
                    }
                    else if (isCodeFilter)
                    {
                        for (int i = 0; i < filternames.Length; i++)
                        {
                            if (i > 0)
                                t += "; ";
                            // Code filters are shown by the title looked up in WrittenFormCache
                            // under "LOCAL" rather than by their raw names.
                            t += WrittenFormCache.getStructuredTitle("LOCAL",
                                filternames[i].ToString());
                        }
                    }
                    else
                    {
                        for (int i = 0; i < filternames.Length; i++)
                        {
                            if (i > 0)
                                t += "; ";
                            t += filternames[i].ToString();
                        }
                    }
                    if (cc.Tag == WordTools.ELEM_BODY_FORMAT)
                        t = "Content of " + t;
                    // Setting Text replaces the whole content of the control with the label.
                    cc.Range.Text = t;
                }
            } 
        }

        /// <summary>
        /// sectionEnums maps section content controls to numbering style names. A control is
        /// skipped when its style is "list number 1" or when it already has an enumeration-format
        /// child. Otherwise the style's WordML snippet is inserted and the new child takes the font
        /// of the body format child.
        /// </summary>
        private void AddSectionAndBodyEnumeration(
            Microsoft.Office.Interop.Word.Range storyRange,
            System.Collections.Hashtable sectionEnums)
        {
            foreach (Microsoft.Office.Interop.Word.ContentControl cc in sectionEnums.Keys)
            {
                if (progressDlg.secPostProcess.Value < progressDlg.secPostProcess.Maximum)
                    progressDlg.secPostProcess.Value += 1;
                progressDlg.postLabel.Text = "Section ";
                progressDlg.Update();
                System.Windows.Forms.Application.DoEvents();
                string enumStyle = sectionEnums[cc].ToString();
                if (enumStyle != "list number 1")
                {
                    // already exist?
                    Microsoft.Office.Interop.Word.ContentControl l =
                        WordTools.GetChild(cc, WordTools.ELEM_ENUMERATIONFORMAT);
                    if (l == null)
                    {
                        // insert before bookmarkFormat, bodyFormat, titleFormat
                        // whatever comes first
                        Microsoft.Office.Interop.Word.Range cursorPos = GetInsertPosition(cc,
                            new string[] { WordTools.ELEM_BOOKMARKFORMAT,
                                WordTools.ELEM_BODY_FORMAT, WordTools.ELEM_TITLE_FORMAT });
                        cursorPos.Select();
                        if (cc.Tag == WordTools.ELEM_SUBSECTION)
                        {
                            cursorPos.Select();
                        }
                        object missing = System.Type.Missing;
                        try
                        {
                            //insert and bind to tags
                            string wordML = WordTools.GetTemplate(WordTools.WELREVAN_LIB,
                                WordTools.WELREVAN_LIB_NUMBERING,
                                enumStyle).WordML;
                            WordTools.InsertXML(cursorPos, wordML);
                            // The child is looked up again after the insert. Any exception in this
                            // block, including a null child or a failed template lookup, is
                            // counted and reported as a missing snippet.
                            l = WordTools.GetChild(cc, WordTools.ELEM_ENUMERATIONFORMAT);
                            Microsoft.Office.Interop.Word.ContentControl bodycc =
                                WordTools.GetChild(cc, WordTools.ELEM_BODY_FORMAT);
                            if (bodycc != null)
                                l.Range.Font = bodycc.Range.Font;
                        }
                        catch (Exception ex)
                        {
                            errors++;
                            MessageBox.Show("Couldn't find enumeration snippet for " + enumStyle);
                        }
                    }

                }
            }
            progressDlg.secPostProcess.Value = progressDlg.secPostProcess.Maximum;
        }

        private void RemoveFields(Microsoft.Office.Interop.Word.Range storyRange)
        {
            // Fields are 1-based, and Count is read again on each pass because each Unlink
            // replaces a field with its result text and takes it out of the collection.
            while ( storyRange.Fields.Count > 0 )
            {
                storyRange.Fields[1].Unlink();
            }
        }

        private void RemoveHiddenCharacters(Microsoft.Office.Interop.Word.Range storyRange)
        {
            // Word's interop uses 0 for false, so this unhides every character in the range.
            storyRange.Font.Hidden = 0;
        }

        /** Returns an empty insert position range, marking the starting position
         * at the end of the first element found in searchElements. If none is
         * found, a range of the empty elements position is returned. */
        private Microsoft.Office.Interop.Word.Range GetInsertPosition(
            Microsoft.Office.Interop.Word.ContentControl node_,
            string[] searchElements)
        {
            // When a listed child exists, the insert point is collapsed to one character past its
            // range end; a child spanning 50..60 gives 61..61. Otherwise the parent's range
            // collapses to its start, so 40..90 gives 40..40.
            object unit = WdUnits.wdCharacter;
            object count = 1;
            foreach (string s in searchElements)
            {
                Microsoft.Office.Interop.Word.ContentControl cc = WordTools.GetChild(node_, s);
                if (cc != null)
                {
                    Microsoft.Office.Interop.Word.Range r = cc.Range;

                    r.MoveEnd(ref unit, ref count);
                    r.Start = r.End;
                    return r;
                }
            }
            // Otherwise set it to the end of the
            // open tag of the element we were passed
            Microsoft.Office.Interop.Word.Range r2 = node_.Range;
            r2.End = r2.Start;
            return r2;
        }

        private string convertDateFormat(string amp1Format)
        {
            // Each known sample string is mapped to a .NET custom date format. Any other input
            // only has its "%" signs removed, so "%d.%M" becomes "d.M".
            if (amp1Format == "3/14/2001") { return "M/d/yyyy"; }
            else if (amp1Format == "Wednesday, March 14, 2001") { return "dddd, MMMM d, yyyy"; }
            else if (amp1Format == "3/14") { return "M/d"; }
            else if (amp1Format == "3/14/01") { return "M/d/yy"; }
            else if (amp1Format == "14-Mar") { return "dd-MMM"; }
            else if (amp1Format == "14-Mar-01") { return "dd-MMM-yy"; }
            else if (amp1Format == "Mar-01") { return "MMM-yy"; }
            else if (amp1Format == "March-01") { return "MMMM-yy"; }
            else if (amp1Format == "March 14, 2001") { return "MMMM d, yyyy"; }
            else if (amp1Format == "3/14/01 1:30 PM") { return "M/d/yyyy h:mm tt"; }
            else if (amp1Format == "3/14/01 13:30") { return "M/d/yyyy H:mm"; }
            else if (amp1Format == "M") { return "M"; }
            else if (amp1Format == "M-01") { return "M-yy"; }
            else if (amp1Format == "14-Mar-2001") { return "dd-MMM-yyyy"; }
            else { return amp1Format.Replace("%", ""); }
        }

        private bool getVariableValueAsBoolean(Variable var)
        {
            // "1" must match exactly, while "true" and "yes" match in any case; every other value,
            // such as "0" or "on", is false.
            return (var.Value == "1" || var.Value.ToLower()  == "true" || var.Value.ToLower() == "yes");
        }

        private void SaveHiddenOptionsAndTurnHiddenOn()
        {
            // Both flags are read before either is changed, so RestoreHiddenOptions can put back
            // exactly what the user had.
            oldHidden = WordTools.GetActiveWindow().View.ShowHiddenText;
            oldAll = WordTools.GetActiveWindow().View.ShowAll;
            WordTools.GetActiveWindow().View.ShowHiddenText = true;
            WordTools.GetActiveWindow().View.ShowAll = true;

        }

        /// <summary>
        /// Called on every exit path of upgrade() after the flags were saved, including both early
        /// stops inside the story loop.
        /// </summary>
        private void RestoreHiddenOptions()
        {
            WordTools.GetActiveWindow().View.ShowHiddenText = oldHidden;
            WordTools.GetActiveWindow().View.ShowAll = oldAll;
        }
    }
}
