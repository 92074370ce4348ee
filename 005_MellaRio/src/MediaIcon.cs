/*
 * Paints an icon of two vertical bars followed by a right-pointing block arrow, all sharing one
 * stem band. Paint takes the stem height and head length from the controller's parameters or from
 * defaults. It places the bars and the arrow's tail at fixed fractions of the element width.
 * Everything is filled with a brush built from element.Sizer() and outlined with a pen from
 * element.Spacer(), and each of these passes is skipped when its source is hidden. FinishPaint
 * runs last.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MediaIcon : ShapeBase2
{
    private const int HeadAdjustId = 327;
    private const float DefaultStemInset = 0.27027777f;
    /// <summary>
    /// Default head start as a fraction of the width; the head length is the width that remains
    /// after it.
    /// </summary>
    private const float DefaultHeadStart = 0.7558333f;

    internal MediaIcon(IGraphicsCanvas canvas, float x, float y, DiagramElement owner)
        : base(canvas, x, y, owner)
    {
    }

    internal override void Paint()
    {
        float x = left;
        float y = top;
        float width = element.Width();
        float height = element.Height();
        float stemHeight = 0f;
        float headLength = 0f;

        // A single brush, created for the element's full bounds, fills all three parts.
        RectangleF bounds = new RectangleF(x, y, width, height);
        GraphicsPath boundsPath = new GraphicsPath();
        boundsPath.AddRectangle(bounds);
        Brush brush = DrawingHelper.CreateBrush(element.Sizer(), boundsPath);
        Pen pen = DrawingHelper.CreatePen(element.Spacer());

        ArrayList parameters = element.Controller.Parameters;
        // Two parameters are taken by position, the first for where the head begins as a fraction
        // of width and the second for the stem inset; their ids are not checked.
        if (parameters.Count == 2)
        {
            headLength = width - width * (Convert.ToSingle(((ShapeParameter)parameters[0]).Value()) / adjustScale);
            stemHeight = height - 2f * (height * Convert.ToSingle(((ShapeParameter)parameters[1]).Value()) / adjustScale);
        }
        else if (parameters.Count == 1)
        {
            ShapeParameter parameter = (ShapeParameter)parameters[0];
            // A lone parameter with id 327 sets the head; any other id sets the stem inset, and
            // the measure it does not set takes its default.
            if (parameter.Id() == HeadAdjustId)
            {
                stemHeight = height - 2f * (height * DefaultStemInset);
                headLength = width - width * (Convert.ToSingle(parameter.Value()) / adjustScale);
            }
            else
            {
                stemHeight = height - 2f * (height * Convert.ToSingle(parameter.Value()) / adjustScale);
                headLength = width - width * DefaultHeadStart;
            }
        }
        else
        {
            // With defaults on a 300 x 100 element, headLength is 73.25 and stemHeight is 45.94.
            headLength = width - width * DefaultHeadStart;
            stemHeight = height - 2f * (height * DefaultStemInset);
        }

        // headStart works back to width * value / adjustScale, which is 226.75 in the default
        // example. stemSpan equals stemHeight (45.94), and stemTop is 27.03.
        float headStart = width - headLength;
        float stemTop = (height - stemHeight) / 2f;
        float stemSpan = height - 2f * stemTop;
        // Every horizontal offset below scales with the width alone. At width 300 the bars span 0
        // to 10 and 19.33 to 37.53, and the arrow stem starts at 47.33.
        float unit = width;
        float firstBarWidth = 0.03333f * unit;
        float secondBarWidth = 0.06065f * unit;
        float secondBarX = x + 0.06444f * unit;
        float arrowX = x + 0.15777f * unit;

        RectangleF firstBar = new RectangleF(x, y + stemTop, firstBarWidth, stemSpan);
        RectangleF secondBar = new RectangleF(secondBarX, y + stemTop, secondBarWidth, stemSpan);

        // This is a seven-point stem-and-head arrow whose tail starts at arrowX, leaving room for
        // the bars. element.zoom is not read here, so the arrow always points right.
        PointF[] points = new PointF[7];
        GraphicsPath arrow = new GraphicsPath();
        points[0] = new PointF(arrowX, y + stemTop);
        points[1] = new PointF(x + headStart, y + stemTop);
        points[2] = new PointF(x + headStart, y);
        points[3] = new PointF(x + width, y + height / 2f);
        points[4] = new PointF(x + headStart, y + height);
        points[5] = new PointF(x + headStart, y + height - stemTop);
        points[6] = new PointF(arrowX, y + height - stemTop);
        arrow.AddPolygon(points);

        // Fills run before outlines, so the pen strokes are drawn over the filled areas.
        if (!element.Sizer().IsHidden())
        {
            canvas.FillRectangleFSpan(brush, firstBar, -1f);
            canvas.FillRectangleFSpan(brush, secondBar, -1f);
            canvas.FillPath(brush, arrow);
        }
        if (!element.Spacer().IsHidden())
        {
            canvas.DrawRectOutlineFloats(pen, x, y + stemTop, firstBarWidth, stemSpan);
            canvas.DrawRectOutlineFloats(pen, secondBarX, y + stemTop, secondBarWidth, stemSpan);
            canvas.DrawPathSimple(pen, arrow);
        }
        FinishPaint();
    }
}
