/*
 * Computes layout details for chart axes. ArrangeAll derives major and minor tick lengths from
 * each axis's label font, and the state helpers turn titles or tick labels to 90 degrees when the
 * axis runs vertically. The docking, anchoring and centering helpers position an axis title's
 * frame against a remainder rectangle, the plot rectangle or the plot area. The two interpolators
 * turn an axis crossing value into a pixel offset along a span, clamp the crossing into range and
 * write the clamped value back to the axis. Each rotation and placement helper inverts the passed
 * vertical flag for value and secondary value axes.
 */
using System.Collections;
using System.Drawing;

internal partial class LayoutCalculator {
    /// <summary>
    /// Margin kept between an auto-placed title and the chart's outer edge when AlignToAnchor finds
    /// too little room beside the plot; shared by all callers.
    /// </summary>
    public static int FirstCount;

    /// <summary>
    /// Gap added after each title that DockIntoRemainder docks, so the remainder shrinks by the
    /// title size plus this amount.
    /// </summary>
    public static int ExtraHeight;

    /// <summary>
    /// Applies the same tick sizing to all five axes, primary and secondary alike.
    /// </summary>
    internal static void ArrangeAll(ChartData2 chart) {
        ShrinkToFit(chart.GetCategoryAxis());
        ShrinkToFit(chart.GetValueAxis());
        ShrinkToFit(chart.GetSeriesAxis());
        ShrinkToFit(chart.GetSecondaryCategoryAxis());
        ShrinkToFit(chart.GetSecondaryValueAxis());
    }

    /// <summary>
    /// Font size 10 gives major (9/3)+1 = 4 and minor (int)(4*0.7+0.5) = 3. Size 1 gives major 1
    /// and minor 1, which equals major, drops to 0, then is raised back to 1, so minor is never
    /// below 1.
    /// </summary>
    private static void ShrinkToFit(AxisScale axis) {
        TextStyle style = axis.GetTextStyle();
        axis.SetMajorTickLength(((int)style.GetFont().Size - 1) / 3 + 1);
        axis.SetMinorTickLength((int)(axis.GetMajorTickLength() * 0.7f + 0.5f));
        // Keeps the minor tick shorter than the major whenever the major is longer than 1.
        if (axis.GetMinorTickLength() == axis.GetMajorTickLength()) {
            axis.SetMinorTickLength(axis.GetMajorTickLength() - 1);
        }
        if (axis.GetMinorTickLength() < 1) {
            axis.SetMinorTickLength(1);
        }
    }

    /// <summary>
    /// True only for the fifteen listed kinds; every other kind falls to false.
    /// </summary>
    internal static bool IsTextInputKey(TokenKind3 kind) {
        switch (kind) {
            case TokenKind3.Token6:
            case TokenKind3.Token7:
            case TokenKind3.Token8:
            case TokenKind3.Token9:
            case TokenKind3.Token10:
            case TokenKind3.Token11:
            case TokenKind3.Token24:
            case TokenKind3.Token25:
            case TokenKind3.Token26:
            case TokenKind3.Token31:
            case TokenKind3.Token32:
            case TokenKind3.Token33:
            case TokenKind3.Token53:
            case TokenKind3.Token54:
            case TokenKind3.Token55:
                return true;
            default:
                return false;
        }
    }

    private static void ApplyState(AxisScale axis, bool vertical) {
        axis.GetChart();
        // A value axis runs across the category direction, so the orientation flag is swapped
        // before deciding whether to rotate.
        if (axis.GetKind() == CellKind2.Value || axis.GetKind() == CellKind2.SecondaryValue) {
            vertical = !vertical;
        }
        // Titles that do not auto-rotate keep their current rotation.
        if (vertical && axis.GetTitle().AutoRotate) {
            axis.GetTitle().SetRotation(90);
        }
    }

    private static void ApplySecondaryState(AxisScale axis, bool vertical) {
        axis.GetChart();
        if (axis.GetKind() == CellKind2.Value || axis.GetKind() == CellKind2.SecondaryValue) {
            vertical = !vertical;
        }
        // Same rule as ApplyState, applied to tick labels instead of the title.
        if (vertical && axis.GetTickLabels().IsAutoRotate()) {
            axis.GetTickLabels().SetRotation(90);
        }
    }

    /// <summary>
    /// Takes the title's strip off one edge of remainder and places the frame there. Example:
    /// remainder (0,0,400,300), size 20x100, ExtraHeight 5, vertical and opposite gives frame X 0
    /// and remainder X 25, width 375. Only the coordinate across the strip is set; the other stays
    /// as it was.
    /// </summary>
    private static void DockIntoRemainder(AxisScale axis, ref Rectangle remainder, bool vertical, Size dockSize) {
        Size size = new Size(dockSize.Width, dockSize.Height);
        axis.GetChart();
        if (axis.GetKind() == CellKind2.Value || axis.GetKind() == CellKind2.SecondaryValue) {
            vertical = !vertical;
        }
        var frame = axis.GetTitle().GetFrame();
        if (vertical) {
            if (axis.IsOpposite) {
                frame.Bounds.X = remainder.X;
                remainder.X += size.Width + ExtraHeight;
                remainder.Width -= size.Width + ExtraHeight;
            } else {
                // Non-opposite vertical titles sit at the right edge, so only the width shrinks
                // and X stays.
                frame.Bounds.X = remainder.Right - size.Width;
                remainder.Width -= size.Width + ExtraHeight;
            }
        } else {
            if (axis.IsOpposite) {
                // Opposite horizontal titles sit at the bottom, so only the height shrinks.
                frame.Bounds.Y = remainder.Bottom - size.Height;
                remainder.Height -= size.Height + ExtraHeight;
            } else {
                frame.Bounds.Y = remainder.Y;
                remainder.Y += size.Height + ExtraHeight;
                remainder.Height -= size.Height + ExtraHeight;
            }
        }
        frame.Bounds.Size = size;
    }

    /// <summary>
    /// Places the title frame just outside plotRect. If that side lacks room for the title plus
    /// FirstCount and the frame is auto-placed, the frame is pinned FirstCount from the chart edge
    /// instead. A frame that is not auto-placed always goes against the plot.
    /// </summary>
    private static void AlignToAnchor(AxisScale axis, Rectangle plotRect, bool vertical) {
        var frame = axis.GetTitle().GetFrame();
        Size size = new Size(frame.Bounds.Size.Width, frame.Bounds.Size.Height);
        ChartData2 chart = axis.GetChart();
        if (axis.GetKind() == CellKind2.Value || axis.GetKind() == CellKind2.SecondaryValue) {
            vertical = !vertical;
        }
        if (!vertical) {
            if (!axis.IsOpposite) {
                if (plotRect.Y >= size.Height + FirstCount || !frame.IsAutoY()) {
                    frame.Bounds.Y = plotRect.Y - size.Height;
                } else {
                    frame.Bounds.Y = FirstCount;
                }
            } else {
                if (chart.GetHeight() - plotRect.Bottom >= size.Height + FirstCount || !frame.IsAutoY()) {
                    frame.Bounds.Y = plotRect.Bottom;
                } else {
                    frame.Bounds.Y = chart.GetHeight() - size.Height - FirstCount;
                }
            }
        } else {
            if (!axis.IsOpposite) {
                if (chart.GetWidth() - plotRect.Right >= size.Width + FirstCount || !frame.IsAutoX()) {
                    frame.Bounds.X = plotRect.Right;
                } else {
                    frame.Bounds.X = chart.GetWidth() - size.Width - FirstCount;
                }
            } else {
                // On this side there is no room check: auto frames butt against the plot's left
                // edge, others get an extra FirstCount gap.
                if (frame.IsAutoX()) {
                    frame.Bounds.X = plotRect.X - size.Width;
                } else {
                    frame.Bounds.X = plotRect.X - size.Width - FirstCount;
                }
            }
        }
    }

    private static void CenterInParent(AxisScale axis, bool vertical) {
        ChartData2 chart = axis.GetChart();
        if (axis.GetKind() == CellKind2.Value || axis.GetKind() == CellKind2.SecondaryValue) {
            vertical = !vertical;
        }
        var frame = axis.GetTitle().GetFrame();
        // Integer centering: plot Y 50, height 200, frame height 60 gives 50 + 70 = 120.
        if (vertical) {
            frame.Bounds.Y = chart.GetPlotArea().Bounds.Y + (chart.GetPlotArea().Bounds.Height - frame.Bounds.Height) / 2;
        } else {
            frame.Bounds.X = chart.GetPlotArea().Bounds.X + (chart.GetPlotArea().Bounds.Width - frame.Bounds.Width) / 2;
        }
    }

    /// <summary>
    /// Maps the axis crossing onto start..start+length. ascending is true when exactly one of
    /// reverse and IsReversed is set. Log axes work in log10 units and store the clamped crossing
    /// back through Pow10. Example: min 0, max 100, crossing 25, start 10, length 200 gives 60 when
    /// ascending and 160 otherwise.
    /// </summary>
    internal static float InterpolateValue(AxisScale axis, int start, int length, bool reverse) {
        float result = 0f;
        bool ascending;
        if (!reverse) {
            ascending = axis.IsReversed();
        } else {
            ascending = !axis.IsReversed();
        }
        double value = axis.IsLogScale() ? MathUtil2.Log10(axis.GetCrossesAt()) : axis.GetCrossesAt();
        double max = axis.IsLogScale() ? MathUtil2.Log10(axis.GetMaximum()) : axis.GetMaximum();
        double min = axis.IsLogScale() ? MathUtil2.Log10(axis.GetMinimum()) : axis.GetMinimum();
        // Maximum cross mode ignores the stored crossing and uses the top of the range.
        if (axis.GetCrossMode() == AutoSizeMode.Maximum) {
            value = max;
        }
        if (value > max) {
            value = max;
        }
        if (value < min) {
            value = min;
        }
        axis.SetCrossesAt(axis.IsLogScale() ? MathUtil2.Pow10(value) : value);
        if (ascending) {
            result = (float)(start + (value - min) / (max - min) * length);
        } else {
            result = (float)(start + (max - value) / (max - min) * length);
        }
        return result;
    }

    /// <summary>
    /// Like InterpolateValue but for category and time axes; an empty series collection yields 0.
    /// Note the time and category branches put the minimum at start only when ascending is false,
    /// the opposite of InterpolateValue.
    /// </summary>
    internal static float InterpolateWithTable(AxisScale axis, int start, int length, bool reverse, SeriesCollection series) {
        if (series.Count == 0) {
            return 0f;
        }
        float result = 0f;
        bool ascending;
        if (!reverse) {
            ascending = axis.IsReversed();
        } else {
            ascending = !axis.IsReversed();
        }
        ChartData2 chart = axis.GetChart();
        if (axis.GetScaleType() == Direction.Time) {
            Affine2D baseDate = axis.GetBaseDate();
            int maxDate = (int)axis.GetMaximum();
            int minDate = (int)axis.GetMinimum();
            int span = 0;
            // Between categories the maximum is pushed out one date unit so the last category gets
            // its own slot; otherwise a zero span is forced to 1.
            if (axis.IsBetweenCategories() || chart.IsBetweenCategories()) {
                maxDate = LabelLayout.AddDateUnits(baseDate, baseDate, 1, maxDate, chart.Is1904());
                span = LabelLayout.GetDateDifference(baseDate, maxDate, minDate, axis.GetChart().Is1904());
            } else {
                span = LabelLayout.GetDateDifference(baseDate, maxDate, minDate, axis.GetChart().Is1904());
                if (span == 0) {
                    span = 1;
                }
            }
            // The crossing is truncated to the axis date unit before clamping to minDate..maxDate.
            int crossDate = LabelLayout.TruncateDateToUnit(baseDate, (int)axis.GetCrossesAt(), chart.Is1904());
            if (axis.GetCrossMode() == AutoSizeMode.Maximum) {
                crossDate = maxDate;
            }
            if (crossDate > maxDate) {
                crossDate = maxDate;
            } else if (crossDate < minDate) {
                crossDate = minDate;
            }
            axis.SetCrossesAt((double)crossDate);
            if (!ascending) {
                result = start + (float)LabelLayout.GetDateDifference(baseDate, crossDate, minDate, axis.GetChart().Is1904()) / (float)span * length;
            } else {
                result = start + length - (float)LabelLayout.GetDateDifference(baseDate, crossDate, minDate, axis.GetChart().Is1904()) / (float)span * length;
            }
            return result;
        }

        // Category positions run from 1 to count; between categories adds one more slot, and
        // counts of 1 or less become 2.
        int count = MaxChildCount((IList)series.GetCategoryLists());
        if (axis.IsBetweenCategories() || chart.IsBetweenCategories()) {
            count++;
        }
        int first = 1;
        if (count <= first) {
            count = 2;
        }
        double cross = axis.GetCrossesAt();
        if (axis.GetCrossMode() == AutoSizeMode.Maximum) {
            cross = count;
        }
        if (cross > count) {
            cross = count;
        } else if (cross < first) {
            cross = first;
        }

        // When the first series is a scatter series, the axis is treated as numeric and the
        // category clamp above is not used.
        if (series.GetItem(0).IsScatter()) {
            double value = axis.IsLogScale() ? MathUtil2.Log10(axis.GetCrossesAt()) : axis.GetCrossesAt();
            double max = axis.IsLogScale() ? MathUtil2.Log10(axis.GetMaximum()) : axis.GetMaximum();
            double min = axis.IsLogScale() ? MathUtil2.Log10(axis.GetMinimum()) : axis.GetMinimum();
            if (axis.GetCrossMode() == AutoSizeMode.Maximum) {
                value = max;
            }
            if (value > max) {
                value = max;
            }
            if (value < min) {
                value = min;
            }
            axis.SetCrossesAt(axis.IsLogScale() ? MathUtil2.Pow10(value) : value);
            if (!ascending) {
                result = (float)(start + (value - min) / (max - min) * length);
            } else {
                result = (float)(start + (max - value) / (max - min) * length);
            }
            return result;
        }

        axis.SetCrossesAt(cross);
        // Example: 4 categories between ticks gives count 5; crossing 3 maps to start +
        // (2/4)*length.
        if (!ascending) {
            result = (float)(start + (cross - first) / (count - first) * length);
        } else {
            result = (float)(start + (count - cross) / (count - first) * length);
        }
        return result;
    }
}
