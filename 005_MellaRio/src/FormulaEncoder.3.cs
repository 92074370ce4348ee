/*
 * Turns one formula operand's text into the byte token stored in RecordNode.Data. EncodeFormula
 * checks the text's shape in a fixed order: quoted string literal, number, unquoted name,
 * structured reference, sheet-prefixed token, and finally ranges or plain tokens. EncodeReference
 * splits text on ':' and hands the parts to EncodeRange and EncodeToken. EncodeRange falls back to
 * EncodeToken for ends it can't encode as one range. Each token starts with a one-byte tag that
 * depends on the TextAlignment2 value, and for cell tokens on IsDirty(). Cell positions are
 * written against ColumnOffset and RowOffset through ValueCodec.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEncoder
{
    /// <summary>
    /// Sets A_0.Data from A_0.Name and returns nothing. The order of the checks matters: a quoted
    /// literal that looks like a number or an address must be caught by the first branch before the
    /// later ones see it.
    /// </summary>
    private void EncodeFormula(RecordNode A_0, TextAlignment2 A_1)
    {
        string text = A_0.Name;
        if (text[0] == '"' && text[text.Length - 1] == '"')
        {
            try
            {
                // num counts the characters between the two quotes. The 255 limit is checked
                // against this raw length, before any unescaping. A FormulaException thrown here
                // is caught by the bare catch below, which throws its own FormulaException in its
                // place.
                int num = text.Length - 2;
                if (num > 255)
                    throw new FormulaException(ErrorCode3.CANNOT_EXPORT, ErrorMessage);
                // An empty literal becomes three bytes: the tag followed by a zero two-byte
                // length.
                if (num == 0)
                {
                    A_0.Data = new byte[3];
                    A_0.Data[0] = 23;
                    return;
                }
                // Unescaping can shorten the text, so num is recomputed from the new text.
                if (Book.GetSettings().GetFormulaOptions().UnescapeStrings)
                {
                    text = CodeTranslator.Unescape(text);
                    num = text.Length - 2;
                }
                // For example, "\"ab\"" gives num 2 and a 7-byte token: the tag, then 2,0 for the
                // length, then the UTF-16LE bytes of 'a' and 'b'. The copy starts at byte 2 to
                // skip the opening quote, and copying only num characters leaves out the closing
                // quote.
                byte[] bytes = Encoding.Unicode.GetBytes(text);
                A_0.Data = new byte[3 + num * 2];
                A_0.Data[0] = 23;
                Array.Copy(BitConverter.GetBytes(num), 0, A_0.Data, 1, 2);
                Array.Copy(bytes, 2, A_0.Data, 3, num + num);
                return;
            }
            catch
            {
                throw new FormulaException(ErrorCode3.CANNOT_EXPORT, RecordTableEnumerator.b("", 12));
            }
        }
        if (NameValidator.IsNumber(text))
        {
            double value = double.Parse(text, CultureInfo.InvariantCulture);
            // Values that are negative, above 65535 or fractional are stored as an 8-byte double.
            // For example, 1.5 fails the fraction test, while 42 becomes the 3-byte form 30,42,0.
            if (value < 0d || value > 65535d || value - (ushort)value > double.Epsilon)
            {
                A_0.Data = new byte[9];
                A_0.Data[0] = 31;
                Array.Copy(BitConverter.GetBytes(value), 0, A_0.Data, 1, 8);
            }
            else
            {
                A_0.Data = new byte[3];
                A_0.Data[0] = 30;
                Array.Copy(BitConverter.GetBytes((ushort)value), 0, A_0.Data, 1, 2);
            }
            return;
        }
        if (IsUnquotedName(A_0.Name))
        {
            // ParseAddress returns two values, which go into bytes 1–2 and 3–4 as ushorts. Bytes
            // 5–6 stay zero.
            int[] array = EntryCollection3.ParseAddress(Book, A_0.Name);
            A_0.Data = new byte[7];
            // The tags for Reference, Value and Array differ by 32. The same pattern holds in
            // every tag switch in this file.
            switch (A_1)
            {
                case TextAlignment2.Reference:
                    A_0.Data[0] = 57;
                    break;
                case TextAlignment2.Value:
                    A_0.Data[0] = 89;
                    break;
                case TextAlignment2.Array:
                    A_0.Data[0] = 121;
                    break;
            }
            Array.Copy(BitConverter.GetBytes((ushort)array[0]), 0, A_0.Data, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)array[1]), 0, A_0.Data, 3, 2);
            return;
        }
        // The sheet index comes from the owning cell's worksheet parent, or -1 when there is no
        // cell.
        if (Book.GetTableCollection() == null && IsStructuredReference(A_0.Name))
        {
            int sheetIndex = cell == null ? -1 : cell.GetWorksheet().GetParent().GetIndex();
            bool compressed;
            A_0.Data = ArrayFormulaParser.Encode(Book, sheetIndex, ColumnOffset, RowOffset, A_0.Name, A_1, out compressed);
            // The compressed flag is only ever set here, never cleared.
            if (compressed)
                this.SetCompressed(true);
            return;
        }
        if (this.ContainsSheetPrefix(A_0.Name))
            A_0.Data = this.EncodeToken(A_0, A_0.Name, A_1);
        else
            A_0.Data = EncodeReference(A_0, A_1);
    }
    /// <summary>
    /// Returns the token bytes instead of storing them in A_0.Data. Any exception thrown along the
    /// way makes it fall back to EncodeNameToken for the whole text.
    /// </summary>
    internal byte[] EncodeToken(RecordNode A_0, string A_1, TextAlignment2 A_2)
    {
        byte[] data;
        byte[] result = null;
        int num1 = 0;
        int num2 = 0;
        bool flag1 = false;
        bool flag2 = false;
        bool flag3 = false;
        bool flag4 = false;
        try
        {
            // The '!' is looked for outside quotes, so an exclamation mark inside a quoted sheet
            // name does not split the text.
            int num = ValueConverter.IndexOfOutsideQuotes(A_1, '!');
            // A trailing '!' yields a fixed 2-byte token, and the sheet part is not resolved.
            if (num == A_1.Length - 1)
            {
                data = new byte[2];
                data[0] = 28;
                data[1] = 23;
                result = data;
            }
            else if (num == -1)
            {
                // A plain cell reference becomes 7 bytes: the column at byte 1 and the row at byte
                // 5. Bits 0x40 and 0x80 of byte 6 are set when flag2 or flag1 is false. Text that
                // does not parse is encoded as a name.
                if (TryParseCellReference(A_1, out num1, out num2, false, ref flag1, ref flag2, ref flag3, ref flag4))
                {
                    data = new byte[7];
                    ValueCodec.WriteIntOffset(data, 1, num1, ColumnOffset, flag1, IsDirty());
                    ValueCodec.WriteShortColumn(data, 5, num2, RowOffset, flag2, IsDirty());
                    if (!flag2)
                        data[6] |= 64;
                    if (!flag1)
                        data[6] |= 128;
                    // IsDirty() picks between two tag sets, and the same choice is also passed to
                    // the ValueCodec writers.
                    if (IsDirty())
                    {
                        switch (A_2)
                        {
                            case TextAlignment2.Reference:
                                data[0] = 44;
                                break;
                            case TextAlignment2.Value:
                                data[0] = 76;
                                break;
                            case TextAlignment2.Array:
                                data[0] = 108;
                                break;
                        }
                    }
                    else
                    {
                        switch (A_2)
                        {
                            case TextAlignment2.Reference:
                                data[0] = 36;
                                break;
                            case TextAlignment2.Value:
                                data[0] = 68;
                                break;
                            case TextAlignment2.Array:
                                data[0] = 100;
                                break;
                        }
                    }
                    result = data;
                }
                else
                {
                    result = EncodeNameToken(A_0, A_1, A_2);
                }
            }
            else
            {
                // When '!' is the first character, the sheet name stays empty and is resolved as
                // such.
                string name = "";
                if (num != 0)
                    name = A_1.Substring(0, num);
                // ResolveSheet returns three values: the sheet index, the book index and the last
                // index. A sheet index of -1 means the prefix did not resolve, and the whole text
                // is then treated as a name.
                int[] array = ValueConverter.ResolveSheet(Book, name);
                int sheetIndex = array[0];
                int bookIndex = array[1];
                int lastIndex = array[2];
                string text = A_1.Substring(num + 1);
                if (sheetIndex == -1)
                {
                    result = EncodeNameToken(A_0, A_1, A_2);
                }
                else if (TryParseCellReference(text, out num1, out num2, false, ref flag1, ref flag2, ref flag3, ref flag4))
                {
                    // The sheet-qualified cell token is 9 bytes. The sheet index goes at bytes
                    // 1–2, so the column and row move to 3 and 7, and the flag bits go in byte 8.
                    data = new byte[9];
                    ValueCodec.WriteIntOffset(data, 3, num1, ColumnOffset, flag1, IsDirty());
                    ValueCodec.WriteShortColumn(data, 7, num2, RowOffset, flag2, IsDirty());
                    if (!flag2)
                        data[8] |= 64;
                    if (!flag1)
                        data[8] |= 128;
                    switch (A_2)
                    {
                        case TextAlignment2.Reference:
                            data[0] = 58;
                            break;
                        case TextAlignment2.Value:
                            data[0] = 90;
                            break;
                        case TextAlignment2.Array:
                            data[0] = 122;
                            break;
                    }
                    Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, 1, 2);
                    result = data;
                }
                else if (text == RecordTableEnumerator.b("", 16))
                {
                    data = new byte[9];
                    switch (A_2)
                    {
                        case TextAlignment2.Reference:
                            data[0] = 60;
                            break;
                        case TextAlignment2.Value:
                            data[0] = 92;
                            break;
                        case TextAlignment2.Array:
                            data[0] = 124;
                            break;
                    }
                    Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, 1, 2);
                    result = data;
                }
                else
                {
                    // All other sheet-qualified text goes to EncodeExternalSheet, together with
                    // all three resolved indexes and A_0.Kind.
                    result = EncodeExternalSheet(Book, bookIndex, sheetIndex, lastIndex, text, A_0.Kind, A_2);
                }
            }
        }
        catch (Exception)
        {
            result = EncodeNameToken(A_0, A_1, A_2);
        }
        return result;
    }
    private byte[] EncodeReference(RecordNode A_0, TextAlignment2 A_1)
    {
        // A name with no ':' is a single token.
        int num = A_0.Name.IndexOf(':');
        if (num == -1)
            return this.EncodeToken(A_0, A_0.Name, A_1);
        int num2 = A_0.Name.LastIndexOf(':');
        // If the first ':' is directly followed by '\', the split uses the last ':'.
        if (num != A_0.Name.Length - 1 && A_0.Name[num + 1] == '\\')
            num = num2;
        int num3 = A_0.Name.LastIndexOf('!');
        // A name with exactly one split point is cut into two ends. If the left end holds a '!',
        // it is handed to BuildSplitRecord with that '!' position.
        if (num == num2)
        {
            string first = A_0.Name.Substring(0, num);
            string second = A_0.Name.Substring(num + 1).TrimEnd();
            num3 = first.LastIndexOf('!');
            if (num3 != -1)
                return this.BuildSplitRecord(A_0, first, second, num3, A_1);
            return this.EncodeRange(A_0, first, second, A_1);
        }
        // With several colons and a '!', the text is cut into three parts: the prefix before the
        // last '!', the piece between it and the last ':', and the rest after that ':'.
        if (num3 != -1)
        {
            string text = A_0.Name.Substring(0, num3);
            string first = A_0.Name.Substring(num3 + 1, num2 - num3 - 1);
            string second = A_0.Name.Substring(num2 + 1);
            return this.BuildRecordPair(A_0, text, first, second, A_1);
        }
        // Otherwise the parts are taken two at a time as ranges, and an odd last part becomes a
        // single token. For "A1:B2:C3", the chunks are a 13-byte range and a 7-byte token, giving
        // 13+7+1 = 21 bytes.
        string[] array = A_0.Name.Split(':');
        ArrayList arrayList = new ArrayList();
        int num4 = 0;
        int num5 = 0;
        while (num5 < array.Length)
        {
            byte[] data;
            if (num5 + 1 < array.Length)
                data = this.EncodeRange(A_0, array[num5], array[num5 + 1], A_1);
            else
                data = this.EncodeToken(A_0, array[num5], A_1);
            arrayList.Add(data);
            num4 += data.Length;
            if (num5 != 0)
                ++num4;
            num5 += 2;
        }
        byte[] data1 = new byte[num4];
        int index = 0;
        int num6 = 0;
        while (num6 < arrayList.Count)
        {
            byte[] data = (byte[])arrayList[num6];
            Array.Copy(data, 0, data1, index, data.Length);
            index += data.Length;
            // The 17 separator goes after each chunk but the first, so it follows the operands it
            // joins.
            if (num6 != 0)
                data1[index++] = 17;
            ++num6;
        }
        return data1;
    }
    /// <summary>
    /// Builds a 13-byte range token from two end texts. Any exception becomes a FormulaException.
    /// </summary>
    internal byte[] EncodeRange(RecordNode A_0, string A_1, string A_2, TextAlignment2 A_3)
    {
        byte[] data = new byte[13];
        bool flag1 = false;
        bool flag2 = false;
        bool flag3 = false;
        bool flag4 = false;
        bool flag5 = false;
        bool flag6 = false;
        bool flag7 = false;
        bool flag8 = false;
        int num1;
        int num2;
        int num3;
        int num4;
        try
        {
            bool parsed1 = TryParseCellReference(A_1, out num1, out num2, true, ref flag1, ref flag2, ref flag3, ref flag4);
            bool parsed2 = TryParseCellReference(A_2, out num3, out num4, true, ref flag5, ref flag6, ref flag7, ref flag8);
            // The two ends are encoded separately and joined with a trailing 17 when either end
            // fails to parse, or when flag3 or flag4 differ between them. The alignment becomes
            // Reference unless it is Array.
            if (!parsed1 || !parsed2 || flag3 != flag7 || flag4 != flag8)
            {
                if (A_3 != TextAlignment2.Array)
                    A_3 = TextAlignment2.Reference;
                // A_0.Name is overwritten for each EncodeToken call and is left holding A_2 when
                // the method returns.
                A_0.Name = A_1;
                A_0.Data = null;
                byte[] first = this.EncodeToken(A_0, A_0.Name, A_3);
                A_0.Name = A_2;
                A_0.Data = null;
                byte[] second = this.EncodeToken(A_0, A_0.Name, A_3);
                data = new byte[first.Length + second.Length + 1];
                Array.Copy(first, 0, data, 0, first.Length);
                Array.Copy(second, 0, data, first.Length, second.Length);
                data[data.Length - 1] = 17;
                return data;
            }
            // In the flag3 case, the columns go at bytes 1 and 5, and bytes 11–12 get the fixed
            // 16383. The 0x80 bits of bytes 10 and 12 are set when flag1 or flag5 is false.
            if (flag3)
            {
                ValueCodec.WriteIntOffset(data, 1, num1, ColumnOffset, flag1, IsDirty());
                ValueCodec.WriteIntOffset(data, 5, num3, ColumnOffset, flag5, IsDirty());
                Array.Copy(BitConverter.GetBytes(16383), 0, data, 11, 2);
                if (!flag1)
                    data[10] |= 128;
                if (!flag5)
                    data[12] |= 128;
            }
            else if (flag4)
            {
                // In the flag4 case, bytes 1–4 stay zero and bytes 5–8 get the fixed 1048575. The
                // rows go at 9 and 11, with 0x40 bits for a false flag2 or flag6.
                Array.Copy(BitConverter.GetBytes(1048575), 0, data, 5, 4);
                ValueCodec.WriteShortColumn(data, 9, num2, RowOffset, flag2, IsDirty());
                ValueCodec.WriteShortColumn(data, 11, num4, RowOffset, flag6, IsDirty());
                if (!flag2)
                    data[10] |= 64;
                if (!flag6)
                    data[12] |= 64;
            }
            else
            {
                // A full range writes both columns and both rows. Bytes 10 and 12 collect the 0x80
                // and 0x40 bits for the first and second end.
                ValueCodec.WriteIntOffset(data, 1, num1, ColumnOffset, flag1, IsDirty());
                ValueCodec.WriteIntOffset(data, 5, num3, ColumnOffset, flag5, IsDirty());
                ValueCodec.WriteShortColumn(data, 9, num2, RowOffset, flag2, IsDirty());
                ValueCodec.WriteShortColumn(data, 11, num4, RowOffset, flag6, IsDirty());
                if (!flag1)
                    data[10] |= 128;
                if (!flag2)
                    data[10] |= 64;
                if (!flag5)
                    data[12] |= 128;
                if (!flag6)
                    data[12] |= 64;
            }
        }
        catch (Exception)
        {
            throw new FormulaException(ErrorCode3.CANNOT_EXPORT, ErrorMessage);
        }
        if (IsDirty())
        {
            switch (A_3)
            {
                case TextAlignment2.Reference:
                    data[0] = 45;
                    break;
                case TextAlignment2.Value:
                    data[0] = 77;
                    break;
                case TextAlignment2.Array:
                    data[0] = 109;
                    break;
            }
        }
        else
        {
            switch (A_3)
            {
                case TextAlignment2.Reference:
                    data[0] = 37;
                    break;
                case TextAlignment2.Value:
                    data[0] = 69;
                    break;
                case TextAlignment2.Array:
                    data[0] = 101;
                    break;
            }
        }
        return data;
    }
    /// <summary>
    /// Strips the surrounding single quotes only when the name both starts and ends with one, then
    /// applies the replacement to the inner text.
    /// </summary>
    private static string UnquoteName(string A_0)
    {
        if (A_0[0] == '\'' && A_0[A_0.Length - 1] == '\'')
        {
            A_0 = A_0.Substring(1, A_0.Length - 2);
            A_0 = A_0.Replace(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        return A_0;
    }
}
