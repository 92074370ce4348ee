/// <summary>
/// Builds the outline of a shape made of a full-height box joined by a narrower band to an
/// arrowhead, sized to the bounds from SheetState. Up to four adjustment entries move four
/// positions, on a scale where 21600 spans the full width or height. Any position not given by an
/// entry takes a fixed default. The code then works out the vertex offsets and adds one 11-point
/// polygon to a new GraphicsPath. The value of SheetState.arrq decides whether the arrow points
/// right or left. The constructor adds nothing beyond the base constructor.
/// </summary>
internal class PresetAdjustableShape : AdjustableShapeBase
{
    internal PresetAdjustableShape(RenderContext context, float left, float top, ShapeFormat format)
        : base(context, left, top, format)
    {
    }
    /// <summary>
    /// Returns a new path on each call, so the caller owns it and should dispose it. Its position
    /// comes from fsw and fsx, and its size comes from SheetState.Bounds().
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF rect)
    {
        // Every vertex below is offset from this origin.
        float left = fsw;
        float top = fsx;
        // Width and height both come from SheetState.Bounds(), which is called once for each.
        // Every adjustment fraction scales against these two values.
        System.Drawing.RectangleF widthBounds = SheetState.Bounds();
        float width = widthBounds.Width;
        System.Drawing.RectangleF heightBounds = SheetState.Bounds();
        float height = heightBounds.Height;
        // These derived offsets start at zero, and each one is assigned after the adjustment
        // switch.
        float middleSpan = 0f;
        float shaftInset = 0f;
        float headLength = 0f;
        float bodyWidth = 0f;
        float boxEdge = 0f;
        float headBase = 0f;
        float shaftOffset = 0f;
        float boxInset = 0f;
        // adjust1 and adjust3 are x offsets scaled by width. adjust2 and adjust4 are y offsets
        // scaled by height.
        float adjust1 = 0f;
        float adjust2 = 0f;
        float adjust3 = 0f;
        float adjust4 = 0f;
        // Each aebs entry gives an id through vov(), where 327 to 330 select adjust1 to adjust4,
        // and a raw value through vou() on the 0 to 21600 scale. The branch is chosen by entry
        // count, and ids must appear in ascending order. With one to three entries, a combination
        // that matches no branch leaves all four adjustments at zero.
        switch (SheetState.arsc.aebs.Count)
        {
            case 1:
                // Example: one entry with id 327 and value 10800 on a shape 216 wide gives adjust1
                // = 216 * 10800 / 21600 = 108. The other three take their defaults.
                if (((AdjustmentValue)SheetState.arsc.aebs[0]).vov() == 327)
                {
                    adjust1 = width * (System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[0]).vou()) / 21600f);
                    adjust2 = height * 5233f / 21600f;
                    adjust3 = width * 18106f / 21600f;
                    adjust4 = height * 7905f / 21600f;
                }
                else if (((AdjustmentValue)SheetState.arsc.aebs[0]).vov() == 328)
                {
                    adjust1 = width * 14294f / 21600f;
                    adjust2 = height * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[0]).vou()) / 21600f;
                    adjust3 = width * 18106f / 21600f;
                    adjust4 = height * 7905f / 21600f;
                }
                else if (((AdjustmentValue)SheetState.arsc.aebs[0]).vov() == 329)
                {
                    adjust1 = width * 14294f / 21600f;
                    adjust2 = height * 5233f / 21600f;
                    adjust3 = width * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[0]).vou()) / 21600f;
                    adjust4 = height * 7905f / 21600f;
                }
                else if (((AdjustmentValue)SheetState.arsc.aebs[0]).vov() == 330)
                {
                    adjust1 = width * 14294f / 21600f;
                    adjust2 = height * 5233f / 21600f;
                    adjust3 = width * 18106f / 21600f;
                    adjust4 = height * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[0]).vou()) / 21600f;
                }
                break;
            case 2:
                // With two entries, each ascending pair of distinct ids has its own branch. The
                // first entry always feeds the lower-numbered adjustment.
                if (((AdjustmentValue)SheetState.arsc.aebs[0]).vov() == 327 && ((AdjustmentValue)SheetState.arsc.aebs[1]).vov() == 328)
                {
                    adjust1 = width * (System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[0]).vou()) / 21600f);
                    adjust2 = height * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[1]).vou()) / 21600f;
                    adjust3 = width * 18106f / 21600f;
                    adjust4 = height * 7905f / 21600f;
                }
                else if (((AdjustmentValue)SheetState.arsc.aebs[0]).vov() == 327 && ((AdjustmentValue)SheetState.arsc.aebs[1]).vov() == 329)
                {
                    adjust1 = width * (System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[0]).vou()) / 21600f);
                    adjust2 = height * 5233f / 21600f;
                    adjust3 = width * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[1]).vou()) / 21600f;
                    adjust4 = height * 7905f / 21600f;
                }
                else if (((AdjustmentValue)SheetState.arsc.aebs[0]).vov() == 327 && ((AdjustmentValue)SheetState.arsc.aebs[1]).vov() == 330)
                {
                    adjust1 = width * (System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[0]).vou()) / 21600f);
                    adjust2 = height * 5233f / 21600f;
                    adjust3 = width * 18106f / 21600f;
                    adjust4 = height * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[1]).vou()) / 21600f;
                }
                else if (((AdjustmentValue)SheetState.arsc.aebs[0]).vov() == 328 && ((AdjustmentValue)SheetState.arsc.aebs[1]).vov() == 329)
                {
                    adjust1 = width * 14294f / 21600f;
                    adjust2 = height * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[0]).vou()) / 21600f;
                    adjust3 = width * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[1]).vou()) / 21600f;
                    adjust4 = height * 7905f / 21600f;
                }
                else if (((AdjustmentValue)SheetState.arsc.aebs[0]).vov() == 328 && ((AdjustmentValue)SheetState.arsc.aebs[1]).vov() == 330)
                {
                    adjust1 = width * 14294f / 21600f;
                    adjust2 = height * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[0]).vou()) / 21600f;
                    adjust3 = width * 18106f / 21600f;
                    adjust4 = height * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[1]).vou()) / 21600f;
                }
                else if (((AdjustmentValue)SheetState.arsc.aebs[0]).vov() == 329 && ((AdjustmentValue)SheetState.arsc.aebs[1]).vov() == 330)
                {
                    adjust1 = width * 14294f / 21600f;
                    adjust2 = height * 5233f / 21600f;
                    adjust3 = width * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[0]).vou()) / 21600f;
                    adjust4 = height * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[1]).vou()) / 21600f;
                }
                break;
            case 3:
                // With three entries, the four branches cover each way of leaving out one id, and
                // the id left out gets its default.
                if (((AdjustmentValue)SheetState.arsc.aebs[0]).vov() == 327 && ((AdjustmentValue)SheetState.arsc.aebs[1]).vov() == 328 && ((AdjustmentValue)SheetState.arsc.aebs[2]).vov() == 329)
                {
                    adjust1 = width * (System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[0]).vou()) / 21600f);
                    adjust2 = height * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[1]).vou()) / 21600f;
                    adjust3 = width * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[2]).vou()) / 21600f;
                    adjust4 = height * 7905f / 21600f;
                }
                else if (((AdjustmentValue)SheetState.arsc.aebs[0]).vov() == 327 && ((AdjustmentValue)SheetState.arsc.aebs[1]).vov() == 328 && ((AdjustmentValue)SheetState.arsc.aebs[2]).vov() == 330)
                {
                    adjust1 = width * (System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[0]).vou()) / 21600f);
                    adjust2 = height * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[1]).vou()) / 21600f;
                    adjust3 = width * 18106f / 21600f;
                    adjust4 = height * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[2]).vou()) / 21600f;
                }
                else if (((AdjustmentValue)SheetState.arsc.aebs[0]).vov() == 327 && ((AdjustmentValue)SheetState.arsc.aebs[1]).vov() == 329 && ((AdjustmentValue)SheetState.arsc.aebs[2]).vov() == 330)
                {
                    adjust1 = width * (System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[0]).vou()) / 21600f);
                    adjust2 = height * 5233f / 21600f;
                    adjust3 = width * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[1]).vou()) / 21600f;
                    adjust4 = height * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[2]).vou()) / 21600f;
                }
                else if (((AdjustmentValue)SheetState.arsc.aebs[0]).vov() == 328 && ((AdjustmentValue)SheetState.arsc.aebs[1]).vov() == 329 && ((AdjustmentValue)SheetState.arsc.aebs[2]).vov() == 330)
                {
                    adjust1 = width * 14294f / 21600f;
                    adjust2 = height * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[0]).vou()) / 21600f;
                    adjust3 = width * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[1]).vou()) / 21600f;
                    adjust4 = height * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[2]).vou()) / 21600f;
                }
                break;
            // With four entries, the values are taken by position alone, and their ids are not
            // checked.
            case 4:
                adjust1 = width * (System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[0]).vou()) / 21600f);
                adjust2 = height * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[1]).vou()) / 21600f;
                adjust3 = width * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[2]).vou()) / 21600f;
                adjust4 = height * System.Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[3]).vou()) / 21600f;
                break;
            default:
                // Used when there are no entries or more than four. On a 216 by 216 shape these
                // give adjust1 = 142.94, adjust2 = 52.33, adjust3 = 181.06 and adjust4 = 79.05.
                adjust1 = width * 14294f / 21600f;
                adjust2 = height * 5233f / 21600f;
                adjust3 = width * 18106f / 21600f;
                adjust4 = height * 7905f / 21600f;
                break;
        }
        // These steps reduce to simple aliases: boxInset works out to adjust4, shaftOffset to
        // adjust2, headBase to adjust3 and boxEdge to adjust1. headLength is width minus adjust3.
        // With the defaults above, middleSpan = 216 - 158.1 = 57.9 and boxInset = 108 - 28.95 =
        // 79.05.
        middleSpan = height - 2f * adjust4;
        shaftInset = height / 2f - adjust2;
        headLength = width - adjust3;
        bodyWidth = adjust1;
        boxEdge = bodyWidth;
        headBase = width - headLength;
        shaftOffset = height / 2f - shaftInset;
        boxInset = height / 2f - middleSpan / 2f;
        // In either direction, all 11 array slots are filled before AddPolygon is called, and
        // AddPolygon closes the outline back to the first point.
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        System.Drawing.PointF[] points = new System.Drawing.PointF[11];
        // Values 1 and 2 put the box on the left and the tip on the right. Values 3 and 4 mirror
        // that layout. Any other value skips both cases and returns an empty path.
        int direction = SheetState.arrq;
        switch (direction)
        {
            case 1:
            case 2:
                // Vertices run from the top-left corner along the top edge. The box spans x = 0 to
                // boxEdge, the band from boxEdge to headBase spans y = boxInset to height -
                // boxInset, and the head widens to shaftOffset from each edge.
                points[0] = new System.Drawing.PointF(left, top);
                points[1] = new System.Drawing.PointF(left + boxEdge, top);
                points[2] = new System.Drawing.PointF(left + boxEdge, top + boxInset);
                points[3] = new System.Drawing.PointF(left + headBase, top + boxInset);
                points[4] = new System.Drawing.PointF(left + headBase, top + shaftOffset);
                // The tip sits on the right edge at half height, so the outline is symmetric about
                // the horizontal centre line.
                points[5] = new System.Drawing.PointF(left + width, top + height / 2f);
                points[6] = new System.Drawing.PointF(left + headBase, top + height - shaftOffset);
                points[7] = new System.Drawing.PointF(left + headBase, top + height - boxInset);
                points[8] = new System.Drawing.PointF(left + boxEdge, top + height - boxInset);
                points[9] = new System.Drawing.PointF(left + boxEdge, top + height);
                points[10] = new System.Drawing.PointF(left, top + height);
                path.AddPolygon(points);
                break;
            case 3:
            case 4:
                // In the mirrored outline, the box takes the last boxEdge of the width. The head
                // base sits at headLength, which equals width - adjust3, so each x from the first
                // case is reflected about the shape's vertical centre line.
                points[0] = new System.Drawing.PointF(left + width - boxEdge, top);
                points[1] = new System.Drawing.PointF(left + width, top);
                points[2] = new System.Drawing.PointF(left + width, top + height);
                points[3] = new System.Drawing.PointF(left + width - boxEdge, top + height);
                points[4] = new System.Drawing.PointF(left + width - boxEdge, top + height - boxInset);
                points[5] = new System.Drawing.PointF(left + headLength, top + height - boxInset);
                points[6] = new System.Drawing.PointF(left + headLength, top + height - shaftOffset);
                // The tip is on the left edge at half height. Vertices 6 and 8 are the head's
                // lower and upper outer corners.
                points[7] = new System.Drawing.PointF(left, top + height / 2f);
                points[8] = new System.Drawing.PointF(left + headLength, top + shaftOffset);
                points[9] = new System.Drawing.PointF(left + headLength, top + boxInset);
                points[10] = new System.Drawing.PointF(left + width - boxEdge, top + boxInset);
                path.AddPolygon(points);
                break;
        }
        // The path is empty when arrq is outside 1 to 4.
        return path;
    }
}
