/*
 * Draws a four-sided slanted shape and places its text. BuildPath computes a horizontal offset
 * from the smaller side of the bounds and an adjustment, then picks one of two mirrored corner
 * layouts by the element's orientation. The corner coordinates come from the stored origin, with
 * only the width and height taken from bounds. LayoutContent narrows the text area by the outline
 * and a quarter-width indent before drawing rotated text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PolygonGeometry : ShapeElement
{
    internal PolygonGeometry(RenderContext context, float originX, float originY, ShapeStyle3 style) : base(context, originX, originY, style)
    {
    }

    internal override GraphicsPath BuildPath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        float offset;

        // The default factor 0.23958 applies when adjustments are null or empty. With an
        // adjustment, the value is read per 100000: for bounds of 200 by 100 and an adjustment of
        // 25000, the offset is 100 * 25000 / 100000 = 25.
        if (element.Adjustments == null)
        {
            offset = Math.Min(bounds.Width, bounds.Height) * 0.23958f;
        }
        else if (element.Adjustments.Values.Count <= 0)
        {
            offset = Math.Min(bounds.Width, bounds.Height) * 0.23958f;
        }
        else
        {
            offset = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(element.Adjustments.Values[0]) / 100000f;
        }

        // A zero or negative offset degenerates to the plain bounds rectangle, which uses bounds.X
        // and bounds.Y rather than the origin.
        if (offset <= 0f)
        {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }

        PointF[] points = new PointF[4];
        int orientation = element.Orientation;
        // Orientations 1 and 3 move the top edge right by offset and the bottom edge left.
        // Orientations 2 and 4 mirror this.
        switch (orientation)
        {
            case 1:
            case 3:
                points[0] = new PointF(offset + originX, originY);
                points[1] = new PointF(bounds.Width + originX, originY);
                points[2] = new PointF(bounds.Width - offset + originX, bounds.Height + originY);
                points[3] = new PointF(originX, bounds.Height + originY);
                break;
            case 2:
            case 4:
                points[0] = new PointF(originX, originY);
                points[1] = new PointF(bounds.Width - offset + originX, originY);
                points[2] = new PointF(bounds.Width + originX, bounds.Height + originY);
                points[3] = new PointF(offset + originX, bounds.Height + originY);
                break;
        }

        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[0]);
        path.CloseFigure();
        return path;
    }

    internal override void LayoutContent()
    {
        // The text box starts at the element bounds and is shrunk by half the line width on every
        // side, so text stays inside the stroke.
        RectangleF textBounds = element.GetBounds();
        if (!element.GetLine().IsNone())
        {
            textBounds.Inflate(-(element.GetLine().GetWidth() / 2f), -(element.GetLine().GetWidth() / 2f));
        }

        RectangleF shapeBounds = element.GetBounds();
        // The indent is a quarter of the shape width. For width 200 and font padding 4, Left or
        // Justify text starts 54 units further right. General or Right text keeps its X but loses
        // 54 units of width. Other alignments keep the full box.
        float indent = shapeBounds.Width / 4f;
        float padding = ShapeGeometry2.GetFontPadding(element.GetFont());

        if (element.GetHorizontalAlignment() == ShapeKind2.Left || element.GetHorizontalAlignment() == ShapeKind2.Justify)
        {
            textBounds.X += padding + indent;
        }
        else if (element.GetHorizontalAlignment() == ShapeKind2.General || element.GetHorizontalAlignment() == ShapeKind2.Right)
        {
            textBounds.Width -= padding + indent;
        }

        ShapeGeometry2.DrawRotatedText(graphics, element, textBounds, element.GetText(), element.GetTextFormat(), element.GetFont(), element.GetTextColor(), element.GetHorizontalAlignment(), element.GetVerticalAlignment());
    }
}
