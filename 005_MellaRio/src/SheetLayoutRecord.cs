/*
 * Maps a fixed 20-byte record onto six signed fields at offsets 0, 2, 6, 10, 12 and 16.
 * ParseStructure reads them and InfillInternalData writes them back in the same order. The default
 * constructor sets the first field from the inherited TypeCode, and the fifth field starts at 20.
 * Every size method here reports 20.
 */
using System;
using System.IO;
using System.CodeDom;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.SheetLayout)]
internal partial class SheetLayoutRecord : BiffRecordRaw, IRecordStorage
{
    #region Fields

    /// <summary>
    /// The sum of the field widths: 2 + 4 + 4 + 2 + 4 + 4 = 20.
    /// </summary>
    public const int RecordLength = 20;
    [RecordField(0, 2, true)]
    private Int16 _record_id;
    [RecordField(2, 4, true)]
    private Int32 _column_width;
    [RecordField(6, 4, true)]
    private Int32 _row_height;
    [RecordField(10, 2, true)]
    private Int16 _reserved;
    /// <summary>
    /// Defaults to RecordLength, so a new record writes 20 here unless SetSpacing changes it.
    /// </summary>
    [RecordField(12, 4, true)]
    private Int32 _outline_level = RecordLength;
    [RecordField(16, 4, true)]
    private Int32 _title_height;

    #endregion //Fields

    #region Constructors

    public SheetLayoutRecord()
    {
        // Only this constructor assigns the first field here; the stream and length constructors
        // leave it to the base call or a later parse.
        _record_id = (Int16)TypeCode;
    }

    public SheetLayoutRecord(Stream stream, out int iLength) : base(stream, out iLength)
    {
    }

    public SheetLayoutRecord(int iLength) 

        : base(iLength)
    {
    }

    #endregion //Constructors

    #region Properties

    public Int16 GetRecordType()
    {
        return _record_id;
    }

    public void SetRecordType(Int16 value)
    {
        _record_id = value;
    }

    public Int32 GetLeftMargin()
    {
        return _column_width;
    }

    public void SetLeftMargin(Int32 value)
    {
        _column_width = value;
    }

    public Int32 GetRightMargin()
    {
        return _row_height;
    }

    public void SetRightMargin(Int32 value)
    {
        _row_height = value;
    }
 
    public Int16 GetAlignment()
    {
        return _reserved;
    }

    public void SetAlignment(Int16 value)
    {
        _reserved = value;
    }

    public Int32 GetSpacing()
    {
        return _outline_level;
    }

    public void SetSpacing(Int32 value)
    {
        _outline_level = value;
    }

    public Int32 GetTopMargin()
    {
        return _title_height;
    }

    public void SetTopMargin(Int32 value)
    {
        _title_height = value;
    }

    #endregion //Properties

    #region IRecordStorage

    public override int GetRecordLength()
    {
        return RecordLength;
    }

    /// <summary>
    /// Returns size of structure in bytes
    /// </summary>
    public override int GetDataLength()
    {
        return 20;
    }

    public override int GetHeaderLength()
    {
        return RecordLength;
    }

    #endregion

    public override void ParseStructure(DataProvider provider, int iOffset,  int iStreamIndex, ExcelVersion version)
    {
        // Each offset follows the width of the field before it. Changing one width shifts every
        // later offset, both here and in InfillInternalData.
        this._record_id = provider.ReadInt16(iOffset);
        this._column_width = provider.ReadInt32(iOffset+2);
        this._row_height = provider.ReadInt32(iOffset + 6);
        this._reserved = provider.ReadInt16(iOffset + 10);
        this._outline_level = (int)provider.ReadInt32(iOffset + 12);
        this._title_height = provider.ReadInt32(iOffset + 16);
    }

    /// <summary>
    /// Attempts to serialize record into byte[] array
    /// </summary>
    /// <param name="provider"></param>
    /// <param name="iOffset"></param>
    public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        provider.WriteInt16(iOffset, this._record_id);
        provider.WriteInt32(iOffset + 2, this._column_width);
        provider.WriteInt32(iOffset + 6, this._row_height);
        provider.WriteInt16(iOffset + 10, this._reserved);
        provider.WriteInt32(iOffset + 12, this._outline_level);
        provider.WriteInt32(iOffset + 16, this._title_height);
        // 0x14 is 20, the same size GetStoreSize reports, so the stored length matches the bytes
        // just written.
        this.m_iLength = 0x14;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return 20;
    }
}
