/*
 * Chooses major and minor tick units for a date-based category axis so that its labels fit the
 * given bounds, and may rotate bottom-aligned tick labels. It measures the formatted axis minimum
 * as a sample label and counts how many labels the axis range needs. It then compares that count
 * times the label footprint with the available length. Three branches are tried in order: base and
 * major units both automatic, base unit automatic with a fixed major unit, and otherwise only a
 * minor-unit and rotation adjustment. The first two branches always return. All results are
 * written straight onto the axis and its tick labels, so a rotation set here stays for later
 * layout.
 */
using System;
using System.Drawing;

internal partial struct AxisLabelLayout
    {

        /// <summary>
        /// check whether x axis label can be tilt instead of hidden to show all x axis label.
        /// </summary>
        private static void LayoutAxisLabels(RenderContext2 context, AxisScale axis, Rectangle bounds, TokenKind token, bool isVertical, bool keepRotation)
        {
            // cellWidthOrHeight is the length one label takes along the axis. neededValueExtent is
            // the available length along the axis: the width of bounds for a horizontal axis, or
            // the height for a vertical one.
            float cellWidthOrHeight = 0f;
            float neededValueExtent = bounds.Width;
            // Extra padding added to every label's footprint. It stays zero except in the
            // chart-type branch further down.
            float spaceBetweenCell = 0f;
            if (isVertical)
            {
                neededValueExtent = bounds.Height;
            }

            ChartModel worksheet     = axis.GetChart();
            // Only the label of the axis minimum is measured, and it stands in as the size of
            // every label on the axis.
            string  categoryRang  = LabelLayout2.FormatCellValue(axis, axis.GetMinimum());
            SizeF   chartSize     = new SizeF(bounds.Width, bounds.Height);
            bool    isAlignBottom = axis.GetTickLabels().IsHorizontal();
            Size    maxRect       = TextMeasurer3.MeasureText(worksheet.GetMeasureContext(), categoryRang, 0, axis.GetTickLabels().GetFont(), chartSize, TextAlignment.Center, TextAlignment.Center);
            // Picks the label's footprint along the axis. A vertical axis uses the text height and
            // horizontal labels use the text width. Rotated labels use the width at 0°, the height
            // at ±90°, and the height divided by the sine of the angle otherwise.
            if (isVertical)
            {
                cellWidthOrHeight = maxRect.Height;
            }
            else if (isAlignBottom)
            {
                cellWidthOrHeight = maxRect.Width;
            }
            else
            {
                if (axis.GetTickLabels().GetRotation() == 0)
                {
                    cellWidthOrHeight = maxRect.Width;
                }
                else if (axis.GetTickLabels().GetRotation() == 90 || axis.GetTickLabels().GetRotation() == -90)
                {
                    cellWidthOrHeight = maxRect.Height;
                }
                else
                {
                    // Footprint of slanted text is its height divided by sin(|angle|). For
                    // example, a 12-pixel-high label at 30° needs 12 / 0.5 = 24 along the axis.
                    cellWidthOrHeight = (float)(maxRect.Height / System.Math.Sin(System.Math.Abs(axis.GetTickLabels().GetRotation()) * System.Math.PI / 180));
                }
            }
            // The axis bounds are truncated to whole serial values before DateDifference counts
            // base units between them.
            int from     = (int)axis.GetMinimum();
            int to       = (int)axis.GetMaximum();
            AxisScale2 unit = axis.GetBaseUnit();
            int tmpRange;

            // When the axis crosses between categories or the chart has bar series, the label
            // count is the unit difference plus one. Because of the +1, an empty range still
            // counts one label.
            if (axis.IsCrossBetween() || worksheet.HasBarSeries())
            {
                tmpRange = LabelLayout2.DateDifference(unit, from, to, axis.GetChart().IsDate1904()) + 1;
            }
            else
            {
                // When the owner chart's type matches the string from RecordTableEnumerator.b, the
                // base unit is forced to years on both the local copy and the axis. A per-label
                // padding is also measured for this case.
                if (axis.GetOwnerChart().GetChartType() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x215\x232\x212\x216\x217\x237\x210\x221\x216\x23e\x221", 9))
                {
                    unit = AxisScale2.Years;
                    axis.SetBaseUnit(AxisScale2.Years);
                    tmpRange = LabelLayout2.DateDifference(unit, from, to, axis.GetChart().IsDate1904());
                    Size yearSize = TextMeasurer3.MeasureText(worksheet.GetMeasureContext(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 0, axis.GetTickLabels().GetFont(), chartSize, TextAlignment.Center, TextAlignment.Center);
                    // The padding works out to w/2 + (w/2 - 3) = w - 3 for a measured width w. For
                    // example, w = 40 gives 20 + 17 = 37.
                    spaceBetweenCell = yearSize.Width;
                    spaceBetweenCell /= 2f;
                    spaceBetweenCell += spaceBetweenCell - 3f;
                }
                else
                {
                    tmpRange = LabelLayout2.DateDifference(unit, from, to, axis.GetChart().IsDate1904());
                }

                // A zero count is raised to 1, so later division by gap still yields at least one
                // label.
                if (tmpRange == 0)
                {
                    tmpRange = 1;
                }
            }

            if (axis.IsBaseUnitAuto() && axis.IsMajorUnitAuto())
            {
                // This loop runs at most twice. The first pass tests the current rotation, and a
                // second pass tests 45° only for bottom-aligned, unlocked labels that start at 0°.
                // If all labels fit, every base unit gets its own label (major and minor unit 1).
                while (true)
                {
                    if (tmpRange * (cellWidthOrHeight + spaceBetweenCell) < neededValueExtent)
                    {
                        axis.SetMajorUnit(1);
                        axis.SetMinorUnit(1);
                        axis.SetMajorUnitScale(axis.GetBaseUnit());
                        axis.SetMinorUnitScale(axis.GetBaseUnit());
                        return;
                    }

                    // The loop stops when the labels are not horizontal, rotation is locked by
                    // keepRotation, or a rotation is already set.
                    if (!isAlignBottom || keepRotation || axis.GetTickLabels().GetRotation() != 0)
                    {
                        break;
                    }

                    axis.GetTickLabels().SetRotation(45);
                    cellWidthOrHeight = (float)(maxRect.Height / System.Math.Sin(System.Math.Abs(axis.GetTickLabels().GetRotation()) * System.Math.PI / 180));
                }

                // Leaving the loop at 45° means 45° still did not fit, so the labels go to 90°,
                // where the footprint is just the text height.
                if (isAlignBottom && !keepRotation && axis.GetTickLabels().GetRotation() == 45)
                {
                    axis.GetTickLabels().SetRotation(90);
                    cellWidthOrHeight = maxRect.Height;
                }

                // Rotated labels get double the footprint before the count of labels that fit is
                // computed. For the special chart type, this doubling is skipped at exactly 90°.
                if (isAlignBottom && !keepRotation && axis.GetTickLabels().GetRotation() > 0)
                {
                    if (axis.GetOwnerChart().GetChartType() != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x215\x232\x212\x216\x217\x237\x210\x221\x216\x23e\x221", 9))
                    {
                        cellWidthOrHeight *= 2;
                    }
                    else if (axis.GetTickLabels().GetRotation() != 90)
                    {
                        cellWidthOrHeight *= 2;
                    }
                }

                // gap is the number of labels that fit in the available length. It is clamped to
                // at least 1, which also keeps the next divisions valid.
                int gap = (int)(neededValueExtent / (cellWidthOrHeight + spaceBetweenCell));
                if (gap == 0)
                {
                    gap = 1;
                }
                // tmpSkip is the ceiling of tmpRange / gap, i.e. base units per shown label.
                // Example: tmpRange 100 and gap 30 give 100 % 30 = 10, so 100 / 30 + 1 = 4.
                int tmpSkip = 0;
                if (tmpRange % gap != 0)
                {
                    tmpSkip = (tmpRange / gap) + 1;
                }
                else
                {
                    tmpSkip = tmpRange / gap;
                }
                // With a day base unit, tmpSkip is snapped to its own value (≤2), one week, two
                // weeks, one month, whole months counted as 30 days, or whole years counted as 360
                // days. Example: 45 days gives 45 / 30 + 1 = 2 months.
                if (axis.GetBaseUnit() == AxisScale2.Days)
                {
                    if (tmpSkip <= 2)
                    {
                        axis.SetMajorUnit(tmpSkip);
                        axis.SetMinorUnit(1);
                        axis.SetMajorUnitScale(axis.GetBaseUnit());
                        axis.SetMinorUnitScale(axis.GetBaseUnit());
                        return;
                    }
                    else if (tmpSkip > 2 && tmpSkip <= 7)
                    {
                        axis.SetMajorUnit(7);
                        axis.SetMinorUnit(1);
                        axis.SetMajorUnitScale(axis.GetBaseUnit());
                        axis.SetMinorUnitScale(axis.GetBaseUnit());
                        return;
                    }
                    else if (tmpSkip > 7 && tmpSkip <= 14)
                    {
                        axis.SetMajorUnit(14);
                        axis.SetMinorUnit(7);
                        axis.SetMajorUnitScale(axis.GetBaseUnit());
                        axis.SetMinorUnitScale(axis.GetBaseUnit());
                        return;
                    }
                    else if (tmpSkip > 14 && tmpSkip <= 30)
                    {
                        axis.SetMajorUnit(1);
                        axis.SetMinorUnit(1);
                        axis.SetMajorUnitScale(AxisScale2.Months);
                        axis.SetMinorUnitScale(AxisScale2.Months);
                        return;
                    }
                    else if (tmpSkip > 30 && tmpSkip <= 360)
                    {
                        axis.SetMajorUnit(tmpSkip % 30 == 0 ? tmpSkip / 30 : tmpSkip / 30 + 1);
                        // The minor unit is half the major unit, truncated, and never below 1.
                        // Major 5 gives minor 2, and major 1 gives 0, which becomes 1.
                        axis.SetMinorUnit(((int)(axis.GetMajorUnit() / 2) == 0) ? 1 : (int)(axis.GetMajorUnit() / 2));
                        axis.SetMajorUnitScale(AxisScale2.Months);
                        axis.SetMinorUnitScale(AxisScale2.Months);
                        return;
                    }
                    else
                    {
                        axis.SetMajorUnit(tmpSkip % 360 == 0 ? tmpSkip / 360 : tmpSkip / 360 + 1);
                        axis.SetMinorUnit(((int)(axis.GetMajorUnit() / 2) == 0) ? 1 : (int)(axis.GetMajorUnit() / 2));
                        axis.SetMajorUnitScale(AxisScale2.Years);
                        axis.SetMinorUnitScale(AxisScale2.Years);
                        return;
                    }
                }
                else if (axis.GetBaseUnit() == AxisScale2.Months)
                {
                    // With a month base unit, fewer than 12 months stay months. Otherwise tmpSkip
                    // is rounded up to whole years, so 18 months gives 18 / 12 + 1 = 2 years.
                    if (tmpSkip < 12)
                    {
                        axis.SetMajorUnit(tmpSkip);
                        axis.SetMinorUnit(((int)(axis.GetMajorUnit() / 2) == 0) ? 1 : (int)(axis.GetMajorUnit() / 2));
                        axis.SetMajorUnitScale(AxisScale2.Months);
                        axis.SetMinorUnitScale(AxisScale2.Months);
                        return;
                    }
                    else
                    {
                        axis.SetMajorUnit(tmpSkip % 12 == 0 ? tmpSkip / 12 : tmpSkip / 12 + 1);
                        axis.SetMinorUnit(((int)(axis.GetMajorUnit() / 2) == 0) ? 1 : (int)(axis.GetMajorUnit() / 2));
                        axis.SetMajorUnitScale(AxisScale2.Years);
                        axis.SetMinorUnitScale(AxisScale2.Years);
                        return;
                    }
                }
                else
                {
                    // Any other base unit uses tmpSkip directly on a years scale.
                    axis.SetMajorUnit(tmpSkip);
                    axis.SetMinorUnit(((int)(axis.GetMajorUnit() / 2) == 0) ? 1 : (int)(axis.GetMajorUnit() / 2));
                    axis.SetMajorUnitScale(AxisScale2.Years);
                    axis.SetMinorUnitScale(AxisScale2.Years);
                    return;
                }
            }

            // In this branch the base unit is automatic but the major unit is fixed. It sets only
            // the major unit and its scale, and the fixed values serve as a lower bound where the
            // scales agree.
            if (axis.IsBaseUnitAuto())
            {
                // The label count is the number of intervals in the fixed major scale divided by
                // the fixed major unit, converted with ShapeGeometry2.CeilingToInt.
                int recommededRow = ShapeGeometry2.CeilingToInt((float)(LabelLayout2.CountDateIntervals(axis.GetFixedMajorUnitScale(), from, to, axis.GetChart().IsDate1904()) / axis.GetFixedMajorUnit()));
                if (axis.IsCrossBetween() || worksheet.HasBarSeries())
                {
                    tmpRange = recommededRow + 1;
                }
                else
                {
                    tmpRange = recommededRow;
                    if (tmpRange == 0)
                    {
                        tmpRange = 1;
                    }
                }

                // This is the same two-pass rotation test as above. If the labels fit, the fixed
                // major unit and scale are applied unchanged.
                while (true)
                {
                    if (tmpRange * (cellWidthOrHeight + spaceBetweenCell) < neededValueExtent)
                    {
                        axis.SetMajorUnitScale(axis.GetFixedMajorUnitScale());
                        axis.SetMajorUnit(axis.GetFixedMajorUnit());
                        return;
                    }

                    if (!isAlignBottom || keepRotation || axis.GetTickLabels().GetRotation() != 0)
                    {
                        break;
                    }

                    axis.GetTickLabels().SetRotation(45);
                    cellWidthOrHeight = (float)(maxRect.Height / System.Math.Sin(System.Math.Abs(axis.GetTickLabels().GetRotation()) * System.Math.PI / 180));
                }

                if (isAlignBottom && !keepRotation && axis.GetTickLabels().GetRotation() == 45)
                {
                    axis.GetTickLabels().SetRotation(90);
                    cellWidthOrHeight = maxRect.Height;
                }

                // Unlike the first branch, the footprint is doubled for every rotated label,
                // whatever the chart type.
                if (isAlignBottom && !keepRotation && axis.GetTickLabels().GetRotation() > 0)
                {
                    cellWidthOrHeight *= 2;
                }

                int gap = (int)(neededValueExtent / (cellWidthOrHeight + spaceBetweenCell));
                if (gap == 0)
                {
                    gap = 1;
                }
                int skip = 0;
                if (tmpRange % gap != 0)
                {
                    skip = (tmpRange / gap) + 1;
                }
                else
                {
                    skip = tmpRange / gap;
                }
                // Each day band first defers to the fixed scale when it is greater than the base
                // unit in AxisScale2 order. Otherwise it uses the band's unit, raised to the fixed
                // major unit if that is larger.
                if (axis.GetBaseUnit() == AxisScale2.Days)
                {
                    if (skip <= 2)
                    {
                        if (axis.GetFixedMajorUnitScale() > axis.GetBaseUnit())
                        {
                            axis.SetMajorUnitScale(axis.GetFixedMajorUnitScale());
                            axis.SetMajorUnit(axis.GetFixedMajorUnit());
                            return;
                        }

                        axis.SetMajorUnitScale(axis.GetBaseUnit());
                        axis.SetMajorUnit(skip);
                        if (axis.GetMajorUnit() < axis.GetFixedMajorUnit())
                        {
                            axis.SetMajorUnit(axis.GetFixedMajorUnit());
                        }
                        return;
                    }
                    else if (skip > 2 && skip <= 7)
                    {
                        if (axis.GetFixedMajorUnitScale() > axis.GetBaseUnit())
                        {
                            axis.SetMajorUnitScale(axis.GetFixedMajorUnitScale());
                            axis.SetMajorUnit(axis.GetFixedMajorUnit());
                            return;
                        }

                        axis.SetMajorUnitScale(axis.GetBaseUnit());
                        axis.SetMajorUnit(7);
                        if (axis.GetMajorUnit() < axis.GetFixedMajorUnit())
                        {
                            axis.SetMajorUnit(axis.GetFixedMajorUnit());
                        }
                        return;
                    }
                    else if (skip > 7 && skip <= 14)
                    {
                        if (axis.GetFixedMajorUnitScale() > axis.GetBaseUnit())
                        {
                            axis.SetMajorUnitScale(axis.GetFixedMajorUnitScale());
                            axis.SetMajorUnit(axis.GetFixedMajorUnit());
                            return;
                        }

                        axis.SetMajorUnitScale(axis.GetBaseUnit());
                        axis.SetMajorUnit(14);
                        if (axis.GetMajorUnit() < axis.GetFixedMajorUnit())
                        {
                            axis.SetMajorUnit(axis.GetFixedMajorUnit());
                        }
                        return;
                    }
                    else if (skip > 14 && skip <= 30)
                    {
                        // In the one-month band only a fixed Years scale overrides the result. The
                        // fixed unit raises the 1-month unit only when the fixed scale is also
                        // months.
                        if (axis.GetFixedMajorUnitScale() == AxisScale2.Years)
                        {
                            axis.SetMajorUnitScale(axis.GetFixedMajorUnitScale());
                            axis.SetMajorUnit(axis.GetFixedMajorUnit());
                            return;
                        }

                        axis.SetMajorUnitScale(AxisScale2.Months);
                        axis.SetMajorUnit(1);
                        if (axis.GetMajorUnit() < axis.GetFixedMajorUnit() && axis.GetFixedMajorUnitScale() == AxisScale2.Months)
                        {
                            axis.SetMajorUnit(axis.GetFixedMajorUnit());
                        }
                        return;
                    }
                    else if (skip > 30 && skip <= 360)
                    {
                        // Same rule as the one-month band. Example: skip 75 gives 75 / 30 + 1 = 3
                        // months.
                        if (axis.GetFixedMajorUnitScale() == AxisScale2.Years)
                        {
                            axis.SetMajorUnitScale(axis.GetFixedMajorUnitScale());
                            axis.SetMajorUnit(axis.GetFixedMajorUnit());
                            return;
                        }

                        axis.SetMajorUnitScale(AxisScale2.Months);
                        axis.SetMajorUnit((skip % 30 == 0) ? skip / 30 : skip / 30 + 1);
                        if (axis.GetMajorUnit() < axis.GetFixedMajorUnit() && axis.GetFixedMajorUnitScale() == AxisScale2.Months)
                        {
                            axis.SetMajorUnit(axis.GetFixedMajorUnit());
                        }
                        return;
                    }
                    else
                    {
                        // Beyond 360 days the unit becomes years, rounded up. The fixed unit acts
                        // as a floor only when the fixed scale is years.
                        axis.SetMajorUnit((skip % 360 == 0) ? skip / 360 : skip / 360 + 1);
                        axis.SetMajorUnitScale(AxisScale2.Years);
                        if (axis.GetMajorUnit() < axis.GetFixedMajorUnit() && axis.GetFixedMajorUnitScale() == AxisScale2.Years)
                        {
                            axis.SetMajorUnit(axis.GetFixedMajorUnit());
                        }
                        return;
                    }
                }
                else if (axis.GetBaseUnit() == AxisScale2.Months)
                {
                    // Below 12 months, a fixed scale other than months makes the fixed unit apply
                    // on a years scale. Otherwise the larger of skip and the fixed unit is used,
                    // on a months scale.
                    if (skip < 12)
                    {
                        if (axis.GetFixedMajorUnitScale() != AxisScale2.Months)
                        {
                            axis.SetMajorUnit(axis.GetFixedMajorUnit());
                            axis.SetMajorUnitScale(AxisScale2.Years);
                            return;
                        }

                        if (axis.GetFixedMajorUnit() <= skip)
                        {
                            axis.SetMajorUnit(skip);
                        }
                        else
                        {
                            axis.SetMajorUnit(axis.GetFixedMajorUnit());
                        }
                        axis.SetMajorUnitScale(AxisScale2.Months);
                        return;
                    }
                    else
                    {
                        // skip is converted to whole years, rounded up. With a fixed months scale,
                        // those years are used directly and the fixed unit is ignored.
                        skip = (skip % 12 == 0) ? skip / 12 : skip / 12 + 1;
                        if (axis.GetFixedMajorUnitScale() == AxisScale2.Months)
                        {
                            axis.SetMajorUnit(skip);
                            axis.SetMajorUnitScale(AxisScale2.Years);
                            return;
                        }

                        if (axis.GetFixedMajorUnit() <= skip)
                        {
                            axis.SetMajorUnit(skip);
                        }
                        else
                        {
                            axis.SetMajorUnit(axis.GetFixedMajorUnit());
                        }
                        axis.SetMajorUnitScale(AxisScale2.Years);
                        return;
                    }
                }
                else
                {
                    // Other base units take the larger of skip and the fixed major unit, on a
                    // years scale.
                    if (axis.GetFixedMajorUnit() <= skip)
                    {
                        axis.SetMajorUnit(skip);
                    }
                    else
                    {
                        axis.SetMajorUnit(axis.GetFixedMajorUnit());
                    }
                    axis.SetMajorUnitScale(AxisScale2.Years);
                    return;
                }
            }

            // Reached only when the base unit is not automatic. If the major unit is automatic,
            // the minor unit and scale are derived from the current major values by the same
            // halving rule.
            if (axis.IsMajorUnitAuto())
            {
                axis.SetMinorUnit(((int)(axis.GetMajorUnit() / 2) == 0) ? 1 : (int)(axis.GetMajorUnit() / 2));
                axis.SetMinorUnitScale(axis.GetMajorUnitScale());
            }

            // Rotation is adjusted only for bottom-aligned labels whose rotation is not locked.
            if (!isAlignBottom || keepRotation)
            {
                return;
            }

            // The label count here comes from the axis's current major scale and unit, rather than
            // from the fixed ones.
            int needRow = ShapeGeometry2.CeilingToInt((float)(LabelLayout2.CountDateIntervals(axis.GetMajorUnitScale(), from, to, axis.GetChart().IsDate1904()) / axis.GetMajorUnit()));
            if (axis.IsCrossBetween() || worksheet.HasBarSeries())
            {
                tmpRange = needRow + 1;
            }
            else
            {
                tmpRange = needRow;
                if (tmpRange == 0)
                {
                    tmpRange = 1;
                }
            }

            // This loop ends after at most two passes. While labels overflow, 0° becomes 45° and
            // the footprint is recomputed. At 45° the labels go to 90° and the method returns, and
            // any other angle returns unchanged.
            while (tmpRange * (cellWidthOrHeight + spaceBetweenCell) > neededValueExtent)
            {
                if (axis.GetTickLabels().GetRotation() == 0)
                {
                    axis.GetTickLabels().SetRotation(45);
                    cellWidthOrHeight = (float)(maxRect.Height / System.Math.Sin(System.Math.Abs(axis.GetTickLabels().GetRotation()) * System.Math.PI / 180));
                }
                else
                {
                    if (axis.GetTickLabels().GetRotation() == 45)
                    {
                        axis.GetTickLabels().SetRotation(90);
                    }
                    return;
                }
            }
        }
    }
