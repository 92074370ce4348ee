/*
 * Draws a fixed preset outline that takes no adjustment values. The geometry has one segment, made
 * of a Value1 command followed by two Value2 commands. It is built in a rectangle the size of the
 * shape's frame and stroked without fill, and the text is drawn over it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PlainShapePainter : ShapeBase
{
    internal PlainShapePainter(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
        : base(canvas, x, y, shape)
    {
    }

    internal override void DrawShape()
    {
        // The six coordinate values match one pair for each of the segment's three commands.
        PresetGeometry geometry = new PresetGeometry(new GeometryAdjustment[0], new GeometryGuide[0], null, null, new GeometryPathSegment[] { new GeometryPathSegment(new DeviceClass[] { DeviceClass.Value1, DeviceClass.Value2, DeviceClass.Value2 }, new long[] { -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L }, 0L, 0L, PowerState2.Value0, true, true) }, new GeometryPoint(-27273042329608L, -27273042329609L), new GeometryPoint(-27273042329610L, -27273042329611L));
        geometry.SetPathMode(PathMode.Value1);
        float left = 0f;
        float top = 0f;
        // A shape that is neither vertical nor locked puts the rectangle at the negated
        // TextBounds() position, so bounds at (12, 8) give a corner at (-12, -8). Otherwise
        // offsetX and offsetY are used.
        if ((!base.shape.isVertical) && (!base.shape.isLocked))
        {
            left = -shape.TextBounds().X;
            top = -shape.TextBounds().Y;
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
                // Outlines go through DrawPathSimple, which is given no outline offsets.
                if (!(base.shape.Outline().IsEmpty()))
                {
                    base.canvas.DrawPathSimple(pen, graphicsPathArray[i]);
                }
            }
            base.DrawText();
            base.canvas.SetSmoothingMode(smoothingMode);
        }
    }
}
