/*
 * Lays out one series of a horizontal stacked bar chart, always treating the chart type as
 * BarStacked. It sizes each category row from the category axis scale and the bar thickness from
 * the series' gap and overlap rates. Each point's value is stacked on the same-sign values of
 * earlier series in the group, then placed and sized on the value axis. Error bars are then
 * positioned, and the bar is clipped to the plot bounds, painted and recorded as label data.
 * DrawConnector runs once per point and shares one connectors list across all points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using Spire;
using LanvoDex;
using Spire.Presentation;
using Spire.Presentation.Converter;
using Spire.Presentation.Converter.Cells;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using Spire.Presentation.Converter.Cells.Data.Interface;
using Spire.Presentation.Converter.Common;

internal partial struct BarChartLayout2
{
	private static ArrayList LayoutChartSeries(RenderContext2 context, ChartModel2 source, ChartSeries2 series, Rectangle bounds, float baseX)
	{
		ValueAxis objcategoryD;
		ValueAxis objvalueD;
		ArrayList arrayList;
		int num;
		ChartGrouping seriesD = series.axvi();
		Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType_Chart = Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.BarStacked;
		ChartSeriesCollection chartGroupsType = source.cxp();
		if (seriesD == ChartGrouping.Primary)
		{
			objcategoryD = source.cxj();
			objvalueD = source.cxr();
			// Counts only BarStacked series on this axis group; this count sets how many bar slots
			// share one category row.
			num = chartGroupsType.CountByAxisAndType(ChartGrouping.Primary, chartType_Chart);
			arrayList = ListHelper.vdo((IList)source.cxp().Categories(), source.__n9f14025af0065b30e47e23eb());
		}
		else
		{
			objcategoryD = source.cxk();
			objvalueD = source.cxs();
			num = chartGroupsType.CountByAxisAndType(ChartGrouping.Secondary, chartType_Chart);
			arrayList = ListHelper.vdo((IList)source.cxp().SeriesNames(), source.__n9f14025af0065b30e47e23eb());
		}
		double axisMin = objvalueD.__nf5ca38f748a1d6eaf726b8a4();
		double axisMax = objvalueD.__nb17ef6d19c7a5b1ee83b907c();
		float gapRate = (float)series.__n4ec9599fc203d176a301536c() / 100f;
		float overlapRate = (float)series.__n4523540f1504cd17100c4835() / 100f;
		ArrayList arrayList2 = new ArrayList();
		// Every loop below runs once per entry of this list, so its count, not the series' own
		// point count, bounds the point indexes.
		int num3 = arrayList.Count;
		SeriesRange chartDataCell = objcategoryD.__n4523540f1504cd17100c4835();
		int minValue = (int)objcategoryD.__nf5ca38f748a1d6eaf726b8a4();
		int maxValue = (int)objcategoryD.__nb17ef6d19c7a5b1ee83b907c();
		int maxScale;
		// When either flag is set, ffw's result gets one extra slot; otherwise the result is
		// raised to at least 1 so the division into rowHeight never uses zero.
		if (objcategoryD.__n5feceb66ffc86f38d952786c() || source.__n624b60c58c9d8bfb6ff1886c())
		{
			maxScale = LabelLayout3.ffw(chartDataCell, maxValue, minValue, source.__n9f14025af0065b30e47e23eb()) + 1;
		}
		else
		{
			maxScale = LabelLayout3.ffw(chartDataCell, maxValue, minValue, source.__n9f14025af0065b30e47e23eb());
			if (maxScale == 0)
			{
				maxScale = 1;
			}
		}
		double rowHeight = (double)bounds.Height / (double)maxScale;
		// The mean of the points that are present and not flagged, used only by the
		// StandardDeviation error bar case.
		double average = 0.0;
		int averagedCount = 0;
		for (int k = 0; k < num3; k++)
		{
			DataPoint2 point = series.axva().ahyq(k);
			if (point != null && !point.__n5feceb66ffc86f38d952786c())
			{
				average += point.__n3fdba35f04dc8c462986c992();
				averagedCount++;
			}
		}
		// Divides by the number of summed points, leaving out skipped or empty ones.
		if (averagedCount > 0)
		{
			average /= averagedCount;
		}
		ArrayList connectors = new ArrayList();
		for (int index = 0; index < num3; index++)
		{
			DataPoint2 dataPoint = series.axva().ahyq(index);
			// For example, rowHeight 60, num 3, gapRate 0.5 and overlapRate 0 give 60 / (3 - 1 +
			// 0) = 30 per bar.
			float barHeight = (float)(rowHeight / (num - gapRate * (num - 1) + overlapRate));
			float gapHeight = barHeight * gapRate;
			float overlapHeight = barHeight * overlapRate;
			int categoryIndex = int.Parse(arrayList[index].ToString());
			categoryIndex = LabelLayout3.ffx(chartDataCell, categoryIndex, source.__n9f14025af0065b30e47e23eb());
			int scaleIndex = LabelLayout3.ffw(chartDataCell, categoryIndex, minValue, source.__n9f14025af0065b30e47e23eb());
			float offset = (float)(rowHeight * scaleIndex);
			// With both flags clear, the offset moves back half a row so the bars are centred on
			// the category slot.
			if (!objcategoryD.__n5feceb66ffc86f38d952786c() && !source.__n624b60c58c9d8bfb6ff1886c())
			{
				offset -= (float)(rowHeight / 2.0);
			}
			float top;
			// With this flag set, rows are measured down from the top of the bounds; otherwise up
			// from the bottom.
			if (objcategoryD.__n2c624232cdd221771294dfbb())
			{
				top = (float)(bounds.Y + offset + overlapHeight / 2f);
			}
			else
			{
				top = bounds.Y + bounds.Height - barHeight - offset - overlapHeight / 2f;
			}
			IList serieSGroup = chartGroupsType.GetSeriesByAxisAndTypes(seriesD, new Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] { chartType_Chart });
			int collectionIndex = chartGroupsType.IndexOfSeries(series, seriesD, new Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] { chartType_Chart });
			// collectionIndex does not depend on index, so a series missing from the group returns
			// on the first pass with an empty list.
			if (collectionIndex == -1)
			{
				return arrayList2;
			}
			int row = series.axvk();
			// Each earlier series in the group shifts this bar by one thickness less the gap, so
			// bars in a row overlap by gapHeight.
			if (objcategoryD.__n2c624232cdd221771294dfbb())
			{
				top += collectionIndex * (barHeight - gapHeight);
			}
			else
			{
				top -= collectionIndex * (barHeight - gapHeight);
			}
			ArrayList barInfo = new ArrayList();
			if (dataPoint != null)
			{
				double value = dataPoint.__n3fdba35f04dc8c462986c992();
				double stackValue = value;
				// Only earlier series with the same sign are added, so positives and negatives
				// stack away from the base separately. For example, earlier values 3, -2 and 4
				// with value 5 give 12; with value -1 they give -3.
				if (value >= 0.0)
				{
					for (int j = 0; j < collectionIndex; j++)
					{
						DataPoint2 previous = ((ChartSeries2)serieSGroup[j]).axva().ahyq(index);
						if (previous != null)
						{
							double previousValue = previous.__n3fdba35f04dc8c462986c992();
							if (previousValue > 0.0)
							{
								stackValue += previousValue;
							}
						}
					}
				}
				else
				{
					for (int j = 0; j < collectionIndex; j++)
					{
						DataPoint2 previous = ((ChartSeries2)serieSGroup[j]).axva().ahyq(index);
						if (previous != null)
						{
							double previousValue = previous.__n3fdba35f04dc8c462986c992();
							if (previousValue <= 0.0)
							{
								stackValue += previousValue;
							}
						}
					}
				}
				// Both lengths are fractions of the axis span times the plot width. On an axis
				// from 0 to 20 with width 200, value 5 and stack 12 give barWidth 50 and barLeft
				// 120.
				float barWidth = (float)Math.Abs(value) / (float)(objvalueD.__nb17ef6d19c7a5b1ee83b907c() - objvalueD.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
				float barLeft = (float)Math.Abs(stackValue) / (float)(objvalueD.__nb17ef6d19c7a5b1ee83b907c() - objvalueD.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
				bool isEmpty = false;
				if (barWidth == 0f)
				{
					isEmpty = true;
				}
				DataLabel3 errorBar = series.axuu();
				PointF anchor = new PointF(baseX, top + barHeight / 2f);
				float width = 0f;
				float height = 0f;
				if (errorBar != null)
				{
					float errorY = 0f;
					double size;
					// The tick spacing comes from the plot height and the value axis tick count;
					// with fewer than two ticks it is zero, so every error bar size is zero.
					double tickInterval = objvalueD.pcl.Count > 1 ? (double)bounds.Height / (objvalueD.pcl.Count - 1) : 0.0;
					switch (errorBar.__n7902699be42c8a8e46fbbb45())
					{
						case LabelPosition2.Custom:
						{
							double amount = 0.0;
							try
							{
								// Width comes from the first list and height from the second. An
								// index past a list's end gives 0, and a failed conversion is
								// logged and leaves amount at 0.
								amount = (errorBar.__nef2d127de37b942baad06145().Count <= index) ? 0.0 : Convert.ToDouble(errorBar.__nef2d127de37b942baad06145()[index]);
							}
							catch (Exception ex)
							{
								ErrorLogger.aeqe(ex);
							}
							// Error bar sizes are scaled from the plot height and the value axis
							// tick count and unit, not from barWidth. A count of 1 gives
							// zero.
							size = tickInterval * (amount / objvalueD.__n8527a891e224136950ff32ca());
							// The size is converted through a string, and a failed parse leaves
							// width at 0.
							float.TryParse(size.ToString(), out width);
							try
							{
								amount = (errorBar.__ne7f6c011776e8db7cd330b54().Count <= index) ? 0.0 : Convert.ToDouble(errorBar.__ne7f6c011776e8db7cd330b54()[index]);
							}
							catch (Exception ex2)
							{
								ErrorLogger.aeqe(ex2);
							}
							size = tickInterval * (amount / objvalueD.__n8527a891e224136950ff32ca());
							float.TryParse(size.ToString(), out height);
							break;
						}
						case LabelPosition2.FixedValue:
							size = tickInterval * (errorBar.__n4e07408562bedb8b60ce05c1() / objvalueD.__n8527a891e224136950ff32ca());
							float.TryParse(size.ToString(), out width);
							height = width;
							break;
						case LabelPosition2.Percentage:
							size = tickInterval * (dataPoint.__n3fdba35f04dc8c462986c992() / objvalueD.__n8527a891e224136950ff32ca() * (errorBar.__n4e07408562bedb8b60ce05c1() / 100.0));
							float.TryParse(size.ToString(), out width);
							height = width;
							break;
						case LabelPosition2.StandardDeviation:
							size = tickInterval * (average * errorBar.__n4e07408562bedb8b60ce05c1() / objvalueD.__n8527a891e224136950ff32ca());
							float.TryParse(size.ToString(), out width);
							height = width;
							errorY = (float)(average / (axisMax - axisMin) * bounds.Height) - bounds.Y / num3;
							break;
						case LabelPosition2.StandardError:
							// A fixed fraction of the tick spacing is used, larger when the plot
							// is wider than it is tall.
							if (bounds.Height <= bounds.Width)
							{
								width = (float)(tickInterval * 1.2);
							}
							else
							{
								width = (float)(tickInterval * 0.8);
							}
							height = width;
							break;
					}
					// The anchor starts at baseX and moves by the full stacked length to the bar's
					// outer end, on the side set by the value's sign and the value axis flag.
					bool shiftLeft = objvalueD.__n2c624232cdd221771294dfbb() ? value > 0.0 : value <= 0.0;
					if (shiftLeft)
					{
						anchor.X -= barLeft;
					}
					else
					{
						anchor.X += barLeft;
					}
					if (errorBar.__n7902699be42c8a8e46fbbb45() == LabelPosition2.StandardDeviation)
					{
						errorBar.aepb(new PointF(anchor.X, errorY), width, height);
					}
					else
					{
						errorBar.aepb(anchor, width, height);
					}
				}
				// Converts barLeft from a stacked length into an x coordinate. In the example
				// above with the flag clear, a positive value gives baseX + 70, so the bar spans
				// baseX + 70 to baseX + 120.
				if (objvalueD.__n2c624232cdd221771294dfbb())
				{
					barLeft = (value >= 0.0) ? (baseX - barLeft) : (baseX + barLeft - barWidth);
				}
				else
				{
					barLeft = (value >= 0.0) ? (baseX + barLeft - barWidth) : (baseX - barLeft);
				}
				RectangleF bar = new RectangleF(barLeft, top, barWidth, barHeight);
				// Vertical clipping cuts the bar to the bounds, allowing one pixel of slack at the
				// bottom.
				if (bar.Y < bounds.Y)
				{
					bar.Height -= bounds.Y - bar.Y;
					bar.Y = (float)bounds.Y;
				}
				if (bar.Bottom > bounds.Bottom + 1)
				{
					bar.Height -= bar.Bottom - bounds.Bottom;
				}
				// Bars lying entirely outside the bounds horizontally are skipped, but
				// DrawConnector still runs for them with an empty barInfo.
				if (bar.Right >= bounds.X && bar.Left <= bounds.Right)
				{
					if (bar.X < bounds.X)
					{
						bar.Width -= bounds.X - bar.X;
						bar.X = (float)bounds.X;
					}
					else if (bar.Right > bounds.Right)
					{
						bar.Width -= bar.Right - bounds.Right;
					}
					// A bar clipped to less than about a third of its thickness is neither painted
					// nor recorded.
					if (bar.Height + 1f >= (barHeight - 1f) / 3f)
					{
						if (!isEmpty)
						{
							PaintBarBorder(context, dataPoint, bar, source.__ne7f6c011776e8db7cd330b54(series.__n7a61b53701befdae0eeeffae()).par(row), baseX, objvalueD);
						}
						object[] info = new object[4];
						bool labelRight;
						// A bar centred left of baseX takes its label on the left. A zero value
						// has no direction, so its side follows the value axis flag.
						if (bar.X + bar.Width / 2f < baseX)
						{
							labelRight = false;
						}
						else if (value != 0.0)
						{
							labelRight = true;
						}
						else
						{
							labelRight = !objvalueD.__n2c624232cdd221771294dfbb();
						}
						// Each entry holds the row number, point index, clipped rectangle and
						// label side, in that order.
						info[0] = row;
						info[1] = index;
						info[2] = bar;
						info[3] = labelRight;
						// Points carrying the flag left out of the average still get a border but
						// produce no label entry.
						if (!dataPoint.__n5feceb66ffc86f38d952786c())
						{
							arrayList2.Add(info);
						}
						// barInfo is filled only when this series flag is set, and DrawConnector
						// receives it after each point.
						if (series.__neb1e33e8a81b697b75855af6())
						{
							barInfo.Add(bar);
							barInfo.Add(labelRight);
						}
					}
				}
			}
			DrawConnector(context, series, ref connectors, barInfo);
		}
		return arrayList2;
	}
}
