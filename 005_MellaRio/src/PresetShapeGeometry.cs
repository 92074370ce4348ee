/// <summary>
/// Builds the outline of a vertical arrow with a head at the top and at the bottom, sized to the
/// given rectangle and shifted by the inherited hda and hdb values, which are added to every x and
/// y. The single override reads up to two adjust values from ShapeHost.atkf.afrr to derive the
/// shaft width and the head depth, and falls back to fixed fractions of the rectangle when they are
/// absent. A shaft whose width drops to zero or less can return an early, simpler path. Otherwise
/// ten points are laid out clockwise and joined into one closed figure in a newly created
/// GraphicsPath that is handed back to the caller.
/// </summary>
internal class PresetShapeGeometry : ShapeBase2
{
    // Constructor
    internal PresetShapeGeometry(RenderContext context, float width, float height, ShapeStyle2 style) : base(context, width, height, style)
    {
    }

    // Methods
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF rect)
    {
        int count;
        // bodyWidth is the shaft width, and bodyHeight is rect.Height minus one head depth. Every
        // branch of the switch below assigns both, so the 1f starting values are never used.
        float bodyWidth = 1f;
        float bodyHeight = 1f;
        // Ten slots hold the full outline, and the early-return branches use only the first three
        // or four.
        System.Drawing.PointF[] array = new System.Drawing.PointF[10];
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        // The number of adjust values decides how the two sizes are derived. Each entry is cast to
        // AdjustValue2, so an entry of another type throws InvalidCastException.
        count = ShapeHost.atkf.afrr.Count;
        switch (count)
        {
            case 1:
                {
                    // With one adjust value, its kind from xdo() decides which size it controls:
                    // kind 327 sets the shaft inset, and any other kind sets the head depth.
                    if (((AdjustValue2)ShapeHost.atkf.afrr[0]).xdo() == 327)
                    {
                        // The value divided by 21600 is the inset on each side as a fraction of
                        // the width. For example, 5400 on a width of 200 gives 200 - 2 * 0.25 *
                        // 200 = 100. The head depth keeps its default fraction.
                        bodyWidth = rect.Width - 2f * (System.Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[0]).xdn()) / 21600f) * rect.Width;
                        bodyHeight = rect.Height - rect.Height * 0.20101851f;
                    }
                    else
                    {
                        bodyWidth = rect.Width - 2f * (rect.Width * 0.23685186f);
                        // With one adjust value whose kind is not 327, that single value at index 0
                        // sets the head depth.
                        bodyHeight = rect.Height - System.Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[0]).xdn()) / 21600f * rect.Height;
                    }
                    break;
                }
            case 2:
                {
                    // With two values, index 0 sets the shaft inset and index 1 sets the head
                    // depth, each taken over 21600. For example, 4320 on a height of 100 gives a
                    // head depth of 20 and a bodyHeight of 80.
                    bodyWidth = rect.Width - 2f * (System.Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[0]).xdn()) / 21600f) * rect.Width;
                    bodyHeight = rect.Height - System.Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[1]).xdn()) / 21600f * rect.Height;
                    break;
                }
            default:
                {
                    // With no adjust values, or with three or more, fixed fractions apply. On a
                    // 100 by 100 rectangle, the head depth is about 20.10, so bodyHeight is about
                    // 79.90. Each inset is about 23.69, so bodyWidth is about 52.63.
                    bodyHeight = rect.Height - rect.Height * 0.20101851f;
                    bodyWidth = rect.Width - 2f * (rect.Width * 0.23685186f);
                    break;
                }
        }
        // A non-positive width means the two insets meet or pass each other. The two checks below
        // may return early, and if neither holds, the ten-point outline is still built with
        // crossed inner edges.
        if (bodyWidth <= 0f)
        {
            if (bodyHeight == rect.Width)
            {
                array[0] = new System.Drawing.PointF(this.hda, rect.Height / 2f + this.hdb);
                array[1] = new System.Drawing.PointF(rect.Width + this.hda, this.hdb);
                array[2] = new System.Drawing.PointF(rect.Width + this.hda, rect.Height / 2f + this.hdb);
                array[3] = new System.Drawing.PointF(rect.Width + this.hda, rect.Height + this.hdb);
                graphicsPath.AddLine(array[0], array[2]);
                graphicsPath.AddLine(array[1], array[2]);
                graphicsPath.AddLine(array[2], array[3]);
                return graphicsPath;
            }
            // When bodyHeight is also zero or less, three lines form a triangle from the top-left
            // corner to the middle of the right edge and down to the bottom-left corner. It is
            // returned without CloseFigure.
            if (bodyHeight <= 0f)
            {
                array[0] = new System.Drawing.PointF(this.hda, this.hdb);
                array[1] = new System.Drawing.PointF(rect.Width + this.hda, rect.Height / 2f + this.hdb);
                array[2] = new System.Drawing.PointF(this.hda, rect.Height + this.hdb);
                graphicsPath.AddLine(array[0], array[1]);
                graphicsPath.AddLine(array[1], array[2]);
                graphicsPath.AddLine(array[2], array[0]);
                return graphicsPath;
            }
        }
        // Cases 1, 2, 3 and 4 are identical. Any other value leaves all ten points at the
        // origin, so the path is a degenerate closed figure.
        switch (ShapeHost.atjt)
        {
            case 1:
                {
                    // Point 0, tip 1 and point 2 form the top head, with its base at y =
                    // rect.Height - bodyHeight, which is one head depth down. Points 5, 6 and 7
                    // form the bottom head, with its base at y = bodyHeight. If bodyHeight falls
                    // below half the height, the top base lies below the bottom base and the shaft
                    // edges cross. For example, a height of 100 with a head depth of 60 puts the
                    // bases at 60 and 40.
                    array[0] = new System.Drawing.PointF(this.hda, rect.Height - bodyHeight + this.hdb);
                    array[1] = new System.Drawing.PointF(rect.Width / 2f + this.hda, this.hdb);
                    array[2] = new System.Drawing.PointF(rect.Width + this.hda, rect.Height - bodyHeight + this.hdb);
                    // (rect.Width - bodyWidth) / 2 is the inset on one side. Adding bodyWidth
                    // gives the right shaft edge, so with a width of 100 and a bodyWidth of 52.63,
                    // the shaft runs from about 23.69 to 76.31.
                    array[3] = new System.Drawing.PointF((rect.Width - bodyWidth) / 2f + bodyWidth + this.hda, rect.Height - bodyHeight + this.hdb);
                    array[4] = new System.Drawing.PointF((rect.Width - bodyWidth) / 2f + bodyWidth + this.hda, bodyHeight + this.hdb);
                    array[5] = new System.Drawing.PointF(rect.Width + this.hda, bodyHeight + this.hdb);
                    array[6] = new System.Drawing.PointF(rect.Width / 2f + this.hda, rect.Height + this.hdb);
                    array[7] = new System.Drawing.PointF(this.hda, bodyHeight + this.hdb);
                    array[8] = new System.Drawing.PointF((rect.Width - bodyWidth) / 2f + this.hda, bodyHeight + this.hdb);
                    array[9] = new System.Drawing.PointF((rect.Width - bodyWidth) / 2f + this.hda, rect.Height - bodyHeight + this.hdb);
                    break;
                }
            case 2:
                {
                    array[0] = new System.Drawing.PointF(this.hda, rect.Height - bodyHeight + this.hdb);
                    array[1] = new System.Drawing.PointF(rect.Width / 2f + this.hda, this.hdb);
                    array[2] = new System.Drawing.PointF(rect.Width + this.hda, rect.Height - bodyHeight + this.hdb);
                    array[3] = new System.Drawing.PointF((rect.Width - bodyWidth) / 2f + bodyWidth + this.hda, rect.Height - bodyHeight + this.hdb);
                    array[4] = new System.Drawing.PointF((rect.Width - bodyWidth) / 2f + bodyWidth + this.hda, bodyHeight + this.hdb);
                    array[5] = new System.Drawing.PointF(rect.Width + this.hda, bodyHeight + this.hdb);
                    array[6] = new System.Drawing.PointF(rect.Width / 2f + this.hda, rect.Height + this.hdb);
                    array[7] = new System.Drawing.PointF(this.hda, bodyHeight + this.hdb);
                    array[8] = new System.Drawing.PointF((rect.Width - bodyWidth) / 2f + this.hda, bodyHeight + this.hdb);
                    array[9] = new System.Drawing.PointF((rect.Width - bodyWidth) / 2f + this.hda, rect.Height - bodyHeight + this.hdb);
                    break;
                }
            case 3:
                {
                    array[0] = new System.Drawing.PointF(this.hda, rect.Height - bodyHeight + this.hdb);
                    array[1] = new System.Drawing.PointF(rect.Width / 2f + this.hda, this.hdb);
                    array[2] = new System.Drawing.PointF(rect.Width + this.hda, rect.Height - bodyHeight + this.hdb);
                    array[3] = new System.Drawing.PointF((rect.Width - bodyWidth) / 2f + bodyWidth + this.hda, rect.Height - bodyHeight + this.hdb);
                    array[4] = new System.Drawing.PointF((rect.Width - bodyWidth) / 2f + bodyWidth + this.hda, bodyHeight + this.hdb);
                    array[5] = new System.Drawing.PointF(rect.Width + this.hda, bodyHeight + this.hdb);
                    array[6] = new System.Drawing.PointF(rect.Width / 2f + this.hda, rect.Height + this.hdb);
                    array[7] = new System.Drawing.PointF(this.hda, bodyHeight + this.hdb);
                    array[8] = new System.Drawing.PointF((rect.Width - bodyWidth) / 2f + this.hda, bodyHeight + this.hdb);
                    array[9] = new System.Drawing.PointF((rect.Width - bodyWidth) / 2f + this.hda, rect.Height - bodyHeight + this.hdb);
                    break;
                }
            case 4:
                {
                    array[0] = new System.Drawing.PointF(this.hda, rect.Height - bodyHeight + this.hdb);
                    array[1] = new System.Drawing.PointF(rect.Width / 2f + this.hda, this.hdb);
                    array[2] = new System.Drawing.PointF(rect.Width + this.hda, rect.Height - bodyHeight + this.hdb);
                    array[3] = new System.Drawing.PointF((rect.Width - bodyWidth) / 2f + bodyWidth + this.hda, rect.Height - bodyHeight + this.hdb);
                    array[4] = new System.Drawing.PointF((rect.Width - bodyWidth) / 2f + bodyWidth + this.hda, bodyHeight + this.hdb);
                    array[5] = new System.Drawing.PointF(rect.Width + this.hda, bodyHeight + this.hdb);
                    array[6] = new System.Drawing.PointF(rect.Width / 2f + this.hda, rect.Height + this.hdb);
                    array[7] = new System.Drawing.PointF(this.hda, bodyHeight + this.hdb);
                    array[8] = new System.Drawing.PointF((rect.Width - bodyWidth) / 2f + this.hda, bodyHeight + this.hdb);
                    array[9] = new System.Drawing.PointF((rect.Width - bodyWidth) / 2f + this.hda, rect.Height - bodyHeight + this.hdb);
                    break;
                }
            default:
                {
                    break;
                }
        }
        // The segments run in array order, and the last one returns from point 9 to point 0. Any
        // reordering of the points above changes the outline.
        graphicsPath.AddLine(array[0], array[1]);
        graphicsPath.AddLine(array[1], array[2]);
        graphicsPath.AddLine(array[2], array[3]);
        graphicsPath.AddLine(array[3], array[4]);
        graphicsPath.AddLine(array[4], array[5]);
        graphicsPath.AddLine(array[5], array[6]);
        graphicsPath.AddLine(array[6], array[7]);
        graphicsPath.AddLine(array[7], array[8]);
        graphicsPath.AddLine(array[8], array[9]);
        graphicsPath.AddLine(array[9], array[0]);
        // Closing the figure marks the ten segments as one closed subpath, so fills and joins
        // treat the outline as a single shape.
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
