/*
 * Draws a 3D band between two curves in a chart area. RenderCurveList splits a flat list of
 * front/back point pairs into two curves. It walks them span by span, filling each pair of quads
 * with RenderBezierQuad, and where the front and back lines cross it splits the span at the
 * crossing points. RenderRibbon then fills one polygon that joins the two curves, on their front
 * or back edge. TryIntersectLines supplies the crossings, and FillPolygon does every fill and
 * outline.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;

internal partial struct ChartAreaLayout
{
    #region go
    /// <summary>
    /// Entries at even indices belong to the first curve and odd ones to the second; each entry is
    /// a PointF[] whose [0] is the front point and [1] the back point.
    /// </summary>
    private static void RenderCurveList(RenderContext3 context, ChartModel2 chart, DataPoint2 point, IList dataPoints)
    {
        // Fewer than four entries gives fewer than two spans per curve, so there is no segment to
        // draw.
        if (dataPoints.Count < 4)
            return;

        if (point == null)
            return;

        // An odd count drops the last entry; for example, 7 entries give 3 spans and 2 segments.
        int spanCount = dataPoints.Count / 2;
        PointF[] firstFront = new PointF[spanCount];
        PointF[] firstBack = new PointF[spanCount];
        PointF[] secondFront = new PointF[spanCount];
        PointF[] secondBack = new PointF[spanCount];

        for (int i = 0; i + 1 < dataPoints.Count; i += 2)
        {
            PointF[] firtPoints = (PointF[])dataPoints[i];
            PointF[] secondPoints = (PointF[])dataPoints[i + 1];
            firstFront[i / 2] = firtPoints[0];
            firstBack[i / 2] = firtPoints[1];
            secondFront[i / 2] = secondPoints[0];
            secondBack[i / 2] = secondPoints[1];
        }

        for (int i = 1; i < spanCount; i++)
        {
            PointF fistHitPoint;
            PointF[] outPoints;

            // When the front lines of the two curves do not cross inside the segment, the whole
            // segment is drawn as one pair of quads.
            if (!TryIntersectLines(firstFront[i - 1], firstFront[i], secondFront[i - 1], secondFront[i], out fistHitPoint))
            {
                outPoints = new PointF[] { firstFront[i - 1], firstFront[i], firstBack[i], firstBack[i - 1],
                    secondFront[i - 1], secondFront[i], secondBack[i], secondBack[i - 1] };
                RenderBezierQuad(context, chart, point, outPoints);
            }
            else
            {
                PointF secondHitPoint;
                // The segment is split only when the back lines cross as well; if only the front
                // lines cross, no quad is drawn for it.
                if (TryIntersectLines(firstBack[i - 1], firstBack[i], secondBack[i - 1], secondBack[i], out secondHitPoint))
                {
                    // This is the left part, from span i-1 up to the crossing points; the quad
                    // after it runs from the crossings to span i.
                    outPoints = new PointF[] { firstFront[i - 1], fistHitPoint, secondHitPoint, firstBack[i - 1],
                        secondFront[i - 1], fistHitPoint, secondHitPoint, secondBack[i - 1] };
                    RenderBezierQuad(context, chart, point, outPoints);

                    outPoints = new PointF[] { fistHitPoint, firstFront[i], firstBack[i], secondHitPoint,
                        fistHitPoint, secondFront[i], secondBack[i], secondHitPoint };
                    RenderBezierQuad(context, chart, point, outPoints);
                }
            }
        }
        RenderRibbon(context, chart, point, firstFront, firstBack, secondFront, secondBack);
    }


    /// <summary>
    /// Treats each point pair as y = ax + b and solves for the crossing. It returns true only when
    /// the crossing lies strictly between both segments' X ends and both segments run the same X
    /// direction. For example, (0,0)-(2,2) and (0,2)-(2,0) give a=1, b=0 and c=-1, d=2, so x = 2/2
    /// = 1 and y = 1, which lies inside both segments.
    /// </summary>
    private static bool TryIntersectLines(PointF A_0, PointF A_1, PointF A_2, PointF A_3, out PointF A_4)
    {
        A_4 = new PointF(0, 0);
        // Vertical or parallel lines have no usable slope, so they return false and leave A_4 at
        // (0,0).
        if (A_0.X == A_1.X)
            return false;//the first line is vertical
        else if (A_2.X == A_3.X)
            return false;//the second line is vertical
        else
        {
            //line:y=ax+b
            float A1 = (A_0.Y - A_1.Y) / (A_0.X - A_1.X);
            float B1 = A_0.Y - (A1 * A_0.X);

            //line:y=cx+d
            float A2 = (A_2.Y - A_3.Y) / (A_2.X - A_3.X);
            float B2 = A_2.Y - (A2 * A_2.X);

            if (A2 == A1)//if A2==A1 return false
                return false;
            else
            {
                //compute the cross point
                A_4.X = (B2 - B1) / (A1 - A2);
                A_4.Y = (A1 * A_4.X) + B1;

                if (A_0.X < A_4.X && A_1.X > A_4.X && A_2.X < A_4.X && A_3.X > A_4.X
                    || A_0.X > A_4.X && A_1.X < A_4.X && A_2.X > A_4.X && A_3.X < A_4.X)
                    return true;
                else
                    return false;
            }
        }
    }

    /// <summary>
    /// Bounds holds eight points: the first four are one curve's quad (front i-1, front i, back i,
    /// back i-1) and the last four are the other curve's quad in the same order.
    /// </summary>
    private static void RenderBezierQuad(RenderContext3 context, ChartModel2 chart, DataPoint2 point, PointF[] bounds)
    {
        FillSource lineStyle = point.ajud();
        Pen outLine = PenFactory.amig(point.ajue());

        PointF[] firstBound = new PointF[] { bounds[0], bounds[1], bounds[2], bounds[3] };
        PointF[] secondBound = new PointF[] { bounds[4], bounds[5], bounds[6], bounds[7] };

        //the first bound lies lower than the second one
        bool firstBelow = bounds[0].Y + bounds[1].Y + bounds[2].Y + bounds[3].Y > bounds[4].Y + bounds[5].Y + bounds[6].Y + bounds[7].Y;

        // Whichever quad is filled second paints over the first, so the sign test decides which
        // curve shows on top.
        if ((chart.__n5f9c4ab08cac7457e9111a30() > 0) == firstBelow)
        {
            FillPolygon(context, lineStyle, outLine, firstBound, 0.666666666666667F);
            FillPolygon(context, lineStyle, outLine, secondBound, 0.666666666666667F);
        }
        else
        {
            FillPolygon(context, lineStyle, outLine, secondBound, 0.666666666666667F);
            FillPolygon(context, lineStyle, outLine, firstBound, 0.666666666666667F);
        }

        // Above 360 the joining face is skipped; otherwise the face through both curves' points at
        // span i (bounds 1, 2, 6, 5) is filled with a lighter shade.
        if (chart.__n785f3ec7eb32f30b90cd0fcf() > 360)
            return;

        FillPolygon(context, lineStyle, outLine, new PointF[] { bounds[1], bounds[2], bounds[6], bounds[5] }, 0.5F);
    }

    /// <summary>
    /// Fills before outlining, so the pen stroke stays visible on top of the fill.
    /// </summary>
    private static void FillPolygon(RenderContext3 context, FillSource lineStyle, Pen outLine, PointF[] polygon, float shade)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(polygon);
        Brush outBrush = BrushFactory.ahyg(lineStyle, PathConverter.amfa(path), shade);
        context.__n5feceb66ffc86f38d952786c(outBrush, path);
        context.__n5feceb66ffc86f38d952786c(outLine, path);
    }

    /// <summary>
    /// The polygon lists the first curve forward and then the second curve backward, so its outline
    /// does not cross itself. For example, with three spans it becomes f0, f1, f2, s2, s1, s0.
    /// </summary>
    private static void RenderRibbon(RenderContext3 context, ChartModel2 chart, DataPoint2 point, PointF[] firstFront, PointF[] firstBack, PointF[] secondFront, PointF[] secondBack)
    {
        PointF[] tmpPoints;
        Brush outBrush;
        FillSource lineStyle = point.ajud();
        Pen outLine = PenFactory.amig(point.ajue());
        // Front points are used for values up to 90 and from just above 270 through 360; back
        // points are used above 90 up to 270.
        if (chart.__n785f3ec7eb32f30b90cd0fcf() <= 90)
        {
            tmpPoints = new PointF[firstFront.Length * 2];
            for (int i = 0; i < firstFront.Length; i++)
            {
                tmpPoints[i] = firstFront[i];
                tmpPoints[tmpPoints.Length - 1 - i] = secondFront[i];
            }
        }

        else if (chart.__n785f3ec7eb32f30b90cd0fcf() > 90 && chart.__n785f3ec7eb32f30b90cd0fcf() <= 180)
        {
            tmpPoints = new PointF[firstBack.Length * 2];
            for (int i = 0; i < firstBack.Length; i++)
            {
                tmpPoints[i] = firstBack[i];
                tmpPoints[tmpPoints.Length - 1 - i] = secondBack[i];
            }
        }

        else if (chart.__n785f3ec7eb32f30b90cd0fcf() > 180 && chart.__n785f3ec7eb32f30b90cd0fcf() <= 270)
        {
            tmpPoints = new PointF[firstBack.Length * 2];
            for (int i = 0; i < firstBack.Length; i++)
            {
                tmpPoints[i] = firstBack[i];
                tmpPoints[tmpPoints.Length - 1 - i] = secondBack[i];
            }
        }

        else if (chart.__n785f3ec7eb32f30b90cd0fcf() > 270 && chart.__n785f3ec7eb32f30b90cd0fcf() < 360)
        {
            tmpPoints = new PointF[firstFront.Length * 2];
            for (int i = 0; i < firstFront.Length; i++)
            {
                tmpPoints[i] = firstFront[i];
                tmpPoints[tmpPoints.Length - 1 - i] = secondFront[i];
            }
        }

        else if (chart.__n785f3ec7eb32f30b90cd0fcf() == 360)
        {
            tmpPoints = new PointF[firstFront.Length * 2];
            for (int i = 0; i < firstFront.Length; i++)
            {
                tmpPoints[i] = firstFront[i];
                tmpPoints[tmpPoints.Length - 1 - i] = secondFront[i];
            }
        }
        else
        {
            // Values above 360, or any other value that matches no range, draw no ribbon.
            return;
        }
        //creating the ribbon path
        GraphicsPath gpath = new GraphicsPath();
        gpath.AddPolygon(tmpPoints);
        outBrush = BrushFactory.ahyg(lineStyle, PathConverter.amfa(gpath));
        context.__n5feceb66ffc86f38d952786c(outBrush, gpath);
        context.__n5feceb66ffc86f38d952786c(outLine, gpath);
    }




    #endregion

    /// <summary>
    /// Picks two corner indices by comparing angle with the value from chart.cxr().axsp(), and
    /// passes twice their difference as the rotation. For example, angle 50 against 30 gives
    /// rotation 40 and corners 1 and 2. An equal angle takes the else branch, with rotation 0 and
    /// corners 0 and 3.
    /// </summary>
    private static PointF[] ComputeOffsetPoints(ChartModel2 chart, float angle, float depth, float extent, RenderContext3 context)
    {
        PointF[] points = new PointF[2];
        float allAngle;

        if (angle > (allAngle = chart.cxr().axsp()))
        {
            float rota = 2 * (angle - allAngle);
            points[0] = ChartLayoutEngine.GetCornerPoint(chart, extent, rota, depth, 1);
            points[1] = ChartLayoutEngine.GetCornerPoint(chart, extent, rota, depth, 2);
        }
        else
        {
            float rota = 2 * (allAngle - angle);
            points[0] = ChartLayoutEngine.GetCornerPoint(chart, extent, rota, depth, 0);
            points[1] = ChartLayoutEngine.GetCornerPoint(chart, extent, rota, depth, 3);

        }

        return points;
     
    }
}
