/*
 * Builds a small template for each test, runs the add-in's quality checker on it and compares the
 * messages in the checker pane's grid with what each rule should report. Open writes the WordML
 * with the AMP element's attributes and any document variables, after disposing the previous
 * fixture; xUnit calls Dispose on the last one when the test ends. Check starts the checker, pumps
 * messages until the pane's status label reads Found, then reads the grid's second column. Some
 * tests reach the checker's private thread field, its timer handler and the vocabulary cache by
 * reflection, to control when things happen and what is known at the start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AMP.DocumentModel;
using AMP.WordDocumentTools;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace AMP.Tests
{
    /// <summary>
    /// The quality checker: ThisAddIn.runErrorChecker on a template the test builds, read back from the
    /// Quality checker pane.
    /// </summary>
    [Collection("AddIn")]
    public class CheckerTests : IDisposable
    {
        /// <summary>
        /// WordprocessingML namespace, bound to the w: prefix on the document element that Open
        /// writes.
        /// </summary>
        private const string W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        /// <summary>
        /// The add-in running for the current test; null before the first Open and after Dispose.
        /// </summary>
        private AddInFixture m_fixture;

        /// <summary>
        /// Open also calls this before each new fixture, so one test can check several templates in
        /// turn; setting the field to null makes a second call do nothing.
        /// </summary>
        public void Dispose()
        {
            if (m_fixture != null)
                m_fixture.Dispose();
            m_fixture = null;
        }

        // A content control with its attribute set
        private static string C(string tag, string attributes, string content)
        {
            // The attributes go into the placeholder's docPart value, which is quoted with
            // apostrophes so that the double quotes in the attribute string need no escaping; an
            // apostrophe inside a value must then be written as &apos;, as the apostrophe test
            // does.
            return "<w:sdt><w:sdtPr><w:tag w:val=\"" + tag + "\"/><w:placeholder><w:docPart w:val='" + attributes
                + "'/></w:placeholder></w:sdtPr><w:sdtContent>" + content + "</w:sdtContent></w:sdt>";
        }

        private static string Section(string tag, string filter, bool isCode, string content)
        {
            // bool.ToString writes isCode as True or False. Every section built here gets a
            // TitleFormat holding Title, so it never trips the missing title or body rule; content
            // goes after that title.
            return C(tag, "Filter=\"" + filter + "\" FilterIsCode=\"" + isCode + "\"",
                C("TitleFormat", "", AddInFixture.P("Title")) + content);
        }

        private static string Unfiltered()
        {
            // A root section with an empty filter and a title: the smallest valid section, which
            // most tests start from so that only the mistakes they add are reported.
            return Section("Section", "", false, "");
        }

        private void Open(string ampAttributes, string content, string variables = "")
        {
            Dispose();
            // Variables go into w:docVars after the body, for example the document model used by
            // the coded filter test.
            m_fixture = new AddInFixture("<w:document xmlns:w=\"" + W + "\"><w:body>" + C("AMP", ampAttributes, content)
                + "</w:body><w:docVars>" + variables + "</w:docVars></w:document>");
        }

        private static Label StatusLabel(Control pane)
        {
            // A missing pane gives an empty label, so Check's wait keeps polling instead of
            // failing on null; otherwise the first label found depth first under the pane is taken
            // as the status line.
            return pane == null ? new Label() : AddInFixture.Find<Label>(pane, l => true);
        }

        private DataGridView Grid()
        {
            // Each row holds one message in cell 1, which Check and ChoosingRowSelects read.
            return AddInFixture.Find<DataGridView>(m_fixture.AddIn.getErrorControl(), g => true);
        }

        // Runs the check and returns the listed messages, none when the pane stays hidden.
        private List<string> Check()
        {
            m_fixture.AddIn.runErrorChecker();
            // When the check finds nothing, the pane stays hidden and the label never reads Found,
            // so this wait runs its full 4 s before Check returns.
            AddInFixture.Until(() => StatusLabel(m_fixture.AddIn.getErrorControl()).Text.StartsWith("Found"), 4000);
            // Read after the wait: a pane that never opened yields no messages.
            if (m_fixture.AddIn.getErrorControl() == null)
                return new List<string>();
            return Grid().Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value).ToList();
        }

        private bool ChoosingRowSelects(string message, Word.ContentControl ctrl)
        {
            DataGridView grid = Grid();
            // First throws when no message starts with the prefix, which fails the test.
            DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().First(r => ((string)r.Cells[1].Value).StartsWith(message));
            // Making the row the current cell is what a user's click would do; the result then
            // depends on the pane moving Word's selection into the reported control.
            grid.CurrentCell = row.Cells[1];
            Word.Range sel = WordTools.GetActiveWindow().Selection.Range;
            return sel.Start >= ctrl.Range.Start && sel.End <= ctrl.Range.End;
        }

        [Fact]
        public void TheCheckerListsTheMistakesSelectsTheirControlsAndHidesWhenMended()
        {
            // Three mistakes: a second section with a filter but no TitleFormat or BodyFormat,
            // that filter written as text, and an XPath element with an empty XPath.
            Open("SectionOrdering=\"Template\" HideBody=\"False\"", Unfiltered()
                + C("Section", "Filter=\"Allergies\" FilterIsCode=\"False\"", AddInFixture.P("no title"))
                + C("XPath", "XPath=\"\"", AddInFixture.P("value")));

            List<string> messages = Check();

            Assert.Equal(new string[] {
                "Section must have Body or Title defined",
                "You have a section filter that is based on the written text (allergies) and not the section code - it is recommended to use section filter based on the code system",
                "XPath is not defined" },
                messages);
            Assert.True(m_fixture.AddIn.HasErrorCheckerTaskPane());
            // The status line counts two errors and one potential problem, so the text-filter
            // message is the warning here, as it is in the apostrophe test.
            Assert.Equal("Found 2 errors and 1 potential problems", StatusLabel(m_fixture.AddIn.getErrorControl()).Text);
            Assert.True(ChoosingRowSelects("XPath is not", m_fixture.Control("XPath")));
            // Index 1 skips the unfiltered section, which is the first Section control.
            Assert.True(ChoosingRowSelects("Section must", m_fixture.Control("Section", 1)));

            WordTools.SetAttribute(m_fixture.Control("XPath"), WordTools.ATTR_XPATH, "/ClinicalDocument/title");
            // Delete(true) also removes the section's contents, and the text-filter warning goes
            // with it, since it belonged to that section.
            m_fixture.Control("Section", 1).Delete(true);
            Assert.Empty(Check());
            // The pane hides again once a check finds nothing.
            Assert.False(m_fixture.AddIn.HasErrorCheckerTaskPane());
        }

        [Fact]
        public void AnEditWhileACheckIsRunningIsCheckedOnceThatCheckEnds()
        {
            // One error, so that the first check has a pane to show.
            Open("", Unfiltered() + C("Section", "Filter=\"Allergies\" FilterIsCode=\"False\"", AddInFixture.P("no title")));
            m_fixture.AddIn.runErrorChecker();
            // errorThread_ holds the static checker, and its checkThread field is set once a check
            // is under way, so the loop below pumps messages only until then.
            object checker = typeof(ThisAddIn).GetField("errorThread_", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            FieldInfo thread = checker.GetType().GetField("checkThread", BindingFlags.NonPublic | BindingFlags.Instance);
            // Messages are handled only until the check starts: it then waits for this thread to show its pane
            // while the mistake is mended and the timer fires again.
            System.Diagnostics.Stopwatch w = System.Diagnostics.Stopwatch.StartNew();
            while (thread.GetValue(checker) == null && w.ElapsedMilliseconds < 4000)
            {
                Application.DoEvents();
            }
            // Sleeping without pumping keeps the running check from showing its pane while the
            // template is changed.
            System.Threading.Thread.Sleep(300);
            m_fixture.Control("Section", 1).Delete(true);
            m_fixture.AddIn.runErrorChecker();
            // Calling the Tick handler directly, with a null sender, does what the timer would do,
            // because no messages are pumped that would let the timer fire.
            checker.GetType().GetMethod("startErrorCheckTimer_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(checker, new object[] { null, EventArgs.Empty });

            // The running check shows what it found, then the mended template is checked.
            AddInFixture.Until(() => m_fixture.AddIn.HasErrorCheckerTaskPane(), 3000);
            // The first wait sees the pane of the running check; this one waits for the queued
            // check of the mended template to hide it again, which the assertion then requires.
            AddInFixture.Until(() => !m_fixture.AddIn.HasErrorCheckerTaskPane(), 5000);
            Assert.False(m_fixture.AddIn.HasErrorCheckerTaskPane());
        }

        [Fact]
        public void ASchemaErrorNamesItsElementAndChoosingItSelectsTheControl()
        {
            // A SubSubSection placed directly in a Section, with no SubSection between them, gives
            // the schema message; the AMP element sets grouping with titles shown.
            Open("SectionOrdering=\"Grouping\" HideBody=\"True\" HideTitle=\"False\"", Unfiltered()
                + Section("Section", "Allergies", false, C("SubSubSection", "", C("BodyFormat", "", AddInFixture.P("Content")))));

            List<string> messages = Check();

            // Exactly one message starts with element, and it is the first row, naming the element
            // before a colon.
            Assert.Single(messages, m => m.StartsWith("element "));
            Assert.StartsWith("element SubSubSection: ", messages[0]);
            Assert.True(ChoosingRowSelects("element SubSubSection", m_fixture.Control("SubSubSection")));
        }

        [Fact]
        public void SectionsNeedTitleOrBodyAndDistinctFilters()
        {
            // Root filters: empty twice (the second section also lacks a title),
            // Allergies|Problems, and allergies. Allergies clashes with allergies across the pipe
            // split and across case, and the expected message shows it in lower case. Inside
            // allergies, two unfiltered subsections share the empty filter, and the Notes
            // subsection has no title or body yet holds a Name, which the last expected message
            // reports with its enclosing section's filter.
            Open("", Unfiltered()
                + C("Section", "Filter=\"\" FilterIsCode=\"False\"", AddInFixture.P("nothing"))
                + Section("Section", "Allergies|Problems", false, "")
                + Section("Section", "allergies", false, Section("SubSection", "", false, "") + Section("SubSection", "", false, "")
                    + C("SubSection", "Filter=\"Notes\" FilterIsCode=\"False\"", C("Name", "", C("FirstNameFormat", "", AddInFixture.P("First"))))));

            List<string> messages = Check();

            Assert.Contains("Section must have Body or Title defined", messages);
            Assert.Contains("Found duplicate section filter ()", messages);
            Assert.Contains("Found duplicate section filter (allergies)", messages);
            Assert.Contains("Duplicate filter () found in subsection", messages);
            Assert.Contains("Subsection must have Title or Body defined", messages);
            Assert.Contains("If no title and not body is defined, no other content is allowed since it will hide the content of that section (allergies)", messages);
        }

        [Fact]
        public void AFilterByTextIsAWarningAndAnApostropheInItAnError()
        {
            // &apos; decodes to an apostrophe inside the apostrophe-quoted docPart value, so the
            // filter is Patient's history.
            Open("", Unfiltered() + Section("Section", "Patient&apos;s history", false, ""));

            List<string> messages = Check();

            // Grid order is the text-filter warning, then the apostrophe error; the status line
            // counts one of each.
            Assert.Equal(new string[] {
                "You have a section filter that is based on the written text (patient's history) and not the section code - it is recommended to use section filter based on the code system",
                "Use of apostrophes in section title filters is illegal. Please use a section code if the title contains an apostrophe." },
                messages);
            Assert.Equal("Found 1 errors and 1 potential problems", StatusLabel(m_fixture.AddIn.getErrorControl()).Text);
        }

        [Fact]
        public void GroupingNeedsFilteredAndUnfilteredRootSections()
        {
            string grouping = "SectionOrdering=\"Grouping\"";
            // Grouping with only a filtered root section lacks the unfiltered section that
            // grouping needs.
            Open(grouping, Section("Section", "Allergies", false, ""));
            Assert.Contains("You have no section and/or subsections without filters defined - this is required if section grouping is selected", Check());

            // Only an unfiltered section: the single message asks for both kinds at the root.
            Open(grouping, Unfiltered());
            Assert.Equal(new string[] { "section grouping requires that you have filtered and unfiltered sections at the root level." }, Check());

            // Template ordering gives a milder message for the same missing unfiltered section.
            Open("SectionOrdering=\"Template\"", Section("Section", "Allergies", false, ""));
            Assert.Contains("You have no section and/or subsections without filters defined - this might result in the omission of sections in the final document", Check());
        }

        [Fact]
        public void ACodedFilterTheAttachedDocumentModelDoesNotAllowIsAWarning()
        {
            // The 29545-1 section sits inside the 11450-4 section. The model variable names
            // 11450-4 and 10160-0 but neither 29545-1 nor 8716-3, and only those two are reported,
            // with the display name from the second variable; unfiltered subsections have no code
            // to check.
            Open("", Unfiltered()
                + Section("Section", "11450-4", true, Section("SubSection", "", false, "")
                    + Section("SubSection", "10160-0", true, Section("SubSubSection", "8716-3", true, "") + Section("SubSubSection", "", false, ""))
                + Section("Section", "29545-1", true, "")),
                "<w:docVar w:name=\"mm_documentModel\" w:val=\"11450-4 11450-4|10160-0\"/><w:docVar w:name=\"" + WordTools.WORDVAR_DM_DISPNAME + "\" w:val=\"Discharge\"/>");

            List<string> messages = Check();

            Assert.Contains("The filter (29545-1) is not allowed based on the Document Model (Discharge) you selected.", messages);
            Assert.Contains("The filter (8716-3) is not allowed based on the Document Model (Discharge) you selected.", messages);
            Assert.DoesNotContain(messages, m => m.Contains("(11450-4) is not allowed") || m.Contains("(10160-0) is not allowed"));
            // With a model attached, the warning about codes without a DocumentModel is not given.
            Assert.DoesNotContain(messages, m => m.StartsWith("You are using the filters with codes"));
        }

        [Fact]
        public void AnUnknownCodeIsAWarningAndCodesWithoutDocumentModelOneMore()
        {
            // The finally block undoes this, so later tests run without the test server data and
            // the vocabulary folder.
            AddInFixture.Connect();
            try
            {
                // As at a new start, no code is known yet, and only the checker's pane will open.
                foreach (FieldInfo cache in typeof(WrittenFormCache).GetFields(BindingFlags.NonPublic | BindingFlags.Static).Where(c => c.FieldType == typeof(Hashtable)))
                    ((Hashtable)cache.GetValue(null))?.Clear();
                // Every static Hashtable in WrittenFormCache was cleared just above (null ones
                // skipped), so codes learned in earlier tests cannot answer the lookups.
                Open("", Unfiltered() + Section("Section", "10164-2", true, "") + Section("Section", "99999-9", true, ""));
                // The start downloads the vocabulary and loads it in the background.
                AddInFixture.Until(() => WrittenFormCache.hasStructuredTitle("LOCAL", "10164-2"), 10000);

                // Waiting first until 10164-2 is known means the check runs on a loaded
                // vocabulary: that code passes, 99999-9 is reported as unknown, and with no model
                // variable the warning about codes without a DocumentModel follows.
                List<string> messages = Check();

                Assert.Equal(new string[] {
                    "The code for the filter (99999-9) couldn't be found in the list of known codes.",
                    "You are using the filters with codes but don't have a DocumentModel attached to the Document. This is legal, but it can't be verified if that code is in the allowable sections." },
                    messages);
            }
            finally
            {
                AddInFixture.Disconnect();
            }
        }

        [Fact]
        public void AnXPathMustBeGivenWithoutQuotesAndValid()
        {
            // In document order: XPath a, Conditional b, XPath c, Conditional d; the first XPath
            // is given no XPath attribute.
            Open("", Unfiltered() + C("XPath", "", AddInFixture.P("a")) + C("Conditional", "", AddInFixture.P("b")) + C("XPath", "", AddInFixture.P("c")) + C("Conditional", "", AddInFixture.P("d")));
            // Double quotes inside the expression.
            WordTools.SetAttribute(m_fixture.Control("XPath", 1), WordTools.ATTR_XPATH, "/a[@b=\"c\"]");
            // An unclosed predicate.
            WordTools.SetAttribute(m_fixture.Control("Conditional"), WordTools.ATTR_XPATH, "/a[");
            // Single quotes, which pass.
            WordTools.SetAttribute(m_fixture.Control("Conditional", 1), WordTools.ATTR_XPATH, "/a[@b='c']");

            List<string> messages = Check();

            // Here the messages follow the controls' order: not defined, illegal, then the
            // double-quote message; the fourth control adds none.
            Assert.Equal(3, messages.Count);
            Assert.Equal("XPath is not defined", messages[0]);
            Assert.StartsWith("XPath illegal:", messages[1]);
            Assert.Equal("the \" is not supported for XPath.", messages[2]);
        }
    }
}
