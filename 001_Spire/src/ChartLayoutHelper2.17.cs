/*
 * Computes a descending list of tick values for a chart value axis and fits it to the plot area.
 * LayoutChart takes the upper (A_2) and lower (A_3) data values and passes them to
 * ComputeAxisBounds, which returns rounded bounds, a step and a fill mode. FillTickValues then
 * rewrites the caller's list from these, and MeasureLabelSpan sums label sizes along the axis.
 * While the labels are longer than the available length, the step grows by one and the list is
 * refilled. Finally the first tick, the last tick and the step are written back to the AxisScale.
 */
using System;
using System.Collections;
using System.Drawing;

using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutHelper2
{
	// Methods
	internal static ArrayList CollectDescendants(ArrayList A_0, bool A_1)
	{
		// Maps each element through ToIntValue in order, so an empty input gives an empty list; an
		// element that is not a ChartElement2 throws InvalidCastException at the cast.
		ArrayList arrayList = new ArrayList();
		int num = 0;
		while (num < A_0.Count)
		{
			int num2 = ToIntValue(((ChartElement2)A_0[num]).__n5feceb66ffc86f38d952786c(), A_1);
			arrayList.Add(num2);
			num++;
		}
		return arrayList;
	}

	internal static void LayoutChart(RenderContext2 A_0, AxisScale A_1, double A_2, double A_3, ArrayList A_4, ChartType_Chart A_5, Rectangle A_6, bool A_7, ChartSeries3 A_8)
	{
		double num = A_2;
		double num2 = A_3;
		A_1.ahxw();
		// When both values are zero the upper value becomes 10 so the axis still has a range; num2
		// keeps the original lower value for FillTickValues.
		if (A_2 == A_3 && A_2 == 0.0)
		{
			A_1.__nef2d127de37b942baad06145(10.0);
			A_2 = 10.0;
			num = 10.0;
			A_1.__nef2d127de37b942baad06145(1.0);
		}
		bool flag = A_1.__n59e19706d51d39f66711c265();
		bool flag2 = A_1.__n670671cd97404156226e5079();
		double num4 = 0.0;
		int num5 = 1;
		bool flag3 = A_8.avle();
		if (flag3)
		{
			if (A_2 == 100.0 && A_1.__n59e19706d51d39f66711c265())
			{
				A_1.__nef2d127de37b942baad06145(100.0);
			}
			if (A_3 >= 1.0 && A_1.__n670671cd97404156226e5079())
			{
				A_1.__nef2d127de37b942baad06145(1.0);
			}
		}
		double num6 = 0.0;
		double num7 = 0.0;
		// The upper and lower values are passed in swapped order and by ref, so ComputeAxisBounds
		// may replace them with bounds taken from the scale.
		ComputeAxisBounds(ref num7, ref num6, ref A_3, ref A_2, ref num4, ref num5, A_1, A_7);
		FillTickValues(A_1, num5, num4, num6, num7, A_4, num, num2, flag, flag2, flag3);
		int num8 = MeasureLabelSpan(A_0, A_1, A_7, A_8, A_6);
		int num9;
		// The available length comes from the aghk values when aghn holds; otherwise it is the
		// rectangle's width for a horizontal axis (A_7) or its height.
		if (A_1.ahxw().aghn())
		{
			num9 = ((!A_7) ? ((int)A_1.ahxw().aghk().aget()) : ((int)A_1.ahxw().aghk().ager()));
		}
		else
		{
			num9 = ((!A_7) ? A_6.Height : A_6.Width);
		}
		// Each pass thins the ticks: a step of 1 over 0..10 gives 11 ticks, a step of 2 gives 6.
		// The loop also stops once three or fewer ticks remain or the length is zero.
		while (A_1.__n35135aaa6cc23891b40cb3f3() && A_4.Count > 3 && num8 > num9 && num9 != 0)
		{
			num4++;
			FillTickValues(A_1, num5, num4, num6, num7, A_4, num, num2, flag, flag2, flag3);
			num8 = MeasureLabelSpan(A_0, A_1, A_7, A_8, A_6);
		}
		// Every fill mode leaves the list descending, so element 0 is the highest tick and the
		// last element is the lowest.
		if (A_4.Count >= 2)
		{
			A_1.__nef2d127de37b942baad06145(A_1.ahxr((double)A_4[0]));
			A_1.__nef2d127de37b942baad06145(A_1.ahxr((double)A_4[(A_4.Count - 1)]));
			if (A_1.__n35135aaa6cc23891b40cb3f3())
			{
				A_1.__nd4735e3a265e16eee03f5971(A_1.ahxr(num4));
			}
			if (A_1.__n624b60c58c9d8bfb6ff1886c())
			{
				A_1.__n7902699be42c8a8e46fbbb45(A_1.__n8527a891e224136950ff32ca());
			}
		}
	}

	private static void ComputeAxisBounds(ref double A_0, ref double A_1, ref double A_2, ref double A_3, ref double A_4, ref int A_5, AxisScale A_6, bool A_7)
	{
		// The step starts at 1 and is replaced only on the else branch.
		A_4 = 1.0;
		double num;
		double num2;
		if (A_6.__n35135aaa6cc23891b40cb3f3())
		{
			num = GetMagnitude(A_2);
			num2 = NormalizeValue(A_3);
		}
		else
		{
			// Example with step 2, lower 2.7 and upper 8.2: the bounds become 2 and 10, so the
			// upper bound is extended by one step past the truncated value.
			A_4 = A_6.ahxv(A_6.__n8527a891e224136950ff32ca());
			num = (int)A_2;
			num2 = (int)A_3 + A_4;
		}
		A_1 = num;
		A_0 = num2;
		// The two scale flags select one of four cases; each case sets the fill mode to 1 (walk
		// down from the upper bound) or 2 (walk up from the lower bound).
		if (A_6.__n59e19706d51d39f66711c265() && A_6.__n670671cd97404156226e5079())
		{
			// When both rounded bounds are non-negative the lower bound is pinned to 0.
			if (num >= 0.0 && num2 >= 0.0)
			{
				A_6.__nef2d127de37b942baad06145(A_6.ahxr(0.0));
				A_5 = 2;
				A_1 = 0.0;
				return;
			}
			A_6.__nef2d127de37b942baad06145(A_6.ahxr(num));
			A_5 = 2;
			A_1 = num;
			return;
		}
		if (!A_6.__n59e19706d51d39f66711c265() && A_6.__n670671cd97404156226e5079())
		{
			A_5 = 1;
			A_0 = A_6.ahxv(A_6.__nb17ef6d19c7a5b1ee83b907c());
			A_3 = A_0;
			return;
		}
		if (A_6.__n59e19706d51d39f66711c265() && !A_6.__n670671cd97404156226e5079())
		{
			A_5 = 2;
			A_1 = A_6.ahxv(A_6.__nf5ca38f748a1d6eaf726b8a4());
			A_2 = A_1;
			return;
		}
		A_5 = 2;
		A_1 = A_6.ahxv(A_6.__nf5ca38f748a1d6eaf726b8a4());
		A_0 = A_6.ahxv(A_6.__nb17ef6d19c7a5b1ee83b907c());
		A_2 = A_6.ahxv(A_6.__nf5ca38f748a1d6eaf726b8a4());
		A_3 = A_6.ahxv(A_6.__nb17ef6d19c7a5b1ee83b907c());
	}

	private static void FillTickValues(AxisScale A_0, int A_1, double A_2, double A_3, double A_4, ArrayList A_5, double A_6, double A_7, bool A_8, bool A_9, bool A_10)
	{
		// Clearing first makes each refill from LayoutChart's loop replace the previous ticks.
		A_5.Clear();
		if (A_1 == 1)
		{
			double num = A_4;
			// Values are added while they stay at or above the lower bound, or while rci of the
			// lower bound and the value is still below one step.
			while (num >= A_3 || MathHelper.rci(A_3, num) < A_2)
			{
				if (!A_0.__n670671cd97404156226e5079() && num < A_0.ahye())
				{
					A_5.Add(A_0.ahye());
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
			double num2 = A_3;
			// Example with lower 0, upper 10 and step 4: 0, 4, 8 and 12 are added (12 < 14), 16
			// stops the loop, and reversing gives 12, 8, 4, 0.
			while (num2 <= A_4 || num2 < A_4 + A_2)
			{
				if (!A_0.__n59e19706d51d39f66711c265() && num2 > A_0.__n4a44dc15364204a80fe80e90())
				{
					A_5.Add(A_0.__n4a44dc15364204a80fe80e90());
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
		// Mode 0 fills from zero upward, reverses that part, then appends negatives from minus one
		// step downward, so zero is always included.
		double num5 = 0.0;
		while (num5 <= A_4 || MathHelper.rci(num5, A_4) < A_2)
		{
			if (!A_0.__n59e19706d51d39f66711c265() && num5 > A_0.__n4a44dc15364204a80fe80e90())
			{
				A_5.Add(A_0.__n4a44dc15364204a80fe80e90());
			}
			else
			{
				A_5.Add(num5);
			}
			num5 += A_2;
		}
		A_5.Reverse();
		num5 = 0d - A_2;
		while (num5 >= A_3 || MathHelper.rci(A_3, num5) < A_2)
		{
			if (!A_0.__n670671cd97404156226e5079() && num5 < A_0.ahye())
			{
				A_5.Add(A_0.ahye());
			}
			else
			{
				A_5.Add(num5);
			}
			num5 -= A_2;
		}
	}

	private static int CeilingAwayFromZero(double A_0)
	{
		// Rounds away from zero: 2.3 gives 3 and -2.3 gives -3.
		if (A_0 >= 0d)
		{
			return (int)Math.Ceiling(A_0);
		}
		return -(int)Math.Ceiling(-A_0);
	}

	private static int MeasureLabelSpan(RenderContext2 A_0, AxisScale A_1, bool A_2, ChartSeries3 A_3, Rectangle A_4)
	{
		// An axis with Orientation.None takes no space, so the thinning loop never runs for it.
		if (A_1.__n6f4b6612125fb3a0daecd279() == Orientation.None)
		{
			return 0;
		}
		TextStyle2 textStyle = A_1.ahyc();
		DataPoint3 dataPoint = A_3.avko().aeog(0);
		string text = dataPoint != null ? dataPoint.__ne629fa6598d732768f7c726b() : null;
		bool fontBold = dataPoint != null && dataPoint.__nb17ef6d19c7a5b1ee83b907c();
		bool flag = false;
		if (textStyle.__n4e07408562bedb8b60ce05c1() && dataPoint != null)
		{
			flag = true;
		}
		int num5 = 0;
		int num4 = 0;
		while (num4 < A_1.ahxh.Count)
		{
			double num6 = A_1.ahxr((double)A_1.ahxh[num4]);
			// Under avle each value is divided by 100 and the format text is replaced before
			// formatting.
			if (A_3.avle())
			{
				num6 /= 100.0;
				text = Spire.Presentation.Collections.TextLineFormatCollection.b("", 6);
			}
			string text2;
			if (flag)
			{
				text2 = TextFormatter.cud(num6, text, fontBold);
			}
			else
			{
				text2 = AxisLabelLayout.pag(A_1, num6);
			}
			Size size = TextMeasurer2.aemu(A_1.ahxw().__n0b918943df0962bc7a1824c0(), text2, textStyle.__nef2d127de37b942baad06145(), textStyle.__n5feceb66ffc86f38d952786c(), new Size(A_4.Width, A_4.Height), Alignment.Center, Alignment.Center);
			// End labels count half their size, minus 1, and inner labels count their full size,
			// minus 2. Example with three labels 40 wide on a horizontal axis: 19 + 38 + 19 = 76.
			// Integer division drops the odd pixel, so 41 / 2 is 20.
			bool flag2 = num4 == 0 || num4 == A_1.ahxh.Count - 1;
			if (A_2)
			{
				if (flag2)
				{
					num5 += size.Width / 2;
				}
				else
				{
					num5 += size.Width;
				}
			}
			else
			{
				if (flag2)
				{
					num5 += size.Height / 2;
				}
				else
				{
					num5 += size.Height;
				}
			}
			if (flag2)
			{
				num5--;
			}
			else
			{
				num5 -= 2;
			}
			num4++;
		}
		return (int)((double)num5 + 0.5);
	}

	private static double NormalizeValue(double A_0)
	{
		// Positive input: the rcg result is raised by one whenever it differs from the input.
		// Negative input: rcg of the absolute value is negated without that adjustment.
		bool flag = true;
		if (A_0 < 0.0)
		{
			flag = false;
		}
		A_0 = Math.Abs(A_0);
		if (flag)
		{
			double num2 = MathHelper.rcg(A_0);
			if (num2 != A_0)
			{
				num2++;
			}
			return num2;
		}
		double num = MathHelper.rcg(A_0);
		return -num;
	}

	private static double GetMagnitude(double A_0)
	{
		// Mirror of NormalizeValue: the plus-one adjustment applies only to negative input, before
		// the result is negated.
		bool flag = true;
		if (A_0 < 0.0)
		{
			flag = false;
		}
		A_0 = Math.Abs(A_0);
		if (!flag)
		{
			double num = MathHelper.rcg(A_0);
			if (num != A_0)
			{
				num++;
			}
			return -num;
		}
		double num2 = MathHelper.rcg(A_0);
		return num2;
	}

	private static bool IsRadarChart2(ChartModel2 A_0)
	{
		// Any item of a radar type makes the result false at once, whatever the other items are.
		int i = 0;
		while (i < A_0.__nda4ea2a5506f2693eae190d9().Count)
		{
			ChartItem3 chartItem = A_0.__nda4ea2a5506f2693eae190d9().__n5feceb66ffc86f38d952786c(i);
			if (chartItem.__n8527a891e224136950ff32ca() == ChartType_Chart.Radar || chartItem.__n8527a891e224136950ff32ca() == ChartType_Chart.RadarFilled || chartItem.__n8527a891e224136950ff32ca() == ChartType_Chart.RadarWithDataMarkers)
			{
				return false;
			}
			i++;
		}
		int j = 0;
		while (j < A_0.__nda4ea2a5506f2693eae190d9().Count)
		{
			ChartItem3 chartItem = A_0.__nda4ea2a5506f2693eae190d9().__n5feceb66ffc86f38d952786c(j);
			if (chartItem.__n4a44dc15364204a80fe80e90())
			{
				return true;
			}
			j++;
		}
		// Also reached for an empty item list.
		return false;
	}
}
