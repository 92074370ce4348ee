/*
 * Picks axis steps and bounds from a value's size, and sorts chart types into groups.
 * SplitNumberParts reads the leading digits of the value's absolute value as text and rounds them
 * up into a step and an upper bound. NormalizeMagnitudeUp and NormalizeMagnitudeDown move a step
 * along 1, 2, 5, 10 by its leading digit. All three read text that uses the current culture's
 * decimal separator. The predicates sort chart types into 100% stacked, stacked and bubble.
 */
using System;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct AxisLabelLayout
{
	private static void SplitNumberParts(double value, out double step, out double bound)
	{
		char cLSdSeparator = Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		value = Math.Abs(value);
		step = 1.0;
		bound = 1.0;
		string text = value.ToString();
		string str = "";
		// A string in exponent form has its mantissa split off, and the exponent is added back to
		// both results at the end, so the digit logic only sees the mantissa.
		if (text.IndexOf("E") > 0)
		{
			string[] array = text.Split('E');
			text = array[0];
			str = "E" + array[1];
		}
		// num is the first digit and num2 the next digit, skipping the decimal separator. A
		// one-digit string leaves num2 at zero.
		int num = int.Parse(text[0].ToString());
		int num2 = 0;
		if (text.Length > 1)
		{
			if (text[1] == cLSdSeparator)
			{
				num2 = int.Parse(text[2].ToString());
			}
			else
			{
				num2 = int.Parse(text[1].ToString());
			}
		}
		bool restIsZero = true;
		for (int i = 1; i < text.Length - 1; i++)
		{
			if (text[i] != cLSdSeparator && int.Parse(text[i].ToString()) != 0)
			{
				restIsZero = false;
			}
		}
		// A leading 1 gives a step of 1 or 2 and rounds num2 up to the next even digit. A leading
		// 5 or more steps num to the next digit with a step of 10. A leading 2 to 4 gives a step
		// of 5, and num2 becomes 5 or rounds num up.
		if (num == 1)
		{
			step = restIsZero ? 1.0 : 2.0;
			// For example, num2 3 becomes 4, and num2 4 becomes 6, always strictly above the old
			// digit.
			num2 = (num2 / 2 + 1) * 2;
		}
		else if (num >= 5)
		{
			num++;
			step = 10.0;
			num2 = 0;
		}
		else
		{
			if (num2 % 5 > 0)
			{
				num++;
				num2 = 0;
			}
			else
			{
				num2 = 5;
			}
			step = 5.0;
		}
		// num5 is the count of integer digits: the separator's index, or the whole length when
		// there is no separator.
		int num5 = text.Length;
		int num6 = text.IndexOf(cLSdSeparator, 0);
		if (num6 > 0)
		{
			num5 = num6;
		}
		// Example: 347 gives num 3 and num2 4. Since 4 % 5 is not 0, num becomes 4 and num2
		// becomes 0. With num5 3, step is 5*10=50 and bound is 40*10=400.
		step *= Math.Pow(10.0, num5 - 2);
		bound = (num * 10 + num2) * Math.Pow(10.0, num5 - 2);
		if (str != "")
		{
			step = Convert.ToDouble(step.ToString() + str);
			bound = Convert.ToDouble(bound.ToString() + str);
		}
	}

	private static void NormalizeMagnitudeUp(ref double value)
	{
		char cLSdSeparator = Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		bool flag = true;
		if (value < 0.0)
		{
			flag = false;
		}
		value = Math.Abs(value);
		int num = 1;
		if (value > 1.0)
		{
			string text = value.ToString();
			num = int.Parse(text[0].ToString());
		}
		else if (value == 0.0)
		{
			value = 0.0;
			return;
		}
		if (value < 1.0)
		{
			string text2 = value.ToString();
			for (int i = 0; i < text2.Length; i++)
			{
				if (text2[i] == '0' || text2[i] == cLSdSeparator)
				{
					continue;
				}
				num = int.Parse(text2[i].ToString());
				break;
			}
		}
		// A leading 1 or 5 doubles the value and any other digit multiplies it by 2.5, so 1 goes
		// to 2, 2 to 5 and 5 to 10. The sign is put back afterwards.
		if (num == 1 || num == 5)
		{
			value = 2.0 * value;
		}
		else
		{
			value = value * 5.0 / 2.0;
		}
		if (!flag)
		{
			value = -value;
		}
	}

	private static void NormalizeMagnitudeDown(ref double value)
	{
		char cLSdSeparator = Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		bool flag = true;
		if (value < 0.0)
		{
			flag = false;
		}
		value = Math.Abs(value);
		int num = 1;
		if (value > 1.0)
		{
			string text = value.ToString();
			num = int.Parse(text[0].ToString());
		}
		else if (value == 0.0)
		{
			value = 0.0;
			return;
		}
		if (value < 1.0)
		{
			string text2 = value.ToString();
			for (int i = 0; i < text2.Length; i++)
			{
				if (text2[i] == '0' || text2[i] == cLSdSeparator)
				{
					continue;
				}
				num = int.Parse(text2[i].ToString());
				break;
			}
		}
		// This reverses the upward step: a leading 1 or 2 halves the value and other digits
		// multiply by 0.4, so 5 goes to 2, 2 to 1 and 1 to 0.5.
		if (num == 1 || num == 2)
		{
			value = value / 2.0;
		}
		else
		{
			value = value * 2.0 / 5.0;
		}
		if (!flag)
		{
			value = -value;
		}
	}

	/// <summary>
	/// True only for the fourteen 100% stacked types listed. Plain stacked types are checked by
	/// IsStacked.
	/// </summary>
	internal static bool IsPercentStacked(ChartType_Chart chartType_Chart_0)
	{
		switch (chartType_Chart_0)
		{
		case ChartType_Chart.Line100PercentStacked:
		case ChartType_Chart.Line100PercentStackedWithDataMarkers:
		case ChartType_Chart.Column100PercentStacked:
		case ChartType_Chart.Bar100PercentStacked:
		case ChartType_Chart.Area100PercentStacked:
		case ChartType_Chart.Pyramid100PercentStacked:
		case ChartType_Chart.PyramidBar100PercentStacked:
		case ChartType_Chart.Cone100PercentStacked:
		case ChartType_Chart.ConicalBar100PercentStacked:
		case ChartType_Chart.Cylinder100PercentStacked:
		case ChartType_Chart.CylindricalBar100PercentStacked:
		case ChartType_Chart.Column3D100PercentStacked:
		case ChartType_Chart.Bar3D100PercentStacked:
		case ChartType_Chart.Area3D100PercentStacked:
			return true;
		}
		return false;
	}

	private static bool IsStacked(ChartType_Chart chartType_Chart_0)
	{
		switch (chartType_Chart_0)
		{
		case ChartType_Chart.LineStacked:
		case ChartType_Chart.LineStackedWithDataMarkers:
		case ChartType_Chart.ColumnStacked:
		case ChartType_Chart.BarStacked:
		case ChartType_Chart.AreaStacked:
		case ChartType_Chart.PyramidStacked:
		case ChartType_Chart.PyramidBarStacked:
		case ChartType_Chart.ConeStacked:
		case ChartType_Chart.ConicalBarStacked:
		case ChartType_Chart.CylinderStacked:
		case ChartType_Chart.CylindricalBarStacked:
		case ChartType_Chart.Column3DStacked:
		case ChartType_Chart.Bar3DStacked:
		case ChartType_Chart.Area3DStacked:
			return true;
		}
		return false;
	}

	private static bool IsBubble(ChartType_Chart chartType_Chart_0)
	{
		return chartType_Chart_0 == ChartType_Chart.Bubble3D || chartType_Chart_0 == ChartType_Chart.Bubble;
	}
}
