/*
 * Draws one text label per spoke around a circular plot area, spaced evenly by angle. It first
 * checks the bounds and axis flags and stops early if labels should not be drawn. Otherwise it
 * measures each label, pushes it outward past the circle, shifts it according to its angle so it
 * sits beside the rim rather than over it, and draws it rotated.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisPainter
{
    internal static void DrawRadialLabels2(RenderContext3 context, ChartSheet sheet, AxisRange range, Rectangle bounds)
    {
        bool drawLabels;
        TextMetrics metrics;
        LabelStyle style;
        ArrayList items;
        float labelOffset;
        int count;
        double step;
        double centerX;
        double centerY;
        double angle;
        double radius;
        int index;
        string text;
        Color color;
        SizeF maxSize;
        string itemName;
        Font font;
        int rotation;
        Size textSize;
        double offsetX;
        double offsetY;
        double degrees;
        bool hasFlag;
        Rectangle textBounds;

        if (MathUtil.adhg(bounds))
        {
            return;
        }

        if (!range.__n19581e27de7ced00ff1ce50b())
        {
            return;
        }

        drawLabels = range.__n6f4b6612125fb3a0daecd279() != LayoutMode2.apyp;
        if (!drawLabels)
        {
            return;
        }

        metrics = range.apyi();
        style = range.apyn();
        sheet.oay(0);

        // The item list comes from one of two sources depending on this value. The matching
        // follow-up call is made only after the list has been fetched.
        if (range.apyj() == 0)
        {
            items = metrics.ajms().oax();
            metrics.ajms().obb();
        }
        else
        {
            items = metrics.ajms().oaz();
            metrics.ajms().obc();
        }

        labelOffset = range.apyn().aaar();
        count = AngleMath.awiy(sheet.obf());
        // Spokes are evenly spaced. With count 4, step is π/2, so labels land at 90°, 0°, -90° and
        // -180°.
        step = 2 * Math.PI / count;
        centerX = bounds.X + bounds.Width / 2d;
        centerY = bounds.Y + bounds.Height / 2d;
        // The angle starts one step past π/2 because the loop subtracts before use. The first
        // label therefore sits at the top, and later ones move clockwise.
        angle = Math.PI / 2 + step;
        // Integer division happens before widening, so an odd width of 101 gives a radius of 50.
        radius = bounds.Width / 2;
        for (index = 0; index < count; index++)
        {
            angle -= step;
            text = "";
            color = style.__n6b86b273ff34fce19d6b804e();
            maxSize = new SizeF(range.apxh, range.apxi);
            if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0)
            {
                itemName = "";
                hasFlag = false;
                // If there are fewer items than spokes, the extra labels use an empty name and a
                // false flag.
                if (index < items.Count)
                {
                    itemName = ((LabelItem2)items[index]).__nd4735e3a265e16eee03f5971();
                    hasFlag = ((LabelItem2)items[index]).__n6b86b273ff34fce19d6b804e();
                }
                text = TextFormatter2.wtg(metrics.__n3d914f9348c9cc0ff8a79716(), range.apxn[index], itemName, hasFlag);
                color = TextFormatter2.wtg(range.apxn[index], itemName, color);
            }
            else
            {
                text = FormatCellText(range, range.apxn[index]);
                color = TextFormatter2.wtg(range.apxn[index], style.__nd4735e3a265e16eee03f5971(), color);
            }

            font = style.__n5feceb66ffc86f38d952786c();
            rotation = style.__nef2d127de37b942baad06145();
            textSize = TextLayoutHelper.MeasureRotatedText(range.apyi().__n5feceb66ffc86f38d952786c(), text, rotation, font, maxSize, TextAlignment.apyl, TextAlignment.apyl);
            offsetX = (radius + labelOffset) * Math.Cos(angle);
            offsetY = (radius + labelOffset) * Math.Sin(angle);
            // The angle falls in (-270°, 90°], so the degree bands below cover every spoke.
            degrees = angle / Math.PI * 180;

            // These bands slide the box horizontally so it hugs the rim. At 90° the shift is
            // (90-45)·w/90 = w/2, which centers the label. At -90° it is -w/2. Between -135° and
            // -225° the box sits fully to the left. At 0° there is no shift, so the left edge
            // touches the rim.
            if (degrees >= -135 && degrees <= -45)
            {
                offsetX = (float)(offsetX + (degrees - -45) * textSize.Width / 90);
            }
            else if (degrees <= -225 && degrees >= -270)
            {
                offsetX = (float)(offsetX - (degrees - -315) * textSize.Width / 90);
            }
            else if (degrees <= 90 && degrees >= 45)
            {
                offsetX = (float)(offsetX - (degrees - 45) * textSize.Width / 90);
            }
            else if (degrees <= -135 && degrees >= -225)
            {
                offsetX -= textSize.Width;
            }

            // These bands apply the same adjustment vertically. At 0° the shift is +h/2 and at
            // -180° it is +h/2, which centers the label. Near the top, adding the full height
            // keeps the text above the circle once y is flipped.
            if (degrees >= -225 && degrees <= -135)
            {
                offsetY = (float)(offsetY - (degrees - -135) * textSize.Height / 90);
            }
            else if (degrees >= -45 && degrees <= 45)
            {
                offsetY = (float)(offsetY + (degrees + 45) * textSize.Height / 90);
            }
            else if (degrees <= -225 && degrees >= -270)
            {
                offsetY += textSize.Height;
            }
            else if (degrees <= 90 && degrees >= 45)
            {
                offsetY += textSize.Height;
            }

            offsetX = centerX + offsetX;
            // Screen y grows downward, so the mathematical y is subtracted from the center.
            offsetY = centerY - offsetY;
            textBounds = new Rectangle((int)offsetX, (int)offsetY, textSize.Width, textSize.Height);
            DrawRotatedText(context, textBounds, text, rotation, font, color, TextAlignment.apyl, TextAlignment.apyl);
        }
    }
}
