/*
 * Samples an outer and an inner ellipse edge into two tables keyed by whole degrees 0 to 360, and
 * uses them to paint the side band of a three-dimensional ring. DrawArcSegments fills both tables
 * and asks FindExtremePoints for the points of largest and smallest Y on each. It then paints the
 * band between the edges as four-sided slices and strokes the edge curves and the connecting
 * lines. The extreme points stand in for table points at both ends of the slice sweep and anchor
 * the final connectors, so both tables must be complete before FindExtremePoints runs.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Lays out and paints parts of a three-dimensional chart shape.
/// </summary>
internal partial struct ChartLayout4
{
    #region Static Methods

    /// <summary>
    /// Samples the outer and inner edges of the ellipse, paints the shaded side band in slices
    /// and draws the outlines of both edges.
    /// </summary>
    /// <param name="context">Render context</param>
    /// <param name="dataPoint">Data point that supplies the stroke and line styles</param>
    /// <param name="model">Chart model</param>
    /// <param name="centerY">Vertical centre of the shape</param>
    /// <param name="height">Height of the ellipse</param>
    /// <param name="radius">Horizontal radius of the ellipse</param>
    /// <param name="baseLevel">Level of the outer edge</param>
    /// <param name="depth">Offset between the outer and the inner edge</param>
    /// <param name="innerScale">Scale factor of the inner edge</param>
    /// <param name="outerScale">Scale factor of the outer edge</param>
    private static void DrawArcSegments(RenderContext2 context, DataPoint2 dataPoint, ChartModel model, float centerY,
        float height, float radius, float baseLevel, float depth, float innerScale, float outerScale)
    {
        // The stroke style is fetched once and used both for the slice fills and for the edge
        // curves below.
        StrokeStyle strokeStyle = dataPoint.__nd4735e3a265e16eee03f5971();
        float axisLevel = model.alfh().agvb();
        // Both tables map an integer degree key to a PointF; hashTop holds the outer edge at
        // baseLevel, and hashBottom holds the inner edge at baseLevel plus depth.
        Hashtable hashTop = new Hashtable();
        Hashtable hashBottom = new Hashtable();
        // Example: centerY 100 and height 40 give midY 80, so with outerScale 1 the point sampled
        // at 90 degrees has topY 60 and bottomY 100.
        float midY = centerY - height / 2f;

        // Only a quarter turn is sampled, and each step is mirrored into the keys 180-i, 180+i, i
        // and 360-i, which together fill every key from 0 to 360. At i 0 the key 180 comes up
        // twice, and at i 90 the keys 90 and 270 repeat, so the ContainsKey checks keep the first
        // value and stop Add from throwing on a duplicate.
        for (int i = 0; i <= 90; i++)
        {
            double dRadian = i * Math.PI / 180d;

            // outer edge
            float newWidth = (float)(radius * outerScale * Math.Cos(dRadian));
            float topY = (float)(midY - height * outerScale / 2f * Math.Sin(dRadian));
            float bottomY = (float)(midY + height * outerScale / 2f * Math.Sin(dRadian));
            float extent;
            int sideKind;
            int edgeKind;

            // The extent is twice the distance between the level and the axis level, so it is
            // never negative. Example: axis 10 and level 4 give 12 with kinds 0 and 3, and level
            // 16 also gives 12 but with kinds 1 and 2.
            if (baseLevel <= axisLevel)
            {
                extent = 2f * (axisLevel - baseLevel);
                sideKind = 0;
                edgeKind = 3;
            }
            else
            {
                extent = 2f * (baseLevel - axisLevel);
                sideKind = 1;
                edgeKind = 2;
            }

            // Keys 90 to 270 take sideKind and the rest take edgeKind; at 90 and 270 the sideKind
            // point is added first and is the one kept.
            if (!hashTop.ContainsKey(180 - i))
            {
                hashTop.Add(180 - i, ChartLayout.aplu(model, topY, extent, newWidth, sideKind));
            }

            if (!hashTop.ContainsKey(180 + i))
            {
                hashTop.Add(180 + i, ChartLayout.aplu(model, bottomY, extent, newWidth, sideKind));
            }

            if (!hashTop.ContainsKey(i))
            {
                hashTop.Add(i, ChartLayout.aplu(model, topY, extent, newWidth, edgeKind));
            }

            if (!hashTop.ContainsKey(360 - i))
            {
                hashTop.Add(360 - i, ChartLayout.aplu(model, bottomY, extent, newWidth, edgeKind));
            }

            // inner edge
            float innerLevel = baseLevel + depth;
            // The inner edge uses the same angles and mirroring, scaled by innerScale and judged
            // against the axis at innerLevel.
            float innerWidth = (float)(radius * innerScale * Math.Cos(dRadian));
            topY = (float)(midY - height * innerScale / 2f * Math.Sin(dRadian));
            bottomY = (float)(midY + height * innerScale / 2f * Math.Sin(dRadian));

            if (innerLevel <= axisLevel)
            {
                extent = 2f * (axisLevel - innerLevel);
                sideKind = 0;
                edgeKind = 3;
            }
            else
            {
                extent = 2f * (innerLevel - axisLevel);
                sideKind = 1;
                edgeKind = 2;
            }

            if (!hashBottom.ContainsKey(180 - i))
            {
                hashBottom.Add(180 - i, ChartLayout.aplu(model, topY, extent, innerWidth, sideKind));
            }

            if (!hashBottom.ContainsKey(180 + i))
            {
                hashBottom.Add(180 + i, ChartLayout.aplu(model, bottomY, extent, innerWidth, sideKind));
            }

            if (!hashBottom.ContainsKey(i))
            {
                hashBottom.Add(i, ChartLayout.aplu(model, topY, extent, innerWidth, edgeKind));
            }

            if (!hashBottom.ContainsKey(360 - i))
            {
                hashBottom.Add(360 - i, ChartLayout.aplu(model, bottomY, extent, innerWidth, edgeKind));
            }
        }

        System.Drawing.PointF top;
        System.Drawing.PointF bottom;
        int topAngle;
        int bottomAngle;
        System.Drawing.PointF ctop;
        System.Drawing.PointF cbottom;
        int topIndex;
        int bottomIndex;

        // Each call yields the points of largest Y (top, ctop) and smallest Y (bottom, cbottom)
        // with their keys. The outer keys go to DrawArcCurve when depth is positive and the inner
        // keys when it is negative.
        FindExtremePoints(hashTop, out top, out bottom, out topAngle, out bottomAngle);
        FindExtremePoints(hashBottom, out ctop, out cbottom, out topIndex, out bottomIndex);

        // With zero depth both edges share a level, so no side band is painted.
        if (depth != 0f)
        {
            int intStartAngle = 90;
            int intNewStart = 270;
            int nAngle = model.__n6208ef0f7750c111548cf90b();
            float hDiff = 7.5f;
            // The sweep runs from 90 - nAngle to 270 - nAngle, half a turn shifted by the model's
            // angle; for example, nAngle 20 sweeps from 70 to 250.
            float halfAngle = intStartAngle - nAngle;

            while (halfAngle <= intNewStart - nAngle)
            {
                // Adding 360 before the second modulo brings negative angles into range, so -20
                // becomes 340. The int cast drops fractions, so 97.5 reads key 97.
                int startIndex = ((int)(halfAngle % 360f) + 360) % 360;
                PointF startTop = (PointF)hashTop[startIndex];
                PointF startBottom = (PointF)hashBottom[startIndex];

                // The first slice starts at the smallest-Y points of each edge instead of at table
                // points.
                if (halfAngle == intStartAngle - nAngle)
                {
                    startTop = bottom;
                    startBottom = cbottom;
                }

                float offset = halfAngle - intStartAngle;
                float intDownFactor = hDiff;

                // Slices are normally 7.5 degrees wide but double to 15 at chosen offsets. Offset
                // is measured from 90, not from the shifted start; with nAngle 0 the offsets run
                // 0, 7.5 and so on, and the slice at 30 spans 30 to 45.
                if ((offset == 30f && nAngle <= 30) || offset == 75f || (offset == 120f && nAngle > 30))
                {
                    intDownFactor = 2f * hDiff;
                }

                // When nAngle is not a multiple of 7.5, the first slice shrinks to the remainder.
                // Example: nAngle 10 gives 2.5, moving 80 to 82.5, so later slices again fall on
                // 7.5-degree steps from 90.
                if (halfAngle == intStartAngle - nAngle && nAngle % hDiff != 0f)
                {
                    intDownFactor = nAngle % hDiff;
                }

                // A slice that would pass the sweep end is clipped to (270 - nAngle) mod 360, and
                // its end is then replaced by the largest-Y points.
                int endIndex = halfAngle + intDownFactor > intNewStart - nAngle
                    ? ((intNewStart - nAngle) % 360 + 360) % 360
                    : ((int)((halfAngle + intDownFactor) % 360f) + 360) % 360;
                PointF endTop = (PointF)hashTop[endIndex];
                PointF endBottom = (PointF)hashBottom[endIndex];

                if (halfAngle + intDownFactor >= intNewStart - nAngle)
                {
                    endTop = top;
                    endBottom = ctop;
                }

                // The path joins outer start, outer end, inner end and inner start, so each slice
                // covers the band between the edges over its angle range.
                GraphicsPath slicePath = new GraphicsPath();
                slicePath.AddLine(startTop, endTop);
                slicePath.AddLine(endTop, endBottom);
                slicePath.AddLine(endBottom, startBottom);
                slicePath.AddLine(startBottom, startTop);

                float intXIntr;
                // The factor is piecewise linear in offset, and both pieces meet at 1 at the break
                // offset: 120 when nAngle is outside 0 to 30, otherwise 30. Example: with nAngle
                // 0, offsets 0 and 60 both give 0.9166667.
                if (nAngle < 0 || nAngle > 30)
                {
                    if (offset <= 120f)
                    {
                        intXIntr = 0.6666667f + 0.5f * (offset / 180f);
                    }
                    else
                    {
                        intXIntr = 1.3333334f - 0.5f * (offset / 180f);
                    }
                }
                else
                {
                    if (offset <= 30f)
                    {
                        intXIntr = 0.9166667f + 0.5f * (offset / 180f);
                    }
                    else
                    {
                        intXIntr = 1.0833334f - 0.5f * (offset / 180f);
                    }
                }

                // An exact 1 is lowered by 0.011111111 before the factor is passed on.
                if (intXIntr == 1f)
                {
                    intXIntr -= 0.011111111f;
                }

                strokeStyle.__n5feceb66ffc86f38d952786c(slicePath, intXIntr);
                // Together the two additions add intDownFactor, the width of the slice just
                // painted.
                halfAngle += intDownFactor - hDiff;
                halfAngle += hDiff;
            }
        }

        ArrowLineStyle lineStyle = dataPoint.arsl();
        // Both arrays get 361 slots, one per key from 0 to 360, and the loop fills them in key
        // order rather than in the Hashtable's enumeration order.
        PointF[] topPoint = new PointF[hashTop.Count];
        PointF[] bottomPoint = new PointF[hashBottom.Count];

        for (int i = 0; i <= 360; i++)
        {
            topPoint[i] = (PointF)hashTop[i];
            bottomPoint[i] = (PointF)hashBottom[i];
        }

        GraphicsPath blurPath = new GraphicsPath();
        blurPath.AddCurve(topPoint);
        GraphicsPath blurPath2 = new GraphicsPath();
        blurPath2.AddCurve(bottomPoint);

        // When the model value is 0, only straight lines from each edge's smallest-Y point to its
        // largest-Y point are drawn. Otherwise positive depth strokes the inner curve with 0.7 and
        // curves the outer table, negative depth strokes the outer curve with 0 and curves the
        // inner table, and zero depth strokes only the outer curve.
        if (model.__nc2356069e9d1e79ca9243781() == 0)
        {
            lineStyle.__n5feceb66ffc86f38d952786c(bottom.X, bottom.Y, top.X, top.Y);
            lineStyle.__n5feceb66ffc86f38d952786c(cbottom.X, cbottom.Y, ctop.X, ctop.Y);
        }
        else if (depth > 0f)
        {
            strokeStyle.__n5feceb66ffc86f38d952786c(blurPath2, 0.7f);
            lineStyle.__n5feceb66ffc86f38d952786c(blurPath2);
            ChartLayout.DrawArcCurve(context, dataPoint, topAngle, bottomAngle, hashTop);
        }
        else if (depth < 0f)
        {
            strokeStyle.__n5feceb66ffc86f38d952786c(blurPath, 0f);
            lineStyle.__n5feceb66ffc86f38d952786c(blurPath);
            ChartLayout.DrawArcCurve(context, dataPoint, topIndex, bottomIndex, hashBottom);
        }
        else
        {
            strokeStyle.__n5feceb66ffc86f38d952786c(blurPath, 0.7f);
            lineStyle.__n5feceb66ffc86f38d952786c(blurPath);
        }

        // These connectors join the extreme points of the outer edge to those of the inner edge.
        if (depth != 0f)
        {
            lineStyle.__n5feceb66ffc86f38d952786c(bottom.X, bottom.Y, cbottom.X, cbottom.Y);
            lineStyle.__n5feceb66ffc86f38d952786c(top.X, top.Y, ctop.X, ctop.Y);
        }
    }

    /// <summary>
    /// Finds the points with the largest and the smallest Y value and their keys.
    /// </summary>
    private static void FindExtremePoints(Hashtable hashTop, out PointF mtop, out PointF mbottom, out int minTopKey, out int minBottomKey)
    {
        // PointF.Empty marks a result not yet set, so the first entry seeds both. Because the
        // comparisons are strict, ties keep whichever entry the Hashtable enumerates first.
        PointF point;
        mtop = PointF.Empty;
        mbottom = PointF.Empty;
        minTopKey = 0;
        minBottomKey = 0;

        foreach (DictionaryEntry dic in hashTop)
        {
            point = (PointF)dic.Value;

            if (mtop == PointF.Empty || point.Y > mtop.Y)
            {
                mtop = point;
                minTopKey = (int)dic.Key;
            }

            if (mbottom == PointF.Empty || point.Y < mbottom.Y)
            {
                mbottom = point;
                minBottomKey = (int)dic.Key;
            }
        }
    }
    #endregion
}
