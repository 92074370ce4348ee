/*
 * Evaluates several worksheet functions directly from parsed formula nodes, each working on an
 * argument list and the evaluation context of the calling cell. ResolveReference turns a reference
 * token's raw bytes into a four-element array of row, column, book index and sheet index, and
 * EvaluateToken uses those arrays to describe another cell. EvaluateToken also fills two static
 * lookup tables on FunctionTable on first use, so later calls share them. The other methods
 * evaluate their arguments through Evaluate, convert them with ValueConverter or NumberConverter,
 * and return ErrorValue instances instead of throwing when an argument has the wrong type or
 * range.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Returns { row, column, bookIndex, sheetIndex } for a reference token, or null for an
    /// unrecognised first byte or a name that has no cell block. Each group of three case labels
    /// shares one byte layout.
    /// </summary>
    private int[] ResolveReference(FormulaNode3 node, EvalContext context)
    {
        // With no context the sheet index and the base row and column default to 0, and the
        // workbook's own book index is used unless an extern case replaces it.
        int sheetIndex = 0;
        if (context != null)
            sheetIndex = context.GetCell().GetWorksheet().GetIndex();
        int bookIndex = this.Context.GetWorkbook().GetBookIndex();
        int baseRow = 0, baseColumn = 0;
        if (context != null)
        {
            baseRow = context.GetRow();
            baseColumn = context.GetColumn();
        }
        switch (node.GetData()[0])
        {
            case 0x23:
            case 0x43:
            case 0x63:
            {
                // The stored name index is one-based, so a stored value of 1 reads the first entry
                // of the workbook's name list.
                int nameIndex = BitConverter.ToUInt16(node.GetData(), 0x01) - 1;
                BookLink link = this.Context.GetWorkbook().GetNames().GetItem(nameIndex);
                CellBlock block = link.GetCellBlock();
                if (block == null)
                    return null;
                // The sheet comes from the name's block rather than from the calling cell, so a
                // name can point at another sheet.
                return new int[] { block.GetRow(), block.GetColumn(), bookIndex, block.GetWorksheet().GetIndex() };
            }
            case 0x24:
            case 0x44:
            case 0x64:
            {
                // Row is the 16-bit value at offset 1 and column the single byte at offset 3; on a
                // little-endian machine, data 24 05 00 02 gives row 5, column 2.
                return new int[] { BitConverter.ToUInt16(node.GetData(), 0x01), node.GetData()[0x03], bookIndex, sheetIndex };
            }
            case 0x25:
            case 0x45:
            case 0x65:
            {
                return new int[] { BitConverter.ToUInt16(node.GetData(), 0x01), node.GetData()[0x05], bookIndex, sheetIndex };
            }
            case 0x2c:
            case 0x4c:
            case 0x6c:
            {
                // These layouts hand the calling cell's row and column plus the byte at offset 4
                // to the FormulaUtil2 readers, so the result can depend on where the formula is
                // evaluated.
                return new int[] { FormulaUtil2.ReadExtendedUInt16(node.GetData(), 0x01, baseRow, node.GetData()[0x04]), FormulaUtil2.ReadExtendedByte(node.GetData(), 0x03, baseColumn, node.GetData()[0x04]), bookIndex, sheetIndex };
            }
            case 0x2d:
            case 0x4d:
            case 0x6d:
            {
                return new int[] { FormulaUtil2.ReadExtendedUInt16(node.GetData(), 0x01, baseRow, node.GetData()[0x06]), FormulaUtil2.ReadExtendedByte(node.GetData(), 0x05, baseColumn, node.GetData()[0x06]), bookIndex, sheetIndex };
            }
            case 0x3a:
            case 0x5a:
            case 0x7a:
            {
                // The 16-bit index at offset 1 is looked up in the workbook's extern sheet table,
                // which supplies both the book and the sheet, replacing the defaults set above.
                int externIndex = BitConverter.ToUInt16(node.GetData(), 0x01);
                bookIndex = this.Context.GetWorkbook().GetExternSheets().GetBookIndex(externIndex);
                sheetIndex = this.Context.GetWorkbook().GetExternSheets().GetSheetIndex(externIndex);
                return new int[] { BitConverter.ToUInt16(node.GetData(), 0x03), node.GetData()[0x05], bookIndex, sheetIndex };
            }
            case 0x3b:
            case 0x5b:
            case 0x7b:
            {
                int externIndex = BitConverter.ToUInt16(node.GetData(), 0x01);
                bookIndex = this.Context.GetWorkbook().GetExternSheets().GetBookIndex(externIndex);
                sheetIndex = this.Context.GetWorkbook().GetExternSheets().GetSheetIndex(externIndex);
                return new int[] { BitConverter.ToUInt16(node.GetData(), 0x03), node.GetData()[0x07], bookIndex, sheetIndex };
            }
            default:
                return null;
        }
    }

    /// <summary>
    /// Requires one or two arguments: the first must evaluate to a string naming the kind of
    /// information, and the optional second is a reference token resolved with ResolveReference.
    /// </summary>
    private object EvaluateToken(FormulaNode3 node, EvalContext context)
    {
        int key = 9;
        if (context != null)
        {
            // The calling cell is registered with the dependency tracker before any argument is
            // checked.
            this.Context.Dependencies.Register(context);
        }
        int count = node.GetArguments().Count;
        // A wrong argument count throws a Ref-coded FormulaException built from decoded text, the
        // sheet name and the cell address.
        if (count != 1 && count != 2)
        {
            throw new FormulaException(ErrorCode.Ref, string.Concat(RecordTableEnumerator.DecodeString("", key), context.GetCell().GetWorksheet().GetName(), RecordTableEnumerator.DecodeString("", key), context.GetAddress()));
        }
        object infoValue = this.Evaluate((FormulaNode3)node.GetArguments()[0], context);
        if (!(infoValue is string))
        {
            return ErrorValue.Value;
        }
        string infoType = (string)infoValue;
        string upperType = infoType.ToUpper();
        // The table is built once, stored in a static field and reused on later calls; lookups use
        // the upper-cased type, so matching ignores case.
        if (FunctionTable.CellInfoTypes == null)
        {
            Dictionary<string, int> infoTypes = new Dictionary<string, int>(12);
            infoTypes.Add(RecordTableEnumerator.DecodeString("", key), 0);
            infoTypes.Add(RecordTableEnumerator.DecodeString("", key), 1);
            infoTypes.Add(RecordTableEnumerator.DecodeString("", key), 2);
            infoTypes.Add(RecordTableEnumerator.DecodeString("", key), 3);
            infoTypes.Add(RecordTableEnumerator.DecodeString("", key), 4);
            infoTypes.Add(RecordTableEnumerator.DecodeString("", key), 5);
            infoTypes.Add(RecordTableEnumerator.DecodeString("", key), 6);
            infoTypes.Add(RecordTableEnumerator.DecodeString("", key), 7);
            infoTypes.Add(RecordTableEnumerator.DecodeString("", key), 8);
            infoTypes.Add(RecordTableEnumerator.DecodeString("", key), 9);
            infoTypes.Add(RecordTableEnumerator.DecodeString("", key), 10);
            infoTypes.Add(RecordTableEnumerator.DecodeString("", key), 11);
            FunctionTable.CellInfoTypes = infoTypes;
        }
        int infoIndex;
        // An unknown info type yields an empty string, not an error value.
        if (!FunctionTable.CellInfoTypes.TryGetValue(upperType, out infoIndex))
        {
            return "";
        }
        EvalContext target = null;
        switch (infoIndex)
        {
            case 0:
            {
                // Row and column results are one-based; with no reference argument the calling
                // cell is described, so column index 2 returns 3.
                if (count == 1)
                {
                    return context.GetColumn() + 1;
                }
                int[] columnReference = this.ResolveReference((FormulaNode3)node.GetArguments()[1], context);
                if (columnReference == null)
                {
                    return "";
                }
                return columnReference[1] + 1;
            }
            case 1:
            {
                if (count == 1)
                {
                    return context.GetRow() + 1;
                }
                int[] rowReference = this.ResolveReference((FormulaNode3)node.GetArguments()[1], context);
                if (rowReference == null)
                {
                    return "";
                }
                return rowReference[0] + 1;
            }
            case 2:
            {
                string fileName = this.Context.GetFileName();
                if (fileName == null || fileName == "")
                {
                    return "";
                }
                // Brackets go around the part after the last backslash: a path of C:\dir\book.xls
                // becomes C:\dir\[book.xls] followed by a sheet name; with no backslash, separator
                // is -1 and the whole name is bracketed.
                int separator = fileName.LastIndexOf('\\');
                StringBuilder builder = new StringBuilder();
                builder.Append(fileName.Substring(0, separator + 1));
                builder.Append('[');
                builder.Append(fileName.Substring(separator + 1));
                builder.Append(']');
                // The sheet named comes from the second argument only when it evaluates to a
                // CellReference; otherwise the calling cell's sheet is used.
                if (node.GetArguments().Count != 1)
                {
                    object reference = this.Evaluate((FormulaNode3)node.GetArguments()[1], context);
                    if (reference is CellReference)
                    {
                        builder.Append(this.Context.GetWorkbook().GetSheet(((CellReference)reference).SheetIndex).GetName());
                        return builder.ToString();
                    }
                }
                builder.Append(context.GetCell().GetWorksheet().GetName());
                return builder.ToString();
            }
            case 3:
            {
                if (count == 1)
                {
                    int row = context.GetRow() + 1;
                    // The address joins decoded text pieces with the column letters and the
                    // one-based row.
                    return string.Concat(RecordTableEnumerator.DecodeString("", key), DateConverter2.ToLetters(context.GetColumn()), RecordTableEnumerator.DecodeString("", key), row.ToString());
                }
                int[] addressReference = this.ResolveReference((FormulaNode3)node.GetArguments()[1], context);
                if (addressReference == null)
                {
                    return "";
                }
                int addressRow = addressReference[0] + 1;
                return string.Concat(RecordTableEnumerator.DecodeString("", key), DateConverter2.ToLetters(addressReference[1]), RecordTableEnumerator.DecodeString("", key), addressRow.ToString());
            }
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            {
                // Types 4 to 11 only pick a target cell here; the second table below then chooses
                // which ArrayHelper query runs on it.
                if (node.GetArguments().Count != 1)
                {
                    int[] reference = this.ResolveReference((FormulaNode3)node.GetArguments()[1], context);
                    // The reference is used only when it is in this workbook and its sheet index
                    // is within the sheet count; if not, target stays null and is passed on as
                    // null.
                    if (reference != null && reference[2] == this.Context.GetWorkbook().GetBookIndex()
                        && reference[3] >= 0 && reference[3] < this.Context.GetWorkbook().Count)
                    {
                        if (upperType == RecordTableEnumerator.DecodeString("", key))
                        {
                            // Column width is rounded half up by adding 0.5 and truncating, so a
                            // width of 8.43 becomes 8 and 8.5 becomes 9.
                            return (double)(int)(this.Context.GetWorkbook().GetSheet(reference[3]).GetCells().GetColumnWidth(reference[1]) + 0.5);
                        }
                        target = this.Context.GetWorkbook().GetSheet(reference[3]).GetCells().GetCellContext(reference[0], reference[1]);
                    }
                }
                else
                {
                    // With only the type argument, the calling cell is the target.
                    target = context;
                }
                break;
            }
            default:
                return "";
        }
        // The second static table is also built once; a type that passed the first table but is
        // missing here returns a Value error.
        if (FunctionTable.CellDetailTypes == null)
        {
            Dictionary<string, int> detailTypes = new Dictionary<string, int>(8);
            detailTypes.Add(RecordTableEnumerator.DecodeString("", key), 0);
            detailTypes.Add(RecordTableEnumerator.DecodeString("", key), 1);
            detailTypes.Add(RecordTableEnumerator.DecodeString("", key), 2);
            detailTypes.Add(RecordTableEnumerator.DecodeString("", key), 3);
            detailTypes.Add(RecordTableEnumerator.DecodeString("", key), 4);
            detailTypes.Add(RecordTableEnumerator.DecodeString("", key), 5);
            detailTypes.Add(RecordTableEnumerator.DecodeString("", key), 6);
            detailTypes.Add(RecordTableEnumerator.DecodeString("", key), 7);
            FunctionTable.CellDetailTypes = detailTypes;
        }
        int detailIndex;
        if (!FunctionTable.CellDetailTypes.TryGetValue(upperType, out detailIndex))
        {
            return ErrorValue.Value;
        }
        switch (detailIndex)
        {
            case 0:
                return ArrayHelper.GetContents(target);
            case 1:
                return ArrayHelper.GetTypeLabel(target);
            case 2:
                return ArrayHelper.GetPrefix(target);
            case 3:
                return ArrayHelper.GetColor(target);
            case 4:
                return ArrayHelper.GetFormat(target);
            case 5:
                return ArrayHelper.GetParentheses(target);
            case 6:
                return ArrayHelper.GetProtection(target);
            case 7:
                return ArrayHelper.GetWidth(target);
            default:
                return ErrorValue.Value;
        }
    }

    /// <summary>
    /// Turns the first argument into a one-character string whose character code is the argument
    /// truncated to an integer, accepting codes 1 to 255 only.
    /// </summary>
    private object CoerceToValue(FormulaNode3 node, EvalContext context)
    {
        FormulaNode3 argument = (FormulaNode3)node.GetArguments()[0];
        object value = this.Evaluate(argument, context);
        if (value == null)
        {
            return ErrorValue.Value;
        }
        if (value is ErrorValue)
        {
            return value;
        }
        int code = 0;
        // The type code decides the conversion path: true maps to code 1 at once and false is
        // rejected; other types go through the switch.
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            if (!(bool)value)
            {
                return ErrorValue.Value;
            }
            code = 1;
            return ((char)code).ToString();
        }
        switch (typeCode)
        {
            case TypeCode.Double:
            {
                // Fractions are truncated by the cast, so 65.9 gives code 65 and the result "A".
                code = (int)NumberConverter.ToDouble(value);
                break;
            }
            case TypeCode.DateTime:
            {
                // Dates become serial numbers using the workbook's 1900 or 1904 date system before
                // truncation.
                code = (int)DateConverter2.ToSerialNumber((DateTime)value, this.Context.GetSettings().IsDate1904());
                break;
            }
            case TypeCode.String:
            {
                string text = (string)value;
                // Non-numeric text is rejected before parsing, and a parse failure is caught and
                // also turned into a Value error.
                if (!NameValidator.IsNumeric(text))
                {
                    return ErrorValue.Value;
                }
                try
                {
                    code = (int)double.Parse(text);
                }
                catch
                {
                    return ErrorValue.Value;
                }
                break;
            }
            default:
            {
                return ErrorValue.Value;
            }
        }
        // Zero, negatives and values above 255 are rejected, so the returned string always holds
        // one character with code 1 to 255.
        if (code <= 0 || code > 255)
        {
            return ErrorValue.Value;
        }
        return ((char)code).ToString();
    }

    /// <summary>
    /// Picks one of the later arguments by the numeric value of the first and evaluates only that
    /// one; the others are never evaluated.
    /// </summary>
    private object EvaluateArgument(FormulaNode3 node, EvalContext context)
    {
        int key = 12;
        // From 2 to 30 arguments are accepted, meaning an index plus 1 to 29 choices; other counts
        // throw a Ref-coded FormulaException.
        if (node.GetArguments() == null || node.GetArguments().Count < 2 || node.GetArguments().Count > 30)
        {
            throw new FormulaException(ErrorCode.Ref, RecordTableEnumerator.DecodeString("", key) + context.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.DecodeString("", key) + context.GetAddress());
        }
        object value = this.Evaluate((FormulaNode3)node.GetArguments()[0], context);
        if (value == null)
        {
            return ErrorValue.Value;
        }
        // The index goes through the same number conversion as other numeric arguments, and text
        // that stays a string after it is rejected.
        value = ValueConverter.ToNumber(value, this.Context.GetSettings().IsDate1904());
        if (value is ErrorValue)
        {
            return value;
        }
        if (value is string)
        {
            return ErrorValue.Value;
        }
        int index = (int)NumberConverter.ToDouble(value);
        // The truncated index must be at least 1 and below the argument count: with three
        // arguments, 2.7 becomes 2 and evaluates argument 2, while 3 gives a Value error.
        if (index <= 0 || index >= node.GetArguments().Count)
        {
            return ErrorValue.Value;
        }
        return this.Evaluate((FormulaNode3)node.GetArguments()[index], context);
    }

    /// <summary>
    /// Rounds the first argument up to a multiple of the second; exactly two arguments are
    /// required, or a Ref-coded FormulaException is thrown.
    /// </summary>
    private object EvaluateCeiling(FormulaNode3 node, EvalContext context)
    {
        int key = 15;
        if (node.GetArguments().Count != 2)
        {
            throw new FormulaException(ErrorCode.Ref, RecordTableEnumerator.DecodeString("", key) + context.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.DecodeString("", key) + context.GetAddress());
        }
        object number = this.Evaluate((FormulaNode3)node.GetArguments()[0], context);
        // A null number or a null significance returns 0 rather than an error.
        if (number == null)
        {
            return 0d;
        }
        number = ValueConverter.ToNumber(number, this.Context.GetSettings().IsDate1904());
        if (number is ErrorValue)
        {
            return number;
        }
        double value = (double)number;
        object significance = this.Evaluate((FormulaNode3)node.GetArguments()[1], context);
        if (significance == null)
        {
            return 0d;
        }
        significance = ValueConverter.ToNumber(significance, this.Context.GetSettings().IsDate1904());
        if (significance is ErrorValue)
        {
            return significance;
        }
        double step = (double)significance;
        // A zero number or a zero significance short-circuits to 0, which also keeps the division
        // below from dividing by zero.
        if (value == 0d)
        {
            return 0d;
        }
        if (step == 0d)
        {
            return 0d;
        }
        // The quotient is rounded toward positive infinity and scaled back: 7 with step 2 gives
        // ceiling(3.5) = 4 and returns 8, and -7 with step -2 returns -8.
        double result = System.Math.Ceiling(value / step);
        // A negative rounded quotient, as when the signs differ (7 with step -2 gives -3), returns
        // a Num error instead of a product.
        if (result < 0d)
        {
            return ErrorValue.NumValue;
        }
        return result * step;
    }
}
