/*
 * Lays out and then draws a chart page in two passes. LayoutPage starts from the chart size minus
 * a margin and cuts space off that rectangle for the page title, background, axis titles, an
 * optional table and axis labels. After most cuts it calls ShapeArranger.ArrangeShape so the
 * plotted shape is refit to what is left. DrawPage runs that layout first, then paints the shape,
 * a kind-specific series builder, axis labels, titles, the table and the background, switching the
 * text rendering hint around some of these and restoring it after. Many placements use a projected
 * box from ComputeRotatedBox, built from the rotation value split into 45-degree octants.
 * GetRotatedCorners, GetRotatedEdges and GetAnchorPoint each pick points from that box.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

/// <summary>
/// Holds no instance data. Every member is static and works on the ChartModel passed in, and the
/// three margins are shared by all calls.
/// </summary>
internal struct PageLayout2
{
	/// <summary>
	/// Inset applied to every chart edge to form the first working rectangle in LayoutPage. The
	/// static constructor copies it from LayoutEngine2.EdgeMargin.
	/// </summary>
	private static int edgeMargin;

	private static int gap;

	/// <summary>
	/// Fixed at 2 by the static constructor. It is the inset on each side before the shape is
	/// arranged, the spacing under bottom titles and, times four, the spacing under a title placed
	/// from plotArea.
	/// </summary>
	private static int labelSpacing;

	/// <summary>
	/// Works only by writing into chart: flags, axis ticks, title, table and plot rectangles all go
	/// through its accessors. bounds is the rectangle that keeps shrinking. Most steps that cut it
	/// are followed by ShapeArranger.ArrangeShape before the next measurement, so these steps must
	/// keep their order.
	/// </summary>
	internal static void LayoutPage(ChartModel chart)
	{
		RenderContext context = chart.__n5feceb66ffc86f38d952786c();
		chart.__n5feceb66ffc86f38d952786c().__n9400f1b21cb527d7fa3d3eab();
		SeriesCollection seriesList = chart.agbb();
		// Both empty checks return before any layout is done. DrawPage repeats them after calling
		// this method, so an empty chart also draws nothing.
		if (chart.agbb().Count == 0)
		{
			return;
		}
		if (LayoutEngine2.GetMaxGroupSize((IList)chart.agbb().aqqq()) == 0)
		{
			return;
		}
		// These flags are only ever set to true here. When the collections are empty, aqqd and
		// aqqe keep whatever values they already had.
		if (chart.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c().Count > 0)
		{
			chart.agbb().aqqd = true;
		}
		if (chart.__n4523540f1504cd17100c4835().__n6b86b273ff34fce19d6b804e().Count > 0)
		{
			chart.agbb().aqqe = true;
		}
		chart.agbb().aqql(LayoutEngine2.SplitLevels(chart.agbb().__n5feceb66ffc86f38d952786c()));
		chart.agbb().aqqj(LayoutEngine2.SplitLevels(chart.agbb().__n6b86b273ff34fce19d6b804e()));
		chart.agbb().aqqj(LayoutEngine2.GetLastLevel(chart.agbb().__n5feceb66ffc86f38d952786c()));
		chart.agbb().aqql(LayoutEngine2.GetLastLevel(chart.agbb().__n6b86b273ff34fce19d6b804e()));
		// ExportTableRecords reports success with an empty string. Any other text becomes the
		// ArgumentException message and stops the layout before radial preparation.
		string error = LayoutEngine2.ExportTableRecords(chart);
		if (error != "")
		{
			throw new ArgumentException(error);
		}
		// Radial preparation hides axes, clears their titles and clamps a chart value. It must run
		// before children are arranged and before the hidden flag and shape kind are read below.
		PrepareRadialChart(chart);
		LayoutEngine2.ArrangeChildren(chart);
		ApplyDefaultGap(chart);
		MathUtil.awzr(chart.agaw(), chart.agbd(), chart.agbb(), chart.agbb().aqql(0));
		// hidden depends only on the element kind. Many later steps branch on it, choosing between
		// anchor-based and corner-based placement.
		bool hidden = LayoutEngine2.IsHiddenKind(chart.__n6b51d431df5d7f141cbececc());
		bool textShape = ShapeArranger.IsTextShape(chart);
		if (hidden)
		{
			// For hidden kinds, both rotation-related values are pushed back into 0..44 through
			// their setters when they fall outside that range.
			if (chart.__n59e19706d51d39f66711c265() < 0)
			{
				chart.__n19581e27de7ced00ff1ce50b(0);
			}
			if (chart.__n59e19706d51d39f66711c265() > 44)
			{
				chart.__n19581e27de7ced00ff1ce50b(44);
			}
			if (chart.__nc2356069e9d1e79ca9243781() < 0)
			{
				chart.agav(0);
			}
			if (chart.__nc2356069e9d1e79ca9243781() > 44)
			{
				chart.agav(44);
			}
		}
		if (!textShape)
		{
			chart.agbf().oqb().kbo("");
			chart.agbf().__n4e07408562bedb8b60ce05c1(false);
		}
		int gapSize = LayoutEngine2.Gap;
		// For example, with a margin of 10 and a 400x300 chart, bounds starts as (10,10,380,280).
		// A negative height is floored to 0, but a negative width is left as it is.
		Rectangle bounds = new Rectangle(edgeMargin, edgeMargin, chart.__nd4735e3a265e16eee03f5971() - edgeMargin * 2, chart.__n4e07408562bedb8b60ce05c1() - edgeMargin * 2);
		if (bounds.Height < 0)
		{
			bounds.Height = 0;
		}
		if (chart.agbg().kbq())
		{
			// The title is measured within 80% of bounds and centred on the full chart width, not
			// on bounds. bounds then moves down by the title height plus the gap so the plot
			// starts below it.
			SizeF titleArea = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.8f);
			Size titleSize = Painter.kbb(context, chart.agbg(), titleArea);
			chart.agbg().kbo().afxv.X = (chart.__nd4735e3a265e16eee03f5971() - titleSize.Width) / 2;
			chart.agbg().kbo().afxv.Y = edgeMargin;
			chart.agbg().kbo().afxv.Size = titleSize;
			bounds.Y += titleSize.Height + gapSize;
			bounds.Height -= titleSize.Height + gapSize;
		}
		// The result is stored in atuy so that DrawPage later chooses the same background painter
		// branch as the one chosen here.
		bool backgroundDrawn = BackgroundPainter.mkn(chart);
		chart.agba().atuy = backgroundDrawn;
		LayoutEngine2.hiy(chart);
		if (chart.__nc6f3ac57944a531490cd3990())
		{
			if (chart.__n6b51d431df5d7f141cbececc() == ElementKind2.RadialFilled || chart.__n6b51d431df5d7f141cbececc() == ElementKind2.Radial || backgroundDrawn)
			{
				DataSeries firstSeries = (DataSeries)chart.agbb().aqqr()[0];
				BackgroundPainter.mkn(context, chart.agba(), firstSeries, ref bounds);
			}
			else
			{
				LayoutEngine2.Arrange2(chart);
				BackgroundPainter.mkn(context, chart.agba(), ref bounds);
			}
		}
		LabelLayout2.InsetLabelBounds(chart, ref bounds);
		chart.agbc().afxv = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		// Example: bounds width 380, InitialDepthLimit 10 and chart width 400 give 380*(1-20/400)
		// = 361 before MathUtil.awzu. The same factor is applied to the height with the chart
		// height.
		if (chart.agbc().__n4fc82b26aecb47d2868c4efb())
		{
			int depth = LayoutEngine2.InitialDepthLimit;
			chart.agav(new Rectangle(bounds.X - depth, bounds.Y - depth, MathUtil.awzu(bounds.Width * (1f - 2f * depth / chart.__nd4735e3a265e16eee03f5971())), MathUtil.awzu(bounds.Height * (1f - 2f * depth / chart.__n4e07408562bedb8b60ce05c1()))));
		}
		else
		{
			chart.agav(chart.agbc().__n2c624232cdd221771294dfbb());
			// When the sum of either pair of agbc values passes 4000, the first value is set so
			// that the pair sums to exactly 4000.
			if (chart.agbc().__n4ec9599fc203d176a301536c() + chart.agbc().__ne29c9c180c6279b0b02abd6a() > 4000)
			{
				chart.agbc().__ne7f6c011776e8db7cd330b54(4000 - chart.agbc().__ne29c9c180c6279b0b02abd6a());
			}
			if (chart.agbc().__n535fa30d7e25dd8a49f15367() + chart.agbc().__n7902699be42c8a8e46fbbb45() > 4000)
			{
				chart.agbc().__nd4735e3a265e16eee03f5971(4000 - chart.agbc().__n7902699be42c8a8e46fbbb45());
			}
			bounds.X = chart.agbc().afyo();
			bounds.Y = chart.agbc().afyp();
			bounds.Width = chart.agbc().__ne7f6c011776e8db7cd330b54();
			bounds.Height = chart.agbc().afyn();
			// bounds is inset by 5 at the top-left and clipped to stay 5 inside the chart.
			// Example: chart width 400, X 100 becomes 105, and width 300 would end at 405, so
			// width becomes 400-5-105 = 290.
			bounds.X += 5;
			bounds.Y += 5;
			if (bounds.Right + 5 > chart.__nd4735e3a265e16eee03f5971())
			{
				bounds.Width = chart.__nd4735e3a265e16eee03f5971() - 5 - bounds.X;
			}
			if (bounds.Bottom + 5 > chart.__n4e07408562bedb8b60ce05c1())
			{
				bounds.Height = chart.__n4e07408562bedb8b60ce05c1() - 5 - bounds.Y;
			}
			if (chart.__n6b51d431df5d7f141cbececc() == ElementKind2.Radial || chart.__n6b51d431df5d7f141cbececc() == ElementKind2.RadialFilled)
			{
				LabelLayout2.FitRotatedBounds(ref bounds, chart, 0);
				int depth = LayoutEngine2.InitialDepthLimit;
				chart.agav(new Rectangle(bounds.X - depth, bounds.Y - depth, MathUtil.awzu(bounds.Width * (1f - 2f * depth / chart.__nd4735e3a265e16eee03f5971())), MathUtil.awzu(bounds.Height * (1f - 2f * depth / chart.__n4e07408562bedb8b60ce05c1()))));
			}
			chart.agbc().afxv = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		}
		// The final bounds overwrite both the chart rectangle and agbc().afxv in every case, so
		// the values written inside the branches above are only intermediate.
		chart.agav(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
		chart.agbc().afxv = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		double rangeStart;
		double rangeEnd;
		// rangeFound tells ApplyCellLayout whether rangeStart and rangeEnd hold a real value range
		// taken from the series groups.
		bool rangeFound = LayoutEngine2.GetValueRange((IList)seriesList.aqqq(), out rangeStart, out rangeEnd, chart.agbd());
		// These four agbd settings are captured before tick layout. They are used to restore the
		// axis if ticks are rebuilt near the end of this method, and they are passed to
		// ApplyAxisSettings.
		bool autoRange = chart.agbd().__n35135aaa6cc23891b40cb3f3();
		bool axisSetting1 = chart.agbd().__n624b60c58c9d8bfb6ff1886c();
		bool axisSetting2 = chart.agbd().__n59e19706d51d39f66711c265();
		bool axisSetting3 = chart.agbd().__n670671cd97404156226e5079();
		double savedEnd = rangeEnd;
		double savedStart = rangeStart;
		// Ticks are laid out for the value axis (agbd) and then the category axis (agaw) against
		// the current bounds. They are laid out again at the end if the axis turns out too long.
		LayoutEngine2.ApplyCellLayout(context, chart.agbd(), rangeEnd, rangeStart, rangeFound, chart.agbd().opc, chart.__n6b51d431df5d7f141cbececc(), bounds, hidden, seriesList.aqql(0));
		LayoutEngine2.LayoutNodes(context, chart.agaw(), chart.agaw().opc, bounds, chart.__n6b51d431df5d7f141cbececc(), seriesList, hidden);
		if (textShape)
		{
			PopulateDepthAxis(chart);
		}
		// With labelSpacing 2, a 380-wide bounds becomes 376 wide, starting 2 further right.
		bounds.X += labelSpacing;
		bounds.Y += labelSpacing;
		bounds.Width -= 2 * labelSpacing;
		bounds.Height -= 2 * labelSpacing;
		ShapeArranger.ArrangeShape(chart, bounds, hidden);
		DashPainter.ResetPaintState(chart);
		// plotArea keeps the rectangle as it was before any axis title cuts, for titles that
		// measure from the original left or bottom.
		Rectangle plotArea = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		// Each later step is skipped once MathUtil.awzw reports true for bounds.
		if (!MathUtil.awzw(bounds) && chart.agaw().oqb().kbq() && chart.agaw().__n19581e27de7ced00ff1ce50b())
		{
			PlaceAxisTitle(context, chart.agaw(), plotArea, ref bounds, hidden);
		}
		if (!MathUtil.awzw(bounds) && chart.agbd().oqb().kbq() && chart.agbd().__n19581e27de7ced00ff1ce50b())
		{
			PlaceAxisTitle(context, chart.agbd(), plotArea, ref bounds, hidden);
		}
		if (!MathUtil.awzw(bounds) && textShape && chart.agbf().oqb().kbq() && chart.agbf().__n19581e27de7ced00ff1ce50b())
		{
			PlaceDepthAxisTitle(context, chart.agbf(), ref bounds);
		}
		// The rotation is split into 45-degree octants. For example, 100 gives octant 2. The table
		// and title switches below have no default, so any other octant changes nothing there.
		int octant = chart.__nc2356069e9d1e79ca9243781() / 45;
		if (!MathUtil.awzw(bounds) && chart.__ne29c9c180c6279b0b02abd6a())
		{
			LayoutEngine2.BuildSchedule(chart);
			Size tableSize = GridRenderer2.MeasureContent(context, chart.__ne7f6c011776e8db7cd330b54(), bounds);
			chart.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(tableSize);
			int headerHeight = GridRenderer2.MeasureTableHeight(context, chart.__ne7f6c011776e8db7cd330b54(), bounds);
			chart.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(headerHeight);
			// The table height is the measured content height plus the separately measured header
			// height, and both are stored on the table object.
			int tableHeight = tableSize.Height + headerHeight;
			chart.__ne7f6c011776e8db7cd330b54().axbx.Height = tableHeight;
			GetRotatedCorners(chart);
			// In the flat case the table takes a strip at the bottom. Its Y is read after the
			// height cut, so it starts exactly where bounds now ends, and it is offset right by
			// the content width.
			if (chart.__n59e19706d51d39f66711c265() <= 0 || hidden)
			{
				bounds.Height -= tableHeight;
				chart.__ne7f6c011776e8db7cd330b54().axbx.X = bounds.X + tableSize.Width;
				chart.__ne7f6c011776e8db7cd330b54().axbx.Y = bounds.Bottom;
				chart.__ne7f6c011776e8db7cd330b54().axbx.Width = bounds.Width - tableSize.Width;
			}
			else
			{
				switch (octant)
				{
					// In these octants bounds loses the table height plus labelSpacing and is
					// shifted right by the content width, and the category axis is switched to
					// AlignLeft with bottom alignment. The table position is set at the end of
					// this method from the rotated corners.
					case 0:
					case 3:
					case 4:
					case 7:
					case 8:
						bounds.Height -= tableHeight + labelSpacing;
						bounds.X += tableSize.Width;
						bounds.Width -= tableSize.Width;
						chart.agaw().opr(ItemKind.AlignLeft);
						chart.agaw().__n6b86b273ff34fce19d6b804e(Alignment3.Bottom);
						chart.agaw().opr(Alignment3.Bottom);
						break;
					case 1:
					case 2:
					case 5:
					case 6:
						bounds.Height -= tableHeight;
						chart.__ne7f6c011776e8db7cd330b54().axbx.X = bounds.X + tableSize.Width;
						chart.__ne7f6c011776e8db7cd330b54().axbx.Y = bounds.Bottom;
						chart.__ne7f6c011776e8db7cd330b54().axbx.Width = bounds.Width - tableSize.Width;
						break;
				}
			}
			ShapeArranger.ArrangeShape(chart, bounds, hidden);
		}
		// innerBounds is the reference for the label overflow checks below. bounds keeps
		// shrinking, while these checks always compare against this snapshot.
		Rectangle innerBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		int seriesType = chart.agbb().aqqo();
		Size depthLabelSize = DashPainter.MeasureCellSize(context, chart.agbf(), bounds, seriesList.Count, false, seriesList.aqql(0));
		int depthExtra = chart.agbf().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
		if (!MathUtil.awzw(bounds) && chart.agbf().__n6f4b6612125fb3a0daecd279() != ItemKind.AlignLeft && chart.agbf().__n19581e27de7ced00ff1ce50b() && textShape)
		{
			Rectangle depthLabelBounds = DashPainter.ComputeLabelBounds(context, chart.agbf(), seriesType, hidden);
			// Each side where the label rectangle crosses innerBounds inset by the gap is cut by
			// the overflow. Example: innerBounds.Right 390, gap 5 and a label Right of 400 remove
			// 400-385 = 15 from the width.
			if (!depthLabelBounds.IsEmpty && depthLabelBounds.Width > 0 && depthLabelBounds.Height > 0)
			{
				if (depthLabelBounds.Right > innerBounds.Right - gapSize)
				{
					bounds.Width -= depthLabelBounds.Right - (innerBounds.Right - gapSize);
				}
				if (depthLabelBounds.Bottom > innerBounds.Bottom - gapSize)
				{
					bounds.Height -= depthLabelBounds.Bottom - (innerBounds.Bottom - gapSize);
				}
				if (depthLabelBounds.X < innerBounds.X + gapSize)
				{
					int shift = innerBounds.X + gapSize - depthLabelBounds.X;
					bounds.X += shift;
					bounds.Width -= shift;
				}
				if (depthLabelBounds.Y < innerBounds.Y + gapSize)
				{
					int shift = innerBounds.Y + gapSize - depthLabelBounds.Y;
					bounds.Y += shift;
					bounds.Height -= shift;
				}
			}
			ShapeArranger.ArrangeShape(chart, bounds, false);
		}
		Size valueLabelSize = DashPainter.MeasureAxisLabel(context, chart.agbd(), seriesList.aqql(0), hidden);
		if (!MathUtil.awzw(bounds) && chart.agbd().__n6f4b6612125fb3a0daecd279() != ItemKind.AlignLeft && chart.agbd().__n19581e27de7ced00ff1ce50b())
		{
			if (hidden)
			{
				PointF[] corners = GetRotatedCorners(chart);
				int labelHeight = valueLabelSize.Height;
				if (bounds.Bottom - (int)corners[0].Y < labelHeight)
				{
					bounds.Height = bounds.Height - labelHeight + (bounds.Bottom - (int)corners[0].Y);
				}
			}
			else
			{
				PointF anchor = GetAnchorPoint(chart);
				// An anchor left of centre reserves label width on the left, after subtracting the
				// axis title width already there. Otherwise it reserves label width on the right.
				if (anchor.X < chart.agbh().hjz())
				{
					int leftSpace = (int)(anchor.X - bounds.X);
					leftSpace -= chart.agbd().oqb().kbo().afxv.Size.Width;
					if (leftSpace < valueLabelSize.Width)
					{
						bounds.X += valueLabelSize.Width;
						bounds.Width -= valueLabelSize.Width;
					}
				}
				else
				{
					int rightSpace = (int)(bounds.Right - anchor.X);
					if (rightSpace < valueLabelSize.Width)
					{
						bounds.Width -= valueLabelSize.Width;
					}
				}
				// Vertical room is checked only against half the label height: above the anchor
				// when the value is negative, and below it otherwise.
				if (chart.__n59e19706d51d39f66711c265() < 0)
				{
					float offset = anchor.Y - chart.agbh().hjx();
					RectangleF plotRect = chart.agbp();
					if (offset - plotRect.Y < valueLabelSize.Height / 2)
					{
						bounds.Y += valueLabelSize.Height / 2;
						bounds.Height -= valueLabelSize.Height / 2;
					}
				}
				else
				{
					RectangleF plotRect = chart.agbp();
					if (plotRect.Bottom - anchor.Y < valueLabelSize.Height / 2)
					{
						bounds.Height -= valueLabelSize.Height / 2;
					}
				}
			}
			ShapeArranger.ArrangeShape(chart, bounds, hidden);
		}
		// When hidden and auto-ranging, the axis settings are re-applied with the range values
		// saved before tick layout, and the labels are measured again. That new measurement is
		// discarded.
		if (hidden && autoRange)
		{
			LayoutEngine2.ApplyAxisSettings(chart.agbd(), savedEnd, savedStart, chart.__n6b51d431df5d7f141cbececc(), chart.agbh().hjv(), hidden, seriesList.aqql(0), axisSetting2, axisSetting3, autoRange);
			DashPainter.MeasureAxisLabel(context, chart.agbd(), seriesList.aqql(0), hidden);
		}
		Size categoryLabelSize = DashPainter.MeasureCellSize(context, chart.agaw(), bounds, seriesType, hidden, seriesList.aqql(0));
		int categoryExtra = chart.agaw().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
		// The extra width is multiplied by one plus the length of the aqqm array. Example: an
		// extra of 8 with a length of 2 gives 24.
		if (chart.agbb().aqqm() != null)
		{
			categoryExtra += categoryExtra * chart.agbb().aqqm().Length;
		}
		if (!MathUtil.awzw(bounds) && chart.agaw().__n6f4b6612125fb3a0daecd279() != ItemKind.AlignLeft && chart.agaw().__n19581e27de7ced00ff1ce50b())
		{
			if (hidden)
			{
				PointF anchor = GetAnchorPoint(chart);
				// For hidden kinds, the full label width plus the extra is reserved on the left
				// when the anchor is closer than that to innerBounds.X.
				int neededWidth = categoryLabelSize.Width + categoryExtra;
				int available = (int)(anchor.X - innerBounds.X);
				if (available < neededWidth)
				{
					bounds.X += neededWidth;
					bounds.Width -= neededWidth;
				}
			}
			else
			{
				Rectangle categoryLabelBounds = DashPainter.ComputeLabelBounds(context, chart.agaw(), seriesType, hidden);
				if (!categoryLabelBounds.IsEmpty && categoryLabelBounds.Width > 0 && categoryLabelBounds.Height > 0)
				{
					if (categoryLabelBounds.Right > innerBounds.Right - gapSize)
					{
						bounds.Width -= categoryLabelBounds.Right - (innerBounds.Right - gapSize);
					}
					if (categoryLabelBounds.Bottom > innerBounds.Bottom - gapSize)
					{
						bounds.Height -= categoryLabelBounds.Bottom - (innerBounds.Bottom - gapSize);
					}
					if (categoryLabelBounds.X < innerBounds.X + gapSize)
					{
						int shift = innerBounds.X + gapSize - categoryLabelBounds.X;
						bounds.X += shift;
						bounds.Width -= shift;
					}
					if (categoryLabelBounds.Y < innerBounds.Y + gapSize)
					{
						int shift = innerBounds.Y + gapSize - categoryLabelBounds.Y;
						bounds.Y += shift;
						bounds.Height -= shift;
					}
				}
			}
			ShapeArranger.ArrangeShape(chart, bounds, hidden);
		}
		// The table header is measured again against the smaller bounds. Only growth beyond the
		// stored height changes the layout, and a smaller result is ignored.
		if (!MathUtil.awzw(bounds) && chart.__ne29c9c180c6279b0b02abd6a())
		{
			int neededHeight = GridRenderer2.MeasureTableHeight(context, chart.__ne7f6c011776e8db7cd330b54(), bounds);
			if (neededHeight > chart.__ne7f6c011776e8db7cd330b54().axcm())
			{
				int growth = neededHeight - chart.__ne7f6c011776e8db7cd330b54().axcm();
				chart.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(neededHeight);
				chart.__ne7f6c011776e8db7cd330b54().axbx.Height += growth;
				GetRotatedCorners(chart);
				// In the flat case the table Y moves up by the growth so that it stays in the
				// strip freed at the bottom.
				if (chart.__n59e19706d51d39f66711c265() <= 0 || hidden)
				{
					bounds.Height -= growth;
					chart.__ne7f6c011776e8db7cd330b54().axbx.Y -= growth;
				}
				else
				{
					switch (octant)
					{
						case 0:
						case 3:
						case 4:
						case 7:
						case 8:
							bounds.Height -= growth + labelSpacing;
							chart.agaw().opr(ItemKind.AlignLeft);
							chart.agaw().__n6b86b273ff34fce19d6b804e(Alignment3.Bottom);
							chart.agaw().opr(Alignment3.Bottom);
							break;
						case 1:
						case 2:
						case 5:
						case 6:
							bounds.Height -= growth;
							chart.__ne7f6c011776e8db7cd330b54().axbx.Y -= growth;
							break;
					}
				}
				ShapeArranger.ArrangeShape(chart, bounds, hidden);
			}
		}
		if (!MathUtil.awzw(bounds) && chart.agbd().__n19581e27de7ced00ff1ce50b())
		{
			int axisLength = LayoutEngine2.EstimateAxisLength(context, chart.agbd(), hidden, chart.agbb().aqql(0), bounds);
			int axisLimit;
			if (hidden)
			{
				// The limit comes from a different agbh value depending on hidden. A zero limit
				// disables the check.
				axisLimit = MathUtil.awzs(chart.agbh().hjv());
			}
			else
			{
				axisLimit = MathUtil.awzs(chart.agbh().hjx());
			}
			// If more than 3 ticks would make the axis longer than the limit, the tick list is
			// cleared, the settings captured before layout are restored, and layout runs again
			// against the current bounds.
			if (autoRange && chart.agbd().opc.Count > 3 && axisLength > axisLimit && axisLimit != 0)
			{
				chart.agbd().opc.Clear();
				chart.agbd().__n2c624232cdd221771294dfbb(autoRange);
				chart.agbd().__n19581e27de7ced00ff1ce50b(axisSetting1);
				chart.agbd().__n7902699be42c8a8e46fbbb45(axisSetting2);
				chart.agbd().__ne7f6c011776e8db7cd330b54(axisSetting3);
				LayoutEngine2.ApplyCellLayout(context, chart.agbd(), rangeEnd, rangeStart, rangeFound, chart.agbd().opc, chart.agbb().aqql(0).mnn(), bounds, hidden, chart.agbb().aqql(0));
			}
		}
		if (!MathUtil.awzw(bounds) && chart.agaw().oqb().kbq() && chart.agaw().__n19581e27de7ced00ff1ce50b())
		{
			PositionAxisTitle(chart.agaw(), bounds, hidden, valueLabelSize, categoryLabelSize, categoryExtra);
		}
		if (!MathUtil.awzw(bounds) && chart.agbd().oqb().kbq() && chart.agbd().__n19581e27de7ced00ff1ce50b())
		{
			PositionAxisTitle(chart.agbd(), bounds, hidden, valueLabelSize, categoryLabelSize, categoryExtra);
		}
		if (!MathUtil.awzw(bounds) && chart.agbf().oqb().kbq() && chart.agbf().__n19581e27de7ced00ff1ce50b())
		{
			// The depth title offset is the measured label size, widened by the extra unless the
			// axis is AlignLeft.
			Size titleOffsetSize = depthLabelSize;
			if (chart.agbf().__n6f4b6612125fb3a0daecd279() != ItemKind.AlignLeft)
			{
				titleOffsetSize.Width += depthExtra;
			}
			PointF[] edges = GetRotatedEdges(chart);
			// The edge ends differ in Y only in octants 0, 3, 4, 7 and 8. Octants 0, 4 and 8 put
			// the title right of the edge midpoint, and 3 and 7 put it left; any other octant
			// keeps its X. Otherwise the title is centred on the edge, and only when the value is
			// not negative.
			if (edges[0].Y != edges[1].Y)
			{
				switch (octant)
				{
					case 0:
					case 4:
					case 8:
						chart.agbf().oqb().kbo().afxv.X = (int)(Math.Abs(edges[0].X + edges[1].X) / 2f + GetRotatedExtent(chart, titleOffsetSize));
						break;
					case 3:
					case 7:
						chart.agbf().oqb().kbo().afxv.X = (int)(Math.Abs(edges[0].X + edges[1].X) / 2f - chart.agbf().oqb().kbo().afxv.Width - GetRotatedExtent(chart, titleOffsetSize));
						break;
				}
				chart.agbf().oqb().kbo().afxv.Y = (int)(Math.Abs(edges[0].Y + edges[1].Y) / 2f);
			}
			else if (chart.__n59e19706d51d39f66711c265() >= 0)
			{
				chart.agbf().oqb().kbo().afxv.X = (int)((edges[0].X + edges[1].X) / 2f - chart.agbf().oqb().kbo().afxv.Width / 2);
			}
		}
		if (!MathUtil.awzw(bounds) && chart.__ne29c9c180c6279b0b02abd6a() && !hidden)
		{
			PointF[] tableCorners = GetRotatedCorners(chart);
			if (chart.__n59e19706d51d39f66711c265() > 0)
			{
				switch (octant)
				{
					case 0:
					case 3:
					case 4:
					case 7:
					case 8:
					{
						// The table starts at whichever of the two front corners has the smaller X
						// and spans their horizontal distance. Example: corners at X 75 and 275
						// give X 75 and width 200.
						int cornerIndex = tableCorners[0].X < tableCorners[1].X ? 0 : 1;
						chart.__ne7f6c011776e8db7cd330b54().axbx.X = (int)tableCorners[cornerIndex].X;
						chart.__ne7f6c011776e8db7cd330b54().axbx.Y = (int)tableCorners[cornerIndex].Y;
						chart.__ne7f6c011776e8db7cd330b54().axbx.Width = (int)Math.Abs(tableCorners[1].X - tableCorners[0].X);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Always calls LayoutPage first, so every position read here comes from that pass. Drawing
	/// order sets the stacking: shape, series, axis labels, titles, page title, table, then
	/// background last.
	/// </summary>
	internal static void DrawPage(ChartModel chart)
	{
		LayoutPage(chart);
		RenderContext context = chart.__n5feceb66ffc86f38d952786c();
		TextRenderingHint savedHint = chart.__n5feceb66ffc86f38d952786c().__n9400f1b21cb527d7fa3d3eab();
		SeriesCollection seriesList = chart.agbb();
		if (chart.agbb().Count == 0)
		{
			return;
		}
		if (LayoutEngine2.GetMaxGroupSize((IList)chart.agbb().aqqq()) == 0)
		{
			return;
		}
		bool hidden = LayoutEngine2.IsHiddenKind(chart.__n6b51d431df5d7f141cbececc());
		chart.agbc().afyu();
		int seriesType = chart.agbb().aqqo();
		// Scales are taken from agbh values for the value axis, and the category axis is
		// interpolated over the same two spans with the table applied.
		float horizontalScale = LayoutEngine2.InterpolateValue(chart.agbd(), (int)chart.agbh().hjt(), (int)chart.agbh().hjv(), hidden);
		double axisValue = chart.agbd().__n5f9c4ab08cac7457e9111a30();
		float verticalScale = LayoutEngine2.InterpolateValue(chart.agbd(), (int)(chart.agbh().hju() - chart.agbh().hjx()), (int)chart.agbh().hjx(), hidden);
		LayoutEngine2.InterpolateWithTable(chart.agaw(), (int)(chart.agbh().hju() - chart.agbh().hjx()), (int)chart.agbh().hjx(), hidden, chart.agbb());
		LayoutEngine2.InterpolateWithTable(chart.agaw(), (int)chart.agbh().hjt(), (int)chart.agbh().hjv(), hidden, chart.agbb());
		DataSeries firstSeries = (DataSeries)chart.agbb().aqqr()[0];
		// The first series decides whether agbc is handled by its own method or painted by
		// BoundsPainter.
		if (firstSeries.mnz())
		{
			chart.agbc().afyq();
		}
		else
		{
			BoundsPainter.akbv(context, chart.agbc());
		}
		Rectangle plotBounds = chart.agbc().afxu;
		// Every series label and every point label is given the plot rectangle width and height
		// before any builder runs.
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			SliceLabel seriesLabel = seriesList.aqql(seriesIndex).mmu();
			seriesLabel.aaqc().__nef2d127de37b942baad06145(chart.agbc().afxu.Width);
			seriesLabel.aaqc().__n6b86b273ff34fce19d6b804e(chart.agbc().afxu.Height);
			for (int pointIndex = 0; pointIndex < seriesList.aqqj(seriesIndex).__n4fc82b26aecb47d2868c4efb().Count; pointIndex++)
			{
				SliceLabel pointLabel = seriesList.aqql(seriesIndex).mnb().ong(pointIndex).xie();
				pointLabel.aaqc().__nef2d127de37b942baad06145(chart.agbc().afxu.Width);
				pointLabel.aaqc().__n6b86b273ff34fce19d6b804e(chart.agbc().afxu.Height);
			}
		}
		ShapeArranger.DrawShape(context, chart, hidden);
		// Series are drawn only when agbc().afyu() is false. Element kinds not listed in the
		// switch draw no series.
		if (!chart.agbc().afyu())
		{
			switch (chart.__n6b51d431df5d7f141cbececc())
			{
				case ElementKind2.Row:
					RowBuilder.kbe(context, chart, verticalScale, axisValue, seriesType);
					break;
				case ElementKind2.RowFlat:
					RowBuilder.kbe(context, chart, verticalScale, axisValue, seriesType, false);
					break;
				case ElementKind2.RowRaised:
					RowBuilder.kbe(context, chart, verticalScale, axisValue, seriesType, true);
					break;
				case ElementKind2.Weighted:
				case ElementKind2.Weighted2:
				case ElementKind2.Weighted3:
				case ElementKind2.Weighted4:
					TextBuilder.atue(context, chart, horizontalScale, axisValue, seriesType);
					break;
				case ElementKind2.Filled:
				case ElementKind2.Filled2:
				case ElementKind2.Filled3:
				case ElementKind2.Filled4:
					TextBuilder.atuf(context, chart, axisValue, seriesType);
					break;
				case ElementKind2.Plain:
				case ElementKind2.Plain2:
				case ElementKind2.Plain3:
				case ElementKind2.Plain4:
					TextBuilder.atue(context, chart, axisValue, seriesType);
					break;
				case ElementKind2.Outer:
				case ElementKind2.Outer2:
				case ElementKind2.Outer3:
				case ElementKind2.Outer4:
					LabelLayoutHelper.PlaceOuterLabels(context, chart, verticalScale, axisValue, seriesType);
					break;
				case ElementKind2.Ring:
				case ElementKind2.Ring2:
				case ElementKind2.Ring3:
				case ElementKind2.Ring4:
					LabelLayoutHelper.PlaceRingLabels(context, chart, verticalScale, axisValue, seriesType);
					break;
				case ElementKind2.Stacked:
				case ElementKind2.Stacked2:
				case ElementKind2.Stacked3:
				case ElementKind2.Stacked4:
					LabelLayoutHelper.PlaceStackedLabels(context, chart, axisValue, seriesType);
					break;
				case ElementKind2.Slice:
				case ElementKind2.Slice2:
				case ElementKind2.Slice3:
				case ElementKind2.Slice4:
					LabelLayoutHelper.PlaceSliceLabels(context, chart, axisValue, seriesType);
					break;
				case ElementKind2.Tree:
					LabelLayoutHelper.LayoutNodes(context, chart, verticalScale, axisValue, seriesType);
					break;
				case ElementKind2.Radial:
				case ElementKind2.RadialFilled:
					LabelLayout2.ApplySeriesLayout(context, chart);
					break;
			}
		}
		// AntiAlias is set only when both flags hold, and savedHint is restored under the same
		// test. Titles drawn after the restore therefore use the original hint.
		if (chart.agay().afyj().__nd4735e3a265e16eee03f5971() && chart.agbc().afyj().__nd4735e3a265e16eee03f5971())
		{
			chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
		}
		if (chart.agbd().__n19581e27de7ced00ff1ce50b())
		{
			if (hidden)
			{
				DashPainter.RenderAxisLabels(context, chart.agbd());
			}
			else
			{
				DashPainter.RenderCell(context, chart.agbd());
			}
		}
		if (chart.agaw().__n19581e27de7ced00ff1ce50b())
		{
			if (hidden)
			{
				DashPainter.RenderSeriesLabels(context, chart.agaw(), seriesType, plotBounds);
			}
			else
			{
				DashPainter.DrawLabelsAlongPath(context, chart.agaw(), seriesType, plotBounds, hidden);
			}
		}
		if (chart.agbf().__n19581e27de7ced00ff1ce50b())
		{
			DashPainter.DrawSegmentLabels(context, chart.agbf());
		}
		if (chart.agay().afyj().__nd4735e3a265e16eee03f5971() && chart.agbc().afyj().__nd4735e3a265e16eee03f5971())
		{
			chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(savedHint);
		}
		if (chart.agbd().oqb().kbq() && chart.agbd().__n19581e27de7ced00ff1ce50b())
		{
			DrawAxisTitle(chart, context, chart.agbd());
		}
		if (chart.agaw().oqb().kbq() && chart.agaw().__n19581e27de7ced00ff1ce50b())
		{
			DrawAxisTitle(chart, context, chart.agaw());
		}
		if (chart.agbf().oqb().kbq() && chart.agbf().__n19581e27de7ced00ff1ce50b())
		{
			DrawAxisTitle(chart, context, chart.agbf());
		}
		if (chart.agbg().kbq())
		{
			Painter.kbb(chart, chart.agbg());
		}
		if (chart.__ne29c9c180c6279b0b02abd6a())
		{
			if (chart.agay().afyj().__nd4735e3a265e16eee03f5971() && chart.agbc().afyj().__nd4735e3a265e16eee03f5971())
			{
				chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
			}
			GridRenderer2.DrawGrid(context, chart.__ne7f6c011776e8db7cd330b54(), hidden);
			if (chart.agay().afyj().__nd4735e3a265e16eee03f5971() && chart.agbc().afyj().__nd4735e3a265e16eee03f5971())
			{
				chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(savedHint);
			}
		}
		// The background branch mirrors the one in LayoutPage: radial kinds or a stored atuy use
		// mkq, and everything else uses mkn with hidden.
		if (chart.__nc6f3ac57944a531490cd3990())
		{
			if (chart.agay().afyj().__nd4735e3a265e16eee03f5971() && chart.agba().atve().afyj().__nd4735e3a265e16eee03f5971())
			{
				chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
			}
			if (chart.__n6b51d431df5d7f141cbececc() == ElementKind2.RadialFilled || chart.__n6b51d431df5d7f141cbececc() == ElementKind2.Radial || chart.agba().atuy)
			{
				BackgroundPainter.mkq(context, chart.agba(), firstSeries);
			}
			else
			{
				BackgroundPainter.mkn(context, chart.agba(), hidden, firstSeries);
			}
			if (chart.agay().afyj().__nd4735e3a265e16eee03f5971() && chart.agba().atve().afyj().__nd4735e3a265e16eee03f5971())
			{
				chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(savedHint);
			}
		}
	}

	/// <summary>
	/// Does nothing unless the kind is Radial or RadialFilled. The settings inside the loop are at
	/// chart and axis level, so they repeat unchanged for every series. LayoutPage has already
	/// returned for an empty collection.
	/// </summary>
	private static void PrepareRadialChart(ChartModel chart)
	{
		ElementKind2 kind = chart.__n6b51d431df5d7f141cbececc();
		if (kind != ElementKind2.Radial && kind != ElementKind2.RadialFilled)
		{
			return;
		}
		foreach (DataSeries series in chart.agbb())
		{
			if (series.mnd())
			{
				series.__nd4735e3a265e16eee03f5971(true);
			}
			chart.__nd4735e3a265e16eee03f5971(false);
			chart.agaw().__n4e07408562bedb8b60ce05c1(false);
			chart.agaw().oqb().kbo("");
			chart.agbd().__n4e07408562bedb8b60ce05c1(false);
			chart.agbd().oqb().kbo("");
			chart.agaw().opr().__n5feceb66ffc86f38d952786c(FillMode.Spaceless);
			chart.agaw().__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c(FillMode.Spaceless);
			chart.agbd().opr().__n5feceb66ffc86f38d952786c(FillMode.Spaceless);
			chart.agbd().__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c(FillMode.Spaceless);
		}
		// The chart value is kept in 1..90 through __n19581e27de7ced00ff1ce50b.
		if (chart.__n59e19706d51d39f66711c265() < 1)
		{
			chart.__n19581e27de7ced00ff1ce50b(1);
		}
		if (chart.__n59e19706d51d39f66711c265() > 90)
		{
			chart.__n19581e27de7ced00ff1ce50b(90);
		}
	}

	/// <summary>
	/// Builds four projected corners of a box centred on agbh().hjz() and hju(). The octant is
	/// written to the out parameter even when null is returned.
	/// </summary>
	private static PointF[] ComputeRotatedBox(ChartModel chart, out int octant)
	{
		PointF center = new PointF(chart.agbh().hjz(), chart.agbh().hju());
		// The angle is folded into 0..45. For example, 60 becomes 90-60 = 30, and 100 becomes 10.
		int angle = chart.__nc2356069e9d1e79ca9243781() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		octant = chart.__nc2356069e9d1e79ca9243781() / 45;
		float width;
		float depth;
		// Octants 0, 3, 4, 7 and 8 take width from hjv and depth from hjw. The other octants swap
		// them.
		switch (octant)
		{
			case 0:
			case 3:
			case 4:
			case 7:
			case 8:
				width = chart.agbh().hjv();
				depth = chart.agbh().hjw();
				break;
			default:
				width = chart.agbh().hjw();
				depth = chart.agbh().hjv();
				break;
		}
		// Example: depth 100, folded angle 30 and a value of 30 give skewX = 50 and skewY = 50.
		float skewX = depth * (float)Math.Sin(angle * Math.PI / 180d);
		float skewY = depth * (float)Math.Sin(chart.__n59e19706d51d39f66711c265() * Math.PI / 180d);
		PointF[] box = new PointF[4];
		switch (octant)
		{
			// Example for octant 0: centre (200,150), width 200 and both skews 50 give corners
			// (75,175), (275,175), (325,125) and (125,125). The span is 250, centred on 200.
			case 0:
			case 8:
				box[0].X = center.X - (width + skewX) / 2f;
				box[1].X = box[0].X + width;
				box[2].X = box[1].X + skewX;
				box[3].X = box[0].X + skewX;
				box[0].Y = center.Y + skewY / 2f;
				box[1].Y = box[0].Y;
				box[2].Y = box[1].Y - skewY;
				box[3].Y = box[2].Y;
				break;
			case 1:
				box[0].X = center.X - (width + skewX) / 2f;
				box[1].X = box[0].X + skewX;
				box[2].X = box[1].X + width;
				box[3].X = box[0].X + width;
				box[0].Y = center.Y - skewY / 2f;
				box[1].Y = box[0].Y + skewY;
				box[2].Y = box[1].Y;
				box[3].Y = box[0].Y;
				break;
			case 2:
				box[1].X = center.X - (width + skewX) / 2f;
				box[0].X = box[1].X + skewX;
				box[2].X = box[1].X + width;
				box[3].X = box[0].X + width;
				box[0].Y = center.Y - skewY / 2f;
				box[1].Y = box[0].Y + skewY;
				box[2].Y = box[1].Y;
				box[3].Y = box[0].Y;
				break;
			case 3:
				box[1].X = center.X - (width + skewX) / 2f;
				box[0].X = box[1].X + width;
				box[2].X = box[1].X + skewX;
				box[3].X = box[2].X + width;
				box[0].Y = center.Y - skewY / 2f;
				box[1].Y = box[0].Y;
				box[2].Y = box[1].Y + skewY;
				box[3].Y = box[2].Y;
				break;
			case 4:
				box[0].X = center.X + (width + skewX) / 2f;
				box[1].X = box[0].X - width;
				box[2].X = box[1].X - skewX;
				box[3].X = box[2].X + width;
				box[0].Y = center.Y - skewY / 2f;
				box[1].Y = box[0].Y;
				box[2].Y = box[1].Y + skewY;
				box[3].Y = box[2].Y;
				break;
			case 5:
				box[0].X = center.X + (width + skewX) / 2f;
				box[1].X = box[0].X - skewX;
				box[2].X = box[1].X - width;
				box[3].X = box[0].X - width;
				box[0].Y = center.Y + skewY / 2f;
				box[1].Y = box[0].Y - skewY;
				box[2].Y = box[1].Y;
				box[3].Y = box[0].Y;
				break;
			case 6:
				box[1].X = center.X + (width + skewX) / 2f;
				box[0].X = box[1].X - skewX;
				box[2].X = box[1].X - width;
				box[3].X = box[0].X - width;
				box[0].Y = center.Y + skewY / 2f;
				box[1].Y = box[0].Y - skewY;
				box[2].Y = box[1].Y;
				box[3].Y = box[0].Y;
				break;
			case 7:
				box[1].X = center.X + (width + skewX) / 2f;
				box[0].X = box[1].X - width;
				box[2].X = box[1].X - skewX;
				box[3].X = box[2].X - width;
				box[0].Y = center.Y + skewY / 2f;
				box[1].Y = box[0].Y;
				box[2].Y = box[1].Y - skewY;
				box[3].Y = box[2].Y;
				break;
			// Returns null for a negative rotation or one of 405 or more. Callers fall back to
			// zeroed points.
			default:
				return null;
		}
		return box;
	}

	/// <summary>
	/// Returns the front pair first and the back pair second. By the box formulas, corners 0 and 1
	/// share a Y in octants 0, 3, 4, 7 and 8, and differ by skewY in 1, 2, 5 and 6. The
	/// corner-based title and table code branches on this. A null box gives four zero points.
	/// </summary>
	internal static PointF[] GetRotatedCorners(ChartModel chart)
	{
		int octant;
		PointF[] box = ComputeRotatedBox(chart, out octant);
		PointF[] corners = new PointF[4];
		if (box == null)
		{
			return corners;
		}
		switch (octant)
		{
			case 2:
			case 3:
			case 4:
			case 5:
				corners[0] = box[3];
				corners[1] = box[2];
				corners[2] = box[0];
				corners[3] = box[1];
				break;
			default:
				corners[0] = box[0];
				corners[1] = box[1];
				corners[2] = box[3];
				corners[3] = box[2];
				break;
		}
		return corners;
	}

	/// <summary>
	/// Picks the side edge. Its two ends share a Y in octants 1, 2, 5 and 6 and differ by skewY in
	/// 0, 3, 4, 7 and 8, which is the opposite pattern from GetRotatedCorners. A null box gives two
	/// zero points.
	/// </summary>
	internal static PointF[] GetRotatedEdges(ChartModel chart)
	{
		int octant;
		PointF[] box = ComputeRotatedBox(chart, out octant);
		PointF[] edges = new PointF[2];
		if (box == null)
		{
			return edges;
		}
		if (octant >= 4 && octant <= 7)
		{
			edges[0] = box[0];
			edges[1] = box[3];
		}
		else
		{
			edges[0] = box[1];
			edges[1] = box[2];
		}
		return edges;
	}

	/// <summary>
	/// Returns one box corner chosen by octant. In octant 0 this is the front-left corner, (75,175)
	/// in the ComputeRotatedBox example. A null box gives PointF.Empty.
	/// </summary>
	internal static PointF GetAnchorPoint(ChartModel chart)
	{
		int octant;
		PointF[] box = ComputeRotatedBox(chart, out octant);
		if (box == null)
		{
			return PointF.Empty;
		}
		switch (octant)
		{
			case 1:
			case 4:
				return box[2];
			case 2:
			case 7:
				return box[1];
			case 3:
			case 6:
				return box[3];
			default:
				return box[0];
		}
	}

	/// <summary>
	/// The title is skipped when the axis's own chart reports afyu() true on agbc.
	/// </summary>
	private static void DrawAxisTitle(ChartModel chart, RenderContext context, ValueAxis axis)
	{
		if (axis.opx().agbc().afyu())
		{
			return;
		}
		Painter.kbb(chart, axis.oqb());
	}

	/// <summary>
	/// Returns the length along the axis plus the cross size times the sine of the folded angle.
	/// Example: a 40x10 size at rotation 30 is in octant 0, giving 40 + (int)(10*0.5) = 45.
	/// </summary>
	private static int GetRotatedExtent(ChartModel chart, Size size)
	{
		int angle = chart.__nc2356069e9d1e79ca9243781() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		int along;
		int across;
		switch (chart.__nc2356069e9d1e79ca9243781() / 45)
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
		int extra = (int)(across * Math.Sin(angle * Math.PI / 180d));
		return along + extra;
	}

	private static void PlaceAxisTitle(RenderContext context, ValueAxis axis, Rectangle plotArea, ref Rectangle bounds, bool hidden)
	{
		bool originalHidden = hidden;
		Size titleSize = Size.Empty;
		ChartModel chart = axis.opx();
		// A Reversed axis takes the opposite branch from its chart, so it is placed as if hidden
		// were flipped.
		if (axis.opy() == CellKind4.Reversed)
		{
			hidden = !hidden;
		}
		if (hidden)
		{
			// The title is measured within 80% of bounds. On the left, title width is reserved
			// from bounds when the anchor is too close to plotArea. On the right, the title is
			// placed against the right edge, centred vertically, and removed from the width.
			SizeF area = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.8f);
			titleSize = Painter.kbb(chart.__n5feceb66ffc86f38d952786c(), axis.oqb(), area);
			axis.oqb().kbo().afxv.Size = titleSize;
			PointF anchor = GetAnchorPoint(chart);
			if (anchor.X < chart.agbh().hjz())
			{
				int leftSpace = (int)(anchor.X - plotArea.X);
				if (leftSpace < titleSize.Width)
				{
					bounds.X += titleSize.Width;
					bounds.Width -= titleSize.Width;
				}
			}
			else
			{
				int rightSpace = (int)(bounds.Right - anchor.X);
				if (rightSpace < titleSize.Width)
				{
					axis.oqb().kbo().afxv.X = bounds.Right - titleSize.Width;
					axis.oqb().kbo().afxv.Y = bounds.Y + (bounds.Height - titleSize.Height) / 2;
					bounds.Width -= titleSize.Width;
				}
			}
			ShapeArranger.ArrangeShape(chart, bounds, hidden);
			return;
		}
		PointF[] corners = GetRotatedCorners(chart);
		// This branch returns without calling ShapeArranger.ArrangeShape, unlike the other
		// branches. The next step that cuts bounds arranges the shape.
		if (chart.__n59e19706d51d39f66711c265() == 0)
		{
			SizeF area = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
			titleSize = Painter.kbb(context, axis.oqb(), area);
			axis.oqb().kbo().afxv.Size = titleSize;
			axis.oqb().kbo().afxv.Y = bounds.Bottom - titleSize.Height - labelSpacing;
			int space = bounds.Bottom - (int)corners[0].Y;
			if (space < titleSize.Height + labelSpacing)
			{
				bounds.Height -= titleSize.Height + labelSpacing - space;
			}
			return;
		}
		if (chart.__n59e19706d51d39f66711c265() <= 0)
		{
			axis.oqb().kbo("");
			return;
		}
		// Front corners at equal Y mean the title goes at the bottom. Its Y is measured from
		// plotArea when not originally hidden, and from bounds otherwise.
		if (corners[0].Y == corners[1].Y)
		{
			SizeF area = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
			titleSize = Painter.kbb(context, axis.oqb(), area);
			axis.oqb().kbo().afxv.Size = titleSize;
			if (!originalHidden)
			{
				axis.oqb().kbo().afxv.Y = plotArea.Bottom - titleSize.Height - labelSpacing * 4;
			}
			else
			{
				axis.oqb().kbo().afxv.Y = bounds.Bottom - titleSize.Height - labelSpacing;
			}
			// Example: bounds.Bottom 300 and corner Y 290 leave 10. A title 12 high plus spacing 2
			// needs 14, so the height loses 4.
			int space = bounds.Bottom - (int)corners[0].Y;
			if (space < titleSize.Height + labelSpacing)
			{
				bounds.Height -= titleSize.Height + labelSpacing - space;
			}
		}
		else
		{
			// For a slanted front edge the title is measured within only 30% of bounds and kept
			// clear of the edge midpoint, which is truncated before halving. Octants 1 and 5 need
			// room on the left, and 2 and 6 on the right.
			SizeF area = new SizeF(bounds.Width * 0.3f, bounds.Height * 0.3f);
			titleSize = Painter.kbb(context, axis.oqb(), area);
			axis.oqb().kbo().afxv.Size = titleSize;
			int centerX = (int)Math.Abs(corners[0].X + corners[1].X) / 2;
			switch (chart.__nc2356069e9d1e79ca9243781() / 45)
			{
				case 1:
				case 5:
					if (centerX - bounds.X < titleSize.Width)
					{
						int shift = titleSize.Width - (centerX - bounds.X);
						bounds.X += shift;
						bounds.Width -= shift;
					}
					break;
				case 2:
				case 6:
					if (bounds.Right - centerX < titleSize.Width)
					{
						int shift = titleSize.Width - (bounds.Right - centerX);
						bounds.Width -= shift;
					}
					break;
			}
			int centerY = (int)Math.Abs(corners[0].Y + corners[1].Y) / 2;
			if (bounds.Bottom - centerY < titleSize.Height)
			{
				bounds.Height -= titleSize.Height + labelSpacing - (bounds.Bottom - centerY);
			}
		}
		ShapeArranger.ArrangeShape(chart, bounds, hidden);
	}

	/// <summary>
	/// Same layout rules as the non-hidden part of PlaceAxisTitle, but based on the side edge from
	/// GetRotatedEdges. Here octants 0, 4 and 8 need room on the right, and 3 and 7 on the left.
	/// </summary>
	private static void PlaceDepthAxisTitle(RenderContext context, ValueAxis axis, ref Rectangle bounds)
	{
		Size titleSize = Size.Empty;
		ChartModel chart = axis.opx();
		PointF[] edges = GetRotatedEdges(chart);
		// The zero-elevation branch returns, so only a negative elevation clears the title below.
		if (chart.__n59e19706d51d39f66711c265() == 0)
		{
			SizeF area = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
			titleSize = Painter.kbb(context, axis.oqb(), area);
			axis.oqb().kbo().afxv.Size = titleSize;
			axis.oqb().kbo().afxv.Y = bounds.Bottom - titleSize.Height - labelSpacing;
			int space = bounds.Bottom - (int)edges[0].Y;
			if (space < titleSize.Height + labelSpacing)
			{
				bounds.Height -= titleSize.Height + labelSpacing - space;
			}
			return;
		}
		if (chart.__n59e19706d51d39f66711c265() <= 0)
		{
			axis.oqb().kbo("");
			return;
		}
		// Edge ends at equal Y place the title at the bottom, and the height is cut only by the
		// part of title plus spacing that does not fit below the edge.
		if (edges[0].Y == edges[1].Y)
		{
			SizeF area = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
			titleSize = Painter.kbb(context, axis.oqb(), area);
			axis.oqb().kbo().afxv.Size = titleSize;
			axis.oqb().kbo().afxv.Y = bounds.Bottom - titleSize.Height - labelSpacing;
			int space = bounds.Bottom - (int)edges[0].Y;
			if (space < titleSize.Height + labelSpacing)
			{
				bounds.Height -= titleSize.Height + labelSpacing - space;
			}
		}
		else
		{
			SizeF area = new SizeF(bounds.Width * 0.3f, bounds.Height * 0.3f);
			titleSize = Painter.kbb(context, axis.oqb(), area);
			axis.oqb().kbo().afxv.Size = titleSize;
			int centerX = (int)Math.Abs(edges[0].X + edges[1].X) / 2;
			switch (chart.__nc2356069e9d1e79ca9243781() / 45)
			{
				case 0:
				case 4:
				case 8:
					if (bounds.Right - centerX < titleSize.Width)
					{
						int shift = titleSize.Width - (bounds.Right - centerX);
						bounds.Width -= shift;
					}
					break;
				case 3:
				case 7:
					if (centerX - bounds.X < titleSize.Width)
					{
						int shift = titleSize.Width - (centerX - bounds.X);
						bounds.X += shift;
						bounds.Width -= shift;
					}
					break;
			}
			int centerY = (int)Math.Abs(edges[0].Y + edges[1].Y) / 2;
			if (bounds.Bottom - centerY < titleSize.Height)
			{
				bounds.Height -= titleSize.Height + labelSpacing - (bounds.Bottom - centerY);
			}
		}
		ShapeArranger.ArrangeShape(chart, bounds, false);
	}

	/// <summary>
	/// Only sets title positions; the title sizes were already stored by PlaceAxisTitle. A Reversed
	/// axis uses the value-label size and flips the anchor choice. Otherwise the category label
	/// size is widened by extraWidth unless the axis is AlignLeft.
	/// </summary>
	private static void PositionAxisTitle(ValueAxis axis, Rectangle bounds, bool hidden, Size reversedLabelSize, Size labelSize, int extraWidth)
	{
		bool useAnchor = hidden;
		Size offset;
		ChartModel chart = axis.opx();
		if (axis.opy() == CellKind4.Reversed)
		{
			offset = reversedLabelSize;
			useAnchor = !hidden;
		}
		else
		{
			offset = labelSize;
			if (axis.__n6f4b6612125fb3a0daecd279() != ItemKind.AlignLeft)
			{
				offset.Width += extraWidth;
			}
		}
		if (useAnchor)
		{
			Size titleSize = axis.oqb().kbo().afxv.Size;
			PointF anchor = GetAnchorPoint(chart);
			// The title sits left of the anchor, past the label offset unless AlignLeft. It is
			// centred vertically around the anchor Y minus half of agbh().hjx().
			if (anchor.X < chart.agbh().hjz())
			{
				axis.oqb().kbo().afxv.X = axis.__n6f4b6612125fb3a0daecd279() == ItemKind.AlignLeft ? (int)(anchor.X - titleSize.Width) : (int)(anchor.X - offset.Width - titleSize.Width);
				axis.oqb().kbo().afxv.Y = (int)(anchor.Y - chart.agbh().hjx() / 2f - titleSize.Height / 2);
				return;
			}
			// When the right side is too narrow, the title keeps the position it already had.
			int rightSpace = (int)(bounds.Right - anchor.X);
			if (rightSpace < titleSize.Width)
			{
				return;
			}
			axis.oqb().kbo().afxv.X = axis.__n6f4b6612125fb3a0daecd279() == ItemKind.AlignLeft ? (int)anchor.X : (int)(anchor.X + offset.Width);
			axis.oqb().kbo().afxv.Y = (int)(anchor.Y - chart.agbh().hjx() / 2f - titleSize.Height / 2);
			return;
		}
		PointF[] corners = GetRotatedCorners(chart);
		// Front corners at equal Y only centre the title on X, and only for a non-negative value.
		// The Y set earlier stays.
		if (corners[0].Y == corners[1].Y)
		{
			if (chart.__n59e19706d51d39f66711c265() >= 0)
			{
				axis.oqb().kbo().afxv.X = (int)((corners[0].X + corners[1].X) / 2f - axis.oqb().kbo().afxv.Width / 2);
			}
			return;
		}
		int rotation = chart.__nc2356069e9d1e79ca9243781();
		// Rotations of 45..89 and 225..269 (octants 1 and 5) put the title left of the front edge
		// midpoint. Others put it right, pushed out by the rotated label extent.
		if ((rotation >= 45 && rotation < 90) || (rotation >= 225 && rotation < 270))
		{
			axis.oqb().kbo().afxv.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f - axis.oqb().kbo().afxv.Width - GetRotatedExtent(chart, offset));
		}
		else
		{
			axis.oqb().kbo().afxv.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f + GetRotatedExtent(chart, offset));
		}
		axis.oqb().kbo().afxv.Y = (int)(Math.Abs(corners[0].Y + corners[1].Y) / 2f);
	}

	/// <summary>
	/// Adds the mna() item of each aqqr series to the depth axis ticks and sets the axis span to
	/// the series count. Example: 3 series give 0 and 3.0, and the last value set is half of a
	/// value derived from them.
	/// </summary>
	private static void PopulateDepthAxis(ChartModel chart)
	{
		ValueAxis axis = chart.agbf();
		ArrayList items = chart.agbf().opc;
		IList seriesList = chart.agbb().aqqr();
		for (int index = 0; index < seriesList.Count; index++)
		{
			DataSeries series = (DataSeries)seriesList[index];
			items.Add(series.mna());
		}
		axis.__n4e07408562bedb8b60ce05c1(0d);
		axis.opr((double)seriesList.Count);
		axis.__n4b227777d4dd1fc61c6f884f((double)axis.__nb7a56873cd771f2c446d369b());
		axis.__ne7f6c011776e8db7cd330b54(axis.__n8527a891e224136950ff32ca() / 2d);
	}

	/// <summary>
	/// Only RowFlat and RowRaised get 20 through __n2c624232cdd221771294dfbb. Other kinds keep
	/// their current value.
	/// </summary>
	private static void ApplyDefaultGap(ChartModel chart)
	{
		if (chart.__n6b51d431df5d7f141cbececc() == ElementKind2.RowFlat || chart.__n6b51d431df5d7f141cbececc() == ElementKind2.RowRaised)
		{
			chart.__n2c624232cdd221771294dfbb(20);
		}
	}

	/// <summary>
	/// Runs once before first use. The two margins copy LayoutEngine2 values, and labelSpacing is
	/// fixed at 2.
	/// </summary>
	static PageLayout2()
	{
		edgeMargin = LayoutEngine2.EdgeMargin;
		gap = LayoutEngine2.Gap;
		labelSpacing = 2;
	}
}
