/*
 * Object sub-record that keeps a copy of its body and exposes the body's first Int16 as
 * SelectedItem. On output it writes the body back after a header of fck() and the constant 2.
 */
using System;
using System.Security.Permissions;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core;
using MellaRio;
using System.Runtime;

[CLSCompliant(false)]
internal class ListSelectionRecord : ObjSubRecordBase, ICloneable
{
    private byte[] m_data;
    private short m_selectedItem;

    public short SelectedItem
    {
        get { return m_selectedItem; }
    }

    [CLSCompliant(false)]
    public ListSelectionRecord(TObjSubRecordType type, ushort length, byte[] buffer) : base(type, length, buffer)
    {
    }

    protected override void ParseData(byte[] data)
    {
        // An empty body is replaced by a zeroed buffer sized from fcl() after fcm(2), so
        // SelectedItem reads 0 instead of indexing into missing bytes.
        if (fcl() == 0)
        {
            fcm(2);
            data = new byte[(int)fcl()];
        }
        m_data = (byte[])data.Clone();
        m_selectedItem = BiffRecordRaw.GetInt16(data, 0);
    }

    public override void WriteData(DataProvider provider, int offset)
    {
        provider.WriteInt16(offset, (short)fck());
        offset += 2;
        provider.WriteInt16(offset, 2);
        offset += 2;
        provider.WriteBytes(offset, m_data, 0, m_data.Length);
    }

    public override object Clone()
    {
        ListSelectionRecord clone = (ListSelectionRecord)base.Clone();
        clone.m_data = ListCopier.svq(m_data);
        return clone;
    }

    public override int GetSize(ExcelVersion version)
    {
        // Fixed size, independent of the length of m_data.
        return 6;
    }
}
