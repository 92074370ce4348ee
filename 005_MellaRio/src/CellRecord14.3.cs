/*
 * Finds the style for one cell inside a rectangular region and clones a region's state into a new
 * position. LocateSpan starts from the style bound to key 0 in the region's content format. It
 * then passes that style through gcc once for each matching position rule: header and footer
 * bands, offset rows and columns, the last row and column, and the top-left corner. CopyStateFrom
 * and CopyStateTransposed share one copy sequence and differ only in the axis along which the
 * bounds are shifted. A source holding Blobs cuts both short to a byte-level copy. BindModel
 * points this region at a format in the book, found from the source's content.
 */
using System;
using System.Collections;

internal partial class CellRecord14 {
    /// <summary>
    /// Bounds are inclusive: rows run from BaseRow to BottomRow and columns from EndRow to
    /// StartColumn, and any cell outside them gets null instead of a style.
    /// </summary>
    internal CellStyle2 LocateSpan(int row, int column)
    {
        if (row < BaseRow || row > BottomRow || column < EndRow || column > StartColumn)
        {
            return null;
        }

        ChartFormat format = Content();
        CellStyle2 style = null;
        // Key 0 supplies the starting style; if no slot is bound, style stays null and is still
        // passed to each gcc call below.
        BindingSlot slot = format.akje().axbk((BindingKey)0);
        if (slot != null)
        {
            style = slot.aait();
        }

        // The band is inclusive: with BaseRow 5 and a header count of 2, rows 5, 6 and 7 all
        // receive key 9, so the band spans the count plus one rows.
        if (row >= BaseRow && row <= BaseRow + Headers().aqtq())
        {
            gcc(style, (BindingKey)9);
        }
        // The same inclusive band as above, applied to columns starting at EndRow and sized by the
        // footer count, applying key 8.
        if (column >= EndRow && column <= EndRow + Footers().aqtq())
        {
            gcc(style, (BindingKey)8);
        }
        if (row == BaseIndex)
        {
            gcc(style, (BindingKey)5);
        }
        if (row == BaseIndex + 1)
        {
            gcc(style, (BindingKey)6);
        }
        if (column == ColumnOffset)
        {
            gcc(style, (BindingKey)3);
        }
        if (column == ColumnOffset + 1)
        {
            gcc(style, (BindingKey)4);
        }

        // The three footer blocks are cumulative, not exclusive: a count of 4 also passes the >= 3
        // and >= 2 checks, so row BaseIndex + 1 and column EndRow + 1 get keys 20, 20 and 19 in
        // that order.
        if (Footers().aqtq() >= 4)
        {
            if (row == BaseIndex && column >= EndRow + 2)
            {
                gcc(style, (BindingKey)21);
            }
            if (row == BaseIndex + 1 && column >= EndRow + 1)
            {
                gcc(style, (BindingKey)20);
            }
            if (row == BaseIndex + 2)
            {
                gcc(style, (BindingKey)19);
            }
        }
        if (Footers().aqtq() >= 3)
        {
            if (row == BaseIndex + 1 && column >= EndRow + 1)
            {
                gcc(style, (BindingKey)20);
            }
            if (row == BaseIndex + 2)
            {
                gcc(style, (BindingKey)19);
            }
        }
        if (Footers().aqtq() >= 2)
        {
            if (row == BaseIndex + 1 && column >= EndRow + 1)
            {
                gcc(style, (BindingKey)19);
            }
        }

        // Mirrors the footer blocks with rows and columns swapped, measured from ColumnOffset and
        // BaseRow and keyed off the header count, with the same cumulative thresholds.
        if (Headers().aqtq() >= 4)
        {
            if (column == ColumnOffset && row >= BaseRow + 2)
            {
                gcc(style, (BindingKey)17);
            }
            if (column == ColumnOffset + 1 && row >= BaseRow + 1)
            {
                gcc(style, (BindingKey)16);
            }
            if (column == ColumnOffset + 2)
            {
                gcc(style, (BindingKey)15);
            }
        }
        if (Headers().aqtq() >= 3)
        {
            if (column == ColumnOffset + 1 && row >= BaseRow + 1)
            {
                gcc(style, (BindingKey)16);
            }
            if (column == ColumnOffset + 2)
            {
                gcc(style, (BindingKey)15);
            }
        }
        if (Headers().aqtq() >= 2)
        {
            if (column == ColumnOffset + 1 && row >= BaseRow + 1)
            {
                gcc(style, (BindingKey)15);
            }
        }

        // On the last column, key 28 is applied once per ColumnFields entry whose second element
        // is 13, so two such entries apply it twice; ColumnFields must be non-null whenever this
        // branch runs.
        if (column == StartColumn)
        {
            ArrayList fields = ColumnFields;
            for (int index = 0; index < fields.Count; index++)
            {
                int[] field = (int[])fields[index];
                if (field[1] == 13)
                {
                    gcc(style, (BindingKey)28);
                }
            }
        }
        // On the bottom row, key 29 is applied once per ColumnIndexes entry whose second element
        // is 13, so ColumnIndexes must be non-null whenever this branch runs.
        if (row == BottomRow)
        {
            ArrayList indexes = ColumnIndexes;
            for (int index = 0; index < indexes.Count; index++)
            {
                int[] entry = (int[])indexes[index];
                if (entry[1] == 13)
                {
                    gcc(style, (BindingKey)29);
                }
            }
        }
        // Only the top-left cell of the region gets key 11, and it is the last key applied.
        if (row == BaseRow && column == EndRow)
        {
            gcc(style, (BindingKey)11);
        }

        return style;
    }

    /// <summary>
    /// Clones source into this record, moved vertically so its top row becomes row, while columns
    /// keep their positions.
    /// </summary>
    internal void CopyStateFrom(CellRecord14 source, int row)
    {
        // A source that carries Blobs is copied as raw bytes only: each array is cloned so later
        // edits to one record don't reach the other, and no bounds or sub-objects are copied.
        if (source.Blobs != null)
        {
            Blobs = new ArrayList();
            foreach (byte[] blob in source.Blobs)
            {
                byte[] blobCopy = new byte[blob.Length];
                Array.Copy(blob, blobCopy, blobCopy.Length);
                Blobs.Add(blobCopy);
            }
            return;
        }

        BaseRow = row;
        EndRow = source.EndRow;
        // Row-based values shift by row - source.BaseRow: source rows 10 to 14 copied to row 20
        // give BaseRow 20 and BottomRow 24, and BaseIndex and FirstIndex move by the same 10.
        BottomRow = source.BottomRow + row - source.BaseRow;
        StartColumn = source.StartColumn;
        ColumnOffset = source.ColumnOffset;
        BaseIndex = source.BaseIndex + row - source.BaseRow;
        FirstIndex = source.FirstIndex + row - source.BaseRow;
        Dirty = source.Dirty;

        // The index and field lists are deep-copied only when Dirty; otherwise this record keeps
        // whatever ColumnIndexes and ColumnFields it already had.
        if (Dirty)
        {
            if (source.ColumnIndexes != null)
            {
                ColumnIndexes = new ArrayList(source.ColumnIndexes.Count);
                foreach (int[] indexes in source.ColumnIndexes)
                {
                    int[] indexesCopy = new int[indexes.Length];
                    Array.Copy(indexes, indexesCopy, indexesCopy.Length);
                    ColumnIndexes.Add(indexesCopy);
                }
            }
            if (source.ColumnFields != null)
            {
                ColumnFields = new ArrayList(source.ColumnFields.Count);
                foreach (int[] fields in source.ColumnFields)
                {
                    int[] fieldsCopy = new int[fields.Length];
                    Array.Copy(fields, fieldsCopy, fieldsCopy.Length);
                    ColumnFields.Add(fieldsCopy);
                }
            }
        }

        // Each sub-object is built with this record as its owner before it copies from the
        // source's counterpart; DataRows is not recreated, so it must already exist on this
        // record.
        this.Bits = new NodeSettings(this);
        this.Bits.CopyFrom(source.Bits);
        Worksheet2 workbook = Book.tkz;
        // Link is produced by admd from the source's Link and the workbook, not assigned directly.
        this.Link = workbook.loe().tfs().admd(source.Link, workbook);
        this.FieldSet = new PivotViewRecord(this, source.Expression());
        this.FieldSet.CopyFrom(source.FieldSet);
        this.Layout = new DocumentProperties(this);
        this.Layout.CopyFrom(source.Layout);
        this.ChangeLog = new ChangeLog();
        this.ChangeLog.adld(source.ChangeLog);
        this.DataRows.CopyFrom(source.DataRows);
    }

    /// <summary>
    /// Uses the same copy sequence as CopyStateFrom but moves horizontally: EndRow becomes column
    /// and rows keep their positions.
    /// </summary>
    internal void CopyStateTransposed(CellRecord14 source, int column)
    {
        if (source.Blobs != null)
        {
            Blobs = new ArrayList();
            foreach (byte[] blob in source.Blobs)
            {
                byte[] blobCopy = new byte[blob.Length];
                Array.Copy(blob, blobCopy, blobCopy.Length);
                Blobs.Add(blobCopy);
            }
            return;
        }

        BaseRow = source.BaseRow;
        EndRow = column;
        BottomRow = source.BottomRow;
        // Column-based values shift by column - source.EndRow: source EndRow 3 and StartColumn 7
        // copied to column 5 give StartColumn 9, ColumnOffset also moves by 2, and BaseIndex and
        // FirstIndex are copied unchanged.
        StartColumn = source.StartColumn + column - source.EndRow;
        ColumnOffset = source.ColumnOffset + column - source.EndRow;
        BaseIndex = source.BaseIndex;
        FirstIndex = source.FirstIndex;
        Dirty = source.Dirty;

        if (Dirty)
        {
            if (source.ColumnIndexes != null)
            {
                ColumnIndexes = new ArrayList(source.ColumnIndexes.Count);
                foreach (int[] indexes in source.ColumnIndexes)
                {
                    int[] indexesCopy = new int[indexes.Length];
                    Array.Copy(indexes, indexesCopy, indexesCopy.Length);
                    ColumnIndexes.Add(indexesCopy);
                }
            }
            if (source.ColumnFields != null)
            {
                ColumnFields = new ArrayList(source.ColumnFields.Count);
                foreach (int[] fields in source.ColumnFields)
                {
                    int[] fieldsCopy = new int[fields.Length];
                    Array.Copy(fields, fieldsCopy, fieldsCopy.Length);
                    ColumnFields.Add(fieldsCopy);
                }
            }
        }

        this.Bits = new NodeSettings(this);
        this.Bits.CopyFrom(source.Bits);
        Worksheet2 workbook = Book.tkz;
        this.Link = workbook.loe().tfs().admd(source.Link, workbook);
        this.FieldSet = new PivotViewRecord(this, source.Expression());
        this.FieldSet.CopyFrom(source.FieldSet);
        this.Layout = new DocumentProperties(this);
        this.Layout.CopyFrom(source.Layout);
        this.ChangeLog = new ChangeLog();
        this.ChangeLog.adld(source.ChangeLog);
        this.DataRows.CopyFrom(source.DataRows);
    }

    /// <summary>
    /// Rebinds this record to the book format at the position atuj returns for the source content's
    /// akjf value, then loads that format with the source's content.
    /// </summary>
    public void BindModel(CellRecord14 source)
    {
        Workbook2 book = Book.tkz.lof().afos();
        // A source that has field infos but no binding target is skipped and this record's binding
        // is left untouched; a source with no field infos is bound even when its bindingTarget is
        // null.
        if (source.FieldInfos.Count != 0 && source.bindingTarget == null)
        {
            return;
        }

        int index = book.tfv().atuj(source.Content().akjf());
        ChartFormat format = book.tfv().atuf(index);
        format.akje(source.Content());
        // Text receives the format's akjf value only after akje has loaded the source content into
        // it, and bindingTarget is set last.
        Text(format.akjf());
        bindingTarget = format;
    }
}
