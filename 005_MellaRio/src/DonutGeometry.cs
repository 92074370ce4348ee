/*
 * Builds a ring as two ellipses in one GraphicsPath. The outer ellipse takes the size from
 * Shape.autr() and sits at OriginLeft and OriginTop; the inner one is shrunk on each side by a
 * fraction of that size.
 */
using System;
using System.Drawing;

class DonutGeometry : ShapeRenderer3 {
    internal DonutGeometry(RenderContext2 context, float originLeft, float originTop, ShapeStyle style) : base(context, originLeft, originTop, style) {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        float left = OriginLeft;
        float top = OriginTop;
        RectangleF widthRect = Shape.autr();
        float width = widthRect.Width;
        RectangleF heightRect = Shape.autr();
        float height = heightRect.Height;
        float ratio = 0;

        if (Shape.ausx.agtn.Count > 0) {
            ratio = Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f;
        } else {
            ratio = .25f;
        }

        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        System.Drawing.RectangleF ellipse = new RectangleF(left, top, width, height);
        path.AddEllipse(ellipse);
        // Inflate with negative amounts shrinks each side, so a width of 100 at the default 0.25
        // leaves an inner width of 50 inset by 25. With the default alternate fill mode, the inner
        // ellipse becomes a hole.
        ellipse.Inflate(-ratio * width, -ratio * height);
        path.AddEllipse(ellipse);
        return path;
    }
}
