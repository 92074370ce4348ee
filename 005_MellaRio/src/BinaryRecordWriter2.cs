/*
 * Serializes a CellStyle6 validation into a payload under record code 64. The byte size is
 * computed first from the ranges, the four strings and the two formulas, and the buffer is
 * allocated once. Then a packed 32-bit option word, the ranges, the strings and the formula blocks
 * are written in that order. The sizing pass and the writing pass must stay in step, because the
 * write offsets assume exactly the layout counted into totalLength.
 */
using System;

internal class BinaryRecordWriter2 : PacketBase
{
    internal BinaryRecordWriter2()
    {
        m_code = 64;
    }

    internal void WriteRecord(CellStyle6 validation)
    {
        // The base is 20 bytes, and ranges take 16 bytes each plus 4. For example, two ranges, a
        // 3-character input title, the other strings null and no formulas give 20 + 36 + 6 + 8 + 8
        // = 78.
        int totalLength = 20;
        totalLength += validation.GetRanges().Count * 16 + 4;

        if (validation.GetInputTitle() != null)
        {
            // Strings count two bytes per character, and a null string adds nothing here.
            totalLength += validation.GetInputTitle().Length * 2;
        }
        if (validation.GetErrorTitle() != null)
        {
            totalLength += validation.GetErrorTitle().Length * 2;
        }
        if (validation.GetInputMessage() != null)
        {
            totalLength += validation.GetInputMessage().Length * 2;
        }
        if (validation.GetErrorMessage() != null)
        {
            totalLength += validation.GetErrorMessage().Length * 2;
        }

        byte[] firstFormula = validation.GetFirstFormula();
        // A formula block is a 4-byte length, the formula bytes and 4 more bytes. A null formula
        // still reserves 8 bytes, which stay zero.
        if (firstFormula != null)
        {
            totalLength += firstFormula.Length + 4 + 4;
        }
        else
        {
            totalLength += 8;
        }

        byte[] secondFormula = validation.GetSecondFormula();
        if (secondFormula != null)
        {
            totalLength += secondFormula.Length + 4 + 4;
        }
        else
        {
            totalLength += 8;
        }

        m_data = new byte[totalLength];

        // The type goes in the low bits, the alert style at 16 or 32, the flags at 256, 512,
        // 262144 and 524288, the IME mode from bit 10 and the operator from bit 20. For example,
        // Whole, Warning, blank allowed, drop-down shown, IME Off and Greater give
        // 1|16|256|2048|4194304 = 4196625.
        uint optData = 0;
        uint value = 0;

        // An unlisted type leaves value at 0, the same as Any.
        switch (validation.GetValidationType())
        {
            case CategoryKind.Any:
                value = 0;
                break;
            case CategoryKind.Whole:
                value = 1;
                break;
            case CategoryKind.Decimal:
                value = 2;
                break;
            case CategoryKind.List:
                value = 3;
                break;
            case CategoryKind.Date:
                value = 4;
                break;
            case CategoryKind.Time:
                value = 5;
                break;
            case CategoryKind.TextLength:
                value = 6;
                break;
            case CategoryKind.Custom:
                value = 7;
                break;
        }
        optData |= value;

        value = 0;
        // An unlisted style leaves value at 0, the same as Stop.
        switch (validation.GetAlertStyle())
        {
            case BorderStyle7.Information:
                value = 32;
                break;
            case BorderStyle7.Stop:
                value = 0;
                break;
            case BorderStyle7.Warning:
                value = 16;
                break;
        }
        optData |= value;

        if (validation.IsBlankAllowed())
        {
            optData |= 256;
        }
        // The bit is set when the drop-down is hidden, so a clear bit means it is shown.
        if (!validation.IsDropDownShown())
        {
            optData |= 512;
        }

        value = 0;
        switch (validation.GetImeMode())
        {
            case DataType2.NoControl:
                value = 0;
                break;
            case DataType2.On:
                value = 1;
                break;
            case DataType2.Off:
                value = 2;
                break;
            default:
                value = 0;
                break;
        }
        optData |= value << 10;

        if (validation.IsInputMessageShown())
        {
            optData |= 262144;
        }
        if (validation.IsErrorMessageShown())
        {
            optData |= 524288;
        }

        value = 0;
        // The operator codes do not follow enum order, and None and Between both yield 0.
        switch (validation.GetOperator())
        {
            case CriterionOperator.Between:
                value = 0;
                break;
            case CriterionOperator.Equal:
                value = 2;
                break;
            case CriterionOperator.Greater:
                value = 4;
                break;
            case CriterionOperator.GreaterOrEqual:
                value = 6;
                break;
            case CriterionOperator.Less:
                value = 5;
                break;
            case CriterionOperator.LessOrEqual:
                value = 7;
                break;
            case CriterionOperator.None:
                break;
            case CriterionOperator.NotBetween:
                value = 1;
                break;
            case CriterionOperator.NotEqual:
                value = 3;
                break;
        }
        optData |= value << 20;

        Array.Copy(BitConverter.GetBytes(optData), 0, m_data, 0, 4);
        ByteWriter.Write(validation.GetRanges(), m_data, 4);

        // The strings begin after the 4-byte option word and the range block of count*16+4 bytes.
        int offset = validation.GetRanges().Count * 16 + 4 + 4;
        ByteWriter.Write(m_data, ref offset, validation.GetInputTitle());
        ByteWriter.Write(m_data, ref offset, validation.GetErrorTitle());
        ByteWriter.Write(m_data, ref offset, validation.GetInputMessage());
        ByteWriter.Write(m_data, ref offset, validation.GetErrorMessage());

        if (firstFormula != null)
        {
            Array.Copy(BitConverter.GetBytes(firstFormula.Length), 0, m_data, offset, 4);
            offset += 4;
            Array.Copy(firstFormula, 0, m_data, offset, firstFormula.Length);
            // This skips the 4 trailing bytes counted in each formula block, leaving them zero.
            offset += firstFormula.Length + 4;
        }
        else
        {
            offset += 8;
        }

        // This is the last block, so offset is not advanced after it, and a null second formula
        // leaves its 8 bytes zero.
        if (secondFormula != null)
        {
            Array.Copy(BitConverter.GetBytes(secondFormula.Length), 0, m_data, offset, 4);
            offset += 4;
            Array.Copy(secondFormula, 0, m_data, offset, secondFormula.Length);
        }
    }
}
