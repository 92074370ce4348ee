/*
 * Measures text for layout and computes the bounding rectangle of a line shape together with its
 * arrow heads. WrapText measures a string through the render context and, when the text fits on
 * one line, refines the width by drawing the text into a narrow white bitmap and scanning pixel
 * columns from the right. ComputeBounds collects the corners of the shape's box and extra points
 * around each arrow head, sized from the line width, and passes them to GetPointsBounds. The two
 * methods share no state.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct ShapeGeometry2
{
    public static SizeF WrapText(RenderContext context, string text, Font font, SizeF layoutSize)
    {
        // The rounded-up line height serves as the height of empty text, as the 1.5-line threshold
        // that tells one line from several, and as the row sampled in the extended scan.
        int lineHeight = CeilToInt((double)context.GetTextMeasurer().GetLineHeight(font));
        if (text == null || text.Length == 0)
        {
            // Null or empty text still takes one line of height, with zero width.
            return new SizeF(0f, (float)lineHeight);
        }

        Regex blankPattern = new Regex(RecordTableEnumerator.Decode("", 8));
        // When the decoded pattern matches the whole text or its last character, the pixel scan is
        // skipped and the width comes from measurement differences instead.
        if (blankPattern.IsMatch(text) || blankPattern.IsMatch(text.Substring(text.Length - 1)))
        {
            SizeF measured = context.MeasureString(text, font, new PointF(0f, 0f), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
            // A height above 1.5 line heights means the text spans several lines, so the plain
            // measurement is returned.
            if (measured.Height > lineHeight * 1.5f)
            {
                return measured;
            }

            string padding = RecordTableEnumerator.Decode("", 8);
            // The text is padded on both sides, and the padded text and the padding alone are
            // measured by recursive calls with an effectively unlimited layout; the text width is
            // the padded width minus twice the padding width.
            string padded = string.Concat(padding, text, padding);
            SizeF unlimited = new SizeF(2.1474836e+09f, 2.1474836e+09f);
            SizeF paddingSize = WrapText(context, padding, font, unlimited);
            SizeF paddedSize = WrapText(context, padded, font, unlimited);

            float textWidth;
            if (paddedSize.Width - 2f * paddingSize.Width > 0f)
            {
                textWidth = paddedSize.Width - 2f * paddingSize.Width;
            }
            else
            {
                // A non-positive difference falls back to a fifth of the line height, so a line
                // height of 20 gives a width of 4.
                textWidth = lineHeight / 5f;
            }
            return new SizeF(textWidth, measured.Height);
        }

        // GenericTypographic measurement with MeasureTrailingSpaces makes trailing spaces count
        // toward the width.
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        SizeF size = context.MeasureString(text, font, layoutSize, format);
        bool extended = false;
        // For single-line text, a decoded suffix is appended and the layout is widened by one line
        // height so the longer string stays on one line. The text is then measured again, and the
        // extended flag selects the single-row scan below.
        if (size.Height < lineHeight * 1.5f)
        {
            text += RecordTableEnumerator.Decode("", 8);
            layoutSize.Width += lineHeight;
            size = context.MeasureString(text, font, layoutSize, format);
            extended = true;
        }

        int height = CeilToInt((double)size.Height);
        // A size under one pixel in either direction cannot be drawn for scanning, so it is
        // returned as measured.
        if (height < 1 || size.Width < 1f)
        {
            return size;
        }

        // The bitmap is a tenth of the measured width, with a minimum of 10 pixels. A width of 250
        // gives 25 columns, and a width of 60 gives 10. The text is drawn at x = bitmapWidth -
        // width, so only its right end lands inside the bitmap.
        int bitmapWidth = (int)(size.Width * 0.1);
        if (bitmapWidth < 10)
        {
            bitmapWidth = 10;
        }

        Bitmap bitmap = new Bitmap(bitmapWidth, height);
        Graphics graphics = Graphics.FromImage(bitmap);
        // The width starts at the measured width rounded up and loses one for each column scanned
        // from the right.
        float width = CeilToInt((double)size.Width);

        if (extended)
        {
            graphics.Clear(Color.White);
            // In the extended case only the row at half the line height is checked, and the column
            // where ink is found is also subtracted. With a start of 100 and ink first in the
            // third column from the right, the result is 97.
            graphics.DrawString(text, font, Brushes.Black, bitmapWidth - width, 0f, format);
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
            RectangleF layout = new RectangleF(bitmapWidth - width, 0f, width, (float)height);
            graphics.DrawString(text, font, Brushes.Black, layout, format);
            // Each column is checked top to bottom. Finding ink adds back the one just subtracted,
            // so the result is the rounded width minus the count of fully blank columns on the
            // right. For example, 100 with two blank columns gives 98. A bitmap with no ink at all
            // reduces the width by bitmapWidth.
            for (int column = bitmapWidth - 1; column >= 0; column--)
            {
                width--;
                bool inked = false;
                for (int row = 0; row < height; row++)
                {
                    Color pixel = bitmap.GetPixel(column, row);
                    if (pixel.R != 255)
                    {
                        inked = true;
                        break;
                    }
                }
                if (inked)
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
        // The height is the rounded-up measured height; only the width comes from the pixel scan.
        return new SizeF(width, (float)height);
    }

    /// <summary>
    /// Returns the rectangle enclosing the shape's box corners and every point added for the begin
    /// and end arrow heads. When the style has no arrow, the result is just the box.
    /// </summary>
    internal static RectangleF ComputeBounds(ShapeStyle3 style)
    {
        ArrowStyle arrow = style.GetArrowStyle();
        RectangleF bounds = style.GetBounds();
        ArrayList points = new ArrayList();
        points.Add(new PointF(style.GetLeft(), style.GetTop()));
        points.Add(new PointF(style.GetLeft(), bounds.Bottom));
        points.Add(new PointF(bounds.Right, style.GetTop()));
        points.Add(new PointF(bounds.Right, bounds.Bottom));

        if (arrow.IsNone())
        {
            return GetPointsBounds(ToPointArray(points));
        }

        float lineWidth = (float)arrow.GetLineWidth();
        int direction = style.Direction;
        // lineLength is the diagonal of the shape, and it splits a head length into x and y
        // offsets proportional to width and height. With width 30 and height 40 the diagonal is
        // 50, so a head length of 10 gives offsets of 6 and 8.
        double lineLength = Math.Sqrt(Math.Pow((double)style.GetWidth(), 2d) + Math.Pow((double)style.GetHeight(), 2d));

        // Begin arrow head
        float beginWidth = 0f;
        float beginLength = 0f;
        // Begin head lengths are 3, 4 or 6 line widths. Begin widths are 5 for Narrow, 4 for
        // Medium and 6 for Wide; any other setting leaves the value 0.
        switch (arrow.GetBeginLength())
        {
            case AnchorKind.Short:
                beginLength = 3f * lineWidth;
                break;
            case AnchorKind.Medium:
                beginLength = 4f * lineWidth;
                break;
            case AnchorKind.Long:
                beginLength = 6f * lineWidth;
                break;
        }
        switch (arrow.GetBeginWidth())
        {
            case AnchorMode2.Narrow:
                beginWidth = 5f * lineWidth;
                break;
            case AnchorMode2.Medium:
                beginWidth = 4f * lineWidth;
                break;
            case AnchorMode2.Wide:
                beginWidth = 6f * lineWidth;
                break;
        }
        EdgeKind beginType = arrow.GetBeginType();
        // Arrow heads grow by two line widths in both length and width. With line width 2, a
        // Medium/Medium arrow becomes 12 by 12.
        if (beginType == EdgeKind.Arrow)
        {
            beginWidth += 2f * lineWidth;
            beginLength += 2f * lineWidth;
        }

        double beginOffsetX = 0d;
        double beginOffsetY = 0d;
        // Only Triangle, Stealth and Arrow move the tip inward along the line; other types keep a
        // zero offset, so their tip sits on the endpoint.
        switch (beginType)
        {
            case EdgeKind.Triangle:
            case EdgeKind.Stealth:
            case EdgeKind.Arrow:
                beginOffsetX = style.GetWidth() * beginLength / lineLength;
                beginOffsetY = style.GetHeight() * beginLength / lineLength;
                break;
        }

        // For directions 1 and 2 the begin point is on the left, and for directions 1 and 4 it is
        // on the top; the tip is shifted from that corner toward the opposite one.
        double beginTipX = (direction == 1 || direction == 2)
            ? style.GetLeft() + beginOffsetX
            : bounds.Right - beginOffsetX;
        double beginTipY = (direction == 1 || direction == 4)
            ? style.GetTop() + beginOffsetY
            : bounds.Bottom - beginOffsetY;

        double startX;
        double startY;
        double endX;
        double endY;
        // Directions map start to end as follows: 2 runs bottom-left to top-right, 3 runs
        // bottom-right to top-left, 4 runs top-right to bottom-left, and any other value runs
        // top-left to bottom-right.
        switch (direction)
        {
            case 2:
                startX = bounds.X;
                startY = bounds.Bottom;
                endX = bounds.Right;
                endY = bounds.Y;
                break;
            case 3:
                startX = bounds.Right;
                startY = bounds.Bottom;
                endX = bounds.X;
                endY = bounds.Y;
                break;
            case 4:
                startX = bounds.Right;
                startY = bounds.Y;
                endX = bounds.X;
                endY = bounds.Bottom;
                break;
            default:
                startX = bounds.X;
                startY = bounds.Y;
                endX = bounds.Right;
                endY = bounds.Bottom;
                break;
        }

        // A begin point with no head still contributes endpoints one line width across, taken at
        // the start point itself.
        PointF[] beginPoints = beginType != EdgeKind.None
            ? GetPerpendicularEndpoints(startX, startY, beginTipX, beginTipY, beginWidth, endX, endY)
            : GetPerpendicularEndpoints(startX, startY, startX, startY, (double)lineWidth, endX, endY);
        points.AddRange(beginPoints);

        // Diamond and Oval heads extend past the endpoint, so a point half a head length beyond
        // it, outward along the line, is added.
        if (beginType == EdgeKind.Diamond || beginType == EdgeKind.Oval)
        {
            double half = beginLength / 2f;
            double dx = style.GetWidth() * half / lineLength;
            double dy = style.GetHeight() * half / lineLength;
            double pointX = (direction == 1 || direction == 2)
                ? style.GetLeft() - dx
                : bounds.Right + dx;
            double pointY = (direction == 1 || direction == 4)
                ? style.GetTop() - dy
                : bounds.Bottom + dy;
            points.Add(new PointF((float)pointX, (float)pointY));
        }

        // End arrow head
        float endWidth = 0f;
        float endLength = 0f;
        // The end head uses the same length table, but Narrow is 3 line widths here rather than 5.
        switch (arrow.GetEndLength())
        {
            case AnchorKind.Short:
                endLength = 3f * lineWidth;
                break;
            case AnchorKind.Medium:
                endLength = 4f * lineWidth;
                break;
            case AnchorKind.Long:
                endLength = 6f * lineWidth;
                break;
        }
        switch (arrow.GetEndWidth())
        {
            case AnchorMode2.Narrow:
                endWidth = 3f * lineWidth;
                break;
            case AnchorMode2.Medium:
                endWidth = 4f * lineWidth;
                break;
            case AnchorMode2.Wide:
                endWidth = 6f * lineWidth;
                break;
        }
        EdgeKind endType = arrow.GetEndType();
        if (endType == EdgeKind.Arrow)
        {
            endWidth += 2f * lineWidth;
            endLength += 2f * lineWidth;
        }

        double endOffsetX = 0d;
        double endOffsetY = 0d;
        switch (endType)
        {
            case EdgeKind.Triangle:
            case EdgeKind.Stealth:
            case EdgeKind.Arrow:
                endOffsetX = style.GetWidth() * endLength / lineLength;
                endOffsetY = style.GetHeight() * endLength / lineLength;
                break;
        }

        // For the end head the sides are mirrored: directions 3 and 4 put the end point on the
        // left, and directions 2 and 3 put it on the top.
        double endTipX = (direction == 3 || direction == 4)
            ? style.GetLeft() + endOffsetX
            : bounds.Right - endOffsetX;
        double endTipY = (direction == 2 || direction == 3)
            ? style.GetTop() + endOffsetY
            : bounds.Bottom - endOffsetY;

        double arrowX;
        double arrowY;
        double baseX;
        double baseY;
        // arrowX/arrowY is the end point that carries the head, and baseX/baseY is the opposite
        // end, used as the reference for the perpendicular endpoints.
        switch (direction)
        {
            case 1:
                arrowX = bounds.Right;
                arrowY = bounds.Bottom;
                baseX = style.GetLeft();
                baseY = style.GetTop();
                break;
            case 2:
                arrowX = bounds.Right;
                arrowY = style.GetTop();
                baseX = style.GetLeft();
                baseY = bounds.Bottom;
                break;
            case 3:
                arrowX = style.GetLeft();
                arrowY = style.GetTop();
                baseX = bounds.Right;
                baseY = bounds.Bottom;
                break;
            case 4:
                arrowX = style.GetLeft();
                arrowY = bounds.Bottom;
                baseX = bounds.Right;
                baseY = style.GetTop();
                break;
            default:
                arrowX = style.GetLeft();
                arrowY = style.GetTop();
                baseX = bounds.Right;
                baseY = bounds.Bottom;
                break;
        }

        PointF[] endPoints = endType != EdgeKind.None
            ? GetPerpendicularEndpoints(arrowX, arrowY, endTipX, endTipY, endWidth, baseX, baseY)
            : GetPerpendicularEndpoints(arrowX, arrowY, arrowX, arrowY, (double)lineWidth, baseX, baseY);
        points.AddRange(endPoints);

        if (endType == EdgeKind.Diamond || endType == EdgeKind.Oval)
        {
            double half = endLength / 2f;
            double dx = style.GetWidth() * half / lineLength;
            double dy = style.GetHeight() * half / lineLength;
            double pointX = (direction == 3 || direction == 4)
                ? style.GetLeft() - dx
                : bounds.Right + dx;
            double pointY = (direction == 2 || direction == 3)
                ? style.GetTop() - dy
                : bounds.Bottom + dy;
            points.Add(new PointF((float)pointX, (float)pointY));

            // An Oval end also adds points half its length left and right of the end point, and
            // half its width above and below it.
            if (endType == EdgeKind.Oval)
            {
                points.Add(new PointF((float)(arrowX - endLength / 2f), (float)arrowY));
                points.Add(new PointF((float)(arrowX + endLength / 2f), (float)arrowY));
                points.Add(new PointF((float)arrowX, (float)(arrowY - endWidth / 2f)));
                points.Add(new PointF((float)arrowX, (float)(arrowY + endWidth / 2f)));
            }
        }

        // The result covers the box corners, both sets of perpendicular endpoints and any extra
        // head points.
        return GetPointsBounds(ToPointArray(points));
    }
}
