/// <summary>
/// Holds a name, header and footer values, and orientation and paper strings; name and Paper start
/// empty.
/// </summary>
internal class ConditionalRule
{
    internal string name;
    internal double header;
    internal double footer;
    internal string orintation;
    internal string Paper;

    public ConditionalRule()
    {
        this.name = string.Empty;
        this.Paper = string.Empty;
    }
}
