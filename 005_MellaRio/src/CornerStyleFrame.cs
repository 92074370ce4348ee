/*
 * Draws a framed shape as five separately built paths placed along the element's edges and in its
 * corners, then draws the element's content over them. DrawFrame asks BuildCornerPath for parts 0
 * to 4 using the element's current bounds. Each call recomputes a curl size from the first
 * controller parameter, or a default, scaled by the shorter side. It then picks one of four corner
 * layouts from the element's zoom value. Fills use the Sizer setting and outlines the Spacer
 * setting, each skipped when that setting is empty.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Declares no fields, so every drawing pass builds fresh paths and brushes from the element's
/// state alone.
/// </summary>
internal class CornerStyleFrame : ShapeBase2
{
    internal CornerStyleFrame(IGraphicsCanvas canvas, float width, float height, DiagramElement element) : base(canvas, width, height, element) { }

    /// <summary>
    /// All five paths and brushes are built before checking whether fill or outline is wanted, so
    /// BuildCornerPath runs five times on every draw.
    /// </summary>
    internal override void DrawFrame()
    {
        float x = element.X();
        float y = element.Y();
        float width = element.Width();
        float height = element.Height();
        new RectangleF(x, y, width, height);
        Pen pen = DrawingHelper.CreatePen(element.Spacer());
        GraphicsPath graphicsPath = BuildCornerPath(x, y, width, height, 0);
        Brush brush = DrawingHelper.CreateBrush(element.Sizer(), graphicsPath);
        GraphicsPath graphicsPath2 = BuildCornerPath(x, y, width, height, 1);
        Brush brush2 = DrawingHelper.CreateBrush(element.Sizer(), graphicsPath2);
        GraphicsPath graphicsPath3 = BuildCornerPath(x, y, width, height, 2);
        // Parts 2 and 4 get CreateShadedBrush with 0.8 and 0 instead of the plain brush, which
        // sets them apart from parts 0, 1 and 3.
        Brush brush3 = DrawingHelper.CreateShadedBrush(element.Sizer(), graphicsPath3, 0.8f, 0f);
        GraphicsPath graphicsPath4 = BuildCornerPath(x, y, width, height, 3);
        Brush brush4 = DrawingHelper.CreateBrush(element.Sizer(), graphicsPath4);
        GraphicsPath graphicsPath5 = BuildCornerPath(x, y, width, height, 4);
        Brush brush5 = DrawingHelper.CreateShadedBrush(element.Sizer(), graphicsPath5, 0.8f, 0f);

        if (!element.Sizer().IsEmpty())
        {
            // Fill order is 0, 1, 3, 2, 4: the shaded part 2 is painted after part 3, and part 4
            // goes last, so wherever pieces overlap the shaded ones end on top.
            canvas.FillPath(brush, graphicsPath);
            canvas.FillPath(brush2, graphicsPath2);
            canvas.FillPath(brush4, graphicsPath4);
            canvas.FillPath(brush3, graphicsPath3);
            canvas.FillPath(brush5, graphicsPath5);
        }

        if (!element.Spacer().IsEmpty())
        {
            // Outlines are stroked only after every fill so no fill covers a stroke; here the
            // parts go in plain 0 to 4 order.
            canvas.DrawPathSimple(pen, graphicsPath);
            canvas.DrawPathSimple(pen, graphicsPath2);
            canvas.DrawPathSimple(pen, graphicsPath3);
            canvas.DrawPathSimple(pen, graphicsPath4);
            canvas.DrawPathSimple(pen, graphicsPath5);
        }

        // Content is drawn last so it lies over the frame.
        base.DrawContent();
    }

    /// <summary>
    /// Returns a new path for one piece. Parts 0 to 3 select their own branch, and any other part
    /// value falls into the last branch of each case. An element.zoom outside 1 to 4 matches no
    /// case and returns an empty path, so DrawFrame then fills and strokes nothing.
    /// </summary>
    private GraphicsPath BuildCornerPath(float x, float y, float width, float height, int part)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float size = 0f;

        // Size = value × min(Width, Height) / coordinateSize. For example, a 200 by 100 element
        // with a value one tenth of coordinateSize gets size 10. With no parameters the value 2761
        // is used. The sizes come from the element itself, not from the width and height
        // arguments.
        if (element.Controller.Parameters.Count > 0)
        {
            size = Convert.ToSingle(((ShapeParameter)element.Controller.Parameters[0]).GetValue()) * (element.Width() > element.Height() ? element.Height() : element.Width()) / coordinateSize;
        }
        else
        {
            size = 2761 * (element.Width() > element.Height() ? element.Height() : element.Width()) / coordinateSize;
        }

        // Radius is the width of each full curl's arc box, and half of it marks where the arcs
        // meet the straight edges.
        float radius = size;

        // The four cases build the same pieces in different corners by swapping terms. Case 2 uses
        // y + height - radius where case 1 uses y. Cases 3 and 4 move the left-hand terms over to
        // x + width.
        switch (element.zoom)
        {
            case 1:
                if (part == 0)
                {
                    graphicsPath.AddArc(x + radius, y, radius, radius, 0, -180);
                    graphicsPath.AddLine(x + radius, y + radius / 2, x + radius, y + height - radius / 2);
                    graphicsPath.AddArc(x, y + height - radius, radius, radius, 0, 90);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(x + radius / 2, y + height, x + width - 1.5f * radius, y + height);
                    graphicsPath.AddArc(x + width - 2 * radius, y + height - radius, radius, radius, 90, -90);
                    graphicsPath.AddLine(x + width - radius, y + height - radius / 2, x + width - radius, y + radius);
                    // The half-size arc is centred at (x + 1.5·radius, y + 0.75·radius) and swings
                    // from its bottom to its top. The last line runs on to x + 2·radius, the point
                    // where the first arc began.
                    graphicsPath.AddArc(x + 1.25f * radius, y + radius / 2, radius / 2, radius / 2, 90, 180);
                    graphicsPath.AddLine(x + 1.5f * radius, y + radius / 2, x + 2 * radius, y + radius / 2);
                }
                else if (part == 1)
                {
                    graphicsPath.AddArc(x + radius, y, radius, radius, -90, 180);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(x + 1.5f * radius, y + radius, x + width - radius / 2, y + radius);
                    graphicsPath.AddArc(x + width - radius, y, radius, radius, 90, -180);
                    graphicsPath.AddLine(x + width - radius / 2, y, x + 1.5f * radius, y);
                }
                else if (part == 2)
                {
                    graphicsPath.AddArc(x + radius, y, radius, radius, 0, 90);
                    graphicsPath.AddArc(x + 1.25f * radius, y + radius / 2, radius / 2, radius / 2, 90, 180);
                    graphicsPath.CloseFigure();
                }
                else if (part == 3)
                {
                    graphicsPath.AddArc(x + 0.25f * radius, y + height - radius, radius / 2, radius / 2, -90, 180);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(x + radius / 2, y + height - radius / 2, x + radius, y + height - radius / 2);
                    graphicsPath.AddLine(x + radius, y + height - radius / 2, x + radius, y + height - radius);
                    graphicsPath.AddLine(x + radius, y + height - radius, x + radius / 2, y + height - radius);
                }
                else
                {
                    graphicsPath.AddArc(x + 0.25f * radius, y + height - radius, radius / 2, radius / 2, 90, -180);
                    graphicsPath.StartFigure();
                    // A sweep of -270 from -90 runs counter-clockwise from the circle's top, round
                    // through its left and bottom, to its right-hand point.
                    graphicsPath.AddArc(x, y + height - radius, radius, radius, -90, -270);
                    graphicsPath.AddLine(x + radius, y + height - radius / 2, x + radius / 2, y + height - radius / 2);
                }

                break;
            case 2:
                if (part == 0)
                {
                    graphicsPath.AddArc(x + radius, y + height - radius, radius, radius, 0, 180);
                    graphicsPath.AddLine(x + radius, y + height - radius / 2, x + radius, y + radius / 2);
                    graphicsPath.AddArc(x, y, radius, radius, 0, -90);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(x + radius / 2, y, x + width - 1.5f * radius, y);
                    graphicsPath.AddArc(x + width - 2 * radius, y, radius, radius, 270, 90);
                    graphicsPath.AddLine(x + width - radius, y + radius / 2, x + width - radius, y + height - radius);
                    graphicsPath.AddArc(x + 1.25f * radius, y + height - radius, radius / 2, radius / 2, 270, -180);
                    graphicsPath.AddLine(x + 1.5f * radius, y + height - radius / 2, x + 2 * radius, y + height - radius / 2);
                }
                else if (part == 1)
                {
                    graphicsPath.AddArc(x + radius, y + height - radius, radius, radius, 270, 180);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(x + 1.5f * radius, y + height, x + width - radius / 2, y + height);
                    graphicsPath.AddArc(x + width - radius, y + height - radius, radius, radius, 90, -180);
                    graphicsPath.AddLine(x + width - radius / 2, y + height - radius, x + 1.5f * radius, y + height - radius);
                }
                else if (part == 2)
                {
                    graphicsPath.AddArc(x + radius, y + height - radius, radius, radius, 0, -90);
                    graphicsPath.AddArc(x + 1.25f * radius, y + height - radius, radius / 2, radius / 2, 270, -180);
                    graphicsPath.CloseFigure();
                }
                else if (part == 3)
                {
                    graphicsPath.AddArc(x + 0.25f * radius, y + radius / 2, radius / 2, radius / 2, 270, 180);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(x + radius / 2, y + radius, x + radius, y + radius);
                    graphicsPath.AddLine(x + radius, y + radius, x + radius, y + radius / 2);
                    graphicsPath.AddLine(x + radius, y + radius / 2, x + radius / 2, y + radius / 2);
                }
                else
                {
                    graphicsPath.AddArc(x + 0.25f * radius, y + radius / 2, radius / 2, radius / 2, 270, 180);
                    graphicsPath.StartFigure();
                    graphicsPath.AddArc(x, y, radius, radius, 90, 270);
                    graphicsPath.AddLine(x + radius, y + radius / 2, x + radius / 2, y + radius / 2);
                }

                break;
            case 3:
                if (part == 0)
                {
                    graphicsPath.AddArc(x + width - 2 * radius, y + height - radius, radius, radius, 180, -180);
                    graphicsPath.AddLine(x + width - radius, y + height - radius / 2, x + width - radius, y + radius / 2);
                    graphicsPath.AddArc(x + width - radius, y, radius, radius, 180, 90);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(x + width - radius / 2, y, x + 1.5f * radius, y);
                    graphicsPath.AddArc(x + radius, y, radius, radius, 270, -90);
                    graphicsPath.AddLine(x + radius, y + radius / 2, x + radius, y + height - radius);
                    graphicsPath.AddLine(x + radius, y + height - radius, x + width - 1.5f * radius, y + height - radius);
                    graphicsPath.AddArc(x + width - 1.75f * radius, y + height - radius, radius / 2, radius / 2, 270, 180);
                    graphicsPath.AddLine(x + width - 1.5f * radius, y + height - radius / 2, x + width - 2 * radius, y + height - radius / 2);
                }
                else if (part == 1)
                {
                    graphicsPath.AddLine(x + width - 1.5f * radius, y + height - radius, x + radius / 2, y + height - radius);
                    graphicsPath.AddArc(x, y + height - radius, radius, radius, 270, -180);
                    graphicsPath.AddLine(x + radius / 2, y + height, x + width - 1.5f * radius, y + height);
                    graphicsPath.StartFigure();
                    graphicsPath.AddArc(x + width - 2 * radius, y + height - radius, radius, radius, 90, 180);
                }
                else if (part == 2)
                {
                    graphicsPath.AddArc(x + width - 2 * radius, y + height - radius, radius, radius, 270, -90);
                    graphicsPath.AddArc(x + width - 1.75f * radius, y + height - radius, radius / 2, radius / 2, 90, -180);
                    graphicsPath.CloseFigure();
                }
                else if (part == 3)
                {
                    graphicsPath.AddArc(x + width - 0.75f * radius, y + radius / 2, radius / 2, radius / 2, 270, -180);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(x + width - radius / 2, y + radius, x + width - radius, y + radius);
                    graphicsPath.AddLine(x + width - radius, y + radius, x + width - radius, y + radius / 2);
                    graphicsPath.AddLine(x + width - radius, y + radius / 2, x + width - radius / 2, y + radius / 2);
                }
                else
                {
                    graphicsPath.AddArc(x + width - 0.75f * radius, y + radius / 2, radius / 2, radius / 2, 270, -180);
                    graphicsPath.AddArc(x + width - radius, y, radius, radius, 90, -270);
                    graphicsPath.AddLine(x + width - radius, y + radius / 2, x + width - radius / 2, y + radius / 2);
                    graphicsPath.StartFigure();
                }

                break;
            case 4:
                if (part == 0)
                {
                    graphicsPath.AddArc(x + width - 2 * radius, y, radius, radius, 180, 180);
                    graphicsPath.AddLine(x + width - radius, y + radius / 2, x + width - radius, y + height - radius / 2);
                    graphicsPath.AddArc(x + width - radius, y + height - radius, radius, radius, 180, -90);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(x + width - radius / 2, y + height, x + 1.5f * radius, y + height);
                    graphicsPath.AddArc(x + radius, y + height - radius, radius, radius, 90, 90);
                    graphicsPath.AddLine(x + radius, y + height - radius / 2, x + radius, y + radius);
                    graphicsPath.AddArc(x + width - 1.75f * radius, y + radius / 2, radius / 2, radius / 2, 90, -180);
                    graphicsPath.AddLine(x + width - 1.5f * radius, y + radius / 2, x + width - 2 * radius, y + radius / 2);
                }
                else if (part == 1)
                {
                    graphicsPath.AddLine(x + width - 1.5f * radius, y, x + radius / 2, y);
                    graphicsPath.AddArc(x, y, radius, radius, 270, -180);
                    graphicsPath.AddLine(x + radius / 2, y + radius, x + width - 1.5f * radius, y + radius);
                    graphicsPath.StartFigure();
                    graphicsPath.AddArc(x + width - 2 * radius, y, radius, radius, 90, 180);
                }
                else if (part == 2)
                {
                    graphicsPath.AddArc(x + width - 2 * radius, y, radius, radius, 180, -90);
                    graphicsPath.AddArc(x + width - 1.75f * radius, y + radius / 2, radius / 2, radius / 2, 90, -180);
                    graphicsPath.CloseFigure();
                }
                else if (part == 3)
                {
                    graphicsPath.AddArc(x + width - 0.75f * radius, y + height - radius, radius / 2, radius / 2, 90, 180);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(x + width - radius / 2, y + height - radius, x + width - radius, y + height - radius);
                    graphicsPath.AddLine(x + width - radius, y + height - radius / 2, x + width - radius / 2, y + height - radius / 2);
                }
                else
                {
                    graphicsPath.AddArc(x + width - 0.75f * radius, y + height - radius, radius / 2, radius / 2, 90, 180);
                    graphicsPath.AddArc(x + width - radius, y + height - radius, radius, radius, 270, 270);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(x + width - radius, y + height - radius / 2, x + width - radius / 2, y + height - radius / 2);
                }

                break;
        }

        return graphicsPath;
    }
}
