/*
 * These tests check the WordTools helpers the element editors use: attribute storage and
 * persistence, direct-child and parent lookup, filters on both content controls and XML nodes, and
 * document variables. Most build a nested content-control template with AddInFixture.Cc and start
 * a fresh fixture on it in a using block, so each test works on its own document. Controls are
 * reached either through WordTools lookups or through the fixture's Control helper.
 */
using System;
using System.IO;
using AMP.WordDocumentTools;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace AMP.Tests
{
    /// <summary>
    /// The rules the element editors rest on, through WordTools on a template opened in the Word
    /// stand-in with the add-in started.
    /// </summary>
    [Collection("AddIn")]
    public class WordToolsTests
    {
        /// <summary>
        /// Wraps content in a control tagged tag whose first child is a TitleFormat control; for
        /// example, Section(ELEM_SUBSECTION, x) gives a title paragraph "Title of " plus that tag's
        /// value, followed by x.
        /// </summary>
        private static string Section(string tag, string content)
        {
            return AddInFixture.Cc(tag, AddInFixture.Cc(WordTools.ELEM_TITLE_FORMAT, AddInFixture.P("Title of " + tag)), content);
        }

        // AMP > Section (own title) > SubSection (own title) > SubSubSection (no title of its own).
        private static readonly string Template = AddInFixture.Cc("AMP",
            Section(WordTools.ELEM_SECTION,
                Section(WordTools.ELEM_SUBSECTION,
                    AddInFixture.Cc(WordTools.ELEM_SUBSUBSECTION, AddInFixture.P("Content of SubSubSection")))));

        private static AddInFixture Start(string body)
        {
            return new AddInFixture(AddInFixture.Document(body));
        }

        [Fact]
        public void AttributesSurviveSaveAndReopenAndTravelWithTheControl()
        {
            using (AddInFixture f = Start(Template))
            {
                Word.ContentControl section = WordTools.GetChild(WordTools.GetMainDocumentAmpControl(), WordTools.ELEM_SECTION);
                WordTools.SetFilter(section, false, new string[] { "Allergies", "Problems" });
                // The same value is set twice and still reads back as the single string after
                // reopening, with its quotes and angle brackets intact.
                WordTools.SetAttribute(section, WordTools.ATTR_DEFAULT_TEXT, "None \"known\" <yet>");
                WordTools.SetAttribute(section, WordTools.ATTR_DEFAULT_TEXT, "None \"known\" <yet>");
                // Only the sub-section gets this attribute; after reopening, the section reads
                // back the "False" default, so the value stays on its own control.
                WordTools.SetAttribute(f.Control(WordTools.ELEM_SUBSECTION), WordTools.ATTR_CHILDSECTION_PARA, "True");
                // Titles are cleared before saving, so the round trip below can't rely on the
                // control titles.
                WordTools.clearAllContentControlTitles();

                // Saving copies each control's attributes into a variable named after its ID.
                object saved = Path.Combine(AddInFixture.Profile, "saved" + Guid.NewGuid().ToString("N") + ".xml");
                f.Doc.SaveAs(ref saved);
                // The section's filter appears in the variable keyed by its control ID, joined
                // with '|'.
                Assert.Contains("Allergies|Problems", WordTools.GetVariable(section.ID, ""));
                f.Doc.Close();
                Assert.Null(WordTools.GetActiveDocument());
                f.App.Documents.Open(ref saved);

                // The control is fetched again because the old reference belonged to the closed
                // document.
                section = f.Control(WordTools.ELEM_SECTION);
                Assert.Equal(new string[] { "Allergies", "Problems" }, WordTools.GetFilter(section, false, false));
                Assert.Equal("None \"known\" <yet>", WordTools.GetAttribute(section, WordTools.ATTR_DEFAULT_TEXT, ""));
                Assert.Equal("False", WordTools.GetAttribute(section, WordTools.ATTR_CHILDSECTION_PARA, "False"));
                Assert.Equal("True", WordTools.GetAttribute(f.Control(WordTools.ELEM_SUBSECTION), WordTools.ATTR_CHILDSECTION_PARA, "False"));

                // Copy the section as a library entry would, and insert it at the end of the document.
                Word.Range r = section.Range;
                // Widening the range by one character on each side makes the selection take in the
                // control itself, not only its content.
                r.Start -= 1;
                r.End += 1;
                r.Select();
                string wordML = WordTools.getSelectionXML();
                Word.Range end = WordTools.GetActiveDocument().Content;
                end.Start = end.End;
                end.Select();
                WordTools.InsertXML(wordML, false);

                // Both the original and the inserted copy must carry the filter and the
                // sub-section's attribute, hence two sections.
                int copies = 0;
                foreach (Word.ContentControl c in WordTools.GetActiveDocument().ContentControls)
                {
                    if (c.Tag == WordTools.ELEM_SECTION)
                    {
                        copies++;
                        Assert.Equal(new string[] { "Allergies", "Problems" }, WordTools.GetFilter(c, false, false));
                        Assert.Equal("True", WordTools.GetAttribute(WordTools.GetChild(c, WordTools.ELEM_SUBSECTION), WordTools.ATTR_CHILDSECTION_PARA, ""));
                    }
                }
                Assert.Equal(2, copies);
            }
        }

        [Fact]
        public void GetChildFindsADirectChildAndNotAGrandchild()
        {
            using (AddInFixture f = Start(Template))
            {
                Word.ContentControl section = f.Control(WordTools.ELEM_SECTION);
                Word.ContentControl sub = WordTools.GetChild(section, WordTools.ELEM_SUBSECTION);
                Word.ContentControl subsub = WordTools.GetChild(sub, WordTools.ELEM_SUBSUBSECTION);

                // GetChild searches direct children only, so a grandchild is not found, and the
                // sub-sub-section has no title of its own.
                Assert.Null(WordTools.GetChild(section, WordTools.ELEM_SUBSUBSECTION));
                Assert.Null(WordTools.GetChild(subsub, WordTools.ELEM_TITLE_FORMAT));
                Assert.Equal("Title of SubSection", WordTools.GetChild(sub, WordTools.ELEM_TITLE_FORMAT).Range.Text);

                // Removing the section's title leaves the sub-section's title alone.
                WordTools.RemoveChild(section, WordTools.ELEM_TITLE_FORMAT);
                Assert.Null(WordTools.GetChild(section, WordTools.ELEM_TITLE_FORMAT));
                Assert.DoesNotContain("Title of Section", section.Range.Text);
                Assert.NotNull(WordTools.GetChild(sub, WordTools.ELEM_TITLE_FORMAT));
                // A null control gives null rather than throwing.
                Assert.Null(WordTools.GetChild((Word.ContentControl)null, WordTools.ELEM_TITLE_FORMAT));
            }
        }

        [Fact]
        public void FiltersRoundTripAndAnEmptyFilterGivesOneEmptyEntry()
        {
            using (AddInFixture f = Start(Template))
            {
                // XML nodes that come in after opening (an opened document's are upgraded).
                Word.Range end = f.Doc.Content;
                end.Start = end.End;
                WordTools.InsertXML(end, "<ns0:AMP xmlns:ns0=\"http://www.welrevan.com/AMP.xsd\">" + AddInFixture.P("Old") + "</ns0:AMP>");
                Word.ContentControl section = f.Control(WordTools.ELEM_SECTION);
                // A control with no filter reads back as one empty entry, not an empty array;
                // writing an empty array further down gives the same result.
                Assert.Equal(new string[] { "" }, WordTools.GetFilter(section, false, false));

                WordTools.SetFilter(section, true, new string[] { "11450-4", "10160-0" });
                Assert.Equal(new string[] { "11450-4", "10160-0" }, WordTools.GetFilter(section, true, false));
                WordTools.SetFilter(section, true, new string[0]);
                Assert.Equal(new string[] { "" }, WordTools.GetFilter(section, true, false));

                Word.XMLNode node = WordTools.getAMPNode();
                Assert.Equal(new string[] { "" }, WordTools.GetFilter(node, false));
                // The second SetFilter replaces the first, and the node keeps a single attribute.
                WordTools.SetFilter(node, false, new string[] { "Allergies", "Problems" });
                WordTools.SetFilter(node, false, new string[] { "Allergies" });
                Assert.Equal(new string[] { "Allergies" }, WordTools.GetFilter(node, false));
                Assert.Equal(1, node.Attributes.Count);
            }
        }

        [Fact]
        public void ParentsAndRootAreFoundFromAnyDepth()
        {
            using (AddInFixture f = Start(Template))
            {
                Word.ContentControl amp = WordTools.getAMPControl();
                Word.ContentControl subsub = f.Control(WordTools.ELEM_SUBSUBSECTION);

                Assert.Equal(f.Control(WordTools.ELEM_SECTION).ID, WordTools.FindParentControl(subsub, WordTools.ELEM_SECTION).ID);
                // The search starts above the control, so a tag that only the control itself
                // carries gives null.
                Assert.Null(WordTools.FindParentControl(subsub, WordTools.ELEM_SUBSUBSECTION));
                Assert.Null(WordTools.FindParentControl(null, WordTools.ELEM_SECTION));
                Assert.Equal(amp.ID, WordTools.FindRootContentParent(subsub).ID);
                // The root control is its own root.
                Assert.Equal(amp.ID, WordTools.FindRootContentParent(amp).ID);
                Assert.Null(WordTools.FindRootContentParent(null));
                Assert.True(WordTools.IsRootNodeIsAmpNode());
            }
        }

        [Fact]
        public void VariablesFallBackToTheDefault()
        {
            using (Start(Template))
            {
                // A variable that was never set returns the default given.
                Assert.Equal("?", WordTools.GetVariable(WordTools.WORDVAR_DM_DISPNAME, "?"));
                WordTools.SetVariable(WordTools.WORDVAR_DM_DISPNAME, "Discharge summary");
                // The second SetVariable overwrites the first.
                WordTools.SetVariable(WordTools.WORDVAR_DM_DISPNAME, "Progress note");
                Assert.Equal("Progress note", WordTools.GetVariable(WordTools.WORDVAR_DM_DISPNAME, "?"));
            }
        }
    }
}
