/*
 * These tests start the add-in on a document through AddInFixture, move the Word cursor with
 * MoveTo and press ribbon buttons with ClickRibbon, then check which task panes exist and what the
 * ribbon shows. Being in the "AddIn" xUnit collection keeps them from running in parallel with the
 * other add-in tests. Pump and Until give the add-in's delayed work time to run before the
 * assertions. The checks cover the configuration pane, the library pane, the quality checker and
 * the cleanup on shutdown.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AMP.TaskPanel.Config.Elements;
using AMP.TaskPanel.Templates;
using Xunit;
using Word = Microsoft.Office.Interop.Word;
using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.Tests
{
    [Collection("AddIn")]
    public class StartTests
    {
        /// <summary>
        /// Single throws if no control or more than one control in the configuration panel is
        /// visible, so every call also checks that exactly one editor is shown.
        /// </summary>
        private static Control Editor(AddInFixture fx)
        {
            return fx.AddIn.ConfigPanel.Controls.Cast<Control>().Single(c => c.Visible);
        }

        [Fact]
        public void ConfigurationPaneFollowsTheCursor()
        {
            using (AddInFixture fx = new AddInFixture(AddInFixture.Template))
            {
                // The Configuration ribbon button toggles the pane: this first click opens it and
                // the click at the end of the test closes it again.
                AddInFixture.ClickRibbon("Configuration");
                Assert.True(fx.AddIn.HasConfigurationTaskPane());

                // Each move puts the cursor in a control with a different tag, and the pane must
                // swap to the matching editor type; the outer AMP control gets the document-level
                // AMPConfig.
                fx.MoveTo(fx.Control("TitleFormat", 1));
                Assert.IsType<SectionConfig>(Editor(fx));
                fx.MoveTo(fx.Control("FirstNameFormat"));
                Assert.IsType<AddressConfig>(Editor(fx));
                fx.MoveTo(fx.Control("Format"));
                Assert.IsType<FormatNodeConfig>(Editor(fx));
                fx.MoveTo(fx.Control("BookmarkFormat"));
                Assert.IsType<BookmarkNodeConfig>(Editor(fx));
                fx.MoveTo(fx.Control("Conditional"));
                Assert.IsType<ConditionBlockConfig>(Editor(fx));
                fx.MoveTo(fx.Control("AMP"));
                Assert.IsType<AMPConfig>(Editor(fx));

                AddInFixture.ClickRibbon("Configuration");
                Assert.False(fx.AddIn.HasConfigurationTaskPane());
            }
        }

        [Fact]
        public void CursorOutsideAnyElementShowsTheDocumentSettings()
        {
            using (AddInFixture fx = new AddInFixture(AddInFixture.Template))
            {
                fx.MoveTo(fx.Control("Section"));
                AddInFixture.ClickRibbon("Configuration");
                Assert.IsType<SectionConfig>(Editor(fx));

                // Collapsing the whole content range to its start puts the cursor before every
                // control, so the pane falls back to the AMPConfig editor.
                Word.Range start = fx.Doc.Content;
                object dir = Word.WdCollapseDirection.wdCollapseStart;
                start.Collapse(ref dir);
                start.Select();
                Assert.IsType<AMPConfig>(Editor(fx));
            }
        }

        [Fact]
        public void ClosingTheLastDocumentDisablesTheRibbon()
        {
            using (AddInFixture fx = new AddInFixture(AddInFixture.Template))
            {
                // Opening and closing a second document leaves the template open, so the ribbon
                // must stay enabled.
                Word.Document second = fx.App.Documents.Add();
                second.Close();
                Assert.True(AddInFixture.RibbonControl<CheckBox>("Configuration").Enabled);

                // The panes go with the document's window.
                AddInFixture.ClickRibbon("Library");
                fx.MoveTo(fx.Control("Conditional"));
                // Waits up to 3000 ms for the error checker pane to appear after the cursor enters
                // the Conditional element.
                AddInFixture.Until(() => fx.AddIn.HasErrorCheckerTaskPane(), 3000);
                // Closed within the second after a cursor move, before its check starts.
                fx.MoveTo(fx.Control("Section"));
                fx.Doc.Close();
                // The 1500 ms pump lets any check scheduled by the last cursor move fire after the
                // document is gone; the asserts then show that it neither re-enabled the ribbon
                // nor re-created a pane.
                AddInFixture.Pump(1500);
                Assert.False(AddInFixture.RibbonControl<CheckBox>("Configuration").Enabled);
                Assert.False(AddInFixture.RibbonControl<CheckBox>("Library").Enabled);
                Assert.False(fx.AddIn.HasLibraryTaskPane());
                Assert.False(fx.AddIn.HasErrorCheckerTaskPane());
            }
        }

        [Fact]
        public void ShutdownRemovesThePanesAndThePreviewFiles()
        {
            using (AddInFixture fx = new AddInFixture(AddInFixture.Template))
            {
                // A file placed in the preview directory must be deleted by Unload, as checked at
                // the end.
                string preview = Path.Combine(WordTools.GetPreviewDir(), "preview.xml");
                File.WriteAllText(preview, "<x/>");
                AddInFixture.ClickRibbon("Configuration");
                AddInFixture.ClickRibbon("Library");
                Assert.True(fx.AddIn.HasLibraryTaskPane());

                fx.AddIn.Unload();

                Assert.False(fx.AddIn.HasConfigurationTaskPane());
                Assert.False(fx.AddIn.HasLibraryTaskPane());
                Assert.Null(fx.AddIn.ConfigPanel);
                Assert.False(File.Exists(preview));
            }
        }

        [Fact]
        public void DeferredPanelUpdateRunsOncePerDelete()
        {
            string ns = "http://www.welrevan.com/AMP.xsd";
            // The document starts with a single AMP control holding one paragraph, "x".
            using (AddInFixture fx = new AddInFixture(AddInFixture.Document(AddInFixture.Cc("AMP", AddInFixture.P("x")))))
            {
                // XML nodes that come in after opening (an opened document's are upgraded).
                Word.Range end = fx.Doc.Content;
                end.Start = end.End;
                WordTools.InsertXML(end, "<a:Section xmlns:a=\"" + ns + "\"><w:p><w:r><w:t>one</w:t></w:r></w:p></a:Section>"
                    + "<a:Section xmlns:a=\"" + ns + "\"><w:p><w:r><w:t>two</w:t></w:r></w:p></a:Section>");
                AddInFixture.ClickRibbon("Configuration");
                // After the first delete the remaining section moves up to index 1, so deleting
                // index 1 twice removes both inserted sections.
                fx.Doc.XMLNodes[1].Delete();
                fx.Doc.XMLNodes[1].Delete();
                AddInFixture.Pump(500);

                // The editor is hidden after the first update has run; if a second queued update
                // were still pending, the next pump would show it again, so a still hidden editor
                // means the two deletes produced one update.
                Control editor = Editor(fx);
                editor.Visible = false;
                AddInFixture.Pump(500);
                Assert.False(editor.Visible);
            }
        }

        [Fact]
        public void RibbonFollowsTheCheckerFromItsThread()
        {
            using (AddInFixture fx = new AddInFixture(AddInFixture.Template))
            {
                // With this flag set, WinForms throws when a control is touched from a thread
                // other than the one that created it, so the checker must update the ribbon on the
                // UI thread. It is reset in finally so the other tests in the collection don't
                // inherit it.
                Control.CheckForIllegalCrossThreadCalls = true;
                try
                {
                    fx.MoveTo(fx.Control("Conditional"));
                    AddInFixture.Pump(3000);
                }
                finally
                {
                    Control.CheckForIllegalCrossThreadCalls = false;
                }

                Assert.True(fx.AddIn.HasErrorCheckerTaskPane());
                CheckBox checker = AddInFixture.RibbonControl<CheckBox>("Quality checker");
                Assert.True(checker.Checked);
                // The checkbox label carries the current error count in parentheses.
                Assert.Equal("Quality checker (" + fx.AddIn.ErrorCount() + ")", checker.Text);
                Assert.NotEqual(0, fx.AddIn.ErrorCount());
            }
        }

        [Fact]
        public void LibraryPaneFollowsTheRibbonChoice()
        {
            using (AddInFixture fx = new AddInFixture(AddInFixture.Template))
            {
                // The Group combo box stays disabled until the library pane is opened.
                Assert.False(AddInFixture.RibbonControl<ComboBox>("Group").Enabled);
                fx.MoveTo(fx.Control("Section"));
                AddInFixture.ClickRibbon("Library");
                ComboBox groups = AddInFixture.RibbonControl<ComboBox>("Group");
                Assert.True(groups.Enabled);

                groups.SelectedItem = groups.Items.Cast<object>().Single(g => g.ToString() == WordTools.WELREVAN_LIB_GENERIC);

                // The predicate accepts any control, so this takes the first LibrarySelector found
                // in the library panel.
                LibrarySelector selector = AddInFixture.Find<LibrarySelector>(fx.AddIn.LibraryPanel, c => true);
                Assert.Equal(WordTools.WELREVAN_LIB, selector.getCurrentTemplateLibrary().LibName);
                Assert.Equal(WordTools.WELREVAN_LIB_GENERIC, selector.getCurrentTemplateLibraryGroup().GroupName);
                Assert.Equal(WordTools.WELREVAN_LIB_GENERIC, WordTools.Ribbon.selectedGroupName());
            }
        }
    }
}
