/*
 * Provides static layout helpers for chart-style axis labels: a spacing measure derived from runs
 * of empty labels, two predicates that decide between auto-fit and text wrapping, size measurement
 * of label text, the half-size end offsets of the first and last tick labels, value-to-text
 * formatting, and date-serial arithmetic by day, month or year. NeedsTextWrap calls CanAutoFit and
 * returns false whenever auto-fit applies. PositionCellContent formats its values through
 * FormatCellText and stores its results in node.opc and node.opd. All date helpers convert through
 * ConvertSerialToDate and ConvertDateToSerial, which delegate to MathHelper3.awzz.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer
{
	/// <summary>
	/// Counts empty labels before the first non-empty one and between later ones, then keeps the
	/// smallest width that MathHelper3.axac gives for gap + 1 + gap. If the feature is off, there
	/// is one label, or nothing was measured (including an empty list), the result is 1.
	/// </summary>
	private static int MeasureAutoFitWidth(LayoutNode node)
	{
		ChartSeries series = node.opz();
		ArrayList labels;
		bool enabled;
		if (node.oqa() != NodeKind2.Category)
		{
			labels = series.agbe().aqqp();
			series.agbe().aqqq();
			enabled = series.agbe().aqqj;
		}
		else
		{
			labels = series.agbe().aqqn();
			series.agbe().aqqr();
			enabled = series.agbe().aqqi;
		}
		if (!enabled)
		{
			return 1;
		}
		if (labels.Count == 1)
		{
			return 1;
		}
		// int.MaxValue marks that no non-empty label after the first has been measured yet.
		int best = int.MaxValue;
		float before = 0f;
		float after = 0f;
		bool leading = true;
		for (int n = 0; n < labels.Count; n++)
		{
			CellValue3 label = (CellValue3)labels[n];
			if (label.__n5feceb66ffc86f38d952786c() == null || label.__n5feceb66ffc86f38d952786c().Equals(""))
			{
				if (leading)
				{
					before++;
				}
				else
				{
					after++;
				}
				continue;
			}
			if (leading)
			{
				if (n == 0)
				{
					// A non-empty first label has no empties before it, so before is set to 100 so
					// that only the gap after it can be the limit.
					before = 100f;
				}
				if (!(before > 0f))
				{
					return 1;
				}
				leading = false;
				continue;
			}
			if (n == labels.Count)
			{
				after = 100f;
			}
			// Trace for labels A, "", "", B: before becomes 100 at A, after counts 2, and at B gap
			// = min(100, 2/2) = 1, so axac receives 3.
			float gap = before < after / 2f ? before : after / 2f;
			// Both sides take the gap, and after is not reset, so empties after this label add to
			// the gap.
			after = gap;
			before = after;
			int width = MathHelper3.axac(before + 1f + after);
			if (width <= 1)
			{
				return 1;
			}
			if (width < best)
			{
				best = width;
			}
		}
		if (best == int.MaxValue)
		{
			return 1;
		}
		return best;
	}

	/// <summary>
	/// The order of the checks matters: Value and Series nodes and the RadarMarkers and
	/// Bar3D100PercentStacked kinds return true before the flag and the non-zero rotation can
	/// reject them.
	/// </summary>
	internal static bool CanAutoFit(LayoutNode node, CellItem item)
	{
		if (!node.__n19581e27de7ced00ff1ce50b())
		{
			return false;
		}
		if (node.__n6f4b6612125fb3a0daecd279() == AxisKind2.None)
		{
			return false;
		}
		if (node.oqa() == NodeKind2.Value)
		{
			return true;
		}
		if (node.oqa() == NodeKind2.Series)
		{
			return true;
		}
		if (item.mnp() == CellKind4.RadarMarkers)
		{
			return true;
		}
		if (item.mnp() == CellKind4.Bar3D100PercentStacked)
		{
			return true;
		}
		if (node.__n5feceb66ffc86f38d952786c())
		{
			return false;
		}
		if (node.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() != 0)
		{
			return false;
		}
		if (item.mnp() == CellKind4.Radar)
		{
			return false;
		}
		if (item.mnp() == CellKind4.RadarFilled)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns true only for a flagged Category or Date node that CanAutoFit rejects, is not a
	/// Radar or RadarFilled kind, and has a rotation that is neither 0 nor ±90.
	/// </summary>
	internal static bool NeedsTextWrap(LayoutNode node, CellItem item)
	{
		if (!node.__n19581e27de7ced00ff1ce50b())
		{
			return false;
		}
		if (node.__n6f4b6612125fb3a0daecd279() == AxisKind2.None)
		{
			return false;
		}
		if (CanAutoFit(node, item))
		{
			return false;
		}
		if (node.oqa() != NodeKind2.Category && node.oqa() != NodeKind2.Date)
		{
			return false;
		}
		if (!node.__n5feceb66ffc86f38d952786c())
		{
			return false;
		}
		if (item.mnp() == CellKind4.Radar)
		{
			return false;
		}
		if (item.mnp() == CellKind4.RadarFilled)
		{
			return false;
		}
		int rotation = node.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145();
		if (Math.Abs(rotation) == 90)
		{
			return false;
		}
		if (rotation == 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Width and height are maximised separately, so they can come from different items; an empty
	/// list gives Size(0, 0).
	/// </summary>
	private static Size MeasureItemsSize(RenderContext context, IList items, int rotation, TextStyle style, SizeF sizeLimit)
	{
		// sizeLimit is a struct passed by value, so the extra 4 does not reach the caller.
		sizeLimit.Width += 4f;
		int maxWidth = 0;
		int maxHeight = 0;
		for (int n = 0; n < items.Count; n++)
		{
			CellValue3 item = (CellValue3)items[n];
			string text = TextFormatter2.azyl(style.hkr().opz().__n02d20bbd7e394ad5999a4ceb(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
			Size size = TextMeasure.mkd(context, text, rotation, style.__n19581e27de7ced00ff1ce50b(), sizeLimit, Alignment4.Center, Alignment4.Center);
			if (size.Width > maxWidth)
			{
				maxWidth = size.Width;
			}
			if (size.Height > maxHeight)
			{
				maxHeight = size.Height;
			}
		}
		return new Size(maxWidth, maxHeight);
	}

	/// <summary>
	/// Stores half the text extent of the first and last entries of node.ope as start and end
	/// offsets: half the width when vertical, otherwise half the height. Integer division rounds
	/// down, so a width of 25 gives 12. With a single entry, both offsets come from it; with no
	/// entries, both stay 0.
	/// </summary>
	internal static void PositionCellContent(RenderContext context, LayoutNode node, CellItem item, bool vertical)
	{
		if (node.__n6f4b6612125fb3a0daecd279() == AxisKind2.None)
		{
			return;
		}
		DataPoint2 point = item.mnd().oni(0);
		CellKind4 kind = item.mnp();
		TextStyle style = node.__ne7f6c011776e8db7cd330b54();
		string format = point != null ? point.__n4523540f1504cd17100c4835() : "";
		bool linked = point != null && point.__n4ec9599fc203d176a301536c();
		bool useSourceFormat = false;
		// The data point's own format is used only when the style flag is set and a first point
		// exists; otherwise FormatCellText formats from the node's style.
		if (style.__n4e07408562bedb8b60ce05c1() && point != null)
		{
			useSourceFormat = true;
		}
		int startOffset = 0;
		int endOffset = 0;
		for (int n = 0; n < node.ope.Count; n++)
		{
			if (n != 0 && n != node.ope.Count - 1)
			{
				continue;
			}
			// Each entry is scaled by 10 to the power of the value from __n4b22….__n6b86…; for
			// example, 3 with a power of 2 gives 300.
			double value = (double)node.ope[n] * Math.Pow(10.0, node.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
			string text;
			if (!useSourceFormat)
			{
				text = FormatCellText(node, value);
			}
			else
			{
				if (AxisScaleCalculator.IsSeparatorKind(kind))
				{
					format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
				}
				text = TextFormatter2.azyl(node.opz().__n02d20bbd7e394ad5999a4ceb(), value, format, linked);
			}
			Size size = TextMeasure.mkd(node.opz().__n5feceb66ffc86f38d952786c(), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), new SizeF(node.opz().agbf().afxy.Width, node.opz().agbf().afxy.Height), Alignment4.Center, Alignment4.Center);
			if (n == 0)
			{
				startOffset = vertical ? size.Width / 2 : size.Height / 2;
			}
			if (n == node.ope.Count - 1)
			{
				endOffset = vertical ? size.Width / 2 : size.Height / 2;
			}
		}
		// When this flag is set, the start and end offsets are exchanged.
		if (node.__n2c624232cdd221771294dfbb())
		{
			int swap = startOffset;
			startOffset = endOffset;
			endOffset = swap;
		}
		node.opc = startOffset;
		node.opd = endOffset;
	}

	internal static DateTime ConvertSerialToDate(double serial, bool use1904)
	{
		return MathHelper3.awzz(serial, use1904);
	}

	internal static int ConvertDateToSerial(DateTime date, bool use1904)
	{
		// The int cast drops any fractional part of the converted value.
		return (int)MathHelper3.awzz(date, use1904);
	}

	/// <summary>
	/// Category and Date nodes oriented as Date render the value as a date. All other nodes are
	/// formatted by TextFormatter2.azyl with the style's format and linked flag.
	/// </summary>
	internal static string FormatCellText(LayoutNode node, object value)
	{
		string format = node.__ne7f6c011776e8db7cd330b54().__nd4735e3a265e16eee03f5971();
		bool linked = node.__ne7f6c011776e8db7cd330b54().__ne7f6c011776e8db7cd330b54();
		string text = "";
		bool dateNode = node.oqa() == NodeKind2.Category || node.oqa() == NodeKind2.Date;
		if (dateNode && node.__n4e07408562bedb8b60ce05c1() == Orientation3.Date)
		{
			// The value must print as an integer for int.Parse to accept it.
			DateTime date = ConvertSerialToDate((double)int.Parse(value.ToString()), node.opz().__n7a61b53701befdae0eeeffae());
			if (format != "")
			{
				try
				{
					// This is a trial conversion only: if the style's format makes
					// DateTime.ToString throw, the catch chooses a replacement format by date
					// unit.
					date.ToString(format);
				}
				catch
				{
					if (node.__n86e50149658661312a9e0b35() == DateUnit.Days)
					{
						format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
					}
					else if (node.__n86e50149658661312a9e0b35() == DateUnit.Months)
					{
						format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
					}
					else
					{
						format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
					}
				}
			}
			else if (node.__n86e50149658661312a9e0b35() == DateUnit.Days)
			{
				format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
			}
			else if (node.__n86e50149658661312a9e0b35() == DateUnit.Months)
			{
				format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
			}
			else
			{
				format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
			}
			text = TextFormatter.adwa(node.opz().__n02d20bbd7e394ad5999a4ceb(), date, format);
		}
		else
		{
			text = TextFormatter2.azyl(node.opz().__n02d20bbd7e394ad5999a4ceb(), value, format, linked);
		}
		return text;
	}

	/// <summary>
	/// Days gives the raw serial difference, first minus second. Months ignores the day: 2021-03-31
	/// against 2020-12-01 gives 12 + 3 − 12 = 3. Years compares the year numbers only.
	/// </summary>
	internal static int GetDateDifference(DateUnit unit, int first, int second, bool use1904)
	{
		DateTime firstDate = ConvertSerialToDate((double)first, use1904);
		DateTime secondDate = ConvertSerialToDate((double)second, use1904);
		if (unit == DateUnit.Days)
		{
			return first - second;
		}
		if (unit == DateUnit.Months)
		{
			return (firstDate.Year - secondDate.Year) * 12 + firstDate.Month - secondDate.Month;
		}
		return firstDate.Year - secondDate.Year;
	}

	/// <summary>
	/// Like GetDateDifference, but adds one for a partial unit. For example, 2022-03-20 against
	/// 2020-06-10 gives a year difference of 2; the month difference −3 is not positive, the day
	/// difference of 10 is, so the result is 3.
	/// </summary>
	internal static int GetCompleteYearsBetween(DateUnit unit, int first, int second, bool use1904)
	{
		DateTime firstDate = ConvertSerialToDate((double)first, use1904);
		DateTime secondDate = ConvertSerialToDate((double)second, use1904);
		if (unit == DateUnit.Days)
		{
			return first - second;
		}
		int result;
		if (unit == DateUnit.Months)
		{
			result = (firstDate.Year - secondDate.Year) * 12 + firstDate.Month - secondDate.Month;
			if (firstDate.Day - secondDate.Day > 0)
			{
				result++;
			}
			return result;
		}
		result = firstDate.Year - secondDate.Year;
		if (firstDate.Month - secondDate.Month > 0)
		{
			result++;
		}
		else if (firstDate.Day - secondDate.Day > 0)
		{
			result++;
		}
		return result;
	}

	/// <summary>
	/// The base unit limits which interval units are honoured: Days allows days, months and years,
	/// Months allows months or years, and every other base unit adds years. DateTime.AddMonths
	/// clamps the day to the end of a shorter month, so January 31 plus one month gives the last
	/// day of February.
	/// </summary>
	internal static int AddDateInterval(DateUnit baseUnit, DateUnit intervalUnit, int amount, int serial, bool use1904)
	{
		DateTime value = ConvertSerialToDate((double)serial, use1904);
		DateTime dateTime;
		if (baseUnit == DateUnit.Days)
		{
			if (intervalUnit == DateUnit.Days)
			{
				dateTime = value.AddDays(amount);
			}
			else if (intervalUnit == DateUnit.Months)
			{
				dateTime = value.AddMonths(amount);
			}
			else
			{
				dateTime = value.AddYears(amount);
			}
		}
		else if (baseUnit == DateUnit.Months)
		{
			if (intervalUnit == DateUnit.Months)
			{
				dateTime = value.AddMonths(amount);
			}
			else
			{
				dateTime = value.AddYears(amount);
			}
		}
		else
		{
			dateTime = value.AddYears(amount);
		}
		return ConvertDateToSerial(dateTime, use1904);
	}

	/// <summary>
	/// Days returns the serial unchanged. Months moves the date to the first day of its month, and
	/// any other unit moves it to January 1 of its year.
	/// </summary>
	internal static int TruncateDateUnit(DateUnit unit, int serial, bool use1904)
	{
		if (unit == DateUnit.Days)
		{
			return serial;
		}
		DateTime value = ConvertSerialToDate((double)serial, use1904);
		if (unit == DateUnit.Months)
		{
			DateTime monthStart = new DateTime(value.Year, value.Month, 1);
			return ConvertDateToSerial(monthStart, use1904);
		}
		DateTime yearStart = new DateTime(value.Year, 1, 1);
		return ConvertDateToSerial(yearStart, use1904);
	}

	/// <summary>
	/// Counts leaves recursively: an item with a null or empty child list counts as 1. For example,
	/// two children, one of which has three leaf children, give 3 + 1 = 4.
	/// </summary>
	internal static int CountNestedItems(CellValue3 item)
	{
		if (item.__nef2d127de37b942baad06145() == null)
		{
			return 1;
		}
		if (item.__nef2d127de37b942baad06145().Count == 0)
		{
			return 1;
		}
		int result = 0;
		for (int i = 0; i < item.__nef2d127de37b942baad06145().Count; i++)
		{
			CellValue3 child = (CellValue3)item.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(i);
			result += CountNestedItems(child);
		}
		return result;
	}

	/// <summary>
	/// Follows only the first child at each level and counts the levels until a child list is null,
	/// so an item with no child list has depth 0.
	/// </summary>
	private static int GetNestingDepth(CellValue3 item)
	{
		int result = 0;
		while (item.__nef2d127de37b942baad06145() != null)
		{
			result++;
			item = (CellValue3)item.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(0);
		}
		return result;
	}
}
