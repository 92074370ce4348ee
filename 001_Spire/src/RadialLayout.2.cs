/*
 * Lays out the bars of one series along a date-based category axis and turns them into label
 * placements. BuildLabelItems divides the plot width into period slots and places each point's bar
 * inside its slot, using the overlap and gap ratios and the series' position among series of the
 * same kind. It scales each bar's height against the value axis range, adds error-bar vertices,
 * clips the bar to the plot area, and for nonzero bars styles and draws the shape through
 * FitShapeBounds and StyleShape. Each surviving bar yields a five-element item. RenderLabelItems
 * later unpacks these items and hands each to PlaceLabel, which measures the label text, positions
 * it against the bar and renders it.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct RadialLayout
{
    /// <summary>
    /// Returns one object[] per kept bar: {ofb() series index, point index, clipped bounds,
    /// category axis, flipped flag}. RenderLabelItems casts by this exact layout. baseline is the
    /// pixel row where bars start, and crossValue is in value-axis units.
    /// </summary>
    private static ArrayList BuildLabelItems(RenderContext context, ChartSeries2 series, Rectangle plotArea, float baseline, double crossValue)
    {
        PrintLayout layout = series.oei();
        _ = layout.GetPageList().Count;
        EntryCollection2 entries = layout.GetPageList();
        ArrowType2 kind = series.oey();
        // These defaults (no overlap, a gap of 1.5 bar widths) apply only when no series of this
        // kind is found. Otherwise the first such series' percentages are divided by 100, so 50
        // becomes 0.5.
        float overlapRatio = 0f;
        float gapRatio = 1.5f;
        ChartSeries2 firstSeries = layout.GetPageList().FindFirstOfKind(kind);
        if (firstSeries != null)
        {
            overlapRatio = firstSeries.__n4ec9599fc203d176a301536c() / 100f;
            gapRatio = firstSeries.__n4523540f1504cd17100c4835() / 100f;
        }

        AnimationEffect6 categoryAxis;
        AnimationEffect6 valueAxis;
        int seriesCount;
        ArrayList categories;
        // Kind 1 uses the first and third axis views and the primary items. Every other kind uses
        // the second and fourth views and the secondary items.
        if (kind == (ArrowType2)1)
        {
            categoryAxis = layout.GetPageOneView();
            valueAxis = layout.GetPageThreeView();
            seriesCount = entries.CountOfKind((ArrowType2)1);
            categories = LabelFormatter.pyb(layout.GetPageList().PrimaryItems(), layout.IsModifiedFlag());
        }
        else
        {
            categoryAxis = layout.GetPageTwoView();
            valueAxis = layout.GetPageFourView();
            seriesCount = entries.CountOfKind((ArrowType2)2);
            categories = LabelFormatter.pyb(layout.GetPageList().SecondaryItems(), layout.IsModifiedFlag());
        }

        double maxValue;
        if (valueAxis.IsRunning())
        {
            maxValue = valueAxis.ComputeLog(valueAxis.StartOffset());
        }
        else
        {
            maxValue = valueAxis.StartOffset();
        }

        double minValue;
        if (valueAxis.IsRunning())
        {
            minValue = valueAxis.ComputeLog(valueAxis.MoveDistance());
        }
        else
        {
            minValue = valueAxis.MoveDistance();
        }

        // When IsRunning is true, the maximum, the minimum and the cross value all go through
        // ComputeLog, so the heights below are computed in one shared space.
        if (valueAxis.IsRunning())
        {
            crossValue = valueAxis.ComputeLog(crossValue);
        }

        ArrayList result = new ArrayList();
        int count = categories.Count;
        CropMode timeUnit = categoryAxis.Easing();
        int minDate = (int)categoryAxis.MoveDistance();
        int maxDate = (int)categoryAxis.StartOffset();
        int periodCount;
        // In this branch the slot count includes both endpoints (+1), so each date owns a full
        // slot starting at its left edge. Otherwise the raw difference is used, floored at 1 so
        // periodWidth never divides by zero, and bars shift half a slot left. For example, dates
        // five periods apart give 6 slots here and 5 otherwise.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || layout.IsModified())
        {
            periodCount = AutoFitLayout.DiffInPeriodUnits(timeUnit, maxDate, minDate, layout.IsModifiedFlag()) + 1;
        }
        else
        {
            periodCount = AutoFitLayout.DiffInPeriodUnits(timeUnit, maxDate, minDate, layout.IsModifiedFlag());
            if (periodCount == 0)
            {
                periodCount = 1;
            }
        }

        double periodWidth = (double)plotArea.Width / (double)periodCount;
        for (int index = 0; index < count; index++)
        {
            AnimationSequence2 point = series.oeq().fie(index);
            // With periodWidth 50, two series, overlap 0 and gap 1.5, the bar width is 50 / (2 +
            // 1.5) ≈ 14.29 and the gap is ≈ 21.43. Half the gap pads the group's leading side.
            // Overlap shrinks the denominator because neighbouring bars share overlapWidth.
            float barWidth = (float)(periodWidth / (seriesCount - overlapRatio * (seriesCount - 1) + gapRatio));
            float overlapWidth = barWidth * overlapRatio;
            float gapWidth = barWidth * gapRatio;
            // Categories must hold integer date values, and int.Parse throws on anything else.
            // Normalizing to the period start puts every date inside a period into that period's
            // slot.
            int dateValue = int.Parse(categories[index].ToString());
            dateValue = AutoFitLayout.NormalizeToPeriodStart(timeUnit, dateValue, layout.IsModifiedFlag());
            int periodOffset = AutoFitLayout.DiffInPeriodUnits(timeUnit, dateValue, minDate, layout.IsModifiedFlag());
            float offset = (float)(periodWidth * periodOffset);
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !layout.IsModified())
            {
                offset -= (float)(periodWidth / 2d);
            }

            float left;
            // On a reversed (IsLooping) category axis the offset is measured from the right edge,
            // and the bar's left edge sits one bar width further left.
            if (categoryAxis.IsLooping())
            {
                left = plotArea.X + plotArea.Width - offset - gapWidth / 2f - barWidth - 1f;
            }
            else
            {
                left = plotArea.X + offset + gapWidth / 2f + 1f;
            }

            // The position ignores the point index. A -1 therefore returns on the first iteration,
            // before anything is added, giving an empty list.
            int seriesPosition = entries.IndexOfSelected(series, kind, new SymbolSet[] { (SymbolSet)14 });
            if (seriesPosition == -1)
            {
                return result;
            }

            int seriesIndex = series.ofb();
            // Each earlier series shifts the bar by one bar width minus the overlap, toward the
            // left on a reversed axis.
            if (categoryAxis.IsLooping())
            {
                left -= seriesPosition * (barWidth - overlapWidth);
            }
            else
            {
                left += seriesPosition * (barWidth - overlapWidth);
            }

            // Null or flagged points still take up their slot but produce no item.
            if (point == null || point.__n5feceb66ffc86f38d952786c())
            {
                continue;
            }

            double value = point.Offset();
            // This height is a signed pixel value, positive when value lies below crossValue. For
            // example, cross 0, value 50, range 0..100 and plot height 200 give -100. isZero is
            // taken before the sign is normalized: zero-height bars skip drawing but still get an
            // item.
            float height = (float)(crossValue - value) / (float)(maxValue - minValue) * plotArea.Height;
            bool isZero = height == 0f;

            ShapeNode errorBars = series.oek();
            PointF anchor = new PointF(left + barWidth / 2f, baseline);
            double plusValue = 0d;
            double minusValue = 0d;
            float plusLength = 0f;
            float minusLength = 0f;
            // Error lengths scale like bar heights. Mode 0 reads per-point plus and minus values
            // from two lists, using 0 when a list is shorter than the index and logging conversion
            // failures instead of throwing. Mode 1 uses one fixed value for both sides. Mode 2
            // takes a percentage of |value|: scale 10 with value -50 gives 5.
            if (errorBars != null)
            {
                LabelMode mode = errorBars.GetStyleMode();
                switch (mode)
                {
                    case (LabelMode)0:
                        double parsed = 0d;
                        try
                        {
                            parsed = errorBars.GetPrimaryItems().Count <= index
                                ? 0d
                                : Convert.ToDouble(errorBars.GetPrimaryItems()[index]);
                        }
                        catch (Exception ex)
                        {
                            GraphicsUtils.LogException(ex);
                        }
                        plusValue = parsed;
                        try
                        {
                            parsed = errorBars.__nef2d127de37b942baad06145().Count <= index
                                ? 0d
                                : Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[index]);
                        }
                        catch (Exception ex)
                        {
                            GraphicsUtils.LogException(ex);
                        }
                        minusValue = parsed;
                        break;
                    case (LabelMode)1:
                        plusValue = errorBars.GetScale();
                        minusValue = plusValue;
                        break;
                    case (LabelMode)2:
                        plusValue = errorBars.GetScale() * Math.Abs(value) / 100d;
                        minusValue = plusValue;
                        break;
                }

                plusLength = (float)plusValue / (float)(maxValue - minValue) * plotArea.Height;
                minusLength = (float)minusValue / (float)(maxValue - minValue) * plotArea.Height;
                // The anchor is centered on the bar and moved by the signed height, so it lands at
                // the bar's far end. On a non-reversed value axis, a height of -100 puts it 100
                // pixels above baseline.
                if (valueAxis.IsLooping())
                {
                    anchor.Y -= height;
                }
                else
                {
                    anchor.Y += height;
                }

                errorBars.AddVertex(anchor, plusLength, minusLength);
            }

            // Converts the signed height into a positive height plus a top edge. A non-reversed
            // value axis raises negative heights above baseline, while a reversed axis raises
            // positive ones. The other sign hangs down from baseline.
            float top = baseline;
            if (valueAxis.IsLooping())
            {
                if (height < 0f)
                {
                    height = -height;
                }
                else
                {
                    top -= height;
                }
            }
            else if (height < 0f)
            {
                height = -height;
                top -= height;
            }

            RectangleF bounds = new RectangleF(left, top, barWidth, height + 1f);
            // Bars poking above the plot area are cut at its top. At the bottom, an overshoot of
            // up to 1 pixel is tolerated before trimming.
            if (bounds.Y < plotArea.Y)
            {
                bounds.Height -= plotArea.Y - bounds.Y;
                bounds.Y = (float)plotArea.Y;
            }

            if (bounds.Bottom > plotArea.Bottom + 1)
            {
                bounds.Height -= bounds.Bottom - plotArea.Bottom;
            }

            // Bars wholly outside the plot horizontally are dropped. Partly visible bars are
            // trimmed only on the side that overflows.
            if (!(bounds.Right >= plotArea.X) || !(bounds.Left <= plotArea.Right))
            {
                continue;
            }

            if (bounds.X < plotArea.X)
            {
                bounds.Width -= plotArea.X - bounds.X;
                bounds.X = (float)plotArea.X;
            }
            else if (bounds.Right > plotArea.Right)
            {
                bounds.Width -= bounds.Right - plotArea.Right;
            }

            // Drops bars trimmed below roughly a third of their width. A 14.29-wide bar needs at
            // least 3.43 pixels left.
            if (!(bounds.Width + 1f >= (barWidth - 1f) / 3f))
            {
                continue;
            }

            if (!isZero)
            {
                FitShapeBounds(context, point, bounds, baseline, valueAxis, plotArea);
            }

            object[] item = new object[5];
            bool flipped;
            // flipped marks a bar rising above baseline. A zero value has no direction, so it
            // follows the value axis orientation. PlaceLabel uses this flag to choose the label's
            // side.
            if (bounds.Y < baseline)
            {
                flipped = true;
            }
            else if (value != 0d)
            {
                flipped = false;
            }
            else
            {
                flipped = !valueAxis.IsLooping();
            }

            item[0] = seriesIndex;
            item[1] = index;
            item[2] = bounds;
            item[3] = categoryAxis;
            item[4] = flipped;
            result.Add(item);
        }

        return result;
    }

    /// <summary>
    /// bounds is a struct copy, so trimming here leaves the rectangle stored in the item unchanged.
    /// The fill receives bounds before they shrink by half the line weight for the outline
    /// rectangle.
    /// </summary>
    private static void FitShapeBounds(RenderContext context, AnimationSequence2 shape, RectangleF bounds, float baseline, AnimationEffect6 axis, Rectangle clip)
    {
        StyleShape(shape);
        if ((int)shape.Timeline().__n4b227777d4dd1fc61c6f884f() != 0)
        {
            // The bottom is cut at the clip edge only when the shape has no visible line.
            if (bounds.Bottom > clip.Bottom && !shape.Effects().HasVisibleLine())
            {
                bounds.Height -= bounds.Bottom - clip.Bottom;
            }
            shape.Timeline().__n5feceb66ffc86f38d952786c(bounds);
        }

        bounds.Width -= shape.Effects().Weight() / 2f;
        bounds.Height -= shape.Effects().Weight() / 2f;
        shape.Effects().DrawRectangle(bounds);
    }

    /// <summary>
    /// Default colors are applied only when the fill passes the three early-return checks. A
    /// Presentation value above 16 copies one fill color into the other and skips the defaults.
    /// Otherwise an empty color becomes white, and the line becomes black unless its state is 3.
    /// </summary>
    internal static void StyleShape(AnimationSequence2 shape)
    {
        Color color = default;
        BrushFactory2 fill = shape.Timeline();
        LineFormat line = shape.Effects();
        bool enabled = fill.__n5feceb66ffc86f38d952786c();
        if (!enabled || fill.atf() || (int)fill.__n4b227777d4dd1fc61c6f884f() == 0)
        {
            return;
        }

        if (shape.Presentation().__nf5ca38f748a1d6eaf726b8a4() > 16)
        {
            fill.__nd4735e3a265e16eee03f5971(fill.__n4e07408562bedb8b60ce05c1());
            return;
        }

        color = fill.__n7902699be42c8a8e46fbbb45();
        if (color.IsEmpty)
        {
            fill.__nd4735e3a265e16eee03f5971(Color.White);
        }

        if (line.State() != (FrameKind)3)
        {
            line.__n5feceb66ffc86f38d952786c(Color.Black);
        }
    }

    internal static void RenderLabelItems(RenderContext context, PrintLayout layout, ArrayList items)
    {
        for (int index = 0; index < items.Count; index++)
        {
            object[] item = (object[])items[index];
            int seriesIndex = (int)item[0];
            int pointIndex = (int)item[1];
            RectangleF bounds = (RectangleF)item[2];
            AnimationEffect6 axis = (AnimationEffect6)item[3];
            bool flipped = (bool)item[4];
            // maxWidth is the layout value scaled by Tolerance. It is passed to MeasureTextBlock
            // as the width limit.
            int maxWidth = (int)(layout.__n5feceb66ffc86f38d952786c() * ShapeLayoutHelper.Tolerance);
            PlaceLabel(context, axis, seriesIndex, pointIndex, bounds, flipped, maxWidth);
        }
    }

    private static void PlaceLabel(RenderContext context, AnimationEffect6 axis, int seriesIndex, int pointIndex, RectangleF bounds, bool flipped, int maxWidth)
    {
        EntryCollection2 entries = axis.Slide().GetPageList();
        entries.GetSegment(seriesIndex);
        SliceLabel2 label = entries.GetSegment(seriesIndex).oeq().fie(pointIndex).Trigger();
        SizeF size = TextBlockRenderer.MeasureTextBlock(context, axis, entries, seriesIndex, pointIndex, maxWidth);
        // The label is centered horizontally on the bar.
        float left = bounds.X + bounds.Width / 2f - size.Width / 2f;
        float top = 0f;
        LabelPlacement placement = label.__n7902699be42c8a8e46fbbb45();
        // Placement 1 centers the label vertically. Placement 2 puts it inside the bar at the
        // baseline end, and placement 3 inside at the far end, with flipped swapping which edge
        // that is. The default places it outside: above a flipped bar with a 1-pixel gap, or below
        // other bars with a 5-pixel gap.
        switch (placement)
        {
            case (LabelPlacement)1:
                top = bounds.Y + bounds.Height / 2f - size.Height / 2f;
                break;
            case (LabelPlacement)2:
                if (flipped)
                {
                    top = bounds.Y + bounds.Height - size.Height - 1f;
                }
                else
                {
                    top = bounds.Y + 5f;
                }
                break;
            case (LabelPlacement)3:
                if (flipped)
                {
                    top = bounds.Y + 5f;
                }
                else
                {
                    top = bounds.Y + bounds.Height - size.Height - 1f;
                }
                break;
            default:
                if (flipped)
                {
                    top = bounds.Y - size.Height - 1f;
                }
                else
                {
                    top = bounds.Y + bounds.Height + 5f;
                }
                break;
        }

        ChartSeries2 segment = entries.GetSegment(seriesIndex);
        // For series matching symbol set 14, the label is kept from overrunning the bar. For
        // example, bar 100..140, label height 20 and top 119 with padding 4 reach 143, so top
        // moves up 3 to 116. A non-flipped label starting above bounds.Y is pushed down to
        // bounds.Y.
        if (segment.__n6b86b273ff34fce19d6b804e(new SymbolSet[] { (SymbolSet)14 }))
        {
            if (flipped)
            {
                if (top + TextBlockRenderer.PaddingPixels + size.Height > bounds.Bottom)
                {
                    top -= top + TextBlockRenderer.PaddingPixels + size.Height - bounds.Bottom;
                }
            }
            else if (top < bounds.Y)
            {
                top += bounds.Y - top;
            }
        }

        // Positions are rounded half up and sizes rounded up before the rectangle is stored on the
        // label. Rendering then draws into the label's hsu rectangle.
        label.dna().hsv = new Rectangle(ShapeLayoutHelper.RoundHalfUp((double)left), ShapeLayoutHelper.RoundHalfUp((double)top), ShapeLayoutHelper.RoundUp(size.Width), ShapeLayoutHelper.RoundUp(size.Height));
        label.dna().htq();
        TextBlockRenderer.RenderTextBlockInRectangle(context, axis, entries, seriesIndex, pointIndex, label.dna().hsu);
    }
}
