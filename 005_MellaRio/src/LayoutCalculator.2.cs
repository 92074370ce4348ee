/*
 * Draws a whole chart in one pass over the data held by chart. Series are split by orientation
 * into primary and secondary groups. Each group's first series picks the axis positions, label
 * styles and drawing routines. Shape items for every series are collected into four lists and
 * drawn in batches after the per-series painting, then axis labels, legends, the header and the
 * color key follow. The text rendering hint read at the start is switched to AntiAlias around
 * several label stages and put back afterwards, so a new stage must keep each set paired with its
 * restore.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial class LayoutCalculator
{
	internal static void RenderLayout(ChartData2 chart)
	{
		// ArrangeLayout runs only while chart.afmz is false; when the flag is already set, the
		// existing layout is drawn as it stands.
		if (!chart.afmz)
		{
			ArrangeLayout(chart);
		}

		// The hint is read before ElementPainter.jqf(chart) runs, and it is the value the later
		// restores put back after each AntiAlias section.
		TextRenderingHint savedHint = chart.__n5feceb66ffc86f38d952786c().__ne629fa6598d732768f7c726b();
		ElementPainter.jqf(chart);
		RenderContext3 context = chart.__n5feceb66ffc86f38d952786c();
		SeriesCollection allSeries = chart.afnh();

		// Both early returns come after ElementPainter.jqf(chart), so that call runs even when
		// there are no series or no series has any children.
		if (chart.afnh().Count == 0)
		{
			return;
		}
		if (MaxChildCount((IList)chart.afnh().aqbx()) == 0)
		{
			return;
		}

		// A series whose mcf() equals (Orientation3)1 goes to primarySeries; any other value,
		// including ones not listed in the enum, goes to secondarySeries.
		SeriesCollection primarySeries = new SeriesCollection(chart);
		SeriesCollection secondarySeries = new SeriesCollection(chart);
		foreach (ChartSeries2 series in allSeries)
		{
			if (series.mcf() != (Orientation3)1)
			{
				secondarySeries.aqbq(series);
			}
			else
			{
				primarySeries.aqbq(series);
			}
		}

		// When a group is empty, a placeholder series of kind 14 stands in, so the kind checks and
		// mcs()/mcu() calls below always have an object to work on.
		ChartSeries2 primary = primarySeries.Count > 0 ? primarySeries.aqbq(0) : new ChartSeries2(chart, null, (TokenKind3)14);
		ChartSeries2 secondary = new ChartSeries2(chart, null, (TokenKind3)14);
		if (secondarySeries.Count > 0)
		{
			secondary = (ChartSeries2)secondarySeries.__n5feceb66ffc86f38d952786c(0);
		}

		bool primaryIsText = IsTextInputKey(primary.__n4a44dc15364204a80fe80e90());
		bool secondaryIsText = IsTextInputKey(secondary.__n4a44dc15364204a80fe80e90());
		int primaryCount = MaxChildCount((IList)primarySeries.aqbx());
		int secondaryCount = MaxChildCount((IList)secondarySeries.aqbx());
		_ = chart.__n4a44dc15364204a80fe80e90().oeb;
		// fitted is read before the afkv/ajnp layout calls below; when it is true, the
		// item-building loop is skipped entirely while scaling, painting and labels still run.
		bool fitted = chart.afni().aflb();

		// Primary kinds 44 and 47 lay out the section through afkv; every other kind goes through
		// SectionHelper.ajnp with the render context.
		if (primary.__n8527a891e224136950ff32ca() == (TokenKind3)44 || primary.__n8527a891e224136950ff32ca() == (TokenKind3)47)
		{
			chart.afni().afkv();
		}
		else
		{
			SectionHelper.ajnp(context, chart.afni());
		}

		// Rectangle is a struct, so plotArea holds the values present after the layout calls above
		// and does not follow later changes to afka.
		Rectangle plotArea = chart.afni().afka;
		// The X and Y values use chart.afnj() for the primary group and chart.afnk() for the
		// secondary group; the table variants use chart.__n4a44dc15364204a80fe80e90() and
		// chart.afnd() together with the group's series list.
		float primaryX = InterpolateValue(chart.afnj(), plotArea.X, plotArea.Width, primaryIsText);
		double primaryOffset = chart.afnj().__n4b227777d4dd1fc61c6f884f();
		float secondaryX = InterpolateValue(chart.afnk(), plotArea.X, plotArea.Width, secondaryIsText);
		double secondaryOffset = chart.afnk().__n4b227777d4dd1fc61c6f884f();
		float primaryY = InterpolateValue(chart.afnj(), plotArea.Y, plotArea.Height, primaryIsText);
		float secondaryY = InterpolateValue(chart.afnk(), plotArea.Y, plotArea.Height, secondaryIsText);
		float primaryTableY = InterpolateWithTable(chart.__n4a44dc15364204a80fe80e90(), plotArea.Y, plotArea.Height, primaryIsText, primarySeries);
		float secondaryTableY = InterpolateWithTable(chart.afnd(), plotArea.Y, plotArea.Height, secondaryIsText, secondarySeries);

		float primaryTableX;
		// For primary kinds 12 and 60 the X value comes from InterpolateValue with the text flag
		// inverted instead of from the table-based interpolation.
		if (primary.__n4a44dc15364204a80fe80e90() == (TokenKind3)12 || primary.__n4a44dc15364204a80fe80e90() == (TokenKind3)60)
		{
			primaryTableX = InterpolateValue(chart.__n4a44dc15364204a80fe80e90(), plotArea.X, plotArea.Width, !primaryIsText);
		}
		else
		{
			primaryTableX = InterpolateWithTable(chart.__n4a44dc15364204a80fe80e90(), plotArea.X, plotArea.Width, primaryIsText, primarySeries);
		}

		float secondaryTableX;
		if (secondary.__n4a44dc15364204a80fe80e90() == (TokenKind3)12 || secondary.__n4a44dc15364204a80fe80e90() == (TokenKind3)60)
		{
			secondaryTableX = InterpolateValue(chart.afnd(), plotArea.X, plotArea.Width, !secondaryIsText);
		}
		else
		{
			secondaryTableX = InterpolateWithTable(chart.afnd(), plotArea.X, plotArea.Width, secondaryIsText, secondarySeries);
		}

		// Series for which mcs() is true get radial points placed on the afnj axis; all others get
		// dividers drawn for both of the group's axes.
		if (!primary.mcs())
		{
			LabelLayout.RenderDividers(context, chart.__n4a44dc15364204a80fe80e90(), plotArea, primaryIsText, primary);
			LabelLayout.RenderDividers(context, chart.afnj(), plotArea, primaryIsText, primary);
		}
		else
		{
			LabelLayout.PlaceRadialPoints(context, chart.afnj(), plotArea, primaryCount);
		}

		if (!secondary.mcs())
		{
			LabelLayout.RenderDividers(context, chart.afnd(), plotArea, secondaryIsText, secondary);
			LabelLayout.RenderDividers(context, chart.afnk(), plotArea, secondaryIsText, secondary);
		}
		else
		{
			LabelLayout.PlaceRadialPoints(context, chart.afnk(), plotArea, secondaryCount);
		}

		// The plot width and height are pushed into each series entry, each of its points and each
		// of its items, so the builders and painters below see the current plot size.
		for (int seriesIndex = 0; seriesIndex < allSeries.Count; seriesIndex++)
		{
			ChartSeries entry = allSeries.aqbq(seriesIndex).mbp();
			entry.aade().afku(chart.afni().afka.Width);
			entry.aade().__n6b86b273ff34fce19d6b804e(chart.afni().afka.Height);

			for (int pointIndex = 0; pointIndex < allSeries.__n5feceb66ffc86f38d952786c(seriesIndex).__n4fc82b26aecb47d2868c4efb().Count; pointIndex++)
			{
				ChartSeries point = allSeries.aqbq(seriesIndex).mbw().obx(pointIndex).wvp();
				point.aade().afku(chart.afni().afka.Width);
				point.aade().__n6b86b273ff34fce19d6b804e(chart.afni().afka.Height);
			}

			for (int itemIndex = 0; itemIndex < allSeries.aqbq(seriesIndex).mbx().Count; itemIndex++)
			{
				Element2 item = allSeries.aqbq(seriesIndex).mbx().ajns(itemIndex);
				item.aabw().aade().afku(chart.afni().afka.Width);
				item.aabw().aade().__n6b86b273ff34fce19d6b804e(chart.afni().afka.Height);
			}
		}

		// These four values are shared across loop passes and overwritten for each series from its
		// group's precomputed axis values.
		int count = 0;
		float crossing = 0f;
		float offset = 0f;
		double scale = 0d;
		IList seriesList = allSeries.aqby();
		ArrayList markerItems = new ArrayList();
		ArrayList lineItems = new ArrayList();
		ArrayList barItems = new ArrayList();
		ArrayList radialItems = new ArrayList();
		bool imageDrawn = false;

		for (int index = 0; index < seriesList.Count && !fitted; index++)
		{
			ChartSeries2 series = (ChartSeries2)seriesList[index];
			if (series.mcf() != (Orientation3)1)
			{
				count = secondaryCount;
				crossing = secondaryX;
				scale = secondaryOffset;
				offset = secondaryY;
			}
			else
			{
				count = primaryCount;
				crossing = primaryX;
				scale = primaryOffset;
				offset = primaryY;
			}

			// When chart.afmv is set, crossing, scale and offset are overridden by comparing
			// chart.afnj() with chart.afmw by reference; count keeps the group value.
			if (chart.afmv)
			{
				if (!ReferenceEquals(chart.afnj(), chart.afmw))
				{
					crossing = secondaryX;
					scale = secondaryOffset;
					offset = secondaryY;
				}
				else
				{
					crossing = primaryX;
					scale = primaryOffset;
					offset = primaryY;
				}
			}

			// The first matching kind wins, so order matters: kind 60 and the image kinds use a
			// different matching call, and the mcs() test sits after the image test. A series
			// matching no branch adds no items.
			if (series.__n5feceb66ffc86f38d952786c(new TokenKind3[] { (TokenKind3)14 }))
			{
				markerItems.AddRange((ICollection)MarkerFactory.azit(context, series, plotArea, offset, scale, count));
			}
			else if (series.__n5feceb66ffc86f38d952786c(new TokenKind3[] { (TokenKind3)15 }))
			{
				markerItems.AddRange((ICollection)MarkerFactory.azit(context, series, plotArea, count));
			}
			else if (series.__n5feceb66ffc86f38d952786c(new TokenKind3[] { (TokenKind3)16 }))
			{
				markerItems.AddRange((ICollection)MarkerFactory.aziu(context, series, plotArea, count));
			}
			else if (series.__n5feceb66ffc86f38d952786c(new TokenKind3[] { (TokenKind3)37, (TokenKind3)40 }))
			{
				lineItems.AddRange((ICollection)MarkerFactory.aziu(context, series, plotArea, offset, scale, count));
			}
			else if (series.__n5feceb66ffc86f38d952786c(new TokenKind3[] { (TokenKind3)38, (TokenKind3)41 }))
			{
				lineItems.AddRange((ICollection)MarkerFactory.azit(context, series, plotArea, offset, count));
			}
			else if (series.__n5feceb66ffc86f38d952786c(new TokenKind3[] { (TokenKind3)39, (TokenKind3)42 }))
			{
				lineItems.AddRange((ICollection)MarkerFactory.aziu(context, series, plotArea, offset, count));
			}
			else if (series.__n5feceb66ffc86f38d952786c(new TokenKind3[] { (TokenKind3)6 }))
			{
				barItems.AddRange((ICollection)BarChartLayout.BuildColumns(context, chart, series, plotArea, crossing, scale, count));
			}
			else if (series.__n5feceb66ffc86f38d952786c(new TokenKind3[] { (TokenKind3)7 }))
			{
				barItems.AddRange((ICollection)BarChartLayout.BuildBarLayout(context, chart, series, plotArea, count));
			}
			else if (series.__n5feceb66ffc86f38d952786c(new TokenKind3[] { (TokenKind3)8 }))
			{
				barItems.AddRange((ICollection)BarChartLayout.LayoutSeries(context, chart, series, plotArea, count));
			}
			else if (series.__n6b86b273ff34fce19d6b804e(new TokenKind3[] { (TokenKind3)60 }))
			{
				lineItems.AddRange((ICollection)TextFlowHelper.apyy(context, series, plotArea, offset, scale, count));
			}
			else if (series.__n5feceb66ffc86f38d952786c(new TokenKind3[] { (TokenKind3)0 }))
			{
				lineItems.AddRange((ICollection)ListBuilder.jqo(context, chart, series, plotArea, offset, scale, count));
			}
			else if (series.__n5feceb66ffc86f38d952786c(new TokenKind3[] { (TokenKind3)1 }))
			{
				lineItems.AddRange((ICollection)ListBuilder.jqp(context, chart, series, plotArea, offset, count));
			}
			else if (series.__n5feceb66ffc86f38d952786c(new TokenKind3[] { (TokenKind3)2 }))
			{
				lineItems.AddRange((ICollection)ListBuilder.jqo(context, chart, series, plotArea, offset, count));
			}
			else if (series.__n6b86b273ff34fce19d6b804e(new TokenKind3[] { (TokenKind3)44, (TokenKind3)35 }) && !imageDrawn)
			{
				ImageHelper.awkr(context, plotArea, series);
				imageDrawn = true;
			}
			else if (series.mcs())
			{
				radialItems.AddRange((ICollection)RadialLayout.ComputeRadialPoints(context, series, plotArea, count));
			}
			else if (series.__n5feceb66ffc86f38d952786c(new TokenKind3[] { (TokenKind3)12, (TokenKind3)13 }))
			{
				lineItems.AddRange((ICollection)ChartRenderer.BuildSeriesMarkers(context, series, plotArea, offset, scale, count));
			}
		}

		// Runs for every series, whatever fitted is, and scales both mbq() and mbr() against the
		// same plot rectangle.
		for (int index = 0; index < seriesList.Count; index++)
		{
			ChartSeries2 current = (ChartSeries2)seriesList[index];
			MathUtil2.ScaleByExponent(context, current.mbq(), current.__n4a44dc15364204a80fe80e90(), plotArea);
			MathUtil2.ScaleByExponent(context, current.mbr(), current.__n4a44dc15364204a80fe80e90(), plotArea);
		}

		// The axis values are chosen again per series without the afmv override, and only series
		// that have items are painted.
		for (int index = 0; index < seriesList.Count; index++)
		{
			ChartSeries2 current = (ChartSeries2)seriesList[index];
			if (current.mcf() != (Orientation3)1)
			{
				count = secondaryCount;
				crossing = secondaryX;
				scale = secondaryOffset;
				offset = secondaryY;
			}
			else
			{
				count = primaryCount;
				crossing = primaryX;
				scale = primaryOffset;
				offset = primaryY;
			}

			if (current.mbx().Count > 0)
			{
				// Kinds 6, 7 and 8 are painted against the crossing value; every other kind with
				// items is painted against the vertical offset.
				if (current.__n4a44dc15364204a80fe80e90() == (TokenKind3)6
					|| current.__n4a44dc15364204a80fe80e90() == (TokenKind3)7
					|| current.__n4a44dc15364204a80fe80e90() == (TokenKind3)8)
				{
					ElementPainter.jqf(context, current, plotArea, crossing, scale);
				}
				else
				{
					ElementPainter.jqg(context, current, plotArea, offset, scale);
				}
			}
		}

		// The batches are drawn only after all per-series painting, in the order markers, lines,
		// bars, radial points, each batch drawn after the ones before it.
		MarkerFactory.aziv(context, chart, markerItems);
		MarkerFactory.azit(context, chart, lineItems);
		BarChartLayout.RenderColumns(context, chart, plotArea, barItems);
		RadialLayout.DrawPlacedItems(context, chart, radialItems);

		if (chart.afnm().__n5feceb66ffc86f38d952786c())
		{
			ChartLegend.jql(chart, chart.afnm());
		}
		// This AntiAlias section covers the axis labels below and ends with the restore after the
		// afnk labels.
		if (chart.afne().afkp().__nd4735e3a265e16eee03f5971())
		{
			chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
		}

		// For the primary labels, radial series get nested labels. Otherwise, when the flag is on,
		// text data uses cells at primaryX, mcu() series use PaintLabels, and the rest use axis
		// labels at primaryY.
		if (primary.mcs())
		{
			LabelLayout.PaintNestedLabels(context, primarySeries, chart.__n4a44dc15364204a80fe80e90(), plotArea);
		}
		else if (chart.__n4a44dc15364204a80fe80e90().__n19581e27de7ced00ff1ce50b())
		{
			if (primaryIsText)
			{
				LabelLayout.DrawCells(context, chart.__n4a44dc15364204a80fe80e90(), chart.afnj().__n44cb730c420480a0477b505a(), primaryX, plotArea, primaryCount);
			}
			else if (!primary.mcu())
			{
				LabelLayout.DrawAxisLabels(context, chart.__n4a44dc15364204a80fe80e90(), chart.afnj().__n44cb730c420480a0477b505a(), primaryY, plotArea, primaryCount, primaryIsText);
			}
			else
			{
				LabelLayout.PaintLabels(context, chart.__n4a44dc15364204a80fe80e90(), chart.afnj().__n44cb730c420480a0477b505a(), primaryY, plotArea, primary);
			}
		}

		if (secondary.mcs())
		{
			LabelLayout.PaintNestedLabels(context, secondarySeries, chart.afnd(), plotArea);
		}
		else if (chart.afnd().__n19581e27de7ced00ff1ce50b())
		{
			if (secondaryIsText)
			{
				LabelLayout.DrawCells(context, chart.afnd(), chart.afnk().__n44cb730c420480a0477b505a(), secondaryX, plotArea, secondaryCount);
			}
			else if (!secondary.mcu())
			{
				LabelLayout.DrawAxisLabels(context, chart.afnd(), chart.afnk().__n44cb730c420480a0477b505a(), secondaryY, plotArea, secondaryCount, secondaryIsText);
			}
			else
			{
				LabelLayout.PaintLabels(context, chart.afnd(), chart.afnk().__n44cb730c420480a0477b505a(), secondaryY, plotArea, secondary);
			}
		}

		// The afnj labels take the table-based positions: primaryTableY for text data,
		// primaryTableX for non-radial data, and radar drawing for radial series.
		if (chart.afnj().__n19581e27de7ced00ff1ce50b())
		{
			if (primaryIsText)
			{
				LabelLayout.RenderAxis(context, chart.afnj(), chart.__n4a44dc15364204a80fe80e90().__n44cb730c420480a0477b505a(), primaryTableY, plotArea, primary);
			}
			else if (!primary.mcs())
			{
				LabelLayout.DrawDataLabels(context, chart.afnj(), chart.__n4a44dc15364204a80fe80e90().__n44cb730c420480a0477b505a(), primaryTableX, plotArea, primary);
			}
			else
			{
				LabelLayout.DrawRadarSeries(context, primarySeries, chart.afnj(), plotArea);
			}
		}

		if (chart.afnk().__n19581e27de7ced00ff1ce50b())
		{
			if (secondaryIsText)
			{
				LabelLayout.RenderAxis(context, chart.afnk(), chart.afnd().__n44cb730c420480a0477b505a(), secondaryTableY, plotArea, secondary);
			}
			else if (!secondary.mcs())
			{
				// This call passes chart.afnd()'s labels, as the secondary text branch above does.
				LabelLayout.DrawDataLabels(context, chart.afnk(), chart.afnd().__n44cb730c420480a0477b505a(), secondaryTableX, plotArea, secondary);
			}
			else
			{
				LabelLayout.DrawRadarSeries(context, secondarySeries, chart.afnk(), plotArea);
			}
		}

		if (chart.afne().afkp().__nd4735e3a265e16eee03f5971())
		{
			chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(savedHint);
		}

		// A last per-series jqf pass runs after all labels and before the legends.
		for (int index = 0; index < seriesList.Count; index++)
		{
			ChartSeries2 current = (ChartSeries2)seriesList[index];
			ElementPainter.jqf(context, current);
		}

		// Each enabled oeu() block gets the current plot height and width before its legend is
		// drawn; the two secondary ones also need at least one secondary series.
		if (chart.__n4a44dc15364204a80fe80e90().oeu().__n5feceb66ffc86f38d952786c())
		{
			chart.__n4a44dc15364204a80fe80e90().oeu().jqy().__n6b86b273ff34fce19d6b804e(chart.afni().afka.Height);
			chart.__n4a44dc15364204a80fe80e90().oeu().jqy().afku(chart.afni().afka.Width);
			ChartLegend.jql(chart, chart.__n4a44dc15364204a80fe80e90().oeu());
		}
		if (chart.afnj().oeu().__n5feceb66ffc86f38d952786c())
		{
			chart.afnj().oeu().jqy().__n6b86b273ff34fce19d6b804e(chart.afni().afka.Height);
			chart.afnj().oeu().jqy().afku(chart.afni().afka.Width);
			ChartLegend.jql(chart, chart.afnj().oeu());
		}
		if (chart.afnd().oeu().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
		{
			chart.afnd().oeu().jqy().__n6b86b273ff34fce19d6b804e(chart.afni().afka.Height);
			chart.afnd().oeu().jqy().afku(chart.afni().afka.Width);
			ChartLegend.jql(chart, chart.afnd().oeu());
		}
		if (chart.afnk().oeu().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
		{
			chart.afnk().oeu().jqy().__n6b86b273ff34fce19d6b804e(chart.afni().afka.Height);
			chart.afnk().oeu().jqy().afku(chart.afni().afka.Width);
			ChartLegend.jql(chart, chart.afnk().oeu());
		}

		// This AntiAlias section needs both flags and covers only the header; the restore after
		// the header checks only the afne flag.
		if (chart.__ne29c9c180c6279b0b02abd6a() && chart.afne().afkp().__nd4735e3a265e16eee03f5971())
		{
			chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
		}

		// When neither test holds, awmp is placed on the plot's bottom edge with the plot's X and
		// width. Otherwise only X and width are set and Y keeps its earlier value.
		bool horizontal = HasValidCriteria(chart.__n4a44dc15364204a80fe80e90()) || AllItemsMatchAlt(chart.__n6b51d431df5d7f141cbececc());
		if (!horizontal)
		{
			chart.afnf().awmp.X = chart.afni().afka.X;
			chart.afnf().awmp.Y = chart.afni().afka.Bottom;
			chart.afnf().awmp.Width = chart.afni().afka.Width;
		}
		else
		{
			chart.afnf().awmp.X = chart.afni().afka.X;
			chart.afnf().awmp.Width = chart.afni().afka.Width;
		}
		HeaderLayout.jqm(context, chart.afnf(), primaryIsText);
		if (chart.afne().afkp().__nd4735e3a265e16eee03f5971())
		{
			chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(savedHint);
		}

		// colorsByPoint is read before the early return, which skips the whole color section while
		// the hint is already restored.
		bool colorsByPoint = chart.afng().atfr;
		if (!chart.__nc6f3ac57944a531490cd3990())
		{
			return;
		}

		if (chart.afne().afkp().__nd4735e3a265e16eee03f5971() && chart.afng().atfx().afkp().__nd4735e3a265e16eee03f5971())
		{
			chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
		}

		// The single-source color path needs no secondary series, plus a primary of kind 44 or 35
		// or colorsByPoint set; anything else goes to lzh with the text flag.
		if (secondarySeries.Count == 0
			&& (primary.__n4a44dc15364204a80fe80e90() == (TokenKind3)44 || primary.__n4a44dc15364204a80fe80e90() == (TokenKind3)35 || colorsByPoint))
		{
			ChartSeries2 colorSource = primary;
			// For kinds 35 and 36 the source becomes the series with the largest list. A candidate
			// replaces it only when both lists are non-null and its count is strictly greater, so
			// on equal counts the earlier series stays. Example: point counts 3, 5, 5 give series
			// index 1.
			if (primary.__n8527a891e224136950ff32ca() == (TokenKind3)35 || primary.__n8527a891e224136950ff32ca() == (TokenKind3)36)
			{
				for (int index = 1; index < chart.afnh().Count; index++)
				{
					if (chart.afnh().__n5feceb66ffc86f38d952786c(index).__n4fc82b26aecb47d2868c4efb() != null
						&& colorSource.mbw() != null
						&& chart.afnh().__n5feceb66ffc86f38d952786c(index).__n4fc82b26aecb47d2868c4efb().Count > colorSource.mbw().Count)
					{
						colorSource = chart.afnh().aqbq(index);
					}
				}
			}
			ColorUtil.lzk(context, chart.afng(), colorSource);
		}
		else
		{
			ColorUtil.lzh(context, chart.afng(), primaryIsText, primary);
		}

		if (chart.afne().afkp().__nd4735e3a265e16eee03f5971() && chart.afng().atfx().afkp().__nd4735e3a265e16eee03f5971())
		{
			chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(savedHint);
		}
	}
}
