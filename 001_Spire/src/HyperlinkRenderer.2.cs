/*
 * Walks the laid-out lines column by column and passes each line to LayoutParagraph, sharing a
 * hyperlink fill, a hyperlink reference and a counter across all calls. Column i owns lines from
 * columnStarts[i] up to the next column's start, placed at an x offset set by its index. Before
 * each line, the renderer is signalled on a vertical-tab break within a paragraph or on a
 * paragraph change.
 */
using System;
using Spire.Presentation;
using Spire.Presentation.Drawing;

internal sealed partial class HyperlinkRenderer {
    // Methods
    public void RenderHyperlinks(ShapeRenderer3 A_0, SlideTransitionState A_1)
    {
        TextParagraph textParagraph = null;
        int num = 0;
        ClickHyperlink clickHyperlink = null;
        // Fallback hyperlink color, replaced by the slide's scheme color when lines and an active
        // slide exist.
        ColorFormat.ColorTransform bh = new ColorFormat.ColorTransform(0f, 0.6f, 0.6f);
        if (this.Lines.Length > 0 && this.activeSlide != null)
            bh = this.activeSlide.dze(SchemeColor.Hyperlink).FColor;
        ShapeFill x = new ShapeFill(bh.abox());
        for (int i = 0; i < this.columnCount; i++) {
            // Exclusive end index: the next column's start, or Lines.Length for the last column.
            int num3 = i < this.columnCount - 1 ? this.columnStarts[i + 1] : this.Lines.Length;
            // Example: LineWidth 100, spacing 20, column 2 gives x offset 240.
            float num4 = (this.LineWidth + this.columnSpacing) * (float)i;
            float num5 = 0f;
            if (this.columnStarts[i] < num3)
                num5 = -(this.Lines[this.columnStarts[i]].Top - this.Lines[this.columnStarts[0]].Remaining);
            for (int id = this.columnStarts[i]; id < num3; ++id) {
                HyperlinkRenderer.LayoutState line = this.Lines[id];
                bool lastInParagraph = id == this.Lines.Length - 1 || (object)line.Paragraph != (object)this.Lines[id + 1].Paragraph;
                TextParagraph paragraph = line.Paragraph;
                try {
                    if ((object)paragraph == (object)textParagraph) {
                        // Looks one position before the line's start; code 11 is a vertical tab.
                        HyperlinkRenderer.RunCursor br = HyperlinkRenderer.RunCursor.Minus(line.Start, 1);
                        if (br.CurrentChar() == 11)
                            A_0.__n4ec9599fc203d176a301536c();
                    }
                }
                catch (IndexOutOfRangeException ex) {
                    GraphicsUtils.LogException(ex);
                }
                if ((object)textParagraph != (object)paragraph
                    && HyperlinkRenderer.RunCursor.IsBefore(line.Start, line.End)
                    && textParagraph != null)
                    A_0.__ne629fa6598d732768f7c726b();
                // Both ref arguments carry state from line to line across columns.
                this.LayoutParagraph(A_0, A_1, true, line, num4, num5, ref clickHyperlink, lastInParagraph, ref num, x);
                textParagraph = paragraph;
            }
        }
    }
}
