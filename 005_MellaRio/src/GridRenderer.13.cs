/*
 * Draws the labels and tick marks of a vertical value axis. PaintRow walks the axis's stored tick
 * values and maps each to a pixel height between the origin and the top of the plot. It formats
 * and draws each label beside the axis line, then calls the four-argument DrawRule for a tick at
 * that height. Afterwards the five-argument DrawRule steps evenly along the full axis span to draw
 * a second set of ticks. Both overloads pick which side of the line to draw on from an Alignment3
 * placement and from whether x lies right of akbf().afth().
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct GridRenderer
{
    internal static void PaintRow(RenderContext context, AxisRange axis)
    {
        int formatIndex = 3;
        if (axis.aqnd().akba().hin())
        {
            return;
        }
        ChartArea area = axis.aqnd();
        ElementKind2 kind = area.__n6b51d431df5d7f141cbececc();
        FontMetrics2 metrics = area.akbf();
        PointF origin = GeometryHelper.ajxb(area);
        // The axis line runs from the origin upward by the plot height aftf(), because screen y
        // shrinks going up.
        axis.aqnf().afxf(origin.X, origin.Y, origin.X, origin.Y - metrics.aftf());
        TextStyle2 style = axis.__ne7f6c011776e8db7cd330b54();
        // The number format and source-link flag come from the first point of the first series.
        // With no point, the format is empty and the flag is false.
        DataSeries2 series = area.akaz().oml(0);
        DataPoint2 point = series.afvs().hgz(0);
        string numberFormat = point != null ? point.__n4523540f1504cd17100c4835() : "";
        bool sourceLinked = point != null && point.__n4ec9599fc203d176a301536c();
        bool useSeriesFormat = false;
        if (style.__n4e07408562bedb8b60ce05c1() && point != null)
        {
            useSeriesFormat = true;
        }
        float labelX = 0f;
        TextAlignment alignment = TextAlignment.Right;
        // Right of afth(), labels sit right of the axis, left-aligned and starting aqng() past it.
        // Otherwise an aqmc-wide box ends aqng() left of the axis, right-aligned.
        if (origin.X > area.akbf().afth())
        {
            alignment = TextAlignment.Left;
            labelX = origin.X;
            labelX += axis.aqng();
        }
        else
        {
            labelX = origin.X - axis.aqmc;
            labelX -= axis.aqng();
        }
        ArrayList values = axis.aqmi;
        double maximum;
        // When this flag is set, maximum, minimum and major unit go through aqng(double). The tick
        // values stay raw; only their displayed value goes through aqnh.
        if (axis.__n3fdba35f04dc8c462986c992())
        {
            maximum = axis.aqng(axis.__nb17ef6d19c7a5b1ee83b907c());
        }
        else
        {
            maximum = axis.__nb17ef6d19c7a5b1ee83b907c();
        }
        double minimum;
        if (axis.__n3fdba35f04dc8c462986c992())
        {
            minimum = axis.aqng(axis.__nf5ca38f748a1d6eaf726b8a4());
        }
        else
        {
            minimum = axis.__nf5ca38f748a1d6eaf726b8a4();
        }
        double majorUnit;
        if (axis.__n3fdba35f04dc8c462986c992())
        {
            majorUnit = axis.aqng(axis.__n8527a891e224136950ff32ca());
        }
        else
        {
            majorUnit = axis.__n8527a891e224136950ff32ca();
        }
        for (int index = 0; index < axis.aqmi.Count; index++)
        {
            double value = (double)axis.aqmi[index];
            double displayValue;
            if (axis.__n3fdba35f04dc8c462986c992())
            {
                displayValue = axis.aqnh(value);
            }
            else
            {
                displayValue = value;
            }
            bool onStep;
            // A value is labelled only if its distance to a neighbour equals majorUnit exactly.
            // The first two indices compare with the next value, later ones with the previous
            // value. A value with no next neighbour passes.
            if (index - 1 > 0)
            {
                onStep = Math.Abs(MathHelper.aduv(value, Convert.ToDouble(values[index - 1]))) == majorUnit;
            }
            else
            {
                onStep = index + 1 >= values.Count || Math.Abs(MathHelper.aduv(value, Convert.ToDouble(values[index + 1]))) == majorUnit;
            }
            if (!onStep)
            {
                continue;
            }
            // Example: value 25, range 0 to 100 and height 200 give an offset of 50. The offset is
            // measured down from the top (origin.Y - 200 + 50) or up from the origin (origin.Y -
            // 50).
            float labelY = (float)((value - minimum) / (maximum - minimum) * area.akbf().aftf());
            if (axis.__n2c624232cdd221771294dfbb())
            {
                labelY = origin.Y - metrics.aftf() + labelY;
            }
            else
            {
                labelY = origin.Y - labelY;
            }
            // Hidden labels skip only the text; the tick at the end of the loop is still drawn.
            if (axis.__n6f4b6612125fb3a0daecd279() != ItemKind.Hidden)
            {
                // With this kind, 45 becomes 0.45 and the number format is replaced.
                if (ListBuilder.awyi(kind))
                {
                    displayValue /= 100d;
                    numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", formatIndex);
                }
                if (!axis.__n3fdba35f04dc8c462986c992())
                {
                    // Scales by ten to the integer power read here; a power of 3 turns 1.5 into
                    // 1500.
                    displayValue *= Math.Pow(10d, (double)(int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
                }
                Color color = style.__n6b86b273ff34fce19d6b804e();
                string text;
                // The series path formats with the point's format and link flag. The other path
                // uses FormatCellValue and the style's format. Either format may change the
                // colour.
                if (useSeriesFormat)
                {
                    text = TextFormatter2.xfv(area.__n3d914f9348c9cc0ff8a79716(), (object)displayValue, numberFormat, sourceLinked);
                    color = TextFormatter2.xfv((object)displayValue, numberFormat, color);
                }
                else
                {
                    text = FormatCellValue(axis, (object)displayValue);
                    color = TextFormatter2.xfv((object)displayValue, style.__nd4735e3a265e16eee03f5971(), color);
                }
                // The box is centred on labelY: labelY 150 with aqmd 20 spans 140 to 160.
                RectangleF bounds = new RectangleF(labelX, labelY - axis.aqmd / 2f, axis.aqmc, axis.aqmd);
                DrawRotatedText(context, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, alignment, TextAlignment.Center);
            }
            DrawRule(context, axis, origin.X, labelY);
        }
        // Draws the evenly spaced ticks over the whole span, from origin.Y - aftf() down to
        // origin.Y.
        DrawRule(context, axis, origin.X, origin.Y - metrics.aftf(), origin.Y);
    }

    /// <summary>
    /// Draws one tick of length aqng() at height y. It returns early when placement is None or
    /// afxg() is false. Cross draws both sides. Inside draws right, or left when x is past afth().
    /// Outside does the reverse.
    /// </summary>
    private static void DrawRule(RenderContext context, AxisRange axis, float x, float y)
    {
        if (axis.__n3fdba35f04dc8c462986c992() == Alignment3.None)
        {
            return;
        }
        if (!axis.aqnf().afxg())
        {
            return;
        }
        ChartArea area = axis.aqnd();
        // The result of this call is discarded.
        area.akbf();
        bool drawRight = false;
        bool drawLeft = false;
        Alignment3 placement = axis.__n3fdba35f04dc8c462986c992();
        switch (placement)
        {
            case Alignment3.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case Alignment3.Inside:
                drawRight = true;
                if (x > area.akbf().afth())
                {
                    drawRight = false;
                    drawLeft = true;
                }
                break;
            case Alignment3.Outside:
                drawLeft = true;
                if (x > area.akbf().afth())
                {
                    drawLeft = false;
                    drawRight = true;
                }
                break;
        }
        if (drawRight)
        {
            axis.aqnf().afxf(x, y, x + axis.aqng(), y);
        }
        if (drawLeft)
        {
            axis.aqnf().afxf(x - axis.aqng(), y, x, y);
        }
    }

    /// <summary>
    /// Repeats ticks of length aqnn() at fixed spacing between top and bottom, with the same side
    /// rules as the single-tick overload.
    /// </summary>
    private static void DrawRule(RenderContext context, AxisRange axis, float x, float top, float bottom)
    {
        if (axis.__n4523540f1504cd17100c4835() == Alignment3.None)
        {
            return;
        }
        if (!axis.aqnf().afxg())
        {
            return;
        }
        ChartArea area = axis.aqnd();
        area.akbf();
        bool drawRight = false;
        bool drawLeft = false;
        Alignment3 placement = axis.__n4523540f1504cd17100c4835();
        switch (placement)
        {
            case Alignment3.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case Alignment3.Inside:
                drawRight = true;
                if (x > area.akbf().afth())
                {
                    drawRight = false;
                    drawLeft = true;
                }
                break;
            case Alignment3.Outside:
                drawLeft = true;
                if (x > area.akbf().afth())
                {
                    drawLeft = false;
                    drawRight = true;
                }
                break;
        }
        // The spacing maps one unit onto pixels. Example: unit 10, range 0 to 50 and a span of 200
        // give a step of 40.
        float step = (float)(axis.__n4ec9599fc203d176a301536c() / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * (bottom - top));
        float start;
        // The walk goes from top downward, or from bottom upward with a negated step.
        if (axis.__n2c624232cdd221771294dfbb())
        {
            start = top;
        }
        else
        {
            start = bottom;
            step = -step;
        }
        float position = start;
        // The do-while always draws the first tick. The loop stops on a zero step or once position
        // leaves top..bottom. Example: bottom 300, top 100, step -40 draws 300, 260, 220, 180, 140
        // and 100, then stops at 60.
        do
        {
            if (drawRight)
            {
                axis.aqnf().afxf(x, position, x + axis.aqnn(), position);
            }
            if (drawLeft)
            {
                axis.aqnf().afxf(x - axis.aqnn(), position, x, position);
            }
            position += step;
        }
        while (step != 0 && top <= position && position <= bottom);
    }
}
