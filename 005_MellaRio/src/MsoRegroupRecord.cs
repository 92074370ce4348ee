using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Parser;

[CLSCompliant(false)]
[MsoRecordType(MsoRecords.msofbtRegroupItems)]
internal class MsoRegroupRecord : spr᭰
{
    #region Fields
    private byte[] data;
    #endregion

    #region RegroupItems Members

     #region Constructors
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="parent">Parent container.</param>
    public MsoRegroupRecord(spr᭰ parent)
        : base(parent)
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="parent">Parent container.</param>
    /// <param name="data">Source data.</param>
    /// <param name="iLength">Data length.</param>
    public MsoRegroupRecord(spr᭰ parent, byte[] data, int iLength)
        : base(parent, data, iLength)
    {
    }
    #endregion

    #region Methods
    /// <summary>
    /// Writes the record data into a stream.
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="iSheetIndex"></param>
    /// <param name="arrPositions"></param>
    /// <param name="arrRecords"></param>
    public override void WriteContent(Stream stream, int iSheetIndex, List<int> arrPositions
        , List<List<BiffRecordRaw>> arrRecords)
    {
        m_iLength = (data != null) ? data.Length : 0;
        if (m_iLength > 0)
        {
            stream.Write(data, 0, m_iLength);
        }
    }

    /// <summary>
    /// Reads the record data from a stream.
    /// </summary>
    /// <param name="stream">The stream to read the record data from.</param>
    public override void ReadContent(Stream stream)
    {
        if (m_iLength > 0)
        {
            data = new byte[m_iLength];
            stream.Read(data, 0, m_iLength);

        }
    }
    #endregion
    #endregion
}
