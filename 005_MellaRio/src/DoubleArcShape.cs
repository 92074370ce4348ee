/*
 * Draws two end ellipses, each a third of the box wide, joined by straight top and bottom edges.
 * Fill and outline are each drawn only when their style is not None, and the text is drawn before
 * the smoothing mode is restored.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

internal class DoubleArcShape : ShapeBase2
{
    internal DoubleArcShape(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    internal override void Draw()
    {
        float x = this.OffsetX;
        float y = this.OffsetY;
        float width = this.ShapeContext.GetBounds().Width;
        float height = this.ShapeContext.GetBounds().Height;
        RectangleF rect = new RectangleF(x, y, width, height);
        SmoothingMode smoothingMode = this.Canvas2.GetSmoothingMode();
        this.Canvas2.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddRectangle(rect);
        // The brush receives a path of the whole box rather than of the drawn figure.
        System.Drawing.Brush brush = BrushFactory2.CreateBrush(this.ShapeContext.GetFill(), graphicsPath);
        Pen pen = BrushFactory2.CreatePen(this.ShapeContext.GetLine());
        if (!this.ShapeContext.GetFill().IsNone())
        {
            // For a box 300 wide at x 0, the right ellipse spans 200..300, and the edges run
            // between x 50 and x 250, the centres of the end ellipses.
            this.Canvas2.FillEllipse(brush, x + 2f * width / 3f, y, width / 3f, height);
            GraphicsPath graphicsPath2 = new GraphicsPath();
            // GDI+ measures angles clockwise from the x axis, so a 90° start with a 180° sweep
            // traces each ellipse's left half, from bottom to top.
            graphicsPath2.AddArc(x + 2f * width / 3f, y, width / 3f, height, 90f, 180f);
            graphicsPath2.AddLine(x + 5f * width / 6f, y + height, x + width / 6f, y + height);
            graphicsPath2.AddArc(x, y, width / 3f, height, 90f, 180f);
            graphicsPath2.AddLine(x + width / 6f, y, x + 5f * width / 6f, y);
            graphicsPath2.CloseFigure();
            this.Canvas2.FillPath(brush, graphicsPath2);
        }
        if (!this.ShapeContext.GetLine().IsNone())
        {
            this.Canvas2.DrawEllipse(pen, x + 2f * width / 3f, y, width / 3f, height);
            this.Canvas2.DrawArc(pen, x + 2f * width / 3f, y, width / 3f, height, 90f, 180f);
            this.Canvas2.DrawLine(pen, x + 5f * width / 6f, y + height, x + width / 6f, y + height);
            this.Canvas2.DrawArc(pen, x, y, width / 3f, height, 90f, 180f);
            this.Canvas2.DrawLine(pen, x + width / 6f, y, x + 5f * width / 6f, y);
        }
        // Text is drawn while antialiasing is still on, and the saved mode is put back only
        // afterwards.
        base.DrawText();
        this.Canvas2.SetSmoothingMode(smoothingMode);
    }
}
