/// <summary>
/// Every constructor sets kmk to TokenKind2.Fixed; the internal one then passes a source buffer to
/// kmw.
/// </summary>
internal class FixedBlockBuffer : BufferBase
{
    public FixedBlockBuffer()
    {
        this.kmk = TokenKind2.Fixed;
    }

    public FixedBlockBuffer(TokenKind2 kind)
    {
        this.kmk = TokenKind2.Fixed;
    }

    internal FixedBlockBuffer(BufferBase source)
    {
        this.kmk = TokenKind2.Fixed;
        this.kmw(source);
    }
}
