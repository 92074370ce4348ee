/*
 * Shape painters built on ShapePainter2, each producing its outline in absolute coordinates offset
 * by OriginX and OriginY. MathEqual2 returns a path of two horizontal bars stacked about the
 * vertical middle. CanShape paints a cylinder directly: elliptical ends with straight sides,
 * filled and stroked separately. UpArrowCallout2 and RightArrowCallout2 return an eleven-point
 * polygon of a box joined to an arrow, and ShapeData.Orientation picks the direction. Adjust
 * values are read as fractions of 100000 and scaled by the smaller side, or in some cases by
 * height or width.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core;

/// <summary>
/// Draws two horizontal bars spanning 13.5% to 86.5% of the width.
/// </summary>
internal class MathEqual2 : ShapePainter2
{
    internal MathEqual2(RenderContext2 context, float left, float top, ShapeStyle5 shapeLayout)
        : base(context, left, top, shapeLayout)
    {

    }

    internal override GraphicsPath GetPath(RectangleF rect)
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] point = new PointF[8];
        float adj = 0.0f;
        float vf = 0f;
        // adj is the bar thickness and vf the gap between bars, both scaled by the smaller side.
        // With only one adjust value, the gap keeps its default of 0.1176.
        if (this.ShapeData.Geometry != null && this.ShapeData.Geometry.AdjustValues.Count > 0)
        {
            adj = Math.Min(rect.Width, rect.Height) * Convert.ToSingle(this.ShapeData.Geometry.AdjustValues[0]) / 100000f;
            vf = this.ShapeData.Geometry.AdjustValues.Count > 1 ? Math.Min(rect.Width, rect.Height) * Convert.ToSingle(this.ShapeData.Geometry.AdjustValues[1]) / 100000f : Math.Min(rect.Width, rect.Height) * 0.117600f;
        }
        else
        {
            adj = Math.Min(rect.Width, rect.Height) * 0.24562f;
            vf = Math.Min(rect.Width, rect.Height) * 0.117600f;
        }
        // A zero or negative thickness with a non-zero gap draws two open lines, vf apart, centred
        // vertically.
        if (adj <= 0 && vf != 0f)
        {
            point[0] = new PointF(0.135f * rect.Width + this.OriginX, (rect.Height - vf) / 2f + this.OriginY);
            point[1] = new PointF(0.865f * rect.Width + this.OriginX, (rect.Height - vf) / 2f + this.OriginY);
            point[2] = new PointF(0.135f * rect.Width + this.OriginX, (rect.Height - vf) / 2f + vf + this.OriginY);
            point[3] = new PointF(0.865f * rect.Width + this.OriginX, (rect.Height - vf) / 2f + vf + this.OriginY);

            path.AddLine(point[0], point[1]);
            path.StartFigure();
            path.AddLine(point[2], point[3]);
            path.StartFigure();
        }
        else if (adj != 0 || vf != 0f)
        {
            // The stack of two bars and the gap is centred. For a 100x100 rect with defaults, adj
            // is 24.562 and vf is 11.76, so the top bar spans y 19.558–44.12 and the bottom bar
            // 55.88–80.442. Only rect's size is used; position comes from OriginX and OriginY.
            point[0] = new PointF(0.135f * rect.Width + this.OriginX, (rect.Height - 2 * adj - vf) / 2f + this.OriginY);
            point[1] = new PointF(0.865f * rect.Width + this.OriginX, (rect.Height - 2 * adj - vf) / 2f + this.OriginY);
            point[2] = new PointF(0.865f * rect.Width + this.OriginX, (rect.Height - 2 * adj - vf) / 2f + adj + this.OriginY);
            point[3] = new PointF(0.135f * rect.Width + this.OriginX, (rect.Height - 2 * adj - vf) / 2f + adj + this.OriginY);
            point[4] = new PointF(0.135f * rect.Width + this.OriginX, (rect.Height - 2 * adj - vf) / 2f + adj + vf + this.OriginY);
            point[5] = new PointF(0.865f * rect.Width + this.OriginX, (rect.Height - 2 * adj - vf) / 2f + adj + vf + this.OriginY);
            point[6] = new PointF(0.865f * rect.Width + this.OriginX, (rect.Height - 2 * adj - vf) / 2f + adj + vf + adj + this.OriginY);
            point[7] = new PointF(0.135f * rect.Width + this.OriginX, (rect.Height - 2 * adj - vf) / 2f + adj + vf + adj + this.OriginY);

            path.AddLine(point[0], point[1]);
            path.AddLine(point[1], point[2]);
            path.AddLine(point[2], point[3]);
            path.AddLine(point[3], point[0]);
            path.StartFigure();
            path.AddLine(point[4], point[5]);
            path.AddLine(point[5], point[6]);
            path.AddLine(point[6], point[7]);
            path.AddLine(point[7], point[4]);
            path.CloseFigure();
        }
        else
        {
            // When both values are zero, a single zero-area line at mid height is closed back on
            // itself.
            point[0] = new PointF(0.135f * rect.Width + this.OriginX, rect.Height / 2f + this.OriginY);
            point[1] = new PointF(0.865f * rect.Width + this.OriginX, rect.Height / 2f + this.OriginY);
            path.AddLine(point[0], point[1]);
            path.AddLine(point[1], point[0]);
            path.CloseFigure();
        }
        return path;

    }
}

/// <summary>
/// Paints a cylinder whose end ellipses are each a third of the height tall.
/// </summary>
internal class CanShape : ShapePainter2
{
    internal CanShape(RenderContext2 context, float left, float top, ShapeStyle5 shapeLayout)
        : base(context, left, top, shapeLayout)
    {

    }

    internal override void DrawSelf()
    {
        float x = this.OriginX;
        float y = this.OriginY;
        float w = this.ShapeData.GetBounds().Width;
        float h = this.ShapeData.GetBounds().Height;
        RectangleF rect = new RectangleF(x, y, w, h);

        // The caller's smoothing mode is restored only after DrawContent, so the content is also
        // drawn anti-aliased.
        SmoothingMode smooth = this.Graphics.GetSmoothingMode();
        this.Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);

        // The brush is built from a rectangle covering the whole bounds, so the fill spans the
        // full shape rather than just the body path.
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(rect);
        Brush brush = LabelLayout3.CreatePathBrush(this.ShapeData.GetFill(), path);
        Pen pen = LabelLayout3.CreatePen(this.ShapeData.GetLineFormat());

        if (!this.ShapeData.GetFill().IsNoFill())
        {
            // The top ellipse is filled separately, because the body path covers only its front
            // half.
            this.Graphics.FillEllipse(brush, x, y, w, h / 3);
            GraphicsPath path2 = new GraphicsPath();
            this.DrawSelfHelper(path2);

            this.Graphics.FillPath(brush, path2);
        }

        if (!this.ShapeData.GetLineFormat().IsNoLine())
        {
            // In GDI+, angles run clockwise with y pointing down. Arc 0→180 is the lower half of
            // the top ellipse, and arc 180 with sweep −180 is the lower half of the bottom
            // ellipse. For h = 90, the sides run from y+15 to y+75.
            this.Graphics.DrawEllipse(pen, x, y, w, h / 3);
            this.Graphics.DrawArc(pen, x, y, w, h / 3, 0, 180);

            this.Graphics.DrawLine(pen, x, y + h / 6, x, y + h * 5 / 6);
            this.Graphics.DrawArc(pen, x, y + h * 2 / 3, w, h / 3, 180, -180);
            this.Graphics.DrawLine(pen, x + w, y + h * 5 / 6, x + w, y + h / 6);
        }

        base.DrawContent();
        this.Graphics.SetSmoothingMode(smooth);
    }

    /// <summary>
    /// Adds one closed figure: the front arc of the top ellipse ending at the left edge, down the
    /// left side, along the bottom arc to the right edge, and back up the right side.
    /// </summary>
    private void DrawSelfHelper(GraphicsPath path)
    {
        RectangleF bounds = this.ShapeData.GetBounds();
        path.AddArc(this.OriginX, this.OriginY, bounds.Width, bounds.Height / 3f, 0, 180);
        path.AddLine(this.OriginX, this.OriginY + bounds.Height / 6f, this.OriginX, this.OriginY + bounds.Height * 5f / 6f);
        path.AddArc(this.OriginX, this.OriginY + bounds.Height * 2f / 3f, bounds.Width, bounds.Height / 3f, 180, -180);
        path.AddLine(this.OriginX + bounds.Width, this.OriginY + bounds.Height * 5f / 6f, this.OriginX + bounds.Width, this.OriginY + bounds.Height / 6f);
        path.CloseFigure();
    }

}

/// <summary>
/// Builds a box joined to an arrow, with its size taken from ShapeData bounds rather than the rect
/// argument.
/// </summary>
internal class UpArrowCallout2 : ShapePainter2
{
    internal UpArrowCallout2(RenderContext2 context, float left, float top, ShapeStyle5 shapeLayout)
        : base(context, left, top, shapeLayout)
    {

    }

    internal override GraphicsPath GetPath(RectangleF rect)
    {
        float left = this.OriginX;
        float top = this.OriginY;
        float width = this.ShapeData.GetBounds().Width;
        float height = this.ShapeData.GetBounds().Height;
        float x2, x3, y3, x4, x5, y4, y5, s;
        s = Math.Min(width, height);

        // All four adjust values are needed; with fewer, every default is used. x2 is the shaft
        // width, x3 how far the head reaches beyond the centre, y3 the head length and y4 the box
        // height.
        if (this.ShapeData.Geometry != null && this.ShapeData.Geometry.AdjustValues.Count > 3)
        {
            x2 = s * (Convert.ToSingle(this.ShapeData.Geometry.AdjustValues[0]) / 100000f);
            x3 = s * Convert.ToSingle(this.ShapeData.Geometry.AdjustValues[1]) / 100000f;
            y3 = s * Convert.ToSingle(this.ShapeData.Geometry.AdjustValues[2]) / 100000f;
            y4 = height * Convert.ToSingle(this.ShapeData.Geometry.AdjustValues[3]) / 100000f;
        }
        else
        {
            x2 = s * 0.25f;
            x3 = s * 0.25f;
            y3 = s * 0.25f;
            y4 = height * 0.66019f;
        }

        // With width 100, height 200 and defaults: x4 = 25, x5 = 37.5, y5 = 175, and y4 = 132.038.
        y5 = height - y3;
        x4 = width / 2f - x3;
        x5 = width / 2f - x2 / 2f;
        PointF[] point = new PointF[11];
        GraphicsPath path = new GraphicsPath();

        // Orientations 1 and 4 put the box at the bottom with the apex at top centre; in the
        // example, the box starts at y 67.962 and the apex is (50,0). Orientations 2 and 3 put the
        // box at the top with the apex at bottom centre. Any other value leaves all eleven points
        // at (0,0).
        switch (this.ShapeData.Orientation)
        {
            case 1:
            case 4:
                point[0] = new PointF(left, top + height - y4);
                point[1] = new PointF(left + x5, top + height - y4);
                point[2] = new PointF(left + x5, top + y3);
                point[3] = new PointF(left + x4, top + y3);
                point[4] = new PointF(left + width / 2f, top);
                point[5] = new PointF(left + width - x4, top + y3);
                point[6] = new PointF(left + width - x5, top + y3);
                point[7] = new PointF(left + width - x5, top + height - y4);
                point[8] = new PointF(left + width, top + height - y4);
                point[9] = new PointF(left + width, top + height);
                point[10] = new PointF(left, top + height);
                break;
            case 2:
            case 3:
                point[0] = new PointF(left, top);
                point[1] = new PointF(left, top + y4);
                point[2] = new PointF(left + x5, top + y4);
                point[3] = new PointF(left + x5, top + y5);
                point[4] = new PointF(left + x4, top + y5);
                point[5] = new PointF(left + width / 2f, top + height);
                point[6] = new PointF(left + width - x4, top + y5);
                point[7] = new PointF(left + width - x5, top + y5);
                point[8] = new PointF(left + width - x5, top + y4);
                point[9] = new PointF(left + width, top + y4);
                point[10] = new PointF(left + width, top);
                break;
        }

        path.AddPolygon(point);
        return path;
    }
}

/// <summary>
/// Builds a box joined to a horizontal arrow, with its size taken from ShapeData bounds.
/// </summary>
internal class RightArrowCallout2 : ShapePainter2
{
    internal RightArrowCallout2(RenderContext2 context, float left, float top, ShapeStyle5 shapeLayout)
        : base(context, left, top, shapeLayout)
    {

    }

    internal override GraphicsPath GetPath(RectangleF rect)
    {
        float left = this.OriginX;
        float top = this.OriginY;
        float width = this.ShapeData.GetBounds().Width;
        float height = this.ShapeData.GetBounds().Height;
        float x2, y2, x3, y3, x4, y4, x5, s;
        s = Math.Min(width, height);

        // All four adjust values are needed; with fewer, every default is used. x2 is the shaft
        // thickness, y2 the head half-height, x3 the head length and x5 the box width.
        if (this.ShapeData.Geometry != null && this.ShapeData.Geometry.AdjustValues.Count > 3)
        {
            x2 = s * (Convert.ToSingle(this.ShapeData.Geometry.AdjustValues[0]) / 100000f);
            y2 = s * Convert.ToSingle(this.ShapeData.Geometry.AdjustValues[1]) / 100000f;
            x3 = s * Convert.ToSingle(this.ShapeData.Geometry.AdjustValues[2]) / 100000f;
            x5 = width * Convert.ToSingle(this.ShapeData.Geometry.AdjustValues[3]) / 100000f;
        }
        else
        {
            x2 = s * 0.25f;
            y2 = s * 0.25f;
            x3 = s * 0.25f;
            x5 = width * 0.64616f;
        }

        // With width 200, height 100 and defaults: x5 = 129.232, x4 = 175, y4 = 25 and y3 = 37.5.
        // For orientations 1 and 2, the shaft spans y 37.5–62.5 and the head runs from x 175 to
        // the apex at (200,50).
        x4 = width - x3;
        y4 = height / 2f - y2;
        y3 = height / 2f - x2 / 2f;
        GraphicsPath path = new GraphicsPath();
        PointF[] point = new PointF[11];

        // Orientations 3 and 4 mirror the shape, with the box at the right and the apex at the
        // left middle. Any other value adds no figure, so the returned path is empty.
        switch (this.ShapeData.Orientation)
        {
            case 3:
            case 4:
                point[0] = new PointF(left + width - x5, top);
                point[1] = new PointF(left + width, top);
                point[2] = new PointF(left + width, top + height);
                point[3] = new PointF(left + width - x5, top + height);
                point[4] = new PointF(left + width - x5, top + height - y3);
                point[5] = new PointF(left + x3, top + height - y3);
                point[6] = new PointF(left + x3, top + height - y4);
                point[7] = new PointF(left, top + height / 2f);
                point[8] = new PointF(left + x3, top + y4);
                point[9] = new PointF(left + x3, top + y3);
                point[10] = new PointF(left + width - x5, top + y3);
                path.AddPolygon(point);
                break;
            case 1:
            case 2:
                point[0] = new PointF(left, top);
                point[1] = new PointF(left + x5, top);
                point[2] = new PointF(left + x5, top + y3);
                point[3] = new PointF(left + x4, top + y3);
                point[4] = new PointF(left + x4, top + y4);
                point[5] = new PointF(left + width, top + height / 2f);
                point[6] = new PointF(left + x4, top + height - y4);
                point[7] = new PointF(left + x4, top + height - y3);
                point[8] = new PointF(left + x5, top + height - y3);
                point[9] = new PointF(left + x5, top + height);
                point[10] = new PointF(left, top + height);
                path.AddPolygon(point);
                break;
        }
        return path;
    }
}
