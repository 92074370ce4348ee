/*
 * Models a two-byte BIFF record body holding one 16-bit centering flag value, and the same class
 * is registered for both the horizontal and vertical centering record types. ParseStructure loads
 * the value from a data provider, Flags exposes it, and InfillInternalData writes it back at the
 * given position.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.HCenter)]
[RecordType(TBIFFRecord.VCenter)]
[CLSCompliant(false)]
internal class CenterFlagsRecord : BiffRecordRaw
{
    #region Variables

    /// <summary>
    /// Offset 0 with size 2 matches the fixed 2-byte lengths reported by GetRecordLength and
    /// GetStoreLength.
    /// </summary>
    [FieldLayout(0, 2)]
    private UInt16 wCenter;

    #endregion

    #region Properties

    /// <summary>
    /// Flags
    /// </summary>
    public UInt16 Flags
    {
        get
        {
            return wCenter;
        }
        set
        {
            wCenter = value;
        }
    }

    public override Int32 GetRecordLength()
    {
        return 2;
    }

    public override int GetStoreLength()
    {
        return 2;
    }

    #endregion

    #region Constructors

    public CenterFlagsRecord() : base()
    {
    }

    public CenterFlagsRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public CenterFlagsRecord(int iReserve) : base(iReserve)
    {
    }

    #endregion

    #region Public Methods

    public override void ParseStructure(DataProvider provider, int nPosition, int nLength, ExcelVersion DataFormatter)
    {
        // nLength and the format are ignored, and exactly two bytes are read at nPosition.
        wCenter = provider.ReadUInt16(nPosition);
    }

    public override void InfillInternalData(DataProvider provider, int nPosition, ExcelVersion DataFormatter)
    {
        m_iLength = GetStoreSize(DataFormatter);
        provider.WriteUInt16(nPosition, wCenter);
    }

    #endregion
}
