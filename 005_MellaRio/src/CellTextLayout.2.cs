/*
 * Lays out one page of a worksheet range onto a drawing target held in bbpn, whose ayul and ayuk
 * fields carry the current vertical and horizontal position in points. RenderPage copies the range
 * bounds, origin (bbpo, bbpp) and scale factors into bbpn, then calls RenderRow for each row,
 * adding each row's scaled height to ayul. RenderRow works out each cell layout's left edge and
 * span width before drawing it. After the rows, DrawShapes places pending shapes and emits cell
 * images, each positioned by summing row heights and column widths from the range's top-left
 * corner; bbpn's finishing calls then run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellTextLayout : DrawableBase
{
    #region Methods

    private void RenderPage(CellRange2 ARange)
    {
        UtilityMethods.WriteLineToLogFile(bbqj.agqk().lof().afpd(), bbqj.agqk().loo(), 0, 0, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), string.Concat(new object[] { (float)scaleFactors[0], RecordTableEnumerator.b("", 3), (float)scaleFactors[1], RecordTableEnumerator.b("", 3) }));

        int firstRow = ARange.anoo;
        int lastRow = ARange.LastRow;
        int firstColumn = ARange.anop;
        int lastColumn = ARange.anor;

        // bbpq is reset per page; RenderRow adds it to a cell's left edge once the first column
        // passes EndColumn.
        bbpq = 0d;
        bbpn.ayue = firstRow;
        bbpn.ayuf = firstColumn;
        bbpn.ayug = lastRow;
        bbpn.ayuh = lastColumn;
        bbpn.ayvg = Book.loi();
        bbpn.aywi();
        bbpn.aywh();
        bbpn.aywj();
        bbpn.aywr();
        bbpn.ayvx = false;
        bbpn.ayul = bbpo;
        bbpn.ayuk = bbpp;
        bbpn.ayvs = scaleFactors;

        // Only the first of several consecutive zero-height rows is rendered. For heights 15, 0,
        // 0, 0 the first two rows are drawn and the last two are skipped; a skipped row would add
        // nothing to ayul anyway.
        int emptyRows = 0;
        for (int row = firstRow; row <= lastRow; row++)
        {
            float height = (float)scaleFactors[1] * (float)bbqj.GetColumnWidth(row);
            if (height != 0f)
            {
                emptyRows = 0;
            }
            else
            {
                emptyRows++;
                if (emptyRows > 1)
                    continue;
            }
            RenderRow(row, firstRow, firstColumn, lastRow, lastColumn);
            bbpn.ayul += height;
        }

        DrawShapes(ARange, false);
        bbpn.aywc(bbpp, bbpo, this);
        bbpn.aywf(bbpp, bbpo, this);
        bbpn.aywk();
        bbpn.aywl();
        bbpn.aywc(bbpp, bbpo);
        bbpn.aywm();
        bbpn.aywe();
    }

    /// <summary>
    /// Nothing is enumerated here; the DescendantEnumerator is given this layout and the row list
    /// and returned as the sequence.
    /// </summary>
    private IEnumerable<ShapeNode> GetShapes(ArrayList ARows)
    {
        DescendantEnumerator enumerator = new DescendantEnumerator(-2);
        enumerator.bbru = this;
        enumerator.sourceRows = ARows;
        return enumerator;
    }

    private CellRange2 DrawShapes(CellRange2 ARange, bool APrintBlanks)
    {
        double x = 0d;
        double y = 0d;

        if (pendingItems != null)
        {
            foreach (ShapeNode shape in pendingItems)
            {
                if (!CellFilter.acag(shape, ARange, bbqp))
                    continue;

                // ayus is cleared for each shape before any early skip, so no value carries over
                // from the previous shape.
                bbpn.ayus = null;
                if (!shape.kus().fub())
                    continue;

                // Only one of the two row loops runs. With the range starting at row 10, a shape
                // at row 12 adds the heights of rows 10 and 11, and a shape at row 8 subtracts
                // rows 9 and 8. Inches times 72 gives points: 0.5 inch at scale 1.5 is 54.
                x = bbpp;
                y = bbpo;
                for (int row = ARange.anoo; row < shape.kut(); row++)
                    y += bbqj.GetColumnWidthInInches(row) * 72d * scaleFactors[1];
                if (shape.kut() < ARange.anoo)
                {
                    for (int row = ARange.anoo - 1; row >= shape.kut(); row--)
                        y -= bbqj.GetColumnWidthInInches(row) * 72d * scaleFactors[1];
                }

                if (shape.kus().fvi() == (FormatCode)62 || shape.kus().fvi() == (FormatCode)61)
                {
                    int[] margins = shape.kus().fsx((double)shape.kus().fua());
                    // A count above 1 ensures that both entry 1 (vertical) and entry 0
                    // (horizontal) exist. The text after the first four characters is read as an
                    // offset, and only a negative value moves the shape.
                    if (shape.kus().ftu().tiz().Count > 1)
                    {
                        NamedValue2 entry = (NamedValue2)shape.kus().ftu().tiz()[1];
                        string text = entry.Value.ToLower();
                        if (text.StartsWith(RecordTableEnumerator.b("", 8)))
                        {
                            string verticalOffset = text.Substring(4).Trim();
                            if (NameValidator.bbkf(verticalOffset) && int.Parse(verticalOffset) < 0 && !shape.kus().fxo())
                            {
                                // Pixels become points at 72/96. With height 40, margin 8 and a
                                // factor of 1.2 the shape moves up by 32 * 1.2 * 0.75 = 28.8.
                                if (scaleFactors[1] != 1d)
                                    y -= (shape.kus().fxq().Height - margins[3]) * scaleFactors[0] * 72d / 96d;
                                else
                                    y -= (shape.kus().fxq().Height - margins[3]);
                            }
                        }

                        entry = (NamedValue2)shape.kus().ftu().tiz()[0];
                        text = entry.Value.ToLower();
                        if (text.StartsWith(RecordTableEnumerator.b("", 8)))
                        {
                            string horizontalOffset = text.Substring(4).Trim();
                            if (NameValidator.bbkf(horizontalOffset) && int.Parse(horizontalOffset) < 0
                                && shape.kus().fxq().Width > margins[2] && !shape.kus().fxn())
                            {
                                if (scaleFactors[0] != 1d)
                                    x -= (shape.kus().fxq().Width - margins[2]) * scaleFactors[0] * 72d / 96d;
                                else
                                    x -= (shape.kus().fxq().Width - margins[2]);
                            }
                        }
                    }
                }

                bbpn.ayul = (float)y;
                for (int column = ARange.anop; column < shape.kuv(); column++)
                    x += bbqj.GetColumnWidthCharsRatio(column) * 72d * scaleFactors[0];
                if (shape.kuv() < ARange.anop)
                {
                    for (int column = ARange.anop - 1; column >= shape.kuv(); column--)
                        x -= bbqj.GetColumnWidthCharsRatio(column) * 72d * scaleFactors[0];
                }
                bbpn.ayuk = (float)x;

                // When blanks are printed, the shape is drawn without being marked, so later pages
                // draw it again.
                if (APrintBlanks)
                {
                    bbrm(shape, APrintBlanks);
                    continue;
                }

                if (shape.kum)
                    continue;

                // Both rectangles use column as X and row as Y, with inclusive bounds. Columns 2
                // to 4 give a width of 3.
                Rectangle shapeArea = new Rectangle(shape.kuv(), shape.kut(), shape.kuw() - shape.kuv() + 1, shape.kuu() - shape.kut() + 1);
                Rectangle rangeArea = new Rectangle(ARange.anop, ARange.anoo, ARange.anor - ARange.anop + 1, ARange.LastRow - ARange.anoo + 1);
                if (rangeArea.IntersectsWith(shapeArea))
                {
                    bbrm(shape, APrintBlanks);
                    // kum marks the shape as drawn, so a later page whose range also intersects it
                    // skips it.
                    shape.kum = true;
                }
            }
        }

        if (Book.lro() == null || Book.lro().Count <= 0)
            return ARange;

        for (int index = 0; index < Book.lro().Count; index++)
        {
            CellFormat8 format = Book.lro().tga(index);
            RangeCollection3 cells = format.zuq();
            // Only formats whose cells belong to this book are imaged.
            if (cells.ParentBook().lqs() != Book.lqs())
                continue;

            for (int cellIndex = 0; cellIndex < cells.Count; cellIndex++)
            {
                CellEntry2 cell = cells.oap(cellIndex);
                if (cell.ajzo() < ARange.anoo || cell.ajzo() > ARange.LastRow || cell.ajzm() < ARange.anop || cell.ajzm() > ARange.anor)
                    continue;

                x = bbpp;
                y = bbpo;
                for (int row = ARange.anoo; row < cell.ajzo(); row++)
                    y += bbqj.GetColumnWidthInInches(row) * 72d * scaleFactors[1];
                for (int column = ARange.anop; column < cell.ajzm(); column++)
                    x += bbqj.GetColumnWidthCharsRatio(column) * 72d * scaleFactors[0];

                // The image takes the size of the cell's own single column and row, in points.
                float width = (float)(bbqj.GetColumnWidthCharsRatio(cell.ajzm()) * 72d * scaleFactors[0]);
                float height = (float)(bbqj.GetColumnWidthInInches(cell.ajzo()) * 72d * scaleFactors[1]);
                new DrawingGroup();
                ConverterSetting setting = new ConverterSetting();
                setting.ImageFormat = ImageFormat.Emf;
                MemoryStream stream = new MemoryStream();
                // The cell is written into the memory stream as EMF, and that stream becomes the
                // content of the ImageDocument passed to bbpn.
                cell.ajzm(stream, setting);
                ImageDocument image = new ImageDocument(new PointF((float)x, (float)y), new SizeF(width, height), stream);
                bbpn.aywf(image);
            }
        }

        return ARange;
    }

    private void RenderRow(int ARow, int AFirstRow, int AFirstColumn, int ALastRow, int ALastColumn)
    {
        UtilityMethods.WriteLineToLogFile(bbqj.agqk().lof().afpd(), bbqj.agqk().loo(), ARow + 1, 0, RecordTableEnumerator.b("", 11), "", string.Concat(bbpn.ayul, RecordTableEnumerator.b("", 11)));
        bbpn.ayud = this;
        ArrayList cells = CollectCellLayouts(ARow, AFirstRow, AFirstColumn, ALastRow, ALastColumn);

        bool continuesRow = false;
        bool continuesColumn = false;
        // FirstPage is one-based and bbqy zero-based, so FirstPage 3 reads bbqy[1].
        int previousIndex = FirstPage - 1 - 1;
        if (FirstPage > 1)
        {
            PageLayout previous = (PageLayout)bbqy[previousIndex];
            // A continuation is flagged only on the page's first row, when the previous page ended
            // on the row just above this range. Row 0 never counts as continuing.
            if (ARow == AFirstRow && previous.Options.LastRow + 1 == CurrentRange.Options.anoo && ARow != 0)
                continuesRow = true;
            if (AFirstColumn != 0 && previous.Options.anor + 1 == CurrentRange.Options.anop)
                continuesColumn = true;
        }

        foreach (ReportCell cell in cells)
        {
            float left = bbpp;
            float offset = 0f;
            // GetLastRow supplies the cell's column here. With a negative avoc the span reaches
            // leftward: GetLastRow 5 with step 3 starts at column 3, clamped at 0.
            int startColumn = cell.GetLastRow();
            if (cell.avoc < 0)
            {
                startColumn = cell.GetLastRow() - (cell.GetColumnStep() - 1);
                if (startColumn < 0)
                    startColumn = 0;
            }

            for (int column = AFirstColumn; column < startColumn; column++)
                offset += (float)bbqj.GetColumnWidthCharsRatio(column) * 72f * (float)scaleFactors[0];

            bbpn.ayuj = 0f;
            bbpn.ayum = 0;
            if (cell.avoc > 0)
            {
                int skipped = 0;
                // Each zero-width column met extends the loop by one, so hidden columns do not eat
                // into the span. Start 5, step 2, with column 6 hidden, covers columns 5, 6 and 7.
                // Columns past index 16383 are never read.
                for (int column = startColumn; column < cell.GetLastRow() + cell.GetColumnStep() + skipped && column <= 16383; column++)
                {
                    if (bbqj.GetColumnWidthChars(column) == 0)
                        skipped++;
                    float width = (float)bbqj.GetColumnWidthCharsRatio(column) * 72f * (float)scaleFactors[0];
                    // ayuj accumulates the span width in points, and ayum accumulates the raw
                    // character widths of the same columns.
                    bbpn.ayuj += width;
                    bbpn.ayum += bbqj.GetColumnWidthChars(column);
                }
            }
            else
            {
                for (int column = startColumn; column <= cell.GetLastRow() && column <= 16383; column++)
                {
                    float width = (float)bbqj.GetColumnWidthCharsRatio(column) * 72f * (float)scaleFactors[0];
                    bbpn.ayuj += width;
                    bbpn.ayum += bbqj.GetColumnWidthChars(column);
                }
            }

            left += offset;
            if (EndColumn > 0 && AFirstColumn > EndColumn)
                left += (float)bbpq;

            // When Book.lpa() is true the position is mirrored within the printable area. With
            // Left 36, Right 576, left 100 and width 50, ayuk = 576 - 64 - 50 + 1 = 463.
            if (Book.lpa())
                bbpn.ayuk = CurrentRange.PrintableArea.Right - (left - CurrentRange.PrintableArea.Left) - bbpn.ayuj + 1f;
            else
                bbpn.ayuk = left;

            if (IsCellDrawable(bbqj, cell))
                bbrk(cell, continuesRow, continuesColumn);

            // The key packs the value from GetFirstRow above 10 bits, so 3 and 7 give 3079. The
            // first cell stored under a key is kept, and layouts are recorded even when they are
            // not drawn.
            int key = (cell.GetFirstRow() << 10) + cell.GetLastRow();
            if (!bbpn.ayuy.Contains(key))
                bbpn.ayuy[key] = cell;
        }
    }

    /// <summary>
    /// A cell is drawable only when it is non-null, not dirty, and its columns have a nonzero total
    /// width. The columns are walked from GetColumnOffset in steps of avoc, so a negative avoc
    /// walks leftward. A span made only of hidden columns is not drawn.
    /// </summary>
    private static bool IsCellDrawable(RecordTable3 ATable, ReportCell ACell)
    {
        if (ACell == null)
            return false;
        if (ACell.GetIsDirty())
            return false;

        double width = 0d;
        int column = ACell.GetColumnOffset();
        for (int index = 0; index < ACell.GetColumnStep(); index++)
        {
            width += ATable.GetColumnWidthChars(column);
            column += ACell.avoc;
        }
        return width > 0d;
    }
    #endregion
}
