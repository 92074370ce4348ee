/*
 * Holds the layout settings for one legend-like element: a BarShape that supplies the font, two
 * ItemList2 collections of ItemEntry objects, a DataType mode, and enabled and auto-fit flags,
 * some of which are exposed through IGridSettings. Its sizing helpers derive pixel values from the
 * shape's font height and return 0 when the shape has no font. The preferred width grows when a
 * non-deleted secondary item carries a glow effect. Disposal releases the shape and every entry in
 * both lists, guarded by a flag so it runs once.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;

internal class LegendItem : IDisposable, IGridSettings
{
    private BarShape shape;

    private DataType mode;

    private ItemList2 primaryItems;

    private ItemList2 secondaryItems;

    internal bool isVisible;

    internal ArrayList pendingItems;

    internal bool isReady;

    private bool autoFit;

    private bool enabled;

    private bool disposed;

    internal LegendItem(ChartArea chartArea, object owner, FillKind fillKind)
    {
        shape = new BarShape(chartArea, owner, FillKind.Value10, AxisKind2.Value12);
        mode = DataType.Value4;
        // Both item lists are bound to the same ChartArea as the shape. The glow check reads the
        // secondary list, and ReleaseResources disposes both lists.
        primaryItems = new ItemList2(chartArea);
        secondaryItems = new ItemList2(chartArea);
        pendingItems = new ArrayList();
        // Auto-fit and enabled both start on and change only through their setters.
        autoFit = true;
        enabled = true;
    }

    [SpecialName]
    internal BarShape GetHost()
    {
        return shape;
    }

    [SpecialName]
    IViewStyle IGridSettings.Parent()
    {
        return shape;
    }

    [SpecialName]
    DataType IGridSettings.Kind()
    {
        return mode;
    }

    [SpecialName]
    public void SetMode(DataType value)
    {
        mode = value;
    }

    [SpecialName]
    internal ItemList2 GetSecondaryItems()
    {
        return secondaryItems;
    }

    [SpecialName]
    ICellStyleSet IGridSettings.Cells()
    {
        return primaryItems;
    }

    [SpecialName]
    internal ItemList2 GetPrimaryItems()
    {
        return primaryItems;
    }

    [SpecialName]
    internal bool GetAutoFit()
    {
        return autoFit;
    }

    [SpecialName]
    internal void SetAutoFit(bool value)
    {
        autoFit = value;
    }

    [SpecialName]
    bool IGridSettings.IsEnabled()
    {
        return enabled;
    }

    [SpecialName]
    void IGridSettings.SetEnabled(bool value)
    {
        enabled = value;
    }

    [SpecialName]
    internal int ComputeScaledCount()
    {
        int result = 0;
        if (shape.GetFont() != null)
        {
            // Takes a fifth of the font height and passes it to RoundHalfUpToInt; for example,
            // height 12 gives 2.4 before conversion. With no font the result is 0.
            result = DrawingUtilities.RoundHalfUpToInt((float)shape.GetFontHeight() * 0.2f);
            return result;
        }
        return 0;
    }

    [SpecialName]
    internal int ComputeScaledCountMin4()
    {
        int num = 0;
        if (shape.GetFont() != null)
        {
            num = DrawingUtilities.RoundHalfUpToInt((float)shape.GetFontHeight() * 0.2f);
            // Small results are raised to 4, so height 12 (2.4) yields 4 while height 30 (6) stays
            // 6. The no-font case still returns 0, not 4.
            if (num < 4)
            {
                return 4;
            }
            return num;
        }
        return 0;
    }

    [SpecialName]
    internal int ComputeScaledCountMin3()
    {
        int num = 0;
        float num2 = 0f;
        // Fonts larger than 6 points use 0.465 of the height and smaller ones use 0.6. For
        // example, size 10 with height 20 gives 9.3 before conversion, and anything that converts
        // below 3 becomes 3.
        num2 = ((shape.GetFont() == null || shape.GetFont().Size <= 6f) ? 0.6f : 0.465f);
        if (shape.GetFont() != null)
        {
            num = DrawingUtilities.RoundHalfUpToInt((float)shape.GetFontHeight() * num2);
            if (num < 3)
            {
                return 3;
            }
            return num;
        }
        return 0;
    }

    [SpecialName]
    internal int GetPreferredWidth()
    {
        // GetPreferredSize pairs this width with the font height, so a glowing secondary entry
        // widens it from 27 to 36.
        if (HasGlowEffect())
        {
            return 36;
        }
        return 27;
    }

    [SpecialName]
    internal SizeF GetPreferredSize()
    {
        return new SizeF(GetPreferredWidth(), shape.GetFontHeight());
    }

    [SpecialName]
    internal float ComputeNegativeOffset()
    {
        float result = 0f;
        if (shape.GetFont() != null)
        {
            // Uses a quarter of the font height with a floor of 2, returned negated: height 6
            // gives 1.5, which is raised to 2, so the result is -2.
            result = (float)shape.GetFontHeight() * 0.25f;
            if (result < 2f)
            {
                result = 2f;
            }
            return 0f - result;
        }
        return 0f;
    }

    [SpecialName]
    internal float ComputeNegativeMargin()
    {
        float result = 0f;
        float num = 0.01f;
        // Above 6 points the factor is 0.01 plus 0.02 per point, otherwise 0. For example, size 10
        // with height 16 gives 0.21 × 16 = 3.36, so the result is -3.36, and the magnitude is
        // capped at 10.
        num = ((shape.GetFont() == null || shape.GetFont().Size <= 6f) ? 0f : (num + shape.GetFont().Size * 0.02f));
        if (shape.GetFont() != null)
        {
            result = (float)shape.GetFontHeight() * num;
            if (result > 10f)
            {
                result = 10f;
            }
            return 0f - result;
        }
        return 0f;
    }

    private bool HasGlowEffect()
    {
        // Scans only the secondary items. Entries with source kind Value0 are judged by their
        // series, which must also report effects, and all others by their label source; null
        // sources and deleted entries are skipped. Any glow other than GlowKind.Value6, the value
        // StyleSettings starts with, returns true.
        foreach (ItemEntry item in GetSecondaryItems())
        {
            if (item.GetSourceKind() == VisibilityState2.Value0)
            {
                ChartSeries series = item.GetSeries();
                if (series != null && !item.IsDeleted() && series.HasEffects() && series.GetFormat().GetThreeDFormat()
                    .Glow() != GlowKind.Value6)
                {
                    return true;
                }
            }
            else
            {
                LabelSource labelSource = item.GetLabelSource();
                if (labelSource != null && !item.IsDeleted() && labelSource.GetFormat().GetThreeDFormat().Glow() != GlowKind.Value6)
                {
                    return true;
                }
            }
        }
        return false;
    }

    ~LegendItem()
    {
        // The finalizer passes false so that managed members, which may already be finalized, are
        // not touched.
        ReleaseResources(false);
    }

    void IDisposable.Dispose()
    {
        ReleaseResources(disposing: true);
        // After explicit disposal, the finalizer is suppressed because nothing is left for it to
        // do.
        GC.SuppressFinalize(this);
    }

    protected virtual void ReleaseResources(bool disposing)
    {
        // The flag turns repeated calls into no-ops, so this object disposes the shape and each
        // listed entry at most once.
        if (disposed)
        {
            return;
        }
        if (disposing)
        {
            shape?.Dispose();
            if (secondaryItems != null)
            {
                foreach (ItemEntry item in secondaryItems)
                {
                    item.Dispose();
                }
            }
            if (primaryItems != null)
            {
                foreach (ItemEntry item2 in primaryItems)
                {
                    item2.Dispose();
                }
            }
        }
        disposed = true;
    }
}
