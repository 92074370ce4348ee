using System;
using System.IO;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Class, that defines the record with page item indexes.
/// </summary>
[RecordType(TBIFFRecord.PageItemIndexes)]
[CLSCompliant(false)]
internal partial class PageIndexRecord : BiffRecordBase2
{
    /// <summary>
    /// Creates an object of type PageIndexRecord.
    /// </summary>
    public PageIndexRecord()
       : base()
    { }

    /// <summary>
    /// Creates an object of type PageIndexRecord by
    /// parsing a stream.
    /// </summary>
    /// <param name="stream">A stream, from which a type is to be parsed.</param>
    /// <param name="iRecordCode">Record code of the record. (see <see cref="TBIFFRecord"/>)</param>
    public PageIndexRecord(Stream stream, out int iRecordCode)
        : base(stream, out iRecordCode)
    { }

    /// <summary>
    /// Creates an object of type PageIndexRecord
    /// with a predefined record code.
    /// </summary>
    /// <param name="iRecordCode">Record code of the record. (see <see cref="TBIFFRecord"/>)</param>
    public PageIndexRecord(Int32 iRecordCode)
        : base(iRecordCode)
    {
    }

    /// <summary>
    /// Gets or sets the item indexes.
    /// </summary>
    /// <value>The item indexes.</value>
    public ushort[] ItemIndexes
    {
        get { return m_ids; }
        set
        {
            if (value == null)
            { throw new ArgumentNullException("value"); }

            m_ids = value;
        }
    }

    /// <summary>
    /// Performs initialization of internal structures, using stored data
    /// </summary>
    public override void ParseItems()
    {
        int iNumData = this.m_iLength / 2;
        this.m_ids = new ushort[iNumData];
        Buffer.BlockCopy(m_data, 0, m_ids, 0, this.m_iLength);
    }

    /// <summary>
    /// Updates the structures.
    /// </summary>
    public override void SerializeItems(ExcelVersion version)
    {
        int iArLength = this.m_ids.Length * 2;
        this.m_data = new byte[iArLength];
        Buffer.BlockCopy(m_ids, 0, m_data, 0, iArLength);
    }
}
