internal partial struct RadialLayout
{
    /// <summary>
    /// Returns one five-element object array per drawable point of the series, in point order. It
    /// returns an empty list when IndexOfSelected cannot find the series among the entries of its
    /// kind.
    /// </summary>
    internal static System.Collections.ArrayList BuildLayoutRows(RenderContext context, ChartSeries2 series, System.Drawing.Rectangle area, float baseline, double origin, int slotCount)
    {
        PrintLayout layout = series.oei();
        EntryCollection2 entries = layout.GetPageList();
        ArrowType2 kind = series.oey();

        AnimationEffect6 categoryAxis;
        AnimationEffect6 valueAxis;
        int groupCount;
        // Kind 1 reads the first and third axis views and counts kind-1 entries. Any other kind
        // reads the second and fourth views and counts kind-2 entries, so groupCount is the number
        // of series sharing each slot.
        if (kind == (ArrowType2)1)
        {
            categoryAxis = layout.GetPageOneView();
            valueAxis = layout.GetPageThreeView();
            groupCount = entries.CountOfKind((ArrowType2)1);
        }
        else
        {
            categoryAxis = layout.GetPageTwoView();
            valueAxis = layout.GetPageFourView();
            groupCount = entries.CountOfKind((ArrowType2)2);
        }

        // When the category axis reports kind 2, the whole layout is handed to BuildLabelItems and
        // none of the bar geometry below runs.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == (AxisKind)2)
        {
            return BuildLabelItems(context, series, area, baseline, origin);
        }

        // When IsRunning is true, both range ends and the origin go through ComputeLog, so the
        // height ratios below compare values in the same transformed units.
        double maxValue = valueAxis.IsRunning()
            ? valueAxis.ComputeLog(valueAxis.StartOffset())
            : valueAxis.StartOffset();
        double minValue = valueAxis.IsRunning()
            ? valueAxis.ComputeLog(valueAxis.MoveDistance())
            : valueAxis.MoveDistance();
        origin = valueAxis.IsRunning() ? valueAxis.ComputeLog(origin) : origin;

        // These defaults apply only when no group of this kind exists: no overlap and a gap of 1.5
        // bar widths. Otherwise both come from the group as percentages divided by 100.
        float overlap = 0f;
        float gapWidth = 1.5f;
        ChartSeries2 group = layout.GetPageList().FindFirstOfKind(kind);
        if (group != null)
        {
            overlap = group.__n4ec9599fc203d176a301536c() / 100f;
            gapWidth = group.__n4523540f1504cd17100c4835() / 100f;
        }

        System.Collections.ArrayList result = new System.Collections.ArrayList();

        int slots;
        // When neither condition holds, there is one slot fewer than slotCount, clamped to at
        // least 1; for example, a slotCount of 1 still gives one slot rather than zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || layout.IsModified())
        {
            slots = slotCount;
        }
        else
        {
            slots = slotCount - 1;
            if (slots == 0)
            {
                slots = 1;
            }
        }

        double slotWidth = (double)area.Width / (double)slots;
        int seriesIndex = entries.IndexOfSelected(series, kind, new SymbolSet[] { (SymbolSet)14 });
        if (seriesIndex == -1)
        {
            return result;
        }

        int seriesNumber = series.ofb();
        PointCollection points = series.oeq();
        for (int index = 0; index < points.Count; index++)
        {
            AnimationSequence2 point = points.GetEntry(index);
            // The slot is solved as groupCount bars, minus the overlapped parts, plus one gap. For
            // example, slotWidth 100, groupCount 2, overlap 0 and gap 1.5 give a bar of about
            // 28.57 and a gap of 42.86, so the bars start at 21.43 and 50 within the slot.
            float barWidth = (float)slotWidth / (groupCount - overlap * (groupCount - 1) + gapWidth);
            float overlapWidth = barWidth * overlap;
            float gapSize = barWidth * gapWidth;
            float offset = seriesIndex * (barWidth - overlapWidth);
            float left = (float)slotWidth * index + gapSize / 2f + offset;

            // In the reduced-slot case, each category sits on a slot boundary, so the bar is
            // pulled back by half a slot.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !layout.IsModified())
            {
                left -= (float)(slotWidth / 2d);
            }

            // IsLooping on the category axis mirrors the position from the right edge. barWidth is
            // subtracted so that left stays the bar's left edge.
            if (categoryAxis.IsLooping())
            {
                left = area.X + area.Width - left - barWidth;
            }
            else
            {
                left = area.X + left;
            }

            // Null points, and points for which the check is true, add no item.
            if (point == null || point.__n5feceb66ffc86f38d952786c())
            {
                continue;
            }

            double value = point.Offset();
            // The height is positive when the value is below the origin. For example, origin 0,
            // value 5, a range of 10 and an area height of 200 give -100.
            float barHeight = (float)(origin - value) / (float)(maxValue - minValue) * area.Height;
            bool isZero = barHeight == 0f;

            ShapeNode shape = series.oek();
            System.Drawing.PointF anchor = new System.Drawing.PointF(left + barWidth / 2f, baseline);
            double plusLength = 0d;
            double minusLength = 0d;
            float plusHeight = 0f;
            float minusHeight = 0f;
            if (shape != null)
            {
                // Mode 0 reads per-point plus and minus amounts, using 0 where a list has no entry
                // at this index and logging conversion failures. Mode 1 uses the fixed scale for
                // both. Mode 2 takes the scale as a percent of |value|, so a scale of 10 and a
                // value of -40 give 4.
                switch (shape.GetStyleMode())
                {
                    case (LabelMode)0:
                        double amount = 0d;
                        try
                        {
                            amount = shape.GetPrimaryItems().Count <= index
                                ? 0d
                                : System.Convert.ToDouble(shape.GetPrimaryItems()[index]);
                        }
                        catch (System.Exception ex)
                        {
                            GraphicsUtils.LogException(ex);
                        }
                        plusLength = amount;
                        try
                        {
                            amount = shape.__nef2d127de37b942baad06145().Count <= index
                                ? 0d
                                : System.Convert.ToDouble(shape.__nef2d127de37b942baad06145()[index]);
                        }
                        catch (System.Exception ex)
                        {
                            GraphicsUtils.LogException(ex);
                        }
                        minusLength = amount;
                        break;
                    case (LabelMode)1:
                        plusLength = shape.GetScale();
                        minusLength = plusLength;
                        break;
                    case (LabelMode)2:
                        plusLength = shape.GetScale() * System.Math.Abs(value) / 100d;
                        minusLength = plusLength;
                        break;
                }

                // The error lengths are turned into pixels with the same ratio used for the bar
                // height.
                plusHeight = (float)plusLength / (float)(maxValue - minValue) * area.Height;
                minusHeight = (float)minusLength / (float)(maxValue - minValue) * area.Height;

                // The vertex is placed at the bar's far end before any clipping, in the direction
                // set by the value axis orientation.
                if (valueAxis.IsLooping())
                {
                    anchor.Y -= barHeight;
                }
                else
                {
                    anchor.Y += barHeight;
                }

                shape.AddVertex(anchor, plusHeight, minusHeight);
            }

            // Without IsLooping, a negative height flips and grows upward from the baseline, and a
            // positive one hangs below it. With IsLooping, this is reversed.
            float top = baseline;
            if (valueAxis.IsLooping())
            {
                if (barHeight < 0f)
                {
                    barHeight = -barHeight;
                }
                else
                {
                    top -= barHeight;
                }
            }
            else if (barHeight < 0f)
            {
                barHeight = -barHeight;
                top -= barHeight;
            }

            // One extra pixel of height is added. The rectangle is clipped to the top of the area,
            // and to its bottom only once it overshoots by more than one pixel.
            System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, barWidth, barHeight + 1f);
            if (bounds.Y < area.Y)
            {
                bounds.Height -= area.Y - bounds.Y;
                bounds.Y = (float)area.Y;
            }
            if (bounds.Bottom > area.Bottom + 1)
            {
                bounds.Height -= bounds.Bottom - area.Bottom;
            }
            // Bars lying wholly outside the area horizontally are dropped, and partly outside ones
            // are trimmed.
            if (!(bounds.Right >= area.X) || !(bounds.Left <= area.Right))
            {
                continue;
            }
            if (bounds.X < area.X)
            {
                bounds.Width -= area.X - bounds.X;
                bounds.X = (float)area.X;
            }
            else if (bounds.Right > area.Right)
            {
                bounds.Width -= bounds.Right - area.Right;
            }
            // Bars whose clipped width falls below about a third of barWidth are dropped; for
            // example, a barWidth of 31 needs a width of at least 9.
            if (!(bounds.Width + 1f >= (barWidth - 1f) / 3f))
            {
                continue;
            }

            // FitShapeBounds is skipped for zero-height bars.
            if (!isZero)
            {
                FitShapeBounds(context, point, bounds, baseline, valueAxis, area);
            }

            // A zero value lying on the baseline counts as above unless the value axis IsLooping.
            bool isAbove;
            if (bounds.Y < baseline)
            {
                isAbove = true;
            }
            else if (value != 0d)
            {
                isAbove = false;
            }
            else
            {
                isAbove = !valueAxis.IsLooping();
            }

            // Callers read the item by position: series number, point index, RectangleF bounds,
            // category axis, and the above flag.
            object[] item = new object[5];
            item[0] = seriesNumber;
            item[1] = index;
            item[2] = bounds;
            item[3] = categoryAxis;
            item[4] = isAbove;
            result.Add(item);
        }

        return result;
    }

    /// <summary>
    /// RectangleF is a struct passed by value, so the width and height adjustments below change
    /// only this copy, which is what wng receives.
    /// </summary>
    private static void TrimCellBounds(RenderContext context, TextAutoFit autoFit, System.Drawing.RectangleF bounds)
    {
        autoFit.Painter().__n5feceb66ffc86f38d952786c(bounds);
        if (!autoFit.Layout().wnh())
        {
            return;
        }
        // The width loses half of that layout value only when it is wider than that half, and the
        // height is kept at 1 or more.
        if (bounds.Width > autoFit.Layout().__n6b86b273ff34fce19d6b804e() / 2f)
        {
            bounds.Width -= autoFit.Layout().__n6b86b273ff34fce19d6b804e() / 2f;
        }
        if (bounds.Height < 1f)
        {
            bounds.Height = 1f;
        }
        autoFit.Layout().wng(bounds);
    }
}
