/*
 * Builds a parallelogram outline as a GraphicsPath and paints the shape. The path method takes its
 * slant from the first adjust value (or a fixed fraction of the width when there is none), and
 * picks which corners are indented from the context's initial state. Paint trims the context
 * rectangle, offsets it by shape kind and position, then passes it to the brush factory.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

/// <summary>
///  Represents a parallelogram shape
/// </summary>
internal class ParallelogramShape : ShapeBase2 {

    internal ParallelogramShape(RenderContext context, float x, float y, ShapeStyle style)
      : base(context, x, y, style) {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds) {
        GraphicsPath path = new GraphicsPath();
        float trapeziumOffset;
        if (ShapeContext.aurl.agsc.Count <= 0) {
            trapeziumOffset = bounds.Width * 0.25444445f;
        } else {
            // Adjust values use 21600 as the full width, so a value of 5400 gives an offset of
            // Width * 0.25.
            trapeziumOffset = bounds.Width * Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) / 21600f;
        }

        // A zero or negative slant yields a plain rectangle instead of a degenerate quad.
        if (trapeziumOffset <= 0f) {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }

        PointF[] points = new PointF[4];
        int initialState = ShapeContext.InitialState;
        // States 1 and 3 indent the top-left corner, 2 and 4 the bottom-left; any other state
        // leaves all four points at their default (0,0).
        switch (initialState) {
        case 1:
        case 3:
            points[0] = new PointF(trapeziumOffset + hel, hem);
            points[1] = new PointF(bounds.Width + hel, hem);
            points[2] = new PointF(bounds.Width - trapeziumOffset + hel, bounds.Height + hem);
            points[3] = new PointF(hel, bounds.Height + hem);
            break;
        case 2:
        case 4:
            points[0] = new PointF(hel, hem);
            points[1] = new PointF(bounds.Width - trapeziumOffset + hel, hem);
            points[2] = new PointF(bounds.Width + hel, bounds.Height + hem);
            points[3] = new PointF(trapeziumOffset + hel, bounds.Height + hem);
            break;
        }

        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[0]);
        path.CloseFigure();
        return path;
    }

    internal override void Paint()
    {
        float rectLeftOffset = 0;
        float rectWidthOffset = 0f;
        RectangleF rect, shrinkedRect;

        Canvas2.__n4e07408562bedb8b60ce05c1();
        rect = ShapeContext.ause();
        // Unless aydn holds, each side shrinks by half of aydu, so aydu 4 narrows the width by 4.
        if (!ShapeContext.ausg().aydn()) {
            rect.Inflate(-(ShapeContext.ausg().aydu() / 2f), -(ShapeContext.ausg().aydu() / 2f));
        }

        shrinkedRect = ShapeContext.ause();
        rectLeftOffset = shrinkedRect.Width / 4f;
        rectWidthOffset = BrushFactory2.hev(ShapeContext.aush());

        // For a width of 100, kinds 7 and 9 shift X right by 25 plus the brush offset, while kinds
        // 0 and 8 shorten the width by the same amount; other kinds are left as is.
        if (ShapeContext.ausj() == (ShapeKind2)7 || ShapeContext.ausj() == (ShapeKind2)9) {
            rect.X += rectWidthOffset + rectLeftOffset;
        } else if (ShapeContext.ausj() == 0 || ShapeContext.ausj() == (ShapeKind2)8) {
            rect.Width -= rectWidthOffset + rectLeftOffset;
        }

        rect.X += (float)ShapeContext.aurs().aeme();
        rect.Y += (float)ShapeContext.aurs().aemg();
        BrushFactory2.hev(Canvas2, ShapeContext, rect, ShapeContext.aurw(), ShapeContext.ausm(), ShapeContext.aush(), ShapeContext.ausi(), ShapeContext.ausj(), ShapeContext.ausk());
    }
}
