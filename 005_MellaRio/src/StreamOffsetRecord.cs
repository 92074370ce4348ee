/*
 * Records that remember where they sit in a stream: each constructor passes its arguments
 * unchanged to BiffRecordRaw, and the overridden StreamOffset property reads and writes the
 * protected streamOffset field.
 */
using System.IO;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;

[System.CLSCompliant(false)]
internal class StreamOffsetRecord : BiffRecordRaw, IRecordStorage
{
    /// <summary>
    /// Stays zero until StreamOffset is set; derived records can also assign it directly.
    /// </summary>
    protected long streamOffset;

    protected StreamOffsetRecord()
    {
    }

    protected StreamOffsetRecord(System.IO.Stream provider, out int iRecordSize)
        : base(provider, out iRecordSize)
    {
    }

    protected StreamOffsetRecord(System.IO.BinaryReader reader, out int iRecordSize)
        : base(reader, out iRecordSize)
    {
    }

    protected StreamOffsetRecord(int iLastRow)
        : base(iLastRow)
    {
    }

    /// <summary>
    /// Gets/Sets the offset in the stream.
    /// </summary>
    public override long StreamOffset
    {
        get { return this.streamOffset; }
        set { this.streamOffset = value; }
    }

}
