/*
 * Draws a shape made of five separate GDI+ paths whose geometry depends on a corner size and on
 * one of four orientations. Draw reads the bounds from transform and asks CreateFramePath for
 * pieces 0 to 4. It fills them all with one brush and outlines them all with one pen, then draws
 * the shape's text through the base class. CreateFramePath recomputes the corner size on every
 * call and chooses the piece's arcs and lines from a nested switch on orientation and piece
 * number.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Holds no state of its own; it uses transform and canvas from ShapeBase2, so every Draw rebuilds
/// all paths from the current transform values.
/// </summary>
internal class CornerFrameShape : ShapeBase2
{
    internal CornerFrameShape(RenderContext2 context, float offsetX, float offsetY, ShapeInfo shape)
        : base(context, offsetX, offsetY, shape) { }

    /// <summary>
    /// The fill and outline steps are skipped separately, so a shape with no fill still gets
    /// outlines, and the reverse.
    /// </summary>
    internal override void Draw()
    {
        float left = transform.GetLeft();
        float top = transform.GetTop();
        float width = transform.GetWidth();
        float height = transform.GetHeight();

        // This rectangle path is passed only to CreateBrush; the five frame pieces are built
        // separately and do not use it.
        RectangleF rect = new RectangleF(left, top, width, height);
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(rect);
        Brush brush = BrushFactory3.CreateBrush(transform.GetFill(), path);
        Pen pen = BrushFactory3.CreatePen(transform.GetLine());

        // All five calls get the same bounds and compute the same radius, which keeps the pieces'
        // shared edges lined up.
        GraphicsPath path1 = CreateFramePath(left, top, width, height, 0);
        GraphicsPath path2 = CreateFramePath(left, top, width, height, 1);
        GraphicsPath path3 = CreateFramePath(left, top, width, height, 2);
        GraphicsPath path4 = CreateFramePath(left, top, width, height, 3);
        GraphicsPath path5 = CreateFramePath(left, top, width, height, 4);

        // Later fills paint over earlier ones. Piece 3 is filled before piece 2, so the piece 2
        // curl ends up on top of the piece 3 roll where they overlap.
        if (!transform.GetFill().IsNoFill())
        {
            canvas.FillPath(brush, path1);
            canvas.FillPath(brush, path2);
            canvas.FillPath(brush, path4);
            canvas.FillPath(brush, path3);
            canvas.FillPath(brush, path5);
        }

        // Outlines come after every fill, so no fill can cover a stroke.
        if (!transform.GetLine().IsNoLine())
        {
            canvas.DrawPath(pen, path1);
            canvas.DrawPath(pen, path2);
            canvas.DrawPath(pen, path3);
            canvas.DrawPath(pen, path4);
            canvas.DrawPath(pen, path5);
        }

        // Text is drawn last, over both fill and outline.
        base.DrawText();
    }

    /// <summary>
    /// Returns one piece of the shape: type 0 is the main band, 1 to 3 are the corner and side
    /// parts, and 4 or any other value falls to the default branch. An orientation outside 1 to 4
    /// returns an empty path.
    /// </summary>
    private GraphicsPath CreateFramePath(float left, float top, float width, float height, int type)
    {
        GraphicsPath path = new GraphicsPath();
        float radius = 0;

        // The adjust value is a fraction of the shorter side in units of 1/100000. For example, a
        // value of 25000 on a 200 by 80 shape gives 25000 * 80 / 100000 = 20. When width equals
        // height, either side gives the same number.
        if (transform.AdjustValues != null && transform.AdjustValues.Values.Count > 0)
        {
            radius = Convert.ToSingle(transform.AdjustValues.Values[0]) * (transform.GetWidth() > transform.GetHeight() ? transform.GetHeight() : transform.GetWidth()) / 100000;
        }
        else
        {
            // With no adjust values the fraction is 13630, so a 200 by 100 shape gets 13630 * 100
            // / 100000 = 13.63.
            radius = 13630 * (transform.GetWidth() > transform.GetHeight() ? transform.GetHeight() : transform.GetWidth()) / 100000;
        }

        // Every arc is drawn in a square of side radius or radius / 2, so radius is the diameter
        // of the large arcs. Offsets of radius / 2 therefore fall on an arc's centre line, and
        // offsets of radius / 4 fall on the centre line of a small arc.
        switch (transform.Orientation)
        {
            // In orientation 1 the large arcs sit at the top right and the left, and the band runs
            // from top + radius down to top + height - radius.
            case 1:
                switch (type)
                {
                    case 0:
                        // This arc starts at angle 0 of its square, the point (left + width, top +
                        // radius / 2). That is exactly where the line at the end of this case
                        // finishes, so the outline meets itself without CloseFigure.
                        path.AddArc(left + width - radius, top, radius, radius, 0f, 90f);
                        path.AddLine(left + width - radius / 2, top + radius, left + radius / 2, top + radius);
                        path.AddArc(left, top + radius, radius, radius, 270f, -180f);
                        // Drops to the small arc below, which has half the size and is centred on
                        // left + radius / 2 + radius / 4 horizontally.
                        path.AddLine(left + radius / 2, top + 2 * radius, left + radius / 2, top + 3 * radius / 2);
                        path.AddArc(left + radius / 2, top + 5 * radius / 4, radius / 2, radius / 2, 180f, 180f);
                        path.AddLine(left + radius, top + height - radius, left + width - radius / 2, top + height - radius);
                        path.AddArc(left + width - radius, top + height - 2 * radius, radius, radius, 90f, -90f);
                        // Runs back up the right edge. The figure is left open; FillPath still
                        // fills it as a closed area.
                        path.AddLine(left + width, top + height - 3 * radius / 2, left + width, top + radius / 2);
                        break;
                    case 1:
                        path.AddArc(left + width - radius, top + radius / 4, radius / 2, radius / 2, 180f, -180f);
                        // StartFigure stops GDI+ from joining the end of the arc to the start of
                        // the next line with an extra segment.
                        path.StartFigure();
                        path.AddLine(left + width - radius / 2, top + radius / 2, left + width - radius / 2, top + radius);
                        path.AddLine(left + width - radius / 2, top + radius, left + width - radius, top + radius);
                        path.AddLine(left + width - radius, top + radius, left + width - radius, top + radius / 2);
                        break;
                    case 2:
                        path.AddArc(left + width - radius, top + radius / 4, radius / 2, radius / 2, 0f, 180f);
                        path.AddArc(left + width - radius, top, radius, radius, 180f, 270f);
                        path.StartFigure();
                        path.AddLine(left + width - radius / 2, top + radius, left + width - radius / 2, top + radius / 2);
                        break;
                    case 3:
                        path.AddLine(left + radius, top + 3 * radius / 2, left + radius, top + height - radius / 2);
                        path.AddArc(left, top + height - radius, radius, radius, 0f, 180f);
                        path.AddLine(left, top + height - radius / 2, left, top + 3 * radius / 2);
                        // Without a new figure here, the lower roll would be joined to the left
                        // arc above it by a stray line.
                        path.StartFigure();
                        path.AddArc(left, top + radius, radius, radius, 180f, -180f);
                        break;
                    default:
                        path.AddArc(left + radius / 2, top + 5 * radius / 4, radius / 2, radius / 2, 180f, 180f);
                        path.AddArc(left, top + radius, radius, radius, 0f, 90f);
                        // CloseFigure adds the last edge back to the first point, so the small
                        // piece outlines as a closed shape.
                        path.CloseFigure();
                        break;
                }
                break;
            // Orientation 2 builds the pieces of orientation 1 with vertical positions measured up
            // from the bottom edge, which reflects them top to bottom.
            case 2:
                switch (type)
                {
                    case 0:
                        // A negative sweep runs counterclockwise. Here it starts at angle 0, the
                        // point (left + width, top + height - radius / 2), which is where the
                        // final line of this case ends.
                        path.AddArc(left + width - radius, top + height - radius, radius, radius, 0f, -90f);
                        path.AddLine(left + width - radius / 2, top + height - radius, left + radius / 2, top + height - radius);
                        path.AddArc(left, top + height - 2 * radius, radius, radius, 90f, 180f);
                        path.AddLine(left + radius / 2, top + height - 2 * radius, left + radius / 2, top + height - 3 * radius / 2);
                        path.AddArc(left + radius / 2, top + height - 7 * radius / 4, radius / 2, radius / 2, 180f, -180f);
                        path.AddLine(left + radius, top + radius, left + width - radius / 2, top + radius);
                        path.AddArc(left + width - radius, top + radius, radius, radius, 270f, 90f);
                        path.AddLine(left + width, top + 3 * radius / 2, left + width, top + height - radius / 2);
                        break;
                    case 1:
                        path.AddArc(left + width - radius, top + height - 3 * radius / 4, radius / 2, radius / 2, 180f, 180f);
                        path.StartFigure();
                        path.AddLine(left + width - radius / 2, top + height - radius / 2, left + width - radius / 2, top + height - radius);
                        path.AddLine(left + width - radius / 2, top + height - radius, left + width - radius, top + height - radius);
                        path.AddLine(left + width - radius, top + height - radius, left + width - radius, top + height - radius / 2);
                        break;
                    case 2:
                        path.AddArc(left + width - radius, top + height - 3 * radius / 4, radius / 2, radius / 2, 0f, -180f);
                        path.AddArc(left + width - radius, top + height - radius, radius, radius, 180f, -270f);
                        // This piece has no StartFigure, so GDI+ joins the end of the arc above to
                        // the start of this line.
                        path.AddLine(left + width - radius / 2, top + height - radius, left + width - radius / 2, top + height - radius / 2);
                        break;
                    case 3:
                        path.AddLine(left, top + height - 3 * radius / 2, left, top + radius / 2);
                        path.AddArc(left, top, radius, radius, 180f, 180f);
                        path.AddLine(left + radius, top + radius / 2, left + radius, top + height - 3 * radius / 2);
                        path.StartFigure();
                        path.AddArc(left, top + height - 2 * radius, radius, radius, 0f, -180f);
                        break;
                    default:
                        path.AddArc(left + radius / 2, top + height - 7 * radius / 4, radius / 2, radius / 2, 180f, -180f);
                        path.AddArc(left, top + height - 2 * radius, radius, radius, 0f, -90f);
                        path.CloseFigure();
                        break;
                }
                break;
            // Orientation 3 is orientation 2 reflected left to right: the large arcs move to the
            // bottom left and the right edge, and the band's end lines run along x = left.
            case 3:
                switch (type)
                {
                    case 0:
                        path.AddArc(left, top + height - radius, radius, radius, 180f, 90f);
                        path.AddLine(left + radius / 2, top + height - radius, left + width - radius / 2, top + height - radius);
                        path.AddArc(left + width - radius, top + height - 2 * radius, radius, radius, 90f, -180f);
                        path.AddLine(left + width - radius / 2, top + height - 2 * radius, left + width - radius / 2, top + height - 3 * radius / 2);
                        path.AddArc(left + width - radius, top + height - 7 * radius / 4, radius / 2, radius / 2, 0f, 180f);
                        path.AddLine(left + width - radius, top + radius, left + radius / 2, top + radius);
                        path.AddArc(left, top + radius, radius, radius, 270f, -90f);
                        // Ends at (left, top + height - radius / 2), the angle 180 point of the
                        // first arc's square, which closes the outline.
                        path.AddLine(left, top + 3 * radius / 2, left, top + height - radius / 2);
                        break;
                    case 1:
                        path.AddArc(left + radius / 2, top + height - 3 * radius / 4, radius / 2, radius / 2, 180f, 180f);
                        path.StartFigure();
                        path.AddLine(left + radius, top + height - radius / 2, left + radius, top + height - radius);
                        path.AddLine(left + radius, top + height - radius, left + radius / 2, top + height - radius);
                        path.AddLine(left + radius / 2, top + height - radius, left + radius / 2, top + height - radius / 2);
                        break;
                    case 2:
                        path.AddArc(left + radius / 2, top + height - 3 * radius / 4, radius / 2, radius / 2, 180f, 180f);
                        // Sweeping 270 degrees from angle 0 draws three quarters of the circle,
                        // from the right point round through the bottom and left to the top.
                        path.AddArc(left, top + height - radius, radius, radius, 0f, 270f);
                        break;
                    case 3:
                        path.AddLine(left + width, top + height - 3 * radius / 2, left + width, top + radius / 2);
                        path.AddArc(left + width - radius, top, radius, radius, 0f, -180f);
                        path.AddLine(left + width - radius, top + radius / 2, left + width - radius, top + height - 3 * radius / 2);
                        path.StartFigure();
                        path.AddArc(left + width - radius, top + height - 2 * radius, radius, radius, 180f, 180f);
                        break;
                    default:
                        path.AddArc(left + width - radius, top + height - 7 * radius / 4, radius / 2, radius / 2, 0f, 180f);
                        path.AddArc(left + width - radius, top + height - 2 * radius, radius, radius, 180f, 90f);
                        path.CloseFigure();
                        break;
                }
                break;
            // Orientation 4 is orientation 1 reflected left to right: the large arcs sit at the
            // top left and the right side.
            case 4:
                switch (type)
                {
                    case 0:
                        path.AddArc(left, top, radius, radius, 180f, -90f);
                        path.AddLine(left + radius / 2, top + radius, left + width - radius / 2, top + radius);
                        path.AddArc(left + width - radius, top + radius, radius, radius, 270f, 180f);
                        path.AddLine(left + width - radius / 2, top + 2 * radius, left + width - radius / 2, top + 3 * radius / 2);
                        path.AddArc(left + width - radius, top + 5 * radius / 4, radius / 2, radius / 2, 0f, -180f);
                        path.AddLine(left + width - radius, top + height - radius, left + radius / 2, top + height - radius);
                        path.AddArc(left, top + height - 2 * radius, radius, radius, 90f, 90f);
                        // Ends at (left, top + radius / 2), the angle 180 point of the arc at the
                        // top left, which closes the outline.
                        path.AddLine(left, top + height - 3 * radius / 2, left, top + radius / 2);
                        break;
                    case 1:
                        path.AddArc(left + radius / 2, top + radius / 4, radius / 2, radius / 2, 180f, -180f);
                        path.StartFigure();
                        path.AddLine(left + radius, top + radius / 2, left + radius, top + radius);
                        path.AddLine(left + radius, top + radius, left + radius / 2, top + radius);
                        path.AddLine(left + radius / 2, top + radius, left + radius / 2, top + radius / 2);
                        break;
                    case 2:
                        path.AddArc(left + radius / 2, top + radius / 4, radius / 2, radius / 2, 180f, -180f);
                        // A sweep of -270 goes counterclockwise from angle 0 through the top and
                        // left to the bottom of the square at the top left corner.
                        path.AddArc(left, top, radius, radius, 0f, -270f);
                        break;
                    case 3:
                        path.AddLine(left + width, top + 3 * radius / 2, left + width, top + height - radius / 2);
                        path.AddArc(left + width - radius, top + height - radius, radius, radius, 0f, 180f);
                        path.AddLine(left + width - radius, top + height - radius / 2, left + width - radius, top + 3 * radius / 2);
                        // The arc below starts a separate figure so that it is not tied to the end
                        // of the roll's inner line.
                        path.StartFigure();
                        path.AddArc(left + width - radius, top + radius, radius, radius, 180f, -180f);
                        break;
                    default:
                        path.AddArc(left + width - radius, top + 5 * radius / 4, radius / 2, radius / 2, 0f, -180f);
                        path.AddArc(left + width - radius, top + radius, radius, radius, 180f, -90f);
                        path.CloseFigure();
                        break;
                }
                break;
            // Any other orientation adds nothing, so Draw fills and outlines empty paths and only
            // the text shows.
            default:
                break;
        }

        // A new path is built on each call; nothing in this class keeps a reference to it.
        return path;
    }
}
