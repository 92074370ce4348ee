/// <summary>
/// Holds an AdjustmentKind and an index; the empty constructor leaves both at their defaults.
/// </summary>
internal class SourceIndexPair
{
    internal AdjustmentKind Kind;
    internal int Index;

    internal SourceIndexPair(AdjustmentKind kind, int index)
    {
        Kind = kind;
        Index = index;
    }

    internal SourceIndexPair()
    {
    }
}
