/*
 * Places a value axis relative to the plot area, then trims the plot-area rectangle so the axis
 * labels and gap fit beside it. ApplyChartState writes a numeric Position code (0 to 3) onto one
 * axis, based on its chart kind and the state of the crossing axis. ShrinkPlotArea and
 * ShrinkPlotAreaByGap read that Position and cut label sizes from the matching side of the
 * rectangle, then normalize it. In ShrinkPlotAreaByGap, Position 3 is handed to ComputeAxisBounds,
 * which trims around the axis's crossing point instead of an edge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Spire.Presentation.Converter.Cells;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial class ChartLayoutHelper
{

	/// <summary>
	/// Sets A_0.Position from A_0's chart kind and from A_1's direction, value kind and crossing
	/// value; chart kinds other than bar, column, line and pie leave Position unchanged.
	/// </summary>
	private static void ApplyChartState(ValueAxis A_0, ValueAxis A_1, ChartBuilder A_2, ChartModel2 A_3)
	{
		ChartType_Chart chartType = A_2.GetSeries(0).GetChartType();
		switch (A_0.GetChartKind())
		{
		// Bar and column default to opposite sides, and a reversed A_1 swaps each of them.
		case ChartKind.Bar:
			A_0.Position = 2;
			if (A_1.IsReversed())
			{
				A_0.Position = 1;
			}
			return;
		case ChartKind.Column:
			A_0.Position = 1;
			if (A_1.IsReversed())
			{
				A_0.Position = 2;
			}
			return;
		// Line charts start at 3 and fall through to the checks below, which may move the axis to
		// an edge.
		case ChartKind.Line:
			A_0.Position = 3;
			break;
		case ChartKind.Pie:
			A_0.Position = 0;
			return;
		default:
			return;
		}

		if (A_1.GetValueKind() == ValueKind.Text)
		{
			A_0.Position = A_1.IsReversed() ? 1 : 2;
		}
		else if (A_1.GetValueKind() == ValueKind.Auto)
		{
			// For an Auto value the crossing value is rewritten: Monday or Wednesday resets it to
			// 0, while Sunday or Tuesday moves it to A_1's minimum, or to 0 for scatter and bubble
			// series.
			if (A_1.GetWeekday() == Weekday.Monday || A_1.GetWeekday() == Weekday.Wednesday)
			{
				A_1.SetValue(0d);
			}
			else if (A_1.GetWeekday() == Weekday.Sunday || A_1.GetWeekday() == Weekday.Tuesday)
			{
				if (!IsScatterOrBubble(chartType))
				{
					A_1.SetValue(A_1.GetMinimum());
				}
				else
				{
					A_1.SetValue(0d);
				}
			}
		}

		// Only Date kinds go further; every other kind keeps the Position chosen above.
		if (A_1.GetValueKind() != ValueKind.Date)
		{
			return;
		}

		if (A_1.GetLabelPosition() != LabelPosition.None
			&& (A_1.GetWeekday() == Weekday.Sunday || A_1.GetWeekday() == Weekday.Tuesday)
			&& A_2.GetSeries(0).GetChartType() != ChartType_Chart.Bubble
			&& A_2.GetSeries(0).GetChartType() != ChartType_Chart.Scatter)
		{
			// For example, 4 items placed between categories give a count of 5; a count of 1 or
			// less becomes 2, so the clamp range [1, count] is never empty.
			int count = MaxItemCount((IList)A_2.GetItems());
			if (A_1.IsBetweenCategories() || A_3.IsManualLayout())
			{
				count++;
			}
			int first = 1;
			if (count <= first)
			{
				count = 2;
			}
			double value = A_1.GetValue();
			if (A_1.GetValueKind() == ValueKind.Text)
			{
				value = count;
			}
			if (value > count)
			{
				value = count;
			}
			else if (value < first)
			{
				value = first;
			}
			bool reversed = A_1.IsReversed();
			// Only a crossing at the first category moves the axis to an edge: a value of 0 clamps
			// to 1 and gives Position 1 (2 when reversed), while other values keep 3.
			if (value == first)
			{
				A_0.Position = reversed ? 2 : 1;
			}
			return;
		}

		// A crossing at or below the minimum moves the axis to an edge.
		double minimum = A_1.GetMinimum();
		if (A_1.GetValue() <= minimum)
		{
			A_0.Position = A_1.IsReversed() ? 2 : 1;
		}
	}

	/// <summary>
	/// Cuts both label sizes, A_3 and A_4, from the side of A_5 named by A_2.Position; A_6 chooses
	/// whether widths or heights are cut.
	/// </summary>
	private static void ShrinkPlotArea(ChartModel2 A_0, RenderContext3 A_1, ValueAxis A_2, Size A_3, Size A_4, ref Rectangle A_5, bool A_6)
	{
		if (!A_6)
		{
			switch (A_2.Position)
			{
			case 1:
				// With manual layout, only the excess over the plot area's stored width is cut:
				// for example, 30 + 20 against a width of 40 moves X right by 10 and narrows the
				// rectangle by 10.
				if (A_0.IsManualLayout())
				{
					Size size = A_0.GetPlotArea().GetSize();
					if (A_3.Width + A_4.Width > size.Width)
					{
						A_5.X += A_3.Width + A_4.Width - size.Width;
						A_5.Width -= A_3.Width + A_4.Width - size.Width;
					}
				}
				else
				{
					A_5.X += A_3.Width;
					A_5.Width -= A_3.Width;
					A_5.X += A_4.Width;
					A_5.Width -= A_4.Width;
				}
				break;
			case 2:
				A_5.Width -= A_3.Width;
				A_5.Width -= A_4.Width;
				break;
			}
		}
		else
		{
			switch (A_2.Position)
			{
			case 1:
				A_5.Height -= A_3.Height;
				A_5.Height -= A_4.Height;
				break;
			case 2:
				A_5.Y += A_3.Height;
				A_5.Height -= A_3.Height;
				A_5.Y += A_4.Height;
				A_5.Height -= A_4.Height;
				break;
			case 3:
				if (A_0.IsManualLayout())
				{
					A_5.Height -= 5;
				}
				break;
			}
		}
		MathUtil.Normalize(ref A_5);
	}

	/// <summary>
	/// Like ShrinkPlotArea, but cuts one label size A_3 plus the gap A_4, and cuts heights when A_6
	/// is false.
	/// </summary>
	private static void ShrinkPlotAreaByGap(ChartModel2 A_0, RenderContext3 A_1, ValueAxis A_2, Size A_3, int A_4, ref Rectangle A_5, bool A_6)
	{
		if (!A_6)
		{
			// With manual layout and visible labels, Position is cleared to 0, so the switch below
			// cuts nothing and only normalization runs.
			if (A_0.IsManualLayout() && A_2.GetLabelPosition() != LabelPosition.None)
			{
				A_2.Position = 0;
				A_2.SetFillKind(FillKind3.None);
				A_2.SetValue(FillKind3.None);
				A_4 = 0;
			}
			switch (A_2.Position)
			{
			case 1:
				A_5.Height -= A_3.Height + A_4;
				break;
			case 2:
				// Manual layout without labels also takes ElementSpacing off the height.
				if (A_0.IsManualLayout() && A_2.GetLabelPosition() == LabelPosition.None)
				{
					A_5.Y += A_3.Height + A_4;
					A_5.Height -= A_3.Height + A_4 + ElementSpacing;
				}
				else
				{
					A_5.Y += A_3.Height + A_4;
					A_5.Height -= A_3.Height + A_4;
				}
				break;
			case 3:
				if (A_0.IsManualLayout() && A_2.GetLabelPosition() == LabelPosition.None)
				{
					A_5.Height -= ElementSpacing;
				}
				else
				{
					ComputeAxisBounds(ChartLabelLayout3.ResolveLabelStyle(A_2), ref A_5, A_6, A_3, A_4);
				}
				break;
			}
		}
		else
		{
			switch (A_2.Position)
			{
			case 1:
				if (A_0.IsManualLayout())
				{
					Size size = A_0.GetPlotArea().GetSize();
					if (A_3.Width + A_4 > size.Width)
					{
						A_5.X += A_3.Width + A_4 - size.Width;
						A_5.Width -= A_3.Width + A_4 - size.Width;
					}
				}
				else
				{
					A_5.X += A_3.Width + A_4;
					A_5.Width -= A_3.Width + A_4;
				}
				break;
			case 2:
				A_5.Width -= A_3.Width + A_4;
				break;
			case 3:
				ComputeAxisBounds(ChartLabelLayout3.ResolveLabelStyle(A_2), ref A_5, A_6, A_3, A_4);
				break;
			}
		}
		MathUtil.Normalize(ref A_5);
	}

	/// <summary>
	/// Trims A_1 so labels of size A_3 plus the gap A_4 fit before the axis crossing point; A_2
	/// selects the horizontal direction.
	/// </summary>
	internal static void ComputeAxisBounds(ValueAxis A_0, ref Rectangle A_1, bool A_2, Size A_3, int A_4)
	{
		Size size = new Size(A_3.Width, A_3.Height);
		size.Width += A_4;
		size.Height += A_4;
		float length = A_2 ? A_1.Width : A_1.Height;

		// Logarithmic axes go through ToLogScale before interpolation; a Text kind puts the
		// crossing at the maximum, and the value is clamped to [minimum, maximum].
		double value = A_0.IsLogarithmic() ? MathUtil.ToLogScale(A_0.GetValue()) : A_0.GetValue();
		double maximum = A_0.IsLogarithmic() ? MathUtil.ToLogScale(A_0.GetMaximum()) : A_0.GetMaximum();
		double minimum = A_0.IsLogarithmic() ? MathUtil.ToLogScale(A_0.GetMinimum()) : A_0.GetMinimum();
		if (A_0.GetValueKind() == ValueKind.Text)
		{
			value = maximum;
		}
		if (value > maximum)
		{
			value = maximum;
		}
		if (value < minimum)
		{
			value = minimum;
		}
		// Distance of the crossing from the minimum end: for example, 0.1 of a 200-unit width
		// gives 20.
		float offset = (float)((value - minimum) / (maximum - minimum) * length);

		if (A_2)
		{
			Rectangle rectangle = new Rectangle(A_1.X, A_1.Y, A_1.Width, A_1.Height);
			// Each pass restarts from the original rectangle, cuts the overflow, then rescales
			// offset to the new width: with width 200, offset 20 and label 50, pass one gives
			// offset 17 and pass two cuts 33, giving width 167.
			for (int pass = 2; pass > 0; pass--)
			{
				A_1 = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
				int overflow = (int)(size.Width - offset);
				if (overflow > 0)
				{
					// When not reversed, the cut comes off the left by moving X; when reversed,
					// only the right end is cut.
					if (!A_0.IsReversed())
					{
						A_1.X += overflow;
						A_1.Width -= overflow;
					}
					else
					{
						A_1.Width -= overflow;
					}
				}
				offset = A_1.Width * offset / rectangle.Width;
			}
		}
		else
		{
			Rectangle rectangle2 = new Rectangle(A_1.X, A_1.Y, A_1.Width, A_1.Height);
			for (int pass = 2; pass > 0; pass--)
			{
				A_1 = new Rectangle(rectangle2.X, rectangle2.Y, rectangle2.Width, rectangle2.Height);
				int overflow = (int)(size.Height - offset);
				if (overflow > 0)
				{
					// Vertically, the non-reversed case trims the bottom and the reversed case
					// moves the top down.
					if (!A_0.IsReversed())
					{
						A_1.Height -= overflow;
					}
					else
					{
						A_1.Y += overflow;
						A_1.Height -= overflow;
					}
				}
				offset = A_1.Height * offset / rectangle2.Height;
			}
		}
	}
}
