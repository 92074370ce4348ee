/// <summary>
/// Paints a shape's rectangle fill and outline, then works out an inner rectangle from the same
/// ShapeHost and passes it, with the host's other settings, to BrushFactory.hfk.
/// </summary>
internal class ShapePainter : ShapeBase {
    internal ShapePainter(RenderContext context, float left, float top, ShapeStyle style)
        : base(context, left, top, style) {
    }

    private static void DrawFillAndOutline(RenderContext context, ShapeStyle shape) {
        // The fill is skipped when ausw().xyy() is true; otherwise ausv() serves as both the brush
        // path and the filled area.
        if (!shape.ausw().xyy())
        {
            System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            graphicsPath.AddRectangle(shape.ausv());
            System.Drawing.Brush brush = BrushFactory.hfk(shape.ausw(), graphicsPath);
            context.__n6b86b273ff34fce19d6b804e(brush, shape.ausv());
        }
        if (shape.ausx().ayef())
        {
            return;
        }
        // The values read through ayen and ayep are cleared before the pen is built and written
        // back through the same setters afterwards, so the pen is built from defaults.
        BorderStyle4 savedStart = shape.ausx().ayen();
        BorderStyle4 savedEnd = shape.ausx().ayep();
        shape.ausx().ayei(default(BorderStyle4));
        shape.ausx().ayeg(default(BorderStyle4));
        System.Drawing.Pen pen = BrushFactory.hfk(shape.ausx());
        context.__nd4735e3a265e16eee03f5971(pen, shape.ausp(), shape.ausr(), shape.ausm(), shape.auso());
        shape.ausx().ayei(savedStart);
        shape.ausx().ayeg(savedEnd);
    }

    internal override void Paint() {
        DrawFillAndOutline(Canvas, ShapeHost);
        System.Drawing.RectangleF rectangleF = ShapeHost.ausv();
        if (!ShapeHost.ausx().ayef())
        {
            // Shrinks each side by half of ayem(), so a value of 4 trims 2 from every edge.
            rectangleF.Inflate(-(ShapeHost.ausx().ayem() / 2f), -(ShapeHost.ausx().ayem() / 2f));
        }
        float indent = BrushFactory.hfk(ShapeHost.ausy());
        // Kinds 7 and 9 move the left edge right by the indent; kinds 0 and 8 shorten the width by
        // the indent plus 5.
        if (ShapeHost.auta() == (ShapeKind2)7 || ShapeHost.auta() == (ShapeKind2)9)
        {
            rectangleF.X += indent;
        }
        else if (ShapeHost.auta() == (ShapeKind2)0 || ShapeHost.auta() == (ShapeKind2)8)
        {
            rectangleF.Width -= indent + 5f;
        }
        rectangleF.X += (float)ShapeHost.ausj().aemu();
        rectangleF.Y += (float)ShapeHost.ausj().aemw();
        // A rectangle shorter than ausy().Height grows to that height and moves up by half the
        // difference to stay centred; a height of 10 against 16 moves Y up by 3.
        if (rectangleF.Height < ShapeHost.ausy().Height)
        {
            float shift = (ShapeHost.ausy().Height - rectangleF.Height) / 2f;
            rectangleF = new System.Drawing.RectangleF(rectangleF.X, rectangleF.Y - shift, rectangleF.Width, (float)ShapeHost.ausy().Height);
        }
        BrushFactory.hfk(Canvas, ShapeHost, rectangleF, ShapeHost.ausn(), ShapeHost.autd(), ShapeHost.ausy(), ShapeHost.ausz(), ShapeHost.auta(), ShapeHost.autb());
    }
}
