/*
 * Paints two kinds of chart axis: a vertical date axis (PaintRows) and a horizontal value axis
 * (PaintRowsWithHeader). Both read tick values, label sizes, scale and orientation from the
 * CellContext2 and map each value linearly into the given bounds. Both draw the axis line first,
 * choose label placement from LabelPosition (1, 2 or 3), then place text and tick marks for each
 * value. The value axis sends each label through DrawAxisValue, and it moves the display-unit
 * label before drawing that label last.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellTextRenderer {
    /// <summary>
    /// Vertical date axis: each tick value is a date serial, and GetDateDifference in base units
    /// turns it into a pixel offset from the bottom edge, or from the top edge when reversed. Major
    /// ticks come from the Values loop; a second loop walks minor-unit steps from the minimum.
    /// </summary>
    private static void PaintRows(RenderContext context, CellContext2 cell, bool opposite, float axisX, Rectangle bounds) {
        ArrayList values = cell.Values;
        ChartArea area = cell.GetChartArea();
        cell.GetLineRenderer().DrawLine(axisX, bounds.Y, axisX, bounds.Bottom);
        float labelX = 0f;
        // LabelPosition 1 puts labels left of the plot bounds, 2 puts them right of the bounds, 3
        // puts them beside the axis line (flipped to its right side when opposite), and 0 leaves
        // labelX at 0 with no labels drawn.
        float offset = cell.GetLabelStyle().GetOffset();
        Alignment4 alignment = Alignment4.Right;
        if (cell.LabelPosition == 1) {
            labelX = bounds.X - cell.LabelWidth - offset;
        } else if (cell.LabelPosition == 2) {
            labelX = bounds.Right + offset;
            alignment = Alignment4.Left;
        } else if (cell.LabelPosition == 3) {
            if (opposite) {
                labelX = axisX + offset;
                alignment = Alignment4.Left;
            } else {
                labelX = axisX - offset - cell.LabelWidth;
            }
        }

        LabelStyle style = cell.GetLabelStyle();
        ArrayList items;
        ArrayList[] levels;
        // A nonzero axis group takes its formats from the secondary category labels; otherwise the
        // primary set is used.
        if ((int)cell.GetAxisGroup() != 0) {
            items = area.GetCategoryLabels().GetSecondaryItems();
            levels = area.GetCategoryLabels().GetSecondaryLevels();
        } else {
            items = area.GetCategoryLabels().GetPrimaryItems();
            levels = area.GetCategoryLabels().GetPrimaryLevels();
        }

        bool useItemFormats = false;
        if (style.IsLinkedToSource() && items.Count > 0) {
            useItemFormats = true;
        }
        // Per-item number formats apply when the style is linked to source or multi-level labels
        // exist, but only if there are items to read them from.
        if (levels != null && levels.Length > 0 && items.Count > 0) {
            useItemFormats = true;
        }

        int intervals;
        int maximum = (int)cell.GetMaximum();
        int minimum = (int)cell.GetMinimum();
        DateUnit baseUnit = cell.GetBaseUnit();
        // Category-based or between-categories axes count the end dates too, giving one more slot.
        // For example, with day units, a minimum of 0 and a maximum of 9, the count is 10.
        // Otherwise the count is at least 1, so the division below never uses zero.
        if (area.GetChartGroup().GetIsCategoryBased() || area.GetIsBetweenCategories()) {
            intervals = GetDateDifference(baseUnit, maximum, minimum, cell.GetChartArea().GetIs1904()) + 1;
        } else {
            intervals = GetDateDifference(baseUnit, maximum, minimum, cell.GetChartArea().GetIs1904());
            if (intervals == 0) {
                intervals = 1;
            }
        }

        // Pixels per base unit; with a height of 300 and 10 intervals, step is 30.
        double step = (double)bounds.Height / (double)intervals;
        float spanHeight = 0f;
        float labelY = 0f;
        float tickPosition;
        // Ticks start at the edge holding the minimum: the bottom normally, the top when reversed.
        if (cell.GetIsReversed()) {
            tickPosition = bounds.Y;
        } else {
            tickPosition = bounds.Y + bounds.Height;
        }

        for (int index = 0; index < values.Count; index++) {
            int date = Convert.ToInt32(cell.Values[index]);
            // Distance of this date from the minimum in base units; a date of 3 with a minimum of
            // 0 gives 90 px at a step of 30.
            int offsetUnits = GetDateDifference(baseUnit, date, minimum, cell.GetChartArea().GetIs1904());
            float labelOffset = (float)(step * offsetUnits);
            // Height of one major unit measured from this date, so spans can vary when the unit is
            // months or years.
            spanHeight = (float)(step * GetDateDifference(baseUnit, AddDateInterval(cell.GetBaseUnit(), cell.GetMajorUnitScale(), (int)cell.GetMajorUnit(), date, cell.GetChartArea().GetIs1904()), date, cell.GetChartArea().GetIs1904()));
            // Between-categories layouts centre the label in its slot, adding half a step (90
            // becomes 105).
            if (cell.GetIsCrossBetween() || area.GetIsBetweenCategories()) {
                labelOffset += (float)(step / 2d);
            }

            if (!cell.GetIsReversed()) {
                // The tick moves a full major span before it is tested, so the tick for index i
                // marks the end of that value's span.
                tickPosition -= spanHeight;
                labelY = bounds.Y + bounds.Height - labelOffset;
            } else {
                tickPosition += spanHeight;
                labelY = bounds.Y + labelOffset;
            }
            // Centres the label box vertically on the computed position.
            labelY -= cell.LabelHeight / 2f;

            if (cell.LabelPosition != 0 && index % cell.GetLabelInterval() == 0) {
                string text;
                Color color = style.GetColor();
                if (useItemFormats) {
                    // Items shorter than Values fall back to an empty format and no source link
                    // for the extra indices.
                    string numberFormat = index < items.Count ? ((Item)items[index]).GetNumberFormat() : "";
                    bool sourceLinked = index < items.Count ? ((Item)items[index]).GetIsSourceLinked() : false;
                    text = TextFormatter3.FormatValue(area.GetCulture(), cell.Values[index], numberFormat, sourceLinked);
                    color = TextFormatter3.GetValueColor(cell.Values[index], numberFormat, color);
                } else {
                    text = FormatCellValue(cell, cell.Values[index]);
                    color = TextFormatter3.GetValueColor(cell.Values[index], style.GetNumberFormat(), color);
                }
                RectangleF labelBounds = new RectangleF(labelX, labelY, cell.LabelWidth, cell.LabelHeight);
                DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.GetRotation(), style.GetFont(), color, alignment, Alignment4.Center);
            }

            // Ticks are thinned by the tick interval and skipped once they leave the bounds.
            if (index % cell.GetTickInterval() == 0 && tickPosition >= bounds.Y && tickPosition <= bounds.Y + bounds.Height) {
                LayoutLine(context, cell, opposite, axisX, tickPosition);
            }
        }

        float position;
        if (cell.GetIsReversed()) {
            position = bounds.Y;
        } else {
            position = bounds.Y + bounds.Height;
        }
        int previousDate = minimum;
        // Next major boundary after the minimum; minor steps that land on it are not drawn,
        // because a major tick already marks that spot.
        int majorDate = AddDateInterval(cell.GetBaseUnit(), cell.GetMajorUnitScale(), (int)cell.GetMajorUnit(), minimum, cell.GetChartArea().GetIs1904());
        do {
            bool drawMinor = true;
            int minorDate = AddDateInterval(cell.GetBaseUnit(), cell.GetMinorUnitScale(), (int)cell.GetMinorUnit(), previousDate, cell.GetChartArea().GetIs1904());
            if (minorDate == majorDate) {
                drawMinor = false;
                majorDate = AddDateInterval(cell.GetBaseUnit(), cell.GetMajorUnitScale(), (int)cell.GetMajorUnit(), majorDate, cell.GetChartArea().GetIs1904());
            }
            // Keeps majorDate ahead of the current minor date when minor steps pass over a major
            // boundary.
            if (minorDate >= majorDate) {
                majorDate = AddDateInterval(cell.GetBaseUnit(), cell.GetMajorUnitScale(), (int)cell.GetMajorUnit(), majorDate, cell.GetChartArea().GetIs1904());
            }

            float minorStep = (float)(step * GetDateDifference(baseUnit, minorDate, previousDate, cell.GetChartArea().GetIs1904()));
            // A zero-length minor step would never move the position, so the loop would not end;
            // it stops here instead.
            if (minorStep == 0f) {
                break;
            }
            if (!cell.GetIsReversed()) {
                position -= minorStep;
            } else {
                position += minorStep;
            }

            // DrawLabels is called only for minor positions that are still inside the bounds; the
            // loop ends at the first position outside them.
            if (drawMinor && position >= bounds.Y && position <= bounds.Y + bounds.Height) {
                DrawLabels(context, cell, opposite, axisX, position, bounds);
            }
            previousDate = minorDate;
        } while (position >= bounds.Y && position <= bounds.Y + bounds.Height);
    }

    /// <summary>
    /// Horizontal value axis: only values spaced exactly one major unit from a neighbour get a
    /// label and a border mark. Afterwards the label line and the display-unit label are drawn.
    /// </summary>
    internal static void PaintRowsWithHeader(RenderContext context, CellContext2 cell, bool opposite, float axisY, Rectangle bounds, CellFormat3 format) {
        if (MathHelper.IsEmpty(bounds)) {
            return;
        }

        // The axis line spans the full width at axisY.
        cell.GetLineRenderer().DrawLine(bounds.X, axisY, bounds.Right, axisY);
        ChartArea area = cell.GetChartArea();
        ItemLayout unitLayout = cell.GetDisplayUnitLayout();
        float labelY = 0f;
        float offset = cell.GetLabelStyle().GetOffset();
        // The display-unit label sits just beyond the value labels: below them for 1 (and for 3
        // when not opposite), above them for 2 (and for 3 when opposite).
        if (cell.LabelPosition == 1) {
            labelY = bounds.Bottom + offset;
            unitLayout.GetLabel().Bounds.Y = (int)(labelY + cell.LabelHeight);
        } else if (cell.LabelPosition == 2) {
            labelY = bounds.Y - offset - cell.LabelHeight;
            unitLayout.GetLabel().Bounds.Y = (int)labelY - unitLayout.GetLabel().Bounds.Height;
        } else if (cell.LabelPosition == 3) {
            if (opposite) {
                labelY = axisY - offset - cell.LabelHeight;
                unitLayout.GetLabel().Bounds.Y = (int)labelY - unitLayout.GetLabel().Bounds.Height;
            } else {
                labelY = axisY + offset;
                unitLayout.GetLabel().Bounds.Y = (int)(labelY + cell.LabelHeight);
            }
        }
        // Right-aligns the display-unit label with the right edge of the bounds.
        unitLayout.GetLabel().Bounds.X = bounds.Right - unitLayout.GetLabel().Bounds.Width;

        LabelStyle style = cell.GetLabelStyle();
        // Only the first data point supplies the number format, and only when the style is linked
        // to source.
        DataPoint point = format.GetDataPoints().GetPoint(0);
        string numberFormat = point != null ? point.GetNumberFormat() : null;
        bool sourceLinked = point != null && point.GetIsSourceLinked();
        bool usePointFormat = false;
        if (style.IsLinkedToSource() && point != null) {
            usePointFormat = true;
        }

        ArrayList values = cell.Values;
        // On logarithmic axes the stored values, limits and major unit are all in log space, so
        // spacing and interpolation are linear there; value converts each tick back for its label.
        double maximum = cell.GetIsLogarithmic() ? cell.ToLogScale(cell.GetMaximum()) : cell.GetMaximum();
        double minimum = cell.GetIsLogarithmic() ? cell.ToLogScale(cell.GetMinimum()) : cell.GetMinimum();
        double majorUnit = cell.GetIsLogarithmic() ? cell.ToLogScale(cell.GetMajorUnit()) : cell.GetMajorUnit();

        if (cell.GetIsReversed()) {
            for (int index = values.Count - 1; index >= 0; index--) {
                double position = Convert.ToDouble(values[index]);
                double value = cell.GetIsLogarithmic() ? cell.FromLogScale(position) : position;
                bool isMajor;
                // Indices 0 and 1 compare with the next value, later ones with the previous value,
                // and a lone value counts as major. With values 0, 10, 20, 25 and a major unit of
                // 10, the value 25 differs from 20 by 5 and is skipped. The test uses exact
                // floating equality.
                if (index - 1 <= 0) {
                    isMajor = index + 1 >= values.Count || Math.Abs(MathHelper.Difference(position, Convert.ToDouble(values[index + 1]))) == majorUnit;
                } else {
                    isMajor = Math.Abs(MathHelper.Difference(position, Convert.ToDouble(values[index - 1]))) == majorUnit;
                }
                if (!isMajor) {
                    continue;
                }

                // Reversed axes put the maximum on the left. With a minimum of 0, a maximum of
                // 100, X of 10 and a width of 200, the value 25 lands at 10 + 0.75 × 200 = 160.
                float x = (float)(bounds.X + (maximum - position) / (maximum - minimum) * bounds.Width);
                if (cell.LabelPosition != 0) {
                    DrawAxisValue(context, cell, area, style, usePointFormat, numberFormat, sourceLinked, value, x, labelY);
                }
                RenderBorder(context, cell, opposite, x, axisY, bounds);
            }
        } else {
            for (int index = 0; index < values.Count; index++) {
                double position = Convert.ToDouble(values[index]);
                double value = cell.GetIsLogarithmic() ? cell.FromLogScale(position) : position;
                bool isMajor;
                if (index - 1 <= 0) {
                    isMajor = index + 1 >= values.Count || Math.Abs(MathHelper.Difference(position, Convert.ToDouble(values[index + 1]))) == majorUnit;
                } else {
                    isMajor = Math.Abs(MathHelper.Difference(position, Convert.ToDouble(values[index - 1]))) == majorUnit;
                }
                if (!isMajor) {
                    continue;
                }

                // Here the value 25 lands at 10 + 0.25 × 200 = 60.
                float x = (float)(bounds.X + (position - minimum) / (maximum - minimum) * bounds.Width);
                if (cell.LabelPosition != 0) {
                    DrawAxisValue(context, cell, area, style, usePointFormat, numberFormat, sourceLinked, value, x, labelY);
                }
                RenderBorder(context, cell, opposite, x, axisY, bounds);
            }
        }

        DrawLabelLine(context, cell, opposite, axisY, bounds.X, bounds.Right, bounds);
        // Drawn last, after its bounds were positioned above.
        unitLayout.Draw();
    }

    /// <summary>
    /// Formats one value-axis label and draws it centred on x at labelY, using the data point's
    /// format or the cell's own formatting.
    /// </summary>
    private static void DrawAxisValue(RenderContext context, CellContext2 cell, ChartArea area, LabelStyle style, bool usePointFormat, string numberFormat, bool sourceLinked, double value, float x, float labelY) {
        string text;
        Color color = style.GetColor();
        if (!cell.GetIsLogarithmic()) {
            // Scales the value by the display unit's power of ten; a power of 3 turns 2.5 into
            // 2500 before formatting. Logarithmic axes skip this step.
            value = value * Math.Pow(10d, (int)cell.GetDisplayUnitLayout().GetPowerOfTen());
        }
        if (!usePointFormat) {
            text = FormatCellValue(cell, value);
            // The colour follows the same number format that produced the text, so format-driven
            // colours match the label.
            color = TextFormatter3.GetValueColor(value, style.GetNumberFormat(), color);
        } else {
            text = TextFormatter3.FormatValue(area.GetCulture(), value, numberFormat, sourceLinked);
            color = TextFormatter3.GetValueColor(value, numberFormat, color);
        }
        // The label box is centred horizontally on the tick x.
        RectangleF labelBounds = new RectangleF(x - cell.LabelWidth / 2f, labelY, cell.LabelWidth, cell.LabelHeight);
        DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.GetRotation(), style.GetFont(), color, Alignment4.Center, Alignment4.Center);
    }
}
