/*
 * Computes text measurements and on-screen bounds for the labels of a chart axis described by an
 * AxisRange. MeasureItems turns each axis item into text and returns the largest result of
 * TextMeasurer.MeasureWidestLine over those texts. ComputeItemBounds builds the axis line from the
 * chart model and splits it into equal tick steps. It places one rectangle per visible label
 * relative to that line, then merges the rectangles into one integer Rectangle. On date category
 * axes ComputeItemBounds also writes to the AxisRange, turning auto unit off and fixing the major
 * unit at 1, and that change outlasts the call.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Returns the maximum of the per-item measurements, starting from 0, so an empty Items list
    /// gives 0.
    /// </summary>
    private static float MeasureItems(RenderContext SlidesDoc, AxisRange PPTFormat, ChartSeries2 hf)
    {
        float singleRowTextHight = 0;
        int i = 0;

        String text = "";
        float measureRowsHeight = 0;
        ChartModel2 cts = PPTFormat.GetData();
        ArrayList att = PPTFormat.Items;
        TextFormat pgf = PPTFormat.GetTextFormat();

        String compileText = "";
        bool needComile = false;
        bool needComileText = false;

        ArrayList Rgns = cts.GetLabelSource().GetLabels();
        ArrayList[] Rgls = cts.GetLabelSource().GetLabelGroups();
        // Per-label format codes are only considered when there are labels and either a number
        // format or label groups exist; even then they apply only to axes whose value kind is 0.
        if (pgf.HasNumberFormat() && Rgns.Count > 0)
        {
            needComileText = true;
        }
        if (Rgls != null && Rgls.Length > 0 && Rgns.Count > 0)
        {
            needComileText = true;
        }

        for (i = 0; i < att.Count; ++i)
        {
            text = "";
            if (PPTFormat.GetValueKind() != 0)
            {
                text = FormatCellValue(PPTFormat, att[i]);
            }
            else if (!needComileText)
            {
                text = FormatCellValue(PPTFormat, att[i]);
            }
            else
            {
                // Items past the end of the label list get an empty format code and are not
                // source-linked, so a label list shorter than Items is never indexed out of range.
                if (i < Rgns.Count)
                {
                    compileText = ((LabelEntry)Rgns[i]).GetFormatCode();
                }
                else
                {
                    compileText = "";
                }
                if (i < Rgns.Count)
                {
                    needComile = ((LabelEntry)Rgns[i]).IsSourceLinked();
                }
                else
                {
                    needComile = false;
                }
                text = TextLayoutHelper.FormatValue(att[i], compileText, needComile);
            }

            measureRowsHeight = TextMeasurer.MeasureWidestLine(SlidesDoc, text, pgf.GetDefaultSpacing());
            if (measureRowsHeight > singleRowTextHight)
            {
                singleRowTextHight = measureRowsHeight;
            }
        }

        return singleRowTextHight;
    }

    /// <summary>
    /// Iterates a shallow copy of Items; positions depend on the axis path, the tick count and the
    /// label size stored on PPTFormat.
    /// </summary>
    internal static Rectangle ComputeItemBounds(RenderContext SlidesDoc, AxisRange PPTFormat, int count, bool isAnimationForeColor)
    {
        ArrayList list = (ArrayList)PPTFormat.Items.Clone();
        ChartModel2 Rf = PPTFormat.GetData();
        Rf.GetPlotArea();
        bool isCategory = true;

        PointF[] path;
        // A nonzero value kind means a value axis, whose path and tick count come from the item
        // list rather than from count.
        if (PPTFormat.GetValueKind() != 0)
        {
            path = PathBuilder2.BuildValueAxisPath(Rf);
            isCategory = false;
        }
        else
        {
            path = PathBuilder2.BuildCategoryAxisPath(Rf);
        }

        bool isDateAxis = false;
        // Date category axes are forced to a fixed major unit of 1 on PPTFormat itself.
        if (isCategory && PPTFormat.GetAxisKind() == AxisKind.Date)
        {
            isDateAxis = true;
            PPTFormat.SetAutoUnit(false);
            PPTFormat.SetMajorUnit(1);
        }

        AxisRange valueAxis = Rf.GetValueAxis();
        double max = valueAxis.GetMaximum();
        double min = valueAxis.GetMinimum();
        double crossValue = valueAxis.GetCrossesAt();
        bool sameCross = false;
        // sameCross is read later: labels on the negative label direction are only placed when the
        // crossing is not the default.
        if (valueAxis.GetCrosses() == valueAxis.GetDefaultCrosses())
        {
            sameCross = true;
        }
        // Converts the crossing value into a distance from the start of the axis range; for min 0,
        // max 100 and crosses at 25 this gives 25, or 75 when reversed.
        if (valueAxis.IsReversed())
        {
            crossValue = max - crossValue;
        }
        else
        {
            crossValue -= min;
        }

        // With plot height 200 the example above gives offsetY 50 (or 150 reversed); equal max and
        // min yield 0 instead of dividing by zero, and the cast truncates.
        int offsetY = max == min ? 0 : (int)(crossValue / (max - min) * Rf.GetPlotArea().GetHeight());
        // Low labels follow the crossing point, so both ends of the path move up by the same
        // offset.
        if (PPTFormat.GetLabelPosition() == QuadKind.Low)
        {
            path[0].Y -= offsetY;
            path[1].Y -= offsetY;
        }

        Rf.GetLabelSource();
        PPTFormat.GetTextFormat();
        Rf.GetLabelSource().GetLabels();
        Rf.GetLabelSource().GetLabelGroups();
        // Used below as the gap between the axis line and each label.
        float labelOffset = PPTFormat.GetTextFormat().GetAlphaLevel();
        bool isCentered = PPTFormat.CentersLabels() || Rf.CentersLabels();

        // tickCount is the number of steps the path is divided into: centered labels sit between
        // ticks, so they need one step per label, while edge labels need one fewer. For count 5
        // not centered this gives 4; a count of 1 is raised to 1 step instead of 0.
        int tickCount = 0;
        if (!isCategory)
        {
            tickCount = list.Count;
        }
        else if (isDateAxis)
        {
            int startDay = (int)Rf.GetDateSpan().GetFirstDate();
            int endDay = (int)Rf.GetDateSpan().GetLastDate();
            CropMode direction = PPTFormat.GetBaseUnit();
            if (isCentered)
            {
                tickCount = GetDateDifference(direction, startDay, endDay, PPTFormat.GetData().IsDate1904()) + 1;
            }
            else
            {
                tickCount = GetDateDifference(direction, startDay, endDay, PPTFormat.GetData().IsDate1904());
                if (tickCount == 0)
                {
                    tickCount = 1;
                }
            }
        }
        else if (isCentered)
        {
            tickCount = count;
        }
        else
        {
            tickCount = count - 1;
            if (tickCount == 0)
            {
                tickCount = 1;
            }
        }

        // For a path from (0,100) to (400,100) and 4 ticks this gives xSpan 100 and ySpan 0.
        float xSpan = (path[1].X - path[0].X) / tickCount;
        float ySpan = (path[1].Y - path[0].Y) / tickCount;
        // In this mode category labels step straight down the plot height instead of along the
        // path.
        if (isCategory && isAnimationForeColor)
        {
            xSpan = 0f;
            ySpan = (float)(Rf.GetPlotArea().GetHeight() / tickCount);
        }

        // R is the path's angle from horizontal, between 0 and pi/2; a vertical path is set
        // directly to pi/2 to avoid dividing by zero.
        double R;
        if (path[1].X == path[0].X)
        {
            R = Math.PI / 2;
        }
        else
        {
            double angle = Math.Abs((path[0].Y - path[1].Y) / (path[1].X - path[0].X));

            R = Math.Atan(angle);
        }

        // Rounded degrees at or below GeometryHelper.PixelMargin are treated as horizontal enough
        // to place labels without the slope correction.
        int angleDegrees = GeometryHelper.RoundToInt(R * 180d / Math.PI);
        bool nearlyHorizontal = false;
        if (!(angleDegrees > GeometryHelper.PixelMargin))
        {
            nearlyHorizontal = true;
        }

        ArrayList bounds = new ArrayList();
        for (int index = 0; index < list.Count; index++)
        {
            // slot only decides which labels pass the interval filter; positions still use index.
            int slot = index;
            if (PPTFormat.IsReversed())
            {
                slot = list.Count - 1 - index;
            }
            // With no label position every label is skipped, so the method returns
            // Rectangle.Empty.
            if (PPTFormat.GetLabelPosition() == QuadKind.None)
            {
                continue;
            }
            // An interval of 2 keeps slots 0, 2, 4 and so on.
            if (slot % PPTFormat.GetLabelInterval() != 0)
            {
                continue;
            }

            RectangleF rc = RectangleF.Empty;
            // A non-negative direction puts labels on the positive-Y side of the line, offset by
            // labelOffset.
            if (Rf.GetLabelDirection() >= 0)
            {
                if (path[0].Y == path[1].Y)
                {
                    // With path X 0, xSpan 100, index 2 and width 40 this gives 230, centering the
                    // label in its slot; without centering it becomes 180, centered on the tick at
                    // 200.
                    rc.X = path[0].X + index * xSpan + xSpan / 2f - PPTFormat.LabelWidth / 2f;
                    rc.Y = path[0].Y + labelOffset;
                    if (!isCentered)
                    {
                        rc.X -= xSpan / 2f;
                    }
                    rc.Width = PPTFormat.LabelWidth;
                    rc.Height = PPTFormat.LabelHeight;
                }
                else if (nearlyHorizontal)
                {
                    rc.X = path[0].X + index * xSpan + xSpan / 2f - PPTFormat.LabelWidth / 2f;
                    rc.Y = path[0].Y + index * ySpan + ySpan / 2f;
                    rc.Y += labelOffset;
                    rc.Width = PPTFormat.LabelWidth;
                    rc.Height = PPTFormat.LabelHeight;
                    if (!isCentered)
                    {
                        rc.X -= xSpan / 2f;
                        rc.Y -= ySpan / 2f;
                    }
                }
                else
                {
                    // For a steep line the label is moved sideways by enough to clear the slanted
                    // axis at half the label height plus the gap; the signs of xSpan and ySpan
                    // decide whether it goes left, losing its width too, or right.
                    float shift = (float)(PPTFormat.LabelHeight / 2f / Math.Tan(R) + labelOffset / Math.Sin(R));
                    if (xSpan > 0f && ySpan > 0f)
                    {
                        rc.X = path[0].X + index * xSpan + xSpan / 2f - shift - PPTFormat.LabelWidth;
                    }
                    else if (xSpan < 0f && ySpan > 0f)
                    {
                        rc.X = path[0].X + index * xSpan + xSpan / 2f + shift;
                    }
                    else if (xSpan < 0f && ySpan < 0f)
                    {
                        rc.X = path[0].X + index * xSpan + xSpan / 2f - shift - PPTFormat.LabelWidth;
                    }
                    else
                    {
                        rc.X = path[0].X + index * xSpan + xSpan / 2f + shift;
                    }
                    rc.Y = path[0].Y + index * ySpan + ySpan / 2f - PPTFormat.LabelHeight / 2f;
                    rc.Width = PPTFormat.LabelWidth;
                    rc.Height = PPTFormat.LabelHeight;
                    if (!isCentered)
                    {
                        rc.X -= xSpan / 2f;
                        rc.Y -= ySpan / 2f;
                    }
                }
            }
            else if (Rf.GetLabelDirection() < 0 && !sameCross && PPTFormat.GetLabelPosition() == QuadKind.Low)
            {
                if (path[0].Y == path[1].Y)
                {
                    rc.X = path[0].X + index * xSpan + xSpan / 2f - PPTFormat.LabelWidth / 2f;
                    rc.Y = path[0].Y - PPTFormat.LabelHeight - labelOffset;
                    if (!isCentered)
                    {
                        rc.X -= xSpan / 2f;
                    }
                    rc.Width = PPTFormat.LabelWidth;
                    rc.Height = PPTFormat.LabelHeight;
                }
                else if (nearlyHorizontal)
                {
                    rc.X = path[0].X + index * xSpan + xSpan / 2f - PPTFormat.LabelWidth / 2f;
                    rc.Y = path[0].Y + index * ySpan + ySpan / 2f;
                    rc.Y -= labelOffset;
                    rc.Y -= PPTFormat.LabelHeight;
                    rc.Width = PPTFormat.LabelWidth;
                    rc.Height = PPTFormat.LabelHeight;
                    if (!isCentered)
                    {
                        rc.X -= xSpan / 2f;
                        rc.Y -= ySpan / 2f;
                    }
                }
                else
                {
                    float shift = (float)(PPTFormat.LabelHeight / 2f / Math.Tan(R) + labelOffset / Math.Sin(R));
                    if (xSpan > 0f && ySpan < 0f)
                    {
                        rc.X = path[0].X + index * xSpan + xSpan / 2f - shift - PPTFormat.LabelWidth;
                    }
                    else if (xSpan < 0f && ySpan < 0f)
                    {
                        rc.X = path[0].X + index * xSpan + xSpan / 2f + shift;
                    }
                    else if (xSpan < 0f && ySpan > 0f)
                    {
                        rc.X = path[0].X + index * xSpan + xSpan / 2f - shift - PPTFormat.LabelWidth;
                    }
                    else
                    {
                        rc.X = path[0].X + index * xSpan + xSpan / 2f + shift;
                    }
                    rc.Y = path[0].Y + index * ySpan + ySpan / 2f - PPTFormat.LabelHeight / 2f;
                    rc.Width = PPTFormat.LabelWidth;
                    rc.Height = PPTFormat.LabelHeight;
                    if (!isCentered)
                    {
                        rc.X -= xSpan / 2f;
                        rc.Y -= ySpan / 2f;
                    }
                }
            }

            // Only rectangles with positive size count toward the bounds.
            if (!rc.IsEmpty && rc.Width > 0f && rc.Height > 0f)
            {
                bounds.Add(rc);
            }
        }

        // Each rectangle is truncated to integers and the result grows to contain it; for Rc
        // (10,10,20,20) and item (5,12,10,10), X becomes 5 and Width 25 while Right stays 30.
        Rectangle Rc = Rectangle.Empty;
        for (int j = 0; j < bounds.Count; j++)
        {
            RectangleF item = (RectangleF)bounds[j];
            if (Rc.IsEmpty)
            {
                Rc = new Rectangle((int)item.X, (int)item.Y, (int)item.Width, (int)item.Height);
                continue;
            }
            if (item.X < Rc.X)
            {
                Rc.Width += (int)(Rc.X - item.X);
                Rc.X = (int)item.X;
            }
            if (item.Y < Rc.Y)
            {
                Rc.Height += (int)(Rc.Y - item.Y);
                Rc.Y = (int)item.Y;
            }
            if (item.Right > Rc.Right)
            {
                Rc.Width += (int)(item.Right - Rc.Right);
            }
            if (item.Bottom > Rc.Bottom)
            {
                Rc.Height += (int)(item.Bottom - Rc.Bottom);
            }
        }
        // Empty when no label produced a rectangle.
        return Rc;
    }
}
