/*
 * Holds the check-box state and a style flag of a drawing-object sub-record, and moves them to and
 * from a fixed 12-byte block. ParseData reads both values from the data that follows the
 * sub-record header. WriteData writes that header itself and then the same layout, with zeroed
 * padding around the two values.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser;

[CLSCompliant(false)]
internal class CheckBoxSubRecord : ObjSubRecord
{
    #region Fields

    private byte m_state;
    private bool m_is3DStyle;

    #endregion

    #region Properties

    public CheckState State
    {
        get { return (CheckState)m_state; }
        set { m_state = (byte)value; }
    }

    /// <summary>
    /// IsEnabled reads and writes the same flag that the style byte maps to: true is written as 2
    /// and false as 3.
    /// </summary>
    public bool IsEnabled
    {
        get { return m_is3DStyle; }
        set { m_is3DStyle = value; }
    }

    #endregion

    #region .ctor

    public CheckBoxSubRecord()
        :base(TObjSubRecordType.ftCblsData)
    {
    }

    public CheckBoxSubRecord(TObjSubRecordType type, UInt16 length,
        byte[] sourceData)
        : base(type, length, sourceData)
    {
    }

    #endregion

    protected override void ParseData(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException("data");

        m_state = data[0];
        // A style byte of exactly 3 gives false; any other value, 2 included, gives true.
        m_is3DStyle = (data[6] == 3 ? false : true);
    }

    public override void WriteData(DataProvider provider, int offset)
    {
        provider.WriteInt16(offset, (Int16)RecordType);
        offset += ParsingConstants.INT16_LENGTH;

        // The length field leaves out the 4-byte type and length header: 12 - 4 = 8.
        Int16 tempLength = (Int16)(this.GetRecordSize(ExcelVersion.Version97to2003) - 4);
        provider.WriteInt16(offset, tempLength);
        offset += ParsingConstants.INT16_LENGTH;

        provider.WriteByte(offset, m_state);
        ++offset;

        // Block offsets 5 to 9 are zero, which puts the style byte at block offset 10. Once the
        // 4-byte header is gone, that is data[6], where ParseData reads it.
        provider.WriteInt32(offset, 0);
        offset += 4;

        provider.WriteByte(offset, 0);
        ++offset;

        byte temp = (byte)(m_is3DStyle ? 2 : 3);
        provider.WriteByte(offset, temp);
        ++offset;

        provider.WriteByte(offset, 0);
        ++offset;
    }

    public override int GetRecordSize(ExcelVersion version)
    {
        return 0x0C;
    }
}
