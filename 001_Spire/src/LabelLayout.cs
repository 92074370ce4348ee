/*
 * Holds a label's state (a text measurer, an alignment, two route collections and visibility
 * flags) and derives integer and float layout metrics from the measurer's scale factor. Every
 * metric returns zero while the measurer has no font, and some then apply a floor or a cap. The
 * fixed height is the one value that instead depends on the secondary box's styles, through a scan
 * for any unhidden style with a real fill.
 */
using System.Collections;
using System.Drawing;

internal partial class LabelLayout : IDisplayUnit {
    internal System.Collections.ArrayList Children = new System.Collections.ArrayList();
    private TextAutoFit measurer;
    private Alignment2 alignment;
    private RouteCollection primaryBox;
    private RouteCollection secondaryBox;
    internal bool Collapsed;
    private bool visible = true;
    private bool enabled = true;
    internal bool Pinned;
    internal LabelLayout(PrintLayout layout, object owner, RenderStage stage) {
        {
            // The measurer is always built for the data-label stage and effect, whatever stage is
            // passed in.
            measurer = new TextAutoFit(layout, owner, RenderStage.DataLabel, EffectKind3.DataLabel);
            alignment = Alignment2.Default;
            primaryBox = new RouteCollection(layout);
            secondaryBox = new RouteCollection(layout);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal TextAutoFit GetMeasurer() {
        return measurer;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ContentNode GetContent() {
        // Returns the same measurer object as GetMeasurer, seen as a content node.
        return measurer;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Alignment2 Alignment() {
        return alignment;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetAlignment(Alignment2 value) {
        alignment = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal RouteCollection GetSecondaryBox() {
        return secondaryBox;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IItemList GetItems() {
        // The primary box is exposed as a generic item list, while GetPrimaryBoxInternal gives the
        // concrete collection.
        return primaryBox;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal RouteCollection GetPrimaryBoxInternal() {
        return primaryBox;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetVisible() {
        return visible;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetVisible(bool value) {
        visible = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEnabled() {
        return enabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetEnabled(bool value) {
        enabled = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetTrackLength() {
        if (measurer.GetFont() != null) {
            return ShapeLayoutHelper.RoundHalfUp((double)measurer.GetScaleFactor());
        }

        return 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetLeadingOffset() {
        if (measurer.GetFont() == null) {
            return 0;
        }

        // Leading offset is 20% of the scale factor with no floor; a scale of 10 gives 2.
        return ShapeLayoutHelper.RoundHalfUp((double)(measurer.GetScaleFactor() * 0.2F));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetTrailingOffset() {
        if (measurer.GetFont() == null) {
            return 0;
        }

        int b = ShapeLayoutHelper.RoundHalfUp((double)(measurer.GetScaleFactor() * 0.2F));
        // Trailing offset shares that 20% rule but never drops below 4, so a scale of 10 yields 4
        // rather than 2.
        if (b < 4) {
            return 4;
        }

        return b;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetCellWidth() {
        if (measurer.GetFont() == null) {
            return 0;
        }

        float a = 0.465F;
        // Fonts of 6 points or less use a wider 0.6 ratio; a scale of 10 gives 6, while 0.465 × 4
        // = 1.86 rounds below the floor of 3.
        if (measurer.GetFont().Size <= 6F) {
            a = 0.6F;
        }

        int b = ShapeLayoutHelper.RoundHalfUp((double)(measurer.GetScaleFactor() * a));
        if (b < 3) {
            return 3;
        }

        return b;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetFixedHeight() {
        {
            // 36 when any secondary-box style shows a fill, otherwise 27.
            if (HasVisibleContent()) {
                return 36;
            }
            else {
                return 27;
            }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Drawing.SizeF GetPreferredSize() {
        // The fixed height becomes the width and the scale factor the height.
        System.Drawing.SizeF c = new System.Drawing.SizeF((float)GetFixedHeight(), measurer.GetScaleFactor());
        return c;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float GetNegativeMargin() {
        {
            if (measurer.GetFont() == null) {
                return 0F;
            }

            // A scale of 4 gives 1, raised to 2, so the result is -2.
            float d = measurer.GetScaleFactor() * 0.25F;
            if (d < 2F) {
                d = 2F;
            }

            return -d;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float GetSpacing() {
        if (measurer.GetFont() == null) {
            return 0F;
        }

        float b = 0.01F;
        // Small fonts get no spacing; otherwise, for example, size 10 gives 0.01 + 0.2 = 0.21, and
        // a scale of 20 gives -4.2, never below -10.
        if (measurer.GetFont().Size <= 6F) {
            b = 0F;
        }
        else {
            b += measurer.GetFont().Size * 0.02F;
        }

        float a = measurer.GetScaleFactor() * b;
        if (a > 10F) {
            a = 10F;
        }

        return -a;
    }

    private bool HasVisibleContent() {
        {
            foreach (LabelStyle style in GetSecondaryBox()) {
                // Series-anchored styles are judged only by their series' visibility and fill and
                // never fall through to the background check.
                if (style.GetAnchor() == ColumnSpan.Series) {
                    ChartSeries2 series = style.GetSeries();
                    if (series == null || style.IsHidden()) {
                        continue;
                    }

                    if (!series.IsVisible()) {
                        continue;
                    }

                    if (series.GetFormat().GetFill().GetFillType() == ColorSlot.NoFill) {
                        continue;
                    }

                    return true;
                }

                BackgroundStyle background = style.GetBackground();
                if (background == null || style.IsHidden()) {
                    continue;
                }

                if (background.EffectSlotAccessor().GetFill().GetFillType() == ColorSlot.NoFill) {
                    continue;
                }

                return true;
            }

            // An empty secondary box, or one whose styles are all hidden or unfilled, reports no
            // visible content.
            return false;
        }
    }
}
