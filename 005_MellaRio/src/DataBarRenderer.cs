/// <summary>
/// Builds a horizontal data bar whose length shows where the cell's numeric value falls between a
/// minimum and a maximum threshold. Render turns that position into a fraction of the bounds'
/// width, held within the settings' minimum and maximum length percentages, and returns a group of
/// gradient items covering the bar. IsBarOnly passes through the settings' bar-only flag.
/// </summary>
internal class DataBarRenderer : RenderBase
{
    internal ChartSettings Settings;
    internal RenderOptions Options;
    internal CellRecord2 Source;
    internal CellRange2 Converter;

    public DataBarRenderer(ChartSettings settings, RenderOptions options, CellRecord2 source, CellRange2 converter)
    {
        this.Settings = settings;
        this.Options = options;
        this.Source = source;
        this.Converter = converter;
    }

    public override DrawingGroup Render(System.Drawing.RectangleF bounds, double[] values, AlignMode alignment)
    {
        DrawingGroup result;
        try
        {
            double maxValue = (double)RenderBase.GetThresholdValue(this.Source, this.Settings.GetMaxValue(), this.Converter, this.Options);
            double minValue = (double)RenderBase.GetThresholdValue(this.Source, this.Settings.GetMinValue(), this.Converter, this.Options);
            float ratio = 0f;
            // Equal thresholds skip the division: a value above them gives a full position, an
            // equal value gives half, and a value below stays at zero.
            if (maxValue != minValue)
            {
                ratio = (float)((this.Source.GetNumericValue() - minValue) / (maxValue - minValue));
            }
            else if (this.Source.GetNumericValue() > maxValue)
            {
                ratio = 1f;
            }
            else if (this.Source.GetNumericValue() == maxValue)
            {
                ratio = 0.5f;
            }
            // The 0 to 1 position is mapped into the length range, given in percent, and then made
            // a fraction. With min 0, max 100, value 25 and lengths 10 and 90, the result is 0.25
            // * 80 + 10 = 30, so the bar is 0.30 of the width. The clamps catch values outside the
            // thresholds.
            ratio = ratio * (this.Settings.GetMaxLength() - this.Settings.GetMinLength()) + this.Settings.GetMinLength();
            ratio /= 100f;
            if (ratio > this.Settings.GetMaxLength() / 100f)
            {
                ratio = this.Settings.GetMaxLength() / 100f;
            }
            if (ratio < this.Settings.GetMinLength() / 100f)
            {
                ratio = this.Settings.GetMinLength() / 100f;
            }
            System.Drawing.Color barColor = System.Drawing.Color.FromArgb(255, this.Settings.GetBarColor());
            System.Drawing.Color endColor = System.Drawing.Color.FromArgb(255, this.Settings.GetBarColor());
            // A gradient fades from the bar color to opaque white; otherwise both ends use the bar
            // color with alpha forced to 255.
            if (this.Settings.GetFillType() == DisplayMode2.Gradient)
            {
                endColor = System.Drawing.Color.FromArgb(255, 255, 255, 255);
            }
            // A zero fraction is raised to 1% so the bar never has zero width.
            if (ratio == 0f)
            {
                ratio = 0.01f;
            }
            System.Drawing.PointF location = bounds.Location;
            System.Drawing.RectangleF barBounds = new System.Drawing.RectangleF(new System.Drawing.PointF(location.X, location.Y + 1f), new System.Drawing.SizeF(bounds.Width * ratio, bounds.Height - 2f));
            System.Collections.ArrayList items = BrushFactory.CreateGradientItems(barColor, endColor, barBounds, FillMode6.Horizontal, 1);
            DrawingGroup group = new DrawingGroup();
            group.SetBounds(BoundsHelper.FromRectangle(barBounds));
            foreach (BoundsHelper item in items)
            {
                ((IDrawableContainer)group).AddChild((ChildLayoutItem)item);
            }
            result = group;
        }
        catch
        {
            // Any exception while computing or building the bar yields null instead of a drawing.
            result = null;
        }
        return result;
    }

    public override bool IsBarOnly()
    {
        return this.Settings.GetBarOnly();
    }
}
