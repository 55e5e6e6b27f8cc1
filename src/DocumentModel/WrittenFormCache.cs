/*
 * Keeps process-wide lookup tables, one set per id, that translate between section codes,
 * structured titles and the written and dictated forms shown to users; the tables are built from
 * vocabulary XML files in the configured common directory. downloadSpecificSectionVocab refreshes
 * those files from the vocabulary service when the server reports a newer update time, and it
 * signals its progress through the DownloadingSecVocab and SecVocabCacheStale configuration
 * values. The file loaders refuse to read while a download is flagged, and their wait wrappers
 * poll the stale flag. loadData builds the structure model first and then the code and
 * written-form tables, each only while it is still empty, and the public getters read those tables
 * and return fallbacks such as "", "???" or "????" on a miss. A separate abbreviation map from the
 * document model repository feeds the written-form-to-display tables.
 */
using System;
using System.Collections;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;

using AnyModal;
using AnyModalCds;
using AnyModalCds.ServerAccess;
using AnyModalCds.DataView;
using AnyModalCds.DataModel;
using ErrorReporting = AnyModalCds.ErrorReporting;

namespace AMP.DocumentModel
{
  /// <summary>
  /// Holds only static state, so every caller in the process shares the same tables.
  /// </summary>
  public class WrittenFormCache
  {
    /// <summary>
    /// Per id, maps a written form to a space-separated list of its codes; the table is filled by
    /// loadWrittenForm and read by the two-argument getCodes overloads.
    /// </summary>
    private static System.Collections.Hashtable codeHashHash = new System.Collections.Hashtable();
    /// <summary>
    /// Per id, maps a code to its written forms joined by "\n"; this is the table behind
    /// getCodes(ID), hasTitlesForCode and getTitlesForCode.
    /// </summary>
    private static System.Collections.Hashtable titleHashHash = new System.Collections.Hashtable();

    /// <summary>
    /// Per id, the merged vocabulary XmlDocument. An id is stored only when the loaded document is
    /// non-empty, so a failed load is tried again on the next call.
    /// </summary>
    private static System.Collections.Hashtable writtenFormXmlHash = new System.Collections.Hashtable();
    /// <summary>
    /// Per id, maps a code to its dictated form, read from the surface-form files.
    /// </summary>
    private static System.Collections.Hashtable dictatedFormXmlHash = new System.Collections.Hashtable();
    private static System.Collections.Hashtable structureModelXmlHash = new System.Collections.Hashtable();
    private static System.Collections.Hashtable sectionSelectionHash = new System.Collections.Hashtable();

    /// <summary>
    /// Per id, maps a code to its structured display name.
    /// </summary>
    private static System.Collections.Hashtable structureModelCodeHash = new System.Collections.Hashtable();
    /// <summary>
    /// Per id, maps a display name to a space-separated list of codes, with a default code (state
    /// "1") placed first.
    /// </summary>
    private static System.Collections.Hashtable structureModelTitleHash = new System.Collections.Hashtable();

    /// <summary>
    /// Results of the last download in downloadSpecificSectionVocab; GetWebSectionVocab reads them
    /// to decide whether to try the parent root.
    /// </summary>
    private static AnyModalCds.VocabularyEntry[] sections_;
    private static AnyModalCds.VocabularyEntry[] titles_;

    /// <summary>
    /// Null means the abbreviation tables have not been built yet; createTopMostWrittenForms
    /// assigns both tables before it fetches, so a failed or empty fetch is not retried.
    /// </summary>
    private static System.Collections.Hashtable writtenFormWF2DisplayHash = null;
    private static System.Collections.Hashtable writtenFormDisplay2WFHashHash = null;

    private static System.Collections.Hashtable preferredCodesHash_ = new System.Collections.Hashtable();

    /// <summary>
    /// Guards GetWebSectionVocab, so only one download-and-load pass runs at a time.
    /// </summary>
    private static readonly Object synchronizationObject = new Object();

    /// <summary>
    /// Separator used by codes2titles to split its code list.
    /// </summary>
    public static char[] codeSplitter = { ' ' };
    /// <summary>
    /// When true, getDisplayCodeTitle shows the single structured title; when false, it shows every
    /// written form for the code.
    /// </summary>
    public static bool SHOWDEFAULT = true;

    /// <summary>
    /// Protected so the class cannot be instantiated from outside; all members are static.
    /// </summary>
    protected WrittenFormCache()
    {
    }

    /// <summary>
    /// Builds the abbreviation tables on the first call, then returns the written form to { display
    /// form, type } table.
    /// </summary>
    public static System.Collections.Hashtable getWrittenFrom2Display()
    {
      createTopMostWrittenForms();
      return writtenFormWF2DisplayHash;
    }
    public static System.Collections.Hashtable getDisplay2WrittenFormList()
    {
      createTopMostWrittenForms();
      return writtenFormDisplay2WFHashHash;
    }

    /// <summary>
    /// Fills both abbreviation tables from the customer's abbreviation map. Entries are read from
    /// /AbbreviationMap/Abbreviation elements, and each needs writtenForm, abbreviatedForm,
    /// expandedForm and type attributes.
    /// </summary>
    public static void createTopMostWrittenForms()
    {
      try
      {
        // Both tables are created here, before the fetch, so later calls skip straight to
        // returning them even when this pass ends early.
        if (writtenFormWF2DisplayHash == null)
        {
          writtenFormWF2DisplayHash = new System.Collections.Hashtable();
          writtenFormDisplay2WFHashHash = new System.Collections.Hashtable();

          DocumentModelRepositoryServiceCache dmCache
            = ServerAccessConfigDialog.getSingleton().getServerAccess().getDocumentModelRepository();
          string map = dmCache.fetchAbbreviationMap(ObjectIdTools.construct(ServerAccessConfigDialog.getSingleton().Customer));
          
          // An empty map leaves both tables empty but non-null.
          if (map == null || map.Trim().Length == 0)
          {
            return;
          }

          System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
          doc.Load(new System.IO.StringReader(map));

          XmlNodeList abbreviations = doc.SelectNodes("/AbbreviationMap/Abbreviation");
          foreach (XmlNode abbreviation in abbreviations)
          {
            try
            {
              string writtenForm = abbreviation.Attributes["writtenForm"].Value;
              string abbreviatedForm = abbreviation.Attributes["abbreviatedForm"].Value;
              string expandedForm = abbreviation.Attributes["expandedForm"].Value;
              string type = abbreviation.Attributes["type"].Value;

              // For example, abbreviatedForm "A" and expandedForm "B" give the display form "A :
              // B".
              string displayForm = abbreviatedForm + " : " + expandedForm;

              string[] stuff = { displayForm, type };

              // A repeated writtenForm makes Add throw before the entry reaches the display list;
              // the inner catch reports this silently and moves on to the next abbreviation.
              writtenFormWF2DisplayHash.Add(writtenForm, stuff);

              ArrayList list;
              // Several written forms can share one display form, so each display form collects an
              // ArrayList of them.
              if (writtenFormDisplay2WFHashHash.Contains(displayForm))
              {
                list = (ArrayList)writtenFormDisplay2WFHashHash[displayForm];
              }
              else
              {
                list = new ArrayList();
                writtenFormDisplay2WFHashHash.Add(displayForm, list);
              }
              list.Add(writtenForm);
            }
            catch (Exception ex)
            {
              ErrorReporting.ErrorUtil.ReportSilentException(ex);
            }
          }
        }
      }
      catch (Exception e)
      {
        ErrorReporting.ErrorUtil.ReportException(e);
      }
    }

    /// <summary>
    /// Returns one SectionSelector control per ID, created on first request, docked to fill its
    /// parent and reused afterwards.
    /// </summary>
    public static SectionSelector getSectionSelection(string ID)
    {
      if (sectionSelectionHash.Contains(ID))
      {
        return (SectionSelector)sectionSelectionHash[ID];
      }
      SectionSelector ss = new SectionSelector(ID);
      ss.Dock = System.Windows.Forms.DockStyle.Fill;
      sectionSelectionHash.Add(ID, ss);
      return ss;
    }

    /// <summary>
    /// Lists the codes that have written forms for ID; the list stays empty until loadWrittenForm
    /// has run for that ID.
    /// </summary>
    public static ICollection getCodes(string ID)
    {
      return getTitleHash(ID).Keys;
    }

    public static bool hasTitlesForCode(string ID, string code)
    {
      return getTitleHash(ID).ContainsKey(code);
    }

    /// <summary>
    /// Creates the per-id table on first access, so lookups never see a missing id.
    /// </summary>
    private static System.Collections.Hashtable getCodeHash(string id)
    {
      if (!codeHashHash.Contains(id))
      {
        codeHashHash.Add(id, new System.Collections.Hashtable());
      }
      return (System.Collections.Hashtable)codeHashHash[id];
    }

    private static System.Collections.Hashtable getTitleHash(string id)
    {
      if (!titleHashHash.Contains(id))
      {
        titleHashHash.Add(id, new System.Collections.Hashtable());
      }
      return (System.Collections.Hashtable)titleHashHash[id];
    }

    /// <summary>
    /// The case-insensitive path scans every key and returns the first match in hashtable order; it
    /// gives "" when nothing matches.
    /// </summary>
    public static string getCodes(string id, string title, bool caseInsensitive)
    {
      if (caseInsensitive)
      {
        System.Collections.Hashtable hash = getCodeHash(id);
        foreach (string key in hash.Keys)
        {
          if (title.ToLower() == key.ToLower())
          {
            return (string)hash[key];
          }
        }
        return "";
      }
      else
      {
        return getCodes(id, title);
      }
    }

    /// <summary>
    /// Looks up the space-separated codes for a written form, or "" when there are none.
    /// </summary>
    public static string getCodes(string id, string title)
    {
      System.Collections.Hashtable hash = getCodeHash(id);
      if (hash.Contains(title))
      {
        return (string)hash[title];
      }
      return "";
    }

    /// <summary>
    /// Returns the "\n"-joined written forms for a code, or "" when there are none.
    /// </summary>
    public static string getSection(string id, string code)
    {
      System.Collections.Hashtable hash = getTitleHash(id);
      if (hash.Contains(code))
      {
        return (string)hash[code];
      }
      return "";
    }

    /// <summary>
    /// Loads and caches the vocabulary document for id. The WrittenForms setting chooses the
    /// source: "General" merges the cached normalized-form files for oid, any other value except
    /// "Radiology" is taken as a file path, and "Radiology" or a server older than internal version
    /// 2420 loads nothing.
    /// </summary>
    private static System.Xml.XmlDocument getWrittenForms(string id, string oid)
    {
      if (!writtenFormXmlHash.Contains(id))
      {
        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        doc.PreserveWhitespace = true;

        string writtenFormCache = ConfigurationManager.ConfigReader.GetValue("WrittenForms", "General");

        // check radiology only mode and use sys object
        if (ServerAccessConfigDialog.getSingleton().getServerAccess().isInternalVersionAtLeast(2420)
          && writtenFormCache != "Radiology")
        {
          if (writtenFormCache == "General")
          {
            try
            {
              // A failed load is swallowed, so doc stays empty and is not cached.
              doc = loadAllWrittenFormsWithWait(ObjectIdTools.construct(oid));
            }
            catch
            { }
          }
          else
          {
            try
            {
              doc.Load(writtenFormCache);
            }
            catch (Exception e)
            {
              // When the configured file cannot be read, the user is told, and the method falls
              // back to the merged cache for oid.
              System.Windows.Forms.MessageBox.Show("Could not load Normalized Titles from " + writtenFormCache + "\n" + "Error:" + e.Message + "\n" + "... will use default instead");
              // didn't find file or invalid XML
              // so try to load vocabs from cache
              try
              {
                doc = loadAllWrittenFormsWithWait(ObjectIdTools.construct(oid));
              }
              catch
              { }
            }
          }
        }
        // An empty document is not cached, so the next call tries to load it again.
        if (doc.InnerXml != "")
        {
        writtenFormXmlHash.Add(id, doc);
      }
      }
      // When nothing was cached, this returns null; the callers check for it.
      return (System.Xml.XmlDocument)writtenFormXmlHash[id];
    }

    /// <summary>
    /// On servers at internal version 2420 or later, returns the code to dictated-form table for
    /// id, loading it from the surface-form files on first use. On older servers it returns the
    /// written form to codes table instead.
    /// </summary>
    public static System.Collections.Hashtable GetDictatedForms(string id, string oid)
    {
      if (ServerAccessConfigDialog.getSingleton().getServerAccess().isInternalVersionAtLeast(2420))
      {
        if (!dictatedFormXmlHash.Contains(id))
        {
          // With no oid, a fresh empty table is returned and nothing is cached.
          if (oid == null)
          {
            return new System.Collections.Hashtable();
          }
          System.Collections.Hashtable doc = loadAllDictatedFormsWithWait(ObjectIdTools.construct(oid));
          // An empty result is not stored, so the indexer below returns null for this id and the
          // load is tried again later.
          if (doc.Count > 0)
          {
            dictatedFormXmlHash.Add(id, doc);
          }
        }
        return (System.Collections.Hashtable)dictatedFormXmlHash[id];
      }
      else
      {
        return getCodeHash(id);
      }
    }

    /// <summary>
    /// Wraps loadAllWrittenForms: a download in progress raises "vocab not ready", and the method
    /// then waits with a progress form and retries once. A second failure on the retry is not
    /// caught here. Any other exception gives back an empty document.
    /// </summary>
    private static System.Xml.XmlDocument loadAllWrittenFormsWithWait(ObjectId oid)
    {
      System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

      int counter = 0;
      try
      {
        doc = loadAllWrittenForms(oid);
      }
      catch (System.Exception e)
      {
        if (e.Message == "vocab not ready")
        {
          // get progressform and wait until ready or 5 minutes is up
          // after, just skip
          string message = "Please wait while a new section vocabulary is downloaded ...";

          AnyModal.Controls.ProgressForm progress = new AnyModal.Controls.ProgressForm(message, 0, 60);
          progress.Show();

          // Polls the stale flag once per second for up to 300 seconds; the flag is cleared by
          // downloadSpecificSectionVocab when it finishes.
          while (counter < 300 && ConfigurationManager.ConfigReader.GetValue("SecVocabCacheStale", "false") == "true")
          {
            System.Threading.Thread.Sleep(1000);
            counter++;
            progress.incProgress();
          }
          // Tops the 60-step bar up by 60 minus the waits done, and by nothing once more than 60
          // waits have passed.
          for (int i = 60; i > counter; i--)
          {
            progress.incProgress();
          }
          progress.Dispose();
          doc = loadAllWrittenForms(oid);
        }
      }

      return doc;
    }

    /// <summary>
    /// Same wait-and-retry pattern as loadAllWrittenFormsWithWait, with 60 polls of 5 seconds each
    /// (5 minutes), which matches the 60-step progress bar.
    /// </summary>
    private static System.Collections.Hashtable loadAllDictatedFormsWithWait(ObjectId oid)
    {
      System.Collections.Hashtable doc = new System.Collections.Hashtable();

      int counter = 0;
      try
      {
        doc = loadAllDictatedForms(oid);
      }
      catch (System.Exception e)
      {
        if (e.Message == "vocab not ready")
        {
          // get progressform and wait until ready or 5 minutes is up
          // after, just skip
          string message = "Please wait while a new section vocabulary is downloaded ...";

          AnyModal.Controls.ProgressForm progress = new AnyModal.Controls.ProgressForm(message, 0, 60);
          progress.Show();
          while (counter < 60 && ConfigurationManager.ConfigReader.GetValue("SecVocabCacheStale", "false") == "true")
          {
            System.Threading.Thread.Sleep(5000);
            counter++;
            progress.incProgress();
          }
          for (int i = 60; i > counter; i--)
          {
            progress.incProgress();
          }
          progress.Dispose();
          // get new ones here:
          doc = loadAllDictatedForms(oid);
        }
      }

      return doc;
    }

    /// <summary>
    /// Entry point that builds the structure model, code and written-form tables for id.
    /// </summary>
    public static void loadData(string id, string oid)
    {
      loadWrittenForm(id, oid);
    }

    public static bool hasStructuredTitle(string id, string code)
    {
      return getStructureModelHash(id).ContainsKey(code);
    }

    /// <summary>
    /// Returns the structured display name for code, or the "????" placeholder after a silent
    /// warning. The default-code lookups below pass that placeholder on as a title.
    /// </summary>
    public static string getStructuredTitle(string id, string code)
    {
      Hashtable titleHash = getStructureModelHash(id);
      if (titleHash.ContainsKey(code))
      {
        return titleHash[code].ToString();
      }
      else
      {
        ErrorReporting.ErrorUtil.ReportSilentMsg("WRITTENFORM WARNING: can't find structured title for " + code);
        return "????";
      }

    }

    private static System.Collections.Hashtable getStructureModelHash(string id)
    {
      if (!structureModelCodeHash.ContainsKey(id))
      {
        structureModelCodeHash.Add(id, new Hashtable());
      }
      return (Hashtable)structureModelCodeHash[id];
    }

    private static System.Collections.Hashtable getStructureModelTitleHash(string id)
    {
      if (!structureModelTitleHash.ContainsKey(id))
      {
        structureModelTitleHash.Add(id, new Hashtable());
      }
      return (Hashtable)structureModelTitleHash[id];
    }

    /// <summary>
    /// Builds the two structure-model tables for id from the vocabulary document, only while the
    /// code table is still empty, and only on servers at internal version 2420 or later.
    /// </summary>
    private static void loadStructureModel(string id, string oid)
    {
      Hashtable codeHash = getStructureModelHash(id);
      if (codeHash.Count == 0)
      {
        Hashtable titleHash = getStructureModelTitleHash(id);

        System.Xml.XmlDocument doc = getWrittenForms(id, oid);

        if (doc != null && ServerAccessConfigDialog.getSingleton().getServerAccess().isInternalVersionAtLeast(2420))
        {
          XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
          nsmgr.AddNamespace("cds", "urn:cds");

          // Each VocabularyEntry needs cds:code, cds:displayName and cds:state children in the
          // urn:cds namespace.
          foreach (XmlElement node in doc.GetElementsByTagName("VocabularyEntry"))
          {
            string code = node.SelectSingleNode("cds:code", nsmgr).InnerText;
            string displayName = node.SelectSingleNode("cds:displayName", nsmgr).InnerText;
            string state = node.SelectSingleNode("cds:state", nsmgr).InnerText;

            codeHash.Add(code, displayName);
            if (titleHash.Contains(displayName))
            {
              string list = (string)titleHash[displayName];
              // A default entry goes to the front of the list. For example, codes A (state 0),
              // then B (state 1), then C (state 0), all titled T, give "B A C".
              // getDefaultCodeForCode relies on this order by taking the first token.
              if (state == "1") // default
              {
                list = code + " " + list;
              }
              else
              {
                list = list + " " + code;
              }
              titleHash.Remove(displayName);
              titleHash.Add(displayName, list);
            }
            else
            {
              titleHash.Add(displayName, code);
            }

            string rcode = "";
            // Takes only the first related code whose relationship is '1'.
            foreach (XmlNode relatedCode in node.SelectNodes("cds:codeRelations/cds:codeRelations[cds:relationship='1']/cds:relatedCode/cds:code", nsmgr))
            {
              rcode = relatedCode.InnerText;
              break; // only one
            }

            // if has RSC, make sure it has the lower level code in the list
            if (rcode.Length > 0)
            {
              // The related code is put in front of the list when it is missing, so in the example
              // above a related code R turns "B A C" into "R B A C".
              if (Array.IndexOf(((string)titleHash[displayName]).Split(' '), rcode) < 0)
              {
                string newSecTitle = rcode + " " + (string)titleHash[displayName];
                // A double space is collapsed to keep Split(' ') from producing empty entries.
                newSecTitle = newSecTitle.Replace("  ", " ");

                titleHash.Remove(displayName);
                titleHash.Add(displayName, newSecTitle);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns every code that shares code's structured title, or code itself when the title is not
    /// in the table.
    /// </summary>
    public static string getCodesForDefaultCode(string id, string code)
    {
      Hashtable titleHash = getStructureModelTitleHash(id);
      string title = WrittenFormCache.getStructuredTitle(id, code);
      if (titleHash.ContainsKey(title))
      {
        return (string)titleHash[title];
      }
      else
      {
        ErrorReporting.ErrorUtil.ReportSilentMsg("WARNING1: could not find default title for code " + code);
        return code;
      }
    }

    /// <summary>
    /// Returns the first code listed for code's structured title, which is the default when one
    /// exists, or null when the title is unknown.
    /// </summary>
    public static string getDefaultCodeForCodeWithNullIfNotFound(string id, string code)
    {
      Hashtable titleHash = getStructureModelTitleHash(id);
      string title = WrittenFormCache.getStructuredTitle(id, code);
      if (titleHash.ContainsKey(title))
      {
        string someStuff = (string)titleHash[title];
        string[] codesForDefaultCode = someStuff.Split(' ');
        return codesForDefaultCode[0];
      }
      else
      {
        ErrorReporting.ErrorUtil.ReportSilentMsg("WARNING2: could not find default title for code " + code);
        return null;
      }
    }

    /// <summary>
    /// Same as getDefaultCodeForCodeWithNullIfNotFound, except that an unknown title gives back
    /// code itself.
    /// </summary>
    public static string getDefaultCodeForCode(string id, string code)
    {
      Hashtable titleHash = getStructureModelTitleHash(id);
      string title = WrittenFormCache.getStructuredTitle(id, code);
      if (titleHash.ContainsKey(title))
      {
        string someStuff = (string)titleHash[title];
        string[] codesForDefaultCode = someStuff.Split(' ');
        return codesForDefaultCode[0];
      }
      else
      {
        ErrorReporting.ErrorUtil.ReportSilentMsg("WARNING2: could not find default title for code " + code);
        return code;
      }
    }

    /// <summary>
    /// Fills the per-id code to forms table (the local codeHash) and the written form to codes
    /// table (the local titleHash). Only codes that have a structured title are kept.
    /// </summary>
    private static void loadWrittenForm(string id, string oid)
    {
      // The structure model must come first, because hasStructuredTitle filters every entry below.
      loadStructureModel(id, oid);

      Hashtable codeHash = getTitleHash(id);
      Hashtable titleHash = getCodeHash(id);

      // The tables are built only once per id, while the code table is still empty.
      if (codeHash.Keys.Count == 0)
      {
        System.Xml.XmlDocument doc = getWrittenForms(id, oid);
        if (doc == null)
        {
          return;
        }
        // dictHash is used only by the related-code step at the end; the else branch leaves it
        // empty.
        Hashtable dictHash = new Hashtable();

        // normalized forms
        // defaults and non-defaults
        if (ServerAccessConfigDialog.getSingleton().getServerAccess().isInternalVersionAtLeast(2420)
        || ConfigurationManager.ConfigReader.GetValue("WrittenForms", "General") != "General")
        {
          dictHash = GetDictatedForms(id, oid);
        }
        else // old non-xml single line forms
        {
          // Older data keeps one tab-separated record per line, with the code in column 0 and the
          // written form in column 3. For example, "C1\tx\ty\tHeading" gives code C1 and form
          // Heading.
          string wf = doc.SelectSingleNode("/DocModelModule/DmWrittenFormTable").InnerText;
          System.IO.StringReader sr = new System.IO.StringReader(wf);
          string line = sr.ReadLine();
          while (line != null)
          {
            if (line.Trim().Length > 0)
            {
              string[] parts = line.Split('\t');
              string typedWrittenForm = parts[3];
              string code = parts[0];
              if (hasStructuredTitle(id, code))
              {
                if (titleHash.Contains(typedWrittenForm))
                {
                  // The list is compared code by code, so a code that is part of one already listed
                  // is still added.
                  if (Array.IndexOf(((string)titleHash[typedWrittenForm]).Split(' '), code) < 0)
                  {
                    string newTitle = titleHash[typedWrittenForm] + " " + code;
                    titleHash.Remove(typedWrittenForm);
                    titleHash.Add(typedWrittenForm, newTitle);
                  }
                }
                else
                {
                  titleHash.Add(typedWrittenForm, code);
                }

                if (codeHash.Contains(code))
                {
                  codeHash[code] = codeHash[code] + "\n" + typedWrittenForm;
                }
                else
                {
                  codeHash.Add(code, typedWrittenForm);
                }
              }
            }
            line = sr.ReadLine();
          }
        }

        // new way to go here, default+nondefault forms
        // writtenform

        XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
        nsmgr.AddNamespace("cds", "urn:cds");
        // Both branches then add the display names of the VocabularyEntry elements. Here a form's
        // code list is appended to without checking for duplicates, unlike the text branch above.
        foreach (XmlElement node in doc.GetElementsByTagName("VocabularyEntry"))
        {
          XmlElement ce = (XmlElement)node.SelectSingleNode("cds:code", nsmgr);
          string code = "";
          string typedWrittenForm = "";
          // An entry that lacks a code or a displayName is skipped.
          try
          {
            code = node.SelectSingleNode("cds:code", nsmgr).InnerText;
            typedWrittenForm = node.SelectSingleNode("cds:displayName", nsmgr).InnerText;
          }
          catch (System.Exception)
          {
            continue;
          };

          XmlNode relations = node.SelectSingleNode("cds:codeRelations", nsmgr);

          if (hasStructuredTitle(id, code))
          {
            if (titleHash.Contains(typedWrittenForm))
            {
              string newTitle = titleHash[typedWrittenForm] + " " + code;
              titleHash.Remove(typedWrittenForm);
              titleHash.Add(typedWrittenForm, newTitle);
            }
            else
            {
              titleHash.Add(typedWrittenForm, code);
            }

            if (codeHash.Contains(code))
            {
              codeHash[code] = codeHash[code] + "\n" + typedWrittenForm;
            }
            else
            {
              codeHash.Add(code, typedWrittenForm);
            }

            // now deal with dictated forms, multiple relations diplay here
            try
            {
              // Appends the dictated form of each related code, unless that exact text already
              // occurs in the code's forms. A missing codeRelations node or a null dictHash makes
              // this throw, and the empty catch then skips the rest of the appends.
              foreach (XmlNode relation in relations.SelectNodes("cds:codeRelations/cds:relatedCode/cds:code", nsmgr))
              {
                string foo = (string)dictHash[relation.InnerText];
                if (foo != null && foo.Length > 0)
                {
                  if (codeHash.Contains(code))
                  {
                    string bar = (string)codeHash[code];
                    if (bar.IndexOf(foo) < 0)
                    {
                      codeHash[code] = codeHash[code] + "\n" + foo;
                    }
                  }
                  else
                  {
                    codeHash.Add(code, foo);
                  }
                }
              }
            }
            catch (System.Exception)
            {
            };
          }
        }
      }
    }



    /// <summary>
    /// Returns the "\n"-joined written forms for code, or "???" when there are none.
    /// </summary>
    public static string getTitlesForCode(string ID, string code)
    {
      if (WrittenFormCache.hasTitlesForCode(ID, code))
      {
        return (string)getTitleHash(ID)[code];
      }
      return "???";
    }

    /// <summary>
    /// Takes the text after the last ':'. For example, "Past: Notes : 42" gives "42".
    /// </summary>
    public static string getCodeFromDisplayTitle(string title)
    {
      string[] stuff = title.Split(':');
      return stuff[stuff.Length - 1].Trim();
    }

    /// <summary>
    /// Rejoins every part except the last with ':'. For example, "Past: Notes : 42" gives "Past:
    /// Notes " with its trailing space kept, and a title without ':' gives "".
    /// </summary>
    public static string getTitleFromDisplayTitle(string title)
    {
      string[] stuff = title.Split(':');
      string result = "";
      for (int i = 0; i < stuff.Length - 1; i++)
      {
        result += stuff[i];
        if (i < stuff.Length - 2)
        {
          result += ":";
        }
      }
      return result;
    }

    /// <summary>
    /// With addCode set, the result is "title : code", the shape that getCodeFromDisplayTitle and
    /// getTitleFromDisplayTitle take apart.
    /// </summary>
    public static string getDisplayCodeTitle(string ID, string code, bool addCode)
    {
      string s;
      if (SHOWDEFAULT)
      {
        s = WrittenFormCache.getStructuredTitle(ID, code);
      }
      else
      {
        s = WrittenFormCache.getTitlesForCode(ID, code).Replace("\n", " ; ");
      }

      if (addCode)
      {
        return s + " : " + code;
      }
      else
      {
        return s;
      }
    }

    /// <summary>
    /// Writes one line per code. A code without written forms gives an empty line, so line
    /// positions still match the input codes.
    /// </summary>
    public static string codes2titles(string ID, string codes)
    {
      string result = "";
      string[] foo = codes.Split(codeSplitter);
      for (int i = 0; i < foo.Length; i++)
      {
        if (WrittenFormCache.hasTitlesForCode(ID, foo[i]))
        {
          result += getDisplayCodeTitle(ID, foo[i], true);
        }
        result += "\n";
      }
      return result;
    }

    /// <summary>
    /// Takes object so that it matches the ParameterizedThreadStart signature; the argument must be
    /// an ObjectId.
    /// </summary>
    public static void GetWebSectionVocab(object oidObj)
    {
      ObjectId oid = (ObjectId)oidObj;

      lock (synchronizationObject)
      {

        downloadSpecificSectionVocab(oid);

        // if not found, going to check the next higher level as a
        // global vocab for the scope.
        if (sections_ == null || titles_ == null)
        {
          // Drops the last dot-separated part of the root, so a root "a.b.c" retries as "a.b". A
          // current local cache also leaves sections_ and titles_ null, so this parent download
          // runs in that case too.
          string tagRoot = oid.root.Substring(0, oid.root.LastIndexOf('.'));
          ObjectId globVocabOid = ObjectIdTools.construct(tagRoot);
          downloadSpecificSectionVocab(globVocabOid);
        }
        // Loaded once the start's download is in, so the checker knows the codes from the start.
        loadData("LOCAL", ServerAccessConfigDialog.getSingleton().Customer);
      }
    }

    /// <summary>
    /// Refreshes the normalized-form and surface-form files for oid on servers at internal version
    /// 2420 or later. Each file's stored time is compared with the service's update time, the
    /// content is downloaded when it is older or missing, and the file is rewritten. The fields
    /// sections_ and titles_ receive whatever was downloaded.
    /// </summary>
    private static void downloadSpecificSectionVocab(ObjectId oid)
    {
      if (ServerAccessConfigDialog.getSingleton().getServerAccess().isInternalVersionAtLeast(2420))
      {
        AnyModalCds.WSVocabularyImplService secVocabService = ServerAccessConfigDialog.getSingleton().getServerAccess().getVocabularyService();
        // Cleared first, so after the call a null field means that nothing was downloaded for this
        // root.
        sections_ = null;
        titles_ = null;

        string sectionsXMLFname = ConfigurationManager.ConfigReader.GetValue("CommonDirectory", "");
        string titlesXMLFname = ConfigurationManager.ConfigReader.GetValue("CommonDirectory", "");
        string tagRoot = oid.root;

        // A root with more than seven dot-separated parts gets its own file names, with the fixed
        // root string removed from them. For example, that string followed by ".5" gives
        // NormalizedForms.5.xml; shorter roots use NormalizedForms.xml and SurfaceForms.xml.
        if ((new List<String>(tagRoot.Split('.'))).Count > 7)
        {
          sectionsXMLFname = sectionsXMLFname + "NormalizedForms" + oid.root.Replace("2.16.840.1.113883.3.21", "") + ".xml";
          titlesXMLFname = titlesXMLFname + "SurfaceForms" + oid.root.Replace("2.16.840.1.113883.3.21", "") + ".xml";
        }
        else
        { 
          sectionsXMLFname = sectionsXMLFname + "NormalizedForms" + ".xml";
          titlesXMLFname = titlesXMLFname + "SurfaceForms" + ".xml";
        }

        string sectionVocabFileTempName = sectionsXMLFname + ".downloading";
        string sectionVocabOldFile = sectionsXMLFname + ".bak";

        string titleVocabFileTempName = titlesXMLFname + ".downloading";
        string titleVocabOldFile = titlesXMLFname + ".bak";

        // The file's stored Time is read back through the same XmlSerializer type that writes it
        // further down.
        Time secCacheTime = new Time();
        try
        {
          using (StreamReader reader = new StreamReader(sectionsXMLFname))
          {
            AnyModalCds.DataView.VocabularyEntryArray defaultVocabulary = new AnyModalCds.DataView.VocabularyEntryArray();
            System.Xml.Serialization.XmlSerializer secCacheXml = new System.Xml.Serialization.XmlSerializer(typeof(AnyModalCds.DataView.VocabularyEntryArray));
            defaultVocabulary = (AnyModalCds.DataView.VocabularyEntryArray)secCacheXml.Deserialize(reader);
            reader.Close();

            secCacheTime.time = defaultVocabulary.Time;
          }
        }
        catch (Exception)
        {
          // don't have one, so load widest time and force a server request
          secCacheTime.time = "19700101120101-0000";
        }

        Time secLastUpdateTime = new Time();
        try
        {
          // Success clears the stale flag, and then the time check below decides whether a
          // download is needed.
          secLastUpdateTime = secVocabService.getUpdateTime(ObjectIdTools.construct(tagRoot), "MM-LOINC");

          ConfigurationManager.ConfigReader.Reset("SecVocabCacheStale");
          ConfigurationManager.ConfigReader.SetValue("SecVocabCacheStale", "false");

          // A blank time or an older cache triggers the download. Both flags are raised for its
          // duration, so the loaders throw "vocab not ready" and their wait wrappers keep polling.
          if (secCacheTime.time.Trim().Length == 0 || secCacheTime < secLastUpdateTime)
          {
            // we found no local cache
            // or we have an old cache
            // so we'll need to make a request 

            ConfigurationManager.ConfigReader.Reset("SecVocabCacheStale");
            ConfigurationManager.ConfigReader.SetValue("SecVocabCacheStale", "true");
            ConfigurationManager.ConfigReader.Reset("DownloadingSecVocab");
            ConfigurationManager.ConfigReader.SetValue("DownloadingSecVocab", "true");

            try
            {
              ObjectId OID = ObjectIdTools.construct(tagRoot);
              sections_ = secVocabService.getContent(OID, "MM-LOINC");
            }
            catch (Exception)
            {
            }

            ConfigurationManager.ConfigReader.Reset("DownloadingSecVocab");
            ConfigurationManager.ConfigReader.SetValue("DownloadingSecVocab", "false");
          }
        }
        catch (Exception)
        {
          // gotta try at least once
          try
          {
            ObjectId OID = ObjectIdTools.construct(tagRoot);
            sections_ = secVocabService.getContent(OID, "MM-LOINC");
          }
          catch (Exception)
          {
          }
        }

        Time titleCacheTime = new Time();
        try
        {
          using (StreamReader reader = new StreamReader(titlesXMLFname))
          {
            AnyModalCds.DataView.VocabularyEntryArray defaultVocabulary = new AnyModalCds.DataView.VocabularyEntryArray();
            System.Xml.Serialization.XmlSerializer titleCacheXml = new System.Xml.Serialization.XmlSerializer(typeof(AnyModalCds.DataView.VocabularyEntryArray));
            defaultVocabulary = (AnyModalCds.DataView.VocabularyEntryArray)titleCacheXml.Deserialize(reader);
            reader.Close();

            titleCacheTime.time = defaultVocabulary.Time;
          }
        }
        catch (Exception)
        {
          // don't have one, so load widest time and force a server request
          titleCacheTime.time = "19700101120101-0000";
        }

        Time titleLastUpdateTime = new Time();
        try
        {
          // The surface-form vocabulary follows the same steps as the normalized-form vocabulary
          // above, under its own vocabulary name.
          titleLastUpdateTime = secVocabService.getUpdateTime(ObjectIdTools.construct(tagRoot), "MM-LOINC-SF");

          ConfigurationManager.ConfigReader.Reset("SecVocabCacheStale");
          ConfigurationManager.ConfigReader.SetValue("SecVocabCacheStale", "false");

          if (titleCacheTime.time.Trim().Length == 0 || titleCacheTime < titleLastUpdateTime)
          {
            // cache doesn't exist, or it's old

            ConfigurationManager.ConfigReader.Reset("SecVocabCacheStale");
            ConfigurationManager.ConfigReader.SetValue("SecVocabCacheStale", "true");
            ConfigurationManager.ConfigReader.Reset("DownloadingSecVocab");
            ConfigurationManager.ConfigReader.SetValue("DownloadingSecVocab", "true");

            try
            {
              ObjectId OID = ObjectIdTools.construct(tagRoot);
              titles_ = secVocabService.getContent(OID, "MM-LOINC-SF");
            }
            catch (Exception)
            {
            }

            ConfigurationManager.ConfigReader.Reset("DownloadingSecVocab");
            ConfigurationManager.ConfigReader.SetValue("DownloadingSecVocab", "false");
          }
        }
        catch // gotta try at least once
        {
          try
          {
            ObjectId OID = ObjectIdTools.construct(tagRoot);
            titles_ = secVocabService.getContent(OID, "MM-LOINC-SF");
          }
          catch (Exception)
          {
          }
        }

        // now update the XML

        if (sections_ != null)
        {
          try
          {
            if (!System.IO.Directory.Exists(ConfigurationManager.ConfigReader.GetValue("CommonDirectory", "")))
            {
              System.IO.Directory.CreateDirectory(ConfigurationManager.ConfigReader.GetValue("CommonDirectory", ""));
            }

            // do first to make sure we don't end up deleting memah
            using (FileStream fs = new FileStream(sectionVocabFileTempName, FileMode.Create, FileAccess.Write))
            {
              // Writes the new content to the .downloading file first, so a failure while
              // serializing leaves the current file untouched.
              AnyModalCds.DataView.VocabularyEntryArray vocabary = new AnyModalCds.DataView.VocabularyEntryArray();
              vocabary.VocabularyEntries = sections_;
              vocabary.Time = secLastUpdateTime.time;
              System.Xml.Serialization.XmlSerializer xSerializer = new System.Xml.Serialization.XmlSerializer(typeof(AnyModalCds.DataView.VocabularyEntryArray));
              xSerializer.Serialize(fs, vocabary);
              fs.Close();

              // Rotation order: the old .bak is deleted, the current file becomes the new .bak,
              // and the temp file takes the current file's name. This keeps one previous copy.
              if (File.Exists(sectionVocabOldFile))
              {
                File.Delete(sectionVocabOldFile);
              }
              if (File.Exists(sectionsXMLFname))
              {
                File.Move(sectionsXMLFname, sectionVocabOldFile);
              }
              File.Move(sectionVocabFileTempName, sectionsXMLFname);
            }
          }
          catch (Exception e)
          {
            // The user is alerted only for the fixed root string itself; failures for other roots
            // are dropped silently.
            if (oid.root == "2.16.840.1.113883.3.21")
            {
              ErrorReporting.ErrorUtil.ReportSilentMsg(e.ToString() + "\nCould not access directory " + sectionsXMLFname + "\n");
              AnyModal.Controls.TopMostOkMessageBox.Show("Cannot access directory", "The AnyModal Shared Files directory is inaccessible.  Please contact WelreVan for support.", true);
            }
          }
        }
        if (titles_ != null)
        {
          try
          {
            if (!System.IO.Directory.Exists(ConfigurationManager.ConfigReader.GetValue("CommonDirectory", "")))
            {
              System.IO.Directory.CreateDirectory(ConfigurationManager.ConfigReader.GetValue("CommonDirectory", ""));
            }

            // do first to make sure we don't end up deleting memah
            using (FileStream fs = new FileStream(titleVocabFileTempName, FileMode.Create, FileAccess.Write))
            {
              AnyModalCds.DataView.VocabularyEntryArray vocabary = new AnyModalCds.DataView.VocabularyEntryArray();
              vocabary.VocabularyEntries = titles_;
              vocabary.Time = titleLastUpdateTime.time;
              System.Xml.Serialization.XmlSerializer xSerializer = new System.Xml.Serialization.XmlSerializer(typeof(AnyModalCds.DataView.VocabularyEntryArray));
              xSerializer.Serialize(fs, vocabary);
              fs.Close();

              if (File.Exists(titleVocabOldFile))
              {
                File.Delete(titleVocabOldFile);
              }
              if (File.Exists(titlesXMLFname))
              {
                File.Move(titlesXMLFname, titleVocabOldFile);
              }
              File.Move(titleVocabFileTempName, titlesXMLFname);
            }
          }
          catch (Exception e)
          {
            if (oid.root == "2.16.840.1.113883.3.21")
            {
              ErrorReporting.ErrorUtil.ReportSilentMsg(e.ToString() + "\nCould not access directory " + titlesXMLFname + "\n");
              AnyModal.Controls.TopMostOkMessageBox.Show("Cannot access directory", "The AnyModal Shared Files directory is inaccessible.  Please contact WelreVan for support.", true);
            }
          }
        }

        // Both flags are cleared at the end on every path, which releases any loader that is
        // waiting.
        ConfigurationManager.ConfigReader.Reset("DownloadingSecVocab");
        ConfigurationManager.ConfigReader.SetValue("DownloadingSecVocab", "false");

        ConfigurationManager.ConfigReader.Reset("SecVocabCacheStale");
        ConfigurationManager.ConfigReader.SetValue("SecVocabCacheStale", "false");

      }
    }


    /// <summary>
    /// Merges the normalized-form files along oid's root, from the longest root down to seven
    /// parts. For example, a nine-part root reads its own file, then its eight-part parent's file,
    /// then NormalizedForms.xml. It throws "vocab not ready" while a download is flagged.
    /// </summary>
    private static System.Xml.XmlDocument loadAllWrittenForms(ObjectId oid)
    {
      string flag = ConfigurationManager.ConfigReader.GetValue("DownloadingSecVocab", "false");
      if (flag == "true")
      {
        throw new System.Exception("vocab not ready");
      }

      System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

      string id = oid.root;
      String[] tagDomains = id.Split('.');
      while (tagDomains.Length >= 7)
      {
        string normalisedCache = ConfigurationManager.ConfigReader.GetValue("CommonDirectory", "");

        if (tagDomains.Length > 7)
        {
          normalisedCache += "NormalizedForms" + id.Replace("2.16.840.1.113883.3.21", "") + ".xml";
        }
        else
        {
          normalisedCache += "NormalizedForms" + ".xml";
        }
        try
        {
          using (StreamReader reader = new StreamReader(normalisedCache))
          {
            // The first file read becomes the base document; each later file is merged into it.
            if (doc.InnerXml == "")
            {
              doc.Load(reader);
            }
            else
            {
              XmlDocument subdoc = new XmlDocument();

              XmlNamespaceManager nsmgr = new XmlNamespaceManager(subdoc.NameTable);
              nsmgr.AddNamespace("hl7", "urn:cds");
              subdoc.Load(reader);
              XmlNodeList nodes = subdoc.SelectNodes("/VocabularyEntryArray/VocabularyEntry");
              XmlNode vocabEntries = doc.SelectSingleNode("/VocabularyEntryArray");

              foreach (XmlNode vocabEntry in nodes)
              {
                try
                {
                  string codeValue = vocabEntry.SelectSingleNode("hl7:code", nsmgr).InnerText;
                  // A later file's entry replaces any entry with the same code already present, so
                  // an entry from a shorter root wins over one from a longer root.
                  XmlNode nodetoremove = vocabEntries.SelectSingleNode("VocabularyEntry[hl7:code='" + codeValue + "']", nsmgr);
                  if (nodetoremove != null)
                  {
                    vocabEntries.RemoveChild(nodetoremove);
                  }
                }
                catch (Exception)
                { }
                try
                {
                  vocabEntries.AppendChild(doc.ImportNode(vocabEntry, true));
                }
                catch (Exception)
                { }
              }
            }
            reader.Close();
          }
        }
        catch (Exception e)
        {
          if (oid.root == "2.16.840.1.113883.3.21")
          {
            ErrorReporting.ErrorUtil.ReportSilentMsg(e.ToString() + "\nCould not access directory " + normalisedCache + "\n");
            AnyModal.Controls.TopMostOkMessageBox.Show("Cannot access directory", "The AnyModal Shared Files directory is inaccessible.  Please contact WelreVan for support.", true);
          }
        }

        // Drops the last part of the root for the next pass; the loop ends once fewer than seven
        // parts remain.
        id = "";
        for (int i = 0; i < tagDomains.Length - 1; i++)
        {
          id += tagDomains[i] + ".";
        }
        id = id.TrimEnd('.');
        tagDomains = id.Split('.');
      }

      return doc;
    }

    /// <summary>
    /// Reads the surface-form files along oid's root in the same longest-to-shortest order as
    /// loadAllWrittenForms and returns a code to display-name table. It throws "vocab not ready"
    /// while a download is flagged.
    /// </summary>
    private static System.Collections.Hashtable loadAllDictatedForms(ObjectId oid)
    {
      string flag = ConfigurationManager.ConfigReader.GetValue("DownloadingSecVocab", "false");
      if (flag == "true")
      {
        throw new System.Exception("vocab not ready");
      }

      System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

      System.Collections.Hashtable titleHash = new Hashtable();

      string id = oid.root;
      String[] tagDomains = id.Split('.');
      while (tagDomains.Length >= 7)
      {
        string surfacedCache = ConfigurationManager.ConfigReader.GetValue("CommonDirectory", "");
        if (tagDomains.Length > 7)
        {
          surfacedCache += "SurfaceForms" + id.Replace("2.16.840.1.113883.3.21", "") + ".xml";
        }
        else
        {
          surfacedCache += "SurfaceForms" + ".xml";
        }
        try
        {
          using (StreamReader reader = new StreamReader(surfacedCache))
          {
            System.Xml.Serialization.XmlSerializer xSerializer = new System.Xml.Serialization.XmlSerializer(typeof(AnyModalCds.DataView.VocabularyEntryArray));
            AnyModalCds.DataView.VocabularyEntryArray dictatedCache = (AnyModalCds.DataView.VocabularyEntryArray)xSerializer.Deserialize(reader);
            reader.Close();

            AnyModalCds.VocabularyEntry[] vocabEntries = dictatedCache.VocabularyEntries;
            // A missing or unreadable file is skipped, unless it belongs to the fixed root string,
            // in which case the user is alerted and the walk goes on to the shorter roots.
            foreach (VocabularyEntry vocabEntry in vocabEntries)
            {
              string typedWrittenForm = vocabEntry.displayName;
              // A code already read from a more specific file keeps that file's form.
              if (!titleHash.Contains(vocabEntry.code))
              {
                titleHash.Add(vocabEntry.code, typedWrittenForm);
              }
            }
          }
        }
        catch (Exception e)
        {
          if (oid.root == "2.16.840.1.113883.3.21")
          {
            ErrorReporting.ErrorUtil.ReportSilentMsg(e.ToString() + "\nCould not access directory " + surfacedCache + "\n");
            AnyModal.Controls.TopMostOkMessageBox.Show("Cannot access directory", "The AnyModal Shared Files directory is inaccessible.  Please contact WelreVan for support.", true);
          }
        }

        id = "";
        for (int i = 0; i < tagDomains.Length - 1; i++)
        {
          id += tagDomains[i] + ".";
        }
        id = id.TrimEnd('.');
        tagDomains = id.Split('.');
      }

      return titleHash;
    }
  }
}
