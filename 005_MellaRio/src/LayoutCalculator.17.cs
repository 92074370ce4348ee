/*
 * Decides whether a chart axis should be laid out as a date axis and, if so, builds its date
 * values and ticks. HasValidCriteria and ShouldApplyFilter take the axis group's category items
 * and require single-level categories, with MatchesAnyItem and IsDateFormat checking the first
 * item's number format and the types of the item values. FillFilteredRecords turns the category
 * values into day serials through ToDateSerial, or into 1-based indices when one cannot be
 * converted. It writes them as point X values, sets any automatic minimum, maximum and base unit,
 * runs ApplyScaleLayout, and then fills TickValues.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class LayoutCalculator
{
	private static bool HasValidCriteria(AxisScale scale)
	{
		// Any explicit direction decides the result at once, so only Time passes and the category
		// data is checked only under Automatic.
		if (scale.GetDirection() != Direction.Automatic)
		{
			return scale.GetDirection() == Direction.Time;
		}
		ChartData2 data = scale.GetChartData();
		ArrayList items;
		ArrayList[] levels;
		if (scale.GetAxisGroup() != 0)
		{
			items = data.GetCategories().GetSecondaryItems();
			levels = data.GetCategories().GetSecondaryLevels();
		}
		else
		{
			items = data.GetCategories().GetPrimaryItems();
			levels = data.GetCategories().GetPrimaryLevels();
		}
		// Multi-level categories never qualify as dates.
		if (levels != null)
		{
			return false;
		}
		if (items.Count <= 0)
		{
			return false;
		}
		LabelItem first = (LabelItem)items[0];
		if (!first.HasNumberFormat())
		{
			return false;
		}
		if (!IsDateFormat(first.GetNumberFormat()))
		{
			return false;
		}
		bool allHidden = true;
		// The scan starts at index 1, so the first item is judged only by its format. It needs at
		// least one visible item after it, so a single-item list returns false.
		for (int i = 1; i < items.Count; i++)
		{
			LabelItem item = (LabelItem)items[i];
			if (item.IsHidden())
			{
				continue;
			}
			allHidden = false;
			object value = item.GetValue();
			if (value == null || value.Equals(""))
			{
				return false;
			}
			TypeCode code = Type.GetTypeCode(value.GetType());
			if (code != TypeCode.Boolean && code != TypeCode.Int32 && code != TypeCode.Double && code != TypeCode.DateTime)
			{
				return false;
			}
		}
		return !allHidden;
	}

	private static bool IsDateFormat(string format)
	{
		int num = 18;
		if (format == null)
		{
			return false;
		}
		// Lower-casing makes the substring tests ignore case. The first two patterns accept at
		// once, the third is required, and the last two reject.
		format = format.ToLower();
		if (format.IndexOf(RecordTableEnumerator.b("", num)) != -1)
		{
			return true;
		}
		if (format.IndexOf(RecordTableEnumerator.b("", num)) != -1)
		{
			return true;
		}
		if (format.IndexOf(RecordTableEnumerator.b("", num)) == -1)
		{
			return false;
		}
		if (format.IndexOf(RecordTableEnumerator.b("", num)) != -1)
		{
			return false;
		}
		if (format.IndexOf(RecordTableEnumerator.b("", num)) != -1)
		{
			return false;
		}
		return true;
	}

	private static bool ShouldApplyFilter(AxisScale scale)
	{
		if (scale.GetDirection() == Direction.Category)
		{
			return false;
		}
		ChartData2 data = scale.GetChartData();
		ArrayList items;
		ArrayList[] levels;
		if (scale.GetAxisGroup() != 0)
		{
			items = data.GetCategories().GetSecondaryItems();
			levels = data.GetCategories().GetSecondaryLevels();
		}
		else
		{
			items = data.GetCategories().GetPrimaryItems();
			levels = data.GetCategories().GetPrimaryLevels();
		}
		if (levels != null)
		{
			return false;
		}
		bool matches = MatchesAnyItem(items, scale.GetDirection());
		// An explicit non-Category direction also qualifies when there are no category items at
		// all. Automatic needs a real match.
		if (scale.GetDirection() != Direction.Automatic)
		{
			if (matches)
			{
				return true;
			}
			return items.Count <= 0;
		}
		return matches;
	}

	private static bool MatchesAnyItem(ArrayList items, Direction direction)
	{
		int num = 4;
		if (items.Count <= 0)
		{
			return false;
		}
		LabelItem first = (LabelItem)items[0];
		bool hasDateFormat = first.HasNumberFormat() && IsDateFormat(first.GetNumberFormat());
		// A Time direction skips the format requirement, while Automatic needs a date format on
		// the first item.
		if (!hasDateFormat && direction != Direction.Time)
		{
			return false;
		}
		for (int i = 0; i < items.Count; i++)
		{
			LabelItem item = (LabelItem)items[i];
			if (item.IsHidden())
			{
				continue;
			}
			object value = item.GetValue();
			// Values whose text equals this marker are skipped like hidden items rather than
			// rejected.
			if (value != null && value.ToString().Equals(RecordTableEnumerator.b("", num)))
			{
				continue;
			}
			if (value == null || value.Equals(""))
			{
				return false;
			}
			TypeCode code = Type.GetTypeCode(value.GetType());
			if (code != TypeCode.Boolean && code != TypeCode.Int32 && code != TypeCode.Double && code != TypeCode.DateTime)
			{
				return false;
			}
		}
		return true;
	}

	private static bool IsNumericKind(TokenKind3 kind)
	{
		switch (kind)
		{
		case TokenKind3.Integer:
		case TokenKind3.Long:
		case TokenKind3.Single:
		case TokenKind3.Double:
		case TokenKind3.Decimal:
		case TokenKind3.Percent:
			return true;
		default:
			return false;
		}
	}

	private static void FillFilteredRecords(RenderContext3 context, AxisScale scale, Rectangle bounds, TokenKind3 kind, SeriesCollection seriesCollection, bool flag)
	{
		int num = 7;
		ChartData2 data = scale.GetChartData();
		ArrayList tickValues = scale.TickValues;
		ArrayList items;
		if (scale.GetAxisGroup() != 0)
		{
			items = data.GetCategories().GetSecondaryItems();
		}
		else
		{
			items = data.GetCategories().GetPrimaryItems();
		}
		int pointCount = MaxChildCount(seriesCollection.GetSeriesList());
		bool useIndices = false;
		if (items.Count == 0)
		{
			useIndices = true;
		}
		ArrayList serials = new ArrayList();
		if (items.Count > 0)
		{
			// Trims the category list in place to the longest series' point count, so no labels
			// exist without points. The loop then walks a clone of that list.
			if (pointCount < items.Count)
			{
				items.RemoveRange(pointCount, items.Count - pointCount);
			}
			ArrayList snapshot = (ArrayList)items.Clone();
			for (int i = 0; i < snapshot.Count; i++)
			{
				LabelItem item = (LabelItem)snapshot[i];
				int serial = ToDateSerial(item.GetValue(), scale.GetChartData().IsDate1904());
				// The serial check comes before the hidden check. A hidden item with a valid
				// serial still counts, while a hidden item whose serial is negative is only
				// skipped.
				if (serial >= 0)
				{
					serials.Add(serial);
					continue;
				}
				if (item.IsHidden())
				{
					continue;
				}
				// One visible item that cannot be converted discards every serial and switches the
				// axis to index mode.
				useIndices = true;
				serials.Clear();
				items.Clear();
				break;
			}
		}
		if (useIndices)
		{
			string text;
			if (scale.GetBaseUnit() == Affine2D.Days)
			{
				text = RecordTableEnumerator.b("", num);
			}
			else if (scale.GetBaseUnit() == Affine2D.Months)
			{
				text = RecordTableEnumerator.b("", num);
			}
			else
			{
				text = RecordTableEnumerator.b("", num);
			}
			// Index mode makes labels 1 to pointCount that all share one text chosen by the base
			// unit, and uses the index itself as the serial.
			for (int index = 1; index <= pointCount; index++)
			{
				LabelItem item = new LabelItem(null, index);
				item.SetSelected(false);
				item.SetValue(text);
				items.Add(item);
				serials.Add(index);
			}
		}
		for (int seriesIndex = 0; seriesIndex < seriesCollection.Count; seriesIndex++)
		{
			ChartSeries2 series = seriesCollection.GetSeries(seriesIndex);
			for (int pointIndex = 0; pointIndex < items.Count; pointIndex++)
			{
				DataPoint point = series.GetDataPoints().GetPoint(pointIndex);
				if (point == null)
				{
					continue;
				}
				LabelItem item = (LabelItem)items[pointIndex];
				int serial = ToDateSerial(item.GetValue(), scale.GetChartData().IsDate1904());
				point.SetXValue(serial);
			}
		}
		ArrayList sorted = new ArrayList();
		sorted.AddRange(serials);
		// A sorted copy gives the smallest and largest serials for the automatic minimum and
		// maximum, and gives ClassifyDateRange adjacent pairs in order.
		sorted.Sort();
		if (scale.IsMaximumAuto())
		{
			scale.SetMaximum(LabelLayout.TruncateDateToUnit(scale.GetBaseUnit(), (int)sorted[sorted.Count - 1], data.IsDate1904()));
		}
		if (scale.IsMinimumAuto())
		{
			scale.SetMinimum(LabelLayout.TruncateDateToUnit(scale.GetBaseUnit(), (int)sorted[0], data.IsDate1904()));
		}
		if (scale.IsBaseUnitAuto())
		{
			Affine2D baseUnit = ClassifyDateRange(sorted, data.IsDate1904());
			scale.SetBaseUnit(baseUnit);
		}
		ApplyScaleLayout(context, scale, bounds, kind, flag, useIndices);
		int minimum = (int)scale.GetMinimum();
		int maximum = (int)scale.GetMaximum();
		// Ticks start at the minimum and step by the major unit in base units, for as long as they
		// do not pass the maximum.
		tickValues.Clear();
		tickValues.Add(minimum);
		int current = LabelLayout.AddDateUnits(scale.GetBaseUnit(), scale.GetMajorUnitScale(), (int)scale.GetMajorUnit(), minimum, data.IsDate1904());
		while (maximum - current >= 0)
		{
			tickValues.Add(current);
			current = LabelLayout.AddDateUnits(scale.GetBaseUnit(), scale.GetMajorUnitScale(), (int)scale.GetMajorUnit(), current, data.IsDate1904());
		}
	}

	private static Affine2D ClassifyDateRange(IList serials, bool date1904)
	{
		Affine2D unit = Affine2D.Years;
		int dayThreshold = 28;
		// The finest gap between neighbours wins and is never coarsened later. For 100 and 110,
		// the gap is under 28 days, giving Days. For 100 and 140, the gap is under a year, giving
		// Months unless Days is already set. Fewer than two serials leave Years.
		for (int i = 0; i < serials.Count - 1; i++)
		{
			DateTime current = LabelLayout.ConvertSerialToDate((int)serials[i], date1904);
			DateTime next = LabelLayout.ConvertSerialToDate((int)serials[i + 1], date1904);
			if (current.AddDays(dayThreshold) > next)
			{
				unit = Affine2D.Days;
			}
			else if (current.AddYears(1) > next)
			{
				if (unit == Affine2D.Years)
				{
					unit = Affine2D.Months;
				}
			}
		}
		return unit;
	}

	internal static int ToDateSerial(object value, bool date1904)
	{
		// The -10000 sentinel is negative, so FillFilteredRecords' serial >= 0 test treats null as
		// not convertible.
		int result = -10000;
		if (value == null)
		{
			return result;
		}
		switch (Type.GetTypeCode(value.GetType()))
		{
		case TypeCode.Int32:
		case TypeCode.Boolean:
		case TypeCode.Double:
			// Convert.ToInt32 rounds doubles to the nearest integer, with ties going to the even
			// one, and maps true to 1 and false to 0.
			return Convert.ToInt32(value);
		case TypeCode.DateTime:
		{
			DateTime date = Convert.ToDateTime(value);
			return LabelLayout.ConvertDateToSerial(date, date1904);
		}
		default:
			return MathUtil2.ScaleByExponent(value, result);
		}
	}
}
