/// <summary>
/// Builds a closed 11-point polygon made of a full-height rectangular box at one end, a vertically
/// centred horizontal shaft, and a triangular head whose tip touches the opposite end. The frame
/// origin comes from the base fields hdp and hdq, and the width and height come from the frame that
/// the model's armb() returns. The sizes come from four adjust values on the model when arlg holds
/// enough of them; otherwise they are fixed fractions of the frame. The model's arkt code then
/// chooses which end holds the box.
/// </summary>
class BracePolygonShape : ShapeBase
{
    internal BracePolygonShape(RenderContext context, float x, float y, ShapeStyle2 style) : base(context, x, y, style)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
    {
        System.Drawing.Drawing2D.GraphicsPath path = default;
        System.Drawing.PointF[] points = default;

        int direction;
        float left, top, width, height, shaftWidth, headWidth, headLength, boxWidth, boxEdge, headBase, headTop, shaftTop, minSide;
        System.Drawing.RectangleF frame, frameForHeight;
        left = base.hdp;
        top = base.hdq;
        frame = base.ShapeModel.armb();
        width = frame.Width;
        frameForHeight = base.ShapeModel.armb();
        height = frameForHeight.Height;
        shaftWidth = 0.0f;
        headWidth = 0.0f;
        headLength = 0.0f;
        boxWidth = 0.0f;
        boxEdge = 0.0f;
        headBase = 0.0f;
        headTop = 0.0f;
        shaftTop = 0.0f;
        // Shaft width, head width and head length scale with the shorter side, so the arrow keeps
        // its proportions on tall or wide frames, while the box width scales with the full width.
        // Without adjust values, a 200-wide, 100-high frame gives 25, 25, 25 and about 129.2.
        minSide = System.Math.Min(width, height);
        if (base.ShapeModel.arlg != null)
        {
            // A list of at least four values is read, in units of 1/100000; fewer use the
            // defaults. For example, 25000 on a 200-wide, 100-high frame gives a shaft
            // 25 wide.
            if (base.ShapeModel.arlg.mld.Count > 3)
            {
                shaftWidth = minSide * (System.Convert.ToSingle(base.ShapeModel.arlg.mld[0]) / 100000.0f);
                headWidth = minSide * System.Convert.ToSingle(base.ShapeModel.arlg.mld[1]) / 100000.0f;
                headLength = minSide * System.Convert.ToSingle(base.ShapeModel.arlg.mld[2]) / 100000.0f;
                boxWidth = width * System.Convert.ToSingle(base.ShapeModel.arlg.mld[3]) / 100000.0f;
            }
            else
            {
                shaftWidth = minSide * 0.25f;
                headWidth = minSide * 0.25f;
                headLength = minSide * 0.25f;
                boxWidth = width * 0.64616f;
            }
        }
        else
        {
            shaftWidth = minSide * 0.25f;
            headWidth = minSide * 0.25f;
            headLength = minSide * 0.25f;
            boxWidth = width * 0.64616f;
        }

        // headTop and shaftTop centre the head and the shaft vertically, because the head spans
        // twice headWidth and the shaft spans shaftWidth. With the defaults above, headBase is
        // 175, headTop is 25 and shaftTop is 37.5, so the shaft runs from 37.5 to 62.5 and the
        // head from 25 to 75.
        boxEdge = boxWidth;
        headBase = width - headLength;
        headTop = height / 2.0f - headWidth;
        shaftTop = height / 2.0f - shaftWidth / 2.0f;
        path = new System.Drawing.Drawing2D.GraphicsPath();
        // The points are the four box corners, two where the shaft leaves the box, two where the
        // shaft meets the head, two head corners and the tip. AddPolygon joins the last point back
        // to the first.
        points = new System.Drawing.PointF[11];
        direction = base.ShapeModel.arkt;
        // Codes 1 and 2 put the box on the right and the tip at the left edge, halfway down. Codes
        // 3 and 4 mirror this, with the box on the left and the tip at the right edge.
        switch (direction)
        {
            case 1:
            case 2:
                points[0] = new System.Drawing.PointF(left + width - boxEdge, top);
                points[1] = new System.Drawing.PointF(left + width, top);
                points[2] = new System.Drawing.PointF(left + width, top + height);
                points[3] = new System.Drawing.PointF(left + width - boxEdge, top + height);
                points[4] = new System.Drawing.PointF(left + width - boxEdge, top + height - shaftTop);
                // In this branch headLength is measured directly from the left edge, so headBase
                // is not needed.
                points[5] = new System.Drawing.PointF(left + headLength, top + height - shaftTop);
                points[6] = new System.Drawing.PointF(left + headLength, top + height - headTop);
                points[7] = new System.Drawing.PointF(left, top + height / 2.0f);
                points[8] = new System.Drawing.PointF(left + headLength, top + headTop);
                points[9] = new System.Drawing.PointF(left + headLength, top + shaftTop);
                points[10] = new System.Drawing.PointF(left + width - boxEdge, top + shaftTop);
                break;
            case 3:
            case 4:
                points[0] = new System.Drawing.PointF(left, top);
                points[1] = new System.Drawing.PointF(left + boxEdge, top);
                points[2] = new System.Drawing.PointF(left + boxEdge, top + shaftTop);
                points[3] = new System.Drawing.PointF(left + headBase, top + shaftTop);
                points[4] = new System.Drawing.PointF(left + headBase, top + headTop);
                points[5] = new System.Drawing.PointF(left + width, top + height / 2.0f);
                points[6] = new System.Drawing.PointF(left + headBase, top + height - headTop);
                points[7] = new System.Drawing.PointF(left + headBase, top + height - shaftTop);
                points[8] = new System.Drawing.PointF(left + boxEdge, top + height - shaftTop);
                points[9] = new System.Drawing.PointF(left + boxEdge, top + height);
                points[10] = new System.Drawing.PointF(left, top + height);
                break;
        }

        path.AddPolygon(points);
        return path;
    }
}
