/*
 * Chooses label spacing and label rotation for a date axis so that its labels fit inside the given
 * rectangle. The size of one formatted label is measured, turned into the room each label takes
 * along the axis, and multiplied by the number of date units the axis covers. If the labels do not
 * fit, the method may rotate them (0, then 45, then 90 degrees). It then works out a step and
 * raises it to coarser units: days become weeks, months or years. Results are written back onto
 * the axis through ozb, ozf and ozi, and onto its ozm object through the rotation setter. The
 * method does not return a value.
 */
using System;
using System.Drawing;

internal partial class ChartLayoutHelper
{
	private static void FitDateAxisUnits(RenderContext context, ValueRange axis, System.Drawing.Rectangle rect, TokenKind kind, bool vertical, bool keepRotation)
	{
		float extent = 0.0f;
		float available = 0.0f;
		int count = 0;
		int minValue = 0;
		int maxValue = 0;
		ScaleInfo baseUnit = default(ScaleInfo);
		int perAxis = 0;
		int step = 0;
		int units = 0;
		ChartModel2 chart = null;
		float spacing = 0.0f;
		string text = "";
		System.Drawing.SizeF bounds = default(System.Drawing.SizeF);
		bool autoRotate = false;
		System.Drawing.Size textSize = default(System.Drawing.Size);
		chart = axis.ozg();
		spacing = 0f;
		// The label is formatted from the same value that later becomes minValue, so the size of
		// this one label is used for every label on the axis.
		text = LabelLayout2.FormatCellText(axis, ((object)(axis.__nb17ef6d19c7a5b1ee83b907c())));
		bounds = new System.Drawing.SizeF(((float)(rect.Width)), ((float)(rect.Height)));
		autoRotate = axis.ozm().__n7902699be42c8a8e46fbbb45();
		textSize = TextMeasurer.msc(chart.__n5feceb66ffc86f38d952786c(), text, 0, axis.ozm().__n5feceb66ffc86f38d952786c(), bounds, TextAlignment.Center, TextAlignment.Center);
		// On a vertical axis, labels stack by their height, so rotation is not taken into account
		// there.
		if (vertical)
		{
			available = rect.Height;
			extent = ((float)(textSize.Height));
		}
		else
		{
			available = rect.Width;
			if (autoRotate)
			{
				extent = ((float)(textSize.Width));
			}
			else if ((axis.ozm().__nef2d127de37b942baad06145() == 0))
			{
				extent = ((float)(textSize.Width));
			}
			else if (((axis.ozm().__nef2d127de37b942baad06145() == 90) || (axis.ozm().__nef2d127de37b942baad06145() == -90)))
			{
				extent = ((float)(textSize.Height));
			}
			else
			{
				// At any other angle, the room a label needs along the axis is its height divided
				// by sin(|angle|). For example, height 14 at 30° gives 14 / 0.5 = 28. Angle 0 is
				// handled above, which avoids dividing by zero.
				extent = ((float)((((double)(textSize.Height)) / System.Math.Sin(((System.Math.Abs(axis.ozm().__nef2d127de37b942baad06145()) * Math.PI) / 180.0)))));
			}
		}
		minValue = ((int)(axis.__nb17ef6d19c7a5b1ee83b907c()));
		maxValue = ((int)(axis.__nf5ca38f748a1d6eaf726b8a4()));
		baseUnit = axis.__nd4735e3a265e16eee03f5971();
		// When either flag is set, the count is one more than the number of units between the
		// ends. Otherwise it is raised to at least 1, so an axis with zero span still gets room
		// for one label.
		if ((axis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a()))
		{
			count = (LabelLayout2.CountYearsBetween(baseUnit, minValue, maxValue, axis.ozg().__n7a61b53701befdae0eeeffae()) + 1);
		}
		else
		{
			count = LabelLayout2.CountYearsBetween(baseUnit, minValue, maxValue, axis.ozg().__n7a61b53701befdae0eeeffae());
			if ((count == 0))
			{
				count = 1;
			}
		}
		// There are three cases, chosen by the two axis flags: both set, only the first set, or
		// anything else.
		if ((axis.__n35135aaa6cc23891b40cb3f3() && axis.__n624b60c58c9d8bfb6ff1886c()))
		{
			// Rotation to 45° is tried only while labels are still flat, auto-rotation is on and
			// the caller has not asked to keep the current rotation. With a 14-pixel height, the
			// extent becomes 14 / 0.7071 ≈ 19.8.
			if (((count * (extent + spacing)) >= available) && autoRotate && (keepRotation == false) && (axis.ozm().__nef2d127de37b942baad06145() == 0))
			{
				axis.ozm().__n5feceb66ffc86f38d952786c(45);
				extent = ((float)((((double)(textSize.Height)) / System.Math.Sin(((System.Math.Abs(axis.ozm().__nef2d127de37b942baad06145()) * Math.PI) / 180.0)))));
			}
			// If the labels now fit, one label per base unit is kept and the method stops here.
			if ((count * (extent + spacing)) < available)
			{
				axis.ozb(1d);
				axis.ozf(1d);
				axis.ozi(axis.__nd4735e3a265e16eee03f5971());
				axis.ozb(axis.__nd4735e3a265e16eee03f5971());
				return;
			}
			// Labels that still overflow at 45° are turned to 90°, where each takes only its
			// height.
			if (autoRotate && (keepRotation == false) && (axis.ozm().__nef2d127de37b942baad06145() == 45))
			{
				axis.ozm().__n5feceb66ffc86f38d952786c(90);
				extent = ((float)(textSize.Height));
			}
			// Any rotated label is then counted at double its extent. This halves how many labels
			// are allowed to fit.
			if (autoRotate && (keepRotation == false) && (axis.ozm().__nef2d127de37b942baad06145() > 0))
			{
				extent = (extent * 2f);
			}
			// perAxis is at least 1, as one label is taken to fit even when it is wider than the
			// space available.
			perAxis = Math.Max(1, (int)(available / (extent + spacing)));
			// This is a ceiling division. For example, available 300 and extent 40 give perAxis 7.
			// With count 20, 20 % 7 is not 0, so step is 3.
			if ((count % perAxis) == 0)
			{
				step = (count / perAxis);
			}
			else
			{
				step = ((count / perAxis) + 1);
			}
			// For a day base unit, the step is rounded up to 1–2 days, 7, 14, one month, whole
			// 30-day months, or whole 360-day years. For example, step 3 becomes 7 and step 45
			// becomes 2 months.
			if ((axis.__nd4735e3a265e16eee03f5971() == ScaleInfo.Days))
			{
				if ((step <= 2))
				{
					axis.ozb(((double)(step)));
					axis.ozf(1d);
					axis.ozi(axis.__nd4735e3a265e16eee03f5971());
					axis.ozb(axis.__nd4735e3a265e16eee03f5971());
					return;
				}
				else if (((step > 2) && (step <= 7)))
				{
					axis.ozb(7d);
					axis.ozf(1d);
					axis.ozi(axis.__nd4735e3a265e16eee03f5971());
					axis.ozb(axis.__nd4735e3a265e16eee03f5971());
					return;
				}
				else if (((step > 7) && (step <= 14)))
				{
					axis.ozb(14d);
					axis.ozf(7d);
					axis.ozi(axis.__nd4735e3a265e16eee03f5971());
					axis.ozb(axis.__nd4735e3a265e16eee03f5971());
					return;
				}
				else if (((step > 14) && (step <= 30)))
				{
					axis.ozb(1d);
					axis.ozf(1d);
					axis.ozi(ScaleInfo.Months);
					axis.ozb(ScaleInfo.Months);
					return;
				}
				else if (((step > 30) && (step <= 360)))
				{
					axis.ozb(((double)(((step % 30) == 0 ? (step / 30) : ((step / 30) + 1)))));
					// The value passed is half of __n8527a891e224136950ff32ca, truncated and never
					// below 1. For example, 5 gives 2 and 1 gives 1.
					axis.ozf(((double)((((int)(axis.__n8527a891e224136950ff32ca() / 2d)) == 0 ? 1 : ((int)(axis.__n8527a891e224136950ff32ca() / 2d))))));
					axis.ozi(ScaleInfo.Months);
					axis.ozb(ScaleInfo.Months);
					return;
				}
				else
				{
					axis.ozb(((double)(((step % 360) == 0 ? (step / 360) : ((step / 360) + 1)))));
					axis.ozf(((double)((((int)(axis.__n8527a891e224136950ff32ca() / 2d)) == 0 ? 1 : ((int)(axis.__n8527a891e224136950ff32ca() / 2d))))));
					axis.ozi(ScaleInfo.Years);
					axis.ozb(ScaleInfo.Years);
					return;
				}
			}
			else if ((axis.__nd4735e3a265e16eee03f5971() == ScaleInfo.Months))
			{
				// For a month base unit, a step of 12 or more is converted to whole years, rounded
				// up. For example, step 15 becomes 2 years.
				if ((step < 12))
				{
					axis.ozb(((double)(step)));
					axis.ozf(((double)((((int)(axis.__n8527a891e224136950ff32ca() / 2d)) == 0 ? 1 : ((int)(axis.__n8527a891e224136950ff32ca() / 2d))))));
					axis.ozi(ScaleInfo.Months);
					axis.ozb(ScaleInfo.Months);
					return;
				}
				else
				{
					axis.ozb(((double)(((step % 12) == 0 ? (step / 12) : ((step / 12) + 1)))));
					axis.ozf(((double)((((int)(axis.__n8527a891e224136950ff32ca() / 2d)) == 0 ? 1 : ((int)(axis.__n8527a891e224136950ff32ca() / 2d))))));
					axis.ozi(ScaleInfo.Years);
					axis.ozb(ScaleInfo.Years);
					return;
				}
			}
			else
			{
				// Any other base unit is treated as years and the step is used as it is.
				axis.ozb(((double)(step)));
				axis.ozf(((double)((((int)(axis.__n8527a891e224136950ff32ca() / 2d)) == 0 ? 1 : ((int)(axis.__n8527a891e224136950ff32ca() / 2d))))));
				axis.ozi(ScaleInfo.Years);
				axis.ozb(ScaleInfo.Years);
				return;
			}
		}
		else if ((axis.__n35135aaa6cc23891b40cb3f3() && (axis.__n624b60c58c9d8bfb6ff1886c() == false)))
		{
			// The count here is measured in __n9400f1b21cb527d7fa3d3eab units, divided by the
			// __n4ec9599fc203d176a301536c interval.
			units = MathHelper2.ayis(((float)(LabelLayout2.CountMonthsBetween(axis.__n9400f1b21cb527d7fa3d3eab(), minValue, maxValue, axis.ozg().__n7a61b53701befdae0eeeffae()) / axis.__n4ec9599fc203d176a301536c())));
			if ((axis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a()))
			{
				count = (units + 1);
			}
			else
			{
				count = units;
				if ((count == 0))
				{
					count = 1;
				}
			}
			if (((count * (extent + spacing)) >= available) && autoRotate && (keepRotation == false) && (axis.ozm().__nef2d127de37b942baad06145() == 0))
			{
				axis.ozm().__n5feceb66ffc86f38d952786c(45);
				extent = ((float)((((double)(textSize.Height)) / System.Math.Sin(((System.Math.Abs(axis.ozm().__nef2d127de37b942baad06145()) * Math.PI) / 180.0)))));
			}
			// If the current settings already fit, the existing unit and interval are kept.
			if ((count * (extent + spacing)) < available)
			{
				axis.ozi(axis.__n9400f1b21cb527d7fa3d3eab());
				axis.ozb(axis.__n4ec9599fc203d176a301536c());
				return;
			}
			if (autoRotate && (keepRotation == false) && (axis.ozm().__nef2d127de37b942baad06145() == 45))
			{
				axis.ozm().__n5feceb66ffc86f38d952786c(90);
				extent = ((float)(textSize.Height));
			}
			if (autoRotate && (keepRotation == false) && (axis.ozm().__nef2d127de37b942baad06145() > 0))
			{
				extent = (extent * 2f);
			}
			perAxis = Math.Max(1, (int)(available / (extent + spacing)));
			if ((count % perAxis) == 0)
			{
				step = (count / perAxis);
			}
			else
			{
				step = ((count / perAxis) + 1);
			}
			if ((axis.__nd4735e3a265e16eee03f5971() == ScaleInfo.Days))
			{
				if ((step <= 2))
				{
					// When __n9400f1b21cb527d7fa3d3eab is already coarser than the base unit, it
					// wins and the day steps below are not applied.
					if ((axis.__n9400f1b21cb527d7fa3d3eab() > axis.__nd4735e3a265e16eee03f5971()))
					{
						axis.ozi(axis.__n9400f1b21cb527d7fa3d3eab());
						axis.ozb(axis.__n4ec9599fc203d176a301536c());
						return;
					}
					axis.ozi(axis.__nd4735e3a265e16eee03f5971());
					axis.ozb(((double)(step)));
					// The interval is never left smaller than __n4ec9599fc203d176a301536c. This
					// same floor is repeated in each case below.
					if ((axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c()))
					{
						axis.ozb(axis.__n4ec9599fc203d176a301536c());
					}
					return;
				}
				else if (((step > 2) && (step <= 7)))
				{
					if ((axis.__n9400f1b21cb527d7fa3d3eab() > axis.__nd4735e3a265e16eee03f5971()))
					{
						axis.ozi(axis.__n9400f1b21cb527d7fa3d3eab());
						axis.ozb(axis.__n4ec9599fc203d176a301536c());
						return;
					}
					axis.ozi(axis.__nd4735e3a265e16eee03f5971());
					axis.ozb(7d);
					if ((axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c()))
					{
						axis.ozb(axis.__n4ec9599fc203d176a301536c());
					}
					return;
				}
				else if (((step > 7) && (step <= 14)))
				{
					if ((axis.__n9400f1b21cb527d7fa3d3eab() > axis.__nd4735e3a265e16eee03f5971()))
					{
						axis.ozi(axis.__n9400f1b21cb527d7fa3d3eab());
						axis.ozb(axis.__n4ec9599fc203d176a301536c());
						return;
					}
					axis.ozi(axis.__nd4735e3a265e16eee03f5971());
					axis.ozb(14d);
					if ((axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c()))
					{
						axis.ozb(axis.__n4ec9599fc203d176a301536c());
					}
					return;
				}
				else if (((step > 14) && (step <= 30)))
				{
					// A Years setting is kept as it is. Otherwise steps of 15–30 days become one
					// month.
					if ((axis.__n9400f1b21cb527d7fa3d3eab() == ScaleInfo.Years))
					{
						axis.ozi(axis.__n9400f1b21cb527d7fa3d3eab());
						axis.ozb(axis.__n4ec9599fc203d176a301536c());
					}
					else
					{
						axis.ozi(ScaleInfo.Months);
						axis.ozb(1d);
						if ((axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c()))
						{
							if ((axis.__n9400f1b21cb527d7fa3d3eab() == ScaleInfo.Months))
							{
								axis.ozb(axis.__n4ec9599fc203d176a301536c());
							}
						}
					}
					return;
				}
				else if (((step > 30) && (step <= 360)))
				{
					if ((axis.__n9400f1b21cb527d7fa3d3eab() == ScaleInfo.Years))
					{
						axis.ozi(axis.__n9400f1b21cb527d7fa3d3eab());
						axis.ozb(axis.__n4ec9599fc203d176a301536c());
					}
					else
					{
						axis.ozi(ScaleInfo.Months);
						axis.ozb(((double)(((step % 30) == 0 ? (step / 30) : ((step / 30) + 1)))));
						if ((axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c()))
						{
							if ((axis.__n9400f1b21cb527d7fa3d3eab() == ScaleInfo.Months))
							{
								axis.ozb(axis.__n4ec9599fc203d176a301536c());
							}
						}
					}
					return;
				}
				else
				{
					// Steps over 360 days become whole years, rounded up. For example, 400 becomes
					// 2.
					axis.ozb(((double)(((step % 360) == 0 ? (step / 360) : ((step / 360) + 1)))));
					axis.ozi(ScaleInfo.Years);
					if ((axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c()))
					{
						if ((axis.__n9400f1b21cb527d7fa3d3eab() == ScaleInfo.Years))
						{
							axis.ozb(axis.__n4ec9599fc203d176a301536c());
						}
					}
					return;
				}
			}
			else if ((axis.__nd4735e3a265e16eee03f5971() == ScaleInfo.Months))
			{
				// With the Months unit, a step of 12 or more becomes ceil(step / 12) years. If
				// __n9400f1b21cb527d7fa3d3eab is not Months, the existing interval is kept
				// whenever it is larger.
				if ((step >= 12))
				{
					step = ((step % 12) == 0 ? (step / 12) : ((step / 12) + 1));
					if ((axis.__n9400f1b21cb527d7fa3d3eab() == ScaleInfo.Months))
					{
						axis.ozb(((double)(step)));
						axis.ozi(ScaleInfo.Years);
						return;
					}
					if ((axis.__n4ec9599fc203d176a301536c() <= step))
					{
						axis.ozb(((double)(step)));
					}
					else
					{
						axis.ozb(axis.__n4ec9599fc203d176a301536c());
					}
					axis.ozi(ScaleInfo.Years);
					return;
				}
				else
				{
					// A step under 12 only stays in months when __n9400f1b21cb527d7fa3d3eab is
					// Months. Otherwise the existing interval is applied in years.
					if ((axis.__n9400f1b21cb527d7fa3d3eab() != ScaleInfo.Months))
					{
						axis.ozb(axis.__n4ec9599fc203d176a301536c());
						axis.ozi(ScaleInfo.Years);
						return;
					}
					if ((axis.__n4ec9599fc203d176a301536c() <= step))
					{
						axis.ozb(((double)(step)));
					}
					else
					{
						axis.ozb(axis.__n4ec9599fc203d176a301536c());
					}
					axis.ozi(ScaleInfo.Months);
					return;
				}
			}
			else
			{
				if ((axis.__n4ec9599fc203d176a301536c() <= step))
				{
					axis.ozb(((double)(step)));
				}
				else
				{
					axis.ozb(axis.__n4ec9599fc203d176a301536c());
				}
				axis.ozi(ScaleInfo.Years);
				return;
			}
		}
		else
		{
			// Only the second flag is set in this case, so the interval values are set before any
			// fitting is attempted.
			if (((axis.__n35135aaa6cc23891b40cb3f3() == false) && axis.__n624b60c58c9d8bfb6ff1886c()))
			{
				axis.ozf(((double)((((int)(axis.__n8527a891e224136950ff32ca() / 2d)) == 0 ? 1 : ((int)(axis.__n8527a891e224136950ff32ca() / 2d))))));
				axis.ozb(axis.__ne629fa6598d732768f7c726b());
			}
			// Without auto-rotation, or when the rotation must be kept, nothing is changed beyond
			// the lines above.
			if (((autoRotate == false) || keepRotation))
			{
				return;
			}
			units = MathHelper2.ayis(((float)(LabelLayout2.CountMonthsBetween(axis.__ne629fa6598d732768f7c726b(), minValue, maxValue, axis.ozg().__n7a61b53701befdae0eeeffae()) / axis.__n8527a891e224136950ff32ca())));
			if ((axis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a()))
			{
				count = (units + 1);
			}
			else
			{
				count = units;
				if ((count == 0))
				{
					count = 1;
				}
			}
			// This loop runs at most twice. A flat label is turned to 45° and measured again. On
			// the next pass, if the labels still overflow, a 45° label is turned to 90° and the
			// method returns. Any other non-zero angle returns unchanged.
			while ((count * (extent + spacing)) > available)
			{
				if ((axis.ozm().__nef2d127de37b942baad06145() != 0))
				{
					if ((axis.ozm().__nef2d127de37b942baad06145() == 45))
					{
						axis.ozm().__n5feceb66ffc86f38d952786c(90);
					}
					return;
				}
				axis.ozm().__n5feceb66ffc86f38d952786c(45);
				extent = ((float)((((double)(textSize.Height)) / System.Math.Sin(((System.Math.Abs(axis.ozm().__nef2d127de37b942baad06145()) * Math.PI) / 180.0)))));
			}
		}
	}
}
