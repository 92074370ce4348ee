/*
 * Draws a frame shape built from five GraphicsPath pieces: a central piece with rounded corners,
 * two side pieces that end in a point, and two small pieces that join them. The constructor sets
 * the element's rotation from its flip state before any drawing happens. Render asks
 * CreateSegmentPath for each piece in turn, fills all of them with one brush and then strokes all
 * of them with one pen. CreateSegmentPath recomputes the two shared size fields from the element's
 * adjustments on every call, so every piece is built from the same sizes.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TabbedFrameShape : ShapeElement
{
    /// <summary>
    /// Half the width of the central piece, written by CreateSegmentPath from the second
    /// adjustment.
    /// </summary>
    private float bandHalfWidth;
    /// <summary>
    /// Height of the band along the bottom of the frame, written by CreateSegmentPath from the
    /// first adjustment.
    /// </summary>
    private float bandHeight;

    internal TabbedFrameShape(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style)
    {
        // An unflipped element is turned by 180 degrees and a flipped one is set to 0. The early
        // return stops the second call from overriding the first.
        if (!element.IsFlipped())
        {
            element.SetRotation(180);
            return;
        }

        element.SetRotation(0);
    }

    internal override void Render()
    {
        float left = element.GetLeft();
        float top = element.GetTop();
        float width = element.GetWidth();
        float height = element.GetHeight();
        RectangleF rect = new RectangleF(left, top, width, height);
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(rect);
        // The brush is laid out over the whole bounding rectangle, so every piece is filled from
        // the same rectangle rather than from its own bounds.
        Brush brush = ShapeGeometry2.CreatePathBrush(element.GetFill(), path);
        Pen pen = ShapeGeometry2.CreatePen(element.GetLine());
        GraphicsPath path2 = CreateSegmentPath(left, top, width, height, 0);
        GraphicsPath path2Copy = CreateSegmentPath(left, top, width, height, 1);
        GraphicsPath path3 = CreateSegmentPath(left, top, width, height, 2);
        GraphicsPath path3Copy = CreateSegmentPath(left, top, width, height, 3);
        GraphicsPath path4 = CreateSegmentPath(left, top, width, height, 4);
        // All fills run before any outline, so the strokes land on top of the fills. GDI+ fills
        // open figures as if they were closed, which covers the pieces built without CloseFigure.
        if (!element.GetFill().IsEmpty())
        {
            graphics.FillPath(brush, path2);
            graphics.FillPath(brush, path2Copy);
            graphics.FillPath(brush, path3);
            graphics.FillPath(brush, path3Copy);
            graphics.FillPath(brush, path4);
        }

        if (!element.GetLine().IsNone())
        {
            graphics.DrawPath(pen, path2);
            graphics.DrawPath(pen, path2Copy);
            graphics.DrawPath(pen, path3);
            graphics.DrawPath(pen, path3Copy);
            graphics.DrawPath(pen, path4);
        }

        base.LayoutContent();
    }

    public GraphicsPath CreateSegmentPath(float x, float y, float width, float height, int segment)
    {
        GraphicsPath path = new GraphicsPath();
        // Sizes come from the element itself, not from the width and height parameters, and they
        // are written to the shared fields on each call. Adjustments are in 1/100000 units: height
        // 120 with a first value of 25000 gives bandHeight 30, and width 200 with a second value
        // of 50000 gives bandHalfWidth 50.
        if (element.Adjustments != null && element.Adjustments.Values.Count > 0)
        {
            bandHeight = element.GetHeight() * System.Convert.ToSingle(element.Adjustments.Values[0]) / 100000f;
            bandHalfWidth = element.GetWidth() / 2f * (element.Adjustments.Values.Count > 1 ? System.Convert.ToSingle(element.Adjustments.Values[1]) : 50000f) / 100000f;
        }
        else
        {
            // Without adjustments the band is 16667/100000 of the height, which is about 20 for a
            // height of 120, and the central piece spans half the width.
            bandHeight = element.GetHeight() * 16667f / 100000f;
            bandHalfWidth = element.GetWidth() / 2f * 50000f / 100000f;
        }

        if (segment == 0)
        {
            // inset is the gap from each side to the central piece, so width 200 with
            // bandHalfWidth 50 gives 50. bandTop is the band's y offset and band works back to
            // bandHeight: height 120 with bandHeight 20 gives bandTop 100 and band 20.
            float inset = width / 2f - bandHalfWidth;
            float bandTop = height - bandHeight;
            float band = height - bandTop;
            // Corner arcs use boxes that are 0.0555 of the width wide and band/2 tall. The 0.0277
            // offsets are half a box width, which is where the straight edges meet the arcs.
            path.AddArc(x + inset, y + bandTop, 0.0555f * width, band / 2f, 180f, 90f);
            path.AddLine(x + inset + 0.0277f * width, y + bandTop, x + width - 0.0277f * width - inset, y + bandTop);
            path.AddArc(x + width - 0.0555f * width - inset, y + bandTop, 0.0555f * width, band / 2f, -90f, 90f);
            // StartFigure separates the open bottom edge from a second open outline that runs up
            // the right side, across the top and down the left side.
            path.StartFigure();
            path.AddLine(x + width - inset, y + height - 3f * band / 4f, x + width - inset, y + band / 4f);
            path.AddArc(x + width - 0.0555f * width - inset, y, 0.0555f * width, band / 2f, 0f, -90f);
            path.AddLine(x + width - inset - 0.0277f * width, y, x + inset + 0.0277f * width, y);
            path.AddArc(x + inset, y, 0.0555f * width, band / 2f, 270f, -90f);
            path.AddLine(x + inset, y + band / 4f, x + inset, y + height - 3f * band / 4f);
        }
        else if (segment == 1)
        {
            float inset = width / 2f - bandHalfWidth;
            float bandTop = height - bandHeight;
            float band = height - bandTop;
            // The left piece runs from the frame's left edge in to the inset, down, and around two
            // small arcs. It then goes to the bottom-left corner and up to a point at 0.125 of the
            // width before closing back to its start.
            path.AddLine(x, y + band, x + inset, y + band);
            path.AddLine(x + inset, y + band, x + inset, y + height - 3f * band / 4f);
            path.AddArc(x + inset, y + bandTop, 0.0555f * width, band / 2f, 180f, -90f);
            path.AddLine(x + inset + 0.0277f * width, y + height - band / 2f, x + inset + 0.1f * width, y + height - band / 2f);
            path.AddArc(x + inset + 0.0722f * width, y + bandTop + band / 2f, 0.0555f * width, band / 2f, 270f, 180f);
            path.AddLine(x, y + height, x + 0.125f * width, y + band + bandTop / 2f);
            path.AddLine(x + 0.125f * width, y + band + bandTop / 2f, x, y + band);
            path.CloseFigure();
        }
        else if (segment == 2)
        {
            float inset = width / 2f - bandHalfWidth;
            float bandTop = height - bandHeight;
            float band = height - bandTop;
            // Mirror of segment 1 on the right side, with its point at 0.875 of the width.
            path.AddLine(x + width, y + band, x + width - inset, y + band);
            path.AddLine(x + width - inset, y + band, x + width - inset, y + height - 3f * band / 4f);
            path.AddArc(x + width - 0.0555f * width - inset, y + bandTop, 0.0555f * width, band / 2f, 0f, 90f);
            path.AddArc(x + width - inset - 0.1277f * width, y + bandTop + band / 2f, 0.0555f * width, band / 2f, 270f, -180f);
            path.AddLine(x + width, y + height, x + 0.875f * width, y + band + bandTop / 2f);
            path.AddLine(x + 0.875f * width, y + band + bandTop / 2f, x + width, y + band);
            path.CloseFigure();
        }
        else if (segment == 3)
        {
            float inset = width / 2f - bandHalfWidth;
            float bandTop = height - bandHeight;
            float band = height - bandTop;
            // Two arcs form one open figure and two lines form a second one. 0.1277 of the width
            // is 0.0722 plus one arc box width, which lines these pieces up with the arcs of
            // segment 2.
            path.AddArc(x + width - 0.0555f * width - inset, y + bandTop, 0.0555f * width, band / 2f, 270f, 180f);
            path.AddArc(x + width - inset - 0.1277f * width, y + bandTop + band / 2f, 0.0555f * width, band / 2f, 270f, -90f);
            path.StartFigure();
            path.AddLine(x + width - inset - 0.1277f * width, y + height - band / 4f, x + width - inset - 0.1277f * width, y + bandTop);
            path.AddLine(x + width - inset - 0.1277f * width, y + bandTop, x + width - inset - 0.0277f * width, y + bandTop);
        }
        else
        {
            // Any segment value other than 0 to 3 falls through to this piece. It is the left-side
            // counterpart of segment 3, measured inward from inset rather than from the right
            // edge.
            float inset = width / 2f - bandHalfWidth;
            float bandTop = height - bandHeight;
            float band = height - bandTop;
            path.AddArc(x + inset, y + bandTop, 0.0555f * width, band / 2f, 270f, -180f);
            path.AddArc(x + inset + 0.0722f * width, y + bandTop + band / 2f, 0.0555f * width, band / 2f, 270f, 90f);
            path.StartFigure();
            path.AddLine(x + inset + 0.1277f * width, y + height - band / 4f, x + inset + 0.1277f * width, y + bandTop);
            path.AddLine(x + inset + 0.1277f * width, y + bandTop, x + inset + 0.0277f * width, y + bandTop);
        }

        return path;
    }
}
