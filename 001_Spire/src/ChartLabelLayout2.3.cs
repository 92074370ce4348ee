/*
 * Positions one data label against its bar or column rectangle and draws its leader line. It also
 * draws radar series outlines, either as fitted curves or as polylines that are broken at missing
 * points and wherever the point outline format changes. Before straight runs are drawn, points
 * lying within one unit of each other are dropped. A run is then split wherever it turns back by
 * less than 30 degrees, and the sharp segment is drawn on its own. The radar routine saves the
 * graphics state and smoothing mode first and restores both after drawing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLabelLayout2
{
    /// <summary>
    /// Places the label for one point of one series relative to the rectangle ex, stores the
    /// rounded bounds in the label's layout, and may draw a leader line from the label to the top
    /// centre of ex.
    /// </summary>
    private static void LayoutDataLabel(RenderContext2 g, AxisScale axis, int seriesIndex, int pointIndex, RectangleF ex, bool isPositive, int widthScale)
    {
        ChartBuilder builder = axis.GetParent().GetBuilder();
        ChartSeries3 s = builder.GetSeries(seriesIndex);
        ChartElement ri = builder.GetSeries(seriesIndex).GetPoints().GetPoint(pointIndex).GetDataLabel();
        // Without word wrap, the width limit given to the formatter is five times larger, so the
        // text is measured as one wider line.
        if (!s.GetDataLabels().GetWordWrap())
        {
            ri.SetWordWrap(false);
            widthScale *= 5;
        }
        SizeF size = TextFormatter.FormatDataLabel(g, axis, builder, seriesIndex, pointIndex, widthScale);
        // Centres the label horizontally over ex. An unwrapped label wider than the bar is pushed
        // so that it starts one unit right of ex.X.
        float x = ex.X + ex.Width / 2f - size.Width / 2f;
        if (x - ex.X < 1 && !ri.GetWordWrap())
        {
            x = ex.X + 1;
        }
        float y;
        // isPositive picks the side of the bar. With ex.Y=100, Height=40 and a label 10 high,
        // Center gives 115, InsideBase gives 129, InsideEnd gives 105 and the default gives 89,
        // which is above the bar.
        switch (ri.GetPosition())
        {
            case LabelPosition.Center:
                y = ex.Y + ex.Height / 2f - size.Height / 2f;
                break;
            case LabelPosition.InsideBase:
                if (isPositive)
                    y = ex.Y + ex.Height - size.Height - 1;
                else
                    y = ex.Y + 5;
                break;
            case LabelPosition.InsideEnd:
                if (isPositive)
                    y = ex.Y + 5;
                else
                    y = ex.Y + ex.Height - size.Height - 1;
                break;
            default:
                if (isPositive)
                    y = ex.Y - size.Height - 1;
                else
                    y = ex.Y + ex.Height + 5;
                break;
        }
        ChartType_Chart[] chartType = new ChartType_Chart[] { ChartType_Chart.Column };
        // For column series the label is kept inside ex. A positive label whose bottom plus
        // LabelMargin passes ex.Bottom moves up until they meet. A negative label that starts
        // above ex.Y moves down to ex.Y.
        if (builder.GetSeries(seriesIndex).IsChartType(chartType))
        {
            if (isPositive)
            {
                if (y + TextFormatter.LabelMargin + size.Height > ex.Bottom)
                    y -= y + TextFormatter.LabelMargin + size.Height - ex.Bottom;
            }
            else if (y < ex.Y)
            {
                y += ex.Y - y;
            }
        }
        ri.GetLayout().Bounds = new Rectangle(MathHelper.RoundToInt((double)x), MathHelper.RoundToInt((double)y), MathHelper.RoundSize(size.Width), MathHelper.RoundSize(size.Height));
        ri.GetLayout().UpdateBounds();
        // Formats the text again, this time inside the final TextBounds that UpdateBounds derived
        // from the rounded Bounds.
        TextFormatter.FormatDataLabel(g, axis, builder, seriesIndex, pointIndex, ri.GetLayout().TextBounds);
        bool flag = true;
        Rectangle r = new Rectangle((int)ex.X, (int)ex.Y, (int)ex.Width, (int)ex.Height);
        PointF point = new PointF(ex.X + ex.Width / 2f, ex.Y);
        // A label overlapping the bar, truncated to whole units, gets no leader line. Labels whose
        // layout is both customized and locked never get one either.
        if (ri.GetLayout().Bounds.IntersectsWith(r))
        {
            flag = false;
        }
        if (flag && s.HasLeaderLines() && (!ri.GetLayout().IsCustomized() || !ri.GetLayout().IsLocked()))
        {
            ChartLayoutHelper2.DrawLeaderLine(g, (OutlineFormat)s.GetLeaderLineFormat(), ri.GetLayout().Bounds, point, 8f);
        }
    }

    /// <summary>
    /// temp holds one boxed PointF or null per point, and a null marks a gap. Points for which
    /// IsPointInRect returns true after dividing by 10 are nulled before drawing, so they break the
    /// line like missing values.
    /// </summary>
    internal static void DrawRadarSeries(RenderContext2 g, ChartSeries3 series, ArrayList temp, Rectangle bounds)
    {
        GraphicsState state = g.Save();
        SmoothingMode smoothingMode = g.GetSmoothingMode();
        g.SetSmoothingMode(SmoothingMode.HighQuality);
        RectangleF visibleBounds = g.GetVisibleBounds();
        g.SetClip(bounds);
        for (int i = 0; i < temp.Count; i++)
        {
            if (temp[i] == null)
                continue;
            PointF point = (PointF)temp[i];
            if (IsPointInRect(new PointF(point.X / 10f, point.Y / 10f), visibleBounds))
            {
                temp[i] = null;
            }
        }
        if (series.IsSmooth())
        {
            if (temp.Count > 1)
            {
                ArrayList segment = new ArrayList();
                for (int j = 0; j < temp.Count; j++)
                {
                    DataPoint3 dataPoint = series.GetPoints().GetPoint(j);
                    // For Radar and RadarWithDataMarkers, the last entry closes the loop back to
                    // the first point, so its format and visibility come from point 0.
                    if (j == temp.Count - 1
                        && (series.GetChartType() == ChartType_Chart.Radar || series.GetChartType() == ChartType_Chart.RadarWithDataMarkers))
                    {
                        dataPoint = series.GetPoints().GetPoint(0);
                    }
                    // A missing data point or a nulled position ends the current curve. Blank,
                    // hidden or excluded points are skipped without splitting the curve.
                    if (dataPoint == null)
                    {
                        if (segment.Count > 1)
                            FitCurve(g, series, segment, bounds);
                        segment.Clear();
                        continue;
                    }
                    if (dataPoint.IsBlank() || dataPoint.IsHidden() || dataPoint.IsExcluded())
                        continue;
                    if (temp[j] == null)
                    {
                        if (segment.Count > 1)
                            FitCurve(g, series, segment, bounds);
                        segment.Clear();
                    }
                    else
                    {
                        segment.Add((PointF)temp[j]);
                    }
                }
                if (segment.Count > 1)
                    FitCurve(g, series, segment, bounds);
            }
        }
        else if (temp.Count > 1)
        {
            ArrayList polyLine = new ArrayList();
            object first = temp[0];
            // current is the data point whose outline draws the polyline that is being built. It
            // follows the last point added.
            DataPoint3 current = series.GetPoints().GetPoint(0);
            if (first != null)
                polyLine.Add(first);
            for (int k = 1; k < temp.Count; k++)
            {
                object value = temp[k];
                DataPoint3 dataPoint = series.GetPoints().GetPoint(k);
                if (k == temp.Count - 1
                    && (series.GetChartType() == ChartType_Chart.Radar || series.GetChartType() == ChartType_Chart.RadarWithDataMarkers))
                {
                    dataPoint = series.GetPoints().GetPoint(0);
                }
                if (dataPoint != null && (dataPoint.IsBlank() || dataPoint.IsHidden() || dataPoint.IsExcluded()))
                    continue;
                if (dataPoint == null || value == null)
                {
                    if (polyLine.Count > 1)
                        DrawSegmentedPath(g, ToPointArray(polyLine), current);
                    polyLine.Clear();
                    current = dataPoint;
                    continue;
                }
                // When the outline changes, the finished run is drawn with the old outline. The
                // new run starts from the run's last point, so the line stays continuous while the
                // format switches.
                if (polyLine.Count > 1 && !current.GetOutline().IsSameAs(dataPoint.GetOutline()))
                {
                    DrawSegmentedPath(g, ToPointArray(polyLine), current);
                    current = dataPoint;
                    PointF lastPoint = (PointF)polyLine[polyLine.Count - 1];
                    polyLine.Clear();
                    polyLine.Add(lastPoint);
                    polyLine.Add(value);
                }
                else
                {
                    polyLine.Add(value);
                    current = dataPoint;
                }
            }
            if (polyLine.Count > 1)
                DrawSegmentedPath(g, ToPointArray(polyLine), current);
        }
        g.SetSmoothingMode(smoothingMode);
        g.Restore(state);
    }

    /// <summary>
    /// Returns the angle at pt1, in radians, from the law of cosines. For (0,0), (10,0), (0,1) the
    /// sides are 10, about 10.05 and 1, the cosine is about 0.995 and the angle is about 5.7
    /// degrees. Collinear points going forward give pi. If two points coincide, the divisor is zero
    /// and the result is NaN.
    /// </summary>
    private static double GetAngleBetweenPoints(PointF pt0, PointF pt1, PointF pt2)
    {
        double a = Math.Sqrt(Math.Pow((pt1.Y - pt0.Y), 2) + Math.Pow((pt1.X - pt0.X), 2));
        double b = Math.Sqrt(Math.Pow((pt2.Y - pt1.Y), 2) + Math.Pow((pt2.X - pt1.X), 2));
        double c = Math.Sqrt(Math.Pow((pt2.Y - pt0.Y), 2) + Math.Pow((pt2.X - pt0.X), 2));
        double d = Math.Pow(a, 2) + Math.Pow(b, 2) - Math.Pow(c, 2);
        double g = 2 * a * b;
        double cosb = d / g;
        double b1 = Math.Acos(cosb);
        return b1;
    }

    /// <summary>
    /// Callers always pass at least two points. Exactly two points are drawn as a single line,
    /// before any point removal.
    /// </summary>
    private static void DrawSegmentedPath(RenderContext2 g, PointF[] pts, DataPoint3 dataPoint)
    {
        if (pts.Length < 3)
        {
            dataPoint.GetOutline().DrawLine(pts[0], pts[1]);
            return;
        }
        RemoveEmptyPoints(ref pts);
        ArrayList polyLine = new ArrayList();
        PointF pt0 = pts[0];
        PointF pt1 = pts[1];
        polyLine.Add(pt0);
        polyLine.Add(pt1);
        for (int i = 2; i < pts.Length; i++)
        {
            PointF pt2 = pts[i];
            double angle = GetAngleBetweenPoints(pt0, pt1, pt2);
            angle = angle * 180 / Math.PI;
            // A NaN angle fails the comparison, so it counts as a gentle turn and extends the run.
            if (!(angle < 30))
            {
                polyLine.Add(pt2);
                pt0 = pt1;
                pt1 = pt2;
                continue;
            }
            else
            {
                // On a turn sharper than 30 degrees, the run so far is drawn and the sharp segment
                // pt1 to pt2 is drawn alone. A new run then starts from pt1 and pt2, so
                // overlapping strokes never form a narrow spike.
                DrawPathOrLine(g, polyLine, dataPoint);
                dataPoint.GetOutline().DrawLine(pt1, pt2);
                pt0 = pt1;
                pt1 = pt2;
                polyLine.Clear();
                polyLine.Add(pt0);
                polyLine.Add(pt1);
            }
        }
        if (polyLine.Count > 1)
        {
            DrawPathOrLine(g, polyLine, dataPoint);
        }
    }

    /// <summary>
    /// Two points are drawn as a plain line. Longer runs are drawn as one path, so joins between
    /// segments follow the pen created from that path.
    /// </summary>
    private static void DrawPathOrLine(RenderContext2 g, ArrayList polyLine, DataPoint3 dataPoint)
    {
        if (polyLine.Count == 2)
        {
            dataPoint.GetOutline().DrawLine((PointF)polyLine[0], (PointF)polyLine[1]);
            return;
        }
        GraphicsPath path = new GraphicsPath();
        PointF[] points = ToPointArray(polyLine);
        path.AddLines(points);
        Pen pen1 = dataPoint.GetOutline().CreatePen(path);
        g.DrawPath(pen1, path);
    }

    /// <summary>
    /// Removes, in place, each point lying within one unit on both axes of the last point it kept.
    /// It stops once the list has two or fewer entries.
    /// </summary>
    private static void RemoveCollinearPoints(ArrayList pts)
    {
        PointF lastPoint = PointF.Empty;
        if (pts.Count > 0)
        {
            lastPoint = (PointF)pts[0];
        }
        for (int i = 1; i < pts.Count; i++)
        {
            PointF systemPoint = (PointF)pts[i];
            if (pts.Count <= 2)
            {
                return;
            }
            if (Math.Abs(lastPoint.X - systemPoint.X) < 1 && Math.Abs(lastPoint.Y - systemPoint.Y) < 1)
            {
                pts.RemoveAt(i);
                i--;
            }
            else
            {
                lastPoint = (PointF)pts[i];
            }
        }
    }

    /// <summary>
    /// The scan stops when only two points would be left. Removed slots are marked PointF.Empty and
    /// then compacted into a new, shorter array. Any input point equal to (0,0) is also Empty, so
    /// it is left out of the copy as well.
    /// </summary>
    private static void RemoveEmptyPoints(ref PointF[] pts)
    {
        //首先删除重复的并且没有用的点，防止干扰弧度计算
        PointF firstPoint = PointF.Empty;
        if (pts.Length > 0)
        {
            firstPoint = pts[0];
        }
        int beginIndex = 0;
        int index = 1;
        while (index < pts.Length)
        {
            PointF secondPoint = pts[index];
            // beginIndex counts the points removed so far, so pts.Length - beginIndex is the
            // number still kept.
            if (pts.Length - beginIndex <= 2)
            {
                break;
            }
            if (Math.Abs(firstPoint.X - secondPoint.X) < 1 && Math.Abs(firstPoint.Y - secondPoint.Y) < 1)
            {
                pts[index] = PointF.Empty;
                beginIndex++;
            }
            else
            {
                firstPoint = pts[index];
            }
            index++;
        }
        if (beginIndex > 0)
        {
            PointF[] systemPointsArray = new PointF[pts.Length - beginIndex];
            int r = 0;
            index = 0;
            while (index < pts.Length)
            {
                if (!pts[index].IsEmpty)
                {
                    systemPointsArray[r] = pts[index];
                    r++;
                }
                index++;
            }
            pts = systemPointsArray;
        }
    }

    /// <summary>
    /// Each element must be a boxed PointF, because a null or any other type cannot be unboxed.
    /// </summary>
    internal static PointF[] ToPointArray(IList pts)
    {
        PointF[] pointsArray = new PointF[pts.Count];
        int j = 0;
        while (j < pts.Count)
        {
            pointsArray[j] = (PointF)pts[j];
            j++;
        }
        return pointsArray;
    }
}
