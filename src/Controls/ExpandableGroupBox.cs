/*
 * A group box that draws its own border and caption. A click in the caption strip collapses the
 * box to CAPTION_HEIGHT, and a second click restores the height it had before. An optional button
 * at the left of the caption shows "+" or "-" for the add or remove mode, and its Click is wired
 * by the owner. Highlighting draws the border and caption in the system highlight color with a
 * bold caption.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AMP.Controls
{
    /// <summary>
    /// A group box whose caption collapses and expands it, with an optional add/remove button in
    /// the caption. The owner handles the button's Click and resizes itself from SizeChanged.
    /// </summary>
    public class ExpandableGroupBox : GroupBox
    {
        /// <summary>
        /// The height of the collapsed box, and the height of the strip at the top that takes
        /// collapse and expand clicks.
        /// </summary>
        private const int CAPTION_HEIGHT = 20;

        public Button addRemoveButton;

        private Color m_borderColor = Color.Black;
        private bool m_expanded = true;
        private bool m_addMode = true;
        private bool m_highlight;
        /// <summary>
        /// Saved only on collapse, so that expanding restores it. The box starts expanded, so it is
        /// written before it is ever read.
        /// </summary>
        private int m_expandedHeight;

        public ExpandableGroupBox()
        {
            addRemoveButton = new Button();
            addRemoveButton.FlatStyle = FlatStyle.Flat;
            addRemoveButton.Size = new Size(18, 18);
            // The button sits at the left end of the caption strip, at the top edge.
            addRemoveButton.Location = new Point(4, 0);
            addRemoveButton.Padding = Padding.Empty;
            addRemoveButton.Font = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Bold);
            addRemoveButton.Text = "+";
            Controls.Add(addRemoveButton);
        }

        public Color BorderColor
        {
            get { return m_borderColor; }
            set { m_borderColor = value; Invalidate(); }
        }

        public bool ShowAddRemove
        {
            get { return addRemoveButton.Visible; }
            set { addRemoveButton.Visible = value; Invalidate(); }
        }

        public bool getAddMode()
        {
            return m_addMode;
        }

        /// <summary>
        /// Add mode (the element is absent) shows "+"; otherwise "-" removes the element.
        /// </summary>
        public void setAddMode(bool flag)
        {
            m_addMode = flag;
            addRemoveButton.Text = flag ? "+" : "-";
        }

        public bool getExpanded()
        {
            return m_expanded;
        }

        /// <summary>
        /// Collapses to the caption or restores the height it had; either raises SizeChanged.
        /// </summary>
        public void setExpanded(bool flag)
        {
            // An unchanged value is a no-op. This keeps a second collapse from overwriting the
            // saved height with the caption height.
            if (flag == m_expanded) return;
            m_expanded = flag;
            if (flag)
            {
                Height = m_expandedHeight;
            }
            else
            {
                m_expandedHeight = Height;
                Height = CAPTION_HEIGHT;
            }
        }

        public void setHighlight(bool flag)
        {
            m_highlight = flag;
            Invalidate();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // Clicks in the top 20 pixels toggle the box. Clicks on the button go to the button
            // rather than here.
            if (e.Y < CAPTION_HEIGHT) setExpanded(!m_expanded);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Color color = m_highlight ? SystemColors.Highlight : m_borderColor;
            string caption = Text.Trim();
            // The caption starts 4 pixels right of the button, or 6 pixels from the edge when the
            // button is hidden. For example, a button at x 4 and width 18 has Right 22, so the
            // caption starts at 26.
            int left = ShowAddRemove ? addRemoveButton.Right + 4 : 6;
            Font font = m_highlight ? new Font(Font, FontStyle.Bold) : Font;
            Size textSize = TextRenderer.MeasureText(caption, font);
            // The top border runs through the middle of the caption text, at half the text height.
            int mid = textSize.Height / 2;
            using (Pen pen = new Pen(color))
            {
                // The top border stops 2 pixels before the caption and resumes after the caption's
                // measured width, leaving a gap for the text.
                e.Graphics.DrawLine(pen, 0, mid, left - 2, mid);
                e.Graphics.DrawLine(pen, left + textSize.Width, mid, Width - 1, mid);
                e.Graphics.DrawLine(pen, 0, mid, 0, Height - 1);
                e.Graphics.DrawLine(pen, Width - 1, mid, Width - 1, Height - 1);
                e.Graphics.DrawLine(pen, 0, Height - 1, Width - 1, Height - 1);
            }
            TextRenderer.DrawText(e.Graphics, caption, font, new Point(left, 0), m_highlight ? color : ForeColor);
        }
    }
}
