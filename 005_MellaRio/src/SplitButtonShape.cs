/*
 * Paints a five-part shape inside the shape's bounding box. Draw builds five GraphicsPaths through
 * CreatePath, one per type code 0 to 4, fills them all with one brush and strokes them all with
 * one pen, then calls the base content drawing. CreatePath first turns the shape's adjust values
 * into two lengths kept in fields: a band height from the first value and a horizontal inset from
 * the second. Every coordinate of every part is a fraction of width and height, offset by those
 * lengths. The fields are rewritten on each CreatePath call, so the five calls share only their
 * inputs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SplitButtonShape : ShapePainter2
{
    #region fileds
    /// <summary>
    /// Horizontal half-span from the centre: width/2 scaled by the second adjust value out of
    /// 100000. Each CreatePath call recomputes it.
    /// </summary>
    private float abfo;
    /// <summary>
    /// Band height: the shape height scaled by the first adjust value out of 100000. Each
    /// CreatePath call recomputes it.
    /// </summary>
    private float abfp;
    #endregion
    internal SplitButtonShape(RenderContext2 parentShape, float x, float y, ShapeStyle5 properties)
        : base(parentShape, x, y, properties)
    {
    }

    /// <summary>
    /// Fill and stroke use the same five paths, so a shape with both gets outlines exactly over its
    /// filled parts. Either pass is skipped when its style is none.
    /// </summary>
    internal override void Draw()
    {
        float left = ShapeData.GetLeft();
        float top = ShapeData.GetTop();
        float width = ShapeData.GetWidth();
        float height = ShapeData.GetHeight();
        RectangleF rect = new RectangleF(left, top, width, height);
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(rect);

        // The brush is built over the full bounding rectangle, not over the five parts, so a
        // gradient or texture fill spans the whole box and each part shows its own slice of it.
        Brush brush = LabelLayout3.CreatePathBrush(ShapeData.GetFill(), path);

        Pen pen = LabelLayout3.CreatePen(ShapeData.GetLine());

        // Types 0, 3 and 4 contain open figures. FillPath closes these implicitly with a straight
        // line from last point to first, while DrawPath leaves them open.
        GraphicsPath leftEyePath = CreatePath(left, top, width, height, 0);
        GraphicsPath rightEyePath = CreatePath(left, top, width, height, 1);
        GraphicsPath smilePath = CreatePath(left, top, width, height, 2);
        GraphicsPath leftArrowPath = CreatePath(left, top, width, height, 3);
        GraphicsPath rightArrowPath = CreatePath(left, top, width, height, 4);

        if (!ShapeData.GetFill().IsNone())
        {
            /// <summary>
            /// Fill the path.
            /// </summary>
            Graphics.FillPath(brush, leftEyePath);
            Graphics.FillPath(brush, rightEyePath);
            Graphics.FillPath(brush, smilePath);
            Graphics.FillPath(brush, leftArrowPath);
            Graphics.FillPath(brush, rightArrowPath);
        }

        if (!ShapeData.GetLine().IsNone())
        {
            /// <summary>
            /// Draw the path.
            /// </summary>
            Graphics.DrawPath(pen, leftEyePath);
            Graphics.DrawPath(pen, rightEyePath);
            Graphics.DrawPath(pen, smilePath);
            Graphics.DrawPath(pen, leftArrowPath);
            Graphics.DrawPath(pen, rightArrowPath);
        }
        base.DrawContent();
    }

    /// <summary>
    /// Builds one part of the shape in the given box; any type other than 0 to 3 falls to the
    /// default branch, which Draw uses as type 4. The two lengths come from ShapeData's own height
    /// and width, not from the height and width parameters, so both must describe the same box, as
    /// they do when called from Draw.
    /// </summary>
    internal GraphicsPath CreatePath(float left, float top, float width, float height, int type)
    {
        GraphicsPath path = new GraphicsPath();
        // With no adjust values the defaults are 16667 and 50000. When there is a single value,
        // the second still defaults to 50000.
        if (ShapeData.AdjustValues == null || ShapeData.AdjustValues.Values.Count <= 0)
        {
            abfp = ShapeData.GetHeight() * 16667f / 100000f;
            abfo = ShapeData.GetWidth() / 2 * 50000f / 100000f;
        }
        else
        {
            abfp = ShapeData.GetHeight() * Convert.ToSingle(ShapeData.AdjustValues.Values[0]) / 100000f;
            abfo = ShapeData.GetWidth() / 2 * (ShapeData.AdjustValues.Values.Count > 1 ? Convert.ToSingle(ShapeData.AdjustValues.Values[1]) : 50000f) / 100000f;
        }
        // With width 200, height 120 and default values: abfp = 120 × 16667 / 100000 ≈ 20.0 and
        // abfo = 100 × 0.5 = 50, so x = 50, y ≈ 100 and h ≈ 20. The parts then sit around the
        // inner columns left+50 and left+150, with the band in the bottom 20 units. h always
        // equals abfp.
        float x = width / 2 - abfo;
        float y = height - abfp;
        float h = height - y;
        switch (type)
        {
            case 0:
                // Corner arcs are 0.0555·width wide and h/2 tall, and 0.0277·width is about half
                // an arc width, so each straight line starts near where its arc ends. This first
                // figure is a bar along top+y between the two inner columns.
                path.AddArc(left + x, top + y, 0.0555f * width, h / 2, 180, 90);
                path.AddLine(left + x + 0.0277f * width, top + y, left + width - 0.0277f * width - x, top + y);
                path.AddArc(left + width - 0.0555f * width - x, top + y, 0.0555f * width, h / 2, -90, 90);
                // StartFigure keeps the bar apart from the next figure. That figure runs up the
                // right column from top+height−3h/4, across the top with rounded corners, and down
                // the left column to the same height.
                path.StartFigure();
                path.AddLine(left + width - x, top + height - 3 * h / 4, left + width - x, top + h / 4);
                path.AddArc(left + width - 0.0555f * width - x, top, 0.0555f * width, h / 2, 0, -90);
                path.AddLine(left + width - x - 0.0277f * width, top, left + x + 0.0277f * width, top);
                path.AddArc(left + x, top, 0.0555f * width, h / 2, 270, -90);
                path.AddLine(left + x, top + h / 4, left + x, top + height - 3 * h / 4);
                break;
            case 1:
                // Left piece: from the left edge at top+h across to the left column and down into
                // the band, then rounded along to about left+x+0.1·width. Its last two lines meet
                // at a point at left+0.125·width, level with the midpoint between top+h and
                // top+height (top+h+y/2), before CloseFigure joins back to the start.
                path.AddLine(left, top + h, left + x, top + h);
                path.AddLine(left + x, top + h, left + x, top + height - 3 * h / 4);
                path.AddArc(left + x, top + y, 0.0555f * width, h / 2, 180, -90);
                path.AddLine(left + x + 0.0277f * width, top + height - h / 2, left + x + 0.1f * width, top + height - h / 2);
                path.AddArc(left + x + 0.0722f * width, top + y + h / 2, 0.0555f * width, h / 2, 270, 180);
                path.AddLine(left, top + height, left + 0.125f * width, top + h + y / 2);
                path.AddLine(left + 0.125f * width, top + h + y / 2, left, top + h);
                path.CloseFigure();
                break;
            case 2:
                // Mirror of type 1 about the vertical centre, measured from the right edge, with
                // its point at left+0.875·width.
                path.AddLine(left + width, top + h, left + width - x, top + h);
                path.AddLine(left + width - x, top + h, left + width - x, top + height - 3 * h / 4);
                path.AddArc(left + width - 0.0555f * width - x, top + y, 0.0555f * width, h / 2, 0, 90);
                path.AddArc(left + width - x - 0.1277f * width, top + y + h / 2, 0.0555f * width, h / 2, 270, -180);
                path.AddLine(left + width, top + height, left + 0.875f * width, top + h + y / 2);
                path.AddLine(left + 0.875f * width, top + h + y / 2, left + width, top + h);
                path.CloseFigure();
                break;
            case 3:
                // Left curl: two arcs at the left column inside the band, then, as a separate open
                // figure, a line up from top+height−h/4 and a short line back to the top of the
                // first arc.
                path.AddArc(left + x, top + y, 0.0555f * width, h / 2, 270, -180);
                path.AddArc(left + x + 0.0722f * width, top + y + h / 2, 0.0555f * width, h / 2, 270, 90);
                path.StartFigure();
                path.AddLine(left + x + 0.1277f * width, top + height - h / 4, left + x + 0.1277f * width, top + y);
                path.AddLine(left + x + 0.1277f * width, top + y, left + x + 0.0277f * width, top + y);
                break;
            default:
                // Right-hand mirror of type 3. This branch is reached by type 4 and by any code
                // above 3 or below 0.
                path.AddArc(left + width - 0.0555f * width - x, top + y, 0.0555f * width, h / 2, 270, 180);
                path.AddArc(left + width - x - 0.1277f * width, top + y + h / 2, 0.0555f * width, h / 2, 270, -90);
                path.StartFigure();
                path.AddLine(left + width - x - 0.1277f * width, top + height - h / 4, left + width - x - 0.1277f * width, top + y);
                path.AddLine(left + width - x - 0.1277f * width, top + y, left + width - x - 0.0277f * width, top + y);
                break;
        }
        return path;
    }
}
