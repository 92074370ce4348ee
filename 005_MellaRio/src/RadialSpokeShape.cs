/*
 * Builds an eight-pointed star outline and draws the shape's decorated content inside a rectangle
 * reduced by the star's inset. The path method derives the inset from the first adjustment value
 * and stores it in a field; the draw method reads that field, so the inset is zero unless the path
 * is built first.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RadialSpokeShape : ShapeBase
{
    /// <summary>
    /// Star inset set by the path method; stays zero until it runs.
    /// </summary>
    private float xms = 0;

    internal RadialSpokeShape(RenderContext A_0, float A_1, float A_2, ShapeFormat A_3)
        : base(A_0, A_1, A_2, A_3)
    {
    }

    /// <summary>
    /// Returns the outline of an eight-pointed star inscribed in the bounds.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
    {
        var xr = A_0.X;
        var yt = A_0.Y;
        var w = A_0.Width;
        var h = A_0.Height;

        // With height 100 and no adjustment value, xms is about 36.8; a value of 10800 gives zero.
        xms = ArcConstants.avqr.asyt.Count > 0 ? A_0.Height / 2 * (1f - Convert.ToSingle(((AdjustValue)ArcConstants.avqr.asyt[0]).jur()) / 10800f) : A_0.Height / 2 * 0.7364815f;

        var xmb = A_0.Height / 2 - xms;
        // This works out to 2 * xms, and wb scales it by w / h so the inner ellipse keeps the
        // bounds' aspect ratio.
        var hb = h - 2 * xmb;
        var wb = hb * w / h;
        var path = new GraphicsPath();
        var tops = new PointF[3];
        for (var i = 0; i < 8; i++)
        {
            // Tips lie on the outer ellipse every 45 degrees, with valleys at 22.5-degree offsets
            // on the inner one; y is subtracted because screen y grows downward, and coordinates
            // are truncated to whole units.
            tops[0] = new PointF((int)(xr + w / 2 + Math.Cos(AngleMath.apoy(i * 45)) * w / 2), (int)(yt + h / 2 - Math.Sin(AngleMath.apoy(i * 45)) * h / 2));
            tops[2] = new PointF((int)(xr + w / 2 + Math.Cos(AngleMath.apoy((i + 1) * 45)) * w / 2), (int)(yt + h / 2 - Math.Sin(AngleMath.apoy((i + 1) * 45)) * h / 2));
            tops[1] = new PointF((int)(xr + w / 2 + Math.Cos(AngleMath.apoy(22.5 + i * 45)) * wb / 2), (int)(yt + h / 2 - Math.Sin(AngleMath.apoy(22.5 + i * 45)) * hb / 2));
            path.AddLine(tops[0], tops[1]);
            path.AddLine(tops[1], tops[2]);
        }

        return path;
    }

    internal override void DrawDecorated()
    {
        this.Canvas.__n4e07408562bedb8b60ce05c1();
        RectangleF rect = this.ArcConstants.avrk();
        rect.Width -= this.xms;
        rect.Height -= this.xms;

        var d3r = this.Canvas;
        if (!this.ArcConstants.avrm().asyg())
        {
            rect.Inflate(-this.ArcConstants.avrm().asyn() / 2f, -this.ArcConstants.avrm().asyn() / 2f);
        }

        var extent = BrushFactory.vhk(this.ArcConstants.avrn());
        if (this.ArcConstants.avrp() == ShapeKind.R_8 || this.ArcConstants.avrp() == ShapeKind.R_10)
        {
            rect.X += extent;
        }
        else if (this.ArcConstants.avrp() == ShapeKind.R_1 || this.ArcConstants.avrp() == ShapeKind.R_9)
        {
            rect.Width -= extent;
        }

        rect.X += (float)this.ArcConstants.avqy().vim() + this.xms / 2;
        rect.Y += (float)this.ArcConstants.avqy().vio() + this.xms / 2;

        // Grows a too-short rectangle to the required height while moving Y up by half the
        // difference, so its centre stays put.
        if (rect.Height < this.ArcConstants.avrn().Height)
        {
            var h = (this.ArcConstants.avrn().Height - rect.Height) / 2;
            rect = new RectangleF(rect.X, rect.Y - h, rect.Width, (float)this.ArcConstants.avrn().Height);
        }

        BrushFactory.vhk(d3r, this.ArcConstants, rect, this.ArcConstants.avrc(), this.ArcConstants.avrs(), this.ArcConstants.avrn(), this.ArcConstants.avro(), this.ArcConstants.avrp(), this.ArcConstants.avrq());
    }
}
