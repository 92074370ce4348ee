/*
 * Measures text through a RenderContext and rounds the results to whole pixels for layout, and can
 * draw text as a vertical column of characters. The rotated measurements pick a strategy by
 * absolute angle: at 0 they measure the text aligned in its box, and at 90 they measure in a box
 * with width and height swapped. Other angles take the box around the rotated, unwrapped text and
 * shrink it to fit the bounds. MeasureWrappedText corrects the GDI+ width by drawing the tail of
 * the text into a small bitmap and trimming blank columns at the right; it also uses arrow markers
 * to size whitespace and single lines. The Sized overloads only convert an integer Size to SizeF
 * and forward.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;

/// <summary>
/// Holds no instance state; every member is static.
/// </summary>
internal struct TextMeasurer
{
    /// <summary>
    /// The strategy depends on the absolute angle, so -90 and 90 measure the same. At 0 it returns
    /// the aligned measurement; at 90 it measures in a swapped box and swaps the result back; at
    /// 255 it stacks one 'W' height per character; any other angle goes through FitRotatedSize
    /// using an unwrapped typographic measurement.
    /// </summary>
    public static Size MeasureRotatedText(RenderContext context, string text, int angle, Font font, SizeF size, TextAlignment horizontalAlignment, TextAlignment verticalAlignment)
    {
        Size alignedSize = MeasureAlignedText(context, text, font, size, horizontalAlignment, verticalAlignment);
        int absoluteAngle = Math.Abs(angle);
        if (absoluteAngle == 0)
        {
            return alignedSize;
        }
        if (absoluteAngle == 90)
        {
            // The bounds are cast to int before swapping, so fractional parts are dropped.
            // Example: a 40x120 box measures the text in 120x40, and a 110x30 result is returned
            // as 30x110.
            Size turnedSize = MeasureAlignedText(context, text, font, new SizeF((int)size.Height, (int)size.Width), horizontalAlignment, verticalAlignment);
            return new Size(turnedSize.Height, turnedSize.Width);
        }
        if (absoluteAngle == 255)
        {
            // Width is that of a single 'W', and height is text.Length times its height, so a
            // 5-character string with a 14-pixel 'W' gives 70.
            Size characterSize = MeasureText(context, "W", font);
            characterSize.Height = text.Length * characterSize.Height;
            return characterSize;
        }
        // Measured from the origin with no layout box, so the text is not wrapped before rotation.
        SizeF textSize = context.MeasureString(text, font, new PointF(0, 0), new StringFormat(StringFormat.GenericTypographic));
        return FitRotatedSize(textSize, size, Math.Abs(angle));
    }

    /// <summary>
    /// Uses the default StringFormat plus MeasureTrailingSpaces, so trailing blanks count toward
    /// width. MeasureAlignedLayout instead uses the typographic format without that flag.
    /// </summary>
    private static Size MeasureAlignedText(RenderContext context, string text, Font font, SizeF size, TextAlignment horizontalAlignment, TextAlignment verticalAlignment)
    {
        StringFormat format = new StringFormat();
        format.Alignment = ToStringAlignment(horizontalAlignment);
        format.LineAlignment = ToStringAlignment(verticalAlignment);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        SizeF textSize = context.MeasureString(text, font, size, format);
        int width = MathHelper.RoundToInt(textSize.Width);
        int height = MathHelper.RoundToInt(textSize.Height);
        return new Size(width, height);
    }

    /// <summary>
    /// Takes the axis-aligned box around the text rotated by the angle modulo 90, so 135 behaves as
    /// 45, then shrinks that box proportionally to fit the bounds.
    /// </summary>
    private static Size FitRotatedSize(SizeF textSize, SizeF bounds, int angle)
    {
        double radians = Math.Abs(angle % 90) / 180d * Math.PI;
        double width = textSize.Width * Math.Cos(radians) + textSize.Height * Math.Sin(radians);
        double height = textSize.Width * Math.Sin(radians) + textSize.Height * Math.Cos(radians);
        // Example: 100x20 text at 30 degrees gives about 96.6x67.3. With 80-wide bounds the height
        // becomes 80*67.3/96.6, about 55.7, and the width becomes 80. The height check then runs
        // on these already scaled values.
        if (width > bounds.Width)
        {
            height = bounds.Width * height / width;
            width = bounds.Width;
        }
        if (height > bounds.Height)
        {
            width = bounds.Height * width / height;
            height = bounds.Height;
        }
        return new Size(MathHelper.RoundToInt(width), MathHelper.RoundToInt(height));
    }

    /// <summary>
    /// Uses the context's default measurement with no layout box or format and rounds each
    /// dimension on its own.
    /// </summary>
    internal static Size MeasureText(RenderContext context, string text, Font font)
    {
        SizeF textSize = context.MeasureString(text, font);
        int width = MathHelper.RoundToInt(textSize.Width);
        int height = MathHelper.RoundToInt(textSize.Height);
        return new Size(width, height);
    }

    /// <summary>
    /// Uses the same angle dispatch as MeasureRotatedText, but with typographic formatting. It has
    /// no case for 255, so that angle falls through to FitRotatedSize.
    /// </summary>
    public static Size MeasureRotatedLayout(RenderContext context, string text, int angle, Font font, SizeF size, TextAlignment horizontalAlignment, TextAlignment verticalAlignment)
    {
        int absoluteAngle = Math.Abs(angle);
        if (absoluteAngle == 0)
        {
            return MeasureAlignedLayout(context, text, font, size, horizontalAlignment, verticalAlignment);
        }
        if (absoluteAngle == 90)
        {
            // MeasureAlignedSizedText forwards to MeasureAlignedLayout, so the 90 case keeps the
            // same typographic format as the 0 case.
            Size turnedSize = MeasureAlignedSizedText(context, text, font, new Size((int)size.Height, (int)size.Width), horizontalAlignment, verticalAlignment);
            return new Size(turnedSize.Height, turnedSize.Width);
        }
        SizeF textSize = context.MeasureString(text, font, new PointF(0, 0), new StringFormat(StringFormat.GenericTypographic));
        return FitRotatedSize(textSize, size, Math.Abs(angle));
    }

    private static Size MeasureAlignedLayout(RenderContext context, string text, Font font, SizeF size, TextAlignment horizontalAlignment, TextAlignment verticalAlignment)
    {
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.Alignment = ToStringAlignment(horizontalAlignment);
        format.LineAlignment = ToStringAlignment(verticalAlignment);
        SizeF textSize = context.MeasureString(text, font, size, format);
        int width = MathHelper.RoundToInt(textSize.Width);
        int height = MathHelper.RoundToInt(textSize.Height);
        return new Size(width, height);
    }

    /// <summary>
    /// Passing int.MaxValue as the width stops lines from wrapping. The rounded values are returned
    /// as SizeF.
    /// </summary>
    public static SizeF MeasureUnboundedText(RenderContext context, string text, Font font)
    {
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        SizeF textSize = context.MeasureString(text, font, int.MaxValue, format);
        int width = MathHelper.RoundToInt(textSize.Width);
        int height = MathHelper.RoundToInt(textSize.Height);
        return new SizeF(width, height);
    }

    /// <summary>
    /// Null or empty text gets zero width and one line of height. All-whitespace text is sized by
    /// comparing it with arrow markers. Other text is measured by GDI+ and then trimmed of blank
    /// pixel columns at its right edge.
    /// </summary>
    public static SizeF MeasureWrappedText(RenderContext context, string text, Font font, SizeF layoutSize)
    {
        layoutSize = new SizeF(layoutSize.Width, layoutSize.Height);
        int lineHeight = MathHelper.RoundToInt(context.GetFontMetrics().GetLineHeight(font));
        if (text == null || text.Length == 0)
        {
            return new SizeF(0, lineHeight);
        }
        Regex nonSpacePattern = new Regex(@"\S");
        Regex spaceOrLatinPattern = new Regex(@"[\sa-zA-Z]");
        if (!spaceOrLatinPattern.IsMatch(text) &&
            spaceOrLatinPattern.IsMatch(text.Substring(text.Length - 1)))
        {
            text += new string('→', 10);
        }
        // Reached only when the text is all whitespace, since empty text has already returned.
        if (!nonSpacePattern.IsMatch(text) && spaceOrLatinPattern.IsMatch(text)) //仅含空格时
        {
            SizeF spaceSize = context.MeasureString(text, font, new PointF(0, 0), new StringFormat(
                StringFormatFlags.MeasureTrailingSpaces));
            // Above one and a half line heights the whitespace is treated as spanning several
            // lines, and the raw measurement is returned.
            if (spaceSize.Height > lineHeight * 1.5f)
            {
                return spaceSize;
            }
            // Frames the whitespace with ten arrows on each side and subtracts two marker widths
            // from the framed width. The recursive calls cannot re-enter this branch because the
            // framed text contains non-space characters.
            string marker = new string('→', 10);
            string framedText = string.Concat(marker, text, marker);
            SizeF unboundedSize = new SizeF(int.MaxValue, int.MaxValue);
            SizeF markerSize = MeasureWrappedText(context, marker, font, unboundedSize);
            SizeF framedSize = MeasureWrappedText(context, framedText, font, unboundedSize);
            float spaceWidth;
            if (framedSize.Width - 2f * markerSize.Width > 0f)
            {
                spaceWidth = framedSize.Width - 2f * markerSize.Width;
            }
            else
            {
                // Used when the difference is not positive: one fifth of the line height, so 4
                // pixels for a 20-pixel line.
                spaceWidth = lineHeight / 5f;
            }
            return new SizeF(spaceWidth, spaceSize.Height);
        }

        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        SizeF textSize = context.MeasureString(text, font, layoutSize, format);
        bool extended = false;
        // For single-line text, appends ten arrows and widens the layout by one line height so the
        // trailing edge is drawn with a marker. Setting extended selects the middle-row scan
        // below.
        if (textSize.Height < lineHeight * 1.5f)
        {
            text += new string('→', 10);
            layoutSize.Width += lineHeight;
            textSize = context.MeasureString(text, font, layoutSize, format);
            extended = true;
        }
        int height = MathHelper.RoundToInt(textSize.Height);
        // Measurements that are too small skip the pixel scan and are returned as measured,
        // including any appended arrows.
        if (height < 1 || textSize.Width < 1f)
        {
            return textSize;
        }
        // Only the rightmost tenth of the text, and at least 10 pixels, is rendered. Example:
        // 250-wide text gives a 25-pixel bitmap, and drawing at x = 25 - 250 = -225 puts its last
        // 25 pixels inside it.
        int bitmapWidth = (int)(textSize.Width * 0.1);
        if (bitmapWidth < 10)
        {
            bitmapWidth = 10;
        }
        Bitmap bitmap = new Bitmap(bitmapWidth, height);
        Graphics graphics = Graphics.FromImage(bitmap);
        float width = MathHelper.RoundToInt(textSize.Width);
        if (extended)
        {
            graphics.Clear(Color.White);
            graphics.DrawString(text, font, Brushes.Black, bitmapWidth - width, 0f, format);
            // Scans columns from the right along the middle row of the first line. Width drops by
            // one for each column, including the first column whose red channel is not 255.
            for (int column = bitmapWidth - 1; column >= 0; column--)
            {
                width--;
                Color pixel = bitmap.GetPixel(column, lineHeight / 2);
                if (pixel.R != 255)
                {
                    break;
                }
            }
        }
        else
        {
            graphics.Clear(Color.White);
            RectangleF bounds = new RectangleF(bitmapWidth - width, 0f, width, height);
            graphics.DrawString(text, font, Brushes.Black, bounds, format);
            // A column counts as inked if any row has a red value below 255. Width drops by one
            // for each fully white column, and the decrement for the first inked column is undone,
            // so only blank trailing columns are removed.
            for (int column = bitmapWidth - 1; column >= 0; column--)
            {
                width--;
                int row = 0;
                while (row < height && bitmap.GetPixel(column, row).R == 255)
                {
                    row++;
                }
                if (row < height)
                {
                    width++;
                    break;
                }
            }
        }
        if (bitmap != null)
        {
            bitmap.Dispose();
        }
        if (graphics != null)
        {
            graphics.Dispose();
        }
        return new SizeF(width, height);
    }

    /// <summary>
    /// Center maps to Center, Left and Top to Near, and Right and Bottom to Far; any other value
    /// also maps to Center. The same mapping serves both horizontal and vertical alignment.
    /// </summary>
    public static StringAlignment ToStringAlignment(TextAlignment alignment)
    {
        if (alignment == TextAlignment.Center)
        {
            return StringAlignment.Center;
        }
        if (alignment == TextAlignment.Left || alignment == TextAlignment.Top)
        {
            return StringAlignment.Near;
        }
        if (alignment == TextAlignment.Bottom || alignment == TextAlignment.Right)
        {
            return StringAlignment.Far;
        }
        return StringAlignment.Center;
    }

    /// <summary>
    /// Splits on runs of whitespace, so it returns the width of the widest word rather than of a
    /// line, measured with the default format. Leading whitespace produces an empty first part,
    /// which cannot beat a positive width. Returns 0 if every part measures zero.
    /// </summary>
    public static float MeasureLongestLine(RenderContext context, string text, Font font)
    {
        Regex separator = new Regex("\\s+");
        string[] parts = separator.Split(text);
        float longest = 0;
        for (int index = 0; index < parts.Length; index++)
        {
            Size partSize = MeasureText(context, parts[index], font);
            if (partSize.Width > longest)
            {
                longest = partSize.Width;
            }
        }
        return longest;
    }

    /// <summary>
    /// Uses the same split as MeasureLongestLine but measures each part with the unwrapped
    /// typographic format.
    /// </summary>
    public static float MeasureLongestSegment(RenderContext context, string text, Font font)
    {
        Regex separator = new Regex("\\s+");
        string[] parts = separator.Split(text);
        float longest = 0;
        for (int index = 0; index < parts.Length; index++)
        {
            SizeF partSize = MeasureUnboundedText(context, parts[index], font);
            if (partSize.Width > longest)
            {
                longest = partSize.Width;
            }
        }
        return longest;
    }

    /// <summary>
    /// Gives how much the default measurement exceeds the pixel-trimmed MeasureWrappedText result
    /// under an int.MaxValue layout box. Either component can be negative.
    /// </summary>
    public static SizeF MeasureTextSlack(RenderContext context, string text, Font font)
    {
        Size unboundedSize =
            new Size(int.MaxValue, int.MaxValue);
        Size plainSize = MeasureText(context, text, font);
        SizeF wrappedSize = MeasureWrappedSizedText(context, text, font, unboundedSize);
        return new SizeF(plainSize.Width - wrappedSize.Width, plainSize.Height - wrappedSize.Height);
    }

    /// <summary>
    /// This and the three following overloads copy an integer Size into a SizeF and forward the
    /// other arguments unchanged.
    /// </summary>
    public static Size MeasureRotatedSizedText(RenderContext context, string text, int angle, Font font, Size size, TextAlignment horizontalAlignment, TextAlignment verticalAlignment)
    {
        SizeF sizeF =
            new SizeF(size.Width, size.Height);
        return MeasureRotatedText(context, text, angle, font, sizeF, horizontalAlignment, verticalAlignment);
    }

    public static Size MeasureRotatedSizedLayout(RenderContext context, string text, int angle, Font font, Size size, TextAlignment horizontalAlignment, TextAlignment verticalAlignment)
    {
        SizeF sizeF =
            new SizeF(size.Width, size.Height);
        return MeasureRotatedLayout(context, text, angle, font, sizeF, horizontalAlignment, verticalAlignment);
    }

    public static Size MeasureAlignedSizedText(RenderContext context, string text, Font font, Size size, TextAlignment horizontalAlignment, TextAlignment verticalAlignment)
    {
        SizeF sizeF =
            new SizeF(size.Width, size.Height);
        return MeasureAlignedLayout(context, text, font, sizeF, horizontalAlignment, verticalAlignment);
    }

    public static SizeF MeasureWrappedSizedText(RenderContext context, string text, Font font, Size size)
    {
        SizeF sizeF =
            new SizeF(size.Width, size.Height);
        return MeasureWrappedText(context, text, font, sizeF);
    }

    /// <summary>
    /// Draws the text top to bottom starting at (x, y). Each character advances y by the first
    /// character's height, and drawing stops before a character whose bottom would pass the given
    /// height. Text must be non-empty, because its first character is measured up front.
    /// </summary>
    public static void DrawTextColumns(RenderContext context, string text, Font font, Color color, float x, float y, float width, float height)
    {
        SizeF firstCharacterSize = context.MeasureString(text.Substring(0, 1), font);
        Brush brush = new SolidBrush(color);
        try
        {
            int index = 0;
            while (index < text.Length)
            {
                string character = text.Substring(index, 1);
                SizeF characterSize = context.MeasureString(character, font);
                if (firstCharacterSize.Height * (index + 1) > height)
                {
                    break;
                }
                if (!IsSidewaysCharacter(character))
                {
                    // Shifts each character left by half its extra width over the first character,
                    // so the column stays centred on the first character.
                    context.DrawString(character, font, brush, x - (characterSize.Width - firstCharacterSize.Width) / 2, y);
                }
                else
                {
                    // Sideways characters are drawn in vertical direction, so their height takes
                    // the place of width when centring.
                    StringFormat format = new StringFormat();
                    format.FormatFlags |= StringFormatFlags.DirectionVertical;
                    context.DrawString(character, font, brush, x - (characterSize.Height - firstCharacterSize.Width) / 2, y, format);
                }
                y += firstCharacterSize.Height;
                index++;
            }
        }
        finally
        {
            if (brush != null)
            {
                brush.Dispose();
            }
        }
    }

    /// <summary>
    /// True for the arrow that MeasureWrappedText uses as a marker, and for tab and the
    /// line-breaking characters: line feed, vertical tab, form feed, carriage return, next line,
    /// line separator and paragraph separator.
    /// </summary>
    private static bool IsSidewaysCharacter(string character)
    {
        switch (character)
        {
            case "→":
            case "\u0009":
            case "\u000A":
            case "\u000B":
            case "\u000C":
            case "\r":
            case "\u0085":
            case "\u2028":
            case "\u2029":
                return true;
        }
        return false;
    }
}
