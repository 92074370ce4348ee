/*
 * Draws a figure built from five separately constructed GraphicsPaths: a central rounded body, two
 * end pieces with a pointed notch cut into their outer ends, and two small curl shapes between
 * them. The constructor passes 180 or 0 to hex.armw, depending on hex.aroi(). Drawing fills the
 * five parts with a brush created over the bounding rectangle, then strokes them, before
 * base.DrawContent. Each of the fill and stroke passes can be skipped as a whole by its own flag.
 * BuildPart recomputes both adjust fields on every call, so the fields carry values only from that
 * computation into the switch that follows it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System;

internal class PaddedButtonShape : ShapePainter2
{
    /// <summary>
    /// Set by BuildPart to half the body width: arnf()/2 times the second adjust entry over 100000,
    /// which comes to arnf()/4 by default.
    /// </summary>
    private float horizontalAdjust;

    /// <summary>
    /// Set by BuildPart to the band height: arng() times the first adjust entry over 100000, with
    /// 16667 used when there are no adjusts.
    /// </summary>
    private float verticalAdjust;

    internal PaddedButtonShape(RenderContext2 context, float offsetX, float offsetY, ShapeStyle5 style)
        : base(context, offsetX, offsetY, style)
    {
        // hex.armw receives 180 when aroi() is false and 0 when it is true; the early return keeps
        // the second call from overwriting the first.
        if (!hex.aroi())
        {
            hex.armw(180);
            return;
        }
        hex.armw(0);
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        float x = hex.arni();
        float y = hex.arnj();
        float width = hex.arnf();
        float height = hex.arng();
        // The rectangle path is used only to shape the brush; none of the parts is drawn from it.
        RectangleF rectangleF = new RectangleF(x, y, width, height);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddRectangle(rectangleF);
        Brush brush = LabelLayout3.CreatePathBrush(hex.arnn(), graphicsPath);
        Pen pen = LabelLayout3.CreatePen(hex.arno());
        // All five parts are built before any drawing, so every fill lands before any stroke and
        // outlines stay on top of neighbouring fills.
        GraphicsPath graphicsPath2 = BuildPart(x, y, width, height, 0);
        GraphicsPath graphicsPath3 = BuildPart(x, y, width, height, 1);
        GraphicsPath graphicsPath4 = BuildPart(x, y, width, height, 2);
        GraphicsPath graphicsPath5 = BuildPart(x, y, width, height, 3);
        GraphicsPath graphicsPath6 = BuildPart(x, y, width, height, 4);
        // A true aeha() on the fill skips every fill, and a true akxz() on the line skips every
        // stroke.
        if (!hex.arnn().aeha())
        {
            Graphics.__n5feceb66ffc86f38d952786c(brush, graphicsPath2);
            Graphics.__n5feceb66ffc86f38d952786c(brush, graphicsPath3);
            Graphics.__n5feceb66ffc86f38d952786c(brush, graphicsPath4);
            Graphics.__n5feceb66ffc86f38d952786c(brush, graphicsPath5);
            Graphics.__n5feceb66ffc86f38d952786c(brush, graphicsPath6);
        }
        if (!hex.arno().akxz())
        {
            Graphics.__n5feceb66ffc86f38d952786c(pen, graphicsPath2);
            Graphics.__n5feceb66ffc86f38d952786c(pen, graphicsPath3);
            Graphics.__n5feceb66ffc86f38d952786c(pen, graphicsPath4);
            Graphics.__n5feceb66ffc86f38d952786c(pen, graphicsPath5);
            Graphics.__n5feceb66ffc86f38d952786c(pen, graphicsPath6);
        }
        base.DrawContent();
    }

    /// <summary>
    /// Parts 0 to 3 select specific pieces, and any other value, including the 4 passed by the draw
    /// method, falls to the default case.
    /// </summary>
    public GraphicsPath BuildPart(float x, float y, float width, float height, int part)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        if (hex.armr != null && hex.armr.mmn.Count > 0)
        {
            // The adjust fields come from hex.arnf() and hex.arng(), not from the width and height
            // arguments, so the pieces line up as intended when the caller passes those same
            // sizes, as the draw method does.
            verticalAdjust = hex.arng() * Convert.ToSingle(hex.armr.mmn[0]) / 100000f;
            horizontalAdjust = hex.arnf() / 2f * (hex.armr.mmn.Count > 1 ? Convert.ToSingle(hex.armr.mmn[1]) : 50000f) / 100000f;
        }
        else
        {
            // Example with width 200, height 120 and no adjusts: verticalAdjust is about 20.0 and
            // horizontalAdjust is 50, so inset is 50, top is about 100 and band is about 20.
            verticalAdjust = hex.arng() * 16667f / 100000f;
            horizontalAdjust = hex.arnf() / 2f * 50000f / 100000f;
        }
        // inset is the gap from each side to the body, top is the y offset where the band begins,
        // and band equals verticalAdjust whenever height matches arng().
        float inset = width / 2f - horizontalAdjust;
        float top = height - verticalAdjust;
        float band = height - top;
        switch (part)
        {
            case 0:
                // The body is made of two open figures: first the lower rim with rounded corners
                // at y+top, then the sides and top rim. The arcs are 0.0555*width wide, so lines
                // starting 0.0277*width in meet them near their horizontal midpoint.
                graphicsPath.AddArc(x + inset, y + top, 0.0555f * width, band / 2f, 180f, 90f);
                graphicsPath.AddLine(x + inset + 0.0277f * width, y + top, x + width - 0.0277f * width - inset, y + top);
                graphicsPath.AddArc(x + width - 0.0555f * width - inset, y + top, 0.0555f * width, band / 2f, -90f, 90f);
                // StartFigure keeps the lower rim from being joined to the side line that follows.
                graphicsPath.StartFigure();
                graphicsPath.AddLine(x + width - inset, y + height - 3f * band / 4f, x + width - inset, y + band / 4f);
                graphicsPath.AddArc(x + width - 0.0555f * width - inset, y, 0.0555f * width, band / 2f, 0f, -90f);
                graphicsPath.AddLine(x + width - inset - 0.0277f * width, y, x + inset + 0.0277f * width, y);
                graphicsPath.AddArc(x + inset, y, 0.0555f * width, band / 2f, 270f, -90f);
                graphicsPath.AddLine(x + inset, y + band / 4f, x + inset, y + height - 3f * band / 4f);
                break;
            case 1:
                // The left end piece runs from the outer left at y+band in to the body, down, and
                // through two arcs. It then returns via a notch point at x+0.125*width and
                // y+band+top/2, which is (x+25, y+70) in the example above, before CloseFigure
                // seals it.
                graphicsPath.AddLine(x, y + band, x + inset, y + band);
                graphicsPath.AddLine(x + inset, y + band, x + inset, y + height - 3f * band / 4f);
                graphicsPath.AddArc(x + inset, y + top, 0.0555f * width, band / 2f, 180f, -90f);
                graphicsPath.AddLine(x + inset + 0.0277f * width, y + height - band / 2f, x + inset + 0.1f * width, y + height - band / 2f);
                graphicsPath.AddArc(x + inset + 0.0722f * width, y + top + band / 2f, 0.0555f * width, band / 2f, 270f, 180f);
                graphicsPath.AddLine(x, y + height, x + 0.125f * width, y + band + top / 2f);
                graphicsPath.AddLine(x + 0.125f * width, y + band + top / 2f, x, y + band);
                graphicsPath.CloseFigure();
                break;
            case 2:
                // The right end piece mirrors part 1 around the vertical centre, with its notch
                // point at x+0.875*width.
                graphicsPath.AddLine(x + width, y + band, x + width - inset, y + band);
                graphicsPath.AddLine(x + width - inset, y + band, x + width - inset, y + height - 3f * band / 4f);
                graphicsPath.AddArc(x + width - 0.0555f * width - inset, y + top, 0.0555f * width, band / 2f, 0f, 90f);
                graphicsPath.AddArc(x + width - inset - 0.1277f * width, y + top + band / 2f, 0.0555f * width, band / 2f, 270f, -180f);
                graphicsPath.AddLine(x + width, y + height, x + 0.875f * width, y + band + top / 2f);
                graphicsPath.AddLine(x + 0.875f * width, y + band + top / 2f, x + width, y + band);
                graphicsPath.CloseFigure();
                break;
            case 3:
                // This left curl is two arcs, followed by a separate two-segment line at
                // x+inset+0.1277*width; neither figure is closed explicitly.
                graphicsPath.AddArc(x + inset, y + top, 0.0555f * width, band / 2f, 270f, -180f);
                graphicsPath.AddArc(x + inset + 0.0722f * width, y + top + band / 2f, 0.0555f * width, band / 2f, 270f, 90f);
                graphicsPath.StartFigure();
                graphicsPath.AddLine(x + inset + 0.1277f * width, y + height - band / 4f, x + inset + 0.1277f * width, y + top);
                graphicsPath.AddLine(x + inset + 0.1277f * width, y + top, x + inset + 0.0277f * width, y + top);
                break;
            default:
                // Any part other than 0 to 3 lands here and draws the mirror of part 3 on the
                // right, placed relative to width-inset.
                graphicsPath.AddArc(x + width - 0.0555f * width - inset, y + top, 0.0555f * width, band / 2f, 270f, 180f);
                graphicsPath.AddArc(x + width - inset - 0.1277f * width, y + top + band / 2f, 0.0555f * width, band / 2f, 270f, -90f);
                graphicsPath.StartFigure();
                graphicsPath.AddLine(x + width - inset - 0.1277f * width, y + height - band / 4f, x + width - inset - 0.1277f * width, y + top);
                graphicsPath.AddLine(x + width - inset - 0.1277f * width, y + top, x + width - inset - 0.0277f * width, y + top);
                break;
        }
        return graphicsPath;
    }
}
