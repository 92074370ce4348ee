using System;
using System.IO;

/// <summary>
/// One record of the binary workbook writer: a record type, the length of its data and the data
/// bytes; <see cref="hqr"/> writes it to a stream as the binary workbook format frames a record (the
/// type and then the length, each as a little-endian base-128 number, then the data).
/// The record classes that derive from it were written against several versions of this class and
/// name its three parts differently (the data as fxw, fyr, Data, m_data, eok..., the type setter as
/// fye, fyz, SetRecordType, SetCode..., the length as fya / fxz, fyv / fyu, SetLength / GetLength...):
/// each name below is one of those, over the same three fields.
/// </summary>
internal partial class PacketBase
{
    private int recordCode;

    private int recordLength;

    private byte[] recordData;

    internal PacketBase()
    {
    }

    internal PacketBase(int code)
    {
        recordCode = code;
    }

    /// <summary>A record whose data is one 4-byte count (the begin record of a list of that many items).</summary>
    internal PacketBase(int code, int count)
    {
        recordCode = code;
        recordLength = 4;
        recordData = BitConverter.GetBytes(count);
    }

    /// <summary>Writes the record: its type, its length, then exactly that many data bytes (zeros past the data's end).</summary>
    internal void hqr(Stream stream)
    {
        WriteNumber(stream, recordCode);
        WriteNumber(stream, recordLength);
        int count = recordData == null ? 0 : Math.Min(recordLength, recordData.Length);
        if (count > 0)
        {
            stream.Write(recordData, 0, count);
        }
        for (int i = count; i < recordLength; i++)
        {
            stream.WriteByte(0);
        }
    }

    private static void WriteNumber(Stream stream, int value)
    {
        uint rest = (uint)value;
        do
        {
            byte b = (byte)(rest & 0x7F);
            rest >>= 7;
            if (rest != 0)
            {
                b |= 0x80;
            }
            stream.WriteByte(b);
        }
        while (rest != 0);
    }

    // The record type.
    internal int GetRecordCode() { return recordCode; }
    internal void SetRecordType(int code) { recordCode = code; }
    internal void SetType(int code) { recordCode = code; }
    internal void SetCode(int code) { recordCode = code; }
    internal void SetRecordId(int code) { recordCode = code; }
    internal void SetRecordCode(int code) { recordCode = code; }
    internal void eos(int code) { recordCode = code; }
    internal void fye(int code) { recordCode = code; }
    internal void fyz(int code) { recordCode = code; }
    internal void fxp(int code) { recordCode = code; }
    internal void method_5(int code) { recordCode = code; }
    internal void foq(int code) { recordCode = code; }
    internal void fvs(int code) { recordCode = code; }
    internal void fwl(int code) { recordCode = code; }
    internal void ᜁ(int code) { recordCode = code; }
    internal int hqq { get { return recordCode; } set { recordCode = value; } }
    internal int m_code { get { return recordCode; } set { recordCode = value; } }
    internal int recordType { get { return recordCode; } set { recordCode = value; } }

    // The length of the data.
    internal void SetLength(int length) { recordLength = length; }
    internal void SetDataLength(int length) { recordLength = length; }
    internal void SetDataSize(int length) { recordLength = length; }
    internal void SetDataLen(int length) { recordLength = length; }
    internal void SetSize(int length) { recordLength = length; }
    internal void SetRecordLength(int length) { recordLength = length; }
    internal void ReservBytes(int length) { recordLength = length; }
    internal void eoo(int length) { recordLength = length; }
    internal void fya(int length) { recordLength = length; }
    internal void fyv(int length) { recordLength = length; }
    internal void fxl(int length) { recordLength = length; }
    internal void method_1(int length) { recordLength = length; }
    internal void fom(int length) { recordLength = length; }
    internal void fvo(int length) { recordLength = length; }
    internal void fwh(int length) { recordLength = length; }
    internal void ᜂ(int length) { recordLength = length; }
    internal short GetLength() { return (short)recordLength; }
    internal int GetDataLength() { return recordLength; }
    internal int GetSize() { return recordLength; }
    internal int GetStoreSize() { return recordLength; }
    internal int GetRecordSize() { return recordLength; }
    internal int Length() { return recordLength; }
    internal int eon() { return recordLength; }
    internal int fxz() { return recordLength; }
    internal int fxk() { return recordLength; }
    internal int method_0() { return recordLength; }
    internal int GetRecordLength() { return recordLength; }
    internal short fyu() { return (short)recordLength; }
    internal int fol() { return recordLength; }
    internal int fwg() { return recordLength; }
    internal int ᜋ() { return recordLength; }
    internal int FixedSize { get { return recordLength; } set { recordLength = value; } }

    // The data.
    internal byte[] Data { get { return recordData; } set { recordData = value; } }
    internal byte[] data { get { return recordData; } set { recordData = value; } }
    internal byte[] _data { get { return recordData; } set { recordData = value; } }
    internal byte[] m_data { get { return recordData; } set { recordData = value; } }
    internal byte[] m_bytes { get { return recordData; } set { recordData = value; } }
    internal byte[] bytes { get { return recordData; } set { recordData = value; } }
    internal byte[] Buffer { get { return recordData; } set { recordData = value; } }
    internal byte[] buffer { get { return recordData; } set { recordData = value; } }
    internal byte[] eok { get { return recordData; } set { recordData = value; } }
    internal byte[] epv { get { return recordData; } set { recordData = value; } }
    internal byte[] fxw { get { return recordData; } set { recordData = value; } }
    internal byte[] fyr { get { return recordData; } set { recordData = value; } }
    internal byte[] fxh { get { return recordData; } set { recordData = value; } }
    internal byte[] byte_0 { get { return recordData; } set { recordData = value; } }
    internal byte[] RecordData { get { return recordData; } set { recordData = value; } }
    internal byte[] foi { get { return recordData; } set { recordData = value; } }
    internal byte[] fwd { get { return recordData; } set { recordData = value; } }
    internal byte[] fvk { get { return recordData; } set { recordData = value; } }
    internal byte[] hqp { get { return recordData; } set { recordData = value; } }

    // Writing into the data at an offset (as the Continue record writer does), the data growing first
    // when AutoGrowData is set.
    internal bool AutoGrowData { get; set; }

    internal void ᜀ(int offset, ushort value)
    {
        ᜀ(offset, BitConverter.GetBytes(value), 0, 2);
    }

    internal void ᜀ(int offset, byte[] source, int start, int count)
    {
        if (AutoGrowData && (recordData == null || recordData.Length < offset + count))
        {
            byte[] grown = new byte[offset + count];
            if (recordData != null)
            {
                Array.Copy(recordData, grown, recordData.Length);
            }
            recordData = grown;
        }
        Array.Copy(source, start, recordData, offset, count);
    }
}
