/*
 * Provides a task-pane control that lists the entries of the template library group chosen in
 * librarySelector1 and acts on them. It can add the current Word selection as an entry, and
 * insert, delete or upgrade entries. It can also import or export whole library files. libListBox
 * holds the entry names, which are the keys of the group's GroupEntries, and every change is
 * written through ThisAddIn.TemplateLibraryCollection.saveToFile. A group selection change refills
 * the list through updateGroupEntries, which calls updateUI, and updateUI recomputes each button's
 * Enabled state from the Can* checks. RibbonLibUpdateRequest is raised after add, delete and
 * upgrade so that listeners can refresh their view of the library content.
 */
namespace AMP.TaskPanel.Templates
{
   using Microsoft.Office.Interop.Word;
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Data;
   using System.Drawing;
   using System.Windows.Forms;
   using WordTools = AMP.WordDocumentTools.WordTools;

   public class Library : UserControl
   {
      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
      private System.Windows.Forms.Button addButton;
      private System.Windows.Forms.ImageList imageList1;
      private System.Windows.Forms.Button insertButton;
      private System.Windows.Forms.Button deleteButton;
      private System.Windows.Forms.Panel buttonPanel;
      private System.Windows.Forms.Panel libSelectPanel;
      private System.Windows.Forms.ListBox libListBox;
      private System.Windows.Forms.Button exportButton;
      private System.Windows.Forms.Button importButton;
      private LibrarySelector librarySelector1;
      private System.Windows.Forms.ToolTip toolTip1;
      private System.Windows.Forms.SaveFileDialog saveFileDialog1;
      private System.Windows.Forms.OpenFileDialog openFileDialog1;
      private System.Windows.Forms.Button upgradeButton;

      /// <summary>
      /// Raised at the start of every updateUI call, before any control state is recomputed.
      /// </summary>
      public event UIUpdateRequestEventHandler UIUpdateRequest;

      protected virtual void OnUIUpdateRequest(EventArgs e)
      {
         if (UIUpdateRequest != null)
         {
            UIUpdateRequest(this, e);
         }
      }

      /// <summary>
      /// Raised after add, delete and upgrade change a group, but not after an import.
      /// </summary>
      public event RibbonLibUpdateRequestEventHandler RibbonLibUpdateRequest;

      protected virtual void OnRibbonLibUpdateRequest(EventArgs e)
      {
         if (RibbonLibUpdateRequest != null)
         {
            RibbonLibUpdateRequest(this, e);
         }
      }

      public Library()
      {
         InitializeComponent();
         // The handler is attached before UpdateLibNames, so a GroupSelectionChanged raised while
         // the names load already refills the list.
         librarySelector1.GroupSelectionChanged += new LibrarySelector.GroupSelectionChangedEventHandler(librarySelector1_GroupSelectionChanged);
         librarySelector1.UpdateLibNames();
      }

      private void addButton_Click(object sender, EventArgs e)
      {
         addTemplate();
      }

      /// <summary>
      /// Outside lib dev mode, a library must be selected, be local and not be WELREVAN_LIB. In
      /// every mode the document needs an AMP node that is also the root node.
      /// </summary>
      public bool CanAdd()
      {
         if (!WordTools.isLibDevMode)
         {
            if (librarySelector1.getCurrentTemplateLibrary() == null || librarySelector1.getCurrentTemplateLibrary().LibName == WordTools.WELREVAN_LIB || librarySelector1.getCurrentTemplateLibrary().IsLocal == false)
            {
               return false;
            }
         }
         bool hasAmpNode = WordTools.HasAmpNode();
         bool isRootOK = WordTools.IsRootNodeIsAmpNode();
         return (hasAmpNode == true && isRootOK == true);
      }

      /// <summary>
      /// Checks only the entries currently shown in libListBox, looking each one up by name in the
      /// selected group. The first WordML that contains the "ns0:" prefix returns true. The method
      /// returns false when no group is selected or the list is empty.
      /// </summary>
      public bool NeedsUpgrade()
      {
          TemplateLibraryGroup selectedtlg = librarySelector1.getCurrentTemplateLibraryGroup();
          TemplateLibraryGroupEntry tlge;
          if (selectedtlg != null)
          {
              for (int i = 0; i < libListBox.Items.Count; i++)
              {
                  string s = (string)libListBox.Items[i];
                  tlge = (TemplateLibraryGroupEntry)selectedtlg.GroupEntries[s];
                  string xml = tlge.WordML;
                  if (xml.Contains("ns0:"))
                  {
                      return true;
                  }
              }
          }
          return false;
      }

      /// <summary>
      /// Applies the same library rules as CanAdd but skips the AMP node checks, because the
      /// upgrade builds its own AMP control.
      /// </summary>
      public bool CanUpdate()
      {
          if (!WordTools.isLibDevMode)
          {
              if (librarySelector1.getCurrentTemplateLibrary() == null || librarySelector1.getCurrentTemplateLibrary().LibName == WordTools.WELREVAN_LIB || librarySelector1.getCurrentTemplateLibrary().IsLocal == false)
              {
                  return false;
              }
          }
          return true;
      }

      /// <summary>
      /// Applies the same rules as CanAdd and also requires a selected list item, since
      /// SelectedIndex is -1 when nothing is selected.
      /// </summary>
      public bool CanDelete()
      {
         if (!WordTools.isLibDevMode)
         {
            if (librarySelector1.getCurrentTemplateLibrary() == null || librarySelector1.getCurrentTemplateLibrary().LibName == WordTools.WELREVAN_LIB || librarySelector1.getCurrentTemplateLibrary().IsLocal == false)
            {
               return false;
            }
         }
         bool hasAmpNode = WordTools.HasAmpNode();
         bool isRootOK = WordTools.IsRootNodeIsAmpNode();

         return hasAmpNode == true && isRootOK == true && libListBox.Items.Count > 0 && !(libListBox.SelectedIndex < 0);
      }

      public bool CanExport()
      {
         return true;
      }

      public bool CanImport()
      {
         return true;
      }

      /// <summary>
      /// No library restrictions here, so entries from shared or WELREVAN_LIB libraries can still
      /// be inserted.
      /// </summary>
      public bool CanInsert()
      {
         bool hasAmpNode = WordTools.HasAmpNode();
         bool isRootOK = WordTools.IsRootNodeIsAmpNode();

         return hasAmpNode == true && isRootOK == true && libListBox.Items.Count > 0 && !(libListBox.SelectedIndex < 0);
      }

      /// <summary>
      /// Requires a current library and group, because LibName and GroupName are read from them
      /// directly. The dialog is preset to that library and group, but the new entry goes to
      /// whichever group the user picks in it, so it may not be the group shown here. The names
      /// read beforehand restore the selector afterwards, whether or not OK was chosen.
      /// </summary>
      public void addTemplate()
      {
         AddToLibDlg dlg = new AddToLibDlg();
         string libname = librarySelector1.getCurrentTemplateLibrary().LibName;
         string groupname = librarySelector1.getCurrentTemplateLibraryGroup().GroupName;
         dlg.SelectItems(libname, groupname);
         if (dlg.ShowDialog() == DialogResult.OK)
         {
            string selectedWordML = WordTools.getSelectionXML();
            string newEntryName = dlg.getNewEntryName();
            TemplateLibraryGroup group = dlg.getCurrentTemplateLibraryGroup();
            TemplateLibraryGroupEntry entry = new TemplateLibraryGroupEntry(newEntryName, selectedWordML);
            group.AddEntry(entry);
            ThisAddIn.TemplateLibraryCollection.saveToFile();
         }
         // UpdateLibNames rebuilds the selector's lists, so the library and group that were
         // selected before are selected again right after.
         librarySelector1.UpdateLibNames();
         librarySelector1.SelectItems(libname, groupname);
         OnRibbonLibUpdateRequest(System.EventArgs.Empty);
      }

      /// <summary>
      /// Removes the selected entry from the current group by its EntryName and refills the list
      /// before saving. A selected entry is required, and updateUI enables the delete button only
      /// when CanDelete allows it.
      /// </summary>
      public void deleteTemplate()
      {
         TemplateLibraryGroupEntry tlge = getCurrentTemplateLibraryGroupEntry();
         TemplateLibraryGroup tlg = librarySelector1.getCurrentTemplateLibraryGroup();
         tlg.GroupEntries.Remove(tlge.EntryName);
         this.updateGroupEntries();
         ThisAddIn.TemplateLibraryCollection.saveToFile();
         OnRibbonLibUpdateRequest(System.EventArgs.Empty);
      }

      /// <summary>
      /// Does nothing when no entry is selected. Otherwise it inserts the entry's stored WordML
      /// into the document.
      /// </summary>
      public void insertTemplate()
      {
         TemplateLibraryGroupEntry tlge = getCurrentTemplateLibraryGroupEntry();
         if (tlge != null)
         {
             WordTools.InsertXML(tlge.WordML, true);
         }
      }

      private void closeButton_Click(object sender, EventArgs e)
      {
      }

      private void deleteButton_Click(object sender, EventArgs e)
      {
         deleteTemplate();
      }

      /// <summary>
      /// Only refreshes control states, because whether the AMP node checks pass depends on the
      /// active document.
      /// </summary>
      public void DocumentChanged()
      {
         updateUI();
      }

      /// <summary>
      /// Exports the whole selected library, not just the group shown in the list.
      /// </summary>
      private void exportButton_Click(object sender, EventArgs e)
      {
         if (this.saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
         {
            TemplateLibrary tl = this.librarySelector1.getCurrentTemplateLibrary();
            tl.ExportToFile(this.saveFileDialog1.FileName);
         }
      }

      /// <summary>
      /// A wide panel reserves 630 px of width and a tall panel reserves 150 px of height, and the
      /// list then takes the rest minus a 10 px margin. For example, the 206×556 designer size is
      /// tall, so the list becomes 196×396 (206−0−10 wide, 556−150−10 high).
      /// </summary>
      private void flowLayoutPanel1_SizeChanged(object sender, EventArgs e)
      {
         int rx = 0;
         int ry = 0;
         if (flowLayoutPanel1.Width > flowLayoutPanel1.Height)
         {
            rx = 630;
         }
         else
         {
            ry = 150;
         }
         int wx = flowLayoutPanel1.Width - rx - 10;
         int wy = flowLayoutPanel1.Height - ry - 10;
         libListBox.Width = wx;
         libListBox.Height = wy;
      }

      /// <summary>
      /// Returns null when no group or no list item is selected. Otherwise it looks up the entry by
      /// the selected item's text, which updateGroupEntries filled from the group's GroupEntries
      /// keys.
      /// </summary>
      public TemplateLibraryGroupEntry getCurrentTemplateLibraryGroupEntry()
      {
         TemplateLibraryGroup tlg = librarySelector1.getCurrentTemplateLibraryGroup();
         if (tlg != null)
         {
            if (libListBox.SelectedIndex >= 0)
            {
               String key = libListBox.SelectedItem.ToString();
               TemplateLibraryGroupEntry tlge = (TemplateLibraryGroupEntry)tlg.GroupEntries[key];
               return tlge;
            }
         }
         return null;
      }

      private void importButton_Click(object sender, EventArgs e)
      {
         if (openFileDialog1.ShowDialog() == DialogResult.OK)
         {
            // Answering Yes keeps the library shared at the chosen location and No copies it to
            // the local profile. Cancel returns before the file is read and skips the selector
            // reload at the end.
            DialogResult res = MessageBox.Show("You can copy the library to you local user profile or use it from the selected location as shared library.\n\nDo you want to use it as shared library?", "Import", MessageBoxButtons.YesNoCancel);
            if (res == DialogResult.Cancel)
            {
               return;
            }
            Boolean use_as_shared = (res == DialogResult.Yes);
            TemplateLibrary tl = TemplateLibrary.ImportFromFile(openFileDialog1.FileName, use_as_shared);
            // A library whose name already exists is replaced only after the user confirms. A new
            // name is added and saved at once.
            if (ThisAddIn.TemplateLibraryCollection.getLibCollection().ContainsKey(tl.LibName))
            {
                // Outside lib dev mode, import never replaces WELREVAN_LIB.
                if (!WordTools.isLibDevMode && tl.LibName == WordTools.WELREVAN_LIB)
                {
                    MessageBox.Show("You can't replace the WelreVan library");
                }
                else
                {
                    res = MessageBox.Show("You already have a library with the name '" + tl.LibName + "'.\nDo you want to replace it?", "Duplicate library (Import)", MessageBoxButtons.YesNo);
                    if (res == DialogResult.Yes)
                    {
                        // The old library is removed before addLib so that the name is free, and
                        // the imported library replaces it entirely.
                        ThisAddIn.TemplateLibraryCollection.getLibCollection().Remove(tl.LibName);
                        ThisAddIn.TemplateLibraryCollection.addLib(tl);
                        ThisAddIn.TemplateLibraryCollection.saveToFile();
                        MessageBox.Show("Replaced library " + tl.LibName);
                    }
                }
            }
            else
            {
                ThisAddIn.TemplateLibraryCollection.addLib(tl);
                ThisAddIn.TemplateLibraryCollection.saveToFile();
                MessageBox.Show("Imported library " + tl.LibName);
            }
         }
         // Also runs when the file dialog itself is cancelled, which keeps the selector's names in
         // step with the collection.
         librarySelector1.UpdateLibNames();
      }

      private void insertButton_Click(object sender, EventArgs e)
      {
         insertTemplate();
      }

      private void librarySelector1_GroupSelectionChanged(object sender, EventArgs e)
      {
         // Enables the list before refilling it, and updateUI at the end of updateGroupEntries
         // then sets Enabled again from the AMP node check.
         libListBox.Enabled = true;
         updateGroupEntries();
      }

      private void libListBox_DoubleClick(object sender, EventArgs e)
      {
         // Double-clicking is not blocked when insertButton is disabled, so the same CanInsert
         // check is repeated here.
         if (CanInsert())
         {
            insertTemplate();
         }
      }

      private void libListBox_SelectedIndexChanged(object sender, EventArgs e)
      {
         updateUI();
      }

      public void SelectionChanged()
      {
         updateUI();
      }

      private void Library_VisibleChanged(object sender, EventArgs e)
      {
         if (this.Visible == true)
         {
            // Each time the pane becomes visible, its library and group are synced to those chosen
            // in the ribbon.
            this.UpdateFromRibbon();
         }
      }

      public void UpdateFromRibbon()
      {
         // Names are reloaded first so that the ribbon's library and group exist in the selector
         // before they are selected.
         this.librarySelector1.UpdateLibNames();
         this.librarySelector1.SelectItems(WordTools.Ribbon.selectedLibName(), WordTools.Ribbon.selectedGroupName());
      }

      /// <summary>
      /// Refills the list with the selected group's entry keys, which the list shows sorted, or
      /// leaves it empty when no group is selected. It then refreshes control states, and clearing
      /// the list also drops the current selection.
      /// </summary>
      private void updateGroupEntries()
      {
         libListBox.Items.Clear();
         TemplateLibraryGroup tlg = librarySelector1.getCurrentTemplateLibraryGroup();
         if (tlg != null)
         {
            foreach (String key in tlg.GroupEntries.Keys)
            {
               libListBox.Items.Add(key);
            }
         }
         updateUI();
      }

      /// <summary>
      /// Raises UIUpdateRequest and then sets each button from its Can* check. The selector and the
      /// list are disabled whenever the document has no AMP node. Upgrade is offered only when a
      /// shown entry still holds old-format WordML and CanUpdate allows changes.
      /// </summary>
      public void updateUI()
      {
         OnUIUpdateRequest(System.EventArgs.Empty);
         bool hasAmpNode = WordTools.HasAmpNode();
         insertButton.Enabled = CanInsert();
         addButton.Enabled = CanAdd();
         librarySelector1.Enabled = hasAmpNode;
         libListBox.Enabled = hasAmpNode;
         deleteButton.Enabled = CanDelete();
         importButton.Enabled = true;
         exportButton.Enabled = true;
         upgradeButton.Enabled = (NeedsUpgrade() && CanUpdate());
      }
      /// <summary>
      /// For each shown entry, the whole document is wrapped in a rich-text content control tagged
      /// "AMP" and the entry's WordML is inserted. ThisAddIn.upgradeAMP2 is then run, and the entry
      /// is replaced under the same key by the XML of the resulting whole document. The active
      /// document serves as the workspace, so its content is cut away, as the prompt warns.
      /// </summary>
      private void upgradeButton_Click(object sender, EventArgs e)
      {
          //Upgrade an entire library
          
          if (MessageBox.Show("You are about to upgrade your library.\n\nWARNING: The contents of the current document will get lost during the upgrade - do you want to continue with the upgrade?", "Template Library update", MessageBoxButtons.YesNo) == DialogResult.Yes)
          {
              TemplateLibraryGroup tlg = librarySelector1.getCurrentTemplateLibraryGroup();
              TemplateLibraryGroupEntry tlge;
              // Keys are copied first because updateGroupEntries, called inside the loop, clears
              // and refills libListBox.
              ArrayList keyList = new ArrayList();
              int i;
              for (i = 0; i < libListBox.Items.Count; i++)
              {
                  string key = (string)libListBox.Items[i];
                  keyList.Add(key);
              }
              foreach (string key in keyList)
              {
                  //Cut the doc
                  Microsoft.Office.Interop.Word.Range r = WordTools.GetActiveWindow().Selection.Range;
                  r.WholeStory();
                  // Cutting the whole story leaves a collapsed range, and the new content control
                  // is created on it.
                  r.Cut();
                  //Create a control to hold this new piece of text
                  object range = (object)r;
                  Microsoft.Office.Interop.Word.ContentControl c = WordTools.GetActiveDocument().ContentControls.Add(Microsoft.Office.Interop.Word.WdContentControlType.wdContentControlRichText, ref range);
                  //Name the control
                  c.Tag = "AMP";
                  Microsoft.Office.Interop.Word.ContentControl cc = WordTools.getAMPControl();
                  Microsoft.Office.Interop.Word.Range CCrange = cc.Range;
                  tlge = (TemplateLibraryGroupEntry)tlg.GroupEntries[key];
                  //insert text before upgrade
                  WordTools.InsertXML(tlge.WordML, true, false);
                  ThisAddIn.upgradeAMP2();
                  //save the item back into the library with the new contents and the same name
                  tlg.GroupEntries.Remove(key);
                  this.updateGroupEntries();
                  cc.Cut();
                  Microsoft.Office.Interop.Word.Range wd = WordTools.GetActiveWindow().Selection.Range;
                  // Selecting the whole story lets getSelectionXML capture the upgraded document
                  // as the entry's new WordML.
                  wd.WholeStory();
                  wd.Select();
                  string wordml = WordTools.getSelectionXML();
                  TemplateLibraryGroupEntry tlge1 = new TemplateLibraryGroupEntry(key, wordml);
                  tlg.AddEntry(tlge1);
              }
              // Clears the document content left over from the last entry.
              Microsoft.Office.Interop.Word.Range wd1 = WordTools.GetActiveWindow().Selection.Range;
              wd1.WholeStory();
              wd1.Cut();
              // The collection is saved only once, after all entries have been processed.
              ThisAddIn.TemplateLibraryCollection.saveToFile();
              OnRibbonLibUpdateRequest(System.EventArgs.Empty);
              updateGroupEntries();
              MessageBox.Show("The library is upgraded to the latest format. Please verify every entry that got upgraded");
          }
      }

      #region Component Designer generated code
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Library));
         this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
         this.libSelectPanel = new System.Windows.Forms.Panel();
         this.librarySelector1 = new LibrarySelector();
         this.buttonPanel = new System.Windows.Forms.Panel();
         this.exportButton = new System.Windows.Forms.Button();
         this.imageList1 = new System.Windows.Forms.ImageList(this.components);
         this.importButton = new System.Windows.Forms.Button();
         this.addButton = new System.Windows.Forms.Button();
         this.insertButton = new System.Windows.Forms.Button();
         this.deleteButton = new System.Windows.Forms.Button();
         this.libListBox = new System.Windows.Forms.ListBox();
         this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
         this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
         this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
         this.upgradeButton = new System.Windows.Forms.Button();
         this.flowLayoutPanel1.SuspendLayout();
         this.libSelectPanel.SuspendLayout();
         this.buttonPanel.SuspendLayout();
         this.SuspendLayout();
         // 
         // flowLayoutPanel1
         // 
         this.flowLayoutPanel1.AutoScroll = true;
         this.flowLayoutPanel1.Controls.Add(this.libSelectPanel);
         this.flowLayoutPanel1.Controls.Add(this.buttonPanel);
         this.flowLayoutPanel1.Controls.Add(this.libListBox);
         this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
         this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
         this.flowLayoutPanel1.Name = "flowLayoutPanel1";
         this.flowLayoutPanel1.Size = new System.Drawing.Size(206, 556);
         this.flowLayoutPanel1.TabIndex = 0;
         this.flowLayoutPanel1.SizeChanged += new System.EventHandler(this.flowLayoutPanel1_SizeChanged);
         // 
         // libSelectPanel
         // 
         this.libSelectPanel.Controls.Add(this.librarySelector1);
         this.libSelectPanel.Dock = System.Windows.Forms.DockStyle.Top;
         this.libSelectPanel.Location = new System.Drawing.Point(3, 3);
         this.libSelectPanel.Name = "libSelectPanel";
         this.libSelectPanel.Size = new System.Drawing.Size(190, 92);
         this.libSelectPanel.TabIndex = 4;
         // 
         // librarySelector1
         // 
         this.librarySelector1.Dock = System.Windows.Forms.DockStyle.Top;
         this.librarySelector1.Location = new System.Drawing.Point(0, 0);
         this.librarySelector1.Name = "librarySelector1";
         this.librarySelector1.Size = new System.Drawing.Size(190, 94);
         this.librarySelector1.TabIndex = 0;
         // 
         // buttonPanel
         // 
         this.buttonPanel.Controls.Add(this.upgradeButton);
         this.buttonPanel.Controls.Add(this.exportButton);
         this.buttonPanel.Controls.Add(this.importButton);
         this.buttonPanel.Controls.Add(this.addButton);
         this.buttonPanel.Controls.Add(this.insertButton);
         this.buttonPanel.Controls.Add(this.deleteButton);
         this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Top;
         this.buttonPanel.Location = new System.Drawing.Point(3, 101);
         this.buttonPanel.Name = "buttonPanel";
         this.buttonPanel.Size = new System.Drawing.Size(190, 31);
         this.buttonPanel.TabIndex = 3;
         // 
         // exportButton
         // 
         this.exportButton.FlatAppearance.BorderSize = 0;
         this.exportButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         this.exportButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
         this.exportButton.ImageIndex = 12;
         this.exportButton.ImageList = this.imageList1;
         this.exportButton.Location = new System.Drawing.Point(116, 3);
         this.exportButton.Name = "exportButton";
         this.exportButton.Size = new System.Drawing.Size(23, 23);
         this.exportButton.TabIndex = 5;
         this.toolTip1.SetToolTip(this.exportButton, "Export the library");
         this.exportButton.UseVisualStyleBackColor = true;
         this.exportButton.Click += new System.EventHandler(this.exportButton_Click);
         // 
         // imageList1
         // 
         this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
         this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
         this.imageList1.Images.SetKeyName(0, "Favorites.gif");
         this.imageList1.Images.SetKeyName(1, "Favorite-History.gif");
         this.imageList1.Images.SetKeyName(2, "Favorites-Add.gif");
         this.imageList1.Images.SetKeyName(3, "Favorites-Check.gif");
         this.imageList1.Images.SetKeyName(4, "Favorites-Delete.gif");
         this.imageList1.Images.SetKeyName(5, "Favorites-Edit.gif");
         this.imageList1.Images.SetKeyName(6, "Favorites-Information.gif");
         this.imageList1.Images.SetKeyName(7, "Favorites-New.gif");
         this.imageList1.Images.SetKeyName(8, "Favorites Search.jpg");
         this.imageList1.Images.SetKeyName(9, "Symbol Delete 2.jpg");
         this.imageList1.Images.SetKeyName(10, "Symbol Add.jpg");
         this.imageList1.Images.SetKeyName(11, "Folder.gif");
         this.imageList1.Images.SetKeyName(12, "Save-Add.gif");
         this.imageList1.Images.SetKeyName(13, "Document-2-Error.gif");
         // 
         // importButton
         // 
         this.importButton.FlatAppearance.BorderSize = 0;
         this.importButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         this.importButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
         this.importButton.ImageIndex = 11;
         this.importButton.ImageList = this.imageList1;
         this.importButton.Location = new System.Drawing.Point(87, 3);
         this.importButton.Name = "importButton";
         this.importButton.Size = new System.Drawing.Size(23, 23);
         this.importButton.TabIndex = 4;
         this.toolTip1.SetToolTip(this.importButton, "Import the library");
         this.importButton.UseVisualStyleBackColor = true;
         this.importButton.Click += new System.EventHandler(this.importButton_Click);
         // 
         // addButton
         // 
         this.addButton.FlatAppearance.BorderSize = 0;
         this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         this.addButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
         this.addButton.ImageIndex = 2;
         this.addButton.ImageList = this.imageList1;
         this.addButton.Location = new System.Drawing.Point(0, 3);
         this.addButton.Name = "addButton";
         this.addButton.Size = new System.Drawing.Size(23, 23);
         this.addButton.TabIndex = 0;
         this.toolTip1.SetToolTip(this.addButton, "Add selection to the library");
         this.addButton.UseVisualStyleBackColor = true;
         this.addButton.Click += new System.EventHandler(this.addButton_Click);
         // 
         // insertButton
         // 
         this.insertButton.FlatAppearance.BorderSize = 0;
         this.insertButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         this.insertButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
         this.insertButton.ImageIndex = 3;
         this.insertButton.ImageList = this.imageList1;
         this.insertButton.Location = new System.Drawing.Point(58, 3);
         this.insertButton.Name = "insertButton";
         this.insertButton.Size = new System.Drawing.Size(23, 23);
         this.insertButton.TabIndex = 1;
         this.toolTip1.SetToolTip(this.insertButton, "Insert selected item from library");
         this.insertButton.UseVisualStyleBackColor = true;
         this.insertButton.Click += new System.EventHandler(this.insertButton_Click);
         // 
         // deleteButton
         // 
         this.deleteButton.FlatAppearance.BorderSize = 0;
         this.deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         this.deleteButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
         this.deleteButton.ImageIndex = 4;
         this.deleteButton.ImageList = this.imageList1;
         this.deleteButton.Location = new System.Drawing.Point(29, 3);
         this.deleteButton.Name = "deleteButton";
         this.deleteButton.Size = new System.Drawing.Size(23, 23);
         this.deleteButton.TabIndex = 2;
         this.toolTip1.SetToolTip(this.deleteButton, "Delete selected template from library");
         this.deleteButton.UseVisualStyleBackColor = true;
         this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
         // 
         // libListBox
         // 
         this.libListBox.FormattingEnabled = true;
         this.libListBox.Location = new System.Drawing.Point(3, 138);
         this.libListBox.MultiColumn = true;
         this.libListBox.Name = "libListBox";
         this.libListBox.Size = new System.Drawing.Size(190, 82);
         this.libListBox.Sorted = true;
         this.libListBox.TabIndex = 5;
         this.libListBox.SelectedIndexChanged += new System.EventHandler(this.libListBox_SelectedIndexChanged);
         this.libListBox.DoubleClick += new System.EventHandler(this.libListBox_DoubleClick);
         // 
         // saveFileDialog1
         // 
         this.saveFileDialog1.DefaultExt = "xml";
         this.saveFileDialog1.Filter = "xml files|*xml|All files|*.*";
         this.saveFileDialog1.Title = "Export Library ...";
         // 
         // openFileDialog1
         // 
         this.openFileDialog1.Filter = "xml files|*xml|All files|*.*";
         // 
         // upgradeButton
         // 
         this.upgradeButton.FlatAppearance.BorderSize = 0;
         this.upgradeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         this.upgradeButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
         this.upgradeButton.ImageIndex = 13;
         this.upgradeButton.ImageList = this.imageList1;
         this.upgradeButton.Location = new System.Drawing.Point(145, 3);
         this.upgradeButton.Name = "upgradeButton";
         this.upgradeButton.Size = new System.Drawing.Size(23, 23);
         this.upgradeButton.TabIndex = 6;
         this.toolTip1.SetToolTip(this.upgradeButton, "Upgrade Library");
         this.upgradeButton.UseVisualStyleBackColor = true;
         this.upgradeButton.Click += new System.EventHandler(this.upgradeButton_Click);
         // 
         // Library
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.flowLayoutPanel1);
         this.Name = "Library";
         this.Size = new System.Drawing.Size(206, 556);
         this.VisibleChanged += new System.EventHandler(this.Library_VisibleChanged);
         this.flowLayoutPanel1.ResumeLayout(false);
         this.libSelectPanel.ResumeLayout(false);
         this.buttonPanel.ResumeLayout(false);
         this.ResumeLayout(false);

      }

      #endregion

      public delegate void RibbonLibUpdateRequestEventHandler(object sender, EventArgs e);

      public delegate void UIUpdateRequestEventHandler(object sender, EventArgs e);
   }
}
