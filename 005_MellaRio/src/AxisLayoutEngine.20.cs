/*
 * Lays out a logarithmic value axis whose tick values are base-10 exponents, turned back into axis
 * values with PowerOfTen. ComputeCellBounds picks the bottom and top exponents, the step and the
 * walk direction, and CollectAxisValues fills the caller's list with descending exponents from
 * them. ComputeTotalExtent measures the axis tick labels; while they overflow the available
 * length, LayoutCells widens the step by one decade and rebuilds the list. At the end, the axis
 * maximum, minimum and units are written back as powers of ten.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class AxisLayoutEngine
{
	internal static void LayoutCells(RenderContext2 A_0, ValueAxis A_1, double A_2, double A_3, ArrayList A_4, TokenKind A_5, Rectangle A_6, bool A_7, ChartInfo A_8)
	{
		double num = A_2;
		double num2 = A_3;
		A_1.GetChart();
		// When both bounds are zero, the axis gets a fixed range of 1 to 10 so there is something
		// to divide.
		if (A_2 == A_3 && A_2 == 0.0)
		{
			A_1.SetMaxValue(10.0);
			A_2 = 10.0;
			num = 10.0;
			A_1.SetMinValue(1.0);
		}
		bool c = A_1.IsMaxAuto();
		bool flag = A_1.IsMinAuto();
		double num3 = 0.0;
		int num4 = 1;
		bool snapCoordsDist = A_8.IsPercentStacked();
		if (snapCoordsDist)
		{
			// Percent-stacked charts pin an auto maximum to exactly 100, and an auto minimum to 1
			// once the data minimum reaches 1.
			if (A_2 == 100.0 && A_1.IsMaxAuto())
			{
				A_1.SetMaxValue(100.0);
			}
			if (A_3 >= 1.0 && A_1.IsMinAuto())
			{
				A_1.SetMinValue(1.0);
			}
		}
		double xmax = 0.0;
		double xmin = 0.0;
		// Fills the exponent bounds xmin and xmax, the step num3 and the walk mode num4, which is
		// 1 or 2 on every path; with fixed limits it also overwrites A_2 and A_3 with their logs.
		ComputeCellBounds(ref xmax, ref xmin, ref A_3, ref A_2, ref num3, ref num4, A_1, A_7);
		CollectAxisValues(A_1, num4, num3, xmin, xmax, A_4, num, num2, c, flag, snapCoordsDist);
		int exp = ComputeTotalExtent(A_0, A_1, A_7, A_8, A_6);
		int num5 = 0;
		// The available length is the custom plot area's width or height, otherwise the given
		// rectangle's; A_7 selects width.
		if (A_1.GetChart().HasCustomPlotArea())
		{
			if (A_7)
			{
				num5 = (int)A_1.GetChart().GetPlotArea().GetWidth();
			}
			else
			{
				num5 = (int)A_1.GetChart().GetPlotArea().GetHeight();
			}
		}
		else if (A_7)
		{
			num5 = A_6.Width;
		}
		else
		{
			num5 = A_6.Height;
		}
		// Each pass widens the step by one decade. It stops when the labels fit, when three or
		// fewer values remain, or when the length is zero. For exponents 0 to 6, step 1 gives
		// seven values, while step 2 gives 6, 4, 2, 0.
		while (A_1.IsMajorUnitAuto() && A_4.Count > 3 && exp > num5 && num5 != 0)
		{
			num3 += 1.0;
			CollectAxisValues(A_1, num4, num3, xmin, xmax, A_4, num, num2, c, flag, snapCoordsDist);
			exp = ComputeTotalExtent(A_0, A_1, A_7, A_8, A_6);
		}
		// With fewer than two values, the axis limits and units are left unchanged.
		if (A_4.Count < 2)
		{
			return;
		}
		// The list is descending, so the first entry is the top exponent and the last is the
		// bottom one.
		A_1.SetMaxValue(ChartRenderer.PowerOfTen((double)A_4[0]));
		A_1.SetMinValue(ChartRenderer.PowerOfTen((double)A_4[A_4.Count - 1]));
		if (A_1.IsMajorUnitAuto())
		{
			A_1.SetMajorUnit(ChartRenderer.PowerOfTen(num3));
		}
		if (A_1.IsMinorUnitAuto())
		{
			A_1.SetMinorUnit(A_1.GetMajorUnit());
		}
	}

	/// <summary>
	/// Outputs by position: A_0 is the top exponent, A_1 the bottom, A_4 the step and A_5 the walk
	/// mode (1 walks down from the top, 2 walks up from the bottom). An auto major unit uses step 1
	/// with rounded bounds; otherwise the step is the log of the major unit and the top is raised
	/// by one step.
	/// </summary>
	private static void ComputeCellBounds(ref double A_0, ref double A_1, ref double A_2, ref double A_3, ref double A_4, ref int A_5, ValueAxis A_6, bool A_7)
	{
		A_4 = 1.0;
		double num;
		double num2;
		if (A_6.IsMajorUnitAuto())
		{
			num = FloorNegative(A_2);
			num2 = FloorPositive(A_3);
		}
		else
		{
			A_4 = ChartRenderer.Log10Value(A_6.GetMajorUnit());
			num = (int)A_2;
			num2 = (int)A_3 + A_4;
		}
		A_1 = num;
		A_0 = num2;
		if (A_6.IsMaxAuto())
		{
			if (A_6.IsMinAuto())
			{
				// If either bound is negative, the rounded bottom is kept; otherwise the bottom
				// becomes exponent 0, that is, axis value 1.
				if (!(num >= 0.0) || !(num2 >= 0.0))
				{
					A_6.SetMinValue(ChartRenderer.PowerOfTen(num));
					A_5 = 2;
					A_1 = num;
				}
				else
				{
					A_6.SetMinValue(ChartRenderer.PowerOfTen(0.0));
					A_5 = 2;
					A_1 = 0.0;
				}
			}
			else
			{
				A_5 = 2;
				A_1 = ChartRenderer.Log10Value(A_6.GetMinValue());
				A_2 = A_1;
			}
		}
		else if (A_6.IsMinAuto())
		{
			// Only a fixed maximum with an auto minimum walks downward from that fixed top.
			A_5 = 1;
			A_0 = ChartRenderer.Log10Value(A_6.GetMaxValue());
			A_3 = A_0;
		}
		else
		{
			A_5 = 2;
			A_1 = ChartRenderer.Log10Value(A_6.GetMinValue());
			A_0 = ChartRenderer.Log10Value(A_6.GetMaxValue());
			A_2 = ChartRenderer.Log10Value(A_6.GetMinValue());
			A_3 = ChartRenderer.Log10Value(A_6.GetMaxValue());
		}
	}

	/// <summary>
	/// Rebuilds A_5 as descending exponents between A_3 and A_4 in steps of A_2. One value past the
	/// far bound is added so that bound is covered, and a fixed limit replaces any value beyond it.
	/// </summary>
	private static void CollectAxisValues(ValueAxis A_0, int A_1, double A_2, double A_3, double A_4, ArrayList A_5, double A_6, double A_7, bool A_8, bool A_9, bool A_10)
	{
		A_5.Clear();
		if (A_1 == 1)
		{
			// Bottom 0.5, top 3 and step 1 give 3, 2, 1, 0; the 0 is kept because it lies less
			// than one step below 0.5.
			double num = A_4;
			while (num >= A_3 || ChartRenderer.SubtractRounded(A_3, num) < A_2)
			{
				if (!A_0.IsMinAuto() && num < A_0.GetLowerLimit())
				{
					A_5.Add(A_0.GetLowerLimit());
				}
				else
				{
					A_5.Add(num);
				}
				num -= A_2;
			}
			return;
		}
		if (A_1 == 2)
		{
			// Bottom 0, top 2.5 and step 1 collect 0, 1, 2, 3, since 3 is below 3.5, and the list
			// is then reversed.
			double num2 = A_3;
			while (num2 <= A_4 || num2 < A_4 + A_2)
			{
				if (!A_0.IsMaxAuto() && num2 > A_0.GetUpperLimit())
				{
					A_5.Add(A_0.GetUpperLimit());
				}
				else
				{
					A_5.Add(num2);
				}
				num2 += A_2;
			}
			A_5.Reverse();
			return;
		}
		// Any other mode starts at zero: it collects values upward and reverses them, then appends
		// negative values going down, so the list stays descending.
		double num3 = 0.0;
		while (num3 <= A_4 || ChartRenderer.SubtractRounded(num3, A_4) < A_2)
		{
			if (!A_0.IsMaxAuto() && num3 > A_0.GetUpperLimit())
			{
				A_5.Add(A_0.GetUpperLimit());
			}
			else
			{
				A_5.Add(num3);
			}
			num3 += A_2;
		}
		A_5.Reverse();
		num3 = 0.0 - A_2;
		while (num3 >= A_3 || ChartRenderer.SubtractRounded(A_3, num3) < A_2)
		{
			if (!A_0.IsMinAuto() && num3 < A_0.GetLowerLimit())
			{
				A_5.Add(A_0.GetLowerLimit());
			}
			else
			{
				A_5.Add(num3);
			}
			num3 -= A_2;
		}
	}

	/// <summary>
	/// Rounds away from zero: 2.3 gives 3 and -2.3 gives -3.
	/// </summary>
	private static int CeilingToInt(double A_0)
	{
		if (A_0 >= 0.0)
		{
			return (int)Math.Ceiling(A_0);
		}
		return -(int)Math.Ceiling(-A_0);
	}

	/// <summary>
	/// Returns 0 for Horizontal2, so the widening loop in LayoutCells never runs for that axis
	/// kind.
	/// </summary>
	private static int ComputeTotalExtent(RenderContext2 A_0, ValueAxis A_1, bool A_2, ChartInfo A_3, Rectangle A_4)
	{
		int num = 15;
		if (A_1.GetAxisKind() == AxisKind.Horizontal2)
		{
			return 0;
		}
		CellFormat5 cellFormat = A_1.GetTextFormat();
		ChartElement2 element = A_3.GetDataSeries().GetAt(0);
		string text = element != null ? element.GetAxisInfoExplicit() : "";
		bool flag = element != null && element.GetLocked();
		bool num2 = false;
		// The workbook number format is used only when the text format is custom and a first
		// series exists; otherwise ValueFormatter formats the value.
		if (cellFormat.HasCustomFormat() && element != null)
		{
			num2 = true;
		}
		int num3 = 0;
		for (int num4 = 0; num4 < A_1.TickValues.Count; num4++)
		{
			double num5 = ChartRenderer.PowerOfTen((double)A_1.TickValues[num4]);
			if (A_3.IsPercentStacked())
			{
				num5 /= 100.0;
				text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetText("", num);
			}
			string str;
			if (num2)
			{
				str = NumberFormatter3.Format(A_1.GetChart().GetWorkbook(), num5, text, flag);
			}
			else
			{
				str = ValueFormatter.Format(A_1, num5);
			}
			Size size = new Size(A_4.Width, A_4.Height);
			size = TextMeasurer2.Measure(A_1.GetChart().GetGraphics(), str, cellFormat.GetFont(), cellFormat.GetTextAngle(), size, TextAlignKind.Near, TextAlignKind.Near);
			// Along the axis, the first and last labels count half their size and subtract 1,
			// while inner labels count fully and subtract 2. Three labels 12 high give 5 + 10 + 5
			// = 20.
			if (A_2)
			{
				if (num4 == 0 || num4 == A_1.TickValues.Count - 1)
				{
					num3 += size.Width / 2;
				}
				else
				{
					num3 += size.Width;
				}
			}
			else if (num4 == 0 || num4 == A_1.TickValues.Count - 1)
			{
				num3 += size.Height / 2;
			}
			else
			{
				num3 += size.Height;
			}
			if (num4 == 0 || num4 == A_1.TickValues.Count - 1)
			{
				num3--;
			}
			else
			{
				num3 -= 2;
			}
		}
		return (int)((double)num3 + 0.5);
	}

	/// <summary>
	/// A positive value goes up to the next whole number whenever RoundDown changes it; a negative
	/// value returns the negated RoundDown of its magnitude.
	/// </summary>
	private static double FloorPositive(double A_0)
	{
		bool flag = true;
		if (A_0 < 0.0)
		{
			flag = false;
		}
		A_0 = Math.Abs(A_0);
		if (!flag)
		{
			return -ChartRenderer.RoundDown(A_0);
		}
		double num = ChartRenderer.RoundDown(A_0);
		if (num != A_0)
		{
			num += 1.0;
		}
		return num;
	}

	/// <summary>
	/// This mirrors FloorPositive: a positive value returns RoundDown, while a negative magnitude
	/// goes up by one when RoundDown changes it, and the result is then negated.
	/// </summary>
	private static double FloorNegative(double A_0)
	{
		bool flag = true;
		if (A_0 < 0.0)
		{
			flag = false;
		}
		A_0 = Math.Abs(A_0);
		if (flag)
		{
			return ChartRenderer.RoundDown(A_0);
		}
		double num = ChartRenderer.RoundDown(A_0);
		if (num != A_0)
		{
			num += 1.0;
		}
		return -num;
	}

	/// <summary>
	/// Returns false as soon as any token is a list, row or array separator. Otherwise it returns
	/// true if some token reports IsSeparator, and false for an empty token list.
	/// </summary>
	private static bool ValidateSeparators(SeriesSource A_0)
	{
		for (int i = 0; i < A_0.GetTokens().Count; i++)
		{
			CellReference2 reference = A_0.GetTokens().GetToken(i);
			if (reference.GetKind() == TokenKind.ListSeparator || reference.GetKind() == TokenKind.RowSeparator || reference.GetKind() == TokenKind.ArraySeparator)
			{
				return false;
			}
		}
		int num = 0;
		while (num < A_0.GetTokens().Count)
		{
			CellReference2 od = A_0.GetTokens().GetToken(num);
			if (od.IsSeparator())
			{
				return true;
			}
			num++;
		}
		return false;
	}
}
