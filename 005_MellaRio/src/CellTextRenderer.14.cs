/*
 * Draws a value axis beside a chart area: the axis line, a tick and an optional label for each
 * stored position that passes a major-step check, and then a run of evenly spaced minor ticks
 * along the axis. RenderCellText reads the axis scale from the cell, turns each position into a y
 * coordinate and calls DrawHorizontalLine for each tick it keeps. It ends with
 * DrawHorizontalLineWithOffset for the minor marks. Both helpers choose which side of the axis to
 * draw on by comparing x with the anchor's aftk value, so they share the same left or right rule
 * as the labels.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct CellTextRenderer
{
    internal static void RenderCellText(RenderContext context, CellContext2 cell)
    {
        if (cell.aqni().akbf().his())
        {
            return;
        }

        ChartArea area = cell.aqni();
        CellKind4 kind = area.__n6b51d431df5d7f141cbececc();
        AnchorInfo anchor = area.akbk();
        // The vertical segment from origin up to origin.Y minus anchor.afti() is the axis line
        // that every later y coordinate is measured against.
        PointF origin = Geometry.ajxg(area);
        cell.aqnk().afxi(origin.X, origin.Y, origin.X, origin.Y - anchor.afti());
        LabelStyle style = cell.__ne7f6c011776e8db7cd330b54();
        CellFormat3 format = area.akbe().omn(0);
        DataPoint point = format.afvv().hhe(0);
        string numberFormat = point != null ? point.__n4523540f1504cd17100c4835() : null;
        bool linkedToSource = point != null && point.__n4ec9599fc203d176a301536c();
        bool useSourceFormat = style.__n4e07408562bedb8b60ce05c1() && point != null;

        float left;
        Alignment4 alignment = Alignment4.Right;
        // Past aftk the labels sit to the right of the axis and are left-aligned. Otherwise a box
        // of width aqmh ends aqnl short of the axis and its text is right-aligned.
        if (origin.X > area.akbk().aftk())
        {
            alignment = Alignment4.Left;
            left = origin.X;
            left += cell.aqnl();
        }
        else
        {
            left = origin.X - cell.aqmh;
            left -= cell.aqnl();
        }

        ArrayList values = cell.aqmn;

        // When the flag is set, max, min and majorUnit all go through aqnl, so they match the
        // scale of the positions stored in aqmn.
        double max;
        if (cell.__n3fdba35f04dc8c462986c992())
        {
            max = cell.aqnl(cell.__nb17ef6d19c7a5b1ee83b907c());
        }
        else
        {
            max = cell.__nb17ef6d19c7a5b1ee83b907c();
        }

        double min;
        if (cell.__n3fdba35f04dc8c462986c992())
        {
            min = cell.aqnl(cell.__nf5ca38f748a1d6eaf726b8a4());
        }
        else
        {
            min = cell.__nf5ca38f748a1d6eaf726b8a4();
        }

        double majorUnit;
        if (cell.__n3fdba35f04dc8c462986c992())
        {
            majorUnit = cell.aqnl(cell.__n8527a891e224136950ff32ca());
        }
        else
        {
            majorUnit = cell.__n8527a891e224136950ff32ca();
        }

        for (int index = 0; index < cell.aqmn.Count; index++)
        {
            double position = (double)cell.aqmn[index];
            double value;
            if (cell.__n3fdba35f04dc8c462986c992())
            {
                value = cell.aqnm(position);
            }
            else
            {
                value = position;
            }

            // The first two entries compare against the next value and the rest against the
            // previous one. An entry is kept only when the absolute result of MathHelper.aduy
            // equals majorUnit exactly. A lone last entry at index 0 or 1 is always kept.
            bool onMajorStep;
            if (index - 1 <= 0)
            {
                onMajorStep = index + 1 >= values.Count
                    || Math.Abs(MathHelper.aduy(position, Convert.ToDouble(values[index + 1]))) == majorUnit;
            }
            else
            {
                onMajorStep = Math.Abs(MathHelper.aduy(position, Convert.ToDouble(values[index - 1]))) == majorUnit;
            }

            if (!onMajorStep)
            {
                continue;
            }

            // Maps the position linearly onto the axis height. With min 0, max 100, position 25
            // and height 200 this gives 50. The result is then measured down from the top, as
            // origin.Y − 200 + 50, or up from origin.Y, as origin.Y − 50.
            float y = (float)((position - min) / (max - min) * area.akbk().afti());
            if (cell.__n2c624232cdd221771294dfbb())
            {
                y = origin.Y - anchor.afti() + y;
            }
            else
            {
                y = origin.Y - y;
            }

            // Labels are skipped when the axis kind is None, but the tick below is still drawn for
            // every kept position.
            if (cell.__n6f4b6612125fb3a0daecd279() != AxisKind2.None)
            {
                // For kinds accepted by awyq, the value is divided by 100 and the point's number
                // format is replaced for this and all later labels.
                if (SeriesFactory.awyq(kind))
                {
                    value /= 100d;
                    numberFormat = RecordTableEnumerator.b("㌂\u2004", 12);
                }

                if (!cell.__n3fdba35f04dc8c462986c992())
                {
                    value = value * Math.Pow(10d, (double)(int)cell.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
                }

                Color textColor = style.__n6b86b273ff34fce19d6b804e();
                string text;
                // Without the source-format style the value goes through FormatCellValue. With it,
                // the point's number format and linked flag are used. In both cases the text
                // colour may be changed by the value.
                if (!useSourceFormat)
                {
                    text = FormatCellValue(cell, (object)value);
                    textColor = TextFormatter3.xfy((object)value, style.__nd4735e3a265e16eee03f5971(), textColor);
                }
                else
                {
                    text = TextFormatter3.xfy(area.__n3d914f9348c9cc0ff8a79716(), (object)value, numberFormat, linkedToSource);
                    textColor = TextFormatter3.xfy((object)value, numberFormat, textColor);
                }

                // The label box is centred vertically on the tick's y, with height aqmi, and is
                // rounded to whole pixels before it is drawn.
                RectangleF bounds = new RectangleF(left, y - cell.aqmi / 2f, cell.aqmh, cell.aqmi);
                DrawRotatedText(context, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), textColor, alignment, Alignment4.Center);
            }

            DrawHorizontalLine(context, cell, origin.X, y);
        }

        DrawHorizontalLineWithOffset(context, cell, origin.X, origin.Y - anchor.afti(), origin.Y);
    }

    private static void DrawHorizontalLine(RenderContext context, CellContext2 cell, float x, float y)
    {
        if (cell.__n3fdba35f04dc8c462986c992() == EdgeKind.None)
        {
            return;
        }
        if (!cell.aqnk().afxj())
        {
            return;
        }

        ChartArea area = cell.aqni();
        bool drawRight = false;
        bool drawLeft = false;
        // Cross draws on both sides. Inside draws to the right unless x is past aftk, and then it
        // draws to the left. Outside is the mirror of Inside. Each tick is aqnl long.
        switch (cell.__n3fdba35f04dc8c462986c992())
        {
            case EdgeKind.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case EdgeKind.Inside:
                drawRight = true;
                if (x > area.akbk().aftk())
                {
                    drawRight = false;
                    drawLeft = true;
                }
                break;
            case EdgeKind.Outside:
                drawLeft = true;
                if (x > area.akbk().aftk())
                {
                    drawLeft = false;
                    drawRight = true;
                }
                break;
        }

        if (drawRight)
        {
            cell.aqnk().afxi(x, y, x + cell.aqnl(), y);
        }
        if (drawLeft)
        {
            cell.aqnk().afxi(x - cell.aqnl(), y, x, y);
        }
    }

    private static void DrawHorizontalLineWithOffset(RenderContext context, CellContext2 cell, float x, float top, float bottom)
    {
        if (cell.__n4523540f1504cd17100c4835() == EdgeKind.None)
        {
            return;
        }
        if (!cell.aqnk().afxj())
        {
            return;
        }

        ChartArea area = cell.aqni();
        bool drawRight = false;
        bool drawLeft = false;
        switch (cell.__n4523540f1504cd17100c4835())
        {
            case EdgeKind.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case EdgeKind.Inside:
                drawRight = true;
                if (x > area.akbk().aftk())
                {
                    drawRight = false;
                    drawLeft = true;
                }
                break;
            case EdgeKind.Outside:
                drawLeft = true;
                if (x > area.akbk().aftk())
                {
                    drawLeft = false;
                    drawRight = true;
                }
                break;
        }

        // Converts the __n4ec9599fc203d176a301536c unit into pixels over the span. A unit of 5 on
        // a 0 to 100 scale across 200 pixels gives a step of 10.
        float step = (float)(cell.__n4ec9599fc203d176a301536c() / (cell.__nb17ef6d19c7a5b1ee83b907c() - cell.__nf5ca38f748a1d6eaf726b8a4()) * (bottom - top));
        float start;
        // The same direction flag used for labels decides whether marks start at the top and move
        // down, or start at the bottom with a negated step.
        if (cell.__n2c624232cdd221771294dfbb())
        {
            start = top;
        }
        else
        {
            start = bottom;
            step = -step;
        }

        float y = start;
        // The do-while draws at least one mark, at the start. It stops on a zero step, which would
        // otherwise never end, or once y leaves the range from top to bottom. These marks are aqns
        // long rather than aqnl.
        do
        {
            if (drawRight)
            {
                cell.aqnk().afxi(x, y, x + cell.aqns(), y);
            }
            if (drawLeft)
            {
                cell.aqnk().afxi(x - cell.aqns(), y, x, y);
            }
            y += step;
        }
        while (step != 0f && top <= y && y <= bottom);
    }
}
