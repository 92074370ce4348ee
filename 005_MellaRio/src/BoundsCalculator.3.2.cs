/*
 * Measures text and capped shapes for layout, with a small font-scale helper beside them.
 * WrapTextSize measures a string through the canvas. It then refines the width by drawing the
 * string right-aligned into a narrow white bitmap and scanning columns from the right for the
 * first non-white pixel, so blank columns at the right end are not counted. GetShapeBounds
 * collects the four corners of a descriptor's box, adds the points that ComputeTickEndpoints
 * returns for the style's begin and end caps, and hands the whole list to GetBoundingRectangle.
 * Nothing is kept between calls, and WrapTextSize creates and disposes its bitmap and graphics
 * within each call.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct BoundsCalculator
{
    /// <summary>
    /// The height is either the canvas measurement or that value passed through ojv, and the width
    /// comes from pixel scanning except on the early-return paths. num is derived from the font
    /// through the canvas and acts as a one-line height: any measured height above 1.5 × num is
    /// handled as taller than one line.
    /// </summary>
    public static SizeF WrapTextSize(Canvas canvas, string text, Font font, SizeF layoutSize)
    {
        int num = ojv((double) canvas.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(font));
        // Null or empty text returns zero width and num as the height, without any drawing.
        if (text == null || text.Length == 0)
            return new SizeF(0.0f, (float) num);

        Regex regex = new Regex(RecordTableEnumerator.b("\x001B\x0003\0\0\0J", 3));
        // When the pattern matches, the text is measured from a point origin instead of within
        // layoutSize, and the bitmap scan is skipped.
        if (regex.IsMatch(text) || regex.IsMatch(text.Substring(text.Length - 1)))
        {
            SizeF measured = canvas.__n5feceb66ffc86f38d952786c(text, font, new PointF(0.0f, 0.0f), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
            // A measured height above 1.5 × num is returned as it is, width included.
            if (measured.Height > num * 1.5f)
                return measured;
            // The width is found by surrounding the text with padding and subtracting two padding
            // widths, both measured by recursive calls with an int.MaxValue layout. For example, a
            // padded width of 50 and a padding width of 10 give 30.
            string padding = RecordTableEnumerator.b("", 3);
            string padded = padding + text + padding;
            SizeF unbounded = new SizeF((float) int.MaxValue, (float) int.MaxValue);
            SizeF paddingSize = WrapTextSize(canvas, padding, font, unbounded);
            SizeF paddedSize = WrapTextSize(canvas, padded, font, unbounded);
            float trimmedWidth;
            // If that difference is zero or negative, num / 5 is used instead, so num 20 gives a
            // width of 4.
            if (paddedSize.Width - 2f * paddingSize.Width > 0f)
                trimmedWidth = paddedSize.Width - 2f * paddingSize.Width;
            else
                trimmedWidth = num / 5f;
            return new SizeF(trimmedWidth, measured.Height);
        }

        // The copy of GenericTypographic gets MeasureTrailingSpaces added, so trailing spaces
        // count in the measured width.
        StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
        stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        SizeF sizeF = canvas.__n5feceb66ffc86f38d952786c(text, font, layoutSize, stringFormat);
        bool flag = false;
        // A result under 1.5 × num gets the pattern text appended, and the layout width grows by
        // num before the text is measured again. flag then makes the scan test only a single row.
        if (sizeF.Height < num * 1.5f)
        {
            text += RecordTableEnumerator.b("\x001B\x0003\0\0\0J", 3);
            layoutSize.Width += num;
            sizeF = canvas.__n5feceb66ffc86f38d952786c(text, font, layoutSize, stringFormat);
            flag = true;
        }

        // Height is rounded through ojv before the size check. A rounded height under 1, or a
        // width under 1, returns the unrounded canvas size.
        int height = ojv((double) sizeF.Height);
        if (height < 1 || sizeF.Width < 1f)
            return sizeF;

        // The bitmap covers only about a tenth of the measured width, and at least 10 pixels: 250
        // gives 25, and 60 gives 10. Because the scan walks only these columns, at most that many
        // pixels can be trimmed.
        int width = (int) (sizeF.Width * 0.1);
        if (width < 10)
            width = 10;

        Bitmap bitmap = new Bitmap(width, height);
        Graphics graphics = Graphics.FromImage(bitmap);
        // textWidth starts at the rounded measured width and drops by one for each column scanned.
        float textWidth = ojv((double) sizeF.Width);
        if (flag)
        {
            graphics.Clear(Color.White);
            // Drawing at x = width − textWidth puts the measured right end of the text on the
            // bitmap's right edge.
            graphics.DrawString(text, font, Brushes.Black, width - textWidth, 0.0f, stringFormat);
            // Only row num / 2 is tested. The decrement comes before the test, so the column
            // holding the first ink is subtracted as well.
            for (int x = width - 1; x >= 0; --x)
            {
                --textWidth;
                if (bitmap.GetPixel(x, num / 2).R != byte.MaxValue)
                    break;
            }
        }
        else
        {
            graphics.Clear(Color.White);
            // The text is drawn into a rectangle textWidth wide that ends at the bitmap's right
            // edge, and every row of each column is examined.
            graphics.DrawString(text, font, Brushes.Black, new RectangleF(width - textWidth, 0.0f, textWidth, (float) height), stringFormat);
            for (int x = width - 1; x >= 0; --x)
            {
                --textWidth;
                bool found = false;
                for (int y = 0; y < height; ++y)
                {
                    if (bitmap.GetPixel(x, y).R != byte.MaxValue)
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    // The inked column is added back, so it counts in the width. Starting from 120
                    // with three blank columns and ink in the fourth, four decrements and one
                    // increment give 117. If no column has ink, the whole bitmap width is
                    // subtracted.
                    ++textWidth;
                    break;
                }
            }
        }

        bitmap.Dispose();
        graphics.Dispose();
        return new SizeF(textWidth, (float) height);
    }

    /// <summary>
    /// Returns a quarter of the font size in the font's own unit, so a size of 12 gives 3.
    /// </summary>
    internal static float GetFontScale(Font font)
    {
        return font.Size / 4f;
    }

    /// <summary>
    /// The four corners spanned by (aqej, aqek) and the right and bottom edges of aqem are always
    /// included. When style.ajta() is true, they are the only points. Otherwise begin and end cap
    /// points are added, sized in multiples of the ajtg line width and placed according to the
    /// direction code aqde.
    /// </summary>
    internal static RectangleF GetShapeBounds(CellDescriptor descriptor)
    {
        LayoutStyle style = descriptor.aqeo();
        ArrayList arrayList = new ArrayList();
        float startX = descriptor.aqej();
        float startY = descriptor.aqek();
        RectangleF bounds = descriptor.aqem();
        arrayList.Add(new PointF(startX, startY));
        arrayList.Add(new PointF(startX, bounds.Bottom));
        arrayList.Add(new PointF(bounds.Right, startY));
        arrayList.Add(new PointF(bounds.Right, bounds.Bottom));
        if (style.ajta())
            return GetBoundingRectangle(ToPointArray(arrayList));

        float lineWidth = (float) style.ajtg();
        int direction = descriptor.aqde;

        float beginWidth = 0.0f;
        float beginLength = 0.0f;
        switch (style.ajtj())
        {
            // Begin cap length is 3, 4 or 6 line widths for Short, Medium and Long; any other
            // value leaves it at 0.
            case Alignment.Short:
                beginLength = 3f * lineWidth;
                break;
            case Alignment.Medium:
                beginLength = 4f * lineWidth;
                break;
            case Alignment.Long:
                beginLength = 6f * lineWidth;
                break;
        }
        switch (style.ajti())
        {
            // Begin cap width is 5, 4 or 6 line widths for Narrow, Medium and Wide.
            case CapAlignment.Narrow:
                beginWidth = 5f * lineWidth;
                break;
            case CapAlignment.Medium:
                beginWidth = 4f * lineWidth;
                break;
            case CapAlignment.Wide:
                beginWidth = 6f * lineWidth;
                break;
        }
        ArrowCapKind beginKind = style.ajth();
        // Open caps grow by two line widths in both length and width, so Medium/Medium at line
        // width 2 becomes 12 by 12.
        if (beginKind == ArrowCapKind.Open)
        {
            beginWidth += 2f * lineWidth;
            beginLength += 2f * lineWidth;
        }

        // Tip offsets lie along the box diagonal in proportion to aqef and aqeh. With 30 and 40
        // the diagonal is 50, so a cap length of 12 gives offsets of 7.2 and 9.6. Only Triangle,
        // Stealth and Open caps shift the tip; every other kind keeps offsets of 0.
        double diagonal = Math.Sqrt(Math.Pow((double) descriptor.aqef(), 2.0) + Math.Pow((double) descriptor.aqeh(), 2.0));
        double offsetX = 0.0;
        double offsetY = 0.0;
        switch (beginKind)
        {
            case ArrowCapKind.Triangle:
            case ArrowCapKind.Stealth:
            case ArrowCapKind.Open:
                offsetX = descriptor.aqef() * beginLength / diagonal;
                offsetY = descriptor.aqeh() * beginLength / diagonal;
                break;
        }
        // Directions 1 and 2 move the begin tip inward from startX, and the others move it inward
        // from bounds.Right. Directions 1 and 4 do the same on the vertical axis, from startY
        // instead of bounds.Bottom.
        double beginTipX = direction == 1 || direction == 2 ? startX + offsetX : bounds.Right - offsetX;
        double beginTipY = direction == 1 || direction == 4 ? startY + offsetY : bounds.Bottom - offsetY;

        double fromX, fromY, toX, toY;
        // Each direction picks the corner pair passed to ComputeTickEndpoints. Direction 1, and
        // any value outside 2–4, takes the default pair from (X, Y) to (Right, Bottom).
        switch (direction)
        {
            case 2:
                fromX = bounds.X;
                fromY = bounds.Bottom;
                toX = bounds.Right;
                toY = bounds.Y;
                break;
            case 3:
                fromX = bounds.Right;
                fromY = bounds.Bottom;
                toX = bounds.X;
                toY = bounds.Y;
                break;
            case 4:
                fromX = bounds.Right;
                fromY = bounds.Y;
                toX = bounds.X;
                toY = bounds.Bottom;
                break;
            default:
                fromX = bounds.X;
                fromY = bounds.Y;
                toX = bounds.Right;
                toY = bounds.Bottom;
                break;
        }

        PointF[] beginPoints;
        // With no cap, the from point stands in for the tip and the plain line width replaces the
        // cap width.
        if (beginKind != ArrowCapKind.None)
            beginPoints = ComputeTickEndpoints(fromX, fromY, beginTipX, beginTipY, (double) beginWidth, toX, toY);
        else
            beginPoints = ComputeTickEndpoints(fromX, fromY, fromX, fromY, (double) lineWidth, toX, toY);
        arrayList.AddRange(beginPoints);

        // Diamond and Oval caps add one point half the cap length beyond the start, with the signs
        // reversed from the tip offsets.
        if (beginKind == ArrowCapKind.Diamond || beginKind == ArrowCapKind.Oval)
        {
            double halfLength = beginLength / 2f;
            offsetX = descriptor.aqef() * halfLength / diagonal;
            offsetY = descriptor.aqeh() * halfLength / diagonal;
            double outerX = direction == 1 || direction == 2 ? startX - offsetX : bounds.Right + offsetX;
            double outerY = direction == 1 || direction == 4 ? startY - offsetY : bounds.Bottom + offsetY;
            arrayList.Add(new PointF((float) outerX, (float) outerY));
        }

        float endWidth = 0.0f;
        float endLength = 0.0f;
        // End cap sizes follow the begin cap, except that Narrow width is 3 line widths.
        switch (style.ajsz())
        {
            case Alignment.Short:
                endLength = 3f * lineWidth;
                break;
            case Alignment.Medium:
                endLength = 4f * lineWidth;
                break;
            case Alignment.Long:
                endLength = 6f * lineWidth;
                break;
        }
        switch (style.ajtl())
        {
            case CapAlignment.Narrow:
                endWidth = 3f * lineWidth;
                break;
            case CapAlignment.Medium:
                endWidth = 4f * lineWidth;
                break;
            case CapAlignment.Wide:
                endWidth = 6f * lineWidth;
                break;
        }
        ArrowCapKind endKind = style.ajtk();
        if (endKind == ArrowCapKind.Open)
        {
            endWidth += 2f * lineWidth;
            endLength += 2f * lineWidth;
        }

        // Offsets are reset here so that an end kind which does not shift its tip cannot reuse the
        // begin offsets.
        offsetX = 0.0;
        offsetY = 0.0;
        switch (endKind)
        {
            case ArrowCapKind.Triangle:
            case ArrowCapKind.Stealth:
            case ArrowCapKind.Open:
                offsetX = descriptor.aqef() * endLength / diagonal;
                offsetY = descriptor.aqeh() * endLength / diagonal;
                break;
        }
        // For the end tip, directions 3 and 4 measure X from startX, and directions 3 and 2
        // measure Y from startY.
        double endTipX = direction == 3 || direction == 4 ? startX + offsetX : bounds.Right - offsetX;
        double endTipY = direction == 3 || direction == 2 ? startY + offsetY : bounds.Bottom - offsetY;

        double endFromX, endFromY, endToX, endToY;
        // End corner pairs use startX and startY where the begin pairs use bounds.X and bounds.Y.
        // Direction 3, and any value not listed, takes the default pair.
        switch (direction)
        {
            case 1:
                endFromX = bounds.Right;
                endFromY = bounds.Bottom;
                endToX = startX;
                endToY = startY;
                break;
            case 2:
                endFromX = bounds.Right;
                endFromY = startY;
                endToX = startX;
                endToY = bounds.Bottom;
                break;
            case 4:
                endFromX = startX;
                endFromY = bounds.Bottom;
                endToX = bounds.Right;
                endToY = startY;
                break;
            default:
                endFromX = startX;
                endFromY = startY;
                endToX = bounds.Right;
                endToY = bounds.Bottom;
                break;
        }

        PointF[] endPoints;
        if (endKind != ArrowCapKind.None)
            endPoints = ComputeTickEndpoints(endFromX, endFromY, endTipX, endTipY, (double) endWidth, endToX, endToY);
        else
            endPoints = ComputeTickEndpoints(endFromX, endFromY, endFromX, endFromY, (double) lineWidth, endToX, endToY);
        arrayList.AddRange(endPoints);

        if (endKind == ArrowCapKind.Diamond || endKind == ArrowCapKind.Oval)
        {
            double halfLength = endLength / 2f;
            offsetX = descriptor.aqef() * halfLength / diagonal;
            offsetY = descriptor.aqeh() * halfLength / diagonal;
            double outerX = direction == 3 || direction == 4 ? startX - offsetX : bounds.Right + offsetX;
            double outerY = direction == 3 || direction == 2 ? startY - offsetY : bounds.Bottom + offsetY;
            arrayList.Add(new PointF((float) outerX, (float) outerY));
            // Only an end Oval adds four more points around endFrom: half the cap length to the
            // left and right, and half the cap width above and below.
            if (endKind == ArrowCapKind.Oval)
            {
                arrayList.Add(new PointF((float) (endFromX - endLength / 2f), (float) endFromY));
                arrayList.Add(new PointF((float) (endFromX + endLength / 2f), (float) endFromY));
                arrayList.Add(new PointF((float) endFromX, (float) (endFromY - endWidth / 2f)));
                arrayList.Add(new PointF((float) endFromX, (float) (endFromY + endWidth / 2f)));
            }
        }

        // The collected points go to GetBoundingRectangle in order: corners first, then begin cap
        // points, then end cap points.
        return GetBoundingRectangle(ToPointArray(arrayList));
    }
}
