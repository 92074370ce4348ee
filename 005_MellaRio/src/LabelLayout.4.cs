/*
 * Lays out and draws the labels, tick segments and band positions along a horizontal chart axis
 * inside bounds. LayoutItems returns early when MathHelper.aevq(bounds) holds, and hands Time
 * scales to PaintCells. Otherwise it places a label band from canvas.arto and splits bounds.Width
 * into equal slots. For each slot it draws the label text, calls LayoutRow for tick segments and
 * calls PaintBands at band positions. Multi-level category rows, when present, go to
 * LayoutCellRows at the end. LayoutRow picks the side or sides of the axis for each tick from the
 * canvas label position. SelectRangeTarget can flip that choice.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Xml.Schema;
using Spire.License;
using Microsoft.Win32;
using System.Web;
using System.Collections.Generic;
using System.Windows.Forms;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;
using MellaRio.Core.Collections;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Evaluator;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Interface;
using MellaRio.Core.Spreadsheet.Pictures;
using MellaRio.Core.Spreadsheet.Styles;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts.Formatting;

internal partial struct LabelLayout
{
    /// <summary>
    /// Label slots are equal: step = bounds.Width / divisions. In the else branch below, each label
    /// is pulled back half a step so it sits on a division point. Example: 5 labels, width 400,
    /// neither flag set gives divisions 4 and step 100. Label 0 is centred at X and label 4 at
    /// X+400. With either flag set, divisions is 5 and step 80, so label 0 is centred at X+40.
    /// </summary>
    internal static void LayoutItems(RenderContext context, Canvas2 canvas, bool reversed, float axisY, Rectangle bounds, int itemCount, bool clipToBounds)
    {
        // When aevq reports true for bounds, nothing at all is drawn.
        if (MathHelper.aevq(bounds))
        {
            return;
        }
        // Time scales are drawn entirely by PaintCells; none of the slot logic below applies to
        // them.
        if (canvas.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Time)
        {
            PaintCells(context, canvas, reversed, axisY, bounds);
            return;
        }
        // Passes the segment from the left to the right edge of bounds at axisY to the
        // four-coordinate call on aruk(), before any label or tick.
        canvas.aruk().__n5feceb66ffc86f38d952786c((float)bounds.X, axisY, (float)bounds.Right, axisY);
        float labelTop = 0f;
        TextAlignment alignment = TextAlignment.Top;
        // The gap between bounds or axis and the label band. Any nonzero arto adds arut(), the
        // same length LayoutRow uses for tick segments, plus aruu().
        float offset = canvas.arun().abjr();
        if (canvas.arto != 0)
        {
            offset += canvas.arut() + canvas.aruu();
        }
        float anchorY = 0f;
        // arto 1 puts the band below bounds.Bottom. arto 2 puts it above bounds.Y, subtracting the
        // label height artj so the box ends at the gap and bottom-aligning it. arto 3 places it
        // beside axisY, above when reversed. arto 0 leaves labelTop at 0, but then no label is
        // drawn and the row pass is skipped.
        if (canvas.arto == 1)
        {
            labelTop = bounds.Bottom + offset;
            anchorY = bounds.Bottom + offset;
        }
        else if (canvas.arto == 2)
        {
            alignment = TextAlignment.Bottom;
            labelTop = bounds.Y - offset - canvas.artj;
            anchorY = bounds.Y - offset;
        }
        else if (canvas.arto == 3)
        {
            if (reversed)
            {
                labelTop = axisY - offset - canvas.artj;
                anchorY = axisY - offset;
                alignment = TextAlignment.Bottom;
            }
            else
            {
                labelTop = axisY + offset;
                anchorY = axisY + offset;
            }
        }
        PlotArea2 plotArea = canvas.arui();
        plotArea.aleg();
        LabelStyle style = canvas.arun();
        ArrayList cells;
        ArrayList[] rows;
        // aruj() picks which pair of lists from the plot area's aleg() supplies the category cells
        // and the per-level row lists.
        if (canvas.aruj() != 0)
        {
            cells = plotArea.aleg().ovt();
            rows = plotArea.aleg().ovw();
        }
        else
        {
            cells = plotArea.aleg().ovr();
            rows = plotArea.aleg().ovv();
        }
        bool hasLabels = true;
        // Label text for every slot is suppressed when the first cell's value is null or empty.
        // This only applies while the canvas flag is false and the label interval is positive.
        if (cells != null && cells.Count > 0)
        {
            CellValue4 firstCell = (CellValue4)cells[0];
            if (!canvas.__nc2356069e9d1e79ca9243781() && canvas.__n535fa30d7e25dd8a49f15367() > 0)
            {
                if (firstCell.__n5feceb66ffc86f38d952786c() == null || firstCell.__n5feceb66ffc86f38d952786c().Equals(""))
                {
                    hasLabels = false;
                }
            }
        }
        // Label text is formatted from the cells' own format and date flag when the style asks for
        // it or when multi-level rows exist. Either way, cells must be non-empty.
        bool useSourceFormat = false;
        if (style.__n4e07408562bedb8b60ce05c1() && cells.Count > 0)
        {
            useSourceFormat = true;
        }
        if (rows != null && rows.Length > 0 && cells.Count > 0)
        {
            useSourceFormat = true;
        }
        int divisions;
        int labelCount = itemCount;
        // With artr set, the label count comes from the canvas value instead of itemCount,
        // truncated toward zero by the int cast.
        if (canvas.artr)
        {
            labelCount = (int)canvas.__nb17ef6d19c7a5b1ee83b907c();
        }
        if (canvas.__n5feceb66ffc86f38d952786c() || plotArea.__ne29c9c180c6279b0b02abd6a())
        {
            divisions = labelCount;
        }
        else
        {
            // A single label would give zero divisions and a division by zero at the step, so it
            // is raised to 1.
            divisions = labelCount - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }
        double step = (double)bounds.Width / (double)divisions;
        SizeF labelArea = new SizeF(canvas.artk, canvas.artj);
        // -1 marks that nothing has been drawn yet. A later tick or band is skipped if it falls
        // within half of aruk().agyc() of the last one drawn.
        float lastTickX = -1f;
        float lastBandX = -1f;
        for (int index = 0; index < labelCount; index++)
        {
            double labelEnd = (index + 1) * step;
            if (!canvas.__n5feceb66ffc86f38d952786c() && !canvas.arui().__ne29c9c180c6279b0b02abd6a())
            {
                labelEnd -= step / 2d;
            }
            float tickX;
            float labelStart;
            float labelCenter;
            // When this flag is set, positions mirror and are measured leftward from the right
            // edge of bounds.
            if (canvas.__n73475cb40a568e8da8a045ce())
            {
                tickX = (float)(bounds.X + bounds.Width - (index + 1) * step);
                labelStart = (float)(bounds.X + bounds.Width - labelEnd);
                labelCenter = (float)(bounds.X + bounds.Width - labelEnd + step / 2d);
            }
            else
            {
                tickX = (float)(bounds.X + (index + 1) * step);
                labelStart = (float)(bounds.X + labelEnd - step);
                labelCenter = (float)(bounds.X + labelEnd - step / 2d);
            }
            // A label is drawn only when arto is nonzero, the slot index is a multiple of the
            // label interval, artn holds a value for it and hasLabels is still true.
            if (canvas.arto != 0 && index % canvas.__n535fa30d7e25dd8a49f15367() == 0 && index < canvas.artn.Count && hasLabels)
            {
                string text;
                Color color = style.__n6b86b273ff34fce19d6b804e();
                if (useSourceFormat)
                {
                    // If there are fewer cells than labels, the extra labels get an empty format
                    // and a false date flag.
                    string format = index < cells.Count ? ((CellValue4)cells[index]).__nd4735e3a265e16eee03f5971() : "";
                    bool isDate = index < cells.Count && ((CellValue4)cells[index]).__n6b86b273ff34fce19d6b804e();
                    text = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), canvas.artn[index], format, isDate);
                    color = TextFormatter2.ybm(canvas.artn[index], format, color);
                }
                else
                {
                    text = FormatCellValue(canvas, canvas.artn[index]);
                    color = TextFormatter2.ybm(canvas.artn[index], style.__nd4735e3a265e16eee03f5971(), color);
                }
                // Label height never exceeds artj and shrinks to the measured text height when
                // that is smaller.
                float labelHeight = canvas.artj;
                Size measured = TextLayoutHelper.MeasureTextSize2(context, text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), labelArea, TextAlignment.Center, TextAlignment.Center);
                if (measured.Height < canvas.artj)
                {
                    labelHeight = measured.Height;
                }
                // The label box is artk wide, centred at labelStart + step/2, with its top at
                // labelTop.
                RectangleF labelRect = new RectangleF((float)(labelStart + step / 2d - canvas.artk / 2f), labelTop, canvas.artk, labelHeight);
                // Angles beyond ±90 are normalised in the style itself, so later labels see the
                // new value. 1000 becomes 0. Otherwise the C# remainder keeps the sign: 135
                // becomes 45 and -100 becomes -10.
                if (Math.Abs(style.__nef2d127de37b942baad06145()) > 90)
                {
                    if (style.__nef2d127de37b942baad06145() == 1000)
                    {
                        style.__n5feceb66ffc86f38d952786c(0);
                    }
                    else
                    {
                        style.__n5feceb66ffc86f38d952786c(style.__nef2d127de37b942baad06145() % 90);
                    }
                }
                // Horizontal and vertical text is drawn trimmed inside a rectangle. Any other
                // angle goes to DrawAngledText, anchored at the label centre and anchorY.
                if (style.__nef2d127de37b942baad06145() == 0 || style.__nef2d127de37b942baad06145() == 90 || style.__nef2d127de37b942baad06145() == -90)
                {
                    TextAlignment horizontal = TextAlignment.Center;
                    TextAlignment vertical = TextAlignment.Center;
                    if (style.__nef2d127de37b942baad06145() == 90 || style.__nef2d127de37b942baad06145() == -90)
                    {
                        Size rotatedSize = TextLayoutHelper.MeasureTextSize2(context, text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), labelRect.Size, horizontal, vertical);
                        // The layout box swaps height and width because vertical text runs along
                        // what is the box's height on screen.
                        SizeF textSize = TextLayoutHelper.MeasureTextLayout(context, text, style.__n5feceb66ffc86f38d952786c(), new SizeF(labelRect.Height, labelRect.Width));
                        RectangleF rotatedRect = new RectangleF((float)(labelStart + step / 2d - rotatedSize.Width / 2), labelTop, (float)rotatedSize.Width, (float)rotatedSize.Height);
                        // Shifts the rotated box up by half the difference between its height and
                        // the laid-out text length.
                        rotatedRect.Y -= (rotatedSize.Height - textSize.Width) / 2f;
                        // A box narrower than it is tall is widened to the laid-out text height
                        // plus one pixel.
                        if (rotatedRect.Width < rotatedSize.Height)
                        {
                            rotatedRect.Width = textSize.Height + 1f;
                        }
                        DrawTrimmedRotatedText(context, Rectangle.Round(rotatedRect), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, horizontal, vertical);
                    }
                    else
                    {
                        DrawTrimmedRotatedText(context, Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, horizontal, vertical);
                    }
                }
                else
                {
                    DrawAngledText(plotArea.__n5feceb66ffc86f38d952786c(), text, new PointF(labelCenter, anchorY), new SizeF(canvas.artk, labelHeight), style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, canvas.arub());
                }
            }
            // Before the first slot, a tick is drawn at the start edge. The band position half a
            // group before that edge is painted only if it lies strictly inside bounds.
            if (index == 0)
            {
                float startX;
                if (canvas.__n73475cb40a568e8da8a045ce())
                {
                    startX = bounds.Right;
                }
                else
                {
                    startX = bounds.X;
                }
                if (startX >= bounds.X && startX <= bounds.X + bounds.Width)
                {
                    LayoutRow(context, canvas, reversed, startX, axisY, bounds);
                }
                float startBandX = startX;
                if (canvas.__n73475cb40a568e8da8a045ce())
                {
                    startBandX += (float)(step * canvas.__nb7a56873cd771f2c446d369b() / 2d);
                }
                else
                {
                    startBandX -= (float)(step * canvas.__nb7a56873cd771f2c446d369b() / 2d);
                }
                if (startBandX > bounds.X && startBandX < bounds.X + bounds.Width)
                {
                    PaintBands(context, canvas, reversed, startBandX, axisY, bounds);
                }
            }
            // Every group-th slot ends with a tick at the slot's far edge and a band half a group
            // back. Example: step 80 and group 2 give, at index 1, tickX = X+160 and bandX = X+80.
            if ((index + 1) % canvas.__nb7a56873cd771f2c446d369b() == 0)
            {
                if (tickX >= bounds.X && tickX <= bounds.X + bounds.Width && Math.Abs(lastTickX - tickX) > canvas.aruk().agyc() / 2f)
                {
                    LayoutRow(context, canvas, reversed, tickX, axisY, bounds);
                    lastTickX = tickX;
                }
                float bandX = tickX;
                if (canvas.__n73475cb40a568e8da8a045ce())
                {
                    bandX += (float)(step * canvas.__nb7a56873cd771f2c446d369b() / 2d);
                }
                else
                {
                    bandX -= (float)(step * canvas.__nb7a56873cd771f2c446d369b() / 2d);
                }
                if (bandX > bounds.X && bandX < bounds.X + bounds.Width && Math.Abs(lastBandX - bandX) > canvas.aruk().agyc() / 2f)
                {
                    PaintBands(context, canvas, reversed, bandX, axisY, bounds);
                    lastBandX = bandX;
                }
            }
        }
        // The multi-level row pass needs row lists, cells and a nonzero arto.
        if (rows == null || rows.Length <= 0 || cells.Count <= 0 || canvas.arto == 0)
        {
            return;
        }
        // Each row level plus one gets the same gap. Example: two row levels and a gap of 10 give
        // 30.
        float rowsHeight = (rows.Length + 1) * offset;
        IList firstRow = rows[0];
        CellValue4 firstItem = (CellValue4)firstRow[0];
        string firstText = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), firstItem.__n5feceb66ffc86f38d952786c(), firstItem.__nd4735e3a265e16eee03f5971(), firstItem.__n6b86b273ff34fce19d6b804e());
        // The first item of the first row is measured unrotated within bounds. In arto 3 its
        // height pulls labelTop back toward the axis.
        Size firstSize = TextLayoutHelper.MeasureTextSize2(canvas.arui().__n5feceb66ffc86f38d952786c(), firstText, 0, style.__n5feceb66ffc86f38d952786c(), bounds.Size, TextAlignment.Center, TextAlignment.Center);
        float lineY = 0f;
        bool above = true;
        // As above, arto picks the side: below bounds, above bounds, or beside axisY depending on
        // reversed. lineY is the edge or axis the rows start from.
        if (canvas.arto == 1)
        {
            labelTop = bounds.Bottom + rowsHeight + canvas.arti;
            lineY = bounds.Bottom;
            above = false;
        }
        else if (canvas.arto == 2)
        {
            labelTop = bounds.Y - rowsHeight - canvas.arti;
            lineY = bounds.Y;
            above = true;
        }
        else if (canvas.arto == 3)
        {
            if (reversed)
            {
                labelTop = axisY - rowsHeight - canvas.arti + firstSize.Height;
                above = true;
            }
            else
            {
                labelTop = axisY + rowsHeight + canvas.arti - firstSize.Height;
                above = false;
            }
            lineY = axisY;
        }
        // Rows start from the same edge as the slots: the right edge when positions are mirrored.
        float rowX;
        if (canvas.__n73475cb40a568e8da8a045ce())
        {
            rowX = bounds.Right;
        }
        else
        {
            rowX = bounds.X;
        }
        LayoutCellRows(context, rows, rowX, labelTop, offset, above, canvas, step, style, alignment, lineY, bounds, clipToBounds);
    }

    /// <summary>
    /// Draws a vertical segment of length arut() at x, above y, below y, both or neither. Cross
    /// draws both sides and None draws neither. Inside draws above, or below when reversed. Outside
    /// draws the opposite side. A set artq on the target from SelectRangeTarget swaps the side for
    /// Inside and Outside.
    /// </summary>
    private static void LayoutRow(RenderContext context, Canvas2 canvas, bool reversed, float x, float y, Rectangle bounds)
    {
        Canvas2 target = SelectRangeTarget(canvas);
        bool drawAbove = false;
        bool drawBelow = false;
        switch (canvas.__n3fdba35f04dc8c462986c992())
        {
        case LabelPosition4.Cross:
            drawAbove = true;
            drawBelow = true;
            break;
        case LabelPosition4.Inside:
            drawAbove = true;
            if (reversed)
            {
                drawAbove = false;
                drawBelow = true;
            }
            if (target.artq)
            {
                if (reversed)
                {
                    drawAbove = true;
                    drawBelow = false;
                }
                else
                {
                    drawAbove = false;
                    drawBelow = true;
                }
            }
            break;
        case LabelPosition4.None:
            break;
        case LabelPosition4.Outside:
            drawBelow = true;
            if (reversed)
            {
                drawBelow = false;
                drawAbove = true;
            }
            if (target.artq)
            {
                if (reversed)
                {
                    drawAbove = false;
                    drawBelow = true;
                }
                else
                {
                    drawAbove = true;
                    drawBelow = false;
                }
            }
            break;
        }
        if (drawAbove)
        {
            canvas.aruk().__n5feceb66ffc86f38d952786c(x, y - canvas.arut(), x, y);
        }
        if (drawBelow)
        {
            canvas.aruk().__n5feceb66ffc86f38d952786c(x, y, x, y + canvas.arut());
        }
    }
}
