/*
 * Draws a preset shape driven by three adjustment values from hyperlink.values. Each value falls
 * back to its own fixed default (-25532, -670584, 0x124f8) when the list is absent or too short.
 * The adjustments feed six guides and three handle paths in a PresetGeometry whose single segment
 * is a Value1 command followed by five Value2 commands. The geometry is laid out in a frame-sized
 * rectangle, each resulting path is stroked without fill, and the text is drawn over it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ThreeAdjustShapePainter : ShapeBase
{
    internal ThreeAdjustShapePainter(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
        : base(canvas, x, y, shape)
    {
    }

    internal override void DrawShape()
    {
        long adjust1;
        long adjust2;
        long adjust3;
        // Values [10, 20] give adjust1 = 10, adjust2 = 20 and adjust3 = 0x124f8. A null holder or
        // an empty list gives all three defaults.
        if (base.shape.hyperlink != null)
        {
            if (base.shape.hyperlink.values.Count > 0)
            {
                // A list with one or two entries takes the fixed defaults for the values it lacks.
                adjust1 = Convert.ToInt64(base.shape.hyperlink.values[0]);
                adjust2 = base.shape.hyperlink.values.Count > 1 ? Convert.ToInt64(base.shape.hyperlink.values[1]) : -670584L;
                adjust3 = base.shape.hyperlink.values.Count > 2 ? Convert.ToInt64(base.shape.hyperlink.values[2]) : 0x124f8L;
            }
            else
            {
                adjust1 = -25532L;
                adjust2 = -670584L;
                adjust3 = 0x124f8L;
            }
        }
        else
        {
            adjust1 = -25532L;
            adjust2 = -670584L;
            adjust3 = 0x124f8L;
        }
        // The 12 coordinate values match one pair for each command: the leading Value1 and the
        // five Value2 commands.
        PresetGeometry geometry = new PresetGeometry(new GeometryAdjustment[] { new GeometryAdjustment("adj1", adjust1), new GeometryAdjustment("adj2", adjust2), new GeometryAdjustment("adj3", adjust3) }, new GeometryGuide[] { new GeometryGuide("x1", GuideOperator.MultiplyDivide, -27273042329602L, 27273042316901L, 0x186a0L, false), new GeometryGuide("x3", GuideOperator.MultiplyDivide, -27273042329602L, 27273042316903L, 0x186a0L, false), new GeometryGuide("x2", GuideOperator.AddDivide, -27273042329612L, -27273042329613L, 2L, false), new GeometryGuide("y2", GuideOperator.MultiplyDivide, -27273042329603L, 27273042316902L, 0x186a0L, false), new GeometryGuide("y1", GuideOperator.AddDivide, -27273042329609L, -27273042329615L, 2L, false), new GeometryGuide("y3", GuideOperator.AddDivide, -27273042329611L, -27273042329615L, 2L, false) }, null, new GeometryPath[] { new GeometryPath(false, 27273042316901L, -2147483647L, 0x7fffffff, 0x7fffffffffffffffL, 0x7fffffffffffffffL, 0x7fffffffffffffffL, -27273042329612L, -27273042329616L), new GeometryPath(false, 0x7fffffffffffffffL, 0x7fffffffffffffffL, 0x7fffffffffffffffL, 27273042316902L, -2147483647L, 0x7fffffff, -27273042329614L, -27273042329615L), new GeometryPath(false, 27273042316903L, -2147483647L, 0x7fffffff, 0x7fffffffffffffffL, 0x7fffffffffffffffL, 0x7fffffffffffffffL, -27273042329613L, -27273042329617L) }, new GeometryPathSegment[] { new GeometryPathSegment(new DeviceClass[] { DeviceClass.Value1, DeviceClass.Value2, DeviceClass.Value2, DeviceClass.Value2, DeviceClass.Value2, DeviceClass.Value2 }, new long[] { 
                    -27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329615L, -27273042329613L, -27273042329615L, -27273042329613L, -27273042329611L, -27273042329610L, -27273042329611L
                 }, 0L, 0L, PowerState2.Value0, true, true) }, new GeometryPoint(-27273042329608L, -27273042329609L), new GeometryPoint(-27273042329610L, -27273042329611L));
        geometry.SetPathMode(PathMode.Value1);
        float left = 0f;
        float top = 0f;
        // The negated TextBounds() placement applies on any canvas type. Only a vertical or locked
        // shape uses offsetX/offsetY.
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
                    // Outlines go through DrawPathSimple, which is given no offset values.
                    base.canvas.DrawPathSimple(pen, graphicsPathArray[i]);
                }
            }
            // The text is drawn after every outline, and the smoothing mode saved earlier is then
            // restored.
            base.DrawText();
            base.canvas.SetSmoothingMode(smoothingMode);
        }
    }
}
