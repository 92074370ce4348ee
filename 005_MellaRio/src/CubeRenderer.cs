/*
 * Draws a box shape with depth: a front rectangle plus two slanted faces, first filled and then
 * outlined, after which the text area is laid out inside the front face. Render works out the
 * depth from the shape's first path command (or a default fraction of the height). It switches the
 * canvas to anti-aliasing, fills the three faces with brushes from BrushFactory2, and strokes all
 * their edges with one pen. It then calls RenderContent and restores the saved smoothing mode. The
 * depth field is the only state the two methods share, so RenderContent must run after Render has
 * set it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Shape.uwf picks one of four orientations, each leaning the slanted faces toward a different pair
/// of sides; both the fill pass and the outline pass rebuild the same seven corner points for that
/// orientation.
/// </summary>
internal class CubeRenderer : ShapeRenderer6
{
    /// <summary>
    /// Thickness of the slanted faces in canvas units. Render sets it on every call and
    /// RenderContent reads it, so before the first Render it is still 0.
    /// </summary>
    private float depth;

    internal CubeRenderer(RenderContext2 context, float x, float y, ShapeStyle style) : base(context, x, y, style)
    {
    }

    internal override void Render()
    {
        float top;
        float left;
        float width;
        float height;
        SmoothingMode mode;
        Pen pen;
        PointF[] pointfArray;
        // top holds OriginX and left holds OriginY; they are used as the X and Y of rect and of
        // the outline drawn when there is no depth.
        top = base.OriginX;
        left = base.OriginY;
        width = base.Shape.ᜊ().Width;
        height = base.Shape.ᜊ().Height;
        RectangleF rect = new RectangleF(top, left, width, height);
        // The current smoothing mode is saved here and put back only after RenderContent has
        // returned, so the content is also drawn anti-aliased.
        mode = base.Canvas.__n01485efd6a05ab365aec7ee8();
        base.Canvas.ᜀ(SmoothingMode.AntiAlias);
        // The pen is built once from Shape.ᜇ() and is used only by the outline pass.
        pen = BrushFactory2.ᜀ(base.Shape.ᜇ());
        if (base.Shape.ᜮ.ᜀ.Count > 0)
        {
            // The first path command's value is scaled against 21600. For example, a height of 100
            // with a value of 5400 gives 100 * 5400 / 21600 = 25.
            this.depth = (rect.Height * Convert.ToSingle(((PathCommand2) base.Shape.ᜮ.ᜀ[0]).ᜁ())) / 21600f;
        }
        else
        {
            // With no path commands the depth is 24% of the height, e.g. 24 for a height of 100.
            this.depth = rect.Height * 0.24f;
        }
        // The fill pass and the outline pass are checked separately, so a shape can be filled
        // only, outlined only, both or neither.
        if (!base.Shape.ᜧ().ᜁ())
        {
            // A depth of exactly 0 skips the faces and fills the whole rectangle in white,
            // whatever brush Shape.ᜧ() describes.
            if (this.depth != 0f)
            {
                // Values of uwf other than 1 to 4 match no case, so nothing is filled: neither the
                // faces nor the white fallback.
                switch (base.Shape.uwf)
                {
                    case 1:
                    {
                        // Case 1 leans the depth up and to the right. With origin (0,0), width
                        // 100, height 100 and depth 24 the points are p0 (0,24), p1 (24,0), p2
                        // (100,0), p3 (76,24), p4 (100,76), p5 (76,100) and p6 (0,100). The top
                        // face is p0-p1-p2-p3, the front is p0-p3-p5-p6 and the right face is
                        // p3-p2-p4-p5.
                        pointfArray = new PointF[] { new PointF(base.OriginX, this.depth + base.OriginY), new PointF(this.depth + base.OriginX, base.OriginY), new PointF(rect.Width + base.OriginX, base.OriginY), new PointF(rect.Width - this.depth + base.OriginX, this.depth + base.OriginY), new PointF(rect.Width + base.OriginX, (rect.Height - this.depth) + base.OriginY), new PointF(rect.Width - this.depth + base.OriginX, rect.Height + base.OriginY), new PointF(base.OriginX, rect.Height + base.OriginY) };
                        GraphicsPath path = new GraphicsPath();
                        path.AddLine(pointfArray[0], pointfArray[1]);
                        path.AddLine(pointfArray[1], pointfArray[2]);
                        path.AddLine(pointfArray[2], pointfArray[3]);
                        path.AddLine(pointfArray[3], pointfArray[0]);
                        path.CloseFigure();
                        // In all four cases the front rectangle gets the plain brush, the top or
                        // bottom face gets the 1f/20f variant and the left or right face gets the
                        // 0.8f/0f variant. Changing these arguments changes how one kind of face
                        // looks in every orientation.
                        Brush brush = BrushFactory2.ᜀ(base.Shape.ᜧ(), path, 1f, 20f);
                        base.Canvas.ᜀ(brush, path);
                        GraphicsPath path2 = new GraphicsPath();
                        path2.AddLine(pointfArray[0], pointfArray[3]);
                        path2.AddLine(pointfArray[3], pointfArray[5]);
                        path2.AddLine(pointfArray[5], pointfArray[6]);
                        path2.AddLine(pointfArray[6], pointfArray[0]);
                        path2.CloseFigure();
                        // Front rectangle, plain brush.
                        Brush brush2 = BrushFactory2.ᜀ(base.Shape.ᜧ(), path2);
                        base.Canvas.ᜀ(brush2, path2);
                        GraphicsPath path3 = new GraphicsPath();
                        path3.AddLine(pointfArray[3], pointfArray[2]);
                        path3.AddLine(pointfArray[2], pointfArray[4]);
                        path3.AddLine(pointfArray[4], pointfArray[5]);
                        path3.AddLine(pointfArray[5], pointfArray[3]);
                        path3.CloseFigure();
                        // Right face, 0.8f/0f variant.
                        Brush brush3 = BrushFactory2.ᜀ(base.Shape.ᜧ(), path3, 0.8f, 0f);
                        base.Canvas.ᜀ(brush3, path3);
                        break;
                    }
                    case 2:
                    {
                        // Case 2 leans the depth down and to the right. The front is p0-p1-p2-p3
                        // at the top left, the right face is p3-p2-p4-p5 and the bottom face is
                        // p0-p3-p5-p6.
                        pointfArray = new PointF[] { new PointF(base.OriginX, (rect.Height - this.depth) + base.OriginY), new PointF(base.OriginX, base.OriginY), new PointF(rect.Width - this.depth + base.OriginX, base.OriginY), new PointF(rect.Width - this.depth + base.OriginX, (rect.Height - this.depth) + base.OriginY), new PointF(rect.Width + base.OriginX, this.depth + base.OriginY), new PointF(rect.Width + base.OriginX, rect.Height + base.OriginY), new PointF(this.depth + base.OriginX, rect.Height + base.OriginY) };
                        GraphicsPath path4 = new GraphicsPath();
                        path4.AddLine(pointfArray[0], pointfArray[1]);
                        path4.AddLine(pointfArray[1], pointfArray[2]);
                        path4.AddLine(pointfArray[2], pointfArray[3]);
                        path4.AddLine(pointfArray[3], pointfArray[0]);
                        path4.CloseFigure();
                        Brush brush4 = BrushFactory2.ᜀ(base.Shape.ᜧ(), path4);
                        base.Canvas.ᜀ(brush4, path4);
                        GraphicsPath path5 = new GraphicsPath();
                        path5.AddLine(pointfArray[3], pointfArray[2]);
                        path5.AddLine(pointfArray[2], pointfArray[4]);
                        path5.AddLine(pointfArray[4], pointfArray[5]);
                        path5.AddLine(pointfArray[5], pointfArray[3]);
                        path5.CloseFigure();
                        Brush brush5 = BrushFactory2.ᜀ(base.Shape.ᜧ(), path5, 0.8f, 0f);
                        base.Canvas.ᜀ(brush5, path5);
                        GraphicsPath path6 = new GraphicsPath();
                        path6.AddLine(pointfArray[0], pointfArray[3]);
                        path6.AddLine(pointfArray[3], pointfArray[5]);
                        path6.AddLine(pointfArray[5], pointfArray[6]);
                        path6.AddLine(pointfArray[6], pointfArray[0]);
                        path6.CloseFigure();
                        // Bottom face, so it takes the same 1f/20f variant that the top face takes
                        // in cases 1 and 4.
                        Brush brush6 = BrushFactory2.ᜀ(base.Shape.ᜧ(), path6, 1f, 20f);
                        base.Canvas.ᜀ(brush6, path6);
                        break;
                    }
                    case 3:
                    {
                        // Case 3 leans the depth down and to the left. The front is p1-p2-p3-p4 at
                        // the top right, the left face is p1-p4-p5-p0 and the bottom face is
                        // p4-p5-p6-p3.
                        pointfArray = new PointF[] { new PointF(base.OriginX, this.depth + base.OriginY), new PointF(this.depth + base.OriginX, base.OriginY), new PointF(rect.Width + base.OriginX, base.OriginY), new PointF(rect.Width + base.OriginX, (rect.Height - this.depth) + base.OriginY), new PointF(this.depth + base.OriginX, (rect.Height - this.depth) + base.OriginY), new PointF(base.OriginX, rect.Height + base.OriginY), new PointF(rect.Width - this.depth + base.OriginX, rect.Height + base.OriginY) };
                        GraphicsPath path7 = new GraphicsPath();
                        path7.AddLine(pointfArray[1], pointfArray[2]);
                        path7.AddLine(pointfArray[2], pointfArray[3]);
                        path7.AddLine(pointfArray[3], pointfArray[4]);
                        path7.AddLine(pointfArray[4], pointfArray[1]);
                        path7.CloseFigure();
                        Brush brush7 = BrushFactory2.ᜀ(base.Shape.ᜧ(), path7);
                        base.Canvas.ᜀ(brush7, path7);
                        GraphicsPath path8 = new GraphicsPath();
                        path8.AddLine(pointfArray[1], pointfArray[4]);
                        path8.AddLine(pointfArray[4], pointfArray[5]);
                        path8.AddLine(pointfArray[5], pointfArray[0]);
                        path8.AddLine(pointfArray[0], pointfArray[1]);
                        path8.CloseFigure();
                        Brush brush8 = BrushFactory2.ᜀ(base.Shape.ᜧ(), path8, 0.8f, 0f);
                        base.Canvas.ᜀ(brush8, path8);
                        GraphicsPath path9 = new GraphicsPath();
                        path9.AddLine(pointfArray[4], pointfArray[5]);
                        path9.AddLine(pointfArray[5], pointfArray[6]);
                        path9.AddLine(pointfArray[6], pointfArray[3]);
                        path9.AddLine(pointfArray[3], pointfArray[4]);
                        path9.CloseFigure();
                        Brush brush9 = BrushFactory2.ᜀ(base.Shape.ᜧ(), path9, 1f, 20f);
                        base.Canvas.ᜀ(brush9, path9);
                        break;
                    }
                    case 4:
                    {
                        // Case 4 leans the depth up and to the left. The top face is p0-p1-p2-p3,
                        // the left face is p3-p0-p6-p5 and the front is p3-p2-p4-p5 at the bottom
                        // right.
                        pointfArray = new PointF[] { new PointF(base.OriginX, base.OriginY), new PointF(rect.Width - this.depth + base.OriginX, base.OriginY), new PointF(rect.Width + base.OriginX, this.depth + base.OriginY), new PointF(this.depth + base.OriginX, this.depth + base.OriginY), new PointF(rect.Width + base.OriginX, rect.Height + base.OriginY), new PointF(this.depth + base.OriginX, rect.Height + base.OriginY), new PointF(base.OriginX, (rect.Height - this.depth) + base.OriginY) };
                        GraphicsPath path10 = new GraphicsPath();
                        path10.AddLine(pointfArray[0], pointfArray[1]);
                        path10.AddLine(pointfArray[1], pointfArray[2]);
                        path10.AddLine(pointfArray[2], pointfArray[3]);
                        path10.AddLine(pointfArray[3], pointfArray[0]);
                        path10.CloseFigure();
                        Brush brush10 = BrushFactory2.ᜀ(base.Shape.ᜧ(), path10, 1f, 20f);
                        base.Canvas.ᜀ(brush10, path10);
                        GraphicsPath path11 = new GraphicsPath();
                        path11.AddLine(pointfArray[3], pointfArray[0]);
                        path11.AddLine(pointfArray[0], pointfArray[6]);
                        path11.AddLine(pointfArray[6], pointfArray[5]);
                        path11.AddLine(pointfArray[5], pointfArray[3]);
                        path11.CloseFigure();
                        Brush brush11 = BrushFactory2.ᜀ(base.Shape.ᜧ(), path11, 0.8f, 0f);
                        base.Canvas.ᜀ(brush11, path11);
                        GraphicsPath path12 = new GraphicsPath();
                        path12.AddLine(pointfArray[3], pointfArray[2]);
                        path12.AddLine(pointfArray[2], pointfArray[4]);
                        path12.AddLine(pointfArray[4], pointfArray[5]);
                        path12.AddLine(pointfArray[5], pointfArray[3]);
                        path12.CloseFigure();
                        Brush brush12 = BrushFactory2.ᜀ(base.Shape.ᜧ(), path12);
                        base.Canvas.ᜀ(brush12, path12);
                        break;
                    }
                }
            }
            else
            {
                // This white fallback is only reached when depth is 0 and the fill pass is
                // enabled.
                base.Canvas.ᜁ(new SolidBrush(Color.White), rect);
            }
        }
        // The outline pass is skipped when Shape.ᜇ().ᜊ() is true; the same value also decides
        // whether RenderContent shrinks the text rectangle by the line width.
        if (!base.Shape.ᜇ().ᜊ())
        {
            if (this.depth != 0f)
            {
                switch (base.Shape.uwf)
                {
                    case 1:
                    {
                        GraphicsPath path13 = new GraphicsPath();
                        // These points must stay identical to the case 1 fill points, or the
                        // outline will not sit on the filled faces.
                        pointfArray = new PointF[] { new PointF(base.OriginX, this.depth + base.OriginY), new PointF(this.depth + base.OriginX, base.OriginY), new PointF(rect.Width + base.OriginX, base.OriginY), new PointF(rect.Width - this.depth + base.OriginX, this.depth + base.OriginY), new PointF(rect.Width + base.OriginX, (rect.Height - this.depth) + base.OriginY), new PointF(rect.Width - this.depth + base.OriginX, rect.Height + base.OriginY), new PointF(base.OriginX, rect.Height + base.OriginY) };
                        // All three faces go into one figure. When a segment starts away from
                        // where the previous one ended, GraphicsPath adds a joining line. In this
                        // order each join (here p0 to p3) and the final CloseFigure fall on edges
                        // that are already outlined, so no stray strokes appear.
                        path13.AddLine(pointfArray[0], pointfArray[1]);
                        path13.AddLine(pointfArray[1], pointfArray[2]);
                        path13.AddLine(pointfArray[2], pointfArray[3]);
                        path13.AddLine(pointfArray[3], pointfArray[0]);
                        path13.AddLine(pointfArray[0], pointfArray[3]);
                        path13.AddLine(pointfArray[3], pointfArray[5]);
                        path13.AddLine(pointfArray[5], pointfArray[6]);
                        path13.AddLine(pointfArray[6], pointfArray[0]);
                        path13.AddLine(pointfArray[3], pointfArray[2]);
                        path13.AddLine(pointfArray[2], pointfArray[4]);
                        path13.AddLine(pointfArray[4], pointfArray[5]);
                        path13.AddLine(pointfArray[5], pointfArray[3]);
                        path13.CloseFigure();
                        base.Canvas.ᜀ(pen, path13);
                        break;
                    }
                    case 2:
                    {
                        GraphicsPath path14 = new GraphicsPath();
                        // Same points as the case 2 fill. The joins from p0 to p3 and from p3 back
                        // to p0 lie on the front/bottom edge.
                        pointfArray = new PointF[] { new PointF(base.OriginX, (rect.Height - this.depth) + base.OriginY), new PointF(base.OriginX, base.OriginY), new PointF(rect.Width - this.depth + base.OriginX, base.OriginY), new PointF(rect.Width - this.depth + base.OriginX, (rect.Height - this.depth) + base.OriginY), new PointF(rect.Width + base.OriginX, this.depth + base.OriginY), new PointF(rect.Width + base.OriginX, rect.Height + base.OriginY), new PointF(this.depth + base.OriginX, rect.Height + base.OriginY) };
                        path14.AddLine(pointfArray[0], pointfArray[1]);
                        path14.AddLine(pointfArray[1], pointfArray[2]);
                        path14.AddLine(pointfArray[2], pointfArray[3]);
                        path14.AddLine(pointfArray[3], pointfArray[0]);
                        path14.AddLine(pointfArray[3], pointfArray[2]);
                        path14.AddLine(pointfArray[2], pointfArray[4]);
                        path14.AddLine(pointfArray[4], pointfArray[5]);
                        path14.AddLine(pointfArray[5], pointfArray[3]);
                        path14.AddLine(pointfArray[0], pointfArray[3]);
                        path14.AddLine(pointfArray[3], pointfArray[5]);
                        path14.AddLine(pointfArray[5], pointfArray[6]);
                        path14.AddLine(pointfArray[6], pointfArray[0]);
                        path14.CloseFigure();
                        base.Canvas.ᜀ(pen, path14);
                        break;
                    }
                    case 3:
                    {
                        GraphicsPath path15 = new GraphicsPath();
                        // Same points as the case 3 fill. The one join, p1 to p4, is the shared
                        // front/left edge.
                        pointfArray = new PointF[] { new PointF(base.OriginX, this.depth + base.OriginY), new PointF(this.depth + base.OriginX, base.OriginY), new PointF(rect.Width + base.OriginX, base.OriginY), new PointF(rect.Width + base.OriginX, (rect.Height - this.depth) + base.OriginY), new PointF(this.depth + base.OriginX, (rect.Height - this.depth) + base.OriginY), new PointF(base.OriginX, rect.Height + base.OriginY), new PointF(rect.Width - this.depth + base.OriginX, rect.Height + base.OriginY) };
                        path15.AddLine(pointfArray[1], pointfArray[2]);
                        path15.AddLine(pointfArray[2], pointfArray[3]);
                        path15.AddLine(pointfArray[3], pointfArray[4]);
                        path15.AddLine(pointfArray[4], pointfArray[1]);
                        path15.AddLine(pointfArray[1], pointfArray[4]);
                        path15.AddLine(pointfArray[4], pointfArray[5]);
                        path15.AddLine(pointfArray[5], pointfArray[0]);
                        path15.AddLine(pointfArray[0], pointfArray[1]);
                        path15.AddLine(pointfArray[4], pointfArray[5]);
                        path15.AddLine(pointfArray[5], pointfArray[6]);
                        path15.AddLine(pointfArray[6], pointfArray[3]);
                        path15.AddLine(pointfArray[3], pointfArray[4]);
                        path15.CloseFigure();
                        base.Canvas.ᜀ(pen, path15);
                        break;
                    }
                    case 4:
                    {
                        GraphicsPath path16 = new GraphicsPath();
                        // Same points as the case 4 fill. The join and the closing line, both p0
                        // to p3, lie on the top/left edge.
                        pointfArray = new PointF[] { new PointF(base.OriginX, base.OriginY), new PointF(rect.Width - this.depth + base.OriginX, base.OriginY), new PointF(rect.Width + base.OriginX, this.depth + base.OriginY), new PointF(this.depth + base.OriginX, this.depth + base.OriginY), new PointF(rect.Width + base.OriginX, rect.Height + base.OriginY), new PointF(this.depth + base.OriginX, rect.Height + base.OriginY), new PointF(base.OriginX, (rect.Height - this.depth) + base.OriginY) };
                        path16.AddLine(pointfArray[0], pointfArray[1]);
                        path16.AddLine(pointfArray[1], pointfArray[2]);
                        path16.AddLine(pointfArray[2], pointfArray[3]);
                        path16.AddLine(pointfArray[3], pointfArray[0]);
                        path16.AddLine(pointfArray[3], pointfArray[0]);
                        path16.AddLine(pointfArray[0], pointfArray[6]);
                        path16.AddLine(pointfArray[6], pointfArray[5]);
                        path16.AddLine(pointfArray[5], pointfArray[3]);
                        path16.AddLine(pointfArray[3], pointfArray[2]);
                        path16.AddLine(pointfArray[2], pointfArray[4]);
                        path16.AddLine(pointfArray[4], pointfArray[5]);
                        path16.AddLine(pointfArray[5], pointfArray[3]);
                        path16.CloseFigure();
                        base.Canvas.ᜀ(pen, path16);
                        break;
                    }
                }
            }
            else
            {
                // With no depth a plain rectangle is stroked. The values are cast to int, which
                // truncates, so 10.7 becomes 10.
                base.Canvas.ᜂ(pen, (int) top, (int) left, (int) width, (int) height);
            }
        }
        // Content is drawn before the smoothing mode is restored and relies on the depth just
        // computed.
        this.RenderContent();
        base.Canvas.ᜀ(mode);
    }

    /// <summary>
    /// Builds the text rectangle from Shape.ᜊ() rather than from OriginX/OriginY and passes it to
    /// BrushFactory2.ᜀ together with the shape's text settings.
    /// </summary>
    internal override void RenderContent()
    {
        float num2;
        float num = 0f;
        base.Canvas.ᜃ();
        // RectangleF is a struct, so the adjustments below change only this local copy, not the
        // shape's own rectangle.
        RectangleF rect = base.Shape.ᜊ();
        // The width is reduced by the depth and, further down, Y is moved down and the height
        // reduced by the depth. This keeps the text box inside the front face rather than over the
        // side or top face.
        rect.Width -= this.depth;
        if (!base.Shape.ᜇ().ᜊ())
        {
            // Inflate with negative values pulls in every side. A line width of 2 moves each edge
            // in by 1, so width and height each drop by 2.
            rect.Inflate(-base.Shape.ᜇ().ᜃ() / 2f, -base.Shape.ᜇ().ᜃ() / 2f);
        }
        // num is a horizontal offset derived from Shape.ᜡ(). Depending on uwp() it either shifts X
        // without narrowing the rectangle or narrows the width without moving it.
        num = BrushFactory2.ᜀ(base.Shape.ᜡ());
        // ᜇ and ᜉ move the left edge right by num; the default value and ᜈ take num off the width.
        // Any other uwp() value leaves the rectangle unchanged here.
        if (base.Shape.uwp() != TokenKind7.ᜇ)
        {
            if (base.Shape.uwp() == TokenKind7.ᜉ)
            {
                rect.X += num;
            }
            else if (base.Shape.uwp() == default(TokenKind7) || base.Shape.uwp() == TokenKind7.ᜈ)
            {
                rect.Width -= num;
            }
        }
        else
        {
            rect.X += num;
        }
        // The offsets from Shape.ᜄ() are added on top of the earlier changes. Y also moves down by
        // depth so the text starts below the top face.
        rect.X += (float) base.Shape.ᜄ().ᜂ();
        rect.Y += (float) base.Shape.ᜄ().ᜀ() + this.depth;
        rect.Height -= this.depth;
        // If the front face has become shorter than Shape.ᜡ().Height, the rectangle is grown to
        // that height around its centre. For example, a height of 30 against 50 gives num2 = 10,
        // so Y moves up by 10 and the height becomes 50.
        if (rect.Height < base.Shape.ᜡ().Height)
        {
            num2 = (base.Shape.ᜡ().Height - rect.Height) / 2f;
            rect = new RectangleF(rect.X, rect.Y - num2, rect.Width, base.Shape.ᜡ().Height);
        }
        // Every adjustment above must be complete before this call, since it receives the finished
        // rectangle along with the shape's remaining content values.
        BrushFactory2.ᜀ(base.Canvas, base.Shape, rect, base.Shape.ᜍ(), base.Shape.uws(), base.Shape.ᜡ(), base.Shape.ᜋ(), base.Shape.uwp(), base.Shape.uwq());
    }
}
