/*
 * Converts one formula operand node into a runtime value by switching on the first byte of the
 * node's payload. Constant tokens are decoded straight from the bytes that follow that byte.
 * Reference and name tokens are first resolved to a sheet plus row and column bounds, then read
 * through ReadCellValue for a single cell, ReadObjectMatrix for an area, or RangeEvaluator when
 * the target belongs to a book other than Engine.ola().juu(). Names that yield no area have their
 * formula evaluated through EvaluateOperand2, and the context's kcp() and ᜧ() supply the row and
 * column for relative reads and intersection.
 */
using System;
using System.Text;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Returns null for token codes it does not handle, for an array constant with no elements and
    /// for a defined name when no names are loaded; callers have to handle null apart from error
    /// values.
    /// </summary>
    private object ReadValue(FormulaNode node, EvaluationContext context)
    {
        // Key passed to every RecordTableEnumerator.b lookup below, where each result is compared
        // with a parent node's ᜀ() or a name's ᜇ().
        int stringKey = 16;
        // Byte 0 selects the case, and each case reads its operands from fixed offsets starting at
        // 1.
        byte[] data = node.ᜁ();
        byte token = data[0];

        switch (token)
        {
            case 23:
                {
                    // String constant
                    int length = BitConverter.ToUInt16(data, 1);
                    // The length counts UTF-16 characters, so twice as many bytes are read after
                    // the 1-byte token and 2-byte length; a length of 3 reads bytes 3 to 8.
                    if (length != 0)
                        return Encoding.Unicode.GetString(data, 3, length * 2);
                    return "";
                }

            // Byte 1 selects a sub-form: 25 resolves an area, 29 reads an index, and any other
            // value gives ErrorValue.ᜆ.
            case 24:
                {
                    // Extended token
                    if (data[1] == 25)
                    {
                        // Without a context, ArrayDecoder.ᜀ gets row and column 0.
                        int row = 0;
                        int column = 0;
                        if (context != null)
                        {
                            row = context.kcp();
                            column = context.ᜧ();
                        }
                        // A non-null result has the same five-slot layout as a name area: sheet
                        // reference, first row, first column, last row, last column.
                        int[] bounds = ArrayDecoder.ᜀ(Engine.ola(), data, 0, row, column);
                        if (bounds == null)
                            return ErrorValue.ᜆ;

                        int firstRow = bounds[1];
                        int firstColumn = bounds[2];
                        int lastRow = bounds[3];
                        int lastColumn = bounds[4];
                        // The sheet reference goes through the same ᜋ().ᜂ lookup used for name
                        // areas, and the result is what ᜊ takes.
                        int sheetIndex = Engine.ola().ᜋ().ᜂ(bounds[0]);

                        // When bit value 8 of byte 5 is set, only the first column is read:
                        // firstColumn is passed for both column bounds, with true as the final
                        // argument.
                        if ((data[5] & 8) != 0)
                            return ReadObjectMatrix(node, Engine.ola().ᜊ(sheetIndex), context, firstRow, lastRow, firstColumn, firstColumn, true);
                        if (!ValueConverter.ᜀ(node))
                            return ReadObjectMatrix(node, Engine.ola().ᜊ(sheetIndex), context, firstRow, lastRow, firstColumn, lastColumn, false);
                        // This path reads context.kcp() directly instead of the local row, so a
                        // context is needed here.
                        return ReadCellValue(node, Engine.ola().ᜊ(sheetIndex), context, context.kcp(), firstColumn);
                    }

                    if (data[1] != 29)
                        return ErrorValue.ᜆ;

                    // A four-byte index at offset 2 is handed to the engine's jui() object, which
                    // is cast to FormulaEvaluator2.
                    int index = BitConverter.ToInt32(data, 2);
                    if (Engine.ola().jui() == null)
                        return ErrorValue.ᜆ;
                    return ((FormulaEvaluator2)Engine.ola().jui()).ᜅ(index);
                }

            // The single code byte is mapped to an error value by ErrorConverter.ᜂ.
            case 28:
                // Error value
                return ErrorConverter.ᜂ(data[1]);

            // Any nonzero byte reads as true.
            case 29:
                // Boolean constant
                return data[1] != 0;

            case 30:
                {
                    // Integer constant
                    FormulaNode parent = node.ᜅ();
                    // When the parent's ᜀ() equals the lookup, the stored number is ignored and
                    // 1.0 is returned.
                    if (parent != null && parent.ᜀ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                        return 1d;
                    // Unsigned 16-bit, so the range is 0 to 65535; bytes 0x2C 0x01 give 300.0.
                    return (double)BitConverter.ToUInt16(data, 1);
                }

            case 31:
                {
                    // Floating-point constant
                    FormulaNode parent = node.ᜅ();
                    if (parent != null && parent.ᜀ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                        return 1d;
                    // Eight bytes from offset 1 are read as a double.
                    return BitConverter.ToDouble(data, 1);
                }

            // The value comes from the node's ᜃ() list, not from the payload, and only its first
            // element is returned.
            case 32:
            case 64:
            case 96:
                // Array constant
                if (node.ᜃ() == null || node.ᜃ().Count == 0)
                    return null;
                return node.ᜃ()[0];

            case 35:
            case 67:
            case 99:
                {
                    // Defined name
                    if (Engine.ola().ᝐ().Count == 0)
                        return null;

                    // The stored index is 1-based: index 1 reads entry 0 of ᝐ().
                    ushort nameIndex = BitConverter.ToUInt16(data, 1);
                    Cell name = Engine.ola().ᝐ().ᜁ(nameIndex - 1);
                    int firstRow;
                    int lastRow;
                    int firstColumn;
                    int lastColumn;
                    int sheetIndex;

                    int[] area;
                    // With no context, the name is resolved for position (0, 0).
                    if (context == null)
                        area = name.ᜀ(0, 0, false);
                    else
                        area = name.ᜀ(context.kcp(), context.ᜧ(), false);

                    // No area means the name is evaluated as a formula, unless ᜇ() is null, empty
                    // or equal to the lookup, which gives ErrorValue.ᜃ.
                    if (area == null)
                    {
                        if (name.ᜇ() == null || name.ᜇ() == "" || name.ᜇ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                            return ErrorValue.ᜃ;

                        FormulaNode nameFormula = Engine.ola().jvb().ᜀ(name, context);
                        object result = EvaluateOperand2(nameFormula, context);
                        // Only a LayoutEntry is unpacked into bounds; any other result, including
                        // errors, is returned unchanged.
                        if (!(result is LayoutEntry))
                            return result;

                        LayoutEntry entry = (LayoutEntry)result;
                        sheetIndex = entry.ᜁ;
                        firstRow = entry.ᜃ.nwh;
                        firstColumn = entry.ᜃ.ᜂ;
                        lastRow = entry.ᜃ.ᜁ;
                        lastColumn = entry.ᜃ.ᜃ;

                        // A one-cell area is read as a plain value, not a matrix.
                        if (firstRow == lastRow && firstColumn == lastColumn)
                            return ReadCellValue(node, Engine.ola().ᜊ(sheetIndex), context, firstRow, firstColumn);

                        // Token 67 with a context whose kdi() is false intersects the area with
                        // the context position. For rows 2 to 10 in column 4 and context row 5,
                        // cell (5, 4) is read; a one-row area uses the context column instead.
                        if (data[0] == 67 && context != null && !context.kdi())
                        {
                            if (firstRow != lastRow)
                            {
                                if (firstColumn == lastColumn && context.kcp() <= lastRow && context.kcp() >= firstRow)
                                    return ReadCellValue(node, Engine.ola().ᜊ(sheetIndex), context, context.kcp(), firstColumn);
                            }
                            else if (context.ᜧ() <= lastColumn && context.ᜧ() >= firstColumn)
                            {
                                return ReadCellValue(node, Engine.ola().ᜊ(sheetIndex), context, firstRow, context.ᜧ());
                            }
                        }
                        // When no intersection applies, or the context falls outside the area, the
                        // whole area is returned as a matrix.
                        return ReadObjectMatrix(node, Engine.ola().ᜊ(sheetIndex), context, firstRow, lastRow, firstColumn, lastColumn, false);
                    }

                    // Same five-slot layout as the ArrayDecoder result above.
                    int sheetReference = area[0];
                    firstRow = area[1];
                    firstColumn = area[2];
                    lastRow = area[3];
                    lastColumn = area[4];
                    // Book and sheet are both derived from the one sheet reference in area[0].
                    int bookIndex = Engine.ola().ᜋ().ᜃ(sheetReference);
                    sheetIndex = Engine.ola().ᜋ().ᜂ(sheetReference);

                    // Sheet indexes from 65535 upward and negative ones are rejected as reference
                    // errors.
                    if (sheetIndex < 0 || sheetIndex >= 65535)
                        return ErrorValue.ᜆ;

                    // Areas in another book go through RangeEvaluator with the shared
                    // cachedValues, single cells and areas being split as for the current book.
                    if (bookIndex != Engine.ola().juu())
                    {
                        if (firstRow == lastRow && firstColumn == lastColumn)
                            return RangeEvaluator.FetchRangeElement(Engine.ola(), bookIndex, sheetIndex, firstRow, firstColumn);
                        return RangeEvaluator.BuildRangeValues(node, bookIndex, Engine.ola(), sheetIndex, firstRow, firstColumn, lastRow, lastColumn, cachedValues, null);
                    }

                    if (firstRow == lastRow && firstColumn == lastColumn)
                        return ReadCellValue(node, Engine.ola().ᜊ(sheetIndex), context, firstRow, firstColumn);

                    // Same intersection as the formula branch above, but any exception from these
                    // reads is rethrown as a FormulaException with ErrorCode2.ᜅ and the original
                    // message.
                    if (data[0] == 67 && context != null && !context.kdi())
                    {
                        try
                        {
                            if (firstRow != lastRow)
                            {
                                if (firstColumn == lastColumn && context.kcp() <= lastRow && context.kcp() >= firstRow)
                                    return ReadCellValue(node, Engine.ola().ᜊ(sheetIndex), context, context.kcp(), firstColumn);
                            }
                            else if (context.ᜧ() <= lastColumn && context.ᜧ() >= firstColumn)
                            {
                                return ReadCellValue(node, Engine.ola().ᜊ(sheetIndex), context, firstRow, context.ᜧ());
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new FormulaException(ErrorCode2.ᜅ, ex.Message);
                        }
                    }
                    return ReadObjectMatrix(node, Engine.ola().ᜊ(sheetIndex), context, firstRow, lastRow, firstColumn, lastColumn, false);
                }

            case 36:
            case 68:
            case 100:
                {
                    // Cell reference
                    int row = BitConverter.ToInt32(data, 1);
                    // The row is a four-byte integer at offset 1 and the column is read by
                    // ByteReader.ᜁ from offset 5.
                    int column = ByteReader.ᜁ(data, 5);
                    FormulaNode parent = node.ᜅ();
                    if (parent != null)
                    {
                        string parentName = parent.ᜀ();
                        if (parentName != null)
                        {
                            // The parent node's ᜀ() decides whether this cell is passed on as a
                            // reference, replaced by 1.0, or read as a value.
                            bool asReference = false;
                            if (parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
                                || parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                            {
                                asReference = true;
                            }
                            else if (parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                            {
                                // For this parent, the reference form is used only when the
                                // grandparent's ᜀ() also matches.
                                asReference = parent.ᜅ() != null
                                    && parent.ᜅ().ᜀ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                            }
                            else if (parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
                                || parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                            {
                                // These parents get 1.0 without any cell being read.
                                return 1d;
                            }

                            if (asReference)
                            {
                                // Builds a one-cell LayoutEntry with row and column repeated as
                                // both bounds, the same shape the defined-name branch unpacks from
                                // a name's result.
                                LayoutEntry entry = default(LayoutEntry);
                                entry.ᜃ.nwh = row;
                                entry.ᜃ.ᜁ = row;
                                entry.ᜃ.ᜂ = column;
                                entry.ᜃ.ᜃ = column;
                                entry.ᜁ = context.kco().ouz().ᜩ();
                                return entry;
                            }
                        }
                    }
                    // Default path: the value is read from context.kco().ouz(), so a context is
                    // needed here.
                    return ReadCellValue(node, context.kco().ouz(), context, row, column);
                }

            case 37:
            case 69:
            case 101:
                {
                    // Area reference
                    int firstRow;
                    int firstColumn;
                    int lastRow;
                    int lastColumn;
                    // ReadRangeBounds reads all four bounds from offset 1.
                    ReadRangeBounds(data, 1, out firstRow, out firstColumn, out lastRow, out lastColumn);
                    // Only token 101 sets the final flag of ReadObjectMatrix.
                    return ReadObjectMatrix(node, context.kco().ouz(), context, firstRow, lastRow, firstColumn, lastColumn, data[0] == 101);
                }

            case 44:
            case 76:
            case 108:
                {
                    // Relative cell reference
                    int row = ByteReader.ᜁ(data, 1, context.kcp(), data[6]);
                    int column = ByteReader.ᜀ(data, 5, context.ᜧ(), data[6]);
                    return ReadCellValue(node, context.kco().ouz(), context, row, column);
                }

            case 45:
            case 77:
            case 109:
                {
                    // Relative area reference
                    int firstRow = ByteReader.ᜁ(data, 1, context.kcp(), data[10]);
                    int lastRow = ByteReader.ᜁ(data, 5, context.kcp(), data[12]);
                    int firstColumn = ByteReader.ᜀ(data, 9, context.ᜧ(), data[10]);
                    int lastColumn = ByteReader.ᜀ(data, 11, context.ᜧ(), data[12]);
                    return ReadObjectMatrix(node, context.kco().ouz(), context, firstRow, lastRow, firstColumn, lastColumn, false);
                }

            case 57:
            case 89:
            case 105:
                {
                    // Externally defined name
                    int sheetReference = BitConverter.ToUInt16(data, 1);
                    ushort nameIndex = BitConverter.ToUInt16(data, 3);
                    int bookIndex = Engine.ola().ᜋ().ᜃ(sheetReference);
                    int sheetIndex = Engine.ola().ᜋ().ᜂ(sheetReference);

                    // For another book the zero-based name index goes to
                    // RangeEvaluator.ResolveCellValue with true and cachedValues.
                    if (bookIndex != Engine.ola().juu())
                        return RangeEvaluator.ResolveCellValue(node, Engine.ola(), bookIndex, sheetIndex, nameIndex - 1, true, cachedValues);

                    if (sheetIndex == -1)
                        return ErrorValue.ᜆ;

                    Cell name = Engine.ola().ᝐ().ᜁ(nameIndex - 1);
                    int[] area;
                    if (context == null)
                        area = name.ᜀ(0, 0, false);
                    else
                        area = name.ᜀ(context.kcp(), context.ᜧ(), false);

                    // Unlike the defined-name case, a null or empty ᜇ() gives ErrorValue.ᜂ, and an
                    // evaluated result is returned as is even when it is a LayoutEntry.
                    if (area == null)
                    {
                        if (name.ᜇ() == null || name.ᜇ() == "" || name.ᜇ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                            return ErrorValue.ᜂ;

                        object result;
                        try
                        {
                            FormulaNode nameFormula = Engine.ola().jvb().ᜀ(name, context);
                            result = EvaluateOperand2(nameFormula, context);
                        }
                        catch (Exception ex)
                        {
                            // A failure becomes ErrorValue.ᜂ only under a matching parent;
                            // otherwise the exception is cast to FormulaException and thrown
                            // again.
                            if (node.ᜅ() != null && node.ᜅ().ᜀ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                                result = ErrorValue.ᜂ;
                            else
                                throw (FormulaException)ex;
                        }
                        return result;
                    }

                    int firstRow = area[1];
                    int firstColumn = area[2];
                    int lastRow = area[3];
                    int lastColumn = area[4];
                    // The sheet index is recomputed from the resolved area, replacing the one
                    // taken from the payload's sheet reference.
                    sheetIndex = Engine.ola().ᜋ().ᜂ(area[0]);

                    if (firstRow == lastRow && firstColumn == lastColumn)
                        return ReadCellValue(node, Engine.ola().ᜊ(sheetIndex), context, firstRow, firstColumn);
                    return ReadObjectMatrix(node, Engine.ola().ᜊ(sheetIndex), context, firstRow, lastRow, firstColumn, lastColumn, false);
                }

            case 58:
            case 90:
            case 122:
                {
                    // 3D cell reference
                    int sheetReference = BitConverter.ToUInt16(data, 1);
                    // Sheet references are checked against the ᜋ() count before lookup.
                    if (sheetReference >= Engine.ola().ᜋ().Count)
                        return ErrorValue.ᜆ;

                    CellRange4 range = Engine.ola().ᜋ().ᜀ(sheetReference);
                    int bookIndex = range.ghc;
                    int sheetIndex = range.ᜁ;
                    // The row is four bytes at offset 3; the column is read from offset 7.
                    int row = BitConverter.ToInt32(data, 3);
                    int column = ByteReader.ᜁ(data, 7);

                    // The external-book check comes before the sheet-index check, so another
                    // book's indexes are not validated against this engine.
                    if (bookIndex != Engine.ola().juu())
                        return RangeEvaluator.FetchRangeElement(Engine.ola(), bookIndex, sheetIndex, row, column);

                    if (sheetIndex == -1 || sheetIndex >= Engine.ola().Count)
                        return ErrorValue.ᜆ;

                    // When range.ᜁ and range.ᜂ differ and the parent matches, one value is read
                    // per sheet into a one-row jagged array: for ᜁ 2 and ᜂ 4, three entries with
                    // entry 0 from sheet 2. Otherwise only sheet range.ᜁ is read.
                    if (range.ᜁ != range.ᜂ && node.ᜅ() != null
                        && node.ᜅ().ᜀ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                    {
                        object[][] values = new object[1][];
                        values[0] = new object[range.ᜂ - range.ᜁ + 1];
                        for (int sheet = range.ᜁ; sheet <= range.ᜂ; sheet++)
                            values[0][sheet - range.ᜁ] = ReadCellValue(node, Engine.ola().ᜊ(sheet), context, row, column);
                        return values;
                    }
                    return ReadCellValue(node, Engine.ola().ᜊ(sheetIndex), context, row, column);
                }

            case 59:
            case 91:
            case 123:
                {
                    // 3D area reference
                    int sheetReference = BitConverter.ToUInt16(data, 1);
                    if (sheetReference >= Engine.ola().ᜋ().Count)
                        return ErrorValue.ᜆ;

                    CellRange4 range = Engine.ola().ᜋ().ᜀ(sheetReference);
                    int bookIndex = range.ghc;
                    int sheetIndex = range.ᜁ;
                    // Rows are four-byte integers at offsets 3 and 7; columns are read from
                    // offsets 11 and 13.
                    int firstRow = BitConverter.ToInt32(data, 3);
                    int lastRow = BitConverter.ToInt32(data, 7);
                    int firstColumn = ByteReader.ᜁ(data, 11);
                    int lastColumn = ByteReader.ᜁ(data, 13);

                    if (bookIndex != Engine.ola().juu())
                        return RangeEvaluator.BuildRangeValues(node, bookIndex, Engine.ola(), sheetIndex, firstRow, firstColumn, lastRow, lastColumn, cachedValues, null);

                    if (sheetIndex < 0 || sheetIndex >= Engine.ola().Count)
                        return ErrorValue.ᜆ;

                    if (range.ᜁ != range.ᜂ && node.ᜅ() != null
                        && node.ᜅ().ᜀ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                    {
                        object[][] values = new object[1][];
                        values[0] = new object[range.ᜂ - range.ᜁ + 1];
                        // Each element holds a whole ReadRangeValue result, computed with the
                        // parent node rather than this node.
                        for (int sheet = range.ᜁ; sheet <= range.ᜂ; sheet++)
                            values[0][sheet - range.ᜁ] = ReadRangeValue(node.ᜅ(), Engine.ola().ᜊ(sheet), context, firstRow, lastRow, firstColumn, lastColumn);
                        return values;
                    }
                    return ReadObjectMatrix(node, Engine.ola().ᜊ(sheetIndex), context, firstRow, lastRow, firstColumn, lastColumn, false);
                }

            // These tokens carry no usable target and give ErrorValue.ᜆ without reading any
            // operand bytes.
            case 42:
            case 43:
            case 60:
            case 61:
            case 74:
            case 75:
            case 92:
            case 93:
            case 106:
            case 107:
            case 124:
            case 125:
                // Reference error tokens
                return ErrorValue.ᜆ;

            default:
                return null;
        }
    }
}
