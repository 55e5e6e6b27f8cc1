using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

using AMP.Upgrade;
using Word = Microsoft.Office.Interop.Word;

using Office = Microsoft.Office.Core;
using Tools = Microsoft.Office.Tools;

using Ribbon = Microsoft.Office.Tools.Ribbon;
using AMP.CDA;
using AMP.CDA.Wordtools;
using AMP.CDA.Wordtools.Ribbon;
using WordTools = AMP.WordDocumentTools.WordTools;


namespace AMP
{
    /// <summary>
    /// The Main Class of the Document
    /// (will be invoked when starting word using the Add-In)
    /// </summary>
    public sealed partial class ThisAddIn
    {

        /// <summary>
        /// Current XMLNode currently under mouse Cursor
        /// </summary>
        static public Word.XMLNode rootParentOfSelectedNode_ = null;

        /// <summary>
        /// Current XMLNode currently under mouse Cursor
        /// </summary>
        static public Word.XMLNode selectedNode_ = null;

        /// <summary>
        /// Current ContentControl under Mouse-Cursor
        /// </summary>
        static public Word.ContentControl selectedControl_ = null;

        /// <summary>
        /// Current ContentControl under Mouse-Cursor
        /// </summary>
        static public Word.ContentControl rootParentSelectedControl_ = null;

        /// <summary>
        /// The Nodes used in a Template
        /// </summary>
        static public TaskPanel.Templates.TemplateLibraryCollection TemplateLibraryCollection = null;

        /// <summary>
        /// The Library that contains all the CDA Defintions and Stylesheets
        /// </summary>
        static public CdaLibrary CdaLibrary = null;
        private readonly string CONFIGURATION_NAME = "AMP Configuration";
        private readonly string LIBRARY_NAME = "AMP Library";
        private readonly string ERRORCHECKER_NAME = "AMP Quality Checker";

        /// <summary>
        /// Windows Form - to invoke UI stuff
        /// </summary>
        private Form form;

        /// <summary>
        /// Thread for Error reporting
        /// </summary>
        static private TaskPanel.Error.ErrorThread errorThread_;

        /// <summary>
        /// The Configuration Task Pane
        /// </summary>
        private Tools.CustomTaskPane ctpConfiguration_;

        /// <summary>
        /// The Library Task Pane
        /// </summary>
        private Tools.CustomTaskPane ctpLibrary_;

        /// <summary>
        /// The Error Check Task Pane
        /// </summary>
        private Tools.CustomTaskPane ctpErrorChecker_;

        /// <summary>
        /// The Configuration Task Pane itself
        /// </summary>
        private TaskPanel.Config.Configuration configPanel_;

        /// <summary>
        /// The Library Task Pane itself
        /// </summary>
        private TaskPanel.Templates.Library libraryPanel_;

        /// <summary>
        /// The Error Check Task Pane itself
        /// </summary>
        private TaskPanel.Error.ErrorControl errorPanel_;

        /// <summary>
        /// Overall updateroutine for the UI
        /// </summary>
        public event UIUpdateRequestEventHandler UIUpdateRequest;

        /// <summary>
        /// Handler for UI updates
        /// </summary>
        /// <param name="sender">object that has raised the event</param>
        /// <param name="e">event arge</param>
        public void OnUIUpdateRequest(object sender, EventArgs e)
        {
            if (UIUpdateRequest != null)
                UIUpdateRequest(sender, e);
        }

        /// <summary>
        /// Handler for UI updates
        /// </summary>
        /// <param name="sender">object that has raised the event</param>
        /// <param name="e">event arge</param>
        public delegate void UIUpdateRequestEventHandler(object sender, EventArgs e);

        /// <summary>
        /// update ribbon request
        /// </summary>
        public event RibbonLibUpdateRequestEventHandler RibbonLibUpdateRequest;

        /// <summary>
        /// handle update ribbon request
        /// </summary>
        /// <param name="e">event</param>
        public void OnRibbonLibUpdateRequest(EventArgs e)
        {
            if (RibbonLibUpdateRequest != null)
                RibbonLibUpdateRequest(this, e);
        }

        /// <summary>
        /// update ribbon evrnt handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        public delegate void RibbonLibUpdateRequestEventHandler(object sender, EventArgs e);

        /// <summary>
        /// get error thread
        /// </summary>
        /// <returns>error thread</returns>
        public TaskPanel.Error.ErrorThread getErrorThread()
        {
            return errorThread_;
        }

        /// <summary>
        /// get the pane that shows errors
        /// </summary>
        /// <returns>error panel</returns>
        public TaskPanel.Error.ErrorControl getErrorControl()
        {
            return errorPanel_;
        }

        /// <summary>
        /// Returns the current Configuration Panel
        /// </summary>
        public TaskPanel.Config.Configuration ConfigPanel
        {
            get { return configPanel_; }
        }

        /// <summary>
        /// gets the libary panel
        /// </summary>
        public TaskPanel.Templates.Library LibraryPanel
        {
            get { return libraryPanel_; }
        }

        /// <summary>
        /// delte old preivew file
        /// </summary>
        static public void deleteOldPreviewFiles()
        {

            // GetFiles sits outside any try, so a missing or unreadable preview directory throws
            // to the caller; only single-file failures below are caught.
            string[] previewFiles = Directory.GetFiles(WordTools.GetPreviewDir());
            foreach (string currentFile in previewFiles)
            {
                TimeSpan t = DateTime.Now - File.GetLastWriteTime(currentFile);
                // Age is measured from the last write time, not from creation. A file written 2
                // days and 1 hour ago is deleted; one written 47 hours ago is kept.
                if (t.TotalDays > 2)
                {
                    // The try is per file, so one locked file is logged and skipped while the rest
                    // of the loop goes on.
                    try
                    {
                        AnyModalCds.ErrorReporting.ErrorUtil.ReportSilentMsg("Deleting file " + currentFile);
                        File.Delete(currentFile);
                    }
                    catch (Exception ex)
                    {
                        AnyModalCds.ErrorReporting.ErrorUtil.ReportSilentException(ex);
                    }
                }
            }
        }

        /// <summary>
        /// handle word close doc event to check if word is closed
        /// </summary>
        /// <param name="Doc">document</param>
        /// <param name="Cancel">cancel event</param>
        void Application_DocumentBeforeClose(Word.Document Doc, ref Boolean Cancel)
        {
            // The document being closed still counts here, so a count of 1 means it is the last
            // one open.
            if (this.Application.Documents.Count == 1)
            {
                //this is the last document of amp - close ribbon
                WordTools.Ribbon.DisableRibbon();
            }
        }

        /// <summary>
        /// Sets the defaults on the amp note
        /// </summary>
        public void ensureDefaultsOnAmpNode()
        {
            if (WordTools.useContentControls)
            {
                Word.ContentControl amp = WordTools.GetMainDocumentAmpControl();
            }
        }

        /// <summary>
        /// handle save doc event
        /// </summary>
        /// <param name="Doc">doc</param>
        /// <param name="SaveAsUI">value...</param>
        /// <param name="Cancel">cancel</param>
        void Application_DocumentBeforeSave(Word.Document Doc, ref Boolean SaveAsUI, ref Boolean Cancel)
        {

            //actually, word is only supporting 1 document at a time - so the wordtools about active doc is working good enough
            if (Amp1ToAmp2b.isAMP1(WordTools.GetActiveDocument()))
            {
                // Document variables hold strings, so the flag is stored as the text form of true.
                WordTools.SetVariable("mm_askUpgrade", Convert.ToString(true));
            }

            // This flag is set on every save, whatever the document's version.
            WordTools.SetVariable("mm_askLogin", Convert.ToString(true));

            if (WordTools.HasAmpNode())
            {
                if (WordTools.useContentControls)
                {
                    ensureDefaultsOnAmpNode();
                    // Placeholder content is written back into variables before Word writes the
                    // file.
                    WordTools.placeHolder2Var();
                }


                string xsltFile = WordTools.GetPreviewControl().getStyleSheetFilename();

                // The reminder appears only when a compiled stylesheet exists on disk and the
                // preview control has not opted out of the prompt.
                if (File.Exists(xsltFile) && (!WordTools.GetPreviewControl().DontAskForXsltSave()))
                {
                    MessageBox.Show("Please remember to also save the compiled template");
                }
            }
        }

        /// <summary>
        /// Event-Handling for XMLValidationError
        /// </summary>
        /// <param name="Vadiditionerror">Vadiditionerror</param>
        void Application_XMLValidationError(Word.XMLNode Vadiditionerror)
        {
            //do NOT update the ribbon here,
            //the problem is, that this event is raised for problems in the complete document
            //so all changes are refused, if there is a error in a newly inserted document
            //(see delete failed)
        }

        /// <summary>
        /// track current selected xml node and root parent node
        /// </summary>
        /// <param name="Sel">selection</param>
        /// <param name="OldXMLNode">old xml node</param>
        /// <param name="NewXMLNode">new xml node</param>
        /// <param name="Reason">reason</param>
        void Application_XMLSelectionChange(Word.Selection Sel, Word.XMLNode OldXMLNode, Word.XMLNode NewXMLNode, ref int Reason)
        {
            // The selected node and its root parent are stored before the panel and ribbon are
            // refreshed, because both of those read these static fields.
            selectedNode_ = NewXMLNode;
            rootParentOfSelectedNode_ = WordTools.FindRootParent(NewXMLNode);
            UpdateConfigurationPanel();
            WordTools.Ribbon.UpdateRibbon();
        }

        /// <summary>
        /// upgrade filters with #
        /// </summary>
        /// <param name="node">node</param>
        static private void upgradeFilterSeperator(Word.XMLNode node)
        {
            // Sections, subsections and subsubsections are treated the same way: each '#' in the
            // filter becomes the current delimiter. A missing filter reads as empty and is written
            // back as empty.
            if (node.BaseName == WordTools.ELEM_SECTION)
            {
                String filter = WordTools.GetAttribute(node, WordTools.ATTR_FILTER, "");
                filter = filter.Replace('#', WordTools.FILTER_DELIMITER);
                WordTools.SetAttribute(node, WordTools.ATTR_FILTER, filter);
            }
            if (node.BaseName == WordTools.ELEM_SUBSECTION)
            {
                String filter = WordTools.GetAttribute(node, WordTools.ATTR_FILTER, "");
                filter = filter.Replace('#', WordTools.FILTER_DELIMITER);
                WordTools.SetAttribute(node, WordTools.ATTR_FILTER, filter);
            }
            if (node.BaseName == WordTools.ELEM_SUBSUBSECTION)
            {
                String filter = WordTools.GetAttribute(node, WordTools.ATTR_FILTER, "");
                filter = filter.Replace('#', WordTools.FILTER_DELIMITER);
                WordTools.SetAttribute(node, WordTools.ATTR_FILTER, filter);
            }

            if (node.ChildNodes != null)
            {
                // The recursion covers the whole subtree. Word node collections start at 1, so the
                // loop runs from 1 up to and including Count.
                for (int j = 1; j <= node.ChildNodes.Count; j++)
                {
                    upgradeFilterSeperator(node.ChildNodes[j]);
                }
            }

        }

        /// <summary>
        /// upgrade filters with #
        /// </summary>
        static private void upgradeFilterSeperator()
        {
            Word.XMLNodes xmlNodes;

            // Every top-level node of the story is upgraded, along with all of its descendants.
            xmlNodes = WordTools.GetStoryXml();

            for (int i = 1; i <= xmlNodes.Count; i++)
            {
                upgradeFilterSeperator(xmlNodes[i]);
            }
        }


        /// <summary>
        /// upgrades an xmlnode range to content control
        /// </summary>
        /// <param name="wr">word xmlnode</param>
        /// <returns>sucess?</returns>
        static public Boolean upgradeAMP2(Word.Range wr)
        {
            ArrayList xmlNodeAl = new ArrayList();

            // The nodes are copied into a fixed list first. Each one is then taken from the front
            // exactly once, and the loop does not walk the range's live XMLNodes collection while
            // content controls are being added.
            foreach (Word.XMLNode xn in wr.XMLNodes)
            {
                xmlNodeAl.Add(xn);
            }

            while (xmlNodeAl.Count > 0)
            {

                Word.XMLNode xn = (Word.XMLNode)xmlNodeAl[0];
                xmlNodeAl.RemoveAt(0);
                try
                {
                    String baseName = xn.BaseName;

                    object range = xn.Range;

                    Word.ContentControl cc;
                    // The rich text control is laid over exactly the node's range, and the node's
                    // base name becomes the tag so the element type survives the upgrade.
                    cc = WordTools.GetActiveDocument().ContentControls.Add(Word.WdContentControlType.wdContentControlRichText, ref range);

                    cc.Tag = xn.BaseName;

                    if (cc.PlaceholderText != null)
                    {
                        // A single space replaces the placeholder text so the new control does not
                        // show a default prompt.
                        cc.PlaceholderText.Value = " ";
                    }

                    cc.BuildingBlockCategory = "";

                    // Each XML attribute is copied onto the control by name and text, so the
                    // filter and other settings move over unchanged.
                    foreach (Word.XMLNode atr in xn.Attributes)
                    {
                        String atrBaseName = atr.BaseName;
                        String value = atr.Text;

                        WordTools.SetAttribute(cc, atrBaseName, value);
                    }
                }
                catch (Exception ex)
                {
                    // A protection error means no later node can be upgraded either. The whole
                    // range is abandoned and false is returned, and the tag deletion below is
                    // skipped.
                    if (ex.Message.Contains("protected"))
                    {
                        System.Windows.Forms.MessageBox.Show("Can't upgrade Document:\n" + ex.Message);
                        return false;
                    }
                    else
                    {
                        // Any other failure is reported for the node and then retried on a range
                        // that is one character wider on each side.
                        System.Windows.Forms.MessageBox.Show("Please verify the following entry: " + xn.BaseName + "\n" + xn.Range.Text + "\n\nThere is a potential upgrade problem - fix was applied but needs to be verified. This usually happens for section definitions within tables.");

                        try
                        {
                            /*'AMP Bug #520 - Problem with clinical trials section, all are not marked as a section

                            In older versions multiple "section" dpms can lead to a wrongly upgraded document resulting in two overlapping section
                            old section
                                <Section>
                                new section
                                <Section> <Section>
                            In older AMP versions it would not allow more than one <CE:Section/> declaration in the section bracket, although it was not cleared so multiple sections
                                was allowed in older AMP versions.
                            */


                            String baseName = xn.BaseName;

                            // Duplicate is used so widening the work range leaves the node's own
                            // range alone.
                            Word.Range workRange = xn.Range.Duplicate;

                            Object Unit = Word.WdUnits.wdCharacter;
                            Object Count = 1;
                            // The end moves one character forward and the start one back. A node
                            // spanning characters 10 to 20 is retried as 9 to 21.
                            workRange.MoveEnd(ref Unit, ref Count);
                            Count = -1;
                            workRange.MoveStart(ref Unit, ref Count);

                            Object range = workRange;

                            Word.ContentControl cc;
                            cc = WordTools.GetActiveDocument().ContentControls.Add(Word.WdContentControlType.wdContentControlRichText, ref range);

                            cc.Tag = xn.BaseName;

                            if (cc.PlaceholderText != null)
                            {
                                cc.PlaceholderText.Value = " ";
                            }

                            cc.BuildingBlockCategory = "";

                            foreach (Word.XMLNode atr in xn.Attributes)
                            {
                                String atrBaseName = atr.BaseName;
                                String value = atr.Text;

                                WordTools.SetAttribute(cc, atrBaseName, value);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            //NOW delete all remaining tags

            while (wr.XMLNodes.Count > 0)
            {
                // The first item is always taken because the collection shrinks as tags are
                // deleted, and Word collections start at 1.
                Word.XMLNode xn = wr.XMLNodes[1];
                Word.Range workRange = xn.Range;
                Object Unit = Word.WdUnits.wdCharacter;
                Object Count = -1;
                Object Direction = Word.WdCollapseDirection.wdCollapseStart;
                // The range is collapsed to the node's start, and one character is deleted
                // backwards from that point. The loop repeats until the range reports no XML
                // nodes.
                workRange.Collapse(ref Direction);
                workRange.Delete(ref Unit, ref Count);
            }

            // True here means only that no protection error was hit. Nodes whose retry failed
            // still count as success.
            return true;
        }

        /// <summary>
        /// upgrades an entire document to content control (calles for header, footer)
        /// </summary>
        /// <returns>sucess?</returns>
        static public Boolean upgradeAMP2()
        {
            // Old '#' filters take the current delimiter before their nodes are converted.
            upgradeFilterSeperator();
            // The loop handles the primary, first-page and even-page footers of every section.
            Boolean bool1 = true;

            int sectionCount = WordTools.WordApp.ActiveDocument.Sections.Count;
            // Each step runs only while every earlier step has returned true, so the first
            // protected range stops all the remaining headers, footers and sections.
            for (int i = 1; i <= sectionCount; i++)
            {
                if (bool1)
                {
                    bool1 = upgradeAMP2(WordTools.WordApp.ActiveDocument.Sections[i].Footers[Word.WdHeaderFooterIndex.wdHeaderFooterPrimary].Range);
                }
                if (bool1)
                {
                    bool1 = upgradeAMP2(WordTools.WordApp.ActiveDocument.Sections[i].Footers[Word.WdHeaderFooterIndex.wdHeaderFooterFirstPage].Range);
                }
                if (bool1)
                {
                    bool1 = upgradeAMP2(WordTools.WordApp.ActiveDocument.Sections[i].Footers[Word.WdHeaderFooterIndex.wdHeaderFooterEvenPages].Range);
                }


                if (bool1)
                {
                    bool1 = upgradeAMP2(WordTools.WordApp.ActiveDocument.Sections[i].Headers[Word.WdHeaderFooterIndex.wdHeaderFooterPrimary].Range);
                }

                if (bool1)
                {
                    bool1 = upgradeAMP2(WordTools.WordApp.ActiveDocument.Sections[i].Headers[Word.WdHeaderFooterIndex.wdHeaderFooterFirstPage].Range);
                }
                if (bool1)
                {
                    bool1 = upgradeAMP2(WordTools.WordApp.ActiveDocument.Sections[i].Headers[Word.WdHeaderFooterIndex.wdHeaderFooterEvenPages].Range);
                }

                if (bool1)
                {
                    // Each section's body is done last, after its headers and footers.
                    bool1 = upgradeAMP2(WordTools.WordApp.ActiveDocument.Sections[i].Range);
                }
            }
            // The result is true only if every range was processed without a protection error.
            return bool1;
        }

        /// <summary>
        /// handle content update of a content control
        /// </summary>
        /// <param name="ContentControl">COntentcontrol</param>
        /// <param name="Content">content</param>
        private void ThisAddIn_ContentControlBeforeContentUpdate(Word.ContentControl ContentControl, ref string Content)
        {

        }

        /// <summary>
        /// handel leaving content control
        /// </summary>
        /// <param name="ContentControl">contentcontrol</param>
        /// <param name="Cancel">cancel event</param>
        private void ThisAddIn_ContentControlOnExit(Word.ContentControl ContentControl, ref bool Cancel)
        {
            try
            {
                // A control that is still showing its placeholder is given a single space on exit,
                // so the placeholder prompt is replaced by real content.
                if (ContentControl.ShowingPlaceholderText)
                {
                    ContentControl.Range.Text = " ";
                }

                // The selection is cleared only if the control being left is the one currently
                // tracked, so that leaving some other control does not reset the ribbon.
                if (selectedControl_ == ContentControl)
                {
                    selectedControl_ = null;
                    WordTools.Ribbon.UpdateRibbon();
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// handle entering contentcontrol
        /// </summary>
        /// <param name="ContentControl">contentcontrol</param>
        private void ThisAddIn_ContentControlOnEnter(Word.ContentControl ContentControl)
        {

        }


        /// <summary>
        /// handle deleting contentcontrol event
        /// </summary>
        /// <param name="OldContentControl">contentcontrol</param>
        /// <param name="InUndoRedo">raised by undo / redo</param>
        private void ThisAddIn_ContentControlBeforeDelete(Word.ContentControl OldContentControl, bool InUndoRedo)
        {

        }


        /// <summary>
        /// deleteing event...
        /// </summary>
        /// <param name="DeletedRange">DeletedRange</param>
        /// <param name="OldXMLNode">OldXMLNode</param>
        /// <param name="InUndoRedo">InUndoRedo</param>
        private void ThisAddIn_XMLBeforeDelete(Word.Range DeletedRange, Word.XMLNode OldXMLNode, bool InUndoRedo)
        {
            // The panel is not updated inside the delete event. A one-shot timer defers the update
            // until after Word has finished the deletion. A new timer replaces the field on each
            // delete, and any earlier one may still tick once.
            t = new System.Windows.Forms.Timer();
            t.Tick += new EventHandler(t_Tick);
            t.Enabled = true;
        }

        
        static System.Windows.Forms.Timer t;

        /// <summary>
        /// handle event to update panel
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        void t_Tick(object sender, EventArgs e)
        {
            //updatepanel
            UpdateConfigurationPanel();
            // The timer that ticked is disabled, so each timer fires only once, even one already
            // replaced in the field.
            ((System.Windows.Forms.Timer)sender).Enabled = false;
        }


        /// <summary>
        /// Select in a content control newly
        /// </summary>
        /// <param name="Sel">selection</param>
        void Application_WindowSelectionChange(Word.Selection Sel)
        {

            // The selection is read again from the active window rather than taken from the Sel
            // argument. A null parent control means the cursor is outside any control.
            selectedControl_ = WordTools.GetActiveWindow().Selection.Range.ParentContentControl;
            rootParentSelectedControl_ = WordTools.FindRootContentParent(selectedControl_);
            WordTools.Ribbon.UpdateRibbon();

            if (libraryPanel_ != null)
            {
                libraryPanel_.SelectionChanged();
            }
            if (WordTools.useContentControls)
            {
                // In content control mode the ribbon is refreshed a second time, after the library
                // panel has reacted to the change.
                WordTools.Ribbon.UpdateRibbon();
                UpdateConfigurationPanel();
            }

            // Control titles are cleared on every selection change.
            WordTools.clearAllContentControlTitles();

            // The error checker runs after every selection change.
            runErrorChecker();
        }

        /// <summary>
        /// Shutdown: removes the Taskpanes and deletes the preview files
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArg</param>
        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            try
            {
                // Both panes are removed inside one try, so if the first removal fails the second
                // one is skipped.
                RemoveConfigurationTaskPane();
                RemoveLibraryTaskPane();
            }
            catch (Exception)
            {

            }

            try
            {
                string previewDir = WordTools.GetPreviewDir();
                DirectoryInfo fader = new DirectoryInfo(previewDir);

                // At shutdown only the .xml preview files are deleted, and their age does not
                // matter. Files with other extensions are left for deleteOldPreviewFiles.
                FileInfo[] previewFiles = fader.GetFiles("*.xml");

                foreach (FileInfo file in previewFiles)
                {
                    try
                    {
                        string fileToDelete = file.FullName;
                        file.Delete();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// checks if configuration task panel added
        /// </summary>
        /// <returns>true / false</returns>
        public Boolean HasConfigurationTaskPane()
        {

            try
            {
                // Panes are matched by title, so the title constants must stay unique. An
                // exception while enumerating counts as no pane.
                foreach (Tools.CustomTaskPane ctp in CustomTaskPanes)
                {
                    if (ctp.Title == CONFIGURATION_NAME)
                    {
                        return true;

                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Adds the Taskpane to Word
        /// </summary>
        public Tools.CustomTaskPane AddConfigurationTaskPane()
        {
            configPanel_ = new TaskPanel.Config.Configuration();

            ctpConfiguration_ = this.CustomTaskPanes.Add(configPanel_, CONFIGURATION_NAME);

            ctpConfiguration_.Visible = true;
            // The handler is attached after Visible is set to true, so showing the pane does not
            // trigger its own removal.
            ctpConfiguration_.VisibleChanged += new EventHandler(ctpConfiguration_VisibleChanged);

            UpdateConfigurationPanel();

            // The width is set after the panel has been filled.
            ctpConfiguration_.Width = 222;

            return ctpConfiguration_;
        }

        /// <summary>
        /// handle change of configuration task panel
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void ctpConfiguration_VisibleChanged(object sender, EventArgs e)
        {
            // When the user closes the pane it is hidden rather than disposed, so hiding is
            // treated as removal.
            if (ctpConfiguration_.Visible == false)
            {
                RemoveConfigurationTaskPane();
            }
        }

        /// <summary>
        /// Removes the Taskpane from Word
        /// </summary>
        public void RemoveConfigurationTaskPane()
        {
            // The null guard lets removal run more than once: through the hide event, through
            // shutdown, or through a direct call.
            if (ctpConfiguration_ == null)
                return;

            // The pane is removed from the collection only if it is still listed, and the fields
            // are cleared either way.
            if (HasConfigurationTaskPane())
            {
                this.CustomTaskPanes.Remove(ctpConfiguration_);
            }

            ctpConfiguration_ = null;
            configPanel_ = null;

            // Listeners are told so they can refresh their UI after the pane is gone.
            this.OnUIUpdateRequest(this, EventArgs.Empty);
        }

        /// <summary>
        /// Updates the Configuration Panel
        /// </summary>
        public void UpdateConfigurationPanel()
        {
            // Nothing happens until the configuration pane exists.
            if (configPanel_ == null)
                return;

            #region new code using contentcontrols
            if (WordTools.useContentControls)
            {
                // In content control mode the selection is read fresh here, instead of relying on
                // the last selection event.
                selectedControl_ = WordTools.GetActiveWindow().Selection.Range.ParentContentControl;
                rootParentSelectedControl_ = WordTools.FindRootContentParent(selectedControl_);

                configPanel_.newControlSelected(rootParentSelectedControl_, selectedControl_);
                return;
            }
            #endregion //new code using contentcontrols

            // In XML mode the nodes stored by Application_XMLSelectionChange are used.
            configPanel_.newNodeSelected(rootParentOfSelectedNode_, selectedNode_);
        }

        /// <summary>
        /// updates task pane
        /// </summary>
        public void UpdateLibraryPanel()
        {
            if (libraryPanel_ != null)
            {
                libraryPanel_.UpdateFromRibbon();
            }
        }

        /// <summary>
        /// Checks for errors tp panel
        /// </summary>
        /// <returns>yes / no</returns>
        public Boolean HasErrorCheckerTaskPane()
        {

            try
            {
                foreach (Tools.CustomTaskPane ctp in CustomTaskPanes)
                {
                    if (ctp.Title == ERRORCHECKER_NAME)
                    {
                        return true;

                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Adds the Error Check Panel to Task
        /// </summary>
        public void AddErrorCheckerTaskPane()
        {
            errorPanel_ = new TaskPanel.Error.ErrorControl();

            ctpErrorChecker_ = this.CustomTaskPanes.Add(errorPanel_, ERRORCHECKER_NAME);
            // The error pane docks at the bottom and is given a fixed height of 150.
            ctpErrorChecker_.DockPosition = Office.MsoCTPDockPosition.msoCTPDockPositionBottom;
            ctpErrorChecker_.Visible = true;
            ctpErrorChecker_.VisibleChanged += new EventHandler(ctpErrorChecker_VisibleChanged);
            ctpErrorChecker_.Height = 150;
        }

        /// <summary>
        /// handle visible change: error checker
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void ctpErrorChecker_VisibleChanged(object sender, EventArgs e)
        {
            if (ctpErrorChecker_.Visible == false)
            {
                RemoveErrorPanelTaskPane();
            }
        }

        /// <summary>
        /// Remove Error Checker from Task Panel
        /// </summary>
        public void RemoveErrorPanelTaskPane()
        {
            if (ctpErrorChecker_ == null)
                return;

            // The same guard pattern as the configuration pane: removal can run more than once,
            // and the fields are always cleared.
            if (HasErrorCheckerTaskPane())
            {
                this.CustomTaskPanes.Remove(ctpErrorChecker_);
            }

            ctpErrorChecker_ = null;
            errorPanel_ = null;

            this.OnUIUpdateRequest(this, EventArgs.Empty);
        }

        /// <summary>
        /// checks if task pane library added
        /// </summary>
        /// <returns>yes/no</returns>
        public Boolean HasLibraryTaskPane()
        {

            try
            {
                foreach (Tools.CustomTaskPane ctp in CustomTaskPanes)
                {
                    if (ctp.Title == LIBRARY_NAME)
                    {
                        return true;

                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Adds the Templatelibrary Taskpane to Word
        /// </summary>
        public Tools.CustomTaskPane AddLibraryTaskPane()
        {
            libraryPanel_ = new TaskPanel.Templates.Library();
            // The library's requests are forwarded through this add-in's own events, so listeners
            // only subscribe in one place.
            libraryPanel_.UIUpdateRequest += new TaskPanel.Templates.Library.UIUpdateRequestEventHandler(libraryPanel_UIUpdateRequest);
            libraryPanel_.RibbonLibUpdateRequest += new TaskPanel.Templates.Library.RibbonLibUpdateRequestEventHandler(libraryPanel_RibbonLibUpdateRequest);

            ctpLibrary_ = this.CustomTaskPanes.Add(libraryPanel_, LIBRARY_NAME);
            ctpLibrary_.DockPosition = Office.MsoCTPDockPosition.msoCTPDockPositionRight;
            ctpLibrary_.Visible = true;
            ctpLibrary_.VisibleChanged += new EventHandler(ctpLibrary_VisibleChanged);

            return ctpLibrary_;
        }


        /// <summary>
        /// Returns the Library panel
        /// </summary>
        /// <returns>Library Panel</returns>
        public TaskPanel.Templates.Library getLibraryPanel()
        {
            // Null is returned whenever the pane is not listed, even if the field still holds a
            // panel.
            if (HasLibraryTaskPane())
            {
                return libraryPanel_;
            }
            else
            {
                //Task Pane is NOT Visible - so return Null
                return null;
            }
        }

        /// <summary>
        /// Update ribbon request handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        void libraryPanel_RibbonLibUpdateRequest(object sender, EventArgs e)
        {
            OnRibbonLibUpdateRequest(e);
        }

        /// <summary>
        /// Handle a "UI Update Request" event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        void libraryPanel_UIUpdateRequest(object sender, EventArgs e)
        {
            this.OnUIUpdateRequest(sender, e);
        }

        /// <summary>
        /// handle library panel change
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void ctpLibrary_VisibleChanged(object sender, EventArgs e)
        {
            if (ctpLibrary_.Visible == false)
            {
                RemoveLibraryTaskPane();
            }
        }

        /// <summary>
        /// Remove the Library Control from Task Pane
        /// </summary>
        public void RemoveLibraryTaskPane()
        {
            if (ctpLibrary_ == null)
                return;

            if (HasLibraryTaskPane())
            {
                this.CustomTaskPanes.Remove(ctpLibrary_);
            }

            ctpLibrary_ = null;
            libraryPanel_ = null;

            this.OnUIUpdateRequest(this, EventArgs.Empty);
        }

        /// <summary>
        /// Start Error Thread and register event
        /// </summary>
        public void runErrorChecker()
        {
            // The thread object is created and its handlers are attached once. Later calls only
            // start another check.
            if (errorThread_ == null)
            {
                errorThread_ = new TaskPanel.Error.ErrorThread();
                errorThread_.ShowPanel += new TaskPanel.Error.ErrorThread.ShowPanelEventHandler(errorThread__ShowPanel);
                errorThread_.HidePanel += new TaskPanel.Error.ErrorThread.HidePanelEventHandler(errorThread__HidePanel);
            }
            errorThread_.runErrorChecker();
        }

        /// <summary>
        /// error count
        /// </summary>
        /// <returns>number of errors</returns>
        public int ErrorCount()
        {
            if (errorThread_ != null)
            {
                // Before the first check has run, the count is 0.
                return errorThread_.ErrorCount;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// hides error panel
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        void errorThread__HidePanel(object sender, EventArgs e)
        {
            // The pane is removed and the ribbon refreshed only if the pane is actually shown.
            if (HasErrorCheckerTaskPane())
            {
                form.Invoke(new delegateVoid(RemoveErrorPanelTaskPane));
                WordTools.Ribbon.UpdateRibbon();
            }
        }

        /// <summary>
        /// Used as a delegate to do the adding
        /// </summary>
        public delegate void delegateVoid();

        /// <summary>
        /// shows error task panel
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        void errorThread__ShowPanel(object sender, EventArgs e)
        {
            if (!HasErrorCheckerTaskPane())
            {
                // Invoke runs the pane creation on the thread that owns form, rather than on the
                // thread that raised this event.
                form.Invoke(new delegateVoid(AddErrorCheckerTaskPane));
            }
            WordTools.Ribbon.UpdateRibbon();
        }

        /// <summary>
        /// Startup: the invoke form, the libraries, the ribbon and the Word events
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArg</param>
        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            form = new Form();
            IntPtr handle = form.Handle;

            TemplateLibraryCollection = TaskPanel.Templates.TemplateLibraryCollection.Load();
            CdaLibrary = new CdaLibrary();

            try
            {
                deleteOldPreviewFiles();
            }
            catch (Exception ex)
            {
                AnyModalCds.ErrorReporting.ErrorUtil.ReportSilentException(ex);
            }

            // The section vocabularies come into the common directory in the background; the
            // written-form cache waits for them when it loads meanwhile.
            if (WordTools.IsConnected())
            {
                System.Threading.Thread vocab = new System.Threading.Thread(AMP.DocumentModel.WrittenFormCache.GetWebSectionVocab);
                vocab.IsBackground = true;
                vocab.Start(AnyModalCds.ObjectIdTools.construct(AnyModalCds.ServerAccess.ServerAccessConfigDialog.getSingleton().Customer));
            }

            // The handlers call the ribbon without a check, so it is there before they are hooked.
            WordTools.Ribbon = new AmpRibbon();

            this.Application.DocumentBeforeClose += new Word.ApplicationEvents4_DocumentBeforeCloseEventHandler(Application_DocumentBeforeClose);
            this.Application.DocumentBeforeSave += new Word.ApplicationEvents4_DocumentBeforeSaveEventHandler(Application_DocumentBeforeSave);
            this.Application.XMLValidationError += new Word.ApplicationEvents4_XMLValidationErrorEventHandler(Application_XMLValidationError);
            this.Application.XMLSelectionChange += new Word.ApplicationEvents4_XMLSelectionChangeEventHandler(Application_XMLSelectionChange);
            this.Application.WindowSelectionChange += new Word.ApplicationEvents4_WindowSelectionChangeEventHandler(Application_WindowSelectionChange);
            this.Application.DocumentOpen += new Word.ApplicationEvents4_DocumentOpenEventHandler(Application_DocumentOpen);
            this.Application.NewDocument += new Word.ApplicationEvents4_NewDocumentEventHandler(Application_DocumentOpen);

            foreach (Word.Document doc in this.Application.Documents)
            {
                Application_DocumentOpen(doc);
            }
            WordTools.Ribbon.UpdateRibbon();
        }

        /// <summary>
        /// hooks the document events of an opened or new document and upgrades it
        /// </summary>
        /// <param name="Doc">document</param>
        void Application_DocumentOpen(Word.Document Doc)
        {
            Doc.ContentControlBeforeContentUpdate += new Word.DocumentEvents2_ContentControlBeforeContentUpdateEventHandler(ThisAddIn_ContentControlBeforeContentUpdate);
            Doc.ContentControlOnExit += new Word.DocumentEvents2_ContentControlOnExitEventHandler(ThisAddIn_ContentControlOnExit);
            Doc.ContentControlOnEnter += new Word.DocumentEvents2_ContentControlOnEnterEventHandler(ThisAddIn_ContentControlOnEnter);
            Doc.ContentControlBeforeDelete += new Word.DocumentEvents2_ContentControlBeforeDeleteEventHandler(ThisAddIn_ContentControlBeforeDelete);
            Doc.XMLBeforeDelete += new Word.DocumentEvents2_XMLBeforeDeleteEventHandler(ThisAddIn_XMLBeforeDelete);

            if (Doc.XMLNodes.Count > 0)
            {
                upgradeAMP2();
            }
            // upgrade() asks the user first
            if (Amp1ToAmp2b.isAMP1(Doc))
            {
                new Amp1ToAmp2b(Doc).upgrade();
            }
        }

        #region VSTO generated code
        /// <summary>
        /// Internal Startup Method
        /// </summary>
        private void InternalStartup()
        {
            // Startup and shutdown handlers are wired here. The host calls this before OnStartup.
            this.Startup += new EventHandler(ThisAddIn_Startup);
            this.Shutdown += new EventHandler(ThisAddIn_Shutdown);
        }
        #endregion
    }
}
