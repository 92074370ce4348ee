internal partial struct ChartLayout2 {
    /// <summary>
    /// Builds the bar rectangles for every category point of model inside bounds, draws each
    /// visible bar through DrawBarSegment, and returns an ArrayList of object[5] entries. Each
    /// entry holds stackedBarWidth, the category index, the clipped RectangleF, topRange and the
    /// negative flag. If aryl reports -1, it returns early with only the bars collected so far.
    /// </summary>
    private static System.Collections.ArrayList LayoutRows(RenderContext2 context, ChartModel3 model, System.Drawing.Rectangle bounds) {
        ChartModel4 chart = model.mvq();
        LegendPosition barbolType = model.mwh();
        TokenKind catRange = TokenKind.Column;
        SeriesCollection cacheManager = chart.ahcs();
        float h = model.__n4ec9599fc203d176a301536c() / 100f;
        float hGap = model.__n4523540f1504cd17100c4835() / 100f;
        ChartSeries2 topRange;
        ChartSeries2 bottomRange;
        int col;
        System.Collections.ArrayList pos;
        // Both branches fill the same four locals, choosing the ranges, the column count and the
        // flattened category positions by whether barbolType is LegendPosition.bar.
        if (barbolType != LegendPosition.bar) {
            topRange = chart.ahco();
            bottomRange = chart.ahcv();
            col = cacheManager.aryn(LegendPosition.lst, catRange);
            pos = AxisTickCalculator.FlattenNestedLists(chart.ahcs().arym(), model.mvq().__n7a61b53701befdae0eeeffae());
        }
        else {
            topRange = chart.__n4a44dc15364204a80fe80e90();
            bottomRange = chart.ahcu();
            col = cacheManager.aryn(LegendPosition.bar, catRange);
            pos = AxisTickCalculator.FlattenNestedLists(chart.ahcs().aryk(), model.mvq().__n7a61b53701befdae0eeeffae());
        }

        float highPoint = 0f;
        if (bottomRange.__n44cb730c420480a0477b505a()) {
            // highPoint is the pixel y of the value baseline. Example: if the first call returns
            // 100 and the second -50, the ratio is 100/150 = 2/3. With bounds.Y 0 and height 300,
            // the else branch gives 200, while this flagged branch measures from bounds.Bottom and
            // gives 100.
            highPoint = bounds.Bottom - (float)bottomRange.__nb17ef6d19c7a5b1ee83b907c() / (float)(bottomRange.__nb17ef6d19c7a5b1ee83b907c() - bottomRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }
        else {
            highPoint = bounds.Y + (float)bottomRange.__nb17ef6d19c7a5b1ee83b907c() / (float)(bottomRange.__nb17ef6d19c7a5b1ee83b907c() - bottomRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }

        System.Collections.ArrayList bars = new System.Collections.ArrayList();
        int catPoints = pos.Count;
        AxisScale2 defSpan = topRange.__nd4735e3a265e16eee03f5971();
        int topPt = (int)topRange.__nf5ca38f748a1d6eaf726b8a4();
        int bottomPt = (int)topRange.__nb17ef6d19c7a5b1ee83b907c();
        int catCount;
        // With either flag set, the date difference is counted inclusively, so a difference of 4
        // gives 5 slots. Otherwise the count is kept at least 1, which keeps catWidth finite.
        if (topRange.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a()) {
            catCount = ChartRenderer4.GetDateDifference(defSpan, bottomPt, topPt, model.mvq().__n7a61b53701befdae0eeeffae()) + 1;
        }
        else {
            catCount = ChartRenderer4.GetDateDifference(defSpan, bottomPt, topPt, model.mvq().__n7a61b53701befdae0eeeffae());
            if (catCount == 0) {
                catCount = 1;
            }
        }
        // Example: a width of 500 with catCount 5 gives slots 100 pixels wide.
        double catWidth = (double)bounds.Width / (double)catCount;
        System.Collections.ArrayList tmpBooleans = new System.Collections.ArrayList();

        for (int cat = 0; cat < catPoints; cat++) {
            DataPoint3 series = model.mvy().oxl(cat);
            // Each extra column is shifted by barWidth - gapWidth, so col bars span barWidth*(col
            // - h*(col-1)), plus hGap*barWidth of spacing. Example: catWidth 100, col 3, h 0.5 and
            // hGap 1 give a denominator of 3 - 1 + 1 = 3. That yields barWidth 33.33, gapWidth
            // 16.67 and overlap 33.33.
            float barWidth = (float)(catWidth / (col - h * (col - 1) + hGap));
            float gapWidth = barWidth * h;
            float overlap = barWidth * hGap;
            // Positions are read back through ToString, so an entry that is not an integer string
            // makes int.Parse throw a FormatException.
            int tokenCat = int.Parse(pos[cat].ToString());
            tokenCat = ChartRenderer4.TruncateDatePart(defSpan, tokenCat, model.mvq().__n7a61b53701befdae0eeeffae());
            int catPt = ChartRenderer4.GetDateDifference(defSpan, tokenCat, topPt, model.mvq().__n7a61b53701befdae0eeeffae());
            float offset = (float)(catWidth * catPt);
            // Without either flag the slot count was not made inclusive, so positions are moved
            // back half a slot to center bars on their tick.
            if (!topRange.__n5feceb66ffc86f38d952786c() && !chart.__ne29c9c180c6279b0b02abd6a()) {
                offset -= (float)(catWidth / 2d);
            }

            float point = 0f;
            // When the topRange flag is set, bars are laid out mirrored from the right edge, so
            // the bar's own width is also subtracted. The 1-pixel nudge applies inward in both
            // branches.
            if (!topRange.__n44cb730c420480a0477b505a()) {
                point = bounds.X + offset + overlap / 2f + 1f;
            }
            else {
                point = bounds.X + bounds.Width - offset - overlap / 2f - barWidth - 1f;
            }

            System.Collections.IList series2 = cacheManager.aryl(barbolType, new TokenKind[] { catRange });
            int noOfSeries = cacheManager.aryl(model, barbolType, new TokenKind[] { catRange });
            // A result of -1 means this model's index in series2 could not be determined, and
            // layout stops for all remaining categories.
            if (noOfSeries == -1) {
                return bars;
            }

            int stackedBarWidth = model.mwj();
            if (!topRange.__n44cb730c420480a0477b505a()) {
                // Moves to this series' column. In the example above, index 2 shifts by 2 * 16.67
                // = 33.33 pixels.
                point += noOfSeries * (barWidth - gapWidth);
            }
            else {
                point -= noOfSeries * (barWidth - gapWidth);
            }

            System.Collections.ArrayList booleans = new System.Collections.ArrayList();
            if (series != null) {
                double value = series.__n8527a891e224136950ff32ca();
                double stackedValue = value;
                // stackedValue adds only same-sign values from series2 entries below this model's
                // index at the same category. For a zero or positive value it sums strictly
                // positive values; for a negative value it sums values at or below zero. Example:
                // value 5 with earlier values 3 and -2 gives 8.
                if (value >= 0d) {
                    for (int row = 0; row < noOfSeries; row++) {
                        DataPoint3 ctr = ((ChartModel3)series2[row]).mvy().oxl(cat);
                        if (ctr != null) {
                            double day = ctr.__n8527a891e224136950ff32ca();
                            if (day > 0d) {
                                stackedValue += day;
                            }
                        }
                    }
                }
                else {
                    for (int row = 0; row < noOfSeries; row++) {
                        DataPoint3 dot = ((ChartModel3)series2[row]).mvy().oxl(cat);
                        if (dot != null) {
                            double exp = dot.__n8527a891e224136950ff32ca();
                            if (exp <= 0d) {
                                stackedValue += exp;
                            }
                        }
                    }
                }

                // Both lengths use the bottomRange span. With a span of 150 and a height of 300,
                // value 5 gives 10 pixels and stacked 8 gives 16.
                float barHeight = (float)System.Math.Abs(value) / (float)(bottomRange.__nb17ef6d19c7a5b1ee83b907c() - bottomRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                float barTop = (float)System.Math.Abs(stackedValue) / (float)(bottomRange.__nb17ef6d19c7a5b1ee83b907c() - bottomRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                bool skipDraw = false;
                // A zero-height bar is not drawn but can still be clipped and added to the
                // results.
                if (barHeight == 0f) {
                    skipDraw = true;
                }

                BarSeries hdc = model.mvs();
                // Computes two extents according to the label mode: Custom reads per-category list
                // entries (0 when a list is too short), Fixed uses one value for both, and
                // Percentage takes that value as a percent of |value|. Other modes leave both at
                // 0. min is scaled from maxPositive and max from minPositive. point1 starts at the
                // bar's horizontal center on the baseline and is then moved by barTop.
                if (hdc != null && hdc.__n4e07408562bedb8b60ce05c1() != FlagKind.None) {
                    System.Drawing.PointF point1 = new System.Drawing.PointF(point + barWidth / 2f, highPoint);
                    double maxPositive = 0d;
                    double minPositive = 0d;
                    float min = 0f;
                    float max = 0f;
                    switch (hdc.__ne7f6c011776e8db7cd330b54()) {
                    case LabelMode.Custom:
                        if (hdc.__n4b227777d4dd1fc61c6f884f().Count > cat) {
                            maxPositive = hdc.ayli(hdc.__n4b227777d4dd1fc61c6f884f()[cat]);
                        }
                        else {
                            maxPositive = 0d;
                        }
                        if (hdc.__nef2d127de37b942baad06145().Count > cat) {
                            minPositive = hdc.ayli(hdc.__nef2d127de37b942baad06145()[cat]);
                        }
                        else {
                            minPositive = 0d;
                        }
                        break;
                    case LabelMode.Fixed:
                        maxPositive = hdc.__nd4735e3a265e16eee03f5971();
                        minPositive = maxPositive;
                        break;
                    case LabelMode.Percentage:
                        maxPositive = hdc.__nd4735e3a265e16eee03f5971() * System.Math.Abs(value) / 100d;
                        minPositive = maxPositive;
                        break;
                    }
                    min = (float)maxPositive / (float)(bottomRange.__nb17ef6d19c7a5b1ee83b907c() - bottomRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                    max = (float)minPositive / (float)(bottomRange.__nb17ef6d19c7a5b1ee83b907c() - bottomRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                    if (bottomRange.__n44cb730c420480a0477b505a()) {
                        if (value < 0d) {
                            point1.Y -= barTop;
                        }
                        else {
                            point1.Y += barTop;
                        }
                    }
                    else {
                        if (value < 0d) {
                            point1.Y += barTop;
                        }
                        else {
                            point1.Y -= barTop;
                        }
                    }
                    hdc.ayli(point1, min, max);
                }

                if (bottomRange.__n44cb730c420480a0477b505a()) {
                    if (value < 0d) {
                        // Turns barTop from a length into a y coordinate. In the unflagged
                        // positive case, highPoint 200 and barTop 16 give y 184, so the 10-pixel
                        // bar spans 184 to 194 and sits on the earlier stacked segments.
                        barTop = highPoint - barTop;
                    }
                    else {
                        barTop = highPoint + barTop - barHeight;
                    }
                }
                else {
                    if (value < 0d) {
                        barTop = highPoint + barTop - barHeight;
                    }
                    else {
                        barTop = highPoint - barTop;
                    }
                }

                if (series.yep().aykw()) {
                    // The height is reduced by one here and then widened by one in the rectangle
                    // below, so for this case the net height equals barHeight.
                    barHeight--;
                }

                System.Drawing.RectangleF bar = new System.Drawing.RectangleF(point, barTop, barWidth, barHeight + 1f);
                // Vertical clipping keeps the bar inside bounds, allowing 1 pixel of slack below
                // the bottom edge.
                if (bar.Y < bounds.Y) {
                    bar.Height -= bounds.Y - bar.Y;
                    bar.Y = bounds.Y;
                }
                if (bar.Bottom > bounds.Bottom + 1) {
                    bar.Height -= bar.Bottom - bounds.Bottom;
                }

                // Bars lying entirely outside the horizontal range are skipped: they are neither
                // drawn nor returned.
                if (bar.Right >= bounds.X && bar.Left <= bounds.Right) {
                    if (bar.X < bounds.X) {
                        bar.Width -= bounds.X - bar.X;
                        bar.X = bounds.X;
                    }
                    else if (bar.Right > bounds.Right) {
                        bar.Width -= bar.Right - bounds.Right;
                    }

                    // Bars clipped to less than about a third of their width are dropped. For
                    // barWidth 33.33 the threshold is 10.78, so bar.Width must be at least 9.78.
                    if (bar.Width + 1f >= (barWidth - 1f) / 3f) {
                        if (!skipDraw) {
                            DrawBarSegment(context, series, bar, chart.__n7902699be42c8a8e46fbbb45(model.__n0b918943df0962bc7a1824c0()).uoj(stackedBarWidth), highPoint, bottomRange);
                        }

                        object[] vals = new object[5];
                        bool negative;
                        // A bar whose midpoint lies above the baseline counts as negative. A zero
                        // value has no extent, so the bottomRange flag decides instead.
                        if (bar.Y + bar.Height / 2f < highPoint) {
                            negative = true;
                        }
                        else if (value == 0d) {
                            negative = !bottomRange.__n44cb730c420480a0477b505a();
                        }
                        else {
                            negative = false;
                        }
                        vals[0] = stackedBarWidth;
                        vals[1] = cat;
                        vals[2] = bar;
                        vals[3] = topRange;
                        vals[4] = negative;
                        // When this series flag is set, the bar is still drawn but is left out of
                        // the returned list.
                        if (!series.__n5feceb66ffc86f38d952786c()) {
                            bars.Add(vals);
                        }
                        // booleans collects pairs of rectangle and negative flag for
                        // FillBandEdges.
                        if (model.__nc6f3ac57944a531490cd3990()) {
                            booleans.Add(bar);
                            booleans.Add(negative);
                        }
                    }
                }
            }
            // Runs for every category, even with an empty booleans list, and carries tmpBooleans
            // by reference from one category to the next.
            FillBandEdges(context, model, ref tmpBooleans, booleans);
        }
        return bars;
    }
}
