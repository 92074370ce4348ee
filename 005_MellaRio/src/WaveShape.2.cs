/// <summary>
/// Draws a wave outline whose top and bottom edges are each a single Bezier curve. The wave depth
/// and horizontal shift come from the shape's geometry adjustments, given in units where 21600
/// spans the full height or width. The outline is flipped left to right when the shape's primary
/// and secondary values differ.
/// </summary>
internal class WaveShape : ShapeRenderer6
{
    internal WaveShape(RenderContext2 context, float width, float height, ShapeStyle style)
        : base(context, width, height, style)
    {

    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF rect)
    {
        // The bounds come from the shape itself, so the rect argument does not affect this
        // outline.
        float left = this.Shape.GetLeft();
        float top = this.Shape.GetTop();
        float width = this.Shape.GetWidth();
        float height = this.Shape.GetHeight();
        return CreateWavePath(left, top, width, height);
    }

    private System.Drawing.Drawing2D.GraphicsPath CreateWavePath(float x, float y, float width, float height)
    {
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        float t = 0;
        float m = 0;
        // The adjustment count decides which values are read; any count other than 1 or 2 falls
        // back to defaults.
        int c = this.Shape.Geometry.Adjustments.Count;
        switch (c)
        {
            case 1:
                {
                    PathCommand2 adjustment = (PathCommand2)this.Shape.Geometry.Adjustments[0];
                    // With id 327 the single adjustment is the wave depth and the shift stays
                    // zero; any other id is treated as the shift, paired with the default depth.
                    if (adjustment.GetId() == 327)
                    {
                        // For example, a value of 2160 on a height of 100 gives a depth of 10.
                        t = System.Convert.ToSingle(adjustment.GetValue()) * height / 21600F;
                        m = 0;
                    }
                    else
                    {
                        t = 2880 * height / 21600F;
                        // 10800 is the neutral point, so a value of 12960 on a width of 216 gives
                        // a shift of 21.6, while values below 10800 give a negative shift.
                        m = (System.Convert.ToSingle(adjustment.GetValue()) - 10800) * width / 21600F;
                    }
                }
                break;
            case 2:
                {
                    t = System.Convert.ToSingle(((PathCommand2)this.Shape.Geometry.Adjustments[0]).GetValue()) * height / 21600F;
                    m = (System.Convert.ToSingle(((PathCommand2)this.Shape.Geometry.Adjustments[1]).GetValue()) - 10800) * width / 21600F;
                }
                break;
            default:
                {
                    // The default depth is 2880/21600 of the height, about 13%.
                    t = 2880 * height / 21600F;
                    m = 0;
                }
                break;
        }

        // Each curve covers the width minus twice the shift, so a width of 216 with a shift of
        // 21.6 leaves 172.8.
        float span = width - 2 * System.Math.Abs(m);
        // When the two values differ, the outline is mirrored left to right.
        bool mirrored = false;
        if (this.Shape.GetPrimaryValue() != this.Shape.GetSecondaryValue())
        {
            mirrored = true;
        }

        // A negative shift moves the top curve right to end at the right edge and makes the bottom
        // curve end at the left edge.
        if (m < 0)
        {
            graphicsPath.AddBezier(x + 2 * System.Math.Abs(m), y + t, x + 2 * System.Math.Abs(m) + span / 2, y - 2 * t, x + 2 * System.Math.Abs(m) + span / 2, y + 4 * t, x + width, y + t);
            graphicsPath.AddBezier(x + span, y + height - t, x + span / 2, y + height + 2 * t, x + span / 2, y + height - 4 * t, x, y + height - t);
        }
        else
        {
            // With a zero or positive shift, the top curve starts at the left edge and the bottom
            // curve runs back from the right edge to 2|m|.
            graphicsPath.AddBezier(x, y + t, x + span / 2, y - 2 * t, x + 1 * span / 2, y + 4 * t, x + span, y + t);
            graphicsPath.AddBezier(x + width, y + height - t, x + 2 * System.Math.Abs(m) + 1 * span / 2, y + height + 2 * t, x + 2 * System.Math.Abs(m) + span / 2, y + height - 4 * t, x + 2 * System.Math.Abs(m), y + height - t);
        }
        graphicsPath.CloseFigure();
        if (mirrored)
        {
            // This matrix maps each x to 2x + width minus x, reflecting about the vertical centre
            // line; for x = 10 and width 100, the point at 10 moves to 110.
            using (System.Drawing.Drawing2D.Matrix flip = new System.Drawing.Drawing2D.Matrix(-1, 0, 0, 1, 2 * x + width, 0))
            {
                graphicsPath.Transform(flip);
            }
        }
        return graphicsPath;
    }
}
