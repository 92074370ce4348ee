/*
 * Stores a single string with a 16-bit length prefix, tracking whether it is written in the
 * one-byte-per-character form. The flag is set by the Text setter from IsCompressible and by
 * parsing from the byte count that was read. InfillInternalData and GetDataLength both use it to
 * choose the encoding.
 */
using System;
using System.IO;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.PivotString)]
[CLSCompliant(false)]
internal partial class PivotStringRecord : BiffRecordRaw, IRecordValue, IRecordStorage
{
    [FieldLayout(0, TFieldType.String16Bit)]
    private string text;

    private bool isCompressed;

    public PivotStringRecord()
    {
    }

    public PivotStringRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public PivotStringRecord(int iReserve)
        : base(iReserve)
    {
    }

    public string Text
    {
        get { return text; }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException();
            }

            text = value;
            // Recomputed on every assignment, so writing the data after an edit uses the new
            // text's form.
            isCompressed = BiffRecordBase3.IsCompressible(value);
        }
    }

    public override bool HasVariableLength
    {
        get { return true; }
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        int bytesRead;
        text = provider.ReadString16Bit(offset, out bytesRead);

        // For 5 characters the test is against 2*5+3 = 13 bytes; otherwise the flag keeps whatever
        // value it had before.
        if (text.Length * 2 + 3 < bytesRead)
        {
            isCompressed = true;
        }
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        if (isCompressed)
        {
            int startOffset = offset;
            provider.WriteString16BitUpdateOffset(ref offset, text, false);
            // The written length is how far the offset moved, including the prefix.
            m_iLength = offset - startOffset;
            return;
        }

        m_iLength = provider.WriteString16Bit(offset, text);
    }

    public override int GetDataLength(ExcelVersion version)
    {
        int headerSize = 3;
        // Three header bytes plus one byte per character when compressed, or two per character
        // otherwise: "abc" gives 6 or 9.
        int textSize = isCompressed ? text.Length : Encoding.Unicode.GetByteCount(text);
        return headerSize + textSize;
    }

    object IRecordValue.Value
    {
        get { return Text; }
        // Goes through Text, so null is rejected and the flag is recomputed; a value that is not a
        // string fails the cast.
        set { Text = (string)value; }
    }
}
