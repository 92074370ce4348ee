/*
 * Paints a horizontal cylinder straight onto the graphics. An end ellipse sits in the right third
 * of the frame, and a body joins it to a matching ellipse in the left third. Both are filled with
 * the shape's fill and then outlined with its line, each only when that style is not empty, and
 * the base content follows under anti-aliasing.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CylinderShape : ShapePainter2
{
    internal CylinderShape(RenderContext2 context, float originX, float originY, ShapeStyle5 style)
        : base(context, originX, originY, style)
    {
    }

    internal override void Render()
    {
        // The frame always starts at the painter's origin; anchoring is not checked here.
        float x = OriginX;
        float y = OriginY;
        RectangleF rectangleF = ShapeData.GetFrame();
        float width = rectangleF.Width;
        rectangleF = ShapeData.GetFrame();
        float height = rectangleF.Height;
        RectangleF rect = new RectangleF(x, y, width, height);
        SmoothingMode smoothingMode = Graphics.GetSmoothingMode();
        Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath graphicsPath1 = new GraphicsPath();
        graphicsPath1.AddRectangle(rect);
        Brush brush = LabelLayout3.CreatePathBrush(ShapeData.GetFill(), graphicsPath1);
        Pen pen = LabelLayout3.CreatePen(ShapeData.GetLine());

        if (!ShapeData.GetFill().IsEmpty())
        {
            // Each ellipse is a third of the width: with width 90 they are 30 wide and centred at
            // x+15 and x+75, and the straight edges run between those centres.
            Graphics.FillEllipse(brush, x + 2f * width / 3f, y, width / 3f, height);
            GraphicsPath graphicsPath2 = new GraphicsPath();
            graphicsPath2.AddArc(x + 2f * width / 3f, y, width / 3f, height, 90f, 180f);
            graphicsPath2.AddLine(x + 5f * width / 6f, y + height, x + width / 6f, y + height);
            graphicsPath2.AddArc(x, y, width / 3f, height, 90f, 180f);
            graphicsPath2.AddLine(x + width / 6f, y, x + 5f * width / 6f, y);
            graphicsPath2.CloseFigure();
            // The end ellipse is filled before the body with the same brush, so the body covers
            // its left half and its right half stays visible.
            Graphics.FillPath(brush, graphicsPath2);
        }

        if (!ShapeData.GetLine().IsEmpty())
        {
            // The outline draws the whole right ellipse but only the left half of the left one.
            Graphics.DrawEllipse(pen, x + 2f * width / 3f, y, width / 3f, height);
            Graphics.DrawArc(pen, x + 2f * width / 3f, y, width / 3f, height, 90f, 180f);
            Graphics.DrawLine(pen, x + 5f * width / 6f, y + height, x + width / 6f, y + height);
            Graphics.DrawArc(pen, x, y, width / 3f, height, 90f, 180f);
            Graphics.DrawLine(pen, x + width / 6f, y, x + 5f * width / 6f, y);
        }

        base.DrawContent();
        Graphics.SetSmoothingMode(smoothingMode);
    }
}
