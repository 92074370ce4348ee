using System;
using System.IO;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// This record specifies the colors that an application MUST use for shape‐specific menus.
/// </summary>
[CLSCompliant(false)]
[spr2704(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtSplitMenuColors)]
internal class QuadValueRecord : BinaryRecordBase
{
    #region Fields

    /// <summary>
    /// This holds the first of the four menu colors, kept as a raw 32-bit value exactly as it was
    /// read from the stream.
    /// </summary>
    private int m_ColorMenu1;

    private int m_ColorMenu2;

    private int m_ColorMenu3;

    private int m_ColorMenu4;

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets <see cref="m_ColorMenu1"/> field value.
    /// </summary>
    public int FirstValue
    {
        get { return m_ColorMenu1; }
        set { m_ColorMenu1 = value; }
    }

    /// <summary>
    /// Gets or sets <see cref="m_ColorMenu2"/> field value.
    /// </summary>
    public int SecondValue
    {
        get { return m_ColorMenu2; }
        set { m_ColorMenu2 = value; }
    }

    /// <summary>
    /// Gets or sets <see cref="m_ColorMenu3"/> field value.
    /// </summary>
    public int ThirdValue
    {
        get { return m_ColorMenu3; }
        set { m_ColorMenu3 = value; }
    }

    /// <summary>
    /// Gets or sets <see cref="m_ColorMenu4"/> field value.
    /// </summary>
    public int FourthValue
    {
        get { return m_ColorMenu4; }
        set { m_ColorMenu4 = value; }
    }

    #endregion

    #region .ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="QuadValueRecord"/> class.
    /// </summary>
    /// <param name="parent">The parent.</param>
    public QuadValueRecord(BinaryRecordBase parent) : base(parent) { }
    /// <summary>
    /// Initializes a new instance of the <see cref="QuadValueRecord"/> class.
    /// </summary>
    /// <param name="parent">The parent.</param>
    /// <param name="data">Source array of bytes.</param>
    /// <param name="offset">Position in record data array.</param>
    public QuadValueRecord(BinaryRecordBase parent, byte[] data, int offset)
        : base(parent, data, offset)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Saves part of Escher record.
    /// </summary>
    /// <param name="stream">The stream to save record to.</param>
    /// <param name="baseOffset">The base offset.</param>
    /// <param name="addInfos">The list of byte offsets in additional record parts.
    /// Collection contains key-value pairs, where Key is offset in
    /// current record and Value - offset of record data in additional record parts.
    /// Offsets does not includes record herders length.</param>
    /// <param name="addSegments">The list of additional record parts.</param>
    /// <remarks>To save record you must call this function for any top-level
    /// record. Do not call this function for child records - it will be called
    /// internally.</remarks>
    public override void WriteBody(System.IO.Stream stream, int baseOffset, System.Collections.Generic.List<int> addInfos, System.Collections.Generic.List<System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw>> addSegments)
    {
        // The write order must stay the same as the read order in ReadBody, because the values
        // carry no tags and a file is matched to a field only by its position.
        BinaryRecordBase.dtm(stream, m_ColorMenu1);
        BinaryRecordBase.dtm(stream, m_ColorMenu2);
        BinaryRecordBase.dtm(stream, m_ColorMenu3);
        BinaryRecordBase.dtm(stream, m_ColorMenu4);
        // Four values at four bytes each give 16, so the recorded body length has to match what
        // the four writes above put on the stream.
        m_iLength = 16;
    }

    /// <summary>
    /// Parses part of Escher record.
    /// </summary>
    /// <param name="stream">A Stream with data.</param>
    public override void ReadBody(Stream stream)
    {
        // The four reads consume the body in sequence with no length check, so the stream is
        // expected to be at the start of the body with at least four values left to read.
        m_ColorMenu1 = BinaryRecordBase.dtp(stream);
        m_ColorMenu2 = BinaryRecordBase.dtp(stream);
        m_ColorMenu3 = BinaryRecordBase.dtp(stream);
        m_ColorMenu4 = BinaryRecordBase.dtp(stream);
    }

    #endregion
}
