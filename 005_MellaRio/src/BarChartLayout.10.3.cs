internal partial struct BarChartLayout
{
    /// <summary>
    /// Paints the shapes that join a list of series. Each series is a list of PointF arrays with
    /// two points, and entry i of `points` styles the shapes drawn between series i and i+1, so
    /// `points` needs at least series.Count - 1 entries. It draws in three passes on the same
    /// context: quads along the first and last series, then one cap quad per adjacent pair, then
    /// one band polygon per pair. Each shape goes to the context first with its brush and then with
    /// the pen.
    /// </summary>
    private static void PaintSegments(RenderContext context, LayoutContext layout, DataPoint2[] points, System.Collections.IList series)
    {
        // With fewer than two series there is no adjacent pair, so nothing is drawn.
        if (series.Count < 2) return;
        System.Collections.IList firstSeries = (System.Collections.IList)series[0];
        System.Collections.IList lastSeries = (System.Collections.IList)series[series.Count - 1];
        // A segment runs from element index - 1 to element index, so the loop starts at 1 and is
        // bounded by the first series' length.
        for (int index = 1; index < firstSeries.Count; ++index)
        {
            // For a negative value, n44cb730c420480a0477b505a is still called and its result
            // dropped before the segment is skipped.
            if (layout.n59e19706d51d39f66711c265() < 0)
            {
                layout.ahbj().n44cb730c420480a0477b505a();
                continue;
            }
            int lastIndex = series.Count - 1;
            // This pass is styled by the entry for the last pair, points[series.Count - 2].
            DataPoint2 point = points[lastIndex - 1];
            CellBorder2 border = point.nd4735e3a265e16eee03f5971();
            using (System.Drawing.Pen pen = ShapeDrawer.CreatePen(point.ydf()))
            {
                System.Drawing.PointF[] crossing;
                // The crossing is computed before either branch is chosen. crossing[0] comes from
                // the [0] points and crossing[1] from the [1] points, and both stay default when
                // the last series has no element at index.
                bool crosses = IntersectEdges(lastSeries, firstSeries, index, out crossing);
                if (layout.ahbj().n44cb730c420480a0477b505a())
                {
                    // Leaving here exits the using block, so the pen is disposed before the next
                    // segment.
                    if (!crosses)
                        continue;
                    System.Collections.IList bottom = (System.Collections.IList)series[lastIndex];
                    System.Drawing.PointF[] points1 = new System.Drawing.PointF[4];

                    System.Drawing.PointF[] edge = (System.Drawing.PointF[])bottom[index - 1];
                    // When the crossing's Y is not smaller than the last series' point, the first
                    // series' element supplies the outer edge instead. Example: a crossing Y of 40
                    // against a last-series Y of 30 picks the first series.
                    if (crossing[0].Y >= edge[0].Y)
                        edge = (System.Drawing.PointF[])firstSeries[index - 1];
                    // The quad goes out along the edge from [0] to [1] and comes back through the
                    // crossing from [1] to [0], so matching sides stay paired.
                    points1[0] = edge[0];
                    points1[1] = edge[1];
                    points1[2] = crossing[1];
                    points1[3] = crossing[0];
                    System.Drawing.Drawing2D.GraphicsPath path1 = new System.Drawing.Drawing2D.GraphicsPath();
                    path1.AddPolygon(points1);
                    // The factor 0.6666667f is passed to the brush factory with the path's bounds
                    // from PathBounds.adrq. The cap pass uses 0.5f, and the band pass uses the
                    // unscaled CreateBrush.
                    using (System.Drawing.Brush brush = BrushFactory.CreateScaledBrush(border, PathBounds.adrq(path1), 0.6666667f))
                        context.n5feceb66ffc86f38d952786c(brush, path1);
                    context.n5feceb66ffc86f38d952786c(pen, path1);

                    // The choice is repeated for the segment's end element, so the two quads meet
                    // at the crossing from opposite ends.
                    edge = (System.Drawing.PointF[])bottom[index];
                    if (crossing[0].Y >= edge[0].Y)
                        edge = (System.Drawing.PointF[])firstSeries[index];
                    points1[0] = edge[0];
                    points1[1] = edge[1];
                    points1[2] = crossing[1];
                    points1[3] = crossing[0];
                    System.Drawing.Drawing2D.GraphicsPath path2 = new System.Drawing.Drawing2D.GraphicsPath();
                    path2.AddPolygon(points1);
                    using (System.Drawing.Brush brush = BrushFactory.CreateScaledBrush(border, PathBounds.adrq(path2), 0.6666667f))
                        context.n5feceb66ffc86f38d952786c(brush, path2);
                    context.n5feceb66ffc86f38d952786c(pen, path2);
                }
                else
                {
                    // CrossesAt returns true when the last series is too short to reach index.
                    // Because bottom is that same list, the Count check below then draws nothing.
                    // So a quad appears only when the last series' [0] Y values are smaller than
                    // the first series' at both ends of the segment.
                    if (!CrossesAt(lastSeries, firstSeries, index))
                        continue;
                    System.Collections.IList bottom = (System.Collections.IList)series[lastIndex];
                    if (bottom.Count > index)
                    {
                        // Here the quad is the last series' segment itself: the start's [0] and
                        // [1] points, then the end's [1] and [0] points.
                        System.Drawing.PointF[] points1 = new System.Drawing.PointF[4];
                        System.Drawing.PointF[] edge = (System.Drawing.PointF[])bottom[index - 1];
                        points1[0] = edge[0];
                        points1[1] = edge[1];
                        edge = (System.Drawing.PointF[])bottom[index];
                        points1[2] = edge[1];
                        points1[3] = edge[0];
                        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                        path.AddPolygon(points1);
                        using (System.Drawing.Brush brush = BrushFactory.CreateScaledBrush(border, PathBounds.adrq(path), 0.6666667f))
                            context.n5feceb66ffc86f38d952786c(brush, path);
                        context.n5feceb66ffc86f38d952786c(pen, path);
                    }
                }
            }
        }

        // In the second pass, each adjacent pair gets one cap quad, styled by points[index - 1].
        for (int index = 1; index < series.Count; ++index)
        {
            DataPoint2 point = points[index - 1];
            CellBorder2 border = point.nd4735e3a265e16eee03f5971();
            using (System.Drawing.Pen pen = ShapeDrawer.CreatePen(point.ydf()))
            {
                System.Collections.IList previous = (System.Collections.IList)series[index - 1];
                System.Collections.IList current = (System.Collections.IList)series[index];
                System.Drawing.PointF[] pointFArray1;
                System.Drawing.PointF[] pointFArray2;
                // When nd029fa3a95e174a19934857f returns more than 180, the cap uses each series'
                // first element; otherwise it uses the last element. So the cap closes only one
                // end of the pair.
                if (layout.nd029fa3a95e174a19934857f() > 180)
                {
                    pointFArray1 = (System.Drawing.PointF[])previous[0];
                    pointFArray2 = (System.Drawing.PointF[])current[0];
                }
                else
                {
                    pointFArray1 = (System.Drawing.PointF[])previous[previous.Count - 1];
                    pointFArray2 = (System.Drawing.PointF[])current[current.Count - 1];
                }
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                // The quad joins the previous series' element to the current one's, from [0] to
                // [1] and back from [1] to [0].
                System.Drawing.PointF[] points1 = new System.Drawing.PointF[4];
                points1[0] = pointFArray1[0];
                points1[1] = pointFArray1[1];
                points1[2] = pointFArray2[1];
                points1[3] = pointFArray2[0];
                path.AddPolygon(points1);
                using (System.Drawing.Brush brush = BrushFactory.CreateScaledBrush(border, PathBounds.adrq(path), 0.5f))
                    context.n5feceb66ffc86f38d952786c(brush, path);
                context.n5feceb66ffc86f38d952786c(pen, path);
            }
        }

        // In the third pass, each pair gets a band polygon that walks the previous series forward
        // and the current series backward.
        for (int index1 = 1; index1 < series.Count; ++index1)
        {
            DataPoint2 point = points[index1 - 1];
            CellBorder2 border = point.nd4735e3a265e16eee03f5971();
            using (System.Drawing.Pen pen = ShapeDrawer.CreatePen(point.ydf()))
            {
                System.Collections.IList previous = (System.Collections.IList)series[index1 - 1];
                System.Collections.IList current = (System.Collections.IList)series[index1];
                // The polygon is sized from the current series only. Example: with current.Count 3
                // there are 6 slots, and index2 0 fills slots 0 and 5, index2 1 fills 1 and 4, and
                // index2 2 fills 2 and 3.
                int count1 = current.Count * 2;
                System.Drawing.PointF[] points1 = new System.Drawing.PointF[count1];
                for (int index2 = 0; index2 < previous.Count; ++index2)
                {
                    // Positions past the end of the current series are skipped, so only positions
                    // that both series have are written.
                    if (current.Count <= index2)
                        continue;
                    System.Drawing.PointF[] pointFArray1 = (System.Drawing.PointF[])previous[index2];
                    System.Drawing.PointF[] pointFArray2 = (System.Drawing.PointF[])current[index2];
                    // Values up to 90, values above 270, and exactly 360 take the [0] points;
                    // values above 90 up to 270 take the [1] points. Example: 45 and 300 pick [0],
                    // while 180 and 270 pick [1].
                    if (layout.nd029fa3a95e174a19934857f() <= 90 || layout.nd029fa3a95e174a19934857f() == 360
                        || (layout.nd029fa3a95e174a19934857f() > 270 && layout.nd029fa3a95e174a19934857f() < 360))
                    {
                        points1[index2] = pointFArray1[0];
                        points1[count1 - index2 - 1] = pointFArray2[0];
                    }
                    else
                    {
                        points1[index2] = pointFArray1[1];
                        points1[count1 - index2 - 1] = pointFArray2[1];
                    }
                }
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                path.AddPolygon(points1);
                // The band is filled with CreateBrush and no scale factor, unlike the quads of the
                // two earlier passes.
                using (System.Drawing.Brush brush = BrushFactory.CreateBrush(border, PathBounds.adrq(path)))
                    context.n5feceb66ffc86f38d952786c(brush, path);
                context.n5feceb66ffc86f38d952786c(pen, path);
            }
        }
    }

    /// <summary>
    /// Compares the front points ([0]) of two series over the segment from index - 1 to index. It
    /// returns true when first's Y is smaller than second's at both ends. Example: first Y values
    /// 10 and 20 against second's 15 and 25 give true, while second's 5 and 25 give false.
    /// </summary>
    private static bool CrossesAt(System.Collections.IList first, System.Collections.IList second, int index)
    {
        // If first has no element at index, the result counts as true without any lookup. The
        // second series must still reach index.
        if (first.Count <= index)
            return true;
        System.Drawing.PointF firstStart = ((System.Drawing.PointF[])first[index - 1])[0];
        System.Drawing.PointF firstEnd = ((System.Drawing.PointF[])first[index])[0];
        System.Drawing.PointF secondStart = ((System.Drawing.PointF[])second[index - 1])[0];
        System.Drawing.PointF secondEnd = ((System.Drawing.PointF[])second[index])[0];
        return firstStart.Y < secondStart.Y && firstEnd.Y < secondEnd.Y;
    }

    /// <summary>
    /// Calls kis on the [0] points of both series over the segment from index - 1 to index, then
    /// again on their [1] points. The two out points are stored in crossing[0] and crossing[1].
    /// </summary>
    private static bool IntersectEdges(System.Collections.IList first, System.Collections.IList second, int index, out System.Drawing.PointF[] crossing)
    {
        // The array is allocated before the length check, so the out array is never null, even
        // when false is returned.
        crossing = new System.Drawing.PointF[2];
        if (first.Count <= index)
            return false;
        System.Drawing.PointF firstStart = ((System.Drawing.PointF[])first[index - 1])[0];
        System.Drawing.PointF firstEnd = ((System.Drawing.PointF[])first[index])[0];
        System.Drawing.PointF secondStart = ((System.Drawing.PointF[])second[index - 1])[0];
        System.Drawing.PointF secondEnd = ((System.Drawing.PointF[])second[index])[0];
        System.Drawing.PointF frontHit;
        // Only this first call's result is returned; the result of the call for the [1] points is
        // discarded.
        bool flag = kis(firstStart, firstEnd, secondStart, secondEnd, out frontHit);
        firstStart = ((System.Drawing.PointF[])first[index - 1])[1];
        firstEnd = ((System.Drawing.PointF[])first[index])[1];
        secondStart = ((System.Drawing.PointF[])second[index - 1])[1];
        secondEnd = ((System.Drawing.PointF[])second[index])[1];
        System.Drawing.PointF backHit;
        kis(firstStart, firstEnd, secondStart, secondEnd, out backHit);
        crossing[0] = frontHit;
        crossing[1] = backHit;
        return flag;
    }
}
