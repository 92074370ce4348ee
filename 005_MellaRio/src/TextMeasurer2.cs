/*
 * Measures text for chart layout with GDI+ and draws text stacked one character per line. Most
 * measuring methods build a StringFormat from two TextAlignmentMode values through
 * ToStringAlignment, measure on the IGraphicsCanvas, and round both sides up to whole pixels.
 * Rotated measurement splits on the absolute angle: 0 measures directly, and 90 measures with
 * width and height swapped and swaps the result back. 255 stacks character heights to match
 * DrawVerticalText, and any other angle takes the rotated bounding box from FitRotatedSize. The
 * ForSize methods convert an integer Size to a SizeF and call the matching measurer.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;

internal struct TextMeasurer2
{
    public static Size MeasureRotatedText(IGraphicsCanvas canvas, string text, int angle, Font font, SizeF layoutSize, TextAlignmentMode horizontal, TextAlignmentMode vertical)
    {
        // This formatted size is computed for every angle but returned only in the 0 case.
        Size result = TextMeasurer2.MeasureFormattedText(canvas, text, font, layoutSize, horizontal, vertical);
        Size rotated;
        switch (Math.Abs(angle))
        {
            case 255:
            {
                // The width is that of one "a" and the height is one "a" height per character.
                // This matches DrawVerticalText, which advances by the first character's height
                // for each character.
                Size size = TextMeasurer2.MeasureSingleLineText(canvas, "a", font);
                size.Height = text.Length * size.Height;
                return size;
            }
            case 90:
                // The layout box is swapped before measuring, so the wrap width is the space
                // available along the rotated axis, and the result is swapped back into screen
                // orientation.
                rotated = TextMeasurer2.MeasureFormattedText(canvas, text, font, new SizeF((float)((int)layoutSize.Height), (float)((int)layoutSize.Width)), horizontal, vertical);
                return new Size(rotated.Height, rotated.Width);
            case 0:
                return result;
        }
        // The other angles measure the text unbounded in typographic form and then fit its rotated
        // bounding box into layoutSize.
        return TextMeasurer2.FitRotatedSize(canvas.MeasureStringPoint(text, font, new PointF(0f, 0f), new StringFormat(StringFormat.GenericTypographic)), layoutSize, Math.Abs(angle));
    }
    private static Size MeasureFormattedText(IGraphicsCanvas canvas, string text, Font font, SizeF layoutSize, TextAlignmentMode horizontal, TextAlignmentMode vertical)
    {
        StringFormat stringFormat = new StringFormat();
        stringFormat.Alignment = TextMeasurer2.ToStringAlignment(horizontal);
        stringFormat.LineAlignment = TextMeasurer2.ToStringAlignment(vertical);
        // MeasureTrailingSpaces makes trailing blanks count toward the width; without it they
        // would be dropped from the measurement.
        stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        SizeF sizeF = canvas.MeasureStringSizeFormat(text, font, layoutSize, stringFormat);
        int width = ChartHelpers.RoundUp(sizeF.Width);
        int height = ChartHelpers.RoundUp(sizeF.Height);
        return new Size(width, height);
    }
    /// <summary>
    /// Returns the axis-aligned box around textSize turned by angle % 90, shrunk proportionally to
    /// fit maxSize. Example: 100x20 at 45 degrees gives about 84.85 on each side; with a maximum
    /// width of 60, width becomes 60 and height becomes 60 * 84.85 / 84.85 = 60. Angles 45 and 135
    /// give the same box.
    /// </summary>
    private static Size FitRotatedSize(SizeF textSize, SizeF maxSize, int angle)
    {
        double radians = Math.Abs(angle % 90) / 180.0 * 3.1415926535897931;
        double width = (double)textSize.Width * Math.Cos(radians) + (double)textSize.Height * Math.Sin(radians);
        double height = (double)textSize.Width * Math.Sin(radians) + (double)textSize.Height * Math.Cos(radians);
        // Width is clamped first and height is scaled with it; the height check then runs on that
        // already-scaled height, so both limits hold afterwards.
        if (width > (double)maxSize.Width)
        {
            height = (double)maxSize.Width * height / width;
            width = (double)maxSize.Width;
        }
        if (height > (double)maxSize.Height)
        {
            width = (double)maxSize.Height * width / height;
            height = (double)maxSize.Height;
        }
        return new Size(ChartHelpers.RoundUp(width), ChartHelpers.RoundUp(height));
    }
    internal static Size MeasureSingleLineText(IGraphicsCanvas canvas, string text, Font font)
    {
        SizeF sizeF = canvas.MeasureString(text, font);
        int width = ChartHelpers.RoundUp(sizeF.Width);
        int height = ChartHelpers.RoundUp(sizeF.Height);
        return new Size(width, height);
    }
    /// <summary>
    /// Unlike MeasureRotatedText, this uses typographic formatting for 0 and 90, and it has no 255
    /// case, so 255 takes the fitted path with 255 % 90 = 75 degrees.
    /// </summary>
    public static Size MeasureRotatedTextBox(IGraphicsCanvas canvas, string text, int angle, Font font, SizeF layoutSize, TextAlignmentMode horizontal, TextAlignmentMode vertical)
    {
        Size size;
        switch (Math.Abs(angle))
        {
            case 90:
                size = TextMeasurer2.MeasureTypographicTextForSize(canvas, text, font, new Size((int)layoutSize.Height, (int)layoutSize.Width), horizontal, vertical);
                return new Size(size.Height, size.Width);
            case 0:
                return TextMeasurer2.MeasureTypographicText(canvas, text, font, layoutSize, horizontal, vertical);
        }
        return TextMeasurer2.FitRotatedSize(canvas.MeasureStringPoint(text, font, new PointF(0f, 0f), new StringFormat(StringFormat.GenericTypographic)), layoutSize, Math.Abs(angle));
    }
    private static Size MeasureTypographicText(IGraphicsCanvas canvas, string text, Font font, SizeF layoutSize, TextAlignmentMode horizontal, TextAlignmentMode vertical)
    {
        StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
        stringFormat.Alignment = TextMeasurer2.ToStringAlignment(horizontal);
        stringFormat.LineAlignment = TextMeasurer2.ToStringAlignment(vertical);
        SizeF sizeF = canvas.MeasureStringSizeFormat(text, font, layoutSize, stringFormat);
        int width = ChartHelpers.RoundUp(sizeF.Width);
        int height = ChartHelpers.RoundUp(sizeF.Height);
        return new Size(width, height);
    }
    public static SizeF MeasureUnwrappedText(IGraphicsCanvas canvas, string text, Font font)
    {
        StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
        // A layout width of int.MaxValue keeps the text from wrapping, so the result is the
        // single-line typographic size, rounded up but returned as SizeF.
        SizeF sizeF = canvas.MeasureStringIntFormat(text, font, 2147483647, stringFormat);
        int width = ChartHelpers.RoundUp(sizeF.Width);
        int height = ChartHelpers.RoundUp(sizeF.Height);
        return new SizeF((float)width, (float)height);
    }
    public static SizeF MeasureWrappedText(IGraphicsCanvas canvas, string text, Font font, SizeF layoutSize)
    {
        return TextMeasurer.smethod_12(canvas, text, font, layoutSize);
    }
    /// <summary>
    /// const_1 maps to Center, const_7 and const_9 to Near, const_0 and const_8 to Far, and every
    /// other mode to Center.
    /// </summary>
    public static StringAlignment ToStringAlignment(TextAlignmentMode mode)
    {
        if (mode == TextAlignmentMode.const_1)
        {
            return StringAlignment.Center;
        }
        if (mode == TextAlignmentMode.const_7 || mode == TextAlignmentMode.const_9)
        {
            return StringAlignment.Near;
        }
        if (mode != TextAlignmentMode.const_0 && mode != TextAlignmentMode.const_8)
        {
            return StringAlignment.Center;
        }
        return StringAlignment.Far;
    }
    public static float MeasureMaxWordWidth(IGraphicsCanvas canvas, string text, Font font)
    {
        // Splitting on runs of whitespace yields an empty first or last word when the text starts
        // or ends with a blank; an empty word does not lower the maximum, which starts at 0.
        Regex blanks = new Regex("\\s+");
        string[] words = blanks.Split(text);
        float maxWidth = 0f;
        for (int i = 0; i < words.Length; i++)
        {
            Size size = TextMeasurer2.MeasureSingleLineText(canvas, words[i], font);
            if ((float)size.Width > maxWidth)
            {
                maxWidth = (float)size.Width;
            }
        }
        return maxWidth;
    }
    /// <summary>
    /// Same scan as MeasureMaxWordWidth, but each word is measured unwrapped with typographic
    /// formatting instead of the plain MeasureString call.
    /// </summary>
    public static float MeasureMaxWordWidthF(IGraphicsCanvas canvas, string text, Font font)
    {
        Regex blanks = new Regex("\\s+");
        string[] words = blanks.Split(text);
        float maxWidth = 0f;
        for (int i = 0; i < words.Length; i++)
        {
            SizeF sizeF = TextMeasurer2.MeasureUnwrappedText(canvas, words[i], font);
            if (sizeF.Width > maxWidth)
            {
                maxWidth = sizeF.Width;
            }
        }
        return maxWidth;
    }
    /// <summary>
    /// Returns, on each axis, the plain single-line size minus the size MeasureWrappedText gives
    /// with an int.MaxValue layout box.
    /// </summary>
    public static SizeF MeasureTextSlack(IGraphicsCanvas canvas, string text, Font font)
    {
        Size maxSize = new Size(2147483647, 2147483647);
        Size size = TextMeasurer2.MeasureSingleLineText(canvas, text, font);
        SizeF sizeF = TextMeasurer2.MeasureWrappedTextForSize(canvas, text, font, maxSize);
        return new SizeF(size.Width - sizeF.Width, size.Height - sizeF.Height);
    }
    public static Size MeasureRotatedTextForSize(IGraphicsCanvas canvas, string text, int angle, Font font, Size layoutSize, TextAlignmentMode horizontal, TextAlignmentMode vertical)
    {
        SizeF sizeF = new SizeF((float)layoutSize.Width, (float)layoutSize.Height);
        return TextMeasurer2.MeasureRotatedText(canvas, text, angle, font, sizeF, horizontal, vertical);
    }
    public static Size MeasureRotatedTextBoxForSize(IGraphicsCanvas canvas, string text, int angle, Font font, Size layoutSize, TextAlignmentMode horizontal, TextAlignmentMode vertical)
    {
        SizeF sizeF = new SizeF((float)layoutSize.Width, (float)layoutSize.Height);
        return TextMeasurer2.MeasureRotatedTextBox(canvas, text, angle, font, sizeF, horizontal, vertical);
    }
    public static Size MeasureTypographicTextForSize(IGraphicsCanvas canvas, string text, Font font, Size layoutSize, TextAlignmentMode horizontal, TextAlignmentMode vertical)
    {
        SizeF sizeF = new SizeF((float)layoutSize.Width, (float)layoutSize.Height);
        return TextMeasurer2.MeasureTypographicText(canvas, text, font, sizeF, horizontal, vertical);
    }
    public static SizeF MeasureWrappedTextForSize(IGraphicsCanvas canvas, string text, Font font, Size layoutSize)
    {
        SizeF sizeF = new SizeF((float)layoutSize.Width, (float)layoutSize.Height);
        return TextMeasurer2.MeasureWrappedText(canvas, text, font, sizeF);
    }
    /// <summary>
    /// Text must have at least one character, since Substring(0, 1) on an empty string throws
    /// ArgumentOutOfRangeException. The first character's size sets the step down and the reference
    /// width for centring every later character.
    /// </summary>
    public static void DrawVerticalText(IGraphicsCanvas canvas, string text, Font font, Color color, float x, float y, float width, float height)
    {
        SizeF firstSize = canvas.MeasureString(text.Substring(0, 1), font);
        Brush brush = new SolidBrush(color);
        for (int i = 0; i < text.Length; i++)
        {
            string character = text.Substring(i, 1);
            SizeF charSize = canvas.MeasureString(character, font);
            // A character is drawn only while its row still ends within height. Example: height 50
            // and step 12 draw rows ending at 12, 24, 36 and 48, then skip the rest, whose rows
            // would end at 60 and beyond.
            if ((float)(firstSize.Height * (float)(i + 1)) <= height)
            {
                if (TextMeasurer2.IsBracket(character))
                {
                    StringFormat stringFormat = new StringFormat();
                    stringFormat.FormatFlags |= StringFormatFlags.DirectionVertical;
                    // Brackets are drawn with DirectionVertical so they turn to match the column,
                    // and their offset uses the measured height because the turned glyph's width
                    // along the row is its height.
                    canvas.DrawStringXYFormatted(character, font, brush, x - (charSize.Height - firstSize.Width) / 2f, y, stringFormat);
                }
                else
                {
                    // Shifting left by half the difference from the first character's width
                    // centres wider or narrower characters on the same column.
                    canvas.DrawStringXY(character, font, brush, x - (charSize.Width - firstSize.Width) / 2f, y);
                }
                y += firstSize.Height;
            }
        }
        brush.Dispose();
    }
    /// <summary>
    /// Returns true only for the twelve ASCII, full-width and double angle bracket characters
    /// listed; any other string, including multi-character ones, returns false.
    /// </summary>
    private static bool IsBracket(string text)
    {
        switch (text)
        {
            case "》":
            case "（":
            case "）":
            case "(":
            case ")":
            case "《":
            case ">":
            case "<":
            case "]":
            case "}":
            case "{":
            case "[":
                return true;
            default:
                return false;
        }
    }
}
