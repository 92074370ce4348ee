/*
 * Draws two facing braces whose curls share a radius set by one adjustment. It fills the region
 * between them, strokes the two braces as separate open curves and then lays out text through the
 * base class.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ItemPainter47 : ShapeElement
{
    internal ItemPainter47(RenderContext context, float left, float top, ShapeStyle3 style) : base(context, left, top, style)
    {
    }
    /// <summary>
    /// Without adjustments, or with an empty list, the curl setting falls back to 8333.
    /// </summary>
    internal override void Render()
    {
        float degVal = 0f;
        if (this.element.Adjustments != null)
        {
            if (this.element.Adjustments.Values.Count > 0)
            {
                degVal = Convert.ToSingle(this.element.Adjustments.Values[0]);
            }
            else
            {
                degVal = 8333f;
            }
        }
        else
        {
            degVal = 8333f;
        }
        float xArm = this.element.GetLeft();
        float yArm = this.element.GetTop();
        RectangleF rectangle = this.element.GetRectangle();
        // Width and height come from GetRectangle, while the origin comes from GetLeft and GetTop.
        float width = rectangle.Width;
        RectangleF rectangleF = this.element.GetRectangle();
        Pen outPen = ShapeGeometry2.CreatePen(this.element.GetLine());
        // The radius is the adjustment in 1/100000 of the shorter side; the default 8333 on a 100
        // by 200 box gives about 8.33.
        float num = degVal * ((width > rectangleF.Height) ? rectangleF.Height : width) / 100000f;
        if (!this.element.GetFill().IsNone())
        {
            GraphicsPath graphicsPath2 = new GraphicsPath();
            // Each arc lies in a 2r square. The right brace runs from the top edge at width - 2r,
            // curls out to a tip on the right edge at mid-height and comes back to the bottom; the
            // left brace mirrors it with its tip on the left edge. GraphicsPath joins the arcs
            // with straight lines, which adds an edge along the bottom, and CloseFigure adds one
            // along the top.
            graphicsPath2.AddArc(xArm + width - 3f * num, yArm, 2f * num, 2f * num, 270f, 90f);
            graphicsPath2.AddArc(xArm + width - num, yArm + rectangleF.Height / 2f - 2f * num, 2f * num, 2f * num, 180f, -90f);
            graphicsPath2.AddArc(xArm + width - num, yArm + rectangleF.Height / 2f, 2f * num, 2f * num, 270f, -90f);
            graphicsPath2.AddArc(xArm + width - 3f * num, yArm + rectangleF.Height - 2f * num, 2f * num, 2f * num, 0f, 90f);
            graphicsPath2.AddArc(xArm + num, yArm + rectangleF.Height - 2f * num, 2f * num, 2f * num, 90f, 90f);
            graphicsPath2.AddArc(xArm - num, yArm + rectangleF.Height / 2f, 2f * num, 2f * num, 0f, -90f);
            graphicsPath2.AddArc(xArm - num, yArm + rectangleF.Height / 2f - 2f * num, 2f * num, 2f * num, 90f, -90f);
            graphicsPath2.AddArc(xArm + num, yArm, 2f * num, 2f * num, 180f, 90f);
            graphicsPath2.CloseFigure();
            Brush fillBrush = ShapeGeometry2.CreatePathBrush(this.element.GetFill(), graphicsPath2);
            this.graphics.FillPath(fillBrush, graphicsPath2);
        }
        if (!this.element.GetLine().IsNone())
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.StartFigure();
            graphicsPath.AddArc(xArm + width - 3f * num, yArm, 2f * num, 2f * num, 270f, 90f);
            graphicsPath.AddArc(xArm + width - num, yArm + rectangleF.Height / 2f - 2f * num, 2f * num, 2f * num, 180f, -90f);
            graphicsPath.AddArc(xArm + width - num, yArm + rectangleF.Height / 2f, 2f * num, 2f * num, 270f, -90f);
            graphicsPath.AddArc(xArm + width - 3f * num, yArm + rectangleF.Height - 2f * num, 2f * num, 2f * num, 0f, 90f);
            // Starting a new figure before the left brace keeps the bottom and top joining lines
            // out of the outline, so only the two braces are stroked.
            graphicsPath.StartFigure();
            graphicsPath.AddArc(xArm + num, yArm + rectangleF.Height - 2f * num, 2f * num, 2f * num, 90f, 90f);
            graphicsPath.AddArc(xArm - num, yArm + rectangleF.Height / 2f, 2f * num, 2f * num, 0f, -90f);
            graphicsPath.AddArc(xArm - num, yArm + rectangleF.Height / 2f - 2f * num, 2f * num, 2f * num, 90f, -90f);
            graphicsPath.AddArc(xArm + num, yArm, 2f * num, 2f * num, 180f, 90f);
            graphicsPath.StartFigure();
            this.graphics.DrawPath(outPen, graphicsPath);
        }
        // The base layout runs after the shape has been painted.
        base.LayoutContent();
    }
}
