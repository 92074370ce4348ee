/*
 * Static drawing, layout and number helpers for chart rendering. They draw plus/minus bars from
 * each path point and clip them to a plot rectangle, and they drop date-axis categories that fall
 * outside a fixed axis minimum or maximum, removing series points in step so indexes stay aligned.
 * Other helpers rescale point values for log axes and add or subtract with rounding to the
 * operands' decimal digits. The rest clip stacked segments to axis bounds, convert between Excel
 * serial dates and DateTime, and build fonts with a style fallback. ApplyLogScale rewrites point
 * values in place, so running it twice on the same data applies the logarithm twice.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;

internal struct RenderDefaults
{
	/// <summary>
	/// Five shared, writable defaults, each assigned once in the static constructor at the end of
	/// the struct.
	/// </summary>
	internal static int DefaultLength;
	internal static int DefaultGap;
	internal static int DefaultMarkerSize;
	internal static int DefaultStep;
	internal static float DefaultRatio;

	/// <summary>
	/// Draws, for each point of the scale, a line from its location towards location+plus and one
	/// towards location−minus, each clipped to bounds. Caps are drawn only where the unclipped end
	/// lies inside bounds.
	/// </summary>
	internal static void DrawClippedPath(RenderContext context, ChartScale scale, ChartFormat format, Rectangle bounds)
	{
		// IsNonEmpty returns true when width or height is zero or negative, so nothing is drawn
		// unless bounds has a positive area.
		if (IsNonEmpty(bounds))
		{
			return;
		}
		if (scale == null)
		{
			return;
		}
		for (int index = 0; index < scale.Points.Count; index++)
		{
			PathPoint point = (PathPoint)scale.Points[index];
			PointF location = point.Location;
			float minus = point.MinusLength;
			float plus = point.PlusLength;
			// Points with an empty location are skipped rather than drawn at the origin.
			if (location.IsEmpty)
			{
				continue;
			}
			if (scale.GetSegmentKind() == PathSegmentKind.None)
			{
				continue;
			}
			// Half-length of each end cap in pixels, so a cap spans 6 pixels across the bar.
			int capSize = 3;
			bool vertical = scale.IsVertical();
			// Groupable formats always use the horizontal branch, whatever orientation the scale
			// reports.
			if (AxisLayout.IsGroupable(format))
			{
				vertical = false;
			}
			float x1 = location.X;
			float y1 = location.Y;
			float x2;
			float y2;
			if (vertical)
			{
				// In vertical mode a point outside the left/right edges is dropped entirely, while
				// its y is clamped into the top/bottom range.
				if (x1 < bounds.Left || x1 > bounds.Right)
				{
					continue;
				}
				if (y1 < bounds.Top)
				{
					y1 = bounds.Top;
				}
				if (y1 > bounds.Bottom)
				{
					y1 = bounds.Bottom;
				}
				// Plus extends upward (y decreases), e.g. location.Y 100 with plus 30 ends at y
				// 70, then is clamped to bounds.
				if (scale.GetSegmentKind() == PathSegmentKind.Both || scale.GetSegmentKind() == PathSegmentKind.Plus)
				{
					x2 = location.X;
					y2 = location.Y - plus;
					if (y2 < bounds.Top)
					{
						y2 = bounds.Top;
					}
					if (y2 > bounds.Bottom)
					{
						y2 = bounds.Bottom;
					}
					// A zero length draws no line, but the cap check below still runs and can draw
					// a cap at the point itself.
					if (plus != 0f)
					{
						scale.GetRenderer().DrawLine(x1, y1, x2, y2);
					}
					// The cap test uses the unclipped end, so a bar cut off by the clip keeps no
					// cap at the clipped edge.
					if (scale.HasEndCaps() && location.Y - plus >= bounds.Top && location.Y - plus <= bounds.Bottom)
					{
						scale.GetRenderer().DrawLine(location.X - capSize, location.Y - plus, location.X + capSize, location.Y - plus);
					}
				}
				if (scale.GetSegmentKind() == PathSegmentKind.Both || scale.GetSegmentKind() == PathSegmentKind.Minus)
				{
					x2 = location.X;
					y2 = location.Y + minus;
					if (y2 < bounds.Top)
					{
						y2 = bounds.Top;
					}
					if (y2 > bounds.Bottom)
					{
						y2 = bounds.Bottom;
					}
					if (minus != 0f)
					{
						scale.GetRenderer().DrawLine(x1, y1, x2, y2);
					}
					if (scale.HasEndCaps() && location.Y + minus >= bounds.Top && location.Y + minus <= bounds.Bottom)
					{
						scale.GetRenderer().DrawLine(location.X - capSize, location.Y + minus, location.X + capSize, location.Y + minus);
					}
				}
			}
			else
			{
				// In horizontal mode the roles swap: x is clamped, and a point outside the
				// top/bottom edges is dropped.
				if (x1 < bounds.Left)
				{
					x1 = bounds.Left;
				}
				if (x1 > bounds.Right)
				{
					x1 = bounds.Right;
				}
				if (y1 < bounds.Top || y1 > bounds.Bottom)
				{
					continue;
				}
				if (scale.GetSegmentKind() == PathSegmentKind.Both || scale.GetSegmentKind() == PathSegmentKind.Plus)
				{
					// Plus extends to the right here and minus to the left, the mirror of the
					// vertical case.
					x2 = location.X + plus;
					y2 = location.Y;
					if (x2 < bounds.Left)
					{
						x2 = bounds.Left;
					}
					if (x2 > bounds.Right)
					{
						x2 = bounds.Right;
					}
					if (plus != 0f)
					{
						scale.GetRenderer().DrawLine(x1, y1, x2, y2);
					}
					if (scale.HasEndCaps() && location.X + plus >= bounds.Left && location.X + plus <= bounds.Right)
					{
						scale.GetRenderer().DrawLine(location.X + plus, location.Y - capSize, location.X + plus, location.Y + capSize);
					}
				}
				if (scale.GetSegmentKind() == PathSegmentKind.Both || scale.GetSegmentKind() == PathSegmentKind.Minus)
				{
					x2 = location.X - minus;
					y2 = location.Y;
					if (x2 < bounds.Left)
					{
						x2 = bounds.Left;
					}
					if (x2 > bounds.Right)
					{
						x2 = bounds.Right;
					}
					if (minus != 0f)
					{
						scale.GetRenderer().DrawLine(x1, y1, x2, y2);
					}
					if (scale.HasEndCaps() && location.X - minus >= bounds.Left && location.X - minus <= bounds.Right)
					{
						scale.GetRenderer().DrawLine(location.X - minus, location.Y - capSize, location.X - minus, location.Y + capSize);
					}
				}
			}
		}
	}

	/// <summary>
	/// For a date axis with a fixed maximum or minimum, removes every category entry whose
	/// converted value lies outside the fixed bound. It also removes the matching point from each
	/// series. It does nothing when both bounds are automatic or either list is empty.
	/// </summary>
	internal static void PruneEmptyEntries(ChartAxis axis, ArrayList entries, SeriesCollection seriesList)
	{
		if (axis.GetNodeKind() != NodeKind.Date)
		{
			return;
		}
		if (entries.Count <= 0)
		{
			return;
		}
		if (seriesList.Count <= 0)
		{
			return;
		}
		if (axis.IsAutoMaximum() && axis.IsAutoMinimum())
		{
			return;
		}
		for (int index = 0; index < entries.Count; index++)
		{
			// The entry value is converted using the workbook's 1904 date flag so it is comparable
			// with the axis minimum and maximum.
			double value = AxisLayout.ToIntValue(((CategoryEntry)entries[index]).GetValue(), axis.GetContext().IsDate1904());
			if (!axis.IsAutoMaximum())
			{
				if (value > axis.GetMaximum())
				{
					// Points are removed before the entry at the same index, and index is stepped
					// back so the element that shifts into this slot is examined next.
					RemovePointAt(seriesList, index);
					entries.RemoveAt(index);
					index--;
				}
			}
			if (!axis.IsAutoMinimum())
			{
				if (value < axis.GetMinimum())
				{
					RemovePointAt(seriesList, index);
					entries.RemoveAt(index);
					index--;
				}
			}
		}
	}

	/// <summary>
	/// Removes position index from each series whose point count is greater than index + 1; shorter
	/// series are left untouched.
	/// </summary>
	private static void RemovePointAt(SeriesCollection seriesList, int index)
	{
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			DataSeries series = seriesList.GetSeries(seriesIndex);
			DataPointCollection points = series.GetPoints();
			if (points.Count - 1 > index)
			{
				points.RemoveAt(index);
			}
		}
	}

	/// <summary>
	/// Walks every point of every series and, for series on a date axis, lets FillMissingEntry
	/// append a missing category or drop a point outside a fixed bound.
	/// </summary>
	internal static void RenderRows(LayoutContext context)
	{
		SeriesCollection seriesList = context.GetSeriesCollection();
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			DataSeries series = seriesList.GetSeries(seriesIndex);
			DataPointCollection points = series.GetPoints();
			int position = 0;
			int pointIndex = 0;
			while (pointIndex < points.Count)
			{
				if (series.GetAxisKind() == AxisKind.Primary)
				{
					if (context.GetPrimaryAxis().GetNodeKind() == NodeKind.Date)
					{
						FillMissingEntry(context.GetPrimaryAxis(), context.GetSeriesCollection().GetPrimaryEntries(), seriesList, ref pointIndex, points, position);
					}
				}
				else if (context.GetSecondaryAxis().GetNodeKind() == NodeKind.Date)
				{
					FillMissingEntry(context.GetSecondaryAxis(), context.GetSeriesCollection().GetSecondaryEntries(), seriesList, ref pointIndex, points, position);
				}
				// position counts points visited, independent of pointIndex. It keeps advancing
				// when FillMissingEntry steps pointIndex back after a removal, so it tracks the
				// original point position.
				position++;
				pointIndex++;
			}
		}
	}

	/// <summary>
	/// Checks the category entry at index against the axis's fixed maximum and then its fixed
	/// minimum. When entries has no item at index, a new entry is appended first. Out-of-range
	/// positions are removed from both points and entries.
	/// </summary>
	private static void FillMissingEntry(ChartAxis axis, ArrayList entries, SeriesCollection seriesList, ref int index, DataPointCollection points, int position)
	{
		int stringKey = 10;
		LayoutContext context = axis.GetContext();
		if (!axis.IsAutoMaximum())
		{
			double value;
			// The appended entry gets value position + 1, e.g. the point at position 4 gets
			// category value 5, so it has something to compare against the bound.
			if (entries.Count <= index)
			{
				string text;
				if (axis.GetAxisKind() == AxisKind2.Category)
				{
					text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey);
				}
				else if (axis.GetAxisKind() == AxisKind2.Time)
				{
					text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey);
				}
				else
				{
					text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey);
				}
				value = position + 1;
				CategoryEntry entry = new CategoryEntry(null, (object)value);
				entry.SetText(text);
				entries.Add(entry);
			}
			else
			{
				value = AxisLayout.ToIntValue(((RowItem)entries[index]).GetValue(), context.IsDate1904());
			}
			if (value > axis.GetMaximum())
			{
				// Stepping index back by one lets the caller's increment land on the element that
				// moved into this slot.
				points.RemoveAt(index);
				entries.RemoveAt(index);
				index = index - 1;
			}
		}
		if (!axis.IsAutoMinimum())
		{
			double value;
			if (entries.Count <= index)
			{
				string text;
				if (axis.GetAxisKind() == AxisKind2.Category)
				{
					text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey);
				}
				else if (axis.GetAxisKind() == AxisKind2.Time)
				{
					text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey);
				}
				else
				{
					text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey);
				}
				value = position + 1;
				CategoryEntry entry = new CategoryEntry(null, (object)value);
				entry.SetText(text);
				entries.Add(entry);
			}
			else
			{
				value = AxisLayout.ToIntValue(((CategoryEntry)entries[index]).GetValue(), context.IsDate1904());
			}
			if (value < axis.GetMinimum())
			{
				points.RemoveAt(index);
				entries.RemoveAt(index);
				index = index - 1;
			}
		}
	}

	/// <summary>
	/// Ceiling then cast, e.g. 2.1 gives 3 and -2.1 gives -2.
	/// </summary>
	internal static int CeilingToInt(double value)
	{
		return (int)System.Math.Ceiling(value);
	}

	internal static int FloorToInt(double value)
	{
		return (int)System.Math.Floor(value);
	}

	/// <summary>
	/// Adds 0.5 and truncates toward zero, e.g. 2.5 gives 3 and 2.4 gives 2. For negative input the
	/// truncation moves toward zero, e.g. -1.7 gives -1.
	/// </summary>
	internal static int RoundToInt(double value)
	{
		return (int)(value + 0.5);
	}

	internal static bool IsPointArrayValid(PointF[] points)
	{
		return true;
	}

	/// <summary>
	/// Centres a size×size ellipse on (x, y). size / 2 is integer division, so for size 5 the box
	/// starts 2 pixels before the centre.
	/// </summary>
	internal static void FillCircle(RenderContext context, float x, float y, Color color, int size)
	{
		context.FillEllipse(new SolidBrush(color), x - size / 2, y - size / 2, size, size);
	}

	/// <summary>
	/// Replaces X values (category axis) and Y values (value axis) with their logarithm in that
	/// axis's base, e.g. 1000 in base 10 becomes 3. The hidden/excluded and HasXValues checks look
	/// at the passed series only. The transforms run over every series in the list.
	/// </summary>
	internal static void ApplyLogScale(ChartAxis categoryAxis, ChartAxis valueAxis, SeriesCollection seriesList, DataSeries series)
	{
		if (series.IsExcluded())
		{
			return;
		}
		if (series.IsHidden())
		{
			return;
		}
		if (categoryAxis.IsLogScale() && series.HasXValues())
		{
			for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
			{
				for (int pointIndex = 0; pointIndex < seriesList.GetItem(seriesIndex).GetValues().Count; pointIndex++)
				{
					DataPoint point = seriesList.GetSeries(seriesIndex).GetPoints().GetPoint(pointIndex);
					if (point == null)
					{
						continue;
					}
					// Zero and negative values have no logarithm, so such points are marked empty
					// instead of transformed.
					if (point.GetXValue() > 0d)
					{
						point.SetXValue(System.Math.Log(point.GetXValue(), categoryAxis.GetLogBase()));
					}
					else
					{
						point.SetEmpty(true);
					}
				}
			}
		}
		if (!valueAxis.IsLogScale())
		{
			return;
		}
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			for (int pointIndex = 0; pointIndex < seriesList.GetItem(seriesIndex).GetValues().Count; pointIndex++)
			{
				DataPoint point = seriesList.GetSeries(seriesIndex).GetPoints().GetPoint(pointIndex);
				if (point == null)
				{
					continue;
				}
				if (point.GetValue() > 0d)
				{
					point.SetValue(System.Math.Log(point.GetValue(), valueAxis.GetLogBase()));
				}
				else
				{
					point.SetEmpty(true);
				}
			}
		}
	}

	/// <summary>
	/// Returns one plus the number of characters after the decimal separator in the value's text,
	/// e.g. 2.345 gives 4 and 7 gives 1. Exponent-form text is first rewritten as plain digits so
	/// its fractional digits are counted.
	/// </summary>
	internal static int GetSignificantDigits(double value)
	{
		int stringKey = 12;
		// The separator comes from the current culture, the same culture value.ToString() uses, so
		// the later IndexOf finds it.
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		int count = 1;
		string digits = "";
		string text = value.ToString();
		int upperIndex = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey));
		int lowerIndex = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey));
		// Exponent-form text is split on the literal 'E' or 'e' into mantissa and exponent parts.
		if (upperIndex > 0 || lowerIndex > 0)
		{
			string[] parts;
			if (upperIndex > 0)
			{
				parts = text.Split(new char[] { 'E' });
			}
			else
			{
				parts = text.Split(new char[] { 'e' });
			}
			// A leading minus is removed so the digit-shifting below works on digits only.
			if (parts[0][0] == '-')
			{
				parts[0] = parts[0].Substring(1);
			}
			int pointIndex = parts[0].IndexOf(separator);
			// The exponent's magnitude drives the shift; its sign is read separately from the
			// first character of parts[1].
			int exponent = Math.Abs(Convert.ToInt32(parts[1]));
			if (pointIndex <= 0)
			{
				digits = parts[0];
				if (parts[1][0] != '-')
				{
					while (exponent > 0)
					{
						digits += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey);
						exponent--;
					}
				}
				else
				{
					int shift = exponent - (digits.Length - 1);
					if (shift > 0)
					{
						while (shift > 0)
						{
							digits = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey) + digits;
							shift--;
						}
						digits = string.Concat(digits[0].ToString(), separator, digits.Substring(1));
					}
					else if (shift < 0)
					{
						digits = string.Concat(digits.Substring(0, digits.Length + shift), separator, digits.Substring(digits.Length + shift));
					}
				}
			}
			else
			{
				digits = parts[0].Substring(0, pointIndex) + parts[0].Substring(pointIndex + 1);
				if (parts[1][0] != '-')
				{
					while (exponent > 0)
					{
						digits += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey);
						exponent--;
					}
				}
				else
				{
					int shift = exponent - (pointIndex - 1);
					if (shift > 0)
					{
						while (shift > 0)
						{
							digits = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey) + digits;
							shift--;
						}
						digits = string.Concat(digits[0].ToString(), separator, digits.Substring(1));
					}
					else if (shift < 0)
					{
						digits = string.Concat(digits.Substring(0, pointIndex + shift), separator, digits.Substring(pointIndex + shift));
					}
				}
			}
			text = digits;
		}
		// Only characters after the first separator are counted; text without a separator keeps
		// the count at 1.
		int separatorIndex = text.IndexOf(separator, 0);
		if (separatorIndex > 0)
		{
			for (int position = separatorIndex + 1; position < text.Length; position++)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Largest digit count among the values; an empty argument list gives 0.
	/// </summary>
	internal static int MaxDigitCount(params double[] values)
	{
		int max = 0;
		for (int index = 0; index < values.Length; index++)
		{
			int digits = GetSignificantDigits(values[index]);
			if (digits > max)
			{
				max = digits;
			}
		}
		return max;
	}

	/// <summary>
	/// Subtracts, then rounds to the larger digit count of the two operands, so binary error is
	/// trimmed. For example, 0.3 − 0.1 has 2 digits per operand and is rounded to 2 places, giving
	/// 0.2 instead of 0.19999999999999998.
	/// </summary>
	internal static double SubtractRounded(double left, double right)
	{
		int leftDigits = GetSignificantDigits(left);
		int rightDigits = GetSignificantDigits(right);
		int digits;
		if (leftDigits > rightDigits)
		{
			digits = leftDigits;
		}
		else
		{
			digits = rightDigits;
		}
		return RoundToSignificant(left - right, digits);
	}

	/// <summary>
	/// Math.Round accepts at most 15 decimals. For more, the value is scaled by 10^(digits−16),
	/// rounded to 15 places and scaled back by 10^(16−digits). With 17 digits, for example, it is
	/// multiplied by 10, rounded, then multiplied by 0.1.
	/// </summary>
	internal static double RoundToSignificant(double value, int digits)
	{
		if (digits > 15)
		{
			double scaled = value * Math.Pow(10d, digits - 15 - 1);
			double rounded = Math.Round(scaled, 15);
			double result = rounded * Math.Pow(10d, 16 - digits);
			return result;
		}
		return Math.Round(value, digits);
	}

	/// <summary>
	/// Same as SubtractRounded for a sum, e.g. 0.1 + 0.2 is rounded to 2 places and gives 0.3.
	/// </summary>
	internal static double AddRounded(double left, double right)
	{
		int leftDigits = GetSignificantDigits(left);
		int rightDigits = GetSignificantDigits(right);
		int digits;
		if (leftDigits > rightDigits)
		{
			digits = leftDigits;
		}
		else
		{
			digits = rightDigits;
		}
		return RoundToSignificant(left + right, digits);
	}

	/// <summary>
	/// Rounds |log10(value)| up to a whole number and restores the sign. 100 gives 2, 150 gives 3
	/// (log 2.18), 1 gives 0, and 0.05 gives -2 (log -1.30).
	/// </summary>
	internal static int GetOrderOfMagnitude(double value)
	{
		double logarithm = System.Math.Log10(value);
		bool positive = true;
		if (logarithm < 0d)
		{
			positive = false;
		}
		logarithm = System.Math.Abs(logarithm);
		int result = FloorToInt(logarithm);
		if (result != logarithm)
		{
			result++;
		}
		if (!positive)
		{
			result = -result;
		}
		return result;
	}

	/// <summary>
	/// Moves the rectangle inside the context area without resizing it. The right and bottom checks
	/// run after the left and top ones, so a rectangle wider or taller than the area ends with a
	/// negative X or Y.
	/// </summary>
	internal static void ClampToBounds(LayoutContext context, ref RectangleF rect)
	{
		if (rect.X < 0f)
		{
			rect.X = 0f;
		}
		if (rect.Right > context.GetWidth())
		{
			rect.X = context.GetWidth() - rect.Width;
		}
		if (rect.Y < 0f)
		{
			rect.Y = 0f;
		}
		if (rect.Bottom > context.GetHeight())
		{
			rect.Y = context.GetHeight() - rect.Height;
		}
	}

	/// <summary>
	/// Removes null items from the caller's list in place, then copies the rest into an array. Any
	/// item that is not a boxed PointF makes the cast throw.
	/// </summary>
	internal static PointF[] ToPointArray(ArrayList points)
	{
		for (int index = 0; index < points.Count; index++)
		{
			if (points[index] == null)
			{
				points.RemoveAt(index);
				index--;
			}
		}
		PointF[] result = new PointF[points.Count];
		for (int index = 0; index < points.Count; index++)
		{
			result[index] = (PointF)points[index];
		}
		return result;
	}

	/// <summary>
	/// Places a stacked segment of size amount on top of the same-signed values of the first
	/// seriesCount series at pointIndex, keeping it within [lowerBound, upperBound]. On success,
	/// start is the far edge of the segment and amount may be shortened. For example, with upper
	/// 10, values 3 and 4, and amount 5, the base is 7, amount becomes 3 and start 10.
	/// </summary>
	internal static bool TryAllocateSpan(ref double amount, out double start, IList seriesList, int seriesCount, int pointIndex, double upperBound, double lowerBound)
	{
		start = 0d;
		if (amount >= 0d)
		{
			if (amount > 0d)
			{
				// A positive amount needs room above zero, and a zero amount needs an upper bound
				// of at least zero; otherwise the segment collapses to nothing.
				if (upperBound <= 0d)
				{
					amount = 0d;
					start = 0d;
					return false;
				}
			}
			else if (upperBound < 0d)
			{
				amount = 0d;
				start = 0d;
				return false;
			}
			// Only non-negative values build the base for a non-negative amount. Once the base
			// would pass the bound, the segment is pinned at the bound with zero size.
			for (int index = 0; index < seriesCount; index++)
			{
				DataPoint point = ((DataSeries)seriesList[index]).GetPoints().GetPoint(pointIndex);
				if (point == null)
				{
					continue;
				}
				double value = point.GetValue();
				if (value >= 0d)
				{
					if (start + value <= upperBound)
					{
						start = start + value;
					}
					else
					{
						start = upperBound;
						amount = 0d;
						return false;
					}
				}
			}
			// The segment is cut at the bound when it would run past it, and the call still
			// returns true.
			if (amount + start <= upperBound)
			{
				start = start + amount;
			}
			else
			{
				amount = upperBound - start;
				start = upperBound;
			}
			return true;
		}
		// Negative amounts mirror the positive case, stacking downward from negative values
		// towards lowerBound.
		if (amount < 0d && lowerBound >= 0d)
		{
			amount = 0d;
			start = 0d;
			return false;
		}
		for (int index = 0; index < seriesCount; index++)
		{
			DataPoint point = ((DataSeries)seriesList[index]).GetPoints().GetPoint(pointIndex);
			if (point == null)
			{
				continue;
			}
			double value = point.GetValue();
			if (value < 0d)
			{
				if (start + value >= lowerBound)
				{
					start = start + value;
				}
				else
				{
					start = lowerBound;
					amount = 0d;
					return false;
				}
			}
		}
		if (amount + start >= lowerBound)
		{
			start = start + amount;
		}
		else
		{
			amount = lowerBound - start;
			start = lowerBound;
		}
		return true;
	}

	/// <summary>
	/// Sums magnitudes across series at one point, skipping null points, e.g. 3 and -4 give 7.
	/// </summary>
	internal static double SumAbsoluteValues(IList seriesList, int pointIndex)
	{
		double total = 0d;
		for (int index = 0; index < seriesList.Count; index++)
		{
			DataPoint point = ((DataSeries)seriesList[index]).GetPoints().GetPoint(pointIndex);
			if (point != null)
			{
				double value = point.GetValue();
				total += System.Math.Abs(value);
			}
		}
		return total;
	}

	/// <summary>
	/// Bounds are the axis maximum and minimum scaled by percent, e.g. maximum 200 at 50 percent
	/// allows stacking up to 100.
	/// </summary>
	internal static bool TryAllocateByPercent(ref double amount, out double start, IList seriesList, int seriesCount, int pointIndex, ChartAxis axis, double percent)
	{
		double upperBound = axis.GetMaximum() * percent / 100d;
		double lowerBound = axis.GetMinimum() * percent / 100d;
		return TryAllocateSpan(ref amount, out start, seriesList, seriesCount, pointIndex, upperBound, lowerBound);
	}

	/// <summary>
	/// Starts at 250 and subtracts the percentage by which the chosen dimension exceeds 480×288,
	/// never going below 100. A width of 960 gives 150, and a width of 1440 would give 50, so it is
	/// raised to 100.
	/// </summary>
	internal static float ComputeZoomPercent(LayoutContext context, bool useWidth)
	{
		SizeF baseSize = new SizeF(480f, 288f);
		float initial = 250f;
		float zoom = initial;
		if (useWidth)
		{
			if (context.GetWidth() > baseSize.Width)
			{
				zoom -= (context.GetWidth() - baseSize.Width) / baseSize.Width * 100f;
			}
		}
		else if (context.GetHeight() > baseSize.Height)
		{
			zoom -= (context.GetHeight() - baseSize.Height) / baseSize.Height * 100f;
		}
		if (zoom < 100f)
		{
			zoom = 100f;
		}
		return zoom;
	}

	/// <summary>
	/// Shrinks the longer side to the shorter one and centres the square. A 100×60 rectangle moves
	/// X by 20 and becomes 60×60; integer division drops an odd half pixel.
	/// </summary>
	internal static void ToSquareRectangle(ref Rectangle rect)
	{
		if (rect.Width > rect.Height)
		{
			rect.X += (rect.Width - rect.Height) / 2;
			rect.Width = rect.Height;
			return;
		}
		if (rect.Height > rect.Width)
		{
			rect.Y += (rect.Height - rect.Width) / 2;
			rect.Height = rect.Width;
		}
	}

	/// <summary>
	/// True when width or height is zero or negative, false only for a positive area.
	/// </summary>
	internal static bool IsNonEmpty(Rectangle rect)
	{
		if (rect.Width > 0 && rect.Height > 0)
		{
			return false;
		}
		return true;
	}

	internal static void ClampNegativeSize(ref Rectangle rect)
	{
		if (rect.Width < 0)
		{
			rect.Width = 0;
		}
		if (rect.Height < 0)
		{
			rect.Height = 0;
		}
	}

	internal static RectangleF ToRectangleF(Rectangle rect)
	{
		return new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
	}

	internal static SizeF ToSizeF(Size size)
	{
		return new SizeF(size.Width, size.Height);
	}

	/// <summary>
	/// Size, SizeF, Rectangle and RectangleF are value types, so these helpers return independent
	/// copies.
	/// </summary>
	internal static Size CloneSize(Size size)
	{
		return new Size(size.Width, size.Height);
	}

	internal static SizeF CloneSizeF(SizeF size)
	{
		return new SizeF(size.Width, size.Height);
	}

	internal static RectangleF CloneRectangleF(RectangleF rect)
	{
		return new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
	}

	internal static Rectangle CloneRectangle(Rectangle rect)
	{
		return new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
	}

	/// <summary>
	/// Serials above the last day of year 9999 return DateTime.MaxValue instead of throwing.
	/// 1904-system serials are first shifted by the 1462 days between the two epochs.
	/// </summary>
	internal static DateTime ConvertFromExcelDate(double value, bool use1904)
	{
		if (value > 2958465.99)
		{
			return DateTime.MaxValue;
		}
		if (use1904)
		{
			value += 1462d;
		}
		// The 1900 system counts a 29 February 1900 as serial 60, so earlier serials are moved up
		// one day to line up with OLE dates. Serial 1 becomes OLE date 2, which is 1 January 1900.
		if (value < 60d)
		{
			value++;
		}
		return DateTime.FromOADate(value);
	}

	/// <summary>
	/// Returns days since the epoch as an Excel serial, or -1 for dates before the epoch or past
	/// the end of 9999.
	/// </summary>
	internal static double ConvertToExcelDate(DateTime date, bool use1904)
	{
		if (use1904)
		{
			TimeSpan span = date - new DateTime(1904, 1, 1);
			double days = span.TotalDays;
			if (days < 0d)
			{
				return -1d;
			}
			return days;
		}
		DateTime leapDay = new DateTime(1900, 3, 1);
		TimeSpan difference = date - leapDay;
		DateTime baseDate;
		// Dates after 1 March 1900 count from 30 December 1899, and earlier dates from 31 December
		// 1899. 1 January 1900 gives 1 and 2 March 1900 gives 62.
		if (difference.TotalDays > 0d)
		{
			baseDate = new DateTime(1899, 12, 30);
		}
		else
		{
			baseDate = new DateTime(1899, 12, 31);
		}
		DateTime maxDate = new DateTime(9999, 12, 31, 23, 59, 59, 999);
		difference = maxDate - date;
		if (difference.TotalDays < 0d)
		{
			return -1d;
		}
		difference = date - baseDate;
		if (difference.TotalDays < 0d)
		{
			return -1d;
		}
		double result = difference.TotalDays;
		// 1 March 1900 falls in the earlier branch and gives 60, so it is raised to 61 to follow
		// the 1900 system's 29 February.
		if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
		{
			result++;
		}
		return result;
	}

	/// <summary>
	/// Returns defaultValue for empty text or text the pattern rejects, and otherwise int.Parse's
	/// result. A null value throws on ToString.
	/// </summary>
	internal static int ParseIntegerOrDefault(object value, int defaultValue)
	{
		int stringKey = 18;
		string text = value.ToString();
		Regex pattern = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey));
		if (text == "")
		{
			return defaultValue;
		}
		if (!pattern.IsMatch(text))
		{
			return defaultValue;
		}
		return int.Parse(text);
	}

	/// <summary>
	/// Returns the value's text unchanged when it contains the marker, has 10 or fewer characters,
	/// or has no separator in its second position. Otherwise it cuts the text at the marker, or
	/// keeps six characters past it plus a suffix, depending on the digit seven places after the
	/// marker.
	/// </summary>
	internal static string FormatNumberText(double value)
	{
		int stringKey = 10;
		string text = value.ToString();
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey)) >= 0)
		{
			return text;
		}
		if (text.Length <= 10)
		{
			return text;
		}
		if (text[1] != separator)
		{
			return text;
		}
		if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey)) <= 2)
		{
			return text;
		}
		int index = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey));
		char digit = text[index + 7];
		if (Convert.ToInt32(digit.ToString()) < 5)
		{
			return text.Substring(0, index);
		}
		return text.Substring(0, index + 6) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey);
	}

	/// <summary>
	/// Tries the requested family, size and style. If the constructor throws, for example because
	/// the family lacks that style, it retries with the style FontResolver.Resolve returns for the
	/// family. An exception from that retry propagates.
	/// </summary>
	internal static Font CreateFontSafe(string familyName, float size, FontStyle style)
	{
		FontDescriptor descriptor;
		Font font;
		try
		{
			font = new Font(familyName, size, style);
		}
		catch
		{
			descriptor = FontResolver.Resolve(familyName, style);
			font = new Font(familyName, size, descriptor.GetStyle());
		}
		return font;
	}

	/// <summary>
	/// Builds a new Font from the name, size and style through the same fallback path.
	/// </summary>
	internal static Font CloneFont(Font font)
	{
		return CreateFontSafe(font.Name, font.Size, font.Style);
	}

	/// <summary>
	/// Assigns the shared defaults before any static member of the struct is first used.
	/// </summary>
	static RenderDefaults()
	{
		DefaultLength = 80;
		DefaultGap = 10;
		DefaultMarkerSize = 4;
		DefaultStep = 5;
		DefaultRatio = 0.2f;
	}
}
