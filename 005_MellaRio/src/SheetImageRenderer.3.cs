/*
 * Renders a rectangular block of an XLS worksheet, given by first and last row and column, into a
 * GDI+ bitmap or an enhanced metafile, optionally writing it to a stream. The public entry points
 * all lead into RenderSheetAsImageWithEmf. That method sizes the image from per-row and per-column
 * pixel metrics, creates the image and hands it to DrawSheet. DrawSheet paints back to front in a
 * fixed order: white fill, grid lines, cell backgrounds, merged-region fills, texts and borders of
 * unmerged cells, merged-region contents, then pictures. Cell text may spill into blank neighbours
 * or be rotated or stacked, and double borders become two offset lines whose ends depend on
 * adjacent borders.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;

internal partial class SheetImageRenderer
{
    /// <summary>
    /// Sentinel outside the real border indices: GetAdjacentBorders returns it for edges with no
    /// perpendicular neighbours, and AdjustDoubleOffset treats it like a side that is not double.
    /// </summary>
    private const MellaRio.BordersLineType NoBorder = (MellaRio.BordersLineType)(-1);

    /// <summary>
    /// Shared by DrawBackground and DrawCellContent. Both pass a cell's format through it before
    /// reading fill, font, alignment or borders, so background and text see the same resolved
    /// format.
    /// </summary>
    private StyleResolver styleResolver = new StyleResolver();

    /// <summary>
    /// Callback for one merged region. It receives the merge range, the block's first row and
    /// column as the pixel origin, and the row and column metrics that turn the range into a
    /// rectangle.
    /// </summary>
    private delegate void RowColumnPainter(
        MellaRio.Core.Spreadsheet.XlsWorksheet sheet,
        MergeCellsRecord.CellRange range,
        int firstRow,
        int firstColumn,
        Graphics graphics,
        AxisMetrics rows,
        AxisMetrics columns);

    /// <summary>
    /// Callback for one cell. It receives the shared cursor positioned on that cell, the cell's
    /// pixel rectangle relative to the block's top-left corner, and the target surface.
    /// </summary>
    private delegate void CellPainter(MellaRio.Core.IXLSRange range, Rectangle bounds, Graphics graphics);

    /// <summary>
    /// Renders a block of the worksheet as bitmap.
    /// </summary>
    public Image RenderSheet(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        // Bitmap with no stream: the image is only returned, and nothing is saved.
        return RenderSheetAsImage(sheet, firstRow, firstColumn, lastRow, lastColumn, MellaRio.ImageType.Bitmap, (Stream)null);
    }

    /// <summary>
    /// Renders a block of the worksheet as metafile.
    /// </summary>
    /// <param name="sheet">Worksheet to render.</param>
    /// <param name="firstRow">First row to render.</param>
    /// <param name="firstColumn">First column to render.</param>
    /// <param name="lastRow">Last row to render.</param>
    /// <param name="lastColumn">Last column to render.</param>
    /// <param name="emfType"><see cref="EmfType"/> to render with.</param>
    /// <param name="stream">Stream that receives the metafile.</param>
    public Image RenderSheetAsMetafile(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, EmfType emfType, Stream stream)
    {
        // Forces the metafile image type; with a null stream, CreateImage records into a memory
        // stream of its own.
        return RenderSheetAsImageWithEmf(sheet, firstRow, firstColumn, lastRow, lastColumn, MellaRio.ImageType.Metafile, stream, emfType);
    }

    /// <summary>
    /// Renders a block of the worksheet as image.
    /// </summary>
    /// <param name="sheet">Worksheet to render.</param>
    /// <param name="firstRow">First row to render.</param>
    /// <param name="firstColumn">First column to render.</param>
    /// <param name="lastRow">Last row to render.</param>
    /// <param name="lastColumn">Last column to render.</param>
    /// <param name="imageType">Kind of image to create.</param>
    /// <param name="stream">Stream that receives the image.</param>
    public Image RenderSheetAsImage(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, MellaRio.ImageType imageType, Stream stream)
    {
        // EmfOnly matters only when a metafile is created; for bitmaps the EMF type is ignored.
        return RenderSheetAsImageWithEmf(sheet, firstRow, firstColumn, lastRow, lastColumn, imageType, stream, EmfType.EmfOnly);
    }

    /// <summary>
    /// Renders a block of the worksheet as image.
    /// </summary>
    public Image RenderSheetAsImageWithEmf(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, MellaRio.ImageType imageType, Stream stream, EmfType emfType)
    {
        // Row heights and column widths in pixels are looked up from the sheet. The same two
        // objects go to every drawing step, so all positions agree with the image size.
        AxisMetrics rows
            = new AxisMetrics(sheet.GetRowHeightPixels);

        AxisMetrics columns
            = new AxisMetrics(sheet.GetColumnWidthPixels);

        // Pixel extent of the block in both directions; these values become the image size and the
        // area filled white.
        int height
            = rows.GetSize(firstRow, lastRow);

        int width
            = columns.GetSize(firstColumn, lastColumn);

        // For a metafile, the stream is bound here at creation; for a bitmap, it is used only
        // after drawing.
        Image image = CreateImage(width, height, imageType, stream, emfType);

        DrawSheet(image, sheet, firstRow, firstColumn, lastRow, lastColumn, rows, columns, width, height);

        // Only bitmaps are saved here; a metafile was bound to its stream when CreateImage built
        // it.
        if (imageType == MellaRio.ImageType.Bitmap && stream != null)
        {
            // A bitmap created in memory reports MemoryBmp as its raw format, which has no
            // encoder, so it is written out as BMP instead.
            if (image.RawFormat.Equals(ImageFormat.MemoryBmp))
            {
                image.Save(stream, ImageFormat.Bmp);
            }
            else
            {
                image.Save(stream, image.RawFormat);
            }
        }

        return image;
    }

    /// <summary>
    /// Draws the content of the worksheet block into an image.
    /// </summary>
    private void DrawSheet(Image image, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, AxisMetrics rows, AxisMetrics columns, int width, int height)
    {
        // The Graphics is disposed before the image is returned; for a metafile, this ends the
        // recording.
        using (Graphics graphics
            = Graphics.FromImage(image))
        {
            // White base, so areas with no fill, grid line or picture come out opaque white rather
            // than transparent.
            graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, width, height));
            // Grid lines go first, so cell fills painted next can cover them.
            DrawGridLines(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rows, columns, width, height);
            // Backgrounds for every cell in a visible row, merged or not.
            DrawCells(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rows, columns, new CellPainter(DrawBackground));
            // Merged-region pass with FillMergedRegion runs after the per-cell backgrounds and
            // before any text, so text lands on top of it.
            DrawMergedRegions(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rows, columns, new RowColumnPainter(FillMergedRegion));
            // Texts and borders of unmerged cells only; merged cells are skipped inside and left
            // to the following pass.
            DrawCellTexts(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rows, columns);
            // Second merged-region pass, run after the unmerged cells' text and borders are on the
            // surface.
            DrawMergedRegions(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rows, columns, new RowColumnPainter(DrawMergedRegion));
            // Pictures come last, so they sit on top of everything else.
            DrawPictures(sheet, graphics, firstRow, firstColumn, lastRow, lastColumn, rows, columns);
        }
    }

    /// <summary>
    /// Calls the painter for every visible cell of the block.
    /// </summary>
    private void DrawCells(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, Graphics graphics, AxisMetrics rows, AxisMetrics columns, CellPainter painter)
    {
        // One cursor serves the whole block by being repositioned, so a painter must not keep a
        // reference to it beyond the call.
        CellCursor cell = new CellCursor(sheet.AppImplementation, sheet);

        for (int row = firstRow; row <= lastRow; row++)
        {
            // Top offset is the size of the block's rows that come before this one, from firstRow
            // up to row - 1.
            int top = rows.GetSize(firstRow, row - 1);
            int height = rows.GetSize(row);

            // Rows of zero or negative height are skipped. Columns are not filtered here;
            // FillBackground ignores zero-width rectangles instead.
            if (height <= 0)
                continue;

            for (int column = firstColumn; column <= lastColumn; column++)
            {
                int left = columns.GetSize(firstColumn, column - 1);

                cell.ResetRowColumn(row, column);
                int width = columns.GetSize(column);
                Rectangle bounds = new Rectangle(left, top, width, height);

                painter(cell, bounds, graphics);
            }
        }
    }

    /// <summary>
    /// Draws text and borders of every visible, not merged cell of the block.
    /// </summary>
    private void DrawCellTexts(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, Graphics graphics, AxisMetrics rows, AxisMetrics columns)
    {
        // Two cursors: cell walks the block, while neighbour is handed to GetTextBounds to probe
        // adjacent columns without moving cell.
        CellCursor cell = new CellCursor(sheet.AppImplementation, sheet);
        CellCursor neighbour = new CellCursor(sheet.AppImplementation, sheet);

        for (int row = firstRow; row <= lastRow; row++)
        {
            int top = rows.GetSize(firstRow, row - 1);
            int height = rows.GetSize(row);

            if (height <= 0)
                continue;

            for (int column = firstColumn; column <= lastColumn; column++)
            {
                int left = columns.GetSize(firstColumn, column - 1);
                cell.ResetRowColumn(row, column);

                // Merged cells are drawn by the merged-region passes, not here.
                if (cell.HasMerged)
                    continue;

                int width = columns.GetSize(column);

                // Zero-width columns get no text and no borders.
                if (width <= 0)
                    continue;

                Rectangle bounds = new Rectangle(left, top, width, height);
                // Borders use the cell's own bounds, while text uses the possibly widened
                // textBounds.
                Rectangle textBounds = GetTextBounds(cell, bounds, columns, firstColumn, neighbour);

                DrawCell(cell, bounds, textBounds, graphics);
            }
        }
    }

    /// <summary>
    /// Extends the text rectangle over empty neighbour cells when the text does not fit.
    /// </summary>
    private Rectangle GetTextBounds(MellaRio.Core.IXLSRange range, Rectangle bounds, AxisMetrics columns, int firstColumn, CellCursor neighbour)
    {
        Rectangle result = bounds;

        // Blank cells and wrapped text never spill; wrapped text stays inside its own column.
        if (range.IsBlank || range.IsWrapText)
        {
            return result;
        }

        // Only string content may spill, meaning a stored string or a formula with a string
        // result; numbers keep the cell width.
        if (!range.HasString && range.FormulaStringValue == null)
        {
            return result;
        }

        int row = range.Row;
        int column = range.Column;
        int current = column;
        MellaRio.Core.Spreadsheet.XlsWorksheet sheet = (range.Worksheet as MellaRio.Core.Spreadsheet.XlsWorksheet);
        // Upper column limit for the neighbour scan.
        int maxColumn = sheet.ParentWorkbook.MaxColumnCount;

        // Measured size of the cell's text; only its width decides whether the text spills.
        SizeF size = sheet.MeasureCell(range, false, false);

        int available = columns.GetSize(column);
        int required = (int)size.Width;

        // Text that fits keeps the cell rectangle unchanged.
        if (required <= available)
        {
            return result;
        }

        // Right-aligned text spills to the left; every other alignment, center included, spills to
        // the right.
        int step = 1;
        if (range.Style.HorizontalAlignment == MellaRio.HorizontalAlignType.Right)
        {
            step = -1;
        }

        // Probe the first neighbour in the spill direction before entering the loop.
        neighbour.ResetRowColumn(row, current + step);

        // Each blank neighbour adds its width until the text fits, a non-blank cell is met, or the
        // column leaves the 1 to maxColumn range. Example: text 150 wide in a 64-pixel cell with
        // blank 64-pixel neighbours on the right. Available grows from 64 to 128 to 192, current
        // moves two columns, and the loop stops because 150 is no longer above 192.
        while (neighbour.IsBlank && current < maxColumn && current > 0 && required > available)
        {
            available += columns.GetSize(neighbour.Column);
            current += step;

            neighbour.ResetRowColumn(row, current + step);
        }

        // Order the two ends so the rectangle works for spills in either direction; in the example
        // above, first is the cell's column and last is two columns to its right.
        int first = Math.Min(current, range.Column);
        int last = Math.Max(current, range.Column);

        // X is measured from the block's first column, like the cell bounds; the row's Y and
        // height are kept.
        int x = columns.GetSize(firstColumn, first - 1);
        int width = columns.GetSize(first, last);

        result = new Rectangle(x, bounds.Y, width, bounds.Height);

        return result;
    }

    /// <summary>
    /// Draws a line at the top edge and one below each row, then a line at the left edge and one
    /// right of each column. Every line spans the full image.
    /// </summary>
    private void DrawGridLines(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, Graphics graphics, AxisMetrics rows, AxisMetrics columns, int width, int height)
    {
        if (!sheet.GridLinesVisible)
        {
            return;
        }

        Pen pen;

        // The stock LightGray pen is shared and must not be disposed, so only a pen built from the
        // sheet's palette colour is disposed at the end.
        if (sheet.DefaultGridlineColor)
        {
            pen = Pens.LightGray;
        }
        else
        {
            pen = new Pen(sheet.Workbook.GetPaletteColor(sheet.GridLineColor));
        }

        graphics.DrawLine(pen, 0, 0, width, 0);

        int y = 0;

        // Y accumulates row heights, so each line sits at the bottom of its row: rows of 20 pixels
        // put lines at 0, 20, 40 and 60. A zero-height row repeats the previous line.
        for (int row = firstRow; row <= lastRow; row++)
        {
            y += rows.GetSize(row);
            graphics.DrawLine(pen, 0, y, width, y);
        }

        graphics.DrawLine(pen, 0, 0, 0, height);

        int x = 0;

        for (int column = firstColumn; column <= lastColumn; column++)
        {
            x += columns.GetSize(column);
            graphics.DrawLine(pen, x, 0, x, height);
        }

        if (!sheet.DefaultGridlineColor)
        {
            pen.Dispose();
        }
    }

    /// <summary>
    /// Draws each picture that overlaps the block, positioned relative to the block's top-left
    /// corner; the surface clips any part outside the image.
    /// </summary>
    private void DrawPictures(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, Graphics graphics, int firstRow, int firstColumn, int lastRow, int lastColumn, AxisMetrics rows, AxisMetrics columns)
    {
        if (!sheet.HasPictures)
            return;

        MellaRio.Core.IPictures pictures
            = sheet.Pictures;

        // Block edges in the same coordinates as the picture positions. The position reported for
        // the column before the block serves as the left edge, and that of the last column as the
        // right edge; rows work the same way.
        int left
            = columns.GetPosition(firstColumn - 1);

        int top
            = rows.GetPosition(firstRow - 1);

        int right
            = columns.GetPosition(lastColumn);

        int bottom
            = rows.GetPosition(lastRow);

        int count
            = pictures.Count;

        for (int index = 0; index < count; index++)
        {
            MellaRio.Core.IPictureShape picture = pictures[index];

            // Picture starts below or to the right of the block.
            if (picture.Top > bottom || picture.Left > right)
                continue;

            // Picture ends above or to the left of the block; a picture that only touches the
            // block's edge is still drawn.
            if (picture.Left + picture.Width < left || picture.Top + picture.Height < top)
                continue;

            Rectangle bounds = new Rectangle(picture.Left, picture.Top, picture.Width, picture.Height);

            // Shift from sheet coordinates to image coordinates: a picture at left 300, with the
            // block starting at 256, is drawn at x = 44.
            bounds.Offset(-left, -top);
            graphics.DrawImage(picture.Picture, bounds);
        }
    }

    /// <summary>
    /// Looks up the cell's extended format by its index in the workbook's format list and hands it
    /// to DrawCellContent.
    /// </summary>
    private void DrawCell(CellCursor cell, Rectangle bounds, Rectangle textBounds, Graphics graphics)
    {
        if (cell == null)
            throw new ArgumentNullException("range");

        if (graphics == null)
            throw new ArgumentNullException("g");

        int formatIndex = cell.ExtendedFormatIndex;
        CellFormat2 format = cell.Workbook.InnerExtFormats.GetFormat(formatIndex);
        DrawCellContent(format, cell, bounds, textBounds, graphics);
    }

    /// <summary>
    /// Draws the cell's display text into textBounds, using the resolved font, colour, alignment,
    /// wrapping and rotation, then draws its borders around bounds.
    /// </summary>
    private void DrawCellContent(CellFormat2 format, MellaRio.Core.IXLSRange range, Rectangle bounds, Rectangle textBounds, Graphics graphics)
    {
        // Resolution happens before any property is read, so everything below reflects the
        // resolved format, as in the background pass.
        format = styleResolver.Resolve(range, format);

        MellaRio.Core.IFont cellFont = format.GetFont();

        // Font colour alpha is forced to 255, so a colour stored with zero alpha still shows.
        Color color = ToOpaque(cellFont.Color);

        Brush brush = new SolidBrush(color);

        // Without wrap, NoWrap keeps the text on one line, and any room to spill comes from the
        // widened textBounds. With wrap, flags stay 0 and lines break inside the rectangle.
        StringFormatFlags flags = 0;
        if (!format.GetWrapText())
            flags = StringFormatFlags.NoWrap;

        StringFormat stringFormat = new StringFormat(flags);
        stringFormat.Alignment = GetHorizontalAlignment((MellaRio.Core.IExtendedFormat)format, range);
        stringFormat.LineAlignment = GetVerticalAlignment((MellaRio.Core.IExtendedFormat)format);

        // No trimming, so text running past the rectangle is not shortened with ellipses.
        stringFormat.Trimming = StringTrimming.None;

        // NumberText is the text as displayed; rotation 255 then splits it into one character per
        // line.
        string text = range.NumberText;
        text = InsertLineBreaks(text, format.GetRotation());

        Font font = cellFont.GenerateNativeFont();

        // Long numeric strings are shortened only when the number format is empty.
        if (format.GetNumberFormat() == "")
            text = FormatLongNumber(text);

        int rotation = format.GetRotation();

        // Rotation 0 is unrotated, and 255 was already stacked by InsertLineBreaks, so both draw
        // straight; any other value goes through the rotation matrix.
        if (rotation == 255 || rotation == 0)
            graphics.DrawString(text, font, brush, textBounds, stringFormat);
        else
            DrawRotatedText(textBounds, format, range, text, graphics, font, brush, stringFormat);

        brush.Dispose();

        // Borders follow the cell's own bounds even when the text spilled.
        DrawBorders(format.GetBorders(), bounds, graphics, range);
    }

    /// <summary>
    /// Shortens a numeric string longer than 12 characters to a format with ten digit placeholders,
    /// split around the decimal point found in its first 12 characters. Example: 3.14159265358979
    /// has its point at index 1, giving the format #.000000000 and the result 3.141592654.
    /// </summary>
    private string FormatLongNumber(string text)
    {
        double value;

        // Text that does not parse as a number, or is 12 characters or fewer after trimming, is
        // returned unchanged.
        if (double.TryParse(text, out value)
            && text.Trim().Length > 12)
        {
            string head = text.Substring(0, 12);

            // dot is the point's index within the first 12 characters. It gives dot '#'
            // placeholders before the point and 10 - dot zeros after it.
            int dot = head.IndexOf('.');
            string integerPart = "", fractionPart = "";

            for (int i = 0; i < dot; i++)
            {
                integerPart += "#";
            }

            for (int j = 0; j < 10 - dot; j++)
            {
                fractionPart += "0";
            }

            // The value is rounded to the zeros of the built format, following the custom numeric
            // format rules.
            return value.ToString(integerPart + "." + fractionPart);
        }
        return text;
    }

    /// <summary>
    /// Draws rotated cell text into a rectangle.
    /// </summary>
    /// <param name="bounds">Text boundary rectangle.</param>
    /// <param name="format">Cell format.</param>
    /// <param name="range">Cell range.</param>
    /// <param name="text">Text to draw.</param>
    /// <param name="graphics">GDI+ graphics object.</param>
    /// <param name="font">Font to draw with.</param>
    /// <param name="brush">Brush to draw with.</param>
    /// <param name="stringFormat">StringFormat to draw with.</param>
    private void DrawRotatedText(Rectangle bounds, CellFormat2 format, MellaRio.Core.IXLSRange range, string text, Graphics graphics, Font font, Brush brush, StringFormat stringFormat)
    {
        // The saved state is restored at the end, so the rotation transform does not affect cells
        // drawn later.
        System.Drawing.Drawing2D.GraphicsState state
            = graphics.Save();

        int x = bounds.X;
        int y = bounds.Y;

        System.Drawing.Drawing2D.Matrix matrix
            = new System.Drawing.Drawing2D.Matrix();

        // Converts the stored rotation to a GDI+ angle, where positive turns clockwise on the
        // y-down surface: 45 becomes -45, and 120 becomes 30.
        int angleValue
            = NormalizeAngle(format.GetRotation());

        MellaRio.Core.Spreadsheet.XlsWorksheet sheet = (range.Worksheet as MellaRio.Core.Spreadsheet.XlsWorksheet);

        // Size of the unrotated text, used to work out its rotated extent for alignment.
        SizeF size = sheet.MeasureCell(range, false, false);

        double xValue = bounds.X;
        double yValue = bounds.Y;

        // Rotate from upper-left corner
        matrix.RotateAt(angleValue, new PointF((float)xValue, (float)yValue));

        // Transforming the pivot by a rotation about that same pivot returns the same point, so x
        // and y stay at the corner of bounds, up to rounding.
        PointF[] points = new PointF[] { new PointF((float)xValue, (float)yValue) };

        matrix.TransformPoints(points);

        x = (int)Math.Round(points[0].X);
        y = (int)Math.Round(points[0].Y);

        // Corners of the text box rotated about the origin; they give the rotated extent used for
        // the alignment offset.
        points = GetRotatedCorners(size, format.GetRotation());

        PointF offset = GetAlignmentOffset(points, bounds, stringFormat.Alignment, stringFormat.LineAlignment);

        // Appended, so the shift applies after the rotation in surface coordinates and moves the
        // rotated text to its aligned place.
        matrix.Translate(offset.X, offset.Y, MatrixOrder.Append);

        // Apply rotation to the text
        graphics.Transform = matrix;

        // Draw string
        graphics.DrawString(text, font, brush, x, y, stringFormat);

        graphics.Restore(state);
    }

    /// <summary>
    /// Returns the four corners of a box of the given size with one corner at the origin, turned by
    /// rotationAngle degrees about the origin.
    /// </summary>
    private PointF[] GetRotatedCorners(SizeF size, int rotationAngle)
    {
        Matrix matrix = new Matrix();
        PointF[] points = new PointF[]{
                new PointF( 0, 0),
                new PointF( 0, size.Height),
                new PointF( size.Width, size.Height),
                new PointF( size.Width, 0)
            };
        matrix.Rotate(rotationAngle);
        matrix.TransformPoints(points);
        return points;
    }

    /// <summary>
    /// Computes how far to shift a rotated box, given by its corner points, so it sits near,
    /// centred or far inside bounds on each axis. Example: corners spanning x from -20 to 40 in
    /// bounds 100 wide give 20 for Near, 30 for Center and 60 for Far.
    /// </summary>
    private PointF GetAlignmentOffset(PointF[] points, Rectangle bounds, StringAlignment horizontal, StringAlignment vertical)
    {
        float offsetX = 0f;
        float offsetY = 0f;
        float minX = float.MaxValue;
        float minY = float.MaxValue;
        float maxX = float.MinValue;
        float maxY = float.MinValue;

        // Bounding box of the corners; min and max start at the float extremes, so the first point
        // sets them.
        for (int i = 0, count = points.Length; i < count; i++)
        {
            PointF point = points[i];

            if (point.X < minX) minX = point.X;
            if (point.X > maxX) maxX = point.X;
            if (point.Y < minY) minY = point.Y;
            if (point.Y > maxY) maxY = point.Y;
        }

        switch (horizontal)
        {
            case StringAlignment.Near:
                offsetX = -minX;
                break;

            case StringAlignment.Center:
                offsetX = (bounds.Width - maxX) / 2;
                break;

            case StringAlignment.Far:
                offsetX = bounds.Width - maxX;
                break;
        }

        switch (vertical)
        {
            case StringAlignment.Near:
                offsetY = -minY;
                break;

            case StringAlignment.Center:
                offsetY = (bounds.Height - maxY) / 2;
                break;

            case StringAlignment.Far:
                offsetY = bounds.Height - maxY;
                break;
        }

        return new PointF(offsetX, offsetY);
    }

    /// <summary>
    /// Maps the stored rotation to a matrix angle. Values up to 90 are negated, and larger values
    /// have 90 subtracted, so 90 gives -90 and 180 gives 90.
    /// </summary>
    private int NormalizeAngle(int angle)
    {
        if (angle > 90)
        {
            return angle - 90;
        }

        return -angle;
    }

    /// <summary>
    /// For rotation 255, puts a newline after every character, so A then B becomes A, newline, B,
    /// newline, and the text stacks one character per line. Empty text and every other rotation
    /// come back as they were.
    /// </summary>
    private string InsertLineBreaks(string text, int rotation)
    {
        StringBuilder builder;
        int index;
        int position;
        int length;

        if ((rotation == 255))
        {
            builder = new StringBuilder(text);
            index = 0;
            position = 1;
            length = text.Length;

            while (index < length)
            {
                // Each insert lengthens the builder by one, so the next position skips both the
                // inserted newline and the next character: 1, 3, 5 and so on.
                builder.Insert(position, '\n');
                index++;
                position += 2;
            }

            text = builder.ToString();
        }

       return text;
    }

    /// <summary>
    /// Draws background color and pattern of the cell.
    /// </summary>
    /// <param name="range">Cell range.</param>
    /// <param name="bounds">Bounds of this range.</param>
    /// <param name="graphics">GDI+ graphics object to draw with.</param>
    private void DrawBackground(MellaRio.Core.IXLSRange range, Rectangle bounds, Graphics graphics)
    {
        // Two unwrapping steps reach the CellFormat2 behind the cell's style, which is then
        // resolved the same way as in DrawCellContent.
        MellaRio.CellStyle style = range.Style as MellaRio.CellStyle;

        CellFormat2 extFormat
            = ((StyleWrapper)(object)style.Wrapped).Wrapped;

        extFormat = styleResolver.Resolve(range, extFormat);

        FillBackground(extFormat, bounds, graphics);
    }

    /// <summary>
    /// Draws background color and pattern of this extended format.
    /// </summary>
    /// <param name="format">Format to draw.</param>
    /// <param name="bounds">Bounds of this range.</param>
    /// <param name="graphics">GDI+ graphics object to draw with.</param>
    private void FillBackground(MellaRio.Core.Interfaces.IInternalAddtionalFormat format, Rectangle bounds, Graphics graphics)
    {
        // Empty rectangles, from zero-width columns or zero-height rows, draw nothing.
        if ((bounds.Height <= 0) || (bounds.Width <= 0))
        {
            return;
        }

        // A fill pattern covers the whole rectangle, including the grid lines on its left and top
        // edges.
        if (format.FillPattern != MellaRio.ExcelPatternType.None)
        {
            Brush brush = CreateBrush(format);
            graphics.FillRectangle(brush, bounds);
            brush.Dispose();
            return;
        }

        // Without a pattern, the white fill is inset by one pixel at left and top and stops before
        // the right and bottom lines. A 64 by 20 cell at (64, 20) becomes 63 by 19 at (65, 21), so
        // the surrounding grid lines stay visible.
        bounds.Offset(1, 1);
        bounds.Width -= 1;
        bounds.Height -= 1;

        // Edges that carry a border get their pixel back, since the border drawn later covers that
        // line anyway; with a left border, the example becomes 64 by 19 at (64, 21).
        bounds = AdjustForBorders(bounds, format.Borders);

        graphics.FillRectangle(Brushes.White, bounds);
    }

    /// <summary>
    /// Grows the rectangle by one pixel toward each edge whose border style is not None. Left and
    /// top also move the origin, while right and bottom only add width or height.
    /// </summary>
    private Rectangle AdjustForBorders(Rectangle bounds, MellaRio.Core.IBorders borders)
    {
        if (borders[MellaRio.BordersLineType.EdgeLeft].LineStyle != MellaRio.LineStyleType.None)
        {
            bounds.Offset(-1, 0);
            bounds.Width += 1;
        }

        if (borders[MellaRio.BordersLineType.EdgeTop].LineStyle != MellaRio.LineStyleType.None)
        {
            bounds.Offset(0, -1);
            bounds.Height += 1;
        }

        if (borders[MellaRio.BordersLineType.EdgeBottom].LineStyle != MellaRio.LineStyleType.None)
        {
            bounds.Height += 1;
        }

        if (borders[MellaRio.BordersLineType.EdgeRight].LineStyle != MellaRio.LineStyleType.None)
        {
            bounds.Width += 1;
        }

        return bounds;
    }

    /// <summary>
    /// Solid fills use the opaque cell colour. Every other pattern becomes a hatch, with the
    /// pattern colour as foreground and the cell colour as background.
    /// </summary>
    private Brush CreateBrush(MellaRio.Core.Interfaces.IInternalAddtionalFormat format)
    {
        if (format.FillPattern == MellaRio.ExcelPatternType.Solid)
        {
            Color color = ToOpaque(format.Color);

            return new SolidBrush(color);
        }

        // Default for patterns not listed below, which are drawn as a 5 percent hatch.
        HatchStyle style = HatchStyle.Percent05;

        switch (format.FillPattern)
        {
            case MellaRio.ExcelPatternType.Percent05:
                style = HatchStyle.Percent05;
                break;

            case MellaRio.ExcelPatternType.Percent10:
                style = HatchStyle.Percent10;
                break;

            case MellaRio.ExcelPatternType.Percent25:
                style = HatchStyle.Percent25;
                break;

            case MellaRio.ExcelPatternType.Percent50:
                style = HatchStyle.Percent50;
                break;

            case MellaRio.ExcelPatternType.Percent60:
                style = HatchStyle.Percent60;
                break;

            case MellaRio.ExcelPatternType.Percent70:
                style = HatchStyle.Percent70;
                break;

            case MellaRio.ExcelPatternType.Percent75:
                style = HatchStyle.Percent75;
                break;

            case MellaRio.ExcelPatternType.LightDownwardDiagonal:
                style = HatchStyle.LightDownwardDiagonal;
                break;

            case MellaRio.ExcelPatternType.LightUpwardDiagonal:
                style = HatchStyle.LightUpwardDiagonal;
                break;

            case MellaRio.ExcelPatternType.DarkDownwardDiagonal:
                style = HatchStyle.DarkDownwardDiagonal;
                break;

            case MellaRio.ExcelPatternType.DarkUpwardDiagonal:
                style = HatchStyle.DarkUpwardDiagonal;
                break;

            // Angle has no hatch of the same name and is drawn as a small grid.
            case MellaRio.ExcelPatternType.Angle:
                style = HatchStyle.SmallGrid;
                break;

            case MellaRio.ExcelPatternType.Horizontal:
                style = HatchStyle.Horizontal;
                break;

            case MellaRio.ExcelPatternType.Vertical:
                style = HatchStyle.Vertical;
                break;

            case MellaRio.ExcelPatternType.DarkHorizontal:
                style = HatchStyle.DarkHorizontal;
                break;

            case MellaRio.ExcelPatternType.DarkVertical:
                style = HatchStyle.DarkVertical;
                break;

            case MellaRio.ExcelPatternType.ForwardDiagonal:
                style = HatchStyle.ForwardDiagonal;
                break;
        }

        return new HatchBrush(style, format.PatternColor, format.Color);
    }

    /// <summary>
    /// Converts <see cref="System.Drawing.Color"/> to its fully opaque variant.
    /// </summary>
    /// <param name="color">Color to convert.</param>
    /// <returns>Output color.</returns>
    private Color ToOpaque(System.Drawing.Color color)
    {
        // Keeps red, green and blue and sets alpha to 255.
        return Color.FromArgb(255,
            color.R,
            color.G,
            color.B);
    }

    /// <summary>
    /// Top maps to Near and Center to Center; Bottom and every unlisted value map to Far.
    /// </summary>
    private StringAlignment GetVerticalAlignment(MellaRio.Core.IExtendedFormat format)
    {
        StringAlignment alignment = default(StringAlignment);

        switch (format.VerticalAlignment)
        {
            case MellaRio.VerticalAlignType.Top:

                {
                    alignment = StringAlignment.Near;
                }
                break;

            case MellaRio.VerticalAlignType.Center:
                {
                    alignment = StringAlignment.Center;
                }
                break;
            case MellaRio.VerticalAlignType.Bottom:
            default:

                alignment = StringAlignment.Far;
                break;

        }

        return alignment;
    }

    /// <summary>
    /// Calculates horizontal alignment.
    /// </summary>
    /// <param name="format">Cell format.</param>
    /// <param name="range">Cell range.</param>
    /// <returns>Horizontal text alignment.</returns>
    private StringAlignment GetHorizontalAlignment(MellaRio.Core.IExtendedFormat format, MellaRio.Core.IXLSRange range)
    {
        StringAlignment alignment = default(StringAlignment);

        switch (format.HorizontalAlignment)
        {
            // General alignment depends on content. Stacked text (rotation 255) is centred.
            // Numbers and numeric formula results go right, unless their number format classifies
            // the value as text. Everything else goes left.
            case MellaRio.HorizontalAlignType.General:

                {
                    if (format.Rotation == 255)
                    {
                        alignment = StringAlignment.Center;
                    }
                    else if (range.HasNumber
                        || (range.HasFormula
                            && range.FormulaStringValue == null
                            && !range.HasFormulaErrorValue
                            && !range.HasFormulaBoolValue))
                    {
                        MellaRio.Core.Spreadsheet.XlsWorkbook workBook = range.Worksheet.Workbook as MellaRio.Core.Spreadsheet.XlsWorkbook;

                        // The number format for this cell's format index, applied to the numeric
                        // value, decides between text and numeric alignment.
                        NumberFormatter numberFormat = workBook.InnerFormats.GetFormat(format.NumberFormatIndex);

                        MellaRio.CellFormatType type = numberFormat.GetFormatType(range.NumberValue);

                        if (type == MellaRio.CellFormatType.Text)
                        {
                            alignment = StringAlignment.Near;
                        }
                        else
                        {
                            alignment = StringAlignment.Far;
                        }
                    }
                    else
                    {
                        alignment = StringAlignment.Near;
                    }
                }
                break;

            // StringAlignment has only near, centre and far, so Fill and Justify are drawn
            // left-aligned.
            case MellaRio.HorizontalAlignType.Left:
            case MellaRio.HorizontalAlignType.Fill:
            case MellaRio.HorizontalAlignType.Justify:
                {
                    alignment = StringAlignment.Near;
                }
                break;

            case MellaRio.HorizontalAlignType.Center:
            // Center across selection is drawn centred within this cell's own text rectangle.
            case MellaRio.HorizontalAlignType.CenterAcrossSelection:
                {
                    alignment = StringAlignment.Center;
                }
                break;

            case MellaRio.HorizontalAlignType.Right:
                {
                    alignment = StringAlignment.Far;
                }
                break;

            // Any other value falls back to left.
            default:
                alignment = StringAlignment.Near;
                break;
        }

        return alignment;
    }

    /// <summary>
    /// Draws borders.
    /// </summary>
    private void DrawBorders(MellaRio.Core.IBorders borders, Rectangle bounds, Graphics graphics, MellaRio.Core.IXLSRange range)
    {
        // Each edge is passed to DrawBorderLine, and diagonals are drawn only when flagged. The
        // right and bottom lines lie on the next cells' left and top edges, so those cells' own
        // borders, drawn later, can paint over them.
        MellaRio.Core.IBorder border;

        border = borders[MellaRio.BordersLineType.EdgeLeft];
        DrawBorderLine(borders, border, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom, graphics, range);

        border = borders[MellaRio.BordersLineType.EdgeRight];
        DrawBorderLine(borders, border, bounds.Right, bounds.Top, bounds.Right, bounds.Bottom, graphics, range);

        border = borders[MellaRio.BordersLineType.EdgeTop];
        DrawBorderLine(borders, border, bounds.Left, bounds.Top, bounds.Right, bounds.Top, graphics, range);

        border = borders[MellaRio.BordersLineType.EdgeBottom];
        DrawBorderLine(borders, border, bounds.Left, bounds.Bottom, bounds.Right, bounds.Bottom, graphics, range);

        // The down diagonal runs from top-left to bottom-right, and the up diagonal from
        // bottom-left to top-right.
        border = borders[MellaRio.BordersLineType.DiagonalDown];
        if (border.ShowDiagonalLine)
        {
            DrawBorderLine(borders, border, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, graphics, range);
        }

        border = borders[MellaRio.BordersLineType.DiagonalUp];
        if (border.ShowDiagonalLine)
        {
            DrawBorderLine(borders, border, bounds.Left, bounds.Bottom, bounds.Right, bounds.Top, graphics, range);
        }
    }

    /// <summary>
    /// Draws a single or a double border line.
    /// </summary>
    private void DrawBorderLine(MellaRio.Core.IBorders borders, MellaRio.Core.IBorder border, int x1, int y1, int x2, int y2, Graphics graphics, MellaRio.Core.IXLSRange range)
    {
        // Double lines become two parallel lines. Every other style, None included, goes to
        // DrawBorder, which draws nothing for None.
        if (border.LineStyle == MellaRio.LineStyleType.Double)
        {
            DrawDoubleBorder(borders, border, x1, y1, x2, y2, graphics, range);
        }
        else
        {
            DrawBorder(border, x1, y1, x2, y2, graphics);
        }
    }

    /// <summary>
    /// Draws double border.
    /// </summary>
    private void DrawDoubleBorder(MellaRio.Core.IBorders borders, MellaRio.Core.IBorder border, int x1, int y1, int x2, int y2, Graphics graphics, MellaRio.Core.IXLSRange range)
    {
        // One pen serves both lines of the pair.
        Pen pen = CreatePen(border);

        // dx and dy point outward across the edge: left is (-1, 0), top (0, -1), bottom (0, 1) and
        // right (1, 0); diagonals keep (1, 1).
        int dy = 1;
        int dx = 1;
        MellaRio.Core.Spreadsheet.XlsBorder xlsBorder = (border as MellaRio.Core.Spreadsheet.XlsBorder);
        MellaRio.BordersLineType borderIndex = xlsBorder.BorderIndex;

        switch (borderIndex)
        {
            case MellaRio.BordersLineType.EdgeLeft:
                {
                    dx = -1;
                    dy = 0;
                }
                break;

            case MellaRio.BordersLineType.EdgeTop:
                {
                    dx = 0;
                    dy = -1;
                }
                break;
            case MellaRio.BordersLineType.EdgeBottom:
                {
                    dx = 0;
                    dy = 1;
                }
                break;
            case MellaRio.BordersLineType.EdgeRight:
                {
                    dx = 1;
                    dy = 0;
                }
                break;
        }

        // The inner line is drawn one pixel inside the edge and the outer line one pixel outside,
        // so for a top edge at y = 20 they fall on y = 21 and y = 19.
        DrawInnerLine(graphics, pen, borders, borderIndex,
            x1, y1, x2, y2,
            dx, dy, range);

        DrawOuterLine(graphics, pen, borders, borderIndex, x1, y1, x2, y2,
            dx, dy, range);
    }

    /// <summary>
    /// Draws the outer line of a double border shifted by (dx, dy). Its two ends are then moved one
    /// pixel along the line, depending on the borders of the cell across the edge.
    /// </summary>
    private void DrawOuterLine(Graphics graphics, Pen pen, MellaRio.Core.IBorders borders, MellaRio.BordersLineType borderIndex, int x1, int y1, int x2, int y2, int dx, int dy, MellaRio.Core.IXLSRange range)
    {
        int offsetX = dx;
        int offsetX2 = dx;
        int offsetY = dy;
        int offsetY2 = dy;
        // Cell on the far side of the edge; its borders decide how the outer line's ends meet.
        int newRow = range.Row + dy;
        int newCol = range.Column + dx;
        MellaRio.Core.IBorders newBorders = range.Worksheet[newRow, newCol].Borders;

        MellaRio.BordersLineType borderType1;
        MellaRio.BordersLineType borderType2;
        // The two edges perpendicular to this one; for diagonals, both are NoBorder.
        GetAdjacentBorders(borderIndex, out borderType1, out borderType2);

        // The first call adjusts the start point, checking the second perpendicular edge against
        // the first; the second call swaps those roles for the end point.
        AdjustDoubleOffset(range.Worksheet, newRow, newCol, dx, dy,
        ref offsetX, ref offsetY, true, newBorders, borderType2, borderType1, true);

        AdjustDoubleOffset(range.Worksheet, newRow, newCol, dx, dy,
        ref offsetX2, ref offsetY2, true, newBorders, borderType1, borderType2, false);

        // Start and end carry independent offsets, so one end can be lengthened while the other is
        // shortened.
        graphics.DrawLine(pen,
        x1 + offsetX,
        y1 + offsetY,
        x2 + offsetX2,
        y2 + offsetY2);
    }

    /// <summary>
    /// Mirror of DrawOuterLine: offsets are subtracted, the direction is reversed and the cell's
    /// own borders are consulted, so this line lies on the inner side.
    /// </summary>
    private void DrawInnerLine(Graphics graphics, Pen pen, MellaRio.Core.IBorders borders, MellaRio.BordersLineType borderIndex, int x1, int y1, int x2, int y2, int dx, int dy, MellaRio.Core.IXLSRange range)
    {
        int offsetX = dx;
        int offsetX2 = dx;
        int offsetY = dy;
        int offsetY2 = dy;

        int newRow = range.Row;
        int newCol = range.Column;
        MellaRio.Core.IWorksheet sheet = range.Worksheet;

        MellaRio.BordersLineType borderType1;
        MellaRio.BordersLineType borderType2;
        GetAdjacentBorders(borderIndex, out borderType1, out borderType2);

        AdjustDoubleOffset(sheet, newRow, newCol, -dx, -dy,
            ref offsetX, ref offsetY, false, borders, borderType2, borderType1, true);

        AdjustDoubleOffset(sheet, newRow, newCol, -dx, -dy,
            ref offsetX2, ref offsetY2, false, borders, borderType1, borderType2, false);

        graphics.DrawLine(pen,
          x1 - offsetX,
          y1 - offsetY,
          x2 - offsetX2,
          y2 - offsetY2);
    }

    /// <summary>
    /// Sets the along-line component of one endpoint's offset to +1 or -1. It examines the cell at
    /// row + dx, column + dy, and returns with the offsets unchanged when that cell is outside the
    /// workbook's limits. An end counts as double when sideType's border is double, or else when
    /// checkType's border on that cell is; for the neighbour side, this result is inverted.
    /// </summary>
    private void AdjustDoubleOffset(MellaRio.Core.IWorksheet sheet, int row, int column, int dx, int dy, ref int offsetX, ref int offsetY, bool isNeighbour, MellaRio.Core.IBorders borders, MellaRio.BordersLineType checkType, MellaRio.BordersLineType sideType, bool isStart)
    {
        int newRow = row + dx;
        int newCol = column + dy;
        MellaRio.Core.IWorkbook workbook = sheet.Workbook;

        if (newRow <= 0 || newRow > workbook.MaxRowCount ||
            newCol <= 0 || newCol > workbook.MaxColumnCount)
        {
            return;
        }

        MellaRio.Core.IBorders newBorders = sheet[row + dx, column + dy].Borders;

        bool isDouble;

        if (borders[sideType].LineStyle == MellaRio.LineStyleType.Double)
        {
            isDouble = true;
        }
        else
        {
            isDouble = newBorders[checkType].LineStyle == MellaRio.LineStyleType.Double;
        }

        if (isNeighbour)
        {
            isDouble = !isDouble;
        }

        int value;

        // Not double, or NoBorder: the start moves +1 and the end -1; double: the reverse.
        // Example: an outer top line from x 64 to 128 with neither border double flips to double
        // and ends at 63 and 129.
        if (sideType == NoBorder || !isDouble)
        {
            value = isStart ? 1 : -1;
        }
        else
        {
            value = isStart ? -1 : 1;
        }

        // For a horizontal edge (dy set), the end moves in x; for a vertical edge (dx set), it
        // moves in y. The perpendicular offset set by the caller is left alone.
        if (dy != 0)
        {
            offsetX = value;
        }
        else if (dx != 0)
        {
            offsetY = value;
        }
    }

    /// <summary>
    /// Returns the two edges perpendicular to borderIndex, as left then right or top then bottom;
    /// any other index gets NoBorder for both.
    /// </summary>
    private void GetAdjacentBorders(MellaRio.BordersLineType borderIndex, out MellaRio.BordersLineType first, out MellaRio.BordersLineType second)
    {
        first = NoBorder;
        second = NoBorder;

        switch (borderIndex)
        {
            case MellaRio.BordersLineType.EdgeTop:
            case MellaRio.BordersLineType.EdgeBottom:
                first = MellaRio.BordersLineType.EdgeLeft;
                second = MellaRio.BordersLineType.EdgeRight;
                break;
            case MellaRio.BordersLineType.EdgeLeft:
            case MellaRio.BordersLineType.EdgeRight:
                first = MellaRio.BordersLineType.EdgeTop;
                second = MellaRio.BordersLineType.EdgeBottom;
                break;

        }
    }

    /// <summary>
    /// Draws border.
    /// </summary>
    private void DrawBorder(MellaRio.Core.IBorder border, int x1, int y1, int x2, int y2, Graphics graphics)
    {
        // Style None draws nothing; otherwise the pen is disposed after the single line.
        if (border.LineStyle != MellaRio.LineStyleType.None)
        {
            using (Pen pen = CreatePen(border))
            {
                graphics.DrawLine(pen, x1, y1, x2, y2);
            }
        }
    }

    /// <summary>
    /// Combines an opaque border colour with the width and dash pattern derived from the line
    /// style.
    /// </summary>
    private Pen CreatePen(MellaRio.Core.IBorder border)
    {
        Color color = ToOpaque(border.Color);
        Pen pen = new Pen(color, GetLineWidth(border));
        pen.DashStyle = GetDashStyle(border);

        return pen;
    }

    /// <summary>
    /// The dash family decides the pattern; thickness comes from GetLineWidth, so Dashed and
    /// MediumDashed both map to Dash. Unlisted styles, None included, stay Solid.
    /// </summary>
    private DashStyle GetDashStyle(MellaRio.Core.IBorder border)
    {
        DashStyle style = DashStyle.Solid;
        switch (border.LineStyle)
        {
            //A single line of regular width.
            case MellaRio.LineStyleType.Thin:
            case MellaRio.LineStyleType.Medium:
            case MellaRio.LineStyleType.Thick:
            //Double lines.
            case MellaRio.LineStyleType.Double:
            case MellaRio.LineStyleType.Hair:
                style = DashStyle.Solid;
                break;
            //Dash
            case MellaRio.LineStyleType.Dashed:
            case MellaRio.LineStyleType.MediumDashed:
                style = DashStyle.Dash;
                break;
            //Dot
            case MellaRio.LineStyleType.Dotted:
                style = DashStyle.Dot;
                break;
            //DashDot
            case MellaRio.LineStyleType.DashDot:
            case MellaRio.LineStyleType.MediumDashDot:
            case MellaRio.LineStyleType.SlantedDashDot:
                style = DashStyle.DashDot;
                break;
            //DashDotDot
            case MellaRio.LineStyleType.DashDotDot:
            case MellaRio.LineStyleType.MediumDashDotDot:
                style = DashStyle.DashDotDot;
                break;
        }

        return style;
    }

    /// <summary>
    /// Pixel width per style: hair 0.5, thin-weight styles 1, medium styles 2, thick 3. Double is 1
    /// because it is drawn as two separate lines. Unlisted styles, None included, get 0.
    /// </summary>
    private float GetLineWidth(MellaRio.Core.IBorder border)
    {
        float width = 0f;
        switch (border.LineStyle)
        {
            //A single line of regular width.
            case MellaRio.LineStyleType.Thin:
            case MellaRio.LineStyleType.Dashed:
            case MellaRio.LineStyleType.Dotted:
            case MellaRio.LineStyleType.Double:
            case MellaRio.LineStyleType.DashDot:
            case MellaRio.LineStyleType.DashDotDot:
            case MellaRio.LineStyleType.SlantedDashDot:
                width = 1f;
                break;
            case MellaRio.LineStyleType.Thick:
                width = 3f;
                break;
            case MellaRio.LineStyleType.Hair:
                width = 0.5f;
                break;
            case MellaRio.LineStyleType.Medium:
            case MellaRio.LineStyleType.MediumDashed:
            case MellaRio.LineStyleType.MediumDashDot:
            case MellaRio.LineStyleType.MediumDashDotDot:
                width = 2f;
                break;
        }
        return width;
    }

    /// <summary>
    /// Creates the drawing surface: either a plain Bitmap, or an enhanced metafile recorded into
    /// the stream with a frame of width by height pixels. Any other image type throws.
    /// </summary>
    private Image CreateImage(int width, int height, MellaRio.ImageType imageType, Stream stream, EmfType emfType)
    {
        Image image = null;

        switch (imageType)
        {
            case MellaRio.ImageType.Bitmap:

                // A zero width or height makes the Bitmap constructor throw.
                image = new Bitmap(width, height);
                break;

            case MellaRio.ImageType.Metafile:

                // With no caller stream, the metafile records into a private memory stream, and
                // the returned image is still usable.
                if (stream == null)
                    stream = new MemoryStream();

                // A metafile needs a reference device context. It is borrowed from a temporary
                // bitmap's Graphics and released before that Graphics is disposed.
                using (Image bmp = new Bitmap(width, height))
                using (Graphics graphics = Graphics.FromImage(bmp))
                {
                    IntPtr hdc = graphics.GetHdc();
                    Rectangle bounds = new Rectangle(0, 0, width, height);

                    // The frame is given in pixels, matching the pixel sizes used for drawing.
                    image = new Metafile(stream, hdc, bounds, MetafileFrameUnit.Pixel, emfType);
                    graphics.ReleaseHdc();
                }

                break;

            default:

                throw new ArgumentOutOfRangeException("type");
        }

        return image;
    }

    /// <summary>
    /// Creates a white image sized to the worksheet block.
    /// </summary>
    private Image CreateBlankImage(int firstRow, int firstColumn, int lastRow, int lastColumn, AxisMetrics rows, AxisMetrics columns)
    {
        // Sized the same way as in RenderSheetAsImageWithEmf, but always a white bitmap with
        // nothing else drawn on it.
        int height = rows.GetSize(firstRow, lastRow);
        int width = columns.GetSize(firstColumn, lastColumn);

        Image result = new Bitmap(width, height);

        using (Graphics g = Graphics.FromImage(result))
            g.FillRectangle(Brushes.White, new Rectangle(0, 0, width, height));

        return result;
    }
}
