/*
 * Paints the filled faces of a stacked 3D band chart from per-series outlines, where each outline
 * is a list of PointF edges whose element 0 and element 1 are the two ends of the edge.
 * RenderBands draws in three passes: where the first and last series cross, then the end caps
 * joining neighbouring series, then the main band between each adjacent pair of series. Each face
 * is filled with the data point's fill and then overlaid with its shade fill. CrossesBelow and
 * TryFindCrossing compare one segment of two outlines.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayoutBuilder
{
    private static void RenderBands(RenderContext2 context, ChartModel2 chart, DataPoint3[] dataPoints, IList seriesPoints)
    {
        // With fewer than two outlines there is no band to span, so nothing is drawn.
        if (seriesPoints.Count < 2)
        {
            return;
        }
        IList lElevationArray = (IList) seriesPoints[0];
        IList rElevationArray = (IList) seriesPoints[seriesPoints.Count - 1];
        // Walks each segment (index-1, index) of the first outline and compares it with the same
        // segment of the last outline.
        for (int index = 1; index < lElevationArray.Count; index++)
        {
            if (chart.GetRotationY() < 0)
            {
                chart.GetView3D().GetRightAngleAxes();
                continue;
            }
            int last = seriesPoints.Count - 1;
            DataPoint3 lastPoint = dataPoints[last - 1];
            Fill2 lastFill = lastPoint.GetFill();
            PointF[] crossing;
            // crossing holds one intersection for the element-0 lines and one for the element-1
            // lines; flag reports only the element-0 result.
            bool flag = TryFindCrossing(rElevationArray, lElevationArray, index, out crossing);
            if (!chart.GetView3D().GetRightAngleAxes())
            {
                // Without right-angle axes, a face is drawn only where the last outline lies above
                // the first (smaller Y) at both ends of the segment.
                if (!CrossesBelow(rElevationArray, lElevationArray, index))
                {
                    continue;
                }
                IList lastSeries = (IList) seriesPoints[last];
                PointF[] pointArray4 = new PointF[4];
                PointF[] pointArray = (PointF[]) lastSeries[index - 1];
                // The points are ordered previous [0], previous [1], current [1], current [0], so
                // the quad's sides do not cross each other.
                pointArray4[0] = pointArray[0];
                pointArray4[1] = pointArray[1];
                pointArray = (PointF[]) lastSeries[index];
                pointArray4[2] = pointArray[1];
                pointArray4[3] = pointArray[0];
                GraphicsPath graphicsPath = new GraphicsPath();
                graphicsPath.AddPolygon(pointArray4);
                lastFill.FillPath(graphicsPath, 0.6666667f);
                lastPoint.GetShadeFill().FillPath(graphicsPath);
            }
            else if (flag)
            {
                IList lastSeries = (IList) seriesPoints[last];
                // Draws the part before the crossing (offset 1) and then the part after it (offset
                // 0), each closed off at the crossing points.
                for (int offset = 1; offset >= 0; offset--)
                {
                    PointF[] edge = (PointF[]) lastSeries[index - offset];
                    // If the crossing is at or below the last outline's edge, the first outline's
                    // edge is used instead.
                    if (crossing[0].Y >= edge[0].Y)
                    {
                        edge = (PointF[]) lElevationArray[index - offset];
                    }
                    GraphicsPath graphicsPath2 = new GraphicsPath();
                    graphicsPath2.AddPolygon(new PointF[] { edge[0], edge[1], crossing[1], crossing[0] });
                    lastFill.FillPath(graphicsPath2, 0.6666667f);
                    lastPoint.GetShadeFill().FillPath(graphicsPath2);
                }
            }
        }

        for (int ii = 1; ii < seriesPoints.Count; ii++)
        {
            DataPoint3 dataPoint = dataPoints[ii - 1];
            Fill2 fill = dataPoint.GetFill();
            IList list = (IList) seriesPoints[ii - 1];
            IList list2 = (IList) seriesPoints[ii];
            PointF[] pointArray2, pointArray3;
            // A rotation above 180 shows the first edge of each outline, otherwise the last edge.
            // For example, 200 selects element 0.
            if (chart.GetRotationX() > 180)
            {
                pointArray2 = (PointF[]) list[0];
                pointArray3 = (PointF[]) list2[0];
            }
            else
            {
                pointArray2 = (PointF[]) list[list.Count - 1];
                pointArray3 = (PointF[]) list2[list2.Count - 1];
            }
            GraphicsPath graphicsPath6 = new GraphicsPath();
            graphicsPath6.AddPolygon(new PointF[] { pointArray2[0], pointArray2[1], pointArray3[1], pointArray3[0] });
            fill.FillPath(graphicsPath6, 0.5f);
            dataPoint.GetShadeFill().FillPath(graphicsPath6);
        }

        // Builds one closed polygon per pair of outlines. It runs forward along the lower outline
        // and fills the array from the end for the upper one, so both outlines must have the same
        // edge count.
        for (int num = 1; num < seriesPoints.Count; num++)
        {
            DataPoint3 dataPoint = dataPoints[num - 1];
            Fill2 fill = dataPoint.GetFill();
            IList list2 = (IList) seriesPoints[num - 1];
            IList list3 = (IList) seriesPoints[num];
            int count = list3.Count * 2;
            PointF[] pointArray8 = new PointF[count];
            for (int num3 = 0; num3 < list2.Count; num3++)
            {
                PointF[] pointArray13 = (PointF[]) list2[num3];
                PointF[] pointArray14 = (PointF[]) list3[num3];
                // Uses element 0 when the rotation is 0–90 or above 270 up to 360, otherwise
                // element 1. For example, 120 gives 1 and 300 gives 0.
                int side = (chart.GetRotationX() <= 90 || chart.GetRotationX() == 360
                    || (chart.GetRotationX() > 270 && chart.GetRotationX() < 360)) ? 0 : 1;
                pointArray8[num3] = pointArray13[side];
                pointArray8[count - num3 - 1] = pointArray14[side];
            }
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddPolygon(pointArray8);
            fill.FillPath(graphicsPath);
            dataPoint.GetShadeFill().FillPath(graphicsPath);
        }
    }

    private static bool CrossesBelow(IList first, IList second, int index)
    {
        PointF previousFirst = ((PointF[]) first[index - 1])[0];
        PointF currentFirst = ((PointF[]) first[index])[0];
        PointF previousSecond = ((PointF[]) second[index - 1])[0];
        PointF currentSecond = ((PointF[]) second[index])[0];
        // Y grows downward, so for example first Y values 10 and 12 against 20 and 25 give true:
        // first stays above second across the whole segment.
        return previousFirst.Y < previousSecond.Y && currentFirst.Y < currentSecond.Y;
    }

    private static bool TryFindCrossing(IList first, IList second, int index, out PointF[] crossing)
    {
        PointF pointf = ((PointF[]) first[index - 1])[0];
        PointF tf2 = ((PointF[]) first[index])[0];
        PointF tf3 = ((PointF[]) second[index - 1])[0];
        PointF tf4 = ((PointF[]) second[index])[0];
        PointF tf;
        PointF tf6;
        bool flag = TryGetIntersection(pointf, tf2, tf3, tf4, out tf);
        pointf = ((PointF[]) first[index - 1])[1];
        tf2 = ((PointF[]) first[index])[1];
        tf3 = ((PointF[]) second[index - 1])[1];
        tf4 = ((PointF[]) second[index])[1];
        // The success flag of this element-1 intersection is not checked.
        TryGetIntersection(pointf, tf2, tf3, tf4, out tf6);
        crossing = new PointF[] { tf, tf6 };
        return flag;
    }
}
