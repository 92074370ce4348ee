/*
 * Draws a preset shape with one adjustment value, read from the first entry of hyperlink.values or
 * defaulting to 0xc350. Five guides are derived from it. The rectangle always starts at the
 * painter's offsetX/offsetY, whatever the shape's orientation, lock state or canvas type, and it
 * takes the frame's width and height. Each path from CreatePaths is stroked with the outline
 * offset applied and without fill, and the text is drawn last.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SingleAdjustStrokePainter : ShapeBase
{
    internal SingleAdjustStrokePainter(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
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
                // A value that Convert.ToInt64 cannot convert throws instead of using the default.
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
        // The 14 coordinate values match two for the Value1 command and six for each of the two
        // Value5 commands.
        PresetGeometry geometry = new PresetGeometry(new GeometryAdjustment[] { new GeometryAdjustment("adj1", adjust1) }, new GeometryGuide[] { new GeometryGuide("x2", GuideOperator.MultiplyDivide, -27273042329602L, 27273042316901L, 0x186a0L, false), new GeometryGuide("x1", GuideOperator.AddDivide, -27273042329608L, -27273042329612L, 2L, false), new GeometryGuide("x3", GuideOperator.AddDivide, -27273042329610L, -27273042329612L, 2L, false), new GeometryGuide("y3", GuideOperator.MultiplyDivide, -27273042329603L, 3L, 4L, false), new GeometryGuide("hd4", GuideOperator.MultiplyDivide, -27273042329603L, 1L, 4L, true) }, null, new GeometryPath[] { new GeometryPath(false, 27273042316901L, -2147483647L, 0x7fffffff, 0x7fffffffffffffffL, 0x7fffffffffffffffL, 0x7fffffffffffffffL, -27273042329612L, -27273042329607L) }, new GeometryPathSegment[] { new GeometryPathSegment(new DeviceClass[] { DeviceClass.Value1, DeviceClass.Value5, DeviceClass.Value5 }, new long[] { 
                    -27273042329608L, -27273042329609L, -27273042329613L, -27273042329609L, -27273042329612L, -27273042329616L, -27273042329612L, -27273042329607L, -27273042329612L, -27273042329615L, -27273042329614L, -27273042329611L, -27273042329610L, -27273042329611L
                 }, 0L, 0L, PowerState2.Value0, true, true) }, new GeometryPoint(-27273042329608L, -27273042329609L), new GeometryPoint(-27273042329610L, -27273042329611L));
        geometry.SetPathMode(PathMode.Value1);
        // Nothing here reads TextBounds(), so the text area's position has no effect on where this
        // outline goes.
        float left = base.offsetX;
        float top = base.offsetY;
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
                    // The outline's offsets are truncated to int before they are passed along with
                    // each path.
                    base.canvas.DrawPathOffset(pen, graphicsPathArray[i], (int)base.shape.Outline().OffsetX(), (int)base.shape.Outline().OffsetY());
                }
            }
            base.DrawText();
            base.canvas.SetSmoothingMode(smoothingMode);
        }
    }
}
