/*
 * Drives the Library task pane through the add-in's UI. Before each test, the constructor writes a
 * library collection file into the profile, starts a fixture on a document with an AMP root
 * control, and opens the pane from the ribbon. Helpers find pane controls by name and pick a
 * library, group and entry. They also answer the modal windows that the pane's buttons open, one
 * step per window in order. Results are checked both in the add-in's live collection and in a
 * fresh load of the file, so saving is tested apart from the in-memory state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using AMP.TaskPanel.Templates;
using Xunit;
using Word = Microsoft.Office.Interop.Word;
using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.Tests
{
    /// <summary>
    /// The Library pane's jobs, opened from the ribbon on a template with an AMP root, with a
    /// user library "Mine" (group "Parts", entry "Greeting") and an old-format library "Old" (group "Legacy": "Allergies", "Family") in the profile.
    /// </summary>
    [Collection("AddIn")]
    public class LibraryTests : IDisposable
    {
        /// <summary>
        /// The body of the fixture document; escaped, it is also the WordML of the "Greeting"
        /// entry.
        /// </summary>
        private static readonly string Doc = AddInFixture.Document(AddInFixture.Cc("AMP", AddInFixture.P("Hello")));
        /// <summary>
        /// An entry in the old namespaced format, whose Filter uses '#' between its parts; the
        /// tests expect '|' once it is inserted or upgraded.
        /// </summary>
        private const string OldEntry = "<ns0:Section xmlns:ns0=\"http://www.welrevan.com/AMP.xsd\" Filter=\"Allergies#Alerts\"><ns0:TitleFormat>Allergies</ns0:TitleFormat></ns0:Section>";

        // Mono's file dialogs reopen on the last folder used, so that folder stays.
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "amp-library-tests");
        /// <summary>
        /// Set per test: xUnit builds a new instance for each test and disposes it afterwards.
        /// </summary>
        private AddInFixture m_fx;
        private Library m_pane;

        public LibraryTests()
        {
            Directory.CreateDirectory(m_dir);
            // Stops the test before anything is written unless the collection file lies under the
            // fixture's profile folder.
            Assert.StartsWith(AddInFixture.Profile, TemplateLibraryCollection.GetFileName());
            Directory.CreateDirectory(Path.GetDirectoryName(TemplateLibraryCollection.GetFileName()));
            // Written before the fixture starts, so the add-in finds both libraries on start;
            // entry contents are escaped because they are stored as element text.
            File.WriteAllText(TemplateLibraryCollection.GetFileName(), "<TemplateLibraryCollection>"
                + "<TemplateLibrary Name=\"Mine\"><Group Name=\"Parts\"><Entry Name=\"Greeting\">" + SecurityElement.Escape(Doc) + "</Entry></Group></TemplateLibrary>"
                + "<TemplateLibrary Name=\"Old\"><Group Name=\"Legacy\"><Entry Name=\"Allergies\">" + SecurityElement.Escape(OldEntry) + "</Entry><Entry Name=\"Family\">" + SecurityElement.Escape(OldEntry.Replace("Allergies", "Family")) + "</Entry></Group></TemplateLibrary>"
                + "</TemplateLibraryCollection>");
            m_fx = new AddInFixture(Doc);
            // The pane exists only after this click, so it is fetched afterwards.
            AddInFixture.ClickRibbon("Library");
            m_pane = m_fx.AddIn.getLibraryPanel();
        }

        public void Dispose()
        {
            m_fx.Dispose();
            // Removing the collection file lets the next constructor start from its own contents.
            File.Delete(TemplateLibraryCollection.GetFileName());
            // Only files are removed; the folder itself is left in place.
            foreach (string f in Directory.GetFiles(m_dir))
            {
                File.Delete(f);
            }
        }

        /// <summary>
        /// Searches the whole pane, nested controls included, for a control with that Name.
        /// </summary>
        private T Control<T>(string name) where T : Control
        {
            return AddInFixture.Find<T>(m_pane, c => c.Name == name);
        }

        /// <summary>
        /// Selections go library, group, entry in that order, because the group choices follow the
        /// library; null for entry leaves no entry selected.
        /// </summary>
        private void Pick(string lib, string group, string entry)
        {
            Control<ComboBox>("libCombo").SelectedItem = lib;
            Control<ComboBox>("groupCombo").SelectedItem = group;
            Control<ListBox>("libListBox").SelectedItem = entry;
        }

        /// <summary>
        /// The add-in's live collection, as opposed to TemplateLibraryCollection.Load(), which
        /// rereads the file.
        /// </summary>
        private static Dictionary<string, TemplateLibrary> Libs
        {
            get { return ThisAddIn.TemplateLibraryCollection.getLibCollection(); }
        }

        /// <summary>
        /// Runs act and gives each modal window it opens, in turn, to the next step; a window
        /// without a step, or still open after 10 s, is closed. All steps must have been used.
        /// </summary>
        private static void Answer(Action act, params Action<Form>[] steps)
        {
            // Counts the steps used; the delegate captures it. With steps (file, Yes, No), three
            // windows take them in turn, and a fourth is closed. If only two open, the final
            // assert fails with 3 against 2.
            int next = 0;
            AddInFixture.AnswerEach(act, delegate(Form f)
            {
                if (next < steps.Length) steps[next++](f);
                else f.Close();
            });
            Assert.Equal(steps.Length, next);
        }

        /// <summary>
        /// Setting DialogResult on a modal form closes it with that result.
        /// </summary>
        private static Action<Form> Reply(DialogResult r)
        {
            return f => f.DialogResult = r;
        }

        /// <summary>
        /// Types the path into a file dialog and presses its Save or Open button.
        /// </summary>
        private static Action<Form> FileName(string path)
        {
            return f =>
            {
                // The file-name box is the plain ComboBox, not a subclass, whose items do not
                // include "xml files", which rules out the file-type box.
                f.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && !c.Items.Contains("xml files")).Text = path;
                // Pressed after this tick, so that a message the dialog shows can be closed.
                Button ok = AddInFixture.Find<Button>(f, b => b.Text == "Save" || b.Text == "Open");
                f.BeginInvoke((MethodInvoker)ok.PerformClick);
            };
        }

        [Fact]
        public void OpensFromTheRibbonOnItsLibraryAndShowsThePickedGroup()
        {
            // The pane opens on whichever library the ribbon has selected.
            Assert.Equal(WordTools.Ribbon.selectedLibName(), Control<ComboBox>("libCombo").SelectedItem);
            Pick(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_GENERIC, null);
            // The generic group lists exactly these three entries, in this order.
            Assert.Equal(new[] { WordTools.ELEM_CONDITIONAL, WordTools.ELEM_CUSTOMPROPERTY, WordTools.ELEM_XPATH },
                Control<ListBox>("libListBox").Items.Cast<string>());
        }

        [Fact]
        public void InsertsTheSelectedEntryAtTheCursor()
        {
            // Collapses the range to its end so that the insertion lands inside the AMP control,
            // as the parent check confirms.
            Word.Range r = m_fx.Control("AMP").Range;
            r.Start = r.End;
            r.Select();
            Pick(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_GENERIC, WordTools.ELEM_XPATH);
            Control<Button>("insertButton").PerformClick();
            Word.ContentControl x = m_fx.Control(WordTools.ELEM_XPATH);
            Assert.Equal("AMP", x.ParentContentControl.Tag);
            // Expects an empty string, not the null given as the default in the third argument.
            Assert.Equal("", WordTools.GetAttribute(x, WordTools.ATTR_XPATH, null));
        }

        [Fact]
        public void InsertsAnOldEntryAsControlsWithTheCurrentFilterSeparator()
        {
            m_fx.MoveTo(m_fx.Control("AMP"));
            Pick("Old", "Legacy", "Allergies");
            Control<Button>("insertButton").PerformClick();
            // Traced: the stored "Allergies#Alerts" is inserted as "Allergies|Alerts".
            Assert.Equal("Allergies|Alerts", WordTools.GetAttribute(m_fx.Control(WordTools.ELEM_SECTION), WordTools.ATTR_FILTER, null));
        }

        [Fact]
        public void AddsTheSelectionToAnEditableLibraryAndKeepsItAfterARestart()
        {
            m_fx.Control("AMP").Range.Select();
            // Chosen in the ribbon, which the pane follows; the ribbon keeps the choice.
            ComboBox libs = AddInFixture.RibbonControl<ComboBox>("Library");
            // Items are matched by ToString, since the ribbon combo's items need not be strings.
            libs.SelectedItem = libs.Items.Cast<object>().Single(l => l.ToString() == "Mine");
            // The pane's group combo has followed the ribbon to "Parts", the only group of "Mine".
            Assert.Equal("Parts", Control<ComboBox>("groupCombo").SelectedItem);
            // The add button opens one window, which asks for the entry's name.
            Answer(() => Control<Button>("addButton").PerformClick(), f =>
            {
                AddInFixture.Find<TextBox>(f, b => b.Name == "nameBox").Text = "Hello";
                AddInFixture.Find<Button>(f, b => b.Name == "okButton").PerformClick();
            });
            Assert.Contains("Hello", Control<ListBox>("libListBox").Items.Cast<string>());
            Assert.Equal("Mine", WordTools.Ribbon.selectedLibName());
            Assert.Equal("Parts", WordTools.Ribbon.selectedGroupName());
            // Reloading from disk proves the entry was saved; the selected "Hello" text appears in
            // its WordML.
            Assert.Contains(">Hello<", TemplateLibraryCollection.Load().getLibCollection()["Mine"].Groups["Parts"].GroupEntries["Hello"].WordML);
        }

        [Fact]
        public void DeletesAnEntryForGood()
        {
            Pick("Mine", "Parts", "Greeting");
            Control<Button>("deleteButton").PerformClick();
            Assert.Empty(Control<ListBox>("libListBox").Items);
            // Checked on a reloaded file as well, so the deletion was saved, not just shown.
            Assert.Empty(TemplateLibraryCollection.Load().getLibCollection()["Mine"].Groups["Parts"].GroupEntries);
        }

        [Fact]
        public void ExportsAndImportsBackAsCopyAndAsSharedReplacingTheLibraryOnlyWhenConfirmed()
        {
            string file = Path.Combine(m_dir, "mine.xml");
            Pick("Mine", "Parts", null);
            Answer(() => Control<Button>("exportButton").PerformClick(), FileName(file));
            // Emptying the live group makes it visible whether a later import brought "Greeting"
            // back.
            Libs["Mine"].Groups["Parts"].GroupEntries.Clear();

            // Judging by the three imports, the first reply chooses shared (Yes) or copy (No), and
            // the second confirms replacing the library. Declining the replacement here leaves the
            // group empty.
            Answer(() => Control<Button>("importButton").PerformClick(), FileName(file), Reply(DialogResult.Yes), Reply(DialogResult.No));
            Assert.Empty(Libs["Mine"].Groups["Parts"].GroupEntries);

            // As a copy, the library is local again with "Greeting" restored; the final OK closes
            // the closing message.
            Answer(() => Control<Button>("importButton").PerformClick(), FileName(file), Reply(DialogResult.No), Reply(DialogResult.Yes), Reply(DialogResult.OK));
            Assert.True(Libs["Mine"].IsLocal);
            Assert.Contains("Greeting", Libs["Mine"].Groups["Parts"].GroupEntries.Keys);

            // As shared, the reloaded library is not local and refers to the exported file by its
            // path.
            Answer(() => Control<Button>("importButton").PerformClick(), FileName(file), Reply(DialogResult.Yes), Reply(DialogResult.Yes), Reply(DialogResult.OK));
            TemplateLibrary shared = TemplateLibraryCollection.Load().getLibCollection()["Mine"];
            Assert.False(shared.IsLocal);
            Assert.Equal(file, shared.FileName);
        }

        [Fact]
        public void UpgradesAGroupOfOldXmlNodeEntries()
        {
            Pick("Old", "Legacy", null);
            // The upgrade button is enabled for a group holding old-format entries.
            Assert.True(Control<Button>("upgradeButton").Enabled);
            // Yes confirms the upgrade; OK closes the message that follows.
            Answer(() => Control<Button>("upgradeButton").PerformClick(), Reply(DialogResult.Yes), Reply(DialogResult.OK));
            string wordML = TemplateLibraryCollection.Load().getLibCollection()["Old"].Groups["Legacy"].GroupEntries["Allergies"].WordML;
            // The upgraded entry is WordML: no old prefix, a Section tag, and the filter with '|'.
            Assert.DoesNotContain("ns0:", wordML);
            Assert.Contains("<w:tag w:val=\"" + WordTools.ELEM_SECTION + "\"/>", wordML);
            Assert.Contains("Allergies|Alerts", wordML);
            // Once nothing is left to upgrade, the button is disabled. Both entries are still
            // listed; they are sorted because the list order is not fixed.
            Assert.False(Control<Button>("upgradeButton").Enabled);
            Assert.Equal(new[] { "Allergies", "Family" }, Control<ListBox>("libListBox").Items.Cast<string>().OrderBy(e => e));
        }

        [Fact]
        public void RefusesEditsToTheBuiltInLibraryOutsideLibDevMode()
        {
            m_fx.Control("AMP").Range.Select();
            // Picks a built-in snippet, for which add and delete must be disabled.
            Pick(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_SNIPPETS, WordTools.ELEM_TITLE_FORMAT);
            Assert.False(Control<Button>("addButton").Enabled);
            Assert.False(Control<Button>("deleteButton").Enabled);
            // The same buttons are enabled for an entry of a user library.
            Pick("Mine", "Parts", "Greeting");
                        Assert.True(Control<Button>("addButton").Enabled);
            Assert.True(Control<Button>("deleteButton").Enabled);
        }

        [Fact]
        public void RefusesToImportOverTheBuiltInLibrary()
        {
            string file = Path.Combine(m_dir, "builtin.xml");
            // The reference is kept so that the collection can be checked to still hold this very
            // object after the import.
            TemplateLibrary builtIn = Libs[WordTools.WELREVAN_LIB];
            Pick(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_SNIPPETS, null);
            Answer(() => Control<Button>("exportButton").PerformClick(), FileName(file));
            // Copy is chosen, and OK answers the message shown instead of a replacement.
            Answer(() => Control<Button>("importButton").PerformClick(), FileName(file), Reply(DialogResult.No), Reply(DialogResult.OK));
            Assert.Same(builtIn, Libs[WordTools.WELREVAN_LIB]);
        }

        [Fact]
        public void TheBuiltInLibraryHoldsEachElementTheEditorsAndTheUpgradeInsert()
        {
            // Each snippet entry must be wrapped in a control tagged with its own name.
            string[] snippets = { WordTools.ELEM_SECTION, WordTools.ELEM_SUBSECTION, WordTools.ELEM_SUBSUBSECTION, WordTools.ELEM_TITLE_FORMAT,
                WordTools.ELEM_BODY_FORMAT, WordTools.ELEM_BOOKMARKFORMAT, WordTools.ELEM_TABLEFORMAT, WordTools.ELEM_ENUMERATIONFORMAT,
                WordTools.ELEM_NAME, WordTools.ELEM_ADDRESS, WordTools.ELEM_PREFIX_FORMAT, WordTools.ELEM_FNAME_FORMAT, WordTools.ELEM_MNAME_FORMAT,
                WordTools.ELEM_LNAME_FORMAT, WordTools.ELEM_SUFFIX_FORMAT, WordTools.ELEM_ADDRLINE1_FORMAT, WordTools.ELEM_ADDRLINE2_FORMAT,
                WordTools.ELEM_CITY_FORMAT, WordTools.ELEM_STATE_FORMAT, WordTools.ELEM_ZIP_FORMAT };
            foreach (string e in snippets)
            {
                Assert.Contains("<w:tag w:val=\"" + e + "\"/>", WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_SNIPPETS, e).WordML);
            }
            foreach (string e in new[] { WordTools.ELEM_CONDITIONAL, WordTools.ELEM_CUSTOMPROPERTY, WordTools.ELEM_XPATH })
            {
                Assert.Contains("<w:tag w:val=\"" + e + "\"/>", WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_GENERIC, e).WordML);
            }
            // Every entry of the numbering group is an enumeration format control; one of them is
            // named "list number 2".
            Assert.All(Libs[WordTools.WELREVAN_LIB].Groups[WordTools.WELREVAN_LIB_NUMBERING].GroupEntries.Values,
                e => Assert.Contains("<w:tag w:val=\"" + WordTools.ELEM_ENUMERATIONFORMAT + "\"/>", e.WordML));
            Assert.Contains("list number 2", Libs[WordTools.WELREVAN_LIB].Groups[WordTools.WELREVAN_LIB_NUMBERING].GroupEntries.Keys);
        }
    }
}
