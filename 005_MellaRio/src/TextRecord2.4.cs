/// <summary>
/// Holds an IsActive flag and three strings, and GetText returns the Text field as stored, which is
/// null until it is assigned.
/// </summary>
class TextRecord2
{
    internal bool IsActive;
    internal string Name;
    internal string Path;
    internal string Text;

    public string GetText()
    {
        return this.Text;
    }
}
