/*
 * Helpers for laying out chart axes: they classify chart types as horizontal bars, rotate axis
 * titles and tick labels, and place an axis title beside a rectangle. They also map an axis
 * crossing value to a coordinate along a span. Each title method takes an orientation flag and
 * inverts it when the axis position is Weekday.Monday or Weekday.Wednesday, then picks its branch
 * from the result. ReserveTitleArea stores the title frame size that PlaceTitle later reads, so it
 * must run first on a given axis. The crossing methods clamp the crossing value, write it back to
 * the axis, and return a float coordinate.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ChartLayoutHelper
{

    /// <summary>
    /// Returns true only for the bar variants listed below (plain, stacked, 100% stacked, 3D,
    /// pyramid, conical and cylindrical). Every other chart type returns false, whether or not it
    /// is listed.
    /// </summary>
    internal static bool IsHorizontalBar(Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart A_0)
    {
        switch (A_0)
        {
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bar:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.BarStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bar100PercentStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bar3DClustered:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bar3DStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bar3D100PercentStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.PyramidBar:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.PyramidBarStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.PyramidBar100PercentStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.ConicalBar:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.ConicalBarStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.ConicalBar100PercentStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.CylindricalBar:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.CylindricalBarStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.CylindricalBar100PercentStacked:
                return true;
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.ConicalColumn3D:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Cylinder:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.CylinderStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Cylinder100PercentStacked:
                return false;
        }
        return false;
    }

    /// <summary>
    /// Turns the axis title 90 degrees only when the adjusted flag is set and the title allows
    /// automatic rotation. A title whose rotation is not automatic keeps its own setting.
    /// </summary>
    private static void RotateTitle(ValueAxis A_0, bool A_1)
    {
        A_0.GetChart();
        if (A_0.GetPosition() == Weekday.Monday)
        {
            // The position checks use two different values, so at most one of these inversions
            // applies to a given position.
            A_1 = !A_1;
        }
        if (A_0.GetPosition() == Weekday.Wednesday)
        {
            A_1 = !A_1;
        }
        if (A_1 && A_0.GetTitle().AutoRotate)
        {
			A_0.GetTitle().SetRotation(90);
        }
    }

    /// <summary>
    /// Follows the same flag rule as RotateTitle, but applies it to the tick labels and their
    /// IsAutoRotate setting.
    /// </summary>
    private static void RotateTickLabels(ValueAxis A_0, bool A_1)
    {
        A_0.GetChart();
        if (A_0.GetPosition() == Weekday.Monday)
        {
            A_1 = !A_1;
        }
        if (A_0.GetPosition() == Weekday.Wednesday)
        {
            A_1 = !A_1;
        }
        if (A_1 && A_0.GetTickLabels().IsAutoRotate())
        {
			A_0.GetTickLabels().SetRotation(90);
        }
    }

    /// <summary>
    /// Cuts the title's space out of the ref rectangle A_1 and records the title size A_3 on the
    /// title frame. With the adjusted flag set, the title sits beside the rectangle: on the left
    /// for the primary axis, on the right otherwise. Without the flag, it sits on the bottom for
    /// the primary axis and on the top otherwise.
    /// </summary>
    private static void ReserveTitleArea(ValueAxis A_0, ref Rectangle A_1, bool A_2, Size A_3)
    {
        Size size = new Size(A_3.Width, A_3.Height);
        A_0.GetChart();
        if (A_0.GetPosition() == Weekday.Monday)
        {
            A_2 = !A_2;
        }
        if (A_0.GetPosition() == Weekday.Wednesday)
        {
            A_2 = !A_2;
        }
        if (A_2)
        {
            if (A_0.IsPrimary)
            {
				// Example: X 10, Width 200, title width 30 and a spacing of 5 give X 45 and Width
				// 165. The title starts at the old X of 10.
				A_0.GetTitle().GetFrame().Bounds.X = A_1.X;
                A_1.X += size.Width + ElementSpacing;
                A_1.Width -= size.Width + ElementSpacing;
            }
            else
            {
				// The title X is taken from the right edge before the width shrinks, so the title
				// lands inside the area being given up.
				A_0.GetTitle().GetFrame().Bounds.X = A_1.Right - size.Width;
                A_1.Width -= size.Width + ElementSpacing;
            }
        }
        else
        {
            if (A_0.IsPrimary)
            {
				A_0.GetTitle().GetFrame().Bounds.Y = A_1.Bottom - size.Height;
                A_1.Height -= size.Height + ElementSpacing;
            }
            else
            {
				A_0.GetTitle().GetFrame().Bounds.Y = A_1.Y;
                A_1.Y += size.Height + ElementSpacing;
                A_1.Height -= size.Height + ElementSpacing;
            }
        }
		// The size is set last because the branches above only set one coordinate. PlaceTitle
		// reads this size.
		A_0.GetTitle().GetFrame().Bounds.Size = size;
    }

    /// <summary>
    /// Moves the title just outside the final rectangle A_1, on the same side that ReserveTitleArea
    /// chose. Each branch sets only one coordinate and returns. The KeepInside checks pull the
    /// title back within the chart's width or height, at ElementMargin from the edge, when it would
    /// not fit.
    /// </summary>
    private static void PlaceTitle(ValueAxis A_0, Rectangle A_1, bool A_2)
    {
		Size size = A_0.GetTitle().GetFrame().Bounds.Size;
        Size size2 = new Size(size.Width, size.Height);
		ChartModel2 worksheet = A_0.GetChart();
        if (A_0.GetPosition() == Weekday.Monday)
        {
            A_2 = !A_2;
        }
        if (A_0.GetPosition() == Weekday.Wednesday)
        {
            A_2 = !A_2;
        }
        if (A_2)
        {
            if (A_0.IsPrimary)
            {
                if (A_0.GetTitle().GetFrame().KeepInsideHorizontally())
                {
					// When kept inside, the left title touches the rectangle with no margin.
					// Otherwise ElementMargin separates them.
					A_0.GetTitle().GetFrame().Bounds.X = A_1.X - size2.Width;
                    return;
                }
                A_0.GetTitle().GetFrame().Bounds.X = A_1.X - size2.Width - ElementMargin;
                return;
            }
            // Room on the right is the chart width minus the rectangle's right edge. The title
            // goes there if that room covers the title plus the margin, or if it is not kept
            // inside.
            if (worksheet.GetWidth() - A_1.Right >= size2.Width + ElementMargin || !A_0.GetTitle().GetFrame().KeepInsideHorizontally())
            {
				A_0.GetTitle().GetFrame().Bounds.X = A_1.Right;
                return;
            }
			A_0.GetTitle().GetFrame().Bounds.X = worksheet.GetWidth() - size2.Width - ElementMargin;
        }
        else
        {
            if (A_0.IsPrimary)
            {
                if (worksheet.GetHeight() - A_1.Bottom >= size2.Height + ElementMargin || !A_0.GetTitle().GetFrame().KeepInsideVertically())
                {
					A_0.GetTitle().GetFrame().Bounds.Y = A_1.Bottom;
                    return;
                }
				A_0.GetTitle().GetFrame().Bounds.Y = worksheet.GetHeight() - size2.Height - ElementMargin;
                return;
            }
            // The space above the rectangle is just its Y. If that space is too small for a title
            // that must stay inside, the title is pinned at ElementMargin from the top.
            if (A_1.Y >= size2.Height + ElementMargin || !A_0.GetTitle().GetFrame().KeepInsideVertically())
            {
				A_0.GetTitle().GetFrame().Bounds.Y = A_1.Y - size2.Height;
                return;
            }
			A_0.GetTitle().GetFrame().Bounds.Y = ElementMargin;
        }
    }

    /// <summary>
    /// Centers the title on the plot frame along the other direction. Example: a plot at Y 50 with
    /// height 300 and a title height of 100 puts the title's Y at 50 + (300 - 100) / 2 = 150.
    /// </summary>
    private static void CenterTitle(ValueAxis A_0, bool A_1)
    {
		ChartModel2 worksheet = A_0.GetChart();
        if (A_0.GetPosition() == Weekday.Monday)
        {
            A_1 = !A_1;
        }
        if (A_0.GetPosition() == Weekday.Wednesday)
        {
            A_1 = !A_1;
        }
        if (A_1)
        {
			A_0.GetTitle().GetFrame().Bounds.Y = worksheet.GetPlotFrame().Bounds.Y + (worksheet.GetPlotFrame().Bounds.Height - A_0.GetTitle().GetFrame().Bounds.Height) / 2;
            return;
        }
		A_0.GetTitle().GetFrame().Bounds.X = worksheet.GetPlotFrame().Bounds.X + (worksheet.GetPlotFrame().Bounds.Width - A_0.GetTitle().GetFrame().Bounds.Width) / 2;
    }

    /// <summary>
    /// Converts the crossing value to a coordinate within the span that starts at A_1 and is A_2
    /// long. The direction comes from A_3 XOR IsReversed. Min, max and crossing values are mapped
    /// through MathUtil.ToLogScale on log axes. A Maximum cross type forces the crossing to the
    /// maximum. The crossing is then clamped to the range and stored back on the axis.
    /// </summary>
    internal static float GetValueCrossPosition(ValueAxis A_0, int A_1, int A_2, bool A_3)
    {
        bool flag;
        if (A_3)
        {
            flag = !A_0.IsReversed();
        }
        else
        {
            flag = A_0.IsReversed();
        }
        double num;
        if (A_0.IsLogScale())
        {
            num = MathUtil.ToLogScale(A_0.GetCrossesAt());
        }
        else
        {
            num = A_0.GetCrossesAt();
        }
        double num2;
        if (A_0.IsLogScale())
        {
            num2 = MathUtil.ToLogScale(A_0.GetMaxValue());
        }
        else
        {
            num2 = A_0.GetMaxValue();
        }
        double num3;
        if (A_0.IsLogScale())
        {
            num3 = MathUtil.ToLogScale(A_0.GetMinValue());
        }
        else
        {
            num3 = A_0.GetMinValue();
        }
        if (A_0.GetCrossType() == ValueKind.Maximum)
        {
            num = num2;
        }
        if (num > num2)
        {
            num = num2;
        }
        if (num < num3)
        {
            num = num3;
        }
        if (A_0.IsLogScale())
        {
            // The crossing value is stored back in axis units, so a log axis converts it back from
            // the log scale first.
            A_0.SetCrossValue(MathUtil.FromLogScale(num));
        }
        else
        {
            A_0.SetCrossValue(num);
        }
        // Example: min 0, max 100, crossing 25, start 10 and length 200 give 10 + 0.25 * 200 = 60
        // when the flag is set. Otherwise they give 10 + 0.75 * 200 = 160.
        if (flag)
        {
            return (float)(A_1 + (num - num3) / (num2 - num3) * A_2);
        }
        return (float)(A_1 + (num2 - num) / (num2 - num3) * A_2);
    }

    /// <summary>
    /// Does the same for a category or date axis, using the series in A_4. With no series it
    /// returns 0. Here the set flag measures from the far end of the span, which is the reverse of
    /// GetValueCrossPosition.
    /// </summary>
    internal static float GetCategoryCrossPosition(ValueAxis A_0, int A_1, int A_2, bool A_3, ChartBuilder A_4)
    {
        if (A_4.Count == 0)
        {
            return 0f;
        }
        bool flag;
        if (A_3)
        {
            flag = !A_0.IsReversed();
        }
        else
        {
            flag = A_0.IsReversed();
        }
        ChartModel2 chart = A_0.GetChart();
        // On a date axis, max and min are taken as whole numbers. When categories sit between tick
        // marks, max is extended by one date unit before the span count is computed. Otherwise a
        // zero count is raised to 1.
        if (A_0.GetLabelPosition() == LabelPosition.Date)
        {
            PairedIndex index = A_0.GetDateIndex();
            int max = (int)A_0.GetMaxValue();
            int min = (int)A_0.GetMinValue();
            int count;
            if (A_0.IsBetweenCategories() || chart.IsBetweenCategories())
            {
                max = ChartLabelLayout3.AddDateUnits(index, index, 1, max, chart.Is1904DateSystem());
                count = ChartLabelLayout3.CalculateDateDifference(index, max, min, A_0.GetChart().Is1904DateSystem());
            }
            else
            {
                count = ChartLabelLayout3.CalculateDateDifference(index, max, min, A_0.GetChart().Is1904DateSystem());
                if (count == 0)
                {
                    count = 1;
                }
            }
            // The crossing is passed through TruncateDateToUnit before the Maximum override and
            // the clamp to [min, max].
            int cross = ChartLabelLayout3.TruncateDateToUnit(index, (int)A_0.GetCrossesAt(), chart.Is1904DateSystem());
            if (A_0.GetCrossType() == ValueKind.Maximum)
            {
                cross = max;
            }
            if (cross > max)
            {
                cross = max;
            }
            else if (cross < min)
            {
                cross = min;
            }
            A_0.SetCrossValue((double)cross);
            if (flag)
            {
                // Example: a count of 10, a crossing difference of 3, start 0 and length 100 give
                // 70 here, or 30 on the line below.
                return A_1 + A_2 - (float)ChartLabelLayout3.CalculateDateDifference(index, cross, min, A_0.GetChart().Is1904DateSystem()) / (float)count * A_2;
            }
            return A_1 + (float)ChartLabelLayout3.CalculateDateDifference(index, cross, min, A_0.GetChart().Is1904DateSystem()) / (float)count * A_2;
        }
        // The category count is the largest item count among the series, plus one when categories
        // sit between ticks. It is at least 2, so the divisor num - 1 further down is never zero.
        // The crossing is clamped to [1, num].
        int num = MaxItemCount((IList)A_4.GetSeriesValues());
        if (A_0.IsBetweenCategories() || chart.IsBetweenCategories())
        {
            num++;
        }
        if (num <= 1)
        {
            num = 2;
        }
        double num2 = A_0.GetCrossesAt();
        if (A_0.GetCrossType() == ValueKind.Maximum)
        {
            num2 = num;
        }
        if (num2 > num)
        {
            num2 = num;
        }
        else if (num2 < 1)
        {
            num2 = 1;
        }
        // When the first series has numeric categories, the value-axis computation is used on the
        // axis's own min and max. The direction is flipped compared with GetValueCrossPosition.
        if (A_4.GetSeries(0).HasNumericCategories())
        {
            double num3;
            if (A_0.IsLogScale())
            {
                num3 = MathUtil.ToLogScale(A_0.GetCrossesAt());
            }
            else
            {
                num3 = A_0.GetCrossesAt();
            }
            double num4;
            if (A_0.IsLogScale())
            {
                num4 = MathUtil.ToLogScale(A_0.GetMaxValue());
            }
            else
            {
                num4 = A_0.GetMaxValue();
            }
            double num5;
            if (A_0.IsLogScale())
            {
                num5 = MathUtil.ToLogScale(A_0.GetMinValue());
            }
            else
            {
                num5 = A_0.GetMinValue();
            }
            if (A_0.GetCrossType() == ValueKind.Maximum)
            {
                num3 = num4;
            }
            if (num3 > num4)
            {
                num3 = num4;
            }
            if (num3 < num5)
            {
                num3 = num5;
            }
            if (A_0.IsLogScale())
            {
                A_0.SetCrossValue(MathUtil.FromLogScale(num3));
            }
            else
            {
                A_0.SetCrossValue(num3);
            }
            if (flag)
            {
                return (float)(A_1 + (num4 - num3) / (num4 - num5) * A_2);
            }
            return (float)(A_1 + (num3 - num5) / (num4 - num5) * A_2);
        }
        A_0.SetCrossValue(num2);
        // Example: 5 categories, crossing 2, start 0 and length 400 give (5 - 2) / 4 * 400 = 300
        // when the flag is set. Otherwise they give (2 - 1) / 4 * 400 = 100.
        if (flag)
        {
            return (float)(A_1 + (num - num2) / (num - 1) * A_2);
        }
        return (float)(A_1 + (num2 - 1) / (num - 1) * A_2);
    }
}
