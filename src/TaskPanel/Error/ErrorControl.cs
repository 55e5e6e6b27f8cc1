/*
 * Shows the result of a quality check as a status label above a read-only, single-row-select grid,
 * and selecting a row selects the matching node's range in the Word document. updateErrors copies
 * both lists and hands them to showErrors, which, like setErrorLable, re-posts itself through
 * BeginInvoke when called off the UI thread. Grid rows and nodes_ are kept in step by index, so
 * message n must belong to node n. loading_ keeps the selection handler idle while rows are
 * rebuilt.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Word = Microsoft.Office.Interop.Word;

namespace AMP.TaskPanel.Error
{
    /// <summary>
    /// The quality checker pane: a status line and one row (icon, text) per error or warning.
    /// ErrorThread calls it from its worker thread, so the updates are passed to the UI thread.
    /// </summary>
    public class ErrorControl : UserControl
    {
        public const string UPDATING = "Updating...";

        /// <summary>
        /// Parallel to the grid rows: row index n maps to nodes_[n]. showErrors replaces the whole
        /// list at once.
        /// </summary>
        private ArrayList nodes_ = new ArrayList();
        /// <summary>
        /// True only while showErrors rebuilds the grid, because clearing, adding and deselecting
        /// rows raise SelectionChanged, which would otherwise move the document selection mid-load.
        /// </summary>
        private bool loading_;

        public ErrorControl()
        {
            InitializeComponent();
        }

        public void setErrorLable(string text)
        {
            if (InvokeRequired)
            {
                // BeginInvoke does not wait, so the label may change after the caller has moved
                // on, though posted calls run in order.
                BeginInvoke(new Action<string>(setErrorLable), text);
                return;
            }
            errorLabel.Text = text;
        }

        /// <summary>
        /// A new check has been asked for: the list stays but is marked as out of date.
        /// </summary>
        public void updateForUserCancel()
        {
            setErrorLable(UPDATING);
        }

        /// <summary>
        /// The lists are copied at once, since the checker clears them on its next run.
        /// </summary>
        public void updateErrors(ArrayList nodes, ArrayList messages)
        {
            showErrors(new ArrayList(nodes), new ArrayList(messages));
        }

        private void showErrors(ArrayList nodes, ArrayList messages)
        {
            if (InvokeRequired)
            {
                // What gets posted are the copies made by updateErrors, so the checker may clear
                // its own lists while this call waits.
                BeginInvoke(new Action<ArrayList, ArrayList>(showErrors), nodes, messages);
                return;
            }
            loading_ = true;
            nodes_ = nodes;
            errorGrid.Rows.Clear();
            // Each message is an object array of cell values, icon first and text second, matching
            // the column order.
            foreach (object[] msg in messages)
            {
                errorGrid.Rows.Add(msg);
            }
            errorGrid.ClearSelection();
            // Clearing the current cell as well leaves no row selected when loading ends, so the
            // document selection stays put until the user picks a row.
            errorGrid.CurrentCell = null;
            loading_ = false;
        }

        private void errorGrid_SelectionChanged(object sender, EventArgs e)
        {
            // SelectionChanged also fires with nothing selected, for example after ClearSelection.
            if (loading_ || errorGrid.SelectedRows.Count == 0) return;
            object node = nodes_[errorGrid.SelectedRows[0].Index];
            // Only content controls and XML nodes are handled; a row whose node is anything else
            // selects nothing.
            if (node is Word.ContentControl)
            {
                ((Word.ContentControl)node).Range.Select();
            }
            else if (node is Word.XMLNode)
            {
                ((Word.XMLNode)node).Range.Select();
            }
        }

        #region Code to support the Windows Designer

        private void InitializeComponent()
        {
            this.errorLabel = new System.Windows.Forms.Label();
            this.errorGrid = new System.Windows.Forms.DataGridView();
            this.iconColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.textColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.errorGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // errorLabel
            // 
            this.errorLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.errorLabel.Name = "errorLabel";
            this.errorLabel.Size = new System.Drawing.Size(400, 20);
            this.errorLabel.Text = UPDATING;
            // 
            // errorGrid
            // 
            this.errorGrid.AllowUserToAddRows = false;
            this.errorGrid.AllowUserToDeleteRows = false;
            this.errorGrid.ReadOnly = true;
            this.errorGrid.RowHeadersVisible = false;
            this.errorGrid.ColumnHeadersVisible = false;
            this.errorGrid.MultiSelect = false;
            this.errorGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.errorGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.iconColumn, this.textColumn });
            this.errorGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.errorGrid.Name = "errorGrid";
            this.errorGrid.SelectionChanged += new System.EventHandler(this.errorGrid_SelectionChanged);
            // 
            // iconColumn
            // 
            this.iconColumn.Name = "iconColumn";
            this.iconColumn.Width = 24;
            // 
            // textColumn
            // 
            this.textColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.textColumn.Name = "textColumn";
            // 
            // ErrorControl
            // 
            this.Controls.Add(this.errorGrid);
            this.Controls.Add(this.errorLabel);
            this.Name = "ErrorControl";
            this.Size = new System.Drawing.Size(400, 150);
            ((System.ComponentModel.ISupportInitialize)(this.errorGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label errorLabel;
        private System.Windows.Forms.DataGridView errorGrid;
        private System.Windows.Forms.DataGridViewImageColumn iconColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn textColumn;
    }
}
