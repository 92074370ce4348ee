/*
 * Paints a rectangle with curved elliptical caps on interface83_0 with anti-aliasing: a fill pass
 * first, then an outline pass. The TextBody method_1 check and the Outline method_3 check can each
 * skip their pass independently. Cap height is the shorter side times the first hyperlink value
 * over float_2, or 17% of the height by default. A cap height of zero draws a plain rectangle.
 * Otherwise class1065_0.int_3 picks the layout: 2 or 3 fill a bottom band, 1 or 4 fill a top band,
 * and any other value draws nothing. The saved smoothing mode is restored after base.vmethod_4.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class ArrowBorder : ShapeBase
{
    internal ArrowBorder(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
        : base(canvas, x, y, shape)
    {
    }

    internal override void Paint()
    {
        float x = float_4;
        float y = float_5;
        float width = class1065_0.Frame().Width;
        float height = class1065_0.Frame().Height;
        RectangleF rect = new RectangleF(x, y, width, height);
        // The previous mode is kept so the last line can put it back.
        SmoothingMode previousMode = interface83_0.GetSmoothingMode();
        interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
        // This path only supplies bounds for the fill brush; it is never drawn.
        GraphicsPath boundsPath = new GraphicsPath();
        boundsPath.AddRectangle(rect);
        Brush brush = GraphicsHelper.CreatePathFillBrush(class1065_0.TextBody(), boundsPath);
        Pen pen = GraphicsHelper.CreateLinePen(class1065_0.Outline());
        float capHeight = 0f;
        if (class1065_0.hyperlink != null && class1065_0.hyperlink.arrayList_0.Count > 0)
        {
            // If the value over float_2 is 0.25 and the frame is 200 by 100, capHeight is 100 ×
            // 0.25 = 25.
            capHeight = Math.Min(rect.Width, rect.Height) * Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2;
        }
        else
        {
            // For example, a frame 100 high gives a cap height of 17.
            capHeight = rect.Height * 0.17f;
        }
        // Both passes reuse this one array and overwrite all four points in whichever case runs.
        PointF[] points = new PointF[4];
        if (!class1065_0.TextBody().method_1())
        {
            // With no cap there are no arcs to build, so the whole frame is filled as a rectangle.
            if (capHeight == 0f)
            {
                interface83_0.FillRectangleFSpan(brush, rect, -1f);
            }
            else
            {
                switch (class1065_0.int_3)
                {
                    case 2:
                    case 3:
                        {
                            // Both rectangles start as the bottom band of height capHeight.
                            // bodyRect is filled as-is, while capRect is moved to the top band
                            // before the second arc.
                            RectangleF bodyRect = new RectangleF(x, y + height - capHeight, width, capHeight);
                            RectangleF capRect = new RectangleF(x, y + height - capHeight, width, capHeight);
                            // Points 0 and 1 sit on the bottom band's middle line and points 2 and
                            // 3 on the top band's. With y 0, height 100 and cap 20, those lines
                            // are at 90 and 10.
                            points[0] = new PointF(float_4, height - capHeight / 2f + float_5);
                            points[1] = new PointF(rect.Width + float_4, height - capHeight / 2f + float_5);
                            points[2] = new PointF(rect.Width + float_4, capHeight / 2f + float_5);
                            points[3] = new PointF(float_4, capHeight / 2f + float_5);
                            interface83_0.FillRectF(brush, bodyRect);
                            GraphicsPath capPath = new GraphicsPath();
                            // A negative sweep from 0 traces the upper half of the bottom ellipse.
                            // The path then goes up the left side, along the upper half of the top
                            // ellipse, and down the right side.
                            capPath.AddArc(capRect, 0f, -180f);
                            capPath.AddLine(points[0], points[3]);
                            // Moves the cap rectangle to the top band for the second arc.
                            capRect.Y = float_5;
                            capPath.AddArc(capRect, 180f, 180f);
                            capPath.AddLine(points[2], points[1]);
                            capPath.CloseFigure();
                            interface83_0.FillPath(brush, capPath);
                            break;
                        }
                    case 1:
                    case 4:
                        {
                            // This mirrors cases 2 and 3: the filled band and the first arc sit at
                            // the top of the frame.
                            RectangleF bodyRect = new RectangleF(rect.Location, new SizeF(rect.Width, capHeight));
                            RectangleF capRect = new RectangleF(rect.Location, new SizeF(rect.Width, capHeight));
                            points[0] = new PointF(float_4, capHeight / 2f + float_5);
                            points[1] = new PointF(rect.Width + float_4, capHeight / 2f + float_5);
                            // This works out to the bottom band's middle line, H - cap/2. With
                            // height 100 and cap 20 that is 90.
                            points[2] = new PointF(rect.Width + float_4, capHeight + (rect.Height - 2f * capHeight) + capHeight / 2f + float_5);
                            points[3] = new PointF(float_4, capHeight + (rect.Height - 2f * capHeight) + capHeight / 2f + float_5);
                            interface83_0.FillRectF(brush, bodyRect);
                            GraphicsPath capPath = new GraphicsPath();
                            // The positive sweep traces the lower half of the top ellipse. The
                            // later 180 to -180 arc traces the lower half of the bottom ellipse.
                            capPath.AddArc(capRect, 0f, 180f);
                            capPath.AddLine(points[0], points[3]);
                            // This reduces to rect.Height - capHeight + float_5, the top of the
                            // bottom band. With height 100, cap 20 and float_5 0 that is 80.
                            capRect.Y = capHeight + (rect.Height - 2f * capHeight + float_5);
                            capPath.AddArc(capRect, 180f, -180f);
                            capPath.AddLine(points[2], points[1]);
                            capPath.CloseFigure();
                            interface83_0.FillPath(brush, capPath);
                            break;
                        }
                    default:
                        break;
                }
            }
        }
        // The outline pass repeats the fill geometry but strokes the band rectangle, both arcs and
        // both side lines as separate calls instead of one path.
        if (!class1065_0.Outline().method_3())
        {
            if (capHeight == 0f)
            {
                // Coordinates are truncated to integers for this call.
                interface83_0.DrawRectOutlineInts(pen, (int)x, (int)y, (int)width, (int)height);
            }
            else
            {
                switch (class1065_0.int_3)
                {
                    case 2:
                    case 3:
                        {
                            RectangleF bodyRect = new RectangleF(x, y + height - capHeight, width, capHeight);
                            RectangleF capRect = new RectangleF(x, y + height - capHeight, width, capHeight);
                            points[0] = new PointF(float_4, height - capHeight / 2f + float_5);
                            points[1] = new PointF(rect.Width + float_4, height - capHeight / 2f + float_5);
                            points[2] = new PointF(rect.Width + float_4, capHeight / 2f + float_5);
                            points[3] = new PointF(float_4, capHeight / 2f + float_5);
                            interface83_0.DrawRectangleOutlineF(pen, bodyRect);
                            interface83_0.DrawArcRectF(pen, capRect, 0f, -180f);
                            interface83_0.DrawLineF(pen, points[0], points[3], -1, -1);
                            capRect.Y = float_5;
                            interface83_0.DrawArcRectF(pen, capRect, 180f, 180f);
                            interface83_0.DrawLineF(pen, points[2], points[1], -1, -1);
                            break;
                        }
                    case 1:
                    case 4:
                        {
                            RectangleF bodyRect = new RectangleF(rect.Location, new SizeF(rect.Width, capHeight));
                            RectangleF capRect = new RectangleF(rect.Location, new SizeF(rect.Width, capHeight));
                            points[0] = new PointF(float_4, capHeight / 2f + float_5);
                            points[1] = new PointF(rect.Width + float_4, capHeight / 2f + float_5);
                            points[2] = new PointF(rect.Width + float_4, capHeight + (rect.Height - 2f * capHeight) + capHeight / 2f + float_5);
                            points[3] = new PointF(float_4, capHeight + (rect.Height - 2f * capHeight) + capHeight / 2f + float_5);
                            interface83_0.DrawRectangleOutlineF(pen, bodyRect);
                            interface83_0.DrawArcRectF(pen, capRect, 0f, 180f);
                            interface83_0.DrawLineF(pen, points[0], points[3], -1, -1);
                            capRect.Y = capHeight + (rect.Height - 2f * capHeight + float_5);
                            interface83_0.DrawArcRectF(pen, capRect, 180f, -180f);
                            interface83_0.DrawLineF(pen, points[2], points[1], -1, -1);
                            break;
                        }
                    default:
                        break;
                }
            }
        }
        // Base drawing runs while anti-aliasing is still on, and only afterwards is the earlier
        // mode restored.
        base.vmethod_4();
        interface83_0.SetSmoothingMode(previousMode);
    }
}
