/*
 * Lays out a chart's title, legend, axis titles, data table, axis labels, plot rectangle and axis
 * lines in one pass, working on a local rectangle `plot` that starts as the chart bounds less a
 * margin and is shrunk step by step as each element claims space. Series are first split into a
 * primary and a secondary list by axis group, and each list's first series sets the chart kind and
 * rotation used for that side. Axis scales are computed before labels are measured, and labels
 * before the axis lines are placed, because each step reads what the previous one stored on the
 * axes. When the plot area has a manual layout, several steps grow chart.PlotX, PlotY, PlotWidth
 * and PlotHeight instead of shrinking `plot`. The final plot-area bounds give the start and end
 * points of all four axes.
 */
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct ChartArranger
{
	/// <summary>
	/// Returns early with nothing laid out when there are no series or the largest value group is
	/// empty, and throws ArgumentException when ExportRangeText reports a problem. Otherwise it
	/// mutates the chart, its axes, legend, title, data table and plot area, and ends by setting
	/// IsArranged.
	/// </summary>
	internal static void Arrange(DataSeriesSource chart)
	{
		// The render context is passed to every text and image measurement below.
		RenderContext2 context = chart.GetRenderContext();
		// Kept as the full series list; it feeds the category labels when the category axes share
		// a scale, the rotated value-axis ticks and RenderPlot.
		ChartSeriesList series = chart.GetSeries();
		if (chart.GetSeries().Count == 0)
		{
			return;
		}
		// Second early exit: series exist, but LargestGroupSize finds no values in any group.
		if (LargestGroupSize(chart.GetSeries().GetValues()) == 0)
		{
			return;
		}
		// ExportRangeText returns an empty string when the ranges pass; any other text becomes the
		// exception message, raised before the series are split.
		string message = ExportRangeText(chart);
		if (message != "")
		{
			throw new System.ArgumentException(message);
		}

		// Every series lands in exactly one list: any axis group other than None2 sends it to
		// secondary, everything else to primary.
		ChartSeriesList primary = new ChartSeriesList(chart);
		ChartSeriesList secondary = new ChartSeriesList(chart);
		foreach (ChartData item in series)
		{
			if (item.GetAxisGroup() != AxisKind2.None2)
			{
				secondary.Add(item);
			}
			else
			{
				primary.Add(item);
			}
		}

		// Both category axes are flagged SharesScale only when the secondary gridlines are shown
		// and ValidateTokens passes. The flag later makes the primary category labels come from
		// all series and the secondary category axis copy the primary labels and units.
		if (!chart.GetSecondaryGridlines().IsHidden() && ValidateTokens(chart))
		{
			chart.GetSecondaryCategoryAxis().SharesScale = true;
			chart.GetCategoryAxis().SharesScale = true;
		}
		// WriteSheetBlock and ArrangeAll must run before the group flags are read, since those
		// flags depend on the counts in chart.GetSeriesGroups().
		WriteSheetBlock(chart, primary, secondary);
		ArrangeAll(chart);
		if (chart.GetSeriesGroups().GetPrimary().Count > 0)
		{
			chart.GetSeries().HasPrimaryGroups = true;
		}
		if (chart.GetSeriesGroups().GetSecondary().Count > 0)
		{
			chart.GetSeries().HasSecondaryGroups = true;
		}
		// Category and value cells are reduced to runs, and each set gets a validity flag from
		// AllCellsValid, all stored on the series list.
		chart.GetSeries().SetCategoryRuns(GroupRuns(chart.GetSeries().GetCategoryCells()));
		chart.GetSeries().SetValueRuns(GroupRuns(chart.GetSeries().GetValueCells()));
		chart.GetSeries().SetCategoriesValid(AllCellsValid(chart.GetSeries().GetCategoryCells()));
		chart.GetSeries().SetValuesValid(AllCellsValid(chart.GetSeries().GetValueCells()));
		// The same condition as above is checked again after grouping; the secondary and primary
		// gridlines are passed to CopyRangeProperties in that order, then InitializeAxes runs.
		if (!chart.GetSecondaryGridlines().IsHidden() && ValidateTokens(chart))
		{
			CopyRangeProperties(chart.GetSecondaryGridlines(), chart.GetPrimaryGridlines());
			InitializeAxes(chart);
		}

		// Each category axis is assigned its own axis settings and series list; the value axes are
		// linked to them next with the representative series.
		MathHelper.AssignAxis(chart.GetCategoryAxis(), chart.GetSeries().GetPrimaryAxisSettings(), primary);
		MathHelper.AssignAxis(chart.GetSecondaryCategoryAxis(), chart.GetSeries().GetSecondaryAxisSettings(), secondary);
		// firstData is the first primary series, or a placeholder ChartData of kind Unspecified
		// when primary is empty. That way, every later kind check has an object to read.
		ChartData firstData = primary.Count > 0 ? primary.GetData(0) : new ChartData(chart, null, TokenKind.Unspecified);
		// Starts as the same kind of placeholder, replaced by the first secondary series when
		// there is one.
		ChartData secondData = new ChartData(chart, null, TokenKind.Unspecified);
		if (secondary.Count > 0)
		{
			secondData = (ChartData)(object)secondary.GetItem(0);
		}
		MathHelper.LinkAxes(chart.GetCategoryAxis(), chart.GetValueAxis(), primary, firstData);
		MathHelper.LinkAxes(chart.GetSecondaryCategoryAxis(), chart.GetSecondaryValueAxis(), secondary, secondData);
		// The two rotation flags come from IsSpecialKind2 on each side's representative kind. They
		// select the horizontal or vertical branch in every docking, padding and axis-line step
		// below.
		bool primaryRotated = IsSpecialKind2(firstData.GetKind());
		bool secondaryRotated = IsSpecialKind2(secondData.GetKind());
		ApplyOrientation(chart, primaryRotated, secondaryRotated);
		// Stored on the legend and reused when the legend path is chosen below.
		bool legendSupported = LayoutHelper.IsSupportedChart(chart);
		chart.GetLegend().IsSupported = legendSupported;
		ApplyCellStyles(chart);
		// The plot is inset by FirstCount on every side; for example, bounds (0,0,400,300) with an
		// inset of 10 give (10,10,380,280).
		Rectangle plot = new Rectangle(FirstCount + chart.GetBounds().X, FirstCount + chart.GetBounds().Y, chart.GetBounds().Width - FirstCount * 2, chart.GetBounds().Height - FirstCount * 2);

		if (chart.GetTitle().HasText())
		{
			// The title is measured within 80% of the plot width and half its height; a 380x280
			// plot gives a 304x140 measuring area.
			SizeF titleArea = new SizeF(plot.Width * 0.8f, plot.Height * 0.5f);
			Size titleSize = chart.GetTitle().Measure(titleArea);
			// The title is centred on the full chart width and placed FirstCount below the chart's
			// top edge.
			chart.GetTitle().GetShape().InnerBounds.X = (chart.GetWidth() - titleSize.Width) / 2;
			chart.GetTitle().GetShape().InnerBounds.Y = chart.GetBounds().Y + FirstCount;
			chart.GetTitle().GetShape().InnerBounds.Size = titleSize;
			// The plot top moves down and the height shrinks by the same amount, so the bottom
			// edge stays put. A title 20 high with a spacing of 5 turns (10,10,380,280) into
			// (10,35,380,255).
			plot.Y += titleSize.Height + ExtraSpacing;
			plot.Height -= titleSize.Height + ExtraSpacing;
		}

		if (chart.HasLegend())
		{
			// The axis-label style of legend placement is used only with no secondary series and
			// when the first series is Automatic2 or Image2 or the legend is supported. Every
			// other case wraps the chart and places a regular legend. Both helpers shrink plot by
			// ref.
			if (secondary.Count == 0 && (firstData.GetKind() == TokenKind.Automatic2 || firstData.GetKind() == TokenKind.Image2 || legendSupported))
			{
				ChartData legendSource = firstData;
				// For Image2 or Chart base kinds, the later series are scanned. A series replaces
				// the current source whenever its point count exceeds the source's value count, so
				// each comparison is made against the latest pick. Null points or values skip the
				// series.
				if (firstData.GetBaseKind() == TokenKind.Image2 || firstData.GetBaseKind() == TokenKind.Chart)
				{
					for (int index = 1; index < chart.GetSeries().Count; index++)
					{
						if (chart.GetSeries().GetItem(index).GetPoints() != null && legendSource.GetValues() != null && chart.GetSeries().GetItem(index).GetPoints().Count > legendSource.GetValues().Count)
						{
							legendSource = chart.GetSeries().GetData(index);
						}
					}
				}
				LayoutHelper.PlaceAxisLabel(context, chart.GetLegend(), legendSource, ref plot);
			}
			else
			{
				Wrap(chart);
				LayoutHelper.PlaceLegend(context, chart.GetLegend(), ref plot);
			}
		}

		// Each axis title with text is rotated, measured within 90% of the chart size and docked,
		// taking space from plot. The order is category, value, secondary category, secondary
		// value.
		if (chart.GetCategoryAxis().GetTitle().HasText())
		{
			RotateItemNinety(chart.GetCategoryAxis(), primaryRotated);
			// With a Low label position, an angle of -1 becomes -1 - 89 = -90. With any other
			// position, -1 becomes 0 and 89 becomes 90.
			if (chart.GetCategoryAxis().GetLabelPosition() == TickLabelPosition.Low)
			{
				if (chart.GetCategoryAxis().GetRotation().GetAngle() == -1)
				{
					TextRotation rotation = chart.GetCategoryAxis().GetRotation();
					rotation.SetAngle(rotation.GetAngle() - 89);
				}
			}
			else if (chart.GetCategoryAxis().GetRotation().GetAngle() == -1 || chart.GetCategoryAxis().GetRotation().GetAngle() == 89)
			{
				TextRotation rotation = chart.GetCategoryAxis().GetRotation();
				rotation.SetAngle(rotation.GetAngle() + 1);
			}
			// With a non-zero value-axis label position, 89 becomes 90 and -1 becomes 0; with
			// position zero, only 89 is changed, to 89 - 89 = 0.
			if (chart.GetValueAxis().GetLabelPosition() != 0)
			{
				if (chart.GetValueAxis().GetRotation().GetAngle() == 89 || chart.GetValueAxis().GetRotation().GetAngle() == -1)
				{
					TextRotation rotation = chart.GetValueAxis().GetRotation();
					rotation.SetAngle(rotation.GetAngle() + 1);
				}
			}
			else if (chart.GetValueAxis().GetRotation().GetAngle() == 89)
			{
				TextRotation rotation = chart.GetValueAxis().GetRotation();
				rotation.SetAngle(rotation.GetAngle() - 89);
			}
			SizeF categoryTitleArea = new SizeF(chart.GetWidth() * 0.9f, chart.GetHeight() * 0.9f);
			Size categoryTitleSize = chart.GetCategoryAxis().GetTitle().Measure(categoryTitleArea);
			// The condition is true when exactly one of "value type is Fixed" and "value axis
			// reversed" holds. For example, Fixed and not reversed clears IsCrossing, and Fixed
			// and reversed leaves it as is.
			if (chart.GetValueAxis().GetValueType() == ValueType.Fixed ? !chart.GetValueAxis().IsReversed() : chart.GetValueAxis().IsReversed())
			{
				chart.GetCategoryAxis().IsCrossing = false;
			}
			PlaceDockedItem(chart.GetCategoryAxis(), ref plot, primaryRotated, categoryTitleSize);
		}

		if (chart.GetValueAxis().GetTitle().HasText())
		{
			RotateItemNinety(chart.GetValueAxis(), primaryRotated);
			SizeF valueTitleArea = new SizeF(chart.GetWidth() * 0.9f, chart.GetHeight() * 0.9f);
			Size valueTitleSize = chart.GetValueAxis().GetTitle().Measure(valueTitleArea);
			// Same rule with the roles swapped: the category axis's value type and reversal decide
			// whether the value axis title stops crossing.
			if (chart.GetCategoryAxis().GetValueType() == ValueType.Fixed ? !chart.GetCategoryAxis().IsReversed() : chart.GetCategoryAxis().IsReversed())
			{
				chart.GetValueAxis().IsCrossing = false;
			}
			PlaceDockedItem(chart.GetValueAxis(), ref plot, primaryRotated, valueTitleSize);
		}

		// Secondary titles are docked only when there are secondary series. IsCrossing is the
		// inverse of the primary value axis's flag when the two rotation flags differ, and the
		// inverse of the primary category axis's flag otherwise.
		if (chart.GetSecondaryCategoryAxis().GetTitle().HasText() && secondary.Count > 0)
		{
			RotateItemNinety(chart.GetSecondaryCategoryAxis(), secondaryRotated);
			SizeF secondaryCategoryTitleArea = new SizeF(chart.GetWidth() * 0.9f, chart.GetHeight() * 0.9f);
			Size secondaryCategoryTitleSize = chart.GetSecondaryCategoryAxis().GetTitle().Measure(secondaryCategoryTitleArea);
			if (primaryRotated != secondaryRotated)
			{
				chart.GetSecondaryCategoryAxis().IsCrossing = !chart.GetValueAxis().IsCrossing;
			}
			else
			{
				chart.GetSecondaryCategoryAxis().IsCrossing = !chart.GetCategoryAxis().IsCrossing;
			}
			PlaceDockedItem(chart.GetSecondaryCategoryAxis(), ref plot, secondaryRotated, secondaryCategoryTitleSize);
		}

		// Mirrors the secondary category rule: differing rotations pair this axis with the primary
		// category axis, equal rotations with the primary value axis.
		if (chart.GetSecondaryValueAxis().GetTitle().HasText() && secondary.Count > 0)
		{
			RotateItemNinety(chart.GetSecondaryValueAxis(), secondaryRotated);
			SizeF secondaryValueTitleArea = new SizeF(chart.GetWidth() * 0.9f, chart.GetHeight() * 0.9f);
			Size secondaryValueTitleSize = chart.GetSecondaryValueAxis().GetTitle().Measure(secondaryValueTitleArea);
			if (primaryRotated != secondaryRotated)
			{
				chart.GetSecondaryValueAxis().IsCrossing = !chart.GetCategoryAxis().IsCrossing;
			}
			else
			{
				chart.GetSecondaryValueAxis().IsCrossing = !chart.GetValueAxis().IsCrossing;
			}
			PlaceDockedItem(chart.GetSecondaryValueAxis(), ref plot, secondaryRotated, secondaryValueTitleSize);
		}

		// The legend is centred against the plot only after all four titles have taken their
		// space.
		LayoutHelper.CenterContent(chart.GetLegend(), plot);
		// A chart-sized rectangle at the origin, later used as the outer limit when category
		// labels are measured.
		Rectangle fullArea = new Rectangle(0, 0, chart.GetWidth(), chart.GetHeight());
		// In a manual layout, negative offsets are folded into the position and reset to zero. For
		// example, top 100 with offset -30 becomes top 70 with offset 0.
		if (!chart.GetPlotArea().IsAutomatic())
		{
			if (chart.GetPlotArea().GetOffset().Y < 0)
			{
				ShapeCore plotArea = chart.GetPlotArea();
				int top = plotArea.GetTop();
				plotArea.SetTop(top + chart.GetPlotArea().GetOffset().Y);
				chart.GetPlotArea().SetOffsetY(0);
			}
			if (chart.GetPlotArea().GetOffset().X < 0)
			{
				ShapeCore plotArea = chart.GetPlotArea();
				int left = plotArea.GetLeft();
				plotArea.SetLeft(left + chart.GetPlotArea().GetOffset().X);
				chart.GetPlotArea().SetOffsetX(0);
			}
			// The right and bottom edges are kept within 4000 units; for example, left 3500 with
			// width 800 becomes left 3200.
			if (chart.GetPlotArea().GetLeft() + chart.GetPlotArea().GetWidth() > 4000)
			{
				chart.GetPlotArea().SetLeft(4000 - chart.GetPlotArea().GetWidth());
			}
			if (chart.GetPlotArea().GetTop() + chart.GetPlotArea().GetHeight() > 4000)
			{
				chart.GetPlotArea().SetTop(4000 - chart.GetPlotArea().GetHeight());
			}
			// Here the plot area's own pixel bounds replace everything docked into plot so far.
			plot.X = chart.GetPlotArea().GetPixelX();
			plot.Y = chart.GetPlotArea().GetPixelY();
			plot.Width = chart.GetPlotArea().GetPixelWidth();
			plot.Height = chart.GetPlotArea().GetPixelHeight();
			// Clips the plot to the chart; for example, chart width 500 with X 420 and width 120
			// gives Right 540, so the width becomes 80.
			if (plot.Right > chart.GetWidth())
			{
				plot.Width = chart.GetWidth() - plot.X;
			}
			if (plot.Bottom > chart.GetHeight())
			{
				plot.Height = chart.GetHeight() - plot.Y;
			}
			// The height of a fixed sample string in the category-axis font is kept free below the
			// plot.
			SizeF sampleSize = TextMeasurer.MeasureString(context, RecordTableEnumerator.Decode("βθɞϥő\\˻͕ʧɷ̓", 7), chart.GetCategoryAxis().GetTextFormat().GetFont());
			int sampleHeight = (int)sampleSize.Height;
			// With a sample height of 18, a chart height of 300 and a plot bottom of 290, the room
			// is 10. The overflow is then 8, and the plot height shrinks by 8.
			if (chart.GetHeight() - plot.Bottom < sampleHeight)
			{
				int overflow = sampleHeight - (chart.GetHeight() - plot.Bottom);
				plot.Height -= overflow;
			}
		}

		// The chart and its plot area take plot as it stands here. Later manual-layout steps grow
		// chart.PlotX, PlotY, PlotWidth and PlotHeight rather than plot.
		chart.SetPlotBounds(plot.X, plot.Y, plot.Width, plot.Height);
		chart.GetPlotArea().InnerBounds = new Rectangle(plot.X, plot.Y, plot.Width, plot.Height);
		// Rectangle is a value type, so this copy keeps the pre-label bounds; the padding checks
		// below measure how far plot has moved in from it.
		Rectangle available = new Rectangle(plot.X, plot.Y, plot.Width, plot.Height);
		// Set when the data table replaces ticks and gridlines; it then blocks both category-label
		// docking steps.
		bool tickMarksReset = false;
		bool keysVisible = HasPendingRows(chart.GetCategoryAxis()) || IsSpecialKind(chart.GetChartKind());
		int tableHeight = 0;
		// A data table is laid out only with a non-empty plot. When neither side is rotated and
		// keysVisible is false, both category axes lose their tick style and all four gridline
		// colours are set to Empty2.
		if (!MathHelper.IsEmpty(plot) && chart.HasDataTable())
		{
			PrepareDataTable(chart);
			if (!primaryRotated && !secondaryRotated && !keysVisible)
			{
				chart.GetCategoryAxis().TickStyle = 0;
				chart.GetPrimaryGridlines().SetMajorColor(ColorKind2.Empty2);
				chart.GetPrimaryGridlines().SetMinorColor(ColorKind2.Empty2);
				chart.GetSecondaryCategoryAxis().TickStyle = 0;
				chart.GetSecondaryGridlines().SetMajorColor(ColorKind2.Empty2);
				chart.GetSecondaryGridlines().SetMinorColor(ColorKind2.Empty2);
				tickMarksReset = true;
			}
			Size headerSize = ImageMeasurer.MeasureHeader(context, chart.GetDataTable());
			chart.GetDataTable().SetHeaderSize(headerSize);
			// Rows are measured in the plot narrowed by the header width; the table's total height
			// is header height plus rows height.
			int rowsHeight = ImageMeasurer.MeasureRows(context, chart.GetDataTable(), new Rectangle(plot.X, plot.Y, plot.Width - headerSize.Width, plot.Height));
			chart.GetDataTable().SetRowsHeight(rowsHeight);
			tableHeight = headerSize.Height + rowsHeight;
			// Automatic or outer layout takes the table's space from plot. For example, plot
			// (10,35,380,255) with a 60x20 header and rows 80 high becomes (70,35,320,155).
			if (chart.GetPlotArea().IsAutomatic() || !chart.UsesInnerLayout())
			{
				plot.X += headerSize.Width;
				plot.Width -= headerSize.Width;
				plot.Height -= tableHeight;
				// With keysVisible, the table area sits directly below the shrunken plot, and a
				// further ThirdCount is taken from the plot height.
				if (keysVisible)
				{
					chart.GetDataTable().Area.X = plot.X;
					chart.GetDataTable().Area.Y = plot.Bottom;
					chart.GetDataTable().Area.Width = plot.Width;
					plot.Height -= ThirdCount;
				}
			}
			else
			{
				// Inner manual layout leaves plot alone and instead widens the chart's plot
				// rectangle leftward by the header width and downward by the table height.
				chart.PlotX -= headerSize.Width;
				chart.PlotWidth += headerSize.Width;
				chart.PlotHeight += tableHeight;
				if (keysVisible)
				{
					chart.GetDataTable().Area.Y = plot.Bottom + ThirdCount;
				}
			}
		}

		// The largest group size on each side is later passed to category-label measurement.
		int primaryGroups = LargestGroupSize(primary.GetValues());
		int secondaryGroups = LargestGroupSize(secondary.GetValues());
		bool hasBounds;
		double lowerBound;
		double upperBound;
		// When RangesMatch holds, one combined range over both lists is measured against the axis
		// PickBoundary returns and stored on the chart as the shared bounds. Otherwise, only
		// primary values are measured against the primary value axis. Both branches assign
		// lowerBound and upperBound.
		if (RangesMatch(chart, primary.GetValues(), secondary.GetValues()))
		{
			ChartAxis boundaryAxis = PickBoundary(chart);
			hasBounds = TryGetBounds(primary.GetValues(), secondary.GetValues(), out lowerBound, out upperBound, boundaryAxis);
			chart.SharedLow = lowerBound;
			chart.SharedHigh = upperBound;
			chart.HasSharedBounds = true;
			chart.SharedAxis = boundaryAxis;
		}
		else
		{
			hasBounds = TryMeasure(primary.GetValues(), out lowerBound, out upperBound, chart.GetValueAxis());
		}
		// The auto flags are captured before any scale is computed, so the label-overflow retries
		// below can restore them before recomputing the scale.
		bool valueAutoMajor = chart.GetValueAxis().IsAutoMajorUnit();
		bool valueAutoMinor = chart.GetValueAxis().IsAutoMinorUnit();
		bool valueAutoMinimum = chart.GetValueAxis().IsAutoMinimum();
		bool valueAutoMaximum = chart.GetValueAxis().IsAutoMaximum();
		if (!chart.HasSharedBounds)
		{
			ApplyCellLayout(context, chart.GetValueAxis(), upperBound, lowerBound, hasBounds, chart.GetValueAxis().Labels, firstData.GetKind(), plot, primaryRotated, firstData);
		}
		else
		{
			// With shared bounds, the scale goes to whichever value axis PickBoundary chose,
			// compared by reference.
			if (!object.ReferenceEquals(chart.SharedAxis, chart.GetValueAxis()))
			{
				ApplyCellLayout(context, chart.GetSecondaryValueAxis(), upperBound, lowerBound, hasBounds, chart.GetSecondaryValueAxis().Labels, secondData.GetKind(), plot, secondaryRotated, secondary.GetData(0));
			}
			else
			{
				ApplyCellLayout(context, chart.GetValueAxis(), upperBound, lowerBound, hasBounds, chart.GetValueAxis().Labels, firstData.GetKind(), plot, primaryRotated, firstData);
			}
			// When both representative series auto-scale, each value axis is given its own
			// measured range, and then SyncRangeFields runs on both.
			if (firstData.HasAutoScale() && secondData.HasAutoScale())
			{
				double minimum;
				double maximum;
				bool primaryFound = TryMeasure(primary.GetValues(), out minimum, out maximum, chart.GetValueAxis());
				ApplyCellLayout(context, chart.GetValueAxis(), maximum, minimum, primaryFound, chart.GetValueAxis().Labels, firstData.GetKind(), plot, primaryRotated, firstData);
				hasBounds = TryMeasure(secondary.GetValues(), out minimum, out maximum, chart.GetSecondaryValueAxis());
				ApplyCellLayout(context, chart.GetSecondaryValueAxis(), maximum, minimum, primaryFound, chart.GetSecondaryValueAxis().Labels, secondData.GetKind(), plot, secondaryRotated, secondary.GetData(0));
				SyncRangeFields(chart.GetValueAxis());
				SyncRangeFields(chart.GetSecondaryValueAxis());
			}
			// The axis returned by PickOtherBoundary and the shared axis are passed to
			// CopyRangeProperties, in that order.
			ChartAxis otherAxis = PickOtherBoundary(chart);
			CopyRangeProperties(otherAxis, chart.SharedAxis);
		}

		// Category auto flags are captured for the category retry and for RenderPlot.
		bool categoryAutoMajor = chart.GetCategoryAxis().IsAutoMajorUnit();
		bool categoryAutoMinor = chart.GetCategoryAxis().IsAutoMinorUnit();
		bool categoryAutoMinimum = chart.GetCategoryAxis().IsAutoMinimum();
		bool categoryAutoMaximum = chart.GetCategoryAxis().IsAutoMaximum();
		new ChartSeriesList(chart);
		// Category labels are built from the primary series only, or from all series when the axes
		// share a scale.
		if (!chart.GetCategoryAxis().SharesScale)
		{
			ExportSheet(context, chart.GetCategoryAxis(), chart.GetCategoryAxis().Labels, plot, firstData.GetKind(), primary, primaryRotated);
		}
		else
		{
			ExportSheet(context, chart.GetCategoryAxis(), chart.GetCategoryAxis().Labels, plot, firstData.GetKind(), series, primaryRotated);
		}

		// Value-axis labels are docked for every kind except Pie and Doughnut. Tick labels and the
		// label block (measured against the available size) go into ArrangeDockedBounds, which
		// shrinks plot by ref.
		if (!MathHelper.IsEmpty(plot) && firstData.GetKind() != TokenKind.Pie && firstData.GetKind() != TokenKind.Doughnut)
		{
			ResolveAnchors(chart.GetValueAxis(), chart.GetCategoryAxis(), primary, chart);
			Size valueLabels = FormatHelper.MeasureValueLabels(context, chart.GetValueAxis(), firstData, primaryRotated);
			RotateItemNinetyAlt(chart.GetValueAxis(), primaryRotated);
			SizeF valueArea = new SizeF((float)available.Width, (float)available.Height);
			Size valueBlock = chart.GetValueAxis().GetLabelBlock().Measure(valueArea);
			ArrangeDockedBounds(chart, context, chart.GetValueAxis(), valueLabels, valueBlock, ref plot, primaryRotated);
		}

		if (!MathHelper.IsEmpty(plot) && !tickMarksReset && chart.GetCategoryAxis().IsVisible() && firstData.GetKind() != TokenKind.Pie && firstData.GetKind() != TokenKind.Doughnut)
		{
			ResolveAnchors(chart.GetCategoryAxis(), chart.GetValueAxis(), primary, chart);
			Size categoryLabels = FormatHelper.MeasureCategoryLabels(context, chart.GetCategoryAxis(), plot, fullArea, primaryGroups, primaryRotated, firstData);
			// The band depth is tick length plus label offset plus line width, rounded by adding
			// 0.5 and truncating. For example, 5 + 2.6 + 1 + 0.5 = 9.1 gives 9.
			int categoryExtent = (int)(chart.GetCategoryAxis().GetTickMarks().GetLength() + chart.GetCategoryAxis().GetLabelOffset() + chart.GetCategoryAxis().GetLineWidth() + 0.5);
			if (chart.GetSeries().GetCategories() != null)
			{
				// With n category arrays, the depth is multiplied by n + 1; 9 with two arrays
				// gives 27.
				categoryExtent += categoryExtent * chart.GetSeries().GetCategories().Length;
			}
			// For Bar and Text2 kinds, the category label block's height is added to the band
			// depth.
			if (firstData.GetKind() == TokenKind.Bar || firstData.GetKind() == TokenKind.Text2)
			{
				RotateItemNinetyAlt(chart.GetCategoryAxis(), primaryRotated);
				SizeF categoryArea = new SizeF((float)available.Width, (float)available.Height);
				Size categoryBlock = chart.GetCategoryAxis().GetLabelBlock().Measure(categoryArea);
				categoryExtent += categoryBlock.Height;
			}
			LayoutDockedRegion(chart, context, chart.GetCategoryAxis(), categoryLabels, categoryExtent, ref plot, primaryRotated, keysVisible);
			// Retry for overcrowded value labels. If the auto major unit is on, there are more
			// than three labels, and the labels need more than the plot span (width when rotated,
			// height otherwise), the labels are cleared. The auto flags are then restored and the
			// scale is recomputed for the current plot. A zero span skips the retry.
			if (chart.GetPlotArea().IsAutomatic() && chart.GetValueAxis().IsVisible() && firstData.GetKind() != TokenKind.Pie && firstData.GetKind() != TokenKind.Doughnut)
			{
				int labelExtent = MeasureLabelWidth(context, chart.GetValueAxis(), primaryRotated, firstData, plot);
				int limit = primaryRotated ? plot.Width : plot.Height;
				if (valueAutoMajor && chart.GetValueAxis().Labels.Count > 3 && labelExtent > limit && limit != 0)
				{
					double previousUnit = chart.GetValueAxis().GetMajorUnit();
					chart.GetValueAxis().Labels.Clear();
					chart.GetValueAxis().SetAutoMajorUnit(valueAutoMajor);
					chart.GetValueAxis().SetAutoMinorUnit(valueAutoMinor);
					chart.GetValueAxis().SetAutoMinimum(valueAutoMinimum);
					chart.GetValueAxis().SetAutoMaximum(valueAutoMaximum);
					ApplyCellLayout(context, chart.GetValueAxis(), upperBound, lowerBound, hasBounds, chart.GetValueAxis().Labels, firstData.GetKind(), plot, primaryRotated, firstData);
					// Labels are measured again only when the recomputed unit is larger; for
					// example, extent 300 against span 200 with unit 10 becoming 20.
					if (chart.GetValueAxis().GetMajorUnit() > previousUnit)
					{
						FormatHelper.MeasureValueLabels(context, chart.GetValueAxis(), firstData, primaryRotated);
					}
				}
			}
		}

		if (secondary.Count > 0)
		{
			// Without shared bounds, the secondary value axis gets a scale from the secondary
			// values alone.
			if (!chart.HasSharedBounds)
			{
				double secondaryLower;
				double secondaryUpper;
				bool secondaryFound = TryMeasure(secondary.GetValues(), out secondaryLower, out secondaryUpper, chart.GetSecondaryValueAxis());
				ApplyCellLayout(context, chart.GetSecondaryValueAxis(), secondaryUpper, secondaryLower, secondaryFound, chart.GetSecondaryValueAxis().Labels, secondData.GetKind(), plot, secondaryRotated, secondary.GetData(0));
			}
			BindSeries(chart.GetSecondaryValueAxis(), secondary);
			// The secondary category axis either builds its own labels from the secondary series
			// or takes the primary category axis's labels, units and limits.
			if (!chart.GetCategoryAxis().SharesScale)
			{
				ExportSheet(context, chart.GetSecondaryCategoryAxis(), chart.GetSecondaryCategoryAxis().Labels, plot, secondData.GetKind(), secondary, secondaryRotated);
			}
			else
			{
				chart.GetSecondaryCategoryAxis().Labels = chart.GetCategoryAxis().Labels;
				chart.GetSecondaryCategoryAxis().SetMajorUnit(chart.GetCategoryAxis().GetMajorUnit());
				chart.GetSecondaryCategoryAxis().SetMinorUnit(chart.GetCategoryAxis().GetMinorUnit());
				chart.GetSecondaryCategoryAxis().SetMinimum(chart.GetCategoryAxis().GetMinimum());
				chart.GetSecondaryCategoryAxis().SetMaximum(chart.GetCategoryAxis().GetMaximum());
			}
			BindSeries(chart.GetSecondaryCategoryAxis(), secondary);

			// Secondary value labels are docked in the same way as the primary ones, using the
			// secondary kind and rotation.
			if (!MathHelper.IsEmpty(plot) && chart.GetSecondaryValueAxis().IsVisible() && secondData.GetKind() != TokenKind.Pie && secondData.GetKind() != TokenKind.Doughnut)
			{
				ResolveAnchors(chart.GetSecondaryValueAxis(), chart.GetSecondaryCategoryAxis(), secondary, chart);
				Size secondaryValueLabels = FormatHelper.MeasureValueLabels(context, chart.GetSecondaryValueAxis(), secondData, secondaryRotated);
				RotateItemNinetyAlt(chart.GetSecondaryValueAxis(), secondaryRotated);
				SizeF secondaryValueArea = new SizeF((float)available.Width, (float)available.Height);
				Size secondaryValueBlock = chart.GetSecondaryValueAxis().GetLabelBlock().Measure(secondaryValueArea);
				ArrangeDockedBounds(chart, context, chart.GetSecondaryValueAxis(), secondaryValueLabels, secondaryValueBlock, ref plot, secondaryRotated);
			}

			if (!MathHelper.IsEmpty(plot) && !tickMarksReset && chart.GetSecondaryCategoryAxis().IsVisible() && secondData.GetKind() != TokenKind.Pie && secondData.GetKind() != TokenKind.Doughnut)
			{
				ResolveAnchors(chart.GetSecondaryCategoryAxis(), chart.GetSecondaryValueAxis(), secondary, chart);
				Size secondaryCategoryLabels = FormatHelper.MeasureCategoryLabels(context, chart.GetSecondaryCategoryAxis(), plot, fullArea, secondaryGroups, secondaryRotated, secondData);
				int secondaryCategoryExtent = (int)(chart.GetSecondaryCategoryAxis().GetTickMarks().GetLength() + chart.GetSecondaryCategoryAxis().GetLabelOffset() + chart.GetSecondaryCategoryAxis().GetLineWidth() + 0.5);
				if (secondData.GetKind() == TokenKind.Bar || secondData.GetKind() == TokenKind.Text2)
				{
					RotateItemNinetyAlt(chart.GetCategoryAxis(), secondaryRotated);
					SizeF secondaryCategoryArea = new SizeF((float)available.Width, (float)available.Height);
					Size secondaryCategoryBlock = chart.GetCategoryAxis().GetLabelBlock().Measure(secondaryCategoryArea);
					secondaryCategoryExtent += secondaryCategoryBlock.Height;
				}
				// The secondary category tick style is set to 0 when it is not 3 and equals the
				// tick style of its primary counterpart. That counterpart is the value axis when
				// the rotations differ and the category axis when they match.
				if (primaryRotated != secondaryRotated)
				{
					if (chart.GetSecondaryCategoryAxis().TickStyle != 3 && chart.GetSecondaryCategoryAxis().TickStyle == chart.GetValueAxis().TickStyle)
					{
						chart.GetSecondaryCategoryAxis().TickStyle = 0;
					}
				}
				else if (chart.GetSecondaryCategoryAxis().TickStyle != 3 && chart.GetSecondaryCategoryAxis().TickStyle == chart.GetCategoryAxis().TickStyle)
				{
					chart.GetSecondaryCategoryAxis().TickStyle = 0;
				}
				LayoutDockedRegion(chart, context, chart.GetSecondaryCategoryAxis(), secondaryCategoryLabels, secondaryCategoryExtent, ref plot, secondaryRotated, keysVisible);
			}
		}

		// Value-axis padding keeps plot at least StartPadding and EndPadding inside available.
		// When rotated, it works along X with start on the left; otherwise it works along Y with
		// end at the top and start at the bottom.
		if (!MathHelper.IsEmpty(plot) && chart.GetValueAxis().IsVisible() && chart.GetValueAxis().GetOrientation() != AxisKind.Horizontal2 && firstData.GetKind() != TokenKind.Pie && firstData.GetKind() != TokenKind.Doughnut)
		{
			FormatHelper.PrepareLabels(context, chart.GetValueAxis(), firstData, primaryRotated);
			float startPadding = chart.GetValueAxis().StartPadding;
			float endPadding = chart.GetValueAxis().EndPadding;
			if (primaryRotated)
			{
				if (chart.GetPlotArea().IsAutomatic())
				{
					// For example, available.X 10, plot.X 12 and start padding 6 give a shift of
					// 4: X becomes 16 and the width shrinks by 4.
					if (plot.X - available.X < startPadding)
					{
						int shift = (int)(startPadding - (plot.X - available.X));
						plot.X += shift;
						plot.Width -= shift;
					}
					if (available.Right - plot.Right < endPadding)
					{
						int shift = (int)(endPadding - (available.Right - plot.Right));
						plot.Width -= shift;
					}
				}
				else
				{
					// In a manual layout, the gap is measured from chart.PlotX, and the outer plot
					// rectangle grows by the shortfall while plot stays put.
					if (plot.X - chart.PlotX < startPadding)
					{
						int shift = (int)(startPadding - (plot.X - chart.PlotX));
						chart.PlotX -= shift;
						chart.PlotWidth += shift;
					}
					if (chart.PlotX + chart.PlotWidth - plot.Right < endPadding)
					{
						int shift = (int)(endPadding - (chart.PlotX + chart.PlotWidth - plot.Right));
						chart.PlotWidth += shift;
					}
				}
			}
			else if (chart.GetPlotArea().IsAutomatic())
			{
				// In the vertical case, end padding sits at the top. For example, available.Bottom
				// 290, plot.Bottom 287 and start padding 5 give a shift of 2 at the bottom.
				if (plot.Y - available.Y < endPadding)
				{
					int shift = (int)(endPadding - (plot.Y - available.Y));
					plot.Y += shift;
					plot.Height -= shift;
				}
				if (available.Bottom - plot.Bottom < startPadding)
				{
					int shift = (int)(startPadding - (available.Bottom - plot.Bottom));
					plot.Height -= shift;
				}
			}
			else
			{
				if (plot.Y - chart.PlotY < endPadding)
				{
					int shift = (int)(endPadding - (plot.Y - chart.PlotY));
					chart.PlotY -= shift;
					chart.PlotHeight += shift;
				}
				if (chart.PlotY + chart.PlotHeight - plot.Bottom < startPadding)
				{
					int shift = (int)(startPadding - (chart.PlotY + chart.PlotHeight - plot.Bottom));
					chart.PlotHeight += shift;
				}
			}
		}

		// Category padding runs only when some padding is positive, and its orientation is
		// inverted: it works along X when the side is not rotated.
		if (!MathHelper.IsEmpty(plot) && chart.GetCategoryAxis().IsVisible() && chart.GetCategoryAxis().GetOrientation() != AxisKind.Horizontal2 && firstData.GetKind() != TokenKind.Pie && firstData.GetKind() != TokenKind.Doughnut && (chart.GetCategoryAxis().StartPadding > 0f || chart.GetCategoryAxis().EndPadding > 0f))
		{
			float startPadding = chart.GetCategoryAxis().StartPadding;
			float endPadding = chart.GetCategoryAxis().EndPadding;
			if (!primaryRotated)
			{
				if (chart.GetPlotArea().IsAutomatic())
				{
					if (plot.X - available.X < startPadding)
					{
						int shift = (int)(startPadding - (plot.X - available.X));
						plot.X += shift;
						plot.Width -= shift;
					}
					if (available.Right - plot.Right < endPadding)
					{
						int shift = (int)(endPadding - (available.Right - plot.Right));
						plot.Width -= shift;
					}
				}
				else
				{
					if (plot.X - chart.PlotX < startPadding)
					{
						int shift = (int)(startPadding - (plot.X - chart.PlotX));
						chart.PlotX -= shift;
						chart.PlotWidth += shift;
					}
					if (chart.PlotX + chart.PlotWidth - plot.Right < endPadding)
					{
						int shift = (int)(endPadding - (chart.PlotX + chart.PlotWidth - plot.Right));
						chart.PlotWidth += shift;
					}
				}
			}
			else if (chart.GetPlotArea().IsAutomatic())
			{
				if (plot.Y - available.Y < endPadding)
				{
					int shift = (int)(endPadding - (plot.Y - available.Y));
					plot.Y += shift;
					plot.Height -= shift;
				}
				if (available.Bottom - plot.Bottom < startPadding)
				{
					int shift = (int)(startPadding - (available.Bottom - plot.Bottom));
					plot.Height -= shift;
				}
			}
			else
			{
				if (plot.Y - chart.PlotY < endPadding)
				{
					int shift = (int)(endPadding - (plot.Y - chart.PlotY));
					chart.PlotY -= shift;
					chart.PlotHeight += shift;
				}
				if (chart.PlotY + chart.PlotHeight - plot.Bottom < startPadding)
				{
					int shift = (int)(startPadding - (chart.PlotY + chart.PlotHeight - plot.Bottom));
					chart.PlotHeight += shift;
				}
			}
		}

		// Secondary axes in an automatic layout reserve half their label size at both ends of the
		// span. For example, LabelHeight 14 gives 7; with 3 already free, the shift is 4.
		if (secondary.Count > 0)
		{
			if (!MathHelper.IsEmpty(plot) && chart.GetPlotArea().IsAutomatic() && chart.GetSecondaryValueAxis().IsVisible() && chart.GetSecondaryValueAxis().GetOrientation() != AxisKind.Horizontal2 && secondData.GetKind() != TokenKind.Pie && secondData.GetKind() != TokenKind.Doughnut)
			{
				if (secondaryRotated)
				{
					float halfWidth = chart.GetSecondaryValueAxis().LabelWidth / 2f;
					if (plot.X - available.X < halfWidth)
					{
						int shift = (int)(halfWidth - (plot.X - available.X));
						plot.X += shift;
						plot.Width -= shift;
					}
					if (available.Right - plot.Right < halfWidth)
					{
						int shift = (int)(halfWidth - (available.Right - plot.Right));
						plot.Width -= shift;
					}
				}
				else
				{
					float halfHeight = chart.GetSecondaryValueAxis().LabelHeight / 2f;
					if (plot.Y - available.Y < halfHeight)
					{
						int shift = (int)(halfHeight - (plot.Y - available.Y));
						plot.Y += shift;
						plot.Height -= shift;
					}
					if (available.Bottom - plot.Bottom < halfHeight)
					{
						int shift = (int)(halfHeight - (available.Bottom - plot.Bottom));
						plot.Height -= shift;
					}
				}
			}

			// The secondary category axis uses LabelHeight when rotated and LabelWidth otherwise,
			// the opposite of the secondary value axis.
			if (!MathHelper.IsEmpty(plot) && chart.GetPlotArea().IsAutomatic() && chart.GetSecondaryCategoryAxis().IsVisible() && chart.GetSecondaryCategoryAxis().GetOrientation() != AxisKind.Horizontal2 && secondData.GetKind() != TokenKind.Pie && secondData.GetKind() != TokenKind.Doughnut && (chart.GetSecondaryCategoryAxis().StartPadding > 0f || chart.GetSecondaryCategoryAxis().EndPadding > 0f))
			{
				if (secondaryRotated)
				{
					float halfHeight = chart.GetSecondaryCategoryAxis().LabelHeight / 2f;
					if (plot.Y - available.Y < halfHeight)
					{
						int shift = (int)(halfHeight - (plot.Y - available.Y));
						plot.Y += shift;
						plot.Height -= shift;
					}
					if (available.Bottom - plot.Bottom < halfHeight)
					{
						int shift = (int)(halfHeight - (available.Bottom - plot.Bottom));
						plot.Height -= shift;
					}
				}
				else
				{
					float halfWidth = chart.GetSecondaryCategoryAxis().LabelWidth / 2f;
					if (plot.X - available.X < halfWidth)
					{
						int shift = (int)(halfWidth - (plot.X - available.X));
						plot.X += shift;
						plot.Width -= shift;
					}
					if (available.Right - plot.Right < halfWidth)
					{
						int shift = (int)(halfWidth - (available.Right - plot.Right));
						plot.Width -= shift;
					}
				}
			}
		}

		// An empty plot skips margin clamping and fitting. Otherwise ClampToMargins runs before
		// the inner bounds are set, and FitSheetSize may still change plot by ref afterwards.
		if (MathHelper.IsEmpty(plot))
		{
			chart.SetInnerBounds(new RectangleF((float)plot.X, (float)plot.Y, (float)plot.Width, (float)plot.Height));
		}
		else
		{
			ClampToMargins(chart, ref plot);
			chart.SetInnerBounds(new RectangleF((float)plot.X, (float)plot.Y, (float)plot.Width, (float)plot.Height));
			FitSheetSize(context, chart, firstData, secondData, ref plot);
		}
		chart.GetPlotArea().InnerBounds = new Rectangle(plot.X, plot.Y, plot.Width, plot.Height);
		// With inner layout, a data table, keysVisible and a non-zero table height, the outer
		// area's height is reduced by the table height minus ExtraSpacing.
		Rectangle outerArea = new Rectangle(chart.PlotX, chart.PlotY, chart.PlotWidth, chart.PlotHeight);
		if (chart.UsesInnerLayout() && chart.HasDataTable() && keysVisible && tableHeight != 0)
		{
			outerArea.Height -= tableHeight - ExtraSpacing;
		}

		// In a manual layout, axis titles are positioned within the outer plot rectangle rather
		// than being docked.
		if (!MathHelper.IsEmpty(plot) && !chart.GetPlotArea().IsAutomatic())
		{
			if (chart.GetCategoryAxis().GetTitle().HasText())
			{
				LayoutItemInArea(chart.GetCategoryAxis(), outerArea, primaryRotated);
			}
			if (chart.GetSecondaryCategoryAxis().GetTitle().HasText() && secondary.Count > 0)
			{
				LayoutItemInArea(chart.GetSecondaryCategoryAxis(), outerArea, secondaryRotated);
			}
			if (chart.GetValueAxis().GetTitle().HasText())
			{
				LayoutItemInArea(chart.GetValueAxis(), outerArea, primaryRotated);
			}
			if (chart.GetSecondaryValueAxis().GetTitle().HasText() && secondary.Count > 0)
			{
				LayoutItemInArea(chart.GetSecondaryValueAxis(), outerArea, secondaryRotated);
			}
		}

		// Bounds are refreshed from the inner bounds just set, so the titles are centred on the
		// final plot area.
		chart.GetPlotArea().UpdateBounds();
		Rectangle plotBounds = chart.GetPlotArea().Bounds;
		if (!MathHelper.IsEmpty(plot) && chart.GetCategoryAxis().GetTitle().HasText())
		{
			CenterItemInArea(chart.GetCategoryAxis(), primaryRotated, plotBounds);
		}
		if (!MathHelper.IsEmpty(plot) && chart.GetValueAxis().GetTitle().HasText())
		{
			CenterItemInArea(chart.GetValueAxis(), primaryRotated, plotBounds);
		}
		if (!MathHelper.IsEmpty(plot) && chart.GetSecondaryCategoryAxis().GetTitle().HasText() && secondary.Count > 0)
		{
			CenterItemInArea(chart.GetSecondaryCategoryAxis(), secondaryRotated, plotBounds);
		}
		if (!MathHelper.IsEmpty(plot) && chart.GetSecondaryValueAxis().GetTitle().HasText() && secondary.Count > 0)
		{
			CenterItemInArea(chart.GetSecondaryValueAxis(), secondaryRotated, plotBounds);
		}

		// Runs the value-label overcrowding retry again, now against the final plot size.
		if (chart.GetPlotArea().IsAutomatic() && chart.GetValueAxis().IsVisible() && firstData.GetKind() != TokenKind.Pie && firstData.GetKind() != TokenKind.Doughnut)
		{
			int labelExtent = MeasureLabelWidth(context, chart.GetValueAxis(), primaryRotated, firstData, plot);
			int limit = primaryRotated ? plot.Width : plot.Height;
			if (valueAutoMajor && chart.GetValueAxis().Labels.Count > 3 && labelExtent > limit && limit != 0)
			{
				double previousUnit = chart.GetValueAxis().GetMajorUnit();
				chart.GetValueAxis().Labels.Clear();
				chart.GetValueAxis().SetAutoMajorUnit(valueAutoMajor);
				chart.GetValueAxis().SetAutoMinorUnit(valueAutoMinor);
				chart.GetValueAxis().SetAutoMinimum(valueAutoMinimum);
				chart.GetValueAxis().SetAutoMaximum(valueAutoMaximum);
				ApplyCellLayout(context, chart.GetValueAxis(), upperBound, lowerBound, hasBounds, chart.GetValueAxis().Labels, firstData.GetKind(), plot, primaryRotated, firstData);
				if (chart.GetValueAxis().GetMajorUnit() > previousUnit)
				{
					FormatHelper.MeasureValueLabels(context, chart.GetValueAxis(), firstData, primaryRotated);
				}
			}
		}

		// The category retry applies only to Bar kind. Its label extent is measured with the
		// rotation flag set to true, and the span follows primaryRotated.
		if (chart.GetPlotArea().IsAutomatic() && chart.GetCategoryAxis().IsVisible() && firstData.GetKind() == TokenKind.Bar)
		{
			int categoryExtent = MeasureLabelWidth(context, chart.GetCategoryAxis(), true, firstData, plot);
			int categoryLimit = primaryRotated ? plot.Width : plot.Height;
			if (categoryAutoMajor && chart.GetCategoryAxis().Labels.Count > 3 && categoryExtent > categoryLimit && categoryLimit != 0)
			{
				chart.GetCategoryAxis().Labels.Clear();
				chart.GetCategoryAxis().SetAutoMajorUnit(categoryAutoMajor);
				chart.GetCategoryAxis().SetAutoMinorUnit(categoryAutoMinor);
				chart.GetCategoryAxis().SetAutoMinimum(categoryAutoMinimum);
				chart.GetCategoryAxis().SetAutoMaximum(categoryAutoMaximum);
				ExportSheet(context, chart.GetCategoryAxis(), chart.GetCategoryAxis().Labels, plot, firstData.GetKind(), primary, primaryRotated);
			}
		}

		// Rotated value axes with an auto major unit get their ticks laid out across the plot
		// width, using the first series of the full list.
		if (primaryRotated && valueAutoMajor)
		{
			LayoutAxisTicks(chart.GetValueAxis(), upperBound, lowerBound, chart.GetChartKind(), (float)plot.Width, primaryRotated, series.GetData(0), valueAutoMinimum, valueAutoMaximum, valueAutoMajor);
		}
		// RenderPlot gets every auto flag captured earlier, for both category and value axes.
		if (IsOpeningBracket(chart.GetChartKind()))
		{
			PlotLayout.RenderPlot(context, series, plot, series.GetGroupCount(), categoryAutoMajor, categoryAutoMinor, categoryAutoMinimum, categoryAutoMaximum, valueAutoMajor, valueAutoMinor, valueAutoMinimum, valueAutoMaximum);
		}

		// plot is reloaded from the plot area so that all axis lines below use the final bounds.
		chart.GetPlotArea().UpdateBounds();
		plot = chart.GetPlotArea().Bounds;
		// valueCrossX and valueCrossY are the coordinates where the value scale places the
		// category axis line. categoryCrossX and categoryCrossY do the same for the value axis
		// line.
		float valueCrossX = InterpolateValue(chart.GetValueAxis(), plot.X, plot.Width, primaryRotated);
		chart.GetValueAxis().GetRotation();
		InterpolateValue(chart.GetSecondaryValueAxis(), plot.X, plot.Width, secondaryRotated);
		chart.GetSecondaryValueAxis().GetRotation();
		float valueCrossY = InterpolateValue(chart.GetValueAxis(), plot.Y, plot.Height, primaryRotated);
		InterpolateValue(chart.GetSecondaryValueAxis(), plot.Y, plot.Height, secondaryRotated);
		float categoryCrossY = InterpolatePosition(chart.GetCategoryAxis(), plot.Y, plot.Height, primaryRotated, primary);
		InterpolatePosition(chart.GetSecondaryCategoryAxis(), plot.Y, plot.Height, secondaryRotated, secondary);
		float categoryCrossX;
		// For Text2 and Bar, the category crossing is interpolated as a value with the rotation
		// flag inverted; other kinds use position interpolation over the primary series.
		if (firstData.GetKind() == TokenKind.Text2 || firstData.GetKind() == TokenKind.Bar)
		{
			categoryCrossX = InterpolateValue(chart.GetCategoryAxis(), plot.X, plot.Width, !primaryRotated);
		}
		else
		{
			categoryCrossX = InterpolatePosition(chart.GetCategoryAxis(), plot.X, plot.Width, primaryRotated, primary);
		}
		if (secondData.GetKind() == TokenKind.Text2 || secondData.GetKind() == TokenKind.Bar)
		{
			InterpolateValue(chart.GetSecondaryCategoryAxis(), plot.X, plot.Width, !secondaryRotated);
		}
		else
		{
			InterpolatePosition(chart.GetSecondaryCategoryAxis(), plot.X, plot.Width, secondaryRotated, secondary);
		}

		// When rotated, the category axis is a vertical line at valueCrossX running bottom to top,
		// or top to bottom when reversed. Otherwise it is a horizontal line at valueCrossY running
		// left to right, or right to left when reversed.
		if (primaryRotated)
		{
			PointF top = new PointF(valueCrossX, (float)plot.Y);
			PointF bottom = new PointF(valueCrossX, (float)plot.Bottom);
			if (chart.GetCategoryAxis().IsReversed())
			{
				chart.GetCategoryAxis().SetStartPoint(top);
				chart.GetCategoryAxis().SetEndPoint(bottom);
			}
			else
			{
				chart.GetCategoryAxis().SetStartPoint(bottom);
				chart.GetCategoryAxis().SetEndPoint(top);
			}
		}
		else
		{
			PointF left = new PointF((float)plot.X, valueCrossY);
			PointF right = new PointF((float)plot.Right, valueCrossY);
			if (chart.GetCategoryAxis().IsReversed())
			{
				chart.GetCategoryAxis().SetStartPoint(right);
				chart.GetCategoryAxis().SetEndPoint(left);
			}
			else
			{
				chart.GetCategoryAxis().SetStartPoint(left);
				chart.GetCategoryAxis().SetEndPoint(right);
			}
		}

		// The secondary category axis line is placed at the primary crossing coordinates, with its
		// own rotation and reversal deciding direction.
		if (secondaryRotated)
		{
			PointF top = new PointF(valueCrossX, (float)plot.Y);
			PointF bottom = new PointF(valueCrossX, (float)plot.Bottom);
			if (chart.GetSecondaryCategoryAxis().IsReversed())
			{
				chart.GetSecondaryCategoryAxis().SetStartPoint(top);
				chart.GetSecondaryCategoryAxis().SetEndPoint(bottom);
			}
			else
			{
				chart.GetSecondaryCategoryAxis().SetStartPoint(bottom);
				chart.GetSecondaryCategoryAxis().SetEndPoint(top);
			}
		}
		else
		{
			PointF left = new PointF((float)plot.X, valueCrossY);
			PointF right = new PointF((float)plot.Right, valueCrossY);
			if (chart.GetSecondaryCategoryAxis().IsReversed())
			{
				chart.GetSecondaryCategoryAxis().SetStartPoint(right);
				chart.GetSecondaryCategoryAxis().SetEndPoint(left);
			}
			else
			{
				chart.GetSecondaryCategoryAxis().SetStartPoint(left);
				chart.GetSecondaryCategoryAxis().SetEndPoint(right);
			}
		}

		// When rotated, the value axis is a horizontal line at categoryCrossY running left to
		// right. Otherwise it is a vertical line at categoryCrossX running bottom to top. Reversal
		// swaps the ends in both cases.
		if (primaryRotated)
		{
			PointF left = new PointF((float)plot.X, categoryCrossY);
			PointF right = new PointF((float)plot.Right, categoryCrossY);
			if (chart.GetValueAxis().IsReversed())
			{
				chart.GetValueAxis().SetStartPoint(right);
				chart.GetValueAxis().SetEndPoint(left);
			}
			else
			{
				chart.GetValueAxis().SetStartPoint(left);
				chart.GetValueAxis().SetEndPoint(right);
			}
		}
		else
		{
			PointF top = new PointF(categoryCrossX, (float)plot.Y);
			PointF bottom = new PointF(categoryCrossX, (float)plot.Bottom);
			if (chart.GetValueAxis().IsReversed())
			{
				chart.GetValueAxis().SetStartPoint(top);
				chart.GetValueAxis().SetEndPoint(bottom);
			}
			else
			{
				chart.GetValueAxis().SetStartPoint(bottom);
				chart.GetValueAxis().SetEndPoint(top);
			}
		}

		// The secondary value axis line also uses the primary category crossing coordinates.
		if (secondaryRotated)
		{
			PointF left = new PointF((float)plot.X, categoryCrossY);
			PointF right = new PointF((float)plot.Right, categoryCrossY);
			if (chart.GetSecondaryValueAxis().IsReversed())
			{
				chart.GetSecondaryValueAxis().SetStartPoint(right);
				chart.GetSecondaryValueAxis().SetEndPoint(left);
			}
			else
			{
				chart.GetSecondaryValueAxis().SetStartPoint(left);
				chart.GetSecondaryValueAxis().SetEndPoint(right);
			}
		}
		else
		{
			PointF top = new PointF(categoryCrossX, (float)plot.Y);
			PointF bottom = new PointF(categoryCrossX, (float)plot.Bottom);
			if (chart.GetSecondaryValueAxis().IsReversed())
			{
				chart.GetSecondaryValueAxis().SetStartPoint(top);
				chart.GetSecondaryValueAxis().SetEndPoint(bottom);
			}
			else
			{
				chart.GetSecondaryValueAxis().SetStartPoint(bottom);
				chart.GetSecondaryValueAxis().SetEndPoint(top);
			}
		}

		// IsArranged is set only after docking completes, and is never reached on an early return
		// or exception.
		DockAll(chart);
		chart.IsArranged = true;
	}
}
