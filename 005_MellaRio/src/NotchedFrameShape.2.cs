/// <summary>
/// Builds a closed nine-point outline of an L-shaped bent arrow. A bar of the given thickness runs
/// along one horizontal edge of the bounds, a shaft runs along one vertical edge, and an arrowhead
/// caps the shaft at the opposite edge. Thickness, head half-width and head length come from the
/// element's adjustments or default to a quarter of the shorter side. element.Direction 1 to 4 puts
/// the head at the top-right, bottom-right, bottom-left or top-left.
/// </summary>
internal class NotchedFrameShape : ShapeElement
{
    internal NotchedFrameShape(RenderContext context, float originX, float originY, ShapeStyle3 style)
        : base(context, originX, originY, style)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        var x = bounds.X;
        var y = bounds.Y;
        var width = bounds.Width;
        var height = bounds.Height;
        float thickness;
        float headHalfWidth;
        float headLength;
        var size = System.Math.Min(width, height);
        if (element.Adjustments == null)
        {
            thickness = (headHalfWidth = (headLength = size * 0.25f));
        }
        else if (element.Adjustments.Values.Count <= 2)
        {
            thickness = (headHalfWidth = (headLength = size * 0.25f));
        }
        else
        {
            // Adjustment values are in hundred-thousandths of the shorter side, so 25000 on a 200
            // by 80 box gives 80 * 0.25 = 20. A list of at least three entries is read at
            // indexes 0, 1 and 2.
            thickness = size * (System.Convert.ToSingle(element.Adjustments.Values[0]) / 100000f);
            headHalfWidth = size * System.Convert.ToSingle(element.Adjustments.Values[1]) / 100000f;
            headLength = size * System.Convert.ToSingle(element.Adjustments.Values[2]) / 100000f;
        }

        var graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        // Centres the shaft on the tip: with all sizes at 20, shaftInset is 10, so the shaft spans
        // width - 30 to width - 10 around the tip at width - 20.
        var shaftInset = headHalfWidth - thickness / 2f;
        var points = new System.Drawing.PointF[9];
        // Only directions 1 to 4 fill the array; any other value leaves all nine points at (0, 0).
        switch (element.Direction)
        {
            case 1:
                // Points run from one head base corner to the tip and the other base corner, then
                // down the shaft's outer side and along the bar's outer edge to its far end. They
                // come back along the bar's inner edge to the inner corner and up the shaft's
                // inner side, and AddPolygon joins point 8 back to point 0.
                points[0] = new System.Drawing.PointF(x + (width - 2f * headHalfWidth), y + headLength);
                points[1] = new System.Drawing.PointF(x + (width - headHalfWidth), y);
                points[2] = new System.Drawing.PointF(x + width, y + headLength);
                points[3] = new System.Drawing.PointF(x + (width - shaftInset), y + headLength);
                points[4] = new System.Drawing.PointF(x + (width - shaftInset), y + height);
                points[5] = new System.Drawing.PointF(x, y + height);
                points[6] = new System.Drawing.PointF(x, y + (height - thickness));
                points[7] = new System.Drawing.PointF(x + (width - thickness - shaftInset), y + (height - thickness));
                points[8] = new System.Drawing.PointF(x + (width - thickness - shaftInset), y + headLength);
                break;
            case 2:
                // Case 1 flipped top to bottom: the head points down from the bottom edge and the
                // bar runs along the top.
                points[0] = new System.Drawing.PointF(x + (width - 2f * headHalfWidth), y + height - headLength);
                points[1] = new System.Drawing.PointF(x + (width - headHalfWidth), y + height);
                points[2] = new System.Drawing.PointF(x + width, y + height - headLength);
                points[3] = new System.Drawing.PointF(x + (width - shaftInset), y + height - headLength);
                points[4] = new System.Drawing.PointF(x + (width - shaftInset), y);
                points[5] = new System.Drawing.PointF(x, y);
                points[6] = new System.Drawing.PointF(x, y + thickness);
                points[7] = new System.Drawing.PointF(x + (width - thickness - shaftInset), y + thickness);
                points[8] = new System.Drawing.PointF(x + (width - thickness - shaftInset), y + height - headLength);
                break;
            case 3:
                // Case 2 flipped left to right: the head sits at the bottom-left and the bar runs
                // along the top to the right edge.
                points[0] = new System.Drawing.PointF(x + 2f * headHalfWidth, y + height - headLength);
                points[1] = new System.Drawing.PointF(x + headHalfWidth, y + height);
                points[2] = new System.Drawing.PointF(x, y + height - headLength);
                points[3] = new System.Drawing.PointF(x + shaftInset, y + height - headLength);
                points[4] = new System.Drawing.PointF(x + shaftInset, y);
                points[5] = new System.Drawing.PointF(x + width, y);
                points[6] = new System.Drawing.PointF(x + width, y + thickness);
                points[7] = new System.Drawing.PointF(x + thickness + shaftInset, y + thickness);
                points[8] = new System.Drawing.PointF(x + thickness + shaftInset, y + height - headLength);
                break;
            case 4:
                // Case 1 flipped left to right: the head sits at the top-left and the bar runs
                // along the bottom to the right edge.
                points[0] = new System.Drawing.PointF(x + 2f * headHalfWidth, y + headLength);
                points[1] = new System.Drawing.PointF(x + headHalfWidth, y);
                points[2] = new System.Drawing.PointF(x, y + headLength);
                points[3] = new System.Drawing.PointF(x + shaftInset, y + headLength);
                points[4] = new System.Drawing.PointF(x + shaftInset, y + height);
                points[5] = new System.Drawing.PointF(x + width, y + height);
                points[6] = new System.Drawing.PointF(x + width, y + height - thickness);
                points[7] = new System.Drawing.PointF(x + thickness + shaftInset, y + height - thickness);
                points[8] = new System.Drawing.PointF(x + thickness + shaftInset, y + headLength);
                break;
        }

        graphicsPath.AddPolygon(points);
        return graphicsPath;
    }
}
