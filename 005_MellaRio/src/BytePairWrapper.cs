/// <summary>
/// Holds a block source and two bytes. It forwards reference-kind and item lookups to the source
/// and exposes the bytes as integers and as an equality test.
/// </summary>
internal class BytePairWrapper : BlockBase
{
    private readonly BlockSource source;

    private readonly byte firstByte;

    private readonly byte secondByte;

    public BytePairWrapper(BlockSource blockSource, byte first, byte second)
    {
        source = blockSource;
        firstByte = first;
        secondByte = second;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ReferenceKind GetReferenceKind()
    {
        // Both overloads and LookupItem delegate straight to the source given at construction, so
        // their results reflect that source's state at call time.
        return source.__n5feceb66ffc86f38d952786c();
    }

    public ReferenceKind GetReferenceKind(int index)
    {
        return source.__n5feceb66ffc86f38d952786c(index);
    }

    public ReferenceKind LookupItem(int index)
    {
        return source.__n6b86b273ff34fce19d6b804e(index);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int SecondByteValue()
    {
        // Masking keeps the result within 0 to 255; for a byte field this equals the plain value.
        return secondByte & 255;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int FirstByteValue()
    {
        return firstByte & 255;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual bool BytesMatch()
    {
        return firstByte == secondByte;
    }
}
