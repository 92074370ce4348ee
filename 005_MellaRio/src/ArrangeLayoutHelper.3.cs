/*
 * Draws one chart from a LayoutContext in a single pass. It arranges the layout if that has not
 * been done, measures it, and splits the series into a primary axis group and a secondary axis
 * group, each with its own offsets and scale. One loop over the sorted series builds shapes by
 * chart kind into four lists, which are then handed on in a fixed order before axes, titles,
 * overlay labels and the legend are placed. The text rendering hint read at the start is switched
 * to AntiAlias around axis, overlay and legend drawing and set back each time, so it is shared
 * state between those steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

internal partial class ArrangeLayoutHelper
{
	/// <summary>
	/// Callers need no separate arrange step, because an unarranged layout is arranged here first.
	/// </summary>
	internal static void Render(LayoutContext layout)
	{
		if (!layout.IsArranged)
		{
			ArrangeRegions(layout);
		}
		// Captured before any change so that each later anti-alias switch can put back the
		// caller's original hint.
		TextRenderingHint textRenderingHint = layout.GetRenderContext().GetTextRenderingHint();
		CellMeasurer.Measure(layout);
		RenderContext context = layout.GetRenderContext();
		SeriesCollection series = layout.GetSeries();
		// Nothing is drawn when there are no series, or when the largest point count is zero, for
		// example three series that each have zero points.
		if (layout.GetSeries().Count == 0)
		{
			return;
		}
		if (GetMaxCount(layout.GetSeries().GetPointCounts()) == 0)
		{
			return;
		}
		SeriesCollection primarySeries = new SeriesCollection(layout);
		SeriesCollection secondarySeries = new SeriesCollection(layout);
		// Any scale mode other than Primary sends the series to the secondary group.
		foreach (ChartData item in series)
		{
			if (item.GetScaleMode() == ScaleMode.Primary)
			{
				primarySeries.Add(item);
			}
			else
			{
				secondarySeries.Add(item);
			}
		}
		// This uses the first primary series, or the first series overall when every series is on
		// the secondary axis.
		ChartData primary = primarySeries.Count > 0 ? primarySeries.GetAt(0) : series.GetAt(0);
		// A placeholder Area series is used when no series is on the secondary axis, so the
		// secondary kind and radar checks below still have an object to query; secondaryCount then
		// comes from the empty secondary group.
		ChartData secondary = new ChartData(layout, null, TokenKind.Area);
		if (secondarySeries.Count > 0)
		{
			secondary = (ChartData)secondarySeries.ItemAt(0);
		}
		bool primaryHorizontal = IsHorizontalKind(primary.GetKind());
		bool secondaryHorizontal = IsHorizontalKind(secondary.GetKind());
		int primaryCount = GetMaxCount(primarySeries.GetPointCounts());
		int secondaryCount = GetMaxCount(secondarySeries.GetPointCounts());
		_ = layout.GetPrimaryCategoryAxis().Orientation;
		// Read before painting; when true, the shape-building loop breaks on its first pass, but
		// axes, titles, labels and the legend are still processed.
		bool collapsed = layout.GetPlotArea().IsCollapsed();
		// A doughnut plot area is normalized instead of being painted as a rounded shape.
		if (primary.GetBaseKind() == TokenKind.Doughnut || primary.GetBaseKind() == TokenKind.DoughnutExploded)
		{
			layout.GetPlotArea().Normalize();
		}
		else
		{
			RoundedRectanglePainter.PaintShape(context, layout.GetPlotArea());
		}
		// Rectangle is a struct, so this is a snapshot taken after the plot area was painted or
		// normalized; the label sizing below reads the live plot area bounds instead.
		Rectangle bounds = layout.GetPlotArea().Bounds;
		// Each value axis gets both an X and a Y offset from the same bounds; the loops below
		// choose which one a series kind uses.
		float primaryX = GetAxisOffset(layout.GetPrimaryValueAxis(), bounds.X, bounds.Width, primaryHorizontal);
		double primaryScale = layout.GetPrimaryValueAxis().GetScaleValue();
		float secondaryX = GetAxisOffset(layout.GetSecondaryValueAxis(), bounds.X, bounds.Width, secondaryHorizontal);
		double secondaryScale = layout.GetSecondaryValueAxis().GetScaleValue();
		float primaryY = GetAxisOffset(layout.GetPrimaryValueAxis(), bounds.Y, bounds.Height, primaryHorizontal);
		float secondaryY = GetAxisOffset(layout.GetSecondaryValueAxis(), bounds.Y, bounds.Height, secondaryHorizontal);
		float primaryCategoryY = GetAxisOffset(layout.GetPrimaryCategoryAxis(), bounds.Y, bounds.Height, primaryHorizontal, primarySeries);
		float secondaryCategoryY = GetAxisOffset(layout.GetSecondaryCategoryAxis(), bounds.Y, bounds.Height, secondaryHorizontal, secondarySeries);
		float primaryCategoryX = 0f;
		float secondaryCategoryX = 0f;
		// For scatter and bubble primaries, the category X offset is computed with the orientation
		// flag inverted and without the series group, unlike every other kind.
		if (primary.GetKind() == TokenKind.Scatter || primary.GetKind() == TokenKind.Bubble)
		{
			primaryCategoryX = GetAxisOffset(layout.GetPrimaryCategoryAxis(), bounds.X, bounds.Width, !primaryHorizontal);
		}
		else
		{
			primaryCategoryX = GetAxisOffset(layout.GetPrimaryCategoryAxis(), bounds.X, bounds.Width, primaryHorizontal, primarySeries);
		}
		if (secondary.GetKind() == TokenKind.Scatter || secondary.GetKind() == TokenKind.Bubble)
		{
			secondaryCategoryX = GetAxisOffset(layout.GetSecondaryCategoryAxis(), bounds.X, bounds.Width, !secondaryHorizontal);
		}
		else
		{
			secondaryCategoryX = GetAxisOffset(layout.GetSecondaryCategoryAxis(), bounds.X, bounds.Width, secondaryHorizontal, secondarySeries);
		}
		// A radar series only places its value axis, using the point count; other kinds place both
		// the category and value axes by orientation.
		if (primary.IsRadar())
		{
			Arithmetic.Place(context, layout.GetPrimaryValueAxis(), bounds, primaryCount);
		}
		else
		{
			Arithmetic.Place(context, layout.GetPrimaryCategoryAxis(), bounds, primaryHorizontal, primary);
			Arithmetic.Place(context, layout.GetPrimaryValueAxis(), bounds, primaryHorizontal, primary);
		}
		if (secondary.IsRadar())
		{
			Arithmetic.Place(context, layout.GetSecondaryValueAxis(), bounds, secondaryCount);
		}
		else
		{
			Arithmetic.Place(context, layout.GetSecondaryCategoryAxis(), bounds, secondaryHorizontal, secondary);
			Arithmetic.Place(context, layout.GetSecondaryValueAxis(), bounds, secondaryHorizontal, secondary);
		}
		// Every title, data label and point label is given the full plot area size as its
		// available space. The data label loop runs to the point count, so each series needs at
		// least as many data labels as points.
		for (int i = 0; i < series.Count; i++)
		{
			LabelInfo titleLabel = series.GetAt(i).GetTitleLabel();
			titleLabel.GetSize().SetWidth(layout.GetPlotArea().Bounds.Width);
			titleLabel.GetSize().SetHeight(layout.GetPlotArea().Bounds.Height);
			for (int j = 0; j < series.ItemAt(i).GetPoints().Count; j++)
			{
				LabelInfo dataLabel = series.GetAt(i).GetDataLabels().ItemAt(j).GetInfo();
				dataLabel.GetSize().SetWidth(layout.GetPlotArea().Bounds.Width);
				dataLabel.GetSize().SetHeight(layout.GetPlotArea().Bounds.Height);
			}
			for (int k = 0; k < series.GetAt(i).GetPointLabels().Count; k++)
			{
				Glyph glyph = series.GetAt(i).GetPointLabels().ItemAt(k);
				glyph.GetInfo().GetSize().SetWidth(layout.GetPlotArea().Bounds.Width);
				glyph.GetInfo().GetSize().SetHeight(layout.GetPlotArea().Bounds.Height);
			}
		}
		// These hold the current series' axis settings and are reassigned on each iteration.
		int pointCount = 0;
		float offsetX = 0f;
		float offsetY = 0f;
		double scale = 0.0;
		// The sorted order decides the order of entries inside each shape list and which pie
		// series is drawn.
		IList items = series.GetSortedItems();
		ArrayList areaShapes = new ArrayList();
		ArrayList shapes = new ArrayList();
		ArrayList markers = new ArrayList();
		ArrayList lines = new ArrayList();
		bool pieRendered = false;
		for (int i = 0; i < items.Count; i++)
		{
			if (collapsed)
			{
				break;
			}
			ChartData item = (ChartData)items[i];
			if (item.GetScaleMode() == ScaleMode.Primary)
			{
				pointCount = primaryCount;
				offsetX = primaryX;
				scale = primaryScale;
				offsetY = primaryY;
			}
			else
			{
				pointCount = secondaryCount;
				offsetX = secondaryX;
				scale = secondaryScale;
				offsetY = secondaryY;
			}
			// With shared axes, the active value axis overrides the scale mode for offsets and
			// scale. For example, a secondary series uses primary offsets while ActiveValueAxis is
			// the primary axis; pointCount still follows the scale mode.
			if (layout.SharesAxes)
			{
				if (ReferenceEquals(layout.GetPrimaryValueAxis(), layout.ActiveValueAxis))
				{
					offsetX = primaryX;
					scale = primaryScale;
					offsetY = primaryY;
				}
				else
				{
					offsetX = secondaryX;
					scale = secondaryScale;
					offsetY = secondaryY;
				}
			}
			// The first matching test wins, and a kind that matches no test adds nothing. Area
			// kinds go to areaShapes; cylinder, cone, bubble, column and scatter kinds go to
			// shapes; line kinds go to markers; radar goes to lines. Bubble, pie and doughnut are
			// tested by family, the rest by exact type.
			if (item.IsOfType(new TokenKind[] { TokenKind.Area }))
			{
				areaShapes.AddRange(Painter.BuildShapes(context, item, bounds, offsetY, scale, pointCount));
			}
			else if (item.IsOfType(new TokenKind[] { TokenKind.AreaStacked }))
			{
				areaShapes.AddRange(Painter.BuildShapes(context, item, bounds, pointCount));
			}
			else if (item.IsOfType(new TokenKind[] { TokenKind.AreaPercent }))
			{
				areaShapes.AddRange(Painter.BuildPaths(context, item, bounds, pointCount));
			}
			else if (item.IsOfType(new TokenKind[] { TokenKind.CylinderClustered, TokenKind.ConeClustered }))
			{
				shapes.AddRange(Painter.BuildPaths(context, item, bounds, offsetY, scale, pointCount));
			}
			else if (item.IsOfType(new TokenKind[] { TokenKind.CylinderStacked, TokenKind.ConeStacked }))
			{
				shapes.AddRange(Painter.BuildShapes(context, item, bounds, offsetY, pointCount));
			}
			else if (item.IsOfType(new TokenKind[] { TokenKind.CylinderPercent, TokenKind.ConePercent }))
			{
				shapes.AddRange(Painter.BuildPaths(context, item, bounds, offsetY, pointCount));
			}
			else if (item.IsOfType(new TokenKind[] { TokenKind.Line }))
			{
				markers.AddRange(MarkerBuilder.BuildMarkers(context, layout, item, bounds, offsetX, scale, pointCount));
			}
			else if (item.IsOfType(new TokenKind[] { TokenKind.LineStacked }))
			{
				markers.AddRange(MarkerBuilder.BuildLineMarkers(context, layout, item, bounds, pointCount));
			}
			else if (item.IsOfType(new TokenKind[] { TokenKind.LinePercent }))
			{
				markers.AddRange(MarkerBuilder.BuildMarkers(context, layout, item, bounds, pointCount));
			}
			else if (item.IsOfFamily(new TokenKind[] { TokenKind.Bubble }))
			{
				shapes.AddRange(PlotLayout.Arrange(context, item, bounds, offsetY, scale, pointCount));
			}
			else if (item.IsOfType(new TokenKind[] { TokenKind.ColumnClustered }))
			{
				shapes.AddRange(BarChartLayout.BuildPoints(context, layout, item, bounds, offsetY, scale, pointCount));
			}
			else if (item.IsOfType(new TokenKind[] { TokenKind.ColumnStacked }))
			{
				shapes.AddRange(BarChartLayout.BuildPoints(context, layout, item, bounds, offsetY, pointCount));
			}
			else if (item.IsOfType(new TokenKind[] { TokenKind.ColumnPercent }))
			{
				shapes.AddRange(BarChartLayout.ComputeBars(context, layout, item, bounds, offsetY, pointCount));
			}
			else if (item.IsOfFamily(new TokenKind[] { TokenKind.Doughnut, TokenKind.Pie }) && !pieRendered)
			{
				PieChartRenderer.RenderElement(context, bounds, item);
				pieRendered = true;
			}
			else if (item.IsRadar())
			{
				lines.AddRange(LineBuilder.Build(context, item, bounds, pointCount));
			}
			else if (item.IsOfType(new TokenKind[] { TokenKind.Scatter, TokenKind.ScatterLine }))
			{
				shapes.AddRange(ChartPlotHelper.LayoutAxisItems(context, item, bounds, offsetY, scale, pointCount));
			}
		}
		// The X and Y values of every series are normalized against the bounds after the build
		// loop, even when the plot area is collapsed.
		for (int i = 0; i < items.Count; i++)
		{
			ChartData item = (ChartData)items[i];
			MathHelper.Normalize(context, item.GetXValues(), item.GetKind(), bounds);
			MathHelper.Normalize(context, item.GetYValues(), item.GetKind(), bounds);
		}
		// This pass picks offsets by scale mode only; the shared-axis override above is not
		// applied here.
		for (int i = 0; i < items.Count; i++)
		{
			ChartData item = (ChartData)items[i];
			if (item.GetScaleMode() == ScaleMode.Primary)
			{
				offsetX = primaryX;
				scale = primaryScale;
				offsetY = primaryY;
			}
			else
			{
				offsetX = secondaryX;
				scale = secondaryScale;
				offsetY = secondaryY;
			}
			if (item.GetPointLabels().Count > 0)
			{
				// Line kinds are measured with the X offset, and every other kind with the Y
				// offset.
				if (item.GetKind() == TokenKind.Line || item.GetKind() == TokenKind.LineStacked || item.GetKind() == TokenKind.LinePercent)
				{
					CellMeasurer.Measure(context, item, bounds, offsetX, scale);
				}
				else
				{
					CellMeasurer.MeasureAlternate(context, item, bounds, offsetY, scale);
				}
			}
		}
		// The collected lists are handed on in this fixed order, after every series has been
		// processed.
		Painter.PaintShapes(context, layout, areaShapes);
		Painter.BuildShapes(context, layout, shapes);
		MarkerBuilder.BuildMarkers(context, layout, bounds, markers);
		LineBuilder.Build(context, layout, lines);
		if (layout.GetDataTable().IsVisible())
		{
			MeasureHelper.Measure(layout, layout.GetDataTable());
		}
		// Anti-aliasing covers axis placement only and is set back to the saved hint once the
		// value axes are done.
		if (layout.GetChartFormat().GetTextOptions().IsAntiAliased())
		{
			layout.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		// The category axis crossing point comes from the opposite value axis. Horizontal charts
		// use the X offset and point count, series with a custom axis pass the series itself, and
		// the rest use the Y offset and point count.
		if (primary.IsRadar())
		{
			Arithmetic.PlaceAcross(context, primarySeries, layout.GetPrimaryCategoryAxis(), bounds);
		}
		else if (layout.GetPrimaryCategoryAxis().IsVisible())
		{
			if (primaryHorizontal)
			{
				// Only the horizontal path uses primaryX; the vertical paths use primaryY.
				Arithmetic.Place(context, layout.GetPrimaryCategoryAxis(), layout.GetPrimaryValueAxis().GetCrossesAt(), primaryX, bounds, primaryCount);
			}
			else if (primary.HasCustomAxis())
			{
				Arithmetic.Place(context, layout.GetPrimaryCategoryAxis(), layout.GetPrimaryValueAxis().GetCrossesAt(), primaryY, bounds, primary);
			}
			else
			{
				Arithmetic.Place(context, layout.GetPrimaryCategoryAxis(), layout.GetPrimaryValueAxis().GetCrossesAt(), primaryY, bounds, primaryCount, primaryHorizontal);
			}
		}
		if (secondary.IsRadar())
		{
			Arithmetic.PlaceAcross(context, secondarySeries, layout.GetSecondaryCategoryAxis(), bounds);
		}
		else if (layout.GetSecondaryCategoryAxis().IsVisible())
		{
			if (secondaryHorizontal)
			{
				Arithmetic.Place(context, layout.GetSecondaryCategoryAxis(), layout.GetSecondaryValueAxis().GetCrossesAt(), secondaryX, bounds, secondaryCount);
			}
			else if (secondary.HasCustomAxis())
			{
				Arithmetic.Place(context, layout.GetSecondaryCategoryAxis(), layout.GetSecondaryValueAxis().GetCrossesAt(), secondaryY, bounds, secondary);
			}
			else
			{
				Arithmetic.Place(context, layout.GetSecondaryCategoryAxis(), layout.GetSecondaryValueAxis().GetCrossesAt(), secondaryY, bounds, secondaryCount, secondaryHorizontal);
			}
		}
		// A value axis is placed against its category axis crossing: horizontal charts use the
		// category Y offset, vertical non-radar charts use the category X offset, and radar charts
		// use the whole series group.
		if (layout.GetPrimaryValueAxis().IsVisible())
		{
			if (primaryHorizontal)
			{
				Arithmetic.PlaceAcross(context, layout.GetPrimaryValueAxis(), layout.GetPrimaryCategoryAxis().GetCrossesAt(), primaryCategoryY, bounds, primary);
			}
			else if (!primary.IsRadar())
			{
				Arithmetic.PlaceInverted(context, layout.GetPrimaryValueAxis(), layout.GetPrimaryCategoryAxis().GetCrossesAt(), primaryCategoryX, bounds, primary);
			}
			else
			{
				Arithmetic.Place(context, primarySeries, layout.GetPrimaryValueAxis(), bounds);
			}
		}
		if (layout.GetSecondaryValueAxis().IsVisible())
		{
			if (secondaryHorizontal)
			{
				Arithmetic.PlaceAcross(context, layout.GetSecondaryValueAxis(), layout.GetSecondaryCategoryAxis().GetCrossesAt(), secondaryCategoryY, bounds, secondary);
			}
			else if (!secondary.IsRadar())
			{
				Arithmetic.PlaceInverted(context, layout.GetSecondaryValueAxis(), layout.GetSecondaryCategoryAxis().GetCrossesAt(), secondaryCategoryX, bounds, secondary);
			}
			else
			{
				Arithmetic.Place(context, secondarySeries, layout.GetSecondaryValueAxis(), bounds);
			}
		}
		if (layout.GetChartFormat().GetTextOptions().IsAntiAliased())
		{
			layout.GetRenderContext().SetTextRenderingHint(textRenderingHint);
		}
		// Per-series measuring runs after axis placement, so it follows the axis changes made
		// above.
		for (int i = 0; i < items.Count; i++)
		{
			ChartData item = (ChartData)items[i];
			CellMeasurer.Measure(context, item);
		}
		// Each visible title is sized to the plot area before it is measured.
		if (layout.GetPrimaryCategoryAxis().GetTitle().IsVisible())
		{
			layout.GetPrimaryCategoryAxis().GetTitle().GetSize().SetHeight(layout.GetPlotArea().Bounds.Height);
			layout.GetPrimaryCategoryAxis().GetTitle().GetSize().SetWidth(layout.GetPlotArea().Bounds.Width);
			MeasureHelper.Measure(layout, layout.GetPrimaryCategoryAxis().GetTitle());
		}
		if (layout.GetPrimaryValueAxis().GetTitle().IsVisible())
		{
			layout.GetPrimaryValueAxis().GetTitle().GetSize().SetHeight(layout.GetPlotArea().Bounds.Height);
			layout.GetPrimaryValueAxis().GetTitle().GetSize().SetWidth(layout.GetPlotArea().Bounds.Width);
			MeasureHelper.Measure(layout, layout.GetPrimaryValueAxis().GetTitle());
		}
		// Secondary titles are measured only when at least one series is on the secondary axis, so
		// the placeholder series never produces titles.
		if (layout.GetSecondaryCategoryAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
		{
			layout.GetSecondaryCategoryAxis().GetTitle().GetSize().SetHeight(layout.GetPlotArea().Bounds.Height);
			layout.GetSecondaryCategoryAxis().GetTitle().GetSize().SetWidth(layout.GetPlotArea().Bounds.Width);
			MeasureHelper.Measure(layout, layout.GetSecondaryCategoryAxis().GetTitle());
		}
		if (layout.GetSecondaryValueAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
		{
			layout.GetSecondaryValueAxis().GetTitle().GetSize().SetHeight(layout.GetPlotArea().Bounds.Height);
			layout.GetSecondaryValueAxis().GetTitle().GetSize().SetWidth(layout.GetPlotArea().Bounds.Width);
			MeasureHelper.Measure(layout, layout.GetSecondaryValueAxis().GetTitle());
		}
		if (layout.NeedsOverlay())
		{
			if (layout.GetChartFormat().GetTextOptions().IsAntiAliased())
			{
				layout.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
			}
			// When true, only X and Width are copied and the label area keeps its own Y. Otherwise
			// Y is moved to the plot area's bottom so the labels sit below the plot.
			bool fitsPlotArea = ShouldSkipBlankCells(layout.GetPrimaryCategoryAxis()) || IsSupportedType(layout.GetChartKind());
			if (fitsPlotArea)
			{
				layout.GetLabelArea().Bounds.X = layout.GetPlotArea().Bounds.X;
				layout.GetLabelArea().Bounds.Width = layout.GetPlotArea().Bounds.Width;
			}
			else
			{
				layout.GetLabelArea().Bounds.X = layout.GetPlotArea().Bounds.X;
				layout.GetLabelArea().Bounds.Y = layout.GetPlotArea().Bounds.Bottom;
				layout.GetLabelArea().Bounds.Width = layout.GetPlotArea().Bounds.Width;
			}
			EdgeCollector.Collect(context, layout.GetLabelArea(), primaryHorizontal);
			// Puts back the hint switched on for the overlay so that legend drawing starts from
			// the caller's setting.
			if (layout.GetChartFormat().GetTextOptions().IsAntiAliased())
			{
				layout.GetRenderContext().SetTextRenderingHint(textRenderingHint);
			}
		}
		// Read before the legend check, though it is used only when a legend is shown.
		bool varyColors = layout.GetLegend().VaryColors;
		// Returning here leaves the hint as the caller had it, because every earlier anti-alias
		// switch has already been reversed.
		if (!layout.ShowsLegend())
		{
			return;
		}
		// The legend is anti-aliased only when both the chart and legend text options ask for it.
		if (layout.GetChartFormat().GetTextOptions().IsAntiAliased() && layout.GetLegend().GetFormat().GetTextOptions().IsAntiAliased())
		{
			layout.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		// A single-entry legend is used when nothing is on the secondary axis and the primary is a
		// doughnut or pie kind, or the legend varies colors. This test uses GetKind, while the pie
		// check below uses GetBaseKind.
		if (secondarySeries.Count == 0 && (primary.GetKind() == TokenKind.Doughnut || primary.GetKind() == TokenKind.Pie || varyColors))
		{
			ChartData legendSource = primary;
			// For pie base kinds, the source moves to any later series whose point count exceeds
			// the current source's data label count. Example: source with 3 labels, series 1 with
			// 5 points (chosen, since 5 > 3), then series 2 with 4 points, which stays unchosen if
			// series 1 has 5 labels.
			if (primary.GetBaseKind() == TokenKind.Pie || primary.GetBaseKind() == TokenKind.PieExploded)
			{
				// The scan starts at index 1, and legendSource starts as the primary series chosen
				// earlier.
				for (int i = 1; i < layout.GetSeries().Count; i++)
				{
					if (layout.GetSeries().ItemAt(i).GetPoints() != null && legendSource.GetDataLabels() != null && layout.GetSeries().ItemAt(i).GetPoints().Count > legendSource.GetDataLabels().Count)
					{
						legendSource = layout.GetSeries().GetAt(i);
					}
				}
			}
			BorderPainter.PaintEntry(context, layout.GetLegend(), legendSource);
		}
		else
		{
			// The multi-entry path passes orientation and the primary series instead of one source
			// series.
			BorderPainter.PaintEntries(context, layout.GetLegend(), primaryHorizontal, primary);
		}
		// Reverses the legend anti-alias switch under the same double condition, so the hint is
		// restored only if it was changed.
		if (layout.GetChartFormat().GetTextOptions().IsAntiAliased() && layout.GetLegend().GetFormat().GetTextOptions().IsAntiAliased())
		{
			layout.GetRenderContext().SetTextRenderingHint(textRenderingHint);
		}
	}
}
