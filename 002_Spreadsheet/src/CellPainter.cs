/*
 * Static GDI+ helpers paint one spreadsheet cell: a background fill, border and grid lines, an
 * image, and text that is laid out and may be turned a quarter turn. GetBorderEdges turns a
 * CellStyle into six edge descriptors, and DrawBorders reads them in a fixed order: left, right,
 * top, bottom, then the two diagonals. SetTextLayout fills a StringFormat and a text rectangle,
 * and DrawRotatedText then draws into them. Its no-wrap path calls MeasureTextWidth, which builds
 * on MeasureText and MeasureTextBounds. Each drawing method that sets a clip resets it before
 * returning, so the caller's Graphics is left with no clip.
 */
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;
using System.Drawing;
using Font = System.Drawing.Font;
using System.Drawing.Drawing2D;

internal class CellPainter
{
    /// <summary>
    /// Fills the whole bounds, limited to clipBounds only when that rectangle has positive width
    /// and height. An empty color falls back to white, so the cell still covers whatever was drawn
    /// beneath it.
    /// </summary>
    public static void FillCellBackground(Graphics graphics, Rectangle bounds, Rectangle clipBounds, Color color)
    {
        if (clipBounds.Width > 0 && clipBounds.Height > 0)
        {
            graphics.SetClip(clipBounds);
        }
        if (color.IsEmpty)
        {
            color = Color.White;
        }
        SolidBrush brush = new SolidBrush(color);
        graphics.FillRectangle(brush, bounds);
        graphics.ResetClip();
        brush.Dispose();
    }

    /// <summary>
    /// Builds six edges by casting 0 to 5 to BorderType. DrawBorders treats indexes 0 to 3 as left,
    /// right, top and bottom, and 4 and 5 as the diagonals.
    /// </summary>
    public static BorderStyleInfo[] GetBorderEdges(CellStyle style, Color gridColor, bool showGridLines)
    {
        BorderStyleInfo[] edges = new BorderStyleInfo[6];
        for (int i = 0; i < 6; i++)
        {
            edges[i].Style = style.GetBorderLineType((BorderType)i);
            edges[i].Color = style.GetBorderColor((BorderType)i);
        }
        // Only the four sides get the grid-line fallback, never the diagonals. A side with no
        // border of its own becomes a thin gridColor line, but only when grid lines are shown and
        // the style's ForegroundColor is empty.
        for (int i = 0; i < 4; i++)
        {
            if (edges[i].Style == BorderLineType.None && showGridLines && style.ForegroundColor.IsEmpty)
            {
                edges[i].Style = BorderLineType.Thin;
                edges[i].Color = gridColor;
            }
        }
        return edges;
    }

    public static void DrawBorders(Graphics graphics, Rectangle bounds, Rectangle clipBounds, BorderStyleInfo[] borders)
    {
        // A zero-width or zero-height cell, or an array whose length is not six, draws nothing and
        // never touches the clip.
        if (bounds.Height == 0 || bounds.Width == 0)
        {
            return;
        }
        if (borders.Length != 6)
        {
            return;
        }
        // One pen is reused for every edge, and each drawn edge sets its dash style, color and
        // width before drawing.
        DashStyle dashStyle = DashStyle.Solid;
        float width = 0f;
        Pen pen = new Pen(Color.Black);
        if (clipBounds.Width > 0 && clipBounds.Height > 0)
        {
            graphics.SetClip(clipBounds);
        }
        PointF start;
        PointF end;

        // left edge
        if (borders[0].Style != BorderLineType.None)
        {
            CellStyle.GetDashStyle(borders[0].Style, ref dashStyle, ref width);
            pen.DashStyle = dashStyle;
            pen.Color = borders[0].Color;
            pen.Width = width;
            // A pen is centred on its line, so a line wider than one pixel is moved right by half
            // its width to stay inside the cell. For example, width 3 at Left 10 is drawn at x
            // 11.5 and covers 10 to 13.
            if (width > 1f)
            {
                start = new PointF(bounds.Left + width / 2f, (float)bounds.Bottom);
                end = new PointF(bounds.Left + width / 2f, (float)bounds.Top);
            }
            else
            {
                start = new PointF((float)bounds.Left, (float)bounds.Bottom);
                end = new PointF((float)bounds.Left, (float)bounds.Top);
            }
            graphics.DrawLine(pen, start, end);
        }

        // right edge
        if (borders[1].Style != BorderLineType.None)
        {
            CellStyle.GetDashStyle(borders[1].Style, ref dashStyle, ref width);
            pen.DashStyle = dashStyle;
            pen.Color = borders[1].Color;
            pen.Width = width;
            // The right and bottom edges are not moved inward, so a thick line there straddles the
            // cell boundary.
            start = new PointF((float)bounds.Right, (float)bounds.Bottom);
            end = new PointF((float)bounds.Right, (float)bounds.Top);
            graphics.DrawLine(pen, start, end);
        }

        // top edge
        if (borders[2].Style != BorderLineType.None)
        {
            CellStyle.GetDashStyle(borders[2].Style, ref dashStyle, ref width);
            pen.DashStyle = dashStyle;
            pen.Color = borders[2].Color;
            pen.Width = width;
            // This applies the same half-width shift downward as the left edge, keeping a thick
            // top line inside the cell.
            if (width > 1f)
            {
                start = new PointF((float)bounds.Left, bounds.Top + width / 2f);
                end = new PointF((float)bounds.Right, bounds.Top + width / 2f);
            }
            else
            {
                start = new PointF((float)bounds.Left, (float)bounds.Top);
                end = new PointF((float)bounds.Right, (float)bounds.Top);
            }
            graphics.DrawLine(pen, start, end);
        }

        // bottom edge
        if (borders[3].Style != BorderLineType.None)
        {
            CellStyle.GetDashStyle(borders[3].Style, ref dashStyle, ref width);
            pen.DashStyle = dashStyle;
            pen.Color = borders[3].Color;
            pen.Width = width;
            start = new PointF((float)bounds.Left, (float)bounds.Bottom);
            end = new PointF((float)bounds.Right, (float)bounds.Bottom);
            graphics.DrawLine(pen, start, end);
        }

        // diagonal from top left to bottom right
        if (borders[4].Style != BorderLineType.None)
        {
            CellStyle.GetDashStyle(borders[4].Style, ref dashStyle, ref width);
            pen.DashStyle = dashStyle;
            pen.Color = borders[4].Color;
            pen.Width = width;
            // The diagonals run corner to corner and get no width shift.
            start = new PointF((float)bounds.Left, (float)bounds.Top);
            end = new PointF((float)bounds.Right, (float)bounds.Bottom);
            graphics.DrawLine(pen, start, end);
        }

        // diagonal from bottom left to top right
        if (borders[5].Style != BorderLineType.None)
        {
            CellStyle.GetDashStyle(borders[5].Style, ref dashStyle, ref width);
            pen.DashStyle = dashStyle;
            pen.Color = borders[5].Color;
            pen.Width = width;
            start = new PointF((float)bounds.Left, (float)bounds.Bottom);
            end = new PointF((float)bounds.Right, (float)bounds.Top);
            graphics.DrawLine(pen, start, end);
        }

        graphics.ResetClip();
        pen.Dispose();
    }

    /// <summary>
    /// A null image draws nothing. Along each axis where the image fits, the destination shrinks to
    /// the image size, so the image sits top-left at its native size. Along an axis where the image
    /// is larger, it is squeezed to the cell. For example, a 40x20 image in a 30x50 cell is drawn
    /// into 30x20.
    /// </summary>
    public static void DrawCellImage(Graphics graphics, Rectangle bounds, Rectangle clipBounds, Image image)
    {
        if (image == null)
        {
            return;
        }
        int imageWidth = image.Width;
        int imageHeight = image.Height;
        if (imageWidth <= bounds.Width)
        {
            bounds.Width = imageWidth;
        }
        if (imageHeight <= bounds.Height)
        {
            bounds.Height = imageHeight;
        }
        if (clipBounds.Width > 0 && clipBounds.Height > 0)
        {
            graphics.SetClip(clipBounds);
        }
        graphics.DrawImage(image, bounds, new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
        graphics.ResetClip();
    }

    /// <summary>
    /// Results come back through the ref parameters, and the given format is changed in place.
    /// Horizontal codes 0 and 1 map to Near, 2 to Center, and anything else to Far. Vertical code 0
    /// maps to Near, 1 to Center, and anything else to Far.
    /// </summary>
    public static void SetTextLayout(Graphics graphics, Rectangle bounds, string text, int verticalAlignment, int horizontalAlignment, bool wrapText, int rotation, TextDirectionType textDirection, Font font, ref float textWidth, ref RectangleF textBounds, ref StringFormat format)
    {
        textWidth = bounds.Width;
        format.Trimming = StringTrimming.None;
        // Rotated text ignores the alignment codes and returns before textBounds is assigned, so
        // the caller's rectangle stays unchanged. Its alignments apply in the rotated frame that
        // DrawRotatedText sets up.
        if (rotation != 0)
        {
            if (!wrapText)
            {
                format.FormatFlags |= StringFormatFlags.NoWrap;
            }
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Far;
            return;
        }

        if (horizontalAlignment == 0 || horizontalAlignment == 1)
        {
            format.Alignment = StringAlignment.Near;
        }
        else if (horizontalAlignment == 2)
        {
            format.Alignment = StringAlignment.Center;
        }
        else
        {
            format.Alignment = StringAlignment.Far;
        }

        if (verticalAlignment == 0)
        {
            format.LineAlignment = StringAlignment.Near;
        }
        else if (verticalAlignment == 1)
        {
            format.LineAlignment = StringAlignment.Center;
        }
        else
        {
            format.LineAlignment = StringAlignment.Far;
        }

        // With DirectionRightToLeft set, Near alignment starts the text at the rectangle's right
        // side, overriding the horizontal code.
        if (textDirection == TextDirectionType.RightToLeft)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            format.Alignment = StringAlignment.Near;
        }

        if (wrapText)
        {
            textWidth = bounds.Width;
            textBounds = (RectangleF)bounds;
            return;
        }
        // Unwrapped text gets a rectangle as wide as the measured text rather than the cell, so it
        // can run past the cell's right edge. For example, 120-pixel text in an 80-pixel cell gets
        // a 120-wide rectangle.
        format.FormatFlags |= StringFormatFlags.NoWrap;
        textWidth = MeasureTextWidth(graphics, text, font);
        RectangleF layout = (RectangleF)bounds;
        layout.Width = textWidth;
        textBounds = layout;
    }

    /// <summary>
    /// Only unrotated text is clipped to clipBounds. Any nonzero rotation is drawn as a quarter
    /// turn, and only its sign picks the direction.
    /// </summary>
    public static void DrawRotatedText(Graphics graphics, RectangleF bounds, RectangleF clipBounds, string text, StringFormat format, Font font, Color color, int rotation)
    {
        SolidBrush brush = new SolidBrush(color);
        if (rotation == 0)
        {
            graphics.SetClip(clipBounds);
            graphics.DrawString(text, font, brush, bounds, format);
            graphics.ResetClip();
        }
        else if (rotation > 0)
        {
            // This moves the origin to the bottom-left corner and turns -90 degrees so the text
            // reads upward. Width and height are swapped because the rotated x axis runs along the
            // cell's height.
            graphics.TranslateTransform(bounds.Left, bounds.Top + bounds.Height);
            graphics.RotateTransform(-90f);
            bounds = new RectangleF(0f, 0f, bounds.Height, bounds.Width);
            graphics.DrawString(text, font, brush, bounds, format);
            // ResetTransform clears the whole transform, including any transform the caller had
            // set.
            graphics.ResetTransform();
        }
        else
        {
            // This moves the origin to the top-right corner and turns 90 degrees so the text reads
            // downward, again swapping width and height.
            graphics.TranslateTransform(bounds.Left + bounds.Width, bounds.Top);
            graphics.RotateTransform(90f);
            bounds = new RectangleF(0f, 0f, bounds.Height, bounds.Width);
            graphics.DrawString(text, font, brush, bounds, format);
            graphics.ResetTransform();
        }
        brush.Dispose();
    }

    public static RectangleF MeasureText(Graphics graphics, string text, Font font)
    {
        // Measuring happens inside a fixed 1000 by 1000 layout box at the origin, so results are
        // bounded by that box.
        return MeasureTextBounds(graphics, text, font, new RectangleF(0f, 0f, 1000f, 1000f));
    }

    public static RectangleF MeasureTextBounds(Graphics graphics, string text, Font font, RectangleF layout)
    {
        StringFormat format = new StringFormat();
        // A single character range covering the whole string gives the tight bounds of the drawn
        // glyphs, returned from that range's region.
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
        Region[] regions = new Region[1];
        format.SetMeasurableCharacterRanges(ranges);
        regions = graphics.MeasureCharacterRanges(text, font, layout, format);
        layout = regions[0].GetBounds(graphics);
        return layout;
    }

    public static int MeasureTextWidth(Graphics graphics, string text, Font font)
    {
        // Adding 1 before truncating rounds up partial pixels. For example, a right edge of 57.3
        // becomes 58.
        return (int)(MeasureText(graphics, text, font).Right + 1f);
    }

    /// <summary>
    /// This refines the measured width by rendering. The text plus a suffix string is drawn into a
    /// 32 by 1 white bitmap, placed so it ends near the bitmap's right edge. The y offset of minus
    /// half the font height makes the single pixel row cut through the glyphs.
    /// </summary>
    public static int MeasureRotatedTextWidth(Graphics graphics, string text, Font font)
    {
        Bitmap bitmap = new Bitmap(32, 1, graphics);
        SizeF size = MeasureText(graphics, text, font).Size;
        Graphics bitmapGraphics = Graphics.FromImage(bitmap);
        int width = (int)size.Width;
        // Without a Graphics for the bitmap, the unrefined measured width is returned.
        if (bitmapGraphics == null)
        {
            return width;
        }
        bitmapGraphics.Clear(Color.White);
        bitmapGraphics.DrawString(text + Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("\u0C6F", 11), font, Brushes.Black, (float)(32 - width), (float)(-font.Height / 2));
        // The width drops by one for each column scanned from the right, including the first
        // column whose red channel is not 255, where the scan returns. If all 32 columns are
        // white, the result is the measured width minus 32.
        for (int x = 31; x >= 0; x--)
        {
            width--;
            Color pixel = bitmap.GetPixel(x, 0);
            if (pixel.R != 255)
            {
                return width;
            }
        }
        return width;
    }
}
