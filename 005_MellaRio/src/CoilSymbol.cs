/*
 * Draws a face symbol in four steps: a filled, outlined box, two eyes, a mouth, then the base
 * class's content. The mouth's curve comes from the shape's first adjustment value: negative
 * values bulge the arc up, positive values bulge it down, and zero draws a straight line. The
 * caller's smoothing mode is saved first and restored after the base content is drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Draws the face symbol: a framed box, two eyes and a mouth curved by the adjustment value.
/// </summary>
internal class CoilSymbol : ShapePainter2
{
    /// <summary>
    /// Instantiates a new instance of the <see cref="T:CoilSymbol"/> class.
    /// </summary>
    /// <param name="g">Render context.</param>
    /// <param name="x">The x coordinate of the shape.</param>
    /// <param name="y">The y coordinate of the shape.</param>
    /// <param name="r">Shape style.</param>
    internal CoilSymbol(RenderContext2 g, float x, float y, ShapeStyle5 r)
        : base(g, x, y, r)
    {
    }

    /// <summary>
    /// Draws the shape.
    /// </summary>
    internal override void Draw()
    {
        float d1 = 0;

        // Saved so that the anti-aliasing switched on next does not leak to later drawing on the
        // shared graphics.
        var smoothMode = Graphics.GetSmoothingMode();
        Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
        // The box uses OffsetX and OffsetY. The eyes and mouth use GetLeft and GetTop plus
        // ExtraRotation instead.
        RectangleF rectangle = new RectangleF(OffsetX, OffsetY, Shape.GetBounds().Width, Shape.GetBounds().Height);

        #region Create brush
        GraphicsPath path = new GraphicsPath();

        path.AddRectangle(rectangle);

        Brush brush = LabelLayout3.CreatePathBrush(Shape.GetFill(), path);
        Pen pen = LabelLayout3.CreatePen(Shape.GetLine());
        #endregion

        Graphics.FillRectangle(brush, rectangle);
        Graphics.DrawRectangle(pen, rectangle);

        Shape.GetFill().Update();

        // Left eye: a square-proportioned cell at 30% of the width and height, sized 10% of each.
        // It shares the box's fill brush and pen.
        Graphics.FillEllipse(
            brush,
            Shape.GetLeft() + Shape.GetBounds().Width * 0.3f + ExtraRotation,
            Shape.GetTop() + Shape.GetBounds().Height * 0.3f + ExtraRotation,
            Shape.GetBounds().Width * 0.1f,
            Shape.GetBounds().Height * 0.1f);
        Graphics.DrawEllipse(pen,
            Shape.GetLeft() + Shape.GetBounds().Width * 0.3f + ExtraRotation,
            Shape.GetTop() + Shape.GetBounds().Height * 0.3f + ExtraRotation,
            Shape.GetBounds().Width * 0.1f,
            Shape.GetBounds().Height * 0.1f);

        // Right eye: same size and height as the left one, moved to 60% of the width.
        Graphics.FillEllipse(
            brush,
            Shape.GetLeft() + Shape.GetBounds().Width * 0.6f + ExtraRotation,
            Shape.GetTop() + Shape.GetBounds().Height * 0.3f + ExtraRotation,
            Shape.GetBounds().Width * 0.1f,
            Shape.GetBounds().Height * 0.1f);
        Graphics.DrawEllipse(pen,
            Shape.GetLeft() + Shape.GetBounds().Width * 0.6f + ExtraRotation,
            Shape.GetTop() + Shape.GetBounds().Height * 0.3f + ExtraRotation,
            Shape.GetBounds().Width * 0.1f,
            Shape.GetBounds().Height * 0.1f);

        // The mouth chord starts 2/9 of the width in and spans 5/9 of the width. It sits in a band
        // from 7/10 to 8/10 of the height.
        float xDeger = 2.0f * Shape.GetBounds().Width / 9;
        float yDeger = 7.0f * Shape.GetBounds().Height / 10;
        float xDeger1 = 5.0f * Shape.GetBounds().Width / 9;
        float yDeger1 = 1.0f * Shape.GetBounds().Height / 10;

        float rSphere = 0, sAngle = 0;
        float m;

        // With no adjustments, the bulge defaults to half the band. An adjustment of 10000 gives
        // the full band height.
        if (Shape.Adjustments == null || Shape.Adjustments.Values.Count <= 0)
        {
            m = 0.5f * yDeger1;
        }
        else
        {
            m = Convert.ToSingle(Shape.Adjustments.Values[0]) / 10000f * yDeger1;
        }

        if (m < 0)
        {
            d1 = Math.Abs(m);
            // This is the circle radius for chord xDeger1 and a sagitta of 2·d1. For example, with
            // width 90 and height 100, xDeger1 is 50, and the default gives m = 5. That yields r =
            // (400+2500)/80 = 36.25, so sAngle = asin(25/36.25) ≈ 43.6°.
            rSphere = (16 * d1 * d1 + xDeger1 * xDeger1) / 16 / d1;
            sAngle =
                Convert.ToSingle(
                    (180.0 * Math.Asin(xDeger1 / 2 / rSphere) / System.Math.PI));

            // The circle's top touches d1 above the band's middle. The sweep is centred on 270°,
            // the top of the circle, so the arc bulges upward.
            Graphics.DrawArc(pen, xDeger + xDeger1 / 2 - rSphere + ExtraRotation + Shape.GetLeft(),
                yDeger + yDeger1 / 2 - d1 + ExtraRotation + Shape.GetTop(), 2 * rSphere, 2 * rSphere, 270 - sAngle,
                2 * sAngle);
        }
        else if (m > 0)
        {
            d1 = Math.Abs(m);
            rSphere = (16 * d1 * d1 + xDeger1 * xDeger1) / 16 / d1;
            sAngle =
                Convert.ToSingle(
                    (180.0 *
                     Math.Asin((xDeger1 / 2) / rSphere) /
                     System.Math.PI));

            // The circle's bottom touches d1 below the band's middle. The sweep is centred on 90°,
            // so the arc bulges downward.
            Graphics.DrawArc(pen, xDeger + xDeger1 / 2 - rSphere + ExtraRotation + Shape.GetLeft(),
                yDeger + yDeger1 / 2 + d1 - 2 * rSphere + ExtraRotation + Shape.GetTop(), 2 * rSphere, 2 * rSphere,
                90 - sAngle, 2 * sAngle);
        }
        else
        {
            // A zero bulge would divide by zero above, so this case draws a flat line across the
            // band's middle instead.
            Graphics.DrawLine(pen, xDeger + ExtraRotation + Shape.GetLeft(), yDeger + yDeger1 / 2 + ExtraRotation + Shape.GetTop(),
                xDeger + xDeger1 + ExtraRotation + Shape.GetLeft(), yDeger + yDeger1 / 2 + ExtraRotation + Shape.GetTop());
        }
        // Runs while anti-aliasing is still on.
        base.DrawContent();

        Graphics.SetSmoothingMode(smoothMode);
    }
}
