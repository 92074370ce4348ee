/*
 * Lays out and draws one category axis. It takes the line's two end points from the chart and
 * shifts the line by where the crossing value sits between the range's minimum and maximum. It
 * then splits the line into one slot per item and boxes each shown item's text beside its slot, on
 * a side picked by the chart flag, layout mode and line direction, before drawing the dashed path.
 */
using System;
using System.Drawing;

using MellaRio;
using Spire.License;

internal partial struct LabelLayout2
{
    // Draws the axis line (shifted by the crossing offset when needed) and places
    // each category label beside the line, then draws the dashed path.
    internal static void LayoutLabels(RenderContext context, ValueRange range)
    {
        // When ahby().agzr() is true on the range's chart, nothing is drawn, not even the line.
        if (range.ozg().ahby().agzr())
        {
            return;
        }

        ChartModel2 chart = range.ozg();
        chart.ahcd();
        PointF[] points = ChartLabelLayout.ComputeLeaderPoints(chart);
        ValueRange crossRange = chart.ahbz();
        double maximum = crossRange.ozp();
        double minimum = crossRange.ozq();
        double crossValue = crossRange.ozf();
        bool crossMatches = false;
        if (crossRange.__nf5ca38f748a1d6eaf726b8a4() == crossRange.__n4b227777d4dd1fc61c6f884f())
        {
            crossMatches = true;
        }
        // Turns the crossing value into a distance from the start of the axis: from the maximum
        // when the range is reversed, otherwise from the minimum.
        if (crossRange.__n44cb730c420480a0477b505a())
        {
            crossValue = maximum - crossValue;
        }
        else
        {
            crossValue -= minimum;
        }

        // Scales that distance to pixels along hly(); minimum 0, maximum 100, crossing 25 and
        // hly() 200 give 50, or 150 when reversed.
        int offset = (int)(crossValue / (maximum - minimum) * chart.ahcd().hly());
        if (offset != 0)
        {
            PenFactory.ycb(context, points[0].X, points[0].Y - offset, points[1].X, points[1].Y - offset, range.ozj());
        }
        if (chart.__n59e19706d51d39f66711c265() >= 0)
        {
            PenFactory.ycb(context, points[0].X, points[0].Y, points[1].X, points[1].Y, range.ozj());
        }
        // Only in Low mode do the end points themselves move by the offset, so the labels follow
        // the shifted line.
        if (range.__n6f4b6612125fb3a0daecd279() == LayoutMode2.Low)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
        }

        chart.ahbx();
        TextStyle style = range.ozm();
        chart.ahbx().arxp();
        float gap = range.ozm().hmn();

        double angle;
        // Angle from horizontal, between 0 and pi/2; a vertical line is set to pi/2 directly
        // because the slope would divide by zero.
        if (points[1].X == points[0].X)
        {
            angle = 1.5707963267948966;
        }
        else
        {
            angle = Math.Atan((double)Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }
        int degrees = MathHelper2.ayiu(180d * angle / 3.141592653589793);
        bool isFlat = false;
        // At or below the ayiq threshold in degrees the line counts as flat, and labels are
        // centred on their slot as on a horizontal line.
        if (degrees <= MathHelper2.ayiq)
        {
            isFlat = true;
        }

        // From X 0 to 400 with 4 items stepX is 100 and slot 1's centre is 150; with no items the
        // loop never runs.
        float stepX = (float)(points[1].X - points[0].X) / range.oym.Count;
        float stepY = (float)(points[1].Y - points[0].Y) / range.oym.Count;
        TextAlignment horizontal = TextAlignment.Center;
        TextAlignment vertical = TextAlignment.Center;

        for (int index = 0; index < range.oym.Count; index++)
        {
            int itemIndex = index;
            // Position follows index but the text follows itemIndex, so when reversed with 4 items
            // the first slot shows item 3.
            if (range.__n44cb730c420480a0477b505a())
            {
                itemIndex = range.oym.Count - 1 - index;
            }

            string text = "";
            text = FormatCellText(range, range.oym[itemIndex]);
            if (range.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None)
            {
                continue;
            }
            // With an interval of 2 only items 0, 2, 4 get text; the others leave their slots
            // empty.
            if (itemIndex % range.__n535fa30d7e25dd8a49f15367() != 0)
            {
                continue;
            }

            RectangleF bounds = RectangleF.Empty;
            // Reset on each pass because the branches below set only the alignments they change.
            horizontal = TextAlignment.Center;
            vertical = TextAlignment.Center;

            // A non-negative flag puts boxes gap pixels past the line on the +Y side; otherwise
            // boxes are placed only in Low mode with crossMatches false, and bounds otherwise
            // stays empty.
            if (chart.__n59e19706d51d39f66711c265() >= 0)
            {
                if (points[0].Y == points[1].Y)
                {
                    bounds.X = points[0].X + index * stepX + stepX / 2f - range.oyg / 2f;
                    bounds.Y = points[0].Y + gap;
                    vertical = TextAlignment.Top;
                    bounds.Width = range.oyg;
                    bounds.Height = range.oyh;
                }
                else if (isFlat)
                {
                    bounds.X = points[0].X + index * stepX + stepX / 2f - range.oyg / 2f;
                    bounds.Y = points[0].Y + index * stepY + stepY / 2f;
                    bounds.Y += gap;
                    vertical = TextAlignment.Top;
                    bounds.Width = range.oyg;
                    bounds.Height = range.oyh;
                }
                else
                {
                    // Half the box height over tan(angle) clears the sloping line across half the
                    // box, and gap over sin(angle) turns the gap into a horizontal run; at 90
                    // degrees this is just gap.
                    float shift = (float)(range.oyh / 2f / Math.Tan(angle) + gap / Math.Sin(angle));
                    // The slope's direction picks the side: left of the slot and right-aligned, or
                    // right of it and left-aligned.
                    if (stepX > 0f && stepY > 0f)
                    {
                        bounds.X = points[0].X + index * stepX + stepX / 2f - shift - range.oyg;
                        horizontal = TextAlignment.Right;
                    }
                    else if (stepX < 0f && stepY > 0f)
                    {
                        bounds.X = points[0].X + index * stepX + stepX / 2f + shift;
                        horizontal = TextAlignment.Left;
                    }
                    else if (stepX < 0f && stepY < 0f)
                    {
                        bounds.X = points[0].X + index * stepX + stepX / 2f - shift - range.oyg;
                        horizontal = TextAlignment.Right;
                    }
                    else
                    {
                        bounds.X = points[0].X + index * stepX + stepX / 2f + shift;
                        horizontal = TextAlignment.Left;
                    }
                    bounds.Y = points[0].Y + index * stepY + stepY / 2f - range.oyh / 2f;
                    bounds.Width = range.oyg;
                    bounds.Height = range.oyh;
                }
            }
            else if (!crossMatches && range.__n6f4b6612125fb3a0daecd279() == LayoutMode2.Low)
            {
                if (points[0].Y == points[1].Y)
                {
                    bounds.X = points[0].X + index * stepX + stepX / 2f - range.oyg / 2f;
                    // Mirrors the branch above: the box's bottom edge sits gap pixels from the
                    // line on the -Y side.
                    bounds.Y = points[0].Y - range.oyh - gap;
                    bounds.Width = range.oyg;
                    bounds.Height = range.oyh;
                }
                else if (isFlat)
                {
                    bounds.X = points[0].X + index * stepX + stepX / 2f - range.oyg / 2f;
                    bounds.Y = points[0].Y + index * stepY + stepY / 2f;
                    bounds.Y -= gap;
                    bounds.Y -= range.oyh;
                    vertical = TextAlignment.Bottom;
                    bounds.Width = range.oyg;
                    bounds.Height = range.oyh;
                }
                else
                {
                    float shift = (float)(range.oyh / 2f / Math.Tan(angle) + gap / Math.Sin(angle));
                    if (stepX > 0f && stepY < 0f)
                    {
                        bounds.X = points[0].X + index * stepX + stepX / 2f - shift - range.oyg;
                        horizontal = TextAlignment.Right;
                    }
                    else if (stepX < 0f && stepY < 0f)
                    {
                        bounds.X = points[0].X + index * stepX + stepX / 2f + shift;
                        horizontal = TextAlignment.Left;
                    }
                    else if (stepX < 0f && stepY > 0f)
                    {
                        bounds.X = points[0].X + index * stepX + stepX / 2f - range.oyg - shift;
                        horizontal = TextAlignment.Right;
                    }
                    else
                    {
                        bounds.X = points[0].X + index * stepX + stepX / 2f + shift;
                        horizontal = TextAlignment.Left;
                    }
                    bounds.Y = points[0].Y + index * stepY + stepY / 2f - range.oyh / 2f;
                    bounds.Width = range.oyg;
                    bounds.Height = range.oyh;
                }
            }

            // Skips empty or zero-sized boxes; the others are rounded to whole pixels.
            if (!bounds.IsEmpty && bounds.Width > 0f && bounds.Height > 0f)
            {
                DrawRotatedString(context, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), style.__n6b86b273ff34fce19d6b804e(), horizontal, vertical);
            }
        }

        // Receives the offset even when the end points were not moved.
        DrawDashedPath(context, range, offset, range.oym.Count);
    }
}
