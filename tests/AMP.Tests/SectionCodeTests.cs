/*
 * Tests how a section's filter switches to vocabulary codes through the Configuration pane and the
 * code picker, and how WrittenFormCache reads cached vocabulary files. The constructor connects to
 * the server replacement and opens a document whose section holds a subsection. It then waits for
 * the background download of a cache file before opening the Configuration pane. Helpers put the
 * cursor into a section title, find visible pane controls across open forms, and answer the picker
 * while recording the codes its tree offered. The last two tests write their own cache files and
 * call WrittenFormCache directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AMP.DocumentModel;
using Xunit;
using Word = Microsoft.Office.Interop.Word;
using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.Tests
{
    /// <summary>
    /// Section filters by code, with the vocabulary of ServerData served by the server replacement
    /// (its customer's own scope has none, so the group scope one level up is downloaded).
    /// </summary>
    [Collection("AddIn")]
    public class SectionCodeTests : IDisposable
    {
        private readonly AddInFixture m_addIn;
        /// <summary>
        /// Returned by Connect; file names are appended to it by plain concatenation.
        /// </summary>
        private readonly string m_common;

        public SectionCodeTests()
        {
            // Connects before the fixture starts, so the add-in's start finds the server
            // replacement.
            m_common = AddInFixture.Connect();
            m_addIn = new AddInFixture(AddInFixture.Document(AddInFixture.Cc("AMP",
                Section(WordTools.ELEM_SECTION, Section(WordTools.ELEM_SUBSECTION, "")))));
            // The start downloads the vocabulary in the background.
            AddInFixture.Until(() => File.Exists(m_common + "SurfaceForms.1.xml"), 10000);
            // The pane is opened only once the vocabulary file exists.
            AddInFixture.ClickRibbon("Configuration");
        }

        public void Dispose()
        {
            m_addIn.Dispose();
            AddInFixture.Disconnect();
        }

        /// <summary>
        /// A section control holding a title, a body, then the given content, which is a nested
        /// section or empty.
        /// </summary>
        private static string Section(string tag, string content)
        {
            return AddInFixture.Cc(tag, AddInFixture.Cc(WordTools.ELEM_TITLE_FORMAT, AddInFixture.P("Title")),
                AddInFixture.Cc(WordTools.ELEM_BODY_FORMAT, AddInFixture.P("Body")), content);
        }

        /// <summary>
        /// Puts the cursor into the section's title and returns the section.
        /// </summary>
        private Word.ContentControl Enter(string tag)
        {
            Word.ContentControl section = m_addIn.Control(tag);
            WordTools.GetChild(section, WordTools.ELEM_TITLE_FORMAT).Range.Select();
            // Pumps messages so the pane can follow the new selection.
            AddInFixture.Pump(100);
            return section;
        }

        private static T Pane<T>(string name) where T : Control
        {
            // Looks through every open form and takes the first visible match; First throws if no
            // form has one.
            return Application.OpenForms.Cast<Form>().Select(f => AddInFixture.Find<T>(f, c => c.Name == name && c.Visible)).First(c => c != null);
        }

        /// <summary>
        /// Clicks "+" of the filter, ticks the codes in the picker and answers it; returns the codes it
        /// offered (null when it did not open).
        /// </summary>
        private static List<string> Pick(DialogResult answer, params string[] codes)
        {
            // Stays null when no picker opens, which is how callers tell that it did not open.
            List<string> offered = null;
            AddInFixture.Answer(delegate(Form dlg)
            {
                if (!(dlg is SectionSelectorDlg))
                {
                    return;
                }
                // Takes the first TreeView in the picker, since the predicate accepts any.
                TreeView tree = AddInFixture.Find<TreeView>(dlg, v => true);
                offered = new List<string>();
                // The whole tree is recorded before any ticking.
                Collect(tree.Nodes, offered);
                foreach (string code in codes)
                {
                    // Searches every level by node Name, so a code found at several places is
                    // ticked at each.
                    foreach (TreeNode node in tree.Nodes.Find(code, true))
                    {
                        node.Checked = true;
                    }
                }
                dlg.DialogResult = answer;
            }, delegate { Pane<Button>("addButton").PerformClick(); });
            return offered;
        }

        private static void Collect(TreeNodeCollection nodes, List<string> codes)
        {
            foreach (TreeNode node in nodes)
            {
                // Depth first, each parent before its children.
                codes.Add(node.Name);
                Collect(node.Nodes, codes);
            }
        }

        [Fact]
        public void PickedCodesAreStoredAndShownByTheirTitles()
        {
            Word.ContentControl section = Enter(WordTools.ELEM_SECTION);
            // Ticking this box switches the section's filter to codes.
            Pane<CheckBox>("filterTypeCheckbox").Checked = true;

            List<string> offered = Pick(DialogResult.OK, "10164-2", "29545-1");

            // The picker offers more than the picked codes.
            Assert.Contains("22029-3", offered);
            // Stored in picked order, with the code flag set to "True".
            Assert.Equal(new[] { "10164-2", "29545-1" }, WordTools.GetFilter(section, true, false));
            Assert.Equal("True", WordTools.GetAttribute(section, WordTools.ATTR_FILTER_IS_CODE, ""));
            // The pane lists each code as "code : title".
            Assert.Equal(new[] { "10164-2 : History of present illness", "29545-1 : Physical examination" },
                Pane<ListBox>("filterList").Items.Cast<string>());
            // Both texts are filled from the picked titles: the first title into the title, the
            // second into the body.
            string title = WordTools.GetChild(section, WordTools.ELEM_TITLE_FORMAT).Range.Text;
            string body = WordTools.GetChild(section, WordTools.ELEM_BODY_FORMAT).Range.Text;
            Assert.StartsWith("Title of ", title);
            Assert.StartsWith("Content of ", body);
            Assert.Contains("History of present illness", title);
            Assert.Contains("Physical examination", body);
        }

        [Fact]
        public void SubsectionPickerOffersTheCodedParentsChildrenAndCancelAddsNothing()
        {
            Word.ContentControl section = m_addIn.Control(WordTools.ELEM_SECTION);
            // The parent is given a coded filter directly, without the pane.
            WordTools.SetAttribute(section, WordTools.ATTR_FILTER_IS_CODE, "True");
            WordTools.SetFilter(section, true, new[] { "29545-1" });
            Word.ContentControl sub = Enter(WordTools.ELEM_SUBSECTION);
            Pane<CheckBox>("filterTypeCheckbox").Checked = true;

            List<string> offered = Pick(DialogResult.Cancel, "8716-3");

            // Only the two children of the parent's code are offered; they are sorted because the
            // tree order is not asserted.
            Assert.Equal(new[] { "22029-3", "8716-3" }, offered.OrderBy(c => c));
            Assert.Empty(Pane<ListBox>("filterList").Items);
            // Empty strings are ignored; Cancel must leave no real filter entry.
            Assert.Empty(WordTools.GetFilter(sub, true, false).Where(f => f.Length > 0));
        }

        [Fact]
        public void TickingCodesTurnsKnownTitlesIntoCodes()
        {
            Word.ContentControl section = m_addIn.Control(WordTools.ELEM_SECTION);
            WordTools.SetFilter(section, false, new[] { "vital signs", "Misc notes" });
            Enter(WordTools.ELEM_SECTION);

            Pane<CheckBox>("filterTypeCheckbox").Checked = true;

            // "vital signs" matches the known title "Vital signs" despite its case and becomes its
            // code; the unknown "Misc notes" stays as text.
            Assert.Equal(new[] { "8716-3", "Misc notes" }, WordTools.GetFilter(section, true, false));
            Assert.Equal("8716-3 : Vital signs", Pane<ListBox>("filterList").Items[0]);
        }

        // A cache file of the vocabulary entries given as code, name, related codes
        private void Cache(string file, params string[][] entries)
        {
            // Built by string concatenation, so codes and names must not contain XML markup.
            string xml = "<VocabularyEntryArray>";
            foreach (string[] e in entries)
            {
                xml += "<VocabularyEntry><code xmlns=\"urn:cds\">" + e[0] + "</code><displayName xmlns=\"urn:cds\">" + e[1]
                    + "</displayName><state xmlns=\"urn:cds\">1</state><codeRelations xmlns=\"urn:cds\">";
                // Items from the third onwards become related codes, each with relationship 2.
                for (int i = 2; i < e.Length; i++)
                {
                    xml += "<codeRelations><relationship>2</relationship><relatedCode><code>" + e[i] + "</code></relatedCode></codeRelations>";
                }
                xml += "</codeRelations></VocabularyEntry>";
            }
            File.WriteAllText(m_common + file, xml + "</VocabularyEntryArray>");
        }

        [Fact]
        public void DictatedFormsOfEachLevelAreKeptWhenALevelRepeatsACode()
        {
            // A scope of nine parts reads its own cache files, then those one level up.
            Cache("NormalizedForms.7.7.xml", new[] { "C1", "Exam", "SF-A", "SF-B" });
            // The normalized entry C1 relates to SF-A and SF-B.
            Cache("SurfaceForms.7.7.xml", new[] { "SF-A", "Scoped exam" });
            // SF-A appears both here and at the scope's own level.
            Cache("SurfaceForms.7.xml", new[] { "SF-A", "Group exam" }, new[] { "SF-B", "Checkup" });

            WrittenFormCache.loadData("DICTATED", "2.16.840.1.113883.3.21.7.7");

            // Traced: C1's name "Exam", then "Scoped exam" for SF-A from the scope's own level,
            // then "Checkup" for SF-B from one level up. "Group exam" is absent, because the
            // nearer level already gave SF-A.
            Assert.Equal("Exam\nScoped exam\nCheckup", WrittenFormCache.getTitlesForCode("DICTATED", "C1"));
        }

        [Fact]
        public void AScopeWithoutVocabularyLoadsNothingAndDoesNotFail()
        {
            // No cache file exists for this scope.
            WrittenFormCache.loadData("EMPTY", "2.16.840.1.113883.3.21.9.9");

            // Loading ends with no codes and without an exception.
            Assert.Empty(WrittenFormCache.getCodes("EMPTY"));
        }
    }
}
