/*
 * Draws a chart's category axis line and its segment labels along the plot's rotated edge, then
 * finishes with a dashed stroke. It returns at once if the category axis is hidden. Otherwise it
 * turns the value axis's crossing point into a pixel offset and draws the axis line shifted by
 * that offset, at the base edge, or both. It then splits the edge into one equal segment per label
 * and places each label's box next to its segment's midpoint. The side of the line the box goes on
 * depends on the tick label side, the edge's slope and the direction of travel. DrawDashedStroke
 * runs last, using the same offset and label count.
 */
using System;
using System.Drawing;

internal partial struct DashPainter
{
    internal static void DrawSegmentLabels(RenderContext context, ValueAxis axis)
    {
        // A hidden category axis skips everything below, including the final dashed stroke.
        if (axis.GetChart().GetCategoryAxis().IsHidden())
        {
            return;
        }

        ChartModel chart = axis.GetChart();
        chart.GetPlotArea();
        PointF[] edges = PageLayout2.GetRotatedEdges(chart);
        ValueAxis valueAxis = chart.GetValueAxis();
        double maximum = valueAxis.GetMaximum();
        double minimum = valueAxis.GetMinimum();
        double crossAt = valueAxis.GetCrossesAt();
        bool crossDiffers = false;
        // A non-automatic cross type later stops labels from being placed when tick labels sit on
        // the negative side.
        if (valueAxis.GetCrossType() != valueAxis.GetAutoCrossType())
        {
            crossDiffers = true;
        }

        // Turns the crossing value into a distance from the start of the axis. With minimum 0,
        // maximum 10 and crossing 3 this gives 3, or 7 when the axis is reversed.
        if (valueAxis.IsReversed())
        {
            crossAt = maximum - crossAt;
        }
        else
        {
            crossAt -= minimum;
        }

        // Scales that distance to pixels: 3 of a 0–10 range on a 200-pixel plot gives 60. An equal
        // maximum and minimum gives zero.
        int offset = (maximum == minimum) ? 0 : (int)(crossAt / (maximum - minimum) * chart.GetPlotArea().GetHeight());
        // Subtracting moves the line up on screen, so a shifted copy appears only when the
        // crossing is away from the base.
        if (offset != 0)
        {
            StrokeDrawer.DrawLineSegment(context, edges[0].X, edges[0].Y - offset, edges[1].X, edges[1].Y - offset, axis.GetLineStyle());
        }
        if (chart.GetTickLabelSide() >= 0)
        {
            StrokeDrawer.DrawLineSegment(context, edges[0].X, edges[0].Y, edges[1].X, edges[1].Y, axis.GetLineStyle());
        }
        // For crossing axes the labels follow the shifted line. The edges are changed only after
        // both lines are drawn, so this step must stay below the drawing calls.
        if (axis.GetItemKind() == ItemKind.Crossing)
        {
            edges[0].Y -= offset;
            edges[1].Y -= offset;
        }

        chart.GetLabelFormat();
        CellStyle5 style = axis.GetLabelStyle();
        chart.GetLabelFormat().EnsureLayout();
        float labelOffset = axis.GetLabelStyle().GetLabelOffset();

        // The angle is the edge's slope in radians, between 0 and π/2. A vertical edge is set
        // straight to π/2 to avoid dividing by zero. An edge from (0,100) to (100,0) gives
        // atan(1), which is 45 degrees.
        double angle;
        if (edges[1].X == edges[0].X)
        {
            angle = 1.5707963267948966;
        }
        else
        {
            angle = Math.Atan((double)Math.Abs((edges[0].Y - edges[1].Y) / (edges[1].X - edges[0].X)));
        }

        int degrees = MathUtil.RoundToInt(180d * angle / 3.141592653589793);
        bool nearlyHorizontal = false;
        if (degrees <= MathUtil.AngleThreshold)
        {
            nearlyHorizontal = true;
        }

        // Each label gets an equal share of the edge. For X going from 0 to 200 with 4 labels,
        // stepX is 50 and the centres fall at 25, 75, 125 and 175. With no labels the loop does
        // not run.
        float stepX = (float)(edges[1].X - edges[0].X) / axis.Labels.Count;
        float stepY = (float)(edges[1].Y - edges[0].Y) / axis.Labels.Count;

        for (int index = 0; index < axis.Labels.Count; index++)
        {
            int labelIndex = index;
            // A reversed axis reads the label text from the end, while the positions still go
            // forward along the edge.
            if (axis.IsReversed())
            {
                labelIndex = axis.Labels.Count - 1 - index;
            }

            string text = "";
            text = FormatCellValue(axis, axis.Labels[labelIndex]);
            if (axis.GetItemKind() == ItemKind.Hidden)
            {
                continue;
            }
            // The interval is tested on labelIndex, so an interval of 2 keeps labels 0, 2, 4 and
            // so on.
            if (labelIndex % axis.GetLabelInterval() != 0)
            {
                continue;
            }

            RectangleF bounds = RectangleF.Empty;
            TextAlignment horizontal = TextAlignment.Center;
            TextAlignment vertical = TextAlignment.Center;
            float centerX = edges[0].X + index * stepX + stepX / 2f;
            float centerY = edges[0].Y + index * stepY + stepY / 2f;

            // On the negative side, labels are placed only for crossing axes with the automatic
            // cross type. In every other case bounds stays empty, and the check at the end skips
            // the label.
            if (chart.GetTickLabelSide() < 0)
            {
                if (!crossDiffers && axis.GetItemKind() == ItemKind.Crossing)
                {
                    // On a horizontal edge the box is centred on the segment and sits labelOffset
                    // above the line.
                    if (edges[0].Y == edges[1].Y)
                    {
                        bounds.X = centerX - axis.LabelWidth / 2f;
                        bounds.Y = edges[0].Y - axis.LabelHeight - labelOffset;
                        bounds.Width = axis.LabelWidth;
                        bounds.Height = axis.LabelHeight;
                    }
                    else if (nearlyHorizontal)
                    {
                        bounds.X = centerX - axis.LabelWidth / 2f;
                        bounds.Y = centerY;
                        bounds.Y -= labelOffset;
                        bounds.Y -= axis.LabelHeight;
                        vertical = TextAlignment.Bottom;
                        bounds.Width = axis.LabelWidth;
                        bounds.Height = axis.LabelHeight;
                    }
                    else
                    {
                        // Moves the box sideways so it clears the sloped line. The half label
                        // height divided by tan(angle) plus labelOffset divided by sin(angle) give
                        // the horizontal distances needed. At 45° with height 20 and offset 5,
                        // that is 10 + 7.07 ≈ 17.07.
                        float shift = (float)(axis.LabelHeight / 2f / Math.Tan(angle) + labelOffset / Math.Sin(angle));
                        // The signs of the steps say which way the edge runs, and so whether the
                        // box goes left of the centre (right-aligned) or right of it
                        // (left-aligned).
                        if (stepX > 0f && stepY < 0f)
                        {
                            bounds.X = centerX - shift - axis.LabelWidth;
                            horizontal = TextAlignment.Right;
                        }
                        else if (stepX < 0f && stepY < 0f)
                        {
                            bounds.X = centerX + shift;
                            horizontal = TextAlignment.Left;
                        }
                        else if (stepX < 0f && stepY > 0f)
                        {
                            bounds.X = centerX - axis.LabelWidth - shift;
                            horizontal = TextAlignment.Right;
                        }
                        else
                        {
                            bounds.X = centerX + shift;
                            horizontal = TextAlignment.Left;
                        }
                        bounds.Y = centerY - axis.LabelHeight / 2f;
                        bounds.Width = axis.LabelWidth;
                        bounds.Height = axis.LabelHeight;
                    }
                }
            }
            else if (edges[0].Y == edges[1].Y)
            {
                bounds.X = centerX - axis.LabelWidth / 2f;
                bounds.Y = edges[0].Y + labelOffset;
                vertical = TextAlignment.Top;
                bounds.Width = axis.LabelWidth;
                bounds.Height = axis.LabelHeight;
            }
            else if (nearlyHorizontal)
            {
                bounds.X = centerX - axis.LabelWidth / 2f;
                bounds.Y = centerY;
                bounds.Y += labelOffset;
                vertical = TextAlignment.Top;
                bounds.Width = axis.LabelWidth;
                bounds.Height = axis.LabelHeight;
            }
            else
            {
                // This is the same sideways shift, but each direction's left and right choice is
                // the mirror of the negative-side branch.
                float shift = (float)(axis.LabelHeight / 2f / Math.Tan(angle) + labelOffset / Math.Sin(angle));
                if (stepX > 0f && stepY > 0f)
                {
                    bounds.X = centerX - shift - axis.LabelWidth;
                    horizontal = TextAlignment.Right;
                }
                else if (stepX < 0f && stepY > 0f)
                {
                    bounds.X = centerX + shift;
                    horizontal = TextAlignment.Left;
                }
                else if (stepX < 0f && stepY < 0f)
                {
                    bounds.X = centerX - shift - axis.LabelWidth;
                    horizontal = TextAlignment.Right;
                }
                else
                {
                    bounds.X = centerX + shift;
                    horizontal = TextAlignment.Left;
                }
                bounds.Y = centerY - axis.LabelHeight / 2f;
                bounds.Width = axis.LabelWidth;
                bounds.Height = axis.LabelHeight;
            }

            // This drops labels that no branch placed, and any box with no width or height.
            if (!bounds.IsEmpty && bounds.Width > 0f && bounds.Height > 0f)
            {
                DrawRotatedText(context, Rectangle.Round(bounds), text, style.GetRotation(), style.GetFont(), style.GetColor(), horizontal, vertical);
            }
        }

        DrawDashedStroke(context, axis, offset, axis.Labels.Count);
    }
}
