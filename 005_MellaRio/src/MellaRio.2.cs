/*
 * Builds GraphicsPath outlines for two shapes and draws one of them. CornerCutFrameShape turns an
 * inset read from the first adjust value into one path that holds an outer and an inner rectangle.
 * ShadedBorderRenderer draws a scroll in one DrawShape call. It asks CreatePartPath for five
 * separate parts, builds a brush for each, fills them, outlines them and then renders the shape's
 * content. Each part is sized from a curl length taken from the shape's first geometry adjustment
 * and placed by Shape.Direction. Each CreatePartPath call recomputes that curl length, and the
 * calls share only the same left, top, width and height.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Security;
using System.Drawing;
using System.Drawing.Design;

/// <summary>
/// Frame shape: an outer rectangle with an inner rectangle inset by the adjust value.
/// </summary>
internal class CornerCutFrameShape : ShapePainter2 {
    internal CornerCutFrameShape(RenderContext2 context, float width, float height, ShapeStyle5 style) : base(context, width, height, style) { }

    /// <summary>
    /// Builds the path of the frame for the given bounds.
    /// </summary>
    /// <param name="bounds">size of the shape</param>
    /// <returns>the path that represents the shape</returns>
    internal override System.Drawing.Drawing2D.GraphicsPath CreateShapePath(System.Drawing.RectangleF bounds) {
        System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
        System.Drawing.PointF[] p = new System.Drawing.PointF[8];
        // With an adjust value, the inset is a part of 100000 of the shorter side. The fallback is
        // 13% of Height alone, even when Width is the smaller side.
        float xadjust = 0f;

        if (base.ShapeData.AdjustValues != null)
        {
            if (base.ShapeData.AdjustValues.Values.Count > 0)
            {
                xadjust = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(base.ShapeData.AdjustValues.Values[0]) / 100000f;
            }
            else
            {
                xadjust = bounds.Height * 0.13f;
            }
        }
        else
        {
            xadjust = bounds.Height * 0.13f;
        }

        // A zero or negative inset returns the bounds rectangle as given, positioned by bounds.X
        // and bounds.Y rather than OriginX and OriginY.
        if (xadjust <= 0f)
        {
            gp.AddRectangle(bounds);
            gp.CloseFigure();
            return gp;
        }

        // p[0] to p[3] are the outer corners in clockwise order and p[4] to p[7] the inner ones.
        // With bounds 200 by 100 and a value of 10000, the inset is 10, so the inner rectangle
        // runs from (10,10) to (190,90) relative to the origin.
        p[0] = new System.Drawing.PointF(OriginX, OriginY);
        p[1] = new System.Drawing.PointF(bounds.Width + OriginX, OriginY);
        p[2] = new System.Drawing.PointF(bounds.Width + OriginX, bounds.Height + OriginY);
        p[3] = new System.Drawing.PointF(OriginX, bounds.Height + OriginY);
        p[4] = new System.Drawing.PointF(xadjust + OriginX, xadjust + OriginY);
        p[5] = new System.Drawing.PointF(bounds.Width - xadjust + OriginX, xadjust + OriginY);
        p[6] = new System.Drawing.PointF(bounds.Width - xadjust + OriginX, bounds.Height - xadjust + OriginY);
        p[7] = new System.Drawing.PointF(xadjust + OriginX, bounds.Height - xadjust + OriginY);
        gp.AddLine(p[0], p[1]);
        gp.AddLine(p[1], p[2]);
        gp.AddLine(p[2], p[3]);
        gp.AddLine(p[3], p[0]);
        // Closing the outer figure before adding the inner one keeps them as two figures. Under
        // GraphicsPath's default Alternate fill mode, the inner rectangle is then left unfilled
        // when the path is filled.
        gp.CloseFigure();
        gp.AddLine(p[4], p[5]);
        gp.AddLine(p[5], p[6]);
        gp.AddLine(p[6], p[7]);
        gp.AddLine(p[7], p[4]);
        gp.CloseFigure();
        return gp;
    }
}

/// <summary>
/// Scroll shape whose curled parts are filled with their own shading before the outline is drawn.
/// </summary>
internal class ShadedBorderRenderer : ShapeRenderer3 {
    internal ShadedBorderRenderer(RenderContext2 context, float width, float height, ShapeStyle style) : base(context, width, height, style) { }

    internal override void DrawShape() {
        float left = Shape.GetLeft();
        float top = Shape.GetTop();
        float width = Shape.GetWidth();
        float height = Shape.GetHeight();
        // All five paths and their brushes are built before any drawing, whether or not the fill
        // or line is used. Each brush is made for the exact path it will fill.
        System.Drawing.Pen pen = DrawingStyles.CreatePen(Shape.GetLineStyle());
        System.Drawing.Drawing2D.GraphicsPath bodyPath = CreatePartPath(left, top, width, height, 0);
        System.Drawing.Brush bodyBrush = DrawingStyles.CreatePathBrush(Shape.GetFillStyle(), bodyPath);
        System.Drawing.Drawing2D.GraphicsPath rollPath = CreatePartPath(left, top, width, height, 1);
        System.Drawing.Brush rollBrush = DrawingStyles.CreatePathBrush(Shape.GetFillStyle(), rollPath);
        System.Drawing.Drawing2D.GraphicsPath rollShadePath = CreatePartPath(left, top, width, height, 2);
        System.Drawing.Brush rollShadeBrush = DrawingStyles.CreatePathBrushSized(Shape.GetFillStyle(), rollShadePath, 0.8f, 0f);
        System.Drawing.Drawing2D.GraphicsPath endPath = CreatePartPath(left, top, width, height, 3);
        System.Drawing.Brush endBrush = DrawingStyles.CreatePathBrush(Shape.GetFillStyle(), endPath);
        System.Drawing.Drawing2D.GraphicsPath endShadePath = CreatePartPath(left, top, width, height, 4);
        System.Drawing.Brush endShadeBrush = DrawingStyles.CreatePathBrushSized(Shape.GetFillStyle(), endShadePath, 0.8f, 0f);

        // The two shading parts are filled last so that they paint over the roll and end parts
        // they overlap. GDI+ fills open figures as if they were closed, so the StartFigure pieces
        // in CreatePartPath still fill as areas.
        if (!Shape.GetFillStyle().IsNoFill())
        {
            Canvas.FillPath(bodyBrush, bodyPath);
            Canvas.FillPath(rollBrush, rollPath);
            Canvas.FillPath(endBrush, endPath);
            Canvas.FillPath(rollShadeBrush, rollShadePath);
            Canvas.FillPath(endShadeBrush, endShadePath);
        }
        // The outline pass runs after every fill so that no fill covers a line. Its order differs
        // from the fill order, but all five outlines use the same pen.
        if (!Shape.GetLineStyle().IsNoLine())
        {
            Canvas.DrawPath(pen, bodyPath);
            Canvas.DrawPath(pen, rollPath);
            Canvas.DrawPath(pen, rollShadePath);
            Canvas.DrawPath(pen, endPath);
            Canvas.DrawPath(pen, endShadePath);
        }
        // The shape's content is rendered after the scroll, so it sits on top of the fills and
        // outlines.
        base.RenderContent();
    }

    /// <summary>
    /// Builds one part of the scroll: 0 body, 1 roll, 2 roll shading, 3 end, anything else end shading.
    /// </summary>
    private System.Drawing.Drawing2D.GraphicsPath CreatePartPath(float left, float top, float width, float height, int part) {
        System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
        // minside reads the shape's own size rather than the width and height parameters.
        // DrawShape passes values from the same getters, so the two agree for calls made there.
        float minside = Shape.GetWidth() > Shape.GetHeight() ? Shape.GetHeight() : Shape.GetWidth();
        float curl;
        if (Shape.Geometry.ShapeAdjustments.Count > 0)
        {
            // The adjustment is in units where 21600 equals the shorter side. For example, 5400 on
            // a shorter side of 100 gives a curl of 25, and the fallback of 2761 gives about
            // 12.78.
            curl = Convert.ToSingle(((ShapeAdjustment)Shape.Geometry.ShapeAdjustments[0]).GetValue()) * minside / 21600f;
        }
        else
        {
            curl = 2761f * minside / 21600f;
        }

        float c = curl;
        float right = left + width;
        float bottom = top + height;
        // Direction decides where the roll and the end curl sit. 1 puts the roll along the top and
        // the end at bottom-left, 2 the roll along the bottom and the end at top-left, 3 the roll
        // along the bottom and the end at top-right, and 4 the roll along the top and the end at
        // bottom-right. Any other value returns the empty path.
        switch (Shape.Direction)
        {
            case 1:
                if (part == 0)
                {
                    // AddArc angles run clockwise from the positive x-axis and negative sweeps run
                    // counter-clockwise, so 0 to -180 is the upper half of the circle.
                    gp.AddArc(left + c, top, c, c, 0f, -180f);
                    gp.AddLine(left + c, top + c / 2f, left + c, bottom - c / 2f);
                    gp.AddArc(left, bottom - c, c, c, 0f, 90f);
                    // StartFigure begins a new figure without closing the previous one, so the
                    // left strip's outline gets no closing segment while its fill is still closed
                    // implicitly.
                    gp.StartFigure();
                    gp.AddLine(left + c / 2f, bottom, right - 1.5f * c, bottom);
                    gp.AddArc(right - 2f * c, bottom - c, c, c, 90f, -90f);
                    gp.AddLine(right - c, bottom - c / 2f, right - c, top + c);
                    gp.AddArc(left + 1.25f * c, top + c / 2f, c / 2f, c / 2f, 90f, 180f);
                    gp.AddLine(left + 1.5f * c, top + c / 2f, left + 2f * c, top + c / 2f);
                }
                else if (part == 1)
                {
                    // The roll is a band one curl tall: a right half-circle at its left end, a
                    // line along top + c, a right half-circle at the right edge and a line back
                    // along the top.
                    gp.AddArc(left + c, top, c, c, -90f, 180f);
                    gp.StartFigure();
                    gp.AddLine(left + 1.5f * c, top + c, right - c / 2f, top + c);
                    gp.AddArc(right - c, top, c, c, 90f, -180f);
                    gp.AddLine(right - c / 2f, top, left + 1.5f * c, top);
                }
                else if (part == 2)
                {
                    // The shading is a closed crescent between a quarter of the full-size roll
                    // circle and a half-size arc. With c = 20, these are a 20-wide circle at (left
                    // + 20, top) and a 10-wide one at (left + 25, top + 10).
                    gp.AddArc(left + c, top, c, c, 0f, 90f);
                    gp.AddArc(left + 1.25f * c, top + c / 2f, c / 2f, c / 2f, 90f, 180f);
                    gp.CloseFigure();
                }
                else if (part == 3)
                {
                    // The end part is a small half-size arc plus three lines of a square of side c
                    // / 2 set at the bottom-left corner.
                    gp.AddArc(left + 0.25f * c, bottom - c, c / 2f, c / 2f, -90f, 180f);
                    gp.StartFigure();
                    gp.AddLine(left + c / 2f, bottom - c / 2f, left + c, bottom - c / 2f);
                    gp.AddLine(left + c, bottom - c / 2f, left + c, bottom - c);
                    gp.AddLine(left + c, bottom - c, left + c / 2f, bottom - c);
                }
                else
                {
                    // The end shading pairs the small arc swept the other way with three quarters
                    // of the full-size circle at the corner, joined by a line at the circle's
                    // mid-height.
                    gp.AddArc(left + 0.25f * c, bottom - c, c / 2f, c / 2f, 90f, -180f);
                    gp.StartFigure();
                    gp.AddArc(left, bottom - c, c, c, -90f, -270f);
                    gp.AddLine(left + c, bottom - c / 2f, left + c / 2f, bottom - c / 2f);
                }
                break;
            case 2:
                if (part == 0)
                {
                    // Direction 2 mirrors direction 1 top to bottom: arcs start from the bottom,
                    // and the sweeps flip sign to match.
                    gp.AddArc(left + c, bottom - c, c, c, 0f, 180f);
                    gp.AddLine(left + c, bottom - c / 2f, left + c, top + c / 2f);
                    gp.AddArc(left, top, c, c, 0f, -90f);
                    gp.StartFigure();
                    gp.AddLine(left + c / 2f, top, right - 1.5f * c, top);
                    gp.AddArc(right - 2f * c, top, c, c, 270f, 90f);
                    gp.AddLine(right - c, top + c / 2f, right - c, bottom - c);
                    gp.AddArc(left + 1.25f * c, bottom - c, c / 2f, c / 2f, 270f, -180f);
                    gp.AddLine(left + 1.5f * c, bottom - c / 2f, left + 2f * c, bottom - c / 2f);
                }
                else if (part == 1)
                {
                    gp.AddArc(left + c, bottom - c, c, c, 270f, 180f);
                    gp.StartFigure();
                    gp.AddLine(left + 1.5f * c, bottom, right - c / 2f, bottom);
                    gp.AddArc(right - c, bottom - c, c, c, 90f, -180f);
                    gp.AddLine(right - c / 2f, bottom - c, left + 1.5f * c, bottom - c);
                }
                else if (part == 2)
                {
                    gp.AddArc(left + c, bottom - c, c, c, 0f, -90f);
                    gp.AddArc(left + 1.25f * c, bottom - c, c / 2f, c / 2f, 270f, -180f);
                    gp.CloseFigure();
                }
                else if (part == 3)
                {
                    gp.AddArc(left + 0.25f * c, top + c / 2f, c / 2f, c / 2f, 270f, 180f);
                    gp.StartFigure();
                    gp.AddLine(left + c / 2f, top + c, left + c, top + c);
                    gp.AddLine(left + c, top + c, left + c, top + c / 2f);
                    gp.AddLine(left + c, top + c / 2f, left + c / 2f, top + c / 2f);
                }
                else
                {
                    gp.AddArc(left + 0.25f * c, top + c / 2f, c / 2f, c / 2f, 270f, 180f);
                    gp.StartFigure();
                    gp.AddArc(left, top, c, c, 90f, 270f);
                    gp.AddLine(left + c, top + c / 2f, left + c / 2f, top + c / 2f);
                }
                break;
            case 3:
                if (part == 0)
                {
                    // Direction 3 builds the body from the right side and bottom, with the roll's
                    // arcs at right - 2c and the end curl at top-right.
                    gp.AddArc(right - 2f * c, bottom - c, c, c, 180f, -180f);
                    gp.AddLine(right - c, bottom - c / 2f, right - c, top + c / 2f);
                    gp.AddArc(right - c, top, c, c, 180f, 90f);
                    gp.StartFigure();
                    gp.AddLine(right - c / 2f, top, left + 1.5f * c, top);
                    gp.AddArc(left + c, top, c, c, 270f, -90f);
                    gp.AddLine(left + c, top + c / 2f, left + c, bottom - c);
                    gp.AddLine(left + c, bottom - c, right - 1.5f * c, bottom - c);
                    gp.AddArc(right - 1.75f * c, bottom - c, c / 2f, c / 2f, 270f, 180f);
                    gp.AddLine(right - 1.5f * c, bottom - c / 2f, right - 2f * c, bottom - c / 2f);
                }
                else if (part == 1)
                {
                    gp.AddLine(right - 1.5f * c, bottom - c, left + c / 2f, bottom - c);
                    gp.AddArc(left, bottom - c, c, c, 270f, -180f);
                    gp.AddLine(left + c / 2f, bottom, right - 1.5f * c, bottom);
                    gp.StartFigure();
                    gp.AddArc(right - 2f * c, bottom - c, c, c, 90f, 180f);
                }
                else if (part == 2)
                {
                    gp.AddArc(right - 2f * c, bottom - c, c, c, 270f, -90f);
                    gp.AddArc(right - 1.75f * c, bottom - c, c / 2f, c / 2f, 90f, -180f);
                    gp.CloseFigure();
                }
                else if (part == 3)
                {
                    gp.AddArc(right - 0.75f * c, top + c / 2f, c / 2f, c / 2f, 270f, -180f);
                    gp.StartFigure();
                    gp.AddLine(right - c / 2f, top + c, right - c, top + c);
                    gp.AddLine(right - c, top + c, right - c, top + c / 2f);
                    gp.AddLine(right - c, top + c / 2f, right - c / 2f, top + c / 2f);
                }
                else
                {
                    gp.AddArc(right - 0.75f * c, top + c / 2f, c / 2f, c / 2f, 270f, -180f);
                    gp.AddArc(right - c, top, c, c, 90f, -270f);
                    gp.AddLine(right - c, top + c / 2f, right - c / 2f, top + c / 2f);
                    gp.StartFigure();
                }
                break;
            case 4:
                if (part == 0)
                {
                    // Direction 4 mirrors direction 3 top to bottom, putting the roll along the
                    // top and the end curl at bottom-right.
                    gp.AddArc(right - 2f * c, top, c, c, 180f, 180f);
                    gp.AddLine(right - c, top + c / 2f, right - c, bottom - c / 2f);
                    gp.AddArc(right - c, bottom - c, c, c, 180f, -90f);
                    gp.StartFigure();
                    gp.AddLine(right - c / 2f, bottom, left + 1.5f * c, bottom);
                    gp.AddArc(left + c, bottom - c, c, c, 90f, 90f);
                    gp.AddLine(left + c, bottom - c / 2f, left + c, top + c);
                    gp.AddArc(right - 1.75f * c, top + c / 2f, c / 2f, c / 2f, 90f, -180f);
                    gp.AddLine(right - 1.5f * c, top + c / 2f, right - 2f * c, top + c / 2f);
                }
                else if (part == 1)
                {
                    gp.AddLine(right - 1.5f * c, top, left + c / 2f, top);
                    gp.AddArc(left, top, c, c, 270f, -180f);
                    gp.AddLine(left + c / 2f, top + c, right - 1.5f * c, top + c);
                    gp.StartFigure();
                    gp.AddArc(right - 2f * c, top, c, c, 90f, 180f);
                }
                else if (part == 2)
                {
                    gp.AddArc(right - 2f * c, top, c, c, 180f, -90f);
                    gp.AddArc(right - 1.75f * c, top + c / 2f, c / 2f, c / 2f, 90f, -180f);
                    gp.CloseFigure();
                }
                else if (part == 3)
                {
                    gp.AddArc(right - 0.75f * c, bottom - c, c / 2f, c / 2f, 90f, 180f);
                    gp.StartFigure();
                    gp.AddLine(right - c / 2f, bottom - c, right - c, bottom - c);
                    gp.AddLine(right - c, bottom - c / 2f, right - c / 2f, bottom - c / 2f);
                }
                else
                {
                    gp.AddArc(right - 0.75f * c, bottom - c, c / 2f, c / 2f, 90f, 180f);
                    gp.AddArc(right - c, bottom - c, c, c, 270f, 270f);
                    gp.StartFigure();
                    gp.AddLine(right - c, bottom - c / 2f, right - c / 2f, bottom - c / 2f);
                }
                break;
        }//end switch
        return gp;
    }
}
