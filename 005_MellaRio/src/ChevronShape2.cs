/*
 * Builds the outline of a block arrow inside the given rectangle. The arrow has a stem band
 * centred in the height and a triangular head that runs from a head-start column to a tip at
 * mid-height. GetOutlinePath first turns the controller's parameters into a stem height and a
 * head-start distance; each parameter value is divided by the inherited adjustScale and scaled by
 * the rect's width or height. When the stem has vanished it returns one of two degenerate figures.
 * Otherwise element.zoom picks one of two mirrored seven-point layouts.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChevronShape2 : ShapeBase2
{
    private const int HeadAdjustId = 327;
    /// <summary>
    /// Fraction of the height trimmed from each side of the stem when no stem parameter is given.
    /// On a 50-high rect the stem is 50 - 2 * 11.68 = 26.63.
    /// </summary>
    private const float DefaultStemInset = 0.2336574f;
    private const float DefaultHeadStart = 0.74703705f;

    internal ChevronShape2(IGraphicsCanvas canvas, float x, float y, DiagramElement owner)
        : base(canvas, x, y, owner)
    {
    }

    internal override GraphicsPath GetOutlinePath(RectangleF rect)
    {
        float stemHeight = 1f;
        float headStart = 1f;
        PointF[] points = new PointF[7];
        GraphicsPath path = new GraphicsPath();
        ArrayList parameters = element.Controller.Parameters;

        // With a single parameter, id 327 means it sets the head start and any other id means it
        // sets the stem inset. The measure it does not set takes its default.
        if (parameters.Count == 1)
        {
            ShapeParameter parameter = (ShapeParameter)parameters[0];
            if (parameter.Id() == HeadAdjustId)
            {
                headStart = Convert.ToSingle(parameter.Value()) / adjustScale * rect.Width;
                stemHeight = rect.Height - 2f * (rect.Height * DefaultStemInset);
            }
            else
            {
                headStart = rect.Width * DefaultHeadStart;
                stemHeight = rect.Height - 2f * (Convert.ToSingle(parameter.Value()) / adjustScale * rect.Height);
            }
        }
        else if (parameters.Count == 2)
        {
            // Two parameters are read by position, head first and stem inset second, and their ids
            // are not checked.
            headStart = Convert.ToSingle(((ShapeParameter)parameters[0]).Value()) / adjustScale * rect.Width;
            stemHeight = rect.Height - 2f * (Convert.ToSingle(((ShapeParameter)parameters[1]).Value()) / adjustScale * rect.Height);
        }
        else
        {
            // No parameters, or more than two, gives both defaults. For a 100 x 50 rect that is
            // stemHeight 26.63 and headStart 74.70.
            stemHeight = rect.Height - 2f * (rect.Height * DefaultStemInset);
            headStart = rect.Width * DefaultHeadStart;
        }

        // When there is no stem and the head starts at the right edge, the figure collapses to a
        // line through the middle plus the right edge. These segments stay open, and the method
        // returns before element.zoom is read.
        if (stemHeight <= 0f && headStart == rect.Width)
        {
            points[0] = new PointF(rect.X, rect.Height / 2f + rect.Y);
            points[1] = new PointF(rect.Width + rect.X, rect.Y);
            points[2] = new PointF(rect.Width + rect.X, rect.Height / 2f + rect.Y);
            points[3] = new PointF(rect.Width + rect.X, rect.Height + rect.Y);
            path.AddLine(points[0], points[2]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[3]);
            return path;
        }

        // When there is no stem and no head offset, the whole rect becomes a closed triangle
        // pointing right, again whatever element.zoom holds.
        if (stemHeight <= 0f && headStart <= 0f)
        {
            points[0] = new PointF(rect.X, rect.Y);
            points[1] = new PointF(rect.Width + rect.X, rect.Height / 2f + rect.Y);
            points[2] = new PointF(rect.X, rect.Height + rect.Y);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[0]);
            return path;
        }

        // Distance from the top down to the centred stem band: 11.68 in the 100 x 50 default case.
        float stemTop = (rect.Height - stemHeight) / 2f;
        int direction = element.zoom;
        // Values 1 or 2 put the tail on the left and the tip on the right edge, with headStart
        // measured from the left.
        if (direction == 1 || direction == 2)
        {
            points[0] = new PointF(rect.X, stemTop + rect.Y);
            points[1] = new PointF(headStart + rect.X, stemTop + rect.Y);
            points[2] = new PointF(headStart + rect.X, rect.Y);
            points[3] = new PointF(rect.Width + rect.X, rect.Height / 2f + rect.Y);
            points[4] = new PointF(headStart + rect.X, rect.Height + rect.Y);
            points[5] = new PointF(headStart + rect.X, rect.Height - stemTop + rect.Y);
            points[6] = new PointF(rect.X, rect.Height - stemTop + rect.Y);
        }
        else if (direction == 3 || direction == 4)
        {
            // Values 3 or 4 mirror the figure. The tip sits at mid-height on the left edge, the
            // head base is at Width - headStart, and the stem runs out to the right edge.
            points[0] = new PointF(rect.X, rect.Height / 2f + rect.Y);
            points[1] = new PointF(rect.Width - headStart + rect.X, rect.Y);
            points[2] = new PointF(rect.Width - headStart + rect.X, stemTop + rect.Y);
            points[3] = new PointF(rect.Width + rect.X, stemTop + rect.Y);
            points[4] = new PointF(rect.Width + rect.X, stemTop + stemHeight + rect.Y);
            points[5] = new PointF(rect.Width - headStart + rect.X, rect.Height - stemTop + rect.Y);
            points[6] = new PointF(rect.Width - headStart + rect.X, rect.Height + rect.Y);
        }

        // Joining each point to the next, with index 6 wrapping back to 0, traces the seven points
        // as one connected figure, which CloseFigure then marks as closed.
        for (int index = 0; index < points.Length; index++)
        {
            path.AddLine(points[index], points[(index + 1) % points.Length]);
        }
        path.CloseFigure();
        return path;
    }
}
