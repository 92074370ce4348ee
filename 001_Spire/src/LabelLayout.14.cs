/*
 * Computes an anchor location for each visible data point of a column chart and hands the
 * locations to PlaceItems. There are four variants: side-by-side or stacked bars, each with equal
 * category slots or with date slots. The choice between slot kinds is made by comparing
 * categoryAxis.__nf49f21b85715087a7275ff65() with spr᩻.ᜂ. Each variant walks categories or dates,
 * then series, and turns a point's value into an x position with a height or stacked segment. It
 * passes these to ComputeExtent with a ref scale, then gets the anchor from ComputeOffset or
 * ComputeAnchorOffset. Anchors are gathered as {seriesId, pointIndex, location} arrays, placed
 * once at the end for side-by-side bars and once per category or date for stacked ones.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial class LabelLayout
{
	internal static void LayoutColumnLabels(RenderContext5 context, ChartData chart, float baseline, double crossValue, int categoryCount)
	{
		AxisScaler scaler = chart.dto();
		int seriesCount = scaler.Count;
		AxisRange valueAxis = chart.ᜐ();
		AxisRange categoryAxis = chart.dtm();
		// Equal category slots are used only when this value differs from spr᩻.ᜂ; otherwise the
		// date-slot variant does the work with the same baseline and crossValue.
		if (categoryAxis.__nf49f21b85715087a7275ff65() != spr᩻.ᜂ)
		{
			ArrayList items = new ArrayList();
			float categoryWidth = chart.ᜬ().ᜋ() / categoryCount;
			float barWidth = chart.ᜬ().ᜀ(false, categoryCount, seriesCount);
			float depthSize = chart.ᜬ().ᜅ();
			// gapWidth is chart.__n72e339a6c48df2d7f70e5ceb() taken as a percentage of one bar
			// width, and half of it is added before the first bar of a category; a bar width of 20
			// and a value of 150 give 30, so bars start 15 in.
			float gapWidth = barWidth * chart.__n72e339a6c48df2d7f70e5ceb() / 100f;
			for (int i = 0; i < categoryCount; i++)
			{
				int categoryIndex = i;
				// When __n8e460346e8391531988bbcb9() exceeds 180, categories and series are
				// visited in reverse; x is still computed from the reversed index itself, so only
				// the order of items and of the ComputeExtent calls changes.
				if (chart.__n8e460346e8391531988bbcb9() > 180)
				{
					categoryIndex = categoryCount - 1 - i;
				}
				IList seriesList = scaler.ᜆ();
				double scale = 1.0;
				for (int j = 0; j < seriesList.Count; j++)
				{
					int seriesIndex = j;
					if (chart.__n8e460346e8391531988bbcb9() > 180)
					{
						seriesIndex = seriesList.Count - 1 - j;
					}
					DataSeries series = (DataSeries)seriesList[seriesIndex];
					int seriesId = series.ablu();
					float offset = seriesIndex * barWidth;
					// With ᜬ().ᜋ() at 400 and 4 categories, categoryWidth is 100; category 2,
					// series 1, bar width 20 and gapWidth 30 give 200 + 15 + 20 = 235 before the
					// ᜬ().ᜂ() offset is added.
					float x = categoryWidth * categoryIndex + gapWidth / 2f + offset;
					x = chart.ᜬ().ᜂ() + x;
					BeamGroup points = series.ᜐ();
					int pointIndex = categoryIndex;
					// When the category axis ᜎ() is true, the point is read from the mirrored
					// index, so with 5 categories slot 1 shows point 3; that mirrored index is
					// also the one stored with the item.
					if (categoryAxis.ᜎ())
					{
						pointIndex = categoryCount - 1 - categoryIndex;
					}
					DataPoint2 point = points.ᜁ(pointIndex);
					// Points that are null or for which ᜁ() or ᜋ() is true get no extent and no
					// item.
					if (point == null || point.ᜁ() || point.ᜋ())
					{
						continue;
					}
					double value = valueAxis.ᜁ(point.__ne22aa5195d3e052c35b9387e());
					// Height is crossValue minus the converted value, divided by
					// valueAxis.__n72e339a6c48df2d7f70e5ceb() minus
					// valueAxis.__n9ba8e90e2376b82eff7294a5(), times ᜬ().ᜀ(); crossValue 0, value
					// 50, a difference of 100 and a factor of 200 give -100, flipped to 100 when
					// valueAxis.ᜎ() is true.
					float height = (float)(crossValue - value) / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.ᜬ().ᜀ();
					if (valueAxis.ᜎ())
					{
						height = -height;
					}
					// scale is passed by ref and starts at 1.0 for each category, so it carries
					// across the points of one category only.
					ComputeExtent(context, point, chart, x, barWidth, depthSize, baseline, height, double.NaN, ref scale);
					PointF location = ComputeOffset(chart, x, barWidth, baseline, height);
					items.Add(new object[3]
					{
						seriesId,
						pointIndex,
						location
					});
				}
			}
			PlaceItems(context, chart, items);
		}
		else
		{
			LayoutDateAxisColumnLabels(context, chart, baseline, crossValue);
		}
	}

	private static void LayoutDateAxisColumnLabels(RenderContext5 context, ChartData chart, float baseline, double crossValue)
	{
		AxisScaler scaler = chart.dto();
		int seriesCount = scaler.Count;
		AxisRange valueAxis = chart.ᜐ();
		AxisRange categoryAxis = chart.dtm();
		ArrayList items = new ArrayList();
		// The integer casts truncate any fractional part of the category axis readings.
		int maximum = (int)categoryAxis.__n72e339a6c48df2d7f70e5ceb();
		int minimum = (int)categoryAxis.__n9ba8e90e2376b82eff7294a5();
		ValueRange range = categoryAxis.__n7e6de8310002e8a3b1672ab1();
		// The slot count is one more than the index LabelMetrics.ᜁ gives the axis maximum, so that
		// last slot also gets a full slotWidth; the bar width is split over slotCount, not over
		// the number of dates.
		int slotCount = LabelMetrics.ᜁ(range, maximum, minimum, chart.ᜰ()) + 1;
		float slotWidth = chart.ᜬ().ᜋ() / slotCount;
		float barWidth = chart.ᜬ().ᜀ(false, slotCount, seriesCount);
		float depthSize = chart.ᜬ().ᜅ();
		float gapWidth = barWidth * chart.__n72e339a6c48df2d7f70e5ceb() / 100f;
		// The loop runs over these filtered dates, and dateCount rather than slotCount bounds and
		// mirrors the point index.
		ArrayList dates = ListFilter.ᜀ((IList)chart.dto().ᜅ(), chart.ᜰ());
		int dateCount = dates.Count;
		for (int i = 0; i < dateCount; i++)
		{
			int dateIndex = i;
			if (chart.__n8e460346e8391531988bbcb9() > 180)
			{
				dateIndex = dateCount - 1 - i;
			}
			// int.Parse throws FormatException when an entry's text is not an integer; the parsed
			// value then goes through LabelMetrics.ᜀ before its slot is taken against the axis
			// minimum.
			int date = int.Parse(dates[dateIndex].ToString());
			date = LabelMetrics.ᜀ(range, date, chart.ᜰ());
			int slot = LabelMetrics.ᜁ(range, date, (int)categoryAxis.__n9ba8e90e2376b82eff7294a5(), chart.ᜰ());
			float left = (float)(slotWidth * slot);
			left += chart.ᜬ().ᜂ() + gapWidth / 2f;
			IList seriesList = scaler.ᜆ();
			// As in the plain-axis layout, scale restarts for every date.
			double scale = 1.0;
			for (int j = 0; j < seriesList.Count; j++)
			{
				int seriesIndex = j;
				if (chart.__n8e460346e8391531988bbcb9() > 180)
				{
					seriesIndex = seriesList.Count - 1 - j;
				}
				DataSeries series = (DataSeries)seriesList[seriesIndex];
				int seriesId = series.ablu();
				float offset = seriesIndex * barWidth;
				// The ᜬ().ᜂ() offset and half gap are already in left, so only the series offset
				// is added here.
				float x = left + offset;
				BeamGroup points = series.ᜐ();
				int pointIndex = dateIndex;
				if (categoryAxis.ᜎ())
				{
					pointIndex = dateCount - 1 - dateIndex;
				}
				DataPoint2 point = points.ᜁ(pointIndex);
				if (point == null || point.ᜁ() || point.ᜋ())
				{
					continue;
				}
				double value = valueAxis.ᜁ(point.__ne22aa5195d3e052c35b9387e());
				float height = (float)(crossValue - value) / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.ᜬ().ᜀ();
				if (valueAxis.ᜎ())
				{
					height = -height;
				}
				ComputeExtent(context, point, chart, x, barWidth, depthSize, baseline, height, double.NaN, ref scale);
				PointF location = ComputeOffset(chart, x, barWidth, baseline, height);
				items.Add(new object[3]
				{
					seriesId,
					pointIndex,
					location
				});
			}
		}
		PlaceItems(context, chart, items);
	}

	internal static void LayoutStackedColumnLabels(RenderContext5 context, ChartData chart, double crossValue, int categoryCount)
	{
		AxisScaler scaler = chart.dto();
		AxisRange valueAxis = chart.ᜐ();
		AxisRange categoryAxis = chart.dtm();
		float baseline = 0f;
		// Stacked segments are measured from a baseline of ᜬ().ᜁ() minus the share of the
		// value-axis difference taken by __n72e339a6c48df2d7f70e5ceb() when valueAxis.ᜎ() is true,
		// otherwise by __n9ba8e90e2376b82eff7294a5(); with -20 and 80 and a factor of 200, the
		// false branch subtracts 0.2 × 200 = 40.
		if (chart.ᜐ().ᜎ())
		{
			baseline = chart.ᜬ().ᜁ() - (float)Math.Abs(valueAxis.__n72e339a6c48df2d7f70e5ceb() / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5())) * chart.ᜬ().ᜀ();
		}
		else
		{
			baseline = chart.ᜬ().ᜁ() - (float)Math.Abs(valueAxis.__n9ba8e90e2376b82eff7294a5() / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5())) * chart.ᜬ().ᜀ();
		}
		if (categoryAxis.__nf49f21b85715087a7275ff65() == spr᩻.ᜂ)
		{
			LayoutStackedDateAxisColumnLabels(context, chart, baseline, crossValue);
			return;
		}
		ArrayList items = new ArrayList();
		float categoryWidth = chart.ᜬ().ᜋ() / categoryCount;
		// Passing 1 instead of the series count, and adding no per-series offset to x, puts every
		// series of a category on one shared bar position.
		float barWidth = chart.ᜬ().ᜀ(false, categoryCount, 1);
		float depthSize = chart.ᜬ().ᜅ();
		float gapWidth = barWidth * chart.__n72e339a6c48df2d7f70e5ceb() / 100f;
		for (int i = 0; i < categoryCount; i++)
		{
			int categoryIndex = i;
			if (chart.__n8e460346e8391531988bbcb9() > 180)
			{
				categoryIndex = categoryCount - 1 - i;
			}
			float x = chart.ᜬ().ᜂ() + categoryWidth * categoryIndex + gapWidth / 2f;
			ArrayList segments = new ArrayList();
			IList seriesList = scaler.ᜆ();
			for (int j = 0; j < seriesList.Count; j++)
			{
				// Series are read in list order here regardless of __n8e460346e8391531988bbcb9();
				// only categories reverse.
				DataSeries series = (DataSeries)seriesList[j];
				int seriesId = series.ablu();
				BeamGroup points = series.ᜐ();
				int pointIndex = categoryIndex;
				if (categoryAxis.ᜎ())
				{
					pointIndex = categoryCount - 1 - pointIndex;
				}
				DataPoint2 point = points.ᜁ(pointIndex);
				if (point == null || point.ᜁ() || point.ᜋ())
				{
					continue;
				}
				double value = point.__ne22aa5195d3e052c35b9387e();
				double previous;
				// A false result from TryRedistribute drops the point with no item added;
				// otherwise value and previous as it leaves them are scaled into top and bottom.
				if (!ShapeLayoutHelper.TryRedistribute(ref value, out previous, seriesList, j, pointIndex, valueAxis.__n72e339a6c48df2d7f70e5ceb(), valueAxis.__n9ba8e90e2376b82eff7294a5()))
				{
					continue;
				}
				float top = (float)value / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.ᜬ().ᜀ();
				float bottom = (float)previous / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.ᜬ().ᜀ();
				float y;
				if (valueAxis.ᜎ())
				{
					y = baseline + (bottom - top);
				}
				else
				{
					// With previous 30, value 50, a difference of 100 and a factor of 200, top is
					// 100 and bottom 60; with valueAxis.ᜎ() false, y is baseline + 40 and top
					// becomes -100, and with it true, y is baseline - 40 and top stays 100.
					y = baseline - (bottom - top);
					top = -top;
				}
				object[] segment = new object[5]
				{
					point,
					x,
					y,
					top,
					previous
				};
				// The segment waits in the order InsertItem gives it by value, while its anchor is
				// computed at once from the unordered loop.
				InsertItem(value, segment, segments, valueAxis);
				PointF location = ComputeAnchorOffset(chart, x, barWidth, depthSize, y, top);
				items.Add(new object[3]
				{
					seriesId,
					pointIndex,
					location
				});
			}
			// scale restarts at 1.0 for each category and is shared by that category's segments;
			// clearing items after PlaceItems keeps them from being placed again with the next
			// category.
			double scale = 1.0;
			for (int k = 0; k < segments.Count; k++)
			{
				object[] segment = (object[])segments[k];
				DataPoint2 point = (DataPoint2)segment[0];
				ComputeExtent(context, point, chart, (float)segment[1], barWidth, depthSize, (float)segment[2], (float)segment[3], (double)segment[4], ref scale);
			}
			segments.Clear();
			PlaceItems(context, chart, items);
			items.Clear();
		}
	}

	private static void LayoutStackedDateAxisColumnLabels(RenderContext5 context, ChartData chart, float baseline, double crossValue)
	{
		AxisScaler scaler = chart.dto();
		AxisRange valueAxis = chart.ᜐ();
		AxisRange categoryAxis = chart.dtm();
		ArrayList items = new ArrayList();
		int maximum = (int)categoryAxis.__n72e339a6c48df2d7f70e5ceb();
		int minimum = (int)categoryAxis.__n9ba8e90e2376b82eff7294a5();
		ValueRange range = categoryAxis.__n7e6de8310002e8a3b1672ab1();
		int slotCount = LabelMetrics.ᜁ(range, maximum, minimum, chart.ᜰ()) + 1;
		float slotWidth = chart.ᜬ().ᜋ() / slotCount;
		float barWidth = chart.ᜬ().ᜀ(false, slotCount, 1);
		float depthSize = chart.ᜬ().ᜅ();
		float gapWidth = barWidth * chart.__n72e339a6c48df2d7f70e5ceb() / 100f;
		ArrayList dates = ListFilter.ᜀ((IList)chart.dto().ᜅ(), chart.ᜰ());
		int dateCount = dates.Count;
		for (int i = 0; i < dateCount; i++)
		{
			int dateIndex = i;
			if (chart.__n8e460346e8391531988bbcb9() > 180)
			{
				dateIndex = dateCount - 1 - i;
			}
			int date = int.Parse(dates[dateIndex].ToString());
			date = LabelMetrics.ᜀ(range, date, chart.ᜰ());
			int slot = LabelMetrics.ᜁ(range, date, (int)categoryAxis.__n9ba8e90e2376b82eff7294a5(), chart.ᜰ());
			float offset = (float)(slotWidth * slot);
			// Placement matches the side-by-side date layout but has no series offset, since
			// stacked segments share one bar per date.
			float x = chart.ᜬ().ᜂ() + gapWidth / 2f + offset;
			ArrayList segments = new ArrayList();
			IList seriesList = scaler.ᜆ();
			for (int j = 0; j < seriesList.Count; j++)
			{
				DataSeries series = (DataSeries)seriesList[j];
				int seriesId = series.ablu();
				BeamGroup points = series.ᜐ();
				int pointIndex = dateIndex;
				if (categoryAxis.ᜎ())
				{
					pointIndex = dateCount - 1 - pointIndex;
				}
				DataPoint2 point = points.ᜁ(pointIndex);
				if (point == null || point.ᜁ() || point.ᜋ())
				{
					continue;
				}
				double value = point.__ne22aa5195d3e052c35b9387e();
				double previous;
				if (!ShapeLayoutHelper.TryRedistribute(ref value, out previous, seriesList, j, pointIndex, valueAxis.__n72e339a6c48df2d7f70e5ceb(), valueAxis.__n9ba8e90e2376b82eff7294a5()))
				{
					continue;
				}
				float top = (float)value / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.ᜬ().ᜀ();
				float bottom = (float)previous / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.ᜬ().ᜀ();
				float y;
				if (valueAxis.ᜎ())
				{
					y = baseline + (bottom - top);
				}
				else
				{
					y = baseline - (bottom - top);
					top = -top;
				}
				object[] segment = new object[5]
				{
					point,
					x,
					y,
					top,
					previous
				};
				// As in the category version, extents for this date are computed only after every
				// series is inserted.
				InsertItem(value, segment, segments, valueAxis);
				PointF location = ComputeAnchorOffset(chart, x, barWidth, depthSize, y, top);
				items.Add(new object[3]
				{
					seriesId,
					pointIndex,
					location
				});
			}
			double scale = 1.0;
			for (int k = 0; k < segments.Count; k++)
			{
				object[] segment = (object[])segments[k];
				DataPoint2 point = (DataPoint2)segment[0];
				ComputeExtent(context, point, chart, (float)segment[1], barWidth, depthSize, (float)segment[2], (float)segment[3], (double)segment[4], ref scale);
			}
			segments.Clear();
			// Items are placed per date and then cleared, as in the stacked category layout.
			PlaceItems(context, chart, items);
			items.Clear();
		}
	}
}
