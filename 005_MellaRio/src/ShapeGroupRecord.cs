/*
 * Stores a group's four Int32 coordinates: left, top, right and bottom. WriteBody and ReadBody
 * serialize them in that same order, so the body is always 16 bytes, matching the BiffField
 * offsets 0, 4, 8 and 12. The container constructor also sets a frame value property to 1, while
 * the data constructor leaves all initialization to the base class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[MsoRecordType(MsoRecords.msofbtSpgr)]
[CLSCompliant(false)]
internal class ShapeGroupRecord : MsoEscherContainer
{
    #region Private Constants


    private const Int32 DEF_FRAME_TYPE = 1;
    private const Int32 DEF_RECORD_SIZE = 16;
    #endregion

    #region Fields

    /// <summary>
    /// The offsets, field order and the order in WriteBody and ReadBody must all change together,
    /// or saved bodies will read back with the coordinates swapped.
    /// </summary>
    [BiffField(0, 4, true)]
    private Int32 m_left;
    [BiffField(4, 4, true)]
    private Int32 m_top;
    [BiffField(8, 4, true)]
    private Int32 m_right;
    [BiffField(12, 4, true)]
    private Int32 m_bottom;

    #endregion

    #region Properties

    public Int32 Left
    {
        get { return this.m_left; }
        set { this.m_left = value; }
    }
    public Int32 Top
    {
        get { return this.m_top; }
        set { this.m_top = value; }
    }
    public Int32 Right
    {
        get { return this.m_right; }
        set { this.m_right = value; }
    }
    public Int32 Bottom
    {
        get { return this.m_bottom; }
        set { this.m_bottom = value; }
    }
    #endregion

    #region Constructors
    public ShapeGroupRecord( MsoEscherContainer container )
        : base( container )
    {
        // Only this constructor sets the frame value. Records built from data do not get this call
        // here.
        this.SetFrameValueProperty( DEF_FRAME_TYPE );

    }

    public ShapeGroupRecord(MsoEscherContainer container, byte[] data, int recordOffset)
        : base(container, data, recordOffset)
    { }
    #endregion

    #region Methods

    /// <summary>
    /// Saves the record raw data to the Stream
    /// </summary>
    /// <param name="stream">The stream to save the data</param>
    public override void WriteBody( Stream stream, int iCont, List<Int32> limitContinueLst, List<List<BiffRecordRaw>> arrUserRecords )
    {

        // The length is set to the fixed 16 bytes before the four values are written. iCont,
        // limitContinueLst and arrUserRecords are not used.
        m_iLength = DEF_RECORD_SIZE;
        SerializeInt32( stream, m_left );
        SerializeInt32( stream, m_top );
        SerializeInt32( stream, m_right );
        SerializeInt32( stream, m_bottom );
    }
    /// <summary>
    /// Parses the stream and reads the record data from it
    /// </summary>
    /// <param name="stream">Data stream</param>
    public override void ReadBody(Stream stream)
    {
        // Reads exactly 16 bytes in the same order WriteBody writes them, so a write followed by a
        // read restores the same four values.
        this.m_left = DeserializeInt32(stream);
        this.m_top = DeserializeInt32(stream);
        this.m_right = DeserializeInt32(stream);
        this.m_bottom = DeserializeInt32(stream);
     }
    #endregion

}
