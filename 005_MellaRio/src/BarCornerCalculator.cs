/*
 * Lays out and paints the text and furniture around a 3-D bar-style chart: title, legend, axis
 * labels and titles, data table and depth axis. LayoutLabels starts from the whole chart rectangle
 * and cuts plotArea down one item at a time. After each cut it calls Bar3DPainter.DrawBar again
 * with the new rectangle, so the next measurement works from the updated geometry. DrawLabels
 * first runs LayoutLabels, then paints background, per-kind series labels, axes, titles, table and
 * legend, switching the canvas text hint to AntiAlias around some steps and back afterwards.
 * ComputeSliceCorners turns the rotation value (__n9ddb966ab2d989ea7044e527, quadrant = value /
 * 45) and the angle __n5668df047f31638b7bcb1bb2 into a four-point floor outline. Three accessors
 * read that outline to decide where titles and labels fit.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

/// <summary>
/// Only static members, so the struct holds no per-instance state and every caller shares the three
/// layout constants.
/// </summary>
internal struct BarCornerCalculator
{
	/// <summary>
	/// Gap kept on every side of the chart when the first plot rectangle is built; the chart title
	/// is also placed at this Y.
	/// </summary>
	private static int OuterMargin = ChartUtils.int_0;

	private static int ItemSpacing = ChartUtils.int_1;

	/// <summary>
	/// Padding stripped from each side of the plot before the first DrawBar, and also the gap kept
	/// under bottom axis titles. With 2, a 400-wide area loses 4 pixels.
	/// </summary>
	private static int InnerPadding = 2;

	/// <summary>
	/// Shrinks plotArea in a fixed order and writes positions into the chart model. The order is
	/// title, legend, outside labels, inner plot rectangle, axis titles, data table, depth labels,
	/// value labels, category labels, table growth, and finally title positions. Each later step
	/// measures against the area left by the earlier ones, so reordering changes every placement.
	/// It returns without touching anything when there are no series or when ChartUtils.smethod_31
	/// reports zero for method_20.
	/// </summary>
	internal static void LayoutLabels(ChartModel chart)
	{
		IGraphicsCanvas canvas = chart.__n0961b355f556faa2ab4820cc();
		chart.__n0961b355f556faa2ab4820cc().GetTextRenderingHint();
		SeriesCollection2 series = chart.method_7();
		// Empty input stops layout here, before any flag or rectangle is written.
		if (chart.method_7().Count == 0 || ChartUtils.smethod_31(chart.method_7().method_20()) == 0)
		{
			return;
		}
		// Each of the two flags is set only when its list from __n960553b088de11c253c854e1 has
		// entries. A false value is never written back here.
		if (chart.__n960553b088de11c253c854e1().imethod_0().Count > 0)
		{
			chart.method_7().bool_0 = true;
		}
		if (chart.__n960553b088de11c253c854e1().imethod_1().Count > 0)
		{
			chart.method_7().bool_1 = true;
		}
		// The results of smethod_88 and smethod_89 over the two lists are stored on the series
		// collection before validation reads it.
		chart.method_7().method_5(ChartUtils.smethod_88(chart.method_7().imethod_0()));
		chart.method_7().method_8(ChartUtils.smethod_88(chart.method_7().imethod_1()));
		chart.method_7().method_1(ChartUtils.smethod_89(chart.method_7().imethod_0()));
		chart.method_7().method_3(ChartUtils.smethod_89(chart.method_7().imethod_1()));
		// smethod_2 reports a problem as text. Any non-empty result aborts layout with
		// ArgumentException before any geometry is computed, so DrawLabels paints nothing either.
		string error = ChartUtils.smethod_2(chart);
		if (error != "")
		{
			throw new ArgumentException(error);
		}
		// Kind-specific defaults run before the horizontal clamp below. For a kind handled in both
		// places, the 0–44 limit applied later decides the upper bound.
		ApplySpecialKindDefaults(chart);
		ChartUtils.smethod_7(chart);
		ApplyGapDefault(chart);
		ChartHelpers.ApplyLogScale(chart.method_1(), chart.method_9(), chart.method_7(), chart.method_7().method_9(0));
		bool isHorizontal = ChartUtils.smethod_9(chart.__n991d20d00bd0d38a1b51956d());
		bool hasDepthAxis = Bar3DPainter.IsExtrudedShape(chart);
		// For horizontal kinds, both angles are held in 0..44. Since 44 / 45 is 0, every later
		// quadrant switch sees quadrant 0 for these charts.
		if (isHorizontal)
		{
			if (chart.__n5668df047f31638b7bcb1bb2() < 0)
			{
				chart.__naacca3427c65e4801a644890(0);
			}
			if (chart.__n5668df047f31638b7bcb1bb2() > 44)
			{
				chart.__naacca3427c65e4801a644890(44);
			}
			if (chart.__n9ddb966ab2d989ea7044e527() < 0)
			{
				chart.__n799c72659f2c401b3235e018(0);
			}
			if (chart.__n9ddb966ab2d989ea7044e527() > 44)
			{
				chart.__n799c72659f2c401b3235e018(44);
			}
		}
		// Without the extruded shape, the method_11 axis gets an empty title and its
		// __n66f9aa37dcbc3d4e340961a0 flag is turned off. Later depth checks then skip it.
		if (!hasDepthAxis)
		{
			chart.method_11().method_14().imethod_4("");
			chart.method_11().__n66f9aa37dcbc3d4e340961a0(false);
		}
		int spacing = ChartUtils.int_1;
		// Starts from the full chart size less OuterMargin on each side: a 600 by 400 chart gives
		// width 600 − 2·OuterMargin. Only the height is floored at zero below, so a very narrow
		// chart can still yield a negative width.
		Rectangle plotArea = new Rectangle(OuterMargin, OuterMargin, chart.__n978b63399f0c1b0421ab4d4b() - OuterMargin * 2, chart.__nde1d977e385a8f47558e30b5() - OuterMargin * 2);
		if (plotArea.Height < 0)
		{
			plotArea.Height = 0;
		}
		// The title is measured within 80% of the area and centered on the full chart width. For a
		// chart 600 wide and a title 200 wide, X is 200. Then the plot top moves down by title
		// height plus spacing.
		if (chart.method_12().method_2())
		{
			SizeF availableSize = new SizeF(plotArea.Width * 0.8f, plotArea.Height * 0.8f);
			Size titleSize = CellTextRenderer.MeasureCellSize(canvas, chart.method_12(), availableSize);
			chart.method_12().method_0().rectangle_1.X = (chart.__n978b63399f0c1b0421ab4d4b() - titleSize.Width) / 2;
			chart.method_12().method_0().rectangle_1.Y = OuterMargin;
			chart.method_12().method_0().rectangle_1.Size = titleSize;
			plotArea.Y += titleSize.Height + spacing;
			plotArea.Height -= titleSize.Height + spacing;
		}
		// This flag is stored on method_6 and read again in DrawLabels to pick the same legend
		// painter used for the layout here.
		bool singleSeriesLegend = LineDrawer.smethod_9(chart);
		chart.method_6().bool_0 = singleSeriesLegend;
		ChartUtils.smethod_6(chart);
		// The legend takes space only when __n4291443b4e9998a98e76daf0 is set. DrawLabels uses the
		// same flag to decide whether to paint it. Both branches cut plotArea through the ref
		// argument.
		if (chart.__n4291443b4e9998a98e76daf0())
		{
			// Kinds const_48 and const_45, or the single-series case, lay the legend out from the
			// first series alone. Every other chart goes through smethod_29 and then smethod_23.
			if ((chart.__n991d20d00bd0d38a1b51956d() == ChartKind.const_48 || chart.__n991d20d00bd0d38a1b51956d() == ChartKind.const_45) | singleSeriesLegend)
			{
				ChartSeries2 firstSeries = (ChartSeries2)chart.method_7().method_21()[0];
				LineDrawer.smethod_19(canvas, chart.method_6(), firstSeries, ref plotArea);
			}
			else
			{
				ChartUtils.smethod_29(chart);
				LineDrawer.smethod_23(canvas, chart.method_6(), ref plotArea);
			}
		}
		OutsideLabelHelper.smethod_0(chart, ref plotArea);
		// The area left after legend and outside labels is recorded on method_8 before the inner
		// plot rectangle is chosen.
		chart.method_8().rectangle_1 = new Rectangle(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
		// When __n5e790ab423e3620499f86daa is false, the stored rectangle from method_8 is used
		// instead of the computed one.
		if (!chart.method_8().__n5e790ab423e3620499f86daa())
		{
			chart.method_32(chart.method_8().__n1df24dcb7f2dfd468b38b649());
			// Position plus size may not exceed 4000. A stored 3900 with size 300 gets its
			// position reset to 4000 − 300 = 3700.
			if (chart.method_8().__n38e8929c717b150baa7e2ae0() + chart.method_8().__ne8c74363388ce758c19ad555() > 4000)
			{
				chart.method_8().__nb475a8fb2b1e0c8948285181(4000 - chart.method_8().__ne8c74363388ce758c19ad555());
			}
			if (chart.method_8().__n75a4334ef12edd024fa2588a() + chart.method_8().__na3648ac03c354f197f5ae1ee() > 4000)
			{
				chart.method_8().__nbcc102812d00f58d89978567(4000 - chart.method_8().__na3648ac03c354f197f5ae1ee());
			}
			plotArea.X = chart.method_8().method_8();
			plotArea.Y = chart.method_8().method_9();
			plotArea.Width = chart.method_8().method_6();
			plotArea.Height = chart.method_8().method_7();
			// The area is pushed 5 pixels in from its stored origin, then trimmed to stay 5 pixels
			// inside the chart. Example: X 590 with width 30 in a 600-wide chart becomes X 595,
			// Right+5 = 630 > 600, so width = 600 − 5 − 595 = 0.
			plotArea.X += 5;
			plotArea.Y += 5;
			if (plotArea.Right + 5 > chart.__n978b63399f0c1b0421ab4d4b())
			{
				plotArea.Width = chart.__n978b63399f0c1b0421ab4d4b() - 5 - plotArea.X;
			}
			if (plotArea.Bottom + 5 > chart.__nde1d977e385a8f47558e30b5())
			{
				plotArea.Height = chart.__nde1d977e385a8f47558e30b5() - 5 - plotArea.Y;
			}
			if (chart.__n991d20d00bd0d38a1b51956d() == ChartKind.const_45 || chart.__n991d20d00bd0d38a1b51956d() == ChartKind.const_48)
			{
				OutsideLabelHelper.smethod_1(ref plotArea, chart, 0);
				int inset = ChartUtils.int_2;
				// Passes method_32 a rectangle moved out by inset and scaled by (1 −
				// 2·inset/chartSize). With inset 10 and chart width 500, a plot width of 400
				// becomes 400 × 0.96 = 384.
				chart.method_32(new Rectangle(plotArea.X - inset, plotArea.Y - inset, ChartHelpers.RoundHalfUp((float)plotArea.Width * (1f - 2f * (float)inset / (float)chart.__n978b63399f0c1b0421ab4d4b())), ChartHelpers.RoundHalfUp((float)plotArea.Height * (1f - 2f * (float)inset / (float)chart.__nde1d977e385a8f47558e30b5()))));
			}
			chart.method_8().rectangle_1 = new Rectangle(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
		}
		else
		{
			int inset = ChartUtils.int_2;
			// Same outward rectangle as in the kind-specific branch, used when
			// __n5e790ab423e3620499f86daa is set and the computed area is kept.
			chart.method_32(new Rectangle(plotArea.X - inset, plotArea.Y - inset, ChartHelpers.RoundHalfUp((float)plotArea.Width * (1f - 2f * (float)inset / (float)chart.__n978b63399f0c1b0421ab4d4b())), ChartHelpers.RoundHalfUp((float)plotArea.Height * (1f - 2f * (float)inset / (float)chart.__nde1d977e385a8f47558e30b5()))));
		}
		chart.method_28(new RectangleF(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height));
		chart.method_8().rectangle_1 = new Rectangle(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
		// hasRange, minValue and maxValue feed smethod_46 here and again if the value-axis labels
		// are rebuilt at the end.
		bool hasRange = ChartUtils.smethod_32(series.method_20(), out double minValue, out double maxValue, chart.method_9());
		// These four settings are captured before smethod_46 runs. If the value-axis labels are
		// rebuilt below, they are written back first so the rebuild starts from the same inputs.
		bool axisOption1 = chart.method_9().__naed1411644ee2f5e1bf6863f();
		bool axisOption2 = chart.method_9().__n8107ffd3886da2b49efbae0b();
		bool axisOption3 = chart.method_9().__n84f3696aeae4810d73853386();
		bool axisOption4 = chart.method_9().__nae603161b5be1729ac2d4f58();
		// Copies of the range kept for the horizontal smethod_61 call further down.
		double savedMax = maxValue;
		double savedMin = minValue;
		// Fills arrayList_1 of the value axis (method_9) and the category axis (method_1) with
		// their labels for the current plot size.
		ChartUtils.smethod_46(canvas, chart.method_9(), maxValue, minValue, hasRange, chart.method_9().arrayList_1, chart.__n991d20d00bd0d38a1b51956d(), plotArea, isHorizontal, series.method_9(0));
		ChartUtils.smethod_65(canvas, chart.method_1(), chart.method_1().arrayList_1, plotArea, chart.__n991d20d00bd0d38a1b51956d(), series, isHorizontal);
		if (hasDepthAxis)
		{
			// The method_11 axis gets one category per series; see FillDepthAxisCategories.
			FillDepthAxisCategories(chart);
		}
		plotArea.X += InnerPadding;
		plotArea.Y += InnerPadding;
		plotArea.Width -= 2 * InnerPadding;
		plotArea.Height -= 2 * InnerPadding;
		// First bar geometry pass on the padded area. Anchor and corner helpers called after this
		// point read the chart values it leaves behind.
		Bar3DPainter.DrawBar(chart, plotArea, isHorizontal);
		AxisCalculator.smethod_42(chart);
		// Snapshot used by PlaceAxisTitle so that a title's room is measured from the area as it
		// was before any title cut into it.
		Rectangle initialArea = new Rectangle(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
		// Titles claim space in a fixed order: category axis, value axis, then depth axis. Each
		// one is skipped once an earlier step has emptied plotArea.
		if (!ChartHelpers.IsEmptyRectangle(plotArea) && chart.method_1().method_14().method_2() && chart.method_1().__n2862fb3fb6b653ee25353f44())
		{
			PlaceAxisTitle(canvas, chart.method_1(), initialArea, ref plotArea, isHorizontal);
		}
		if (!ChartHelpers.IsEmptyRectangle(plotArea) && chart.method_9().method_14().method_2() && chart.method_9().__n2862fb3fb6b653ee25353f44())
		{
			PlaceAxisTitle(canvas, chart.method_9(), initialArea, ref plotArea, isHorizontal);
		}
		if (!ChartHelpers.IsEmptyRectangle(plotArea) & hasDepthAxis && chart.method_11().method_14().method_2() && chart.method_11().__n2862fb3fb6b653ee25353f44())
		{
			PlaceDepthAxisTitle(canvas, chart.method_11(), ref plotArea);
		}
		bool titleOutside = false;
		// Quadrant of the rotation: 100 gives 2, 300 gives 6. The data table and depth title
		// switches use the same grouping as ComputeSliceCorners.
		int quadrant = chart.__n9ddb966ab2d989ea7044e527() / 45;
		// The data table is measured as header plus rows. A header 30 high with rows 60 high
		// reserves 90 pixels.
		if (!ChartHelpers.IsEmptyRectangle(plotArea) && chart.__n0af72d3f56f39a01b652fd81())
		{
			ChartUtils.smethod_28(chart);
			Size headerSize = ListPainter.MeasureContent(canvas, chart.method_4(), plotArea);
			chart.method_4().method_10(headerSize);
			int rowsHeight = ListPainter.MeasureHeight(canvas, chart.method_4(), plotArea);
			chart.method_4().method_12(rowsHeight);
			int tableHeight = headerSize.Height + rowsHeight;
			chart.method_4().rectangle_0.Height = tableHeight;
			GetSliceCorners(chart);
			// With a non-positive angle, a horizontal chart, or quadrants 1, 2, 5 and 6, the table
			// goes directly under the plot, offset right by the header width. A quadrant outside
			// 0–8 matches no case and leaves plotArea and the table position unchanged.
			if (chart.__n5668df047f31638b7bcb1bb2() <= 0 | isHorizontal)
			{
				plotArea.Height -= tableHeight;
				chart.method_4().rectangle_0.X = plotArea.X + headerSize.Width;
				chart.method_4().rectangle_0.Y = plotArea.Bottom;
				chart.method_4().rectangle_0.Width = plotArea.Width - headerSize.Width;
			}
			else
			{
				switch (quadrant)
				{
				case 1:
				case 2:
				case 5:
				case 6:
					plotArea.Height -= tableHeight;
					chart.method_4().rectangle_0.X = plotArea.X + headerSize.Width;
					chart.method_4().rectangle_0.Y = plotArea.Bottom;
					chart.method_4().rectangle_0.Width = plotArea.Width - headerSize.Width;
					break;
				case 0:
				case 3:
				case 4:
				case 7:
				case 8:
					// In quadrants 0, 3, 4, 7 and 8 the plot also gives up the header width on the
					// left plus InnerPadding below. The table X and Y are set later from the floor
					// corners.
					plotArea.Height -= tableHeight + InnerPadding;
					plotArea.X += headerSize.Width;
					plotArea.Width -= headerSize.Width;
					chart.method_1().imethod_40(HashKind.Value3);
					chart.method_1().imethod_24(StreamKind.Value2);
					chart.method_1().imethod_32(StreamKind.Value2);
					break;
				}
			}
			Bar3DPainter.DrawBar(chart, plotArea, isHorizontal);
		}
		// Fixed boundary that the depth and category label bounds are checked against. Later cuts
		// to plotArea do not move it.
		Rectangle reducedArea = new Rectangle(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
		int categoryCount = chart.method_7().method_12();
		// Depth label size is measured now and reused at the end to offset the depth title.
		Size depthLabelSize = AxisCalculator.smethod_43(canvas, chart.method_11(), plotArea, series.Count, false, series.method_9(0));
		int depthTickSpacing = chart.method_11().method_13().method_1();
		// Each side where the depth labels extend past reducedArea minus margin trims plotArea by
		// the overflow. With reducedArea.Right 500, margin 5 and labels ending at 520, width drops
		// by 25.
		if (!ChartHelpers.IsEmptyRectangle(plotArea) && chart.method_11().__nf149f6336600b217808ac1f1() != HashKind.Value3 && chart.method_11().__n2862fb3fb6b653ee25353f44() && hasDepthAxis)
		{
			Rectangle depthLabelBounds = AxisCalculator.smethod_45(canvas, chart.method_11(), categoryCount, isHorizontal);
			if (!depthLabelBounds.IsEmpty && depthLabelBounds.Width > 0 && depthLabelBounds.Height > 0)
			{
				int margin = spacing;
				if (depthLabelBounds.Right > reducedArea.Right - margin)
				{
					plotArea.Width -= depthLabelBounds.Right - (reducedArea.Right - margin);
				}
				if (depthLabelBounds.Bottom > reducedArea.Bottom - margin)
				{
					plotArea.Height -= depthLabelBounds.Bottom - (reducedArea.Bottom - margin);
				}
				if (depthLabelBounds.X < reducedArea.X + margin)
				{
					int shiftX = reducedArea.X + margin - depthLabelBounds.X;
					plotArea.X += shiftX;
					plotArea.Width -= shiftX;
				}
				if (depthLabelBounds.Y < reducedArea.Y + margin)
				{
					int shiftY = reducedArea.Y + margin - depthLabelBounds.Y;
					plotArea.Y += shiftY;
					plotArea.Height -= shiftY;
				}
			}
			Bar3DPainter.DrawBar(chart, plotArea, false);
		}
		// Measured once here. PositionAxisTitle reuses this size, so the value labels are assumed
		// to keep it.
		Size valueLabelSize = AxisCalculator.smethod_20(canvas, chart.method_9(), series.method_9(0), isHorizontal);
		if (!ChartHelpers.IsEmptyRectangle(plotArea) && chart.method_9().__nf149f6336600b217808ac1f1() != HashKind.Value3 && chart.method_9().__n2862fb3fb6b653ee25353f44())
		{
			if (!isHorizontal)
			{
				// The anchor's side of the center X (method_13().method_13()) decides whether the
				// value labels sit on the left or the right.
				PointF valueAnchor = GetSliceAnchorPoint(chart);
				if (valueAnchor.X < chart.method_13().method_13())
				{
					int room = (int)(valueAnchor.X - plotArea.X);
					// titleOutside stays false, so the value-axis title width is always taken off
					// the room. Anchor 80, plot X 20 and title 30 leave 30. Labels 45 wide then
					// shift the plot right by 45.
					if (!titleOutside)
					{
						room -= chart.method_9().method_14().method_0().rectangle_1.Size.Width;
					}
					if (room < valueLabelSize.Width)
					{
						plotArea.X += valueLabelSize.Width;
						plotArea.Width -= valueLabelSize.Width;
					}
				}
				else if ((int)(plotArea.Right - valueAnchor.X) < valueLabelSize.Width)
				{
					plotArea.Width -= valueLabelSize.Width;
				}
				// For a non-negative angle, space below the anchor is checked against half the
				// label height. For a negative angle, the space above is checked instead and the
				// top moves down.
				if (chart.__n5668df047f31638b7bcb1bb2() >= 0)
				{
					if (chart.method_27().Bottom - valueAnchor.Y < valueLabelSize.Height / 2)
					{
						plotArea.Height -= valueLabelSize.Height / 2;
					}
				}
				else if (valueAnchor.Y - chart.method_13().method_11() - chart.method_27().Y < valueLabelSize.Height / 2)
				{
					plotArea.Y += valueLabelSize.Height / 2;
					plotArea.Height -= valueLabelSize.Height / 2;
				}
			}
			else
			{
				PointF[] floorCorners = GetSliceCorners(chart);
				int labelHeight = valueLabelSize.Height;
				// Horizontal charts check the room under the first floor corner. Bottom 400,
				// corner Y 390 and labels 16 high cut the height by 16 − 10 = 6.
				if (plotArea.Bottom - (int)floorCorners[0].Y < labelHeight)
				{
					plotArea.Height = plotArea.Height - labelHeight + (plotArea.Bottom - (int)floorCorners[0].Y);
				}
			}
			Bar3DPainter.DrawBar(chart, plotArea, isHorizontal);
		}
		// Horizontal charts with the first option recompute the value-axis scale from the saved
		// range and the width from method_13().method_7().
		if (isHorizontal && axisOption1)
		{
			ChartUtils.smethod_61(chart.method_9(), savedMax, savedMin, chart.__n991d20d00bd0d38a1b51956d(), chart.method_13().method_7(), isHorizontal, series.method_9(0), axisOption3, axisOption4, axisOption1);
			AxisCalculator.smethod_20(canvas, chart.method_9(), series.method_9(0), isHorizontal);
		}
		Size categoryLabelSize = AxisCalculator.smethod_43(canvas, chart.method_1(), plotArea, categoryCount, isHorizontal, series.method_9(0));
		int categoryTickSpacing = chart.method_1().method_13().method_1();
		// Tick spacing grows once for each entry of the method_4 array. Spacing 4 with two entries
		// gives 4 + 8 = 12.
		if (chart.method_7().method_4() != null)
		{
			categoryTickSpacing += categoryTickSpacing * chart.method_7().method_4().Length;
		}
		if (!ChartHelpers.IsEmptyRectangle(plotArea) && chart.method_1().__nf149f6336600b217808ac1f1() != HashKind.Value3 && chart.method_1().__n2862fb3fb6b653ee25353f44())
		{
			if (!isHorizontal)
			{
				// Vertical charts trim category-label overflow against reducedArea exactly as done
				// for the depth labels.
				Rectangle categoryLabelBounds = AxisCalculator.smethod_45(canvas, chart.method_1(), categoryCount, isHorizontal);
				if (!categoryLabelBounds.IsEmpty && categoryLabelBounds.Width > 0 && categoryLabelBounds.Height > 0)
				{
					int margin = spacing;
					if (categoryLabelBounds.Right > reducedArea.Right - margin)
					{
						plotArea.Width -= categoryLabelBounds.Right - (reducedArea.Right - margin);
					}
					if (categoryLabelBounds.Bottom > reducedArea.Bottom - margin)
					{
						plotArea.Height -= categoryLabelBounds.Bottom - (reducedArea.Bottom - margin);
					}
					if (categoryLabelBounds.X < reducedArea.X + margin)
					{
						int shiftX = reducedArea.X + margin - categoryLabelBounds.X;
						plotArea.X += shiftX;
						plotArea.Width -= shiftX;
					}
					if (categoryLabelBounds.Y < reducedArea.Y + margin)
					{
						int shiftY = reducedArea.Y + margin - categoryLabelBounds.Y;
						plotArea.Y += shiftY;
						plotArea.Height -= shiftY;
					}
				}
			}
			else
			{
				PointF categoryAnchor = GetSliceAnchorPoint(chart);
				// Horizontal charts need label width plus tick spacing to the left of the anchor.
				// If the room is shorter, the plot shifts right by the full amount.
				int needed = categoryLabelSize.Width + categoryTickSpacing;
				if ((int)(categoryAnchor.X - reducedArea.X) < needed)
				{
					plotArea.X += needed;
					plotArea.Width -= needed;
				}
			}
			Bar3DPainter.DrawBar(chart, plotArea, isHorizontal);
		}
		// The table rows are remeasured at the final width. Only growth is handled: a smaller
		// result leaves the table as it is.
		if (!ChartHelpers.IsEmptyRectangle(plotArea) && chart.__n0af72d3f56f39a01b652fd81())
		{
			int newRowsHeight = ListPainter.MeasureHeight(canvas, chart.method_4(), plotArea);
			if (newRowsHeight > chart.method_4().method_11())
			{
				int growth = newRowsHeight - chart.method_4().method_11();
				chart.method_4().method_12(newRowsHeight);
				chart.method_4().rectangle_0.Height += growth;
				GetSliceCorners(chart);
				if (chart.__n5668df047f31638b7bcb1bb2() <= 0 | isHorizontal)
				{
					// The plot bottom rises by growth and the table top rises with it while its
					// height grows by the same amount. The table stays flush with the plot and its
					// bottom edge does not move.
					plotArea.Height -= growth;
					chart.method_4().rectangle_0.Y -= growth;
				}
				else
				{
					switch (quadrant)
					{
					case 1:
					case 2:
					case 5:
					case 6:
						plotArea.Height -= growth;
						chart.method_4().rectangle_0.Y -= growth;
						break;
					case 0:
					case 3:
					case 4:
					case 7:
					case 8:
						// In these quadrants the table Y is not moved here, because the block at
						// the end recomputes it from the floor corners under the same angle and
						// orientation condition.
						plotArea.Height -= growth + InnerPadding;
						chart.method_1().imethod_40(HashKind.Value3);
						chart.method_1().imethod_24(StreamKind.Value2);
						chart.method_1().imethod_32(StreamKind.Value2);
						break;
					}
				}
				Bar3DPainter.DrawBar(chart, plotArea, isHorizontal);
			}
		}
		// Last check of the value axis: label extent against the span from method_13 (method_7
		// when horizontal, method_11 otherwise), rounded up.
		if (!ChartHelpers.IsEmptyRectangle(plotArea) && chart.method_9().__n2862fb3fb6b653ee25353f44())
		{
			int labelExtent = ChartUtils.smethod_50(canvas, chart.method_9(), isHorizontal, series.method_9(0), plotArea);
			int available = 0;
			if (isHorizontal)
			{
				available = ChartHelpers.RoundUp(chart.method_13().method_7());
			}
			else
			{
				available = ChartHelpers.RoundUp(chart.method_13().method_11());
			}
			// Rebuilds only when the first option is set, there are more than 3 labels, and the
			// extent overflows a non-zero span. Six labels needing 220 in a span of 180 are
			// cleared and recomputed with the first series' previous chart type.
			if (axisOption1 && chart.method_9().arrayList_1.Count > 3 && labelExtent > available && available != 0)
			{
				chart.method_9().arrayList_1.Clear();
				chart.method_9().__n5f802cc5b4453cd25bb8ece4(axisOption1);
				chart.method_9().__n4a9cd94435ae904fbc068896(axisOption2);
				chart.method_9().__nb8595e731ebc80ce845abd0c(axisOption3);
				chart.method_9().__n1e153e1b058fbdfc188f398b(axisOption4);
				ChartUtils.smethod_46(canvas, chart.method_9(), maxValue, minValue, hasRange, chart.method_9().arrayList_1, chart.method_7().method_9(0).GetPreviousChartType(), plotArea, isHorizontal, chart.method_7().method_9(0));
			}
		}
		// Final title positions are computed from the finished plotArea and the label sizes
		// measured above.
		if (!ChartHelpers.IsEmptyRectangle(plotArea) && chart.method_1().method_14().method_2() && chart.method_1().__n2862fb3fb6b653ee25353f44())
		{
			PositionAxisTitle(chart.method_1(), plotArea, isHorizontal, valueLabelSize, categoryLabelSize, categoryTickSpacing);
		}
		if (!ChartHelpers.IsEmptyRectangle(plotArea) && chart.method_9().method_14().method_2() && chart.method_9().__n2862fb3fb6b653ee25353f44())
		{
			PositionAxisTitle(chart.method_9(), plotArea, isHorizontal, valueLabelSize, categoryLabelSize, categoryTickSpacing);
		}
		if (!ChartHelpers.IsEmptyRectangle(plotArea) && chart.method_11().method_14().method_2() && chart.method_11().__n2862fb3fb6b653ee25353f44())
		{
			// The depth title is kept clear of the depth labels, plus their tick spacing unless
			// the axis is HashKind.Value3.
			Size depthTitleOffset = depthLabelSize;
			if (chart.method_11().__nf149f6336600b217808ac1f1() != HashKind.Value3)
			{
				depthTitleOffset.Width += depthTickSpacing;
			}
			PointF[] edgePoints = GetSliceEdgePoints(chart);
			// Level edge points occur in quadrants 1, 2, 5 and 6, or when the angle is zero. There
			// the title is only centered on X, and its Y stays as PlaceDepthAxisTitle set it.
			if (edgePoints[0].Y == edgePoints[1].Y)
			{
				if (chart.__n5668df047f31638b7bcb1bb2() >= 0)
				{
					chart.method_11().method_14().method_0().rectangle_1.X = (int)((edgePoints[0].X + edgePoints[1].X) / 2f - (float)(chart.method_11().method_14().method_0().rectangle_1.Width / 2));
				}
			}
			else
			{
				// A slanted edge puts the title left of its midpoint in quadrants 3 and 7 and
				// right of it in 0, 4 and 8, spaced by GetTitleOffset. Y is the midpoint in either
				// case.
				switch (quadrant)
				{
				case 3:
				case 7:
					chart.method_11().method_14().method_0().rectangle_1.X = (int)(Math.Abs(edgePoints[0].X + edgePoints[1].X) / 2f - (float)chart.method_11().method_14().method_0().rectangle_1.Width - (float)GetTitleOffset(chart, depthTitleOffset));
					break;
				case 0:
				case 4:
				case 8:
					chart.method_11().method_14().method_0().rectangle_1.X = (int)(Math.Abs(edgePoints[0].X + edgePoints[1].X) / 2f + (float)GetTitleOffset(chart, depthTitleOffset));
					break;
				}
				chart.method_11().method_14().method_0().rectangle_1.Y = (int)(Math.Abs(edgePoints[0].Y + edgePoints[1].Y) / 2f);
			}
		}
		// Finishes the table position deferred above. It starts at whichever of the first two
		// floor corners is further left, with the width of their span. Corners at X 300 and 120
		// give X 120 and width 180.
		if (!ChartHelpers.IsEmptyRectangle(plotArea) && chart.__n0af72d3f56f39a01b652fd81() && !isHorizontal)
		{
			PointF[] tableCorners = GetSliceCorners(chart);
			if (chart.__n5668df047f31638b7bcb1bb2() > 0)
			{
				switch (quadrant)
				{
				case 0:
				case 3:
				case 4:
				case 7:
				case 8:
				{
					int leftIndex = ((tableCorners[0].X < tableCorners[1].X) ? 0 : 1);
					chart.method_4().rectangle_0.X = (int)tableCorners[leftIndex].X;
					chart.method_4().rectangle_0.Y = (int)tableCorners[leftIndex].Y;
					chart.method_4().rectangle_0.Width = (int)Math.Abs(tableCorners[1].X - tableCorners[0].X);
					break;
				}
				}
			}
		}
	}

	/// <summary>
	/// Runs LayoutLabels and then paints in back-to-front order: background, bar surfaces, per-kind
	/// series labels, axis labels, axis titles, chart title, data table and legend. An
	/// ArgumentException from validation comes through unchanged.
	/// </summary>
	internal static void DrawLabels(ChartModel chart)
	{
		LayoutLabels(chart);
		IGraphicsCanvas canvas = chart.__n0961b355f556faa2ab4820cc();
		// The hint in effect on entry. Each AntiAlias section below puts this value back when it
		// finishes.
		TextRenderingHint savedHint = chart.__n0961b355f556faa2ab4820cc().GetTextRenderingHint();
		SeriesCollection2 series = chart.method_7();
		// Same empty test as in LayoutLabels, so an empty chart is neither laid out nor painted.
		if (chart.method_7().Count == 0 || ChartUtils.smethod_31(chart.method_7().method_20()) == 0)
		{
			return;
		}
		bool isHorizontal = ChartUtils.smethod_9(chart.__n991d20d00bd0d38a1b51956d());
		chart.method_8().method_22();
		int categoryCount = chart.method_7().method_12();
		// Unit sizes for the value axis, taken from method_13 spans. The horizontal one goes only
		// to the point-marker routine, the vertical one to the other label routines that take a
		// unit.
		float horizontalUnit = ChartUtils.smethod_16(chart.method_9(), (int)chart.method_13().method_3(), (int)chart.method_13().method_7(), isHorizontal);
		double axisScale = chart.method_9().__n34036adb21b951d433af1965();
		float verticalUnit = ChartUtils.smethod_16(chart.method_9(), (int)(chart.method_13().method_5() - chart.method_13().method_11()), (int)chart.method_13().method_11(), isHorizontal);
		ChartUtils.smethod_17(chart.method_1(), (int)(chart.method_13().method_5() - chart.method_13().method_11()), (int)chart.method_13().method_11(), isHorizontal, series);
		ChartUtils.smethod_17(chart.method_1(), (int)chart.method_13().method_3(), (int)chart.method_13().method_7(), isHorizontal, series);
		ChartSeries2 firstSeries = (ChartSeries2)chart.method_7().method_21()[0];
		// A bubble first series uses method_10 on method_8 instead of the background painter.
		if (firstSeries.IsBubbleType())
		{
			chart.method_8().method_10();
		}
		else
		{
			BoxPainter.PaintBackground(canvas, chart.method_8());
		}
		// Taken after the background step and passed to the category-axis label painter.
		Rectangle plotBounds = chart.method_8().rectangle_0;
		// The label context of every series, and of each of its points, gets the width and height
		// of method_8's rectangle_0 before any label is placed.
		for (int i = 0; i < series.Count; i++)
		{
			LabelBox seriesLabels = series.method_9(i).GetLabels();
			seriesLabels.GetContext().method_11(chart.method_8().rectangle_0.Width);
			seriesLabels.GetContext().method_12(chart.method_8().rectangle_0.Height);
			for (int j = 0; j < series.imethod_2(i).imethod_15().Count; j++)
			{
				LabelBox pointLabels = series.method_9(i).GetPoints().method_1(j).method_7();
				pointLabels.GetContext().method_11(chart.method_8().rectangle_0.Width);
				pointLabels.GetContext().method_12(chart.method_8().rectangle_0.Height);
			}
		}
		// Bar surfaces are drawn before any text so labels paint over them.
		Bar3DPainter.DrawBarSurfaces(canvas, chart, isHorizontal);
		// Per-kind label routines run only when method_8().method_22() is false. Kinds not listed
		// get no series labels. const_4 and const_5 share one routine, differing only in the flag,
		// and are the same two kinds ApplyGapDefault sets to 20.
		if (!chart.method_8().method_22())
		{
			switch (chart.__n991d20d00bd0d38a1b51956d())
			{
			case ChartKind.const_3:
				BoundsCalculator.smethod_11(canvas, chart, verticalUnit, axisScale, categoryCount);
				break;
			case ChartKind.const_4:
				BoundsCalculator.smethod_13(canvas, chart, verticalUnit, axisScale, categoryCount, false);
				break;
			case ChartKind.const_5:
				BoundsCalculator.smethod_13(canvas, chart, verticalUnit, axisScale, categoryCount, true);
				break;
			case ChartKind.const_43:
				ChartLayout2.PlaceLabels(canvas, chart, verticalUnit, axisScale, categoryCount);
				break;
			case ChartKind.const_45:
			case ChartKind.const_48:
				OutsideLabelHelper.smethod_2(canvas, chart);
				break;
			case ChartKind.const_18:
			case ChartKind.const_21:
			case ChartKind.const_28:
			case ChartKind.const_50:
				ChartLayout2.PlaceSeriesValues(canvas, chart, verticalUnit, axisScale, categoryCount);
				break;
			case ChartKind.const_19:
			case ChartKind.const_22:
			case ChartKind.const_29:
			case ChartKind.const_51:
				ChartLayout2.ArrangeRadialLabels(canvas, chart, axisScale, categoryCount);
				break;
			case ChartKind.const_20:
			case ChartKind.const_23:
			case ChartKind.const_30:
			case ChartKind.const_52:
				ChartLayout2.ArrangeRadialPercentLabels(canvas, chart, axisScale, categoryCount);
				break;
			case ChartKind.const_9:
			case ChartKind.const_24:
			case ChartKind.const_31:
			case ChartKind.const_53:
				ChartLabelLayout.DrawPointMarkers(canvas, chart, horizontalUnit, axisScale, categoryCount);
				break;
			case ChartKind.const_10:
			case ChartKind.const_25:
			case ChartKind.const_32:
			case ChartKind.const_54:
				ChartLabelLayout.DrawLineSeries(canvas, chart, axisScale, categoryCount);
				break;
			case ChartKind.const_11:
			case ChartKind.const_26:
			case ChartKind.const_33:
			case ChartKind.const_55:
				ChartLabelLayout.DrawPercentLineSeries(canvas, chart, axisScale, categoryCount);
				break;
			case ChartKind.const_17:
			case ChartKind.const_27:
			case ChartKind.const_34:
			case ChartKind.const_56:
				ChartLayout2.ArrangeLinearLabels(canvas, chart, verticalUnit, axisScale, categoryCount);
				break;
			}
		}
		// Axis labels use AntiAlias only when both the method_3 and method_8 settings ask for it,
		// and the original hint is restored straight after.
		if (chart.method_3().method_2().method_4() && chart.method_8().method_2().method_4())
		{
			chart.__n0961b355f556faa2ab4820cc().SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		if (chart.method_9().__n2862fb3fb6b653ee25353f44())
		{
			if (isHorizontal)
			{
				AxisCalculator.smethod_53(canvas, chart.method_9());
			}
			else
			{
				AxisCalculator.smethod_46(canvas, chart.method_9());
			}
		}
		if (chart.method_1().__n2862fb3fb6b653ee25353f44())
		{
			if (isHorizontal)
			{
				AxisCalculator.smethod_55(canvas, chart.method_1(), categoryCount, plotBounds);
			}
			else
			{
				AxisCalculator.smethod_49(canvas, chart.method_1(), categoryCount, plotBounds, isHorizontal);
			}
		}
		if (chart.method_11().__n2862fb3fb6b653ee25353f44())
		{
			AxisCalculator.smethod_59(canvas, chart.method_11());
		}
		if (chart.method_3().method_2().method_4() && chart.method_8().method_2().method_4())
		{
			chart.__n0961b355f556faa2ab4820cc().SetTextRenderingHint(savedHint);
		}
		// Titles are drawn after the axis labels, in the order value, category, depth.
		if (chart.method_9().method_14().method_2() && chart.method_9().__n2862fb3fb6b653ee25353f44())
		{
			DrawAxisTitle(chart, canvas, chart.method_9());
		}
		if (chart.method_1().method_14().method_2() && chart.method_1().__n2862fb3fb6b653ee25353f44())
		{
			DrawAxisTitle(chart, canvas, chart.method_1());
		}
		if (chart.method_11().method_14().method_2() && chart.method_11().__n2862fb3fb6b653ee25353f44())
		{
			DrawAxisTitle(chart, canvas, chart.method_11());
		}
		if (chart.method_12().method_2())
		{
			CellTextRenderer.DrawCellContent(chart, chart.method_12());
		}
		if (chart.__n0af72d3f56f39a01b652fd81())
		{
			if (chart.method_3().method_2().method_4() && chart.method_8().method_2().method_4())
			{
				chart.__n0961b355f556faa2ab4820cc().SetTextRenderingHint(TextRenderingHint.AntiAlias);
			}
			ListPainter.PaintGrid(canvas, chart.method_4(), isHorizontal);
			if (chart.method_3().method_2().method_4() && chart.method_8().method_2().method_4())
			{
				chart.__n0961b355f556faa2ab4820cc().SetTextRenderingHint(savedHint);
			}
		}
		// With the legend flag off, drawing ends here. LayoutLabels reserved no legend space in
		// that case either.
		if (!chart.__n4291443b4e9998a98e76daf0())
		{
			return;
		}
		// The legend's AntiAlias test reads the method_6 setting instead of method_8.
		if (chart.method_3().method_2().method_4() && chart.method_6().method_1().method_2().method_4())
		{
			chart.__n0961b355f556faa2ab4820cc().SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		// The painter choice mirrors the legend layout in LayoutLabels: kinds const_48 and
		// const_45, or bool_0 set there, use smethod_11.
		if (chart.__n991d20d00bd0d38a1b51956d() != ChartKind.const_48 && chart.__n991d20d00bd0d38a1b51956d() != ChartKind.const_45 && !chart.method_6().bool_0)
		{
			LineDrawer.smethod_28(canvas, chart.method_6(), isHorizontal, firstSeries);
		}
		else
		{
			LineDrawer.smethod_11(canvas, chart.method_6(), firstSeries);
		}
		if (chart.method_3().method_2().method_4() && chart.method_6().method_1().method_2().method_4())
		{
			chart.__n0961b355f556faa2ab4820cc().SetTextRenderingHint(savedHint);
		}
	}

	/// <summary>
	/// Applies only to kinds const_45 and const_48. Series that report auto-scaling get
	/// __n803351f2566908c12a5b9f12 set to true. Both axes lose their titles and flags, and their
	/// fonts are set to FontWeight2.Value0. The chart-wide settings inside the loop are written
	/// again for every series, always with the same values. The angle ends up in 1..90: 0 becomes 1
	/// and 120 becomes 90.
	/// </summary>
	private static void ApplySpecialKindDefaults(ChartModel chart)
	{
		ChartKind kind = chart.__n991d20d00bd0d38a1b51956d();
		if (kind == ChartKind.const_45 || kind == ChartKind.const_48)
		{
			foreach (ChartSeries2 item in chart.method_7())
			{
				if (item.GetIsAutoScaled())
				{
					item.__n803351f2566908c12a5b9f12(true);
				}
				chart.__n8c4b0a32292e1fbccb08afbd(false);
				chart.method_1().__n66f9aa37dcbc3d4e340961a0(false);
				chart.method_1().method_14().imethod_4("");
				chart.method_9().__n66f9aa37dcbc3d4e340961a0(false);
				chart.method_9().method_14().imethod_4("");
				chart.method_1().method_11().imethod_4(FontWeight2.Value0);
				chart.method_1().method_12().imethod_4(FontWeight2.Value0);
				chart.method_9().method_11().imethod_4(FontWeight2.Value0);
				chart.method_9().method_12().imethod_4(FontWeight2.Value0);
			}
			if (chart.__n5668df047f31638b7bcb1bb2() < 1)
			{
				chart.__naacca3427c65e4801a644890(1);
			}
			if (chart.__n5668df047f31638b7bcb1bb2() > 90)
			{
				chart.__naacca3427c65e4801a644890(90);
			}
		}
	}

	/// <summary>
	/// Builds the floor outline as a parallelogram around the center (method_13().method_13(),
	/// method_5()). Its horizontal span is width + slant and its vertical span is rise, both
	/// centered on that point. The edge from corner 0 to corner 1 is always built from method_7's
	/// value: level in quadrants 0, 3, 4, 7 and 8, slanted in 1, 2, 5 and 6. A quadrant outside 0–8
	/// leaves all four points at (0,0).
	/// </summary>
	private static PointF[] ComputeSliceCorners(ChartModel chart, out int quadrant)
	{
		PointF center = new PointF(chart.method_13().method_13(), chart.method_13().method_5());
		// The rotation is folded into 0..45. Rotation 130 gives 40, and 160 gives 70, which
		// becomes 20.
		int angle = chart.__n9ddb966ab2d989ea7044e527() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		quadrant = chart.__n9ddb966ab2d989ea7044e527() / 45;
		float width;
		float depth;
		// Quadrants 1, 2, 5 and 6 swap the two sizes, so the slant always comes from the dimension
		// not used for the level edge.
		switch (quadrant)
		{
		case 0:
		case 3:
		case 4:
		case 7:
		case 8:
			width = chart.method_13().method_7();
			depth = chart.method_13().method_9();
			break;
		default:
			width = chart.method_13().method_9();
			depth = chart.method_13().method_7();
			break;
		}
		// Angles are in degrees. With depth 100, folded angle 30 and angle value 30, slant and
		// rise are both 50.
		float slant = depth * (float)Math.Sin(angle * Math.PI / 180.0);
		float rise = depth * (float)Math.Sin(chart.__n5668df047f31638b7bcb1bb2() * Math.PI / 180.0);
		PointF[] corners = new PointF[4];
		switch (quadrant)
		{
		case 1:
			corners[0].X = center.X - (width + slant) / 2f;
			corners[1].X = corners[0].X + slant;
			corners[2].X = corners[1].X + width;
			corners[3].X = corners[0].X + width;
			corners[0].Y = center.Y - rise / 2f;
			corners[1].Y = corners[0].Y + rise;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 2:
			corners[1].X = center.X - (width + slant) / 2f;
			corners[0].X = corners[1].X + slant;
			corners[2].X = corners[1].X + width;
			corners[3].X = corners[0].X + width;
			corners[0].Y = center.Y - rise / 2f;
			corners[1].Y = corners[0].Y + rise;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 3:
			corners[1].X = center.X - (width + slant) / 2f;
			corners[0].X = corners[1].X + width;
			corners[2].X = corners[1].X + slant;
			corners[3].X = corners[2].X + width;
			corners[0].Y = center.Y - rise / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y + rise;
			corners[3].Y = corners[2].Y;
			break;
		case 4:
			corners[0].X = center.X + (width + slant) / 2f;
			corners[1].X = corners[0].X - width;
			corners[2].X = corners[1].X - slant;
			corners[3].X = corners[2].X + width;
			corners[0].Y = center.Y - rise / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y + rise;
			corners[3].Y = corners[2].Y;
			break;
		case 5:
			corners[0].X = center.X + (width + slant) / 2f;
			corners[1].X = corners[0].X - slant;
			corners[2].X = corners[1].X - width;
			corners[3].X = corners[0].X - width;
			corners[0].Y = center.Y + rise / 2f;
			corners[1].Y = corners[0].Y - rise;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 6:
			corners[1].X = center.X + (width + slant) / 2f;
			corners[0].X = corners[1].X - slant;
			corners[2].X = corners[1].X - width;
			corners[3].X = corners[0].X - width;
			corners[0].Y = center.Y + rise / 2f;
			corners[1].Y = corners[0].Y - rise;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 7:
			corners[1].X = center.X + (width + slant) / 2f;
			corners[0].X = corners[1].X - width;
			corners[2].X = corners[1].X - slant;
			corners[3].X = corners[2].X - width;
			corners[0].Y = center.Y + rise / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y - rise;
			corners[3].Y = corners[2].Y;
			break;
		// With center (300,200), width 200 and slant = rise = 50: corner 0 (175,225), corner 1
		// (375,225), corner 2 (425,175), corner 3 (225,175).
		case 0:
		case 8:
			corners[0].X = center.X - (width + slant) / 2f;
			corners[1].X = corners[0].X + width;
			corners[2].X = corners[1].X + slant;
			corners[3].X = corners[0].X + slant;
			corners[0].Y = center.Y + rise / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y - rise;
			corners[3].Y = corners[2].Y;
			break;
		}
		return corners;
	}

	/// <summary>
	/// Reorders the outline so that result[0] to result[1] is always parallel to the method_7 edge
	/// of ComputeSliceCorners. Callers test result[0].Y == result[1].Y to see whether that edge is
	/// level. A quadrant outside 0–8 yields four (0,0) points.
	/// </summary>
	internal static PointF[] GetSliceCorners(ChartModel chart)
	{
		PointF[] corners = ComputeSliceCorners(chart, out int quadrant);
		PointF[] result = new PointF[4];
		switch (quadrant)
		{
		case 0:
		case 1:
		case 6:
		case 7:
		case 8:
			result[0] = corners[0];
			result[1] = corners[1];
			result[2] = corners[3];
			result[3] = corners[2];
			break;
		case 2:
		case 3:
		case 4:
		case 5:
			result[0] = corners[3];
			result[1] = corners[2];
			result[2] = corners[0];
			result[3] = corners[1];
			break;
		}
		return result;
	}

	/// <summary>
	/// Returns the two ends of an edge spanning the method_9 dimension. It is level in quadrants 1,
	/// 2, 5 and 6 and slanted in 0, 3, 4, 7 and 8, unless the angle is zero. This is the edge the
	/// depth title is placed against.
	/// </summary>
	internal static PointF[] GetSliceEdgePoints(ChartModel chart)
	{
		PointF[] corners = ComputeSliceCorners(chart, out int quadrant);
		PointF[] result = new PointF[2];
		switch (quadrant)
		{
		case 0:
		case 1:
		case 2:
		case 3:
		case 8:
			result[0] = corners[1];
			result[1] = corners[2];
			break;
		case 4:
		case 5:
		case 6:
		case 7:
			result[0] = corners[0];
			result[1] = corners[3];
			break;
		}
		return result;
	}

	/// <summary>
	/// Picks one outline corner per quadrant and compares it with the center X to choose a left or
	/// right side. Quadrant 0 in the example above gives (175,225). Outside 0–8 it returns
	/// PointF.Empty.
	/// </summary>
	internal static PointF GetSliceAnchorPoint(ChartModel chart)
	{
		PointF[] corners = ComputeSliceCorners(chart, out int quadrant);
		switch (quadrant)
		{
		case 0:
		case 5:
		case 8:
			return corners[0];
		case 2:
		case 7:
			return corners[1];
		case 1:
		case 4:
			return corners[2];
		case 3:
		case 6:
			return corners[3];
		default:
			return PointF.Empty;
		}
	}

	/// <summary>
	/// Axis titles are skipped under the same method_8().method_22() test that skips the per-kind
	/// labels in DrawLabels.
	/// </summary>
	private static void DrawAxisTitle(ChartModel chart, IGraphicsCanvas canvas, Axis axis)
	{
		if (!axis.method_6().method_8().method_22())
		{
			CellTextRenderer.DrawCellContent(chart, axis.method_14());
		}
	}

	/// <summary>
	/// Sideways distance between a title and its slanted edge: primary + secondary × sin(folded
	/// angle), truncated. It uses the same quadrant grouping as ComputeSliceCorners. A 40×16 size
	/// at rotation 30 gives 40 + 8 = 48.
	/// </summary>
	private static int GetTitleOffset(ChartModel chart, Size size)
	{
		int angle = chart.__n9ddb966ab2d989ea7044e527() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		int primary;
		int secondary;
		switch (chart.__n9ddb966ab2d989ea7044e527() / 45)
		{
		case 0:
		case 3:
		case 4:
		case 7:
		case 8:
			primary = size.Width;
			secondary = size.Height;
			break;
		default:
			primary = size.Height;
			secondary = size.Width;
			break;
		}
		int slant = (int)((double)secondary * Math.Sin((double)angle * Math.PI / 180.0));
		return primary + slant;
	}

	/// <summary>
	/// Sizes an axis title and cuts plotArea to fit it. Side titles are checked against the anchor.
	/// Bottom titles are checked against the corner-0 edge, with the title given more room to
	/// measure when that edge is level (80%×70%) than when it slants (30%×30%). A negative angle
	/// clears the title text instead.
	/// </summary>
	private static void PlaceAxisTitle(IGraphicsCanvas canvas, Axis axis, Rectangle initialArea, ref Rectangle plotArea, bool isHorizontal)
	{
		bool sideTitle = isHorizontal;
		Size titleSize = Size.Empty;
		ChartModel chart = axis.method_6();
		// The SignalKind.Value1 axis takes the opposite side from the other axis: a side title on
		// vertical charts and a bottom title on horizontal ones.
		if (axis.method_7() == SignalKind.Value1)
		{
			sideTitle = !isHorizontal;
		}
		if (sideTitle)
		{
			SizeF availableSize = new SizeF((float)plotArea.Width * 0.8f, (float)plotArea.Height * 0.8f);
			titleSize = CellTextRenderer.MeasureCellSize(chart.__n0961b355f556faa2ab4820cc(), axis.method_14(), availableSize);
			axis.method_14().method_0().rectangle_1.Size = titleSize;
			PointF anchor = GetSliceAnchorPoint(chart);
			// Left of center, the room is measured from initialArea.X. On the right, the title is
			// placed at the plot's right edge and vertically centered, and the width shrinks by
			// the title width.
			if (anchor.X < chart.method_13().method_13())
			{
				if ((int)(anchor.X - initialArea.X) < titleSize.Width)
				{
					plotArea.X += titleSize.Width;
					plotArea.Width -= titleSize.Width;
				}
			}
			else if ((int)(plotArea.Right - anchor.X) < titleSize.Width)
			{
				axis.method_14().method_0().rectangle_1.X = plotArea.Right - titleSize.Width;
				axis.method_14().method_0().rectangle_1.Y = plotArea.Y + (plotArea.Height - titleSize.Height) / 2;
				plotArea.Width -= titleSize.Width;
			}
			Bar3DPainter.DrawBar(chart, plotArea, sideTitle);
			return;
		}
		PointF[] corners = GetSliceCorners(chart);
		if (chart.__n5668df047f31638b7bcb1bb2() == 0)
		{
			SizeF availableSize = new SizeF((float)plotArea.Width * 0.8f, (float)plotArea.Height * 0.7f);
			titleSize = CellTextRenderer.MeasureCellSize(canvas, axis.method_14(), availableSize);
			axis.method_14().method_0().rectangle_1.Size = titleSize;
			axis.method_14().method_0().rectangle_1.Y = plotArea.Bottom - titleSize.Height - InnerPadding;
			// Gap is the room between plot bottom and the corner-0 edge. Bottom 400, corner Y 390
			// and a 20-high title with padding 2 cut the height by 22 − 10 = 12.
			int gap = plotArea.Bottom - (int)corners[0].Y;
			if (gap < titleSize.Height + InnerPadding)
			{
				plotArea.Height -= titleSize.Height + InnerPadding - gap;
			}
		}
		else if (chart.__n5668df047f31638b7bcb1bb2() > 0)
		{
			if (corners[0].Y == corners[1].Y)
			{
				SizeF availableSize = new SizeF((float)plotArea.Width * 0.8f, (float)plotArea.Height * 0.7f);
				titleSize = CellTextRenderer.MeasureCellSize(canvas, axis.method_14(), availableSize);
				axis.method_14().method_0().rectangle_1.Size = titleSize;
				int gap = 0;
				if (isHorizontal)
				{
					axis.method_14().method_0().rectangle_1.Y = plotArea.Bottom - titleSize.Height - InnerPadding;
				}
				else
				{
					// Vertical charts anchor the title to the initial area's bottom, four paddings
					// up, so earlier cuts to plotArea do not lift it.
					axis.method_14().method_0().rectangle_1.Y = initialArea.Bottom - titleSize.Height - InnerPadding * 4;
				}
				gap = plotArea.Bottom - (int)corners[0].Y;
				if (gap < titleSize.Height + InnerPadding)
				{
					plotArea.Height -= titleSize.Height + InnerPadding - gap;
				}
			}
			else
			{
				SizeF availableSize = new SizeF((float)plotArea.Width * 0.3f, (float)plotArea.Height * 0.3f);
				titleSize = CellTextRenderer.MeasureCellSize(canvas, axis.method_14(), availableSize);
				axis.method_14().method_0().rectangle_1.Size = titleSize;
				// The int cast comes before the division. Corner X values 100 and 151 give 251 / 2
				// = 125.
				int middleX = (int)Math.Abs(corners[0].X + corners[1].X) / 2;
				// Quadrants 1 and 5 need room left of the midpoint and 2 and 6 need room to the
				// right. These are all the quadrants in which this edge can slant.
				switch (chart.__n9ddb966ab2d989ea7044e527() / 45)
				{
				case 1:
				case 5:
					if (middleX - plotArea.X < titleSize.Width)
					{
						int shift = titleSize.Width - (middleX - plotArea.X);
						plotArea.X += shift;
						plotArea.Width -= shift;
					}
					break;
				case 2:
				case 6:
					if (plotArea.Right - middleX < titleSize.Width)
					{
						int shrink = titleSize.Width - (plotArea.Right - middleX);
						plotArea.Width -= shrink;
					}
					break;
				}
				int middleY = (int)Math.Abs(corners[0].Y + corners[1].Y) / 2;
				if (plotArea.Bottom - middleY < titleSize.Height)
				{
					// Once the room below the midpoint is short of the title height, the title
					// height plus padding, less the room already there, is taken off.
					plotArea.Height -= titleSize.Height + InnerPadding - (plotArea.Bottom - middleY);
				}
			}
			Bar3DPainter.DrawBar(chart, plotArea, sideTitle);
		}
		else
		{
			axis.method_14().imethod_4("");
		}
	}

	/// <summary>
	/// Same procedure as the bottom-title part of PlaceAxisTitle, measured against
	/// GetSliceEdgePoints instead. The slanted case uses quadrants 3 and 7 for the left and 0, 4
	/// and 8 for the right, which covers every quadrant where that edge slants.
	/// </summary>
	private static void PlaceDepthAxisTitle(IGraphicsCanvas canvas, Axis axis, ref Rectangle plotArea)
	{
		Size titleSize = Size.Empty;
		ChartModel chart = axis.method_6();
		PointF[] edgePoints = GetSliceEdgePoints(chart);
		if (chart.__n5668df047f31638b7bcb1bb2() == 0)
		{
			SizeF availableSize = new SizeF((float)plotArea.Width * 0.8f, (float)plotArea.Height * 0.7f);
			titleSize = CellTextRenderer.MeasureCellSize(canvas, axis.method_14(), availableSize);
			axis.method_14().method_0().rectangle_1.Size = titleSize;
			axis.method_14().method_0().rectangle_1.Y = plotArea.Bottom - titleSize.Height - InnerPadding;
			int gap = plotArea.Bottom - (int)edgePoints[0].Y;
			if (gap < titleSize.Height + InnerPadding)
			{
				plotArea.Height -= titleSize.Height + InnerPadding - gap;
			}
		}
		else if (chart.__n5668df047f31638b7bcb1bb2() > 0)
		{
			if (edgePoints[0].Y == edgePoints[1].Y)
			{
				SizeF availableSize = new SizeF((float)plotArea.Width * 0.8f, (float)plotArea.Height * 0.7f);
				titleSize = CellTextRenderer.MeasureCellSize(canvas, axis.method_14(), availableSize);
				axis.method_14().method_0().rectangle_1.Size = titleSize;
				int gap = 0;
				axis.method_14().method_0().rectangle_1.Y = plotArea.Bottom - titleSize.Height - InnerPadding;
				gap = plotArea.Bottom - (int)edgePoints[0].Y;
				if (gap < titleSize.Height + InnerPadding)
				{
					plotArea.Height -= titleSize.Height + InnerPadding - gap;
				}
			}
			else
			{
				SizeF availableSize = new SizeF((float)plotArea.Width * 0.3f, (float)plotArea.Height * 0.3f);
				titleSize = CellTextRenderer.MeasureCellSize(canvas, axis.method_14(), availableSize);
				axis.method_14().method_0().rectangle_1.Size = titleSize;
				int middleX = (int)Math.Abs(edgePoints[0].X + edgePoints[1].X) / 2;
				switch (chart.__n9ddb966ab2d989ea7044e527() / 45)
				{
				case 3:
				case 7:
					if (middleX - plotArea.X < titleSize.Width)
					{
						int shift = titleSize.Width - (middleX - plotArea.X);
						plotArea.X += shift;
						plotArea.Width -= shift;
					}
					break;
				case 0:
				case 4:
				case 8:
					if (plotArea.Right - middleX < titleSize.Width)
					{
						int shrink = titleSize.Width - (plotArea.Right - middleX);
						plotArea.Width -= shrink;
					}
					break;
				}
				int middleY = (int)Math.Abs(edgePoints[0].Y + edgePoints[1].Y) / 2;
				if (plotArea.Bottom - middleY < titleSize.Height)
				{
					plotArea.Height -= titleSize.Height + InnerPadding - (plotArea.Bottom - middleY);
				}
			}
			Bar3DPainter.DrawBar(chart, plotArea, false);
		}
		else
		{
			axis.method_14().imethod_4("");
		}
	}

	/// <summary>
	/// Sets final title coordinates from the sizes fixed during layout, without cutting plotArea. A
	/// side title is placed beside the anchor, outside the axis labels unless the axis is
	/// HashKind.Value3. On the right it is placed only when the title fits. A bottom title is
	/// centered over a level edge, or offset from the midpoint of a slanted one.
	/// </summary>
	private static void PositionAxisTitle(Axis axis, Rectangle plotArea, bool isHorizontal, Size valueLabelSize, Size categoryLabelSize, int tickSpacing)
	{
		bool sideTitle = isHorizontal;
		Size labelSize = Size.Empty;
		ChartModel chart = axis.method_6();
		if (axis.method_7() == SignalKind.Value1)
		{
			labelSize = valueLabelSize;
			sideTitle = !isHorizontal;
		}
		else
		{
			labelSize = categoryLabelSize;
			if (axis.__nf149f6336600b217808ac1f1() != HashKind.Value3)
			{
				labelSize.Width += tickSpacing;
			}
		}
		if (sideTitle)
		{
			Size titleSize = axis.method_14().method_0().rectangle_1.Size;
			PointF anchor = GetSliceAnchorPoint(chart);
			if (anchor.X < chart.method_13().method_13())
			{
				axis.method_14().method_0().rectangle_1.X = ((axis.__nf149f6336600b217808ac1f1() == HashKind.Value3) ? ((int)(anchor.X - (float)titleSize.Width)) : ((int)(anchor.X - (float)labelSize.Width - (float)titleSize.Width)));
				// Vertically centered on a point half the method_13().method_11() span above the
				// anchor.
				axis.method_14().method_0().rectangle_1.Y = (int)(anchor.Y - chart.method_13().method_11() / 2f - (float)(titleSize.Height / 2));
			}
			else if ((int)(plotArea.Right - anchor.X) >= titleSize.Width)
			{
				axis.method_14().method_0().rectangle_1.X = ((axis.__nf149f6336600b217808ac1f1() == HashKind.Value3) ? ((int)anchor.X) : ((int)(anchor.X + (float)labelSize.Width)));
				axis.method_14().method_0().rectangle_1.Y = (int)(anchor.Y - chart.method_13().method_11() / 2f - (float)(titleSize.Height / 2));
			}
		}
		else
		{
			PointF[] corners = GetSliceCorners(chart);
			if (corners[0].Y == corners[1].Y)
			{
				if (chart.__n5668df047f31638b7bcb1bb2() >= 0)
				{
					axis.method_14().method_0().rectangle_1.X = (int)((corners[0].X + corners[1].X) / 2f - (float)(axis.method_14().method_0().rectangle_1.Width / 2));
				}
			}
			else
			{
				// Rotations 45–89 and 225–269 are quadrants 1 and 5, which place the title to the
				// left. Midpoint 200, title width 60 and offset 48 give X 92 on the left or 248 on
				// the right.
				if ((chart.__n9ddb966ab2d989ea7044e527() >= 45 && chart.__n9ddb966ab2d989ea7044e527() < 90) || (chart.__n9ddb966ab2d989ea7044e527() >= 225 && chart.__n9ddb966ab2d989ea7044e527() < 270))
				{
					axis.method_14().method_0().rectangle_1.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f - (float)axis.method_14().method_0().rectangle_1.Width - (float)GetTitleOffset(chart, labelSize));
				}
				else
				{
					axis.method_14().method_0().rectangle_1.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f + (float)GetTitleOffset(chart, labelSize));
				}
				axis.method_14().method_0().rectangle_1.Y = (int)(Math.Abs(corners[0].Y + corners[1].Y) / 2f);
			}
		}
	}

	/// <summary>
	/// Appends each series' display name to the method_11 axis labels in series order, after any
	/// labels already in arrayList_1. The range is then set from 0 to the series count: 4 series
	/// give 0..4. __n2113c1aa1d58fb222a3b2fa7 gets the value of __n73b00886a9a8b79f17e9b8c8, and
	/// __n811bd6ee6a3d85ded350dcdb gets half of __nfa75e3257135c036ce5b58f8.
	/// </summary>
	private static void FillDepthAxisCategories(ChartModel chart)
	{
		Axis depthAxis = chart.method_11();
		ArrayList categories = chart.method_11().arrayList_1;
		IList seriesList = chart.method_7().method_21();
		for (int i = 0; i < seriesList.Count; i++)
		{
			ChartSeries2 item = (ChartSeries2)seriesList[i];
			categories.Add(item.GetDisplayName());
		}
		depthAxis.__n678c8b05dddf7d31fe0ad0e7(0.0);
		depthAxis.__nccd0d9e4384b3c831c66fd5d(seriesList.Count);
		depthAxis.__n2113c1aa1d58fb222a3b2fa7(depthAxis.__n73b00886a9a8b79f17e9b8c8());
		depthAxis.__n811bd6ee6a3d85ded350dcdb(depthAxis.__nfa75e3257135c036ce5b58f8() / 2.0);
	}

	/// <summary>
	/// Every layout pass writes 20 for kinds const_4 and const_5, replacing whatever value was set
	/// before.
	/// </summary>
	private static void ApplyGapDefault(ChartModel chart)
	{
		if (chart.__n991d20d00bd0d38a1b51956d() == ChartKind.const_4 || chart.__n991d20d00bd0d38a1b51956d() == ChartKind.const_5)
		{
			chart.__n8ecd7fe8ed99eed6abc3b5cb(20);
		}
	}
}
