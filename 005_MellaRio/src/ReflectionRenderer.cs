/// <summary>
/// Draws a rectangle, a slanted segment and a vertical line set by four adjustment values, then
/// draws the shape's text inside the rectangle. The constructor first multiplies a mirror matrix
/// into the renderer's transform according to Flip (2 vertical, 3 both, 4 horizontal), so all later
/// drawing is mirrored. Render and RenderContent compute the same geometry. Both shift the
/// rectangle right or down by as much as the segment reaches past its left or top edge. Render
/// finishes by calling RenderContent, so both must keep the same shift rules or the text will drift
/// off the rectangle.
/// </summary>
class ReflectionRenderer: ShapeBase {
    internal ReflectionRenderer(RenderContext element, float width, float height, ShapeStyle part): base(element, width, height, part) {
        switch (DialSettings.Flip) {
            case 4:
                // Maps x to Width - x. With a width of 100, x = 10 lands at 90. Any other Flip
                // value leaves the transform unchanged.
                System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, DialSettings.Bounds().Width, 0);
                ShapeRenderer.MultiplyTransform(matrix);
                break;

            case 3:
                matrix = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, DialSettings.Bounds().Width, DialSettings.Bounds().Height);
                ShapeRenderer.MultiplyTransform(matrix);
                break;

            case 2:
                matrix = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0, DialSettings.Bounds().Height);
                ShapeRenderer.MultiplyTransform(matrix);
                break;
        }
    }
    internal override void Render() {
        System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
        float x = DialSettings.Left();
        float y = DialSettings.Top();
        float w = DialSettings.Width();
        float h = DialSettings.Height();
        float xa = 0;
        float xd = 0;
        float ya = 0;
        float yd = 0;
        // With no adjustments, the defaults on a 120 by 80 shape give xa = -10, xd = -46, ya = 15
        // and yd = 90.
        if (DialSettings.Adjustments == null) {
            xa = -0.08333f * DialSettings.Width();
            xd = -0.38333f * DialSettings.Width();
            ya = 0.1875f * DialSettings.Height();
            yd = 1.125f * DialSettings.Height();
        }
        else if (DialSettings.Adjustments.Values.Count > 3) {
            // Indexes 0 to 3 are read, so the list must hold at least four values. Indexes
            // 1 and 3 scale by width, 0 and 2 by height.
            xa = System.Convert.ToSingle(DialSettings.Adjustments.Values[1])/100000 * DialSettings.Width();
            xd = System.Convert.ToSingle(DialSettings.Adjustments.Values[3])/100000 * DialSettings.Width();
            ya = System.Convert.ToSingle(DialSettings.Adjustments.Values[0])/100000 * DialSettings.Height();
            yd = System.Convert.ToSingle(DialSettings.Adjustments.Values[2])/100000 * DialSettings.Height();
        }
        else {
            xa = -0.08333f * DialSettings.Width();
            xd = -0.38333f * DialSettings.Width();
            ya = 0.1875f * DialSettings.Height();
            yd = 1.125f * DialSettings.Height();
        }

        // These four values bound the segment relative to the shape's top-left corner.
        float left = xa > xd ? xd : xa;
        float right = xa < xd ? xd : xa;
        float top = ya > yd ? yd : ya;
        float bottom = ya < yd ? yd : ya;
        float dx = 0;
        float growX = 0;
        float dy = 0;
        float growY = 0;
        // With the defaults above, left = -46 gives dx = 46, and bottom = 90 > 80 gives growY =
        // 10. The top edge (15) and right edge (-10) need no shift.
        if (left < 0) {
            dx = -left;
        }

        if (right > w) {
            growX = right - w;
        }

        if (bottom > h) {
            growY = bottom - h;
        }

        if (top < 0) {
            dy = -top;
        }

        // Mirroring across the width turns an overhang past the right edge into one past the left
        // edge, so the right-side overhang growX becomes the shift.
        if (DialSettings.FlipHorizontal()) {
            xa = -xa + w;
            xd = -xd + w;
            dx = growX;
        }

        if (DialSettings.FlipVertical()) {
            ya = -ya + h;
            yd = -yd + h;
            dy = growY;
        }

        // The brush is built from a path of this same rectangle, so its fill is sized to the area
        // actually filled.
        System.Drawing.RectangleF rc = new System.Drawing.RectangleF(x + dx, y + dy, w, h);
        System.Drawing.Drawing2D.GraphicsPath fillPath = new System.Drawing.Drawing2D.GraphicsPath();
        fillPath.AddRectangle(rc);
        System.Drawing.Brush brush = GraphicsHelper.CreateBrush(DialSettings.Fill(), fillPath);
        System.Drawing.Pen pen = GraphicsHelper.CreatePen(DialSettings.Line());
        // Only the fill is skipped when there is none. Both lines below are always drawn with the
        // pen.
        if (!DialSettings.Fill().IsNone()) {
            gp.AddRectangle(rc);
            ShapeRenderer.FillPath(brush, gp);
        }

        // The first line is the segment from (xa, ya) to (xd, yd). The second is vertical at xa
        // and spans the rectangle's full height.
        ShapeRenderer.DrawLine(pen, x + xa + dx, y + ya + dy, x + xd + dx, y + yd + dy);
        ShapeRenderer.DrawLine(pen, x + xa + dx, y + dy, x + xa + dx, y + h + dy);
        this.RenderContent();
    }
    internal override void RenderContent() {
        float x = DialSettings.Left();
        float y = DialSettings.Top();
        float w = DialSettings.Width();
        float h = DialSettings.Height();
        float xa = 0;
        float xd = 0;
        float ya = 0;
        float yd = 0;
        if (DialSettings.Adjustments == null) {
            xa = -0.08333f * DialSettings.Width();
            xd = -0.38333f * DialSettings.Width();
            ya = 0.1875f * DialSettings.Height();
            yd = 1.125f * DialSettings.Height();
        }
        else if (DialSettings.Adjustments.Values.Count > 3) {
            xa = System.Convert.ToSingle(DialSettings.Adjustments.Values[1])/100000 * DialSettings.Width();
            xd = System.Convert.ToSingle(DialSettings.Adjustments.Values[3])/100000 * DialSettings.Width();
            ya = System.Convert.ToSingle(DialSettings.Adjustments.Values[0])/100000 * DialSettings.Height();
            yd = System.Convert.ToSingle(DialSettings.Adjustments.Values[2])/100000 * DialSettings.Height();
        }
        else {
            xa = -0.08333f * DialSettings.Width();
            xd = -0.38333f * DialSettings.Width();
            ya = 0.1875f * DialSettings.Height();
            yd = 1.125f * DialSettings.Height();
        }

        float left = xa > xd ? xd : xa;
        float right = xa < xd ? xd : xa;
        float top = ya > yd ? yd : ya;
        float bottom = ya < yd ? yd : ya;
        float dx = 0;
        float growX = 0;
        float dy = 0;
        float growY = 0;
        if (left < 0) {
            dx = -left;
        }

        if (right > w) {
            growX = right - w;
        }

        if (bottom > h) {
            growY = bottom - h;
        }

        if (top < 0) {
            dy = -top;
        }

        // Only the shift is swapped here, because the text needs just the rectangle's position. It
        // must match Render's dx and dy so the text lands in the drawn rectangle.
        if (DialSettings.FlipHorizontal()) {
            dx = growX;
        }

        if (DialSettings.FlipVertical()) {
            dy = growY;
        }

        System.Drawing.RectangleF rc = new System.Drawing.RectangleF(x + dx, y + dy, w, h);
        // Shrinks each side by half the stroke width so the text stays inside the outline. A
        // 4-unit line trims 2 units per side.
        if (!DialSettings.Line().IsNone()) {
            rc.Inflate(-(DialSettings.Line().Width() / 2f), -(DialSettings.Line().Width() / 2f));
        }

        float margin = GraphicsHelper.GetMargin(DialSettings.TextFrame());
        // For Left or UpLeft, the box moves right by the margin while its width stays the same.
        // For Right or UpRight, the box narrows from the right instead.
        if (DialSettings.Direction() == ArrowDirection.Left || DialSettings.Direction() == ArrowDirection.UpLeft) {
            rc.X += margin;
        }
        else if (DialSettings.Direction() == ArrowDirection.Right || DialSettings.Direction() == ArrowDirection.UpRight) {
            rc.Width -= margin;
        }

        GraphicsHelper.DrawText(ShapeRenderer, DialSettings, rc, DialSettings.Paragraphs(), DialSettings.TextStyle(), DialSettings.TextFrame(), DialSettings.Alignment(), DialSettings.Direction(), DialSettings.Anchor());
    }
}
