/*
 * Builds a 290 by 48 wait window whose one label fills the client area and centres the waiting
 * message; it holds no logic.
 */
namespace AMP.Upgrade
{
    /// <summary>
    /// Fixed, centred, TopMost notice with no control box, shown while a document is checked;
    /// whoever shows it must close it.
    /// </summary>
    public class ErrorCheckerWaitDlg : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;

        public ErrorCheckerWaitDlg()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Name = "label1";
            this.label1.Text = "Please wait while the document is checked...";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ErrorCheckerWaitDlg
            // 
            this.ClientSize = new System.Drawing.Size(290, 48);
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ErrorCheckerWaitDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Checking the document ....";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
