/*
 * Builds the outline of an arrow pointing up or down, with an adjustable stem width and head
 * length. Positions come from hdp and hdq, and only the size of the given bounds is used. Two
 * degenerate settings return an open path or a triangle instead of the seven-point outline.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeElement3 : ShapeBase
{
    internal ShapeElement3(RenderContext context, float x, float y, ShapeStyle2 style)
        : base(context, x, y, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float stemWidth = 1f;
        float bodyLength = 1f;
        PointF[] points = new PointF[7];
        GraphicsPath graphicsPath = new GraphicsPath();
        // mld[0] gives the stem width as a fraction of the width, in hundred-thousandths. mld[1],
        // which defaults to 50000, sets the head length. Dividing by aspect makes the head length
        // width × mld[1] / 100000 when the shape is taller than it is wide.
        if (ShapeModel.arlg != null && ShapeModel.arlg.mld.Count > 0)
        {
            stemWidth = bounds.Width * Convert.ToSingle(ShapeModel.arlg.mld[0]) / 100000f;
            float aspect = (bounds.Height > bounds.Width) ? (bounds.Height / bounds.Width) : 1f;
            // For width 40, height 80 and both values 50000, the stem is 20 and aspect is 2.
            // bodyLength is then 80 × (1 − 0.25) = 60, which leaves a 20-unit head.
            bodyLength = bounds.Height * (1f - (ShapeModel.arlg.mld.Count > 1 ? Convert.ToSingle(ShapeModel.arlg.mld[1]) : 50000f) / (100000f * aspect));
        }
        else
        {
            stemWidth = bounds.Width * 0.5f;
            float aspect = (bounds.Height > bounds.Width) ? (bounds.Height / bounds.Width) : 1f;
            bodyLength = bounds.Height * (1f - 50000f / (100000f * aspect));
        }
        // A zero stem with no head gives three open lines. Zero width with positive height also
        // lands here, because aspect becomes infinite and bodyLength equals the height.
        if (stemWidth <= 0f && bodyLength == bounds.Height)
        {
            points[0] = new PointF(hdp, hdq);
            points[1] = new PointF(hdp + bounds.Width / 2f, hdq);
            points[2] = new PointF(hdp + bounds.Width, hdq);
            points[3] = new PointF(hdp + bounds.Width / 2f, bounds.Height + hdq);
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
            graphicsPath.AddLine(points[1], points[3]);
            return graphicsPath;
        }
        // A zero stem with the head taking the full height reduces to a triangle with its apex at
        // the top middle, whatever the value of arkt.
        if (stemWidth <= 0f && bodyLength <= 0f)
        {
            points[0] = new PointF(hdp + bounds.Width / 2f, hdq);
            points[1] = new PointF(hdp + bounds.Width, bounds.Height + hdq);
            points[2] = new PointF(hdp, bounds.Height + hdq);
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
            graphicsPath.AddLine(points[2], points[0]);
            return graphicsPath;
        }
        // Values 1 and 4 put the head at the top; 2 and 3 put the stem at the top and the point at
        // the bottom. Any other value leaves all seven points at the origin.
        switch (ShapeModel.arkt)
        {
            case 1:
            case 4:
                points[0] = new PointF(hdp, bounds.Height - bodyLength + hdq);
                points[1] = new PointF(hdp + bounds.Width / 2f, hdq);
                points[2] = new PointF(hdp + bounds.Width, bounds.Height - bodyLength + hdq);
                points[3] = new PointF(hdp + (bounds.Width - stemWidth) / 2f + stemWidth, bounds.Height - bodyLength + hdq);
                points[4] = new PointF(hdp + (bounds.Width - stemWidth) / 2f + stemWidth, bounds.Height + hdq);
                points[5] = new PointF(hdp + (bounds.Width - stemWidth) / 2f, bounds.Height + hdq);
                points[6] = new PointF(hdp + (bounds.Width - stemWidth) / 2f, bounds.Height - bodyLength + hdq);
                break;
            case 2:
            case 3:
                points[0] = new PointF(hdp + (bounds.Width - stemWidth) / 2f, hdq);
                points[1] = new PointF(hdp + (bounds.Width - stemWidth) / 2f + stemWidth, hdq);
                points[2] = new PointF(hdp + (bounds.Width - stemWidth) / 2f + stemWidth, bodyLength + hdq);
                points[3] = new PointF(hdp + bounds.Width, bodyLength + hdq);
                points[4] = new PointF(hdp + bounds.Width / 2f, bounds.Height + hdq);
                points[5] = new PointF(hdp, bodyLength + hdq);
                points[6] = new PointF(hdp + (bounds.Width - stemWidth) / 2f, bodyLength + hdq);
                break;
        }
        graphicsPath.AddLine(points[0], points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddLine(points[2], points[3]);
        graphicsPath.AddLine(points[3], points[4]);
        graphicsPath.AddLine(points[4], points[5]);
        graphicsPath.AddLine(points[5], points[6]);
        graphicsPath.AddLine(points[6], points[0]);
        graphicsPath.CloseFigure();
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
