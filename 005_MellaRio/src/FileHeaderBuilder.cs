/*
 * Builds the fixed 30-byte payload of a record from a workbook's options and values. Seven options
 * become bits 1–7 of byte 0 and an eighth becomes bit 0 of byte 1; four numeric values and fixed
 * constants fill later offsets.
 */
using System;

//***********************
internal class FileHeaderBuilder : BiffRecordBase {
    //***********************
    internal FileHeaderBuilder() {
        GenericNumber = 137;
    }

    //***********************
    internal void WriteHeader(Workbook2 workbook) {
        Data = new byte[30];
        byte flags = 0;
        // Bit 0 of byte 0 is never set. For example, options 1 and 3 alone give 2 | 8 = 10.
        if (workbook.HasOption1()) flags |= 2;
        if (workbook.HasOption2()) flags |= 4;
        if (workbook.HasOption3()) flags |= 8;
        if (workbook.HasOption4()) flags |= 16;
        if (workbook.HasOption5()) flags |= 32;
        if (workbook.HasOption6()) flags |= 64;
        if (workbook.HasOption7()) flags |= 128;

        Data[0] = flags;
        flags = 0;
        if (workbook.HasOption8()) flags |= 1;

        Data[1] = flags;
        Array.Copy(BitConverter.GetBytes(workbook.GetValue1()), 0, Data, 6, 4);
        Array.Copy(BitConverter.GetBytes(workbook.GetValue2()), 0, Data, 10, 4);
        Array.Copy(BitConverter.GetBytes(workbook.GetValue3()), 0, Data, 14, 4);
        // The fourth value is cast to 16 bits, so only its low two bytes land at offsets 18–19.
        Array.Copy(BitConverter.GetBytes((ushort)workbook.GetValue4()), 0, Data, 18, 2);

        Data[20] = 100;
        Data[22] = 60;
        Data[24] = 100;
        Data[26] = 0;
    }
}
