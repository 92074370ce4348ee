/*
 * Picks one legend entry for the column's current value and draws a square marker for it, scaled
 * and placed inside the given bounds. DrawLegend drives the work: GetEntryIndex finds the matching
 * entry, the index is mirrored unless the source keeps its order, and CreateMarker builds a 12 by
 * 12 picture segment from a PNG stream. The result is a clipped ShapeGroup holding a transformed
 * content group, an empty group when no marker is chosen, or null when no entry can be resolved.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
class ChartLegendPainter : LegendPainterBase
{
    private LegendSource source;
    private LegendOptions options;
    private ColumnInfo columnInfo;
    private CellArea area;
    private Hashtable images;

    public ChartLegendPainter(LegendSource source, LegendOptions options, ColumnInfo columnInfo, CellArea area)
    {
        images = new Hashtable();
        this.source = source;
        this.options = options;
        this.columnInfo = columnInfo;
        this.area = area;
    }

    private Image GetImage(SpanInfo kind)
    {
        Image image = (Image)images[kind];
        lock (images)
        {
            if (image == null)
            {
                images[kind] = image;
            }
        }
        return image;
    }

    private PictureSegment CreateMarker(SpanInfo kind, int index)
    {
        GetImage(kind);
        Bitmap bitmap = new Bitmap(16, 16);
        MemoryStream stream = new MemoryStream();
        bitmap.Save(stream, ImageFormat.Png);
        PictureSegment marker = PictureSegment.Create(new PointF(0f, 0f), new SizeF(12f, 12f), stream);
        return marker;
    }

    /// <summary>
    /// Scans entries from last to first and returns the first one whose threshold the column's
    /// current value passes, using &gt;= for inclusive entries and &gt; otherwise; entries without
    /// a value are skipped. With thresholds 0, 50, 80, exclusive entries and a current value of 60,
    /// index 2 fails and index 1 is returned. It returns -1 on any exception, or when the column's
    /// color index is Magenta or Yellow at the first entry that has a value, and 0 when nothing
    /// matches.
    /// </summary>
    private int GetEntryIndex()
    {
        ArrayList entryValues = new ArrayList();
        ArrayList records = new ArrayList();
        try
        {
            foreach (LegendEntry entry in source.GetEntries())
            {
                records.Add(entry);
                if (entry.GetValue() != null)
                {
                    entryValues.Add(LegendPainterBase.ComputeValue(columnInfo, entry, area, options));
                }
                else
                {
                    entryValues.Add(null);
                }
            }
            int index = source.GetEntries().Count - 1;
            for (; index >= 0; index--)
            {
                LegendEntry entry = (LegendEntry)records[index];
                if (entryValues[index] == null)
                {
                    continue;
                }
                double threshold = (double)entryValues[index];
                if (columnInfo.GetColorIndex() == ColorIndex.Magenta || columnInfo.GetColorIndex() == ColorIndex.Yellow)
                {
                    return -1;
                }
                if (entry.IsInclusive())
                {
                    if (columnInfo.GetCurrentValue() >= threshold)
                    {
                        return index;
                    }
                }
                else if (columnInfo.GetCurrentValue() > threshold)
                {
                    return index;
                }
            }
        }
        catch
        {
            return -1;
        }
        return 0;
    }

    public override ShapeGroup DrawLegend(RectangleF bounds, double[] scales, AlignMode2 alignment)
    {
        int count = source.GetEntries().Count;
        int index = GetEntryIndex();
        if (index == -1)
        {
            return null;
        }
        if (!source.GetKeepOrder())
        {
            // Without kept order the index is mirrored, so with 3 entries index 0 becomes 2.
            index = count - 1 - index;
        }
        PictureSegment marker = null;
        if (source.GetIconKind() != SpanInfo.Custom)
        {
            marker = CreateMarker(source.GetIconKind(), index);
        }
        else if (source.GetCustomIcons().GetItem(index).GetIconKind() != SpanInfo.NoIcon)
        {
            // Writes the custom item's kind back to the source, so later calls read that kind
            // through GetIconKind.
            source.SetIconKind(source.GetCustomIcons().GetItem(index).GetIconKind());
            marker = CreateMarker(source.GetIconKind(), index);
        }
        ShapeGroup group = new ShapeGroup();
        ShapeGroup content = new ShapeGroup();
        if (marker == null)
        {
            // No marker yields an empty, unclipped group rather than null, which is kept for an
            // unresolved entry.
            return group;
        }
        ((IShapeContainer)content).AddChild(marker);
        // Using the smaller of the two scale factors keeps the marker square.
        float scale = (float)Math.Min(scales[0], scales[1]);
        float top = 0f;
        float left = bounds.Left;
        AlignMode2 mode = alignment;
        if (mode == AlignMode2.Center)
        {
            // Centers the marker, which is 12 units tall: with top 0, bottom 40 and scale 2, top
            // is 20 - 12 = 8.
            top = (bounds.Top + bounds.Bottom) / 2f - 6f * scale;
        }
        else if (mode != AlignMode2.Top)
        {
            top = bounds.Bottom - 12f * scale - 1f;
        }
        else
        {
            top = bounds.Top;
        }
        if (!source.GetShowIconOnly())
        {
            // Unless only the icon is shown, the marker is centered horizontally; icon-only mode
            // keeps it at the left edge.
            left = bounds.Left + bounds.Width / 2f - 6f * scale;
        }
        content.SetTransform(new TransformMatrix(scale, 0f, 0f, scale, left, top));
        // Clipping keeps a marker scaled larger than the bounds from drawing outside them.
        group.SetClip(CompositeShape.FromRectangle(bounds));
        ((IShapeContainer)group).AddChild(content);
        return group;
    }

    public override bool HasData()
    {
        return source.GetShowIconOnly();
    }
}
