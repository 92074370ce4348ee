/*
 * Draws a chart series' line with GDI+. DrawLineSeries filters the points and splits them into
 * runs at null points and at points whose format is missing; points whose format is hidden,
 * expanded or read-only are skipped without ending a run. Each run then goes to DrawCurveSegments
 * for smooth series or to SubdividePolyline for straight ones. SubdividePolyline first drops
 * near-duplicate points with CompactPoints, then cuts each straight run at turns sharper than 30
 * degrees, measured by AngleBetween. DrawLineSeries saves the graphics state and smoothing mode
 * before clipping to bounds, and restores them at the end.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct RadialLayout
{
    /// <summary>
    /// Expects an ArrayList of boxed PointF values or nulls; it writes nulls into the caller's
    /// list.
    /// </summary>
    internal static void DrawLineSeries(RenderContext context, ChartSeries2 series, ArrayList points, Rectangle bounds)
    {
        GraphicsState state = context.Save();
        SmoothingMode smoothingMode = context.GetSmoothingMode();
        context.SetSmoothingMode(SmoothingMode.HighQuality);
        // The clip is read before SetClip, so the filter below tests against the caller's clip,
        // not against bounds.
        RectangleF clipBounds = context.GetClipBounds();
        context.SetClip(bounds);

        // A point becomes null when its coordinates divided by 10 pass IsPointWithinF against that
        // earlier clip, for example (250, 40) is tested as (25, 4); each such null later ends the
        // current run.
        for (int i = 0; i < points.Count; i++)
        {
            if (points[i] == null)
            {
                continue;
            }
            PointF point = (PointF)points[i];
            if (IsPointWithinF(new PointF(point.X / 10f, point.Y / 10f), clipBounds))
            {
                points[i] = null;
            }
        }

        if (series.IsSmooth())
        {
            if (points.Count > 1)
            {
                ArrayList segment = new ArrayList();
                for (int index = 0; index < points.Count; index++)
                {
                    AnimationSequence2 format = series.GetPointFormats().GetFormat(index);
                    // For radar charts the last index reuses point 0's format.
                    if (index == points.Count - 1
                        && (series.GetChartType() == SymbolSet.Radar || series.GetChartType() == SymbolSet.RadarWithMarkers))
                    {
                        format = series.GetPointFormats().GetFormat(0);
                    }
                    // Skipped points leave the segment open, so the curve joins their neighbours
                    // directly; a missing format or a null point instead ends the segment.
                    if (format != null && (format.IsHidden() || format.IsExpanded() || format.IsReadOnly()))
                    {
                        continue;
                    }
                    if (format == null || points[index] == null)
                    {
                        // A segment of a single point is discarded.
                        if (segment.Count > 1)
                        {
                            DrawCurveSegments(context, series, segment, bounds);
                        }
                        segment.Clear();
                        continue;
                    }
                    PointF point = (PointF)points[index];
                    segment.Add(point);
                }
                if (segment.Count > 1)
                {
                    DrawCurveSegments(context, series, segment, bounds);
                }
            }
        }
        else if (points.Count > 1)
        {
            ArrayList run = new ArrayList();
            // The first point's format is not checked for hidden state; it only seeds run and
            // runFormat.
            object first = points[0];
            AnimationSequence2 runFormat = series.GetPointFormats().GetFormat(0);
            if (first != null)
            {
                run.Add(first);
            }
            for (int index = 1; index < points.Count; index++)
            {
                object point = points[index];
                AnimationSequence2 format = series.GetPointFormats().GetFormat(index);
                if (index == points.Count - 1
                    && (series.GetChartType() == SymbolSet.Radar || series.GetChartType() == SymbolSet.RadarWithMarkers))
                {
                    format = series.GetPointFormats().GetFormat(0);
                }
                if (format != null && (format.IsHidden() || format.IsExpanded() || format.IsReadOnly()))
                {
                    continue;
                }
                // After a break runFormat may be null, but it is read only when run holds two
                // points, and the next added point overwrites it first.
                if (format == null || point == null)
                {
                    if (run.Count > 1)
                    {
                        SubdividePolyline(context, ToPointArray(run), runFormat);
                    }
                    run.Clear();
                    runFormat = format;
                    continue;
                }
                // A change of effects splits the line, but the new run starts with the old run's
                // last point so the pieces meet. For A, B, C where C's effects differ, A–B is
                // drawn with B's format and the run becomes B, C.
                if (run.Count > 1 && !runFormat.Effects().IsSameAs(format.Effects()))
                {
                    SubdividePolyline(context, ToPointArray(run), runFormat);
                    runFormat = format;
                    PointF last = (PointF)run[run.Count - 1];
                    run.Clear();
                    run.Add(last);
                    run.Add(point);
                    continue;
                }
                run.Add(point);
                runFormat = format;
            }
            if (run.Count > 1)
            {
                SubdividePolyline(context, ToPointArray(run), runFormat);
            }
        }

        // Undone in reverse order of the changes made at the top.
        context.SetSmoothingMode(smoothingMode);
        context.Restore(state);
    }

    /// <summary>
    /// Returns the angle at vertex in radians, using the law of cosines on the three side lengths.
    /// For example, (0,0), (1,0), (1,1) gives sides 1, 1 and √2, a cosine of 0, and π/2, while
    /// collinear points moving forward give π. A zero-length side makes the division 0/0, which
    /// gives NaN.
    /// </summary>
    private static double AngleBetween(PointF first, PointF vertex, PointF last)
    {
        double a = Math.Sqrt(Math.Pow((double)(vertex.Y - first.Y), 2d) + Math.Pow((double)(vertex.X - first.X), 2d));
        double b = Math.Sqrt(Math.Pow((double)(last.Y - vertex.Y), 2d) + Math.Pow((double)(last.X - vertex.X), 2d));
        double c = Math.Sqrt(Math.Pow((double)(last.Y - first.Y), 2d) + Math.Pow((double)(last.X - first.X), 2d));
        double cosine = (Math.Pow(a, 2d) + Math.Pow(b, 2d) - Math.Pow(c, 2d)) / (2d * a * b);
        return Math.Acos(cosine);
    }

    /// <summary>
    /// Needs at least two points; with exactly two it draws one line and skips compaction.
    /// </summary>
    private static void SubdividePolyline(RenderContext context, PointF[] points, AnimationSequence2 format)
    {
        if (points.Length < 3)
        {
            format.Effects().DrawLine(points[0], points[1]);
            return;
        }
        // CompactPoints may replace the array, so the walk below uses the compacted points.
        CompactPoints(ref points);
        ArrayList run = new ArrayList();
        PointF previous = points[0];
        PointF current = points[1];
        run.Add(previous);
        run.Add(current);
        for (int i = 2; i < points.Length; i++)
        {
            PointF next = points[i];
            // An angle of 180° means the line goes straight on; below 30° it nearly folds back. A
            // NaN angle fails the test, so the point joins the run.
            double angle = AngleBetween(previous, current, next);
            angle = angle * 180d / Math.PI;
            if (angle < 30d)
            {
                // At a fold the run so far is drawn as one path, the folding edge current→next is
                // drawn alone, and a new run starts on that edge, so the fold is never a join
                // inside a single path.
                DrawPointList(context, run, format);
                format.Effects().DrawLine(current, next);
                previous = current;
                current = next;
                run.Clear();
                run.Add(previous);
                run.Add(current);
            }
            else
            {
                run.Add(next);
                previous = current;
                current = next;
            }
        }
        if (run.Count > 1)
        {
            DrawPointList(context, run, format);
        }
    }

    /// <summary>
    /// Two points go through the effects' DrawLine. Longer lists become one GraphicsPath of
    /// connected lines, stroked with a pen the effects build for that path.
    /// </summary>
    private static void DrawPointList(RenderContext context, ArrayList points, AnimationSequence2 format)
    {
        if (points.Count == 2)
        {
            format.Effects().DrawLine((PointF)points[0], (PointF)points[1]);
            return;
        }
        GraphicsPath path = new GraphicsPath();
        PointF[] linePoints = ToPointArray(points);
        path.AddLines(linePoints);
        Pen pen = format.Effects().CreatePen(path);
        context.DrawPath(pen, path);
    }

    /// <summary>
    /// Removes, in place, each point that lies within 1 unit on both axes of the last kept point.
    /// It compares against that kept point, not the immediate predecessor, and returns once only
    /// two points remain. i-- re-checks the slot the removal shifted down.
    /// </summary>
    private static void RemoveRedundantPoints(ArrayList points)
    {
        PointF last = PointF.Empty;
        if (points.Count > 0)
        {
            last = (PointF)points[0];
        }
        for (int i = 1; i < points.Count; i++)
        {
            PointF current = (PointF)points[i];
            if (points.Count <= 2)
            {
                return;
            }
            if (Math.Abs(last.X - current.X) < 1f && Math.Abs(last.Y - current.Y) < 1f)
            {
                points.RemoveAt(i);
                i--;
            }
            else
            {
                last = (PointF)points[i];
            }
        }
    }

    /// <summary>
    /// Marks dropped points as PointF.Empty and stops dropping when only two would remain. It then
    /// copies the entries that are not IsEmpty into a new array, assigned back through ref. For
    /// example, (10,10), (10.5,10.2), (20,20) drops the middle point and leaves two.
    /// </summary>
    private static void CompactPoints(ref PointF[] points)
    {
        PointF last = PointF.Empty;
        if (points.Length > 0)
        {
            last = points[0];
        }
        int removed = 0;
        for (int i = 1; i < points.Length; i++)
        {
            PointF current = points[i];
            if (points.Length - removed <= 2)
            {
                break;
            }
            if (Math.Abs(last.X - current.X) < 1f && Math.Abs(last.Y - current.Y) < 1f)
            {
                points[i] = PointF.Empty;
                removed++;
            }
            else
            {
                last = points[i];
            }
        }
        // With nothing removed, the caller's array is left untouched.
        if (removed <= 0)
        {
            return;
        }
        PointF[] result = new PointF[points.Length - removed];
        int count = 0;
        for (int i = 0; i < points.Length; i++)
        {
            if (!points[i].IsEmpty)
            {
                result[count] = points[i];
                count++;
            }
        }
        points = result;
    }

    /// <summary>
    /// Unboxes each entry, so a null entry would throw; callers pass lists without nulls.
    /// </summary>
    internal static PointF[] ToPointArray(IList points)
    {
        PointF[] result = new PointF[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            result[i] = (PointF)points[i];
        }
        return result;
    }

    private static void DrawCurveSegments(RenderContext context, ChartSeries2 series, ArrayList points, Rectangle bounds)
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] curvePoints = ShapeLayoutHelper.ToPointArray(points);
        // curvePoints only guards the count and feeds the path the pen is built from; drawing uses
        // arrays rebuilt from points.
        if (curvePoints.Length <= 1)
        {
            return;
        }
        path.AddCurve(curvePoints);
        Pen pen = series.GetLineFormat().CreatePen(path);
        float lineTension = 0.3f;
        float curveTension = 0.5f;
        int minimumCount = 3;
        // A two-point list is drawn directly as a cardinal curve with tension 0.5.
        if (points.Count < minimumCount)
        {
            context.DrawCurve(pen, ToPointArray(points), curveTension);
            return;
        }

        ArrayList segment = new ArrayList();
        bool wasInside = false;
        bool wasOutside = false;
        for (int index = 0; index < points.Count; index++)
        {
            PointF point = (PointF)points[index];
            segment.Add(point);
            // Once segment holds three points, the bounds test runs only on a steep jump: the
            // slope must be at least 2 and the rise at least 8 times the previous rise. For (0,0),
            // (1,1), (2,20) the ratio is 19, so the point is tested; for (2,3) the ratio is 2, so
            // it stays unchecked and the flags keep their values.
            if (segment.Count >= 3)
            {
                PointF first = (PointF)segment[segment.Count - 3];
                PointF middle = (PointF)segment[segment.Count - 2];
                float slope = (point.Y - middle.Y) / (point.X - middle.X);
                float previousRise = middle.Y - first.Y;
                float rise = point.Y - middle.Y;
                if (Math.Abs(slope) < 2f || rise / previousRise < 8f)
                {
                    continue;
                }
            }

            bool inside = IsPointWithin(point, bounds);
            // On leaving bounds after an inside point, the segment, including the outside point,
            // is drawn with DrawScaledPolyline at tension 0.3, and a new segment starts at that
            // outside point.
            if (!inside && wasInside)
            {
                DrawScaledPolyline(context, pen, ToPointArray(segment), lineTension);
                segment.Clear();
                segment.Add(point);
                wasInside = false;
                wasOutside = false;
            }
            else if (inside && wasOutside)
            {
                // On entering bounds after an outside point, splitIndex marks the point before the
                // entering one. Following points are consumed while they stay inside, and index
                // steps back one so the loop's increment lands on the first outside point or the
                // end.
                int splitIndex = segment.Count - 2;
                index++;
                while (index < points.Count)
                {
                    PointF next = (PointF)points[index];
                    if (!IsPointWithin(next, bounds))
                    {
                        break;
                    }
                    segment.Add(next);
                    index++;
                }
                index--;
                PointF lastDrawn = (PointF)segment[segment.Count - 1];
                // A two-point segment, or a split at the start, goes to DrawScaledPolyline whole.
                // Otherwise the part up to splitIndex is drawn as a 0.5-tension curve and the rest
                // from splitIndex as a scaled polyline.
                if (segment.Count == 2 || splitIndex == 0)
                {
                    DrawScaledPolyline(context, pen, ToPointArray(segment), lineTension);
                    segment.Clear();
                    segment.Add(lastDrawn);
                    wasInside = false;
                    wasOutside = false;
                }
                else if (segment.Count > 2)
                {
                    context.DrawCurve(pen, ToPointArray(segment, 0, splitIndex), curveTension);
                    DrawScaledPolyline(context, pen, ToPointArray(segment, splitIndex, segment.Count - 1), lineTension);
                    segment.Clear();
                    segment.Add(lastDrawn);
                    wasInside = false;
                    wasOutside = false;
                }
            }

            // Flags are set from the point just tested, after any reset above.
            if (inside)
            {
                wasInside = true;
            }
            else
            {
                wasOutside = true;
            }
        }

        if (segment.Count <= 1)
        {
            return;
        }
        // A trailing segment whose last tested point was inside is drawn as a scaled polyline;
        // otherwise it is drawn as a 0.5-tension curve.
        if (wasInside)
        {
            DrawScaledPolyline(context, pen, ToPointArray(segment), lineTension);
            return;
        }
        context.DrawCurve(pen, ToPointArray(segment), curveTension);
    }
}
