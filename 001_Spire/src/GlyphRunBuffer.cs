/*
 * Collects GlyphRun items and draws them in one pass onto a Graphics through TextLayout, placing
 * each beside the previous one from the first item's position. The first Add into an empty buffer
 * sets the pending flag; a completed Render or Clear empties the list and resets it.
 */
using System.Collections;
using System.Drawing;

internal sealed class GlyphRunBuffer
{
    private bool pending;
    public void Add(GlyphRun glyph)
    {
        if (glyph == null)
        {
            return;
        }
        if (this.items.Count < 1)
        {
            this.pending = true;
        }
        this.items.Add((object)glyph);
    }
    public void Render(System.Drawing.Graphics graphics, TextLayout layout, bool rightToLeft)
    {
        if (this.items.Count < 1)
        {
            return;
        }
        // Null arguments return before clearing, so the items stay queued and pending.
        if (layout == null || graphics == null)
        {
            return;
        }
        GlyphRun first = (GlyphRun)this.items[0];
        float x = first.axa();
        if (rightToLeft)
        {
            x = first.axa() + first.axc();
        }
        int index = this.items.Count;
        // Walks from the last added item to the first: with A (axa 10, axc 5) then B (axc 3),
        // left-to-right draws B at 10 and A at 13, while right-to-left draws B at 12 and A at 7.
        while (index > 0)
        {
            index--;
            GlyphRun token = (GlyphRun)this.items[index];
            string text = token.awv();
            if (rightToLeft)
            {
                x -= token.axc();
            }
            switch (token.axd())
            {
                case GlyphKind.Stroke:
                    layout.baa(graphics, text, token.aww(), token.awy(), x, token.axb());
                    break;
                case GlyphKind.Fill:
                    layout.baa(graphics, text, token.aww(), token.awx(), x, token.axb());
                    break;
                default:
                    layout.bac(graphics, text, new System.Drawing.RectangleF(x, token.axb(), 0f, 0f), token.aww(), (System.Drawing.Brush)token.awx());
                    break;
            }
            if (!rightToLeft)
            {
                x += token.axc();
            }
        }
        this.items.Clear();
        this.pending = false;
    }
    public void Clear()
    {
        this.items.Clear();
        this.pending = false;
    }
    public bool IsPending()
    {
        return this.pending;
    }
    private System.Collections.ArrayList items = new System.Collections.ArrayList();
    public GlyphRunBuffer()
    {
    }
}
