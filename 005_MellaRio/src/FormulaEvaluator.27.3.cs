/*
 * Answers two kinds of worksheet function calls that come from formula nodes. EvaluateToken reads
 * a text selector from its first argument and uses it to choose cell-related information. It works
 * that out directly, or hands it to EvaluateCellAttribute. Both rely on DecodeReference to turn a
 * reference token's bytes into row, column, workbook and sheet indexes. ConvertValue turns a
 * numeric code into a one-character string. ReadOperand evaluates only the argument picked by a
 * leading index. The two selector tables are static, built on first use and shared by every
 * evaluator instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Built lazily by EvaluateToken with twelve Add calls mapping upper-cased selector text to
    /// indexes 0 to 11.
    /// </summary>
    private static Dictionary<string, int> cellInfoTypes;
    /// <summary>
    /// Built lazily by EvaluateCellAttribute with eight Add calls mapping upper-cased selector text
    /// to the indexes 0 to 7 used by its switch.
    /// </summary>
    private static Dictionary<string, int> cellAttributeTypes;

    //Decodes a reference token into row, column, workbook index and sheet index
    private int[] DecodeReference(FormulaNode A_0, EvaluationContext A_1)
    {
        // Any token code not handled below leaves this null, and callers treat null as "no usable
        // reference".
        int[] result = null;
        int sheetIndex = 0;
        if (A_1 != null)
        {
            // Current sheet and workbook are the defaults; only the codes that carry their own
            // 16-bit index at byte 1 replace them.
            sheetIndex = A_1.kco().ouz().gwu();
        }
        int externIndex;
        int bookIndex = Engine.ola().juu();
        int baseRow = 0;
        int baseCol = 0;
        // Base row and column stay 0 without a context, so relative tokens then resolve against
        // the first cell.
        if (A_1 != null)
        {
            baseRow = A_1.kcp();
            baseCol = A_1.ᜧ();
        }
        // Every branch returns a four-slot array laid out as row, column, workbook index, sheet
        // index. Each group of three codes is spaced 32 apart and is decoded identically.
        byte[] data = A_0.ᜁ();
        switch (data[0])
        {
            case 35:
            case 67:
            case 99:
                {
                    // The stored 16-bit value is 1-based, so subtracting one gives the 0-based
                    // lookup index. The referenced range's own sheet replaces the current one, and
                    // a missing range yields null.
                    int nameIndex = BitConverter.ToUInt16(data, 1) - 1;
                    Cell name = Engine.ola().ᝐ().ᜁ(nameIndex);
                    CellRange5 range = name.mkb();
                    if (range == null)
                    {
                        return null;
                    }
                    result = new int[4];
                    result[0] = range.ᜊ();
                    result[1] = range.ᜉ();
                    result[2] = bookIndex;
                    result[3] = range.ᜇ().gwu();
                    break;
                }
            case 36:
            case 68:
            case 100:
                result = new int[4];
                // Absolute form with the row as a 32-bit int at byte 1 and the column read from
                // byte 5.
                result[0] = BitConverter.ToInt32(data, 1);
                result[1] = ByteReader.ᜁ(data, 5);
                result[2] = bookIndex;
                result[3] = sheetIndex;
                break;
            case 37:
            case 69:
            case 101:
                result = new int[4];
                // Same layout as the previous group, but the column is read further along, at byte
                // 9.
                result[0] = BitConverter.ToInt32(data, 1);
                result[1] = ByteReader.ᜁ(data, 9);
                result[2] = bookIndex;
                result[3] = sheetIndex;
                break;
            case 44:
            case 76:
            case 108:
                result = new int[4];
                // Relative form where the stored offsets are combined with the context's base row
                // and column. The flag byte after the fields controls how they are applied.
                result[0] = ByteReader.ᜁ(data, 1, baseRow, data[6]);
                result[1] = ByteReader.ᜀ(data, 5, baseCol, data[6]);
                result[2] = bookIndex;
                result[3] = sheetIndex;
                break;
            case 45:
            case 77:
            case 109:
                result = new int[4];
                result[0] = ByteReader.ᜁ(data, 1, baseRow, data[10]);
                result[1] = ByteReader.ᜀ(data, 9, baseCol, data[10]);
                result[2] = bookIndex;
                result[3] = sheetIndex;
                break;
            case 58:
            case 90:
            case 122:
                result = new int[4];
                // The 16-bit index at byte 1 resolves both a workbook and a sheet through the
                // engine, so rows and columns start two bytes later than in the local forms.
                externIndex = BitConverter.ToUInt16(data, 1);
                bookIndex = Engine.ola().ᜋ().ᜃ(externIndex);
                sheetIndex = Engine.ola().ᜋ().ᜂ(externIndex);
                result[0] = BitConverter.ToInt32(data, 3);
                result[1] = ByteReader.ᜁ(data, 7);
                result[2] = bookIndex;
                result[3] = sheetIndex;
                break;
            case 59:
            case 91:
            case 123:
                result = new int[4];
                result[0] = BitConverter.ToInt32(data, 3);
                result[1] = ByteReader.ᜁ(data, 11);
                externIndex = BitConverter.ToUInt16(data, 1);
                bookIndex = Engine.ola().ᜋ().ᜃ(externIndex);
                sheetIndex = Engine.ola().ᜋ().ᜂ(externIndex);
                result[2] = bookIndex;
                result[3] = sheetIndex;
                break;
        }
        return result;
    }

    //Returns information about a cell, selected by the info type argument
    private object EvaluateToken(FormulaNode A_0, EvaluationContext A_1)
    {
        // Key passed to every RecordTableEnumerator.b lookup in this method and forwarded to
        // EvaluateCellAttribute.
        int stringKey = 13;
        int argCount = A_0.ᜃ().Count;
        if (A_1 != null)
        {
            // Registers the current context with the engine before any argument is evaluated.
            Engine.oki.ᜀ(A_1);
        }
        // Only one or two arguments are accepted, and any other count is thrown as a
        // FormulaException rather than returned as an error value.
        if (argCount != 1 && argCount != 2)
        {
            throw new FormulaException(ErrorCode2.ᜅ, string.Concat(RecordTableEnumerator.b("", stringKey), A_1.kco().ouz().ᜮ(), RecordTableEnumerator.b("", stringKey), A_1.ᝀ()));
        }
        FormulaNode infoNode = (FormulaNode)A_0.ᜃ()[0];
        object infoValue = EvaluateOperand2(infoNode, A_1);
        // A non-text selector, including an error value from the argument, is replaced by
        // ErrorValue.ᜈ rather than passed through.
        if (!(infoValue is string))
        {
            return ErrorValue.ᜈ;
        }
        string infoType = (string)infoValue;
        if (cellInfoTypes == null)
        {
            Dictionary<string, int> types = new Dictionary<string, int>(12);
            types.Add(RecordTableEnumerator.b("", stringKey), 0);
            types.Add(RecordTableEnumerator.b("", stringKey), 1);
            types.Add(RecordTableEnumerator.b("", stringKey), 2);
            types.Add(RecordTableEnumerator.b("", stringKey), 3);
            types.Add(RecordTableEnumerator.b("", stringKey), 4);
            types.Add(RecordTableEnumerator.b("", stringKey), 5);
            types.Add(RecordTableEnumerator.b("", stringKey), 6);
            types.Add(RecordTableEnumerator.b("", stringKey), 7);
            types.Add(RecordTableEnumerator.b("", stringKey), 8);
            types.Add(RecordTableEnumerator.b("", stringKey), 9);
            types.Add(RecordTableEnumerator.b("", stringKey), 10);
            types.Add(RecordTableEnumerator.b("", stringKey), 11);
            cellInfoTypes = types;
        }
        int infoIndex;
        // Lookup is case-insensitive via ToUpper, and an unknown selector yields an empty string
        // instead of an error.
        if (!cellInfoTypes.TryGetValue(infoType.ToUpper(), out infoIndex))
        {
            return "";
        }
        switch (infoIndex)
        {
            case 0:
                {
                    // Results are 1-based. With no reference the context's own column is used, so
                    // 0-based column 2 returns 3. An undecodable reference returns an empty
                    // string.
                    if (argCount == 1)
                    {
                        return A_1.ᜧ() + 1;
                    }
                    int[] columnRef = DecodeReference((FormulaNode)A_0.ᜃ()[1], A_1);
                    if (columnRef == null)
                    {
                        return "";
                    }
                    return columnRef[1] + 1;
                }
            case 1:
                {
                    if (argCount == 1)
                    {
                        return A_1.kcp() + 1;
                    }
                    int[] rowRef = DecodeReference((FormulaNode)A_0.ᜃ()[1], A_1);
                    if (rowRef == null)
                    {
                        return "";
                    }
                    return rowRef[0] + 1;
                }
            case 2:
                {
                    // An empty or null engine file name yields an empty string. Otherwise the part
                    // after the last backslash is bracketed, so "a\b\c" becomes "a\b\[c]". With no
                    // backslash, LastIndexOf gives -1 and the whole name is bracketed.
                    string fileName = Engine.ᜐ();
                    if (fileName == null || fileName == "")
                    {
                        return "";
                    }
                    int slash = fileName.LastIndexOf('\\');
                    StringBuilder builder = new StringBuilder();
                    builder.Append(fileName.Substring(0, slash + 1));
                    builder.Append('[');
                    builder.Append(fileName.Substring(slash + 1));
                    builder.Append(']');
                    if (A_0.ᜃ().Count != 1)
                    {
                        object reference = EvaluateOperand2((FormulaNode)A_0.ᜃ()[1], A_1);
                        // Only a LayoutEntry result supplies another sheet's name. Any other value
                        // falls back to the current sheet, as does the single-argument form.
                        if (reference is LayoutEntry)
                        {
                            builder.Append(Engine.ola().ᜊ(((LayoutEntry)reference).ᜁ).ᜮ());
                        }
                        else
                        {
                            builder.Append(A_1.kco().ouz().ᜮ());
                        }
                    }
                    else
                    {
                        builder.Append(A_1.kco().ouz().ᜮ());
                    }
                    return builder.ToString();
                }
            case 3:
                {
                    if (argCount == 1)
                    {
                        string prefix = RecordTableEnumerator.b("", stringKey);
                        // The address text is built from a fixed prefix, the column text from
                        // DateConverter.ᜁ, a separator and the 1-based row. Row index 4 is written
                        // as 5.
                        string column = DateConverter.ᜁ(A_1.ᜧ());
                        string separator = RecordTableEnumerator.b("", stringKey);
                        int row = A_1.kcp() + 1;
                        return string.Concat(prefix, column, separator, row.ToString());
                    }
                    int[] addressRef = DecodeReference((FormulaNode)A_0.ᜃ()[1], A_1);
                    if (addressRef == null)
                    {
                        return "";
                    }
                    string refPrefix = RecordTableEnumerator.b("", stringKey);
                    string refColumn = DateConverter.ᜁ(addressRef[1]);
                    string refSeparator = RecordTableEnumerator.b("", stringKey);
                    int refRow = addressRef[0] + 1;
                    return string.Concat(refPrefix, refColumn, refSeparator, refRow.ToString());
                }
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
                // Indexes 4 to 11 are resolved by a second, separate table keyed on the same
                // selector text.
                return EvaluateCellAttribute(A_0, A_1, infoType, stringKey);
            default:
                return "";
        }
    }

    //Returns a formatting or content attribute of the referenced cell
    private object EvaluateCellAttribute(FormulaNode A_0, EvaluationContext A_1, string infoType, int stringKey)
    {
        EvaluationContext target = null;
        if (A_0.ᜃ().Count != 1)
        {
            // The target stays null when the reference cannot be decoded, belongs to another
            // workbook, or names a sheet index outside 0..Count-1. That null target is still
            // passed to the attribute readers below.
            int[] cellRef = DecodeReference((FormulaNode)A_0.ᜃ()[1], A_1);
            if (cellRef != null)
            {
                int bookIndex = cellRef[2];
                int sheetIndex = cellRef[3];
                if (bookIndex == Engine.ola().juu() && sheetIndex >= 0 && sheetIndex < Engine.ola().Count)
                {
                    // One selector is answered from a per-column value of the sheet instead of a
                    // cell. It is rounded half up by adding 0.5 and truncating, so 8.6 gives 9.0.
                    if (infoType.ToUpper() == RecordTableEnumerator.b("", stringKey))
                    {
                        return (double)(int)(Engine.ola().ᜊ(sheetIndex).gvx().ᜈ(cellRef[1]) + 0.5);
                    }
                    // A context for the referenced row and column is obtained so the attribute
                    // readers work the same way as for the current cell.
                    target = Engine.ola().ᜊ(sheetIndex).gvx().ᜄ(cellRef[0], cellRef[1]);
                }
            }
        }
        else
        {
            target = A_1;
        }
        if (cellAttributeTypes == null)
        {
            Dictionary<string, int> attributes = new Dictionary<string, int>(8);
            attributes.Add(RecordTableEnumerator.b("", stringKey), 0);
            attributes.Add(RecordTableEnumerator.b("", stringKey), 1);
            attributes.Add(RecordTableEnumerator.b("", stringKey), 2);
            attributes.Add(RecordTableEnumerator.b("", stringKey), 3);
            attributes.Add(RecordTableEnumerator.b("", stringKey), 4);
            attributes.Add(RecordTableEnumerator.b("", stringKey), 5);
            attributes.Add(RecordTableEnumerator.b("", stringKey), 6);
            attributes.Add(RecordTableEnumerator.b("", stringKey), 7);
            cellAttributeTypes = attributes;
        }
        int attribute;
        // An unknown selector returns ErrorValue.ᜈ here, unlike EvaluateToken, which returns an
        // empty string.
        if (!cellAttributeTypes.TryGetValue(infoType.ToUpper(), out attribute))
        {
            return ErrorValue.ᜈ;
        }
        switch (attribute)
        {
            case 0:
                return ErrorValues.ᜀ(target);
            case 1:
                return ErrorValues.ᜂ(target);
            case 2:
                return ErrorValues.ᜃ(target);
            case 3:
                return ErrorValues.ᜁ(target);
            case 4:
                return ErrorValues.ᜄ(target);
            case 5:
                return ErrorValues.ᜅ(target);
            case 6:
                return ErrorValues.ᜆ(target);
            case 7:
                return ErrorValues.ᜇ(target);
            default:
                return ErrorValue.ᜈ;
        }
    }

    //Converts a character code into a one-character string
    private object ConvertValue(FormulaNode A_0, EvaluationContext A_1)
    {
        FormulaNode argument = (FormulaNode)A_0.ᜃ()[0];
        object value = EvaluateOperand2(argument, A_1);
        // A null argument becomes ErrorValue.ᜈ, while an incoming error value is passed through
        // unchanged.
        if (value == null)
        {
            return ErrorValue.ᜈ;
        }
        if (value is ErrorValue)
        {
            return value;
        }
        int code = 0;
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            // TRUE counts as code 1 and FALSE is an error. The boolean path skips the range check
            // below because 1 is already in range.
            if (!(bool)value)
            {
                return ErrorValue.ᜈ;
            }
            code = 1;
        }
        else
        {
            switch (typeCode)
            {
                case TypeCode.Double:
                    // Doubles and dates are truncated toward zero by the int cast, so 65.9 becomes
                    // 65 and returns "A".
                    code = (int)NumberConverter2.ᜃ(value);
                    break;
                case TypeCode.DateTime:
                    code = (int)DateConverter.ᜀ((DateTime)value, Engine.ᜧ().mdd());
                    break;
                case TypeCode.String:
                    string text = (string)value;
                    // Text must first pass NameValidator.ᜇ. Any exception from double.Parse is
                    // turned into ErrorValue.ᜈ instead of propagating.
                    if (!NameValidator.ᜇ(text))
                    {
                        return ErrorValue.ᜈ;
                    }
                    try
                    {
                        code = (int)double.Parse(text);
                    }
                    catch
                    {
                        return ErrorValue.ᜈ;
                    }
                    break;
                default:
                    return ErrorValue.ᜈ;
            }
            // Only codes from 1 to 255 are converted, so 0, negatives and 256 all give
            // ErrorValue.ᜈ.
            if (code <= 0 || code > 255)
            {
                return ErrorValue.ᜈ;
            }
        }
        return ((char)code).ToString();
    }

    //Evaluates the argument chosen by the index in the first argument
    private object ReadOperand(FormulaNode A_0, EvaluationContext A_1)
    {
        int stringKey = 18;
        // The call needs an index plus at least one choice, and at most 255 arguments in total.
        // Any other count is thrown, not returned as an error value.
        if (A_0.ᜃ() == null || A_0.ᜃ().Count < 2 || A_0.ᜃ().Count > 255)
        {
            throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", stringKey) + A_1.kco().ouz().ᜮ() + RecordTableEnumerator.b("", stringKey) + A_1.ᝀ());
        }
        object index = EvaluateOperand2((FormulaNode)A_0.ᜃ()[0], A_1);
        if (index == null)
        {
            return ErrorValue.ᜈ;
        }
        // The index is normalised by ValueConverter.ᜁ before type checks, and any text still left
        // afterwards is rejected.
        index = ValueConverter.ᜁ(index, Engine.ᜧ().mdd());
        if (index is ErrorValue)
        {
            return index;
        }
        if (index is string)
        {
            return ErrorValue.ᜈ;
        }
        // The index is truncated, then must lie between 1 and the number of choices. With four
        // arguments an index of 2.7 becomes 2 and selects the third argument; 0 or 4 gives
        // ErrorValue.ᜈ.
        int position = (int)NumberConverter2.ᜃ(index);
        if (position <= 0 || position >= A_0.ᜃ().Count)
        {
            return ErrorValue.ᜈ;
        }
        // Only the chosen argument is evaluated, so the other choices are never computed.
        return EvaluateOperand2((FormulaNode)A_0.ᜃ()[position], A_1);
    }
}
