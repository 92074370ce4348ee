/// <summary>
/// Holds a key of type sh together with an integer position index.
/// </summary>
internal class KeyIndexPair
{
    internal sh Key;

    internal int Index;

    internal KeyIndexPair(sh key, int index)
    {
        Key = key;
        Index = index;
    }

    internal KeyIndexPair()
    {
    }
}
