internal partial class SheetImageRenderer {
    /// <summary>
    /// Renders the inclusive cell range to a bitmap only; the null stream means RenderSheet skips
    /// the Save step, so nothing is written anywhere and the caller owns the returned image.
    /// </summary>
    public System.Drawing.Image RenderSheetImage(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn) {
        return RenderSheetAs(sheet, firstRow, firstColumn, lastRow, lastColumn, MellaRio.ImageType.Bitmap, (System.IO.Stream) null);
    }


    /// <summary>
    /// Renders to a metafile whose records go to stream as drawing happens; when stream is null,
    /// CreateImage records into a private MemoryStream that the caller never sees.
    /// </summary>
    public System.Drawing.Image RenderSheetMetafile(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, System.Drawing.Imaging.EmfType emfType, System.IO.Stream stream) {
        return RenderSheet(sheet, firstRow, firstColumn, lastRow, lastColumn, MellaRio.ImageType.Metafile, stream, emfType);
    }


    /// <summary>
    /// Passes EmfType.EmfOnly, which CreateImage reads only for ImageType.Metafile; for Bitmap it
    /// is ignored.
    /// </summary>
    public System.Drawing.Image RenderSheetAs(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, MellaRio.ImageType imageType, System.IO.Stream stream) {
        return RenderSheet(sheet, firstRow, firstColumn, lastRow, lastColumn, imageType, stream, System.Drawing.Imaging.EmfType.EmfOnly);
    }


    /// <summary>
    /// Builds the image in four steps: measure the range, create an empty image of that size, paint
    /// every layer, then save a bitmap to stream if one was given. Row and column bounds are
    /// inclusive on both ends, matching the &lt;= loops used by every drawing step. The caller owns
    /// the returned image and must dispose it.
    /// </summary>
    public System.Drawing.Image RenderSheet(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, MellaRio.ImageType imageType, System.IO.Stream stream, System.Drawing.Imaging.EmfType emfType) {
        // Each SheetSizeMap wraps the sheet's pixel getter for rows or columns, and these two maps
        // are handed to every drawing step, so gridlines, fills, text and pictures all measure
        // with the same source.
        SheetSizeMap rowHeights = new SheetSizeMap(new SheetSizeMap.bq(sheet.GetRowHeightPixels));
        SheetSizeMap columnWidths = new SheetSizeMap(new SheetSizeMap.bq(sheet.GetColumnWidthPixels));
        // The image height spans firstRow through lastRow and the width spans firstColumn through
        // lastColumn; pixel (0, 0) is the top-left corner of cell (firstRow, firstColumn).
        int height = rowHeights.pma(firstRow, lastRow);
        int width = columnWidths.pma(firstColumn, lastColumn);
        // For a metafile, every later draw call on this image is recorded into the stream, so
        // drawing must finish before the stream is used.
        System.Drawing.Image image = CreateImage(width, height, imageType, stream, emfType);
        DrawSheet(image, sheet, firstRow, firstColumn, lastRow, lastColumn, rowHeights, columnWidths, width, height);
        // Only a bitmap needs an explicit save, because a metafile has already written itself into
        // the stream while being drawn.
        if (imageType == MellaRio.ImageType.Bitmap && stream != null) {
            // A bitmap created in memory reports MemoryBmp as its RawFormat, which has no encoder
            // that Save can use, so it is replaced by Bmp; any other raw format is kept.
            System.Drawing.Imaging.ImageFormat imageFormat = image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.MemoryBmp) ? System.Drawing.Imaging.ImageFormat.Bmp : image.RawFormat;
            image.Save(stream, imageFormat);
        }
        return image;
    }


    /// <summary>
    /// Paints layers in a fixed back-to-front order, and each layer can cover the ones before it:
    /// white background, gridlines, cell fills, the amqd pass, cell text, the amqe pass, then
    /// pictures. Moving fills after the text would hide the text, and moving pictures earlier would
    /// let cells paint over them.
    /// </summary>
    private void DrawSheet(System.Drawing.Image image, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, SheetSizeMap rowHeights, SheetSizeMap columnWidths, int width, int height) {
        // A single Graphics is shared by all layers and is disposed in the finally block, even if
        // one of the steps throws.
        System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image);
        try {
            // A new Bitmap starts with every pixel transparent, so the whole area is filled white
            // first to give empty cells a solid background.
            graphics.FillRectangle(System.Drawing.Brushes.White, new System.Drawing.Rectangle(0, 0, width, height));
            DrawGridLines(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rowHeights, columnWidths, width, height);
            ForEachCell(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rowHeights, columnWidths, new SheetImageRenderer.CellPaintCallback(PaintCellFill));
            amqd(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rowHeights, columnWidths, new SheetImageRenderer.CellDrawCallback(amqd));
            DrawCellContents(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rowHeights, columnWidths);
            amqd(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rowHeights, columnWidths, new SheetImageRenderer.CellDrawCallback(amqe));
            // Pictures come last, so they sit on top of every cell layer.
            DrawPictures(sheet, graphics, firstRow, firstColumn, lastRow, lastColumn, rowHeights, columnWidths);
        }
        finally {
            if (graphics != null)
            {
                graphics.Dispose();
            }
        }
    }


    /// <summary>
    /// Draws one horizontal line at y = 0 and another after each row, and one vertical line at x =
    /// 0 and another after each column, each placed at the running total of sizes. For example, row
    /// heights 20 and 15 give lines at y = 0, 20 and 35. A row or column of size 0 repeats the
    /// previous line at the same position.
    /// </summary>
    private void DrawGridLines(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, System.Drawing.Graphics graphics, SheetSizeMap rowHeights, SheetSizeMap columnWidths, int width, int height) {
        if (!sheet.GridLinesVisible) {
            return;
        }

        // Pens.LightGray is a shared system pen and must not be disposed, while a pen built from
        // the palette color is owned here; the check before returning disposes only the owned one.
        System.Drawing.Pen pen = sheet.DefaultGridlineColor
            ? System.Drawing.Pens.LightGray
            : new System.Drawing.Pen(sheet.Workbook.GetPaletteColor(sheet.GridLineColor));
        graphics.DrawLine(pen, 0, 0, width, 0);
        int top = 0;
        for (int row = firstRow; row <= lastRow; row++) {
            top += rowHeights.pma(row);
            graphics.DrawLine(pen, 0, top, width, top);
        }

        graphics.DrawLine(pen, 0, 0, 0, height);
        int left = 0;
        for (int column = firstColumn; column <= lastColumn; column++) {
            left += columnWidths.pma(column);
            graphics.DrawLine(pen, left, 0, left, height);
        }

        if (!sheet.DefaultGridlineColor) {
            pen.Dispose();
        }
    }


    /// <summary>
    /// Calls the callback once for each cell in visible rows, passing a bounds rectangle in image
    /// pixels. A single cursor is moved to each cell in turn, so a callback must not keep the
    /// cursor after it returns. Columns of width 0 are still passed on, and FillCell returns early
    /// for them.
    /// </summary>
    private void ForEachCell(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, System.Drawing.Graphics graphics, SheetSizeMap rowHeights, SheetSizeMap columnWidths, SheetImageRenderer.CellPaintCallback callback) {
        CellCursor3 cursor = new CellCursor3(sheet.AppImplementation, sheet);
        for (int row = firstRow; row <= lastRow; row++) {
            // top is the combined height of the range's rows above this one; for the first row the
            // span ends before it starts, and that call has to yield 0 for the cell to sit at the
            // image edge.
            int top = rowHeights.pma(firstRow, row - 1);
            int rowHeight = rowHeights.pma(row);
            // Rows with height 0 or less are hidden and produce no callbacks.
            if (rowHeight <= 0) {
                continue;
            }

            for (int column = firstColumn; column <= lastColumn; column++) {
                int left = columnWidths.pma(firstColumn, column - 1);
                // CellCursor3 is passed to a callback that takes IXLSRange, so the cursor itself
                // is the cell the callback reads.
                cursor.ResetRowColumn(row, column);
                int columnWidth = columnWidths.pma(column);
                System.Drawing.Rectangle cellBounds = new System.Drawing.Rectangle(left, top, columnWidth, rowHeight);
                callback(cursor, cellBounds, graphics);
            }
        }
    }


    /// <summary>
    /// Draws the text of each visible, unmerged cell with a nonzero width. Two cursors are used
    /// because GetTextBounds moves neighbor sideways to look for blank cells, and cursor must stay
    /// on the cell being drawn.
    /// </summary>
    private void DrawCellContents(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, System.Drawing.Graphics graphics, SheetSizeMap rowHeights, SheetSizeMap columnWidths) {
        CellCursor3 cursor = new CellCursor3(sheet.AppImplementation, sheet);
        CellCursor3 neighbor = new CellCursor3(sheet.AppImplementation, sheet);
        for (int row = firstRow; row <= lastRow; row++) {
            int top = rowHeights.pma(firstRow, row - 1);
            int rowHeight = rowHeights.pma(row);
            if (rowHeight <= 0) {
                continue;
            }

            for (int column = firstColumn; column <= lastColumn; column++) {
                int left = columnWidths.pma(firstColumn, column - 1);
                cursor.ResetRowColumn(row, column);
                // Cells whose cursor reports HasMerged get no text from this loop.
                if (cursor.HasMerged) {
                    continue;
                }

                int columnWidth = columnWidths.pma(column);
                if (columnWidth <= 0) {
                    continue;
                }

                System.Drawing.Rectangle cellBounds = new System.Drawing.Rectangle(left, top, columnWidth, rowHeight);
                // textBounds can be wider than cellBounds when the text spills into blank
                // neighbors; cellBounds is still passed on so that borders follow the cell's own
                // edges.
                System.Drawing.Rectangle textBounds = GetTextBounds(cursor, cellBounds, columnWidths, firstColumn, neighbor);
                DrawCellText(cursor, cellBounds, textBounds, graphics);
            }
        }
    }


    /// <summary>
    /// Widens a cell's text area across blank neighbor cells when its text is too wide, and
    /// otherwise returns cellBounds unchanged. Right-aligned text grows to the left (step -1), and
    /// any other alignment grows to the right. For example, with 64-pixel columns and text 150
    /// pixels wide, the first neighbor brings the room to 128 and the second to 192, so the loop
    /// stops two columns away and the bounds cover three columns.
    /// </summary>
    private System.Drawing.Rectangle GetTextBounds(MellaRio.Core.IXLSRange cell, System.Drawing.Rectangle cellBounds, SheetSizeMap columnWidths, int firstColumn, CellCursor3 neighbor) {
        System.Drawing.Rectangle bounds = cellBounds;
        // Blank cells have nothing to spill, and wrapped text stays inside its own cell.
        if (cell.IsBlank || cell.IsWrapText) {
            return bounds;
        }

        // Only string values and formulas with a string result may spill; numbers and other values
        // keep the cell bounds.
        if (!cell.HasString && cell.FormulaStringValue == null) {
            return bounds;
        }

        int row = cell.Row;
        int column = cell.Column;
        int current = column;
        MellaRio.Core.Spreadsheet.XlsWorksheet worksheet = cell.Worksheet as MellaRio.Core.Spreadsheet.XlsWorksheet;
        int maxColumn = worksheet.ParentWorkbook.MaxColumnCount;
        System.Drawing.SizeF textSize = worksheet.yf(cell, false, false);
        int availableWidth = columnWidths.pma(column);
        // The measured width is truncated to an int before the comparison, so text that fits
        // except for a fraction of a pixel is treated as fitting.
        int textWidth = (int)textSize.Width;
        if (textWidth <= availableWidth) {
            return bounds;
        }

        MellaRio.Core.IStyle style = cell.Style;
        MellaRio.HorizontalAlignType alignment = style.HorizontalAlignment;
        int step = 1;
        if (alignment == MellaRio.HorizontalAlignType.Right) {
            step = -1;
        }

        neighbor.ResetRowColumn(row, current + step);
        // Widening stops at the first cell that is not blank, at the column limits 0 and
        // maxColumn, or once the text fits.
        while (neighbor.IsBlank && current < maxColumn && current > 0 && textWidth > availableWidth) {
            availableWidth += columnWidths.pma(neighbor.Column);
            current += step;
            neighbor.ResetRowColumn(row, current + step);
        }

        // current may end up left or right of the cell, so Min and Max turn the two columns into
        // an ordered span whose left edge is measured from firstColumn, like every other x
        // position in the image.
        int startColumn = System.Math.Min(current, cell.Column);
        int endColumn = System.Math.Max(current, cell.Column);
        int left = columnWidths.pma(firstColumn, startColumn - 1);
        int width = columnWidths.pma(startColumn, endColumn);
        bounds = new System.Drawing.Rectangle(left, cellBounds.Y, width, cellBounds.Height);
        return bounds;
    }


    /// <summary>
    /// Draws each picture that overlaps the range, shifted into image coordinates. The range edges
    /// come from plz for the column and row just before the range and for the last column and row,
    /// and the pictures' Left and Top are compared against them, so both must use the same pixel
    /// space. The comparisons are strict, so a picture that only touches an edge is still drawn,
    /// and a picture that is only partly inside is clipped by the image bounds.
    /// </summary>
    private void DrawPictures(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, System.Drawing.Graphics graphics, int firstRow, int firstColumn, int lastRow, int lastColumn, SheetSizeMap rowHeights, SheetSizeMap columnWidths) {
        if (!sheet.HasPictures) {
            return;
        }

        MellaRio.Core.IPictures pictures = sheet.Pictures;
        int left = columnWidths.plz(firstColumn - 1);
        int top = rowHeights.plz(firstRow - 1);
        int right = columnWidths.plz(lastColumn);
        int bottom = rowHeights.plz(lastRow);
        int count = pictures.Count;
        for (int index = 0; index < count; index++) {
            MellaRio.Core.IPictureShape picture = pictures[index];
            if (picture.Top > bottom) {
                continue;
            }

            if (picture.Top + picture.Height < top) {
                continue;
            }

            if (picture.Left > right) {
                continue;
            }

            if (picture.Left + picture.Width < left) {
                continue;
            }

            System.Drawing.Rectangle pictureBounds = new System.Drawing.Rectangle(picture.Left, picture.Top, picture.Width, picture.Height);
            // Subtracting the range's left and top edges moves the picture from sheet space into
            // image space, where the range starts at (0, 0).
            pictureBounds.Offset(-left, -top);
            graphics.DrawImage(picture.Picture, pictureBounds);
        }
    }


    /// <summary>
    /// Looks up the ExtendedFormat for the cell's ExtendedFormatIndex through the workbook's
    /// InnerExtFormats and hands it to DrawFormattedText. A null cell or graphics throws
    /// ArgumentNullException before any lookup.
    /// </summary>
    private void DrawCellText(CellCursor3 cell, System.Drawing.Rectangle cellBounds, System.Drawing.Rectangle textBounds, System.Drawing.Graphics graphics) {
        if (cell == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }

        if (graphics == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }

        int formatIndex = cell.ExtendedFormatIndex;
        ExtendedFormat format = cell.Workbook.InnerExtFormats.kzm(formatIndex);
        DrawFormattedText(format, (MellaRio.Core.IXLSRange)cell, cellBounds, textBounds, graphics);
    }


    /// <summary>
    /// Draws one cell's text and then its borders, using the format that styleResolver.ylt returns
    /// for this cell in place of the one passed in. The text is drawn straight when the rotation
    /// value is 0 or 255 and goes through DrawRotatedText for any other value. Borders are drawn
    /// after the text so they lie on top of it, and they use cellBounds, so text spilled into
    /// neighbors does not move them.
    /// </summary>
    private void DrawFormattedText(ExtendedFormat format, MellaRio.Core.IXLSRange cell, System.Drawing.Rectangle cellBounds, System.Drawing.Rectangle textBounds, System.Drawing.Graphics graphics) {
        format = styleResolver.ylt(cell, format);
        MellaRio.Core.IFont font = format.__n5feceb66ffc86f38d952786c();
        // The font color is forced to full alpha before the brush is made, as fills and borders
        // do.
        System.Drawing.Color color = ToOpaque(font.Color);
        System.Drawing.Brush brush = new System.Drawing.SolidBrush(color);
        // When this format member returns false the text is held on one line with NoWrap, which
        // lets it run into the wider textBounds; when it returns true the default flags let GDI+
        // wrap it inside the bounds.
        System.Drawing.StringFormatFlags flags = format.__n031b4af5197ec30a926f48cf()
            ? default(System.Drawing.StringFormatFlags)
            : System.Drawing.StringFormatFlags.NoWrap;
        System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat(flags);
        stringFormat.Alignment = GetHorizontalAlignment((MellaRio.Core.IExtendedFormat)format, cell);
        stringFormat.LineAlignment = GetVerticalAlignment((MellaRio.Core.IExtendedFormat)format);
        // With trimming set to None, GDI+ neither adds an ellipsis nor cuts text at a word or
        // character boundary when it overflows the rectangle.
        stringFormat.Trimming = System.Drawing.StringTrimming.None;
        string text = cell.NumberText;
        // The same format member serves as the rotation value here and in the straight-or-rotated
        // choice below; StackVertically changes the text only when it is 255.
        text = StackVertically(text, format.__n670671cd97404156226e5079());
        System.Drawing.Font nativeFont = font.GenerateNativeFont();
        // When this format member equals the string returned by RecordTableEnumerator.b for 18,
        // the displayed text first goes through TrimNumberText.
        if (format.__n6f4b6612125fb3a0daecd279() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
            text = TrimNumberText(text);
        }

        if (format.__n670671cd97404156226e5079() == 255 || format.__n670671cd97404156226e5079() == 0) {
            graphics.DrawString(text, nativeFont, brush, (System.Drawing.RectangleF)textBounds, stringFormat);
        }
        else {
            DrawRotatedText(textBounds, format, cell, text, graphics, nativeFont, brush, stringFormat);
        }

        // Only the brush is disposed here; the font comes from GenerateNativeFont and the
        // StringFormat is created in this method.
        brush.Dispose();
        DrawBorders(format.__n73475cb40a568e8da8a045ce(), cellBounds, graphics, cell);
    }


    /// <summary>
    /// Rewrites numeric text longer than 12 characters by formatting the parsed number again; text
    /// that does not parse as a double, or that is 12 characters or shorter after trimming, is
    /// returned unchanged. The format string is made of copies of the string returned by
    /// RecordTableEnumerator.b for 2: pointIndex copies, one more copy, then 10 - pointIndex
    /// copies. For example, "3.14159265358979" has its '.' at index 1 within the first 12
    /// characters, giving 1 + 1 + 9 = 11 copies.
    /// </summary>
    private string TrimNumberText(string text) {
        double number;
        // double.TryParse reads the text with the current culture, so which strings count as
        // numbers follows that culture.
        if (!double.TryParse(text, out number)) {
            return text;
        }

        if (text.Trim().Length <= 12) {
            return text;
        }

        string head = text.Substring(0, 12);
        int pointIndex = head.IndexOf('.');
        string integerPattern = "";
        string fractionPattern = "";
        for (int i = 0; i < pointIndex; i++) {
            integerPattern += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
        }

        for (int i = 0; i < 10 - pointIndex; i++) {
            fractionPattern += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
        }

        return number.ToString(integerPattern + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + fractionPattern);
    }


    /// <summary>
    /// Draws text rotated about the top-left corner of bounds, then shifts it so the rotated box
    /// lines up with the string format's alignment. The graphics state is saved first and restored
    /// last, so the rotation and shift do not carry over to later cells. Because a rotation leaves
    /// its own center fixed, transforming that corner gives back bounds.X and bounds.Y, and the
    /// text is drawn at that point through the combined matrix.
    /// </summary>
    private void DrawRotatedText(System.Drawing.Rectangle bounds, ExtendedFormat format, MellaRio.Core.IXLSRange cell, string text, System.Drawing.Graphics graphics, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.StringFormat stringFormat) {
        System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
        int x = bounds.X;
        int y = bounds.Y;
        System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
        // ToDrawingAngle turns the stored rotation into a GDI+ angle, where positive values turn
        // clockwise on screen.
        int angle = ToDrawingAngle(format.__n670671cd97404156226e5079());
        MellaRio.Core.Spreadsheet.XlsWorksheet worksheet = cell.Worksheet as MellaRio.Core.Spreadsheet.XlsWorksheet;
        System.Drawing.SizeF textSize = worksheet.yf(cell, false, false);
        double originX = bounds.X;
        double originY = bounds.Y;
        matrix.RotateAt((float)angle, new System.Drawing.PointF((float)originX, (float)originY));
        System.Drawing.PointF[] points = new System.Drawing.PointF[1];
        points[0] = new System.Drawing.PointF((float)originX, (float)originY);
        matrix.TransformPoints(points);
        x = (int)System.Math.Round((double)points[0].X);
        y = (int)System.Math.Round((double)points[0].Y);
        // The corners of the unrotated text box are rotated by the stored rotation value, and
        // their extents give the translation that aligns the rotated box within bounds.
        points = GetRotatedCorners(textSize, format.__n670671cd97404156226e5079());
        System.Drawing.PointF offset = GetAlignmentOffset(points, bounds, stringFormat.Alignment, stringFormat.LineAlignment);
        // The translation is appended, so GDI+ rotates first and then shifts, which moves the
        // rotated text without changing its angle.
        matrix.Translate(offset.X, offset.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
        graphics.Transform = matrix;
        graphics.DrawString(text, font, brush, (float)x, (float)y, stringFormat);
        graphics.Restore(state);
    }


    /// <summary>
    /// Returns the four corners of a size box placed at the origin, rotated about the origin. With
    /// GDI+'s y-down rotation, (x, y) becomes (-y, x) at 90 degrees, so a 40 by 10 box gives (0,0),
    /// (-10,0), (-10,40) and (0,40), filling x from -10 to 0 and y from 0 to 40.
    /// </summary>
    private System.Drawing.PointF[] GetRotatedCorners(System.Drawing.SizeF size, int rotation) {
        System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
        System.Drawing.PointF[] corners = new System.Drawing.PointF[4];
        corners[0] = new System.Drawing.PointF(0f, 0f);
        corners[1] = new System.Drawing.PointF(0f, size.Height);
        corners[2] = new System.Drawing.PointF(size.Width, size.Height);
        corners[3] = new System.Drawing.PointF(size.Width, 0f);
        matrix.Rotate((float)rotation);
        matrix.TransformPoints(corners);
        return corners;
    }


    /// <summary>
    /// Finds the bounding box of points and returns the shift that places it within bounds for each
    /// alignment. Near moves the minimum to 0, Far moves the maximum to the far edge, and Center
    /// uses half of the width or height minus the maximum. For the box x from -10 to 0 in a
    /// 64-pixel-wide cell, Near gives 10, Center gives 32 and Far gives 64. An alignment outside
    /// the three cases leaves that offset at 0.
    /// </summary>
    private System.Drawing.PointF GetAlignmentOffset(System.Drawing.PointF[] points, System.Drawing.Rectangle bounds, System.Drawing.StringAlignment horizontal, System.Drawing.StringAlignment vertical) {
        float offsetX = 0f;
        float offsetY = 0f;
        float minX = float.MaxValue;
        float minY = float.MaxValue;
        float maxX = float.MinValue;
        float maxY = float.MinValue;
        for (int i = 0; i < points.Length; i++) {
            System.Drawing.PointF point = points[i];
            if (minX > point.X) {
                minX = point.X;
            }

            if (maxX < point.X) {
                maxX = point.X;
            }

            if (minY > point.Y) {
                minY = point.Y;
            }

            if (maxY < point.Y) {
                maxY = point.Y;
            }
        }

        switch (horizontal) {
            case System.Drawing.StringAlignment.Near:
                offsetX = -minX;
                break;
            case System.Drawing.StringAlignment.Center:
                offsetX = (bounds.Width - maxX) / 2f;
                break;
            case System.Drawing.StringAlignment.Far:
                offsetX = bounds.Width - maxX;
                break;
        }

        switch (vertical) {
            case System.Drawing.StringAlignment.Near:
                offsetY = -minY;
                break;
            case System.Drawing.StringAlignment.Center:
                offsetY = (bounds.Height - maxY) / 2f;
                break;
            case System.Drawing.StringAlignment.Far:
                offsetY = bounds.Height - maxY;
                break;
        }

        return new System.Drawing.PointF(offsetX, offsetY);
    }


    /// <summary>
    /// Values above 90 become rotation - 90, and 0 through 90 are negated. For example, 45 gives
    /// -45, which turns counterclockwise on screen, and 135 gives 45, which turns clockwise.
    /// </summary>
    private int ToDrawingAngle(int rotation) {
        if (rotation > 90) {
            rotation -= 90;
        }
        else {
            rotation = -rotation;
        }

        return rotation;
    }


    /// <summary>
    /// For rotation 255 only, puts a newline after every character so GDI+ draws the characters one
    /// per line. For example, "abc" becomes "a\nb\nc\n"; the last insert falls exactly at the end
    /// of the builder and adds a trailing newline. Empty text skips the loop and is returned as an
    /// empty string.
    /// </summary>
    private string StackVertically(string text, int rotation) {
        if (rotation != 255) {
            return text;
        }

        System.Text.StringBuilder builder = new System.Text.StringBuilder(text);
        int insertAt = 1;
        int length = text.Length;
        for (int i = 0; i < length; i++) {
            // Each insert adds one character, so the next insert position moves forward by 2: past
            // the character just split off and past its newline.
            builder.Insert(insertAt, '\n');
            insertAt += 2;
        }

        text = builder.ToString();
        return text;
    }


    /// <summary>
    /// Paints the fill for one cell. It expects cell.Style to be a CellStyle whose Wrapped value is
    /// a StyleWrapper, and it unwraps that to reach the ExtendedFormat. The format then goes
    /// through the same styleResolver.ylt call as the text path, so fill and text are styled from
    /// the same resolved format.
    /// </summary>
    private void PaintCellFill(MellaRio.Core.IXLSRange cell, System.Drawing.Rectangle bounds, System.Drawing.Graphics graphics) {
        ExtendedFormat format = ((StyleWrapper)(object)(cell.Style as MellaRio.CellStyle).Wrapped).Wrapped;
        format = styleResolver.ylt(cell, format);
        FillCell((MellaRio.Core.Interfaces.IInternalAddtionalFormat)format, bounds, graphics);
    }


    /// <summary>
    /// A patterned fill covers the whole cell, gridlines included. With no pattern, the cell is
    /// painted white inside its top and left gridlines, then ExpandForBorders grows the area back
    /// over each edge that has a border, so the border drawn later is not mixed with a gridline.
    /// For example, bounds (64,20,64,20) shrink to (65,21,63,19), and a left border makes them
    /// (64,21,64,19).
    /// </summary>
    private void FillCell(MellaRio.Core.Interfaces.IInternalAddtionalFormat format, System.Drawing.Rectangle bounds, System.Drawing.Graphics graphics) {
        // An empty rectangle (a hidden row or a zero-width column) paints nothing.
        if (bounds.Height <= 0) {
            return;
        }

        if (bounds.Width <= 0) {
            return;
        }

        if (format.FillPattern != MellaRio.ExcelPatternType.None) {
            System.Drawing.Brush brush = CreateFillBrush(format);
            graphics.FillRectangle(brush, bounds);
            brush.Dispose();
            return;
        }

        bounds.Offset(1, 1);
        bounds.Width -= 1;
        bounds.Height -= 1;
        MellaRio.Core.IBorders borders = format.Borders;
        bounds = ExpandForBorders(bounds, borders);
        graphics.FillRectangle(System.Drawing.Brushes.White, bounds);
    }


    /// <summary>
    /// Grows bounds by one pixel toward each edge whose LineStyle is not None. Left and top need an
    /// offset plus growth so the far side stays in place, while right and bottom only need growth
    /// to reach the next cell's boundary line.
    /// </summary>
    private System.Drawing.Rectangle ExpandForBorders(System.Drawing.Rectangle bounds, MellaRio.Core.IBorders borders) {
        if (borders[MellaRio.BordersLineType.EdgeLeft].LineStyle != MellaRio.LineStyleType.None) {
            bounds.Offset(-1, 0);
            bounds.Width++;
        }

        if (borders[MellaRio.BordersLineType.EdgeTop].LineStyle != MellaRio.LineStyleType.None) {
            bounds.Offset(0, -1);
            bounds.Height++;
        }

        if (borders[MellaRio.BordersLineType.EdgeBottom].LineStyle != MellaRio.LineStyleType.None) {
            bounds.Height++;
        }

        if (borders[MellaRio.BordersLineType.EdgeRight].LineStyle != MellaRio.LineStyleType.None) {
            bounds.Width++;
        }

        return bounds;
    }


    /// <summary>
    /// Solid fills use an opaque SolidBrush in the format's Color. Any other pattern becomes a
    /// HatchBrush with PatternColor in front and Color behind, and these two colors are used as
    /// they are, without ToOpaque. Patterns not listed in the switch fall back to Percent05, and
    /// Angle maps to SmallGrid.
    /// </summary>
    private System.Drawing.Brush CreateFillBrush(MellaRio.Core.Interfaces.IInternalAddtionalFormat format) {
        System.Drawing.Brush brush = null;
        if (format.FillPattern == MellaRio.ExcelPatternType.Solid) {
            System.Drawing.Color color = ToOpaque(format.Color);
            brush = new System.Drawing.SolidBrush(color);
            return brush;
        }

        System.Drawing.Drawing2D.HatchStyle hatchStyle = System.Drawing.Drawing2D.HatchStyle.Percent05;
        switch (format.FillPattern) {
            case MellaRio.ExcelPatternType.Percent50:
                hatchStyle = System.Drawing.Drawing2D.HatchStyle.Percent50;
                break;
            case MellaRio.ExcelPatternType.Percent70:
                hatchStyle = System.Drawing.Drawing2D.HatchStyle.Percent70;
                break;
            case MellaRio.ExcelPatternType.Percent25:
                hatchStyle = System.Drawing.Drawing2D.HatchStyle.Percent25;
                break;
            case MellaRio.ExcelPatternType.DarkHorizontal:
                hatchStyle = System.Drawing.Drawing2D.HatchStyle.DarkHorizontal;
                break;
            case MellaRio.ExcelPatternType.DarkVertical:
                hatchStyle = System.Drawing.Drawing2D.HatchStyle.DarkVertical;
                break;
            case MellaRio.ExcelPatternType.DarkDownwardDiagonal:
                hatchStyle = System.Drawing.Drawing2D.HatchStyle.DarkDownwardDiagonal;
                break;
            case MellaRio.ExcelPatternType.DarkUpwardDiagonal:
                hatchStyle = System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal;
                break;
            case MellaRio.ExcelPatternType.ForwardDiagonal:
                hatchStyle = System.Drawing.Drawing2D.HatchStyle.ForwardDiagonal;
                break;
            case MellaRio.ExcelPatternType.Percent75:
                hatchStyle = System.Drawing.Drawing2D.HatchStyle.Percent75;
                break;
            case MellaRio.ExcelPatternType.Horizontal:
                hatchStyle = System.Drawing.Drawing2D.HatchStyle.Horizontal;
                break;
            case MellaRio.ExcelPatternType.Vertical:
                hatchStyle = System.Drawing.Drawing2D.HatchStyle.Vertical;
                break;
            case MellaRio.ExcelPatternType.LightDownwardDiagonal:
                hatchStyle = System.Drawing.Drawing2D.HatchStyle.LightDownwardDiagonal;
                break;
            case MellaRio.ExcelPatternType.LightUpwardDiagonal:
                hatchStyle = System.Drawing.Drawing2D.HatchStyle.LightUpwardDiagonal;
                break;
            case MellaRio.ExcelPatternType.Angle:
                hatchStyle = System.Drawing.Drawing2D.HatchStyle.SmallGrid;
                break;
            case MellaRio.ExcelPatternType.Percent60:
                hatchStyle = System.Drawing.Drawing2D.HatchStyle.Percent60;
                break;
            case MellaRio.ExcelPatternType.Percent10:
                hatchStyle = System.Drawing.Drawing2D.HatchStyle.Percent10;
                break;
            case MellaRio.ExcelPatternType.Percent05:
                hatchStyle = System.Drawing.Drawing2D.HatchStyle.Percent05;
                break;
        }

        brush = new System.Drawing.Drawing2D.HatchBrush(hatchStyle, format.PatternColor, format.Color);
        return brush;
    }


    /// <summary>
    /// Keeps the red, green and blue values and sets alpha to 255, so a color with zero or partial
    /// alpha still paints fully.
    /// </summary>
    private System.Drawing.Color ToOpaque(System.Drawing.Color color) {
        return System.Drawing.Color.FromArgb(255, (int)color.R, (int)color.G, (int)color.B);
    }


    /// <summary>
    /// Top maps to Near and Center maps to Center; Bottom and any other vertical alignment map to
    /// Far, which puts the text at the bottom of the cell.
    /// </summary>
    private System.Drawing.StringAlignment GetVerticalAlignment(MellaRio.Core.IExtendedFormat format) {
        System.Drawing.StringAlignment alignment;
        switch (format.VerticalAlignment) {
            case MellaRio.VerticalAlignType.Top:
                alignment = System.Drawing.StringAlignment.Near;
                break;
            case MellaRio.VerticalAlignType.Center:
                alignment = System.Drawing.StringAlignment.Center;
                break;
            case MellaRio.VerticalAlignType.Bottom:
            default:
                alignment = System.Drawing.StringAlignment.Far;
                break;
        }

        return alignment;
    }


    /// <summary>
    /// Center and CenterAcrossSelection center the text and Right puts it at the far edge; any
    /// other alignment except General starts it at the near edge. For General, stacked text
    /// (rotation 255) is centered; text, error and boolean values and formulas with such results go
    /// to the near edge; numbers and formulas with numeric results go to the far edge, unless the
    /// number format classifies the value as Text.
    /// </summary>
    private System.Drawing.StringAlignment GetHorizontalAlignment(MellaRio.Core.IExtendedFormat format, MellaRio.Core.IXLSRange cell) {
        switch (format.HorizontalAlignment) {
            case MellaRio.HorizontalAlignType.General:
                if (format.Rotation == 255) {
                    return System.Drawing.StringAlignment.Center;
                }

                // A cell without a number goes on to the number-format check only when it is a
                // formula with no string, error or boolean result.
                if (!cell.HasNumber) {
                    if (!cell.HasFormula || cell.FormulaStringValue != null || cell.HasFormulaErrorValue || cell.HasFormulaBoolValue) {
                        return System.Drawing.StringAlignment.Near;
                    }
                }

                MellaRio.Core.Spreadsheet.XlsWorkbook workbook = cell.Worksheet.Workbook as MellaRio.Core.Spreadsheet.XlsWorkbook;
                NumberFormatHelper numberFormat = workbook.InnerFormats.aulx(format.NumberFormatIndex);
                // The number format is looked up by the format's NumberFormatIndex, and its euu
                // result for the cell's NumberValue decides between Near and Far.
                MellaRio.CellFormatType formatType = numberFormat.euu(cell.NumberValue);
                if (formatType == MellaRio.CellFormatType.Text) {
                    return System.Drawing.StringAlignment.Near;
                }

                return System.Drawing.StringAlignment.Far;
            case MellaRio.HorizontalAlignType.Center:
            case MellaRio.HorizontalAlignType.CenterAcrossSelection:
                return System.Drawing.StringAlignment.Center;
            case MellaRio.HorizontalAlignType.Right:
                return System.Drawing.StringAlignment.Far;
            default:
                return System.Drawing.StringAlignment.Near;
        }
    }


    /// <summary>
    /// Draws the four edges on cellBounds, so the right and bottom lines lie on the next cell's
    /// left and top boundary. Edges are passed on even when their style is None, because
    /// DrawSingleBorder returns for None. The two diagonals are drawn only when ShowDiagonalLine is
    /// set, from top-left to bottom-right and from bottom-left to top-right.
    /// </summary>
    private void DrawBorders(MellaRio.Core.IBorders borders, System.Drawing.Rectangle bounds, System.Drawing.Graphics graphics, MellaRio.Core.IXLSRange cell) {
        MellaRio.Core.IBorder border = borders[MellaRio.BordersLineType.EdgeLeft];
        DrawBorderLine(borders, border, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom, graphics, cell);
        border = borders[MellaRio.BordersLineType.EdgeRight];
        DrawBorderLine(borders, border, bounds.Right, bounds.Top, bounds.Right, bounds.Bottom, graphics, cell);
        border = borders[MellaRio.BordersLineType.EdgeTop];
        DrawBorderLine(borders, border, bounds.Left, bounds.Top, bounds.Right, bounds.Top, graphics, cell);
        border = borders[MellaRio.BordersLineType.EdgeBottom];
        DrawBorderLine(borders, border, bounds.Left, bounds.Bottom, bounds.Right, bounds.Bottom, graphics, cell);
        border = borders[MellaRio.BordersLineType.DiagonalDown];
        if (border.ShowDiagonalLine) {
            DrawBorderLine(borders, border, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, graphics, cell);
        }

        border = borders[MellaRio.BordersLineType.DiagonalUp];
        if (border.ShowDiagonalLine) {
            DrawBorderLine(borders, border, bounds.Left, bounds.Bottom, bounds.Right, bounds.Top, graphics, cell);
        }
    }


    /// <summary>
    /// Double lines take the two-stroke path, and every other style, None included, takes the
    /// single-stroke path.
    /// </summary>
    private void DrawBorderLine(MellaRio.Core.IBorders borders, MellaRio.Core.IBorder border, int x1, int y1, int x2, int y2, System.Drawing.Graphics graphics, MellaRio.Core.IXLSRange cell) {
        if (border.LineStyle == MellaRio.LineStyleType.Double) {
            DrawDoubleBorder(borders, border, x1, y1, x2, y2, graphics, cell);
        }
        else {
            DrawSingleBorder(border, x1, y1, x2, y2, graphics);
        }
    }


    /// <summary>
    /// Draws a double border as two strokes, one pixel inside and one pixel outside the boundary
    /// line. The offset is a unit step away from the cell for the side being drawn: left (-1, 0),
    /// top (0, -1), bottom (0, 1), right (1, 0), and (1, 1) for any other side, such as a diagonal.
    /// </summary>
    private void DrawDoubleBorder(MellaRio.Core.IBorders borders, MellaRio.Core.IBorder border, int x1, int y1, int x2, int y2, System.Drawing.Graphics graphics, MellaRio.Core.IXLSRange cell) {
        System.Drawing.Pen pen = CreatePen(border);
        MellaRio.Core.Spreadsheet.XlsBorder xlsBorder = border as MellaRio.Core.Spreadsheet.XlsBorder;
        MellaRio.BordersLineType side = xlsBorder.BorderIndex;
        int offsetX;
        int offsetY;
        switch (side) {
            case MellaRio.BordersLineType.EdgeLeft:
                offsetX = -1;
                offsetY = 0;
                break;
            case MellaRio.BordersLineType.EdgeTop:
                offsetX = 0;
                offsetY = -1;
                break;
            case MellaRio.BordersLineType.EdgeBottom:
                offsetX = 0;
                offsetY = 1;
                break;
            case MellaRio.BordersLineType.EdgeRight:
                offsetX = 1;
                offsetY = 0;
                break;
            default:
                offsetX = 1;
                offsetY = 1;
                break;
        }

        DrawInnerLine(graphics, pen, borders, side, x1, y1, x2, y2, offsetX, offsetY, cell);
        DrawOuterLine(graphics, pen, borders, side, x1, y1, x2, y2, offsetX, offsetY, cell);
    }


    /// <summary>
    /// Draws the outer stroke of a double border, moved away from the cell by offsetX and offsetY.
    /// Each end starts at that same offset, and then AdjustLineEnd may replace one component with
    /// +1 or -1. The start is moved by startX and startY and the end by endX and endY, so a
    /// negative start or positive end lengthens the stroke, while the opposite signs shorten it.
    /// </summary>
    private void DrawOuterLine(System.Drawing.Graphics graphics, System.Drawing.Pen pen, MellaRio.Core.IBorders borders, MellaRio.BordersLineType side, int x1, int y1, int x2, int y2, int offsetX, int offsetY, MellaRio.Core.IXLSRange cell) {
        MellaRio.BordersLineType firstEdge;
        MellaRio.BordersLineType secondEdge;
        GetAdjacentEdges(side, out firstEdge, out secondEdge);
        int startX = offsetX;
        int endX = offsetX;
        int startY = offsetY;
        int endY = offsetY;
        int row = cell.Row + offsetY;
        int column = cell.Column + offsetX;
        MellaRio.Core.IBorders neighborBorders = cell.Worksheet[row, column].Borders;
        AdjustLineEnd(cell.Worksheet, row, column, offsetX, offsetY, ref startX, ref startY, true, neighborBorders, secondEdge, firstEdge, true);
        AdjustLineEnd(cell.Worksheet, row, column, offsetX, offsetY, ref endX, ref endY, true, neighborBorders, firstEdge, secondEdge, false);
        graphics.DrawLine(pen, x1 + startX, y1 + startY, x2 + endX, y2 + endY);
    }


    /// <summary>
    /// Draws the inner stroke, moved toward the cell by subtracting the offsets, with the shifts
    /// negated and the outer flag false. Because the offsets are subtracted here, the same
    /// AdjustLineEnd result moves the ends the opposite way from DrawOuterLine, so the two strokes
    /// can meet cleanly at corners.
    /// </summary>
    private void DrawInnerLine(System.Drawing.Graphics graphics, System.Drawing.Pen pen, MellaRio.Core.IBorders borders, MellaRio.BordersLineType side, int x1, int y1, int x2, int y2, int offsetX, int offsetY, MellaRio.Core.IXLSRange cell) {
        MellaRio.BordersLineType firstEdge;
        MellaRio.BordersLineType secondEdge;
        GetAdjacentEdges(side, out firstEdge, out secondEdge);
        int startX = offsetX;
        int endX = offsetX;
        int startY = offsetY;
        int endY = offsetY;
        int row = cell.Row;
        int column = cell.Column;
        MellaRio.Core.IWorksheet worksheet = cell.Worksheet;
        AdjustLineEnd(worksheet, row, column, -offsetX, -offsetY, ref startX, ref startY, false, borders, secondEdge, firstEdge, true);
        AdjustLineEnd(worksheet, row, column, -offsetX, -offsetY, ref endX, ref endY, false, borders, firstEdge, secondEdge, false);
        graphics.DrawLine(pen, x1 - startX, y1 - startY, x2 - endX, y2 - endY);
    }


    /// <summary>
    /// Sets one end adjustment of a double stroke to +1 or -1, based on whether the cell at row +
    /// rowShift, column + columnShift has a double line on ownEdge or otherEdge. If that cell falls
    /// outside 1 through MaxRowCount or MaxColumnCount, the refs keep their values. The outer flag
    /// inverts the double test. A double result with a real ownEdge gives -1 at the start and +1 at
    /// the end, and any other case gives the reverse.
    /// </summary>
    private void AdjustLineEnd(MellaRio.Core.IWorksheet worksheet, int row, int column, int rowShift, int columnShift, ref int offsetX, ref int offsetY, bool outer, MellaRio.Core.IBorders borders, MellaRio.BordersLineType otherEdge, MellaRio.BordersLineType ownEdge, bool atStart) {
        int neighborRow = row + rowShift;
        int neighborColumn = column + columnShift;
        MellaRio.Core.IWorkbook workbook = worksheet.Workbook;
        int maxRow = workbook.MaxRowCount;
        int maxColumn = workbook.MaxColumnCount;
        if (neighborRow <= 0 || neighborRow > maxRow) {
            return;
        }

        if (neighborColumn <= 0 || neighborColumn > maxColumn) {
            return;
        }

        MellaRio.Core.IBorders neighborBorders = worksheet[row + rowShift, column + columnShift].Borders;
        bool isDouble = neighborBorders[ownEdge].LineStyle == MellaRio.LineStyleType.Double
            || neighborBorders[otherEdge].LineStyle == MellaRio.LineStyleType.Double;
        if (outer) {
            isDouble = !isDouble;
        }

        int offset;
        if (ownEdge != (MellaRio.BordersLineType)(-1) && isDouble) {
            offset = atStart ? -1 : 1;
        }
        else {
            offset = atStart ? 1 : -1;
        }

        // A nonzero columnShift replaces offsetX, otherwise a nonzero rowShift replaces offsetY,
        // and when both are zero neither is changed.
        if (columnShift != 0) {
            offsetX = offset;
            return;
        }

        if (rowShift != 0) {
            offsetY = offset;
        }
    }


    /// <summary>
    /// A horizontal edge reports the left and right edges as its neighbors, and a vertical edge
    /// reports top and bottom. Any other side, such as a diagonal, leaves both outputs at the -1
    /// value, which AdjustLineEnd checks for.
    /// </summary>
    private void GetAdjacentEdges(MellaRio.BordersLineType side, out MellaRio.BordersLineType firstEdge, out MellaRio.BordersLineType secondEdge) {
        firstEdge = (MellaRio.BordersLineType)(-1);
        secondEdge = (MellaRio.BordersLineType)(-1);
        switch (side) {
            case MellaRio.BordersLineType.EdgeTop:
            case MellaRio.BordersLineType.EdgeBottom:
                firstEdge = MellaRio.BordersLineType.EdgeLeft;
                secondEdge = MellaRio.BordersLineType.EdgeRight;
                break;
            case MellaRio.BordersLineType.EdgeLeft:
            case MellaRio.BordersLineType.EdgeRight:
                firstEdge = MellaRio.BordersLineType.EdgeTop;
                secondEdge = MellaRio.BordersLineType.EdgeBottom;
                break;
        }
    }


    /// <summary>
    /// A None style draws nothing; otherwise the pen is created for this single line and disposed
    /// in the finally block, even if drawing throws.
    /// </summary>
    private void DrawSingleBorder(MellaRio.Core.IBorder border, int x1, int y1, int x2, int y2, System.Drawing.Graphics graphics) {
        if (border.LineStyle == MellaRio.LineStyleType.None) {
            return;
        }

        System.Drawing.Pen pen = CreatePen(border);
        try {
            graphics.DrawLine(pen, x1, y1, x2, y2);
        }
        finally {
            if (pen != null) {
                pen.Dispose();
            }
        }
    }


    /// <summary>
    /// The pen color is made opaque, the width comes from GetLineWidth and the dash pattern from
    /// GetDashStyle, and the caller owns the returned pen.
    /// </summary>
    private System.Drawing.Pen CreatePen(MellaRio.Core.IBorder border) {
        System.Drawing.Color lineColor = ToOpaque(border.Color);
        System.Drawing.Pen pen = new System.Drawing.Pen(lineColor, GetLineWidth(border));
        pen.DashStyle = GetDashStyle(border);
        return pen;
    }


    /// <summary>
    /// Medium styles share the dash pattern of their thin versions, and only GetLineWidth makes
    /// them wider; SlantedDashDot is drawn as plain DashDot. Any style not listed, None included,
    /// stays Solid.
    /// </summary>
    private System.Drawing.Drawing2D.DashStyle GetDashStyle(MellaRio.Core.IBorder border) {
        System.Drawing.Drawing2D.DashStyle dashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
        switch (border.LineStyle) {
            case MellaRio.LineStyleType.Thin:
            case MellaRio.LineStyleType.Medium:
            case MellaRio.LineStyleType.Thick:
            case MellaRio.LineStyleType.Double:
            case MellaRio.LineStyleType.Hair:
                dashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                break;
            case MellaRio.LineStyleType.Dashed:
            case MellaRio.LineStyleType.MediumDashed:
                dashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                break;
            case MellaRio.LineStyleType.DashDot:
            case MellaRio.LineStyleType.MediumDashDot:
            case MellaRio.LineStyleType.SlantedDashDot:
                dashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                break;
            case MellaRio.LineStyleType.DashDotDot:
            case MellaRio.LineStyleType.MediumDashDotDot:
                dashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                break;
            case MellaRio.LineStyleType.Dotted:
                dashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                break;
        }

        return dashStyle;
    }


    /// <summary>
    /// Thin-type styles are 1 pixel wide, medium styles 2, Thick 3 and Hair 0.5. Any style not
    /// listed, None included, gets width 0.
    /// </summary>
    private float GetLineWidth(MellaRio.Core.IBorder border) {
        float width = 0f;
        switch (border.LineStyle) {
            case MellaRio.LineStyleType.Thin:
            case MellaRio.LineStyleType.Dashed:
            case MellaRio.LineStyleType.Dotted:
            case MellaRio.LineStyleType.Double:
            case MellaRio.LineStyleType.DashDot:
            case MellaRio.LineStyleType.DashDotDot:
            case MellaRio.LineStyleType.SlantedDashDot:
                width = 1f;
                break;
            case MellaRio.LineStyleType.Medium:
            case MellaRio.LineStyleType.MediumDashed:
            case MellaRio.LineStyleType.MediumDashDot:
            case MellaRio.LineStyleType.MediumDashDotDot:
                width = 2f;
                break;
            case MellaRio.LineStyleType.Thick:
                width = 3f;
                break;
            case MellaRio.LineStyleType.Hair:
                width = 0.5f;
                break;
        }

        return width;
    }


    /// <summary>
    /// A Bitmap request returns a new bitmap, and new Bitmap throws ArgumentException when width or
    /// height is 0, as happens when every row or column in the range is hidden. A Metafile request
    /// builds the metafile against the device context of a temporary bitmap of the same size; once
    /// created, the metafile keeps its own frame, so the temporary Graphics and bitmap are disposed
    /// straight away. Any other ImageType throws ArgumentOutOfRangeException.
    /// </summary>
    private System.Drawing.Image CreateImage(int width, int height, MellaRio.ImageType imageType, System.IO.Stream stream, System.Drawing.Imaging.EmfType emfType) {
        switch (imageType) {
            case MellaRio.ImageType.Bitmap:
                return new System.Drawing.Bitmap(width, height);
            case MellaRio.ImageType.Metafile: {
                if (stream == null) {
                    stream = new System.IO.MemoryStream();
                }

                System.Drawing.Image metafile;
                System.Drawing.Image reference = new System.Drawing.Bitmap(width, height);
                try {
                    System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(reference);
                    try {
                        // The Metafile constructor needs a reference device context; GetHdc must
                        // be matched by ReleaseHdc before the Graphics is disposed.
                        System.IntPtr hdc = graphics.GetHdc();
                        System.Drawing.Rectangle frame = new System.Drawing.Rectangle(0, 0, width, height);
                        // The frame is given in pixels and matches the bitmap size, so the
                        // metafile's units line up with the pixel coordinates used by every
                        // drawing step.
                        metafile = new System.Drawing.Imaging.Metafile(stream, hdc, frame, System.Drawing.Imaging.MetafileFrameUnit.Pixel, emfType);
                        graphics.ReleaseHdc();
                    }
                    finally {
                        if (graphics != null) {
                            graphics.Dispose();
                        }
                    }
                }
                finally {
                    if (reference != null) {
                        reference.Dispose();
                    }
                }

                return metafile;
            }
            default:
                throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }
    }

    /// <summary>
    /// Measures the range the same way as RenderSheet and returns a bitmap of that size filled
    /// white with nothing else drawn; the caller owns and disposes it.
    /// </summary>
    private System.Drawing.Image CreateBlankImage(int firstRow, int firstColumn, int lastRow, int lastColumn, SheetSizeMap rowHeights, SheetSizeMap columnWidths) {
        int height = rowHeights.pma(firstRow, lastRow);
        int width = columnWidths.pma(firstColumn, lastColumn);
        System.Drawing.Image image = new System.Drawing.Bitmap(width, height);
        System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image);
        try {
            graphics.FillRectangle(System.Drawing.Brushes.White, new System.Drawing.Rectangle(0, 0, width, height));
        }
        finally {
            if (graphics != null) {
                graphics.Dispose();
            }
        }

        return image;
    }


    /// <summary>
    /// One resolver per renderer, shared by PaintCellFill and DrawFormattedText, so fills and text
    /// resolve each cell's format through the same instance.
    /// </summary>
    private StyleResolver styleResolver = new StyleResolver();

    /// <summary>
    /// Matches the callbacks handed to amqd in DrawSheet, the amqd and amqe methods, which receive
    /// the sheet, a range, a row and column, the graphics and both size maps.
    /// </summary>
    private delegate void CellDrawCallback(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, RangeHelper2.CellRange2 range, int row, int column, System.Drawing.Graphics graphics, SheetSizeMap rowHeights, SheetSizeMap columnWidths);
    /// <summary>
    /// Matches PaintCellFill and the callback ForEachCell invokes, which receives the cell cursor
    /// as an IXLSRange together with the cell's bounds in image pixels.
    /// </summary>
    private delegate void CellPaintCallback(MellaRio.Core.IXLSRange cell, System.Drawing.Rectangle bounds, System.Drawing.Graphics graphics);
}
