using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts;
using Spire.Presentation.Converter.Cells.Charts.Interface;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using Spire.Presentation.Converter.Cells.Presentation.Interface;
using Spire.Presentation.Converter.Common;
using Spire.Presentation.Converter.Common.Collections.DescriptionData;
using Spire.Presentation.Converter.Common.DataProvider;
using Spire.Presentation.Converter.Common.Enums;
using Spire.Presentation.Converter.Common.General.Interface;
using Spire.Presentation.Converter.Common.Rendering;
using Spire.Presentation.Converter.Common.Utils;
using Spire.Presentation.Converter.W2S;
using Spire.Presentation.Collections;
using Spire.Presentation.IO;

namespace Spire.Presentation.Converter.Cells.Charts.Actions
{
	/// <summary>
	///  Provide functionality for make a axises text of chart
	/// </summary>
	internal partial struct ChartLayoutHelper2
	{
		/// <summary>
		/// Determines the optimal interval to label with tick mark or make the plot of chart.
		/// </summary>
		/// <param name="axis">The axis.</param>
		/// <param name="minValue">The minimum value.</param>
		/// <param name="maxValue">The maximum value.</param>
		/// <param name="majorUnit">The major unit.</param>
		/// <param name="boundMode">1 adjusts the lower bound, 2 the upper bound, any other value both.</param>
		/// <param name="upperValue">The upper reference value.</param>
		/// <param name="lowerValue">The lower reference value.</param>
		/// <param name="extendUpper">Whether the upper bound is extended.</param>
		/// <param name="extendLower">Whether the lower bound is extended.</param>
		internal static void ComputeAxisBounds(AxisScale axis, double minValue, double maxValue, ref double majorUnit, int boundMode, double upperValue, double lowerValue, bool extendUpper, bool extendLower)
		{
			double lower = minValue;
			double upper = maxValue;
			int decimalLength = MathHelper.rci(majorUnit);
			if (boundMode == 1)
			{
				double current = maxValue;
				if (axis.__n670671cd97404156226e5079())
				{
					while (current >= minValue || minValue - current < majorUnit)
					{
						current = Math.Round(current, decimalLength);
						lower = current;
						current = MathHelper.rci(current, majorUnit);
					}
					if (!(MathHelper.rci(lowerValue, lower) > majorUnit) && (lowerValue - maxValue) / (lower - maxValue) > 0.9523809523809523 && Math.Round(lower, 5) != 0.0)
					{
						lower = Math.Round(lower - majorUnit, decimalLength);
					}
				}
				else
				{
					lower = axis.__nf5ca38f748a1d6eaf726b8a4();
				}
			}
			else if (boundMode == 2)
			{
				double current = minValue;
				if (axis.__n59e19706d51d39f66711c265())
				{
					while (current <= maxValue || current < maxValue + majorUnit)
					{
						current = Math.Round(current, decimalLength);
						upper = current;
						current = MathHelper.rce(current, majorUnit);
					}
					if (!(MathHelper.rci(upper, upperValue) > majorUnit) && (upperValue - minValue) / (upper - minValue) > 0.9523809523809523 && upper != 0.0)
					{
						upper = Math.Round(upper + majorUnit, decimalLength);
					}
				}
				else
				{
					upper = axis.__nb17ef6d19c7a5b1ee83b907c();
				}
			}
			else
			{
				double current = 0.0;
				if (axis.__n670671cd97404156226e5079())
				{
					while (current >= minValue || minValue - current < majorUnit)
					{
						current = Math.Round(current, decimalLength);
						lower = current;
						current = MathHelper.rci(current, majorUnit);
						if (Math.Abs(minValue - current - majorUnit) < Math.Pow(10.0, -10.0))
						{
							majorUnit = Math.Abs(minValue - current);
						}
					}
					if (!(MathHelper.rci(lowerValue, lower) > majorUnit) && (lowerValue - maxValue) / (lower - maxValue) > 0.9523809523809523 && Math.Round(lower, 5) != 0.0)
					{
						lower = Math.Round(lower - majorUnit, decimalLength);
					}
				}
				else
				{
					lower = axis.__nf5ca38f748a1d6eaf726b8a4();
				}
				current = 0.0;
				if (axis.__n59e19706d51d39f66711c265())
				{
					while (current <= maxValue || current < maxValue + majorUnit)
					{
						current = Math.Round(current, decimalLength);
						upper = current;
						current = MathHelper.rce(current, majorUnit);
					}
					if (!(MathHelper.rci(upper, upperValue) > majorUnit) && (upperValue - minValue) / (upper - minValue) > 0.9523809523809523 && upper != 0.0)
					{
						upper = Math.Round(upper + majorUnit, decimalLength);
					}
				}
				else
				{
					upper = axis.__nb17ef6d19c7a5b1ee83b907c();
				}
			}
			double originalUnit = majorUnit;
			double tickCount = (upper - lower) / majorUnit;
			int maxTickCount = 11;
			if (IsBubble(axis.ahxw().__n4a44dc15364204a80fe80e90()) && (axis.ahxx() == AxisKind.Value || axis.ahxx() == AxisKind.SecondaryValue))
			{
				maxTickCount = 10;
			}
			if (tickCount >= maxTickCount)
			{
				NormalizeMantissa(ref majorUnit);
				return;
			}
			ScaleToUnitRange(ref majorUnit);
			if (upper - lower > 10.0 * majorUnit)
			{
				majorUnit = originalUnit;
			}
		}

		/// <summary>
		/// Specified data for tick mark on axis.
		/// </summary>
		/// <param name="axis">The axis.</param>
		/// <param name="axisMinValue">The axis minimum value.</param>
		/// <param name="axisMaxValue">The axis maximum value.</param>
		/// <param name="chartType">The chart type.</param>
		/// <param name="axisLength">The axis length.</param>
		/// <param name="applyTicks">Whether the tick values are computed.</param>
		/// <param name="series">The series.</param>
		/// <param name="extendUpper">Whether the upper bound is extended.</param>
		/// <param name="extendLower">Whether the lower bound is extended.</param>
		/// <param name="allowTicks">Whether the tick values are allowed.</param>
		internal static void LayoutAxisTicks(AxisScale axis, double axisMinValue, double axisMaxValue, ChartType_Chart chartType, float axisLength, bool applyTicks, ChartSeries3 series, bool extendUpper, bool extendLower, bool allowTicks)
		{
			ChartModel2 chart = axis.ahxw();
			ArrayList categoriesNames = axis.ahxh;
			if (axis.__n6f4b6612125fb3a0daecd279() == Orientation.None)
			{
				return;
			}
			if (!(categoriesNames.Count > 2))
			{
				return;
			}
			double minValue = axisMinValue;
			double maxValue = axisMaxValue;
			if (axisMinValue == axisMaxValue && axisMinValue == 0.0)
			{
				axis.__nef2d127de37b942baad06145(1.0);
				axisMinValue = 1.0;
				minValue = 1.0;
				axis.__nef2d127de37b942baad06145(0.0);
				extendUpper = false;
				extendLower = false;
			}
			if (!applyTicks || !allowTicks)
			{
				return;
			}
			bool usePrimeUnitFlag = false;
			if (chartType == ChartType_Chart.Bar100PercentStacked
				|| chartType == ChartType_Chart.Column100PercentStacked
				|| chart.__n4a44dc15364204a80fe80e90() == ChartType_Chart.Column3D100PercentStacked
				|| chart.__n4a44dc15364204a80fe80e90() == ChartType_Chart.Bar3D100PercentStacked)
			{
				usePrimeUnitFlag = true;
			}
			if (usePrimeUnitFlag)
			{
				if (axisMinValue == 100.0 && extendUpper)
				{
					axis.__nef2d127de37b942baad06145(100.0);
				}
				if (axisMaxValue == -100.0 && extendLower)
				{
					axis.__nef2d127de37b942baad06145(-100.0);
				}
			}
			double lastValue = (double)axis.ahxh[axis.ahxh.Count - 1];
			double firstValue = (double)axis.ahxh[0];
			int boundMode;
			if (extendUpper && extendLower)
			{
				boundMode = 3;
				if (lastValue == 0.0)
				{
					boundMode = 2;
				}
				if (firstValue == 0.0)
				{
					boundMode = 1;
				}
			}
			else if (extendUpper)
			{
				boundMode = 2;
			}
			else if (extendLower)
			{
				boundMode = 1;
			}
			else
			{
				boundMode = 2;
			}
			double axisRange = axis.__n8527a891e224136950ff32ca();
			AdjustAxisValue(ref axisRange, axis, series, axisLength, boundMode, lastValue, firstValue, minValue, maxValue, extendUpper, extendLower, usePrimeUnitFlag);
			if (categoriesNames.Count < 2)
			{
				return;
			}
			axis.__nef2d127de37b942baad06145((double)categoriesNames[0]);
			axis.__nef2d127de37b942baad06145((double)categoriesNames[categoriesNames.Count - 1]);
			axis.__nd4735e3a265e16eee03f5971(axisRange);
			if (axis.__n624b60c58c9d8bfb6ff1886c())
			{
				axis.__n7902699be42c8a8e46fbbb45(axis.__n8527a891e224136950ff32ca() / 5.0);
			}
		}

		/// <summary>
		/// Adjusts the axis range to the available length and computes the tick values.
		/// </summary>
		/// <param name="axisRange">The axis range.</param>
		/// <param name="axis">The axis.</param>
		/// <param name="series">The series.</param>
		/// <param name="axisLength">The axis length.</param>
		/// <param name="boundMode">The bound mode.</param>
		/// <param name="lastValue">The last category value.</param>
		/// <param name="firstValue">The first category value.</param>
		/// <param name="minValue">The minimum value.</param>
		/// <param name="maxValue">The maximum value.</param>
		/// <param name="extendUpper">Whether the upper bound is extended.</param>
		/// <param name="extendLower">Whether the lower bound is extended.</param>
		/// <param name="isPercentStacked">Whether the chart is percent stacked.</param>
		private static void AdjustAxisValue(ref double axisRange, AxisScale axis, ChartSeries3 series, float axisLength, int boundMode, double lastValue, double firstValue, double minValue, double maxValue, bool extendUpper, bool extendLower, bool isPercentStacked)
		{
			ChartModel2 chart = axis.ahxw();
			ArrayList categoriesNames = axis.ahxh;
			if (axis.__n6f4b6612125fb3a0daecd279() == Orientation.None)
			{
				return;
			}
			if (!(categoriesNames.Count > 2))
			{
				return;
			}
			int axisMin = MathHelper.rci(minValue);
			int axisMax = MathHelper.rci(maxValue);
			int labelLimit = axisMin > axisMax ? axisMin : axisMax;
			float fontSize = axis.ahyc().tcs();
			float interval = axisLength / (axis.ahxh.Count - 1);
			if (interval / fontSize > 9f && (IsRadarChart(chart) || !extendUpper || !extendLower))
			{
				ScaleToUnitRange(ref axisRange);
				if ((double)categoriesNames[0] - (double)categoriesNames[categoriesNames.Count - 1] > 11.0 * axisRange)
				{
					NormalizeMantissa(ref axisRange);
					return;
				}
				CalculateTickValues(axis, boundMode, axisRange, lastValue, firstValue, categoriesNames, minValue, maxValue, extendUpper, extendLower, isPercentStacked);
				return;
			}
			if (interval / fontSize < 3f || (Math.Abs(axis.ahxh.Count - 6) > 3 && labelLimit < 6 && interval / fontSize < labelLimit))
			{
				NormalizeMantissa(ref axisRange);
				CalculateTickValues(axis, boundMode, axisRange, lastValue, firstValue, categoriesNames, minValue, maxValue, extendUpper, extendLower, isPercentStacked);
				AdjustAxisValue(ref axisRange, axis, series, axisLength, boundMode, lastValue, firstValue, minValue, maxValue, extendUpper, extendLower, isPercentStacked);
			}
		}

		/// <summary>
		/// Measures the narrowest formatted label of the axis.
		/// </summary>
		/// <param name="axis">The axis.</param>
		/// <param name="chartType">The series.</param>
		/// <param name="axisLengthPixel">The axis length in pixels.</param>
		/// <returns>The smallest label width.</returns>
		private static float MeasureLabelSpacing(AxisScale axis, ChartSeries3 chartType, float axisLengthPixel)
		{
			ChartType_Chart chartTypeEnum = chartType.__n7902699be42c8a8e46fbbb45();

			TextStyle2 charFont = axis.ahyc();
			DataPoint3 NumberFormat = chartType.avko().aeog(0);
			string xhme = NumberFormat != null ? NumberFormat.__ne629fa6598d732768f7c726b() : null;
			bool IstdNumFmtSet = NumberFormat != null && NumberFormat.__nb17ef6d19c7a5b1ee83b907c();
			bool num = false;
			if (charFont.__n4e07408562bedb8b60ce05c1() && NumberFormat != null)
			{
				num = true;
			}
			float result = int.MaxValue;
			for (int i = 0; i < axis.ahxh.Count; i++)
			{
				double value = (double)axis.ahxh[i];
				if (chartTypeEnum == ChartType_Chart.Bar100PercentStacked || chartTypeEnum == ChartType_Chart.Column100PercentStacked)
				{
					value /= 100.0;
					xhme = TextLineFormatCollection.b("", 4);
				}
				value *= Math.Pow(10.0, (int)axis.ahxr().__n6b86b273ff34fce19d6b804e());
				string text;
				if (num)
				{
					text = TextFormatter.cud((object)value, xhme, IstdNumFmtSet);
				}
				else
				{
					text = AxisLabelLayout.pag(axis, (object)value);
				}
				Size le = new Size(axis.ahxw().__n5feceb66ffc86f38d952786c(), axis.ahxw().__nc6f3ac57944a531490cd3990());
				Size size = TextMeasurer2.aemu(axis.ahxw().__n0b918943df0962bc7a1824c0(), text, charFont.__nef2d127de37b942baad06145(), charFont.__n5feceb66ffc86f38d952786c(), le, Alignment.Center, Alignment.Center);
				if (size.Width < result)
				{
					result = size.Width;
				}
			}
			return result;
		}
	}
}
