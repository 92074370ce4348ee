/// <summary>
/// Groups two ColorValue fields that the empty constructor leaves at their defaults.
/// </summary>
internal class ReferencePair
{
    internal ColorValue first;
    internal ColorValue second;

    public ReferencePair()
    {
    }
}
