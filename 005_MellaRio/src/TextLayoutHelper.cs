/*
 * Lays out text for a render context, drawing it aligned inside a rectangle (optionally rotated
 * about the rectangle's center) and measuring the space it needs. Drawing and measuring share the
 * same split on the absolute rotation angle. Zero uses the rectangle or size directly, 90 swaps
 * width and height, and any other angle measures the unwrapped text and takes the bounding box of
 * its rotated extent. ToStringAlignment turns TextAlignment values into GDI+ StringAlignment for
 * the drawing and aligned measuring paths. MeasureTextLayout also renders text into a scratch
 * bitmap and scans pixel columns to trim the width to the ink actually drawn.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;

internal partial struct TextLayoutHelper
{
    #region Draw

    /// <summary>
    /// Draws the text into the rectangle.
    /// </summary>
    public static void DrawText(RenderContext graphics, Rectangle rect, string text, int rotateAngle, Font font, Color color, TextAlignment horiAlign, TextAlignment vertAlign)
    {
        // Widens the integer rectangle to floats so both overloads share one implementation.
        RectangleF newRect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
        DrawText(graphics, newRect, text, rotateAngle, font, color, horiAlign, vertAlign);
    }

    /// <summary>
    /// Draws the text into the rectangle, rotated around its center.
    /// </summary>
    public static void DrawText(RenderContext graphics, RectangleF rect, string text, int rotateAngle, Font font, Color color, TextAlignment horiAlign, TextAlignment vertAlign)
    {
        // Only Math.Abs of the angle picks the branch, so -90 takes the quarter-turn path like 90,
        // while the sign still sets the direction of the rotation.
        StringFormat sf = new StringFormat();
        sf.Alignment = ToStringAlignment(horiAlign);
        sf.LineAlignment = ToStringAlignment(vertAlign);
        int angle = Math.Abs(rotateAngle);
        if (angle == 0)
        {
            graphics.DrawString(text, font, new SolidBrush(color), rect, sf);
            return;
        }
        if (angle == 90)
        {
            // Moving the origin to the rectangle's center makes the rotation pivot there.
            graphics.TranslateTransform(rect.Left + rect.Width / 2f, rect.Top + rect.Height / 2f);
            graphics.RotateTransform(-rotateAngle);
            // After a quarter turn the box is rebuilt around the origin with width and height
            // swapped, so the text wraps to the original height; a 100×20 box becomes (-10, -50,
            // 20, 100).
            rect = new RectangleF(-rect.Height / 2f, -rect.Width / 2f, rect.Height, rect.Width);
            graphics.DrawString(text, font, new SolidBrush(color), rect, sf);
            // ResetTransform clears the whole transform, not just the translate and rotate applied
            // here.
            graphics.ResetTransform();
            return;
        }
        // Other angles draw on one line, with the box diagonal as the width limit for measuring; a
        // 30×40 box gives 50.
        double diagonal = Math.Sqrt(Math.Pow(rect.Width, 2) + Math.Pow(rect.Height, 2));
        sf.FormatFlags = StringFormatFlags.NoWrap;
        SizeF textSize = graphics.MeasureString(text, font, (int)diagonal, sf);
        graphics.TranslateTransform(rect.Left + rect.Width / 2f, rect.Top + rect.Height / 2f);
        graphics.RotateTransform(-rotateAngle);
        // The drawing rectangle is the measured text size centered on the origin, so the text sits
        // on the box's center.
        RectangleF textRect = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
        graphics.DrawString(text, font, new SolidBrush(color), textRect, sf);
        graphics.ResetTransform();
    }

    #endregion

    #region Measure

    static public Size MeasureTextSize(RenderContext graphics, string text, int rotateAngle, Font font, Size size, TextAlignment horiAlign, TextAlignment vertAlign)
    {
        SizeF newSize = new SizeF(size.Width, size.Height);
        return MeasureTextSize(graphics, text, rotateAngle, font, newSize, horiAlign, vertAlign);
    }

    /// <summary>
    /// Returns the size the text needs at the given rotation within size. A 90-degree angle
    /// measures against the swapped size and swaps the result back, so a 20×60 result is reported
    /// as 60×20.
    /// </summary>
    static public Size MeasureTextSize(RenderContext graphics, string text, int rotateAngle, Font font, SizeF size, TextAlignment horiAlign, TextAlignment vertAlign)
    {
        int angle = Math.Abs(rotateAngle);
        if (angle == 0)
        {
            return MeasureAlignedText(graphics, text, font, size, horiAlign, vertAlign);
        }
        if (angle == 90)
        {
            // The casts drop any fractional part of the size before swapping.
            Size swappedSize = MeasureAlignedText(graphics, text, font, new SizeF((int)size.Height, (int)size.Width), horiAlign, vertAlign);
            return new Size(swappedSize.Height, swappedSize.Width);
        }
        // Measures the text unconstrained from the origin with typographic formatting, then
        // MeasureSize rotates that extent and fits it into size.
        SizeF textSize = graphics.MeasureString(text, font, new PointF(0, 0), new StringFormat(StringFormat.GenericTypographic));
        return MeasureSize(textSize, size, Math.Abs(rotateAngle));
    }

    static public Size MeasureTextSize2(RenderContext graphics, string text, int rotateAngle, Font font, Size size, TextAlignment horiAlign, TextAlignment vertAlign)
    {
        SizeF newSize = new SizeF(size.Width, size.Height);
        return MeasureTextSize2(graphics, text, rotateAngle, font, newSize, horiAlign, vertAlign);
    }

    /// <summary>
    /// Works like MeasureTextSize, but measures through MeasureTextLines, which uses the default
    /// StringFormat rather than the typographic one.
    /// </summary>
    static public Size MeasureTextSize2(RenderContext graphics, string text, int rotateAngle, Font font, SizeF size, TextAlignment horiAlign, TextAlignment vertAlign)
    {
        // A second line feed after a trailing one makes the empty last line count toward the
        // height.
        if (text.EndsWith("\n"))
        {
            text += "\n";
        }
        // calcSize is returned only for a zero angle.
        Size calcSize = MeasureTextLines(graphics, text, font, size, horiAlign, vertAlign);
        int angle = Math.Abs(rotateAngle);
        if (angle == 0)
        {
            return calcSize;
        }
        if (angle == 90)
        {
            Size swappedSize = MeasureTextLines(graphics, text, font, new SizeF((int)size.Height, (int)size.Width), horiAlign, vertAlign);
            return new Size(swappedSize.Height, swappedSize.Width);
        }
        SizeF textSize = graphics.MeasureString(text, font, new PointF(0, 0), new StringFormat(StringFormat.GenericTypographic));
        return MeasureSize(textSize, size, Math.Abs(rotateAngle));
    }

    /// <summary>
    /// Measures with the context's default format and passes both dimensions through
    /// MathHelper.ToInt; MeasureTextOverhang and MeasureMaxLineWidth2 use this as the untrimmed
    /// size.
    /// </summary>
    internal static Size MeasureTextExtent(RenderContext graphics, string text, Font font)
    {
        SizeF textSize = graphics.MeasureString(text, font);
        int width = MathHelper.ToInt(textSize.Width);
        int height = MathHelper.ToInt(textSize.Height);
        return new Size(width, height);
    }

    static public SizeF MeasureUnwrappedTextSize(RenderContext graphics, string text, Font font)
    {
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        // A width limit of int.MaxValue means no line wraps, so the width is that of the longest
        // line.
        SizeF maxWidth = graphics.MeasureString(text, font, int.MaxValue, format);
        int width = MathHelper.ToInt(maxWidth.Width);
        int height = MathHelper.ToInt(maxWidth.Height);
        return new SizeF(width, height);
    }

    static public SizeF MeasureTextLayout(RenderContext graphics, string text, Font font, Size maxSize)
    {
        SizeF newMaxSize = new SizeF(maxSize.Width, maxSize.Height);
        return MeasureTextLayout(graphics, text, font, newMaxSize);
    }

    /// <summary>
    /// Measures the text and trims the width to the pixels that are really drawn.
    /// </summary>
    static public SizeF MeasureTextLayout(RenderContext graphics, string text, Font font, SizeF maxSize)
    {
        maxSize = new SizeF(maxSize.Width, maxSize.Height);
        // The font height serves two purposes: it is the result height for empty text, and 1.5
        // times it is the threshold below that separates one-line from multi-line measurements.
        int emSize = MathHelper.ToInt(graphics.GetFontMetrics().GetHeight(font));
        if (text == null || text.Length == 0)
        {
            return new SizeF(0, emSize);
        }

        Regex defaultRegex = new Regex(@"\s+$");
        Regex newLineRegex = new Regex(Regex.Unescape("\n"));

        if (!newLineRegex.IsMatch(text) && newLineRegex.IsMatch(text.Substring(text.Length - 1)))
        {
            text += Regex.Unescape("\n");
        }

        // This handles text that contains a line feed and has no trailing whitespace. It is
        // measured with trailing spaces, and a result taller than 1.5 lines is returned as it
        // stands.
        if (!defaultRegex.IsMatch(text) && newLineRegex.IsMatch(text))
        {
            SizeF newSize = graphics.MeasureString(text, font, new PointF(0, 0), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
            if (newSize.Height > emSize * 1.5f)
            {
                return newSize;
            }
            // Otherwise the width comes from wrapping the text in carriage returns and subtracting
            // twice the width of a lone one; for example, 40 minus 2×6 gives 28. Both recursive
            // calls end in \r, which the trailing-whitespace regex matches, so they take the
            // bitmap path and do not recurse further.
            String quote = "\r";
            String quotedText = string.Concat(quote, text, quote);
            SizeF measureSize = new SizeF(Int32.MaxValue, Int32.MaxValue);
            SizeF adjustSize = MeasureTextLayout(graphics, quote, font, measureSize);
            SizeF quotedSize = MeasureTextLayout(graphics, quotedText, font, measureSize);
            float fixSize = quotedSize.Width - 2 * adjustSize.Width;
            if (fixSize > 0)
            {
                return new SizeF(fixSize, newSize.Height);
            }
            // A non-positive difference falls back to a fifth of the line height, so a height of
            // 20 gives 4.
            return new SizeF(emSize / 5f, newSize.Height);
        }

        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        SizeF textSize = graphics.MeasureString(text, font, maxSize, format);
        bool appendedLine = false;
        // For a single-line result a line feed is appended and the width limit is widened by one
        // line height before remeasuring. appendedLine then makes the scan below sample a single
        // row.
        if (textSize.Height < emSize * 1.5f)
        {
            text += Regex.Unescape("\n");
            maxSize.Width += emSize;
            textSize = graphics.MeasureString(text, font, maxSize, format);
            appendedLine = true;
        }

        // Zero-height or zero-width measurements are returned without the bitmap scan.
        int height = MathHelper.ToInt(textSize.Height);
        if (height < 1)
        {
            return textSize;
        }
        if (textSize.Width < 1)
        {
            return textSize;
        }

        // The bitmap only covers the right end of the text, where trailing blank space sits. Its
        // width is a tenth of the measured width, with a minimum of 10, so 250 gives 25 and 60
        // gives 10.
        int maxWidth = (int)(textSize.Width * 0.1);
        if (maxWidth < 10)
        {
            maxWidth = 10;
        }

        Bitmap bitmap = new Bitmap(maxWidth, height);
        Graphics bitmapGraphics = Graphics.FromImage(bitmap);
        float textWidth = MathHelper.ToInt(textSize.Width);

        if (appendedLine)
        {
            bitmapGraphics.Clear(Color.White);
            // The text is shifted left by maxWidth - textWidth so its right end lands in the
            // bitmap. Columns are walked from the right, one unit is taken off per column, and the
            // decrement happens before the test, so the scan stops after the first column whose
            // pixel at half the line height has a red value below 255.
            bitmapGraphics.DrawString(text, font, Brushes.Black, maxWidth - textWidth, 0f, format);
            for (int i = maxWidth - 1; i >= 0; i--)
            {
                textWidth--;
                Color color = bitmap.GetPixel(i, emSize / 2);
                if (color.R != 255)
                {
                    break;
                }
            }
        }
        else
        {
            bitmapGraphics.Clear(Color.White);
            // The multi-line scan checks every row of a column and adds the unit back for the
            // first inked column. For example, with maxWidth 10, blank columns 9 to 7 and ink at
            // column 6, the width drops by 3.
            RectangleF textRect = new RectangleF(maxWidth - textWidth, 0f, textWidth, height);
            bitmapGraphics.DrawString(text, font, Brushes.Black, textRect, format);
            for (int i = maxWidth - 1; i >= 0; i--)
            {
                textWidth--;
                int j = 0;
                while (j < height && bitmap.GetPixel(i, j).R == 255)
                {
                    j++;
                }
                if (j < height)
                {
                    textWidth++;
                    break;
                }
            }
        }

        bitmapGraphics.Dispose();
        bitmap.Dispose();
        // If no column holds ink, the width ends up maxWidth below the measured width.
        return new SizeF(textWidth, height);
    }

    /// <summary>
    /// Measures the difference between the plain size of the text and its drawn size.
    /// </summary>
    static public SizeF MeasureTextOverhang(RenderContext graphics, string text, Font font)
    {
        Size maxSize = new Size(Int32.MaxValue, Int32.MaxValue);
        Size measureMaxSize = MeasureTextExtent(graphics, text, font);
        SizeF realSize = MeasureTextLayout(graphics, text, font, maxSize);
        // The difference between the plain extent and the trimmed layout at unlimited size; a
        // positive width is blank space reported beyond the ink.
        return new SizeF(measureMaxSize.Width - realSize.Width, measureMaxSize.Height - realSize.Height);
    }

    /// <summary>
    /// Measures the width of the widest line.
    /// </summary>
    static public float MeasureMaxLineWidth(RenderContext graphics, string text, Font font, bool emptyWidthTyping)
    {
        // Every CR or LF is a separator, so a CRLF pair yields an empty piece between them. The
        // widest piece wins, starting from 0.
        Regex lineRegex = new Regex(@"[\r\n]");
        string[] multipText = lineRegex.Split(text);
        float maxWidth = 0;
        for (int index = 0; index < multipText.Length; index++)
        {
            SizeF calcWidth;
            // When emptyWidthTyping is true the unwrapped typographic width is used; when false,
            // the default MeasureString width is used.
            if (emptyWidthTyping)
            {
                calcWidth = MeasureUnwrappedTextSize(graphics, multipText[index], font);
            }
            else
            {
                calcWidth = graphics.MeasureString(multipText[index], font);
            }
            if (calcWidth.Width > maxWidth)
            {
                maxWidth = calcWidth.Width;
            }
        }
        return maxWidth;
    }

    /// <summary>
    /// Measures the width of the widest line.
    /// </summary>
    static public float MeasureMaxLineWidth2(RenderContext graphics, string text, Font font, bool emptyWidthTyping)
    {
        Regex lineRegex = new Regex(@"[\r\n]");
        string[] multipText = lineRegex.Split(text);
        float maxWidth = 0;
        foreach (string item in multipText)
        {
            SizeF calcWidth;
            if (emptyWidthTyping)
            {
                // When emptyWidthTyping is true this version uses the default-format extent from
                // MeasureTextExtent instead of the typographic one.
                calcWidth = MathHelper.ToSizeF(MeasureTextExtent(graphics, item, font));
            }
            else
            {
                calcWidth = graphics.MeasureString(item, font);
            }
            if (calcWidth.Width > maxWidth)
            {
                maxWidth = calcWidth.Width;
            }
        }
        return maxWidth;
    }

    #endregion

    #region Private

    /// <summary>
    /// Converts the text alignment to a string alignment.
    /// </summary>
    static public StringAlignment ToStringAlignment(TextAlignment alignment)
    {
        // Top maps to Near and Bottom to Far just as Left and Right do, so one mapping serves both
        // axes. Any other value is centered.
        if (alignment == TextAlignment.Center)
        {
            return StringAlignment.Center;
        }
        else if (alignment == TextAlignment.Left || alignment == TextAlignment.Top)
        {
            return StringAlignment.Near;
        }
        else if (alignment == TextAlignment.Right || alignment == TextAlignment.Bottom)
        {
            return StringAlignment.Far;
        }
        else
        {
            return StringAlignment.Center;
        }
    }

    static private Size MeasureAlignedText(RenderContext graphics, string text, Font font, SizeF size, TextAlignment horiAlign, TextAlignment vertAlign)
    {
        // The typographic format leaves out the default layout padding from the measured size.
        StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
        sf.Alignment = ToStringAlignment(horiAlign);
        sf.LineAlignment = ToStringAlignment(vertAlign);

        SizeF textSize = graphics.MeasureString(text, font, size, sf);

        int iWidth = MathHelper.ToInt(textSize.Width);
        int iHeight = MathHelper.ToInt(textSize.Height);
        return new Size(iWidth, iHeight);
    }

    static private Size MeasureTextLines(RenderContext graphics, string text, Font font, SizeF size, TextAlignment horiAlign, TextAlignment vertAlign)
    {
        StringFormat sf = new StringFormat();
        sf.Alignment = ToStringAlignment(horiAlign);
        sf.LineAlignment = ToStringAlignment(vertAlign);

        SizeF textSize = graphics.MeasureString(text, font, size, sf);

        int iWidth = MathHelper.ToInt(textSize.Width);
        int iHeight = MathHelper.ToInt(textSize.Height);
        // When the context is an EmfFlags and the text has line feeds, each line is measured
        // alone, taking the widest width and the summed height. Lines of 30×12 and 50×12 give
        // 50×24.
        if (graphics is EmfFlags && text != null && text.Contains("\n"))
        {
            iWidth = 0;
            iHeight = 0;
            string[] lines = text.Split("\n".ToCharArray());
            foreach (string line in lines)
            {
                SizeF lineSize = graphics.MeasureString(line, font, size, sf);
                // The running integer width is compared with the unrounded line width before being
                // replaced.
                iWidth = iWidth < lineSize.Width ? MathHelper.ToInt(lineSize.Width) : iWidth;
                iHeight += MathHelper.ToInt(lineSize.Height);
            }
        }
        return new Size(iWidth, iHeight);
    }

    /// <summary>
    /// Calculates the bounds of the rotated size, scaled to fit the available size.
    /// </summary>
    /// <param name="size">The size.</param>
    /// <param name="availableSize">Size of the available.</param>
    /// <param name="rotate">The rotate.</param>
    /// <returns></returns>
    static private Size MeasureSize(SizeF size, SizeF availableSize, int rotate)
    {
        // Only the angle modulo 90 is used, so 30, 120 and 210 give the same box. A w×h extent
        // rotated by θ is w·cosθ+h·sinθ wide and w·sinθ+h·cosθ tall, so 100×20 at 30° gives about
        // 96.6×67.3.
        double widthRad = Math.Abs(rotate % 90) / 180.0 * Math.PI;
        double newWidth;
        double newHeight;
        newWidth = size.Width * Math.Cos(widthRad) + size.Height * Math.Sin(widthRad);
        newHeight = size.Width * Math.Sin(widthRad) + size.Height * Math.Cos(widthRad);
        // Scaling keeps the aspect ratio, fitting width first and then height, so the result fits
        // both limits; 96.6×67.3 in 80×100 becomes 80×55.7.
        if (newWidth > availableSize.Width)
        {
            newHeight = availableSize.Width * newHeight / newWidth;    // scale by w 
            newWidth = availableSize.Width;
        }
        if (newHeight > availableSize.Height)
        {
            newWidth = availableSize.Height * newWidth / newHeight;    // scale by h 
            newHeight = availableSize.Height;
        }
        return new Size(MathHelper.ToInt(newWidth), MathHelper.ToInt(newHeight));
    }

    #endregion
}
