internal partial class AxisScaleCalculator
{
    /// <summary>
    /// Fills ticks, which is cleared first, with tick values rounded to the step's decimal places,
    /// and always leaves them in descending order. Mode 1 walks down from maximum. Mode 2 walks up
    /// from minimum and then reverses. Any other mode builds outward from zero in both directions.
    /// When a limit is automatic, the end tick is then adjusted, and at most one tick is trimmed
    /// from each end.
    /// </summary>
    private static void LayoutAxisSegments(LayoutNode node, int mode, double step, double minimum, double maximum,
      System.Collections.ArrayList ticks, double dataMax, double dataMin, bool autoMaximum, bool autoMinimum, bool forceTrim)
    {
        ChartSeries series = node.GetSeries();
        IsNumericStart(node.GetSeries());
        System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);

        ticks.Clear();
        if (mode == 1)
        {
            double value = maximum;
            int digits = MathHelper3.GetDecimalPlaces(step);

            // Runs one tick past minimum. For example, maximum 10, minimum 0 and step 3 give 10,
            // 7, 4, 1 and -2, since 0 - (-2) = 2 < 3; the walk stops at -5.
            while (value >= minimum || minimum - value < step)
            {
                // Rounding each value before it is stored keeps floating-point drift from building
                // up over repeated subtractions.
                value = MathHelper3.Round(value, digits);
                // With a fixed minimum, a tick below the node's own minimum is replaced by that
                // minimum rather than dropped.
                if (!autoMinimum && value < node.GetMinimum())
                    ticks.Add(node.GetMinimum());
                else
                    ticks.Add(value);
                value -= step;
            }

            if (autoMinimum)
            {
                // This sentinel only matters when the loop added nothing, for example when maximum
                // lies more than a step below minimum.
                double last = 2147483647.0;
                if (ticks.Count > 0)
                    last = (double) ticks[ticks.Count - 1];

                // When the data minimum sits more than a step above the last tick, that tick is
                // moved up one step. It is then dropped if the data covers no more than the 0.952
                // fraction of the span from maximum down to it. A zero tick is never dropped here.
                if (dataMin - last > step && last != 0.0)
                {
                    last += step;
                    if ((dataMin - maximum) / (last - maximum) <= 0.9523809523809523)
                        ticks.RemoveAt(ticks.Count - 1);
                }
                else if ((dataMin - maximum) / (last - maximum) > 0.9523809523809523 && last != 0.0)
                {
                    value = MathHelper3.Round(last - step, digits);
                    ticks.Add(value);
                }
            }
        }
        else if (mode == 2)
        {
            double value = minimum;
            int digits = MathHelper3.GetDecimalPlaces(step);

            // This mirrors mode 1 upward, so one tick at or beyond maximum is included.
            while (value <= maximum || value < maximum + step)
            {
                value = MathHelper3.Round(value, digits);
                if (!autoMaximum && value > node.GetMaximum())
                    ticks.Add(node.GetMaximum());
                else
                    ticks.Add(value);
                value += step;
            }

            if (autoMaximum)
            {
                double last = -2147483648.0;
                if (ticks.Count > 0)
                    last = (double) ticks[ticks.Count - 1];

                if (last - dataMax > step && last != 0.0)
                {
                    last -= step;
                    if ((dataMax - minimum) / (last - minimum) <= 0.9523809523809523)
                        ticks.RemoveAt(ticks.Count - 1);
                }
                else if ((dataMax - minimum) / (last - minimum) > 0.9523809523809523 && last != 0.0)
                {
                    value = MathHelper3.Round(last + step, digits);
                    ticks.Add(value);
                }
            }
            // Reversing here makes mode 2 return the same high-to-low order as mode 1.
            ticks.Reverse();
        }
        else
        {
            // Starting from zero guarantees a zero tick whenever the positive loop runs.
            double value = 0.0;
            int digits = MathHelper3.GetDecimalPlaces(step);

            while (value <= maximum || value - maximum < step)
            {
                value = MathHelper3.Round(value, digits);
                ticks.Add(value);
                value += step;
            }

            if (autoMaximum)
            {
                double top = -2147483648.0;
                if (ticks.Count > 0)
                    top = (double) ticks[ticks.Count - 1];

                // Unlike modes 1 and 2, this check has no zero guard, so a zero end tick can be
                // removed or extended past.
                if (top - dataMax > step)
                {
                    top -= step;
                    if ((dataMax - dataMin) / (top - dataMin) <= 0.9523809523809523)
                        ticks.RemoveAt(ticks.Count - 1);
                }
                else if ((dataMax - dataMin) / (top - dataMin) > 0.9523809523809523)
                {
                    value = MathHelper3.Round(top + step, digits);
                    ticks.Add(value);
                }
            }

            // After the reverse, the positive half runs down to zero. The negative loop then
            // starts one step below zero, so zero is not added twice and the list stays
            // descending.
            ticks.Reverse();
            value = 0.0 - step;

            while (value >= minimum || minimum - value < step)
            {
                value = MathHelper3.Round(value, digits);
                ticks.Add(value);
                value -= step;
            }

            if (autoMinimum)
            {
                double bottom = 2147483647.0;
                if (ticks.Count > 0)
                    bottom = (double) ticks[ticks.Count - 1];

                if (dataMin - bottom > step)
                {
                    bottom += step;
                    if ((dataMin - dataMax) / (bottom - dataMax) <= 0.9523809523809523)
                        ticks.RemoveAt(ticks.Count - 1);
                }
                else if ((dataMin - dataMax) / (bottom - dataMax) > 0.9523809523809523)
                {
                    value = MathHelper3.Round(bottom - step, digits);
                    ticks.Add(value);
                }
            }
        }

        // The end trimming below needs at least two ticks.
        if (ticks.Count < 2)
            return;

        // Drops the top tick only when it lies at least a full step above dataMax, is non-zero,
        // and the maximum is automatic. More than three ticks must remain before the removal.
        if (forceTrim || IsNumericStart(series))
        {
            if ((double) ticks[0] >= dataMax + step && (double) ticks[0] != 0.0 && autoMaximum && ticks.Count > 3)
                ticks.RemoveAt(0);
        }

        if (forceTrim || IsNumericStart(series))
        {
            // This is the same rule for the bottom tick against dataMin and an automatic minimum.
            if ((double) ticks[ticks.Count - 1] <= dataMin - step && (double) ticks[ticks.Count - 1] != 0.0 && autoMinimum && ticks.Count > 3)
                ticks.RemoveAt(ticks.Count - 1);
        }
    }

    /// <summary>
    /// Clears labels and sets up a category axis. Terminator kinds on a node that is not extended
    /// go straight to ApplyLayout. Other kinds get their labels from the series values or
    /// categories, or get numbered labels 1..n. The node's limits end as 1 to the item count, with
    /// a major unit of 1.
    /// </summary>
    internal static void LayoutGroups(RenderContext context, LayoutNode node, System.Collections.ArrayList labels, System.Drawing.Rectangle bounds, CellKind4 kind, ItemList items, bool inverted)
    {
        labels.Clear();
        ChartSeries series = node.GetSeries();
        int count = LargestChildCount(items.GetItems());

        if (IsTerminatorKind(kind) && !node.IsExtended)
        {
            node.ResetScale();
            node.ResetLimits();
            double lower;
            double upper;
            bool hasBounds = GetBounds(items.GetItems(), out lower, out upper, node);
            ApplyLayout(context, node, upper, lower, hasBounds, labels, kind, bounds, true, items.Get(0));
            return;
        }

        ItemList secondary = new ItemList(series);
        ItemList primary = new ItemList(series);
        double extent = 0.0;

        // An extended node splits its items. Reference items go to secondary and only set extent,
        // while all other items are laid out as primary.
        if (node.IsExtended)
        {
            foreach (CellItem item in items)
            {
                if (item.GetKind() != CellKind4.Reference)
                    primary.Add(item);
                else
                    secondary.Add(item);
            }

            node.ResetScale();
            node.ResetLimits();
            double lower;
            GetBounds(secondary.GetItems(), out lower, out extent, node);
            // Rounding up makes extent a whole label count. An upper bound of 4.2 yields labels up
            // to 5 in the loop further down.
            extent = System.Math.Ceiling(extent);
        }
        else
        {
            primary = items;
        }

        // This must run before the orientation test, because it can switch the node to Vertical,
        // and then WriteRangeValues takes over.
        ValidateSeriesValues(node);

        if (node.GetOrientation() == Orientation3.Vertical)
        {
            WriteRangeValues(context, node, bounds, kind, primary, inverted);
            return;
        }

        System.Collections.ArrayList values;
        // A non-zero axis type reads values and zero reads categories, which is the same choice
        // ValidateSeriesValues makes.
        if ((int) node.GetAxisType() != 0)
            values = series.GetData().GetValues();
        else
            values = series.GetData().GetCategories();

        if (values.Count > 0)
        {
            // The number of labels is capped by both the data length and count.
            for (int index = 0; index < values.Count && index < count; index++)
                labels.Add(((CellValue3) values[index]).GetValue());

            for (int row = 0; row < primary.Count; row++)
            {
                CellItem item = primary.Get(row);
                // Each item's categories are numbered 1, 2, … by their position.
                for (int column = 0; column < item.GetCategories().Count; column++)
                    item.GetCategories().ItemAt(column).SetNumber(column + 1);
            }
        }
        else if (kind == CellKind4.Composite)
        {
            // For Composite items, the label count comes from the cells of primary's row 0. Each
            // number is also appended to the series list as a new CellValue3.
            for (int number = 1; number <= primary.GetRow(0).GetCells().Count; number++)
            {
                labels.Add(number);
                values.Add(new CellValue3(null, number));
            }
        }
        else
        {
            for (int number = 1; number <= count; number++)
            {
                labels.Add(number);
                values.Add(new CellValue3(null, number));
            }

            if (node.IsExtended)
            {
                // An extended node continues numbering past count up to the rounded extent.
                for (int number = count + 1; number <= extent; number++)
                {
                    labels.Add(number);
                    values.Add(new CellValue3(null, number));
                }
            }

            for (int row = 0; row < primary.Count; row++)
            {
                CellItem item = primary.Get(row);
                for (int column = 0; column < item.GetCategories().Count; column++)
                    item.GetCategories().ItemAt(column).SetNumber(column + 1);
            }
        }

        if (node.IsExtended)
        {
            node.SetMinimum(1.0);
            // The maximum is the larger of count and extent. For example, count 3 with extent 5
            // gives 5.
            node.SetMaximum(count > extent ? count : extent);
        }
        else
        {
            node.SetMinimum(1.0);
            node.SetMaximum(count);
        }

        node.SetMajorUnit(1.0);
        // With a major unit of 1, the minor unit becomes 0.5.
        node.SetMinorUnit(node.GetMajorUnit() / 2.0);
    }

    /// <summary>
    /// Switches a node with no orientation to Vertical. This happens when the series has no
    /// precomputed ranges and the first value's text passes ContainsDelimiter. Every later
    /// non-empty value must also be Boolean, Int32, Double or DateTime.
    /// </summary>
    private static void ValidateSeriesValues(LayoutNode node)
    {
        if (node.GetOrientation() != Orientation3.None)
            return;

        ChartSeries series = node.GetSeries();
        System.Collections.ArrayList values;
        System.Collections.ArrayList[] ranges;

        if ((int) node.GetAxisType() != 0)
        {
            values = series.GetData().GetValues();
            ranges = series.GetData().GetValueRanges();
        }
        else
        {
            values = series.GetData().GetCategories();
            ranges = series.GetData().GetCategoryRanges();
        }

        // Existing ranges leave the orientation unchanged.
        if (ranges != null)
            return;

        if (values.Count <= 0)
            return;

        CellValue3 first = (CellValue3) values[0];
        if (!first.HasText() || !ContainsDelimiter(first.GetText()))
            return;

        bool allNumeric = true;
        for (int index = 1; index < values.Count; index++)
        {
            CellValue3 item = (CellValue3) values[index];
            // Empty entries are skipped and do not block the switch.
            if (item.IsEmpty())
                continue;

            bool blank = false;
            // A null or "" value ends the scan as non-numeric. Because of this, GetType below is
            // never called on null.
            if (item.GetValue() == null || item.GetValue().Equals(""))
                blank = true;

            if (blank)
            {
                allNumeric = false;
                break;
            }

            bool numeric = false;
            // Any other type code, such as String, Int64 or Decimal, counts as non-numeric.
            switch (System.Type.GetTypeCode(item.GetValue().GetType()))
            {
                case System.TypeCode.Boolean:
                case System.TypeCode.Int32:
                case System.TypeCode.Double:
                case System.TypeCode.DateTime:
                    numeric = true;
                    break;
            }

            if (!numeric)
            {
                allNumeric = false;
                break;
            }
        }

        if (allNumeric)
            node.SetOrientation(Orientation3.Vertical);
    }
}
