/*
 * Computes layout sizes for drawing: MeasureText returns the width and height of a string in a
 * font, and GetShapeBounds returns the rectangle enclosing a line shape together with the caps at
 * its two ends. MeasureText starts from GDI+ string measurement and then, for most text, trims the
 * width by rendering the string's right end into a small bitmap and scanning for the last column
 * with ink. GetShapeBounds gathers corner points, line-and-circle intersection points and cap tip
 * points into one list, then reduces them to a rectangle with GetPointsBounds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;

internal partial struct BoundsCalculator
{
    public static SizeF MeasureText(RenderContext context, string text, Font font, SizeF layoutArea)
    {
        // Line height rounded up to whole pixels. It is the height returned for empty text, the
        // 1.5-line threshold that separates single-line from wrapped text, and the extra layout
        // width allowed after appending.
        int lineHeight = CeilingToInt((double)context.GetGraphics().GetFontHeight(font));
        // Null or empty text still reserves one line of height, with zero width.
        if (text == null || text.Length == 0)
            return new SizeF(0f, (float)lineHeight);

        // The pattern is tested against the whole text and, separately, against its last character
        // alone.
        Regex regex = new Regex("Api.AppArmor");
        if (regex.IsMatch(text) || regex.IsMatch(text.Substring(text.Length - 1)))
        {
            // Measured from the origin with trailing spaces counted. A height above 1.5 lines
            // means several lines, and that raw size is returned unchanged.
            SizeF size = context.MeasureString(text, font, new PointF(0f, 0f), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
            if (size.Height > lineHeight * 1.5f)
                return size;

            // The width comes from wrapping the text in the padding string on both sides,
            // measuring it and subtracting two padding widths, so any fixed margin the measurement
            // adds per string cancels. For example, padded 120 minus 2 × 40 gives 40. Both
            // measurements call MeasureText recursively with an effectively unbounded area.
            string padding = "Api.AppArmor";
            string padded = string.Concat(padding, text, padding);
            SizeF maxSize = new SizeF(2147483647, 2147483647);
            SizeF paddingSize = MeasureText(context, padding, font, maxSize);
            SizeF paddedSize = MeasureText(context, padded, font, maxSize);
            float width;
            // If the difference is zero or negative, a fifth of the line height is used instead: a
            // 20 px line gives 4 px.
            if (paddedSize.Width - 2f * paddingSize.Width > 0f)
                width = paddedSize.Width - 2f * paddingSize.Width;
            else
                width = lineHeight / 5f;
            return new SizeF(width, size.Height);
        }

        // A copy of GenericTypographic with MeasureTrailingSpaces added, so trailing spaces count
        // toward the width.
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        SizeF measured = context.MeasureString(text, font, layoutArea, format);
        bool extended = false;
        // Single-line text gets the padding string appended, and the area is widened by one line
        // height so the addition does not wrap. The extended flag makes the scan below look for
        // where the text's own ink ends before that suffix.
        if (measured.Height < lineHeight * 1.5f)
        {
            text += "Api.AppArmor";
            layoutArea.Width += lineHeight;
            measured = context.MeasureString(text, font, layoutArea, format);
            extended = true;
        }

        // Height is rounded up to whole pixels. Zero height or a width under one pixel returns the
        // measurement as is, before any bitmap is made.
        int height = CeilingToInt((double)measured.Height);
        if (height < 1 || measured.Width < 1f)
            return measured;

        // Only a strip 10% of the measured width, at least 10 px, is rendered. The string is drawn
        // so its right end lands at the strip's right edge, so only the trailing columns are
        // examined. A width of 250 gives 25; a width of 60 gives 6, raised to 10.
        int sampleWidth = (int)(measured.Width * 0.1);
        if (sampleWidth < 10)
            sampleWidth = 10;

        Bitmap bitmap = new Bitmap(sampleWidth, height);
        Graphics graphics = Graphics.FromImage(bitmap);
        // Starts at the measured width rounded up and loses one pixel for each column scanned from
        // the right.
        float inkWidth = CeilingToInt((double)measured.Width);
        if (extended)
        {
            graphics.Clear(Color.White);
            graphics.DrawString(text, font, Brushes.Black, sampleWidth - inkWidth, 0f, format);
            for (int x = sampleWidth - 1; x >= 0; x--)
            {
                inkWidth--;
                // Only the row at half the line height is sampled. The column where ink is found
                // has already been subtracted, so it counts as removed. For example, 101 with
                // columns 9 and 8 blank and 7 dark gives 98.
                if (bitmap.GetPixel(x, lineHeight / 2).R != 255)
                    break;
            }
        }
        else
        {
            graphics.Clear(Color.White);
            // Here the text is laid out in a rectangle ending at the strip's right edge, and each
            // column is checked over its full height.
            RectangleF layoutRectangle = new RectangleF(sampleWidth - inkWidth, 0f, inkWidth, (float)height);
            graphics.DrawString(text, font, Brushes.Black, layoutRectangle, format);
            for (int x = sampleWidth - 1; x >= 0; x--)
            {
                inkWidth--;
                int y = 0;
                while (y < height && bitmap.GetPixel(x, y).R == 255)
                    y++;
                // On a column with any non-white pixel, its decrement is undone so the inked
                // column stays in the width. For example, 101 with two blank columns gives 99.
                if (y < height)
                {
                    inkWidth++;
                    break;
                }
            }
        }

        // The returned height is the rounded measured height; only the width comes from the scan.
        bitmap.Dispose();
        graphics.Dispose();
        return new SizeF(inkWidth, (float)height);
    }

    internal static float GetFontPadding(Font font)
    {
        // A quarter of the font size: 12 gives 3.
        return font.Size / 4f;
    }

    /// <summary>
    /// Bounds include the shape's four corners plus, for each end, the points where the line meets
    /// a circle around that end's cap, and tip points for Diamond and Oval caps.
    /// </summary>
    internal static RectangleF GetShapeBounds(ShapeStyle shape)
    {
        LabelStyle style = shape.GetLabelStyle();
        ArrayList points = new ArrayList();
        // The four corners are always included, so the result never shrinks below the shape's own
        // box.
        points.Add(new PointF(shape.GetLeft(), shape.GetTop()));
        points.Add(new PointF(shape.GetLeft(), shape.GetBounds().Bottom));
        points.Add(new PointF(shape.GetBounds().Right, shape.GetTop()));
        points.Add(new PointF(shape.GetBounds().Right, shape.GetBounds().Bottom));
        // Without caps, the corners alone decide the bounds.
        if (style.HasNoCaps())
            return GetPointsBounds(ToPointArray(points));

        float lineWidth = (float)style.GetWidth();

        float beginRadius = 0f;
        float beginInset = 0f;
        // Cap width sets the inset along the line: Narrow 3, Medium 4 and Wide 6 line widths. Any
        // other value leaves it at 0.
        switch (style.GetBeginWidth())
        {
            case Anchor.Narrow:
                beginInset = 3f * lineWidth;
                break;
            case Anchor.Medium:
                beginInset = 4f * lineWidth;
                break;
            case Anchor.Wide:
                beginInset = 6f * lineWidth;
                break;
        }
        // Cap length sets the circle radius: Short 5, Medium 4 and Long 6 line widths. A line
        // width of 2 with Wide and Long gives inset 12 and radius 12.
        switch (style.GetBeginLength())
        {
            case SettingKind.Short:
                beginRadius = 5f * lineWidth;
                break;
            case SettingKind.Medium:
                beginRadius = 4f * lineWidth;
                break;
            case SettingKind.Long:
                beginRadius = 6f * lineWidth;
                break;
        }
        // Open caps get two more line widths on both values, so 12 becomes 16.
        if (style.GetBeginCap() == CapType.Open)
        {
            beginRadius += 2f * lineWidth;
            beginInset += 2f * lineWidth;
        }

        // Line length from the shape's deltas, in doubles. A zero length turns the divisions below
        // into non-finite values rather than an exception.
        double beginLength = Math.Sqrt(Math.Pow((double)shape.GetDeltaX(), 2d) + Math.Pow((double)shape.GetDeltaY(), 2d));
        double beginOffsetX = 0d;
        double beginOffsetY = 0d;
        switch (style.GetBeginCap())
        {
            case CapType.Arrow:
            case CapType.Stealth:
            case CapType.Open:
                // The delta is scaled to the inset's length: delta (30,40), length 50 and inset 10
                // give (6,8).
                beginOffsetX = shape.GetDeltaX() * beginInset / beginLength;
                beginOffsetY = shape.GetDeltaY() * beginInset / beginLength;
                break;
        }

        // FlipMode 1 or 2 puts the begin end on the left, moved inward by the offset; other modes
        // put it on the right. FlipMode 1 or 4 puts it on the top.
        double beginCenterX = shape.FlipMode == 1 || shape.FlipMode == 2
            ? shape.GetLeft() + beginOffsetX
            : shape.GetBounds().Right - beginOffsetX;
        double beginCenterY = shape.FlipMode == 1 || shape.FlipMode == 4
            ? shape.GetTop() + beginOffsetY
            : shape.GetBounds().Bottom - beginOffsetY;

        double startX;
        double startY;
        double endX;
        double endY;
        // Chooses the line's direction for each flip mode. The default, top-left to bottom-right,
        // covers mode 1 and any unlisted value.
        switch (shape.FlipMode)
        {
            case 2:
                startX = shape.GetBounds().X;
                startY = shape.GetBounds().Bottom;
                endX = shape.GetBounds().Right;
                endY = shape.GetBounds().Y;
                break;
            case 3:
                startX = shape.GetBounds().Right;
                startY = shape.GetBounds().Bottom;
                endX = shape.GetBounds().X;
                endY = shape.GetBounds().Y;
                break;
            case 4:
                startX = shape.GetBounds().Right;
                startY = shape.GetBounds().Y;
                endX = shape.GetBounds().X;
                endY = shape.GetBounds().Bottom;
                break;
            default:
                startX = shape.GetBounds().X;
                startY = shape.GetBounds().Y;
                endX = shape.GetBounds().Right;
                endY = shape.GetBounds().Bottom;
                break;
        }

        PointF[] beginPoints;
        // With a cap, the circle is the cap radius around the cap center; without one, it is one
        // line width around the start point.
        if (style.GetBeginCap() != CapType.None)
            beginPoints = ComputeLineCircleIntersections(startX, startY, beginCenterX, beginCenterY, (double)beginRadius, endX, endY);
        else
            beginPoints = ComputeLineCircleIntersections(startX, startY, startX, startY, (double)lineWidth, endX, endY);
        points.AddRange(beginPoints);

        // Diamond and Oval caps also add a tip half the inset beyond the corner, outward: an inset
        // of 8 reaches 4 along the line's direction.
        if (style.GetBeginCap() == CapType.Diamond || style.GetBeginCap() == CapType.Oval)
        {
            double half = beginInset / 2f;
            beginOffsetX = shape.GetDeltaX() * half / beginLength;
            beginOffsetY = shape.GetDeltaY() * half / beginLength;
            double tipX = shape.FlipMode == 1 || shape.FlipMode == 2
                ? shape.GetLeft() - beginOffsetX
                : shape.GetBounds().Right + beginOffsetX;
            double tipY = shape.FlipMode == 1 || shape.FlipMode == 4
                ? shape.GetTop() - beginOffsetY
                : shape.GetBounds().Bottom + beginOffsetY;
            points.Add(new PointF((float)tipX, (float)tipY));
        }

        float endRadius = 0f;
        float endInset = 0f;
        switch (style.GetEndWidth())
        {
            case Anchor.Narrow:
                endInset = 3f * lineWidth;
                break;
            case Anchor.Medium:
                endInset = 4f * lineWidth;
                break;
            case Anchor.Wide:
                endInset = 6f * lineWidth;
                break;
        }
        // End lengths differ from the begin side only for Short, at 3 line widths instead of 5.
        switch (style.GetEndLength())
        {
            case SettingKind.Short:
                endRadius = 3f * lineWidth;
                break;
            case SettingKind.Medium:
                endRadius = 4f * lineWidth;
                break;
            case SettingKind.Long:
                endRadius = 6f * lineWidth;
                break;
        }
        if (style.GetEndCap() == CapType.Open)
        {
            endRadius += 2f * lineWidth;
            endInset += 2f * lineWidth;
        }

        double endLength = Math.Sqrt(Math.Pow((double)shape.GetDeltaX(), 2d) + Math.Pow((double)shape.GetDeltaY(), 2d));
        double endOffsetX = 0d;
        double endOffsetY = 0d;
        switch (style.GetEndCap())
        {
            case CapType.Arrow:
            case CapType.Stealth:
            case CapType.Open:
                endOffsetX = shape.GetDeltaX() * endInset / endLength;
                endOffsetY = shape.GetDeltaY() * endInset / endLength;
                break;
        }

        // Mirrors the begin side: FlipMode 3 or 4 puts the end on the left, and 3 or 2 puts it on
        // the top.
        double endCenterX = shape.FlipMode == 3 || shape.FlipMode == 4
            ? shape.GetLeft() + endOffsetX
            : shape.GetBounds().Right - endOffsetX;
        double endCenterY = shape.FlipMode == 3 || shape.FlipMode == 2
            ? shape.GetTop() + endOffsetY
            : shape.GetBounds().Bottom - endOffsetY;

        double tailX;
        double tailY;
        double headX;
        double headY;
        // Tail and head for each flip mode. The default covers mode 3 and any unlisted value.
        switch (shape.FlipMode)
        {
            case 1:
                tailX = shape.GetBounds().Right;
                tailY = shape.GetBounds().Bottom;
                headX = shape.GetLeft();
                headY = shape.GetTop();
                break;
            case 2:
                tailX = shape.GetBounds().Right;
                tailY = shape.GetTop();
                headX = shape.GetLeft();
                headY = shape.GetBounds().Bottom;
                break;
            case 4:
                tailX = shape.GetLeft();
                tailY = shape.GetBounds().Bottom;
                headX = shape.GetBounds().Right;
                headY = shape.GetTop();
                break;
            default:
                tailX = shape.GetLeft();
                tailY = shape.GetTop();
                headX = shape.GetBounds().Right;
                headY = shape.GetBounds().Bottom;
                break;
        }

        PointF[] endPoints = ComputeLineCircleIntersections(tailX, tailY, endCenterX, endCenterY, (double)endRadius, headX, headY);
        // Without an end cap, the cap-circle result is replaced by a circle of one line width
        // around the tail.
        if (style.GetEndCap() == CapType.None)
            endPoints = ComputeLineCircleIntersections(tailX, tailY, tailX, tailY, (double)lineWidth, headX, headY);
        points.AddRange(endPoints);

        if (style.GetEndCap() == CapType.Diamond || style.GetEndCap() == CapType.Oval)
        {
            double half = endInset / 2f;
            endOffsetX = shape.GetDeltaX() * half / endLength;
            endOffsetY = shape.GetDeltaY() * half / endLength;
            double tipX = shape.FlipMode == 3 || shape.FlipMode == 4
                ? shape.GetLeft() - endOffsetX
                : shape.GetBounds().Right + endOffsetX;
            double tipY = shape.FlipMode == 3 || shape.FlipMode == 2
                ? shape.GetTop() - endOffsetY
                : shape.GetBounds().Bottom + endOffsetY;
            points.Add(new PointF((float)tipX, (float)tipY));
            // Oval caps add four extreme points around the tail. An inset of 8 and radius of 6 at
            // (100,50) give (96,50), (104,50), (100,47) and (100,53).
            if (style.GetEndCap() == CapType.Oval)
            {
                points.Add(new PointF((float)(tailX - endInset / 2f), (float)tailY));
                points.Add(new PointF((float)(tailX + endInset / 2f), (float)tailY));
                points.Add(new PointF((float)tailX, (float)(tailY - endRadius / 2f)));
                points.Add(new PointF((float)tailX, (float)(tailY + endRadius / 2f)));
            }
        }

        // The final rectangle spans every collected point.
        return GetPointsBounds(ToPointArray(points));
    }
}
