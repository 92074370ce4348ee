/*
 * Stores four 32-bit colour values for a drawing record. Read and Write handle them in the same
 * fixed order (frame, background, strip, highlight), which the FirstColor through FourthColor
 * properties expose. The record body is always 16 bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
[MsoRecordAttribute(MsoRecords.msofbtSplitMenuColors)]
internal class SplitMenuColorsRecord : BiffRecord
{
    #region Fields

    #region Private

    private int m_iMenuFrame;
    private int m_iMenuBackGround;
    private int m_iMenuStrip;
    private int m_iMenuHighlight;

    #endregion

    #endregion

    #region  properties

    #region public

    /// <summary>
    /// FirstColor through FourthColor map in order to the frame, background, strip and highlight
    /// fields, matching the order on disk.
    /// </summary>
    public int FirstColor
    {
        get { return m_iMenuFrame; }
        set { m_iMenuFrame = value; }
    }

    public int SecondColor
    {
        get { return m_iMenuBackGround; }
        set { m_iMenuBackGround = value; }
    }

    public int ThirdColor
    {
        get { return m_iMenuStrip; }
        set { m_iMenuStrip = value; }
    }

    public int FourthColor
    {
        get { return m_iMenuHighlight; }
        set { m_iMenuHighlight = value; }
    }
    #endregion

    #endregion

    #region Methods

    #region public

    public SplitMenuColorsRecord(BiffRecord source) : base(source)
    {
    }

    public SplitMenuColorsRecord(BiffRecord source, byte[] data, int offset) : base(source, data, offset)
    {
    }

    /// <summary>
    /// The drawing counter, continue list and tail data are not used; only the four values are
    /// written.
    /// </summary>
    public override void Write(Stream output, int drawingCounter, List<int> continueRecords,
        List<List<BiffRecordRaw>> arrTailData)
    {
        int iLength = 16;

        WriteInt32(output, m_iMenuFrame);
        WriteInt32(output,  m_iMenuBackGround);
        WriteInt32(output, m_iMenuStrip);
        WriteInt32(output, m_iMenuHighlight);
        // Four Int32 values of 4 bytes each give the 16-byte body length.
        m_iLength = iLength;
    }

    /// <summary>
    /// Must read in the same order Write writes, or the colours would be swapped.
    /// </summary>
    public override void Read(Stream input)
    {
        m_iMenuFrame = ReadInt32(input);
        m_iMenuBackGround = ReadInt32(input);
        m_iMenuStrip = ReadInt32(input);
        m_iMenuHighlight = ReadInt32(input);
    }

    #endregion

    #endregion
}
