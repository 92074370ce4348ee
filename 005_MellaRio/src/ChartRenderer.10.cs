/*
 * Static helpers for chart drawing and chart arithmetic. DrawSegments draws plus and minus error
 * bars, with end caps, clipped to a plot rectangle. PruneEntries, LayoutRows and TrimToAxisRange
 * remove category entries and their matching series points when they fall outside a fixed axis
 * bound. ApplyLogarithmicTrend stores base-10 logs for logarithmic axes, TryFitSegment and
 * TryFitPercent clip stacked values to axis limits, and the rounding helpers remove binary
 * floating-point noise from sums and differences. The rest converts serial dates in the 1900 and
 * 1904 systems, makes fonts with a style fallback, and adjusts rectangles and sizes.
 */
using System;
using System.Collections;
using System.Drawing;

internal struct ChartRenderer
{
	/// <summary>
	/// These six defaults get their values only in the static constructor at the end of the type.
	/// </summary>
	internal static int DefaultSize;

	internal static int DefaultGap;

	internal static int DefaultPadding;

	internal static int DefaultBorder;

	internal static float DefaultRatio;

	internal static int DefaultOffset;

	/// <summary>
	/// For each point in A_1, draws a plus stem and a minus stem away from the point's location,
	/// clipped to A_3, using the set's line format. A cap of half-width capSize is drawn across a
	/// stem's end only when that unclamped end lies inside A_3.
	/// </summary>
	internal static void DrawSegments(RenderContext2 A_0, ErrorBarSet A_1, TokenKind A_2, System.Drawing.Rectangle A_3)
	{
		// A rectangle with zero or negative width or height draws nothing.
		if (ChartRenderer.IsEmptyRectangle(A_3))
		{
			return;
		}
		if (A_1 == null)
		{
			return;
		}
		for (int i = 0; i < A_1.Points.Count; i++)
		{
			PointEntry item = (PointEntry)A_1.Points[i];
			System.Drawing.PointF location = item.Location;
			float minus = item.MinusAmount;
			float plus = item.PlusAmount;
			// An empty location skips only that point, but an include mode of None makes every
			// point skip.
			if (location.IsEmpty || A_1.GetInclude() == Alignment2.None)
			{
				continue;
			}
			int capSize = 3;
			bool vertical = A_1.IsVertical();
			// When AxisLayoutEngine.IsAnchorValue accepts A_2, bars are drawn horizontally
			// whatever orientation the set reports.
			if (AxisLayoutEngine.IsAnchorValue(A_2))
			{
				vertical = false;
			}
			float x1 = location.X;
			float y1 = location.Y;
			float x2;
			float y2;
			if (vertical)
			{
				// For vertical bars, a point left or right of the rectangle is dropped, while a
				// start point above or below it is only clamped to the edge.
				if (x1 < A_3.Left || x1 > A_3.Right)
				{
					continue;
				}
				if (y1 < A_3.Top)
				{
					y1 = A_3.Top;
				}
				if (y1 > A_3.Bottom)
				{
					y1 = A_3.Bottom;
				}
				if (A_1.GetInclude() == Alignment2.Both || A_1.GetInclude() == Alignment2.Plus)
				{
					x2 = location.X;
					// Screen y grows downward, so the plus stem goes up. Example: Y=100, plus=30,
					// Top=80 gives y2=70, which is clamped to 80; the cap test then sees 70<80 and
					// draws no cap.
					y2 = location.Y - plus;
					if (y2 < A_3.Top)
					{
						y2 = A_3.Top;
					}
					if (y2 > A_3.Bottom)
					{
						y2 = A_3.Bottom;
					}
					// A zero amount draws no stem, but the cap test can still pass and draw a cap
					// through the point itself.
					if (plus != 0f)
					{
						LineDrawer.DrawLine(A_0, x1, y1, x2, y2, A_1.GetLineFormat());
					}
					if (A_1.HasEndCap() && location.Y - plus >= A_3.Top && location.Y - plus <= A_3.Bottom)
					{
						LineDrawer.DrawLine(A_0, location.X - capSize, location.Y - plus, location.X + capSize, location.Y - plus, A_1.GetLineFormat());
					}
				}
				if (A_1.GetInclude() == Alignment2.Both || A_1.GetInclude() == Alignment2.Minus)
				{
					x2 = location.X;
					y2 = location.Y + minus;
					if (y2 < A_3.Top)
					{
						y2 = A_3.Top;
					}
					if (y2 > A_3.Bottom)
					{
						y2 = A_3.Bottom;
					}
					if (minus != 0f)
					{
						LineDrawer.DrawLine(A_0, x1, y1, x2, y2, A_1.GetLineFormat());
					}
					if (A_1.HasEndCap() && location.Y + minus >= A_3.Top && location.Y + minus <= A_3.Bottom)
					{
						LineDrawer.DrawLine(A_0, location.X - capSize, location.Y + minus, location.X + capSize, location.Y + minus, A_1.GetLineFormat());
					}
				}
			}
			else
			{
				// Horizontal bars mirror the vertical case: x is clamped into the rectangle and a
				// point above or below it is skipped. Plus extends to the right and minus to the
				// left.
				if (x1 < A_3.Left)
				{
					x1 = A_3.Left;
				}
				if (x1 > A_3.Right)
				{
					x1 = A_3.Right;
				}
				if (y1 < A_3.Top || y1 > A_3.Bottom)
				{
					continue;
				}
				if (A_1.GetInclude() == Alignment2.Both || A_1.GetInclude() == Alignment2.Plus)
				{
					x2 = location.X + plus;
					y2 = location.Y;
					if (x2 < A_3.Left)
					{
						x2 = A_3.Left;
					}
					if (x2 > A_3.Right)
					{
						x2 = A_3.Right;
					}
					if (plus != 0f)
					{
						LineDrawer.DrawLine(A_0, x1, y1, x2, y2, A_1.GetLineFormat());
					}
					if (A_1.HasEndCap() && location.X + plus >= A_3.Left && location.X + plus <= A_3.Right)
					{
						LineDrawer.DrawLine(A_0, location.X + plus, location.Y - capSize, location.X + plus, location.Y + capSize, A_1.GetLineFormat());
					}
				}
				if (A_1.GetInclude() == Alignment2.Both || A_1.GetInclude() == Alignment2.Minus)
				{
					x2 = location.X - minus;
					y2 = location.Y;
					if (x2 < A_3.Left)
					{
						x2 = A_3.Left;
					}
					if (x2 > A_3.Right)
					{
						x2 = A_3.Right;
					}
					if (minus != 0f)
					{
						LineDrawer.DrawLine(A_0, x1, y1, x2, y2, A_1.GetLineFormat());
					}
					if (A_1.HasEndCap() && location.X - minus >= A_3.Left && location.X - minus <= A_3.Right)
					{
						LineDrawer.DrawLine(A_0, location.X - minus, location.Y - capSize, location.X - minus, location.Y + capSize, A_1.GetLineFormat());
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs only when the axis storage mode is Hidden, both lists are non-empty and at least one
	/// axis bound is fixed. It converts each entry's value with the workbook's 1904 flag and
	/// removes entries beyond a fixed bound, together with the point at the same index in the
	/// series.
	/// </summary>
	internal static void PruneEntries(ValueAxis A_0, ArrayList A_1, SeriesCollection A_2)
	{
		if (A_0.GetStorageMode() != StorageMode.Hidden)
		{
			return;
		}
		if (A_1.Count <= 0)
		{
			return;
		}
		if (A_2.Count <= 0)
		{
			return;
		}
		if (A_0.IsMaxAuto() && A_0.IsMinAuto())
		{
			return;
		}
		// After a removal, i is decremented so that the next pass reads the entry that shifted
		// into the freed index.
		for (int i = 0; i < A_1.Count; i++)
		{
			double num1 = AxisLayoutEngine.ConvertToInt(((CellValue4)A_1[i]).GetValue(), A_0.GetWorkbook().IsDate1904());
			if (!A_0.IsMaxAuto() && num1 > A_0.GetMaximum())
			{
				ChartRenderer.RemovePointAt(A_2, i);
				A_1.RemoveAt(i);
				i--;
			}
			if (!A_0.IsMinAuto() && num1 < A_0.GetMinimum())
			{
				ChartRenderer.RemovePointAt(A_2, i);
				A_1.RemoveAt(i);
				i--;
			}
		}
	}

	/// <summary>
	/// Removes index A_1 from each series in turn, but only from a series holding at least A_1+2
	/// points. Shorter series keep all their points.
	/// </summary>
	private static void RemovePointAt(SeriesCollection A_0, int A_1)
	{
		int i = 0;
		while (i < A_0.Count)
		{
			PointCollection points = A_0.GetSeries(i).GetPoints();
			if (points.Count - 1 > A_1)
			{
				points.RemoveAt(A_1);
			}
			i++;
		}
	}

	/// <summary>
	/// Walks every point of every series. Points of a series whose axis kind is None2 are checked
	/// against the primary axis and primary labels, and all other series against the secondary axis
	/// and labels. A check runs only when that axis's storage mode is Hidden.
	/// </summary>
	internal static void LayoutRows(SeriesSource A_0)
	{
		SeriesCollection a = A_0.GetSeriesCollection();
		int i = 0;
		while (i < a.Count)
		{
			ChartSeries item = a.GetSeries(i);
			PointCollection points = item.GetPoints();
			int ordinal = 0;
			// j is passed by reference so TrimToAxisRange can step it back after a removal.
			// ordinal still advances on every pass, so after a removal it runs ahead of j.
			for (int j = 0; j < points.Count; j++, ordinal++)
			{
				if (item.GetAxisKind() == AxisKind2.None2)
				{
					if (A_0.GetPrimaryAxis().GetStorageMode() == StorageMode.Hidden)
					{
						ChartRenderer.TrimToAxisRange(A_0.GetPrimaryAxis(), A_0.GetSeriesCollection().GetPrimaryLabels(), a, ref j, points, ordinal);
					}
				}
				else if (A_0.GetSecondaryAxis().GetStorageMode() == StorageMode.Hidden)
				{
					ChartRenderer.TrimToAxisRange(A_0.GetSecondaryAxis(), A_0.GetSeriesCollection().GetSecondaryLabels(), a, ref j, points, ordinal);
				}
			}
			i++;
		}
	}

	/// <summary>
	/// Checks the label at index A_3 against each fixed bound and removes that label and point A_3
	/// when the value falls outside. If the label list is too short, it first appends a CellValue4
	/// whose value is A_5+1, with a label from RecordTableEnumerator.b; the three legend-position
	/// branches make the same call.
	/// </summary>
	private static void TrimToAxisRange(ValueAxis A_0, ArrayList A_1, SeriesCollection A_2, ref int A_3, PointCollection A_4, int A_5)
	{
		string str;
		string str1;
		double single;
		double single1;
		int num = 2;
		if (!A_0.IsMaxAuto())
		{
			if (A_1.Count > A_3)
			{
				single = AxisLayoutEngine.ConvertToInt(((CellValue4)A_1[A_3]).GetValue(), A_0.GetWorkbook().IsDate1904());
			}
			else
			{
				if (A_0.GetLegendPosition() == LegendPosition.Bottom)
				{
					str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
				}
				else if (A_0.GetLegendPosition() == LegendPosition.Top)
				{
					str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
				}
				else
				{
					str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
				}
				// Example: A_5=4 and a label list of 4 entries with A_3=4 appends an entry valued
				// 5. With a fixed maximum of 4, the check at 5>4 then removes it.
				single = A_5 + 1;
				CellValue4 entry = new CellValue4((object)null, (object)single);
				entry.SetLabel(str);
				A_1.Add((object)entry);
			}
			if (single > A_0.GetMaximum())
			{
				A_4.RemoveAt(A_3);
				A_1.RemoveAt(A_3);
				// Decrementing A_3 makes the caller's j++ revisit the index that now holds the
				// next point.
				A_3 = A_3 - 1;
			}
		}
		// The minimum check reuses A_3, which the maximum check may already have decremented, so
		// it reads whatever entry now sits at that index.
		if (!A_0.IsMinAuto())
		{
			if (A_1.Count > A_3)
			{
				single1 = AxisLayoutEngine.ConvertToInt(((CellValue4)A_1[A_3]).GetValue(), A_0.GetWorkbook().IsDate1904());
			}
			else
			{
				if (A_0.GetLegendPosition() == LegendPosition.Bottom)
				{
					str1 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
				}
				else if (A_0.GetLegendPosition() == LegendPosition.Top)
				{
					str1 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
				}
				else
				{
					str1 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
				}
				single1 = A_5 + 1;
				CellValue4 entry1 = new CellValue4((object)null, (object)single1);
				entry1.SetLabel(str1);
				A_1.Add((object)entry1);
			}
			if (single1 < A_0.GetMinimum())
			{
				A_4.RemoveAt(A_3);
				A_1.RemoveAt(A_3);
				A_3 = A_3 - 1;
			}
		}
	}

	internal static int RoundUp(double A_0)
	{
		return (int)Math.Ceiling(A_0);
	}

	internal static int RoundDown(double A_0)
	{
		return (int)Math.Floor(A_0);
	}

	internal static int RoundHalfUp(double A_0)
	{
		// The cast truncates toward zero, so halves round up only for non-negative input: 2.5
		// gives 3, but -2.7 gives -2.
		return (int)(A_0 + 0.5);
	}

	internal static bool IsValidPath(System.Drawing.PointF[] A_0)
	{
		return true;
	}

	internal static void DrawDot(RenderContext2 A_0, float A_1, float A_2, System.Drawing.Color A_3, int A_4)
	{
		// A_4/2 is integer division, so an odd diameter sits slightly off centre: with A_4=5 the
		// ellipse spans from x-2 to x+3.
		A_0.FillEllipse((System.Drawing.Brush)new System.Drawing.SolidBrush(A_3), A_1 - A_4 / 2, A_2 - A_4 / 2, (float)A_4, (float)A_4);
	}

	/// <summary>
	/// Does nothing for an excluded series. Otherwise it transforms the points of every series in
	/// A_2, not just A_3. For a logarithmic A_0, where A_3 has numeric X values, a positive
	/// explicit caption value is kept through SetRotation and its log10 goes to SetTop. For a
	/// logarithmic A_1, a positive numeric value is kept through SetOpacity and its log10 goes to
	/// SetLeft. Example: 1000 gives 3.
	/// </summary>
	internal static void ApplyLogarithmicTrend(ValueAxis A_0, ValueAxis A_1, SeriesCollection A_2, ChartSeries A_3)
	{
		if (A_3.IsExcluded())
		{
			return;
		}
		int num = 10;
		if (A_0.IsLogarithmic() && A_3.HasNumericXValues())
		{
			for (int i = 0; i < A_2.Count; i++)
			{
				// The inner bound comes from GetSeriesData's value count, while points come from
				// GetSeries. A null point is skipped.
				for (int j = 0; j < A_2.GetSeriesData(i).GetValues().Count; j++)
				{
					ChartElement2 point = A_2.GetSeries(i).GetPoints().GetPoint(j);
					if (point == null)
					{
						continue;
					}
					if (point.GetCaptionExplicit() > 0d)
					{
						point.SetRotation(point.GetCaptionExplicit());
						point.SetTop(Math.Log(point.GetCaptionExplicit(), (double)num));
					}
					else
					{
						point.GetLayoutInfoExplicit(true);
					}
				}
			}
		}
		if (A_1.IsLogarithmic())
		{
			for (int k = 0; k < A_2.Count; k++)
			{
				for (int l = 0; l < A_2.GetSeriesData(k).GetValues().Count; l++)
				{
					ChartElement2 point1 = A_2.GetSeries(k).GetPoints().GetPoint(l);
					if (point1 == null)
					{
						continue;
					}
					if (point1.GetNumericValue() > 0d)
					{
						point1.SetOpacity(point1.GetNumericValue());
						point1.SetLeft(Math.Log(point1.GetNumericValue(), (double)num));
					}
					else
					{
						point1.GetLayoutInfoExplicit(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Math.Log10 returns NaN for negative input and negative infinity for zero.
	/// </summary>
	internal static double Log10Value(double A_0)
	{
		double num = Math.Log10(A_0);
		return num;
	}

	internal static double PowerOfTen(double A_0)
	{
		return Math.Pow((double)10, A_0);
	}

	/// <summary>
	/// Returns one more than the number of characters after the current culture's decimal separator
	/// in A_0.ToString(). Example: 3.25 gives 3, and an integer such as 7 gives 1. Convert.ToChar
	/// throws if the culture's separator is longer than one character.
	/// </summary>
	internal static int CountDigits(double A_0)
	{
		char chr = Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		int num5 = 1;
		int num = 2;
		string empty = "";
		string str = A_0.ToString();
		int num1 = str.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		int num2 = str.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		// If either RecordTableEnumerator.b marker string is found past the first character, the
		// text is split on 'E' or 'e' and rebuilt in positional form before counting.
		if (num1 > 0 || num2 > 0)
		{
			string[] strArrays;
			if (num1 > 0)
			{
				strArrays = str.Split(new char[] { 'E' });
			}
			else
			{
				strArrays = str.Split(new char[] { 'e' });
			}
			// A leading minus sign is stripped so that the separator index counts only mantissa
			// characters.
			if (strArrays[0][0] == '-')
			{
				strArrays[0] = strArrays[0].Substring(1);
			}
			int num3 = strArrays[0].IndexOf(chr);
			// This is the exponent's magnitude; its sign is tested separately on the first
			// character of strArrays[1].
			int num4 = Math.Abs(Convert.ToInt32(strArrays[1]));
			if (num3 > 0)
			{
				empty = strArrays[0].Substring(0, num3) + strArrays[0].Substring(num3 + 1);
				if (strArrays[1][0] == '-')
				{
					// For a negative exponent the separator moves left by the exponent. If that
					// goes past the mantissa's first digit, padding is put in front and the
					// separator goes after the first character; otherwise it is reinserted inside
					// the digits.
					int shift = num4 - (num3 - 1);
					if (shift > 0)
					{
						while (shift > 0)
						{
							empty = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + empty;
							shift--;
						}
						empty = empty[0].ToString() + chr + empty.Substring(1);
					}
					else if (shift < 0)
					{
						empty = empty.Substring(0, num3 + shift) + chr + empty.Substring(num3 + shift);
					}
				}
				else
				{
					// For a positive exponent, padding is appended once per exponent step and no
					// separator is put back.
					while (num4 > 0)
					{
						empty = empty + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
						num4--;
					}
				}
			}
			else
			{
				empty = strArrays[0];
				if (strArrays[1][0] == '-')
				{
					int shift1 = num4 - (empty.Length - 1);
					if (shift1 > 0)
					{
						while (shift1 > 0)
						{
							empty = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + empty;
							shift1--;
						}
						empty = empty[0].ToString() + chr + empty.Substring(1);
					}
					else if (shift1 < 0)
					{
						empty = empty.Substring(0, empty.Length + shift1) + chr + empty.Substring(empty.Length + shift1);
					}
				}
				else
				{
					while (num4 > 0)
					{
						empty = empty + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
						num4--;
					}
				}
			}
			str = empty;
		}
		int separatorIndex = str.IndexOf(chr, 0);
		if (separatorIndex > 0)
		{
			for (int i = separatorIndex + 1; i < str.Length; i++)
			{
				num5++;
			}
		}
		return num5;
	}

	/// <summary>
	/// Rounds the difference to the larger CountDigits of the two operands, one place more than
	/// either has. Example: 0.3-0.1 is 0.19999999999999998, which rounds at 2 places to 0.2.
	/// </summary>
	internal static double SubtractRounded(double A_0, double A_1)
	{
		int num = ChartRenderer.CountDigits(A_0);
		int num1 = ChartRenderer.CountDigits(A_1);
		int num3 = (num > num1 ? num : num1);
		return ChartRenderer.RoundToPrecision(A_0 - A_1, num3);
	}

	internal static double RoundToPrecision(double A_0, int A_1)
	{
		// Math.Round accepts only 0 to 15 digits. Larger counts scale the value by 10^(A_1-16),
		// round to 15 places and scale back, which is the same as rounding to A_1 places.
		// CountDigits never returns less than 1, so AddRounded and SubtractRounded never pass a
		// negative count.
		if (A_1 <= 15)
		{
			double num = Math.Round(A_0, A_1);
			return num;
		}
		else
		{
			double num1 = A_0 * Math.Pow((double)10, (double)(A_1 - 15 - 1));
			double num2 = Math.Round(num1, 15);
			double num3 = num2 * Math.Pow((double)10, (double)(16 - A_1));
			return num3;
		}
	}

	/// <summary>
	/// Example: 0.1+0.2 is 0.30000000000000004; both operands have CountDigits 2, so the sum rounds
	/// to 0.3.
	/// </summary>
	internal static double AddRounded(double A_0, double A_1)
	{
		int num = ChartRenderer.CountDigits(A_0);
		int num1 = ChartRenderer.CountDigits(A_1);
		int num3 = (num > num1 ? num : num1);
		return ChartRenderer.RoundToPrecision(A_0 + A_1, num3);
	}

	/// <summary>
	/// Returns the ceiling of |log10(A_0)| with the sign of the log restored. Example: 250 gives
	/// log 2.39 and so 3, an exact 1000 stays 3, and 0.05 gives -1.30 and so -2.
	/// </summary>
	internal static int ExponentOf(double A_0)
	{
		double num = ChartRenderer.Log10Value(A_0);
		bool flag = true;
		if (num < (double)0)
		{
			flag = false;
		}
		num = Math.Abs(num);
		int i = ChartRenderer.RoundDown(num);
		if (i != num)
		{
			i++;
		}
		if (!flag)
		{
			i = -i;
		}
		return i;
	}

	/// <summary>
	/// Fits stacked value A_0 at point index A_4 onto the same-sign values of the first A_3 series
	/// in A_2, within maximum A_5 and minimum A_6. On success A_1 is the stack's new end and A_0
	/// may be clipped. On failure A_0 becomes 0 and false is returned. A zero value takes the
	/// positive branch.
	/// </summary>
	internal static bool TryFitSegment(ref double A_0, out double A_1, System.Collections.IList A_2, int A_3, int A_4, double A_5, double A_6)
	{
		A_1 = 0;
		if (A_0 >= (double)0)
		{
			// A positive value with a maximum of zero or less, or a zero value with a negative
			// maximum, cannot be placed, so both outputs become zero.
			if (A_0 > (double)0 && A_5 <= (double)0)
			{
				A_0 = 0;
				A_1 = 0;
				return false;
			}
			if (A_0 == (double)0 && A_5 < (double)0)
			{
				A_0 = 0;
				A_1 = 0;
				return false;
			}
			for (int i = 0; i < A_3; i++)
			{
				ChartElement2 item = ((ChartSeries)A_2[i]).GetPoints().GetPoint(A_4);
				if (item == null)
				{
					continue;
				}
				double num = item.GetNumericValue();
				if (num >= (double)0)
				{
					// If the earlier values already pass the maximum, the base is pinned at A_5
					// and the new value is dropped.
					if (A_1 + num <= A_5)
					{
						A_1 = A_1 + num;
					}
					else
					{
						A_1 = A_5;
						A_0 = 0;
						return false;
					}
				}
			}
			if (A_0 + A_1 <= A_5)
			{
				A_1 = A_1 + A_0;
			}
			else
			{
				// Example: maximum 10 and earlier values 3 and 4 give a base of 7. A value of 5
				// would end at 12, so A_0 is clipped to 3, A_1 becomes 10 and true is returned.
				A_0 = A_5 - A_1;
				A_1 = A_5;
			}
			return true;
		}
		// The negative branch mirrors the positive one against the minimum A_6, summing only
		// negative earlier values.
		if (A_0 < (double)0 && A_6 >= (double)0)
		{
			A_0 = 0;
			A_1 = 0;
			return false;
		}
		if (A_0 == (double)0 && A_6 > (double)0)
		{
			A_0 = 0;
			A_1 = 0;
			return false;
		}
		for (int j = 0; j < A_3; j++)
		{
			ChartElement2 item1 = ((ChartSeries)A_2[j]).GetPoints().GetPoint(A_4);
			if (item1 == null)
			{
				continue;
			}
			double single = item1.GetNumericValue();
			if (single < (double)0)
			{
				if (A_1 + single >= A_6)
				{
					A_1 = A_1 + single;
				}
				else
				{
					A_1 = A_6;
					A_0 = 0;
					return false;
				}
			}
		}
		if (A_0 + A_1 >= A_6)
		{
			A_1 = A_1 + A_0;
		}
		else
		{
			A_0 = A_6 - A_1;
			A_1 = A_6;
		}
		return true;
	}

	/// <summary>
	/// Sums absolute values at point index A_1 across every series in the list, skipping null
	/// points; an empty list gives 0.
	/// </summary>
	internal static double SumAbsolute(System.Collections.IList A_0, int A_1)
	{
		ChartElement2 item;
		double single = 0;
		for (int i = 0; i < A_0.Count; i++)
		{
			item = ((ChartSeries)A_0[i]).GetPoints().GetPoint(A_1);
			if (item == null)
			{
				continue;
			}
			double num = item.GetNumericValue();
			single = single + Math.Abs(num);
		}
		return single;
	}

	internal static bool TryFitPercent(ref double A_0, out double A_1, System.Collections.IList A_2, int A_3, int A_4, ValueAxis A_5, double A_6)
	{
		// Both axis limits are scaled by A_6/100 before fitting. Example: a maximum of 100 with
		// A_6=50 gives a limit of 50.
		double num = A_5.GetMaximum() * A_6 / (double)100;
		double num1 = A_5.GetMinimum() * A_6 / (double)100;
		return ChartRenderer.TryFitSegment(ref A_0, out A_1, A_2, A_3, A_4, num, num1);
	}

	/// <summary>
	/// Starts at 250 and subtracts the percentage by which the width (when A_1 is true) or the
	/// height goes past a 480×288 reference, with a floor of 100. Example: a width of 960 is 100%
	/// over and gives 150. A width of 1440 would give 50, which is raised to 100. Sizes at or under
	/// the reference give 250.
	/// </summary>
	internal static float ComputeScale(SeriesSource A_0, bool A_1)
	{
		System.Drawing.SizeF sizeF = new System.Drawing.SizeF((float)480f, (float)288f);
		float single1 = 250f;
		float num = single1;
		if (A_1)
		{
			if (A_0.GetWidth() > sizeF.Width)
			{
				num = num - (A_0.GetWidth() - sizeF.Width) / sizeF.Width * 100f;
			}
		}
		else if (A_0.GetHeight() > sizeF.Height)
		{
			num = num - (A_0.GetHeight() - sizeF.Height) / sizeF.Height * 100f;
		}
		if (num < 100f)
		{
			num = 100f;
		}
		return num;
	}

	/// <summary>
	/// Shrinks the longer side to the shorter one and centres the square inside the old bounds,
	/// using integer division. Example: 100×61 moves X by 19 and sets the width to 61. A square is
	/// left unchanged.
	/// </summary>
	internal static void CenterToSquare(ref System.Drawing.Rectangle A_0)
	{
		if (A_0.Width > A_0.Height)
		{
			A_0.X = A_0.X + (A_0.Width - A_0.Height) / 2;
			A_0.Width = A_0.Height;
		}
		else if (A_0.Height > A_0.Width)
		{
			A_0.Y = A_0.Y + (A_0.Height - A_0.Width) / 2;
			A_0.Height = A_0.Width;
		}
	}

	internal static bool IsEmptyRectangle(System.Drawing.Rectangle A_0)
	{
		return A_0.Width <= 0 || A_0.Height <= 0;
	}

	internal static void ClampNegativeSize(ref System.Drawing.Rectangle A_0)
	{
		// Only the size is clamped; X and Y stay as they were.
		if (A_0.Width < 0)
		{
			A_0.Width = 0;
		}
		if (A_0.Height < 0)
		{
			A_0.Height = 0;
		}
	}

	internal static System.Drawing.RectangleF ToRectangleF(System.Drawing.Rectangle A_0)
	{
		return new System.Drawing.RectangleF((float)A_0.X, (float)A_0.Y, (float)A_0.Width, (float)A_0.Height);
	}

	internal static System.Drawing.SizeF ToSizeF(System.Drawing.Size A_0)
	{
		return new System.Drawing.SizeF((float)A_0.Width, (float)A_0.Height);
	}

	/// <summary>
	/// Size, SizeF, Rectangle and RectangleF are value types, so these helpers return an equal
	/// copy, just as plain assignment would.
	/// </summary>
	internal static System.Drawing.Size CloneSize(System.Drawing.Size A_0)
	{
		return new System.Drawing.Size(A_0.Width, A_0.Height);
	}

	internal static System.Drawing.SizeF CloneSizeF(System.Drawing.SizeF A_0)
	{
		return new System.Drawing.SizeF(A_0.Width, A_0.Height);
	}

	internal static System.Drawing.RectangleF CloneRectangleF(System.Drawing.RectangleF A_0)
	{
		return new System.Drawing.RectangleF(A_0.X, A_0.Y, A_0.Width, A_0.Height);
	}

	internal static System.Drawing.Rectangle CloneRectangle(System.Drawing.Rectangle A_0)
	{
		return new System.Drawing.Rectangle(A_0.X, A_0.Y, A_0.Width, A_0.Height);
	}

	internal static System.DateTime FromExcelSerial(double A_0, bool A_1)
	{
		// Serials above this limit, which is near the highest value DateTime.FromOADate takes,
		// return DateTime.MaxValue.
		if (A_0 > 2.95846599E+06)
		{
			return System.DateTime.MaxValue;
		}
		if (A_1)
		{
			// A 1904-system serial is shifted by 1462 days into the 1900 system.
			A_0 = A_0 + (double)1462;
		}
		// The 1900 system counts a nonexistent 29 February 1900 as serial 60, so earlier serials
		// are one day behind OLE Automation dates. Example: serial 1 becomes 2, which is 1 January
		// 1900.
		if (A_0 < 60d)
		{
			A_0++;
		}
		return System.DateTime.FromOADate(A_0);
	}

	/// <summary>
	/// Returns fractional days from the system's origin, time of day included, or -1 when the date
	/// is out of range. In the 1904 system it counts from 1 January 1904.
	/// </summary>
	internal static double ToExcelSerial(System.DateTime A_0, bool A_1)
	{
		System.TimeSpan timeSpan;
		if (A_1)
		{
			System.TimeSpan timeSpan1 = A_0 - new System.DateTime(1904, 1, 1);
			double days = timeSpan1.TotalDays;
			if (days < (double)0)
			{
				return -1;
			}
			return days;
		}
		System.DateTime origin;
		// Dates after 1 March 1900 count from 30 December 1899; earlier ones count from 31
		// December 1899, so 1 January 1900 gives 1.
		timeSpan = A_0 - new System.DateTime(1900, 3, 1);
		if (timeSpan.TotalDays > (double)0)
		{
			origin = new System.DateTime(1899, 12, 30);
		}
		else
		{
			origin = new System.DateTime(1899, 12, 31);
		}
		timeSpan = new System.DateTime(9999, 12, 31, 23, 59, 59, 999) - A_0;
		if (timeSpan.TotalDays < (double)0)
		{
			return -1;
		}
		timeSpan = A_0 - origin;
		if (timeSpan.TotalDays < (double)0)
		{
			return -1;
		}
		double single = timeSpan.TotalDays;
		// Midnight on 1 March 1900 takes the later origin and would give 60. The extra day makes
		// it 61, matching the dates just after it.
		if (A_0.Year == 1900 && A_0.Month == 3 && A_0.Day == 1)
		{
			single = single + (double)1;
		}
		return single;
	}

	internal static int ParseIntOrDefault(object A_0, int A_1)
	{
		// A null A_0 throws here. An empty string, or text that fails the pattern from
		// RecordTableEnumerator.b, returns A_1; otherwise the text goes to int.Parse.
		string str = A_0.ToString();
		System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		if (str == "")
		{
			return A_1;
		}
		if (!regex.IsMatch(str))
		{
			return A_1;
		}
		return int.Parse(str);
	}

	/// <summary>
	/// Any exception from the first constructor, such as a family that lacks the requested style,
	/// leads to a retry with the style from FontStyleResolver.Resolve. A failure in the retry
	/// propagates to the caller.
	/// </summary>
	internal static System.Drawing.Font CreateFontSafe(string A_0, float A_1, System.Drawing.FontStyle A_2)
	{
		System.Drawing.Font font;
		try
		{
			font = new System.Drawing.Font(A_0, A_1, A_2);
		}
		catch
		{
			FontDescriptor descriptor = FontStyleResolver.Resolve(A_0, A_2);
			font = new System.Drawing.Font(A_0, A_1, descriptor.GetStyle());
		}
		return font;
	}

	internal static System.Drawing.Font CloneFont(System.Drawing.Font A_0)
	{
		// Only name, size and style are passed on, so the copy uses this constructor's default
		// unit of points.
		return ChartRenderer.CreateFontSafe(A_0.Name, A_0.Size, A_0.Style);
	}

	/// <summary>
	/// The hexadecimal literals below are 80, 10, 4, 5 and 34.
	/// </summary>
	static ChartRenderer()
	{
		ChartRenderer.DefaultSize = 0x50;
		ChartRenderer.DefaultGap = 0xa;
		ChartRenderer.DefaultPadding = 0x4;
		ChartRenderer.DefaultBorder = 0x5;
		ChartRenderer.DefaultRatio = (float)0.2;
		ChartRenderer.DefaultOffset = 0x22;
	}
}
