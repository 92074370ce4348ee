/*
 * Draws the major and minor grid lines of one chart axis node inside a rectangle. DrawTableBorders
 * works out the axis span and a pixels-per-unit scale, then walks from the lower bound to max,
 * first in major steps and then in minor steps. It passes each offset to DrawGridLine, which turns
 * it into a full-width horizontal or full-height vertical line. Category and depth axes step by
 * whole categories or date intervals when the item doesn't use a numeric scale; other axes use the
 * value range, in log10 terms on log axes.
 */
using System;
using System.Drawing;

internal partial struct LabelRenderer
{
    internal static void DrawTableBorders(RenderContext context, LayoutNode node, Rectangle bounds, bool rotated, CellItem item)
    {
        // With no area there is nothing to draw, and the scale below would be zero.
        if (MathHelper3.IsEmpty(bounds))
        {
            return;
        }
        if (!node.MajorGridLines().IsVisible() && !node.MinorGridLines().IsVisible())
        {
            return;
        }

        bool isCategoryKind = node.Kind() == NodeKind2.Category || node.Kind() == NodeKind2.Depth;
        // An unrotated value axis has rotated false and isCategoryKind false, so horizontal is
        // true: lines run across the width and offsets are measured along the height.
        bool horizontal = rotated == isCategoryKind;
        int length = horizontal ? bounds.Height : bounds.Width;
        bool isDate = node.Orientation() == Orientation3.Date && isCategoryKind;
        bool stepByFactor = !item.UsesNumericScale() && isCategoryKind;

        // On log axes max and majorUnit live in log10 space, e.g. a max of 1000 becomes 3.
        double max = node.IsLogScale() ? MathHelper3.Log10(node.MaxValue()) : node.MaxValue();
        double majorUnit = node.IsLogScale() ? MathHelper3.Log10(node.MajorUnit()) : node.MajorUnit();

        double upper;
        double lower;
        double scale;
        if (stepByFactor)
        {
            upper = (int)node.MaxValue();
            lower = (int)node.MinValue();
            bool betweenTicks = node.Axis().Options().IsBetweenTicks() || node.Axis().IsBetweenCategories();
            int count;
            if (isDate)
            {
                if (betweenTicks)
                {
                    // Between ticks there is one more slot than date differences, and max is
                    // pushed one interval further so the loop reaches the closing line at the far
                    // edge.
                    count = GetDateDifference(node.DateBaseUnit(), (int)upper, (int)lower, node.Axis().Is1904DateSystem()) + 1;
                    max = AddDateInterval(node.DateBaseUnit(), node.MajorUnitScale(), 1, (int)max, node.Axis().Is1904DateSystem());
                }
                else
                {
                    count = GetDateDifference(node.DateBaseUnit(), (int)upper, (int)lower, node.Axis().Is1904DateSystem());
                    if (count == 0)
                    {
                        count = 1;
                    }
                }
            }
            else
            {
                if (betweenTicks)
                {
                    // For categories 1..5 between ticks, count is 5 and max becomes 6, so lines
                    // land at offsets 0 through length in five equal slots.
                    count = (int)upper - (int)lower + 1;
                    max++;
                }
                else
                {
                    // On ticks, categories 1..5 give count 4; a single category gives 0, which is
                    // forced to 1 to keep the division below finite.
                    count = (int)upper - (int)lower;
                    if (count == 0)
                    {
                        count = 1;
                    }
                }
            }
            scale = (double)length / (double)count;
        }
        else
        {
            upper = node.IsLogScale() ? MathHelper3.Log10(node.MaxValue()) : node.MaxValue();
            lower = node.IsLogScale() ? MathHelper3.Log10(node.MinValue()) : node.MinValue();
            // For example, length 200 over a range of 0..100 gives 2 pixels per unit.
            scale = length / (upper - lower);
        }

        // The positive majorUnit check keeps the loop from never advancing.
        if (node.MajorGridLines().IsVisible() && majorUnit > 0d)
        {
            double value = lower;
            while (value <= max)
            {
                double offset = isDate
                    ? scale * GetDateDifference(node.DateBaseUnit(), (int)value, (int)lower, node.Axis().Is1904DateSystem())
                    : scale * (value - lower);
                // Lines exactly at either end are left out when the axis border line is visible,
                // so the border shows instead.
                bool onAxisLine = node.Axis().Border().Line().IsVisible() && (value == lower || value == max);
                if (!onAxisLine)
                {
                    DrawGridLine(context, node, bounds, horizontal, offset, true);
                }

                if (isDate)
                {
                    value = AddDateInterval(node.DateBaseUnit(), node.MajorUnitScale(), (int)majorUnit, (int)value, node.Axis().Is1904DateSystem());
                }
                else if (stepByFactor)
                {
                    value += majorUnit * node.UnitFactor();
                }
                else
                {
                    value = MathHelper3.AddPrecise(value, majorUnit);
                }
            }
        }

        if (node.IsLogScale())
        {
            double logBase = node.MinorUnit();
            int exponent = MathHelper3.RoundToInt(logBase);
            // Inside this branch the axis is always logarithmic, so decadeStep is the log10 of the
            // minor unit.
            double decadeStep = node.IsLogScale() ? MathHelper3.Log10(logBase) : logBase;
            if (!node.MinorGridLines().IsVisible() || !(logBase > 0d) || !(decadeStep > 0d))
            {
                return;
            }
            // The loop runs to max plus one step so positions inside the last partial step are
            // still tried.
            for (double decade = lower; decade <= max + decadeStep; decade = MathHelper3.AddPrecise(decade, decadeStep))
            {
                for (int k = 1; k <= 10; k++)
                {
                    double position = Math.Pow((double)k, (double)exponent) * Math.Pow(10d, decade);
                    position = MathHelper3.Log10(position);
                    // The k equals 1 position is drawn only in the first step, and positions
                    // beyond max are dropped.
                    if ((k != 1 || decade == lower) && position <= max)
                    {
                        DrawGridLine(context, node, bounds, horizontal, scale * (position - lower), false);
                    }
                }
            }
            return;
        }

        double minorUnit = node.MinorUnit();
        if (!node.MinorGridLines().IsVisible() || !(minorUnit > 0d))
        {
            return;
        }

        int majorSpan = 0;
        if (isDate)
        {
            // majorSpan counts the date base units in one major interval from lower, so minor
            // lines on major positions can be found by modulo.
            int firstMajor = AddDateInterval(node.DateBaseUnit(), node.MajorUnitScale(), (int)majorUnit, (int)lower, node.Axis().Is1904DateSystem());
            majorSpan = GetDateDifference(node.DateBaseUnit(), firstMajor, (int)lower, node.Axis().Is1904DateSystem());
        }

        double current = lower;
        while (current <= max)
        {
            bool onMajorLine = false;
            double offset;
            if (isDate)
            {
                int elapsed = GetDateDifference(node.DateBaseUnit(), (int)current, (int)lower, node.Axis().Is1904DateSystem());
                offset = scale * elapsed;
                // The non-zero check avoids a modulo by zero when a major interval adds no base
                // units.
                if (majorSpan != 0 && elapsed % majorSpan == 0 && node.MajorGridLines().IsVisible())
                {
                    onMajorLine = true;
                }
            }
            else
            {
                offset = scale * (current - lower);
                // When majorUnit is zero the floating modulo yields NaN, which never equals zero,
                // so no minor line is treated as major.
                if (MathHelper3.SubtractPrecise(current, lower) % majorUnit == 0d && node.MajorGridLines().IsVisible())
                {
                    onMajorLine = true;
                }
            }

            // Ends are skipped for a visible axis border, and major positions are skipped so major
            // lines aren't overdrawn.
            bool onAxisLine = node.Axis().Border().Line().IsVisible() && (current == lower || current == max);
            if (!onAxisLine && !onMajorLine)
            {
                DrawGridLine(context, node, bounds, horizontal, offset, false);
            }

            if (isDate)
            {
                current = AddDateInterval(node.DateBaseUnit(), node.MinorUnitScale(), (int)minorUnit, (int)current, node.Axis().Is1904DateSystem());
            }
            else if (stepByFactor)
            {
                current += minorUnit * node.UnitFactor();
            }
            else
            {
                current = MathHelper3.AddPrecise(current, minorUnit);
            }
        }
    }

    private static void DrawGridLine(RenderContext context, LayoutNode node, Rectangle bounds, bool horizontal, double offset, bool major)
    {
        if (horizontal)
        {
            // Offsets count up from the bottom, or down from the top when reversed: with Y 10 and
            // height 100, offset 25 gives y 85, or 35 reversed.
            float y = node.IsReversed() ? (float)(bounds.Y + offset) : (float)(bounds.Bottom - offset);
            LineRenderer.DrawLine(context, bounds.X, y, bounds.Right, y, major ? node.MajorGridLines() : node.MinorGridLines());
        }
        else
        {
            // Offsets count from the left edge, or from the right edge when the axis is reversed.
            float x = node.IsReversed() ? (float)(bounds.Right - offset) : (float)(bounds.X + offset);
            LineRenderer.DrawLine(context, x, bounds.Y, x, bounds.Bottom, major ? node.MajorGridLines() : node.MinorGridLines());
        }
    }
}
