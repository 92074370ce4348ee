/*
 * Draws a preset shape controlled by two adjustment values from hyperlink.values, each defaulting
 * to 50000 when missing. The values feed four guides and two handle paths of a PresetGeometry
 * whose single segment is one Value1 command and four Value2 commands. The shape is laid out in a
 * rectangle the size of its frame, outlined without fill, and finished with its text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TwoAdjustShapePainter : ShapeBase
{
    internal TwoAdjustShapePainter(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
        : base(canvas, x, y, shape)
    {
    }

    internal override void DrawShape()
    {
        long adjust1;
        long adjust2;
        if (base.shape.hyperlink != null)
        {
            // With one stored value, such as [30000], adjust1 becomes 30000 and adjust2 keeps
            // 50000. A non-numeric entry makes Convert.ToInt64 throw.
            if (base.shape.hyperlink.values.Count > 0)
            {
                adjust1 = Convert.ToInt64(base.shape.hyperlink.values[0]);
                adjust2 = (base.shape.hyperlink.values.Count > 1) ? Convert.ToInt64(base.shape.hyperlink.values[1]) : 50000L;
            }
            else
            {
                adjust1 = 50000L;
                adjust2 = 50000L;
            }
        }
        else
        {
            adjust1 = 50000L;
            adjust2 = 50000L;
        }
        // The ten coordinate values match one pair for each of the five commands.
        PresetGeometry geometry = new PresetGeometry(new GeometryAdjustment[] { new GeometryAdjustment("adj1", adjust1), new GeometryAdjustment("adj2", adjust2) }, new GeometryGuide[] { new GeometryGuide("x1", GuideOperator.MultiplyDivide, -27273042329602L, 27273042316901L, 0x186a0L, false), new GeometryGuide("x2", GuideOperator.AddDivide, -27273042329612L, -27273042329610L, 2L, false), new GeometryGuide("y2", GuideOperator.MultiplyDivide, -27273042329603L, 27273042316902L, 0x186a0L, false), new GeometryGuide("y1", GuideOperator.AddDivide, -27273042329609L, -27273042329614L, 2L, false) }, null, new GeometryPath[] { new GeometryPath(false, 27273042316901L, -2147483647L, 0x7fffffff, 0x7fffffffffffffffL, 0x7fffffffffffffffL, 0x7fffffffffffffffL, -27273042329612L, -27273042329615L), new GeometryPath(false, 0x7fffffffffffffffL, 0x7fffffffffffffffL, 0x7fffffffffffffffL, 27273042316902L, -2147483647L, 0x7fffffff, -27273042329613L, -27273042329614L) }, new GeometryPathSegment[] { new GeometryPathSegment(new DeviceClass[] { DeviceClass.Value1, DeviceClass.Value2, DeviceClass.Value2, DeviceClass.Value2, DeviceClass.Value2 }, new long[] { 
                    -27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329614L, -27273042329610L, -27273042329614L, -27273042329610L, -27273042329611L
                 }, 0L, 0L, PowerState2.Value0, true, true) }, new GeometryPoint(-27273042329608L, -27273042329609L), new GeometryPoint(-27273042329610L, -27273042329611L));
        geometry.SetPathMode(PathMode.Value1);
        float left = 0f;
        float top = 0f;
        // For a shape that is neither vertical nor locked, the corner is the negated TextBounds()
        // position on every canvas type. Otherwise it is offsetX/offsetY.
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
                if (!(base.shape.Outline().IsEmpty()))
                {
                    // Each outline is drawn with DrawPathSimple and no offsets, and nothing is
                    // filled.
                    base.canvas.DrawPathSimple(pen, graphicsPathArray[i]);
                }
            }
            // The text goes over every outline, and the saved smoothing mode is restored
            // afterwards.
            base.DrawText();
            base.canvas.SetSmoothingMode(smoothingMode);
        }
    }
}
