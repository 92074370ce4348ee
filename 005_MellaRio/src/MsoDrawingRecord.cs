/*
 * Holds a BIFF drawing record as a raw body in egv together with a separate length in m_iLength.
 * Callers set the body with SetData and the length with RecordLength, which keeps it between 0 and
 * egv.Length, or with SetLength, which does not check it. ᜀ(version) resets the length to
 * egv.Length, and ᜁ reports egv.Length as the size.
 */
using System;
using System.IO;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[BiffRecordAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MSODrawing)]
[CLSCompliant(false)]
internal class MsoDrawingRecord:BiffRecord, ICloneable, ISizedRecord
{
#region .ctor

    public MsoDrawingRecord()
    {

    }
    public MsoDrawingRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    { }

    public MsoDrawingRecord(int length):base(length)
    { }
 #endregion
#region Properties
#region Length
    public int RecordLength
    {
        get { return Length;}
        // Rejects negative values and values beyond the current body, so egv must be set before
        // this is assigned.
        set
        {
            const int exceptionPlace =16;

            if (value < 0)
                throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",exceptionPlace));
            if (value>egv.Length)
                throw new  ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",exceptionPlace));

            m_iLength = value;
        }}
#endregion
#endregion
#region Methods

    public override void ᜂ()
    { }
    public override void ᜀ(MellaRio.ExcelVersion version)
    {
        m_iLength= egv.Length;
    }
    public override bool ᜀ()
    {
        return true;
    }

    public void SetData(int length, byte[] data)
    {
        const int exceptionPlace = 4;
        if (length<0)
            throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", exceptionPlace));
        if (data.Length < length)
            throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", exceptionPlace));

        // Only the first length bytes of data are kept, and a length of 0 gives an empty body;
        // m_iLength is left as it was.
        egv = new byte[length];
        Array.Copy(data, 0, egv, 0, length);

    }

    /// <summary>
    /// Sets the length of the record
    /// </summary>
    /// <param name="length"></param>
    public void SetLength(int length)
    {
        m_iLength = length;
    }
    public override int ᜁ(MellaRio.ExcelVersion version)
    {
        return egv.Length;
    }
#endregion
}
