/*
 * Draws a face: a filled and outlined ellipse over the full bounds, two small eye ellipses near
 * the top, and a mouth that is an arc or a straight line. The mouth's curvature comes from the
 * first guide value, measured against a midpoint of 16473. A negative curvature bows the mouth
 * upward, a positive one bows it downward, and zero gives a straight line. The caller's smoothing
 * mode is saved at the start and restored after the text is drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DialShape : ShapeBase
{
    internal DialShape(ShapeContext context, float x, float y, DiagramNode node)
         : base(context, x, y, node)
    {
    }

    internal override void Draw()
    {
        Brush brush;
        float mouthLeft;
        float mouthTop;
        float mouthWidth;
        float mouthHeight;
        float curve;
        float bend;
        float radius;
        float halfSweep;
        // The saved mode is put back at the end of the method, so anti-aliasing does not leak into
        // later drawing on the same canvas.
        SmoothingMode mode = this.ShapeCanvas.GetSmoothingMode();
        this.ShapeCanvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        RectangleF rect = new RectangleF(this.Left, this.Top, this.PresetCatalog.Bounds().Width, this.PresetCatalog.Bounds().Height);
        GraphicsPath path2 = new GraphicsPath();
        path2.AddEllipse(rect);
        Brush brush2 = BrushFactory3.Create(this.PresetCatalog.Connector(), path2);
        Pen pen = BrushFactory3.Create(this.PresetCatalog.Metrics());
        this.ShapeCanvas.FillEllipse(brush2, rect);
        this.ShapeCanvas.DrawEllipse(BrushFactory3.Create(this.PresetCatalog.Metrics()), rect);
        this.PresetCatalog.Connector().FillColor();

        GraphicsPath graphicsPath = new GraphicsPath();
        // The left eye sits at 30% of the width and 30% of the height, sized at 10% of each. It is
        // positioned from the catalog origin plus Offset rather than from Left and Top.
        graphicsPath.AddEllipse(((this.PresetCatalog.X() + (this.PresetCatalog.Bounds().Width * 0.3f)) + this.Offset), ((this.PresetCatalog.Y() + (this.PresetCatalog.Bounds().Height * 0.3f)) + this.Offset),
            (this.PresetCatalog.Bounds().Width * 0.1f), (this.PresetCatalog.Bounds().Height * 0.1f));
        // When the connector does not use a path, the eye brush is built from the whole face
        // rectangle instead of the eye's own path, so the gradient spans the face.
        if (!this.PresetCatalog.Connector().UsesPath())
        {
            brush = BrushFactory3.Create(this.PresetCatalog.Connector(), rect, 0.8f, 0f);
        }
        else
        {
            brush = BrushFactory3.Create(this.PresetCatalog.Connector(), graphicsPath, 0.8f, 0f);
        }
        this.ShapeCanvas.FillEllipse(brush, ((this.PresetCatalog.X() + (this.PresetCatalog.Bounds().Width * 0.3f)) + this.Offset), ((this.PresetCatalog.Y() + (this.PresetCatalog.Bounds().Height * 0.3f)) + this.Offset),
            (this.PresetCatalog.Bounds().Width * 0.1f), (this.PresetCatalog.Bounds().Height * 0.1f));
        this.ShapeCanvas.DrawEllipse(pen, ((this.PresetCatalog.X() + (this.PresetCatalog.Bounds().Width * 0.3f)) + this.Offset), ((this.PresetCatalog.Y() + (this.PresetCatalog.Bounds().Height * 0.3f)) + this.Offset),
            (this.PresetCatalog.Bounds().Width * 0.1f), (this.PresetCatalog.Bounds().Height * 0.1f));

        GraphicsPath path = new GraphicsPath();
        // The right eye mirrors the left one at 60% of the width and shares the same top and size.
        path.AddEllipse(((this.PresetCatalog.X() + (this.PresetCatalog.Bounds().Width * 0.6f)) + this.Offset), ((this.PresetCatalog.Y() + (this.PresetCatalog.Bounds().Height * 0.3f)) + this.Offset),
            (this.PresetCatalog.Bounds().Width * 0.1f), (this.PresetCatalog.Bounds().Height * 0.1f));
        if (!this.PresetCatalog.Connector().UsesPath())
        {
            brush = BrushFactory3.Create(this.PresetCatalog.Connector(), rect, 0.8f, 0f);
        }
        else
        {
            brush = BrushFactory3.Create(this.PresetCatalog.Connector(), path, 0.8f, 0f);
        }
        this.ShapeCanvas.FillEllipse(brush, ((this.PresetCatalog.X() + (this.PresetCatalog.Bounds().Width * 0.6f)) + this.Offset), ((this.PresetCatalog.Y() + (this.PresetCatalog.Bounds().Height * 0.3f)) + this.Offset),
            (this.PresetCatalog.Bounds().Width * 0.1f), (this.PresetCatalog.Bounds().Height * 0.1f));
        this.ShapeCanvas.DrawEllipse(pen, ((this.PresetCatalog.X() + (this.PresetCatalog.Bounds().Width * 0.6f)) + this.Offset), ((this.PresetCatalog.Y() + (this.PresetCatalog.Bounds().Height * 0.3f)) + this.Offset),
            (this.PresetCatalog.Bounds().Width * 0.1f), (this.PresetCatalog.Bounds().Height * 0.1f));

        // The mouth box spans from 2/9 to 7/9 of the width and from 7/10 to 8/10 of the height;
        // every mouth coordinate below is relative to this box plus Offset and the catalog origin.
        mouthLeft = (2f * this.PresetCatalog.Bounds().Width) / 9f;
        mouthTop = (7f * this.PresetCatalog.Bounds().Height) / 10f;
        mouthWidth = (5f * this.PresetCatalog.Bounds().Width) / 9f;
        mouthHeight = (1f * this.PresetCatalog.Bounds().Height) / 10f;
        curve = 0f;
        radius = 0f;
        halfSweep = 0f;
        // Without a guide, curve is half the mouth height and positive, so the default mouth bows
        // downward.
        if (0 >= this.PresetCatalog.Guides.Items.Count)
        {
            curve = 0.5f * mouthHeight;
        }
        else
        {
            float adjust = Convert.ToSingle(((ShapeGuide)this.PresetCatalog.Guides.Items[0]).Value());
            // Each 1888 units away from 16473 adds one mouth height of curvature, so 18361 gives
            // +mouthHeight and 14585 gives -mouthHeight.
            if (adjust < 16473f)
            {
                curve = -((16473f - adjust) / 1888f) * mouthHeight;
            }
            else if (adjust != 16473f)
            {
                curve = ((adjust - 16473f) / 1888f) * mouthHeight;
            }
            else
            {
                curve = 0f;
            }
        }
        bend = Math.Abs(curve);
        if (0f != bend)
        {
            // This is the radius of the circle whose chord is mouthWidth and whose sagitta is
            // 2*bend. For example, with a width of 40 and a bend of 5 the radius is 25, and
            // asin(20/25) gives a half sweep of about 53.13 degrees.
            radius = ((((16f * bend) * bend) + (mouthWidth * mouthWidth)) / 16f) / bend;
            halfSweep = Convert.ToSingle((double)((180.0 * Math.Asin((double)((mouthWidth / 2f) / radius))) / 3.1415926535897931));
        }
        // GDI+ measures angles clockwise from the x axis, so an arc centred on 270 degrees is the
        // top of the circle. The circle is placed so this arc spans the mouth middle line minus
        // bend to plus bend.
        if (0f > curve)
        {
            this.ShapeCanvas.DrawArc(pen, ((((mouthLeft + (mouthWidth / 2f)) - radius) + this.Offset) + this.PresetCatalog.X()),
                ((((mouthTop + (mouthHeight / 2f)) - bend) + this.Offset) + this.PresetCatalog.Y()), 2f * radius, 2f * radius, 270f - halfSweep,
                2f * halfSweep);
        }
        else if (0f < curve)
        {
            // For a positive curve the arc centres on 90 degrees, the bottom of the circle. The
            // circle is shifted up by 2*radius so the lowest point lands at the middle line plus
            // bend.
            this.ShapeCanvas.DrawArc(pen, ((((mouthLeft + (mouthWidth / 2f)) - radius) + this.Offset) + this.PresetCatalog.X()),
                (((((mouthTop + (mouthHeight / 2f)) + bend) - (2f * radius)) + this.Offset) + this.PresetCatalog.Y()), 2f * radius, 2f * radius, 90f - halfSweep,
                2f * halfSweep);
        }
        else
        {
            // When curve is zero, radius and halfSweep stay 0, so a straight line across the mouth
            // middle replaces the arc.
            this.ShapeCanvas.DrawLine(pen, ((mouthLeft + this.Offset) + this.PresetCatalog.X()), (((mouthTop + (mouthHeight / 2f)) + this.Offset) + this.PresetCatalog.Y()),
                (((mouthLeft + mouthWidth) + this.Offset) + this.PresetCatalog.X()), (((mouthTop + (mouthHeight / 2f)) + this.Offset) + this.PresetCatalog.Y()));
        }
        this.DrawText();
        this.ShapeCanvas.SetSmoothingMode(mode);
    }
}
