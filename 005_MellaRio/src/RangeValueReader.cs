/*
 * Resolves references into external workbook data and turns the referenced cells into formula
 * values. ResolveIndex maps an extern-sheet index from one read context onto the matching link and
 * extern-sheet entry of another, importing the link when it is missing. EvaluateRange checks a
 * cell group's bounds and sends a single cell to GetRecordValue and a multi-cell area to
 * EvaluateCriteria. EvaluateCriteria either computes a scalar for a recognised function or builds
 * a cached row-by-column array, and uses CreateDoubleGrid for some functions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal class RangeValueReader
{
    /// <summary>
    /// Built on the first EvaluateCriteria call whose node has a function name, then shared by all
    /// later calls; it maps 18 names to the case ids 0 to 17 used by the switch there.
    /// </summary>
    private static Dictionary<string, int> functionIds;

    /// <summary>
    /// Returns the extern-sheet index in extSheet that matches extern-sheet index in wks; refSheet
    /// caches link index in wks to link index in extSheet, and refShtInd is consulted by
    /// extern-sheet index before a new entry is searched for or added.
    /// </summary>
    internal static int ResolveIndex(
    int index,
    ReadContext wks,
    ReadContext extSheet,
    Hashtable refShtInd,
    Hashtable refSheet)
    {
        int wksInd = wks.ExternSheets().GetLinkIndex(index);
        int refInd = -1;
        // On a cache hit the stored link index is reused, so the import below runs at most once
        // per wks link for a given refSheet table.
        if (refSheet[wksInd] != null)
        {
            refInd = (int)refSheet[wksInd];
        }
        else
        {
            ExternalLink item = wks.Links().Get(wksInd);
            string SheetName = null;
            // Sheet-scoped links are matched by the workbook's full name, while other links are
            // matched by the link object itself.
            if (item.IsSheetScoped())
            {
                SheetName = wks.Workbook().FullName();
                // When the workbook has no full name, a name built from two pieces is used for the
                // lookup instead.
                if (SheetName == null || SheetName == "")
                {
                    string prefix = RecordTableEnumerator.b("", 8);
                    string suffix = wks.Workbook().IsOpenXml()
                        ? RecordTableEnumerator.b("", 8)
                        : RecordTableEnumerator.b("", 8);
                    SheetName = prefix + suffix;
                }

                refInd = extSheet.Links().IndexOf(SheetName);
            }
            else
            {
                refInd = extSheet.Links().IndexOf(item);
            }

            // A miss in extSheet imports the link, and the returned index is what gets cached.
            if (refInd == -1)
            {
                refInd = extSheet.Links().Import(extSheet, wks, wksInd, refShtInd);
            }

            // Only reached when wksInd was not already a key, so Add never meets a duplicate here.
            refSheet.Add(wksInd, refInd);
        }

        int sheetInd = -1;
        if (refShtInd[index] != null)
        {
            sheetInd = (int)refShtInd[index];
        }
        else
        {
            CellEntry3 entry = wks.ExternSheets().GetEntry(index);
            // The new or found entry keeps the original first and last sheet of the wks entry and
            // points at the link index resolved above.
            sheetInd = extSheet.ExternSheets().FindOrAdd((ushort)refInd, entry.FirstSheet, entry.LastSheet);
        }

        return sheetInd;
    }

    /// <summary>
    /// Validates the link and group indices, reads the group's bounds and returns either one cell
    /// value or the result of EvaluateCriteria; each failed check returns an error value rather
    /// than throwing.
    /// </summary>
    internal static object EvaluateRange(
     FormulaNode wksResources,
     ReadContext wks,
     int sheetIndex,
     int refIndex,
     int groupIndex,
     bool IsReferenced,
     Hashtable cacheRefs)
    {
        ExternalLink sheet = wks.Links().Get(sheetIndex);
        ValueKind2 kind = sheet.Kind();
        // Only external links carry cell groups, so other kinds give a reference error.
        if (kind != ValueKind2.External)
            return ErrorValue2.Reference;
        if (sheet.Children() == null)
            return ErrorValue2.Reference;
        if (groupIndex < 0)
            return ErrorValue2.Reference;
        if (groupIndex >= sheet.Children().Count)
            return ErrorValue2.Reference;
        CellGroup rcs = (CellGroup)sheet.Children()[groupIndex];
        int calcLastRow = 0;
        int calcFirstCol = 0;
        int calcLastCol = 0;
        int calcFirstRow = 0;
        int firstSheet = 0;
        int lastSheet = 0;
        // A group without an expression, or with one of four characters or fewer, gives a
        // different error value from the bounds and index checks.
        if (rcs.Expression() == null)
            return ErrorValue2.Integer2;
        if (rcs.Expression().Length <= 4)
            return ErrorValue2.Integer2;
        if (!rcs.TryGetBounds(IsReferenced, ref firstSheet, ref lastSheet,
            ref calcFirstRow, ref calcLastRow, ref calcFirstCol, ref calcLastCol))
            return ErrorValue2.Reference;
        // The incoming refIndex is replaced by the first sheet from the bounds, so the caller's
        // value only matters if TryGetBounds leaves firstSheet unchanged.
        refIndex = firstSheet;
        if (sheet.Parts() == null)
            return ErrorValue2.Reference;
        if (refIndex < 0)
            return ErrorValue2.Reference;
        if (refIndex >= sheet.Parts().Length)
        {
            return ErrorValue2.Reference;
        }

        // Any area wider or taller than one cell goes through EvaluateCriteria with the group's
        // function name in upper case; for example rows 2 to 2 and columns 1 to 3 count as an
        // area.
        if (calcFirstRow != calcLastRow || calcFirstCol != calcLastCol)
        {
            return EvaluateCriteria(wksResources, sheetIndex, wks, refIndex, calcFirstRow, calcFirstCol,
                calcLastRow, calcLastCol, cacheRefs, rcs.FunctionName().ToUpper());
        }

        return GetRecordValue(wks, sheetIndex, refIndex, calcFirstRow, calcFirstCol);
    }

    /// <summary>
    /// wksInd is the link index and sheetIndex the part index inside that link, which is the
    /// reverse of what their names suggest. A recognised function name on pResource selects a
    /// switch case; otherwise the area is returned as a jagged object array.
    /// </summary>
    internal static object EvaluateCriteria(FormulaNode pResource, int wksInd, ReadContext wks, int sheetIndex,
        int firstRow, int firstColumn, int lastRow, int lastColumn, Hashtable cacheRefs, string funcName)
    {
        ExternalLink sheet = wks.Links().Get(wksInd);
        if (sheetIndex < 0)
            return ErrorValue2.Reference;
        if (sheet.Parts() == null)
            return ErrorValue2.Reference;
        if (sheetIndex >= sheet.Parts().Length)
        {
            return ErrorValue2.Reference;
        }

        ColumnBlock ResultObj = sheet.GetValueAt(sheetIndex);
        // A missing block is treated as having no rows, which the sum case uses to return zero.
        bool hasRows = ResultObj == null ? false : ResultObj.HasRows();
        string name;
        int CaseId;
        // The local name is assigned inside the condition, so a node without a function or with a
        // null name skips the switch and falls through to the array path.
        if (pResource.Function() != null && (name = pResource.Function().Name()) != null)
        {
            if (functionIds == null)
            {
                Dictionary<string, int> StringPositions = new Dictionary<string, int>(18);
                StringPositions.Add(RecordTableEnumerator.b("", 7), 0);
                StringPositions.Add(RecordTableEnumerator.b("", 7), 1);
                StringPositions.Add(RecordTableEnumerator.b("", 7), 2);
                StringPositions.Add(RecordTableEnumerator.b("", 7), 3);
                StringPositions.Add(RecordTableEnumerator.b("", 7), 4);
                StringPositions.Add(RecordTableEnumerator.b("", 7), 5);
                StringPositions.Add(RecordTableEnumerator.b("", 7), 6);
                StringPositions.Add(RecordTableEnumerator.b("", 7), 7);
                StringPositions.Add(RecordTableEnumerator.b("", 7), 8);
                StringPositions.Add(RecordTableEnumerator.b("", 7), 9);
                StringPositions.Add(RecordTableEnumerator.b("", 7), 10);
                StringPositions.Add(RecordTableEnumerator.b("", 7), 11);
                StringPositions.Add(RecordTableEnumerator.b("", 7), 12);
                StringPositions.Add(RecordTableEnumerator.b("", 7), 13);
                StringPositions.Add(RecordTableEnumerator.b("", 7), 14);
                StringPositions.Add(RecordTableEnumerator.b("", 7), 15);
                StringPositions.Add(RecordTableEnumerator.b("", 7), 16);
                StringPositions.Add(RecordTableEnumerator.b("", 7), 17);
                functionIds = StringPositions;
            }

            // A name missing from the table also falls through to the array path.
            if (functionIds.TryGetValue(name, out CaseId))
            {
                switch (CaseId)
                {
                    case 0:
                        double totalSum = 0d;
                        if (!hasRows)
                        {
                            return totalSum;
                        }

                        // Only the last row is clamped to the block; rows before the block's first
                        // row give null segments and are skipped.
                        if (lastRow > ResultObj.LastRow())
                        {
                            lastRow = ResultObj.LastRow();
                        }

                        for (int row = firstRow; row <= lastRow; row++)
                        {
                            RowSegment segment = ResultObj.GetRow(row);
                            if (segment == null)
                            {
                                continue;
                            }

                            for (int col = firstColumn; col <= lastColumn; col++)
                            {
                                object CellValue = segment.GetValue(col);
                                if (CellValue == null)
                                {
                                    continue;
                                }

                                // Only double and int cells add to the total; text and other types
                                // are ignored. For example the cells 1.5, 2 and "x" give 3.5.
                                if (CellValue is double)
                                {
                                    totalSum += (double)CellValue;
                                }
                                else if (CellValue is int)
                                {
                                    totalSum += (int)CellValue;
                                }
                            }
                        }

                        return totalSum;
                    case 1:
                        // Returns the one-based first column, so firstColumn 0 gives 1.
                        return (double)(firstColumn + 1);
                    case 2:
                        // Returns the column count: columns 2 to 4 give 3.
                        return (double)(lastColumn - firstColumn + 1);
                    case 3:
                    case 4:
                        double count = 0d;
                        // The two names in this case share one loop; countAll is true for one of
                        // them and counts every non-null cell, while the other counts only double
                        // and int cells.
                        bool countAll = pResource.Function().Name() == RecordTableEnumerator.b("", 7);
                        for (int row = firstRow; row <= lastRow; row++)
                        {
                            RowSegment segment = ResultObj.GetRow(row);
                            if (segment == null)
                            {
                                continue;
                            }

                            for (int col = firstColumn; col <= lastColumn; col++)
                            {
                                object CellValue = segment.GetValue(col);
                                if (CellValue == null)
                                {
                                    continue;
                                }

                                if (countAll || CellValue is double || CellValue is int)
                                {
                                    count++;
                                }
                            }
                        }

                        return count;
                    case 5:
                        // Returns a reference value describing the area instead of reading any
                        // cells.
                        RangeReference reference = default(RangeReference);
                        reference.Area.FirstRow = firstRow;
                        reference.Area.LastRow = lastRow;
                        reference.Area.FirstColumn = firstColumn;
                        reference.Area.LastColumn = lastColumn;
                        reference.SheetIndex = sheetIndex;
                        reference.LinkIndex = wksInd;
                        return reference;
                    case 6:
                        // Returns the one-based first row and, in the next case, the row count,
                        // for example rows 4 to 9 give 6.
                        return (double)(firstRow + 1);
                    case 7:
                        return (double)(lastRow - firstRow + 1);
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                        // These ten cases all return a numeric grid of the area.
                        return CreateDoubleGrid(ResultObj, firstRow, firstColumn, lastRow, lastColumn);
                }
            }
        }

        if (ResultObj == null)
        {
            return null;
        }

        if (!ResultObj.HasRows())
        {
            return null;
        }

        // The cache key joins funcName, a separator and the link index; a cached entry is returned
        // as it is.
        string KeyName = null;
        if (funcName != null)
        {
            KeyName = funcName + RecordTableEnumerator.b("", 7) + wksInd;
            if (cacheRefs[KeyName] != null)
            {
                return cacheRefs[KeyName];
            }
        }

        // The row range is clamped to the block. For example, asking for rows 2 to 10 when the
        // block holds rows 5 to 8 gives a four-row array, and a segment at row 6 goes into slot 1.
        if (firstRow < ResultObj.FirstRow())
        {
            firstRow = ResultObj.FirstRow();
        }

        if (lastRow > ResultObj.LastRow())
        {
            lastRow = ResultObj.LastRow();
        }

        object[][] ResultArray = new object[lastRow - firstRow + 1][];
        int Row = 0;
        int Row2 = ResultObj.FindFirstSegment(firstRow, lastRow);
        if (Row2 != -1)
        {
            // The loop stops at the first segment past lastRow, so it relies on Segments being
            // ordered by row.
            while (Row2 < ResultObj.Segments.Count)
            {
                RowSegment segment = (RowSegment)ResultObj.Segments[Row2];
                if (segment.Row() > lastRow)
                {
                    break;
                }

                Row = segment.Row() - firstRow;
                ResultArray[Row] = segment.GetValues(firstColumn, lastColumn);
                Row2++;
            }
        }

        // Rows with no segment become arrays of nulls, so every slot has the width lastColumn -
        // firstColumn + 1.
        for (Row = 0; Row < ResultArray.Length; Row++)
        {
            if (ResultArray[Row] == null)
            {
                ResultArray[Row] = new object[lastColumn - firstColumn + 1];
            }
        }

        if (funcName != null)
        {
            // KeyName was checked above and found missing, so this Add does not meet an existing
            // key within this call.
            cacheRefs.Add(KeyName, ResultArray);
        }

        return ResultArray;
    }

    /// <summary>
    /// Reads one cell from the part at refIndex of link sheetIndex. A bad index gives a reference
    /// error, and a missing block gives null.
    /// </summary>
    internal static object GetRecordValue(ReadContext wks, int sheetIndex, int refIndex, int row, int column)
    {
        ColumnBlock block;
        ExternalLink sheet = wks.Links().Get(sheetIndex);
        if (refIndex < 0)
            return ErrorValue2.Reference;
        if (sheet.Parts() == null)
            return ErrorValue2.Reference;
        if (refIndex >= sheet.Parts().Length)
            return ErrorValue2.Reference;
        block = sheet.GetValueAt(refIndex);
        if (block == null)
            return null;
        return block.GetValue(row, column);
    }

    /// <summary>
    /// Builds a jagged array of doubles with one row per requested row, using GetNumbers for rows
    /// that exist; with no block, no rows or a missing row, that row is all zeros. For example rows
    /// 3 to 5 and columns 1 to 2 give a 3 by 2 grid.
    /// </summary>
    internal static object CreateDoubleGrid(ColumnBlock ResultObj, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        double[][] grid = new double[lastRow - firstRow + 1][];
        if (ResultObj == null || !ResultObj.HasRows())
        {
            // With no data every row is still allocated, so callers can index the whole grid
            // without null checks.
            for (int rowIndex = 0; rowIndex <= lastRow - firstRow; rowIndex++)
            {
                grid[rowIndex] = new double[lastColumn - firstColumn + 1];
            }

            return grid;
        }

        for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
        {
            RowSegment segment = ResultObj.GetRow(rowIndex);
            if (segment == null)
            {
                continue;
            }

            // The row is shifted by firstRow, so block row 4 with firstRow 3 lands in grid slot 1.
            grid[rowIndex - firstRow] = segment.GetNumbers(firstColumn, lastColumn);
        }

        for (int rowIndex = 0; rowIndex <= lastRow - firstRow; rowIndex++)
        {
            if (grid[rowIndex] == null)
            {
                grid[rowIndex] = new double[lastColumn - firstColumn + 1];
            }
        }

        return grid;
    }

    /// <summary>
    /// Same shape and filling rules as CreateDoubleGrid, but cell values are kept as objects, and
    /// empty positions hold null instead of zero.
    /// </summary>
    internal static object[][] CreateObjectGrid(ColumnBlock ResultObj, int firstRow, int firstColumn, int lastRow,
        int lastColumn)
    {
        object[][] grid = new object[lastRow - firstRow + 1][];
        if (ResultObj == null || !ResultObj.HasRows())
        {
            for (int r = 0; r <= lastRow - firstRow; r++)
            {
                grid[r] = new object[lastColumn - firstColumn + 1];
            }

            return grid;
        }

        for (int i = firstRow; i <= lastRow; i++)
        {
            RowSegment segment = ResultObj.GetRow(i);
            if (segment == null)
            {
                continue;
            }

            // Rows are fetched one by one with GetRow rather than by walking Segments, so no order
            // of segments is needed.
            grid[i - firstRow] = segment.GetValues(firstColumn, lastColumn);
        }

        for (int r = 0; r <= lastRow - firstRow; r++)
        {
            if (grid[r] == null)
            {
                grid[r] = new object[lastColumn - firstColumn + 1];
            }
        }

        return grid;
    }
}
