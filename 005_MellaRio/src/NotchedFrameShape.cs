/// <summary>
/// Builds a nine-point closed outline: a straight shaft with a triangular head at one end, and a
/// bar running along the opposite edge of the rectangle. Shaft thickness, head width and head
/// height are scaled from the shorter side, either at fixed shares or from three values in
/// ShapeData.armr.mmn. ShapeData.arme picks one of four mirror images, and the points go into the
/// path as a single polygon.
/// </summary>
class NotchedFrameShape : ShapePainter2 {
    internal NotchedFrameShape(RenderContext2 context, float originX, float originY, ShapeStyle5 style) : base(context, originX, originY, style) {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float thickness, headWidth, headHeight;
        // Every size scales from the shorter side. A 200 by 100 rectangle gives size 100, and with
        // no adjustments thickness, headWidth and headHeight are 25 each.
        float size = System.Math.Min(width, height);
        if (ShapeData.armr == null) {
            thickness = size * 0.25f;
            headWidth = size * 0.25f;
            headHeight = size * 0.25f;
        } else if (ShapeData.armr.mmn.Count <= 2) {
            thickness = size * 0.25f;
            headWidth = size * 0.25f;
            headHeight = size * 0.25f;
        } else {
            // Adjustments are stored as fractions of 100000, so 25000 means 0.25 of the shorter
            // side. Indices 0 to 2 are read only when the list holds at least three values.
            thickness = size * (System.Convert.ToSingle(ShapeData.armr.mmn[0]) / 100000f);
            headWidth = size * System.Convert.ToSingle(ShapeData.armr.mmn[1]) / 100000f;
            headHeight = size * System.Convert.ToSingle(ShapeData.armr.mmn[2]) / 100000f;
        }
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        // shift places the shaft so that its centre lines up with the head's tip. The shaft spans
        // width - shift - thickness to width - shift, and its midpoint is width - headWidth. With
        // the defaults above, shift is 12.5, the tip sits at x 175 and the shaft runs from 162.5
        // to 187.5.
        float shift = headWidth - thickness / 2f;
        System.Drawing.PointF[] points = new System.Drawing.PointF[9];
        // Case 1 puts the head at top right pointing up with the bar along the bottom, and case 2
        // mirrors it top to bottom. Case 3 moves the shaft to the left edge with the head at the
        // bottom, and case 4 puts the head at top left. Other arme values leave all nine points at
        // (0,0).
        switch (ShapeData.arme) {
        case 1:
            // For the 200 by 100 example, measured from left and top, the outline runs through
            // (150,25), the tip (175,0), (200,25), then down the shaft to (187.5,100). It
            // continues left to (0,100), up to (0,75), back to (162.5,75) and up the shaft's inner
            // edge to (162.5,25).
            points[0] = new System.Drawing.PointF(left + (width - 2f * headWidth), top + headHeight);
            points[1] = new System.Drawing.PointF(left + (width - headWidth), top);
            points[2] = new System.Drawing.PointF(left + width, top + headHeight);
            points[3] = new System.Drawing.PointF(left + (width - shift), top + headHeight);
            points[4] = new System.Drawing.PointF(left + (width - shift), top + height);
            points[5] = new System.Drawing.PointF(left, top + height);
            points[6] = new System.Drawing.PointF(left, top + (height - thickness));
            points[7] = new System.Drawing.PointF(left + (width - thickness - shift), top + (height - thickness));
            points[8] = new System.Drawing.PointF(left + (width - thickness - shift), top + headHeight);
            break;
        case 2:
            points[0] = new System.Drawing.PointF(left + (width - 2f * headWidth), top + height - headHeight);
            points[1] = new System.Drawing.PointF(left + (width - headWidth), top + height);
            points[2] = new System.Drawing.PointF(left + width, top + height - headHeight);
            points[3] = new System.Drawing.PointF(left + (width - shift), top + height - headHeight);
            points[4] = new System.Drawing.PointF(left + (width - shift), top);
            points[5] = new System.Drawing.PointF(left, top);
            points[6] = new System.Drawing.PointF(left, top + thickness);
            points[7] = new System.Drawing.PointF(left + (width - thickness - shift), top + thickness);
            points[8] = new System.Drawing.PointF(left + (width - thickness - shift), top + height - headHeight);
            break;
        case 3:
            points[0] = new System.Drawing.PointF(left + 2f * headWidth, top + height - headHeight);
            points[1] = new System.Drawing.PointF(left + headWidth, top + height);
            points[2] = new System.Drawing.PointF(left, top + height - headHeight);
            points[3] = new System.Drawing.PointF(left + shift, top + height - headHeight);
            points[4] = new System.Drawing.PointF(left + shift, top);
            points[5] = new System.Drawing.PointF(left + width, top);
            points[6] = new System.Drawing.PointF(left + width, top + thickness);
            points[7] = new System.Drawing.PointF(left + thickness + shift, top + thickness);
            points[8] = new System.Drawing.PointF(left + thickness + shift, top + height - headHeight);
            break;
        case 4:
            points[0] = new System.Drawing.PointF(left + 2f * headWidth, top + headHeight);
            points[1] = new System.Drawing.PointF(left + headWidth, top);
            points[2] = new System.Drawing.PointF(left, top + headHeight);
            points[3] = new System.Drawing.PointF(left + shift, top + headHeight);
            points[4] = new System.Drawing.PointF(left + shift, top + height);
            points[5] = new System.Drawing.PointF(left + width, top + height);
            points[6] = new System.Drawing.PointF(left + width, top + height - thickness);
            points[7] = new System.Drawing.PointF(left + thickness + shift, top + height - thickness);
            points[8] = new System.Drawing.PointF(left + thickness + shift, top + headHeight);
            break;
        }
        // AddPolygon closes the figure from points[8] back to points[0].
        path.AddPolygon(points);
        return path;
    }
}
