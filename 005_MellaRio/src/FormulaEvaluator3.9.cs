/*
 * Evaluates an area reference (a rectangle of rows and columns on a worksheet) in the context of
 * the formula node that owns it. It decides the result from the parent node's name. Structured
 * references read a single cell. Otherwise the parent's name is mapped through a lazily built
 * table to an index from 0 to 43, and each index either folds the area into a scalar or returns a
 * row or column number or count. Other indices return a RangeReference built by
 * CreateAreaReference or the cell values from ReadRangeValues. Names missing from the table, and
 * nodes without a named parent, fall back to ReadRangeValues.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

partial class FormulaEvaluator3
{
    /// <summary>
    /// Returns a double, bool, null, ErrorValue.Value, a jagged row-number array, a RangeReference
    /// or whatever the Read/Build helpers produce. The bounds may arrive in either order: they are
    /// swapped into ascending order before any function-specific work, but the last row and column
    /// as passed are kept for index 19. When isArrayContext is false it is recomputed from the
    /// cell's style flag, so a styled cell is treated like an array context even if the caller did
    /// not say so.
    /// </summary>
    private object EvaluateAreaReference(RecordNode node, Worksheet2 sheet, Cell4 cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool isArrayContext, bool allowTables)
    {
        // Key handed to RecordTableEnumerator.b with every lookup string below, so each name
        // comparison in this method goes through the same call.
        const int stringKey = 14;
        bool isStructured = false;
        if (!isArrayContext)
            isArrayContext = cell != null && cell.HasStyleFlag();
        // Structured-reference detection is only tried outside an array context, so an array
        // context always takes the general path below.
        if (!isArrayContext)
            isStructured = ReferenceScanner.IsStructuredReference(node, allowTables);

        if (isStructured)
        {
            // While IsDirty is set, the structured path reads the single cell at the unclipped
            // top-left corner instead of clipping against the current cell.
            if (IsDirty)
                return ReadCellValue(node, sheet, cell, firstRow, firstColumn);
            // ClipIndexRange returns a row in element 0 and a column in element 1, or null when no
            // cell can be chosen; null becomes the error value rather than a read.
            int[] clipped = ReferenceScanner.ClipIndexRange(cell, firstRow, firstColumn, lastRow, lastColumn);
            if (clipped == null)
                return ErrorValue.Value;
            return ReadCellValue(node, sheet, cell, clipped[0], clipped[1]);
        }

        bool isEmpty = true;
        // Captured before the swap below, so index 19 can build its reference from the bounds
        // exactly as the caller gave them.
        int originalLastRow = lastRow;
        int originalLastColumn = lastColumn;
        // Runs before the bounds are normalised, so xog sees the raw, possibly reversed,
        // coordinates in column-first order.
        if (aare == 0)
            sheet.lof().afnt.xog(cell, sheet, firstColumn, firstRow, lastColumn, lastRow);
        // Normalise so firstRow <= lastRow, e.g. rows 7 and 3 become 3 and 7; every loop below
        // counts upward and would do nothing on a reversed range.
        if (firstRow > lastRow)
        {
            int swap = firstRow;
            firstRow = lastRow;
            lastRow = swap;
        }
        if (firstColumn > lastColumn)
        {
            int swap = firstColumn;
            firstColumn = lastColumn;
            lastColumn = swap;
        }

        // A reference with no parent, or a parent without a name, has nothing to dispatch on and
        // is returned as plain range values.
        if (node.Parent == null)
            return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        string functionName = node.Parent.Name;
        if (functionName == null)
            return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);

        // The name table is built on first use and stored in LookupTables.bcji, so later calls
        // reuse it; its 44 entries map to the case indices 0 to 43 of the switch below.
        if (LookupTables.bcji == null)
        {
            Dictionary<string, int> functions = new Dictionary<string, int>(44);
            functions.Add(RecordTableEnumerator.b("", stringKey), 0);
            functions.Add(RecordTableEnumerator.b("", stringKey), 1);
            functions.Add(RecordTableEnumerator.b("", stringKey), 2);
            functions.Add(RecordTableEnumerator.b("", stringKey), 3);
            functions.Add(RecordTableEnumerator.b("", stringKey), 4);
            functions.Add(RecordTableEnumerator.b("", stringKey), 5);
            functions.Add(RecordTableEnumerator.b("", stringKey), 6);
            functions.Add(RecordTableEnumerator.b("", stringKey), 7);
            functions.Add(RecordTableEnumerator.b("", stringKey), 8);
            functions.Add(RecordTableEnumerator.b("", stringKey), 9);
            functions.Add(RecordTableEnumerator.b("", stringKey), 10);
            functions.Add(RecordTableEnumerator.b("", stringKey), 11);
            functions.Add(RecordTableEnumerator.b("", stringKey), 12);
            functions.Add(RecordTableEnumerator.b("", stringKey), 13);
            functions.Add(RecordTableEnumerator.b("", stringKey), 14);
            functions.Add(RecordTableEnumerator.b("", stringKey), 15);
            functions.Add(RecordTableEnumerator.b("", stringKey), 16);
            functions.Add(RecordTableEnumerator.b("", stringKey), 17);
            functions.Add(RecordTableEnumerator.b("", stringKey), 18);
            functions.Add(RecordTableEnumerator.b("", stringKey), 19);
            functions.Add(RecordTableEnumerator.b("", stringKey), 20);
            functions.Add(RecordTableEnumerator.b("", stringKey), 21);
            functions.Add(RecordTableEnumerator.b("", stringKey), 22);
            functions.Add(RecordTableEnumerator.b("", stringKey), 23);
            functions.Add(RecordTableEnumerator.b("", stringKey), 24);
            functions.Add(RecordTableEnumerator.b("", stringKey), 25);
            functions.Add(RecordTableEnumerator.b("", stringKey), 26);
            functions.Add(RecordTableEnumerator.b("", stringKey), 27);
            functions.Add(RecordTableEnumerator.b("", stringKey), 28);
            functions.Add(RecordTableEnumerator.b("", stringKey), 29);
            functions.Add(RecordTableEnumerator.b("", stringKey), 30);
            functions.Add(RecordTableEnumerator.b("", stringKey), 31);
            functions.Add(RecordTableEnumerator.b("", stringKey), 32);
            functions.Add(RecordTableEnumerator.b("", stringKey), 33);
            functions.Add(RecordTableEnumerator.b("", stringKey), 34);
            functions.Add(RecordTableEnumerator.b("", stringKey), 35);
            functions.Add(RecordTableEnumerator.b("", stringKey), 36);
            functions.Add(RecordTableEnumerator.b("", stringKey), 37);
            functions.Add(RecordTableEnumerator.b("", stringKey), 38);
            functions.Add(RecordTableEnumerator.b("", stringKey), 39);
            functions.Add(RecordTableEnumerator.b("", stringKey), 40);
            functions.Add(RecordTableEnumerator.b("", stringKey), 41);
            functions.Add(RecordTableEnumerator.b("", stringKey), 42);
            functions.Add(RecordTableEnumerator.b("", stringKey), 43);
            LookupTables.bcji = functions;
        }

        int functionIndex;
        // Names not in the table are not an error; they get the plain range values like an unnamed
        // parent.
        if (!LookupTables.bcji.TryGetValue(functionName, out functionIndex))
            return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);

        switch (functionIndex)
        {
            // Sums doubles, and DateTime values converted to a serial number, over the stored rows
            // of the area; any ErrorValue in the area is returned at once and stops the sum.
            case 0:
            case 1:
                {
                    double sum = 0.0;
                    int count = 0;
                    RecordList3 rows = sheet.loi().agqj();
                    // wdi gives the index of the first stored row to visit, or -1 when there is
                    // none, so rows with no stored data cost nothing; the loop walks the row list
                    // by position, not by row number.
                    for (int index = rows.wdi(firstRow, lastRow); index != -1 && index < rows.Count; index++)
                    {
                        CellRow row = rows.wdg(index);
                        // Stops at the first stored row past lastRow, so later entries in the list
                        // are never read.
                        if (row.akcz > lastRow)
                            break;
                        for (int column = firstColumn; column <= lastColumn; column++)
                        {
                            Cell4 rowCell = row.akdo(column);
                            if (rowCell == null)
                                continue;
                            object value = ReadCell(rowCell);
                            if (value == null)
                                continue;
                            if (value is ErrorValue)
                                return value;
                            switch (Type.GetTypeCode(value.GetType()))
                            {
                                case TypeCode.Double:
                                    sum += (double)value;
                                    // Only one of the two names sharing this case counts the
                                    // numbers it adds; for the other, isEmpty stays true and count
                                    // stays zero.
                                    if (functionName == RecordTableEnumerator.b("", stringKey))
                                    {
                                        count++;
                                        isEmpty = false;
                                    }
                                    break;
                                case TypeCode.DateTime:
                                    sum += DateConverter.avgo((DateTime)value, ApplicationContext.afok().zqz());
                                    if (functionName == RecordTableEnumerator.b("", stringKey))
                                    {
                                        count++;
                                        isEmpty = false;
                                    }
                                    break;
                            }
                        }
                    }
                    // For the counting name, an area with no numbers gives null instead of 0.0,
                    // and cachedCount is set to one less than the number of values added; for
                    // example three numbers leave cachedCount at 2.
                    if (functionName == RecordTableEnumerator.b("", stringKey))
                    {
                        if (isEmpty)
                            return null;
                        cachedCount = count - 1;
                    }
                    return sum;
                }
            case 2:
                // Column indices are zero-based here, so the result is one-based: firstColumn 2
                // gives 3.0.
                return (double)(firstColumn + 1);
            case 3:
                // Width of the area after normalisation, e.g. columns 2 to 4 give 3.0.
                return (double)(lastColumn - firstColumn + 1);
            case 4:
                return ErrorValue.Value;
            // Counts non-null cell values. For one of the two names only doubles count; the other
            // counts any non-null value, errors included.
            case 5:
            case 6:
                {
                    double count = 0.0;
                    // Clamps the last row to agrm() so a whole-column reference does not loop over
                    // rows beyond that bound.
                    if (lastRow > sheet.loi().agrm())
                        lastRow = (ushort)sheet.loi().agrm();
                    for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
                    {
                        // Rows are fetched by row number with wdf; a null row means no stored
                        // cells and is skipped.
                        CellRow row = sheet.loi().agqj().wdf(rowIndex);
                        if (row == null)
                            continue;
                        for (int column = firstColumn; column <= lastColumn; column++)
                        {
                            Cell4 rowCell = row.akdo(column);
                            if (rowCell == null)
                                continue;
                            object value = ReadCell(rowCell);
                            if (value == null)
                                continue;
                            if (functionName == RecordTableEnumerator.b("", stringKey))
                            {
                                if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
                                    count++;
                            }
                            else
                            {
                                count++;
                            }
                        }
                    }
                    return count;
                }
            case 7:
                return ErrorValue.Value;
            case 8:
                {
                    // In an array context, or when the cell has its style flag, the area is
                    // returned as values.
                    if (isArrayContext || (cell != null && cell.HasStyleFlag()))
                        return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                    if (node.Parent.Data[0] != 66)
                        return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                    if (node.Parent.Data[0] != 34)
                        return ErrorValue.Value;
                    RecordNode grandParent = node.Parent.Parent;
                    if (grandParent == null)
                        return ErrorValue.Value;
                    string grandParentName = grandParent.Name;
                    if (grandParentName == null || grandParentName != RecordTableEnumerator.b("", stringKey))
                        return ErrorValue.Value;
                    if (grandParent.Children[1] == node)
                        return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                    if (sheet.loi().agqj(0) < lastRow)
                        lastRow = sheet.loi().agqj(0);
                    return CreateAreaReference(sheet, firstRow, lastRow, firstColumn, lastColumn);
                }
            // Min or max over every position in the area up to row agqj(0): a missing cell counts
            // as 0.0, and other cells are converted with amju before comparing. The first value
            // seeds the result, so with cells 5, 2 and 9 one name yields 9.0 and the other 2.0,
            // and any error is returned at once.
            case 9:
            case 10:
                {
                    double extreme = 0.0;
                    // Rows beyond agqj(0) are not visited even if lastRow is larger, which bounds
                    // whole-column references.
                    for (int rowIndex = firstRow; rowIndex <= lastRow && rowIndex <= sheet.loi().agqj(0); rowIndex++)
                    {
                        for (int column = firstColumn; column <= lastColumn; column++)
                        {
                            Cell4 rowCell = sheet.loi().agqt((ushort)rowIndex, column);
                            object value;
                            if (rowCell == null)
                            {
                                value = 0.0;
                            }
                            else
                            {
                                value = ValueConverter.amju(ReadCell(rowCell), ApplicationContext.afok().zqz());
                                if (value is ErrorValue)
                                    return value;
                            }
                            if (isEmpty)
                            {
                                extreme = (double)value;
                                isEmpty = false;
                            }
                            else if (functionName == RecordTableEnumerator.b("", stringKey))
                            {
                                if ((double)value > extreme)
                                    extreme = (double)value;
                            }
                            else if ((double)value < extreme)
                            {
                                extreme = (double)value;
                            }
                        }
                    }
                    // Only possible when no position was visited, such as an area lying wholly
                    // beyond row agqj(0).
                    if (isEmpty)
                        return null;
                    return extreme;
                }
            // Min or max like the previous case, but missing cells, nulls and values that are not
            // double after DateTime conversion are skipped rather than counted as zero. Cells
            // holding 5, text and 2 therefore give 5.0 or 2.0, and an area with no numbers gives
            // null.
            case 11:
            case 12:
                {
                    double extreme = 0.0;
                    for (int rowIndex = firstRow; rowIndex <= lastRow && rowIndex <= sheet.loi().agqj(0); rowIndex++)
                    {
                        for (int column = firstColumn; column <= lastColumn; column++)
                        {
                            Cell4 rowCell = sheet.loi().agqt((ushort)rowIndex, column);
                            if (rowCell == null)
                                continue;
                            object value = ReadCell(rowCell);
                            if (value == null)
                                continue;
                            if (value is ErrorValue)
                                return value;
                            if (value is DateTime)
                                value = ValueConverter.amjs(value, ApplicationContext.afok().zqz());
                            if (!(value is double))
                                continue;
                            double number = (double)value;
                            if (isEmpty)
                            {
                                extreme = number;
                                isEmpty = false;
                            }
                            else if (functionName == RecordTableEnumerator.b("", stringKey))
                            {
                                if (number > extreme)
                                    extreme = number;
                            }
                            else if (number < extreme)
                            {
                                extreme = number;
                            }
                        }
                    }
                    if (isEmpty)
                        return null;
                    return extreme;
                }
            // True only when every numeric and boolean value is non-zero or true; the first zero
            // or false returns false at once. Values of other types are ignored, and null is
            // returned when no numeric or boolean value was seen.
            case 13:
                {
                    for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
                    {
                        for (int column = firstColumn; column <= lastColumn; column++)
                        {
                            Cell4 rowCell = sheet.loi().agqt(rowIndex, column);
                            if (rowCell == null)
                                continue;
                            object value = ReadCell(rowCell);
                            if (value == null)
                                continue;
                            if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
                            {
                                // A double counts as zero when its magnitude is below
                                // double.Epsilon, which in practice means exactly zero.
                                if (Math.Abs((double)value) < double.Epsilon)
                                    return false;
                                isEmpty = false;
                            }
                            if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
                            {
                                if (!(bool)value)
                                    return false;
                                isEmpty = false;
                            }
                        }
                    }
                    if (isEmpty)
                        return null;
                    return true;
                }
            // Mirror of the previous case: the first non-zero number or true returns true; zeros
            // and false keep scanning. False is returned if all such values were zero or false,
            // and null if there were none.
            case 14:
                {
                    for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
                    {
                        for (int column = firstColumn; column <= lastColumn; column++)
                        {
                            Cell4 rowCell = sheet.loi().agqt(rowIndex, column);
                            if (rowCell == null)
                                continue;
                            object value = ReadCell(rowCell);
                            if (value == null)
                                continue;
                            if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
                            {
                                if (!(Math.Abs((double)value) < double.Epsilon))
                                    return true;
                                isEmpty = false;
                            }
                            if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
                            {
                                if ((bool)value)
                                    return true;
                                isEmpty = false;
                            }
                        }
                    }
                    if (isEmpty)
                        return null;
                    return false;
                }
            // Indices 15 to 19 return a reference only when this node sits at the argument
            // position the function expects one; in any other position the area is read as values.
            case 15:
                if (node.Parent.Children[0] != node)
                    return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                return CreateAreaReference(sheet, firstRow, lastRow, firstColumn, lastColumn);
            case 16:
            case 17:
            case 18:
                if (node.Parent.Children[1] != node)
                    return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                return CreateAreaReference(sheet, firstRow, lastRow, firstColumn, lastColumn);
            case 19:
                // The count check guards the index access, since the function may have only two
                // arguments.
                if (node.Parent.Children.Count <= 2 || node.Parent.Children[2] != node)
                    return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                // Uses the last row and column as the caller passed them, paired with the
                // normalised first row and column, so a reversed range is not reassembled in
                // sorted order here.
                return CreateAreaReference(sheet, firstRow, originalLastRow, firstColumn, originalLastColumn);
            case 20:
                {
                    // The reference is tagged with the result of ApplicationContext.afos().tdw()
                    // before it is returned.
                    RangeReference reference = CreateAreaReference(sheet, firstRow, lastRow, firstColumn, lastColumn);
                    reference.bbfz = ApplicationContext.afos().tdw();
                    return reference;
                }
            case 21:
            case 22:
            case 23:
                // For indices 21 to 23, values are read only when the node is the second argument;
                // in other positions a reference is returned, with its last row clamped to
                // agqj(0).
                if (node.Parent.Children[1] == node)
                    return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                if (sheet.loi().agqj(0) < lastRow)
                    lastRow = sheet.loi().agqj(0);
                return CreateAreaReference(sheet, firstRow, lastRow, firstColumn, lastColumn);
            case 24:
            case 25:
            case 26:
            case 27:
                // Indices 24 to 27 always return a reference, clamped like the cases above.
                if (sheet.loi().agqj(0) < lastRow)
                    lastRow = sheet.loi().agqj(0);
                return CreateAreaReference(sheet, firstRow, lastRow, firstColumn, lastColumn);
            case 28:
                {
                    // Returns the one-based row number of the top row as a scalar unless the cell
                    // has its style flag. In that case it returns one single-element row per area
                    // row, e.g. rows 3 to 5 give {{4.0},{5.0},{6.0}}.
                    if (cell == null || !cell.HasStyleFlag())
                        return (double)(firstRow + 1);
                    object[][] rowNumbers = new object[lastRow - firstRow + 1][];
                    for (int index = 0; index < rowNumbers.Length; index++)
                        rowNumbers[index] = new object[] { (double)(firstRow + index + 1) };
                    return rowNumbers;
                }
            case 29:
                // Height of the area after normalisation, e.g. rows 0 to 9 give 10.0.
                return (double)(lastRow - firstRow + 1);
            case 30:
                // The reverse of the rule for index 15: the first argument is read as values, and
                // any other position returns a reference.
                if (node.Parent.Children[0] == node)
                    return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                return CreateAreaReference(sheet, firstRow, lastRow, firstColumn, lastColumn);
            case 31:
            case 32:
            case 33:
            case 34:
            case 35:
            case 36:
                return BuildValueMatrix(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            case 37:
                return BuildValueGrid(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            case 38:
                return BuildValueMatrixWithFlags(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, false, false);
            case 39:
                // The last row is clamped to agqj(0) before reading values, so trailing rows
                // beyond that bound are not materialised.
                if (lastRow > sheet.loi().agqj(0))
                    lastRow = (ushort)sheet.loi().agqj(0);
                return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            case 40:
            case 41:
            case 42:
                return CreateAreaReference(sheet, firstRow, lastRow, firstColumn, lastColumn);
            case 43:
                {
                    // As the second argument, the reference also records the worksheet itself in
                    // bbgb; in other positions the area is read as values.
                    if (node.Parent.Children[1] != node)
                        return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                    RangeReference reference = CreateAreaReference(sheet, firstRow, lastRow, firstColumn, lastColumn);
                    reference.bbgb = sheet;
                    return reference;
                }
            default:
                return ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        }
    }

    /// <summary>
    /// Builds a RangeReference from the given bounds without reordering or clamping them, so
    /// callers that need sorted or clamped bounds must pass them that way. The bounds are stored in
    /// bbgc in the order first row, last row, first column, last column, and the sheet's lqs()
    /// result goes into bbga.
    /// </summary>
    private static RangeReference CreateAreaReference(Worksheet2 sheet, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        RangeReference reference = default(RangeReference);
        reference.bbgc.aeeq = firstRow;
        reference.bbgc.aeer = lastRow;
        reference.bbgc.aees = firstColumn;
        reference.bbgc.aeet = lastColumn;
        reference.bbga = sheet.lqs();
        return reference;
    }
}
