/*
 * Builds a fixed, centred, topmost window with four label-and-bar pairs. The controls are public
 * fields, so the caller sets bar values and label texts and closes the window itself.
 */
using System.Windows.Forms;

namespace AMP.Upgrade
{
    /// <summary>
    /// Modeless progress window of the AMP 1 upgrade: one bar and label each for the story ranges,
    /// the AMP 1 bookmarks, the sections and the post-processing of the content controls.
    /// </summary>
    public class ProgressDlg : System.Windows.Forms.Form
    {
        public System.Windows.Forms.ProgressBar storyProgress;
        public System.Windows.Forms.ProgressBar bmProgress;
        public System.Windows.Forms.ProgressBar secProgress;
        public System.Windows.Forms.ProgressBar secPostProcess;
        public System.Windows.Forms.Label storyLabel;
        public System.Windows.Forms.Label bmLabel;
        public System.Windows.Forms.Label secLabel;
        public System.Windows.Forms.Label postLabel;

        public ProgressDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Row i puts its label at y = 12 + 48i and its bar at 30 + 48i, so the fourth bar (i = 3)
        /// ends at 174 + 18 = 192, inside the 204-pixel client height.
        /// </summary>
        private void InitializeComponent()
        {
            this.storyProgress = new System.Windows.Forms.ProgressBar();
            this.bmProgress = new System.Windows.Forms.ProgressBar();
            this.secProgress = new System.Windows.Forms.ProgressBar();
            this.secPostProcess = new System.Windows.Forms.ProgressBar();
            this.storyLabel = new System.Windows.Forms.Label();
            this.bmLabel = new System.Windows.Forms.Label();
            this.secLabel = new System.Windows.Forms.Label();
            this.postLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            ProgressBar[] bars = { this.storyProgress, this.bmProgress, this.secProgress, this.secPostProcess };
            Label[] labels = { this.storyLabel, this.bmLabel, this.secLabel, this.postLabel };
            for (int i = 0; i < bars.Length; i++)
            {
                labels[i].Location = new System.Drawing.Point(12, 12 + i * 48);
                labels[i].Size = new System.Drawing.Size(300, 16);
                bars[i].Location = new System.Drawing.Point(12, 30 + i * 48);
                bars[i].Size = new System.Drawing.Size(300, 18);
                this.Controls.Add(labels[i]);
                this.Controls.Add(bars[i]);
            }
            // 
            // ProgressDlg
            // 
            this.ClientSize = new System.Drawing.Size(324, 204);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ProgressDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Upgrading the document ...";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
