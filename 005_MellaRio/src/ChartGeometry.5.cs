/*
 * Turns stacked series point lists into closed area polygons on each series' marker and shadow
 * paths, and queues a label anchor for each labelled point or for the whole series. Each polygon
 * runs along the series' own points and back along the previous series, or along the baseline
 * `zValue` for the first series. When `invert` is set, vertical drop lines from the interior
 * points of every series are added to `backAndForward`. Graphics state is saved before clipping
 * and restored at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.License;
using LanvoDex;

internal partial struct ChartGeometry
{
    /// <summary>
    /// Builds the area polygons of the series, collects their label positions and adds the drop lines.
    /// </summary>
    /// <param name="renderer">The renderer.</param>
    /// <param name="serieCollections">The serie collections.</param>
    /// <param name="serieDataCollections">The serie data collections.</param>
    /// <param name="zValue">The z value.</param>
    /// <param name="invert">Whether the drop lines are added.</param>
    /// <param name="backAndForward">Receives the drop lines.</param>
    /// <param name="positionAndSeriesList">The position and series list.</param>
    /// <param name="groupParent">The value range stored with each label position.</param>
    /// <param name="chartRect">The chart RECT.</param>
    private static void RenderCurveSegments(RenderContext renderer, IList serieCollections, IList serieDataCollections,
                                           float zValue, bool invert, LayoutOptions backAndForward
        , ArrayList positionAndSeriesList, ValueRange groupParent, Rectangle chartRect)
    {
        GraphicsState prevState = renderer.Save();
        renderer.ResetClip();
        // The clip is shifted one pixel down and made one pixel taller than `chartRect`, so edges
        // on the bottom border stay visible.
        renderer.SetClip(new Rectangle(chartRect.X, chartRect.Y + 1, chartRect.Width, chartRect.Height + 1));

        // Starting at `Count - 1` means only the last series in `serieDataCollections` is turned
        // into a polygon.
        for (int si = serieDataCollections.Count - 1; si < serieDataCollections.Count; ++si)
        {
            ArrayList serieDataCollection = (ArrayList) serieDataCollections[si];
            DataPoint appColl = (DataPoint) serieCollections[si];

            //previous series, the lower edge of the area
            ArrayList serieDataCollection1 = null;
            if (si > 0)
            {
                serieDataCollection1 = (ArrayList) serieDataCollections[si - 1];
            }

            // A series with fewer than two points gives no area, so it gets no polygon and no
            // labels.
            if (serieDataCollection.Count < 2)
            {
                continue;
            }

            PointF LastpointPos = (PointF) serieDataCollection[0];
            // Adds a vertical edge from the first point down to the baseline on the marker path,
            // ahead of the polygon.
            appColl.GetMarkerPath().AddLine(LastpointPos.X, LastpointPos.Y, LastpointPos.X, zValue);

            // The first half holds the upper edge in order and the second half holds the lower
            // edge in reverse. For 3 points: `points[0..2]` is the upper edge, `points[5]` pairs
            // with index 0 and `points[3]` with index 2, which closes the outline.
            PointF[] points = new PointF[2*serieDataCollection.Count];
            for (int i = 0; i < serieDataCollection.Count; i++)
            {
                PointF pointPos = (PointF) serieDataCollection[i];
                points[i] = pointPos;
                if (serieDataCollection1 != null)
                {
                    // Expects the previous series to have at least as many points as this one.
                    points[points.Length - 1 - i] = (PointF) serieDataCollection1[i];
                }
                else
                {
                    points[points.Length - 1 - i] = new PointF(pointPos.X, zValue);
                }
            }

            if (appColl.IsSingleLabel())
            {
                PointF tmp = PointF.Empty;
                // With an odd count, the anchor sits halfway between the middle point and the
                // lower edge below it. For 5 points that is index 2.
                if (serieDataCollection.Count%2 != 0)
                {
                    PointF pt0 = (PointF) serieDataCollection[serieDataCollection.Count/2];
                    if (serieDataCollection1 != null)
                    {
                        PointF ptm = (PointF) serieDataCollection1[serieDataCollection.Count/2];
                        tmp = new PointF(pt0.X, (pt0.Y + ptm.Y)/2f);
                    }
                    else
                    {
                        tmp = new PointF(pt0.X, (pt0.Y + zValue)/2f);
                    }
                }
                else
                {
                    // With an even count, the two middle points are averaged. For 4 points that is
                    // indexes 1 and 2: X is their mean and Y is the mean of their two
                    // upper-to-lower midpoints.
                    PointF pt0 = (PointF) serieDataCollection[serieDataCollection.Count/2];
                    PointF ptn = (PointF) serieDataCollection[serieDataCollection.Count/2 - 1];
                    if (serieDataCollection1 != null)
                    {
                        PointF ptm = (PointF) serieDataCollection1[serieDataCollection.Count/2];
                        PointF ptml = (PointF) serieDataCollection1[serieDataCollection.Count/2 - 1];
                        tmp.X = (pt0.X + ptn.X)/2f;
                        tmp.Y = ((pt0.Y + ptm.Y)/2f + (ptn.Y + ptml.Y)/2f)/2f;
                    }
                    else
                    {
                        tmp.X = (pt0.X + ptn.X)/2f;
                        tmp.Y = ((pt0.Y + zValue)/2f + (ptn.Y + zValue)/2f)/2f;
                    }
                }

                if (appColl.GetDataLabels().GetLabel(0) != null)
                {
                    // Each entry holds the descriptor, the point index, the anchor position and
                    // `groupParent`. A single label always uses index 0.
                    object[] param = new object[4];
                    param[0] = appColl.GetDescriptor();
                    param[1] = 0;
                    param[2] = tmp;
                    param[3] = groupParent;
                    positionAndSeriesList.Add(param);
                }
            }
            else
            {
                for (int i = 0; i < serieDataCollection.Count; i++)
                {
                    if (appColl.GetDataLabels().GetLabel(i) == null)
                    {
                        continue;
                    }
                    PointF pointPos = (PointF) serieDataCollection[i];
                    object[] param = new object[4];
                    param[0] = appColl.GetDescriptor();
                    param[1] = i;
                    // `points[points.Length - 1 - i]` is the lower-edge point matching index i, so
                    // Y is the vertical middle of the band at that X.
                    param[2] = new PointF(pointPos.X, (pointPos.Y + points[points.Length - 1 - i].Y)/2f);
                    param[3] = groupParent;
                    positionAndSeriesList.Add(param);
                }
            }

            GraphicsPath tMarkerPath = new GraphicsPath();
            tMarkerPath.AddPolygon(points);

            appColl.GetShadowPath().AddPath(tMarkerPath);

            appColl.GetMarkerPath().AddPath(tMarkerPath);
        }

        if (invert)
        {
            for (int si = 0; si < serieDataCollections.Count; si++)
            {
                ArrayList serieDataCollection = (ArrayList) serieDataCollections[si];
                // Only interior points get drop lines. The first and last points are skipped.
                for (int i = 1; i < serieDataCollection.Count - 1; i++)
                {
                    PointF pointPos = (PointF) serieDataCollection[i];
                    backAndForward.AddLine(pointPos.X, pointPos.Y, pointPos.X, zValue);
                }
            }
        }

        renderer.Restore(prevState);
    }
}
