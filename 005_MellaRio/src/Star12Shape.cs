/*
 * Builds a 12-point star outline inside the given bounds and lays out the shape's label in a
 * smaller central box. The star's inner size comes from the first value in DrawingState.aqep.mdr
 * when there is one, and otherwise from a fixed 38541, in 100000ths of the bounds height. Outer
 * vertices lie on the ellipse that fills the bounds, and inner vertices lie on a smaller ellipse
 * with the same aspect ratio.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class Star12Shape : ShapeBase
{
    internal Star12Shape(RenderContext context, float offsetX, float offsetY, ShapeStyle style) : base(context, offsetX, offsetY, style)
    {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
    {
        float innerHeight = default;
        float innerWidth = default;
        System.Drawing.Drawing2D.GraphicsPath path = default;
        System.Drawing.PointF[] points = default;
        int index = default;
        float left, top, width, height, adjust;
        float shortSide, longSide;
        float defaultShortSide, defaultLongSide, plainShortSide;
        float plainLongSide, innerGap;
        left = bounds.X;
        top = bounds.Y;
        width = bounds.Width;
        height = bounds.Height;
        adjust = 0;
        // Both branches of each width test pick the height: Min(width,height) when width is
        // larger, and Max(width,height) otherwise. A null aqep and an empty mdr list both fall
        // back to 38541, so a height of 100 gives an adjust of 38.541.
        if (DrawingState.aqep != null)
        {
            if (DrawingState.aqep.mdr.Count > 0)
            {
                if (width > height)
                {
                    shortSide = System.Math.Min(width, height);
                    adjust = shortSide * Convert.ToSingle(DrawingState.aqep.mdr[0]) / 100000;
                }
                else
                {
                    longSide = System.Math.Max(width, height);
                    adjust = longSide * Convert.ToSingle(DrawingState.aqep.mdr[0]) / 100000;
                }
            }
            else
            {
                if (width > height)
                {
                    defaultShortSide = System.Math.Min(width, height);
                    adjust = defaultShortSide * 38541 / 100000;
                }
                else
                {
                    defaultLongSide = System.Math.Max(width, height);
                    adjust = defaultLongSide * 38541 / 100000;
                }
            }
        }
        else
        {
            if (width > height)
            {
                plainShortSide = System.Math.Min(width, height);
                adjust = plainShortSide * 38541 / 100000;
            }
            else
            {
                plainLongSide = System.Math.Max(width, height);
                adjust = plainLongSide * 38541 / 100000;
            }
        }
        // innerGap is the distance from the top edge to the inner ellipse, so innerHeight reduces
        // to 2 × adjust, and innerWidth scales that by width/height. For 200×100 bounds at the
        // default, innerHeight is 77.082 and innerWidth is 154.164.
        innerGap = bounds.Height / 2f - adjust;
        innerHeight = height - 2 * innerGap;
        innerWidth = innerHeight * width / height;
        path = new System.Drawing.Drawing2D.GraphicsPath();
        points = new PointF[3];
        for (index = 0; index < 12; index++)
        {
            // Each pass adds an outer vertex at index×30, an inner vertex 15 further on, and the
            // next outer vertex at (index+1)×30. The int casts truncate every coordinate, and the
            // sine is negated because y grows downward in System.Drawing.
            points[0] = new System.Drawing.PointF((int)(left + width / 2f + Math.Cos(AngleConverter3.afrj(index * 30)) * width / 2), (int)(top + height / 2f + -Math.Sin(AngleConverter3.afrj(index * 30)) * height / 2));
            points[2] = new System.Drawing.PointF((int)(left + width / 2f + Math.Cos(AngleConverter3.afrj(((index + 1)) * 30)) * width / 2), (int)(top + height/2f + -Math.Sin(AngleConverter3.afrj(((index + 1)) * 30)) * height / 2));
            points[1] = new System.Drawing.PointF((int)(left + width / 2f + Math.Cos(AngleConverter3.afrj(15 + index * 30)) * innerWidth / 2), (int)(top + height / 2f + -Math.Sin(AngleConverter3.afrj(15 + index * 30)) * innerHeight / 2));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }
        return path;
    }
    internal override void Draw()
    {
        float padding = default;
        RectangleF bounds;
        // The label box is the middle of the shape: it is offset by 26% of the width and 27% of
        // the height and sized to 48% of each, so 100×100 at the origin gives (26,27,48,48).
        bounds = DrawingState.aqgh();
        bounds.X = bounds.X + bounds.Width * 0.26f;
        bounds.Y = bounds.Y + bounds.Height * 0.27f;
        bounds.Width = bounds.Width * 0.48f;
        bounds.Height = bounds.Height * 0.48f;
        // When ajtv() is false, the box shrinks by half of ajub() on every side, so an ajub() of 4
        // trims 2 from each edge.
        if (!DrawingState.aqfm().ajtv())
        {
            bounds.Inflate(-DrawingState.aqfm().ajub() / 2f, -DrawingState.aqfm().ajub() / 2f);
        }
        padding = BoundsCalculator.GetFontPadding(DrawingState.aqfn());
        // Left and Fill shift the box right by the padding and keep its width. General and Right
        // keep X and narrow the width instead. Any other kind leaves the box as it is.
        if (DrawingState.aqfp() == ShapeKind3.Left)
        {
            bounds.X = bounds.X + padding;
        }
        else if (DrawingState.aqfp() == ShapeKind3.Fill)
        {
            bounds.X = bounds.X + padding;
        }
        else if (DrawingState.aqfp() == ShapeKind3.General)
        {
            bounds.Width = bounds.Width - padding;
        }
        else if (DrawingState.aqfp() == ShapeKind3.Right)
        {
            bounds.Width = bounds.Width - padding;
        }
        // These offsets are added after the padding, so they move the box without resizing it.
        bounds.X = bounds.X + (float)DrawingState.aqex().adey();
        bounds.Y = bounds.Y + (float)DrawingState.aqex().adfa();
        BoundsCalculator.DrawRotatedLabel(Canvas, DrawingState, bounds, DrawingState.aqfy(), DrawingState.aqft(), DrawingState.aqfn(), DrawingState.aqfo(), DrawingState.aqfp(), DrawingState.aqfq());
    }
}
