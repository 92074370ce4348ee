/*
 * Draws a shape made of five separate pieces: a central band, two end pieces and two fold curves.
 * BuildSegmentPath turns a part code into one piece's GraphicsPath. On each call it first
 * recomputes the band depth and centre half-width fields from the element's adjustment values. The
 * draw method asks for all five pieces and fills them with one brush, then strokes them with one
 * pen. Each of these two steps is skipped on its own style flag. Only after both does it hand over
 * to the base class for content layout.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CalloutShape2 : ShapeElement
{
    /// <summary>
    /// Half the width of the central band. Every BuildSegmentPath call recomputes it from the
    /// second adjustment value and overwrites it.
    /// </summary>
    private float centerHalfWidth;
    /// <summary>
    /// Depth of the lower band strip as a share of the element's height. The five calls in the draw
    /// method each overwrite it with the same value.
    /// </summary>
    private float bandDepth;

    internal CalloutShape2(RenderContext context, float originX, float originY, ShapeStyle3 style) : base(context, originX, originY, style)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        float left = element.armn();
        float top = element.armo();
        float width = element.armk();
        float height = element.arml();
        // The brush is built against the whole bounding rectangle rather than any one piece, so
        // all five pieces share a single brush geometry.
        RectangleF bounds = new RectangleF(left, top, width, height);
        GraphicsPath boundsPath = new GraphicsPath();
        boundsPath.AddRectangle(bounds);
        Brush brush = ShapeGeometry2.CreatePathBrush(element.arms(), boundsPath);
        Pen pen = ShapeGeometry2.CreatePen(element.armt());

        // Part codes are 0 for the centre band, 1 and 2 for the left and right end pieces, and 3
        // and 4 for the left and right fold curves. Any other code falls to the default branch,
        // which draws the same piece as 4.
        GraphicsPath centerPath = BuildSegmentPath(left, top, width, height, 0);
        GraphicsPath leftEndPath = BuildSegmentPath(left, top, width, height, 1);
        GraphicsPath rightEndPath = BuildSegmentPath(left, top, width, height, 2);
        GraphicsPath leftFoldPath = BuildSegmentPath(left, top, width, height, 3);
        GraphicsPath rightFoldPath = BuildSegmentPath(left, top, width, height, 4);
        // All five fills happen before any stroke, so a later fill cannot paint over an earlier
        // outline.
        if (!element.arms().aegf())
        {
            graphics.__n5feceb66ffc86f38d952786c(brush, centerPath);
            graphics.__n5feceb66ffc86f38d952786c(brush, leftEndPath);
            graphics.__n5feceb66ffc86f38d952786c(brush, rightEndPath);
            graphics.__n5feceb66ffc86f38d952786c(brush, leftFoldPath);
            graphics.__n5feceb66ffc86f38d952786c(brush, rightFoldPath);
        }
        if (!element.armt().akxe())
        {
            graphics.__n5feceb66ffc86f38d952786c(pen, centerPath);
            graphics.__n5feceb66ffc86f38d952786c(pen, leftEndPath);
            graphics.__n5feceb66ffc86f38d952786c(pen, rightEndPath);
            graphics.__n5feceb66ffc86f38d952786c(pen, leftFoldPath);
            graphics.__n5feceb66ffc86f38d952786c(pen, rightFoldPath);
        }
        // Content is laid out only after the shape is painted, so it draws over the fill and
        // outline.
        base.LayoutContent();
    }

    internal GraphicsPath BuildSegmentPath(float left, float top, float width, float height, int part)
    {
        GraphicsPath path = new GraphicsPath();
        // Adjustment values are in hundred-thousandths. Without any, the depth uses 16667 and the
        // half-width uses 50000. For an element of 200 by 120 that gives bandDepth =
        // 120*16667/100000 ≈ 20 and centerHalfWidth = 100*50000/100000 = 50.
        if (element.arlw == null || element.arlw.mls.Count <= 0)
        {
            bandDepth = element.arml() * 16667 / 100000;
            centerHalfWidth = element.armk() / 2 * 50000 / 100000;
        }
        else
        {
            // Depth and half-width scale from the element's own size, not from the width and
            // height arguments. The draw method passes that same size, so the two agree there.
            bandDepth = element.arml() * System.Convert.ToSingle(element.arlw.mls[0]) / 100000;
            // With a single adjustment only the depth changes, and the half-width falls back to
            // 50000.
            centerHalfWidth = element.armk() / 2 * (element.arlw.mls.Count > 1 ? System.Convert.ToSingle(element.arlw.mls[1]) : 50000) / 100000;
        }

        // Continuing the 200 by 120 example, sideWidth = 100 - 50 = 50, bandTop ≈ 100 and
        // bandHeight ≈ 20. bandHeight equals bandDepth up to float rounding, since it is height
        // minus (height minus bandDepth).
        float sideWidth = width / 2 - centerHalfWidth;
        float bandTop = height - bandDepth;
        float bandHeight = height - bandTop;

        switch (part)
        {
            case 2:
                // Right end piece: it runs in from the right edge to the band's side and down
                // along it. It then rounds two small arcs, each 0.0555 of the width across, goes
                // out to the bottom-right corner and closes through a notch point at seven-eighths
                // of the width.
                path.AddLine(left + width, top + bandHeight, left + width - sideWidth, top + bandHeight);
                path.AddLine(left + width - sideWidth, top + bandHeight, left + width - sideWidth, top + height - 0.75f * bandHeight);
                path.AddArc(left + width - 0.0555f * (width) - sideWidth, top + bandTop, 0.0555f * (width), bandHeight / 2, 0, 90);
                path.AddArc(left + width - sideWidth - 0.1277f * (width), top + bandTop + bandHeight / 2, 0.0555f * (width), bandHeight / 2, 270, -180);
                path.AddLine(left + width, top + height, left + 0.875f * (width), top + bandHeight + bandTop / 2);
                path.AddLine(left + 0.875f * (width), top + bandHeight + bandTop / 2, left + width, top + bandHeight);
                path.CloseFigure();
                break;
            case 3:
                // Left fold: two arcs, then a vertical and a horizontal line as a separate open
                // figure. Filling treats each open figure as if it were closed.
                path.AddArc(left + sideWidth, top + bandTop, 0.0555f * (width), bandHeight / 2, 270, -180);
                path.AddArc(left + sideWidth + 0.0722f * (width), top + bandTop + bandHeight / 2, 0.0555f * (width), bandHeight / 2, 270, 90);
                path.StartFigure();
                path.AddLine(left + sideWidth + 0.1277f * (width), top + height - bandHeight / 4, left + sideWidth + 0.1277f * (width), top + bandTop);
                path.AddLine(left + sideWidth + 0.1277f * (width), top + bandTop, left + sideWidth + 0.0277f * (width), top + bandTop);
                break;
            default:
                // Mirror of case 3 for the right fold, with every x measured back from the right
                // side of the centre band.
                path.AddArc(left + width - 0.0555f * (width) - sideWidth, top + bandTop, 0.0555f * (width), bandHeight / 2, 270, 180);
                path.AddArc(left + width - sideWidth - 0.1277f * (width), top + bandTop + bandHeight / 2, 0.0555f * (width), bandHeight / 2, 270, -90);
                path.StartFigure();
                path.AddLine(left + width - sideWidth - 0.1277f * (width), top + height - bandHeight / 4, left + width - sideWidth - 0.1277f * (width), top + bandTop);
                path.AddLine(left + width - sideWidth - 0.1277f * (width), top + bandTop, left + width - sideWidth - 0.0277f * (width), top + bandTop);
                break;
            case 0:
                // Centre band: the first figure runs along the band's lower edge with rounded
                // ends. A second figure climbs the right side, crosses the top with rounded
                // corners and comes back down the left side.
                path.AddArc(left + sideWidth, top + bandTop, 0.0555f * (width), bandHeight / 2, 180, 90);
                path.AddLine(left + sideWidth + 0.0277f * (width), top + bandTop, left + width - 0.0277f * (width) - sideWidth, top + bandTop);
                path.AddArc(left + width - 0.0555f * (width) - sideWidth, top + bandTop, 0.0555f * (width), bandHeight / 2, -90, 90);
                path.StartFigure();
                path.AddLine(left + width - sideWidth, top + height - 0.75f * bandHeight, left + width - sideWidth, top + bandHeight / 4);
                path.AddArc(left + width - 0.0555f * (width) - sideWidth, top, 0.0555f * (width), bandHeight / 2, 0, -90);
                path.AddLine(left + width - sideWidth - 0.0277f * (width), top, left + sideWidth + 0.0277f * (width), top);
                path.AddArc(left + sideWidth, top, 0.0555f * (width), bandHeight / 2, 270, -90);
                path.AddLine(left + sideWidth, top + bandHeight / 4, left + sideWidth, top + height - 0.75f * bandHeight);
                break;
            case 1:
                // Left end piece, the mirror of case 2, closed back to its start on the left edge.
                // Its notch point sits at one-eighth of the width.
                path.AddLine(left, top + bandHeight, left + sideWidth, top + bandHeight);
                path.AddLine(left + sideWidth, top + bandHeight, left + sideWidth, top + height - 0.75f * bandHeight);
                path.AddArc(left + sideWidth, top + bandTop, 0.0555f * (width), bandHeight / 2, 180, -90);
                path.AddLine(left + sideWidth + 0.0277f * (width), top + height - bandHeight / 2, left + sideWidth + 0.1f * (width), top + height - bandHeight / 2);
                path.AddArc(left + sideWidth + 0.0722f * (width), top + bandTop + bandHeight / 2, 0.0555f * (width), bandHeight / 2, 270, 180);
                path.AddLine(left, top + height, left + 0.125f * (width), top + bandHeight + bandTop / 2);
                path.AddLine(left + 0.125f * (width), top + bandHeight + bandTop / 2, left, top + bandHeight);
                path.CloseFigure();
                break;
        }
        return path;
    }
}
