/*
 * Draws a cylinder ("can") shape and then its text. Paint works out the cap height from the first
 * geometry command, or uses a quarter of the height if there is none. It fills an elliptical cap
 * and a body outlined by two half-ellipse arcs and two side lines, then strokes the same outline.
 * Orientation 1 or 4 puts the cap at the top and 2 or 3 puts it at the bottom. Paint finishes by
 * calling AdjustBounds, which reads the same capHeight field to place the text below the cap, so
 * capHeight must be set before AdjustBounds runs.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CanShape : ShapeBase2
{
    /// <summary>
    /// Written by Paint on every call and read by AdjustBounds; it stays 0 until Paint has run
    /// once.
    /// </summary>
    private float capHeight;

    internal CanShape(RenderContext context, float x, float y, ShapeProperties properties) :
            base(context, x, y, properties)
    {
    }

    internal override void Paint()
    {
        // Position comes from Left/Top, but the size comes from the guide bounds.
        float left = Left;
        float top = Top;
        float width = GuideValues.GetBounds().Width;
        float height = GuideValues.GetBounds().Height;
        RectangleF bounds = new RectangleF(left, top, width, height);
        // The current smoothing mode is saved here and restored as the last step of Paint, so
        // anti-aliasing does not carry over to later drawing.
        SmoothingMode oldMode = Canvas.GetSmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath boundsPath = new GraphicsPath();
        boundsPath.AddRectangle(bounds);
        Brush bodyBrush = BrushFactory.CreateBrush(GuideValues.GetFill(), boundsPath);
        Pen pen = BrushFactory.CreatePen(GuideValues.GetLine());

        // The command value is on a 21600 scale. For example, a height of 200 with a value of 5400
        // gives 200 * 5400 / 21600 = 50; with no command the default is 200 * 0.25 = 50.
        if (GuideValues.Geometry.Commands.Count <= 0)
        {
            capHeight = bounds.Height * 0.25f;
        }
        else
        {
            capHeight = bounds.Height * ((PathCommand)GuideValues.Geometry.Commands[0]).GetValue() / 21600f;
        }

        PointF[] points = new PointF[4];

        // Filling happens before outlining so the strokes land on top of the filled areas.
        if (!GuideValues.GetFill().IsEmpty())
        {
            // A zero cap height, for example from a command value of 0, draws a plain rectangle
            // with no ellipses.
            if (capHeight == 0f)
            {
                Canvas.FillRectangle(bodyBrush, bounds);
            }
            else
            {
                // Only orientations 1 to 4 are handled; any other value with a non-zero cap height
                // draws no fill.
                int orientation = GuideValues.Orientation;
                if (orientation == 1 || orientation == 4)
                {
                    RectangleF capRect = new RectangleF(bounds.Location, new SizeF(bounds.Width, capHeight));
                    RectangleF arcRect = new RectangleF(bounds.Location, new SizeF(bounds.Width, capHeight));
                    // The side lines run between the centres of the top and bottom ellipses. With
                    // Top = 0, height 200 and cap 50, they go from y = 25 to y = 50 + (200 - 100)
                    // + 25 = 175.
                    points[0] = new PointF(Left, capHeight / 2f + Top);
                    points[1] = new PointF(bounds.Width + Left, capHeight / 2f + Top);
                    points[2] = new PointF(bounds.Width + Left, capHeight + (bounds.Height - 2f * capHeight) + capHeight / 2f + Top);
                    points[3] = new PointF(Left, capHeight + (bounds.Height - 2f * capHeight) + capHeight / 2f + Top);
                    Brush capBrush;
                    // The cap gets its own factory brush for gradient or non-white fills; a plain
                    // white fill reuses the body brush.
                    if (GuideValues.GetFill().IsGradient())
                    {
                        capBrush = BrushFactory.CreateBrush(GuideValues.GetFill(), boundsPath, 0.8f, 0f);
                    }
                    else if (GuideValues.GetFill().GetColor().ToArgb() != Color.White.ToArgb())
                    {
                        capBrush = BrushFactory.CreateBrush(GuideValues.GetFill(), capRect, 0.8f, 80f);
                    }
                    else
                    {
                        capBrush = bodyBrush;
                    }
                    // The whole cap ellipse is filled first. The body path starts at the cap's
                    // lower edge, so the body never covers the cap.
                    Canvas.FillEllipse(capBrush, capRect);
                    GraphicsPath bodyPath = new GraphicsPath();
                    // GDI+ angles run clockwise with y pointing down, so 0 to 180 traces the cap's
                    // lower half from right to left. The bottom arc, starting at 180 with a -180
                    // sweep, traces the lower half of the bottom ellipse from left to right.
                    bodyPath.AddArc(arcRect, 0f, 180f);
                    bodyPath.AddLine(points[0], points[3]);
                    // The rectangle moves to the bottom ellipse: Y = cap + (height - 2 * cap) +
                    // Top, which is 150 for the example above, centred at 175.
                    arcRect.Y = capHeight + (bounds.Height - 2f * capHeight + Top);
                    bodyPath.AddArc(arcRect, 180f, -180f);
                    bodyPath.AddLine(points[2], points[1]);
                    bodyPath.CloseFigure();
                    Canvas.FillPath(bodyBrush, bodyPath);
                }
                else if (orientation == 2 || orientation == 3)
                {
                    // With the cap at the bottom, its rectangle sits cap-height above the bottom
                    // edge, for example at y = 150 for height 200 and cap 50.
                    RectangleF capRect = new RectangleF(left, top + height - capHeight, width, capHeight);
                    RectangleF arcRect = new RectangleF(left, top + height - capHeight, width, capHeight);
                    points[0] = new PointF(Left, height - capHeight / 2f + Top);
                    points[1] = new PointF(bounds.Width + Left, height - capHeight / 2f + Top);
                    points[2] = new PointF(bounds.Width + Left, capHeight / 2f + Top);
                    points[3] = new PointF(Left, capHeight / 2f + Top);
                    Brush capBrush;
                    if (GuideValues.GetFill().IsGradient())
                    {
                        capBrush = BrushFactory.CreateBrush(GuideValues.GetFill(), boundsPath, 0.8f, 0f);
                    }
                    else if (GuideValues.GetFill().GetColor().ToArgb() != Color.White.ToArgb())
                    {
                        capBrush = BrushFactory.CreateBrush(GuideValues.GetFill(), capRect, 0.8f, 80f);
                    }
                    else
                    {
                        capBrush = bodyBrush;
                    }
                    Canvas.FillEllipse(capBrush, capRect);
                    GraphicsPath bodyPath = new GraphicsPath();
                    // A -180 sweep from 0 traces the upper half of the bottom cap. The later arc
                    // at Top traces the upper half of the top ellipse, so the body lies above the
                    // cap's visible face.
                    bodyPath.AddArc(arcRect, 0f, -180f);
                    bodyPath.AddLine(points[0], points[3]);
                    arcRect.Y = Top;
                    bodyPath.AddArc(arcRect, 180f, 180f);
                    bodyPath.AddLine(points[2], points[1]);
                    bodyPath.CloseFigure();
                    Canvas.FillPath(bodyBrush, bodyPath);
                }
            }
        }

        // Outlining repeats the same geometry with the pen and skips the fill brushes.
        if (!GuideValues.GetLine().IsNone())
        {
            if (capHeight == 0f)
            {
                // The integer casts truncate the fractional part of the bounds for this rectangle
                // outline.
                Canvas.DrawRectangle(pen, (int)left, (int)top, (int)width, (int)height);
            }
            else
            {
                int orientation = GuideValues.Orientation;
                if (orientation == 1 || orientation == 4)
                {
                    RectangleF capRect = new RectangleF(bounds.Location, new SizeF(bounds.Width, capHeight));
                    RectangleF arcRect = new RectangleF(bounds.Location, new SizeF(bounds.Width, capHeight));
                    points[0] = new PointF(Left, capHeight / 2f + Top);
                    points[1] = new PointF(bounds.Width + Left, capHeight / 2f + Top);
                    points[2] = new PointF(bounds.Width + Left, capHeight + (bounds.Height - 2f * capHeight) + capHeight / 2f + Top);
                    points[3] = new PointF(Left, capHeight + (bounds.Height - 2f * capHeight) + capHeight / 2f + Top);
                    // The full cap ellipse is stroked, then the same arc as its front half is
                    // stroked again as part of the body outline.
                    Canvas.DrawEllipse(pen, capRect);
                    Canvas.DrawArc(pen, arcRect, 0f, 180f);
                    Canvas.DrawLine(pen, points[0], points[3]);
                    arcRect.Y = capHeight + (bounds.Height - 2f * capHeight + Top);
                    Canvas.DrawArc(pen, arcRect, 180f, -180f);
                    Canvas.DrawLine(pen, points[2], points[1]);
                }
                else if (orientation == 2 || orientation == 3)
                {
                    RectangleF capRect = new RectangleF(left, top + height - capHeight, width, capHeight);
                    RectangleF arcRect = new RectangleF(left, top + height - capHeight, width, capHeight);
                    points[0] = new PointF(Left, height - capHeight / 2f + Top);
                    points[1] = new PointF(bounds.Width + Left, height - capHeight / 2f + Top);
                    points[2] = new PointF(bounds.Width + Left, capHeight / 2f + Top);
                    points[3] = new PointF(Left, capHeight / 2f + Top);
                    Canvas.DrawEllipse(pen, capRect);
                    Canvas.DrawArc(pen, arcRect, 0f, -180f);
                    Canvas.DrawLine(pen, points[0], points[3]);
                    arcRect.Y = Top;
                    Canvas.DrawArc(pen, arcRect, 180f, 180f);
                    Canvas.DrawLine(pen, points[2], points[1]);
                }
            }
        }

        // Text is laid out while anti-aliasing is still on; the smoothing mode is restored
        // afterwards.
        AdjustBounds();
        Canvas.SetSmoothingMode(oldMode);
    }

    internal override void AdjustBounds()
    {
        // The transform is reset so the text is placed in untransformed coordinates.
        Canvas.ResetTransform();
        RectangleF textBounds = GuideValues.GetBounds();
        if (!GuideValues.GetLine().IsNone())
        {
            // The text area shrinks by half the line width on each side to stay inside the stroke.
            // For example, a width of 4 moves each edge inward by 2.
            textBounds.Inflate(-(GuideValues.GetLine().GetWidth() / 2f), -(GuideValues.GetLine().GetWidth() / 2f));
        }
        float offset = BrushFactory.GetTextOffset(GuideValues.GetFont());
        // Triangle and Oval arrow kinds shift the text right by the font offset; None and Stealth
        // narrow it by the same amount instead.
        if (GuideValues.GetArrowKind() == ArrowKind.Triangle || GuideValues.GetArrowKind() == ArrowKind.Oval)
        {
            textBounds.X += offset;
        }
        else if (GuideValues.GetArrowKind() == ArrowKind.None || GuideValues.GetArrowKind() == ArrowKind.Stealth)
        {
            textBounds.Width -= offset;
        }
        textBounds.X += GuideValues.GetMargins().GetLeft();
        // capHeight is added to the top margin whatever the orientation, so the text starts below
        // a top cap's height.
        textBounds.Y += GuideValues.GetMargins().GetTop() + capHeight;
        textBounds.Width -= GuideValues.GetMargins().GetRight();
        textBounds.Height -= GuideValues.GetMargins().GetBottom();
        // If the area is shorter than one font line, it is grown to the font height around the
        // same centre. For example, a height of 10 with a font height of 16 moves Y up by 3 and
        // sets the height to 16.
        if (textBounds.Height < GuideValues.GetFont().Height)
        {
            float shift = (GuideValues.GetFont().Height - textBounds.Height) / 2f;
            textBounds = new RectangleF(textBounds.X, textBounds.Y - shift, textBounds.Width, GuideValues.GetFont().Height);
        }
        BrushFactory.DrawText(Canvas, GuideValues, textBounds, GuideValues.GetText(), GuideValues.GetTextAlignment(), GuideValues.GetFont(), GuideValues.GetTextColor(), GuideValues.GetArrowKind(), GuideValues.GetWrapMode());
    }
}
