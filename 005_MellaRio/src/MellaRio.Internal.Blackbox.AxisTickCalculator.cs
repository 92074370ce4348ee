/*
 * Computes the value lists for a chart axis from a ChartSeries2 and its ChartModel4.
 * BuildScaleValues fills a caller's list with rounded values spaced one step apart, leaves it
 * ordered from top to bottom, then adds or drops end values against the range bounds.
 * BuildLevelRows fills a caller's positions list for a category axis. It hands numeric digit-token
 * axes without ozo to ApplyRangeLayout, and hands axes that ApplyTextLabelMode switches to text to
 * WriteRecords. Otherwise it takes positions from the existing labels or numbers 1, 2, 3 and
 * renumbers the series points. Both methods clear their output list first, so the caller's
 * previous contents are lost.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

internal partial class AxisTickCalculator
{
		// fills the scale value collection for the given direction and trims the end points
		private static void BuildScaleValues(ChartSeries2 axis,
			int direction,
			double step,
			double low,
			double high,
			ArrayList scaleValues,
			double rangeStart,
			double rangeEnd,
			bool autoMaximum,
			bool autoMinimum,
			bool forceTrim)
		{
			ChartModel4 model = axis.pab();
			IsNumberStart(axis.pab());
			Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
			// Cleared first so only this call's values remain; every branch below leaves the list
			// ordered from the top value down.
			scaleValues.Clear();

			if (direction == 1)
			{
				// descending values from the upper bound
				double position = high;
				int digits = MathHelper.ayjs(step);
				// Trace: high=10, low=1, step=2 gives 10, 8, 6, 4, 2, 0. Value 0 is added because
				// 1-0 < 2, then -2 fails both tests, so the list stops at the first value at or
				// below low.
				while (position >= low || low - position < step)
				{
					position = MathHelper.ayjm(position, digits);
					// When the minimum is not automatic, a value below
					// __nf5ca38f748a1d6eaf726b8a4() is replaced by that value.
					if (!autoMinimum && position < axis.__nf5ca38f748a1d6eaf726b8a4())
						scaleValues.Add(axis.__nf5ca38f748a1d6eaf726b8a4());
					else
						scaleValues.Add(position);
					position -= step;
				}

				if (autoMinimum)
				{
					double last = 2147483647d;
					if (scaleValues.Count > 0)
						last = (double)scaleValues[scaleValues.Count - 1];

					// Trace: high=10, step=2, last=-4, rangeEnd=-1 gives 3 > 2, so last becomes -2
					// and (-11)/(-12)=0.917 ≤ 0.9523…, which drops -4. With last=-2 and
					// rangeEnd=-1.8, the ratio is 0.983, so -4 is appended instead.
					if (rangeEnd - last > step && last != 0d)
					{
						last += step;
						if ((rangeEnd - high) / (last - high) <= 0.9523809523809523)
							scaleValues.RemoveAt(scaleValues.Count - 1);
					}
					else if ((rangeEnd - high) / (last - high) > 0.9523809523809523 && last != 0d)
					{
						position = MathHelper.ayjm(last - step, digits);
						scaleValues.Add(position);
					}
				}
			}
			else if (direction == 2)
			{
				// ascending values from the lower bound
				double position = low;
				int digits = MathHelper.ayjs(step);
				// Mirror of the descending loop. Here the top value is compared with rangeStart,
				// so rangeStart is the upper bound and rangeEnd the lower one.
				while (position <= high || position < high + step)
				{
					position = MathHelper.ayjm(position, digits);
					if (!autoMaximum && position > axis.__nb17ef6d19c7a5b1ee83b907c())
						scaleValues.Add(axis.__nb17ef6d19c7a5b1ee83b907c());
					else
						scaleValues.Add(position);
					position += step;
				}

				if (autoMaximum)
				{
					double last = -2147483648d;
					if (scaleValues.Count > 0)
						last = (double)scaleValues[scaleValues.Count - 1];

					if (last - rangeStart > step && last != 0d)
					{
						last -= step;
						if ((rangeStart - low) / (last - low) <= 0.9523809523809523)
							scaleValues.RemoveAt(scaleValues.Count - 1);
					}
					else if ((rangeStart - low) / (last - low) > 0.9523809523809523 && last != 0d)
					{
						position = MathHelper.ayjm(last + step, digits);
						scaleValues.Add(position);
					}
				}

				// Reversed so the ascending list matches the top-down order of the other branches;
				// an appended extra value ends up first.
				scaleValues.Reverse();
			}
			else
			{
				// values spread from zero in both directions
				double position = 0d;
				int digits = MathHelper.ayjs(step);
				// Builds the non-negative side upward from zero, trimmed against rangeStart
				// without the last != 0 guard used above.
				while (position <= high || position - high < step)
				{
					position = MathHelper.ayjm(position, digits);
					scaleValues.Add(position);
					position += step;
				}

				if (autoMaximum)
				{
					double last = -2147483648d;
					if (scaleValues.Count > 0)
						last = (double)scaleValues[scaleValues.Count - 1];

					if (last - rangeStart > step)
					{
						last -= step;
						if ((rangeStart - rangeEnd) / (last - rangeEnd) <= 0.9523809523809523)
							scaleValues.RemoveAt(scaleValues.Count - 1);
					}
					else if ((rangeStart - rangeEnd) / (last - rangeEnd) > 0.9523809523809523)
					{
						position = MathHelper.ayjm(last + step, digits);
						scaleValues.Add(position);
					}
				}

				// After reversing, the list runs from the top value down to zero, so the negative
				// values below can simply be appended.
				scaleValues.Reverse();

				// Starts at -step so zero is not added twice. With low=0 and step=2, -2 fails both
				// tests and no negative values are added.
				position = -step;
				while (position >= low || low - position < step)
				{
					position = MathHelper.ayjm(position, digits);
					scaleValues.Add(position);
					position -= step;
				}

				if (autoMinimum)
				{
					double last = 2147483647d;
					if (scaleValues.Count > 0)
						last = (double)scaleValues[scaleValues.Count - 1];

					if (rangeEnd - last > step)
					{
						last += step;
						if ((rangeEnd - rangeStart) / (last - rangeStart) <= 0.9523809523809523)
							scaleValues.RemoveAt(scaleValues.Count - 1);
					}
					else if ((rangeEnd - rangeStart) / (last - rangeStart) > 0.9523809523809523)
					{
						position = MathHelper.ayjm(last - step, digits);
						scaleValues.Add(position);
					}
				}
			}

			// With fewer than two values there are no end points to trim.
			if (scaleValues.Count < 2)
				return;

			// drop the first end point when it is not needed
			if (forceTrim || IsNumberStart(model))
			{
				double first = (double)scaleValues[0];
				// The first element is the top value. Count > 3 keeps at least three values after
				// the removal.
				if (first >= rangeStart + step && first != 0d && autoMaximum && scaleValues.Count > 3)
					scaleValues.RemoveAt(0);
			}

			// drop the last end point when it is not needed
			if (forceTrim || IsNumberStart(model))
			{
				double last = (double)scaleValues[scaleValues.Count - 1];
				// The last element is the bottom value, trimmed under the same conditions
				// mirrored.
				if (last <= rangeEnd - step && last != 0d && autoMinimum && scaleValues.Count > 3)
					scaleValues.RemoveAt(scaleValues.Count - 1);
			}
		}

		/// <summary>
		/// switches the axis to text labels when the first label is a header
		/// and the remaining labels are text or plain values
		/// </summary>
		private static void ApplyTextLabelMode(ChartSeries2 axis)
		{
			ChartModel4 model;
			ArrayList labels;
			ArrayList[] formats;
			CellValue3 first;
			bool textAxis;

			// A non-zero label setting on the axis leaves it unchanged.
			if ((int)axis.__n4e07408562bedb8b60ce05c1() != 0)
				return;

			model = axis.pab();
			// pac() selects which pair of label and format lists is read; BuildLevelRows uses the
			// same choice.
			if ((int)axis.pac() != 0)
			{
				labels = model.ahcs().arym();      // data label values
				formats = model.ahcs().aryp();     // formatting info
			}
			else
			{
				labels = model.ahcs().aryk();      // data label values
				formats = model.ahcs().aryo();     // formatting info
			}

			// Any formatting info keeps the current label mode.
			if (formats != null)
				return;

			if (labels.Count <= 0)
				return;

			first = (CellValue3)labels[0];
			// The first label must pass its own check and contain a keyword before the rest are
			// examined.
			if (!first.__n4e07408562bedb8b60ce05c1())
				return;
			if (!ContainsKeyword(first.__nd4735e3a265e16eee03f5971()))
				return;

			// With only the first label present, the loop does not run and the axis is switched to
			// text.
			textAxis = true;
			for (int index = 1; index < labels.Count; index++)
			{
				CellValue3 label = (CellValue3)labels[index];
				// Labels passing this check are skipped and do not affect the result.
				if (label.__n4b227777d4dd1fc61c6f884f())
					continue;

				// empty labels keep the axis as it is
				object value = label.__n5feceb66ffc86f38d952786c();
				// Null or empty values keep the axis as it is.
				if (value == null || value.Equals(""))
				{
					textAxis = false;
					break;
				}

				// value type check
				TypeCode typeIndex = Type.GetTypeCode(value.GetType());
				// Only these four types allow text mode; a string or any other type clears the
				// flag.
				if (typeIndex != TypeCode.Boolean
					&& typeIndex != TypeCode.Int32
					&& typeIndex != TypeCode.Double
					&& typeIndex != TypeCode.DateTime)
				{
					textAxis = false;
					break;
				}
			}

			if (textAxis)
				axis.ozw(LabelPosition2.Text);
		}

		internal static void BuildLevelRows(RenderContext2 context,
								ChartSeries2 thisAxis,
								ArrayList positions,
								Rectangle oldRange,
								TokenKind direct,
								SeriesCollection seriesCollection,
								bool showLargestData)
		{
			ChartModel4 model;
			int largestCount;
			SeriesCollection overlaySeries, mainSeries;
			double overlayMaximum;
			ArrayList labels;

			positions.Clear();
			model = thisAxis.pab();
			// largestCount caps how many label positions are taken and sets the axis value at the
			// end.
			largestCount = GetLargestCount((IList)seriesCollection.arys());

			// Numeric digit-token axes without ozo go to range layout. Note that highValue is
			// passed before lowValue, along with the first series.
			if (IsDigitToken(direct) && !thisAxis.ozo)
			{
				double lowValue, highValue;

				thisAxis.__n59e19706d51d39f66711c265();
				thisAxis.__n670671cd97404156226e5079();
				bool hasRange = ComputeLimits((IList)seriesCollection.arys(), out lowValue, out highValue, thisAxis);
				ApplyRangeLayout(context, thisAxis, highValue, lowValue, hasRange, positions, direct, oldRange, true, seriesCollection.aryl(0));
				return;
			}

			overlaySeries = new SeriesCollection(model);
			mainSeries = new SeriesCollection(model);
			overlayMaximum = 0d;

			if (!thisAxis.ozo)
			{
				// Without ozo, every series is treated as main and the overlay maximum stays 0.
				mainSeries = seriesCollection;
			}
			else
			{
				// separate the overlay series from the others
				foreach (ChartModel3 series in seriesCollection)
				{
					if (series.__n4a44dc15364204a80fe80e90() != TokenKind.Overlay)
						mainSeries.aryl(series);
					else
						overlaySeries.aryl(series);
				}

				double overlayMinimum;
				thisAxis.__n59e19706d51d39f66711c265();
				thisAxis.__n670671cd97404156226e5079();
				ComputeLimits((IList)overlaySeries.arys(), out overlayMinimum, out overlayMaximum, thisAxis);
				// Rounded up so the number loop can reach it, e.g. 6.2 becomes 7.
				overlayMaximum = Math.Ceiling(overlayMaximum);
			}

			// If this switches the axis to text, the records are written for the main series only
			// and the method returns.
			ApplyTextLabelMode(thisAxis);

			if (thisAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Text)
			{
				WriteRecords(context, thisAxis, oldRange, direct, mainSeries, showLargestData);
				return;
			}

			if ((int)thisAxis.pac() != 0)
				labels = model.ahcs().arym();
			else
				labels = model.ahcs().aryk();

			// Positions take label values up to largestCount. Each main-series point then gets its
			// 1-based index, e.g. the third point gets 3.
			if (labels.Count > 0)
			{
				// use the existing label values
				for (int index = 0; index < labels.Count && index < largestCount; index++)
				{
					CellValue3 label = (CellValue3)labels[index];
					positions.Add(label.__n5feceb66ffc86f38d952786c());
				}

				for (int seriesIndex = 0; seriesIndex < mainSeries.Count; seriesIndex++)
				{
					ChartModel3 series = mainSeries.aryl(seriesIndex);
					for (int pointIndex = 0; pointIndex < series.mvy().Count; pointIndex++)
						series.mvy().oxl(pointIndex).__n6b86b273ff34fce19d6b804e((double)(pointIndex + 1));
				}
			}
			else if (direct != TokenKind.Indexed)
			{
				for (int number = 1; number <= largestCount; number++)
				{
					positions.Add(number);
					// Number labels are appended to the list read above so labels and positions
					// keep the same count.
					labels.Add(new CellValue3(null, number));
				}

				if (thisAxis.ozo)
				{
					// Extends the numbering for overlay series: largestCount=5 and
					// overlayMaximum=7 add 6 and 7.
					for (int number = largestCount + 1; number <= overlayMaximum; number++)
					{
						positions.Add(number);
						labels.Add(new CellValue3(null, number));
					}
				}

				for (int seriesIndex = 0; seriesIndex < mainSeries.Count; seriesIndex++)
				{
					ChartModel3 series = mainSeries.aryl(seriesIndex);
					for (int pointIndex = 0; pointIndex < series.mvy().Count; pointIndex++)
						series.mvy().oxl(pointIndex).__n6b86b273ff34fce19d6b804e((double)(pointIndex + 1));
				}
			}
			else
			{
				// For Indexed axes, the count comes from the first main series rather than
				// largestCount.
				for (int number = 1; number <= mainSeries.__n5feceb66ffc86f38d952786c(0).__n4fc82b26aecb47d2868c4efb().Count; number++)
				{
					positions.Add(number);
					labels.Add(new CellValue3(null, number));
				}
			}

			// The value set here is largestCount, or the larger overlay maximum: 5 vs 7 gives 7.
			thisAxis.__nef2d127de37b942baad06145(1d);
			if (!thisAxis.ozo)
				thisAxis.__n4e07408562bedb8b60ce05c1((double)largestCount);
			else
				thisAxis.__n4e07408562bedb8b60ce05c1(largestCount > overlayMaximum ? (double)largestCount : overlayMaximum);

			thisAxis.ozw(1d);
			// Sets paa to half of the value returned by __n8527a891e224136950ff32ca().
			thisAxis.paa(thisAxis.__n8527a891e224136950ff32ca() / 2d);
		}
}
