/*
 * Draws a chart's major and minor grid lines across a rectangle for one axis, using range, unit
 * and flag values read from the effect argument. It returns early on a degenerate rectangle, or
 * when neither MainTimeline nor AuxTimeline reports wnh. Otherwise it derives rangeMin, maximum
 * and a pixels-per-unit scale along one of three paths: integer categories, date periods through
 * DiffInPeriodUnits and AddPeriods, or a continuous range that ComputeLog converts when IsRunning
 * is true. Major lines are drawn first, then minor lines, either per decade in log mode or stepped
 * by minorUnit. Each line is drawn through wng and spans the full rectangle across the axis.
 */
using System;
using System.Drawing;

internal partial struct AutoFitLayout
{
	internal static void DrawTicks(RenderContext context, AnimationEffect6 effect, Rectangle bounds, bool swapAxes, ChartSeries2 series)
	{
		if (ShapeLayoutHelper.IsDegenerateRectangle(bounds))
		{
			return;
		}
		if (!effect.MainTimeline().wnh() && !effect.AuxTimeline().wnh())
		{
			return;
		}
		bool isHorizontalAxis = effect.Kind() == AxisDirection.Bottom || effect.Kind() == AxisDirection.Top;
		// A Bottom or Top axis gives vertical lines spaced along the width, unless swapAxes is
		// set; any other axis gives horizontal lines spaced along the height.
		bool drawVertical = swapAxes != isHorizontalAxis;
		int length = drawVertical ? bounds.Width : bounds.Height;
		bool isDateAxis = effect.__n4e07408562bedb8b60ce05c1() == AxisKind.Date && isHorizontalAxis;
		double maximum = effect.IsRunning() ? effect.ComputeLog(effect.StartOffset()) : effect.StartOffset();
		double majorUnit = effect.IsRunning() ? effect.ComputeLog(effect.RepeatCount()) : effect.RepeatCount();
		double rangeMax;
		double rangeMin;
		double scale;
		if (!series.ofm() && isHorizontalAxis)
		{
			rangeMax = (int)effect.StartOffset();
			rangeMin = (int)effect.MoveDistance();
			bool inclusive = effect.Slide().wpn().__n5feceb66ffc86f38d952786c() || effect.Slide().IsInitialized();
			int periods;
			if (!isDateAxis)
			{
				if (inclusive)
				{
					// Example: StartOffset 5 and MoveDistance 1 give 5 periods, and maximum
					// becomes 6, so the loop also draws the line at the far edge after the last
					// category.
					periods = (int)rangeMax - (int)rangeMin + 1;
					maximum++;
				}
				else
				{
					periods = (int)rangeMax - (int)rangeMin;
					// Forcing 1 keeps the scale division below defined when both ends fall on the
					// same value.
					if (periods == 0)
					{
						periods = 1;
					}
				}
			}
			else if (inclusive)
			{
				periods = DiffInPeriodUnits(effect.Easing(), (int)rangeMax, (int)rangeMin, effect.Slide().__n9f14025af0065b30e47e23eb()) + 1;
				maximum = AddPeriods(effect.Easing(), effect.FadeEase(), 1, (int)maximum, effect.Slide().__n9f14025af0065b30e47e23eb());
			}
			else
			{
				periods = DiffInPeriodUnits(effect.Easing(), (int)rangeMax, (int)rangeMin, effect.Slide().__n9f14025af0065b30e47e23eb());
				if (periods == 0)
				{
					periods = 1;
				}
			}
			scale = (double)length / (double)periods;
		}
		else
		{
			rangeMax = effect.IsRunning() ? effect.ComputeLog(effect.StartOffset()) : effect.StartOffset();
			rangeMin = effect.IsRunning() ? effect.ComputeLog(effect.MoveDistance()) : effect.MoveDistance();
			// Example: a length of 200 over the range 0..100 gives 2 pixels per unit.
			scale = length / (rangeMax - rangeMin);
		}

		// A majorUnit that is zero or negative skips major lines entirely, so the stepping loop
		// cannot stall.
		if (effect.MainTimeline().wnh() && majorUnit > 0d)
		{
			double value = rangeMin;
			while (value <= maximum)
			{
				// On date axes the offset counts whole periods since rangeMin rather than using
				// the raw value difference.
				double offset = isDateAxis
					? scale * DiffInPeriodUnits(effect.Easing(), (int)value, (int)rangeMin, effect.Slide().__n9f14025af0065b30e47e23eb())
					: scale * (value - rangeMin);
				// When wps().htk().wnl() is set, lines at either end of the range are left out;
				// the minor pass tests wnh instead.
				if (!(effect.Slide().wps().htk().wnl() && (value == rangeMin || value == maximum)))
				{
					var majorLines = effect.MainTimeline();
					if (drawVertical)
					{
						// IsLooping measures offsets from the right edge instead of the left; for
						// horizontal lines it measures from the top instead of the bottom.
						float lineX = (float)(effect.IsLooping() ? bounds.Right - offset : bounds.X + offset);
						majorLines.wng(lineX, (float)bounds.Y, lineX, (float)bounds.Bottom);
					}
					else
					{
						float lineY = (float)(effect.IsLooping() ? bounds.Y + offset : bounds.Bottom - offset);
						majorLines.wng((float)bounds.X, lineY, (float)bounds.Right, lineY);
					}
				}
				if (isDateAxis)
				{
					value = AddPeriods(effect.Easing(), effect.FadeEase(), (int)majorUnit, (int)value, effect.Slide().__n9f14025af0065b30e47e23eb());
				}
				else if (series.ofm() || !isHorizontalAxis)
				{
					value = ShapeLayoutHelper.RoundSum(value, majorUnit);
				}
				else
				{
					value += majorUnit * effect.LoopLimit();
				}
			}
		}

		if (effect.IsRunning())
		{
			double logMinorUnit = effect.EndOffset();
			int magnitude = ShapeLayoutHelper.OrderOfMagnitude(logMinorUnit);
			double logStep = effect.IsRunning() ? effect.ComputeLog(logMinorUnit) : logMinorUnit;
			if (!effect.AuxTimeline().wnh() || !(logMinorUnit > 0d) || !(logStep > 0d))
			{
				return;
			}
			// The loop runs one logStep past maximum so that the subdivisions of the last decade
			// are still reached.
			for (double decade = rangeMin; decade <= maximum + logStep; decade = ShapeLayoutHelper.RoundSum(decade, logStep))
			{
				for (int multiplier = 1; multiplier <= 10; multiplier++)
				{
					// Example: with magnitude 1, multiplier 3 and decade 2, the value is 3 × 100 =
					// 300 before ComputeLog maps it back into axis space.
					double value = Math.Pow((double)multiplier, (double)magnitude) * Math.Pow(10d, decade);
					value = effect.ComputeLog(value);
					// Multiplier 1 is drawn only in the first decade.
					if (multiplier == 1 && decade != rangeMin)
					{
						continue;
					}
					if (!(value <= maximum))
					{
						continue;
					}
					double offset = scale * (value - rangeMin);
					var minorLines = effect.AuxTimeline();
					if (drawVertical)
					{
						float lineX = (float)(effect.IsLooping() ? bounds.Right - offset : bounds.X + offset);
						minorLines.wng(lineX, (float)bounds.Y, lineX, (float)bounds.Bottom);
					}
					else
					{
						float lineY = (float)(effect.IsLooping() ? bounds.Y + offset : bounds.Bottom - offset);
						minorLines.wng((float)bounds.X, lineY, (float)bounds.Right, lineY);
					}
				}
			}
			return;
		}

		double minorUnit = effect.EndOffset();
		if (!effect.AuxTimeline().wnh() || !(minorUnit > 0d))
		{
			return;
		}
		// This counts the minor period units in one major step from rangeMin; the loop uses it to
		// recognise minor positions that fall on major lines.
		int periodsPerMajor = 0;
		if (isDateAxis)
		{
			int firstMajor = AddPeriods(effect.Easing(), effect.FadeEase(), (int)majorUnit, (int)rangeMin, effect.Slide().__n9f14025af0065b30e47e23eb());
			periodsPerMajor = DiffInPeriodUnits(effect.Easing(), firstMajor, (int)rangeMin, effect.Slide().__n9f14025af0065b30e47e23eb());
		}
		double position = rangeMin;
		while (position <= maximum)
		{
			bool onMajorLine = false;
			double offset;
			if (!isDateAxis)
			{
				offset = scale * (position - rangeMin);
				// Example: rangeMin 0, majorUnit 10, minorUnit 2 skips positions 0, 10 and 20, but
				// only while major lines are being drawn.
				if (ShapeLayoutHelper.RoundDifference(position, rangeMin) % majorUnit == 0d && effect.MainTimeline().wnh())
				{
					onMajorLine = true;
				}
			}
			else
			{
				int elapsed = DiffInPeriodUnits(effect.Easing(), (int)position, (int)rangeMin, effect.Slide().__n9f14025af0065b30e47e23eb());
				offset = scale * elapsed;
				// The periodsPerMajor > 0 test stops a modulo by zero when the major step spans no
				// minor units.
				if (periodsPerMajor > 0 && elapsed % periodsPerMajor == 0 && effect.MainTimeline().wnh())
				{
					onMajorLine = true;
				}
			}
			bool skipEdge = effect.Slide().wps().htk().wnh() && (position == rangeMin || position == maximum);
			if (!skipEdge && !onMajorLine)
			{
				var minorLines = effect.AuxTimeline();
				if (drawVertical)
				{
					float lineX = (float)(effect.IsLooping() ? bounds.Right - offset : bounds.X + offset);
					minorLines.wng(lineX, (float)bounds.Y, lineX, (float)bounds.Bottom);
				}
				else
				{
					float lineY = (float)(effect.IsLooping() ? bounds.Y + offset : bounds.Bottom - offset);
					minorLines.wng((float)bounds.X, lineY, (float)bounds.Right, lineY);
				}
			}
			if (isDateAxis)
			{
				// Minor date steps use MoveEase, while major steps use FadeEase.
				position = AddPeriods(effect.Easing(), effect.MoveEase(), (int)minorUnit, (int)position, effect.Slide().__n9f14025af0065b30e47e23eb());
			}
			else if (series.ofm() || !isHorizontalAxis)
			{
				position = ShapeLayoutHelper.RoundSum(position, minorUnit);
			}
			else
			{
				position += minorUnit * effect.LoopLimit();
			}
		}
	}
}
