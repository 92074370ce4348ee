/// <summary>
/// Draws a bent arrow whose outline rises from a bottom-left leg, curves over the top and runs down
/// a right stem into a downward-pointing head, with proportions set as fixed fractions of the
/// bounds. Before any path is built, the constructor hands Canvas a flip or half-turn matrix chosen
/// by ShapeHost.aurq and sized from the autq() frame, so the same path can come out mirrored or
/// rotated.
/// </summary>
internal class FlippedShape : ShapeBase {
    internal FlippedShape(RenderContext context, float left, float top, ShapeStyle style) : base(context, left, top, style) {
        // System.Drawing matrices map x' = m11·x + m21·y + dx and y' = m12·x + m22·y + dy. Case 2
        // sends y to Height − y, case 3 sends both axes, and case 4 sends x to Width − x; any
        // other value passes no matrix.
        switch (ShapeHost.aurq) {
        case 2: {
            float scaleX = 1f;
            float shearY = 0f;
            float shearX = 0f;
            float scaleY = -1f;
            float offsetX = 0f;
            System.Drawing.RectangleF frame = ShapeHost.autq();
            System.Drawing.Drawing2D.Matrix flipVertical = new System.Drawing.Drawing2D.Matrix(scaleX, shearY, shearX, scaleY, offsetX, frame.Height);
            Canvas.__n6b86b273ff34fce19d6b804e(flipVertical);
            break;
        }
        case 3: {
            System.Drawing.Drawing2D.Matrix rotateHalf = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, ShapeHost.autq().Width, ShapeHost.autq().Height);
            Canvas.__n6b86b273ff34fce19d6b804e(rotateHalf);
            break;
        }
        case 4: {
            System.Drawing.Drawing2D.Matrix flipHorizontal = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, ShapeHost.autq().Width, 0f);
            Canvas.__n6b86b273ff34fce19d6b804e(flipHorizontal);
            break;
        }
        }
    }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float stemWidth = 0f;
        float innerTop = 0f;
        float headWidth = 0f;
        float headHeight = 0f;
        float cornerRadiusX = 0f;
        float cornerRadiusY = 0f;
        float headBase = 0f;
        // On a 100×100 box, the stem is 28 wide and the head is 56 wide and 28 high, with its tip
        // at y 66. The outer corner ellipse has radii 40 by 36.
        stemWidth = width * 0.28f;
        innerTop = height * 0.26f;
        headWidth = width * 0.28f;
        headHeight = height * 0.28f;
        cornerRadiusX = width * 0.4f;
        cornerRadiusY = height * 0.36f;
        headBase = height * 0.66f;
        // headWidth is zero only when width is zero. stemWidth then falls back to a quarter of
        // ShapeHost.ausx().ayem(), and the head collapses.
        if (headWidth == 0f) {
            stemWidth = ShapeHost.ausx().ayem() / 4f;
            headHeight = 0f;
        }
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        // stemOffset centres the stem under the head. In the example it is 28 − 14 = 14, which
        // places the stem from x 58 to 86 and the head from 44 to 100.
        float stemOffset = headWidth - stemWidth / 2f;
        float rightArcLeft = left + (width - cornerRadiusX - stemOffset);
        float innerRadiusX = cornerRadiusX - stemWidth;
        float innerRadiusY = cornerRadiusY - innerTop;
        path.AddArc(left, top, cornerRadiusX * 2f, cornerRadiusY * 2f, 180f, 90f);
        path.AddLine(left + cornerRadiusX, top, rightArcLeft, top);
        path.AddArc(rightArcLeft - cornerRadiusX, top, 2f * cornerRadiusX, 2f * cornerRadiusY, 270f, 90f);
        path.AddLine(left + (width - stemOffset), top + cornerRadiusY, left + (width - stemOffset), top + (headBase - headHeight));
        path.AddLine(left + (width - stemOffset), top + (headBase - headHeight), left + width, top + (headBase - headHeight));
        path.AddLine(left + width, top + (headBase - headHeight), left + (width - headWidth), top + headBase);
        path.AddLine(left + (width - headWidth), top + headBase, left + width - 2f * headWidth, top + (headBase - headHeight));
        path.AddLine(left + width - 2f * headWidth, top + (headBase - headHeight), left + (width - 2f * headWidth) + stemOffset, top + (headBase - headHeight));
        // Negative sweeps trace the inner curve back leftwards. Its radii are the outer radii
        // minus stemWidth and innerTop, 12 by 10 in the example.
        path.AddArc(rightArcLeft - innerRadiusX, top + innerTop, 2f * innerRadiusX, 2f * innerRadiusY, 0f, -90f);
        path.AddArc(left + stemWidth, top + innerTop, 2f * innerRadiusX, 2f * innerRadiusY, 270f, -90f);
        // The vertical leg uses cornerRadiusY as its y offset, so it joins the arcs whatever the
        // shape's aspect ratio.
        path.AddLine(left + stemWidth, top + cornerRadiusY, left + stemWidth, top + height);
        path.AddLine(left + stemWidth, top + height, left, top + height);
        path.AddLine(left, top + height, left, top + cornerRadiusY);
        path.CloseFigure();
        return path;
    }
}
