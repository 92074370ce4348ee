/*
 * Lays out a group's children as equal-height rows whose bands step evenly between the full width
 * and a narrower base set by a clamped ratio. ApplyLayout stores each row's height and passes its
 * offset and top to the row on every call. It sizes the named sub-shapes inside rows and sets
 * their trapezoid adjustments only on the first call after Reset. That first call then invokes
 * ᜏ().ᜈ on each child and returns false, and later calls return true until Reset clears the flag.
 */
using System;
using Spire.Presentation;

internal class TrapezoidStackLayout : LayoutBase
{
    /// <summary>
    /// Set by the first ApplyLayout call and cleared only by Reset. While it is set, sub-shape
    /// sizing and the per-child ᜏ().ᜈ calls are skipped.
    /// </summary>
    private bool processed;

    public bool Processed
    {
        get
        {
            return this.processed;
        }
    }

    protected override void Reset()
    {
        this.processed = false;
    }

    public override bool ApplyLayout(SlideShape shape)
    {
        GroupShape4 style = this.Style;
        int count = shape.Children().Count;
        if (count > 0)
        {
            double totalWidth = shape.ᜀ(ColorIndex.Width);
            double totalHeight = shape.ᜀ(ColorIndex.ᜐ);
            double ratio = shape.ᜀ(ColorIndex.Ratio);
            // Clamping keeps taper and baseWidth within 0..totalWidth. For example, totalWidth
            // 100, ratio 0.4, height 60 and three children give taper 60, baseWidth 40, rowHeight
            // 20 and step 10.
            if (ratio > 1.0)
            {
                ratio = 1.0;
            }
            else if (ratio < 0.0)
            {
                ratio = 0.0;
            }
            double taper = totalWidth - totalWidth * ratio;
            double baseWidth = totalWidth - taper;
            double rowHeight = totalHeight / count;
            double step = taper / (2 * count);
            double top = 0.0;
            // In the example with alignment ᜁ, width starts at 20 and grows by 20 per row while
            // left moves by -10. Otherwise width starts at 60 and shrinks by 20 while left moves
            // by +10.
            double left = style.ᜂ() == ValueMode.ᜀ ? baseWidth : 0.0;
            if (style.ᜆ() == TextAlignment.ᜁ)
            {
                left += taper / 2.0 - step;
            }
            double width = style.ᜆ() == TextAlignment.ᜁ ? step * 2.0 : taper;
            for (int index = 0; index < count; index++)
            {
                SlideShape child = (SlideShape)(object)shape.Children()[index];
                child.ᜄ(ColorIndex.ᜐ, rowHeight);
                double offset = 0.0;
                SlideShape primary = this.FindByName(style.ᜄ(), child.Children());
                // In mode ᜀ with a primary shape, the row offset stays 0 and left is added to the
                // secondary's center instead.
                if (style.ᜂ() == ValueMode.ᜁ || (style.ᜂ() == ValueMode.ᜀ && primary == null))
                {
                    offset = left;
                }
                child.ᜊ().ᜂ(offset, top);
                if (!this.processed)
                {
                    SlideShape secondary = this.FindByName(style.ᜁ(), child.Children());
                    SlideShape tertiary = this.FindByName(style.ᜅ(), child.Children());
                    if (secondary != null)
                    {
                        if (style.ᜆ() == TextAlignment.ᜄ)
                        {
                            secondary.ᜊ().ᜌ(180.0);
                        }
                        ShapeNode secondaryNode = secondary.ᜊ().ᜢ();
                        if (secondaryNode.ShapeType == ShapeType.Trapezoid)
                        {
                            // DrawingML adjust values are in 1/100000 of the shorter side, so the
                            // slant equals step. For example, step 10 against min(20, 20) gives
                            // 50000.
                            secondaryNode.Adjustments[0].RawValue = (long)(100000.0 * step / Math.Min(rowHeight, width));
                        }
                        double secondaryCenter = width / 2.0;
                        if (style.ᜂ() == ValueMode.ᜀ && primary != null)
                        {
                            secondaryCenter += left;
                        }
                        this.SetBounds(secondary, width, rowHeight, secondaryCenter);
                    }
                    // The primary fills the rest of the row. In the non-ᜁ example, row 0 has width
                    // 60, giving 40 + 0 + 10 = 50.
                    double primaryWidth = baseWidth + (taper - width) / 2.0 + step;
                    if (primary != null)
                    {
                        if (style.ᜆ() == TextAlignment.ᜁ)
                        {
                            primary.ᜊ().ᜌ(180.0);
                        }
                        ShapeNode primaryNode = primary.ᜊ().ᜢ();
                        if (primaryNode.ShapeType == ShapeType.NonIsoscelesTrapezoid)
                        {
                            // Which adjustment carries the slant depends on whether alignment and
                            // mode agree. The other adjustment is zeroed, so only one side slants.
                            bool flip = (style.ᜆ() == TextAlignment.ᜄ) == (style.ᜂ() == ValueMode.ᜀ);
                            int adjusted = flip ? 1 : 0;
                            int cleared = flip ? 0 : 1;
                            primaryNode.Adjustments[adjusted].RawValue = (long)(100000.0 * step / Math.Min(rowHeight, primaryWidth));
                            primaryNode.Adjustments[cleared].RawValue = 0L;
                        }
                        double primaryCenter = primaryWidth / 2.0;
                        if (style.ᜂ() == ValueMode.ᜁ)
                        {
                            // In mode ᜁ the primary starts after the secondary band and overlaps
                            // it by step.
                            primaryCenter += width - step;
                        }
                        this.SetBounds(primary, primaryWidth, rowHeight, primaryCenter);
                    }
                    if (tertiary != null)
                    {
                        ShapeNode tertiaryNode = tertiary.ᜊ().ᜢ();
                        if (tertiaryNode.ShapeType == ShapeType.NonIsoscelesTrapezoid)
                        {
                            tertiaryNode.Adjustments[0].RawValue = 0L;
                            tertiaryNode.Adjustments[1].RawValue = 0L;
                        }
                        // Size mode ᜀ makes the tertiary one step narrower than the primary;
                        // otherwise it uses baseWidth. With mode ᜁ and size ᜁ, its right edge
                        // lines up with the primary's.
                        double tertiaryWidth = style.ᜃ() == SizeMode.ᜀ ? primaryWidth - step : baseWidth;
                        double tertiaryCenter = tertiaryWidth / 2.0;
                        if (style.ᜂ() == ValueMode.ᜁ)
                        {
                            tertiaryCenter += width;
                        }
                        if (style.ᜃ() == SizeMode.ᜁ && style.ᜂ() == ValueMode.ᜁ)
                        {
                            tertiaryCenter += primaryWidth - step - tertiaryWidth;
                        }
                        this.SetBounds(tertiary, tertiaryWidth, rowHeight, tertiaryCenter);
                    }
                }
                top += rowHeight;
                width += (style.ᜆ() == TextAlignment.ᜁ ? 2 : -2) * step;
                left += (style.ᜆ() == TextAlignment.ᜁ ? -1 : 1) * step;
            }
        }
        // Only the first call after Reset reaches the loop below, even with no children, and that
        // call reports false.
        if (this.processed)
        {
            return true;
        }
        foreach (SmartArtNode node in shape.Children())
        {
            SlideShape child = (SlideShape)(object)node;
            child.ᜏ().ᜈ(child);
        }
        this.processed = true;
        return false;
    }

    private void SetBounds(SlideShape shape, double width, double height, double centerX)
    {
        shape.ᜄ(ColorIndex.Width, width);
        shape.ᜄ(ColorIndex.ᜐ, height);
        shape.ᜄ(ColorIndex.ᜉ, centerX);
        shape.ᜄ(ColorIndex.ᜋ, height / 2.0);
    }

    /// <summary>
    /// Returns the first child whose eit().ᜁ() equals name, or null if none does. Each node is cast
    /// to SlideShape, so a node of another type throws InvalidCastException.
    /// </summary>
    private SlideShape FindByName(string name, NodeList nodes)
    {
        foreach (SmartArtNode node in nodes)
        {
            SlideShape candidate = (SlideShape)(object)node;
            if (candidate.eit().ᜁ() == name)
            {
                return candidate;
            }
        }
        return null;
    }

    private GroupShape4 Style
    {
        get
        {
            return (GroupShape4)(object)this.ᜉ();
        }
    }
}
