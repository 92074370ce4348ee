internal partial struct ChartLayout {
    /// <summary>
    /// Builds one horizontal bar per category for this plot, stacking it on the earlier series'
    /// bars, paints it, and returns a list of object[4] rows {seriesNumber, category index, clipped
    /// bounds, onRight}. The values of earlier series are read per category while the bar is laid
    /// out.
    /// </summary>
    private static System.Collections.ArrayList ArrangeRows(RenderContext2 context, SeriesSource series, sprᾪ plot, System.Drawing.Rectangle plotArea, float baseline) {
        AxisKind2 axisKind = plot.ᝃ();
        TokenKind token = TokenKind.ᜇ;
        sprᰯ seriesList = series.ᜧ();
        _ = seriesList.Count;
        sprᩩ categoryAxis;
        sprᩩ valueAxis;
        int groupCount;
        System.Collections.ArrayList categories;
        // The axis kind picks both the axis pair and the category list. Both branches flatten the
        // list the same way.
        if (axisKind == AxisKind2.None2) {
            categoryAxis = series.ᜑ();
            valueAxis = series.ᜰ();
            groupCount = seriesList.ᜁ(AxisKind2.None2, token);
            categories = AxisLayoutEngine.FlattenNodes((System.Collections.IList)series.ᜧ().ᜅ(), series.__ndd235c913ad50da834ff0bb6());
        } else {
            categoryAxis = series.ᜱ();
            valueAxis = series.ᜣ();
            groupCount = seriesList.ᜁ(AxisKind2.ᜁ, token);
            categories = AxisLayoutEngine.FlattenNodes((System.Collections.IList)series.ᜧ().ᜊ(), series.__ndd235c913ad50da834ff0bb6());
        }
        valueAxis.__n9ba8e90e2376b82eff7294a5();
        valueAxis.__n7d47d6f177ecfcc035affa0d();
        // Both settings are percentages turned into fractions, so 50 becomes 0.5.
        float overlapRatio = plot.__n01485efd6a05ab365aec7ee8() / 100f;
        float gapRatio = plot.ᜁ() / 100f;
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        int categoryCount = categories.Count;
        LegendPosition position = categoryAxis.ᜢ();
        int lowBound = (int)categoryAxis.__n9ba8e90e2376b82eff7294a5();
        int highBound = (int)categoryAxis.__n7d47d6f177ecfcc035affa0d();
        int slotCount;
        if (categoryAxis.ᜎ() || series.__n956e6de7a9f35b6174829277()) {
            slotCount = ValueFormatter.ᜁ(position, highBound, lowBound, series.__ndd235c913ad50da834ff0bb6()) + 1;
        } else {
            slotCount = ValueFormatter.ᜁ(position, highBound, lowBound, series.__ndd235c913ad50da834ff0bb6());
            if (slotCount == 0) {
                slotCount = 1;
            }
        }
        // With a 300-pixel plot height and 5 slots, each category slot is 60 pixels tall.
        double slotHeight = (double)plotArea.Height / (double)slotCount;
        System.Collections.ArrayList clipEdges = new System.Collections.ArrayList();
        for (int index = 0; index < categoryCount; index++) {
            ChartElement2 point = plot.ᜐ().ᜁ(index);
            // Groups share a slot with one gap. With a 60-pixel slot, 3 groups, no overlap and a
            // 1.5 gap ratio, the divisor is 4.5, giving bars of about 13.3 pixels and a gap of 20.
            float barHeight = (float)(slotHeight / (groupCount - overlapRatio * (groupCount - 1) + gapRatio));
            float overlap = barHeight * overlapRatio;
            float gapSize = barHeight * gapRatio;
            // The category text must parse as an integer, or int.Parse throws FormatException.
            int category = int.Parse(categories[index].ToString());
            category = ValueFormatter.ᜀ(position, category, series.__ndd235c913ad50da834ff0bb6());
            int slot = ValueFormatter.ᜁ(position, category, lowBound, series.__ndd235c913ad50da834ff0bb6());
            float offset = (float)(slotHeight * slot);
            if (!categoryAxis.ᜎ() && !series.__n956e6de7a9f35b6174829277()) {
                offset -= (float)(slotHeight / 2d);
            }
            float top;
            // One orientation measures down from the top of the plot area. The other measures up
            // from the bottom, subtracting the bar height so that top stays the upper edge.
            if (categoryAxis.ᜐ()) {
                top = (float)(plotArea.Y + offset + gapSize / 2f);
            } else {
                top = plotArea.Y + plotArea.Height - barHeight - offset - gapSize / 2f;
            }
            System.Collections.IList stackedSeries = seriesList.ᜀ(axisKind, new TokenKind[] { token });
            int seriesIndex = seriesList.ᜀ(plot, axisKind, new TokenKind[] { token });
            // If this plot is not among the stacked series, the rows gathered so far are returned
            // at once.
            if (seriesIndex == -1) {
                return result;
            }
            int seriesNumber = plot.his();
            if (categoryAxis.ᜐ()) {
                // Each earlier series moves the bar by one bar height less the overlap, so series
                // 2 with a 13.3-pixel bar and no overlap sits 26.7 pixels further along.
                top += seriesIndex * (barHeight - overlap);
            } else {
                top -= seriesIndex * (barHeight - overlap);
            }
            System.Collections.ArrayList edgeRects = new System.Collections.ArrayList();
            if (point != null) {
                double value = point.__n31947bfb9e0da96472aaac41();
                double stackedTotal = value;
                // Positive and negative values stack separately. With earlier values 4 and -2 and
                // a current value of 3, only the 4 is added, giving a total of 7.
                if (value >= 0d) {
                    for (int col = 0; col < seriesIndex; col++) {
                        ChartElement2 other = ((sprᾪ)stackedSeries[col]).ᜐ().ᜁ(index);
                        if (other != null) {
                            double otherValue = other.__n31947bfb9e0da96472aaac41();
                            if (otherValue > 0d) {
                                stackedTotal += otherValue;
                            }
                        }
                    }
                } else {
                    for (int col = 0; col < seriesIndex; col++) {
                        ChartElement2 other = ((sprᾪ)stackedSeries[col]).ᜐ().ᜁ(index);
                        if (other != null) {
                            double otherValue = other.__n31947bfb9e0da96472aaac41();
                            if (otherValue <= 0d) {
                                stackedTotal += otherValue;
                            }
                        }
                    }
                }
                // Both lengths are scaled by the value-axis range. On a 0..10 axis with a
                // 500-pixel width, a value of 3 gives a 150-pixel bar and a total of 7 gives 350
                // pixels to its far end.
                float barWidth = (float)System.Math.Abs(value) / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Width;
                float barLeft = (float)System.Math.Abs(stackedTotal) / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Width;
                bool hidden = false;
                // A zero-width bar is not painted, but it can still add a row.
                if (barWidth == 0f) {
                    hidden = true;
                }
                spr᳠ errorBars = plot.ᝀ();
                // The error bar starts on the baseline at the bar's vertical centre. It is then
                // moved to the far end of the stacked bar.
                System.Drawing.PointF anchor = new System.Drawing.PointF(baseline, top + barHeight / 2f);
                double plusAmount = 0d;
                double minusAmount = 0d;
                float plusWidth = 0f;
                float minusWidth = 0f;
                if (errorBars != null) {
                    // The first case reads per-point plus and minus lists, using 0 where a list is
                    // too short. The second case uses one amount for both sides. The third case
                    // treats that amount as a percent of |value|, so 10 with a value of 40 gives
                    // 4.
                    switch (errorBars.ᜇ()) {
                    case spr᪺.ᜀ:
                        if (errorBars.ᜅ().Count > index) {
                            plusAmount = errorBars.ᜀ(errorBars.ᜅ()[index]);
                        } else {
                            plusAmount = 0d;
                        }
                        if (errorBars.ᜊ().Count > index) {
                            minusAmount = errorBars.ᜀ(errorBars.ᜊ()[index]);
                        } else {
                            minusAmount = 0d;
                        }
                        break;
                    case spr᪺.ᜁ:
                        plusAmount = errorBars.ᜁ();
                        minusAmount = plusAmount;
                        break;
                    case spr᪺.ᜂ:
                        plusAmount = errorBars.ᜁ() * System.Math.Abs(value) / 100d;
                        minusAmount = plusAmount;
                        break;
                    }
                    plusWidth = (float)plusAmount / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Width;
                    minusWidth = (float)minusAmount / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Width;
                    // The anchor moves away from the baseline in the bar's direction. That
                    // direction flips with the sign and with the value axis's flag.
                    if (valueAxis.ᜐ()) {
                        if (value < 0d) {
                            anchor.X += barLeft;
                        } else {
                            anchor.X -= barLeft;
                        }
                    } else {
                        if (value < 0d) {
                            anchor.X -= barLeft;
                        } else {
                            anchor.X += barLeft;
                        }
                    }
                }
                // Runs only when the series has error bars.
                if (errorBars != null) {
                    errorBars.ᜀ(anchor, plusWidth, minusWidth);
                }
                // Here barLeft changes from a length to an x position. With the figures above and
                // the unflipped case, the bar spans from baseline+200 to baseline+350, just past
                // the earlier stack.
                if (valueAxis.ᜐ()) {
                    if (value >= 0d) {
                        barLeft = baseline - barLeft;
                    } else {
                        barLeft = baseline + barLeft - barWidth;
                    }
                } else {
                    if (value >= 0d) {
                        barLeft = baseline + barLeft - barWidth;
                    } else {
                        barLeft = baseline - barLeft;
                    }
                }
                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(barLeft, top, barWidth, barHeight);
                // The bar is clipped to the plot area's top, while at the bottom up to 1 pixel of
                // overhang is allowed.
                if (bounds.Y < plotArea.Y) {
                    bounds.Height -= plotArea.Y - bounds.Y;
                    bounds.Y = (float)plotArea.Y;
                }
                if (bounds.Bottom > plotArea.Bottom + 1) {
                    bounds.Height -= bounds.Bottom - plotArea.Bottom;
                }
                // Bars wholly outside the plot horizontally are skipped, and the rest are clipped
                // at whichever side sticks out.
                if (bounds.Right >= plotArea.X && bounds.Left <= plotArea.Right) {
                    if (bounds.X < plotArea.X) {
                        bounds.Width -= plotArea.X - bounds.X;
                        bounds.X = (float)plotArea.X;
                    } else if (bounds.Right > plotArea.Right) {
                        bounds.Width -= bounds.Right - plotArea.Right;
                    }
                    // A vertically clipped bar is kept only if enough of it shows. For a
                    // 13.3-pixel bar, height + 1 must reach about 4.1.
                    if (bounds.Height + 1f >= (barHeight - 1f) / 3f) {
                        if (!hidden) {
                            PaintItem(context, point, bounds, series.ᜆ(plot.__n01485efd6a05ab365aec7ee8()).ᜁ(seriesNumber), baseline, valueAxis);
                        }
                        object[] entry = new object[4];
                        bool onRight;
                        // A bar whose centre is left of the baseline is marked false. A zero-value
                        // bar at or right of it takes its side from the value axis's flag.
                        if (bounds.X + bounds.Width / 2f < baseline) {
                            onRight = false;
                        } else if (value != 0d) {
                            onRight = true;
                        } else {
                            onRight = !valueAxis.ᜐ();
                        }
                        entry[0] = (object)seriesNumber;
                        entry[1] = (object)index;
                        entry[2] = (object)bounds;
                        entry[3] = (object)onRight;
                        // Rows are skipped when the point's flag is set, but the bar is still
                        // painted and can still add clip edges.
                        if (!point.__n956e6de7a9f35b6174829277()) {
                            result.Add((object)entry);
                        }
                        // Edges are stored as alternating bounds and onRight entries.
                        if (plot.ᜈ()) {
                            edgeRects.Add((object)bounds);
                            edgeRects.Add((object)onRight);
                        }
                    }
                }
            }
            // This call runs for every category, even when edgeRects is empty. clipEdges is passed
            // by ref and carries its contents from one category to the next.
            TraceClipEdges(context, plot, ref clipEdges, edgeRects);
        }
        return result;
    }
}
