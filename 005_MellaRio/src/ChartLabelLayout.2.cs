/*
 * Lays out and draws the data labels of a pie-style chart. RenderSeriesLabels takes the chart's
 * first series and gives every point a fill colour. It builds each label's text with
 * BuildLabelText from the point's share of the absolute total, shrinks the plot rectangle with
 * ApplyPerspective and passes everything to a PieLayout. ComputeLabelArea first places labels with
 * LayoutLabelRects, which stores each label's rectangle in its avap field. MeasureOverflow and
 * GrowToInclude then read those stored rectangles, so placement must run before measuring.
 * ApplyMarginInset applies fixed and size-proportional insets, and only to Pie and Doughnut
 * charts.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial struct ChartLabelLayout
{
    /// <summary>
    /// Works on the series at index 0 of owv() only; any other series there is ignored by this
    /// method.
    /// </summary>
    internal static void RenderSeriesLabels(RenderContext2 context, ChartModel chartModel)
    {
        DataSeries worksheetChart = (DataSeries)chartModel.alfb().owv()[0];
        DataPointCollection series = worksheetChart.agxm();

        Color[] fillColores = new Color[series.Count];
        // anab is asked for exactly series.Count colours, so pointColors lines up index by index
        // with the points.
        Color[] pointColors = chartModel.alfk().rxw().anab(chartModel.__n785f3ec7eb32f30b90cd0fcf(), series.Count);
        for (int i = 0; i < series.Count; i++)
        {
            DataPoint2 ser = series.GetPoint(i);
            // With the series flag set, each point gets its own colour from pointColors; otherwise
            // every point gets the series colour from agxj(). fillColores then reads back whatever
            // was just assigned.
            if (worksheetChart.__nb17ef6d19c7a5b1ee83b907c())
            {
                ser.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(pointColors[i]);
            }
            else
            {
                ser.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(worksheetChart.agxj().__n6b86b273ff34fce19d6b804e());
            }
            fillColores[i] = ser.__nd4735e3a265e16eee03f5971().__n6b86b273ff34fce19d6b804e();
        }

        // The raw signed values go to PieLayout, while the label ratios below are divided by a
        // total of absolute values.
        double[] numArray = new double[series.Count];
        for (int i = 0; i < series.Count; i++)
        {
            DataPoint2 ser = series.GetPoint(i);
            numArray[i] = (double)ser.__n8527a891e224136950ff32ca();
        }

        string[] parentNodes = new string[series.Count];
        double sum = 0;
        // For example, values 3, -1 and 4 give sum 8, so the -1 point is labelled with ratio
        // -0.125.
        for (int j = 0; j < series.Count; j++)
        {
            sum += Math.Abs(series.__n5feceb66ffc86f38d952786c(j).__n8527a891e224136950ff32ca());
        }

        // An empty or all-zero series returns here before any label text is built or anything is
        // drawn, so the division below never sees zero.
        if (sum == 0)
        {
            return;
        }

        for (int i = 0; i < series.Count; i++)
        {
            DataPoint2 ser = series.GetPoint(i);
            double value = ser.__n8527a891e224136950ff32ca();
            parentNodes[i] = BuildLabelText(worksheetChart, i, value / sum);
        }

        Rectangle rectangle = chartModel.alfc().hkh;
        // ApplyPerspective both shrinks the rectangle and stores a stretch value on chartModel
        // through alew.
        ApplyPerspective(ref rectangle, chartModel);

        // The layout is disposed when the using block ends. rwt, rws and the last call run in this
        // order on the same instance.
        using (PieLayout dsd = new PieLayout(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, numArray, fillColores, chartModel.alft(), parentNodes, series))
        {
            dsd.rwt(worksheetChart);
            dsd.rws(context);
            dsd.__nd4735e3a265e16eee03f5971(context);
        }
    }

    /// <summary>
    /// Joins up to four parts in a fixed order: series name, category text, value and percentage. A
    /// part is skipped when its flag is off, and the separator is added only when text is already
    /// present. If the series name is empty, no separator comes before the category.
    /// </summary>
    private static string BuildLabelText(DataSeries chart, int index, double ratio)
    {
        ChartModel worksheet = chart.agxe();
        DataPoint2 ser = chart.agxm().GetPoint(index);

        ArrayList points = worksheet.alfb().owm();

        AxisScale seriesDataPoint = worksheet.__n3fdba35f04dc8c462986c992();
        SliceLabel fontData = ser.arsm();
        bool isNumberFormat = fontData.__n8527a891e224136950ff32ca();
        bool isPercentFormat = fontData.__n3fdba35f04dc8c462986c992();

        // The same flag that enables the percentage part also empties numberFormat, so the
        // category and value are then formatted with an empty format string.
        string numberFormat = fontData.__n4e07408562bedb8b60ce05c1() ? "" : fontData.__n6b51d431df5d7f141cbececc();
        // The percentage uses the label's format string, or a fixed fallback when that string is
        // empty.
        string precentFormat = fontData.__n6b51d431df5d7f141cbececc() == ""
            ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)
            : fontData.__n6b51d431df5d7f141cbececc();
        string seriesName = chart.__n19581e27de7ced00ff1ce50b();

        string nameFormat = string.Empty;
        // The category text stays empty when index is past the end of arui.
        if (index < seriesDataPoint.arui.Count)
        {
            nameFormat = CellRenderer3.FormatValue(worksheet.__n3d914f9348c9cc0ff8a79716(), seriesDataPoint.arui[index], numberFormat, isNumberFormat);
        }

        // With isPercentFormat set, the category text is rebuilt from the format and flag of the
        // LabelItem at the same index. An index outside points gives an empty format and a false
        // flag.
        if (isPercentFormat)
        {
            bool inRange = index >= 0 && index < points.Count;
            string itemFormat = inRange ? ((LabelItem)points[index]).__nd4735e3a265e16eee03f5971() : "";
            bool itemFlag = inRange && ((LabelItem)points[index]).__n6b86b273ff34fce19d6b804e();
            nameFormat = string.Empty;
            if (index >= 0 && index < seriesDataPoint.arui.Count)
            {
                nameFormat = CellRenderer3.FormatValue(worksheet.__n3d914f9348c9cc0ff8a79716(), seriesDataPoint.arui[index], itemFormat, itemFlag);
            }
        }

        string valueFormat = CellRenderer3.FormatValue(worksheet.__n3d914f9348c9cc0ff8a79716(), ser.__n8527a891e224136950ff32ca(), numberFormat, isNumberFormat);
        // In the same case the value is formatted with the point's own format and flag instead of
        // the label's.
        if (isPercentFormat)
        {
            valueFormat = CellRenderer3.FormatValue(worksheet.__n3d914f9348c9cc0ff8a79716(), ser.__n8527a891e224136950ff32ca(), ser.__n4523540f1504cd17100c4835(), ser.__n4ec9599fc203d176a301536c());
        }

        string persent = CellRenderer3.FormatValue(worksheet.__n3d914f9348c9cc0ff8a79716(), ratio, precentFormat, isNumberFormat);
        string separator = CellRenderer3.FormatEnumValue(fontData.__n2c624232cdd221771294dfbb());

        fontData.avax().__n4ec9599fc203d176a301536c();
        fontData.__n19581e27de7ced00ff1ce50b();
        fontData.__n4a44dc15364204a80fe80e90();
        fontData.__n9400f1b21cb527d7fa3d3eab();

        string nodeName = string.Empty;
        if (fontData.__nef2d127de37b942baad06145())
        {
            nodeName += seriesName;
        }
        if (fontData.__n6b86b273ff34fce19d6b804e())
        {
            if (nodeName != "")
                nodeName += separator;
            nodeName += nameFormat;
        }
        if (fontData.__nf5ca38f748a1d6eaf726b8a4())
        {
            if (nodeName != "")
                nodeName += separator;
            nodeName += valueFormat;
        }
        if (fontData.__n4e07408562bedb8b60ce05c1())
        {
            if (nodeName != "")
                nodeName += separator;
            nodeName += persent;
        }

        return nodeName;
    }

    /// <summary>
    /// Returns the pie body rectangle after room is left for the labels. If the alfc() flag is off,
    /// the input rectangle comes back unchanged. Otherwise the overflow on each axis is capped at
    /// 30% and removed from both sides. For example, width 400 with overflow 150 is capped to 120,
    /// giving X+120 and width 160.
    /// </summary>
    internal static Rectangle ComputeLabelArea(RenderContext2 context, DataSeries chart, Rectangle rectangle, double[] numArray, Color[] fillColores, string[] parentNodes)
    {
        SizeF maxSize;
        Rectangle labelArea;
        ChartModel workSheet = chart.agxe();
        DataPointCollection series = chart.agxm();
        using (PieLayout layoutStyle = new PieLayout(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, numArray, fillColores, workSheet.alft(), parentNodes, series))
        {
            layoutStyle.rwt(chart);
            labelArea = rectangle;
            // The returned list is discarded; what matters is that each label's avap is set before
            // MeasureOverflow reads it.
            LayoutLabelRects(context, layoutStyle);
            if (chart.agxe().alfc().__n19581e27de7ced00ff1ce50b())
            {
                maxSize = MeasureOverflow(rectangle, chart);
                if (maxSize.Width > rectangle.Width * .3f)
                {
                    maxSize.Width = rectangle.Width * .3f;
                }
                if (maxSize.Height > rectangle.Height * .3f)
                {
                    maxSize.Height = rectangle.Height * .3f;
                }
                labelArea.X = rectangle.X + (int)maxSize.Width;
                labelArea.Width = rectangle.Width - 2 * (int)maxSize.Width;
                labelArea.Y = rectangle.Y + (int)maxSize.Height;
                labelArea.Height = rectangle.Height - 2 * (int)maxSize.Height;
                ApplyPerspective(ref labelArea, workSheet);
            }
        }
        return labelArea;
    }

    /// <summary>
    /// Places one rectangle per slice whose auyo() is non-empty, anchored at a point and angle
    /// returned by the slice. Skipped slices leave their label's avap as it was.
    /// </summary>
    private static ArrayList LayoutLabelRects(RenderContext2 book, PieLayout layoutStyle)
    {
        ChartModel chartModel = layoutStyle.rwu().Sheet();
        // num totals the signed values from rws(), while each ratio uses an absolute value. A zero
        // total falls back to ratio 0.01.
        double num = 0.0;
        double[] numArray = layoutStyle.rws();
        for (int j = 0; j < numArray.Length; j++)
        {
            double value = numArray[j];
            num += value;
        }

        ArrayList arrayList = new ArrayList();
        PieSlice[] slices = layoutStyle.rwr();
        for (int k = 0; k < slices.Length; k++)
        {
            PieSlice slice = slices[k];
            if (slice == null || slice.auyo().Length < 1)
            {
                continue;
            }

            DataPoint2 ser = slice.auza();
            DataSeries chart = ser.arsi().Chart();
            SliceLabel fontData = ser.arsm();

            double ratio;
            if (num != 0)
            {
                ratio = Math.Abs(ser.__n8527a891e224136950ff32ca()) / num;
            }
            else
            {
                ratio = 0.01;
            }

            float width;
            // The label width limit is 17.5% or 20% of the chart value, depending on the flag. The
            // height limit is the full second value.
            if (fontData.avax().hkx().agyw())
            {
                width = chartModel.__nd4735e3a265e16eee03f5971() * .175f;
            }
            else
            {
                width = chartModel.__nd4735e3a265e16eee03f5971() * .2f;
            }
            float height = chartModel.__n4e07408562bedb8b60ce05c1();

            SizeF size = PieLabelLayout.MeasureText(book, chartModel.alfb(), chart.agxx(), ser.__n4b227777d4dd1fc61c6f884f(), ratio, width, height, 0d);

            PointF center;
            float angle;
            switch (fontData.__n7902699be42c8a8e46fbbb45())
            {
                // Center anchors at fraction 0.25 and centres the label box on that point.
                case LabelPosition.Center:
                    center = slice.__n5feceb66ffc86f38d952786c(0.25f, out angle);
                    center.X -= size.Width / 2f;
                    center.Y -= size.Height / 2f;
                    break;
                // InsideBase shifts the box by its size times cos and sin of the angle. At angle 0
                // X moves left by the full width; at 90 Y moves up by the full height.
                case LabelPosition.InsideBase:
                    {
                        center = slice.__n5feceb66ffc86f38d952786c(0.5f, out angle);
                        double radius = angle * Math.PI / 180;
                        if (angle > 270 || angle < 90)
                        {
                            center.X = center.X - (float)(size.Width * Math.Cos(radius));
                        }
                        if (angle > 0 && angle < 180)
                        {
                            center.Y = center.Y - (float)(size.Height * Math.Sin(radius));
                        }
                    }
                    break;
                // InsideEnd and every other position ramp X between angles. At 90 the shift is
                // 22.5*w/45, half the width; from 112.5 to 247.5 it is the full width.
                case LabelPosition.InsideEnd:
                default:
                    center = slice.__n5feceb66ffc86f38d952786c(0.5f, out angle);
                    if (angle > 67.5 && angle < 112.5)
                    {
                        center.X = (float)(center.X - (angle - 67.5) * size.Width / 45);
                    }
                    else if (angle >= 112.5 && angle <= 247.5)
                    {
                        center.X = center.X - size.Width;
                    }
                    else if (angle > 247.5 && angle < 292.5)
                    {
                        center.X = (float)(center.X - size.Width + (angle - 247.5) * size.Width / 45);
                    }

                    // Vertically, angles 0 to 180 push the box down by slice.auyw(). At 180 the
                    // box moves up by half its height, and the shift reaches the full height at
                    // 225. Angles outside 0 to 360 leave Y unchanged.
                    if (angle >= 0 && angle <= 180)
                    {
                        center.Y += slice.auyw();
                    }
                    else if (angle > 180 && angle < 225)
                    {
                        center.Y = (float)(center.Y - (angle - 135) * size.Height / 90);
                    }
                    else if (angle >= 225 && angle <= 315)
                    {
                        center.Y = center.Y - size.Height;
                    }
                    else if (angle > 315 && angle <= 360)
                    {
                        center.Y = (float)(center.Y - size.Height + (angle - 315) * size.Height / 90);
                    }
                    break;
            }

            RectangleF rect = new RectangleF(center, size);
            // The stored copy in avap is what MeasureOverflow reads later.
            fontData.avap = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
            arrayList.Add(rect);
        }
        return arrayList;
    }

    private static SizeF MeasureOverflow(Rectangle rect, DataSeries chart)
    {
        return MeasureOverflow(ShapeGeometry2.ToRectangleF(rect), chart);
    }

    /// <summary>
    /// Counts only labels at the zero position, BestFit or OutsideEnd. Each axis keeps the largest
    /// single-side overflow, not a sum.
    /// </summary>
    private static SizeF MeasureOverflow(RectangleF rect, DataSeries chart)
    {
        SizeF minSize = new SizeF(0, 0);
        for (int i = 0; i < chart.agxm().Count; i++)
        {
            DataPoint2 ser = chart.agxm().GetPoint(i);
            SliceLabel fontData = ser.arsm();
            LabelPosition position = fontData.__n7902699be42c8a8e46fbbb45();
            if (position != 0 && position != LabelPosition.BestFit && position != LabelPosition.OutsideEnd)
                continue;
            GrowToInclude(rect, fontData.avap, ref minSize);
        }
        return minSize;
    }

    /// <summary>
    /// For example, recFrom spanning 10 to 110 and recTo spanning 0 to 130 give dx1 10 and dx2 20,
    /// so Width becomes 20. Empty rectangles are ignored, and existing larger values in minSize are
    /// kept.
    /// </summary>
    private static void GrowToInclude(RectangleF recFrom, RectangleF recTo, ref SizeF minSize)
    {
        if (recTo.IsEmpty)
        {
            return;
        }

        if (recTo.Left < recFrom.Left)
        {
            float dx1 = recFrom.Left - recTo.Left;
            if (dx1 > minSize.Width)
            {
                minSize.Width = dx1;
            }
        }

        if (recTo.Right > recFrom.Right)
        {
            float dx2 = recTo.Right - recFrom.Right;
            if (dx2 > minSize.Width)
            {
                minSize.Width = dx2;
            }
        }

        if (recTo.Top < recFrom.Top)
        {
            float dy1 = recFrom.Top - recTo.Top;
            if (dy1 > minSize.Height)
            {
                minSize.Height = dy1;
            }
        }

        if (recTo.Bottom > recFrom.Bottom)
        {
            float dy2 = recTo.Bottom - recFrom.Bottom;
            if (dy2 > minSize.Height)
            {
                minSize.Height = dy2;
            }
        }
    }

    /// <summary>
    /// Does nothing for a non-positive size, for chart types other than Pie and Doughnut, or when
    /// the alfc() flag is false. Otherwise it insets 4 pixels per side.
    /// </summary>
    internal static void ApplyMarginInset(ChartModel worksheet, ref Rectangle rect, DataSeries series)
    {
        if (rect.Width <= 0 || rect.Height <= 0)
        {
            return;
        }

        TokenKind direction = worksheet.__n6b51d431df5d7f141cbececc();
        if (direction != TokenKind.Pie && direction != TokenKind.Doughnut)
        {
            return;
        }

        if (!worksheet.alfc().__n4fc82b26aecb47d2868c4efb())
        {
            return;
        }

        int growValue = 4;
        rect.X += growValue;
        rect.Y += growValue;
        rect.Width -= 2 * growValue;
        rect.Height -= 2 * growValue;

        if (!series.agyj())
        {
            return;
        }

        LabelPosition position = series.agxf().__n7902699be42c8a8e46fbbb45();
        // For BestFit or the zero position it adds 6% of each chart value, rounded up. A value of
        // 250 gives 15 pixels per side.
        if (position == LabelPosition.BestFit || position == 0)
        {
            int dxLabels = ShapeGeometry2.CeilingToInt(worksheet.__nd4735e3a265e16eee03f5971() / 100f * 6f);
            int dyLabels = ShapeGeometry2.CeilingToInt(worksheet.__n4e07408562bedb8b60ce05c1() / 100f * 6f);
            rect.X += dxLabels;
            rect.Y += dyLabels;
            rect.Width -= 2 * dxLabels;
            rect.Height -= 2 * dyLabels;
        }
    }

    private static void ApplyPerspective(ref Rectangle rect, ChartModel worksheet)
    {
        double x, y, angle, ww, stretchH;

        // A first inset of 3/400 per side, rounded up: width 400 loses 3 pixels on each side.
        int horzOffset = ShapeGeometry2.CeilingToInt(rect.Width / 400f * 3f);
        int vertOffset = ShapeGeometry2.CeilingToInt(rect.Height / 400f * 3f);
        rect.X += horzOffset;
        rect.Y += vertOffset;
        rect.Width -= 2 * horzOffset;
        rect.Height -= 2 * vertOffset;

        double depthFactor = 0.14285714285714285 / Math.Cos(0.17453292519943295);
        angle = worksheet.__n6208ef0f7750c111548cf90b() * Math.PI / 180;
        // Projected height is width times (sin(angle) + depthFactor * depth / 100 * cos(angle)).
        // The angle comes from __n6208ef0f7750c111548cf90b in degrees and the depth from
        // __n35135aaa6cc23891b40cb3f3 as a percentage. x is the width that would give the current
        // height.
        y = rect.Width * (Math.Sin(angle) + depthFactor * worksheet.__n35135aaa6cc23891b40cb3f3() / 100 * Math.Cos(angle));
        x = rect.Height / (Math.Sin(angle) + depthFactor * worksheet.__n35135aaa6cc23891b40cb3f3() / 100 * Math.Cos(angle));
        // If the projected height fits, the height shrinks and is centred vertically; otherwise
        // the width shrinks and is centred horizontally. At angle 90, cos is practically zero, so
        // a rectangle wider than it is tall becomes square.
        if (y <= rect.Height)
        {
            rect.Y = ShapeGeometry2.RoundToInt(rect.Y + rect.Height / 2f - y / 2);
            rect.Height = ShapeGeometry2.RoundToInt(y);
        }
        else
        {
            rect.X = ShapeGeometry2.RoundToInt(rect.X + rect.Width / 2f - x / 2);
            rect.Width = ShapeGeometry2.RoundToInt(x);
        }
        // The depth term for the final width, divided by the final height, is stored on the
        // worksheet as the stretch value.
        ww = rect.Width * depthFactor * worksheet.__n35135aaa6cc23891b40cb3f3() / 100 * Math.Cos(angle);
        stretchH = ww / rect.Height;
        worksheet.alew((float)stretchH);
    }
}
