/*
 * Draws the labels and tick marks of a vertical date axis, placing each label in its own date-unit
 * band along the plot area's left edge. DrawLabels2 converts where the cross axis crosses into a
 * pixel offset and draws the axis line there. It places and draws the labels, then passes that
 * same offset to DrawDateTickMarks. DrawRowSegments and DrawDateTickMarks draw their ticks at the
 * edge and then, if the offset is positive, once more at the shifted position. IsOnAxis decides
 * where every tick loop stops.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
    /// <summary>
    /// Labels are drawn right-aligned in a column of width LabelWidth that ends LabelOffset pixels
    /// left of the axis x. Each label is vertically centered in the band of its date unit.
    /// </summary>
    private static void DrawLabels2(RenderContext context, Canvas2 canvas)
    {
        PlotArea2 plotArea = canvas.GetPlotArea();
        Bounds2 bounds = plotArea.GetBounds();
        PointF[] corners = ChartLabelLayout2.GetLabelCorners(plotArea);
        ChartLabelLayout2.GetLabelAnchor(plotArea);

        // Distance from the cross axis's starting end to where it crosses. The starting end is its
        // maximum when the axis is reversed, otherwise its minimum.
        double crossDistance;
        if (plotArea.GetCrossAxis().IsReversed())
        {
            crossDistance = plotArea.GetCrossAxis().GetMaximum() - plotArea.GetCrossAxis().GetCrossesAt();
        }
        else
        {
            crossDistance = plotArea.GetCrossAxis().GetCrossesAt() - plotArea.GetCrossAxis().GetMinimum();
        }
        // The crossing becomes a fraction of the cross axis range, scaled to the plot width and
        // truncated to whole pixels. For a range 0..10 crossing at 5 with width 200, the offset is
        // 100.
        int crossOffset = (int)(crossDistance / (plotArea.GetCrossAxis().GetMaximum() - plotArea.GetCrossAxis().GetMinimum()) * plotArea.GetBounds().GetWidth());

        if (crossOffset != 0)
        {
            // An axis line is also drawn at the crossing position, using the plot height as its
            // length.
            canvas.GetAxisLine().DrawLine(corners[0].X + crossOffset, corners[0].Y, corners[0].X + crossOffset, corners[0].Y - plotArea.GetBounds().GetHeight());
        }
        if (plotArea.GetAxisLineStyle() >= 0)
        {
            canvas.GetAxisLine().DrawLine(corners[0].X, corners[0].Y, corners[0].X, corners[0].Y - plotArea.GetBounds().GetHeight());
        }
        // Only in NextToAxis mode do the labels move with the crossing line. Otherwise they stay
        // at the plot edge.
        if (canvas.GetLayoutMode() == LayoutMode2.NextToAxis)
        {
            corners[0].X += crossOffset;
        }

        ArrayList labels = canvas.Labels;
        float labelOffset = canvas.GetLabelStyle().GetOffset();
        float halfHeight = canvas.LabelHeight / 2f;
        TextAlignment alignment = TextAlignment.Right;
        float labelX = corners[0].X - canvas.LabelWidth - labelOffset;
        LabelStyle style = canvas.GetLabelStyle();
        ArrayList values = canvas.GetPlotArea().GetCategoryData().GetValues();
        // Per-value number formats are used only when the style is linked to the source and
        // category data actually exists.
        bool useValueFormats = style.IsLinkedToSource() && values.Count > 0;

        int maximum = (int)canvas.GetMaximum();
        int minimum = (int)canvas.GetMinimum();
        ScaleInfo baseUnit = canvas.GetBaseUnit();
        // The +1 counts both ends, giving one band per base unit. If min and max are 9 units
        // apart, there are 10 bands, and a 300-pixel height gives 30 pixels each.
        int unitCount = CalculateDateDifference(baseUnit, maximum, minimum, canvas.GetPlotArea().Is1904DateSystem()) + 1;
        float unitHeight = bounds.GetHeight() / unitCount;

        for (int index = 0; index < labels.Count; index++)
        {
            int value = Convert.ToInt32(canvas.Labels[index]);
            // Band index of this label, counted from the minimum in base units.
            int units = CalculateDateDifference(baseUnit, value, minimum, canvas.GetPlotArea().Is1904DateSystem());
            float center = unitHeight * units;
            // Center of the label's band. With 30-pixel bands, a label 2 units past the minimum
            // centers at 75.
            center += unitHeight / 2f;

            float labelY;
            // When reversed, the center is measured down from the top edge. Otherwise it is
            // measured up from corners[0].Y, so the 75 above lands 75 pixels above that corner.
            if (canvas.IsReversed())
            {
                labelY = corners[0].Y - plotArea.GetBounds().GetHeight() + center;
            }
            else
            {
                labelY = corners[0].Y - center;
            }

            // Only every GetTickLabelSpacing()-th label is drawn. A spacing of 3 draws indexes 0,
            // 3, 6. Nothing is drawn in LayoutMode2.None.
            if (canvas.GetLayoutMode() == LayoutMode2.None
                || index % canvas.GetTickLabelSpacing() != 0
                || index >= canvas.Labels.Count)
            {
                continue;
            }

            string text;
            Color color = style.GetFontColor();
            if (useValueFormats)
            {
                // Labels past the end of the category data fall back to an empty format and are
                // treated as non-dates.
                string format = index < values.Count ? ((CellValue4)values[index]).GetNumberFormat() : "";
                bool isDate = index < values.Count && ((CellValue4)values[index]).IsDateValue();
                text = TextFormatter2.FormatValue(plotArea.GetFormatContext(), canvas.Labels[index], format, isDate);
                // The final color comes from the value and its format, starting from the style's
                // font color.
                color = TextFormatter2.GetValueColor(canvas.Labels[index], format, color);
            }
            else
            {
                text = FormatCellValue(canvas, canvas.Labels[index]);
                color = TextFormatter2.GetValueColor(canvas.Labels[index], style.GetNumberFormat(), color);
            }

            // The rectangle is shifted up by half the label height so that labelY is its vertical
            // middle. It is rounded to whole pixels before drawing.
            RectangleF labelRect = new RectangleF(labelX, labelY - halfHeight, canvas.LabelWidth, canvas.LabelHeight);
            DrawRotatedText(context, Rectangle.Round(labelRect), text, style.GetRotation(), style.GetFont(), color, alignment, TextAlignment.Middle);
        }

        // Ticks receive the unshifted crossOffset and apply it themselves in a second pass.
        DrawDateTickMarks(context, crossOffset, canvas);
    }

    /// <summary>
    /// Draws count evenly spaced tick intervals along the axis at the plot edge. If offset is
    /// positive, the outer loop runs once more with x moved by offset and offset cleared, so there
    /// are at most two passes.
    /// </summary>
    private static void DrawRowSegments(RenderContext context, Canvas2 canvas, int offset, int count)
    {
        PlotArea2 plotArea = canvas.GetPlotArea();
        Bounds2 bounds = plotArea.GetBounds();
        // Nothing is drawn when both tick kinds are None or the axis line is hidden.
        if (canvas.GetMajorTickMark() == LabelPosition4.None && canvas.GetMinorTickMark() == LabelPosition4.None)
        {
            return;
        }
        if (!canvas.GetAxisLine().IsVisible())
        {
            return;
        }
        PointF[] corners = ChartLabelLayout2.GetLabelCorners(plotArea);

        while (true)
        {
            bool majorInside = false;
            bool majorOutside = false;
            // Cross draws on both sides of the axis, Inside draws to the right (+x) and Outside
            // draws to the left (-x).
            switch (canvas.GetMajorTickMark())
            {
                case LabelPosition4.Cross:
                    majorInside = true;
                    majorOutside = true;
                    break;
                case LabelPosition4.Inside:
                    majorInside = true;
                    break;
                case LabelPosition4.Outside:
                    majorOutside = true;
                    break;
            }

            bool minorInside = false;
            bool minorOutside = false;
            switch (canvas.GetMinorTickMark())
            {
                case LabelPosition4.Cross:
                    minorInside = true;
                    minorOutside = true;
                    break;
                case LabelPosition4.Inside:
                    minorInside = true;
                    break;
                case LabelPosition4.Outside:
                    minorOutside = true;
                    break;
            }

            PointF start;
            PointF end;
            // Ticks run from the top edge down when reversed, otherwise from the bottom corner up.
            // This makes step negative in the unreversed case.
            if (canvas.IsReversed())
            {
                start = new PointF(corners[0].X, corners[0].Y - bounds.GetHeight());
                end = new PointF(corners[0].X, corners[0].Y);
            }
            else
            {
                start = new PointF(corners[0].X, corners[0].Y);
                end = new PointF(corners[0].X, corners[0].Y - bounds.GetHeight());
            }

            // With height 300 and count 10, the step is ±30 pixels per interval.
            float step = (end.Y - start.Y) / count;
            float x = start.X;
            float y = start.Y;
            while (IsOnAxis(y, start.Y, end.Y))
            {
                if (majorInside)
                {
                    canvas.GetAxisLine().DrawLine(x, y, x + canvas.GetMajorTickLength(), y);
                }
                if (majorOutside)
                {
                    canvas.GetAxisLine().DrawLine(x - canvas.GetMajorTickLength(), y, x, y);
                }

                // A minor tick sits half an interval behind each major tick. For the first major
                // tick this point lies before the start, so IsOnAxis skips it.
                float minorY = y - canvas.GetTickMarkSpacing() * step / 2f;
                if (IsOnAxis(minorY, start.Y, end.Y))
                {
                    if (minorInside)
                    {
                        // Minor ticks here use the major tick length.
                        canvas.GetAxisLine().DrawLine(x, minorY, x + canvas.GetMajorTickLength(), minorY);
                    }
                    if (minorOutside)
                    {
                        canvas.GetAxisLine().DrawLine(x - canvas.GetMajorTickLength(), minorY, x, minorY);
                    }
                }

                y += canvas.GetTickMarkSpacing() * step;
            }

            // When this holds, one more minor tick is tried half an interval behind the first
            // position past the end. That position lies between the last major tick and the axis
            // end.
            if (canvas.GetTickMarkSpacing() * step > end.Y - start.Y)
            {
                float lastMinorY = y - canvas.GetTickMarkSpacing() * step / 2f;
                if (IsOnAxis(lastMinorY, start.Y, end.Y))
                {
                    if (minorInside)
                    {
                        canvas.GetAxisLine().DrawLine(x, lastMinorY, x + canvas.GetMajorTickLength(), lastMinorY);
                    }
                    if (minorOutside)
                    {
                        canvas.GetAxisLine().DrawLine(x - canvas.GetMajorTickLength(), lastMinorY, x, lastMinorY);
                    }
                }
            }

            // After the pass at the plot edge, a positive offset triggers one more pass at the
            // crossing position.
            if (offset <= 0)
            {
                return;
            }
            corners[0].X += offset;
            offset = 0;
        }
    }

    /// <summary>
    /// Spaces ticks by date units rather than a fixed count. Major ticks and minor ticks are drawn
    /// in two separate walks from the axis start.
    /// </summary>
    private static void DrawDateTickMarks(RenderContext context, int offset, Canvas2 canvas)
    {
        PlotArea2 plotArea = canvas.GetPlotArea();
        Bounds2 bounds = plotArea.GetBounds();
        if (canvas.GetMajorTickMark() == LabelPosition4.None && canvas.GetMinorTickMark() == LabelPosition4.None)
        {
            return;
        }
        if (!canvas.GetAxisLine().IsVisible())
        {
            return;
        }
        PointF[] corners = ChartLabelLayout2.GetLabelCorners(plotArea);

        while (true)
        {
            bool majorInside = false;
            bool majorOutside = false;
            switch (canvas.GetMajorTickMark())
            {
                case LabelPosition4.Cross:
                    majorInside = true;
                    majorOutside = true;
                    break;
                case LabelPosition4.Inside:
                    majorInside = true;
                    break;
                case LabelPosition4.Outside:
                    majorOutside = true;
                    break;
            }

            PointF start;
            PointF end;
            if (canvas.IsReversed())
            {
                start = new PointF(corners[0].X, corners[0].Y - bounds.GetHeight());
                end = new PointF(corners[0].X, corners[0].Y);
            }
            else
            {
                start = new PointF(corners[0].X, corners[0].Y);
                end = new PointF(corners[0].X, corners[0].Y - bounds.GetHeight());
            }

            ScaleInfo baseUnit = canvas.GetBaseUnit();
            double unitCount;
            // For a date scale with base unit kind 0, the axis holds the date difference +1 units,
            // matching the bands in DrawLabels2. Otherwise it holds the raw max-minus-min range.
            if (canvas.GetBaseUnitKind() == 0 && canvas.GetScaleKind() == ScaleKind2.Date)
            {
                unitCount = CalculateDateDifference(baseUnit, (int)canvas.GetMaximum(), (int)canvas.GetMinimum(), canvas.GetPlotArea().Is1904DateSystem()) + 1;
            }
            else
            {
                unitCount = canvas.GetMaximum() - canvas.GetMinimum();
            }

            // Signed pixels per base unit. A 300-pixel height over 10 units gives ±30.
            float unitLength = (float)((end.Y - start.Y) / unitCount);
            float x = start.X;
            float y = start.Y;
            while (IsOnAxis(y, start.Y, end.Y))
            {
                if (majorInside)
                {
                    canvas.GetAxisLine().DrawLine(x, y, x + canvas.GetMajorTickLength(), y);
                }
                if (majorOutside)
                {
                    canvas.GetAxisLine().DrawLine(x - canvas.GetMajorTickLength(), y, x, y);
                }
                // Number of base units from the minimum to the minimum advanced by one major unit.
                // It is always measured from the minimum, so every major interval has the same
                // length.
                int majorSpan = CalculateDateDifference(
                    baseUnit,
                    AddDateInterval(canvas.GetBaseUnit(), canvas.GetMajorUnitScale(), (int)canvas.GetMajorUnit(), (int)canvas.GetMinimum(), canvas.GetPlotArea().Is1904DateSystem()),
                    (int)canvas.GetMinimum(),
                    canvas.GetPlotArea().Is1904DateSystem());
                // A span of zero or less would never move y, so the walk stops here instead of
                // looping forever.
                if (majorSpan <= 0)
                {
                    break;
                }
                // If the span is 7 and the unit length is -10, major ticks are 70 pixels apart
                // going upward.
                y += unitLength * majorSpan;
            }

            bool minorInside = false;
            bool minorOutside = false;
            switch (canvas.GetMinorTickMark())
            {
                case LabelPosition4.Cross:
                    minorInside = true;
                    minorOutside = true;
                    break;
                case LabelPosition4.Inside:
                    minorInside = true;
                    break;
                case LabelPosition4.Outside:
                    minorOutside = true;
                    break;
            }

            // The minor walk restarts at the axis start, and its ticks use the minor tick length.
            x = start.X;
            y = start.Y;
            while (IsOnAxis(y, start.Y, end.Y))
            {
                if (minorInside)
                {
                    canvas.GetAxisLine().DrawLine(x, y, x + canvas.GetMinorTickLength(), y);
                }
                if (minorOutside)
                {
                    canvas.GetAxisLine().DrawLine(x - canvas.GetMinorTickLength(), y, x, y);
                }
                // Computed like majorSpan but from the minor unit and its scale.
                int minorSpan = CalculateDateDifference(
                    baseUnit,
                    AddDateInterval(canvas.GetBaseUnit(), canvas.GetMinorUnitScale(), (int)canvas.GetMinorUnit(), (int)canvas.GetMinimum(), canvas.GetPlotArea().Is1904DateSystem()),
                    (int)canvas.GetMinimum(),
                    canvas.GetPlotArea().Is1904DateSystem());
                if (minorSpan <= 0)
                {
                    break;
                }
                y += unitLength * minorSpan;
            }

            if (offset <= 0)
            {
                return;
            }
            corners[0].X += offset;
            offset = 0;
        }
    }

    /// <summary>
    /// Returns true when value lies between start and end in either order. If it lies outside, it
    /// still counts when it rounds to one of the ends. This lets a tick that drifted slightly past
    /// the end through floating-point error still be drawn: with start 400 and end 100, a value of
    /// 99.7 rounds to 100 and is accepted.
    /// </summary>
    private static bool IsOnAxis(float value, float start, float end)
    {
        if (start <= value && value <= end)
        {
            return true;
        }
        if (start >= value && value >= end)
        {
            return true;
        }
        return Math.Round((double)value) == Math.Round((double)start)
            || Math.Round((double)value) == Math.Round((double)end);
    }
}
