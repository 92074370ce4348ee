/*
 * Computes, draws and returns the bar rectangles for one series of a percent-stacked bar group.
 * The method picks the primary or secondary axis pair from the series' axis kind. It hands off to
 * LayoutLabels when the category axis reports Horizontal; otherwise it splits the bounds width
 * into category slots. For each point it stacks same-sign values of earlier series in the group
 * and scales by the group's absolute total, so bars show percentages. It then lets the label
 * painter place its anchor, clips the bar to the bounds, draws it with DrawCellBox and feeds
 * optional rectangles to MergeRectangleRuns.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayoutHelper {
    internal static ArrayList BuildBarLayout(RenderContext context, DataSeries series, Rectangle bounds, int categoryCount) {
        ChartModel chart = series.mmt();
        AxisKind axisKind = series.mnm();
        ElementKind2 kind = ElementKind2.Bar;
        SeriesCollection allSeries = chart.agbb();
        _ = allSeries.Count;

        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        int groupSize;
        // Any axis kind other than Primary takes the secondary pair; groupSize from aqql is the
        // number of bar positions that share one slot in the width formula below.
        if (axisKind != AxisKind.Primary) {
            categoryAxis = chart.agax();
            valueAxis = chart.agbe();
            groupSize = allSeries.aqql(AxisKind.Secondary, kind);
        } else {
            categoryAxis = chart.agaw();
            valueAxis = chart.agbd();
            groupSize = allSeries.aqql(AxisKind.Primary, kind);
        }

        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation3.Horizontal) {
            return LayoutLabels(context, series, bounds);
        }

        float baseline;
        // The baseline is where zero sits, at the fraction A / (A - B) of the height, with A and B
        // the two axis values; for example A = 100 and B = -100 puts it at half height, measured
        // from the bottom or the top depending on the axis flag.
        if (valueAxis.__n2c624232cdd221771294dfbb()) {
            baseline = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        } else {
            baseline = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }

        // Both settings are percentages, so 50 becomes 0.5.
        float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
        ArrayList result = new ArrayList();
        int slotCount;
        int categories = categoryCount;
        if (categoryAxis.opj) {
            categories = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        }
        // With neither flag set, 5 categories give 4 slots and bars are later shifted left by half
        // a slot, centring them on slot edges; a single category still yields one slot, so the
        // division never uses zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a()) {
            slotCount = categories;
        } else {
            slotCount = categories - 1;
            if (slotCount == 0) {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        IList groupSeries = allSeries.aqqj(axisKind, new ElementKind2[] { kind });
        int seriesIndex = allSeries.aqqj(series, axisKind, new ElementKind2[] { kind });
        // A series not found in its own group yields an empty list.
        if (seriesIndex == -1) {
            return result;
        }

        int colorIndex = series.mnp();
        NodeList points = series.mnb();
        ArrayList runs = new ArrayList();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++) {
            DataPoint3 point = points.ong(pointIndex);
            // Worked example: slotWidth 100, groupSize 2, overlap 0 and gap 1.0 give barWidth
            // 33.3, and series 1 starts at 16.7 + 33.3 = 50 within the slot.
            float barWidth = (float)slotWidth / (groupSize - overlap * (groupSize - 1) + gapWidth);
            float overlapWidth = barWidth * overlap;
            float gapSpace = barWidth * gapWidth;
            float seriesOffset = seriesIndex * (barWidth - overlapWidth);
            float left = (float)slotWidth * pointIndex + gapSpace / 2f + seriesOffset;
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__ne29c9c180c6279b0b02abd6a()) {
                left -= (float)(slotWidth / 2d);
            }
            // With the category axis flag set, positions mirror from the right edge, and barWidth
            // is subtracted so the bar stays inside.
            if (!categoryAxis.__n2c624232cdd221771294dfbb()) {
                left = bounds.X + left;
            } else {
                left = bounds.X + bounds.Width - left - barWidth;
            }

            ArrayList pointRects = new ArrayList();
            double value = point.__n8527a891e224136950ff32ca();
            // stackTop is the far end of this bar: its own value plus the earlier series' values
            // of the same sign, with nulls skipped; for instance own 5 with earlier 3 and -2 gives
            // 8.
            double stackTop = value;
            double total = 0d;
            if (value >= 0d) {
                for (int k = 0; k < seriesIndex; k++) {
                    DataPoint3 other = ((DataSeries)groupSeries[k]).mnb().ong(pointIndex);
                    if (other == null) {
                        continue;
                    }
                    double otherValue = other.__n8527a891e224136950ff32ca();
                    if (otherValue > 0d) {
                        stackTop += otherValue;
                    }
                }
            } else {
                for (int k = 0; k < seriesIndex; k++) {
                    DataPoint3 other = ((DataSeries)groupSeries[k]).mnb().ong(pointIndex);
                    if (other == null) {
                        continue;
                    }
                    double otherValue = other.__n8527a891e224136950ff32ca();
                    if (otherValue <= 0d) {
                        stackTop += otherValue;
                    }
                }
            }
            // The total sums absolute values over the whole group; a zero total skips the point
            // entirely, MergeRectangleRuns included.
            for (int k = 0; k < groupSeries.Count; k++) {
                DataPoint3 other = ((DataSeries)groupSeries[k]).mnb().ong(pointIndex);
                if (other != null) {
                    total += Math.Abs(other.__n8527a891e224136950ff32ca());
                }
            }
            if (total == 0d) {
                continue;
            }

            // Sizes are percentages of the total mapped onto the axis range, for example value 5
            // of total 20 is 25, and with a range of 100 over 200 pixels that becomes 50 pixels.
            float height = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
            float top = (float)Math.Abs(stackTop) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
            bool isEmpty = height == 0f;

            LabelPainter painter = series.mmv();
            // Label offsets come from per-point lists (0 when a list is too short), a fixed value,
            // or a percentage of the value. They are rescaled like the bars, and the anchor moves
            // from the baseline to the stack end at the bar's centre.
            if (painter != null && painter.__n4e07408562bedb8b60ce05c1() != ValueKind4.None) {
                PointF anchor = new PointF(left + barWidth / 2f, baseline);
                double startValue = 0d;
                double endValue = 0d;
                switch (painter.__ne7f6c011776e8db7cd330b54()) {
                case LabelPosition2.Custom:
                    startValue = painter.__n4b227777d4dd1fc61c6f884f().Count > pointIndex
                        ? painter.axbm(painter.__n4b227777d4dd1fc61c6f884f()[pointIndex])
                        : 0d;
                    endValue = painter.__nef2d127de37b942baad06145().Count > pointIndex
                        ? painter.axbm(painter.__nef2d127de37b942baad06145()[pointIndex])
                        : 0d;
                    break;
                case LabelPosition2.Fixed:
                    startValue = painter.__nd4735e3a265e16eee03f5971();
                    endValue = startValue;
                    break;
                case LabelPosition2.Percentage:
                    startValue = painter.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                    endValue = startValue;
                    break;
                }
                endValue = endValue * 100d / total;
                startValue = startValue * 100d / total;
                float startOffset = (float)startValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                float endOffset = (float)endValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                if (valueAxis.__n2c624232cdd221771294dfbb()) {
                    if (value < 0d) {
                        anchor.Y -= top;
                    } else {
                        anchor.Y += top;
                    }
                } else {
                    if (value < 0d) {
                        anchor.Y += top;
                    } else {
                        anchor.Y -= top;
                    }
                }
                painter.axbm(anchor, startOffset, endOffset);
            }

            // Turns top from a distance into a y coordinate, so the bar spans from the stack end
            // back towards the baseline on the side given by the sign and the axis flag.
            if (valueAxis.__n2c624232cdd221771294dfbb()) {
                if (value < 0d) {
                    top = baseline - top;
                } else {
                    top = baseline + top - height;
                }
            } else {
                if (value < 0d) {
                    top = baseline + top - height;
                } else {
                    top = baseline - top;
                }
            }

            // The one pixel taken here is restored by the + 1f below, so such points keep their
            // computed height while others gain one pixel.
            if (point.xid().axbb()) {
                height--;
            }

            RectangleF rect = new RectangleF(left, top, barWidth, height + 1f);
            // Clips vertically to the bounds; the bottom is trimmed only when it overshoots by
            // more than one pixel.
            if (rect.Y < bounds.Y) {
                rect.Height -= bounds.Y - rect.Y;
                rect.Y = bounds.Y;
            }
            if (rect.Bottom > bounds.Bottom + 1) {
                rect.Height -= rect.Bottom - bounds.Bottom;
            }

            // Only bars that overlap the bounds horizontally are kept, trimmed on the side that
            // sticks out.
            if (rect.Right >= bounds.X && rect.Left <= bounds.Right) {
                if (rect.X < bounds.X) {
                    rect.Width -= bounds.X - rect.X;
                    rect.X = bounds.X;
                } else if (rect.Right > bounds.Right) {
                    rect.Width -= rect.Right - bounds.Right;
                }

                // Slivers narrower than about a third of a bar are dropped; zero-height bars are
                // not drawn but still produce an entry.
                if (rect.Width + 1f >= (barWidth - 1f) / 3f) {
                    if (!isEmpty) {
                        DrawCellBox(context, point, rect, chart.__ne7f6c011776e8db7cd330b54(series.__n0b918943df0962bc7a1824c0()).ucv(colorIndex), baseline, valueAxis);
                    }

                    object[] entry = new object[5];
                    bool above;
                    // A bar is above when its centre lies above the baseline; a zero value falls
                    // back to the value axis flag.
                    if (rect.Y + rect.Height / 2f < baseline) {
                        above = true;
                    } else if (value != 0d) {
                        above = false;
                    } else {
                        above = !valueAxis.__n2c624232cdd221771294dfbb();
                    }
                    // Entry layout: color index, point index, clipped rectangle, category axis,
                    // above flag.
                    entry[0] = colorIndex;
                    entry[1] = pointIndex;
                    entry[2] = rect;
                    entry[3] = categoryAxis;
                    entry[4] = above;
                    // Flagged points are left out of the result but can still reach pointRects.
                    if (!point.__n5feceb66ffc86f38d952786c()) {
                        result.Add(entry);
                    }
                    if (series.__nc6f3ac57944a531490cd3990()) {
                        pointRects.Add(rect);
                        pointRects.Add(above);
                    }
                }
            }

            // runs is carried by reference across points, so MergeRectangleRuns sees every point
            // with a non-zero total in order.
            MergeRectangleRuns(context, series, ref runs, pointRects);
        }
        return result;
    }
}
