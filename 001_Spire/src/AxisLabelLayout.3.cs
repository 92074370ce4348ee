/*
 * Lays out and draws a whole chart in one pass over a ChartModel, splitting its series into
 * primary and secondary axis groups and computing per-group offsets, scales and modes from the
 * plot rectangle. A dispatch loop sends each series to a type-specific layout helper, which
 * returns entries collected into column, point, bar and radar lists; these are rendered in batches
 * only after per-series extras have been drawn. Axis labels, per-series drawing, a table row and a
 * legend follow, in that order. The graphics text rendering hint is switched to AntiAlias around
 * some of these stages and put back to the value captured at the start.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct AxisLabelLayout
{
	/// <summary>
	/// If the chart has no series, or ResolveMode over all series returns 0, this returns early.
	/// ArrangeChart (when aggr is false) and ChartRenderer2.tbp(chart) have already run by then,
	/// and the text hint has not yet been changed, so nothing needs restoring.
	/// </summary>
	internal static void BuildChartShapes(ChartModel chart)
	{
		if (!chart.aggr)
		{
			ArrangeChart(chart);
		}
		// Captured before any later step sets AntiAlias, so every restore below returns to the
		// hint the caller had.
		TextRenderingHint originalHint = chart.__n0b918943df0962bc7a1824c0().__ne629fa6598d732768f7c726b();
		ChartRenderer2.tbp(chart);
		RenderContext3 context = chart.__n0b918943df0962bc7a1824c0();
		ChartBuilder allSeries = chart.aggy();
		if (chart.aggy().Count == 0)
		{
			return;
		}
		if (ResolveMode(chart.aggy().avly()) == 0)
		{
			return;
		}

		// Series are split by avkr(): AxisGroup.Primary goes to primarySeries, anything else to
		// secondarySeries. For example, series A (primary), B (secondary), C (primary) give
		// primarySeries [A, C] and secondarySeries [B].
		ChartBuilder primarySeries = new ChartBuilder(chart);
		ChartBuilder secondarySeries = new ChartBuilder(chart);
		foreach (ChartSeries2 series in allSeries)
		{
			if (series.avkr() == AxisGroup.Primary)
			{
				primarySeries.avlr(series);
			}
			else
			{
				secondarySeries.avlr(series);
			}
		}

		// With no primary series, a placeholder Column series with a null argument stands in.
		// IsBarChartType and the Radar, Scatter and Bubble checks below then see Column rather
		// than failing on an empty group.
		ChartSeries2 firstPrimary = primarySeries.Count > 0 ? primarySeries.avlr(0) : new ChartSeries2(chart, null, ChartType_Chart.Column);
		ChartSeries2 firstSecondary = new ChartSeries2(chart, null, ChartType_Chart.Column);
		if (secondarySeries.Count > 0)
		{
			firstSecondary = (ChartSeries2)secondarySeries.__n5feceb66ffc86f38d952786c(0);
		}

		bool primaryIsBar = IsBarChartType(firstPrimary.__n7902699be42c8a8e46fbbb45());
		bool secondaryIsBar = IsBarChartType(firstSecondary.__n7902699be42c8a8e46fbbb45());
		// Each group's mode comes from its own series only; it is chosen per series in the
		// dispatch loop.
		int primaryMode = ResolveMode(primarySeries.avly());
		int secondaryMode = ResolveMode(secondarySeries.avly());
		// atii() is read before atij() is called, and plotArea is read after it. Because Rectangle
		// is a struct, plotArea is a copy of athi taken at this point.
		bool skipSeries = chart.aggz().atii();
		chart.aggz().atij();
		Rectangle plotArea = chart.aggz().athi;
		// chart.agha() pairs with the primary group and chart.aghb() with the secondary. The same
		// is true of __n6b51d431df5d7f141cbececc() and aggt(), as the DrawCellBorders calls below
		// show. X offsets use the plot's X and width, and Y offsets use its Y and height.
		float primaryXOffset = InterpolateShapeValue(chart.agha(), plotArea.X, plotArea.Width, primaryIsBar);
		double primaryScale = chart.agha().__n4b227777d4dd1fc61c6f884f();
		float secondaryXOffset = InterpolateShapeValue(chart.aghb(), plotArea.X, plotArea.Width, secondaryIsBar);
		double secondaryScale = chart.aghb().__n4b227777d4dd1fc61c6f884f();
		float primaryYOffset = InterpolateShapeValue(chart.agha(), plotArea.Y, plotArea.Height, primaryIsBar);
		float secondaryYOffset = InterpolateShapeValue(chart.aghb(), plotArea.Y, plotArea.Height, secondaryIsBar);
		float primaryValueOffset = ComputeOffset(chart.__n6b51d431df5d7f141cbececc(), plotArea.Y, plotArea.Height, primaryIsBar, primarySeries);
		float secondaryValueOffset = ComputeOffset(chart.aggt(), plotArea.Y, plotArea.Height, secondaryIsBar, secondarySeries);
		float primaryCategoryOffset = 0f;
		float secondaryCategoryOffset = 0f;

		// For Scatter and Bubble, the offset along X is interpolated with the bar flag inverted.
		// Other types use ComputeOffset with the group's series list.
		if (firstPrimary.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Bubble || firstPrimary.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Scatter)
		{
			primaryCategoryOffset = InterpolateShapeValue(chart.__n6b51d431df5d7f141cbececc(), plotArea.X, plotArea.Width, !primaryIsBar);
		}
		else
		{
			primaryCategoryOffset = ComputeOffset(chart.__n6b51d431df5d7f141cbececc(), plotArea.X, plotArea.Width, primaryIsBar, primarySeries);
		}

		if (firstSecondary.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Bubble || firstSecondary.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Scatter)
		{
			secondaryCategoryOffset = InterpolateShapeValue(chart.aggt(), plotArea.X, plotArea.Width, !secondaryIsBar);
		}
		else
		{
			secondaryCategoryOffset = ComputeOffset(chart.aggt(), plotArea.X, plotArea.Width, secondaryIsBar, secondarySeries);
		}

		// Radar groups get radial layout from their own mode. Other types get cell borders drawn
		// for both axes of the group, using the group's first series.
		if (firstPrimary.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Radar || firstPrimary.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.RadarFilled)
		{
			ChartLabelLayout.LayoutRadially(context, chart.agha(), plotArea, primaryMode);
		}
		else
		{
			ChartLabelLayout.DrawCellBorders(context, chart.__n6b51d431df5d7f141cbececc(), plotArea, primaryIsBar, firstPrimary);
			ChartLabelLayout.DrawCellBorders(context, chart.agha(), plotArea, primaryIsBar, firstPrimary);
		}

		if (firstSecondary.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Radar || firstSecondary.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.RadarFilled)
		{
			ChartLabelLayout.LayoutRadially(context, chart.aghb(), plotArea, secondaryMode);
		}
		else
		{
			ChartLabelLayout.DrawCellBorders(context, chart.aggt(), plotArea, secondaryIsBar, firstSecondary);
			ChartLabelLayout.DrawCellBorders(context, chart.aghb(), plotArea, secondaryIsBar, firstSecondary);
		}

		int mode = 0;
		float xOffset = 0f;
		float yOffset = 0f;
		double scale = 0d;
		IList seriesList = allSeries.avlz();
		ArrayList columnEntries = new ArrayList();
		ArrayList pointEntries = new ArrayList();
		ArrayList barEntries = new ArrayList();
		ArrayList radarEntries = new ArrayList();
		bool pieRendered = false;

		// When skipSeries is true, no entries are collected and nothing is drawn by this loop. The
		// later loops over seriesList still run.
		for (int index = 0; index < seriesList.Count && !skipSeries; index++)
		{
			ChartSeries2 series = (ChartSeries2)seriesList[index];
			if (series.avkr() == AxisGroup.Primary)
			{
				mode = primaryMode;
				xOffset = primaryXOffset;
				scale = primaryScale;
				yOffset = primaryYOffset;
			}
			else
			{
				mode = secondaryMode;
				xOffset = secondaryXOffset;
				scale = secondaryScale;
				yOffset = secondaryYOffset;
			}
			// When aggj is set, the offsets and scale follow whether agha() is the same object as
			// aggk, overriding the series' axis group. mode still comes from the series' own
			// group.
			if (chart.aggj)
			{
				if (object.ReferenceEquals(chart.agha(), chart.aggk))
				{
					xOffset = primaryXOffset;
					scale = primaryScale;
					yOffset = primaryYOffset;
				}
				else
				{
					xOffset = secondaryXOffset;
					scale = secondaryScale;
					yOffset = secondaryYOffset;
				}
			}

			// The branches are tried in order, and only the first match runs. A series whose type
			// matches none of them adds nothing. Column, line, area and bubble checks use avka,
			// while scatter, pie and radar use __n6b86b273ff34fce19d6b804e.
			if (series.avka(new ChartType_Chart[] { ChartType_Chart.Column }))
			{
				columnEntries.AddRange(ChartLayout2.LayoutBars(context, series, plotArea, yOffset, scale, mode));
			}
			else if (series.avka(new ChartType_Chart[] { ChartType_Chart.ColumnStacked }))
			{
				// The stacked and 100%-stacked column variants receive neither offset nor scale,
				// only the plot area and mode.
				columnEntries.AddRange(ChartLayout2.BuildLabelRows(context, series, plotArea, mode));
			}
			else if (series.avka(new ChartType_Chart[] { ChartType_Chart.Column100PercentStacked }))
			{
				columnEntries.AddRange(ChartLayout2.batq(context, series, plotArea, mode));
			}
			else if (series.avka(new ChartType_Chart[] { ChartType_Chart.Line, ChartType_Chart.LineWithDataMarkers }))
			{
				pointEntries.AddRange(ChartLayout2.LayoutSeriesLabels(context, series, plotArea, yOffset, scale, mode));
			}
			else if (series.avka(new ChartType_Chart[] { ChartType_Chart.LineStacked, ChartType_Chart.LineStackedWithDataMarkers }))
			{
				pointEntries.AddRange(ChartLayout2.BuildLayout(context, series, plotArea, yOffset, mode));
			}
			else if (series.avka(new ChartType_Chart[] { ChartType_Chart.Line100PercentStacked, ChartType_Chart.Line100PercentStackedWithDataMarkers }))
			{
				pointEntries.AddRange(ChartLayout2.batq(context, series, plotArea, yOffset, mode));
			}
			else if (series.avka(new ChartType_Chart[] { ChartType_Chart.Bar }))
			{
				barEntries.AddRange(ChartLayoutHelper2.LayoutLabels(context, chart, series, plotArea, xOffset, scale, mode));
			}
			else if (series.avka(new ChartType_Chart[] { ChartType_Chart.BarStacked }))
			{
				barEntries.AddRange(ChartLayoutHelper2.ComputeBarLayout(context, chart, series, plotArea, mode));
			}
			else if (series.avka(new ChartType_Chart[] { ChartType_Chart.Bar100PercentStacked }))
			{
				barEntries.AddRange(ChartLayoutHelper2.LayoutBars(context, chart, series, plotArea, mode));
			}
			else if (series.__n6b86b273ff34fce19d6b804e(new ChartType_Chart[] { ChartType_Chart.Scatter }))
			{
				pointEntries.AddRange(ChartLayoutHelper3.LayoutDataPoints(context, series, plotArea, yOffset, scale, mode));
			}
			else if (series.avka(new ChartType_Chart[] { ChartType_Chart.Area }))
			{
				pointEntries.AddRange(BezierOutline.BuildPoints(context, chart, series, plotArea, yOffset, scale, mode));
			}
			else if (series.avka(new ChartType_Chart[] { ChartType_Chart.AreaStacked }))
			{
				pointEntries.AddRange(BezierOutline.BuildSeriesPoints(context, chart, series, plotArea, yOffset, mode));
			}
			else if (series.avka(new ChartType_Chart[] { ChartType_Chart.Area100PercentStacked }))
			{
				pointEntries.AddRange(BezierOutline.CollectPoints(context, chart, series, plotArea, yOffset, mode));
			}
			else if (series.__n6b86b273ff34fce19d6b804e(new ChartType_Chart[] { ChartType_Chart.Pie, ChartType_Chart.Doughnut }) && !pieRendered)
			{
				PieLabelLayout.RenderChart(context, plotArea, series);
				pieRendered = true;
			}
			else if (series.__n6b86b273ff34fce19d6b804e(new ChartType_Chart[] { ChartType_Chart.Radar, ChartType_Chart.RadarFilled }))
			{
				radarEntries.AddRange(GridLinesBuilder.axpz(context, series, plotArea, mode));
			}
			else if (series.avka(new ChartType_Chart[] { ChartType_Chart.Bubble, ChartType_Chart.Bubble3D }))
			{
				pointEntries.AddRange(BubbleChartLayout.BuildSeriesEntries(context, series, plotArea, yOffset, scale, mode));
			}
		}

		// For every series, rcb is called with avkd() and then avke(), before any batched entries
		// are rendered. Anything these calls draw therefore sits beneath the column, point, bar
		// and radar output.
		for (int index = 0; index < seriesList.Count; index++)
		{
			ChartSeries2 series = (ChartSeries2)seriesList[index];
			MathHelper3.rcb(context, series.avkd(), series.__n7902699be42c8a8e46fbbb45(), plotArea);
			MathHelper3.rcb(context, series.avke(), series.__n7902699be42c8a8e46fbbb45(), plotArea);
		}

		// Here the offsets follow only the series' axis group, unlike the collection loop. Series
		// with an empty avkk() are passed over.
		for (int index = 0; index < seriesList.Count; index++)
		{
			ChartSeries2 series = (ChartSeries2)seriesList[index];
			if (series.avkr() == AxisGroup.Primary)
			{
				xOffset = primaryXOffset;
				scale = primaryScale;
				yOffset = primaryYOffset;
			}
			else
			{
				xOffset = secondaryXOffset;
				scale = secondaryScale;
				yOffset = secondaryYOffset;
			}
			if (series.avkk().Count > 0)
			{
				// The three Bar types go to tbp with the X offset, and every other type goes to
				// tbq with the Y offset. This matches the bar orientation used for offsets above.
				if (series.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Bar || series.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.BarStacked || series.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Bar100PercentStacked)
				{
					ChartRenderer2.tbp(context, series, plotArea, xOffset, scale);
				}
				else
				{
					ChartRenderer2.tbq(context, series, plotArea, yOffset, scale);
				}
			}
		}

		// The batches are drawn in this fixed order: columns, points, bars, then radar. A later
		// batch paints over an earlier one.
		ChartLayout2.RenderColumnEntries(context, chart, columnEntries);
		ChartLayout2.RenderPoints(context, chart, pointEntries);
		ChartLayoutHelper2.DrawLabelBatch(context, chart, plotArea, barEntries);
		GridLinesBuilder.axpz(context, chart, radarEntries);

		if (chart.aghd().ahvf())
		{
			chart.aghd().__n5feceb66ffc86f38d952786c();
		}
		// AntiAlias is set here only when aggu().athx().vcs() holds. The same condition is checked
		// again before restoring originalHint after the axis labels.
		if (chart.aggu().athx().vcs())
		{
			chart.__n0b918943df0962bc7a1824c0().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
		}

		// The labels for the axis from __n6b51d431df5d7f141cbececc() are chosen by the first
		// primary series. avlc() takes the radial path. Otherwise the labels are drawn only when
		// that axis's __n19581e27de7ced00ff1ce50b() is true and the type is not Radar.
		if (firstPrimary.avlc())
		{
			ChartLabelLayout.LayOutRadialItems(context, primarySeries, chart.__n6b51d431df5d7f141cbececc(), plotArea);
		}
		else if (chart.__n6b51d431df5d7f141cbececc().__n19581e27de7ced00ff1ce50b() && firstPrimary.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.Radar && firstPrimary.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.RadarFilled)
		{
			if (primaryIsBar)
			{
				// Bar groups position these labels with the X offset; Scatter, Bubble and other
				// types use the Y offset.
				ChartLabelLayout.LayoutNodes(context, chart.__n6b51d431df5d7f141cbececc(), chart.agha().__n2c624232cdd221771294dfbb(), primaryXOffset, plotArea, primaryMode);
			}
			else if (firstPrimary.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Scatter || firstPrimary.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Bubble)
			{
				ChartLabelLayout.LayoutRuns(context, chart.__n6b51d431df5d7f141cbececc(), chart.agha().__n2c624232cdd221771294dfbb(), primaryYOffset, plotArea, firstPrimary);
			}
			else
			{
				ChartLabelLayout.LayoutLabels(context, chart.__n6b51d431df5d7f141cbececc(), chart.agha().__n2c624232cdd221771294dfbb(), primaryYOffset, plotArea, primaryMode, primaryIsBar);
			}
		}

		if (firstSecondary.avlc())
		{
			ChartLabelLayout.LayOutRadialItems(context, secondarySeries, chart.aggt(), plotArea);
		}
		else if (chart.aggt().__n19581e27de7ced00ff1ce50b() && firstSecondary.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.Radar && firstSecondary.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.RadarFilled)
		{
			if (secondaryIsBar)
			{
				ChartLabelLayout.LayoutNodes(context, chart.aggt(), chart.aghb().__n2c624232cdd221771294dfbb(), secondaryXOffset, plotArea, secondaryMode);
			}
			else if (firstSecondary.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Scatter || firstSecondary.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Bubble)
			{
				ChartLabelLayout.LayoutRuns(context, chart.aggt(), chart.aghb().__n2c624232cdd221771294dfbb(), secondaryYOffset, plotArea, firstSecondary);
			}
			else
			{
				ChartLabelLayout.LayoutLabels(context, chart.aggt(), chart.aghb().__n2c624232cdd221771294dfbb(), secondaryYOffset, plotArea, secondaryMode, secondaryIsBar);
			}
		}

		// For the agha() axis, Bar groups use primaryValueOffset and Radar groups draw radial
		// labels. Every other type uses primaryCategoryOffset, which was computed along X.
		if (chart.agha().__n19581e27de7ced00ff1ce50b())
		{
			if (primaryIsBar)
			{
				ChartLabelLayout.LayoutChartLabels(context, chart.agha(), chart.__n6b51d431df5d7f141cbececc().__n2c624232cdd221771294dfbb(), primaryValueOffset, plotArea, firstPrimary);
			}
			else if (firstPrimary.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Radar || firstPrimary.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.RadarFilled)
			{
				ChartLabelLayout.DrawRadialLabels(context, primarySeries, chart.agha(), plotArea);
			}
			else
			{
				ChartLabelLayout.LayoutDataLabels(context, chart.agha(), chart.__n6b51d431df5d7f141cbececc().__n2c624232cdd221771294dfbb(), primaryCategoryOffset, plotArea, firstPrimary);
			}
		}

		if (chart.aghb().__n19581e27de7ced00ff1ce50b())
		{
			if (secondaryIsBar)
			{
				ChartLabelLayout.LayoutChartLabels(context, chart.aghb(), chart.aggt().__n2c624232cdd221771294dfbb(), secondaryValueOffset, plotArea, firstSecondary);
			}
			else if (firstSecondary.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Radar || firstSecondary.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.RadarFilled)
			{
				ChartLabelLayout.DrawRadialLabels(context, secondarySeries, chart.aghb(), plotArea);
			}
			else
			{
				ChartLabelLayout.LayoutDataLabels(context, chart.aghb(), chart.__n6b51d431df5d7f141cbececc().__n2c624232cdd221771294dfbb(), secondaryCategoryOffset, plotArea, firstSecondary);
			}
		}

		if (chart.aggu().athx().vcs())
		{
			chart.__n0b918943df0962bc7a1824c0().__n5feceb66ffc86f38d952786c(originalHint);
		}

		// The hint is toggled around each tbp(context, series) call separately. This happens only
		// when both aggu() and aggz() report vcs(), and each call is left with originalHint
		// restored afterwards.
		for (int index = 0; index < seriesList.Count; index++)
		{
			if (chart.aggu().athx().vcs() && chart.aggz().athx().vcs())
			{
				chart.__n0b918943df0962bc7a1824c0().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
			}
			ChartSeries2 series = (ChartSeries2)seriesList[index];
			ChartRenderer2.tbp(context, series);
			if (chart.aggu().athx().vcs() && chart.aggz().athx().vcs())
			{
				chart.__n0b918943df0962bc7a1824c0().__n5feceb66ffc86f38d952786c(originalHint);
			}
		}

		// The primary axes are checked without regard to series count. The secondary axes (aggt,
		// aghb) are acted on only when at least one secondary series exists.
		if (chart.__n6b51d431df5d7f141cbececc().ahxx().ahvf())
		{
			chart.__n6b51d431df5d7f141cbececc().ahxx().__n5feceb66ffc86f38d952786c();
		}
		if (chart.agha().ahxx().ahvf())
		{
			chart.agha().ahxx().__n5feceb66ffc86f38d952786c();
		}
		if (chart.aggt().ahxx().ahvf() && secondarySeries.Count > 0)
		{
			chart.aggt().ahxx().__n5feceb66ffc86f38d952786c();
		}
		if (chart.aghb().ahxx().ahvf() && secondarySeries.Count > 0)
		{
			chart.aghb().ahxx().__n5feceb66ffc86f38d952786c();
		}

		// athi is read fresh here rather than from plotArea. When ShouldSkipSeries holds, baup
		// keeps its own Y; otherwise the row is placed at the bottom edge of athi. In both cases
		// it spans the same X and width.
		if (chart.__n624b60c58c9d8bfb6ff1886c())
		{
			if (ShouldSkipSeries(chart.__n6b51d431df5d7f141cbececc()))
			{
				chart.aggv().baup.X = chart.aggz().athi.X;
				chart.aggv().baup.Width = chart.aggz().athi.Width;
			}
			else
			{
				chart.aggv().baup.X = chart.aggz().athi.X;
				chart.aggv().baup.Y = chart.aggz().athi.Bottom;
				chart.aggv().baup.Width = chart.aggz().athi.Width;
			}
			TableRenderer.DrawRow(context, chart.aggv(), chart.aggv().baup.X, chart.aggv().baup.Y, chart.aggv().baup.Width, primaryIsBar);
		}

		bool includeAllSeries = chart.__n19581e27de7ced00ff1ce50b().ajrm;
		if (chart.__neb1e33e8a81b697b75855af6())
		{
			if (chart.aggu().athx().vcs() && chart.__n19581e27de7ced00ff1ce50b().ajrq().athx().vcs())
			{
				chart.__n0b918943df0962bc7a1824c0().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
			}

			// The single-series legend path is taken only with no secondary series and when the
			// first primary series is Pie or Doughnut, or ajrm is set. Any other case goes to fdq
			// with the bar flag.
			if (secondarySeries.Count == 0 && (firstPrimary.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Pie || firstPrimary.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Doughnut || includeAllSeries))
			{
				ChartSeries2 legendSeries = firstPrimary;
				// For doughnuts, the loop starts at index 1 and switches to any series whose
				// __n4fc82b26aecb47d2868c4efb() count exceeds the current choice's avkj() count.
				// For example, if index 1 reports 5 against 3, it is taken, and later series are
				// compared against its own avkj() count.
				if (firstPrimary.__n8527a891e224136950ff32ca() == ChartType_Chart.Doughnut || firstPrimary.__n8527a891e224136950ff32ca() == ChartType_Chart.DoughnutExploded)
				{
					for (int index = 1; index < chart.aggy().Count; index++)
					{
						if (chart.aggy().__n5feceb66ffc86f38d952786c(index).__n4fc82b26aecb47d2868c4efb() != null
							&& legendSeries.avkj() != null
							&& chart.aggy().__n5feceb66ffc86f38d952786c(index).__n4fc82b26aecb47d2868c4efb().Count > legendSeries.avkj().Count)
						{
							legendSeries = chart.aggy().avlr(index);
						}
					}
				}
				ChartLayout.fds(context, chart.__n19581e27de7ced00ff1ce50b(), legendSeries);
			}
			else
			{
				ChartLayout.fdq(context, chart.__n19581e27de7ced00ff1ce50b(), primaryIsBar, firstPrimary);
			}

			// Restores the hint only under the same pair of conditions that set AntiAlias before
			// the legend was drawn.
			if (chart.aggu().athx().vcs() && chart.__n19581e27de7ced00ff1ce50b().ajrq().athx().vcs())
			{
				chart.__n0b918943df0962bc7a1824c0().__n5feceb66ffc86f38d952786c(originalHint);
			}
		}

		// This runs last, after every drawing stage including the legend, and receives aggu()'s
		// athi rectangle.
		chart.aggu().athy().__n5feceb66ffc86f38d952786c(chart.aggu().athi);
	}
}
