/*
 * Draws a vertical date axis: the axis line, its labels, tick marks and short run segments at the
 * boundaries of a second date step. DrawRunColumns turns date serials into pixel offsets through
 * GetDateDifference and AddDateUnits, using unitSize pixels per date unit. It walks the axis
 * values first and then the run boundaries, starting from either the top or the bottom edge of
 * bounds. Each run boundary inside bounds goes to DrawRunSegment, which chooses whether the short
 * horizontal stroke reaches right of x, left of x, or both.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial struct LabelLayout
{
    // Tick mark at a unit boundary
    private static void DrawRunSegment(RenderContext3 context, AxisScale axis, bool mirrored, float x, float y, System.Drawing.Rectangle bounds)
    {
        // child.odw inverts the side chosen below for Inside and Outside, and it is read even when
        // kind is Cross.
        AxisScale child = GetChildNode(axis);
        bool drawForward = false;
        bool drawBackward = false;
        // Cross draws on both sides, Inside starts forward and Outside starts backward. mirrored
        // swaps that side and child.odw swaps it once more, so mirrored with odw set gives the
        // unmirrored default. Any other kind draws nothing.
        EdgeKind kind = axis.__n4523540f1504cd17100c4835();
        switch (kind)
        {
            case EdgeKind.Cross:
                drawForward = true;
                drawBackward = true;
                break;
            case EdgeKind.Inside:
                drawForward = true;
                if (mirrored)
                {
                    drawForward = false;
                    drawBackward = true;
                }
                if (child.odw)
                {
                    if (mirrored)
                    {
                        drawForward = true;
                        drawBackward = false;
                    }
                    else
                    {
                        drawForward = false;
                        drawBackward = true;
                    }
                }
                break;
            case EdgeKind.Outside:
                drawBackward = true;
                if (mirrored)
                {
                    drawBackward = false;
                    drawForward = true;
                }
                if (child.odw)
                {
                    if (mirrored)
                    {
                        drawForward = false;
                        drawBackward = true;
                    }
                    else
                    {
                        drawForward = true;
                        drawBackward = false;
                    }
                }
                break;
        }
        // Forward reaches axis.ofb() pixels right of x and backward the same length left of x,
        // both along y in the axis.oeq() style.
        if (drawForward)
        {
            LineDrawer.wtv(context, x, y, x + axis.ofb(), y, axis.oeq());
        }
        if (drawBackward)
        {
            LineDrawer.wtv(context, x - axis.ofb(), y, x, y, axis.oeq());
        }
    }

    private static void DrawRunColumns(RenderContext3 context, AxisScale axis, bool mirrored, float x, System.Drawing.Rectangle bounds)
    {
        ArrayList values = axis.odt;
        ChartData2 data = axis.oen();

        // Axis line
        LineDrawer.wtv(context, x, bounds.Y, x, bounds.Bottom, axis.oeq());
        // labelX stays 0 when axis.odu is not 1, 2 or 3, but labels are skipped entirely when odu
        // is 0.
        float labelX = 0f;
        float offset = axis.oet().hcx();
        TextAlignment alignment = TextAlignment.Far;

        // Mode 1 puts labels outside the left edge of bounds, right-aligned against it. Mode 2
        // puts them outside the right edge, left-aligned. Mode 3 puts them beside the axis line at
        // x: to its right when mirrored, to its left otherwise. offset is the gap taken from the
        // style.
        switch (axis.odu)
        {
            case 1:
                labelX = bounds.X - axis.odn - offset;
                break;
            case 2:
                labelX = bounds.Right + offset;
                alignment = TextAlignment.Near;
                break;
            case 3:
                if (mirrored)
                {
                    labelX = x + offset;
                    alignment = TextAlignment.Near;
                }
                else
                {
                    labelX = x - offset - axis.odn;
                }
                break;
        }

        TextStyle style = axis.oet();
        ArrayList groups;
        ArrayList[] groupMarks;
        bool grouped;
        // axis.oeo() selects which of the two item lists, mark arrays and grouped flags on
        // data.afnh() apply to this axis.
        if (axis.oeo() == 0)
        {
            groups = data.afnh().aqbp();
            groupMarks = data.afnh().aqbt();
            grouped = data.afnh().aqbk;
        }
        else
        {
            groups = data.afnh().aqbr();
            groupMarks = data.afnh().aqbu();
            grouped = data.afnh().aqbl;
        }

        // Group overrides need items to exist plus either the style flag or a non-empty mark
        // array, and they are applied only when grouped is also set.
        bool hasGroups = false;
        if (style.__n4e07408562bedb8b60ce05c1() && groups.Count > 0)
        {
            hasGroups = true;
        }
        if (groupMarks != null && groupMarks.Length > 0 && groups.Count > 0)
        {
            hasGroups = true;
        }

        int unitCount;
        int maximum = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
        int minimum = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
        Affine2D origin = axis.__nd4735e3a265e16eee03f5971();
        // In the centered case each value sits in the middle of its own slot, so a
        // GetDateDifference of 9 between min and max needs 10 slots. Otherwise the count is kept
        // at least 1 so unitSize stays finite.
        if (data.__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c() || data.__ne29c9c180c6279b0b02abd6a())
        {
            unitCount = GetDateDifference(origin, maximum, minimum, axis.oen().__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            unitCount = GetDateDifference(origin, maximum, minimum, axis.oen().__n7a61b53701befdae0eeeffae());
            if (unitCount == 0)
            {
                unitCount = 1;
            }
        }

        // Pixels per date unit: a bounds 300 px high over 10 units gives 30.
        double unitSize = (double)bounds.Height / (double)unitCount;
        float tickY;
        // When axis.__n44cb730c420480a0477b505a() is true, positions are measured down from
        // bounds.Y; otherwise they are measured up from the bottom edge. runY below makes the same
        // choice.
        if (axis.__n44cb730c420480a0477b505a())
        {
            tickY = bounds.Y;
        }
        else
        {
            tickY = bounds.Y + bounds.Height;
        }

        // Labels and tick marks
        for (int index = 0; index < values.Count; index++)
        {
            // Each entry of axis.odt must print as an integer date serial, or int.Parse throws.
            int value = int.Parse(axis.odt[index].ToString());
            int distance = GetDateDifference(origin, value, minimum, axis.oen().__n7a61b53701befdae0eeeffae());
            float position = (float)(unitSize * distance);
            // step is the pixel length from value to value plus one AddDateUnits interval, so
            // tickY accumulates from tick to tick instead of being derived from position.
            float step = (float)(unitSize * GetDateDifference(origin, AddDateUnits(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), value, axis.oen().__n7a61b53701befdae0eeeffae()), value, axis.oen().__n7a61b53701befdae0eeeffae()));
            // Centering shifts a label by half a slot: with 30 px units, distance 3 gives 90, then
            // 105.
            if (axis.__n5feceb66ffc86f38d952786c() || data.__ne29c9c180c6279b0b02abd6a())
            {
                position += (float)(unitSize / 2d);
            }

            float labelY;
            if (axis.__n44cb730c420480a0477b505a())
            {
                tickY += step;
                labelY = bounds.Y + position;
            }
            else
            {
                tickY -= step;
                labelY = bounds.Y + bounds.Height - position;
            }
            // Subtracting half the label height axis.odo centers the label box on its position.
            labelY -= axis.odo / 2f;

            // Only every nth value is labelled, with n taken from
            // axis.__n535fa30d7e25dd8a49f15367(), and no value is labelled when odu is 0.
            if (axis.odu != 0 && index % axis.__n535fa30d7e25dd8a49f15367() == 0)
            {
                Color color = style.__n6b86b273ff34fce19d6b804e();
                string text = FormatCellValue(axis, axis.odt[index]);
                color = TextFormatter.ApplyFormat(axis.odt[index], style.__nd4735e3a265e16eee03f5971(), color);
                // The first item whose date serial equals this value replaces both text and color,
                // and later matches are ignored.
                if (hasGroups && grouped)
                {
                    foreach (LabelItem item in groups)
                    {
                        if (LayoutCalculator.ToDateSerial(item.__n5feceb66ffc86f38d952786c(), data.__n7a61b53701befdae0eeeffae()) == Convert.ToInt32(axis.odt[index]))
                        {
                            string itemText = item.__nd4735e3a265e16eee03f5971();
                            bool itemFlag = item.__n6b86b273ff34fce19d6b804e();
                            text = TextFormatter.ApplyFormat(axis.oen().__n3d914f9348c9cc0ff8a79716(), axis.odt[index], itemText, itemFlag);
                            color = TextFormatter.ApplyFormat(axis.odt[index], itemText, color);
                            break;
                        }
                    }
                }
                var rectf = new RectangleF(labelX, labelY, axis.odn, axis.odo);
                DrawAlignedText(context, Rectangle.Round(rectf), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
            }

            // Ticks use their own stride and are dropped once tickY leaves bounds, because step
            // keeps accumulating past the edge.
            if (index % axis.__nb7a56873cd771f2c446d369b() == 0 && tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height)
            {
                DrawBorderedLine(context, axis, mirrored, x, tickY);
            }
        }

        // Boundaries of the larger date unit
        float runY;
        if (axis.__n44cb730c420480a0477b505a())
        {
            runY = bounds.Y;
        }
        else
        {
            runY = bounds.Y + bounds.Height;
        }
        // previous walks from minimum in steps of the second interval, while limit tracks the next
        // boundary of the label interval. A step landing exactly on limit is not drawn and moves
        // limit on.
        int previous = minimum;
        int limit = AddDateUnits(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), minimum, axis.oen().__n7a61b53701befdae0eeeffae());
        do
        {
            bool drawRun = true;
            int next = AddDateUnits(axis.__nd4735e3a265e16eee03f5971(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), previous, axis.oen().__n7a61b53701befdae0eeeffae());
            if (next == limit)
            {
                drawRun = false;
                limit = AddDateUnits(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), limit, axis.oen().__n7a61b53701befdae0eeeffae());
            }
            if (next >= limit)
            {
                limit = AddDateUnits(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), limit, axis.oen().__n7a61b53701befdae0eeeffae());
            }
            float advance = (float)(unitSize * GetDateDifference(origin, next, previous, axis.oen().__n7a61b53701befdae0eeeffae()));
            // A zero advance would leave runY unchanged and the loop would never end, so the walk
            // stops here.
            if (advance == 0f)
            {
                break;
            }
            if (axis.__n44cb730c420480a0477b505a())
            {
                runY += advance;
            }
            else
            {
                runY -= advance;
            }
            if (drawRun && runY >= bounds.Y && runY <= bounds.Y + bounds.Height)
            {
                DrawRunSegment(context, axis, mirrored, x, runY, bounds);
            }
            previous = next;
        }
        while (runY >= bounds.Y && runY <= bounds.Y + bounds.Height);
    }
}
