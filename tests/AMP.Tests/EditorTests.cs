/*
 * Drives the Configuration pane's element editors the way a user does and checks what they write
 * into the document. Each test starts an AddInFixture, usually on its template, opens the pane
 * with the ribbon toggle, moves Word's cursor into an element so the pane shows the matching
 * editor, then finds controls by name and clicks, types or selects. Keys reach the editors through
 * the protected On methods, called by reflection, so the editors' own key handlers decide what is
 * inserted. Results are read back as content control attributes, child elements, document text or
 * document variables, and modal dialogs are answered through AddInFixture.Answer.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AMP.Controls;
using AMP.TaskPanel.Config.Elements;
using Xunit;
using Word = Microsoft.Office.Interop.Word;
using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.Tests
{
    /// <summary>
    /// The element editors of the Configuration pane, reached as the user reaches them: the add-in is started on
    /// a template, the pane opened from the ribbon, the cursor moved into an element, the editor's controls used.
    /// </summary>
    [Collection("AddIn")]
    public class EditorTests
    {
        /// <summary>
        /// Starts the add-in on the fixture's template and opens the Configuration pane from the ribbon
        /// </summary>
        private static AddInFixture Start()
        {
            AddInFixture f = new AddInFixture(AddInFixture.Template);
            // ClickRibbon flips the Configuration toggle and fails the test if the toggle is
            // disabled.
            AddInFixture.ClickRibbon("Configuration");
            return f;
        }

        private static int Count(AddInFixture f, string tag)
        {
            // Counts in the fixture's opened document, not in whichever document is active.
            return f.Doc.ContentControls.Cast<Word.ContentControl>().Count(c => c.Tag == tag);
        }

        /// <summary>
        /// Puts the cursor into the control and returns the editor the pane shows
        /// </summary>
        private static T MoveTo<T>(AddInFixture f, Word.ContentControl c) where T : Control
        {
            f.MoveTo(c);
            // Visible is false for a control whose parent is hidden, so the first visible editor
            // of type T is the one the pane shows for the cursor's element; the assertion fails
            // when that element has a different editor.
            T editor = AddInFixture.Find<T>(f.AddIn.ConfigPanel, e => e.Visible);
            Assert.NotNull(editor);
            return editor;
        }

        private static T Get<T>(Control parent, string name) where T : Control
        {
            // Matches on Name, searching depth first through nested containers, and returns null
            // when nothing matches.
            return AddInFixture.Find<T>(parent, c => c.Name == name);
        }

        private static string Attr(Word.ContentControl c, string name)
        {
            return WordTools.GetAttribute(c, name, null);
        }

        private static void Raise(Control c, string method, EventArgs e)
        {
            // OnKeyPress, OnKeyUp, OnKeyDown and OnLostFocus are protected; calling them raises
            // the matching event, so the editor's handlers run as they would for a real key or
            // focus change.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { e });
        }

        /// <summary>
        /// Types the text key by key: a key the box's KeyPress handler takes is not inserted
        /// </summary>
        private static void Type(TextBox box, string text)
        {
            foreach (char ch in text)
            {
                KeyPressEventArgs e = new KeyPressEventArgs(ch);
                Raise(box, "OnKeyPress", e);
                // Handled means the editor took the key: the filter box drops the pipe, and the
                // suffix box takes Return and writes Tab as text itself. Otherwise SelectedText
                // puts the character at the caret, replacing any selection, and the text change
                // raises TextChanged as typing would.
                if (!e.Handled)
                {
                    box.SelectedText = ch.ToString();
                }
            }
        }

        /// <summary>
        /// Clicks an item of the list: the list takes the focus, the item is selected
        /// </summary>
        private static void Pick(ListBox list, int index)
        {
            // The focus comes first, so selection handlers that look at the focus find the list
            // focused.
            list.Focus();
            list.SelectedIndex = index;
        }

        private static void AddRemove(Control parent, string groupName)
        {
            // One button adds the element when it is absent and removes it when present, as the
            // title and body test shows by clicking each group twice.
            Get<ExpandableGroupBox>(parent, groupName).addRemoveButton.PerformClick();
        }

        [Fact]
        public void DocumentSettingsAreStoredOnTheAmpControl()
        {
            using (AddInFixture f = Start())
            {
                // Each box and radio button writes its attribute on the AMP control as soon as it
                // changes; no save or apply step comes before the asserts.
                AMPConfig editor = MoveTo<AMPConfig>(f, f.Control("AMP"));
                Get<CheckBox>(editor, "hideSectionsWithEmptyBody").Checked = true;
                Get<CheckBox>(editor, "hideSectionsWithEmptyTitle").Checked = true;
                Get<RadioButton>(editor, "groupingRadio").Checked = true;
                Get<RadioButton>(editor, "paraLinebreakRadio").Checked = true;

                Word.ContentControl amp = f.Control("AMP");
                Assert.Equal("True", Attr(amp, WordTools.ATTR_HIDEBODY));
                Assert.Equal("True", Attr(amp, WordTools.ATTR_HIDETITLE));
                Assert.Equal(WordTools.VAL_SECTIONORDER_GROUPING, Attr(amp, WordTools.ATTR_SECTION_ORDERING));
                Assert.Equal("False", Attr(amp, WordTools.ATTR_PARA_AS_LINEBREAK));
            }

            // A document without an AMP element has no settings to edit.
            using (AddInFixture f = new AddInFixture(AddInFixture.Document(AddInFixture.P("Letter"))))
            {
                AddInFixture.ClickRibbon("Configuration");
                // The pane still shows the AMP editor, but disabled, because the document has no
                // AMP element to store settings on.
                Assert.False(AddInFixture.Find<AMPConfig>(f.AddIn.ConfigPanel, e => e.Visible).Enabled);
            }
        }

        [Fact]
        public void SectionTitleAndBodyAreAddedRemovedAndConfigured()
        {
            using (AddInFixture f = Start())
            {
                // The cursor in the first TitleFormat shows the section editor for the first
                // Section, the Allergies one.
                SectionConfig editor = MoveTo<SectionConfig>(f, f.Control(WordTools.ELEM_TITLE_FORMAT));
                Word.ContentControl section = f.Control(WordTools.ELEM_SECTION);

                // Post-title and pre-body conditional text exclude each other.
                Get<CheckBox>(editor, "postTitleConditionaBox").Checked = true;
                Assert.Equal("True", Attr(WordTools.GetChild(section, WordTools.ELEM_TITLE_FORMAT), WordTools.ATTR_POST_CONDITIONAL));
                Get<CheckBox>(editor, "preBodyConditionaBox").Checked = true;
                Assert.Equal("True", Attr(WordTools.GetChild(section, WordTools.ELEM_BODY_FORMAT), WordTools.ATTR_PRE_CONDITIONAL));
                // Checking the pre-body box set the post-title attribute back to False, so at most
                // one of the two is True.
                Assert.Equal("False", Attr(WordTools.GetChild(section, WordTools.ELEM_TITLE_FORMAT), WordTools.ATTR_POST_CONDITIONAL));

                // A default title leaves no room for conditional text.
                Type(Get<TextBox>(editor, "defaultSectionBox"), "Chapter");
                Assert.Equal("Chapter", Attr(WordTools.GetChild(section, WordTools.ELEM_TITLE_FORMAT), WordTools.ATTR_DEFAULT_TEXT));
                // Typing the default title disabled the pre-title conditional box.
                Assert.False(Get<CheckBox>(editor, "preTitleConditionaBox").Enabled);

                AddRemove(editor, "bodyGroup");
                Assert.Null(WordTools.GetChild(section, WordTools.ELEM_BODY_FORMAT));
                // Removing the body also disabled its default text box; removing the title next
                // leaves the section with neither.
                Assert.False(Get<TextBox>(editor, "defaultBodyBox").Enabled);
                AddRemove(editor, "titleGroup");
                Assert.Null(WordTools.GetChild(section, WordTools.ELEM_TITLE_FORMAT));

                AddRemove(editor, "titleGroup");
                AddRemove(editor, "bodyGroup");
                // Added again, title first: both land before the Drugs subsection, the title
                // before the body, with the new texts Title and Content.
                Word.ContentControl title = WordTools.GetChild(section, WordTools.ELEM_TITLE_FORMAT);
                Word.ContentControl body = WordTools.GetChild(section, WordTools.ELEM_BODY_FORMAT);
                Assert.True(title.Range.End < body.Range.Start);
                Assert.True(section.Range.Start < title.Range.Start);
                Assert.StartsWith("Title\rContent\rDrugs\r", section.Range.Text);
                Type(Get<TextBox>(editor, "defaultBodyBox"), "None");
                Assert.Equal("None", Attr(body, WordTools.ATTR_DEFAULT_TEXT));
                // The re-added title has an empty default text, not the Chapter typed before it
                // was removed.
                Assert.Equal("", Attr(title, WordTools.ATTR_DEFAULT_TEXT));
            }
        }

        [Fact]
        public void SectionFiltersAreEditedAndTheTextsFollow()
        {
            using (AddInFixture f = Start())
            {
                // The cursor in the first BodyFormat shows the same section editor as its title
                // does.
                SectionConfig editor = MoveTo<SectionConfig>(f, f.Control(WordTools.ELEM_BODY_FORMAT));
                Word.ContentControl section = f.Control(WordTools.ELEM_SECTION);
                MultiFilter filter = Get<MultiFilter>(editor, "filter1");
                ListBox list = Get<ListBox>(filter, "filterList");
                // The edit box is a child of the list box and serves both for adding and for
                // renaming entries.
                TextBox edit = AddInFixture.Find<TextBox>(list, c => true);
                Assert.Empty(list.Items);

                // Added: a new entry opens for editing; the delimiter cannot be typed into a name.
                Get<Button>(filter, "addButton").PerformClick();
                // The Quality checker pane opening meanwhile leaves the box its focus.
                AddInFixture.Until(() => f.AddIn.HasErrorCheckerTaskPane(), 3000);
                // Checked after the checker's pane has opened, since that pane could have taken
                // the focus.
                Assert.True(edit.Focused);
                // The pipe separates filters in the attribute, so the box's KeyPress handler drops
                // it: Sc|ope is stored as Scope.
                Type(edit, "Sc|ope");
                // Return on key up commits the entry.
                Raise(edit, "OnKeyUp", new KeyEventArgs(Keys.Return));
                Get<Button>(filter, "addButton").PerformClick();
                Type(edit, "Aims");
                Raise(edit, "OnKeyUp", new KeyEventArgs(Keys.Return));
                Assert.Equal("Scope|Aims", Attr(section, WordTools.ATTR_FILTER));
                // The title and body texts are rewritten from the filters joined by a semicolon
                // and space, replacing Allergies and Allergy list.
                Assert.Equal("Title of Scope; Aims", WordTools.GetChild(section, WordTools.ELEM_TITLE_FORMAT).Range.Text);
                Assert.Equal("Content of Scope; Aims", WordTools.GetChild(section, WordTools.ELEM_BODY_FORMAT).Range.Text);

                // Edited in place (F2).
                Pick(list, 1);
                // F2 opens the chosen second entry for editing; the stored value shows Plan
                // replacing Aims rather than being appended to it.
                Raise(list, "OnKeyDown", new KeyEventArgs(Keys.F2));
                Type(edit, "Plan");
                Raise(edit, "OnKeyUp", new KeyEventArgs(Keys.Return));
                Assert.Equal("Scope|Plan", Attr(section, WordTools.ATTR_FILTER));

                // Reordered, then removed.
                Pick(list, 1);
                // Up moves the selected entry one place, from index 1 to 0.
                Get<Button>(filter, "upButton").PerformClick();
                Assert.Equal("Plan|Scope", Attr(section, WordTools.ATTR_FILTER));
                Pick(list, 1);
                // Index 1 now holds Scope.
                Get<Button>(filter, "removeButton").PerformClick();
                Assert.Equal("Plan", Attr(section, WordTools.ATTR_FILTER));
                Assert.Equal("Title of Plan", WordTools.GetChild(section, WordTools.ELEM_TITLE_FORMAT).Range.Text);
                Assert.Equal("Content of Plan", WordTools.GetChild(section, WordTools.ELEM_BODY_FORMAT).Range.Text);
                // The subsection keeps its place after the rewritten title and body.
                Assert.StartsWith("Title of Plan\rContent of Plan\rDrugs\r", section.Range.Text);
            }
        }

        [Fact]
        public void ABlankFilterIsRemovedOnceAndTheOtherFiltersStay()
        {
            using (AddInFixture f = Start())
            {
                MultiFilter filter = Get<MultiFilter>(MoveTo<SectionConfig>(f, f.Control(WordTools.ELEM_BODY_FORMAT)), "filter1");
                ListBox list = Get<ListBox>(filter, "filterList");
                TextBox edit = AddInFixture.Find<TextBox>(list, c => true);
                Get<Button>(filter, "addButton").PerformClick();
                Type(edit, "Plan");
                Raise(edit, "OnKeyUp", new KeyEventArgs(Keys.Return));

                Get<Button>(filter, "addButton").PerformClick();
                // The second entry is left blank.
                edit.Clear();
                Raise(edit, "OnKeyUp", new KeyEventArgs(Keys.Return));
                // Then a click elsewhere.
                Raise(edit, "OnLostFocus", EventArgs.Empty);

                // Return and the lost focus both end the edit of the same blank entry; only that
                // entry may go, so Plan stays in both the attribute and the list.
                Assert.Equal("Plan", Attr(f.Control(WordTools.ELEM_SECTION), WordTools.ATTR_FILTER));
                Assert.Equal(new[] { "Plan" }, list.Items.Cast<string>());
            }
        }

        [Fact]
        public void TableLayoutAndListFormatAreStored()
        {
            using (AddInFixture f = Start())
            {
                SectionConfig editor = MoveTo<SectionConfig>(f, f.Control(WordTools.ELEM_TITLE_FORMAT));
                Word.ContentControl section = f.Control(WordTools.ELEM_SECTION);

                TableConfig table = Get<TableConfig>(editor, "tableConfig1");
                // The table group's button adds a TableFormat child to the section.
                AddRemove(table, "expandableGroupBox1");
                Word.ContentControl format = WordTools.GetChild(section, WordTools.ELEM_TABLEFORMAT);
                Assert.NotNull(format);
                // A plain-text table type starts with one column; "+" adds another, the grid edits them.
                Get<ComboBox>(table, "formatCombo").SelectedItem = WordTools.VAL_TABLEFORMATTYPE_FANCY_DISP;
                // The combo shows the display name, while the attribute stores the matching type
                // value.
                Assert.Equal(WordTools.VAL_TABLEFORMATTYPE_FANCY, Attr(format, WordTools.ATTR_TABLETYPE));
                Assert.Equal("20;L;1", Attr(format, WordTools.ATTR_TABLECONFIG));
                Get<Button>(table, "addButton").PerformClick();
                Get<DataGridView>(table, "dataGridView1").Rows[0].Cells[1].Value = 30;
                // Entries are separated by #. Row 0, cell 1 of the grid maps to the first field of
                // the first entry: 30 there yields 30;L;1, while the other entry keeps 20;L;1.
                Assert.Equal("30;L;1#20;L;1", Attr(format, WordTools.ATTR_TABLECONFIG));

                Get<CheckBox>(editor, "enumerationBox").Checked = true;
                // The enumeration box adds an EnumerationFormat child to the section.
                Assert.NotNull(WordTools.GetChild(section, WordTools.ELEM_ENUMERATIONFORMAT));
            }
        }

        [Fact]
        public void PlainTextSettingsDialogStoresItsAttributes()
        {
            using (AddInFixture f = Start())
            {
                SectionConfig editor = MoveTo<SectionConfig>(f, f.Control(WordTools.ELEM_TITLE_FORMAT));
                Word.ContentControl section = f.Control(WordTools.ELEM_SECTION);

                // The modal dialog: local settings, a suffix (Return is not taken, Tab is written as {TAB}),
                // every spacing at once, OK.
                string title = AddInFixture.Answer(delegate(Form dlg)
                {
                    Get<RadioButton>(dlg, "useLocalSettingsBox").Checked = true;
                    Type(Get<TextBox>(dlg, "customNumberingSuffix"), ")\r\t");
                    Get<ComboBox>(dlg, "setAll").SelectedItem = "2";
                    Get<Button>(dlg, "okButton").PerformClick();
                }, delegate { Get<Button>(editor, "plainTextButton").PerformClick(); });
                // A title that is not null shows that a modal dialog opened and reached the
                // delegate, which closed it with OK.
                Assert.NotNull(title);
                Assert.Equal("True", Attr(section, WordTools.ATTR_LOCAL_PLAINTEXT_SETTINGS));
                Assert.Equal("){TAB}", Attr(section, WordTools.ATTR_CUSTOM_NUMBERING_SUFFIX));
                Assert.Equal("2", Attr(section, WordTools.ATTR_LIST_TABLE_SPACING));
                // With local plain-text settings, the continual numbering box is disabled.
                Assert.False(Get<CheckBox>(editor, "continualNumberBox").Enabled);

                // A stored spacing that the list does not offer is kept on OK.
                WordTools.SetAttribute(section, WordTools.ATTR_PARA_PARA_SPACING, "0");
                // OK without changes keeps the paragraph spacing of 0 set directly above, even
                // though the list does not offer it, and the list spacing of 2 from the first
                // dialog.
                AddInFixture.Answer(delegate(Form dlg) { Get<Button>(dlg, "okButton").PerformClick(); },
                    delegate { Get<Button>(editor, "plainTextButton").PerformClick(); });
                Assert.Equal("0", Attr(section, WordTools.ATTR_PARA_PARA_SPACING));
                Assert.Equal("2", Attr(section, WordTools.ATTR_LIST_TABLE_SPACING));
            }
        }

        [Fact]
        public void NameAndAddressPartsAreAddedRemovedAndGivenDefaultText()
        {
            using (AddInFixture f = Start())
            {
                // The cursor in FirstNameFormat shows the address editor with the name parts.
                AddressConfig editor = MoveTo<AddressConfig>(f, f.Control(WordTools.ELEM_FNAME_FORMAT));
                Word.ContentControl name = f.Control(WordTools.ELEM_NAME);
                Word.ContentControl address = f.Control(WordTools.ELEM_ADDRESS);

                // The template's Name has no middle name, so this click adds one; it has a last
                // name, so the next click removes it.
                AddRemove(Get<AddRemoveElementConfig>(editor, "middleConfig"), "groupBox3");
                Assert.NotNull(WordTools.GetChild(name, WordTools.ELEM_MNAME_FORMAT));
                AddRemove(Get<AddRemoveElementConfig>(editor, "lastConfig"), "groupBox3");
                Assert.Null(WordTools.GetChild(name, WordTools.ELEM_LNAME_FORMAT));
                // The address parts are on the second tab, shown with the cursor in an address part.
                editor = MoveTo<AddressConfig>(f, f.Control(WordTools.ELEM_CITY_FORMAT));
                // State is added after City in the same paragraph, as the document text City then
                // State, followed by the Plan section, shows.
                AddRemove(Get<AddRemoveElementConfig>(editor, "stateConfig"), "groupBox3");
                Assert.NotNull(WordTools.GetChild(address, WordTools.ELEM_STATE_FORMAT));
                Assert.Contains("CityState\rPlan", f.Doc.Content.Text);

                // A default name part leaves no room for conditional text around the name.
                Assert.True(Get<CheckBox>(editor, "preNameConditionalBox").Enabled);
                // Typing Dr stores the default text on FirstNameFormat and disables the pre-name
                // conditional box.
                Type(Get<AddRemoveElementConfig>(editor, "firstConfig").DefaultBox, "Dr");
                Assert.Equal("Dr", Attr(WordTools.GetChild(name, WordTools.ELEM_FNAME_FORMAT), WordTools.ATTR_DEFAULT_TEXT));
                Assert.False(Get<CheckBox>(editor, "preNameConditionalBox").Enabled);
            }

            // With the cursor in a second name block, a part goes to the first one, which the editor shows.
            using (AddInFixture f = new AddInFixture(AddInFixture.Document(AddInFixture.Cc("AMP",
                AddInFixture.Cc(WordTools.ELEM_NAME, AddInFixture.Cc(WordTools.ELEM_FNAME_FORMAT, AddInFixture.P("First"))),
                AddInFixture.Cc(WordTools.ELEM_NAME, AddInFixture.P("Second"), AddInFixture.Cc(WordTools.ELEM_FNAME_FORMAT, AddInFixture.P("F2")))))))
            {
                AddInFixture.ClickRibbon("Configuration");
                // The cursor is collapsed to the start of the second Name, at its Second
                // paragraph; the middle name added next goes to the first Name block, not to the
                // one holding the cursor.
                AddressConfig editor = MoveTo<AddressConfig>(f, f.Control(WordTools.ELEM_NAME, 1));
                AddRemove(Get<AddRemoveElementConfig>(editor, "middleConfig"), "groupBox3");
                Assert.NotNull(WordTools.GetChild(f.Control(WordTools.ELEM_NAME), WordTools.ELEM_MNAME_FORMAT));
                Assert.Null(WordTools.GetChild(f.Control(WordTools.ELEM_NAME, 1), WordTools.ELEM_MNAME_FORMAT));
            }
        }

        [Fact]
        public void FormatDefaultTextAndBookmarkStyleCodeAreStored()
        {
            using (AddInFixture f = Start())
            {
                FormatNodeConfig format = MoveTo<FormatNodeConfig>(f, f.Control(WordTools.ELEM_FORMAT));
                // Leading and trailing spaces are trimmed from the stored default text.
                Type(Get<TextBox>(format, "defaultTextBox"), " n/a ");
                Assert.Equal("n/a", Attr(f.Control(WordTools.ELEM_FORMAT), WordTools.ATTR_DEFAULT_TEXT));

                BookmarkNodeConfig bookmark = MoveTo<BookmarkNodeConfig>(f, f.Control(WordTools.ELEM_BOOKMARKFORMAT));
                // For a bookmark the typed text is stored trimmed as the style code and written
                // untrimmed as the element's own text in place of bm; the Conditional's paragraph
                // still follows it.
                Type(Get<TextBox>(bookmark, "defaultTextBox"), "H1 ");
                Word.ContentControl bm = f.Control(WordTools.ELEM_BOOKMARKFORMAT);
                Assert.Equal("H1", Attr(bm, WordTools.ATTR_STYLECODE));
                Assert.Equal("H1 ", bm.Range.Text);
                Assert.Contains("H1 \rif any", f.Doc.Content.Text);
            }
        }

        [Fact]
        public void ConditionCustomPropertyAndXPathAreInsertedAtTheCursor()
        {
            using (AddInFixture f = Start())
            {
                ConditionBlockConfig editor = MoveTo<ConditionBlockConfig>(f, f.Control(WordTools.ELEM_CONDITIONAL));
                // Each button inserts its element at the cursor, inside the template's
                // Conditional.
                Get<Button>(editor, "addCondition").PerformClick();
                Get<Button>(editor, "addADT").PerformClick();
                Get<Button>(editor, "addXPath").PerformClick();

                // Two Conditionals: the template's and the added one; the asserts below require
                // that the XPath's parent is a Conditional.
                Assert.Equal(2, Count(f, WordTools.ELEM_CONDITIONAL));
                Assert.Equal(1, Count(f, WordTools.ELEM_CUSTOMPROPERTY));
                Assert.Equal(1, Count(f, WordTools.ELEM_XPATH));
                Word.ContentControl xpath = f.Control(WordTools.ELEM_XPATH);
                Assert.Equal(WordTools.ELEM_CONDITIONAL, xpath.ParentContentControl.Tag);
            }
        }

        [Fact]
        public void AConditionAddedInsideAConditionalStandsOnItsOwnLine()
        {
            // The Conditional sits inline, between two runs of a single paragraph.
            using (AddInFixture f = new AddInFixture(AddInFixture.Document(AddInFixture.Cc("AMP", "<w:p><w:r><w:t>Follow-up </w:t></w:r>"
                + AddInFixture.Cc(WordTools.ELEM_CONDITIONAL, "<w:r><w:t>if any</w:t></w:r>") + "<w:r><w:t> done</w:t></w:r></w:p>"))))
            {
                // Added at the start of the Conditional's text, then at its end: its markers are no line breaks.
                AddInFixture.ClickRibbon("Configuration");
                // The first insertion, with the cursor at the start of the Conditional's range.
                Get<Button>(MoveTo<ConditionBlockConfig>(f, f.Control(WordTools.ELEM_CONDITIONAL)), "addCondition").PerformClick();
                Word.Range end = f.Control(WordTools.ELEM_CONDITIONAL).Range;
                // Setting Start to End collapses the range to the Conditional's end before it is
                // selected.
                end.Start = end.End;
                end.Select();
                // The visible editor is looked up again after the cursor moved, rather than
                // reused.
                Get<Button>(AddInFixture.Find<ConditionBlockConfig>(f.AddIn.ConfigPanel, e => e.Visible), "addCondition").PerformClick();

                // Still one paragraph: each inserted Conditional text has a line feed on each
                // side, one before if any and one after it, and only the final carriage return
                // ends the paragraph.
                Assert.Equal("Follow-up \nConditional text\nif any\nConditional text\n done\r", f.Doc.Content.Text);
            }
        }

        [Fact]
        public void SaveWritesTheAttributesToVariablesAndRemindsOfTheStylesheet()
        {
            using (AddInFixture f = Start())
            {
                AMPConfig editor = MoveTo<AMPConfig>(f, f.Control("AMP"));
                // A changed attribute, so that Save has something to write.
                Get<CheckBox>(editor, "hideSectionsWithEmptyBody").Checked = true;
                string xslt = WordTools.GetPreviewControl().getStyleSheetFilename();
                // Creating the file the preview control names means a compiled stylesheet exists,
                // which Save then reminds of through a modal dialog, answered here with OK.
                File.WriteAllText(xslt, "<xsl:stylesheet/>");
                try
                {
                    Assert.NotNull(AddInFixture.Answer(DialogResult.OK, delegate { f.Doc.Save(); }));
                }
                finally
                {
                    // Deleted in finally, so that the next Save and later tests find no
                    // stylesheet.
                    File.Delete(xslt);
                }
                Word.ContentControl amp = f.Control("AMP");
                // Save writes the AMP control's attributes into a document variable named by the
                // control's ID; only HideBody was set on the template's AMP element.
                Assert.Equal("HideBody=\"True\"", WordTools.GetVariable(amp.ID, null));
                // Save also sets mm_askLogin to True.
                Assert.Equal("True", WordTools.GetVariable("mm_askLogin", null));

                // Without a compiled stylesheet there is nothing to remind of.
                Assert.Null(AddInFixture.Answer(DialogResult.OK, delegate { f.Doc.Save(); }));
            }
        }
    }
}
