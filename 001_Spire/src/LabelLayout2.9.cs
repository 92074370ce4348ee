/*
 * Lays out horizontal bar boxes for one chart series and then places each point's data label
 * against its box. ComputeLabelPositions picks primary or secondary axes from the series kind and
 * splits the plot height into category slots. It sizes each bar from the series count, overlap and
 * gap width, and maps values to widths. It then clips each box to the plot area and records
 * error-bar vertices. It returns entries that RenderLabels later reads back, resolving each
 * series' category axis before PlaceLabel measures, positions, clamps and draws the text.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LabelLayout2
{
    /// <summary>
    /// Builds one object[] entry per drawable point; a date category axis is handed to
    /// LayoutSeriesRows instead, and a series not found among this kind's bar series yields an
    /// empty list.
    /// </summary>
    internal static ArrayList ComputeLabelPositions(RenderContext context, PrintLayout layout, ChartSeries2 series, Rectangle plotArea, float baseX, double value, int categoryCount)
    {
        ArrowType2 kind = series.GetKind();
        SymbolSet tag = SymbolSet.Bar;
        EntryCollection2 segments = layout.GetPageList();

        AnimationEffect6 categoryAxis;
        AnimationEffect6 valueAxis;
        int seriesCount;
        // Any kind other than Primary uses the second and fourth views and counts secondary bar
        // series; seriesCount sets how many bars share a slot.
        if (kind != ArrowType2.Primary)
        {
            categoryAxis = layout.GetPageTwoView();
            valueAxis = layout.GetPageFourView();
            seriesCount = segments.CountOfKindAndTag(ArrowType2.Secondary, SymbolSet.Bar);
        }
        else
        {
            categoryAxis = layout.GetPageOneView();
            valueAxis = layout.GetPageThreeView();
            seriesCount = segments.CountOfKindAndTag(ArrowType2.Primary, SymbolSet.Bar);
        }

        if (categoryAxis.GetAxisKind() == AxisKind.Date)
        {
            return LayoutSeriesRows(context, layout, series, plotArea, baseX, value);
        }

        // When the value axis reports IsRunning, both bounds and the baseline value go through
        // ComputeLog, so every width below is measured in log space.
        double maximum = valueAxis.IsRunning() ? valueAxis.ComputeLog(valueAxis.StartOffset()) : valueAxis.StartOffset();
        double minimum = valueAxis.IsRunning() ? valueAxis.ComputeLog(valueAxis.MoveDistance()) : valueAxis.MoveDistance();
        value = valueAxis.IsRunning() ? valueAxis.ComputeLog(value) : value;

        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList positions = new ArrayList();

        int slotCount;
        // With cross-between (or a modified layout) each category owns a slot; otherwise
        // categories sit on slot edges, e.g. 5 categories give 4 slots, and a single category is
        // kept at 1 slot.
        if (categoryAxis.IsCrossBetween() || layout.IsModified())
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // Example: plot height 400 over 4 slots gives slotHeight 100.
        double slotHeight = (double)plotArea.Height / (double)slotCount;
        // The series' position among same-kind bar series decides its offset within the slot.
        int seriesPosition = segments.IndexOfSelected(series, kind, new SymbolSet[] { tag });
        if (seriesPosition == -1)
        {
            return new ArrayList();
        }

        int seriesIndex = series.GetIndex();
        PointCollection points = series.GetDataPoints();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            AnimationSequence2 point = points.GetEntry(pointIndex);
            // Example: slotHeight 100, 3 series, overlap 0.5, gap 1.5 gives 100 / (3 - 1 + 1.5) ≈
            // 28.57; gapHeight is then 42.86 and series 1 shifts by 14.29.
            float barHeight = (float)slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float shift = seriesPosition * (barHeight - overlapHeight);
            float top = (float)slotHeight * pointIndex + gapHeight / 2f + shift;

            // Off-between categories lie on slot boundaries, so bars move up half a slot to centre
            // on them.
            if (!categoryAxis.IsCrossBetween() && !layout.IsModified())
            {
                top -= (float)(slotHeight / 2d);
            }

            // A looping category axis measures top down from the plot top; otherwise the offset is
            // mirrored from the bottom, minus barHeight so the box still spans downward from its
            // top.
            if (categoryAxis.IsLooping())
            {
                top = plotArea.Y + top;
            }
            else
            {
                top = plotArea.Y + plotArea.Height - top - barHeight;
            }

            // Empty points are skipped only after geometry, so later points keep their own slot
            // positions.
            if (point == null || point.IsEmpty())
            {
                continue;
            }

            double pointValue = point.Offset();
            // Length is signed: e.g. baseline 0, point 50, range 100, width 400 gives -200; the
            // sign later picks which side of baseX the bar grows.
            float length = (float)(value - pointValue) / (float)(maximum - minimum) * plotArea.Width;
            bool isZeroLength = false;
            if (length == 0f)
            {
                isZeroLength = true;
            }

            ShapeNode errorBars = series.GetShapeNode();
            PointF anchor = new PointF(baseX, top + barHeight / 2f);
            double primaryError = 0d;
            double secondaryError = 0d;
            float primaryLength = 0f;
            float secondaryLength = 0f;

            if (errorBars != null)
            {
                switch (errorBars.GetStyleMode())
                {
                    case LabelMode.Custom:
                        {
                            double source = 0d;
                            try
                            {
                                // A missing entry for this point counts as 0; conversion failures
                                // are logged and do not stop the layout.
                                source = errorBars.GetPrimaryItems().Count <= pointIndex
                                    ? 0d
                                    : Convert.ToDouble(errorBars.GetPrimaryItems()[pointIndex]);
                            }
                            catch (Exception ex)
                            {
                                GraphicsUtils.LogException(ex);
                            }
                            primaryError = source;

                            try
                            {
                                source = errorBars.GetSecondaryItems().Count <= pointIndex
                                    ? 0d
                                    : Convert.ToDouble(errorBars.GetSecondaryItems()[pointIndex]);
                            }
                            catch (Exception ex)
                            {
                                GraphicsUtils.LogException(ex);
                            }
                            secondaryError = source;
                            break;
                        }
                    case LabelMode.FixedValue:
                        primaryError = errorBars.GetScale();
                        secondaryError = primaryError;
                        break;
                    case LabelMode.Percentage:
                        // Percentage errors scale by the point's magnitude, e.g. scale 10 on value
                        // -50 gives 5 on each side.
                        primaryError = errorBars.GetScale() * Math.Abs(pointValue) / 100d;
                        secondaryError = primaryError;
                        break;
                }

                // Error extents are scaled against the log-space range when the axis is
                // logarithmic, as is the bar length.
                primaryLength = (float)primaryError / (float)(maximum - minimum) * plotArea.Width;
                secondaryLength = (float)secondaryError / (float)(maximum - minimum) * plotArea.Width;

                // The anchor moves from baseX to the bar's far end and is used only as the
                // error-bar vertex.
                if (valueAxis.IsLooping())
                {
                    anchor.X += length;
                }
                else
                {
                    anchor.X -= length;
                }
            }

            if (errorBars != null)
            {
                errorBars.AddVertex(anchor, primaryLength, secondaryLength);
            }

            // Normalises length to positive and sets the left edge: on a non-looping axis a
            // negative length means the bar grows right of baseX, a positive one means it grows
            // left.
            float left = baseX;
            if (!valueAxis.IsLooping())
            {
                if (length < 0f)
                {
                    length = -length;
                }
                else
                {
                    left -= length;
                }
            }
            else if (length < 0f)
            {
                length = -length;
                left -= length;
            }

            // The extra pixel keeps a zero-length bar visible; the right clip tolerates that one
            // pixel before trimming.
            RectangleF box = new RectangleF(left, top, length + 1f, barHeight);
            if (box.X < plotArea.X)
            {
                box.Width -= plotArea.X - box.X;
                box.X = plotArea.X;
            }

            if (box.Right > plotArea.Right + 1)
            {
                box.Width -= box.Right - plotArea.Right;
            }

            // Boxes wholly above or below the plot are dropped.
            if (!(box.Bottom >= plotArea.Y) || !(box.Y <= plotArea.Bottom))
            {
                continue;
            }

            if (box.Y < plotArea.Y)
            {
                box.Height -= plotArea.Y - box.Y;
                box.Y = plotArea.Y;
            }
            else if (box.Bottom > plotArea.Bottom)
            {
                box.Height -= box.Bottom - plotArea.Bottom;
            }

            // After vertical clipping, a bar is kept only if about a third of it remains, e.g.
            // barHeight 22 needs height at least 6.
            if (!(box.Height + 1f >= (barHeight - 1f) / 3f))
            {
                continue;
            }

            // Zero-length bars keep their box for labels but get no styled shape bounds.
            if (!isZeroLength)
            {
                ApplyInsetBounds(context, point, box, baseX, valueAxis);
            }

            // A box starting left of baseX is negative; a zero value falls back to the axis
            // direction so its label still picks a side.
            bool isPositive;
            if (box.X < baseX)
            {
                isPositive = false;
            }
            else if (pointValue != 0d)
            {
                isPositive = true;
            }
            else
            {
                isPositive = !valueAxis.IsLooping();
            }

            // Entry layout is series index, point index, box, positive flag; RenderLabels unpacks
            // these by fixed position.
            positions.Add(new object[] { seriesIndex, pointIndex, box, isPositive });
        }

        return positions;
    }

    /// <summary>
    /// RectangleF is a struct, so shrinking bounds here leaves the caller's box unchanged; the
    /// timeline gets the full box, the effects box is inset by half the line width.
    /// </summary>
    private static void ApplyInsetBounds(RenderContext context, AnimationSequence2 point, RectangleF bounds, float baseX, AnimationEffect6 axis)
    {
        RadialLayout.StyleShape(point);
        if (point.Timeline().GetMode() != 0)
        {
            point.Timeline().SetBounds(bounds);
        }

        bounds.Width -= point.Effects().GetLineWidth() / 2f;
        bounds.Height -= point.Effects().GetLineWidth() / 2f;
        point.Effects().SetBounds(bounds);
    }

    internal static void RenderLabels(RenderContext context, PrintLayout layout, Rectangle plotArea, ArrayList positions)
    {
        // A degenerate plot area draws no labels at all.
        if (ShapeLayoutHelper.IsDegenerateRectangle(plotArea))
        {
            return;
        }

        EntryCollection2 segments = layout.GetPageList();
        for (int i = 0; i < positions.Count; i++)
        {
            object[] entry = (object[])positions[i];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            RectangleF box = (RectangleF)entry[2];
            bool isPositive = (bool)entry[3];

            ChartSeries2 series = segments.GetSegment(seriesIndex);
            ArrowType2 kind = series.GetKind();
            AnimationEffect6 axis;
            // Mirrors ComputeLabelPositions: non-primary series measure labels against the second
            // view, primary ones against the first.
            if (kind != ArrowType2.Primary)
            {
                axis = layout.GetPageTwoView();
            }
            else
            {
                axis = layout.GetPageOneView();
            }

            PlaceLabel(context, axis, segments, seriesIndex, pointIndex, box, isPositive, plotArea.Width);
        }
    }

    private static void PlaceLabel(RenderContext context, AnimationEffect6 axis, EntryCollection2 segments, int seriesIndex, int pointIndex, RectangleF bounds, bool isPositive, int areaWidth)
    {
        segments.GetSegment(seriesIndex);
        SliceLabel2 label = segments.GetSegment(seriesIndex).GetDataPoints().GetEntry(pointIndex).Trigger();
        SizeF size = TextBlockRenderer.MeasureTextBlock(context, axis, segments, seriesIndex, pointIndex, areaWidth);
        float left = 0f;
        // The label is centred vertically on the bar; only the horizontal position depends on
        // placement.
        float top = bounds.Y + (bounds.Height - size.Height) / 2f;

        // InsideBase hugs the edge at baseX and InsideEnd the far edge, both mirrored by the
        // positive flag; any other placement goes just outside the bar's far end.
        switch (label.GetPlacement())
        {
            case LabelPlacement.Center:
                left = bounds.X + bounds.Width / 2f - size.Width / 2f;
                break;
            case LabelPlacement.InsideBase:
                if (isPositive)
                {
                    left = bounds.X + 5;
                }
                else
                {
                    left = bounds.X + bounds.Width - size.Width;
                }
                break;
            case LabelPlacement.InsideEnd:
                if (isPositive)
                {
                    left = bounds.X + bounds.Width - size.Width - 1;
                }
                else
                {
                    left = bounds.X + 6;
                }
                break;
            default:
                if (isPositive)
                {
                    left = bounds.X + bounds.Width + 5;
                }
                else
                {
                    left = bounds.X - size.Width;
                }
                break;
        }

        // Keeps the label plus padding inside the bar's edge on the side it grows from, e.g. a
        // positive label at bounds.X + 1 with padding p moves to bounds.X + p.
        if (!isPositive)
        {
            if (left + TextBlockRenderer.PaddingPixels + size.Width > bounds.Right)
            {
                left -= left + TextBlockRenderer.PaddingPixels + size.Width - bounds.Right;
            }
        }
        else if (left - TextBlockRenderer.PaddingPixels < bounds.X)
        {
            left += bounds.X - (left - TextBlockRenderer.PaddingPixels);
        }

        // Position is rounded half-up and size rounded up so the integer frame never clips the
        // measured text.
        label.GetTextFrame().Bounds = new Rectangle(
            ShapeLayoutHelper.RoundHalfUp((double)left),
            ShapeLayoutHelper.RoundHalfUp((double)top),
            ShapeLayoutHelper.RoundUp(size.Width),
            ShapeLayoutHelper.RoundUp(size.Height));
        label.GetTextFrame().Update();
        // Drawing uses the frame's content bounds as read after Update.
        TextBlockRenderer.RenderTextBlockInRectangle(context, axis, segments, seriesIndex, pointIndex, label.GetTextFrame().ContentBounds);
    }
}
