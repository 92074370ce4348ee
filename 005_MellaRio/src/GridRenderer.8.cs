/*
 * Places the value labels of a radial axis around a circle centered in the given rectangle and
 * draws each one. It picks the custom or default label list from the chart area's layout and
 * resolves each label's text and color. It then measures the label and puts it at an evenly spaced
 * angle, shifting the box so it sits outside the circle, on the side away from the center.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct GridRenderer {
    /// <summary>
    /// Returns without drawing when the rectangle is empty, the axis is not visible or its item
    /// kind is Hidden.
    /// </summary>
    internal static void LayoutRadialItems(RenderContext A_0, LayoutEngine A_1, AxisRange A_2, Rectangle A_3) {
        if (MathHelper.IsEmpty(A_3))
        {
            return;
        }
        if (!A_2.IsVisible())
        {
            return;
        }
        bool a = A_2.GetItemKind() != ItemKind.Hidden;
        if (!a)
        {
            return;
        }
        ChartArea b = A_2.GetChartArea();
        TextStyle2 labels = A_2.GetLabelStyle();
        A_1.ResetLabels(0);
        ArrayList arrayList;
        // A nonzero label mode takes the layout's labels and zero takes its default labels; each
        // list is reset in the layout right after it is read.
        if (A_2.GetLabelMode() != 0)
        {
            arrayList = b.GetLayout().GetLabels();
            b.GetLayout().ResetLabels();
        }
        else
        {
            arrayList = b.GetLayout().GetDefaultLabels();
            b.GetLayout().ResetDefaultLabels();
        }
        float offset = A_2.GetLabelStyle().GetOffset();
        int count = ListBuilder.CountItems(A_1.GetValues());
        // Each value gets an equal share of the full circle; with 4 values the step is 90 degrees.
        double step = Math.PI * 2.0 / count;
        double centerX = A_3.X + A_3.Width / 2.0;
        double centerY = A_3.Y + A_3.Height / 2.0;
        // Starts one step past 90 degrees because the loop subtracts the step before use, so the
        // first label sits at the top and later angles decrease, down to just above -270 degrees.
        double angleRad = Math.PI / 2.0 + step;
        double radius = A_3.Width / 2;
        for (int index = 0; index < count; index++)
        {
            angleRad -= step;
            string text;
            Color color = labels.GetColor();
            SizeF size = new SizeF(A_2.MaxLabelWidth, A_2.MaxLabelHeight);
            if (labels.HasCustomLabels() && arrayList.Count > 0)
            {
                // Indexes past the end of the custom list get empty text and no auto text.
                string labelText = index < arrayList.Count ? ((LabelItem)arrayList[index]).GetText() : "";
                bool autoText = index < arrayList.Count && ((LabelItem)arrayList[index]).IsAutoText();
                text = TextFormatter2.Resolve(b.GetLabelFormat(), A_2.Values[index], labelText, autoText);
                color = TextFormatter2.Resolve(A_2.Values[index], labelText, color);
            }
            else
            {
                text = FormatCellValue(A_2, A_2.Values[index]);
                color = TextFormatter2.Resolve(A_2.Values[index], labels.GetFormat(), color);
            }
            Font font = labels.GetFont();
            int fontOri = labels.GetRotation();
            Size size2 = TextMeasurer2.Measure(A_2.GetChartArea().GetGraphics(), text, fontOri, font, size, TextAlignment.Center, TextAlignment.Center);
            double x = (radius + offset) * Math.Cos(angleRad);
            double y = (radius + offset) * Math.Sin(angleRad);
            double angle = angleRad / Math.PI * 180.0;
            // With 4 labels the angles are 90, 0, -90 and -180: at 90 and -90 x moves by half the
            // width to center the box, at 0 the text starts at the point, and at -180 the full
            // width is subtracted so the text ends there.
            if (angle >= -135.0 && angle <= -45.0)
            {
                x = (float)(x + (angle + 45.0) * size2.Width / 90.0);
            }
            else if (angle <= -225.0 && angle >= -270.0)
            {
                x = (float)(x - (angle + 315.0) * size2.Width / 90.0);
            }
            else if (angle <= 90.0 && angle >= 45.0)
            {
                x = (float)(x - (angle - 45.0) * size2.Width / 90.0);
            }
            else if (angle <= -135.0 && angle >= -225.0)
            {
                x -= size2.Width;
            }
            // Here y grows upward: at 90 the full height is added so the box rests on the point,
            // at 0 and -180 half is added, and at -90 nothing is added.
            if (angle >= -225.0 && angle <= -135.0)
            {
                y = (float)(y - (angle + 135.0) * size2.Height / 90.0);
            }
            else if (angle >= -45.0 && angle <= 45.0)
            {
                y = (float)(y + (angle + 45.0) * size2.Height / 90.0);
            }
            else if ((angle <= -225.0 && angle >= -270.0) || (angle <= 90.0 && angle >= 45.0))
            {
                y += size2.Height;
            }
            x = centerX + x;
            // Flips y, since screen y grows downward.
            y = centerY - y;
            Rectangle rectangle = new Rectangle((int)x, (int)y, size2.Width, size2.Height);
            DrawRotatedText(A_0, rectangle, text, fontOri, font, color, TextAlignment.Center, TextAlignment.Center);
        }
    }
}
