/// <summary>
/// Builds a closed eight-point notched arrow inside a rectangle. The head and shaft are sized from
/// the shape's adjust values, read as fractions of 21600 and 10800, or from fixed defaults.
/// Orientation 1 or 2 puts the tip on the right edge, and 3 or 4 mirrors it to the left.
/// </summary>
internal class BevelShape : ShapeRenderer6
{
    internal BevelShape(RenderContext2 context, float width, float height, ShapeStyle style) : base(context, width, height, style)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF rect)
    {
        float x = rect.X;
        float y = rect.Y;
        float width = rect.Width;
        float height = rect.Height;
        float headWidth;
        float shaftHeight;
        // With two values, the first sets the head width from what remains of 21600, so 16200
        // gives a quarter of the width. The second sets the shaft height from 10800, so 5400 on
        // height 100 gives 50.
        if (Shape.Geometry.AdjustValues.Count == 2)
        {
            headWidth = width * (System.Convert.ToSingle(21600 - ((PathCommand2)Shape.Geometry.AdjustValues[0]).GetValue()) / 21600f);
            shaftHeight = height * System.Convert.ToSingle(10800 - ((PathCommand2)Shape.Geometry.AdjustValues[1]).GetValue()) / 10800f;
        }
        else if (Shape.Geometry.AdjustValues.Count == 1)
        {
            // A lone value sets the head width only when its kind is 327; otherwise it sets the
            // shaft height. The other size keeps its default of 7/30 of the width or 14/30 of the
            // height.
            if (((PathCommand2)Shape.Geometry.AdjustValues[0]).GetKind() != 327)
            {
                headWidth = width * 0.23333333f;
                shaftHeight = height * System.Convert.ToSingle(10800 - ((PathCommand2)Shape.Geometry.AdjustValues[0]).GetValue()) / 10800f;
            }
            else
            {
                headWidth = width * (System.Convert.ToSingle(21600 - ((PathCommand2)Shape.Geometry.AdjustValues[0]).GetValue()) / 21600f);
                shaftHeight = height * 0.46666667f;
            }
        }
        else
        {
            headWidth = width * 0.23333333f;
            shaftHeight = height * 0.46666667f;
        }
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        float shaftOffset = (height - shaftHeight) / 2f;
        // The denominator equals half the height, so this is shaftHeight / height * headWidth,
        // which keeps the notch sides parallel to the head sides. For example, height 100 and
        // shaft 50 give an offset of 25 and a notch half the head width deep.
        float notchDepth = shaftHeight / 2f / (shaftOffset + shaftHeight / 2f) * headWidth;
        System.Drawing.PointF[] points = new System.Drawing.PointF[8];
        // The points run from the tail top to the head base top, head top corner, tip and head
        // bottom corner, then to the head base bottom, tail bottom and notch point. Any other
        // orientation leaves all eight at (0,0).
        switch (Shape.Orientation)
        {
            case 1:
            case 2:
                points[0] = new System.Drawing.PointF(x, y + shaftOffset);
                points[1] = new System.Drawing.PointF(x + width - headWidth, y + shaftOffset);
                points[2] = new System.Drawing.PointF(x + width - headWidth, y);
                points[3] = new System.Drawing.PointF(x + width, y + height / 2f);
                points[4] = new System.Drawing.PointF(x + width - headWidth, y + height);
                points[5] = new System.Drawing.PointF(x + width - headWidth, y + height - shaftOffset);
                points[6] = new System.Drawing.PointF(x, y + height - shaftOffset);
                points[7] = new System.Drawing.PointF(x + notchDepth, y + shaftOffset + shaftHeight / 2f);
                break;
            case 3:
            case 4:
                points[0] = new System.Drawing.PointF(x + width, y + shaftOffset);
                points[1] = new System.Drawing.PointF(x + headWidth, y + shaftOffset);
                points[2] = new System.Drawing.PointF(x + headWidth, y);
                points[3] = new System.Drawing.PointF(x, y + height / 2f);
                points[4] = new System.Drawing.PointF(x + headWidth, y + height);
                points[5] = new System.Drawing.PointF(x + headWidth, y + height - shaftOffset);
                points[6] = new System.Drawing.PointF(x + width, y + height - shaftOffset);
                points[7] = new System.Drawing.PointF(x + width - notchDepth, y + shaftOffset + shaftHeight / 2f);
                break;
        }
        graphicsPath.AddPolygon(points);
        return graphicsPath;
    }
}
