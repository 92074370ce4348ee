/*
 * Sizes the plot rectangle of a pie-style chart before drawing. For the split kinds (pie of pie
 * and bar of pie), it resizes the bounds for each series, then stores the main plot size, the
 * second plot size and the gap on the chart rather than changing the bounds. For a plain pie with
 * labels outside the slices, it caps the label size, shrinks the bounds by the largest label plus
 * padding, and then makes them square with a minimum side.
 */
using System.Drawing;

internal partial struct AxisLayout
{
    private static void FitToRectangle(RenderContext context, Worksheet3 chart, DataSeries primarySeries, DataSeries secondarySeries, ref Rectangle bounds)
    {
        // The two type checks differ: IsOfPieType leads to the split-pie sizing here, while
        // IsPieType further down leads to the label-margin path.
        if (primarySeries.IsOfPieType() || secondarySeries.IsOfPieType())
        {
            TokenKind primaryKind = primarySeries.GetChartKind();
            TokenKind secondaryKind = secondarySeries.GetChartKind();
            // Defaults used when neither series overrides them, both given as percentages of the
            // main plot size.
            int secondSize = 75;
            int gap = 100;
            ArrayResizer.Adjust(chart, ref bounds, primarySeries);
            ArrayResizer.Adjust(chart, ref bounds, secondarySeries);

            if (primaryKind == TokenKind.PieOfPie || secondaryKind == TokenKind.PieOfPie)
            {
                // When both series are pie of pie, the secondary series is read last, so its
                // values win.
                if (primaryKind == TokenKind.PieOfPie)
                {
                    secondSize = primarySeries.GetSecondPlotSize();
                    gap = primarySeries.GetGapWidth();
                }
                if (secondaryKind == TokenKind.PieOfPie)
                {
                    secondSize = secondarySeries.GetSecondPlotSize();
                    gap = secondarySeries.GetGapWidth();
                }

                // The width must hold two main-size diameters, two second-size diameters and the
                // gap. For example, width 600, second 75 and gap 100 give 60000 / 450 = 133.
                int mainSize = 100 * bounds.Width / (200 + 2 * secondSize + gap);
                // A second plot larger than 100% is limited first, and the main size is derived
                // back from it. For example, width 600, second 150 and gap 100 give main 100 and
                // size 150; with height 200 this is capped at 100, so the primary size is 100 *
                // 100 / 150 = 66.
                if (secondSize > 100)
                {
                    int size = secondSize * mainSize / 100;
                    if (size > bounds.Height / 2)
                    {
                        chart.SetSecondarySize(bounds.Height / 2);
                    }
                    else
                    {
                        chart.SetSecondarySize(size);
                    }
                    chart.SetPrimarySize(chart.GetSecondarySize() * 100 / secondSize);
                }
                else
                {
                    if (mainSize > bounds.Height / 2)
                    {
                        chart.SetPrimarySize(bounds.Height / 2);
                    }
                    else
                    {
                        chart.SetPrimarySize(mainSize);
                    }
                    // Continuing with main 133 and second 75, the second plot is (int)(133 * 75 /
                    // 100f) = 99.
                    chart.SetSecondarySize((int)(chart.GetPrimarySize() * secondSize / 100f));
                }
                // The gap is stored in pixels, relative to the final primary size rather than the
                // bounds.
                chart.SetGap((int)(chart.GetPrimarySize() * gap / 100f));
                return;
            }

            // A kind that is neither split variant only has its bounds squared, and no sizes are
            // stored.
            if (primaryKind != TokenKind.BarOfPie && secondaryKind != TokenKind.BarOfPie)
            {
                DrawingHelper.MakeSquareRectangle(ref bounds);
                return;
            }

            if (primaryKind == TokenKind.BarOfPie)
            {
                secondSize = primarySeries.GetSecondPlotSize();
                // For bar of pie the gap width is halved, and the layout below allows for only one
                // diameter of each plot.
                gap = primarySeries.GetGapWidth() / 2;
            }
            if (secondaryKind == TokenKind.BarOfPie)
            {
                secondSize = secondarySeries.GetSecondPlotSize();
                gap = secondarySeries.GetGapWidth() / 2;
            }

            // For example, width 600, second 75 and a halved gap of 50 give 60000 / 225 = 266.
            int pieSize = 100 * bounds.Width / (100 + secondSize + gap);
            if (secondSize > 100)
            {
                int barSize = secondSize * pieSize / 100;
                if (barSize > bounds.Height / 2)
                {
                    chart.SetSecondarySize(bounds.Height / 2);
                }
                else
                {
                    chart.SetSecondarySize(barSize);
                }
                chart.SetPrimarySize(chart.GetSecondarySize() * 100 / secondSize);
            }
            else
            {
                if (pieSize > bounds.Height / 2)
                {
                    chart.SetPrimarySize(bounds.Height / 2);
                }
                else
                {
                    chart.SetPrimarySize(pieSize);
                }
                chart.SetSecondarySize((int)(chart.GetPrimarySize() * secondSize / 100f));
            }
            chart.SetGap((int)(chart.GetPrimarySize() * gap / 100f));
            return;
        }

        // Other chart kinds keep their bounds unchanged.
        if (!primarySeries.IsPieType() && !secondarySeries.IsPieType())
        {
            return;
        }

        // No label may be wider than a fifth of the chart width or taller than the chart.
        SizeF maxLabelSize = new SizeF(chart.GetWidth() * 0.2f, (float)chart.GetHeight());
        // Every label position except InsideEnd counts as outside and needs room around the pie.
        bool primaryOutside = chart.GetPrimaryLabels().GetPosition() != AlignmentMode5.InsideEnd;
        bool secondaryOutside = chart.GetSecondaryLabels().GetPosition() != AlignmentMode5.InsideEnd;

        if (chart.GetLabelOptions().IsEnabled())
        {
            Size margin = Size.Empty;
            int primaryPadding = 0;
            int secondaryPadding = 0;

            if (primarySeries.IsPieType() && primaryOutside)
            {
                chart.GetPrimaryLabels().MaxWidth = maxLabelSize.Width;
                chart.GetPrimaryLabels().MaxHeight = maxLabelSize.Height;
                Size sample = TextMeasurer2.MeasureText(context, "", chart.GetPrimaryLabels().GetTextFormat().GetFont());
                // The padding is set to half the width measured for the sample string in the label
                // font.
                chart.GetPrimaryLabels().GetTextFormat().SetPadding(sample.Width / 2);
                primaryPadding = chart.GetPrimaryLabels().GetTextFormat().GetPadding();
                // The margin keeps the widest and the tallest label separately, so its two
                // dimensions may come from different labels.
                for (int index = 0; index < chart.GetPrimaryLabels().Items.Count; index++)
                {
                    string text = chart.GetPrimaryLabels().Items[index].ToString();
                    Font font = chart.GetPrimaryLabels().GetTextFormat().GetFont();
                    int angle = chart.GetPrimaryLabels().GetTextFormat().GetAngle();
                    Size textSize = TextMeasurer2.MeasureWrappedText(chart.GetContext(), text, angle, font, maxLabelSize, TextAlignment.Center, TextAlignment.Center);
                    if (textSize.Width > margin.Width)
                    {
                        margin.Width = textSize.Width;
                    }
                    if (textSize.Height > margin.Height)
                    {
                        margin.Height = textSize.Height;
                    }
                }
            }

            // This adds to the same margin, so it ends up as the largest label across both series.
            if (secondarySeries.IsPieType() && secondaryOutside)
            {
                chart.GetSecondaryLabels().MaxWidth = maxLabelSize.Width;
                chart.GetSecondaryLabels().MaxHeight = maxLabelSize.Height;
                Size sample = TextMeasurer2.MeasureText(context, "", chart.GetSecondaryLabels().GetTextFormat().GetFont());
                chart.GetSecondaryLabels().GetTextFormat().SetPadding(sample.Width / 2);
                secondaryPadding = chart.GetSecondaryLabels().GetTextFormat().GetPadding();
                for (int index = 0; index < chart.GetSecondaryLabels().Items.Count; index++)
                {
                    string text = chart.GetSecondaryLabels().Items[index].ToString();
                    Font font = chart.GetSecondaryLabels().GetTextFormat().GetFont();
                    int angle = chart.GetSecondaryLabels().GetTextFormat().GetAngle();
                    Size textSize = TextMeasurer2.MeasureWrappedText(chart.GetContext(), text, angle, font, maxLabelSize, TextAlignment.Center, TextAlignment.Center);
                    if (textSize.Width > margin.Width)
                    {
                        margin.Width = textSize.Width;
                    }
                    if (textSize.Height > margin.Height)
                    {
                        margin.Height = textSize.Height;
                    }
                }
            }

            if (margin != Size.Empty)
            {
                // Only the larger of the two paddings is added, once.
                if (primaryPadding < secondaryPadding)
                {
                    primaryPadding = secondaryPadding;
                }
                margin.Width += primaryPadding;
                margin.Height += primaryPadding;
            }
            // A negative Inflate moves each edge inwards, so the size falls by twice the margin.
            // For example, 400x300 with a margin of 45x25 becomes 310x250.
            bounds.Inflate(-margin.Width, -margin.Height);
        }
        else
        {
            // Without enabled label options, the labels are only capped in size and the bounds are
            // not shrunk.
            if (primarySeries.IsPieType() && primaryOutside)
            {
                chart.GetPrimaryLabels().MaxWidth = maxLabelSize.Width;
                chart.GetPrimaryLabels().MaxHeight = maxLabelSize.Height;
            }
            if (secondarySeries.IsPieType() && secondaryOutside)
            {
                chart.GetSecondaryLabels().MaxWidth = maxLabelSize.Width;
                chart.GetSecondaryLabels().MaxHeight = maxLabelSize.Height;
            }
        }

        DrawingHelper.MakeSquareRectangle(ref bounds);
        // Squaring comes first, so a square smaller than 15 grows to 15x15 and stays square.
        int minSize = 15;
        if (bounds.Width < minSize)
        {
            bounds.Width = minSize;
        }
        if (bounds.Height < minSize)
        {
            bounds.Height = minSize;
        }
    }
}
