/*
 * Groups chart series by whether mwh() returns (LegendPosition)1 and folds each series' TokenKind
 * into a smaller set of representative kinds. It then clears or resets axis text, alignment and
 * flags on the chart according to those kinds. ResolveRangeText splits the series and runs
 * WriteTokens over all of them. CopyBoundedRange walks every series by kind, calls ResetAxes for
 * kinds 35 and 44, and finishes with WriteFlaggedTokens. In ResetAxes and in the kind 57/59 and
 * kind 12 branches, series with mwh() equal to (LegendPosition)1 act on
 * __n4a44dc15364204a80fe80e90() and ahcu(), and all other series act on ahco() and ahcv().
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class AxisTickCalculator
{
	/// <summary>
	/// Returns the RecordTableEnumerator.b text only when no series has mwh() equal to
	/// (LegendPosition)1, and an empty string otherwise; on every empty-string path, all series
	/// have already been normalised by WriteTokens.
	/// </summary>
	internal static string ResolveRangeText(ChartModel4 chart)
	{
		SeriesCollection allSeries = chart.ahcs();
		SeriesCollection primarySeries = new SeriesCollection(chart);
		SeriesCollection otherSeries = new SeriesCollection(chart);
		foreach (ChartModel3 series in allSeries)
		{
			if (series.mwh() != (LegendPosition)1)
			{
				otherSeries.aryl(series);
				continue;
			}
			primarySeries.aryl(series);
		}
		// A chart with no series at all also takes this early return.
		if (primarySeries.Count == 0)
		{
			return RecordTableEnumerator.b("", 11);
		}
		// Runs over allSeries, not just the primary group, so non-primary series are normalised as
		// well.
		WriteTokens(allSeries);
		new ChartModel3(chart, null, (TokenKind)14);
		// If any series is outside the primary group, the axis resets below are skipped, so they
		// run only when every series is primary.
		if (otherSeries.Count > 0)
		{
			otherSeries.aryl(0);
			return "";
		}
		chart.ahco().__n2c624232cdd221771294dfbb(false);
		chart.ahco().pai().__n5feceb66ffc86f38d952786c("");
		chart.ahcv().__n2c624232cdd221771294dfbb(false);
		chart.ahcv().pai().__n5feceb66ffc86f38d952786c("");
		return "";
	}

	/// <summary>
	/// First writes each series' own __n8527a891e224136950ff32ca() value back through the TokenKind
	/// setter, then collapses groups of kinds to one representative: for example 0, 37 and 40 all
	/// become 14, 13 becomes 12, 45 becomes 44 and 64 becomes 60. Kinds not listed, such as 3, keep
	/// the value set by the first call.
	/// </summary>
	private static void WriteTokens(SeriesCollection seriesList)
	{
		foreach (ChartModel3 series in seriesList)
		{
			series.__n5feceb66ffc86f38d952786c(series.__n8527a891e224136950ff32ca());
			TokenKind kind = series.__n8527a891e224136950ff32ca();
			switch (kind)
			{
				case (TokenKind)0:
				case (TokenKind)14:
				case (TokenKind)37:
				case (TokenKind)40:
					series.__n5feceb66ffc86f38d952786c((TokenKind)14);
					break;
				case (TokenKind)1:
				case (TokenKind)15:
				case (TokenKind)38:
				case (TokenKind)41:
					series.__n5feceb66ffc86f38d952786c((TokenKind)15);
					break;
				case (TokenKind)2:
				case (TokenKind)16:
				case (TokenKind)39:
				case (TokenKind)42:
					series.__n5feceb66ffc86f38d952786c((TokenKind)16);
					break;
				case (TokenKind)6:
					series.__n5feceb66ffc86f38d952786c((TokenKind)6);
					break;
				case (TokenKind)7:
					series.__n5feceb66ffc86f38d952786c((TokenKind)7);
					break;
				case (TokenKind)8:
					series.__n5feceb66ffc86f38d952786c((TokenKind)8);
					break;
				case (TokenKind)10:
					series.__n5feceb66ffc86f38d952786c((TokenKind)10);
					break;
				case (TokenKind)11:
					series.__n5feceb66ffc86f38d952786c((TokenKind)11);
					break;
				case (TokenKind)12:
				case (TokenKind)13:
					series.__n5feceb66ffc86f38d952786c((TokenKind)12);
					break;
				case (TokenKind)19:
					series.__n5feceb66ffc86f38d952786c((TokenKind)19);
					break;
				case (TokenKind)20:
					series.__n5feceb66ffc86f38d952786c((TokenKind)20);
					break;
				case (TokenKind)35:
				case (TokenKind)36:
				case (TokenKind)48:
					series.__n5feceb66ffc86f38d952786c((TokenKind)35);
					break;
				case (TokenKind)44:
				case (TokenKind)45:
				case (TokenKind)46:
				case (TokenKind)47:
				case (TokenKind)49:
					series.__n5feceb66ffc86f38d952786c((TokenKind)44);
					break;
				case (TokenKind)57:
				case (TokenKind)58:
					series.__n5feceb66ffc86f38d952786c((TokenKind)57);
					break;
				case (TokenKind)59:
					series.__n5feceb66ffc86f38d952786c((TokenKind)59);
					break;
				case (TokenKind)60:
				case (TokenKind)61:
				case (TokenKind)62:
				case (TokenKind)63:
				case (TokenKind)64:
					series.__n5feceb66ffc86f38d952786c((TokenKind)60);
					break;
			}
		}
	}

	private static void CopyBoundedRange(ChartModel4 chart, SeriesCollection primaryList, SeriesCollection secondaryList)
	{
		SeriesCollection allSeries = chart.ahcs();
		foreach (ChartModel3 series in allSeries)
		{
			// Every series except kinds 60 and 12 gets mvt().ayli((FlagKind)2), before any
			// kind-specific branch runs.
			if (series.__n4a44dc15364204a80fe80e90() != (TokenKind)60 && series.__n4a44dc15364204a80fe80e90() != (TokenKind)12)
			{
				series.mvt().ayli((FlagKind)2);
			}
			TokenKind kind = series.__n4a44dc15364204a80fe80e90();
			// Kinds above 35 always continue from this block, and only 44, 57 and 59 change
			// anything, so 60 and other kinds above 35 never reach the kind 12 and kind 35 checks.
			if ((int)kind > 35)
			{
				if (kind == (TokenKind)44)
				{
					ResetAxes(chart, series);
					continue;
				}
				if (kind == (TokenKind)57 || kind == (TokenKind)59)
				{
					chart.__n6b86b273ff34fce19d6b804e(false);
					if (series.mwh() != (LegendPosition)1)
					{
						chart.ahco().ozw((LabelPosition2)1);
						chart.ahco().pai().__n5feceb66ffc86f38d952786c("");
						chart.ahcv().pai().__n5feceb66ffc86f38d952786c("");
						chart.ahco().paf().__n5feceb66ffc86f38d952786c((AlignmentKind2)0);
						chart.ahco().pag().__n5feceb66ffc86f38d952786c((AlignmentKind2)0);
					}
					else
					{
						chart.__n4a44dc15364204a80fe80e90().ozw((LabelPosition2)1);
						chart.__n4a44dc15364204a80fe80e90().pai().__n5feceb66ffc86f38d952786c("");
						chart.ahcu().pai().__n5feceb66ffc86f38d952786c("");
						chart.__n4a44dc15364204a80fe80e90().paf().__n5feceb66ffc86f38d952786c((AlignmentKind2)0);
						chart.__n4a44dc15364204a80fe80e90().pag().__n5feceb66ffc86f38d952786c((AlignmentKind2)0);
					}
				}
				continue;
			}
			if (kind == (TokenKind)12)
			{
				if (series.mwh() != (LegendPosition)1)
				{
					chart.ahco().__n5feceb66ffc86f38d952786c(false);
				}
				else
				{
					chart.__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c(false);
				}
				continue;
			}
			if (kind == (TokenKind)35)
			{
				ResetAxes(chart, series);
			}
		}
		// When ozp is false, each list is judged on its own axis. When it is true, all series are
		// judged on __n4a44dc15364204a80fe80e90(), and its ozo and boolean value are then copied
		// to ahco().
		if (!chart.__n4a44dc15364204a80fe80e90().ozp)
		{
			WriteFlaggedTokens(primaryList, chart.__n4a44dc15364204a80fe80e90());
			WriteFlaggedTokens(secondaryList, chart.ahco());
			return;
		}
		WriteFlaggedTokens(allSeries, chart.__n4a44dc15364204a80fe80e90());
		chart.ahco().ozo = chart.__n4a44dc15364204a80fe80e90().ozo;
		chart.ahco().__n5feceb66ffc86f38d952786c(chart.__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c());
	}

	/// <summary>
	/// Sets mvx(true) only when mwa() is true and clears the chart-level flag. It then picks one
	/// pair of objects by mwh() and, on both, sets the boolean to false, empties pai() and sets
	/// paf() and pag() to (AlignmentKind2)0.
	/// </summary>
	private static void ResetAxes(ChartModel4 chart, ChartModel3 series)
	{
		if (series.mwa())
		{
			series.mvx(true);
		}
		chart.__n6b86b273ff34fce19d6b804e(false);
		if (series.mwh() != (LegendPosition)1)
		{
			chart.ahco().__n2c624232cdd221771294dfbb(false);
			chart.ahco().pai().__n5feceb66ffc86f38d952786c("");
			chart.ahcv().__n2c624232cdd221771294dfbb(false);
			chart.ahcv().pai().__n5feceb66ffc86f38d952786c("");
			chart.ahco().paf().__n5feceb66ffc86f38d952786c((AlignmentKind2)0);
			chart.ahco().pag().__n5feceb66ffc86f38d952786c((AlignmentKind2)0);
			chart.ahcv().paf().__n5feceb66ffc86f38d952786c((AlignmentKind2)0);
			chart.ahcv().pag().__n5feceb66ffc86f38d952786c((AlignmentKind2)0);
		}
		else
		{
			chart.__n4a44dc15364204a80fe80e90().__n2c624232cdd221771294dfbb(false);
			chart.__n4a44dc15364204a80fe80e90().pai().__n5feceb66ffc86f38d952786c("");
			chart.ahcu().__n2c624232cdd221771294dfbb(false);
			chart.ahcu().pai().__n5feceb66ffc86f38d952786c("");
			chart.__n4a44dc15364204a80fe80e90().paf().__n5feceb66ffc86f38d952786c((AlignmentKind2)0);
			chart.__n4a44dc15364204a80fe80e90().pag().__n5feceb66ffc86f38d952786c((AlignmentKind2)0);
			chart.ahcu().paf().__n5feceb66ffc86f38d952786c((AlignmentKind2)0);
			chart.ahcu().pag().__n5feceb66ffc86f38d952786c((AlignmentKind2)0);
		}
	}

	/// <summary>
	/// Sets the axis boolean to false when the list holds kind 60 only, and sets ozo to true when
	/// kind 60 is mixed with any other kind. For example, {60, 60} gives false, {60, 12} sets ozo,
	/// and {12} or an empty list change nothing. ozo is never set back to false here.
	/// </summary>
	private static void WriteFlaggedTokens(SeriesCollection seriesList, ChartSeries2 axis)
	{
		bool hasKind60 = false;
		bool hasOtherKind = false;
		foreach (ChartModel3 series in seriesList)
		{
			if (series.__n4a44dc15364204a80fe80e90() != (TokenKind)60)
			{
				hasOtherKind = true;
			}
			else
			{
				hasKind60 = true;
			}
		}
		if (hasKind60 && !hasOtherKind)
		{
			axis.__n5feceb66ffc86f38d952786c(false);
		}
		if (hasKind60 && hasOtherKind)
		{
			axis.ozo = true;
		}
	}
}
