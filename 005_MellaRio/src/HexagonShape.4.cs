/*
 * Draws a hexagon with flat top and bottom edges and pointed left and right vertices, then lays
 * its text out inside it. CreatePath computes how far the slanted edges reach in and stores that
 * in a field. RenderContent reads the field to keep text clear of those edges, so the path must be
 * built before the content is rendered for the inset to take effect.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
///六边形图形
/// </summary>
internal class HexagonShape : ShapeRenderer6
{
    /// <summary>
    /// Horizontal distance from each side point to the nearest top or bottom vertex; zero until
    /// CreatePath runs.
    /// </summary>
    private float inset;

    internal HexagonShape(RenderContext2 context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        // 计算因子
        GraphicsPath graphicsPath = new GraphicsPath();
        // This is 24% of the shorter side: 100x50 gives inset 12, so the top edge runs from x 12
        // to 88 and the side points sit at y 25. An empty or negative size gives zero or less and
        // falls back to a plain rectangle.
        inset = Math.Min(bounds.Width, bounds.Height) * 0.24f;
        if (inset <= 0f)
        {
            graphicsPath.AddRectangle(bounds);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
        PointF[] points = new PointF[6];
        // Vertices are placed from OriginX and OriginY, with only the width and height taken from
        // bounds.
        points[0] = new PointF(inset + OriginX, OriginY);
        points[1] = new PointF(bounds.Width - inset + OriginX, OriginY);
        points[2] = new PointF(bounds.Width + OriginX, bounds.Height / 2f + OriginY);
        points[3] = new PointF(bounds.Width - inset + OriginX, bounds.Height + OriginY);
        points[4] = new PointF(inset + OriginX, bounds.Height + OriginY);
        points[5] = new PointF(OriginX, bounds.Height / 2f + OriginY);
        graphicsPath.AddLine(points[0], points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddLine(points[2], points[3]);
        graphicsPath.AddLine(points[3], points[4]);
        graphicsPath.AddLine(points[4], points[5]);
        graphicsPath.AddLine(points[5], points[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }

    internal override void RenderContent()
    {
        Canvas.Reset();
        RectangleF clientRectangle = Shape.ClientRectangle();
        if (!Shape.Border().IsHidden())
        {
            // Half the border width comes off every side so the text stays inside the stroke.
            float halfWidth = Shape.Border().Width() / 2f;
            clientRectangle.Inflate(-halfWidth, -halfWidth);
        }
        float indent = BrushFactory2.MeasureIndent(Shape.Font());
        // Left and distributed text is pushed right by the indent; general and right text loses
        // the indent from its width.
        if (Shape.Alignment() == TokenKind7.Left || Shape.Alignment() == TokenKind7.Distributed)
        {
            clientRectangle.X += indent;
        }
        else if (Shape.Alignment() == TokenKind7.General || Shape.Alignment() == TokenKind7.Right)
        {
            clientRectangle.Width -= indent;
        }
        clientRectangle.X += (float)Shape.Margins().Left() + inset;
        clientRectangle.Y += (float)Shape.Margins().Top();
        clientRectangle.Width -= inset * 2f;
        // A box shorter than one line of the font is grown to the font height around its middle:
        // height 10 with font height 16 moves up 3 and becomes 16 tall.
        if (clientRectangle.Height < Shape.Font().Height)
        {
            float shift = (Shape.Font().Height - clientRectangle.Height) / 2f;
            clientRectangle = new RectangleF(clientRectangle.X, clientRectangle.Y - shift, clientRectangle.Width, (float)Shape.Font().Height);
        }
        BrushFactory2.DrawText(Canvas, Shape, clientRectangle, Shape.Text(), Shape.TextBrush(), Shape.Font(), Shape.TextFormat(), Shape.Alignment(), Shape.VerticalAlignment());
    }
}
