internal partial struct BarLayout {
    /// <summary>
    /// Lays out one series' horizontal bars in a 100%-stacked arrangement, where each bar's length
    /// is its share of the category's absolute total. It draws each visible bar and places its
    /// error bars. It returns rows of {model index, point index, rectangle, label-on-right} for
    /// later label work. Date category axes are handed to ArrangeLabels instead.
    /// </summary>
    internal static System.Collections.ArrayList BuildRows(RenderContext2 context, ChartModel4 chart, ChartModel3 model, System.Drawing.Rectangle bounds, int categoryCount) {
        LegendPosition axisGroup = model.mwh();
        TokenKind chartKind = TokenKind.Bar;
        SeriesCollection seriesCollection = chart.ahcs();
        ChartSeries2 categoryAxis;
        ChartSeries2 valueAxis;
        int groupSeriesCount;
        // Any group other than Primary takes the secondary axis pair and counts only Bar series on
        // the Secondary group.
        if (axisGroup != LegendPosition.Primary) {
            categoryAxis = chart.ahco();
            valueAxis = chart.ahcv();
            groupSeriesCount = seriesCollection.aryn(LegendPosition.Secondary, chartKind);
        } else {
            categoryAxis = chart.__n4a44dc15364204a80fe80e90();
            valueAxis = chart.ahcu();
            groupSeriesCount = seriesCollection.aryn(LegendPosition.Primary, chartKind);
        }

        float origin;
        // The origin is the pixel X where the value axis reaches zero: first axis value / (first −
        // second) × width, measured from the right or left edge depending on the axis flag.
        // Example: values 100 and −100, width 400 → 100/200×400 = 200 px from that edge.
        if (!valueAxis.__n44cb730c420480a0477b505a()) {
            origin = bounds.Right - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
        } else {
            origin = bounds.X + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
        }

        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Date) {
            return ArrangeLabels(context, chart, model, bounds, origin);
        }

        valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        // Overlap and gap width arrive as percentages and become fractions here.
        float overlap = model.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = model.__n4523540f1504cd17100c4835() / 100f;
        System.Collections.ArrayList rows = new System.Collections.ArrayList();

        int slotCount;
        // With either flag set, each category gets its own slot. Otherwise categories sit on slot
        // boundaries, so n categories span n−1 slots, with a floor of 1 so a single category never
        // divides by zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a()) {
            slotCount = categoryCount;
        } else {
            slotCount = categoryCount - 1;
            if (slotCount == 0) {
                slotCount = 1;
            }
        }

        double slotHeight = (double)bounds.Height / (double)slotCount;
        System.Collections.IList groupModels = seriesCollection.aryl(axisGroup, new TokenKind[] { chartKind });
        // The model's position among the group's Bar series sets its vertical shift and which
        // earlier series stack beneath it; −1 means it is not in the group, and an empty list is
        // returned.
        int seriesIndex = seriesCollection.aryl(model, axisGroup, new TokenKind[] { chartKind });
        if (seriesIndex == -1) {
            return rows;
        }

        int modelIndex = model.mwj();
        System.Collections.ArrayList labelCells = new System.Collections.ArrayList();
        DataPointCollection2 points = model.mvy();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++) {
            DataPoint3 point = points.GetAt(pointIndex);
            // The slot must hold N bars, each overlapping the previous by the overlap fraction,
            // plus one gap: N − overlap×(N−1) + gap bar-heights. Example: slot 60, N 2, overlap 0,
            // gap 1 → bar 20, gap 20, series 1 shifted by 20.
            float barHeight = (float)slotHeight / (groupSeriesCount - overlap * (groupSeriesCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float shift = seriesIndex * (barHeight - overlapHeight);
            float top = (float)slotHeight * pointIndex + gapHeight / 2f + shift;
            // When categories sit on boundaries, bars are moved up half a slot so they centre on
            // the boundary.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__ne29c9c180c6279b0b02abd6a()) {
                top -= (float)(slotHeight / 2d);
            }
            // The category-axis flag chooses whether rows run downward from bounds.Y or upward
            // from the bottom edge.
            if (categoryAxis.__n44cb730c420480a0477b505a()) {
                top = bounds.Y + top;
            } else {
                top = bounds.Y + bounds.Height - top - barHeight;
            }

            System.Collections.ArrayList cellInfo = new System.Collections.ArrayList();
            if (point != null) {
                double value = point.__n8527a891e224136950ff32ca();
                double offset = value;
                double total = 0d;
                // The offset starts at this value and adds only same-signed values from earlier
                // series at this point (positives for a non-negative value, non-positives for a
                // negative one), giving the far end of this bar's stack segment. Example: earlier
                // 3 and −2, this 5 → offset 8.
                if (value >= 0d) {
                    for (int k = 0; k < seriesIndex; k++) {
                        DataPoint3 previous = ((ChartModel3)groupModels[k]).mvy().GetAt(pointIndex);
                        if (previous != null) {
                            double previousValue = previous.__n8527a891e224136950ff32ca();
                            if (previousValue > 0d) {
                                offset += previousValue;
                            }
                        }
                    }
                } else {
                    for (int k = 0; k < seriesIndex; k++) {
                        DataPoint3 previous = ((ChartModel3)groupModels[k]).mvy().GetAt(pointIndex);
                        if (previous != null) {
                            double previousValue = previous.__n8527a891e224136950ff32ca();
                            if (previousValue <= 0d) {
                                offset += previousValue;
                            }
                        }
                    }
                }

                // The total is the sum of absolute values over all group series at this point.
                // Example: 3, −2, 5 → total 10, so the 5 covers 50% of the axis.
                for (int k = 0; k < groupModels.Count; k++) {
                    DataPoint3 member = ((ChartModel3)groupModels[k]).mvy().GetAt(pointIndex);
                    if (member != null) {
                        double memberValue = member.__n8527a891e224136950ff32ca();
                        total += System.Math.Abs(memberValue);
                    }
                }

                float width = 0f;
                float left = 0f;
                // A zero total leaves width and left at 0, which marks the bar empty.
                if (total != 0d) {
                    // The percentage share is turned into pixels by dividing by the axis span and
                    // scaling by the width, as done for the origin.
                    width = (float)System.Math.Abs(value) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    left = (float)System.Math.Abs(offset) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                }
                bool isEmpty = width == 0f;

                BarSeries errorBars = model.mvs();
                System.Drawing.PointF anchor = new System.Drawing.PointF(origin, top + barHeight / 2f);
                double plusValue = 0d;
                double minusValue = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null) {
                    switch (errorBars.__ne7f6c011776e8db7cd330b54()) {
                    case LabelMode.Custom:
                        // Custom amounts are read per point only where each list is long enough; a
                        // missing entry gives 0.
                        plusValue = errorBars.__n4b227777d4dd1fc61c6f884f().Count > pointIndex
                            ? errorBars.ayli(errorBars.__n4b227777d4dd1fc61c6f884f()[pointIndex])
                            : 0d;
                        minusValue = errorBars.__nef2d127de37b942baad06145().Count > pointIndex
                            ? errorBars.ayli(errorBars.__nef2d127de37b942baad06145()[pointIndex])
                            : 0d;
                        break;
                    case LabelMode.FixedValue:
                        plusValue = errorBars.__nd4735e3a265e16eee03f5971();
                        minusValue = plusValue;
                        break;
                    case LabelMode.Percentage:
                        plusValue = errorBars.__nd4735e3a265e16eee03f5971() * System.Math.Abs(value) / 100d;
                        minusValue = plusValue;
                        break;
                    }

                    // Error amounts are turned into percentages of the same total so they share
                    // the bars' scale.
                    minusValue = total != 0d ? minusValue * 100d / total : 0d;
                    plusValue = total != 0d ? plusValue * 100d / total : 0d;
                    plusLength = (float)plusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    minusLength = (float)minusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    // The error-bar anchor moves from the origin to the stack's far end, with
                    // direction set by the axis flag and the value's sign.
                    if (valueAxis.__n44cb730c420480a0477b505a()) {
                        if (value < 0d) {
                            anchor.X += left;
                        } else {
                            anchor.X -= left;
                        }
                    } else {
                        if (value < 0d) {
                            anchor.X -= left;
                        } else {
                            anchor.X += left;
                        }
                    }
                    errorBars.ayli(anchor, plusLength, minusLength);
                }

                // Left changes from a distance along the axis to the bar's pixel left edge. The
                // far end lies at origin ± offset, and the bar reaches back toward the origin by
                // its width.
                if (valueAxis.__n44cb730c420480a0477b505a()) {
                    left = value >= 0d ? origin - left : origin + left - width;
                } else {
                    left = value >= 0d ? origin + left - width : origin - left;
                }

                System.Drawing.RectangleF cell = new System.Drawing.RectangleF(left, top, width, barHeight);
                // Bars are clipped horizontally; the right edge is trimmed only when it overshoots
                // by more than 1 px.
                if (cell.X < bounds.X) {
                    cell.Width -= bounds.X - cell.X;
                    cell.X = (float)bounds.X;
                }
                if (cell.Right > bounds.Right + 1) {
                    cell.Width -= cell.Right - bounds.Right;
                }

                // Bars entirely outside the vertical range are skipped; a bar partly outside is
                // trimmed at the top, or else at the bottom.
                if (cell.Bottom >= bounds.Y && cell.Y <= bounds.Bottom) {
                    if (cell.Y < bounds.Y) {
                        cell.Height -= bounds.Y - cell.Y;
                        cell.Y = (float)bounds.Y;
                    } else if (cell.Bottom > bounds.Bottom) {
                        cell.Height -= cell.Bottom - bounds.Bottom;
                    }

                    // A bar clipped below about a third of its height is dropped. Example:
                    // barHeight 20 → (20−1)/3 ≈ 6.33, so the clipped height must be at least 5.33.
                    if (cell.Height + 1f >= (barHeight - 1f) / 3f) {
                        // Zero-width bars are not drawn but still yield a label row.
                        if (!isEmpty) {
                            DrawCell(context, point, cell, chart.__n7902699be42c8a8e46fbbb45(model.__n0b918943df0962bc7a1824c0()).uoj(modelIndex), origin, valueAxis);
                        }

                        object[] row = new object[4];
                        bool labelOnRight;
                        // A bar centred left of the origin labels to the left; a zero value takes
                        // the opposite of the value-axis flag.
                        if (cell.X + cell.Width / 2f < origin) {
                            labelOnRight = false;
                        } else if (value == 0d) {
                            labelOnRight = !valueAxis.__n44cb730c420480a0477b505a();
                        } else {
                            labelOnRight = true;
                        }
                        row[0] = modelIndex;
                        row[1] = pointIndex;
                        row[2] = cell;
                        row[3] = labelOnRight;
                        // The row is returned only when the point's flag is false.
                        if (!point.__n5feceb66ffc86f38d952786c()) {
                            rows.Add(row);
                        }
                        // When the model's flag is set, the rectangle and label side are queued as
                        // a pair for avcy.
                        if (model.__nc6f3ac57944a531490cd3990()) {
                            cellInfo.Add(cell);
                            cellInfo.Add(labelOnRight);
                        }
                    }
                }
            }
            // This runs for every point, including null points and culled bars (with an empty
            // cellInfo), and labelCells carries over between iterations by reference.
            avcy(context, model, ref labelCells, cellInfo);
        }
        return rows;
    }
}
