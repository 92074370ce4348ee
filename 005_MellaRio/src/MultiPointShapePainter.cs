/*
 * Draws a preset shape driven by up to two adjustment values read from the shape's
 * hyperlink.values list, with 0xc350 used for any value that is missing. It builds a
 * PresetGeometry from those adjustments plus fixed guides, two handle paths and one segment. It
 * then asks the geometry for GraphicsPaths laid out in a rectangle of the frame's size, strokes
 * each path without filling it, and draws the text. The rectangle's corner comes from TextBounds()
 * when the canvas is a GraphicsRenderTarget and the shape is neither vertical nor locked;
 * otherwise it comes from the painter's offsets.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MultiPointShapePainter : ShapeBase
{
    internal MultiPointShapePainter(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
        : base(canvas, x, y, shape)
    {
    }

    internal override void DrawShape()
    {
        long adjust1;
        long adjust2;
        // An entry that Convert.ToInt64 cannot convert throws here instead of falling back to the
        // default.
        if (base.shape.hyperlink != null)
        {
            if (base.shape.hyperlink.values.Count > 0)
            {
                // A single stored value keeps the default 0xc350 for adjust2.
                adjust1 = Convert.ToInt64(base.shape.hyperlink.values[0]);
                adjust2 = base.shape.hyperlink.values.Count > 1 ? Convert.ToInt64(base.shape.hyperlink.values[1]) : 0xc350L;
            }
            else
            {
                adjust1 = 0xc350L;
                adjust2 = 0xc350L;
            }
        }
        else
        {
            adjust1 = 0xc350L;
            adjust2 = 0xc350L;
        }
        // adj1 and adj2 are the only inputs that change between calls; the guides, handle paths
        // and segment are fixed. The segment's 20 coordinate values match two for its leading
        // Value1 command and six for each of its three Value5 commands.
        PresetGeometry geometry = new PresetGeometry(new GeometryAdjustment[] { new GeometryAdjustment("adj1", adjust1), new GeometryAdjustment("adj2", adjust2) }, new GeometryGuide[] { new GeometryGuide("x2", GuideOperator.MultiplyDivide, -27273042329602L, 27273042316901L, 0x186a0L, false), new GeometryGuide("x1", GuideOperator.AddDivide, -27273042329608L, -27273042329612L, 2L, false), new GeometryGuide("x3", GuideOperator.AddDivide, -27273042329610L, -27273042329612L, 2L, false), new GeometryGuide("x4", GuideOperator.AddDivide, -27273042329612L, -27273042329614L, 2L, false), new GeometryGuide("x5", GuideOperator.AddDivide, -27273042329614L, -27273042329610L, 2L, false), new GeometryGuide("y4", GuideOperator.MultiplyDivide, -27273042329603L, 27273042316902L, 0x186a0L, false), new GeometryGuide("y1", GuideOperator.AddDivide, -27273042329609L, -27273042329617L, 2L, false), new GeometryGuide("y2", GuideOperator.AddDivide, -27273042329609L, -27273042329618L, 2L, false), new GeometryGuide("y3", GuideOperator.AddDivide, -27273042329618L, -27273042329617L, 2L, false), new GeometryGuide("y5", GuideOperator.AddDivide, -27273042329611L, -27273042329617L, 2L, false) }, null, new GeometryPath[] { new GeometryPath(false, 27273042316901L, -2147483647L, 0x7fffffff, 0x7fffffffffffffffL, 0x7fffffffffffffffL, 0x7fffffffffffffffL, -27273042329612L, -27273042329618L), new GeometryPath(false, 0x7fffffffffffffffL, 0x7fffffffffffffffL, 0x7fffffffffffffffL, 27273042316902L, -2147483647L, 0x7fffffff, -27273042329614L, -27273042329617L) }, new GeometryPathSegment[] { 
                    new GeometryPathSegment(new DeviceClass[] { DeviceClass.Value1, DeviceClass.Value5, DeviceClass.Value5, DeviceClass.Value5 }, new long[] { 
                        -27273042329608L, -27273042329609L, -27273042329613L, -27273042329609L, -27273042329612L, -27273042329619L, -27273042329612L, -27273042329618L, -27273042329612L, -27273042329620L, -27273042329615L, -27273042329617L, -27273042329614L, -27273042329617L, -27273042329616L, -27273042329617L, -27273042329610L, -27273042329621L, -27273042329610L, -27273042329611L
                     }, 0L, 0L, PowerState2.Value0, true, true)
                 }, new GeometryPoint(-27273042329608L, -27273042329609L), new GeometryPoint(-27273042329610L, -27273042329611L));
        geometry.SetPathMode(PathMode.Value1);
        float left = base.offsetX;
        float top = base.offsetY;
        // On a GraphicsRenderTarget, a shape that is neither vertical nor locked takes the
        // TextBounds() X and Y as given, not negated. Any other canvas, or a vertical or locked
        // shape, uses offsetX and offsetY.
        if (((base.canvas is GraphicsRenderTarget) && (!base.shape.isVertical)) && (!base.shape.isLocked))
        {
            left = base.shape.TextBounds().X;
            top = base.shape.TextBounds().Y;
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
        // CreatePaths receives the rectangle's corner and size and returns paths already
        // positioned there.
        GraphicsPath[] graphicsPathArray = geometry.CreatePaths(btWarped.X, btWarped.Y, btWarped.Width, btWarped.Height);
        int length = graphicsPathArray.Length;
        if (length != 0)
        {
            for (int i = 0; i < length; i++)
            {
                // Only the outline is drawn, through DrawPathSimple, with no outline offsets
                // passed. These paths get no fill.
                if (!(base.shape.Outline().IsEmpty()))
                {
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
