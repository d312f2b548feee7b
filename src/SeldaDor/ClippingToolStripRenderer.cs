/*
 * Draws the text of fixed-size status labels itself, clipped to the text area with an ellipsis at
 * the end. All other items keep the system renderer's drawing.
 */
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace SeldaDor
{
    class ClippingToolStripRenderer : ToolStripSystemRenderer
    {
        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            ToolStripStatusLabel label = e.Item as ToolStripStatusLabel;
            if (label != null && !label.AutoSize)
            {
                TextRenderer.DrawText(e.Graphics, label.Text, label.Font, e.TextRectangle,
                                      label.ForeColor, TextFormatFlags.EndEllipsis);
            }
            else
                base.OnRenderItemText(e);
        }
    }
}
