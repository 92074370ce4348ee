/*
 * Reads and writes a chart record that holds one flag, exposed as ShowUnit and stored as bit 4 at
 * byte offset 4 of the record. Parsing reads only that bit. Writing emits a four-byte header of
 * the type code and a zero, then eight zero bytes, and sets the bit last.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;

[ CLSCompliant( false ), RecordType( TBIFFRecord.ChartEndDispUnit ) ]
internal class ChartEndDispUnitRecord : BiffRecordRaw, IRecordStorage
{
    #region Constants

    public const int ShortSize = 6;
    public const int FullSize = 12;
    #endregion

    #region Members
    
    [ RecordField( 4, 4, TFieldType.Bit ) ]
    private bool m_b1224 =false;

    #endregion

    #region Constructors

    public ChartEndDispUnitRecord()
    {
    }

    public ChartEndDispUnitRecord(System.IO.Stream iStream, out int iReadBytes)
        : base(iStream, out iReadBytes)
    {
    }

    public ChartEndDispUnitRecord(int iLen)
        : base(iLen)
    {
    }

    #endregion
    
    #region Properties

    public bool ShowUnit
    {
        get { return m_b1224; }
        set { m_b1224 = value; }
    }
    #endregion

    #region Overrides

    public override int GetRecordSize()
    {
        return ShortSize;
    }

    public override int GetFixedSize()
    {
        return FullSize;
    }

    public override int GetStoreSize(ExcelVersion iVersion)
    {
        return FullSize;
    }

    #endregion

    #region Overrides

    public override void ParseStructure(DataProvider iData, int iOffset, int iLength, ExcelVersion iVersion)
    {
        // Skips the first four bytes, so the bit is read from the same position that
        // InfillInternalData and the RecordField attribute use.
        iOffset += 4;
        m_b1224 = iData.ReadBit(iOffset, 4);
    }

    public override void InfillInternalData(DataProvider iData, int iOffset, ExcelVersion iVersion)
    {
        iData.WriteUInt16(iOffset, (UInt16)this.TypeCode);
        iOffset += 2;
        iData.WriteUInt16(iOffset, 0);
        iOffset += 2;

        int iOldOffset = iOffset;

        iData.WriteUInt32(iOffset, 0);
        iOffset += 4;

        iData.WriteUInt32(iOffset, 0);
        iOffset += 4;

        // Set after the zero UInt32 written at this same offset, because writing the zero
        // afterwards would clear the flag.
        iData.WriteBit(iOldOffset, m_b1224, 4);
    }
    #endregion

}
