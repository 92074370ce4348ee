/*
 * Keeps a list of drawing option entries for a chart frame record and converts between that list
 * and a byte buffer. ParseOptions reads option headers after an 8-byte prefix, then fills each
 * entry's extra data from the bytes after the headers. SerializeOptions writes the same layout
 * back, with all headers first and complex data following them. SplitIntoRecords serializes the
 * list and cuts the buffer into records of at most DEF_RECORD_MAX_SIZE bytes. BuildOptions appends
 * default entries for missing options.
 */
using System.Collections.Generic;
using System.Text;
using System;
using MellaRio;
using MellaRio.Core.Parser.FormulaStruct.TokenArray.NomalTokens;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;


#pragma warning disable 169
#pragma warning disable 649
#pragma warning disable 67
#pragma warning disable 168
#pragma warning disable 414
#pragma warning disable 219
#pragma warning disable 1591

[RecordType(TBIFFRecord.ChartGelFrame)]
[System.CLSCompliant(false)]
internal partial class PropertyRecord : BiffRecordBase2
{
    public override bool HasEntries()
    {
        return true;
    }

    /// <summary>
    /// Returns the live list, so edits made by the caller change what the record serializes.
    /// </summary>
    public System.Collections.Generic.List<MsoOptionCollection.OptionEntry> GetProperties()
    {
        return this.arnt;
    }

    public void SetProperties(System.Collections.Generic.List<MsoOptionCollection.OptionEntry> properties)
    {
        if (properties == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 7));
        }

        // The caller's list is stored by reference and is not copied.
        this.arnt = properties;
    }

    /// <summary>
    /// Both constructors set the same four-byte header, an empty trailer and an empty option list.
    /// SerializeOptions places the header at the buffer start and the trailer at its end.
    /// </summary>
    public PropertyRecord()
    {
        this.arnr = new byte[] { 0xE3, 0x01, 0x0B, 0xF0 };
        this.arns = new byte[] { };
        this.arnt = new System.Collections.Generic.List<MsoOptionCollection.OptionEntry>();
    }

    public PropertyRecord(int A_0) : base(A_0)
    {
        this.arnr = new byte[] { 0xE3, 0x01, 0x0B, 0xF0 };
        this.arns = new byte[] { };
        this.arnt = new System.Collections.Generic.List<MsoOptionCollection.OptionEntry>();
    }

    public override void WriteRecord()
    {
        if (this.lbp == null)
        {
            return;
        }

        // Parsing and clearing run only after the base write step, because ParseOptions reads from
        // the buffer that step leaves in fbq.
        this.__n5feceb66ffc86f38d952786c(this.TypeCode);

        base.WriteRecord();

        this.ParseOptions();

        this.lbr.Clear();
    }

    private void ParseOptions()
    {
        int offset = 8;
        // Bytes 4 to 7 hold the length of the option data, which is counted from offset 8. If that
        // length is 30, reading stops at offset 38.
        uint size = System.BitConverter.ToUInt32(this.fbq, 4);
        uint end = size + (uint)offset;

        while (offset < end)
        {
            MsoOptionCollection.OptionEntry entry = new MsoOptionCollection.OptionEntry(this.fbq, ref offset);

            this.arnt.Add(entry);

            if (entry.IsComplex())
            {
                // The complex data sits after every header but is still counted in the length.
                // Subtracting it makes the loop stop at the end of the headers. With 6-byte
                // headers and one complex entry of 12 bytes, end drops from 38 to 26 after three
                // headers.
                end -= entry.Value();
            }
        }

        int count = this.arnt.Count;

        for (int index = 0; index < count; index++)
        {
            MsoOptionCollection.OptionEntry option = this.arnt[index];
            // offset now points just past the headers, so each entry reads its own extra data in
            // list order.
            option.ReadFromBuffer(this.fbq, ref offset);
        }
    }

    public override void SetVersion(ExcelVersion excelVersion)
    {
    }

    private void SerializeOptions()
    {
        // The total size is the sum of the serialized headers, the nonempty complex data, the
        // trailer and the 8-byte prefix.
        this.m_iLength = 0;

        int complexOffset = 8;
        int count = this.arnt.Count;

        for (int index = 0; index < count; index++)
        {
            MsoOptionCollection.OptionEntry entry = this.arnt[index];
            this.m_iLength += entry.Serialize().Length;

            // complexOffset is pushed past every header, so the second loop writes complex data
            // after the header block.
            complexOffset += entry.Serialize().Length;

            if (entry.ComplexData() != null && entry.ComplexData().Length > 0)
            {
                this.m_iLength += entry.ComplexData().Length;
            }
        }

        this.m_iLength += this.arns.Length + 8;

        this.fbq = new byte[this.m_iLength];

        this.arnr.CopyTo(this.fbq, 0);

        this.arns.CopyTo(this.fbq, this.m_iLength - this.arns.Length);

        // Stores the option-data length that ParseOptions reads back. Two 6-byte headers plus 10
        // bytes of complex data give m_iLength 30 and a stored value of 22.
        System.Array.Copy(System.BitConverter.GetBytes(this.m_iLength - 8 - this.arns.Length), 0, this.fbq, 4, 4);

        int headerOffset = 8;
        int total = this.arnt.Count;

        for (int index = 0; index < total; index++)
        {
            MsoOptionCollection.OptionEntry entry = this.arnt[index];
            entry.Serialize().CopyTo(this.fbq, headerOffset);

            headerOffset += entry.Serialize().Length;

            if (entry.ComplexData() != null && entry.ComplexData().Length > 0)
            {
                entry.ComplexData().CopyTo(this.fbq, complexOffset);
                complexOffset += entry.ComplexData().Length;
            }
        }
    }

    public System.Collections.Generic.List<BiffRecordRaw> SplitIntoRecords()
    {
        this.SerializeOptions();

        System.Collections.Generic.List<BiffRecordRaw> records = new System.Collections.Generic.List<BiffRecordRaw>();

        int remaining = this.fbq.Length;

        BiffRecordBase3 record = this;

        int position = 0;
        int written = 0;

        while (remaining > DEF_RECORD_MAX_SIZE)
        {
            // The first two chunks keep the ChartGelFrame type, and later ones become Continue
            // records.
            TBIFFRecord chunkType = written < 2 ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;

            record = (BiffRecordBase3)RecordFactory.ngw(chunkType);

            byte[] chunk = new byte[DEF_RECORD_MAX_SIZE];
            System.Array.Copy(this.fbq, position, chunk, 0, DEF_RECORD_MAX_SIZE);
            record.fbs(chunk);
            record.Length = DEF_RECORD_MAX_SIZE;

            records.Add((BiffRecordRaw)record);

            position += DEF_RECORD_MAX_SIZE;
            written++;
            remaining -= DEF_RECORD_MAX_SIZE;
        }

        // When the buffer fits within one record, this record itself is returned as the only
        // element.
        if (position == 0)
        {
            records.Add((BiffRecordRaw)record);
            return records;
        }

        // The last chunk follows the same rule. A buffer of 2.5 times the maximum gives two
        // ChartGelFrame records followed by one Continue record.
        TBIFFRecord lastType = written < 2 ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;

        record = (BiffRecordBase3)RecordFactory.ngw(lastType);

        int lastLength = this.fbq.Length - position;
        byte[] lastChunk = new byte[lastLength];
        System.Array.Copy(this.fbq, position, lastChunk, 0, lastLength);
        record.fbs(lastChunk);
        record.Length = lastLength;

        records.Add((BiffRecordRaw)record);

        return records;
    }

    public override object CreateCopy()
    {
        PropertyRecord copy = (PropertyRecord)base.CreateCopy();

        // Entries are cloned one by one, so the copy and the original never share option objects.
        copy.arnt = new System.Collections.Generic.List<MsoOptionCollection.OptionEntry>();

        int count = this.arnt.Count;

        for (int index = 0; index < count; index++)
        {
            MsoOptionCollection.OptionEntry entry = this.arnt[index];
            copy.arnt.Add((MsoOptionCollection.OptionEntry)entry.Clone());
        }

        return copy;
    }

    public void BuildOptions()
    {
        int position;

        this.m_iLength = -1;

        // Covers ids 0x180 through 0x19C inclusive, which is 29 ids. Only the missing ones are
        // added.
        for (int optionId = 0x180; optionId <= 0x19C; optionId++)
        {
            MsoOptions option = (MsoOptions)optionId;

            if (this.FindOption(option, out position))
            {
                continue;
            }

            MsoOptionCollection.OptionEntry entry = new MsoOptionCollection.OptionEntry();

            entry.SetOptionId(option);

            if (entry.OptionId() == MsoOptions.Transparency || entry.OptionId() == MsoOptions.GradientTransparency)
            {
                // Each missing id gets a new entry, but only these three options receive a
                // non-default value.
                entry.SetValue(65535u);
            }

            if (entry.OptionId() == MsoOptions.GradientColorType)
            {
                entry.SetValue(1u);
            }

            // For an absent option, FindOption returns the list count, so the new entry is
            // appended.
            this.arnt.Insert(position, entry);
        }

        if (this.FindOption(MsoOptions.NoFillHitTest, out position))
        {
            return;
        }

        MsoOptionCollection.OptionEntry hitTest = new MsoOptionCollection.OptionEntry();

        hitTest.SetOptionId(MsoOptions.NoFillHitTest);
        this.arnt.Insert(position, hitTest);
    }

    private bool FindOption(MsoOptions option, out int index)
    {
        int count = this.arnt.Count;

        for (index = 0; index < count; index++)
        {
            // Stops at the first match. When nothing matches, index ends equal to the count, which
            // callers use as the append position.
            if (this.arnt[index].OptionId() == option)
            {
                break;
            }
        }

        return index < this.arnt.Count;
    }
}
