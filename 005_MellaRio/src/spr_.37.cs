/*
 * Builds the list of axis tick values for the sprᤵ layout and writes its end values back to that
 * layout. ResolveBounds picks a step, a start and end value and a fill mode. CollectSeriesValues
 * then clears and refills the shared values list. MeasureExtent adds up the label sizes of
 * layout.trq. While those labels exceed the available length, BuildLayout raises the step by one
 * and repeats the fill and the measurement.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct sprᵣ
{
	internal static void BuildLayout(RenderContext2 context, sprᤵ layout, Double dblMaxValue, Double dblMinValue, ArrayList values, TokenKind kind, Rectangle bounds, Boolean blnHorizontal, ChartData chartData)
	{
		// MaxValue and MinValue keep the caller's range, because ResolveBounds may overwrite
		// dblMinValue and dblMaxValue by reference; CollectSeriesValues receives these copies.
		Double MaxValue = dblMaxValue;
		Double MinValue = dblMinValue;
		layout.tsh();

		// A 0..0 range would give no ticks, so it becomes 0..10: 10 goes to layout.ᜁ and 1 to
		// layout.ᜀ, and MaxValue is set again because it was copied before this check.
		if (dblMaxValue == dblMinValue && dblMaxValue == 0)
		{
			layout.ᜁ(10);
			dblMaxValue = 10;
			MaxValue = 10.0;
			layout.ᜀ(1);
		}

		Boolean blnType = layout.__n844e20388dd97f9e974f1348();
		Boolean blnIsString = layout.__n31947bfb9e0da96472aaac41();
		Double dblUnit = 0;
		Int32 iMajorUnitWidth = 1;
		Boolean blnIs3DChart = chartData.oyv();

		if (blnIs3DChart)
		{
			if (dblMaxValue == 100 && layout.__n844e20388dd97f9e974f1348())
			{
				layout.ᜁ(100);
			}

			if (dblMinValue >= 1 && layout.__n31947bfb9e0da96472aaac41())
			{
				layout.ᜀ(1);
			}
		}

		// Calculate the unit and the width and height of MajorUnit
		Double dblMax = 0;
		Double dblMin = 0;
		// Sets dblUnit, iMajorUnitWidth (1 descends from the maximum, 2 ascends from the minimum),
		// dblMin and dblMax, and may replace dblMinValue and dblMaxValue.
		ResolveBounds(ref dblMax, ref dblMin, ref dblMinValue, ref dblMaxValue, ref dblUnit, ref iMajorUnitWidth, layout, blnHorizontal);

		CollectSeriesValues(layout, iMajorUnitWidth, dblUnit, dblMin, dblMax,
			values, MaxValue, MinValue, blnType, blnIsString, blnIs3DChart);

		Int32 iExtent = MeasureExtent(context, layout, blnHorizontal, chartData, bounds);
		Int32 iAvailable = 0;

		// When layout.tsh().ᜮ() is true, the space comes from rbw() on that object; otherwise it
		// is the bounds width for a horizontal axis or the height for a vertical one.
		if (layout.tsh().ᜮ())
		{
			if (blnHorizontal)
			{
				iAvailable = (Int32)layout.tsh().rbw().ᜀ();
			}
			else
			{
				iAvailable = (Int32)layout.tsh().rbw().ᜌ();
			}
		}
		else if (blnHorizontal)
		{
			iAvailable = bounds.Width;
		}
		else
		{
			iAvailable = bounds.Height;
		}

		// Widen the unit until the labels fit into the available space
		while (layout.__n956e6de7a9f35b6174829277() && values.Count > 3 && iExtent > iAvailable && iAvailable != 0)
		{
			dblUnit++;
			CollectSeriesValues(layout, iMajorUnitWidth, dblUnit, dblMin, dblMax,
				values, MaxValue, MinValue, blnType, blnIsString, blnIs3DChart);
			iExtent = MeasureExtent(context, layout, blnHorizontal, chartData, bounds);
		}

		if (values.Count >= 2)
		{
			// Every fill mode leaves the list in descending order, so values[0] is the top tick
			// and the last entry is the bottom tick.
			layout.ᜁ(layout.ᜂ((Double) values[0]));
			layout.ᜀ(layout.ᜂ((Double) values[values.Count - 1]));

			if (layout.__n956e6de7a9f35b6174829277())
			{
				layout.ᜆ(layout.ᜂ(dblUnit));
			}

			if (layout.__n7e6de8310002e8a3b1672ab1())
			{
				layout.ᜈ(layout.ᜈ());
			}
		}
	}

	private static void ResolveBounds(ref Double dblMax, ref Double dblMin,
		ref Double dblMinValue, ref Double dblMaxValue, ref Double dblUnit, ref Int32 iMajorUnitWidth,
		sprᤵ layout, Boolean blnHorizontal)
	{
		Double min;
		Double max;

		// The step starts at 1 and stays 1 when __n956e6de7a9f35b6174829277 is true; otherwise the
		// layout supplies it. Example: range 2.7..8.4 with step 2 gives min 2 and max (Int32)8.4 +
		// 2 = 10.
		dblUnit = 1;
		if (layout.__n956e6de7a9f35b6174829277())
		{
			min = ToDecimalMagnitudeSigned(dblMinValue);
			max = ToDecimalMagnitude(dblMaxValue);
		}
		else
		{
			dblUnit = layout.ᜅ(layout.ᜈ());
			min = (Int32)dblMinValue;
			max = (Int32)dblMaxValue + dblUnit;
		}

		dblMin = min;
		dblMax = max;

		// Each of the four branches sets iMajorUnitWidth to 1 or 2. Only the branch where
		// __n31947bfb9e0da96472aaac41 alone is true descends from the maximum; the others ascend
		// from dblMin.
		if (layout.__n844e20388dd97f9e974f1348() && layout.__n31947bfb9e0da96472aaac41())
		{
			// If both bounds are not negative the axis starts at 0
			if (min >= 0 && max >= 0)
			{
				layout.ᜀ(layout.ᜂ(0));
				iMajorUnitWidth = 2;
				dblMin = 0;
				return;
			}

			layout.ᜀ(layout.ᜂ(min));
			iMajorUnitWidth = 2;
			dblMin = min;
			return;
		}

		if (!layout.__n844e20388dd97f9e974f1348() && layout.__n31947bfb9e0da96472aaac41())
		{
			iMajorUnitWidth = 1;
			dblMax = layout.ᜅ(layout.__n353581f5e56762bc03effb33());
			dblMaxValue = dblMax;
			return;
		}

		if (layout.__n844e20388dd97f9e974f1348() && !layout.__n31947bfb9e0da96472aaac41())
		{
			iMajorUnitWidth = 2;
			dblMin = layout.ᜅ(layout.__n9ba8e90e2376b82eff7294a5());
			dblMinValue = dblMin;
			return;
		}

		iMajorUnitWidth = 2;
		dblMin = layout.ᜅ(layout.__n9ba8e90e2376b82eff7294a5());
		dblMax = layout.ᜅ(layout.__n353581f5e56762bc03effb33());
		dblMinValue = layout.ᜅ(layout.__n9ba8e90e2376b82eff7294a5());
		dblMaxValue = layout.ᜅ(layout.__n353581f5e56762bc03effb33());
	}

	/// <summary>
	/// Calculate the List for MajorUnit
	/// </summary>
	private static void CollectSeriesValues(sprᤵ layout, Int32 iMajorUnitWidth,
		Double dblUnit, Double dblMin, Double dblMax, ArrayList values,
		Double dblMaxValue, Double dblMinValue, Boolean blnType,
		Boolean blnIsString, Boolean blnIs3DChart)
	{
		Double dblValue;
		values.Clear();

		switch (iMajorUnitWidth)
		{
			case 1:
				// Descending from the maximum
				dblValue = dblMax;
				// Counts down by dblUnit from dblMax. When __n31947bfb9e0da96472aaac41 is false,
				// any value below layout.ᜠ() is stored as layout.ᜠ() itself.
				while (dblValue >= dblMin || MathHelper.ᜁ(dblMin, dblValue) < dblUnit)
				{
					if (!layout.__n31947bfb9e0da96472aaac41() && dblValue < layout.ᜠ())
					{
						values.Add(layout.ᜠ());
					}
					else
					{
						values.Add(dblValue);
					}
					dblValue -= dblUnit;
				}
				return;

			case 2:
				// Ascending from the minimum
				dblValue = dblMin;
				// Example: dblMin 0, dblMax 5, unit 1 adds 0 to 5 and stops at 6, because 6 < 6
				// fails; the reverse then gives 5,4,3,2,1,0.
				while (dblValue <= dblMax || dblValue < dblMax + dblUnit)
				{
					if (!layout.__n844e20388dd97f9e974f1348() && dblValue > layout.tsj())
					{
						values.Add(layout.tsj());
					}
					else
					{
						values.Add(dblValue);
					}
					dblValue += dblUnit;
				}
				values.Reverse();
				return;

			default:
				// Both sides of zero
				dblValue = 0;
				while (dblValue <= dblMax || MathHelper.ᜁ(dblValue, dblMax) < dblUnit)
				{
					if (!layout.__n844e20388dd97f9e974f1348() && dblValue > layout.tsj())
					{
						values.Add(layout.tsj());
					}
					else
					{
						values.Add(dblValue);
					}
					dblValue += dblUnit;
				}

				values.Reverse();
				// The negative side starts one step below zero, so zero is not added a second
				// time.
				dblValue = 0 - dblUnit;

				while (dblValue >= dblMin || MathHelper.ᜁ(dblMin, dblValue) < dblUnit)
				{
					if (!layout.__n31947bfb9e0da96472aaac41() && dblValue < layout.ᜠ())
					{
						values.Add(layout.ᜠ());
					}
					else
					{
						values.Add(dblValue);
					}
					dblValue -= dblUnit;
				}
				return;
		}
	}

	private static Int32 CeilingToInt(Double A_0)
	{
		// Rounds away from zero: 2.1 becomes 3 and -2.1 becomes -3.
		if (A_0 >= 0)
		{
			return (Int32)System.Math.Ceiling(A_0);
		}
		else
		{
			return -(Int32)System.Math.Ceiling(-A_0);
		}
	}

	/// <summary>
	/// Calculate the total extent of the axis labels
	/// </summary>
	private static Int32 MeasureExtent(RenderContext2 context, sprᤵ layout,
		Boolean blnHorizontal, ChartData chartData, Rectangle bounds)
	{
		Int32 formatKey = 10;

		// Axes of kind AxisKind.Horizontal2 report no extent, so the widening loop in BuildLayout
		// never runs for them.
		if (layout.__n6235e2d6b703075f237d6e78() == AxisKind.Horizontal2)
			return 0;

		DataSeriesSource chart = layout.tsh();
		sprⱸ axis = layout.ᜆ();
		DataPoint series = chartData.ᜏ().ᜁ(0);

		// The first entry of chartData.ᜏ() supplies the number format and percent flag; when it is
		// null the format is empty and the flag is false.
		String strNumberFormat = series != null ? series.ᜆ() : "";
		Boolean blnIsPercent = series != null && series.__n01485efd6a05ab365aec7ee8();
		Boolean blnLinkedFormat = false;

		if (axis.ᜆ() && series != null)
		{
			blnLinkedFormat = true;
		}

		Int32 iMaxWidth = 0;
		String strLabel = "";
		Double dblLabelValue = 0;

		for (Int32 i = 0; i < layout.trq.Count; i++)
		{
			dblLabelValue = layout.ᜂ((Double) layout.trq[i]);

			// When chartData.oyv() is true, each label value is divided by 100 and the format
			// string is replaced.
			if (chartData.oyv())
			{
				dblLabelValue = dblLabelValue / 100.0;
				strNumberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", formatKey);
			}

			strLabel = "";
			if (blnLinkedFormat)
			{
				strLabel = NumberFormatter.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), dblLabelValue, strNumberFormat, blnIsPercent);
			}
			else
			{
				strLabel = FormatHelper.ᜀ(layout, dblLabelValue);
			}

			Size size = new Size(bounds.Width, bounds.Height);
			Size labelSize = TextMeasurer.ᜀ(layout.tsh().ᝅ(), strLabel, axis.ᜈ(), axis.ᜉ(), size,
								sprἄ.ᜁ, sprἄ.ᜁ);

			// The first and last labels count only half their size, since they extend past the
			// axis ends. Example: three horizontal labels each 20 wide give (10-1) + (20-2) +
			// (10-1) = 36.
			Boolean blnIsEdge = i == 0 || i == layout.trq.Count - 1;

			if (blnHorizontal)
			{
				if (blnIsEdge)
				{
					iMaxWidth += labelSize.Width / 2;
				}
				else
				{
					iMaxWidth += labelSize.Width;
				}
			}
			else
			{
				if (blnIsEdge)
				{
					iMaxWidth += labelSize.Height / 2;
				}
				else
				{
					iMaxWidth += labelSize.Height;
				}
			}

			if (blnIsEdge)
			{
				iMaxWidth--;
			}
			else
			{
				iMaxWidth -= 2;
			}
		}

		return (Int32)(iMaxWidth + 0.5);
	}

	private static Double ToDecimalMagnitude(Double A_0)
	{
		Double dblValue = 1;
		Boolean blnIsNegative = false;
		if (A_0 < 0)
		{
			blnIsNegative = true;
			A_0 = Math.Abs(A_0);
		}

		// Negative input returns the negated MathHelper.ᜄ of its absolute value with no
		// adjustment. Non-negative input gains 1 when MathHelper.ᜄ changes the value.
		// ResolveBounds uses this for the maximum.
		if (blnIsNegative)
		{
			Double dblRes = MathHelper.ᜄ(A_0);
			return -dblRes;
		}

		dblValue = MathHelper.ᜄ(A_0);
		if (dblValue != A_0)
		{
			dblValue++;
		}

		return dblValue;
	}

	private static Double ToDecimalMagnitudeSigned(Double A_0)
	{
		Double dblValue = 1;
		Boolean blnIsNegative = false;
		if (A_0 < 0)
		{
			blnIsNegative = true;
			A_0 = Math.Abs(A_0);
		}

		// The mirror of ToDecimalMagnitude, used for the minimum: positive input is left
		// unadjusted, and negative input gains 1 in magnitude before the sign is restored.
		if (!blnIsNegative)
		{
			Double dblRes = MathHelper.ᜄ(A_0);
			return dblRes;
		}

		dblValue = MathHelper.ᜄ(A_0);
		if (dblValue != A_0)
		{
			dblValue++;
		}

		return -dblValue;
	}

	private static Boolean ValidateTokens(DataSeriesSource A_0)
	{
		CellReference2 line;

		// Any clustered, stacked or 100% stacked bar entry makes the result false, whatever the
		// other entries are.
		for (Int32 i = 0; i < A_0.__n9d088a6996e792cf3545a42f().Count; i++)
		{
			line = A_0.__n9d088a6996e792cf3545a42f().ᜀ(i);
			if (line.ᜎ() == TokenKind.BarClustered || line.ᜎ() == TokenKind.BarStacked100 || line.ᜎ() == TokenKind.BarStacked)
			{
				return false;
			}
		}

		// Without bars, the result is true only if some entry's ᜊ() is true; an empty collection
		// gives false.
		for (Int32 j = 0; j < A_0.__n9d088a6996e792cf3545a42f().Count; j++)
		{
			line = A_0.__n9d088a6996e792cf3545a42f().ᜀ(j);
			if (line.ᜊ())
			{
				return true;
			}
		}

		return false;
	}
}
