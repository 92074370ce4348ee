/// <summary>
/// Pairs a value with a flags byte; compression state, buffer, offset, length and owner are left
/// for callers to set.
/// </summary>
internal class PayloadBlock
{
    internal object Value;
    internal byte Flags;
    internal bool IsCompressed;
    internal byte[] Buffer;
    internal int Offset;
    internal int Length;
    internal BlockOwner Owner;
    internal PayloadBlock(object value, byte flags)
    {
        Value = value;
        Flags = flags;
    }
}
