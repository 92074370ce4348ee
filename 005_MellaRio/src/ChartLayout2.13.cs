internal partial struct ChartLayout2 {
    /// <summary>
    /// Lays out and draws the Line and LineMarkers series that share model's axis group,
    /// positioning each value as its percentage of the category's absolute total. Only model gets
    /// its path, drop lines, bar marks and labels drawn. Every processed series feeds the
    /// per-category high-low lines and open/close bars, and model's points are drawn last. Returns
    /// one object[] { seriesId, categoryIndex, location, categoryAxis } for each labelled point of
    /// model.
    /// </summary>
    private static System.Collections.ArrayList RenderSeries(RenderContext2 context, ChartModel3 model, System.Drawing.Rectangle bounds, float baseY) {
        ChartModel4 chart = model.mvq();
        TokenKind[] kinds = new TokenKind[]
            {
                TokenKind.Line,
                TokenKind.LineMarkers
            };
        LegendPosition axisGroup = model.mwh();
        SeriesCollection seriesCollection = chart.ahcs();
        int seriesCount = seriesCollection.Count;
        // Stored as a percentage and turned into a ratio, e.g. 150 becomes 1.5, which later
        // narrows each open/close bar to barWidth / 2.5.
        float gapRatio = model.__n4523540f1504cd17100c4835() / 100f;

        ChartSeries2 categoryAxis;
        ChartSeries2 valueAxis;
        System.Collections.ArrayList categories;

        // LegendPosition.Primary picks the first axis pair and the aryk() category list; any other
        // value picks the second pair and arym(). The categories are flattened to one list, one
        // entry per category index.
        if (axisGroup == LegendPosition.Primary) {
            categoryAxis = chart.__n4a44dc15364204a80fe80e90();
            valueAxis = chart.ahcu();
            categories = AxisTickCalculator.FlattenNestedLists((System.Collections.IList)chart.ahcs().aryk(), model.mvq().__n7a61b53701befdae0eeeffae());
        } else {
            categoryAxis = chart.ahco();
            valueAxis = chart.ahcv();
            categories = AxisTickCalculator.FlattenNestedLists((System.Collections.IList)chart.ahcs().arym(), model.mvq().__n7a61b53701befdae0eeeffae());
        }

        float baseline;

        // Baseline is the pixel row of value zero, found from the axis maximum's share of the
        // range. With max 100, min -50 and height 300, zero lies 200 px below the top in the else
        // branch, or 200 px above the bottom when the first flag is set.
        if (valueAxis.__n44cb730c420480a0477b505a()) {
            baseline = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        } else {
            baseline = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }

        bool showDropLines = model.__n9400f1b21cb527d7fa3d3eab();
        AxisLabelOptions dropLineOptions = model.__nef2d127de37b942baad06145();
        AxisLabelOptions highLowOptions = model.mwb();
        CellLayout upBarLayout = model.__n4b227777d4dd1fc61c6f884f();
        CellLayout downBarLayout = model.mwd();
        int categoryCount = categories.Count;
        AxisScale2 dateScale = categoryAxis.__nd4735e3a265e16eee03f5971();
        // Both ends are truncated to int because categories are compared as whole numbers parsed
        // from their text.
        int axisMin = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int axisMax = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int intervalCount;

        // When either flag is set, one slot is added so points can sit in slot centres (see the
        // half-width offset below). For example, a difference of 4 gives 5 slots of width W/5, and
        // the first point lands at W/10. Otherwise points sit on slot edges, and a zero difference
        // is raised to 1 so categoryWidth stays finite.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a()) {
            intervalCount = ChartRenderer4.GetDateDifference(dateScale, axisMax, axisMin, model.mvq().__n7a61b53701befdae0eeeffae()) + 1;
        } else {
            intervalCount = ChartRenderer4.GetDateDifference(dateScale, axisMax, axisMin, model.mvq().__n7a61b53701befdae0eeeffae());

            if (intervalCount == 0) {
                intervalCount = 1;
            }
        }

        double categoryWidth = (double)bounds.Width / (double)intervalCount;
        float barWidth = 0f;

        // labelInfos holds label entries for model. seriesPointLists gets one point list per
        // processed series, in processing order. visiblePoints holds model's points, with nulls
        // where model has no data point.
        System.Collections.ArrayList labelInfos = new System.Collections.ArrayList();
        System.Collections.ArrayList seriesPointLists = new System.Collections.ArrayList();
        System.Collections.ArrayList visiblePoints = new System.Collections.ArrayList();
        // Only series in the same axis group and of the two line kinds take part. Their order here
        // is also the stacking order.
        System.Collections.IList seriesList = seriesCollection.aryl(axisGroup, kinds);

        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
            ChartModel3 series = (ChartModel3)seriesList[seriesIndex];

            // When ahdk() is set, every other series is skipped, so only model is stacked into
            // lists.
            if (chart.ahdk() && !series.Equals(model)) {
                continue;
            }

            // Other series are needed only by the high-low lines and open/close bars, which these
            // same two flags gate after the loop. Without either flag, only model is processed.
            if (!model.__n6f4b6612125fb3a0daecd279() && !model.__nf5ca38f748a1d6eaf726b8a4() && !series.Equals(model)) {
                continue;
            }

            // Used as an index into seriesList. Series before it are summed into this series'
            // stacked value.
            int stackIndex = seriesCollection.aryl(series, axisGroup, kinds);
            int seriesId = series.mwj();
            System.Drawing.Pen pen = null;
            System.Collections.ArrayList points = new System.Collections.ArrayList();

            for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++) {
                DataPoint3 point = series.mvy().oxl(categoryIndex);

                // A missing data point still takes a null slot, so list positions stay aligned
                // with category indexes for the high-low and bar pass.
                if (point == null) {
                    points.Add(null);

                    if (series.Equals(model)) {
                        visiblePoints.Add(null);
                    }

                    continue;
                }

                // A pen is built from each point's format, and the previous one is disposed first.
                // The pen left after the loop is the one that strokes model's path.
                if (pen != null) {
                    pen.Dispose();
                }

                pen = LineRenderer.CreatePen(point.yep());

                // int.Parse throws if a category's text is not an integer. The parsed value is
                // truncated to the date scale, and its distance from axisMin in slots gives the x
                // offset.
                int category = int.Parse(categories[categoryIndex].ToString());
                category = ChartRenderer4.TruncateDatePart(dateScale, category, model.mvq().__n7a61b53701befdae0eeeffae());
                int steps = ChartRenderer4.GetDateDifference(dateScale, category, axisMin, model.mvq().__n7a61b53701befdae0eeeffae());
                float offset = (float)(categoryWidth * steps);
                // Bar width is the number of slots between this category and the category advanced
                // by one interval through AddDateInterval. It is overwritten on each point, so the
                // bars below use the last value computed.
                barWidth = (float)(categoryWidth * ChartRenderer4.GetDateDifference(dateScale, ChartRenderer4.AddDateInterval(categoryAxis.__nd4735e3a265e16eee03f5971(), categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), category, model.mvq().__n7a61b53701befdae0eeeffae()), category, model.mvq().__n7a61b53701befdae0eeeffae()));

                if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a()) {
                    offset += (float)(categoryWidth / 2d);
                }

                float x;

                // When the category axis flag is set, x is measured back from the right edge,
                // which mirrors the layout.
                if (categoryAxis.__n44cb730c420480a0477b505a()) {
                    x = bounds.X + bounds.Width - offset;
                } else {
                    x = bounds.X + offset;
                }

                double value = point.__n8527a891e224136950ff32ca();
                double stackedValue = value;
                double total = 0d;

                // Values of the same sign stack: zero or positive values add only the positive
                // values of earlier series, and negative values add only the zero-or-negative
                // ones. With earlier values 3 and -2, a value of 5 stacks to 8 and a value of -4
                // stacks to -6.
                if (value >= 0d) {
                    for (int index = 0; index < stackIndex; index++) {
                        DataPoint3 other = ((ChartModel3)seriesList[index]).mvy().oxl(categoryIndex);

                        if (other != null) {
                            double otherValue = other.__n8527a891e224136950ff32ca();

                            if (otherValue > 0d) {
                                stackedValue += otherValue;
                            }
                        }
                    }
                } else {
                    for (int index = 0; index < stackIndex; index++) {
                        DataPoint3 other = ((ChartModel3)seriesList[index]).mvy().oxl(categoryIndex);

                        if (other != null) {
                            double otherValue = other.__n8527a891e224136950ff32ca();

                            if (otherValue <= 0d) {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }

                // The total covers every series in seriesList, including the current one. When it
                // is zero, the point is skipped with nothing added to points or visiblePoints.
                for (int index = 0; index < seriesList.Count; index++) {
                    DataPoint3 other = ((ChartModel3)seriesList[index]).mvy().oxl(categoryIndex);

                    if (other != null) {
                        total += System.Math.Abs(other.__n8527a891e224136950ff32ca());
                    }
                }

                if (total == 0d) {
                    continue;
                }

                // The stacked value becomes a percentage of the total, then pixels over the
                // value-axis range. With stacked 8, total 16, an axis of 0 to 100 and height 300,
                // this gives 50 percent, or 150 px.
                float y = (float)System.Math.Abs(stackedValue) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                BarSeries barSeries = model.mvs();

                // The bar marks are computed only for model's own points, and only when the bar
                // series has a mode other than None.
                if (barSeries != null && barSeries.__n4e07408562bedb8b60ce05c1() != FlagKind.None && series.Equals(model)) {
                    System.Drawing.PointF barPoint = new System.Drawing.PointF(x, baseline);
                    double startValue = 0d;
                    double endValue = 0d;
                    float startOffset = 0f;
                    float endOffset = 0f;

                    if (!point.__n5feceb66ffc86f38d952786c()) {
                        // Custom reads per-category start and end values, using 0 when a list is
                        // too short. FixedValue uses one constant for both ends. Percentage takes
                        // that constant as a percent of |value|, e.g. 10 and -20 give 2.
                        switch (barSeries.__ne7f6c011776e8db7cd330b54()) {
                            case LabelMode.Custom:
                                if (barSeries.__n4b227777d4dd1fc61c6f884f().Count > categoryIndex) {
                                    startValue = barSeries.ayli(barSeries.__n4b227777d4dd1fc61c6f884f()[categoryIndex]);
                                } else {
                                    startValue = 0d;
                                }

                                if (barSeries.__nef2d127de37b942baad06145().Count > categoryIndex) {
                                    endValue = barSeries.ayli(barSeries.__nef2d127de37b942baad06145()[categoryIndex]);
                                } else {
                                    endValue = 0d;
                                }

                                break;
                            case LabelMode.FixedValue:
                                startValue = barSeries.__nd4735e3a265e16eee03f5971();
                                endValue = startValue;
                                break;
                            case LabelMode.Percentage:
                                startValue = barSeries.__nd4735e3a265e16eee03f5971() * System.Math.Abs(value) / 100d;
                                endValue = startValue;
                                break;
                        }

                        // Both ends are scaled exactly like y, as a percentage of the total and
                        // then pixels over the axis range, so they line up with the plotted point.
                        endValue = endValue * 100d / total;
                        startValue = startValue * 100d / total;
                        startOffset = (float)startValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                        endOffset = (float)endValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;

                        // This repeats the direction rule used for the line point below, so
                        // barPoint sits at the same y as the plotted point.
                        if (valueAxis.__n44cb730c420480a0477b505a()) {
                            if (value < 0d) {
                                barPoint.Y -= y;
                            } else {
                                barPoint.Y += y;
                            }
                        } else {
                            if (value < 0d) {
                                barPoint.Y += y;
                            } else {
                                barPoint.Y -= y;
                            }
                        }

                        barSeries.ayli(barPoint, startOffset, endOffset);
                    }
                }

                // The pixel height becomes a coordinate from the zero baseline: up for positive
                // values on a normal axis, and the other way when the value axis flag is set.
                if (valueAxis.__n44cb730c420480a0477b505a()) {
                    if (value < 0d) {
                        y = baseline - y;
                    } else {
                        y = baseline + y;
                    }
                } else {
                    if (value < 0d) {
                        y = baseline + y;
                    } else {
                        y = baseline - y;
                    }
                }

                System.Drawing.PointF location = new System.Drawing.PointF(x, y);

                // The first point is appended. Later ones go through InsertPointSorted, which gets
                // the category axis flag.
                if (points.Count != 0) {
                    InsertPointSorted(location, points, categoryAxis.__n44cb730c420480a0477b505a());
                } else {
                    points.Add(location);
                }

                if (series.Equals(model)) {
                    if (showDropLines) {
                        // The drop line runs to the baseY argument, not to the zero baseline
                        // computed above.
                        LineRenderer.DrawLine(context, x, y, x, baseY, dropLineOptions);
                    }

                    visiblePoints.Add(location);

                    // The same point flag that suppresses the bar marks also suppresses the label
                    // entry.
                    if (!point.__n5feceb66ffc86f38d952786c()) {
                        object[] labelInfo = new object[] { seriesId, categoryIndex, location, categoryAxis };
                        labelInfos.Add(labelInfo);
                    }
                }
            }

            if (series.Equals(model)) {
                // If the series had no non-null point, no pen was created, so the series-level
                // format from mvu() supplies one.
                if (pen == null) {
                    pen = LineRenderer.CreatePen(series.mvu());
                }

                DrawPathSegments(context, series, points, pen, bounds);
            }

            if (pen != null) {
                pen.Dispose();
            }

            seriesPointLists.Add(points);
        }

        // For each category, the Y values across the collected lists are reduced to the largest
        // (bottom) and smallest (top). For example, Y values 120, 80 and 150 give bottom 150 and
        // top 80. hasRange becomes true only once a second point is seen.
        for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++) {
            bool hasFirst = false;
            bool hasRange = false;
            float bottom = 0f;
            float top = 0f;
            float lineX = 0f;
            bool hasOpen = false;
            bool hasClose = false;
            float openY = 0f;
            float closeY = 0f;

            for (int listIndex = 0; listIndex < seriesPointLists.Count; listIndex++) {
                System.Collections.ArrayList pointList = (System.Collections.ArrayList)seriesPointLists[listIndex];

                // A list that is too short or holds null at this index adds nothing to the range,
                // open or close.
                if (pointList.Count <= pointIndex || pointList[pointIndex] == null) {
                    continue;
                }

                System.Drawing.PointF current = (System.Drawing.PointF)pointList[pointIndex];
                lineX = current.X;

                if (!hasFirst) {
                    bottom = current.Y;
                    hasFirst = true;
                } else if (hasRange) {
                    if (bottom < current.Y) {
                        bottom = current.Y;
                    }

                    if (top > current.Y) {
                        top = current.Y;
                    }
                } else if (bottom < current.Y) {
                    top = bottom;
                    bottom = current.Y;
                    hasRange = true;
                } else {
                    top = current.Y;
                    hasRange = true;
                }

                // Open comes from the first collected list and close from the last one.
                if (listIndex == 0) {
                    // With a single collected list, listIndex 0 is also the last index, but the
                    // else-if leaves close unset, so no bar is drawn.
                    openY = current.Y;
                    hasOpen = true;
                } else if (listIndex == seriesPointLists.Count - 1) {
                    closeY = current.Y;
                    hasClose = true;
                }
            }

            // The high-low line needs its flag and at least two points. FitsWithinBounds receives
            // lineX, bottom and top by reference and must return true before the line is drawn.
            if (model.__nf5ca38f748a1d6eaf726b8a4() && hasFirst && hasRange && FitsWithinBounds(valueAxis.pao(), bounds, ref lineX, ref bottom, ref lineX, ref top)) {
                LineRenderer.DrawLine(context, lineX, bottom, lineX, top, highLowOptions);
            }

            if (model.__n6f4b6612125fb3a0daecd279() && hasOpen && hasClose) {
                // For example, a barWidth of 60 with a gapRatio of 1.5 gives a 24 px bar,
                // truncated to an int and centred on lineX.
                int barPixels = (int)(barWidth / (1f + gapRatio));
                System.Drawing.RectangleF barRect = default(System.Drawing.RectangleF);

                // When openY is not below closeY, the rectangle spans down from openY and uses the
                // downBarLayout fill. Otherwise it spans down from closeY and uses upBarLayout.
                if (openY <= closeY) {
                    barRect.Width = (float)barPixels;
                    barRect.Height = closeY - openY;
                    barRect.X = lineX - barRect.Width / 2f;
                    barRect.Y = openY;
                    DrawBarFill(context, downBarLayout, barRect);
                } else {
                    barRect.Width = (float)barPixels;
                    barRect.Height = openY - closeY;
                    barRect.X = lineX - barRect.Width / 2f;
                    barRect.Y = closeY;
                    DrawBarFill(context, upBarLayout, barRect);
                }
            }
        }

        // Model's points are drawn last, after its path, drop lines, high-low lines and bars.
        DrawVisiblePoints(context, model, visiblePoints, bounds);
        return labelInfos;
    }
}
