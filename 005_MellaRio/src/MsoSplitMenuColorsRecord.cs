/*
 * Stores four 32-bit color values of a drawing record and moves them to and from a stream.
 * ReadData and WriteData use the same fixed order: fill, line, shadow, then 3-D color. A record
 * that is read and written back therefore keeps each value in place, and WriteData also sets the
 * record length to the bytes it wrote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
[RecordTypeAttribute2(MsoRecords.msofbtSplitMenuColors)]
internal class MsoSplitMenuColorsRecord : BiffRecord4
{
    #region Fields

    /// <summary>
    /// m_Color1 to m_Color4 back FillColor, LineColor, ShadowColor and ThreeDColor in that order,
    /// which is also their order in the stream.
    /// </summary>
    private int m_Color1;
    private int m_Color2;
    private int m_Color3;
    private int m_Color4;

    #endregion

    #region Properties

    #region MainProperties

    public int FillColor
    {
        get { return m_Color1; }
        set { m_Color1 = value; }
    }

    public int LineColor
    {
        get { return m_Color2; }
        set { m_Color2 = value; }
    }

    public int ShadowColor
    {
        get { return m_Color3; }
        set { m_Color3 = value; }
    }

    public int ThreeDColor
    {
        get { return m_Color4; }
        set { m_Color4 = value; }
    }
    #endregion
    #endregion

    #region Constructors

    public MsoSplitMenuColorsRecord(BiffRecord4 parent) : base(parent)
    {
    }

    public MsoSplitMenuColorsRecord(BiffRecord4 parent, byte[] data, int offset)
        : base(parent, data, offset)
    {
    }
    #endregion

    #region Methods

    public override void WriteData(Stream stream, int shift, List<int> startPositionList,
        List<List<BiffRecordRaw>> continueRecords)
    {
        WriteInt32(stream, m_Color1);
        WriteInt32(stream, m_Color2);
        WriteInt32(stream, m_Color3);
        WriteInt32(stream, m_Color4);

        // Four values of 4 bytes each give 16; this record does not use the shift, start-position
        // or continue arguments.
        m_iLength = 16;
    }

    public override void ReadData(Stream stream)
    {
        // Reads exactly 16 bytes, without checking them against the record length.
        m_Color1 = ReadInt32(stream);
        m_Color2 = ReadInt32(stream);
        m_Color3 = ReadInt32(stream);
        m_Color4 = ReadInt32(stream);
    }
    #endregion
}
