/*
 * Works out value ranges and tick layouts for chart axes that belong to a source with a primary
 * and a secondary axis. ComputeValueRange groups the series and folds the bounds of each group
 * into one range. AreSameBounds merges two such ranges and lets fixed axis limits replace them.
 * RenderAxisLayout repairs degenerate ranges, lays out the axis and builds tick values, then
 * multiplies the major unit by ten until the labels fit. It writes the chosen limits and units
 * back to the axis.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class AxisLayoutEngine
{
	/// <summary>
	/// Returns false when either list is empty. Otherwise it compares only the kind of each list's
	/// first item, using three groups: Unspecified, Identifier, Number and String; Operator,
	/// Separator and Parenthesis; and Comment alone. A first kind outside these groups fails.
	/// </summary>
	private static bool ListsMatch(SeriesSource source, IList first, IList second)
	{
		if (second.Count <= 0)
		{
			return false;
		}
		if (first.Count <= 0)
		{
			return false;
		}
		AxisInfo primaryAxis = source.GetPrimaryAxis();
		AxisInfo secondaryAxis = source.GetSecondaryAxis();
		SeriesItem firstItem = (SeriesItem)first[0];
		SeriesItem secondItem = (SeriesItem)second[0];
		if (firstItem.GetKind() == TokenKind.Unspecified || firstItem.GetKind() == TokenKind.Identifier || firstItem.GetKind() == TokenKind.Number || firstItem.GetKind() == TokenKind.String)
		{
			if (secondItem.GetKind() != TokenKind.Unspecified && secondItem.GetKind() != TokenKind.Identifier && secondItem.GetKind() != TokenKind.Number && secondItem.GetKind() != TokenKind.String)
			{
				return false;
			}
		}
		else if (firstItem.GetKind() == TokenKind.Operator || firstItem.GetKind() == TokenKind.Separator || firstItem.GetKind() == TokenKind.Parenthesis)
		{
			if (secondItem.GetKind() != TokenKind.Operator && secondItem.GetKind() != TokenKind.Separator && secondItem.GetKind() != TokenKind.Parenthesis)
			{
				return false;
			}
		}
		else if (firstItem.GetKind() == TokenKind.Comment)
		{
			if (secondItem.GetKind() != TokenKind.Comment)
			{
				return false;
			}
		}
		else
		{
			return false;
		}
		// Even when the kinds agree, the lists match only if at most one of the two axes is
		// active.
		return !primaryAxis.IsActive() || !secondaryAxis.IsActive();
	}

	/// <summary>
	/// Prefers the active primary axis, then the active secondary axis, and falls back to the
	/// primary when neither is active.
	/// </summary>
	private static AxisInfo SeekFirstMatch(SeriesSource source)
	{
		AxisInfo primaryAxis = source.GetPrimaryAxis();
		AxisInfo secondaryAxis = source.GetSecondaryAxis();
		if (primaryAxis.IsActive())
		{
			return primaryAxis;
		}
		if (secondaryAxis.IsActive())
		{
			return secondaryAxis;
		}
		return primaryAxis;
	}

	/// <summary>
	/// Returns whichever axis SeekFirstMatch does not, so the two calls give different axes; with
	/// neither axis active this returns the secondary.
	/// </summary>
	private static AxisInfo SeekLastMatch(SeriesSource source)
	{
		AxisInfo primaryAxis = source.GetPrimaryAxis();
		AxisInfo secondaryAxis = source.GetSecondaryAxis();
		if (primaryAxis.IsActive())
		{
			return secondaryAxis;
		}
		if (secondaryAxis.IsActive())
		{
			return primaryAxis;
		}
		return secondaryAxis;
	}

	/// <summary>
	/// The merged range takes the smaller minimum and the larger maximum, so ranges 2..8 and 5..12
	/// give 2..12. A fixed limit on the axis replaces the computed one and goes through Log10Value
	/// on a log axis. The result reports only whether every item in both lists is unset.
	/// </summary>
	internal static bool AreSameBounds(ArrayList first, ArrayList second, out double minimum, out double maximum, AxisInfo axis)
	{
		ComputeValueRange(first, out var value, out var value2, axis);
		ComputeValueRange(second, out var value3, out var value4, axis);
		if (value < value3)
		{
			minimum = value;
		}
		else
		{
			minimum = value3;
		}
		if (value2 < value4)
		{
			maximum = value4;
		}
		else
		{
			maximum = value2;
		}
		if (!axis.IsAutoMin())
		{
			minimum = ((!axis.IsLogScale()) ? axis.GetMinimum() : ChartRenderer.Log10Value(axis.GetMinimum()));
		}
		if (!axis.IsAutoMax())
		{
			maximum = ((!axis.IsLogScale()) ? axis.GetMaximum() : ChartRenderer.Log10Value(axis.GetMaximum()));
		}
		if (AllElementsUnset(first) && AllElementsUnset(second))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Both bounds stay 0 when grouping yields no groups. The first group seeds the bounds, and
	/// later groups can only widen them.
	/// </summary>
	internal static void ComputeValueRange(ArrayList series, out double minimum, out double maximum, AxisInfo axis)
	{
		ArrayList arrayList = GroupSeries(series);
		minimum = 0.0;
		maximum = 0.0;
		for (int i = 0; i < arrayList.Count; i++)
		{
			TryGetSeriesBounds((ArrayList)arrayList[i], out var value, out var value2, axis);
			if (i == 0)
			{
				minimum = value;
				maximum = value2;
				continue;
			}
			if (value < minimum)
			{
				minimum = value;
			}
			if (value2 > maximum)
			{
				maximum = value2;
			}
		}
	}

	private static void CopyCellStyle(AxisInfo target, AxisInfo source)
	{
		target.Position = source.Position;
		target.SetMaximum(source.GetMaximum());
		target.SetMinimum(source.GetMinimum());
		target.SetDisplayUnit(source.GetDisplayUnit());
		target.SetMajorUnit(source.GetMajorUnit());
		target.SetTickMark(source.GetTickMark());
		target.SetMinorUnit(source.GetMinorUnit());
	}

	/// <summary>
	/// Stores position, limits and both units in the Saved fields; display unit and tick mark are
	/// not stored.
	/// </summary>
	private static void SyncStyleFields(AxisInfo axis)
	{
		axis.SavedPosition = axis.Position;
		axis.SavedMaximum = axis.GetMaximum();
		axis.SavedMinimum = axis.GetMinimum();
		axis.SavedMajorUnit = axis.GetMajorUnit();
		axis.SavedMinorUnit = axis.GetMinorUnit();
	}

	private static bool AllElementsUnset(IList items)
	{
		bool result = true;
		// An empty list yields true; the loop stops at the first item that is not unset.
		foreach (SeriesItem item in items)
		{
			if (!item.IsUnset())
			{
				result = false;
				break;
			}
		}
		return result;
	}

	private static bool AllElementsBlank(IList items)
	{
		bool result = true;
		foreach (SeriesItem item in items)
		{
			if (!item.IsBlank())
			{
				result = false;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Log-scale axes are handed entirely to LayoutCells.
	/// </summary>
	internal static void RenderAxisLayout(RenderContext2 context, AxisInfo axis, double maximum, double minimum, bool padEmptyRange, ArrayList values, TokenKind kind, Rectangle bounds, bool horizontal, SeriesItem series)
	{
		if (axis.IsLogScale())
		{
			LayoutCells(context, axis, maximum, minimum, values, kind, bounds, horizontal, series);
			return;
		}
		// The ranges from before adjustment are passed on to LayoutAxis and BuildTickValues.
		double originalMaximum = maximum;
		double originalMinimum = minimum;
		SeriesSource owner = axis.GetOwner();
		bool isKeyword = IsKeywordChar(kind);
		// An all-zero range becomes 0..1.2. It becomes 0..1 instead for delimiter, keyword or
		// bracket kinds, for manual layout, or when padding is off.
		if (maximum == minimum && maximum == 0.0)
		{
			double defaultMaximum = 1.2;
			if (IsDelimiterChar(kind) || isKeyword || owner.HasManualLayout() || IsBracketChar(kind) || !padEmptyRange)
			{
				defaultMaximum = 1.0;
			}
			axis.SetMaximum(defaultMaximum);
			maximum = defaultMaximum;
			originalMaximum = defaultMaximum;
			axis.SetMinimum(0.0);
			if (isKeyword && axis.GetTitle().GetText() == "")
			{
				axis.GetTitle().SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
				axis.GetTitle().SetAutoText(false);
			}
		}
		else if (maximum <= minimum)
		{
			// An inverted or empty range is opened by one unit on its automatic side: a fixed
			// maximum of 5 with an automatic minimum gives a minimum of 4. If both sides or
			// neither side is automatic, nothing changes here.
			if (!axis.IsAutoMax() && axis.IsAutoMin())
			{
				axis.SetMinimum(maximum - 1.0);
				minimum = axis.GetMinimum();
			}
			else if (axis.IsAutoMax() && !axis.IsAutoMin())
			{
				axis.SetMaximum(minimum + 1.0);
				maximum = axis.GetMaximum();
			}
		}
		bool autoMax = axis.IsAutoMax();
		bool autoMin = axis.IsAutoMin();
		double majorUnit = 0.0;
		int tickCount = 1;
		if (isKeyword)
		{
			if (maximum == 100.0 && axis.IsAutoMax())
			{
				axis.SetMaximum(100.0);
			}
			if (minimum == -100.0 && axis.IsAutoMin())
			{
				axis.SetMinimum(-100.0);
			}
		}
		double left = 0.0;
		double right = 0.0;
		// LayoutAxis fills in left, right, majorUnit and tickCount, and may move minimum and
		// maximum.
		LayoutAxis(ref left, ref right, ref minimum, ref maximum, ref majorUnit, ref tickCount, axis, horizontal, originalMaximum, originalMinimum, autoMax, autoMin, isKeyword);
		// A fixed minor unit may not exceed a fixed major unit, and it raises the computed major
		// unit to at least its own size.
		if (!axis.IsAutoMinorUnit())
		{
			if (!axis.IsAutoMajorUnit() && axis.GetMajorUnit() < axis.GetMinorUnit())
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
			}
			if (majorUnit < axis.GetMinorUnit())
			{
				majorUnit = axis.GetMinorUnit();
			}
		}
		BuildTickValues(axis, tickCount, majorUnit, right, left, values, originalMaximum, originalMinimum, autoMax, autoMin, isKeyword);
		int labelExtent = MeasureLabelSize(context, axis, horizontal, series, bounds);
		int available;
		if (!owner.HasManualLayout())
		{
			available = horizontal ? bounds.Width : bounds.Height;
		}
		else
		{
			available = horizontal ? (int)owner.GetPlotArea().GetWidth() : (int)owner.GetPlotArea().GetHeight();
		}
		bool compact = false;
		// Bounds 15 high or less, or no taller than the primary axis title, allow thinning down to
		// two ticks instead of three.
		if (bounds.Height <= 15 || bounds.Height <= owner.GetPrimaryAxis().GetTitle().GetSize().Height)
		{
			compact = true;
		}
		int minimumTickCount = 3;
		if (compact)
		{
			minimumTickCount = 2;
		}
		// Each pass normalizes the unit, multiplies it by ten, and rebuilds and remeasures the
		// labels. The loop stops at the tick floor, when the labels fit, or when the available
		// length is zero.
		while (axis.IsAutoMajorUnit() && values.Count > minimumTickCount && labelExtent > available && available != 0)
		{
			NormalizeRange(majorUnit, out majorUnit, out _);
			majorUnit *= 10.0;
			BuildTickValues(axis, tickCount, majorUnit, right, left, values, originalMaximum, originalMinimum, autoMax, autoMin, isKeyword);
			labelExtent = MeasureLabelSize(context, axis, horizontal, series, bounds);
		}
		if (values.Count < 2)
		{
			return;
		}
		// values[0] is taken as the maximum and the last value as the minimum, so the tick values
		// are expected to run from high to low.
		axis.SetMaximum((double)values[0]);
		axis.SetMinimum((double)values[values.Count - 1]);
		if (axis.IsAutoMajorUnit())
		{
			axis.SetMajorUnit(majorUnit);
		}
		if (axis.IsAutoMinorUnit())
		{
			// The automatic minor unit is one fifth of the major unit, so a major unit of 10 gives
			// 2.
			axis.SetMinorUnit(axis.GetMajorUnit() / 5.0);
		}
	}
}
