/*
 * Builds a seven-vertex arrow: a triangular head plus a rectangular stem centred on it, pointing
 * up or down depending on Parent.zoom. GetPath first turns the parameters in
 * Parent.Controller.arrayList_0, or built-in fractions, into stemWidth and stemHeight. It then
 * checks for a degenerate stem and, in those cases, returns open lines or a plain triangle
 * instead. Positions are offset by float_4 and float_5, and rectangle supplies only the width and
 * height.
 */
using System;
using System.Drawing.Drawing2D;

internal class TabHeptagonShape : ShapeBase2
{
    internal TabHeptagonShape(IGraphicsCanvas canvas, float x, float y, DiagramElement parent)
        : base(canvas, x, y, parent)
    {
    }

    internal override GraphicsPath GetPath(System.Drawing.RectangleF rectangle)
    {
        // Both start at 1 only as placeholders, since every branch of the following if overwrites
        // them.
        float stemWidth = 1;
        float stemHeight = 1;
        // Seven slots, although the degenerate cases below fill only four or three.
        System.Drawing.PointF[] pointFArray = new System.Drawing.PointF[7];
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        // With exactly one parameter, code 327 sets the stem height and any other code sets the
        // stem width. With exactly two, the first sets the height and the second the width,
        // without a code check. Any other count, including zero, uses both built-in fractions.
        int i = Parent.Controller.arrayList_0.Count;
        if (i != 1)
        {
            if (i == 2)
            {
                // stemWidth is the width less twice the parameter's share (its value over
                // float_2), leaving equal head overhangs on both sides. With Width 100 and a share
                // of 0.25, the stem is 50 wide and spans x 25 to 75.
                stemWidth = rectangle.Width - 2 * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2) * rectangle.Width;
                // stemHeight is the height less the parameter's share of it, so that share becomes
                // the head's depth. Height 100 and a share of 0.3 give a stem 70 high and a head
                // 30 deep.
                stemHeight = rectangle.Height - (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2) * rectangle.Height;
            }
            else
            {
                stemHeight = rectangle.Height - rectangle.Height * (float)0.24615741;
                stemWidth = rectangle.Width - 2 * (rectangle.Width * (float)0.24685185);
            }
        }
        else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327)
        {
            stemHeight = rectangle.Height - (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2) * rectangle.Height;
            stemWidth = rectangle.Width - 2 * (rectangle.Width * (float)0.24685185);
        }
        else
        {
            stemWidth = rectangle.Width - 2 * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2) * rectangle.Width;
            stemHeight = rectangle.Height - rectangle.Height * (float)0.24615741;
        }

        // A stem of zero or negative width and full height (the subtracted share is zero) leaves
        // no room for a head. The shape collapses to a top edge split at its midpoint plus a
        // vertical line from that midpoint to the bottom. No CloseFigure is called, so this path
        // stays open.
        if (stemWidth <= 0 && stemHeight == rectangle.Height)
        {
            pointFArray[0] = new System.Drawing.PointF(float_4, float_5);
            pointFArray[1] = new System.Drawing.PointF(float_4 + rectangle.Width / 2, float_5);
            pointFArray[2] = new System.Drawing.PointF(float_4 + rectangle.Width, float_5);
            pointFArray[3] = new System.Drawing.PointF(float_4 + rectangle.Width / 2, rectangle.Height + float_5);
            path.AddLine(pointFArray[0], pointFArray[1]);
            path.AddLine(pointFArray[1], pointFArray[2]);
            path.AddLine(pointFArray[1], pointFArray[3]);
            return path;
        }
        else if (stemWidth <= 0 && stemHeight <= 0)
        {
            // Zero or negative stem width and height give a closed triangle, with its apex at the
            // top centre and its base along the bottom edge.
            pointFArray[0] = new System.Drawing.PointF(float_4 + rectangle.Width / 2, float_5);
            pointFArray[1] = new System.Drawing.PointF(float_4 + rectangle.Width, rectangle.Height + float_5);
            pointFArray[2] = new System.Drawing.PointF(float_4, rectangle.Height + float_5);
            path.AddLine(pointFArray[0], pointFArray[1]);
            path.AddLine(pointFArray[1], pointFArray[2]);
            path.AddLine(pointFArray[2], pointFArray[0]);
            return path;
        }
        // Parent.zoom now picks the direction: 1 and 4 point the head up, and 2 and 3 point it
        // down.
        i = Parent.zoom;
        switch (i)
        {
            // Head up: vertices 0 to 2 form the head, with its base at y = Height - stemHeight.
            // Vertices 3 to 6 trace the stem down to the bottom edge and back.
            case 1:
                pointFArray[0] = new System.Drawing.PointF(float_4, rectangle.Height - stemHeight + float_5);
                pointFArray[1] = new System.Drawing.PointF((rectangle.Width / 2 + float_4), float_5);
                pointFArray[2] = new System.Drawing.PointF((rectangle.Width + float_4), rectangle.Height - stemHeight + float_5);
                pointFArray[3] = new System.Drawing.PointF((rectangle.Width - stemWidth) / 2 + stemWidth + float_4, rectangle.Height - stemHeight + float_5);
                pointFArray[4] = new System.Drawing.PointF((rectangle.Width - stemWidth) / 2 + stemWidth + float_4, rectangle.Height + float_5);
                pointFArray[5] = new System.Drawing.PointF((rectangle.Width - stemWidth) / 2 + float_4, rectangle.Height + float_5);
                pointFArray[6] = new System.Drawing.PointF((rectangle.Width - stemWidth) / 2 + float_4, rectangle.Height - stemHeight + float_5);
                break;
            // Head down: vertices 0 to 2 and 6 outline the stem from the top edge to y =
            // stemHeight, and 3 to 5 form the head with its apex at the bottom centre. Case 3
            // repeats this layout point for point.
            case 2:
                pointFArray[0] = new System.Drawing.PointF(float_4 + (rectangle.Width - stemWidth) / 2, float_5);
                pointFArray[1] = new System.Drawing.PointF(float_4 + (rectangle.Width - stemWidth) / 2 + stemWidth, float_5);
                pointFArray[2] = new System.Drawing.PointF(float_4 + (rectangle.Width - stemWidth) / 2 + stemWidth, stemHeight + float_5);
                pointFArray[3] = new System.Drawing.PointF(float_4 + rectangle.Width, stemHeight + float_5);
                pointFArray[4] = new System.Drawing.PointF(float_4 + rectangle.Width / 2, rectangle.Height + float_5);
                pointFArray[5] = new System.Drawing.PointF(float_4, stemHeight + float_5);
                pointFArray[6] = new System.Drawing.PointF(float_4 + (rectangle.Width - stemWidth) / 2, stemHeight + float_5);
                break;
            case 3:
                pointFArray[0] = new System.Drawing.PointF(float_4 + (rectangle.Width - stemWidth) / 2, float_5);
                pointFArray[1] = new System.Drawing.PointF(float_4 + (rectangle.Width - stemWidth) / 2 + stemWidth, float_5);
                pointFArray[2] = new System.Drawing.PointF(float_4 + (rectangle.Width - stemWidth) / 2 + stemWidth, stemHeight + float_5);
                pointFArray[3] = new System.Drawing.PointF(float_4 + rectangle.Width, stemHeight + float_5);
                pointFArray[4] = new System.Drawing.PointF(float_4 + rectangle.Width / 2, rectangle.Height + float_5);
                pointFArray[5] = new System.Drawing.PointF(float_4, stemHeight + float_5);
                pointFArray[6] = new System.Drawing.PointF(float_4 + (rectangle.Width - stemWidth) / 2, stemHeight + float_5);
                break;
            // Same layout as case 1, with the head pointing up.
            case 4:
                pointFArray[0] = new System.Drawing.PointF(float_4, rectangle.Height - stemHeight + float_5);
                pointFArray[1] = new System.Drawing.PointF(float_4 + rectangle.Width / 2, float_5);
                pointFArray[2] = new System.Drawing.PointF(float_4 + rectangle.Width, rectangle.Height - stemHeight + float_5);
                pointFArray[3] = new System.Drawing.PointF(float_4 + (rectangle.Width - stemWidth) / 2 + stemWidth, rectangle.Height - stemHeight + float_5);
                pointFArray[4] = new System.Drawing.PointF(float_4 + (rectangle.Width - stemWidth) / 2 + stemWidth, rectangle.Height + float_5);
                pointFArray[5] = new System.Drawing.PointF(float_4 + (rectangle.Width - stemWidth) / 2, rectangle.Height + float_5);
                pointFArray[6] = new System.Drawing.PointF(float_4 + (rectangle.Width - stemWidth) / 2, rectangle.Height - stemHeight + float_5);
                break;
        }
        // Each segment joins consecutive vertices and the last returns to vertex 0, so the outline
        // is already closed when CloseFigure runs.
        path.AddLine(pointFArray[0], pointFArray[1]);
        path.AddLine(pointFArray[1], pointFArray[2]);
        path.AddLine(pointFArray[2], pointFArray[3]);
        path.AddLine(pointFArray[3], pointFArray[4]);
        path.AddLine(pointFArray[4], pointFArray[5]);
        path.AddLine(pointFArray[5], pointFArray[6]);
        path.AddLine(pointFArray[6], pointFArray[0]);
        path.CloseFigure();
        path.CloseFigure();
        return path;
    }
}
