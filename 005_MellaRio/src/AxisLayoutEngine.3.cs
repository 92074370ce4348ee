/*
 * Renders one chart from its source. It arranges the layout if needed and draws the frame. It then
 * splits the series into primary and secondary axis groups and derives the axis positions from the
 * plot-area bounds. Each series is routed by chart type to a layout builder whose items collect in
 * four lists, and those lists are painted after the drop/high-low lines and markers. Axes, axis
 * titles, the data table and the legend follow in that order. Each text-drawing stage switches to
 * anti-aliased text when the chart area asks for it, then restores the rendering hint saved at the
 * start.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial class AxisLayoutEngine
{
	/// -----------------------------------------------------------------------------
	/// <summary>
	/// 呈现绘制的图表
	/// </summary>
	/// <param name="source"></param>
	/// -----------------------------------------------------------------------------
	internal static void RunLayout(SeriesSource source)
	{
		// Layout must exist before anything is drawn, so arranging happens only on the first call
		// that finds the source unarranged.
		if (!source.IsArranged)
			Arrange(source);

		// The hint is captured before any drawing, so every later anti-alias switch can put back
		// the caller's setting.
		TextRenderingHint hint = source.GetRenderContext().GetTextRenderingHint();
		FrameRenderer.Render(source);
		RenderContext2 context = source.GetRenderContext();
		SeriesCollection allSeries = source.GetSeriesCollection();

		// These returns come after the frame render, so a chart with no series, or with series but
		// zero groups, still gets its frame and nothing else.
		if (source.GetSeriesCollection().Count == 0)
			return;
		if (CountItems((IList)source.GetSeriesCollection().GetGroups()) == 0)
			return;

		SeriesCollection primarySeries = new SeriesCollection(source);
		SeriesCollection secondarySeries = new SeriesCollection(source);
		// Any axis group other than None2 counts as secondary; everything else is primary.
		foreach (ChartSeries item in allSeries)
		{
			if (item.GetAxisGroup() != AxisKind2.None2)
				secondarySeries.Add(item);
			else
				primarySeries.Add(item);
		}

		// When a group is empty, a placeholder series built with null and Unspecified stands in,
		// so the type checks below always have an object to query.
		ChartSeries primary = primarySeries.Count > 0 ? primarySeries.GetSeries(0) : new ChartSeries(source, null, TokenKind.Unspecified);
		ChartSeries secondary = new ChartSeries(source, null, TokenKind.Unspecified);
		if (secondarySeries.Count > 0)
			secondary = (ChartSeries)secondarySeries.GetItem(0);

		// These flags are passed into every interpolation and axis call and choose which
		// coordinate feeds the value axis (X when set, Y otherwise, see the axis block further
		// down).
		bool primaryReversed = IsAnchorValue(primary.GetChartType());
		bool secondaryReversed = IsAnchorValue(secondary.GetChartType());
		int primaryGroups = CountItems((IList)primarySeries.GetGroups());
		int secondaryGroups = CountItems((IList)secondarySeries.GetGroups());
		// An empty plot area skips only the per-series layout loop; lines, markers, axes, titles
		// and legend are still processed.
		bool skipSeries = source.GetPlotArea().IsEmpty();

		// For Automatic2 and Doughnut base types the plot area layout is reset instead of a
		// background being drawn.
		if (primary.GetBaseType() == TokenKind.Automatic2 || primary.GetBaseType() == TokenKind.Doughnut)
			source.GetPlotArea().ResetLayout();
		else
			ChartBackground.Draw(context, source.GetPlotArea());

		// Rectangle is a struct, so this is a copy of the bounds taken after any reset above; the
		// sizing loops below reread the live plot-area bounds.
		Rectangle bounds = source.GetPlotArea().Bounds;
		float primaryX = InterpolateValue(source.GetPrimaryCategoryAxis(), bounds.X, bounds.Width, primaryReversed);
		double primaryCross = source.GetPrimaryCategoryAxis().GetCrossValue();
		float secondaryX = InterpolateValue(source.GetSecondaryCategoryAxis(), bounds.X, bounds.Width, secondaryReversed);
		double secondaryCross = source.GetSecondaryCategoryAxis().GetCrossValue();
		float primaryY = InterpolateValue(source.GetPrimaryCategoryAxis(), bounds.Y, bounds.Height, primaryReversed);
		float secondaryY = InterpolateValue(source.GetSecondaryCategoryAxis(), bounds.Y, bounds.Height, secondaryReversed);
		float primaryValueY = InterpolateWithCurve(source.GetPrimaryValueAxis(), bounds.Y, bounds.Height, primaryReversed, primarySeries);
		float secondaryValueY = InterpolateWithCurve(source.GetSecondaryValueAxis(), bounds.Y, bounds.Height, secondaryReversed, secondarySeries);

		float primaryValueX;
		// Text2 and Column charts use plain interpolation with the reversed flag inverted; other
		// types use the curve-aware variant, which also receives the group's series.
		if (primary.GetChartType() == TokenKind.Text2 || primary.GetChartType() == TokenKind.Column)
			primaryValueX = InterpolateValue(source.GetPrimaryValueAxis(), bounds.X, bounds.Width, !primaryReversed);
		else
			primaryValueX = InterpolateWithCurve(source.GetPrimaryValueAxis(), bounds.X, bounds.Width, primaryReversed, primarySeries);

		float secondaryValueX;
		if (secondary.GetChartType() == TokenKind.Text2 || secondary.GetChartType() == TokenKind.Column)
			secondaryValueX = InterpolateValue(source.GetSecondaryValueAxis(), bounds.X, bounds.Width, !secondaryReversed);
		else
			secondaryValueX = InterpolateWithCurve(source.GetSecondaryValueAxis(), bounds.X, bounds.Width, secondaryReversed, secondarySeries);

		// A radial chart arranges only its category axis, by group count; other charts arrange the
		// value axis first and then the category axis.
		if (primary.IsRadial())
		{
			ValueFormatter.ArrangeAxis(context, source.GetPrimaryCategoryAxis(), bounds, primaryGroups);
		}
		else
		{
			ValueFormatter.ArrangeAxis(context, source.GetPrimaryValueAxis(), bounds, primaryReversed, primary);
			ValueFormatter.ArrangeAxis(context, source.GetPrimaryCategoryAxis(), bounds, primaryReversed, primary);
		}

		if (secondary.IsRadial())
		{
			ValueFormatter.ArrangeAxis(context, source.GetSecondaryCategoryAxis(), bounds, secondaryGroups);
		}
		else
		{
			ValueFormatter.ArrangeAxis(context, source.GetSecondaryValueAxis(), bounds, secondaryReversed, secondary);
			ValueFormatter.ArrangeAxis(context, source.GetSecondaryCategoryAxis(), bounds, secondaryReversed, secondary);
		}

		// Every series frame, every point shape and every marker shape gets its model sized to the
		// full plot area.
		for (int on = 0; on < allSeries.Count; on++)
		{
			// 设置图表主体背景大小
			ShapeNode frame = allSeries.GetSeries(on).GetFrameShape();
			frame.GetModel().SetWidth(source.GetPlotArea().Bounds.Width);
			frame.GetModel().SetHeight(source.GetPlotArea().Bounds.Height);

			// The bound comes from the value count while the shapes come from the point list, so
			// each series needs at least as many points as values.
			for (int tr = 0; tr < allSeries.GetItem(on).GetValues().Count; tr++)
			{
				ShapeNode pointShape = allSeries.GetSeries(on).GetPoints().GetAt(tr).GetShape();
				pointShape.GetModel().SetWidth(source.GetPlotArea().Bounds.Width);
				pointShape.GetModel().SetHeight(source.GetPlotArea().Bounds.Height);
			}

			for (int add = 0; add < allSeries.GetSeries(on).GetMarkers().Count; add++)
			{
				Marker marker = allSeries.GetSeries(on).GetMarkers().GetAt(add);
				marker.GetShape().GetModel().SetWidth(source.GetPlotArea().Bounds.Width);
				marker.GetShape().GetModel().SetHeight(source.GetPlotArea().Bounds.Height);
			}
		}

		// These locals carry the current series' axis parameters and are reassigned per series in
		// both loops below.
		int groupCount = 0;
		float offset = 0f;
		float size = 0f;
		double cross = 0d;
		IList seriesList = allSeries.GetOrderedList();
		ArrayList pointItems = new ArrayList();
		ArrayList areaItems = new ArrayList();
		ArrayList barItems = new ArrayList();
		ArrayList radialItems = new ArrayList();
		bool areaArranged = false;

		for (int hdc = 0; hdc < seriesList.Count && !skipSeries; hdc++)
		{
			ChartSeries series = (ChartSeries)seriesList[hdc];
			if (series.GetAxisGroup() != AxisKind2.None2)
			{
				groupCount = secondaryGroups;
				offset = secondaryX;
				cross = secondaryCross;
				size = secondaryY;
			}
			else
			{
				groupCount = primaryGroups;
				offset = primaryX;
				cross = primaryCross;
				size = primaryY;
			}

			// With a shared scale, offset, cross and size follow whichever category axis is the
			// scale axis, but the group count still follows the series' own axis group.
			if (source.UseSharedScale)
			{
				if (source.GetPrimaryCategoryAxis() != source.ScaleAxis)
				{
					offset = secondaryX;
					cross = secondaryCross;
					size = secondaryY;
				}
				else
				{
					offset = primaryX;
					cross = primaryCross;
					size = primaryY;
				}
			}

			// The first matching branch wins, so order matters; Column and Automatic2/Image2 use
			// HasAnyType while the rest use IsAnyType.
			if (series.IsAnyType(new TokenKind[] { TokenKind.Unspecified }))
				pointItems.AddRange(CurvePoints.Compose(context, series, bounds, size, cross, groupCount));
			else if (series.IsAnyType(new TokenKind[] { TokenKind.Scatter }))
				pointItems.AddRange(CurvePoints.Compose(context, series, bounds, groupCount));
			else if (series.IsAnyType(new TokenKind[] { TokenKind.ScatterLine }))
				pointItems.AddRange(CurvePoints.Layout(context, series, bounds, groupCount));
			else if (series.IsAnyType(new TokenKind[] { TokenKind.Area, TokenKind.Area3D }))
				areaItems.AddRange(CurvePoints.Layout(context, series, bounds, size, cross, groupCount));
			else if (series.IsAnyType(new TokenKind[] { TokenKind.StackedArea, TokenKind.StackedArea3D }))
				areaItems.AddRange(CurvePoints.Compose(context, series, bounds, size, groupCount));
			else if (series.IsAnyType(new TokenKind[] { TokenKind.PercentArea, TokenKind.PercentArea3D }))
				areaItems.AddRange(CurvePoints.Layout(context, series, bounds, size, groupCount));
			else if (series.IsAnyType(new TokenKind[] { TokenKind.Bar }))
				barItems.AddRange(ChartLayout.CollectRows(context, source, series, bounds, offset, cross, groupCount));
			else if (series.IsAnyType(new TokenKind[] { TokenKind.StackedBar }))
				barItems.AddRange(ChartLayout.BuildLayoutItems(context, source, series, bounds, groupCount));
			else if (series.IsAnyType(new TokenKind[] { TokenKind.PercentBar }))
				barItems.AddRange(ChartLayout.ArrangeBars(context, source, series, bounds, groupCount));
			else if (series.HasAnyType(new TokenKind[] { TokenKind.Column }))
				areaItems.AddRange(ColumnBuilder.Build(context, series, bounds, size, cross, groupCount));
			else if (series.IsAnyType(new TokenKind[1]))
				areaItems.AddRange(LineGroupBuilder.Build(context, source, series, bounds, size, cross, groupCount));
			else if (series.IsAnyType(new TokenKind[] { TokenKind.StackedLine }))
				areaItems.AddRange(LineGroupBuilder.BuildStacked(context, source, series, bounds, size, groupCount));
			else if (series.IsAnyType(new TokenKind[] { TokenKind.Default2 }))
				areaItems.AddRange(LineGroupBuilder.Build(context, source, series, bounds, size, groupCount));
			else if (series.HasAnyType(new TokenKind[] { TokenKind.Automatic2, TokenKind.Image2 }) && !areaArranged)
			{
				// Only the first Automatic2/Image2 series is arranged; later ones fail the flag
				// check and fall through to the radial and Text2/Bubble branches.
				ChartAreaLayout.Arrange(context, bounds, series);
				areaArranged = true;
			}
			else if (series.IsRadial())
				radialItems.AddRange(RadialLayout.ComputePoints(context, series, bounds, groupCount));
			else if (series.IsAnyType(new TokenKind[] { TokenKind.Text2, TokenKind.Bubble }))
				areaItems.AddRange(ElementPainter.Collect(context, series, bounds, size, cross, groupCount));
		}

		// High-low and drop lines are drawn for every series, even when the layout loop was
		// skipped, and before the collected items are painted.
		for (int pts = 0; pts < seriesList.Count; pts++)
		{
			ChartSeries series = (ChartSeries)seriesList[pts];
			ChartRenderer.DrawSegments(context, series.GetHighLowLines(), series.GetChartType(), bounds);
			ChartRenderer.DrawSegments(context, series.GetDropLines(), series.GetChartType(), bounds);
		}

		// Markers take their axis parameters from the axis group alone, without the shared-scale
		// override used in the layout loop.
		for (int index = 0; index < seriesList.Count; index++)
		{
			ChartSeries series = (ChartSeries)seriesList[index];
			if (series.GetAxisGroup() != AxisKind2.None2)
			{
				groupCount = secondaryGroups;
				offset = secondaryX;
				cross = secondaryCross;
				size = secondaryY;
			}
			else
			{
				groupCount = primaryGroups;
				offset = primaryX;
				cross = primaryCross;
				size = primaryY;
			}

			if (series.GetMarkers().Count > 0)
			{
				// Bar-family markers are positioned with the X offset, all other types with the Y
				// size.
				if (series.GetChartType() == TokenKind.Bar || series.GetChartType() == TokenKind.StackedBar || series.GetChartType() == TokenKind.PercentBar)
					FrameRenderer.Render(context, series, bounds, offset, cross);
				else
					FrameRenderer.RenderAlternate(context, series, bounds, size, cross);
			}
		}

		// Paint order is points, then areas, then bars, then radial items.
		CurvePoints.PaintPoints(context, source, pointItems);
		CurvePoints.Compose(context, source, areaItems);
		ChartLayout.PaintRows(context, source, bounds, barItems);
		RadialLayout.DrawPoints(context, source, radialItems);

		if (source.GetTitle().IsVisible())
			SizeAdjuster.Adjust(source, source.GetTitle());

		// Axis labels are drawn with anti-aliasing when requested, and the saved hint is restored
		// once all four axes are done.
		if (source.GetChartArea().GetTextFormat().IsAntiAliased())
			source.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);

		// 绘制坐标轴
		if (primary.IsRadial())
		{
			ValueFormatter.ArrangeValueAxis(context, primarySeries, source.GetPrimaryValueAxis(), bounds);
		}
		else if (source.GetPrimaryValueAxis().IsVisible())
		{
			// A reversed chart places the value axis at the category X position; a flipped one
			// uses the Y position with the series; otherwise Y with the group count.
			if (primaryReversed)
				ValueFormatter.ArrangeAxis(context, source.GetPrimaryValueAxis(), source.GetPrimaryCategoryAxis().GetCrossesAt(), primaryX, bounds, primaryGroups);
			else if (primary.IsFlipped())
				ValueFormatter.ArrangeAxis(context, source.GetPrimaryValueAxis(), source.GetPrimaryCategoryAxis().GetCrossesAt(), primaryY, bounds, primary);
			else
				ValueFormatter.ArrangeAxis(context, source.GetPrimaryValueAxis(), source.GetPrimaryCategoryAxis().GetCrossesAt(), primaryY, bounds, primaryGroups, primaryReversed);
		}

		if (secondary.IsRadial())
		{
			ValueFormatter.ArrangeValueAxis(context, secondarySeries, source.GetSecondaryValueAxis(), bounds);
		}
		else if (source.GetSecondaryValueAxis().IsVisible())
		{
			if (secondaryReversed)
				ValueFormatter.ArrangeAxis(context, source.GetSecondaryValueAxis(), source.GetSecondaryCategoryAxis().GetCrossesAt(), secondaryX, bounds, secondaryGroups);
			else if (secondary.IsFlipped())
				ValueFormatter.ArrangeAxis(context, source.GetSecondaryValueAxis(), source.GetSecondaryCategoryAxis().GetCrossesAt(), secondaryY, bounds, secondary);
			else
				ValueFormatter.ArrangeAxis(context, source.GetSecondaryValueAxis(), source.GetSecondaryCategoryAxis().GetCrossesAt(), secondaryY, bounds, secondaryGroups, secondaryReversed);
		}

		// Each category axis is positioned where the value axis crosses it, using the value-axis
		// coordinates computed earlier.
		if (source.GetPrimaryCategoryAxis().IsVisible())
		{
			if (primaryReversed)
				ValueFormatter.ArrangeValueAxis(context, source.GetPrimaryCategoryAxis(), source.GetPrimaryValueAxis().GetCrossesAt(), primaryValueY, bounds, primary);
			else if (primary.IsRadial())
				ValueFormatter.ArrangeAxis(context, primarySeries, source.GetPrimaryCategoryAxis(), bounds);
			else
				ValueFormatter.ArrangeCrossAxis(context, source.GetPrimaryCategoryAxis(), source.GetPrimaryValueAxis().GetCrossesAt(), primaryValueX, bounds, primary);
		}

		if (source.GetSecondaryCategoryAxis().IsVisible())
		{
			if (secondaryReversed)
				ValueFormatter.ArrangeValueAxis(context, source.GetSecondaryCategoryAxis(), source.GetSecondaryValueAxis().GetCrossesAt(), secondaryValueY, bounds, secondary);
			else if (secondary.IsRadial())
				ValueFormatter.ArrangeAxis(context, secondarySeries, source.GetSecondaryCategoryAxis(), bounds);
			else
				ValueFormatter.ArrangeCrossAxis(context, source.GetSecondaryCategoryAxis(), source.GetSecondaryValueAxis().GetCrossesAt(), secondaryValueX, bounds, secondary);
		}

		if (source.GetChartArea().GetTextFormat().IsAntiAliased())
			source.GetRenderContext().SetTextRenderingHint(hint);

		// Each series gets a final frame render after the axes.
		for (int row = 0; row < seriesList.Count; row++)
		{
			ChartSeries series = (ChartSeries)seriesList[row];
			FrameRenderer.Render(context, series);
		}

		#region 设置组件区域值
		// 设置坐标系左右限位置值
		if (source.GetPrimaryValueAxis().GetTitle().IsVisible())
		{
			source.GetPrimaryValueAxis().GetTitle().GetFrame().SetHeight(source.GetPlotArea().Bounds.Height);
			source.GetPrimaryValueAxis().GetTitle().GetFrame().SetWidth(source.GetPlotArea().Bounds.Width);
			SizeAdjuster.Adjust(source, source.GetPrimaryValueAxis().GetTitle());
		}

		// 设置坐标系上下限位置值
		if (source.GetPrimaryCategoryAxis().GetTitle().IsVisible())
		{
			source.GetPrimaryCategoryAxis().GetTitle().GetFrame().SetHeight(source.GetPlotArea().Bounds.Height);
			source.GetPrimaryCategoryAxis().GetTitle().GetFrame().SetWidth(source.GetPlotArea().Bounds.Width);
			SizeAdjuster.Adjust(source, source.GetPrimaryCategoryAxis().GetTitle());
		}

		if (source.GetSecondaryValueAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
		{
			source.GetSecondaryValueAxis().GetTitle().GetFrame().SetHeight(source.GetPlotArea().Bounds.Height);
			source.GetSecondaryValueAxis().GetTitle().GetFrame().SetWidth(source.GetPlotArea().Bounds.Width);
			SizeAdjuster.Adjust(source, source.GetSecondaryValueAxis().GetTitle());
		}

		if (source.GetSecondaryCategoryAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
		{
			source.GetSecondaryCategoryAxis().GetTitle().GetFrame().SetHeight(source.GetPlotArea().Bounds.Height);
			source.GetSecondaryCategoryAxis().GetTitle().GetFrame().SetWidth(source.GetPlotArea().Bounds.Width);
			SizeAdjuster.Adjust(source, source.GetSecondaryCategoryAxis().GetTitle());
		}
		#endregion

		if (source.HasDataTable())
		{
			if (source.GetChartArea().GetTextFormat().IsAntiAliased())
				source.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);

			// ScanRecords runs only when ScanRangeRows is false; if both are false, the table is
			// placed directly under the plot area at the same X and width.
			bool keepTop = ScanRangeRows(source.GetPrimaryValueAxis()) ? true : ScanRecords(source.GetSeriesAxis());
			if (!keepTop)
			{
				source.GetDataTable().Bounds.X = source.GetPlotArea().Bounds.X;
				source.GetDataTable().Bounds.Y = source.GetPlotArea().Bounds.Bottom;
				source.GetDataTable().Bounds.Width = source.GetPlotArea().Bounds.Width;
			}
			else
			{
				source.GetDataTable().Bounds.X = source.GetPlotArea().Bounds.X;
				source.GetDataTable().Bounds.Width = source.GetPlotArea().Bounds.Width;
			}

			SheetRenderer.RenderTable(context, source.GetDataTable(), primaryReversed);

			if (source.GetChartArea().GetTextFormat().IsAntiAliased())
				source.GetRenderContext().SetTextRenderingHint(hint);
		}

		// This flag is read before the legend check, and drawing stops here when the chart has no
		// legend.
		bool showAllEntries = source.GetLegend().IncludeAllEntries;
		if (!source.HasLegend())
			return;

		// Legend text is anti-aliased only when both the chart area and the legend's label area
		// ask for it.
		if (source.GetChartArea().GetTextFormat().IsAntiAliased() && source.GetLegend().GetLabelArea().GetTextFormat().IsAntiAliased())
			source.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);

		// A single-series legend is drawn when there are no secondary series and either the
		// primary is Automatic2 or Image2 or all entries are requested.
		if (secondarySeries.Count == 0 && (primary.GetChartType() == TokenKind.Automatic2 || primary.GetChartType() == TokenKind.Image2 || showAllEntries))
		{
			ChartSeries legendSeries = primary;
			// For Image2 and Chart base types, the series with the most values is picked, starting
			// from index 1. Example: the primary has 3 points and series 1 has 5 values, so series
			// 1 is chosen; series 2 with 4 values is then compared against series 1's point count
			// and kept out.
			if (primary.GetBaseType() == TokenKind.Image2 || primary.GetBaseType() == TokenKind.Chart)
			{
				for (int sum = 1; sum < source.GetSeriesCollection().Count; sum++)
				{
					if (source.GetSeriesCollection().GetItem(sum).GetValues() != null
						&& legendSeries.GetPoints() != null
						&& source.GetSeriesCollection().GetItem(sum).GetValues().Count > legendSeries.GetPoints().Count)
					{
						legendSeries = source.GetSeriesCollection().GetSeries(sum);
					}
				}
			}

			AxisLabelLayout.DrawLegend(context, source.GetLegend(), legendSeries);
		}
		else
		{
			// Otherwise the legend lists data per series, using the primary's reversed flag.
			AxisLabelLayout.DrawSeriesData(context, source.GetLegend(), primaryReversed, primary);
		}

		// The same two-part check restores the saved hint, so the hint only changes when it was
		// switched above.
		if (source.GetChartArea().GetTextFormat().IsAntiAliased() && source.GetLegend().GetLabelArea().GetTextFormat().IsAntiAliased())
			source.GetRenderContext().SetTextRenderingHint(hint);
	}
}
