/// <summary>
/// Pairs a source area reference with a mutable read position, which starts at zero.
/// </summary>
internal class ReaderState
{
    internal AreaReference Source;
    internal int Position;

    internal ReaderState(AreaReference source)
    {
        Source = source;
    }
}
