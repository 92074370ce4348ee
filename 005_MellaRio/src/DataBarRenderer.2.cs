/*
 * Draws a data bar for a cell as a horizontal rectangle whose width follows the cell's value,
 * filled with a gradient that fades to opaque white. The constructor stores the bar settings,
 * sheet, cell and context, and the drawing override reads them. Two endpoints are resolved through
 * afw.ᜀ, the cell's position between them becomes a fraction, and that fraction is rescaled into
 * the percentage band bounded by ᜂ() and ᜆ(). Any exception during drawing makes it return null
 * instead of a shape.
 */
using System.Collections;
using System.Drawing;

class DataBarRenderer : afw
{
    internal wx dataBar;
    internal axq sheet;
    internal abl cell;
    internal apx context;

    public DataBarRenderer(wx dataBar, axq sheet, abl cell, apx context)
    {
        this.dataBar = dataBar;
        this.sheet = sheet;
        this.cell = cell;
        this.context = context;
    }

    public override __n35e6670774f1adacf1373d72 ᜀ(RectangleF bounds, double[] values, bwj options)
    {
        try
        {
            // Worked case: endpoints 0 and 100 with cell value 25 give 0.25, and a band of 10 to
            // 90 then gives (0.25 * 80 + 10) / 100 = 0.3 of the width.
            double maxValue = (double) afw.ᜀ(this.cell, this.dataBar.ᜊ(), this.context, this.sheet);
            double minValue = (double) afw.ᜀ(this.cell, this.dataBar.ᜀ(), this.context, this.sheet);
            float ratio = 0.0f;
            // When both endpoints are equal the division would be by zero, so a fixed fraction is
            // used: 0.5 for a value equal to them, 1 for a larger value and 0 for a smaller one.
            if (maxValue != minValue)
                ratio = (float) ((this.cell.ᝆ() - minValue) / (maxValue - minValue));
            else if (this.cell.ᝆ() == maxValue)
                ratio = 0.5f;
            else if (this.cell.ᝆ() > maxValue)
                ratio = 1f;
            else
                ratio = 0.0f;
            ratio = (ratio * (this.dataBar.ᜆ() - this.dataBar.ᜂ()) + this.dataBar.ᜂ()) / 100f;
            // Clamping keeps values outside the endpoints inside the percentage band.
            if (ratio > this.dataBar.ᜆ() / 100f)
                ratio = this.dataBar.ᜆ() / 100f;
            if (ratio < this.dataBar.ᜂ() / 100f)
                ratio = this.dataBar.ᜂ() / 100f;
            // This forces full opacity while keeping the red, green and blue parts of the
            // configured color.
            Color barColor = Color.FromArgb(byte.MaxValue, this.dataBar.ᜍ());
            Color fadeColor = Color.FromArgb(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
            // A zero width would draw nothing, so the bar keeps a sliver of one percent.
            if (ratio == 0.0f)
                ratio = 0.01f;
            // The bar is inset by one unit at the top and at the bottom.
            RectangleF barBounds = new RectangleF(new PointF(bounds.Location.X, bounds.Location.Y + 1f), new SizeF(bounds.Width * ratio, bounds.Height - 2f));
            ArrayList gradientParts = amw.ᜀ(barColor, fadeColor, barBounds, abh.ᜅ, 1);
            __n35e6670774f1adacf1373d72 barShape = new __n35e6670774f1adacf1373d72();
            barShape.ᜀ(new sprᶂ(barBounds));
            foreach (sprᶂ part in gradientParts)
                ((__nb467d377b5dd617bdccac8a2) barShape).ᜁ((__n927550f1242e4672dfd77c44) part);
            return barShape;
        }
        catch
        {
            return null;
        }
    }

    public override bool ᜀ()
    {
        return this.dataBar.ᜄ();
    }
}
