internal partial class ChartLayoutHelper {
    /// <summary>
    /// Sizes the pie plot rectangle in place from two series. Composite pies (pie-of-pie,
    /// pie-of-bar) get a radius, secondary size and gap stored on the model, and bounds trimmed to
    /// fit them. Other pies get room taken out for data labels and are made square. Non-composite
    /// pies with no labels leave bounds unchanged.
    /// </summary>
    private static void LayoutPiePlotArea(RenderContext3 context, ChartModel2 model, ChartSeries2 first, ChartSeries2 second, ref System.Drawing.Rectangle bounds) {
        var firstType = first.GetChartType();
        var secondType = second.GetChartType();
        if ((first.IsCompositePie() || second.IsCompositePie()))
        {
            var secondPlotSize = 75;
            var gapWidth = 100;
            // Both series pass bounds through PieChartRenderer.AdjustPlotArea first, so all sizing
            // below works on the rectangle as it comes back.
            PieChartRenderer.AdjustPlotArea(model, ref bounds, first);
            PieChartRenderer.AdjustPlotArea(model, ref bounds, second);
            if ((firstType == Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.PiePie || secondType == Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.PiePie))
            {
                if (firstType == Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.PiePie)
                {
                    secondPlotSize = first.GetSecondPlotSize();
                    gapWidth = first.GetGapWidth();
                }
                
                // When both series are pie-of-pie, this runs after the first series' block, so the
                // second series' size and gap are the ones used.
                if (secondType == Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.PiePie)
                {
                    secondPlotSize = second.GetSecondPlotSize();
                    gapWidth = second.GetGapWidth();
                }
                
                // Fits two radii for the main pie, two secondary-plot radii (percent of radius)
                // and a gap (percent of radius) into the width, using integer division. Example:
                // width 800, size 75, gap 100 gives 80000 / 450 = 177.
                var radius = (100 * bounds.Width / (200 + 2 * secondPlotSize + gapWidth));
                // Caps the radius at half the height so the diameter also fits vertically. With
                // height 300 the example above becomes 150.
                if (radius > bounds.Height / 2)
                    model.SetRadius(bounds.Height / 2);
                else
                    model.SetRadius(radius);
                // Secondary size and gap are percentages of the final radius, truncated. Radius
                // 150 with 75 and 100 gives 112 and 150.
                model.SetSecondarySize((int)(model.GetRadius() * secondPlotSize / 100f));
                model.SetGap((int)(model.GetRadius() * gapWidth / 100f));
                // dx and dy are the space left over around the group. Inflating by minus half of
                // each trims both sides evenly. Example: 800 - (300 + 150 + 224) = 126, so each
                // side loses 63 and the height loses nothing.
                var dx = bounds.Width - (2 * model.GetRadius() + model.GetGap() + 2 * model.GetSecondarySize());
                var dy = bounds.Height - 2 * model.GetRadius();
                bounds.Inflate(-dx / 2, -dy / 2);
                return;
            }
            
            // A composite pie that is neither pie-of-pie nor pie-of-bar is only squared.
            if (firstType != Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.PieBar && secondType != Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.PieBar)
            {
                MathUtil.MakeSquare(ref bounds);
                return;
            }
            
            if (firstType == Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.PieBar)
            {
                secondPlotSize = first.GetSecondPlotSize();
                gapWidth = first.GetGapWidth();
            }
            
            if (secondType == Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.PieBar)
            {
                secondPlotSize = second.GetSecondPlotSize();
                gapWidth = second.GetGapWidth();
            }
            
            // Pie-of-bar counts the secondary plot once and the gap at half weight. Example: width
            // 800, size 75, gap 100 gives 80000 / (200 + 75 + 50) = 246.
            var barRadius = ((100 * bounds.Width / (200 + secondPlotSize + gapWidth / 2)));
            if (barRadius > bounds.Height / 2)
                model.SetRadius(bounds.Height / 2);
            else
                model.SetRadius(barRadius);
            model.SetSecondarySize((int)(model.GetRadius() * secondPlotSize / 100f));
            // The gap is halved here to match the halved gap in the radius formula. Radius 246
            // gives gap 123 and secondary size 184.
            model.SetGap((int)(model.GetRadius() * gapWidth / 100f / 2f));
            // With height 600, barDx = 800 - (492 + 123 + 184) = 1 and barDy = 108. Integer
            // halving then trims 0 from the sides and 54 from top and bottom.
            var barDx = bounds.Width - (2 * model.GetRadius() + model.GetGap() + model.GetSecondarySize());
            var barDy = bounds.Height - 2 * model.GetRadius();
            bounds.Inflate(-barDx / 2, -barDy / 2);
            return;
        }
        
        if (!first.HasDataLabels() && !second.HasDataLabels())
            return;
        
        // Each label may wrap within 30% of the model width and the full model height.
        var maxLabelSize = new System.Drawing.SizeF(model.GetWidth() * 0.3f, model.GetHeight());
        // Label sets whose kind is PieBar are left out of measuring and of the size caps.
        var primaryCounts = model.GetPrimaryLabels().GetKind() != ChartKind.PieBar;
        var secondaryCounts = model.GetSecondaryLabels().GetKind() != ChartKind.PieBar;
        if (model.GetOptions().IsEnabled())
        {
            // When options are enabled, a fixed 13-unit margin comes off every side before the
            // label space is reserved.
            bounds.Inflate(-13, -13);
            var maxWidth = 0;
            var maxHeight = 0;
            var primaryExtra = 0;
            var secondaryExtra = 0;
            if (first.HasDataLabels() && primaryCounts)
            {
                // Half the measured width of a fixed string in the label font becomes the label
                // padding.
                var spacing = TextMeasurer.Measure(context, Spire.Presentation.Collections.TextLineFormatCollection.b("", 17), model.GetPrimaryLabels().GetTextFormat().GetFont());
                model.GetPrimaryLabels().GetTextFormat().SetPadding(spacing.Width / 2);
                primaryExtra = model.GetPrimaryLabels().GetTextFormat().GetExtraHeight();
                var index = 0;
                
                // maxWidth and maxHeight are shared across both series, so the largest wrapped
                // label of either series sets the space reserved.
                while (index < model.GetPrimaryLabels().Items.Count)
                {
                    var text = model.GetPrimaryLabels().Items[index].ToString();
                    var font = model.GetPrimaryLabels().GetTextFormat().GetFont();
                    var angle = model.GetPrimaryLabels().GetTextFormat().GetAngle();
                    System.Drawing.Size size = TextMeasurer.MeasureWrapped(model.GetMeasureContext(), text, angle, font, maxLabelSize, TextAlignment.Center, TextAlignment.Center);
                    if (size.Width > maxWidth)
                    {
                        maxWidth = size.Width;
                    }
                    
                    if (size.Height > maxHeight)
                    {
                        maxHeight = size.Height;
                    }
                    
                    index++;
                }
                
                // The stored maximum is the wrap cap, not the measured largest label.
                model.GetPrimaryLabels().MaxWidth = maxLabelSize.Width;
                model.GetPrimaryLabels().MaxHeight = maxLabelSize.Height;
            }
            
            if (second.HasDataLabels() && secondaryCounts)
            {
                var spacing = TextMeasurer.Measure(context, Spire.Presentation.Collections.TextLineFormatCollection.b("", 17), model.GetSecondaryLabels().GetTextFormat().GetFont());
                model.GetSecondaryLabels().GetTextFormat().SetPadding(spacing.Width / 2);
                secondaryExtra = model.GetSecondaryLabels().GetTextFormat().GetExtraHeight();
                var index = 0;
                
                while (index < model.GetSecondaryLabels().Items.Count)
                {
                    var text = model.GetSecondaryLabels().Items[index].ToString();
                    var font = model.GetSecondaryLabels().GetTextFormat().GetFont();
                    var angle = model.GetSecondaryLabels().GetTextFormat().GetAngle();
                    var size = TextMeasurer.MeasureWrapped(model.GetMeasureContext(), text, angle, font, maxLabelSize, TextAlignment.Center, TextAlignment.Center);
                    if (size.Width > maxWidth)
                    {
                        maxWidth = size.Width;
                    }
                    
                    if (size.Height > maxHeight)
                    {
                        maxHeight = size.Height;
                    }
                    
                    index++;
                }
                
                model.GetSecondaryLabels().MaxWidth = maxLabelSize.Width;
                model.GetSecondaryLabels().MaxHeight = maxLabelSize.Height;
            }
            
            // The larger of the two extra heights is added only when some label had height. This
            // keeps an all-empty label set from reserving space.
            if (maxHeight > 0)
            {
                if (primaryExtra < secondaryExtra)
                    primaryExtra = secondaryExtra;
                maxHeight += primaryExtra;
            }
            
            // Each side loses the widest label width and each edge the tallest label height. With
            // large labels the width or height can drop below zero.
            bounds.Inflate(-maxWidth, -maxHeight);
        }
        else
        {
            // Without options, only the wrap caps are recorded and bounds is not shrunk for
            // labels.
            if (first.HasDataLabels() && primaryCounts)
            {
                model.GetPrimaryLabels().MaxWidth = maxLabelSize.Width;
                model.GetPrimaryLabels().MaxHeight = maxLabelSize.Height;
            }
            
            if (second.HasDataLabels() && secondaryCounts)
            {
                model.GetSecondaryLabels().MaxWidth = maxLabelSize.Width;
                model.GetSecondaryLabels().MaxHeight = maxLabelSize.Height;
            }
        }
        
        // After squaring, a side below 15, including one driven negative by the label inflation,
        // is set to 15.
        MathUtil.MakeSquare(ref bounds);
        var minSize = 15;
        if (bounds.Width < minSize)
            bounds.Width = minSize;
        
        if (bounds.Height < minSize)
            bounds.Height = minSize;
    }
}
