/*
 * Sizes and lays out a pie chart's plot area and its data labels. DrawSeries colours the first
 * series' points, builds each label's text from the values and their share of the absolute total,
 * and then hands a perspective-adjusted rectangle to a disposable PieLayout. ComputeLabelBounds
 * places every label through LayoutLabels, which stores each label's rectangle on its
 * DocumentRenderer. It can then shrink the plot rectangle by how far those stored rectangles spill
 * outside it. InsetByMargin is a separate fixed inset for the two 3D pie kinds.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieLabelLayout
{
    /// <summary>
    /// Insets rect in place and leaves it unchanged on early exit. For example, 200x100 at (0,0)
    /// becomes 192x92 at (4,4). If the label position is Custom or Default, a further 6% of two
    /// plot-area values is taken from each side. A value of 300 gives 18 before MathHelper.aevn is
    /// applied.
    /// </summary>
    internal static void InsetByMargin(PlotArea2 plotArea, ref Rectangle rect, Series2 series)
    {
        if (rect.Width <= 0 || rect.Height <= 0)
        {
            return;
        }
        if (plotArea.__n6b51d431df5d7f141cbececc() != TokenKind.Pie3D && plotArea.__n6b51d431df5d7f141cbececc() != TokenKind.Pie3DExploded)
        {
            return;
        }
        if (!plotArea.aleh().__n4fc82b26aecb47d2868c4efb())
        {
            return;
        }

        int margin = 4;
        rect.X += margin;
        rect.Y += margin;
        rect.Width -= 2 * margin;
        rect.Height -= 2 * margin;

        if (!series.agxo())
        {
            return;
        }
        if (series.agwk().GetState() == LabelPosition2.Custom || series.agwk().GetState() == LabelPosition2.Default)
        {
            int marginX = MathHelper.aevn(plotArea.__nd4735e3a265e16eee03f5971() / 100f * 6f);
            int marginY = MathHelper.aevn(plotArea.__n4e07408562bedb8b60ce05c1() / 100f * 6f);
            rect.X += marginX;
            rect.Y += marginY;
            rect.Width -= 2 * marginX;
            rect.Height -= 2 * marginY;
        }
    }

    /// <summary>
    /// First trims 3/400 of each side from each edge; width 400 gives 3. It then fits a box whose
    /// height-to-width ratio is sin(e) plus a depth term times cos(e), where e is an angle read in
    /// degrees.
    /// </summary>
    private static void AdjustForPerspective(ref Rectangle rect, PlotArea2 plotArea)
    {
        int insetX = MathHelper.aevn(rect.Width / 400f * 3f);
        int insetY = MathHelper.aevn(rect.Height / 400f * 3f);
        rect.X += insetX;
        rect.Y += insetY;
        rect.Width -= 2 * insetX;
        rect.Height -= 2 * insetY;

        double depthFactor = 0.14285714285714285 / Math.Cos(0.17453292519943295);
        double elevation = plotArea.__n6208ef0f7750c111548cf90b() * Math.PI / 180d;
        // The two candidates are complementary: fittedHeight keeps the current width, and
        // fittedWidth keeps the current height.
        double fittedHeight = rect.Width * (Math.Sin(elevation) + depthFactor * plotArea.__n35135aaa6cc23891b40cb3f3() / 100d * Math.Cos(elevation));
        double fittedWidth = rect.Height / (Math.Sin(elevation) + depthFactor * plotArea.__n35135aaa6cc23891b40cb3f3() / 100d * Math.Cos(elevation));

        // Example with elevation 30 and a zero depth term: 200x150 gives fittedHeight 100, which
        // fits. Y moves down by 25 and height becomes 100, centring the box vertically. Otherwise
        // the width is shrunk and centred instead.
        if (fittedHeight <= rect.Height)
        {
            rect.Y = MathHelper.aevp(rect.Y + rect.Height / 2f - fittedHeight / 2d);
            rect.Height = MathHelper.aevp(fittedHeight);
        }
        else
        {
            rect.X = MathHelper.aevp(rect.X + rect.Width / 2f - fittedWidth / 2d);
            rect.Width = MathHelper.aevp(fittedWidth);
        }

        // Depth is recomputed from the final width and stored on the plot area as a fraction of
        // the final height.
        double depth = rect.Width * depthFactor * plotArea.__n35135aaa6cc23891b40cb3f3() / 100d * Math.Cos(elevation);
        double depthRatio = depth / rect.Height;
        plotArea.aleb((float)depthRatio);
    }

    /// <summary>
    /// Draws only the first series returned by plotArea.aleg().owa(), so that list must not be
    /// empty.
    /// </summary>
    internal static void DrawSeries(RenderContext context, PlotArea2 plotArea)
    {
        Series2 series = (Series2)plotArea.aleg().owa()[0];
        DataPointList points = series.agwr();
        Color[] colors = new Color[points.Count];
        Color[] palette = plotArea.alep().rxb().amzg(plotArea.__n785f3ec7eb32f30b90cd0fcf(), points.Count);

        for (int i = 0; i < points.Count; i++)
        {
            DataPoint2 point = points.hiz(i);
            // When the series flag is set, each point gets its own palette colour; otherwise all
            // points share the series colour. The colour is read back from the point, so colors
            // matches what is stored.
            if (series.__nb17ef6d19c7a5b1ee83b907c())
            {
                point.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(palette[i]);
            }
            else
            {
                point.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(series.agwo().__n6b86b273ff34fce19d6b804e());
            }
            colors[i] = point.__nd4735e3a265e16eee03f5971().__n6b86b273ff34fce19d6b804e();
        }

        double[] values = new double[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint2 point = points.hiz(i);
            values[i] = point.__n8527a891e224136950ff32ca();
        }

        string[] labels = new string[points.Count];
        double total = 0d;
        for (int i = 0; i < points.Count; i++)
        {
            // Summing absolute values keeps negative points from cancelling positive ones. A total
            // of zero (no points, or all zeros) returns before anything is drawn.
            total += Math.Abs(points.__n5feceb66ffc86f38d952786c(i).__n8527a891e224136950ff32ca());
        }
        if (total == 0d)
        {
            return;
        }

        for (int i = 0; i < points.Count; i++)
        {
            DataPoint2 point = points.hiz(i);
            double value = point.__n8527a891e224136950ff32ca();
            // The fraction keeps the value's sign; for example, values 30 and -10 give 0.75 and
            // -0.25.
            labels[i] = BuildLabelText(series, i, value / total);
        }

        Rectangle plotRect = plotArea.aleh().hjm;
        AdjustForPerspective(ref plotRect, plotArea);
        // The using block disposes the layout after its three calls, in that order.
        using (PieLayout layout = new PieLayout(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height, values, colors, plotArea.aley(), labels, points))
        {
            layout.rvy(series);
            layout.rvx(context);
            layout.__nd4735e3a265e16eee03f5971(context);
        }
    }

    /// <summary>
    /// Builds one point's label from up to four parts in a fixed order: series name, category,
    /// value and percent. The label's flags choose which parts are included.
    /// </summary>
    private static string BuildLabelText(Series2 series, int index, double percent)
    {
        PlotArea2 plotArea = series.agwj();
        DataPoint2 point = series.agwr().hiz(index);
        ArrayList categories = plotArea.aleg().ovr();
        Canvas2 canvas = plotArea.__n3fdba35f04dc8c462986c992();
        DocumentRenderer label = point.arrr();
        bool visible = label.GetIsVisible();
        bool enabled = label.GetIsEnabled();

        // When the percent flag is on, the value is formatted with an empty format string.
        string numberFormat = label.__n4e07408562bedb8b60ce05c1() ? "" : label.__n6b51d431df5d7f141cbececc();
        string percentFormat = label.__n6b51d431df5d7f141cbececc() == ""
            ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)
            : label.__n6b51d431df5d7f141cbececc();
        string seriesName = series.__n19581e27de7ced00ff1ce50b();

        // An index past the end of canvas.artn yields empty category text rather than throwing.
        string categoryText = index < canvas.artn.Count
            ? TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), canvas.artn[index], numberFormat, visible)
            : "";

        // When enabled, the category and value use per-category and per-point format settings
        // instead of the label-wide ones.
        if (enabled)
        {
            string categoryFormat = index >= 0 && index < categories.Count
                ? ((CellValue4)categories[index]).__nd4735e3a265e16eee03f5971()
                : "";
            bool categoryFlag = index >= 0 && index < categories.Count
                && ((CellValue4)categories[index]).__n6b86b273ff34fce19d6b804e();
            categoryText = index >= 0 && index < canvas.artn.Count
                ? TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), canvas.artn[index], categoryFormat, categoryFlag)
                : "";
        }

        string valueText = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)point.__n8527a891e224136950ff32ca(), numberFormat, visible);
        if (enabled)
        {
            valueText = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)point.__n8527a891e224136950ff32ca(), point.__n4523540f1504cd17100c4835(), point.__n4ec9599fc203d176a301536c());
        }

        string percentText = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)percent, percentFormat, visible);
        string separator = TextFormatter2.ybm(label.GetMode());
        label.GetSource().__n4ec9599fc203d176a301536c();
        label.GetRetryCount();
        label.GetPrimaryAlign();
        label.GetSecondaryAlign();

        string text = "";
        // A separator goes before a part whenever text is already non-empty. Name "A" and value
        // "5" give "A", separator, "5".
        if (label.__nef2d127de37b942baad06145())
        {
            text += seriesName;
        }
        if (label.GetIsLoading())
        {
            if (text != "")
            {
                text += separator;
            }
            text += categoryText;
        }
        if (label.GetIsPaused())
        {
            if (text != "")
            {
                text += separator;
            }
            text += valueText;
        }
        if (label.__n4e07408562bedb8b60ce05c1())
        {
            if (text != "")
            {
                text += separator;
            }
            text += percentText;
        }
        return text;
    }

    /// <summary>
    /// Returns bounds unchanged unless the plot-area flag is set. Labels are always laid out first,
    /// because GetLabelOverflow reads the label.bounds values written by LayoutLabels.
    /// </summary>
    internal static Rectangle ComputeLabelBounds(RenderContext context, Series2 series, Rectangle bounds, double[] values, Color[] colors, string[] labels)
    {
        PlotArea2 plotArea = series.agwj();
        DataPointList points = series.agwr();
        using (PieLayout layout = new PieLayout(bounds.X, bounds.Y, bounds.Width, bounds.Height, values, colors, plotArea.aley(), labels, points))
        {
            layout.rvy(series);
            Rectangle plotRect = bounds;
            LayoutLabels(context, layout);

            if (series.agwj().aleh().__n19581e27de7ced00ff1ce50b())
            {
                // Overflow is capped at 30% per axis and removed from both sides. Width 300 with
                // overflow 120 caps to 90, giving X+90 and width 120.
                SizeF overflow = GetLabelOverflow(bounds, series);
                if (overflow.Width > bounds.Width * 0.3f)
                {
                    overflow.Width = bounds.Width * 0.3f;
                }
                if (overflow.Height > bounds.Height * 0.3f)
                {
                    overflow.Height = bounds.Height * 0.3f;
                }
                plotRect.X = bounds.X + (int)overflow.Width;
                plotRect.Width = bounds.Width - 2 * (int)overflow.Width;
                plotRect.Y = bounds.Y + (int)overflow.Height;
                plotRect.Height = bounds.Height - 2 * (int)overflow.Height;
                AdjustForPerspective(ref plotRect, plotArea);
            }
            return plotRect;
        }
    }

    private static ArrayList LayoutLabels(RenderContext context, PieLayout layout)
    {
        // The total here sums signed layout values, while each ratio uses the point's absolute
        // value. A zero total gives every label the ratio 0.01.
        PlotArea2 plotArea = layout.rvz().hiz();
        double total = 0d;
        double[] values = layout.rvx();
        for (int i = 0; i < values.Length; i++)
        {
            double value = values[i];
            total += value;
        }

        ArrayList result = new ArrayList();
        LabelItem[] items = layout.rvw();
        for (int i = 0; i < items.Length; i++)
        {
            LabelItem item = items[i];
            // Items that are null or have an empty auxt() array get no rectangle and are left out
            // of the result.
            if (item == null || item.auxt().Length < 1)
            {
                continue;
            }

            DataPoint2 point = item.auyf();
            Series2 series = point.arrn().hiy();
            DocumentRenderer label = point.arrr();
            double ratio = total != 0d ? Math.Abs(point.__n8527a891e224136950ff32ca()) / total : 0.01;
            float fontScale = label.GetSource().hkc().agyb()
                ? plotArea.__nd4735e3a265e16eee03f5971() * 0.175f
                : plotArea.__nd4735e3a265e16eee03f5971() * 0.2f;
            float depth = plotArea.__n4e07408562bedb8b60ce05c1();
            SizeF size = PieChartRenderer.MeasureText(context, plotArea.aleg(), series.agxc(), point.__n4b227777d4dd1fc61c6f884f(), ratio, fontScale, depth, 0d);

            PointF location;
            float angle;
            switch (label.GetState())
            {
                case LabelPosition2.Center:
                    // Centre labels sit on the slice point at parameter 0.25, offset by half their
                    // size.
                    location = item.__n5feceb66ffc86f38d952786c(0.25f, out angle);
                    location.X -= size.Width / 2f;
                    location.Y -= size.Height / 2f;
                    break;

                case LabelPosition2.InsideEnd:
                    location = item.__n5feceb66ffc86f38d952786c(0.5f, out angle);
                    double radians = angle * Math.PI / 180d;
                    // Moves the label inward by its projected size, horizontally on the right half
                    // (angles under 90 or over 270) and vertically when sin is positive.
                    if (angle > 270f || angle < 90f)
                    {
                        location.X -= (float)(size.Width * Math.Cos(radians));
                    }
                    if (angle > 0f && angle < 180f)
                    {
                        location.Y -= (float)(size.Height * Math.Sin(radians));
                    }
                    break;

                case LabelPosition2.OutsideEnd:
                default:
                    location = item.__n5feceb66ffc86f38d952786c(0.5f, out angle);
                    // Between 67.5 and 112.5 degrees, the shift grows linearly from 0 to the full
                    // width. At 90 it is 22.5*w/45 = w/2, centring the label.
                    if (angle > 67.5 && angle < 112.5)
                    {
                        location.X = (float)(location.X - (angle - 67.5) * size.Width / 45d);
                    }
                    else if (angle >= 112.5 && angle <= 247.5)
                    {
                        location.X -= size.Width;
                    }
                    else if (angle > 247.5 && angle < 292.5)
                    {
                        // Mirrors the upper band: at 270 the shift is w - 22.5*w/45 = w/2.
                        location.X = (float)(location.X - size.Width + (angle - 247.5) * size.Width / 45d);
                    }

                    if (angle >= 0f && angle <= 180f)
                    {
                        location.Y += item.auyb();
                    }
                    else if (angle > 180f && angle < 225f)
                    {
                        // From 180 to 225, the upward shift runs from half height (45*h/90) to
                        // full height. From 315 to 360 it runs back from full height to half.
                        location.Y = location.Y - (angle - 135f) * size.Height / 90f;
                    }
                    else if (angle >= 225f && angle <= 315f)
                    {
                        location.Y -= size.Height;
                    }
                    else if (angle > 315f && angle <= 360f)
                    {
                        location.Y = location.Y - size.Height + (angle - 315f) * size.Height / 90f;
                    }
                    break;
            }

            RectangleF labelRect = new RectangleF(location, size);
            // Stores the rectangle on the label so that GetLabelOverflow can read it later.
            label.bounds = new RectangleF(labelRect.X, labelRect.Y, labelRect.Width, labelRect.Height);
            result.Add(labelRect);
        }
        return result;
    }

    private static SizeF GetLabelOverflow(Rectangle plotRect, Series2 series)
    {
        return GetLabelOverflow(MathHelper.aevr(plotRect), series);
    }

    /// <summary>
    /// Only Default, Custom and BestFit labels count toward overflow. Each axis keeps the largest
    /// excess found across those labels.
    /// </summary>
    private static SizeF GetLabelOverflow(RectangleF plotRect, Series2 series)
    {
        SizeF overflow = new SizeF(0f, 0f);
        for (int i = 0; i < series.agwr().Count; i++)
        {
            DataPoint2 point = series.agwr().hiz(i);
            DocumentRenderer label = point.arrr();
            if (label.GetState() == LabelPosition2.Default
                || label.GetState() == LabelPosition2.Custom
                || label.GetState() == LabelPosition2.BestFit)
            {
                ExpandOverflow(plotRect, label.bounds, ref overflow);
            }
        }
        return overflow;
    }

    /// <summary>
    /// Left and right excess are not added together; the larger one wins, and the caller subtracts
    /// it from both sides. A plot from 0 to 100 and a label from -10 to 50 give width overflow 10.
    /// Empty label rectangles are ignored.
    /// </summary>
    private static void ExpandOverflow(RectangleF plotRect, RectangleF labelRect, ref SizeF overflow)
    {
        if (labelRect.IsEmpty)
        {
            return;
        }
        if (labelRect.Left < plotRect.Left)
        {
            float left = plotRect.Left - labelRect.Left;
            if (left > overflow.Width)
            {
                overflow.Width = left;
            }
        }
        if (labelRect.Right > plotRect.Right)
        {
            float right = labelRect.Right - plotRect.Right;
            if (right > overflow.Width)
            {
                overflow.Width = right;
            }
        }
        if (labelRect.Top < plotRect.Top)
        {
            float top = plotRect.Top - labelRect.Top;
            if (top > overflow.Height)
            {
                overflow.Height = top;
            }
        }
        if (labelRect.Bottom > plotRect.Bottom)
        {
            float bottom = labelRect.Bottom - plotRect.Bottom;
            if (bottom > overflow.Height)
            {
                overflow.Height = bottom;
            }
        }
    }
}
