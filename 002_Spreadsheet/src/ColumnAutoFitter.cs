/*
 * Fits either row heights or column widths of a rectangular worksheet range to the measured size
 * of each cell's displayed text. AutoFitColumns checks the range, walks it row by row and column
 * by column, and skips cells that are null, merged, valueless or display as empty. Each remaining
 * cell's text goes through MeasureCell, which measures it with GDI+ on a private bitmap and pads
 * the result with PadExtent or PadSingleLineHeight. Row heights are written as each row finishes,
 * capped at 400; column widths are gathered per column and written only after the loop, capped at
 * 1700.
 */
using System;
using Spire.Spreadsheet.Forms.Utility;
using System.Drawing;
using Font = System.Drawing.Font;
using Spire.Spreadsheet.Forms;
using System.Collections;

class ColumnAutoFitter
{
    Worksheet2 sheet;
    private Graphics measureGraphics;
    private Bitmap measureBitmap;

    internal ColumnAutoFitter(Worksheet2 spreadsheet)
    {
        sheet = spreadsheet;
        // The bitmap is kept alongside the Graphics so the drawing surface stays valid.
        measureBitmap = new Bitmap(10, 20);
        measureGraphics = Graphics.FromImage(measureBitmap);
    }
    /// <summary>
    /// The measuring Graphics and its bitmap are released only when this object is finalized.
    /// </summary>
    ~ColumnAutoFitter()
    {
        if (measureGraphics != null)
            measureGraphics.Dispose();
        if (measureBitmap != null)
            measureBitmap.Dispose();

    }
    /// <summary>
    /// Returns false for reversed or negative bounds, or bounds past the sheet's limits, so
    /// AutoFitColumns does nothing for such a range.
    /// </summary>
    private bool IsValidRange(int startRow, int startCol, int endRow, int endCol)
    {
        if (endRow < startRow)
            return false;
        if (endCol < startCol)
            return false;
        if (startRow < 0)
            return false;
        if (startCol < 0)
            return false;
        if (endRow < 0)
            return false;
        if (endCol < 0)
            return false;
        // The end row must be below the count from sheet.ᜤ(), and the end column below
        // GetColumnCount().
        if (endRow >= sheet.ᜤ())
            return false;
        return endCol < sheet.GetColumnCount();
    }
    private bool IsMergedCell(SheetCell cellInfo)
    {
        // Builds an address from the cell's two coordinates and asks the sheet whether that
        // address is merged.
        Spire.Spreadsheet.Forms.CellAdressInfo cai = new Spire.Spreadsheet.Forms.CellAdressInfo(cellInfo.ᜎ(), cellInfo.ᜉ());
        return sheet.ᜃ(cai);
    }
    /// <summary>
    /// Fits the row heights (fitRows) or else the column widths of the given range to the measured cell contents.
    /// </summary>
    internal void AutoFitColumns(bool fitRows, int startRow, int startCol, int endRow, int endCol)
    {
        int colMaxWidth;
        Hashtable widths = null;
        SizeF measureRect;
        bool hasMergedCells;
        bool isMerged = false;
        int r = startRow, col = 0, maxHeight, currentWidth;

        if (!IsValidRange(startRow, startCol, endRow, endCol))
            return;
        else
        {
            widths = new Hashtable();
            measureRect = new SizeF(1700, 400);
        }
        // When the sheet reports no merged cells, the per-row merge lookup is skipped.
        hasMergedCells = sheet.ᜠ() > 0;
        while (r <= endRow)
        {
            maxHeight = -1;
            if (!fitRows)
                measureRect = new SizeF(1700, sheet.GetRows()[r].Height);
            isMerged = false;
            if (hasMergedCells)
                isMerged = sheet.ᜉ(r);

            for (col = startCol; col <= endCol; col++)
            {
                SheetCell cellInfo = sheet.ᜐ(r, col);
                if (cellInfo == null)
                    continue;
                // Merged cells are skipped only in rows where sheet.ᜉ(r) returned true.
                if (isMerged && IsMergedCell(cellInfo))
                    continue;
                if (cellInfo.ᜑ() == null)
                    continue;

                Font font = cellInfo.ᜏ();

                Spire.Spreadsheet.Forms.Utility.CellStyle cStyle = cellInfo.ᜈ();
                string contents = cStyle.ᜉ();
                System.Drawing.Color color = Color.Empty;
                contents = spr៓.ᜀ(cellInfo.ᜑ(), contents, ref color);

                TextCellObject cellObject = sheet.ᜥ()[r, col] as TextCellObject;
                // If the cell's object is a CellFormatter, the formatter's output replaces the
                // display string built above.
                if (cellObject is CellFormatter)
                {
                    CellFormatter formatter = (CellFormatter)cellObject;
                    contents = (string)formatter.ᜁ(cellInfo.ᜑ());
                }

                if (contents.Length == 0)
                    continue;

                if (fitRows)
                    measureRect = new SizeF(sheet.ᜍ()[col].Width, 400);

                Size size = MeasureCell(contents, font, cStyle, measureRect);
                if (fitRows)
                {
                    if (size.Height > maxHeight)
                        maxHeight = size.Height;
                }
                else
                {
                    // The Hashtable keeps the widest size seen per column. A column with no entry
                    // counts as 0, so only positive widths are ever stored.
                    currentWidth = widths.ContainsKey(col) ? (int)widths[col] : 0;
                    if (size.Width > currentWidth)
                        widths[col] = size.Width;
                }
            }
            // A maxHeight of -1 means no cell in the row was measured, and the row height is left
            // unchanged.
            if (fitRows && maxHeight != -1)
                sheet.GetRows()[r].Height = Math.Min(maxHeight, 400);
            r++;
        }
        if (!fitRows)
        {
            foreach (DictionaryEntry entry in widths)
            {
                colMaxWidth = (int)entry.Value;
                if (colMaxWidth != 0)
                    sheet.ᜍ()[(int)entry.Key].Width = Math.Min(colMaxWidth, 1700);
            }
        }
    }
    private Size MeasureCell(string contents, Font font, CellStyle cStyle, SizeF measureRect)
    {
        SizeF measureSize;
        int width, height;

        StringFormat f;
        f = new StringFormat();
        // Unwrapped or rotated text is measured on one line inside a 1700 by 100 area.
        if (!cStyle.WrapText || cStyle.Rotation != 0)
        {
            f.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;
            measureRect = new SizeF(1700, 100);
        }
        measureSize = measureGraphics.MeasureString(contents, font, measureRect, f);
        f.Dispose();
        int rotateDegree = cStyle.Rotation;
        //the cell does not need to rotate
        if (rotateDegree == 0)
        {
            width = PadExtent(measureSize.Width);
            if (!cStyle.WrapText)
                height = PadSingleLineHeight(measureSize.Height);
            else
                height = PadExtent(measureSize.Height);
        }
        else if ((rotateDegree == 90) || (rotateDegree == -90) || (rotateDegree == -1))
        {
            width = PadExtent(measureSize.Height);
            height = PadExtent(measureSize.Width);
        }
        else
        {
            // Other angles use the bounding box of the rotated rectangle. For width 100, height 20
            // and 45 degrees, width is (int)(70.71+14.14+6.5)=91 and height is
            // (int)(84.85*1.05+5)=94.
            double dec = System.Math.PI * Math.Abs(cStyle.Rotation) / 180;
            width = (System.Int32)(measureSize.Width * Math.Cos(dec) + measureSize.Height * Math.Sin(dec) + 6.5);
            height = (int)((measureSize.Width * Math.Sin(dec) + measureSize.Height * Math.Cos(dec)) * 1.05 + 5);
        }
        return new Size(width, height);
    }
    /// <summary>
    /// Truncates the measured height, then adds a margin that grows in steps with it. For example,
    /// 25.6 becomes 25, which is under 30, so the result is 28.
    /// </summary>
    private int PadSingleLineHeight(float size)
    {
        int height = (int)size;
        if (height < 20)
            return height + 2;
        if (height < 30)
            return height + 3;
        if (height < 40)
            return height + 5;
        return height + 7;
    }
    /// <summary>
    /// Truncates, then adds a margin from the first threshold the value is under. For example,
    /// 150.7 becomes 150, which fails the under-150 test, so the under-300 step gives 162.
    /// </summary>
    private int PadExtent(float size)
    {
        int extent = (int)size;
        if (extent < 20)
            return extent + 5;
        if (extent < 100)
            return extent + 7;
        if (extent < 150)
            return extent + 10;
        if (extent < 300)
            return extent + 12;
        if (extent < 500)
            return extent + 15;
        if (extent < 800)
            return extent + 20;
        return extent + 30;
    }
}
