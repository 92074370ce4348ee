/*
 * Builds an eleven-point closed polygon for a shape made of a full-width box joined by a narrower
 * shaft to a triangular head, and also supplies a comparer that orders GradientStop objects. The
 * path method reads four geometry values from the host's adjust list, where each entry carries an
 * id from 327 to 330 and a value scaled against 21600, or falls back to fixed defaults for any
 * value not supplied. It then turns those values into offsets, and ShapeHost.atjt decides whether
 * the head sits at the bottom or the top of the bounds. Each call builds and returns a new
 * GraphicsPath and keeps no state of its own.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Comparer for non-generic sorts of GradientStop objects, ordering them by the float returned from
/// azwa().
/// </summary>
internal class SortableItemComparer : IComparer
{
    /// <summary>
    /// Both arguments are cast directly, so anything other than a GradientStop throws
    /// InvalidCastException; the result is ascending by azwa(), for example 0.2 before 0.7.
    /// </summary>
    public int Compare(object A_0, object A_1)
    {
        GradientStop first = (GradientStop)A_0;
        GradientStop second = (GradientStop)A_1;
        if (first.azwa() < second.azwa())
        {
            return -1;
        }
        if (first.azwa() > second.azwa())
        {
            return 1;
        }
        // Equal keys, and NaN on either side, fall through both comparisons to 0.
        return 0;
    }
}

/// <summary>
/// Shape whose outline comes from the host's adjust list; construction is handled entirely by
/// ShapeBase2.
/// </summary>
internal class OutlineShape2 : ShapeBase2
{
    internal OutlineShape2(RenderContext A_0, float A_1, float A_2, ShapeStyle2 A_3)
        : base(A_0, A_1, A_2, A_3)
    {
    }

    /// <summary>
    /// True when the adjust entry at the given position carries the given id; an index past the
    /// list's end throws.
    /// </summary>
    private bool HasAdjustId(int index, int id)
    {
        return ((AdjustValue2)ShapeHost.atkf.afrr[index]).xdo() == id;
    }

    /// <summary>
    /// Returns the adjust entry's raw value as a float, in the same 0 to 21600 scale as the default
    /// constants below.
    /// </summary>
    private float AdjustAt(int index)
    {
        return Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[index]).xdn());
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
    {
        // The bounds argument is not read; the origin comes from hda and hdb, and the size comes
        // from ShapeHost.atkw().
        float left = hda;
        float top = hdb;
        RectangleF rectangleF = ShapeHost.atkw();
        float width = rectangleF.Width;
        RectangleF rectangleF2 = ShapeHost.atkw();
        float height = rectangleF2.Height;
        float boxExtent = 0f;
        float headInset = 0f;
        float neckPosition = 0f;
        float shaftInset = 0f;
        // The number of adjust entries decides which values are overridden; ids must appear in
        // ascending order for a match.
        int count = ShapeHost.atkf.afrr.Count;

        // Each value is a fraction of height or width over 21600; with height 216, the default box
        // extent is 216 * 14294 / 21600 = 142.94.
        switch (count)
        {
            // Id 327 sets the box extent, 328 the head inset, 329 the neck position, and 330 the
            // shaft inset; an unmatched id leaves all four at 0.
            case 1:
                if (HasAdjustId(0, 327))
                {
                    boxExtent = height * (AdjustAt(0) / 21600f);
                    headInset = width * 5233f / 21600f;
                    neckPosition = height * 18106f / 21600f;
                    shaftInset = width * 7905f / 21600f;
                }
                else if (HasAdjustId(0, 328))
                {
                    boxExtent = height * 14294f / 21600f;
                    headInset = width * AdjustAt(0) / 21600f;
                    neckPosition = height * 18106f / 21600f;
                    shaftInset = width * 7905f / 21600f;
                }
                else if (HasAdjustId(0, 329))
                {
                    boxExtent = height * 14294f / 21600f;
                    headInset = width * 5233f / 21600f;
                    neckPosition = height * AdjustAt(0) / 21600f;
                    shaftInset = width * 7905f / 21600f;
                }
                else if (HasAdjustId(0, 330))
                {
                    boxExtent = height * 14294f / 21600f;
                    headInset = width * 5233f / 21600f;
                    neckPosition = height * 18106f / 21600f;
                    shaftInset = width * AdjustAt(0) / 21600f;
                }
                break;
            // Two ids override two values and the others keep their defaults; combinations not
            // listed leave all four at 0.
            case 2:
                if (HasAdjustId(0, 327) && HasAdjustId(1, 328))
                {
                    boxExtent = height * (AdjustAt(0) / 21600f);
                    headInset = width * AdjustAt(1) / 21600f;
                    neckPosition = height * 18106f / 21600f;
                    shaftInset = width * 7905f / 21600f;
                }
                else if (HasAdjustId(0, 327) && HasAdjustId(1, 329))
                {
                    boxExtent = height * (AdjustAt(0) / 21600f);
                    headInset = width * 5233f / 21600f;
                    neckPosition = height * AdjustAt(1) / 21600f;
                    shaftInset = width * 7905f / 21600f;
                }
                else if (HasAdjustId(0, 327) && HasAdjustId(1, 330))
                {
                    boxExtent = height * (AdjustAt(0) / 21600f);
                    headInset = width * 5233f / 21600f;
                    neckPosition = height * 18106f / 21600f;
                    shaftInset = width * AdjustAt(1) / 21600f;
                }
                else if (HasAdjustId(0, 328) && HasAdjustId(1, 329))
                {
                    boxExtent = height * 14294f / 21600f;
                    headInset = width * AdjustAt(0) / 21600f;
                    neckPosition = height * AdjustAt(1) / 21600f;
                    shaftInset = width * 7905f / 21600f;
                }
                else if (HasAdjustId(0, 328) && HasAdjustId(1, 330))
                {
                    boxExtent = height * 14294f / 21600f;
                    headInset = width * AdjustAt(0) / 21600f;
                    neckPosition = height * 18106f / 21600f;
                    shaftInset = width * AdjustAt(1) / 21600f;
                }
                else if (HasAdjustId(0, 329) && HasAdjustId(1, 330))
                {
                    boxExtent = height * 14294f / 21600f;
                    headInset = width * 5233f / 21600f;
                    neckPosition = height * AdjustAt(0) / 21600f;
                    shaftInset = width * AdjustAt(1) / 21600f;
                }
                break;
            case 3:
                if (HasAdjustId(0, 327) && HasAdjustId(1, 328) && HasAdjustId(2, 329))
                {
                    boxExtent = height * (AdjustAt(0) / 21600f);
                    headInset = width * AdjustAt(1) / 21600f;
                    neckPosition = height * AdjustAt(2) / 21600f;
                    shaftInset = width * 7905f / 21600f;
                }
                else if (HasAdjustId(0, 327) && HasAdjustId(1, 328) && HasAdjustId(2, 330))
                {
                    boxExtent = height * (AdjustAt(0) / 21600f);
                    headInset = width * AdjustAt(1) / 21600f;
                    neckPosition = height * 18106f / 21600f;
                    shaftInset = width * AdjustAt(2) / 21600f;
                }
                else if (HasAdjustId(0, 327) && HasAdjustId(1, 329) && HasAdjustId(2, 330))
                {
                    boxExtent = height * (AdjustAt(0) / 21600f);
                    headInset = width * 5233f / 21600f;
                    neckPosition = height * AdjustAt(1) / 21600f;
                    shaftInset = width * AdjustAt(2) / 21600f;
                }
                else if (HasAdjustId(0, 328) && HasAdjustId(1, 329) && HasAdjustId(2, 330))
                {
                    boxExtent = height * 14294f / 21600f;
                    headInset = width * AdjustAt(0) / 21600f;
                    neckPosition = height * AdjustAt(1) / 21600f;
                    shaftInset = width * AdjustAt(2) / 21600f;
                }
                break;
            // With four entries, positions are used directly and their ids are not checked.
            case 4:
                boxExtent = height * (AdjustAt(0) / 21600f);
                headInset = width * AdjustAt(1) / 21600f;
                neckPosition = height * AdjustAt(2) / 21600f;
                shaftInset = width * AdjustAt(3) / 21600f;
                break;
            // Zero entries, or more than four, use only the defaults.
            default:
                boxExtent = height * 14294f / 21600f;
                headInset = width * 5233f / 21600f;
                neckPosition = height * 18106f / 21600f;
                shaftInset = width * 7905f / 21600f;
                break;
        }

        // These conversions round-trip: shaftOffset works out to shaftInset, headOffset to
        // headInset, and neckOffset to neckPosition; for width 100 and shaftInset 36.6, shaftWidth
        // is 26.8 and shaftOffset is 50 - 13.4 = 36.6.
        float shaftWidth = width - 2f * shaftInset;
        float headHalfWidth = width / 2f - headInset;
        float headLength = height - neckPosition;
        float boxDepth = boxExtent;
        float boxEdge = boxDepth;
        float neckOffset = height - headLength;
        float headOffset = width / 2f - headHalfWidth;
        float shaftOffset = width / 2f - shaftWidth / 2f;
        // The array is always 11 points; an atjt value outside 1 to 4 leaves every point at (0,0).
        PointF[] array = new PointF[11];
        GraphicsPath graphicsPath = new GraphicsPath();

        switch (ShapeHost.atjt)
        {
            // Head points down: the path runs across the box top, down and in to the shaft, out to
            // the head's corners at the neck, and meets at the bottom-centre tip.
            case 1:
            case 4:
                array[0] = new PointF(left, top);
                array[1] = new PointF(left, top + boxEdge);
                array[2] = new PointF(left + shaftOffset, top + boxEdge);
                array[3] = new PointF(left + shaftOffset, top + neckOffset);
                array[4] = new PointF(left + headOffset, top + neckOffset);
                array[5] = new PointF(left + width / 2f, top + height);
                array[6] = new PointF(left + width - headOffset, top + neckOffset);
                array[7] = new PointF(left + width - shaftOffset, top + neckOffset);
                array[8] = new PointF(left + width - shaftOffset, top + boxEdge);
                array[9] = new PointF(left + width, top + boxEdge);
                array[10] = new PointF(left + width, top);
                break;
            // Mirror image: the box sits on the bottom edge, the tip is at the top centre, and the
            // head's corners lie headLength below the top, so the head keeps the same size it has
            // in the downward form.
            case 2:
            case 3:
                array[0] = new PointF(left, top + height - boxEdge);
                array[1] = new PointF(left + shaftOffset, top + height - boxEdge);
                array[2] = new PointF(left + shaftOffset, top + headLength);
                array[3] = new PointF(left + headOffset, top + headLength);
                array[4] = new PointF(left + width / 2f, top);
                array[5] = new PointF(left + width - headOffset, top + headLength);
                array[6] = new PointF(left + width - shaftOffset, top + headLength);
                array[7] = new PointF(left + width - shaftOffset, top + height - boxEdge);
                array[8] = new PointF(left + width, top + height - boxEdge);
                array[9] = new PointF(left + width, top + height);
                array[10] = new PointF(left, top + height);
                break;
        }

        // AddPolygon closes the figure, joining the last point back to the first along the box
        // edge.
        graphicsPath.AddPolygon(array);
        return graphicsPath;
    }
}
