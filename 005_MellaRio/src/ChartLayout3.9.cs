/*
 * Builds an elliptical ring for one data point. Two tables map each whole degree from 0 to 360 to
 * a point on an outer and an inner ellipse, each placed through ArcPainter.apkz using the plot
 * area and that ellipse's depth. FindExtremePoints then picks the smallest-Y and largest-Y point
 * of each ellipse, and these bound the wall between them. When the two depths differ, the wall
 * from 90 to 270 degrees, shifted by the plot area's rotation, is split into shaded quadrilaterals
 * handed to the point's CurveSmoother. Last, one ellipse or just straight edges go to the point's
 * line format and to ArcPainter.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

internal partial struct ChartLayout3
{
    /// <summary>
    /// The ellipse is centred vertically at centerY - height/2, with semi-axes radiusX*scale and
    /// height*scale/2. outerScale sizes the ring at baseDepth and innerScale the ring at baseDepth
    /// + depthOffset. Both tables must hold keys 0..360 before the later loops read them by key.
    /// </summary>
    private static void BuildArcPath(RenderContext context, DataPoint2 point, PlotArea2 plotArea, float centerY, float height, float radiusX, float baseDepth, float depthOffset, float innerScale, float outerScale)
    {
        PointF start;
        PointF endt;
        PointF cStart;
        PointF cEnd;
        int startAngle, endAngle, cStartAngle, cEndAngle;
        CurveSmoother mp = point.__nd4735e3a265e16eee03f5971();
        float dx = baseDepth;
        float bf = plotArea.alem().agug();
        Hashtable coor = new Hashtable();
        Hashtable cCoor = new Hashtable();
        float ay2 = centerY - height / 2f;

        // A quarter sweep fills all four quadrants by symmetry, since degree i gives keys i,
        // 180-i, 180+i and 360-i, so 91 steps cover all 361 keys. ContainsKey skips repeats and
        // the first write wins. At i=0, key 180 comes up twice; at i=90, keys 90 and 270 first
        // take the side code.
        for (int i = 0; i <= 90; i++)
        {
            double angle = i * Math.PI / 180d;
            float m1 = (float)(radiusX * outerScale * Math.Cos(angle));
            float p1 = (float)(ay2 - height * outerScale / 2f * Math.Sin(angle));
            float p2 = (float)(ay2 + height * outerScale / 2f * Math.Sin(angle));
            float c4;
            int side;
            int face;
            // c4 is twice the gap between this ellipse's depth and bf. With baseDepth 3 and bf 5
            // it is 4 with codes 0/3; with baseDepth 7 it is again 4 but with codes 1/2. Keys
            // 90..270 get the side code, the rest the face code.
            if (dx <= bf)
            {
                c4 = 2f * (bf - dx);
                side = 0;
                face = 3;
            }
            else
            {
                c4 = 2f * (dx - bf);
                side = 1;
                face = 2;
            }
            if (!coor.ContainsKey(180 - i))
            {
                coor.Add(180 - i, ArcPainter.apkz(plotArea, p1, c4, m1, side));
            }
            if (!coor.ContainsKey(180 + i))
            {
                coor.Add(180 + i, ArcPainter.apkz(plotArea, p2, c4, m1, side));
            }
            if (!coor.ContainsKey(i))
            {
                coor.Add(i, ArcPainter.apkz(plotArea, p1, c4, m1, face));
            }
            if (!coor.ContainsKey(360 - i))
            {
                coor.Add(360 - i, ArcPainter.apkz(plotArea, p2, c4, m1, face));
            }

            // Same steps for the inner ellipse, at depth baseDepth + depthOffset and scaled by
            // innerScale.
            float depth = dx + depthOffset;
            float m2 = (float)(radiusX * innerScale * Math.Cos(angle));
            p1 = (float)(ay2 - height * innerScale / 2f * Math.Sin(angle));
            p2 = (float)(ay2 + height * innerScale / 2f * Math.Sin(angle));
            if (depth <= bf)
            {
                c4 = 2f * (bf - depth);
                side = 0;
                face = 3;
            }
            else
            {
                c4 = 2f * (depth - bf);
                side = 1;
                face = 2;
            }
            if (!cCoor.ContainsKey(180 - i))
            {
                cCoor.Add(180 - i, ArcPainter.apkz(plotArea, p1, c4, m2, side));
            }
            if (!cCoor.ContainsKey(180 + i))
            {
                cCoor.Add(180 + i, ArcPainter.apkz(plotArea, p2, c4, m2, side));
            }
            if (!cCoor.ContainsKey(i))
            {
                cCoor.Add(i, ArcPainter.apkz(plotArea, p1, c4, m2, face));
            }
            if (!cCoor.ContainsKey(360 - i))
            {
                cCoor.Add(360 - i, ArcPainter.apkz(plotArea, p2, c4, m2, face));
            }
        }

        // The second call swaps the out order, so start and cEnd are the largest-Y points and endt
        // and cStart the smallest-Y ones. Ties keep whichever entry the Hashtable enumerates
        // first.
        FindExtremePoints(coor, out start, out endt, out startAngle, out endAngle);
        FindExtremePoints(cCoor, out cEnd, out cStart, out cEndAngle, out cStartAngle);

        if (depthOffset != 0f)
        {
            int topAngle = 90;
            int bottomAngle = 270;
            int rotation = plotArea.__n6208ef0f7750c111548cf90b();
            float step = 7.5f;
            // Bands run from 90-rotation to 270-rotation. Rotation 10 gives current 80 and a first
            // span of 10 % 7.5 = 2.5, so later bands start at 82.5, 90, 97.5, and so on. This
            // keeps current - topAngle a multiple of 7.5, which lets the equality tests below
            // match.
            float current = topAngle - rotation;
            while (current <= bottomAngle - rotation)
            {
                // Truncates, then wraps into 0..359; -20 becomes 340.
                int key = ((int)(current % 360f) + 360) % 360;
                PointF outerStart = (PointF)coor[key];
                PointF innerStart = (PointF)cCoor[key];
                // The first band starts at the smallest-Y extremes, not the table points, so it
                // meets that edge exactly.
                if (current == topAngle - rotation)
                {
                    outerStart = endt;
                    innerStart = cStart;
                }

                float span = step;
                // Three offsets get a doubled 15-degree band; whether 30 or 120 applies depends on
                // rotation exceeding 30.
                if ((current - topAngle == 30f && rotation <= 30) || current - topAngle == 75f || (current - topAngle == 120f && rotation > 30))
                {
                    span = 2f * step;
                }
                if (current == topAngle - rotation && rotation % step != 0f)
                {
                    span = rotation % step;
                }

                int endKey;
                // Clamps the last band to the bottom angle, then snaps it to the largest-Y
                // extremes start and cEnd.
                if (current + span > bottomAngle - rotation)
                {
                    endKey = ((bottomAngle - rotation) % 360 + 360) % 360;
                }
                else
                {
                    endKey = ((int)((current + span) % 360f) + 360) % 360;
                }
                PointF outerEnd = (PointF)coor[endKey];
                PointF innerEnd = (PointF)cCoor[endKey];
                if (current + span >= bottomAngle - rotation)
                {
                    outerEnd = start;
                    innerEnd = cEnd;
                }

                // Quadrilateral joining an outer arc segment to the matching inner one.
                GraphicsPath center = new GraphicsPath();
                center.AddLine(outerStart, outerEnd);
                center.AddLine(outerEnd, innerEnd);
                center.AddLine(innerEnd, innerStart);
                center.AddLine(innerStart, outerStart);

                float offset = current - topAngle;
                float shade;
                // Shade rises by 0.5 per 180 degrees of offset up to 1, then falls. The peak is at
                // offset 120 when rotation is outside 0..30, else at offset 30. For example,
                // rotation 40 gives 0.667 at offset 0 and 1.0 at 120.
                if (rotation < 0 || rotation > 30)
                {
                    if (offset <= 120f)
                    {
                        shade = 0.6666667f + 0.5f * (offset / 180f);
                    }
                    else
                    {
                        shade = 1.3333334f - 0.5f * (offset / 180f);
                    }
                }
                else
                {
                    if (offset <= 30f)
                    {
                        shade = 0.9166667f + 0.5f * (offset / 180f);
                    }
                    else
                    {
                        shade = 1.0833334f - 0.5f * (offset / 180f);
                    }
                }
                // An exact 1 is lowered to about 0.989.
                if (shade == 1f)
                {
                    shade -= 0.011111111f;
                }
                mp.__n5feceb66ffc86f38d952786c(center, shade);
                current += span;
            }
        }

        LineFormat format = point.arrq();
        // Both tables hold exactly keys 0..360, so Count is 361 and every lookup below finds its
        // key.
        PointF[] outerPoints = new PointF[coor.Count];
        PointF[] innerPoints = new PointF[cCoor.Count];
        for (int i = 0; i <= 360; i++)
        {
            outerPoints[i] = (PointF)coor[i];
            innerPoints[i] = (PointF)cCoor[i];
        }
        GraphicsPath outer = new GraphicsPath();
        // AddCurve fits a cardinal spline through the 361 points, giving a smooth outline.
        outer.AddCurve(outerPoints);
        GraphicsPath inner = new GraphicsPath();
        inner.AddCurve(innerPoints);

        // When this plot-area value is 0, format only gets straight lines across each ellipse,
        // from smallest-Y to largest-Y point. Otherwise the sign of depthOffset picks which
        // ellipse goes to mp and format. It also picks which table goes to ArcPainter.apkz with
        // the outer ellipse's angles.
        if (plotArea.__nc2356069e9d1e79ca9243781() == 0)
        {
            format.__n5feceb66ffc86f38d952786c(endt.X, endt.Y, start.X, start.Y);
            format.__n5feceb66ffc86f38d952786c(cStart.X, cStart.Y, cEnd.X, cEnd.Y);
        }
        else if (depthOffset > 0f)
        {
            mp.__n5feceb66ffc86f38d952786c(inner, 0.7f);
            format.__n5feceb66ffc86f38d952786c(inner);
            ArcPainter.apkz(context, point, startAngle, endAngle, coor);
        }
        else if (depthOffset < 0f)
        {
            mp.__n5feceb66ffc86f38d952786c(outer, 0f);
            format.__n5feceb66ffc86f38d952786c(outer);
            ArcPainter.apkz(context, point, startAngle, endAngle, cCoor);
        }
        else
        {
            mp.__n5feceb66ffc86f38d952786c(outer, 0.7f);
            format.__n5feceb66ffc86f38d952786c(outer);
        }

        // With two depths, the top points of both ellipses are joined, and so are their bottom
        // points.
        if (depthOffset != 0f)
        {
            format.__n5feceb66ffc86f38d952786c(endt.X, endt.Y, cStart.X, cStart.Y);
            format.__n5feceb66ffc86f38d952786c(start.X, start.Y, cEnd.X, cEnd.Y);
        }
    }

    /// <summary>
    /// Scans every entry once, returning the largest-Y and smallest-Y points with their degree
    /// keys. PointF.Empty marks a slot not yet set, so the first entry seeds both. An empty table
    /// gives Empty points and keys 0.
    /// </summary>
    private static void FindExtremePoints(Hashtable points, out PointF maxPoint, out PointF minPoint, out int maxKey, out int minKey)
    {
        maxPoint = PointF.Empty;
        minPoint = PointF.Empty;
        maxKey = 0;
        minKey = 0;
        var ht = points.GetEnumerator();
        PointF p1;
        while (ht.MoveNext())
        {
            p1 = (PointF)ht.Value;
            if (minPoint == PointF.Empty || p1.Y < minPoint.Y)
            {
                minPoint = p1;
                minKey = (Int32)ht.Key;
            }
            if (maxPoint == PointF.Empty || p1.Y > maxPoint.Y)
            {
                maxPoint = p1;
                maxKey = (Int32)ht.Key;
                continue;
            }
        }
    }
}
