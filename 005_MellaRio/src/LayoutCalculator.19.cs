/*
 * Chooses tick units and label rotation for a date axis so that its labels fit inside the given
 * bounds. It measures one formatted label and turns that into a per-label extent along the axis.
 * It then counts the labels between Minimum and Maximum and, for auto units, works out how many
 * labels fit. That fit becomes a step, which is mapped onto days, weeks, months or years. The
 * results are written back through the axis SetActual* calls and LabelFormat.Rotation, so anything
 * that runs after this must read the actual values, not the user-set ones.
 */
using System;
using System.Drawing;

internal partial class LayoutCalculator
{
	/// <summary>
	/// Returns as soon as the labels fit. Otherwise it rotates the labels (0, then 45, then 90
	/// degrees) when auto rotation is on and keepLayout is false, then picks coarser units.
	/// </summary>
	private static void ApplyScaleLayout(RenderContext3 renderContext, AxisScale axis, Rectangle bounds, TokenKind3 tokenKind, bool isVertical, bool keepLayout)
	{
		ChartData2 chartData = axis.GetChartData();
		float spacing = 0f;
		// Only the label for Minimum is measured. Its size is used for every label on the axis.
		string text = LabelLayout.FormatCellValue(axis, (object)axis.Minimum);
		SizeF available = new SizeF((float)bounds.Width, (float)bounds.Height);
		bool autoRotation = axis.GetLabelFormat().IsAutoRotation;
		// textSize is measured once, at the rotation in effect now. Later rotation changes
		// recompute labelSize from textSize.Height instead of measuring again.
		Size textSize = TextMeasurer.MeasureText(chartData.Font, text, 0, axis.GetLabelFormat().Rotation, available, TextAlignment.Center, TextAlignment.Center);
		float length;
		float labelSize;
		if (isVertical)
		{
			length = bounds.Height;
			labelSize = textSize.Height;
		}
		else
		{
			length = bounds.Width;
			// Horizontal extent depends on angle: width at 0 degrees, height at ±90, otherwise
			// height divided by sin(angle). Example: a label 14 high at 45 degrees takes 14 /
			// 0.7071 ≈ 19.8.
			if (autoRotation || axis.GetLabelFormat().ActualRotation == 0)
			{
				labelSize = textSize.Width;
			}
			else if (axis.GetLabelFormat().ActualRotation == 90 || axis.GetLabelFormat().ActualRotation == -90)
			{
				labelSize = textSize.Height;
			}
			else
			{
				labelSize = (float)(textSize.Height / Math.Sin(Math.Abs(axis.GetLabelFormat().ActualRotation) * Math.PI / 180d));
			}
		}
		int minimum = (int)axis.Minimum;
		int maximum = (int)axis.Maximum;
		Affine2D baseUnit = axis.BaseUnit;
		int count;
		// With an end label the count includes both endpoints, hence the +1. Without one, a zero
		// count is raised to 1 so that at least one label is laid out.
		if (axis.HasEndLabel || chartData.HasEndLabel)
		{
			count = LabelLayout.GetDateDifference(baseUnit, minimum, maximum, axis.GetChartData().Uses1904DateSystem) + 1;
		}
		else
		{
			count = LabelLayout.GetDateDifference(baseUnit, minimum, maximum, axis.GetChartData().Uses1904DateSystem);
			if (count == 0)
			{
				count = 1;
			}
		}
		if (axis.IsAutoMajorUnit && axis.IsAutoBaseUnit)
		{
			while (true)
			{
				// spacing is 0 here, so the test is count × labelSize < length. Example: 10 labels
				// of 30 in 400 gives 300 < 400, which fits with one base unit per tick.
				if (count * (labelSize + spacing) < length)
				{
					axis.SetActualMajorUnit(1d);
					axis.SetActualMinorUnit(1d);
					axis.SetActualMajorUnitScale(axis.BaseUnit);
					axis.SetActualMinorUnitScale(axis.BaseUnit);
					return;
				}
				// Only an unrotated label with auto rotation and no keepLayout is retried at 45
				// degrees. On the next pass the nonzero rotation ends the loop.
				if (!autoRotation || keepLayout || axis.GetLabelFormat().ActualRotation != 0)
				{
					break;
				}
				axis.GetLabelFormat().Rotation = 45;
				labelSize = (float)(textSize.Height / Math.Sin(Math.Abs(axis.GetLabelFormat().ActualRotation) * Math.PI / 180d));
			}
			// If 45 degrees still does not fit, rotation goes straight to 90 without testing the
			// fit again.
			if (autoRotation && !keepLayout && axis.GetLabelFormat().ActualRotation == 45)
			{
				axis.GetLabelFormat().Rotation = 90;
				labelSize = textSize.Height;
			}
			// Rotated labels count double when computing how many fit, which leaves a gap between
			// neighbours.
			if (autoRotation && !keepLayout && axis.GetLabelFormat().ActualRotation > 0)
			{
				labelSize *= 2f;
			}
			// fitting is at least 1, and step is count / fitting rounded up. Example: count 31,
			// length 400, labelSize 28 gives fitting 14 and step 3.
			int fitting = (int)(length / (labelSize + spacing));
			if (fitting <= 0)
			{
				fitting = 1;
			}
			int step = count % fitting == 0 ? count / fitting : count / fitting + 1;
			// Day steps snap to a fixed ladder: up to 2 days stays as is, up to 7 becomes a week,
			// up to 14 two weeks, up to 30 one month. Up to 360, months are step / 30 rounded up;
			// above that, years are step / 360 rounded up. The minor unit is half the major unit
			// truncated, but at least 1. Example: step 95 gives 4 months with a minor unit of 2.
			if (axis.BaseUnit == Affine2D.Days)
			{
				if (step <= 2)
				{
					axis.SetActualMajorUnit(step);
					axis.SetActualMinorUnit(1d);
					axis.SetActualMajorUnitScale(axis.BaseUnit);
					axis.SetActualMinorUnitScale(axis.BaseUnit);
				}
				else if (step <= 7)
				{
					axis.SetActualMajorUnit(7d);
					axis.SetActualMinorUnit(1d);
					axis.SetActualMajorUnitScale(axis.BaseUnit);
					axis.SetActualMinorUnitScale(axis.BaseUnit);
				}
				else if (step <= 14)
				{
					axis.SetActualMajorUnit(14d);
					axis.SetActualMinorUnit(7d);
					axis.SetActualMajorUnitScale(axis.BaseUnit);
					axis.SetActualMinorUnitScale(axis.BaseUnit);
				}
				else if (step <= 30)
				{
					axis.SetActualMajorUnit(1d);
					axis.SetActualMinorUnit(1d);
					axis.SetActualMajorUnitScale(Affine2D.Months);
					axis.SetActualMinorUnitScale(Affine2D.Months);
				}
				else if (step <= 360)
				{
					axis.SetActualMajorUnit(step % 30 == 0 ? step / 30 : step / 30 + 1);
					axis.SetActualMinorUnit((int)(axis.ActualMajorUnit / 2d) == 0 ? 1 : (int)(axis.ActualMajorUnit / 2d));
					axis.SetActualMajorUnitScale(Affine2D.Months);
					axis.SetActualMinorUnitScale(Affine2D.Months);
				}
				else
				{
					axis.SetActualMajorUnit(step % 360 == 0 ? step / 360 : step / 360 + 1);
					axis.SetActualMinorUnit((int)(axis.ActualMajorUnit / 2d) == 0 ? 1 : (int)(axis.ActualMajorUnit / 2d));
					axis.SetActualMajorUnitScale(Affine2D.Years);
					axis.SetActualMinorUnitScale(Affine2D.Years);
				}
			}
			else if (axis.BaseUnit == Affine2D.Months)
			{
				// Month steps of 12 or more become years, rounded up. Example: step 30 gives 3
				// years.
				if (step >= 12)
				{
					axis.SetActualMajorUnit(step % 12 == 0 ? step / 12 : step / 12 + 1);
					axis.SetActualMinorUnit((int)(axis.ActualMajorUnit / 2d) == 0 ? 1 : (int)(axis.ActualMajorUnit / 2d));
					axis.SetActualMajorUnitScale(Affine2D.Years);
					axis.SetActualMinorUnitScale(Affine2D.Years);
				}
				else
				{
					axis.SetActualMajorUnit(step);
					axis.SetActualMinorUnit((int)(axis.ActualMajorUnit / 2d) == 0 ? 1 : (int)(axis.ActualMajorUnit / 2d));
					axis.SetActualMajorUnitScale(Affine2D.Months);
					axis.SetActualMinorUnitScale(Affine2D.Months);
				}
			}
			else
			{
				// Any other base unit uses step directly, in years.
				axis.SetActualMajorUnit(step);
				axis.SetActualMinorUnit((int)(axis.ActualMajorUnit / 2d) == 0 ? 1 : (int)(axis.ActualMajorUnit / 2d));
				axis.SetActualMajorUnitScale(Affine2D.Years);
				axis.SetActualMinorUnitScale(Affine2D.Years);
			}
		}
		else if (axis.IsAutoMajorUnit && !axis.IsAutoBaseUnit)
		{
			// With the base unit fixed, labels are counted in the user's MajorUnitScale per
			// MajorUnit, rounded up. Example: 10 completed months with MajorUnit 3 gives 4 labels,
			// or 5 with an end label.
			int unitCount = MathUtil2.CeilToInt((float)(LabelLayout.GetCompletedDateDifference(axis.MajorUnitScale, minimum, maximum, axis.GetChartData().Uses1904DateSystem) / axis.MajorUnit));
			if (axis.HasEndLabel || chartData.HasEndLabel)
			{
				count = unitCount + 1;
			}
			else
			{
				count = unitCount;
				if (count == 0)
				{
					count = 1;
				}
			}
			while (true)
			{
				if (count * (labelSize + spacing) < length)
				{
					// When the labels fit, the user's major unit is kept and the minor unit is
					// left as it is.
					axis.SetActualMajorUnitScale(axis.MajorUnitScale);
					axis.SetActualMajorUnit(axis.MajorUnit);
					return;
				}
				if (!autoRotation || keepLayout || axis.GetLabelFormat().ActualRotation != 0)
				{
					break;
				}
				axis.GetLabelFormat().Rotation = 45;
				labelSize = (float)(textSize.Height / Math.Sin(Math.Abs(axis.GetLabelFormat().ActualRotation) * Math.PI / 180d));
			}
			if (autoRotation && !keepLayout && axis.GetLabelFormat().ActualRotation == 45)
			{
				axis.GetLabelFormat().Rotation = 90;
				labelSize = textSize.Height;
			}
			if (autoRotation && !keepLayout && axis.GetLabelFormat().ActualRotation > 0)
			{
				labelSize *= 2f;
			}
			int fitting = (int)(length / (labelSize + spacing));
			if (fitting <= 0)
			{
				fitting = 1;
			}
			int step = count % fitting == 0 ? count / fitting : count / fitting + 1;
			// This uses the same day ladder as the auto case, but the user's settings act as a
			// floor. A MajorUnitScale coarser than BaseUnit, by Affine2D ordering, is kept
			// outright. When the scales match, a smaller computed unit is raised to MajorUnit.
			if (axis.BaseUnit == Affine2D.Days)
			{
				if (step <= 2)
				{
					if (axis.MajorUnitScale <= axis.BaseUnit)
					{
						axis.SetActualMajorUnitScale(axis.BaseUnit);
						axis.SetActualMajorUnit(step);
						if (axis.ActualMajorUnit < axis.MajorUnit)
						{
							axis.SetActualMajorUnit(axis.MajorUnit);
						}
					}
					else
					{
						axis.SetActualMajorUnitScale(axis.MajorUnitScale);
						axis.SetActualMajorUnit(axis.MajorUnit);
					}
				}
				else if (step <= 7)
				{
					if (axis.MajorUnitScale <= axis.BaseUnit)
					{
						axis.SetActualMajorUnitScale(axis.BaseUnit);
						axis.SetActualMajorUnit(7d);
						if (axis.ActualMajorUnit < axis.MajorUnit)
						{
							axis.SetActualMajorUnit(axis.MajorUnit);
						}
					}
					else
					{
						axis.SetActualMajorUnitScale(axis.MajorUnitScale);
						axis.SetActualMajorUnit(axis.MajorUnit);
					}
				}
				else if (step <= 14)
				{
					if (axis.MajorUnitScale <= axis.BaseUnit)
					{
						axis.SetActualMajorUnitScale(axis.BaseUnit);
						axis.SetActualMajorUnit(14d);
						if (axis.ActualMajorUnit < axis.MajorUnit)
						{
							axis.SetActualMajorUnit(axis.MajorUnit);
						}
					}
					else
					{
						axis.SetActualMajorUnitScale(axis.MajorUnitScale);
						axis.SetActualMajorUnit(axis.MajorUnit);
					}
				}
				else if (step <= 30)
				{
					// For month-sized steps, only a Years scale overrides the month choice.
					// MajorUnit is compared only when its scale is Months.
					if (axis.MajorUnitScale != Affine2D.Years)
					{
						axis.SetActualMajorUnitScale(Affine2D.Months);
						axis.SetActualMajorUnit(1d);
						if (axis.ActualMajorUnit < axis.MajorUnit && axis.MajorUnitScale == Affine2D.Months)
						{
							axis.SetActualMajorUnit(axis.MajorUnit);
						}
					}
					else
					{
						axis.SetActualMajorUnitScale(axis.MajorUnitScale);
						axis.SetActualMajorUnit(axis.MajorUnit);
					}
				}
				else if (step <= 360)
				{
					if (axis.MajorUnitScale != Affine2D.Years)
					{
						axis.SetActualMajorUnitScale(Affine2D.Months);
						axis.SetActualMajorUnit(step % 30 == 0 ? step / 30 : step / 30 + 1);
						if (axis.ActualMajorUnit < axis.MajorUnit && axis.MajorUnitScale == Affine2D.Months)
						{
							axis.SetActualMajorUnit(axis.MajorUnit);
						}
					}
					else
					{
						axis.SetActualMajorUnitScale(axis.MajorUnitScale);
						axis.SetActualMajorUnit(axis.MajorUnit);
					}
				}
				else
				{
					// Above 360 days the scale is always years, and MajorUnit is used as a floor
					// only when its scale is Years.
					axis.SetActualMajorUnit(step % 360 == 0 ? step / 360 : step / 360 + 1);
					axis.SetActualMajorUnitScale(Affine2D.Years);
					if (axis.ActualMajorUnit < axis.MajorUnit && axis.MajorUnitScale == Affine2D.Years)
					{
						axis.SetActualMajorUnit(axis.MajorUnit);
					}
				}
			}
			else if (axis.BaseUnit == Affine2D.Months)
			{
				// step becomes years, rounded up. When the user scale is not Months, MajorUnit is
				// taken as years and is the floor. Example: step 30 gives 3, but a user value of 5
				// wins.
				if (step >= 12)
				{
					step = step % 12 == 0 ? step / 12 : step / 12 + 1;
					if (axis.MajorUnitScale == Affine2D.Months)
					{
						axis.SetActualMajorUnit(step);
						axis.SetActualMajorUnitScale(Affine2D.Years);
					}
					else if (axis.MajorUnit <= step)
					{
						axis.SetActualMajorUnit(step);
						axis.SetActualMajorUnitScale(Affine2D.Years);
					}
					else
					{
						axis.SetActualMajorUnit(axis.MajorUnit);
						axis.SetActualMajorUnitScale(Affine2D.Years);
					}
				}
				else if (axis.MajorUnitScale != Affine2D.Months)
				{
					// Below 12 months with a non-month user scale, the user unit is applied in
					// years.
					axis.SetActualMajorUnit(axis.MajorUnit);
					axis.SetActualMajorUnitScale(Affine2D.Years);
				}
				else if (axis.MajorUnit <= step)
				{
					axis.SetActualMajorUnit(step);
					axis.SetActualMajorUnitScale(Affine2D.Months);
				}
				else
				{
					axis.SetActualMajorUnit(axis.MajorUnit);
					axis.SetActualMajorUnitScale(Affine2D.Months);
				}
			}
			else
			{
				// With a year base, the larger of step and MajorUnit is used, always in years.
				if (axis.MajorUnit <= step)
				{
					axis.SetActualMajorUnit(step);
				}
				else
				{
					axis.SetActualMajorUnit(axis.MajorUnit);
				}
				axis.SetActualMajorUnitScale(Affine2D.Years);
			}
		}
		else
		{
			// The major unit is fixed here. When the base unit is auto, the minor unit is derived
			// from the ActualMajorUnit and ActualMajorUnitScale already on the axis.
			if (!axis.IsAutoMajorUnit && axis.IsAutoBaseUnit)
			{
				axis.SetActualMinorUnit((int)(axis.ActualMajorUnit / 2d) == 0 ? 1 : (int)(axis.ActualMajorUnit / 2d));
				axis.SetActualMinorUnitScale(axis.ActualMajorUnitScale);
			}
			// Without auto rotation, or with keepLayout, nothing more changes.
			if (!autoRotation || keepLayout)
			{
				return;
			}
			// Labels are counted in the actual major unit, because that is what gets drawn.
			int unitCount = MathUtil2.CeilToInt((float)(LabelLayout.GetCompletedDateDifference(axis.ActualMajorUnitScale, minimum, maximum, axis.GetChartData().Uses1904DateSystem) / axis.ActualMajorUnit));
			if (axis.HasEndLabel || chartData.HasEndLabel)
			{
				count = unitCount + 1;
			}
			else
			{
				count = unitCount;
				if (count == 0)
				{
					count = 1;
				}
			}
			// Only rotation changes here, and a count that exactly fills length counts as fitting.
			// 0 degrees is retried at 45. 45 moves to 90 and returns. Any other angle returns
			// unchanged.
			while (count * (labelSize + spacing) > length)
			{
				if (axis.GetLabelFormat().ActualRotation != 0)
				{
					if (axis.GetLabelFormat().ActualRotation == 45)
					{
						axis.GetLabelFormat().Rotation = 90;
					}
					return;
				}
				axis.GetLabelFormat().Rotation = 45;
				labelSize = (float)(textSize.Height / Math.Sin(Math.Abs(axis.GetLabelFormat().ActualRotation) * Math.PI / 180d));
			}
		}
	}
}
