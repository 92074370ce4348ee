/*
 * Holds a picture-formula object subrecord as three parts: a fixed 14-byte header, a formula
 * string read by GetString16BitUpdateOffset, and whatever bytes follow it as a trailer. ParseData
 * splits incoming data into those parts. WriteData writes the type code, a length, and then the
 * same three parts in order. GetSize has to agree with what WriteData emits. New records get
 * copies of static default header and trailer bytes, and Clone gives each copy its own arrays.
 */
using System;

using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
internal partial class PictureFormulaSubRecord : ObjSubRecord, ICloneable
{
    public string Formula
    {
        get
        {
            return m_formula;
        }
        set
        {
            m_formula = value;
        }
    }

    public PictureFormulaSubRecord()
        : base(TObjSubRecordType.ftPictFmla)
    {
        // Copies the static defaults instead of referencing them, so edits to this record's header
        // or trailer cannot reach the defaults used by later new records.
        int length = s_defaultHeader.Length;
        m_header = new byte[length];
        Buffer.BlockCopy((Array)s_defaultHeader, 0, (Array)m_header, 0, length);
        length = s_defaultTrailer.Length;
        m_trailer = new byte[length];
        Buffer.BlockCopy((Array)s_defaultTrailer, 0, (Array)m_trailer, 0, length);
    }

    public PictureFormulaSubRecord(TObjSubRecordType type, ushort length, byte[] buffer)
        : base(type, length, buffer)
    {
    }

    protected override void ParseData(byte[] data)
    {
        // The header is always the first 14 bytes; data shorter than that makes BlockCopy throw.
        m_header = new byte[14];
        Buffer.BlockCopy((Array)data, 0, (Array)m_header, 0, 14);
        int offset = 14;
        m_formula = BiffRecordRaw.GetString16BitUpdateOffset(data, ref offset);
        // Every byte after the formula string becomes the trailer, so WriteData can write it back
        // unchanged.
        int trailerLength = data.Length - offset;
        m_trailer = new byte[trailerLength];
        Buffer.BlockCopy((Array)data, offset, (Array)m_trailer, 0, trailerLength);
    }

    public override void WriteData(DataProvider provider, int offset)
    {
        provider.WriteInt16(offset, (short)(int)GetRecordType());
        offset += 2;
        // The stored length leaves out the 4 bytes taken by the type and length fields themselves.
        int length = GetStoreSize(ExcelVersion.Version97to2003) - 4;
        provider.WriteInt16(offset, (short)length);
        offset += 2;
        length = m_header.Length;
        provider.WriteBytes(offset, m_header, 0, length);
        offset += length;
        offset += provider.WriteString16Bit(offset, m_formula, false);
        length = m_trailer.Length;
        provider.WriteBytes(offset, m_trailer, 0, length);
        offset += length;
    }

    public override object Clone()
    {
        PictureFormulaSubRecord clone = (PictureFormulaSubRecord)base.Clone();
        // Header and trailer are copied so the clone and the original never share arrays; the
        // formula string is immutable and can be shared.
        clone.m_header = CloneHelper.CloneByteArray(m_header);
        clone.m_trailer = CloneHelper.CloneByteArray(m_trailer);
        return clone;
    }

    public override int GetSize(ExcelVersion version)
    {
        // Example with a 5-character formula and the default arrays: 4 + 16 + 14 + 3 + 5 = 42
        // bytes.
        return 4 + m_trailer.Length + m_header.Length + 3 + m_formula.Length;
    }

    static PictureFormulaSubRecord()
    {
        s_defaultHeader = new byte[] { (byte)30, (byte)0, (byte)5, (byte)0, (byte)12, (byte)151, (byte)65, (byte)7, (byte)2, (byte)8, (byte)8, (byte)232, (byte)7, (byte)3 };
        // The default trailer is 16 bytes, all zero except index 4.
        byte[] trailer = new byte[16];
        trailer[4] = (byte)68;
        s_defaultTrailer = trailer;
    }
}
