/*
 * Draws a fixed preset shape with no adjustment values and no handle paths. It is built from two
 * guides, two arcs and one segment of a Value1 command and a Value2 command. Its segment uses
 * PowerState2.Value1, and it passes null for both GeometryPoint arguments. The result is laid out
 * in a frame-sized rectangle, stroked without fill, and drawn over with the text.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TwoPathShapePainter : ShapeBase
{
    internal TwoPathShapePainter(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
        : base(canvas, x, y, shape)
    {
    }

    internal override void DrawShape()
    {
        // The four coordinate values match one pair each for the Value1 and Value2 commands.
        PresetGeometry geometry = new PresetGeometry(new GeometryAdjustment[0], new GeometryGuide[] { new GeometryGuide("cd4", GuideOperator.MultiplyDivide, -27273042329601L, 1L, 4L, true), new GeometryGuide("3cd4", GuideOperator.MultiplyDivide, -27273042329601L, 3L, 4L, true) }, new GeometryArc[] { new GeometryArc(-27273042329608L, -27273042329609L, -27273042329612L), new GeometryArc(-27273042329610L, -27273042329611L, -27273042329613L) }, null, new GeometryPathSegment[] { new GeometryPathSegment(new DeviceClass[] { DeviceClass.Value1, DeviceClass.Value2 }, new long[] { -27273042329608L, -27273042329609L, -27273042329610L, -27273042329611L }, 0L, 0L, PowerState2.Value1, true, true) }, null, null);
        geometry.SetPathMode(PathMode.Value1);
        // widthScale and heightScale hold the rectangle's left and top, not scale factors.
        float widthScale = 0f;
        float heightScale = 0f;
        // Only isVertical is checked here, not isLocked, so a locked, non-vertical shape still
        // uses the negated TextBounds() position.
        if (!this.shape.isVertical)
        {
            widthScale = -this.shape.TextBounds().X;
            heightScale = -this.shape.TextBounds().Y;
        }
        else
        {
            widthScale = base.offsetX;
            heightScale = base.offsetY;
        }
        float width = this.shape.Frame().Width;
        float height = this.shape.Frame().Height;
        RectangleF btWarped = new RectangleF(widthScale, heightScale, width, height);
        SmoothingMode smoothingMode = base.canvas.GetSmoothingMode();
        base.canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddRectangle(btWarped);
        GraphicsHelper.CreatePathFillBrush(this.shape.TextBody(), graphicsPath);
        Pen pen = GraphicsHelper.CreateLinePen(this.shape.Outline());
        GraphicsPath[] graphicsPathArray = geometry.CreatePaths(btWarped.X, btWarped.Y, btWarped.Width, btWarped.Height);
        int length = graphicsPathArray.Length;
        if (length != 0)
        {
            for (int i = 0; i < length; i++)
            {
                if (!(this.shape.Outline().IsEmpty()))
                {
                    // Outlines go through DrawPathSimple with no offsets, and the shape is never
                    // filled.
                    base.canvas.DrawPathSimple(pen, graphicsPathArray[i]);
                }
            }
            // The text is drawn over the outlines, and the saved smoothing mode is restored after
            // it.
            base.DrawText();
            base.canvas.SetSmoothingMode(smoothingMode);
        }
    }
}
