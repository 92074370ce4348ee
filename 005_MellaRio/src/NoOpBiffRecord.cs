/*
 * Represents a BIFF record that carries no data. It reports a data length of zero, reads nothing
 * while parsing and clears its stored length when filled in. Its three constructors pass nothing,
 * a stream or a size straight to BiffRecordRaw.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Provides implementation for the BIFF8 TEMPLATE record.
/// </summary>
[BiffRecord(TBIFFRecord.Template)]
[CLSCompliant(false)]
internal class NoOpBiffRecord : BiffRecordRaw
{
    #region Data Length
    /// <summary>
    /// Always zero, which agrees with ParseStructure reading no bytes.
    /// </summary>
    public override int GetDataLength()
    {
        return 0;
    }
    #endregion

    #region Constructors

    #region Default
    public NoOpBiffRecord() : base()
    {
    }
    #endregion

    #region Parse Stream
    public NoOpBiffRecord(System.IO.Stream stream, out int recordsize)
        : base(stream, out recordsize)
    {
    }
    #endregion

    #region Template Cache
    public NoOpBiffRecord(int size)
        : base(size)
    {
    }
    #endregion

    #endregion

    #region Protected methods

    public override void ParseStructure(DataProvider provider, int offset,
                                        int recordSize, ExcelVersion version)
    {
    }

    #endregion

    #region Public Methods

    public override void InfillInternalData(DataProvider provider,
                                            int offset, ExcelVersion version)
    {
        // Resetting the inherited length keeps m_iLength in step with GetDataLength.
        m_iLength = 0;
    }

    #endregion
}
