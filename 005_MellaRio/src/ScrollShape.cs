/*
 * Draws a scroll-like figure as five separate GraphicsPath parts, each filled and outlined on its
 * own, so the curled pieces can take a shaded brush while the rest use a plain one.
 * DrawFillAndBorder builds every part through CreatePartPath. CreatePartPath sizes the curls from
 * the element's first adjustment (or a default) relative to the shorter side, and uses
 * element.zoom to choose one of four mirrored layouts. All fills are painted before any border,
 * and base.DrawContent runs last, so its output lies above both.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ScrollShape : ShapeBase2
{
    internal ScrollShape(IGraphicsCanvas canvas, float sizeX, float sizeY, DiagramElement element)
        : base(canvas, sizeX, sizeY, element)
    {
    }

    /// <summary>
    /// All five paths and brushes are built before either emptiness check, so they are created even
    /// when neither the fill pass nor the border pass runs.
    /// </summary>
    internal override void DrawFillAndBorder()
    {
        float x = element.X();
        float y = element.Y();
        float width = element.Width();
        float height = element.Height();
        // Spacer supplies the border pen and Sizer the fill. Each is tested with IsEmpty below,
        // and that test decides whether its pass happens at all.
        Pen borderPen = DrawingHelper.CreatePen(element.Spacer());
        GraphicsPath path = CreatePartPath(x, y, width, height, 0);
        Brush brush = DrawingHelper.CreateBrush(element.Sizer(), path);
        GraphicsPath path2 = CreatePartPath(x, y, width, height, 1);
        Brush brush2 = DrawingHelper.CreateBrush(element.Sizer(), path2);
        GraphicsPath path3 = CreatePartPath(x, y, width, height, 2);
        // Parts 2 and 4 get the shaded brush, called with 0.8 and 0 as its extra arguments. Parts
        // 0, 1 and 3 use the plain brush built from the same Sizer fill.
        Brush brush3 = DrawingHelper.CreateShadedBrush(element.Sizer(), path3, 0.8f, 0f);
        GraphicsPath path4 = CreatePartPath(x, y, width, height, 3);
        Brush brush4 = DrawingHelper.CreateBrush(element.Sizer(), path4);
        GraphicsPath path5 = CreatePartPath(x, y, width, height, 4);
        Brush brush5 = DrawingHelper.CreateShadedBrush(element.Sizer(), path5, 0.8f, 0f);
        if (!element.Sizer().IsEmpty())
        {
            // Fill order is 0, 1, 3, 2, 4 rather than numeric, so the shaded parts 2 and 4 are
            // painted after the plain ones and sit on top wherever the paths overlap.
            canvas.FillPath(brush, path);
            canvas.FillPath(brush2, path2);
            canvas.FillPath(brush4, path4);
            canvas.FillPath(brush3, path3);
            canvas.FillPath(brush5, path5);
        }
        if (!element.Spacer().IsEmpty())
        {
            // Borders are drawn in numeric order after every fill, so no fill covers an outline.
            canvas.DrawPathSimple(borderPen, path);
            canvas.DrawPathSimple(borderPen, path2);
            canvas.DrawPathSimple(borderPen, path3);
            canvas.DrawPathSimple(borderPen, path4);
            canvas.DrawPathSimple(borderPen, path5);
        }
        // Called after the fills and borders, so whatever it paints goes over them.
        base.DrawContent();
    }

    /// <summary>
    /// Returns a new path for one part of the scroll. Part 0 traces the large outline spanning the
    /// bounds. Parts 1 and 2 form the small curl at the corner where part 0's first arc sits. Part
    /// 3 is the long strip along the opposite side, and the last branch is the small closed curl
    /// near that strip's end. Any part value other than 0 to 3 takes that last branch.
    /// </summary>
    private GraphicsPath CreatePartPath(float x, float y, float width, float height, int part)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float adjustValue = 0f;
        // The curl size is the first adjustment value times the shorter of the element's width and
        // height, divided by coordinateSize; a 300 by 120 element scales by 120. If the first
        // adjustment is not a ShapeParameter, the cast throws InvalidCastException. With no
        // adjustments, 2588 is used in place of the value.
        if (element.Controller.Adjustments.Count > 0)
        {
            adjustValue = Convert.ToSingle(((ShapeParameter)element.Controller.Adjustments[0]).Value()) * ((element.Width() > element.Height()) ? element.Height() : element.Width()) / coordinateSize;
        }
        else
        {
            adjustValue = 2588f * ((element.Width() > element.Height()) ? element.Height() : element.Width()) / coordinateSize;
        }
        // Every part is built from this one length. Large curls have diameter size and small curls
        // size / 2, and the body edges sit at offsets of size, 1.5 * size and 2 * size from the
        // bounds.
        float size = adjustValue;
        // element.zoom picks the layout. Case 2 mirrors case 1 top to bottom, case 4 mirrors it
        // left to right, and case 3 flips it both ways. Any other value matches no case, and every
        // part comes back as an empty path.
        switch (element.zoom)
        {
            case 1:
                if (part == 0)
                {
                    // The outline starts at the top-right curl, runs across at y + size, goes
                    // around the left curl, along y + height - size and back up the right edge.
                    // Each AddArc or AddLine in one figure joins to the previous end point, and no
                    // explicit close is added here.
                    graphicsPath.AddArc(x + width - size, y, size, size, 0f, 90f);
                    graphicsPath.AddLine(x + width - size / 2f, y + size, x + size / 2f, y + size);
                    graphicsPath.AddArc(x, y + size, size, size, 270f, -180f);
                    graphicsPath.AddLine(x + size / 2f, y + 2f * size, x + size / 2f, y + 1.5f * size);
                    graphicsPath.AddArc(x + 0.5f * size, y + 1.25f * size, size / 2f, size / 2f, 180f, 180f);
                    graphicsPath.AddLine(x + size, y + height - size, x + width - size / 2f, y + height - size);
                    graphicsPath.AddArc(x + width - size, y + height - 2f * size, size, size, 90f, -90f);
                    graphicsPath.AddLine(x + width, y + height - 1.5f * size, x + width, y + size / 2f);
                }
                else if (part == 1)
                {
                    // StartFigure splits the half-size arc and the small rectangle into two
                    // figures in one path, so no connecting line is drawn between them when the
                    // path is outlined.
                    graphicsPath.AddArc(x + width - size, y + 0.25f * size, size / 2f, size / 2f, 180f, -180f);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(x + width - size / 2f, y + size / 2f, x + width - size / 2f, y + size);
                    graphicsPath.AddLine(x + width - size / 2f, y + size, x + width - size, y + size);
                    graphicsPath.AddLine(x + width - size, y + size, x + width - size, y + size / 2f);
                }
                else if (part == 2)
                {
                    // Part 2 traces the same small arc over the opposite half, then 270 degrees of
                    // the full curl circle, and adds the inner edge line as a separate figure.
                    graphicsPath.AddArc(x + width - size, y + 0.25f * size, size / 2f, size / 2f, 0f, 180f);
                    graphicsPath.AddArc(x + width - size, y, size, size, 180f, 270f);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(x + width - size / 2f, y + size, x + width - size / 2f, y + size / 2f);
                }
                else if (part == 3)
                {
                    // The left strip runs from 1.5 * size down to the bottom curl. The upper half
                    // of the curl at y + size is a figure of its own.
                    graphicsPath.AddLine(x + size, y + 1.5f * size, x + size, y + height - size / 2f);
                    graphicsPath.AddArc(x, y + height - size, size, size, 0f, 180f);
                    graphicsPath.AddLine(x, y + height - size / 2f, x, y + 1.5f * size);
                    graphicsPath.StartFigure();
                    graphicsPath.AddArc(x, y + size, size, size, 180f, -180f);
                }
                else
                {
                    // The small arc and a quarter of the large curl are closed into one region.
                    graphicsPath.AddArc(x + 0.5f * size, y + 1.25f * size, size / 2f, size / 2f, 180f, 180f);
                    graphicsPath.AddArc(x, y + size, size, size, 0f, 90f);
                    graphicsPath.CloseFigure();
                }
                break;
            // These are the same five parts as case 1, with each y measured back from y + height
            // and the arc sweeps reversed to match the mirror.
            case 2:
                if (part == 0)
                {
                    graphicsPath.AddArc(x + width - size, y + height - size, size, size, 0f, -90f);
                    graphicsPath.AddLine(x + width - size / 2f, y + height - size, x + size / 2f, y + height - size);
                    graphicsPath.AddArc(x, y + height - 2f * size, size, size, 90f, 180f);
                    graphicsPath.AddLine(x + size / 2f, y + height - 2f * size, x + size / 2f, y + height - 1.5f * size);
                    graphicsPath.AddArc(x + 0.5f * size, y + height - 1.75f * size, size / 2f, size / 2f, 180f, -180f);
                    graphicsPath.AddLine(x + size, y + size, x + width - size / 2f, y + size);
                    graphicsPath.AddArc(x + width - size, y + size, size, size, 270f, 90f);
                    graphicsPath.AddLine(x + width, y + 1.5f * size, x + width, y + height - size / 2f);
                }
                else if (part == 1)
                {
                    graphicsPath.AddArc(x + width - size, y + height - 0.75f * size, size / 2f, size / 2f, 180f, 180f);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(x + width - size / 2f, y + height - size / 2f, x + width - size / 2f, y + height - size);
                    graphicsPath.AddLine(x + width - size / 2f, y + height - size, x + width - size, y + height - size);
                    graphicsPath.AddLine(x + width - size, y + height - size, x + width - size, y + height - size / 2f);
                }
                else if (part == 2)
                {
                    // Unlike case 1, this part 2 adds its inner line without StartFigure, so the
                    // line joins the arcs in a single figure.
                    graphicsPath.AddArc(x + width - size, y + height - 0.75f * size, size / 2f, size / 2f, 0f, -180f);
                    graphicsPath.AddArc(x + width - size, y + height - size, size, size, 180f, -270f);
                    graphicsPath.AddLine(x + width - size / 2f, y + height - size, x + width - size / 2f, y + height - size / 2f);
                }
                else if (part == 3)
                {
                    graphicsPath.AddLine(x, y + height - 1.5f * size, x, y + size / 2f);
                    graphicsPath.AddArc(x, y, size, size, 180f, 180f);
                    graphicsPath.AddLine(x + size, y + size / 2f, x + size, y + height - 1.5f * size);
                    graphicsPath.StartFigure();
                    graphicsPath.AddArc(x, y + height - 2f * size, size, size, 0f, -180f);
                }
                else
                {
                    graphicsPath.AddArc(x + 0.5f * size, y + height - 1.75f * size, size / 2f, size / 2f, 180f, -180f);
                    graphicsPath.AddArc(x, y + height - 2f * size, size, size, 0f, -90f);
                    graphicsPath.CloseFigure();
                }
                break;
            // Case 3 is case 1 turned half a turn: the curl pair sits at the bottom left and the
            // strip runs up the right side.
            case 3:
                if (part == 0)
                {
                    graphicsPath.AddArc(x, y + height - size, size, size, 180f, 90f);
                    graphicsPath.AddLine(x + size / 2f, y + height - size, x + width - size / 2f, y + height - size);
                    graphicsPath.AddArc(x + width - size, y + height - 2f * size, size, size, 90f, -180f);
                    graphicsPath.AddLine(x + width - size / 2f, y + height - 2f * size, x + width - size / 2f, y + height - 1.5f * size);
                    graphicsPath.AddArc(x + width - size, y + height - 1.75f * size, size / 2f, size / 2f, 0f, 180f);
                    graphicsPath.AddLine(x + width - size, y + size, x + size / 2f, y + size);
                    graphicsPath.AddArc(x, y + size, size, size, 270f, -90f);
                    graphicsPath.AddLine(x, y + 1.5f * size, x, y + height - size / 2f);
                }
                else if (part == 1)
                {
                    graphicsPath.AddArc(x + 0.5f * size, y + height - 0.75f * size, size / 2f, size / 2f, 180f, 180f);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(x + size, y + height - size / 2f, x + size, y + height - size);
                    graphicsPath.AddLine(x + size, y + height - size, x + size / 2f, y + height - size);
                    graphicsPath.AddLine(x + size / 2f, y + height - size, x + size / 2f, y + height - size / 2f);
                }
                else if (part == 2)
                {
                    // This part 2 has only the two arcs and no separate line figure.
                    graphicsPath.AddArc(x + size / 2f, y + height - 0.75f * size, size / 2f, size / 2f, 180f, 180f);
                    graphicsPath.AddArc(x, y + height - size, size, size, 0f, 270f);
                }
                else if (part == 3)
                {
                    graphicsPath.AddLine(x + width, y + height - 1.5f * size, x + width, y + size / 2f);
                    graphicsPath.AddArc(x + width - size, y, size, size, 0f, -180f);
                    graphicsPath.AddLine(x + width - size, y + size / 2f, x + width - size, y + height - 1.5f * size);
                    graphicsPath.StartFigure();
                    graphicsPath.AddArc(x + width - size, y + height - 2f * size, size, size, 180f, 180f);
                }
                else
                {
                    graphicsPath.AddArc(x + width - size, y + height - 1.75f * size, size / 2f, size / 2f, 0f, 180f);
                    graphicsPath.AddArc(x + width - size, y + height - 2f * size, size, size, 180f, 90f);
                    graphicsPath.CloseFigure();
                }
                break;
            // Case 4 mirrors case 1 left to right: the curls sit at the top left and the strip
            // runs down the right side.
            case 4:
                if (part == 0)
                {
                    graphicsPath.AddArc(x, y, size, size, 180f, -90f);
                    graphicsPath.AddLine(x + size / 2f, y + size, x + width - size / 2f, y + size);
                    graphicsPath.AddArc(x + width - size, y + size, size, size, 270f, 180f);
                    graphicsPath.AddLine(x + width - size / 2f, y + 2f * size, x + width - size / 2f, y + 1.5f * size);
                    graphicsPath.AddArc(x + width - size, y + 1.25f * size, size / 2f, size / 2f, 0f, -180f);
                    graphicsPath.AddLine(x + width - size, y + height - size, x + size / 2f, y + height - size);
                    graphicsPath.AddArc(x, y + height - 2f * size, size, size, 90f, 90f);
                    graphicsPath.AddLine(x, y + height - 1.5f * size, x, y + size / 2f);
                }
                else if (part == 1)
                {
                    graphicsPath.AddArc(x + 0.5f * size, y + 0.25f * size, size / 2f, size / 2f, 180f, -180f);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(x + size, y + size / 2f, x + size, y + size);
                    graphicsPath.AddLine(x + size, y + size, x + size / 2f, y + size);
                    graphicsPath.AddLine(x + size / 2f, y + size, x + size / 2f, y + size / 2f);
                }
                else if (part == 2)
                {
                    graphicsPath.AddArc(x + size / 2f, y + 0.25f * size, size / 2f, size / 2f, 180f, -180f);
                    graphicsPath.AddArc(x, y, size, size, 0f, -270f);
                }
                else if (part == 3)
                {
                    graphicsPath.AddLine(x + width, y + 1.5f * size, x + width, y + height - size / 2f);
                    graphicsPath.AddArc(x + width - size, y + height - size, size, size, 0f, 180f);
                    graphicsPath.AddLine(x + width - size, y + height - size / 2f, x + width - size, y + 1.5f * size);
                    graphicsPath.StartFigure();
                    graphicsPath.AddArc(x + width - size, y + size, size, size, 180f, -180f);
                }
                else
                {
                    graphicsPath.AddArc(x + width - size, y + 1.25f * size, size / 2f, size / 2f, 0f, -180f);
                    graphicsPath.AddArc(x + width - size, y + size, size, size, 180f, -90f);
                    graphicsPath.CloseFigure();
                }
                break;
        }
        return graphicsPath;
    }
}
