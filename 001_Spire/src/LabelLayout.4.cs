/*
 * Draws a series' polyline and the markers at its points. DrawSegmentsByAngle first drops
 * near-duplicate points with RemoveEmptyPoints, then walks the points three at a time and gets
 * each turn angle from ComputeTurnAngle. Gentle turns add the point to a run, which DrawPointList
 * draws as one path. A turn under 30 degrees draws the run so far, draws the sharp segment on its
 * own and starts a new run. DrawVisiblePoints separately draws bullet shapes for the points that
 * lie inside the given bounds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class LabelLayout {
    private static void DrawSegmentsByAngle(RenderContext5 context, PointF[] points, DataPoint2 dataPoint) {
        // With only two points there is no turn to measure, so the pair is drawn as a single line.
        if (points.Length < 3) {
            Painter.ᜀ(context, points[0], points[1], dataPoint.ᜟ());
        } else {
            // Drop points that nearly coincide with the previous one
            RemoveEmptyPoints(ref points);

            // Points of the run that is currently being collected
            ArrayList run = new ArrayList();
            var previous = points[0];
            var current = points[1];
            run.Add(previous);
            run.Add(current);

            for (int index = 2; index < points.Length; index++) {
                var next = points[index];
                // The result is the angle at current between the incoming and outgoing segments,
                // in radians. 180 degrees means the path goes straight on, and values near 0 mean
                // it doubles back.
                var angle = ComputeTurnAngle(previous, current, next);

                angle = (angle * 180) / Math.PI;

                // For example, (0,0), (10,0), (20,0) gives 180 degrees and the run grows. (0,0),
                // (10,0), (0,1) gives about 5.7 degrees, which is under 30, so the run is drawn
                // and the hairpin segment is drawn alone.
                if (!(30 > angle)) {
                    // Simply add in the line
                    run.Add(next);
                    previous = current;
                    current = next;
                } else {
                    // Flush the lines
                    DrawPointList(context, run, dataPoint);

                    // Draw the sharp turn as a single line
                    Painter.ᜀ(context, current, next, dataPoint.ᜟ());

                    // Start the next set of lines
                    previous = current;
                    current = next;
                    // The new run starts at the two ends of the sharp segment, so the lines that
                    // follow stay joined to it.
                    run.Clear();
                    run.Add(previous);
                    run.Add(current);
                }
            }

            // Draws whatever run is left after the last point.
            if (run.Count > 1) {
                DrawPointList(context, run, dataPoint);
            }
        }
    }

    private static double ComputeTurnAngle(PointF first, PointF middle, PointF last) {
        var firstSide = Math.Sqrt(Math.Pow(middle.Y - first.Y, 2) + Math.Pow(middle.X - first.X, 2));
        var secondSide = Math.Sqrt(Math.Pow(last.Y - middle.Y, 2) + Math.Pow(last.X - middle.X, 2));
        var oppositeSide = Math.Sqrt(Math.Pow(last.Y - first.Y, 2) + Math.Pow(last.X - first.X, 2));

        // This is the law of cosines for the angle opposite oppositeSide, which is the angle at
        // middle.
        var cosine = ( Math.Pow(firstSide, 2) + Math.Pow(secondSide, 2) - Math.Pow(oppositeSide, 2) ) / ( 2 * firstSide * secondSide );

        return Math.Acos(cosine);
    }

    private static void DrawPointList(RenderContext5 context, ArrayList points, DataPoint2 dataPoint) {
        // A two-point run is drawn as a plain line. Longer runs become one GraphicsPath drawn with
        // a single pen, which is disposed after the draw.
        if (2 == points.Count) {
            Painter.ᜀ(context, (PointF)points[0], (PointF)points[1], dataPoint.ᜟ());
        } else {
            var path = new GraphicsPath();
            var pathPoints = ToPointArray((IList)points);
            path.AddLines(pathPoints);
            Pen pen = Painter.ᜀ(dataPoint.ᜟ());
            context.ᜀ(pen, path);
            pen.Dispose();
        }
    }

    private static void RemoveCollinearPoints(ArrayList points) {
        var last = PointF.Empty;
        if (points.Count > 0) {
            last = (PointF)points[0];
        }

        for (int index = 1; index < points.Count; index++) {
            var point = (PointF)points[index];

            // Stops once only two points remain, so at least two are always kept.
            if (points.Count <= 2) {
                return;
            }

            // The point is compared with the last kept point, not the one before it in the list. A
            // chain of small steps is therefore removed until it drifts at least one unit on
            // either axis.
            if (Math.Abs(last.X - point.X) < 1 && Math.Abs(last.Y - point.Y) < 1) {
                // Remove this point as it's almost at the same position
                // as the previous point.
                points.RemoveAt(index);
                // Steps back so that the element shifted into this slot is also checked.
                index--;
            } else {
                last = (PointF)points[index];
            }
        }
    }

    private static void RemoveEmptyPoints(ref PointF[] points) {
        // Blank out points that nearly coincide with the previous kept point

        var last = PointF.Empty;
        if (points.Length > 0) {
            last = points[0];
        }

        // Number of points that were blanked out
        int removed = 0;

        for (int index = 1; index < points.Length; index++) {
            var point = points[index];

            // Stops blanking once only two points would be left.
            if (points.Length - removed <= 2) {
                break;
            }

            if (Math.Abs(last.X - point.X) < 1 && Math.Abs(last.Y - point.Y) < 1) {
                // Remove
                points[index] = PointF.Empty;
                removed++;
            } else {
                last = points[index];
            }
        }

        if (removed <= 0) {
            return;
        }

        // For example, five points with two blanked give a three-element array, and the ref
        // parameter hands it back to the caller.
        var result = new PointF[points.Length - removed];

        int count = 0;

        // Copy non-empty entries...
        for (int index = 0; index < points.Length; index++) {
            if (!points[index].IsEmpty) {
                result[count] = points[index];
                count++;
            }
        }

        points = result;
    }

    internal static void DrawVisiblePoints(RenderContext5 context, DataSeries series, System.Collections.IList points, Rectangle bounds) {
        DataPoint2 dataPoint;
        object item;
        
        bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        // The bounds grow by one pixel on each side, so markers lying exactly on the edge still
        // pass the range checks.
        bounds.Inflate(1, 1);

        for (int index = 0; index < points.Count; index++) {
            // The data point is looked up by the same index as the screen point.
            dataPoint = series.ᜐ().ᜁ(index);
            item = points[index];

            if (null == item)
                continue;

            // Get the point.
            var point = (PointF)(item);

            if (point.X < bounds.X)
                continue;
            if (point.X > bounds.Right)
                continue;
            if (point.Y > bounds.Bottom)
                continue;
            if (point.Y < bounds.Y)
                continue;

            // A point whose ᜃ() reports false from ᜁ() gets no bullet.
            if (!dataPoint.ᜃ().ᜁ()) {
                continue;
            }

            ParagraphBulletLayout.DrawShapeBullet(context, point.X, point.Y, dataPoint.ᜃ(), (float)dataPoint.ᜃ().ᜃ());
        }
    }
}
