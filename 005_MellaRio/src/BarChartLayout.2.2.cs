/*
 * Positions value labels on bars and strokes line-style series tracks through a RenderContext.
 * PlaceLabel centres a measured label horizontally on its bar and picks a vertical offset from the
 * label's position, resolving Auto from the series kind. It then sizes the label frame and draws
 * the label at the frame's resolved bounds. StrokeTrack clips drawing to the given bounds and
 * splits the point list into runs at gaps. Default-formatted series hand each run to
 * StrokeSubpath, which splits it again where it crosses the bounds; other series draw curved
 * segments that break wherever the point format changes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarChartLayout {
    /// <summary>
    /// isPositive mirrors every vertical offset between the bar's top and bottom edges; mode is
    /// only passed through to measuring.
    /// </summary>
    private static void PlaceLabel(RenderContext context, AxisScale axis, int seriesIndex, int pointIndex,
            RectangleF bar, bool isPositive, int mode) {
        DataSeries seriesList = axis.GetChart().GetSeriesList();
        LabelItem label = seriesList.GetSeries(seriesIndex).GetPoints().GetAt(pointIndex).GetLabel();
        SizeF size = LabelLayout.MeasureLabel(context, axis, seriesList, seriesIndex, pointIndex, mode);
        // Centres the label on the bar, e.g. X 10, Width 20, label width 8 gives left = 10 + 10 -
        // 4 = 16.
        float left = bar.X + bar.Width / 2f - size.Width / 2f;
        float top;

        LabelPosition position = label.GetPosition();
        // Auto is not a placement of its own; the series format's kind decides the real position.
        if (position == LabelPosition.Auto) {
            position = LabelLayout.GetDefaultPosition(seriesList.GetSeriesFormat(seriesIndex).GetKind());
        }

        switch (position) {
            case LabelPosition.Center:
                // Example: bar Y 50, Height 40, label height 10 gives top = 50 + 20 - 5 = 65.
                top = bar.Y + bar.Height / 2f - size.Height / 2f;
                break;

            // Inside the base: 1 px above the bottom edge for positive bars, 5 px below the top
            // edge for negative ones.
            case LabelPosition.InsideBase:
                if (isPositive) {
                    top = bar.Y + bar.Height - size.Height - 1f;
                } else {
                    top = bar.Y + 5f;
                }
                break;

            // Inside the end, mirroring InsideBase: 5 px below the top for positive bars, 1 px
            // above the bottom for negative ones.
            case LabelPosition.InsideEnd:
                if (isPositive) {
                    top = bar.Y + 5f;
                } else {
                    top = bar.Y + bar.Height - size.Height - 1f;
                }
                break;

            // Every other position puts the label outside the bar: 1 px above the top for positive
            // bars, 5 px below the bottom for negative ones.
            default:
                if (isPositive) {
                    top = bar.Y - size.Height - 1f;
                } else {
                    top = bar.Y + bar.Height + 5f;
                }
                break;
        }

        // Clustered bars pull an overhanging label back inside. If Padding were 2, with a label
        // height of 10, top 95 and bar.Bottom 100, the overflow is 95 + 2 + 10 - 100 = 7, so top
        // becomes 88. Negative labels are raised to at least bar.Y.
        if (seriesList.GetSeries(seriesIndex).IsAnyKind(new ArgumentKind[] { ArgumentKind.BarClustered })) {
            if (isPositive) {
                if (top + LabelLayout.Padding + size.Height > bar.Bottom) {
                    top -= top + LabelLayout.Padding + size.Height - bar.Bottom;
                }
            } else if (top < bar.Y) {
                top += bar.Y - top;
            }
        }

        // Flooring the origin and ceiling the size make the integer rectangle cover the whole
        // measured label.
        label.GetFrame().Bounds = new Rectangle(MathUtil2.FloorToInt(left), MathUtil2.FloorToInt(top),
            MathUtil2.CeilingToInt(size.Width), MathUtil2.CeilingToInt(size.Height));
        // Drawing uses ActualBounds as UpdateLayout leaves it, not the rectangle assigned just
        // above.
        label.GetFrame().UpdateLayout();
        LabelLayout.DrawLabel(context, axis, seriesList, seriesIndex, pointIndex, label.GetFrame().ActualBounds);
    }

    /// <summary>
    /// points holds one PointF or null per data index, in step with series.GetPoints(), and it is
    /// altered in place. Saving the state lets the clip change be undone at the end.
    /// </summary>
    internal static void StrokeTrack(RenderContext context, DataSeries2 series, IList points, Pen pen, Rectangle bounds) {
        GraphicsState state = context.SaveState();
        // The clip is read before SetClip, so the test below compares against the clip in force on
        // entry.
        RectangleF clip = context.GetClipBounds();
        context.SetClip(bounds);

        // For spline kinds, hidden, empty and default points are drawn through instead of being
        // skipped.
        bool includeAll = series.GetKind() == ArgumentKind.Spline
            || series.GetKind() == ArgumentKind.SplineMarkers
            || series.GetKind() == ArgumentKind.SplineStacked
            || series.GetKind() == ArgumentKind.SplineScatter;

        // Each location is scaled by 1/10 before the hit test, and a hit sets the entry to null,
        // so the later passes treat it as a gap.
        for (int d = 0; d < points.Count; d++) {
            if (points[d] == null) {
                continue;
            }

            PointF location = (PointF)points[d];
            if (GraphicsHelper.HitTest(new PointF(location.X / 10f, location.Y / 10f), clip)) {
                points[d] = null;
            }
        }

        // The runs are consecutive usable points, and filtered indices are kept in skipped so that
        // StrokeSubpath can map run positions back to data indices.
        if (series.IsDefault()) {
            if (points.Count > 1) {
                ArrayList run = new ArrayList();
                int runStart = 0;
                ArrayList skipped = new ArrayList();
                for (int n = 0; n < points.Count; n++) {
                    DataPoint3 point = series.GetPoints().GetAt(n);
                    // For radar series the last index reads data point 0, so the closing segment
                    // follows the first point's state.
                    if (n == points.Count - 1
                        && (series.GetKind() == ArgumentKind.Radar || series.GetKind() == ArgumentKind.RadarMarkers)) {
                        point = series.GetPoints().GetAt(0);
                    }

                    // A missing data point ends the run; a single-point run is not stroked. The
                    // skipped list belongs to the run and is cleared with it.
                    if (point == null) {
                        if (run.Count > 1) {
                            StrokeSubpath(context, pen, run, bounds, runStart, n, skipped, series);
                        }
                        run.Clear();
                        skipped.Clear();
                        continue;
                    }

                    // Filtered points do not break the run; the line passes over them.
                    if (!includeAll && (point.IsHidden() || point.IsEmpty() || point.IsDefault())) {
                        skipped.Add(n);
                        continue;
                    }

                    if (points[n] == null) {
                        if (run.Count > 1) {
                            StrokeSubpath(context, pen, run, bounds, runStart, n, skipped, series);
                        }
                        run.Clear();
                        skipped.Clear();
                        continue;
                    }

                    run.Add((PointF)points[n]);
                    // runStart records the data index of the run's first point.
                    if (run.Count == 1) {
                        runStart = n;
                    }
                }

                if (run.Count > 1) {
                    // The trailing run is taken to end at the last entry.
                    StrokeSubpath(context, pen, run, bounds, runStart, points.Count - 1, skipped, series);
                }
            }
        } else if (points.Count > 1) {
            // style holds the data point whose format the pending segment is drawn with.
            ArrayList segment = new ArrayList();
            DataPoint3 style = null;

            // Seeds the segment from the first point that is not filtered out; a null data point
            // also stops the search.
            for (int y = 0; y < points.Count; y++) {
                DataPoint3 point = series.GetPoints().GetAt(y);
                if (point != null && !includeAll && (point.IsHidden() || point.IsEmpty() || point.IsDefault())) {
                    continue;
                }

                style = point;
                if (points[y] != null) {
                    segment.Add(points[y]);
                }
                break;
            }

            for (int x = 1; x < points.Count; x++) {
                object location = points[x];
                DataPoint3 current = series.GetPoints().GetAt(x);
                if (x == points.Count - 1
                    && (series.GetKind() == ArgumentKind.Radar || series.GetKind() == ArgumentKind.RadarMarkers)) {
                    current = series.GetPoints().GetAt(0);
                }

                if (current != null && !includeAll && (current.IsHidden() || current.IsEmpty() || current.IsDefault())) {
                    continue;
                }

                // A gap flushes the segment, provided it has at least two points.
                if (current == null || location == null) {
                    if (segment.Count > 1) {
                        DrawCurvedPoints(context, ToPointArray(segment), style);
                    }
                    segment.Clear();
                    style = current;
                    continue;
                }

                // A format change flushes the segment and restarts it from its last point, so the
                // curve stays joined. Example: points 0–3 share format A and point 4 has B, so 0–3
                // are drawn with A and the new segment is [p3, p4] with style B.
                if (segment.Count > 1 && !style.GetFormat().IsSameAs(current.GetFormat())) {
                    DrawCurvedPoints(context, ToPointArray(segment), style);
                    style = current;
                    PointF last = (PointF)segment[segment.Count - 1];
                    segment.Clear();
                    segment.Add(last);
                    segment.Add(location);
                    continue;
                }

                segment.Add(location);
                style = current;
            }

            if (segment.Count > 1) {
                DrawCurvedPoints(context, ToPointArray(segment), style);
            }
        }

        // Restores the clip saved on entry.
        context.RestoreState(state);
    }

    /// <summary>
    /// startIndex and endIndex are the data indices at the run's ends, and skipped holds data
    /// indices that are absent from points.
    /// </summary>
    private static void StrokeSubpath(RenderContext context, Pen pen, IList points, Rectangle bounds, int startIndex,
            int endIndex, ArrayList skipped, DataSeries2 series) {
        float sampleTension = 0.3f;
        float curveTension = 0.5f;
        int minimumCount = 3;

        // With fewer than three points there is nothing to split, so the run is drawn whole.
        if (points.Count < minimumCount) {
            PointF[] all = ToPointArray(points);
            if (series.UsesPointFormats()) {
                DrawSampledSegments(context, series.GetPoints(), all, curveTension, startIndex, endIndex, skipped);
            } else {
                context.DrawCurve(pen, all, curveTension);
            }
            return;
        }

        ArrayList run = new ArrayList();
        bool wasInside = false;
        bool wasOutside = false;
        // endIndex is rebuilt from startIndex as points are appended.
        endIndex = startIndex;
        int index = 0;

        while (index < points.Count) {
            PointF point = (PointF)points[index];
            run.Add(point);
            if (run.Count == 1) {
                startIndex = endIndex;
            } else {
                // This advances the data index past skipped ones, e.g. from 4 with 6 skipped, the
                // next points map to 5 and then 7.
                endIndex++;
                while (skipped.Contains(endIndex)) {
                    endIndex++;
                }
            }

            // Only a sharp upturn is bounds-tested once the run has three points. For (0,0),
            // (1,1), (2,10) the slope is 9 and the rise ratio is 9, so it is tested; (2,5) gives
            // slope 4 and ratio 4, so it is not. A zero float divisor yields Infinity or NaN, and
            // NaN comparisons fail, which also sends the point to the test.
            if (run.Count >= 3) {
                PointF first = (PointF)run[run.Count - 3];
                PointF middle = (PointF)run[run.Count - 2];
                float slope = (point.Y - middle.Y) / (point.X - middle.X);
                float previousRise = middle.Y - first.Y;
                float rise = point.Y - middle.Y;
                if (Math.Abs(slope) < 2f || rise / previousRise < 8f) {
                    index++;
                    continue;
                }
            }

            bool inside = GraphicsHelper.HitTest(point, bounds);
            if (inside) {
                // On re-entry after being outside, splitIndex marks the point before re-entry, and
                // the following in-bounds points are absorbed into the run.
                if (wasOutside) {
                    int splitIndex = run.Count - 2;
                    index++;
                    while (index < points.Count) {
                        PointF next = (PointF)points[index];
                        if (!GraphicsHelper.HitTest(next, bounds)) {
                            break;
                        }
                        run.Add(next);
                        index++;
                    }
                    // Steps back one so the index++ at the loop end lands on the first point
                    // outside the bounds.
                    index--;

                    // With no head to separate, the whole run goes to the sampled path.
                    if (run.Count == 2 || splitIndex == 0) {
                        DrawSampledPath(context, pen, ToPointArray(run), sampleTension, startIndex, endIndex, skipped, series);
                        run.Clear();
                        run.Add(point);
                        startIndex = endIndex;
                        wasInside = false;
                        wasOutside = false;
                    } else if (run.Count > 2) {
                        PointF[] head = ToPointArrayRange(run, 0, splitIndex);
                        if (series.UsesPointFormats()) {
                            DrawSampledSegments(context, series.GetPoints(), head, curveTension, startIndex,
                                startIndex + splitIndex, skipped);
                        } else {
                            context.DrawCurve(pen, head, curveTension);
                        }

                        DrawSampledPath(context, pen, ToPointArrayRange(run, splitIndex, run.Count - 1), sampleTension,
                            startIndex + splitIndex, endIndex, skipped, series);
                        run.Clear();
                        run.Add(point);
                        startIndex = endIndex;
                        wasInside = false;
                        wasOutside = false;
                    }
                }
            } else if (wasInside) {
                DrawSampledPath(context, pen, ToPointArray(run), sampleTension, startIndex, endIndex, skipped, series);
                run.Clear();
                run.Add(point);
                startIndex = endIndex;
                wasInside = false;
                wasOutside = false;
            }

            if (inside) {
                wasInside = true;
            } else {
                wasOutside = true;
            }
            index++;
        }

        // A leftover single point draws nothing.
        if (run.Count <= 1) {
            return;
        }

        if (wasInside) {
            DrawSampledPath(context, pen, ToPointArray(run), sampleTension, startIndex, endIndex, skipped, series);
            return;
        }

        PointF[] rest = ToPointArray(run);
        if (series.UsesPointFormats()) {
            DrawSampledSegments(context, series.GetPoints(), rest, curveTension, startIndex, endIndex, skipped);
        } else {
            context.DrawCurve(pen, rest, curveTension);
        }
    }
}
