using System;
using System.IO;

using MellaRio;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[zj(TBIFFRecord.ParsedExpression)]
internal class ParsedExpressionRecord : BiffRecordRaw, IRecordStorage
{
    #region Structure field's offset
    private const int HeaderSize = 4;

    [zk(0, 2)]
    private ushort dataLength;//byte length of the data
    [zk(2, 2)]
    private ushort options;

    #endregion

    #region Internal Variables
    private byte[] data;
    #endregion

    #region Properties

    /// <summary>
    /// Gets the byte length of the data.
    /// </summary>
    public ushort DataLength
    {
        get { return dataLength; }
    }
    /// <summary>
    /// Gets or sets the second field of the record.
    /// </summary>
    public ushort Options
    {
        get { return options; }
        set { options = value; }
    }
    /// <summary>
    /// Gets or sets the parsed data
    /// </summary>
    public byte[] Data
    {
        get { return data; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");

            data = value;
            dataLength = (ushort)data.Length;
        }
    }

    #endregion

    #region Parse/Serialize

    #region Parse Reserve, Structures, Variables

    public ParsedExpressionRecord()
    {
    }

    public ParsedExpressionRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public ParsedExpressionRecord(int reserve)
        : base(reserve)
    {
    }

    #endregion

    #region Parse Structure

    /// <summary>
    /// Parse the fixed size structures
    /// </summary>
    /// <param name="provider">Data provider</param>
    /// <param name="offset">Stream position, where the record data is located</param>
    /// <param name="length">Actual record data length</param>
    /// <param name="version">Excel version</param>
    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        dataLength = provider.ReadUInt16(offset);
        options = provider.ReadUInt16((offset + 2));
        data = new byte[dataLength];
        provider.ReadArray((offset + HeaderSize), data);
    }

    /// <summary>
    /// Writes the fixed size structures
    /// </summary>
    /// <param name="provider">data provider</param>
    /// <param name="offset">Stream position to write data at</param>
    /// <param name="version">Excel version</param>
    public override void InfillInternalData(DataProvider provider, int offset ,ExcelVersion version)
    {
        provider.WriteUInt16(offset, dataLength);
        provider.WriteUInt16(offset + 2, options);
        provider.WriteBytes(offset + HeaderSize, data);

        m_iLength += data.Length + HeaderSize;
    }

    #endregion

    #endregion

    #region Service

    /// <summary>
    /// Gets the size of the record data.
    /// </summary>
    /// <param name="version">Excel version</param>
    /// <returns>The size of the record data.</returns>
    public override int GetStoreSize(ExcelVersion version)
    {
        return data.Length + HeaderSize;
    }

    int IRecordStorage.GetStoreSize(ExcelVersion version)
    {
        return GetStoreSize(version);
    }
    #endregion
}
