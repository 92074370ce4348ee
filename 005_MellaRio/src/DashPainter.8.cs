/*
 * Draws the tick labels of a value axis in two layouts: along a horizontal line, and spaced around
 * a circle. DrawTickLabels draws the axis line and places the unit label. It then walks the tick
 * values in forward or reverse order, maps each one linearly between the axis minimum and maximum,
 * and draws its formatted text and its grid lines. Last it calls PaintTrack and draws the unit
 * label. DrawRadialLabels places one label per category at equal angles, going clockwise from the
 * top, and shifts each label by its measured size so the text sits outside the circle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Compression;
using Spire.License;
using LanvoDex;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Linq;
using System.Xml.XPath;

internal partial struct DashPainter
{
/// <summary>
/// `position` is the y coordinate of the axis line. `above` picks the label side only when
/// TickLabelPosition is 3.
/// </summary>
internal static void DrawTickLabels(RenderContext context, ValueAxis axis, bool above,
 float position, Rectangle bounds, DataSeries series)
{
    // Nothing is drawn, not even the axis line, for empty bounds.
    if (MathUtil.IsEmpty(bounds))
        return;

    StrokeDrawer.DrawLineSegment(context, bounds.X, position, bounds.Right, position, axis.GetAxisLine());
    PlotArea2 unitLabel = axis.GetDisplayUnitLabel();
    float labelTop = 0f;
    float offset = axis.GetTickLabelStyle().GetOffset();

    // TickLabelPosition 1 puts labels below the bounds, 2 above them, and 3 beside the axis line
    // on the side `above` picks. With 0, labels are skipped but grid lines are still drawn.
    if (axis.TickLabelPosition == 1)
    {
        labelTop = bounds.Bottom + offset;
        // The unit label sits just past the label row, so its y follows from labelTop plus the
        // label height.
        unitLabel.GetFrame().Bounds.Y = (int)(labelTop + axis.LabelHeight);
    }
    else if (axis.TickLabelPosition == 2)
    {
        labelTop = bounds.Y - offset - axis.LabelHeight;
        unitLabel.GetFrame().Bounds.Y = (int)labelTop - unitLabel.GetFrame().Bounds.Height;
    }
    else if (axis.TickLabelPosition == 3)
    {
        if (above)
        {
            labelTop = position - offset - axis.LabelHeight;
            unitLabel.GetFrame().Bounds.Y = (int)labelTop - unitLabel.GetFrame().Bounds.Height;
        }
        else
        {
            labelTop = position + offset;
            unitLabel.GetFrame().Bounds.Y = (int)(labelTop + axis.LabelHeight);
        }
    }

    // The unit label is right-aligned with the right edge of the bounds.
    unitLabel.GetFrame().Bounds.X = bounds.Right - unitLabel.GetFrame().Bounds.Width;
    CellStyle5 style = axis.GetTickLabelStyle();
    // Only the series' first point supplies the source-linked format. If there is no first point,
    // the axis style's format is always used.
    DataPoint3 firstPoint = series.GetPoints().ItemAt(0);
    string sourceFormat = firstPoint != null ? firstPoint.GetNumberFormat() : "";
    bool sourceLinked = firstPoint != null && firstPoint.IsFormatLinked();
    bool useSourceFormat = false;
    if (style.IsSourceLinked() && firstPoint != null)
        useSourceFormat = true;

    ArrayList values = axis.TickValues;
    // On logarithmic axes the bounds and unit are converted to log scale. Tick values are
    // converted back with FromLogScale below, so they are already in that space and the
    // interpolation and gap checks compare like with like.
    double maximum = axis.IsLogarithmic() ? MathUtil.ToLogScale(axis.GetMaximum()) : axis.GetMaximum();
    double minimum = axis.IsLogarithmic() ? MathUtil.ToLogScale(axis.GetMinimum()) : axis.GetMinimum();
    double majorUnit = axis.IsLogarithmic() ? MathUtil.ToLogScale(axis.GetMajorUnit()) : axis.GetMajorUnit();

    if (axis.IsReversed())
    {
        for (int index = values.Count - 1; index >= 0; index--)
        {
            double value = Convert.ToDouble(values[index]);
            double labelValue = axis.IsLogarithmic() ? MathUtil.FromLogScale(value) : value;
            // A tick is skipped when its gap to a neighbour is not exactly majorUnit. Indices 0
            // and 1 are checked against the next value and later ones against the previous. For
            // example, with values 0, 20, 40, 50 and majorUnit 20, the 50 is skipped because its
            // gap is 10.
            if (index - 1 <= 0)
            {
                if (index + 1 < values.Count
                    && Math.Abs(MathUtil.Subtract(value, Convert.ToDouble(values[index + 1]))) != majorUnit)
                    continue;
            }
            else if (Math.Abs(MathUtil.Subtract(value, Convert.ToDouble(values[index - 1]))) != majorUnit)
            {
                continue;
            }

            // When reversed, the maximum maps to the left edge. With min 0, max 100, X 10 and
            // width 200, the value 25 lands at 10 + 75/100·200 = 160.
            float labelX = (float)(bounds.X + (maximum - value) / (maximum - minimum) * bounds.Width);
            if (axis.TickLabelPosition != 0)
            {
                string text = "";
                Color color = style.GetFontColor();
                // Linear values are scaled by ten to the unit label's exponent before formatting.
                // With exponent 3, a value of 2.5 is formatted as 2500.
                if (!axis.IsLogarithmic())
                    labelValue = labelValue * Math.Pow(10d, (int)unitLabel.GetUnitExponent());
                if (!useSourceFormat)
                {
                    text = FormatCellValue(axis, (object)labelValue);
                    color = TextFormatter.ResolveColor((object)labelValue, style.GetNumberFormat(), color);
                }
                else
                {
                    text = TextFormatter.FormatValue(axis.GetChart().GetWorkbook(), (object)labelValue,
                        sourceFormat, sourceLinked);
                    color = TextFormatter.ResolveColor((object)labelValue, sourceFormat, color);
                }
                // The label box is LabelWidth wide and centred horizontally on the tick's x.
                RectangleF labelBounds = new RectangleF(labelX - axis.LabelWidth / 2f, labelTop,
                    axis.LabelWidth, axis.LabelHeight);
                DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.GetRotation(),
                    style.GetFont(), color, TextAlignment.Center, TextAlignment.Center);
            }
            // Grid lines are drawn for every tick that passes the gap check, whether or not a
            // label was drawn.
            DrawGridLines(context, axis, above, labelX, position, bounds);
        }
    }
    else
    {
        for (int index = 0; index < values.Count; index++)
        {
            double value = Convert.ToDouble(values[index]);
            double labelValue = axis.IsLogarithmic() ? MathUtil.FromLogScale(value) : value;
            if (index - 1 <= 0)
            {
                if (index + 1 < values.Count
                    && Math.Abs(MathUtil.Subtract(value, Convert.ToDouble(values[index + 1]))) != majorUnit)
                    continue;
            }
            else if (Math.Abs(MathUtil.Subtract(value, Convert.ToDouble(values[index - 1]))) != majorUnit)
            {
                continue;
            }

            // Forward mapping: with the same numbers, the value 25 lands at 10 + 25/100·200 = 60.
            float labelX = (float)(bounds.X + (value - minimum) / (maximum - minimum) * bounds.Width);
            if (axis.TickLabelPosition != 0)
            {
                string text = "";
                Color color = style.GetFontColor();
                if (!axis.IsLogarithmic())
                    labelValue = labelValue * Math.Pow(10d, (int)unitLabel.GetUnitExponent());
                if (!useSourceFormat)
                {
                    text = FormatCellValue(axis, (object)labelValue);
                    color = TextFormatter.ResolveColor((object)labelValue, style.GetNumberFormat(), color);
                }
                else
                {
                    text = TextFormatter.FormatValue(axis.GetChart().GetWorkbook(), (object)labelValue,
                        sourceFormat, sourceLinked);
                    color = TextFormatter.ResolveColor((object)labelValue, sourceFormat, color);
                }
                RectangleF labelBounds = new RectangleF(labelX - axis.LabelWidth / 2f, labelTop,
                    axis.LabelWidth, axis.LabelHeight);
                DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.GetRotation(),
                    style.GetFont(), color, TextAlignment.Center, TextAlignment.Center);
            }
            DrawGridLines(context, axis, above, labelX, position, bounds);
        }
    }

    // Runs once after every tick, then the unit label positioned above is drawn last.
    PaintTrack(context, axis, above, position, bounds.X, bounds.Right, bounds);
    Painter.DrawLabel(axis.GetChart(), unitLabel);
}

/// <summary>
/// Draws labels around a circle inscribed in `bounds`, one per category, using TickValues by index.
/// </summary>
internal static void DrawRadialLabels(RenderContext context, SeriesCollection seriesCollection, ValueAxis axis,
Rectangle bounds)
{
    if (MathUtil.IsEmpty(bounds))
        return;

    bool visible = axis.GetItemKind() != ItemKind.None;
    if (!visible)
        return;

    ChartModel chart = axis.GetChart();
    CellStyle5 style = axis.GetTickLabelStyle();
    // The series collection's active index is set to 0 before the category count is read.
    seriesCollection.SetActiveIndex(0);

    ArrayList labelItems;
    // A non-zero category source takes its per-label formats from the name labels; zero takes them
    // from the value labels. The list is read before the matching reset call.
    if (axis.GetCategorySource() != 0)
    {
        labelItems = chart.GetLabelCache().GetNameLabels();
        chart.GetLabelCache().ResetNameLabels();
    }
    else
    {
        labelItems = chart.GetLabelCache().GetValueLabels();
        chart.GetLabelCache().ResetValueLabels();
    }

    float offset = axis.GetTickLabelStyle().GetOffset();
    // The label count is the size of the largest category group, and the circle is split evenly
    // between the labels. With 4 labels, the step is π/2.
    int count = LayoutEngine2.GetMaxGroupSize((IList)seriesCollection.GetCategories());
    double step = 2 * Math.PI / count;
    double centerX = bounds.X + bounds.Width / 2d;
    double centerY = bounds.Y + bounds.Height / 2d;
    // The angle starts one step past π/2, so the first decrement lands on the top of the circle.
    // With 4 labels, the angles are 90°, 0°, −90° and −180°, which runs clockwise.
    double angle = Math.PI / 2 + step;
    // bounds.Width / 2 is integer division, so an odd width loses half a pixel.
    double radius = bounds.Width / 2;

    for (int index = 0; index < count; index++)
    {
        angle -= step;
        string text = "";
        Color color = style.GetFontColor();
        SizeF maxSize = new SizeF(axis.LabelWidth, axis.LabelHeight);

        // Source-linked formatting is used only when the cache has items. Indices beyond the cache
        // get an empty format with linked set to false.
        if (style.IsSourceLinked() && labelItems.Count > 0)
        {
            string format = "";
            bool linked = false;
            if (index < labelItems.Count)
            {
                LabelItem2 item = (LabelItem2)labelItems[index];
                format = item.GetNumberFormat();
                linked = item.IsSourceLinked();
            }
            // TickValues must hold at least `count` entries, because it is indexed by label
            // position.
            text = TextFormatter.FormatValue(axis.GetChart().GetWorkbook(), axis.TickValues[index], format, linked);
            color = TextFormatter.ResolveColor(axis.TickValues[index], format, color);
        }
        else
        {
            text = FormatCellValue(axis, axis.TickValues[index]);
            color = TextFormatter.ResolveColor(axis.TickValues[index], style.GetNumberFormat(), color);
        }

        Font font = style.GetFont();
        int rotation = style.GetRotation();
        Size textSize = TextMeasurer.MeasureText(axis.GetChart().GetGraphicsContext(), text, rotation, font,
            maxSize, TextAlignment.Center, TextAlignment.Center);
        // The offset is relative to the centre, with y pointing up; it is flipped into screen
        // space below.
        double x = (radius + offset) * Math.Cos(angle);
        double y = (radius + offset) * Math.Sin(angle);
        double degrees = angle / Math.PI * 180d;

        // The horizontal shift slides the label's box so it clears the circle. At −90° the shift
        // is −45·w/90 = −w/2, which centres the label under the bottom. At −45° the shift is 0.
        // The whole left side, from −135° to −225°, is shifted by a full width.
        if (degrees >= -135d && degrees <= -45d)
            x = (float)(x + (degrees + 45d) * textSize.Width / 90d);
        else if (degrees <= -225d && degrees >= -270d)
            x = (float)(x - (degrees + 315d) * textSize.Width / 90d);
        else if (degrees <= 90d && degrees >= 45d)
            x = (float)(x - (degrees - 45d) * textSize.Width / 90d);
        else if (degrees <= -135d && degrees >= -225d)
            x -= textSize.Width;

        // The vertical shift works the same way. At 0° it is (0 + 45)·h/90 = h/2, so the label
        // centres on the right point. The top region adds h, so the box's top edge lands above the
        // point. Near the bottom there is no shift, so the box hangs below the point.
        if (degrees >= -225d && degrees <= -135d)
            y = (float)(y - (degrees + 135d) * textSize.Height / 90d);
        else if (degrees >= -45d && degrees <= 45d)
            y = (float)(y + (degrees + 45d) * textSize.Height / 90d);
        else if ((degrees <= -225d && degrees >= -270d) || (degrees <= 90d && degrees >= 45d))
            y += textSize.Height;

        // Converts to screen coordinates, where y grows downward.
        x = centerX + x;
        y = centerY - y;
        // The casts to int truncate the coordinates rather than round them.
        Rectangle labelBounds = new Rectangle((int)x, (int)y, textSize.Width, textSize.Height);
        DrawRotatedText(context, labelBounds, text, rotation, font, color,
            TextAlignment.Center, TextAlignment.Center);
    }
}
}
