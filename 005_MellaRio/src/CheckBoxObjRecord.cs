/*
 * Reads and writes a check-box object sub-record as a 4-byte header followed by 8 data bytes.
 * ParseData takes the state byte from offset 0 and the checked flag from offset 6. WriteData emits
 * the same layout, writing zeros into the unused bytes.
 */
using System;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
internal class CheckBoxObjRecord : ObjRecordBase
{
    #region const

    const int DEFAULT_SIZE = 8;

    #endregion

    #region data

    /// <summary>
    /// Stored as a raw byte so that ParseData and WriteData copy it straight through, while the
    /// State property casts it to and from CheckState.
    /// </summary>
    private byte m_checkState;
    private bool m_bIsChecked;

    #endregion

    #region Properties

    public CheckState State
    {
        get { return (CheckState)m_checkState; }
        set { m_checkState = (byte)value; }
    }

    public bool IsChecked
    {
        get { return m_bIsChecked; }
        set { m_bIsChecked = value; }
    }
    #endregion

    #region Methods

    #region Public

    public CheckBoxObjRecord() : base(TObjSubRecordType.ftCblsData)
    {
    }

    public CheckBoxObjRecord(TObjSubRecordType type, ushort size, byte[] data)
        : base(type, size, data)
    {

    }

    protected override void ParseData(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));

        // Assumes data holds at least 7 bytes; a shorter array throws IndexOutOfRangeException
        // when offset 6 is read.
        m_checkState = data[0];
        // Any value other than 0x03 counts as checked, so 0x02 and 0x00 both give true.
        m_bIsChecked = (data[6] != 0x03);
    }

    public override void WriteData(MellaRio.Core.Parser.Biff_Records.DataProvider stream, int pos)
    {
        short shTemp;
        byte bTemp;
        stream.WriteInt16(pos, (short)SubRecordType);
        pos += 2;

        // The length field excludes the 4 header bytes (type and length), leaving the 8 data
        // bytes.
        shTemp = (short)(GetStoreSize(ExcelVersion.Version97to2003) - 4);
        stream.WriteInt16(pos, shTemp);
        pos += 2;

        // Data layout: state at offset 0, four zero bytes at 1–4, a zero at 5, the checked flag at
        // 6 and a zero at 7, for 8 bytes in total.
        stream.WriteByte(pos, m_checkState);
        pos += 1;

        stream.WriteInt32(pos, 0);
        pos += 4;

        stream.WriteByte(pos, 0);
        pos += 1;

        // 0x02 and 0x03 are the pair that ParseData tells apart at offset 6, so writing and
        // re-reading keeps IsChecked.
        if (m_bIsChecked)
            bTemp = 0x02;
        else
            bTemp = 0x03;
        stream.WriteByte(pos, bTemp);
        pos += 1;

        stream.WriteByte(pos, 0);
        pos += 1;
    }

    public override int GetDataSize(ExcelVersion excelVersion)
    {
        // The size is fixed: 8 data bytes plus the header, 12 in total, whatever the version.
        return DEFAULT_SIZE + 4;        // 4 bytes of sub record header
    }

    #endregion

    #endregion
}
