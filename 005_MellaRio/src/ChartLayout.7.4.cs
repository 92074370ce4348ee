/*
 * Lays out stacked bars one category at a time. Each point that is not skipped is fitted against
 * its series neighbours and converted from axis values to drawing units. It is then recorded
 * twice: as a row that is drawn straight away and as a label anchor kept for a final pass.
 * PlaceStackedBars uses raw values and PlaceBars uses each point's share of the category's
 * absolute total. When the category axis reports StorageMode.Hidden, both hand over to
 * PlaceClusteredBars or PlaceMirroredBars, which place a category by its parsed value instead of
 * its index. Labels for all categories are drawn together by DrawLabels after every bar.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
	/// <summary>
	/// Places value-scaled stacked segments, with one slot per category index from 0 to
	/// categoryCount - 1.
	/// </summary>
	internal static void PlaceStackedBars(RenderContext2 context, SeriesSource source, double spacing, int categoryCount)
	{
		sprᰯ seriesList = source.ᜧ();
		sprᩩ valueAxis = source.ᜰ();
		sprᩩ categoryAxis = source.ᜑ();
		// The baseline is the drawing position of value zero: pcm().ᜆ() plus the axis fraction
		// times pcm().ᜀ(). For example, if __n9ba8e90e2376b82eff7294a5() is -20 and
		// __n7d47d6f177ecfcc035affa0d() is 80, the range is 100 and the baseline lies 0.2 of
		// pcm().ᜀ() past pcm().ᜆ(). When valueAxis.ᜐ() is true, the other axis value is used as
		// the numerator instead.
		float baseline = 0f;
		if (!source.ᜰ().ᜐ())
		{
			baseline = source.pcm().ᜆ() + (float)Math.Abs(valueAxis.__n9ba8e90e2376b82eff7294a5() / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5())) * source.pcm().ᜀ();
		}
		else
		{
			baseline = source.pcm().ᜆ() + (float)Math.Abs(valueAxis.__n7d47d6f177ecfcc035affa0d() / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5())) * source.pcm().ᜀ();
		}
		// The baseline is computed before this branch because the slot-based variants take it as a
		// parameter rather than recomputing it.
		if (categoryAxis.ᜉ() == StorageMode.Hidden)
		{
			PlaceClusteredBars(context, source, baseline, spacing);
			return;
		}
		ArrayList labels = new ArrayList();
		// Slots split pcm().ᜌ() evenly. barSize comes from pcm() for the same count, and offset is
		// __n31947bfb9e0da96472aaac41() percent of barSize; half of it is added to each slot
		// start.
		float slotSize = source.pcm().ᜌ() / categoryCount;
		float barSize = source.pcm().ᜀ(true, categoryCount, 1);
		float depth = source.pcm().ᜉ();
		float offset = barSize * source.__n31947bfb9e0da96472aaac41() / 100f;
		for (int category = 0; category < categoryCount; category++)
		{
			ArrayList rows = new ArrayList();
			IList series = seriesList.ᜆ();
			for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++)
			{
				sprᾪ item = (sprᾪ)series[seriesIndex];
				int itemId = item.his();
				// Positions are measured back from pcm().ᜅ(). For example, with slotSize 30,
				// offset 10 and category 2, this is ᜅ() - 65.
				float position = slotSize * category + offset / 2f;
				position = source.pcm().ᜅ() - position;
				sprẲ points = item.ᜐ();
				int pointIndex = category;
				// When categoryAxis.ᜐ() is true, categories read their points in reverse. With 5
				// categories, category 0 uses point 4.
				if (categoryAxis.ᜐ())
				{
					pointIndex = categoryCount - 1 - pointIndex;
				}
				ChartElement2 element = points.ᜁ(pointIndex);
				int currentSeries = seriesIndex;
				// Null points and points for which either check returns true get neither a row nor
				// a label.
				if (element == null || element.__n956e6de7a9f35b6174829277() || element.GetTopBorderExplicit())
				{
					continue;
				}
				double start = element.__n31947bfb9e0da96472aaac41();
				double end;
				// TryFitSegment may rewrite start and supplies end from the series, the point
				// index and the value-axis bounds. A false result drops the point entirely.
				if (!ChartRenderer.TryFitSegment(ref start, out end, series, currentSeries, pointIndex, valueAxis.__n7d47d6f177ecfcc035affa0d(), valueAxis.__n9ba8e90e2376b82eff7294a5()))
				{
					continue;
				}
				// Both values are scaled by the same factor, pcm().ᜀ() divided by the axis range.
				// So reach - length is the drawn distance between end and start.
				float length = (float)start / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * source.pcm().ᜀ();
				float reach = (float)end / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * source.pcm().ᜀ();
				float origin;
				// Under valueAxis.ᜐ(), the segment is laid out on the other side of the baseline
				// and length is negated, so origin + length still marks the bar's far edge for
				// sorting.
				if (!valueAxis.ᜐ())
				{
					origin = baseline + (reach - length);
				}
				else
				{
					origin = baseline - (reach - length);
					length = -length;
				}
				// Rows have a fixed layout (element, position, origin, length, end) that
				// DrawSeriesLabel and InsertSortedRow read back by index and cast. Changing it
				// means changing both.
				object[] row = new object[5];
				row[0] = element;
				row[1] = position;
				row[2] = origin;
				row[3] = length;
				row[4] = end;
				// The anchor is computed from the same geometry as the row. Labels are only stored
				// here and are drawn after every category is finished.
				InsertSortedRow(start, row, rows, valueAxis);
				PointF anchor = OffsetPoint(source, position, barSize, depth, origin, length);
				// Label entries hold the series id, the point index (after any reversal) and the
				// anchor, in the form DrawLabels reads them.
				object[] label = new object[3];
				label[0] = itemId;
				label[1] = pointIndex;
				label[2] = anchor;
				labels.Add(label);
			}
			// Rows are drawn in the order InsertSortedRow gave them, that is, by ascending origin
			// + length within this category.
			for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
			{
				object[] row = (object[])rows[rowIndex];
				ChartElement2 element = (ChartElement2)row[0];
				DrawSeriesLabel(context, element, source, (float)row[1], barSize, depth, (float)row[2], (float)row[3], (double)row[4]);
			}
			rows.Clear();
		}
		// Labels from all categories are drawn in one call after all bars, so no later bar is
		// drawn over them.
		DrawLabels(context, source, labels);
	}

	/// <summary>
	/// Places bars by category value rather than index. Each flattened category is parsed as an
	/// integer and mapped to a slot through ValueFormatter relative to the category axis's
	/// __n9ba8e90e2376b82eff7294a5() value. The spacing argument is passed through but not read
	/// here.
	/// </summary>
	private static void PlaceClusteredBars(RenderContext2 context, SeriesSource source, float baseline, double spacing)
	{
		sprᰯ seriesList = source.ᜧ();
		sprᩩ valueAxis = source.ᜰ();
		sprᩩ categoryAxis = source.ᜑ();
		ArrayList labels = new ArrayList();
		int maximum = (int)categoryAxis.__n7d47d6f177ecfcc035affa0d();
		int minimum = (int)categoryAxis.__n9ba8e90e2376b82eff7294a5();
		LegendPosition axisUnit = categoryAxis.ᜢ();
		// The slot count is the ValueFormatter.ᜁ result between the axis's two bounds plus one, so
		// both ends get a slot.
		int slotCount = ValueFormatter.ᜁ(axisUnit, maximum, minimum, source.__ndd235c913ad50da834ff0bb6()) + 1;
		float slotSize = source.pcm().ᜌ() / slotCount;
		float barSize = source.pcm().ᜀ(true, slotCount, 1);
		float depth = source.pcm().ᜉ();
		float offset = barSize * source.__n31947bfb9e0da96472aaac41() / 100f;
		// The categories to iterate come from flattening the node list, not from the slot count,
		// so some slots can stay empty.
		ArrayList categories = AxisLayoutEngine.FlattenNodes((IList)source.ᜧ().ᜅ(), source.__ndd235c913ad50da834ff0bb6());
		int categoryCount = categories.Count;
		for (int category = 0; category < categoryCount; category++)
		{
			ArrayList rows = new ArrayList();
			// int.Parse throws a FormatException if a category's text is not an integer, which
			// aborts the whole layout.
			int value = int.Parse(categories[category].ToString());
			value = ValueFormatter.ᜀ(axisUnit, value, source.__ndd235c913ad50da834ff0bb6());
			// The same ValueFormatter.ᜁ used for the slot count gives this category's slot from
			// the axis's __n9ba8e90e2376b82eff7294a5() value, after ValueFormatter.ᜀ has adjusted
			// the parsed value.
			int slot = ValueFormatter.ᜁ(axisUnit, value, (int)categoryAxis.__n9ba8e90e2376b82eff7294a5(), source.__ndd235c913ad50da834ff0bb6());
			float slotStart = (float)(slotSize * slot);
			float position = slotStart + offset / 2f;
			position = source.pcm().ᜅ() - position;
			IList series = seriesList.ᜆ();
			for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++)
			{
				sprᾪ item = (sprᾪ)series[seriesIndex];
				int itemId = item.his();
				sprẲ points = item.ᜐ();
				// Any reversal uses the flattened category count, so point indexes follow category
				// order, not slot numbers.
				int pointIndex = category;
				if (categoryAxis.ᜐ())
				{
					pointIndex = categoryCount - 1 - pointIndex;
				}
				ChartElement2 element = points.ᜁ(pointIndex);
				int currentSeries = seriesIndex;
				if (element == null || element.__n956e6de7a9f35b6174829277() || element.GetTopBorderExplicit())
				{
					continue;
				}
				double start = element.__n31947bfb9e0da96472aaac41();
				double end;
				if (!ChartRenderer.TryFitSegment(ref start, out end, series, currentSeries, pointIndex, valueAxis.__n7d47d6f177ecfcc035affa0d(), valueAxis.__n9ba8e90e2376b82eff7294a5()))
				{
					continue;
				}
				float length = (float)start / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * source.pcm().ᜀ();
				float reach = (float)end / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * source.pcm().ᜀ();
				float origin;
				if (!valueAxis.ᜐ())
				{
					origin = baseline + (reach - length);
				}
				else
				{
					origin = baseline - (reach - length);
					length = -length;
				}
				object[] row = new object[5];
				row[0] = element;
				row[1] = position;
				row[2] = origin;
				row[3] = length;
				row[4] = end;
				InsertSortedRow(start, row, rows, valueAxis);
				PointF anchor = OffsetPoint(source, position, barSize, depth, origin, length);
				object[] label = new object[3];
				label[0] = itemId;
				label[1] = pointIndex;
				label[2] = anchor;
				labels.Add(label);
			}
			for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
			{
				object[] row = (object[])rows[rowIndex];
				ChartElement2 element = (ChartElement2)row[0];
				DrawSeriesLabel(context, element, source, (float)row[1], barSize, depth, (float)row[2], (float)row[3], (double)row[4]);
			}
			rows.Clear();
		}
		DrawLabels(context, source, labels);
	}

	/// <summary>
	/// Like PlaceStackedBars, but each segment is scaled as a percentage of the sum of absolute
	/// values at that point across all series.
	/// </summary>
	internal static void PlaceBars(RenderContext2 context, SeriesSource source, double spacing, int categoryCount)
	{
		sprᰯ seriesList = source.ᜧ();
		sprᩩ valueAxis = source.ᜰ();
		sprᩩ categoryAxis = source.ᜑ();
		float baseline = 0f;
		if (!source.ᜰ().ᜐ())
		{
			baseline = source.pcm().ᜆ() + (float)Math.Abs(valueAxis.__n9ba8e90e2376b82eff7294a5() / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5())) * source.pcm().ᜀ();
		}
		else
		{
			baseline = source.pcm().ᜆ() + (float)Math.Abs(valueAxis.__n7d47d6f177ecfcc035affa0d() / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5())) * source.pcm().ᜀ();
		}
		if (categoryAxis.ᜉ() == StorageMode.Hidden)
		{
			PlaceMirroredBars(context, source, baseline, spacing);
			return;
		}
		ArrayList labels = new ArrayList();
		float slotSize = source.pcm().ᜌ() / categoryCount;
		float barSize = source.pcm().ᜀ(true, categoryCount, 1);
		float depth = source.pcm().ᜉ();
		float offset = barSize * source.__n31947bfb9e0da96472aaac41() / 100f;
		for (int category = 0; category < categoryCount; category++)
		{
			ArrayList rows = new ArrayList();
			IList series = seriesList.ᜆ();
			for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++)
			{
				sprᾪ item = (sprᾪ)series[seriesIndex];
				int itemId = item.his();
				float position = slotSize * category + offset / 2f;
				position = source.pcm().ᜅ() - position;
				sprẲ points = item.ᜐ();
				int pointIndex = category;
				if (categoryAxis.ᜐ())
				{
					pointIndex = categoryCount - 1 - pointIndex;
				}
				ChartElement2 element = points.ᜁ(pointIndex);
				int currentSeries = seriesIndex;
				if (element == null || element.__n956e6de7a9f35b6174829277() || element.GetTopBorderExplicit())
				{
					continue;
				}
				// A zero total would divide by zero below, so such categories are skipped for this
				// series.
				double total = ChartRenderer.SumAbsolute(series, pointIndex);
				if (total == 0d)
				{
					continue;
				}
				double start = element.__n31947bfb9e0da96472aaac41();
				double end;
				if (!ChartRenderer.TryFitPercent(ref start, out end, series, currentSeries, pointIndex, valueAxis, total))
				{
					continue;
				}
				// Values become percentages before axis scaling. For example, start 25 with total
				// 200 gives 12.5, which over an axis range of 100 is 0.125 of pcm().ᜀ().
				float length = (float)start * 100f / (float)total / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * source.pcm().ᜀ();
				float reach = (float)end * 100f / (float)total / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * source.pcm().ᜀ();
				float origin;
				if (!valueAxis.ᜐ())
				{
					origin = baseline + (reach - length);
				}
				else
				{
					origin = baseline - (reach - length);
					length = -length;
				}
				object[] row = new object[5];
				row[0] = element;
				row[1] = position;
				row[2] = origin;
				row[3] = length;
				row[4] = end;
				InsertSortedRow(start, row, rows, valueAxis);
				PointF anchor = OffsetPoint(source, position, barSize, depth, origin, length);
				object[] label = new object[3];
				label[0] = itemId;
				label[1] = pointIndex;
				label[2] = anchor;
				labels.Add(label);
			}
			for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
			{
				object[] row = (object[])rows[rowIndex];
				ChartElement2 element = (ChartElement2)row[0];
				DrawSeriesLabel(context, element, source, (float)row[1], barSize, depth, (float)row[2], (float)row[3], (double)row[4]);
			}
			rows.Clear();
		}
		DrawLabels(context, source, labels);
	}

	/// <summary>
	/// Slot-based counterpart of PlaceBars. It combines the value-to-slot mapping of
	/// PlaceClusteredBars with percentage scaling against each point's absolute total.
	/// </summary>
	private static void PlaceMirroredBars(RenderContext2 context, SeriesSource source, float baseline, double spacing)
	{
		sprᰯ seriesList = source.ᜧ();
		sprᩩ valueAxis = source.ᜰ();
		sprᩩ categoryAxis = source.ᜑ();
		ArrayList labels = new ArrayList();
		int maximum = (int)categoryAxis.__n7d47d6f177ecfcc035affa0d();
		int minimum = (int)categoryAxis.__n9ba8e90e2376b82eff7294a5();
		LegendPosition axisUnit = categoryAxis.ᜢ();
		int slotCount = ValueFormatter.ᜁ(axisUnit, maximum, minimum, source.__ndd235c913ad50da834ff0bb6()) + 1;
		float slotSize = source.pcm().ᜌ() / slotCount;
		float barSize = source.pcm().ᜀ(true, slotCount, 1);
		float depth = source.pcm().ᜉ();
		float offset = barSize * source.__n31947bfb9e0da96472aaac41() / 100f;
		ArrayList categories = AxisLayoutEngine.FlattenNodes((IList)source.ᜧ().ᜅ(), source.__ndd235c913ad50da834ff0bb6());
		int categoryCount = categories.Count;
		for (int category = 0; category < categoryCount; category++)
		{
			ArrayList rows = new ArrayList();
			int value = int.Parse(categories[category].ToString());
			value = ValueFormatter.ᜀ(axisUnit, value, source.__ndd235c913ad50da834ff0bb6());
			int slot = ValueFormatter.ᜁ(axisUnit, value, (int)categoryAxis.__n9ba8e90e2376b82eff7294a5(), source.__ndd235c913ad50da834ff0bb6());
			float slotStart = (float)(slotSize * slot);
			float position = slotStart + offset / 2f;
			position = source.pcm().ᜅ() - position;
			IList series = seriesList.ᜆ();
			for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++)
			{
				sprᾪ item = (sprᾪ)series[seriesIndex];
				int itemId = item.his();
				sprẲ points = item.ᜐ();
				int pointIndex = category;
				if (categoryAxis.ᜐ())
				{
					pointIndex = categoryCount - 1 - pointIndex;
				}
				ChartElement2 element = points.ᜁ(pointIndex);
				int currentSeries = seriesIndex;
				if (element == null || element.__n956e6de7a9f35b6174829277() || element.GetTopBorderExplicit())
				{
					continue;
				}
				// The same zero-total guard as PlaceBars applies here, before the percentage
				// division.
				double total = ChartRenderer.SumAbsolute(series, pointIndex);
				if (total == 0d)
				{
					continue;
				}
				double start = element.__n31947bfb9e0da96472aaac41();
				double end;
				if (!ChartRenderer.TryFitPercent(ref start, out end, series, currentSeries, pointIndex, valueAxis, total))
				{
					continue;
				}
				float length = (float)start * 100f / (float)total / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * source.pcm().ᜀ();
				float reach = (float)end * 100f / (float)total / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * source.pcm().ᜀ();
				float origin;
				if (!valueAxis.ᜐ())
				{
					origin = baseline + (reach - length);
				}
				else
				{
					origin = baseline - (reach - length);
					length = -length;
				}
				object[] row = new object[5];
				row[0] = element;
				row[1] = position;
				row[2] = origin;
				row[3] = length;
				row[4] = end;
				InsertSortedRow(start, row, rows, valueAxis);
				PointF anchor = OffsetPoint(source, position, barSize, depth, origin, length);
				object[] label = new object[3];
				label[0] = itemId;
				label[1] = pointIndex;
				label[2] = anchor;
				labels.Add(label);
			}
			for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
			{
				object[] row = (object[])rows[rowIndex];
				ChartElement2 element = (ChartElement2)row[0];
				DrawSeriesLabel(context, element, source, (float)row[1], barSize, depth, (float)row[2], (float)row[3], (double)row[4]);
			}
			rows.Clear();
		}
		DrawLabels(context, source, labels);
	}

	/// <summary>
	/// Inserts a row so that the list stays in ascending order of origin + length. The first row is
	/// simply added.
	/// </summary>
	private static void InsertSortedRow(double value, object[] row, ArrayList rows, sprᩩ axis)
	{
		axis.icw();
		float rowEnd = (float)row[2] + (float)row[3];
		if (rows.Count == 0)
		{
			rows.Add(row);
			return;
		}
		for (int index = 0; index < rows.Count; index++)
		{
			object[] current = (object[])rows[index];
			float currentEnd = (float)current[2] + (float)current[3];
			// The row goes before the first existing row whose far edge is greater than its own.
			if (rowEnd < currentEnd)
			{
				rows.Insert(index, row);
				return;
			}
			if (rowEnd == currentEnd)
			{
				// On equal far edges, the sign of value decides the order. If axis.ᜐ() is true, a
				// value of 0 or more goes before the matching row; otherwise only a negative value
				// does, and the rest go after it.
				bool insertBefore = axis.ᜐ() ? value >= 0d : value < 0d;
				if (insertBefore)
				{
					rows.Insert(index, row);
				}
				else
				{
					rows.Insert(index + 1, row);
				}
				return;
			}
			// Reaching the last row without an insert means this row's edge is the largest, so it
			// is appended.
			if (index == rows.Count - 1)
			{
				rows.Add(row);
				return;
			}
		}
	}
}
