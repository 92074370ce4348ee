/// <summary>
/// Draws a diamond outline and places its label in a shrunken rectangle inside it. CreatePath joins
/// the midpoints of the four edges of a width-by-height box anchored at OriginX and OriginY.
/// DrawContent keeps only the central 40% of the style's text bounds, adjusts that rectangle for
/// alignment, outline width and text offset in that order, and passes the result to
/// LabelLayout3.DrawRotatedText.
/// </summary>
internal class DiamondShape3 : ShapePainter2
{
    internal DiamondShape3(RenderContext2 context, float x, float y, ShapeStyle5 info)
        : base(context, x, y, info)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        var path = new System.Drawing.Drawing2D.GraphicsPath();
        var points = new System.Drawing.PointF[4];
        // The vertices go clockwise from the top: with origin (10,20) and size 60 by 40 they are
        // (40,20), (70,40), (40,60) and (10,40).
        points[0] = new System.Drawing.PointF(bounds.Width / 2 + OriginX, OriginY);
        points[1] = new System.Drawing.PointF(bounds.Width + OriginX, bounds.Height / 2 + OriginY);
        points[2] = new System.Drawing.PointF(bounds.Width / 2 + OriginX, bounds.Height + OriginY);
        points[3] = new System.Drawing.PointF(OriginX, bounds.Height / 2 + OriginY);
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[0]);
        path.CloseFigure();
        return path;
    }

    internal override void DrawContent()
    {
        float lineSpacing = 0f;
        var textBounds = this.Info.GetTextBounds();
        var insetX = this.Info.GetTextBounds().Width * 0.3f;
        var textBoundsTop = this.Info.GetTextBounds();
        var insetY = this.Info.GetTextBounds().Height * 0.3f;
        var textWidth = this.Info.GetTextBounds().Width * 0.4f;
        var textHeight = this.Info.GetTextBounds().Height * 0.4f;
        // Insets of 30% on each side leave the middle 40% of the text bounds. For example, bounds
        // at (0,0) sized 200 by 100 become a rectangle at (60,30) sized 80 by 40.
        System.Drawing.RectangleF textRect = new System.Drawing.RectangleF(textBounds.X + insetX, textBoundsTop.Y + insetY, textWidth, textHeight);
        lineSpacing = LabelLayout3.LineSpacing(this.Info.GetFont());

        // Right or right-justified text moves the rectangle right by one line spacing and keeps
        // its width. Left or left-justified text keeps X and loses one line spacing of width. Any
        // other alignment leaves the rectangle unchanged.
        if ((this.Info.GetHorizontalAlignment() == ShapeKind2.Right || this.Info.GetHorizontalAlignment() == ShapeKind2.JustifyRight))
        {
            textRect.X += lineSpacing;
        }
        else if ((this.Info.GetHorizontalAlignment() == ShapeKind2.Left || this.Info.GetHorizontalAlignment() == ShapeKind2.JustifyLeft))
        {
            textRect.Width -= lineSpacing;
        }

        // A visible outline shrinks the rectangle by half the pen width on every side. For
        // example, a 4-unit line removes 2 from each edge, which is 4 from the width and 4 from
        // the height.
        if (!this.Info.GetLine().IsHidden())
        {
            textRect.Inflate(-(this.Info.GetLine().GetWidth() / 2f), -(this.Info.GetLine().GetWidth() / 2f));
        }

        // The text offset is applied after all the shrinking, so it moves the final rectangle
        // without changing its size.
        textRect.X += (float)this.Info.GetTextOffset().GetX();
        textRect.Y += (float)this.Info.GetTextOffset().GetY();
        LabelLayout3.DrawRotatedText(this.Graphics, this.Info, textRect, this.Info.GetText(), this.Info.GetTextFormat(), this.Info.GetFont(), this.Info.GetFontColor(), this.Info.GetHorizontalAlignment(), this.Info.GetVerticalAlignment());
    }
}
