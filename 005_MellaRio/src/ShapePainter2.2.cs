/*
 * Draws one styled shape onto a shared render context. The constructor picks a transform from the
 * shape kind, its flip flags and its rotation, and multiplies that transform into the context.
 * Render then fills and strokes the shape's path and lays out its label inside that same
 * transformed space. Subclasses supply the geometry by overriding CreatePath. FillShape and
 * DrawOutline both call it with a rectangle built from the stored origin and the style's bounds
 * size. The constructor changes the context's transform and nothing here undoes it, so a painter
 * should be built just before Render is called on that context.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ShapePainter2 : IDisposable
{
    protected const float FullTurnUnits = 21600f;

    /// <summary>
    /// The constructor changes this context's transform, and Render and RenderDecoration draw
    /// through it.
    /// </summary>
    protected RenderContext graphics;
    protected bool disposed;
    /// <summary>
    /// Top-left corner used as the drawing position, and the base for the center that
    /// RotateAroundCenter turns about.
    /// </summary>
    protected float originX;
    protected float originY;
    protected ShapeStyle2 element;
    protected float pivotAngle;
    /// <summary>
    /// Copies of the origin as it was given to the constructor.
    /// </summary>
    protected float baseX;
    protected float baseY;

    /// <summary>
    /// Leaves every field at its default value and applies no transform to any context.
    /// </summary>
    internal ShapePainter2()
    {

    }

    internal ShapePainter2(RenderContext context, float x, float y, ShapeStyle2 style)
    {
        pivotAngle = 0f;
        graphics = context;
        element = style;
        originX = x;
        originY = y;
        baseX = originX;
        baseY = originY;

        // Each branch either applies one transform to the context or applies none, then returns.
        switch (element.GetShapeType())
        {
            case BorderCode.BentConnector2:
            case BorderCode.BentConnector3:
            case BorderCode.BentConnector4:
            case BorderCode.BentConnector5:
            case BorderCode.CurvedConnector2:
            case BorderCode.CurvedConnector3:
            case BorderCode.CurvedConnector4:
            case BorderCode.CurvedConnector5:
                // Connectors take the combined flip and rotation matrix, so a mirrored connector
                // also turns the other way.
                graphics.MultiplyTransform(CreateOrientationMatrix(element));
                return;
            case BorderCode.Line:
            case BorderCode.StraightConnector1:
                // A line no taller than its stroke is treated as horizontal and turned about its
                // center. For example, height 1 and weight 2 takes this branch. A line no wider
                // than its stroke is only mirrored inside its frame.
                if (element.GetHeight() <= element.GetLine().GetWeight())
                {
                    this.RotateAroundCenter(element.GetRotation());
                }
                else if (element.GetWidth() <= element.GetLine().GetWeight())
                {
                    graphics.MultiplyTransform(this.CreateFlipMatrix(element));
                }
                else
                {
                    graphics.MultiplyTransform(this.CreateRotationMatrix(element));
                }
                return;
            // The added 180 degrees is applied to the transform only and is not stored on the
            // style.
            case BorderCode.Ribbon:
                if (element.IsFlippedVertically())
                {
                    // When flipped vertically, Ribbon turns only for a positive rotation. Without
                    // the flip it always gets the extra half turn. Ribbon2 below uses the opposite
                    // rule.
                    if (element.GetRotation() > 0)
                    {
                        this.RotateAroundCenter(element.GetRotation());
                    }
                }
                else
                {
                    this.RotateAroundCenter(element.GetRotation() + 180);
                }
                return;
            case BorderCode.Ribbon2:
                if (element.IsFlippedVertically())
                {
                    this.RotateAroundCenter(element.GetRotation() + 180);
                }
                else
                {
                    if (element.GetRotation() > 0)
                    {
                        this.RotateAroundCenter(element.GetRotation());
                    }
                }
                return;
            case BorderCode.NotPrimitive:
                // A rotation of 270 is drawn as a half turn about the center, not as 270.
                if (element.GetRotation() == 270)
                {
                    this.RotateAroundCenter(180);
                    return;
                }
                this.RotateAroundCenter(style.GetRotation());
                return;
            default:
                // A rotation of zero or less leaves the context unchanged.
                if (element.GetRotation() > 0)
                {
                    if (element.UsesCenterRotation || element.HasUnrotatedBounds)
                    {
                        this.RotateAroundCenter(style.GetRotation());
                    }
                    else
                    {
                        graphics.MultiplyTransform(this.CreateRotationMatrix(element));
                    }
                }
                break;
        }
    }

    /// <summary>
    /// The base shape has no geometry, so the base FillShape and DrawOutline draw nothing until a
    /// subclass overrides this method.
    /// </summary>
    internal virtual GraphicsPath CreatePath(RectangleF bounds)
    {
        return new GraphicsPath();
    }

    internal virtual void DrawOutline(RenderContext context, float x, float y, float width, float height)
    {
        RectangleF rectangleF = new RectangleF(x, y, width, height);
        GraphicsPath graphicsPath = this.CreatePath(rectangleF);
        // The pen is built from the style's line settings.
        Pen pen = ShapeDrawingHelper.CreateLinePen(element.GetLine());
        SmoothingMode previousMode = context.GetSmoothingMode();

        // Strokes heavier than 2 get smoothing. The second call replaces the first, so the mode in
        // force is HighQuality.
        if (element.GetLine().GetWeight() > 2f)
        {
            context.SetSmoothingMode(SmoothingMode.AntiAlias);
            context.SetSmoothingMode(SmoothingMode.HighQuality);
        }

        context.DrawPath(pen, graphicsPath);
        // Puts back the caller's smoothing mode so later drawing on the context is not affected.
        context.SetSmoothingMode(previousMode);
    }

    internal virtual void FillShape(RenderContext context, float x, float y, float width, float height)
    {
        RectangleF rectangleF = new RectangleF(x, y, width, height);
        GraphicsPath graphicsPath = this.CreatePath(rectangleF);
        Brush brush = ShapeDrawingHelper.CreateFillBrush(element.GetFill(), graphicsPath);
        SmoothingMode previousMode = context.GetSmoothingMode();

        // Fill smoothing depends on the line weight, not on the fill, so fill and stroke switch
        // together.
        if (element.GetLine().GetWeight() > 2f)
        {
            context.SetSmoothingMode(SmoothingMode.AntiAlias);
            context.SetSmoothingMode(SmoothingMode.HighQuality);
        }

        context.FillPath(brush, graphicsPath);
        context.SetSmoothingMode(previousMode);
    }

    /// <summary>
    /// Builds a pill shape whose rounded ends have a diameter equal to the shorter side. For bounds
    /// 100x40 at (0,0), the half circles sit in the 40x40 squares at x=0 and x=60, and AddArc joins
    /// them with straight edges.
    /// </summary>
    internal GraphicsPath BuildCapsulePath(RectangleF bounds)
    {
        GraphicsPath result = new GraphicsPath();
        try
        {
            if (bounds.Width > bounds.Height)
            {
                float width = bounds.Height;
                SizeF size = new SizeF(width, width);
                RectangleF rectangle = new RectangleF(bounds.Location, size);
                result.AddArc(rectangle, 90f, 180f);
                rectangle.X = bounds.Right - width;
                result.AddArc(rectangle, 270f, 180f);
            }
            else if (bounds.Width < bounds.Height)
            {
                float width2 = bounds.Width;
                SizeF size2 = new SizeF(width2, width2);
                RectangleF rectangle2 = new RectangleF(bounds.Location, size2);
                // Tall bounds put the half circles at the top and bottom instead, using squares
                // the size of the width.
                result.AddArc(rectangle2, 180f, 180f);
                rectangle2.Y = bounds.Bottom - width2;
                result.AddArc(rectangle2, 0f, 180f);
            }
            else
            {
                // Equal sides give a plain circle.
                result.AddEllipse(bounds);
            }
        }
        catch
        {
            // If adding the arcs throws, an ellipse over the same bounds is used instead.
            result.AddEllipse(bounds);
        }
        finally
        {
            // Runs on both paths, so the returned figure is always closed.
            result.CloseFigure();
        }
        return result;
    }

    /// <summary>
    /// The fill is drawn before the outline so the stroke sits on top, and the label is drawn last.
    /// The position comes from the origin, but only the size comes from the bounds.
    /// </summary>
    internal virtual void Render()
    {
        if (!element.GetFill().IsNone())
        {
            this.FillShape(graphics, originX, originY, element.GetBounds().Width, element.GetBounds().Height);
        }

        if (!element.GetLine().IsNone())
        {
            this.DrawOutline(graphics, originX, originY, element.GetBounds().Width, element.GetBounds().Height);
        }

        this.RenderDecoration();
    }

    internal virtual void RenderDecoration()
    {
        graphics.BeginText();
        // The text rectangle starts from the style's bounds, not from originX and originY.
        RectangleF rectangleF = element.GetBounds();

        if (!element.GetLine().IsNone())
        {
            // Keeps the text clear of the stroke. Weight 4 on a 100x50 box gives 96x46, moved in
            // by 2 on each axis.
            rectangleF.Inflate(-(element.GetLine().GetWeight() / 2f), -(element.GetLine().GetWeight() / 2f));
        }

        float offset = ShapeDrawingHelper.GetFontOffset(element.GetFont());
        ArrowStyle alignment = element.GetHorizontalAlignment();

        // Left and distributed alignment move the text right by the font offset. General and right
        // alignment narrow the box instead.
        if (alignment == ArrowStyle.LeftIndent || alignment == ArrowStyle.DistributedIndent)
        {
            rectangleF.X += offset;
        }
        else if (alignment == ArrowStyle.General || alignment == ArrowStyle.RightIndent)
        {
            rectangleF.Width -= offset;
        }

        // The left and top margins move the box. The right and bottom margins shrink it. Width is
        // not reduced by the left margin.
        rectangleF.X += (float)element.GetMargins().GetLeft();
        rectangleF.Y += (float)element.GetMargins().GetTop();
        rectangleF.Width -= (float)element.GetMargins().GetRight();
        rectangleF.Height -= (float)element.GetMargins().GetBottom();

        // A box shorter than one line of text is grown to the font height and kept centered.
        // Height 10 with a font height of 16 gives num 3, so Y moves up by 3 and the height
        // becomes 16.
        if (rectangleF.Height < element.GetFont().Height)
        {
            float num = (element.GetFont().Height - rectangleF.Height) / 2f;
            rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - num, rectangleF.Width, (float)element.GetFont().Height);
        }

        ShapeDrawingHelper.DrawLabelText(graphics, element, rectangleF, element.GetText(), element.GetTextOptions(), element.GetFont(), element.GetTextColor(), element.GetHorizontalAlignment(), element.GetVerticalAlignment());
    }

    /// <summary>
    /// Moving to the center, rotating, then moving back turns the drawing about the middle of the
    /// origin-based box. Changing the order of these three calls would move the pivot.
    /// </summary>
    private void RotateAroundCenter(int angle)
    {
        RectangleF rectangleF = new RectangleF(originX, originY, element.GetBounds().Width, element.GetBounds().Height);
        PointF center = new PointF(rectangleF.X + rectangleF.Width / 2f, rectangleF.Y + rectangleF.Height / 2f);
        graphics.TranslateTransform(center.X, center.Y);
        graphics.RotateTransform((float)angle);
        graphics.TranslateTransform(-center.X, -center.Y);
    }

    private Matrix CreateRotationMatrix(ShapeStyle2 style)
    {
        Matrix matrix = new Matrix();
        int angle = style.GetRotation();
        // Near-vertical angles, 45 up to 135 and 225 up to 315, treat the box as if width and
        // height were swapped.
        bool swapped = (angle >= 45 && angle < 135) || (angle >= 225 && angle < 315);
        float centerX;
        float centerY;

        if (swapped)
        {
            // The pivot uses the style's own Left and Top with the axes exchanged. At angle 90
            // with left 10, top 20, width 100 and height 40, the center is (40, 60).
            centerX = style.GetTop() + style.GetHeight() / 2f;
            centerY = style.GetLeft() + style.GetWidth() / 2f;
        }
        else
        {
            centerX = style.GetLeft() + style.GetWidth() / 2f;
            centerY = style.GetTop() + style.GetHeight() / 2f;
        }

        matrix.RotateAt((float)angle, new PointF(centerX, centerY));

        if (swapped)
        {
            // Adds a shift of half the size difference. In the example above that is (-30, 30).
            matrix.Translate(style.GetHeight() / 2f - style.GetWidth() / 2f, style.GetWidth() / 2f - style.GetHeight() / 2f);
        }
        return matrix;
    }

    internal static Matrix CreateOrientationMatrix(ShapeStyle2 style)
    {
        int angle = style.GetRotation();
        bool swapped = (angle >= 45 && angle < 135) || (angle >= 225 && angle < 315);
        float centerX;
        float centerY;

        if (swapped)
        {
            centerX = style.GetTop() + style.GetHeight() / 2f;
            centerY = style.GetLeft() + style.GetWidth() / 2f;
        }
        else
        {
            centerX = style.GetLeft() + style.GetWidth() / 2f;
            centerY = style.GetTop() + style.GetHeight() / 2f;
        }

        // Scaling by -1 with an offset of twice the center maps x to 2c - x. This mirrors the
        // shape about its own center.
        int scaleX = style.IsFlippedHorizontally() ? -1 : 1;
        Matrix matrix = new Matrix(
            scaleX,
            0f,
            0f,
            style.IsFlippedVertically() ? -1 : 1,
            style.IsFlippedHorizontally() ? centerX * 2f : 0f,
            style.IsFlippedVertically() ? centerY * 2f : 0f);

        // A single flip reverses the turning direction, so the angle is negated. Two flips cancel
        // each other and keep the angle.
        matrix.RotateAt((float)(style.IsFlippedHorizontally() ^ style.IsFlippedVertically() ? -angle : angle), new PointF(centerX, centerY));

        if (swapped)
        {
            matrix.Translate(style.GetHeight() / 2f - style.GetWidth() / 2f, style.GetWidth() / 2f - style.GetHeight() / 2f);
        }
        return matrix;
    }

    /// <summary>
    /// Mirrors within the frame: a horizontal flip maps x to W - x, where W is the frame width, and
    /// the vertical case works the same with the height.
    /// </summary>
    private Matrix CreateFlipMatrix(ShapeStyle2 style)
    {
        float scaleX = style.IsFlippedHorizontally() ? -1 : 1;
        float scaleY = style.IsFlippedVertically() ? -1 : 1;
        float offsetX = style.IsFlippedHorizontally() ? style.GetFrameBounds().Width : 0f;
        float offsetY = style.IsFlippedVertically() ? style.GetFrameBounds().Height : 0f;
        return new Matrix(scaleX, 0f, 0f, scaleY, offsetX, offsetY);
    }

    /// <summary>
    /// Follows the usual dispose pattern. The base class only sets the flag, and subclasses
    /// override Dispose(bool) to release what they hold.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // A second call does nothing because the flag is already set.
        if (!this.disposed)
        {
            this.disposed = true;
        }
    }

    /// <summary>
    /// The finalizer passes true, so the managed branch of Dispose(bool) runs from finalization
    /// too.
    /// </summary>
    ~ShapePainter2()
    {
        this.Dispose(true);
    }
}
