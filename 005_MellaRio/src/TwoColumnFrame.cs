/*
 * Draws a rectangle with two vertical rules at one eighth and seven eighths of its width, then
 * places the element's text in the band between them. Draw fills and strokes with anti-aliasing
 * on. It always calls LayoutContent before restoring the caller's smoothing mode, and it draws the
 * border and rules only when the line is visible.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal class TwoColumnFrame : ShapeBase
{
    internal TwoColumnFrame(RenderContext context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {}
    
    internal override void Draw()
    {
        float x = this.originX;
        float y = this.originY;
        float width = this.element.GetBounds().Width;
        float height = this.element.GetBounds().Height;
        RectangleF bounds = new RectangleF(x, y, width, height);
        SmoothingMode smoothingMode = this.graphics.GetSmoothingMode();
        
        this.graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(bounds);
        Brush brush = BrushFactory.CreatePathBrush(this.element.GetFill(), path);
        Pen pen = BrushFactory.CreatePen(this.element.GetLine());
        
        if (!this.element.GetFill().IsNone())
        {
            this.graphics.FillRectangle(brush, bounds);
        }
        if (!this.element.GetLine().IsNone())
        {
            this.graphics.DrawRectangle(pen, x, y, width, height);
            
            this.graphics.DrawLine(pen, x + width / 8f, y, x + width / 8f, y + height);
            
            this.graphics.DrawLine(pen, x + 7f * width / 8f, y, x + 7f * width / 8f, y + height);
        }
        this.LayoutContent();

        this.graphics.SetSmoothingMode(smoothingMode);
    }
    
    internal override void LayoutContent()
    {
        // Clears any transform left on the graphics, so the text rectangle is placed in
        // untransformed coordinates.
        this.graphics.ResetTransform();
        RectangleF bounds = this.element.GetBounds();
        // The text area is three quarters of the width, and the later shift by an eighth of
        // GetWidth() moves it right. If both widths are 80, the area runs from x+10 to x+70,
        // between the rules.
        RectangleF textBounds = new RectangleF(bounds.X, bounds.Y, bounds.Width * 3f / 4f, bounds.Height);

        if (!this.element.GetLine().IsNone())
        {
            // Shrinks every side by half the line width so the text stays inside the stroked
            // border.
            textBounds.Inflate(-(this.element.GetLine().GetWidth() / 2f), -(this.element.GetLine().GetWidth() / 2f));
        }

        float padding = BrushFactory.GetFontPadding(this.element.GetFont());
        ShapeKind2 alignment = this.element.GetHorizontalAlignment();
        // Near alignments shift the rectangle right by the font padding, and far alignments pull
        // its right edge in by the padding; other alignments leave it as it is.
        switch (alignment)
        {
            case ShapeKind2.Near:
            case ShapeKind2.NearJustified:
                textBounds.X += padding;
                break;
            case ShapeKind2.Far:
            case ShapeKind2.FarJustified:
                textBounds.Width -= padding;
                break;
        }

        textBounds.X += (float)this.element.GetTextMargins().GetLeft() + this.element.GetWidth() / 8f;
        textBounds.Y += (float)this.element.GetTextMargins().GetTop();

        Font font = this.element.GetFont();
        // A rectangle shorter than the font is grown to the font height and kept centred: a height
        // of 10 with a font height of 16 moves Y up by 3 and sets the height to 16.
        if (textBounds.Height < font.Height)
        {
            float offset = (font.Height - textBounds.Height) / 2f;
            textBounds = new RectangleF(textBounds.X, textBounds.Y - offset, textBounds.Width, font.Height);
        }

        BrushFactory.DrawRotatedText(this.graphics, this.element, textBounds, this.element.GetText(), this.element.GetTextDirection(), this.element.GetFont(), this.element.GetFontColor(), alignment, this.element.GetVerticalAlignment());
    }
}
