/*
 * Builds a notched arrow (chevron) outline inside a bounding box and places the shape's text away
 * from the pointed side. CreatePath takes the notch depth from the first adjust value of
 * AppState.Geometry and the pointing side from AppState.Direction. PaintContent starts from
 * AppState's bounds, line, font and anchors, then passes the adjusted rectangle to DrawingHelper.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowPathShape : ShapeBase
{
    internal ArrowPathShape(RenderContext3 context, float x, float y, ShapeStyle style) : base(context, x, y, style)
    {
    }

    /// <summary>
    /// Adjust values are in hundred-thousandths of the shorter side. For example, 50000 on a 100 by
    /// 40 box gives a notch of 20, which is also the default when there is no geometry or no adjust
    /// value.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float adjust = 0f;
        float size = Math.Min(width, height);
        if (AppState.Geometry == null)
        {
            adjust = size * 0.5f;
        }
        else if (AppState.Geometry.AdjustValues.Count <= 0)
        {
            adjust = size * 0.5f;
        }
        else
        {
            adjust = size * (Convert.ToSingle(AppState.Geometry.AdjustValues[0]) / 100000f);
        }

        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[6];
        int direction = AppState.Direction;
        // Directions 1 and 2 point right, with the notch cut into the left edge; 3 and 4 mirror
        // this to point left. Any other value returns an empty path. For a 100 by 40 box at the
        // origin, pointing right yields (0,0), (80,0), (100,20), (80,40), (0,40), (20,20).
        switch (direction)
        {
            case 1:
            case 2:
                points[0] = new PointF(left, top);
                points[1] = new PointF(left + width - adjust, top);
                points[2] = new PointF(left + width, top + height / 2f);
                points[3] = new PointF(left + width - adjust, top + height);
                points[4] = new PointF(left, top + height);
                points[5] = new PointF(left + adjust, top + height / 2f);
                path.AddPolygon(points);
                break;
            case 3:
            case 4:
                points[0] = new PointF(left + width, top);
                points[1] = new PointF(left + adjust, top);
                points[2] = new PointF(left, top + height / 2f);
                points[3] = new PointF(left + adjust, top + height);
                points[4] = new PointF(left + width, top + height);
                points[5] = new PointF(left + width - adjust, top + height / 2f);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[3]);
                path.AddLine(points[3], points[4]);
                path.AddLine(points[4], points[5]);
                path.AddLine(points[5], points[0]);
                break;
        }
        return path;
    }

    internal override void PaintContent()
    {
        float third = 0f;
        float margin = 0f;
        RectangleF textArea = AppState.GetBounds();
        if (!AppState.GetLine().IsNone())
        {
            textArea.Inflate(-(AppState.GetLine().GetWidth() / 2f), -(AppState.GetLine().GetWidth() / 2f));
        }

        RectangleF bounds = AppState.GetBounds();
        // The third is measured on the uninflated bounds. With a width of 90 and a font margin of
        // 4, the text area is shifted or narrowed by 34.
        third = bounds.Width / 3f;
        margin = DrawingHelper.GetFontMargin(AppState.GetFont());

        AnchorMode anchor = AppState.GetHorizontalAnchor();
        // Right and Distributed shift the text area right without narrowing it. Left and Justify
        // narrow it from the right. Any other anchor leaves it unchanged.
        if (anchor == AnchorMode.Right || anchor == AnchorMode.Distributed)
        {
            textArea.X += margin + third;
        }
        else if (anchor == AnchorMode.Left || anchor == AnchorMode.Justify)
        {
            textArea.Width -= margin + third;
        }

        DrawingHelper.DrawTextWithFormat(Painter, AppState, textArea, AppState.GetText(), AppState.GetTextFormat(), AppState.GetFont(), AppState.GetTextColor(), AppState.GetHorizontalAnchor(), AppState.GetVerticalAnchor());
    }
}
