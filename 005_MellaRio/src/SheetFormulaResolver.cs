/*
 * Reads the cell values that formula references point at, and maps extern-sheet reference indexes
 * from one workbook context to another. GetExternSheetIndex records each source book's target book
 * index in bookMap and then returns either an externSheetMap entry or a target index built from
 * the source position. ReadFormulaValue validates the sheet and definition, then hands a
 * single-cell range to ResolveRange and a larger range to BuildValueGrid. BuildValueGrid either
 * answers a known function name directly or builds a row-by-column object array that it caches by
 * name and sheet. BuildDoubleGrid and BuildObjectGrid fill rows that have no data with empty
 * arrays, so every row of the result exists.
 */
using System.Collections;
using System.Collections.Generic;

internal class SheetFormulaResolver {
    /// <summary>
    /// The book of refIndex is looked up first. If source.htm().abod(...).axvm() is false, the book
    /// is matched by object through aboe. Otherwise it is matched by name, and a name is built from
    /// two decoded strings when rbe() gives null or empty. A result of -1 falls back to the
    /// four-argument abod call.
    /// </summary>
    internal static int GetExternSheetIndex(int refIndex, WorkbookContext source, WorkbookContext target, Hashtable externSheetMap, Hashtable bookMap) {
        int stringKey = 19;
        int sourceBookIndex = source.hss().ailt(refIndex);
        int targetBookIndex = -1;
        // The Hashtable indexer gives null for a missing key, so null marks a source book not yet
        // mapped; keys are boxed ints and match by value.
        if (bookMap[(object)sourceBookIndex] != null) {
            targetBookIndex = (int)bookMap[(object)sourceBookIndex];
        } else {
            CellBlock book = source.htm().abod(sourceBookIndex);
            string bookName = null;
            if (!book.axvm()) {
                targetBookIndex = target.htm().aboe(book);
            } else {
                bookName = source.hsj().rbe();
                if (bookName == null || bookName == "") {
                    string prefix = MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey);
                    string suffix;
                    if (source.hsj().rbs()) {
                        suffix = MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey);
                    } else {
                        suffix = MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey);
                    }
                    bookName = prefix + suffix;
                }
                targetBookIndex = target.htm().abod(bookName);
            }
            if (targetBookIndex == -1) {
                targetBookIndex = target.htm().abod(target, source, sourceBookIndex, externSheetMap);
            }
            // The mapping is recorded on every path, including the fallback, so later references
            // into the same source book skip the lookups above.
            bookMap.Add(sourceBookIndex, targetBookIndex);
        }
        // This check comes after bookMap is updated, so the book mapping is kept even when the
        // sheet index itself comes from externSheetMap.
        if (externSheetMap[(object)refIndex] != null) {
            return (int)externSheetMap[(object)refIndex];
        }
        CellPosition position = source.hss().ailu(refIndex);
        // The row and column parts of the source position, ailx and aily, are reused unchanged
        // together with the target book index.
        return target.hss().ailu((ushort)targetBookIndex, position.ailx, position.aily);
    }

    /// <summary>
    /// The sheet must be a worksheet and definitionIndex must fall inside axvh(), else
    /// ParseError.Reference is returned. A definition whose aady() is null or at most 4 long gives
    /// ParseError.Name.
    /// </summary>
    internal static object ReadFormulaValue(FormulaNode formula, WorkbookContext workbook, int sheetIndex, int areaIndex, int definitionIndex, bool isRelative, Hashtable cache) {
        CellBlock sheet = workbook.htm().abod(sheetIndex);
        CellKind kind = sheet.axvf();
        if (kind != CellKind.Worksheet) {
            return ParseError.Reference;
        }
        if (sheet.axvh() == null || definitionIndex < 0 || definitionIndex >= sheet.axvh().Count) {
            return ParseError.Reference;
        }
        CellStyle definition = (CellStyle)sheet.axvh()[definitionIndex];
        // All bounds start at 0 and are filled through ref by aadt.
        int firstRow = 0, lastRow = 0, firstColumn = 0, lastColumn = 0, area = 0, reserved = 0;
        if (definition.aady() == null || definition.aady().Length <= 4) {
            return ParseError.Name;
        }
        if (!definition.aadt(isRelative, ref area, ref reserved, ref firstRow, ref lastRow, ref firstColumn, ref lastColumn)) {
            return ParseError.Reference;
        }
        // The caller's areaIndex is replaced by the area that aadt reports.
        areaIndex = area;
        if (sheet.axvi() == null || areaIndex < 0 || areaIndex > sheet.axvi().Length) {
            return ParseError.Reference;
        }
        // Example: rows 2..2 and columns 3..3 go to ResolveRange as one cell; rows 2..4 go to
        // BuildValueGrid. The name is upper-cased, so the cache key ignores its case.
        if (firstRow != lastRow || firstColumn != lastColumn) {
            return BuildValueGrid(formula, sheetIndex, workbook, areaIndex, firstRow, firstColumn, lastRow, lastColumn, cache, definition.aadx().ToUpper());
        }
        return ResolveRange(workbook, sheetIndex, areaIndex, firstRow, firstColumn);
    }

    internal static object BuildValueGrid(FormulaNode formula, int sheetIndex, WorkbookContext workbook, int areaIndex, int firstRow, int firstColumn, int lastRow, int lastColumn, Hashtable cache, string name) {
        int stringKey = 11;
        CellBlock sheet = workbook.htm().abod(sheetIndex);
        if (areaIndex < 0 || sheet.axvi() == null || areaIndex > sheet.axvi().Length) {
            return ParseError.Reference;
        }
        CellData data = sheet.axvg(areaIndex);
        // hasData is false when the area has no CellData.
        bool hasData = data != null ? data.ailr() : false;
        string functionName;
        int functionId;
        if (formula.anam() != null && (functionName = formula.anam().anao()) != null) {
            // The 18-entry name table is built once into the static LookupTables.azsn, mapping
            // names to ids 0 through 17.
            if (LookupTables.azsn == null) {
                Dictionary<string, int> table = new Dictionary<string, int>(18);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey), 0);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey), 1);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey), 2);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey), 3);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey), 4);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey), 5);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey), 6);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey), 7);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey), 8);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey), 9);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey), 10);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey), 11);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey), 12);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey), 13);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey), 14);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey), 15);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey), 16);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey), 17);
                LookupTables.azsn = table;
            }
            if (LookupTables.azsn.TryGetValue(functionName, out functionId)) {
                switch (functionId) {
                // Sums only double and int cells and skips null rows and cells. lastRow is clamped
                // to data.ailq(). Example: 1.5, an int 2 and a string give 3.5. With no data the
                // result is 0.
                case 0: {
                    double sum = 0d;
                    if (!hasData) {
                        return sum;
                    }
                    if (lastRow > data.ailq()) {
                        lastRow = data.ailq();
                    }
                    for (int row = firstRow; row <= lastRow; row++) {
                        RowData rowData = data.ailp(row);
                        if (rowData == null) {
                            continue;
                        }
                        for (int column = firstColumn; column <= lastColumn; column++) {
                            object value = rowData.lua(column);
                            if (value == null) {
                                continue;
                            }
                            if (value is double) {
                                sum += (double)value;
                            } else if (value is int) {
                                sum += (int)value;
                            }
                        }
                    }
                    return sum;
                }
                // Gives the 1-based first column, so firstColumn 0 gives 1.0. Case 2 gives the
                // column count, so columns 2..4 give 3.
                case 1:
                    return (double)(firstColumn + 1);
                case 2:
                    return (double)(lastColumn - firstColumn + 1);
                case 3:
                case 4: {
                    double count = 0d;
                    // When the name equals this decoded string, every non-null cell counts.
                    // Otherwise only double or int cells count.
                    bool countAll = formula.anam().anao() == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey);
                    for (int row = firstRow; row <= lastRow; row++) {
                        RowData rowData = data.ailp(row);
                        if (rowData == null) {
                            continue;
                        }
                        for (int column = firstColumn; column <= lastColumn; column++) {
                            object value = rowData.lua(column);
                            if (value == null) {
                                continue;
                            }
                            if (countAll || value is double || value is int) {
                                count++;
                            }
                        }
                    }
                    return count;
                }
                // Returns the range itself as a ReferenceInfo with its bounds, area and sheet, not
                // its values.
                case 5: {
                    ReferenceInfo reference = default(ReferenceInfo);
                    reference.afzz.pjc = firstRow;
                    reference.afzz.pjd = lastRow;
                    reference.afzz.pje = firstColumn;
                    reference.afzz.pjf = lastColumn;
                    reference.afzx = areaIndex;
                    reference.afzw = sheetIndex;
                    return reference;
                }
                // Gives the 1-based first row. Case 7 gives the row count, so rows 5..9 give 5.
                case 6:
                    return (double)(firstRow + 1);
                case 7:
                    return (double)(lastRow - firstRow + 1);
                // Ids 8 to 17 share a numeric grid; BuildDoubleGrid copes with null data itself.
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
                    return BuildDoubleGrid(data, firstRow, firstColumn, lastRow, lastColumn);
                }
            }
        }
        // Reached when the formula has no function name or the name is not in the table.
        if (data == null || !data.ailr()) {
            return null;
        }
        string cacheKey = null;
        if (name != null) {
            // The key joins the name, a decoded separator and sheetIndex, so the same name on
            // different sheets is cached apart. No caching happens without a name.
            cacheKey = name + MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey) + sheetIndex;
            if (cache[(object)cacheKey] != null) {
                return cache[(object)cacheKey];
            }
        }
        // The range is clamped to the rows that data holds, so the result can be shorter than
        // asked. Example: a request for rows 0..100 with ailp()=3 and ailq()=10 gives 8 rows, with
        // row 3 at index 0.
        if (firstRow < data.ailp()) {
            firstRow = data.ailp();
        }
        if (lastRow > data.ailq()) {
            lastRow = data.ailq();
        }
        object[][] rows = new object[lastRow - firstRow + 1][];
        // ailq(firstRow, lastRow) gives a start position in ailm, or -1. The loop stops at the
        // first row past lastRow, so it relies on ailm being ordered by ltw().
        int rowIndex = data.ailq(firstRow, lastRow);
        if (rowIndex != -1) {
            while (rowIndex < data.ailm.Count) {
                RowData rowData = (RowData)data.ailm[rowIndex];
                if (rowData.ltw() > lastRow) {
                    break;
                }
                rows[rowData.ltw() - firstRow] = rowData.ltz(firstColumn, lastColumn);
                rowIndex++;
            }
        }
        // Rows without data become null-filled arrays of the column width, so callers can index
        // every row.
        for (int i = 0; i < rows.Length; i++) {
            if (rows[i] == null) {
                rows[i] = new object[lastColumn - firstColumn + 1];
            }
        }
        if (name != null) {
            // The cached array is the same instance returned here, so later cache hits return this
            // shared array.
            cache.Add(cacheKey, rows);
        }
        return rows;
    }

    /// <summary>
    /// Reads one cell. It gives ParseError.Reference for a bad area index, null when the area has
    /// no data, and otherwise data.ailp(row, column).
    /// </summary>
    internal static object ResolveRange(WorkbookContext workbook, int sheetIndex, int areaIndex, int row, int column) {
        CellBlock sheet = workbook.htm().abod(sheetIndex);
        if (areaIndex < 0 || sheet.axvi() == null || areaIndex > sheet.axvi().Length) {
            return ParseError.Reference;
        }
        CellData data = sheet.axvg(areaIndex);
        if (data == null) {
            return null;
        }
        return data.ailp(row, column);
    }

    /// <summary>
    /// Builds lastRow - firstRow + 1 rows, each lastColumn - firstColumn + 1 wide. Example: rows
    /// 2..4 by columns 1..3 give 3 rows of 3. Without usable data every row is zeros.
    /// </summary>
    internal static object BuildDoubleGrid(CellData data, int firstRow, int firstColumn, int lastRow, int lastColumn) {
        double[][] rows = new double[lastRow - firstRow + 1][];
        if (data == null || !data.ailr()) {
            for (int i = 0; i <= lastRow - firstRow; i++) {
                rows[i] = new double[lastColumn - firstColumn + 1];
            }
            return rows;
        }
        for (int row = firstRow; row <= lastRow; row++) {
            RowData rowData = data.ailp(row);
            if (rowData != null) {
                // ltw(first, last) gives the numeric values of one row for the column range.
                rows[row - firstRow] = rowData.ltw(firstColumn, lastColumn);
            }
        }
        // Rows that data does not hold stay zero-filled, so every row is the full width.
        for (int i = 0; i <= lastRow - firstRow; i++) {
            if (rows[i] == null) {
                rows[i] = new double[lastColumn - firstColumn + 1];
            }
        }
        return rows;
    }

    /// <summary>
    /// Has the same shape rules as BuildDoubleGrid but holds objects, with null for empty cells.
    /// Unlike the end of BuildValueGrid, it neither clamps the range to the data nor caches.
    /// </summary>
    internal static object[][] BuildObjectGrid(CellData data, int firstRow, int firstColumn, int lastRow, int lastColumn) {
        object[][] rows = new object[lastRow - firstRow + 1][];
        if (data == null || !data.ailr()) {
            for (int i = 0; i <= lastRow - firstRow; i++) {
                rows[i] = new object[lastColumn - firstColumn + 1];
            }
            return rows;
        }
        for (int row = firstRow; row <= lastRow; row++) {
            RowData rowData = data.ailp(row);
            if (rowData != null) {
                rows[row - firstRow] = rowData.ltz(firstColumn, lastColumn);
            }
        }
        for (int i = 0; i <= lastRow - firstRow; i++) {
            if (rows[i] == null) {
                rows[i] = new object[lastColumn - firstColumn + 1];
            }
        }
        return rows;
    }
}
