internal partial class LabelLayout
{
    /// <summary>
    /// Returns one object array per visible column of this series: each column's rectangle is
    /// computed from slot, overlap and gap widths, clipped to bounds, and framed unless its height
    /// is zero. A date category axis goes to CollectLabelPositions instead, and a series not found
    /// among column series yields an empty list.
    /// </summary>
    internal static System.Collections.ArrayList ArrangeRows(RenderContext5 context, DataSeries dataSeries, System.Drawing.Rectangle bounds, float baseline, double originValue, int categoryCount)
    {
        System.Collections.ArrayList arraylist = new System.Collections.ArrayList();
        ChartData range = dataSeries.GetChartData();
        AxisScaler categorys = range.GetAxisScaler();
        SeriesKind ctype = dataSeries.GetSeriesKind();
        AxisRange limit1;
        AxisRange limit2;
        int seriesCount;
        // Series of kind Unspecified1 use the primary axes and any other kind uses the secondary
        // pair; seriesCount counts only series of the matching kind, so each group divides its
        // slots among its own members.
        if (ctype == SeriesKind.Unspecified1)
        {
            limit1 = range.GetPrimaryCategoryAxis();
            limit2 = range.GetPrimaryValueAxis();
            seriesCount = categorys.CountSeries(SeriesKind.Unspecified1);
        }
        else
        {
            limit1 = range.GetSecondaryCategoryAxis();
            limit2 = range.GetSecondaryValueAxis();
            seriesCount = categorys.CountSeries(SeriesKind.Unspecified2);
        }
        if (limit1.GetAxisType() == CategoryAxisType.Date)
        {
            return CollectLabelPositions(context, dataSeries, bounds, baseline, originValue);
        }
        // On a logarithmic value axis the range ends and the origin go through ToLog10, so the
        // height scale below works in log units.
        double maxValue = limit2.IsLogarithmic() ? ShapeLayoutHelper.ToLog10(limit2.GetMaximum()) : limit2.GetMaximum();
        double minValue = limit2.IsLogarithmic() ? ShapeLayoutHelper.ToLog10(limit2.GetMinimum()) : limit2.GetMinimum();
        if (limit2.IsLogarithmic())
        {
            originValue = ShapeLayoutHelper.ToLog10(originValue);
        }
        // With no first series of this kind, overlap is 0 and the gap is 1.5 column widths;
        // otherwise both come from that series as percentages divided by 100.
        float overlap = 0f;
        float gapWidth = 1.5f;
        DataSeries firstSeries = range.GetAxisScaler().GetFirstSeries(ctype);
        if (firstSeries != null)
        {
            overlap = firstSeries.GetOverlap() / 100f;
            gapWidth = firstSeries.GetGapWidth() / 100f;
        }
        int slotCount;
        // Each category gets a full slot when the axis crosses between categories or the chart has
        // column series; otherwise points sit on slot edges, so one fewer slot is used, kept at
        // least 1 to avoid dividing by zero. Example: 5 categories on edges give 4 slots, and a
        // width of 400 gives slotWidth 100.
        if (limit1.CrossesBetweenCategories() || range.HasColumnSeries())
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
        double slotWidth = (double)bounds.Width / (double)slotCount;
        AxisKind[] valueFlags = new AxisKind[1];
        valueFlags[0] = AxisKind.Column;
        // A result of -1 means the series is not a column series of this kind.
        int seriesIndex = categorys.IndexOfSeries(dataSeries, ctype, valueFlags);
        if (seriesIndex == -1)
        {
            return arraylist;
        }
        int colorIndex = dataSeries.GetIndex();
        BeamGroup datas = dataSeries.GetPoints();
        for (int i = 0; i < datas.Count; i++)
        {
            DataPoint2 series = datas.GetPoint(i);
            // A slot holds seriesCount columns, overlapping by the overlap fraction, plus one gap.
            // Example: slotWidth 100, 2 series, overlap 0 and gap 1.5 give colWidth 100/3.5 ≈
            // 28.57 and gapSpace ≈ 42.86; the second series at i = 0 starts at 21.43 + 28.57 = 50.
            float colWidth = (float)slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
            float overlapWidth = colWidth * overlap;
            float gapSpace = colWidth * gapWidth;
            float offset = seriesIndex * (colWidth - overlapWidth);
            float nextX = (float)slotWidth * i + gapSpace / 2f + offset;
            // Points on slot edges are shifted back half a slot, matching the reduced slot count.
            if (!limit1.CrossesBetweenCategories() && !range.HasColumnSeries())
            {
                nextX -= (float)(slotWidth / 2d);
            }
            // A reversed category axis mirrors x inside bounds; subtracting colWidth keeps nextX
            // as the left edge.
            if (limit1.IsReversed())
            {
                nextX = bounds.X + bounds.Width - nextX - colWidth;
            }
            else
            {
                nextX = bounds.X + nextX;
            }
            // Null or empty points add no entry, but later entries keep their own point index i.
            if (series == null || series.IsEmpty())
            {
                continue;
            }
            double value = series.GetValue();
            // Height is signed, positive when the value is below the origin. Example: origin 0,
            // value 25, range 0..100 and a bounds height of 200 give -50.
            float height = (float)(originValue - value) / (float)(maxValue - minValue) * bounds.Height;
            // Zero height is recorded before the sign is normalized; such columns get no frame but
            // still get an entry.
            bool flag = height == 0f;
            ValueSeries pies = dataSeries.GetErrorBars();
            System.Drawing.PointF anchor = new System.Drawing.PointF(nextX + colWidth / 2f, baseline);
            double plusValue = 0.0;
            double minusValue = 0.0;
            float plusHeight = 0f;
            float minusHeight = 0f;
            if (pies != null)
            {
                // Option0 reads per-point plus and minus values, using 0 past the end of either
                // list, and a conversion failure is logged and leaves temp unchanged. Option1 uses
                // one amount for both; Option2 takes that amount as a percent of |value|, so 10
                // and -40 give 4.
                switch (pies.GetValueType())
                {
                    case Layout.Option0:
                    {
                        double temp = 0.0;
                        try
                        {
                            temp = pies.GetPlusValues().Count <= i ? 0.0 : System.Convert.ToDouble(pies.GetPlusValues()[i]);
                        }
                        catch (System.Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        plusValue = temp;
                        try
                        {
                            temp = pies.GetMinusValues().Count <= i ? 0.0 : System.Convert.ToDouble(pies.GetMinusValues()[i]);
                        }
                        catch (System.Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        minusValue = temp;
                        break;
                    }
                    case Layout.Option1:
                        plusValue = pies.GetAmount();
                        minusValue = plusValue;
                        break;
                    case Layout.Option2:
                        plusValue = pies.GetAmount() * System.Math.Abs(value) / 100.0;
                        minusValue = plusValue;
                        break;
                }
                // Error extents use the same pixels-per-unit as column heights, anchored at the
                // column end, which lies above or below the baseline by the value axis direction.
                plusHeight = (float)plusValue / (float)(maxValue - minValue) * bounds.Height;
                minusHeight = (float)minusValue / (float)(maxValue - minValue) * bounds.Height;
                if (limit2.IsReversed())
                {
                    anchor.Y -= height;
                }
                else
                {
                    anchor.Y += height;
                }
                pies.SetExtent(anchor, plusHeight, minusHeight);
            }
            // Height is made positive and top becomes the upper edge: unreversed, a negative
            // height grows upward from the baseline; reversed, a positive one does.
            float top = baseline;
            if (limit2.IsReversed())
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
            System.Drawing.RectangleF seriesSpace = new System.Drawing.RectangleF(nextX, top, colWidth, (float)height + 1f);
            // Clip vertically to bounds; the bottom may overhang by one pixel before it is
            // trimmed.
            if (seriesSpace.Y < bounds.Y)
            {
                seriesSpace.Height -= bounds.Y - seriesSpace.Y;
                seriesSpace.Y = (float)bounds.Y;
            }
            if (seriesSpace.Bottom > bounds.Bottom + 1)
            {
                seriesSpace.Height -= seriesSpace.Bottom - bounds.Bottom;
            }
            // Columns entirely outside the bounds horizontally are dropped; those partly outside
            // are trimmed on the overflowing side.
            if (seriesSpace.Right < bounds.X || seriesSpace.Left > bounds.Right)
            {
                continue;
            }
            if (seriesSpace.X < bounds.X)
            {
                seriesSpace.Width -= bounds.X - seriesSpace.X;
                seriesSpace.X = (float)bounds.X;
            }
            else if (seriesSpace.Right > bounds.Right)
            {
                seriesSpace.Width -= seriesSpace.Right - bounds.Right;
            }
            // Slivers are dropped. Example: colWidth 28.57 gives a threshold of 27.57 / 3 ≈ 9.19,
            // so visible widths under about 8.19 are skipped.
            if (seriesSpace.Width + 1f < (colWidth - 1f) / 3f)
            {
                continue;
            }
            if (!flag)
            {
                DrawLeaderFrame(context, series, seriesSpace, range.GetPalette(dataSeries.GetOverlap()).GetColor(colorIndex), baseline, limit2);
            }
            object[] array2 = new object[5];
            bool flag2;
            // True when the column's top lies above the baseline; a zero value counts as above
            // unless the value axis is reversed.
            if (seriesSpace.Y < baseline)
            {
                flag2 = true;
            }
            else if (value == 0.0)
            {
                flag2 = !limit2.IsReversed();
            }
            else
            {
                flag2 = false;
            }
            // Entry layout: series index, point index, clipped rectangle, category axis, and the
            // above-baseline flag.
            array2[0] = colorIndex;
            array2[1] = i;
            array2[2] = seriesSpace;
            array2[3] = limit1;
            array2[4] = flag2;
            arraylist.Add(array2);
        }
        return arraylist;
    }
}
