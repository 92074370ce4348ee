/*
 * Computes where a chart's title, axis titles, axis labels, legend and plot region go, then draws
 * them. ArrangeLabelLayout starts from the chart size inset by margin and keeps shrinking or
 * shifting one working rectangle, plotArea, as each element claims room. After each change it
 * calls spr4990.aapy before the next step reads chart.agdn() positions. RenderChartArea runs that
 * layout first, then draws axes, titles, legend and a per-ArgumentKind body, switching the
 * context's text rendering hint to AntiAlias around some draws and back. GetBoxPoints builds a
 * four-point box from the chart's angle (__nc2356069e9d1e79ca9243781) split into 45-degree
 * octants; the corner, edge and anchor helpers pick points from it for the title placers.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

/// <summary>
/// Holds only static members and no instance state, so every caller shares margin and spacing.
/// </summary>
internal struct ChartLayoutHelper
{
	/// <summary>
	/// Outer inset on each side of the chart, taken from ListHelper.hkx. It also sets the chart
	/// title's top edge.
	/// </summary>
	private static int margin;

	/// <summary>
	/// Gap in pixels between laid-out regions: plotArea loses it on each side before axis layout,
	/// and it is added under bottom titles and beside the legend strip.
	/// </summary>
	private static int spacing;

	static ChartLayoutHelper()
	{
		margin = ListHelper.hkx;
		spacing = 2;
	}

	internal static void ArrangeLabelLayout(ChartModel chart)
	{
		RenderContext context = chart.__n5feceb66ffc86f38d952786c();
		chart.__n5feceb66ffc86f38d952786c().__n9400f1b21cb527d7fa3d3eab();
		DataSeries seriesData = chart.agdh();
		// Two early exits leave all layout untouched: no series, or ListHelper.hli over aqsy()
		// returning 0. RenderChartArea repeats both checks, so nothing is drawn in these cases.
		if (chart.agdh().Count == 0)
		{
			return;
		}
		if (ListHelper.hli((IList)chart.agdh().aqsy()) == 0)
		{
			return;
		}
		// aqsl and aqsm are only ever set to true here, when the matching collection is non-empty.
		// A chart that once had entries keeps the flag through later layouts.
		if (chart.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c().Count > 0)
		{
			chart.agdh().aqsl = true;
		}
		if (chart.__n4523540f1504cd17100c4835().__n6b86b273ff34fce19d6b804e().Count > 0)
		{
			chart.agdh().aqsm = true;
		}
		// Each of the two series collections goes through both hlj and hlk, with results passed
		// crosswise to aqst and aqsr. All four calls run before the hld check below.
		chart.agdh().aqst(ListHelper.hlj(chart.agdh().__n5feceb66ffc86f38d952786c()));
		chart.agdh().aqsr(ListHelper.hlj(chart.agdh().__n6b86b273ff34fce19d6b804e()));
		chart.agdh().aqsr(ListHelper.hlk(chart.agdh().__n5feceb66ffc86f38d952786c()));
		chart.agdh().aqst(ListHelper.hlk(chart.agdh().__n6b86b273ff34fce19d6b804e()));
		// hld returns a message; any non-empty message aborts layout with an ArgumentException
		// carrying it, before any rectangle is computed.
		string error = ListHelper.hld(chart);
		if (error != "")
		{
			throw new ArgumentException(error);
		}
		// Order matters: PrepareSeriesForKind may hide axes and clamp the rotation value for kinds
		// 图45/图48 before hlg and ApplyDepthForKind run, and axcc then works from the first series.
		PrepareSeriesForKind(chart);
		ListHelper.hlg(chart);
		ApplyDepthForKind(chart);
		MathUtil2.axcc(chart.agdc(), chart.agdj(), chart.agdh(), chart.agdh().aqst(0));
		bool swapAxes = ListHelper.hlh(chart.__n6b51d431df5d7f141cbececc());
		bool hasSeriesAxis = spr4990.aapy(chart);
		// For swapped kinds both angle values are clamped to 0..44, e.g. 50 becomes 44 and -10
		// becomes 0. As a result the octant computed below (angle / 45) is always 0 for these
		// charts.
		if (swapAxes)
		{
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
				chart.agdb(0);
			}
			if (chart.__nc2356069e9d1e79ca9243781() > 44)
			{
				chart.agdb(44);
			}
		}
		// Without a series axis, that axis's title text is emptied and its
		// __n4e07408562bedb8b60ce05c1 flag set false, so later title checks on agdl skip it.
		if (!hasSeriesAxis)
		{
			chart.agdl().osg().kds("");
			chart.agdl().__n4e07408562bedb8b60ce05c1(false);
		}
		int gap = ListHelper.hky;
		// Starting plotArea is the chart inset by margin on all sides: a 400x300 chart gives (m,
		// m, 400-2m, 300-2m). Only a negative height is clamped to 0.
		Rectangle plotArea = new Rectangle(margin, margin, chart.__nd4735e3a265e16eee03f5971() - margin * 2, chart.__n4e07408562bedb8b60ce05c1() - margin * 2);
		if (plotArea.Height < 0)
		{
			plotArea.Height = 0;
		}
		// The title is measured against 80% of the current plotArea and centred on the full chart
		// width, e.g. chart width 400 and title width 120 give X = 140. plotArea then moves down
		// and loses title height plus gap.
		if (chart.agdm().kdu())
		{
			SizeF maxTitleSize = new SizeF(plotArea.Width * 0.8f, plotArea.Height * 0.8f);
			Size titleSize = spr5590.kdf(context, chart.agdm(), maxTitleSize);
			chart.agdm().kds().agab.X = (chart.__nd4735e3a265e16eee03f5971() - titleSize.Width) / 2;
			chart.agdm().kds().agab.Y = margin;
			chart.agdm().kds().agab.Size = titleSize;
			plotArea.Y += titleSize.Height + gap;
			plotArea.Height -= titleSize.Height + gap;
		}
		// The result is stored in agdg().atxg so RenderChartArea later picks the same drawing path
		// (mmv or mms) that reserved space here.
		bool customLayout = Painter.mms(chart);
		chart.agdg().atxg = customLayout;
		ListHelper.hlf(chart);
		// When __nc6f3ac57944a531490cd3990 is true, the agdg region claims its space from
		// plotArea. Kinds 图48/图45 or a custom layout use the first-series overload; other kinds
		// run hlm first.
		if (chart.__nc6f3ac57944a531490cd3990())
		{
			if (chart.__n6b51d431df5d7f141cbececc() == ArgumentKind.图48 || chart.__n6b51d431df5d7f141cbececc() == ArgumentKind.图45 || customLayout)
			{
				DataSeries2 firstSeries = (DataSeries2)chart.agdh().aqsz()[0];
				Painter.mms(context, chart.agdg(), firstSeries, ref plotArea);
			}
			else
			{
				ListHelper.hlm(chart);
				Painter.mms(context, chart.agdg(), ref plotArea);
			}
		}
		spr6021.opf(chart, ref plotArea);
		chart.agdi().agab = new Rectangle(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
		// Auto-positioned branch: agdb gets a rectangle moved out by inset and scaled by (1 -
		// 2*inset/chartSize). For example, width 380, inset 5 and chart width 400 give 380 * 0.975
		// = 370.5 before MathUtil2.axcf.
		if (chart.agdi().__n4fc82b26aecb47d2868c4efb())
		{
			int inset = ListHelper.hkz;
			chart.agdb(new Rectangle(plotArea.X - inset, plotArea.Y - inset, MathUtil2.axcf(plotArea.Width * (1f - 2f * inset / chart.__nd4735e3a265e16eee03f5971())), MathUtil2.axcf(plotArea.Height * (1f - 2f * inset / chart.__n4e07408562bedb8b60ce05c1()))));
		}
		else
		{
			// Manual branch: plotArea is rebuilt from agdi's stored values. Each pair of values is
			// kept to a sum of at most 4000, e.g. values 300 and 3900 make the setter receive 4000
			// - 3900 = 100.
			chart.agdb(chart.agdi().__n2c624232cdd221771294dfbb());
			if (chart.agdi().__n4ec9599fc203d176a301536c() + chart.agdi().__ne29c9c180c6279b0b02abd6a() > 4000)
			{
				chart.agdi().__ne7f6c011776e8db7cd330b54(4000 - chart.agdi().__ne29c9c180c6279b0b02abd6a());
			}
			if (chart.agdi().__n535fa30d7e25dd8a49f15367() + chart.agdi().__n7902699be42c8a8e46fbbb45() > 4000)
			{
				chart.agdi().__nd4735e3a265e16eee03f5971(4000 - chart.agdi().__n7902699be42c8a8e46fbbb45());
			}
			plotArea.X = chart.agdi().agau();
			plotArea.Y = chart.agdi().agav();
			plotArea.Width = chart.agdi().__ne7f6c011776e8db7cd330b54();
			plotArea.Height = chart.agdi().agat();
			// Shifted 5 px inward, then clipped to end 5 px inside the chart. For example, X 100,
			// width 320 and chart width 400 give 420 + 5 > 400, so width becomes 400 - 5 - 100 =
			// 295.
			plotArea.X += 5;
			plotArea.Y += 5;
			if (plotArea.Right + 5 > chart.__nd4735e3a265e16eee03f5971())
			{
				plotArea.Width = chart.__nd4735e3a265e16eee03f5971() - 5 - plotArea.X;
			}
			if (plotArea.Bottom + 5 > chart.__n4e07408562bedb8b60ce05c1())
			{
				plotArea.Height = chart.__n4e07408562bedb8b60ce05c1() - 5 - plotArea.Y;
			}
			// Kinds 图45/图48 are adjusted again by opf and get the same scaled agdb rectangle as
			// the auto branch.
			if (chart.__n6b51d431df5d7f141cbececc() == ArgumentKind.图45 || chart.__n6b51d431df5d7f141cbececc() == ArgumentKind.图48)
			{
				spr6021.opf(ref plotArea, chart, 0);
				int inset = ListHelper.hkz;
				chart.agdb(new Rectangle(plotArea.X - inset, plotArea.Y - inset, MathUtil2.axcf(plotArea.Width * (1f - 2f * inset / chart.__nd4735e3a265e16eee03f5971())), MathUtil2.axcf(plotArea.Height * (1f - 2f * inset / chart.__n4e07408562bedb8b60ce05c1()))));
			}
			chart.agdi().agab = new Rectangle(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
		}
		// Whichever branch ran, the final plotArea is written to agdb as a RectangleF and to
		// agdi().agab.
		chart.agdb(new RectangleF((float)plotArea.X, (float)plotArea.Y, (float)plotArea.Width, (float)plotArea.Height));
		chart.agdi().agab = new Rectangle(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
		double valueMax;
		double valueMin;
		// hlk returns the data's max and min through out parameters plus a flag; all three feed
		// every later hle scale computation for agdj.
		bool valueRangeFlag = ListHelper.hlk((IList)seriesData.aqsy(), out valueMax, out valueMin, chart.agdj());
		// These four agdj flags are captured before the first hle call and passed back to agdj's
		// setters at the re-scaling step further down.
		bool autoScale = chart.agdj().__n35135aaa6cc23891b40cb3f3();
		bool autoMajor = chart.agdj().__n624b60c58c9d8bfb6ff1886c();
		bool autoMinor = chart.agdj().__n59e19706d51d39f66711c265();
		bool autoCross = chart.agdj().__n670671cd97404156226e5079();
		// Initial scales for agdj and agdc are computed against the current plotArea. They are
		// recomputed later only for swapped auto-scaled charts or when labels do not fit.
		ListHelper.hle(context, chart.agdj(), valueMin, valueMax, valueRangeFlag, chart.agdj().ori, chart.__n6b51d431df5d7f141cbececc(), plotArea, swapAxes, seriesData.aqst(0));
		ListHelper.hle(context, chart.agdc(), chart.agdc().ori, plotArea, chart.__n6b51d431df5d7f141cbececc(), seriesData, swapAxes);
		if (hasSeriesAxis)
		{
			FillSeriesCategories(chart);
		}
		// Inset by spacing on every side, e.g. width 380 becomes 376.
		plotArea.X += spacing;
		plotArea.Y += spacing;
		plotArea.Width -= 2 * spacing;
		plotArea.Height -= 2 * spacing;
		spr4990.aapy(chart, plotArea, swapAxes);
		ScaleMath.axda(chart);
		// outerArea is a snapshot taken before titles take space; PlaceAxisTitle uses it for the
		// left-side room check and the bottom offset.
		Rectangle outerArea = new Rectangle(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
		// Each later step is skipped once MathUtil2.axch(plotArea) is true, so later elements get
		// no room once it reports that state.
		if (!MathUtil2.axch(plotArea) && chart.agdc().osg().kdu() && chart.agdc().__n19581e27de7ced00ff1ce50b())
		{
			PlaceAxisTitle(context, chart.agdc(), outerArea, ref plotArea, swapAxes);
		}
		if (!MathUtil2.axch(plotArea) && chart.agdj().osg().kdu() && chart.agdj().__n19581e27de7ced00ff1ce50b())
		{
			PlaceAxisTitle(context, chart.agdj(), outerArea, ref plotArea, swapAxes);
		}
		if (!MathUtil2.axch(plotArea) && hasSeriesAxis && chart.agdl().osg().kdu() && chart.agdl().__n19581e27de7ced00ff1ce50b())
		{
			PlaceSeriesAxisTitle(context, chart.agdl(), ref plotArea);
		}
		// Octant of the angle, e.g. 100 / 45 = 2. The layout switches below only handle 0..8;
		// other values leave plotArea and the legend unchanged.
		int octant = chart.__nc2356069e9d1e79ca9243781() / 45;
		// Legend height is spr504.kdh's height plus kdg's extra, both stored on the legend first.
		// For example, height 20 and extra 10 give 30.
		if (!MathUtil2.axch(plotArea) && chart.__ne29c9c180c6279b0b02abd6a())
		{
			ListHelper.hlh(chart);
			Size legendSize = spr504.kdh(context, chart.__ne7f6c011776e8db7cd330b54(), plotArea);
			chart.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(legendSize);
			int legendExtra = spr504.kdg(context, chart.__ne7f6c011776e8db7cd330b54(), plotArea);
			chart.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(legendExtra);
			int legendHeight = legendSize.Height + legendExtra;
			chart.__ne7f6c011776e8db7cd330b54().axei.Height = legendHeight;
			// Flat, negative or swapped charts take a bottom strip. For example, plotArea
			// (10,40,376,240) and a legend width of 60 give height 210 and the legend at X 70, Y
			// 250, width 316.
			if (chart.__n59e19706d51d39f66711c265() <= 0 || swapAxes)
			{
				plotArea.Height -= legendHeight;
				chart.__ne7f6c011776e8db7cd330b54().axei.X = plotArea.X + legendSize.Width;
				chart.__ne7f6c011776e8db7cd330b54().axei.Y = plotArea.Bottom;
				chart.__ne7f6c011776e8db7cd330b54().axei.Width = plotArea.Width - legendSize.Width;
			}
			else
			{
				// Octants 0, 3, 4, 7 and 8 cut extra spacing from height, shift the left edge by
				// the legend width and switch agdc's settings to A7/Type2. Their legend is placed
				// from the box corners at the end.
				switch (octant)
				{
				case 0:
				case 3:
				case 4:
				case 7:
				case 8:
					plotArea.Height -= legendHeight + spacing;
					plotArea.X += legendSize.Width;
					plotArea.Width -= legendSize.Width;
					chart.agdc().orx(spr5985.A7);
					chart.agdc().__n6b86b273ff34fce19d6b804e(spr284.Type2);
					chart.agdc().orx(spr284.Type2);
					break;
				case 1:
				case 2:
				case 5:
				case 6:
					plotArea.Height -= legendHeight;
					chart.__ne7f6c011776e8db7cd330b54().axei.X = plotArea.X + legendSize.Width;
					chart.__ne7f6c011776e8db7cd330b54().axei.Y = plotArea.Bottom;
					chart.__ne7f6c011776e8db7cd330b54().axei.Width = plotArea.Width - legendSize.Width;
					break;
				}
			}
			spr4990.aapy(chart, plotArea, swapAxes);
		}
		// innerArea is a snapshot after the legend; the label overflow checks for agdl and agdc
		// measure against it minus gap.
		Rectangle innerArea = new Rectangle(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
		int seriesCount = chart.agdh().aqsw();
		Size seriesLabelSize = ScaleMath.axda(context, chart.agdl(), plotArea, seriesData.Count, false, seriesData.aqst(0));
		int seriesLabelOffset = chart.agdl().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
		// Any part of the series-axis label bounds that overruns innerArea minus gap is trimmed
		// from plotArea. With gap 4, Right 386 and label Right 395, width shrinks by 395 - 382 =
		// 13.
		if (!MathUtil2.axch(plotArea) && chart.agdl().__n6f4b6612125fb3a0daecd279() != spr5985.A7 && chart.agdl().__n19581e27de7ced00ff1ce50b() && hasSeriesAxis)
		{
			Rectangle seriesBounds = ScaleMath.axda(context, chart.agdl(), seriesCount, swapAxes);
			if (!seriesBounds.IsEmpty && seriesBounds.Width > 0 && seriesBounds.Height > 0)
			{
				if (seriesBounds.Right > innerArea.Right - gap)
				{
					plotArea.Width -= seriesBounds.Right - (innerArea.Right - gap);
				}
				if (seriesBounds.Bottom > innerArea.Bottom - gap)
				{
					plotArea.Height -= seriesBounds.Bottom - (innerArea.Bottom - gap);
				}
				if (seriesBounds.X < innerArea.X + gap)
				{
					int shiftX = innerArea.X + gap - seriesBounds.X;
					plotArea.X += shiftX;
					plotArea.Width -= shiftX;
				}
				if (seriesBounds.Y < innerArea.Y + gap)
				{
					int shiftY = innerArea.Y + gap - seriesBounds.Y;
					plotArea.Y += shiftY;
					plotArea.Height -= shiftY;
				}
			}
			spr4990.aapy(chart, plotArea, false);
		}
		Size valueLabelSize = ScaleMath.axdc(context, chart.agdj(), seriesData.aqst(0), swapAxes);
		if (!MathUtil2.axch(plotArea) && chart.agdj().__n6f4b6612125fb3a0daecd279() != spr5985.A7 && chart.agdj().__n19581e27de7ced00ff1ce50b())
		{
			// Swapped: labels sit below corner 0. For example, bottom 250, corner Y 240 and label
			// height 16 leave 10 px of room, so height drops by 16 - 10 = 6.
			if (swapAxes)
			{
				PointF[] valueCorners = GetCornerPoints(chart);
				int labelHeight = valueLabelSize.Height;
				if (plotArea.Bottom - (int)valueCorners[0].Y < labelHeight)
				{
					plotArea.Height = plotArea.Height - labelHeight + (plotArea.Bottom - (int)valueCorners[0].Y);
				}
			}
			else
			{
				// The anchor's side of the centre (hmg) decides the side: on the left, the room
				// left after the agdj title width must fit the label width; on the right, only the
				// label width is checked.
				PointF valueAnchor = GetLabelAnchor(chart);
				if (valueAnchor.X < chart.agdn().hmg())
				{
					int leftSpace = (int)(valueAnchor.X - plotArea.X);
					Size valueTitleSize = chart.agdj().osg().kds().agab.Size;
					leftSpace -= valueTitleSize.Width;
					if (leftSpace < valueLabelSize.Width)
					{
						plotArea.X += valueLabelSize.Width;
						plotArea.Width -= valueLabelSize.Width;
					}
				}
				else
				{
					int rightSpace = (int)(plotArea.Right - valueAnchor.X);
					if (rightSpace < valueLabelSize.Width)
					{
						plotArea.Width -= valueLabelSize.Width;
					}
				}
				// Negative rotation puts half a label of room at the top, measured from the anchor
				// minus hme against chart bounds; otherwise the half label is checked at the
				// bottom.
				if (chart.__n59e19706d51d39f66711c265() < 0)
				{
					float labelTop = valueAnchor.Y - chart.agdn().hme();
					RectangleF chartBounds = chart.agdv();
					if (labelTop - chartBounds.Y < valueLabelSize.Height / 2)
					{
						plotArea.Y += valueLabelSize.Height / 2;
						plotArea.Height -= valueLabelSize.Height / 2;
					}
				}
				else
				{
					RectangleF chartBounds = chart.agdv();
					if (chartBounds.Bottom - valueAnchor.Y < valueLabelSize.Height / 2)
					{
						plotArea.Height -= valueLabelSize.Height / 2;
					}
				}
			}
			spr4990.aapy(chart, plotArea, swapAxes);
		}
		// Swapped auto-scaled charts rescale agdj with hmc and then remeasure its labels, since
		// the available length changed.
		if (swapAxes && autoScale)
		{
			ListHelper.hle(chart.agdj(), valueMin, valueMax, chart.__n6b51d431df5d7f141cbececc(), chart.agdn().hmc(), swapAxes, seriesData.aqst(0), autoMinor, autoCross, autoScale);
			ScaleMath.axdc(context, chart.agdj(), seriesData.aqst(0), swapAxes);
		}
		// The label offset is multiplied by one plus the length of aqsu when present, e.g. offset
		// 5 and length 2 give 15.
		Size categoryLabelSize = ScaleMath.axda(context, chart.agdc(), plotArea, seriesCount, swapAxes, seriesData.aqst(0));
		int categoryOffset = chart.agdc().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
		if (chart.agdh().aqsu() != null)
		{
			categoryOffset += categoryOffset * chart.agdh().aqsu().Length;
		}
		if (!MathUtil2.axch(plotArea) && chart.agdc().__n6f4b6612125fb3a0daecd279() != spr5985.A7 && chart.agdc().__n19581e27de7ced00ff1ce50b())
		{
			// Swapped: labels are left of the anchor, and when the room from innerArea.X is short,
			// plotArea shifts by the whole required width, not just the shortfall.
			if (swapAxes)
			{
				PointF categoryAnchor = GetLabelAnchor(chart);
				int required = categoryLabelSize.Width + categoryOffset;
				int available = (int)(categoryAnchor.X - innerArea.X);
				if (available < required)
				{
					plotArea.X += required;
					plotArea.Width -= required;
				}
			}
			else
			{
				Rectangle categoryBounds = ScaleMath.axda(context, chart.agdc(), seriesCount, swapAxes);
				if (!categoryBounds.IsEmpty && categoryBounds.Width > 0 && categoryBounds.Height > 0)
				{
					if (categoryBounds.Right > innerArea.Right - gap)
					{
						plotArea.Width -= categoryBounds.Right - (innerArea.Right - gap);
					}
					if (categoryBounds.Bottom > innerArea.Bottom - gap)
					{
						plotArea.Height -= categoryBounds.Bottom - (innerArea.Bottom - gap);
					}
					if (categoryBounds.X < innerArea.X + gap)
					{
						int shiftX = innerArea.X + gap - categoryBounds.X;
						plotArea.X += shiftX;
						plotArea.Width -= shiftX;
					}
					if (categoryBounds.Y < innerArea.Y + gap)
					{
						int shiftY = innerArea.Y + gap - categoryBounds.Y;
						plotArea.Y += shiftY;
						plotArea.Height -= shiftY;
					}
				}
			}
			spr4990.aapy(chart, plotArea, swapAxes);
		}
		// The legend is measured again at the narrower plotArea. Only growth past axex() is taken,
		// e.g. 40 needed against 30 gives growth 10, and in bottom-strip cases the legend moves up
		// by it.
		if (!MathUtil2.axch(plotArea) && chart.__ne29c9c180c6279b0b02abd6a())
		{
			int neededHeight = spr504.kdg(context, chart.__ne7f6c011776e8db7cd330b54(), plotArea);
			if (neededHeight > chart.__ne7f6c011776e8db7cd330b54().axex())
			{
				int growth = neededHeight - chart.__ne7f6c011776e8db7cd330b54().axex();
				chart.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(neededHeight);
				chart.__ne7f6c011776e8db7cd330b54().axei.Height += growth;
				if (chart.__n59e19706d51d39f66711c265() <= 0 || swapAxes)
				{
					plotArea.Height -= growth;
					chart.__ne7f6c011776e8db7cd330b54().axei.Y -= growth;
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
						plotArea.Height -= growth + spacing;
						chart.agdc().orx(spr5985.A7);
						chart.agdc().__n6b86b273ff34fce19d6b804e(spr284.Type2);
						chart.agdc().orx(spr284.Type2);
						break;
					case 1:
					case 2:
					case 5:
					case 6:
						plotArea.Height -= growth;
						chart.__ne7f6c011776e8db7cd330b54().axei.Y -= growth;
						break;
					}
				}
				spr4990.aapy(chart, plotArea, swapAxes);
			}
		}
		// When more labels are needed than fit, e.g. 12 labels and room for 8, the scale is
		// cleared and recomputed with aqst(0).mps() in place of the kind. This needs autoScale,
		// more than 3 entries in ori and a nonzero fit count.
		if (!MathUtil2.axch(plotArea) && chart.agdj().__n19581e27de7ced00ff1ce50b())
		{
			int labelCount = ListHelper.hlk(context, chart.agdj(), swapAxes, chart.agdh().aqst(0), plotArea);
			int fitCount;
			if (swapAxes)
			{
				fitCount = MathUtil2.axcd(chart.agdn().hmc());
			}
			else
			{
				fitCount = MathUtil2.axcd(chart.agdn().hme());
			}
			if (autoScale && chart.agdj().ori.Count > 3 && labelCount > fitCount && fitCount != 0)
			{
				chart.agdj().ori.Clear();
				chart.agdj().__n2c624232cdd221771294dfbb(autoScale);
				chart.agdj().__n19581e27de7ced00ff1ce50b(autoMajor);
				chart.agdj().__n7902699be42c8a8e46fbbb45(autoMinor);
				chart.agdj().__ne7f6c011776e8db7cd330b54(autoCross);
				ListHelper.hle(context, chart.agdj(), valueMin, valueMax, valueRangeFlag, chart.agdj().ori, chart.agdh().aqst(0).mps(), plotArea, swapAxes, chart.agdh().aqst(0));
			}
		}
		// Titles are placed only now, after plotArea has settled, using the label sizes measured
		// above.
		if (!MathUtil2.axch(plotArea) && chart.agdc().osg().kdu() && chart.agdc().__n19581e27de7ced00ff1ce50b())
		{
			PositionAxisTitle(chart.agdc(), plotArea, swapAxes, valueLabelSize, categoryLabelSize, categoryOffset);
		}
		if (!MathUtil2.axch(plotArea) && chart.agdj().osg().kdu() && chart.agdj().__n19581e27de7ced00ff1ce50b())
		{
			PositionAxisTitle(chart.agdj(), plotArea, swapAxes, valueLabelSize, categoryLabelSize, categoryOffset);
		}
		if (!MathUtil2.axch(plotArea) && chart.agdl().osg().kdu() && chart.agdl().__n19581e27de7ced00ff1ce50b())
		{
			// The title base grows by the label offset unless labels are A7. Horizontal edges
			// centre the title when rotation is not negative; slanted edges put it right of the
			// midpoint in octants 0, 4 and 8 and left of it in 3 and 7.
			Size seriesTitleBase = seriesLabelSize;
			if (chart.agdl().__n6f4b6612125fb3a0daecd279() != spr5985.A7)
			{
				seriesTitleBase.Width += seriesLabelOffset;
			}
			PointF[] edge = GetEdgePoints(chart);
			if (edge[0].Y == edge[1].Y)
			{
				if (chart.__n59e19706d51d39f66711c265() >= 0)
				{
					chart.agdl().osg().kds().agab.X = (int)((edge[0].X + edge[1].X) / 2f - chart.agdl().osg().kds().agab.Width / 2);
				}
			}
			else
			{
				switch (octant)
				{
				case 0:
				case 4:
				case 8:
					chart.agdl().osg().kds().agab.X = (int)(Math.Abs(edge[0].X + edge[1].X) / 2f + GetRotatedExtent(chart, seriesTitleBase));
					break;
				case 3:
				case 7:
					chart.agdl().osg().kds().agab.X = (int)(Math.Abs(edge[0].X + edge[1].X) / 2f - chart.agdl().osg().kds().agab.Width - GetRotatedExtent(chart, seriesTitleBase));
					break;
				}
				chart.agdl().osg().kds().agab.Y = (int)(Math.Abs(edge[0].Y + edge[1].Y) / 2f);
			}
		}
		// Completes the legend for octants 0, 3, 4, 7 and 8 at positive rotation: it starts at the
		// leftmost of the first two corners and spans their X distance. For example, corners at 50
		// and 330 give X 50 and width 280.
		if (!MathUtil2.axch(plotArea) && chart.__ne29c9c180c6279b0b02abd6a() && !swapAxes)
		{
			PointF[] legendCorners = GetCornerPoints(chart);
			if (chart.__n59e19706d51d39f66711c265() > 0)
			{
				switch (octant)
				{
				case 0:
				case 3:
				case 4:
				case 7:
				case 8:
					int index = legendCorners[0].X < legendCorners[1].X ? 0 : 1;
					chart.__ne7f6c011776e8db7cd330b54().axei.X = (int)legendCorners[index].X;
					chart.__ne7f6c011776e8db7cd330b54().axei.Y = (int)legendCorners[index].Y;
					chart.__ne7f6c011776e8db7cd330b54().axei.Width = (int)Math.Abs(legendCorners[1].X - legendCorners[0].X);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Always lays out first, so an ArgumentException from layout stops drawing. The text hint read
	/// after layout is the one restored after each AntiAlias switch.
	/// </summary>
	internal static void RenderChartArea(ChartModel chart)
	{
		ArrangeLabelLayout(chart);
		RenderContext context = chart.__n5feceb66ffc86f38d952786c();
		TextRenderingHint textRenderingHint = chart.__n5feceb66ffc86f38d952786c().__n9400f1b21cb527d7fa3d3eab();
		DataSeries seriesData = chart.agdh();
		if (chart.agdh().Count == 0)
		{
			return;
		}
		if (ListHelper.hli((IList)chart.agdh().aqsy()) == 0)
		{
			return;
		}
		bool swapAxes = ListHelper.hlh(chart.__n6b51d431df5d7f141cbececc());
		chart.agdi().agba();
		int seriesCount = chart.agdh().aqsw();
		// The offsets come from hle using agdn positions computed by layout; the two agdc calls
		// prepare that axis for both orientations.
		float horizontalOffset = ListHelper.hle(chart.agdj(), (int)chart.agdn().hma(), (int)chart.agdn().hmc(), swapAxes);
		double valueInterval = chart.agdj().__n5f9c4ab08cac7457e9111a30();
		float verticalOffset = ListHelper.hle(chart.agdj(), (int)(chart.agdn().hmb() - chart.agdn().hme()), (int)chart.agdn().hme(), swapAxes);
		ListHelper.hle(chart.agdc(), (int)(chart.agdn().hmb() - chart.agdn().hme()), (int)chart.agdn().hme(), swapAxes, chart.agdh());
		ListHelper.hle(chart.agdc(), (int)chart.agdn().hma(), (int)chart.agdn().hmc(), swapAxes, chart.agdh());
		DataSeries2 firstSeries = (DataSeries2)chart.agdh().aqsz()[0];
		// mqe on the first series picks between agdi().agaw() and spr4966.aked. plotBounds is read
		// only afterwards so it reflects that step.
		if (firstSeries.mqe())
		{
			chart.agdi().agaw();
		}
		else
		{
			spr4966.aked(context, chart.agdi());
		}
		Rectangle plotBounds = chart.agdi().agaa;
		// Every series label and point label is given the agaa width and height, so label
		// placement in the per-kind drawers sees the final region size.
		for (int seriesIndex = 0; seriesIndex < seriesData.Count; seriesIndex++)
		{
			LabelItem seriesLabel = seriesData.aqst(seriesIndex).moz();
			seriesLabel.aasi().__nef2d127de37b942baad06145(chart.agdi().agaa.Width);
			seriesLabel.aasi().__n6b86b273ff34fce19d6b804e(chart.agdi().agaa.Height);
			for (int pointIndex = 0; pointIndex < seriesData.aqsr(seriesIndex).__n4fc82b26aecb47d2868c4efb().Count; pointIndex++)
			{
				LabelItem pointLabel = seriesData.aqst(seriesIndex).mpg().opl(pointIndex).xkk();
				pointLabel.aasi().__nef2d127de37b942baad06145(chart.agdi().agaa.Width);
				pointLabel.aasi().__n6b86b273ff34fce19d6b804e(chart.agdi().agaa.Height);
			}
		}
		spr4990.aapy(context, chart, swapAxes);
		// Per-kind drawing runs unless agdi().agba() is true; kinds not listed draw no body here.
		if (!chart.agdi().agba())
		{
			switch (chart.__n6b51d431df5d7f141cbececc())
			{
			case ArgumentKind.图3:
				spr3424.kdi(context, chart, verticalOffset, valueInterval, seriesCount);
				break;
			case ArgumentKind.图4:
				spr3424.kdi(context, chart, verticalOffset, valueInterval, seriesCount, false);
				break;
			case ArgumentKind.图5:
				spr3424.kdi(context, chart, verticalOffset, valueInterval, seriesCount, true);
				break;
			case ArgumentKind.图9:
			case ArgumentKind.图24:
			case ArgumentKind.图31:
			case ArgumentKind.图53:
				spr855.atwm(context, chart, horizontalOffset, valueInterval, seriesCount);
				break;
			case ArgumentKind.图10:
			case ArgumentKind.图25:
			case ArgumentKind.图32:
			case ArgumentKind.图54:
				spr855.atwn(context, chart, valueInterval, seriesCount);
				break;
			case ArgumentKind.图11:
			case ArgumentKind.图26:
			case ArgumentKind.图33:
			case ArgumentKind.图55:
				spr855.atwm(context, chart, valueInterval, seriesCount);
				break;
			case ArgumentKind.图17:
			case ArgumentKind.图27:
			case ArgumentKind.图34:
			case ArgumentKind.图56:
				BarChartLayout.LayoutBands(context, chart, verticalOffset, valueInterval, seriesCount);
				break;
			case ArgumentKind.图18:
			case ArgumentKind.图21:
			case ArgumentKind.图28:
			case ArgumentKind.图50:
				BarChartLayout.LayoutOuterRing(context, chart, verticalOffset, valueInterval, seriesCount);
				break;
			case ArgumentKind.图19:
			case ArgumentKind.图22:
			case ArgumentKind.图29:
			case ArgumentKind.图51:
				BarChartLayout.LayoutInnerRing(context, chart, valueInterval, seriesCount);
				break;
			case ArgumentKind.图20:
			case ArgumentKind.图23:
			case ArgumentKind.图30:
			case ArgumentKind.图52:
				BarChartLayout.LayoutSlices(context, chart, valueInterval, seriesCount);
				break;
			case ArgumentKind.图43:
				BarChartLayout.PlaceLabelGroup(context, chart, verticalOffset, valueInterval, seriesCount);
				break;
			case ArgumentKind.图45:
			case ArgumentKind.图48:
				spr6021.opf(context, chart);
				break;
			}
		}
		// AntiAlias is used for axis text only when both agde and agdi agap flags are true, and
		// the saved hint is restored under the same test.
		if (chart.agde().agap().__nd4735e3a265e16eee03f5971() && chart.agdi().agap().__nd4735e3a265e16eee03f5971())
		{
			chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
		}
		if (chart.agdj().__n19581e27de7ced00ff1ce50b())
		{
			if (swapAxes)
			{
				ScaleMath.axdf(context, chart.agdj());
			}
			else
			{
				ScaleMath.axdd(context, chart.agdj());
			}
		}
		if (chart.agdc().__n19581e27de7ced00ff1ce50b())
		{
			if (swapAxes)
			{
				ScaleMath.axda(context, chart.agdc(), seriesCount, plotBounds);
			}
			else
			{
				ScaleMath.axda(context, chart.agdc(), seriesCount, plotBounds, swapAxes);
			}
		}
		if (chart.agdl().__n19581e27de7ced00ff1ce50b())
		{
			ScaleMath.axda(context, chart.agdl());
		}
		if (chart.agde().agap().__nd4735e3a265e16eee03f5971() && chart.agdi().agap().__nd4735e3a265e16eee03f5971())
		{
			chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(textRenderingHint);
		}
		if (chart.agdj().osg().kdu() && chart.agdj().__n19581e27de7ced00ff1ce50b())
		{
			DrawAxisTitle(chart, context, chart.agdj());
		}
		if (chart.agdc().osg().kdu() && chart.agdc().__n19581e27de7ced00ff1ce50b())
		{
			DrawAxisTitle(chart, context, chart.agdc());
		}
		if (chart.agdl().osg().kdu() && chart.agdl().__n19581e27de7ced00ff1ce50b())
		{
			DrawAxisTitle(chart, context, chart.agdl());
		}
		if (chart.agdm().kdu())
		{
			spr5590.kdf(chart, chart.agdm());
		}
		if (chart.__ne29c9c180c6279b0b02abd6a())
		{
			if (chart.agde().agap().__nd4735e3a265e16eee03f5971() && chart.agdi().agap().__nd4735e3a265e16eee03f5971())
			{
				chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
			}
			spr504.kdg(context, chart.__ne7f6c011776e8db7cd330b54(), swapAxes);
			if (chart.agde().agap().__nd4735e3a265e16eee03f5971() && chart.agdi().agap().__nd4735e3a265e16eee03f5971())
			{
				chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(textRenderingHint);
			}
		}
		// The agdg region is drawn last and only when __nc6f3ac57944a531490cd3990 is true,
		// matching the condition under which layout reserved its space.
		if (!chart.__nc6f3ac57944a531490cd3990())
		{
			return;
		}
		if (chart.agde().agap().__nd4735e3a265e16eee03f5971() && chart.agdg().atxm().agap().__nd4735e3a265e16eee03f5971())
		{
			chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
		}
		// The branch mirrors the layout choice: atxg stored by ArrangeLabelLayout selects mmv, the
		// same as kinds 图48/图45.
		if (chart.__n6b51d431df5d7f141cbececc() == ArgumentKind.图48 || chart.__n6b51d431df5d7f141cbececc() == ArgumentKind.图45 || chart.agdg().atxg)
		{
			Painter.mmv(context, chart.agdg(), firstSeries);
		}
		else
		{
			Painter.mms(context, chart.agdg(), swapAxes, firstSeries);
		}
		if (chart.agde().agap().__nd4735e3a265e16eee03f5971() && chart.agdg().atxm().agap().__nd4735e3a265e16eee03f5971())
		{
			chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(textRenderingHint);
		}
	}

	/// <summary>
	/// Applies only to kinds 图45/图48: series flagged by mpi get set, and both axes are hidden with
	/// titles emptied and their settings set to 铅垂. These chart and axis settings run inside the
	/// loop, so they are applied only when at least one series exists.
	/// </summary>
	private static void PrepareSeriesForKind(ChartModel chart)
	{
		ArgumentKind kind = chart.__n6b51d431df5d7f141cbececc();
		if (kind != ArgumentKind.图45 && kind != ArgumentKind.图48)
		{
			return;
		}
		foreach (DataSeries2 series in chart.agdh())
		{
			if (series.mpi())
			{
				series.__nd4735e3a265e16eee03f5971(true);
			}
			chart.__nd4735e3a265e16eee03f5971(false);
			chart.agdc().__n4e07408562bedb8b60ce05c1(false);
			chart.agdc().osg().kds("");
			chart.agdj().__n4e07408562bedb8b60ce05c1(false);
			chart.agdj().osg().kds("");
			chart.agdc().orx().__n5feceb66ffc86f38d952786c(spr3491.铅垂);
			chart.agdc().__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c(spr3491.铅垂);
			chart.agdj().orx().__n5feceb66ffc86f38d952786c(spr3491.铅垂);
			chart.agdj().__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c(spr3491.铅垂);
		}
		// The rotation value is clamped to 1..90 for these kinds, e.g. 0 becomes 1 and 120 becomes
		// 90.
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
	/// Builds four points around (hmg, hmb). Octants 0, 3, 4, 7 and 8 use hmc as width and hmd as
	/// depth; others swap them. Octants outside 0..8 return four zero points.
	/// </summary>
	private static PointF[] GetBoxPoints(ChartModel chart, out int octant)
	{
		PointF center = new PointF(chart.agdn().hmg(), chart.agdn().hmb());
		// Folds the angle into 0..44: 100 gives 10 and 80 gives 90 - 80 = 10.
		int angle = chart.__nc2356069e9d1e79ca9243781() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		octant = chart.__nc2356069e9d1e79ca9243781() / 45;
		float width;
		float depth;
		switch (octant)
		{
		case 0:
		case 3:
		case 4:
		case 7:
		case 8:
			width = chart.agdn().hmc();
			depth = chart.agdn().hmd();
			break;
		default:
			width = chart.agdn().hmd();
			depth = chart.agdn().hmc();
			break;
		}
		// shift is the sideways displacement of the back edge, e.g. depth 100 at 30 degrees gives
		// 50. rise uses the other angle value in the same way.
		float shift = depth * (float)Math.Sin(angle * Math.PI / 180.0);
		float rise = depth * (float)Math.Sin(chart.__n59e19706d51d39f66711c265() * Math.PI / 180.0);
		PointF[] box = new PointF[4];
		switch (octant)
		{
		// Octant 0: box[0] is bottom left at centre.X - (width + shift) / 2; box[1] is width to
		// the right; box[2] and box[3] are offset by shift and raised by rise. The other cases
		// mirror or rotate this order.
		case 0:
		case 8:
			box[0].X = center.X - (width + shift) / 2f;
			box[1].X = box[0].X + width;
			box[2].X = box[1].X + shift;
			box[3].X = box[0].X + shift;
			box[0].Y = center.Y + rise / 2f;
			box[1].Y = box[0].Y;
			box[2].Y = box[1].Y - rise;
			box[3].Y = box[2].Y;
			break;
		case 1:
			box[0].X = center.X - (width + shift) / 2f;
			box[1].X = box[0].X + shift;
			box[2].X = box[1].X + width;
			box[3].X = box[0].X + width;
			box[0].Y = center.Y - rise / 2f;
			box[1].Y = box[0].Y + rise;
			box[2].Y = box[1].Y;
			box[3].Y = box[0].Y;
			break;
		case 2:
			box[1].X = center.X - (width + shift) / 2f;
			box[0].X = box[1].X + shift;
			box[2].X = box[1].X + width;
			box[3].X = box[0].X + width;
			box[0].Y = center.Y - rise / 2f;
			box[1].Y = box[0].Y + rise;
			box[2].Y = box[1].Y;
			box[3].Y = box[0].Y;
			break;
		case 3:
			box[1].X = center.X - (width + shift) / 2f;
			box[0].X = box[1].X + width;
			box[2].X = box[1].X + shift;
			box[3].X = box[2].X + width;
			box[0].Y = center.Y - rise / 2f;
			box[1].Y = box[0].Y;
			box[2].Y = box[1].Y + rise;
			box[3].Y = box[2].Y;
			break;
		case 4:
			box[0].X = center.X + (width + shift) / 2f;
			box[1].X = box[0].X - width;
			box[2].X = box[1].X - shift;
			box[3].X = box[2].X + width;
			box[0].Y = center.Y - rise / 2f;
			box[1].Y = box[0].Y;
			box[2].Y = box[1].Y + rise;
			box[3].Y = box[2].Y;
			break;
		case 5:
			box[0].X = center.X + (width + shift) / 2f;
			box[1].X = box[0].X - shift;
			box[2].X = box[1].X - width;
			box[3].X = box[0].X - width;
			box[0].Y = center.Y + rise / 2f;
			box[1].Y = box[0].Y - rise;
			box[2].Y = box[1].Y;
			box[3].Y = box[0].Y;
			break;
		case 6:
			box[1].X = center.X + (width + shift) / 2f;
			box[0].X = box[1].X - shift;
			box[2].X = box[1].X - width;
			box[3].X = box[0].X - width;
			box[0].Y = center.Y + rise / 2f;
			box[1].Y = box[0].Y - rise;
			box[2].Y = box[1].Y;
			box[3].Y = box[0].Y;
			break;
		case 7:
			box[1].X = center.X + (width + shift) / 2f;
			box[0].X = box[1].X - width;
			box[2].X = box[1].X - shift;
			box[3].X = box[2].X - width;
			box[0].Y = center.Y + rise / 2f;
			box[1].Y = box[0].Y;
			box[2].Y = box[1].Y - rise;
			box[3].Y = box[2].Y;
			break;
		}
		return box;
	}

	/// <summary>
	/// Reorders the box so corners[0] and corners[1] form one width edge. Callers test corners[0].Y
	/// == corners[1].Y to tell a horizontal edge from a slanted one.
	/// </summary>
	internal static PointF[] GetCornerPoints(ChartModel chart)
	{
		int octant;
		PointF[] box = GetBoxPoints(chart, out octant);
		PointF[] corners = new PointF[4];
		switch (octant)
		{
		case 0:
		case 1:
		case 6:
		case 7:
		case 8:
			corners[0] = box[0];
			corners[1] = box[1];
			corners[2] = box[3];
			corners[3] = box[2];
			break;
		case 2:
		case 3:
		case 4:
		case 5:
			corners[0] = box[3];
			corners[1] = box[2];
			corners[2] = box[0];
			corners[3] = box[1];
			break;
		}
		return corners;
	}

	/// <summary>
	/// Returns the side edge of the box: box[1]-box[2] for octants 0..3 and 8, box[0]-box[3] for
	/// 4..7, and two zero points otherwise.
	/// </summary>
	internal static PointF[] GetEdgePoints(ChartModel chart)
	{
		int octant;
		PointF[] box = GetBoxPoints(chart, out octant);
		PointF[] edge = new PointF[2];
		switch (octant)
		{
		case 0:
		case 1:
		case 2:
		case 3:
		case 8:
			edge[0] = box[1];
			edge[1] = box[2];
			break;
		case 4:
		case 5:
		case 6:
		case 7:
			edge[0] = box[0];
			edge[1] = box[3];
			break;
		}
		return edge;
	}

	/// <summary>
	/// Picks the one box vertex beside which labels are placed; octants outside 0..8 get
	/// PointF.Empty.
	/// </summary>
	internal static PointF GetLabelAnchor(ChartModel chart)
	{
		int octant;
		PointF[] box = GetBoxPoints(chart, out octant);
		PointF result = PointF.Empty;
		switch (octant)
		{
		case 0:
		case 8:
		case 5:
			result = box[0];
			break;
		case 2:
		case 7:
			result = box[1];
			break;
		case 1:
		case 4:
			result = box[2];
			break;
		case 3:
		case 6:
			result = box[3];
			break;
		}
		return result;
	}

	/// <summary>
	/// Skipped when the owning chart's agdi().agba() is true, the same flag that suppresses
	/// per-kind drawing.
	/// </summary>
	private static void DrawAxisTitle(ChartModel chart, RenderContext context, AxisScale axis)
	{
		if (axis.osc().agdi().agba())
		{
			return;
		}
		spr5590.kdf(chart, axis.osg());
	}

	/// <summary>
	/// Width of a label rotated with the box: in octant 0, 80x20 at 30 degrees gives 80 + (int)(20
	/// * 0.5) = 90. At 60 degrees (octant 1, folded to 30), the sides swap: 20 + 40 = 60.
	/// </summary>
	private static int GetRotatedExtent(ChartModel chart, Size size)
	{
		int angle = chart.__nc2356069e9d1e79ca9243781() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		int width;
		int height;
		switch (chart.__nc2356069e9d1e79ca9243781() / 45)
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
		int offset = (int)(height * Math.Sin(angle * Math.PI / 180.0));
		return width + offset;
	}

	private static void PlaceAxisTitle(RenderContext context, AxisScale axis, Rectangle outerArea, ref Rectangle plotArea, bool swapAxes)
	{
		bool originalSwap = swapAxes;
		ChartModel chart = axis.osc();
		// Axes whose osd() is spr6629.type1 treat the orientation as flipped. The caller's value
		// is kept for choosing the bottom offset below.
		if (axis.osd() == spr6629.type1)
		{
			swapAxes = !swapAxes;
		}
		if (swapAxes)
		{
			// Sideways title is measured against 80% of plotArea. On the left side only plotArea
			// shrinks; on the right the title is also pinned to plotArea's right edge and centred
			// vertically.
			Size sideTitleSize = spr5590.kdf(chart.__n5feceb66ffc86f38d952786c(), axis.osg(), new SizeF(plotArea.Width * 0.8f, plotArea.Height * 0.8f));
			axis.osg().kds().agab.Size = sideTitleSize;
			PointF anchor = GetLabelAnchor(chart);
			if (anchor.X < chart.agdn().hmg())
			{
				int leftSpace = (int)(anchor.X - outerArea.X);
				if (leftSpace < sideTitleSize.Width)
				{
					plotArea.X += sideTitleSize.Width;
					plotArea.Width -= sideTitleSize.Width;
				}
			}
			else
			{
				int rightSpace = (int)(plotArea.Right - anchor.X);
				if (rightSpace < sideTitleSize.Width)
				{
					axis.osg().kds().agab.X = plotArea.Right - sideTitleSize.Width;
					axis.osg().kds().agab.Y = plotArea.Y + (plotArea.Height - sideTitleSize.Height) / 2;
					plotArea.Width -= sideTitleSize.Width;
				}
			}
			spr4990.aapy(chart, plotArea, swapAxes);
			return;
		}
		PointF[] corners = GetCornerPoints(chart);
		// Rotation 0 puts the title at the bottom and returns without calling aapy. For example,
		// bottom 250, corner Y 240, title height 14 and spacing 2 cut height by 16 - 10 = 6.
		if (chart.__n59e19706d51d39f66711c265() == 0)
		{
			Size flatTitleSize = spr5590.kdf(context, axis.osg(), new SizeF(plotArea.Width * 0.8f, plotArea.Height * 0.7f));
			axis.osg().kds().agab.Size = flatTitleSize;
			axis.osg().kds().agab.Y = plotArea.Bottom - flatTitleSize.Height - spacing;
			int flatRoom = plotArea.Bottom - (int)corners[0].Y;
			if (flatRoom < flatTitleSize.Height + spacing)
			{
				plotArea.Height -= flatTitleSize.Height + spacing - flatRoom;
			}
			return;
		}
		// A negative rotation empties the title text, so later kdu checks and drawing skip it.
		if (chart.__n59e19706d51d39f66711c265() <= 0)
		{
			axis.osg().kds("");
			return;
		}
		if (corners[0].Y == corners[1].Y)
		{
			Size titleSize = spr5590.kdf(context, axis.osg(), new SizeF(plotArea.Width * 0.8f, plotArea.Height * 0.7f));
			axis.osg().kds().agab.Size = titleSize;
			if (originalSwap)
			{
				axis.osg().kds().agab.Y = plotArea.Bottom - titleSize.Height - spacing;
			}
			else
			{
				// A horizontal edge puts the title spacing above plotArea's bottom when the caller
				// was swapped, or 4 * spacing above outerArea's bottom otherwise.
				axis.osg().kds().agab.Y = outerArea.Bottom - titleSize.Height - spacing * 4;
			}
			int room = plotArea.Bottom - (int)corners[0].Y;
			if (room < titleSize.Height + spacing)
			{
				plotArea.Height -= titleSize.Height + spacing - room;
			}
		}
		else
		{
			// A slanted edge gets a title of at most 30% of plotArea. The cast comes before the
			// integer halving of the absolute X sum. Octants 1 and 5 need room left of the
			// midpoint; 2 and 6 need it to the right.
			Size titleSize = spr5590.kdf(context, axis.osg(), new SizeF(plotArea.Width * 0.3f, plotArea.Height * 0.3f));
			axis.osg().kds().agab.Size = titleSize;
			int middleX = (int)Math.Abs(corners[0].X + corners[1].X) / 2;
			switch (chart.__nc2356069e9d1e79ca9243781() / 45)
			{
			case 1:
			case 5:
				if (middleX - plotArea.X < titleSize.Width)
				{
					int shiftLeft = titleSize.Width - (middleX - plotArea.X);
					plotArea.X += shiftLeft;
					plotArea.Width -= shiftLeft;
				}
				break;
			case 2:
			case 6:
				if (plotArea.Right - middleX < titleSize.Width)
				{
					int shiftRight = titleSize.Width - (plotArea.Right - middleX);
					plotArea.Width -= shiftRight;
				}
				break;
			}
			// The test compares room with title height alone, but the cut includes spacing. For
			// example, bottom 250, middle 240 and height 14 give 14 + 2 - 10 = 6.
			int middleY = (int)Math.Abs(corners[0].Y + corners[1].Y) / 2;
			if (plotArea.Bottom - middleY < titleSize.Height)
			{
				plotArea.Height -= titleSize.Height + spacing - (plotArea.Bottom - middleY);
			}
		}
		spr4990.aapy(chart, plotArea, swapAxes);
	}

	private static void PlaceSeriesAxisTitle(RenderContext context, AxisScale axis, ref Rectangle plotArea)
	{
		ChartModel chart = axis.osc();
		PointF[] edge = GetEdgePoints(chart);
		// Like PlaceAxisTitle, this branch returns, so only a negative rotation value reaches the
		// clearing check below.
		if (chart.__n59e19706d51d39f66711c265() == 0)
		{
			Size flatTitleSize = spr5590.kdf(context, axis.osg(), new SizeF(plotArea.Width * 0.8f, plotArea.Height * 0.7f));
			axis.osg().kds().agab.Size = flatTitleSize;
			axis.osg().kds().agab.Y = plotArea.Bottom - flatTitleSize.Height - spacing;
			int flatRoom = plotArea.Bottom - (int)edge[0].Y;
			if (flatRoom < flatTitleSize.Height + spacing)
			{
				plotArea.Height -= flatTitleSize.Height + spacing - flatRoom;
			}
			return;
		}
		if (chart.__n59e19706d51d39f66711c265() <= 0)
		{
			axis.osg().kds("");
			return;
		}
		// Same placement as PlaceAxisTitle but measured from the side edge. Slanted octants 0, 4
		// and 8 need room right and 3 and 7 left, and aapy is always called with false here.
		if (edge[0].Y == edge[1].Y)
		{
			Size titleSize = spr5590.kdf(context, axis.osg(), new SizeF(plotArea.Width * 0.8f, plotArea.Height * 0.7f));
			axis.osg().kds().agab.Size = titleSize;
			axis.osg().kds().agab.Y = plotArea.Bottom - titleSize.Height - spacing;
			int room = plotArea.Bottom - (int)edge[0].Y;
			if (room < titleSize.Height + spacing)
			{
				plotArea.Height -= titleSize.Height + spacing - room;
			}
		}
		else
		{
			Size titleSize = spr5590.kdf(context, axis.osg(), new SizeF(plotArea.Width * 0.3f, plotArea.Height * 0.3f));
			axis.osg().kds().agab.Size = titleSize;
			int middleX = (int)Math.Abs(edge[0].X + edge[1].X) / 2;
			switch (chart.__nc2356069e9d1e79ca9243781() / 45)
			{
			case 0:
			case 4:
			case 8:
				if (plotArea.Right - middleX < titleSize.Width)
				{
					int shiftRight = titleSize.Width - (plotArea.Right - middleX);
					plotArea.Width -= shiftRight;
				}
				break;
			case 3:
			case 7:
				if (middleX - plotArea.X < titleSize.Width)
				{
					int shiftLeft = titleSize.Width - (middleX - plotArea.X);
					plotArea.X += shiftLeft;
					plotArea.Width -= shiftLeft;
				}
				break;
			}
			int middleY = (int)Math.Abs(edge[0].Y + edge[1].Y) / 2;
			if (plotArea.Bottom - middleY < titleSize.Height)
			{
				plotArea.Height -= titleSize.Height + spacing - (plotArea.Bottom - middleY);
			}
		}
		spr4990.aapy(chart, plotArea, false);
	}

	/// <summary>
	/// Sets final title positions from sizes found during layout without changing plotArea. A type1
	/// axis uses the agdj label size and flips orientation; other axes use the agdc label size plus
	/// offset unless A7.
	/// </summary>
	private static void PositionAxisTitle(AxisScale axis, Rectangle plotArea, bool swapAxes, Size valueLabelSize, Size categoryLabelSize, int categoryOffset)
	{
		bool swapped = swapAxes;
		Size labelSize;
		ChartModel chart = axis.osc();
		if (axis.osd() == spr6629.type1)
		{
			labelSize = valueLabelSize;
			swapped = !swapAxes;
		}
		else
		{
			labelSize = categoryLabelSize;
			if (axis.__n6f4b6612125fb3a0daecd279() != spr5985.A7)
			{
				labelSize.Width += categoryOffset;
			}
		}
		if (swapped)
		{
			Size titleSize = axis.osg().kds().agab.Size;
			PointF anchor = GetLabelAnchor(chart);
			// Left of centre: the title sits left of its labels, or directly left of the anchor
			// for A7, vertically centred half of hme above the anchor. On the right it is placed
			// only when plotArea leaves room for its width.
			if (anchor.X < chart.agdn().hmg())
			{
				axis.osg().kds().agab.X = axis.__n6f4b6612125fb3a0daecd279() == spr5985.A7 ? ((int)(anchor.X - titleSize.Width)) : ((int)(anchor.X - labelSize.Width - titleSize.Width));
				axis.osg().kds().agab.Y = (int)(anchor.Y - chart.agdn().hme() / 2f - titleSize.Height / 2);
				return;
			}
			int rightSpace = (int)(plotArea.Right - anchor.X);
			if (rightSpace < titleSize.Width)
			{
				return;
			}
			axis.osg().kds().agab.X = axis.__n6f4b6612125fb3a0daecd279() == spr5985.A7 ? ((int)anchor.X) : ((int)(anchor.X + labelSize.Width));
			axis.osg().kds().agab.Y = (int)(anchor.Y - chart.agdn().hme() / 2f - titleSize.Height / 2);
			return;
		}
		PointF[] corners = GetCornerPoints(chart);
		// A horizontal edge centres the title on the edge midpoint unless rotation is negative;
		// position from layout stays otherwise.
		if (corners[0].Y == corners[1].Y)
		{
			if (chart.__n59e19706d51d39f66711c265() < 0)
			{
				return;
			}
			axis.osg().kds().agab.X = (int)((corners[0].X + corners[1].X) / 2f - axis.osg().kds().agab.Width / 2);
			return;
		}
		// Angles 45..89 and 225..269 place the title left of the edge midpoint by its width and
		// rotated label extent; all others place it right by that extent.
		int angle = chart.__nc2356069e9d1e79ca9243781();
		if ((angle >= 45 && angle < 90) || (angle >= 225 && angle < 270))
		{
			axis.osg().kds().agab.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f - axis.osg().kds().agab.Width - GetRotatedExtent(chart, labelSize));
		}
		else
		{
			axis.osg().kds().agab.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f + GetRotatedExtent(chart, labelSize));
		}
		axis.osg().kds().agab.Y = (int)(Math.Abs(corners[0].Y + corners[1].Y) / 2f);
	}

	/// <summary>
	/// Appends each series' mpf() to agdl's ori without clearing it, then sets scale values from
	/// the count. With 4 series orx gets 4.0, and the last setter gets half of
	/// __n8527a891e224136950ff32ca.
	/// </summary>
	private static void FillSeriesCategories(ChartModel chart)
	{
		AxisScale item = chart.agdl();
		ArrayList ori = chart.agdl().ori;
		IList array = chart.agdh().aqsz();
		for (int i = 0; i < array.Count; i++)
		{
			DataSeries2 item2 = (DataSeries2)array[i];
			ori.Add(item2.mpf());
		}
		item.__n4e07408562bedb8b60ce05c1(0.0);
		item.orx((double)array.Count);
		item.__n4b227777d4dd1fc61c6f884f((double)item.__nb7a56873cd771f2c446d369b());
		item.__ne7f6c011776e8db7cd330b54(item.__n8527a891e224136950ff32ca() / 2.0);
	}

	/// <summary>
	/// Kinds 图4 and 图5 get the fixed value 20, set after hlg and before the axcc step in layout.
	/// </summary>
	private static void ApplyDepthForKind(ChartModel chart)
	{
		if (chart.__n6b51d431df5d7f141cbececc() == ArgumentKind.图4 || chart.__n6b51d431df5d7f141cbececc() == ArgumentKind.图5)
		{
			chart.__n2c624232cdd221771294dfbb(20);
		}
	}
}
