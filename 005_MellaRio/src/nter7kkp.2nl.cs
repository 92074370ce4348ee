/*
 * Holds a drawing record's payload as opaque bytes, reading exactly the preset length from a
 * stream and writing the buffer back unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtRegroupItems)]
internal class OpaqueRecord : MsoRecord
{
    #region Constructors

    public OpaqueRecord(MsoRecord container) : base(container) { }
    public OpaqueRecord(MsoRecord container, byte[] data, int offset) : base(container, data, offset) { }

    #endregion Constructors

    #region Methods

    public override void SaveBinaryData(Stream stream, int continueFlag, List<int> sizes, List<List<BiffRecordRaw>> sst_recs)
    {
        // The length is recomputed from the buffer, so a null or empty buffer writes nothing.
        m_iLength = m_pData == null ? 0 : m_pData.Length;
        if (m_iLength > 0) stream.Write(m_pData, 0, m_iLength);
    }

    public override void ParseBinary(Stream stream)
    {
        // m_iLength must already be set; when it is zero or negative, no buffer is allocated and
        // m_pData keeps its previous value.
        if (m_iLength > 0)
        {
            m_pData = new byte[m_iLength];
            stream.Read(m_pData, 0, m_iLength);
        }
    }

    #endregion Methods
}
