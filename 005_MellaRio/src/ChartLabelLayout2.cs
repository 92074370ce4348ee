/*
 * Lays out and then draws a 3D chart plot area. RenderChart always runs LayoutChart first, so each
 * draw starts from a fresh layout. LayoutChart checks and normalizes the series and then fixes the
 * plot rectangle. It takes off the outer margin, then makes room for the chart title, legend, axis
 * titles and the data table. After that it shrinks the rectangle again for each axis's labels,
 * calling LayoutHelper2.ArrangeElement after each change so later measurements see the new
 * geometry. The helpers GetBoxCorners, GetLabelCorners, GetLabelEdgePoints and GetLabelAnchor
 * project the area's box corners for the current rotation octant, and most spacing decisions are
 * measured against those points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;

/// <summary>
/// Holds no instance state: every member is static, and the rectangles and sizes pass between steps
/// through ref parameters and the PlotArea2 object graph.
/// </summary>
internal struct ChartLabelLayout2
{
	/// <summary>
	/// Full extent of the relative coordinate space. It caps offset plus size for aleh() and scales
	/// alek() label offsets into pixels.
	/// </summary>
	private const int RelativeScale = 4000;

	/// <summary>
	/// Pixels removed from each side of the area bounds before anything else is placed. For
	/// example, bounds of 400x300 at (0,0) give a plot of (10,10,380,280).
	/// </summary>
	private static int OuterMargin = 10;

	/// <summary>
	/// Vertical gap left between the chart title and the plot rectangle below it.
	/// </summary>
	private static int TitleSpacing = 8;

	/// <summary>
	/// Inset in pixels used between the plot and its labels, titles and table.
	/// </summary>
	private static int Padding = 3;

	/// <summary>
	/// Steps must run in this order, because each one reads the plot rectangle, and often the
	/// arrangement, that the previous one left. The rectangle starts as the bounds minus the
	/// margin, loses title, legend and axis-title space, and is then reconciled with aleh(). After
	/// that it is trimmed in turn for the alek(), alei() and __n3fdba35f04dc8c462986c992() labels
	/// and the table, and finally the titles and table are positioned against the result.
	/// </summary>
	internal static void LayoutChart(PlotArea2 area)
	{
		RenderContext context = area.__n5feceb66ffc86f38d952786c();
		SeriesCollection2 seriesList = area.aleg();
		// An area with no series, or whose series have no columns, is left entirely unlaid-out;
		// RenderChart repeats the same two checks.
		if (area.aleg().Count == 0)
		{
			return;
		}
		if (LayoutEngine.MaxColumnCount(area.aleg().ovz()) == 0)
		{
			return;
		}
		if (area.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c().Count > 0)
		{
			area.aleg().ovm = true;
		}
		if (area.__n4523540f1504cd17100c4835().__n6b86b273ff34fce19d6b804e().Count > 0)
		{
			area.aleg().ovn = true;
		}
		// Each of the two lists is first run through SplitByLevel and written back, then run
		// through CollectLeaves and written back, so CollectLeaves always sees the split result.
		area.aleg().ovs(LayoutEngine.SplitByLevel(area.aleg().__n5feceb66ffc86f38d952786c()));
		area.aleg().ovu(LayoutEngine.SplitByLevel(area.aleg().__n6b86b273ff34fce19d6b804e()));
		area.aleg().ovs(LayoutEngine.CollectLeaves(area.aleg().__n5feceb66ffc86f38d952786c()));
		area.aleg().ovu(LayoutEngine.CollectLeaves(area.aleg().__n6b86b273ff34fce19d6b804e()));
		// Any non-empty message from WriteSheetRows stops layout with an ArgumentException before
		// any geometry is computed.
		string error = LayoutEngine.WriteSheetRows(area);
		if (error != "")
		{
			throw new ArgumentException(error);
		}
		NormalizePieSettings(area);
		LayoutEngine.ApplyCellLayouts(area);
		ApplyDefaultGap(area);
		MathHelper.aevm(area.__n3fdba35f04dc8c462986c992(), area.alei(), area.aleg(), area.aleg().ovs(0));
		bool isSpecial = LayoutEngine.IsSpecialKind(area.__n6b51d431df5d7f141cbececc());
		bool oversized = LayoutHelper2.IsOversized(area);
		Series2 firstSeries = (Series2)area.aleg().owa()[0];
		// For the kinds IsSpecialKind accepts, the two rotation values are held to 0..44: an
		// out-of-range value is replaced by the nearest bound through its setter. Since the octant
		// is that value divided by 45, special kinds always get octant 0.
		if (isSpecial)
		{
			if (area.__n6208ef0f7750c111548cf90b() < 0)
			{
				area.__n19581e27de7ced00ff1ce50b(0);
			}
			if (area.__n6208ef0f7750c111548cf90b() > 44)
			{
				area.__n19581e27de7ced00ff1ce50b(44);
			}
			if (area.__nc2356069e9d1e79ca9243781() < 0)
			{
				area.__ne7f6c011776e8db7cd330b54(0);
			}
			if (area.__nc2356069e9d1e79ca9243781() > 44)
			{
				area.__ne7f6c011776e8db7cd330b54(44);
			}
		}
		// Only oversized areas keep the alek() title and flag; the FillSeriesAxisLabels and
		// PlaceDepthAxisTitle steps below also run only when oversized.
		if (!oversized)
		{
			area.alek().aruo().__n5feceb66ffc86f38d952786c("");
			area.alek().__n4e07408562bedb8b60ce05c1(false);
		}

		Rectangle bounds = area.__n7902699be42c8a8e46fbbb45();
		Rectangle plot = new Rectangle(OuterMargin + bounds.X, OuterMargin + bounds.Y, bounds.Width - OuterMargin * 2, bounds.Height - OuterMargin * 2);
		// The title may use at most 80% of the plot in each direction and is centred horizontally
		// on the full bounds. For example, a 20-pixel-high title moves a plot at Y 10 to Y 38 and
		// shortens it by 28.
		if (area.alel().__n5feceb66ffc86f38d952786c())
		{
			SizeF titleLimit = new SizeF(plot.Width * 0.8f, plot.Height * 0.8f);
			Size titleSize = area.alel().__n5feceb66ffc86f38d952786c(titleLimit);
			area.alel().alaw().hjm.X = (area.__n7902699be42c8a8e46fbbb45().Width - titleSize.Width) / 2;
			area.alel().alaw().hjm.Y = OuterMargin;
			area.alel().alaw().hjm.Size = titleSize;
			plot.Y += titleSize.Height + TitleSpacing;
			plot.Height -= titleSize.Height + TitleSpacing;
		}

		bool sequential = LayoutHelper.IsSequentialData(area);
		area.alef().rxh = sequential;
		LayoutEngine.PaintGradientCells(area);
		// Pie kinds, and data that IsSequentialData accepts, get legend entries built from the
		// first series. Other kinds build rows and an axis label instead. RenderChart picks its
		// drawing routine using the same test, reading rxh back.
		if (area.__nc6f3ac57944a531490cd3990())
		{
			if (area.__n6b51d431df5d7f141cbececc() == TokenKind.Pie3DExploded || area.__n6b51d431df5d7f141cbececc() == TokenKind.Pie3D || sequential)
			{
				Series2 legendSeries = (Series2)area.aleg().owa()[0];
				LayoutHelper.PlaceLegend(context, area.alef(), legendSeries, ref plot);
			}
			else
			{
				LayoutEngine.BuildRows(area);
				LayoutHelper.PlaceAxisLabel(context, area.alef(), ref plot);
			}
		}
		LayoutHelper2.ArrangeElement(area, plot, isSpecial);
		// This snapshot of the plot, taken before any axis title is placed, is what PlaceAxisTitle
		// measures the remaining room against.
		Rectangle available = plot;
		if (area.__n3fdba35f04dc8c462986c992().aruo().__n5feceb66ffc86f38d952786c() && area.__n3fdba35f04dc8c462986c992().__n19581e27de7ced00ff1ce50b())
		{
			PlaceAxisTitle(context, area.__n3fdba35f04dc8c462986c992(), available, ref plot, isSpecial);
		}
		if (area.alei().aruo().__n5feceb66ffc86f38d952786c() && area.alei().__n19581e27de7ced00ff1ce50b())
		{
			PlaceAxisTitle(context, area.alei(), available, ref plot, isSpecial);
		}
		PieLabelLayout.InsetByMargin(area, ref plot, firstSeries);
		area.aleh().hjm = plot;
		// When aleh().__n4fc82b26aecb47d2868c4efb() is false, the computed plot is replaced by the
		// rectangle aleh() reports. Before that, offsets are capped so offset plus size stays
		// within 4000; for example, 3000 plus 1500 reduces the offset to 2500. The result is then
		// clipped to the area's right and bottom limits.
		if (!area.aleh().__n4fc82b26aecb47d2868c4efb())
		{
			if (area.aleh().__n4b227777d4dd1fc61c6f884f() + area.aleh().__ne7f6c011776e8db7cd330b54() > RelativeScale)
			{
				area.aleh().hka(RelativeScale - area.aleh().__ne7f6c011776e8db7cd330b54());
			}
			if (area.aleh().__n5f9c4ab08cac7457e9111a30() + area.aleh().__n7902699be42c8a8e46fbbb45() > RelativeScale)
			{
				area.aleh().__n6b86b273ff34fce19d6b804e(RelativeScale - area.aleh().__n7902699be42c8a8e46fbbb45());
			}
			plot.X = area.aleh().__nef2d127de37b942baad06145();
			plot.Y = area.aleh().hkh();
			plot.Width = area.aleh().hkf();
			plot.Height = area.aleh().hkg();
			if (plot.Right > area.__nd4735e3a265e16eee03f5971())
			{
				plot.Width = area.__nd4735e3a265e16eee03f5971() - plot.X;
			}
			if (plot.Bottom > area.__n4e07408562bedb8b60ce05c1())
			{
				plot.Height = area.__n4e07408562bedb8b60ce05c1() - plot.Y;
			}
		}
		// The reconciled rectangle is stored again so aleh() and the local plot agree before tick
		// layout. The swap near the end relies on this stored value.
		area.aleh().hjm = plot;

		double rangeEnd;
		double rangeStart;
		// GetExtent returns the end before the start, and ComputeTickLayout takes them as start
		// then end. The four option values are saved before tick layout so the row-height check
		// near the end can restore them and run it again.
		bool hasExtent = LayoutEngine.GetExtent(seriesList.ovz(), out rangeEnd, out rangeStart, area.alei());
		bool savedOption1 = area.alei().__n35135aaa6cc23891b40cb3f3();
		bool savedOption2 = area.alei().__n624b60c58c9d8bfb6ff1886c();
		bool savedOption3 = area.alei().__n59e19706d51d39f66711c265();
		bool savedOption4 = area.alei().__n670671cd97404156226e5079();
		LayoutEngine.ComputeTickLayout(context, area.alei(), rangeStart, rangeEnd, hasExtent, area.alei().artn, area.__n6b51d431df5d7f141cbececc(), plot, isSpecial, seriesList.ovs(0));
		LayoutEngine.FillRecordRows(context, area.__n3fdba35f04dc8c462986c992(), area.__n3fdba35f04dc8c462986c992().artn, plot, area.__n6b51d431df5d7f141cbececc(), seriesList, isSpecial);
		if (oversized)
		{
			FillSeriesAxisLabels(area);
		}
		// When aevq(plot) is false, the plot is inset by Padding on every side, for example 380
		// wide becomes 374, and rearranged before the labels are measured.
		if (!MathHelper.aevq(plot))
		{
			plot.X += Padding;
			plot.Y += Padding;
			plot.Width -= 2 * Padding;
			plot.Height -= 2 * Padding;
			LayoutHelper2.ArrangeElement(area, plot, isSpecial);
		}
		LabelLayout.UpdateSelectionState(area);
		if (oversized && area.alek().aruo().__n5feceb66ffc86f38d952786c() && area.alek().__n19581e27de7ced00ff1ce50b())
		{
			PlaceDepthAxisTitle(context, area.alek(), ref plot);
		}

		// Octant of the rotation value in 45-degree steps, so 0..359 gives 0..7 and 360 gives 8.
		// For example, 100 gives octant 2. The switches below pair octants that face the same way.
		int octant = area.__nc2356069e9d1e79ca9243781() / 45;
		// Table layout: the header size and the rows height at the current plot width are stored
		// on alee(), and their sum becomes the table height. When __n6208ef0f7750c111548cf90b() is
		// positive for a non-special kind in octants 0, 3, 4, 7 or 8, the plot gives up height and
		// header width, and the __n3fdba35f04dc8c462986c992() labels are hidden. Every other case
		// puts the table under the plot through PlaceTableBelow.
		if (!MathHelper.aevq(plot) && area.__ne29c9c180c6279b0b02abd6a())
		{
			LayoutEngine.BuildLinks(area);
			Size headerSize = GridPainter.MeasureHeader(context, area.alee());
			area.alee().ayhz(headerSize);
			int rowsHeight = GridPainter.RenderTableHeight(context, area.alee(), plot);
			area.alee().__n6b86b273ff34fce19d6b804e(rowsHeight);
			int tableHeight = headerSize.Height + rowsHeight;
			area.alee().ayht.Height = tableHeight;
			// Where AppliesLayout is false, these steps, like the later label steps, grow the plot
			// by the same amount instead of shrinking it.
			if (area.__n6208ef0f7750c111548cf90b() > 0 && !isSpecial)
			{
				switch (octant)
				{
				case 0:
				case 3:
				case 4:
				case 7:
				case 8:
					if (AppliesLayout(area))
					{
						plot.Height -= tableHeight + Padding;
						plot.X += headerSize.Width;
						plot.Width -= headerSize.Width;
					}
					else
					{
						plot.Height += tableHeight + Padding;
						plot.X -= headerSize.Width;
						plot.Width += headerSize.Width;
					}
					HideSeriesAxisLabels(area.__n3fdba35f04dc8c462986c992());
					break;
				case 1:
				case 2:
				case 5:
				case 6:
					PlaceTableBelow(area, ref plot, headerSize, tableHeight);
					break;
				}
			}
			else
			{
				PlaceTableBelow(area, ref plot, headerSize, tableHeight);
			}
			if (AppliesLayout(area))
			{
				LayoutHelper2.ArrangeElement(area, plot, isSpecial);
			}
		}

		int pointCount = area.aleg().ovx();
		Size depthLabelSize = LabelLayout.MeasureGrid(context, area.alek(), area.alek().artn, plot);
		// Label offset converted from the relative scale into pixels of the area height. For
		// example, 200 × 300 / 4000 gives 15.
		int depthOffset = area.alek().arun().__n4b227777d4dd1fc61c6f884f() * area.__n7902699be42c8a8e46fbbb45().Height / RelativeScale;
		// Makes room for the alek() labels only when the plot is usable, the axis mode is not None
		// and the axis flag is set. Special kinds need horizontal room left of the anchor; other
		// kinds check the projected edge.
		if (!MathHelper.aevq(plot) && area.alek().__n6f4b6612125fb3a0daecd279() != LayoutMode2.None && area.alek().__n19581e27de7ced00ff1ce50b())
		{
			Size depthTitleSize = area.alek().aruo().alaw().hjm.Size;
			if (isSpecial)
			{
				PointF anchor = GetLabelAnchor(area);
				int needed = depthLabelSize.Width + depthOffset;
				int room = (int)(anchor.X - plot.X);
				if (room < needed)
				{
					if (AppliesLayout(area))
					{
						plot.X += needed;
						plot.Width -= needed;
					}
					else
					{
						plot.X -= needed;
						plot.Width += needed;
					}
				}
			}
			else
			{
				// GDI Y grows downward, so lowerIndex picks the edge point lower on screen. The
				// step is the vertical span shared out per point.
				PointF[] edge = GetLabelEdgePoints(area);
				int lowerIndex = 0;
				if (edge[0].Y < edge[1].Y)
				{
					lowerIndex = 1;
				}
				// pointCount comes from ovx() and divides the edge's vertical span.
				float step = (float)Math.Abs((edge[1].Y - edge[0].Y) / pointCount);
				int neededHeight = depthLabelSize.Height + depthOffset;
				if (area.__n6208ef0f7750c111548cf90b() > 0)
				{
					if (edge[0].Y != edge[1].Y)
					{
						Size labelSize = depthLabelSize;
						labelSize.Width += depthOffset;
						// The required width is the title width plus the label's projected length.
						// The centre uses integer halving after the cast, so X values of 101 and
						// 200 give 150. Octants 0, 4 and 8 need room right of the centre; octants
						// 3 and 7 need room on the left.
						int neededWidth = depthTitleSize.Width + GetRotatedLabelOffset(area, labelSize);
						int center = (int)Math.Abs(edge[0].X + edge[1].X) / 2;
						switch (octant)
						{
						case 0:
						case 4:
						case 8:
							if (plot.Right - center < neededWidth)
							{
								int shortfall = neededWidth - (plot.Right - center);
								if (AppliesLayout(area))
								{
									plot.Width -= shortfall;
								}
								else
								{
									plot.Width += shortfall;
								}
							}
							break;
						case 3:
						case 7:
							if (center - plot.X < neededWidth)
							{
								int shortfall = neededWidth - (center - plot.X);
								if (AppliesLayout(area))
								{
									plot.X += shortfall;
									plot.Width -= shortfall;
								}
								else
								{
									plot.X -= shortfall;
									plot.Width += shortfall;
								}
							}
							break;
						}
						// The drop is one point step scaled by the sine of
						// __n6208ef0f7750c111548cf90b(); it adds to the space left below the lower
						// edge point before the label height is compared.
						float drop = step * (float)Math.Sin(area.__n6208ef0f7750c111548cf90b() * Math.PI / 180d);
						int space = (int)(plot.Bottom - edge[lowerIndex].Y + drop);
						if (space < depthLabelSize.Height)
						{
							if (AppliesLayout(area))
							{
								plot.Height -= depthLabelSize.Height - space;
							}
							else
							{
								plot.Height += depthLabelSize.Height - space;
							}
						}
					}
					else
					{
						// A flat edge needs the label height plus offset between the edge and the
						// bottom, after the title's height is taken off.
						int gap = plot.Bottom - depthTitleSize.Height - (int)edge[0].Y;
						if (gap < neededHeight)
						{
							if (AppliesLayout(area))
							{
								plot.Height -= neededHeight - gap;
							}
							else
							{
								plot.Height += neededHeight - gap;
							}
						}
					}
				}
			}
			if (AppliesLayout(area))
			{
				LayoutHelper2.ArrangeElement(area, plot, false);
			}
		}

		// Same pattern for the alei() axis: ResolveEntries runs first, then special kinds need
		// categorySize.Height below the first corner. Other kinds need width on whichever side of
		// the centre agug() the anchor lies.
		Size categorySize = LabelLayout.MeasureCellSize(context, area.alei(), seriesList.ovs(0), isSpecial);
		if (!MathHelper.aevq(plot) && area.alei().__n6f4b6612125fb3a0daecd279() != LayoutMode2.None && area.alei().__n19581e27de7ced00ff1ce50b())
		{
			LayoutEngine.ResolveEntries(area.alei(), area.__n3fdba35f04dc8c462986c992(), seriesList, area);
			if (isSpecial)
			{
				PointF[] corners = GetLabelCorners(area);
				int needed = categorySize.Height;
				int room = plot.Bottom - (int)corners[0].Y;
				if (room < needed)
				{
					if (AppliesLayout(area))
					{
						plot.Height -= needed - room;
					}
					else
					{
						plot.Height += needed - room;
					}
				}
			}
			else
			{
				PointF anchor = GetLabelAnchor(area);
				if (anchor.X < area.alem().agug())
				{
					int room = (int)(anchor.X - plot.X);
					// On the left side, room already excludes the axis title width. When a table
					// is shown, the required width shrinks by the table's ayii() width.
					room -= area.alei().aruo().alaw().hjm.Size.Width;
					int needed = categorySize.Width;
					if (area.__ne29c9c180c6279b0b02abd6a())
					{
						needed -= area.alee().ayii().Width;
					}
					if (room < needed)
					{
						if (AppliesLayout(area))
						{
							plot.X += needed;
							plot.Width -= needed;
						}
						else
						{
							plot.X -= needed;
							plot.Width += needed;
						}
					}
				}
				else
				{
					int room = (int)(plot.Right - anchor.X);
					if (room < categorySize.Width)
					{
						if (AppliesLayout(area))
						{
							plot.Width -= categorySize.Width;
						}
						else
						{
							plot.Width += categorySize.Width;
						}
					}
				}
				// When __n6208ef0f7750c111548cf90b() is negative, half a label height is reserved:
				// at the top only if the anchor is too close, and always off the height. Otherwise
				// only octants 1, 2, 5 and 6 reserve half a height at the bottom.
				if (area.__n6208ef0f7750c111548cf90b() < 0)
				{
					if (anchor.Y - area.alem().aguf() - plot.Y < categorySize.Height / 2)
					{
						if (AppliesLayout(area))
						{
							plot.Y += categorySize.Height / 2;
						}
						else
						{
							plot.Y -= categorySize.Height / 2;
						}
					}
					if (AppliesLayout(area))
					{
						plot.Height -= categorySize.Height / 2;
					}
					else
					{
						plot.Height += categorySize.Height / 2;
					}
				}
				else
				{
					switch (octant)
					{
					case 1:
					case 2:
					case 5:
					case 6:
						if (plot.Bottom - anchor.Y < categorySize.Height / 2)
						{
							if (AppliesLayout(area))
							{
								plot.Height -= categorySize.Height / 2;
							}
							else
							{
								plot.Height += categorySize.Height / 2;
							}
						}
						break;
					}
				}
			}
			if (AppliesLayout(area))
			{
				LayoutHelper2.ArrangeElement(area, plot, isSpecial);
			}
		}

		Size valueLabelSize = LabelLayout.MeasureCell(context, area.__n3fdba35f04dc8c462986c992(), plot, plot, pointCount, isSpecial, seriesList.ovs(0));
		// The three margin parts are rounded to the nearest pixel by adding 0.5 before truncation.
		// Then one more margin is added per ovv() entry, so 5 with two entries becomes 15.
		int valueMargin = (int)(area.__n3fdba35f04dc8c462986c992().arun().abjr() + area.__n3fdba35f04dc8c462986c992().arut() + area.__n3fdba35f04dc8c462986c992().aruu() + 0.5);
		if (area.aleg().ovv() != null)
		{
			valueMargin += valueMargin * area.aleg().ovv().Length;
		}
		// Mirrors the alek() step for the __n3fdba35f04dc8c462986c992() axis, but the octant pairs
		// swap: 1 and 5 need left room, 2 and 6 right room. It also runs when
		// __n6208ef0f7750c111548cf90b() is zero, where the alek() step needs it positive.
		if (!MathHelper.aevq(plot) && area.__n3fdba35f04dc8c462986c992().__n6f4b6612125fb3a0daecd279() != LayoutMode2.None && area.__n3fdba35f04dc8c462986c992().__n19581e27de7ced00ff1ce50b())
		{
			Size valueTitleSize = new Size(0, 0);
			if (area.__n3fdba35f04dc8c462986c992().aruo().__n5feceb66ffc86f38d952786c())
			{
				valueTitleSize = area.__n3fdba35f04dc8c462986c992().aruo().alaw().hjm.Size;
			}
			if (isSpecial)
			{
				PointF anchor = GetLabelAnchor(area);
				int needed = valueLabelSize.Width + valueMargin;
				int room = (int)(anchor.X - plot.X);
				if (room < needed)
				{
					if (AppliesLayout(area))
					{
						plot.X += needed;
						plot.Width -= needed;
					}
					else
					{
						plot.X -= needed;
						plot.Width += needed;
					}
				}
			}
			else
			{
				PointF[] corners = GetLabelCorners(area);
				int lowerIndex = 0;
				if (corners[0].Y < corners[1].Y)
				{
					lowerIndex = 1;
				}
				float step = (float)Math.Abs((corners[1].Y - corners[0].Y) / pointCount);
				int neededHeight = valueLabelSize.Height + valueMargin;
				if (area.__n6208ef0f7750c111548cf90b() >= 0)
				{
					if (corners[0].Y != corners[1].Y)
					{
						Size labelSize = valueLabelSize;
						labelSize.Width += valueMargin;
						int neededWidth = valueTitleSize.Width + GetRotatedLabelOffset(area, labelSize);
						int center = (int)Math.Abs(corners[0].X + corners[1].X) / 2;
						switch (octant)
						{
						case 1:
						case 5:
							if (center - plot.X < neededWidth)
							{
								int shortfall = neededWidth - (center - plot.X);
								if (AppliesLayout(area))
								{
									plot.X += shortfall;
									plot.Width -= shortfall;
								}
								else
								{
									plot.X -= shortfall;
									plot.Width += shortfall;
								}
							}
							break;
						case 2:
						case 6:
							if (plot.Right - center < neededWidth)
							{
								int shortfall = neededWidth - (plot.Right - center);
								if (AppliesLayout(area))
								{
									plot.Width -= shortfall;
								}
								else
								{
									plot.Width += shortfall;
								}
							}
							break;
						}
						float drop = step * (float)Math.Sin(area.__n6208ef0f7750c111548cf90b() * Math.PI / 180d);
						int space = (int)(plot.Bottom - corners[lowerIndex].Y + drop);
						if (space < valueLabelSize.Height)
						{
							if (AppliesLayout(area))
							{
								plot.Height -= valueLabelSize.Height - space;
							}
							else
							{
								plot.Height += valueLabelSize.Height - space;
							}
						}
					}
					else
					{
						int gap = plot.Bottom - valueTitleSize.Height - (int)corners[0].Y;
						if (gap < neededHeight)
						{
							if (AppliesLayout(area))
							{
								plot.Height -= neededHeight - gap;
							}
							else
							{
								plot.Height += neededHeight - gap;
							}
						}
					}
				}
			}
			if (AppliesLayout(area))
			{
				LayoutHelper2.ArrangeElement(area, plot, isSpecial);
			}
		}

		// Rows are measured again at the final plot width. The table grows only if they are now
		// taller than the stored ayij() height, and the plot gives up just that growth, moving the
		// table with ShiftTable where the octant calls for it.
		if (!MathHelper.aevq(plot) && area.__ne29c9c180c6279b0b02abd6a())
		{
			int rowsHeight = GridPainter.RenderTableHeight(context, area.alee(), plot);
			if (rowsHeight > area.alee().ayij())
			{
				int growth = rowsHeight - area.alee().ayij();
				area.alee().__n6b86b273ff34fce19d6b804e(rowsHeight);
				area.alee().ayht.Height += growth;
				if (area.__n6208ef0f7750c111548cf90b() > 0 && !isSpecial)
				{
					switch (octant)
					{
					case 0:
					case 3:
					case 4:
					case 7:
					case 8:
						if (AppliesLayout(area))
						{
							plot.Height -= growth + Padding;
						}
						else
						{
							plot.Height += growth + Padding;
						}
						HideSeriesAxisLabels(area.__n3fdba35f04dc8c462986c992());
						break;
					case 1:
					case 2:
					case 5:
					case 6:
						ShiftTable(area, ref plot, growth);
						break;
					}
				}
				else
				{
					ShiftTable(area, ref plot, growth);
				}
				if (AppliesLayout(area))
				{
					LayoutHelper2.ArrangeElement(area, plot, isSpecial);
				}
			}
		}

		if (area.alei().__n19581e27de7ced00ff1ce50b())
		{
			int rowHeight = LayoutEngine.ComputeRowHeight(context, area.alei(), isSpecial, area.aleg().ovs(0), plot);
			int depth;
			if (isSpecial)
			{
				depth = MathHelper.aevn(area.alem().agud());
			}
			else
			{
				depth = MathHelper.aevn(area.alem().aguf());
			}
			// When option one was set, more than three ticks exist and a row is taller than the
			// projected depth, the ticks are cleared, the four saved values restored, and tick
			// layout rerun. The rerun uses the first series' kind rather than the area's. A zero
			// depth never triggers it.
			if (savedOption1 && area.alei().artn.Count > 3 && rowHeight > depth && depth != 0)
			{
				area.alei().artn.Clear();
				area.alei().__n6b86b273ff34fce19d6b804e(savedOption1);
				area.alei().__n19581e27de7ced00ff1ce50b(savedOption2);
				area.alei().__n7902699be42c8a8e46fbbb45(savedOption3);
				area.alei().__ne7f6c011776e8db7cd330b54(savedOption4);
				LayoutEngine.ComputeTickLayout(context, area.alei(), rangeStart, rangeEnd, hasExtent, area.alei().artn, area.aleg().ovs(0).__n4a44dc15364204a80fe80e90(), plot, isSpecial, area.aleg().ovs(0));
			}
		}

		// For non-pie kinds where AppliesLayout is false, the adjusted rectangle is stored in
		// aleh() and titles are positioned against the rectangle stored earlier.
		if (!AppliesLayout(area) && area.__n6b51d431df5d7f141cbececc() != TokenKind.Pie3D && area.__n6b51d431df5d7f141cbececc() != TokenKind.Pie3DExploded)
		{
			Rectangle measured = plot;
			plot = area.aleh().hjm;
			area.aleh().hjm = measured;
		}

		if (area.__n3fdba35f04dc8c462986c992().aruo().__n5feceb66ffc86f38d952786c() && area.__n3fdba35f04dc8c462986c992().__n19581e27de7ced00ff1ce50b())
		{
			PositionAxisTitle(area.__n3fdba35f04dc8c462986c992(), plot, isSpecial, categorySize, valueLabelSize, valueMargin);
		}
		if (area.alei().aruo().__n5feceb66ffc86f38d952786c() && area.alei().__n19581e27de7ced00ff1ce50b())
		{
			PositionAxisTitle(area.alei(), plot, isSpecial, categorySize, valueLabelSize, valueMargin);
		}
		if (area.alek().aruo().__n5feceb66ffc86f38d952786c() && area.alek().__n19581e27de7ced00ff1ce50b())
		{
			// The alek() title is centred on the projected edge. On a sloped edge it sits right of
			// the centre in octants 0, 4 and 8 and left of it in 3 and 7, offset by the rotated
			// label length. On a flat edge only X is centred, and only when
			// __n6208ef0f7750c111548cf90b() is not negative.
			Size labelSize = depthLabelSize;
			if (area.alek().__n6f4b6612125fb3a0daecd279() != LayoutMode2.None)
			{
				labelSize.Width += depthOffset;
			}
			PointF[] edge = GetLabelEdgePoints(area);
			if (edge[0].Y != edge[1].Y)
			{
				switch (octant)
				{
				case 0:
				case 4:
				case 8:
					area.alek().aruo().alaw().hjm.X = (int)(Math.Abs(edge[0].X + edge[1].X) / 2f + GetRotatedLabelOffset(area, labelSize));
					break;
				case 3:
				case 7:
					area.alek().aruo().alaw().hjm.X = (int)(Math.Abs(edge[0].X + edge[1].X) / 2f - area.alek().aruo().alaw().hjm.Width - GetRotatedLabelOffset(area, labelSize));
					break;
				}
				area.alek().aruo().alaw().hjm.Y = (int)(Math.Abs(edge[0].Y + edge[1].Y) / 2f);
			}
			else if (area.__n6208ef0f7750c111548cf90b() >= 0)
			{
				area.alek().aruo().alaw().hjm.X = (int)((edge[0].X + edge[1].X) / 2f - area.alek().aruo().alaw().hjm.Width / 2);
			}
		}

		// The table is anchored at the label corner with the smaller X and spans the horizontal
		// distance between the first two corners. This runs only for octants 0, 3, 4, 7 and 8 with
		// a positive __n6208ef0f7750c111548cf90b(); otherwise the position from PlaceTableBelow
		// and ShiftTable stands.
		if (area.__ne29c9c180c6279b0b02abd6a() && !isSpecial)
		{
			PointF[] corners = GetLabelCorners(area);
			if (area.__n6208ef0f7750c111548cf90b() > 0)
			{
				switch (octant)
				{
				case 0:
				case 3:
				case 4:
				case 7:
				case 8:
					int index = 1;
					if (corners[0].X < corners[1].X)
					{
						index = 0;
					}
					area.alee().ayht.X = (int)corners[index].X;
					area.alee().ayht.Y = (int)corners[index].Y;
					area.alee().ayht.Width = (int)Math.Abs(corners[1].X - corners[0].X);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Draws in a fixed order: series, axis labels, axis titles, chart title, table, then legend.
	/// The text rendering hint is switched to AntiAlias around the labels and around the legend
	/// when both albw() checks hold, and restored from the value saved on entry.
	/// </summary>
	internal static void RenderChart(PlotArea2 area)
	{
		LayoutChart(area);
		RenderContext context = area.__n5feceb66ffc86f38d952786c();
		TextRenderingHint savedHint = area.__n5feceb66ffc86f38d952786c().__ne629fa6598d732768f7c726b();
		if (area.aleg().Count == 0)
		{
			return;
		}
		if (LayoutEngine.MaxColumnCount(area.aleg().ovz()) == 0)
		{
			return;
		}
		bool isSpecial = LayoutEngine.IsSpecialKind(area.__n6b51d431df5d7f141cbececc());
		// When aleh().hkn() is true, neither series nor axis titles are drawn, but labels, chart
		// title, table and legend still are.
		bool hidden = area.aleh().hkn();
		int pointCount = area.aleg().ovx();
		float barShift = LayoutEngine.InterpolateValue(area.alei(), (int)area.alem().agub(), (int)area.alem().agud(), isSpecial);
		double axisBase = area.alei().__n4b227777d4dd1fc61c6f884f();
		float depthShift = LayoutEngine.InterpolateValue(area.alei(), (int)(area.alem().aguc() - area.alem().aguf()), (int)area.alem().aguf(), isSpecial);
		LayoutEngine.InterpolatePosition(area.__n3fdba35f04dc8c462986c992(), (int)(area.alem().aguc() - area.alem().aguf()), (int)area.alem().aguf(), isSpecial, area.aleg());
		LayoutEngine.InterpolatePosition(area.__n3fdba35f04dc8c462986c992(), (int)area.alem().agub(), (int)area.alem().agud(), isSpecial, area.aleg());
		area.aleh().hkq();
		Rectangle plotBounds = area.aleh().hjl;
		LayoutHelper2.PaintEdges(context, area, isSpecial);
		Series2 firstSeries = (Series2)area.aleg().owa()[0];
		if (!hidden)
		{
			// Each group of chart kinds goes to one painter; the two pie kinds use PieLabelLayout.
			// Kinds not listed here draw no series.
			switch (area.__n6b51d431df5d7f141cbececc())
			{
			case TokenKind.Area3D:
				ItemLayout.aevs(context, area, depthShift, axisBase, pointCount);
				break;
			case TokenKind.Area3DStacked:
				ItemLayout.aevs(context, area, depthShift, axisBase, pointCount, false);
				break;
			case TokenKind.Area3DStacked100:
				ItemLayout.aevs(context, area, depthShift, axisBase, pointCount, true);
				break;
			case TokenKind.Bar3DClustered:
			case TokenKind.Column3DClustered:
			case TokenKind.CylinderClustered:
			case TokenKind.PyramidClustered:
				ChartLayout3.PlaceBarLabels(context, area, barShift, axisBase, pointCount);
				break;
			case TokenKind.Bar3DStacked:
			case TokenKind.Column3DStacked:
			case TokenKind.CylinderStacked:
			case TokenKind.PyramidStacked:
				ChartLayout3.LayoutColumns(context, area, axisBase, pointCount);
				break;
			case TokenKind.Bar3DStacked100:
			case TokenKind.Column3DStacked100:
			case TokenKind.CylinderStacked100:
			case TokenKind.PyramidStacked100:
				ChartLayout3.PlaceItems(context, area, axisBase, pointCount);
				break;
			case TokenKind.Column3D:
			case TokenKind.Cone3D:
			case TokenKind.Cylinder3D:
			case TokenKind.Pyramid3D:
				ArcPainter.apky(context, area, depthShift, axisBase, pointCount);
				break;
			case TokenKind.ConeBarClustered:
			case TokenKind.ConeClustered:
			case TokenKind.CylinderBarClustered:
			case TokenKind.PyramidBarClustered:
				ArcPainter.apla(context, area, depthShift, axisBase, pointCount);
				break;
			case TokenKind.ConeBarStacked:
			case TokenKind.ConeStacked:
			case TokenKind.CylinderBarStacked:
			case TokenKind.PyramidBarStacked:
				ArcPainter.apky(context, area, axisBase, pointCount);
				break;
			case TokenKind.ConeBarStacked100:
			case TokenKind.ConeStacked100:
			case TokenKind.CylinderBarStacked100:
			case TokenKind.PyramidBarStacked100:
				ArcPainter.apkz(context, area, axisBase, pointCount);
				break;
			case TokenKind.Line3D:
				ArcPainter.apkz(context, area, depthShift, axisBase, pointCount);
				break;
			case TokenKind.Pie3D:
			case TokenKind.Pie3DExploded:
				PieLabelLayout.DrawSeries(context, area);
				break;
			}
		}
		if (area.aled().hkb().albw() && area.aleh().hkb().albw())
		{
			area.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
		}
		if (area.alei().__n19581e27de7ced00ff1ce50b())
		{
			if (isSpecial)
			{
				LabelLayout.DrawCell(context, area.alei(), plotBounds);
			}
			else
			{
				LabelLayout.DrawLabels3(context, area.alei());
			}
		}
		if (area.__n3fdba35f04dc8c462986c992().__n19581e27de7ced00ff1ce50b())
		{
			if (isSpecial)
			{
				LabelLayout.DrawRow(context, area.__n3fdba35f04dc8c462986c992(), pointCount, plotBounds);
			}
			else
			{
				LabelLayout.DrawBranch(context, area.__n3fdba35f04dc8c462986c992(), pointCount, plotBounds, isSpecial);
			}
		}
		if (area.alek().__n19581e27de7ced00ff1ce50b())
		{
			LabelLayout.DrawLabels(context, area.alek());
		}
		if (area.aled().hkb().albw() && area.aleh().hkb().albw())
		{
			area.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(savedHint);
		}
		if (area.alei().aruo().__n5feceb66ffc86f38d952786c() && area.alei().__n19581e27de7ced00ff1ce50b())
		{
			DrawAxisTitle(area, context, area.alei());
		}
		if (area.__n3fdba35f04dc8c462986c992().aruo().__n5feceb66ffc86f38d952786c() && area.__n3fdba35f04dc8c462986c992().__n19581e27de7ced00ff1ce50b())
		{
			DrawAxisTitle(area, context, area.__n3fdba35f04dc8c462986c992());
		}
		if (area.alek().aruo().__n5feceb66ffc86f38d952786c() && area.alek().__n19581e27de7ced00ff1ce50b())
		{
			DrawAxisTitle(area, context, area.alek());
		}
		if (area.alel().__n5feceb66ffc86f38d952786c())
		{
			area.alel().alay();
		}
		if (area.__ne29c9c180c6279b0b02abd6a())
		{
			GridPainter.PaintRecordRow(context, area.alee(), area.alee().ayht.X, area.alee().ayht.Y, area.alee().ayht.Width, isSpecial);
		}
		// When __nc6f3ac57944a531490cd3990() is false, drawing stops before the legend, matching
		// the check LayoutChart used before reserving legend space.
		if (!area.__nc6f3ac57944a531490cd3990())
		{
			return;
		}
		if (area.aled().hkb().albw() && area.alef().rxm().hkb().albw())
		{
			area.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
		}
		if (area.__n6b51d431df5d7f141cbececc() == TokenKind.Pie3DExploded || area.__n6b51d431df5d7f141cbececc() == TokenKind.Pie3D || area.alef().rxh)
		{
			LayoutHelper.DrawLegendEntries(context, area.alef(), firstSeries);
		}
		else
		{
			LayoutHelper.DrawTextItems(context, area.alef(), isSpecial, firstSeries);
		}
		if (area.aled().hkb().albw() && area.alef().rxm().hkb().albw())
		{
			area.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(savedHint);
		}
	}

	/// <summary>
	/// Only the two pie kinds are changed. For each series with agwt() set,
	/// __nd4735e3a265e16eee03f5971 receives true. The area and both axes get the same resets on
	/// each pass, so one series or many give the same result, and with no series none are applied.
	/// Afterwards __n6208ef0f7750c111548cf90b() is held to 1..90.
	/// </summary>
	private static void NormalizePieSettings(PlotArea2 area)
	{
		TokenKind kind = area.__n6b51d431df5d7f141cbececc();
		if (kind != TokenKind.Pie3D && kind != TokenKind.Pie3DExploded)
		{
			return;
		}
		foreach (Series2 series in area.aleg())
		{
			if (series.agwt())
			{
				series.__nd4735e3a265e16eee03f5971(true);
			}
			area.__n6b86b273ff34fce19d6b804e(false);
			area.__n3fdba35f04dc8c462986c992().__n4e07408562bedb8b60ce05c1(false);
			area.__n3fdba35f04dc8c462986c992().aruo().__n5feceb66ffc86f38d952786c("");
			area.alei().__n4e07408562bedb8b60ce05c1(false);
			area.alei().aruo().__n5feceb66ffc86f38d952786c("");
			area.__n3fdba35f04dc8c462986c992().arul().__n5feceb66ffc86f38d952786c(AnchorMode.None);
			area.__n3fdba35f04dc8c462986c992().arum().__n5feceb66ffc86f38d952786c(AnchorMode.None);
			area.alei().arul().__n5feceb66ffc86f38d952786c(AnchorMode.None);
			area.alei().arum().__n5feceb66ffc86f38d952786c(AnchorMode.None);
		}
		if (area.__n6208ef0f7750c111548cf90b() < 1)
		{
			area.__n19581e27de7ced00ff1ce50b(1);
		}
		if (area.__n6208ef0f7750c111548cf90b() > 90)
		{
			area.__n19581e27de7ced00ff1ce50b(90);
		}
	}

	/// <summary>
	/// Reorders the four box corners so that the first two are always the pair used for the label
	/// edge: octants 0, 1, 6, 7 and 8 use box 0 and 1, octants 2 to 5 use box 3 and 2. Any other
	/// octant gives four zero points.
	/// </summary>
	internal static PointF[] GetLabelCorners(PlotArea2 area)
	{
		int octant;
		PointF[] box = GetBoxCorners(area, out octant);
		switch (octant)
		{
		case 0:
		case 1:
		case 6:
		case 7:
		case 8:
			return new PointF[] { box[0], box[1], box[3], box[2] };
		case 2:
		case 3:
		case 4:
		case 5:
			return new PointF[] { box[3], box[2], box[0], box[1] };
		default:
			return new PointF[4];
		}
	}

	/// <summary>
	/// Returns box 1 and 2 for octants 0 to 3 and 8, and box 0 and 3 for octants 4 to 7. Any other
	/// octant gives two zero points.
	/// </summary>
	internal static PointF[] GetLabelEdgePoints(PlotArea2 area)
	{
		int octant;
		PointF[] box = GetBoxCorners(area, out octant);
		switch (octant)
		{
		case 0:
		case 1:
		case 2:
		case 3:
		case 8:
			return new PointF[] { box[1], box[2] };
		case 4:
		case 5:
		case 6:
		case 7:
			return new PointF[] { box[0], box[3] };
		default:
			return new PointF[2];
		}
	}

	/// <summary>
	/// Picks one box corner by octant; any octant outside 0..8 gives PointF.Empty.
	/// </summary>
	internal static PointF GetLabelAnchor(PlotArea2 area)
	{
		int octant;
		PointF[] box = GetBoxCorners(area, out octant);
		switch (octant)
		{
		case 0:
		case 8:
		case 5:
			return box[0];
		case 2:
		case 7:
			return box[1];
		case 1:
		case 4:
			return box[2];
		case 3:
		case 6:
			return box[3];
		default:
			return PointF.Empty;
		}
	}

	/// <summary>
	/// Projects the base of the area box around the point (agug(), aguc()). The rotation folded
	/// into 0..45 skews the depth sideways, for example 60 becomes 30, and
	/// __n6208ef0f7750c111548cf90b() sets the vertical rise. With width 100, depth 40, both angles
	/// 30 and centre (200,150), octant 0 gives (140,160), (240,160), (260,140) and (160,140).
	/// </summary>
	private static PointF[] GetBoxCorners(PlotArea2 area, out int octant)
	{
		PointF center = new PointF(area.alem().agug(), area.alem().aguc());
		int angle = area.__nc2356069e9d1e79ca9243781() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		octant = area.__nc2356069e9d1e79ca9243781() / 45;
		float width;
		float depth;
		switch (octant)
		{
		case 0:
		case 3:
		case 4:
		case 7:
		case 8:
			width = area.alem().agud();
			depth = area.alem().ague();
			break;
		// Octants 1, 2, 5 and 6 swap the agud() and ague() extents, so the box turns a quarter as
		// the rotation passes each such octant.
		default:
			width = area.alem().ague();
			depth = area.alem().agud();
			break;
		}
		float skew = depth * (float)Math.Sin(angle * Math.PI / 180d);
		float rise = depth * (float)Math.Sin(area.__n6208ef0f7750c111548cf90b() * Math.PI / 180d);
		float half = (width + skew) / 2f;
		PointF[] corners = new PointF[4];
		float left;
		float right;
		float top;
		float bottom;
		switch (octant)
		{
		case 0:
		case 8:
			corners[0] = new PointF(center.X - half, center.Y + rise / 2f);
			corners[1] = new PointF(corners[0].X + width, corners[0].Y);
			corners[2] = new PointF(corners[1].X + skew, corners[1].Y - rise);
			corners[3] = new PointF(corners[0].X + skew, corners[2].Y);
			break;
		case 1:
			corners[0] = new PointF(center.X - half, center.Y - rise / 2f);
			corners[1] = new PointF(corners[0].X + skew, corners[0].Y + rise);
			corners[2] = new PointF(corners[1].X + width, corners[1].Y);
			corners[3] = new PointF(corners[0].X + width, corners[0].Y);
			break;
		case 2:
			left = center.X - half;
			top = center.Y - rise / 2f;
			corners[0] = new PointF(left + skew, top);
			corners[1] = new PointF(left, top + rise);
			corners[2] = new PointF(left + width, corners[1].Y);
			corners[3] = new PointF(corners[0].X + width, top);
			break;
		case 3:
			left = center.X - half;
			top = center.Y - rise / 2f;
			corners[0] = new PointF(left + width, top);
			corners[1] = new PointF(left, top);
			corners[2] = new PointF(left + skew, top + rise);
			corners[3] = new PointF(corners[2].X + width, corners[2].Y);
			break;
		case 4:
			corners[0] = new PointF(center.X + half, center.Y - rise / 2f);
			corners[1] = new PointF(corners[0].X - width, corners[0].Y);
			corners[2] = new PointF(corners[1].X - skew, corners[1].Y + rise);
			corners[3] = new PointF(corners[2].X + width, corners[2].Y);
			break;
		case 5:
			corners[0] = new PointF(center.X + half, center.Y + rise / 2f);
			corners[1] = new PointF(corners[0].X - skew, corners[0].Y - rise);
			corners[2] = new PointF(corners[1].X - width, corners[1].Y);
			corners[3] = new PointF(corners[0].X - width, corners[0].Y);
			break;
		case 6:
			right = center.X + half;
			bottom = center.Y + rise / 2f;
			corners[0] = new PointF(right - skew, bottom);
			corners[1] = new PointF(right, bottom - rise);
			corners[2] = new PointF(right - width, corners[1].Y);
			corners[3] = new PointF(corners[0].X - width, bottom);
			break;
		case 7:
			right = center.X + half;
			bottom = center.Y + rise / 2f;
			corners[0] = new PointF(right - width, bottom);
			corners[1] = new PointF(right, bottom);
			corners[2] = new PointF(right - skew, bottom - rise);
			corners[3] = new PointF(corners[2].X - width, corners[2].Y);
			break;
		}
		return corners;
	}

	/// <summary>
	/// Every step that changes the plot for labels or the table checks this helper; when it is
	/// false they move the plot the opposite way.
	/// </summary>
	private static bool AppliesLayout(PlotArea2 area)
	{
		return area.aleh().__n4fc82b26aecb47d2868c4efb() || !area.__n535fa30d7e25dd8a49f15367();
	}

	/// <summary>
	/// The table starts at the plot's left plus the header width and takes the rest of the width.
	/// It sits at the bottom after shrinking when AppliesLayout holds, or at the bottom before
	/// growing otherwise.
	/// </summary>
	private static void PlaceTableBelow(PlotArea2 area, ref Rectangle plot, Size headerSize, int tableHeight)
	{
		if (AppliesLayout(area))
		{
			plot.Height -= tableHeight;
			area.alee().ayht.X = plot.X + headerSize.Width;
			area.alee().ayht.Y = plot.Bottom;
			area.alee().ayht.Width = plot.Width - headerSize.Width;
		}
		else
		{
			area.alee().ayht.X = plot.X + headerSize.Width;
			area.alee().ayht.Y = plot.Bottom;
			area.alee().ayht.Width = plot.Width - headerSize.Width;
			plot.Height += tableHeight;
		}
	}

	/// <summary>
	/// Moves the table up with the shrinking bottom when AppliesLayout holds, or down while the
	/// plot grows otherwise.
	/// </summary>
	private static void ShiftTable(PlotArea2 area, ref Rectangle plot, int growth)
	{
		if (AppliesLayout(area))
		{
			plot.Height -= growth;
			area.alee().ayht.Y -= growth;
		}
		else
		{
			area.alee().ayht.Y += growth;
			plot.Height += growth;
		}
	}

	private static void HideSeriesAxisLabels(Canvas2 axis)
	{
		axis.aruc(LayoutMode2.None);
		axis.aruc(LabelPosition4.None);
		axis.__n6b86b273ff34fce19d6b804e(LabelPosition4.None);
	}

	private static void DrawAxisTitle(PlotArea2 area, RenderContext context, Canvas2 axis)
	{
		if (area.aleh().hkn())
		{
			return;
		}
		axis.aruo().alay();
	}

	/// <summary>
	/// Projected label length for the current rotation: the length along the axis plus the sine of
	/// the folded angle times the length across it. For example, a 40x12 label at rotation 30 gives
	/// 40 + 6 = 46; octants 1, 2, 5 and 6 swap width and height.
	/// </summary>
	private static int GetRotatedLabelOffset(PlotArea2 area, Size size)
	{
		int angle = area.__nc2356069e9d1e79ca9243781() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		int along;
		int across;
		switch (area.__nc2356069e9d1e79ca9243781() / 45)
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
		int slant = (int)(across * Math.Sin(angle * Math.PI / 180d));
		return along + slant;
	}

	/// <summary>
	/// Secondary axes flip the special flag, while wasSpecial keeps the caller's value for the
	/// flat-edge case. When __n6b86b273ff34fce19d6b804e() returns 89 or -1, that value plus one is
	/// passed to __n5feceb66ffc86f38d952786c before measuring. Special layout puts the title beside
	/// the anchor. Otherwise the title is measured within 80% by 70% of the plot, or 30% by 30% on
	/// a sloped edge, and the plot gives up the missing room below or beside the corners. Unlike
	/// the other layout steps, this method ignores AppliesLayout.
	/// </summary>
	private static void PlaceAxisTitle(RenderContext context, Canvas2 axis, Rectangle available, ref Rectangle plot, bool isSpecial)
	{
		bool wasSpecial = isSpecial;
		Size titleSize;
		PlotArea2 area = axis.arui();
		if (axis.aruj() == DisplayMode.Secondary)
		{
			isSpecial = !isSpecial;
		}
		TextElement title = axis.aruo();
		if (title.__n6b86b273ff34fce19d6b804e() == 89 || title.__n6b86b273ff34fce19d6b804e() == -1)
		{
			title.__n5feceb66ffc86f38d952786c(title.__n6b86b273ff34fce19d6b804e() + 1);
		}
		if (isSpecial)
		{
			SizeF limit = new SizeF(plot.Width * 0.8f, plot.Height * 0.8f);
			titleSize = axis.aruo().__n5feceb66ffc86f38d952786c(limit);
			axis.aruo().alaw().hjm.Size = titleSize;
			PointF anchor = GetLabelAnchor(area);
			if (anchor.X < area.alem().agug())
			{
				int room = (int)(anchor.X - available.X);
				if (room < titleSize.Width)
				{
					plot.X += titleSize.Width;
					plot.Width -= titleSize.Width;
				}
			}
			else
			{
				int room = (int)(plot.Right - anchor.X);
				if (room < titleSize.Width)
				{
					axis.aruo().alaw().hjm.X = plot.Right - titleSize.Width;
					axis.aruo().alaw().hjm.Y = plot.Y + (plot.Height - titleSize.Height) / 2;
					plot.Width -= titleSize.Width;
				}
			}
			LayoutHelper2.ArrangeElement(area, plot, isSpecial);
			return;
		}
		PointF[] corners = GetLabelCorners(area);
		if (area.__n6208ef0f7750c111548cf90b() == 0)
		{
			SizeF limit = new SizeF(plot.Width * 0.8f, plot.Height * 0.7f);
			titleSize = axis.aruo().__n5feceb66ffc86f38d952786c(limit);
			axis.aruo().alaw().hjm.Size = titleSize;
			axis.aruo().alaw().hjm.Y = plot.Bottom - titleSize.Height - Padding;
			int room = plot.Bottom - (int)corners[0].Y;
			if (room < titleSize.Height + Padding)
			{
				plot.Height -= titleSize.Height + Padding - room;
			}
		}
		else if (area.__n6208ef0f7750c111548cf90b() > 0)
		{
			if (corners[0].Y == corners[1].Y)
			{
				SizeF limit = new SizeF(plot.Width * 0.8f, plot.Height * 0.7f);
				titleSize = axis.aruo().__n5feceb66ffc86f38d952786c(limit);
				axis.aruo().alaw().hjm.Size = titleSize;
				if (wasSpecial)
				{
					axis.aruo().alaw().hjm.Y = plot.Bottom - titleSize.Height - Padding;
				}
				else
				{
					axis.aruo().alaw().hjm.Y = available.Bottom - titleSize.Height - Padding * 4;
				}
				int room = plot.Bottom - (int)corners[0].Y;
				if (room < titleSize.Height + Padding)
				{
					plot.Height -= titleSize.Height + Padding - room;
				}
			}
			else
			{
				SizeF limit = new SizeF(plot.Width * 0.3f, plot.Height * 0.3f);
				titleSize = axis.aruo().__n5feceb66ffc86f38d952786c(limit);
				axis.aruo().alaw().hjm.Size = titleSize;
				int center = (int)Math.Abs(corners[0].X + corners[1].X) / 2;
				switch (area.__nc2356069e9d1e79ca9243781() / 45)
				{
				case 1:
				case 5:
					if (center - plot.X < titleSize.Width)
					{
						int shift = titleSize.Width - (center - plot.X);
						plot.X += shift;
						plot.Width -= shift;
					}
					break;
				case 2:
				case 6:
					if (plot.Right - center < titleSize.Width)
					{
						int shift = titleSize.Width - (plot.Right - center);
						plot.Width -= shift;
					}
					break;
				}
				int below = plot.Bottom - (int)Math.Abs(corners[0].Y + corners[1].Y) / 2;
				if (below < titleSize.Height)
				{
					plot.Height -= titleSize.Height + Padding - below;
				}
			}
		}
		LayoutHelper2.ArrangeElement(area, plot, isSpecial);
	}

	private static void PlaceDepthAxisTitle(RenderContext context, Canvas2 axis, ref Rectangle plot)
	{
		// Does nothing when aevq(plot) holds. When __n6208ef0f7750c111548cf90b() is negative, the
		// title receives an empty string and no room is reserved. Zero and a flat edge put the
		// title at the bottom. A sloped edge reserves side room by octant, like the alek() label
		// step.
		if (MathHelper.aevq(plot))
		{
			return;
		}
		Size titleSize;
		PlotArea2 area = axis.arui();
		PointF[] edge = GetLabelEdgePoints(area);
		if (area.__n6208ef0f7750c111548cf90b() == 0)
		{
			SizeF limit = new SizeF(plot.Width * 0.8f, plot.Height * 0.7f);
			titleSize = axis.aruo().__n5feceb66ffc86f38d952786c(limit);
			axis.aruo().alaw().hjm.Size = titleSize;
			axis.aruo().alaw().hjm.Y = plot.Bottom - titleSize.Height - Padding;
			int room = plot.Bottom - (int)edge[0].Y;
			if (room < titleSize.Height + Padding)
			{
				if (AppliesLayout(area))
				{
					plot.Height -= titleSize.Height + Padding - room;
				}
				else
				{
					plot.Height += titleSize.Height + Padding - room;
				}
			}
			if (AppliesLayout(area))
			{
				LayoutHelper2.ArrangeElement(area, plot, false);
			}
			return;
		}
		if (area.__n6208ef0f7750c111548cf90b() <= 0)
		{
			axis.aruo().__n5feceb66ffc86f38d952786c("");
			return;
		}
		if (edge[0].Y == edge[1].Y)
		{
			SizeF limit = new SizeF(plot.Width * 0.8f, plot.Height * 0.7f);
			titleSize = axis.aruo().__n5feceb66ffc86f38d952786c(limit);
			axis.aruo().alaw().hjm.Size = titleSize;
			axis.aruo().alaw().hjm.Y = plot.Bottom - titleSize.Height - Padding;
			int room = plot.Bottom - (int)edge[0].Y;
			if (room < titleSize.Height + Padding)
			{
				if (AppliesLayout(area))
				{
					plot.Height -= titleSize.Height + Padding - room;
				}
				else
				{
					plot.Height += titleSize.Height + Padding - room;
				}
			}
		}
		else
		{
			SizeF limit = new SizeF(plot.Width * 0.3f, plot.Height * 0.3f);
			titleSize = axis.aruo().__n5feceb66ffc86f38d952786c(limit);
			axis.aruo().alaw().hjm.Size = titleSize;
			int center = (int)Math.Abs(edge[0].X + edge[1].X) / 2;
			switch (area.__nc2356069e9d1e79ca9243781() / 45)
			{
			case 0:
			case 4:
			case 8:
				if (plot.Right - center < titleSize.Width)
				{
					int shift = titleSize.Width - (plot.Right - center);
					if (AppliesLayout(area))
					{
						plot.Width -= shift;
					}
					else
					{
						plot.Width += shift;
					}
				}
				break;
			case 3:
			case 7:
				if (center - plot.X < titleSize.Width)
				{
					int shift = titleSize.Width - (center - plot.X);
					if (AppliesLayout(area))
					{
						plot.X += shift;
						plot.Width -= shift;
					}
					else
					{
						plot.X -= shift;
						plot.Width += shift;
					}
				}
				break;
			}
			int below = plot.Bottom - (int)Math.Abs(edge[0].Y + edge[1].Y) / 2;
			if (below < titleSize.Height)
			{
				if (AppliesLayout(area))
				{
					plot.Height -= titleSize.Height + Padding - below;
				}
				else
				{
					plot.Height += titleSize.Height + Padding - below;
				}
			}
		}
		if (AppliesLayout(area))
		{
			LayoutHelper2.ArrangeElement(area, plot, false);
		}
	}

	/// <summary>
	/// Only sets the title position; all room was reserved earlier. Primary axes use valueSize,
	/// widened by valueMargin when the axis mode is not None, and go beside the anchor for special
	/// kinds. Secondary axes use categorySize and invert that choice. On the right side the title
	/// is moved only if it fits before the plot edge.
	/// </summary>
	private static void PositionAxisTitle(Canvas2 axis, Rectangle plot, bool isSpecial, Size categorySize, Size valueSize, int valueMargin)
	{
		bool placeBeside = isSpecial;
		Size labelSize;
		PlotArea2 area = axis.arui();
		if (axis.aruj() != DisplayMode.Secondary)
		{
			labelSize = valueSize;
			if (axis.__n6f4b6612125fb3a0daecd279() != LayoutMode2.None)
			{
				labelSize.Width += valueMargin;
			}
		}
		else
		{
			labelSize = categorySize;
			placeBeside = !isSpecial;
		}
		if (placeBeside)
		{
			Size titleSize = axis.aruo().alaw().hjm.Size;
			PointF anchor = GetLabelAnchor(area);
			if (anchor.X < area.alem().agug())
			{
				axis.aruo().alaw().hjm.X = axis.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None ? (int)(anchor.X - titleSize.Width) : (int)(anchor.X - labelSize.Width - titleSize.Width);
				axis.aruo().alaw().hjm.Y = (int)(anchor.Y - area.alem().aguf() / 2f - titleSize.Height / 2);
			}
			else if ((int)(plot.Right - anchor.X) >= titleSize.Width)
			{
				axis.aruo().alaw().hjm.X = axis.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None ? (int)anchor.X : (int)(anchor.X + labelSize.Width);
				axis.aruo().alaw().hjm.Y = (int)(anchor.Y - area.alem().aguf() / 2f - titleSize.Height / 2);
			}
			return;
		}
		PointF[] corners = GetLabelCorners(area);
		if (corners[0].Y == corners[1].Y)
		{
			if (area.__n6208ef0f7750c111548cf90b() >= 0)
			{
				axis.aruo().alaw().hjm.X = (int)((corners[0].X + corners[1].X) / 2f - axis.aruo().alaw().hjm.Width / 2);
			}
			return;
		}
		int rotation = area.__nc2356069e9d1e79ca9243781();
		// Rotations 45..89 and 225..269 put the title left of the edge centre; all others put it
		// to the right, offset by the rotated label length.
		if ((rotation >= 45 && rotation < 90) || (rotation >= 225 && rotation < 270))
		{
			axis.aruo().alaw().hjm.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f - axis.aruo().alaw().hjm.Width - GetRotatedLabelOffset(area, labelSize));
		}
		else
		{
			axis.aruo().alaw().hjm.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f + GetRotatedLabelOffset(area, labelSize));
		}
		axis.aruo().alaw().hjm.Y = (int)(Math.Abs(corners[0].Y + corners[1].Y) / 2f);
	}

	/// <summary>
	/// Appends agwq() of every series to the alek() label list, in order, then sets that axis's
	/// range values from 0 and the series count.
	/// </summary>
	private static void FillSeriesAxisLabels(PlotArea2 area)
	{
		Canvas2 axis = area.alek();
		ArrayList labels = area.alek().artn;
		IList seriesItems = area.aleg().owa();
		for (int index = 0; index < seriesItems.Count; index++)
		{
			Series2 series = (Series2)seriesItems[index];
			labels.Add(series.agwq());
		}
		axis.__nef2d127de37b942baad06145(0d);
		axis.aruj((double)seriesItems.Count);
		axis.arud((double)axis.__nb7a56873cd771f2c446d369b());
		axis.__ne7f6c011776e8db7cd330b54(axis.__n8527a891e224136950ff32ca() / 2d);
	}

	/// <summary>
	/// Only the two stacked area kinds pass 20 to aleb; every other kind leaves it unchanged.
	/// </summary>
	private static void ApplyDefaultGap(PlotArea2 area)
	{
		if (area.__n6b51d431df5d7f141cbececc() == TokenKind.Area3DStacked || area.__n6b51d431df5d7f141cbececc() == TokenKind.Area3DStacked100)
		{
			area.aleb(20);
		}
	}
}
