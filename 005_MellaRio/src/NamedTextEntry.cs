/// <summary>
/// Plain record pairing an integer index with a name and its text.
/// </summary>
class NamedTextEntry
{
    internal int Index;
    internal string Name;
    internal string Text;
}
