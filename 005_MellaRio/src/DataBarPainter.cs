/*
 * Paints a data bar. The upper and lower bounds come from resolving Format's two threshold
 * settings against Axis, Transform and Context. Axis's value is placed between them, then mapped
 * into Format's percentage length range. The bar's width follows from that, and it is filled from
 * gradient shapes built between two colors. Any exception during painting yields a null canvas.
 */
using System.Collections;
using System.Drawing;

internal class DataBarPainter : BasePainter
{
    internal BorderInfo Format;

    internal CalcEngine2 Context;

    internal CellValue8 Axis;

    internal CellRange4 Transform;

    public DataBarPainter(BorderInfo format, CalcEngine2 context, CellValue8 axis, CellRange4 transform)
    {
        Format = format;
        Context = context;
        Axis = axis;
        Transform = transform;
    }

    public override Canvas3 __n5feceb66ffc86f38d952786c(RectangleF bounds, double[] values, TextAlignment3 alignment)
    {
        Color startColor = default(Color);
        Color endColor = default(Color);
        Canvas3 canvas;
        try
        {
            double maxValue = (double)BasePainter.__n5feceb66ffc86f38d952786c(this.Axis, this.Format.rga(), this.Transform, this.Context);
            double minValue = (double)BasePainter.__n5feceb66ffc86f38d952786c(this.Axis, this.Format.rft(), this.Transform, this.Context);
            float ratio = 0f;
            // Equal bounds give no span, so the bar fills fully above the bound, stays empty below
            // it, and sits at half when equal to it.
            if (maxValue != minValue)
            {
                ratio = (float)((this.Axis.uba() - minValue) / (maxValue - minValue));
            }
            else if (this.Axis.uba() != maxValue)
            {
                ratio = (this.Axis.uba() > maxValue) ? 1f : 0f;
            }
            else
            {
                ratio = 0.5f;
            }
            // Maps the 0..1 position into the percent range and converts it to a fraction.
            // Example: bounds 0..200, value 50, range 10..90 gives (0.25*80 + 10)/100 = 0.3. The
            // clamps below catch positions outside the bounds.
            ratio = (ratio * (this.Format.rgf() - this.Format.rge()) + this.Format.rge()) / 100f;
            if (ratio > this.Format.rgf() / 100f)
            {
                ratio = this.Format.rgf() / 100f;
            }
            if (ratio < this.Format.rge() / 100f)
            {
                ratio = this.Format.rge() / 100f;
            }
            startColor = Color.FromArgb(255, this.Format.rgc());
            // With the flag on, the gradient fades to opaque white; otherwise both ends use the
            // same color.
            endColor = ((this.Format.rfv() != FlagState.On) ? Color.FromArgb(255, this.Format.rgc()) : Color.FromArgb(255, 255, 255, 255));
            if (ratio == 0f)
            {
                // A zero ratio is raised so the bar still has a visible width.
                ratio = 0.01f;
            }
            // Insets the bar one unit from the top and bottom of the cell bounds.
            RectangleF barBounds = new RectangleF(new PointF(bounds.Location.X, bounds.Location.Y + 1f), new SizeF(bounds.Width * ratio, bounds.Height - 2f));
            ArrayList arrayList = ShapeFactory.abzo(startColor, endColor, barBounds, FillStyle.Gradient, 1);
            canvas = new Canvas3();
            // The brush for the whole bar rectangle is added first, then each gradient piece in
            // order.
            canvas.__n454f63ac30c8322997ef025e(GradientBrush.__n1253e9373e781b7500266caa(barBounds));
            foreach (GradientBrush item in arrayList)
            {
                canvas.__n454f63ac30c8322997ef025e(item);
            }
        }
        catch
        {
            canvas = null;
        }
        return canvas;
    }

    public override bool __n5feceb66ffc86f38d952786c()
    {
        return Format.rgg();
    }
}
