/*
 * Renders a rectangular block of worksheet cells, from firstRow/firstColumn to lastRow/lastColumn
 * inclusive, into a GDI+ Bitmap or Metafile. RenderImage builds two GridMetrics from the sheet's
 * GetRowHeightPixels and GetColumnWidthPixels and sizes the image from them; every later position
 * comes from those two objects. DrawRange then paints fixed layers onto one Graphics, so later
 * layers cover earlier ones: white fill, gridlines, cell backgrounds, an akxa pass, cell text with
 * each cell's borders, a second akxa pass, and pictures. Text that is too wide can spill into
 * blank neighbouring columns, and double borders are split into two lines whose ends depend on the
 * borders of adjacent cells. A bitmap is written to the stream after drawing, while a metafile
 * records into its stream as it is drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using MellaRio;
using MellaRio.Core.Spreadsheet;

internal partial class SheetImageRenderer
{
    /// <summary>
    /// DrawRange wraps akxa and akxb in this type and passes them to the akxa pass method. Each
    /// call receives the sheet, a SheetDrawing.DrawState, one row and column, and both metrics
    /// objects.
    /// </summary>
    private delegate void CellPainter(XlsWorksheet sheet, SheetDrawing.DrawState state, int row, int column, Graphics graphics, GridMetrics rowHeights, GridMetrics columnWidths);

    /// <summary>
    /// ForEachCell calls this once for each cell it visits, passing the repositioned cursor and the
    /// cell's pixel rectangle. FillCellBackground is the painter used here.
    /// </summary>
    private delegate void RangePainter(MellaRio.Core.IXLSRange cell, Rectangle bounds, Graphics graphics);

    /// <summary>
    /// Casting -1 gives a value that none of the switches in this class name. GetAdjacentEdges
    /// returns it for edges that have no adjacent side edges, such as diagonals, and AdjustLineEnd
    /// tests for it before choosing the double-line shift.
    /// </summary>
    private const BordersLineType NoEdge = (BordersLineType)(-1);

    /// <summary>
    /// The same instance merges styles for every cell in both the background pass and the text
    /// pass.
    /// </summary>
    private StyleMerger styleMerger = new StyleMerger();

    /// <summary>
    /// Passes a null stream, so the result is only returned and never saved. The caller owns the
    /// Image and must dispose it.
    /// </summary>
    public Image RenderBitmap(XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        return RenderFormat(sheet, firstRow, firstColumn, lastRow, lastColumn, ImageType.Bitmap, null);
    }

    /// <summary>
    /// The emfType argument reaches the Metafile constructor in CreateImage. When a stream is
    /// given, the metafile records into it.
    /// </summary>
    public Image RenderMetafile(XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, EmfType emfType, Stream stream)
    {
        return RenderImage(sheet, firstRow, firstColumn, lastRow, lastColumn, ImageType.Metafile, stream, emfType);
    }

    /// <summary>
    /// Fixes the metafile type at EmfOnly. That value is only used when imageType is Metafile.
    /// </summary>
    public Image RenderFormat(XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, ImageType imageType, Stream stream)
    {
        return RenderImage(sheet, firstRow, firstColumn, lastRow, lastColumn, imageType, stream, EmfType.EmfOnly);
    }

    public Image RenderImage(XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, ImageType imageType, Stream stream, EmfType emfType)
    {
        // The metrics receive method groups rather than values, so heights and widths are read
        // from the sheet when drawing asks for them, not copied up front.
        GridMetrics heights = new GridMetrics(sheet.GetRowHeightPixels);
        GridMetrics widths = new GridMetrics(sheet.GetColumnWidthPixels);
        // The nwg results over the full row span and full column span become the image height and
        // width. The fills and grid lines use the same numbers, so they cover the whole image.
        int height = heights.nwg(firstRow, lastRow);
        int width = widths.nwg(firstColumn, lastColumn);
        // The image must exist before drawing starts. For a metafile, the drawing calls in
        // DrawRange are what fill the stream.
        Image image = CreateImage(width, height, imageType, stream, emfType);
        DrawRange(image, sheet, firstRow, firstColumn, lastRow, lastColumn, heights, widths, width, height);
        // Only a bitmap is saved explicitly, and only when a stream was supplied. A metafile
        // already wrote to its stream while it was being drawn.
        if (imageType == ImageType.Bitmap && stream != null)
        {
            ImageFormat format;
            // A Bitmap created in memory reports MemoryBmp as its RawFormat, and GDI+ has no
            // encoder for that format, so it is saved as BMP instead.
            if (image.RawFormat.Equals(ImageFormat.MemoryBmp))
            {
                format = ImageFormat.Bmp;
            }
            else
            {
                format = image.RawFormat;
            }
            image.Save(stream, format);
        }
        return image;
    }

    private void DrawRange(Image image, XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, GridMetrics rowHeights, GridMetrics columnWidths, int width, int height)
    {
        // Disposing the Graphics at the end of the using block also completes the records of a
        // metafile target.
        using (Graphics graphics = Graphics.FromImage(image))
        {
            // The whole image starts white, so cells with no fill and areas outside any picture
            // show white rather than transparent pixels.
            graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, width, height));
            DrawGridLines(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rowHeights, columnWidths, width, height);
            // Backgrounds are drawn after the grid lines, so a patterned fill hides the grid lines
            // under it. The white fill for unpatterned cells is inset to keep most of them
            // visible.
            ForEachCell(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rowHeights, columnWidths, new RangePainter(FillCellBackground));
            akxa(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rowHeights, columnWidths, new CellPainter(akxa));
            // Text is drawn after every background, so text spilling into a neighbouring cell is
            // not painted over by that cell's fill.
            DrawCellTexts(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rowHeights, columnWidths);
            akxa(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rowHeights, columnWidths, new CellPainter(akxb));
            // Pictures are drawn last and therefore sit on top of text, borders and fills.
            DrawPictures(sheet, graphics, firstRow, firstColumn, lastRow, lastColumn, rowHeights, columnWidths);
        }
    }

    /// <summary>
    /// Visits every cell in the block row by row. Rows whose height is zero or less are skipped
    /// entirely. Columns are not filtered, so painters must handle zero or negative widths
    /// themselves; FillBackground does this.
    /// </summary>
    private void ForEachCell(XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, Graphics graphics, GridMetrics rowHeights, GridMetrics columnWidths, RangePainter painter)
    {
        CellCursor cell = new CellCursor(sheet.AppImplementation, sheet);
        int row = firstRow;
        while (row <= lastRow)
        {
            // The top edge comes from nwg over the rows from firstRow to the row before this one,
            // measured in the image's own coordinates.
            int top = rowHeights.nwg(firstRow, row - 1);
            int height = rowHeights.nwg(row);
            if (height > 0)
            {
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    int left = columnWidths.nwg(firstColumn, column - 1);
                    // One cursor is moved to each position instead of creating a new cell object.
                    // A painter therefore gets the same object every time and must not keep it
                    // after its call.
                    cell.ResetRowColumn(row, column);
                    int width = columnWidths.nwg(column);
                    Rectangle area = new Rectangle(left, top, width, height);
                    painter(cell, area, graphics);
                }
            }
            row++;
        }
    }

    /// <summary>
    /// Draws each cell's text, and then its borders, in row-major order. Rows with zero height and
    /// columns with zero width are skipped.
    /// </summary>
    private void DrawCellTexts(XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, Graphics graphics, GridMetrics rowHeights, GridMetrics columnWidths)
    {
        CellCursor cell = new CellCursor(sheet.AppImplementation, sheet);
        // A second cursor is passed to GetTextBounds to probe neighbouring cells, so probing never
        // moves the cursor for the cell being drawn.
        CellCursor neighbour = new CellCursor(sheet.AppImplementation, sheet);
        int row = firstRow;
        while (row <= lastRow)
        {
            int top = rowHeights.nwg(firstRow, row - 1);
            int height = rowHeights.nwg(row);
            if (height > 0)
            {
                int column = firstColumn;
                while (column <= lastColumn)
                {
                    int left = columnWidths.nwg(firstColumn, column - 1);
                    cell.ResetRowColumn(row, column);
                    // Cells that report HasMerged are skipped in this pass, which also means their
                    // borders are not drawn here.
                    if (!cell.HasMerged)
                    {
                        int width = columnWidths.nwg(column);
                        if (width > 0)
                        {
                            Rectangle cellBounds = new Rectangle(left, top, width, height);
                            // textBounds may be wider than the cell when text overflows.
                            // cellBounds is kept separately so that borders still follow the
                            // cell's own edges.
                            Rectangle textBounds = GetTextBounds(cell, cellBounds, columnWidths, firstColumn, neighbour);
                            DrawCellText(cell, cellBounds, textBounds, graphics);
                        }
                    }
                    column++;
                }
            }
            row++;
        }
    }

    /// <summary>
    /// Text overflow: starting from the cell's own width, adds the widths of blank neighbours until
    /// the measured text fits. For example, with 64-pixel columns, left-aligned text 150 pixels
    /// wide in column 3 takes column 4 (128 pixels) and column 5 (192 pixels), then stops. The
    /// result spans columns 3 to 5. The x position is measured from firstColumn, and the row
    /// position and height are unchanged.
    /// </summary>
    private Rectangle GetTextBounds(MellaRio.Core.IXLSRange cell, Rectangle bounds, GridMetrics columnWidths, int firstColumn, CellCursor neighbour)
    {
        Rectangle result = bounds;
        // Blank cells, wrapped text, and cells with neither a string nor a formula string result
        // keep their own rectangle. As a result, numbers never spill into neighbouring cells.
        if (cell.IsBlank)
        {
            return result;
        }
        if (cell.IsWrapText)
        {
            return result;
        }
        if (!cell.HasString && cell.FormulaStringValue == null)
        {
            return result;
        }
        int row = cell.Row;
        int column = cell.Column;
        int lastColumn = column;
        XlsWorksheet xlsWorksheet = cell.Worksheet as XlsWorksheet;
        int maxColumnCount = xlsWorksheet.ParentWorkbook.MaxColumnCount;
        // The width from xg is truncated to an int before it is compared with the column widths.
        SizeF textSize = xlsWorksheet.xg(cell, false, false);
        int availableWidth = columnWidths.nwg(column);
        int textWidth = (int)textSize.Width;
        if (textWidth <= availableWidth)
        {
            return result;
        }
        HorizontalAlignType horizontalAlignment = cell.Style.HorizontalAlignment;
        // Right-aligned text grows leftward and every other alignment grows rightward, including
        // centre alignment.
        int step = 1;
        if (horizontalAlignment == HorizontalAlignType.Right)
        {
            step = -1;
        }
        neighbour.ResetRowColumn(row, lastColumn + step);
        // Growth stops at the first non-blank neighbour, at column 0 or at MaxColumnCount, or once
        // the text fits. The neighbour cursor always points one step past lastColumn.
        while (neighbour.IsBlank && lastColumn < maxColumnCount && lastColumn > 0 && textWidth > availableWidth)
        {
            availableWidth += columnWidths.nwg(neighbour.Column);
            lastColumn += step;
            neighbour.ResetRowColumn(row, lastColumn + step);
        }
        // When growth went leftward, lastColumn is the smaller column, so the span is reordered
        // before the x position and width are taken from it.
        int startColumn = Math.Min(lastColumn, cell.Column);
        int endColumn = Math.Max(lastColumn, cell.Column);
        int x = columnWidths.nwg(firstColumn, startColumn - 1);
        int width = columnWidths.nwg(startColumn, endColumn);
        result = new Rectangle(x, bounds.Y, width, bounds.Height);
        return result;
    }

    /// <summary>
    /// Draws a line at the top and left edges of the image, then a line after each row and each
    /// column in the block. Lines are placed by accumulating the nwg values, so a zero-height row
    /// draws a second line at the same y.
    /// </summary>
    private void DrawGridLines(XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, Graphics graphics, GridMetrics rowHeights, GridMetrics columnWidths, int width, int height)
    {
        if (!sheet.GridLinesVisible)
        {
            return;
        }
        Pen pen;
        // Pens.LightGray is a shared system pen and must not be disposed. Only a pen built from
        // the palette colour is disposed at the end, and the same DefaultGridlineColor check
        // guards that disposal.
        if (sheet.DefaultGridlineColor)
        {
            pen = Pens.LightGray;
        }
        else
        {
            pen = new Pen(sheet.Workbook.GetPaletteColor(sheet.GridLineColor));
        }
        graphics.DrawLine(pen, 0, 0, width, 0);
        int row = firstRow;
        int y = 0;
        while (row <= lastRow)
        {
            y += rowHeights.nwg(row);
            graphics.DrawLine(pen, 0, y, width, y);
            row++;
        }
        graphics.DrawLine(pen, 0, 0, 0, height);
        int column = firstColumn;
        int x = 0;
        while (column <= lastColumn)
        {
            x += columnWidths.nwg(column);
            graphics.DrawLine(pen, x, 0, x, height);
            column++;
        }
        if (!sheet.DefaultGridlineColor)
        {
            pen.Dispose();
        }
    }

    /// <summary>
    /// Draws every picture whose rectangle touches the rendered block, placed relative to the
    /// block's top-left corner.
    /// </summary>
    private void DrawPictures(XlsWorksheet sheet, Graphics graphics, int firstRow, int firstColumn, int lastRow, int lastColumn, GridMetrics rowHeights, GridMetrics columnWidths)
    {
        if (!sheet.HasPictures)
        {
            return;
        }
        MellaRio.Core.IPictures pictures = sheet.Pictures;
        // The block's edges come from nwf on the row and column just before the block and on the
        // last row and column. Picture Left and Top are compared with these values and shifted by
        // them, so they must use the same units.
        int left = columnWidths.nwf(firstColumn - 1);
        int top = rowHeights.nwf(firstRow - 1);
        int right = columnWidths.nwf(lastColumn);
        int bottom = rowHeights.nwf(lastRow);
        int index = 0;
        int count = pictures.Count;
        while (index < count)
        {
            MellaRio.Core.IPictureShape pictureShape = pictures[index];
            // A picture is skipped only when it lies wholly below, above, right of or left of the
            // block. A picture that just touches an edge is still drawn, and the part outside the
            // image is clipped.
            if (!(pictureShape.Top > bottom) && !(pictureShape.Top + pictureShape.Height < top) && !(pictureShape.Left > right) && !(pictureShape.Left + pictureShape.Width < left))
            {
                Rectangle destRect = new Rectangle(pictureShape.Left, pictureShape.Top, pictureShape.Width, pictureShape.Height);
                // Shifting by the block's top-left edge converts picture coordinates into image
                // coordinates. For example, a picture at Left 300 in a block whose left edge is
                // 200 is drawn at x 100.
                destRect.Offset(-left, -top);
                graphics.DrawImage(pictureShape.Picture, destRect);
            }
            index++;
        }
    }

    /// <summary>
    /// Looks up the cell's extended format through jkf using the cell's ExtendedFormatIndex, then
    /// draws with that format.
    /// </summary>
    private void DrawCellText(CellCursor cell, Rectangle cellBounds, Rectangle textBounds, Graphics graphics)
    {
        if (cell == null)
        {
            throw new ArgumentNullException("cell");
        }
        if (graphics == null)
        {
            throw new ArgumentNullException("g");
        }
        int extendedFormatIndex = cell.ExtendedFormatIndex;
        CellFormat2 format = cell.Workbook.InnerExtFormats.jkf(extendedFormatIndex);
        DrawFormattedText(format, cell, cellBounds, textBounds, graphics);
    }

    /// <summary>
    /// Draws one cell's display text with its font, colour, alignment and rotation, then draws the
    /// cell's borders. Both the text and the borders use the format returned by styleMerger.wty,
    /// not the raw stored format.
    /// </summary>
    private void DrawFormattedText(CellFormat2 format, MellaRio.Core.IXLSRange cell, Rectangle cellBounds, Rectangle textBounds, Graphics graphics)
    {
        format = styleMerger.wty(cell, format);
        MellaRio.Core.IFont cellFont = format.__n5feceb66ffc86f38d952786c();
        // The font colour's alpha is forced to 255, so a transparent font colour still draws its
        // RGB as solid.
        Color color = ToOpaque(cellFont.Color);
        SolidBrush brush = new SolidBrush(color);
        // NoWrap is cleared, allowing word wrapping, only when __n031b4af5197ec30a926f48cf returns
        // true. Line breaks inside the text still break lines either way.
        StringFormatFlags formatFlags = StringFormatFlags.NoWrap;
        if (format.__n031b4af5197ec30a926f48cf())
        {
            formatFlags = 0;
        }
        StringFormat stringFormat = new StringFormat(formatFlags);
        stringFormat.Alignment = GetHorizontalAlignment(format, cell);
        stringFormat.LineAlignment = GetVerticalAlignment(format);
        stringFormat.Trimming = StringTrimming.None;
        string text = cell.NumberText;
        // When the value passed as rotation is 255, the text becomes one character per line. The
        // straight DrawString branch then stacks it without any rotation.
        text = StackVertically(text, format.__n670671cd97404156226e5079());
        Font font = cellFont.GenerateNativeFont();
        if (format.__n6f4b6612125fb3a0daecd279() == "")
        {
            text = ShortenNumber(text);
        }
        // The values 255 and 0 both draw unrotated. Every other value goes through ToAngle and a
        // transformed Graphics.
        if (format.__n670671cd97404156226e5079() == 255 || format.__n670671cd97404156226e5079() == 0)
        {
            graphics.DrawString(text, font, brush, textBounds, stringFormat);
        }
        else
        {
            DrawRotatedText(textBounds, format, cell, text, graphics, font, brush, stringFormat);
        }
        brush.Dispose();
        // Borders use cellBounds, not the widened textBounds, and are drawn after the text, so
        // they stay on top of it.
        DrawBorders(format.__n73475cb40a568e8da8a045ce(), cellBounds, graphics, cell);
    }

    /// <summary>
    /// Only text that parses as a double and is longer than 12 characters after trimming is
    /// reformatted. For example, "123.456789012345" has the dot at index 3 in its first 12
    /// characters, so the format is "###.#######". The value is rounded to 7 decimals and prints as
    /// "123.456789".
    /// </summary>
    private string ShortenNumber(string text)
    {
        double value;
        if (!double.TryParse(text, out value))
        {
            return text;
        }
        if (text.Trim().Length <= 12)
        {
            return text;
        }
        string prefix = text.Substring(0, 12);
        int dotIndex = prefix.IndexOf('.');
        string integerPart = string.Empty;
        string fractionPart = string.Empty;
        for (int i = 0; i < dotIndex; i++)
        {
            integerPart += "#";
        }
        // Together the integer and fraction placeholder counts come to 10, which caps how many
        // digits the format can print.
        for (int i = 0; i < 10 - dotIndex; i++)
        {
            fractionPart += "#";
        }
        string format = integerPart + "." + fractionPart;
        return value.ToString(format);
    }

    /// <summary>
    /// Draws text rotated about the top-left corner of bounds. The result of RotateCorners is
    /// passed to GetAlignmentOffset, and the offset it returns is added to the transform so that
    /// the rotated text's box lines up with bounds according to the StringFormat alignments.
    /// </summary>
    private void DrawRotatedText(Rectangle bounds, CellFormat2 format, MellaRio.Core.IXLSRange cell, string text, Graphics graphics, Font font, Brush brush, StringFormat stringFormat)
    {
        // The Graphics state is saved and restored around the drawing, so the rotation does not
        // affect later cells.
        GraphicsState gstate = graphics.Save();
        Matrix matrix = new Matrix();
        int angle = ToAngle(format.__n670671cd97404156226e5079());
        XlsWorksheet xlsWorksheet = cell.Worksheet as XlsWorksheet;
        SizeF textSize = xlsWorksheet.xg(cell, false, false);
        double originX = bounds.X;
        double originY = bounds.Y;
        // Rotating about (originX, originY) leaves that point where it is. The transformed point
        // used for x and y therefore equals bounds.X and bounds.Y after rounding.
        matrix.RotateAt(angle, new PointF((float)originX, (float)originY));
        PointF[] points = new PointF[1]
        {
            new PointF((float)originX, (float)originY)
        };
        matrix.TransformPoints(points);
        int x = (int)Math.Round(points[0].X);
        int y = (int)Math.Round(points[0].Y);
        points = RotateCorners(textSize, format.__n670671cd97404156226e5079());
        PointF offset = GetAlignmentOffset(points, bounds, stringFormat.Alignment, stringFormat.LineAlignment);
        // The translation is appended, so it applies after the rotation. The alignment shift is
        // therefore in plain image pixels, not along the rotated axes.
        matrix.Translate(offset.X, offset.Y, MatrixOrder.Append);
        graphics.Transform = matrix;
        graphics.DrawString(text, font, brush, x, y, stringFormat);
        graphics.Restore(gstate);
    }

    /// <summary>
    /// Returns the four corners of a size-by-size box rotated about the origin by angle degrees. In
    /// GDI+ the y axis points down, so positive angles turn clockwise on screen.
    /// </summary>
    private PointF[] RotateCorners(SizeF size, int angle)
    {
        Matrix matrix = new Matrix();
        PointF[] corners = new PointF[4]
        {
            new PointF(0f, 0f),
            new PointF(0f, size.Height),
            new PointF(size.Width, size.Height),
            new PointF(size.Width, 0f)
        };
        matrix.Rotate(angle);
        matrix.TransformPoints(corners);
        return corners;
    }

    /// <summary>
    /// Computes the bounding box of the rotated corners, then the shift that places it in bounds.
    /// For example, a 100 by 20 box rotated by -90 has x from 0 to 20 and y from -100 to 0. Near
    /// vertical gives y = 100, and Far with a height of 120 gives y = 120. Any alignment value not
    /// listed leaves its shift at 0.
    /// </summary>
    private PointF GetAlignmentOffset(PointF[] corners, Rectangle bounds, StringAlignment horizontal, StringAlignment vertical)
    {
        float x = 0f;
        float y = 0f;
        float minX = float.MaxValue;
        float minY = float.MaxValue;
        float maxX = float.MinValue;
        float maxY = float.MinValue;
        int i = 0;
        for (int length = corners.Length; i < length; i++)
        {
            PointF point = corners[i];
            if (point.X < minX)
            {
                minX = point.X;
            }
            if (point.X > maxX)
            {
                maxX = point.X;
            }
            if (point.Y < minY)
            {
                minY = point.Y;
            }
            if (point.Y > maxY)
            {
                maxY = point.Y;
            }
        }
        switch (horizontal)
        {
            case StringAlignment.Far:
                x = (float)bounds.Width - maxX;
                break;
            case StringAlignment.Center:
                x = ((float)bounds.Width - maxX) / 2f;
                break;
            case StringAlignment.Near:
                x = 0f - minX;
                break;
        }
        switch (vertical)
        {
            case StringAlignment.Far:
                y = (float)bounds.Height - maxY;
                break;
            case StringAlignment.Center:
                y = ((float)bounds.Height - maxY) / 2f;
                break;
            case StringAlignment.Near:
                y = 0f - minY;
                break;
        }
        return new PointF(x, y);
    }

    /// <summary>
    /// Converts the rotation argument to a GDI+ angle. Values up to 90 are negated so the text
    /// turns counter-clockwise: 45 gives -45. Larger values have 90 subtracted and turn clockwise:
    /// 135 gives 45.
    /// </summary>
    private int ToAngle(int rotation)
    {
        if (rotation <= 90)
        {
            rotation = -rotation;
        }
        else
        {
            rotation -= 90;
        }
        return rotation;
    }

    /// <summary>
    /// Only the value 255 changes the text. A newline is inserted after every character, so "abc"
    /// becomes "a\nb\nc\n", including a trailing newline. Empty text stays empty.
    /// </summary>
    private string StackVertically(string text, int rotation)
    {
        if (rotation == 255)
        {
            StringBuilder stringBuilder = new StringBuilder(text);
            int count = 0;
            int position = 1;
            int length = text.Length;
            while (count < length)
            {
                stringBuilder.Insert(position, '\n');
                count++;
                position += 2;
            }
            text = stringBuilder.ToString();
        }
        return text;
    }

    /// <summary>
    /// Reaches the underlying CellFormat2 through the CellStyle and StyleWrapper casts. If Style is
    /// not a CellStyle, the "as" cast gives null and the call throws. The format is then merged and
    /// painted.
    /// </summary>
    private void FillCellBackground(MellaRio.Core.IXLSRange cell, Rectangle bounds, Graphics graphics)
    {
        CellFormat2 format = ((StyleWrapper)(cell.Style as CellStyle).Wrapped).Wrapped;
        format = styleMerger.wty(cell, format);
        FillBackground(format, bounds, graphics);
    }

    /// <summary>
    /// Empty rectangles are ignored. A pattern fills the whole cell rectangle. An unpatterned cell
    /// is filled white inside its grid lines, expanded again on each side that has a border.
    /// </summary>
    private void FillBackground(MellaRio.Core.Interfaces.IInternalAddtionalFormat format, Rectangle bounds, Graphics graphics)
    {
        if (bounds.Height <= 0 || bounds.Width <= 0)
        {
            return;
        }
        Brush brush = null;
        if (format.FillPattern != ExcelPatternType.None)
        {
            brush = CreatePatternBrush(format);
            graphics.FillRectangle(brush, bounds);
            brush.Dispose();
        }
        else
        {
            // For example, a rectangle of (0,0,64,20) becomes (1,1,63,19). This keeps the top and
            // left grid lines at 0 and the next cell's lines at 64 and 20.
            bounds.Offset(1, 1);
            bounds.Width--;
            bounds.Height--;
            MellaRio.Core.IBorders borders = format.Borders;
            bounds = ExpandForBorders(bounds, borders);
            brush = Brushes.White;
            graphics.FillRectangle(brush, bounds);
        }
    }

    /// <summary>
    /// Each side whose border style is not None gets back its pixel. The white fill then covers the
    /// grid line at that edge, so only the border line drawn later shows there.
    /// </summary>
    private Rectangle ExpandForBorders(Rectangle bounds, MellaRio.Core.IBorders borders)
    {
        if (borders[BordersLineType.EdgeLeft].LineStyle != LineStyleType.None)
        {
            bounds.Offset(-1, 0);
            bounds.Width++;
        }
        if (borders[BordersLineType.EdgeRight].LineStyle != LineStyleType.None)
        {
            bounds.Width++;
        }
        if (borders[BordersLineType.EdgeTop].LineStyle != LineStyleType.None)
        {
            bounds.Offset(0, -1);
            bounds.Height++;
        }
        if (borders[BordersLineType.EdgeBottom].LineStyle != LineStyleType.None)
        {
            bounds.Height++;
        }
        return bounds;
    }

    /// <summary>
    /// A solid pattern uses the format's Color made opaque. Every other pattern becomes a
    /// HatchBrush, with PatternColor as the foreground colour and Color as the background colour,
    /// both used as stored.
    /// </summary>
    private Brush CreatePatternBrush(MellaRio.Core.Interfaces.IInternalAddtionalFormat format)
    {
        Brush result;
        if (format.FillPattern == ExcelPatternType.Solid)
        {
            Color color = ToOpaque(format.Color);
            result = new SolidBrush(color);
        }
        else
        {
            // Pattern values that the switch does not list keep this Percent05 hatch.
            HatchStyle hatchStyle = HatchStyle.Percent05;
            switch (format.FillPattern)
            {
                case ExcelPatternType.Percent50:
                    hatchStyle = HatchStyle.Percent50;
                    break;
                case ExcelPatternType.Percent70:
                    hatchStyle = HatchStyle.Percent70;
                    break;
                case ExcelPatternType.Percent25:
                    hatchStyle = HatchStyle.Percent25;
                    break;
                case ExcelPatternType.DarkHorizontal:
                    hatchStyle = HatchStyle.DarkHorizontal;
                    break;
                case ExcelPatternType.DarkVertical:
                    hatchStyle = HatchStyle.DarkVertical;
                    break;
                case ExcelPatternType.DarkDownwardDiagonal:
                    hatchStyle = HatchStyle.DarkDownwardDiagonal;
                    break;
                case ExcelPatternType.DarkUpwardDiagonal:
                    hatchStyle = HatchStyle.DarkUpwardDiagonal;
                    break;
                case ExcelPatternType.ForwardDiagonal:
                    hatchStyle = HatchStyle.ForwardDiagonal;
                    break;
                case ExcelPatternType.Percent75:
                    hatchStyle = HatchStyle.Percent75;
                    break;
                case ExcelPatternType.Horizontal:
                    hatchStyle = HatchStyle.Horizontal;
                    break;
                case ExcelPatternType.Vertical:
                    hatchStyle = HatchStyle.Vertical;
                    break;
                case ExcelPatternType.LightDownwardDiagonal:
                    hatchStyle = HatchStyle.LightDownwardDiagonal;
                    break;
                case ExcelPatternType.LightUpwardDiagonal:
                    hatchStyle = HatchStyle.LightUpwardDiagonal;
                    break;
                case ExcelPatternType.Angle:
                    hatchStyle = HatchStyle.SmallGrid;
                    break;
                case ExcelPatternType.Percent60:
                    hatchStyle = HatchStyle.Percent60;
                    break;
                case ExcelPatternType.Percent10:
                    hatchStyle = HatchStyle.Percent10;
                    break;
                case ExcelPatternType.Percent05:
                    hatchStyle = HatchStyle.Percent05;
                    break;
            }
            result = new HatchBrush(hatchStyle, format.PatternColor, format.Color);
        }
        return result;
    }

    /// <summary>
    /// Keeps R, G and B and sets alpha to 255. For example, Color.Transparent, which is
    /// ARGB(0,255,255,255), becomes opaque white.
    /// </summary>
    private Color ToOpaque(Color color)
    {
        return Color.FromArgb(255, color.R, color.G, color.B);
    }

    /// <summary>
    /// Top maps to Near and Center to Center. Bottom, and any other value, maps to Far.
    /// </summary>
    private StringAlignment GetVerticalAlignment(MellaRio.Core.IExtendedFormat format)
    {
        StringAlignment result = StringAlignment.Far;
        switch (format.VerticalAlignment)
        {
            case VerticalAlignType.Top:
                result = StringAlignment.Near;
                break;
            case VerticalAlignType.Center:
                result = StringAlignment.Center;
                break;
        }
        return result;
    }

    /// <summary>
    /// Converts the cell's horizontal alignment to a StringAlignment. Left, Fill and Justify become
    /// Near, Right becomes Far, and both centre types become Center. Values that are not listed
    /// stay Near.
    /// </summary>
    private StringAlignment GetHorizontalAlignment(MellaRio.Core.IExtendedFormat format, MellaRio.Core.IXLSRange cell)
    {
        StringAlignment result = StringAlignment.Near;
        switch (format.HorizontalAlignment)
        {
            // General alignment follows the content. Stacked text (Rotation 255) is centred, and
            // numbers are aligned by their number format. Plain text and formula results that are
            // strings, errors or booleans go Near. Any other formula result is aligned by the
            // number format.
            case HorizontalAlignType.General:
                if (format.Rotation == 255)
                {
                    result = StringAlignment.Center;
                }
                else if (cell.HasNumber)
                {
                    result = GetNumberAlignment(format, cell);
                }
                else if (!cell.HasFormula)
                {
                    result = StringAlignment.Near;
                }
                else if (cell.FormulaStringValue != null)
                {
                    result = StringAlignment.Near;
                }
                else if (cell.HasFormulaErrorValue)
                {
                    result = StringAlignment.Near;
                }
                else if (cell.HasFormulaBoolValue)
                {
                    result = StringAlignment.Near;
                }
                else
                {
                    result = GetNumberAlignment(format, cell);
                }
                break;
            case HorizontalAlignType.Left:
            case HorizontalAlignType.Fill:
            case HorizontalAlignType.Justify:
                result = StringAlignment.Near;
                break;
            case HorizontalAlignType.Right:
                result = StringAlignment.Far;
                break;
            case HorizontalAlignType.Center:
            case HorizontalAlignType.CenterAcrossSelection:
                result = StringAlignment.Center;
                break;
        }
        return result;
    }

    /// <summary>
    /// Gets a formatter for the format's NumberFormatIndex through asrz and applies dju to the
    /// cell's numeric value. A Text result aligns Near, and anything else aligns Far.
    /// </summary>
    private StringAlignment GetNumberAlignment(MellaRio.Core.IExtendedFormat format, MellaRio.Core.IXLSRange cell)
    {
        XlsWorkbook xlsWorkbook = cell.Worksheet.Workbook as XlsWorkbook;
        NumberFormatter2 numberFormatter = xlsWorkbook.InnerFormats.asrz(format.NumberFormatIndex);
        CellFormatType cellFormatType = numberFormatter.dju(cell.NumberValue);
        return (cellFormatType == CellFormatType.Text) ? StringAlignment.Near : StringAlignment.Far;
    }

    /// <summary>
    /// The four edges are always passed on, and DrawSingleBorder skips those whose style is None.
    /// Diagonals are drawn only when ShowDiagonalLine is set. The right and bottom edges lie on the
    /// neighbour cell's left and top edges, so adjacent borders share one line.
    /// </summary>
    private void DrawBorders(MellaRio.Core.IBorders borders, Rectangle bounds, Graphics graphics, MellaRio.Core.IXLSRange cell)
    {
        MellaRio.Core.IBorder border = borders[BordersLineType.EdgeLeft];
        DrawBorderLine(borders, border, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom, graphics, cell);
        border = borders[BordersLineType.EdgeRight];
        DrawBorderLine(borders, border, bounds.Right, bounds.Top, bounds.Right, bounds.Bottom, graphics, cell);
        border = borders[BordersLineType.EdgeTop];
        DrawBorderLine(borders, border, bounds.Left, bounds.Top, bounds.Right, bounds.Top, graphics, cell);
        border = borders[BordersLineType.EdgeBottom];
        DrawBorderLine(borders, border, bounds.Left, bounds.Bottom, bounds.Right, bounds.Bottom, graphics, cell);
        border = borders[BordersLineType.DiagonalDown];
        if (border.ShowDiagonalLine)
        {
            DrawBorderLine(borders, border, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, graphics, cell);
        }
        border = borders[BordersLineType.DiagonalUp];
        if (border.ShowDiagonalLine)
        {
            DrawBorderLine(borders, border, bounds.Left, bounds.Bottom, bounds.Right, bounds.Top, graphics, cell);
        }
    }

    /// <summary>
    /// A Double style is split into two parallel lines. Every other style, including None, goes to
    /// DrawSingleBorder.
    /// </summary>
    private void DrawBorderLine(MellaRio.Core.IBorders borders, MellaRio.Core.IBorder border, int x1, int y1, int x2, int y2, Graphics graphics, MellaRio.Core.IXLSRange cell)
    {
        if (border.LineStyle == LineStyleType.Double)
        {
            DrawDoubleBorder(borders, border, x1, y1, x2, y2, graphics, cell);
        }
        else
        {
            DrawSingleBorder(border, x1, y1, x2, y2, graphics);
        }
    }

    /// <summary>
    /// The XlsBorder cast requires border to be an XlsBorder. The offset points outward from the
    /// cell for each side: for example, (-1,0) for the left edge and (0,1) for the bottom edge.
    /// Diagonals use (1,1). The inner line is drawn at the edge minus the offset and the outer line
    /// at the edge plus the offset, leaving a one-pixel gap on the edge.
    /// </summary>
    private void DrawDoubleBorder(MellaRio.Core.IBorders borders, MellaRio.Core.IBorder border, int x1, int y1, int x2, int y2, Graphics graphics, MellaRio.Core.IXLSRange cell)
    {
        int offsetX = 0;
        int offsetY = 0;
        Pen pen = CreatePen(border);
        XlsBorder xlsBorder = border as XlsBorder;
        BordersLineType borderIndex = xlsBorder.BorderIndex;
        switch (borderIndex)
        {
            case BordersLineType.EdgeLeft:
                offsetX = -1;
                offsetY = 0;
                break;
            case BordersLineType.EdgeRight:
                offsetX = 1;
                offsetY = 0;
                break;
            case BordersLineType.EdgeBottom:
                offsetX = 0;
                offsetY = 1;
                break;
            case BordersLineType.EdgeTop:
                offsetX = 0;
                offsetY = -1;
                break;
            default:
                offsetX = 1;
                offsetY = 1;
                break;
        }
        DrawInnerLine(graphics, pen, borders, borderIndex, x1, y1, x2, y2, offsetX, offsetY, cell);
        DrawOuterLine(graphics, pen, borders, borderIndex, x1, y1, x2, y2, offsetX, offsetY, cell);
    }

    /// <summary>
    /// Draws the half of a double border that lies outside the cell. The ends are adjusted from the
    /// borders of the cell across this edge, and the check is inverted relative to the inner line.
    /// </summary>
    private void DrawOuterLine(Graphics graphics, Pen pen, MellaRio.Core.IBorders borders, BordersLineType borderIndex, int x1, int y1, int x2, int y2, int offsetX, int offsetY, MellaRio.Core.IXLSRange cell)
    {
        BordersLineType firstEdge;
        BordersLineType secondEdge;
        GetAdjacentEdges(borderIndex, out firstEdge, out secondEdge);
        int startX = offsetX;
        int endX = offsetX;
        int startY = offsetY;
        int endY = offsetY;
        // The cell across the edge is found by adding the outward offset: the left edge uses
        // column - 1 in the same row.
        int row = cell.Row + offsetY;
        int column = cell.Column + offsetX;
        MellaRio.Core.IBorders neighbourBorders = cell.Worksheet[row, column].Borders;
        AdjustLineEnd(cell.Worksheet, row, column, offsetX, offsetY, ref startX, ref startY, true, neighbourBorders, secondEdge, firstEdge, true);
        AdjustLineEnd(cell.Worksheet, row, column, offsetX, offsetY, ref endX, ref endY, true, neighbourBorders, firstEdge, secondEdge, false);
        graphics.DrawLine(pen, x1 + startX, y1 + startY, x2 + endX, y2 + endY);
    }

    /// <summary>
    /// Draws the half of a double border that lies inside the cell. It uses the cell's own borders
    /// and subtracts the offsets, so it moves inward where the outer line moves outward.
    /// </summary>
    private void DrawInnerLine(Graphics graphics, Pen pen, MellaRio.Core.IBorders borders, BordersLineType borderIndex, int x1, int y1, int x2, int y2, int offsetX, int offsetY, MellaRio.Core.IXLSRange cell)
    {
        BordersLineType firstEdge;
        BordersLineType secondEdge;
        GetAdjacentEdges(borderIndex, out firstEdge, out secondEdge);
        int startX = offsetX;
        int endX = offsetX;
        int startY = offsetY;
        int endY = offsetY;
        int row = cell.Row;
        int column = cell.Column;
        MellaRio.Core.IWorksheet worksheet = cell.Worksheet;
        // The offsets are negated here, so the neighbours examined lie in the opposite direction
        // from those used by DrawOuterLine.
        AdjustLineEnd(worksheet, row, column, -offsetX, -offsetY, ref startX, ref startY, false, borders, secondEdge, firstEdge, true);
        AdjustLineEnd(worksheet, row, column, -offsetX, -offsetY, ref endX, ref endY, false, borders, firstEdge, secondEdge, false);
        graphics.DrawLine(pen, x1 - startX, y1 - startY, x2 - endX, y2 - endY);
    }

    /// <summary>
    /// Sets how far one end of a double-border line moves along the line. shiftX or shiftY is
    /// replaced by +1 or -1 depending on whether the crossing edge is double. targetRow and
    /// targetColumn are row + rowOffset and column + columnOffset, and callers fill rowOffset from
    /// their x offset and columnOffset from their y offset.
    /// </summary>
    private void AdjustLineEnd(MellaRio.Core.IWorksheet sheet, int row, int column, int rowOffset, int columnOffset, ref int shiftX, ref int shiftY, bool outer, MellaRio.Core.IBorders borders, BordersLineType neighbourEdge, BordersLineType ownEdge, bool isStart)
    {
        int targetRow = row + rowOffset;
        int targetColumn = column + columnOffset;
        MellaRio.Core.IWorkbook workbook = sheet.Workbook;
        int maxRowCount = workbook.MaxRowCount;
        int maxColumnCount = workbook.MaxColumnCount;
        // When the target cell is outside the workbook's row or column limits, the end keeps the
        // value the caller set.
        if (targetRow <= 0 || targetRow > maxRowCount)
        {
            return;
        }
        if (targetColumn <= 0 || targetColumn > maxColumnCount)
        {
            return;
        }
        MellaRio.Core.IBorders neighbourBorders = sheet[row + rowOffset, column + columnOffset].Borders;
        bool isDouble;
        // The end counts as meeting a double line if either this cell's crossing edge or the
        // neighbour's matching edge is Double.
        if (borders[ownEdge].LineStyle == LineStyleType.Double)
        {
            isDouble = true;
        }
        else
        {
            isDouble = neighbourBorders[neighbourEdge].LineStyle == LineStyleType.Double;
        }
        // The outer line reverses the result, so an end moves the opposite way from the inner
        // line's end at the same corner.
        if (outer)
        {
            isDouble = !isDouble;
        }
        int shift;
        // ownEdge equal to NoEdge always takes the second branch. Start and end ends move in
        // opposite directions, so together they lengthen or shorten the line.
        if (ownEdge != NoEdge && isDouble)
        {
            shift = isStart ? -1 : 1;
        }
        else
        {
            shift = isStart ? 1 : -1;
        }
        // Left and right edges arrive with a nonzero rowOffset, so their ends move vertically. Top
        // and bottom edges move horizontally, which keeps each shift along the line itself.
        if (columnOffset != 0)
        {
            shiftX = shift;
        }
        else if (rowOffset != 0)
        {
            shiftY = shift;
        }
    }

    /// <summary>
    /// A vertical edge gets top and bottom as its crossing edges, and a horizontal edge gets left
    /// and right. Any other edge gets NoEdge for both.
    /// </summary>
    private void GetAdjacentEdges(BordersLineType borderIndex, out BordersLineType firstEdge, out BordersLineType secondEdge)
    {
        firstEdge = NoEdge;
        secondEdge = NoEdge;
        switch (borderIndex)
        {
            case BordersLineType.EdgeLeft:
            case BordersLineType.EdgeRight:
                firstEdge = BordersLineType.EdgeTop;
                secondEdge = BordersLineType.EdgeBottom;
                break;
            case BordersLineType.EdgeTop:
            case BordersLineType.EdgeBottom:
                firstEdge = BordersLineType.EdgeLeft;
                secondEdge = BordersLineType.EdgeRight;
                break;
        }
    }

    /// <summary>
    /// The pen is created per line and disposed straight away.
    /// </summary>
    private void DrawSingleBorder(MellaRio.Core.IBorder border, int x1, int y1, int x2, int y2, Graphics graphics)
    {
        if (border.LineStyle != LineStyleType.None)
        {
            using (Pen pen = CreatePen(border))
            {
                graphics.DrawLine(pen, x1, y1, x2, y2);
            }
        }
    }

    /// <summary>
    /// The pen combines the border's opaque colour with the width and dash pattern from the two
    /// mappings below.
    /// </summary>
    private Pen CreatePen(MellaRio.Core.IBorder border)
    {
        Color color = ToOpaque(border.Color);
        Pen pen = new Pen(color, GetLineWidth(border));
        pen.DashStyle = GetDashStyle(border);
        return pen;
    }

    /// <summary>
    /// Medium and slanted variants share the dash pattern of their thin forms, and Hair is solid
    /// but thinner. Unlisted styles, such as None, stay Solid.
    /// </summary>
    private DashStyle GetDashStyle(MellaRio.Core.IBorder border)
    {
        DashStyle dashStyle = DashStyle.Solid;
        switch (border.LineStyle)
        {
            case LineStyleType.Thin:
            case LineStyleType.Medium:
            case LineStyleType.Thick:
            case LineStyleType.Double:
            case LineStyleType.Hair:
                dashStyle = DashStyle.Solid;
                break;
            case LineStyleType.Dotted:
                dashStyle = DashStyle.Dot;
                break;
            case LineStyleType.DashDot:
            case LineStyleType.MediumDashDot:
            case LineStyleType.SlantedDashDot:
                dashStyle = DashStyle.DashDot;
                break;
            case LineStyleType.DashDotDot:
            case LineStyleType.MediumDashDotDot:
                dashStyle = DashStyle.DashDotDot;
                break;
            case LineStyleType.Dashed:
            case LineStyleType.MediumDashed:
                dashStyle = DashStyle.Dash;
                break;
        }
        return dashStyle;
    }

    /// <summary>
    /// Thin-family styles are 1 pixel, medium styles 2, Thick 3 and Hair 0.5. Any style not listed
    /// gets 0.
    /// </summary>
    private float GetLineWidth(MellaRio.Core.IBorder border)
    {
        float result = 0f;
        switch (border.LineStyle)
        {
            case LineStyleType.Thin:
            case LineStyleType.Dashed:
            case LineStyleType.Dotted:
            case LineStyleType.Double:
            case LineStyleType.DashDot:
            case LineStyleType.DashDotDot:
            case LineStyleType.SlantedDashDot:
                result = 1f;
                break;
            case LineStyleType.Medium:
            case LineStyleType.MediumDashed:
            case LineStyleType.MediumDashDot:
            case LineStyleType.MediumDashDotDot:
                result = 2f;
                break;
            case LineStyleType.Thick:
                result = 3f;
                break;
            case LineStyleType.Hair:
                result = 0.5f;
                break;
        }
        return result;
    }

    /// <summary>
    /// Creates the empty target image. Any type other than Bitmap or Metafile throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private Image CreateImage(int width, int height, ImageType imageType, Stream stream, EmfType emfType)
    {
        Image result = null;
        switch (imageType)
        {
            case ImageType.Bitmap:
                result = new Bitmap(width, height);
                break;
            case ImageType.Metafile:
                // With no stream, the metafile records into a new MemoryStream that the Metafile
                // uses.
                if (stream == null)
                {
                    stream = new MemoryStream();
                }
                // A Metafile needs a reference device context. A temporary bitmap of the same size
                // supplies one, and its HDC is released as soon as the Metafile has been
                // constructed.
                using (Bitmap reference = new Bitmap(width, height))
                {
                    using (Graphics graphics = Graphics.FromImage(reference))
                    {
                        IntPtr hdc = graphics.GetHdc();
                        Rectangle frameRect = new Rectangle(0, 0, width, height);
                        result = new Metafile(stream, hdc, frameRect, MetafileFrameUnit.Pixel, emfType);
                        graphics.ReleaseHdc();
                    }
                }
                break;
            default:
                throw new ArgumentOutOfRangeException("imageType");
        }
        return result;
    }

    /// <summary>
    /// Builds a bitmap sized from the same nwg row and column values as RenderImage and fills it
    /// white. No cell content is drawn.
    /// </summary>
    private Image CreateBlankImage(int firstRow, int firstColumn, int lastRow, int lastColumn, GridMetrics rowHeights, GridMetrics columnWidths)
    {
        int height = rowHeights.nwg(firstRow, lastRow);
        int width = columnWidths.nwg(firstColumn, lastColumn);
        Image image = new Bitmap(width, height);
        using (Graphics graphics = Graphics.FromImage(image))
        {
            graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, width, height));
        }
        return image;
    }
}
