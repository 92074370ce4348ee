/*
 * Sizes a chart's plot area before it is drawn, working on the content rectangle passed by
 * reference. For pie-of-pie and bar-of-pie charts it pads the rectangle for both series, then
 * derives the main pie diameter, the secondary plot diameter and the gap from the rectangle's
 * width, capped by half its height, and stores them on the chart model. For other charts with
 * labels, it gives each active axis a measuring cell. Under automatic layout it also shrinks the
 * rectangle by the largest label found on either axis plus padding, then normalizes the rectangle
 * and keeps it at least 15 by 15.
 */
using System;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using Spire.Presentation.Collections;
using System.Drawing;


internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Both series are inspected, so a combination chart takes its split-pie settings or label
    /// margins from whichever series provides them.
    /// </summary>
    private static void FitChartLabels(RenderContext3 renderer, ChartModel chartRender, ChartSeries2 chartOption1, ChartSeries2 chartOption2, ref Rectangle contentRect)
    {
        if (chartOption1.IsPieOfPie() || chartOption2.IsPieOfPie())
        {
            ChartType_Chart chartType_Chart = chartOption1.GetChartType();
            ChartType_Chart chartType_Chart2 = chartOption2.GetChartType();
            // Defaults of 75 and 100 percent of the pie diameter are used until a series of the
            // matching split-pie type overrides them.
            int secondPlotSize = 75;
            int gapWidth = 100;
            PieLabelLayout.ApplyChartPadding(chartRender, ref contentRect, chartOption1);
            PieLabelLayout.ApplyChartPadding(chartRender, ref contentRect, chartOption2);

            if (chartType_Chart == ChartType_Chart.PiePie || chartType_Chart2 == ChartType_Chart.PiePie)
            {
                if (chartType_Chart == ChartType_Chart.PiePie)
                {
                    secondPlotSize = chartOption1.GetSecondPlotSize();
                    gapWidth = chartOption1.GetGapWidth();
                }
                // When both series are of this type, the second series' values win because they
                // are read last.
                if (chartType_Chart2 == ChartType_Chart.PiePie)
                {
                    secondPlotSize = chartOption2.GetSecondPlotSize();
                    gapWidth = chartOption2.GetGapWidth();
                }
                // The width must hold two pies of 100 percent each, two secondary-plot widths and
                // the gap, all as percentages of the diameter. For example, width 500 with 75 and
                // 100 gives 50000 / 450 = 111 in integer math.
                int num = 100 * contentRect.Width / (200 + 2 * secondPlotSize + gapWidth);
                // With height 200, half is 100, which is less than 111, so the diameter becomes
                // 100. The secondary plot is then 75 and the gap 100.
                if (num > contentRect.Height / 2)
                {
                    chartRender.SetPieDiameter(contentRect.Height / 2);
                }
                else
                {
                    chartRender.SetPieDiameter(num);
                }
                chartRender.SetSecondPlotDiameter((int)(chartRender.GetPieDiameter() * secondPlotSize / 100f));
                chartRender.SetGapWidth((int)(chartRender.GetPieDiameter() * gapWidth / 100f));
                return;
            }

            // Pie-type charts that are neither kind of split pie only get normalized. They skip
            // the label sizing below.
            if (chartType_Chart != ChartType_Chart.PieBar && chartType_Chart2 != ChartType_Chart.PieBar)
            {
                MathHelper3.NormalizeRect(ref contentRect);
                return;
            }

            if (chartType_Chart == ChartType_Chart.PieBar)
            {
                secondPlotSize = chartOption1.GetSecondPlotSize();
                gapWidth = chartOption1.GetGapWidth();
            }
            if (chartType_Chart2 == ChartType_Chart.PieBar)
            {
                secondPlotSize = chartOption2.GetSecondPlotSize();
                gapWidth = chartOption2.GetGapWidth();
            }
            // The bar-of-pie layout uses one secondary-plot width and half the gap. For example,
            // width 500 with 75 and 100 gives 50000 / (200 + 75 + 50) = 153.
            int num2 = 100 * contentRect.Width / (200 + secondPlotSize + gapWidth / 2);
            if (num2 > contentRect.Height / 2)
            {
                chartRender.SetPieDiameter(contentRect.Height / 2);
            }
            else
            {
                chartRender.SetPieDiameter(num2);
            }
            chartRender.SetSecondPlotDiameter((int)(chartRender.GetPieDiameter() * secondPlotSize / 100f));
            // The stored gap is halved here as well, to match the half gap counted in the width
            // formula.
            chartRender.SetGapWidth((int)(chartRender.GetPieDiameter() * gapWidth / 100f / 2f));
            return;
        }

        // With no labels on either series, the rectangle is returned unchanged and is neither
        // normalized nor clamped.
        if (!chartOption1.HasLabels() && !chartOption2.HasLabels())
        {
            return;
        }

        // Labels are measured in a cell one fifth of the unit width wide and one unit high. The
        // same cell is stored on each axis.
        SizeF unitSize = new SizeF(chartRender.GetUnitWidth() * 0.2f, (float)chartRender.GetUnitHeight());
        bool flag = chartRender.GetPrimaryAxis().GetKind() != ChartKind.None;
        bool flag2 = chartRender.GetSecondaryAxis().GetKind() != ChartKind.None;

        if (chartRender.GetLayoutOptions().IsAutomatic())
        {
            Size left = Size.Empty;
            int num3 = 0;
            int num4 = 0;
            if (chartOption1.HasLabels() && flag)
            {
                chartRender.GetPrimaryAxis().UnitWidth = unitSize.Width;
                chartRender.GetPrimaryAxis().UnitHeight = unitSize.Height;
                // The padding is half the measured width of a resolved string in the axis font.
                Size spacing = TextMeasurer2.MeasureText(renderer, TextLineFormatCollection.ResolveString("", 17), chartRender.GetPrimaryAxis().GetTextFormat().GetFont());
                chartRender.GetPrimaryAxis().GetTextFormat().SetPadding(spacing.Width / 2);
                num3 = chartRender.GetPrimaryAxis().GetTextFormat().GetPadding();
                int num2 = 0;
                // Every item label is measured, and the running maximum width and height are kept
                // across both axes.
                while (num2 < chartRender.GetPrimaryAxis().Items.Count)
                {
                    string text = chartRender.GetPrimaryAxis().Items[num2].ToString();
                    Font fHG = chartRender.GetPrimaryAxis().GetTextFormat().GetFont();
                    int weight = chartRender.GetPrimaryAxis().GetTextFormat().GetWeight();
                    Size a = TextMeasurer2.MeasureString(chartRender.GetRenderContext(), text, weight, fHG, unitSize, TextAlignment.Center, TextAlignment.Center);
                    if (a.Width > left.Width)
                    {
                        left.Width = a.Width;
                    }
                    if (a.Height > left.Height)
                    {
                        left.Height = a.Height;
                    }
                    num2++;
                }
            }
            if (chartOption2.HasLabels() && flag2)
            {
                chartRender.GetSecondaryAxis().UnitWidth = unitSize.Width;
                chartRender.GetSecondaryAxis().UnitHeight = unitSize.Height;
                Size spacing2 = TextMeasurer2.MeasureText(renderer, TextLineFormatCollection.ResolveString("", 17), chartRender.GetSecondaryAxis().GetTextFormat().GetFont());
                chartRender.GetSecondaryAxis().GetTextFormat().SetPadding(spacing2.Width / 2);
                num4 = chartRender.GetSecondaryAxis().GetTextFormat().GetPadding();
                int num5 = 0;
                while (num5 < chartRender.GetSecondaryAxis().Items.Count)
                {
                    string text2 = chartRender.GetSecondaryAxis().Items[num5].ToString();
                    Font fHG2 = chartRender.GetSecondaryAxis().GetTextFormat().GetFont();
                    int weight2 = chartRender.GetSecondaryAxis().GetTextFormat().GetWeight();
                    Size a = TextMeasurer2.MeasureString(chartRender.GetRenderContext(), text2, weight2, fHG2, unitSize, TextAlignment.Center, TextAlignment.Center);
                    if (a.Width > left.Width)
                    {
                        left.Width = a.Width;
                    }
                    if (a.Height > left.Height)
                    {
                        left.Height = a.Height;
                    }
                    num5++;
                }
            }
            // Padding is added only when at least one label was measured, using the larger of the
            // two axes' paddings.
            if (left != Size.Empty)
            {
                if (num3 < num4)
                {
                    num3 = num4;
                }
                left.Width += num3;
                left.Height += num3;
            }
            // A negative Inflate trims the measured size from each side, so both dimensions shrink
            // by twice that amount.
            contentRect.Inflate(-left.Width, -left.Height);
        }
        else
        {
            // Under manual layout the axes still receive their measuring cell, but the rectangle
            // is not shrunk.
            if (chartOption1.HasLabels() && flag)
            {
                chartRender.GetPrimaryAxis().UnitWidth = unitSize.Width;
                chartRender.GetPrimaryAxis().UnitHeight = unitSize.Height;
            }
            if (chartOption2.HasLabels() && flag2)
            {
                chartRender.GetSecondaryAxis().UnitWidth = unitSize.Width;
                chartRender.GetSecondaryAxis().UnitHeight = unitSize.Height;
            }
        }

        MathHelper3.NormalizeRect(ref contentRect);
        // After normalizing, each dimension is raised to at least 15 so the plot keeps a drawable
        // size.
        int num6 = 15;
        if (contentRect.Width < num6)
        {
            contentRect.Width = num6;
        }
        if (contentRect.Height < num6)
        {
            contentRect.Height = num6;
        }
    }
}
