/*
 * Evaluates a formula node that takes a cell range, and picks its result by the string that
 * node.qqc().qqa() returns. It first decides between array evaluation and resolving the range to a
 * single reference. It then puts the bounds in order and looks the name up in a lazily built table
 * that maps 44 strings to case numbers 0 to 43. Each case does one of four things: folds the
 * range's cells into one value (sums, counts, running extremes, true/false tests), returns row or
 * column numbers or sizes, packs the bounds into a CellReference, or hands the range to a builder
 * such as BuildValueMatrix. Missing nodes, null names and unknown names all fall back to
 * BuildValueMatrix.
 */
using System;
using System.Collections.Generic;

internal partial class FormulaEvaluator
{
    #region Methods

    /// <summary>
    /// Evaluates the function that a range argument belongs to over that range.
    /// </summary>
    /// <param name="node"><see cref="FormulaNode3"/></param>
    /// <param name="workbook"><see cref="Workbook"/></param>
    /// <param name="context"><see cref="EvalContext"/></param>
    /// <param name="firstColumn">First column of the range.</param>
    /// <param name="lastColumn">Last column of the range.</param>
    /// <param name="firstRow">First row of the range.</param>
    /// <param name="lastRow">Last row of the range.</param>
    /// <param name="isArray">Whether the range is evaluated as an array.</param>
    /// <param name="flag">Passed on to the reference check.</param>
    /// <returns>A <see cref="System.Object"/> value that represents the result of the calculation.</returns>
    private object EvaluateNode(FormulaNode3 node, Workbook workbook, EvalContext context, int firstColumn, int lastColumn, int firstRow, int lastRow, bool isArray, bool flag)
    {
        // The same key is passed to every RecordTableEnumerator.b call in the method, both when
        // the table is built and in each later name comparison, so both sides are produced the
        // same way.
        int stringKey = 3;
        // Stays false unless the range is not evaluated as an array and ContextFlags.acsm reports
        // that the node should be treated as a reference.
        bool isReference = false;

        // A caller that passes isArray = false can still get array evaluation when the context
        // reports tqp(). A null context keeps it false.
        if (!isArray)
        {
            isArray = context != null && context.tqp();
        }

        // The reference check only runs for non-array evaluation, so an array evaluation always
        // goes on to the function table below.
        if (!isArray)
        {
            isReference = ContextFlags.acsm(node, flag);
        }

        // In reference mode the whole range is reduced to one cell position, and ResolveReference
        // evaluates that cell instead of the range.
        if (isReference)
        {
            // When ztr is set, the top-left corner is used directly, from the bounds as passed in
            // and before any swapping. For example, firstColumn 5 and firstRow 2 resolve cell (5,
            // 2) even if lastColumn is smaller.
            if (ztr)
            {
                return ResolveReference(node, workbook, context, firstColumn, firstRow);
            }

            // Otherwise ContextFlags.acsm picks a position inside the range from the context. A
            // null result means no usable position, which becomes ErrorValue. Element 0 is passed
            // as the column and element 1 as the row.
            int[] position = ContextFlags.acsm(context, firstColumn, firstRow, lastColumn, lastRow);
            if (position == null)
            {
                return ErrorValue.Value;
            }

            return ResolveReference(node, workbook, context, position[0], position[1]);
        }

        // isEmpty tracks whether any cell has contributed to a result, so folding cases can return
        // null for a range with nothing usable instead of 0 or a default.
        bool isEmpty = true;
        double current = 0.0;
        // The unswapped and unclamped bounds are kept here because case 19 builds its reference
        // from them rather than from the normalized values.
        int originalLastColumn = lastColumn;
        int originalLastRow = lastRow;
        CellReference reference;

        // This runs before the swaps below, so wrf receives the bounds in their original order.
        // Note that the argument order is row, column, row, column.
        if ((int)State == 0)
        {
            workbook.lex().aelh.wrf(context, workbook, firstRow, firstColumn, lastRow, lastColumn);
        }

        // From here on firstColumn <= lastColumn and firstRow <= lastRow hold, which every loop
        // below relies on. For example, columns 7..3 become 3..7.
        if (firstColumn > lastColumn)
        {
            int swap = firstColumn;
            firstColumn = lastColumn;
            lastColumn = swap;
        }

        if (firstRow > lastRow)
        {
            int swap = firstRow;
            firstRow = lastRow;
            lastRow = swap;
        }

        // Without a node from qqc(), or without a name from it, there is nothing to dispatch on,
        // so the range is returned as a plain value matrix.
        if (node.qqc() == null)
        {
            return BuildValueMatrix(node, workbook, context, firstColumn, lastColumn, firstRow, lastRow);
        }

        string functionName = node.qqc().qqa();
        if (functionName == null)
        {
            return BuildValueMatrix(node, workbook, context, firstColumn, lastColumn, firstRow, lastRow);
        }

        // The lookup table is built only on first use and is then reused through
        // FunctionTable.baxg by later calls. The collection initializer uses Dictionary.Add, which
        // throws if any two generated keys are equal. The capacity of 44 matches the number of
        // entries.
        if (FunctionTable.baxg == null)
        {
            FunctionTable.baxg = new Dictionary<string, int>(44)
            {
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 0 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 3 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 6 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 7 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 8 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 9 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 10 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 11 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 12 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 13 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 14 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 15 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 16 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 17 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 18 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 19 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 20 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 21 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 22 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 23 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 24 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 25 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 26 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 27 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 28 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 29 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 30 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 31 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 32 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 33 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 34 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 35 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 36 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 37 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 38 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 39 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 40 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 41 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 42 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 43 }
            };
        }

        int functionIndex;
        // A name not found in the table is not an error. The range is simply returned as a value
        // matrix, the same as the default case.
        if (!FunctionTable.baxg.TryGetValue(functionName, out functionIndex))
        {
            return BuildValueMatrix(node, workbook, context, firstColumn, lastColumn, firstRow, lastRow);
        }

        switch (functionIndex)
        {
            // Sums every number and date in the range. Nulls and other types are skipped, and the
            // first ErrorValue found is returned at once.
            case 0:
            case 1:
            {
                double sum = 0.0;
                int matchCount = 0;
                // vgg finds the first stored column entry within firstColumn..lastColumn, and -1
                // means there is none, giving a sum of 0. Only stored entries are walked, so
                // columns with no data cost nothing.
                RangeList columns = workbook.lez().afnw();
                int columnIndex = columns.vgg(firstColumn, lastColumn);
                if (columnIndex != -1)
                {
                    for (; columnIndex < columns.Count; columnIndex++)
                    {
                        ColumnData column = columns.vgf(columnIndex);
                        // The break assumes the entries are ordered by aiyf, so the first entry
                        // past lastColumn ends the walk.
                        if (column.aiyf > lastColumn)
                        {
                            break;
                        }

                        for (int row = firstRow; row <= lastRow; row++)
                        {
                            EvalContext cell = column.aiyy(row);
                            if (cell == null)
                            {
                                continue;
                            }

                            object value = ReadCell(cell);
                            if (value == null)
                            {
                                continue;
                            }

                            if (value is ErrorValue)
                            {
                                return value;
                            }

                            switch (Type.GetTypeCode(value.GetType()))
                            {
                                case TypeCode.Double:
                                    sum += (double)value;
                                    // The count of contributing cells is kept only when the name
                                    // equals this specific string. For the other name in this
                                    // case, isEmpty stays true and only the sum matters.
                                    if (node.qqc().qqa() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                                    {
                                        matchCount++;
                                        isEmpty = false;
                                    }
                                    break;
                                case TypeCode.DateTime:
                                    // A date is turned into a number using the runtime value from
                                    // RuntimeContext.aely().ytl() before it is added, so dates and
                                    // doubles sum together.
                                    double dateValue = DateConverter2.atwy((DateTime)value, RuntimeContext.aely().ytl());
                                    sum += dateValue;
                                    if (node.qqc().qqa() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                                    {
                                        matchCount++;
                                        isEmpty = false;
                                    }
                                    break;
                            }
                        }
                    }
                }

                // For the counting name, a range with no numbers or dates gives null. Otherwise
                // pendingCount keeps the count minus one for the caller's state. For example,
                // cells 2, 3 and 5 give sum 10, matchCount 3 and pendingCount 2.
                if (node.qqc().qqa() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                {
                    if (isEmpty)
                    {
                        return null;
                    }

                    pendingCount = matchCount - 1;
                }

                return sum;
            }

            case 2:
                // Rows are zero-based here, so the result is one-based. For example, a range
                // starting at row 0 gives 1.0.
                return (double)(firstRow + 1);

            case 3:
                // This is the inclusive row count taken from the normalized bounds. For example,
                // rows 4..9 give 6.0.
                return (double)(lastRow - firstRow + 1);

            case 4:
                return ErrorValue.Value;

            case 5:
            case 6:
            {
                // Counts cells in the range. One name counts every non-null value, and the other
                // counts only doubles, per the test below.
                double count = 0.0;
                // The last column is limited to afof() so that no columns past that bound are
                // looked up. Columns with no stored entry (vge returns null) are skipped.
                if (lastColumn > workbook.lez().afof())
                {
                    lastColumn = (ushort)workbook.lez().afof();
                }

                for (int columnIndex = firstColumn; columnIndex <= lastColumn; columnIndex++)
                {
                    ColumnData column = workbook.lez().afnw().vge(columnIndex);
                    if (column == null)
                    {
                        continue;
                    }

                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        EvalContext cell = column.aiyy(row);
                        if (cell == null)
                        {
                            continue;
                        }

                        object value = ReadCell(cell);
                        if (value == null)
                        {
                            continue;
                        }

                        // An ErrorValue is not returned here. It is counted like any other value
                        // under the first name, but not under the double-only name.
                        if (node.qqc().qqa() != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
                            || Type.GetTypeCode(value.GetType()) == TypeCode.Double)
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
                // Under array evaluation, or when the context reports tqp(), the range is handed
                // over as a value matrix instead of being resolved further.
                if (isArray || context.tqp())
                {
                    return BuildValueMatrix(node, workbook, context, firstColumn, lastColumn, firstRow, lastRow);
                }

                if (node.qqc().qqb()[0] != 66)
                {
                    return BuildValueMatrix(node, workbook, context, firstColumn, lastColumn, firstRow, lastRow);
                }

                if (node.qqc().qqb()[0] != 34)
                {
                    return ErrorValue.Value;
                }

                FormulaNode3 parent = node.qqc().qqc();
                if (parent == null)
                {
                    return ErrorValue.Value;
                }

                string parentName = parent.qqa();
                if (parentName == null || parentName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                {
                    return ErrorValue.Value;
                }

                if (parent.qqd()[1] == node)
                {
                    return BuildValueMatrix(node, workbook, context, firstColumn, lastColumn, firstRow, lastRow);
                }

                // Before the bounds are packed into a reference, the last column is limited to
                // afnw(0), so the reference never extends past that column.
                if (workbook.lez().afnw(0) < lastColumn)
                {
                    lastColumn = workbook.lez().afnw(0);
                }

                // CellReference packs the range as azui.adch/adci (first and last column) and
                // azui.adcj/adck (first and last row), with azug from workbook.lhh(). The cases
                // below fill it the same way.
                reference = default(CellReference);
                reference.azui.adch = firstColumn;
                reference.azui.adci = lastColumn;
                reference.azui.adcj = firstRow;
                reference.azui.adck = lastRow;
                reference.azug = workbook.lhh();
                return reference;
            }

            case 9:
            case 10:
            {
                // Finds the largest value (for the name matched below) or the smallest value
                // across the range, limited to columns up to afnw(0).
                for (int columnIndex = firstColumn; columnIndex <= lastColumn && columnIndex <= workbook.lez().afnw(0); columnIndex++)
                {
                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        EvalContext cell = workbook.lez().afnr((ushort)columnIndex, row);
                        object value;
                        if (cell == null)
                        {
                            // An empty cell counts as 0.0 rather than being skipped. For example,
                            // 4, empty and 7 give a maximum of 7 but a minimum of 0.
                            value = 0.0;
                        }
                        else
                        {
                            value = ReadCell(cell);
                            // Each cell value goes through ValueConverter.alep, and an ErrorValue
                            // result is returned at once.
                            value = ValueConverter.alep(value, RuntimeContext.aely().ytl());
                            if (value is ErrorValue)
                            {
                                return value;
                            }
                        }

                        // The first value seen seeds the running extreme, so no starting sentinel
                        // is needed. An empty range returns null.
                        if (isEmpty)
                        {
                            current = (double)value;
                            isEmpty = false;
                        }
                        else if (node.qqc().qqa() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                        {
                            if ((double)value > current)
                            {
                                current = (double)value;
                            }
                        }
                        else if ((double)value < current)
                        {
                            current = (double)value;
                        }
                    }
                }

                if (isEmpty)
                {
                    return null;
                }

                return current;
            }

            case 11:
            case 12:
            {
                // This is the same extreme search, but empty cells, nulls and non-numeric values
                // are skipped rather than treated as zero. For example, 4, empty and 7 give a
                // minimum of 4.
                for (int columnIndex = firstColumn; columnIndex <= lastColumn && columnIndex <= workbook.lez().afnw(0); columnIndex++)
                {
                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        EvalContext cell = workbook.lez().afnr((ushort)columnIndex, row);
                        if (cell == null)
                        {
                            continue;
                        }

                        object value = ReadCell(cell);
                        if (value == null)
                        {
                            continue;
                        }

                        if (value is ErrorValue)
                        {
                            return value;
                        }

                        // Dates are converted with ValueConverter.alen so they can take part. Any
                        // value still not a double after that is ignored.
                        if (value is DateTime)
                        {
                            value = ValueConverter.alen(value, RuntimeContext.aely().ytl());
                        }

                        if (!(value is double))
                        {
                            continue;
                        }

                        if (isEmpty)
                        {
                            current = (double)value;
                            isEmpty = false;
                        }
                        else if (node.qqc().qqa() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                        {
                            if ((double)value > current)
                            {
                                current = (double)value;
                            }
                        }
                        else if ((double)value < current)
                        {
                            current = (double)value;
                        }
                    }
                }

                if (isEmpty)
                {
                    return null;
                }

                return current;
            }

            case 13:
            {
                // Returns false as soon as a number within double.Epsilon of zero or a false
                // boolean is found. It returns true if at least one number or boolean was seen,
                // and null if none was.
                for (int columnIndex = firstColumn; columnIndex <= lastColumn; columnIndex++)
                {
                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        EvalContext cell = workbook.lez().afnr(columnIndex, row);
                        if (cell == null)
                        {
                            continue;
                        }

                        object value = ReadCell(cell);
                        if (value == null)
                        {
                            continue;
                        }

                        TypeCode typeCode = Type.GetTypeCode(value.GetType());
                        if (typeCode == TypeCode.Double)
                        {
                            current = (double)value;
                            // Only magnitudes below double.Epsilon count as zero, so 1e-300 is
                            // treated as nonzero.
                            if (Math.Abs(current) < double.Epsilon)
                            {
                                return false;
                            }

                            isEmpty = false;
                        }
                        else if (typeCode == TypeCode.Boolean)
                        {
                            if (!(bool)value)
                            {
                                return false;
                            }

                            isEmpty = false;
                        }
                    }
                }

                if (isEmpty)
                {
                    return null;
                }

                return true;
            }

            case 14:
            {
                // This is the mirror test of case 13: it returns true at the first nonzero number
                // or true boolean. Otherwise it returns false if some number or boolean was seen,
                // or null if the range held none.
                for (int columnIndex = firstColumn; columnIndex <= lastColumn; columnIndex++)
                {
                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        EvalContext cell = workbook.lez().afnr(columnIndex, row);
                        if (cell == null)
                        {
                            continue;
                        }

                        object value = ReadCell(cell);
                        if (value == null)
                        {
                            continue;
                        }

                        TypeCode typeCode = Type.GetTypeCode(value.GetType());
                        if (typeCode == TypeCode.Double)
                        {
                            current = (double)value;
                            if (!(Math.Abs(current) < double.Epsilon))
                            {
                                return true;
                            }

                            isEmpty = false;
                        }
                        else if (typeCode == TypeCode.Boolean)
                        {
                            if ((bool)value)
                            {
                                return true;
                            }

                            isEmpty = false;
                        }
                    }
                }

                if (isEmpty)
                {
                    return null;
                }

                return false;
            }

            case 15:
                // The bounds are returned as a reference only when node is entry 0 of qqd(). At
                // any other position the range is evaluated as a value matrix.
                if (node.qqc().qqd()[0] != node)
                {
                    return BuildValueMatrix(node, workbook, context, firstColumn, lastColumn, firstRow, lastRow);
                }

                reference = default(CellReference);
                reference.azui.adch = firstColumn;
                reference.azui.adci = lastColumn;
                reference.azui.adcj = firstRow;
                reference.azui.adck = lastRow;
                reference.azug = workbook.lhh();
                return reference;

            case 16:
            case 17:
            case 18:
                // These three names return a reference only when node is entry 1 of qqd().
                if (node.qqc().qqd()[1] != node)
                {
                    return BuildValueMatrix(node, workbook, context, firstColumn, lastColumn, firstRow, lastRow);
                }

                reference = default(CellReference);
                reference.azui.adch = firstColumn;
                reference.azui.adci = lastColumn;
                reference.azui.adcj = firstRow;
                reference.azui.adck = lastRow;
                reference.azug = workbook.lhh();
                return reference;

            case 19:
                // The Count check comes first so that indexing entry 2 cannot go out of range when
                // qqd() has two or fewer entries.
                if (node.qqc().qqd().Count <= 2 || node.qqc().qqd()[2] != node)
                {
                    return BuildValueMatrix(node, workbook, context, firstColumn, lastColumn, firstRow, lastRow);
                }

                reference = default(CellReference);
                reference.azui.adch = firstColumn;
                // The last bounds come from the originals, before the swap. For example, columns
                // passed as 5 and 2 give adch 2 (after the swap) and adci 2 (the original last
                // column).
                reference.azui.adci = originalLastColumn;
                reference.azui.adcj = firstRow;
                reference.azui.adck = originalLastRow;
                reference.azug = workbook.lhh();
                return reference;

            case 20:
                reference = default(CellReference);
                reference.azui.adch = firstColumn;
                reference.azui.adci = lastColumn;
                reference.azui.adcj = firstRow;
                reference.azui.adck = lastRow;
                reference.azug = workbook.lhh();
                // Apart from the standard fields, this case also stores the value from
                // RuntimeContext.aemh().sro() in azuf.
                reference.azuf = RuntimeContext.aemh().sro();
                return reference;

            case 21:
            case 22:
            case 23:
                // This is the opposite of cases 16 to 18: being entry 1 of qqd() gives a value
                // matrix, and any other position gives a reference limited to column afnw(0).
                if (node.qqc().qqd()[1] == node)
                {
                    return BuildValueMatrix(node, workbook, context, firstColumn, lastColumn, firstRow, lastRow);
                }

                if (workbook.lez().afnw(0) < lastColumn)
                {
                    lastColumn = workbook.lez().afnw(0);
                }

                reference = default(CellReference);
                reference.azui.adch = firstColumn;
                reference.azui.adci = lastColumn;
                reference.azui.adcj = firstRow;
                reference.azui.adck = lastRow;
                reference.azug = workbook.lhh();
                return reference;

            case 24:
            case 25:
            case 26:
            case 27:
                if (workbook.lez().afnw(0) < lastColumn)
                {
                    lastColumn = workbook.lez().afnw(0);
                }

                reference = default(CellReference);
                reference.azui.adch = firstColumn;
                reference.azui.adci = lastColumn;
                reference.azui.adcj = firstRow;
                reference.azui.adck = lastRow;
                reference.azug = workbook.lhh();
                return reference;

            case 28:
            {
                // Outside array mode the result is the one-based first column. In array mode each
                // column gets its own one-element row. For example, columns 2..4 give {3}, {4},
                // {5}.
                if (context == null || !context.tqp())
                {
                    return (double)(firstColumn + 1);
                }

                object[][] columnNumbers = new object[lastColumn - firstColumn + 1][];
                for (int index = 0; index < columnNumbers.Length; index++)
                {
                    columnNumbers[index] = new object[] { (double)(firstColumn + index + 1) };
                }

                return columnNumbers;
            }

            case 29:
                // This is the inclusive column count from the normalized bounds. For example,
                // columns 0..2 give 3.0.
                return (double)(lastColumn - firstColumn + 1);

            case 30:
                // Here being entry 0 of qqd() gives a value matrix. Any other position returns the
                // bounds as a reference without clamping.
                if (node.qqc().qqd()[0] == node)
                {
                    return BuildValueMatrix(node, workbook, context, firstColumn, lastColumn, firstRow, lastRow);
                }

                reference = default(CellReference);
                reference.azui.adch = firstColumn;
                reference.azui.adcj = firstRow;
                reference.azui.adci = lastColumn;
                reference.azui.adck = lastRow;
                reference.azug = workbook.lhh();
                return reference;

            case 31:
            case 32:
            case 33:
            case 34:
            case 35:
            case 36:
                // These six names share BuildNumberGrid, which receives the normalized bounds.
                return BuildNumberGrid(node, workbook, context, firstColumn, lastColumn, firstRow, lastRow);

            case 37:
                return BuildValueRange(node, workbook, context, firstColumn, lastColumn, firstRow, lastRow);

            case 38:
                // The two false arguments are passed on to BuildNumericRange unchanged for this
                // name.
                return BuildNumericRange(node, workbook, context, firstColumn, lastColumn, firstRow, lastRow, false, false);

            case 39:
                // The last column is limited to afnw(0) before the matrix is built, so the matrix
                // has no columns past that bound.
                if (lastColumn > workbook.lez().afnw(0))
                {
                    lastColumn = (ushort)workbook.lez().afnw(0);
                }

                return BuildValueMatrix(node, workbook, context, firstColumn, lastColumn, firstRow, lastRow);

            case 40:
            case 41:
            case 42:
                reference = default(CellReference);
                reference.azui.adch = firstColumn;
                reference.azui.adci = lastColumn;
                reference.azui.adcj = firstRow;
                reference.azui.adck = lastRow;
                reference.azug = workbook.lhh();
                return reference;

            case 43:
                // When node is entry 1 of qqd(), the reference also carries the workbook itself in
                // azuh, besides the usual bounds and lhh() value.
                if (node.qqc().qqd()[1] != node)
                {
                    return BuildValueMatrix(node, workbook, context, firstColumn, lastColumn, firstRow, lastRow);
                }

                reference = default(CellReference);
                reference.azui.adch = firstColumn;
                reference.azui.adci = lastColumn;
                reference.azui.adcj = firstRow;
                reference.azui.adck = lastRow;
                reference.azug = workbook.lhh();
                reference.azuh = workbook;
                return reference;

            default:
                return BuildValueMatrix(node, workbook, context, firstColumn, lastColumn, firstRow, lastRow);
        }
    }

    #endregion
}
