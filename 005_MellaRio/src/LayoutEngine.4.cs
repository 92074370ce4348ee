internal partial struct LayoutEngine {
    /// <summary>
    /// Splits the plot area's series into primary (axis group 1) and secondary (any other group).
    /// It normalizes every series' kind and moves primary series whose kind differs from the first
    /// primary series onto group 2 when allowed. It returns an empty string when the final
    /// secondary series all share one kind; otherwise it returns the result of
    /// RecordTableEnumerator.b. The method changes series kinds, axis groups and secondary axis
    /// visibility as side effects.
    /// </summary>
    internal static string WriteSheetRows(PlotArea2 plotArea) {
        SeriesCollection2 allSeries = plotArea.GetSeries();
        SeriesCollection2 primarySeries = new SeriesCollection2(plotArea);
        SeriesCollection2 secondarySeries = new SeriesCollection2(plotArea);
        foreach (Series2 series in allSeries) {
            // Only group 1 counts as primary; every other AxisKind value, not only 2, goes to
            // secondarySeries.
            if (series.GetAxisGroup() == (AxisKind)1) {
                primarySeries.Add(series);
            } else {
                secondarySeries.Add(series);
            }
        }
        // This check comes before NormalizeKinds, so an area with no primary series returns
        // without any kinds being reset.
        if (primarySeries.Count == 0) {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
        }
        // Runs over all series before any GetKind comparison below, so those comparisons see
        // normalized kinds rather than whatever kind was set earlier.
        NormalizeKinds(allSeries);
        Series2 first = primarySeries.GetItem(0);
        // Captured once, so series moved inside the loop do not change the test. Example: primary
        // kinds [14, 15, 16] with no secondary series. Both 15 and 16 differ from 14 and are
        // moved, because secondaryCount stays 0. The check at the end then finds 16 differs from
        // 15 and returns the RecordTableEnumerator.b result.
        int secondaryCount = secondarySeries.Count;
        for (int i = 1; i < primarySeries.Count; i++) {
            Series2 current = primarySeries.GetItem(i);
            if (current.GetKind() == first.GetKind()) {
                continue;
            }
            // If secondary series existed at the start, a mismatching primary series moves only
            // when its kind equals the first secondary series' kind; otherwise it keeps its
            // primary group.
            bool move = secondaryCount == 0 || current.GetKind() == secondarySeries.GetItem(0).GetKind();
            if (move) {
                current.SetAxisGroup((AxisKind)2);
                secondarySeries.Add(current);
            }
        }
        // Replaced by the first secondary series whenever there is one.
        Series2 reference = new Series2(plotArea, null, (TokenKind)14);
        if (secondarySeries.Count > 0) {
            reference = secondarySeries.GetItem(0);
        } else {
            // With no secondary series, both secondary axes are hidden and their titles cleared.
            plotArea.GetSecondaryCategoryAxis().SetVisible(false);
            plotArea.GetSecondaryCategoryAxis().GetTitle().SetText("");
            plotArea.GetSecondaryValueAxis().SetVisible(false);
            plotArea.GetSecondaryValueAxis().GetTitle().SetText("");
        }
        // Starts at 1 because reference is item 0; every later secondary series must match its
        // kind.
        for (int r = 1; r < secondarySeries.Count; r++) {
            Series2 other = secondarySeries.GetItem(r);
            if (other.GetKind() != reference.GetKind()) {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
            }
        }
        // An empty result means the secondary group holds a single kind.
        return "";
    }
    /// <summary>
    /// Resets each series' kind to its source kind and then folds related source kinds onto one
    /// value per group. For example, source kind 13 becomes 12, and 47 becomes 44.
    /// </summary>
    private static void NormalizeKinds(SeriesCollection2 seriesList) {
        foreach (Series2 series in seriesList) {
            // This is the result for any source kind without a case below, so unlisted kinds keep
            // their source value.
            series.SetKind(series.GetSourceKind());
            TokenKind sourceKind = series.GetSourceKind();
            switch (sourceKind) {
                case (TokenKind)6:
                    series.SetKind((TokenKind)6);
                    break;
                case (TokenKind)12:
                case (TokenKind)13:
                    series.SetKind((TokenKind)12);
                    break;
                // Four source kinds, including 0, all collapse to 14.
                case (TokenKind)0:
                case (TokenKind)14:
                case (TokenKind)37:
                case (TokenKind)40:
                    series.SetKind((TokenKind)14);
                    break;
                case (TokenKind)57:
                case (TokenKind)58:
                    series.SetKind((TokenKind)57);
                    break;
                case (TokenKind)20:
                    series.SetKind((TokenKind)20);
                    break;
                case (TokenKind)8:
                    series.SetKind((TokenKind)8);
                    break;
                case (TokenKind)44:
                case (TokenKind)45:
                case (TokenKind)46:
                case (TokenKind)47:
                case (TokenKind)49:
                    series.SetKind((TokenKind)44);
                    break;
                case (TokenKind)19:
                    series.SetKind((TokenKind)19);
                    break;
                case (TokenKind)1:
                case (TokenKind)15:
                case (TokenKind)38:
                case (TokenKind)41:
                    series.SetKind((TokenKind)15);
                    break;
                case (TokenKind)35:
                case (TokenKind)36:
                case (TokenKind)48:
                    series.SetKind((TokenKind)35);
                    break;
                case (TokenKind)2:
                case (TokenKind)16:
                case (TokenKind)39:
                case (TokenKind)42:
                    series.SetKind((TokenKind)16);
                    break;
                case (TokenKind)59:
                    series.SetKind((TokenKind)59);
                    break;
                case (TokenKind)60:
                case (TokenKind)61:
                case (TokenKind)63:
                case (TokenKind)62:
                case (TokenKind)64:
                    series.SetKind((TokenKind)60);
                    break;
                case (TokenKind)7:
                    series.SetKind((TokenKind)7);
                    break;
            }
        }
    }
    /// <summary>
    /// For every series, sets scale kind 2 unless its kind is 60 or 12. Kinds 35 and 44 turn off
    /// the plot area's axes flag and hide the axes of their group. Kinds 57 and 59 turn off the
    /// same flag and reset only their group's category axis settings. Category-axis handling then
    /// follows from the primary category axis' SharedScale flag.
    /// </summary>
    private static void ConfigureAxes(PlotArea2 plotArea, SeriesCollection2 primarySeries, SeriesCollection2 secondarySeries) {
        SeriesCollection2 allSeries = plotArea.GetSeries();
        foreach (Series2 series in allSeries) {
            if (series.GetKind() != (TokenKind)60 && series.GetKind() != (TokenKind)12) {
                series.GetScale().SetKind((ScaleKind)2);
            }
            TokenKind kind = series.GetKind();
            if (kind == (TokenKind)35 || kind == (TokenKind)44) {
                // Flagged series of these two kinds are also marked.
                if (series.IsFlagged()) {
                    series.SetMarked(true);
                }
                plotArea.SetHasAxes(false);
                // Any group other than 1 is handled as secondary, matching the split in
                // WriteSheetRows.
                if (series.GetAxisGroup() != (AxisKind)1) {
                    plotArea.GetSecondaryCategoryAxis().SetVisible(false);
                    plotArea.GetSecondaryCategoryAxis().GetTitle().SetText("");
                    plotArea.GetSecondaryValueAxis().SetVisible(false);
                    plotArea.GetSecondaryValueAxis().GetTitle().SetText("");
                    plotArea.GetSecondaryCategoryAxis().GetMajorTicks().SetMode((AnchorMode)0);
                    plotArea.GetSecondaryCategoryAxis().GetMinorTicks().SetMode((AnchorMode)0);
                    plotArea.GetSecondaryValueAxis().GetMajorTicks().SetMode((AnchorMode)0);
                    plotArea.GetSecondaryValueAxis().GetMinorTicks().SetMode((AnchorMode)0);
                } else {
                    plotArea.GetPrimaryCategoryAxis().SetVisible(false);
                    plotArea.GetPrimaryCategoryAxis().GetTitle().SetText("");
                    plotArea.GetPrimaryValueAxis().SetVisible(false);
                    plotArea.GetPrimaryValueAxis().GetTitle().SetText("");
                    plotArea.GetPrimaryCategoryAxis().GetMajorTicks().SetMode((AnchorMode)0);
                    plotArea.GetPrimaryCategoryAxis().GetMinorTicks().SetMode((AnchorMode)0);
                    plotArea.GetPrimaryValueAxis().GetMajorTicks().SetMode((AnchorMode)0);
                    plotArea.GetPrimaryValueAxis().GetMinorTicks().SetMode((AnchorMode)0);
                }
            } else if (kind == (TokenKind)57 || kind == (TokenKind)59) {
                // Unlike the branch above, the axes stay visible. Only the category scale kind,
                // both titles and the category tick modes change; value-axis ticks are left as
                // they are.
                plotArea.SetHasAxes(false);
                if (series.GetAxisGroup() != (AxisKind)1) {
                    plotArea.GetSecondaryCategoryAxis().SetScaleKind((ScaleKind2)1);
                    plotArea.GetSecondaryCategoryAxis().GetTitle().SetText("");
                    plotArea.GetSecondaryValueAxis().GetTitle().SetText("");
                    plotArea.GetSecondaryCategoryAxis().GetMajorTicks().SetMode((AnchorMode)0);
                    plotArea.GetSecondaryCategoryAxis().GetMinorTicks().SetMode((AnchorMode)0);
                } else {
                    plotArea.GetPrimaryCategoryAxis().SetScaleKind((ScaleKind2)1);
                    plotArea.GetPrimaryCategoryAxis().GetTitle().SetText("");
                    plotArea.GetPrimaryValueAxis().GetTitle().SetText("");
                    plotArea.GetPrimaryCategoryAxis().GetMajorTicks().SetMode((AnchorMode)0);
                    plotArea.GetPrimaryCategoryAxis().GetMinorTicks().SetMode((AnchorMode)0);
                }
            }
        }
        // With a shared scale, the category axis settings are computed from every series at once.
        // Its CrossBetween and category mode are then copied to the secondary category axis.
        if (plotArea.GetPrimaryCategoryAxis().SharedScale) {
            UpdateAxisForSeries(allSeries, plotArea.GetPrimaryCategoryAxis());
            plotArea.GetSecondaryCategoryAxis().CrossBetween = plotArea.GetPrimaryCategoryAxis().CrossBetween;
            plotArea.GetSecondaryCategoryAxis().SetCategoryMode(plotArea.GetPrimaryCategoryAxis().GetCategoryMode());
            return;
        } else {
            UpdateAxisForSeries(primarySeries, plotArea.GetPrimaryCategoryAxis());
            UpdateAxisForSeries(secondarySeries, plotArea.GetSecondaryCategoryAxis());
        }
    }
    /// <summary>
    /// Sets flags for whether the list holds kind-60 series, series of other kinds, or both.
    /// Example: kinds [60, 60] turn category mode off, and [60, 14] set CrossBetween to true. A
    /// list with no kind-60 series, including an empty one, leaves the axis unchanged.
    /// </summary>
    private static void UpdateAxisForSeries(SeriesCollection2 seriesList, Canvas2 axis) {
        bool matchingFound = false;
        bool otherFound = false;
        foreach (Series2 series in seriesList) {
            if (series.GetKind() == (TokenKind)60) {
                matchingFound = true;
                continue;
            }
            otherFound = true;
        }
        if (matchingFound && !otherFound) {
            axis.SetCategoryMode(false);
        }
        if (matchingFound && otherFound) {
            axis.CrossBetween = true;
        }
    }
    /// <summary>
    /// Resizes the line's arrows only when visibility is AnchorMode 1; any other visibility leaves
    /// the arrows as they are. The int size is widened to double for SetSize.
    /// </summary>
    private static void SetArrowSize(LineFormat lineFormat, int size) {
        switch (lineFormat.get_Visibility()) {
            case (AnchorMode)1:
                DisplayState arrows = lineFormat.get_Arrows();
                arrows.SetSize((double)size);
                break;
        }
    }
}
