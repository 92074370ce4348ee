internal partial struct LabelLayout3
{
    /// <summary>
    /// Returns a size in one of three ways. Empty text gets zero width and one line height. Text
    /// with whitespace gets its width from a padding difference. Other text is measured with a
    /// typographic format and then trimmed by scanning a rendered scratch bitmap from the right.
    /// </summary>
    public static System.Drawing.SizeF MeasureText(RenderContext2 context, string text, System.Drawing.Font font, System.Drawing.SizeF layoutSize)
    {
        int stringKey = 14;
        // The rounded-up value the context returns for the font is the single-line reference. It
        // drives the 1.5× thresholds, the whitespace fallback width and the pixel row sampled in
        // the single-line scan.
        int height = RoundUp((double)context.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(font));
        if (text == null || text.Length == 0)
        {
            // A null or empty label still reports one line of height so callers can reserve
            // vertical space for it.
            return new System.Drawing.SizeF(0f, (float)height);
        }
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("\\s");
        // Any whitespace character sends the text down the padding path instead of the pixel scan.
        if (regex.IsMatch(text) || regex.IsMatch(text.Substring(text.Length - 1)))
        {
            System.Drawing.SizeF sizeF = context.__n5feceb66ffc86f38d952786c(text, font, new System.Drawing.PointF(0f, 0f), new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.MeasureTrailingSpaces));
            // A result taller than 1.5× the reference height is treated as multi-line and returned
            // as measured. For example, height 20 gives a threshold of 30.
            if (sizeF.Height > height * 1.5f)
            {
                return sizeF;
            }
            // The same padding string is placed on both sides of the text. Subtracting two padding
            // widths from the padded width leaves the text's own width, including leading and
            // trailing whitespace.
            string padding = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0", stringKey);
            string paddedText = string.Concat(padding, text, padding);
            // Both recursive measurements use a container of about int.MaxValue in each direction,
            // so the caller's layoutSize plays no part on this path.
            System.Drawing.SizeF containerSize = new System.Drawing.SizeF(2.1474836E+09f, 2.1474836E+09f);
            System.Drawing.SizeF paddingSize = MeasureText(context, padding, font, containerSize);
            System.Drawing.SizeF paddedSize = MeasureText(context, paddedText, font, containerSize);
            float textWidth;
            if (paddedSize.Width - 2f * paddingSize.Width > 0f)
            {
                textWidth = paddedSize.Width - 2f * paddingSize.Width;
            }
            else
            {
                // When the difference is zero or negative, the width falls back to a fifth of the
                // reference height. For example, height 20 gives 4.
                textWidth = height / 5f;
            }
            // The width comes from the padding difference, while the height comes from the first
            // measurement.
            return new System.Drawing.SizeF(textWidth, sizeF.Height);
        }

        // Copying GenericTypographic before adding MeasureTrailingSpaces leaves the shared static
        // format unchanged.
        System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
        stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
        System.Drawing.SizeF size = context.__n5feceb66ffc86f38d952786c(text, font, layoutSize, stringFormat);
        bool flag = false;
        // Single-line text gets the padding string appended. The layout width grows by one
        // reference height to leave room for it, and flag selects the single-row scan below.
        if (size.Height < height * 1.5f)
        {
            text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0", stringKey);
            layoutSize.Width += height;
            size = context.__n5feceb66ffc86f38d952786c(text, font, layoutSize, stringFormat);
            flag = true;
        }
        int bitmapHeight = RoundUp((double)size.Height);
        // A Bitmap cannot be created with zero height, so sizes under one pixel are returned
        // unmeasured.
        if (bitmapHeight < 1 || size.Width < 1f)
        {
            return size;
        }
        // The scratch bitmap is a tenth of the measured width, with a minimum of 10 pixels. For
        // example, width 250 gives 25, and width 60 gives 6, raised to 10. Only the right end of
        // the text is drawn onto it.
        int bitmapWidth = (int)(size.Width * 0.1);
        if (bitmapWidth < 10)
        {
            bitmapWidth = 10;
        }

        System.Drawing.Bitmap bitmap = null;
        System.Drawing.Graphics graphics = null;
        float width;
        try
        {
            bitmap = new System.Drawing.Bitmap(bitmapWidth, bitmapHeight);
            graphics = System.Drawing.Graphics.FromImage(bitmap);
            // width starts at the rounded-up measured width and loses one pixel for every column
            // the scan visits.
            width = RoundUp((double)size.Width);
            if (flag)
            {
                graphics.Clear(System.Drawing.Color.White);
                // Drawing at bitmapWidth − width lines the text's right end up with the bitmap's
                // right edge.
                graphics.DrawString(text, font, System.Drawing.Brushes.Black, bitmapWidth - width, 0f, stringFormat);
                // Only the row at height / 2 is sampled, and a pixel counts as ink when its red
                // channel is not 255. The column where ink is found is also subtracted. For
                // example, width 100 with columns 9 and 8 blank and column 7 inked gives 97.
                for (int x = bitmapWidth - 1; x >= 0; x--)
                {
                    width--;
                    System.Drawing.Color pixel = bitmap.GetPixel(x, height / 2);
                    if (pixel.R != 255)
                    {
                        break;
                    }
                }
            }
            else
            {
                graphics.Clear(System.Drawing.Color.White);
                // The rectangle is as wide as the measured text and right-aligned to the bitmap,
                // so the text's right end falls inside it.
                System.Drawing.RectangleF rect = new System.Drawing.RectangleF(bitmapWidth - width, 0f, width, (float)bitmapHeight);
                graphics.DrawString(text, font, System.Drawing.Brushes.Black, rect, stringFormat);
                // Each column is checked from top to bottom. A column with any inked pixel stops
                // the scan and gives back the pixel just subtracted. For example, width 100 with
                // columns 9 and 8 blank gives 98.
                for (int x = bitmapWidth - 1; x >= 0; x--)
                {
                    width--;
                    int y = 0;
                    while (y < bitmapHeight)
                    {
                        System.Drawing.Color pixel2 = bitmap.GetPixel(x, y);
                        if (pixel2.R != 255)
                        {
                            break;
                        }
                        y++;
                    }
                    if (y < bitmapHeight)
                    {
                        width++;
                        break;
                    }
                }
            }
        }
        finally
        {
            // Both GDI objects are released even if drawing or pixel reads throw.
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
            if (graphics != null)
            {
                graphics.Dispose();
            }
        }
        // The height is the rounded-up measured height, not the height of the sampled region.
        return new System.Drawing.SizeF(width, (float)bitmapHeight);
    }

    /// <summary>
    /// The spacing is a quarter of font.Size, in the font's own unit. For example, size 12 gives 3.
    /// </summary>
    internal static float LineSpacing(System.Drawing.Font font)
    {
        return font.Size / 4f;
    }

    /// <summary>
    /// Collects candidate points, starting with four corners built from arni(), arnj() and arnm().
    /// It then adds extent points for the start and end markers and returns the box around all of
    /// them. When akxz() is true, only the corners are used.
    /// </summary>
    internal static System.Drawing.RectangleF GetBounds(ShapeStyle5 shape)
    {
        LineStyle4 lineStyle = shape.arno();
        System.Collections.ArrayList points = new System.Collections.ArrayList();
        points.Add(new System.Drawing.PointF(shape.arni(), shape.arnj()));
        points.Add(new System.Drawing.PointF(shape.arni(), shape.arnm().Bottom));
        points.Add(new System.Drawing.PointF(shape.arnm().Right, shape.arnj()));
        points.Add(new System.Drawing.PointF(shape.arnm().Right, shape.arnm().Bottom));
        if (lineStyle.akxz())
        {
            return GetPointsBounds(ToPointArray(points));
        }

        // Start marker sizes scale with the line width. ArrowPlacement sets the width to 3, 4 or 6
        // times it, and ArrowSide sets the radius to 5, 4 or 6 times it. Other enum values leave
        // 0. For example, width 2 with Wide and Large gives 12 and 12.
        float lineWidth = (float)lineStyle.akyf();
        float startRadius = 0f;
        float startWidth = 0f;
        switch (lineStyle.akyh())
        {
            case ArrowPlacement.Narrow:
                startWidth = 3f * lineWidth;
                break;
            case ArrowPlacement.Medium:
                startWidth = 4f * lineWidth;
                break;
            case ArrowPlacement.Wide:
                startWidth = 6f * lineWidth;
                break;
        }
        switch (lineStyle.akxy())
        {
            case ArrowSide.Default:
                startRadius = 5f * lineWidth;
                break;
            case ArrowSide.Medium:
                startRadius = 4f * lineWidth;
                break;
            case ArrowSide.Large:
                startRadius = 6f * lineWidth;
                break;
        }
        // An Open marker grows both sizes by twice the line width, for example by 4 at width 2.
        if (lineStyle.akyg() == ProtectionFlag.Open)
        {
            startRadius += 2f * lineWidth;
            startWidth += 2f * lineWidth;
        }

        // (arnf(), arng()) is normalized by its length, and startWidth is projected along it. For
        // example, (3, 4) has length 5, so startWidth 10 gives offsets of 6 and 8.
        double length = System.Math.Sqrt(System.Math.Pow((double)shape.arnf(), 2d) + System.Math.Pow((double)shape.arng(), 2d));
        double offsetX = 0d;
        double offsetY = 0d;
        // Only Triangle, Stealth and Open move the circle center. For the other flags the offsets
        // stay 0.
        switch (lineStyle.akyg())
        {
            case ProtectionFlag.Triangle:
            case ProtectionFlag.Stealth:
            case ProtectionFlag.Open:
                offsetX = shape.arnf() * startWidth / length;
                offsetY = shape.arng() * startWidth / length;
                break;
        }

        // arme picks the start corner. Values 1 or 2 use arni() for x, and others use
        // arnm().Right; values 1 or 4 use arnj() for y, and others use Bottom. The offset is added
        // on the first side and subtracted on the second.
        double startX = (shape.arme == 1 || shape.arme == 2) ? shape.arni() + offsetX : shape.arnm().Right - offsetX;
        double startY = (shape.arme == 1 || shape.arme == 4) ? shape.arnj() + offsetY : shape.arnm().Bottom - offsetY;

        double x1, y1, x2, y2;
        // The line's two endpoints come from arnm() corners ordered by arme. Values outside 1–4
        // behave like 1.
        switch (shape.arme)
        {
            case 1:
                x1 = shape.arnm().X;
                y1 = shape.arnm().Y;
                x2 = shape.arnm().Right;
                y2 = shape.arnm().Bottom;
                break;
            case 2:
                x1 = shape.arnm().X;
                y1 = shape.arnm().Bottom;
                x2 = shape.arnm().Right;
                y2 = shape.arnm().Y;
                break;
            case 3:
                x1 = shape.arnm().Right;
                y1 = shape.arnm().Bottom;
                x2 = shape.arnm().X;
                y2 = shape.arnm().Y;
                break;
            case 4:
                x1 = shape.arnm().Right;
                y1 = shape.arnm().Y;
                x2 = shape.arnm().X;
                y2 = shape.arnm().Bottom;
                break;
            default:
                x1 = shape.arnm().X;
                y1 = shape.arnm().Y;
                x2 = shape.arnm().Right;
                y2 = shape.arnm().Bottom;
                break;
        }

        double radius = startRadius;
        System.Drawing.PointF[] startPoints;
        // With a start marker, the circle passed is centered at (startX, startY) with startRadius.
        // Without one, it is centered on the first endpoint with a radius of the line width.
        if (lineStyle.akyg() != ProtectionFlag.None)
        {
            startPoints = GetLineCircleIntersections(x1, y1, startX, startY, radius, x2, y2);
        }
        else
        {
            startPoints = GetLineCircleIntersections(x1, y1, x1, y1, (double)lineWidth, x2, y2);
        }
        points.AddRange(startPoints);

        // Diamond and Oval each add one point, offset by half the width in the direction opposite
        // the arrow offset. For example, width 8 along (3, 4)/5 gives 2.4 and 3.2.
        if (lineStyle.akyg() == ProtectionFlag.Diamond)
        {
            double half = startWidth / 2f;
            offsetX = shape.arnf() * half / length;
            offsetY = shape.arng() * half / length;
            double markerX = (shape.arme == 1 || shape.arme == 2) ? shape.arni() - offsetX : shape.arnm().Right + offsetX;
            double markerY = (shape.arme == 1 || shape.arme == 4) ? shape.arnj() - offsetY : shape.arnm().Bottom + offsetY;
            points.Add(new System.Drawing.PointF((float)markerX, (float)markerY));
        }
        else if (lineStyle.akyg() == ProtectionFlag.Oval)
        {
            double half = startWidth / 2f;
            offsetX = shape.arnf() * half / length;
            offsetY = shape.arng() * half / length;
            double markerX = (shape.arme == 1 || shape.arme == 2) ? shape.arni() - offsetX : shape.arnm().Right + offsetX;
            double markerY = (shape.arme == 1 || shape.arme == 4) ? shape.arnj() - offsetY : shape.arnm().Bottom + offsetY;
            points.Add(new System.Drawing.PointF((float)markerX, (float)markerY));
        }

        // End sizes mirror the start sizes, except that ArrowSide.Default gives a radius of 3
        // times the line width instead of 5.
        float endRadius = 0f;
        float endWidth = 0f;
        switch (lineStyle.akyk())
        {
            case ArrowPlacement.Narrow:
                endWidth = 3f * lineWidth;
                break;
            case ArrowPlacement.Medium:
                endWidth = 4f * lineWidth;
                break;
            case ArrowPlacement.Wide:
                endWidth = 6f * lineWidth;
                break;
        }
        switch (lineStyle.akyj())
        {
            case ArrowSide.Default:
                endRadius = 3f * lineWidth;
                break;
            case ArrowSide.Medium:
                endRadius = 4f * lineWidth;
                break;
            case ArrowSide.Large:
                endRadius = 6f * lineWidth;
                break;
        }
        if (lineStyle.akyi() == ProtectionFlag.Open)
        {
            endRadius += 2f * lineWidth;
            endWidth += 2f * lineWidth;
        }

        double endLength = System.Math.Sqrt(System.Math.Pow((double)shape.arnf(), 2d) + System.Math.Pow((double)shape.arng(), 2d));
        double endOffsetX = 0d;
        double endOffsetY = 0d;
        switch (lineStyle.akyi())
        {
            case ProtectionFlag.Triangle:
            case ProtectionFlag.Stealth:
            case ProtectionFlag.Open:
                endOffsetX = shape.arnf() * endWidth / endLength;
                endOffsetY = shape.arng() * endWidth / endLength;
                break;
        }

        // The end corner uses the complementary arme tests: 3 or 4 for x, and 3 or 2 for y.
        double endX = (shape.arme == 3 || shape.arme == 4) ? shape.arni() + endOffsetX : shape.arnm().Right - endOffsetX;
        double endY = (shape.arme == 3 || shape.arme == 2) ? shape.arnj() + endOffsetY : shape.arnm().Bottom - endOffsetY;

        double endX1, endY1, endX2, endY2;
        // The end line runs the opposite way from the start line and is built from arni() and
        // arnj() rather than arnm().X and Y.
        switch (shape.arme)
        {
            case 1:
                endX1 = shape.arnm().Right;
                endY1 = shape.arnm().Bottom;
                endX2 = shape.arni();
                endY2 = shape.arnj();
                break;
            case 2:
                endX1 = shape.arnm().Right;
                endY1 = shape.arnj();
                endX2 = shape.arni();
                endY2 = shape.arnm().Bottom;
                break;
            case 3:
                endX1 = shape.arni();
                endY1 = shape.arnj();
                endX2 = shape.arnm().Right;
                endY2 = shape.arnm().Bottom;
                break;
            case 4:
                endX1 = shape.arni();
                endY1 = shape.arnm().Bottom;
                endX2 = shape.arnm().Right;
                endY2 = shape.arnj();
                break;
            default:
                endX1 = shape.arni();
                endY1 = shape.arnj();
                endX2 = shape.arnm().Right;
                endY2 = shape.arnm().Bottom;
                break;
        }

        double endRadiusValue = endRadius;
        System.Drawing.PointF[] endPoints;
        // As with the start marker, having no end marker falls back to a circle of line-width
        // radius at the line's first endpoint.
        if (lineStyle.akyi() != ProtectionFlag.None)
        {
            endPoints = GetLineCircleIntersections(endX1, endY1, endX, endY, endRadiusValue, endX2, endY2);
        }
        else
        {
            endPoints = GetLineCircleIntersections(endX1, endY1, endX1, endY1, (double)lineWidth, endX2, endY2);
        }
        points.AddRange(endPoints);

        if (lineStyle.akyi() == ProtectionFlag.Diamond)
        {
            double half = endWidth / 2f;
            endOffsetX = shape.arnf() * half / endLength;
            endOffsetY = shape.arng() * half / endLength;
            double markerX = (shape.arme == 3 || shape.arme == 4) ? shape.arni() - endOffsetX : shape.arnm().Right + endOffsetX;
            double markerY = (shape.arme == 3 || shape.arme == 2) ? shape.arnj() - endOffsetY : shape.arnm().Bottom + endOffsetY;
            points.Add(new System.Drawing.PointF((float)markerX, (float)markerY));
        }
        else if (lineStyle.akyi() == ProtectionFlag.Oval)
        {
            double half = endWidth / 2f;
            endOffsetX = shape.arnf() * half / endLength;
            endOffsetY = shape.arng() * half / endLength;
            double markerX = (shape.arme == 3 || shape.arme == 4) ? shape.arni() - endOffsetX : shape.arnm().Right + endOffsetX;
            double markerY = (shape.arme == 3 || shape.arme == 2) ? shape.arnj() - endOffsetY : shape.arnm().Bottom + endOffsetY;
            points.Add(new System.Drawing.PointF((float)markerX, (float)markerY));
            // An Oval end also adds four points around (endX1, endY1): ±endWidth / 2 horizontally
            // and ±endRadius / 2 vertically. For example, width 8 and radius 6 give ±4 and ±3.
            points.Add(new System.Drawing.PointF((float)(endX1 - endWidth / 2f), (float)endY1));
            points.Add(new System.Drawing.PointF((float)(endX1 + endWidth / 2f), (float)endY1));
            points.Add(new System.Drawing.PointF((float)endX1, (float)(endY1 - endRadius / 2f)));
            points.Add(new System.Drawing.PointF((float)endX1, (float)(endY1 + endRadius / 2f)));
        }

        // The ArrayList of corner, intersection and marker points is converted to an array before
        // the bounds are taken.
        return GetPointsBounds(ToPointArray(points));
    }
}
