internal partial class AxisLayoutEngine
{
    /// <summary>
    /// Splits the source's series by axis kind. Any series whose axis kind is not None2 goes to the
    /// secondary group, and the rest go to the primary group. If the primary group is empty, the
    /// method returns at once, before any series kind is rewritten or any axis is touched.
    /// Otherwise it collapses every series kind to its family, then either hides both secondary
    /// axes or normalizes the secondary group.
    /// </summary>
    internal static string ExtractRecordSummary(SeriesSource source)
    {
        // The key is used only by the decode call on the early-return path.
        int key = 7;
        SerieCollection series = source.GetSeries();
        SerieCollection primary = new SerieCollection(source);
        SerieCollection secondary = new SerieCollection(source);
        // Each series is placed in exactly one of the two groups, chosen by its axis kind alone.
        foreach (ChartSerie serie in series)
        {
            if (serie.GetAxisKind() != AxisKind2.None2)
            {
                secondary.Add(serie);
            }
            else
            {
                primary.Add(serie);
            }
        }

        // Example: with three series that all use a secondary axis, primary stays at zero and the
        // method returns here. Kinds stay unrewritten and the secondary axes keep their current
        // settings.
        if (primary.Count == 0)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", key);
        }

        // Kind rewriting runs over the full collection rather than the groups, so secondary series
        // are also collapsed before Normalize is called on them.
        WriteRecordTypes(series);
        new ChartSerie(source, null, TokenKind.Unspecified);

        // A count cannot be negative, so this branch runs exactly when no series is assigned to a
        // secondary axis. Both secondary axes are then hidden and their titles overwritten with
        // the same fixed text.
        if (secondary.Count <= 0)
        {
            source.GetSecondaryValueAxis().SetVisible(false);
            source.GetSecondaryValueAxis().GetTitle().SetText("ଞଦ෾෾ༀ291");
            source.GetSecondaryCategoryAxis().SetVisible(false);
            source.GetSecondaryCategoryAxis().GetTitle().SetText("ଞଦ෾෾ༀ291");
        }
        else
        {
            // Reached only when at least one series uses a secondary axis.
            secondary.Normalize(0);
        }
        return "";
    }

    /// <summary>
    /// Resets each series' kind from its base kind, then narrows it to the plain member of its
    /// family. Clustered, layered and exploded variants fold into their plain kind, so a base kind
    /// of StackedExploded ends as Stacked and FunnelStacked ends as Funnel. Default2 folds into
    /// FullStacked, and Chart folds into Image2.
    /// </summary>
    private static void WriteRecordTypes(SerieCollection series)
    {
        foreach (ChartSerie serie in series)
        {
            // This assignment is the final result for any base kind the switch does not list,
            // because such kinds match no case and keep their base kind.
            serie.SetKind(serie.GetBaseKind());
            TokenKind kind = serie.GetBaseKind();
            switch (kind)
            {
                case TokenKind.UnspecifiedClustered:
                case TokenKind.Unspecified:
                case TokenKind.UnspecifiedLayered:
                case TokenKind.UnspecifiedExploded:
                    serie.SetKind(TokenKind.Unspecified);
                    break;

                case TokenKind.StackedClustered:
                case TokenKind.Stacked:
                case TokenKind.StackedLayered:
                case TokenKind.StackedExploded:
                    serie.SetKind(TokenKind.Stacked);
                    break;

                case TokenKind.Default2:
                case TokenKind.FullStacked:
                case TokenKind.FullStackedLayered:
                case TokenKind.FullStackedExploded:
                    serie.SetKind(TokenKind.FullStacked);
                    break;

                // Single-member families map to themselves, so their result equals the assignment
                // made before the switch.
                case TokenKind.Scatter:
                    serie.SetKind(TokenKind.Scatter);
                    break;

                case TokenKind.Line:
                    serie.SetKind(TokenKind.Line);
                    break;

                case TokenKind.Area:
                    serie.SetKind(TokenKind.Area);
                    break;

                case TokenKind.Pie:
                    serie.SetKind(TokenKind.Pie);
                    break;

                case TokenKind.Doughnut:
                    serie.SetKind(TokenKind.Doughnut);
                    break;

                case TokenKind.Text2:
                case TokenKind.TextStacked:
                    serie.SetKind(TokenKind.Text2);
                    break;

                case TokenKind.Bubble:
                    serie.SetKind(TokenKind.Bubble);
                    break;

                case TokenKind.Surface:
                    serie.SetKind(TokenKind.Surface);
                    break;

                case TokenKind.Stock:
                    serie.SetKind(TokenKind.Stock);
                    break;

                case TokenKind.Image2:
                case TokenKind.Chart:
                case TokenKind.ImageLayered:
                    serie.SetKind(TokenKind.Image2);
                    break;

                case TokenKind.Automatic2:
                case TokenKind.AutomaticStacked:
                case TokenKind.AutomaticFull:
                case TokenKind.AutomaticLayered:
                case TokenKind.AutomaticExploded:
                    serie.SetKind(TokenKind.Automatic2);
                    break;

                case TokenKind.Funnel:
                case TokenKind.FunnelStacked:
                    serie.SetKind(TokenKind.Funnel);
                    break;

                case TokenKind.Band:
                case TokenKind.BandStacked:
                case TokenKind.BandFull:
                case TokenKind.BandLayered:
                case TokenKind.BandExploded:
                    serie.SetKind(TokenKind.Band);
                    break;
            }
        }
    }

    /// <summary>
    /// Sets layout and axis options for each series by its kind, then settles auto-cross and
    /// reversal for each value axis. Band and Text2 series keep their alignment, while every other
    /// series is reset to Alignment2.Default. A series affects the secondary axes when its axis
    /// kind is not None2 and the primary axes otherwise, matching the grouping used in
    /// ExtractRecordSummary.
    /// </summary>
    private static void DistributeCells(SeriesSource source, SerieCollection primary, SerieCollection secondary)
    {
        SerieCollection series = source.GetSeries();
        foreach (ChartSerie serie in series)
        {
            if (serie.GetKind() != TokenKind.Band && serie.GetKind() != TokenKind.Text2)
            {
                serie.GetLayout().SetAlignment(Alignment2.Default);
            }

            TokenKind kind = serie.GetKind();
            switch (kind)
            {
                // Text2 series turn off automatic crossing only on the value axis of their own
                // side.
                case TokenKind.Text2:
                    if (serie.GetAxisKind() != AxisKind2.None2)
                    {
                        source.GetSecondaryValueAxis().SetAutoCross(false);
                    }
                    else
                    {
                        source.GetPrimaryValueAxis().SetAutoCross(false);
                    }
                    break;

                // Image2 and Automatic2 series hide both the value and category axes on their
                // side, overwrite both titles and clear all four grid line colors. Vary-colors is
                // turned off for the whole source, so a single such series affects every series. A
                // series with a custom format is first marked as applied.
                case TokenKind.Image2:
                case TokenKind.Automatic2:
                    if (serie.HasCustomFormat())
                    {
                        serie.SetFormatApplied(true);
                    }
                    source.SetVaryColors(false);
                    if (serie.GetAxisKind() != AxisKind2.None2)
                    {
                        source.GetSecondaryValueAxis().SetVisible(false);
                        source.GetSecondaryValueAxis().GetTitle().SetText("ଞଦ෾෾ༀ291");
                        source.GetSecondaryCategoryAxis().SetVisible(false);
                        source.GetSecondaryCategoryAxis().GetTitle().SetText("ଞଦ෾෾ༀ291");
                        source.GetSecondaryValueAxis().GetMajorGridLines().SetColor(ColorPreset.None);
                        source.GetSecondaryValueAxis().GetMinorGridLines().SetColor(ColorPreset.None);
                        source.GetSecondaryCategoryAxis().GetMajorGridLines().SetColor(ColorPreset.None);
                        source.GetSecondaryCategoryAxis().GetMinorGridLines().SetColor(ColorPreset.None);
                    }
                    else
                    {
                        source.GetPrimaryValueAxis().SetVisible(false);
                        source.GetPrimaryValueAxis().GetTitle().SetText("ଞଦ෾෾ༀ291");
                        source.GetPrimaryCategoryAxis().SetVisible(false);
                        source.GetPrimaryCategoryAxis().GetTitle().SetText("ଞଦ෾෾ༀ291");
                        source.GetPrimaryValueAxis().GetMajorGridLines().SetColor(ColorPreset.None);
                        source.GetPrimaryValueAxis().GetMinorGridLines().SetColor(ColorPreset.None);
                        source.GetPrimaryCategoryAxis().GetMajorGridLines().SetColor(ColorPreset.None);
                        source.GetPrimaryCategoryAxis().GetMinorGridLines().SetColor(ColorPreset.None);
                    }
                    break;

                // Funnel and Stock series set the value axis mode to Shown instead of hiding it,
                // and they overwrite both titles. They clear only the value axis grid lines and
                // leave the category grid lines as they are.
                case TokenKind.Funnel:
                case TokenKind.Stock:
                    source.SetVaryColors(false);
                    if (serie.GetAxisKind() != AxisKind2.None2)
                    {
                        source.GetSecondaryValueAxis().SetMode(StorageMode.Shown);
                        source.GetSecondaryValueAxis().GetTitle().SetText("ଞଦ෾෾ༀ291");
                        source.GetSecondaryCategoryAxis().GetTitle().SetText("ଞଦ෾෾ༀ291");
                        source.GetSecondaryValueAxis().GetMajorGridLines().SetColor(ColorPreset.None);
                        source.GetSecondaryValueAxis().GetMinorGridLines().SetColor(ColorPreset.None);
                    }
                    else
                    {
                        source.GetPrimaryValueAxis().SetMode(StorageMode.Shown);
                        source.GetPrimaryValueAxis().GetTitle().SetText("ଞଦ෾෾ༀ291");
                        source.GetPrimaryCategoryAxis().GetTitle().SetText("ଞଦ෾෾ༀ291");
                        source.GetPrimaryValueAxis().GetMajorGridLines().SetColor(ColorPreset.None);
                        source.GetPrimaryValueAxis().GetMinorGridLines().SetColor(ColorPreset.None);
                    }
                    break;
            }
        }

        // When the primary value axis is shared, all series are judged together against it, and
        // the secondary value axis copies its reversal and auto-cross settings. The copy runs
        // after ApplyCellStyle, so it picks up any change that call made. The per-group pass below
        // is skipped.
        if (source.GetPrimaryValueAxis().IsShared)
        {
            ApplyCellStyle(series, source.GetPrimaryValueAxis());
            source.GetSecondaryValueAxis().IsReversed = source.GetPrimaryValueAxis().IsReversed;
            source.GetSecondaryValueAxis().SetAutoCross(source.GetPrimaryValueAxis().GetAutoCross());
            return;
        }

        // Otherwise each group is judged against its own value axis. For example, a primary group
        // holding only Band series turns off auto-cross on the primary axis, while the secondary
        // axis depends only on the secondary group.
        ApplyCellStyle(primary, source.GetPrimaryValueAxis());
        ApplyCellStyle(secondary, source.GetSecondaryValueAxis());
    }

    /// <summary>
    /// Scans the group once, recording whether it holds Band series and whether it holds any other
    /// kind. Only groups that contain Band change the axis. Band alone disables auto-cross, and
    /// Band mixed with other kinds reverses the axis. An empty group or one without Band leaves the
    /// axis unchanged, and nothing is ever reset to false here.
    /// </summary>
    private static void ApplyCellStyle(SerieCollection series, ChartAxis axis)
    {
        bool hasBand = false;
        bool hasOther = false;
        foreach (ChartSerie serie in series)
        {
            if (serie.GetKind() != TokenKind.Band)
            {
                hasOther = true;
            }
            else
            {
                hasBand = true;
            }
        }

        if (hasBand)
        {
            if (!hasOther)
            {
                axis.SetAutoCross(false);
            }
            else
            {
                axis.IsReversed = true;
            }
        }
    }
}
