/*
 * Places and draws one label per series point around a radar chart. It returns early for an empty
 * rectangle, a hidden element or an axis kind of None. Otherwise it takes the value items
 * (non-zero orientation) or the category items and resets them on the series info. It then walks
 * each point's angle clockwise from the top, measures the label and shifts it by a fraction of its
 * size so it sits outside the circle.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellTextRenderer
{
    /// <summary>
    /// Lays out and draws the labels around a radar chart.
    /// </summary>
    /// <param name="g"></param>
    /// <param name="par"></param>
    /// <param name="ts"></param>
    /// <param name="r"></param>
    internal static void LayoutLabels(RenderContext g, Calendar par, CellContext2 ts, Rectangle r)
    {
        if (MathHelper.IsEmptyRectangle(r))
            return;
        if (!ts.IsVisible())
            return;
        bool showLabels = ts.GetAxisKind() != AxisKind2.None;
        if (!showLabels)
            return;

        ChartArea area = ts.GetChartArea();
        LabelStyle style = ts.GetLabelStyle();
        par.SetIndex(0);

        ArrayList list;
        if (ts.GetOrientation() != 0)
        {
            list = area.GetSeriesInfo().GetValueItems();
            area.GetSeriesInfo().ResetValueItems();
        }
        else
        {
            list = area.GetSeriesInfo().GetCategoryItems();
            area.GetSeriesInfo().ResetCategoryItems();
        }

        float offset = style.GetOffset();
        int count = SeriesFactory.CountPoints(par.GetSeries());
        double step = 2 * Math.PI / count;
        double centerX = r.X + r.Width / 2d;
        double centerY = r.Y + r.Height / 2d;
        // The loop subtracts step before first use, so the first label lands at π/2 (straight up).
        // With count 4 the labels fall at 90°, 0°, -90° and -180°, so degrees stay above -270.
        double angle = Math.PI / 2 + step;
        // This is integer division on the width alone: a width of 101 gives a radius of 50.
        double radius = r.Width / 2;

        for (int i = 0; i < count; i++)
        {
            angle -= step;
            string text;
            Color color = style.GetColor();
            SizeF maxSize = new SizeF(ts.MaxLabelWidth, ts.MaxLabelHeight);

            // Source-linked labels use each item's own number format. A point whose index is past
            // the item list gets an empty format and is not treated as a date.
            if (style.IsSourceLinked() && list.Count > 0)
            {
                string format = i < list.Count ? ((Item)list[i]).GetNumberFormat() : "";
                bool isDate = i < list.Count && ((Item)list[i]).IsDateFormat();
                text = TextFormatter3.FormatValue(area.GetFormatSettings(), ts.Values[i], format, isDate);
                color = TextFormatter3.GetValueColor(ts.Values[i], format, color);
            }
            else
            {
                text = FormatCellValue(ts, ts.Values[i]);
                color = TextFormatter3.GetValueColor(ts.Values[i], style.GetNumberFormat(), color);
            }

            Font font = style.GetFont();
            int rotation = style.GetRotation();
            Size size = TextMeasurer2.MeasureText(ts.GetChartArea().GetGraphicsContext(), text, rotation, font, maxSize, Alignment4.Center, Alignment4.Center);
            double x = (radius + offset) * Math.Cos(angle);
            double y = (radius + offset) * Math.Sin(angle);
            double degrees = angle / Math.PI * 180d;

            // This shifts x by a share of the width that grows with the angle. At -90° (bottom) it
            // adds (-45)·w/90 = -w/2, centring the label. At 90° (top) it subtracts w/2. At -180°
            // the whole width is taken off, so the label ends at the circle.
            if (degrees >= -135d && degrees <= -45d)
                x = (float)(x + (degrees + 45d) * size.Width / 90d);
            else if (degrees <= -225d && degrees >= -270d)
                x = (float)(x - (degrees + 315d) * size.Width / 90d);
            else if (degrees <= 90d && degrees >= 45d)
                x = (float)(x - (degrees - 45d) * size.Width / 90d);
            else if (degrees <= -135d && degrees >= -225d)
                x -= size.Width;

            // This moves the top edge so the label clears the circle. At 0° it adds h/2, centring
            // it vertically. At 90° it adds the full height, so the label sits above. At -90°
            // there is no change, so the label hangs below.
            if (degrees >= -225d && degrees <= -135d)
                y = (float)(y - (degrees + 135d) * size.Height / 90d);
            else if (degrees >= -45d && degrees <= 45d)
                y = (float)(y + (degrees + 45d) * size.Height / 90d);
            else if ((degrees <= -225d && degrees >= -270d) || (degrees <= 90d && degrees >= 45d))
                y += size.Height;

            x = centerX + x;
            // Chart y grows upward while screen y grows downward, so the offset is subtracted from
            // the centre.
            y = centerY - y;
            Rectangle labelRect = new Rectangle((int)x, (int)y, size.Width, size.Height);
            DrawRotatedText(g, labelRect, text, rotation, font, color, Alignment4.Center, Alignment4.Center);
        }
    }
}
