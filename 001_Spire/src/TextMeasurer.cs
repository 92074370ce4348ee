/*
 * Computes pixel sizes for text drawn through a RenderContext, covering plain, aligned, wrapped
 * and rotated layouts. Most public entry points convert an integer Size to SizeF and forward to a
 * core measurer. That measurer builds a StringFormat from a TextAlignment pair via
 * ToStringAlignment, calls context.MeasureString and rounds each dimension up with
 * GeometryHelper.CeilToInt. Rotation works in three ways: 0 degrees is measured directly, ±90 is
 * measured with the layout axes swapped, and any other angle projects an unconstrained typographic
 * size through FitRotatedSize. MeasureWrappedText refines a measured width by drawing into a
 * scratch bitmap and scanning its columns for ink.
 */
using System;
 using System.Drawing;
using System.Text.RegularExpressions;
using Spire.Presentation.Collections;

internal partial struct TextMeasurer
{
    /// <summary>
    /// The sign of angle is ignored, so -30 and 30 give the same result. The unrotated measurement
    /// computed first is returned only when the absolute angle is 0.
    /// </summary>
    public static Size MeasureRotatedText(RenderContext context, string text,
        int angle, Font font, SizeF layoutSize, TextAlignment alignment,
        TextAlignment lineAlignment)
    {
        Size size = MeasureAlignedWithTrailingSpaces(context, text, font, layoutSize,
            alignment, lineAlignment);
        int absAngle = Math.Abs(angle);
        if (absAngle == 0) return size;
        switch (absAngle)
        {
            // For ±90 the text is measured in a box with width and height exchanged, and the
            // result is swapped back. For example, a 200x50 layout is measured as 50x200 and
            // returned as height by width. The int casts drop any fractional layout size.
            case 90:
                Size rotated = MeasureAlignedWithTrailingSpaces(context, text, font,
                    new SizeF((int)layoutSize.Height, (int)layoutSize.Width),
                    alignment, lineAlignment);
                return new Size(rotated.Height, rotated.Width);
            default:
                // Other angles are measured from a point with no layout box, so the text is not
                // wrapped before FitRotatedSize scales it.
                SizeF textSize = context.MeasureString(text, font,
                    new PointF(0f, 0f),
                    new StringFormat(StringFormat.GenericTypographic));
                return FitRotatedSize(textSize, layoutSize, Math.Abs(angle));
        }
    }
    /// <summary>
    /// Unlike MeasureAlignedText, this uses a default StringFormat rather than GenericTypographic
    /// and counts trailing spaces.
    /// </summary>
    private static System.Drawing.Size
        MeasureAlignedWithTrailingSpaces(RenderContext context,
        string text,
        System.Drawing.Font font,
        System.Drawing.SizeF layoutSize,
        TextAlignment alignment,
        TextAlignment lineAlignment)
    {
        StringFormat format = new StringFormat();
        format.Alignment =
           ToStringAlignment(alignment);
        format.LineAlignment =
            ToStringAlignment(lineAlignment);
        format.FormatFlags |= 
            StringFormatFlags.MeasureTrailingSpaces;
        SizeF measured =
            context.MeasureString(text, font, layoutSize,
                format);
        int width = GeometryHelper.CeilToInt(measured.Width);
        int height = GeometryHelper.CeilToInt(measured.Height);
        return new Size(width, height);
    }
    private static System.Drawing.Size FitRotatedSize(
        System.Drawing.SizeF textSize,
        System.Drawing.SizeF bounds, int angle)
    {
        // Only angle % 90 matters, so 120 is treated as 30 and 180 as 0. For 100x20 text at 30
        // degrees: width = 100*0.866 + 20*0.5 ≈ 96.6 and height = 100*0.5 + 20*0.866 ≈ 67.3.
        double radians = Math.Abs(angle % 90) / 180d * Math.PI;
        double width = textSize.Width * Math.Cos(radians) + textSize.Height *
            Math.Sin(radians);
        double height = textSize.Width * Math.Sin(radians) + textSize.Height *
            Math.Cos(radians);

        // Each clamp scales both axes by the same factor, keeping the box's aspect ratio. With
        // bounds 80 wide, the example above becomes 80 x ≈55.7. The height clamp runs second, so
        // the result fits both limits.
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
        return new Size(GeometryHelper.CeilToInt(width),
            GeometryHelper.CeilToInt(height));
    }
    /// <summary>
    /// Measures with no layout box or format, rounding each axis up.
    /// </summary>
    internal static Size MeasureTextSize(RenderContext context, string text, Font font)
    {
        SizeF measured =
            context.MeasureString(text, font);
        int width = GeometryHelper.CeilToInt(measured.Width);
        int height =
            GeometryHelper.CeilToInt(measured.Height);
        return new System.Drawing.Size(width, height);
    }
    /// <summary>
    /// Mirrors MeasureRotatedText, but the 0 and 90 cases go through MeasureAlignedText: a
    /// typographic format without trailing spaces. The 90 case also passes through an integer Size,
    /// which truncates the layout.
    /// </summary>
    public static Size MeasureRotatedLayout(RenderContext context, string text, int angle,
        Font font, SizeF layoutSize,
        TextAlignment alignment, TextAlignment lineAlignment)
    {
        int absAngle = Math.Abs(angle);
        switch (absAngle)
        {
            case 0:
                return MeasureAlignedText(context, text, font, layoutSize, alignment, lineAlignment);
            default:
                switch (absAngle)
                {
                    case 90:
                        Size rotated = MeasureAlignedFromSize(context, text, font,
                            new Size((int)layoutSize.Height, (int)layoutSize.Width), alignment, lineAlignment);
                        return new Size(rotated.Height, rotated.Width);
                    default:
                        SizeF textSize = context.MeasureString(text, font,
                            new PointF(0f, 0f),
                            new StringFormat(StringFormat.GenericTypographic));
                        return FitRotatedSize(textSize, layoutSize, Math.Abs(angle));
                }
        }
    }
    /// <summary>
    /// A width of int.MaxValue prevents wrapping in practice. The SizeF returned holds whole
    /// numbers because both axes are rounded up.
    /// </summary>
    public static System.Drawing.SizeF MeasureUnboundedText(RenderContext context, string text,
        System.Drawing.Font font)
    {
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        SizeF measured = context.MeasureString(text, font,
            int.MaxValue, format);
        int width = GeometryHelper.CeilToInt(measured.Width);
        int height = GeometryHelper.CeilToInt(measured.Height);
        return new System.Drawing.SizeF(width, height);
    }
    public static System.Drawing.SizeF MeasureWrappedText(RenderContext context, string text,
        System.Drawing.Font font, System.Drawing.SizeF layoutSize)
    {
        int decodeKey = 3;
        layoutSize = new SizeF(layoutSize.Width, layoutSize.Height);
        // The font's line height, rounded up, is the unit for the single-line tests below and for
        // the empty-text result.
        int fontHeight = GeometryHelper.CeilToInt(context.GetGraphics().GetFontHeight(font));
        // Null or empty text yields zero width and one line of height.
        if (text == null || text.Length == 0)
            return new SizeF(0, fontHeight);
        Regex fullPattern = new Regex(AnimationEffectCollection.DecodeString("", decodeKey));
        Regex endPattern = new Regex(AnimationEffectCollection.DecodeString("", decodeKey));
        // The special branch runs when the first pattern does not match and the second matches
        // either the whole text or its last character.
        if (!fullPattern.IsMatch(text)
            && (endPattern.IsMatch(text) || endPattern.IsMatch(text.Substring(text.Length - 1))))
        {
            SizeF plainSize = context.MeasureString(text, font, new PointF(0f, 0f),
                new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
            // A result taller than 1.5 font heights is treated as multi-line and returned
            // unchanged.
            if (plainSize.Height > fontHeight * 1.5f)
                return plainSize;
            string marker = AnimationEffectCollection.DecodeString("", decodeKey);
            // The text is measured between two copies of a marker, and both the marker and the
            // enclosed string are measured recursively with a huge layout. Subtracting twice the
            // marker width cancels the marker's contribution.
            string enclosed = string.Concat(marker, text, marker);
            SizeF unbounded = new SizeF(2.1474836e+09f, 2.1474836e+09f);
            SizeF markerSize = MeasureWrappedText(context, marker, font, unbounded);
            SizeF enclosedSize = MeasureWrappedText(context, enclosed, font, unbounded);
            float textWidth;
            // If that difference is not positive, the width falls back to a fifth of the font
            // height, for example 4 for a font height of 20.
            if (enclosedSize.Width - 2f * markerSize.Width > 0f)
                textWidth = enclosedSize.Width - 2f * markerSize.Width;
            else
                textWidth = fontHeight / 5f;
            return new SizeF(textWidth, plainSize.Height);
        }
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        SizeF measured = context.MeasureString(text, font, layoutSize, format);
        bool padded = false;
        // For a single-line result, a suffix is appended and the layout widened by one font height
        // so the suffix stays on the same line. The padded flag records this for the pixel scan.
        if (measured.Height < fontHeight * 1.5f)
        {
            text += AnimationEffectCollection.DecodeString("", decodeKey);
            layoutSize.Width += fontHeight;
            measured = context.MeasureString(text, font, layoutSize, format);
            padded = true;
        }
        int height = GeometryHelper.CeilToInt(measured.Height);
        // A measurement under one pixel in either axis is returned as is, before any bitmap is
        // made.
        if (height < 1 || measured.Width < 1f)
            return measured;
        // The scratch bitmap is a tenth of the measured width but at least 10 pixels, for example
        // 25 for a width of 250.
        int sampleWidth = (int)(measured.Width * .1);
        if (sampleWidth < 10)
            sampleWidth = 10;
        Bitmap bitmap = new Bitmap(sampleWidth, height);
        Graphics graphics = Graphics.FromImage(bitmap);
        float width = GeometryHelper.CeilToInt(measured.Width);
        if (padded)
        {
            graphics.Clear(Color.White);
            // The text is drawn at x = sampleWidth - width, so only its rightmost sampleWidth
            // pixels land in the bitmap.
            graphics.DrawString(text, font, Brushes.Black, sampleWidth - width, 0f, format);
            // Only the row at half the font height is checked. Width drops by one for every
            // scanned column, including the first column found with ink.
            for (int x = sampleWidth - 1; x >= 0; x--)
            {
                width--;
                if (bitmap.GetPixel(x, fontHeight / 2).R != 255)
                    break;
            }
        }
        else
        {
            graphics.Clear(Color.White);
            // The layout rectangle's right edge matches the bitmap's right edge, so blank columns
            // at the right are space the text did not fill.
            RectangleF area = new RectangleF(sampleWidth - width, 0f, width, height);
            graphics.DrawString(text, font, Brushes.Black, area, format);
            for (int x = sampleWidth - 1; x >= 0; x--)
            {
                width--;
                int y;
                for (y = 0; y < height; y++)
                {
                    if (bitmap.GetPixel(x, y).R != 255)
                        break;
                }
                // Every row of the column is checked. On ink, the decrement is undone, so width
                // becomes the rounded width minus the fully blank columns: 101 with 3 blank
                // columns gives 98. If the sample holds no ink, width falls by sampleWidth.
                if (y < height)
                {
                    width++;
                    break;
                }
            }
        }
        bitmap.Dispose();
        graphics.Dispose();
        return new SizeF(width, height);
    }
    public static System.Drawing.Size MeasureAlignedText
        (RenderContext context, string text, System.Drawing.Font font,
        System.Drawing.SizeF layoutSize, TextAlignment alignment, TextAlignment lineAlignment)
    {
        // The typographic format measures without trailing spaces, and neither axis has its own
        // flags.
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.Alignment = ToStringAlignment(alignment);
        format.LineAlignment = ToStringAlignment(lineAlignment);
        SizeF measured = context.MeasureString(text, font, layoutSize, format);
        int width = GeometryHelper.CeilToInt(measured.Width);
        int height = GeometryHelper.CeilToInt(measured.Height);
        return new System.Drawing.Size(width, height);
    }
    /// <summary>
    /// Horizontal and vertical values share one mapping, so this serves both Alignment and
    /// LineAlignment. Left and Top map to Near, Right and Bottom to Far, and Center and any other
    /// value to Center.
    /// </summary>
    public static StringAlignment ToStringAlignment(TextAlignment alignment)
    {
        switch (alignment)
        {
            case TextAlignment.Center:
                return StringAlignment.Center;
            case TextAlignment.Left:
            case TextAlignment.Top:
                return StringAlignment.Near;
            case TextAlignment.Right:
            case TextAlignment.Bottom:
                return StringAlignment.Far;
            default:
                return StringAlignment.Center;
        }
    }
    public static float MeasureWidestLine(RenderContext context, string text,
        Font font)
    {
        Regex lineBreak = new Regex(AnimationEffectCollection.DecodeString("", 15));
        // Each piece of the regex split is measured with MeasureTextSize. Starting the maximum at
        // 0 means the result is never negative.
        string[] lines = lineBreak.Split(text);
        float maxWidth = 0;
        for (int i = 0; i < lines.Length; i++)
        {
            Size size = MeasureTextSize(context, lines[i], font);
            if (size.Width > maxWidth)
                maxWidth = size.Width;
        }
        return maxWidth;
    }
    public static float MeasureWidestUnboundedLine(RenderContext context, string text, Font font)
    {
        // Same as MeasureWidestLine, but with a different decoding key and pieces measured by
        // MeasureUnboundedText.
        Regex lineBreak = new Regex(AnimationEffectCollection.DecodeString("", 19));
        string[] lines = lineBreak.Split(text);
        float maxWidth = 0;
        for (int i = 0; i < lines.Length; i++)
        {
            SizeF size = MeasureUnboundedText(context, lines[i], font);
            if (size.Width > maxWidth)
                maxWidth = size.Width;
        }
        return maxWidth;
    }
    public static SizeF MeasureTextOverflow(RenderContext context, string text, Font font)
    {
        // int.MaxValue becomes about 2.147e9 once converted to SizeF, effectively an unlimited
        // layout for MeasureWrappedText.
        Size maxSize = new Size(int.MaxValue, int.MaxValue);
        Size fullSize = MeasureTextSize(context, text, font);
        SizeF trimmedSize = MeasureUnboundedFromSize(context, text, font, maxSize);
        // Subtracts the pixel-refined size from the plain MeasureString size. The result can be
        // negative on an axis where the refined size is larger.
        return new SizeF(fullSize.Width - trimmedSize.Width, fullSize.Height - trimmedSize.Height);
    }
    public static Size MeasureRotatedFromSize(RenderContext context, string text,
        int angle,
        Font font, Size layoutSize, TextAlignment alignment,
        TextAlignment lineAlignment)
    {
        // Converts the integer layout and forwards to MeasureRotatedText, which measures with
        // trailing spaces.
        SizeF layout = new SizeF(layoutSize.Width, layoutSize.Height);
        return MeasureRotatedText(context, text, angle, font, layout,
            alignment, lineAlignment);
    }
    public static Size MeasureRotatedFitSize(RenderContext context, string text,
        int angle, Font font, Size layoutSize, TextAlignment alignment,
        TextAlignment lineAlignment)
    {
        // Forwards to MeasureRotatedLayout instead, so the 0 and 90 cases use the typographic
        // format.
        SizeF layout = new SizeF(layoutSize.Width, layoutSize.Height);
        return MeasureRotatedLayout(context, text, angle, font, layout,
            alignment, lineAlignment);
    }
    public static Size MeasureAlignedFromSize(RenderContext context, string text,
        Font font, Size layoutSize, TextAlignment alignment, TextAlignment lineAlignment)
    {
        SizeF layout = new SizeF(layoutSize.Width, layoutSize.Height);
        return MeasureAlignedText(context, text, font, layout, alignment,
            lineAlignment);
    }
    public static SizeF MeasureUnboundedFromSize(RenderContext context, string text, Font font,
        Size layoutSize)
    {
        // The layout is forwarded unchanged, so any wrapping and pixel refinement follow
        // MeasureWrappedText's rules.
        SizeF layout = new SizeF(layoutSize.Width, layoutSize.Height);
        return MeasureWrappedText(context, text, font, layout);
    }
}
