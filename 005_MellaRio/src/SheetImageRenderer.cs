/*
 * Draws a rectangular block of worksheet cells onto a GDI+ bitmap or an enhanced metafile and
 * returns it, and can also write the result to a stream. RenderSheetImage measures the block with
 * two AxisMetrics objects, one built on the sheet's row heights and one on its column widths,
 * creates the drawing surface and passes it to RenderRegion. RenderRegion paints in a fixed order:
 * white fill, grid lines, cell backgrounds, merged-range backgrounds, unmerged cell text with
 * borders, merged-range content and then pictures, so each later layer covers the earlier ones.
 * Cell text can spill into blank neighbouring columns, rotated text is placed with a matrix
 * transform, and a double border is drawn as two offset lines whose ends are adjusted from the
 * borders of neighbouring cells.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Imaging;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System.IO;

/// <summary>
/// Represents the render object to image.
/// </summary>
internal partial class SheetImageRenderer
{
    /// <summary>
    /// One resolver is shared by every render on this instance; both FillCellBackground and
    /// DrawCellContent pass the cell's raw format through its zfx call before using it.
    /// </summary>
    private StyleResolver styleResolver = new StyleResolver();

    #region public function
    /// <summary>
    /// Creates an image from the worksheet range.
    /// </summary>
    /// <param name="firstRow">The first row index.</param>
    /// <param name="firstColumn">The first column index.</param>
    /// <param name="lastRow">The last row index.</param>
    /// <param name="lastColumn">The last column index.</param>
    /// <returns>The image of worksheet range.</returns>
    public Image RenderImage(XlsWorksheet sheet,
        int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        // A null stream means the bitmap is only returned, because RenderSheetImage saves a bitmap
        // only when a stream is given.
        return RenderToStream(sheet, firstRow, firstColumn, lastRow, lastColumn,
            ImageType.Bitmap, null);
    }

    /// <summary>
    /// Creates a <see cref="Metafile">Metafile</see> from the worksheet range.
    /// </summary>
    /// <param name="firstRow">The first row index.</param>
    /// <param name="firstColumn">The first column index.</param>
    /// <param name="lastRow">The last row index.</param>
    /// <param name="lastColumn">The last column index.</param>
    /// <param name="type">The <see cref="EmfType">EmfType</see> of <see cref="Metafile">Metafile</see>.</param>
    /// <param name="stream">A stream used to storage generated Metafile.</param>
    /// <returns>The image of worksheet range.</returns>
    public Image RenderMetafile(XlsWorksheet sheet,
        int firstRow, int firstColumn, int lastRow, int lastColumn,
        System.Drawing.Imaging.EmfType type, Stream stream)
    {
        // The metafile records straight into the given stream while it is drawn, so no Save call
        // follows for this type.
        return RenderSheetImage(sheet, firstRow, firstColumn, lastRow, lastColumn,
            ImageType.Metafile, stream, type);
    }

    /// <summary>
    /// Creates an image from the worksheet range.
    /// </summary>
    /// <param name="firstRow">The first row index.</param>
    /// <param name="firstColumn">The first column index.</param>
    /// <param name="lastRow">The last row index.</param>
    /// <param name="lastColumn">The last column index.</param>
    /// <param name="type">The <see cref="MellaRio.ImageType">ImageType</see>.</param>
    /// <param name="stream">A stream used to storage generated image.</param>
    /// <returns>The image of worksheet range.</returns>
    public Image RenderToStream(XlsWorksheet sheet,
        int firstRow, int firstColumn, int lastRow, int lastColumn, ImageType type, Stream stream)
    {
        // EmfOnly is passed here, but CreateImage uses the EMF type only when a metafile is
        // requested, so bitmap output ignores it.
        return RenderSheetImage(sheet, firstRow, firstColumn, lastRow, lastColumn,
            type, stream, EmfType.EmfOnly);
    }

    /// <summary>
    /// Both image dimensions come from the pud value over the inclusive index span, which is the
    /// same measure RenderRegion and the painters use for cell origins, so cell rectangles fit
    /// inside the surface.
    /// </summary>
    public Image RenderSheetImage(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, MellaRio.ImageType type, System.IO.Stream stream, System.Drawing.Imaging.EmfType enmType)
    {
        AxisMetrics rowTransform = new AxisMetrics(sheet.GetRowHeightPixels);
        AxisMetrics columnTransform = new AxisMetrics(sheet.GetColumnWidthPixels);
        int totalHeight = rowTransform.pud(firstRow, lastRow);
        int totalWidth = columnTransform.pud(firstColumn, lastColumn);
        // The surface has to exist before RenderRegion runs, and for a metafile it is already tied
        // to the stream at this point.
        Image image = CreateImage(totalWidth, totalHeight, type, stream, enmType);
        RenderRegion(image, sheet, firstRow, firstColumn, lastRow, lastColumn, rowTransform, columnTransform, totalWidth, totalHeight);
        switch (type)
        {
            // Only a bitmap needs an explicit save; a metafile has already written its records
            // into its stream.
            case ImageType.Bitmap:
                if (stream == null)
                    break;
                System.Drawing.Imaging.ImageFormat format = image.RawFormat;
                // A Bitmap built in memory reports MemoryBmp as its raw format, and GDI+ has no
                // encoder for that format, so it is saved as an ordinary BMP instead.
                if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.MemoryBmp))
                    format = System.Drawing.Imaging.ImageFormat.Bmp;
                image.Save(stream, format);
                break;
        }
        return image;
    }
    #endregion

    #region private function

    /// <summary>
    /// Renders the worksheet region to the image with the given width and the given height
    /// </summary>
    /// <param name="image">the given image to draw. </param>
    /// <param name="sheet">the worksheet which will be drawn.</param>
    /// <param name="firstRow">the first row.</param>
    /// <param name="firstColumn">the first column.</param>
    /// <param name="lastRow">the last row.</param>
    /// <param name="lastColumn">the last column.</param>
    /// <param name="rowTransform">the row height.</param>
    /// <param name="columnTransform">the column width.</param>
    /// <param name="width">the total width of the region</param>
    /// <param name="height">the total height of the region.</param>
    private void RenderRegion(Image image, MellaRio.Core.Spreadsheet.XlsWorksheet sheet,
        int firstRow, int firstColumn, int lastRow, int lastColumn,
        AxisMetrics rowTransform, AxisMetrics columnTransform, int width, int height)
    {
        // The Graphics object is disposed in the finally block even when a painter throws; for a
        // metafile, disposing it is also what ends the recording.
        Graphics graphics = Graphics.FromImage(image);
        try
        {
            // The white fill is the base layer that every later step draws over, and it covers the
            // whole surface so an empty sheet still gives a white image.
            graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, width, height));

            // Grid lines go down before the cell backgrounds. FillBackground insets a pattern-free
            // fill by one pixel on the top and left, so the grid stays visible except on edges
            // where the cell has a border.
            this.DrawGridLines(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rowTransform, columnTransform, width, height);
            this.ForEachCell(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rowTransform, columnTransform, new CellPainter(FillCellBackground));
            this.ForEachMergedRange(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rowTransform, columnTransform, new SheetPainter(PaintMergedBackground));
            // Unmerged cells get their text and borders here, after every background, so text that
            // spills into a neighbour is not covered by that neighbour's fill; merged cells are
            // skipped and drawn in the next pass.
            this.DrawCellTexts(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rowTransform, columnTransform);
            this.ForEachMergedRange(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rowTransform, columnTransform, new SheetPainter(PaintMergedContent));

            // Pictures are drawn last, so they sit on top of text, borders and fills.
            this.DrawPictures(sheet, graphics, firstRow, firstColumn, lastRow, lastColumn, rowTransform, columnTransform);

        }
        finally
        {
            if (graphics != null)
                graphics.Dispose();
        }
    }

    /// <summary>
    /// Painter called once for each merged range, given the origin row and column of the block so
    /// it can turn sheet positions into image coordinates.
    /// </summary>
    private delegate void SheetPainter(XlsWorksheet sheet, MergeCellsRecord.CellRange2 mergedRange, int firstRow, int firstColumn, Graphics graphics, AxisMetrics rowTransform, AxisMetrics columnTransform);

    /// <summary>
    /// Painter called once for each cell, given the cell and its pixel rectangle inside the image.
    /// </summary>
    private delegate void CellPainter(IXLSRange range, Rectangle rect, Graphics graphics);

    /// <summary>
    /// For every cells, invoke the function.
    /// </summary>
    /// <param name="sheet">the worksheet</param>
    /// <param name="firstRow">the first row</param>
    /// <param name="firstColumn">the first column</param>
    /// <param name="lastRow">the last row</param>
    /// <param name="lastColumn">the last column</param>
    /// <param name="graphics">the graphics context</param>
    /// <param name="rowTransform">the rows collection</param>
    /// <param name="columnTransform">the columns collection</param>
    /// <param name="action">the action invoked</param>
    private void ForEachCell(
        MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int firstRow,
        int firstColumn, int lastRow, int lastColumn, Graphics graphics,
        AxisMetrics rowTransform, AxisMetrics columnTransform, CellPainter action)
    {
        // Rows whose height is zero or less are skipped entirely, but zero-width columns are still
        // passed to the action, which must cope with an empty rectangle (FillBackground returns
        // early for one).
        int y = 0, width, height;
        // A single range object is moved to each cell in turn with ResetRowColumn, so an action
        // that kept the reference would see it point at later cells.
        MigrantRange range = new MigrantRange(sheet.AppImplementation, sheet);
        for (int i = firstRow; i <= lastRow; i++)
        {
            // The row's top edge is the pud value from firstRow to the row above, so the first row
            // starts at y = 0.
            y = rowTransform.pud(firstRow, i - 1);
            height = rowTransform.pue(i);
            if (height <= 0) continue;

            for (int x = firstColumn; x <= lastColumn; x++)
            {
                // The left edge is found the same way on the column axis, so column firstColumn
                // starts at x = 0.
                int left = columnTransform.pud(firstColumn, x - 1);
                range.ResetRowColumn(i, x);
                width = columnTransform.pue(x);

                Rectangle rect = new Rectangle(left, y, width, height);
                action(range, rect, graphics);
            }
        }
    }

    /// <summary>
    /// Draws all cells's foreground value and rectangle.
    /// </summary>
    /// <param name="sheet">the worksheet</param>
    /// <param name="firstRow">the first row</param>
    /// <param name="firstColumn">the first column</param>
    /// <param name="lastRow">the last row</param>
    /// <param name="lastColumn">the last column</param>
    /// <param name="graphics">the graphics context</param>
    /// <param name="rowTransform">the rows collection</param>
    /// <param name="columnTransform">the columns collection</param>
    private void DrawCellTexts(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int firstRow,
        int firstColumn, int lastRow, int lastColumn, Graphics graphics,
        AxisMetrics rowTransform, AxisMetrics columnTransform)
    {
        int y = 0, height, width;
        // The second range object is scratch space for CalculateTextRect to probe neighbouring
        // cells, which leaves the main range on the cell being drawn.
        MigrantRange range = new MigrantRange(sheet.AppImplementation, sheet);
        MigrantRange adjacentRange = new MigrantRange(sheet.AppImplementation, sheet);

        for (int i = firstRow; i <= lastRow; i++)
        {
            y = rowTransform.pud(firstRow, i - 1);
            height = rowTransform.pue(i);
            if (height <= 0) continue;

            for (int x = firstColumn; x <= lastColumn; x++)
            {
                int left = columnTransform.pud(firstColumn, x - 1);
                range.ResetRowColumn(i, x);
                // Cells inside a merged range are left to the merged-content pass in RenderRegion,
                // so they are not drawn twice here.
                if (range.HasMerged)
                    continue;

                width = columnTransform.pue(x);
                if (width <= 0)
                    continue;

                // The cell's own rectangle is kept apart from the text rectangle because borders
                // must stay on the cell's edges even when the text spills wider.
                Rectangle originRect = new Rectangle(left, y, width, height);
                // The rectangle returned here may span several columns when the text overflows
                // into blank neighbours.
                Rectangle rect = CalculateTextRect(range, originRect, columnTransform,
                    firstColumn, adjacentRange);
                DrawCell(range, originRect, rect, graphics);
            }
        }
    }

    /// <summary>
    /// Calculates the rectangle of a cell text that overflows into the empty neighbouring cells.
    /// </summary>
    /// <param name="range">the cell</param>
    /// <param name="originRect">the cell rectangle</param>
    /// <param name="columnTransform">the columns collection</param>
    /// <param name="firstColumn">the first column</param>
    /// <param name="adjacentRange">the range used to visit the neighbouring cells</param>
    /// <returns>the rectangle available to the text</returns>
    private Rectangle CalculateTextRect(IXLSRange range, Rectangle originRect,
        AxisMetrics columnTransform, int firstColumn, MigrantRange adjacentRange)
    {
        // The cell's own rectangle is returned unchanged for blank cells, wrapped text, and cells
        // that have neither a string nor a formula string result, so numbers never overflow.
        Rectangle rect = originRect;
        if (range.IsBlank || range.IsWrapText)
            return rect;
        if (!range.HasString && range.FormulaStringValue == null)
            return rect;

        int row = range.Row;
        int column = range.Column;
        int current = column;
        XlsWorksheet sheet = range.Worksheet as XlsWorksheet;
        int maxColumn = sheet.ParentWorkbook.MaxColumnCount;
        // The text is measured with qz, and only the width of the result is used to decide on
        // overflow.
        SizeF size = sheet.qz(range, false, false);
        int availableWidth = columnTransform.pue(column);
        int textWidth = (int)size.Width;
        // Text that fits in its own column keeps the cell rectangle.
        if (textWidth <= availableWidth)
            return rect;

        // Right-aligned text grows to the left, step -1; any other alignment grows to the right.
        int step = 1;
        if (range.Style.HorizontalAlignment == HorizontalAlignType.Right)
            step = -1;

        adjacentRange.ResetRowColumn(row, current + step);
        // Columns are added one at a time while the next neighbour is blank, the column stays
        // within 1 to the workbook's column limit, and the text is still wider than the space so
        // far. For example, text 150 px wide in 64 px columns takes the first neighbour (128 px),
        // then the second (192 px), and stops with current two columns away.
        while (adjacentRange.IsBlank && current < maxColumn && current > 0 && textWidth > availableWidth)
        {
            availableWidth += columnTransform.pue(adjacentRange.Column);
            current += step;
            adjacentRange.ResetRowColumn(row, current + step);
        }

        // Min and Max make the span work for both directions, so a leftward overflow has its start
        // and end columns swapped into order.
        int startColumn = Math.Min(current, range.Column);
        int endColumn = Math.Max(current, range.Column);
        // The left edge and width are measured from firstColumn with pud, the same way as the cell
        // rectangles, so the wide rectangle lines up with the grid.
        int left = columnTransform.pud(firstColumn, startColumn - 1);
        int width = columnTransform.pud(startColumn, endColumn);
        rect = new Rectangle(left, originRect.Y, width, originRect.Height);
        return rect;
    }

    /// <summary>
    /// Draws the grid lines.
    /// </summary>
    /// <param name="sheet">the worksheet</param>
    /// <param name="firstRow">the first row</param>
    /// <param name="firstColumn">the first column</param>
    /// <param name="lastRow">the last row</param>
    /// <param name="lastColumn">the last column</param>
    /// <param name="graphics">the graphics context</param>
    /// <param name="rowTransform">the rows collection</param>
    /// <param name="columnTransform">the columns collection</param>
    /// <param name="width">the total width of the region</param>
    /// <param name="height">the total height of the region</param>
    private void DrawGridLines(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int firstRow,
        int firstColumn, int lastRow, int lastColumn, Graphics graphics,
        AxisMetrics rowTransform, AxisMetrics columnTransform, int width, int height)
    {
        // Hidden grid lines leave the white background as it is.
        if (!sheet.GridLinesVisible)
            return;

        Pen pen;
        // Pens.LightGray is a shared system pen, which must not be disposed; only a pen built from
        // the palette colour is disposed at the end.
        if (sheet.DefaultGridlineColor)
            pen = Pens.LightGray;
        else
            pen = new Pen(sheet.Workbook.GetPaletteColor(sheet.GridLineColor));

        // The top and left outer lines are drawn first; after that each line sits at the running
        // total of pue values, that is, at the bottom edge of each row or the right edge of each
        // column.
        graphics.DrawLine(pen, 0, 0, width, 0);
        int y = 0;
        for (int i = firstRow; i <= lastRow; i++)
        {
            // A hidden row gives 0 here, so its line falls on the previous one and the row
            // collapses.
            y += rowTransform.pue(i);
            graphics.DrawLine(pen, 0, y, width, y);
        }

        graphics.DrawLine(pen, 0, 0, 0, height);
        int x = 0;
        for (int i = firstColumn; i <= lastColumn; i++)
        {
            x += columnTransform.pue(i);
            graphics.DrawLine(pen, x, 0, x, height);
        }

        // Tested again so that only the pen created above is disposed, never the shared LightGray
        // pen.
        if (!sheet.DefaultGridlineColor)
            pen.Dispose();
    }

    /// <summary>
    /// Draws pictures.
    /// </summary>
    /// <param name="sheet">the worksheet</param>
    /// <param name="graphics">the graphics context</param>
    /// <param name="firstRow">the first row</param>
    /// <param name="firstColumn">the first column</param>
    /// <param name="lastRow">the last row</param>
    /// <param name="lastColumn">the last column</param>
    /// <param name="rowTransform">the rows collection</param>
    /// <param name="columnTransform">the columns collection</param>
    private void DrawPictures(MellaRio.Core.Spreadsheet.XlsWorksheet sheet,
        Graphics graphics, int firstRow, int firstColumn, int lastRow,
        int lastColumn, AxisMetrics rowTransform, AxisMetrics columnTransform)
    {
        if (sheet.HasPictures)
        {
            IPictures pictures = sheet.Pictures;
            // The block's edges are found with the single-argument pud overload on the index just
            // before the first row and column and on the last ones, and picture positions are
            // compared in those same units.
            int left = columnTransform.pud(firstColumn - 1);
            int top = rowTransform.pud(firstRow - 1);
            int right = columnTransform.pud(lastColumn);
            int bottom = rowTransform.pud(lastRow);

            for (int i = 0, max = pictures.Count; i < max; i++)
            {
                IPictureShape picture = pictures[i];
                // A picture is skipped only when it lies wholly above, below, left of or right of
                // the block; one that partly overlaps is drawn, and GDI+ clips the part outside
                // the image.
                if (picture.Top > bottom || picture.Top + picture.Height < top)
                    continue;
                if (picture.Left > right || picture.Left + picture.Width < left)
                    continue;

                Rectangle rect = new Rectangle(picture.Left, picture.Top, picture.Width, picture.Height);
                // Offsetting by the block's top-left moves the picture from sheet coordinates into
                // image coordinates; a picture that starts before the block gets a negative
                // origin.
                rect.Offset(-left, -top);
                graphics.DrawImage(picture.Picture, rect);
            }
        }
    }

    /// <summary>
    /// draws the cell text and borders.
    /// </summary>
    /// <param name="range">the range</param>
    /// <param name="originRect">the origin rectangle</param>
    /// <param name="rect">the calculate rectangle</param>
    /// <param name="graphics">the graphics context</param>
    private void DrawCell(
        MigrantRange range, Rectangle originRect,
        Rectangle rect, Graphics graphics)
    {
        if (range == null)
            throw new ArgumentNullException("range");
        if (graphics == null)
            throw new ArgumentNullException("graphics");
        // The cell's extended-format index is looked up in the workbook's format table with lge,
        // and the result goes to DrawCellContent, which resolves it further.
        int xfi = range.ExtendedFormatIndex;
        CellFormat3 xf = range.Workbook.InnerExtFormats.lge(xfi);
        this.DrawCellContent(xf, range, originRect, rect, graphics);
    }

    private void DrawCellContent(
        CellFormat3 exFormat, IXLSRange range, Rectangle originRect,
        Rectangle rect, Graphics graphics)
    {
        // The format read from the table is replaced by the one returned from zfx, and all font,
        // alignment and border decisions below use that result.
        exFormat = styleResolver.zfx(range, exFormat);
        IFont excelFont = exFormat.__n5feceb66ffc86f38d952786c();
        // The font colour's alpha is forced to 255 so that a colour with a zero alpha still draws.
        Color color = ToOpaque(excelFont.Color);
        Brush brush = new SolidBrush(color);

        StringFormatFlags flags = 0;

        // Unless the format's wrap flag is set, NoWrap keeps the text on one line, which is what
        // lets CalculateTextRect widen the rectangle for overflow.
        if (!exFormat.__nf74efabef12ea619e30b79bd())
            flags = StringFormatFlags.NoWrap;

        StringFormat format = new StringFormat(flags);
        format.Alignment = GetHorizontalAlignment(exFormat, range);
        format.LineAlignment = GetVerticalAlignment(exFormat);
        format.Trimming = StringTrimming.None;

        // The displayed text is the cell's NumberText; when the value passed as the angle is 255,
        // InsertLineBreaks puts each character on its own line.
        string text = range.NumberText;
        text = InsertLineBreaks(text, exFormat.__nbbb965ab0c80d6538cf2184b());
        Font font = excelFont.GenerateNativeFont();
        // Long numeric text is rewritten without exponent notation only when the number-format
        // value equals the string produced by RecordTableEnumerator.b.
        if (exFormat.__n41cfc0d1f2d127b04555b724() == RecordTableEnumerator.b("", 3))
            text = ResolveScientificNotation(text);

        // The values 255 and 0 are drawn straight into the rectangle; any other value goes through
        // the rotated-text path.
        if (exFormat.__nbbb965ab0c80d6538cf2184b() == 255 || exFormat.__nbbb965ab0c80d6538cf2184b() == 0)
            graphics.DrawString(text, font, brush, rect, format);
        else
            DrawRotatedText(rect, exFormat, range, text, graphics, font, brush, format);

        brush.Dispose();
        // Borders are drawn on originRect, the cell's own edges, not on the overflow rectangle.
        DrawBorders(exFormat.__n02d20bbd7e394ad5999a4ceb(), originRect, graphics, range);
    }

    /// <summary>
    /// Resolve the scientific notation.
    /// </summary>
    /// <param name="text">the text which represent number.</param>
    /// <returns>the string which does not use the scientific notation</returns>
    private string ResolveScientificNotation(string text)
    {
        double number;
        // Text that does not parse as a double, or that is 12 characters or shorter once trimmed,
        // is returned unchanged.
        if (!double.TryParse(text, out number))
            return text;

        if (text.Trim().Length <= 12)
            return text;

        // The number of digits before the point in the first 12 characters sets the pattern: for
        // "1234.5678901234" dotIndex is 4, giving "####.000000", so the result has 6 decimal
        // places. With no point, dotIndex is -1 and the pattern is "." followed by 11 zeros.
        string value = text.Substring(0, 12);
        int dotIndex = value.IndexOf('.');

        string left = "";
        string right = "";
        for (int i = 0; i < dotIndex; ++i)
            left += "#";

        for (int i = 0; i < 10 - dotIndex; ++i)
            right += "0";

        string result = number.ToString(left + "." + right);

        return result;
    }

    /// <summary>
    /// For the value 255, a newline is put after every character, so the text reads top to bottom:
    /// "ab" becomes "a\nb\n", because each insert moves the next slot two places on. Any other
    /// value returns the text unchanged.
    /// </summary>
    private string InsertLineBreaks(string text, int angle)
    {
        if (angle == 255)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(text);
            for (int i = 0, index = 1, max = text.Length; i < max; ++i, index += 2)
            {
                sb.Insert(index, '\n');
            }
            text = sb.ToString();
        }
        return text;
    }

    private void FillCellBackground(IXLSRange range, Rectangle rect, Graphics graphics)
    {
        // The style is unwrapped through CellStyle and RangeStyle to reach the underlying
        // CellFormat3; these casts throw if the style is of another type.
        CellFormat3 xf = ((RangeStyle)(range.Style as CellStyle).Wrapped).Wrapped;
        // Resolved through zfx before filling, the same way DrawCellContent resolves formats for
        // text.
        CellFormat3 xf2 = styleResolver.zfx(range, xf);
        this.FillBackground(xf2, rect, graphics);
    }

    private void FillBackground(IInternalAddtionalFormat format, Rectangle rect, Graphics graphics)
    {
        // Empty rectangles, for example zero-width columns passed on by ForEachCell, are not
        // filled.
        if (rect.Height <= 0 || rect.Width <= 0)
            return;

        Brush brush;
        // A cell with no pattern is still painted white. The fill is inset by one pixel on the top
        // and left and then grown back on each edge that has a border. For example, (10,20,64,20)
        // becomes (11,21,63,19), and a left border makes it (10,21,64,19), so grid lines show only
        // where there is no border.
        if (format.FillPattern == ExcelPatternType.None)
        {
            rect.Offset(1, 1);
            rect.Width -= 1;
            rect.Height -= 1;
            IBorders borders = format.Borders;
            rect = ExtendForBorders(rect, borders);

            brush = Brushes.White;
            graphics.FillRectangle(brush, rect);
            return;
        }

        // Patterned and solid fills cover the whole rectangle, grid lines included, and the brush
        // created for them is disposed once used.
        brush = CreateBrush(format);
        graphics.FillRectangle(brush, rect);
        brush.Dispose();
    }

    /// <summary>
    /// extends the rectangle on every edge which has a border line.
    /// </summary>
    /// <param name="rect">the rectangle which will be resized.</param>
    /// <param name="borders">the cell border.</param>
    /// <returns>a new rectangle.</returns>
    private Rectangle ExtendForBorders(Rectangle rect, IBorders borders)
    {
        // Left and top borders move the origin back by one and widen or heighten the rectangle by
        // one; right and bottom borders only widen or heighten it.
        if (borders[BordersLineType.EdgeLeft].LineStyle != LineStyleType.None)
        {
            rect.Offset(-1, 0);
            rect.Width += 1;
        }

        if (borders[BordersLineType.EdgeTop].LineStyle != LineStyleType.None)
        {
            rect.Offset(0, -1);
            rect.Height += 1;
        }

        if (borders[BordersLineType.EdgeRight].LineStyle != LineStyleType.None)
        {
            rect.Width += 1;
        }

        if (borders[BordersLineType.EdgeBottom].LineStyle != LineStyleType.None)
        {
            rect.Height += 1;
        }
        return rect;
    }

    private Brush CreateBrush(IInternalAddtionalFormat format)
    {
        Brush brush = null;

        // A solid fill uses the cell colour made fully opaque.
        if (format.FillPattern == ExcelPatternType.Solid)
        {
            Color color = ToOpaque(format.Color);
            brush = new SolidBrush(color);
            return brush;
        }

        // Patterns with no case below keep the Percent05 hatch, and Angle is drawn as SmallGrid.
        HatchStyle style = HatchStyle.Percent05;
        switch (format.FillPattern)
        {
            case ExcelPatternType.Percent05:
                style = HatchStyle.Percent05;
                break;
            case ExcelPatternType.Percent10:
                style = HatchStyle.Percent10;
                break;
            case ExcelPatternType.Percent25:
                style = HatchStyle.Percent25;
                break;
            case ExcelPatternType.Percent50:
                style = HatchStyle.Percent50;
                break;
            case ExcelPatternType.Percent60:
                style = HatchStyle.Percent60;
                break;
            case ExcelPatternType.Percent70:
                style = HatchStyle.Percent70;
                break;
            case ExcelPatternType.Percent75:
                style = HatchStyle.Percent75;
                break;
            case ExcelPatternType.DarkDownwardDiagonal:
                style = HatchStyle.DarkDownwardDiagonal;
                break;
            case ExcelPatternType.DarkHorizontal:
                style = HatchStyle.DarkHorizontal;
                break;
            case ExcelPatternType.DarkVertical:
                style = HatchStyle.DarkVertical;
                break;
            case ExcelPatternType.DarkUpwardDiagonal:
                style = HatchStyle.DarkUpwardDiagonal;
                break;
            case ExcelPatternType.ForwardDiagonal:
                style = HatchStyle.ForwardDiagonal;
                break;
            case ExcelPatternType.Horizontal:
                style = HatchStyle.Horizontal;
                break;
            case ExcelPatternType.LightDownwardDiagonal:
                style = HatchStyle.LightDownwardDiagonal;
                break;
            case ExcelPatternType.LightUpwardDiagonal:
                style = HatchStyle.LightUpwardDiagonal;
                break;
            case ExcelPatternType.Angle:
                style = HatchStyle.SmallGrid;
                break;
            case ExcelPatternType.Vertical:
                style = HatchStyle.Vertical;
                break;
        }

        // In HatchBrush the pattern colour is the foreground and the cell colour the background;
        // unlike the solid case, these colours are not made opaque.
        brush = new HatchBrush(style, format.PatternColor, format.Color);
        return brush;
    }

    /// <summary>
    /// Makes the color fully opaque.
    /// </summary>
    /// <param name="color">the color.</param>
    /// <returns>the color whose A is 255.</returns>
    private Color ToOpaque(Color color)
    {
        // Only the alpha channel changes; red, green and blue are kept.
        return Color.FromArgb(255, color.R, color.G, color.B);
    }

    /// <summary>
    /// Gets the vertical string alignment.
    /// </summary>
    private StringAlignment GetVerticalAlignment(IExtendedFormat format)
    {
        StringAlignment alignment = 0;

        VerticalAlignType aligntype = format.VerticalAlignment;
        switch (aligntype)
        {
            case VerticalAlignType.Top:
                alignment = StringAlignment.Near;
                break;

            case VerticalAlignType.Center:
                alignment = StringAlignment.Center;
                break;

            // Bottom and any alignment not listed above, such as a justify or distributed value,
            // both map to Far.
            case VerticalAlignType.Bottom:
            default:
                alignment = StringAlignment.Far;
                break;
        }
        return alignment;
    }

    /// <summary>
    /// draws the rotated text
    /// </summary>
    private void DrawRotatedText(Rectangle rect, CellFormat3 format, IXLSRange range, string text, Graphics graphics,
        Font font, Brush brush, StringFormat stringFormat)
    {
        // The saved state is restored at the end, so the rotation matrix set below does not carry
        // over to the next cell.
        GraphicsState state = graphics.Save();

        int originX = rect.X;
        int originY = rect.Y;

        Matrix rotateMtx = new Matrix();
        // The format value is turned into a GDI+ angle, where positive angles turn clockwise on
        // screen.
        int angle = ToDrawingAngle(format.__nbbb965ab0c80d6538cf2184b());

        XlsWorksheet sheet = range.Worksheet as XlsWorksheet;
        // The unrotated text size from qz is used to find where the rotated text box lands.
        SizeF size = sheet.qz(range, false, false);

        PointF originPoint = new PointF(rect.X, rect.Y);
        // The rotation pivots on the rectangle's top-left corner, so the text turns about the
        // cell's origin.
        rotateMtx.RotateAt(angle, originPoint);

        PointF[] points = new PointF[] { originPoint };
        rotateMtx.TransformPoints(points);
        originX = (int)Math.Round(points[0].X);
        originY = (int)Math.Round(points[0].Y);

        // The four corners of the measured box, rotated about (0,0), give the extent of the
        // rotated text relative to the pivot.
        points = GetRotatedCorners(size, format.__nbbb965ab0c80d6538cf2184b());
        PointF vector = GetAlignmentOffset(points, rect, stringFormat.Alignment, stringFormat.LineAlignment);
        // MatrixOrder.Append applies the alignment shift after the rotation, so it moves the text
        // along the screen axes and not along the rotated ones.
        rotateMtx.Translate(vector.X, vector.Y, MatrixOrder.Append);

        graphics.Transform = rotateMtx;
        graphics.DrawString(text, font, brush, originX, originY, stringFormat);

        graphics.Restore(state);
    }

    /// <summary>
    /// Corners are listed as top-left, bottom-left, bottom-right, top-right of a box at the origin,
    /// so after rotation their minima and maxima give the rotated bounding box.
    /// </summary>
    private PointF[] GetRotatedCorners(SizeF size, int angle)
    {
        Matrix matrix = new Matrix();

        PointF[] points = new PointF[]
        {
            new PointF(0, 0), 
            new PointF(0, size.Height), 
            new PointF(size.Width, size.Height), 
            new PointF(size.Width, 0)
        };

        matrix.Rotate(angle);
        matrix.TransformPoints(points);

        return points;
    }

    // to make normalized text in the origin rectangle. 
    private PointF GetAlignmentOffset(PointF[] points, Rectangle rect, StringAlignment hAlign, StringAlignment vAlign)
    {
        float offsetX = 0f;
        float offsetY = 0f;

        // The loop finds the bounding box of the rotated corners, which starts from the extreme
        // float values so that any point replaces them.
        float left = float.MaxValue;
        float top = float.MaxValue;
        float right = float.MinValue;
        float bottom = float.MinValue;
        for (int i = 0, len = points.Length; i < len; ++i)
        {
            PointF point = points[i];
            if (point.X < left) left = point.X;
            if (point.X > right) right = point.X;
            if (point.Y < top) top = point.Y;
            if (point.Y > bottom) bottom = point.Y;
        }

        switch (hAlign)
        {
            // Near moves the box so its left edge sits on the pivot. Far moves its right edge to
            // rect.Width, and Center uses half of that: with right = 40 and a width of 64, Far
            // gives 24 and Center 12.
            case StringAlignment.Near:
                offsetX = -left;
                break;

            case StringAlignment.Center:
                offsetX = (rect.Width - right) * 0.5f;
                break;

            case StringAlignment.Far:
                offsetX = rect.Width - right;
                break;
        }

        switch (vAlign)
        {
            // The vertical offset works the same way on top and bottom against rect.Height.
            case StringAlignment.Near:
                offsetY = -top;
                break;

            case StringAlignment.Center:
                offsetY = (rect.Height - bottom) * 0.5f;
                break;

            case StringAlignment.Far:
                offsetY = rect.Height - bottom;
                break;
        }

        return new PointF(offsetX, offsetY);
    }

    /// <summary>
    /// Values up to 90 are negated, so 45 becomes -45 and turns counter-clockwise on screen; larger
    /// values have 90 taken off, so 135 becomes 45 and turns clockwise.
    /// </summary>
    private int ToDrawingAngle(int angle)
    {
        // Less than 90 degree
        if (angle <= 90)
        {
            angle = -angle;
        }
        // Greater than 90
        else
        {
            angle -= 90;
        }
        return angle;
    }

    /// <summary>
    /// get horizontal Alignment
    /// </summary>
    private StringAlignment GetHorizontalAlignment(IExtendedFormat format, IXLSRange range)
    {
        StringAlignment stringAlignment = 0;

        HorizontalAlignType alignType = format.HorizontalAlignment;
        switch (alignType)
        {
            case HorizontalAlignType.General:
                // With General alignment and a rotation of 255, the stacked text is centred.
                if (format.Rotation == 255)
                {
                    stringAlignment = StringAlignment.Center;
                    break;
                }

                // A cell that holds no number is aligned left, unless it is a formula whose result
                // is not a string, error or boolean; a plain number or a numeric formula result
                // goes on to the number-format test.
                if (!range.HasNumber)
                {
                    if (!range.HasFormula || range.FormulaStringValue != null ||
                        range.HasFormulaErrorValue || range.HasFormulaBoolValue)
                    {
                        stringAlignment = StringAlignment.Near;
                        break;
                    }
                }

                MellaRio.Core.Spreadsheet.XlsWorkbook book = range.Worksheet.Workbook as MellaRio.Core.Spreadsheet.XlsWorkbook;
                // The number format, found by the format's index, is asked with evl how it treats
                // the cell's value; a Text result keeps the value on the left and anything else
                // goes to the right.
                NamedFormatReference numberFormat = book.InnerFormats.avsn(format.NumberFormatIndex);
                CellFormatType cellFormat = numberFormat.evl(range.NumberValue);
                if (cellFormat == CellFormatType.Text)
                    stringAlignment = StringAlignment.Near;
                else
                    stringAlignment = StringAlignment.Far;
                break;

            case HorizontalAlignType.Center:
            case HorizontalAlignType.CenterAcrossSelection:
                stringAlignment = StringAlignment.Center;
                break;

            // Fill and Justify, and by default any unlisted alignment, are drawn left-aligned.
            case HorizontalAlignType.Left:
            case HorizontalAlignType.Fill:
            case HorizontalAlignType.Justify:
                stringAlignment = StringAlignment.Near;
                break;

            case HorizontalAlignType.Right:
                stringAlignment = StringAlignment.Far;
                break;

            default:
                stringAlignment = StringAlignment.Near;
                break;
        }

        return stringAlignment;
    }

    private void DrawBorders(IBorders borders, Rectangle rect, Graphics graphics, IXLSRange range)
    {
        IBorder diagonalBorder;

        // Each edge is drawn along the cell rectangle's own coordinates; DrawSingleBorder skips an
        // edge whose style is None.
        DrawBorder(borders, borders[BordersLineType.EdgeLeft], rect.Left, rect.Top, rect.Left, rect.Bottom, graphics, range);
        DrawBorder(borders, borders[BordersLineType.EdgeRight], rect.Right, rect.Top, rect.Right, rect.Bottom, graphics, range);
        DrawBorder(borders, borders[BordersLineType.EdgeTop], rect.Left, rect.Top, rect.Right, rect.Top, graphics, range);
        DrawBorder(borders, borders[BordersLineType.EdgeBottom], rect.Left, rect.Bottom, rect.Right, rect.Bottom, graphics, range);

        diagonalBorder = borders[BordersLineType.DiagonalDown];
        // Diagonals are drawn only when ShowDiagonalLine is set: DiagonalDown runs from top-left
        // to bottom-right and DiagonalUp from bottom-left to top-right.
        if (diagonalBorder.ShowDiagonalLine)
            DrawBorder(borders, diagonalBorder, rect.Left, rect.Top, rect.Right, rect.Bottom, graphics, range);

        diagonalBorder = borders[BordersLineType.DiagonalUp];
        if (diagonalBorder.ShowDiagonalLine)
            DrawBorder(borders, diagonalBorder, rect.Left, rect.Bottom, rect.Right, rect.Top, graphics, range);
    }

    /// <summary>
    /// if the border is double, draws the border
    /// </summary>
    private void DrawBorder(IBorders borders, IBorder border, int x, int y, int right, int bottom, Graphics graphics, IXLSRange range)
    {
        // A double line is drawn as two separate lines; every other style is one line with the
        // matching width and dash.
        if (border.LineStyle == LineStyleType.Double)
            DrawDoubleBorder(borders, border, x, y, right, bottom, graphics, range);
        else
            DrawSingleBorder(border, x, y, right, bottom, graphics);
    }

    /// <summary>
    /// draws the double border
    /// </summary>
    private void DrawDoubleBorder(IBorders borders, IBorder border,
        int x, int y, int right, int bottom, Graphics graphics, IXLSRange iRange)
    {
        int beginxOffset, endxOffset;

        Pen pen;
        // The cast assumes every border is an XlsBorder; its BorderIndex chooses the direction in
        // which the two lines are spread.
        XlsBorder xlsBorder = border as XlsBorder;
        BordersLineType borderIndex = xlsBorder.BorderIndex;
        // The pair of offsets points outward from the cell: left (-1,0), top (0,-1), bottom (0,1),
        // right (1,0), and (1,1) for any other index, such as a diagonal.
        switch (borderIndex)
        {
            case BordersLineType.EdgeLeft:
                beginxOffset = -1;
                endxOffset = 0;
                break;

            case BordersLineType.EdgeTop:
                beginxOffset = 0;
                endxOffset = -1;
                break;

            case BordersLineType.EdgeBottom:
                beginxOffset = 0;
                endxOffset = 1;
                break;

            case BordersLineType.EdgeRight:
                beginxOffset = 1;
                endxOffset = 0;

                break;

            default:
                beginxOffset = 1;
                endxOffset = 1;
                break;
        }

        pen = CreatePen(border);
        // The inner line is drawn at the edge minus the offset and the outer line at the edge plus
        // it, so for a left edge at x the lines fall at x+1 and x-1.
        DrawInnerLine(graphics, pen, borders, borderIndex, x, y, right, bottom, beginxOffset, endxOffset, iRange);
        DrawOuterLine(graphics, pen, borders, borderIndex, x, y, right, bottom, beginxOffset, endxOffset, iRange);
    }

    private void DrawOuterLine(Graphics graphics, Pen pen, IBorders borders, BordersLineType borderIndex, int xBegin, int yBegin, int xEnd, int yEnd, int xOffset, int yOffset, IXLSRange iRange)
    {
        BordersLineType beginType, endType;
        // The two edges that meet this edge at its ends are the ones checked to decide how far
        // each end of the line reaches.
        GetAdjacentBorderTypes(borderIndex, out beginType, out endType);
        int offsetBeginX2 = xOffset, offsetEndX2 = xOffset;
        int offsetBeginY2 = yOffset, offsetEndY2 = yOffset;
        // The outer line checks the cell across the edge: for a top border (offsets 0,-1) that is
        // the cell one row up in the same column.
        int rowIndex = iRange.Row + yOffset;
        int columnIndex = iRange.Column + xOffset;
        IBorders iBorders = iRange.Worksheet[rowIndex, columnIndex].Borders;
        // Each end starts from the edge's offset, and ResolveLineOffset replaces one coordinate
        // per end. For a top border that is the x part, so the line stays one pixel above the edge
        // while each end moves left or right by one.
        this.ResolveLineOffset(iRange.Worksheet, rowIndex, columnIndex, xOffset, yOffset, ref offsetBeginX2, ref offsetBeginY2, true, iBorders, endType, beginType, true);
        this.ResolveLineOffset(iRange.Worksheet, rowIndex, columnIndex, xOffset, yOffset, ref offsetEndX2, ref offsetEndY2, true, iBorders, beginType, endType, false);
        graphics.DrawLine(pen, xBegin + offsetBeginX2, yBegin + offsetBeginY2, xEnd + offsetEndX2, yEnd + offsetEndY2);
    }

    private void DrawInnerLine(Graphics graphics, Pen pen, IBorders borders, BordersLineType borderIndex, int xBegin, int yBegin, int xEnd, int yEnd, int xOffset, int yOffset, IXLSRange iRange)
    {
        BordersLineType beginType, endType;
        this.GetAdjacentBorderTypes(borderIndex, out beginType, out endType);
        int offsetBeginX2 = xOffset, offsetEndX2 = xOffset;
        int offsetBeginY2 = yOffset, offsetEndY2 = yOffset;
        // The inner line checks this cell's own borders with the offsets negated, and the result
        // is subtracted when drawing, which keeps the line on the inner side of the edge.
        int rowIndex = iRange.Row;
        int columnIndex = iRange.Column;
        IWorksheet worksheet = iRange.Worksheet;
        this.ResolveLineOffset(worksheet, rowIndex, columnIndex, -xOffset, -yOffset, ref offsetBeginX2, ref offsetBeginY2, false, borders, endType, beginType, true);
        this.ResolveLineOffset(worksheet, rowIndex, columnIndex, -xOffset, -yOffset, ref offsetEndX2, ref offsetEndY2, false, borders, beginType, endType, false);
        graphics.DrawLine(pen, xBegin - offsetBeginX2, yBegin - offsetBeginY2, xEnd - offsetEndX2, yEnd - offsetEndY2);
    }

    private void ResolveLineOffset(IWorksheet sheet, int row, int column, int xOffset, int yOffset,
        ref int offsetX, ref int offsetY, bool ignoreUpdate, IBorders borders,
        BordersLineType configuredBorderIndex, BordersLineType anotherBorderIndex, bool forceDelta)
    {
        // The neighbour probed is at row plus xOffset and column plus yOffset, and the offsets are
        // left unchanged when that position falls outside row 1 to MaxRowCount or column 1 to
        // MaxColumnCount.
        int newRow = row + xOffset;
        int newColumn = column + yOffset;

        IWorkbook book = sheet.Workbook;
        int maxRow = book.MaxRowCount;
        int maxColumn = book.MaxColumnCount;

        if (newRow <= 0 || newRow > maxRow ||
            newColumn <= 0 || newColumn > maxColumn)
            return;

        IBorders configBorders = sheet[row + xOffset, column + yOffset].Borders;

        // An end counts as meeting a double line when either this cell's anotherBorderIndex edge
        // or the probed cell's configuredBorderIndex edge is double; ignoreUpdate inverts that
        // result.
        bool hasDouble = borders[anotherBorderIndex].LineStyle == LineStyleType.Double ||
            configBorders[configuredBorderIndex].LineStyle == LineStyleType.Double;

        if (ignoreUpdate)
            hasDouble = !hasDouble;

        int delta;
        // The sign of the end shift depends on that result and on which end this is: with a double
        // meeting, the begin end (forceDelta true) gets -1 and the other end +1, and without one
        // the signs are swapped. For the -1 index, as used for diagonals, the no-double case
        // always applies.
        if (anotherBorderIndex != (BordersLineType)(-1) && hasDouble)
            delta = forceDelta ? -1 : 1;
        else
            delta = forceDelta ? 1 : -1;

        // Only the coordinate along the line is changed: a nonzero yOffset sets offsetX, otherwise
        // a nonzero xOffset sets offsetY, and the other coordinate keeps the value the caller gave
        // it.
        if (yOffset != 0)
            offsetX = delta;
        else if (xOffset != 0)
            offsetY = delta;
    }

    /// <summary>
    /// gets the configured and another border index of the border edge 
    /// </summary>
    private void GetAdjacentBorderTypes(BordersLineType borderType,
        out BordersLineType configuredType, out BordersLineType anotherType)
    {
        // Both outputs stay at -1 for anything other than the four edges, such as a diagonal, and
        // ResolveLineOffset reads that as no adjacent edge.
        configuredType = (BordersLineType)(-1);
        anotherType = (BordersLineType)(-1);

        BordersLineType index = borderType;
        switch (index)
        {
            case BordersLineType.EdgeTop:
            case BordersLineType.EdgeBottom:
                configuredType = BordersLineType.EdgeLeft;
                anotherType = BordersLineType.EdgeRight;
                break;

            default:
                break;

            case BordersLineType.EdgeLeft:
            case BordersLineType.EdgeRight:
                configuredType = BordersLineType.EdgeTop;
                anotherType = BordersLineType.EdgeBottom;
                break;
        }
    }

    /// <summary>
    /// draw nomal border
    /// </summary>
    private void DrawSingleBorder(IBorder border, int x, int y, int right, int bottom, Graphics graphics)
    {
        // A border of style None draws nothing, and the pen created for any other style is
        // disposed even if drawing throws.
        if (border.LineStyle == LineStyleType.None)
            return;

        Pen pen = CreatePen(border);

        try
        {
            graphics.DrawLine(pen, x, y, right, bottom);
        }
        finally
        {
            if (pen != null)
                pen.Dispose();
        }
    }

    /// <summary>
    /// creates pen instance from border.
    /// </summary>
    private Pen CreatePen(IBorder border)
    {
        // The border colour is made opaque, the width follows the line style, and so does the dash
        // pattern.
        Color color = ToOpaque(border.Color);
        Pen pen = new Pen(color, this.GetBorderWidth(border));
        pen.DashStyle = GetDashStyle(border);
        return pen;
    }

    /// <summary>
    /// resolve the border style.
    /// </summary>
    private DashStyle GetDashStyle(IBorder border)
    {
        // Any style not listed below, None included, gets a solid dash pattern.
        DashStyle style = DashStyle.Solid;

        switch (border.LineStyle)
        {
            case LineStyleType.DashDot:
            case LineStyleType.MediumDashDot:
            case LineStyleType.SlantedDashDot:
                style = DashStyle.DashDot;
                break;

            case LineStyleType.Dashed:
            case LineStyleType.MediumDashed:
                style = DashStyle.Dash;
                break;

            case LineStyleType.DashDotDot:
            case LineStyleType.MediumDashDotDot:
                style = DashStyle.DashDotDot;
                break;

            case LineStyleType.Dotted:
                style = DashStyle.Dot;
                break;

            case LineStyleType.Double:
            case LineStyleType.Hair:
            case LineStyleType.Medium:
            case LineStyleType.Thick:
            case LineStyleType.Thin:
                style = DashStyle.Solid;
                break;
        }
        return style;
    }

    /// <summary>
    /// resolve the border size.
    /// </summary>
    private float GetBorderWidth(IBorder border)
    {
        float size = 0f;

        // Thin styles are 1 pixel, medium styles 2, thick 3 and hair 0.5; None and any unlisted
        // style give 0.
        switch (border.LineStyle)
        {
            case LineStyleType.Thin:
            case LineStyleType.Dashed:
            case LineStyleType.Dotted:
            case LineStyleType.Double:
            case LineStyleType.DashDot:
            case LineStyleType.DashDotDot:
            case LineStyleType.SlantedDashDot:
                size = 1f;
                break;

            case LineStyleType.Medium:
            case LineStyleType.MediumDashed:
            case LineStyleType.MediumDashDot:
            case LineStyleType.MediumDashDotDot:
                size = 2f;
                break;

            case LineStyleType.Thick:
                size = 3f;
                break;

            case LineStyleType.Hair:
                size = 0.5f;
                break;

            case LineStyleType.None:
                break;
        }

        return size;
    }

    /// <summary>
    /// creates the bitmap or the metafile to draw on.
    /// </summary>
    private Image CreateImage(int width, int height, ImageType type, Stream stream, System.Drawing.Imaging.EmfType emfType)
    {
        switch (type)
        {
            case ImageType.Bitmap:
                return new Bitmap(width, height);

            case ImageType.Metafile:
                // Without a caller's stream the metafile records into a new MemoryStream, which is
                // not handed back to the caller.
                if (stream == null)
                    stream = new MemoryStream();

                Image metafile;
                // A metafile needs a reference device context; a temporary bitmap of the same size
                // provides it, and its Graphics and handle are released once the metafile is
                // built, while the metafile itself stays alive.
                using (Image reference = new Bitmap(width, height))
                using (Graphics graphics = Graphics.FromImage(reference))
                {
                    IntPtr hdc = graphics.GetHdc();
                    Rectangle frame = new Rectangle(0, 0, width, height);
                    // The frame is given in pixels and matches the bitmap size, so the cell
                    // coordinates drawn later map one to one onto the metafile.
                    metafile = new Metafile(stream, hdc, frame, MetafileFrameUnit.Pixel, emfType);
                    graphics.ReleaseHdc();
                }
                return metafile;

            default:
                // Any image type other than Bitmap or Metafile is rejected with an
                // ArgumentOutOfRangeException.
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 12));
        }
    }

    /// <summary>
    /// creates a white bitmap of the region size.
    /// </summary>
    private Image CreateBlankImage(int firstRow, int firstColumn, int lastRow, int lastColumn,
        AxisMetrics rowTransform, AxisMetrics columnTransform)
    {
        // The size comes from the same pud spans as RenderSheetImage uses, so a blank image
        // matches the size a rendered block would have.
        int height = rowTransform.pud(firstRow, lastRow);
        int width = columnTransform.pud(firstColumn, lastColumn);
        Image image = new Bitmap(width, height);
        Graphics graphics = Graphics.FromImage(image);
        try
        {
            // Only the white fill is drawn, and the Graphics is disposed in the finally block
            // before the bitmap is returned.
            graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, width, height));
        }
        finally
        {
            if (graphics != null)
                graphics.Dispose();
        }
        return image;
    }
    #endregion

}
