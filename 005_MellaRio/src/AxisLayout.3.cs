/*
 * Reconciles the value-axis assignment of a sheet's chart series. BuildRangeText splits the series
 * from sheet.aldq() by agwk(), calls WriteStyleCodes on all of them, then moves primary series
 * whose kind differs from the first primary series onto ScaleMode.Secondary. It returns the
 * RecordTableEnumerator.b("", 16) result when there are no primary series or when the secondary
 * series still differ in kind, and an empty string otherwise. CopyStyles clears axis text and
 * alignment per series kind and hands each series list to ApplyStyleFlags.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct AxisLayout
{
	internal static string BuildRangeText(Worksheet3 sheet)
	{
		SeriesList all = sheet.aldq();
		SeriesList primary = new SeriesList(sheet);
		SeriesList secondary = new SeriesList(sheet);
		// Any mode other than Primary counts as secondary.
		foreach (DataSeries series in all)
		{
			if (series.agwk() != ScaleMode.Primary)
			{
				secondary.ovd(series);
			}
			else
			{
				primary.ovd(series);
			}
		}
		// This exits before any series is changed.
		if (primary.Count == 0)
		{
			return RecordTableEnumerator.b("", 16);
		}
		WriteStyleCodes(all);
		DataSeries first = primary.ovd(0);
		// This count is taken once, before series are moved. If secondary started empty, every
		// primary series that differs from the first is moved, whatever the kinds of the others.
		int secondaryCount = secondary.Count;
		// Index 0 is skipped: series matching the first one's kind stay primary. Nothing here
		// removes a moved series from primary.
		for (int i = 1; i < primary.Count; i++)
		{
			DataSeries current = primary.ovd(i);
			if (current.__n4a44dc15364204a80fe80e90() == first.__n4a44dc15364204a80fe80e90())
			{
				continue;
			}
			bool move = false;
			// Example: primary kinds Line, Area, Pie with secondary empty. Area and Pie are both
			// moved. The check below then finds Pie != Area and returns the b result.
			if (secondaryCount == 0)
			{
				move = true;
			}
			else if (current.__n4a44dc15364204a80fe80e90() == secondary.ovd(0).__n4a44dc15364204a80fe80e90())
			{
				move = true;
			}
			if (move)
			{
				current.agvs(ScaleMode.Secondary);
				secondary.ovd(current);
			}
		}
		// This placeholder is only replaced when secondary is non-empty. When secondary is empty,
		// the secondary axes aldm and aldt are turned off and their text cleared instead.
		DataSeries reference = new DataSeries(sheet, null, TokenKind.Clustered);
		if (secondary.Count > 0)
		{
			reference = secondary.ovd(0);
		}
		else
		{
			sheet.aldm().__n4e07408562bedb8b60ce05c1(false);
			sheet.aldm().arty().__n5feceb66ffc86f38d952786c("");
			sheet.aldt().__n4e07408562bedb8b60ce05c1(false);
			sheet.aldt().arty().__n5feceb66ffc86f38d952786c("");
		}
		// Every secondary series after the first must share the reference's kind. Index 0 is the
		// reference itself.
		for (int r = 1; r < secondary.Count; r++)
		{
			if (secondary.ovd(r).__n4a44dc15364204a80fe80e90() != reference.__n4a44dc15364204a80fe80e90())
			{
				return RecordTableEnumerator.b("", 16);
			}
		}
		return "";
	}

	/// <summary>
	/// Each series is first set from __n8527a891e224136950ff32ca(). Variant kinds in a family then
	/// collapse to one base kind, so kinds not listed keep that first value.
	/// </summary>
	private static void WriteStyleCodes(SeriesList list)
	{
		foreach (DataSeries series in list)
		{
			series.agvs(series.__n8527a891e224136950ff32ca());
			TokenKind kind = series.__n8527a891e224136950ff32ca();
			switch (kind)
			{
			case TokenKind.ClusteredFlat:
			case TokenKind.Clustered:
			case TokenKind.ClusteredCylinder:
			case TokenKind.ClusteredCone:
				series.agvs(TokenKind.Clustered);
				break;
			case TokenKind.StackedFlat:
			case TokenKind.Stacked:
			case TokenKind.StackedCylinder:
			case TokenKind.StackedCone:
				series.agvs(TokenKind.Stacked);
				break;
			case TokenKind.PercentStackedFlat:
			case TokenKind.PercentStacked:
			case TokenKind.PercentStackedCylinder:
			case TokenKind.PercentStackedCone:
				series.agvs(TokenKind.PercentStacked);
				break;
			case TokenKind.Pie:
				series.agvs(TokenKind.Pie);
				break;
			case TokenKind.PieExploded:
				series.agvs(TokenKind.PieExploded);
				break;
			case TokenKind.Doughnut:
				series.agvs(TokenKind.Doughnut);
				break;
			case TokenKind.Scatter:
			case TokenKind.ScatterSmooth:
				series.agvs(TokenKind.Scatter);
				break;
			case TokenKind.Surface:
				series.agvs(TokenKind.Surface);
				break;
			case TokenKind.Bubble:
				series.agvs(TokenKind.Bubble);
				break;
			case TokenKind.Area:
			case TokenKind.AreaStacked:
			case TokenKind.AreaPercentStacked:
				series.agvs(TokenKind.Area);
				break;
			case TokenKind.Line:
			case TokenKind.LineMarkers:
			case TokenKind.LineStacked:
			case TokenKind.LineStackedMarkers:
			case TokenKind.LinePercentStacked:
				series.agvs(TokenKind.Line);
				break;
			case TokenKind.Radar:
			case TokenKind.RadarMarkers:
				series.agvs(TokenKind.Radar);
				break;
			case TokenKind.RadarFilled:
				series.agvs(TokenKind.RadarFilled);
				break;
			case TokenKind.Stock:
			case TokenKind.StockVolume:
			case TokenKind.StockOpen:
			case TokenKind.StockVolumeOpen:
			case TokenKind.StockHighLow:
				series.agvs(TokenKind.Stock);
				break;
			}
		}
	}

	private static void CopyStyles(Worksheet3 sheet, SeriesList primary, SeriesList secondary)
	{
		SeriesList all = sheet.aldq();
		foreach (DataSeries series in all)
		{
			// Every series except Stock and Scatter gets its agvw() state cleared.
			if (series.__n4a44dc15364204a80fe80e90() != TokenKind.Stock && series.__n4a44dc15364204a80fe80e90() != TokenKind.Scatter)
			{
				series.agvw().ybj(CursorState.Cleared);
			}
			TokenKind kind = series.__n4a44dc15364204a80fe80e90();
			if (kind == TokenKind.Area || kind == TokenKind.Line)
			{
				if (series.agwd())
				{
					series.__nd4735e3a265e16eee03f5971(true);
				}
				sheet.__n6b86b273ff34fce19d6b804e(false);
				// Area and Line series clear the text and alignment of the axis pair for their own
				// scale: aldm/aldt for non-primary, __n3fdba35f04dc8c462986c992/alds for primary.
				if (series.agwk() != ScaleMode.Primary)
				{
					sheet.aldm().__n4e07408562bedb8b60ce05c1(false);
					sheet.aldm().arty().__n5feceb66ffc86f38d952786c("");
					sheet.aldt().__n4e07408562bedb8b60ce05c1(false);
					sheet.aldt().arty().__n5feceb66ffc86f38d952786c("");
					sheet.aldm().artv().__n5feceb66ffc86f38d952786c(AlignmentMode2.None);
					sheet.aldm().artw().__n5feceb66ffc86f38d952786c(AlignmentMode2.None);
					sheet.aldt().artv().__n5feceb66ffc86f38d952786c(AlignmentMode2.None);
					sheet.aldt().artw().__n5feceb66ffc86f38d952786c(AlignmentMode2.None);
				}
				else
				{
					sheet.__n3fdba35f04dc8c462986c992().__n4e07408562bedb8b60ce05c1(false);
					sheet.__n3fdba35f04dc8c462986c992().arty().__n5feceb66ffc86f38d952786c("");
					sheet.alds().__n4e07408562bedb8b60ce05c1(false);
					sheet.alds().arty().__n5feceb66ffc86f38d952786c("");
					sheet.__n3fdba35f04dc8c462986c992().artv().__n5feceb66ffc86f38d952786c(AlignmentMode2.None);
					sheet.__n3fdba35f04dc8c462986c992().artw().__n5feceb66ffc86f38d952786c(AlignmentMode2.None);
					sheet.alds().artv().__n5feceb66ffc86f38d952786c(AlignmentMode2.None);
					sheet.alds().artw().__n5feceb66ffc86f38d952786c(AlignmentMode2.None);
				}
			}
			else if (kind == TokenKind.Radar || kind == TokenKind.RadarFilled)
			{
				sheet.__n6b86b273ff34fce19d6b804e(false);
				if (series.agwk() != ScaleMode.Primary)
				{
					sheet.aldm().artm(Alignment3.Near);
					sheet.aldm().arty().__n5feceb66ffc86f38d952786c("");
					sheet.aldt().arty().__n5feceb66ffc86f38d952786c("");
					sheet.aldm().artv().__n5feceb66ffc86f38d952786c(AlignmentMode2.None);
					sheet.aldm().artw().__n5feceb66ffc86f38d952786c(AlignmentMode2.None);
				}
				else
				{
					sheet.__n3fdba35f04dc8c462986c992().artm(Alignment3.Near);
					sheet.__n3fdba35f04dc8c462986c992().arty().__n5feceb66ffc86f38d952786c("");
					sheet.alds().arty().__n5feceb66ffc86f38d952786c("");
					sheet.__n3fdba35f04dc8c462986c992().artv().__n5feceb66ffc86f38d952786c(AlignmentMode2.None);
					sheet.__n3fdba35f04dc8c462986c992().artw().__n5feceb66ffc86f38d952786c(AlignmentMode2.None);
				}
			}
		}
		// The primary and secondary lists are only used when artc is false. Otherwise all series
		// are judged against the primary scale, whose artb and value are then copied to aldm.
		if (!sheet.__n3fdba35f04dc8c462986c992().artc)
		{
			ApplyStyleFlags(primary, sheet.__n3fdba35f04dc8c462986c992());
			ApplyStyleFlags(secondary, sheet.aldm());
			return;
		}
		ApplyStyleFlags(all, sheet.__n3fdba35f04dc8c462986c992());
		sheet.aldm().artb = sheet.__n3fdba35f04dc8c462986c992().artb;
		sheet.aldm().__n5feceb66ffc86f38d952786c(sheet.__n3fdba35f04dc8c462986c992().__n5feceb66ffc86f38d952786c());
	}

	/// <summary>
	/// An empty list or a list with no Stock series leaves the scale unchanged. Stock alone sets
	/// its value false. Stock mixed with other kinds sets artb true.
	/// </summary>
	private static void ApplyStyleFlags(SeriesList list, AxisScale scale)
	{
		bool hasStock = false;
		bool hasOther = false;
		foreach (DataSeries series in list)
		{
			if (series.__n4a44dc15364204a80fe80e90() != TokenKind.Stock)
			{
				hasOther = true;
			}
			else
			{
				hasStock = true;
			}
		}
		if (hasStock && !hasOther)
		{
			scale.__n5feceb66ffc86f38d952786c(false);
		}
		if (hasStock && hasOther)
		{
			scale.artb = true;
		}
	}

	private static void SetColumnScale(LineFormat format, int width)
	{
		// Only Custom-mode formats take the width. It is stored as a double in the Arrows()
		// settings.
		if (format.Mode() != AlignmentMode2.Custom)
		{
			return;
		}
		RenderSettings settings = format.Arrows();
		settings.__n5feceb66ffc86f38d952786c((double)width);
	}
}
