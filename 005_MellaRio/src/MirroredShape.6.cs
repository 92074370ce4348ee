/// <summary>
/// Draws a rectangle with two attached line segments that can reach outside the rectangle, and lays
/// its text inside the rectangle part. Three points, taken either from the shape's adjust values or
/// from fixed fractions of the shape size, define the segments. The outline and the text bounds
/// both shift the rectangle by the amount the points overshoot its left or top edge, so the whole
/// figure stays at non-negative local coordinates. When the shape is flipped, the points are
/// mirrored and the shift is taken from the opposite overshoot instead. The constructor also
/// mirrors the shared canvas according to the flip kind.
/// </summary>
internal class MirroredShape : ShapeBase2
{
    internal MirroredShape(RenderContext2 drawData, float diagramX, float diagramY, ShapeInfo slideRun) : base(drawData, diagramX, diagramY, slideRun)
    {
        System.Drawing.Drawing2D.Matrix matrix;
        // Each case composes a mirroring matrix onto the canvas's current transform, so later
        // drawing through this canvas is reflected inside the shape's bounds.
        switch (this.transform.FlipKind)
        {
            case 3:
                // FlipKind 3 maps (x, y) to (W - x, H - y). For example, with bounds 100 by 50,
                // the point (10, 5) lands on (90, 45), which mirrors both axes.
                matrix = new System.Drawing.Drawing2D.Matrix(- 1.0f, 0.0f, 0.0f, - 1.0f, this.transform.GetBounds().Width, this.transform.GetBounds().Height);
                this.canvas.MultiplyTransform(matrix);
            break;
            case 2:
                // FlipKind 2 keeps x and maps y to H - y, which mirrors only the vertical axis.
                matrix = new System.Drawing.Drawing2D.Matrix(1.0f, 0.0f, 0.0f, - 1.0f, 0.0f, this.transform.GetBounds().Height);
                this.canvas.MultiplyTransform(matrix);
            break;
            case 4:
                // FlipKind 4 maps x to W - x and keeps y, which mirrors only the horizontal axis.
                matrix = new System.Drawing.Drawing2D.Matrix(- 1.0f, 0.0f, 0.0f, 1.0f, this.transform.GetBounds().Width, 0.0f);
                this.canvas.MultiplyTransform(matrix);
            break;
            // FlipKind 1 adds no transform, and neither does any value the switch does not list.
            case 1:
                break;
        }
    }

    /// <summary>
    /// Builds the outline as a closed rectangle of the given size plus two open segments, pt0 to
    /// pt2 and then pt2 to pt1. Every point and the rectangle are offset so that points left of or
    /// above the rectangle stay inside the path's positive area.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath CreateOutline(System.Drawing.RectangleF shapeRectangle)
    {
        System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
        float x = shapeRectangle.X;
        float y = shapeRectangle.Y;
        float width = shapeRectangle.Width;
        float height = shapeRectangle.Height;
        float ptX0 = 0.0f;
        float ptY0 = 0.0f;
        float ptX1 = 0.0f;
        float ptY1 = 0.0f;
        float ptX2 = 0.0f;
        float ptY2 = 0.0f;
        // The adjust values are used only when there are at least six of them. A null list or a
        // shorter list falls back to the fixed fractions below.
        if(this.transform.AdjustValues != null)
        {
            if(this.transform.AdjustValues.Values.Count > 5)
            {
                // Each adjust value is a fraction in units of 1/100000 of the transform's width or
                // height. For example, 50000 with a width of 200 gives 100. The pairs are read
                // crosswise: pt0 comes from indices 5 and 4, pt1 from 1 and 0, and pt2 from 3 and
                // 2, with the x value first each time.
                ptX0 = System.Convert.ToSingle(this.transform.AdjustValues.Values[5]) / 100000.0f * this.transform.GetWidth();
                ptY0 = System.Convert.ToSingle(this.transform.AdjustValues.Values[4]) / 100000.0f * this.transform.GetHeight();
                ptX1 = System.Convert.ToSingle(this.transform.AdjustValues.Values[1]) / 100000.0f * this.transform.GetWidth();
                ptY1 = System.Convert.ToSingle(this.transform.AdjustValues.Values[0]) / 100000.0f * this.transform.GetHeight();
                ptX2 = System.Convert.ToSingle(this.transform.AdjustValues.Values[3]) / 100000.0f * this.transform.GetWidth();
                ptY2 = System.Convert.ToSingle(this.transform.AdjustValues.Values[2]) / 100000.0f * this.transform.GetHeight();
            }
            else
            {
                // Default points for a 120 by 80 shape: pt0 is about (-56, 90), pt1 about (-10,
                // 15) and pt2 about (-20, 15), so both segments start left of the rectangle.
                ptX0 = - 0.46667f * this.transform.GetWidth();
                ptY0 = 1.125f * this.transform.GetHeight();
                ptX1 = - 0.08333f * this.transform.GetWidth();
                ptY1 = 0.1875f * this.transform.GetHeight();
                ptX2 = - 0.16667f * this.transform.GetWidth();
                ptY2 = 0.1875f * this.transform.GetHeight();
            }
        }
        else
        {
            ptX0 = - 0.46667f * this.transform.GetWidth();
            ptY0 = 1.125f * this.transform.GetHeight();
            ptX1 = - 0.08333f * this.transform.GetWidth();
            ptY1 = 0.1875f * this.transform.GetHeight();
            ptX2 = - 0.16667f * this.transform.GetWidth();
            ptY2 = 0.1875f * this.transform.GetHeight();
        }
        // The nested conditionals take the minimum of the three x values here and the maximum on
        // the next line; the two y lines do the same. With the defaults for 120 by 80, this gives
        // x0 = -56, x1 = -10, y0 = 15 and y1 = 90.
        float x0 = (ptX2 > ((ptX0 > ptX1) ? ptX1 : ptX0)) ? ((ptX0 > ptX1) ? ptX1 : ptX0) : ptX2;
        float x1 = (ptX2 < ((ptX0 < ptX1) ? ptX1 : ptX0)) ? ((ptX0 < ptX1) ? ptX1 : ptX0) : ptX2;
        float y0 = (ptY2 > ((ptY0 > ptY1) ? ptY1 : ptY0)) ? ((ptY0 > ptY1) ? ptY1 : ptY0) : ptY2;
        float y1 = (ptY2 < ((ptY0 < ptY1) ? ptY1 : ptY0)) ? ((ptY0 < ptY1) ? ptY1 : ptY0) : ptY2;
        // offsetX and offsetY push the figure right and down by any overshoot past the left or top
        // edge. xIncrement and yIncrement hold the overshoot past the right or bottom edge. In the
        // 120 by 80 example, offsetX = 56, offsetY = 0, xIncrement = 0 and yIncrement = 10.
        float offsetX = (x0 < 0.0f) ? - x0 : 0.0f;
        float xIncrement = (x1 > width) ? x1 - width : 0.0f;
        float yIncrement = (y1 > height) ? y1 - height : 0.0f;
        float offsetY = (y0 < 0.0f) ? - y0 : 0.0f;
        // Mirroring x to width - x moves a right-edge overshoot onto the left side, so the offset
        // switches to xIncrement.
        if(this.transform.IsFlippedHorizontally())
        {
            ptX0 = - ptX0 + width;
            ptX1 = - ptX1 + width;
            ptX2 = - ptX2 + width;
            offsetX = xIncrement;
        }
        // In the 120 by 80 example, pt0's y of 90 becomes -10. offsetY becomes yIncrement, which
        // is 10, so the point lands back on y = 0.
        if(this.transform.IsFlippedVertically())
        {
            ptY0 = - ptY0 + height;
            ptY1 = - ptY1 + height;
            ptY2 = - ptY2 + height;
            offsetY = yIncrement;
        }
        // The rectangle keeps the given size and moves only by the offsets, so the segments are
        // the only part of the path that can extend past it.
        System.Drawing.RectangleF rect0 = new System.Drawing.RectangleF(x + offsetX, y + offsetY, width, height);
        gp.AddRectangle(rect0);
        // AddRectangle closes its own figure, so this segment starts a new figure.
        gp.AddLine(x + ptX0 + offsetX, y + ptY0 + offsetY, x + ptX2 + offsetX, y + ptY2 + offsetY);
        // Starting a new figure keeps the second segment as its own open figure, so it is not
        // chained onto the first.
        gp.StartFigure();
        gp.AddLine(x + ptX2 + offsetX, y + ptY2 + offsetY, x + ptX1 + offsetX, y + ptY1 + offsetY);
        return gp;
    }

    /// <summary>
    /// Repeats the point and offset calculation from CreateOutline, using the transform's left,
    /// top, width and height. The text box therefore lines up with the shifted rectangle part of
    /// the outline, not with the segments.
    /// </summary>
    internal override void DrawText()
    {
        float x = this.transform.GetLeft();
        float y = this.transform.GetTop();
        float width = this.transform.GetWidth();
        float height = this.transform.GetHeight();
        float ptX0 = 0.0f;
        float ptY0 = 0.0f;
        float ptX1 = 0.0f;
        float ptY1 = 0.0f;
        float ptX2 = 0.0f;
        float ptY2 = 0.0f;
        if(this.transform.AdjustValues != null)
        {
            if(this.transform.AdjustValues.Values.Count > 5)
            {
                ptX0 = System.Convert.ToSingle(this.transform.AdjustValues.Values[5]) / 100000.0f * this.transform.GetWidth();
                ptY0 = System.Convert.ToSingle(this.transform.AdjustValues.Values[4]) / 100000.0f * this.transform.GetHeight();
                ptX1 = System.Convert.ToSingle(this.transform.AdjustValues.Values[1]) / 100000.0f * this.transform.GetWidth();
                ptY1 = System.Convert.ToSingle(this.transform.AdjustValues.Values[0]) / 100000.0f * this.transform.GetHeight();
                ptX2 = System.Convert.ToSingle(this.transform.AdjustValues.Values[3]) / 100000.0f * this.transform.GetWidth();
                ptY2 = System.Convert.ToSingle(this.transform.AdjustValues.Values[2]) / 100000.0f * this.transform.GetHeight();
            }
            else
            {
                ptX0 = - 0.46667f * this.transform.GetWidth();
                ptY0 = 1.125f * this.transform.GetHeight();
                ptX1 = - 0.08333f * this.transform.GetWidth();
                ptY1 = 0.1875f * this.transform.GetHeight();
                ptX2 = - 0.16667f * this.transform.GetWidth();
                ptY2 = 0.1875f * this.transform.GetHeight();
            }
        }
        else
        {
            ptX0 = - 0.46667f * this.transform.GetWidth();
            ptY0 = 1.125f * this.transform.GetHeight();
            ptX1 = - 0.08333f * this.transform.GetWidth();
            ptY1 = 0.1875f * this.transform.GetHeight();
            ptX2 = - 0.16667f * this.transform.GetWidth();
            ptY2 = 0.1875f * this.transform.GetHeight();
        }
        float x0 = (ptX2 > ((ptX0 > ptX1) ? ptX1 : ptX0)) ? ((ptX0 > ptX1) ? ptX1 : ptX0) : ptX2;
        float x1 = (ptX2 < ((ptX0 < ptX1) ? ptX1 : ptX0)) ? ((ptX0 < ptX1) ? ptX1 : ptX0) : ptX2;
        float y0 = (ptY2 > ((ptY0 > ptY1) ? ptY1 : ptY0)) ? ((ptY0 > ptY1) ? ptY1 : ptY0) : ptY2;
        float y1 = (ptY2 < ((ptY0 < ptY1) ? ptY1 : ptY0)) ? ((ptY0 < ptY1) ? ptY1 : ptY0) : ptY2;
        float offsetX = (x0 < 0.0f) ? - x0 : 0.0f;
        float xIncrement = (x1 > width) ? x1 - width : 0.0f;
        float yIncrement = (y1 > height) ? y1 - height : 0.0f;
        float offsetY = (y0 < 0.0f) ? - y0 : 0.0f;
        if(this.transform.IsFlippedHorizontally())
        {
            ptX0 = - ptX0 + width;
            ptX1 = - ptX1 + width;
            ptX2 = - ptX2 + width;
            offsetX = xIncrement;
        }
        if(this.transform.IsFlippedVertically())
        {
            ptY0 = - ptY0 + height;
            ptY1 = - ptY1 + height;
            ptY2 = - ptY2 + height;
            offsetY = yIncrement;
        }
        // The text box covers only the rectangle part, at the same offsets the outline uses.
        System.Drawing.RectangleF effectiveBounds = new System.Drawing.RectangleF(x + offsetX, y + offsetY, width, height);
        if(!this.transform.GetLine().IsNone())
        {
            // Shrinking by half the line width on every side keeps the text inside the stroke,
            // which is centred on the rectangle edge.
            effectiveBounds.Inflate(-(this.transform.GetLine().GetWidth() / 2.0f), -(this.transform.GetLine().GetWidth() / 2.0f));
        }
        // The indent from the text format adjusts the box by alignment. Left and Justified move X
        // right but keep Width, so the whole box slides. Right and Distributed shorten Width. Any
        // other alignment leaves the box unchanged.
        float indent = BrushFactory3.GetIndent(this.transform.GetTextFormat());
        if((this.transform.GetAlignment() == TokenKind7.Left) || (this.transform.GetAlignment() == TokenKind7.Justified))
        {
            effectiveBounds.X += indent;
        }
        else if((this.transform.GetAlignment() == TokenKind7.Right) || (this.transform.GetAlignment() == TokenKind7.Distributed))
        {
            effectiveBounds.Width -= indent;
        }
        // All text properties come from the transform. Only the bounds are computed here.
        BrushFactory3.DrawText(this.canvas, this.transform, effectiveBounds, this.transform.GetText(), this.transform.GetFont(), this.transform.GetTextFormat(), this.transform.GetTextColor(), this.transform.GetAlignment(), this.transform.GetTextOptions());
    }
}
