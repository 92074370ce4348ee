/*
 * Builds the outline of a horizontal arrow with a head at each end, from up to two guides read
 * from PresetCatalog. h is the x where the right head starts, and the left head mirrors it at
 * width - h. a is the shaft thickness, centred vertically. Fixed fractions take their place when
 * guides are missing, and degenerate values give open lines or a triangle instead of the ten-point
 * outline.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShape : ShapeBase
{
    internal ArrowShape(ShapeContext context, float width, float height, DiagramNode node)
        : base(context, width, height, node)
    {
    }

    internal override GraphicsPath GetOperatorPath(RectangleF rectF)
    {
        // Only the size of rectF is used; every point is positioned by OffsetX and OffsetY.
        float width = rectF.Width;
        float height = rectF.Height;
        float a = 1F;
        float h = 1F;

        PointF[] points = new PointF[10];
        GraphicsPath graphicsPath = new GraphicsPath();
        // With one guide, formula id 327 makes it set h while a keeps its default; any other id
        // makes it set a. Guide values are divided by 21600, so 21600 means the whole side.
        int num = PresetCatalog.Guides.Values.Count;

        if (num == 1)
        {
            if (((ShapeGuide)PresetCatalog.Guides.Values[0]).GetFormulaId() == 327)
            {
                h = width - System.Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Values[0]).GetValue()) / 21600F * width;
                a = height - 2F * (height * 0.2336574F);
            }
            else
            {
                h = width * 0.74703705F;
                a = height - 2F * (System.Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Values[0]).GetValue()) / 21600F * height);
            }
        }
        else if (num == 2)
        {
            // Example: width 100 with guide 5400 gives h = 100 - 0.25 * 100 = 75; height 50 with
            // second guide 5400 gives a = 50 - 2 * 12.5 = 25, a shaft from y 12.5 to 37.5.
            h = width - System.Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Values[0]).GetValue()) / 21600F * width;
            a = height - 2F * (System.Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Values[1]).GetValue()) / 21600F * height);
        }
        else
        {
            a = height - 2F * (height * 0.2336574F);
            h = width * 0.74703705F;
        }

        // No shaft and no right head: three open lines are returned unclosed, from left middle to
        // right middle and up and down the right edge.
        if (a <= 0F && h == width)
        {
            points[0] = new PointF(OffsetX, height / 2 + OffsetY);
            points[1] = new PointF(width + OffsetX, OffsetY);
            points[2] = new PointF(width + OffsetX, height / 2 + OffsetY);
            points[3] = new PointF(width + OffsetX, height + OffsetY);
            graphicsPath.AddLine(points[0], points[2]);
            graphicsPath.AddLine(points[1], points[2]);
            graphicsPath.AddLine(points[2], points[3]);
            return graphicsPath;
        }

        // No shaft and h at or below zero: a closed triangle pointing right is returned instead.
        if (a <= 0F && h <= 0F)
        {
            points[0] = new PointF(OffsetX, OffsetY);
            points[1] = new PointF(width + OffsetX, height / 2 + OffsetY);
            points[2] = new PointF(OffsetX, height + OffsetY);
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
            graphicsPath.AddLine(points[2], points[0]);
            return graphicsPath;
        }

        switch (PresetCatalog.GuideIndex)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                // Clockwise from the left tip: left head top, shaft top left and right, right head
                // top, right tip, then the lower half mirrored back to the left head bottom.
                points[0] = new PointF(OffsetX, height / 2 + OffsetY);
                points[1] = new PointF(width - h + OffsetX, OffsetY);
                points[2] = new PointF(width - h + OffsetX, (height - a) / 2 + OffsetY);
                points[3] = new PointF(h + OffsetX, (height - a) / 2 + OffsetY);
                points[4] = new PointF(h + OffsetX, OffsetY);
                points[5] = new PointF(width + OffsetX, height / 2 + OffsetY);
                points[6] = new PointF(h + OffsetX, height + OffsetY);
                points[7] = new PointF(h + OffsetX, (height - a) / 2 + a + OffsetY);
                points[8] = new PointF(width - h + OffsetX, (height - a) / 2 + a + OffsetY);
                points[9] = new PointF(width - h + OffsetX, height + OffsetY);
                break;
        }

        // Each point joins the next and the last returns to the first, giving one closed outline.
        graphicsPath.AddLine(points[0], points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddLine(points[2], points[3]);
        graphicsPath.AddLine(points[3], points[4]);
        graphicsPath.AddLine(points[4], points[5]);
        graphicsPath.AddLine(points[5], points[6]);
        graphicsPath.AddLine(points[6], points[7]);
        graphicsPath.AddLine(points[7], points[8]);
        graphicsPath.AddLine(points[8], points[9]);
        graphicsPath.AddLine(points[9], points[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
