/// <summary>
/// Stores one byte code and passes one kind, a kind pair or two kind arrays to ChannelBase; Code
/// and LowByteValue both return that byte as an int from 0 to 255, and IsVolatile is always true.
/// </summary>
internal class ByteToken : ChannelBase
{
    private byte code;

    public ByteToken(ReferenceKind kind, byte code) : base(kind)
    {
        this.code = code;
    }

    public ByteToken(ReferenceKind kind, ReferenceKind first, ReferenceKind second, byte code) : base(kind, first, second)
    {
        this.code = code;
    }

    public ByteToken(ReferenceKind kind, ReferenceKind[] first, ReferenceKind[] second, byte code) : base(kind, first, second)
    {
        this.code = code;
    }

    public override int Code
    {
        get { return code & 255; }
    }

    public override int LowByteValue
    {
        get { return code & 255; }
    }

    public override bool IsVolatile
    {
        get { return true; }
    }
}
