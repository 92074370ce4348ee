/*
 * Checks and adjusts how a chart's series are split between the primary and secondary axis groups,
 * then sets up the axes to suit the series types. ValidateAxisGroups sorts the series by axis
 * group and calls NormalizeSeriesKinds, which folds related types into one common type. Differing
 * primary series are moved to the secondary group, and the secondary group is checked for a single
 * type. ApplyAxisSettings reads those normalized types to hide markers, axes, titles and tick
 * marks, and UpdateAxisScaleType marks category axes. ApplyArrowWidth is a separate helper that
 * applies a width only to custom-mode arrow styles.
 */
using System;

using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Helper methods for laying out chart axes and their series.
/// </summary>
internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Splits the chart series into primary and secondary axis groups, moves series with a
    /// differing type to the secondary group and checks that each group holds one type.
    /// Returns an empty string when the grouping is valid.
    /// </summary>
    internal static string ValidateAxisGroups(ChartModel chart)
    {
        SeriesCollection2 allSeries = chart.AllSeries();
        SeriesCollection2 primary = new SeriesCollection2(chart);
        SeriesCollection2 secondary = new SeriesCollection2(chart);

        // Any group other than Primary counts as secondary, so every series lands in exactly one
        // of the two collections.
        foreach (DataSeries series in allSeries)
        {
            if (series.GetAxisGroup() == LegendPosition.Primary)
                primary.Add(series);
            else
                secondary.Add(series);
        }

        // With no primary series there is nothing to compare against, so the method returns the
        // helper's result instead of the empty string that means success.
        if (primary.Count == 0)
            return RecordTableEnumerator.b("", 1);

        // Normalization runs after the grouping and before any type comparison, so related types
        // count as equal. It works on the shared series objects, so the primary and secondary
        // collections see the new types too.
        NormalizeSeriesKinds(allSeries);
        DataSeries firstPrimary = primary.GetItem(0);
        // Captured before the loop, so series moved below do not count. With no secondary series
        // at the start, every differing series moves. For primary types A, B, C, both B and C
        // move, and the final check then fails.
        int secondaryCount = secondary.Count;

        // Starts at 1 because index 0 is the reference type. A series that matches neither the
        // first primary nor the first secondary stays in the primary group.
        for (int i = 1; i < primary.Count; i++)
        {
            DataSeries series = primary.GetItem(i);
            if (series.GetKind() == firstPrimary.GetKind())
                continue;

            bool move;
            if (secondaryCount == 0)
                move = true;
            else
                move = series.GetKind() == secondary.GetItem(0).GetKind();

            if (move)
            {
                // The series is switched to the secondary group and also added to the local
                // secondary collection, so the final type check includes it.
                series.SetAxisGroup(LegendPosition.Secondary);
                secondary.Add(series);
            }
        }

        // Its type is only compared when the secondary group has at least two entries. With zero
        // or one entry, the check loop below does not run.
        DataSeries firstSecondary = new DataSeries(chart, null, TokenKind.Kind14);
        if (secondary.Count <= 0)
        {
            // With no secondary series, both secondary axes are hidden and their titles cleared.
            chart.SecondaryCategoryAxis().SetVisible(false);
            chart.SecondaryCategoryAxis().Title().SetText("");
            chart.SecondaryValueAxis().SetVisible(false);
            chart.SecondaryValueAxis().Title().SetText("");
        }
        else
        {
            firstSecondary = secondary.GetItem(0);
        }

        // Every secondary series must share the type of the first. One mismatch fails the whole
        // validation.
        for (int r = 1; r < secondary.Count; r++)
        {
            if (secondary.GetItem(r).GetKind() != firstSecondary.GetKind())
                return RecordTableEnumerator.b("", 1);
        }
        return "";
    }

    /// <summary>
    /// Resets each series to its original type and maps related types onto one common type.
    /// </summary>
    private static void NormalizeSeriesKinds(SeriesCollection2 seriesList)
    {
        foreach (DataSeries series in seriesList)
        {
            // Resetting to the original type first makes the method repeatable: a type set by an
            // earlier pass is always replaced.
            series.SetKind(series.GetOriginalKind());
            TokenKind kind = series.GetOriginalKind();
            // Each group maps to one of its own members, such as Kind0, Kind37 and Kind40 all
            // becoming Kind14. Types not listed keep their original value, set on the line above.
            switch (kind)
            {
                case TokenKind.Kind0:
                case TokenKind.Kind14:
                case TokenKind.Kind37:
                case TokenKind.Kind40:
                    series.SetKind(TokenKind.Kind14);
                    break;
                case TokenKind.Kind1:
                case TokenKind.Kind15:
                case TokenKind.Kind38:
                case TokenKind.Kind41:
                    series.SetKind(TokenKind.Kind15);
                    break;
                case TokenKind.Kind2:
                case TokenKind.Kind16:
                case TokenKind.Kind39:
                case TokenKind.Kind42:
                    series.SetKind(TokenKind.Kind16);
                    break;
                case TokenKind.Kind6:
                    series.SetKind(TokenKind.Kind6);
                    break;
                case TokenKind.Kind7:
                    series.SetKind(TokenKind.Kind7);
                    break;
                case TokenKind.Kind8:
                    series.SetKind(TokenKind.Kind8);
                    break;
                case TokenKind.Kind12:
                case TokenKind.Kind13:
                    series.SetKind(TokenKind.Kind12);
                    break;
                case TokenKind.Kind19:
                    series.SetKind(TokenKind.Kind19);
                    break;
                case TokenKind.Kind20:
                    series.SetKind(TokenKind.Kind20);
                    break;
                case TokenKind.Kind35:
                case TokenKind.Kind36:
                case TokenKind.Kind48:
                    series.SetKind(TokenKind.Kind35);
                    break;
                case TokenKind.Kind44:
                case TokenKind.Kind45:
                case TokenKind.Kind46:
                case TokenKind.Kind47:
                case TokenKind.Kind49:
                    series.SetKind(TokenKind.Kind44);
                    break;
                case TokenKind.Kind57:
                case TokenKind.Kind58:
                    series.SetKind(TokenKind.Kind57);
                    break;
                case TokenKind.Kind59:
                    series.SetKind(TokenKind.Kind59);
                    break;
                case TokenKind.Kind60:
                case TokenKind.Kind61:
                case TokenKind.Kind62:
                case TokenKind.Kind63:
                case TokenKind.Kind64:
                    series.SetKind(TokenKind.Kind60);
                    break;
            }
        }
    }

    /// <summary>
    /// Adjusts the chart axes to the types of the series they display.
    /// </summary>
    private static void ApplyAxisSettings(ChartModel chart, SeriesCollection2 primarySeries, SeriesCollection2 secondarySeries)
    {
        SeriesCollection2 allSeries = chart.AllSeries();

        foreach (DataSeries series in allSeries)
        {
            // Markers are hidden for every series except types Kind60 and Kind12.
            if (series.GetKind() != TokenKind.Kind60 && series.GetKind() != TokenKind.Kind12)
                series.Marker().SetFlag(FlagKind.Hidden);

            TokenKind kind = series.GetKind();
            // For these types, the whole axis pair of the series' group is hidden: visibility off,
            // titles cleared and all tick marks removed. Varied colors are only switched on when
            // the series has custom colors.
            if (kind == TokenKind.Kind35 || kind == TokenKind.Kind44)
            {
                if (series.HasCustomColors())
                    series.SetVaryColors(true);

                chart.SetShowAxes(false);
                if (series.GetAxisGroup() == LegendPosition.Primary)
                {
                    chart.PrimaryCategoryAxis().SetVisible(false);
                    chart.PrimaryCategoryAxis().Title().SetText("");
                    chart.PrimaryValueAxis().SetVisible(false);
                    chart.PrimaryValueAxis().Title().SetText("");
                    chart.PrimaryCategoryAxis().MajorTickMark().SetValue(AlignmentKind2.None);
                    chart.PrimaryCategoryAxis().MinorTickMark().SetValue(AlignmentKind2.None);
                    chart.PrimaryValueAxis().MajorTickMark().SetValue(AlignmentKind2.None);
                    chart.PrimaryValueAxis().MinorTickMark().SetValue(AlignmentKind2.None);
                }
                else
                {
                    chart.SecondaryCategoryAxis().SetVisible(false);
                    chart.SecondaryCategoryAxis().Title().SetText("");
                    chart.SecondaryValueAxis().SetVisible(false);
                    chart.SecondaryValueAxis().Title().SetText("");
                    chart.SecondaryCategoryAxis().MajorTickMark().SetValue(AlignmentKind2.None);
                    chart.SecondaryCategoryAxis().MinorTickMark().SetValue(AlignmentKind2.None);
                    chart.SecondaryValueAxis().MajorTickMark().SetValue(AlignmentKind2.None);
                    chart.SecondaryValueAxis().MinorTickMark().SetValue(AlignmentKind2.None);
                }
            }
            else if (kind == TokenKind.Kind57 || kind == TokenKind.Kind59)
            {
                // Unlike the branch above, the axes stay visible. Only category labels, both
                // titles and the category tick marks are removed, and the value axis tick marks
                // are left as they are.
                chart.SetShowAxes(false);
                if (series.GetAxisGroup() == LegendPosition.Primary)
                {
                    chart.PrimaryCategoryAxis().SetLabelPosition(LabelPosition2.None);
                    chart.PrimaryCategoryAxis().Title().SetText("");
                    chart.PrimaryValueAxis().Title().SetText("");
                    chart.PrimaryCategoryAxis().MajorTickMark().SetValue(AlignmentKind2.None);
                    chart.PrimaryCategoryAxis().MinorTickMark().SetValue(AlignmentKind2.None);
                }
                else
                {
                    chart.SecondaryCategoryAxis().SetLabelPosition(LabelPosition2.None);
                    chart.SecondaryCategoryAxis().Title().SetText("");
                    chart.SecondaryValueAxis().Title().SetText("");
                    chart.SecondaryCategoryAxis().MajorTickMark().SetValue(AlignmentKind2.None);
                    chart.SecondaryCategoryAxis().MinorTickMark().SetValue(AlignmentKind2.None);
                }
            }
        }

        // When the primary category axis is combined, the type check runs over all series at once.
        // The secondary category axis then copies its mixed and category flags, so the two never
        // disagree.
        if (chart.PrimaryCategoryAxis().IsCombined)
        {
            UpdateAxisScaleType(allSeries, chart.PrimaryCategoryAxis());
            chart.SecondaryCategoryAxis().HasMixedSeries = chart.PrimaryCategoryAxis().HasMixedSeries;
            chart.SecondaryCategoryAxis().SetIsCategoryAxis(chart.PrimaryCategoryAxis().IsCategoryAxis());
            return;
        }

        // Otherwise each category axis is judged only by the series of its own group.
        UpdateAxisScaleType(primarySeries, chart.PrimaryCategoryAxis());
        UpdateAxisScaleType(secondarySeries, chart.SecondaryCategoryAxis());
    }

    /// <summary>
    /// Marks the axis as a value axis when all its series share the special type,
    /// or as mixed when that type is combined with others.
    /// </summary>
    private static void UpdateAxisScaleType(SeriesCollection2 seriesList, AxisScale axis)
    {
        bool hasKind60 = false;
        bool hasOther = false;

        // An empty list sets neither flag, so the axis is left unchanged.
        foreach (DataSeries series in seriesList)
        {
            if (series.GetKind() != TokenKind.Kind60)
                hasOther = true;
            else
                hasKind60 = true;
        }

        // This only ever clears the category flag and sets the mixed flag; it never reverses them.
        // Example: kinds {Kind60, Kind60} make a non-category axis, while {Kind60, Kind14} mark
        // the axis as mixed and leave the category flag unchanged.
        if (hasKind60 && !hasOther)
            axis.SetIsCategoryAxis(false);

        if (hasKind60 && hasOther)
            axis.HasMixedSeries = true;
    }

    /// <summary>
    /// Applies the given width to the arrow settings of a line style in custom mode.
    /// </summary>
    private static void ApplyArrowWidth(ArrowLineStyle style, int width)
    {
        // Styles in any other mode are left untouched.
        if (style.Mode() != AlignmentKind2.Custom)
            return;

        StyleBlock settings = style.ArrowSettings();
        // The integer width is widened to double for the style block.
        settings.SetWidth((double)width);
    }
}
