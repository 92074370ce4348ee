/*
 * Draws text as a series of outlined, filled copies stepped from a point or rectangle toward the
 * negated offset, and measures such text with room for the pen. A Set method chooses the fill
 * (solid color or caller's brush), pen and offset, which both drawing methods read. Measuring uses
 * PathLayoutHelper and returns false on failure.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OutlinedTextPainter : TextPainterBase {
    protected Color FillColor;
    protected Color PenColor;
    protected int PenWidth;
    protected int OffsetX;
    protected int OffsetY;
    protected Brush FillBrush;
    protected bool UseSolidColor;

    /// <summary>
    /// Pen width defaults to 2 and both offsets start at zero, so drawing before a Set call
    /// produces no copies.
    /// </summary>
    public OutlinedTextPainter() {
        this.PenWidth = 2;
        this.FillBrush = null;
        this.UseSolidColor = true;
    }

    public void SetColorStyle(
        Color fillColor, Color penColor,
        int penWidth, int offsetX, int offsetY
    ) {
        this.FillColor = fillColor;
        this.UseSolidColor = true;
        this.PenColor = penColor;
        this.PenWidth = penWidth;
        this.OffsetX = offsetX;
        this.OffsetY = offsetY;
        return;
    }

    public void SetBrushStyle(
        Brush fillBrush, Color penColor,
        int penWidth, int offsetX, int offsetY
    ) {
        this.FillBrush = fillBrush;
        this.UseSolidColor = false;
        this.PenColor = penColor;
        this.PenWidth = penWidth;
        this.OffsetX = offsetX;
        this.OffsetY = offsetY;
        return;
    }

    public bool DrawTextOutlineAtPoint(RenderContext graphics, FontFamily fontFamily, FontStyle fontStyle, int emSize, string text, Point point, StringFormat format) {
        GraphicsPath path = null;
        // The copy count is the smaller of the two absolute offsets. If either offset is zero, no
        // copy is drawn and the method still returns true.
        int steps = Math.Abs(this.OffsetX);
        if (Math.Abs(this.OffsetX) > Math.Abs(this.OffsetY)) {
            steps = Math.Abs(this.OffsetY);
        }
        for (int step = 0; step < steps; ++step) {
            path = new GraphicsPath();
            // Copy number step is shifted by step * -offset / steps, using integer division. For
            // OffsetX 4 and OffsetY 2 there are 2 copies, at shifts (0, 0) and (-2, -1), so the
            // last copy stops one step short of the full negated offset.
            path.AddString(text, fontFamily, (int)fontStyle, (float)emSize, new Point(point.X + step * -this.OffsetX / steps, point.Y + step * -this.OffsetY / steps), format);
            Pen pen = new Pen(this.PenColor, (float)this.PenWidth);
            pen.LineJoin = LineJoin.Round;
            // For each copy, in order of increasing shift, a new round-joined pen and then the
            // fill are passed to the same RenderContext call.
            graphics.__n5feceb66ffc86f38d952786c(pen, path);
            if (this.UseSolidColor) {
                graphics.__n5feceb66ffc86f38d952786c(new SolidBrush(this.FillColor), path);
            } else {
                graphics.__n5feceb66ffc86f38d952786c(this.FillBrush, path);
            }
        }
        return true;
    }

    public bool DrawTextOutlineInRect(RenderContext graphics, FontFamily fontFamily, FontStyle fontStyle, int emSize, string text, Rectangle rectangle, StringFormat format) {
        GraphicsPath path = null;
        int steps = Math.Abs(this.OffsetX);
        if (Math.Abs(this.OffsetX) > Math.Abs(this.OffsetY)) {
            steps = Math.Abs(this.OffsetY);
        }
        for (int step = 0; step < steps; ++step) {
            path = new GraphicsPath();
            path.AddString(text, fontFamily, (int)fontStyle, (float)emSize, new Rectangle(rectangle.X + step * -this.OffsetX / steps, rectangle.Y + step * -this.OffsetY / steps, rectangle.Width, rectangle.Height), format);
            Pen pen = new Pen(this.PenColor, (float)this.PenWidth);
            pen.LineJoin = LineJoin.Round;
            graphics.__n5feceb66ffc86f38d952786c(pen, path);
            if (this.UseSolidColor) {
                graphics.__n5feceb66ffc86f38d952786c(new SolidBrush(this.FillColor), path);
            } else {
                graphics.__n5feceb66ffc86f38d952786c(this.FillBrush, path);
            }
        }
        return true;
    }

    public bool MeasureTextAtPoint(
        RenderContext graphics, FontFamily fontFamily, FontStyle fontStyle, int emSize, string text, Point point, StringFormat format,
        ref float width, ref float height
    ) {
        GraphicsPath path = new GraphicsPath();
        path.AddString(text, fontFamily, (int)fontStyle, (float)emSize, point, format);

        // The width and height outputs are seeded with the point's coordinates and then adjusted
        // by ComputePathOffset. A false from it or from ConvertToPixels makes the method return
        // false.
        width = point.X;
        height = point.Y;
        if (!PathLayoutHelper.ComputePathOffset(graphics, path, ref width, ref height)) {
            return false;
        }
        float penOffset = 0f;
        float penHeight = 0f;
        if (!PathLayoutHelper.ConvertToPixels(graphics, (float)this.PenWidth, 0f, ref penOffset, ref penHeight)) {
            return false;
        }
        // The pen width converted to pixels is added to both width and height, using only the
        // first converted value.
        width += penOffset;
        height += penOffset;
        return true;
    }

    public bool MeasureTextInRect(
        RenderContext graphics, FontFamily fontFamily, FontStyle fontStyle, int emSize, string text, Rectangle rectangle, StringFormat format,
        ref float width, ref float height
    ) {
        GraphicsPath path = new GraphicsPath();
        path.AddString(text, fontFamily, (int)fontStyle, (float)emSize, rectangle, format);

        // Here the outputs are seeded with the rectangle's size rather than its position, before
        // the same offset and pen adjustments.
        width = rectangle.Width;
        height = rectangle.Height;
        if (!PathLayoutHelper.ComputePathOffset(graphics, path, ref width, ref height)) {
            return false;
        }
        float penOffset = 0f;
        float penHeight = 0f;
        if (!PathLayoutHelper.ConvertToPixels(graphics, (float)this.PenWidth, 0f, ref penOffset, ref penHeight)) {
            return false;
        }
        width += penOffset;
        height += penOffset;
        return true;
    }
}
