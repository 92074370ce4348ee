/*
 * Lays out and draws a 3D chart in two phases. LayoutChart starts from the chart rectangle inset
 * by the margin and shrinks or shifts that one rectangle as the title, 3D shape, axis titles,
 * legend and tick labels claim space. After each step it pushes the rectangle into the plot
 * geometry with ChartShapeRenderer.ApplyPlotRect, so later measurements see the narrowed plot.
 * RenderChartArea runs that layout, scales the axes, hands the series to a layout routine chosen
 * by chart type, then draws labels, titles, legend and the 3D shape. ComputeBaseCorners and its
 * three wrappers project rotation and elevation into a base quadrilateral whose corners decide
 * which side labels and titles go on.
 */
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

/// <summary>
/// Holds only static members. The margin and padding fields are shared by every method and set once
/// by the static constructor.
/// </summary>
internal struct ChartLayout3
{
	/// <summary>
	/// Inset in pixels from each chart edge to the initial layout rectangle; the title is also
	/// pinned at this Y.
	/// </summary>
	private static int margin;

	/// <summary>
	/// Small gap that separates the plot from the axis titles, the legend and the plot edges; the
	/// static constructor sets it to 2.
	/// </summary>
	private static int padding;

	/// <summary>
	/// Computes every layout rectangle without drawing. It returns with nothing changed when there
	/// are no series or the helper reports no value items. It throws ArgumentException when
	/// SplitSeriesByAxis returns a non-empty message. The order of steps matters: each reservation
	/// reads geometry that the previous ApplyPlotRect call wrote.
	/// </summary>
	internal static void LayoutChart(ChartModel2 chart)
	{
		RenderContext3 context = chart.GetRenderContext();
		chart.GetRenderContext().GetTextRenderingHint();
		ChartBuilder seriesCollection = chart.GetSeriesCollection();
		// With no series, nothing below can run, because several steps index series 0 or the first
		// list entry.
		if (chart.GetSeriesCollection().Count == 0)
		{
			return;
		}
		if (ChartLayoutHelper.MaxItemCount(chart.GetSeriesCollection().GetValueLists()) == 0)
		{
			return;
		}
		if (chart.GetDataSource().GetCategories().Count > 0)
		{
			chart.GetSeriesCollection().HasCategories = true;
		}
		if (chart.GetDataSource().GetValues().Count > 0)
		{
			chart.GetSeriesCollection().HasValues = true;
		}
		// Category and value data are normalized first, so the lengths stored next are counted on
		// the normalized lists.
		chart.GetSeriesCollection().SetCategoryData(ChartLayoutHelper.NormalizeData(chart.GetSeriesCollection().GetCategoryData()));
		chart.GetSeriesCollection().SetValueData(ChartLayoutHelper.NormalizeData(chart.GetSeriesCollection().GetValueData()));
		chart.GetSeriesCollection().SetCategoryLength(ChartLayoutHelper.MaxItemCount(chart.GetSeriesCollection().GetCategoryData()));
		chart.GetSeriesCollection().SetValueLength(ChartLayoutHelper.MaxItemCount(chart.GetSeriesCollection().GetValueData()));
		// The helper signals failure by returning a non-empty message, not by throwing; an empty
		// string means success.
		string error = ChartLayoutHelper.SplitSeriesByAxis(chart);
		if (error != "")
		{
			throw new ArgumentException(error);
		}
		// PreparePie3D clamps elevation and hides the axes. It has to run before elevation is read
		// for the horizontal clamp and for the legend and title placement below.
		PreparePie3D(chart);
		ApplyAreaDepth(chart);
		MathUtil.SyncAxes(chart.GetCategoryAxis(), chart.GetValueAxis(), chart.GetSeriesCollection(), chart.GetSeriesCollection().GetSeries(0));
		bool horizontal = ChartLayoutHelper.IsHorizontalType(chart.GetChartType());
		bool hasDepthAxis = ChartShapeRenderer.HasDepthAxis(chart);
		// Horizontal types clamp elevation and rotation to 0..44. As a result, rotation / 45 is 0
		// for them, and every sector switch below takes its case-0 branch; a rotation of 60
		// becomes 44, which gives sector 0.
		if (horizontal)
		{
			if (chart.GetElevation() < 0)
			{
				chart.SetElevation(0);
			}
			if (chart.GetElevation() > 44)
			{
				chart.SetElevation(44);
			}
			if (chart.GetRotation() < 0)
			{
				chart.SetRotation(0);
			}
			if (chart.GetRotation() > 44)
			{
				chart.SetRotation(44);
			}
		}
		// Without a depth axis, the series-axis title text is emptied and its title flag is turned
		// off, so it takes no space in the title steps.
		if (!hasDepthAxis)
		{
			chart.GetSeriesAxis().GetTitle().SetText("");
			chart.GetSeriesAxis().SetHasTitle(false);
		}
		int spacing = ChartLayoutHelper.ElementSpacing;
		// The initial rectangle is the chart minus the margin on every side. Only the height is
		// clamped at zero; a chart narrower than twice the margin leaves a negative width.
		Rectangle bounds = new Rectangle(margin, margin, chart.GetWidth() - margin * 2, chart.GetHeight() - margin * 2);
		if (bounds.Height < 0)
		{
			bounds.Height = 0;
		}
		// The title is measured within 80% of the current bounds, centred across the full chart
		// width and pinned at the margin. The plot then starts below it: a 20-pixel title moves
		// bounds.Y down by 20 plus the element spacing and shrinks the height by the same amount.
		if (chart.GetTitle().IsVisible())
		{
			SizeF titleAvailable = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.8f);
			Size titleSize = TextPainter.MeasureTextSize(context, chart.GetTitle(), titleAvailable);
			chart.GetTitle().GetFrame().Bounds.X = (chart.GetWidth() - titleSize.Width) / 2;
			chart.GetTitle().GetFrame().Bounds.Y = margin;
			chart.GetTitle().GetFrame().Bounds.Size = titleSize;
			bounds.Y += titleSize.Height + spacing;
			bounds.Height -= titleSize.Height + spacing;
		}
		// The pie flag is stored on the shape here. RenderChartArea later reads it to choose
		// between DrawPie and DrawShape.
		bool pieLayout = ShapeDrawer2.IsPieLayout(chart);
		chart.GetShape().IsPie = pieLayout;
		ChartLayoutHelper.ApplyChartStyle(chart);
		// For 3D charts the shape layout may shrink bounds by reference. Pie layouts use only the
		// first series; other types write the series data before laying out the shape.
		if (chart.Is3D())
		{
			if (chart.GetChartType() == ChartType_Chart.Pie3DExploded || chart.GetChartType() == ChartType_Chart.Pie3D || pieLayout)
			{
				ChartSeries2 firstSeries = (ChartSeries2)chart.GetSeriesCollection().GetSeriesList()[0];
				ShapeDrawer2.LayoutPie(context, chart.GetShape(), firstSeries, ref bounds);
			}
			else
			{
				ChartLayoutHelper.WriteChartSeries(chart);
				ShapeDrawer2.LayoutShape(context, chart.GetShape(), ref bounds);
			}
		}
		PieChartLabelLayout.AdjustPieChartBounds(chart, ref bounds);
		chart.GetPlotArea().Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		// Auto layout moves the plot up and left by the inset and scales each side by (1 -
		// 2*inset/chart side). For example, a 400-wide plot in a 500-wide chart with inset 10 gets
		// width 400 * 0.96 = 384.
		if (chart.GetPlotArea().IsAutoLayout())
		{
			int inset = ChartLayoutHelper.ThirdCounter;
			chart.SetPlotBounds(new Rectangle(bounds.X - inset, bounds.Y - inset, MathUtil.ToInt(bounds.Width * (1f - 2f * inset / chart.GetWidth())), MathUtil.ToInt(bounds.Height * (1f - 2f * inset / chart.GetHeight()))));
		}
		else
		{
			// Manual layout uses the stored layout rectangle. Its X and Y are pulled back so that
			// position plus size stays at most 4000 on each axis.
			chart.SetPlotBounds(chart.GetPlotArea().GetLayoutRect());
			if (chart.GetPlotArea().GetLayoutX() + chart.GetPlotArea().GetLayoutWidth() > 4000)
			{
				chart.GetPlotArea().SetLayoutX(4000 - chart.GetPlotArea().GetLayoutWidth());
			}
			if (chart.GetPlotArea().GetLayoutY() + chart.GetPlotArea().GetLayoutHeight() > 4000)
			{
				chart.GetPlotArea().SetLayoutY(4000 - chart.GetPlotArea().GetLayoutHeight());
			}
			// Bounds is replaced by the plot area's own rectangle, nudged 5 pixels down and right,
			// then clipped to leave 5 pixels at the right and bottom. For example, in a 500-wide
			// chart an X of 400 becomes 405; a width of 100 would end at 505, so the width becomes
			// 500 - 5 - 405 = 90.
			bounds.X = chart.GetPlotArea().GetX();
			bounds.Y = chart.GetPlotArea().GetY();
			bounds.Width = chart.GetPlotArea().GetWidth();
			bounds.Height = chart.GetPlotArea().GetHeight();
			bounds.X += 5;
			bounds.Y += 5;
			if (bounds.Right + 5 > chart.GetWidth())
			{
				bounds.Width = chart.GetWidth() - 5 - bounds.X;
			}
			if (bounds.Bottom + 5 > chart.GetHeight())
			{
				bounds.Height = chart.GetHeight() - 5 - bounds.Y;
			}
			// Manually placed 3D pies are fitted as a rotated rectangle before the inset plot
			// bounds are computed, using the same formula as the auto branch.
			if (chart.GetChartType() == ChartType_Chart.Pie3D || chart.GetChartType() == ChartType_Chart.Pie3DExploded)
			{
				PieChartLabelLayout.FitRotatedRectangle(ref bounds, chart, 0);
				int inset = ChartLayoutHelper.ThirdCounter;
				chart.SetPlotBounds(new Rectangle(bounds.X - inset, bounds.Y - inset, MathUtil.ToInt(bounds.Width * (1f - 2f * inset / chart.GetWidth())), MathUtil.ToInt(bounds.Height * (1f - 2f * inset / chart.GetHeight()))));
			}
			chart.GetPlotArea().Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		}
		// Both branches end by taking the plot bounds and the plot area rectangle from the current
		// bounds.
		chart.SetPlotBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
		chart.GetPlotArea().Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		double axisMax;
		double axisMin;
		// The value range comes from the raw value lists and the value axis settings. It is reused
		// for the second tick pass near the end.
		ChartLayoutHelper.GetAxisBounds(seriesCollection.GetValueLists(), out axisMax, out axisMin, chart.GetValueAxis());
		// These value-axis settings are captured before LayoutAxisTicks runs. They are used later
		// to restore the axis if its labels must be rebuilt, and to decide on the second tick
		// layout for horizontal charts.
		bool hadTitle = chart.GetValueAxis().HasTitle();
		bool wasShown = chart.GetValueAxis().IsShown();
		bool autoMajor = chart.GetValueAxis().IsAutoMajorUnit();
		bool autoMinor = chart.GetValueAxis().IsAutoMinorUnit();
		ChartLayoutHelper.LayoutAxisTicks(context, chart.GetValueAxis(), axisMin, axisMax, chart.GetValueAxis().Labels, chart.GetChartType(), bounds, horizontal, seriesCollection.GetSeries(0));
		ChartLayoutHelper.PopulateChartSeries(context, chart.GetCategoryAxis(), chart.GetCategoryAxis().Labels, bounds, chart.GetChartType(), seriesCollection, horizontal);
		// With a depth axis, the series axis gets one label per series name and a 0..count range
		// before any label sizes are measured.
		if (hasDepthAxis)
		{
			FillSeriesAxisLabels(chart);
		}
		// The padding is taken from every side, so a 300-wide rectangle becomes 296 with padding
		// 2.
		bounds.X += padding;
		bounds.Y += padding;
		bounds.Width -= 2 * padding;
		bounds.Height -= 2 * padding;
		// GetLabelAnchor, GetPieSliceOutline and the geometry getters all read the geometry
		// written here. Without this call, the axis-title steps would measure against the old
		// plot.
		ChartShapeRenderer.ApplyPlotRect(chart, bounds, horizontal);
		ChartLabelLayout3.ResetState(chart);
		// This snapshot is taken before any axis title takes space. LayoutAxisTitle measures the
		// left-side room against it rather than against the shrinking bounds.
		Rectangle innerBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		// Each reservation step is skipped once bounds has become degenerate, so a collapsed plot
		// is not shrunk further.
		if (!MathUtil.IsDegenerate(bounds) && chart.GetCategoryAxis().GetTitle().IsVisible() && chart.GetCategoryAxis().IsVisible())
		{
			LayoutAxisTitle(context, chart.GetCategoryAxis(), innerBounds, ref bounds, horizontal);
		}
		if (!MathUtil.IsDegenerate(bounds) && chart.GetValueAxis().GetTitle().IsVisible() && chart.GetValueAxis().IsVisible())
		{
			LayoutAxisTitle(context, chart.GetValueAxis(), innerBounds, ref bounds, horizontal);
		}
		if (!MathUtil.IsDegenerate(bounds) && hasDepthAxis && chart.GetSeriesAxis().GetTitle().IsVisible() && chart.GetSeriesAxis().IsVisible())
		{
			LayoutSeriesAxisTitle(context, chart.GetSeriesAxis(), ref bounds);
		}
		// Sector is the rotation in 45-degree steps; a rotation of 100 gives sector 2. Both legend
		// passes and the series-title placement use it.
		int sector = chart.GetRotation() / 45;
		// The legend height is its header height plus the measured entries height, and it is
		// stored on the legend before placement.
		if (!MathUtil.IsDegenerate(bounds) && chart.HasLegend())
		{
			ChartLayoutHelper.ExportRecords(chart);
			Size legendHeader = LegendRenderer.MeasureLegendBounds(context, chart.GetLegend(), bounds);
			chart.GetLegend().SetHeaderSize(legendHeader);
			int entriesHeight = LegendRenderer.CalculateLegendHeight(context, chart.GetLegend(), bounds);
			chart.GetLegend().SetEntriesHeight(entriesHeight);
			int legendHeight = legendHeader.Height + entriesHeight;
			chart.GetLegend().Bounds.Height = legendHeight;
			GetPieSliceOutline(chart);
			// The legend goes below the plot when elevation is at most 0 or the chart is
			// horizontal. Otherwise sectors 0, 3, 4, 7 and 8 shrink the plot by the legend height
			// plus padding, move it right by the header width, and turn off the category tick
			// labels and tick marks. Sectors 1, 2, 5 and 6 fall back to below. Any other sector
			// changes nothing.
			bool placeBelow = chart.GetElevation() <= 0 || horizontal;
			if (!placeBelow)
			{
				switch (sector)
				{
				case 0:
				case 3:
				case 4:
				case 7:
				case 8:
					bounds.Height -= legendHeight + padding;
					bounds.X += legendHeader.Width;
					bounds.Width -= legendHeader.Width;
					chart.GetCategoryAxis().SetTickLabelKind(ChartKind.None);
					chart.GetCategoryAxis().SetMajorTickKind(FillKind3.None);
					chart.GetCategoryAxis().SetMinorTickKind(FillKind3.None);
					break;
				case 1:
				case 2:
				case 5:
				case 6:
					placeBelow = true;
					break;
				}
			}
			// The height is reduced first, so bounds.Bottom is already the top of the legend when
			// the legend Y is set.
			if (placeBelow)
			{
				bounds.Height -= legendHeight;
				chart.GetLegend().Bounds.X = bounds.X + legendHeader.Width;
				chart.GetLegend().Bounds.Y = bounds.Bottom;
				chart.GetLegend().Bounds.Width = bounds.Width - legendHeader.Width;
			}
			ChartShapeRenderer.ApplyPlotRect(chart, bounds, horizontal);
		}
		// This snapshot is taken after the legend reservation. It is the limit for TrimOverflow
		// and the left edge for the horizontal category-label check.
		Rectangle available = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		int categoryCount = chart.GetSeriesCollection().GetCategoryCount();
		// The series-label size is measured here, before the value and category steps narrow the
		// plot. It is used only to place the series-axis title at the end.
		Size seriesLabelSize = ChartLabelLayout3.MeasureContentSize(context, chart.GetSeriesAxis(), bounds, seriesCollection.Count, false, seriesCollection.GetSeries(0));
		int seriesLabelOffset = chart.GetSeriesAxis().GetLabelFormat().GetOffset();
		// Series-axis tick labels are placed and then trimmed back inside the available rectangle.
		// ApplyPlotRect is then called with horizontal false, which is also how
		// LayoutSeriesAxisTitle lays out this axis.
		if (!MathUtil.IsDegenerate(bounds) && chart.GetSeriesAxis().GetTickLabelKind() != ChartKind.None && chart.GetSeriesAxis().IsVisible() && hasDepthAxis)
		{
			Rectangle labelBounds = ChartLabelLayout3.ComputeLabelBounds(context, chart.GetSeriesAxis(), categoryCount, horizontal);
			if (!labelBounds.IsEmpty && labelBounds.Width > 0 && labelBounds.Height > 0)
			{
				TrimOverflow(ref bounds, labelBounds, available, spacing);
			}
			ChartShapeRenderer.ApplyPlotRect(chart, bounds, false);
		}
		// The value-label size is kept for PositionAxisTitle, even when the reservation below is
		// skipped.
		Size valueLabelSize = ChartLabelLayout3.MeasureLabelArea(context, chart.GetValueAxis(), seriesCollection.GetSeries(0), horizontal);
		if (!MathUtil.IsDegenerate(bounds) && chart.GetValueAxis().GetTickLabelKind() != ChartKind.None && chart.GetValueAxis().IsVisible())
		{
			// For horizontal charts, the value labels sit below the front corner outline[0]. Only
			// the shortfall is removed: with bounds.Bottom 300, corner Y 290 and label height 15,
			// the room is 10, so the height drops by 5.
			if (horizontal)
			{
				PointF[] outline = GetPieSliceOutline(chart);
				int labelHeight = valueLabelSize.Height;
				if (bounds.Bottom - (int)outline[0].Y < labelHeight)
				{
					bounds.Height = bounds.Height - labelHeight + (bounds.Bottom - (int)outline[0].Y);
				}
			}
			else
			{
				// For vertical charts, the anchor corner's side of the geometry centre decides
				// where the labels go. On the left, the room also excludes the value-axis title
				// width. When the room is short, the full label width is reserved, not just the
				// shortfall.
				PointF anchor = GetLabelAnchor(chart);
				if (anchor.X < chart.GetGeometry().GetCenterX())
				{
					int room = (int)(anchor.X - bounds.X);
					Size titleSize = chart.GetValueAxis().GetTitle().GetFrame().Bounds.Size;
					room -= titleSize.Width;
					if (room < valueLabelSize.Width)
					{
						bounds.X += valueLabelSize.Width;
						bounds.Width -= valueLabelSize.Width;
					}
				}
				else
				{
					int room = (int)(bounds.Right - anchor.X);
					if (room < valueLabelSize.Width)
					{
						bounds.Width -= valueLabelSize.Width;
					}
				}
				// Half the label height is reserved at the top for negative elevations, measured
				// from the plot bounds to the geometry top above the anchor. Otherwise it is
				// reserved at the bottom.
				if (chart.GetElevation() < 0)
				{
					float top = anchor.Y - chart.GetGeometry().GetHeight();
					RectangleF plotBounds = chart.GetPlotBounds();
					if (top - plotBounds.Y < valueLabelSize.Height / 2)
					{
						bounds.Y += valueLabelSize.Height / 2;
						bounds.Height -= valueLabelSize.Height / 2;
					}
				}
				else
				{
					RectangleF plotBounds = chart.GetPlotBounds();
					if (plotBounds.Bottom - anchor.Y < valueLabelSize.Height / 2)
					{
						bounds.Height -= valueLabelSize.Height / 2;
					}
				}
			}
			ChartShapeRenderer.ApplyPlotRect(chart, bounds, horizontal);
		}
		// Horizontal charts that had a value-axis title get a second tick layout, using the
		// geometry width that exists only after the reservations above.
		if (horizontal && hadTitle)
		{
			ChartLayoutHelper.LayoutTicks(chart.GetValueAxis(), axisMin, axisMax, chart.GetChartType(), chart.GetGeometry().GetWidth(), horizontal, seriesCollection.GetSeries(0), autoMajor, autoMinor, hadTitle);
			ChartLabelLayout3.MeasureLabelArea(context, chart.GetValueAxis(), seriesCollection.GetSeries(0), horizontal);
		}
		// The category-label offset grows by one step per category level: an offset of 4 with 2
		// levels becomes 4 + 4*2 = 12.
		Size categoryLabelSize = ChartLabelLayout3.MeasureContentSize(context, chart.GetCategoryAxis(), bounds, categoryCount, horizontal, seriesCollection.GetSeries(0));
		int categoryLabelOffset = chart.GetCategoryAxis().GetLabelFormat().GetOffset();
		if (chart.GetSeriesCollection().GetCategoryLevels() != null)
		{
			categoryLabelOffset += categoryLabelOffset * chart.GetSeriesCollection().GetCategoryLevels().Length;
		}
		if (!MathUtil.IsDegenerate(bounds) && chart.GetCategoryAxis().GetTickLabelKind() != ChartKind.None && chart.GetCategoryAxis().IsVisible())
		{
			// For horizontal charts the category labels sit left of the anchor. The room is
			// measured from the available rectangle's left edge, and when it is short the whole
			// label width plus offset is reserved.
			if (horizontal)
			{
				PointF anchor = GetLabelAnchor(chart);
				int needed = categoryLabelSize.Width + categoryLabelOffset;
				int room = (int)(anchor.X - available.X);
				if (room < needed)
				{
					bounds.X += needed;
					bounds.Width -= needed;
				}
			}
			else
			{
				Rectangle labelBounds = ChartLabelLayout3.ComputeLabelBounds(context, chart.GetCategoryAxis(), categoryCount, horizontal);
				if (!labelBounds.IsEmpty && labelBounds.Width > 0 && labelBounds.Height > 0)
				{
					TrimOverflow(ref bounds, labelBounds, available, spacing);
				}
			}
			ChartShapeRenderer.ApplyPlotRect(chart, bounds, horizontal);
		}
		// Second legend pass. The entries are re-measured against the narrowed plot. Only growth
		// is applied: content 40 re-measured as 55 reserves 15 more. The placement rules are the
		// same as in the first pass, but below the plot the legend moves up by the growth so its
		// bottom edge stays put.
		if (!MathUtil.IsDegenerate(bounds) && chart.HasLegend())
		{
			int entriesHeight = LegendRenderer.CalculateLegendHeight(context, chart.GetLegend(), bounds);
			if (entriesHeight > chart.GetLegend().GetContentHeight())
			{
				int growth = entriesHeight - chart.GetLegend().GetContentHeight();
				chart.GetLegend().SetEntriesHeight(entriesHeight);
				chart.GetLegend().Bounds.Height += growth;
				GetPieSliceOutline(chart);
				bool placeBelow = chart.GetElevation() <= 0 || horizontal;
				if (!placeBelow)
				{
					switch (sector)
					{
					case 0:
					case 3:
					case 4:
					case 7:
					case 8:
						bounds.Height -= growth + padding;
						chart.GetCategoryAxis().SetTickLabelKind(ChartKind.None);
						chart.GetCategoryAxis().SetMajorTickKind(FillKind3.None);
						chart.GetCategoryAxis().SetMinorTickKind(FillKind3.None);
						break;
					case 1:
					case 2:
					case 5:
					case 6:
						placeBelow = true;
						break;
					}
				}
				if (placeBelow)
				{
					bounds.Height -= growth;
					chart.GetLegend().Bounds.Y -= growth;
				}
				ChartShapeRenderer.ApplyPlotRect(chart, bounds, horizontal);
			}
		}
		// When there are more than three value labels, the axis had a title, and the labels'
		// measured extent exceeds the non-zero axis length, the labels are cleared. The saved
		// flags are then restored and the ticks laid out again against the final bounds.
		if (!MathUtil.IsDegenerate(bounds) && chart.GetValueAxis().IsVisible())
		{
			int labelExtent = ChartLayoutHelper.MeasureLabelSize(context, chart.GetValueAxis(), horizontal, seriesCollection.GetSeries(0), bounds);
			int axisLength;
			// The axis length is the geometry height for vertical charts and the geometry width
			// for horizontal ones.
			if (!horizontal)
			{
				axisLength = MathUtil.RoundToInt(chart.GetGeometry().GetHeight());
			}
			else
			{
				axisLength = MathUtil.RoundToInt(chart.GetGeometry().GetWidth());
			}
			if (hadTitle && chart.GetValueAxis().Labels.Count > 3 && labelExtent > axisLength && axisLength != 0)
			{
				chart.GetValueAxis().Labels.Clear();
				chart.GetValueAxis().SetHasTitle(hadTitle);
				chart.GetValueAxis().SetVisible(wasShown);
				chart.GetValueAxis().SetAutoUnit(autoMajor);
				chart.GetValueAxis().SetAutoUnit(autoMinor);
				ChartLayoutHelper.LayoutAxisTicks(context, chart.GetValueAxis(), axisMin, axisMax, chart.GetValueAxis().Labels, seriesCollection.GetSeries(0).GetChartType(), bounds, horizontal, seriesCollection.GetSeries(0));
			}
		}
		// Titles are positioned last, after the plot has stopped shrinking, using the label sizes
		// measured earlier and the frame sizes set by LayoutAxisTitle.
		if (!MathUtil.IsDegenerate(bounds) && chart.GetCategoryAxis().GetTitle().IsVisible() && chart.GetCategoryAxis().IsVisible())
		{
			PositionAxisTitle(chart.GetCategoryAxis(), bounds, horizontal, valueLabelSize, categoryLabelSize, categoryLabelOffset);
		}
		if (!MathUtil.IsDegenerate(bounds) && chart.GetValueAxis().GetTitle().IsVisible() && chart.GetValueAxis().IsVisible())
		{
			PositionAxisTitle(chart.GetValueAxis(), bounds, horizontal, valueLabelSize, categoryLabelSize, categoryLabelOffset);
		}
		// The series-axis title sits beside the slice-edge midpoint. The label width includes the
		// label offset when tick labels are shown. A level edge centres the title only when
		// elevation is at least 0. A slanted edge places it right of the midpoint for sectors 0, 4
		// and 8 and left for 3 and 7, and sets Y to the edge midpoint.
		if (!MathUtil.IsDegenerate(bounds) && chart.GetSeriesAxis().GetTitle().IsVisible() && chart.GetSeriesAxis().IsVisible())
		{
			Size labelSize = seriesLabelSize;
			if (chart.GetSeriesAxis().GetTickLabelKind() != ChartKind.None)
			{
				labelSize.Width += seriesLabelOffset;
			}
			PointF[] edge = GetPie3DSliceOutline(chart);
			if (edge[0].Y == edge[1].Y)
			{
				if (chart.GetElevation() >= 0)
				{
					chart.GetSeriesAxis().GetTitle().GetFrame().Bounds.X = (int)((edge[0].X + edge[1].X) / 2f - chart.GetSeriesAxis().GetTitle().GetFrame().Bounds.Width / 2);
				}
			}
			else
			{
				switch (sector)
				{
				case 0:
				case 4:
				case 8:
					chart.GetSeriesAxis().GetTitle().GetFrame().Bounds.X = (int)(Math.Abs(edge[0].X + edge[1].X) / 2f + GetTitleOffset(chart, labelSize));
					break;
				case 3:
				case 7:
					chart.GetSeriesAxis().GetTitle().GetFrame().Bounds.X = (int)(Math.Abs(edge[0].X + edge[1].X) / 2f - chart.GetSeriesAxis().GetTitle().GetFrame().Bounds.Width - GetTitleOffset(chart, labelSize));
					break;
				}
				chart.GetSeriesAxis().GetTitle().GetFrame().Bounds.Y = (int)(Math.Abs(edge[0].Y + edge[1].Y) / 2f);
			}
		}
		// For vertical charts with positive elevation in sectors 0, 3, 4, 7 and 8, the legend is
		// aligned to the front edge. It starts at whichever of the two front corners has the
		// smaller X and spans their X distance.
		if (!MathUtil.IsDegenerate(bounds) && chart.HasLegend() && !horizontal)
		{
			PointF[] outline = GetPieSliceOutline(chart);
			if (chart.GetElevation() > 0)
			{
				switch (sector)
				{
				case 0:
				case 3:
				case 4:
				case 7:
				case 8:
				{
					int corner = (outline[0].X < outline[1].X) ? 0 : 1;
					chart.GetLegend().Bounds.X = (int)outline[corner].X;
					chart.GetLegend().Bounds.Y = (int)outline[corner].Y;
					chart.GetLegend().Bounds.Width = (int)Math.Abs(outline[1].X - outline[0].X);
					break;
				}
				}
			}
		}
	}

	/// <summary>
	/// Runs LayoutChart and then draws. It repeats the layout's early returns, so a chart with no
	/// series or no value items draws nothing.
	/// </summary>
	internal static void RenderChartArea(ChartModel2 chart)
	{
		LayoutChart(chart);
		RenderContext3 context = chart.GetRenderContext();
		// The text hint is saved so that each anti-aliased section below can restore it
		// afterwards.
		TextRenderingHint savedHint = chart.GetRenderContext().GetTextRenderingHint();
		ChartBuilder seriesCollection = chart.GetSeriesCollection();
		if (chart.GetSeriesCollection().Count == 0)
		{
			return;
		}
		if (ChartLayoutHelper.MaxItemCount(chart.GetSeriesCollection().GetValueLists()) == 0)
		{
			return;
		}
		bool horizontal = ChartLayoutHelper.IsHorizontalType(chart.GetChartType());
		chart.GetPlotArea().IsEmpty();
		int categoryCount = chart.GetSeriesCollection().GetCategoryCount();
		// The value axis is scaled across the geometry width and across the height from its top.
		// Bar types use the horizontal scale, while area, column and line types use the vertical
		// one. Stacked bar and column types use neither.
		float horizontalScale = ChartLayoutHelper.ScaleAxis(chart.GetValueAxis(), (int)chart.GetGeometry().GetLeft(), (int)chart.GetGeometry().GetWidth(), horizontal);
		double majorUnit = chart.GetValueAxis().GetMajorUnit();
		float verticalScale = ChartLayoutHelper.ScaleAxis(chart.GetValueAxis(), (int)(chart.GetGeometry().GetBottom() - chart.GetGeometry().GetHeight()), (int)chart.GetGeometry().GetHeight(), horizontal);
		ChartLayoutHelper.ScaleAxis(chart.GetCategoryAxis(), (int)(chart.GetGeometry().GetBottom() - chart.GetGeometry().GetHeight()), (int)chart.GetGeometry().GetHeight(), horizontal, chart.GetSeriesCollection());
		ChartLayoutHelper.ScaleAxis(chart.GetCategoryAxis(), (int)chart.GetGeometry().GetLeft(), (int)chart.GetGeometry().GetWidth(), horizontal, chart.GetSeriesCollection());
		// A manual layout on the first series skips the computed plot bounds and only refreshes
		// the stored ones.
		ChartSeries2 firstSeries = (ChartSeries2)chart.GetSeriesCollection().GetSeriesList()[0];
		if (!firstSeries.HasManualLayout())
		{
			ChartBoundsHelper.ComputeBounds(context, chart.GetPlotArea());
		}
		else
		{
			chart.GetPlotArea().UpdateBounds();
		}
		Rectangle plotRect = chart.GetPlotArea().PlotRect;
		// Every series and every point gets the plot rectangle's width and height as its extent
		// before any series is laid out.
		for (int seriesIndex = 0; seriesIndex < seriesCollection.Count; seriesIndex++)
		{
			BoundsHolder seriesBounds = seriesCollection.GetSeries(seriesIndex).GetBounds();
			seriesBounds.GetExtent().SetWidth(chart.GetPlotArea().PlotRect.Width);
			seriesBounds.GetExtent().SetHeight(chart.GetPlotArea().PlotRect.Height);
			for (int pointIndex = 0; pointIndex < seriesCollection.ItemAt(seriesIndex).GetPointItems().Count; pointIndex++)
			{
				BoundsHolder pointBounds = seriesCollection.GetSeries(seriesIndex).GetPoints().GetPoint(pointIndex).GetBounds();
				pointBounds.GetExtent().SetWidth(chart.GetPlotArea().PlotRect.Width);
				pointBounds.GetExtent().SetHeight(chart.GetPlotArea().PlotRect.Height);
			}
		}
		// The background is drawn before the series, so series shapes paint over it.
		ChartShapeRenderer.DrawBackground(context, chart, horizontal);
		if (!chart.GetPlotArea().IsEmpty())
		{
			// The series are dispatched by chart type. A type that matches no case draws no
			// series, and nothing is dispatched when the plot area is empty.
			switch (chart.GetChartType())
			{
			case ChartType_Chart.Area3D:
				ChartAreaLayout.RenderSeries(context, chart, verticalScale, majorUnit, categoryCount);
				break;
			case ChartType_Chart.Area3DStacked:
				ChartAreaLayout.PlaceBranch(context, chart, verticalScale, majorUnit, categoryCount, false);
				break;
			case ChartType_Chart.Area3D100PercentStacked:
				ChartAreaLayout.PlaceBranch(context, chart, verticalScale, majorUnit, categoryCount, true);
				break;
			case ChartType_Chart.Bar3DClustered:
			case ChartType_Chart.ConicalBar:
			case ChartType_Chart.CylindricalBar:
			case ChartType_Chart.PyramidBar:
				BarChartLayout.LayoutAxisLabels(context, chart, horizontalScale, majorUnit, categoryCount);
				break;
			case ChartType_Chart.Bar3DStacked:
			case ChartType_Chart.ConicalBarStacked:
			case ChartType_Chart.CylindricalBarStacked:
			case ChartType_Chart.PyramidBarStacked:
				BarChartLayout.LayoutGroupedLabels(context, chart, majorUnit, categoryCount);
				break;
			case ChartType_Chart.Bar3D100PercentStacked:
			case ChartType_Chart.ConicalBar100PercentStacked:
			case ChartType_Chart.CylindricalBar100PercentStacked:
			case ChartType_Chart.PyramidBar100PercentStacked:
				BarChartLayout.LayoutRecursiveLabels(context, chart, majorUnit, categoryCount);
				break;
			case ChartType_Chart.Column3D:
			case ChartType_Chart.ConicalColumn3D:
			case ChartType_Chart.CylindricalColumn3D:
			case ChartType_Chart.PyramidColumn3D:
				ChartLayoutEngine.LayoutLevels(context, chart, verticalScale, majorUnit, categoryCount);
				break;
			case ChartType_Chart.Column3DClustered:
			case ChartType_Chart.Cone:
			case ChartType_Chart.Cylinder:
			case ChartType_Chart.Pyramid:
				ChartLayoutEngine.LayoutHorizontal(context, chart, verticalScale, majorUnit, categoryCount);
				break;
			case ChartType_Chart.Column3DStacked:
			case ChartType_Chart.ConeStacked:
			case ChartType_Chart.CylinderStacked:
			case ChartType_Chart.PyramidStacked:
				ChartLayoutEngine.LayoutWrapped(context, chart, majorUnit, categoryCount);
				break;
			case ChartType_Chart.Column3D100PercentStacked:
			case ChartType_Chart.Cone100PercentStacked:
			case ChartType_Chart.Cylinder100PercentStacked:
			case ChartType_Chart.Pyramid100PercentStacked:
				ChartLayoutEngine.LayoutPass(context, chart, majorUnit, categoryCount);
				break;
			case ChartType_Chart.Line3D:
				ChartLayoutEngine.CollectRows(context, chart, verticalScale, majorUnit, categoryCount);
				break;
			case ChartType_Chart.Pie3D:
			case ChartType_Chart.Pie3DExploded:
				PieChartLabelLayout.LayoutChartLabels(context, chart);
				break;
			}
		}
		// Anti-aliased text is used only when both the chart-area and plot-area borders are
		// visible. It is reset to the saved hint after the axis labels.
		if (chart.GetChartArea().GetBorder().IsVisible() && chart.GetPlotArea().GetBorder().IsVisible())
		{
			chart.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		// Vertical charts and horizontal charts use different label routines for the value axis
		// and for the category axis.
		if (chart.GetValueAxis().IsVisible())
		{
			if (!horizontal)
			{
				ChartLabelLayout3.PlaceDataLabels(context, chart.GetValueAxis());
			}
			else
			{
				ChartLabelLayout3.PaintDataLabels(context, chart.GetValueAxis());
			}
		}
		if (chart.GetCategoryAxis().IsVisible())
		{
			if (!horizontal)
			{
				ChartLabelLayout3.DrawLabels(context, chart.GetCategoryAxis(), categoryCount, plotRect, horizontal);
			}
			else
			{
				ChartLabelLayout3.PaintCategoryLabels(context, chart.GetCategoryAxis(), categoryCount, plotRect);
			}
		}
		if (chart.GetSeriesAxis().IsVisible())
		{
			ChartLabelLayout3.DrawAxisLabels(context, chart.GetSeriesAxis());
		}
		if (chart.GetChartArea().GetBorder().IsVisible() && chart.GetPlotArea().GetBorder().IsVisible())
		{
			chart.GetRenderContext().SetTextRenderingHint(savedHint);
		}
		if (chart.GetValueAxis().GetTitle().IsVisible() && chart.GetValueAxis().IsVisible())
		{
			DrawAxisTitle(chart, context, chart.GetValueAxis());
		}
		if (chart.GetCategoryAxis().GetTitle().IsVisible() && chart.GetCategoryAxis().IsVisible())
		{
			DrawAxisTitle(chart, context, chart.GetCategoryAxis());
		}
		if (chart.GetSeriesAxis().GetTitle().IsVisible() && chart.GetSeriesAxis().IsVisible())
		{
			DrawAxisTitle(chart, context, chart.GetSeriesAxis());
		}
		if (chart.GetTitle().IsVisible())
		{
			TextPainter.DrawContent(chart, chart.GetTitle());
		}
		if (chart.HasLegend())
		{
			if (chart.GetChartArea().GetBorder().IsVisible() && chart.GetPlotArea().GetBorder().IsVisible())
			{
				chart.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
			}
			// The legend is moved under the final plot rectangle and given its width. This
			// replaces the X, Y and width set during layout, but keeps the height.
			chart.GetLegend().Bounds.X = chart.GetPlotArea().PlotRect.X;
			chart.GetLegend().Bounds.Y = chart.GetPlotArea().PlotRect.Bottom;
			chart.GetLegend().Bounds.Width = chart.GetPlotArea().PlotRect.Width;
			LegendRenderer.DrawLegend(context, chart.GetLegend(), horizontal);
			if (chart.GetChartArea().GetBorder().IsVisible() && chart.GetPlotArea().GetBorder().IsVisible())
			{
				chart.GetRenderContext().SetTextRenderingHint(savedHint);
			}
		}
		// 2D charts stop here; only 3D charts draw the shape, after the labels, titles and legend.
		if (!chart.Is3D())
		{
			return;
		}
		if (chart.GetChartArea().GetBorder().IsVisible() && chart.GetShape().GetFormat().GetBorder().IsVisible())
		{
			chart.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		// The pie shape is drawn for either 3D pie type or when layout set the shape's pie flag.
		if (chart.GetChartType() == ChartType_Chart.Pie3DExploded || chart.GetChartType() == ChartType_Chart.Pie3D || chart.GetShape().IsPie)
		{
			ShapeDrawer2.DrawPie(context, chart.GetShape(), firstSeries);
		}
		else
		{
			ShapeDrawer2.DrawShape(context, chart.GetShape(), horizontal, firstSeries);
		}
		if (chart.GetChartArea().GetBorder().IsVisible() && chart.GetShape().GetFormat().GetBorder().IsVisible())
		{
			chart.GetRenderContext().SetTextRenderingHint(savedHint);
		}
	}

	/// <summary>
	/// For 3D pie types only: series with point overrides get varied colours, both axes are hidden,
	/// their titles are cleared and all tick marks are set to none. The axis changes sit inside the
	/// series loop, so they repeat once per series with the same result. Elevation is then clamped
	/// to 1..90.
	/// </summary>
	private static void PreparePie3D(ChartModel2 chart)
	{
		ChartType_Chart chartType = chart.GetChartType();
		if (chartType != ChartType_Chart.Pie3D && chartType != ChartType_Chart.Pie3DExploded)
		{
			return;
		}
		foreach (ChartSeries2 item in chart.GetSeriesCollection())
		{
			if (item.HasPointOverrides())
			{
				item.SetVaryColors(true);
			}
			chart.SetAxesVisible(false);
			chart.GetCategoryAxis().SetHasTitle(false);
			chart.GetCategoryAxis().GetTitle().SetText("");
			chart.GetValueAxis().SetHasTitle(false);
			chart.GetValueAxis().GetTitle().SetText("");
			chart.GetCategoryAxis().GetMajorTickMark().SetAlignment(SixAlignment.None);
			chart.GetCategoryAxis().GetMinorTickMark().SetAlignment(SixAlignment.None);
			chart.GetValueAxis().GetMajorTickMark().SetAlignment(SixAlignment.None);
			chart.GetValueAxis().GetMinorTickMark().SetAlignment(SixAlignment.None);
		}
		if (chart.GetElevation() < 1)
		{
			chart.SetElevation(1);
		}
		if (chart.GetElevation() > 90)
		{
			chart.SetElevation(90);
		}
	}

	/// <summary>
	/// Projects the plot base for the current rotation and elevation. The angle is the rotation
	/// modulo 90, folded to at most 45: 60 gives 30, and 130 gives 40 with sector 2. Sectors 1, 2,
	/// 5 and 6 swap width and depth. The skew is depth*sin(angle), and the rise is
	/// depth*sin(elevation).
	/// </summary>
	private static PointF[] ComputeBaseCorners(ChartModel2 chart, out int sector)
	{
		PointF origin = new PointF(chart.GetGeometry().GetCenterX(), chart.GetGeometry().GetBottom());
		int angle = chart.GetRotation() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		sector = chart.GetRotation() / 45;
		float length;
		float depth;
		switch (sector)
		{
		case 0:
		case 3:
		case 4:
		case 7:
		case 8:
			length = chart.GetGeometry().GetWidth();
			depth = chart.GetGeometry().GetDepth();
			break;
		default:
			length = chart.GetGeometry().GetDepth();
			depth = chart.GetGeometry().GetWidth();
			break;
		}
		// Example for width 200, depth 100, rotation 30 and elevation 30: sector 0, skew 50, rise
		// 50. The corners become X cx-125, cx+75, cx+125, cx-75 and Y b+25, b+25, b-25, b-25, so
		// the shape is centred on the origin.
		float skew = depth * (float)Math.Sin(angle * Math.PI / 180d);
		float rise = depth * (float)Math.Sin(chart.GetElevation() * Math.PI / 180d);
		PointF[] corners = new PointF[4];
		// Each sector orders the corners differently, always centring the total span of
		// length+skew on origin.X and the rise on origin.Y. A sector with no case returns four
		// zero points.
		switch (sector)
		{
		case 0:
		case 8:
			corners[0].X = origin.X - (length + skew) / 2f;
			corners[1].X = corners[0].X + length;
			corners[2].X = corners[1].X + skew;
			corners[3].X = corners[0].X + skew;
			corners[0].Y = origin.Y + rise / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y - rise;
			corners[3].Y = corners[2].Y;
			break;
		case 1:
			corners[0].X = origin.X - (length + skew) / 2f;
			corners[1].X = corners[0].X + skew;
			corners[2].X = corners[1].X + length;
			corners[3].X = corners[0].X + length;
			corners[0].Y = origin.Y - rise / 2f;
			corners[1].Y = corners[0].Y + rise;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 2:
			corners[1].X = origin.X - (length + skew) / 2f;
			corners[0].X = corners[1].X + skew;
			corners[2].X = corners[1].X + length;
			corners[3].X = corners[0].X + length;
			corners[0].Y = origin.Y - rise / 2f;
			corners[1].Y = corners[0].Y + rise;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 3:
			corners[1].X = origin.X - (length + skew) / 2f;
			corners[0].X = corners[1].X + length;
			corners[2].X = corners[1].X + skew;
			corners[3].X = corners[2].X + length;
			corners[0].Y = origin.Y - rise / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y + rise;
			corners[3].Y = corners[2].Y;
			break;
		case 4:
			corners[0].X = origin.X + (length + skew) / 2f;
			corners[1].X = corners[0].X - length;
			corners[2].X = corners[1].X - skew;
			corners[3].X = corners[2].X + length;
			corners[0].Y = origin.Y - rise / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y + rise;
			corners[3].Y = corners[2].Y;
			break;
		case 5:
			corners[0].X = origin.X + (length + skew) / 2f;
			corners[1].X = corners[0].X - skew;
			corners[2].X = corners[1].X - length;
			corners[3].X = corners[0].X - length;
			corners[0].Y = origin.Y + rise / 2f;
			corners[1].Y = corners[0].Y - rise;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 6:
			corners[1].X = origin.X + (length + skew) / 2f;
			corners[0].X = corners[1].X - skew;
			corners[2].X = corners[1].X - length;
			corners[3].X = corners[0].X - length;
			corners[0].Y = origin.Y + rise / 2f;
			corners[1].Y = corners[0].Y - rise;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 7:
			corners[1].X = origin.X + (length + skew) / 2f;
			corners[0].X = corners[1].X - length;
			corners[2].X = corners[1].X - skew;
			corners[3].X = corners[2].X - length;
			corners[0].Y = origin.Y + rise / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y - rise;
			corners[3].Y = corners[2].Y;
			break;
		}
		return corners;
	}

	/// <summary>
	/// Reorders the base corners so that outline[0] and outline[1] form one edge and outline[2] and
	/// outline[3] the opposite edge. In the sector-0 example, the first pair is the one at the
	/// larger Y, lower on screen. Callers test outline[0].Y == outline[1].Y to see whether that
	/// edge is level.
	/// </summary>
	internal static PointF[] GetPieSliceOutline(ChartModel2 chart)
	{
		int sector;
		PointF[] corners = ComputeBaseCorners(chart, out sector);
		PointF[] outline = new PointF[4];
		switch (sector)
		{
		case 0:
		case 1:
		case 6:
		case 7:
		case 8:
			outline[0] = corners[0];
			outline[1] = corners[1];
			outline[2] = corners[3];
			outline[3] = corners[2];
			break;
		case 2:
		case 3:
		case 4:
		case 5:
			outline[0] = corners[3];
			outline[1] = corners[2];
			outline[2] = corners[0];
			outline[3] = corners[1];
			break;
		}
		return outline;
	}

	/// <summary>
	/// Returns one side edge of the base: corners 1 and 2 for sectors 0 to 3 and 8, and corners 0
	/// and 3 for sectors 4 to 7. In the sector-0 example this is (cx+75, b+25) to (cx+125, b-25),
	/// so its Y values differ whenever the rise is non-zero.
	/// </summary>
	internal static PointF[] GetPie3DSliceOutline(ChartModel2 chart)
	{
		int sector;
		PointF[] corners = ComputeBaseCorners(chart, out sector);
		PointF[] edge = new PointF[2];
		switch (sector)
		{
		case 0:
		case 1:
		case 2:
		case 3:
		case 8:
			edge[0] = corners[1];
			edge[1] = corners[2];
			break;
		case 4:
		case 5:
		case 6:
		case 7:
			edge[0] = corners[0];
			edge[1] = corners[3];
			break;
		}
		return edge;
	}

	/// <summary>
	/// Picks one base corner by sector; in the sector-0 example it is corners[0], at (cx-125,
	/// b+25). Callers compare its X with the geometry centre to choose the left or right side.
	/// Sectors with no case return PointF.Empty.
	/// </summary>
	internal static PointF GetLabelAnchor(ChartModel2 chart)
	{
		int sector;
		PointF[] corners = ComputeBaseCorners(chart, out sector);
		PointF anchor = PointF.Empty;
		switch (sector)
		{
		case 0:
		case 5:
		case 8:
			anchor = corners[0];
			break;
		case 2:
		case 7:
			anchor = corners[1];
			break;
		case 1:
		case 4:
			anchor = corners[2];
			break;
		case 3:
		case 6:
			anchor = corners[3];
			break;
		}
		return anchor;
	}

	/// <summary>
	/// Draws nothing when the axis's chart has an empty plot area.
	/// </summary>
	private static void DrawAxisTitle(ChartModel2 chart, RenderContext3 context, ValueAxis axis)
	{
		if (axis.GetChart().GetPlotArea().IsEmpty())
		{
			return;
		}
		TextPainter.DrawContent(chart, axis.GetTitle());
	}

	/// <summary>
	/// Uses the same angle folding and the same width/height swap by sector as ComputeBaseCorners.
	/// The result is along + across*sin(angle), truncated: a 40x10 size at rotation 30 gives 40 + 5
	/// = 45.
	/// </summary>
	private static int GetTitleOffset(ChartModel2 chart, Size size)
	{
		int angle = chart.GetRotation() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		int along;
		int across;
		switch (chart.GetRotation() / 45)
		{
		case 0:
		case 3:
		case 4:
		case 7:
		case 8:
			along = size.Width;
			across = size.Height;
			break;
		default:
			along = size.Height;
			across = size.Width;
			break;
		}
		int skew = (int)(across * Math.Sin(angle * Math.PI / 180d));
		return along + skew;
	}

	/// <summary>
	/// When the axis placement equals Weekday.Monday, the orientation is flipped. In the
	/// flipped-to-horizontal case, the title goes beside the anchor: on the left, the full title
	/// width is reserved when the room from the inner bounds is short; on the right, the title is
	/// pinned to the plot's right edge and centred vertically. The vertical branches set only size
	/// and Y, and PositionAxisTitle sets X later.
	/// </summary>
	private static void LayoutAxisTitle(RenderContext3 context, ValueAxis axis, Rectangle innerBounds, ref Rectangle bounds, bool horizontal)
	{
		bool wasHorizontal = horizontal;
		Size titleSize = Size.Empty;
		ChartModel2 chart = axis.GetChart();
		if (axis.GetPlacement() == Weekday.Monday)
		{
			horizontal = !horizontal;
		}
		if (horizontal)
		{
			SizeF available = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.8f);
			titleSize = TextPainter.MeasureTextSize(chart.GetRenderContext(), axis.GetTitle(), available);
			axis.GetTitle().GetFrame().Bounds.Size = titleSize;
			PointF anchor = GetLabelAnchor(chart);
			if (anchor.X < chart.GetGeometry().GetCenterX())
			{
				int room = (int)(anchor.X - innerBounds.X);
				if (room < titleSize.Width)
				{
					bounds.X += titleSize.Width;
					bounds.Width -= titleSize.Width;
				}
			}
			else
			{
				int room = (int)(bounds.Right - anchor.X);
				if (room < titleSize.Width)
				{
					axis.GetTitle().GetFrame().Bounds.X = bounds.Right - titleSize.Width;
					axis.GetTitle().GetFrame().Bounds.Y = bounds.Y + (bounds.Height - titleSize.Height) / 2;
					bounds.Width -= titleSize.Width;
				}
			}
			ChartShapeRenderer.ApplyPlotRect(chart, bounds, horizontal);
			return;
		}
		// At zero elevation, or when the front edge is level, only the shortfall below the front
		// edge is reserved. With bounds.Bottom 300, a corner at 290, a title height of 16 and
		// padding 2, the room is 10, so the height shrinks by 8.
		PointF[] outline = GetPieSliceOutline(chart);
		if (chart.GetElevation() == 0)
		{
			SizeF available = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
			titleSize = TextPainter.MeasureTextSize(context, axis.GetTitle(), available);
			axis.GetTitle().GetFrame().Bounds.Size = titleSize;
			axis.GetTitle().GetFrame().Bounds.Y = bounds.Bottom - titleSize.Height - padding;
			int room = bounds.Bottom - (int)outline[0].Y;
			if (room < titleSize.Height + padding)
			{
				bounds.Height -= titleSize.Height + padding - room;
			}
			return;
		}
		// The title text is emptied when elevation is negative.
		if (chart.GetElevation() <= 0)
		{
			axis.GetTitle().SetText("");
			return;
		}
		if (outline[0].Y == outline[1].Y)
		{
			SizeF available = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
			titleSize = TextPainter.MeasureTextSize(context, axis.GetTitle(), available);
			axis.GetTitle().GetFrame().Bounds.Size = titleSize;
			// When the chart was not horizontal, Y is anchored to the inner bounds with four
			// paddings. Otherwise it is anchored to the current bounds with one.
			if (!wasHorizontal)
			{
				axis.GetTitle().GetFrame().Bounds.Y = innerBounds.Bottom - titleSize.Height - padding * 4;
			}
			else
			{
				axis.GetTitle().GetFrame().Bounds.Y = bounds.Bottom - titleSize.Height - padding;
			}
			int room = bounds.Bottom - (int)outline[0].Y;
			if (room < titleSize.Height + padding)
			{
				bounds.Height -= titleSize.Height + padding - room;
			}
		}
		else
		{
			// When the front edge is slanted, the title is measured within 30% of the bounds.
			// Sectors 1 and 5 reserve room on the left, sectors 2 and 6 on the right, and then any
			// shortfall below the edge midpoint is reserved along with the padding.
			SizeF available = new SizeF(bounds.Width * 0.3f, bounds.Height * 0.3f);
			titleSize = TextPainter.MeasureTextSize(context, axis.GetTitle(), available);
			axis.GetTitle().GetFrame().Bounds.Size = titleSize;
			switch (chart.GetRotation() / 45)
			{
			case 1:
			case 5:
				if ((int)Math.Abs(outline[0].X + outline[1].X) / 2 - bounds.X < titleSize.Width)
				{
					int shift = titleSize.Width - ((int)Math.Abs(outline[0].X + outline[1].X) / 2 - bounds.X);
					bounds.X += shift;
					bounds.Width -= shift;
				}
				break;
			case 2:
			case 6:
				if (bounds.Right - (int)Math.Abs(outline[0].X + outline[1].X) / 2 < titleSize.Width)
				{
					int shift = titleSize.Width - (bounds.Right - (int)Math.Abs(outline[0].X + outline[1].X) / 2);
					bounds.Width -= shift;
				}
				break;
			}
			if (bounds.Bottom - (int)Math.Abs(outline[0].Y + outline[1].Y) / 2 < titleSize.Height)
			{
				bounds.Height -= titleSize.Height + padding - (bounds.Bottom - (int)Math.Abs(outline[0].Y + outline[1].Y) / 2);
			}
		}
		ChartShapeRenderer.ApplyPlotRect(chart, bounds, horizontal);
	}

	/// <summary>
	/// Works like LayoutAxisTitle but uses the side edge from GetPie3DSliceOutline. On a slanted
	/// edge, sectors 0, 4 and 8 reserve room on the right and sectors 3 and 7 on the left. It
	/// pushes bounds with horizontal false.
	/// </summary>
	private static void LayoutSeriesAxisTitle(RenderContext3 context, ValueAxis axis, ref Rectangle bounds)
	{
		Size titleSize = Size.Empty;
		ChartModel2 chart = axis.GetChart();
		PointF[] edge = GetPie3DSliceOutline(chart);
		if (chart.GetElevation() == 0)
		{
			SizeF available = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
			titleSize = TextPainter.MeasureTextSize(context, axis.GetTitle(), available);
			axis.GetTitle().GetFrame().Bounds.Size = titleSize;
			axis.GetTitle().GetFrame().Bounds.Y = bounds.Bottom - titleSize.Height - padding;
			int room = bounds.Bottom - (int)edge[0].Y;
			if (room < titleSize.Height + padding)
			{
				bounds.Height -= titleSize.Height + padding - room;
			}
			return;
		}
		if (chart.GetElevation() <= 0)
		{
			axis.GetTitle().SetText("");
			return;
		}
		if (edge[0].Y == edge[1].Y)
		{
			SizeF available = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
			titleSize = TextPainter.MeasureTextSize(context, axis.GetTitle(), available);
			axis.GetTitle().GetFrame().Bounds.Size = titleSize;
			axis.GetTitle().GetFrame().Bounds.Y = bounds.Bottom - titleSize.Height - padding;
			int room = bounds.Bottom - (int)edge[0].Y;
			if (room < titleSize.Height + padding)
			{
				bounds.Height -= titleSize.Height + padding - room;
			}
		}
		else
		{
			SizeF available = new SizeF(bounds.Width * 0.3f, bounds.Height * 0.3f);
			titleSize = TextPainter.MeasureTextSize(context, axis.GetTitle(), available);
			axis.GetTitle().GetFrame().Bounds.Size = titleSize;
			switch (chart.GetRotation() / 45)
			{
			case 0:
			case 4:
			case 8:
				if (bounds.Right - (int)Math.Abs(edge[0].X + edge[1].X) / 2 < titleSize.Width)
				{
					int shift = titleSize.Width - (bounds.Right - (int)Math.Abs(edge[0].X + edge[1].X) / 2);
					bounds.Width -= shift;
				}
				break;
			case 3:
			case 7:
				if ((int)Math.Abs(edge[0].X + edge[1].X) / 2 - bounds.X < titleSize.Width)
				{
					int shift = titleSize.Width - ((int)Math.Abs(edge[0].X + edge[1].X) / 2 - bounds.X);
					bounds.X += shift;
					bounds.Width -= shift;
				}
				break;
			}
			if (bounds.Bottom - (int)Math.Abs(edge[0].Y + edge[1].Y) / 2 < titleSize.Height)
			{
				bounds.Height -= titleSize.Height + padding - (bounds.Bottom - (int)Math.Abs(edge[0].Y + edge[1].Y) / 2);
			}
		}
		ChartShapeRenderer.ApplyPlotRect(chart, bounds, false);
	}

	/// <summary>
	/// When the axis placement equals Weekday.Monday, the value-label size is used and the
	/// orientation is flipped. Otherwise the category-label size is used, plus the offset when tick
	/// labels are shown. A flipped title sits left or right of the anchor, skipping past the labels
	/// when they are shown. Its Y centres it halfway up the geometry height above the anchor. On
	/// the right it is left unmoved if it does not fit.
	/// </summary>
	private static void PositionAxisTitle(ValueAxis axis, Rectangle bounds, bool horizontal, Size valueLabelSize, Size categoryLabelSize, int categoryLabelOffset)
	{
		bool flipped = horizontal;
		Size labelSize = Size.Empty;
		ChartModel2 chart = axis.GetChart();
		if (axis.GetPlacement() == Weekday.Monday)
		{
			labelSize = valueLabelSize;
			flipped = !horizontal;
		}
		else
		{
			labelSize = categoryLabelSize;
			if (axis.GetTickLabelKind() != ChartKind.None)
			{
				labelSize.Width += categoryLabelOffset;
			}
		}
		if (flipped)
		{
			Size titleSize = axis.GetTitle().GetFrame().Bounds.Size;
			PointF anchor = GetLabelAnchor(chart);
			if (anchor.X < chart.GetGeometry().GetCenterX())
			{
				axis.GetTitle().GetFrame().Bounds.X = (axis.GetTickLabelKind() == ChartKind.None) ? (int)(anchor.X - titleSize.Width) : (int)(anchor.X - labelSize.Width - titleSize.Width);
				axis.GetTitle().GetFrame().Bounds.Y = (int)(anchor.Y - chart.GetGeometry().GetHeight() / 2f - titleSize.Height / 2);
				return;
			}
			int room = (int)(bounds.Right - anchor.X);
			if (room < titleSize.Width)
			{
				return;
			}
			axis.GetTitle().GetFrame().Bounds.X = (axis.GetTickLabelKind() == ChartKind.None) ? (int)anchor.X : (int)(anchor.X + labelSize.Width);
			axis.GetTitle().GetFrame().Bounds.Y = (int)(anchor.Y - chart.GetGeometry().GetHeight() / 2f - titleSize.Height / 2);
			return;
		}
		// Otherwise the title is placed against the front outline edge. A level edge centres the
		// title when elevation is not negative. A slanted edge places it left of the midpoint for
		// rotations 45..89 and 225..269, and right of it otherwise, with Y at the edge midpoint.
		PointF[] outline = GetPieSliceOutline(chart);
		if (outline[0].Y == outline[1].Y)
		{
			if (chart.GetElevation() < 0)
			{
				return;
			}
			axis.GetTitle().GetFrame().Bounds.X = (int)((outline[0].X + outline[1].X) / 2f - axis.GetTitle().GetFrame().Bounds.Width / 2);
			return;
		}
		int rotation = chart.GetRotation();
		if ((rotation >= 45 && rotation < 90) || (rotation >= 225 && rotation < 270))
		{
			axis.GetTitle().GetFrame().Bounds.X = (int)(Math.Abs(outline[0].X + outline[1].X) / 2f - axis.GetTitle().GetFrame().Bounds.Width - GetTitleOffset(chart, labelSize));
		}
		else
		{
			axis.GetTitle().GetFrame().Bounds.X = (int)(Math.Abs(outline[0].X + outline[1].X) / 2f + GetTitleOffset(chart, labelSize));
		}
		axis.GetTitle().GetFrame().Bounds.Y = (int)(Math.Abs(outline[0].Y + outline[1].Y) / 2f);
	}

	/// <summary>
	/// Each side is trimmed independently by how far the labels cross the limit minus the gap. With
	/// a limit Right of 500, a gap of 4 and labels ending at 510, the width drops by 14. With
	/// limit.X 10 and labels starting at 8, bounds moves right by 6 and narrows by 6.
	/// </summary>
	private static void TrimOverflow(ref Rectangle bounds, Rectangle labelBounds, Rectangle limit, int gap)
	{
		if (labelBounds.Right > limit.Right - gap)
		{
			bounds.Width -= labelBounds.Right - (limit.Right - gap);
		}
		if (labelBounds.Bottom > limit.Bottom - gap)
		{
			bounds.Height -= labelBounds.Bottom - (limit.Bottom - gap);
		}
		if (labelBounds.X < limit.X + gap)
		{
			int shift = limit.X + gap - labelBounds.X;
			bounds.X += shift;
			bounds.Width -= shift;
		}
		if (labelBounds.Y < limit.Y + gap)
		{
			int shift = limit.Y + gap - labelBounds.Y;
			bounds.Y += shift;
			bounds.Height -= shift;
		}
	}

	/// <summary>
	/// Clears the series-axis labels and adds one label per series name, in series order. The
	/// axis then spans 0 to the series count and crosses at the middle, so 4 series cross at 2.
	/// </summary>
	private static void FillSeriesAxisLabels(ChartModel2 chart)
	{
		ValueAxis axis = chart.GetSeriesAxis();
		ArrayList labels = chart.GetSeriesAxis().Labels;
		labels.Clear();
		IList seriesList = chart.GetSeriesCollection().GetSeriesList();
		for (int index = 0; index < seriesList.Count; index++)
		{
			ChartSeries2 item = (ChartSeries2)seriesList[index];
			labels.Add(item.GetName());
		}
		axis.SetMinimum(0d);
		axis.SetMaximum(seriesList.Count);
		axis.SetMajorUnit(axis.GetLabelInterval());
		axis.SetCrossesAt(axis.GetMaximum() / 2d);
	}

	/// <summary>
	/// Only stacked and 100% stacked 3D area charts get a gap depth of 20; other types keep their
	/// setting.
	/// </summary>
	private static void ApplyAreaDepth(ChartModel2 chart)
	{
		if (chart.GetChartType() == ChartType_Chart.Area3DStacked || chart.GetChartType() == ChartType_Chart.Area3D100PercentStacked)
		{
			chart.SetGapDepth(20);
		}
	}

	/// <summary>
	/// Sets the margin from the helper's element margin and fixes the padding at 2 before any
	/// static method runs.
	/// </summary>
	static ChartLayout3()
	{
		margin = ChartLayoutHelper.ElementMargin;
		padding = 2;
	}
}
