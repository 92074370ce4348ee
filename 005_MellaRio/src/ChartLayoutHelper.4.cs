/*
 * Sorts a chart's series by axis and resets per-series kinds and axis-range settings.
 * ReadSheetText splits the series from chart.ahbx() into those whose mvm() is AxisKind.const1 and
 * all others. It then hands the full set to CollectLinkedCells, which folds each series' kind into
 * one representative TokenKind per group. ClearPairedRanges walks the same series and resets the
 * range pairs each kind touches, then passes the primary and secondary lists to ApplyStyleFlags.
 * ApplyStyleFlags sets a range's flags from whether its series are all const60 or mixed.
 */
using System;
using System.Collections;

internal class ChartLayoutHelper
{
    /// <summary>
    /// Every path returns an empty string, so the useful work is the side effects on the chart and
    /// its series. The loop is the expanded form of foreach, with the enumerator disposed in the
    /// finally block when it implements IDisposable.
    /// </summary>
    internal static string ReadSheetText (ChartModel2 chart)
    {
        DataSeries num = null;
        SeriesCollection allSeries = chart.ahbx();
        SeriesCollection lst0 = new SeriesCollection(chart);
        SeriesCollection lst1 = new SeriesCollection(chart);

        IEnumerator enumerator = allSeries.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                num = (DataSeries)enumerator.Current;
                // Series on AxisKind.const1 go to lst0 and every other axis goes to lst1, so each
                // series lands in exactly one list.
                if (num.mvm() != AxisKind.const1)
                {
                    lst1.arxq(num);
                }
                else
                {
                    lst0.arxq(num);
                }
            }
        }
        finally
        {
            (enumerator as IDisposable)?.Dispose();
        }
        // With no const1 series, the method returns before any series kind or chart range is
        // changed.
        if (lst0.Count == 0)
        {
            return "";
        }
        // This runs over all series, not only lst0, so secondary-axis series are normalised as
        // well.
        CollectLinkedCells(allSeries);
        num = new DataSeries(chart, null, TokenKind.const14);
        // When every series is on const1, both ahbt and ahca are switched off with false and their
        // ozn() text is cleared.
        if (lst1.Count <= 0)
        {
            chart.ahbt().__n2c624232cdd221771294dfbb(false);
            chart.ahbt().ozn().__n5feceb66ffc86f38d952786c("");
            chart.ahca().__n2c624232cdd221771294dfbb(false);
            chart.ahca().ozn().__n5feceb66ffc86f38d952786c("");
            return "";
        }
        // This is the int overload of arxq, unlike the DataSeries overload used to fill the lists.
        lst1.arxq(0);
        return "";
    }

    /// <summary>
    /// Each series first gets its current __n8527a891e224136950ff32ca() kind written back through
    /// the setter. The switch then overwrites that kind with its group's representative. For
    /// example, const37 or const40 become const14, and const49 becomes const44. A kind matched by
    /// no case, such as const3, keeps the value written at the first step.
    /// </summary>
    private static void CollectLinkedCells (SeriesCollection seriesList)
    {
        DataSeries series = null;
        foreach (DataSeries item in seriesList)
        {
            series = item;
            // The write-back means unlisted kinds still go through the setter once, with an
            // unchanged value.
            series.__n5feceb66ffc86f38d952786c(series.__n8527a891e224136950ff32ca());
            TokenKind kind = series.__n8527a891e224136950ff32ca();
            switch (kind)
            {
                case TokenKind.const0:
                case TokenKind.const14:
                case TokenKind.const37:
                case TokenKind.const40:
                    series.__n5feceb66ffc86f38d952786c(TokenKind.const14);
                    break;
                case TokenKind.const1:
                case TokenKind.const15:
                case TokenKind.const38:
                case TokenKind.const41:
                    series.__n5feceb66ffc86f38d952786c(TokenKind.const15);
                    break;
                case TokenKind.const2:
                case TokenKind.const16:
                case TokenKind.const39:
                case TokenKind.const42:
                    series.__n5feceb66ffc86f38d952786c(TokenKind.const16);
                    break;
                case TokenKind.const44:
                case TokenKind.const45:
                case TokenKind.const46:
                case TokenKind.const47:
                case TokenKind.const49:
                    series.__n5feceb66ffc86f38d952786c(TokenKind.const44);
                    break;
                // Single-member cases like this one map a kind to itself. The only effect is a
                // second call to the setter.
                case TokenKind.const10:
                    series.__n5feceb66ffc86f38d952786c(TokenKind.const10);
                    break;
                case TokenKind.const35:
                case TokenKind.const36:
                case TokenKind.const48:
                    series.__n5feceb66ffc86f38d952786c(TokenKind.const35);
                    break;
                case TokenKind.const12:
                case TokenKind.const13:
                    series.__n5feceb66ffc86f38d952786c(TokenKind.const12);
                    break;
                case TokenKind.const11:
                    series.__n5feceb66ffc86f38d952786c(TokenKind.const11);
                    break;
                case TokenKind.const8:
                    series.__n5feceb66ffc86f38d952786c(TokenKind.const8);
                    break;
                case TokenKind.const60:
                case TokenKind.const61:
                case TokenKind.const62:
                case TokenKind.const63:
                case TokenKind.const64:
                    series.__n5feceb66ffc86f38d952786c(TokenKind.const60);
                    break;
                case TokenKind.const19:
                    series.__n5feceb66ffc86f38d952786c(TokenKind.const19);
                    break;
                case TokenKind.const59:
                    series.__n5feceb66ffc86f38d952786c(TokenKind.const59);
                    break;
                case TokenKind.const57:
                case TokenKind.const58:
                    series.__n5feceb66ffc86f38d952786c(TokenKind.const57);
                    break;
                case TokenKind.const6:
                    series.__n5feceb66ffc86f38d952786c(TokenKind.const6);
                    break;
                case TokenKind.const7:
                    series.__n5feceb66ffc86f38d952786c(TokenKind.const7);
                    break;
                case TokenKind.const20:
                    series.__n5feceb66ffc86f38d952786c(TokenKind.const20);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// The switch runs once per series, so when several series share a kind and axis, the same
    /// chart ranges are reset again. Because later series write after earlier ones, series order
    /// decides which assignment stands last.
    /// </summary>
    private static void ClearPairedRanges (ChartModel2 chart, SeriesCollection primarySeries, SeriesCollection secondarySeries)
    {
        SeriesCollection allSeries = chart.ahbx();
        foreach (DataSeries item in allSeries)
        {
            DataSeries series = item;
            // Only series whose kind is neither const60 nor const12 get ScaleKind.const2 on their
            // muy() object.
            if (series.__n4a44dc15364204a80fe80e90() != TokenKind.const60 && series.__n4a44dc15364204a80fe80e90() != TokenKind.const12)
            {
                series.muy().aykn(ScaleKind.const2);
            }
            switch (series.__n4a44dc15364204a80fe80e90())
            {
                // For const12, the mvm() axis picks the range that gets false: ahbt for non-const1
                // series, and chart.__n4a44dc15364204a80fe80e90() for const1 series.
                case TokenKind.const12:
                    if (series.mvm() != AxisKind.const1)
                    {
                        chart.ahbt().__n5feceb66ffc86f38d952786c(false);
                    }
                    else
                    {
                        chart.__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c(false);
                    }
                    break;
                case TokenKind.const35:
                case TokenKind.const44:
                    // For series where mvf() is true, mvc is set to true before the chart-wide
                    // __n6b86b273ff34fce19d6b804e(false) call.
                    if (series.mvf())
                    {
                        series.mvc(true);
                    }
                    chart.__n6b86b273ff34fce19d6b804e(false);
                    // Non-const1 series reset the ahbt/ahca pair and const1 series reset the
                    // __n4a44dc15364204a80fe80e90/ahbz pair. Each range is disabled, its ozn()
                    // text is cleared, and both ozk() and ozl() are set to AnchorMode.const0.
                    if (series.mvm() != AxisKind.const1)
                    {
                        chart.ahbt().__n2c624232cdd221771294dfbb(false);
                        chart.ahbt().ozn().__n5feceb66ffc86f38d952786c("");
                        chart.ahca().__n2c624232cdd221771294dfbb(false);
                        chart.ahca().ozn().__n5feceb66ffc86f38d952786c("");
                        chart.ahbt().ozk().__n5feceb66ffc86f38d952786c(AnchorMode.const0);
                        chart.ahbt().ozl().__n5feceb66ffc86f38d952786c(AnchorMode.const0);
                        chart.ahca().ozk().__n5feceb66ffc86f38d952786c(AnchorMode.const0);
                        chart.ahca().ozl().__n5feceb66ffc86f38d952786c(AnchorMode.const0);
                    }
                    else
                    {
                        chart.__n4a44dc15364204a80fe80e90().__n2c624232cdd221771294dfbb(false);
                        chart.__n4a44dc15364204a80fe80e90().ozn().__n5feceb66ffc86f38d952786c("");
                        chart.ahbz().__n2c624232cdd221771294dfbb(false);
                        chart.ahbz().ozn().__n5feceb66ffc86f38d952786c("");
                        chart.__n4a44dc15364204a80fe80e90().ozk().__n5feceb66ffc86f38d952786c(AnchorMode.const0);
                        chart.__n4a44dc15364204a80fe80e90().ozl().__n5feceb66ffc86f38d952786c(AnchorMode.const0);
                        chart.ahbz().ozk().__n5feceb66ffc86f38d952786c(AnchorMode.const0);
                        chart.ahbz().ozl().__n5feceb66ffc86f38d952786c(AnchorMode.const0);
                    }
                    break;
                // For const57 and const59, only the first range of the pair gets
                // ozb(ScaleKind2.const1) and the anchor resets. Both ranges lose their ozn() text,
                // but neither is disabled here.
                case TokenKind.const57:
                case TokenKind.const59:
                    chart.__n6b86b273ff34fce19d6b804e(false);
                    if (series.mvm() != AxisKind.const1)
                    {
                        chart.ahbt().ozb(ScaleKind2.const1);
                        chart.ahbt().ozn().__n5feceb66ffc86f38d952786c("");
                        chart.ahca().ozn().__n5feceb66ffc86f38d952786c("");
                        chart.ahbt().ozk().__n5feceb66ffc86f38d952786c(AnchorMode.const0);
                        chart.ahbt().ozl().__n5feceb66ffc86f38d952786c(AnchorMode.const0);
                    }
                    else
                    {
                        chart.__n4a44dc15364204a80fe80e90().ozb(ScaleKind2.const1);
                        chart.__n4a44dc15364204a80fe80e90().ozn().__n5feceb66ffc86f38d952786c("");
                        chart.ahbz().ozn().__n5feceb66ffc86f38d952786c("");
                        chart.__n4a44dc15364204a80fe80e90().ozk().__n5feceb66ffc86f38d952786c(AnchorMode.const0);
                        chart.__n4a44dc15364204a80fe80e90().ozl().__n5feceb66ffc86f38d952786c(AnchorMode.const0);
                    }
                    break;
                default:
                    break;
            }
        }
        // When oyu is set, all series are judged together against the primary range. The primary's
        // oyt and __n5feceb66ffc86f38d952786c() values are then copied onto ahbt, so both end up
        // matching. Otherwise each list is judged against its own range.
        if (chart.__n4a44dc15364204a80fe80e90().oyu)
        {
            ApplyStyleFlags(allSeries, chart.__n4a44dc15364204a80fe80e90());
            chart.ahbt().oyt = chart.__n4a44dc15364204a80fe80e90().oyt;
            chart.ahbt().__n5feceb66ffc86f38d952786c(chart.__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c());
        }
        else
        {
            ApplyStyleFlags(primarySeries, chart.__n4a44dc15364204a80fe80e90());
            ApplyStyleFlags(secondarySeries, chart.ahbt());
        }
    }

    /// <summary>
    /// flag records any const60 series and flag2 records any other kind. Series {const60, const60}
    /// give __n5feceb66ffc86f38d952786c(false), and {const60, const12} give oyt = true. An empty
    /// list, or one with no const60, leaves the range untouched. oyt is only ever set to true here,
    /// never cleared.
    /// </summary>
    private static void ApplyStyleFlags (SeriesCollection seriesList, ValueRange range)
    {
        bool flag = false;
        bool flag2 = false;
        foreach (DataSeries item in seriesList)
        {
            DataSeries series = item;
            if (series.__n4a44dc15364204a80fe80e90() != TokenKind.const60)
            {
                flag2 = true;
                continue;
            }
            flag = true;
        }
        if (flag && !flag2)
        {
            range.__n5feceb66ffc86f38d952786c(false);
        }
        if (flag && flag2)
        {
            range.oyt = true;
        }
    }
}
