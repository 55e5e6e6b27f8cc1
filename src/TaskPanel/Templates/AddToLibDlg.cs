/*
 * A fixed-size modal dialog with a library selector limited to editable libraries, a name box and
 * OK/Cancel buttons. The selector's GroupSelectionChanged and the name box's TextChanged both run
 * updateOk, so OK is enabled only while the trimmed name is non-blank and a group resolves to an
 * existing one; the caller reads the result through getNewEntryName and
 * getCurrentTemplateLibraryGroup.
 */
using System;
using System.Windows.Forms;

namespace AMP.TaskPanel.Templates
{
    /// <summary>
    /// Asks for the editable library and group a new entry goes to, and for its name.
    /// </summary>
    public class AddToLibDlg : Form
    {
        private LibrarySelector librarySelector1;
        private Label nameLabel;
        private TextBox nameBox;
        private Button okButton;
        private Button cancelButton;

        public AddToLibDlg()
        {
            InitializeComponent();
            librarySelector1.EditableOnly = true;
            librarySelector1.GroupSelectionChanged += new LibrarySelector.GroupSelectionChangedEventHandler(updateOk);
        }

        public void SelectItems(string libName, string groupName)
        {
            // The library list is refilled first so it reflects EditableOnly and the current
            // collection before the requested pair is looked up.
            librarySelector1.UpdateLibNames();
            librarySelector1.SelectItems(libName, groupName);
        }

        public string getNewEntryName()
        {
            return nameBox.Text.Trim();
        }

        public TemplateLibraryGroup getCurrentTemplateLibraryGroup()
        {
            return librarySelector1.getCurrentTemplateLibraryGroup();
        }

        private void updateOk(object sender, EventArgs e)
        {
            // A name of only spaces trims to nothing and keeps OK disabled.
            okButton.Enabled = getNewEntryName() != "" && getCurrentTemplateLibraryGroup() != null;
        }

        private void InitializeComponent()
        {
            this.librarySelector1 = new LibrarySelector();
            this.nameLabel = new Label();
            this.nameBox = new TextBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            this.librarySelector1.Location = new System.Drawing.Point(6, 6);
            this.librarySelector1.Size = new System.Drawing.Size(190, 94);
            this.nameLabel.Location = new System.Drawing.Point(9, 104);
            this.nameLabel.Size = new System.Drawing.Size(180, 16);
            this.nameLabel.Text = "Entry name";
            this.nameBox.Location = new System.Drawing.Point(9, 121);
            this.nameBox.Name = "nameBox";
            this.nameBox.Size = new System.Drawing.Size(184, 20);
            this.nameBox.TextChanged += new EventHandler(this.updateOk);
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Enabled = false;
            this.okButton.Location = new System.Drawing.Point(37, 152);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.Text = "OK";
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(118, 152);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.Text = "Cancel";
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(202, 184);
            this.Controls.Add(this.librarySelector1);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.nameBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddToLibDlg";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Add to library";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
