/*
 * Builds a six-sided outline with pointed left and right ends inside a bounding rectangle, then
 * places the shape's text inside it. The path method computes the point depth and stores it in a
 * field, and DrawContent reads that field to narrow the text area. The path must therefore be
 * built before the text is drawn, or the text uses a depth of zero.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChevronShape : ShapeBase
{
    /// <summary>
    /// Horizontal depth of the left and right points; it is set only by the path method and reused
    /// by DrawContent.
    /// </summary>
    private float inset;

    internal ChevronShape(RenderContext context, float x, float y, ShapeStyle2 style)
        : base(context, x, y, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        // The default depth is 24% of the shorter side, so bounds of 100 by 50 give 12.
        inset = Math.Min(bounds.Width, bounds.Height) * 0.24f;

        if (ShapeModel.arlg != null && ShapeModel.arlg.mld.Count > 0)
        {
            // A first model value overrides the default in 1/100000 units of the shorter side:
            // 10000 on a shorter side of 50 gives 5.
            inset = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(ShapeModel.arlg.mld[0]) / 100000f;
        }

        if (inset <= 0f)
        {
            graphicsPath.AddRectangle(bounds);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }

        // The points run clockwise from the left end of the flat top edge, each offset by hdp and
        // hdq.
        PointF[] points = new PointF[6]
        {
            new PointF(inset + hdp, hdq),
            new PointF(bounds.Width - inset + hdp, hdq),
            new PointF(bounds.Width + hdp, bounds.Height / 2f + hdq),
            new PointF(bounds.Width - inset + hdp, bounds.Height + hdq),
            new PointF(inset + hdp, bounds.Height + hdq),
            new PointF(hdp, bounds.Height / 2f + hdq)
        };

        graphicsPath.AddLine(points[0], points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddLine(points[2], points[3]);
        graphicsPath.AddLine(points[3], points[4]);
        graphicsPath.AddLine(points[4], points[5]);
        graphicsPath.AddLine(points[5], points[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }

    internal override void DrawContent()
    {
        RectangleF rectangleF = ShapeModel.armb();

        if (!ShapeModel.armd().akwo())
        {
            rectangleF.Inflate(-ShapeModel.armd().akwu() / 2f, -ShapeModel.armd().akwu() / 2f);
        }

        float leftOffset = DrawingHelper2.otf(ShapeModel.arme());
        switch ((int)ShapeModel.armg())
        {
            case 7:
            case 9:
                rectangleF.X += leftOffset;
                break;

            case 0:
            case 8:
                rectangleF.Width -= leftOffset;
                break;
        }

        rectangleF.X += (float)ShapeModel.arlo().aefe() + inset;
        rectangleF.Y += (float)ShapeModel.arlo().aefg();
        // The text area loses the point depth on both sides, so it stays between the points.
        rectangleF.Width -= inset * 2f;

        if (rectangleF.Height < ShapeModel.arme().Height)
        {
            // When the area is shorter than the height from arme(), it grows to that height around
            // its original middle.
            float verticalOffset = (ShapeModel.arme().Height - rectangleF.Height) / 2f;
            rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - verticalOffset, rectangleF.Width, ShapeModel.arme().Height);
        }

        DrawingHelper2.otf(Canvas, ShapeModel, rectangleF, ShapeModel.armq(), ShapeModel.armk(), ShapeModel.arme(), ShapeModel.armf(), ShapeModel.armg(), ShapeModel.armi());
    }
}
