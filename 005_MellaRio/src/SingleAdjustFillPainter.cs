/*
 * Draws a preset shape with a single adjustment value, taken from the first entry of
 * hyperlink.values, or 0xc350 when the list holder is null or the list is empty. The geometry's
 * one guide is derived from that value. The result is laid out in a frame-sized rectangle, stroked
 * with the outline's offsets and then covered by the text. Both the sign of the adjustment and the
 * canvas type affect where the rectangle is placed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SingleAdjustFillPainter : ShapeBase
{
    internal SingleAdjustFillPainter(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
        : base(canvas, x, y, shape)
    {
    }

    internal override void DrawShape()
    {
        long adjust1;
        if (base.shape.hyperlink != null)
        {
            if (base.shape.hyperlink.values.Count > 0)
            {
                // A non-numeric entry makes Convert.ToInt64 throw instead of using the default.
                adjust1 = Convert.ToInt64(base.shape.hyperlink.values[0]);
            }
            else
            {
                adjust1 = 0xc350L;
            }
        }
        else
        {
            adjust1 = 0xc350L;
        }
        // The eight coordinate values match one pair each for the Value1 command and the three
        // Value2 commands.
        PresetGeometry geometry = new PresetGeometry(new GeometryAdjustment[] { new GeometryAdjustment("adj1", adjust1) }, new GeometryGuide[] { new GeometryGuide("x1", GuideOperator.MultiplyDivide, -27273042329602L, 27273042316901L, 0x186a0L, false) }, null, new GeometryPath[] { new GeometryPath(false, 27273042316901L, -2147483647L, 0x7fffffff, 0x7fffffffffffffffL, 0x7fffffffffffffffL, 0x7fffffffffffffffL, -27273042329612L, -27273042329607L) }, new GeometryPathSegment[] { new GeometryPathSegment(new DeviceClass[] { DeviceClass.Value1, DeviceClass.Value2, DeviceClass.Value2, DeviceClass.Value2 }, new long[] { -27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329611L, -27273042329610L, -27273042329611L }, 0L, 0L, PowerState2.Value0, true, true) }, new GeometryPoint(-27273042329608L, -27273042329609L), new GeometryPoint(-27273042329610L, -27273042329611L));
        geometry.SetPathMode(PathMode.Value1);
        float left = 0f;
        float top = 0f;
        // The checks run in this order. A negative adjustment, such as -5, uses offsetX/offsetY
        // even for an unlocked, non-vertical shape. Otherwise an unlocked, non-vertical shape
        // takes TextBounds() as given on a GraphicsRenderTarget and negated on any other canvas.
        // Vertical or locked shapes use the offsets.
        if (adjust1 < 0L)
        {
            left = base.offsetX;
            top = base.offsetY;
        }
        else if ((!base.shape.isVertical) && (!base.shape.isLocked))
        {
            if (base.canvas is GraphicsRenderTarget)
            {
                left = base.shape.TextBounds().X;
                top = base.shape.TextBounds().Y;
            }
            else
            {
                left = -base.shape.TextBounds().X;
                top = -base.shape.TextBounds().Y;
            }
        }
        else
        {
            left = base.offsetX;
            top = base.offsetY;
        }
        float width = base.shape.Frame().Width;
        float height = base.shape.Frame().Height;
        RectangleF btWarped = new RectangleF(left, top, width, height);
        SmoothingMode smoothingMode = base.canvas.GetSmoothingMode();
        base.canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddRectangle(btWarped);
        GraphicsHelper.CreatePathFillBrush(base.shape.TextBody(), graphicsPath);
        Pen pen = GraphicsHelper.CreateLinePen(base.shape.Outline());
        GraphicsPath[] graphicsPathArray = geometry.CreatePaths(btWarped.X, btWarped.Y, btWarped.Width, btWarped.Height);
        int length = graphicsPathArray.Length;
        if (length != 0)
        {
            for (int i = 0; i < length; i++)
            {
                if (!(base.shape.Outline().IsEmpty()))
                {
                    // DrawPathOffset receives the outline's OffsetX() and OffsetY(), truncated to
                    // int.
                    base.canvas.DrawPathOffset(pen, graphicsPathArray[i], (int)base.shape.Outline().OffsetX(), (int)base.shape.Outline().OffsetY());
                }
            }
            base.DrawText();
            base.canvas.SetSmoothingMode(smoothingMode);
        }
    }
}
