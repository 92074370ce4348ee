/*
 * Draws stacked area series inside a clip around the plot area, then optional drop lines, and
 * queues data label positions in labelEntries for later layout instead of drawing labels. A
 * series' area is a closed polygon between its points and the previous series' points, or the
 * baseline when there is no previous series. The graphics state saved at the start is restored at
 * the end, which removes the clip.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MellaRio.Charts.Rendering
{
    internal partial struct StackedAreaDrawer
    {
        private static void DrawStackedAreas(ChartGraphics graphics, IList seriesRenderers, IList seriesPoints, float baseline, bool showDropLines, LineDrawer dropLinePen, ArrayList labelEntries, LabelLayoutContext labelContext, Rectangle plotArea)
        {
            // The clip starts one pixel below the plot area's top and is one pixel taller, so its
            // bottom reaches one pixel past the plot area.
            Rectangle clip = new Rectangle(plotArea.X, plotArea.Y + 1, plotArea.Width, plotArea.Height + 1);
            // The caller's state is saved before the clip is cleared and replaced, so the restore
            // at the end brings back the caller's clip.
            GraphicsState state = graphics.SaveState();
            graphics.ResetClip();
            graphics.SetClip(clip);

            for (int c = seriesPoints.Count - 1; c < seriesPoints.Count; c++)
            {
                ArrayList points = (ArrayList)seriesPoints[c];
                AreaSeriesRenderer series = (AreaSeriesRenderer)seriesRenderers[c];
                // Series 0 stacks on the baseline; any later series uses the previous series'
                // points, read with the same index, so that list needs at least as many points.
                ArrayList lowerPoints = null;
                if (c > 0)
                {
                    lowerPoints = (ArrayList)seriesPoints[c - 1];
                }
                // Fewer than two points cannot enclose an area, so this series gets no outline,
                // labels or fill.
                if (points.Count < 2)
                {
                    continue;
                }

                //Left edge of the area down to the baseline
                PointF first = (PointF)points[0];
                series.Outline().DrawLine(first.X, first.Y, first.X, baseline);

                //Upper edge followed by the lower edge in reverse order
                PointF[] polygon = new PointF[2 * points.Count];
                // The lower edge fills the array from the end, closing the shape: with 3 points,
                // slots 0 to 2 hold the upper points, and slots 5, 4 and 3 hold lower points 0, 1
                // and 2.
                for (int n = 0; n < points.Count; n++)
                {
                    PointF point = (PointF)points[n];
                    polygon[n] = point;
                    if (lowerPoints != null)
                    {
                        polygon[polygon.Length - 1 - n] = (PointF)lowerPoints[n];
                    }
                    else
                    {
                        polygon[polygon.Length - 1 - n] = new PointF(point.X, baseline);
                    }
                }

                if (series.HasCenteredLabel())
                {
                    //One label placed in the middle of the area
                    PointF center = PointF.Empty;
                    // With 5 points the middle index is 2, so point 2 is used directly; with 4
                    // points the index is 2, so points 1 and 2 are averaged.
                    int middle = points.Count / 2;
                    if (points.Count % 2 != 0)
                    {
                        PointF mid = (PointF)points[middle];
                        if (lowerPoints != null)
                        {
                            PointF lowerMid = (PointF)lowerPoints[middle];
                            center = new PointF(mid.X, (mid.Y + lowerMid.Y) / 2f);
                        }
                        else
                        {
                            center = new PointF(mid.X, (mid.Y + baseline) / 2f);
                        }
                    }
                    else
                    {
                        PointF right = (PointF)points[middle];
                        PointF left = (PointF)points[middle - 1];
                        center.X = (right.X + left.X) / 2f;
                        if (lowerPoints != null)
                        {
                            PointF lowerRight = (PointF)lowerPoints[middle];
                            PointF lowerLeft = (PointF)lowerPoints[middle - 1];
                            center.Y = ((right.Y + lowerRight.Y) / 2f + (left.Y + lowerLeft.Y) / 2f) / 2f;
                        }
                        else
                        {
                            center.Y = ((right.Y + baseline) / 2f + (left.Y + baseline) / 2f) / 2f;
                        }
                    }

                    // Only the label of point 0 decides whether the single centered label is
                    // queued. Each entry holds the series index, the point index, the position and
                    // the layout context.
                    if (series.DataLabels().GetLabel(0) != null)
                    {
                        object[] entry = new object[4];
                        entry[0] = series.GetSeriesIndex();
                        entry[1] = 0;
                        entry[2] = center;
                        entry[3] = labelContext;
                        labelEntries.Add(entry);
                    }
                }
                else
                {
                    //One label per point, halfway between the point and the lower edge
                    for (int r = 0; r < points.Count; r++)
                    {
                        if (series.DataLabels().GetLabel(r) == null)
                        {
                            continue;
                        }
                        PointF point = (PointF)points[r];
                        object[] entry = new object[4];
                        entry[0] = series.GetSeriesIndex();
                        entry[1] = r;
                        // The polygon slot mirrored from r holds the lower edge point under point
                        // r, so the label sits halfway down that vertical span.
                        entry[2] = new PointF(point.X, (point.Y + polygon[polygon.Length - 1 - r].Y) / 2f);
                        entry[3] = labelContext;
                        labelEntries.Add(entry);
                    }
                }

                GraphicsPath path = new GraphicsPath();
                path.AddPolygon(polygon);
                // The fill comes before the outline so the outline is drawn on top of it.
                series.Fill().FillPath(path);
                series.Outline().DrawPath(path);
            }

            if (showDropLines)
            {
                for (int s = 0; s < seriesPoints.Count; s++)
                {
                    ArrayList points = (ArrayList)seriesPoints[s];
                    // Drop lines skip the first and last points; with 4 points only indices 1 and
                    // 2 get one.
                    for (int p = 1; p < points.Count - 1; p++)
                    {
                        PointF point = (PointF)points[p];
                        dropLinePen.DrawLine(point.X, point.Y, point.X, baseline);
                    }
                }
            }

            // Restoring the state removes this method's clip before the caller draws anything
            // else.
            graphics.Restore(state);
        }
    }
}
