/*
 * Lays out and then draws a 3D chart held in a ChartModel. LayoutLabels checks and marks the
 * series data, brings elevation, rotation and axis settings into range, then reshapes one working
 * plot rectangle step by step: outer margin, chart title, legend, axis titles, data table, then
 * series, value and category labels. After most steps it calls LayoutHelper.ArrangeItem so the
 * plot box follows the rectangle, and the rotated-corner helpers project that box's floor into
 * screen points that the next step measures against. RenderChart runs LayoutLabels first, then
 * picks a series renderer by chart type and paints axes, titles, data table and legend. When the
 * plot area is laid out by hand with inner-plot layout, most steps grow the rectangle where they
 * would otherwise shrink it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

using MellaRio.Core.Spreadsheet.Collections;

internal struct Geometry
{
	/// <summary>
	/// Gap kept between the chart bounds and the working plot rectangle on each side, so a value of
	/// 10 takes 20 off both width and height. It also sets the top of the chart title.
	/// </summary>
	private static int OuterMargin = 10;
	/// <summary>
	/// Vertical gap left between the chart title and the plot rectangle below it.
	/// </summary>
	private static int TitleGap = 8;
	/// <summary>
	/// Small padding used in several places: the inset on every side before the second ArrangeItem,
	/// the gap under axis titles, and extra room left around the data table.
	/// </summary>
	private static int Spacing = 3;

	/// <summary>
	/// Works out every layout rectangle and label list before anything is drawn; RenderChart calls
	/// it first. It returns early and silently when the chart has no series or no values, and
	/// throws ArgumentException when validation reports an error.
	/// </summary>
	internal static void LayoutLabels( ChartModel chart )
	{
		RenderContext2 context = chart.GetContext();
		SeriesCollection2 seriesCollection = chart.GetSeriesCollection();
		// An empty series collection or a largest group size of zero leaves the chart untouched,
		// so nothing below runs and RenderChart stops at the same two checks.
		if (chart.GetSeriesCollection().Count == 0)
		{
			return;
		}
		if (AxisLabelLayout.LargestGroupSize(chart.GetSeriesCollection().GetValues()) == 0)
		{
			return;
		}
		// The axis-group flags are set only to true here and never cleared, so a collection keeps
		// any flag set before this call.
		if (chart.GetAxisGroups().GetPrimary().Count > 0)
		{
			chart.GetSeriesCollection().HasPrimaryAxisGroup = true;
		}
		if (chart.GetAxisGroups().GetSecondary().Count > 0)
		{
			chart.GetSeriesCollection().HasSecondaryAxisGroup = true;
		}
		// Each axis group's rows are marked twice, first with the unscored test and then with the
		// validity test, before the validation error is read.
		chart.GetSeriesCollection().MarkPrimary(AxisLabelLayout.AllRowsUnscored(chart.GetSeriesCollection().GetPrimaryRows()));
		chart.GetSeriesCollection().MarkSecondary(AxisLabelLayout.AllRowsUnscored(chart.GetSeriesCollection().GetSecondaryRows()));
		chart.GetSeriesCollection().MarkPrimary(AxisLabelLayout.AllValid(chart.GetSeriesCollection().GetPrimaryRows()));
		chart.GetSeriesCollection().MarkSecondary(AxisLabelLayout.AllValid(chart.GetSeriesCollection().GetSecondaryRows()));
		// A non-empty message stops the layout before any geometry changes; the flags and marks
		// set above stay on the collection.
		string error = AxisLabelLayout.GetValidationError(chart);
		if (error != "")
		{
			throw new ArgumentException(error);
		}

		// Pie defaults run before the shrink and log-scale steps, so for pies the hidden axes and
		// cleared titles are already in place when later steps test IsVisible and HasText.
		ApplyPieDefaults(chart);
		AxisLabelLayout.ShrinkAll(chart);
		AdjustStackedDepth(chart);
		ShapeGeometry2.ApplyLogScale(chart.GetCategoryAxis(), chart.GetValueAxis(), chart.GetSeriesCollection(), chart.GetSeriesCollection().GetSeries(0));
		// This flag chooses between the two layout paths used all through the method, and is
		// passed to every ArrangeItem call.
		bool isHorizontal = AxisLabelLayout.IsStringType(chart.GetChartType());
		bool hasSeriesAxis = LayoutHelper.IsWideKind(chart);
		// Indexing element 0 relies on the collection being non-empty, which the early return
		// above checks.
		DataSeries firstSeries = (DataSeries) chart.GetSeriesCollection().GetSeriesList()[0];
		// Horizontal charts have elevation and rotation clamped to 0..44, so their octant is
		// always 0; a rotation of 60 becomes 44 and 44 / 45 = 0.
		if (isHorizontal)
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
		// Without a series axis its title is cleared and it is hidden, so the later HasText and
		// IsVisible checks on the series axis all skip it.
		if (!hasSeriesAxis)
		{
			chart.GetSeriesAxis().GetTitle().SetText("");
			chart.GetSeriesAxis().SetVisible(false);
		}

		// The working rectangle starts inside the margin; chart bounds (0, 0, 400, 300) give (10,
		// 10, 380, 280).
		Rectangle plotRect = new Rectangle( OuterMargin + chart.GetBounds().X ,OuterMargin + chart.GetBounds().Y ,chart.GetBounds().Width - OuterMargin * 2 ,chart.GetBounds().Height - OuterMargin * 2 );
		if (chart.GetTitle().HasText())
		{
			// The title may use at most 80% of the rectangle. Its X centres it across the chart
			// width, so a 400-wide chart and a 100-wide title give X = 150, and the rectangle then
			// moves down by title height plus the 8-pixel gap.
			SizeF titleArea = new SizeF(plotRect.Width * 0.8f ,plotRect.Height * 0.8f);
			Size titleSize = chart.GetTitle().Measure(titleArea);
			chart.GetTitle().GetFrame().Bounds.X = (chart.GetBounds().Width - titleSize.Width) / 2;
			chart.GetTitle().GetFrame().Bounds.Y = OuterMargin;
			chart.GetTitle().GetFrame().Bounds.Size = titleSize;
			plotRect.Y += titleSize.Height + TitleGap;
			plotRect.Height -= titleSize.Height + TitleGap;
		}

		// The series-based flag is stored on the legend so RenderChart later picks the same legend
		// drawing path that is chosen here for placement.
		bool legendBySeries = BorderDrawer.IsSupportedType(chart);
		chart.GetLegend().IsSeriesBased = legendBySeries;
		AxisLabelLayout.ApplyCellColors(chart);
		if (chart.HasLegend())
		{
			// Pie charts and series-based legends are placed with the first series; other legends
			// first pack their spans and then sit on an edge. Both calls take plotRect by ref and
			// cut the legend's room out of it.
			if (chart.GetChartType() == TokenKind.Pie3DExploded || chart.GetChartType() == TokenKind.Pie3D || legendBySeries)
			{
				DataSeries legendSeries = (DataSeries) chart.GetSeriesCollection().GetSeriesList()[0];
				BorderDrawer.PlaceWithinBounds(context ,chart.GetLegend() ,legendSeries ,ref plotRect);
			}
			else
			{
				AxisLabelLayout.PackSpans(chart);
				BorderDrawer.PlaceAtEdge(context ,chart.GetLegend() ,ref plotRect);
			}
		}
		// The plot box must follow the rectangle left after title and legend, because the
		// axis-title placement below reads rotated corners from it.
		LayoutHelper.ArrangeItem(chart ,plotRect ,isHorizontal);
		// Copy of the rectangle taken before axis titles, used as a fixed reference for left room
		// and bottom placement while plotRect itself keeps changing.
		Rectangle axisArea = new Rectangle( plotRect.X ,plotRect.Y ,plotRect.Width ,plotRect.Height );
		if (chart.GetCategoryAxis().GetTitle().HasText() && chart.GetCategoryAxis().IsVisible())
		{
			PlaceAxisTitle(context ,chart.GetCategoryAxis() ,axisArea ,ref plotRect ,isHorizontal);
		}
		if (chart.GetValueAxis().GetTitle().HasText() && chart.GetValueAxis().IsVisible())
		{
			PlaceAxisTitle(context ,chart.GetValueAxis() ,axisArea ,ref plotRect ,isHorizontal);
		}
		ChartLabelLayout.ApplyMarginInset(chart ,ref plotRect ,firstSeries);
		// Plot area bounds are stored now so that a hand-placed plot area can be compared with the
		// automatic rectangle and, at the end, swapped with it.
		chart.GetPlotArea().Bounds = new Rectangle( plotRect.X ,plotRect.Y ,plotRect.Width ,plotRect.Height );
		if (!chart.GetPlotArea().IsAutoLayout())
		{
			// For a hand-placed plot area, top plus height and left plus width are held at or
			// below 4000; a top of 3500 with height 800 becomes 3200. The pixel values read next
			// replace plotRect and are clipped to the chart size.
			if (chart.GetPlotArea().GetTop() + chart.GetPlotArea().GetHeight() > 4000)
			{
				chart.GetPlotArea().SetTop(4000 - chart.GetPlotArea().GetHeight());
			}
			if (chart.GetPlotArea().GetLeft() + chart.GetPlotArea().GetWidth() > 4000)
			{
				chart.GetPlotArea().SetLeft(4000 - chart.GetPlotArea().GetWidth());
			}
			plotRect.X = chart.GetPlotArea().GetPixelLeft();
			plotRect.Y = chart.GetPlotArea().GetPixelTop();
			plotRect.Width = chart.GetPlotArea().GetPixelWidth();
			plotRect.Height = chart.GetPlotArea().GetPixelHeight();
			if (plotRect.Right > chart.GetChartWidth())
			{
				plotRect.Width = chart.GetChartWidth() - plotRect.X;
			}
			if (plotRect.Bottom > chart.GetChartHeight())
			{
				plotRect.Height = chart.GetChartHeight() - plotRect.Y;
			}
		}

		chart.GetPlotArea().Bounds = new Rectangle( plotRect.X ,plotRect.Y ,plotRect.Width ,plotRect.Height );
		double minValue;
		double maxValue;
		// The auto flags are read before LayoutRows because that layout may change them, and the
		// retry near the end puts these saved values back before running it again.
		bool hasBounds = AxisLabelLayout.TryGetBounds(seriesCollection.GetValues() ,out minValue ,out maxValue ,chart.GetValueAxis());
		bool autoMinimum = chart.GetValueAxis().IsAutoMinimum();
		bool autoMaximum = chart.GetValueAxis().IsAutoMaximum();
		bool autoMajor = chart.GetValueAxis().IsAutoMajorUnit();
		bool autoMinor = chart.GetValueAxis().IsAutoMinorUnit();
		// Value-axis labels are built from the data bounds and category cells are written for the
		// current rectangle; the series-axis labels follow only when the chart has a series axis.
		AxisLabelLayout.LayoutRows(context ,chart.GetValueAxis() ,maxValue ,minValue ,hasBounds ,chart.GetValueAxis().Labels ,chart.GetChartType() ,plotRect ,isHorizontal ,seriesCollection.GetSeries(0));
		AxisLabelLayout.WriteSeriesCells(context ,chart.GetCategoryAxis() ,chart.GetCategoryAxis().Labels ,plotRect ,chart.GetChartType() ,seriesCollection ,isHorizontal);
		if (hasSeriesAxis)
		{
			FillSeriesAxisLabels(chart);
		}
		// A non-empty rectangle is inset by 3 on every side, so a width of 374 becomes 368, and
		// the plot box is arranged again.
		if (!ShapeGeometry2.IsEmptyRect(plotRect))
		{
			plotRect.X += Spacing;
			plotRect.Y += Spacing;
			plotRect.Width -= 2 * Spacing;
			plotRect.Height -= 2 * Spacing;
			LayoutHelper.ArrangeItem(chart ,plotRect ,isHorizontal);
		}
		LabelLayout2.ApplyHeaderSelection(chart);
		if (hasSeriesAxis && chart.GetSeriesAxis().GetTitle().HasText() && chart.GetSeriesAxis().IsVisible())
		{
			PlaceSeriesAxisTitle(context ,chart.GetSeriesAxis() ,ref plotRect);
		}

		// Octant of the rotation in 45-degree steps; a rotation of 360 gives 8, which every switch
		// treats like 0.
		int octant = chart.GetRotation() / 45;
		// The data table's header size and body height are measured against the current rectangle
		// and kept on the table, and their sum becomes the table's height.
		if (!ShapeGeometry2.IsEmptyRect(plotRect) && chart.HasDataTable())
		{
			AxisLabelLayout.PrepareDataTable(chart);
			Size headerSize = CellRenderer2.MeasureCell(context ,chart.GetDataTable());
			chart.GetDataTable().SetHeaderSize(headerSize);
			int bodyHeight = CellRenderer2.CalculateTotalHeight(context ,chart.GetDataTable() ,plotRect);
			chart.GetDataTable().SetBodyHeight(bodyHeight);
			int tableHeight = headerSize.Height + bodyHeight;
			chart.GetDataTable().Bounds.Height = tableHeight;
			// At positive elevation on vertical charts the octant decides the table's place. In
			// octants 0, 3, 4, 7 and 8 the plot loses the table height plus padding and moves
			// right by the header width, and category labels and ticks are switched off. In
			// octants 1, 2, 5 and 6 the table goes under the plot.
			if (chart.GetElevation() > 0 && !isHorizontal)
			{
				switch (octant)
				{
					case 0:
					case 3:
					case 4:
					case 7:
					case 8:
						if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
						{
							plotRect.Height -= tableHeight + Spacing;
							plotRect.X += headerSize.Width;
							plotRect.Width -= headerSize.Width;
						}
						else
						{
							plotRect.Height += tableHeight + Spacing;
							plotRect.X -= headerSize.Width;
							plotRect.Width += headerSize.Width;
						}
						chart.GetCategoryAxis().SetLabelPosition(ValueKind8.None);
						chart.GetCategoryAxis().SetMajorTickMark(BorderStyle8.None);
						chart.GetCategoryAxis().SetMinorTickMark(BorderStyle8.None);
						break;
					case 1:
					case 2:
					case 5:
					case 6:
						if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
						{
							plotRect.Height -= tableHeight;
							// The height is reduced first so plotRect.Bottom is the table's top;
							// the table is offset right by the header width, which fills the space
							// to its left.
							chart.GetDataTable().Bounds.X = plotRect.X + headerSize.Width;
							chart.GetDataTable().Bounds.Y = plotRect.Bottom;
							chart.GetDataTable().Bounds.Width = plotRect.Width - headerSize.Width;
						}
						else
						{
							chart.GetDataTable().Bounds.X = plotRect.X + headerSize.Width;
							chart.GetDataTable().Bounds.Y = plotRect.Bottom;
							chart.GetDataTable().Bounds.Width = plotRect.Width - headerSize.Width;
							plotRect.Height += tableHeight;
						}
						break;
				}
			}
			else if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
			{
				plotRect.Height -= tableHeight;
				chart.GetDataTable().Bounds.X = plotRect.X + headerSize.Width;
				chart.GetDataTable().Bounds.Y = plotRect.Bottom;
				chart.GetDataTable().Bounds.Width = plotRect.Width - headerSize.Width;
			}
			else
			{
				chart.GetDataTable().Bounds.X = plotRect.X + headerSize.Width;
				chart.GetDataTable().Bounds.Y = plotRect.Bottom;
				chart.GetDataTable().Bounds.Width = plotRect.Width - headerSize.Width;
				plotRect.Height += tableHeight;
			}
			// Only automatic or outer layouts re-arrange the plot box here; a hand-placed inner
			// plot keeps its box.
			if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
			{
				LayoutHelper.ArrangeItem(chart ,plotRect ,isHorizontal);
			}
		}

		int categoryCount = seriesCollection.GetCategoryCount();
		// The series label offset is scaled by chart height over 4000 with integer division; an
		// offset of 100 on a 300-high chart gives 30000 / 4000 = 7.
		Size seriesLabelSize = LabelLayout2.MeasureColumns(context ,chart.GetSeriesAxis() ,chart.GetSeriesAxis().Labels ,plotRect);
		int seriesLabelOffset = chart.GetSeriesAxis().GetLabelFormat().GetOffset() * chart.GetBounds().Height / 4000;
		// Room for series labels is reserved only for a non-empty rectangle whose series axis
		// shows labels and is visible.
		if (!ShapeGeometry2.IsEmptyRect(plotRect) && chart.GetSeriesAxis().GetLabelPosition() != ValueKind8.None && chart.GetSeriesAxis().IsVisible())
		{
			Size seriesTitleSize = new Size(0 ,0);
			if (chart.GetSeriesAxis().IsVisible())
			{
				seriesTitleSize = chart.GetSeriesAxis().GetTitle().GetFrame().Bounds.Size;
			}
			// On horizontal charts the space from the rectangle's left to the anchor must hold
			// label width plus offset. If it does not, the rectangle moves by the whole
			// requirement, not just the shortfall: needed 40 with 25 available moves X by 40.
			if (isHorizontal)
			{
				PointF seriesAnchor = GetRotatedAnchor(chart);
				int needed = seriesLabelSize.Width + seriesLabelOffset;
				int available = (int) (seriesAnchor.X - plotRect.X);
				if (available < needed)
				{
					if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
					{
						plotRect.X += needed;
						plotRect.Width -= needed;
					}
					else
					{
						plotRect.X -= needed;
						plotRect.Width += needed;
					}
				}
			}
			else
			{
				// On vertical charts the series labels run along the rotated side edge. lowerIndex
				// picks the endpoint lower on screen, and depthStep is that edge's vertical extent
				// per category.
				PointF[] depthEdge = GetRotatedEndpoints(chart);
				int lowerIndex = 0;
				if (depthEdge[0].Y < depthEdge[1].Y)
				{
					lowerIndex = 1;
				}
				float depthStep = (float) Math.Abs((depthEdge[1].Y - depthEdge[0].Y) / categoryCount);
				int depthSpace = seriesLabelSize.Height + seriesLabelOffset;
				if (chart.GetElevation() > 0)
				{
					// A slanted edge needs sideways room for the projected labels plus the series
					// title. Octants 0, 4 and 8 put it right of the edge midpoint and octants 3
					// and 7 put it left; a flat edge only needs room below.
					if (depthEdge[0].Y != depthEdge[1].Y)
					{
						Size projectedSize = seriesLabelSize;
						if (chart.GetCategoryAxis().GetLabelPosition() != ValueKind8.None)
						{
							projectedSize.Width += seriesLabelOffset;
						}
						int sideSpace = seriesTitleSize.Width + GetProjectedWidth(chart ,projectedSize);
						switch (octant)
						{
							case 0:
							case 4:
							case 8:
								// Right 400, edge midpoint 350 and sideSpace 70 give 50 of room, a
								// shortfall of 20, so the width loses 20. The midpoint is
								// truncated to int before the integer halving.
								if (plotRect.Right - (int) Math.Abs(depthEdge[0].X + depthEdge[1].X) / 2 < sideSpace)
								{
									int shortfall = sideSpace - (plotRect.Right - (int) Math.Abs(depthEdge[0].X + depthEdge[1].X) / 2);
									if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
									{
										plotRect.Width -= shortfall;
									}
									else
									{
										plotRect.Width += shortfall;
									}
								}
								break;
							case 3:
							case 7:
								if ((int) Math.Abs(depthEdge[0].X + depthEdge[1].X) / 2 - plotRect.X < sideSpace)
								{
									int shortfall = sideSpace - ((int) Math.Abs(depthEdge[0].X + depthEdge[1].X) / 2 - plotRect.X);
									if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
									{
										plotRect.X += shortfall;
										plotRect.Width -= shortfall;
									}
									else
									{
										plotRect.X -= shortfall;
										plotRect.Width += shortfall;
									}
								}
								break;
						}
						// The rise allows for one category step of the edge lifted by the
						// elevation; if the room under the lower endpoint plus this rise is below
						// the label height, the height loses the difference.
						float rise = depthStep * (float) Math.Sin(chart.GetElevation() * Math.PI / 180d);
						if ((int) (plotRect.Bottom - depthEdge[lowerIndex].Y + rise) < seriesLabelSize.Height)
						{
							if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
							{
								plotRect.Height -= seriesLabelSize.Height - (int) (plotRect.Bottom - depthEdge[lowerIndex].Y + rise);
							}
							else
							{
								plotRect.Height += seriesLabelSize.Height - (int) (plotRect.Bottom - depthEdge[lowerIndex].Y + rise);
							}
						}
					}
					else if (plotRect.Bottom - seriesTitleSize.Height - (int) depthEdge[0].Y < depthSpace)
					{
						if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
						{
							plotRect.Height -= depthSpace - (plotRect.Bottom - seriesTitleSize.Height - (int) depthEdge[0].Y);
						}
						else
						{
							plotRect.Height += depthSpace - (plotRect.Bottom - seriesTitleSize.Height - (int) depthEdge[0].Y);
						}
					}
				}
			}
			// The series step always arranges with the horizontal flag false, whatever the chart's
			// orientation.
			if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
			{
				LayoutHelper.ArrangeItem(chart ,plotRect ,false);
			}
		}

		// Measured even when value labels are hidden, because PositionAxisTitle later needs this
		// size for axes with reversed anchor mode.
		Size valueLabelSize = LabelLayout2.MeasureCell(context ,chart.GetValueAxis() ,seriesCollection.GetSeries(0) ,isHorizontal);
		if (!ShapeGeometry2.IsEmptyRect(plotRect) && chart.GetValueAxis().GetLabelPosition() != ValueKind8.None && chart.GetValueAxis().IsVisible())
		{
			AxisLabelLayout.ApplyState(chart.GetValueAxis() ,chart.GetCategoryAxis() ,seriesCollection ,chart);
			if (isHorizontal)
			{
				// On horizontal charts value labels sit under the front edge; any shortage of room
				// below corners[0] comes off the height.
				PointF[] valueCorners = GetRotatedCorners(chart);
				int labelHeight = valueLabelSize.Height;
				if (plotRect.Bottom - (int) valueCorners[0].Y < labelHeight)
				{
					if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
					{
						plotRect.Height -= labelHeight - (plotRect.Bottom - (int) valueCorners[0].Y);
					}
					else
					{
						plotRect.Height += labelHeight - (plotRect.Bottom - (int) valueCorners[0].Y);
					}
				}
			}
			else
			{
				// On vertical charts the anchor's side of the plot box centre decides whether
				// value labels need room on the left or the right.
				PointF valueAnchor = GetRotatedAnchor(chart);
				if (valueAnchor.X < chart.GetPlotBox().GetCenterX())
				{
					int leftRoom = (int) (valueAnchor.X - plotRect.X);
					// Left room leaves out the value title's width. With a data table the header
					// column already holds some of the label width, so only the rest is required,
					// and a shortfall moves X by the whole requirement.
					leftRoom -= chart.GetValueAxis().GetTitle().GetFrame().Bounds.Size.Width;
					int requiredWidth = valueLabelSize.Width;
					if (chart.HasDataTable())
					{
						requiredWidth -= chart.GetDataTable().GetHeaderSize().Width;
					}
					if (leftRoom < requiredWidth)
					{
						if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
						{
							plotRect.X += requiredWidth;
							plotRect.Width -= requiredWidth;
						}
						else
						{
							plotRect.X -= requiredWidth;
							plotRect.Width += requiredWidth;
						}
					}
				}
				else
				{
					// On the right, a shortfall takes the full label width off the rectangle.
					int rightRoom = (int) (plotRect.Right - valueAnchor.X);
					if (rightRoom < valueLabelSize.Width)
					{
						if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
						{
							plotRect.Width -= valueLabelSize.Width;
						}
						else
						{
							plotRect.Width += valueLabelSize.Width;
						}
					}
				}
				// At negative elevation half a label height is reserved at the top when needed and
				// always taken from the height; a 14-high label gives 7.
				if (chart.GetElevation() < 0)
				{
					if (valueAnchor.Y - chart.GetPlotBox().GetHeight() - plotRect.Y < valueLabelSize.Height / 2)
					{
						if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
						{
							plotRect.Y += valueLabelSize.Height / 2;
						}
						else
						{
							plotRect.Y -= valueLabelSize.Height / 2;
						}
					}
					if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
					{
						plotRect.Height -= valueLabelSize.Height / 2;
					}
					else
					{
						plotRect.Height += valueLabelSize.Height / 2;
					}
				}
				else
				{
					// At zero or positive elevation only octants 1, 2, 5 and 6 check for half a
					// label height of room under the anchor.
					switch (octant)
					{
						case 1:
						case 2:
						case 5:
						case 6:
							if (plotRect.Bottom - valueAnchor.Y < valueLabelSize.Height / 2)
							{
								if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
								{
									plotRect.Height -= valueLabelSize.Height / 2;
								}
								else
								{
									plotRect.Height += valueLabelSize.Height / 2;
								}
							}
							break;
					}
				}
			}
			if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
			{
				LayoutHelper.ArrangeItem(chart ,plotRect ,isHorizontal);
			}
		}

		Size categoryLabelSize = LabelLayout2.FitLabelSize(context ,chart.GetCategoryAxis() ,plotRect ,plotRect ,categoryCount ,isHorizontal ,seriesCollection.GetSeries(0));
		// Extra room per category label row is line height plus spacing plus tick length, rounded
		// by adding 0.5 and truncating: 12.3 + 2 + 4.5 gives 19. Each label level adds that amount
		// again, so two levels make 57.
		int labelExtra = (int) (chart.GetCategoryAxis().GetLabelFormat().GetLineHeight() + chart.GetCategoryAxis().GetLabelSpacing() + chart.GetCategoryAxis().GetTickLength() + 0.5);
		if (chart.GetSeriesCollection().GetLabelLevels() != null)
		{
			labelExtra += labelExtra * chart.GetSeriesCollection().GetLabelLevels().Length;
		}
		// Category label room follows the series-label logic but measures against the front edge,
		// takes zero elevation as well, and uses octants 1 and 5 for left room and 2 and 6 for
		// right room.
		if (!ShapeGeometry2.IsEmptyRect(plotRect) && chart.GetCategoryAxis().GetLabelPosition() != ValueKind8.None && chart.GetCategoryAxis().IsVisible())
		{
			Size categoryTitleSize = new Size(0 ,0);
			if (chart.GetCategoryAxis().GetTitle().HasText())
			{
				categoryTitleSize = chart.GetCategoryAxis().GetTitle().GetFrame().Bounds.Size;
			}
			if (isHorizontal)
			{
				PointF categoryAnchor = GetRotatedAnchor(chart);
				int needed = categoryLabelSize.Width + labelExtra;
				int available = (int) (categoryAnchor.X - plotRect.X);
				if (available < needed)
				{
					if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
					{
						plotRect.X += needed;
						plotRect.Width -= needed;
					}
					else
					{
						plotRect.X -= needed;
						plotRect.Width += needed;
					}
				}
			}
			else
			{
				PointF[] frontEdge = GetRotatedCorners(chart);
				int frontIndex = 0;
				if (frontEdge[0].Y < frontEdge[1].Y)
				{
					frontIndex = 1;
				}
				// The front-edge step per category feeds the rise test that keeps category labels
				// clear of the plot's lower front corner.
				float frontStep = (float) Math.Abs((frontEdge[1].Y - frontEdge[0].Y) / categoryCount);
				int frontSpace = categoryLabelSize.Height + labelExtra;
				if (chart.GetElevation() >= 0)
				{
					if (frontEdge[0].Y != frontEdge[1].Y)
					{
						Size projectedSize = categoryLabelSize;
						if (chart.GetCategoryAxis().GetLabelPosition() != ValueKind8.None)
						{
							projectedSize.Width += labelExtra;
						}
						int sideSpace = categoryTitleSize.Width + GetProjectedWidth(chart ,projectedSize);
						switch (octant)
						{
							case 1:
							case 5:
								if ((int) Math.Abs(frontEdge[0].X + frontEdge[1].X) / 2 - plotRect.X < sideSpace)
								{
									int shortfall = sideSpace - ((int) Math.Abs(frontEdge[0].X + frontEdge[1].X) / 2 - plotRect.X);
									if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
									{
										plotRect.X += shortfall;
										plotRect.Width -= shortfall;
									}
									else
									{
										plotRect.X -= shortfall;
										plotRect.Width += shortfall;
									}
								}
								break;
							case 2:
							case 6:
								if (plotRect.Right - (int) Math.Abs(frontEdge[0].X + frontEdge[1].X) / 2 < sideSpace)
								{
									int shortfall = sideSpace - (plotRect.Right - (int) Math.Abs(frontEdge[0].X + frontEdge[1].X) / 2);
									if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
									{
										plotRect.Width -= shortfall;
									}
									else
									{
										plotRect.Width += shortfall;
									}
								}
								break;
						}
						float rise = frontStep * (float) Math.Sin(chart.GetElevation() * Math.PI / 180d);
						if ((int) (plotRect.Bottom - frontEdge[frontIndex].Y + rise) < categoryLabelSize.Height)
						{
							if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
							{
								plotRect.Height -= categoryLabelSize.Height - (int) (plotRect.Bottom - frontEdge[frontIndex].Y + rise);
							}
							else
							{
								plotRect.Height += categoryLabelSize.Height - (int) (plotRect.Bottom - frontEdge[frontIndex].Y + rise);
							}
						}
					}
					else if (plotRect.Bottom - categoryTitleSize.Height - (int) frontEdge[0].Y < frontSpace)
					{
						if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
						{
							plotRect.Height -= frontSpace - (plotRect.Bottom - categoryTitleSize.Height - (int) frontEdge[0].Y);
						}
						else
						{
							plotRect.Height += frontSpace - (plotRect.Bottom - categoryTitleSize.Height - (int) frontEdge[0].Y);
						}
					}
				}
			}
			if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
			{
				LayoutHelper.ArrangeItem(chart ,plotRect ,isHorizontal);
			}
		}

		// The table body is measured again because the rectangle has changed. Only a taller body
		// triggers a second adjustment; a shorter one keeps the earlier height.
		if (!ShapeGeometry2.IsEmptyRect(plotRect) && chart.HasDataTable())
		{
			int tableBodyHeight = CellRenderer2.CalculateTotalHeight(context ,chart.GetDataTable() ,plotRect);
			if (tableBodyHeight > chart.GetDataTable().GetBodyHeight())
			{
				chart.GetDataTable().SetBodyHeight(tableBodyHeight);
				int heightDelta = tableBodyHeight - chart.GetDataTable().GetBodyHeight();
				chart.GetDataTable().Bounds.Height += heightDelta;
				// The second adjustment uses the same octant split as the first placement and
				// again switches category labels and ticks off in octants 0, 3, 4, 7 and 8.
				if (chart.GetElevation() > 0 && !isHorizontal)
				{
					switch (octant)
					{
						case 0:
						case 3:
						case 4:
						case 7:
						case 8:
							if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
							{
								plotRect.Height -= heightDelta + Spacing;
							}
							else
							{
								plotRect.Height += heightDelta + Spacing;
							}
							chart.GetCategoryAxis().SetLabelPosition(ValueKind8.None);
							chart.GetCategoryAxis().SetMajorTickMark(BorderStyle8.None);
							chart.GetCategoryAxis().SetMinorTickMark(BorderStyle8.None);
							break;
						case 1:
						case 2:
						case 5:
						case 6:
							if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
							{
								plotRect.Height -= heightDelta;
								chart.GetDataTable().Bounds.Y -= heightDelta;
							}
							else
							{
								chart.GetDataTable().Bounds.Y += heightDelta;
								plotRect.Height += heightDelta;
							}
							break;
					}
				}
				else if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
				{
					plotRect.Height -= heightDelta;
					chart.GetDataTable().Bounds.Y -= heightDelta;
				}
				else
				{
					chart.GetDataTable().Bounds.Y += heightDelta;
					plotRect.Height += heightDelta;
				}
				if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
				{
					LayoutHelper.ArrangeItem(chart ,plotRect ,isHorizontal);
				}
			}
		}

		if (chart.GetValueAxis().IsVisible())
		{
			// Value labels are laid out again when their needed length exceeds the plot box
			// height, or width on horizontal charts. This happens only with auto minimum, more
			// than three labels and a non-zero available length; labels are cleared and the saved
			// auto flags restored first.
			int requiredLength = AxisLabelLayout.ComputeCellWidth(context ,chart.GetValueAxis() ,isHorizontal ,seriesCollection.GetSeries(0) ,plotRect);
			int availableLength;
			if (!isHorizontal)
			{
				availableLength = ShapeGeometry2.CeilingToInt(chart.GetPlotBox().GetHeight());
			}
			else
			{
				availableLength = ShapeGeometry2.CeilingToInt(chart.GetPlotBox().GetWidth());
			}
			if (autoMinimum && chart.GetValueAxis().Labels.Count > 3 && requiredLength > availableLength && availableLength != 0)
			{
				chart.GetValueAxis().Labels.Clear();
				chart.GetValueAxis().SetAutoMinimum(autoMinimum);
				chart.GetValueAxis().SetAutoMaximum(autoMaximum);
				chart.GetValueAxis().SetAutoMajorUnit(autoMajor);
				chart.GetValueAxis().SetAutoMinorUnit(autoMinor);
				AxisLabelLayout.LayoutRows(context ,chart.GetValueAxis() ,maxValue ,minValue ,hasBounds ,chart.GetValueAxis().Labels ,chart.GetSeriesCollection().GetSeries(0).GetChartType() ,plotRect ,isHorizontal ,chart.GetSeriesCollection().GetSeries(0));
			}
		}

		// For a hand-placed inner plot on non-pie charts the two rectangles swap: plotRect takes
		// the stored plot area bounds and the plot area takes the computed rectangle. Title
		// positions below then use the swapped plotRect.
		if (!chart.GetPlotArea().IsAutoLayout() && chart.IsInnerPlotLayout() && chart.GetChartType() != TokenKind.Pie3D && chart.GetChartType() != TokenKind.Pie3DExploded)
		{
			Rectangle outerRect = new Rectangle( plotRect.X ,plotRect.Y ,plotRect.Width ,plotRect.Height );
			plotRect = new Rectangle( chart.GetPlotArea().Bounds.X ,chart.GetPlotArea().Bounds.Y ,chart.GetPlotArea().Bounds.Width ,chart.GetPlotArea().Bounds.Height );
			chart.GetPlotArea().Bounds = new Rectangle( outerRect.X ,outerRect.Y ,outerRect.Width ,outerRect.Height );
		}

		// Title positions are final only here, after every change to the rectangle, and use the
		// label sizes measured above.
		if (chart.GetCategoryAxis().GetTitle().HasText() && chart.GetCategoryAxis().IsVisible())
		{
			PositionAxisTitle(chart.GetCategoryAxis() ,plotRect ,isHorizontal ,valueLabelSize ,categoryLabelSize ,labelExtra);
		}
		if (chart.GetValueAxis().GetTitle().HasText() && chart.GetValueAxis().IsVisible())
		{
			PositionAxisTitle(chart.GetValueAxis() ,plotRect ,isHorizontal ,valueLabelSize ,categoryLabelSize ,labelExtra);
		}
		if (chart.GetSeriesAxis().GetTitle().HasText() && chart.GetSeriesAxis().IsVisible())
		{
			Size seriesAxisSize = seriesLabelSize;
			if (chart.GetSeriesAxis().GetLabelPosition() != ValueKind8.None)
			{
				seriesAxisSize.Width += seriesLabelOffset;
			}
			PointF[] seriesEdge = GetRotatedEndpoints(chart);
			// On a slanted side edge the series title goes right of the midpoint in octants 0, 4
			// and 8, or left by its own width in octants 3 and 7, offset by the projected label
			// width. Its Y is the midpoint of the edge.
			if (seriesEdge[0].Y != seriesEdge[1].Y)
			{
				switch (octant)
				{
					case 0:
					case 4:
					case 8:
						chart.GetSeriesAxis().GetTitle().GetFrame().Bounds.X = (int) (Math.Abs(seriesEdge[0].X + seriesEdge[1].X) / 2f + GetProjectedWidth(chart ,seriesAxisSize));
						break;
					case 3:
					case 7:
						chart.GetSeriesAxis().GetTitle().GetFrame().Bounds.X = (int) (Math.Abs(seriesEdge[0].X + seriesEdge[1].X) / 2f - chart.GetSeriesAxis().GetTitle().GetFrame().Bounds.Width - GetProjectedWidth(chart ,seriesAxisSize));
						break;
				}
				chart.GetSeriesAxis().GetTitle().GetFrame().Bounds.Y = (int) (Math.Abs(seriesEdge[0].Y + seriesEdge[1].Y) / 2f);
			}
			else if (chart.GetElevation() >= 0)
			{
				chart.GetSeriesAxis().GetTitle().GetFrame().Bounds.X = (int) ((seriesEdge[0].X + seriesEdge[1].X) / 2f - chart.GetSeriesAxis().GetTitle().GetFrame().Bounds.Width / 2);
			}
		}

		// On elevated vertical charts in octants 0, 3, 4, 7 and 8 the data table is aligned to the
		// front edge: it starts at the left corner and spans the edge's horizontal width.
		if (chart.HasDataTable() && !isHorizontal)
		{
			PointF[] tableEdge = GetRotatedCorners(chart);
			if (chart.GetElevation() > 0)
			{
				switch (octant)
				{
					case 0:
					case 3:
					case 4:
					case 7:
					case 8:
						int edgeIndex = tableEdge[0].X < tableEdge[1].X ? 0 : 1;
						chart.GetDataTable().Bounds.X = (int) tableEdge[edgeIndex].X;
						chart.GetDataTable().Bounds.Y = (int) tableEdge[edgeIndex].Y;
						chart.GetDataTable().Bounds.Width = (int) Math.Abs(tableEdge[1].X - tableEdge[0].X);
						break;
				}
			}
		}
	}

	/// <summary>
	/// Draws the whole chart after a full layout. Because LayoutLabels returns silently on empty
	/// data, the same two checks are repeated here so nothing is drawn in that case.
	/// </summary>
	internal static void RenderChart( ChartModel chart )
	{
		LayoutLabels(chart);
		RenderContext2 context = chart.GetContext();
		// The current text hint is kept so it can be restored after axis labels and legend are
		// drawn anti-aliased over transparent fills.
		TextRenderingHint textHint = chart.GetContext().GetTextRenderingHint();
		if (chart.GetSeriesCollection().Count == 0)
		{
			return;
		}
		if (AxisLabelLayout.LargestGroupSize(chart.GetSeriesCollection().GetValues()) == 0)
		{
			return;
		}

		bool isHorizontal = AxisLabelLayout.IsStringType(chart.GetChartType());
		bool plotHidden = chart.GetPlotArea().IsHidden();
		int categoryCount = chart.GetSeriesCollection().GetCategoryCount();
		// Base positions for the series renderers come from the value axis over the plot box width
		// and height. The two category-axis calls return values that are not kept here.
		float horizontalBase = AxisLabelLayout.InterpolateValue(chart.GetValueAxis() ,(int) chart.GetPlotBox().GetLeft() ,(int) chart.GetPlotBox().GetWidth() ,isHorizontal);
		double origin = chart.GetValueAxis().GetOrigin();
		float verticalBase = AxisLabelLayout.InterpolateValue(chart.GetValueAxis() ,(int) (chart.GetPlotBox().GetBottom() - chart.GetPlotBox().GetHeight()) ,(int) chart.GetPlotBox().GetHeight() ,isHorizontal);
		AxisLabelLayout.InterpolateValue(chart.GetCategoryAxis() ,(int) (chart.GetPlotBox().GetBottom() - chart.GetPlotBox().GetHeight()) ,(int) chart.GetPlotBox().GetHeight() ,isHorizontal ,chart.GetSeriesCollection());
		AxisLabelLayout.InterpolateValue(chart.GetCategoryAxis() ,(int) chart.GetPlotBox().GetLeft() ,(int) chart.GetPlotBox().GetWidth() ,isHorizontal ,chart.GetSeriesCollection());
		// Inner bounds are refreshed before they are read, and axis labels are painted within
		// them.
		chart.GetPlotArea().UpdateInnerBounds();
		Rectangle innerBounds = chart.GetPlotArea().InnerBounds;
		LayoutHelper.ArrangeOutline(context ,chart ,isHorizontal);
		DataSeries firstSeries = (DataSeries) chart.GetSeriesCollection().GetSeriesList()[0];
		// With a hidden plot no series are drawn, and chart types outside this list draw no series
		// either.
		if (!plotHidden)
		{
			switch (chart.GetChartType())
			{
				case TokenKind.Area3D:
					BezierPatchRenderer.DrawSurface(context ,chart ,verticalBase ,origin ,categoryCount);
					break;
				case TokenKind.Area3DStacked:
					BezierPatchRenderer.Layout(context ,chart ,verticalBase ,origin ,categoryCount ,false);
					break;
				case TokenKind.Area3DStacked100:
					BezierPatchRenderer.Layout(context ,chart ,verticalBase ,origin ,categoryCount ,true);
					break;
				case TokenKind.Bar3DClustered:
				case TokenKind.CylinderBarClustered:
				case TokenKind.ConeBarClustered:
				case TokenKind.PyramidBarClustered:
					ChartLayout4.LayoutSeries(context ,chart ,horizontalBase ,origin ,categoryCount);
					break;
				case TokenKind.Bar3DStacked:
				case TokenKind.CylinderBarStacked:
				case TokenKind.ConeBarStacked:
				case TokenKind.PyramidBarStacked:
					ChartLayout4.LayoutRows(context ,chart ,origin ,categoryCount);
					break;
				case TokenKind.Bar3DStacked100:
				case TokenKind.CylinderBarStacked100:
				case TokenKind.ConeBarStacked100:
				case TokenKind.PyramidBarStacked100:
					ChartLayout4.PlaceLabels(context ,chart ,origin ,categoryCount);
					break;
				case TokenKind.Column3D:
				case TokenKind.Cylinder3D:
				case TokenKind.Cone3D:
				case TokenKind.Pyramid3D:
					ChartLayout.DrawColumns(context ,chart ,verticalBase ,origin ,categoryCount);
					break;
				case TokenKind.Column3DClustered:
				case TokenKind.CylinderClustered:
				case TokenKind.ConeClustered:
				case TokenKind.PyramidClustered:
					ChartLayout.CollectAxisLabels(context ,chart ,verticalBase ,origin ,categoryCount);
					break;
				case TokenKind.Column3DStacked:
				case TokenKind.CylinderStacked:
				case TokenKind.ConeStacked:
				case TokenKind.PyramidStacked:
					ChartLayout.CollectNestedLabels(context ,chart ,origin ,categoryCount);
					break;
				case TokenKind.Column3DStacked100:
				case TokenKind.CylinderStacked100:
				case TokenKind.ConeStacked100:
				case TokenKind.PyramidStacked100:
					ChartLayout.DrawStackedColumns(context ,chart ,origin ,categoryCount);
					break;
				case TokenKind.Line3D:
					ChartLayout.Layout(context ,chart ,verticalBase ,origin ,categoryCount);
					break;
				case TokenKind.Pie3D:
				case TokenKind.Pie3DExploded:
					ChartLabelLayout.RenderSeriesLabels(context ,chart);
					break;
				default:
					break;
			}
		}

		// Axis labels are drawn anti-aliased only when both chart area and plot area fills are
		// transparent, and the same test restores the saved hint afterwards.
		if (chart.GetChartArea().GetFill().IsTransparent() && chart.GetPlotArea().GetFill().IsTransparent())
		{
			chart.GetContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		if (chart.GetValueAxis().IsVisible())
		{
			if (isHorizontal)
			{
				LabelLayout2.PaintCell(context ,chart.GetValueAxis() ,innerBounds);
			}
			else
			{
				LabelLayout2.PaintLabel(context ,chart.GetValueAxis());
			}
		}
		if (chart.GetCategoryAxis().IsVisible())
		{
			if (isHorizontal)
			{
				LabelLayout2.PaintCellRange(context ,chart.GetCategoryAxis() ,categoryCount ,innerBounds);
			}
			else
			{
				LabelLayout2.DrawLabels(context ,chart.GetCategoryAxis() ,categoryCount ,innerBounds ,isHorizontal);
			}
		}
		if (chart.GetSeriesAxis().IsVisible())
		{
			LabelLayout2.DrawSeriesLabels(context ,chart.GetSeriesAxis());
		}
		if (chart.GetChartArea().GetFill().IsTransparent() && chart.GetPlotArea().GetFill().IsTransparent())
		{
			chart.GetContext().SetTextRenderingHint(textHint);
		}

		// DrawAxisTitle itself skips drawing when the plot area is hidden; the chart title is
		// drawn regardless.
		if (chart.GetValueAxis().GetTitle().HasText() && chart.GetValueAxis().IsVisible())
		{
			DrawAxisTitle(chart ,context ,chart.GetValueAxis());
		}
		if (chart.GetCategoryAxis().GetTitle().HasText() && chart.GetCategoryAxis().IsVisible())
		{
			DrawAxisTitle(chart ,context ,chart.GetCategoryAxis());
		}
		if (chart.GetSeriesAxis().GetTitle().HasText() && chart.GetSeriesAxis().IsVisible())
		{
			DrawAxisTitle(chart ,context ,chart.GetSeriesAxis());
		}
		if (chart.GetTitle().HasText())
		{
			chart.GetTitle().Draw();
		}
		if (chart.HasDataTable())
		{
			CellRenderer2.DrawCellRow(context ,chart.GetDataTable() ,chart.GetDataTable().Bounds.X ,chart.GetDataTable().Bounds.Y ,chart.GetDataTable().Bounds.Width ,isHorizontal);
		}
		// Without a legend the method ends here, after the data table.
		if (!chart.HasLegend())
		{
			return;
		}

		// The legend takes anti-aliased text when chart area and legend frame fills are both
		// transparent, and its drawing path follows the same test used when it was placed.
		if (chart.GetChartArea().GetFill().IsTransparent() && chart.GetLegend().GetFrame().GetFill().IsTransparent())
		{
			chart.GetContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		if (chart.GetChartType() == TokenKind.Pie3DExploded || chart.GetChartType() == TokenKind.Pie3D || chart.GetLegend().IsSeriesBased)
		{
			BorderDrawer.RenderItems(context ,chart.GetLegend() ,firstSeries);
		}
		else
		{
			BorderDrawer.RenderCells(context ,chart.GetLegend() ,isHorizontal ,firstSeries);
		}
		if (chart.GetChartArea().GetFill().IsTransparent() && chart.GetLegend().GetFrame().GetFill().IsTransparent())
		{
			chart.GetContext().SetTextRenderingHint(textHint);
		}
	}

	/// <summary>
	/// Only the two 3D pie types are changed. Auto-formatted series get varied colours, and the
	/// axes are hidden, their titles cleared and all gridlines removed; that body runs once per
	/// series, so with no series the axes stay as they were.
	/// </summary>
	private static void ApplyPieDefaults( ChartModel chart )
	{
		TokenKind chartType = chart.GetChartType();
		if (chartType != TokenKind.Pie3D && chartType != TokenKind.Pie3DExploded)
		{
			return;
		}
		foreach (DataSeries series in chart.GetSeriesCollection())
		{
			if (series.IsAutoFormat())
			{
				series.SetVaryColors(true);
			}
			chart.SetRightAngleAxes(false);
			chart.GetCategoryAxis().SetVisible(false);
			chart.GetCategoryAxis().GetTitle().SetText("");
			chart.GetValueAxis().SetVisible(false);
			chart.GetValueAxis().GetTitle().SetText("");
			chart.GetCategoryAxis().GetMajorGridlines().SetLineStyle(AlignmentKind2.None);
			chart.GetCategoryAxis().GetMinorGridlines().SetLineStyle(AlignmentKind2.None);
			chart.GetValueAxis().GetMajorGridlines().SetLineStyle(AlignmentKind2.None);
			chart.GetValueAxis().GetMinorGridlines().SetLineStyle(AlignmentKind2.None);
		}
		// Pie elevation is clamped to 1..90, so a flat or negative pie elevation becomes 1.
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
	/// Projects the plot box floor into four screen points for the current rotation and elevation,
	/// starting from the bottom centre of the box. In octants 0, 3, 4, 7 and 8 corners[0] and
	/// corners[1] form the front edge, and the octant order puts the other pair of the quad after
	/// them. Octants outside 0..8 return four zero points.
	/// </summary>
	internal static PointF[] GetRotatedCorners( ChartModel chart )
	{
		PointF center = new PointF(chart.GetPlotBox().GetCenterX() ,chart.GetPlotBox().GetBottom());
		// Rotation folded into 0..45 within each quarter turn: 60 becomes 30, 100 becomes 10, 135
		// becomes 45.
		int angle = chart.GetRotation() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		int octant = chart.GetRotation() / 45;
		float width;
		float depth;
		// In octants 1, 2, 5 and 6 width and depth swap, because the box's side faces the viewer
		// there.
		switch (octant)
		{
			case 0:
			case 3:
			case 4:
			case 7:
			case 8:
				width = chart.GetPlotBox().GetWidth();
				depth = chart.GetPlotBox().GetDepth();
				break;
			default:
				width = chart.GetPlotBox().GetDepth();
				depth = chart.GetPlotBox().GetWidth();
				break;
		}
		// Width 200, depth 100, rotation 30, elevation 15 and centre (300, 400) give skew 50 and
		// lift about 25.9. In octant 0 the point X values are then 175, 375, 425 and 225, with
		// front Y about 412.9 and back Y about 387.1.
		float skew = depth * (float) Math.Sin(angle * Math.PI / 180d);
		float lift = depth * (float) Math.Sin(chart.GetElevation() * Math.PI / 180d);
		PointF[] points = new PointF[4];
		PointF[] corners = new PointF[4];
		switch (octant)
		{
			case 0:
			case 8:
				points[0].X = center.X - (width + skew) / 2f;
				points[1].X = points[0].X + width;
				points[2].X = points[1].X + skew;
				points[3].X = points[0].X + skew;
				points[0].Y = center.Y + lift / 2f;
				points[1].Y = points[0].Y;
				points[2].Y = points[1].Y - lift;
				points[3].Y = points[2].Y;
				corners[0] = points[0];
				corners[1] = points[1];
				corners[2] = points[3];
				corners[3] = points[2];
				break;
			case 1:
				points[0].X = center.X - (width + skew) / 2f;
				points[1].X = points[0].X + skew;
				points[2].X = points[1].X + width;
				points[3].X = points[0].X + width;
				points[0].Y = center.Y - lift / 2f;
				points[1].Y = points[0].Y + lift;
				points[2].Y = points[1].Y;
				points[3].Y = points[0].Y;
				corners[0] = points[0];
				corners[1] = points[1];
				corners[2] = points[3];
				corners[3] = points[2];
				break;
			case 2:
				points[1].X = center.X - (width + skew) / 2f;
				points[0].X = points[1].X + skew;
				points[2].X = points[1].X + width;
				points[3].X = points[0].X + width;
				points[0].Y = center.Y - lift / 2f;
				points[1].Y = points[0].Y + lift;
				points[2].Y = points[1].Y;
				points[3].Y = points[0].Y;
				corners[0] = points[3];
				corners[1] = points[2];
				corners[2] = points[0];
				corners[3] = points[1];
				break;
			case 3:
				points[1].X = center.X - (width + skew) / 2f;
				points[0].X = points[1].X + width;
				points[2].X = points[1].X + skew;
				points[3].X = points[2].X + width;
				points[0].Y = center.Y - lift / 2f;
				points[1].Y = points[0].Y;
				points[2].Y = points[1].Y + lift;
				points[3].Y = points[2].Y;
				corners[0] = points[3];
				corners[1] = points[2];
				corners[2] = points[0];
				corners[3] = points[1];
				break;
			case 4:
				points[0].X = center.X + (width + skew) / 2f;
				points[1].X = points[0].X - width;
				points[2].X = points[1].X - skew;
				points[3].X = points[2].X + width;
				points[0].Y = center.Y - lift / 2f;
				points[1].Y = points[0].Y;
				points[2].Y = points[1].Y + lift;
				points[3].Y = points[2].Y;
				corners[0] = points[3];
				corners[1] = points[2];
				corners[2] = points[0];
				corners[3] = points[1];
				break;
			case 5:
				points[0].X = center.X + (width + skew) / 2f;
				points[1].X = points[0].X - skew;
				points[2].X = points[1].X - width;
				points[3].X = points[0].X - width;
				points[0].Y = center.Y + lift / 2f;
				points[1].Y = points[0].Y - lift;
				points[2].Y = points[1].Y;
				points[3].Y = points[0].Y;
				corners[0] = points[3];
				corners[1] = points[2];
				corners[2] = points[0];
				corners[3] = points[1];
				break;
			case 6:
				points[1].X = center.X + (width + skew) / 2f;
				points[0].X = points[1].X - skew;
				points[2].X = points[1].X - width;
				points[3].X = points[0].X - width;
				points[0].Y = center.Y + lift / 2f;
				points[1].Y = points[0].Y - lift;
				points[2].Y = points[1].Y;
				points[3].Y = points[0].Y;
				corners[0] = points[0];
				corners[1] = points[1];
				corners[2] = points[3];
				corners[3] = points[2];
				break;
			case 7:
				points[1].X = center.X + (width + skew) / 2f;
				points[0].X = points[1].X - width;
				points[2].X = points[1].X - skew;
				points[3].X = points[2].X - width;
				points[0].Y = center.Y + lift / 2f;
				points[1].Y = points[0].Y;
				points[2].Y = points[1].Y - lift;
				points[3].Y = points[2].Y;
				corners[0] = points[0];
				corners[1] = points[1];
				corners[2] = points[3];
				corners[3] = points[2];
				break;
			default:
				break;
		}
		return corners;
	}

	/// <summary>
	/// Builds the same floor quad as GetRotatedCorners but returns one side edge as two points.
	/// Octants 0 to 3 return points 1 and 2, octants 4 to 7 return points 0 and 3, and other
	/// octants return zero points.
	/// </summary>
	internal static PointF[] GetRotatedEndpoints( ChartModel chart )
	{
		PointF center = new PointF(chart.GetPlotBox().GetCenterX() ,chart.GetPlotBox().GetBottom());
		int angle = chart.GetRotation() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		int octant = chart.GetRotation() / 45;
		float width;
		float depth;
		switch (octant)
		{
			case 0:
			case 3:
			case 4:
			case 7:
			case 8:
				width = chart.GetPlotBox().GetWidth();
				depth = chart.GetPlotBox().GetDepth();
				break;
			default:
				width = chart.GetPlotBox().GetDepth();
				depth = chart.GetPlotBox().GetWidth();
				break;
		}
		float skew = depth * (float) Math.Sin(angle * Math.PI / 180d);
		float lift = depth * (float) Math.Sin(chart.GetElevation() * Math.PI / 180d);
		PointF[] points = new PointF[4];
		PointF[] endpoints = new PointF[2];
		switch (octant)
		{
			case 0:
			case 8:
				points[0].X = center.X - (width + skew) / 2f;
				points[1].X = points[0].X + width;
				points[2].X = points[1].X + skew;
				points[3].X = points[0].X + skew;
				points[0].Y = center.Y + lift / 2f;
				points[1].Y = points[0].Y;
				points[2].Y = points[1].Y - lift;
				points[3].Y = points[2].Y;
				endpoints[0] = points[1];
				endpoints[1] = points[2];
				break;
			case 1:
				points[0].X = center.X - (width + skew) / 2f;
				points[1].X = points[0].X + skew;
				points[2].X = points[1].X + width;
				points[3].X = points[0].X + width;
				points[0].Y = center.Y - lift / 2f;
				points[1].Y = points[0].Y + lift;
				points[2].Y = points[1].Y;
				points[3].Y = points[0].Y;
				endpoints[0] = points[1];
				endpoints[1] = points[2];
				break;
			case 2:
				points[1].X = center.X - (width + skew) / 2f;
				points[0].X = points[1].X + skew;
				points[2].X = points[1].X + width;
				points[3].X = points[0].X + width;
				points[0].Y = center.Y - lift / 2f;
				points[1].Y = points[0].Y + lift;
				points[2].Y = points[1].Y;
				points[3].Y = points[0].Y;
				endpoints[0] = points[1];
				endpoints[1] = points[2];
				break;
			case 3:
				points[1].X = center.X - (width + skew) / 2f;
				points[0].X = points[1].X + width;
				points[2].X = points[1].X + skew;
				points[3].X = points[2].X + width;
				points[0].Y = center.Y - lift / 2f;
				points[1].Y = points[0].Y;
				points[2].Y = points[1].Y + lift;
				points[3].Y = points[2].Y;
				endpoints[0] = points[1];
				endpoints[1] = points[2];
				break;
			case 4:
				points[0].X = center.X + (width + skew) / 2f;
				points[1].X = points[0].X - width;
				points[2].X = points[1].X - skew;
				points[3].X = points[2].X + width;
				points[0].Y = center.Y - lift / 2f;
				points[1].Y = points[0].Y;
				points[2].Y = points[1].Y + lift;
				points[3].Y = points[2].Y;
				endpoints[0] = points[0];
				endpoints[1] = points[3];
				break;
			case 5:
				points[0].X = center.X + (width + skew) / 2f;
				points[1].X = points[0].X - skew;
				points[2].X = points[1].X - width;
				points[3].X = points[0].X - width;
				points[0].Y = center.Y + lift / 2f;
				points[1].Y = points[0].Y - lift;
				points[2].Y = points[1].Y;
				points[3].Y = points[0].Y;
				endpoints[0] = points[0];
				endpoints[1] = points[3];
				break;
			case 6:
				points[1].X = center.X + (width + skew) / 2f;
				points[0].X = points[1].X - skew;
				points[2].X = points[1].X - width;
				points[3].X = points[0].X - width;
				points[0].Y = center.Y + lift / 2f;
				points[1].Y = points[0].Y - lift;
				points[2].Y = points[1].Y;
				points[3].Y = points[0].Y;
				endpoints[0] = points[0];
				endpoints[1] = points[3];
				break;
			case 7:
				points[1].X = center.X + (width + skew) / 2f;
				points[0].X = points[1].X - width;
				points[2].X = points[1].X - skew;
				points[3].X = points[2].X - width;
				points[0].Y = center.Y + lift / 2f;
				points[1].Y = points[0].Y;
				points[2].Y = points[1].Y - lift;
				points[3].Y = points[2].Y;
				endpoints[0] = points[0];
				endpoints[1] = points[3];
				break;
			default:
				break;
		}
		return endpoints;
	}

	/// <summary>
	/// Builds the same floor quad and returns one corner chosen per octant; octants 0 and 8 return
	/// the front-left point. Octants outside 0..8 return PointF.Empty.
	/// </summary>
	internal static PointF GetRotatedAnchor( ChartModel chart )
	{
		PointF center = new PointF(chart.GetPlotBox().GetCenterX() ,chart.GetPlotBox().GetBottom());
		int angle = chart.GetRotation() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		int octant = chart.GetRotation() / 45;
		float width;
		float depth;
		switch (octant)
		{
			case 0:
			case 3:
			case 4:
			case 7:
			case 8:
				width = chart.GetPlotBox().GetWidth();
				depth = chart.GetPlotBox().GetDepth();
				break;
			default:
				width = chart.GetPlotBox().GetDepth();
				depth = chart.GetPlotBox().GetWidth();
				break;
		}
		float skew = depth * (float) Math.Sin(angle * Math.PI / 180d);
		float lift = depth * (float) Math.Sin(chart.GetElevation() * Math.PI / 180d);
		PointF[] points = new PointF[4];
		PointF anchor = PointF.Empty;
		switch (octant)
		{
			case 0:
			case 8:
				points[0].X = center.X - (width + skew) / 2f;
				points[1].X = points[0].X + width;
				points[2].X = points[1].X + skew;
				points[3].X = points[0].X + skew;
				points[0].Y = center.Y + lift / 2f;
				points[1].Y = points[0].Y;
				points[2].Y = points[1].Y - lift;
				points[3].Y = points[2].Y;
				anchor = points[0];
				break;
			case 1:
				points[0].X = center.X - (width + skew) / 2f;
				points[1].X = points[0].X + skew;
				points[2].X = points[1].X + width;
				points[3].X = points[0].X + width;
				points[0].Y = center.Y - lift / 2f;
				points[1].Y = points[0].Y + lift;
				points[2].Y = points[1].Y;
				points[3].Y = points[0].Y;
				anchor = points[2];
				break;
			case 2:
				points[1].X = center.X - (width + skew) / 2f;
				points[0].X = points[1].X + skew;
				points[2].X = points[1].X + width;
				points[3].X = points[0].X + width;
				points[0].Y = center.Y - lift / 2f;
				points[1].Y = points[0].Y + lift;
				points[2].Y = points[1].Y;
				points[3].Y = points[0].Y;
				anchor = points[1];
				break;
			case 3:
				points[1].X = center.X - (width + skew) / 2f;
				points[0].X = points[1].X + width;
				points[2].X = points[1].X + skew;
				points[3].X = points[2].X + width;
				points[0].Y = center.Y - lift / 2f;
				points[1].Y = points[0].Y;
				points[2].Y = points[1].Y + lift;
				points[3].Y = points[2].Y;
				anchor = points[3];
				break;
			case 4:
				points[0].X = center.X + (width + skew) / 2f;
				points[1].X = points[0].X - width;
				points[2].X = points[1].X - skew;
				points[3].X = points[2].X + width;
				points[0].Y = center.Y - lift / 2f;
				points[1].Y = points[0].Y;
				points[2].Y = points[1].Y + lift;
				points[3].Y = points[2].Y;
				anchor = points[2];
				break;
			case 5:
				points[0].X = center.X + (width + skew) / 2f;
				points[1].X = points[0].X - skew;
				points[2].X = points[1].X - width;
				points[3].X = points[0].X - width;
				points[0].Y = center.Y + lift / 2f;
				points[1].Y = points[0].Y - lift;
				points[2].Y = points[1].Y;
				points[3].Y = points[0].Y;
				anchor = points[0];
				break;
			case 6:
				points[1].X = center.X + (width + skew) / 2f;
				points[0].X = points[1].X - skew;
				points[2].X = points[1].X - width;
				points[3].X = points[0].X - width;
				points[0].Y = center.Y + lift / 2f;
				points[1].Y = points[0].Y - lift;
				points[2].Y = points[1].Y;
				points[3].Y = points[0].Y;
				anchor = points[3];
				break;
			case 7:
				points[1].X = center.X + (width + skew) / 2f;
				points[0].X = points[1].X - width;
				points[2].X = points[1].X - skew;
				points[3].X = points[2].X - width;
				points[0].Y = center.Y + lift / 2f;
				points[1].Y = points[0].Y;
				points[2].Y = points[1].Y - lift;
				points[3].Y = points[2].Y;
				anchor = points[1];
				break;
			default:
				break;
		}
		return anchor;
	}

	/// <summary>
	/// Title drawing is skipped whenever the plot area is hidden.
	/// </summary>
	private static void DrawAxisTitle( ChartModel chart ,RenderContext2 context ,AxisScale axis )
	{
		if (chart.GetPlotArea().IsHidden())
		{
			return;
		}
		axis.GetTitle().Draw();
	}

	/// <summary>
	/// Width a label takes once projected by the folded rotation: width plus height times the sine
	/// of the angle, with the two swapped in octants 1, 2, 5 and 6. A 60 by 20 label at rotation 30
	/// gives 60 + 10 = 70.
	/// </summary>
	private static int GetProjectedWidth( ChartModel chart ,Size size )
	{
		int angle = chart.GetRotation() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		int width;
		int height;
		switch (chart.GetRotation() / 45)
		{
			case 0:
			case 3:
			case 4:
			case 7:
			case 8:
				width = size.Width;
				height = size.Height;
				break;
			default:
				width = size.Height;
				height = size.Width;
				break;
		}
		int rise = (int) (height * Math.Sin(angle * Math.PI / 180d));
		return width + rise;
	}

	/// <summary>
	/// Measures an axis title and cuts its room out of plotRect before the label steps run;
	/// PositionAxisTitle sets the final position later. placeBeside keeps the caller's orientation,
	/// while reversed anchor mode flips only the flag passed to ArrangeItem.
	/// </summary>
	private static void PlaceAxisTitle( RenderContext2 context ,AxisScale axis ,Rectangle area ,ref Rectangle plotRect ,bool horizontal )
	{
		bool placeBeside = horizontal;
		Size titleSize = Size.Empty;
		ChartModel chart = axis.GetChart();
		if (axis.GetAnchorMode() == AnchorMode2.Reversed)
		{
			horizontal = !horizontal;
		}
		// In both branches a title rotation of 89 becomes 90 and one of -1 becomes 0; the key and
		// text-rotation test only selects which of the two checks runs.
		if ((axis.GetKey() == RecordTableEnumerator.Decrypt("" ,14) && axis.GetTextRotation() == RotationAngle.Stacked)
			|| (axis.GetKey() == RecordTableEnumerator.Decrypt("" ,14) && axis.GetTextRotation() == RotationAngle.Horizontal))
		{
			if (axis.GetTitle().GetRotation() == 89)
			{
				ElementLabel label = axis.GetTitle();
				label.SetRotation(label.GetRotation() + 1);
			}
			if (axis.GetTitle().GetRotation() == -1)
			{
				ElementLabel label = axis.GetTitle();
				label.SetRotation(label.GetRotation() + 1);
			}
		}
		else if (axis.GetTitle().GetRotation() == 89 || axis.GetTitle().GetRotation() == -1)
		{
			ElementLabel label = axis.GetTitle();
			label.SetRotation(label.GetRotation() + 1);
		}

		// A side title may take 80% of the rectangle. On the left a shortfall moves the rectangle
		// by the whole title width; on the right the title is placed at the rectangle's right
		// edge, centred vertically, and the width shrinks.
		if (placeBeside)
		{
			SizeF titleArea = new SizeF(plotRect.Width * 0.8f ,plotRect.Height * 0.8f);
			titleSize = axis.GetTitle().Measure(titleArea);
			axis.GetTitle().GetFrame().Bounds.Size = titleSize;
			PointF anchor = GetRotatedAnchor(chart);
			if (anchor.X < chart.GetPlotBox().GetCenterX())
			{
				int leftRoom = (int) (anchor.X - area.X);
				if (leftRoom < titleSize.Width)
				{
					plotRect.X += titleSize.Width;
					plotRect.Width -= titleSize.Width;
				}
			}
			else
			{
				int rightRoom = (int) (plotRect.Right - anchor.X);
				if (rightRoom < titleSize.Width)
				{
					axis.GetTitle().GetFrame().Bounds.X = plotRect.Right - titleSize.Width;
					axis.GetTitle().GetFrame().Bounds.Y = plotRect.Y + (plotRect.Height - titleSize.Height) / 2;
					plotRect.Width -= titleSize.Width;
				}
			}
			LayoutHelper.ArrangeItem(chart ,plotRect ,horizontal);
			return;
		}

		PointF[] corners = GetRotatedCorners(chart);
		// At zero elevation the title sits just above the rectangle's bottom, and the height loses
		// any shortage of room under corners[0]. Bottom 400, corner 390 and a 14-high title give
		// room 10 against 17, so the height loses 7.
		if (chart.GetElevation() == 0)
		{
			SizeF titleArea = new SizeF(plotRect.Width * 0.8f ,plotRect.Height * 0.7f);
			titleSize = axis.GetTitle().Measure(titleArea);
			axis.GetTitle().GetFrame().Bounds.Size = titleSize;
			axis.GetTitle().GetFrame().Bounds.Y = plotRect.Bottom - titleSize.Height - Spacing;
			int room = plotRect.Bottom - (int) corners[0].Y;
			if (room < titleSize.Height + Spacing)
			{
				plotRect.Height -= titleSize.Height + Spacing - room;
			}
		}
		else if (chart.GetElevation() > 0)
		{
			// A slanted front edge limits the title to 30% of the rectangle and checks room left
			// of the midpoint in octants 1 and 5 or right of it in 2 and 6, then room below the
			// midpoint.
			if (corners[0].Y != corners[1].Y)
			{
				SizeF titleArea = new SizeF(plotRect.Width * 0.3f ,plotRect.Height * 0.3f);
				titleSize = axis.GetTitle().Measure(titleArea);
				axis.GetTitle().GetFrame().Bounds.Size = titleSize;
				switch (chart.GetRotation() / 45)
				{
					case 1:
					case 5:
						if ((int) Math.Abs(corners[0].X + corners[1].X) / 2 - plotRect.X < titleSize.Width)
						{
							int shortfall = titleSize.Width - ((int) Math.Abs(corners[0].X + corners[1].X) / 2 - plotRect.X);
							plotRect.X += shortfall;
							plotRect.Width -= shortfall;
						}
						break;
					case 2:
					case 6:
						if (plotRect.Right - (int) Math.Abs(corners[0].X + corners[1].X) / 2 < titleSize.Width)
						{
							int shortfall = titleSize.Width - (plotRect.Right - (int) Math.Abs(corners[0].X + corners[1].X) / 2);
							plotRect.Width -= shortfall;
						}
						break;
				}
				if (plotRect.Bottom - (int) Math.Abs(corners[0].Y + corners[1].Y) / 2 < titleSize.Height)
				{
					plotRect.Height -= titleSize.Height + Spacing - (plotRect.Bottom - (int) Math.Abs(corners[0].Y + corners[1].Y) / 2);
				}
			}
			else
			{
				SizeF titleArea = new SizeF(plotRect.Width * 0.8f ,plotRect.Height * 0.7f);
				titleSize = axis.GetTitle().Measure(titleArea);
				axis.GetTitle().GetFrame().Bounds.Size = titleSize;
				// On a level edge at positive elevation the title's Y is based on the saved area's
				// bottom, less 12 for four paddings, not on the current rectangle.
				axis.GetTitle().GetFrame().Bounds.Y = area.Bottom - titleSize.Height - Spacing * 4;
				int room = plotRect.Bottom - (int) corners[0].Y;
				if (room < titleSize.Height + Spacing)
				{
					plotRect.Height -= titleSize.Height + Spacing - room;
				}
			}
		}
		LayoutHelper.ArrangeItem(chart ,plotRect ,horizontal);
	}

	/// <summary>
	/// Reserves room for the series axis title along the rotated side edge. At zero elevation space
	/// is reserved and then the title text is cleared, as it is at any negative elevation, so only
	/// positive elevations keep a series title.
	/// </summary>
	private static void PlaceSeriesAxisTitle( RenderContext2 context ,AxisScale axis ,ref Rectangle plotRect )
	{
		if (ShapeGeometry2.IsEmptyRect(plotRect))
		{
			return;
		}
		Size titleSize = Size.Empty;
		ChartModel chart = axis.GetChart();
		PointF[] edge = GetRotatedEndpoints(chart);
		if (chart.GetElevation() == 0)
		{
			SizeF titleArea = new SizeF(plotRect.Width * 0.8f ,plotRect.Height * 0.7f);
			titleSize = axis.GetTitle().Measure(titleArea);
			axis.GetTitle().GetFrame().Bounds.Size = titleSize;
			axis.GetTitle().GetFrame().Bounds.Y = plotRect.Bottom - titleSize.Height - Spacing;
			if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
			{
				int room = plotRect.Bottom - (int) edge[0].Y;
				if (room < titleSize.Height + Spacing)
				{
					plotRect.Height -= titleSize.Height + Spacing - room;
				}
			}
			else
			{
				int room = plotRect.Bottom - (int) edge[0].Y;
				if (room < titleSize.Height + Spacing)
				{
					plotRect.Height += titleSize.Height + Spacing - room;
				}
			}
		}
		if (chart.GetElevation() <= 0)
		{
			axis.GetTitle().SetText("");
			return;
		}

		// At positive elevation a slanted side edge needs room right of its midpoint in octants 0,
		// 4 and 8 or left of it in 3 and 7, plus room below; a level edge only needs room below.
		if (edge[0].Y != edge[1].Y)
		{
			SizeF titleArea = new SizeF(plotRect.Width * 0.3f ,plotRect.Height * 0.3f);
			titleSize = axis.GetTitle().Measure(titleArea);
			axis.GetTitle().GetFrame().Bounds.Size = titleSize;
			switch (chart.GetRotation() / 45)
			{
				case 0:
				case 4:
				case 8:
					if (plotRect.Right - (int) Math.Abs(edge[0].X + edge[1].X) / 2 < titleSize.Width)
					{
						int shortfall = titleSize.Width - (plotRect.Right - (int) Math.Abs(edge[0].X + edge[1].X) / 2);
						if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
						{
							plotRect.Width -= shortfall;
						}
						else
						{
							plotRect.Width += shortfall;
						}
					}
					break;
				case 3:
				case 7:
					if ((int) Math.Abs(edge[0].X + edge[1].X) / 2 - plotRect.X < titleSize.Width)
					{
						int shortfall = titleSize.Width - ((int) Math.Abs(edge[0].X + edge[1].X) / 2 - plotRect.X);
						if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
						{
							plotRect.X += shortfall;
							plotRect.Width -= shortfall;
						}
						else
						{
							plotRect.X -= shortfall;
							plotRect.Width += shortfall;
						}
					}
					break;
			}
			if (plotRect.Bottom - (int) Math.Abs(edge[0].Y + edge[1].Y) / 2 < titleSize.Height)
			{
				if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
				{
					plotRect.Height -= titleSize.Height + Spacing - (plotRect.Bottom - (int) Math.Abs(edge[0].Y + edge[1].Y) / 2);
				}
				else
				{
					plotRect.Height += titleSize.Height + Spacing - (plotRect.Bottom - (int) Math.Abs(edge[0].Y + edge[1].Y) / 2);
				}
			}
		}
		else
		{
			SizeF titleArea = new SizeF(plotRect.Width * 0.8f ,plotRect.Height * 0.7f);
			titleSize = axis.GetTitle().Measure(titleArea);
			axis.GetTitle().GetFrame().Bounds.Size = titleSize;
			axis.GetTitle().GetFrame().Bounds.Y = plotRect.Bottom - titleSize.Height - Spacing;
			if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
			{
				int room = plotRect.Bottom - (int) edge[0].Y;
				if (room < titleSize.Height + Spacing)
				{
					plotRect.Height -= titleSize.Height + Spacing - room;
				}
			}
			else
			{
				int room = plotRect.Bottom - (int) edge[0].Y;
				if (room < titleSize.Height + Spacing)
				{
					plotRect.Height += titleSize.Height + Spacing - room;
				}
			}
		}
		// As in the main method, the plot box is re-arranged only for automatic or outer layouts,
		// and always with the horizontal flag false.
		if (chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerPlotLayout())
		{
			LayoutHelper.ArrangeItem(chart ,plotRect ,false);
		}
	}

	/// <summary>
	/// Sets the final title position from the finished rectangle and label sizes. Reversed anchor
	/// mode uses the value label size and flips the side choice; otherwise the category size is
	/// used, widened by labelExtra when labels are shown.
	/// </summary>
	private static void PositionAxisTitle( AxisScale axis ,Rectangle plotRect ,bool horizontal ,Size valueLabelSize ,Size categoryLabelSize ,int labelExtra )
	{
		bool placeBeside = horizontal;
		Size labelSize = Size.Empty;
		ChartModel chart = axis.GetChart();
		if (axis.GetAnchorMode() == AnchorMode2.Reversed)
		{
			labelSize = valueLabelSize;
			placeBeside = !horizontal;
		}
		else
		{
			labelSize = categoryLabelSize;
			if (axis.GetLabelPosition() != ValueKind8.None)
			{
				labelSize.Width += labelExtra;
			}
		}

		// A side title on the left sits left of the anchor by its width, plus the label width when
		// labels show, and is centred on the plot box height. On the right it is moved only when
		// it fits, otherwise it keeps the position from PlaceAxisTitle.
		if (placeBeside)
		{
			Size titleSize = axis.GetTitle().GetFrame().Bounds.Size;
			PointF anchor = GetRotatedAnchor(chart);
			if (anchor.X < chart.GetPlotBox().GetCenterX())
			{
				axis.GetTitle().GetFrame().Bounds.X = axis.GetLabelPosition() == ValueKind8.None ? (int) (anchor.X - titleSize.Width) : (int) (anchor.X - labelSize.Width - titleSize.Width);
				axis.GetTitle().GetFrame().Bounds.Y = (int) (anchor.Y - chart.GetPlotBox().GetHeight() / 2f - titleSize.Height / 2);
				return;
			}
			int rightRoom = (int) (plotRect.Right - anchor.X);
			if (rightRoom < titleSize.Width)
			{
				return;
			}
			axis.GetTitle().GetFrame().Bounds.X = axis.GetLabelPosition() == ValueKind8.None ? (int) anchor.X : (int) (anchor.X + labelSize.Width);
			axis.GetTitle().GetFrame().Bounds.Y = (int) (anchor.Y - chart.GetPlotBox().GetHeight() / 2f - titleSize.Height / 2);
			return;
		}

		PointF[] corners = GetRotatedCorners(chart);
		// A level front edge centres the title horizontally, except at negative elevation, where
		// it is left as placed.
		if (corners[0].Y == corners[1].Y)
		{
			if (chart.GetElevation() < 0)
			{
				return;
			}
			axis.GetTitle().GetFrame().Bounds.X = (int) ((corners[0].X + corners[1].X) / 2f - axis.GetTitle().GetFrame().Bounds.Width / 2);
			return;
		}
		// On a slanted edge the rotation range picks the side. Rotations 45..89 and 225..269 put
		// the title left of the midpoint by its width plus the projected label width; all others
		// put it right by the projected width.
		if (chart.GetRotation() >= 45 && chart.GetRotation() < 90)
		{
			axis.GetTitle().GetFrame().Bounds.X = (int) (Math.Abs(corners[0].X + corners[1].X) / 2f - axis.GetTitle().GetFrame().Bounds.Width - GetProjectedWidth(chart ,labelSize));
		}
		else if (chart.GetRotation() < 225 || chart.GetRotation() >= 270)
		{
			axis.GetTitle().GetFrame().Bounds.X = (int) (Math.Abs(corners[0].X + corners[1].X) / 2f + GetProjectedWidth(chart ,labelSize));
		}
		else
		{
			axis.GetTitle().GetFrame().Bounds.X = (int) (Math.Abs(corners[0].X + corners[1].X) / 2f - axis.GetTitle().GetFrame().Bounds.Width - GetProjectedWidth(chart ,labelSize));
		}
		axis.GetTitle().GetFrame().Bounds.Y = (int) (Math.Abs(corners[0].Y + corners[1].Y) / 2f);
	}

	/// <summary>
	/// Adds one label per series, in list order, to the series axis labels, and sets the axis range
	/// to 0..series count with its centre at half; 4 series give maximum 4 and centre 2. The major
	/// unit comes from the axis tick count.
	/// </summary>
	private static void FillSeriesAxisLabels( ChartModel chart )
	{
		AxisScale seriesAxis = chart.GetSeriesAxis();
		ArrayList labels = chart.GetSeriesAxis().Labels;
		IList seriesList = chart.GetSeriesCollection().GetSeriesList();
		for (int index = 0; index < seriesList.Count; index++)
		{
			DataSeries series = (DataSeries) seriesList[index];
			labels.Add(series.GetName());
		}
		seriesAxis.SetMinimum(0d);
		seriesAxis.SetMaximum((double) seriesList.Count);
		seriesAxis.SetMajorUnit((double) seriesAxis.GetTickCount());
		seriesAxis.SetCenter(seriesAxis.GetMaximum() / 2d);
	}

	/// <summary>
	/// Stacked 3D area charts get a gap depth of 20, set before the log-scale and label steps.
	/// </summary>
	private static void AdjustStackedDepth( ChartModel chart )
	{
		if (chart.GetChartType() == TokenKind.Area3DStacked || chart.GetChartType() == TokenKind.Area3DStacked100)
		{
			chart.SetGapDepth(20);
		}
	}
}
