/*
 * Models a radio-button object sub-record with two one-byte settings, a group byte and a selected
 * byte, at payload offsets 0 and 2. LoadData reads them from that layout, and Write emits the
 * type, a length word and the two bytes back at the same offsets.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

internal partial class ObjRboSubRecord : ObjSubRecord
{
    // The radio button's group and its selected state, as LoadData reads and Write writes them (one byte each).
    private byte m_groupID;
    private byte m_selected;

    public bool Enabled
    {
        get
        {
            // Only a stored value of exactly 1 reads as selected; any other byte, such as 2, reads
            // as false.
            if (m_selected != 1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        set
        {
            m_selected = (byte)(value ? 1 : 0);
        }
    }

    public byte Kind
    {
        get
        {
            return m_groupID;
        }
        set
        {
            m_groupID = value;
        }
    }

    public ObjRboSubRecord()
        : base(TObjSubRecordType.ftRboData)
    {

    }

    public ObjRboSubRecord(UInt16 dataLen, byte[] data)
        : base(TObjSubRecordType.ftRboData, dataLen, data)
    {
    }

    protected override void LoadData(byte[] data)
    {
        if(data == null)
        {
            throw new ArgumentNullException("data");
        }

        m_groupID = data[0];
        m_selected = data[2];
    }

    public override void Write(DataProvider data, int offset)
    {
        data.WriteInt16(offset, (short)(int)Type);
        offset += 2;
        // The length word excludes the four bytes of the type and length words themselves.
        short dataLen = (short)(GetStoreSize(ExcelVersion.Version97to2003) - 4);
        data.WriteInt16(offset, dataLen);
        offset += 2;
        data.WriteByte(offset, m_groupID);
        // Advancing by two leaves payload byte 1 unwritten, matching LoadData, which takes the
        // selected byte from data[2].
        offset += 2;
        data.WriteByte(offset, m_selected);
        offset++;
    }

    public override int GetSize(ExcelVersion version)
    {
        return 8;
    }
}
