/*
 * ReadCellValue turns one parsed formula token node into a runtime value, with the first data byte
 * choosing how the rest of the bytes are read. Literal tokens (strings, error codes, booleans,
 * integers, doubles) are decoded straight from the bytes, and reference tokens are resolved to
 * cell values or range contents through the workbook reached by aarm.afos(). In that workbook,
 * tds() maps a reference index to a book index (mfa) and a sheet index (mfc), tdj(sheet) yields a
 * sheet, and tdw() is compared with the book index so that references into another book go through
 * RangeValueResolver instead. Single cells are read by the five-argument ReadCellValue overload
 * and rectangles by ReadRangeRows, while the current cell supplies the row and column for relative
 * references and implicit intersection. Token kinds that are not handled yield null or
 * ErrorValue.NotAvailable.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Text;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// The result may be a boxed double, a bool, a string, an error value, a RangeReference, a
    /// jagged array, a child node or null, depending on the token. The string, array-formula and
    /// name paths check cell for null, but most other reference paths call its members directly, so
    /// those paths need a non-null cell.
    /// </summary>
    private object ReadCellValue(RecordNode node, Cell4 cell)
    {
        // Many token kinds come in triples spaced 32 apart (for example 35, 67 and 99) and share
        // one branch. Only the 67 and 101 variants are tested separately further down.
        byte token = node.Data[0];
        switch (token)
        {
            case 23:
                // Bit 0 of Data[2] selects UTF-16 decoding; otherwise StringDecoder.algp decodes
                // the same span. Either way the text starts at offset 3 and runs to the end, so a
                // 10-byte Data yields 7 payload bytes.
                if ((node.Data[2] & 1) != 0)
                {
                    return Encoding.Unicode.GetString(node.Data, 3, node.Data.Length - 3);
                }
                return StringDecoder.algp(node.Data, 3, node.Data.Length - 3);
            case 24:
                {
                    // The second byte picks a sub-kind (25, 29 or 7); any other value yields
                    // NotAvailable.
                    if (node.Data[1] == 25)
                    {
                        int offset = 0;
                        byte[] formulaData = node.Data;
                        int currentRow = 0;
                        int currentColumn = 0;
                        // Without a current cell, the parser resolves the reference as if it were
                        // at row 0, column 0.
                        if (cell != null)
                        {
                            currentRow = cell.uax();
                            currentColumn = cell.ube();
                        }
                        // baqv returns a four-element array read as reference index, first row,
                        // column and last row; null means the reference could not be resolved.
                        int[] arrayRange = ArrayFormulaParser.baqv(aarm.afos(), formulaData, offset, currentRow, currentColumn);
                        if (arrayRange == null)
                        {
                            return ErrorValue.NotAvailable;
                        }
                        int referenceIndex = arrayRange[0];
                        int firstRow = arrayRange[1];
                        int column = arrayRange[2];
                        int lastRow = arrayRange[3];
                        int sheetIndex = aarm.afos().tds().mfc(referenceIndex);
                        // Bit 3 of byte 5 sends the whole column span to ReadRangeRows with the
                        // final flag set to true. Otherwise amju decides whether only the cell in
                        // the current row of that column is read, or the full span with the flag
                        // set to false.
                        if ((formulaData[offset + 5] & 8) != 0)
                        {
                            return ReadRangeRows(node, aarm.afos().tdj(sheetIndex), cell, (ushort)firstRow, (ushort)lastRow, (byte)column, (byte)column, true);
                        }
                        if (ValueConverter.amju(node))
                        {
                            return ReadCellValue(node, aarm.afos().tdj(sheetIndex), cell, (ushort)cell.uax(), column);
                        }
                        return ReadRangeRows(node, aarm.afos().tdj(sheetIndex), cell, (ushort)firstRow, (ushort)lastRow, (byte)column, (byte)column, false);
                    }
                    if (node.Data[1] == 29)
                    {
                        // A 32-bit item index stored at offset 2 is handed to the object from
                        // tcm(), which must be a SheetRenderer for the cast to succeed.
                        int itemIndex = BitConverter.ToInt32(node.Data, 2);
                        if (aarm.afos().tcm() == null)
                        {
                            return ErrorValue.NotAvailable;
                        }
                        return ((SheetRenderer)aarm.afos().tcm()).ResolveItem(itemIndex);
                    }
                    if (node.Data[1] == 7)
                    {
                        byte[] tokenData = node.Data;
                        // The stored row is incremented by one before use, so a stored 4 starts
                        // the range at row 5. The range then runs down to cell.uay().agrm() in a
                        // single column of the current cell's sheet.
                        int row = BitConverter.ToUInt16(tokenData, 2) + 1;
                        int column = tokenData[4] & 255;
                        return ReadRangeRows(node, cell.uay().agqk(), cell, row, cell.uay().agrm(), column, column, false);
                    }
                    return ErrorValue.NotAvailable;
                }
            case 28:
                // The byte at offset 1 is converted to the error value by
                // CodeConverter.ByteToKind.
                return CodeConverter.ByteToKind(node.Data[1]);
            case 29:
                // Any nonzero byte counts as true.
                return node.Data[1] != 0;
            case 30:
                {
                    // Under a parent node with the name given by RecordTableEnumerator.b("", 13),
                    // the literal is replaced by 1.0 and the bytes are not read. The double case
                    // below repeats the same test.
                    if (node.Parent != null)
                    {
                        string parentName = node.Parent.Name;
                        if (parentName != null && parentName == RecordTableEnumerator.b("", 13))
                        {
                            return 1d;
                        }
                    }
                    // This is an unsigned 16-bit value at offset 1 boxed as a double, so the
                    // result always lies between 0 and 65535.
                    return (double)BitConverter.ToUInt16(node.Data, 1);
                }
            case 31:
                {
                    if (node.Parent != null)
                    {
                        string parentName = node.Parent.Name;
                        if (parentName != null && parentName == RecordTableEnumerator.b("", 13))
                        {
                            return 1d;
                        }
                    }
                    return BitConverter.ToDouble(node.Data, 1);
                }
            case 32:
            case 64:
            case 96:
                // These tokens return their first child node itself, not an evaluated value, and
                // return null when there are no children.
                if (node.Children == null)
                {
                    return null;
                }
                if (node.Children.Count != 0)
                {
                    return node.Children[0];
                }
                return null;
            case 35:
            case 67:
            case 99:
                {
                    // An empty name table returns null before the name index is read.
                    if (aarm.afos().tcs().Count == 0)
                    {
                        return null;
                    }
                    ushort nameIndex = BitConverter.ToUInt16(node.Data, 1);
                    // The stored name index is 1-based, so a stored 1 selects entry 0 of tcs().
                    CellReference4 nameReference = aarm.afos().tcs().qqj(nameIndex - 1);
                    int[] range;
                    // aaev is evaluated relative to the current cell, or to (0,0) when there is
                    // none. It returns reference index, first row, first column, last row and last
                    // column, or null when the name does not reduce to a plain area.
                    if (cell == null)
                    {
                        range = nameReference.aaev(0, 0, false);
                    }
                    else
                    {
                        range = nameReference.aaev(cell.uax(), cell.ube(), false);
                    }
                    if (range != null)
                    {
                        int referenceIndex = range[0];
                        int firstRow = range[1];
                        int firstColumn = range[2];
                        int lastRow = range[3];
                        int lastColumn = range[4];
                        int bookIndex = aarm.afos().tds().mfa(referenceIndex);
                        int sheetIndex = aarm.afos().tds().mfc(referenceIndex);
                        // Sheet indices outside 0 to 65534 are rejected before any sheet is
                        // fetched.
                        if (sheetIndex < 0 || sheetIndex >= 65535)
                        {
                            return ErrorValue.NotAvailable;
                        }
                        // For a name pointing into another book, a single cell goes to
                        // ResolveDataRange and any larger area goes to EvaluateNamedRange with
                        // aari.
                        if (bookIndex != aarm.afos().tdw())
                        {
                            if (firstRow == lastRow && firstColumn == lastColumn)
                            {
                                return RangeValueResolver.ResolveDataRange(aarm.afos(), bookIndex, sheetIndex, firstRow, firstColumn);
                            }
                            return RangeValueResolver.EvaluateNamedRange(node, bookIndex, aarm.afos(), sheetIndex, firstRow, firstColumn, lastRow, lastColumn, aari, null);
                        }
                        if (firstRow == lastRow && firstColumn == lastColumn)
                        {
                            return ReadCellValue(node, aarm.afos().tdj(sheetIndex), cell, firstRow, firstColumn);
                        }
                        // The whole range is returned unless the token is 67, a current cell
                        // exists and HasStyleFlag is false; only then is implicit intersection
                        // with the current cell tried.
                        if (cell == null || cell.HasStyleFlag() || node.Data[0] != 67)
                        {
                            return ReadRangeRows(node, aarm.afos().tdj(sheetIndex), cell, firstRow, lastRow, firstColumn, lastColumn, false);
                        }
                        // Take a one-row range on row 3 covering columns 2 to 5. A current column
                        // of 4 reads only cell (3,4), while a current column of 7 falls outside
                        // the range and returns the whole range.
                        if (firstRow == lastRow)
                        {
                            if (cell.ube() > lastColumn || cell.ube() < firstColumn)
                            {
                                return ReadRangeRows(node, aarm.afos().tdj(sheetIndex), cell, firstRow, lastRow, firstColumn, lastColumn, false);
                            }
                            return ReadCellValue(node, aarm.afos().tdj(sheetIndex), cell, firstRow, cell.ube());
                        }
                        // A one-column range intersects on the current row when that row lies
                        // inside the range. A two-dimensional range, or a row outside the span,
                        // returns the whole range.
                        if (firstColumn != lastColumn || cell.uax() > lastRow || cell.uax() < firstRow)
                        {
                            return ReadRangeRows(node, aarm.afos().tdj(sheetIndex), cell, firstRow, lastRow, firstColumn, lastColumn, false);
                        }
                        return ReadCellValue(node, aarm.afos().tdj(sheetIndex), cell, (ushort)cell.uax(), firstColumn);
                    }
                    // A name with no plain area and a null, empty or specially named formula is
                    // handed to ResolveReference with 0. Any other such name has its formula built
                    // and evaluated below.
                    if (nameReference.aafn() == null || nameReference.aafn() == "" || nameReference.aafn() == RecordTableEnumerator.b("", 13))
                    {
                        return ResolveReference(nameReference, node, cell, 0);
                    }
                    object result;
                    try
                    {
                        // mdl builds a node tree for the name relative to the current cell, and
                        // EvaluateOperand evaluates it without a cell. Any result that is not a
                        // RangeReference is returned as it is.
                        RecordNode evaluated = aarm.afos().ten().mdl(nameReference, cell);
                        object operand = EvaluateOperand(evaluated, null);
                        if (!(operand is RangeReference))
                        {
                            result = operand;
                        }
                        else
                        {
                            RangeReference reference = (RangeReference)operand;
                            int sheetIndex = reference.bbga;
                            int firstRow = reference.bbgc.aeeq;
                            int firstColumn = reference.bbgc.aees;
                            int lastRow = reference.bbgc.aeer;
                            int lastColumn = reference.bbgc.aeet;
                            // A RangeReference result goes through the same single-cell and
                            // intersection rules as a plain-area name, but the sheet comes from
                            // reference.bbga instead of the reference table.
                            if (firstRow == lastRow && firstColumn == lastColumn)
                            {
                                result = ReadCellValue(node, aarm.afos().tdj(sheetIndex), cell, firstRow, firstColumn);
                            }
                            else if (node.Data[0] != 67 || cell == null || cell.HasStyleFlag())
                            {
                                result = ReadRangeRows(node, aarm.afos().tdj(sheetIndex), cell, firstRow, lastRow, firstColumn, lastColumn, false);
                            }
                            else if (firstRow == lastRow)
                            {
                                if (cell.ube() > lastColumn || cell.ube() < firstColumn)
                                {
                                    result = ReadRangeRows(node, aarm.afos().tdj(sheetIndex), cell, firstRow, lastRow, firstColumn, lastColumn, false);
                                }
                                else
                                {
                                    result = ReadCellValue(node, aarm.afos().tdj(sheetIndex), cell, firstRow, cell.ube());
                                }
                            }
                            else if (firstColumn != lastColumn || cell.uax() > lastRow || cell.uax() < firstRow)
                            {
                                result = ReadRangeRows(node, aarm.afos().tdj(sheetIndex), cell, firstRow, lastRow, firstColumn, lastColumn, false);
                            }
                            else
                            {
                                result = ReadCellValue(node, aarm.afos().tdj(sheetIndex), cell, cell.uax(), firstColumn);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure during evaluation becomes ErrorValue.Value only under the
                        // specially named parent; anywhere else the exception propagates as a
                        // FormulaException.
                        if (node.Parent != null && node.Parent.Name == RecordTableEnumerator.b("", 13))
                        {
                            result = ErrorValue.Value;
                        }
                        else
                        {
                            throw (FormulaException)ex;
                        }
                    }
                    return result;
                }
            case 36:
            case 68:
            case 100:
                {
                    // The row is read as 16 bits at offset 1 and the column as a single byte at
                    // offset 3, so columns range from 0 to 255.
                    int row = BitConverter.ToUInt16(node.Data, 1);
                    int column = node.Data[3];
                    if (node.Parent != null)
                    {
                        string parentName = node.Parent.Name;
                        if (parentName != null)
                        {
                            // Under these parent names, the token yields a RangeReference for this
                            // one cell on the current cell's sheet (sheet index from lpq())
                            // instead of its value. This lets the parent receive a reference
                            // rather than the cell's contents.
                            if (parentName == RecordTableEnumerator.b("", 13) || parentName == RecordTableEnumerator.b("", 13))
                            {
                                RangeReference reference = default(RangeReference);
                                reference.bbgc.aeeq = row;
                                reference.bbgc.aeer = row;
                                reference.bbgc.aees = column;
                                reference.bbgc.aeet = column;
                                reference.bbga = cell.uay().agqk().lpq();
                                return reference;
                            }
                            // Under these other parent names, the cell is not read and 1.0 is
                            // returned.
                            if (parentName == RecordTableEnumerator.b("", 13) || parentName == RecordTableEnumerator.b("", 13))
                            {
                                return 1d;
                            }
                        }
                    }
                    // All other parents get the cell's value from the current cell's sheet.
                    return ReadCellValue(node, cell.uay().agqk(), cell, row, column);
                }
            case 37:
            case 69:
            case 101:
                {
                    // The rows are two 16-bit values at offsets 1 and 3, and the columns are
                    // single bytes at offsets 5 and 7. Only token 101 passes true as the last
                    // ReadRangeRows argument.
                    int firstRow = BitConverter.ToUInt16(node.Data, 1);
                    int lastRow = BitConverter.ToUInt16(node.Data, 3);
                    int firstColumn = node.Data[5];
                    int lastColumn = node.Data[7];
                    return ReadRangeRows(node, cell.uay().agqk(), cell, firstRow, lastRow, firstColumn, lastColumn, node.Data[0] == 101);
                }
            case 44:
            case 76:
            case 108:
                {
                    // axuj and axui derive the row and the column from the stored value, the
                    // current cell's row or column, and the flag byte at offset 4. This makes the
                    // reference relative to the cell being evaluated.
                    int row = ReferenceFormatter2.axuj(node.Data, 1, cell.uax(), node.Data[4]);
                    int column = ReferenceFormatter2.axui(node.Data, 3, cell.ube(), node.Data[4]);
                    return ReadCellValue(node, cell.uay().agqk(), cell, row, column);
                }
            case 45:
            case 77:
            case 109:
                {
                    // In this area variant, the flag byte at offset 6 governs the first row and
                    // column, and the flag byte at offset 8 governs the last row and column.
                    int firstRow = ReferenceFormatter2.axuj(node.Data, 1, cell.uax(), node.Data[6]);
                    int lastRow = ReferenceFormatter2.axuj(node.Data, 3, cell.uax(), node.Data[8]);
                    int firstColumn = ReferenceFormatter2.axui(node.Data, 5, cell.ube(), node.Data[6]);
                    int lastColumn = ReferenceFormatter2.axui(node.Data, 7, cell.ube(), node.Data[8]);
                    return ReadRangeRows(node, cell.uay().agqk(), cell, firstRow, lastRow, firstColumn, lastColumn, false);
                }
            case 57:
            case 89:
            case 105:
                {
                    // The token stores a reference index at offset 1 and a 1-based name index at
                    // offset 3.
                    int referenceIndex = BitConverter.ToUInt16(node.Data, 1);
                    ushort nameIndex = BitConverter.ToUInt16(node.Data, 3);
                    int bookIndex = aarm.afos().tds().mfa(referenceIndex);
                    int sheetIndex = aarm.afos().tds().mfc(referenceIndex);
                    // Another book's name is evaluated by RangeValueResolver using the zero-based
                    // name index.
                    if (bookIndex != aarm.afos().tdw())
                    {
                        return RangeValueResolver.EvaluateRangeValue(node, aarm.afos(), bookIndex, sheetIndex, nameIndex - 1, false, aari);
                    }
                    if (sheetIndex == -1)
                    {
                        return ErrorValue.NotAvailable;
                    }
                    CellReference4 nameReference = aarm.afos().tcs().qqj(nameIndex - 1);
                    // Unlike the plain name branch, the area is always resolved relative to (0,0)
                    // and no implicit intersection with the current cell is done.
                    int[] range = nameReference.aaev(0, 0, false);
                    if (range != null)
                    {
                        int rangeReferenceIndex = range[0];
                        int firstRow = range[1];
                        int firstColumn = range[2];
                        int lastRow = range[3];
                        int lastColumn = range[4];
                        int rangeSheetIndex = aarm.afos().tds().mfc(rangeReferenceIndex);
                        if (firstRow == lastRow && firstColumn == lastColumn)
                        {
                            return ReadCellValue(node, aarm.afos().tdj(rangeSheetIndex), cell, firstRow, firstColumn);
                        }
                        return ReadRangeRows(node, aarm.afos().tdj(rangeSheetIndex), cell, firstRow, lastRow, firstColumn, lastColumn, false);
                    }
                    // A name without a usable formula gives ErrorValue.Value here, whereas the
                    // plain name branch passes such a name to ResolveReference.
                    if (nameReference.aafn() == null || nameReference.aafn() == "" || nameReference.aafn() == RecordTableEnumerator.b("", 13))
                    {
                        return ErrorValue.Value;
                    }
                    object result;
                    try
                    {
                        RecordNode evaluated = aarm.afos().ten().mdl(nameReference, cell);
                        // Here EvaluateOperand receives the current cell, and its result is
                        // returned unchanged even when it is a RangeReference.
                        result = EvaluateOperand(evaluated, cell);
                    }
                    catch (Exception ex)
                    {
                        if (node.Parent != null && node.Parent.Name == RecordTableEnumerator.b("", 13))
                        {
                            result = ErrorValue.Value;
                        }
                        else
                        {
                            throw (FormulaException)ex;
                        }
                    }
                    return result;
                }
            case 58:
            case 90:
            case 122:
                {
                    int referenceIndex = BitConverter.ToUInt16(node.Data, 1);
                    // The reference index is bounds-checked against tds().Count before mfb is
                    // called.
                    if (referenceIndex >= aarm.afos().tds().Count)
                    {
                        return ErrorValue.NotAvailable;
                    }
                    // The AddressInfo holds the book (kdm) and a sheet span from kdn to kdo; the
                    // first sheet of the span is the one used for single-sheet reads.
                    AddressInfo address = aarm.afos().tds().mfb(referenceIndex);
                    int bookIndex = address.kdm;
                    int sheetIndex = address.kdn;
                    int row = BitConverter.ToUInt16(node.Data, 3);
                    int column = node.Data[5];
                    if (bookIndex != aarm.afos().tdw())
                    {
                        return RangeValueResolver.ResolveDataRange(aarm.afos(), bookIndex, sheetIndex, row, column);
                    }
                    // Sheet -1, or any index at or past the workbook's sheet count, yields
                    // NotAvailable.
                    if (sheetIndex == -1 || sheetIndex >= aarm.afos().Count)
                    {
                        return ErrorValue.NotAvailable;
                    }
                    // A span covering several sheets is expanded only under the specially named
                    // parent; in every other case only the first sheet's cell is read.
                    if (address.kdn == address.kdo || node.Parent == null || !(node.Parent.Name == RecordTableEnumerator.b("", 13)))
                    {
                        return ReadCellValue(node, aarm.afos().tdj(sheetIndex), cell, row, column);
                    }
                    // The result is one row with one entry per sheet. For kdn 2 and kdo 4 it has
                    // three entries, and index 0 holds sheet 2's value.
                    object[][] values = new object[1][];
                    values[0] = new object[address.kdo - address.kdn + 1];
                    for (int sheet = address.kdn; sheet <= address.kdo; sheet++)
                    {
                        values[0][sheet - address.kdn] = ReadCellValue(node, aarm.afos().tdj(sheet), cell, row, column);
                    }
                    return values;
                }
            case 59:
            case 91:
            case 123:
                {
                    int referenceIndex = BitConverter.ToUInt16(node.Data, 1);
                    if (referenceIndex >= aarm.afos().tds().Count)
                    {
                        return ErrorValue.NotAvailable;
                    }
                    AddressInfo address = aarm.afos().tds().mfb(referenceIndex);
                    int bookIndex = address.kdm;
                    int sheetIndex = address.kdn;
                    // The rows are 16-bit values at offsets 3 and 5, and the columns are single
                    // bytes at offsets 7 and 9.
                    int firstRow = BitConverter.ToUInt16(node.Data, 3);
                    int lastRow = BitConverter.ToUInt16(node.Data, 5);
                    int firstColumn = node.Data[7];
                    int lastColumn = node.Data[9];
                    if (bookIndex != aarm.afos().tdw())
                    {
                        return RangeValueResolver.EvaluateNamedRange(node, bookIndex, aarm.afos(), sheetIndex, firstRow, firstColumn, lastRow, lastColumn, aari, null);
                    }
                    // Negative sheet indices, or indices at or past the sheet count, yield
                    // NotAvailable.
                    if (sheetIndex < 0 || sheetIndex >= aarm.afos().Count)
                    {
                        return ErrorValue.NotAvailable;
                    }
                    // As in the single-cell case, only the specially named parent expands every
                    // sheet. Each array entry then holds whatever ReadRangeRows returns for that
                    // sheet's rectangle.
                    if (address.kdn == address.kdo || node.Parent == null || !(node.Parent.Name == RecordTableEnumerator.b("", 13)))
                    {
                        return ReadRangeRows(node, aarm.afos().tdj(sheetIndex), cell, firstRow, lastRow, firstColumn, lastColumn, false);
                    }
                    object[][] values = new object[1][];
                    values[0] = new object[address.kdo - address.kdn + 1];
                    for (int sheet = address.kdn; sheet <= address.kdo; sheet++)
                    {
                        values[0][sheet - address.kdn] = ReadRangeRows(node, aarm.afos().tdj(sheet), cell, firstRow, lastRow, firstColumn, lastColumn, false);
                    }
                    return values;
                }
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
                // These token kinds yield NotAvailable without reading their data.
                return ErrorValue.NotAvailable;
            default:
                // Unrecognised token bytes yield null rather than an error value.
                return null;
        }
    }
}
