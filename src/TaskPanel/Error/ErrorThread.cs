/*
 * Checks the active Word document's AMP template markup for problems on a background thread and
 * passes the findings to the error panel. A caller invokes runErrorChecker after a change. That
 * raises the stop flag for any running check and restarts a one-second timer, whose tick starts
 * DoWork on a new thread once no worker remains. DoWork resets the counters and the two parallel
 * result lists, then takes one of two paths. For content controls it rebuilds XML, validates it
 * against the schema and walks the controls; otherwise it reads Word's own schema errors and walks
 * the XML nodes. Findings go through addError or addWarning, and an uninterrupted run then hides
 * the panel when nothing was found or shows and fills it otherwise.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;

using Microsoft.Office.Interop.Word;
using System.Xml;

using Microsoft.Office.Core;

using System.Threading;
using AnyModalCds;

using AMP.TaskPanel.Error;
using AMP.DocumentModel;
using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.TaskPanel.Error {
    /// <summary>
    /// Holds the counters and result lists as instance fields shared between the UI-thread timer
    /// and the worker thread; a run writes them from the start of DoWork until it clears
    /// checkThread.
    /// </summary>
    public class ErrorThread {
        /// <summary>
        /// Windows Forms timer, so Tick runs on the UI thread; it is where the worker thread is
        /// started, and runErrorChecker uses it as a one-second delay before checking.
        /// </summary>
        private System.Windows.Forms.Timer startErrorCheckTimer;

        /// <summary>
        /// Set during a run when a code filter passes the Document Model check while no Document
        /// Model is attached; reported as a single warning at the end of checkXmlElements, and
        /// reset by DoWork before each run.
        /// </summary>
        private bool hasCodesButNoDM = false;
        /// <summary>
        /// Stop flag: runErrorChecker sets it, the element loops break on it, and DoWork skips
        /// updating the panel when it is set. DoWork and the timer tick clear it again.
        /// </summary>
        private bool interruptErrorCheck = false;

        /// <summary>
        /// Errors found by the current run; reset to zero at the start of DoWork and raised
        /// alongside addError calls and by schema validation errors.
        /// </summary>
        private int errorCount = 0;

        /// <summary>
        /// Warnings found by the current run, reset and raised the same way alongside addWarning
        /// calls.
        /// </summary>
        private int warningCount = 0;

        /// <summary>
        /// Worker running DoWork, or null when none runs; DoWork sets it back to null on both of
        /// its exits, and the tick starts a new worker only while it is null.
        /// </summary>
        private Thread checkThread;

        private ShowPanelEventHandler ShowPanelEvent;
        public delegate void ShowPanelEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised from DoWork, so handlers run on the worker thread, when an uninterrupted check
        /// found at least one problem. Subscription goes through lock(this) on this instance.
        /// </summary>
        public event ShowPanelEventHandler ShowPanel
        {
            add{ lock (this) { ShowPanelEvent += value; }}
            remove{lock (this){ ShowPanelEvent -= value; }}
        }
        /// <summary>
        /// With no subscriber the request does nothing; otherwise the handler gets this instance as
        /// sender.
        /// </summary>
        protected virtual void ShowPanelRequest(EventArgs e)
        {
            if (ShowPanelEvent != null)
            {
                ShowPanelEvent(this, e);
            }
        }

        private HidePanelEventHandler HidePanelEvent;
        public delegate void HidePanelEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised from DoWork, on the worker thread, when a finished, uninterrupted run recorded no
        /// finding.
        /// </summary>
        public event HidePanelEventHandler HidePanel
        {
            add { lock (this) { HidePanelEvent += value; } }
            remove { lock (this) { HidePanelEvent -= value; } }
        }
        protected virtual void HidePanelRequest(EventArgs e)
        {
            if (HidePanelEvent != null)
            {
                HidePanelEvent(this, e);
            }
        }

        /// <summary>
        /// Nodes of the findings, parallel to newErrorMsg: entry i here is the XMLNode,
        /// ContentControl or null that message i refers to, null marking a finding about the whole
        /// document. Both lists are handed to the error control after a run.
        /// </summary>
        private System.Collections.ArrayList newErrorList = new System.Collections.ArrayList();
        /// <summary>
        /// Each entry is a two-element object array holding the error or warning icon resource and
        /// the message text.
        /// </summary>
        private System.Collections.ArrayList newErrorMsg = new System.Collections.ArrayList();
        /// <summary>
        /// Creates the delay timer disabled with a 1000 ms interval; no check runs until
        /// runErrorChecker enables it.
        /// </summary>
        public ErrorThread()
		{
            startErrorCheckTimer = new System.Windows.Forms.Timer();
            startErrorCheckTimer.Enabled = false;
            startErrorCheckTimer.Interval = 1000;
            startErrorCheckTimer.Tick += new EventHandler(startErrorCheckTimer_Tick);
        }

        /// <summary>
        /// Runs on the UI thread once a full second has passed since the last runErrorChecker call.
        /// </summary>
        private void startErrorCheckTimer_Tick(Object sender, System.EventArgs e)
        {
            // With no document left (the last one closed during the pause) there is nothing to check.
            if (WordTools.GetActiveDocument() == null)
            {
                startErrorCheckTimer.Enabled = false;
                return;
            }
            // Puts the document into forms design mode if it is not already, letting pending
            // window messages run before continuing; failures here are ignored so the check still
            // starts.
            if (!WordTools.GetActiveDocument().FormsDesign)
            {
                try
                {
                    WordTools.GetActiveDocument().ToggleFormsDesign();
                    System.Windows.Forms.Application.DoEvents();
                }
                catch (Exception){ }
            }

            // Only one worker thread exists at a time. A check still running when the timer fires
            // is left to stop at its flag, and the timer tries again a second later, so the latest
            // edit gets a check of its own.
            if (checkThread == null)
            {
                // The flag is cleared before the worker starts so a stop request aimed at the
                // previous run does not end the new one at once; disabling the timer means no
                // further ticks until the next runErrorChecker call.
                interruptErrorCheck = false;
                startErrorCheckTimer.Enabled = false;
                checkThread = new Thread(new ThreadStart(DoWork));
                checkThread.Start();
            }
        }

        /// <summary>
        /// Called after the user changes the document. Stopping and then re-enabling the timer
        /// restarts its one-second countdown, so a burst of calls leads to a single check: calls at
        /// 0 s and 0.4 s give one tick at about 1.4 s.
        /// </summary>
        public void runErrorChecker()
        {
            startErrorCheckTimer.Stop();
            startErrorCheckTimer.Enabled = false;

            // Tells a check that is still running to abandon its loops and leave the panel
            // unchanged.
            interruptErrorCheck = true;

            // The error control may not exist yet, hence the null check before telling it the user
            // interrupted.
            if (Globals.ThisAddIn.getErrorControl() != null)
            {
                Globals.ThisAddIn.getErrorControl().updateForUserCancel();
            }

            startErrorCheckTimer.Enabled = true;
        }
        /// <summary>
        /// Runs on the worker thread started by the tick. It clears the shared results, collects
        /// findings through one of two paths, and publishes them only if no stop request arrived
        /// meanwhile; exceptions go to the error reporter instead of ending the thread.
        /// </summary>
        public void DoWork()
        {
            // Without the AMP node there is nothing to check; the flag and thread reference are
            // still reset so the next tick can start a worker.
            if (!WordTools.HasAmpNode())
            {
                interruptErrorCheck = false;
                checkThread = null;
                return;
            }
            try
            {
                if (Globals.ThisAddIn.getErrorControl() != null)
                {
                    // Shows the updating label while the check runs; a final label is written only
                    // when problems are found.
                    Globals.ThisAddIn.getErrorControl().setErrorLable(ErrorControl.UPDATING);
                }
                // The lists and counters are instance fields, so the previous run's results are
                // dropped here before any new finding is added.
                newErrorList.Clear();
                newErrorMsg.Clear();
                errorCount = 0;
                warningCount = 0;

                hasCodesButNoDM = false;

                // Content-control documents are checked by .NET validation of XML rebuilt from the
                // controls; other documents use the validation errors Word itself reports for
                // their XML nodes.
                if (WordTools.useContentControls)
                {
                    XmlDocument doc = WordTools.buildXmlFromControls();

                    // The schema file is AMP.xsd in the AMP data directory, registered for the AMP
                    // namespace so that Validate applies it to the rebuilt document.
                    String schemaFile = WordTools.GetAmpDataDir();
                    schemaFile += "\\AMP.xsd";
                    doc.Schemas.Add("http://www.welrevan.com/AMP.xsd", schemaFile);
                    System.Xml.Schema.ValidationEventHandler eventHandler = new System.Xml.Schema.ValidationEventHandler(ValidationEventHandler);
                    // Validate reports each schema problem to ValidationEventHandler instead of
                    // throwing, so errors and warnings are counted and listed one by one.
                    doc.Validate(eventHandler);
 
                    // Structural checks run after schema validation and add to the same lists and
                    // counters.
                    checkXmlElements(doc);
                }
                 else
                 {
                     checkForSchemaErrors();

                     checkXmlElements();
                 }

                // An interrupted run leaves the panel and its contents as they were; the run
                // started by the next tick publishes fresh results.
                if (!interruptErrorCheck)
                {
                    // Warnings count too: the panel is hidden only when neither an error nor a
                    // warning was recorded.
                    if (newErrorList.Count == 0)
                    {
                        // hide panel
                        HidePanelRequest(EventArgs.Empty);
                    }
                    else
                    {
                        // show panel
                        ShowPanelRequest(EventArgs.Empty);

                        // update panel
                        Globals.ThisAddIn.getErrorControl().updateErrors(newErrorList, newErrorMsg);
                        // With two errors and one warning the label reads "Found 2 errors and 1
                        // potential problems"; the counts include schema validation messages.
                        Globals.ThisAddIn.getErrorControl().setErrorLable("Found " + errorCount + " errors and " + warningCount + " potential problems");
                    }
                }
            }
            catch (Exception eee)
            {
                AnyModalCds.ErrorReporting.ErrorUtil.ReportException(eee);
            }
            // Reached after success, interruption or a reported exception, so the next tick can
            // start a new worker.
            interruptErrorCheck = false;
            checkThread = null;
        }

        /// <summary>
        /// Counts of the most recent or still-running check; they are reset at the start of each
        /// DoWork, so a read during a check sees a partial number.
        /// </summary>
        public int ErrorCount
        {
            get
            {
                return errorCount;
            }
        }
        public int WarningCount
        {
            get
            {
                return warningCount;
            }
        }
        /// <summary>
        /// Called by XmlDocument.Validate for each schema problem. It finds the content control
        /// behind the offending element through its CtrlID attribute, shortens the message and
        /// files it as an error or warning by severity. Any exception inside is swallowed so one
        /// bad entry does not stop validation.
        /// </summary>
        private void ValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs e) 
        {
            try
            {
                string msg = "";
                string ctrlID = "";
                Microsoft.Office.Interop.Word.ContentControl ctrlObj = null;
                if (e.Exception is System.Xml.Schema.XmlSchemaValidationException)
                {
                    Object sourceObject = ((System.Xml.Schema.XmlSchemaValidationException)e.Exception).SourceObject;
                    XmlElement sourceElement = null;
                    if (sourceObject is System.Xml.XmlElement)
                    {
                        sourceElement = (XmlElement)sourceObject;
                        // An element or attribute without a CtrlID attribute gives an empty id.
                        ctrlID = sourceElement.GetAttribute("CtrlID");
                        msg = "element " + sourceElement.Name + ": " + e.Message;
                    }
                    else if (sourceObject is System.Xml.XmlAttribute)
                    {
                        // For an attribute the owning element supplies both the name in the
                        // message and the CtrlID.
                        sourceElement = ((XmlAttribute)sourceObject).OwnerElement;
                        ctrlID = sourceElement.GetAttribute("CtrlID");

                        msg = "element " + sourceElement.Name + ": " + e.Message;
                    }
                    else
                    {
                        msg = e.Message;
                    }
                }
                else
                {
                    msg = e.Message;
                }
                // Without an id no control is looked up and the finding is stored with a null
                // node, which marks a document-wide entry.
                if (ctrlID.Length > 0)
                {
                    ctrlObj = WordTools.findContentControl(ctrlID);
                }
                // Removes the namespace phrase the validator puts into its messages so only the
                // element and the problem remain.
                msg = msg.Replace("in namespace 'http://www.welrevan.com/AMP.xsd'", "");
                // Only Error and Warning severities exist, and each adds to its own counter before
                // the entry is added.
                switch (e.Severity)
                {
                    case System.Xml.Schema.XmlSeverityType.Error:
                        errorCount++;
                        addError(msg, ctrlObj);
                        break;
                    case System.Xml.Schema.XmlSeverityType.Warning:
                        warningCount++;
                        addWarning(msg, ctrlObj);
                        break;
                }

            }
            catch (Exception) { }
        }

        /// <summary>
        /// Reads the schema validation errors Word reports for the XML nodes; each is counted as an
        /// error and linked to its node, with the namespace in braces stripped from the text. A
        /// null collection adds nothing.
        /// </summary>
        private void checkForSchemaErrors()
        {
            XMLNodes schemaErrorNodes = WordTools.GetSchemaValidationErrors();
            if (schemaErrorNodes != null)
            {
                foreach (XMLNode xn in (XMLNodes)schemaErrorNodes)
                {
                    // A stop request ends the loop, leaving the remaining errors unlisted for this
                    // run.
                    if (interruptErrorCheck) break;
                    errorCount++;

                    string msg = xn.BaseName + " : " + xn.get_ValidationErrorText(true);
                    msg = msg.Replace("{http://www.welrevan.com/AMP.xsd}", "");
                    addError(msg, xn);
                }
            }
        }
        /// <summary>
        /// Checks the XML-node form of the template. It walks the document's XML nodes, applies
        /// per-element rules, collects root section filters to detect duplicates, descends into
        /// subsections for the first filter of each section, and finally applies the rules on
        /// filtered and unfiltered sections under the chosen section ordering.
        /// </summary>
        private void checkXmlElements()
        {
            if (WordTools.GetActiveDocument() == null)
            {
                return;
            }
            XMLNode ampNode = WordTools.GetMainDocumentAmpNode();
            if (ampNode == null)
            {
                return;
            }
            // A missing ordering attribute counts as template ordering, so group-ordering rules
            // apply only when the attribute holds the grouping value.
            String sectionOrderValue = WordTools.GetAttribute(ampNode, WordTools.ATTR_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_TEMPLATE);

            bool isGroupOrdering = (sectionOrderValue == WordTools.VAL_SECTIONORDER_GROUPING);
            if (!interruptErrorCheck)
            {
                // Despite the names, the first flag means at least one root section has an empty
                // filter, the second that at least one has a non-empty filter.
                bool isOnlyDefinedSectionsHit = false;
                bool isOnlyFilteredSectionsHit = false;

                // Shared by all root sections, so two sections with the same filter are reported,
                // as is one section listing a filter twice.
                System.Collections.ArrayList foundRootSections = new System.Collections.ArrayList();
                foreach (XMLNode xn in WordTools.GetActiveDocument().XMLNodes)
                {
                    if (interruptErrorCheck) break;
                    // Name and address elements must have at least one child element.
                    if (xn.BaseName == WordTools.ELEM_NAME)
                    {
                        if (xn.ChildNodes.Count == 0)
                        {
                            errorCount++;
                            addError("No subelements defined for " + WordTools.ELEM_NAME, xn);
                        }
                    }
                    else if (xn.BaseName == WordTools.ELEM_ADDRESS)
                    {
                        if (xn.ChildNodes.Count == 0)
                        {
                            errorCount++;
                            addError("No subelements defined for " + WordTools.ELEM_ADDRESS, xn);
                        }
                    }
                    else if (xn.BaseName == WordTools.ELEM_XPATH || xn.BaseName == WordTools.ELEM_CONDITIONAL)
                    {
                        // A blank XPath is an error, and one containing a double quote is refused
                        // before any evaluation.
                        string xpath = WordTools.GetAttribute(xn, WordTools.ATTR_XPATH, "");
                        if (xpath.Trim().Length == 0)
                        {
                            errorCount++;
                            addError("XPath is not defined", xn);
                        }
                        else if (xpath.Contains("\""))
                        {
                            errorCount++;
                            addError("the \" is not supported for XPath.", xn);
                        }
                        else
                        {
                            try
                            {
                                // The expression is evaluated against a minimal one-element
                                // document only to test that it parses and runs; any exception
                                // becomes an illegal-XPath error carrying the exception's message.
                                string xmlDoc = "<?xml version='1.0'?>\n<test/>";
                                AnyModalPublish.SaxonXpath(xmlDoc, xpath);
                            }
                            catch (Exception xe)
                            {
                                errorCount++;
                                addError("XPath illegal:" + xe.Message, xn);
                            }
                        }
                    }
                    else if (xn.BaseName == WordTools.ELEM_SECTION)
                    {
                        // A section with neither a title format nor a body format child is an
                        // error.
                        bool isEmpty = WordTools.GetChild(xn, WordTools.ELEM_TITLE_FORMAT) == null;
                        bool isEmpty2 = WordTools.GetChild(xn, WordTools.ELEM_BODY_FORMAT) == null;
                        if (isEmpty == true && isEmpty2 == true)
                        {
                            errorCount++;
                            String msg = "Section must have a body or title definition";
                            addError(msg, xn);
                        }

                        // The filter attribute decides whether filter values are section codes or
                        // written titles; a missing attribute means written titles.
                        bool isFilterAsCode = Convert.ToBoolean(WordTools.GetAttribute(xn, WordTools.ATTR_FILTER_IS_CODE, "False"));
                        // An empty string among the returned filters marks an unfiltered section.
                        string[] currentFilters = WordTools.GetFilter(xn, isFilterAsCode);

                        for (int i = 0; i < currentFilters.Length; i++)
                        {
                            // Root filters are lower-cased before the duplicate check, so "ABC"
                            // and "abc" collide; the lower-cased value is also what becomes
                            // sectionCode and goes to the Document Model and cache lookups.
                            string filter = currentFilters[i].ToLower();
                            if (foundRootSections.Contains(filter))
                            {
                                errorCount++;
                                String msg = "Found duplicate section filter (" + filter + ")";
                                addError(msg, xn);
                            }
                            else
                            {
                                foundRootSections.Add(filter);
                            }
                            string sectionCode = "";
                            if (filter == "")
                            {
                                isOnlyDefinedSectionsHit = true;
                            }
                            else
                            {
                                isOnlyFilteredSectionsHit = true;
                                // A written-title filter only draws a recommendation warning and
                                // leaves sectionCode empty.
                                if (!isFilterAsCode)
                                {
                                    warningCount++;
                                    String exp = "You have a section filter that is based on the written text (" + filter + ") and not the section code - it is recommended to use section filter based on the code system";
                                    addWarning(exp, xn);
                                }
                                else
                                {
                                    sectionCode = filter;
                                    // A code filter first has to be allowed by the Document Model;
                                    // only a code that passes is then looked up among known codes.
                                    if (!DMTools.isAllowedInDM(filter, null, null))
                                    {
                                        warningCount++;
                                        string box = "The filter (" + filter + ") is not allowed based on the Document Model (" + WordTools.GetVariable(WordTools.WORDVAR_DM_DISPNAME, "?") + ") you selected.";
                                        addWarning(box, xn);
                                    }
                                    else
                                    {
                                        // Passing the check without any Document Model attached
                                        // sets the shared flag instead of warning per section.
                                        if (!DMTools.HasDocumentModel())
                                        {
                                            hasCodesButNoDM = true;
                                        }
                                        // A code without a structured title in the cache is
                                        // unknown.
                                        if (!WrittenFormCache.hasStructuredTitle("LOCAL", sectionCode))
                                        {
                                            // unknown code
                                            warningCount++;
                                            String msg = "The code for the filter (" + filter + ") couldn't be found in the list of known codes.";
                                            addWarning(msg, xn);

                                        }
                                    }
                                }

                            }
                            // Subsections are checked once per section, with the code from its
                            // first filter; when that filter is empty or a written title the code
                            // passed down is empty.
                            if (i == 0)
                            {
                                checkSubSectionWarnings(xn, WordTools.ELEM_SUBSECTION, sectionCode, isGroupOrdering);
                            }
                        }
                    }
                }

                // Under group ordering, root sections that are all unfiltered are an error.
                // Example: two root sections with empty filters and no filtered one give this
                // error, and the next check stays silent because an unfiltered section was seen.
                if (isGroupOrdering && !isOnlyFilteredSectionsHit)
                {
                    if (isOnlyDefinedSectionsHit)
                    {
                        errorCount++;
                        String msg = "section grouping requires that you have filtered and unfiltered sections at the root level.";
                        addError(msg, null);
                    }
                }
                // No unfiltered root section is an error under group ordering and a warning
                // otherwise. With no sections at all both flags stay false, so the check above is
                // skipped and only this one reports.
                if (!isOnlyDefinedSectionsHit)
                {
                    if (isGroupOrdering)
                    {
                        errorCount++;
                        String msg = "You have no section and/or subsections without filters defined - this is required if section grouping is selected";
                        addError(msg, null);
                    }
                    else
                    {
                        warningCount++;
                        String msg = "You have no section and/or subsections without filters defined - this might result in the omission of sections in the final document";
                        addWarning(msg, null);
                    }
                }
                // Reported once per run, however many codes set the flag.
                if (hasCodesButNoDM)
                {
                    warningCount++;
                    String msg = "You are using the filters with codes but don't have a DocumentModel attached to the Document. This is legal, but it can't be verified if that code is in the allowable sections.";
                    addWarning(msg, null);
                }
            }
        }

        /// <summary>
        /// Checks the children of a section, or of a subsection when called for subsubsections. The
        /// duplicate list and unfiltered flag are local, so duplicates are found only among
        /// siblings under one parent. Code filters are checked against the Document Model using the
        /// parent codes, and at subsection level the method calls itself to check each subsection's
        /// subsubsections.
        /// </summary>
        private void checkSubSectionWarnings(XMLNode sectionNode, string suborsubsubElemName, string parentCode, bool isGroupOrdering)
        {
            bool isOnlyDefinedSectionsHit = false;
            System.Collections.ArrayList foundSubSections = new System.Collections.ArrayList();

            // Reads how the parent's filter is stored, needed to read sectionFilter the same way.
            bool isFilterAsCode = Convert.ToBoolean(WordTools.GetAttribute(sectionNode, WordTools.ATTR_FILTER_IS_CODE, "False"));

            bool hasSubSections = false;
            // Caption used in messages, switched to the subsubsection wording on the second level.
            String suborsubsubDisplayCaption = "subsection";
            if (suborsubsubElemName == WordTools.ELEM_SUBSUBSECTION)
            {
                suborsubsubDisplayCaption = "subsubsection";
            }

            // Only the parent's first filter is used, as written and not lower-cased, for messages
            // and the same-code comparison.
            String sectionFilter = WordTools.GetFilter(sectionNode, isFilterAsCode)[0];
            foreach (XMLNode xn in sectionNode.ChildNodes)
            {
                if (xn.BaseName == suborsubsubElemName)
                {
                    bool isEmpty = WordTools.GetChild(xn, WordTools.ELEM_TITLE_FORMAT) == null;
                    bool isEmpty2 = WordTools.GetChild(xn, WordTools.ELEM_BODY_FORMAT) == null;
                    // An untitled, bodiless child that still contains nodes is an error; an empty
                    // one is accepted here.
                    if (isEmpty == true && isEmpty2 == true && xn.ChildNodes.Count > 0)
                    {
                        errorCount++;
                        String msg = "If no title and not body is defined, no other content is allowed since it will hide the content of that section (" + sectionFilter + ")";
                        addError(msg, xn);
                    }

                    // Records that a matching child exists, which the final check needs before
                    // complaining about missing unfiltered children.
                    hasSubSections = true;

                    bool isSubFilterAsCode = Convert.ToBoolean(WordTools.GetAttribute(xn, WordTools.ATTR_FILTER_IS_CODE, "False"));
                    string[] currentSubFilters = WordTools.GetFilter(xn, isSubFilterAsCode);
                    for (int i = 0; i < currentSubFilters.Length; i++)
                    {
                        string currSub = currentSubFilters[i];

                        // Compares the child filter with the parent's first filter exactly, case
                        // included; an empty parent filter is never compared.
                        if (sectionFilter != "" && sectionFilter == currSub)
                        {
                            warningCount++;
                            addWarning(suborsubsubDisplayCaption + " should not have the same code as the parent section (this is not allowed in Document Models)", xn);
                        }
                        // Filters at this level are not lower-cased, so duplicates are
                        // case-sensitive, and an empty filter on two siblings also counts as a
                        // duplicate.
                        if (foundSubSections.Contains(currSub))
                        {
                            errorCount++;
                            String msg = "Duplicate filter (" + currSub + ") found in " + suborsubsubDisplayCaption;
                            addError(msg, xn);
                        }
                        else
                        {
                            foundSubSections.Add(currSub);
                        }

                        string newsectionCode = "";
                        // An empty filter marks an unfiltered child, which the check after the
                        // loop looks for.
                        if (currSub == "")
                        {
                            isOnlyDefinedSectionsHit = true;
                        }
                        else if (!isSubFilterAsCode)
                        {
                            warningCount++;
                            String exp = "You have a " + suborsubsubDisplayCaption + " filters that is based on the written text (" + currSub + ") and not the (sub)section code - it is recommended to use subsection filter based on the code system";
                            addWarning(exp, xn);
                            // A written-title filter containing an apostrophe is an error on top
                            // of the warning.
                            char fp = '\'';
                            if (currSub.Contains(fp))
                            {
                                errorCount++;
                                exp = "Use of apostrophes in section title filters is illegal. Please use a section code if the title contains an apostrophe.";
                                addError(exp, xn);
                            }
                        }
                        else
                        {
                            string pCode = null;
                            string sCode = null;
                            string ssCode = null;
                            // The Document Model lookup needs a parent code longer than one
                            // character; with an empty parent code, as for an unfiltered or
                            // title-filtered parent, code filters get no Document Model or
                            // known-code check and newsectionCode stays empty.
                            if (parentCode != null && parentCode.Length > 1)
                            {
                                newsectionCode = currSub;
                                if (suborsubsubElemName == WordTools.ELEM_SUBSECTION)
                                {
                                    pCode = parentCode;
                                    sCode = currSub;
                                }
                                else
                                {
                                    // At subsubsection level parentCode is the string built in the
                                    // recursive call: the section code, FILTER_DELIMITER, then the
                                    // subsection code. The first two parts become the section and
                                    // subsection codes.
                                    pCode = parentCode.Split(WordTools.FILTER_DELIMITER)[0];
                                    sCode = parentCode.Split(WordTools.FILTER_DELIMITER)[1];
                                    ssCode = currSub;
                                }
                                // For a subsection the lookup gets the section and subsection
                                // codes with a null third code; for a subsubsection it gets all
                                // three.
                                if (!DMTools.isAllowedInDM(pCode, sCode, ssCode))
                                {
                                    warningCount++;
                                    string exp = "The filter (" + currSub + ") is not allowed based on the Document Model (" + WordTools.GetVariable(WordTools.WORDVAR_DM_DISPNAME, "?") + ") you selected.";
                                    addWarning(exp, xn);
                                }
                                else
                                {
                                    if (!DMTools.HasDocumentModel())
                                    {
                                        hasCodesButNoDM = true;
                                    }
                                    // Looks up the child's own code among known codes under the
                                    // same LOCAL key used for root sections.
                                    if (!WrittenFormCache.hasStructuredTitle("LOCAL", currSub))
                                    {
                                        // unknown code
                                        warningCount++;
                                        String msg = "The code for the filter (" + currSub + ") couldn't be found in the list of known codes.";
                                        addWarning(msg, xn);

                                    }
                                }
                            }

                        }
                        // Recursion goes one level only: on the first filter of each subsection
                        // its children are checked as subsubsections, with a parent code made of
                        // the section code, the delimiter and this subsection's code. Example:
                        // parentCode 123 and subsection code 456 pass 123, delimiter, 456, which
                        // the subsubsection call splits back into 123 and 456.
                        if (i == 0 && suborsubsubElemName == WordTools.ELEM_SUBSECTION)
                        {
                            checkSubSectionWarnings(xn, WordTools.ELEM_SUBSUBSECTION, parentCode + WordTools.FILTER_DELIMITER + newsectionCode, isGroupOrdering);
                        }
                    }
                }
            }
            // Raised only when the parent has matching children and none is unfiltered; under
            // group ordering it is an error without a node, otherwise a warning linked to the
            // parent.
            if (!isOnlyDefinedSectionsHit && hasSubSections)
            {
                if (isGroupOrdering)
                {
                    errorCount++;
                    String msg = "You have no section and/or subsections without filters defined - this is required if section grouping is selected";
                    addError(msg, null);
                }
                else
                {
                    warningCount++;
                    String msg = "There are no " + suborsubsubDisplayCaption + " without filter for this sections - this might result in the omission of sections in the final document";
                    addWarning(msg, sectionNode);
                }
            }
        }
        /// <summary>
        /// Content-control form of the structural check, run after schema validation. It applies
        /// the XML-node rules to tags instead of base names and to controls inside a range instead
        /// of child nodes, and adds a warning for the child-section-as-paragraph option, title or
        /// body checks for subsections and subsubsections, and the apostrophe check for root title
        /// filters.
        /// </summary>
        private void checkXmlElements(XmlDocument xxx)
        {
            if (WordTools.GetActiveDocument() == null)
            {
                return;
            }
            // Without the AMP control there is nowhere to read the ordering setting from, so the
            // check ends with no findings.
            ContentControl ampNode = WordTools.getAMPControl();
            if (ampNode == null)
            {
                return;
            }
            String sectionOrderValue = WordTools.GetAttribute(ampNode, WordTools.ATTR_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_TEMPLATE);

            bool isGroupOrdering = (sectionOrderValue == WordTools.VAL_SECTIONORDER_GROUPING);
            if (!interruptErrorCheck)
            {
                bool isOnlyDefinedSectionsHit = false;
                bool isOnlyFilteredSectionsHit = false;

                System.Collections.ArrayList foundRootSections = new System.Collections.ArrayList();
                // Each control the document exposes is visited; its tag decides which rule
                // applies.
                foreach (ContentControl xn in WordTools.GetActiveDocument().ContentControls)
                {
                    if (interruptErrorCheck) break;
                    if (xn.Tag == WordTools.ELEM_NAME)
                    {
                        // Children are counted as content controls inside the control's range.
                        if (xn.Range.ContentControls.Count == 0)
                        {
                            errorCount++;
                            addError("No subelements defined for " + WordTools.ELEM_NAME, xn);
                        }
                    }
                    else if (xn.Tag == WordTools.ELEM_ADDRESS)
                    {
                        if (xn.Range.ContentControls.Count == 0)
                        {
                            errorCount++;
                            addError("No subelements defined for " + WordTools.ELEM_ADDRESS, xn);
                        }
                    }
                    else if (xn.Tag == WordTools.ELEM_XPATH || xn.Tag == WordTools.ELEM_CONDITIONAL)
                    {
                        string xpath = WordTools.GetAttribute(xn, WordTools.ATTR_XPATH, "");
                        if (xpath.Trim().Length == 0)
                        {
                            errorCount++;
                            addError("XPath is not defined", xn);
                        }
                        else if (xpath.Contains("\""))
                        {
                            errorCount++;
                            addError("the \" is not supported for XPath.", xn);
                        }
                        else
                        {
                            try
                            {
                                string xmlDoc = "<?xml version='1.0'?>\n<test/>";
                                AnyModalPublish.SaxonXpath(xmlDoc, xpath);
                            }
                            catch (Exception xe)
                            {
                                errorCount++;
                                addError("XPath illegal:" + xe.Message, xn);
                            }
                        }
                    }
                    else if (xn.Tag == WordTools.ELEM_SUBSUBSECTION)
                    {
                        // Subsubsections and subsections met in this loop must each have a title
                        // or body format.
                        bool isEmpty = WordTools.GetChild(xn, WordTools.ELEM_TITLE_FORMAT) == null;
                        bool isEmpty2 = WordTools.GetChild(xn, WordTools.ELEM_BODY_FORMAT) == null;
                        if (isEmpty == true && isEmpty2 == true)
                        {
                            errorCount++;
                            String msg = "Sub Sub Section must have Title or Body defined";
                            addError(msg, xn);
                        }
                    }
                    else if (xn.Tag == WordTools.ELEM_SUBSECTION)
                    {
                        bool isEmpty = WordTools.GetChild(xn, WordTools.ELEM_TITLE_FORMAT) == null;
                        bool isEmpty2 = WordTools.GetChild(xn, WordTools.ELEM_BODY_FORMAT) == null;
                        if (isEmpty == true && isEmpty2 == true)
                        {
                            errorCount++;
                            String msg = "Subsection must have Title or Body defined";
                            addError(msg, xn);
                        }
                    }
                    else if (xn.Tag == WordTools.ELEM_SECTION)
                    {
                        // A section with the child-section-as-paragraph option set draws a
                        // warning; a missing attribute reads as False.
                        bool isChildParaActive = Convert.ToBoolean(WordTools.GetAttribute(xn, WordTools.ATTR_CHILDSECTION_PARA, "False"));
                        if (isChildParaActive == true)
                        {
                            warningCount++;
                            string exp = "Subsection as paragraph option will prevent rendering a CDA that contains a list or table under subsection.";
                            addWarning(exp, xn);
                        }

                        // check if body or title is given
                        bool isEmpty = WordTools.GetChild(xn, WordTools.ELEM_TITLE_FORMAT) == null;
                        bool isEmpty2 = WordTools.GetChild(xn, WordTools.ELEM_BODY_FORMAT) == null;
                        if (isEmpty == true && isEmpty2 == true)
                        {
                            errorCount++;
                            String msg = "Section must have Body or Title defined";
                            addError(msg, xn);
                        }

                        bool isFilterAsCode = Convert.ToBoolean(WordTools.GetAttribute(xn, WordTools.ATTR_FILTER_IS_CODE, "False"));
                        // The extra false argument to GetFilter is passed the same way in the
                        // content-control subsection check.
                        string[] currentFilters = WordTools.GetFilter(xn, isFilterAsCode,false);

                        for (int i = 0; i < currentFilters.Length; i++)
                        {
                            string filter = currentFilters[i].ToLower();
                            if (foundRootSections.Contains(filter))
                            {
                                errorCount++;
                                String msg = "Found duplicate section filter (" + filter + ")";
                                addError(msg, xn);
                            }
                            else
                            {
                                foundRootSections.Add(filter);
                            }
                            string sectionCode = "";
                            if (filter == "")
                            {
                                isOnlyDefinedSectionsHit = true;
                            }
                            else
                            {
                                isOnlyFilteredSectionsHit = true;
                                if (!isFilterAsCode)
                                {
                                    warningCount++;
                                    String exp = "You have a section filter that is based on the written text (" + filter + ") and not the section code - it is recommended to use section filter based on the code system";
                                    addWarning(exp, xn);
                                    // Unlike the XML-node version, a root title filter with an
                                    // apostrophe is an error here as well.
                                    char fp = '\'';
                                    if (filter.Contains(fp))
                                    {
                                        errorCount++;
                                        exp = "Use of apostrophes in section title filters is illegal. Please use a section code if the title contains an apostrophe.";
                                        addError(exp, xn);
                                    }

                                }
                                else
                                {
                                    sectionCode = filter;
                                    if (!DMTools.isAllowedInDM(filter, null, null))
                                    {
                                        warningCount++;
                                        string box = "The filter (" + filter + ") is not allowed based on the Document Model (" + WordTools.GetVariable(WordTools.WORDVAR_DM_DISPNAME, "?") + ") you selected.";
                                        addWarning(box, xn);
                                    }
                                    else
                                    {
                                        if (!DMTools.HasDocumentModel())
                                        {
                                            hasCodesButNoDM = true;
                                        }
                                        if (!WrittenFormCache.hasStructuredTitle("LOCAL", sectionCode))
                                        {
                                            // unknown code
                                            warningCount++;
                                            String msg = "The code for the filter (" + filter + ") couldn't be found in the list of known codes.";
                                            addWarning(msg, xn);

                                        }
                                    }
                                }

                            }
                            // As in the XML-node version, only the first filter's code goes down
                            // to the subsection check.
                            if (i == 0)
                            {
                                checkSubSectionWarnings(xn, WordTools.ELEM_SUBSECTION, sectionCode, isGroupOrdering);
                            }
                        }
                    }
                }

                // Same end-of-run rules as the XML-node version: all-unfiltered sections under
                // group ordering, missing unfiltered sections, and the single no-Document-Model
                // warning.
                if (isGroupOrdering && !isOnlyFilteredSectionsHit)
                {
                    if (isOnlyDefinedSectionsHit)
                    {
                        errorCount++;
                        String msg = "section grouping requires that you have filtered and unfiltered sections at the root level.";
                        addError(msg, null);
                    }
                }
                if (!isOnlyDefinedSectionsHit)
                {
                    if (isGroupOrdering)
                    {
                        errorCount++;
                        String msg = "You have no section and/or subsections without filters defined - this is required if section grouping is selected";
                        addError(msg, null);
                    }
                    else
                    {
                        warningCount++;
                        String msg = "You have no section and/or subsections without filters defined - this might result in the omission of sections in the final document";
                        addWarning(msg, null);
                    }
                }
                if (hasCodesButNoDM)
                {
                    warningCount++;
                    String msg = "You are using the filters with codes but don't have a DocumentModel attached to the Document. This is legal, but it can't be verified if that code is in the allowable sections.";
                    addWarning(msg, null);
                }
            }
        }

        /// <summary>
        /// Content-control counterpart of the subsection check: children are the controls inside
        /// the section's range whose tag matches the requested level, and the filter, duplicate,
        /// Document Model and recursion rules match the XML-node version.
        /// </summary>
        private void checkSubSectionWarnings(ContentControl sectionNode, string suborsubsubElemName, string parentCode, bool isGroupOrdering)
        {
            bool isOnlyDefinedSectionsHit = false;
            System.Collections.ArrayList foundSubSections = new System.Collections.ArrayList();

            bool isFilterAsCode = Convert.ToBoolean(WordTools.GetAttribute(sectionNode, WordTools.ATTR_FILTER_IS_CODE, "False"));

            bool hasSubSections = false;
            String suborsubsubDisplayCaption = "subsection";
            if (suborsubsubElemName == WordTools.ELEM_SUBSUBSECTION)
            {
                suborsubsubDisplayCaption = "subsubsection";
            }

            String sectionFilter = WordTools.GetFilter(sectionNode, isFilterAsCode,false)[0];
            // The tag test limits the checks to controls of the requested level.
            foreach (ContentControl xn in sectionNode.Range.ContentControls)
            {
                if (xn.Tag == suborsubsubElemName)
                {
                    // Each matching child with the paragraph option set draws its own warning.
                    bool isChildParaActive = Convert.ToBoolean(WordTools.GetAttribute(xn, WordTools.ATTR_CHILDSECTION_PARA, "False"));
                    if (isChildParaActive == true)
                    {
                        warningCount++;
                        string exp = "Subsection as paragraph option will prevent rendering a CDA that contains a list or table under subsection.";
                        addWarning(exp, xn);
                    }
                    bool isEmpty = WordTools.GetChild(xn, WordTools.ELEM_TITLE_FORMAT) == null;
                    bool isEmpty2 = WordTools.GetChild(xn, WordTools.ELEM_BODY_FORMAT) == null;
                    // Nested content controls count as content here.
                    if (isEmpty == true && isEmpty2 == true && xn.Range.ContentControls.Count > 0)
                    {
                        errorCount++;
                        String msg = "If no title and not body is defined, no other content is allowed since it will hide the content of that section (" + sectionFilter + ")";
                        addError(msg, xn);
                    }

                    hasSubSections = true;

                    bool isSubFilterAsCode = Convert.ToBoolean(WordTools.GetAttribute(xn, WordTools.ATTR_FILTER_IS_CODE, "False"));
                    string[] currentSubFilters = WordTools.GetFilter(xn, isSubFilterAsCode,false);
                    for (int i = 0; i < currentSubFilters.Length; i++)
                    {
                        string currSub = currentSubFilters[i];

                        if (sectionFilter != "" && sectionFilter == currSub)
                        {
                            warningCount++;
                            addWarning(suborsubsubDisplayCaption + " should not have the same code as the parent section (this is not allowed in Document Models)", xn);
                        }
                        if (foundSubSections.Contains(currSub))
                        {
                            errorCount++;
                            String msg = "Duplicate filter (" + currSub + ") found in " + suborsubsubDisplayCaption;
                            addError(msg, xn);
                        }
                        else
                        {
                            foundSubSections.Add(currSub);
                        }

                        string newsectionCode = "";
                        if (currSub == "")
                        {
                            isOnlyDefinedSectionsHit = true;
                        }
                        else if (!isSubFilterAsCode)
                        {
                            warningCount++;
                            String exp = "You have a " + suborsubsubDisplayCaption + " filters that is based on the written text (" + currSub + ") and not the (sub)section code - it is recommended to use subsection filter based on the code system";
                            addWarning(exp, xn);
                            char fp = '\'';
                            if (currSub.Contains(fp))
                            {
                                errorCount++;
                                exp = "Use of apostrophes in section title filters is illegal. Please use a section code if the title contains an apostrophe.";
                                addError(exp, xn);
                            }
                        }
                        else
                        {
                            string pCode = null;
                            string sCode = null;
                            string ssCode = null;
                            // As above, a parent code of one character or less skips the Document
                            // Model lookup.
                            if (parentCode != null && parentCode.Length > 1)
                            {
                                newsectionCode = currSub;
                                if (suborsubsubElemName == WordTools.ELEM_SUBSECTION)
                                {
                                    pCode = parentCode;
                                    sCode = currSub;
                                }
                                else
                                {
                                    // The subsubsection call receives section code, delimiter,
                                    // subsection code; parts 0 and 1 recover the two codes.
                                    pCode = parentCode.Split(WordTools.FILTER_DELIMITER)[0];
                                    sCode = parentCode.Split(WordTools.FILTER_DELIMITER)[1];
                                    ssCode = currSub;
                                }
                                if (!DMTools.isAllowedInDM(pCode, sCode, ssCode))
                                {
                                    warningCount++;
                                    string exp = "The filter (" + currSub + ") is not allowed based on the Document Model (" + WordTools.GetVariable(WordTools.WORDVAR_DM_DISPNAME, "?") + ") you selected.";
                                    addWarning(exp, xn);
                                }
                                else
                                {
                                    if (!DMTools.HasDocumentModel())
                                    {
                                        hasCodesButNoDM = true;
                                    }
                                    if (!WrittenFormCache.hasStructuredTitle("LOCAL", currSub))
                                    {
                                        // unknown code
                                        warningCount++;
                                        String msg = "The code for the filter (" + currSub + ") couldn't be found in the list of known codes.";
                                        addWarning(msg, xn);

                                    }
                                }
                            }

                        }
                        if (i == 0 && suborsubsubElemName == WordTools.ELEM_SUBSECTION)
                        {
                            checkSubSectionWarnings(xn, WordTools.ELEM_SUBSUBSECTION, parentCode + WordTools.FILTER_DELIMITER + newsectionCode, isGroupOrdering);
                        }
                    }
                }
            }
            // Same closing rule as the XML-node version, once per parent that has matching
            // children.
            if (!isOnlyDefinedSectionsHit && hasSubSections)
            {
                if (isGroupOrdering)
                {
                    errorCount++;
                    String msg = "You have no section and/or subsections without filters defined - this is required if section grouping is selected";
                    addError(msg, null);
                }
                else
                {
                    warningCount++;
                    String msg = "There are no " + suborsubsubDisplayCaption + " without filter for this sections - this might result in the omission of sections in the final document";
                    addWarning(msg, sectionNode);
                }
            }
        }

        
        /// <summary>
        /// Appends the node and its message at the same index of the two parallel lists; the caller
        /// increments errorCount itself.
        /// </summary>
        void addError(String msg, Object node)
        {
            newErrorList.Add(node);
            // The error icon and the text form the entry the error control displays.
            Object[] e = { AMP.Properties.Resources.Symbol_Error_3, msg };
            newErrorMsg.Add(e);
        }

        /// <summary>
        /// Same as addError but with the warning icon; incrementing warningCount is left to the
        /// caller.
        /// </summary>
        void addWarning(String msg, Object node)
        {
            newErrorList.Add(node);
            Object[] e = { AMP.Properties.Resources.Symbol_Warning_2, msg };
            newErrorMsg.Add(e);
        }


    }
}
