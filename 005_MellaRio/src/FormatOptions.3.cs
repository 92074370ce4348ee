/*
 * Works out the style for one cell of a table region, and copies the region's layout and contents
 * into another instance moved to a new start row or start column. BuildTokens checks the cell's
 * bounds, starts from the style returned for CellIndex.WholeTable and calls MarkStyle once for
 * each area the cell falls in, so several marks can pile onto one result. Both copy methods follow
 * one pattern: if the source has Blobs, clone those and stop; otherwise shift the position fields
 * by the offset, clone the int[] lists when IsDirty2 is set, and rebuild each helper object from
 * its source counterpart. Attach binds this instance to a style taken from the sheet's collection.
 */
using System;
using System.Collections;

internal partial class FormatOptions
{
    /// <summary>
    /// Returns null for cells outside the range. Row is checked against StartRow..ColumnLeft and
    /// column against EndRow..EndColumn, with both ends inclusive.
    /// </summary>
    internal CellStyle5 BuildTokens(int row, int column)
    {
        CellStyle5 result = null;
        DataChunk stSheet = null;

        if (row < this.StartRow || row > this.ColumnLeft || column < this.EndRow || column > this.EndColumn)
        {
            return null;
        }

        PivotTableStyle cellValue = this.CellValue;
        // The starting style is whatever aahy returns for the WholeTable entry. If axap yields
        // null, result stays null and the later MarkStyle calls receive null.
        stSheet = cellValue.akij().axap(CellIndex.WholeTable);

        if (stSheet != null)
        {
            result = stSheet.aahy();
        }

        // Bounds are inclusive, so aqsv() + 1 rows match. With StartRow 3 and a Headers().aqsv()
        // of 2, rows 3, 4 and 5 are marked LeadingRows.
        if (row >= this.StartRow && row <= this.StartRow + this.Headers().aqsv())
        {
            this.MarkStyle(result, CellIndex.LeadingRows);
        }

        if (column >= this.EndRow && column <= this.EndRow + this.Footers().aqsv())
        {
            this.MarkStyle(result, CellIndex.LeadingColumns);
        }

        if (row == this.CaretRow)
        {
            this.MarkStyle(result, CellIndex.FirstCaretRow);
        }

        if (row == this.CaretRow + 1)
        {
            this.MarkStyle(result, CellIndex.SecondCaretRow);
        }

        if (column == this.BottomOffset)
        {
            this.MarkStyle(result, CellIndex.FirstOffsetRow);
        }

        if (column == this.BottomOffset + 1)
        {
            this.MarkStyle(result, CellIndex.SecondOffsetRow);
        }

        // The three Footers blocks are not exclusive, so a larger count also runs every smaller
        // block. With a count of 4, a cell on CaretRow + 1 at column EndRow + 1 or later gets
        // SecondColumnHeading twice, then FirstColumnHeading from the ">= 2" block. With a count
        // of 2, only that FirstColumnHeading mark applies.
        if (this.Footers().aqsv() >= 4)
        {
            if (row == this.CaretRow && column >= this.EndRow + 2)
            {
                this.MarkStyle(result, CellIndex.ThirdColumnHeading);
            }

            if (row == this.CaretRow + 1 && column >= this.EndRow + 1)
            {
                this.MarkStyle(result, CellIndex.SecondColumnHeading);
            }

            if (row == this.CaretRow + 2)
            {
                this.MarkStyle(result, CellIndex.FirstColumnHeading);
            }
        }

        if (this.Footers().aqsv() >= 3)
        {
            if (row == this.CaretRow + 1 && column >= this.EndRow + 1)
            {
                this.MarkStyle(result, CellIndex.SecondColumnHeading);
            }

            if (row == this.CaretRow + 2)
            {
                this.MarkStyle(result, CellIndex.FirstColumnHeading);
            }
        }

        if (this.Footers().aqsv() >= 2)
        {
            if (row == this.CaretRow + 1 && column >= this.EndRow + 1)
            {
                this.MarkStyle(result, CellIndex.FirstColumnHeading);
            }
        }

        // The Headers blocks mirror the Footers ones, working on columns from BottomOffset, and
        // overlap the same way. A count of 3 marks column BottomOffset + 1, from row StartRow + 1
        // on, as SecondRowHeading and then as FirstRowHeading.
        if (this.Headers().aqsv() >= 4)
        {
            if (column == this.BottomOffset && row >= this.StartRow + 2)
            {
                this.MarkStyle(result, CellIndex.ThirdRowHeading);
            }

            if (column == this.BottomOffset + 1 && row >= this.StartRow + 1)
            {
                this.MarkStyle(result, CellIndex.SecondRowHeading);
            }

            if (column == this.BottomOffset + 2)
            {
                this.MarkStyle(result, CellIndex.FirstRowHeading);
            }
        }

        if (this.Headers().aqsv() >= 3)
        {
            if (column == this.BottomOffset + 1 && row >= this.StartRow + 1)
            {
                this.MarkStyle(result, CellIndex.SecondRowHeading);
            }

            if (column == this.BottomOffset + 2)
            {
                this.MarkStyle(result, CellIndex.FirstRowHeading);
            }
        }

        if (this.Headers().aqsv() >= 2)
        {
            if (column == this.BottomOffset + 1 && row >= this.StartRow + 1)
            {
                this.MarkStyle(result, CellIndex.FirstRowHeading);
            }
        }

        // An edge mark is applied once per matching entry. Two entries whose second element is 13
        // therefore call MarkStyle twice for the same cell.
        if (column == this.EndColumn)
        {
            foreach (int[] field in this.ColumnFieldList)
            {
                if (field[1] == 13)
                {
                    this.MarkStyle(result, CellIndex.ColumnFieldEdge);
                }
            }
        }

        if (row == this.ColumnLeft)
        {
            foreach (int[] group in this.Groups)
            {
                if (group[1] == 13)
                {
                    this.MarkStyle(result, CellIndex.RowFieldEdge);
                }
            }
        }

        // TopLeftCell is marked last, after any heading or leading marks, and only for the single
        // cell at StartRow and EndRow.
        if (row == this.StartRow && column == this.EndRow)
        {
            this.MarkStyle(result, CellIndex.TopLeftCell);
        }

        return result;
    }

    /// <summary>
    /// Copies source into this instance with its start row moved to offset. When source has Blobs,
    /// only those byte arrays are cloned one by one, and the method returns without touching any
    /// other field.
    /// </summary>
    internal void CopyShiftedRows(FormatOptions source, int offset)
    {
        if (source.Blobs != null)
        {
            this.Blobs = new ArrayList();

            byte[] copyItem;

            foreach (byte[] item in source.Blobs)
            {
                copyItem = new byte[item.Length];
                Array.Copy(item, copyItem, copyItem.Length);

                this.Blobs.Add(copyItem);
            }

            return;
        }

        // Row-based fields move by offset - source.StartRow, while column fields are kept. With
        // source.StartRow 5, ColumnLeft 20, CaretRow 7 and offset 10, the new values are StartRow
        // 10, ColumnLeft 25 and CaretRow 12.
        this.StartRow = offset;
        this.EndRow = source.EndRow;
        this.ColumnLeft = source.ColumnLeft + offset - source.StartRow;
        this.EndColumn = source.EndColumn;
        this.BottomOffset = source.BottomOffset;
        this.CaretRow = source.CaretRow + offset - source.StartRow;
        this.CaretIndex = source.CaretIndex + offset - source.StartRow;
        this.IsDirty2 = source.IsDirty2;

        // Groups and ColumnFieldList are cloned entry by entry only when IsDirty2 is set.
        // Otherwise they keep whatever this instance already held.
        if (this.IsDirty2)
        {
            if (source.Groups != null)
            {
                this.Groups = new ArrayList(source.Groups.Count);

                int[] copyRow;

                foreach (int[] row in source.Groups)
                {
                    copyRow = new int[row.Length];
                    Array.Copy(row, copyRow, copyRow.Length);

                    this.Groups.Add(copyRow);
                }
            }

            if (source.ColumnFieldList != null)
            {
                this.ColumnFieldList = new ArrayList(source.ColumnFieldList.Count);

                int[] copyRow;

                foreach (int[] row in source.ColumnFieldList)
                {
                    copyRow = new int[row.Length];
                    Array.Copy(row, copyRow, copyRow.Length);

                    this.ColumnFieldList.Add(copyRow);
                }
            }
        }

        // Each helper is a new object bound to this instance, then filled from the source's
        // counterpart through its own method.
        this.Cache = new ChangeObserver(this);
        this.Cache.amay(source.Cache);

        // Body is produced by adli from the source's Body and the context's WorkbookContext,
        // rather than assigned directly.
        WorkbookContext sparkleWorkbook = this.Context.tke;
        this.Body = sparkleWorkbook.lnj().tex().adli(source.Body, sparkleWorkbook);

        this.CacheFields = new CacheFieldSet(this, source.GetCacheSource());
        this.CacheFields.lvf(source.CacheFields);

        this.Data = new CellReader(this);
        this.Data.ambo(source.Data);

        this.Lock = new Preferences();
        this.Lock.adki(source.Lock);

        this.Bookmarks.geq(source.Bookmarks);
    }

    /// <summary>
    /// Column counterpart of CopyShiftedRows: it uses the same Blobs shortcut and the same copy
    /// steps, but sets the lower column bound EndRow to offset.
    /// </summary>
    internal void CopyShiftedColumns(FormatOptions source, int offset)
    {
        if (source.Blobs != null)
        {
            this.Blobs = new ArrayList();

            byte[] copyItem;

            foreach (byte[] item in source.Blobs)
            {
                copyItem = new byte[item.Length];
                Array.Copy(item, copyItem, copyItem.Length);

                this.Blobs.Add(copyItem);
            }

            return;
        }

        // Column fields move by offset - source.EndRow, while row fields are kept. With
        // source.EndRow 2, EndColumn 8, BottomOffset 3 and offset 6, the copy gets EndRow 6,
        // EndColumn 12 and BottomOffset 7.
        this.StartRow = source.StartRow;
        this.EndRow = offset;
        this.ColumnLeft = source.ColumnLeft;
        this.EndColumn = source.EndColumn + offset - source.EndRow;
        this.BottomOffset = source.BottomOffset + offset - source.EndRow;
        this.CaretRow = source.CaretRow;
        this.CaretIndex = source.CaretIndex;
        this.IsDirty2 = source.IsDirty2;

        if (this.IsDirty2)
        {
            if (source.Groups != null)
            {
                this.Groups = new ArrayList(source.Groups.Count);

                int[] copyRow;

                foreach (int[] row in source.Groups)
                {
                    copyRow = new int[row.Length];
                    Array.Copy(row, copyRow, copyRow.Length);

                    this.Groups.Add(copyRow);
                }
            }

            if (source.ColumnFieldList != null)
            {
                this.ColumnFieldList = new ArrayList(source.ColumnFieldList.Count);

                int[] copyRow;

                foreach (int[] row in source.ColumnFieldList)
                {
                    copyRow = new int[row.Length];
                    Array.Copy(row, copyRow, copyRow.Length);

                    this.ColumnFieldList.Add(copyRow);
                }
            }
        }

        this.Cache = new ChangeObserver(this);
        this.Cache.amay(source.Cache);

        WorkbookContext sparkleWorkbook = this.Context.tke;
        this.Body = sparkleWorkbook.lnj().tex().adli(source.Body, sparkleWorkbook);

        this.CacheFields = new CacheFieldSet(this, source.GetCacheSource());
        this.CacheFields.lvf(source.CacheFields);

        this.Data = new CellReader(this);
        this.Data.ambo(source.Data);

        this.Lock = new Preferences();
        this.Lock.adki(source.Lock);

        this.Bookmarks.geq(source.Bookmarks);
    }

    #region Methods

    /// <summary>
    /// Acts only when source has an empty FieldList or already has a BoundDocument; otherwise this
    /// instance is left unchanged. The index that atto returns for source's akik value selects a
    /// style from the sheet's collection. That style is updated from source.CellValue through akij
    /// and becomes this instance's BoundDocument, with Text taken from its akik.
    /// </summary>
    public void Attach(FormatOptions source)
    {
        SheetContext3 sheet = this.Context.tke.lnk().afnx();

        if (source.FieldList.Count == 0 || source.BoundDocument != null)
        {
            int index = sheet.tfa().atto(source.CellValue.akik());
            PivotTableStyle value = sheet.tfa().attk(index);
            value.akij(source.CellValue);
            this.Text = value.akik();
            this.BoundDocument = value;
        }
    }
    #endregion
}
