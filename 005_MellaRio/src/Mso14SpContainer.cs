/*
 * Holds a 16-byte drawing record body of four Int32 values and moves it to and from a stream.
 * Parse reads the values in the same order that SerializeMSOPictureData writes them, so the two
 * must change together. New instances get a spid array of length one; instances built from a byte
 * array leave that to the base constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[MSOInfo(MsoRecords.msofbtSpgr)]
[CLSCompliant(false)]
internal class Mso14SpContainer : MsoPictureData
{

    #region Private Constant Members
    private const int DEFAULT_SPID_ARRAY_LENGTH = 1;
    /// <summary>
    /// Four Int32 fields of four bytes each, matching the field offsets 0 to 12.
    /// </summary>
    private const int DATA_LENGTH = 16;
    #endregion
    #region Private Fields


    [FieldAttribute(0, 4, true)]
    private Int32 gLength = 0;

    [FieldAttribute(4, 4, true)]
    private Int32 gccacheAddress = 0;

    [FieldAttribute(8, 4, true)]
    private Int32 nframes = 0;

    [FieldAttribute(12, 4, true)]
    private Int32 gccacheSize = 0;
    #endregion
    #region	Public Properties
    public int Length
    {
        get { return gLength; }
        set { gLength = value; }
    }

    public int CCacheAddress
    {
        get { return gccacheAddress; }
        set { gccacheAddress = value; }
    }

    public int FrameCount
    {
        get { return nframes; }
        set { nframes = value; }
    }

    public int GCacheSize
    {
        get { return gccacheSize; }
        set { gccacheSize = value; }
    }
    #endregion
    #region	Public Methods
    public Mso14SpContainer(MsoPictureData pictureData)
        : base(pictureData)
    {
        AddSpid(DEFAULT_SPID_ARRAY_LENGTH);
    }

    public Mso14SpContainer(MsoPictureData pictureData, Byte[] byteArray, int offset)
        : base(pictureData, byteArray, offset)
    {

    }

    public override void SerializeMSOPictureData(Stream stream, int shapeIndex, List<int> positions, List<List<BiffRecordRaw>> biffRecords)
    {
        // Sets the stored length to 16 before writing, so it always matches the four values that
        // follow.
        m_iLength = DATA_LENGTH;
        SerializeValue(stream, Length);
        SerializeValue(stream, CCacheAddress);
        SerializeValue(stream, FrameCount);
        SerializeValue(stream, GCacheSize);
    }

    public override void Parse(Stream stream)
    {
        // The field order here is the layout contract; swapping two lines silently swaps the
        // values.
        Length = ReadValue(stream);
        CCacheAddress = ReadValue(stream);
        FrameCount = ReadValue(stream);
        GCacheSize = ReadValue(stream);
    }
    #endregion
}
