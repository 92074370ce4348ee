/*
 * Encodes operand text held on a FormulaNode2 into byte tokens: EncodeLiteral handles constant
 * values, EncodeFormula sorts an operand by its shape, and EncodeReference2 builds cell-reference
 * tokens. Each method reads the node's text and ends by storing a new byte buffer on the node. For
 * comma-separated text, EncodeFormula sends each part through EncodeReference2 or EncodeFormula2
 * and then joins the resulting buffers. Reference encoding relies on shared instance state: Sheet
 * for name and index lookups, Context for the workbook index, and BaseRow and BaseColumn for
 * relative offsets. Whatever EncodeReference2 cannot encode itself is handed to EncodeReference.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEncoder
{
    /// <summary>
    /// Reads the node's text and replaces its byte buffer with a constant token whose first byte is
    /// a kind tag: 1 for a number followed by its 8-byte double, 2 for text, 4 for one of two
    /// keywords, 16 for an entry of a seven-item table. The checks run in order, so text accepted
    /// by the table check never reaches the numeric check.
    /// </summary>
    private void EncodeLiteral(FormulaNode2 A_0)
    {
        String a = A_0.qqr();
        // Null or empty text yields nine zero bytes, so the tag is 0.
        if (a == null || a.Length == 0)
        {
            A_0.qqr(new byte[9]);
            return;
        }
        int c;
        double b;
        if (a[0] == '"')
        {
            // Drops the first and last characters on the assumption that the text ends in a quote
            // as well. A non-empty result skips the later checks and goes straight to the generic
            // text form at the end.
            a = a.Substring(1, a.Length - 2);
            if (a.Length == 0)
            {
                // Empty quoted text gets a four-byte text token whose length bytes stay zero.
                A_0.qqr(new byte[4]);
                A_0.qqs()[0] = 2;
                return;
            }
        }
        else if (ErrorFactory.xmd(a))
        {
            A_0.qqr(new byte[9]);
            A_0.qqs()[0] = 16;
            // The table is built once on first use and cached in a static field. Its seven keys
            // map to indexes 0 to 6, and the chain below turns each index into the byte stored at
            // offset 1.
            if (LookupTables.basi == null)
            {
                Dictionary<String, int> dictionary =
                    new Dictionary<String, int>(7);
                dictionary.Add(RecordTableEnumerator.b("", 16), 0);
                dictionary.Add(RecordTableEnumerator.b("", 16), 1);
                dictionary.Add(RecordTableEnumerator.b("", 16), 2);
                dictionary.Add(RecordTableEnumerator.b("", 16), 3);
                dictionary.Add(RecordTableEnumerator.b("", 16), 4);
                dictionary.Add(RecordTableEnumerator.b("", 16), 5);
                dictionary.Add(RecordTableEnumerator.b("", 16), 6);
                LookupTables.basi = dictionary;
            }
            // Text that the table does not contain keeps byte 1 at zero.
            if (!LookupTables.basi.TryGetValue(a, out c))
                return;
            if (c == 2)
            {
                A_0.qqs()[1] = 42;
                return;
            }
            else if (c == 1)
            {
                A_0.qqs()[1] = 0;
                return;
            }
            else if (c == 5)
            {
                A_0.qqs()[1] = 23;
                return;
            }
            else if (c == 3)
            {
                A_0.qqs()[1] = 29;
                return;
            }
            else if (c == 0)
            {
                A_0.qqs()[1] = 7;
                return;
            }
            else if (c == 4)
            {
                A_0.qqs()[1] = 36;
                return;
            }
            else if (c == 6)
            {
                A_0.qqs()[1] = 15;
                return;
            }
            return;
        }
        else if (AddressValidator.azzp(a))
        {
            // Parsing with the invariant culture makes a dot the decimal separator whatever the
            // current locale is. The double's eight bytes follow the tag.
            b = double.Parse(a, CultureInfo.InvariantCulture);
            A_0.qqr(new byte[9]);
            A_0.qqs()[0] = 1;
            Array.Copy(BitConverter.GetBytes(b), 0, A_0.qqs(), 1, 8);
            return;
        }
        else if (a.ToUpper().Equals(RecordTableEnumerator.b("", 16)))
        {
            // When the upper-cased text matches the first keyword, byte 1 is set to 1; the second
            // keyword below leaves it at 0.
            A_0.qqr(new byte[9]);
            A_0.qqs()[0] = 4;
            A_0.qqs()[1] = 1;
            return;
        }
        else if (a.ToUpper().Equals(RecordTableEnumerator.b("", 16)))
        {
            A_0.qqr(new byte[9]);
            A_0.qqs()[0] = 4;
            return;
        }
        // Any other text becomes tag 2, a two-byte character count, a 1 at offset 3, and then the
        // UTF-16 characters. For example, "ab" gives 8 bytes: 2, 2, 0, 1, 'a', 0, 'b', 0 on a
        // little-endian machine.
        A_0.qqr(new byte[4 + a.Length * 2]);
        A_0.qqs()[0] = 2;
        Array.Copy(BitConverter.GetBytes(a.Length), 0, A_0.qqs(), 1, 2);
        A_0.qqs()[3] = 1;
        Array.Copy(Encoding.Unicode.GetBytes(a), 0, A_0.qqs(), 4, a.Length * 2);
    }

    /// <summary>
    /// Turns one operand's text into token bytes, testing its shape in this order: quoted string,
    /// number, comma list, sheet name, bracketed name, sheet-qualified reference, and finally
    /// EncodeFormula2. A_1 picks one of three opcode variants for reference-like tokens; in this
    /// file the Reference, Value and Array variants of a token differ by 32.
    /// </summary>
    private void EncodeFormula(FormulaNode2 A_0, BindingOptions A_1)
    {
        int[] intArray = null;
        byte[] byteArray;
        bool boolTemp;
        double doubleTemp;
        ushort usTemp;

        if (A_0.qqr()[0] == '"' && A_0.qqr()[A_0.qqr().Length - 1] == '"')
        {
            // The character count is stored in a single byte at offset 1, so more than 255
            // characters between the quotes are rejected.
            if (A_0.qqr().Length - 2 > 255)
                throw new FormulaException(ErrorCode2.StringTooLong, ErrorMessage);
            // Text equal to this fixed literal becomes a bare three-byte token with zero length.
            if (A_0.qqr() == RecordTableEnumerator.b("", 11))
            {
                A_0.qqr(new byte[3]);
                A_0.qqs()[0] = 0x17;
                return;
            }
            A_0.qqs(A_0.qqr().Substring(1, A_0.qqr().Length - 2));
            A_0.qqs(A_0.qqr().Replace(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)));
            // The output of azzm is kept only when it has one byte per character. Otherwise the
            // text is re-encoded as UTF-16 and byte 2 is set to 1 to mark the wider form. In both
            // cases byte 1 holds the character count.
            byteArray = AddressValidator.azzm(A_0.qqr());
            if (byteArray.Length != A_0.qqr().Length)
            {
                byteArray = Encoding.Unicode.GetBytes(A_0.qqr());
                A_0.qqr(new byte[byteArray.Length + 3]);
                A_0.qqs()[2] = 1;
            }
            else
            {
                A_0.qqr(new byte[byteArray.Length + 3]);
            }
            A_0.qqs()[1] = (byte)A_0.qqr().Length;
            Array.Copy(byteArray, 0, A_0.qqs(), 3, byteArray.Length);
            A_0.qqs()[0] = 0x17;
            return;
        }
        else if (AddressValidator.azzp(A_0.qqr()))
        {
            doubleTemp = double.Parse(A_0.qqr(), CultureInfo.InvariantCulture);
            // Whole numbers from 0 to 65535 get the short three-byte form, because the fractional
            // part must be no more than double.Epsilon. So 12 becomes 0x1E, 12, 0, while 12.5 or
            // -1 falls through to the nine-byte double form.
            if (doubleTemp >= 0d && doubleTemp <= 65535d &&
                !(doubleTemp - (ushort)doubleTemp > double.Epsilon))
            {
                // within short (2^16)
                usTemp = (ushort)doubleTemp;
                A_0.qqr(new byte[3]);
                A_0.qqs()[0] = 0x1E;
                Array.Copy(BitConverter.GetBytes(usTemp), 0, A_0.qqs(), 1, 2);
                return;
            }
            // other conditions
            A_0.qqr(new byte[9]);
            A_0.qqs()[0] = 0x1F;
            Array.Copy(BitConverter.GetBytes(doubleTemp), 0, A_0.qqs(), 1, 8);
            return;
        }

        if (A_0.qqr().IndexOf(',') != -1)
        {
            // A list token is built only when the split gives more than one part; a null or
            // single-part result falls through to the checks below.
            String[] parts = Aggregator.alfk(A_0.qqr());
            if (parts != null && parts.Length != 1)
            {
                ArrayList arrayList = new ArrayList();
                // The size starts at 2 and each non-null part adds its length plus one, which
                // covers three header bytes and one separator for each part after the first. Two
                // parts of 5 and 7 bytes give 16 bytes with a length field of 13.
                int num2 = 2;
                for (int num7 = 0; num7 < parts.Length; num7++)
                {
                    // The node serves as scratch space: its text is set to each part and its
                    // buffer cleared before encoding, so after the loop the node's text is the
                    // last part. Parts whose encoding leaves the buffer null are skipped and add
                    // nothing to the size.
                    A_0.qqs(parts[num7]);
                    A_0.qqr((byte[])null);
                    if (this.HasSheetSeparator(A_0.qqr()))
                        A_0.qqr(this.EncodeReference2(A_0, A_0.qqr(), A_1));
                    else
                        A_0.qqr(this.EncodeFormula2(A_0, A_1));
                    if (A_0.qqs() != null)
                    {
                        arrayList.Add(A_0.qqs());
                        num2 += A_0.qqs().Length + 1;
                    }
                }
                A_0.qqr(new byte[num2]);
                A_0.qqs()[0] = 0x29;
                Array.Copy(BitConverter.GetBytes((ushort)(num2 - 3)), 0, A_0.qqs(), 1, 2);
                int index = 3;
                for (int num3 = 0; num3 < arrayList.Count; num3++)
                {
                    byte[] buffer = (byte[])arrayList[num3];
                    Array.Copy(buffer, 0, A_0.qqs(), index, buffer.Length);
                    index += buffer.Length;
                    // Byte 16 is written after each part from the second onward. In the example
                    // above the parts sit at offsets 3 and 8 and the separator at 15.
                    if (num3 > 0)
                    {
                        A_0.qqs()[index] = 16;
                        index++;
                    }
                }
                return;
            }
        }

        if (this.IsSimpleSheetName(A_0.qqr()))
        {
            // The first two results of aiuv go into bytes 1-2 and 3-4 as 16-bit values, and bytes
            // 5-6 stay zero. An A_1 outside the three listed values leaves the opcode byte at 0.
            intArray = ChartList.aiuv(this.Sheet, A_0.qqr());
            A_0.qqr(new byte[7]);
            switch (A_1)
            {
                case BindingOptions.Reference:
                    A_0.qqs()[0] = 57;
                    break;
                case BindingOptions.Value:
                    A_0.qqs()[0] = 89;
                    break;
                case BindingOptions.Array:
                    A_0.qqs()[0] = 121;
                    break;
            }
            Array.Copy(BitConverter.GetBytes((ushort)intArray[0]), 0, A_0.qqs(), 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)intArray[1]), 0, A_0.qqs(), 3, 2);
            return;
        }
        else if (this.Sheet.sqy() == null && this.IsBracketedName(A_0.qqr()))
        {
            // Bracketed names are handled here only when Sheet.sqy() is null, and the workbook
            // index passed on is -1 when there is no Context. The out flag from azgh switches on
            // the external flag.
            int workbookIndex = this.Context == null ? -1 : this.Context.Sheet().afor().lhw();
            A_0.qqr(ReferenceEncoder.azgh(this.Sheet, workbookIndex, this.BaseRow, this.BaseColumn, A_0.qqr(), A_1, out boolTemp));
            if (boolTemp)
                this.SetExternalFlag(true);
            return;
        }
        else if (this.HasSheetSeparator(A_0.qqr()))
        {
            A_0.qqr(this.EncodeReference2(A_0, A_0.qqr(), A_1));
            return;
        }
        A_0.qqr(this.EncodeFormula2(A_0, A_1));
    }

    /// <summary>
    /// Encodes A_1 as a cell-reference token, either sheet-qualified (7 bytes) or local (5 bytes).
    /// It falls back to EncodeReference when the sheet cannot be resolved, when the text is not a
    /// cell reference, or when any exception is thrown along the way.
    /// </summary>
    internal byte[] EncodeReference2(FormulaNode2 A_0, String A_1, BindingOptions A_2)
    {
        // ssf runs before any parsing, and only when Sheet and its sru collection exist and the
        // collection is non-empty.
        if (this.Sheet != null && this.Sheet.sru() != null && this.Sheet.sru().Count != 0)
            this.Sheet.ssf();
        int num2 = 0;
        int num3 = 0;
        bool flag = false;
        bool flag2 = false;
        try
        {
            // The split uses the last '!', unless that is the final character, in which case the
            // first one is used. "Sheet1!A1" splits at 6, while "a!b!" splits at 1.
            int num = A_1.LastIndexOf('!');
            if (num == A_1.Length - 1)
                num = A_1.IndexOf('!');
            if (num != -1)
            {
                string s = A_1.Substring(0, num);
                s = this.UnquoteSheetName(s);
                string str2 = A_1.Substring(num + 1).ToUpper();
                // A first value of -1 means the sheet name did not resolve, and EncodeReference
                // takes over. That first value is written at bytes 1-2 of the token, and all three
                // values go to BuildNameToken when the text after '!' is neither a cell nor the
                // fixed keyword.
                int[] numArray = Aggregator.alfk(this.Sheet, s);
                int num6 = numArray[0];
                int num5 = numArray[1];
                int num8 = numArray[2];
                if (num6 == -1)
                    return this.EncodeReference(A_0, A_1, A_2);
                bool flag3 = false;
                bool flag4 = false;
                byte[] buffer;
                if (this.TryParseCellReference(str2, out num2, out num3, false, ref flag, ref flag2, ref flag3, ref flag4))
                {
                    // A qualified cell reference is written by WriteReference from offset 3 and
                    // uses opcode 58, 90 or 122.
                    buffer = new byte[7];
                    this.WriteReference(buffer, 3, num2, num3, flag, flag2);
                    switch (A_2)
                    {
                        case BindingOptions.Reference:
                            buffer[0] = 58;
                            break;
                        case BindingOptions.Value:
                            buffer[0] = 90;
                            break;
                        case BindingOptions.Array:
                            buffer[0] = 122;
                            break;
                    }
                }
                else if (str2 == RecordTableEnumerator.b("", 4))
                {
                    // The fixed keyword leaves bytes 3-6 zero and uses opcode 60, 92 or 124.
                    buffer = new byte[7];
                    switch (A_2)
                    {
                        case BindingOptions.Reference:
                            buffer[0] = 60;
                            break;
                        case BindingOptions.Value:
                            buffer[0] = 92;
                            break;
                        case BindingOptions.Array:
                            buffer[0] = 124;
                            break;
                    }
                }
                else
                {
                    return this.BuildNameToken(this.Sheet, num5, num6, num8, str2, A_0.qqv(), A_2);
                }
                Array.Copy(BitConverter.GetBytes((ushort)num6), 0, buffer, 1, 2);
                return buffer;
            }

            bool flag5 = false;
            bool flag6 = false;
            // flag marks the row and flag2 the column as fixed. A fixed part skips the offsets
            // below and leaves its bit (128 or 64) clear.
            A_1 = A_1.ToUpper();
            if (!this.TryParseCellReference(A_1, out num2, out num3, false, ref flag, ref flag2, ref flag5, ref flag6))
                return this.EncodeReference(A_0, A_1, A_2);
            byte[] buffer2 = new byte[5];
            // The row goes into bytes 1-2; GetBytes on an int contributes only its low two bytes
            // here. In relative mode a non-fixed row is stored as its offset from BaseRow, wrapped
            // into 16 bits: row 3 with BaseRow 5 gives 65535 - 5 + 3 + 1 = 65534, which is -2.
            if (!this.UseRelativeReferences() || flag)
            {
                Array.Copy(BitConverter.GetBytes(num2), 0, buffer2, 1, 2);
            }
            else if (num2 < this.BaseRow)
            {
                Array.Copy(BitConverter.GetBytes((ushort)(65535 - this.BaseRow + num2 + 1)), 0, buffer2, 1, 2);
            }
            else
            {
                Array.Copy(BitConverter.GetBytes((ushort)(num2 - this.BaseRow)), 0, buffer2, 1, 2);
            }
            // The column byte follows the same scheme in 8 bits: column 1 with BaseColumn 4 gives
            // 255 - 4 + 1 + 1 = 253, which is -3.
            if (!this.UseRelativeReferences() || flag2)
            {
                buffer2[3] = (byte)num3;
            }
            else if (num3 < this.BaseColumn)
            {
                buffer2[3] = (byte)(255 - this.BaseColumn + num3 + 1);
            }
            else
            {
                buffer2[3] = (byte)(num3 - this.BaseColumn);
            }
            // Bit 64 marks a non-fixed column and bit 128 a non-fixed row, and both are set
            // whether or not relative mode is on.
            if (!flag2)
                buffer2[4] |= 64;
            if (!flag)
                buffer2[4] |= 128;
            // Opcode 36, 68 or 100 is used outside relative mode or when both parts are fixed. In
            // relative mode, any non-fixed part switches the opcode to 44, 76 or 108.
            if (!this.UseRelativeReferences() || (flag2 && flag))
            {
                switch (A_2)
                {
                    case BindingOptions.Reference:
                        buffer2[0] = 36;
                        break;
                    case BindingOptions.Value:
                        buffer2[0] = 68;
                        break;
                    case BindingOptions.Array:
                        buffer2[0] = 100;
                        break;
                }
            }
            else
            {
                switch (A_2)
                {
                    case BindingOptions.Reference:
                        buffer2[0] = 44;
                        break;
                    case BindingOptions.Value:
                        buffer2[0] = 76;
                        break;
                    case BindingOptions.Array:
                        buffer2[0] = 108;
                        break;
                }
            }
            return buffer2;
        }
        catch (Exception)
        {
            // Any exception from parsing, lookup or index access falls back to EncodeReference.
            // A_1 may already be upper-cased if the failure happened in the local-reference path.
            return this.EncodeReference(A_0, A_1, A_2);
        }
    }
}
