/*
 * Evaluates one formula operand token into a runtime value by switching on the token's first byte.
 * Literal kinds are decoded straight from the token bytes. Reference kinds first work out a row
 * and column range: some are absolute, some are relative to the cell in cellContext, and some come
 * through a defined name or a reference index into Context.aemh().srk(). They then hand off to
 * ResolveReference for a single cell or to FillValueMatrix for a rectangle. Defined names whose
 * area cannot be computed are re-parsed and evaluated recursively through zuf. References whose
 * book differs from sro() are forwarded to RangeHelper.GetSubRange.
 */
using System;
using System.Text;

/// <summary>
/// 对公式中的单元格运算进行计算
/// </summary>
internal partial class FormulaEvaluator
{
    /// <summary>
    /// 根据单元格引用表达式对象和单元格计算信息对象，获取计算后的值
    /// </summary>
    /// <param name="node">单元格引用表达式对象</param>
    /// <param name="cellContext">单元格计算信息对象</param>
    /// <returns>计算</returns>
    private object ReadCellValue(FormulaNode3 node, EvalContext cellContext)
    {
        // The first byte of the qqb() token bytes selects the operand kind, and the later bytes
        // hold its payload at fixed offsets. Many kinds come in groups of three (0x2X, 0x4X, 0x6X)
        // that share one branch, so that distinction matters only where a branch re-reads byte 0,
        // as the 0x43 and 0x65 checks do.
        switch (node.qqb()[0])
        {
            case 0x17:
                {
                    // Bit 0 of byte 2 picks the decoding. When it is set, the bytes from offset 3
                    // to the end are read as UTF-16 code units. Otherwise the same span is passed
                    // to Utf16Decoder.akbw; for a 9-byte token that span is 6 bytes either way.
                    if ((node.qqb()[2] & 1) != 0)
                    {
                        return Encoding.Unicode.GetString(node.qqb(), 3, node.qqb().Length - 3);
                    }
                    return Utf16Decoder.akbw(node.qqb(), 3, node.qqb().Length - 3);
                }
            case 0x18:
                {
                    // Byte 1 selects a sub-kind. Only 25, 29 and 7 are handled, and any other
                    // value yields ErrorValue.Ref.
                    if (node.qqb()[1] == 25)
                    {
                        byte[] tokenData = node.qqb();
                        // Without a cell context the row and column stay 0, so ArrayReader.azfc
                        // works from the origin.
                        int currentRow = 0;
                        int currentColumn = 0;
                        if (cellContext != null)
                        {
                            currentRow = cellContext.tpc();
                            currentColumn = cellContext.tpd();
                        }
                        // A null area means azfc could not resolve the token. This branch reads
                        // area[1] and area[3] as the row bounds and passes area[2] as both the
                        // first and last column, so the result spans a single column.
                        int[] area = ArrayReader.azfc(Context.aemh(), tokenData, 0, currentRow, currentColumn);
                        if (area == null)
                        {
                            return ErrorValue.Ref;
                        }
                        // srk().lvs maps the reference index in area[0] to a sheet index, and
                        // src() turns that index into the sheet object.
                        int sheetIndex = Context.aemh().srk().lvs(area[0]);
                        // Bit 3 of byte 5 selects the FillValueMatrix call with its last flag set
                        // to true. Without that bit, ValueConverter.alep decides between one cell
                        // and a flag-false matrix.
                        if ((tokenData[5] & 8) != 0)
                        {
                            return FillValueMatrix(node, Context.aemh().src(sheetIndex), cellContext, (ushort)area[1], (ushort)area[3], (byte)area[2], (byte)area[2], true);
                        }
                        // This single-cell path reads the current row from cellContext.tpc()
                        // together with the column in area[2], so it requires a non-null
                        // cellContext.
                        if (ValueConverter.alep(node))
                        {
                            return ResolveReference(node, Context.aemh().src(sheetIndex), cellContext, (ushort)cellContext.tpc(), area[2]);
                        }
                        return FillValueMatrix(node, Context.aemh().src(sheetIndex), cellContext, (ushort)area[1], (ushort)area[3], (byte)area[2], (byte)area[2], false);
                    }
                    if (node.qqb()[1] == 29)
                    {
                        // Sub-kind 29 carries a 32-bit index at offset 2 into the array returned
                        // by sqh(). When sqh() is null the result is ErrorValue.Ref.
                        int arrayIndex = BitConverter.ToInt32(node.qqb(), 2);
                        if (Context.aemh().sqh() == null)
                        {
                            return ErrorValue.Ref;
                        }
                        return ((ArrayValue)Context.aemh().sqh()).asjz(arrayIndex);
                    }
                    if (node.qqb()[1] == 7)
                    {
                        byte[] tokenData = node.qqb();
                        // The first row is the stored 16-bit value plus one, and the column is
                        // byte 4. For example, a stored row of 4 and column 2 give rows 5 through
                        // tov().afof() in column 2 of the current sheet.
                        int row = BitConverter.ToUInt16(tokenData, 2) + 1;
                        int column = tokenData[4] & 255;
                        return FillValueMatrix(node, cellContext.tov().afnx(), cellContext, row, cellContext.tov().afof(), column, column, false);
                    }
                    return ErrorValue.Ref;
                }
            case 0x1C:
                {
                    // Byte 1 is an error code, which ErrorFromCode.xll maps to the returned error
                    // value.
                    return ErrorFromCode.xll(node.qqb()[1]);
                }
            case 0x1D:
                {
                    // Any non-zero byte 1 is true and zero is false.
                    if (node.qqb()[1] != 0) return true;
                    return false;
                }
            case 0x1E:
                {
                    // When the enclosing function's name from qqc().qqa() equals the fixed name
                    // from RecordTableEnumerator.b, the literal is replaced by 1.0. Otherwise the
                    // unsigned 16-bit value at offset 1 is returned as a double, so a stored 65535
                    // becomes 65535.0.
                    if (node.qqc() != null)
                    {
                        string functionName = node.qqc().qqa();
                        if (functionName != null && functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                        {
                            return 1d;
                        }
                    }
                    return (double)BitConverter.ToUInt16(node.qqb(), 1);
                }
            case 0x1F:
                {
                    // This uses the same function-name override as the integer case. Otherwise the
                    // eight bytes from offset 1 are read as a double.
                    if (node.qqc() != null)
                    {
                        string functionName = node.qqc().qqa();
                        if (functionName != null && functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                        {
                            return 1d;
                        }
                    }
                    return BitConverter.ToDouble(node.qqb(), 1);
                }
            case 0x20:
            case 0x40:
            case 0x60:
                {
                    // Returns the first element of the node's qqd() list, or null when that list
                    // is null or empty.
                    if (node.qqd() == null) return null;
                    if (node.qqd().Count == 0) return null;
                    return node.qqd()[0];
                }
            case 0x23:
            case 0x43:
            case 0x63:
                {
                    // An empty defined-name list yields null rather than an error.
                    if (Context.aemh().sqn().Count == 0)
                    {
                        return null;
                    }
                    // The stored name index is one-based, so a stored 3 reads entry 2 of sqn().
                    ushort nameIndex = BitConverter.ToUInt16(node.qqb(), 1);
                    BookLink definedName = Context.aemh().sqn().qex(nameIndex - 1);
                    // zhh computes the name's area relative to the current cell, or to 0,0 without
                    // a context. A non-null area is laid out as reference index, first row, first
                    // column, last row, last column; a null area sends the name down the formula
                    // path.
                    int[] area = cellContext == null
                        ? definedName.zhh(0, 0, false)
                        : definedName.zhh(cellContext.tpc(), cellContext.tpd(), false);
                    if (area == null)
                    {
                        string formulaText = definedName.zhy();
                        // An empty formula text, or one equal to the fixed string, is resolved at
                        // position 0 through the ResolveReference overload that takes the name
                        // itself.
                        if (string.IsNullOrEmpty(formulaText) || formulaText == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                        {
                            return ResolveReference(definedName, node, cellContext, 0);
                        }
                        object result;
                        try
                        {
                            // Otherwise ssg().luc parses the name's formula, and zuf evaluates the
                            // result without a cell context.
                            FormulaNode3 parsed = Context.aemh().ssg().luc(definedName, cellContext);
                            object value = zuf(parsed, null);
                            if (value is CellReference)
                            {
                                CellReference reference = (CellReference)value;
                                int targetSheet = reference.azug;
                                int top = reference.azui.adch;
                                int left = reference.azui.adcj;
                                int bottom = reference.azui.adci;
                                int right = reference.azui.adck;
                                // intersects holds only for byte 0x43 with a non-null context
                                // whose tqp() is false. In that case a one-row range is narrowed
                                // to the current column, and a one-column range to the current
                                // row, when that position lies inside the range. For example, rows
                                // 5..5, columns 2..8 and current column 4 read only cell 5,4.
                                bool intersects = node.qqb()[0] == 0x43 && cellContext != null && !cellContext.tqp();
                                if (top == bottom && left == right)
                                {
                                    result = ResolveReference(node, Context.aemh().src(targetSheet), cellContext, top, left);
                                }
                                else if (intersects && top == bottom && cellContext.tpd() >= left && cellContext.tpd() <= right)
                                {
                                    result = ResolveReference(node, Context.aemh().src(targetSheet), cellContext, top, cellContext.tpd());
                                }
                                else if (intersects && left == right && cellContext.tpc() >= top && cellContext.tpc() <= bottom)
                                {
                                    result = ResolveReference(node, Context.aemh().src(targetSheet), cellContext, cellContext.tpc(), left);
                                }
                                else
                                {
                                    // Every other shape becomes a matrix, including an
                                    // intersecting range whose current position falls outside it.
                                    result = FillValueMatrix(node, Context.aemh().src(targetSheet), cellContext, top, bottom, left, right, false);
                                }
                            }
                            else
                            {
                                // Any result that is not a CellReference passes through unchanged.
                                result = value;
                            }
                        }
                        catch (Exception)
                        {
                            // A parse or evaluation failure becomes ErrorValue.Name only when the
                            // enclosing function has the fixed name. Otherwise `throw;` rethrows
                            // the exception with its original stack.
                            if (node.qqc() != null && node.qqc().qqa() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                            {
                                result = ErrorValue.Name;
                            }
                            else
                            {
                                throw;
                            }
                        }
                        return result;
                    }
                    // lvt and lvs split the area's reference index into a book index and a sheet
                    // index. A sheet index below 0 or from 65535 upward gives ErrorValue.Ref.
                    int bookIndex = Context.aemh().srk().lvt(area[0]);
                    int sheetIndex = Context.aemh().srk().lvs(area[0]);
                    if (sheetIndex < 0 || sheetIndex >= 65535)
                    {
                        return ErrorValue.Ref;
                    }
                    int firstRow = area[1];
                    int firstColumn = area[2];
                    int lastRow = area[3];
                    int lastColumn = area[4];
                    // For a book other than the one sro() reports, a multi-cell area goes to the
                    // GetSubRange overload that takes evaluationCache, and a single cell goes to
                    // the short overload.
                    if (bookIndex != Context.aemh().sro())
                    {
                        if (firstRow != lastRow || firstColumn != lastColumn)
                        {
                            return RangeHelper.GetSubRange(node, bookIndex, Context.aemh(), sheetIndex, firstRow, firstColumn, lastRow, lastColumn, evaluationCache, (string)null);
                        }
                        return RangeHelper.GetSubRange(Context.aemh(), bookIndex, sheetIndex, firstRow, firstColumn);
                    }
                    if (firstRow == lastRow && firstColumn == lastColumn)
                    {
                        return ResolveReference(node, Context.aemh().src(sheetIndex), cellContext, firstRow, firstColumn);
                    }
                    // This repeats the current-row and current-column narrowing of the formula
                    // path. Here the one-column case additionally requires the range to span more
                    // than one row.
                    bool intersectsArea = cellContext != null && !cellContext.tqp() && node.qqb()[0] == 0x43;
                    if (intersectsArea && firstRow == lastRow && cellContext.tpd() <= lastColumn && cellContext.tpd() >= firstColumn)
                    {
                        return ResolveReference(node, Context.aemh().src(sheetIndex), cellContext, firstRow, cellContext.tpd());
                    }
                    if (intersectsArea && firstRow != lastRow && firstColumn == lastColumn && cellContext.tpc() <= lastRow && cellContext.tpc() >= firstRow)
                    {
                        return ResolveReference(node, Context.aemh().src(sheetIndex), cellContext, (ushort)cellContext.tpc(), firstColumn);
                    }
                    return FillValueMatrix(node, Context.aemh().src(sheetIndex), cellContext, firstRow, lastRow, firstColumn, lastColumn, false);
                }
            case 0x24:
            case 0x44:
            case 0x64:
                {
                    // The row is the unsigned 16-bit value at offset 1 and the column is byte 3.
                    // Neither is adjusted by the current cell.
                    int row = BitConverter.ToUInt16(node.qqb(), 1);
                    int column = node.qqb()[3];
                    if (node.qqc() != null)
                    {
                        string functionName = node.qqc().qqa();
                        if (functionName != null)
                        {
                            // Under either of the first two fixed function names the cell is not
                            // read. Instead a CellReference whose corners are both row,column on
                            // the current sheet (lge()) is returned, so the function receives an
                            // address; this needs a non-null cellContext. Under the other two
                            // names the result is 1.0.
                            if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)
                                || functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                            {
                                CellReference reference = default(CellReference);
                                reference.azui.adch = row;
                                reference.azui.adci = row;
                                reference.azui.adcj = column;
                                reference.azui.adck = column;
                                reference.azug = cellContext.tov().afnx().lge();
                                return reference;
                            }
                            if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)
                                || functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                            {
                                return 1d;
                            }
                        }
                    }
                    return ResolveReference(node, cellContext.tov().afnx(), cellContext, row, column);
                }
            case 0x25:
            case 0x45:
            case 0x65:
                {
                    // The rows are read at offsets 1 and 3 and the columns at bytes 5 and 7. Only
                    // byte 0x65 sets FillValueMatrix's last flag to true.
                    int firstRow = BitConverter.ToUInt16(node.qqb(), 1);
                    int lastRow = BitConverter.ToUInt16(node.qqb(), 3);
                    int firstColumn = node.qqb()[5];
                    int lastColumn = node.qqb()[7];
                    return FillValueMatrix(node, cellContext.tov().afnx(), cellContext, firstRow, lastRow, firstColumn, lastColumn, node.qqb()[0] == 0x65);
                }
            case 0x2A:
            case 0x2B:
            case 0x3C:
            case 0x3D:
            case 0x4A:
            case 0x4B:
            case 0x5C:
            case 0x5D:
            case 0x6A:
            case 0x6B:
            case 0x7C:
            case 0x7D:
                {
                    // These kinds return ErrorValue.Ref without reading any payload.
                    return ErrorValue.Ref;
                }
            case 0x2C:
            case 0x4C:
            case 0x6C:
                {
                    // FormulaUtil2 receives the stored value's offset, the current cell's row or
                    // column, and the flags byte 4, and from these it produces the final
                    // coordinate. Because cellContext is dereferenced here, it must not be null.
                    int row = FormulaUtil2.ReadExtendedUInt16(node.qqb(), 1, cellContext.tpc(), node.qqb()[4]);
                    int column = FormulaUtil2.ReadExtendedByte(node.qqb(), 3, cellContext.tpd(), node.qqb()[4]);
                    return ResolveReference(node, cellContext.tov().afnx(), cellContext, row, column);
                }
            case 0x2D:
            case 0x4D:
            case 0x6D:
                {
                    // Each corner has its own flags byte: byte 6 for the first row and column, and
                    // byte 8 for the last row and column.
                    int firstRow = FormulaUtil2.ReadExtendedUInt16(node.qqb(), 1, cellContext.tpc(), node.qqb()[6]);
                    int lastRow = FormulaUtil2.ReadExtendedUInt16(node.qqb(), 3, cellContext.tpc(), node.qqb()[8]);
                    int firstColumn = FormulaUtil2.ReadExtendedByte(node.qqb(), 5, cellContext.tpd(), node.qqb()[6]);
                    int lastColumn = FormulaUtil2.ReadExtendedByte(node.qqb(), 7, cellContext.tpd(), node.qqb()[8]);
                    return FillValueMatrix(node, cellContext.tov().afnx(), cellContext, firstRow, lastRow, firstColumn, lastColumn, false);
                }
            case 0x39:
            case 0x59:
            case 0x69:
                {
                    // Offset 1 holds a reference index into srk(), and offset 3 holds a one-based
                    // name index.
                    int refIndex = BitConverter.ToUInt16(node.qqb(), 1);
                    ushort nameIndex = BitConverter.ToUInt16(node.qqb(), 3);
                    int bookIndex = Context.aemh().srk().lvt(refIndex);
                    int sheetIndex = Context.aemh().srk().lvs(refIndex);
                    if (bookIndex != Context.aemh().sro())
                    {
                        // For another book, RangeHelper resolves the name using the index
                        // converted to zero-based.
                        return RangeHelper.GetSubRange(node, Context.aemh(), bookIndex, sheetIndex, nameIndex - 1, false, evaluationCache);
                    }
                    if (sheetIndex == -1)
                    {
                        return ErrorValue.Ref;
                    }
                    BookLink definedName = Context.aemh().sqn().qex(nameIndex - 1);
                    // Unlike the unqualified name case, the area here is computed at 0,0. Its
                    // formula fallback evaluates with the current cellContext, and an empty
                    // formula text returns ErrorValue.Name instead of a reference.
                    int[] area = definedName.zhh(0, 0, false);
                    if (area == null)
                    {
                        string formulaText = definedName.zhy();
                        if (string.IsNullOrEmpty(formulaText) || formulaText == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                        {
                            return ErrorValue.Name;
                        }
                        object result;
                        try
                        {
                            FormulaNode3 parsed = Context.aemh().ssg().luc(definedName, cellContext);
                            result = zuf(parsed, cellContext);
                        }
                        catch (Exception)
                        {
                            if (node.qqc() != null && node.qqc().qqa() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                            {
                                result = ErrorValue.Name;
                            }
                            else
                            {
                                throw;
                            }
                        }
                        return result;
                    }
                    // The target sheet comes from the area's own reference index, not from the
                    // sheetIndex read from the token.
                    int targetSheet = Context.aemh().srk().lvs(area[0]);
                    int firstRow = area[1];
                    int firstColumn = area[2];
                    int lastRow = area[3];
                    int lastColumn = area[4];
                    if (firstRow == lastRow && firstColumn == lastColumn)
                    {
                        return ResolveReference(node, Context.aemh().src(targetSheet), cellContext, firstRow, firstColumn);
                    }
                    return FillValueMatrix(node, Context.aemh().src(targetSheet), cellContext, firstRow, lastRow, firstColumn, lastColumn, false);
                }
            case 0x3A:
            case 0x5A:
            case 0x7A:
                {
                    // A reference index at or beyond srk().Count returns ErrorValue.Ref. Otherwise
                    // lvr yields the book index jub and the sheet span juc..jud.
                    int refIndex = BitConverter.ToUInt16(node.qqb(), 1);
                    if (refIndex >= Context.aemh().srk().Count)
                    {
                        return ErrorValue.Ref;
                    }
                    CellAddress sheetRange = Context.aemh().srk().lvr(refIndex);
                    int bookIndex = sheetRange.jub;
                    int sheetIndex = sheetRange.juc;
                    int row = BitConverter.ToUInt16(node.qqb(), 3);
                    int column = node.qqb()[5];
                    if (bookIndex != Context.aemh().sro())
                    {
                        return RangeHelper.GetSubRange(Context.aemh(), bookIndex, sheetIndex, row, column);
                    }
                    // A sheet index of -1, or one at or past the book's Count, gives
                    // ErrorValue.Ref.
                    if (sheetIndex == -1 || sheetIndex >= Context.aemh().Count)
                    {
                        return ErrorValue.Ref;
                    }
                    // When the span covers several sheets and the enclosing function has the fixed
                    // name, the same cell is read from each sheet into one jagged row. For
                    // example, juc 1 and jud 3 give three values, from sheets 1, 2 and 3.
                    // Otherwise only sheet juc is read.
                    if (sheetRange.juc != sheetRange.jud && node.qqc() != null
                        && node.qqc().qqa() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                    {
                        object[][] values = new object[1][];
                        values[0] = new object[sheetRange.jud - sheetRange.juc + 1];
                        for (int sheet = sheetRange.juc; sheet <= sheetRange.jud; sheet++)
                        {
                            values[0][sheet - sheetRange.juc] = ResolveReference(node, Context.aemh().src(sheet), cellContext, row, column);
                        }
                        return values;
                    }
                    return ResolveReference(node, Context.aemh().src(sheetIndex), cellContext, row, column);
                }
            case 0x3B:
            case 0x5B:
            case 0x7B:
                {
                    int refIndex = BitConverter.ToUInt16(node.qqb(), 1);
                    if (refIndex >= Context.aemh().srk().Count)
                    {
                        return ErrorValue.Ref;
                    }
                    CellAddress sheetRange = Context.aemh().srk().lvr(refIndex);
                    int bookIndex = sheetRange.jub;
                    int sheetIndex = sheetRange.juc;
                    // As in the cell case, the rows are read at offsets 3 and 5 and the columns at
                    // bytes 7 and 9, after the srk() bounds check above.
                    int firstRow = BitConverter.ToUInt16(node.qqb(), 3);
                    int lastRow = BitConverter.ToUInt16(node.qqb(), 5);
                    int firstColumn = node.qqb()[7];
                    int lastColumn = node.qqb()[9];
                    if (bookIndex != Context.aemh().sro())
                    {
                        return RangeHelper.GetSubRange(node, bookIndex, Context.aemh(), sheetIndex, firstRow, firstColumn, lastRow, lastColumn, evaluationCache, (string)null);
                    }
                    if (sheetIndex < 0 || sheetIndex >= Context.aemh().Count)
                    {
                        return ErrorValue.Ref;
                    }
                    // Across a multi-sheet span, each element of the single row holds a whole
                    // matrix from FillValueMatrix for one sheet.
                    if (sheetRange.juc != sheetRange.jud && node.qqc() != null
                        && node.qqc().qqa() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                    {
                        object[][] values = new object[1][];
                        values[0] = new object[sheetRange.jud - sheetRange.juc + 1];
                        for (int sheet = sheetRange.juc; sheet <= sheetRange.jud; sheet++)
                        {
                            values[0][sheet - sheetRange.juc] = FillValueMatrix(node, Context.aemh().src(sheet), cellContext, firstRow, lastRow, firstColumn, lastColumn, false);
                        }
                        return values;
                    }
                    return FillValueMatrix(node, Context.aemh().src(sheetIndex), cellContext, firstRow, lastRow, firstColumn, lastColumn, false);
                }
            default:
                {
                    // Unrecognised token kinds evaluate to null rather than to an error value.
                    return null;
                }
        }
    }
}
