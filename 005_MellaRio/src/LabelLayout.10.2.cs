/*
 * Measures, formats and spaces chart axis labels. MeasureCellHeight picks a label interval from
 * runs of blank entries in a label list, and IsSpacerToken and NeedsParentheses are ordered rule
 * chains over axis and series settings. LayoutCellText measures only the end labels and stores
 * half their sizes on the axis. FormatCellValue writes either plain formatted text or a date. The
 * date helpers convert between serials and DateTime through ConvertSerialToDate and
 * ConvertDateToSerial, and they switch on an Affine2D unit where 1 behaves as days, 2 as months
 * and any other value as years.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct LabelLayout
{
	/// <summary>
	/// Returns 1 unless the flag is set and the list has more than one item; otherwise it returns
	/// the smallest interval found between non-blank labels.
	/// </summary>
	private static int MeasureCellHeight(AxisScale A_0)
	{
		ChartData2 chartData = A_0.oen();
		ArrayList list;
		bool flag;
		if (A_0.oeo() == (CellKind2)0)
		{
			list = chartData.afnh().aqbp();
			chartData.afnh().aqbt();
			flag = chartData.afnh().aqbk;
		}
		else
		{
			list = chartData.afnh().aqbr();
			chartData.afnh().aqbu();
			flag = chartData.afnh().aqbl;
		}
		if (!flag)
		{
			return 1;
		}
		if (list.Count == 1)
		{
			return 1;
		}
		int result = int.MaxValue;
		float leading = 0f;
		float gap = 0f;
		bool beforeFirst = true;
		// Blank labels are counted into leading (before the first non-blank label) or gap (after
		// it); each later non-blank label turns those counts into a candidate interval.
		for (int i = 0; i < list.Count; i++)
		{
			LabelItem item = (LabelItem)list[i];
			if (item.__n5feceb66ffc86f38d952786c() == null || item.__n5feceb66ffc86f38d952786c().Equals(""))
			{
				if (beforeFirst)
				{
					leading++;
				}
				else
				{
					gap++;
				}
				continue;
			}
			if (beforeFirst)
			{
				if (i == 0)
				{
					// A non-blank label at index 0 has no leading blanks, so leading is set to
					// 100, which leaves gap/2 to decide the step at the next label.
					leading = 100f;
				}
				if (!(leading > 0f))
				{
					// Blanks that lead up to the first label but give a leading count of 0 cannot
					// happen past index 0, so this return is reached only through the i == 0 case
					// when leading was reset to a non-positive value.
					return 1;
				}
				beforeFirst = false;
				continue;
			}
			// Takes the smaller of leading and half the gap, and both are then set to it: with
			// leading 3 and gap 4, step is 2 and awkl receives 5; gap is not reset, so the next
			// blanks add onto 2.
			float step = (leading < gap / 2f) ? leading : (gap / 2f);
			gap = step;
			leading = gap;
			int interval = MathUtil2.awkl(leading + 1f + gap);
			// Any candidate of 1 or less ends the search at once, because no result can be smaller
			// than 1.
			if (interval <= 1)
			{
				return 1;
			}
			if (interval < result)
			{
				result = interval;
			}
		}
		// Still int.MaxValue means no second non-blank label was reached, so no interval was
		// computed.
		if (result == int.MaxValue)
		{
			return 1;
		}
		return result;
	}

	/// <summary>
	/// Rules are checked in order and the first match decides: a true __n5feceb66ffc86f38d952786c
	/// or a non-zero style value returns false before token kinds 57 and 59 are checked.
	/// </summary>
	internal static bool IsSpacerToken(AxisScale A_0, ChartSeries2 A_1)
	{
		if (!A_0.__n19581e27de7ced00ff1ce50b())
		{
			return false;
		}
		if (A_0.__n6f4b6612125fb3a0daecd279() == (LayoutMode2)3)
		{
			return false;
		}
		if (A_0.oeo() == (CellKind2)1 || A_0.oeo() == (CellKind2)3)
		{
			return true;
		}
		if (A_1.__n4a44dc15364204a80fe80e90() == (TokenKind3)60 || A_1.__n4a44dc15364204a80fe80e90() == (TokenKind3)12)
		{
			return true;
		}
		if (A_0.__n5feceb66ffc86f38d952786c())
		{
			return false;
		}
		if (A_0.oet().__nef2d127de37b942baad06145() != 0)
		{
			return false;
		}
		if (A_1.__n4a44dc15364204a80fe80e90() == (TokenKind3)57)
		{
			return false;
		}
		if (A_1.__n4a44dc15364204a80fe80e90() == (TokenKind3)59)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// True only if every earlier check passes: IsSpacerToken is false, kind is 0 or 2,
	/// __n5feceb66ffc86f38d952786c is true, the token is neither 57 nor 59, and the style value is
	/// neither 0 nor ±90.
	/// </summary>
	internal static bool NeedsParentheses(AxisScale A_0, ChartSeries2 A_1)
	{
		if (!A_0.__n19581e27de7ced00ff1ce50b())
		{
			return false;
		}
		if (A_0.__n6f4b6612125fb3a0daecd279() == (LayoutMode2)3)
		{
			return false;
		}
		if (IsSpacerToken(A_0, A_1))
		{
			return false;
		}
		if (A_0.oeo() != (CellKind2)0 && A_0.oeo() != (CellKind2)2)
		{
			return false;
		}
		if (!A_0.__n5feceb66ffc86f38d952786c())
		{
			return false;
		}
		if (A_1.__n4a44dc15364204a80fe80e90() == (TokenKind3)57)
		{
			return false;
		}
		if (A_1.__n4a44dc15364204a80fe80e90() == (TokenKind3)59)
		{
			return false;
		}
		if (Math.Abs(A_0.oet().__nef2d127de37b942baad06145()) == 90)
		{
			return false;
		}
		if (A_0.oet().__nef2d127de37b942baad06145() == 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Width and height are maximums taken on their own, so they may come from different items; an
	/// empty list gives Size(0, 0).
	/// </summary>
	private static Size MeasureTextBlock(RenderContext3 A_0, IList A_1, int A_2, TextStyle A_3, SizeF A_4)
	{
		// SizeF is passed by value, so the 4-unit widening affects only this call's measuring
		// area.
		A_4.Width += 4f;
		int num = 0;
		int num2 = 0;
		int i = 0;
		while (i < A_1.Count)
		{
			LabelItem labelItem = (LabelItem)A_1[i];
			string text = TextFormatter.ApplyFormat(A_3.hcw().oen().__n3d914f9348c9cc0ff8a79716(), labelItem.__n5feceb66ffc86f38d952786c(), labelItem.__nd4735e3a265e16eee03f5971(), labelItem.__n6b86b273ff34fce19d6b804e());
			Size size = TextMeasurer.MeasureText(A_0, text, A_2, A_3.__n5feceb66ffc86f38d952786c(), A_4, (TextAlignment)1, (TextAlignment)1);
			if (size.Width > num)
			{
				num = size.Width;
			}
			if (size.Height > num2)
			{
				num2 = size.Height;
			}
			i++;
		}
		return new Size(num, num2);
	}

	/// <summary>
	/// Measures only the first and last axis values and stores half of each label's width (A_3
	/// true) or height on the axis as odr and ods.
	/// </summary>
	internal static void LayoutCellText(RenderContext3 A_0, AxisScale A_1, ChartSeries2 A_2, bool A_3)
	{
		int num = 10;
		if (A_1.__n6f4b6612125fb3a0daecd279() == (LayoutMode2)3)
		{
			return;
		}
		DataPoint dataPoint = A_2.mbw().obx(0);
		TokenKind3 tokenKind = A_2.__n4a44dc15364204a80fe80e90();
		TextStyle textStyle = A_1.oet();
		string format = dataPoint != null ? dataPoint.__n4523540f1504cd17100c4835() : "";
		bool flag = dataPoint != null && dataPoint.__n4ec9599fc203d176a301536c();
		bool useAxisFormat = false;
		if (textStyle.__n4e07408562bedb8b60ce05c1() && dataPoint != null)
		{
			useAxisFormat = true;
		}
		int first = 0;
		int last = 0;
		for (int i = 0; i < A_1.odt.Count; i++)
		{
			if (i != 0 && i != A_1.odt.Count - 1)
			{
				continue;
			}
			string text;
			// Each raw value is scaled by 10 raised to the exponent from oei(), so with a value of
			// 5 and exponent 3 the formatted value is 5000.
			double value = (double)A_1.odt[i] * Math.Pow(10.0, (int)A_1.oei().__n6b86b273ff34fce19d6b804e());
			if (useAxisFormat)
			{
				text = FormatCellValue(A_1, (object)value);
			}
			else
			{
				if (LayoutCalculator.IsKeywordToken(tokenKind))
				{
					format = RecordTableEnumerator.b("", num);
				}
				text = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), (object)value, format, flag);
			}
			Size size = TextMeasurer.MeasureText(A_1.oen().__n5feceb66ffc86f38d952786c(), text, textStyle.__nef2d127de37b942baad06145(), textStyle.__n5feceb66ffc86f38d952786c(), new SizeF((float)A_1.oen().afni().afkb.Width, (float)A_1.oen().afni().afkb.Height), (TextAlignment)1, (TextAlignment)1);
			if (i == 0)
			{
				// With a single value, i is both first and last, so both ends get the same half
				// size.
				first = A_3 ? (size.Width / 2) : (size.Height / 2);
			}
			if (i == A_1.odt.Count - 1)
			{
				last = A_3 ? (size.Width / 2) : (size.Height / 2);
			}
		}
		// When this axis setting is true the two ends are swapped before they are stored.
		if (A_1.__n44cb730c420480a0477b505a())
		{
			int swap = first;
			first = last;
			last = swap;
		}
		A_1.odr = first;
		A_1.ods = last;
	}

	internal static DateTime ConvertSerialToDate(double A_0, bool A_1)
	{
		return MathUtil2.ScaleByExponent(A_0, A_1);
	}

	internal static int ConvertDateToSerial(DateTime A_0, bool A_1)
	{
		return (int)MathUtil2.ScaleByExponent(A_0, A_1);
	}

	/// <summary>
	/// Takes the date path only for kinds 0 or 2 combined with Direction 2; everything else goes
	/// through TextFormatter with the style's format.
	/// </summary>
	internal static string FormatCellValue(AxisScale A_0, object A_1)
	{
		string text = A_0.oet().__nd4735e3a265e16eee03f5971();
		bool flag = A_0.oet().__ne7f6c011776e8db7cd330b54();
		if ((A_0.oeo() != (CellKind2)0 && A_0.oeo() != (CellKind2)2) || A_0.__n4e07408562bedb8b60ce05c1() != (Direction)2)
		{
			return TextFormatter.ApplyFormat(A_0.oen().__n3d914f9348c9cc0ff8a79716(), A_1, text, flag);
		}
		// The value must print as an integer string; text such as "3.5" makes int.Parse throw a
		// FormatException.
		DateTime dateTime = ConvertSerialToDate((double)int.Parse(A_1.ToString()), A_0.oen().__n7a61b53701befdae0eeeffae());
		if (text != "")
		{
			try
			{
				// A trial format whose only purpose is to throw on an unusable format string, so
				// that the catch can pick a fallback for the unit.
				dateTime.ToString(text);
			}
			catch
			{
				if (A_0.__nd4735e3a265e16eee03f5971() == (Affine2D)1)
				{
					text = RecordTableEnumerator.b("", 8);
				}
				else if (A_0.__nd4735e3a265e16eee03f5971() == (Affine2D)2)
				{
					text = RecordTableEnumerator.b("", 8);
				}
				else
				{
					text = RecordTableEnumerator.b("", 8);
				}
			}
		}
		else if (A_0.__nd4735e3a265e16eee03f5971() == (Affine2D)1)
		{
			text = RecordTableEnumerator.b("", 8);
		}
		else if (A_0.__nd4735e3a265e16eee03f5971() == (Affine2D)2)
		{
			text = RecordTableEnumerator.b("", 8);
		}
		else
		{
			text = RecordTableEnumerator.b("", 8);
		}
		return InvariantFormatter.adik(A_0.oen().__n3d914f9348c9cc0ff8a79716(), (object)dateTime, text);
	}

	internal static int GetDateDifference(Affine2D A_0, int A_1, int A_2, bool A_3)
	{
		// For unit 1 the raw serial difference is returned and the converted dates are not used.
		DateTime dateTime = ConvertSerialToDate(A_1, A_3);
		DateTime dateTime2 = ConvertSerialToDate(A_2, A_3);
		if (A_0 == (Affine2D)1)
		{
			return A_1 - A_2;
		}
		if (A_0 == (Affine2D)2)
		{
			// Counts month boundaries only: 2021-03-01 minus 2020-11-30 gives 12 + 3 - 11 = 4.
			return (dateTime.Year - dateTime2.Year) * 12 + dateTime.Month - dateTime2.Month;
		}
		return dateTime.Year - dateTime2.Year;
	}

	internal static int GetCompletedDateDifference(Affine2D A_0, int A_1, int A_2, bool A_3)
	{
		DateTime dateTime = ConvertSerialToDate(A_1, A_3);
		DateTime dateTime2 = ConvertSerialToDate(A_2, A_3);
		int result;
		if (A_0 == (Affine2D)1)
		{
			result = A_1 - A_2;
		}
		else if (A_0 == (Affine2D)2)
		{
			result = (dateTime.Year - dateTime2.Year) * 12 + dateTime.Month - dateTime2.Month;
			// Adds one when the first date's day of month is later, so 2021-03-15 minus 2021-01-10
			// gives 2 + 1 = 3.
			if (dateTime.Day - dateTime2.Day > 0)
			{
				result++;
			}
		}
		else
		{
			result = dateTime.Year - dateTime2.Year;
			// Adds one when either the month or the day of month is later, each compared on its
			// own, so a later day with an earlier month still counts.
			if (dateTime.Month - dateTime2.Month > 0 || dateTime.Day - dateTime2.Day > 0)
			{
				result++;
			}
		}
		return result;
	}

	internal static int AddDateUnits(Affine2D A_0, Affine2D A_1, int A_2, int A_3, bool A_4)
	{
		DateTime dateTime = ConvertSerialToDate(A_3, A_4);
		DateTime dateTime2;
		// Days are used only when both units are 1, months when A_1 is 2 and A_0 is 1 or 2, and
		// years in every other case.
		if (A_0 == (Affine2D)1 && A_1 == (Affine2D)1)
		{
			dateTime2 = dateTime.AddDays(A_2);
		}
		else if ((A_0 == (Affine2D)1 || A_0 == (Affine2D)2) && A_1 == (Affine2D)2)
		{
			dateTime2 = dateTime.AddMonths(A_2);
		}
		else
		{
			dateTime2 = dateTime.AddYears(A_2);
		}
		return ConvertDateToSerial(dateTime2, A_4);
	}

	/// <summary>
	/// Unit 1 returns the serial unchanged; unit 2 moves to the first of the month, and any other
	/// unit moves to January 1.
	/// </summary>
	internal static int TruncateDateToUnit(Affine2D A_0, int A_1, bool A_2)
	{
		if (A_0 == (Affine2D)1)
		{
			return A_1;
		}
		if (A_0 == (Affine2D)2)
		{
			DateTime dateTime = ConvertSerialToDate(A_1, A_2);
			DateTime dateTime2 = new DateTime(dateTime.Year, dateTime.Month, 1);
			return ConvertDateToSerial(dateTime2, A_2);
		}
		DateTime date = ConvertSerialToDate(A_1, A_2);
		DateTime dateTime3 = new DateTime(date.Year, 1, 1);
		return ConvertDateToSerial(dateTime3, A_2);
	}

	/// <summary>
	/// Counts leaves: an item with a null or empty child collection counts as 1, so a root with
	/// children of one and three leaves gives 4.
	/// </summary>
	internal static int CountNestedItems(LabelItem A_0)
	{
		int num = 0;
		if (A_0.__nef2d127de37b942baad06145() == null)
		{
			return 1;
		}
		if (A_0.__nef2d127de37b942baad06145().Count == 0)
		{
			return 1;
		}
		int i = 0;
		while (i < A_0.__nef2d127de37b942baad06145().Count)
		{
			LabelItem item = (LabelItem)(object)A_0.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(i);
			num += CountNestedItems(item);
			i++;
		}
		return num;
	}

	/// <summary>
	/// Follows only the first child at each level and counts the levels; an item whose collection
	/// is null gives 0.
	/// </summary>
	private static int CountDirectChildren(LabelItem A_0)
	{
		int num = 0;
		while (A_0.__nef2d127de37b942baad06145() != null)
		{
			num++;
			A_0 = (LabelItem)(object)A_0.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(0);
		}
		return num;
	}
}
