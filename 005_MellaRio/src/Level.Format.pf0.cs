/*
 * Chooses label spacing and rotation so date-unit labels fit along a chart axis. LayoutLabels
 * measures one sample label and works out how much room it takes along the axis. It counts labels
 * between the scale's minimum and maximum with ChartRenderer.umu or ums. Then, depending on the
 * two auto flags, it steps the label angle from 0 to 45 to 90 and snaps a step to days, months or
 * years. The three helpers write into the same AxisScale, so every result is left on the scale and
 * on its artx() object rather than returned.
 */
using System;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct AxisLayout
{
	/// <summary>
	/// Works only through side effects on scale. When vertical is set, the label's height is
	/// measured against the bounds height. When fixedRotation is set, the label angle is never
	/// changed.
	/// </summary>
	private static void LayoutLabels(RenderContext context, AxisScale scale, Rectangle bounds, TokenKind kind, bool vertical, bool fixedRotation)
	{
		Worksheet3 sheet = scale.arts();
		float labelExtra = 0f;
		string labelText = ChartRenderer.ums(scale, (object)scale.__nb17ef6d19c7a5b1ee83b907c());
		SizeF area = new SizeF(bounds.Width, bounds.Height);
		bool autoRotate = scale.artx().__n7902699be42c8a8e46fbbb45();
		Size labelSize = TextMeasurer2.agss(sheet.__n5feceb66ffc86f38d952786c(), labelText, 0, scale.artx().__n5feceb66ffc86f38d952786c(), area, TextAlignment.Center, TextAlignment.Center);

		// The fit test below compares count times (labelLength plus labelExtra) against available.
		float available;
		float labelLength;
		if (vertical)
		{
			available = bounds.Height;
			labelLength = labelSize.Height;
		}
		else
		{
			available = bounds.Width;
			// A flat label, or one whose angle may still be chosen automatically, spans its width.
			// At ±90 degrees it spans its height, and any other angle uses GetRotatedLength.
			if (autoRotate || scale.artx().__nef2d127de37b942baad06145() == 0)
			{
				labelLength = labelSize.Width;
			}
			else if (scale.artx().__nef2d127de37b942baad06145() == 90 || scale.artx().__nef2d127de37b942baad06145() == -90)
			{
				labelLength = labelSize.Height;
			}
			else
			{
				labelLength = GetRotatedLength(labelSize, scale);
			}
		}

		int minimum = (int)scale.__nb17ef6d19c7a5b1ee83b907c();
		int maximum = (int)scale.__nf5ca38f748a1d6eaf726b8a4();
		ScaleInfo baseUnit = scale.__nd4735e3a265e16eee03f5971();
		int count;
		// When either flag holds, one is added to the count umu returns.
		if (scale.__n5feceb66ffc86f38d952786c() || sheet.__ne29c9c180c6279b0b02abd6a())
		{
			count = ChartRenderer.umu(baseUnit, minimum, maximum, sheet.__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			// When the unit text matches the string from RecordTableEnumerator.b, the base unit is
			// forced to Years and the width of that string pads each label.
			if (scale.__n785f3ec7eb32f30b90cd0fcf().__nd4735e3a265e16eee03f5971() == RecordTableEnumerator.b("", 16))
			{
				baseUnit = ScaleInfo.Years;
				scale.__n6b86b273ff34fce19d6b804e(ScaleInfo.Years);
				count = ChartRenderer.umu(baseUnit, minimum, maximum, sheet.__n7a61b53701befdae0eeeffae());
				Size markerSize = TextMeasurer2.agss(sheet.__n5feceb66ffc86f38d952786c(), RecordTableEnumerator.b("", 16), 0, scale.artx().__n5feceb66ffc86f38d952786c(), area, TextAlignment.Center, TextAlignment.Center);
				labelExtra = markerSize.Width;
				labelExtra /= 2f;
				// This leaves width minus 3; for example a width of 20 becomes 10, then 10 + 7 =
				// 17.
				labelExtra += labelExtra - 3f;
			}
			else
			{
				count = ChartRenderer.umu(baseUnit, minimum, maximum, sheet.__n7a61b53701befdae0eeeffae());
			}
			// The count is at least one, so the fit and step arithmetic below always has a label
			// to place.
			if (count == 0)
			{
				count = 1;
			}
		}

		bool autoMajor = scale.__n35135aaa6cc23891b40cb3f3();
		bool autoMinor = scale.__n624b60c58c9d8bfb6ff1886c();

		if (autoMajor && autoMinor)
		{
			// Tries flat labels first, then 45 degrees once. The loop ends after at most two
			// passes, because after the first rotation the angle is no longer 0.
			while (true)
			{
				// Example: 10 labels of length 30 with no extra take 300, which fits in 400, so
				// the step stays 1.
				if (count * (labelLength + labelExtra) < available)
				{
					scale.artn(1d);
					scale.__ne7f6c011776e8db7cd330b54(1d);
					SetTimeUnits(scale, scale.__nd4735e3a265e16eee03f5971());
					return;
				}
				if (!autoRotate || fixedRotation || scale.artx().__nef2d127de37b942baad06145() != 0)
				{
					break;
				}
				scale.artx().__n5feceb66ffc86f38d952786c(45);
				labelLength = GetRotatedLength(labelSize, scale);
			}
			// Labels that still overflow at 45 degrees are turned upright, so they span only their
			// height.
			if (autoRotate && !fixedRotation && scale.artx().__nef2d127de37b942baad06145() == 45)
			{
				scale.artx().__n5feceb66ffc86f38d952786c(90);
				labelLength = labelSize.Height;
			}
			if (autoRotate && !fixedRotation && scale.artx().__nef2d127de37b942baad06145() > 0
				&& (scale.__n785f3ec7eb32f30b90cd0fcf().__nd4735e3a265e16eee03f5971() != RecordTableEnumerator.b("", 16)
					|| scale.artx().__nef2d127de37b942baad06145() != 90))
			{
				// Rotated labels are given twice their length. Upright labels whose unit matches
				// the special string are the exception.
				labelLength *= 2f;
			}

			// perLabel is how many labels fit, at least one; step is count divided by perLabel,
			// rounded up. Example: count 100, available 400 and length 30 give perLabel 13 and
			// step 8.
			int perLabel = (int)(available / (labelLength + labelExtra));
			if (perLabel == 0)
			{
				perLabel = 1;
			}
			int step = count % perLabel == 0 ? count / perLabel : count / perLabel + 1;

			// Day steps snap to 1–2, 7 or 14 days. Up to 30 they become one month, then whole
			// months by ceiling of step/30, then years by ceiling of step/360; for example, step
			// 45 becomes 2 months.
			if (scale.__nd4735e3a265e16eee03f5971() == ScaleInfo.Days)
			{
				if (step <= 2)
				{
					scale.artn((double)step);
					scale.__ne7f6c011776e8db7cd330b54(1d);
					SetTimeUnits(scale, scale.__nd4735e3a265e16eee03f5971());
					return;
				}
				if (step <= 7)
				{
					scale.artn(7d);
					scale.__ne7f6c011776e8db7cd330b54(1d);
					SetTimeUnits(scale, scale.__nd4735e3a265e16eee03f5971());
					return;
				}
				if (step <= 14)
				{
					scale.artn(14d);
					scale.__ne7f6c011776e8db7cd330b54(7d);
					SetTimeUnits(scale, scale.__nd4735e3a265e16eee03f5971());
					return;
				}
				if (step <= 30)
				{
					scale.artn(1d);
					scale.__ne7f6c011776e8db7cd330b54(1d);
					SetTimeUnits(scale, ScaleInfo.Months);
					return;
				}
				if (step <= 360)
				{
					scale.artn((double)(step % 30 == 0 ? step / 30 : step / 30 + 1));
					SetMinorToHalfMajor(scale);
					SetTimeUnits(scale, ScaleInfo.Months);
					return;
				}
				scale.artn((double)(step % 360 == 0 ? step / 360 : step / 360 + 1));
				SetMinorToHalfMajor(scale);
				SetTimeUnits(scale, ScaleInfo.Years);
				return;
			}
			// Month steps under 12 are kept. Longer ones become years rounded up, so 30 months
			// become 3 years.
			if (scale.__nd4735e3a265e16eee03f5971() == ScaleInfo.Months)
			{
				if (step < 12)
				{
					scale.artn((double)step);
					SetMinorToHalfMajor(scale);
					SetTimeUnits(scale, ScaleInfo.Months);
					return;
				}
				scale.artn((double)(step % 12 == 0 ? step / 12 : step / 12 + 1));
				SetMinorToHalfMajor(scale);
				SetTimeUnits(scale, ScaleInfo.Years);
				return;
			}
			// Any other unit is treated as years with the raw step.
			scale.artn((double)step);
			SetMinorToHalfMajor(scale);
			SetTimeUnits(scale, ScaleInfo.Years);
			return;
		}

		if (autoMajor && !autoMinor)
		{
			// The count is ums over the __n9400f1b21cb527d7fa3d3eab unit divided by
			// __n4ec9599fc203d176a301536c, rounded up to an int.
			int minorCount = DrawingHelper.ToCeilingInt((float)(ChartRenderer.ums(scale.__n9400f1b21cb527d7fa3d3eab(), minimum, maximum, sheet.__n7a61b53701befdae0eeeffae()) / scale.__n4ec9599fc203d176a301536c()));
			if (scale.__n5feceb66ffc86f38d952786c() || sheet.__ne29c9c180c6279b0b02abd6a())
			{
				count = minorCount + 1;
			}
			else
			{
				count = minorCount;
				if (count == 0)
				{
					count = 1;
				}
			}

			// Same flat-then-45-degrees fit loop as the fully automatic case.
			while (true)
			{
				if (count * (labelLength + labelExtra) < available)
				{
					scale.artn(scale.__n9400f1b21cb527d7fa3d3eab());
					scale.artn(scale.__n4ec9599fc203d176a301536c());
					return;
				}
				if (!autoRotate || fixedRotation || scale.artx().__nef2d127de37b942baad06145() != 0)
				{
					break;
				}
				scale.artx().__n5feceb66ffc86f38d952786c(45);
				labelLength = GetRotatedLength(labelSize, scale);
			}
			if (autoRotate && !fixedRotation && scale.artx().__nef2d127de37b942baad06145() == 45)
			{
				scale.artx().__n5feceb66ffc86f38d952786c(90);
				labelLength = labelSize.Height;
			}
			if (autoRotate && !fixedRotation && scale.artx().__nef2d127de37b942baad06145() > 0)
			{
				labelLength *= 2f;
			}

			int perLabel = (int)(available / (labelLength + labelExtra));
			if (perLabel == 0)
			{
				perLabel = 1;
			}
			int step = count % perLabel == 0 ? count / perLabel : count / perLabel + 1;

			if (scale.__nd4735e3a265e16eee03f5971() == ScaleInfo.Days)
			{
				if (step <= 2 || step <= 7 || step <= 14)
				{
					// When the __n9400f1b21cb527d7fa3d3eab unit ranks above the scale's current
					// unit, the existing values are passed back unchanged.
					if (scale.__n9400f1b21cb527d7fa3d3eab() > scale.__nd4735e3a265e16eee03f5971())
					{
						scale.artn(scale.__n9400f1b21cb527d7fa3d3eab());
						scale.artn(scale.__n4ec9599fc203d176a301536c());
						return;
					}
					scale.artn(scale.__nd4735e3a265e16eee03f5971());
					scale.artn(step <= 2 ? (double)step : (step <= 7 ? 7d : 14d));
					// Keeps the snapped day step from falling below __n4ec9599fc203d176a301536c.
					if (scale.__n8527a891e224136950ff32ca() < scale.__n4ec9599fc203d176a301536c())
					{
						scale.artn(scale.__n4ec9599fc203d176a301536c());
					}
					return;
				}
				if (step <= 360)
				{
					if (scale.__n9400f1b21cb527d7fa3d3eab() == ScaleInfo.Years)
					{
						scale.artn(scale.__n9400f1b21cb527d7fa3d3eab());
						scale.artn(scale.__n4ec9599fc203d176a301536c());
						return;
					}
					scale.artn(ScaleInfo.Months);
					if (step <= 30)
					{
						scale.artn(1d);
					}
					else
					{
						scale.artn((double)(step % 30 == 0 ? step / 30 : step / 30 + 1));
					}
					if (scale.__n8527a891e224136950ff32ca() < scale.__n4ec9599fc203d176a301536c()
						&& scale.__n9400f1b21cb527d7fa3d3eab() == ScaleInfo.Months)
					{
						scale.artn(scale.__n4ec9599fc203d176a301536c());
					}
					return;
				}
				scale.artn((double)(step % 360 == 0 ? step / 360 : step / 360 + 1));
				scale.artn(ScaleInfo.Years);
				if (scale.__n8527a891e224136950ff32ca() < scale.__n4ec9599fc203d176a301536c()
					&& scale.__n9400f1b21cb527d7fa3d3eab() == ScaleInfo.Years)
				{
					scale.artn(scale.__n4ec9599fc203d176a301536c());
				}
				return;
			}
			if (scale.__nd4735e3a265e16eee03f5971() == ScaleInfo.Months)
			{
				if (step < 12)
				{
					if (scale.__n9400f1b21cb527d7fa3d3eab() != ScaleInfo.Months)
					{
						scale.artn(scale.__n4ec9599fc203d176a301536c());
						scale.artn(ScaleInfo.Years);
						return;
					}
					// The month step is the larger of the computed step and
					// __n4ec9599fc203d176a301536c.
					if (scale.__n4ec9599fc203d176a301536c() <= step)
					{
						scale.artn((double)step);
					}
					else
					{
						scale.artn(scale.__n4ec9599fc203d176a301536c());
					}
					scale.artn(ScaleInfo.Months);
					return;
				}
				// A step of 12 or more months is converted to years, rounded up.
				step = step % 12 == 0 ? step / 12 : step / 12 + 1;
				if (scale.__n9400f1b21cb527d7fa3d3eab() == ScaleInfo.Months || scale.__n4ec9599fc203d176a301536c() <= step)
				{
					scale.artn((double)step);
				}
				else
				{
					scale.artn(scale.__n4ec9599fc203d176a301536c());
				}
				scale.artn(ScaleInfo.Years);
				return;
			}
			if (scale.__n4ec9599fc203d176a301536c() <= step)
			{
				scale.artn((double)step);
			}
			else
			{
				scale.artn(scale.__n4ec9599fc203d176a301536c());
			}
			scale.artn(ScaleInfo.Years);
			return;
		}

		// With only the minor value automatic, it is derived as half the major value and the
		// scale's own unit is applied through artm.
		if (!autoMajor && autoMinor)
		{
			SetMinorToHalfMajor(scale);
			scale.artm(scale.__ne629fa6598d732768f7c726b());
		}
		// Without automatic rotation, or with fixedRotation, no angle is adjusted.
		if (!autoRotate || fixedRotation)
		{
			return;
		}

		int majorCount = DrawingHelper.ToCeilingInt((float)(ChartRenderer.ums(scale.__ne629fa6598d732768f7c726b(), minimum, maximum, sheet.__n7a61b53701befdae0eeeffae()) / scale.__n8527a891e224136950ff32ca()));
		if (scale.__n5feceb66ffc86f38d952786c() || sheet.__ne29c9c180c6279b0b02abd6a())
		{
			count = majorCount + 1;
		}
		else
		{
			count = majorCount;
			if (count == 0)
			{
				count = 1;
			}
		}

		// Turns flat labels to 45 degrees while they overflow. At 45 degrees a further overflow
		// turns them to 90 and stops. Any other nonzero angle is left as it is.
		while (count * (labelLength + labelExtra) > available)
		{
			if (scale.artx().__nef2d127de37b942baad06145() != 0)
			{
				if (scale.artx().__nef2d127de37b942baad06145() == 45)
				{
					scale.artx().__n5feceb66ffc86f38d952786c(90);
				}
				return;
			}
			scale.artx().__n5feceb66ffc86f38d952786c(45);
			labelLength = GetRotatedLength(labelSize, scale);
		}
	}

	/// <summary>
	/// Length along the axis is height divided by the sine of the absolute angle; for example,
	/// height 10 at 45 degrees gives about 14.1. All callers reach this only with a nonzero angle.
	/// </summary>
	private static float GetRotatedLength(Size labelSize, AxisScale scale)
	{
		return (float)(labelSize.Height / Math.Sin(Math.Abs(scale.artx().__nef2d127de37b942baad06145()) * Math.PI / 180d));
	}

	/// <summary>
	/// Halves the value from __n8527a891e224136950ff32ca with truncation and uses 1 when that gives
	/// 0; 5 becomes 2 and 1 becomes 1.
	/// </summary>
	private static void SetMinorToHalfMajor(AxisScale scale)
	{
		int half = (int)(scale.__n8527a891e224136950ff32ca() / 2d);
		scale.__ne7f6c011776e8db7cd330b54((double)(half == 0 ? 1 : half));
	}

	/// <summary>
	/// Applies the same unit through both the artn and artm overloads.
	/// </summary>
	private static void SetTimeUnits(AxisScale scale, ScaleInfo unit)
	{
		scale.artn(unit);
		scale.artm(unit);
	}
}
