/// <summary>
/// Builds GraphicsPath outlines for two ShapeElement subclasses: a rectangle whose corners are
/// rounded in diagonal pairs, and a five-vertex outline made by cutting one corner off a rectangle.
/// Both take their size from element.arlw.mls, where each value is a fraction of the shorter side
/// of the bounds in units of 1/100000. The size defaults to 0.16 of that side when arlw is null or
/// the list is empty. Both return a plain rectangle when the size is not positive, and element.arlj
/// selects which corners are affected. The pentagon class also overrides LayoutContent to place
/// text through ShapeGeometry2.DrawRotatedText.
/// </summary>
internal class RoundCornerRectangleShape : ShapeElement
{
    internal RoundCornerRectangleShape(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style)
    {
    }

    /// <summary>
    /// Returns the outline for bounds. The first radius rounds one diagonal pair of corners and the
    /// optional second radius rounds the other pair; element.arlj decides which diagonal gets
    /// which.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
    {
        System.Drawing.RectangleF firstArc = new System.Drawing.RectangleF();
        System.Drawing.RectangleF secondArc = new System.Drawing.RectangleF();
        float firstRadius = 0F;
        float secondRadius = 0F;
        System.Drawing.PointF[] points = new System.Drawing.PointF[6];
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        if (element.arlw == null)
        {
            // Default when no adjustment object is present. For example, bounds of 200x100 give
            // 100 * 0.16 = 16 for the first radius and no second radius.
            firstRadius = System.Math.Min(bounds.Width, bounds.Height) * 0.16F;
            secondRadius = 0F;
        }
        else if (element.arlw.mls.Count <= 0)
        {
            firstRadius = System.Math.Min(bounds.Width, bounds.Height) * 0.16F;
            secondRadius = 0F;
        }
        else
        {
            // Values are scaled by 1/100000 of the shorter side. With bounds of 200x100, mls[0] =
            // 50000 gives 100 * 50000 / 100000 = 50, which turns the short ends into half circles.
            firstRadius = System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(element.arlw.mls[0]) / 100000F;
            // A second radius exists only when the list holds at least two values; otherwise those
            // corners stay square.
            secondRadius = element.arlw.mls.Count > 1 ? System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(element.arlw.mls[1]) / 100000F : 0F;
        }

        // With no positive first radius and no second radius, nothing is rounded, so the bounds
        // rectangle is returned directly.
        if (firstRadius <= 0F && secondRadius == 0F)
        {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }

        // AddArc takes the bounding box of the full ellipse, so each arc box is a 2r square. Both
        // boxes start at the top-left corner and are moved corner by corner below, so the order of
        // the X/Y updates matters.
        firstArc = new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(firstRadius * 2, firstRadius * 2));
        secondArc = new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(secondRadius * 2, secondRadius * 2));

        // Both radii are set, so all four corners are arcs, and GraphicsPath draws the straight
        // edges between consecutive arcs.
        if (firstRadius != 0F && secondRadius != 0F)
        {
            int orientation = element.arlj;
            switch (orientation)
            {
                // The arcs are added clockwise from the top-left corner. The first radius is used
                // at top-left and bottom-right, and the second at top-right and bottom-left.
                case 1:
                case 3:
                    path.AddArc(firstArc, 180, 90);
                    secondArc.X = bounds.Right - (secondRadius * 2);
                    path.AddArc(secondArc, 270, 90);
                    firstArc.X = bounds.Right - (firstRadius * 2);
                    firstArc.Y = bounds.Bottom - (firstRadius * 2);
                    path.AddArc(firstArc, 0, 90);
                    secondArc.X = bounds.Left;
                    secondArc.Y = bounds.Bottom - (secondRadius * 2);
                    path.AddArc(secondArc, 90, 90);
                    break;
                // The same clockwise walk with the radii swapped: the second radius is used at
                // top-left and bottom-right, and the first at top-right and bottom-left.
                case 2:
                case 4:
                    path.AddArc(secondArc, 180, 90);
                    firstArc.X = bounds.Right - (firstRadius * 2);
                    path.AddArc(firstArc, 270, 90);
                    secondArc.X = bounds.Right - (secondRadius * 2);
                    secondArc.Y = bounds.Bottom - (secondRadius * 2);
                    path.AddArc(secondArc, 0, 90);
                    firstArc.X = bounds.Left;
                    firstArc.Y = bounds.Bottom - (firstRadius * 2);
                    path.AddArc(firstArc, 90, 90);
                    break;
            }
        }
        else if (firstRadius != 0F)
        {
            // Only the first radius is set, so one diagonal pair is rounded and the other two
            // corners are drawn as square line joins.
            int orientation = element.arlj;
            switch (orientation)
            {
                case 1:
                case 3:
                    // Rounds top-left and bottom-right. The points are the arc tangent ends and
                    // the square corners; points[0] is where the top-left arc ends, (x + r, y).
                    points[0] = new System.Drawing.PointF(firstRadius + bounds.X, bounds.Y);
                    points[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
                    points[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - firstRadius);
                    points[3] = new System.Drawing.PointF(bounds.Right - firstRadius, bounds.Bottom);
                    points[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
                    points[5] = new System.Drawing.PointF(bounds.X, firstRadius + bounds.Y);
                    path.AddArc(firstArc, 180, 90);
                    path.AddLine(points[0], points[1]);
                    path.AddLine(points[1], points[2]);
                    firstArc.X = bounds.Right - (firstRadius * 2);
                    firstArc.Y = bounds.Bottom - (firstRadius * 2);
                    path.AddArc(firstArc, 0, 90);
                    path.AddLine(points[3], points[4]);
                    path.AddLine(points[4], points[5]);
                    break;
                case 2:
                case 4:
                    // Rounds top-right and bottom-left. With r = 16 and bounds (0, 0, 200, 100),
                    // the top edge runs from (0, 0) to (184, 0) before the top-right arc.
                    points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
                    points[1] = new System.Drawing.PointF(bounds.Right - firstRadius, bounds.Y);
                    points[2] = new System.Drawing.PointF(bounds.Right, firstRadius + bounds.Y);
                    points[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
                    points[4] = new System.Drawing.PointF(firstRadius + bounds.X, bounds.Bottom);
                    points[5] = new System.Drawing.PointF(bounds.X, bounds.Bottom - firstRadius);
                    path.AddLine(points[0], points[1]);
                    firstArc.X = bounds.Right - (firstRadius * 2);
                    path.AddArc(firstArc, 270, 90);
                    path.AddLine(points[2], points[3]);
                    path.AddLine(points[3], points[4]);
                    firstArc.X = bounds.Left;
                    firstArc.Y = bounds.Bottom - (firstRadius * 2);
                    path.AddArc(firstArc, 90, 90);
                    path.AddLine(points[5], points[0]);
                    break;
            }
        }
        else
        {
            // Only the second radius is set, and it lands on the diagonal opposite to where the
            // first radius would go. Orientations 1 and 3 round top-right and bottom-left,
            // matching where the second radius sits when both are set.
            int orientation = element.arlj;
            switch (orientation)
            {
                case 1:
                case 3:
                    points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
                    points[1] = new System.Drawing.PointF(bounds.Right - secondRadius, bounds.Y);
                    points[2] = new System.Drawing.PointF(bounds.Right, secondRadius + bounds.Y);
                    points[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
                    points[4] = new System.Drawing.PointF(secondRadius + bounds.X, bounds.Bottom);
                    points[5] = new System.Drawing.PointF(bounds.X, bounds.Bottom - secondRadius);
                    path.AddLine(points[0], points[1]);
                    secondArc.X = bounds.Right - (secondRadius * 2);
                    path.AddArc(secondArc, 270, 90);
                    path.AddLine(points[2], points[3]);
                    path.AddLine(points[3], points[4]);
                    secondArc.X = bounds.Left;
                    secondArc.Y = bounds.Bottom - (secondRadius * 2);
                    path.AddArc(secondArc, 90, 90);
                    path.AddLine(points[5], points[0]);
                    break;
                case 2:
                case 4:
                    // Orientations 2 and 4 round top-left and bottom-right with the second radius.
                    points[0] = new System.Drawing.PointF(secondRadius + bounds.X, bounds.Y);
                    points[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
                    points[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - secondRadius);
                    points[3] = new System.Drawing.PointF(bounds.Right - secondRadius, bounds.Bottom);
                    points[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
                    points[5] = new System.Drawing.PointF(bounds.X, secondRadius + bounds.Y);
                    path.AddArc(secondArc, 180, 90);
                    path.AddLine(points[0], points[1]);
                    path.AddLine(points[1], points[2]);
                    secondArc.X = bounds.Right - (secondRadius * 2);
                    secondArc.Y = bounds.Bottom - (secondRadius * 2);
                    path.AddArc(secondArc, 0, 90);
                    path.AddLine(points[3], points[4]);
                    path.AddLine(points[4], points[5]);
                    break;
            }
        }

        // CloseFigure adds the closing segment back to the figure's start. In the branches whose
        // last line ends at points[5], this is the short join to the start of the first arc.
        path.CloseFigure();
        return path;
    }
}

/// <summary>
/// A rectangle outline with one corner replaced by a 45-degree cut, which gives five vertices.
/// </summary>
internal class PentagonShape5 : ShapeElement
{
    internal PentagonShape5(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style)
    {
    }

    /// <summary>
    /// Returns the cut-corner outline. The cut length is measured the same way as the
    /// rounded-rectangle radius, and element.arlj selects the corner.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
    {
        System.Drawing.PointF[] points = default;
        int orientation = default;
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        float cutSize;
        if (element.arlw == null)
        {
            cutSize = System.Math.Min(bounds.Width, bounds.Height) * 0.16F;
        }
        else if (element.arlw.mls.Count > 0)
        {
            // For example, bounds of 100x60 with mls[0] = 25000 give a cut of 60 * 25000 / 100000
            // = 15 along both adjoining edges.
            cutSize = System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(element.arlw.mls[0]) / 100000F;
        }
        else
        {
            cutSize = System.Math.Min(bounds.Width, bounds.Height) * 0.16F;
        }

        // A zero or negative cut leaves nothing to remove, so the else branch returns the bounds
        // rectangle.
        if (!(cutSize <= 0F))
        {
            points = new System.Drawing.PointF[5];
            orientation = element.arlj;
            switch (orientation)
            {
                // Orientation 1 cuts the top-right corner. With bounds (0, 0, 100, 60) and the
                // default cut of 9.6, the points are (0,0), (90.4,0), (100,9.6), (100,60) and
                // (0,60).
                case 1:
                    points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
                    points[1] = new System.Drawing.PointF(bounds.Right - cutSize, bounds.Y);
                    points[2] = new System.Drawing.PointF(bounds.Right, cutSize + bounds.Y);
                    points[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
                    points[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
                    break;
                // Orientation 2 cuts the bottom-right corner.
                case 2:
                    points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
                    points[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
                    points[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - cutSize);
                    points[3] = new System.Drawing.PointF(bounds.Right - cutSize, bounds.Bottom);
                    points[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
                    break;
                // Orientation 3 cuts the bottom-left corner.
                case 3:
                    points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
                    points[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
                    points[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
                    points[3] = new System.Drawing.PointF(cutSize + bounds.X, bounds.Bottom);
                    points[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom - cutSize);
                    break;
                // Orientation 4 cuts the top-left corner. The points still run clockwise, starting
                // just after the cut.
                case 4:
                    points[0] = new System.Drawing.PointF(cutSize + bounds.X, bounds.Y);
                    points[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
                    points[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
                    points[3] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
                    points[4] = new System.Drawing.PointF(bounds.X, cutSize + bounds.Y);
                    break;
                default:
                    break;
            }
        }
        else
        {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }

        // Joins the five points in order, with the last line returning to points[0], which forms a
        // single closed pentagon.
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[0]);
        path.CloseFigure();
        return path;
    }

    internal override void LayoutContent()
    {
        // The text rectangle starts 10 units to the right of originX at originY, and its width and
        // height are taken from element.armr().
        ShapeGeometry2.DrawRotatedText(graphics, element, new System.Drawing.RectangleF(originX + 10F, originY, element.armr().Width, element.armr().Height), element.arng(), element.arna(), element.armu(), element.armv(), element.armw(), element.army());
    }
}
