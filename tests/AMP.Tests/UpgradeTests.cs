/*
 * These tests open old-format documents and check how the add-in upgrades them. The bodies are
 * WordprocessingML strings built with P, R and Amp1, and Open wraps them in a w:document, creates
 * the fixture and answers every dialog that appears along the way. Each test then inspects the
 * resulting content controls, attributes, fields, bookmarks and document variables. m_fixture is
 * set inside Open's callback and released by Dispose, which xUnit calls after every test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AMP.WordDocumentTools;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace AMP.Tests
{
    /// <summary>
    /// Upgrades of old documents on open: AMP 1 documents, XML-tagged documents and the old '#'
    /// filter separator, with the add-in started on the Word stand-in.
    /// </summary>
    [Collection("AddIn")]
    public class UpgradeTests : IDisposable
    {
        /// <summary>
        /// W is bound to the w prefix; NS is bound to the ns0 prefix used by the XML-tagged
        /// document test.
        /// </summary>
        private const string W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        private const string NS = "http://www.welrevan.com/AMP.xsd";
        /// <summary>
        /// Stays null if the fixture constructor throws, and is nulled by a test that disposes it
        /// early, which is why Dispose checks for null.
        /// </summary>
        private AddInFixture m_fixture;

        public void Dispose()
        {
            if (m_fixture != null)
                m_fixture.Dispose();
        }

        private static string P(string content)
        {
            return "<w:p>" + content + "</w:p>";
        }

        private static string R(string text)
        {
            // SecurityElement.Escape turns &, <, >, quotes and apostrophes into entities so the
            // text can't break the markup; xml:space="preserve" keeps leading and trailing spaces,
            // as the header test needs for R(" ").
            return "<w:r><w:t xml:space=\"preserve\">" + System.Security.SecurityElement.Escape(text) + "</w:t></w:r>";
        }

        // An AMP 1 element: a bookmark over its start tag in hidden text and its content.
        private static string Amp1(int id, string tag, string content)
        {
            // For example, Amp1(3, "<Title>", R("Allergies")) gives a bookmark named amp3 that
            // opens before a hidden run holding the escaped "<Title>" and closes after the run
            // "Allergies".
            return "<w:bookmarkStart w:id=\"" + id + "\" w:name=\"amp" + id + "\"/><w:r><w:rPr><w:vanish/></w:rPr><w:t>"
                + System.Security.SecurityElement.Escape(tag) + "</w:t></w:r>" + content + "<w:bookmarkEnd w:id=\"" + id + "\"/>";
        }

        /// <summary>
        /// Nested as AMP &gt; Section &gt; (Title, Body). The "&lt;/w:p&gt;&lt;w:p&gt;" starts the
        /// Body in a second paragraph, and the Body holds a DATE field. That makes four bookmarks
        /// and one field, which is what the "No" test expects to find untouched.
        /// </summary>
        private static readonly string Amp1Body =
            P(Amp1(1, "<AMP>", Amp1(2, "<Section filter=\"Allergies#Alerts\" list=\"list number 2\">",
                Amp1(3, "<Title>", R("Allergies")) + "</w:p><w:p>" + Amp1(4, "<Body>", R("Seen on ") +
                "<w:fldSimple w:instr=\"DATE\">" + R("3/14/2001") + "</w:fldSimple>"))));

        /// <summary>
        /// Four variables: three with the AMP_ prefix, which the upgrade folds into attributes, and
        /// mm_askLogin, which has to survive it.
        /// </summary>
        private static readonly string Amp1Vars = "<w:docVars><w:docVar w:name=\"AMP_HideTitle\" w:val=\"yes\"/>"
            + "<w:docVar w:name=\"AMP_ParaAsLinebreak\" w:val=\"0\"/><w:docVar w:name=\"AMP_DateFormat\" w:val=\"3/14/01 13:30\"/>"
            + "<w:docVar w:name=\"mm_askLogin\" w:val=\"True\"/></w:docVars>";

        // Starts the add-in on the document, answering every dialog on the way; returns their titles.
        private List<string> Open(string body, string rest, DialogResult answer)
        {
            // AnswerEach runs the first delegate and hands each dialog form that appears to the
            // second. Each title is recorded, and from the eleventh dialog on the answer is
            // Cancel, so a dialog that keeps coming back can't hold the test forever.
            List<string> titles = new List<string>();
            AddInFixture.AnswerEach(delegate
            {
                m_fixture = new AddInFixture("<w:document xmlns:w=\"" + W + "\" xmlns:ns0=\"" + NS + "\"><w:body>"
                    + body + "</w:body>" + rest + "</w:document>");
            }, delegate(Form f)
            {
                titles.Add(f.Text);
                f.DialogResult = titles.Count > 10 ? DialogResult.Cancel : answer;
            });
            return titles;
        }

        [Fact]
        public void OpeningAnAmp1DocumentAndAnsweringYesUpgradesIt()
        {
            List<string> asked = Open(Amp1Body, Amp1Vars, DialogResult.Yes);
            Word.Document doc = m_fixture.Doc;
            // Exactly one dialog, the upgrade question, is asked.
            Assert.Equal(new string[] { "Old Template Version detected" }, asked);

            Word.ContentControl amp = WordTools.GetMainDocumentAmpControl();
            Word.ContentControl section = WordTools.GetChild(amp, WordTools.ELEM_SECTION);
            // The old '#' separator in the filter becomes '|'.
            Assert.Equal("Allergies|Alerts", WordTools.GetAttribute(section, WordTools.ATTR_FILTER, ""));
            // The expected title and body texts are built from the filter entries joined with ";
            // ", not from the old title text "Allergies".
            Assert.Equal("Allergies; Alerts", WordTools.GetChild(section, WordTools.ELEM_TITLE_FORMAT).Range.Text);
            Assert.Equal("Content of Allergies; Alerts", WordTools.GetChild(section, WordTools.ELEM_BODY_FORMAT).Range.Text);
            // The old list attribute leads to an enumeration format child.
            Assert.NotNull(WordTools.GetChild(section, WordTools.ELEM_ENUMERATIONFORMAT));
            // The old "yes" and "0" variable values come back as "True" and "False" attributes.
            Assert.Equal("True", WordTools.GetAttribute(amp, WordTools.ATTR_HIDETITLE, ""));
            Assert.Equal("False", WordTools.GetAttribute(amp, WordTools.ATTR_PARA_AS_LINEBREAK, ""));
            // The 24-hour sample maps to a 24-hour format, month first as in the sample.
            Assert.Equal("M/d/yyyy H:mm", WordTools.GetAttribute(amp, "DateFormat", ""));
            // No tag text, DATE field, XML node or bookmark is left in the upgraded body.
            Assert.DoesNotContain("<", doc.Content.Text);
            Assert.Equal(0, doc.Content.Fields.Count);
            Assert.Equal(0, doc.Content.XMLNodes.Count);
            Assert.Equal(0, doc.Content.Bookmarks.Count);
            Assert.Equal(new string[] { "mm_askLogin" }, doc.Variables.Cast<Word.Variable>().Select(v => v.Name));
            // The upgrade's progress dialog must be closed by the time the fixture is ready.
            foreach (Form f in Application.OpenForms)
                Assert.IsNotType<AMP.Upgrade.ProgressDlg>(f);
        }

        [Fact]
        public void OpeningAnAmp1DocumentAndAnsweringNoLeavesItAsItWas()
        {
            Open(Amp1Body, Amp1Vars, DialogResult.No);
            Word.Document doc = m_fixture.Doc;

            // Answering No leaves everything as it was: no controls, all four bookmarks, the
            // field, the visible tag text and the four variables.
            Assert.Equal(0, doc.ContentControls.Count);
            Assert.Equal(4, doc.Content.Bookmarks.Count);
            Assert.Equal(1, doc.Content.Fields.Count);
            Assert.StartsWith("<AMP><Section filter=\"Allergies#Alerts\"", doc.Content.Text);
            Assert.Equal(4, doc.Variables.Count);

            // Saved and reopened, it upgrades as it would have the first time.
            AddInFixture.AnswerEach(delegate { doc.Save(); }, f => f.DialogResult = DialogResult.OK);
            // The saved file's text is read back before the fixture is disposed, then fed to a new
            // fixture to reopen it.
            string saved = System.IO.File.ReadAllText(doc.FullName);
            m_fixture.Dispose();
            // Nulled so that, if the new fixture's constructor throws, Dispose doesn't dispose the
            // old fixture a second time.
            m_fixture = null;
            AddInFixture.AnswerEach(delegate { m_fixture = new AddInFixture(saved); }, f => f.DialogResult = DialogResult.Yes);
            Word.ContentControl amp = WordTools.GetMainDocumentAmpControl();
            Assert.Equal("Allergies|Alerts", WordTools.GetAttribute(WordTools.GetChild(amp, WordTools.ELEM_SECTION), WordTools.ATTR_FILTER, ""));
            Assert.Equal("True", WordTools.GetAttribute(amp, WordTools.ATTR_HIDETITLE, ""));
        }

        // A section whose text already ends with a line break gets no second one; a month-first date stays so.
        [Fact]
        public void ASectionEndingInALineBreakGetsNoOtherAndDatesStayMonthFirst()
        {
            // The Body paragraph ends with "tail" and a w:br break, and a following paragraph
            // "After" lies outside the Section; the section text must end with only one line
            // break. The date sample has no time, so it maps to "M/d/yyyy".
            Open(P(Amp1(1, "<AMP>", Amp1(2, "<Section filter=\"A\">", Amp1(3, "<Title>", R("Allergies")) + "</w:p><w:p>"
                + Amp1(4, "<Body>", R("Seen")) + R("tail") + "<w:r><w:br/></w:r></w:p><w:p>") + R("After"))),
                "<w:docVars><w:docVar w:name=\"AMP_DateFormat\" w:val=\"3/14/2001\"/></w:docVars>", DialogResult.Yes);

            Word.ContentControl amp = WordTools.GetMainDocumentAmpControl();
            Assert.EndsWith("tail\n", WordTools.GetChild(amp, WordTools.ELEM_SECTION).Range.Text);
            Assert.Equal("M/d/yyyy", WordTools.GetAttribute(amp, "DateFormat", ""));
        }

        // A header holding only whitespace is skipped, so its field is not unlinked.
        [Fact]
        public void AStoryOfOnlyWhitespaceIsSkipped()
        {
            // The primary header holds only a PAGE field over a single space.
            Open(Amp1Body, "<w:hdr w:type=\"wdPrimaryHeaderStory\">"
                + P("<w:fldSimple w:instr=\"PAGE\">" + R(" ") + "</w:fldSimple>") + "</w:hdr>" + Amp1Vars, DialogResult.Yes);
            Word.Document doc = m_fixture.Doc;

            // The body's DATE field is unlinked, while the header still holds its field.
            Assert.Equal(0, doc.Content.Fields.Count);
            Assert.Equal(1, doc.Sections[1].Headers[Word.WdHeaderFooterIndex.wdHeaderFooterPrimary].Range.Fields.Count);
        }

        [Fact]
        public void OpeningAnXmlTaggedDocumentTurnsItsTagsIntoControlsWithTheCurrentFilterSeparator()
        {
            // Tagged with ns0 elements rather than bookmarks; DialogResult.None is the answer
            // given to any dialog that does appear.
            Open("<ns0:AMP HideBody=\"True\"><ns0:Section Filter=\"A#B\" DefaultText=\"none\">"
                + "<ns0:TitleFormat>" + P(R("Title of A")) + "</ns0:TitleFormat>"
                + "<ns0:SubSection Filter=\"D#E\">" + P(R("y")) + "</ns0:SubSection></ns0:Section></ns0:AMP>", "", DialogResult.None);

            // Every XML node has been turned into a content control.
            Assert.Equal(0, m_fixture.Doc.XMLNodes.Count);
            Word.ContentControl amp = m_fixture.Control("AMP");
            Word.ContentControl section = WordTools.GetChild(amp, WordTools.ELEM_SECTION);
            Assert.Equal("True", WordTools.GetAttribute(amp, WordTools.ATTR_HIDEBODY, ""));
            Assert.Equal("A|B", WordTools.GetAttribute(section, WordTools.ATTR_FILTER, ""));
            Assert.Equal("none", WordTools.GetAttribute(section, WordTools.ATTR_DEFAULT_TEXT, ""));
            Assert.Equal("Title of A", WordTools.GetChild(section, WordTools.ELEM_TITLE_FORMAT).Range.Text);
            Assert.Equal("D|E", WordTools.GetAttribute(WordTools.GetChild(section, WordTools.ELEM_SUBSECTION), WordTools.ATTR_FILTER, ""));

            // The SectionConfig editor for the upgraded section must be enabled and list the
            // filter split on the new separator.
            AddInFixture.ClickRibbon("Configuration");
            m_fixture.MoveTo(WordTools.GetChild(section, WordTools.ELEM_TITLE_FORMAT));
            Control editor = AddInFixture.Find<AMP.TaskPanel.Config.Elements.SectionConfig>(m_fixture.AddIn.ConfigPanel, e => e.Visible);
            Assert.True(editor.Enabled);
            Assert.Equal(new[] { "A", "B" }, AddInFixture.Find<ListBox>(editor, c => c.Name == "filterList").Items.Cast<string>());
        }
    }
}
