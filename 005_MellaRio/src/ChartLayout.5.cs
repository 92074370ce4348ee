internal partial struct ChartLayout {
    /// <summary>
    /// Builds the screen points for a series and every series in its group that passes the filters
    /// below, in category order. It draws the series path, error bars, drop lines, high/low lines
    /// and first-to-last bars along the way, and returns one label entry per drawn point of this
    /// series for DrawDataLabels. When the category axis reports LabelPosition2 2, the bar builder
    /// handles the series and its result is returned instead.
    /// </summary>
    internal static System.Collections.ArrayList BuildSeriesPoints(RenderContext2 context, DataSeries series, System.Drawing.Rectangle bounds, float baseY, double baseValue, int pointCount) {
        ChartModel chart = series.agxe();
        TokenKind[] kinds = new TokenKind[2];
        kinds[0] = (TokenKind)37;
        kinds[1] = (TokenKind)40;
        LegendPosition group = series.agxv();
        AxisScale categoryAxis;
        AxisScale valueAxis;
        // The series' LegendPosition picks which pair of chart axes scales it: value 1 takes the
        // second pair, anything else the first.
        if (group != (LegendPosition)1) {
            categoryAxis = chart.alex();
            valueAxis = chart.alfe();
        } else {
            categoryAxis = chart.__n3fdba35f04dc8c462986c992();
            valueAxis = chart.alfd();
        }
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == (LabelPosition2)2) {
            return BuildBars(context, series, bounds, baseY, (double)(float)baseValue);
        }
        SeriesCollection2 seriesList = chart.alfb();
        float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;
        // When the value axis flag is set, the limits and the base value all go through arvc, so
        // offsets below are measured in the same transformed units.
        double maxValue = valueAxis.__ne7f6c011776e8db7cd330b54()
            ? valueAxis.arvc(valueAxis.__nb17ef6d19c7a5b1ee83b907c())
            : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        double minValue = valueAxis.__ne7f6c011776e8db7cd330b54()
            ? valueAxis.arvc(valueAxis.__nf5ca38f748a1d6eaf726b8a4())
            : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        baseValue = valueAxis.__ne7f6c011776e8db7cd330b54() ? valueAxis.arvc(baseValue) : baseValue;
        bool drawDropLines = series.__n9400f1b21cb527d7fa3d3eab();
        ArrowLineStyle dropLine = series.__nef2d127de37b942baad06145();
        ArrowLineStyle highLowLine = series.agxp();
        Segment startBelowBar = series.__n4b227777d4dd1fc61c6f884f();
        Segment startAboveBar = series.agxr();
        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        int slotCount;
        // The axis can override the data's point count as the number of categories, taking it from
        // the same getter used for the value maximum.
        int categoryCount = pointCount;
        if (categoryAxis.arum) {
            categoryCount = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        }
        // Centered layout gives each category its own slot; edge layout puts points on slot
        // boundaries, so n categories make n-1 intervals, clamped to 1 for a single category.
        // Example with width 300 and 4 categories: centered gives 75 per slot, edge gives 100 per
        // slot.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a()) {
            slotCount = categoryCount;
        } else {
            slotCount = categoryCount - 1;
            if (slotCount == 0) {
                slotCount = 1;
            }
        }
        double slotWidth = (double)bounds.Width / (double)slotCount;
        System.Collections.ArrayList pointLists = new System.Collections.ArrayList();
        System.Collections.ArrayList ownPoints = new System.Collections.ArrayList();
        System.Collections.IList groupSeries = seriesList.own(group, kinds);
        for (int seriesIndex = 0; seriesIndex < groupSeries.Count; seriesIndex++) {
            DataSeries current = (DataSeries)groupSeries[seriesIndex];
            // When chart.alfv is set, only this series is laid out, and the per-slot pass after
            // the loop is skipped too.
            if (chart.alfv() && !current.Equals(series)) {
                continue;
            }
            // Other series are only needed when one of the two flags that gate the high/low lines
            // and first-to-last bars is on, since those compare points across series.
            if (!series.__n6f4b6612125fb3a0daecd279() && !series.__nf5ca38f748a1d6eaf726b8a4() && !current.Equals(series)) {
                continue;
            }
            seriesList.own(current, group, kinds);
            int seriesNumber = current.agxx();
            System.Collections.ArrayList points = new System.Collections.ArrayList();
            DataPointCollection dataPoints = current.agxm();
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++) {
                DataPoint2 dataPoint = dataPoints.GetPoint(pointIndex);
                // Missing or flagged points keep a null placeholder, so index i in every list
                // still refers to category i during the per-slot pass.
                if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c()) {
                    points.Add(null);
                    if (current.Equals(series)) {
                        ownPoints.Add(null);
                    }
                    continue;
                }
                // The 1-pixel shift applies to every point. Centered layout adds half a slot: slot
                // 0 with 75-pixel slots lands at 38.5, while edge layout puts it at 1.
                double x = (float)slotWidth * pointIndex + 1f;
                if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a()) {
                    x += (float)(slotWidth / 2d);
                }
                // When the category axis flag is set, x is mirrored from the right edge of the
                // bounds.
                if (!categoryAxis.__n73475cb40a568e8da8a045ce()) {
                    x = bounds.X + x;
                } else {
                    x = bounds.X + bounds.Width - x;
                }
                double y = baseY;
                double value = dataPoint.__n8527a891e224136950ff32ca();
                // The value's distance from the base is scaled to the plot height. Example: value
                // 30, base 0, range 0 to 100, height 200 gives 60 pixels, so y is baseY - 60
                // unless the value axis flag flips the direction.
                double offset = (value - baseValue) / (maxValue - minValue) * bounds.Height;
                SeriesErrorBars errorBars = series.agxg();
                // Error bars are drawn only for this series' own points, and FlagKind 2 turns them
                // off.
                if (errorBars != null && current.Equals(series) && errorBars.__n4e07408562bedb8b60ce05c1() != (FlagKind)2) {
                    System.Drawing.PointF center = new System.Drawing.PointF((float)x, baseY);
                    double plus = 0d;
                    double minus = 0d;
                    switch (errorBars.__ne7f6c011776e8db7cd330b54()) {
                    // Mode 0 takes per-point plus and minus amounts from two lists, using 0 where
                    // a list is shorter than the point index. Mode 1 uses one fixed amount both
                    // ways. Mode 2 takes that amount as a percent of the point's absolute value,
                    // so 10 on a value of -50 gives 5.
                    case (LabelMode)0:
                        plus = errorBars.__n4b227777d4dd1fc61c6f884f().Count > pointIndex
                            ? errorBars.yct(errorBars.__n4b227777d4dd1fc61c6f884f()[pointIndex])
                            : 0d;
                        minus = errorBars.__nef2d127de37b942baad06145().Count > pointIndex
                            ? errorBars.yct(errorBars.__nef2d127de37b942baad06145()[pointIndex])
                            : 0d;
                        break;
                    case (LabelMode)1:
                        plus = errorBars.__nd4735e3a265e16eee03f5971();
                        minus = plus;
                        break;
                    case (LabelMode)2:
                        plus = errorBars.__nd4735e3a265e16eee03f5971() * System.Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                    }
                    // Error amounts use the same pixels-per-unit scale as the point offset, and
                    // the bar center moves in the same direction as the point.
                    float plusLength = (float)plus / (float)(maxValue - minValue) * bounds.Height;
                    float minusLength = (float)minus / (float)(maxValue - minValue) * bounds.Height;
                    if (valueAxis.__n73475cb40a568e8da8a045ce()) {
                        center.Y += (float)offset;
                    } else {
                        center.Y -= (float)offset;
                    }
                    errorBars.yct(center, plusLength, minusLength);
                }
                if (valueAxis.__n73475cb40a568e8da8a045ce()) {
                    y += offset;
                } else {
                    y -= offset;
                }
                System.Drawing.PointF point = new System.Drawing.PointF((float)x, (float)y);
                points.Add(point);
                // Points of other series are kept only for the per-slot pass. Drop lines,
                // ClipPoints input and label entries come from this series alone.
                if (!current.Equals(series)) {
                    continue;
                }
                if (drawDropLines) {
                    dropLine.__n5feceb66ffc86f38d952786c((float)x, (float)y, (float)x, baseY);
                }
                ownPoints.Add(point);
                // The entry layout (series number, point index, anchor, category axis) must match
                // the unpacking in DrawDataLabels.
                object[] label = new object[4];
                label[0] = seriesNumber;
                label[1] = pointIndex;
                label[2] = point;
                label[3] = categoryAxis;
                labels.Add(label);
            }
            // Count includes null placeholders, so a path is requested whenever the category range
            // has two or more slots, even if some are empty.
            if (current.Equals(series) && points.Count > 1) {
                RenderPath(context, series, points, bounds);
            }
            pointLists.Add(points);
        }
        if (!chart.alfv()) {
            for (int slot = 0; slot < pointCount; slot++) {
                // For each category the pass gathers the largest and smallest Y across all
                // collected lists, plus the Y of the first and last list.
                bool hasMax = false;
                bool hasMin = false;
                float maxY = 0f;
                float minY = 0f;
                float slotX = 0f;
                bool hasFirst = false;
                bool hasLast = false;
                float firstY = 0f;
                float lastY = 0f;
                for (int listIndex = 0; listIndex < pointLists.Count; listIndex++) {
                    System.Collections.ArrayList list = (System.Collections.ArrayList)pointLists[listIndex];
                    if (list.Count <= slot || list[slot] == null) {
                        continue;
                    }
                    System.Drawing.PointF point = (System.Drawing.PointF)list[slot];
                    slotX = point.X;
                    // The first point only sets maxY. The second sets minY, swapping if it is
                    // larger. Later points just widen the range, so hasMin needs at least two
                    // non-null points in the slot.
                    if (!hasMax) {
                        maxY = point.Y;
                        hasMax = true;
                    } else if (hasMin) {
                        if (maxY < point.Y) {
                            maxY = point.Y;
                        }
                        if (minY > point.Y) {
                            minY = point.Y;
                        }
                    } else if (maxY < point.Y) {
                        minY = maxY;
                        maxY = point.Y;
                        hasMin = true;
                    } else {
                        minY = point.Y;
                        hasMin = true;
                    }
                    // lastY is recorded only for a list that is both last and not first, so a
                    // group with a single list never gets a first-to-last bar.
                    if (listIndex == 0) {
                        firstY = point.Y;
                        hasFirst = true;
                    } else if (listIndex == pointLists.Count - 1) {
                        lastY = point.Y;
                        hasLast = true;
                    }
                }
                // With only one point in the slot, hasMin stays false and no high/low line is
                // drawn.
                if (series.__nf5ca38f748a1d6eaf726b8a4() && hasMax && hasMin) {
                    highLowLine.__n5feceb66ffc86f38d952786c(slotX, maxY, slotX, minY);
                }
                if (series.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast) {
                    // The bar narrows by the gap setting, taken as a percent. Example: a 100-pixel
                    // slot with gap 150 gives 100 / 2.5 = 40 pixels wide, centered on the slot x.
                    int barWidth = (int)(slotWidth / (1f + gapRatio));
                    System.Drawing.RectangleF bar = default(System.Drawing.RectangleF);
                    // The bar always runs from the smaller Y to the larger. Which order the first
                    // and last values come in decides whether the startAboveBar or startBelowBar
                    // segment style draws it.
                    if (firstY <= lastY) {
                        bar.Width = barWidth;
                        bar.Height = lastY - firstY;
                        bar.X = slotX - bar.Width / 2f;
                        bar.Y = firstY;
                        ClipLabelRect(context, startAboveBar, bar);
                    } else {
                        bar.Width = barWidth;
                        bar.Height = firstY - lastY;
                        bar.X = slotX - bar.Width / 2f;
                        bar.Y = lastY;
                        ClipLabelRect(context, startBelowBar, bar);
                    }
                }
            }
            // Only this series' points go to ClipPoints, including the null placeholders.
            PointLayoutBuilder.ClipPoints(context, series, ownPoints, bounds);
        }
        return labels;
    }

    /// <summary>
    /// Positions and draws one data label next to its anchor point. The text is measured first,
    /// then offset by a distance that grows with the point's marker or line size, and the rectangle
    /// is stored on the label before RenderCell draws it.
    /// </summary>
    internal static void PlaceDataLabel(RenderContext2 context, AxisScale axis, int seriesIndex, int pointIndex, System.Drawing.PointF anchor, int textSize) {
        SeriesCollection2 seriesList = axis.arvd().alfb();
        DataSeries series = seriesList.own(seriesIndex);
        DataPoint2 dataPoint = series.agxm().GetPoint(pointIndex);
        SliceLabel label = dataPoint.arsm();
        System.Drawing.SizeF size = CellRenderer3.MeasureText(context, axis, seriesList, seriesIndex, pointIndex, textSize);
        float left = 0f;
        float top = 0f;
        float distance = 4f;
        // Series kinds 12 and 13 add half of the point's arsb to the base distance of 4. Other
        // kinds add half of the arsj value, truncated, unless its alignment is 1.
        if (series.__n8527a891e224136950ff32ca() == (TokenKind)12 || series.__n8527a891e224136950ff32ca() == (TokenKind)13) {
            distance += dataPoint.arsb / 2f;
        } else if (dataPoint.arsj().__n4e07408562bedb8b60ce05c1() != (Alignment3)1) {
            distance += (int)(dataPoint.arsj().__nd4735e3a265e16eee03f5971() / 2f);
        }
        LabelPosition position = label.__n7902699be42c8a8e46fbbb45();
        // Position 9 is resolved from the series kind through GetCodeCategory before the switch.
        if (position == (LabelPosition)9) {
            position = CellRenderer3.GetCodeCategory(seriesList.own(seriesIndex).__n8527a891e224136950ff32ca());
        }
        switch (position) {
        // Case 1 centers the text on the anchor. Case 5 places it above, case 6 below, and case 7
        // to the left; every other position goes to the right. Left and right add the extra gap
        // only when the label flag is set, while above and below always add it.
        case (LabelPosition)1:
            left = anchor.X - size.Width / 2f;
            top = anchor.Y - size.Height / 2f;
            break;
        case (LabelPosition)5:
            left = anchor.X - size.Width / 2f;
            top = anchor.Y - size.Height - distance;
            top -= CellRenderer3.Gap;
            break;
        case (LabelPosition)6:
            left = anchor.X - size.Width / 2f;
            top = anchor.Y + distance;
            top += CellRenderer3.Gap;
            break;
        case (LabelPosition)7:
            left = anchor.X - size.Width - distance;
            top = anchor.Y - size.Height / 2f;
            if (label.__nd4735e3a265e16eee03f5971()) {
                left -= CellRenderer3.Gap;
            }
            break;
        default:
            left = anchor.X + distance;
            top = anchor.Y - size.Height / 2f;
            if (label.__nd4735e3a265e16eee03f5971()) {
                left += CellRenderer3.Gap;
            }
            break;
        }
        // The position is rounded, but the size uses the ceiling so the measured text still fits.
        // A 40.2-wide label gets 41 pixels.
        label.avax().hkh = new System.Drawing.Rectangle(ShapeGeometry2.RoundToInt(left), ShapeGeometry2.RoundToInt(top), ShapeGeometry2.CeilingToInt(size.Width), ShapeGeometry2.CeilingToInt(size.Height));
        // hld runs after the rectangle is assigned, and its hkg result is what RenderCell draws.
        label.avax().hld();
        CellRenderer3.RenderCell(context, axis, seriesList, seriesIndex, pointIndex, label.avax().hkg);
    }

    /// <summary>
    /// Replays the label entries returned by BuildSeriesPoints in order, placing and drawing one
    /// label per entry.
    /// </summary>
    internal static void DrawDataLabels(RenderContext2 context, ChartModel chart, System.Collections.ArrayList labels) {
        for (int index = 0; index < labels.Count; index++) {
            object[] label = (object[])labels[index];
            int seriesIndex = (int)label[0];
            int pointIndex = (int)label[1];
            System.Drawing.PointF anchor = (System.Drawing.PointF)label[2];
            AxisScale axis = (AxisScale)label[3];
            // The text size is the chart's value times ScaleFactor, truncated, so 10 at a factor
            // of 1.5 gives 15. It is the same for every label.
            int textSize = (int)(chart.__nd4735e3a265e16eee03f5971() * ShapeGeometry2.ScaleFactor);
            PlaceDataLabel(context, axis, seriesIndex, pointIndex, anchor, textSize);
        }
    }
}
