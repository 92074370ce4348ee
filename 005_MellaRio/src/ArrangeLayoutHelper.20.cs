/*
 * Picks major and minor unit sizes and time units for a date axis so that its tick labels fit the
 * axis length, and may rotate those labels to make room. FitDateAxisUnits measures the label of
 * the axis minimum, works out how much room one label takes along the axis, counts labels with
 * CountLabels, and then branches on which of the minor and major units are automatic. TryFitLabels
 * and the final loop step the rotation from 0 to 45 to 90 degrees before larger units are chosen.
 * The Apply helpers write the chosen units onto the axis.
 */
using System;
using System.Drawing;

internal partial class ArrangeLayoutHelper {
    /// <summary>
    /// The ref labelExtent passed to TryFitLabels can be enlarged there, and the grown value then
    /// feeds the step computation. The spacing stays 0 throughout the shown code.
    /// </summary>
    private static void FitDateAxisUnits(RenderContext context, AxisRange axis, Rectangle bounds, TokenKind kind, bool vertical, bool keepRotation) {
        float labelExtent;
        float available;
        LayoutContext layoutContext = axis.GetLayoutContext();
        float spacing = 0f;
        string text = Arithmetic.FormatValue(axis, (object)axis.GetMinimum());
        SizeF sizeF = new SizeF((float)bounds.Width, (float)bounds.Height);
        bool flag = axis.GetTickLabels().IsAutoRotated();
        // Only the label of the minimum value is measured, and its size stands for every label on
        // the axis.
        Size size = TextMeasurer.MeasureRotatedLayout(layoutContext.GetRenderContext(), text, 0, axis.GetTickLabels().GetFont(), sizeF, TextAlignment.Center, TextAlignment.Center);
        if (vertical) {
            available = bounds.Height;
            labelExtent = size.Height;
        } else {
            available = bounds.Width;
            // Auto-rotated and unrotated labels take their width along a horizontal axis, labels
            // at plus or minus 90 degrees take their height, and any other angle takes the slanted
            // height.
            if (flag) {
                labelExtent = size.Width;
            } else if (axis.GetTickLabels().GetRotation() == 0) {
                labelExtent = size.Width;
            } else if (axis.GetTickLabels().GetRotation() == 90 || axis.GetTickLabels().GetRotation() == -90) {
                labelExtent = size.Height;
            } else {
                labelExtent = GetSlantedHeight(size, axis);
            }
        }
        // Minimum and maximum are truncated to whole numbers before the units between them are
        // counted.
        int minimum = (int)axis.GetMinimum();
        int maximum = (int)axis.GetMaximum();
        ScaleInfo baseUnit = axis.GetBaseTimeUnit();
        int count = CountLabels(axis, layoutContext, Arithmetic.CountUnits(baseUnit, minimum, maximum, axis.GetLayoutContext().GetDateBase()));

        if (axis.IsMinorUnitAuto() && axis.IsMajorUnitAuto()) {
            // A true result means all labels fit side by side in one base unit each. A false
            // result may leave the rotation changed and labelExtent grown.
            if (TryFitLabels(axis, size, count, spacing, available, flag, keepRotation, ref labelExtent)) {
                ApplyUnits(axis, 1.0, 1.0, axis.GetBaseTimeUnit());
                return;
            }
            // This is the number of base units per label needed to fit. For example, with count
            // 40, available 200, extent 20 and spacing 0, 10 labels fit and steps is 4. The
            // divisor is never less than one, as at least one label is taken to fit.
            int steps = CeilingDivide(count, Math.Max(1, (int)(available / (labelExtent + spacing))));
            // Day steps snap to 1 or 2 days, a week, a fortnight, one month, whole months or whole
            // years. For example, steps 45 gives a 2-month major unit with a 1-month minor unit,
            // and steps 400 gives 2 years with a 1-year minor unit.
            if (axis.GetBaseTimeUnit() == ScaleInfo.Days) {
                if (steps <= 2) {
                    ApplyUnits(axis, steps, 1.0, axis.GetBaseTimeUnit());
                } else if (steps <= 7) {
                    ApplyUnits(axis, 7.0, 1.0, axis.GetBaseTimeUnit());
                } else if (steps <= 14) {
                    ApplyUnits(axis, 14.0, 7.0, axis.GetBaseTimeUnit());
                } else if (steps <= 30) {
                    ApplyUnits(axis, 1.0, 1.0, ScaleInfo.Months);
                } else if (steps <= 360) {
                    ApplyHalfMinorUnits(axis, CeilingDivide(steps, 30), ScaleInfo.Months);
                } else {
                    ApplyHalfMinorUnits(axis, CeilingDivide(steps, 360), ScaleInfo.Years);
                }
            } else if (axis.GetBaseTimeUnit() == ScaleInfo.Months) {
                if (steps >= 12) {
                    ApplyHalfMinorUnits(axis, CeilingDivide(steps, 12), ScaleInfo.Years);
                } else {
                    ApplyHalfMinorUnits(axis, steps, ScaleInfo.Months);
                }
            } else {
                ApplyHalfMinorUnits(axis, steps, ScaleInfo.Years);
            }
            return;
        }

        if (axis.IsMinorUnitAuto()) {
            // Labels are counted per custom major unit rather than per base unit, so a custom unit
            // of 3 months over 12 months gives 4 units before CountLabels adjusts the count.
            int majorCount = MathHelper.Ceiling((float)(Arithmetic.GetSpan(axis.GetCustomMajorTimeUnit(), minimum, maximum, axis.GetLayoutContext().GetDateBase()) / axis.GetCustomMajorUnit()));
            count = CountLabels(axis, layoutContext, majorCount);
            if (TryFitLabels(axis, size, count, spacing, available, flag, keepRotation, ref labelExtent)) {
                ApplyCustomMajorUnit(axis);
                return;
            }
            int steps = CeilingDivide(count, Math.Max(1, (int)(available / (labelExtent + spacing))));
            if (axis.GetBaseTimeUnit() == ScaleInfo.Days) {
                if (steps <= 2) {
                    ApplyDayUnits(axis, steps);
                } else if (steps <= 7) {
                    ApplyDayUnits(axis, 7.0);
                } else if (steps <= 14) {
                    ApplyDayUnits(axis, 14.0);
                } else if (steps <= 30) {
                    // When the custom major unit is in years, it is already coarser than a month,
                    // so it is kept as it stands.
                    if (axis.GetCustomMajorTimeUnit() == ScaleInfo.Years) {
                        ApplyCustomMajorUnit(axis);
                        return;
                    }
                    axis.SetMajorTimeUnit(ScaleInfo.Months);
                    axis.SetMajorUnit(1.0);
                    RaiseToCustomMajorUnit(axis, ScaleInfo.Months);
                } else if (steps <= 360) {
                    if (axis.GetCustomMajorTimeUnit() == ScaleInfo.Years) {
                        ApplyCustomMajorUnit(axis);
                        return;
                    }
                    axis.SetMajorTimeUnit(ScaleInfo.Months);
                    axis.SetMajorUnit(CeilingDivide(steps, 30));
                    RaiseToCustomMajorUnit(axis, ScaleInfo.Months);
                } else {
                    axis.SetMajorUnit(CeilingDivide(steps, 360));
                    axis.SetMajorTimeUnit(ScaleInfo.Years);
                    RaiseToCustomMajorUnit(axis, ScaleInfo.Years);
                }
            } else if (axis.GetBaseTimeUnit() == ScaleInfo.Months) {
                if (steps >= 12) {
                    steps = CeilingDivide(steps, 12);
                    // Steps in months become whole years, and a larger custom value is kept unless
                    // the custom unit is in months. For example, steps 30 gives 3 years, and a
                    // custom value of 5 raises that to 5.
                    if (axis.GetCustomMajorTimeUnit() == ScaleInfo.Months || axis.GetCustomMajorUnit() <= steps) {
                        axis.SetMajorUnit(steps);
                    } else {
                        axis.SetMajorUnit(axis.GetCustomMajorUnit());
                    }
                    axis.SetMajorTimeUnit(ScaleInfo.Years);
                } else if (axis.GetCustomMajorTimeUnit() != ScaleInfo.Months) {
                    axis.SetMajorUnit(axis.GetCustomMajorUnit());
                    axis.SetMajorTimeUnit(ScaleInfo.Years);
                } else {
                    axis.SetMajorUnit(axis.GetCustomMajorUnit() <= steps ? steps : axis.GetCustomMajorUnit());
                    axis.SetMajorTimeUnit(ScaleInfo.Months);
                }
            } else {
                axis.SetMajorUnit(axis.GetCustomMajorUnit() <= steps ? steps : axis.GetCustomMajorUnit());
                axis.SetMajorTimeUnit(ScaleInfo.Years);
            }
            return;
        }

        // This is reached only when the minor unit is not automatic. When the major unit is
        // automatic, the minor unit is set to half of the major unit currently on the axis.
        if (axis.IsMajorUnitAuto()) {
            axis.SetMinorUnit(GetHalfMajorUnit(axis));
            axis.SetMinorTimeUnit(axis.GetCustomMinorTimeUnit());
        }
        // Rotation is adjusted only for auto-rotated labels when the caller has not asked to keep
        // the current rotation.
        if (!flag || keepRotation) {
            return;
        }
        int minorCount = MathHelper.Ceiling((float)(Arithmetic.GetSpan(axis.GetCustomMinorTimeUnit(), minimum, maximum, axis.GetLayoutContext().GetDateBase()) / axis.GetMajorUnit()));
        count = CountLabels(axis, layoutContext, minorCount);
        // At most two passes make a change: 0 degrees goes to 45 with a new slanted extent, and 45
        // goes to 90 before returning. Any other angle returns at once.
        while (count * (labelExtent + spacing) > available) {
            if (axis.GetTickLabels().GetRotation() == 0) {
                axis.GetTickLabels().SetRotation(45);
                labelExtent = GetSlantedHeight(size, axis);
            } else {
                if (axis.GetTickLabels().GetRotation() == 45) {
                    axis.GetTickLabels().SetRotation(90);
                }
                return;
            }
        }
    }

    private static bool TryFitLabels(AxisRange axis, Size size, int count, float spacing, float available, bool autoRotate, bool keepRotation, ref float labelExtent) {
        // Fitting needs a strict margin, so labels that exactly fill the available length count as
        // not fitting.
        while (!(count * (labelExtent + spacing) < available)) {
            if (!autoRotate || keepRotation) {
                return false;
            }
            // At a non-zero angle no further rotation is tried. A 45-degree label turns to 90 and
            // its extent becomes the plain height, and any positive angle doubles the extent so
            // the caller's step count roughly doubles.
            if (axis.GetTickLabels().GetRotation() != 0) {
                if (axis.GetTickLabels().GetRotation() == 45) {
                    axis.GetTickLabels().SetRotation(90);
                    labelExtent = size.Height;
                }
                if (axis.GetTickLabels().GetRotation() > 0) {
                    labelExtent *= 2f;
                }
                return false;
            }
            axis.GetTickLabels().SetRotation(45);
            labelExtent = GetSlantedHeight(size, axis);
        }
        return true;
    }

    private static int CountLabels(AxisRange axis, LayoutContext layoutContext, int unitCount) {
        // Cross-between axes and padded categories need one more label slot than there are units.
        // A zero span still needs one label.
        if (axis.IsCrossBetween() || layoutContext.IsCategoryPadded()) {
            return unitCount + 1;
        }
        if (unitCount == 0) {
            return 1;
        }
        return unitCount;
    }

    private static float GetSlantedHeight(Size size, AxisRange axis) {
        // The height is divided by the sine of the absolute angle. For example, a height of 10 at
        // 45 degrees gives about 14.14. Callers use it only with angles other than 0.
        return (float)((double)size.Height / Math.Sin(Math.Abs((double)axis.GetTickLabels().GetRotation()) * Math.PI / 180.0));
    }

    private static int CeilingDivide(int value, int divisor) {
        // This rounds up for positive inputs. For example, 40/10 gives 4 and 41/10 gives 5.
        return (value % divisor == 0) ? (value / divisor) : (value / divisor + 1);
    }

    private static double GetHalfMajorUnit(AxisRange axis) {
        // Half is truncated, so 7 gives 3, and a result of 0 (from a major unit below 2) becomes 1
        // so the minor unit is never zero.
        int half = (int)(axis.GetMajorUnit() / 2.0);
        return half == 0 ? 1 : half;
    }

    private static void ApplyUnits(AxisRange axis, double majorUnit, double minorUnit, ScaleInfo timeUnit) {
        axis.SetMajorUnit(majorUnit);
        axis.SetMinorUnit(minorUnit);
        axis.SetMajorTimeUnit(timeUnit);
        axis.SetMinorTimeUnit(timeUnit);
    }

    /// <summary>
    /// The major unit must be set first, because GetHalfMajorUnit reads it back from the axis.
    /// </summary>
    private static void ApplyHalfMinorUnits(AxisRange axis, double majorUnit, ScaleInfo timeUnit) {
        axis.SetMajorUnit(majorUnit);
        axis.SetMinorUnit(GetHalfMajorUnit(axis));
        axis.SetMajorTimeUnit(timeUnit);
        axis.SetMinorTimeUnit(timeUnit);
    }

    private static void ApplyCustomMajorUnit(AxisRange axis) {
        axis.SetMajorTimeUnit(axis.GetCustomMajorTimeUnit());
        axis.SetMajorUnit(axis.GetCustomMajorUnit());
    }

    private static void ApplyDayUnits(AxisRange axis, double majorUnit) {
        // This compares the time units by their ordering, and a custom time unit coarser than the
        // base unit wins outright.
        if (axis.GetCustomMajorTimeUnit() > axis.GetBaseTimeUnit()) {
            ApplyCustomMajorUnit(axis);
            return;
        }
        axis.SetMajorTimeUnit(axis.GetBaseTimeUnit());
        axis.SetMajorUnit(majorUnit);
        // The computed day count never goes below the custom major unit.
        if (axis.GetMajorUnit() < axis.GetCustomMajorUnit()) {
            axis.SetMajorUnit(axis.GetCustomMajorUnit());
        }
    }

    private static void RaiseToCustomMajorUnit(AxisRange axis, ScaleInfo requiredTimeUnit) {
        // The custom value is a floor only when its time unit matches the one just chosen, since
        // values in different units cannot be compared.
        if (axis.GetMajorUnit() < axis.GetCustomMajorUnit() && axis.GetCustomMajorTimeUnit() == requiredTimeUnit) {
            axis.SetMajorUnit(axis.GetCustomMajorUnit());
        }
    }
}
