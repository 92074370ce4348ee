/*
 * Computes axis bounds, a major step and a bounds mode from a data range, writing them back
 * through ref parameters. A condition on the axis chooses between two paths: one derives the step
 * from the data span and passes it to ComputeBoundedStep, and the other takes the step from the
 * axis and keeps it. Each path branches on the data's sign and on how far the range sits from
 * zero. Separate axis conditions then decide whether bounds come from the data or are read back
 * from the axis.
 */
using System;

internal partial struct sprᵣ
{
	/// <summary>
	/// Takes axisMin, axisMax, majorUnit and boundsMode as outputs. dataMin and dataMax are inputs
	/// but may be overwritten with values read from the axis. upperLimit and lowerLimit are used
	/// only on the first path.
	/// </summary>
	private static void DecodeGlyphSegment(ref double axisMax, ref double axisMin, ref double dataMin, ref double dataMax, ref double majorUnit, ref int boundsMode, sprᤵ axis, bool checkKind, double upperLimit, double lowerLimit, bool firstOption, bool secondOption)
	{
		double roundedMax = MathHelper.ᜀ(dataMax, MathHelper.ᜂ(dataMax));
		double roundedMin = MathHelper.ᜀ(dataMin, MathHelper.ᜂ(dataMin));
		if (axis.__n956e6de7a9f35b6174829277())
		{
			NormalizeRange(dataMin, out var minUnit, out var minRounded);
			NormalizeRange(dataMax, out var maxUnit, out var maxRounded);
			axisMin = ((dataMin < minRounded) ? dataMin : minRounded);
			axisMax = ((dataMax > maxRounded) ? dataMax : maxRounded);
			if (Math.Abs(maxUnit) > Math.Abs(minUnit))
			{
				majorUnit = Math.Abs(maxUnit);
			}
			else
			{
				majorUnit = Math.Abs(minUnit);
			}
			// This branch runs only when both values are positive and the two rounded values
			// differ. An equal pair falls through to the zero checks below.
			if (roundedMax != roundedMin && dataMax > 0.0 && dataMin > 0.0)
			{
				double span = MathHelper.ᜁ(dataMax, dataMin);
				NormalizeRange(span, out var spanUnit, out var spanRounded);
				// A range far from zero keeps a non-zero minimum, and otherwise the minimum is
				// pinned at zero. For example, 100..110 has a ratio of 100/span, which lets it
				// reach 5 or more.
				if (dataMin / span >= 5.0)
				{
					axisMin = dataMin - spanRounded / 2.0;
					axisMax = dataMin + spanRounded;
					majorUnit = Math.Abs(spanUnit);
					double low = dataMin - majorUnit;
					double high = dataMax + majorUnit;
					int steps = (int)(MathHelper.ᜁ(high, low) / majorUnit);
					// The step count covers the data widened by one step on each side. If it
					// exceeds 10, NormalizeMantissa adjusts the step.
					if (steps > 10)
					{
						NormalizeMantissa(ref majorUnit);
					}
					int digits = MathHelper.ᜂ(majorUnit);
					double newMin = 0.0;
					if (axis.tsh().__n8b3ded6986c981496ff2e029() == (TokenKind)63 || axis.tsh().__n8b3ded6986c981496ff2e029() == (TokenKind)60 || axis.tsh().__n8b3ded6986c981496ff2e029() == (TokenKind)61 || axis.tsh().__n8b3ded6986c981496ff2e029() == (TokenKind)62 || axis.tsh().__n8b3ded6986c981496ff2e029() == TokenKind.ᝀ || axis.tsh().__n8b3ded6986c981496ff2e029() == TokenKind.Text2)
					{
						// The limit sits 5% of the span below dataMin. The loop climbs from zero
						// in majorUnit steps until it reaches the limit, then backs off one step.
						double limit = dataMin - (dataMax - dataMin) * 0.05;
						while (newMin < limit)
						{
							newMin = MathHelper.ᜀ(newMin, digits);
							newMin += majorUnit;
						}
						newMin -= majorUnit;
					}
					else
					{
						// (3·min − max)/2 equals min minus half the span, floored to a multiple of
						// majorUnit. For min 100, max 110 and unit 2: (300−110)/4 = 47.5, which
						// floors to 47, times 2 gives 94.
						newMin = MathHelper.ᜀ(Math.Floor((3.0 * dataMin - dataMax) / (2.0 * majorUnit)) * majorUnit, digits);
					}
					if (axis.__n31947bfb9e0da96472aaac41() && axis.__n844e20388dd97f9e974f1348())
					{
						if (axis.ᜑ() == default(EdgeKind) || axis.ᜑ() == EdgeKind.ᜂ)
						{
							// Raises newMin one step at a time while MathHelper.ᜁ(lowerLimit,
							// newMin) exceeds majorUnit. The loop halts early if newMin lands
							// exactly on zero.
							while (MathHelper.ᜁ(lowerLimit, newMin) > majorUnit && newMin != 0.0)
							{
								newMin += majorUnit;
							}
						}
						axis.ᜀ(newMin);
						axisMin = newMin;
					}
				}
				else
				{
					if (axis.__n31947bfb9e0da96472aaac41() && axis.__n844e20388dd97f9e974f1348())
					{
						axis.ᜀ(0.0);
					}
					axisMin = 0.0;
				}
			}
			else if (roundedMax != roundedMin && dataMax < 0.0 && dataMin < 0.0)
			{
				// This span is negative because dataMin is below dataMax. Since dataMin is also
				// negative, the ratio below comes out positive. For example, −110..−100 gives span
				// −10 and ratio 11.
				double span = dataMin - dataMax;
				NormalizeRange(span, out var spanUnit, out var spanRounded);
				if (dataMin / span >= 5.0)
				{
					axisMax = dataMax - spanRounded / 2.0;
					axisMin = dataMax + spanRounded;
					majorUnit = Math.Abs(spanUnit);
					if ((dataMax - dataMin) / majorUnit >= 8.0)
					{
						NormalizeMantissa(ref majorUnit);
					}
					int digits = MathHelper.ᜂ(majorUnit);
					double newMax = 0.0;
					// Descends from zero until newMax − 3·majorUnit is no longer above dataMax,
					// which leaves newMax about three steps above the data.
					while (newMax - 3.0 * majorUnit > dataMax)
					{
						newMax = MathHelper.ᜀ(newMax, digits);
						newMax -= majorUnit;
					}
					if (axis.__n844e20388dd97f9e974f1348() && axis.__n31947bfb9e0da96472aaac41())
					{
						if (axis.ᜑ() == default(EdgeKind) || axis.ᜑ() == EdgeKind.ᜂ)
						{
							while (MathHelper.ᜁ(newMax, upperLimit) > majorUnit && newMax != 0.0)
							{
								newMax -= majorUnit;
							}
						}
						axis.ᜁ(newMax);
						axisMax = newMax;
					}
				}
				else
				{
					if (axis.__n844e20388dd97f9e974f1348() && axis.__n31947bfb9e0da96472aaac41())
					{
						axis.ᜁ(0.0);
					}
					axisMax = 0.0;
				}
			}
			else if (roundedMax != roundedMin && dataMax > 0.0 && dataMin < 0.0)
			{
				double span = dataMax - dataMin;
				NormalizeRange(span, out var spanUnit, out var spanRounded);
				majorUnit = Math.Abs(spanUnit);
				// The mixed-sign case keeps the data bounds already set and only tightens the step
				// when the span holds more than 8.5 steps.
				if ((dataMax - dataMin) / majorUnit > 8.5)
				{
					NormalizeMantissa(ref majorUnit);
				}
			}
			// boundsMode starts at 3. A zero or single-valued positive range changes it to 2, and
			// a zero or single-valued negative range changes it to 1. When dataMin and dataMax are
			// both zero, both checks fire and the later one leaves the mode at 1.
			if (axis.__n844e20388dd97f9e974f1348() && axis.__n31947bfb9e0da96472aaac41())
			{
				boundsMode = 3;
				if (dataMin == 0.0 || (dataMax == dataMin && dataMax > 0.0))
				{
					axis.ᜀ(0.0);
					boundsMode = 2;
					axisMin = 0.0;
				}
				if (dataMax == 0.0 || (dataMax == dataMin && dataMax < 0.0))
				{
					axis.ᜁ(0.0);
					boundsMode = 1;
					axisMax = 0.0;
				}
			}
			else if (!axis.__n844e20388dd97f9e974f1348() && axis.__n31947bfb9e0da96472aaac41())
			{
				boundsMode = 1;
				axisMax = axis.__n353581f5e56762bc03effb33();
				dataMax = axis.__n353581f5e56762bc03effb33();
			}
			else if (axis.__n844e20388dd97f9e974f1348() && !axis.__n31947bfb9e0da96472aaac41())
			{
				boundsMode = 2;
				axisMin = axis.__n9ba8e90e2376b82eff7294a5();
				dataMin = axis.__n9ba8e90e2376b82eff7294a5();
			}
			else
			{
				boundsMode = 2;
				axisMin = axis.__n9ba8e90e2376b82eff7294a5();
				axisMax = axis.__n353581f5e56762bc03effb33();
				dataMin = axis.__n9ba8e90e2376b82eff7294a5();
				dataMax = axis.__n353581f5e56762bc03effb33();
				double fixedSpan = MathHelper.ᜁ(dataMax, dataMin);
				// When both bounds come from the axis, the step is recomputed from their span.
				NormalizeRange(fixedSpan, out var fixedUnit, out var fixedRounded);
				majorUnit = fixedUnit;
			}
			// When checkKind is set and the token kind fails IsOpeningBracket, the method returns
			// before ComputeBoundedStep, so majorUnit keeps its unbounded value.
			if (checkKind && !IsOpeningBracket(axis.tsh().__n8b3ded6986c981496ff2e029()))
			{
				return;
			}
			ComputeBoundedStep(axis, axisMin, axisMax, ref majorUnit, boundsMode, upperLimit, lowerLimit, firstOption, secondOption);
		}
		else
		{
			// On this path the step comes from the axis and is never recomputed, so the snapping
			// loops below align to it.
			majorUnit = axis.ᜈ();
			axisMin = dataMin;
			axisMax = dataMax;
			if (roundedMax != roundedMin && dataMax > 0.0 && dataMin > 0.0)
			{
				double span = dataMax - dataMin;
				NormalizeRange(span, out var spanUnit, out var spanRounded);
				// Here the span is a plain difference. For example, 100..110 gives span 10 and
				// ratio 10, so the minimum moves off zero, while 2..10 gives ratio 0.25 and pins
				// it at zero.
				if (dataMin / span >= 5.0)
				{
					axisMin = dataMin - spanRounded / 2.0;
					axisMax = dataMin + spanRounded;
					double unit = Math.Abs(spanUnit);
					int digits = MathHelper.ᜂ(unit);
					double newMin = 0.0;
					if (axis.tsh().__n8b3ded6986c981496ff2e029() == (TokenKind)63 || axis.tsh().__n8b3ded6986c981496ff2e029() == (TokenKind)60 || axis.tsh().__n8b3ded6986c981496ff2e029() == (TokenKind)61 || axis.tsh().__n8b3ded6986c981496ff2e029() == (TokenKind)62 || axis.tsh().__n8b3ded6986c981496ff2e029() == TokenKind.ᝀ || axis.tsh().__n8b3ded6986c981496ff2e029() == TokenKind.Text2)
					{
						axisMin = dataMin - (dataMax - dataMin) * 0.05;
						while (newMin < axisMin)
						{
							newMin = MathHelper.ᜀ(newMin, digits);
							newMin += unit;
						}
						newMin -= unit;
					}
					else
					{
						// Unlike the margin branch, this loop stops at the first step at or above
						// axisMin and does not back off.
						while (newMin < axisMin)
						{
							newMin = MathHelper.ᜀ(newMin, digits);
							newMin += unit;
						}
					}
					if (axis.__n31947bfb9e0da96472aaac41() && axis.__n844e20388dd97f9e974f1348())
					{
						digits = MathHelper.ᜂ(majorUnit);
						double candidate = 0.0;
						// Advances from zero past newMin, then steps back once. The result is the
						// largest multiple of majorUnit not above newMin, and it is passed to
						// axis.ᜀ and re-read into dataMin and axisMin.
						while (candidate <= newMin)
						{
							candidate = MathHelper.ᜀ(candidate, digits);
							candidate += majorUnit;
						}
						axis.ᜀ(candidate - majorUnit);
						dataMin = axis.__n9ba8e90e2376b82eff7294a5();
						axisMin = axis.__n9ba8e90e2376b82eff7294a5();
					}
				}
				else
				{
					if (axis.__n31947bfb9e0da96472aaac41() && axis.__n844e20388dd97f9e974f1348())
					{
						axis.ᜀ(0.0);
						dataMin = axis.__n9ba8e90e2376b82eff7294a5();
					}
					axisMin = 0.0;
				}
			}
			else if (roundedMax != roundedMin && dataMax < 0.0 && dataMin < 0.0)
			{
				double span = dataMin - dataMax;
				NormalizeRange(span, out var spanUnit, out var spanRounded);
				if (dataMin / span >= 5.0)
				{
					axisMax = dataMax - spanRounded / 2.0;
					axisMin = dataMax + spanRounded;
					double unit = Math.Abs(spanUnit);
					int digits = MathHelper.ᜂ(unit);
					double newMax = 0.0;
					while (newMax > axisMax)
					{
						newMax = MathHelper.ᜀ(newMax, digits);
						newMax -= unit;
					}
					if (axis.__n844e20388dd97f9e974f1348() && axis.__n31947bfb9e0da96472aaac41())
					{
						digits = MathHelper.ᜂ(majorUnit);
						double candidate = 0.0;
						// Mirrors the minimum case: the result is the smallest multiple of
						// majorUnit not below newMax, passed to axis.ᜁ and re-read.
						while (candidate >= newMax)
						{
							candidate = MathHelper.ᜀ(candidate, digits);
							candidate -= majorUnit;
						}
						axis.ᜁ(candidate + majorUnit);
						dataMax = axis.__n353581f5e56762bc03effb33();
						axisMax = axis.__n353581f5e56762bc03effb33();
					}
				}
				else
				{
					if (axis.__n844e20388dd97f9e974f1348() && axis.__n31947bfb9e0da96472aaac41())
					{
						axis.ᜁ(0.0);
						dataMax = axis.__n353581f5e56762bc03effb33();
					}
					axisMax = 0.0;
				}
			}
			// Same zero handling as the first path, but without the single-valued checks, since
			// the mode changes only when a bound is exactly zero.
			if (axis.__n844e20388dd97f9e974f1348() && axis.__n31947bfb9e0da96472aaac41())
			{
				boundsMode = 3;
				if (dataMin == 0.0)
				{
					axis.ᜀ(0.0);
					boundsMode = 2;
					axisMin = 0.0;
				}
				if (dataMax == 0.0)
				{
					axis.ᜁ(0.0);
					boundsMode = 1;
					axisMax = 0.0;
				}
			}
			else if (!axis.__n844e20388dd97f9e974f1348() && axis.__n31947bfb9e0da96472aaac41())
			{
				boundsMode = 1;
				axisMax = axis.__n353581f5e56762bc03effb33();
				dataMax = axis.__n353581f5e56762bc03effb33();
			}
			else if (axis.__n844e20388dd97f9e974f1348() && !axis.__n31947bfb9e0da96472aaac41())
			{
				boundsMode = 2;
				axisMin = axis.__n9ba8e90e2376b82eff7294a5();
				dataMin = axis.__n9ba8e90e2376b82eff7294a5();
			}
			else
			{
				boundsMode = 2;
				axisMin = axis.__n9ba8e90e2376b82eff7294a5();
				axisMax = axis.__n353581f5e56762bc03effb33();
				dataMin = axis.__n9ba8e90e2376b82eff7294a5();
				dataMax = axis.__n353581f5e56762bc03effb33();
			}
		}
	}

	/// <summary>
	/// Returns true when source.ᜮ() holds or the token kind is one of three specific values.
	/// </summary>
	private static bool IsDelimiterToken(DataSeriesSource source)
	{
		return source.ᜮ() || source.__n8b3ded6986c981496ff2e029() == (TokenKind)57 || source.__n8b3ded6986c981496ff2e029() == (TokenKind)59 || source.__n8b3ded6986c981496ff2e029() == (TokenKind)58;
	}
}
