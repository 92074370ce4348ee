internal partial struct LabelLayoutHelper {
    /// <summary>
    /// Places one data label next to its anchor. It measures the label, works out a position, and
    /// derives the label's top-left corner from the anchor plus a gap. It stores the resulting
    /// rectangle as the label's original bounds, lays the label out, and then passes the laid-out
    /// bounds back to TextFormatter.azyd for this point.
    /// </summary>
    internal static void PlaceDataLabel(RenderContext context, ValueAxis axis, int seriesIndex, int pointIndex, System.Drawing.PointF anchor, int mode) {
        var seriesList = axis.opx().agbb();
        var series = seriesList.aqql(seriesIndex);
        var point = series.mnb().ong(pointIndex);
        var label = point.xie();
        var size = TextFormatter.azyd(context, axis, seriesList, seriesIndex, pointIndex, mode);
        var x = 0.0f;
        var y = 0.0f;
        // The gap between anchor and label starts at 4. For bubble kinds it grows by half of
        // point.xht, so an xht of 10 gives 9. For other kinds it grows by half of the point
        // style's size value, but only when that style is not None.
        var offset = 4.0f;
        if (series.__n8527a891e224136950ff32ca() == ElementKind2.Bubble || series.__n8527a891e224136950ff32ca() == ElementKind2.Bubble3D)
        {
            offset += point.xht / 2.0f;
        }
        else if (point.__n4b227777d4dd1fc61c6f884f().__n4e07408562bedb8b60ce05c1() != CellStyle8.None)
        {
            // The int cast truncates the half, so a size value of 7 adds 3 rather than 3.5.
            offset += (int)(point.__n4b227777d4dd1fc61c6f884f().__nd4735e3a265e16eee03f5971() / 2.0f);
        }
        var position = label.__n7902699be42c8a8e46fbbb45();
        // Automatic is replaced by a position chosen from the series' kind through the
        // TextFormatter.azyd overload that takes that kind.
        if (position == LabelPosition.Automatic)
        {
            position = TextFormatter.azyd(seriesList.aqqj(seriesIndex).__n8527a891e224136950ff32ca());
        }
        // Worked example with anchor (100,50), size 40x10 and offset 4: Center gives (80,45), and
        // Above gives x 80 with y = 50-10-4-azyc, that is 36 minus azyc. Below adds the offset and
        // azyc downward. Left and the default side use the offset horizontally and add azyc only
        // when the label flag is set.
        switch (position) {
            case LabelPosition.Center:
                x = anchor.X - (size.Width / 2.0f);
                y = anchor.Y - (size.Height / 2.0f);
                break;
            case LabelPosition.Below:
                x = anchor.X - (size.Width / 2.0f);
                y = (anchor.Y + offset) + TextFormatter.azyc;
                break;
            case LabelPosition.Above:
                x = anchor.X - (size.Width / 2.0f);
                y = anchor.Y - size.Height - offset - TextFormatter.azyc;
                break;
            case LabelPosition.Left:
                x = anchor.X - size.Width - offset;
                y = anchor.Y - (size.Height / 2.0f);
                if (label.__n8527a891e224136950ff32ca())
                {
                    x -= TextFormatter.azyc;
                }
                break;
            // Any position not listed above, including Right, lands here and places the label to
            // the right of the anchor.
            default:
                x = anchor.X + offset;
                y = anchor.Y - (size.Height / 2.0f);
                if (label.__n8527a891e224136950ff32ca())
                {
                    x += TextFormatter.azyc;
                }
                break;
        }
        // Position and size go through different MathUtil helpers (awzu and awzs) to become
        // integers.
        label.aaqc().originalBounds = new System.Drawing.Rectangle(MathUtil.awzu(x), MathUtil.awzu(y), MathUtil.awzs(size.Width), MathUtil.awzs(size.Height));
        // LayoutContent must run before the next line, because that line reads layoutBounds rather
        // than the originalBounds set here.
        label.aaqc().LayoutContent();
        TextFormatter.azyd(context, axis, seriesList, seriesIndex, pointIndex, label.aaqc().layoutBounds);
    }

    /// <summary>
    /// Positions the points of line series, draws drop lines, error bars, line segments, high-low
    /// lines and up/down bars, and returns one object[] {series number, point index, location,
    /// category axis} per drawn point of the given series. Other line series on the same axis take
    /// part only in the per-category high-low and bar pass.
    /// </summary>
    private static System.Collections.ArrayList LayoutLinePoints(RenderContext context, DataSeries series, System.Drawing.Rectangle bounds, float baseline, double crossValue) {
        var result = new System.Collections.ArrayList();
        var chart = series.mmt();
        var lineKinds = new ElementKind2[] { ElementKind2.Line, ElementKind2.LineMarkers };
        var axisKind = series.mnm();
        var allSeries = chart.agbb();
        var seriesCount = allSeries.Count;
        // The gap setting is a percentage, so 150 becomes 1.5; it later narrows the up/down bars.
        var gapRatio = series.__n4523540f1504cd17100c4835() / 100.0f;

        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        System.Collections.ArrayList categories;
        // The Primary axis kind uses one axis pair and category list; any other kind uses the
        // second pair.
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = chart.agaw();
            valueAxis = chart.agbd();
            categories = LayoutEngine2.FlattenItems(chart.agbb().aqqi(), series.mmt().__n7a61b53701befdae0eeeffae());
        }
        else
        {
            categoryAxis = chart.agax();
            valueAxis = chart.agbe();
            categories = LayoutEngine2.FlattenItems(chart.agbb().aqqk(), series.mmt().__n7a61b53701befdae0eeeffae());
        }

        // When this value-axis flag is set, max, min and crossValue all pass through
        // MathUtil.awzv, so the shift formula below works in one consistent scale.
        double maxValue = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        double minValue = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        if (valueAxis.__n3fdba35f04dc8c462986c992())
        {
            crossValue = MathUtil.awzv(crossValue);
        }

        var showDropLines = series.__n9400f1b21cb527d7fa3d3eab();
        var dropLineStyle = series.mne();
        var highLowStyle = series.mnf();
        var upBar = series.mnh();
        var downBar = series.mni();
        var categoryCount = categories.Count;
        var baseUnit = categoryAxis.__n86e50149658661312a9e0b35();
        var minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        var maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        // periodCount is the number of horizontal slots. In the flagged branch it is one more than
        // the distance from min to max, so a range of 0 to 4 gives 5 slots, and each point is
        // later centred in its slot. Otherwise a zero distance is forced to 1 so that periodWidth
        // stays finite.
        int periodCount;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
        {
            periodCount = DashPainter.CalculateDateDifference(baseUnit, maxCategory, minCategory, series.mmt().__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            periodCount = DashPainter.CalculateDateDifference(baseUnit, maxCategory, minCategory, series.mmt().__n7a61b53701befdae0eeeffae());
            if (periodCount == 0)
            {
                periodCount = 1;
            }
        }

        var periodWidth = (double)bounds.Width / periodCount;
        var barWidth = 0.0f;
        var seriesPoints = new System.Collections.ArrayList();
        var visiblePoints = new System.Collections.ArrayList();
        // lineSeries holds the Line and LineMarkers series on the same axis kind as the given
        // series.
        var lineSeries = allSeries.aqqj(axisKind, lineKinds);
        for (var seriesPos = 0; seriesPos < lineSeries.Count; seriesPos++)
        {
            var current = (DataSeries)lineSeries[seriesPos];
            // When chart.agbq() is true, only the given series is processed. Otherwise other
            // series are kept only if the given series has up/down bars or high-low lines turned
            // on, since those are the flags tested at the end.
            if (chart.agbq() && !current.Equals(series))
            {
                continue;
            }
            if (!series.__n6f4b6612125fb3a0daecd279() && !series.__nf5ca38f748a1d6eaf726b8a4() && !current.Equals(series))
            {
                continue;
            }
            var seriesNumber = current.mnp();
            System.Drawing.Pen pen = null;
            var points = new System.Collections.ArrayList();
            for (var pointIndex = 0; pointIndex < categoryCount; pointIndex++)
            {
                var dataPoint = current.mnb().ong(pointIndex);
                // A missing or flagged point still adds a null entry, which leaves a gap at that
                // category; visiblePoints gets the null only for the given series.
                if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c() || dataPoint.xii())
                {
                    points.Add(null);
                    if (current.Equals(series))
                    {
                        visiblePoints.Add(null);
                    }
                    continue;
                }
                // A new pen is built from each point's style and the previous one is disposed. The
                // last pen survives to draw the segments and is disposed after the inner loop.
                if (pen != null)
                {
                    pen.Dispose();
                }
                pen = StrokeDrawer.CreatePen(dataPoint.xid());
                // The category text is parsed as an int and snapped to its period start.
                // periodIndex is its distance from minCategory in base units. For example,
                // periodWidth 100 and periodIndex 2 give offsetX 200, or 250 when centred.
                var category = int.Parse(categories[pointIndex].ToString());
                category = DashPainter.GetPeriodStart(baseUnit, category, series.mmt().__n7a61b53701befdae0eeeffae());
                var periodIndex = DashPainter.CalculateDateDifference(baseUnit, category, minCategory, series.mmt().__n7a61b53701befdae0eeeffae());
                var offsetX = (float)(periodWidth * periodIndex);
                // barWidth is periodWidth times the number of base units one axis step covers from
                // this category. It is overwritten on every point, so the bars at the end use the
                // last computed value.
                barWidth = (float)(periodWidth * DashPainter.CalculateDateDifference(baseUnit, DashPainter.AddDateUnits(categoryAxis.__n86e50149658661312a9e0b35(), categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), category, series.mmt().__n7a61b53701befdae0eeeffae()), category, series.mmt().__n7a61b53701befdae0eeeffae()));
                if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
                {
                    offsetX += (float)(periodWidth / 2d);
                }
                float pointX;
                // When this category-axis flag is set, x is measured back from the right edge
                // instead of forward from the left.
                if (categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    pointX = bounds.X + bounds.Width - offsetX;
                }
                else
                {
                    pointX = bounds.X + offsetX;
                }
                var pointY = baseline;
                var value = (float)dataPoint.__n8527a891e224136950ff32ca();
                // The shift is the value's distance from crossValue scaled to the bounds height.
                // For example, value 30, cross 0, range 0 to 100 and height 200 give 60. The
                // point's y then becomes baseline-60, or baseline+60 when the value-axis flag is
                // set.
                var shift = (float)((value - crossValue) / (maxValue - minValue) * bounds.Height);
                var errorBars = series.mmv();
                // Custom takes per-point plus and minus amounts when the lists are long enough,
                // and 0 otherwise. Fixed uses one amount both ways. Percentage scales by the
                // absolute value, so 5 on a value of -40 gives 2. Amounts are scaled exactly like
                // the shift.
                if (errorBars != null && errorBars.__n4e07408562bedb8b60ce05c1() != ValueKind4.None)
                {
                    var barOrigin = new System.Drawing.PointF(pointX, baseline);
                    var plusAmount = 0.0;
                    var minusAmount = 0.0;
                    switch (errorBars.__ne7f6c011776e8db7cd330b54())
                    {
                        case LabelPosition2.Custom:
                            plusAmount = errorBars.__n4b227777d4dd1fc61c6f884f().Count > pointIndex ? errorBars.axbm(errorBars.__n4b227777d4dd1fc61c6f884f()[pointIndex]) : 0d;
                            minusAmount = errorBars.__nef2d127de37b942baad06145().Count > pointIndex ? errorBars.axbm(errorBars.__nef2d127de37b942baad06145()[pointIndex]) : 0d;
                            break;
                        case LabelPosition2.Fixed:
                            plusAmount = errorBars.__nd4735e3a265e16eee03f5971();
                            minusAmount = plusAmount;
                            break;
                        case LabelPosition2.Percentage:
                            plusAmount = errorBars.__nd4735e3a265e16eee03f5971() * System.Math.Abs(value) / 100d;
                            minusAmount = plusAmount;
                            break;
                    }
                    var plusLength = (float)plusAmount / (float)(maxValue - minValue) * bounds.Height;
                    var minusLength = (float)minusAmount / (float)(maxValue - minValue) * bounds.Height;
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        barOrigin.Y += shift;
                    }
                    else
                    {
                        barOrigin.Y -= shift;
                    }
                    if (current.Equals(series))
                    {
                        errorBars.axbm(barOrigin, plusLength, minusLength);
                    }
                }
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    pointY += shift;
                }
                else
                {
                    pointY -= shift;
                }
                var location = new System.Drawing.PointF(pointX, pointY);
                // The first point is added directly; later points go through InsertSortedPoint,
                // which is told whether the category axis flag is set.
                if (points.Count != 0)
                {
                    InsertSortedPoint(location, points, categoryAxis.__n2c624232cdd221771294dfbb());
                }
                else
                {
                    points.Add(location);
                }
                // Drop lines, visiblePoints and result entries apply only to the given series;
                // other series contribute positions alone.
                if (!current.Equals(series))
                {
                    continue;
                }
                if (showDropLines)
                {
                    StrokeDrawer.DrawLineSegment(context, pointX, pointY, pointX, baseline, dropLineStyle);
                }
                visiblePoints.Add(location);
                result.Add(new object[] { seriesNumber, pointIndex, location, categoryAxis });
            }
            // Segments are drawn only for the given series. If no point created a pen, the series'
            // own style supplies one.
            if (current.Equals(series))
            {
                if (pen == null)
                {
                    pen = StrokeDrawer.CreatePen(current.mmx());
                }
                DrawSegments(context, series, points, pen, bounds);
            }
            if (pen != null)
            {
                pen.Dispose();
            }
            // Each processed series' point list is kept for the per-category pass below.
            seriesPoints.Add(points);
        }

        // For each category, high ends up as the largest y and low as the smallest y among the
        // non-null points, and lineX comes from the last such point. For example, y values 120, 80
        // and 150 give high 150 and low 80. Open comes only from the first list and close only
        // from the last. With a single list, close is never set and no bar is drawn.
        for (var index = 0; index < categoryCount; index++)
        {
            var hasHigh = false;
            var hasLow = false;
            var high = 0.0f;
            var low = 0.0f;
            var lineX = 0.0f;
            var hasOpen = false;
            var hasClose = false;
            var openY = 0.0f;
            var closeY = 0.0f;
            for (var seriesNo = 0; seriesNo < seriesPoints.Count; seriesNo++)
            {
                var list = (System.Collections.ArrayList)seriesPoints[seriesNo];
                if (list.Count <= index || list[index] == null)
                {
                    continue;
                }
                var pt = (System.Drawing.PointF)list[index];
                lineX = pt.X;
                if (!hasHigh)
                {
                    high = pt.Y;
                    hasHigh = true;
                }
                else if (!hasLow)
                {
                    if (high < pt.Y)
                    {
                        low = high;
                        high = pt.Y;
                    }
                    else
                    {
                        low = pt.Y;
                    }
                    hasLow = true;
                }
                else
                {
                    if (high < pt.Y)
                    {
                        high = pt.Y;
                    }
                    if (low > pt.Y)
                    {
                        low = pt.Y;
                    }
                }
                if (seriesNo == 0)
                {
                    openY = pt.Y;
                    hasOpen = true;
                }
                else if (seriesNo == seriesPoints.Count - 1)
                {
                    closeY = pt.Y;
                    hasClose = true;
                }
            }
            // The high-low line needs at least two points in the category, and it is drawn only if
            // FitWithinBounds returns true. lineX is passed for both ends, so the line is
            // vertical.
            if (series.__nf5ca38f748a1d6eaf726b8a4() && hasHigh && hasLow && FitWithinBounds(valueAxis.__nef2d127de37b942baad06145(), bounds, ref lineX, ref high, ref lineX, ref low))
            {
                StrokeDrawer.DrawLineSegment(context, lineX, high, lineX, low, highLowStyle);
            }
            if (series.__n6f4b6612125fb3a0daecd279() && hasOpen && hasClose)
            {
                // Bar width is barWidth divided by one plus the gap ratio, so 100 with a ratio of
                // 1.5 gives 40. The rectangle spans the open and close y values and is centred on
                // lineX. When openY is at or above closeY it uses downBar; otherwise it uses
                // upBar.
                var barPixelWidth = (int)(barWidth / (1f + gapRatio));
                var bar = default(System.Drawing.RectangleF);
                if (openY <= closeY)
                {
                    bar.Width = barPixelWidth;
                    bar.Height = closeY - openY;
                    bar.X = lineX - bar.Width / 2f;
                    bar.Y = openY;
                    DrawCellFrame(context, downBar, bar);
                }
                else
                {
                    bar.Width = barPixelWidth;
                    bar.Height = openY - closeY;
                    bar.X = lineX - bar.Width / 2f;
                    bar.Y = closeY;
                    DrawCellFrame(context, upBar, bar);
                }
            }
        }
        // Point markers for the given series are drawn after all lines, error bars and bars have
        // been drawn.
        DrawVisiblePoints(context, series, visiblePoints, bounds);
        return result;
    }
}
