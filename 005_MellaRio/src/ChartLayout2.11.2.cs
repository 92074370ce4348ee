/*
 * Fills the faces of a stacked band chart with filled and outlined polygons built from pairs of
 * screen points. DrawBands makes three passes. First it fills faces between the last and the first
 * band at each position, using SegmentsCross or FindCrossings to decide where. Then it closes one
 * end of every pair of neighbouring bands with a quad, and finally it fills the whole face between
 * each neighbouring pair. Each band is a list of two-point arrays, one per position, and band i
 * takes its colour and pen from points[i - 1].
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout2
{
    /// <summary>
    /// Draws the faces between neighbouring bands.
    /// </summary>
    /// <param name="context">Render context</param>
    /// <param name="model">Chart model</param>
    /// <param name="points">Data points of the bands</param>
    /// <param name="bands">Bands, each a list of point pairs</param>
    private static void DrawBands(RenderContext context, ChartModel2 model, DataPoint3[] points, IList bands)
    {
        // With fewer than two bands there is no pair of bands to draw between, so nothing is
        // painted.
        if (bands.Count < 2)
            return;

        IList first = (IList)bands[0];
        IList last = (IList)bands[bands.Count - 1];

        // Starts at 1 because each step reads the segments at index - 1 and index of the first and
        // last bands.
        for (int index = 1; index < first.Count; index++)
        {
            if (model.__n59e19706d51d39f66711c265() < 0)
            {
                model.ahbz().__n44cb730c420480a0477b505a();
                continue;
            }

            int lastBand = bands.Count - 1;
            // The colour and pen come from the point just before the last band, the same source
            // the later passes use for that band.
            DataPoint3 point = points[lastBand - 1];
            ColorSource color = point.__nd4735e3a265e16eee03f5971();
            using (Pen pen = PenFactory.ycc(point.ydu()))
            {
                PointF[] crossings;
                // Crossings are computed before the branch but are read only in the first branch.
                bool crossed = FindCrossings(last, first, index, out crossings);
                if (model.ahbz().__n44cb730c420480a0477b505a())
                {
                    if (!crossed)
                        continue;

                    IList edge = (IList)bands[lastBand];
                    PointF[] quad = new PointF[4];

                    PointF[] segment = (PointF[])edge[index - 1];
                    // When the lower crossing's Y is at or past the last band's segment start, the
                    // first band's segment becomes the base of the quad. The quad then runs from
                    // that segment to the two crossing points.
                    if (crossings[0].Y >= segment[0].Y)
                        segment = (PointF[])first[index - 1];
                    quad[0] = segment[0];
                    quad[1] = segment[1];
                    quad[2] = crossings[1];
                    quad[3] = crossings[0];
                    GraphicsPath lowerPath = new GraphicsPath();
                    lowerPath.AddPolygon(quad);
                    // Both halves use the same colour and factor as the non-crossing branch, so
                    // all faces from this pass match.
                    using (Brush brush = BrushPainter.CreateBrush(color, PathBounds.adsg(lowerPath), 0.6666667f))
                    {
                        context.__n5feceb66ffc86f38d952786c(brush, lowerPath);
                    }
                    context.__n5feceb66ffc86f38d952786c(pen, lowerPath);

                    // The second half repeats the choice with the segments at index, so the two
                    // quads meet along the crossing points.
                    segment = (PointF[])edge[index];
                    if (crossings[0].Y >= segment[0].Y)
                        segment = (PointF[])first[index];
                    quad[0] = segment[0];
                    quad[1] = segment[1];
                    quad[2] = crossings[1];
                    quad[3] = crossings[0];
                    GraphicsPath upperPath = new GraphicsPath();
                    upperPath.AddPolygon(quad);
                    using (Brush brush = BrushPainter.CreateBrush(color, PathBounds.adsg(upperPath), 0.6666667f))
                    {
                        context.__n5feceb66ffc86f38d952786c(brush, upperPath);
                    }
                    context.__n5feceb66ffc86f38d952786c(pen, upperPath);
                }
                else
                {
                    if (!SegmentsCross(last, first, index))
                        continue;

                    IList edge = (IList)bands[lastBand];
                    // The last band may hold fewer entries than the first. Without this check,
                    // reading edge[index] would throw.
                    if (edge.Count > index)
                    {
                        PointF[] quad = new PointF[4];
                        // The quad joins the last band's segments at index - 1 and index. The
                        // second segment's points are added in reverse, so the outline goes around
                        // the face instead of crossing itself.
                        PointF[] segment = (PointF[])edge[index - 1];
                        quad[0] = segment[0];
                        quad[1] = segment[1];
                        segment = (PointF[])edge[index];
                        quad[2] = segment[1];
                        quad[3] = segment[0];
                        GraphicsPath path = new GraphicsPath();
                        path.AddPolygon(quad);
                        using (Brush brush = BrushPainter.CreateBrush(color, PathBounds.adsg(path), 0.6666667f))
                        {
                            context.__n5feceb66ffc86f38d952786c(brush, path);
                        }
                        context.__n5feceb66ffc86f38d952786c(pen, path);
                    }
                }
            }
        }

        // Second pass: one quad per neighbouring pair closes a single end of the two bands.
        for (int band = 1; band < bands.Count; band++)
        {
            DataPoint3 point = points[band - 1];
            ColorSource color = point.__nd4735e3a265e16eee03f5971();
            using (Pen pen = PenFactory.ycc(point.ydu()))
            {
                IList previous = (IList)bands[band - 1];
                IList current = (IList)bands[band];
                PointF[] from;
                PointF[] to;
                // The value decides which end is closed: for example, 200 uses the entries at
                // index 0, while 90 uses each band's last entry.
                if (model.__nd029fa3a95e174a19934857f() > 180)
                {
                    from = (PointF[])previous[0];
                    to = (PointF[])current[0];
                }
                else
                {
                    from = (PointF[])previous[previous.Count - 1];
                    to = (PointF[])current[current.Count - 1];
                }

                GraphicsPath path = new GraphicsPath();
                PointF[] quad = new PointF[4];
                quad[0] = from[0];
                quad[1] = from[1];
                quad[2] = to[1];
                // The points of the second segment are reversed so the four points form a quad and
                // not a bow tie.
                quad[3] = to[0];
                path.AddPolygon(quad);
                using (Brush brush = BrushPainter.CreateBrush(color, PathBounds.adsg(path), 0.5f))
                {
                    context.__n5feceb66ffc86f38d952786c(brush, path);
                }
                context.__n5feceb66ffc86f38d952786c(pen, path);
            }
        }

        for (int band = 1; band < bands.Count; band++)
        {
            DataPoint3 point = points[band - 1];
            ColorSource color = point.__nd4735e3a265e16eee03f5971();
            using (Pen pen = PenFactory.ycc(point.ydu()))
            {
                IList previous = (IList)bands[band - 1];
                IList current = (IList)bands[band];
                // The polygon holds both bands' points. Lower points fill it from the front and
                // upper points from the back. For example, with current.Count 3, count is 6, key 0
                // fills slots 0 and 5, and key 2 fills slots 2 and 3.
                int count = current.Count * 2;
                PointF[] polygon = new PointF[count];
                for (int key = 0; key < previous.Count; key++)
                {
                    // Positions the current band lacks are skipped, so its length limits which
                    // slots are written.
                    if (current.Count <= key)
                        continue;

                    PointF[] lower = (PointF[])previous[key];
                    PointF[] upper = (PointF[])current[key];
                    // The first point of each pair is used for values up to 90, for 360 and for
                    // values strictly between 270 and 360. For example, 300 takes index 0 and 180
                    // takes index 1.
                    bool useFirst = model.__nd029fa3a95e174a19934857f() <= 90
                        || model.__nd029fa3a95e174a19934857f() == 360
                        || (model.__nd029fa3a95e174a19934857f() > 270 && model.__nd029fa3a95e174a19934857f() < 360);
                    if (useFirst)
                    {
                        polygon[key] = lower[0];
                        polygon[count - key - 1] = upper[0];
                    }
                    else
                    {
                        polygon[key] = lower[1];
                        polygon[count - key - 1] = upper[1];
                    }
                }

                GraphicsPath path = new GraphicsPath();
                path.AddPolygon(polygon);
                // Unlike the first two passes, this fill passes no extra factor to CreateBrush.
                using (Brush brush = BrushPainter.CreateBrush(color, PathBounds.adsg(path)))
                {
                    context.__n5feceb66ffc86f38d952786c(brush, path);
                }
                context.__n5feceb66ffc86f38d952786c(pen, path);
            }
        }
    }

    /// <summary>
    /// Returns true when first has no entry at index. Otherwise it compares the Y of the first
    /// point of both segments at both ends, and is true only if first is smaller at both ends. For
    /// example, Y values 10 and 12 against 20 and 25 give true. DrawBands passes the last band as
    /// first.
    /// </summary>
    private static bool SegmentsCross(IList first, IList second, int index)
    {
        if (first.Count <= index)
            return true;

        PointF firstStart = ((PointF[])first[index - 1])[0];
        PointF firstEnd = ((PointF[])first[index])[0];
        PointF secondStart = ((PointF[])second[index - 1])[0];
        PointF secondEnd = ((PointF[])second[index])[0];

        return firstStart.Y < secondStart.Y && firstEnd.Y < secondEnd.Y;
    }

    /// <summary>
    /// The array is always allocated, so crossings is non-null even when false is returned. The
    /// lines through the first points and through the second points are intersected separately, but
    /// only the first-point result decides the return value.
    /// </summary>
    private static bool FindCrossings(IList first, IList second, int index, out PointF[] crossings)
    {
        crossings = new PointF[2];
        if (first.Count <= index)
            return false;

        PointF firstStart = ((PointF[])first[index - 1])[0];
        PointF firstEnd = ((PointF[])first[index])[0];
        PointF secondStart = ((PointF[])second[index - 1])[0];
        PointF secondEnd = ((PointF[])second[index])[0];
        PointF lower;
        PointF upper;
        bool found = TryIntersect(firstStart, firstEnd, secondStart, secondEnd, out lower);

        firstStart = ((PointF[])first[index - 1])[1];
        firstEnd = ((PointF[])first[index])[1];
        secondStart = ((PointF[])second[index - 1])[1];
        secondEnd = ((PointF[])second[index])[1];
        TryIntersect(firstStart, firstEnd, secondStart, secondEnd, out upper);

        crossings[0] = lower;
        crossings[1] = upper;
        return found;
    }
}
