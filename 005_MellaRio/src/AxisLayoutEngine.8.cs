/*
 * Works out the plot rectangle for a chart from two label placements, shrinking the caller's
 * bounds in place through the ref parameter. When either placement reports outside, the code sizes
 * the series source from percentage ratios and then fits the bounds around it. Otherwise it
 * measures vertical-axis labels and insets the bounds by the largest label. ShrinkByHeight and
 * ShrinkByWidth read a dimension already stored on the source, so they must run only after
 * SetHeight or SetWidth.
 */
using System.Drawing;

internal partial class AxisLayoutEngine
{
    /// <summary>
    /// Measured with each axis font, and half its width becomes the label offset that pads the
    /// label band.
    /// </summary>
    private const string SampleLabelText = "^−−−−−−";

    /// <summary>
    /// Lower limit, in pixels, on each side of the final rectangle in the label-measuring path.
    /// </summary>
    private const int MinimumPlotSize = 15;

    /// <summary>
    /// Three outcomes are possible. Outside placements size the source and return early, a
    /// non-outside, non-visible pair leaves bounds untouched, and visible labels inset the bounds
    /// before squaring and clamping.
    /// </summary>
    private static void ArrangeSeriesLabels(RenderContext2 context, SeriesSource source, LabelPlacement first, LabelPlacement second, ref Rectangle bounds)
    {
        TokenKind firstPosition = first.GetPosition();
        TokenKind secondPosition = second.GetPosition();

        if (first.IsOutside() || second.IsOutside())
        {
            int widthPercent = 75;
            int depthPercent = 100;
            // Both placements reserve space before any sizing, so the width formulas below see
            // already-reduced bounds.
            ChartAreaLayout.ReserveSpace(source, ref bounds, first);
            ChartAreaLayout.ReserveSpace(source, ref bounds, second);

            if (firstPosition == TokenKind.Outside || secondPosition == TokenKind.Outside)
            {
                // If both placements are Outside, the second one's percentages overwrite the
                // first's.
                if (firstPosition == TokenKind.Outside)
                {
                    widthPercent = first.GetWidthPercent();
                    depthPercent = first.GetDepthPercent();
                }
                if (secondPosition == TokenKind.Outside)
                {
                    widthPercent = second.GetWidthPercent();
                    depthPercent = second.GetDepthPercent();
                }

                // Divides the width among two widths, two heights and one depth expressed as
                // percents. For example, Width 400 with 75 and 100 gives 40000 / 450 = 88.
                int width = 100 * bounds.Width / (200 + 2 * widthPercent + depthPercent);
                // Above 100 percent the height is the larger side, so it is the value capped at
                // half the bounds height and the width is derived from it.
                if (widthPercent > 100)
                {
                    int height = widthPercent * width / 100;
                    source.SetHeight(height > bounds.Height / 2 ? bounds.Height / 2 : height);
                    ShrinkByHeight(source, ref bounds, widthPercent, depthPercent);
                }
                else
                {
                    // The width is capped at half the bounds height, not half its width, so the
                    // two copies that get stacked vertically still fit.
                    source.SetWidth(width > bounds.Height / 2 ? bounds.Height / 2 : width);
                    ShrinkByWidth(source, ref bounds, widthPercent, depthPercent, 2);
                }
                return;
            }

            // Outside-reporting placements that are neither Outside nor Inside only get squared
            // bounds.
            if (firstPosition != TokenKind.Inside && secondPosition != TokenKind.Inside)
            {
                ChartRenderer.CenterToSquare(ref bounds);
                return;
            }

            if (firstPosition == TokenKind.Inside)
            {
                widthPercent = first.GetWidthPercent();
                // Depth counts half for Inside placements, and the width term appears once rather
                // than twice in the divisor below. With 75 and 100 this gives 400 * 100 / (200 +
                // 75 + 50) = 123.
                depthPercent = first.GetDepthPercent() / 2;
            }
            if (secondPosition == TokenKind.Inside)
            {
                widthPercent = second.GetWidthPercent();
                depthPercent = second.GetDepthPercent() / 2;
            }

            int radius = 100 * bounds.Width / (200 + widthPercent + depthPercent);
            if (widthPercent > 100)
            {
                int height = widthPercent * radius / 100;
                source.SetHeight(height > bounds.Height / 2 ? bounds.Height / 2 : height);
                ShrinkByHeight(source, ref bounds, widthPercent, depthPercent);
            }
            else
            {
                source.SetWidth(radius > bounds.Height / 2 ? bounds.Height / 2 : radius);
                // The height factor of 1 mirrors the single width term used in the radius divisor.
                ShrinkByWidth(source, ref bounds, widthPercent, depthPercent, 1);
            }
            return;
        }

        if (!first.IsVisible() && !second.IsVisible())
        {
            return;
        }

        // Any one label may wrap within 30 percent of the plot width and the full plot height.
        SizeF maxLabelSize = new SizeF(source.GetPlotWidth() * 0.3f, (float)source.GetPlotHeight());
        // Only axes whose kind is not Horizontal2 have their labels measured.
        bool primaryVertical = source.PrimaryAxis().GetKind() != AxisKind.Horizontal2;
        bool secondaryVertical = source.SecondaryAxis().GetKind() != AxisKind.Horizontal2;

        if (source.Settings().HasLabelArea())
        {
            // Fixed 13-pixel margin on every side before the label band is subtracted.
            bounds.Inflate(-13, -13);
            int labelWidth = 0;
            int labelHeight = 0;
            int primaryOffset = 0;
            int secondaryOffset = 0;

            // labelWidth and labelHeight keep the maximum over both axes, so the wider axis sets
            // the inset for both sides.
            if (first.IsVisible() && primaryVertical)
            {
                var axis = source.PrimaryAxis();
                Size sample = TextMeasurer2.MeasureText(context, SampleLabelText, axis.TextStyle().GetFont());
                axis.TextStyle().SetOffset(sample.Width / 2);
                primaryOffset = axis.TextStyle().GetOffset();
                for (int index = 0; index < axis.Labels.Count; index++)
                {
                    string text = axis.Labels[index].ToString();
                    Font font = axis.TextStyle().GetFont();
                    int padding = axis.TextStyle().GetPadding();
                    Size size = TextMeasurer2.MeasureWrapped(source.GetGraphics(), text, padding, font, maxLabelSize, LabelAlignment.Default, LabelAlignment.Default);
                    if (size.Width > labelWidth)
                    {
                        labelWidth = size.Width;
                    }
                    if (size.Height > labelHeight)
                    {
                        labelHeight = size.Height;
                    }
                }
                // The axis receives the measuring limits, not the measured maximum.
                axis.LabelWidth = maxLabelSize.Width;
                axis.LabelHeight = maxLabelSize.Height;
            }

            if (second.IsVisible() && secondaryVertical)
            {
                var axis = source.SecondaryAxis();
                Size sample = TextMeasurer2.MeasureText(context, SampleLabelText, axis.TextStyle().GetFont());
                axis.TextStyle().SetOffset(sample.Width / 2);
                secondaryOffset = axis.TextStyle().GetOffset();
                for (int index = 0; index < axis.Labels.Count; index++)
                {
                    string text = axis.Labels[index].ToString();
                    Font font = axis.TextStyle().GetFont();
                    int padding = axis.TextStyle().GetPadding();
                    Size size = TextMeasurer2.MeasureWrapped(source.GetGraphics(), text, padding, font, maxLabelSize, LabelAlignment.Default, LabelAlignment.Default);
                    if (size.Width > labelWidth)
                    {
                        labelWidth = size.Width;
                    }
                    if (size.Height > labelHeight)
                    {
                        labelHeight = size.Height;
                    }
                }
                axis.LabelWidth = maxLabelSize.Width;
                axis.LabelHeight = maxLabelSize.Height;
            }

            // The larger of the two offsets is added once, and only when some label has height.
            if (labelHeight > 0)
            {
                if (primaryOffset < secondaryOffset)
                {
                    primaryOffset = secondaryOffset;
                }
                labelHeight += primaryOffset;
            }
            // Inflate with negatives removes the amount from each side, so the rectangle loses
            // twice the label width and twice the label height.
            bounds.Inflate(-labelWidth, -labelHeight);
        }
        else
        {
            if (first.IsVisible() && primaryVertical)
            {
                source.PrimaryAxis().LabelWidth = maxLabelSize.Width;
                source.PrimaryAxis().LabelHeight = maxLabelSize.Height;
            }
            if (second.IsVisible() && secondaryVertical)
            {
                source.SecondaryAxis().LabelWidth = maxLabelSize.Width;
                source.SecondaryAxis().LabelHeight = maxLabelSize.Height;
            }
        }

        // Squaring can make the bounds smaller than the clamp, so the minimum is applied
        // afterwards.
        ChartRenderer.CenterToSquare(ref bounds);
        if (bounds.Width < MinimumPlotSize)
        {
            bounds.Width = MinimumPlotSize;
        }
        if (bounds.Height < MinimumPlotSize)
        {
            bounds.Height = MinimumPlotSize;
        }
    }

    private static void ShrinkByHeight(SeriesSource source, ref Rectangle bounds, int widthPercent, int depthPercent)
    {
        // Reverses the width-to-height ratio. A height of 150 at 125 percent gives width 120, and
        // depth is that width's share in percent.
        source.SetWidth(source.GetHeight() * 100 / widthPercent);
        source.SetDepth((int)(source.GetWidth() * depthPercent / 100f));
        // Both leftovers are split evenly, leaving the rectangle centred and sized to two widths,
        // the spacing and two heights across, and two heights tall.
        int horizontal = bounds.Width - (2 * source.GetWidth() + source.GetSpacing() + 2 * source.GetHeight());
        int vertical = bounds.Height - 2 * source.GetHeight();
        bounds.Inflate(-horizontal / 2, -vertical / 2);
    }

    private static void ShrinkByWidth(SeriesSource source, ref Rectangle bounds, int widthPercent, int depthPercent, int heightFactor)
    {
        // Height and depth are both derived as percentages of the width already set. A width of 88
        // at 75 percent gives height 66.
        source.SetHeight((int)(source.GetWidth() * widthPercent / 100f));
        source.SetDepth((int)(source.GetWidth() * depthPercent / 100f));
        // heightFactor chooses whether one or two heights count toward the horizontal extent,
        // matching the divisor that produced the width.
        int horizontal = bounds.Width - (2 * source.GetWidth() + source.GetSpacing() + heightFactor * source.GetHeight());
        // The vertical extent here is two widths, whereas ShrinkByHeight uses two heights.
        int vertical = bounds.Height - 2 * source.GetWidth();
        bounds.Inflate(-horizontal / 2, -vertical / 2);
    }
}
