/*
 * Draws a rectangle with one corner cut off on a diagonal, plus a triangular fold at that cut. A
 * numeric selector chooses which corner is cut, and the cut size comes from an adjustment value or
 * a default ratio. Both polygons are filled and then stroked. Each of these steps runs only if its
 * style check allows it. The current smoothing mode is saved, AntiAlias is set for the drawing and
 * the base call, and the saved mode is passed back at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CutCornerShape : ShapeBase2
{
    internal CutCornerShape(RenderContext context, float left, float top, ShapeStyle2 style)
        : base(context, left, top, style)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        Pen pen;
        float cornerSize;
        SmoothingMode oldMode;
        PointF[] outline;
        PointF[] fold;
        int corner;
        float left;
        float top;
        float width;
        float height;
        float ratio;
        PointF first;
        PointF second;
        PointF third;
        PointF fourth;
        PointF fifth;
        PointF foldPoint;
        GraphicsPath outlinePath;
        Brush outlineBrush;
        GraphicsPath foldPath;
        Brush foldBrush;
        left = hfi;
        top = hfj;
        width = GaugeMetrics.atne().Width;
        height = GaugeMetrics.atne().Height;
        ratio = 0f;
        // With an adjustment present, the ratio is 1 minus its value over 21600. For example, 5400
        // gives 0.75 and 0 gives 1. Without one, 0.17 is used.
        if (GaugeMetrics.atmn.aftx.Count > 0)
            ratio = 1f - Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f;
        else
            ratio = 0.17f;
        // The pen is built up front but is only used in the stroke step further down.
        pen = GaugeHelper.hfs(GaugeMetrics.atmy());
        // The cut length is taken from the width alone, yet it is applied on both axes. With width
        // 100 and the default 0.17, the cut is 17 units along each edge.
        cornerSize = ratio * width;
        oldMode = GaugeInitializer.__n4ec9599fc203d176a301536c();
        GaugeInitializer.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        outline = new PointF[5];
        fold = new PointF[3];
        corner = GaugeMetrics.atmb;
        // Case 1 cuts the bottom-right corner, 2 the top-right, 3 the top-left and 4 the
        // bottom-left. Any other value matches no case, so both arrays keep their default (0,0)
        // points.
        switch (corner)
        {
            case 1:
                first = new PointF(left, top);
                second = new PointF(left + width, top);
                third = new PointF(left + width, top + height - cornerSize);
                fourth = new PointF(left + width - cornerSize, top + height);
                fifth = new PointF(left, top + height);
                // The fold's third point sits 0.8 of the cut length in from the corner on each
                // axis, which places it inside the shape. With a cut of 17 it is 13.6 units in.
                // The fold's other two points are the ends of the cut edge.
                foldPoint = new PointF(left + width - 0.8f * cornerSize, top + height - 0.8f * cornerSize);
                outline[0] = first;
                outline[1] = second;
                outline[2] = third;
                outline[3] = fourth;
                outline[4] = fifth;
                fold[0] = third;
                fold[1] = fourth;
                fold[2] = foldPoint;
                break;
            case 2:
                first = new PointF(left, top);
                second = new PointF(left + width - cornerSize, top);
                third = new PointF(left + width, top + cornerSize);
                fourth = new PointF(left + width, top + height);
                fifth = new PointF(left, top + height);
                foldPoint = new PointF(left + width - 0.8f * cornerSize, top + 0.8f * cornerSize);
                outline[0] = first;
                outline[1] = second;
                outline[2] = third;
                outline[3] = fourth;
                outline[4] = fifth;
                fold[0] = second;
                fold[1] = third;
                fold[2] = foldPoint;
                break;
            case 3:
                first = new PointF(left + cornerSize, top);
                second = new PointF(left + width, top);
                third = new PointF(left + width, top + height);
                fourth = new PointF(left, top + height);
                fifth = new PointF(left, top + cornerSize);
                foldPoint = new PointF(left + 0.8f * cornerSize, top + 0.8f * cornerSize);
                outline[0] = first;
                outline[1] = second;
                outline[2] = third;
                outline[3] = fourth;
                outline[4] = fifth;
                fold[0] = first;
                fold[1] = fifth;
                fold[2] = foldPoint;
                break;
            case 4:
                first = new PointF(left, top);
                second = new PointF(left + width, top);
                third = new PointF(left + width, top + height);
                fourth = new PointF(left + cornerSize, top + height);
                fifth = new PointF(left, top + height - cornerSize);
                foldPoint = new PointF(left + 0.8f * cornerSize, top + height - 0.8f * cornerSize);
                outline[0] = first;
                outline[1] = second;
                outline[2] = third;
                outline[3] = fourth;
                outline[4] = fifth;
                fold[0] = fourth;
                fold[1] = fifth;
                fold[2] = foldPoint;
                break;
        }
        // Both polygons are filled through paths built from the same point arrays. The fold's
        // brush gets extra arguments, 0.8f and 0f, that the outline's brush does not.
        if (!GaugeMetrics.atnf().xfn())
        {
            outlinePath = new GraphicsPath();
            outlinePath.AddPolygon(outline);
            outlineBrush = GaugeHelper.hfs(GaugeMetrics.atnf(), outlinePath);
            GaugeInitializer.__n6b86b273ff34fce19d6b804e(outlineBrush, outline);
            foldPath = new GraphicsPath();
            foldPath.AddPolygon(fold);
            foldBrush = GaugeHelper.hfs(GaugeMetrics.atnf(), foldPath, 0.8f, 0f);
            GaugeInitializer.__n6b86b273ff34fce19d6b804e(foldBrush, fold);
        }
        // The outline is stroked before the fold, so the fold's edges are drawn over the cut edge.
        if (!GaugeMetrics.atmy().awxq())
        {
            GaugeInitializer.__n4b227777d4dd1fc61c6f884f(pen, outline);
            GaugeInitializer.__n4b227777d4dd1fc61c6f884f(pen, fold);
        }
        // The base drawing runs while anti-aliasing is still set, and the earlier smoothing mode
        // is passed back only after it.
        base.__n6b86b273ff34fce19d6b804e();
        GaugeInitializer.__n5feceb66ffc86f38d952786c(oldMode);
    }
}
