/*
 * Lays out and paints the column bars of one data series inside a plot rectangle, then passes the
 * finished bar rectangles on for label placement. ComputeCellLayout finds each bar's horizontal
 * slot from the category's offset from the axis minimum, together with overlap and gap width. It
 * takes each bar's height from the value relative to the baseline A_4, clips the bar to the plot
 * area and paints it through DrawCellBox. It returns five-element object arrays that
 * DrawLayoutEntries unpacks in the same order and hands to PlaceLabel, so both sides must agree on
 * that layout. DrawCellFrame fills and outlines a text shape's rectangle.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LabelLayoutHelper
{
    private static ArrayList ComputeCellLayout(RenderContext A_0, DataSeries A_1, Rectangle A_2, float A_3, double A_4)
    {
        int num;

        // Defaults of 0% overlap and 150% gap width apply only when no series is found on this
        // series' axis.
        float num2 = 0f;
        float num3 = 1.5f;
        ChartModel v = A_1.GetChart();
        SeriesCollection lv = v.GetSeries();
        AxisKind managedItemType = A_1.GetAxisKind();
        // Overlap and gap width come from the first series on the same axis, so every series on
        // that axis is spaced alike.
        DataSeries firstSeries = v.GetSeries().FindFirst(managedItemType);
        if (firstSeries != null)
        {
            num2 = (float)firstSeries.GetOverlap() / 100f;
            num3 = (float)firstSeries.GetGapWidth() / 100f;
        }

        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        ArrayList arrayList;
        if (managedItemType == AxisKind.Primary)
        {
            categoryAxis = v.GetPrimaryCategoryAxis(); // X axis
            valueAxis = v.GetPrimaryValueAxis(); // Y axis
            num = lv.CountSeries(AxisKind.Primary);
            arrayList = LayoutEngine2.FlattenItems(v.GetSeries().GetPrimaryCategories(), A_1.GetChart().IsDate1904());
        }
        else
        {
            categoryAxis = v.GetSecondaryCategoryAxis(); // X axis
            valueAxis = v.GetSecondaryValueAxis(); // Y axis
            num = lv.CountSeries(AxisKind.Secondary);
            arrayList = LayoutEngine2.FlattenItems(v.GetSeries().GetSecondaryCategories(), A_1.GetChart().IsDate1904());
        }

        // On a log scale the axis limits and the baseline A_4 all move to log10, so the height
        // arithmetic below stays linear.
        double maximum = valueAxis.IsLogScale() ? MathUtil.SafeLog10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double minimum = valueAxis.IsLogScale() ? MathUtil.SafeLog10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        if (valueAxis.IsLogScale())
        {
            A_4 = MathUtil.SafeLog10(A_4);
        }

        ArrayList arrayList2 = new ArrayList();
        int num4 = arrayList.Count;
        AxisScale baseUnit = categoryAxis.GetBaseUnit();
        int num5 = (int)categoryAxis.GetMinimum();
        int num6 = (int)categoryAxis.GetMaximum();
        bool centered = categoryAxis.IsBetweenCategories() || v.CrossesBetweenCategories();
        int num12;
        if (centered)
        {
            num12 = DashPainter.CalculateDateDifference(baseUnit, num6, num5, A_1.GetChart().IsDate1904()) + 1;
        }
        else
        {
            num12 = DashPainter.CalculateDateDifference(baseUnit, num6, num5, A_1.GetChart().IsDate1904());
            if (num12 == 0)
            {
                num12 = 1;
            }
        }

        double unitWidth = (double)A_2.Width / (double)num12;
        for (int num7 = 0; num7 < num4; num7++)
        {
            DataPoint3 dataPoint = A_1.GetPoints().GetPoint(num7);
            // Bar width divides one unit by the series count less the overlaps, plus the gap. With
            // unitWidth 100, 2 series, overlap 0 and gap 1.5 this gives 100/3.5 ≈ 28.57, leaving a
            // 42.86 gap split in half on each side.
            float num8 = (float)(unitWidth / (num - num2 * (num - 1) + num3));
            float num9 = num8 * num2;
            float num10 = num8 * num3;
            // The category value is parsed as an integer, snapped to the start of its base-unit
            // period, then measured in units from the axis minimum.
            int num11 = int.Parse(arrayList[num7].ToString());
            num11 = DashPainter.GetPeriodStart(baseUnit, num11, A_1.GetChart().IsDate1904());
            int num13 = DashPainter.CalculateDateDifference(baseUnit, num11, num5, A_1.GetChart().IsDate1904());
            float num14 = (float)(unitWidth * num13);
            if (!centered)
            {
                num14 -= (float)(unitWidth / 2.0);
            }

            float num15;
            if (categoryAxis.IsReversed())
            {
                // On a reversed axis the slot is measured from the right edge, and the bar width
                // is subtracted so num15 is still the bar's left edge.
                num15 = A_2.X + A_2.Width - num14 - num10 / 2f - num8 - 1f;
            }
            else
            {
                num15 = A_2.X + num14 + num10 / 2f + 1f;
            }

            // Position among column series on this axis. If the series is not found, the method
            // returns the entries built so far, ending the whole layout.
            int intValue = lv.IndexOfSeries(A_1, managedItemType, new ElementKind2[]
            {
                ElementKind2.Column
            });
            if (intValue == -1)
            {
                return arrayList2;
            }

            int seriesIndex = A_1.GetIndex();
            if (categoryAxis.IsReversed())
            {
                // Each earlier series shifts the bar by its width minus the overlapped part.
                num15 -= intValue * (num8 - num9);
            }
            else
            {
                num15 += intValue * (num8 - num9);
            }

            // Empty points get neither a bar, an error bar nor a label entry.
            if (dataPoint == null || dataPoint.IsEmpty())
            {
                continue;
            }

            double value = dataPoint.GetValue();
            float height = (float)(A_4 - value) / (float)(maximum - minimum) * A_2.Height;
            bool zeroHeight = height == 0f;

            LabelPainter labelPainter = A_1.GetErrorBars();
            if (labelPainter != null && labelPainter.GetDirection() != ValueKind4.Hidden)
            {
                // The error bar is anchored at the bar's horizontal centre on the baseline, then
                // moved by the signed height to the value end.
                PointF point = new PointF(num15 + num8 / 2f, A_3);
                double plus = 0d;
                double minus = 0d;
                switch (labelPainter.GetValueType())
                {
                    case LabelPosition2.Custom:
                        // Custom plus and minus lists are indexed by point, and a missing entry
                        // counts as 0. Any value type not listed leaves both at 0.
                        plus = labelPainter.GetPlusValues().Count > num7 ? labelPainter.ParseValue(labelPainter.GetPlusValues()[num7]) : 0d;
                        minus = labelPainter.GetMinusValues().Count > num7 ? labelPainter.ParseValue(labelPainter.GetMinusValues()[num7]) : 0d;
                        break;
                    case LabelPosition2.Fixed:
                        plus = labelPainter.GetValue();
                        minus = plus;
                        break;
                    case LabelPosition2.Percentage:
                        plus = labelPainter.GetValue() * Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                }

                float plusLength = (float)plus / (float)(maximum - minimum) * A_2.Height;
                float minusLength = (float)minus / (float)(maximum - minimum) * A_2.Height;
                if (valueAxis.IsReversed())
                {
                    point.Y -= height;
                }
                else
                {
                    point.Y += height;
                }
                labelPainter.AddBar(point, plusLength, minusLength);
            }

            // From here on height is positive and top is the upper edge, whichever side of the
            // baseline the value lies on.
            float top = A_3;
            if (valueAxis.IsReversed())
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

            RectangleF rectangleF = new RectangleF(num15, top, num8, height + 1f);
            if (rectangleF.Y < A_2.Y)
            {
                rectangleF.Height -= A_2.Y - rectangleF.Y;
                rectangleF.Y = A_2.Y;
            }
            // The bottom may overrun the plot by up to one pixel before it is trimmed.
            if (rectangleF.Bottom > A_2.Bottom + 1)
            {
                rectangleF.Height -= rectangleF.Bottom - A_2.Bottom;
            }
            // Bars lying wholly outside the plot horizontally are dropped without drawing or a
            // label entry.
            if (!(rectangleF.Right >= A_2.X) || !(rectangleF.Left <= A_2.Right))
            {
                continue;
            }
            if (rectangleF.X < A_2.X)
            {
                rectangleF.Width -= A_2.X - rectangleF.X;
                rectangleF.X = A_2.X;
            }
            else if (rectangleF.Right > A_2.Right)
            {
                rectangleF.Width -= rectangleF.Right - A_2.Right;
            }
            // Bars clipped to under about a third of their width are skipped. With num8 28.57 the
            // width must reach about 8.19.
            if (!(rectangleF.Width + 1f >= (num8 - 1f) / 3f))
            {
                continue;
            }

            // Zero-height bars are not painted but still get a label entry.
            if (!zeroHeight)
            {
                DrawCellBox(A_0, dataPoint, rectangleF, v.GetPalette(A_1.GetPaletteIndex()).GetColor(seriesIndex), A_3, valueAxis);
            }

            bool above;
            // A bar rising above the baseline counts as above. A zero value falls back to the axis
            // direction.
            if (rectangleF.Y < A_3)
            {
                above = true;
            }
            else if (value != 0d)
            {
                above = false;
            }
            else
            {
                above = !valueAxis.IsReversed();
            }

            // The order here (series index, point index, rectangle, category axis, above flag) is
            // the order DrawLayoutEntries reads.
            object[] entry = new object[5];
            entry[0] = seriesIndex;
            entry[1] = num7;
            entry[2] = rectangleF;
            entry[3] = categoryAxis;
            entry[4] = above;
            arrayList2.Add(entry);
        }

        return arrayList2;
    }

    private static void DrawCellBox(RenderContext A_0, DataPoint3 A_1, RectangleF A_2, Color A_3, float A_4, ValueAxis A_5)
    {
        // Bounds are stored on the point only when it has a fill or a visible border, before X is
        // rounded below.
        if (A_1.GetFill().GetFillType() != 0 || A_1.GetBorder().IsVisible())
        {
            A_1.SetBounds(new RectangleF(A_2.X, A_2.Y, A_2.Width, A_2.Height));
        }
        // Narrow bars have X truncated to a whole pixel.
        if (A_2.Width < 10f)
        {
            A_2.X = (int)A_2.X;
        }

        // The series format's invert-if-negative setting applies unless the point fill overrides
        // it.
        bool flag = A_1.GetOwner().GetSeries().GetFormat().InvertIfNegative();
        if (!A_1.GetFill().InheritInvertIfNegative)
        {
            flag = A_1.GetFill().InvertIfNegative();
        }

        bool invert = false;
        // Inversion applies when the bar reaches more than 2 pixels past the baseline on the
        // negative side, which is below it on a normal axis and above it on a reversed one.
        if (A_2.Bottom - 2f > A_4 && flag && !A_5.IsReversed())
        {
            invert = true;
        }
        else if (A_2.Y + 2f < A_4 && flag && A_5.IsReversed())
        {
            invert = true;
        }

        if (A_1.GetFill().GetFillType() != 0)
        {
            using (Brush brush = BrushFactory.CreateBrush(A_1.GetFill(), A_2, invert))
            {
                A_2.Y -= 0.5f;
                A_0.FillRectangle(brush, A_2);
            }
        }

        // Width and height are reduced by half the border weight only when they exceed it, so they
        // never go negative.
        if (A_2.Width > A_1.GetBorder().GetWeight().GetValue() / 2d)
        {
            A_2.Width -= (float)(A_1.GetBorder().GetWeight().GetValue() / 2d);
        }
        if (A_2.Height > A_1.GetBorder().GetWeight().GetValue() / 2d)
        {
            A_2.Height -= (float)A_1.GetBorder().GetWeight().GetValue() / 2f;
        }
        StrokeDrawer.DrawRectangle(A_0, A_2, A_1.GetBorder());
        // True when the bar ends just above the baseline. The shadow then gets no bottom edge.
        bool flag2 = A_2.Bottom - 2f < A_4;

        if (!A_1.HasShadow())
        {
            return;
        }
        // No shadow is drawn when there is neither a fill nor a border line style.
        if (A_1.GetFill().GetFillType() == 0 && A_1.GetBorder().GetLineStyle() == 0)
        {
            return;
        }

        using (Pen pen = new Pen(Color.Black, 2f))
        {
            int num12 = 2;
            int num16 = 1;
            using (GraphicsPath graphicsPath = new GraphicsPath())
            {
                graphicsPath.AddLine(A_2.Right + num16, A_2.Y + num12, A_2.Right + num16, A_2.Bottom + num16);
                if (!flag2)
                {
                    graphicsPath.AddLine(A_2.X + num12, A_2.Bottom + num16, A_2.Right + num16, A_2.Bottom + num16);
                }
                A_0.DrawPath(pen, graphicsPath);
            }
        }
    }

    /// <summary>
    /// The background is filled first. The border follows only when visible, with width reduced by
    /// half its weight and height kept at least 1.
    /// </summary>
    private static void DrawCellFrame(RenderContext A_0, TextShape A_1, RectangleF A_2)
    {
        if (A_1.GetContentRenderer().GetFillType() != 0)
        {
            using (Brush brush = BrushFactory.CreateBrush(A_1.GetContentRenderer(), A_2))
            {
                A_0.FillRectangle(brush, A_2);
            }
        }

        if (!A_1.GetFrameRenderer().IsVisible())
        {
            return;
        }
        if (A_2.Width > A_1.GetFrameRenderer().GetWeight().GetValue() / 2d)
        {
            A_2.Width -= (float)A_1.GetFrameRenderer().GetWeight().GetValue() / 2f;
        }
        if (A_2.Height < 1f)
        {
            A_2.Height = 1f;
        }
        StrokeDrawer.DrawRectangle(A_0, A_2, A_1.GetFrameRenderer());
    }

    internal static void DrawLayoutEntries(RenderContext A_0, ChartModel A_1, ArrayList A_2)
    {
        for (int i = 0; i < A_2.Count; i++)
        {
            object[] entry = (object[])A_2[i];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            RectangleF bounds = (RectangleF)entry[2];
            ValueAxis axis = (ValueAxis)entry[3];
            bool above = (bool)entry[4];
            // The label size is the chart scale times MathUtil.ScaleFactor, truncated to an int,
            // and it is the same for every entry.
            int size = (int)(A_1.GetScale() * MathUtil.ScaleFactor);
            PlaceLabel(A_0, axis, seriesIndex, pointIndex, bounds, above, size);
        }
    }
}
